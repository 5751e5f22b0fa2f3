using System;
using System.Linq;
using Daten;
using PPS.Planung.Terminierung.FlsTerminierung;

namespace PPS.Hauptprogramm
{
    public static partial class Program
    {
        /// <summary>Lädt und plant den Produktivleitstand; gibt je Auftrag seine Belegungen aus, danach die Meldungen.</summary>
        private static int Plantafel(string[] args)
        {
            var plantafel = FlexCache.Get(ProgressDialogNone.Instanz).FlsPlantafelProduktiv;
            foreach (var fa in plantafel.FlsFaDimension.Elemente.Where(w => w.FlsAuftrag != null))
            {
                Console.WriteLine($"{fa.FaVolleNummer} ({fa.FlsAuftrag.PlanungModus.Bezeichnung}): {fa.FaStart:dd.MM.yy HH:mm} - {fa.FaEnde:dd.MM.yy HH:mm}");
                foreach (var belegung in fa.FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList).Where(w => !w.Deleted))
                    Console.WriteLine($"  {belegung.GetBezeichnung()}, {string.Join(", ", belegung.FlsZuordnungList.Where(w => !w.Deleted).Select(s => s.RessourceReserviert?.WrappedElement?.Bezeichnung ?? "-"))}: {belegung.BruttoStart:dd.MM.yy HH:mm} - {belegung.BruttoEnde:dd.MM.yy HH:mm}");
            }
            foreach (var meldung in plantafel.Meldungen)
                Console.WriteLine($"{meldung.Priorität}: {(object)meldung.BetroffenesFokusElement ?? meldung.DimensionElement}: {meldung.Beschreibung}");
            return 0;
        }
    }
}

/*
 * A command-line handler that takes the productive planning board from FlexCache, with no progress
 * dialog, and prints it to the console. PlantafelAusgeben writes one line per planned order with
 * its planning mode, start and end, then one indented line per allocation that is not deleted,
 * listing its reserved resources that are not deleted. The board's messages follow after all
 * orders.
 */
using System;
using System.Linq;
using Daten;
using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;

namespace PPS.Hauptprogramm
{
    public static partial class Program
    {
        /// <summary>Lädt und plant den Produktivleitstand und gibt ihn aus.</summary>
        private static int Plantafel(string[] args)
        {
            PlantafelAusgeben(FlexCache.Get(ProgressDialogNone.Instanz).FlsPlantafelProduktiv);
            return 0;
        }

        /// <summary>Gibt je eingeplantem Auftrag seine Belegungen aus, danach die Meldungen.</summary>
        private static void PlantafelAusgeben(FlsPlantafel Plantafel)
        {
            // Orders without an FlsAuftrag are not planned and are skipped.
            foreach (var fa in Plantafel.FlsFaDimension.Elemente.Where(w => w.FlsAuftrag != null))
            {
                Console.WriteLine($"{fa.FaVolleNummer} ({fa.FlsAuftrag.PlanungModus.Bezeichnung}): {fa.FaStart:dd.MM.yy HH:mm} - {fa.FaEnde:dd.MM.yy HH:mm}");
                // A reservation without a resource is shown as a hyphen.
                foreach (var belegung in fa.FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList).Where(w => !w.Deleted))
                    Console.WriteLine($"  {belegung.GetBezeichnung()}, {string.Join(", ", belegung.FlsZuordnungList.Where(w => !w.Deleted).Select(s => s.RessourceReserviert?.WrappedElement?.Bezeichnung ?? "-"))}: {belegung.BruttoStart:dd.MM.yy HH:mm} - {belegung.BruttoEnde:dd.MM.yy HH:mm}");
            }
            // The cast to object lets ?? fall back to DimensionElement when there is no focus
            // element, although the two operands have different types.
            foreach (var meldung in Plantafel.Meldungen)
                Console.WriteLine($"{meldung.Priorität}: {(object)meldung.BetroffenesFokusElement ?? meldung.DimensionElement}: {meldung.Beschreibung}");
        }
    }
}

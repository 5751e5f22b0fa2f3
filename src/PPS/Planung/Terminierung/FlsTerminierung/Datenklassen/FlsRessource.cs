/*
 * Works out the free time of one resource per section of the history grid. The resource's rows in
 * schicht are turned into gaps (Fehlzeit) outside working time. On a planning board, the reserved
 * gaps of the same resource on the history board are added. The merged gaps become an
 * AbschnittKapazität that is cached per section ID until ResetCache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseLibrary;
using Daten;
using PPS.Planung.Technologien.Zeitplanung;
using PPS.Planung.Terminierung.Einplanung;
using PPS.Ressourcen;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// Eine Ressource auf der Plantafel mit ihren Kapazitäten je Abschnitt: frei ist sie in ihren Schichten (Tabelle schicht),
    /// soweit die Historie oder die Planung sie nicht belegt.
    /// </summary>
    public class FlsRessource : FlsDimensionElement
    {
        private Ressource wrappedElement;
        private List<(int Wochentag, TimeSpan Beginn, TimeSpan Ende)> schichten;
        private readonly Dictionary<int, AbschnittKapazität> kapazitäten = new Dictionary<int, AbschnittKapazität>();

        public FlsRessource(FlsRessourceDimension Parent, int RessourcenHeaderID, Ressource Ressource)
        {
            this.Parent = Parent;
            this.RessourcenHeaderID = RessourcenHeaderID;
            wrappedElement = Ressource;
        }

        public FlsRessourceDimension Parent { get; }
        public int RessourcenHeaderID { get; }
        public Ressource WrappedElement => wrappedElement ??= Ressource.GetByRessourcenHeaderID(RessourcenHeaderID);

        public void ResetCache() => kapazitäten.Clear();

        public override string ToString() => WrappedElement?.GetBezeichnung() ?? RessourcenHeaderID.ToString();

        /// <summary>Die Kapazität im Abschnitt, null außerhalb der Historie; jeder Abruf liefert dasselbe Objekt bis ResetCache.</summary>
        public AbschnittKapazität GetAbschnittKapazität(int AbschnittID)
        {
            // Parent.Parent.Parent goes from the dimension to the board and then to the
            // FlsHistorie, which defines the section grid.
            var historie = Parent.Parent.Parent;
            if (AbschnittID < 0 || AbschnittID >= historie.AbschnittCount)
                return null;
            if (!kapazitäten.TryGetValue(AbschnittID, out var kapazität))
            {
                var start = historie.GetAbschnittStartDatum(AbschnittID);
                // The section ends where the next one starts, so the last section calls
                // GetAbschnittStartDatum with AbschnittCount.
                var ende = historie.GetAbschnittStartDatum(AbschnittID + 1);
                var fehlzeiten = AußerhalbDerSchichten(start, ende);
                // NurVorhandene: true keeps the history board from gaining new elements here. On
                // the history board itself HistoriePlantafel is null, so this lookup stops after
                // one level.
                var belegt = Parent.Parent.HistoriePlantafel?.FlsRessourceDimension.GetDimensionElement(RessourcenHeaderID, null, true)?.GetAbschnittKapazität(AbschnittID);
                if (belegt != null)
                    fehlzeiten = fehlzeiten.Concat(belegt.Fehlzeiten.Where(w => w.ContainsReservierungen));
                kapazitäten.Add(AbschnittID, kapazität = new AbschnittKapazität(start, ende, Fehlzeit.Merge(fehlzeiten, null)));
            }
            return kapazität;
        }

        private IEnumerable<Fehlzeit> AußerhalbDerSchichten(DateTime Start, DateTime Ende)
        {
            // Shifts are read on first use and kept for the life of the instance, and ResetCache
            // does not reload them.
            schichten ??= DbConnection.Current.getDataTable($"SELECT Wochentag, Beginn, Ende FROM schicht WHERE RessourcenHeaderID = {RessourcenHeaderID}").Rows.Cast<DataRow>()
                .Select(z => (Convert.ToInt32(z["Wochentag"]), (TimeSpan)z["Beginn"], (TimeSpan)z["Ende"])).ToList();
            var arbeitszeiten = new List<(DateTime Von, DateTime Bis)>();
            // The loop starts one day before Start so that a night shift begun the previous day
            // still counts. For example, a Monday shift from 22:00 to 06:00 covers Tuesday
            // 00:00–06:00.
            for (var tag = Start.Date.AddDays(-1); tag < Ende; tag = tag.AddDays(1))
                foreach (var schicht in schichten.Where(w => w.Wochentag == (int)tag.DayOfWeek))
                    arbeitszeiten.Add((tag + schicht.Beginn, tag.AddDays(schicht.Ende <= schicht.Beginn ? 1 : 0) + schicht.Ende));
            // This sweeps over the shifts in start order. Each gap between zeit and the next shift
            // start becomes a Fehlzeit clipped to Ende. For example, shifts 06–14 and 12–20 in a
            // 00–24 section give gaps 00–06 and 20–24.
            var zeit = Start;
            foreach (var arbeitszeit in arbeitszeiten.OrderBy(o => o.Von))
            {
                if (arbeitszeit.Von > zeit)
                    yield return new Fehlzeit(zeit, Util.Min(arbeitszeit.Von, Ende));
                // Max keeps zeit from moving back when shifts overlap or start before Start.
                zeit = Util.Max(zeit, arbeitszeit.Bis);
                if (zeit >= Ende)
                    yield break;
            }
            // Whatever is left after the last shift is a gap, and with no shifts at all the whole
            // section is one gap.
            yield return new Fehlzeit(zeit, Ende);
        }
    }
}

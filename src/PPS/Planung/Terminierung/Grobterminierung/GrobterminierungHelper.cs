using System;
using System.Collections.Generic;
using System.Linq;
using PPS.Fertigungsaufträge;
using PPS.Planung.Arbeitsgänge;

namespace PPS.Planung.Terminierung.Grobterminierung
{
    /// <summary>
    /// Berechnet die Grobterminierung: die Arbeitsgänge des Auftrags rückwärts vom Wunsch-Ende, jeder mit seiner Dauer in Tagen.
    /// </summary>
    public class GrobterminierungHelper
    {
        private readonly Fertigungsauftrag fertigungsauftrag;

        public GrobterminierungHelper(Fertigungsauftrag Fertigungsauftrag)
        {
            fertigungsauftrag = Fertigungsauftrag;
        }

        public List<GrobterminierungPosition> TerminiertePositionen { get; } = new List<GrobterminierungPosition>();

        /// <summary>Legt die Positionen an (vorhandene bleiben mit ihrer Dauer, neue erhalten die Durchschnittsdauer des Arbeitsgangs) und terminiert sie rückwärts.</summary>
        public void Terminieren(DateTime WunschEnde)
        {
            var vorhandene = GrobterminierungPosition.LadePositionen(fertigungsauftrag.ID).ToDictionary(p => p.FapAgID);
            TerminiertePositionen.Clear();
            foreach (var fapAg in fertigungsauftrag.GetDirekteAGPositionen())
            {
                if (!vorhandene.TryGetValue(fapAg.ID, out var position))
                    position = new GrobterminierungPosition { AuftragID = fertigungsauftrag.ID, FapAgID = fapAg.ID, TechPosID = fapAg.TechPosID, Dauer = new Arbeitsgang(fapAg.KomponentenID).DurchschnittDauer };
                position.FapAg = fapAg;
                TerminiertePositionen.Add(position);
            }

            var ende = WunschEnde;
            foreach (var position in Enumerable.Reverse(TerminiertePositionen))
            {
                var start = ende.AddDays((double)-position.Dauer);
                if (position.DateStart != start || position.DateEnde != ende)
                {
                    position.DateStart = start;
                    position.DateEnde = ende;
                    position.SetModified();
                }
                ende = start;
            }
        }
    }
}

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

        public List<GrobterminierungPosition> TerminiertePositionen { get; private set; }

        /// <summary>Terminiert die Positionen rückwärts (vorhandene mit ihrer Dauer, neue mit der Durchschnittsdauer des Arbeitsgangs).</summary>
        public void Terminieren(DateTime WunschEnde)
        {
            TerminiertePositionen = GrobterminierungPosition.Positionen(fertigungsauftrag);
            var ende = WunschEnde;
            foreach (var position in Enumerable.Reverse(TerminiertePositionen))
            {
                if (position.IsNew)
                    position.Dauer = new Arbeitsgang(position.FapAg.KomponentenID).DurchschnittDauer;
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

using System;
using System.Collections.Generic;
using System.Linq;
using PPS.Fertigungsaufträge;
using PPS.Planung.Arbeitsgänge;

namespace PPS.Planung.Terminierung.KwTerminierung
{
    /// <summary>
    /// Berechnet die KW-Terminierung: jeder Arbeitsgang belegt ganze Kalenderwochen (Montag bis Sonntag), rückwärts von der Woche des Wunsch-Endes.
    /// </summary>
    public class KwTerminierungHelper
    {
        private readonly Fertigungsauftrag fertigungsauftrag;

        public KwTerminierungHelper(Fertigungsauftrag Fertigungsauftrag)
        {
            fertigungsauftrag = Fertigungsauftrag;
        }

        public List<KwTerminierungPosition> TerminiertePositionen { get; private set; }

        /// <summary>Lädt je Arbeitsgang die vorhandene Position oder legt sie an; eine neue belegt die Wochen der Durchschnittsdauer (Tage), mindestens eine.</summary>
        public void LadePositionen(DateTime WunschEnde)
        {
            TerminiertePositionen = KwTerminierungPosition.Positionen(fertigungsauftrag);
            foreach (var position in TerminiertePositionen.Where(w => w.IsNew))
                position.Wochen = Math.Max(1, (int)Math.Ceiling(new Arbeitsgang(position.FapAg.KomponentenID).DurchschnittDauer / 7));
        }

        /// <summary>Terminiert die Positionen in ihrer Reihenfolge rückwärts; die letzte endet am Wunsch-Ende.</summary>
        public void Terminieren(List<KwTerminierungPosition> Positionen, DateTime WunschEnde)
        {
            var ende = WunschEnde.Date;
            var montag = ende.AddDays(-(((int)ende.DayOfWeek + 6) % 7));
            foreach (var position in Enumerable.Reverse(Positionen))
            {
                position.DateEnde = ende;
                montag = montag.AddDays(-7 * (position.Wochen - 1));
                position.DateStart = montag;
                montag = montag.AddDays(-7);
                ende = montag.AddDays(6);
            }
            TerminiertePositionen = Positionen;
        }
    }
}

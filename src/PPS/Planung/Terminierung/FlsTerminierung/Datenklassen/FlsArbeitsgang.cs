/*
 * Plan-board dimension entry for an operation. It keeps the operation number and the label taken
 * at construction and shows them as "number label".
 */
using PPS.Planung.Arbeitsgänge;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public class FlsArbeitsgang : FlsDimensionElement
    {
        private readonly string bezeichnung;

        public FlsArbeitsgang(Arbeitsgang Arbeitsgang)
        {
            AgNummer = Arbeitsgang.ArbeitsgangNummer;
            bezeichnung = Arbeitsgang.Bezeichnung;
        }

        public int AgNummer { get; }

        public override string ToString() => AgNummer + " " + bezeichnung;
    }
}

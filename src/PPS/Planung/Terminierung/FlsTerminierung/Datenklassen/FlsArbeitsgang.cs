namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public class FlsArbeitsgang : FlsDimensionElement
    {
        public FlsArbeitsgang(int AgNummer)
        {
            this.AgNummer = AgNummer;
        }

        public int AgNummer { get; }
    }
}

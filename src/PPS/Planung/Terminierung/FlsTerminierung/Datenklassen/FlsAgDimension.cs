namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public class FlsAgDimension : FlsDimension<FlsArbeitsgang>
    {
        public FlsAgDimension(FlsPlantafel Parent) : base(Parent) { }

        public FlsArbeitsgang GetDimensionElement(int AgNummer) => Get(AgNummer, false, () => new FlsArbeitsgang(AgNummer));
    }
}

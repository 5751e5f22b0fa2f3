namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public class FlsTechnologie : FlsDimensionElement
    {
    }
}

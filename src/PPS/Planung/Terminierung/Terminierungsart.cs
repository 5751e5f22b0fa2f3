/*
 * Keine or one of the Grob, Kw and Fls methods; Keine is zero, the default.
 */
namespace PPS.Planung.Terminierung
{
    public enum Terminierungsart
    {
        Keine,
        Grob,
        Kw,
        Fls
    }
}

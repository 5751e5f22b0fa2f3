/*
 * Direction in which scheduling runs: forward or backward in time.
 */
namespace PPS.Planung.Terminierung.Einplanung
{
    public enum Planungsrichtung
    {
        Vorwärts,
        Rückwärts
    }
}

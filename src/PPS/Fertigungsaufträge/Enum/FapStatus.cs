/*
 * Two states, Offen with value 0 and Abgeschlossen with value 1.
 */
namespace PPS.Fertigungsaufträge.Enum
{
    public enum FapStatus
    {
        Offen,
        Abgeschlossen
    }
}

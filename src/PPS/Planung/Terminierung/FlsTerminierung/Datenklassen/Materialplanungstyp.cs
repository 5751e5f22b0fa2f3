/*
 * How material is planned: off, from orders, or from confirmed orders.
 */
namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public enum Materialplanungstyp
    {
        Aus,
        Bestellungen,
        BestellungenBestätigt
    }
}

/*
 * Seven values, Rüstplanung to Kollision, implicitly numbered zero to six in declaration order.
 */
namespace PPS.Planung.Terminierung.FlsTerminierung
{
    public enum MeldungTyp
    {
        Rüstplanung,
        OffenePlanungen,
        Fälligkeit,
        Fristen,
        Planungsfehler,
        Materialplanung,
        Kollision
    }
}

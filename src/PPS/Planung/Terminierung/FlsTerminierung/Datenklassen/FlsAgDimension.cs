/*
 * Plan-board dimension of operations keyed by operation number, creating an FlsArbeitsgang the
 * first time a number is requested.
 */
using PPS.Planung.Arbeitsgänge;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public class FlsAgDimension : FlsDimension<FlsArbeitsgang>
    {
        public FlsAgDimension(FlsPlantafel Parent) : base(Parent) { }

        public FlsArbeitsgang GetDimensionElement(Arbeitsgang Arbeitsgang) => Get(Arbeitsgang.ArbeitsgangNummer, false, () => new FlsArbeitsgang(Arbeitsgang));
    }
}

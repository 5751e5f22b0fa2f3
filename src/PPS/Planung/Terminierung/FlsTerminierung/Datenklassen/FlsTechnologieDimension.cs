/*
 * Gives out the board's FlsTechnologie per technology ID, and the factory passed to Get builds a
 * missing one.
 */
namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public class FlsTechnologieDimension : FlsDimension<FlsTechnologie>
    {
        public FlsTechnologieDimension(FlsPlantafel Parent) : base(Parent) { }

        public FlsTechnologie GetDimensionElement(int TechnologieID) => Get(TechnologieID, false, () => new FlsTechnologie(TechnologieID));
    }
}

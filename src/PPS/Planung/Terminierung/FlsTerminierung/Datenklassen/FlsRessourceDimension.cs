/*
 * Gives out the board's FlsRessource per resource header ID through the base Get, with a factory
 * that wraps the given Ressource, which may be null.
 */
using PPS.Ressourcen;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public class FlsRessourceDimension : FlsDimension<FlsRessource>
    {
        public FlsRessourceDimension(FlsPlantafel Parent) : base(Parent) { }

        public FlsRessource GetDimensionElement(int RessourcenHeaderID, Ressource Ressource = null, bool NurVorhandene = false) => Get(RessourcenHeaderID, NurVorhandene, () => new FlsRessource(this, RessourcenHeaderID, Ressource));
    }
}

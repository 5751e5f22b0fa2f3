using PPS.Fertigungsaufträge;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public class FlsFaDimension : FlsDimension<FlsFertigungsauftrag>
    {
        public FlsFaDimension(FlsPlantafel Parent) : base(Parent) { }

        /// <param name="NurVorhandene">true: null, wenn der Auftrag nicht auf der Plantafel ist.</param>
        public FlsFertigungsauftrag GetDimensionElement(int FaID, Fertigungsauftrag Fa = null, bool NurVorhandene = false) => Get(FaID, NurVorhandene, () => new FlsFertigungsauftrag(this, FaID, Fa));

        /// <summary>Das Element zum Bearbeiten: es arbeitet mit dem übergebenen (bearbeiteten) Fertigungsauftrag.</summary>
        public FlsFertigungsauftrag GetEditmodeDimensionElement(int FaID, Fertigungsauftrag Fa)
        {
            var element = GetDimensionElement(FaID, Fa);
            element.WrappedElement = Fa;
            return element;
        }
    }
}

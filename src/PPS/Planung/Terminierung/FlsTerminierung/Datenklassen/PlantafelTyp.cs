/*
 * The three board kinds as EnumWrapper with fixed IDs 1 to 3. These IDs are written to
 * ePlantafelTyp and mapped back with EnumWrapper.GetByID.
 */
using WindowsControlLibrary.Base;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public class PlantafelTyp : EnumWrapper
    {
        public static readonly PlantafelTyp PlanungProduktiv = new PlantafelTyp(1, "Produktivleitstand");
        public static readonly PlantafelTyp PlanungVariante = new PlantafelTyp(2, "Planungsvariante");
        public static readonly PlantafelTyp Historie = new PlantafelTyp(3, "Historie");

        private PlantafelTyp(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }
    }
}

using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Arbeitsgänge
{
    /// <summary>
    /// Ausschussvorgabe eines Arbeitsgangs.
    /// </summary>
    public class AusschussObjekt
    {
        /// <summary>Fester Ausschuss je Auftrag.</summary>
        public WertEinheit AusschussFix { get; set; }
    }
}

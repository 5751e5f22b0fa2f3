/*
 * Carries only a settable Modified flag; the class itself never reads or resets it.
 */
namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Anzeige-Einstellungen eines Dimensionselements.</summary>
    public class PlantafelElementEinstellungen
    {
        public bool Modified { get; set; }
    }
}

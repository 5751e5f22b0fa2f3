/*
 * Two severity levels for a Plantafel message: Warnung and Kritisch.
 */
namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    public enum MeldungPriorität
    {
        Warnung,
        Kritisch
    }
}

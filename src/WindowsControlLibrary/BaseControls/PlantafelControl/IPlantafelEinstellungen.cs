namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Einstellungen eines Benutzers zu einer Plantafel.</summary>
    public interface IPlantafelEinstellungen
    {
    }
}

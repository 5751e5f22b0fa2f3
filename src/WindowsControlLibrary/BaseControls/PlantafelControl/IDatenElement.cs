namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Balken der Plantafel.</summary>
    public interface IDatenElement
    {
        bool Deleted { get; }
    }
}

namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Element der Plantafel, das den Fokus erhalten und von einer Meldung betroffen sein kann.</summary>
    public interface IFokusElement
    {
    }
}

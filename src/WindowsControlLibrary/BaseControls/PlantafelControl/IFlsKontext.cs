namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Kennzeichnet den Kontext der FLS-Plantafel.</summary>
    public interface IFlsKontext
    {
    }
}

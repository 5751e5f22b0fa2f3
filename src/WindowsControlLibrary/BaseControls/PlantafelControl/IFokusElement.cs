namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Element der Plantafel, das den Fokus erhalten und von einer Meldung betroffen sein kann.</summary>
    public interface IFokusElement
    {
        /// <summary>Die Zeile der Dimension, zu der das Element gehört; null, wenn es in der Dimension keine hat.</summary>
        IDimensionElement GetDimensionElement(PlantafelDimension PlantafelDimension, PlantafelKontext PlantafelKontext);

        string GetBezeichnung(PlantafelKontext PlantafelKontext, bool Vollständig);
    }
}

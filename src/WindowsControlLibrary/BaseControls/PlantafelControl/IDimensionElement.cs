namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Zeile einer Dimension der Plantafel (Auftrag, Ressource, Arbeitsgang, Technologie).</summary>
    public interface IDimensionElement
    {
        /// <summary>Von den Filtern der Einstellungen ausgeblendet.</summary>
        bool DimensionElementIsAusgefiltert { get; set; }
    }
}

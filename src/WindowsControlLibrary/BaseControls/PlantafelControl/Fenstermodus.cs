namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Index: die allgemeinen Einstellungen statt der des Benutzers, ausgeblendete Zeilen werden gezeigt.</summary>
    public enum Fenstermodus
    {
        Normal,
        Index
    }
}

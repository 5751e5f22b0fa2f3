namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Das gewählte Element der Plantafel.</summary>
    public class PlantafelFokus
    {
        public IFokusElement FokusElement { get; set; }
    }
}

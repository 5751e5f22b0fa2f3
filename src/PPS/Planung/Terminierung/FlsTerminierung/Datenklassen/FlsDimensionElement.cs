/*
 * Base for plan-board dimension entries. It holds the display settings for each entry, which count
 * as loaded once they are set, plus a filter flag.
 */
using WindowsControlLibrary.BaseControls.PlantafelControl;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    public abstract class FlsDimensionElement : IDimensionElement
    {
        public PlantafelElementEinstellungen Einstellungen { get; set; }
        public bool EinstellungenLoaded => Einstellungen != null;
        public bool DimensionElementIsAusgefiltert { get; set; }
    }
}

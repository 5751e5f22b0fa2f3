/*
 * A closed set of five dimensions that Plantafel rows are grouped by, each an EnumWrapper with an
 * ID and a caption; the private constructor stops further instances. PlantafelControl titles each
 * dimension tab with this caption.
 */
using WindowsControlLibrary.Base;

namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Wonach die Zeilen einer Plantafel gebildet werden.</summary>
    public class PlantafelDimension : EnumWrapper
    {
        /// <summary>
        /// IDs run from 0 to 4 in declaration order.
        /// </summary>
        public static readonly PlantafelDimension FlsFertigungsauftrag = new PlantafelDimension(0, "Fertigungsaufträge");
        public static readonly PlantafelDimension FlsTechnologie = new PlantafelDimension(1, "Technologien");
        public static readonly PlantafelDimension FlsArbeitsgang = new PlantafelDimension(2, "Arbeitsgänge");
        public static readonly PlantafelDimension FlsRessourceBeauftragt = new PlantafelDimension(3, "Ressourcen beauftragt");
        public static readonly PlantafelDimension FlsRessourceReserviert = new PlantafelDimension(4, "Ressourcen reserviert");

        private PlantafelDimension(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }
    }
}

/*
 * Fixed list of texts that can describe, group or sort rows of the planning board. Each value adds
 * itself to EnumWrapper's shared list when it is created, which is how GetByID and GetAll find it.
 */
using WindowsControlLibrary.Base;

namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>Ein Text, mit dem eine Zeile der Plantafel beschrieben, gruppiert oder sortiert werden kann.</summary>
    public class DimensionBeschreibung : EnumWrapper
    {
        /// <summary>
        /// IDs 1 to 7 must stay unique within this type, because GetByID returns the first match;
        /// each ID also sets bit 1 &lt;&lt; ID in Bit.
        /// </summary>
        public static readonly DimensionBeschreibung Nr = new DimensionBeschreibung(1, "Nummer");
        public static readonly DimensionBeschreibung BezNr = new DimensionBeschreibung(2, "Bezeichnung (Nummer)");
        public static readonly DimensionBeschreibung ArtikelNr = new DimensionBeschreibung(3, "Artikelnummer");
        public static readonly DimensionBeschreibung BelegzuordnungKundeNrBez = new DimensionBeschreibung(4, "Kunde der Belegzuordnung");
        public static readonly DimensionBeschreibung BelegzuordnungVerkaufsbeleg = new DimensionBeschreibung(5, "Verkaufsbeleg der Belegzuordnung");
        public static readonly DimensionBeschreibung FaStatus = new DimensionBeschreibung(6, "FA-Status");
        public static readonly DimensionBeschreibung RessourceTypGruppe = new DimensionBeschreibung(7, "Ressourcentyp");

        private DimensionBeschreibung(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }
    }
}

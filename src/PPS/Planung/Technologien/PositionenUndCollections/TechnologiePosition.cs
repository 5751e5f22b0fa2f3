/*
 * Technology position mapped to technologieposition. Lesen fills its own columns. The owning
 * technology, the operation and the material and assembly lists are loaded on first access and
 * kept, while conditions and the outsourcing article are queried anew each time. ZuTechnologie
 * loads all positions of a technology, sorted by PosID, and links them to the given instance.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseLibrary.Base;
using PPS.Planung.Arbeitsgänge;
using PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Technologien.PositionenUndCollections
{
    /// <summary>
    /// Position einer Technologie: ein Arbeitsgang mit seinem Material, seinen Baugruppen und Bedingungen.
    /// </summary>
    public class TechnologiePosition : Datensatz
    {
        protected override string Tabelle => "technologieposition";

        private Technologie technologie;
        private Arbeitsgang arbeitsgang;
        private List<MaterialPosition> materialCollection;
        private List<BaugruppenPosition> baugruppenCollection;

        public TechnologiePosition() { }
        public TechnologiePosition(int ID) : base(ID) { }

        public int TechnologieID { get; set; }

        /// <summary>Positionsnummer innerhalb der Technologie.</summary>
        public int PosID { get; set; }
        public int ArbeitsgangID { get; set; }
        public string BeschreibungRTF { get; set; }
        public string Langtext { get; set; }
        public WertEinheit BearbeitungsMenge { get; set; }

        public Technologie Technologie => technologie ??= new Technologie(TechnologieID);
        /// <summary>
        /// Each position creates its own Arbeitsgang instance. An ID of 0 gives null, and that
        /// check is repeated on each access.
        /// </summary>
        public Arbeitsgang Arbeitsgang => arbeitsgang ??= ArbeitsgangID == 0 ? null : new Arbeitsgang(ArbeitsgangID);
        /// <summary>
        /// False when the position has no operation, i.e. ArbeitsgangID 0.
        /// </summary>
        public bool CanEigenleistung => Arbeitsgang?.CanEigen ?? false;
        public bool CanFremdleistung => Arbeitsgang?.CanFremd ?? false;

        public List<MaterialPosition> MaterialCollection => materialCollection ??= LadeListe<MaterialPosition>($"TechPosID = {ID}");
        public List<BaugruppenPosition> BaugruppenCollection => baugruppenCollection ??= LadeListe<BaugruppenPosition>($"TechPosID = {ID}");
        /// <summary>
        /// Unlike the two lists above, these are not cached and run a query on every access.
        /// </summary>
        public List<BedingungPosition> BedingungCollection => LadeListe<BedingungPosition>($"TechPosID = {ID}");
        public FremdleistungTechPos FLTechPos => LadeListe<FremdleistungTechPos>($"TechPosID = {ID}").FirstOrDefault();

        internal static List<TechnologiePosition> ZuTechnologie(Technologie Technologie)
        {
            var positionen = LadeListe<TechnologiePosition>($"TechnologieID = {Technologie.ID}").OrderBy(o => o.PosID).ToList();
            // Sets the back-reference so the positions share the caller's Technologie instead of
            // each creating its own on first access.
            positionen.ForEach(p => p.technologie = Technologie);
            return positionen;
        }

        protected override void Lesen(DataRow Zeile)
        {
            TechnologieID = Wert<int>(Zeile, "TechnologieID");
            PosID = Wert<int>(Zeile, "PosID");
            ArbeitsgangID = Wert<int>(Zeile, "ArbeitsgangID");
            BeschreibungRTF = Wert<string>(Zeile, "BeschreibungRTF");
            Langtext = Wert<string>(Zeile, "Langtext");
            // Never null: a DBNull column gives an empty WertEinheit.
            BearbeitungsMenge = Einheitenspalte.Lesen(Zeile, "fpBearbeitungsMenge") ?? new WertEinheit();
        }
    }
}

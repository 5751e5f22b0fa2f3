using System.Data;

namespace PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung
{
    /// <summary>
    /// Baugruppe (Erzeugnis einer eigenen Technologie), die eine Technologieposition verbraucht.
    /// </summary>
    public class BaugruppenPosition : MatZuordnungBase
    {
        protected override string Tabelle => "baugruppenposition";

        private Technologie technologie;

        public int TechnologieID { get; set; }

        /// <summary>Die Baugruppe wird selbst gefertigt (Unterauftrag) statt aus Lager oder Bestellung bezogen.</summary>
        public bool CanEigenleistung { get; set; }

        public Technologie Technologie => technologie ??= new Technologie(TechnologieID);

        protected override void Lesen(DataRow Zeile)
        {
            base.Lesen(Zeile);
            TechnologieID = Wert<int>(Zeile, "TechnologieID");
            CanEigenleistung = Wert<bool>(Zeile, "CanEigenleistung");
        }
    }
}

/*
 * Read-only start condition of a technology position, loaded by
 * TechnologiePosition.BedingungCollection. Lesen fills the referenced position, the type and the
 * percentage.
 */
using System.Data;
using DatabaseLibrary.Base;

namespace PPS.Planung.Technologien.PositionenUndCollections
{
    /// <summary>
    /// Startbedingung einer Technologieposition gegenüber der Position mit der PosID PositionID.
    /// </summary>
    public class BedingungPosition : Datensatz
    {
        protected override string Tabelle => "bedingungposition";

        public int PositionID { get; set; }
        public BedingungsTyp BedingungsTyp { get; set; }
        public decimal BedingungswertProzent { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            PositionID = Wert<int>(Zeile, "PositionID");
            // The stored int is cast without a check, so an unknown number becomes an undefined
            // BedingungsTyp value.
            BedingungsTyp = (BedingungsTyp)Wert<int>(Zeile, "eBedingungsTyp");
            BedingungswertProzent = Wert<decimal>(Zeile, "fpBedingungswertProzent");
        }
    }
}

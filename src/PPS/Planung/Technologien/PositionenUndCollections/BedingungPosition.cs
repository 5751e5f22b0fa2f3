using System.Collections.Generic;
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

        public int TechPosID { get; set; }
        public int PositionID { get; set; }
        public BedingungsTyp BedingungsTyp { get; set; }
        public decimal BedingungswertProzent { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            TechPosID = Wert<int>(Zeile, "TechPosID");
            PositionID = Wert<int>(Zeile, "PositionID");
            BedingungsTyp = (BedingungsTyp)Wert<int>(Zeile, "eBedingungsTyp");
            BedingungswertProzent = Wert<decimal>(Zeile, "fpBedingungswertProzent");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["TechPosID"] = TechPosID;
            Spalten["PositionID"] = PositionID;
            Spalten["eBedingungsTyp"] = (int)BedingungsTyp;
            Spalten["fpBedingungswertProzent"] = BedingungswertProzent;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary;
using DatabaseLibrary.Base;
using PPS.Fertigungsaufträge;

namespace PPS.Planung.Terminierung.Grobterminierung
{
    /// <summary>
    /// Grob terminierter Arbeitsgang eines Fertigungsauftrags: Start, Ende und Dauer in Tagen.
    /// </summary>
    public class GrobterminierungPosition : Datensatz
    {
        protected override string Tabelle => "grobterminierungposition";

        public int AuftragID { get; set; }
        public int FapAgID { get; set; }
        public int TechPosID { get; set; }
        public DateTime DateStart { get; set; }
        public DateTime DateEnde { get; set; }
        public decimal Dauer { get; set; }

        /// <summary>Die Fertigungsauftragsposition (Arbeitsgang); nur vom GrobterminierungHelper gesetzt.</summary>
        public FertigungsauftragPosition FapAg { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            AuftragID = Wert<int>(Zeile, "auftragID");
            FapAgID = Wert<int>(Zeile, "FapAgID");
            TechPosID = Wert<int>(Zeile, "TechPosID");
            DateStart = Wert<DateTime>(Zeile, "dtStart");
            DateEnde = Wert<DateTime>(Zeile, "dtEnde");
            Dauer = Wert<decimal>(Zeile, "fpDauer");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["auftragID"] = AuftragID;
            Spalten["FapAgID"] = FapAgID;
            Spalten["TechPosID"] = TechPosID;
            Spalten["dtStart"] = DateStart;
            Spalten["dtEnde"] = DateEnde;
            Spalten["fpDauer"] = Dauer;
        }

        public static List<GrobterminierungPosition> LadePositionen(int FaID) => LadeListe<GrobterminierungPosition>($"auftragID = {FaID}");

        public static void TerminierungLöschen(Fertigungsauftrag Fertigungsauftrag, DbConnection DBConnection) =>
            DBConnection.nonquery($"DELETE FROM grobterminierungposition WHERE auftragID = {Fertigungsauftrag.ID}");

        public static bool IsGrobTerminiert(Fertigungsauftrag Fertigungsauftrag, DbConnection DBConnection) =>
            Convert.ToInt32(DBConnection.getScalar($"SELECT COUNT(*) FROM grobterminierungposition WHERE auftragID = {Fertigungsauftrag.ID}")) > 0;
    }
}

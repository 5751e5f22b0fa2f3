using System;
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary;
using DatabaseLibrary.Base;
using PPS.Fertigungsaufträge;

namespace PPS.Planung.Terminierung.KwTerminierung
{
    /// <summary>
    /// Arbeitsgang eines Fertigungsauftrags, terminiert auf ganze Kalenderwochen.
    /// </summary>
    public class KwTerminierungPosition : Datensatz
    {
        protected override string Tabelle => "kwterminierungposition";

        public int AuftragID { get; set; }
        public int FapAgID { get; set; }
        public int TechPosID { get; set; }
        public DateTime DateStart { get; set; }
        public DateTime DateEnde { get; set; }
        public int Wochen { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            AuftragID = Wert<int>(Zeile, "auftragID");
            FapAgID = Wert<int>(Zeile, "FapAgID");
            TechPosID = Wert<int>(Zeile, "TechPosID");
            DateStart = Wert<DateTime>(Zeile, "dtStart");
            DateEnde = Wert<DateTime>(Zeile, "dtEnde");
            Wochen = Wert<int>(Zeile, "Wochen");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["auftragID"] = AuftragID;
            Spalten["FapAgID"] = FapAgID;
            Spalten["TechPosID"] = TechPosID;
            Spalten["dtStart"] = DateStart;
            Spalten["dtEnde"] = DateEnde;
            Spalten["Wochen"] = Wochen;
        }

        public static List<KwTerminierungPosition> LadePositionen(int FaID) => LadeListe<KwTerminierungPosition>($"auftragID = {FaID}");

        public static void TerminierungLöschen(Fertigungsauftrag Fertigungsauftrag, DbConnection DBConnection) =>
            DBConnection.nonquery($"DELETE FROM kwterminierungposition WHERE auftragID = {Fertigungsauftrag.ID}");

        public static bool IsKwTerminiert(Fertigungsauftrag Fertigungsauftrag, DbConnection DBConnection) =>
            Convert.ToInt32(DBConnection.getScalar($"SELECT COUNT(*) FROM kwterminierungposition WHERE auftragID = {Fertigungsauftrag.ID}")) > 0;
    }
}

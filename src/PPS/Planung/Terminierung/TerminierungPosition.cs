/*
 * Shared base for the per-operation schedule rows of one order. Subclasses name the table and add
 * their own columns. Positionen matches the saved rows to the order's direct operations by FapAgID
 * and creates missing ones. The static helpers create a T only to learn the table name, so T needs
 * a parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseLibrary;
using DatabaseLibrary.Base;
using PPS.Fertigungsaufträge;

namespace PPS.Planung.Terminierung
{
    /// <summary>
    /// Terminierter Arbeitsgang eines Fertigungsauftrags (Grob- oder KW-Terminierung) in der Tabelle der Ableitung.
    /// </summary>
    public abstract class TerminierungPosition<T> : Datensatz where T : TerminierungPosition<T>, new()
    {
        public int AuftragID { get; set; }
        public int FapAgID { get; set; }
        public int TechPosID { get; set; }
        public DateTime DateStart { get; set; }
        public DateTime DateEnde { get; set; }

        /// <summary>Die Fertigungsauftragsposition (Arbeitsgang); nur von Positionen gesetzt.</summary>
        public FertigungsauftragPosition FapAg { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            AuftragID = Wert<int>(Zeile, "auftragID");
            FapAgID = Wert<int>(Zeile, "FapAgID");
            TechPosID = Wert<int>(Zeile, "TechPosID");
            DateStart = Wert<DateTime>(Zeile, "dtStart");
            DateEnde = Wert<DateTime>(Zeile, "dtEnde");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["auftragID"] = AuftragID;
            Spalten["FapAgID"] = FapAgID;
            Spalten["TechPosID"] = TechPosID;
            Spalten["dtStart"] = DateStart;
            Spalten["dtEnde"] = DateEnde;
        }

        /// <summary>
        /// Loads every row of the subclass table whose auftragID matches.
        /// </summary>
        public static List<T> LadePositionen(int FaID) => LadeListe<T>($"auftragID = {FaID}");

        /// <summary>Je Arbeitsgang des Auftrags die gespeicherte Position oder eine neue (IsNew).</summary>
        public static List<T> Positionen(Fertigungsauftrag Fertigungsauftrag)
        {
            // Two saved rows with the same FapAgID make ToDictionary throw.
            var vorhandene = LadePositionen(Fertigungsauftrag.ID).ToDictionary(p => p.FapAgID);
            // The result follows the order of GetDirekteAGPositionen. Saved rows for operations no
            // longer there are left out but not deleted.
            return Fertigungsauftrag.GetDirekteAGPositionen().Select(fapAg =>
            {
                if (!vorhandene.TryGetValue(fapAg.ID, out var position))
                    position = new T { AuftragID = Fertigungsauftrag.ID, FapAgID = fapAg.ID, TechPosID = fapAg.TechPosID };
                // FapAg is set on found and new positions alike, and this is the only place it
                // gets set.
                position.FapAg = fapAg;
                return position;
            }).ToList();
        }

        /// <summary>
        /// This deletes every row of the order in the subclass table.
        /// </summary>
        public static void TerminierungLöschen(Fertigungsauftrag Fertigungsauftrag, DbConnection DBConnection) =>
            DBConnection.nonquery($"DELETE FROM {new T().Tabelle} WHERE auftragID = {Fertigungsauftrag.ID}");

        /// <summary>
        /// Any row at all counts as scheduled, even if it does not cover every operation.
        /// </summary>
        protected static bool IsTerminiert(Fertigungsauftrag Fertigungsauftrag, DbConnection DBConnection) =>
            Convert.ToInt32(DBConnection.getScalar($"SELECT COUNT(*) FROM {new T().Tabelle} WHERE auftragID = {Fertigungsauftrag.ID}")) > 0;
    }
}

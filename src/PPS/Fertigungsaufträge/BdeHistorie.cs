/*
 * Maps one row of the arbeitsgangstatus table to a report entry for a production order position.
 * Lesen copies the position key, kind, entry time, terminal flag, worker and machine IDs, and six
 * quantity columns with their units. The display properties resolve the worker and machine names
 * and the position's number and name when they are read.
 */
using System;
using System.Data;
using System.Linq;
using DatabaseLibrary.Base;
using PPS.Fertigungsaufträge.Enum;
using PPS.Planung;
using PPS.Ressourcen.Maschinen;
using PPS.Ressourcen.Mitarbeiter;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Fertigungsaufträge
{
    /// <summary>
    /// Eine BDE-Meldung zu einer Fertigungsauftragsposition (Zeit- oder Mengenerfassung).
    /// </summary>
    public class BdeHistorie : Datensatz
    {
        /// <summary>
        /// The base class derives the key column from this name as arbeitsgangstatusID.
        /// </summary>
        protected override string Tabelle => "arbeitsgangstatus";

        public int FapID { get; set; }
        /// <summary>
        /// Lesen leaves this unset; until code in the assembly assigns it, the two position-based
        /// texts are null.
        /// </summary>
        public FertigungsauftragPosition Position { get; internal set; }
        public BdeHistorieArt Art { get; set; }
        public DatumWert EingetragenAm { get; set; }
        /// <summary>Am BDE-Terminal eingegeben (nicht nachgetragen).</summary>
        public bool BDEEingabe { get; set; }
        public int ArbeitskraftID { get; set; }
        public int MaschinenID { get; set; }
        /// <summary>Die gemeldete Menge oder Dauer.</summary>
        public WertEinheit Wert { get; set; }
        public WertEinheit Sollmenge { get; set; }
        public WertEinheit Istmenge { get; set; }
        public WertEinheit Ausschuss { get; set; }
        public WertEinheit Nacharbeit { get; set; }
        public WertEinheit Mehrarbeit { get; set; }

        /// <summary>
        /// Only the two time-tracking kinds give true.
        /// </summary>
        public bool IstZeitmeldung => Art == BdeHistorieArt.ZeiterfassungTS || Art == BdeHistorieArt.ZeiterfassungTP;
        public string PositionsNummerText => Position?.PositionsNummerText;
        public string PositionsName => Position?.Bezeichnung;
        /// <summary>
        /// Runs a query on every read; an ID of 0 or less gives an empty string, and an unmatched
        /// ID gives null.
        /// </summary>
        public string ArbeitskraftName => ArbeitskraftID > 0 ? LadeListe<Arbeitskraft>($"ArbeitskraftID = {ArbeitskraftID}").FirstOrDefault()?.Bezeichnung : string.Empty;
        public string Maschinenbezeichung => MaschinenID > 0 ? Maschine.GetMaschine(MaschinenID)?.Bezeichnung : string.Empty;

        protected override void Lesen(DataRow Zeile)
        {
            // Wert<T> maps NULL to default, so a missing worker or machine ID becomes 0 and its
            // name property then returns empty text.
            FapID = Wert<int>(Zeile, "PositionID");
            Art = EnumWrapper.GetByID<BdeHistorieArt>(Wert<int>(Zeile, "eStatus"));
            EingetragenAm = Wert<DateTime?>(Zeile, "dateEintrag");
            BDEEingabe = Wert<bool>(Zeile, "BDEEingabe");
            ArbeitskraftID = Wert<int>(Zeile, "ArbeitskraftID");
            MaschinenID = Wert<int>(Zeile, "MaschinenID");
            Wert = Einheitenspalte.Lesen(Zeile, "Positionen");
            Sollmenge = Einheitenspalte.Lesen(Zeile, "fpSollmenge");
            Istmenge = Einheitenspalte.Lesen(Zeile, "fpIstmenge");
            Ausschuss = Einheitenspalte.Lesen(Zeile, "fpAusschuss");
            Nacharbeit = Einheitenspalte.Lesen(Zeile, "fpNacharbeit");
            Mehrarbeit = Einheitenspalte.Lesen(Zeile, "fpMehrarbeit");
        }
    }
}

/*
 * Represents the planning of one production order on a plan board, stored in table "flsauftrag",
 * with its operations (FlsFapAg) and their bookings. The constructor attaches it to the order's
 * dimension element, and the board then reaches it through FlsFertigungsauftrag.FlsAuftrag.
 * Settings come from the order (SetVonFa), from a template that also supplies copies of its
 * bookings (SetVonVorlage), or from a database row. Save writes the record first and then each
 * booking.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PPS.Fertigungsaufträge;
using WindowsControlLibrary.Base;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// Die Einplanung eines Fertigungsauftrags auf einer Plantafel mit ihren Belegungen je FA-Position (AG).
    /// </summary>
    public class FlsAuftrag : FlsDatensatz
    {
        public FlsAuftrag(FlsPlantafel FlsPlantafel, int FaID)
        {
            // The element is created if the FaID is not yet on the board. Any FlsAuftrag already
            // attached to it is replaced by this one.
            Parent = FlsPlantafel.FlsFaDimension.GetDimensionElement(FaID);
            Parent.FlsAuftrag = this;
            // Adding an order changes the board, so any earlier scheduling result no longer holds.
            FlsPlantafel.IsTerminiert = false;
        }

        protected override string Tabelle => "flsauftrag";

        public FlsFertigungsauftrag Parent { get; }
        /// <summary>
        /// Climbs from the order element to the FA dimension and then to its plan board.
        /// </summary>
        public override FlsPlantafel FlsPlantafel => Parent.Parent.Parent;
        public int FaID => Parent.FaID;

        /// <summary>Die Arbeitsgänge nach FapAgID, in AG-Reihenfolge.</summary>
        public Dictionary<int, FlsFapAg> FlsFapAgList { get; } = new Dictionary<int, FlsFapAg>();

        public PlanungModus PlanungModus { get; set; } = PlanungModus.None;
        public DateTime? WunschStart { get; set; }
        public DateTime? WunschEnde { get; set; }
        public FlsPriorität PrioritätLevel1 { get; set; }

        /// <summary>Der Termin, nach dem Aufträge gleicher Priorität eingeplant werden.</summary>
        public DateTime PrioritätLevel2 => WunschEnde ?? Parent.Liefertermin ?? DateTime.MaxValue;

        public FlsPriorität PrioritätLevel3 { get; set; }
        public bool DispositionAktualisieren { get; set; }
        public Materialplanungstyp Materialplanungstyp { get; set; }
        public bool MaterialplanungstypBerücksichtigen { get; set; }
        public DateTime ZeitSynchronisation { get; set; }
        public bool Eingeplant { get; set; }
        /// <summary>
        /// Null when the order has no counterpart on the history board, or when that counterpart
        /// has no FlsAuftrag.
        /// </summary>
        public FlsAuftrag Historie => Parent.Historie?.FlsAuftrag;

        /// <summary>Ob der Auftrag auf dem Produktivleitstand eingeplant ist (aus der Datenbank).</summary>
        public static bool IsFlsTerminiert(int FaID) =>
            Convert.ToInt32(Db.getScalar($"SELECT COUNT(*) FROM flsauftrag a JOIN flsplantafel p ON p.FlsPlantafelID = a.FlsPlantafelID WHERE a.FaID = {FaID} AND p.ePlantafelTyp = {PlantafelTyp.PlanungProduktiv.ID}")) > 0;

        /// <summary>
        /// SetModified also marks the board as not scheduled. The wish dates take only the Datum
        /// part of the order's dates, and priorities and other settings stay as they are.
        /// </summary>
        public void SetVonFa(Fertigungsauftrag Fa, PlanungModus PlanungModus, DateTime ZeitSynchronisation)
        {
            SetModified();
            this.PlanungModus = PlanungModus;
            WunschStart = Fa.WunschStart?.Datum;
            WunschEnde = Fa.WunschEnde?.Datum;
            this.ZeitSynchronisation = ZeitSynchronisation;
        }

        /// <summary>Übernimmt Einstellungen, Belegungen und Zuordnungen der Vorlage.</summary>
        /// <param name="MitPlanungTyp">false: die Kopien sind dynamisch.</param>
        public void SetVonVorlage(FlsAuftrag Vorlage, bool MitPlanungTyp)
        {
            SetModified();
            PlanungModus = Vorlage.PlanungModus;
            WunschStart = Vorlage.WunschStart;
            WunschEnde = Vorlage.WunschEnde;
            PrioritätLevel1 = Vorlage.PrioritätLevel1;
            PrioritätLevel3 = Vorlage.PrioritätLevel3;
            DispositionAktualisieren = Vorlage.DispositionAktualisieren;
            Materialplanungstyp = Vorlage.Materialplanungstyp;
            ZeitSynchronisation = Vorlage.ZeitSynchronisation;
            // Only bookings not marked deleted are copied. Each new FlsBelegung gets the
            // template's FapAgID, TechPosID and operation number, then takes over the template
            // booking's values.
            foreach (var belegung in Vorlage.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList).Where(w => !w.Deleted))
                new FlsBelegung(this, belegung.Parent.FapAgID, belegung.Parent.TechPosID, belegung.Parent.FlsArbeitsgang.AgNummer).SetVonVorlage(belegung, true, MitPlanungTyp);
        }

        /// <summary>Speichert den Auftrag mit seinen Belegungen; Gelöschtes verlässt dabei die Listen.</summary>
        public override void Save()
        {
            // When the order itself is deleted, its bookings are not saved here.
            base.Save();
            if (Deleted)
                return;
            // The inner loop runs over a ToList snapshot because deleted bookings are removed from
            // the live list during the loop, and enumerating the list directly would throw.
            foreach (var ag in FlsFapAgList.Values)
                foreach (var belegung in ag.FlsBelegungList.ToList())
                {
                    belegung.Save();
                    if (belegung.Deleted)
                        ag.FlsBelegungList.Remove(belegung);
                }
        }

        protected override void Lesen(DataRow Zeile)
        {
            // Enum columns hold IDs that are mapped back to the static wrapper instances.
            // FlsPlantafelID and FaID are not read here, because the constructor binds board and
            // order.
            PlanungModus = EnumWrapper.GetByID<PlanungModus>(Wert<int>(Zeile, "ePlanungModus"));
            WunschStart = Wert<DateTime?>(Zeile, "dtWunschStart");
            WunschEnde = Wert<DateTime?>(Zeile, "dtWunschEnde");
            PrioritätLevel1 = EnumWrapper.GetByID<FlsPriorität>(Wert<int>(Zeile, "ePrioritaetLevel1"));
            PrioritätLevel3 = EnumWrapper.GetByID<FlsPriorität>(Wert<int>(Zeile, "ePrioritaetLevel3"));
            DispositionAktualisieren = Wert<bool>(Zeile, "DispositionAktualisieren");
            Materialplanungstyp = (Materialplanungstyp)Wert<int>(Zeile, "eMaterialplanungstyp");
            ZeitSynchronisation = Wert<DateTime>(Zeile, "dtZeitSynchronisation");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["FlsPlantafelID"] = FlsPlantafel.ID;
            Spalten["FaID"] = FaID;
            Spalten["ePlanungModus"] = PlanungModus.ID;
            Spalten["dtWunschStart"] = WunschStart;
            Spalten["dtWunschEnde"] = WunschEnde;
            // Priorities may be null and are then written as null columns.
            Spalten["ePrioritaetLevel1"] = PrioritätLevel1?.ID;
            Spalten["ePrioritaetLevel3"] = PrioritätLevel3?.ID;
            Spalten["DispositionAktualisieren"] = DispositionAktualisieren;
            Spalten["eMaterialplanungstyp"] = (int)Materialplanungstyp;
            Spalten["dtZeitSynchronisation"] = ZeitSynchronisation;
        }
    }
}

/*
 * Models one work step of a work operation on a planning board, with its gross start and end, its
 * net duration and its resource assignments (FlsZuordnung). The constructor finds or creates the
 * FlsFapAg for the FapAgID in the order's FlsFapAgList, adds itself to that FlsFapAg's list and
 * marks the board as not scheduled. The setter methods call SetModified, which also clears
 * IsTerminiert on the board. Save writes the Belegung first and then its assignments, and Lesen
 * and Schreiben map the properties to the flsbelegung columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PPS.Fertigungsaufträge;
using PPS.Planung.Arbeitsgänge;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.BaseControls.PlantafelControl;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// Ein Arbeitsschritt eines Arbeitsgangs mit seiner Bruttozeit und den Zuordnungen der Ressourcen.
    /// Die Nettodauer ist NettoWert; NettoMinuten ist derselbe Wert in Minuten.
    /// </summary>
    public class FlsBelegung : FlsDatensatz, IDatenElement, IFokusElement
    {
        /// <summary>
        /// Unit ID passed to EinheitenTabelle.GetEinheitByID for both directions of the
        /// NettoMinuten conversion.
        /// </summary>
        private const int EinheitMinuten = 12;

        /// <summary>Hängt die Belegung an den Arbeitsgang FapAgID des Auftrags; der Arbeitsgang wird bei Bedarf angelegt.</summary>
        public FlsBelegung(FlsAuftrag FlsAuftrag, int FapAgID, int TechPosID, int? AgNummer)
        {
            // All Belegungen with the same FapAgID share one FlsFapAg; only the first one creates
            // it, so the TechPosID passed later for that key is not used.
            if (!FlsAuftrag.FlsFapAgList.TryGetValue(FapAgID, out var ag))
                FlsAuftrag.FlsFapAgList.Add(FapAgID, ag = new FlsFapAg(FlsAuftrag, FapAgID, TechPosID));
            Parent = ag;
            ag.FlsBelegungList.Add(this);
            // A new Belegung invalidates the last scheduling run without going through
            // SetModified.
            FlsPlantafel.IsTerminiert = false;
        }

        protected override string Tabelle => "flsbelegung";

        public FlsFapAg Parent { get; }
        public FlsAuftrag FlsAuftrag => Parent.Parent;
        public override FlsPlantafel FlsPlantafel => FlsAuftrag.FlsPlantafel;
        public Arbeitsschritt Arbeitsschritt { get; set; }
        public BelegungQuelle BelegungQuelle { get; set; }
        public PlanungTyp PlanungTyp { get; private set; }
        public DateTime? BruttoStart { get; set; }
        public DateTime? BruttoEnde { get; set; }
        public WertEinheit NettoWert { get; set; }

        public int? NettoMinuten
        {
            // The value is converted to minutes and rounded with Math.Round on a decimal, which
            // rounds halves to the even number: 2.5 minutes gives 2 and 3.5 gives 4.
            get => NettoWert == null ? null : (int?)Math.Round(NettoWert.Convert(EinheitenTabelle.GetEinheitByID(EinheitMinuten)).Wert);
            // The setter always stores whole minutes in the minutes unit, replacing whatever unit
            // NettoWert had before; null clears it.
            set => NettoWert = value == null ? null : new WertEinheit(value.Value, EinheitenTabelle.GetEinheitByID(EinheitMinuten));
        }

        public int? UnterauftragFaID { get; set; }
        public IList<FlsZuordnung> FlsZuordnungList { get; } = new List<FlsZuordnung>();

        /// <summary>Offen ist eine Belegung ohne Bruttozeit.</summary>
        public bool? IsOffen => BruttoStart == null || BruttoEnde == null;

        public void SetPlanungTyp(PlanungTyp PlanungTyp, RessourcenSyncModus RessourcenSyncModus = RessourcenSyncModus.Keine)
        {
            SetModified();
            this.PlanungTyp = PlanungTyp;
            // Only RessourcenSyncModus.Alles passes the type on to the assignments; the default
            // Keine changes this Belegung alone.
            if (RessourcenSyncModus == RessourcenSyncModus.Alles)
                foreach (var zuordnung in FlsZuordnungList)
                    zuordnung.SetPlanungTyp(PlanungTyp, RessourcenSyncModus);
        }

        /// <param name="clearReservierteRessourcen">Auch die Ressourcen, die die Planung einer dynamischen Belegung zugeteilt hat, freigeben.</param>
        public void ClearBruttoZeit(bool clearReservierteRessourcen = true)
        {
            BruttoStart = null;
            BruttoEnde = null;
            // Reserved resources are released only if the Belegung itself is dynamic, and then
            // only on its dynamic assignments; fixed assignments keep their RessourceReserviert.
            if (clearReservierteRessourcen && PlanungTyp == PlanungTyp.Dynamisch)
                foreach (var zuordnung in FlsZuordnungList.Where(w => w.PlanungTyp == PlanungTyp.Dynamisch))
                    zuordnung.RessourceReserviert = null;
        }

        public void SetVonFapAg(FertigungsauftragPosition FapAg, Arbeitsgang Arbeitsgang, Arbeitsschritt Arbeitsschritt, BelegungQuelle BelegungQuelle, WertEinheit Zeit = null)
        {
            SetModified();
            this.Arbeitsschritt = Arbeitsschritt;
            this.BelegungQuelle = BelegungQuelle;
            NettoWert = Zeit;
        }

        /// <param name="MitZuordnungen">Die Zuordnungen der Vorlage mit kopieren.</param>
        /// <param name="MitPlanungTyp">Den Planungstyp übernehmen; sonst bleibt die Kopie dynamisch.</param>
        public void SetVonVorlage(FlsBelegung Vorlage, bool MitZuordnungen, bool MitPlanungTyp)
        {
            SetModified();
            Arbeitsschritt = Vorlage.Arbeitsschritt;
            BelegungQuelle = Vorlage.BelegungQuelle;
            BruttoStart = Vorlage.BruttoStart;
            BruttoEnde = Vorlage.BruttoEnde;
            NettoWert = Vorlage.NettoWert;
            UnterauftragFaID = Vorlage.UnterauftragFaID;
            // Without MitPlanungTyp this Belegung keeps the PlanungTyp it already has.
            if (MitPlanungTyp)
                PlanungTyp = Vorlage.PlanungTyp;
            // Deleted assignments of the template are skipped; each copy is built on this Belegung
            // and takes over the PlanungTyp only when MitPlanungTyp is set.
            if (MitZuordnungen)
                foreach (var zuordnung in Vorlage.FlsZuordnungList.Where(w => !w.Deleted))
                    new FlsZuordnung(this).SetVonVorlage(zuordnung, MitPlanungTyp);
        }

        public string GetBezeichnung(bool MitAuftrag = false) => (MitAuftrag ? FlsAuftrag.Parent + " " : "") + Parent.GetBezeichnung() + " " + Arbeitsschritt.Bezeichnung;

        public override string ToString() => GetBezeichnung(true);

        DateTime? IDatenElement.Start => BruttoStart;
        DateTime? IDatenElement.Ende => BruttoEnde;

        public IDimensionElement GetDimensionElement(PlantafelDimension PlantafelDimension, PlantafelKontext PlantafelKontext) => Parent.GetDimensionElement(PlantafelDimension, PlantafelKontext);

        public string GetBezeichnung(PlantafelKontext PlantafelKontext, bool Vollständig) => GetBezeichnung(Vollständig);

        /// <summary>Speichert die Belegung mit ihren Zuordnungen; Gelöschtes verlässt dabei die Liste.</summary>
        public override void Save()
        {
            // FlsDatensatz.Save writes only when the record is new, modified or deleted; a deleted
            // Belegung leaves its assignments untouched.
            base.Save();
            if (Deleted)
                return;
            // Iterating a ToList copy, because deleted assignments are removed from
            // FlsZuordnungList inside the loop, and changing a List while enumerating it throws.
            foreach (var zuordnung in FlsZuordnungList.ToList())
            {
                zuordnung.Save();
                if (zuordnung.Deleted)
                    FlsZuordnungList.Remove(zuordnung);
            }
        }

        protected override void Lesen(DataRow Zeile)
        {
            // Arbeitsschritt and BelegungQuelle are resolved from their stored IDs through
            // EnumWrapper, while PlanungTyp is a plain enum cast, matching the way Schreiben
            // stores each of them.
            Arbeitsschritt = EnumWrapper.GetByID<Arbeitsschritt>(Wert<int>(Zeile, "eArbeitsschritt"));
            BelegungQuelle = EnumWrapper.GetByID<BelegungQuelle>(Wert<int>(Zeile, "eBelegungQuelle"));
            PlanungTyp = (PlanungTyp)Wert<int>(Zeile, "ePlanungTyp");
            BruttoStart = Wert<DateTime?>(Zeile, "dtBruttoStart");
            BruttoEnde = Wert<DateTime?>(Zeile, "dtBruttoEnde");
            // NettoWert is null when fpNettoWert is DBNull; otherwise value and unit come from the
            // column pair fpNettoWert and fpNettoWertWE written in Schreiben.
            NettoWert = Zeile["fpNettoWert"] is DBNull ? null : new WertEinheit(Wert<decimal>(Zeile, "fpNettoWert"), EinheitenTabelle.GetEinheitByID(Wert<int>(Zeile, "fpNettoWertWE")));
            UnterauftragFaID = Wert<int?>(Zeile, "UnterauftragFaID");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            // The order, FapAgID and TechPosID come from the parent FlsFapAg, which is fixed in
            // the constructor, so a Belegung cannot be moved to another work operation by saving.
            Spalten["FlsAuftragID"] = FlsAuftrag.ID;
            Spalten["FapAgID"] = Parent.FapAgID;
            Spalten["TechPosID"] = Parent.TechPosID;
            Spalten["eArbeitsschritt"] = Arbeitsschritt.ID;
            Spalten["eBelegungQuelle"] = BelegungQuelle.ID;
            Spalten["ePlanungTyp"] = (int)PlanungTyp;
            Spalten["dtBruttoStart"] = BruttoStart;
            Spalten["dtBruttoEnde"] = BruttoEnde;
            Spalten["fpNettoWert"] = NettoWert?.Wert;
            Spalten["fpNettoWertWE"] = NettoWert?.AktEinheit.ID;
            Spalten["UnterauftragFaID"] = UnterauftragFaID;
        }
    }
}

/*
 * Links one resource to a belegung. Beauftragt is the resource named by the order position.
 * Reserviert is the one scheduling picked. The constructor adds the object to its belegung's list
 * and marks the board unscheduled. Values come from the database (Lesen), a template on another
 * board (SetVonVorlage) or an order position (SetVonFapRessource). For the planning board it
 * supplies times and dimension elements through IDatenElement, and it defers to its belegung for
 * anything beyond the two resource dimensions.
 */
using System.Collections.Generic;
using System.Data;
using PPS.Fertigungsaufträge;
using PPS.Ressourcen;
using WindowsControlLibrary.BaseControls.PlantafelControl;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// Eine Ressource einer Belegung: beauftragt ist die aus der Technologie (auch Pool oder Gruppe), reserviert die eingeplante.
    /// </summary>
    public class FlsZuordnung : FlsDatensatz, IDatenElement, IFokusElement
    {
        public FlsZuordnung(FlsBelegung Parent)
        {
            this.Parent = Parent;
            // Registration happens in the constructor, so creating an instance is enough to attach
            // it. Load relies on this when it discards the result of new FlsZuordnung.
            Parent.FlsZuordnungList.Add(this);
            // Any new assignment makes the board's last scheduling out of date.
            FlsPlantafel.IsTerminiert = false;
        }

        protected override string Tabelle => "flszuordnung";

        public FlsBelegung Parent { get; }
        /// <summary>
        /// The board is always the belegung's board, so the resources here must come from that
        /// board's dimension.
        /// </summary>
        public override FlsPlantafel FlsPlantafel => Parent.FlsPlantafel;
        public FlsRessource RessourceBeauftragt { get; private set; }
        public FlsRessource RessourceReserviert { get; set; }

        /// <summary>Anteil der Ressource an der Belegung (1 = ganz).</summary>
        public decimal Belegungsgrad { get; set; } = 1;

        /// <summary>Die FA-Position der Ressource.</summary>
        public int FapRessourceID { get; private set; }

        public PlanungTyp PlanungTyp { get; private set; }

        /// <summary>Offen ist eine Zuordnung ohne reservierte Ressource oder mit offener Belegung.</summary>
        public bool IsOffen => RessourceReserviert == null || Parent.IsOffen != false;

        public void SetPlanungTyp(PlanungTyp PlanungTyp, RessourcenSyncModus RessourcenSyncModus)
        {
            // The record is flagged modified before the value changes.
            SetModified();
            this.PlanungTyp = PlanungTyp;
        }

        /// <summary>Zuordnung ohne FA-Position: die reservierte Ressource bleibt fix und ganz belegt.</summary>
        public void SetMinimal()
        {
            SetModified();
            PlanungTyp = PlanungTyp.Fix;
            Belegungsgrad = 1;
        }

        public void SetVonVorlage(FlsZuordnung Vorlage, bool MitPlanungTyp)
        {
            SetModified();
            // The template's resources belong to another board, so Eigene swaps them for the
            // element with the same header ID on this board, and null stays null.
            RessourceBeauftragt = Eigene(Vorlage.RessourceBeauftragt);
            RessourceReserviert = Eigene(Vorlage.RessourceReserviert);
            Belegungsgrad = Vorlage.Belegungsgrad;
            FapRessourceID = Vorlage.FapRessourceID;
            // Without MitPlanungTyp the current type is kept.
            if (MitPlanungTyp)
                PlanungTyp = Vorlage.PlanungTyp;
        }

        public void SetVonFapRessource(FertigungsauftragPosition FapKomponente, Ressource Ressource, decimal Belegungsgrad)
        {
            SetModified();
            FapRessourceID = FapKomponente.ID;
            // Only the beauftragt resource and the grade are set here, and any reserved resource
            // is left as it is.
            RessourceBeauftragt = FlsPlantafel.GetFlsRessource(Ressource);
            this.Belegungsgrad = Belegungsgrad;
        }

        /// <summary>
        /// The reserved resource's name wins over the beauftragt one. With neither, only the
        /// belegung text and a trailing space remain.
        /// </summary>
        public string GetBezeichnung(bool MitAuftrag) => Parent.GetBezeichnung(MitAuftrag) + " " + (RessourceReserviert ?? RessourceBeauftragt)?.WrappedElement?.Bezeichnung;

        public override string ToString() => GetBezeichnung(true);

        /// <summary>
        /// Start and end are the belegung's gross times, so all assignments of one belegung share
        /// the same span.
        /// </summary>
        System.DateTime? IDatenElement.Start => Parent.BruttoStart;
        System.DateTime? IDatenElement.Ende => Parent.BruttoEnde;

        public IDimensionElement GetDimensionElement(PlantafelDimension PlantafelDimension, PlantafelKontext PlantafelKontext) =>
            PlantafelDimension == PlantafelDimension.FlsRessourceBeauftragt ? RessourceBeauftragt
            : PlantafelDimension == PlantafelDimension.FlsRessourceReserviert ? RessourceReserviert
            : Parent.GetDimensionElement(PlantafelDimension, PlantafelKontext);

        public string GetBezeichnung(PlantafelKontext PlantafelKontext, bool Vollständig) => GetBezeichnung(Vollständig);

        /// <summary>Dieselbe Ressource auf der eigenen Plantafel.</summary>
        private FlsRessource Eigene(FlsRessource FlsRessource) => FlsRessource == null ? null : FlsPlantafel.FlsRessourceDimension.GetDimensionElement(FlsRessource.RessourcenHeaderID);

        /// <summary>
        /// A DBNull column gives no resource. Otherwise the board's element for that header ID is
        /// fetched or created.
        /// </summary>
        private FlsRessource Ressource(DataRow Zeile, string Spalte) => Zeile[Spalte] is System.DBNull ? null : FlsPlantafel.FlsRessourceDimension.GetDimensionElement(Wert<int>(Zeile, Spalte));

        protected override void Lesen(DataRow Zeile)
        {
            RessourceBeauftragt = Ressource(Zeile, "BeauftragtRessourcenheaderID");
            RessourceReserviert = Ressource(Zeile, "ReserviertRessourcenheaderID");
            Belegungsgrad = Wert<decimal>(Zeile, "fpBelegungsgrad");
            FapRessourceID = Wert<int>(Zeile, "FapRessourceID");
            // The stored int is cast straight to PlanungTyp, so the numbers follow the enum order,
            // where Dynamisch is 0.
            PlanungTyp = (PlanungTyp)Wert<int>(Zeile, "ePlanungTyp");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            // The belegung's ID is the foreign key, so the belegung must have its ID before this
            // row is written.
            Spalten["FlsBelegungID"] = Parent.ID;
            Spalten["BeauftragtRessourcenheaderID"] = RessourceBeauftragt?.RessourcenHeaderID;
            Spalten["ReserviertRessourcenheaderID"] = RessourceReserviert?.RessourcenHeaderID;
            Spalten["fpBelegungsgrad"] = Belegungsgrad;
            Spalten["FapRessourceID"] = FapRessourceID;
            Spalten["ePlanungTyp"] = (int)PlanungTyp;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using PPS.Fertigungsaufträge;
using PPS.Fertigungsaufträge.Enum;
using PPS.Planung.Technologien.PositionenUndCollections;
using PPS.Planung.Terminierung.Einplanung;
using WindowsControlLibrary.BaseControls.PlantafelControl;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// Ein Arbeitsgang (FA-Position) eines FlsAuftrags mit seinen Belegungen; er entsteht mit seiner ersten Belegung
    /// und bringt seine Technologie und seinen Arbeitsgang in die Dimensionen der Plantafel.
    /// Die Zeiten TS, TWP, TMP, TT und TQ kommen aus der Technologie-Position.
    /// </summary>
    public class FlsFapAg : IFokusElement
    {
        private FertigungsauftragPosition fapAg;
        private TechPosDaten zeiten;

        internal FlsFapAg(FlsAuftrag Parent, int FapAgID, int TechPosID)
        {
            this.Parent = Parent;
            this.FapAgID = FapAgID;
            this.TechPosID = TechPosID;
            var techPos = new TechnologiePosition(TechPosID);
            Parent.FlsPlantafel.FlsTechnologieDimension.GetDimensionElement(techPos.TechnologieID);
            FlsArbeitsgang = Parent.FlsPlantafel.FlsAgDimension.GetDimensionElement(techPos.Arbeitsgang);
        }

        public FlsAuftrag Parent { get; }
        public int FapAgID { get; }
        public int TechPosID { get; }
        public IList<FlsBelegung> FlsBelegungList { get; } = new List<FlsBelegung>();
        public FertigungsauftragPosition FapAg => fapAg ??= Parent.Parent.WrappedElement.HauptPosition.UnterPositionen.First(w => w.ID == FapAgID);
        public FapStatus FapAgStatus => FapAg.FortschrittStatus >= 100 ? FapStatus.Abgeschlossen : FapStatus.Offen;
        public FlsArbeitsgang FlsArbeitsgang { get; }

        /// <summary>Derselbe Arbeitsgang auf der Historie.</summary>
        public FlsFapAg Historie => Parent.Historie?.FlsFapAgList.TryGetValue(FapAgID, out var ag) == true ? ag : null;

        public bool IsHistorie => Parent.FlsPlantafel.HistoriePlantafel == null;

        /// <summary>Begonnen ist ein Arbeitsgang, für den die Historie Belegungen hat.</summary>
        public bool AgBegonnen => Historie?.FlsBelegungList.Any(w => !w.Deleted) == true;

        public DateTime? AgStart { get; private set; }
        public DateTime? AgEnde { get; private set; }

        /// <summary>Start der Bearbeitung (Durchlauf oder Fremdleistung).</summary>
        public DateTime? TpStart { get; private set; }

        private TechPosDaten Zeiten => zeiten ??= FapAg.TechPosition.CanEigenleistung ? new TechPosDaten(FapAg.TechPosition, FapAg) : null;

        /// <summary>Transportzeit nach dem AG in Minuten.</summary>
        public decimal TT => Zeiten?.TT ?? 0;

        /// <summary>Materialbereitstellung vor dem AG in Minuten.</summary>
        public decimal TQ => Zeiten?.TQ ?? 0;

        public int TsMinuten => (int)(Zeiten?.TS ?? 0);
        public int TwpMinuten => (int)(Zeiten?.TWP ?? 0);
        public int TmpMinuten => (int)(Zeiten?.TMP ?? 0);
        public int TpMaxMinuten => (int)(Zeiten?.TPMax ?? 0);

        /// <summary>Setzt Start und Ende aus den Belegungen; ein begonnener AG nimmt die der Historie.</summary>
        public void UpdateAgStartEnde()
        {
            var belegungen = (!IsHistorie && AgBegonnen ? Historie : this).FlsBelegungList.Where(w => !w.Deleted).ToList();
            AgStart = belegungen.Min(s => s.BruttoStart);
            AgEnde = belegungen.Max(s => s.BruttoEnde);
            TpStart = belegungen.Where(w => w.Arbeitsschritt == Arbeitsschritt.Durchlauf || w.Arbeitsschritt.IsFremdleistung).Min(s => s.BruttoStart);
        }

        public string GetBezeichnung() => "AG " + FlsArbeitsgang.AgNummer;

        public IDimensionElement GetDimensionElement(PlantafelDimension PlantafelDimension, PlantafelKontext PlantafelKontext) =>
            PlantafelDimension == PlantafelDimension.FlsArbeitsgang ? FlsArbeitsgang : Parent.Parent.GetDimensionElement(PlantafelDimension, PlantafelKontext);

        public string GetBezeichnung(PlantafelKontext PlantafelKontext, bool Vollständig) => Vollständig ? ToString() : GetBezeichnung();

        public override string ToString() => Parent.Parent + " " + GetBezeichnung();
    }
}

/*
 * Plan-board dimension entry for one production order, keyed by FaID. The order object is loaded
 * from FaID on first use, unless one was passed in or set for editing, and most displayed values
 * are read through it. FaStatus is cached after its first read and can be overridden. FaStart and
 * FaEnde are derived from the attached FlsAuftrag's operations by UpdateFaStartEnde.
 */
using System;
using System.Linq;
using PPS.Fertigungsaufträge;
using WindowsControlLibrary.BaseControls.PlantafelControl;
using WindowsControlLibrary.Interfaces;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// Ein Fertigungsauftrag auf der Plantafel; eingeplant ist er, wenn er einen FlsAuftrag hat.
    /// </summary>
    public class FlsFertigungsauftrag : FlsDimensionElement, IFokusElement
    {
        private Fertigungsauftrag wrappedElement;
        private FertigungsauftragStatus faStatus;

        public FlsFertigungsauftrag(FlsFaDimension Parent, int FaID, Fertigungsauftrag Fa)
        {
            this.Parent = Parent;
            this.FaID = FaID;
            wrappedElement = Fa;
        }

        public FlsFaDimension Parent { get; }
        public int FaID { get; }
        public FlsAuftrag FlsAuftrag { get; internal set; }

        public Fertigungsauftrag WrappedElement
        {
            get => wrappedElement ??= new Fertigungsauftrag(FaID);
            internal set => wrappedElement = value;
        }

        public bool WrappedElementLoaded => wrappedElement != null;
        public string FaVolleNummer => WrappedElement.VolleNummer;

        public FertigungsauftragStatus FaStatus
        {
            get => faStatus ??= WrappedElement.Status;
            set => faStatus = value;
        }

        public FertigungsauftragArt FaArt => WrappedElement.Art;
        public FaTyp FaTyp => WrappedElement.IstMuster ? FaTyp.Muster : FaTyp.Serie;
        public DateTime? Liefertermin => WrappedElement.LieferFrist?.Datum;
        public int TechnologieID => WrappedElement.TechnologieID;
        public DateTime? FaStart { get; private set; }
        public DateTime? FaEnde { get; private set; }

        /// <summary>Derselbe Auftrag auf der Historie; null auf der Historie selbst.</summary>
        public FlsFertigungsauftrag Historie => Parent.Parent.HistoriePlantafel?.FlsFaDimension.GetDimensionElement(FaID, null, true);

        /// <summary>
        /// Detaches only when the given order is the attached one, so removing a stale FlsAuftrag
        /// does not clear a newer one.
        /// </summary>
        public void RemoveFlsAuftrag(FlsAuftrag FlsAuftrag)
        {
            if (this.FlsAuftrag == FlsAuftrag)
                this.FlsAuftrag = null;
        }

        /// <summary>
        /// Reads AgStart and AgEnde, so each FlsFapAg needs UpdateAgStartEnde first. Min and Max
        /// skip null dates; with no FlsAuftrag or no dated operations, both results are null.
        /// </summary>
        public void UpdateFaStartEnde()
        {
            var ags = FlsAuftrag?.FlsFapAgList.Values;
            FaStart = ags?.Min(s => s.AgStart);
            FaEnde = ags?.Max(s => s.AgEnde);
        }

        /// <summary>
        /// Answers the FA dimension with this entry and the technology dimension with the entry for
        /// the order's TechnologieID. Any other dimension gives null.
        /// </summary>
        public IDimensionElement GetDimensionElement(PlantafelDimension PlantafelDimension, PlantafelKontext PlantafelKontext) =>
            PlantafelDimension == PlantafelDimension.FlsFertigungsauftrag ? this
            : PlantafelDimension == PlantafelDimension.FlsTechnologie ? Parent.Parent.FlsTechnologieDimension.GetDimensionElement(TechnologieID) : null;

        public string GetBezeichnung(PlantafelKontext PlantafelKontext, bool Vollständig) => FaVolleNummer;

        public override string ToString() => FaVolleNummer;
    }
}

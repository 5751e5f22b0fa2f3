/*
 * Captures one technology position's own-work time values in minutes, computed once in the
 * constructor and exposed read-only for scheduling. Any value that is missing becomes 0.
 */
using PPS.Planung.Technologien.PositionenUndCollections;
using System;
using System.Linq;
using System.Text;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Terminierung.Einplanung {
    public class TechPosDaten {
        public TechPosDaten(TechnologiePosition TechPos, PPS.Fertigungsaufträge.FertigungsauftragPosition FAP) {
            this.TechPos = TechPos;
            TS = TechPos.Arbeitsgang.Eigenleistung.Zeitobjekt!.TS?.Convert(EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)).Wert ?? 0M;
            // Only TWP and TMP are multiplied by the order position's planned pass count, while
            // TS, TT and TQ stay per position. For example, a TWP of 2 minutes with 3 passes gives
            // 6.
            TWP = (TechPos.Arbeitsgang.Eigenleistung.Zeitobjekt!.TWP?.Convert(EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)).Wert) * FAP.SollAgDurchläufe ?? 0M;
            TMP = (TechPos.Arbeitsgang.Eigenleistung.Zeitobjekt!.TMP?.Convert(EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)).Wert) * FAP.SollAgDurchläufe ?? 0M;
            TT = TechPos.Arbeitsgang.Eigenleistung.Zeitobjekt!.TT?.Convert(EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)).Wert ?? 0M;

            TQ = TechPos.Arbeitsgang.Eigenleistung.Zeitobjekt!.TQ?.Convert(EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)).Wert ?? 0M;
        }
        public TechnologiePosition TechPos { get; }
        public decimal TS { get; }
        public decimal TWP { get; }
        public decimal TMP { get; }
        public decimal TT { get; }
        public decimal TQ { get; }

        /// <summary>
        /// For example, a TWP of 6 and a TMP of 4.5 give 6.
        /// </summary>
        public decimal TPMax => Math.Max(TWP, TMP);
    }
}

/*
 * Abstract data source for a Plantafel. Subclasses supply the dimensions, the settings for each
 * dimension, rows, bars, messages and permission checks. The base holds the shared focus and the
 * shown period. After loading, a caller runs InitZeitDimension and FilterDimensionElemente before
 * reading rows or bars, because those calls set the period and the filter flags.
 */
using System;
using System.Collections.Generic;
using Daten;
using WindowsControlLibrary.Base;

namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>
    /// Die Daten, die eine Plantafel zeigt: Dimensionen mit ihren Zeilen, Datenelemente (Balken), Meldungen und der Zeitraum.
    /// </summary>
    public abstract class PlantafelKontext
    {
        protected PlantafelKontext(PlantafelFokus PlantafelFokus)
        {
            // The focus object is fixed for the context's lifetime, since the property is
            // get-only.
            this.PlantafelFokus = PlantafelFokus;
        }

        public PlantafelFokus PlantafelFokus { get; }
        public abstract List<PlantafelDimension> PlantafelDimensionen { get; }
        /// <summary>
        /// Needs an entry for each dimension in PlantafelDimensionen, because PlantafelControl
        /// indexes it directly.
        /// </summary>
        public abstract Dictionary<PlantafelDimension, PlantafelDimensionEinstellungen> PlantafelDimensionEinstellungenDictionary { get; }
        public abstract IPlantafelEinstellungen PlantafelEinstellungen { get; }
        public abstract DateTime? ZeitDatenstand { get; }
        public abstract bool DatenGeladen { get; }

        /// <summary>Erster gezeigter Tag.</summary>
        public DateTime StartDatum { get; set; }

        /// <summary>Letzter gezeigter Tag.</summary>
        public DateTime EndeDatum { get; set; }

        /// <summary>
        /// The exclusive end of the period: with EndeDatum 07.03 00:00 it is 08.03 00:00, so the
        /// whole last day falls inside.
        /// </summary>
        public DateTime EndeZeitpunkt => EndeDatum.AddDays(1);
        public List<DateTime> Feiertage { get; set; }

        public abstract void LoadData(IProgressDialog ProgressManager);

        /// <summary>Gibt die Daten frei; der Fokus zeigte auf sie.</summary>
        public virtual void UnloadData() => PlantafelFokus.FokusElement = null;

        /// <summary>Setzt StartDatum, EndeDatum und Feiertage.</summary>
        public abstract void InitZeitDimension();

        /// <summary>Setzt DimensionElementIsAusgefiltert aller Dimensionselemente.</summary>
        public abstract void FilterDimensionElemente();

        public abstract IEnumerable<IDimensionElement> GetDimensionElemente(PlantafelDimension PlantafelDimension);
        public abstract IEnumerable<IDatenElement> GetDatenElemente();
        public abstract IEnumerable<Meldung> GetMeldungen();
        public abstract bool AllowBearbeitung(out string FehlerMessage);
        public abstract bool AllowPlanung(IFokusElement FokusElement, out string FehlerMessage);
        public abstract List<EnumWrapper> GetDimensionBeschreibungen(PlantafelDimension PlantafelDimension);
    }
}

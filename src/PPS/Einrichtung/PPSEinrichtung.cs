/*
 * Caches the tenant's PPS settings. The first GetEinrichtung call reads the ppseinrichtung table,
 * builds the object from its first row and keeps it in a static field. Later calls return that
 * same instance without querying again, so later changes to the table are not seen.
 */
using System;
using System.Data;
using DatabaseLibrary;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using WindowsControlLibrary.Base;

namespace PPS.Einrichtung
{
    /// <summary>
    /// Die PPS-Einstellungen des Mandanten (eine Zeile der Tabelle ppseinrichtung), einmal gelesen.
    /// </summary>
    public class PPSEinrichtung
    {
        private static PPSEinrichtung einrichtung;

        /// <summary>
        /// An empty table makes Rows[0] throw, and because nothing is stored in that case, the next
        /// call reads the table again.
        /// </summary>
        public static PPSEinrichtung GetEinrichtung() => einrichtung ??= new PPSEinrichtung(DbConnection.Current.getDataTable("SELECT * FROM ppseinrichtung").Rows[0]);

        private PPSEinrichtung(DataRow Zeile)
        {
            // Each column must hold a value: Convert throws InvalidCastException on DBNull, which
            // aborts construction.
            GrobTerminierung = Convert.ToBoolean(Zeile["GrobTerminierung"]);
            KwTerminierung = Convert.ToBoolean(Zeile["KwTerminierung"]);
            DispositionPerFaStart = Convert.ToBoolean(Zeile["DispositionPerFaStart"]);
            FlsHistorieAnzahlTage = Convert.ToInt32(Zeile["FlsHistorieAnzahlTage"]);
            MaxZeitEinheit = Convert.ToInt32(Zeile["MaxZeitEinheit"]);
            // The column name spells ä as ae, unlike the property name.
            DefaultUnteraufträgeTerminieren = Convert.ToBoolean(Zeile["DefaultUnterauftraegeTerminieren"]);
            DefaultZeitFixierungNachTerminierung = Convert.ToBoolean(Zeile["DefaultZeitFixierungNachTerminierung"]);
            DefaultRessourcenFixierungNachTerminierung = Convert.ToBoolean(Zeile["DefaultRessourcenFixierungNachTerminierung"]);
            // The planning mode is looked up by its stored ID through EnumWrapper, whereas the
            // material planning type below is a direct integer cast that accepts any stored
            // number.
            DefaultPlanungModus = EnumWrapper.GetByID<PlanungModus>(Convert.ToInt32(Zeile["eDefaultPlanungModus"]));
            DefaultMaterialplanungstyp = (Materialplanungstyp)Convert.ToInt32(Zeile["DefaultMaterialplanungstyp"]);
            DefaultDispositionAktualisieren = Convert.ToBoolean(Zeile["DefaultDispositionAktualisieren"]);
        }

        public bool GrobTerminierung { get; }
        public bool KwTerminierung { get; }
        /// <summary>Material wird zum FA-Start statt zum Start seines Arbeitsgangs benötigt.</summary>
        public bool DispositionPerFaStart { get; }
        public int FlsHistorieAnzahlTage { get; }
        public int MaxZeitEinheit { get; }
        public bool DefaultUnteraufträgeTerminieren { get; }
        public bool DefaultZeitFixierungNachTerminierung { get; }
        public bool DefaultRessourcenFixierungNachTerminierung { get; }
        public PlanungModus DefaultPlanungModus { get; }
        public Materialplanungstyp DefaultMaterialplanungstyp { get; }
        public bool DefaultDispositionAktualisieren { get; }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using PPS.Betriebsmittel;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Benutzerverwaltung;
using WindowsControlLibrary.Belege;
using WindowsControlLibrary.Interfaces;
using FormularModul;
using DatabaseLibrary;

namespace PPS.Ressourcen.Kapazitätsübersicht
{
    /// <summary>
    /// Dataset für die Kapazitätsübersicht als Formular
    /// </summary>
    public class KapazitätsDataset
    {
        /// <summary>
        /// Dataset
        /// </summary>
        private DataSet ds;
        /// <summary>
        /// Ressourcentyp als Übergabeparameter für das Reportlet
        /// </summary>
        private FormParam fpRessourcentyp;
        /// <summary>
        /// Ressourcenbezeichnung als Übergabeparameter für das Reportlet
        /// </summary>
        private FormParam fpRessourcenBezeichnung;

        /// <summary>
        /// Thread-safe. Der KapazitätsDataset kann somit innerhalb anderer Threads erzeugt und gleichzeitig das PreviewForm im Hauptthread aufgerufen werden.
        /// </summary>
        public KapazitätsDataset()
        {
        }//KapazitätsDataset

        /// <summary>
        /// Erstellt das Dataset mit den Kapazitätswerten der Ressource für den Monat des Startdatums.
        /// </summary>
        /// <param name="ressource">Ressource, für die die Übersicht erstellt wird</param>
        /// <param name="kapazitäten">Liste mit Kapazitätswerten</param>
        /// <param name="StartDatum">Datum, dessen Monat ausgewertet wird</param>
        public void KapazitätsÜbersicht(Ressource ressource, List<Kapazitätswerte> kapazitäten, DateTime StartDatum)
        {
            //Parameter für Ressourcentyp und Ressourcenbezeichnung
            fpRessourcentyp = new FormularModul.FormParam("Ressourcentyp", ressource.FapTyp.Bezeichnung);
            // This uses ToString(), while the detail rows use Bezeichnung; the two may differ.
            fpRessourcenBezeichnung = new FormularModul.FormParam("RessourcenBezeichnung", ressource.ToString());

            ds = new System.Data.DataSet("KapazitätsÜbersicht");

            #region Tabellen-Design
            //Tabelle mit Monatswerten
            DataTable innerTableKW = new System.Data.DataTable("dtMoWoübersicht");
            innerTableKW.Columns.Add("KW", System.Type.GetType("System.Int32"));
            innerTableKW.Columns.Add("MonatVon", System.Type.GetType("System.DateTime"));
            innerTableKW.Columns.Add("MonatBis", System.Type.GetType("System.DateTime"));

            //Tabelle mit Wochenwerten und Tagesauslastungen
            DataTable dsinnerTableTagesWerte = new System.Data.DataTable("dtWoTagesWerte");
            dsinnerTableTagesWerte.Columns.Add("KWdesTag", System.Type.GetType("System.Int32"));
            dsinnerTableTagesWerte.Columns.Add("SollTagesKapa", System.Type.GetType("System.Int32"));
            dsinnerTableTagesWerte.Columns.Add("IstTagesKapa", System.Type.GetType("System.Int32"));
            dsinnerTableTagesWerte.Columns.Add("GenutzteTagesKapa", System.Type.GetType("System.Int32"));
            dsinnerTableTagesWerte.Columns.Add("TagID", System.Type.GetType("System.Int32"));
            dsinnerTableTagesWerte.Columns.Add("TagTypID", System.Type.GetType("System.String"));
            dsinnerTableTagesWerte.Columns.Add("TagDatum", System.Type.GetType("System.DateTime"));

            //Tabelle mit Detail-Auslastungsdaten einer Tagesauslastung/Kapazität
            DataTable dsinnerTableDetailwerte = new System.Data.DataTable("dtDetailWerte");
            dsinnerTableDetailwerte.Columns.Add("akt_TagID", System.Type.GetType("System.Int32"));
            dsinnerTableDetailwerte.Columns.Add("akt_Datum", System.Type.GetType("System.DateTime"));
            dsinnerTableDetailwerte.Columns.Add("FaNr", System.Type.GetType("System.String"));
            dsinnerTableDetailwerte.Columns.Add("RessourcenTyp", System.Type.GetType("System.String"));
            dsinnerTableDetailwerte.Columns.Add("RessourcenBezeichnung", System.Type.GetType("System.String"));
            dsinnerTableDetailwerte.Columns.Add("ArbeitsgangID", typeof(int));
            dsinnerTableDetailwerte.Columns.Add("ArbeitsgangBezeichnung", typeof(string));
            dsinnerTableDetailwerte.Columns.Add("Teilauslastung", System.Type.GetType("System.Int32"));

            ds.Tables.Add(innerTableKW);
            ds.Tables.Add(dsinnerTableTagesWerte);
            ds.Tables.Add(dsinnerTableDetailwerte);

            // With default constraints, this relation makes KW unique in dtMoWoübersicht and
            // requires a matching week row for every day row. The loop adds each week row before
            // that week's days.
            ds.Relations.Add(new DataRelation("KWzuKWdesTag", innerTableKW.Columns["KW"], dsinnerTableTagesWerte.Columns["KWdesTag"]));
            #endregion

            #region mit Daten (Datenset gefüllt werden)
            // Weeks start on Monday, and week 1 is the first week with at least four days in the
            // year, whatever the current culture's defaults are.
            Calendar myCal = CultureInfo.CurrentCulture.Calendar;
            // Week numbers start at 1, so 0 forces a week row for the first day that has entries.
            int mobileKw = 0;
            // DateTime.MinValue never equals a day of the loop, so the first entry always starts a
            // day row.
            DateTime aktDatumTag = new DateTime();
            // Walks every day of StartDatum's month from the 1st at midnight; a 30-day month gives
            // 30 passes. The time of day of StartDatum plays no part.
            for (DateTime tmpDatum = new DateTime(StartDatum.Year, StartDatum.Month, 1);
                 tmpDatum.Month == StartDatum.Month;
                 tmpDatum = tmpDatum.AddDays(1))
            {
                // Only entries whose shift begins on this day count. Entries outside the month are
                // ignored, and days without entries get no rows.
                foreach (Kapazitätswerte aktKapa in kapazitäten.Where(w => w.Schichtbeginn.Date == tmpDatum))
                {
                    // A new week row is added only when the week number changes. Within one month
                    // week numbers do not recur, which keeps KW unique.
                    if (mobileKw != myCal.GetWeekOfYear(tmpDatum, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday))
                    {
                        mobileKw = myCal.GetWeekOfYear(tmpDatum, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                        DataRow innerRow = innerTableKW.NewRow();
                        innerRow["KW"] = mobileKw;
                        innerRow["MonatVon"] = new DateTime(tmpDatum.Year, tmpDatum.Month, 1);
                        innerRow["MonatBis"] = new DateTime(tmpDatum.Year, tmpDatum.Month, DateTime.DaysInMonth(tmpDatum.Year, tmpDatum.Month));
                        innerTableKW.Rows.Add(innerRow);
                    }

                    // Only the first entry of a day writes the day row. Soll and Ist come from
                    // that entry; the used capacity comes from all entries of the day.
                    if (aktDatumTag != tmpDatum)
                    {
                        //Globale Tagesdaten 
                        aktDatumTag = aktKapa.Schichtbeginn.Date;
                        DataRow innerRowTagesliste = dsinnerTableTagesWerte.NewRow();
                        innerRowTagesliste["KWdesTag"] = mobileKw;
                        innerRowTagesliste["TagID"] = aktDatumTag.Day;
                        innerRowTagesliste["TagDatum"] = aktDatumTag.Date;
                        innerRowTagesliste["TagTypID"] = tmpDatum.Wochentag().Bezeichnung;
                        // Planned capacity includes the extra capacity, e.g. 450 + 30 = 480.
                        innerRowTagesliste["SollTagesKapa"] = aktKapa.SollTagesKapa + aktKapa.SollExtraKapa;
                        innerRowTagesliste["IstTagesKapa"] = aktKapa.IstGesamtKapa;
                        innerRowTagesliste["GenutzteTagesKapa"] = GenutzteTagesKapa(kapazitäten, tmpDatum);
                        dsinnerTableTagesWerte.Rows.Add(innerRowTagesliste);
                    }

                    //Teilauslastung detaillieren
                    if (aktKapa.TeilTagesAuslastungsMinuten != 0)
                    {
                        // Detail rows are written only for entries with a non-zero partial load,
                        // and a day can have several.
                        DataRow innerRow = dsinnerTableDetailwerte.NewRow();
                        innerRow["akt_TagID"] = aktDatumTag.Day;
                        innerRow["akt_Datum"] = aktDatumTag.Date;
                        // The type abbreviation and the number are joined without a separator,
                        // e.g. "FA" and 123 give "FA123".
                        innerRow["FaNr"] = aktKapa.FertigungsauftragsTyp.Kürzel + aktKapa.FertigungsauftragsNr.ToString();
                        innerRow["RessourcenTyp"] = ressource.FapTyp.Bezeichnung;
                        innerRow["RessourcenBezeichnung"] = ressource.Bezeichnung;
                        innerRow["ArbeitsgangBezeichnung"] = aktKapa.Arbeitsgangbezeichnung;
                        innerRow["Teilauslastung"] = aktKapa.TeilTagesAuslastungsMinuten;
                        dsinnerTableDetailwerte.Rows.Add(innerRow);
                    }//if
                }//foreach
            }//for

            #endregion
        }//KapazitätsÜbersicht

        /// <summary>
        /// Preview-Form anwendungsabhängig starten
        /// </summary>
        /// <returns>PreviewForm</returns>
        public PreviewForm Drucken()
        {
            // ds stays null until KapazitätsÜbersicht has run, and then no form is created.
            if (ds != null)
            {
                // Both parameters are set together with ds in KapazitätsÜbersicht.
                ArrayList ReportletParameterList = new ArrayList() { fpRessourcentyp, fpRessourcenBezeichnung };
                return new PreviewForm(User.Current,
                                   ModulNummer.PPSModul, Formularmasken.Maske.Ressource, Formularmasken.SubMaske.Ressourcen,
                                   0, ReportletParameterList, ds, null, true, null, 
                                   -1, 0, false, 
                                   true, null);
            }//if
            else
            {
                return null;
            }//else
        }//Drucken

        /// <summary>
        /// ermittelt die freie Resttageskapa auf Basis der genutzten Kapazität
        /// </summary>
        /// <param name="tmpListe">Liste mit Kapazitätswerten</param>
        /// <param name="aktDatum">Datum, für das die Freie Tageskapazität ermittelt werden soll</param>
        /// <param name="tmpMaxTagesKap">Sollkapazität im Tag</param>
        /// <returns>Freie Kapazität des Tages in Minuten</returns>
        private int FreieTagesKapa(List<Kapazitätswerte> tmpListe, DateTime aktDatum, int tmpMaxTagesKap)
        {
            //Freie Tageskapa berechnen auf Basis genutzer Kapazitäten und verfügbare Soll-Kapazitäten
            for (int i = 0; i < tmpListe.Count; i++)
            {
                // Subtracts the partial load of every entry of the day from the given maximum. The
                // result goes negative when the day is overbooked, e.g. 480 − 300 − 240 = −60.
                if (tmpListe[i].Schichtbeginn.Date == aktDatum)	//aktuelle Kapa für den jeweiligen Tag
                {
                    tmpMaxTagesKap = tmpMaxTagesKap - tmpListe[i].TeilTagesAuslastungsMinuten; //Tagesauslastung ermitteln  	
                }
            }//for
            return tmpMaxTagesKap;
        }//FreieTagesKapa

        /// <summary>
        /// ermittelt die genutzte Tageskapazität
        /// </summary>
        /// <param name="tmparray">Liste mit Kapazitätswerten</param>
        /// <param name="tmpDatetag">Datum, für das die genutzte Kapazität ermittelt werden soll</param>
        /// <returns>Genutzte Kapazität des Tages in Minuten</returns>
        private int GenutzteTagesKapa(List<Kapazitätswerte> tmparray, DateTime tmpDatetag)
        {
            //Ist-Tageskapazität
            int tmpGenutzeteKapa = 0;
            // Sums the partial loads of the day, e.g. entries of 120 and 90 minutes give 210.
            for (int j = 0; j < tmparray.Count; j++)
            {
                // The date is compared with Schichtbeginn.Date, so tmpDatetag must have no time of
                // day. A later time matches nothing and yields 0.
                if (tmparray[j].Schichtbeginn.Date == tmpDatetag) //aktuelle Kapa für den jeweiligen Tag
                {
                    tmpGenutzeteKapa += tmparray[j].TeilTagesAuslastungsMinuten; //Tagesauslastung ermitteln  	
                }
            }//for

            return tmpGenutzeteKapa;
        }//GenutzteTagesKapa
    }//class
}//ns

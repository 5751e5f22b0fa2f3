using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DatabaseLibrary;
using PPS.Betriebsmittel;
using PPS.Planung.Terminierung;
using PPS.Planung.Terminierung.FlsTerminierung;
using Daten;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Benutzerverwaltung;
using WindowsControlLibrary.Belege;
using WindowsControlLibrary.Globalization;
using FormularModul;
using WindowsControlLibrary.SpecialControls;

namespace PPS.Ressourcen.Kapazitätsübersicht
{
    /// <summary>
    /// Stellt Auslastungsüberblicke für Ressourcenkapazitäten hinsichtlich der Auslastung, der freien Kapazität oder 
    /// der Ressourcenüberlastungen zur Verfügung.
    /// </summary>
    public class Ressourcenauslastung
    {
        #region Felder

        /// <summary>
        /// Angemeldeter Benutzer
        /// </summary>
        private readonly User user;

        /// <summary>
        /// Zu verwendende Datenbankverbindung
        /// </summary>
        protected DbConnection dbConn
        {
            // Needs a logged-in user at construction; otherwise user stays null and this getter
            // throws NullReferenceException.
            get { return user.Datenbankverbindung; }
        }

        /// <summary>
        /// Liste mit Kapa-Schichtleinträgen der Ressource
        /// </summary>
        public List<Kapazitätswerte> Kapazitätswerte { get; } = new List<Kapazitätswerte>();

        #endregion

        #region Konstruktor

        /// <summary>
        /// Erstellt die Auslastungsübersicht für die übergebene Ressource.
        /// </summary>
        /// <param name="FlsPlantafelID">benötigte ID für den FLS</param>
        /// <param name="Ressource">für diese Ressource</param>
        public Ressourcenauslastung(Ressource Ressource, int FlsPlantafelID)
        {
            //Abbruch, wenn timer bei Programmstart auslöst, vorher jedoch noch kein User angmeldet ist
            if (User.Current == null) return;

            //User
            user = User.Current;

            //gesetzte Infos für die jeweiligen Ressource merken
            this.Ressource = Ressource;
            // Without a logged-in user the constructor returns before this, leaving Ressource null
            // and FlsPlantafelID 0.
            this.FlsPlantafelID = FlsPlantafelID;
        }//Ressourcenauslastung

        #endregion

        #region Eigenschaften

        /// <summary>
        /// gibt die Ressource zurück
        /// </summary>
        public Ressource Ressource { get; }

        /// <summary>
        /// gibt die FLS-Plantafel-ID zurück
        /// </summary>
        public int FlsPlantafelID { get; }
        #endregion

        #region Öffentliche Methoden

        /// <summary>
        /// Erstellt die Druckvorschau der Monatsauslastung.
        /// </summary>
        public PreviewForm DruckMonatsauslastung(DateTime Datum)
        {
            //Datum SET
            Datum = new DateTime(Datum.Year, Datum.Month, 1);

            // Cleared so a second call does not keep the rows of an earlier month.
            Kapazitätswerte.Clear();

            //je Schicht des Monats ein Eintrag, dazu je Belegung der Plantafel auf der Ressource in der Schicht einer mit ihrem Anteil
            var belegungen = FlexCache.GetPlantafel(ProgressDialogNone.Instanz, FlsPlantafelID, out _).FlsFaDimension.Elemente
                .Where(w => w.FlsAuftrag != null).SelectMany(s => s.FlsAuftrag.FlsFapAgList.Values).SelectMany(s => s.FlsBelegungList)
                .Where(w => !w.Deleted && w.IsOffen == false && w.FlsZuordnungList.Any(z => !z.Deleted && z.RessourceReserviert?.RessourcenHeaderID == Ressource.RessourcenHeaderID)).ToList();
            // Ordered by Beginn, so each day's shift rows come out in start order.
            var schichten = dbConn.getDataTable($"SELECT Wochentag, Beginn, Ende FROM schicht WHERE RessourcenHeaderID = {Ressource.RessourcenHeaderID} ORDER BY Beginn").Rows.Cast<DataRow>();
            // Datum is the 1st, so this visits every day of the month, 28 to 31 times.
            for (DateTime tag = Datum; tag.Month == Datum.Month; tag = tag.AddDays(1))
            {
                // Wochentag is compared with DayOfWeek, where Sunday is 0. A shift whose Ende is
                // not after Beginn ends the next day: 22:00 to 06:00 gives 8 hours, and equal
                // times give 24.
                var tagesSchichten = schichten.Where(w => Convert.ToInt32(w["Wochentag"]) == (int)tag.DayOfWeek).Select(s => (Beginn: tag + (TimeSpan)s["Beginn"],
                    Ende: tag.AddDays((TimeSpan)s["Ende"] <= (TimeSpan)s["Beginn"] ? 1 : 0) + (TimeSpan)s["Ende"])).ToList();
                // Same for all rows of the day; for example, shifts 06:00–14:00 and 14:00–22:00
                // give 960 minutes.
                int sollTagesKapa = (int)tagesSchichten.Sum(s => (s.Ende - s.Beginn).TotalMinutes);
                foreach (var schicht in tagesSchichten)
                {
                    // One row per shift without order data, so shifts with no occupancy still
                    // show.
                    Kapazitätswerte.Add(new Kapazitätswerte { Schichtbeginn = schicht.Beginn, Schichtende = schicht.Ende, SollTagesKapa = sollTagesKapa, IstGesamtKapa = sollTagesKapa });
                    // Only real overlaps count, so an occupancy ending exactly at shift start is
                    // left out. A null BruttoStart or BruttoEnde makes the comparison false, so
                    // .Value below only sees set values. Minutes are clipped to the shift:
                    // occupancy 12:00–16:00 in shift 06:00–14:00 gives 120.
                    foreach (var belegung in belegungen.Where(w => w.BruttoStart < schicht.Ende && w.BruttoEnde > schicht.Beginn))
                        Kapazitätswerte.Add(new Kapazitätswerte
                        {
                            Schichtbeginn = schicht.Beginn, Schichtende = schicht.Ende, SollTagesKapa = sollTagesKapa, IstGesamtKapa = sollTagesKapa,
                            FertigungsauftragsNr = belegung.FlsAuftrag.Parent.WrappedElement.AuftragNummer,
                            FertigungsauftragsTyp = belegung.FlsAuftrag.Parent.FaArt,
                            Arbeitsgangbezeichnung = belegung.Parent.FapAg.Bezeichnung,
                            TeilTagesAuslastungsMinuten = (int)(Util.Min(belegung.BruttoEnde.Value, schicht.Ende) - Util.Max(belegung.BruttoStart.Value, schicht.Beginn)).TotalMinutes
                        });
                }
            }

            if (Kapazitätswerte.Count != 0)  //Check, ob überhaupt Werte hier enthalten sind. Es kann sein, dass hier nix enthalten ist.
            {
                KapazitätsDataset kap = new KapazitätsDataset();
                kap.KapazitätsÜbersicht(Ressource, Kapazitätswerte, Datum);
                return kap.Drucken();
            }//if
            else
            {
                // No shifts in the month means no rows and no preview, so callers get null.
                return null;
            }//else
        }//DruckMonatsauslastung
        #endregion
    }//class
}//ns

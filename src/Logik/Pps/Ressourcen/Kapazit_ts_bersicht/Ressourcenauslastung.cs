using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Windows.Forms;
using DatabaseLibrary;
using Daten.Mgmt.Kalender.Belegung;
using PPS.Betriebsmittel;
using PPS.Planung.Terminierung;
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

            Kapazitätswerte.Clear();

            Calendar myCal = CultureInfo.CurrentCulture.Calendar;

            if (Kapazitätswerte.Count != 0)  //Check, ob überhaupt Werte hier enthalten sind. Es kann sein, dass hier nix enthalten ist.
            {
                KapazitätsDataset kap = new KapazitätsDataset();
                kap.KapazitätsÜbersicht(Ressource, Kapazitätswerte, Datum);
                return kap.Drucken();
            }//if
            else
            {
                return null;
            }//else
        }//DruckMonatsauslastung
        #endregion
    }//class
}//ns

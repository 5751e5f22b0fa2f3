using Daten.Mgmt.Kalender.Belegung;
using Daten.Mgmt.Kalender.Datenquellen.Pps;
using PPS.Fertigungsaufträge;
using PpsDatenbank;
using Mapi.Pps;
using Database = Database.Database;
using PPS.Einrichtung;
using Daten.Pps;
using PPS.Planung.Terminierung;
using WindowsControlLibrary;
using Daten;
using MapiSupport.SmtpMail;
using MapiSupport;
using PPS.Planung.Technologien.Datenklassen;
using WindowsControlLibrary.HelperClasses;
using PPS.Planung.Technologien;
using MapiSupport.OutlookMapi;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.SpecialControls;
using PPS.Fertigungsaufträge.Disposition;
using PPS.Fertigungsaufträge.Datenklassen;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.SpecialControls.Dialogs;
using PPS.Planung.Technologien.PositionenUndCollections;
using WaWi.Artikel.Artikelstamm.Controls;
using PPS.Planung.Technologien.Kalkulation;
using WindowsControlLibrary.Customizing;
using PPS.Planung.Technologien.Stammdaten;
using CustomizingImpl;
using OrderLibrary;
using WaWi.Artikel.Artikelstamm;
using PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung;
using WaWi.Artikel.Artikelstamm.Datenklassen;
using WaWi.Artikel.Artikelstamm.Folgeverarbeitung;
using WaWi.Artikel.Lagerverwaltung;
using WindowsControlLibrary.ControlHelper;
using WindowsControlLibrary.Controls.Standard;
using WindowsControlLibrary.Controls.Erweitert.Basic;
using WindowsControlLibrary.Controls.Standard.Einheiten;
using PPS.Planung.Terminierung;

namespace PPS.Planung.Terminierung
{
    /// <summary>
    /// Spezialisierung der FaTerminierung für Fertigungsaufträge ohne Termementinformationen.
    /// </summary>
    public class KeineTerminierung : FaTerminierung
    {
        /// <summary>
        /// Stellt einen zu terminierenden Fertigungsauftrag dar.
        /// Für den Datenbestand sind die Positionen zu übernehmen, die von den Dispositionsentscheidungen betroffen sind.
        /// </summary>
        /// <param name="Fertigungsauftrag">Fertigungsauftrag, dessen Terminierung geladen werden soll.</param>
        public KeineTerminierung(Fertigungsauftrag Fertigungsauftrag)
            : base(Terminierungsart.Keine, Fertigungsauftrag)
        {
        }

        /// <summary>
        /// Löscht die ggf. vorhandene Terminierung für den Fertigungsauftrag.
        /// Hierfür muss der Fertigungsauftrag noch nicht freigegeben sein.
        /// </summary>
        /// <returns>Gibt zurück, ob die Terminierung erfolgreich gelöscht wurde.</returns>
        /// <remarks>Dieser Vorgang wird in der Datenbank gespeichert.</remarks>
        public override bool TerminierungLöschen(IProgressDialog progressDialog)
        {
            using (progressDialog.UseIndefinit(Sprachtools.Translate("Terminierung von {0} wird gelöscht", Fertigungsauftrag.VolleNummer)))
            {
                ResetCache();
                return true;
            }//using
        }//terminierungLöschen

        #region Caching
        /// <summary>
        /// Lädt die Inhalte der Terminierung
        /// </summary>
        protected override void LoadCache()
        {
        }
        #endregion
    }//class
}//ns

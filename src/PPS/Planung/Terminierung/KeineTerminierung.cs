using PPS.Fertigungsaufträge;
using Daten;
using WindowsControlLibrary.Globalization;

namespace PPS.Planung.Terminierung
{
    /// <summary>
    /// Spezialisierung der FaTerminierung für Fertigungsaufträge ohne Terminierungsinformationen.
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
            // No database call happens here. Only the cache is reset, and the result is always
            // true.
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

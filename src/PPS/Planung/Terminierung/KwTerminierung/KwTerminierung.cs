using System;
using System.Linq;
using PPS.Fertigungsaufträge;
using WindowsControlLibrary.Globalization;
using Daten;
using WindowsControlLibrary.Interfaces;
using DatabaseLibrary;

namespace PPS.Planung.Terminierung.KwTerminierung
{
    /// <summary>
    /// Spezialisierung der FaTerminierung für Fertigungsaufträge mit 1:N-Terminierungsinformationen.
    /// </summary>
    public class KwTerminierung : FaTerminierung
    {
        /// <summary>
        /// Stellt einen zu terminierenden Fertigungsauftrag dar.
        /// Für den Datenbestand sind die Positionen zu übernehmen, die von den Dispositionsentscheidungen betroffen sind.
        /// </summary>
        /// <param name="Fertigungsauftrag">Fertigungsauftrag, dessen Terminierung geladen werden soll.</param>
        public KwTerminierung(Fertigungsauftrag Fertigungsauftrag)
            : base(Terminierungsart.Kw, Fertigungsauftrag)
        {
        }
        /// <summary>
        /// Terminiert den zugewiesenen Fertigungsauftrag mit der durch die Spezialisierungsklasse vorgsehene KW-Terminierung.
        /// Die ProgressDialog gibt Auskunft über den Fortschritt des internen Datenbankuntersystems.
        /// Ist Benutzerauswahl aktiviert, so lässt das System Benutzereingaben für die Terminierung zu.
        /// </summary>
        /// <param name="ProgressLevel">Steuert einen ProgressDialog.</param>
        /// <param name="Benutzerauswahl">Boolean, ob Benutzereingaben für die Terminierung angestrebt werden.</param>
        /// <returns>Gibt zurück, ob die Terminierung erfolgreich abgeschlossen wurde.</returns>
        /// <remarks>Dieser Vorgang wird in der Datenbank gespeichert.</remarks>
        public override bool Terminieren(IProgressDialog ProgressLevel, bool Benutzerauswahl)
        {

            //prüfen ob ein Wunschende angegeben wurde...
            if (Fertigungsauftrag.WunschEnde == null)
            {
                // Scheduling works back from the desired end; without one, false is returned and
                // nothing is written.
                Daten.VerweisManager.SendMessage(Sprachtools.Translate("Bitte geben Sie das Wunsch-Ende an."));
                return false;
            }
            //prüfen ober das Wunsch-Ende in der Vergangenheit liegt...
            if (Fertigungsauftrag.WunschEnde.Datum < DBConnection.GetDateTime(false))
            {
                // Unlike coarse scheduling, there is no confirmation step for ends far in the
                // future.
                Daten.VerweisManager.SendMessage(Sprachtools.Translate("Das Wunsch-Ende liegt in der Vergangenheit. Die KW-Terminierung ist somit nicht möglich."));
                return false;
            }

            using (ProgressLevel.UseIndefinit(Sprachtools.Translate("{0} wird terminiert", Fertigungsauftrag.VolleNummer)))
            { 
                // The cache is cleared before new positions are written, so the next read reloads
                // them.
                ResetCache();
                using (Transaction transaction = Transaction.Wrap(this.DBConnection))
                {
                    try
                    {
                        KwTerminierungHelper Helper;
                        if (Benutzerauswahl)
                        {
                            Helper = Daten.Pps.VerweisManager.Instanz.ShowKwTerminierungDialog(Fertigungsauftrag);
                            if (Helper == null)
                            {
                                // The dialog was cancelled, so this returns before any position
                                // has been saved.
                                return false;
                            }
                        }
                        else
                        {
                            Helper = new KwTerminierungHelper(Fertigungsauftrag);
                            // Positions are loaded for the desired end first. Terminieren then
                            // gets a ToList copy, so the list it receives does not follow later
                            // changes to TerminiertePositionen.
                            Helper.LadePositionen(Fertigungsauftrag.WunschEnde.Datum);
                            Helper.Terminieren(Helper.TerminiertePositionen.ToList(), Fertigungsauftrag.WunschEnde.Datum);
                        }

                        //Terminierung in der Datenbank fortschreiben...
                        foreach (var pos in Helper.TerminiertePositionen)
                        {
                            // Every position is saved, changed or not. Unlike coarse scheduling,
                            // no work-step durations are updated.
                            pos.Save();
                        }//for
                        Fertigungsauftrag.SetModified();
                        // FaStart is the earliest start and FaEnde the latest end over all
                        // positions. With none, both become null because Min and Max throw on an
                        // empty sequence.
                        Fertigungsauftrag.FaStart = Helper.TerminiertePositionen.Count == 0 ? (DateTime?)null : Helper.TerminiertePositionen.Min(m => m.DateStart);
                        Fertigungsauftrag.FaEnde = Helper.TerminiertePositionen.Count == 0 ? (DateTime?)null : Helper.TerminiertePositionen.Max(m => m.DateEnde);

                        //sofern der Auftrag im Status erstellt oder ausgesteuert ist, muss er in "terminiert" überführt werden...
                        if (Fertigungsauftrag.Status == FertigungsauftragStatus.Erstellt || Fertigungsauftrag.Status == FertigungsauftragStatus.Ausgesteuert)
                        {
                            // Only orders in Erstellt or Ausgesteuert move to the scheduled
                            // status.
                            FAStatiChanger.ErstelltAusgesteuert2Terminiert(Fertigungsauftrag,false);
                        }//if
                        Fertigungsauftrag.Save(false, false);

                        return true;
                    }
                    catch (Exception)
                    {
                        // All writes of this run are undone, then the exception is rethrown to the
                        // caller.
                        transaction.Rollback();
                        throw;
                    }
                }//using
            }//using
        }//terminieren

        /// <summary>
        /// Löscht die ggf. vorhandene Terminierung für den Fertigungsauftrag.
        /// Hierfür muss der Fertigungsauftrag noch nicht freigegeben sein.
        /// </summary>
        /// <returns>Gibt zurück, ob die Terminierung erfolgreich gelöscht wurde.</returns>
        /// <remarks>Dieser Vorgang wird in der Datenbank gespeichert.</remarks>
        public override bool TerminierungLöschen(IProgressDialog ProgressLevel)
        {
            using (ProgressLevel.UseIndefinit(Sprachtools.Translate("Terminierung von {0} wird gelöscht", Fertigungsauftrag.VolleNummer)))
            {
                ResetCache();
                using (Transaction transaction = Transaction.Wrap(this.DBConnection))
                {
                    try
                    {
                        // Removal runs inside the transaction, so a failure leaves the stored
                        // positions intact.
                        KwTerminierungPosition.TerminierungLöschen(Fertigungsauftrag, DBConnection);

                        return true;
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }//using
            }//using progressLevel
        }//TerminierungLöschen

        #region Caching
        /// <summary>
        /// Speichert die Inhalte der Terminierung im Cache.
        /// </summary>
        protected override void LoadCache()
        {
            // ToDictionary throws if two stored positions share a TechPosID.
            agTerminierungen = KwTerminierungPosition.LadePositionen(Fertigungsauftrag.ID)
                .Select(s => new AgTerminierung(this, s.FapAgID, s.TechPosID)
                {
                    AgStart = s.DateStart
                ,   AgEnde = s.DateEnde
                })
                .ToDictionary(k => k.TechPosID, v => v);
        }//loadCache
        #endregion
    }//class
}//ns

/*
 * Rough-schedules a production order against its desired end date, and can remove that schedule
 * again. Terminieren first checks the desired end. Inside a progress indicator and a wrapped
 * database transaction, it gets scheduled positions either from a user dialog or from a helper run
 * on that date. It saves changed positions, copies their durations to the work steps, and sets the
 * order's start and end. Both public methods clear the cache first, and LoadCache rebuilds it from
 * the stored positions. Any exception rolls the transaction back and is rethrown.
 */
using System;
using System.Linq;
using Daten;
using DatabaseLibrary;
using PPS.Fertigungsaufträge;
using PPS.Planung.Arbeitsgänge;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Interfaces;

namespace PPS.Planung.Terminierung.Grobterminierung
{
    public class Grobterminierung: FaTerminierung
    {
        public Grobterminierung(Fertigungsauftrag Fertigungsauftrag): base(Terminierungsart.Grob, Fertigungsauftrag) { }

        public override bool Terminieren(IProgressDialog ProgressLevel, bool Benutzerauswahl)
        {
            // Without a desired end, scheduling stops with a message before any database work
            // starts.
            if (Fertigungsauftrag.WunschEnde == null)
            {
                VerweisManager.SendMessage(Sprachtools.Translate("Bitte geben Sie das Wunsch-Ende an."));
                return false;
            }

            // The desired end is compared with the current date and time reported by the database
            // connection, not the local clock.
            if (Fertigungsauftrag.WunschEnde.Datum < DBConnection.GetDateTime())
            {
                VerweisManager.SendMessage(Sprachtools.Translate("Das Wunsch-Ende liegt in der Vergangenheit. Die Grobterminierung ist somit nicht möglich.")); 
                return false; 
            }
            
            // A desired end more than nine years after the connection's current date goes ahead
            // only if the user answers Yes; answering No ends scheduling with false.
            if (Fertigungsauftrag.WunschEnde.Datum > DBConnection.GetDate().AddYears(9))
            {
                if (VerweisManager.SendMessage(Sprachtools.Translate("Das Wunsch-Ende ist {0}.\nMöchten Sie fortfahren?", Fertigungsauftrag.WunschEnde.Datum.ToShortDateString()),
                    Sprachtools.Translate("Grobterminierung"), MessageType.Question, MessageOptions.YesNo) == MessageOption.No) { 
                    return false; 
                }
            }

            using (ProgressLevel.UseIndefinit(Sprachtools.Translate("{0} wird terminiert", Fertigungsauftrag.VolleNummer)))
            {
                // Clears the cached per-step schedule, so it is not read in the state it had
                // before this run.
                ResetCache();
                using (var transaction = Transaction.Wrap(DBConnection))
                {
                    try
                    {
                        GrobterminierungHelper helper;
                        if (Benutzerauswahl)
                        {
                            // A null helper is treated as a cancelled dialog and ends scheduling
                            // with false.
                            helper = Daten.Pps.VerweisManager.Instanz.ShowGrobterminierungDialog(Fertigungsauftrag);
                            if (helper == null) { return false; }
                        }
                        else
                        {
                            helper = new GrobterminierungHelper(Fertigungsauftrag);
                            helper.Terminieren(Fertigungsauftrag.WunschEnde.Datum);
                        }

                        foreach (var position in helper.TerminiertePositionen)
                        {
                            // Only new or modified positions are saved. For each one, the work
                            // step with the position's component ID is opened for editing, gets
                            // the position's duration as its average duration, is marked modified,
                            // saved and released, in that order.
                            if (position.IsNew || position.Modified)
                            {
                                position.Save();
                                var ag = new Arbeitsgang(position.FapAg.KomponentenID);
                                ag.QueryEditmode();
                                ag.DurchschnittDauer = position.Dauer;
                                ag.SetModified();
                                ag.Save();
                                ag.LeaveEditmode();
                            }
                        }
                        Fertigungsauftrag.SetModified();
                        // With no positions, both start and end become null. Otherwise, positions
                        // running 3–5 May and 4–9 May give a start of 3 May and an end of 9 May.
                        Fertigungsauftrag.FaStart = helper.TerminiertePositionen.Count == 0 ? null : (DateTime?)helper.TerminiertePositionen.Min(m => m.DateStart);
                        Fertigungsauftrag.FaEnde = helper.TerminiertePositionen.Count == 0 ? null : (DateTime?)helper.TerminiertePositionen.Max(m => m.DateEnde);

                        // Only orders with status Erstellt or Ausgesteuert are moved to the
                        // scheduled status; orders in any other status keep it.
                        if (Fertigungsauftrag.Status == FertigungsauftragStatus.Erstellt || Fertigungsauftrag.Status == FertigungsauftragStatus.Ausgesteuert)
                            FAStatiChanger.ErstelltAusgesteuert2Terminiert(Fertigungsauftrag, false);
                        Fertigungsauftrag.Save(false, false, false, false);
                        return true;
                    }
                    catch (Exception)
                    {
                        // Rolls back, then rethrows, so the caller still sees the original
                        // exception.
                        transaction.Rollback();
                        throw;
                    }
                }
            }
        }

        public override bool TerminierungLöschen(IProgressDialog ProgressLevel)
        {
            using (ProgressLevel.UseIndefinit(Sprachtools.Translate("Terminierung von {0} wird gelöscht", Fertigungsauftrag.VolleNummer)))
            {
                ResetCache();
                using (var transaction = Transaction.Wrap(DBConnection))
                {
                    try
                    {
                        // Passes this connection, so deleting the positions runs inside the
                        // wrapped transaction.
                        GrobterminierungPosition.TerminierungLöschen(Fertigungsauftrag, DBConnection);
                        return true;
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
        }

        protected override void LoadCache()
        {
            // Builds one cache entry per stored position of this order, keyed by TechPosID and
            // holding the position's start and end; two positions with the same TechPosID would
            // make ToDictionary throw.
            agTerminierungen = GrobterminierungPosition.LadePositionen(Fertigungsauftrag.ID).Select(s => new AgTerminierung(this, s.FapAgID, s.TechPosID) { AgStart = s.DateStart, AgEnde = s.DateEnde }).ToDictionary(k => k.TechPosID, v => v);
        }
    }
}

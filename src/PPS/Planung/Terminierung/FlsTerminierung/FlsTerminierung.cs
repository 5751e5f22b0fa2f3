/*
 * Schedules one production order against the productive planning board held in FlexCache, and
 * checks a planning variant into production. Terminieren applies the order's settings, plans the
 * whole productive board, saves it, then writes dates and status back to each affected order and
 * collects messages in a protocol string. TerminierungLöschen marks the order's board entry
 * deleted and saves; TerminierungLöschenFinished then plans the board again.
 * CheckinPlanungsvariante syncs a variant, removes unplanned orders, writes status changes back
 * and swaps the board types of variant and productive board in one transaction. Terminieren,
 * TerminierungLöschen and CheckinPlanungsvariante each fetch the cache with the flag true and call
 * LeaveEditmode on the productive board in a finally block.
 */
using DatabaseLibrary;
using Daten;
using PPS.Fertigungsaufträge;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Interfaces;

namespace PPS.Planung.Terminierung.FlsTerminierung
{
    /// <summary>
    /// Dates for the order and its operations are not stored here; they are read from the order's
    /// FlsAuftrag on the current productive board.
    /// </summary>
    public class FlsTerminierung : FaTerminierung
    {
        /// <summary>
        /// Holds the board entry between calls; the FlsAuftrag getter replaces it when it is null,
        /// deleted, or taken from a board other than the current productive one.
        /// </summary>
        FlsAuftrag _flsAuftrag = null;

        public FlsTerminierung(Fertigungsauftrag Fertigungsauftrag)
            : base(Terminierungsart.Fls, Fertigungsauftrag)
        {
        }

        public FlsAuftrag FlsAuftrag
        {
            get
            {
                // The board check matters after the cache hands out a different productive board
                // object: an entry from the old board would otherwise keep returning stale dates.
                if (this._flsAuftrag == null || this._flsAuftrag.Deleted || this._flsAuftrag.FlsPlantafel != FlexCache.Get(ProgressDialogNone.Instanz, false).FlsPlantafelProduktiv)  // Objekt wurde gelöscht oder von einer anderen Plantfel geholt als der produktiven
                {
                    // ResetCache runs before the reload so data derived from the old entry, such
                    // as the operation dictionary built by LoadCache, is not reused.
                    this.ResetCache();
                    // If the order has no element on the productive board, the field stays null,
                    // so the null test above makes every later access try to load it again.
                    _flsAuftrag = FlexCache.Get(ProgressDialogNone.Instanz, false).FlsPlantafelProduktiv.FlsFaDimension.GetDimensionElement(base.Fertigungsauftrag.ID, base.Fertigungsauftrag, true)?.FlsAuftrag; // Internal load
                }

                return this._flsAuftrag;
            }
        }

        /// <summary>
        /// FaStart and FaEnde come from the parent dimension element, and are null while the order
        /// has no entry on the productive board.
        /// </summary>
        public override DateTime? FaStart => this.FlsAuftrag?.Parent.FaStart;

        public override DateTime? FaEnde => this.FlsAuftrag?.Parent.FaEnde;

        /// <summary>
        /// Returns false when the user cancels the settings dialog or when any step throws; in the
        /// second case the transaction is rolled back and the cache is marked invalid.
        /// </summary>
        public override bool Terminieren(IProgressDialog ProgressLevel, bool Benutzerauswahl)
        {
            using (IProgressIndefinite progressTerminierung = ProgressLevel.UseIndefinit(Sprachtools.Translate("{0} wird terminiert", this.Fertigungsauftrag.VolleNummer)))
            using (Measure.UsingSpan("FlsTerminierung.Terminieren"))
            {
                // Clears cached operation data first so nothing read before this planning run
                // survives it.
                base.ResetCache();

                // The finally block at the end leaves edit mode on this board on every path,
                // including the early return after the dialog.
                var Cache = FlexCache.Get(ProgressLevel, true);
                try
                {
                    using (var tm = DatabaseLibrary.Transaction.Wrap(this.DBConnection))
                    {
                        try
                        {
                            #region Einstellungen laden
                            progressTerminierung.SetText(Sprachtools.Translate("Einstellungen laden"), true);

                            // Settings are built from the edit-mode dimension element of this
                            // order, so the dialog and EinstellungenAnwenden work on the board in
                            // edit mode.
                            TerminierungEinstellungen TerminierungEinstellungen = new TerminierungEinstellungen(Cache.FlsPlantafelProduktiv.FlsFaDimension.GetEditmodeDimensionElement(this.Fertigungsauftrag.ID, this.Fertigungsauftrag));

                            // Prüfen ob für den Auftrag die Hauptdatenklasse also qs die Maske geladen werden kann
                            if (Benutzerauswahl && !Logik.Pps.VerweisManager.Instanz.ShowEinplanungDialog(TerminierungEinstellungen, false))
                            {
                                // User cancelled the dialog; nothing has been planned or saved
                                // yet.
                                return false;
                            }
                            #endregion

                            // Protokoll starts null and is extended by ref through the FlsTools
                            // helpers; it is sent to the log only if ProtokollContainsMeldungen
                            // reports content.
                            string Protokoll = null;
                            FlsTools.ProtokollAddÜberschrift(ref Protokoll, Sprachtools.Translate("Terminierung"));

                            #region Einstellungen anwenden & Nur Terminieren

                            using (Measure.UsingSpan("FlsTerminierung.Terminieren - Einplanung & Rückschreiben"))
                            {
                                List<FlsAuftrag> AnzupassendeFlsAufträge;

                                using (Measure.UsingSpan("EinstellungenAnwenden"))
                                {
                                    progressTerminierung.SetText(Sprachtools.Translate("Einstellungen anwenden"), true);
                                    // The returned list decides which orders are written back
                                    // later; the planning run below may touch more of the board
                                    // than these entries.
                                    AnzupassendeFlsAufträge = TerminierungEinstellungen.EinstellungenAnwenden(this.Fertigungsauftrag.ID, ref Protokoll);
                                }

                                #region Einplanen
                                progressTerminierung.SetText(Sprachtools.Translate("Einplanen"), true);

                                // The planner works on the whole productive board passed in, not
                                // only on this order.
                                Terminierer PFT = new Terminierer(Cache.FlsPlantafelProduktiv, false);
                                PFT.PlantafelEinplanen(true);

                                // Runs after PlantafelEinplanen so it sees the newly planned dates
                                // of the listed orders.
                                TerminierungEinstellungen.FixierungNachTerminierungAnwenden(AnzupassendeFlsAufträge);
                                #endregion

                                #region Speichern
                                progressTerminierung.SetText(Sprachtools.Translate("Speichern"), true);

                                // The board is saved before the write-back loop, which then copies
                                // dates from the board entries onto the production orders.
                                Cache.FlsPlantafelProduktiv.Save(true);

                                #endregion

                                #region Rückschreiben
                                using (var pis = ProgressLevel.UseIncrement(AnzupassendeFlsAufträge.Count, Sprachtools.Translate("Aufträge"), Sprachtools.Translate("werden zurückgeschrieben")))
                                {
                                    foreach (var ele in AnzupassendeFlsAufträge)
                                    {
                                        // One progress step per entry, labelled with the order's
                                        // full number.
                                        pis.BeginIncrement(ele.Parent.FaVolleNummer);

                                        using (Measure.UsingSpan("Rückschreiben"))
                                        {
                                            // An entry without a wrapped order is skipped
                                            // entirely: no write-back, no disposition update and
                                            // no protocol messages for it.
                                            var Fa = ele.Parent.WrappedElement;

                                            if (Fa == null)
                                                continue;

                                            //Sicherstellen, daß der Fa. auch editehrbar ist und wieder in den Browsemode gesetzt wird
                                            var editmode = Fa.Editiermodus;
                                            // The current edit mode is recorded so the finally
                                            // block leaves edit mode only if this loop entered it.
                                            try
                                            {
                                                if (!editmode)
                                                    Fa.QueryEditmode();

                                                // Wish dates come from the FlsAuftrag, the planned
                                                // start and end from its parent dimension element.
                                                Fa.SetModified();
                                                Fa.WunschStart = ele.WunschStart;
                                                Fa.WunschEnde = ele.WunschEnde;
                                                Fa.FaStart = ele.Parent.FaStart;
                                                Fa.FaEnde = ele.Parent.FaEnde;

                                                // Status-Änderung
                                                // Sollte der Fa noch nicht terminiert sein, wird dies jetzt vollzogen.
                                                if (Fa.Status == FertigungsauftragStatus.Erstellt || Fa.Status == FertigungsauftragStatus.Ausgesteuert)
                                                {
                                                    // Orders in Erstellt or Ausgesteuert move to
                                                    // Terminiert; orders in any other status keep it and
                                                    // only get the new dates.
                                                    using (Measure.UsingSpan("ErstelltAusgesteuert2Terminiert"))
                                                        FAStatiChanger.ErstelltAusgesteuert2Terminiert(Fa, false);
                                                }

                                                // Called on the same order object as Fa, before the
                                                // save below.
                                                ele.Parent.WrappedElement.ResetUnteraufträge();

                                                // Dispo. wird nachträglich angepasst
                                                Fa.Save(false, false, false);
                                            }
                                            finally
                                            {
                                                // Matches the QueryEditmode above, so an order that
                                                // was already being edited stays in edit mode.
                                                if (!editmode)
                                                    Fa.LeaveEditmode();
                                            }
                                        }

                                        using (Measure.UsingSpan("Disposition aktualisieren"))
                                        {
                                            // A failed disposition update only adds a protocol
                                            // line; the loop and the transaction continue with the
                                            // next entry.
                                            if (ele.DispositionAktualisieren)
                                            {
                                                try
                                                {
                                                    (ele.Parent.WrappedElement)?.DispositionManager.UpdateDisposition();
                                                }
                                                catch (Exception ex)
                                                {
                                                    FlsTools.ProtokollAddMeldung(ref Protokoll, ele.Parent, "Dispositions-Aktualisierung fehlgeschlagen: " + ex.Message);
                                                }
                                            }
                                        }

                                        // Im Protokoll auch die zurückmeldungen (z.B. zusammengelegte Aufträge) mit einfügen
                                        foreach (var meldung in Cache.FlsPlantafelProduktiv.Meldungen.Where(w => w.DimensionElement == ele.Parent))
                                        {
                                            // The prefix depends on the type of the affected
                                            // element: an assignment, a booking or an operation
                                            // each give their own label, any other type gives
                                            // null.
                                            string ArbeitsschrittBez = meldung.BetroffenesFokusElement is FlsZuordnung zo ? zo.GetBezeichnung(true) :
                                                                       meldung.BetroffenesFokusElement is FlsBelegung pg ? pg.GetBezeichnung() :
                                                                       meldung.BetroffenesFokusElement is FlsFapAg ag ? ag.GetBezeichnung() :
                                                                       null;

                                            // With label "A" and description "B" the line reads "A
                                            // • B"; with a null label only "B" is written, without
                                            // the separator.
                                            FlsTools.ProtokollAddMeldung(ref Protokoll, ele.Parent, $"{ArbeitsschrittBez}{(ArbeitsschrittBez == null ? "" : " • ")}{meldung.Beschreibung}");
                                        }
                                    }
                                }
                                #endregion
                            }
                            #endregion

                            // Ausgabe
                            if (FlsTools.ProtokollContainsMeldungen(Protokoll))
                                VerweisManager.SendMessage(Protokoll, Sprachtools.Translate("FLEX-Meldungen"), output: MessageOutput.Logbuch);

                            // Success; the finally block still leaves edit mode on the productive
                            // board.
                            return true;
                        }
                        catch (Exception ex)
                        {
                            // Rollback undoes the database writes, and the cache is invalidated
                            // because the in-memory board may still hold the planned changes.
                            tm.Rollback();
                            FlexCache.SetInvalid(Cache);

                            VerweisManager.SendException(ex);
                            return false;
                        }
                    }
                }
                finally
                {
                    Cache.FlsPlantafelProduktiv.LeaveEditmode();
                }
            }
        }

        /// <summary>
        /// Only marks the order's board entry deleted and saves the board; planning the remaining
        /// orders again is left to TerminierungLöschenFinished.
        /// </summary>
        public override bool TerminierungLöschen(IProgressDialog ProgressLevel)
        {
            using (IProgressIndefinite progressTerminierung = ProgressLevel.UseIndefinit(Sprachtools.Translate("Terminierung von {0} wird gelöscht", this.Fertigungsauftrag.VolleNummer)))
            using (Measure.UsingSpan("FlsTerminierung.TerminierungLöschen"))
            {
                base.ResetCache();

                var Cache = FlexCache.Get(ProgressLevel, true);
                try
                {
                    using (var tm = DatabaseLibrary.Transaction.Wrap(this.DBConnection))
                    {
                        progressTerminierung.SetText(Sprachtools.Translate("Speichern"), true);

                        try
                        {
                            // FlsAuftrag laden
                            var flsAuftrag = Cache.FlsPlantafelProduktiv.FlsFaDimension.GetDimensionElement(Fertigungsauftrag.ID, this.Fertigungsauftrag, true)?.FlsAuftrag;

                            // With no entry on the board there is nothing to delete, and the
                            // method still returns true.
                            if (flsAuftrag != null)
                            {
                                // The deletion reaches the database only through the board save
                                // that follows.
                                flsAuftrag.SetDeleted();

                                Cache.FlsPlantafelProduktiv.Save(true);
                            }

                            return true;
                        }
                        catch (Exception ex)
                        {
                            // Same failure handling as Terminieren: roll back, mark the cache
                            // invalid, report the exception and return false.
                            tm.Rollback();
                            FlexCache.SetInvalid(Cache);

                            VerweisManager.SendException(ex);
                            return false;
                        }
                    }
                }
                finally
                {
                    Cache.FlsPlantafelProduktiv.LeaveEditmode();
                }
            }
        }

        /// <summary>
        /// Plans the productive board again after a deletion; it fetches the cache with the flag
        /// false, no Save call follows here, and any exception is swallowed.
        /// </summary>
        public override void TerminierungLöschenFinished(IProgressDialog ProgressLevel)
        {
            try
            {
                using (var progressTerminierungVerwerfen = ProgressLevel.UseIndefinit(Sprachtools.Translate("Einplanen")))
                {
                    Terminierer PFT = new Terminierer(FlexCache.Get(ProgressLevel, false).FlsPlantafelProduktiv, false);
                    PFT.PlantafelEinplanen(true);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Builds the operation dictionary keyed by TechPosID from the board entry; a missing entry
        /// or any exception leaves an empty dictionary.
        /// </summary>
        protected override void LoadCache()
        {
            try
            {
                var flsAuftrag = this.FlsAuftrag;

                if (flsAuftrag != null)
                {
                    // ToDictionary throws on a repeated TechPosID, and the catch below then
                    // replaces all operations with an empty dictionary, not just the duplicate.
                    this.agTerminierungen =
                        flsAuftrag
                        .FlsFapAgList.Values
                        .Select(s => new AgTerminierung(this, s.FapAgID, s.TechPosID) { AgStart = s.AgStart, AgEnde = s.AgEnde })
                        .ToDictionary(k => k.TechPosID, v => v);
                }
                else
                    this.agTerminierungen = new Dictionary<int, AgTerminierung>();
            }
            catch
            {
                this.agTerminierungen = new Dictionary<int, AgTerminierung>();
            }
        }

        /// <summary>
        /// Both out values stay null when the order has no board entry or the operation ID is not
        /// in FlsFapAgList.
        /// </summary>
        public void GetAgStartEnde(FertigungsauftragPosition FapAg, out DateTime? AgStart, out DateTime? AgEnde, Arbeitsschritt Arbeitsschritt)
        {
            AgStart = null;
            AgEnde = null;

            FlsFapAg fla;
            if (this.FlsAuftrag != null && this.FlsAuftrag.FlsFapAgList.TryGetValue(FapAg.ID, out fla))
            {
                // For an operation that has begun, bookings come from its Historie; if Historie is
                // null, pgs is null and both results stay null.
                var belegungen = fla.AgBegonnen ? fla.Historie?.FlsBelegungList : fla.FlsBelegungList; // Am AG wurde keine Rückmeldung durchgeführt
                var pgs = belegungen
                            ?.Where(w => w.Arbeitsschritt == Arbeitsschritt
                                                 && w.Deleted == false
                                                 && w.IsOffen == false
                                                 ) // Offene Rückmeldungen nicht berücksichtigen
                            .ToList();

                // Start is the earliest BruttoStart and end the latest BruttoEnde among the
                // non-deleted, closed bookings of the requested step; open bookings are left out.
                AgStart = pgs?.Min(m => m.BruttoStart);
                AgEnde = pgs?.Max(m => m.BruttoEnde);
            }
        }

        /// <summary>
        /// Loads the variant by ID and delegates to the overload below; any failure is reported and
        /// gives false, and the variant leaves edit mode in every case.
        /// </summary>
        public static bool CheckinPlanungsvarianteMitBenutzerabfrage(IProgressDialog ProgressLevel, int FlsPlantafelIDVariante)
        {
            FlsPlantafel FlsPlantafelVariante = null;
            try
            {
                FlsPlantafelVariante = FlexCache.Get(ProgressLevel, false).LoadPlanungsvariante(ProgressLevel, FlsPlantafelIDVariante, true);
                // The PlantafelIsInvalid result is discarded here.
                return CheckinPlanungsvarianteMitBenutzerabfrage(ProgressLevel, FlsPlantafelVariante, out var _);
            }
            catch (Exception ex)
            {
                VerweisManager.SendException(ex, null, Sprachtools.Translate("Einchecken fehlgeschlagen"));
            }
            finally
            {
                FlsPlantafelVariante?.LeaveEditmode();
            }
            return false;
        }

        /// <summary>Wenn true: Benutzer möchte gleich im Produktivleitstand etwas machne</summary>
        public static bool CheckinPlanungsvarianteMitBenutzerabfrage(IProgressDialog ProgressLevel, FlsPlantafel FlsPlantafelVariante, out bool PlantafelIsInvalid)
        {
            // Only a board of type PlanungVariante can be checked in; any other type is rejected
            // with a message and no changes.
            if (FlsPlantafelVariante.PlantafelTyp != PlantafelTyp.PlanungVariante)
            {
                VerweisManager.SendMessage(Sprachtools.Translate("Eine Plantafel vom Typ '{0}' kann nicht eingecheckt werden.", FlsPlantafelVariante.PlantafelTyp.Bezeichnung));
                PlantafelIsInvalid = false;
                return false;
            }

            // Prüfen, ob die Planungsvariante eingecheckt werden soll?
            if (VerweisManager.SendMessage(Sprachtools.Translate("Soll die Planungsvariante '{0}' synchronisiert und in den Produktivleitstand eingecheckt werden?", FlsPlantafelVariante.Nummer),
                               Sprachtools.Translate("Einchecken"),
                               MessageType.Question, MessageOptions.YesNoCancel)
                       == MessageOption.Yes)
            {
                #region Einchecken
                // Reached only when the user answers Yes; No and Cancel skip straight to the final
                // assignment and return false.
                try
                {
                    // The protocol is shown only if it holds messages after a successful checkin.
                    CheckinPlanungsvariante(ProgressLevel, FlsPlantafelVariante, out string Protokoll);

                    // Wenn benötigt, dann Protokoll anzeigen
                    if (FlsTools.ProtokollContainsMeldungen(Protokoll))
                        VerweisManager.SendMessage(Protokoll, Sprachtools.Translate("FLEX-Meldungen"), output: MessageOutput.Logbuch);

                    // Returning true here is the only path that reports a completed checkin.
                    PlantafelIsInvalid = false;
                    return true;
                }
                catch (ZephirCancelOperationException)
                {
                    // Nothing to do
                }
                catch (Exception ex)
                {
                    VerweisManager.SendException(ex, null, Sprachtools.Translate("Einchecken fehlgeschlagen"));
                }
                #endregion
            }

            // CheckinPlanungsvariante sets the variant's type to PlanungProduktiv in memory before
            // saving, so a failure after that point leaves the object marked productive despite
            // the rollback, and the caller is told the board is invalid.
            PlantafelIsInvalid = FlsPlantafelVariante.PlantafelTyp == PlantafelTyp.PlanungProduktiv;
            return false;
        }

        /// <summary>
        /// Throws InvalidOperationException for a wrong board type, ZephirCancelOperationException
        /// when the user declines the warnings, and a wrapping Exception for any other failure.
        /// </summary>
        public static void CheckinPlanungsvariante(IProgressDialog ProgressLevel, FlsPlantafel FlsPlantafelVariante, out string Protokoll)
        {
            using (ProgressLevel.UseIndefinit(Sprachtools.Translate("Plantafel {0} einchecken", FlsPlantafelVariante.Nummer)))
            using (Measure.UsingSpan("FlsTerminierung.CheckinPlanungsvariante", () => "FlsPlantafelID: " + FlsPlantafelVariante.ID.ToString()))
            {
                if (FlsPlantafelVariante.PlantafelTyp != PlantafelTyp.PlanungVariante)
                    throw new InvalidOperationException(Sprachtools.Translate("Eine Plantafel vom Typ '{0}' kann nicht eingecheckt werden.", FlsPlantafelVariante.PlantafelTyp.Bezeichnung));

                // The finally block at the end leaves edit mode on the productive board whether
                // the checkin succeeds, is cancelled or fails.
                var Cache = FlexCache.Get(ProgressLevel, true);
                try
                {
                    using (var tm = DatabaseLibrary.Transaction.Wrap(DbConnection.Current))
                    {
                        try
                        {
                            #region Synchronisieren
                            // Syncing creates the Protokoll string through its out parameter;
                            // later sections append their headings and messages to it.
                            SyncHelper.SyncPlantafel(ProgressLevel, FlsPlantafelVariante, out Protokoll, Cache);

                            // Bereinigung der Aufträge
                            string Warnungen = null;
                            // Warnungen collects incomplete or removed orders separately, under a
                            // heading that asks the user whether to continue.
                            FlsTools.ProtokollAddÜberschrift(ref Warnungen, Sprachtools.Translate("Einige Aufträge wurden unvollständig eingeplant. Fortfahren?"));

                            FlsTools.ProtokollAddÜberschrift(ref Protokoll, Sprachtools.Translate("Bereinigung"));
                            // Elemente is enumerated twice, once for the progress count and once
                            // for the loop.
                            using (var pis = ProgressLevel.UseIncrement(FlsPlantafelVariante.FlsFaDimension.Elemente.Count(), Sprachtools.Translate("Aufträge"), Sprachtools.Translate("werden bereinigt")))
                                foreach (var Fa in FlsPlantafelVariante.FlsFaDimension.Elemente)
                                {
                                    pis.BeginIncrement(Fa.FaVolleNummer);

                                    // An order counts as planned when at least one non-external
                                    // booking has a closed assignment, or an external booking is
                                    // itself closed; example: an order whose only bookings are
                                    // non-external with all assignments open gives a count of 0.
                                    if (Fa.FlsAuftrag != null)
                                    {
                                        // Es müssen alle Rückemeldungen abgeschlossen sein, wenn nicht wird Fa auch nicht eingecheckt
                                        if (Fa.FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList).Where(s => s.Arbeitsschritt != Arbeitsschritt.Fremdleistung && s.FlsZuordnungList.Select(s2 => s2.IsOffen).Contains(false)
                                                                                                                                                                                    || s.Arbeitsschritt == Arbeitsschritt.Fremdleistung && s.IsOffen == false).Count() == 0)
                                        {
                                            // Such an order is removed from the variant and listed
                                            // both in the protocol and in the warnings.
                                            Fa.FlsAuftrag.SetDeleted();

                                            FlsTools.ProtokollAddMeldung(ref Protokoll, Fa, Sprachtools.Translate("Auftrag entfernt da nicht eingeplant"));
                                            FlsTools.ProtokollAddMeldung(ref Warnungen, Fa, Sprachtools.Translate("Auftrag nicht eingeplant - wird entfernt"));
                                        }
                                        else
                                        {
                                            // Prüfen, ob für den FlsAuftrag noch offene Rückmeldungen existieren. Das muss nicht prüfen die einzelZuordnungen sondern auf AG oder Fertigungsauftragsebene
                                            if (Fa.FlsAuftrag.FlsFapAgList.Values.Where(w => !w.AgBegonnen).SelectMany(s => s.FlsBelegungList).Where(s => s.Arbeitsschritt != Arbeitsschritt.Fremdleistung && s.FlsZuordnungList.Select(s2 => s2.IsOffen).Contains(true)
                                                                                                                                                                                     || s.Arbeitsschritt == Arbeitsschritt.Fremdleistung && s.IsOffen == true).Count() > 0)
                                            {
                                                // The order stays, but the user is warned because an
                                                // operation that has not begun still has open
                                                // bookings.
                                                FlsTools.ProtokollAddMeldung(ref Warnungen, Fa, Sprachtools.Translate("Auftrag unvollständig eingeplant"));
                                            }
                                        }


                                    }
                                }

                            // Zwischenstand der Bereinigung der Aufträge ausgeben
                            if (FlsTools.ProtokollContainsMeldungen(Warnungen) && MessageOption.Yes != VerweisManager.SendMessage(Warnungen, Sprachtools.Translate("FLEX-Meldungen"), null, MessageOptions.YesNoCancel, output: MessageOutput.Logbuch))
                            {
                                // Any answer other than Yes shows the protocol so far and throws
                                // the cancel exception, which the catch below turns into a
                                // rollback and rethrows.
                                if (FlsTools.ProtokollContainsMeldungen(Protokoll))
                                    VerweisManager.SendMessage(Protokoll, Sprachtools.Translate("FLEX-Meldungen"), output: MessageOutput.Logbuch);

                                throw new ZephirCancelOperationException("Vorgang abgebrochen.");
                            }

                            #endregion

                            #region Termine/Zeiten auf Aufträge anwenden
                            // Dates reach the orders through the board; this loop only resets
                            // caches and changes status.
                            using (Measure.UsingSpan("Rückschreiben"))
                            #region Rückschreiben
                            {
                                FlsTools.ProtokollAddÜberschrift(ref Protokoll, Sprachtools.Translate("Rückschreiben"));
                                using (var pis = ProgressLevel.UseIncrement(FlsPlantafelVariante.FlsFaDimension.Elemente.Count(), Sprachtools.Translate("Aufträge"), Sprachtools.Translate("werden zurückgeschrieben")))
                                    foreach (var Fa in FlsPlantafelVariante.FlsFaDimension.Elemente)
                                    {
                                        pis.BeginIncrement(Fa.FaVolleNummer);

                                        // Orders that are already loaded drop their cached
                                        // scheduling data so they read the dates again from the
                                        // new board.
                                        if (Fa.WrappedElementLoaded)
                                            Fa.WrappedElement.TerminierungManager.ResetCache();

                                        // Status-Änderung
                                        // Sollte der Fa noch nicht terminiert sein, wird dies jetzt vollzogen.
                                        if (Fa.FlsAuftrag  != null && (Fa.FaStatus == FertigungsauftragStatus.Erstellt || Fa.FaStatus == FertigungsauftragStatus.Ausgesteuert)    // Prod Het zurück auf terminiert
                                            || (Fa.FlsAuftrag == null && Fa.FaStatus == FertigungsauftragStatus.Terminiert)) // Prod => Planungvariante => Ziel-Prod
                                        {
                                            // An order already in edit mode in this session is
                                            // treated as an error just below instead of being
                                            // edited.
                                            bool editmode = Fa.WrappedElementLoaded ? Fa.WrappedElement.Editiermodus : false;
                                            try
                                            {
                                                try
                                                {
                                                    if (editmode)
                                                        throw new ApplicationException(Sprachtools.Translate("Der Fertigungsauftrag kann nicht bearbeitet werden, da er bereits von diesem Benutzer bearbeitet wird!"));

                                                    Fa.WrappedElement.QueryEditmode();

                                                    var VorherigerStatus = Fa.WrappedElement.Status;

                                                    // Orders with a board entry move from Erstellt or
                                                    // Ausgesteuert to Terminiert; orders without one
                                                    // move from Terminiert back to Erstellt.
                                                    if (Fa.FlsAuftrag != null)
                                                    {
                                                        if (VorherigerStatus == FertigungsauftragStatus.Erstellt || VorherigerStatus == FertigungsauftragStatus.Ausgesteuert)
                                                            FAStatiChanger.ErstelltAusgesteuert2Terminiert(Fa.WrappedElement, true);
                                                    }
                                                    else if (Fa.FlsAuftrag == null && VorherigerStatus == FertigungsauftragStatus.Terminiert)
                                                        FAStatiChanger.Terminiert2Erstellt(Fa.WrappedElement, true);

                                                    // The dimension element takes the new status so
                                                    // board data and production order agree.
                                                    Fa.FaStatus = Fa.WrappedElement.Status;

                                                    FlsTools.ProtokollAddMeldung(ref Protokoll, Fa, Sprachtools.Translate("Status-Änderung") + " (" + VorherigerStatus.Bezeichnung + " -> " + Fa.WrappedElement.Status.Bezeichnung + ")");
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Edit-mode problems, including an
                                                    // EditmodeFailedException nested up to two levels
                                                    // deep, abort the whole checkin; any other error is
                                                    // reported and logged, and the loop goes on.
                                                    if (editmode ||
                                                        ex is EditmodeFailedException ||
                                                        ex.InnerException is EditmodeFailedException ||
                                                        ex.InnerException?.InnerException is EditmodeFailedException)
                                                    {
                                                        throw new Exception(Sprachtools.Translate("Rückschreiben von {0} fehlgeschlagen.", Fa.FaVolleNummer) + " " + ex.Message, ex);
                                                    }
                                                    else
                                                    {
                                                        VerweisManager.SendException(ex, null, null, null, null, "FlsTerminierung.CheckinPlanungsvariante(); Rückschreiben; " + Fa.ToString(), false, MessageOutput.Messagebox | MessageOutput.Log);
                                                        FlsTools.ProtokollAddMeldung(ref Protokoll, Fa, Sprachtools.Translate("Rückschreiben fehlgeschlagen") + ": " + ex.Message);
                                                    }
                                                }
                                            }
                                            finally
                                            {
                                                // Leaves edit mode only if the order is loaded and
                                                // was not in edit mode beforehand; in that case the
                                                // exception above was thrown before QueryEditmode
                                                // ran.
                                                if (Fa.WrappedElementLoaded && !editmode)
                                                    Fa.WrappedElement.LeaveEditmode();
                                            }
                                        }
                                    }
                            }
                            #endregion
                            #endregion

                            // Abschließen
                            Cache.FlsPlantafelProduktiv.SetModifiedThis();
                            // The board types are swapped: the old productive board becomes a
                            // variant and the variant becomes productive, with its checkin time
                            // taken from DbConnection.Current.
                            Cache.FlsPlantafelProduktiv.PlantafelTyp = PlantafelTyp.PlanungVariante;

                            FlsPlantafelVariante.SetModifiedThis();
                            FlsPlantafelVariante.PlantafelTyp = PlantafelTyp.PlanungProduktiv;
                            FlsPlantafelVariante.ZeitEinchecken = DbConnection.Current.GetDateTime(false);

                            using (ProgressLevel.UseIndefinit(Sprachtools.Translate("Speichern")))
                            {
                                // Both boards are saved inside the same transaction, so a failure
                                // in either save is rolled back together.
                                Cache.FlsPlantafelProduktiv.Save(true, true);
                                FlsPlantafelVariante.Save(true, true);
                            }

                            // Passes the newly productive board to FlexCache after both saves have
                            // succeeded.
                            FlexCache.Set(FlsPlantafelVariante);
                        }
                        catch (ZephirCancelOperationException)
                        {
                            // Cancellation rolls back and rethrows unchanged, so callers can tell
                            // a user abort from a failure.
                            tm.Rollback();
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // The cache is invalidated only when the in-memory productive board
                            // already carries the type PlanungVariante, that is when the failure
                            // came after the type swap.
                            tm.Rollback();
                            // FlexCache neu laden
                            if (Cache.FlsPlantafelProduktiv.PlantafelTyp == PlantafelTyp.PlanungVariante)
                                FlexCache.SetInvalid(Cache);

                            throw new Exception(Sprachtools.Translate("Einchecken von Plantafel '{0}' fehlgeschlagen.", FlsPlantafelVariante.Nummer) + " " + ex.Message, ex);
                        }
                    }
                }
                finally
                {
                    // Runs on every path, including cancellation and failure.
                    Cache.FlsPlantafelProduktiv.LeaveEditmode();
                }
            }
        }
    }
}

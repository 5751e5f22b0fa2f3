/*
 * Brings the work orders on a planning board into line with their production orders and with the
 * board they are copied from, then saves and reschedules the board.
 * SyncPlantafelMitBenutzerabfrage rejects history boards, asks the user, loads the board through
 * FlexCache and hands it to SyncPlantafel. SyncPlantafel works inside one database transaction
 * and, for each order, picks a template order: the productive board's order for variant boards,
 * else the template board's order, else a new one from CreateAuftrag. It then calls SyncAuftrag
 * when needed. SyncAuftrag marks every allocation and assignment with Tag false, resets Tag to
 * null on each one it matches, and deletes whatever is still false. Messages build up in a
 * protocol string passed by ref through all three steps.
 */
using DatabaseLibrary;
using Daten;
using PPS.Einrichtung;
using PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using PPS.Ressourcen.Mitarbeiter;
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Terminierung.FlsTerminierung
{
    /// <summary>
    /// Stateless helpers. Every call works only on the board, cache and protocol passed in, plus
    /// the current database connection.
    /// </summary>
    public static class SyncHelper
    {
        /// <summary>
        /// Returns true only when the user confirms and the whole synchronization runs without
        /// throwing. It returns false when the user declines, or after a failure has been shown to
        /// the user. OkCancelStattYesNo only chooses which button pair the question dialog shows.
        /// </summary>
        public static bool SyncPlantafelMitBenutzerabfrage(IProgressDialog ProgressManager, int FlsPlantafelID, bool OkCancelStattYesNo)
        {
            // History boards are rejected before the user is even asked. SyncPlantafel repeats
            // this check for callers that skip this method.
            if (FlsPlantafelID == Datenklassen.FlsPlantafel.GetPlantafelID(PlantafelTyp.Historie))
                throw new InvalidOperationException(Sprachtools.Translate("Eine Plantafel vom Typ '{0}' kann nicht synchronisiert werden.", PlantafelTyp.Historie.Bezeichnung));

            // Both OK and Yes count as consent, so the check works with either button set chosen
            // by OkCancelStattYesNo.
            if (VerweisManager.SendMessage(Sprachtools.Translate("Soll die Plantafel mit den Fertigungsaufträgen synchronisiert werden?\r\n\r\n" +
                    "Dies ist i. d. R. nicht nötig, da die Synchronisation automatisch sichergestellt wird.", null),
                                           Sprachtools.Translate("Synchronisation", null),
                                           MessageType.Question,
                                           OkCancelStattYesNo ? MessageOptions.OkCancel : MessageOptions.YesNo) is MessageOption.OK
                                                                                                                 or MessageOption.Yes)
            {
                try
                {
                    // Declared outside the inner try so the finally block can reach the holder
                    // even when loading or syncing throws.
                    FlexCache flsPlantafelCache = null;
                    Datenklassen.FlsPlantafel flsPlantafelHolder = null;
                    string protokoll;
                    try
                    {
                        // Loads the board and returns the cache it belongs to through the out
                        // parameter. SyncPlantafel needs that cache to reach the productive board
                        // and to invalidate the board on failure.
                        flsPlantafelHolder = FlexCache.GetPlantafel(ProgressManager, FlsPlantafelID, out flsPlantafelCache, true);
                        SyncPlantafel(ProgressManager, flsPlantafelHolder, out protokoll, flsPlantafelCache);
                    }
                    finally // Immer, da evtl vor der Exceptionbehandlung in einer verschachtelten Methode immer bereits gesperrt wird.
                    {
                        // The null-conditional call covers the case where GetPlantafel threw
                        // before the holder was assigned.
                        flsPlantafelHolder?.LeaveEditmode();
                    }
                    // The protocol always carries the heading added in SyncPlantafel, so the
                    // dialog opens only when FlsTools reports real messages in it.
                    if (FlsTools.ProtokollContainsMeldungen(protokoll))
                        VerweisManager.SendMessage(protokoll, 
                                                   Sprachtools.Translate("FLEX-Meldungen", null),
                                                   output: MessageOutput.WithLog);
                    // Per-order failures inside SyncPlantafel are logged in the protocol rather
                    // than thrown, so true can come back together with error messages shown just
                    // above.
                    return true;
                }
                catch (Exception ex)
                {
                    // The old progress bar is closed first so the exception dialog is not hidden
                    // behind it.
                    VerweisManager.Instanz.DisposeProgressbar_OBSOLETE();
                    VerweisManager.SendException(ex,
                                                 null,
                                                 Sprachtools.Translate("Synchronisation fehlgeschlagen", null));
                }
            }
            // Reached when the user declines, or after the catch block has reported a failure.
            return false;
        }
               
        /// <summary>
        /// FlexCache must provide FlsPlantafelProduktiv whenever the board is not itself the
        /// productive one, because variant boards copy and sync from it. Protokoll is always
        /// assigned before the method returns normally. On any failure the transaction is rolled
        /// back, the board is marked invalid in the cache, and a wrapped exception naming the board
        /// is thrown.
        /// </summary>
        public static void SyncPlantafel(IProgressDialog ProgressManager, Datenklassen.FlsPlantafel FlsPlantafel, out string Protokoll, FlexCache FlexCache)
        {
            using IProgressIndefinite progressDialog = ProgressManager.UseIndefinit(Sprachtools.Translate("Synchronisation", null));
            // Timing span labelled with the board ID. It is disposed at the end of the method
            // along with the progress dialog.
            using var m = Measure.UsingSpan("SyncHelper.SyncPlantafel", () => $"FlsPlantafelID {FlsPlantafel.ID}");
            if (FlsPlantafel.PlantafelTyp == PlantafelTyp.Historie) // Es ist vorher schon eine Exception geworfen worden. Erneuter Test, falls sich jemand mal daran vorbeidrücken sollte.
                throw new InvalidOperationException(Sprachtools.Translate("Eine Plantafel vom Typ '{0}' kann nicht synchronisiert werden.", FlsPlantafel.PlantafelTyp.Bezeichnung));
            // Every change in this method runs inside this one transaction: order removal and
            // copying, deletions, saving and rescheduling. The catch block rolls all of it back
            // together.
            using var trans = Transaction.Wrap(DbConnection.Current);
            try
            {
                // Starts the protocol empty so the heading is the first entry.
                Protokoll = null;
                FlsTools.ProtokollAddÜberschrift(ref Protokoll, Sprachtools.Translate("Synchronisation", null));
                
                // IDs of orders copied from the productive board during this run. The main loop
                // uses them to fix the times of their allocations.
                HashSet<long> neuGeholteAufträge = new();
                if (FlsPlantafel.PlantafelTyp == PlantafelTyp.PlanungProduktiv) // Auf dem Produktivleitstand werden immer alle Aufträge (ohne Auftragslinks) komplett neu geholt.
                {
                    // Detaches every order from the template board's elements. Later lookups on
                    // the template board then find no order and fall through to CreateAuftrag, so
                    // each order is rebuilt from its production order.
                    foreach (var flsFa in FlsPlantafel.Parent.FlsPlantafelVorlage.FlsFaDimension.Elemente.ToList())
                    {
                        if (flsFa.FlsAuftrag is not null)
                            flsFa.RemoveFlsAuftrag(flsFa.FlsAuftrag);
                    }
                }
                else // Aufträge, die es im Produktivleitstand gibt, aber im Variantenleitstand nicht, werden dorthin kopiert.
                {
                    // Only productive elements that carry an order are considered. An order is
                    // copied into this board only where the matching element here has none. Orders
                    // that already exist are left to the sync loop below.
                    foreach (Datenklassen.FlsFertigungsauftrag flsFa in FlexCache.FlsPlantafelProduktiv.FlsFaDimension.Elemente.Where(w => w.FlsAuftrag is not null))
                    {
                        var flsFaRef = FlsPlantafel.FlsFaDimension.GetDimensionElement(flsFa.FaID, null, false);
                        if (flsFaRef.FlsAuftrag is null)
                        {
                            var flsAuftrag = new Datenklassen.FlsAuftrag(FlsPlantafel, flsFaRef.FaID);
                            // The copy takes over the productive order's structure. Its ID is
                            // recorded so its allocations can be set to fixed later in this run.
                            flsAuftrag.SetVonVorlage(flsFa.FlsAuftrag, false);
                            neuGeholteAufträge.Add(flsAuftrag.ID);
                            // The protocol entry also names the production order's status.
                            FlsTools.ProtokollAddMeldung(ref Protokoll, flsAuftrag.Parent, Sprachtools.Translate("Auftrag aus Produktivleitstand hinzugefügt", null) + " (" + Sprachtools.Translate("FA-Status", null) + ": " + flsAuftrag.Parent.FaStatus.Bezeichnung + ")");
                        }
                    }
                }

                // The step count covers every element of the board, including elements without an
                // order, because each one advances the bar once.
                using (var prog = ProgressManager.UseIncrement(FlsPlantafel.FlsFaDimension.Elemente.Count(),
                                                               Sprachtools.Translate("Aufträge", null),
                                                               Sprachtools.Translate("werden synchronisiert", null)))
                {
                    foreach (var flsFa in FlsPlantafel.FlsFaDimension.Elemente)
                    {
                        prog.BeginIncrement(flsFa.FaVolleNummer);
                        if (flsFa.FlsAuftrag is not null)
                        {
                            try
                            {
                                // A completed production order is not synced at all. Its order is
                                // marked deleted and the deletion is logged.
                                if (flsFa.FlsAuftrag.Parent.FaStatus == FertigungsauftragStatus.Abgeschlossen)
                                {
                                    flsFa.FlsAuftrag.SetDeleted();
                                    FlsTools.ProtokollAddMeldung(ref Protokoll, flsFa, Sprachtools.Translate("Auftrag entfernt, da abgeschlossen", null));
                                }
                                else
                                {
                                    // Only variant boards use the productive board's order as
                                    // their template. For every other board type this is null and
                                    // the fallback chain below decides.
                                    var original = (FlsPlantafel.PlantafelTyp == PlantafelTyp.PlanungVariante)
                                                    ? FlexCache.FlsPlantafelProduktiv.FlsFaDimension.GetDimensionElement(flsFa.FaID, null, true)?.FlsAuftrag
                                                    : null;
                                    // The template falls back in this order: the productive
                                    // original, then the template board's order, then an order
                                    // built fresh from the production order with
                                    // PlanungModus.None. The following check tolerates one second
                                    // of clock drift. With a local stamp of 10:00:00.000, a
                                    // template stamp of 10:00:00.004 causes no sync, but 10:00:02
                                    // does. An order whose production order lies in the board's
                                    // bin is always synced.
                                    var vorlage = original ?? FlsPlantafel.Parent.FlsPlantafelVorlage.FlsFaDimension.GetDimensionElement(flsFa.FaID, null, true)?.FlsAuftrag
                                                              ?? CreateAuftrag(FlsPlantafel.Parent.FlsPlantafelVorlage, flsFa.FaID, PlanungModus.None);

                                    // Es kommt viel zu oft vor, dass der Zeitstempel im Datensatz geringfügig (maximal wenige Millisekunden) größer ist, als der lokale Zeiststempel,
                                    // Das bremst die Synchronisation sehr aus, da in dem Fall immer ein aktualisieren erfolgt. (Es wird nach Zeitdelta abgefragt, das in dem Fall minimal negativ ist)
                                    // Tatsächlich kann es vorkommen, dass der Zeitstempel im Datensatz (fast) identisch ist und trotzdem die Differenz minimal größer ist als der lokale Zeitstempel.
                                    if (vorlage.ZeitSynchronisation > flsFa.FlsAuftrag.ZeitSynchronisation.AddSeconds(1)
                                         || FlsPlantafel.Bin.Count(w => w.FaID == flsFa.FaID) > 0) // Wenn der FA im Papierkorb liegt, muss auf jeden Fall alles auf abgeschlossene Zustände geprüft werden, falls das beim letzten Einplanen der Plantafel noch nicht synchronistiert wurde.
                                        SyncAuftrag(flsFa.FlsAuftrag, ref Protokoll, vorlage);

                                    // Orders copied from the productive board in this run have
                                    // their non-deleted allocations switched to fixed planning,
                                    // with full resource sync. Their time definitions then match
                                    // the board they now live on.
                                    if (neuGeholteAufträge.Contains(flsFa.FlsAuftrag.ID))
                                    {
                                        // Wenn der Auftrag frisch aus Leitstand XY geholt wurde, müssen ggf. vorhandene Zeitdefinitionen aktualisert werden.
                                        foreach (var belegung in flsFa.FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList).Where(w => !w.Deleted))
                                        {
                                            belegung.SetPlanungTyp(PlanungTyp.Fix, RessourcenSyncModus.Alles);
                                        }
                                    }
                                }
                            }
                            catch (ZephirRecordNotFoundException)
                            {
                                // Any record-not-found error while handling this order removes the
                                // order from the board and logs it, instead of aborting the run.
                                flsFa.FlsAuftrag.SetDeleted();
                                FlsTools.ProtokollAddMeldung(ref Protokoll, flsFa, Sprachtools.Translate("Auftrag entfernt, da gelöscht", null));
                            }
                            catch (Exception ex)
                            {
                                // Any other error is reported with the order in the context text
                                // and logged in the protocol. The loop then continues, so one
                                // broken order does not stop the remaining ones.
                                VerweisManager.SendException(ex,
                                                             null,
                                                             null,
                                                             null,
                                                             null,
                                                             "SyncHelper.SyncPlantafel(); " + flsFa.ToString(),
                                                             output: MessageOutput.DiffConfirmOnly);
                                FlsTools.ProtokollAddMeldung(ref Protokoll, flsFa, Sprachtools.Translate("Synchronisation fehlgeschlagen", null) + ": " + ex.Message);
                            }
                        }
                        else if (FlsPlantafel.Bin.Count(w => w.FaID == flsFa.FaID) > 0)
                        {
                            // An element with no order but with an entry in the bin only produces
                            // a protocol message. Nothing else is changed for it.
                            FlsTools.ProtokollAddMeldung(ref Protokoll, Sprachtools.Translate("Gelöschten Auftrag entfernt", null));
                        }
                    }
                }
                // Saving happens only after every order has been processed, and it is still inside
                // the transaction.
                progressDialog.SetText(Sprachtools.Translate("Speichern", null), true);
                FlsPlantafel.Save(true, true);
                progressDialog.SetText(Sprachtools.Translate("Einplanen", null), true);
                // Rescheduling runs on the saved board. If it throws, the catch block below also
                // rolls back the save.
                Terminierer t = new(FlsPlantafel, false);
                t.PlantafelEinplanen(true);
            }
            catch (Exception ex)
            {
                // Rolls back every database change made during the sync.
                trans.Rollback();
                // The in-memory board no longer matches the database after the rollback, so it is
                // marked invalid in the cache.
                FlexCache.SetInvalid(FlsPlantafel, true);
                // The message text carries the board number and the inner message. The original
                // exception is kept as the inner exception.
                throw new Exception(Sprachtools.Translate("Synchronisation der Plantafel '{0}' fehlgeschlagen.", FlsPlantafel.Nummer)
                                     + " " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Erstellt einen neuen Datensatz und setzt die Auftragsstruktur anhand der Fertigungsaufträge.
        /// </summary>
        public static Datenklassen.FlsAuftrag CreateAuftrag(Datenklassen.FlsPlantafel FlsPlantafel, int FaID, PlanungModus PlanungModus)
        {
            // Builds the order from the production order's main position. For each sub-position,
            // it creates setup and run allocations with their resource assignments when own work
            // is possible, plus allocations for sub-orders of assemblies. External-work
            // allocations are created only when own work is not possible. Nothing is saved here.
            // Any failure on a position is rethrown with that position's ID.
            using var m = Measure.UsingSpan("SyncHelper.CreateAuftrag", () => "FaID " + FaID.ToString());
            // Auftrag:
            var flsAuftrag = new Datenklassen.FlsAuftrag(FlsPlantafel, FaID);
            // The order's header comes from the wrapped production order. The time argument is
            // read from the current database connection.
            flsAuftrag.SetVonFa(flsAuftrag.Parent.WrappedElement, PlanungModus, DbConnection.Current.GetDateTime(false));

            // Belegung für die FaPositionen anlegen:
            foreach (var fapAg in flsAuftrag.Parent.WrappedElement.HauptPosition.UnterPositionen)
            {
                try
                {
                    // Each lazy property read is wrapped in a timing span so slow loads show up in
                    // measurements.
                    var techPos = Measure.MeasureSpan(() => fapAg.TechPosition, "TechPosition");
                    var ag = Measure.MeasureSpan(() => techPos.Arbeitsgang, "Arbeitsgang");
                    if (techPos.CanEigenleistung)
                    {
                        // Setup and run are handled the same way, and each can yield its own
                        // allocation.
                        foreach (var arbeitsschritt in new[] { Arbeitsschritt.Rüsten, Arbeitsschritt.Durchlauf })
                        {
                            // Sind Ressourcen für diesen Arbeitsschritt hinterlegt?
                            foreach (var eigenleistung in Measure.MeasureSpan(() => ag.Eigenleistung.Ressourcen, "ELR"))
                            {
                                // Points each resource entry at the board's own resource element.
                                // The following filter and the assignments then work with the
                                // board's resource objects.
                                eigenleistung.Ressource = FlsPlantafel.FlsRessourceDimension.GetDimensionElement(eigenleistung.RessourcenHeaderID, null, false).WrappedElement;
                            }
                            // Keeps only resources flagged for scheduling that are not tools. For
                            // setup, the resource must be a setter; for the run step, it must be
                            // an operator.
                            var ressourcen = Measure.MeasureSpan(() => ag.Eigenleistung.Ressourcen, "ELR")
                                                    .Where(w => w.BeimTerminierenBerücksichtigen
                                                                && w.Ressource.FapTyp != FapTyp.Werkzeug
                                                                && (arbeitsschritt == Arbeitsschritt.Rüsten ? w.Einrichter : w.Bearbeiter))
                                                    .ToList();
                            // Ist der OtdAg terminierbar?
                            var zeit = (arbeitsschritt == Arbeitsschritt.Rüsten
                                         ? ag.Eigenleistung.Zeitobjekt.TS
                                         : (ag.Eigenleistung.Zeitobjekt.TPMax * fapAg.SollAgDurchläufe))
                                        ?? new EinheitenZeit(0, EinheitenTabelle.GetEinheitByID<EinheitenZeit>(EinheitenTabelle.cZeitEinheitMinuten));

                            // An allocation is created only when at least one resource qualifies
                            // and the time is positive. Setup uses TS. The run step uses TPMax
                            // multiplied by the planned runs, so 2 minutes and 50 runs give 100
                            // minutes. A missing time counts as zero minutes, so no allocation is
                            // created.
                            if ((ressourcen.Count > 0) && (zeit.Wert > 0))
                            {
                                // Belegung anlegen:
                                var belegung = new Datenklassen.FlsBelegung(flsAuftrag, fapAg.ID, techPos.ID, ag.ArbeitsgangNummer);
                                // The allocation takes the computed time and is marked as coming
                                // from planning.
                                belegung.SetVonFapAg(fapAg, ag, arbeitsschritt, BelegungQuelle.Planung, zeit);
                                // Ressourcen anlegen:
                                foreach (var elr in ressourcen)
                                {
                                    // Alle verfügbaren FaP-Komponenten zunächst sammeln:
                                    var fapKomponenten = fapAg.UnterPositionen.Where(w => w.Typ == elr.Ressource.FapTyp && w.KomponentenID == elr.Ressource.ID).Single();

                                    // PoolRessource/AKGruppe: jede einzelne Ressource auflisten, damit die Aslastung korrekt ist:
                                    var anzRessourcen = elr.Ressource.FapTyp.IsPoolRessource ? elr.AnzahlRessourcen
                                                            : elr.Ressource.FapTyp == FapTyp.Arbeitskraftgruppe ? ((ArbeitskraftGruppe)elr.Ressource).ArbeitskraftListe.Count
                                                            :  1;
                                        
                                    // Pool resources get as many assignments as AnzahlRessourcen,
                                    // and worker groups get one per member, so a group of three
                                    // gives three assignments. Any other resource gets exactly
                                    // one. The Single lookup just above throws unless exactly one
                                    // matching sub-position exists, which ends in the catch below.
                                    for (int i = 0; i < anzRessourcen; i++)
                                    {
                                        // The load factor is 1 for setup or when TPMax is not
                                        // positive. Otherwise it is TWP divided by TPMax for human
                                        // resources and TMP divided by TPMax for others: TWP 1.5
                                        // with TPMax 2 gives 0.75. A null quotient gives 0.
                                        new Datenklassen.FlsZuordnung(belegung)
                                            .SetVonFapRessource(fapKomponenten,
                                                                elr.Ressource,
                                                                arbeitsschritt == Arbeitsschritt.Rüsten || ag.Eigenleistung.Zeitobjekt.TPMax.Wert <= 0 
                                                                   ? 1
                                                                   : (((elr.Ressource.FapTyp.IsHumanRessource
                                                                                ? ag.Eigenleistung.Zeitobjekt.TWP
                                                                                : ag.Eigenleistung.Zeitobjekt.TMP) / ag.Eigenleistung.Zeitobjekt.TPMax)?.Wert ?? 0));
                                    }
                                }
                            }
                        }

                        // Baugruppen/Unterauftrag anlegen:
                        foreach (BaugruppenPosition baugruppe in techPos.BaugruppenCollection)
                        {
                            // Each assembly must have exactly one technology sub-position under
                            // this position, or Single throws.
                            var fap = fapAg.UnterPositionen.Where(w => w.Typ == FapTyp.Technologie && w.KomponentenID == baugruppe.TechnologieID).Single();

                            // Prüfen, ob ein Unterauftrag vorliegt:
                            if (Convert.ToInt32(DbConnection.Current.getScalar(@" SELECT AuftragID FROM fertigungsauftrag"
                                                                                + $@" WHERE root={flsAuftrag.FaID} AND (ParentFAP= {fap.ID})") ) is var unterauftrag
                                                                                && unterauftrag > 0)
                            {
                                // A positive order ID from the query means a sub-order exists. The
                                // sub-order allocation records that ID, which SyncAuftrag later
                                // uses to match sub-order allocations.
                                Datenklassen.FlsBelegung belegung = new(flsAuftrag, fapAg.ID, techPos.ID, ag.ArbeitsgangNummer);
                                belegung.SetVonFapAg(fapAg, ag, Arbeitsschritt.Unterauftrag, BelegungQuelle.Unterauftrag);
                                belegung.UnterauftragFaID = unterauftrag;
                            }
                        }
                    }
                    else if (!techPos.CanEigenleistung && techPos.CanFremdleistung)
                    {
                        // External work is planned only for positions without own work. Its
                        // duration comes from the costing schedule's base data for this technology
                        // position. A position that allows neither own nor external work gets no
                        // allocation.
                        new Datenklassen.FlsBelegung(flsAuftrag, fapAg.ID, techPos.ID, ag.ArbeitsgangNummer)
                            .SetVonFapAg(fapAg,
                                        ag,
                                        Arbeitsschritt.Fremdleistung,
                                        BelegungQuelle.Planung,
                                        FlsPlantafel.Parent.KalkTerminierung.GetFlDauer(FlsPlantafel.Parent.KalkTerminierung.GetAgGrundlagenID(flsAuftrag.Parent.TechnologieID, fapAg.TechPosID, false), () => fapAg));
                    }
                }
                catch (Exception ex)
                {
                    // The position ID and text are added so the broken record can be found. The
                    // original exception is kept as the inner exception.
                    throw new Exception(string.Format("Create Auftrag bei FapAgID {0} ({1}) fehlgeschlagen. Datensatz beschädigt.", fapAg.ID, fapAg), ex);
                }
            }
            // The returned order and its allocations exist only in memory until the board is
            // saved.
            return flsAuftrag;
        }

        /// <summary>
        /// Legt die Belegungen und die Zuordnungen eines Auftrages anhand der Struktur eines anderen Auftrages fest.<br/>
        /// Nicht vorhandene Struktureinheiten werden erstellt. Nicht mehr vorhandene werden gelöscht. Vorhandene aber geänderte Einheiten erhalten neue Werte.
        /// </summary>
        private static void SyncAuftrag(Datenklassen.FlsAuftrag FlsAuftrag, ref string Protokoll, Datenklassen.FlsAuftrag StrukturVorlage)
        {
            // Tag works as a three-state mark. False means not yet matched and due for deletion,
            // and null means confirmed by the template. Only non-deleted template allocations
            // drive the matching. At the end, everything still false is deleted and
            // ZeitSynchronisation is copied from the template.
            using var m = Measure.UsingSpan("SyncHelper.SyncAuftrag", () => "FlsAuftragID " + FlsAuftrag.ID.ToString());
            try
            {
                // Alle Belegungen und Zuordnungen sind zunächst durch Tag als zu löschen markiert:
                foreach (var beleg in FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList))
                {
                    // Every allocation is reset, including already deleted ones, so no mark left
                    // over from an earlier run survives.
                    beleg.Tag = false;
                    foreach (var zuo in beleg.FlsZuordnungList) zuo.Tag = false;
                }
                // Struktur angleichen:
                foreach (var fapAg in StrukturVorlage.FlsFapAgList.Values) // Positionen
                {
                    // Template allocations are grouped by step per position. Any position missing
                    // on the target yields an empty target list, and allocations are then created
                    // for it.
                    foreach (var schrittGruppe in fapAg.FlsBelegungList
                                            .Where(w => !w.Deleted)
                                            .GroupBy(g => g.Arbeitsschritt))
                    {
                        // Sollstruktur laden:
                        var refBelegungen = FlsAuftrag.FlsFapAgList.TryGetValue(fapAg.FapAgID, out var fap)
                                             ? fap.FlsBelegungList.Where(w => !w.Deleted && w.Arbeitsschritt == schrittGruppe.Key).OrderBy(o => o.BruttoStart).ToList()
                                             : new List<Datenklassen.FlsBelegung>();

                        // Rüsten und Durchlauf verhalten sich gleich, sind aber u. U. auf mehrere Dimensionseinheiten verteilt.
                        // Daher das Aktualisieren in allgemeingültigen Code auslagern:
                        if (schrittGruppe.Key == Arbeitsschritt.Rüsten || schrittGruppe.Key == Arbeitsschritt.Durchlauf)
                        {
                            // The target total is the sum of the template's net minutes for this
                            // step. NettoMinuten must be set on every template allocation here.
                            var sollDauer = schrittGruppe.Sum(s => s.NettoMinuten!.Value);
                            // The first template allocation supplies the values for a newly
                            // created allocation and the list of assignments to match.
                            var vorlageBelegung = schrittGruppe.First();

                            // If the template has time but the target has no allocation, one
                            // allocation is created with no gross times and the full duration. The
                            // scheduler then places it.
                            if (sollDauer > 0 && refBelegungen.Count == 0)
                            {
                                var belegung = new Datenklassen.FlsBelegung(FlsAuftrag, fapAg.FapAgID, fapAg.TechPosID, fapAg.FlsArbeitsgang.AgNummer);
                                belegung.SetVonVorlage(vorlageBelegung, false, true);
                                belegung.BruttoStart = null;
                                belegung.BruttoEnde = null;
                                belegung.NettoMinuten = sollDauer;
                                refBelegungen.Add(belegung);
                                if (!FlsAuftrag.IsNew)
                                    FlsTools.ProtokollAddMeldung(ref Protokoll, FlsAuftrag.Parent, Sprachtools.Translate("'{0}' hinzugefügt", belegung.GetBezeichnung(true)));
                            }

                            // The counter holds the minutes already handed out, in start order.
                            // With a target total of 120 and existing allocations of 50 and 90,
                            // the first keeps 50 and the last gets the remaining 70. With a total
                            // of 40, the first drops to 40 and the last gets 0, so it stays marked
                            // and is deleted later.
                            var ist = 0;
                            foreach (var soll in refBelegungen)
                            {
                                // The old value is kept only for the protocol message.
                                var sollBakM = soll.NettoMinuten!.Value;
                                soll.SetModified();

                                // Die letzte Belegung bekommt den Rest:
                                if (soll == refBelegungen[refBelegungen.Count -1])
                                    soll.NettoMinuten = sollDauer - ist;
                                else
                                    soll.NettoMinuten = Math.Min(soll.NettoMinuten!.Value, sollDauer - ist);

                                // Only allocations left with positive minutes are confirmed and
                                // have their assignments matched.
                                if (soll.NettoMinuten > 0)
                                {
                                    soll.Tag = null;
                                    ist += soll.NettoMinuten!.Value;
                                    // Changes are logged only for orders and allocations that
                                    // existed before, so a freshly built order does not flood the
                                    // protocol.
                                    if (!FlsAuftrag.IsNew && !soll.IsNew && sollBakM != soll.NettoMinuten!.Value)
                                        FlsTools.ProtokollAddMeldung(ref Protokoll, FlsAuftrag.Parent, Sprachtools.Translate("Nettodauer von '{0}' aktualisiert", soll.GetBezeichnung(true))
                                                                                                        + " (" + WertEinheit.Time2String((decimal)sollBakM * 60, PPSEinrichtung.GetEinrichtung().MaxZeitEinheit)
                                                                                                        + " -> " + WertEinheit.Time2String(soll.NettoWert, PPSEinrichtung.GetEinrichtung().MaxZeitEinheit) + ")");
                                    // Each allocation is matched against the assignments of the
                                    // first template allocation only.
                                    foreach (var sollZuordnung in vorlageBelegung.FlsZuordnungList)
                                    {
                                        // A match needs the same FAP resource and the same
                                        // resource header, and it must still be unmatched. Two
                                        // identical template assignments therefore each claim a
                                        // different existing assignment.
                                        var ist2 = soll.FlsZuordnungList.Where(w => !w.Deleted
                                                                                     && w.FapRessourceID == sollZuordnung.FapRessourceID
                                                                                     && w.RessourceBeauftragt.WrappedElement.RessourcenHeaderID == sollZuordnung.RessourceBeauftragt.WrappedElement.RessourcenHeaderID
                                                                                     && w.Tag is bool fa && fa == false).FirstOrDefault();
                                        if (ist2 is not null)
                                        {
                                            ist2.Tag = null;
                                            // Only the load factor is compared and copied. The
                                            // other values of a matched assignment stay as they
                                            // are.
                                            if (ist2.Belegungsgrad != sollZuordnung.Belegungsgrad)
                                            {
                                                if (!FlsAuftrag.IsNew && !soll.IsNew)
                                                    FlsTools.ProtokollAddMeldung(ref Protokoll, FlsAuftrag.Parent, Sprachtools.Translate("Belegungsgrad von '{0}' aktualisiert", ist2.GetBezeichnung(true))
                                                                                                                    + " (" + ist2.Belegungsgrad.ToString("0.0 %")
                                                                                                                    + " -> " + sollZuordnung.Belegungsgrad.ToString("0.0 %") + ")");
                                                ist2.SetModified();
                                                ist2.Belegungsgrad = sollZuordnung.Belegungsgrad;
                                            }
                                        }
                                        else
                                        {
                                            // A missing assignment is copied from the template,
                                            // but without the reserved resource.
                                            ist2 = new Datenklassen.FlsZuordnung(soll);
                                            ist2.SetVonVorlage(sollZuordnung, true);
                                            ist2.RessourceReserviert = null;
                                            if (!FlsAuftrag.IsNew && !soll.IsNew)
                                                FlsTools.ProtokollAddMeldung(ref Protokoll, FlsAuftrag.Parent, Sprachtools.Translate("'{0}' hinzugefügt", ist2.GetBezeichnung(true)));
                                        }
                                    }
                                }
                            }
                        }
                        else if (schrittGruppe.Key == Arbeitsschritt.Unterauftrag)
                        {
                            // Sub-order allocations are matched by sub-order ID. A template
                            // sub-order with no counterpart is copied in.
                            foreach (var soll in schrittGruppe)
                            {
                                var ist = refBelegungen.FirstOrDefault(w => w.UnterauftragFaID == soll.UnterauftragFaID);
                                if (ist is null) // Unterauftrag neu gestellt
                                {
                                    ist = new Datenklassen.FlsBelegung(FlsAuftrag, fapAg.FapAgID, fapAg.TechPosID, fapAg.FlsArbeitsgang.AgNummer);
                                    ist.SetVonVorlage(soll, false, true);
                                    refBelegungen.Add(ist);
                                    if (!FlsAuftrag.IsNew)
                                        FlsTools.ProtokollAddMeldung(ref Protokoll, FlsAuftrag.Parent, Sprachtools.Translate("'{0}' hinzugefügt", ist.GetBezeichnung(true)));
                                }
                                // Both existing and newly copied sub-order allocations are
                                // confirmed.
                                ist.Tag = null;
                            }
                        }
                        else if (schrittGruppe.Key == Arbeitsschritt.Fremdleistung)
                        {
                            // External work is matched against the first existing target
                            // allocation of this step. If there is none, one is copied from the
                            // template with its gross times cleared.
                            foreach (var soll in schrittGruppe)
                            {
                                var ist = refBelegungen.FirstOrDefault();
                                if (ist is null) // Fremdleistung neu gestellt
                                {
                                    ist = new Datenklassen.FlsBelegung(FlsAuftrag, fapAg.FapAgID, fapAg.TechPosID, fapAg.FlsArbeitsgang.AgNummer);
                                    ist.SetVonVorlage(soll, false, true);
                                    ist.BruttoStart = null;
                                    ist.BruttoEnde = null;
                                    refBelegungen.Add(ist);
                                    if (!FlsAuftrag.IsNew)
                                        FlsTools.ProtokollAddMeldung(ref Protokoll, FlsAuftrag.Parent, Sprachtools.Translate("'{0}' hinzugefügt", ist.GetBezeichnung(true)));
                                }
                                else
                                {
                                    soll.Tag = null;
                                    // The net value of an existing external-work allocation
                                    // follows the template, and the change is logged.
                                    if (ist.NettoWert != soll.NettoWert)
                                    {
                                        if (!FlsAuftrag.IsNew && !ist.IsNew)
                                            FlsTools.ProtokollAddMeldung(ref Protokoll, FlsAuftrag.Parent, Sprachtools.Translate("Nettodauer von '{0}' aktualisiert", ist.GetBezeichnung(true))
                                                                                                               + " (" + WertEinheit.Time2String(ist.NettoWert, PPSEinrichtung.GetEinrichtung().MaxZeitEinheit)
                                                                                                               + " -> " + WertEinheit.Time2String(soll.NettoWert, PPSEinrichtung.GetEinrichtung().MaxZeitEinheit) + ")");
                                        ist.SetModified();
                                        ist.NettoWert = soll.NettoWert;
                                    }
                                }
                                // The target allocation is confirmed whether it was found or just
                                // created.
                                ist.Tag = null;
                            }
                        }
                        else
                            throw new InvalidOperationException($"Invalider Arbeitsschritt {schrittGruppe.Key}.");
                    }
                }
                // Gelöschte Informationen markieren:
                bool gelöschteInformation = false;
                // Allocations still marked false are deleted whole. In confirmed allocations, only
                // the assignments that were not matched are deleted.
                foreach (var beleg in FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList).Where(w => !w.Deleted))
                {
                    if (beleg.Tag is bool fa && fa == false)
                    {
                        beleg.SetDeleted();
                        gelöschteInformation = true;
                    }
                    else
                        foreach (var zuo in beleg.FlsZuordnungList.Where(w => !w.Deleted))
                        {
                            if (zuo.Tag is bool fz && fz == false)
                            {
                                zuo.SetDeleted();
                                gelöschteInformation = true;
                            }
                        }
                }
                // The message also appears when nothing was deleted but the production order lies
                // in the board's bin.
                if (!FlsAuftrag.IsNew
                     && (gelöschteInformation
                         || FlsAuftrag.Parent.Parent.Parent.Bin.Count(w => w.FaID == FlsAuftrag.FaID) > 0)) // Nichts gelöscht, liegt aber im Papierkorb: Zeit für's säubern!
                    FlsTools.ProtokollAddMeldung(ref Protokoll, FlsAuftrag.Parent, Sprachtools.Translate("Gelöschte FA-Positionen entfernt", null));

                // The order is always marked modified. It takes over the template's timestamp, so
                // the next run skips it unless the template becomes more than one second newer.
                FlsAuftrag.SetModified();
                FlsAuftrag.ZeitSynchronisation = StrukturVorlage.ZeitSynchronisation;
            }
            catch (Exception ex)
            {
                // The production order number is put in front of the inner message. The original
                // exception is kept as the inner exception.
                throw new Exception(Sprachtools.Translate("Synchronisation des Auftrags '{0}' fehlgeschlagen.", FlsAuftrag.Parent.FaVolleNummer) + " " + ex.Message, ex);
            }
        }
    }
}

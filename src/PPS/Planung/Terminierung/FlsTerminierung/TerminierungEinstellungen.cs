/*
 * Holds the scheduling options for one production order and carries them onto the planning objects
 * of the planning board. The constructor stores the order and its board, then SetDefault fills
 * every option, either from the order's existing planning object or from the PPS setup defaults
 * and a database walk over sub-orders. EinstellungenAnwenden writes the options onto the planning
 * object for an order ID, creating it if needed, and can recurse into sub-orders. It returns the
 * touched planning objects, the same list type that FixierungNachTerminierungAnwenden takes to
 * mark their planned entries as fixed.
 */
using DatabaseLibrary;
using PPS.Einrichtung;
using PPS.Fertigungsaufträge;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Interfaces;

namespace PPS.Planung.Terminierung.FlsTerminierung
{
    public class TerminierungEinstellungen
    {
        /// <summary>
        /// FlsPlantafel is the grandparent of FlsFa and must be set before SetDefault runs, since
        /// EinstellungenAnwenden later resolves order IDs through it.
        /// </summary>
        public TerminierungEinstellungen(FlsFertigungsauftrag FlsFa)
        {
            this.FlsFa = FlsFa;
            FlsPlantafel = FlsFa.Parent.Parent;
            SetDefault(FlsFa);
        }


        public PlanungModus PlanungModus { get; set; } 
        public FlsPriorität PrioritätLevel1 { get; set; }
        public FlsPriorität PrioritätLevel3 { get; set; }
        public DateTime? WunschStart { get; set; }
        public DateTime? WunschEnde { get; set; }
        public Materialplanungstyp Materialplanungstyp { get; set; }
        public bool DispositionAktualisieren { get; set; } 
        public FlsPlantafel FlsPlantafel { get; }
        public FlsFertigungsauftrag FlsFa { get; }
        /// <summary>
        /// The Enable flags are only written by SetDefault and record whether the matching option
        /// has anything to act on for this order.
        /// </summary>
        public bool EnableMitUas { get; set; } 
        public bool MitUas { get; set; }
        public bool EnableFixierungBeibehalten { get; set; }
        public bool ZeitFixierungBeibehalten { get; set; }
        public bool RessourcenFixierungBeibehalten { get; set; }
        public bool ZeitFixierungNachTerminierung { get; set; }
        public bool RessourcenFixierungNachTerminierung { get; set; }
        public DateTime? Liefertermin { get; set; } 

        /// <summary>
        /// Looks up the order by FaID on the board, applies the options to its planning object, and
        /// adds that object and those of any sub-orders to the result; Protokoll is passed by ref
        /// so messages from every recursion level collect in one string.
        /// </summary>
        public List<FlsAuftrag> EinstellungenAnwenden(int FaID, ref string Protokoll)
        {
            var TerminiertAufträge = new List<FlsAuftrag>();

            var FlFa = FlsPlantafel.FlsFaDimension.GetDimensionElement(FaID);
            var FlsAuftrag = FlFa.FlsAuftrag;
            // Orders without a planning object get one created with the chosen PlanungModus, so
            // the code below can always work on FlsAuftrag.
            if (FlsAuftrag is null)
                FlsAuftrag = SyncHelper.CreateAuftrag(FlsPlantafel, FlFa.FaID, PlanungModus);
            //---------------------------
            //Terminierungsinformationen
            //---------------------------
            if (FlsAuftrag.Parent.FaStatus == FertigungsauftragStatus.Abgeschlossen)
            {
                // A closed order is logged and its planning object marked deleted, and it is left
                // out of the result; the sub-order recursion below still runs for it when MitUas
                // is set.
                FlsTools.ProtokollAddMeldung(ref Protokoll, FlFa, $"{Sprachtools.Translate("Terminierung nicht möglich, da Status '{0}'.",FlsAuftrag.Parent.FaStatus.Bezeichnung)}");
                FlsAuftrag.SetDeleted();
            }
            else
            {
                // Added before recursing, so each order precedes its sub-orders in the returned
                // list.
                TerminiertAufträge.Add(FlsAuftrag);
                FlsAuftrag.SetModified();
                FlsAuftrag.WunschStart = WunschStart;
                FlsAuftrag.WunschEnde = WunschEnde;
                // A null priority falls back to the first entry of the board parent's priority
                // list, so that list must hold at least one entry.
                FlsAuftrag.PrioritätLevel1 = PrioritätLevel1 ?? FlsPlantafel.Parent.FlsPrioritätList[0];
                FlsAuftrag.PrioritätLevel3 = PrioritätLevel3 ?? FlsPlantafel.Parent.FlsPrioritätList[0];
                FlsAuftrag.PlanungModus = PlanungModus;
                FlsAuftrag.DispositionAktualisieren = DispositionAktualisieren;
                // Unless time fixing is kept, planning-sourced, non-deleted Belegungen of
                // operations not yet started become dynamic; started operations and Belegungen
                // from other sources keep their type.
                if (!ZeitFixierungBeibehalten)
                    foreach (var FlsBelegung in FlsAuftrag.FlsFapAgList.Values
                        .Where(w => !w.AgBegonnen)
                        .SelectMany(s=>s.FlsBelegungList)
                        .Where(w => !w.Deleted)
                        .Where(w => w.BelegungQuelle == BelegungQuelle.Planung))
                    {
                        FlsBelegung.SetPlanungTyp(PlanungTyp.Dynamisch,RessourcenSyncModus.Keine);
                    }
                // The same reset for resource assignments; here the deleted filter checks the
                // assignment itself, while the source filter checks its parent Belegung.
                if (!RessourcenFixierungBeibehalten)
                    foreach (var flsZuordnung in FlsAuftrag.FlsFapAgList.Values
                         .Where(w => !w.AgBegonnen)
                         .SelectMany(s => s.FlsBelegungList)
                         .SelectMany(s => s.FlsZuordnungList)
                         .Where(w => !w.Deleted)
                         .Where(w => w.Parent.BelegungQuelle == BelegungQuelle.Planung))
                    {
                        flsZuordnung.SetPlanungTyp(PlanungTyp.Dynamisch, RessourcenSyncModus.Keine);
                    }
                FlsAuftrag.Materialplanungstyp = Materialplanungstyp;
                // Sets the flag so the Materialplanungstyp assigned above is taken into account.
                FlsAuftrag.MaterialplanungstypBerücksichtigen = true;
            }
            //---------------------------
            //Untertermninierung(Rekursiv)
            //---------------------------
            if (MitUas)
                foreach (var unterauftragBelegung in FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList)
                    .Where(w => !w.Deleted && w.Arbeitsschritt == Arbeitsschritt.Unterauftrag && w.UnterauftragFaID>0))
                    try
                    {
                        TerminiertAufträge.AddRange(EinstellungenAnwenden(unterauftragBelegung.UnterauftragFaID.Value, ref Protokoll));
                    }
                    catch (Exception e)
                    {
                        // A failing sub-order is reported and logged under the parent order, and
                        // the loop goes on with the next sub-order, so one failure does not drop
                        // the others.
                        Daten.VerweisManager.SendException(e, additionalInformation:
                                ("TerminierungEinstellungen.EinstellungenAnwenden(); " +
                                FlFa.ToString()));
                        FlsTools.ProtokollAddMeldung(ref Protokoll, FlFa, $"{Sprachtools.Translate("Terminierung fehlgeschlagen")}: {e.Message}");
                    }
            //---------------------------
            return TerminiertAufträge;

        }
        /// <summary>
        /// Time fixing takes precedence: when ZeitFixierungNachTerminierung is set, the continue
        /// skips resource fixing for that order, so with both flags true only the Belegungen are
        /// set to Fix.
        /// </summary>
        public void FixierungNachTerminierungAnwenden(List<FlsAuftrag> FlsAufträge)
        {
            foreach (var flsAuftrag in FlsAufträge)
            {
                if (ZeitFixierungNachTerminierung)
                {
                    foreach (var FlsBelegung in flsAuftrag.FlsFapAgList.Values
                   .Where(w => !w.AgBegonnen)
                   .SelectMany(s => s.FlsBelegungList)
                   .Where(w => !w.Deleted)
                   .Where(w => w.BelegungQuelle == BelegungQuelle.Planung))
                    {
                        FlsBelegung.SetPlanungTyp(PlanungTyp.Fix, RessourcenSyncModus.Keine);
                    }
                    continue;
                }
                if (RessourcenFixierungNachTerminierung)
                {
                    foreach (var flsZuordnung in flsAuftrag.FlsFapAgList.Values
                         .Where(w => !w.AgBegonnen)
                         .SelectMany(s => s.FlsBelegungList)
                         .SelectMany(s => s.FlsZuordnungList)
                         .Where(w => !w.Deleted)
                         .Where(w => w.Parent.BelegungQuelle == BelegungQuelle.Planung))
                    {
                        flsZuordnung.SetPlanungTyp(PlanungTyp.Fix, RessourcenSyncModus.Keine);
                    }
                }
            }
        }
        /// <summary>
        /// Has two sources of defaults: the values of an existing planning object, or, without one,
        /// the order's wrapped element plus the PPS setup.
        /// </summary>
        public void SetDefault(FlsFertigungsauftrag FlsFa)
        {
            if (FlsFa.FlsAuftrag != null)
            {
                WunschStart = FlsFa.FlsAuftrag.WunschStart;
                WunschEnde = FlsFa.FlsAuftrag.WunschEnde;
                PrioritätLevel1 = FlsFa.FlsAuftrag.PrioritätLevel1;
                PrioritätLevel3 = FlsFa.FlsAuftrag.PrioritätLevel3;
                PlanungModus = FlsFa.FlsAuftrag.PlanungModus;
                Materialplanungstyp = FlsFa.FlsAuftrag.Materialplanungstyp;
                DispositionAktualisieren = FlsFa.FlsAuftrag.DispositionAktualisieren;
                // The sub-order and fixing-after options come from the setup in both branches,
                // never from the planning object.
                MitUas = PPSEinrichtung.GetEinrichtung().DefaultUnteraufträgeTerminieren;
                ZeitFixierungNachTerminierung = PPSEinrichtung.GetEinrichtung().DefaultZeitFixierungNachTerminierung;
                RessourcenFixierungNachTerminierung = PPSEinrichtung.GetEinrichtung().DefaultRessourcenFixierungNachTerminierung;
                ZeitFixierungBeibehalten = false;                
                RessourcenFixierungBeibehalten = false;
                Liefertermin = FlsFa.Liefertermin;
                EnableFixierungBeibehalten = true;                
                // True when any non-deleted sub-order Belegung exists, even one whose
                // UnterauftragFaID would be skipped by EinstellungenAnwenden.
                EnableMitUas = FlsFa.FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList)
                    .Where(w => !w.Deleted && w.Arbeitsschritt == Arbeitsschritt.Unterauftrag).Count() > 0;

            }
            else
            {
                // The null-conditional reads leave the dates null when the element or date is
                // missing, but the walk further down dereferences WrappedElement, so this branch
                // needs it set.
                WunschStart = FlsFa.WrappedElement?.WunschStart?.Datum;
                WunschEnde = FlsFa.WrappedElement?.WunschEnde?.Datum;
                PrioritätLevel1 = null;
                PrioritätLevel3 = null;
                PlanungModus = PPSEinrichtung.GetEinrichtung().DefaultPlanungModus;
                Materialplanungstyp = PPSEinrichtung.GetEinrichtung().DefaultMaterialplanungstyp;
                DispositionAktualisieren = PPSEinrichtung.GetEinrichtung().DefaultDispositionAktualisieren;
                MitUas = PPSEinrichtung.GetEinrichtung().DefaultUnteraufträgeTerminieren;
                ZeitFixierungNachTerminierung = PPSEinrichtung.GetEinrichtung().DefaultZeitFixierungNachTerminierung;
                RessourcenFixierungNachTerminierung = PPSEinrichtung.GetEinrichtung().DefaultRessourcenFixierungNachTerminierung;
                ZeitFixierungBeibehalten = false;
                RessourcenFixierungBeibehalten = false;
                Liefertermin = FlsFa.WrappedElement?.LieferFrist?.Datum;
                GetOptionenRekursiv(FlsFa.WrappedElement, out var hasUAs, out var hasTerminiert, out var hasDisponiert);
                // Keeping fixations is only offered when the order or a sub-order is already
                // scheduled.
                EnableFixierungBeibehalten = hasTerminiert;
                EnableMitUas = hasUAs;

            }

            // Any material planning type other than Aus forces both fixing-after flags on,
            // overriding the setup defaults and the branch results above.
            if (Materialplanungstyp != Materialplanungstyp.Aus)
            {
                ZeitFixierungNachTerminierung = true;
                RessourcenFixierungNachTerminierung = true;
            }
        }

        /// <summary>
        /// Vorhandene Optionen rekursiv ermitteln (UAs, Terminiert, Disponiert) 
        /// </summary>
        /// <param name="Fertigungsauftrag"></param>
        /// <param name="HasUAs"></param>
        /// <param name="HasTerminiert"></param>
        /// <param name="HasDisponiert"></param>
        private void GetOptionenRekursiv(Fertigungsauftrag Fertigungsauftrag, out bool HasUAs, out bool HasTerminiert, out bool HasDisponiert)
        {
            HasUAs = false;
            // The start order counts as scheduled when its TerminierungManager uses the Fls type,
            // while rows below count by their Terminiert status.
            HasTerminiert = Fertigungsauftrag.TerminierungManager.Art == Terminierungsart.Fls;
            HasDisponiert = Fertigungsauftrag.Status == FertigungsauftragStatus.Disponiert;
            var ID = new List<int> { Fertigungsauftrag.ID };
            while (ID.Count > 0 )
                using (var rdr = DbConnection.Current.getResultReaderEx($@"SELECT f.auftragid, f.estatus FROM fertigungsauftrag f WHERE f.root IN ({string.Join(", ",ID)}) "))
                {
                    // Clearing before reading means the list holds only the IDs found in this
                    // pass, which drive the next query.
                    ID.Clear();
                    while (rdr.Read())
                    {
                        ID.Add(rdr.GetInt32("auftragid"));
                        var FertigungsauftragStatus = WindowsControlLibrary.Interfaces.FertigungsauftragStatus.GetByID(rdr.GetInt32("estatus"));
                        HasUAs = true;
                        HasTerminiert |= FertigungsauftragStatus == WindowsControlLibrary.Interfaces.FertigungsauftragStatus.Terminiert;
                        HasDisponiert |= FertigungsauftragStatus == WindowsControlLibrary.Interfaces.FertigungsauftragStatus.Disponiert;
                        // Stops early once all three flags are true, since later rows cannot
                        // change them.
                        if (HasUAs && HasTerminiert && HasDisponiert)
                            return;
                    }
                }

        }
    }
}

/*
 * Holds the state of one FLS planning board view: the five dimensions it offers, per-dimension
 * display settings loaded for a user, the loaded board and its cache, and the filters and time
 * window applied to it. The expected order is PreloadData (clears the old board, picks the board
 * ID and edit flag), LoadData (fetches board and cache), PostloadData (ID filters, day ranges,
 * creating the elements), then InitZeitDimension and FilterDimensionElemente. The Get methods then
 * hand dimension elements, data elements and messages to the board control, while AllowBearbeitung
 * and AllowPlanung decide whether the loaded board and a focused element may be changed.
 */
namespace PPS.Planung.Terminierung.FlsTerminierung
{
    using Daten;
    using Daten.Mgmt.Kalender;
    using WindowsControlLibrary.Base;
    using PPS.Fertigungsaufträge;
    using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
    using PPS.Ressourcen;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using WindowsControlLibrary.BaseControls.PlantafelControl;
    using Fenstermodus = WindowsControlLibrary.BaseControls.PlantafelControl.Fenstermodus;
    using Benutzerverwaltung = WindowsControlLibrary.Benutzerverwaltung;
    using Globalization = WindowsControlLibrary.Globalization;
    using Interfaces = WindowsControlLibrary.Interfaces;

    public class FlsKontext : PlantafelKontext, IFlsKontext
    {
        /// <summary>
        /// The settings dictionary built in the constructor has one entry for each of these five
        /// dimensions.
        /// </summary>
        public override List<PlantafelDimension> PlantafelDimensionen { get; } =
            new()
            {
                PlantafelDimension.FlsTechnologie,
                PlantafelDimension.FlsFertigungsauftrag,
                PlantafelDimension.FlsArbeitsgang,
                PlantafelDimension.FlsRessourceBeauftragt,
                PlantafelDimension.FlsRessourceReserviert
            };

        public FlsKontext(Benutzerverwaltung.User User, PlantafelFokus PlantafelFokus, Fenstermodus Fenstermodus)
            : base(PlantafelFokus)
        {
            this.Fenstermodus = Fenstermodus;
            // In Index window mode the user is replaced by null, so the dimension settings and
            // FlsEinstellungen are created and loaded without a user.
            Benutzerverwaltung.User user = Fenstermodus == Fenstermodus.Index ? null : User;

            // Each entry gets the user, the dimension itself, two further dimensions and a
            // resolver that turns a stored ID back into a DimensionBeschreibung; the object
            // initializer then sets the sorting, grouping, label and colour fields.
            PlantafelDimensionEinstellungenDictionary = new Dictionary<PlantafelDimension, PlantafelDimensionEinstellungen>
            {
                {
                    PlantafelDimension.FlsFertigungsauftrag,
                    new PlantafelDimensionEinstellungen(
                        user,
                        PlantafelDimension.FlsFertigungsauftrag,
                        PlantafelDimension.FlsFertigungsauftrag,
                        PlantafelDimension.FlsArbeitsgang,
                        (id) => EnumWrapper.GetByID<DimensionBeschreibung>(id))
                    {
                        ZeilenSortierung = DimensionBeschreibung.Nr,
                        LevelSortierung = DimensionBeschreibung.Nr,

                        ZeilenGruppierungA = DimensionBeschreibung.BelegzuordnungKundeNrBez,
                        ZeilenBezeichnungA = DimensionBeschreibung.BezNr,
                        ZeilenBezeichnungB = DimensionBeschreibung.ArtikelNr,
                        ZeilenBezeichnungC = DimensionBeschreibung.BelegzuordnungVerkaufsbeleg,
                        ZeilenBeschreibung1A = DimensionBeschreibung.FaStatus,

                        ColorBezeichnungA = DimensionBeschreibung.BezNr,
                    }
                },
                {
                    PlantafelDimension.FlsRessourceBeauftragt,
                    new PlantafelDimensionEinstellungen(
                        user,
                        PlantafelDimension.FlsRessourceBeauftragt,
                        PlantafelDimension.FlsRessourceBeauftragt,
                        PlantafelDimension.FlsFertigungsauftrag,
                        (id) => EnumWrapper.GetByID<DimensionBeschreibung>(id))
                    {
                        ZeilenSortierung = DimensionBeschreibung.Nr,
                        LevelSortierung = DimensionBeschreibung.Nr,

                        ZeilenGruppierungA = DimensionBeschreibung.RessourceTypGruppe,
                        ZeilenBezeichnungA = DimensionBeschreibung.BezNr,

                        ColorBezeichnungA = DimensionBeschreibung.BezNr,
                        ColorBezeichnungB = DimensionBeschreibung.ArtikelNr
                    }
                },
                {
                    PlantafelDimension.FlsRessourceReserviert,
                    new PlantafelDimensionEinstellungen(
                        user,
                        PlantafelDimension.FlsRessourceReserviert,
                        PlantafelDimension.FlsRessourceReserviert,
                        PlantafelDimension.FlsFertigungsauftrag,
                        (id) => EnumWrapper.GetByID<DimensionBeschreibung>(id))
                    {
                        ZeilenSortierung = DimensionBeschreibung.Nr,
                        LevelSortierung = DimensionBeschreibung.Nr,

                        ZeilenGruppierungA = DimensionBeschreibung.RessourceTypGruppe,
                        ZeilenBezeichnungA = DimensionBeschreibung.BezNr,

                        ColorBezeichnungA = DimensionBeschreibung.BezNr,
                        ColorBezeichnungB = DimensionBeschreibung.ArtikelNr
                    }
                },
                {
                    PlantafelDimension.FlsArbeitsgang,
                    new PlantafelDimensionEinstellungen(
                        user,
                        PlantafelDimension.FlsArbeitsgang,
                        PlantafelDimension.FlsArbeitsgang,
                        PlantafelDimension.FlsFertigungsauftrag,
                        (id) => EnumWrapper.GetByID<DimensionBeschreibung>(id))
                    {
                        ZeilenSortierung = DimensionBeschreibung.Nr,
                        LevelSortierung = DimensionBeschreibung.Nr,
                        ZeilenBezeichnungA = DimensionBeschreibung.BezNr,

                        ColorBezeichnungA = DimensionBeschreibung.BezNr,
                        ColorBezeichnungB = DimensionBeschreibung.ArtikelNr
                    }
                },
                {
                    PlantafelDimension.FlsTechnologie,
                    new PlantafelDimensionEinstellungen(
                        user,
                        PlantafelDimension.FlsTechnologie,
                        PlantafelDimension.FlsFertigungsauftrag,
                        PlantafelDimension.FlsArbeitsgang,
                        (id) => EnumWrapper.GetByID<DimensionBeschreibung>(id))
                    {
                        ZeilenSortierung = DimensionBeschreibung.Nr,
                        LevelSortierung = DimensionBeschreibung.Nr,
                        ZeilenBezeichnungA = DimensionBeschreibung.BezNr,

                        ColorBezeichnungA = DimensionBeschreibung.BezNr
                    }
                }
            };

            // Load runs only after every object initializer above has set its defaults, and before
            // the Index-mode override below.
            foreach (PlantafelDimensionEinstellungen einstellungen in PlantafelDimensionEinstellungenDictionary.Values)
            {
                einstellungen.Load();
            }

            // Without a user (Index mode) every dimension shows its hidden rows, whatever Load
            // read.
            if (user == null)
            {
                foreach (PlantafelDimensionEinstellungen einstellungen in PlantafelDimensionEinstellungenDictionary.Values)
                {
                    einstellungen.ShowAusgeblendeteZeilen = true;
                }
            }

            // Fetched for the same possibly null user as the dimension settings.
            FlsEinstellungen = FlsEinstellungen.Get(user);
            // Defaults the board to the productive one; PreloadData can later switch to another
            // ID.
            FlsPlantafelID = FlexCache.Get(ProgressDialogNone.Instanz).FlsPlantafelProduktiv.ID;
        }

        /// <summary>
        /// Get-only, so the dictionary is assigned once, in the constructor.
        /// </summary>
        public override Dictionary<PlantafelDimension, PlantafelDimensionEinstellungen> PlantafelDimensionEinstellungenDictionary { get; }

        public FlsEinstellungen FlsEinstellungen { get; set; }

        public override IPlantafelEinstellungen PlantafelEinstellungen => FlsEinstellungen;

        public Fenstermodus Fenstermodus { get; }
        /// <summary>
        /// Null means no filter. Set by PostloadData, cleared by UnloadData and read by
        /// FilterDimensionElemente; holds resource header IDs, not resource IDs.
        /// </summary>
        public HashSet<int> RessourcenHeaderIDsFilter { get; set; }
        /// <summary>
        /// Null means no filter; same lifecycle as RessourcenHeaderIDsFilter, holding production
        /// order IDs.
        /// </summary>
        public HashSet<int> FaIDsFilter { get; set; }

        /// <summary>
        /// The board that LoadData fetches; set by the constructor and by UnloadData(int).
        /// </summary>
        public int FlsPlantafelID { get; set; }

        public FlsPlantafel FlsPlantafel { get; set; }

        /// <summary>
        /// Passed to GetPlantafel in LoadData and reset to false by LeaveEditmode.
        /// </summary>
        public bool Editmode { get; set; }

        /// <summary>
        /// Replaced in LoadData by the cache that GetPlantafel returns, and set to null by
        /// UnloadData.
        /// </summary>
        public FlexCache FlexCache { get; set; }

        /// <summary>
        /// Consecutive section IDs covering the time window, filled by InitZeitDimension.
        /// </summary>
        public List<int> AbschnittKapazitätIDs { get; set; }

        /// <summary>
        /// Null while no board is loaded; PostloadData falls back to today in that case.
        /// </summary>
        public override DateTime? ZeitDatenstand => FlsPlantafel?.Parent.IstZeitpunkt;

        public override bool DatenGeladen => FlsPlantafel is not null;

        /// <summary>
        /// UnloadData runs before Editmode is assigned because it calls LeaveEditmode, which resets
        /// Editmode to false.
        /// </summary>
        public void PreloadData(IProgressDialog ProgressManager, int? FlsPlantafelID = null, bool Editmode = false)
        {
            FlsPlantafelID ??= FlexCache.Get(ProgressManager).FlsPlantafelProduktiv.ID;

            UnloadData(FlsPlantafelID.Value);
            this.Editmode = Editmode;
        }

        public override void LoadData(IProgressDialog ProgressManager)
        {
            // Uses the board ID and edit flag left by PreloadData, so PreloadData must run first.
            FlsPlantafel = FlexCache.GetPlantafel(ProgressManager, FlsPlantafelID, out FlexCache flsCache, Editmode);
            FlexCache = flsCache;
        }

        public void PostloadData(
            IList<Fertigungsauftrag> FertigungsauftragFilter = null,
            IList<Ressource> RessourcenFilter = null,
            DateTime? StartDatum = null, DateTime? EndeDatum = null)
        {
            // Resources are reduced to their header IDs, so several resources sharing one header
            // give a single entry.
            RessourcenHeaderIDsFilter =
                RessourcenFilter != null
                ? RessourcenFilter.Select(s => s.RessourcenHeaderID).Distinct().ToHashSet()
                : null;

            FaIDsFilter =
                FertigungsauftragFilter != null
                ? FertigungsauftragFilter.Select(s => s.ID).Distinct().ToHashSet()
                : null;

            if (StartDatum != null)
            {
                // Days from the reference date back to the start date, e.g. reference 10 March and
                // start 3 March give 7. A start after the reference gives a negative count, which
                // InitZeitDimension later raises to 0.
                FlsEinstellungen.TageZurück = (int)((ZeitDatenstand ?? DateTime.Today).Date - StartDatum.Value.Date).TotalDays;
            }

            if (EndeDatum != null)
            {
                // The end date is not truncated to midnight and the cast drops the fraction, e.g.
                // end 15 March 12:00 against reference 10 March is 5.5 days and gives 5.
                FlsEinstellungen.TageVor = (int)(EndeDatum.Value - (ZeitDatenstand ?? DateTime.Today).Date).TotalDays;
            }

            if (RessourcenFilter != null)
            {
                foreach (Ressource res in RessourcenFilter)
                {
                    // The returned element is not used; the call only has its effect on the board.
                    FlsPlantafel.GetFlsRessource(res);
                }
            }

            if (FertigungsauftragFilter != null)
            {
                foreach (Fertigungsauftrag fa in FertigungsauftragFilter)
                {
                    // Requests the order element by ID, passing the order itself; the result is
                    // not used.
                    FlsPlantafel.FlsFaDimension.GetDimensionElement(fa.ID, fa, false);
                }
            }

            // With neither filter, an element is requested for every elementary resource header of
            // the board's parent.
            if (RessourcenFilter == null && FertigungsauftragFilter == null)
            {
                foreach (int ressID in FlsPlantafel.Parent.ElementarRessourcenHeaderIDs)
                {
                    FlsPlantafel.FlsRessourceDimension.GetDimensionElement(ressID, null, false);
                }
            }
        }

        public void UnloadData(int FlsPlantafelID)
        {
            UnloadData();
            this.FlsPlantafelID = FlsPlantafelID;
        }

        /// <summary>
        /// LeaveEditmode must run before the board and cache are set to null, because it reads
        /// both.
        /// </summary>
        public override void UnloadData()
        {
            LeaveEditmode();
            base.UnloadData();

            FlsPlantafel = null;
            FlexCache = null;
            AbschnittKapazitätIDs = null;
            RessourcenHeaderIDsFilter = null;
            FaIDsFilter = null;
        }

        /// <summary>
        /// A productive board only leaves edit mode when Editmode is set, and first marks the
        /// element settings in the cache as invalid; any other board type leaves edit mode
        /// regardless of the flag. Editmode ends false in every case, even with no board loaded.
        /// </summary>
        public void LeaveEditmode()
        {
            if (FlsPlantafel != null)
            {
                if (FlsPlantafel.PlantafelTyp == PlantafelTyp.PlanungProduktiv)
                {
                    if (Editmode)
                    {
                        FlexCache.SetInvalidPlantafelElementEinstellungen(FlexCache);
                        FlsPlantafel.LeaveEditmode();
                    }
                }
                else
                {
                    FlsPlantafel.LeaveEditmode();
                }
            }

            Editmode = false;
        }

        /// <summary>
        /// Requires a loaded board. Both day counts are kept between 0 and the distance to the
        /// parent's start or end, e.g. TageZurück 30 with reference 10 March and parent start 1
        /// March becomes min(30, 9) = 9.
        /// </summary>
        public override void InitZeitDimension()
        {
            if (!DatenGeladen)
            {
                throw new InvalidOperationException("Daten nicht geladen");
            }

            FlsEinstellungen.TageZurück =
                Math.Max(
                    0,
                    Math.Min(
                        FlsEinstellungen.TageZurück,
                        (int)(ZeitDatenstand!.Value.Date - FlsPlantafel.Parent.StartDatum).TotalDays));

            FlsEinstellungen.TageVor =
                Math.Max(
                    0,
                    Math.Min(
                        FlsEinstellungen.TageVor,
                        (int)(FlsPlantafel.Parent.EndeDatum - ZeitDatenstand!.Value.Date).TotalDays));

            // The window is anchored at midnight of the reference date, so its time of day is
            // dropped.
            StartDatum = ZeitDatenstand!.Value.Date.AddDays(-FlsEinstellungen.TageZurück);
            EndeDatum = ZeitDatenstand!.Value.Date.AddDays(FlsEinstellungen.TageVor);

            int startAbschnittID = FlsPlantafel.Parent.GetAbschnittID(StartDatum);
            int endeAbschnittID = FlsPlantafel.Parent.GetAbschnittID(EndeDatum);

            // Inclusive range of section IDs, e.g. start section 4 and end section 7 give 4, 5, 6,
            // 7.
            AbschnittKapazitätIDs = Enumerable.Range(startAbschnittID, endeAbschnittID - startAbschnittID + 1).ToList();
            // Holidays are taken up to EndeZeitpunkt, the end value the base class keeps, not
            // EndeDatum.
            Feiertage = FeiertagTools.GetGültigeFeiertage(StartDatum, EndeZeitpunkt);
        }

        /// <summary>
        /// Only resource and production order elements can be hidden here; operation and technology
        /// elements are always reset to visible. Each block runs inside a Measure span so its time
        /// is recorded under that name.
        /// </summary>
        public override void FilterDimensionElemente()
        {
            using (Measure.UsingSpan("FlsKonfiguration.InitDimensionElemente"))
            {
                using (var _ = Measure.UsingSpan("FlsRessourceDimension"))
                {
                    foreach (FlsRessource elem in FlsPlantafel.FlsRessourceDimension.Elemente)
                    {
                        // A resource is hidden if it wraps no resource, if its FAP type bit is not
                        // set in the filter flags, or if a header ID filter exists and does not
                        // contain its header.
                        elem.DimensionElementIsAusgefiltert =
                            elem.WrappedElement == null
                            || (!FlsEinstellungen.RessourceFapTypFilterung.HasFlag(elem.WrappedElement.FapTyp.Bit))
                            || (RessourcenHeaderIDsFilter is not null && !RessourcenHeaderIDsFilter.Contains(elem.WrappedElement.RessourcenHeaderID));
                    }
                }
                using (var _ = Measure.UsingSpan("FlsFaDimension"))
                {
                    foreach (FlsFertigungsauftrag elem in FlsPlantafel.FlsFaDimension.Elemente)
                    {
                        // An order is hidden if neither it nor its history has an FlsAuftrag, if
                        // one of its bits is missing from the mode, kind, type or status flags, or
                        // if an ID filter exists without its ID.
                        elem.DimensionElementIsAusgefiltert =
                            !((elem.FlsAuftrag ?? elem.Historie?.FlsAuftrag) is FlsAuftrag auftrag)
                            || (!FlsEinstellungen.PlanungModusFilterung.HasFlag((elem.FlsAuftrag?.PlanungModus ?? PlanungModus.None).Bit))
                            || (!FlsEinstellungen.FaArtFilterung.HasFlag(elem.FaArt.Bit))
                            || (!FlsEinstellungen.FaTypFilterung.HasFlag(elem.FaTyp.Bit))
                            || (!FlsEinstellungen.FaStatusFilterung.HasFlag(elem.FaStatus.Bit))
                            || (FaIDsFilter is not null && !FaIDsFilter.Contains(elem.FaID));
                    }
                }
                using (var _ = Measure.UsingSpan("FlsAgDimension"))
                {
                    foreach (FlsArbeitsgang elem in FlsPlantafel.FlsAgDimension.Elemente)
                    {
                        elem.DimensionElementIsAusgefiltert = false;
                    }
                }
                using (var _ = Measure.UsingSpan("FlsTechnologieDimension"))
                {
                    foreach (FlsTechnologie elem in FlsPlantafel.FlsTechnologieDimension.Elemente)
                    {
                        elem.DimensionElementIsAusgefiltert = false;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the collection by the numeric dimension ID. ID 4 keeps only resource elements
        /// whose wrapped resource is elementary; elements without one are dropped. An unknown ID
        /// returns null, not an empty sequence.
        /// </summary>
        public override IEnumerable<IDimensionElement> GetDimensionElemente(PlantafelDimension PlantafelDimension)
        {
            return PlantafelDimension.ID switch
            {
                3 => FlsPlantafel.FlsRessourceDimension.Elemente,
                4 => FlsPlantafel.FlsRessourceDimension.Elemente.Where(w => w.WrappedElement?.FapTyp.IsElementarRessource ?? false),
                0 => FlsPlantafel.FlsFaDimension.Elemente,
                2 => FlsPlantafel.FlsAgDimension.Elemente,
                1 => FlsPlantafel.FlsTechnologieDimension.Elemente,
                _ => (IEnumerable<IDimensionElement>)null
            };
        }

        /// <summary>
        /// Walks from each order with an FlsAuftrag (own or from history) to all its operations and
        /// then to their bookings. A current operation that has already begun contributes its
        /// history's bookings instead of its own, or none without history. Bookings of type
        /// Fremdleistung are returned themselves, all others are replaced by their assignments, and
        /// deleted items are dropped.
        /// </summary>
        public override IEnumerable<IDatenElement> GetDatenElemente()
        {
            return FlsPlantafel.FlsFaDimension.Elemente
                .Where(w => (w.FlsAuftrag ?? w.Historie?.FlsAuftrag) is not null)
                .SelectMany(s => (s.FlsAuftrag ?? s.Historie?.FlsAuftrag).FlsFapAgList.Values)
                .SelectMany(
                    s =>
                        !s.IsHistorie && s.AgBegonnen
                        ? s.Historie?.FlsBelegungList ?? Array.Empty<FlsBelegung>()
                        : s.FlsBelegungList)
                .SelectMany<FlsBelegung, IDatenElement>(
                    s =>
                        s.Arbeitsschritt == Arbeitsschritt.Fremdleistung
                        ? new List<FlsBelegung>(1) { s }
                        : s.FlsZuordnungList)
                .Where(w => !w.Deleted);
        }

        public override IEnumerable<Meldung> GetMeldungen()
        {
            return FlsPlantafel.Meldungen;
        }

        public string GetDialogCaption(out bool IsProduktivPlantafel)
        {
            // With a board loaded its type decides; otherwise the stored ID is compared with the
            // productive board's ID looked up on the FlsPlantafel type.
            IsProduktivPlantafel = FlsPlantafel != null ? FlsPlantafel.PlantafelTyp == PlantafelTyp.PlanungProduktiv : (FlsPlantafelID == FlsPlantafel.GetPlantafelID(PlantafelTyp.PlanungProduktiv));
            if (!IsProduktivPlantafel)
            {
                // A board other than the productive one gets its number after the translated
                // title, read from the loaded board or looked up by ID.
                return Globalization.Sprachtools.Translate("FLEX-Leitstand") + " " +
                    (FlsPlantafel != null ? FlsPlantafel.Nummer : FlsPlantafel.GetNummer(FlsPlantafelID));
            }

            return GetDialogCaptionProduktiv();
        }

        public static string GetDialogCaptionProduktiv()
        {
            return Globalization.Sprachtools.Translate("FLEX-Leitstand");
        }

        /// <summary>
        /// Needs a loaded board. The checks run in a fixed order and the first failing one sets the
        /// message: history boards and the productive board are never editable, any other board
        /// only in Editiermodus.
        /// </summary>
        public override bool AllowBearbeitung(out string FehlerMessage)
        {
            if (FlsPlantafel.PlantafelTyp == PlantafelTyp.Historie)
            {
                FehlerMessage = Globalization.Sprachtools.Translate("Die Historie kann nicht verändert werden.");
                return false;
            }

            if (FlsPlantafel.PlantafelTyp == PlantafelTyp.PlanungProduktiv)
            {
                FehlerMessage = Globalization.Sprachtools.Translate("Der Produktivleitstand kann nicht verändert werden.");
                return false;
            }

            if (!FlsPlantafel.Editiermodus)
            {
                FehlerMessage = Globalization.Sprachtools.Translate("Bearbeitungsmodus nicht aktiv.");
                return false;
            }

            FehlerMessage = null;

            return true;
        }

        public override bool AllowPlanung(IFokusElement FokusElement, out string FehlerMessage)
        {
            // Uses the default NurGeplant = true, so orders not yet in the planning variant are
            // refused.
            return AllowPlanung(FokusElement, out FehlerMessage, out _);
        }

        /// <summary>
        /// Resolves the focused element to its production order and to the board that owns it, then
        /// applies AllowBearbeitung and the order rules. FlsFa is set on every path, null when no
        /// order is found.
        /// </summary>
        public bool AllowPlanung(IFokusElement FokusElement, out string FehlerMessage, out FlsFertigungsauftrag FlsFa, bool NurGeplant = true)
        {
            if (FokusElement == null)
            {
                FehlerMessage = Globalization.Sprachtools.Translate("Das Element kann nicht bearbeitet werden.");
                FlsFa = null;

                return false;
            }

            FlsFa = FokusElement?.GetDimensionElement(PlantafelDimension.FlsFertigungsauftrag, this) as FlsFertigungsauftrag;

            if (FlsFa == null)
            {
                FehlerMessage = Globalization.Sprachtools.Translate("Das Element kann nicht bearbeitet werden.");
                return false;
            }

            // The owning board sits two parents above an order, four above an operation, five
            // above a booking and six above an assignment.
            FlsPlantafel plantafel =
                (FokusElement as FlsFertigungsauftrag)?.Parent.Parent
                ?? (FokusElement as FlsFapAg)?.Parent.Parent.Parent.Parent
                ?? (FokusElement as FlsBelegung)?.Parent.Parent.Parent.Parent.Parent
                ?? (FokusElement as FlsZuordnung)?.Parent.Parent.Parent.Parent.Parent.Parent;

            if (plantafel == null)
            {
                // An unrecognised focus type is reported through VerweisManager with log,
                // exception and message output.
                VerweisManager.SendMessage("Nicht berücksichtigtes FokusElement '" + FokusElement.GetBezeichnung(this, true) + "'.", null, MessageType.Error, null, null, MessageOutput.Log | MessageOutput.Exception | MessageOutput.Message);
            }

            if (!AllowBearbeitung(out FehlerMessage))
            {
                return false;
            }

            // An element from another board, such as a history board, is refused. A null board
            // from an unrecognised type also fails here.
            if (plantafel != FlsPlantafel)
            {
                FehlerMessage = Globalization.Sprachtools.Translate("Die Historie kann nicht verändert werden.");
                return false;
            }

            if (FlsFa.FaStatus == Interfaces.FertigungsauftragStatus.Abgeschlossen)
            {
                FehlerMessage = Globalization.Sprachtools.Translate("Der Auftrag {0} kann nicht bearbeitet werden, da Status '{1}'.", FlsFa.FaVolleNummer, FlsFa.FaStatus);
                return false;
            }

            // With NurGeplant set, an order must have its own FlsAuftrag; an order that only has a
            // history entry is refused.
            if (NurGeplant && FlsFa.FlsAuftrag == null)
            {
                FehlerMessage = Globalization.Sprachtools.Translate("Der Auftrag kann nicht bearbeitet werden, da er zuerst der Planungsvariante hinzugefügt werden muss.");
                return false;
            }

            FehlerMessage = null;
            return true;
        }

        public override List<WindowsControlLibrary.Base.EnumWrapper> GetDimensionBeschreibungen(PlantafelDimension PlantafelDimension)
        {
            // Takes the view mode entries stored for the dimension and keeps only those that are
            // DimensionBeschreibung values.
            return FlsTools.AnsichtmodusEinstellungen[PlantafelDimension].Where(w => w is DimensionBeschreibung).ToList();
        }
    }
}

/*
 * Schedules every production order on one planning board. PlantafelEinplanen first places the
 * directional fixed bookings (forward, backward, manual) by their anchor time and turns them into
 * plain fixed bookings. It then plans each order in priority order, forward or backward, through
 * Einplaner placements that are committed at set-up boundaries, and adds messages for conflicts,
 * open bookings, overdue steps and missed dates. Forward planning checks material and assemblies
 * before each own-work step and can push its start later; backward planning checks them only after
 * all steps, and shortfalls there just produce warnings. Stock and purchase-order data are cached
 * per instance in ht_Lagerinfo, so quantities used by one order are not offered again to later
 * orders.
 */
using DatabaseLibrary;
using DatabaseLibrary.Tools;
using Daten;
using PPS.Bestellungen;
using PPS.Fertigungsaufträge;
using PPS.Planung.Technologien;
using PPS.Planung.Technologien.PositionenUndCollections;
using MaterialZuordnung = PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung;
using PPS.Planung.Terminierung.Einplanung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using static PPS.Planung.Terminierung.FlsTerminierung.Einplanung.Bedingungen;
using PPS.Ressourcen;
using System;
using System.Collections.Generic;
using System.Linq;
using WaWi.Artikel.Artikelstamm;
using WaWi.Artikel.Lagerverwaltung;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.BaseControls.PlantafelControl;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.Misc;
using WindowsControlLibrary.SpecialControls.Einheiten;
using WindowsControlLibrary.ZephirEinrichtung;
using static PPS.Planung.Terminierung.Einplanung.Einplaner;

namespace PPS.Planung.Terminierung.FlsTerminierung {
	/// <summary>
	/// Holds one planning board plus a stock cache and a reference time that both live as long as
	/// the instance, so several PlantafelEinplanen calls on the same object share them.
	/// </summary>
	public class Terminierer {
		/// <summary>
		/// Read from the database once, in the constructor. For orders that are not yet
		/// Eingesteuert it is the lower bound for the earliest start, next to IstZeitpunkt, and it
		/// stays the same across repeated runs on this instance.
		/// </summary>
		private readonly DateTime now;
		/// <summary>
		/// Outer key article or variant ID, inner key storage ID (0 when the place has no storage).
		/// The LagerInfo objects in it are handed out and changed in place: Bestand is lowered as
		/// stock is allocated and Tag keeps the purchase-order list. Nothing here clears it, so a
		/// later run on the same instance sees the lowered figures.
		/// </summary>
		private Dictionary<int, Dictionary<int, LagerInfo>> ht_Lagerinfo = new Dictionary<int, Dictionary<int, LagerInfo>>(); //Schlüssel ArtikelID, LagerID

		/// <summary>
		/// SetFlDauer makes both planning directions recompute NettoWert of dynamic
		/// external-service bookings from KalkTerminierung.GetFlDauer before placing them.
		/// </summary>
		public Terminierer(FlsPlantafel FlsPlantafel, bool SetFlDauer = false) {
			this.FlsPlantafel = FlsPlantafel;
			this.SetFlDauer = SetFlDauer;
			now = DbConnection.Current.GetDateTime();
		}
		public FlsPlantafel FlsPlantafel { get; }
		public bool SetFlDauer { get; }

		/// <summary>
		/// Returns false without doing anything when NurWennNötig is set and the board is already
		/// terminated, and true after a full pass. The phases run in a fixed order: reset caches,
		/// handle closed fixed bookings, place and convert the directional fixed bookings, then
		/// plan each order. Dynamic planning therefore sees every fixed booking already in place.
		/// </summary>
		public bool PlantafelEinplanen(bool NurWennNötig = true) {
			if(NurWennNötig && FlsPlantafel.IsTerminiert) { return false; }

			using(Measure.UsingSpan(nameof(Terminierer) + '.' + nameof(PlantafelEinplanen), () => $"FlsPlantafelID: {FlsPlantafel.ID}")) {
				// Clears the cached material and assembly lead times, so GetMatBgDauerInMin in
				// this pass works with current data.
				FlsPlantafel.Parent.KalkTerminierung.ResetMatBgDauerCache();

				try {
					// Each pass rebuilds the message list from nothing, so messages from an
					// earlier pass do not pile up.
					FlsPlantafel.Meldungen.Clear();
					// A deferred query over non-deleted bookings of steps that have not begun. It
					// is evaluated again at each use, so the filter in phase 3 sees the PlanungTyp
					// values as they stand at that moment.
					var FlsBelegungen = FlsPlantafel.FlsFaDimension.Elemente.Where(w => w.FlsAuftrag != null).SelectMany(s => s.FlsAuftrag.FlsFapAgList.Values).Where(w => !w.AgBegonnen).SelectMany(s => s.FlsBelegungList).Where(w => !w.Deleted);

					// Each resource drops its cached state before any booking is reserved in this
					// pass.
					using(Measure.UsingSpan("Reservierung 1")) { foreach(var FlsRessource in FlsPlantafel.FlsRessourceDimension.Elemente) { FlsRessource.ResetCache(); } }

					// Only fixed bookings that are closed (IsOffen false) pass their allocations
					// to Manuell here, before any directional or dynamic placement.
					using(Measure.UsingSpan("Reservierung 2")) { Manuell(FlsPlantafel, FlsBelegungen.Where(w => w.IsOffen == false && w.PlanungTyp == PlanungTyp.Fix).SelectMany(s => s.FlsZuordnungList)); }

					using(Measure.UsingSpan("Reservierung 3")) {
						// Each directional fixed booking is placed once from its anchor time and
						// then set to Fix, so a later pass treats it as a plain fixed booking and
						// does not move it again.
						foreach(var FlsBelegungFixVw in FlsBelegungen.Where(w => w.PlanungTyp == PlanungTyp.FixVorwärts || w.PlanungTyp == PlanungTyp.FixRückwärts || w.PlanungTyp == PlanungTyp.FixManuell)) {
							try {
								// A new Einplaner is used for each booking and committed at once,
								// so each placement is final before the next booking is handled.
								if(FlsBelegungFixVw.PlanungTyp == PlanungTyp.FixVorwärts && FlsBelegungFixVw.BruttoStart != null) {
									var einplaner = new Einplaner(FlsPlantafel.Parent);
									einplaner.VorwärtsSetzen(FlsBelegungFixVw, FlsBelegungFixVw.BruttoStart.Value, out _, out _);
									einplaner.CommitNeubelegungen(FlsPlantafel);
								} else if(FlsBelegungFixVw.PlanungTyp == PlanungTyp.FixRückwärts && FlsBelegungFixVw.BruttoEnde != null) {
									var einplaner = new Einplaner(FlsPlantafel.Parent);
									einplaner.RückwärtsSetzen(FlsBelegungFixVw, FlsBelegungFixVw.BruttoEnde.Value, out _, out _);
									einplaner.CommitNeubelegungen(FlsPlantafel);
								} else if(FlsBelegungFixVw.PlanungTyp == PlanungTyp.FixManuell && FlsBelegungFixVw.IsOffen == false) {
									Manuell(FlsPlantafel, FlsBelegungFixVw.FlsZuordnungList);
								} else {
									FlsBelegungFixVw.ClearBruttoZeit();
								}
								FlsBelegungFixVw.SetPlanungTyp(PlanungTyp.Fix);
								// The Select yields true for each non-deleted allocation without a
								// reserved resource, so !Contains(false) means that no allocation
								// has one, which includes an empty list. Example: two allocations,
								// both with RessourceReserviert null, give [true, true]; the
								// own-work booking then has its times cleared.
								if(FlsBelegungFixVw.Arbeitsschritt.IsEigenleistung && !FlsBelegungFixVw.FlsZuordnungList.Where(w => !w.Deleted).Select(s => s.RessourceReserviert == null).Contains(false)) {
									FlsBelegungFixVw.ClearBruttoZeit();
								}
							} catch(Exception ex) {
								// An ApplicationException counts only as a warning, any other
								// exception as critical. Either way the booking is set to Fix with
								// cleared times, so it is not tried again as directional.
								FlsPlantafel.Meldungen.Add(GetFehlerMeldung(ex, FlsBelegungFixVw, ex is ApplicationException ? MeldungPriorität.Warnung : MeldungPriorität.Kritisch));
								FlsBelegungFixVw.SetPlanungTyp(PlanungTyp.Fix);
								FlsBelegungFixVw.ClearBruttoZeit();
							}
						}
					}

					using(Measure.UsingSpan("Reservierung 4")) {
						// Clears the flag so each order is planned exactly once in this pass. A
						// suborder that is planned early through its parent's step is already
						// flagged when its own turn comes and is skipped.
						foreach(var FlsFertigungsauftrag in FlsPlantafel.FlsFaDimension.Elemente) { if(FlsFertigungsauftrag.FlsAuftrag != null) { FlsFertigungsauftrag.FlsAuftrag.Eingeplant = false; } }

						// The sign factor reverses Level 1 to 3 for backward orders. Example,
						// forward: Level1 priorities 5 and 2 give keys -5 and -2, so the order
						// with 5 goes first; backward gives 5 and 2, so the order with 2 goes
						// first. Level2 ticks run ascending forward and descending backward, and
						// suborders (true) sort after main orders.
						foreach(var FlsAuftrag in FlsPlantafel.FlsFaDimension.Elemente.Select(s => s.FlsAuftrag).Where(w => w != null).OrderBy(o => o.PlanungModus.Priorität).ThenBy(o => (o.PlanungModus.IsRückwärts ? -1 : 1) * -(o.PrioritätLevel1?.Priorität ?? 0)).ThenBy(o => (o.PlanungModus.IsRückwärts ? -1 : 1) * o.PrioritätLevel2.Ticks).ThenBy(o => (o.PlanungModus.IsRückwärts ? -1 : 1) * -(o.PrioritätLevel3?.Priorität ?? 0)).ThenBy(o => o.Parent.FaArt == FertigungsauftragArt.Unterauftrag)) {
							AuftragEinplanen(FlsAuftrag);
						}
					}

					// Set only when the whole pass succeeds, so a failed pass leaves the flag as
					// it was.
					FlsPlantafel.IsTerminiert = true;
					return true;
				} catch(Exception ex) {
					// Any failure that reaches here is reported and the board's cache is marked
					// invalid before the exception is rethrown. Messages that were already
					// collected stay in the list.
					VerweisManager.SendException(ex);
					FlexCache.SetInvalid(FlsPlantafel, true);
					throw;
				}
			}
		}
		/// <summary>
		/// Plans one order unless it is already flagged, then checks the result and adds messages.
		/// Called from the priority loop and, for suborders, from UnterauftragEinplanen, which is
		/// why the flag check comes first.
		/// </summary>
		private void AuftragEinplanen(FlsAuftrag FlsAuftrag) {
			using(Measure.UsingSpan(nameof(Terminierer) + '.' + nameof(AuftragEinplanen), () => $"FlsAuftragID: {FlsAuftrag.ID}, Eingeplant: {FlsAuftrag.Eingeplant}")) {
				if(FlsAuftrag.Eingeplant) { /* eingeplant */ } else {
					// When the order has a history order whose FaStart is still null, the step and
					// order start/end of that history are computed before this order is planned.
					if(FlsAuftrag.Parent.Historie?.FlsAuftrag != null && FlsAuftrag.Parent.Historie.FaStart == null) {
						foreach(var FlsFapAg in FlsAuftrag.Parent.Historie.FlsAuftrag.FlsFapAgList.Values) { FlsFapAg.UpdateAgStartEnde(); }
						FlsAuftrag.Parent.Historie.UpdateFaStartEnde();
					}


					// An order whose mode is neither forward nor backward gets no placement, but
					// the checks below still run on its current bookings.
					if(FlsAuftrag.PlanungModus.IsVorwärts) { VorwärtsEinplanen(FlsAuftrag); }
					else if(FlsAuftrag.PlanungModus.IsRückwärts) { RückwärtsEinplanen(FlsAuftrag); }

					// Both planning directions run the material check only while this flag is
					// true. Clearing it here means a later planning of the same order skips the
					// material check unless the flag is set again.
					FlsAuftrag.MaterialplanungstypBerücksichtigen = false;
					FlsAuftrag.Parent.UpdateFaStartEnde();

					using(Measure.UsingSpan("Meldungen")) {
						foreach(var FlsFapAg in FlsAuftrag.FlsFapAgList.Values) {
							// Steps that have begun get no checks at all.
							if(FlsFapAg.AgBegonnen) { continue; }

							// The set-up checks run only for steps with at least one non-deleted,
							// closed, fixed booking.
							if(FlsFapAg.FlsBelegungList.Where(w => !w.Deleted && w.PlanungTyp == PlanungTyp.Fix).Select(s => s.IsOffen == false).Contains(true)) {

								var FlsZuordnungenRüsten = FlsFapAg.FlsBelegungList.SelectMany(s => s.FlsZuordnungList).Where(w => !w.Deleted && !w.IsOffen && w.Parent.Arbeitsschritt == Arbeitsschritt.Rüsten).OrderBy(o => o.Parent.BruttoEnde).ToList();
								var FlsZuordnungenDurchlauf = FlsFapAg.FlsBelegungList.SelectMany(s => s.FlsZuordnungList).Where(w => !w.Deleted && !w.IsOffen && w.Parent.Arbeitsschritt == Arbeitsschritt.Durchlauf).OrderBy(o => o.Parent.BruttoStart).ToList();
								// Compares the latest set-up end with the earliest run start.
								// Example: set-up ends 10:00 and the run starts 09:30, so a
								// critical message is added.
								var Bruttoende = FlsZuordnungenRüsten.LastOrDefault()?.Parent.BruttoEnde;
								var Bruttostart = FlsZuordnungenDurchlauf.FirstOrDefault()?.Parent.BruttoStart;
								if(Bruttoende != null && Bruttostart != null && Bruttoende.Value > Bruttostart.Value) {
									FlsPlantafel.Meldungen.Add(new Meldung(MeldungPriorität.Kritisch, (int)MeldungTyp.Rüstplanung, FlsAuftrag.Parent, FlsZuordnungenDurchlauf[0].Parent, FlsZuordnungenDurchlauf[0].Parent.FlsZuordnungList, Sprachtools.Translate("Bearbeitungsstart vor Rüstende")));
								}

								foreach(var FlsZuordnung in FlsZuordnungenRüsten) {
									// Each set-up allocation whose reserved resource is not used
									// by any run allocation of the same step gets its own critical
									// message.
									if(!FlsZuordnungenDurchlauf.Select(s => s.RessourceReserviert).Contains(FlsZuordnung.RessourceReserviert)) {
										FlsPlantafel.Meldungen.Add(new Meldung(MeldungPriorität.Kritisch, (int)MeldungTyp.Rüstplanung, FlsAuftrag.Parent, FlsZuordnung, Sprachtools.Translate("Rüsten von '{0}' ohne weitere Bearbeitung", FlsZuordnung.RessourceReserviert.WrappedElement?.GetBezeichnung() ?? string.Empty)));
									}
								}
							}

							// Warns once per step when any non-deleted booking is open or still
							// has an open, non-deleted allocation.
							if(FlsFapAg.FlsBelegungList.Count(w => !w.Deleted && (w.IsOffen.GetValueOrDefault() || w.FlsZuordnungList.Count(z => !z.Deleted && z.IsOffen) > 0)) > 0) {
								FlsPlantafel.Meldungen.Add(new Meldung(MeldungPriorität.Warnung, (int)MeldungTyp.OffenePlanungen, FlsAuftrag.Parent, FlsFapAg, FlsFapAg.FlsBelegungList.SelectMany(s => s.FlsZuordnungList), Sprachtools.Translate("AG unvollständig eingeplant")));
							}

							// Comparisons with nullable values are false when either side is null,
							// so a step without a start gets no due-date message. The text and
							// priority depend on whether the order is Eingesteuert.
							if(FlsFapAg.AgStart < FlsPlantafel.Parent.IstZeitpunkt) {
								FlsPlantafel.Meldungen.Add(new Meldung(FlsAuftrag.Parent.FaStatus == FertigungsauftragStatus.Eingesteuert ? MeldungPriorität.Kritisch : MeldungPriorität.Warnung, (int)MeldungTyp.Fälligkeit, FlsAuftrag.Parent, FlsFapAg, FlsFapAg.FlsBelegungList.SelectMany(s => s.FlsZuordnungList), FlsAuftrag.Parent.FaStatus == FertigungsauftragStatus.Eingesteuert ? Sprachtools.Translate("AG-Start überfällig") : Sprachtools.Translate("Fälliger AG nicht eingesteuert")));
							}
						}

						// WunschEnde is checked first; the Liefertermin is checked only when
						// WunschEnde is kept or not set, so each order gets at most one deadline
						// message.
						if(FlsAuftrag.Parent.FaEnde > FlsAuftrag.WunschEnde) {
							FlsPlantafel.Meldungen.Add(new Meldung(MeldungPriorität.Kritisch, (int)MeldungTyp.Fristen, FlsAuftrag.Parent, FlsAuftrag.Parent, FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList).SelectMany(s => s.FlsZuordnungList), Sprachtools.Translate("Wunsch-Ende '{0}' wird nicht eingehalten", FlsAuftrag.WunschEnde.Value.ToString("dd.MM.yy HH:mm"))));
						} else if(FlsAuftrag.Parent.FaEnde > FlsAuftrag.Parent.Liefertermin) {
							FlsPlantafel.Meldungen.Add(new Meldung(MeldungPriorität.Kritisch, (int)MeldungTyp.Fristen, FlsAuftrag.Parent, FlsAuftrag.Parent, FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList).SelectMany(s => s.FlsZuordnungList), Sprachtools.Translate("Liefertermin '{0}' wird nicht eingehalten", FlsAuftrag.Parent.Liefertermin.Value.ToString("dd.MM.yy"))));
						}
					}

					// Set only after planning and checks, so an exception that escapes this method
					// leaves the order unflagged.
					FlsAuftrag.Eingeplant = true;
				}
			}
		}
		/// <summary>
		/// Plans the suborder linked to a step's suborder booking and copies the suborder's FaStart
		/// and FaEnde into that booking. Any failure becomes a critical message on the booking,
		/// whose times are cleared.
		/// </summary>
		private void UnterauftragEinplanen(FlsBelegung FlsBelegungUa, DateTime? WunschEnde = null) {
			using(Measure.UsingSpan(nameof(Terminierer) + '.' + nameof(UnterauftragEinplanen), () => $"FlsBelegungUa-ID: {FlsBelegungUa.ID}")) {
				try {
					// A missing or non-positive UnterauftragFaID, or an ID that is not on this
					// board, gives null. The booking's times then become null below.
					var FlsAuftrag = FlsBelegungUa.UnterauftragFaID > 0 ? FlsPlantafel.FlsFaDimension.GetDimensionElement(FlsBelegungUa.UnterauftragFaID.Value)?.FlsAuftrag : null;
					if(FlsAuftrag != null) {
						// The end passed from the parent step is used only for backward suborders;
						// forward suborders keep their own WunschEnde.
						if(FlsAuftrag.PlanungModus.IsRückwärts && WunschEnde != null) { FlsAuftrag.WunschEnde = WunschEnde.Value; }

						FlsPlantafel.Parent.KalkTerminierung.GetBgGrundlagenID(FlsPlantafel.Parent.KalkTerminierung.GetAgGrundlagenID(FlsBelegungUa.Parent.Parent.Parent.TechnologieID, FlsBelegungUa.Parent.TechPosID), FlsAuftrag.Parent.TechnologieID);
						// If the suborder is already flagged as planned, nothing is re-planned and
						// the booking takes the suborder's existing start and end.
						AuftragEinplanen(FlsAuftrag);
					}
					FlsBelegungUa.BruttoStart = FlsAuftrag?.Parent.FaStart;
					FlsBelegungUa.BruttoEnde = FlsAuftrag?.Parent.FaEnde;
				} catch(Exception ex) {
					FlsPlantafel.Meldungen.Add(GetFehlerMeldung(ex, FlsBelegungUa, MeldungPriorität.Kritisch));
					FlsBelegungUa.ClearBruttoZeit();
				}
			}
		}
		/// <summary>
		/// Walks the steps in list order and derives a possible start for each one. Own-work steps
		/// get optional queue time, suborders, a material check, resource assignment and then
		/// set-up and run bookings. External-service steps place only their first booking. The step
		/// that ends latest so far sets the bound for the next step.
		/// </summary>
		private void VorwärtsEinplanen(FlsAuftrag FlsAuftrag) {
			using(Measure.UsingSpan(nameof(Terminierer) + '.' + nameof(VorwärtsEinplanen))) {
				var FlsArbeitsgangPositionen = new List<TechPosBedingung>();
				FlsFapAg FlsFapAgLetzterSpalte = null;
				// WunschStart wins if set. Otherwise Eingesteuert orders may start at
				// IstZeitpunkt, and other orders not before the later of IstZeitpunkt and now.
				// Example: IstZeitpunkt 08:00, now 09:15, not Eingesteuert, so 09:15.
				var startFrühestens = FlsAuftrag.WunschStart ?? (FlsAuftrag.Parent.FaStatus == FertigungsauftragStatus.Eingesteuert ? FlsPlantafel.Parent.IstZeitpunkt : Util.Max(FlsPlantafel.Parent.IstZeitpunkt, now));
				// One Einplaner serves the whole order. Its pending placements are committed
				// before each set-up booking and at the end of each step, and ResetNeubelegungen
				// drops only what was placed since the last commit.
				var Einplaner = new Einplaner(FlsPlantafel.Parent);

				foreach(var flsFapAg in FlsAuftrag.FlsFapAgList.Values) {
					// The first non-deleted booking decides whether the step is own work or an
					// external service. A step without bookings only has its start and end
					// refreshed.
					var FlsBelegungErste = flsFapAg.FlsBelegungList.Where(w => !w.Deleted).FirstOrDefault();
					if(FlsBelegungErste != null) {
						try {
							// Example: startFrühestens 08:00; the reference step ends 10:00 with
							// TT 30, so the possible start is max(08:00, 10:30) = 10:30.
							var möglicherStart = Util.Max(new DateTime?(startFrühestens), FlsFapAgLetzterSpalte?.AgEnde?.AddMinutes((int)FlsFapAgLetzterSpalte.TT)).Value;
							//zusätzlich die Bedingung des Arbeitsganges prüfen
							if(FlsAuftrag.FlsFapAgList.Count > 0 && FlsArbeitsgangPositionen.Count > 0) {
								var bedingung = FlsArbeitsgangPositionen.Where(w => w.TechPosID == flsFapAg.TechPosID).FirstOrDefault();
								if(bedingung != null && bedingung.Zeiten.Count > 0) {
									möglicherStart = bedingung.Zeiten.Select(s => s.Zeit).Max();
								}
							}

							if(FlsBelegungErste.Arbeitsschritt.IsEigenleistung) {
								//materialplanungsanteil einmalig max zu Beginn aufschlagen
								if(!flsFapAg.AgBegonnen && flsFapAg.TQ > 0) { möglicherStart = möglicherStart.AddMinutes((int)flsFapAg.TQ); }

								// Suborders are planned before the step's own bookings. The step
								// may not start before the latest suborder end.
								foreach(var FlsBelegungUa in flsFapAg.FlsBelegungList.Where(w => w.Arbeitsschritt == Arbeitsschritt.Unterauftrag && !w.Deleted)) {
									UnterauftragEinplanen(FlsBelegungUa);
									möglicherStart = Util.Max(new DateTime?(möglicherStart), FlsBelegungUa.BruttoEnde).Value; //unterauftrag ist evt. fertig bevor der nächste startet
								}

								//verfügbarkeitsprüfung wird nicht ausgeführt wenn der arbeitsgang bereits begonnen hat...
								if(!flsFapAg.AgBegonnen) {
									// The check may move möglicherStart later. Its text protocol
									// becomes one warning, with each ">" replaced by spaces.
									if(FlsAuftrag.Materialplanungstyp != Materialplanungstyp.Aus && FlsAuftrag.MaterialplanungstypBerücksichtigen) {
										using(Measure.UsingSpan("Materialplanung")) {
											string protokoll = null;
											MaterialplanungVorwärts(flsFapAg, ref möglicherStart, ref protokoll);

											if(protokoll != null) { FlsPlantafel.Meldungen.Add(new Meldung(MeldungPriorität.Warnung, (int)MeldungTyp.Materialplanung, FlsAuftrag.Parent, flsFapAg, flsFapAg.FlsBelegungList.SelectMany(s => s.FlsZuordnungList), Sprachtools.Translate("Materialplanung") + protokoll.Replace(">", "      "))); }
										}
									}

									// Resources are assigned from the current possible start
									// before any set-up or run booking is placed.
									new RessourcenAuflöser(flsFapAg, Planungsrichtung.Vorwärts, möglicherStart).RessourcenZuordnen();

									int? neustartIndex = null;
									// Takes dynamic bookings and closed fixed ones; set-ups come
									// first (false sorts before true), then each group by
									// BruttoStart.
									var FlsBelegungenRüsten = flsFapAg.FlsBelegungList.Where(w => (w.Arbeitsschritt == Arbeitsschritt.Rüsten || w.Arbeitsschritt == Arbeitsschritt.Durchlauf) && !w.Deleted && (w.PlanungTyp == PlanungTyp.Dynamisch || (w.PlanungTyp == PlanungTyp.Fix && w.IsOffen == false))).OrderBy(o => o.Arbeitsschritt != Arbeitsschritt.Rüsten).ThenBy(o => o.BruttoStart).ToList();
									// The earliest fixed booking acts as a floor, so dynamic
									// bookings in this step cannot start before it.
									var FlsBelegungFixAnfang = FlsBelegungenRüsten.OrderBy(o => o.BruttoStart).Where(w => w.PlanungTyp == PlanungTyp.Fix).FirstOrDefault();
									if(FlsBelegungFixAnfang != null) { möglicherStart = Util.Max(new DateTime?(möglicherStart), FlsBelegungFixAnfang.BruttoStart).Value; }
									// The loop can jump back. A successful dynamic set-up stores
									// its index in neustartIndex; a dynamic run booking that then
									// collides with foreign bookings moves the start to its own
									// BruttoStart, drops the pending placements (the set-up
									// included, since it was placed after the last commit) and
									// resumes at that set-up. Example: set-up at index 0 ends
									// 10:00, the run at index 1 collides and lands at 11:00, so
									// the set-up is placed again ending 11:00.
									for(var i = 0; i < FlsBelegungenRüsten.Count; ++i) {
										var FlsBelegungRüsten = FlsBelegungenRüsten[i];
										try {
											if(FlsBelegungRüsten.Arbeitsschritt == Arbeitsschritt.Rüsten) {
												// Committing before each set-up fixes everything
												// placed so far, so a later reset drops only this
												// set-up and the bookings after it.
												Einplaner.CommitNeubelegungen(FlsPlantafel);
												if(FlsBelegungRüsten.PlanungTyp == PlanungTyp.Dynamisch) {
													// First try: place the set-up backward so it ends
													// exactly at the possible start.
													Einplaner.RückwärtsSetzen(FlsBelegungRüsten, möglicherStart, out var fremdKollidiert, out var fehler, true, false);
													// The backward try is kept only if it has no error,
													// no foreign collision, does not start before
													// startFrühestens and does not end more than three
													// days before the possible start. Example: possible
													// start on the 13th at 10:00 means the set-up must
													// end by the 10th at 10:00 at the earliest.
													if(!(fehler || fremdKollidiert) && !(FlsBelegungRüsten.BruttoStart < startFrühestens) && !(FlsBelegungRüsten.BruttoEnde < möglicherStart.AddDays(-3))) { /* alles in Ordnung */ }
													else {
														Einplaner.ResetNeubelegungen();
														// Fallback placement forward. After an error it
														// starts at the possible start; otherwise it starts
														// at the latest of its previous BruttoStart,
														// startFrühestens, and the possible start minus
														// three days minus its net minutes. Example: the
														// 13th at 10:00 with 120 net minutes gives the 10th
														// at 08:00 as that last bound.
														Einplaner.VorwärtsSetzen(FlsBelegungRüsten, fehler ? möglicherStart : Util.Max(Util.Max(FlsBelegungRüsten.BruttoStart, new DateTime?(startFrühestens)).Value, möglicherStart.AddDays(-3).AddMinutes(-FlsBelegungRüsten.NettoMinuten.Value)), out _, out fehler);
													}
													// A failed set-up gives no restart point, so a
													// collision in a following run booking does not loop
													// back to it.
													neustartIndex = fehler ? (int?)null : i;
												} else { neustartIndex = null; }
											} else if(FlsBelegungRüsten.PlanungTyp == PlanungTyp.Dynamisch) {
												// Run bookings go forward from the current possible
												// start.
												Einplaner.VorwärtsSetzen(FlsBelegungRüsten, möglicherStart, out var fremdKollidiert, out var _);
												if(neustartIndex != null && fremdKollidiert) {
													möglicherStart = FlsBelegungRüsten.BruttoStart.Value;
													i = neustartIndex.Value - 1;
													Einplaner.ResetNeubelegungen();
													continue;
												}
												neustartIndex = null;
											} else { neustartIndex = null; }

											if(FlsBelegungRüsten.IsOffen == false) { // andere Dimensionen die fix belegt sind, aber nicht in derselben Zeit berücksichtigen.
												// Example: a closed booking ending 14:00 while the
												// possible start is 12:00 moves the next booking to
												// 14:00.
												möglicherStart = Util.Max(new DateTime?(möglicherStart), FlsBelegungRüsten.BruttoEnde).Value;
											}
										} catch(Exception ex) {
											// A failure affects only this booking: it gets a
											// critical message and cleared times, and the loop
											// goes on with the next one.
											FlsPlantafel.Meldungen.Add(GetFehlerMeldung(ex, FlsBelegungRüsten, MeldungPriorität.Kritisch));
											FlsBelegungRüsten.ClearBruttoZeit();
										}
									}

									// Commits the placements that are still pending for the step's
									// last set-up and its runs.
									Einplaner.CommitNeubelegungen(FlsPlantafel);

								}

								if(flsFapAg.TT > 0) { möglicherStart = möglicherStart.AddMinutes((int)flsFapAg.TT); }


							} else if(FlsBelegungErste.Arbeitsschritt.IsFremdleistung && !flsFapAg.AgBegonnen) {
								// Only dynamic external bookings are placed; fixed ones keep their
								// times.
								if(FlsBelegungErste.PlanungTyp == PlanungTyp.Dynamisch) {

									if(SetFlDauer) {
										// Marks the booking as changed before its net value is
										// replaced with the freshly calculated duration.
										FlsBelegungErste.SetModified();
										FlsBelegungErste.NettoWert = FlsPlantafel.Parent.KalkTerminierung.GetFlDauer(FlsPlantafel.Parent.KalkTerminierung.GetAgGrundlagenID(flsFapAg.Parent.Parent.TechnologieID, flsFapAg.TechPosID), () => flsFapAg.FapAg);
									}
									Einplaner.VorwärtsSetzen(FlsBelegungErste, möglicherStart, out _, out _);
								}
								if(FlsBelegungErste.IsOffen == false) { möglicherStart = Util.Max(new DateTime?(möglicherStart), FlsBelegungErste.BruttoEnde).Value; }

							}
						} catch(Exception ex) {
							// An error anywhere in the step gives one critical message. The
							// following steps are still planned.
							FlsPlantafel.Meldungen.Add(GetFehlerMeldung(ex, flsFapAg, MeldungPriorität.Kritisch));
						}

					}
					// Refreshed for every step, with or without bookings, so the checks in
					// AuftragEinplanen see current values.
					flsFapAg.UpdateAgStartEnde();
					// Keeps the step with the latest AgEnde. On equal ends the later step in the
					// list wins and its TT is used. Example: A ends 12:00, B ends 11:00, so A
					// stays and the next step starts after 12:00 plus A's TT. A step with a null
					// end never replaces one that has an end.
					if(FlsFapAgLetzterSpalte == null || FlsFapAgLetzterSpalte.AgEnde == null || (flsFapAg.AgEnde != null && flsFapAg.AgEnde >= FlsFapAgLetzterSpalte.AgEnde)) {
						FlsFapAgLetzterSpalte = flsFapAg;
					}
				}
			}
		}
		/// <summary>
		/// Mirrors forward planning: steps run in reverse order from the latest allowed end. Run
		/// bookings come before set-ups, and suborders are planned after the step with the step's
		/// run start as their end. The material check comes after all steps and only logs
		/// shortfalls.
		/// </summary>
		private void RückwärtsEinplanen(FlsAuftrag FlsAuftrag) {
			using(Measure.UsingSpan(nameof(Terminierer) + '.' + nameof(RückwärtsEinplanen))) {
				var FlsArbeitsgangPositionen = new List<TechPosBedingung>();
				FlsFapAg FlsFapAgErsteSpalte = null;
				// The end comes from WunschEnde, which UnterauftragEinplanen sets for backward
				// suborders, and otherwise from the Liefertermin.
				var spätestesEnde = FlsAuftrag.WunschEnde ?? FlsAuftrag.Parent.Liefertermin; //wunscheinzulastung bei unterauftrag!
				// Without either date there is nothing to plan from, so a critical message is
				// added, all dynamic bookings lose their times and the method returns before the
				// material check.
				if(spätestesEnde == null) {
					FlsPlantafel.Meldungen.Add(new Meldung(MeldungPriorität.Kritisch, (int)MeldungTyp.Planungsfehler, FlsAuftrag.Parent, FlsAuftrag.Parent, FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList).SelectMany(s => s.FlsZuordnungList), Sprachtools.Translate("Wunsch-Ende für die Terminierung nicht angegeben")));
					foreach(var FlsBelegung in FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList).Where(w => !w.Deleted && w.PlanungTyp == PlanungTyp.Dynamisch)) { FlsBelegung.ClearBruttoZeit(); }
					return;
				}
				// One Einplaner for the whole order; the commit and reset rules match forward
				// planning.
				var Einplaner = new Einplaner(FlsPlantafel.Parent);

				foreach(var flsFapAg in FlsAuftrag.FlsFapAgList.Values.Reverse()) {
					var FlsBelegungErste = flsFapAg.FlsBelegungList.Where(w => !w.Deleted).FirstOrDefault();
					if(FlsBelegungErste != null) {
						try {
							// Example: spätestesEnde 16:00; the earliest later step starts 14:00
							// with TQ 60, so the possible end is min(16:00, 13:00) = 13:00.
							var möglichesEnde = Util.Min(new DateTime?(spätestesEnde.Value), FlsFapAgErsteSpalte?.TpStart?.AddMinutes(-(int)FlsFapAgErsteSpalte.TQ)).Value;

							if(FlsBelegungErste.Arbeitsschritt.IsEigenleistung) {
								// TT is taken off before the step, so the transfer after the step
								// fits before the next one.
								if(flsFapAg.TT > 0) { möglichesEnde = möglichesEnde.AddMinutes(-(int)flsFapAg.TT); }

								//verfügbarkeitsprüfung wird nicht ausgeführt wenn der arbeitsgang bereits begonnen hat...
								if(!flsFapAg.AgBegonnen) {
									// Resources are assigned from the possible end before the
									// bookings are placed.
									new RessourcenAuflöser(flsFapAg, Planungsrichtung.Rückwärts, möglichesEnde).RessourcenZuordnen();

									int? neustartIndex = null;
									// Stays at the possible end when the step has no run bookings.
									var durchlaufStart = möglichesEnde;
									// Run bookings come first (false sorts before true), then
									// set-ups; each group by BruttoStart descending.
									var FlsBelegungenDurchlauf = flsFapAg.FlsBelegungList.Where(w => (w.Arbeitsschritt == Arbeitsschritt.Rüsten || w.Arbeitsschritt == Arbeitsschritt.Durchlauf) && !w.Deleted && (w.PlanungTyp == PlanungTyp.Dynamisch || (w.PlanungTyp == PlanungTyp.Fix && w.IsOffen == false))).OrderBy(o => o.Arbeitsschritt != Arbeitsschritt.Durchlauf).ThenByDescending(o => o.BruttoStart).ToList();
									for(var i = 0; i < FlsBelegungenDurchlauf.Count; ++i) {
										var FlsBelegungDurchlauf = FlsBelegungenDurchlauf[i];
										try {
											// Runs commit first and then go backward to end at the
											// possible end. A successful dynamic run becomes the
											// restart point for the set-ups after it.
											if(FlsBelegungDurchlauf.Arbeitsschritt == Arbeitsschritt.Durchlauf) {
												Einplaner.CommitNeubelegungen(FlsPlantafel);
												if(FlsBelegungDurchlauf.PlanungTyp == PlanungTyp.Dynamisch) {
													Einplaner.RückwärtsSetzen(FlsBelegungDurchlauf, möglichesEnde, out _, out var fehler);
													neustartIndex = fehler ? (int?)null : i;
												} else { neustartIndex = null; }
											} else if(FlsBelegungDurchlauf.PlanungTyp == PlanungTyp.Dynamisch) {
												// A set-up that collides with foreign bookings after
												// a successful run moves the end to its own
												// BruttoEnde, drops the pending placements and
												// places that run again. Example: the run ends
												// 16:00, the set-up collides and lands ending 13:00,
												// so the run is placed again ending 13:00.
												Einplaner.RückwärtsSetzen(FlsBelegungDurchlauf, möglichesEnde, out var fremdKollidiert, out _);
												if(neustartIndex != null && fremdKollidiert) {
													möglichesEnde = FlsBelegungDurchlauf.BruttoEnde.Value;
													i = neustartIndex.Value - 1;
													Einplaner.ResetNeubelegungen();
													continue;
												}
												neustartIndex = null;
											} else { neustartIndex = null; }

											if(FlsBelegungDurchlauf.IsOffen == false) { // andere Dimensionen die fix belegt sind, aber nicht in derselben Zeit berücksichtigen.
												// Example: a closed booking starting 09:00 while the
												// end is 11:00 moves the next booking to end by
												// 09:00.
												möglichesEnde = Util.Min(new DateTime?(möglichesEnde), FlsBelegungDurchlauf.BruttoStart).Value;
											}

											// Records the bound after each run booking only, so
											// set-up bookings never move it.
											if(FlsBelegungDurchlauf.Arbeitsschritt == Arbeitsschritt.Durchlauf) { durchlaufStart = möglichesEnde; }
										} catch(Exception ex) {
											// A failure affects only this booking: it gets a
											// critical message and cleared times.
											FlsPlantafel.Meldungen.Add(GetFehlerMeldung(ex, FlsBelegungDurchlauf, MeldungPriorität.Kritisch));
											FlsBelegungDurchlauf.ClearBruttoZeit();
										}
									}

									// After this commit the possible end is reset to the start of
									// the runs, so the suborders below get that time as their end,
									// not the start of the set-up.
									Einplaner.CommitNeubelegungen(FlsPlantafel);

									//startzeit wird absolut übernommen d.h. kein weiterer aufschlag um unterauftäge einzuplanen.
									möglichesEnde = durchlaufStart;
								}

								// Suborders are planned after the step, with the step's end bound
								// as their WunschEnde.
								foreach(var FlsBelegungUa in flsFapAg.FlsBelegungList.Where(w => w.Arbeitsschritt == Arbeitsschritt.Unterauftrag && !w.Deleted)) {
									UnterauftragEinplanen(FlsBelegungUa, new DateTime?(möglichesEnde));
								}
								//materialplanungsanteil einmalig max zu Beginn abziehen
								if(!flsFapAg.AgBegonnen && flsFapAg.TQ > 0) { möglichesEnde = möglichesEnde.AddMinutes(-(int)flsFapAg.TQ); }
							} else if(FlsBelegungErste.Arbeitsschritt.IsFremdleistung && !flsFapAg.AgBegonnen) {
								if(FlsBelegungErste.PlanungTyp == PlanungTyp.Dynamisch) {
									// Marks the booking as changed before its net value is
									// replaced with the freshly calculated duration.
									if(SetFlDauer) {
										FlsBelegungErste.SetModified();
										FlsBelegungErste.NettoWert = FlsPlantafel.Parent.KalkTerminierung.GetFlDauer(FlsPlantafel.Parent.KalkTerminierung.GetAgGrundlagenID(flsFapAg.Parent.Parent.TechnologieID, flsFapAg.TechPosID), () => flsFapAg.FapAg);
									}
									Einplaner.RückwärtsSetzen(FlsBelegungErste, möglichesEnde, out _, out _);
								}
								if(FlsBelegungErste.IsOffen == false) { möglichesEnde = Util.Min(new DateTime?(möglichesEnde), FlsBelegungErste.BruttoStart).Value; }
							}
						} catch(Exception ex) {
							// An error anywhere in the step gives one critical message. The other
							// steps are still planned.
							FlsPlantafel.Meldungen.Add(GetFehlerMeldung(ex, flsFapAg, MeldungPriorität.Kritisch));
						}

					}
					flsFapAg.UpdateAgStartEnde();
					// Keeps the step with the earliest TpStart. On equal starts the later one
					// processed wins and its TQ is used, which bounds the next step processed. A
					// step with a null start never replaces one that has a start.
					if(FlsFapAgErsteSpalte == null || FlsFapAgErsteSpalte.TpStart == null || (flsFapAg.TpStart != null && flsFapAg.TpStart <= FlsFapAgErsteSpalte.TpStart)) {
						FlsFapAgErsteSpalte = flsFapAg;
					}
				}

				// Runs once after all steps, in forward list order. The step's TpStart is passed
				// by value, so shortfalls only add warnings and never move the schedule.
				if(FlsAuftrag.Materialplanungstyp != Materialplanungstyp.Aus && FlsAuftrag.MaterialplanungstypBerücksichtigen) {
					using(Measure.UsingSpan("Materialplanung")) {
						foreach(var FlsFapAg in FlsAuftrag.FlsFapAgList.Values) {
							try {
								// Only own-work steps that have not begun and have a planned start
								// are checked.
								if(FlsFapAg.FlsBelegungList.Where(w => !w.Deleted).FirstOrDefault()?.Arbeitsschritt.IsEigenleistung ?? false) {
									if(!FlsFapAg.AgBegonnen) {
										if(FlsFapAg.TpStart != null) {
											string protokoll = null;
											MaterialplanungRückwärts(FlsFapAg, FlsFapAg.TpStart.Value, ref protokoll);
											if(protokoll != null) { FlsPlantafel.Meldungen.Add(new Meldung(MeldungPriorität.Warnung, (int)MeldungTyp.Materialplanung, FlsAuftrag.Parent, FlsFapAg, FlsFapAg.FlsBelegungList.SelectMany(s => s.FlsZuordnungList), Sprachtools.Translate("Materialplanung") + protokoll.Replace(">", "      "))); }
										}
									}
								}
							} catch(Exception ex) {
								FlsPlantafel.Meldungen.Add(GetFehlerMeldung(ex, FlsFapAg, MeldungPriorität.Kritisch));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// For each material and each assembly that cannot be own work, the open need is found
		/// through the matching order sub-position. It is reduced in turn by cached stock, purchase
		/// orders and customer-supplied lines. Any rest moves the possible start to now plus the
		/// lead time for that rest and adds a protocol line.
		/// </summary>
		private void MaterialplanungVorwärts(FlsFapAg FlsFapAg, ref DateTime möglicherStart, ref string Protokoll) {
			FertigungsauftragPosition fapAg = FlsFapAg.FapAg;
			TechnologiePosition techPos = FlsFapAg.FapAg.TechPosition;
			Fertigungsauftrag auftrag = FlsFapAg.Parent.Parent?.WrappedElement;
			// Without an order behind the planning order there is nothing to check.
			if(auftrag == null) {
				return;
			}
			// Same rule as in VorwärtsEinplanen. Here only its time of day is used, when the lead
			// time is a whole number of days.
			DateTime startFrühestens = FlsFapAg.Parent.WunschStart ?? (FlsFapAg.Parent.Parent.FaStatus == FertigungsauftragStatus.Eingesteuert ? FlsPlantafel.Parent.IstZeitpunkt : Util.Max(FlsPlantafel.Parent.IstZeitpunkt, now));
			// -1 is used when no basis ID is found.
			int aggrundlagenid = this.FlsPlantafel.Parent.KalkTerminierung.GetAgGrundlagenID(techPos.Technologie.ID, techPos.ID, true) ?? -1;

			foreach(MaterialZuordnung.MaterialPosition mp in techPos.MaterialCollection) {
				// Bedarf für das Material aus der Positionsübersicht holen
				FertigungsauftragPosition bedarfMat = null;
				// Takes the first sub-position with the same assignment ID. A material without a
				// match is skipped.
				foreach(FertigungsauftragPosition p in fapAg.UnterPositionen) {
					if(mp.MatZuOrdnungID == p.TechPosMatZuordnungID) {
						bedarfMat = p;
						break;
					}
				}
				if(bedarfMat != null) {
					// Example: Soll 100 and IstGut 40 leave 60, converted to the PPS unit and then
					// to the sales unit.
					WertEinheit restbedarf = bedarfMat.SollGesamtmenge - bedarfMat.IstGutmenge;
					restbedarf.ConvertTo(mp.Artikel.BasisArtikel.PPSEinheit);
					decimal nochBenötigtVKE = mp.Artikel.BasisArtikel.PpsEinheitZuVkEinheit(restbedarf.Wert);

					//Lagerbestand holen
					LagerBereich lagerbereich = null;
					LagerInfo li = null;

					// Direct articles skip the stock check and go straight to purchase orders.
					if(!mp.IsDirektArtikel) {
						decimal matGefunden;
						lagerbereich = mp.GetLagerBereich();

						if(!mp.IsKundenbeistellung) {
							// Uses the cached entry for this article and storage. The call's
							// return value is taken off the need and matGefunden off the cached
							// Bestand, so later materials and orders see what is left.
							li = GetLagerInfo(mp.Artikel.ID, lagerbereich.DefaultLagerPlatz);
							nochBenötigtVKE -= PPS.Planung.Technologien.Materialplanung.BerechneMaterialverfügbarkeitFIFO(mp.MatZuOrdnungID, auftrag, mp.Artikel, nochBenötigtVKE, li.Bestand, PPS.Einrichtung.PPSEinrichtung.GetEinrichtung().DispositionPerFaStart, lagerbereich.Lager, out matGefunden);
							li.Bestand -= matGefunden;

						} else if(auftrag != null && auftrag.Art == FertigungsauftragArt.Kundenauftrag) {
							// erstmal den gesamten Lagerbestand holen, Lagerbereichigkeit wird in der Prozedur berücksichtigt
							li = Lagerverwaltung.GetLagerBestandKundenbeistellungen(mp.Artikel.ID, auftrag.BelegZuordnungCollection[0].KundenID);

							// Customer-supplied stock is loaded fresh for the customer of the
							// first BelegZuordnung and is not kept in the cache.
							nochBenötigtVKE -= PPS.Planung.Technologien.Materialplanung.BerechneMatVerfügbarkeitKBSFIFO(mp.MatZuOrdnungID, mp.Artikel, auftrag, lagerbereich.Lager, li.Bestand, auftrag.BelegZuordnungCollection[0].KundenID, nochBenötigtVKE, out matGefunden);

							li.Bestand -= matGefunden;
						}

						// Rounding to the configured decimals removes tiny rests. Example: 0.0004
						// with 3 decimals becomes 0, so no shortage is reported.
						nochBenötigtVKE = Decimal.Round(nochBenötigtVKE, ZephirEinrichtung.GetEinrichtung().MengenangabenNKS);
					}

					// Bestellungen berücksichtigen. Natürlich nur, wenn keine Kundenbeistellung erforderlich ist			
					if(!mp.IsKundenbeistellung && nochBenötigtVKE > 0) {
						// Purchase orders count only when the order's material planning type is
						// Bestellungen or BestellungenBestätigt.
						if(FlsFapAg.Parent.Materialplanungstyp == Materialplanungstyp.Bestellungen || FlsFapAg.Parent.Materialplanungstyp == Materialplanungstyp.BestellungenBestätigt) {
							if(lagerbereich == null) { lagerbereich = mp.GetLagerBereich(); }
							MatBGausBestellungen(FlsFapAg, lagerInfo: li, fapMatOderBg: bedarfMat, lagerbereich: lagerbereich, vorwärts: true, nochBenötigtVKE: ref nochBenötigtVKE, möglStartOrEnd: ref möglicherStart, matZuordnung: mp, Protokoll: ref Protokoll);
						}
					}

					//Kundenbeistellung berücksichtigen
					if(auftrag.Art == FertigungsauftragArt.Kundenauftrag && mp.IsKundenbeistellung && nochBenötigtVKE > 0) {
						// Only customer-supplied materials of customer orders use open
						// customer-supplied lines here.
						KBSausAufträgen(ref nochBenötigtVKE, ref möglicherStart, mp, auftrag, true);
					}

					if(nochBenötigtVKE > 0) {
						string nochBenötigtText = nochBenötigtVKE.ToString("n" + ZephirEinrichtung.GetEinrichtung().MengenangabenNKS) + ' ' + mp.Artikel.BasisArtikel.VKEinheit;
						// The lead time in minutes for exactly the quantity still missing.
						int minutenAufschlag = this.FlsPlantafel.Parent.KalkTerminierung.GetMatBgDauerInMin(agGrundlagenID: aggrundlagenid, matZuordnungPosition: mp, matZuordnungMenge: nochBenötigtVKE);

						DateTime pufferAbPurch;
						// Whole days count from today's database date plus the time of day of
						// startFrühestens. Example: 2880 minutes, today the 3rd, startFrühestens
						// 07:30, gives the 5th at 07:30. Otherwise the time is database now plus
						// the minutes, for example 14:00 plus 90 gives 15:30.
						if(minutenAufschlag > 0 && minutenAufschlag % 1440 == 0) //wenn es sich um einen Tageswert handelt, dann wirklich als Kalendertag nutzen
						{
							pufferAbPurch = DbConnection.Current.GetDate();
							pufferAbPurch = pufferAbPurch.AddMinutes(minutenAufschlag);
							pufferAbPurch = pufferAbPurch.AddMinutes(startFrühestens.Minute);
							pufferAbPurch = pufferAbPurch.AddHours(startFrühestens.Hour);
						} else {
							pufferAbPurch = DbConnection.Current.GetDateTime();
							pufferAbPurch = pufferAbPurch.AddMinutes(minutenAufschlag);
						}

						// The start only ever moves later.
						if(pufferAbPurch > möglicherStart) { möglicherStart = pufferAbPurch; }
						//Hinweis das Material nicht vorhanden ist
						FlsTools.ProtokollAddMeldung(ref Protokoll, FlsFapAg.Parent.Parent, bedarfMat.PositionsNummer, string.Format((mp.IsKundenbeistellung ? string_vlzKBSverwenden(FlsFapAg.Parent) : string_vlzVerwenden(FlsFapAg.Parent)), nochBenötigtText, möglicherStart.ToString(), WertEinheit.MinimierteZeitEinheit(minutenAufschlag * 60)));

					}
				}
			}
			//Baugruppen
			foreach(MaterialZuordnung.BaugruppenPosition bp in techPos.BaugruppenCollection) {
				// Assemblies that can be built in-house are not checked here.
				if(!bp.CanEigenleistung) {  // kann auch summarisch eingeplant werden
					// Bedarf für die Baugruppe aus der Positionsübersicht holen
					FertigungsauftragPosition bedarfBugr = null;
					foreach(FertigungsauftragPosition p in fapAg.UnterPositionen) {
						if(bp.MatZuOrdnungID == p.TechPosMatZuordnungID) {
							bedarfBugr = p;
							break;
						}
					}
					if(bedarfBugr != null) {
						WertEinheit restbedarf = bedarfBugr.SollGesamtmenge - bedarfBugr.IstGutmenge;
						restbedarf.ConvertTo(bp.Technologie.BasisArtikel.PPSEinheit);
						LagerBereich lagerbereich = null;
						LagerInfo li = null;

						// Stock and orders for an assembly use the default variant of its
						// technology's base article.
						Variante variante = bp.Technologie.BasisArtikel.DefaultVariante;
						decimal nochBenötigtVKE = bp.Technologie.BasisArtikel.PpsEinheitZuVkEinheit(restbedarf.Wert);

						//Lagerbestand holen
						lagerbereich = bp.GetLagerBereich();
						// Assemblies always go through the stock cache; there are no direct or
						// customer-supplied branches.
						li = GetLagerInfo(variante.ID, lagerbereich.DefaultLagerPlatz);

						decimal matGefunden;
						nochBenötigtVKE -= PPS.Planung.Technologien.Materialplanung.BerechneMaterialverfügbarkeitFIFO(bp.MatZuOrdnungID, auftrag, variante, nochBenötigtVKE, li.Bestand, PPS.Einrichtung.PPSEinrichtung.GetEinrichtung().DispositionPerFaStart, lagerbereich.Lager, out matGefunden);
						li.Bestand -= matGefunden;

						nochBenötigtVKE = Decimal.Round(nochBenötigtVKE, ZephirEinrichtung.GetEinrichtung().MengenangabenNKS);

						if(nochBenötigtVKE > 0) {
							if(FlsFapAg.Parent.Materialplanungstyp == Materialplanungstyp.Bestellungen || FlsFapAg.Parent.Materialplanungstyp == Materialplanungstyp.BestellungenBestätigt) {
								MatBGausBestellungen(FlsFapAg, lagerInfo: li, fapMatOderBg: bedarfBugr, lagerbereich: lagerbereich, vorwärts: true, nochBenötigtVKE: ref nochBenötigtVKE, möglStartOrEnd: ref möglicherStart, matZuordnung: bp, Protokoll: ref Protokoll);
							}
						}

						if(nochBenötigtVKE > 0) {

							string nochBenötigtText = nochBenötigtVKE.ToString("n" + ZephirEinrichtung.GetEinrichtung().MengenangabenNKS) + ' ' + bp.Technologie.BasisArtikel.VKEinheit;
							int minutenAufschlag = this.FlsPlantafel.Parent.KalkTerminierung.GetMatBgDauerInMin(agGrundlagenID: aggrundlagenid, matZuordnungPosition: bp, matZuordnungMenge: nochBenötigtVKE);
							DateTime pufferAbPurch;
							if(minutenAufschlag > 0 && minutenAufschlag % 1440 == 0) //wenn es sich um einen Tageswert handelt, dann wirklich als Kalendertag nutzen
							{
								pufferAbPurch = DbConnection.Current.GetDate();
								pufferAbPurch = pufferAbPurch.AddMinutes(minutenAufschlag);
								pufferAbPurch = pufferAbPurch.AddMinutes(startFrühestens.Minute);
								pufferAbPurch = pufferAbPurch.AddHours(startFrühestens.Hour);
							} else {
								pufferAbPurch = DbConnection.Current.GetDateTime();
								pufferAbPurch = pufferAbPurch.AddMinutes(minutenAufschlag);
							}

							if(pufferAbPurch > möglicherStart) { möglicherStart = pufferAbPurch; }
							//Hinweis das Material nicht vorhanden ist
							FlsTools.ProtokollAddMeldung(ref Protokoll, FlsFapAg.Parent.Parent, bedarfBugr.PositionsNummer, string.Format(string_vlzVerwenden(FlsFapAg.Parent), nochBenötigtText, möglicherStart.ToString(), WertEinheit.MinimierteZeitEinheit(minutenAufschlag * 60)));

						}
					}
				}
			}
		}
		/// <summary>
		/// Same need calculation as the forward check, against a fixed date. Purchase orders count
		/// only up to that date, since later ones are used only forward. Customer-supplied lines
		/// may change the local copy of the date, and any rest is only logged with its lead time,
		/// without moving anything.
		/// </summary>
		private void MaterialplanungRückwärts(FlsFapAg FlsArbeitsgang, DateTime benötigtBis, ref string Protokoll) {
			FertigungsauftragPosition fapAg = FlsArbeitsgang.FapAg;
			TechnologiePosition techPos = FlsArbeitsgang.FapAg.TechPosition;
			Fertigungsauftrag auftrag = FlsArbeitsgang.Parent.Parent?.WrappedElement;
			if(auftrag == null) { return; }

			int aggrundlagenid = this.FlsPlantafel.Parent.KalkTerminierung.GetAgGrundlagenID(techPos.Technologie.ID, techPos.ID, true) ?? -1;

			foreach(MaterialZuordnung.MaterialPosition mp in techPos.MaterialCollection) {
				// Bedarf für das Material aus der Positionsübersicht holen
				FertigungsauftragPosition bedarfMat = null;
				foreach(FertigungsauftragPosition p in fapAg.UnterPositionen) {
					if(mp.MatZuOrdnungID == p.TechPosMatZuordnungID) {
						bedarfMat = p;
						break;
					}
				}
				if(bedarfMat != null) {
					WertEinheit restbedarf = bedarfMat.SollGesamtmenge - bedarfMat.IstGutmenge;
					restbedarf.ConvertTo(mp.Artikel.BasisArtikel.PPSEinheit);
					LagerBereich lagerbereich = null;
					LagerInfo li = null;

					decimal nochBenötigtVKE = mp.Artikel.BasisArtikel.PpsEinheitZuVkEinheit(restbedarf.Wert);
					if(!mp.IsDirektArtikel) {

						// Starts at 0 because the customer-supplied branch for non-customer orders
						// assigns nothing, and the Bestand reduction below must then take off
						// nothing.
						decimal matGefunden = 0;
						lagerbereich = mp.GetLagerBereich();
						// Loaded from the cache first. A customer-supplied material of a customer
						// order replaces li with fresh per-customer stock, so the reduction below
						// then hits that object and not the cache.
						li = GetLagerInfo(mp.Artikel.ID, lagerbereich.DefaultLagerPlatz);
						if(!mp.IsKundenbeistellung) {
							nochBenötigtVKE -= PPS.Planung.Technologien.Materialplanung.BerechneMaterialverfügbarkeitFIFO(mp.MatZuOrdnungID, auftrag, mp.Artikel, nochBenötigtVKE, li.Bestand, PPS.Einrichtung.PPSEinrichtung.GetEinrichtung().DispositionPerFaStart, lagerbereich.Lager, out matGefunden);
						} else {
							lagerbereich = mp.GetLagerBereich();
							if(auftrag != null && auftrag.Art == FertigungsauftragArt.Kundenauftrag) {
								// erstmal den gesamten Lagerbestand holen, Lagerbereichigkeit wird in der Prozedur berücksichtigt
								li = Lagerverwaltung.GetLagerBestandKundenbeistellungen(mp.Artikel.ID, auftrag.BelegZuordnungCollection[0].KundenID);

								nochBenötigtVKE -= PPS.Planung.Technologien.Materialplanung.BerechneMatVerfügbarkeitKBSFIFO(mp.MatZuOrdnungID, mp.Artikel, auftrag, lagerbereich.Lager, li.Bestand, auftrag.BelegZuordnungCollection[0].KundenID, nochBenötigtVKE, out matGefunden);
							}
						}
						li.Bestand -= matGefunden;

						// Rounding to the configured decimals keeps tiny rests from counting as
						// shortages.
						nochBenötigtVKE = Decimal.Round(nochBenötigtVKE, ZephirEinrichtung.GetEinrichtung().MengenangabenNKS);
					}

					//Bestellungen berücksichtigen. Natürlich nur, wenn keine Kundenbeistellung erforderlich ist
					if(!mp.IsKundenbeistellung && nochBenötigtVKE > 0) {
						if(FlsArbeitsgang.Parent.Materialplanungstyp == Materialplanungstyp.Bestellungen || FlsArbeitsgang.Parent.Materialplanungstyp == Materialplanungstyp.BestellungenBestätigt) {
							if(lagerbereich == null) {
								lagerbereich = mp.GetLagerBereich();
							}
							// The fixed date is passed as the bound, so only orders delivered by
							// then are used.
							MatBGausBestellungen(FlsArbeitsgang, lagerInfo: li, fapMatOderBg: bedarfMat, lagerbereich: lagerbereich, vorwärts: false, nochBenötigtVKE: ref nochBenötigtVKE, möglStartOrEnd: ref benötigtBis, matZuordnung: mp, Protokoll: ref Protokoll);
						}
					}

					// Kundenbeistellung berücksichtigen
					if(auftrag.Art == FertigungsauftragArt.Kundenauftrag && mp.IsKundenbeistellung && nochBenötigtVKE > 0) {
						KBSausAufträgen(ref nochBenötigtVKE, ref benötigtBis, mp, auftrag, false);
					}

					// Keine Bestellung oder KB gefunden? Dann kommt das fehlende Material frei hinzu
					if(nochBenötigtVKE > 0) {
						string nochBenötigtText = nochBenötigtVKE.ToString("n" + ZephirEinrichtung.GetEinrichtung().MengenangabenNKS) + ' ' + mp.Artikel.BasisArtikel.VKEinheit;
						// The minutes are used only for the message text.
						int minutenAufschlag = FlsPlantafel.Parent.KalkTerminierung.GetMatBgDauerInMin(agGrundlagenID: aggrundlagenid, matZuordnungPosition: mp, matZuordnungMenge: nochBenötigtVKE);

						FlsTools.ProtokollAddMeldung(ref Protokoll, FlsArbeitsgang.Parent.Parent, bedarfMat.PositionsNummer, string.Format(mp.IsKundenbeistellung ? string_vlzKBSverwenden(FlsArbeitsgang.Parent) : string_vlzVerwenden(FlsArbeitsgang.Parent), nochBenötigtText, benötigtBis.ToString(), WertEinheit.MinimierteZeitEinheit(minutenAufschlag * 60)));
					}
				}
			}
			// Jetzt die Baugruppen berücksichtigen
			foreach(MaterialZuordnung.BaugruppenPosition bp in techPos.BaugruppenCollection) {
				if(!bp.CanEigenleistung) {
					// Bedarf für die Baugruppe aus der Positionsübersicht holen
					FertigungsauftragPosition bedarfBugr = null;
					foreach(FertigungsauftragPosition p in fapAg.UnterPositionen) {
						if(bp.MatZuOrdnungID == p.TechPosMatZuordnungID) {
							bedarfBugr = p;
							break;
						}
					}
					if(bedarfBugr != null) {
						WertEinheit restbedarf = bedarfBugr.SollGesamtmenge - bedarfBugr.IstGutmenge;
						restbedarf.ConvertTo(bp.Technologie.BasisArtikel.PPSEinheit);
						LagerBereich lagerbereich = null;
						LagerInfo li = null;

						Variante variante = bp.Technologie.BasisArtikel.DefaultVariante;
						// Need in the sales unit of the assembly's base article.
						decimal nochBenötigtVKE = bp.Technologie.BasisArtikel.PpsEinheitZuVkEinheit(restbedarf.Wert);

						//Lagerbestand holen
						lagerbereich = bp.GetLagerBereich();
						// Assemblies always go through the stock cache.
						li = GetLagerInfo(variante.ID, lagerbereich.DefaultLagerPlatz);

						decimal matGefunden;
						nochBenötigtVKE -= PPS.Planung.Technologien.Materialplanung.BerechneMaterialverfügbarkeitFIFO(bp.MatZuOrdnungID, auftrag, variante, nochBenötigtVKE, li.Bestand, PPS.Einrichtung.PPSEinrichtung.GetEinrichtung().DispositionPerFaStart, lagerbereich.Lager, out matGefunden);
						li.Bestand -= matGefunden;

						nochBenötigtVKE = Decimal.Round(nochBenötigtVKE, ZephirEinrichtung.GetEinrichtung().MengenangabenNKS);

						//Bestellungen berücksichtigen
						if(nochBenötigtVKE > 0) {
							if(FlsArbeitsgang.Parent.Materialplanungstyp == Materialplanungstyp.Bestellungen || FlsArbeitsgang.Parent.Materialplanungstyp == Materialplanungstyp.BestellungenBestätigt) {
								MatBGausBestellungen(FlsArbeitsgang, lagerInfo: li, fapMatOderBg: bedarfBugr, lagerbereich: lagerbereich, vorwärts: false, nochBenötigtVKE: ref nochBenötigtVKE, möglStartOrEnd: ref benötigtBis, matZuordnung: bp, Protokoll: ref Protokoll);
							}
						}

						// Keine Bestellung gefunden? Dann kommt das fehlende Material frei hinzu
						if(nochBenötigtVKE > 0) {

							string nochBenötigtText = nochBenötigtVKE.ToString("n" + ZephirEinrichtung.GetEinrichtung().MengenangabenNKS) + ' ' + bp.Technologie.BasisArtikel.VKEinheit;
							int minutenAufschlag = FlsPlantafel.Parent.KalkTerminierung.GetMatBgDauerInMin(agGrundlagenID: aggrundlagenid, matZuordnungPosition: bp, matZuordnungMenge: nochBenötigtVKE);

							FlsTools.ProtokollAddMeldung(ref Protokoll, FlsArbeitsgang.Parent.Parent, bedarfBugr.PositionsNummer, string.Format(string_vlzVerwenden(FlsArbeitsgang.Parent), nochBenötigtText, benötigtBis.ToString(), WertEinheit.MinimierteZeitEinheit(minutenAufschlag * 60)));
						}
					}
				}
			}
		}

		private void KBSausAufträgen(ref decimal nochBenötigtVKE, ref DateTime möglicherStart, MaterialZuordnung.MaterialPosition mp, Fertigungsauftrag auftrag, bool vorwärts) {
			string sql = "SELECT bap.fpmenge - bap.fpabgerufenemenge AS fpmenge, bap.datelieferfrist"
				+ " FROM einkaufbeleg e"
				+ " JOIN bestellungartikelpositionen bap ON e.BelegID=bap.BestellungID"
				+ " WHERE e.belegtyp = " + (int)EinkaufBelegTyp.Kundenbeistellung + " AND bap.epositionstyp = " + 70 + " AND bap.Artikelid  = " + mp.Artikel.VariantenID
				+ " AND bap.fpmenge <> bap.fpabgerufenemenge AND e.Geschaeftspartnerid = " + auftrag.BelegZuordnungCollection[0].Beleg.Geschäftspartner.ID
				+ " ORDER BY bap.datelieferfrist ASC ";

			ZephirDataTable tb = new ZephirDataTable(DbConnection.Current, sql);
			while(!tb.EOF) {
				decimal fpmenge = tb.GetDecimal("fpmenge");
				nochBenötigtVKE -= fpmenge;
				if(nochBenötigtVKE <= decimal.Zero) {
					if(möglicherStart < tb.GetDateTime("datelieferfrist")) { möglicherStart = tb.GetDateTime("datelieferfrist"); }
					nochBenötigtVKE = 0;
					return;
				}
				tb.Next();
			}
		}
		/// <summary>
		/// Returns the shared cached entry for an article and storage, loading it from the
		/// warehouse module only on first use. Storage ID 0 stands for a missing place or storage.
		/// Callers change Bestand and Tag on the returned object, and those changes stay in the
		/// cache.
		/// </summary>
		private LagerInfo GetLagerInfo(int artikelID, LagerPlatz Lagerplatz) {
			Dictionary<int, LagerInfo> LagerLookup;
			int lagerid = Lagerplatz == null || Lagerplatz.Lager == null ? 0 : Lagerplatz.Lager.ID;
			if(ht_Lagerinfo.ContainsKey(artikelID)) { LagerLookup = ht_Lagerinfo[artikelID]; } else { LagerLookup = new Dictionary<int, LagerInfo>(); ht_Lagerinfo.Add(artikelID, LagerLookup); }
			if(LagerLookup.ContainsKey(lagerid)) { return LagerLookup[lagerid]; }

			LagerInfo li = WaWi.Artikel.Lagerverwaltung.Lagerverwaltung.GetLagerInfo(artikelID, Lagerplatz, false);
			LagerLookup.Add(lagerid, li);
			return li;
		}
		/// <summary>
		/// Covers the need from open purchase orders. Orders delivered by the date are used first,
		/// going from the end of the list; when moving forward, later orders are used next and push
		/// the date to the latest one used. The order list is kept on lagerInfo.Tag, so the
		/// remaining quantities carry over to later calls for the same stock entry.
		/// </summary>
		private void MatBGausBestellungen(FlsFapAg FlsArbeitsgang, FertigungsauftragPosition fapMatOderBg, ref decimal nochBenötigtVKE, ref DateTime möglStartOrEnd, MaterialZuordnung.MatZuordnungBase matZuordnung, LagerBereich lagerbereich, LagerInfo lagerInfo, bool vorwärts, ref string Protokoll) {
			Variante av;
			string typBezeichnung = "";
			MaterialZuordnung.BaugruppenPosition bgmz = matZuordnung as MaterialZuordnung.BaugruppenPosition;
			MaterialZuordnung.MaterialPosition mat = matZuordnung as MaterialZuordnung.MaterialPosition;
			if(mat != null) { av = mat.Artikel; typBezeichnung = "Material"; }
			else if(bgmz != null) { av = bgmz.Technologie.BasisArtikel.DefaultVariante; typBezeichnung = "Position"; }
			else { throw new ZephirException(Sprachtools.Translate("Position ist nicht vom Typ {0}.", typBezeichnung)); }

			List<BestellungenInfo> infos;
			// A list already kept on the cache entry is reused, so quantities used earlier in this
			// instance stay used.
			if(lagerInfo != null && lagerInfo.Tag != null) {
				infos = (List<BestellungenInfo>)lagerInfo.Tag;
			} else {
				// Forward: no lower date bound. Backward: the order's WunschEnde, or else the
				// delivery date of the order behind it.
				infos = Lagerverwaltung.GetBestellungenInfos(av.ID, matZuordnung.Bezeichnung, lagerbereich.Lager.ID, vorwärts ? DateTime.MinValue : FlsArbeitsgang.Parent.WunschEnde ?? FlsArbeitsgang.Parent.Parent.Liefertermin.Value);
				if(lagerInfo != null) { lagerInfo.Tag = infos; }
			}

			if(FlsArbeitsgang.Parent.Materialplanungstyp == Materialplanungstyp.BestellungenBestätigt) {
				// Filters a copy, so unconfirmed orders stay in the list kept on the cache entry
				// for orders that use the plain Bestellungen type.
				infos = new List<BestellungenInfo>(infos);
				for(int i = infos.Count - 1; i >= 0; i--) {
					if(infos[i].DateBestätigt == default(DateTime)) {
						infos.RemoveAt(i);
					}
				}
			}

			var infoListeVorher = new List<BestellungenInfo>(); // termintreue oder nicht zu spät
			var infoListeNachher = new List<BestellungenInfo>(); // noch aussortieren (Liefertermin im Nachhinein)
			foreach(var info in infos) {
				// Example: date the 10th; orders due the 8th and the 12th go to the before and
				// after lists.
				if(info.DateLieferOderBestätigt <= möglStartOrEnd) {
					infoListeVorher.Add(info);
				} else {
					infoListeNachher.Add(info);
				}
			}

			//Zuerst die wichtigen Bestellungen
			for(int i = infoListeVorher.Count - 1; i >= 0 && nochBenötigtVKE > decimal.Zero; i--) {
				var info = infoListeVorher[i];
				// Example: remaining 50 and need 30 use 30, leaving 20 on the order and a need of
				// 0.
				var verbrauch = Math.Min(info.WarenrestVKE, nochBenötigtVKE);

				nochBenötigtVKE -= verbrauch;
				info.WarenrestVKE -= verbrauch;

				//Hinweis für nicht bestätigte Termine
				if(info.DateBestätigt == default(DateTime)) {
					FlsTools.ProtokollAddMeldung(ref Protokoll, FlsArbeitsgang.Parent.Parent, fapMatOderBg.PositionsNummer, Sprachtools.Translate("Liefertermin für BE/{0} ist nicht bestätigt. Angenommener Liefertermin: {1}", info.Belegnummer, info.DateLieferdatum));
				}
			}

			//Auch Bestellungen außerhalb des Zeitraumes berücksichtigen wenn es sonst nichts gibt
			for(int i = 0; i < infoListeNachher.Count && nochBenötigtVKE > decimal.Zero && vorwärts; i++) {
				var info = infoListeNachher[i];
				var verbrauch = Math.Min(info.WarenrestVKE, nochBenötigtVKE);

				nochBenötigtVKE -= verbrauch;
				info.WarenrestVKE -= verbrauch;

				//Hinweis für nicht bestätigte Termine
				if(info.DateBestätigt == default(DateTime)) {
					FlsTools.ProtokollAddMeldung(ref Protokoll, FlsArbeitsgang.Parent.Parent, fapMatOderBg.PositionsNummer, Sprachtools.Translate("Liefertermin für BE/{0} ist nicht bestätigt. Angenommener Liefertermin: {1}", info.Belegnummer, info.DateLieferdatum));
				}

				//rausfinden wie lange es dauert diese Bestellung zu verbrauchen
				//ist natürlich der zeitlich späteste termin
				if(info.DateLieferOderBestätigt > möglStartOrEnd) {
					// Example: using an order due the 12th when the date is the 10th moves the
					// start to the 12th.
					möglStartOrEnd = info.DateLieferOderBestätigt;
				}
			}

			//Leere Bestellungen aus Liste raus holen
			infos = (List<BestellungenInfo>)lagerInfo?.Tag ?? infos;
			for(int i = infos.Count - 1; i >= 0; i--) {
				if(infos[i].WarenrestVKE <= decimal.Zero) {
					infos.RemoveAt(i);
				}
			}
		}
		/// <summary>
		/// Format for the rest of a purchased material or assembly: {0} quantity with unit, {1}
		/// date, {2} lead time. The "no orders found" wording is used only when orders were
		/// searched.
		/// </summary>
		private string string_vlzVerwenden(FlsAuftrag FlsAuftrag) {
			if(FlsAuftrag.Materialplanungstyp == Materialplanungstyp.Bestellungen || FlsAuftrag.Materialplanungstyp == Materialplanungstyp.BestellungenBestätigt) {// keine Bestellung vorhanden, also angenommene Lieferzeit
				return Sprachtools.Translate("{0} benötigt bis {1}. Keine Bestellungen gefunden, angenommene Lieferzeit: {2}");
			}

			return Sprachtools.Translate("{0} benötigt bis {1}. Angenommene Lieferzeit: {2}");
		}
		/// <summary>
		/// Format for customer-supplied rests; the "no customer-supplied lines found" wording is
		/// used whenever material planning is not Aus.
		/// </summary>
		private string string_vlzKBSverwenden(FlsAuftrag FlsAuftrag) {
			if(FlsAuftrag.Materialplanungstyp != Materialplanungstyp.Aus) { // keine Bestellung vorhanden, also angenommene Lieferzeit
				return Sprachtools.Translate("{0} benötigt bis {1}. Keine Kundenbeistellungen gefunden, angenommene Lieferzeit: {2}");
			}

			return Sprachtools.Translate("{0} benötigt bis {1}. Angenommene Lieferzeit: {2}");
		}

		/// <summary>
		/// Returns the target run count of the first sub-position of the main position with this
		/// technology position ID. Any exception during the search is swallowed and, like a missing
		/// match, ends in an ApplicationException, which the fixed-booking phase reports only as a
		/// warning.
		/// </summary>
		public static decimal MengeBestimmen(int techPosID, Fertigungsauftrag fa) {
			try {
				foreach(FertigungsauftragPosition AgPosition in fa.HauptPosition.UnterPositionen) { if(AgPosition.TechPosID == techPosID) { return AgPosition.SollAgDurchläufe; } }
			} catch { }
			throw new ApplicationException(Sprachtools.Translate("Der Fertigungsauftrag ist inkonsistent! Es wird empfohlen den Fertigungsauftrag zu löschen und anschliessend neu anzulegen!"));
		}
	}
}

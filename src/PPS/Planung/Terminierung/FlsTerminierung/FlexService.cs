/*
 * Rebuilds a history planning board from recorded work and reschedules the productive board. When
 * that board was available, it then writes the planned dates back to production orders and
 * refreshes their disposition. Run fixes the order: reset the settings' cache flag, rebuild the
 * history, reschedule the productive board, then write back and update disposition. The stages
 * share the dbConn field for SQL and the FlexCache that holds the productive board. A failure on a
 * single booking, work step or order is reported through VerweisManager.SendException and skipped,
 * while a failure of a whole stage is rethrown wrapped in a message naming that stage.
 */
using DatabaseLibrary;
using DatabaseLibrary.Tools;
using Daten;
using PPS.Einrichtung;
using PPS.Fertigungsaufträge.Enum;
using PPS.Planung.Terminierung.Einplanung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using System;
using System.Linq;
using WindowsControlLibrary.Benutzerverwaltung;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.SpecialControls.Einheiten;
using Zephir.Security;
using Zephir.Security.Basis;

namespace PPS.Planung.Terminierung.FlsTerminierung
{
	public class FlexService
	{
		DbConnection dbConn;

		public FlexService(DbConnection dbConn)
		{
			// Construction fails with a translated message when the flexible production control
			// licence count is zero, so no instance exists without that licence.
			if (Lizenzen.GetLicenseCount(LizenzTyp.FlexibelleFertigungsSteuerung) == 0)
				throw new Exception(Sprachtools.Translate("Sie haben keine Lizenz für '{0}' erworben.", FeatureNames.GetFriendlyName(LizenzTyp.FlexibelleFertigungsSteuerung)));

			this.dbConn = dbConn;
		}

		public void Run()
		{
			using( Measure.UsingSpan("FlexService.Run") )
			{
				var flsEinstellungen = FlsEinstellungen.Get(User.Current, true);

				// The flag is cleared and saved before any refresh runs, so it stays cleared even
				// if a later stage throws.
				if( flsEinstellungen.CacheAktualisieren )
				{
					flsEinstellungen.CacheAktualisieren = false;
					flsEinstellungen.Save();
				}

				// The history is rebuilt first; if it throws, the exception leaves Run and the
				// productive board is not rescheduled.
				RefreshHistorie();

				// The result is false only when the FlexCache could not be obtained; write-back
				// and disposition then run only after a successful reschedule and save.
				if( RefreshProduktivplantafel() )
				{
					Rückschreiben();
					UpdateDisposition();
				}
			}
		}

		private void RefreshHistorie()
		{
			VerweisManager.SendMessage("RefreshHistorie");

			try
			{
				var fls = new FlsHistorie();
				// The history board enters edit mode before its ID is read; the finally block
				// further down leaves edit mode again.
				fls.FlsPlantafelHistorie.QueryEditmode();

				int produktivPtID = FlsPlantafel.GetPlantafelID(PlantafelTyp.PlanungProduktiv);
				int historiePtID = fls.FlsPlantafelHistorie.ID;

				var now = DbConnection.Current.GetDateTime();
				// The window starts at midnight, counted back by the configured number of days.
				// For example, with 7 days and now at 14:30 on day D, historieStart is 00:00 on
				// day D−7.
				var historieStart = now.Date.AddDays(-PPSEinrichtung.GetEinrichtung().FlsHistorieAnzahlTage);

				try
				{
					using( var trans = DatabaseLibrary.Transaction.Wrap(DbConnection.Current) )
					{
						try
						{
							// Removes every order currently on the history board so the board can
							// be refilled from scratch.
							dbConn.nonquery($@"
								DELETE FROM flsauftrag
								WHERE FlsPlantafelID = {historiePtID}");

							// Restamps the history board as type Historie, with the current user
							// as creator and editor and now as both timestamps.
							dbConn.nonquery($@"
								UPDATE flsplantafel ptHistorie SET
								ptHistorie.ePlantafelTyp = {PlantafelTyp.Historie.ID},
								ptHistorie.ErstellerUserID = {User.Current.ID},
								ptHistorie.BearbeiterUserID = {User.Current.ID},
								ptHistorie.dtErstellung = {DbTools.DateTimeToDBValueApostr(now)},
								ptHistorie.dtBearbeitung = {DbTools.DateTimeToDBValueApostr(now)}
								WHERE ptHistorie.FlsPlantafelID = {historiePtID}");

							// Inserts each production order once, thanks to DISTINCT and UNION,
							// with PlanungModus None. An order qualifies if it is on the
							// productive board, or has activity since historieStart: time records
							// (an open record counts as ending now), status entries, or
							// subcontracting whose due date (dateFaellig2, else dateLieferfrist)
							// is in range.
							dbConn.nonquery($@"
								INSERT INTO flsauftrag (FlsPlantafelID, FaID, ePlanungModus)
								SELECT DISTINCT {historiePtID}, AuftragID, {PlanungModus.None.ID}
								FROM
								(" + // alle Fertigungsaufträge, die zum Produktiv-FLS gehören
								$@"
								SELECT FaID as AuftragID
								FROM flsauftrag faProduktiv
								WHERE faProduktiv.FlsPlantafelID = {produktivPtID}
								UNION" +

								// alle Fertigungsaufträge mit Zeiterfassungen, Arbeitsgangstati oder Fremdleistungen seit dem Startdatum der Historie
								$@"
								SELECT AuftragID
								FROM laufendezeiterfassung zef
								JOIN fertigungsauftragsposition fap ON fap.PositionID = zef.FapAgID
								WHERE IFNULL(zef.dtEnde, {DbTools.DateTimeToDBValueApostr(now)}) >= {DbTools.DateTimeToDBValueApostr(historieStart)}
								UNION
								SELECT AuftragID
								FROM arbeitsgangstatus agst
								JOIN fertigungsauftragsposition fap ON fap.PositionID = agst.PositionID
								WHERE agst.dateEintrag >= {DbTools.DateTimeToDBValueApostr(historieStart)}
								UNION
								SELECT AuftragID
								FROM fremdleistung fl
								JOIN fertigungsauftragsposition fap ON fap.PositionID = fl.FapID
								JOIN bestellungartikelpositionen bap ON bap.BestellungArtikelPositionenID = fl.BapID
								WHERE IFNULL(bap.dateFaellig2, bap.dateLieferfrist) >= {DbTools.DateTimeToDBValueApostr(historieStart)}

							) x"
							);

							// Creates bookings for every history order from three sources, with no
							// date filter here. Time records keep Rüsten and map any other step to
							// Durchlauf, with an open end filled with now. Status entries of four
							// kinds get no start and end at their entry date: ZeiterfassungTS
							// becomes Rüsten/BdeZeit, ZeiterfassungTP becomes Durchlauf/BdeZeit,
							// and the rest become Durchlauf/BdeMenge with quantities in the netto
							// columns. Reserved purchase orders become Fremdleistung bookings that
							// run from order creation to the due date.
							dbConn.nonquery($@"
								INSERT INTO flsbelegung (FlsAuftragID, OriginID, FapAgID, TechPosID, eArbeitsschritt, eBelegungQuelle, dtBruttoStart, dtBruttoEnde, fpNettoWert, fpNettoWertWE)" + // INSERT INTO flsbelegung
								// LfdZeiterfassungen, die agLinks belegen
								$@"
								SELECT atHistorie.FlsAuftragID, zef.LaufendeZeiterfassungID, fap.PositionID, fap.TechPosID, CASE WHEN zef.eArbeitsschritt = {Arbeitsschritt.Rüsten.ID} THEN {Arbeitsschritt.Rüsten.ID} ELSE {Arbeitsschritt.Durchlauf.ID} END, {BelegungQuelle.LfdZeiterfassung.ID}, zef.dtStart, IFNULL(zef.dtEnde, {DbTools.DateTimeToDBValueApostr(now)}), NULL, NULL
								FROM laufendezeiterfassung zef
								JOIN fertigungsauftragsposition fap ON fap.PositionID = zef.FapAgID
								JOIN flsauftrag atHistorie ON atHistorie.FaID = fap.AuftragID AND atHistorie.FlsPlantafelID = {historiePtID}
								UNION" +
								// ArbeitsgangStati, die agLinks belegen
								$@"
								SELECT atHistorie.FlsAuftragID, agst.ArbeitsgangstatusID, fap.PositionID, fap.TechPosID, CASE WHEN agst.eStatus = {BdeHistorieArt.ZeiterfassungTS.ID} THEN {Arbeitsschritt.Rüsten.ID} ELSE {Arbeitsschritt.Durchlauf.ID} END, CASE agst.eStatus WHEN {BdeHistorieArt.ZeiterfassungTS.ID} THEN {BelegungQuelle.BdeZeit.ID} WHEN {BdeHistorieArt.ZeiterfassungTP.ID} THEN {BelegungQuelle.BdeZeit.ID} ELSE {BelegungQuelle.BdeMenge.ID} END, NULL, agst.dateEintrag, agst.Positionen, agst.PositionenWE
								FROM arbeitsgangstatus agst
								JOIN fertigungsauftragsposition fap ON fap.PositionID = agst.PositionID
								JOIN flsauftrag atHistorie ON atHistorie.FaID = fap.AuftragID AND atHistorie.FlsPlantafelID = {historiePtID}
								WHERE agst.eStatus IN ({BdeHistorieArt.ZeiterfassungTS.ID}, {BdeHistorieArt.Mengenerfassung.ID}, {BdeHistorieArt.ZeiterfassungTP.ID}, {BdeHistorieArt.Mehrarbeit.ID})
								UNION" +

								// Fremdleistung, die eine Position im FLS belegt
								$@"
								SELECT atHistorie.FlsAuftragID, NULL, fap.PositionID, fap.TechPosID, {Arbeitsschritt.Fremdleistung.ID}, {BelegungQuelle.Einkauf.ID}, b.dateErstellung, IFNULL(bap.dateFaellig2, bap.dateLieferfrist), NULL, NULL
								FROM fremdleistung fl
								JOIN fertigungsauftragsposition fap ON fap.PositionID = fl.FapID
								JOIN flsauftrag atHistorie ON atHistorie.FaID = fap.AuftragID AND atHistorie.FlsPlantafelID = {historiePtID}
								JOIN bestellungartikelpositionen bap ON bap.BestellungArtikelPositionenID = fl.BapID
								JOIN einkaufbeleg b ON b.BelegID = bap.BestellungID
								WHERE BelegTyp = {(int)BelegTyp.Bestellung} AND (BelegTyp&{(int)BelegTyp.Reserviert}) != 0"
							);

							// Links bookings to the resource headers of their machine or worker.
							// For a time record, the original step decides: the machine counts
							// only for Rüsten or DurchlaufMaschine, and the worker only for Rüsten
							// or DurchlaufArbeitskraft. A status entry links whichever of the two
							// has a resource header.
							dbConn.nonquery($@"
								INSERT INTO flszuordnung (FlsBelegungID, ReserviertRessourcenheaderID)" +

								// LfdZeiterfassungen, die in agLinks und agRechts Ressourcen reservieren lassen
								$@"
								SELECT blHistorie.FlsBelegungID, ms.RessourcenHeaderID
								FROM laufendezeiterfassung zef
								JOIN fertigungsauftragsposition fap ON fap.PositionID = zef.FapAgID
								JOIN maschine ms ON ms.MaschinenID = zef.MaschineID

								JOIN flsbelegung blHistorie ON blHistorie.OriginID = zef.LaufendeZeiterfassungID AND blHistorie.eBelegungQuelle = {BelegungQuelle.LfdZeiterfassung.ID}
								JOIN flsauftrag atHistorie ON atHistorie.FlsAuftragID = blHistorie.FlsAuftragID AND atHistorie.FaID = fap.AuftragID AND atHistorie.FlsPlantafelID = {historiePtID}
								WHERE ms.RessourcenHeaderID IS NOT NULL AND (zef.eArbeitsschritt = {Arbeitsschritt.Rüsten.ID} OR zef.eArbeitsschritt = {Arbeitsschritt.DurchlaufMaschine.ID})
								UNION" +
								$@"
								SELECT blHistorie.FlsBelegungID, ak.RessourcenHeaderID
								FROM laufendezeiterfassung zef
								JOIN fertigungsauftragsposition fap ON fap.PositionID = zef.FapAgID
								JOIN arbeitskraft ak ON ak.ArbeitskraftID = zef.ArbeitskraftID

								JOIN flsbelegung blHistorie ON blHistorie.OriginID = zef.LaufendeZeiterfassungID AND blHistorie.eBelegungQuelle = {BelegungQuelle.LfdZeiterfassung.ID}
								JOIN flsauftrag atHistorie ON atHistorie.FlsAuftragID = blHistorie.FlsAuftragID AND atHistorie.FaID = fap.AuftragID AND atHistorie.FlsPlantafelID = {historiePtID}
								WHERE ak.RessourcenHeaderID IS NOT NULL AND (zef.eArbeitsschritt = {Arbeitsschritt.Rüsten.ID} OR zef.eArbeitsschritt = {Arbeitsschritt.DurchlaufArbeitskraft.ID})
								UNION" +

								// ArbeitsgangStati, die in agLinks und agRechts Ressourcen reservieren lassen
								$@"
								SELECT blHistorie.FlsBelegungID, ms.RessourcenHeaderID
								FROM arbeitsgangstatus agst
								JOIN fertigungsauftragsposition fap ON fap.PositionID = agst.PositionID
								JOIN maschine ms ON ms.MaschinenID = agst.MaschinenID

								JOIN flsbelegung blHistorie ON blHistorie.OriginID = agst.ArbeitsgangstatusID AND blHistorie.eBelegungQuelle IN ({BelegungQuelle.BdeMenge.ID}, {BelegungQuelle.BdeZeit.ID})
								JOIN flsauftrag atHistorie ON atHistorie.FlsAuftragID = blHistorie.FlsAuftragID AND atHistorie.FaID = fap.AuftragID AND atHistorie.FlsPlantafelID = {historiePtID}
								WHERE ms.RessourcenHeaderID IS NOT NULL AND agst.eStatus IN ({BdeHistorieArt.ZeiterfassungTS.ID}, {BdeHistorieArt.Mengenerfassung.ID}, {BdeHistorieArt.ZeiterfassungTP.ID}, {BdeHistorieArt.Mehrarbeit.ID})
								UNION" +
								$@"
								SELECT blHistorie.FlsBelegungID, ak.RessourcenHeaderID
								FROM arbeitsgangstatus agst
								JOIN fertigungsauftragsposition fap ON fap.PositionID = agst.PositionID
								JOIN arbeitskraft ak ON ak.ArbeitskraftID = agst.ArbeitskraftID

								JOIN flsbelegung blHistorie ON blHistorie.OriginID = agst.ArbeitsgangstatusID AND blHistorie.eBelegungQuelle IN ({BelegungQuelle.BdeMenge.ID}, {BelegungQuelle.BdeZeit.ID})
								JOIN flsauftrag atHistorie ON atHistorie.FlsAuftragID = blHistorie.FlsAuftragID AND atHistorie.FaID = fap.AuftragID AND atHistorie.FlsPlantafelID = {historiePtID}
								WHERE ak.RessourcenHeaderID IS NOT NULL AND agst.eStatus IN ({BdeHistorieArt.ZeiterfassungTS.ID}, {BdeHistorieArt.Mengenerfassung.ID}, {BdeHistorieArt.ZeiterfassungTP.ID}, {BdeHistorieArt.Mehrarbeit.ID})"
							);

							// Drops every history booking that ended up with no resource link,
							// except purchasing bookings; a record whose machine and worker both
							// lack a resource header therefore vanishes here.
							dbConn.nonquery(
							$@"
								DELETE flsbelegung
								FROM flsbelegung
								JOIN flsauftrag at ON at.FlsAuftragID = flsbelegung.FlsAuftragID
								LEFT JOIN flszuordnung zo ON zo.FlsBelegungID = flsbelegung.FlsBelegungID
								WHERE flsbelegung.eBelegungQuelle != {BelegungQuelle.Einkauf.ID} AND zo.FlsZuordnungID IS NULL AND at.FlsPlantafelID = {historiePtID}");

							// Loads the board's object model from the rows just written, so it
							// must come after all the SQL above.
							fls.Init(false);

							foreach( var fa in fls.FlsPlantafelHistorie.FlsFaDimension.Elemente )
							{
								foreach( var ag in fa.FlsAuftrag.FlsFapAgList.Values )
								{
									if( ag.FlsBelegungList.Count == 0 )
										continue;

									// minStart collects the earliest start of the Durchlauf
									// bookings handled so far, and maxEnde the latest end of any
									// booking; setup ends are capped by minStart, and the
									// remaining-work booking starts at maxEnde.
									DateTime? minStart = null;
									DateTime? maxEnde = null;

									// Ordering by a bool puts false first, so every non-setup
									// booking is handled before Rüsten and minStart is known when
									// setup bookings are capped.
									foreach( var b in ag.FlsBelegungList.OrderBy(w => w.Arbeitsschritt == Arbeitsschritt.Rüsten) )
									{
										try
										{
											// An end before the start is clamped to the start, so
											// durations below never turn negative.
											if( b.BruttoEnde.HasValue && b.BruttoStart.HasValue && b.BruttoEnde < b.BruttoStart )
											{
												b.BruttoEnde = b.BruttoStart;
											}

											// Durchlauf keeps its own end, while other steps end
											// at the earlier of minStart and their own end. For
											// example, a setup ending at 10:00 with the first
											// Durchlauf starting at 09:30 is moved back to end at
											// 09:30.
											DateTime ende = (b.Arbeitsschritt == Arbeitsschritt.Durchlauf)
												? b.BruttoEnde!.Value
												: Util.Min(minStart, b.BruttoEnde!.Value)!.Value;

											// BdeZeit bookings come from status entries with no
											// start, so the start is derived by scheduling
											// NettoMinuten backwards from ende through the
											// resource calendars.
											if( b.BelegungQuelle == BelegungQuelle.BdeZeit )
											{
												b.SetModified();

												if( b.NettoMinuten < 0 )
													b.NettoMinuten = 0;

												var pl = new Einplaner(fls);
												pl.RückwärtsSetzen(b, ende, out var _, out var fehler, false, false);

												// When backward scheduling reports an error, plain
												// clock arithmetic is used instead, with null
												// minutes taken as 0. For example, ende 12:00 and 90
												// minutes give a start of 10:30.
												if( fehler )
												{
													b.NettoMinuten = b.NettoMinuten.GetValueOrDefault();
													b.BruttoStart = ende.AddMinutes(-b.NettoMinuten.Value);
													b.BruttoEnde = ende;
												}

												if( b.Arbeitsschritt == Arbeitsschritt.Durchlauf )
												{
													maxEnde = Util.Max(maxEnde, b.BruttoEnde);
												}
											}
											else if( b.BelegungQuelle == BelegungQuelle.BdeMenge )
											{
												b.SetModified();

												// Planned minutes are the reported share of the
												// planned total quantity times the planned time:
												// setup time for Rüsten, otherwise the larger of
												// worker and machine time, converted to minutes. For
												// example, 50 of 200 pieces with 8 h machine time
												// and 6 h worker time gives 0.25 × 480 = 120
												// minutes.
												int sollMinuten = (int)((b.NettoWert / ag.FapAg.SollGesamtmenge)!.Wert * (b.Arbeitsschritt == Arbeitsschritt.Rüsten
													? ag.FapAg.SollzeitTS
													: (ag.FapAg.SollzeitTWP > ag.FapAg.SollzeitTMP) ? ag.FapAg.SollzeitTWP : ag.FapAg.SollzeitTMP)!).Convert(EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten)).Wert;

												var pl = new Einplaner(fls);

												// A null result from Rückwärts is taken as success
												// and its calendar-based start is used; otherwise
												// the start is ende minus the planned minutes.
												if( pl.Rückwärts(new Einplaner.Ressourcen(b), ref ende, sollMinuten, out var startDate, out var _, false) == null )
												{
													b.BruttoStart = startDate;
													b.BruttoEnde = ende;
												}
												else
												{
													b.BruttoStart = ende.AddMinutes(-sollMinuten);
													b.BruttoEnde = ende;
												}

												if( b.Arbeitsschritt == Arbeitsschritt.Durchlauf )
												{
													maxEnde = Util.Max(maxEnde, b.BruttoEnde);
												}
											}
											else
											{
												b.SetModified();
												// Time-record and purchasing bookings keep their
												// recorded span, and net minutes are its length; for
												// example, 08:00 to 09:45 gives 105. The result is
												// null if either end is missing.
												b.NettoMinuten = (int?)((b.BruttoEnde - b.BruttoStart)?.TotalMinutes);

												if( b.Arbeitsschritt == Arbeitsschritt.Durchlauf )
												{
													maxEnde = Util.Max(maxEnde, b.BruttoEnde);
												}
											}

											// After each booking, a Durchlauf can lower minStart
											// and any other step raises maxEnde; Durchlauf ends
											// were already folded into maxEnde in the branches
											// above.
											if( b.Arbeitsschritt == Arbeitsschritt.Durchlauf )
											{
												minStart = Util.Min(minStart, b.BruttoStart);
											}
											else
											{
												maxEnde = Util.Max(maxEnde, b.BruttoEnde);
											}
										}
										catch( Exception ex )
										{
											// A failing booking is reported and the remaining
											// bookings of the step are still processed.
											VerweisManager.SendException(ex, hinweis: $"Vervollständigung von {b}");
										}
									}

									// Belegung für aktiven TechPosGraph anlegen, wenn noch nicht fertig...
									try
									{
										// The list is non-empty here because empty steps were
										// skipped above. The first booking in the list's own
										// order, not the sorted order, decides whether this is own
										// work.
										if( ag.FlsBelegungList.First().Arbeitsschritt.IsEigenleistung )
										{
											// A step counts as finished if either the order or the
											// step is closed. Progress is clamped to the range 0
											// to 100.
											bool fertig = fa.FaStatus == FertigungsauftragStatus.Abgeschlossen || ag.FapAgStatus == FapStatus.Abgeschlossen;
											decimal fortschritt = Math.Min(100, Math.Max(0, ag.FapAg.FortschrittStatus));

											var besGesamtList = ag.FlsBelegungList
												.Where(w => w.Arbeitsschritt == Arbeitsschritt.Durchlauf)
												.ToList();

											if( besGesamtList.Count == 0 )
											{
												// Wenn es keinen Durchlauf gibt, nehmen wir Rüsten als Vorlage für Gesamt
												besGesamtList = ag.FlsBelegungList
													.Where(w => w.Arbeitsschritt == Arbeitsschritt.Rüsten)
													.ToList();
											}

											// A remaining-work booking is created only when a
											// template booking exists, the step is not finished
											// and progress is below 100.
											if( besGesamtList.Count > 0 && !fertig && fortschritt < 100 )
											{
												WertEinheit sollzeit = WertEinheit.Max(ag.FapAg.SollzeitTWP, ag.FapAg.SollzeitTMP)!;

												var bel = new FlsBelegung(fa.FlsAuftrag, ag.FapAgID, ag.TechPosID, ag.FlsArbeitsgang.AgNummer);
												bel.SetVonVorlage(besGesamtList[0], false, true);
												bel.Arbeitsschritt = Arbeitsschritt.Durchlauf;
												bel.BelegungQuelle = BelegungQuelle.Aktiv;
												// Remaining time is the unfinished share of the
												// planned time; for example, 40 % progress on 10 h
												// leaves 6 h.
												bel.NettoWert = (1M - (fortschritt / 100)) * sollzeit;
												bel.UnterauftragFaID = null;

												// One link is added per distinct reserved resource
												// of the template bookings, skipping null resources.
												foreach( var res in besGesamtList.SelectMany(s => s.FlsZuordnungList).Select(s => s.RessourceReserviert).Where(w => w != null).Distinct() )
												{
													var zuo = new FlsZuordnung(bel);
													zuo.SetMinimal();
													zuo.RessourceReserviert = res;

													// When planned time is zero, Belegungsgrad is left
													// unset instead of dividing by zero. Otherwise it is
													// the machine or worker share of the planned time;
													// for example, 6 h machine time of 8 h gives 0.75
													// for a machine.
													if( sollzeit.Wert > 0 )
													{
														if( res.WrappedElement?.FapTyp == FapTyp.Maschine )
															zuo.Belegungsgrad = (ag.FapAg.SollzeitTMP / sollzeit)?.Wert ?? 0;
														else
															zuo.Belegungsgrad = (ag.FapAg.SollzeitTWP / sollzeit)?.Wert ?? 0;
													}
												}

												var pl = new Einplaner(fls);
												// The booking is scheduled forwards from the latest
												// end reached by the step's recorded bookings.
												pl.VorwärtsSetzen(bel, maxEnde!.Value, out var _, out var _, false, false);
												// The start is then pinned to maxEnde, and the end
												// is pushed out to at least now plus a tenth of the
												// net minutes. For example, at 14:00 with 300
												// minutes the end is no earlier than 14:30.
												bel.BruttoStart = maxEnde!.Value;
												bel.BruttoEnde = Util.Max(bel.BruttoEnde, now.AddMinutes(bel.NettoMinuten!.Value * 0.1));

												pl.CommitNeubelegungen(fls.FlsPlantafelHistorie, bel.BruttoStart, bel.BruttoEnde, false);
											}
										}
									}
									catch( Exception ex )
									{
										// A failure while creating the remaining-work booking is
										// reported, and the next work step is still processed.
										VerweisManager.SendException(ex, hinweis: $"Aktiv für {ag}");
									}
								}
							}

							// Saves the whole board with its children inside the transaction
							// opened above.
							fls.FlsPlantafelHistorie.Save(mitKinder: true, loadEditMode: true);
						}
						catch( Exception )
						{
							// Any failure rolls back all the statements above before rethrowing,
							// and the outer catch wraps the exception with the history message.
							trans.Rollback();
							throw;
						}
					}
				}
				finally
				{
					fls.FlsPlantafelHistorie.LeaveEditmode();
				}

				// After the history is rebuilt its cache is reset, and an existing FlexCache
				// instance is marked invalid; when no instance exists, nothing is invalidated.
				FlexCache.ResetFlsHistorieCache();

				if( FlexCache.HasInstanz )
				{
					FlexCache.SetInvalid(FlexCache.Get(ProgressDialogNone.Instanz, false), true);
				}
			}
			catch( Exception ex )
			{
				throw new Exception("Historie-Aktualisierung fehlgeschlagen. " + ex.Message, ex);
			}
		}

		/// <summary>
		/// Gibt false zurück, wenn die Plantafel nicht verfügbar ist
		/// </summary>
		private bool RefreshProduktivplantafel()
		{
			VerweisManager.SendMessage("RefreshProduktivplantafel");

			// A failure to obtain the cache is treated as the board being unavailable and yields
			// false instead of an exception.
			FlexCache? cache = null;

			try
			{
				cache = FlexCache.Get(ProgressDialogNone.Instanz);
			}
			catch( Exception )
			{ 
				return false;
			}

			try
			{
				VerweisManager.SendMessage("RefreshProduktivplantafel - PlantafelEinplanen");
				// Schedules the whole productive board and saves it with its children. Edit mode
				// is left in the finally block whether or not this succeeds.
				var terminierer = new Terminierer(cache.FlsPlantafelProduktiv, true);
				terminierer.PlantafelEinplanen(false);

				VerweisManager.SendMessage("RefreshProduktivplantafel - Save");
				cache.FlsPlantafelProduktiv.Save(mitKinder: true, loadEditMode: false);
				return true;
			}
			catch( Exception ex )
			{
				throw new Exception("Produktivplantafel-Aktualisierung fehlgeschlagen. " + ex.Message, ex);
			}
			finally
			{
				cache?.FlsPlantafelProduktiv.LeaveEditmode();
			}
		}

		private void Rückschreiben()
		{
			VerweisManager.SendMessage("Rückschreiben");

			try
			{
				var cache = FlexCache.Get(ProgressDialogNone.Instanz, false);

				foreach( var faDim in cache.FlsPlantafelProduktiv.FlsFaDimension.Elemente )
				{
					// Dimension elements without an order are skipped, because their dates have
					// nowhere to go.
					if( faDim.FlsAuftrag == null )
						continue;

					try
					{
						dbConn.EnableExceptions();

						// Writes the planned start and end, the wished start and end, and the
						// delivery date into the order row, with each missing value written as SQL
						// NULL. A failure is reported per order and the loop continues.
						dbConn.nonquery($@"
								UPDATE fertigungsauftrag SET
									dateFaStart = {(!faDim.FaStart.HasValue ? "NULL" : DbTools.DateTimeToDBValueApostr(faDim.FaStart.Value))},
									dateFaEnde = {(!faDim.FaEnde.HasValue ? "NULL" : DbTools.DateTimeToDBValueApostr(faDim.FaEnde.Value))},
									dateWunschStart = {(!faDim.FlsAuftrag.WunschStart.HasValue ? "NULL" : DbTools.DateTimeToDBValueApostr(faDim.FlsAuftrag.WunschStart.Value))},
									dateWunschFertig = {(!faDim.FlsAuftrag.WunschEnde.HasValue ? "NULL" : DbTools.DateTimeToDBValueApostr(faDim.FlsAuftrag.WunschEnde.Value))},
									dtLiefertermin = {(faDim.WrappedElement?.LieferFrist == null ? "NULL" : DbTools.DateTimeToDBValueApostr(faDim.WrappedElement.LieferFrist.Datum))}
								WHERE AuftragID = {faDim.FaID}");
					}
					catch( Exception ex )
					{
						VerweisManager.SendException(ex, hinweis: $"Rückschreiben von FA mit FaID {faDim.FaID}");
					}
				}

				// Clears the planned start and end of every order that is on no productive board
				// and in neither of the two other scheduling position tables.
				dbConn.nonquery($@" UPDATE fertigungsauftrag fa SET dateFaStart = NULL, dateFaEnde = NULL
					WHERE fa.AuftragID NOT IN 
					( 
						SELECT FaID FROM flsauftrag at JOIN flsplantafel pt ON pt.FlsPlantafelID = at.FlsPlantafelID WHERE ePlantafelTyp = {PlantafelTyp.PlanungProduktiv.ID} 
						UNION 
						SELECT auftragID FROM grobterminierungposition 
						UNION 
						SELECT auftragID FROM kwterminierungposition 
					)");
			}
			catch( Exception ex )
			{
				throw new Exception("Rückschreiben fehlgeschlagen. " + ex.Message, ex);
			}
		}

		private void UpdateDisposition()
		{
			VerweisManager.SendMessage("UpdateDisposition");

			try
			{
				var cache = FlexCache.Get(ProgressDialogNone.Instanz, false);
				var status = PPSEinrichtung.GetEinrichtung();

				foreach( var faDim in cache.FlsPlantafelProduktiv.FlsFaDimension.Elemente )
				{
					// Only orders flagged DispositionAktualisieren are updated; an order without a
					// wrapped element is skipped silently by the null-conditional call.
					if( faDim.FlsAuftrag == null || !faDim.FlsAuftrag.DispositionAktualisieren )
						continue;

					try
					{
						faDim.WrappedElement?.DispositionManager.UpdateDisposition();
					}
					catch( Exception ex )
					{
						// A failing order is reported and the remaining orders still get their
						// disposition updated.
						VerweisManager.SendException(ex, hinweis: $"Dispositions-Aktualisierung von FA mit FaID {faDim.FaID}");
					}
				}
			}
			catch( Exception ex )
			{
				throw new Exception("Dispositions-Aktualisierung fehlgeschlagen. " + ex.Message, ex);
			}
		}
	}
}

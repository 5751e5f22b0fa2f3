using DatabaseLibrary;
using DatabaseLibrary.Tools;
using Daten;
using PPS.Fertigungsaufträge;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using PPS.Ressourcen;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using WindowsControlLibrary.Benutzerverwaltung;
using WindowsControlLibrary.Globalization;
using Zephir.Security;
using Zephir.Security.Basis;
using static Daten.VerweisManager;

namespace PPS.Planung.Terminierung.FlsTerminierung {
	/* SingleTon */
	public class FlexCache {
		private static FlexCache instanz = null;
		public static bool HasInstanz => instanz != null;
		private Dictionary<int, FlsPlantafel> flsPlantafelCache = new Dictionary<int, FlsPlantafel>();
		public FlsPlantafel FlsPlantafelProduktiv { get; set; }
		private static FlsHistorie flsHistorieCache;
		public FlsHistorie FlsHistorie => this.FlsPlantafelProduktiv.Parent;
		static FlexCache() {
			using (Measure.UsingSpan("FlexCache.ctorStatic")) {
				User.CurrentUserChanged += (sender, e) => {
					RefreshTimer();
				};
				FlsEinstellungen.Saved += (sender, e) => {
					// Only a save for the current user retunes the timer, since RefreshTimer reads
					// the settings of User.Current.
					if (User.Current.ID == e.User?.ID) {
						RefreshTimer();
					}
				};
			}
		}
		/// <summary>
		/// Loads and schedules the productive board. With newFlsHistorie false, the static
		/// FlsHistorie is reused until ResetFlsHistorieCache clears it.
		/// </summary>
		private FlexCache(bool newFlsHistorie) {
			using (Measure.UsingSpan("FlexCache.Init")) {
				if (newFlsHistorie || flsHistorieCache == null) {
					flsHistorieCache = new FlsHistorie(true);
				}
				this.FlsPlantafelProduktiv = new FlsPlantafel(flsHistorieCache, FlsPlantafel.GetPlantafelID(PlantafelTyp.PlanungProduktiv));
				this.FlsPlantafelProduktiv.Load(true);
				// The instance must only ever wrap a board of type PlanungProduktiv, even if the
				// looked-up ID now points to a board of another type.
				if(this.FlsPlantafelProduktiv.PlantafelTyp != PlantafelTyp.PlanungProduktiv) {
					throw new InvalidOperationException(
						Sprachtools.Translate("Die Plantafel ist vom Typ '{0}' und nicht mehr der Produktivleitstand.", this.FlsPlantafelProduktiv.PlantafelTyp.Bezeichnung));
				}
				Terminierer Terminierer = new Terminierer(this.FlsPlantafelProduktiv);
				Terminierer.PlantafelEinplanen();
			}
			SendMessage("FlexCache Inited; newFlsHistorie:" + newFlsHistorie.ToString());
		}
		/// <summary>
		/// Nur für RefreshInstanzOhneAbhängigkeitenTimer()
		/// </summary>
		/// <param name="FlsPlantafelProduktiv"></param>
		private FlexCache(FlsPlantafel FlsPlantafelProduktiv) {
			this.FlsPlantafelProduktiv = FlsPlantafelProduktiv ?? throw new ArgumentNullException(nameof(FlsPlantafelProduktiv));
		}
		/// <summary>
		/// <br />Verhält sich wie eine Instanz bei Get(), wird aber nicht als Singleton gecached.
		/// </summary>
		/// <param name="ProgressLevel"></param>
		/// <param name="FlsPlantafelID">Die FLS-Plantafel für die der FlexCache erstellt werden soll. Muss Typ 'PlanungVariante' haben.</param>
		/// <param name="Editmode">Wenn 'true' wird Get(,true) ausgeführt.</param>
		/// <returns></returns>
		/// <exception cref="InvalidOperationException"> Die Plantafel hat nicht den Typ 'PlanungVariante'.</exception>
		public FlsPlantafel LoadPlanungsvariante(IProgressDialog ProgressLevel, int FlsPlantafelID, bool Editmode = false) {
			SendMessage("FlexCache LoadPlanungsvariante...");
			using (IProgressIndefinite Progress = ProgressLevel.UseIndefinit(Sprachtools.Translate("Planungsvariante wird geladen"))) {
				using (Measure.UsingSpan("FlexCache.LoadPlanungsvariante", () => "FlsPlantafelID " + FlsPlantafelID)) {
					if (this.flsPlantafelCache.TryGetValue(FlsPlantafelID, out FlsPlantafel FlsPlantafelVariante)) {
						// The entry is removed before anything else, so a cached variant is handed
						// out at most once and a failed load leaves nothing behind in the cache.
						flsPlantafelCache.Remove(FlsPlantafelID);
						// When QueryEditmode returns true, the cached copy is released and
						// dropped, so a fresh board is built below. Otherwise the cached copy is
						// reused.
						if(Editmode && FlsPlantafelVariante.QueryEditmode()) {
							FlsPlantafelVariante.LeaveEditmode();
							FlsPlantafelVariante = null;
						}
					}
					try {
						if (FlsPlantafelVariante == null) {
							Progress.SetText(Sprachtools.Translate("Initialisierung"));
							FlsPlantafelVariante = new FlsPlantafel(this.FlsHistorie, FlsPlantafelID);
							if (Editmode) {
								// Edit mode is requested before Load, and its result is ignored
								// because the board is loaded freshly right after.
								FlsPlantafelVariante.QueryEditmode();
							}
							FlsPlantafelVariante.Load(true);
						}
						if (FlsPlantafelVariante.PlantafelTyp != PlantafelTyp.PlanungVariante) {
							throw new InvalidOperationException(
								Sprachtools.Translate("Die Plantafel ist vom Typ '{0}' und damit keine Planungsvariante.", FlsPlantafelVariante.PlantafelTyp.Bezeichnung));
						}
						Progress.SetText(Sprachtools.Translate("Einplanen"));
						Terminierer Terminierer = new Terminierer(FlsPlantafelVariante);
						Terminierer.PlantafelEinplanen();
					} catch {
						FlsPlantafelVariante?.LeaveEditmode();
						throw;
					}
					return FlsPlantafelVariante;
				}
			}
		}
		/// <summary>
		/// Erstellt eine neue FlsPlantafel mit Benutzerabfragen. Ohne SaveAndCache wird die Plantafel weder gecached noch gespeichert.
		/// </summary>
		/// <param name="ProgressLevel"></param>
		/// <param name="Vorlage"></param>
		/// <param name="VorlageVollständigGeladen">Wenn true, wird der Aufwand sparen die Vorlage mit GetPlantafel() neu zu laden.</param>
		/// <param name="SaveAndCache">Wenn true, wird die Planungsvariante direkt gecached und gespeichert, um CreatePlanungsvarianteMitBenutzerabfrage() immer als Langläufer auszuführen.</param>
		/// <returns>null bei Abbruch</returns>
		public FlsPlantafel CreatePlanungsvarianteMitBenutzerabfrage(IProgressDialog ProgressLevel, FlsPlantafel Vorlage = null, bool VorlageVollständigGeladen = false, bool SaveAndCache = false) {
			FlsPlantafel FlsPlantafelNeu;
			using (IProgressIndefinite Progress = ProgressLevel.UseIndefinit(Sprachtools.Translate("Planungsvariante wird erstellt"))) {
				using (Measure.UsingSpan("FlexCache.CreateMitBenutzerabfrage", () => "Vorlage: " + Vorlage?.ID + ", VorlageVollständigGeladen: " + VorlageVollständigGeladen)) {
					if (Vorlage == null) {
						if (SendMessage(Sprachtools.Translate("Soll eine leere Planungsvariante generiert werden?"), Sprachtools.S_Achtung, MessageType.Question, MessageOptions.NoYesCancel) != MessageOption.Yes) {
							return null;
						}
					} else {
						var resultBasisdaten = SendMessage(Vorlage.PlantafelTyp == PlantafelTyp.PlanungVariante ?
							Sprachtools.Translate("Sollen die Belegungen und Zuordnungen von Planungsvariante '{0}' übernommen werden?", Vorlage.Nummer)
							: Sprachtools.Translate("Sollen die Belegungen und Zuordnungen vom Produktivleitstand übernommen werden?"), Sprachtools.S_Achtung, MessageType.Question, MessageOptions.NoYesCancel);
						if (resultBasisdaten == MessageOption.Cancel) {
							return null;
						} else if (resultBasisdaten == MessageOption.No) {
							// Answering No drops the template, so an empty variant is created just
							// as without a template.
							Vorlage = null;
						}
					}
					Progress.SetText(Sprachtools.Translate("Initialisierung"));
					FlsPlantafelNeu = new FlsPlantafel(this.FlsHistorie);
					if (Vorlage != null) {
						if (!VorlageVollständigGeladen) {
							// A template not known to be fully loaded is fetched again through
							// GetPlantafel, so SetVonVorlage always gets a complete board.
							Vorlage = FlexCache.GetPlantafel(ProgressLevel, Vorlage.ID, out _);
						}
						FlsPlantafelNeu.SetVonVorlage(Vorlage, vollständigGeladen: true);
					}
					// The number is one above the highest existing FlsPlantafelID, e.g. a maximum
					// of 41 gives "42".
					FlsPlantafelNeu.Nummer = (Convert.ToInt32(DbConnection.Current.getScalar("SELECT MAX(FlsPlantafelID) FROM flsplantafel")) + 1).ToString();

					// Without SaveAndCache the board stays unsaved and belongs to the caller. With
					// it, the board is saved, its edit claim released and it is kept for the next
					// LoadPlanungsvariante of its ID.
					if (SaveAndCache) {
						Progress.SetText(Sprachtools.Translate("Speichern"));
						FlsPlantafelNeu.Save();
						FlsPlantafelNeu.LeaveEditmode();
						// Dictionary.Add throws if this ID is already cached.
						this.flsPlantafelCache.Add(FlsPlantafelNeu.ID, FlsPlantafelNeu);
					}
				}
				return FlsPlantafelNeu;
			}
		}
		/// <summary>
		/// Zum benutzen der einzigen Instanz.<br />
		/// Erzeugt - falls erforderlich - eine neue Instanz und initialisiert diese durch Laden und terminieren der Vq.<br />
		/// Wenn ein Timer im Hintergrund läuft müssen über die Property Editmode wieder Lesezugriffe genutzt werden können.
		/// </summary>
		/// <param name="ProgressLevel"></param>
		/// <param name="Editmode">Setzt ggf. den Editmode und boxt gegebenenfalls aus RefreshInstanzOhneAbhängigkeitenTimer</param>
		/// <returns></returns>
		public static FlexCache Get(IProgressDialog ProgressLevel, bool Editmode = false) {
			using (IProgressIndefinite Progress = ProgressLevel.UseIndefinit(Sprachtools.Translate("Plantafel wird geladen"))) {
				using (Measure.UsingSpan("FlexCache.Get", () => "Editmode: " + Editmode)) {
					// The instance is read once into a local, so a concurrent SetInvalid cannot
					// null it in the middle of this call.
					FlexCache InstanzTemp = FlexCache.instanz;
					if (InstanzTemp == null) {
						// Im Normalfall füllt einer der ersten ClientRead in der Startup Aufrufe die Instanz.
						// Aber wenn ein anderer Client die DB wipet funktioniert GetDefaultPath() nicht mehr und Startup kann nicht aufgerufen werden.
						// Deswegen wird die Instanz im Getter Singleton gefüllt.
						VerweisManager.Instanz.RunWithSemaphore(semaphoreInitInstanz, () => {
							// This re-reads the instance inside the semaphore because another
							// caller or the timer may have created it while this thread waited.
							InstanzTemp = FlexCache.instanz;
							if (InstanzTemp == null) {
								InstanzTemp = new FlexCache(false);
								FlexCache.instanz = InstanzTemp;
							}
						}, Sprachtools.Translate("Leitstand wird geladen"));
					}
					if (Editmode) {
						Progress.SetText(Sprachtools.Translate("Editiermodus aktivieren"));
						// A second edit request from the same user is refused rather than nested.
						if (InstanzTemp.FlsPlantafelProduktiv.Editiermodus) {
							throw new ApplicationException(Sprachtools.Translate("Der Produktivleitstand wird bereits von diesem Benutzer bearbeitet."));
						} else if (InstanzTemp.FlsPlantafelProduktiv.QueryEditmode()) {
							// Falls der Editiermodus aufgegeben werden muss den Timer und somit RefreshInstanzOhneAbhängigkeitenTimer() wieder starten
							InstanzTemp.FlsPlantafelProduktiv.LeaveEditmode();
							FlexCache.SetInvalid(InstanzTemp, RefreshTimer: false);
							return Get(ProgressLevel, Editmode);
						}
					}
					return InstanzTemp;
				}
			}
		}
		/// <summary>
		/// Erzeugt - falls erforderlich - eine neue Instanz des FlexCaches und lädt Vq und Blöcke.<br />
		/// Hinweis: Die Instanz des FlexCaches wird dabei editierbar geöffnet, was des Leitstandstimer für diese Prozedur deaktiviert.<br />
		/// Die FlexCache-Instanz muss nach Abschluss von Aufrufern via<br />
		/// <br />SetInvalid(FlsPlantafelProduktiv) und
		/// <br />LeaveEditmode()<br />
		/// ungültig gemacht/freigegeben werden.
		///</summary>
		/// <param name="ProgressLevel"></param>
		/// <param name="FlsPlantafelID">Welche Plantafel zurückgegeben werden soll. Wenn es die Produktivplantafel ist wird Get() verwendet.</param>
		/// <param name="FlexCache">Ausgabe des FlexCaches für die Plantafel</param>
		/// <param name="Editmode">Ob der Aufrufer die Plantafel bearbeiten will.<br />Wird auch auf die Instanz angewendet falls die Instanz bearbeitet wurde, aber das PlantafelObjekt im Singleton nur gelesen wird. Dann wird die Plantafel und Instanz neu geholt.</param>
		/// <returns></returns>
		public static FlsPlantafel GetPlantafel(IProgressDialog ProgressLevel, int FlsPlantafelID, out FlexCache FlexCache, bool Editmode = false) {
			using (Measure.UsingSpan("FlexCache.GetPlantafel", () => "FlsPlantafelID: " + FlsPlantafelID + ", Editmode: " + Editmode)) {
				// This first Get runs without edit mode only to learn the productive ID; any other
				// ID is loaded as a variant on that instance.
				FlexCache = FlexCache.Get(ProgressLevel);
				if (FlexCache.FlsPlantafelProduktiv.ID == FlsPlantafelID) {
					if (Editmode) {
						// Prüfung ob ein anderer Thread die Instanz erstellt hat, die danach im Editiermodus belegt wurde.
						// Er ist eventuell im Get() zwischen dem Abfragen und den SetInvalid().
						FlexCache = FlexCache.Get(ProgressLevel, Editmode);
						// The edit-mode Get may have built a new instance whose productive board
						// has another ID. Its edit claim is released and the lookup restarts,
						// which may then route to LoadPlanungsvariante.
						if (FlexCache.FlsPlantafelProduktiv.ID != FlsPlantafelID) {
							// Dieses Get() hat die Plantafel im Editmode geholt, aber nicht mehr die richtige davon.
							// Hier muss der Editmode freigegeben werden.
							FlexCache.FlsPlantafelProduktiv.LeaveEditmode();
							return GetPlantafel(ProgressLevel, FlsPlantafelID, out FlexCache, Editmode);
						}
					}
					return FlexCache.FlsPlantafelProduktiv;
				} else {
					return FlexCache.LoadPlanungsvariante(ProgressLevel, FlsPlantafelID, Editmode);
				}
			}
		}
		/// <summary>
		/// Setzt die Instanz manuell.
		/// </summary>
		/// <param name="FlsPlantafelProduktiv">Darf nicht null sein!</param>
		public static void Set(FlsPlantafel FlsPlantafelProduktiv) {
			// Replaces the instance without loading, scheduling or taking semaphoreInitInstanz;
			// the constructor throws ArgumentNullException for null.
			FlexCache.instanz = new FlexCache(FlsPlantafelProduktiv);
		}
		/// <summary>
		/// Dient zum Invalidieren der FlexCache. Einzutragen bei allen Prozeduren die die PlantafelVQ und gesamtem FlsAgDB* Disposen um einen Steuerdatenabgleich vorzunehmen.
		/// </summary>
		/// <param name="Instanz">Schützt davor, dass andere Threads ungültig gemacht werden.</param>
		public static void SetInvalid(FlexCache Instanz, bool RefreshTimer = true) {
			// Only the current instance is cleared, so a caller holding an older reference leaves
			// a newer instance in place. RefreshTimer(0) makes the timer fire at once to rebuild.
			if (FlexCache.instanz != null && FlexCache.instanz == Instanz) {
				FlexCache.instanz = null;
				if (RefreshTimer) {
					FlexCache.RefreshTimer(0);
				}
			}
		}
		/// <summary>
		/// Dient zum Invalidieren der FlexCache. Einzutragen bei allen Prozeduren die die PlantafelVQ und gesamtem FlsAgDB* Disposen um einen Steuerdatenabgleich vorzunehmen.
		/// </summary>
		/// <param name="FlsPlantafelProduktiv">Schützt davor, dass andere Threads ungültig gemacht werden.</param>
		public static void SetInvalid(FlsPlantafel FlsPlantafelProduktiv, bool RefreshTimer = true) {
			// This compares by reference, so a board object from an earlier instance clears
			// nothing.
			if (FlexCache.instanz != null && FlexCache.instanz.FlsPlantafelProduktiv == FlsPlantafelProduktiv) {
				SetInvalid(FlexCache.instanz, RefreshTimer);
			}
		}
		/// <summary>
		/// Dient zum nachträglichen Laden der Maske im Detailmodus.
		/// </summary>
		public static void SetInvalidPlantafelElementEinstellungen(FlexCache Instanz) {
			// Only settings that are loaded and modified are set to null; all others are kept as
			// they are.
			foreach (FlsFertigungsauftrag FlsFertigungsauftrag in Instanz.FlsPlantafelProduktiv.FlsFaDimension.Elemente) {
				if (FlsFertigungsauftrag.EinstellungenLoaded && FlsFertigungsauftrag.Einstellungen.Modified) {
					// Nur ungespeicherte Änderungen überschreiben
					FlsFertigungsauftrag.Einstellungen = null;
				}
			}
			foreach (FlsRessource FlsRessource in Instanz.FlsPlantafelProduktiv.FlsRessourceDimension.Elemente) {
				if (FlsRessource.EinstellungenLoaded && FlsRessource.Einstellungen.Modified) {
					// Nur ungespeicherte Änderungen überschreiben
					FlsRessource.Einstellungen = null;
				}
			}
			foreach (var FlsArbeitsgang in Instanz.FlsPlantafelProduktiv.FlsAgDimension.Elemente) {
				if (FlsArbeitsgang.EinstellungenLoaded && FlsArbeitsgang.Einstellungen.Modified) {
					// Nur ungespeicherte Änderungen überschreiben
					FlsArbeitsgang.Einstellungen = null;
				}
			}
			foreach (var FlsTechnologie in Instanz.FlsPlantafelProduktiv.FlsTechnologieDimension.Elemente) {
				if (FlsTechnologie.EinstellungenLoaded && FlsTechnologie.Einstellungen.Modified) {
					// Nur ungespeicherte Änderungen überschreiben
					FlsTechnologie.Einstellungen = null;
				}
			}
		}
		/// <summary>
		/// Setzt die Steuerdaten zurück damit beim nächsten ClientRead idmGetIfNull() sie neu vom Server lädt.
		/// </summary>
		public static void ResetFlsHistorieCache() {
			// The next constructor call with newFlsHistorie false then builds a new FlsHistorie.
			flsHistorieCache = null;
		}
		/// <summary>
		/// Prüft auf Terminierung auf Basis von FlexCache für MesDs, Hole ohne FLS-Einstellungen,
		/// TerminalMonitor.ctor, <br />FlHistorie.ctor FL-Historie DataGrid ItemsSource, FlsFertigungsauftrag.ctor.
		/// </summary>
		public static bool IsFlsTerminiert(int FaID) {
			// The in-memory board is used only while an instance exists and reports no
			// VersionChanged; otherwise the answer comes from FlsAuftrag. The two Get calls may
			// return different instances.
			if (FlexCache.HasInstanz
			 && !FlexCache.Get(ProgressDialogNone.Instanz).FlsPlantafelProduktiv.VersionChanged) {
				// Wenn die FlsPlantafelProduktiv geladen ist holen wir uns den neuesten Stand aus FlexCache im Speicher.
				return FlexCache.Get(ProgressDialogNone.Instanz).FlsPlantafelProduktiv.FlsFaDimension.GetDimensionElement(FaID, null, true)?.FlsAuftrag != null;
			} else {
				// Wenn der FlexCache ohne FlsPlantafelProduktiv initialisiert wurde, sind keine FLS-Verplanungen im Speicher.
				return FlsAuftrag.IsFlsTerminiert(FaID);
			}
		}
		static Timer timer;
		private static int timerIntervallMillisekunden;
		/// <summary>
		/// With a count of one, this guards instance creation in Get and the timer rebuild;
		/// CurrentCount 0 means a build is running.
		/// </summary>
		private static SemaphoreSlim semaphoreInitInstanz = new SemaphoreSlim(1, 1);

		/// <summary>
		/// Stellt den Timer zum Aktualisieren des FlexCaches entsprechend ein.<br />
		/// Clear-Point: User.ContextUser or User.CurrentUserChanged and FlsEinstellungen.Save
		/// </summary>
		/// <param name="DueTime">Wartezeit in Millisekunden, bis der Timer das erste Mal ausgelöst wird</param>
		public static void RefreshTimer(int? DueTime = null) {
			try {
				User user = User.Current;
				if (user != null) {
					if (user.RollePermission(Rolle.PPS, RolleAccess.AccessRead)
					  || user.RollePermission(Rolle.Terminal_PPS, RolleAccess.AccessRead)) {
						long foundedLicenses = Lizenzen.GetLicenseCount(LizenzTyp.FLSTerminALL);
						if (foundedLicenses > 0) {
							FlsEinstellungen flsEinstellungen = FlsEinstellungen.Get(User.Current);
							if (flsEinstellungen != null && flsEinstellungen.CacheAktualisieren) {
								if (timer == null) {
									// Minutes are converted to milliseconds, e.g. 5 minutes gives
									// 300000. This is int arithmetic, so more than 35791 minutes
									// overflows.
									timerIntervallMillisekunden = flsEinstellungen.CacheAktualisierenMinuten * 60000;
									timer = new Timer((state) => {
										if (Thread.CurrentThread.Name == null) Thread.CurrentThread.Name = "Timer FlexCache";
										using (Measure.UsingSpan("FlexCache.RefreshTimer Tick")) {
											Trace.WriteLine("FlexCache Timer ausgelöst");
											// A tick is skipped while a build holds the semaphore
											// or while the productive board is in edit mode. A
											// skipped tick is not repeated; the next attempt comes
											// one period later.
											if (semaphoreInitInstanz.CurrentCount == 0 || instanz?.FlsPlantafelProduktiv?.Editiermodus == true) {
												// Der Timer darf nicht zuschlagen, wenn der FlexCache im Editiermodus bearbeitet wird.
												return;
											}
											VerweisManager.Instanz.RunWithSemaphore(semaphoreInitInstanz, () => {
												try {
													FlexCache flexCacheTemp;
													try {
														// The tick runs on a pool thread, so it opens its
														// own thread connection for the build and closes it
														// even if the constructor throws.
														DbConnection.Current.OpenThreadConnection();
														// Passing true forces a fresh FlsHistorie, so the
														// rebuild does not reuse the static one.
														flexCacheTemp = new FlexCache(true);
													} finally {
														DbConnection.Current.CloseThreadConnection();
													}
													// The new instance is published unless it already
													// reports VersionChanged while the current one still
													// reports it unchanged. It is never published while
													// the current board is in edit mode, which may have
													// begun during the build.
													if ((!flexCacheTemp.FlsPlantafelProduktiv.VersionChanged
													    || FlexCache.instanz?.FlsPlantafelProduktiv?.VersionChanged != false)
													    && FlexCache.instanz?.FlsPlantafelProduktiv?.Editiermodus != true) {
														FlexCache.instanz = flexCacheTemp;
													}
												} catch (Exception ex) {
													// The error is reported and swallowed, so the timer
													// keeps running and the old instance stays.
													VerweisManager.SendException(ex, "FlexCache Timer - Init FlexCache", false);
												}
											});
										}
									}, null, dueTime: DueTime ?? 0, period: timerIntervallMillisekunden);
								} else if (DueTime != null || timerIntervallMillisekunden != flsEinstellungen.CacheAktualisierenMinuten * 60000) {
									timerIntervallMillisekunden = flsEinstellungen.CacheAktualisierenMinuten * 60000;
									timer.Change(dueTime: DueTime ?? timerIntervallMillisekunden, period: timerIntervallMillisekunden);
								}
							} else {
								timer?.Dispose();
								timer = null;
							}
						} else {
							timer?.Dispose();
							timer = null;
						}
					} else {
						timer?.Dispose();
						timer = null;
					}
				} else {
					timer?.Dispose();
					timer = null;
				}
			} catch(Exception e) {
				SendException(e, "FlexCache Timer - Init FlexCache");
			}
		}
	}
}

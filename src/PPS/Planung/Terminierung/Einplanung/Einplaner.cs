using System;
using System.Collections.Generic;
using System.Linq;
using Daten;
using DatabaseLibrary.Tools;
using PPS.Betriebsmittel;
using PPS.Einrichtung;
using PPS.Planung.Technologien.Zeitplanung;
using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using PPS.Planung.Terminierung.Kalkulationsterminierung.Daten;
using PPS.Ressourcen;
using WindowsControlLibrary.BaseControls.PlantafelControl;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Misc;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Terminierung.Einplanung
{
	/// <summary>
	/// Handling für Vorwärts- und Rückwärtssetzen
	/// </summary>
	public class Einplaner
	{
		private static string vorwärtsFehlermeldung = "Für die Ressourcen {0} liegen ab {1} keine gemeinsamen freien Kapazitäten in Höhe von {2} vor.".Translate();
		private static string rückwärtsFehlermeldung = "Für die Ressourcen {0} liegen bis {1} keine gemeinsamen freien Kapazitäten in Höhe von {2} vor.".Translate();
		/// <summary>
		/// Read once, when the type is first used.
		/// </summary>
		private static int maxZeitEinheit = PPSEinrichtung.GetEinrichtung().MaxZeitEinheit;

		/// <summary>
		/// Sections of successful runs wait here until CommitNeubelegungen blocks them or
		/// ResetNeubelegungen drops them.
		/// </summary>
		private List<Abschnitt> neubelegteAbschnitte = new List<Abschnitt>();
		private List<Meldung> neueMeldungen = new List<Meldung>();

		public Einplaner(FlsHistorie FlsHistorie)
		{
			this.FlsHistorie = FlsHistorie;
		}

		public FlsHistorie FlsHistorie { get; }

		/// <summary>
		/// Berechnet den Abschluss der Bruttobelegung bei vorwärts geplantem Arbeitsschritt.
		/// </summary>
		/// <param name="Ressourcen"></param>
		/// <param name="Start"></param>
		/// <param name="NettoMinuten"></param>
		/// <param name="Ende">Wenn Err: initiales Startdatum.</param>
		/// <param name="FremdKollidiert"></param>
		/// <returns>Err</returns>
		public Exception Vorwärts(Ressourcen Ressourcen, ref DateTime Start, int NettoMinuten, out DateTime Ende, out bool FremdKollidiert, bool StopWennFremdKollision = false)
		{
			var startInput = Start;
			FremdKollidiert = false;

			try
			{
				using (Measure.UsingSpan("Einplaner.Vorwärts"))
				{
					double zwsumme = 0;
					Abschnitt currAbschnitt = null;
					var currAbschnitte = new List<Abschnitt>();
					Fehlzeit lastFehlZeit = new Fehlzeit(Start, Start);

					for (;;)
					{
						// neuer Abschnitt
						if (currAbschnitt == null)
						{
							currAbschnitt = new Abschnitt(FlsHistorie, Ressourcen, Start.Date);
							currAbschnitte.Add(currAbschnitt);
						}
						else
						{
							currAbschnitt = new Abschnitt(FlsHistorie, Ressourcen, currAbschnitt.AbschnittID + 1);
							currAbschnitte.Add(currAbschnitt);
						}


						// invalider Abschnitt <0 und >count
						if (currAbschnitt.AbschnittID < 0)
						{
							// IDs below zero lie before the history, so the loop steps forward
							// until section 0.
							continue;
						}
						else if (currAbschnitt.AbschnittID == 0)
						{
							// Entering the first section resets the collected sections and moves
							// Start to no earlier than the history start.
							currAbschnitte.Clear();
							Start = Util.Max(Start, currAbschnitt.StartDatum);
							lastFehlZeit = new Fehlzeit(Start, Start);
						}
						else if (currAbschnitt.AbschnittID >= FlsHistorie.AbschnittCount)
						{
							using (Measure.UsingSpan("Invalid"))
							{
								// Beyond the last section the search fails. Ende falls back to the
								// original start, and the message reports resources, start and net
								// duration.
								Ende = startInput;

								return new ApplicationException(String.Format(vorwärtsFehlermeldung,
									String.Join(", ", Ressourcen.FlsRessourcen.Select(s => $"'{s.WrappedElement?.Bezeichnung}'")),
									startInput.ToString("dd.MM.yy HH:mm"),
									(NettoMinuten * 60m).Time2String(maxZeitEinheit)));
							}
						}

						// A zero-length sentinel at the section end closes the last free gap.
						// Without it, free time up to the section end would not count, and a gap
						// could not continue into the next section.
						currAbschnitt.Fehlzeit.Add(new Fehlzeit(currAbschnitt.EndeZeitpunkt, currAbschnitt.EndeZeitpunkt));

						foreach (var currFehlZeit in currAbschnitt.Fehlzeit)
						{
							if (currFehlZeit.Bis <= Start)
							{
								continue;
							}

							// Free time is the gap between consecutive busy times. Example: Start
							// 8:00, busy 8:00–9:00 and from 10:00, 30 minutes net. Start moves to
							// 9:00, the sum becomes 60, and Ende = 10:00 + (30 − 60) = 9:30.
							if (currFehlZeit.Von > lastFehlZeit.Bis)
							{
								// Freizeit Summe
								if (zwsumme == 0)
								{
									Start = lastFehlZeit.Bis;
								}

								zwsumme += (currFehlZeit.Von - lastFehlZeit.Bis).TotalMinutes;
							}

							if (zwsumme >= NettoMinuten)
							{
								//Freiblock tatsächlich endet hiermit
								Ende = currFehlZeit.Von.AddMinutes(NettoMinuten - zwsumme);

								// Bei Erfolg wird erst hier commitet
								foreach (var tmp in currAbschnitte)
								{
									tmp.NeubelegungStart = Start;
									tmp.NeubelegungEnde = Ende;
								}
								this.neubelegteAbschnitte.AddRange(currAbschnitte);

								return null; // FlsBelegungen an Ressourcen wurden bewusst nicht aktualisiert.
							}

							// Ressource von anderem Auftrag belegt (in verschiedenen Kalkulationen). 
							// Verschiebung des Starttermins, 
							// aber noch kein Abbruch. Es wird weiter nach einem echten Block (ohne Kollision) gesucht.
							if (currFehlZeit.ContainsReservierungen)
							{
								// Starttermin des Freiblocks verschieben.
								zwsumme = 0;
								currAbschnitte.Clear();
								currAbschnitte.Add(currAbschnitt);

								// A ref parameter cannot be captured in a lambda, so the current
								// Start is copied before the query is built.
								DateTime start = Start;
								var fremdEinträge = currFehlZeit.Reservierungen.Where(s =>
								{
									// Counts only closed reservations of other orders that still
									// run past the start.
									if (!s.IsOffen && s.Parent.Parent != Ressourcen.FlsBelegung?.Parent)
									{
										return s.Parent.BruttoEnde > start;
									}
									return false;
								});

								if (fremdEinträge.Count() > 0)
								{
									FremdKollidiert = true;
									if (StopWennFremdKollision)
									{
										Ende = currFehlZeit.Von;
										return null;
									}
								}
							}

							lastFehlZeit = currFehlZeit;
						}
					}
				}
			}
			catch (Exception Ex)
			{
				Ende = startInput;
				return Ex;
			}
		}

		/// <summary>
		/// Berechnet den Beginn der Bruttobelegung bei rückwärts geplantem Arbeitsschritt.
		/// </summary>
		/// <param name="Ressourcen"></param>
		/// <param name="Ende"></param>
		/// <param name="NettoMinuten"></param>
		/// <param name="Start"></param>
		/// <param name="FremdKollidiert"></param>
		/// <returns>Err</returns>
		public Exception Rückwärts(Ressourcen Ressourcen, ref DateTime Ende, int NettoMinuten, out DateTime Start, out bool FremdKollidiert, bool StopWennFremdKollision = false)
		{
			var endeInput = Ende;
			FremdKollidiert = false;

			try
			{
				using (Measure.UsingSpan("Einplaner.Rückwärts"))
				{
					double zwsumme = 0;
					Abschnitt currAbschnitt = null;
					var currAbschnitte = new List<Abschnitt>();
					Fehlzeit lastFehlZeit = new Fehlzeit(Ende, Ende); // letzte Fehlzeit

					for (;;)
					{
						// neuer Abschnitt
						if (currAbschnitt == null)
						{
							currAbschnitt = new Abschnitt(FlsHistorie, Ressourcen, Ende.Date);
							currAbschnitte.Add(currAbschnitt);
						}
						else
						{
							currAbschnitt = new Abschnitt(FlsHistorie, Ressourcen, currAbschnitt.AbschnittID - 1);
							currAbschnitte.Add(currAbschnitt);
						}


						// invalider Abschnitt <0 und >=count
						if (currAbschnitt.AbschnittID >= FlsHistorie.AbschnittCount)
						{
							// IDs at or beyond the count lie after the history, so the loop steps
							// backward until the last section.
							continue;
						}
						else if (currAbschnitt.AbschnittID == FlsHistorie.AbschnittCount - 1)
						{
							currAbschnitte.Clear();
							Ende = Util.Min(Ende, currAbschnitt.EndeZeitpunkt);
							lastFehlZeit = new Fehlzeit(Ende, Ende);
						}
						else if (currAbschnitt.AbschnittID < 0)
						{
							Start = endeInput;

							return new ApplicationException(String.Format(rückwärtsFehlermeldung,
								String.Join(", ", Ressourcen.FlsRessourcen.Select(s => $"'{s.WrappedElement?.Bezeichnung}'")),
								endeInput.ToString("dd.MM.yy HH:mm"),
								(NettoMinuten * 60m).Time2String(maxZeitEinheit)));
						}

						// Mirror of Vorwärts. The sentinel goes at the section start and the busy
						// times are walked from last to first. Example: Ende 17:00, busy
						// 15:00–16:00 and until 13:00, 90 minutes net. The sum is 60 + 120 = 180,
						// so Start = 13:00 + 90 = 14:30.
						currAbschnitt.Fehlzeit.Insert(0, new Fehlzeit(currAbschnitt.StartDatum, currAbschnitt.StartDatum));

						for (var i = currAbschnitt.Fehlzeit.Count - 1; i >= 0; i--)
						{
							var currFehlZeit = currAbschnitt.Fehlzeit[i];

							if (currFehlZeit.Von >= Ende)
								continue;

							if (currFehlZeit.Bis < lastFehlZeit.Von)
							{
								// Freizeit Summe
								if (zwsumme == 0)
								{
									Ende = lastFehlZeit.Von;
								}

								zwsumme += (lastFehlZeit.Von - currFehlZeit.Bis).TotalMinutes;
							}

							if (zwsumme >= NettoMinuten)
							{
								//Startdatum, da Freiblock tatsächlich beginnt
								Start = currFehlZeit.Bis.AddMinutes(zwsumme - NettoMinuten);

								// Bei Erfolg wird erst hier commitet
								foreach (var tmp in currAbschnitte)
								{
									tmp.NeubelegungStart = Start;
									tmp.NeubelegungEnde = Ende;
								}
								this.neubelegteAbschnitte.AddRange(currAbschnitte);
								return null; // FlsBelegungen an Ressourcen wurden bewusst nicht aktualisiert.
							}

							// Ressource von anderem Auftrag belegt 
							// Verschiebung des Terminalen Endes, 
							// aber noch kein Abbruch. Es wird weiter nach einem echten Block (ohne Kollision) gesucht.
							if (currFehlZeit.ContainsReservierungen)
							{
								// Termin des Freiblocks verschieben.
								zwsumme = 0;
								currAbschnitte.Clear();
								currAbschnitte.Add(currAbschnitt);

								// Copy for the lambda, since the ref parameter cannot be captured.
								DateTime ende = Ende;
								var fremdEinträge = currFehlZeit.Reservierungen.Where(s =>
								{
									if (!s.IsOffen && s.Parent.Parent != Ressourcen.FlsBelegung?.Parent)
									{
										return s.Parent.BruttoStart < ende;
									}
									return false;
								});

								if (fremdEinträge.Count() > 0)
								{
									FremdKollidiert = true;
									if (StopWennFremdKollision)
									{
										Start = currFehlZeit.Bis;
										return null;
									}
								}
							}

							lastFehlZeit = currFehlZeit;
						}
					}
				}
			}
			catch (Exception Ex)
			{
				Start = endeInput;
				return Ex;
			}
		}

		public class Abschnitt
		{
			public Abschnitt(FlsHistorie FlsHistorie, Ressourcen Ressourcen, DateTime Datum)
				: this(FlsHistorie, Ressourcen, FlsHistorie.GetAbschnittID(Datum))
			{
			}

			public bool IsValid { get; } = true;

			public Abschnitt(FlsHistorie FlsHistorie, Ressourcen Ressourcen, int AbschnittID)
			{
				this.Ressourcen = Ressourcen;
				this.AbschnittID = AbschnittID;

				// Invalid sections keep Fehlzeit, capacities and dates unset; callers must skip
				// them before use.
				if (AbschnittID < 0 || AbschnittID >= FlsHistorie.AbschnittCount)
				{
					this.IsValid = false;
					return;
				}
				else
				{
					if (Ressourcen.FlsRessourcen.Count == 0)
					{
						Fehlzeit = new List<Fehlzeit>();
					}
					else
					{
						AbschnittKapazitäten = Ressourcen.FlsRessourcen.Select(s => s.GetAbschnittKapazität(AbschnittID)).ToList();
						// The busy times of all resources are merged, so only time free on every
						// resource counts. Without resources the whole section is free.
						Fehlzeit = Technologien.Zeitplanung.Fehlzeit.Merge(AbschnittKapazitäten.SelectMany(s => s.Fehlzeiten).Copy(), null);
					}
				}
				this.StartDatum = FlsHistorie.GetAbschnittStartDatum(this.AbschnittID);
				this.EndeZeitpunkt = this.StartDatum.AddDays(FlsHistorie.AbschnittTage);
			}

			/// <summary>
			/// AbschnittsID
			/// </summary>
			public int AbschnittID { get; }

			/// <summary>
			/// Abschnittsstart.
			/// </summary>
			public DateTime StartDatum { get; }

			/// <summary>
			/// Ende des Abschnitts (nicht inklusiv)
			/// </summary>
			public DateTime EndeZeitpunkt { get; }

			/// <summary>
			/// Ressourcen.
			/// </summary>
			public Ressourcen Ressourcen { get; }

			/// <summary>
			/// Kapazitäten.
			/// </summary>
			public List<AbschnittKapazität> AbschnittKapazitäten { get; }

			/// <summary>
			/// Fehlzeiten.
			/// </summary>
			public List<Fehlzeit> Fehlzeit { get; }

			/// <summary>
			/// Neubelegung ab Start
			/// </summary>
			public DateTime? NeubelegungStart { get; set; }

			/// <summary>
			/// Neubelegung bis Ende
			/// </summary>
			public DateTime? NeubelegungEnde { get; set; }

			/// <summary>
			/// Neubelegungsblock übernehmen
			/// </summary>
			/// <param name="AbweichenderStart">AbweichenderStart des erfolgreichen Verfahrens.</param>
			/// <param name="AbweichendesEnde">AbweichendesEnde des erfolgreichen Verfahrens.</param>
			public void CommitNeubelegung(List<Meldung> Meldungen = null, DateTime? AbweichenderStart = null, DateTime? AbweichendesEnde = null)
			{
				NeubelegungStart = AbweichenderStart ?? NeubelegungStart;
				NeubelegungEnde = AbweichendesEnde ?? NeubelegungEnde;

				// Sections without capacities, such as those with no resources, take no block.
				if ((AbschnittKapazitäten?.Count ?? 0) > 0)
				{
					// Limitierung auf eigenen Abschnitt
					if (NeubelegungStart != null && NeubelegungEnde != null)
					{
						// All capacities belong to the same section, so the first one's bounds
						// limit the block. Example: a block from 22:00 to 02:00 over one-day
						// sections puts 22:00–24:00 in one section and 00:00–02:00 in the next.
						NeubelegungStart = Util.Max(NeubelegungStart.Value, AbschnittKapazitäten[0].StartDatum);
						NeubelegungEnde = Util.Min(NeubelegungEnde.Value, AbschnittKapazitäten[0].EndeZeitpunkt);

						if (NeubelegungStart < NeubelegungEnde)
						{
							// Neue Fehlzeit in jede Abschnittskapazität eintragen
							for (int i = 0; i < AbschnittKapazitäten.Count; i++)
							{
								var tmp = AbschnittKapazitäten[i];
								tmp.Fehlzeiten.Add(new Fehlzeit(NeubelegungStart.Value, NeubelegungEnde.Value, null,
									Ressourcen.Reservierungen == null ? null : Ressourcen.Reservierungen[i]));
								tmp.Fehlzeiten = Technologien.Zeitplanung.Fehlzeit.Merge(tmp.Fehlzeiten, Meldungen);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Handling einer Ressourcenlist bzw. einer Besetzung.
		/// </summary>
		public class Ressourcen
		{
			public Ressourcen(List<FlsRessource> FlsRessourcen)
			{
				this.FlsRessourcen = FlsRessourcen;
			}

			public Ressourcen(FlsBelegung FlsBelegung)
			{
				this.FlsBelegung = FlsBelegung;
				// Only undeleted assignments with a reserved resource take part. The list
				// constructor leaves Reservierungen null.
				Reservierungen = FlsBelegung.FlsZuordnungList.Where(w => !w.Deleted && w.RessourceReserviert != null).ToList();
				FlsRessourcen = Reservierungen.Select(s => s.RessourceReserviert).ToList();
			}

			public List<FlsRessource> FlsRessourcen { get; }
			public FlsBelegung FlsBelegung { get; }
			public List<FlsZuordnung> Reservierungen { get; }
		}

		/// <summary>
		/// Berechnet den Abschluss der Bruttobelegung bei vorwärts geplantem Arbeitsschritt und trägt Ergebnis in Belegung ein.
		/// Reservierung der Ressourcen erfolgt nach erfolgreichem Abschluss.
		/// </summary>
		/// <param name="FlsBelegung"></param>
		/// <param name="WunschStart"></param>
		/// <param name="Error">Es konnten nicht alle Ressourcen eingeplant werden</param>
		/// <param name="FremdKollidiert"></param>
		public void VorwärtsSetzen(FlsBelegung FlsBelegung, DateTime WunschStart, out bool FremdKollidiert, out bool Error, bool StopWennFremdKollision = false, bool ClearReservierteRessourcenWennError = true)
		{
			// Dynamically planned bookings are not flagged as modified.
			if (FlsBelegung.PlanungTyp != PlanungTyp.Dynamisch)
			{
				FlsBelegung.SetModified();
			}

			Error = false;
			FremdKollidiert = false;

			// A negative net time clears the gross times without an error.
			if (FlsBelegung.NettoMinuten.Value < 0)
			{
				FlsBelegung.ClearBruttoZeit();
				return;
			}

			// Fremdleistung uses no capacity; gross equals net from the requested start.
			if (FlsBelegung.Arbeitsschritt == Arbeitsschritt.Fremdleistung)
			{
				FlsBelegung.BruttoStart = WunschStart;
				FlsBelegung.BruttoEnde = WunschStart.AddMinutes(FlsBelegung.NettoMinuten.Value);
				return;
			}

			var Ressourcen = new Einplaner.Ressourcen(FlsBelegung);

			// Bei keinen Ressourcen kein Planungsfehler.
			if (Ressourcen.FlsRessourcen.Count == 0)
			{
				FlsBelegung.ClearBruttoZeit();
				Error = false;
				FremdKollidiert = false;
				return;
			}

			var ex = Vorwärts(Ressourcen, ref WunschStart, FlsBelegung.NettoMinuten.Value, out var Ende, out FremdKollidiert, StopWennFremdKollision);

			if (ex == null)
			{
				// WunschStart may have moved to the start of the first usable gap.
				FlsBelegung.BruttoStart = WunschStart;
				FlsBelegung.BruttoEnde = Ende;
				Error = false;
			}
			else
			{
				// The message is only queued; it reaches the Plantafel at CommitNeubelegungen.
				neueMeldungen.Add(GetFehlerMeldung(ex, FlsBelegung, MeldungPriorität.Warnung));
				FlsBelegung.ClearBruttoZeit(ClearReservierteRessourcenWennError);
				FremdKollidiert = false;
				Error = true;
			}
		}

		/// <summary>
		/// Berechnet den Abschluss der Bruttobelegung bei rückwärts geplantem Arbeitsschritt und trägt Ergebnis in Belegung ein.
		/// </summary>
		/// <param name="FlsBelegung"></param>
		/// <param name="WunschEnde"></param>
		/// <param name="Error">Es konnten nicht alle Ressourcen eingeplant werden</param>
		/// <param name="FremdKollidiert"></param>
		public void RückwärtsSetzen(FlsBelegung FlsBelegung, DateTime WunschEnde, out bool FremdKollidiert, out bool Error, bool StopWennFremdKollision = false, bool ClearReservierteRessourcenWennError = true)
		{
			// Same steps as VorwärtsSetzen, working back from the requested end.
			if (FlsBelegung.PlanungTyp != PlanungTyp.Dynamisch)
			{
				FlsBelegung.SetModified();
			}

			Error = false;
			FremdKollidiert = false;

			if (FlsBelegung.NettoMinuten.Value < 0)
			{
				FlsBelegung.ClearBruttoZeit();
				return;
			}

			if (FlsBelegung.Arbeitsschritt == Arbeitsschritt.Fremdleistung)
			{
				FlsBelegung.BruttoEnde = WunschEnde;
				FlsBelegung.BruttoStart = WunschEnde.AddMinutes(-FlsBelegung.NettoMinuten.Value);
				return;
			}

			var Ressourcen = new Einplaner.Ressourcen(FlsBelegung);

			// Bei keinen Ressourcen kein Planungsfehler.
			if (Ressourcen.FlsRessourcen.Count == 0)
			{
				FlsBelegung.ClearBruttoZeit();
				Error = false;
				FremdKollidiert = false;
				return;
			}

			var Ex = Rückwärts(Ressourcen, ref WunschEnde, FlsBelegung.NettoMinuten.Value, out var Start, out FremdKollidiert, StopWennFremdKollision);

			if (Ex == null)
			{
				FlsBelegung.BruttoStart = Start;
				FlsBelegung.BruttoEnde = WunschEnde;
				Error = false;
			}
			else
			{
				neueMeldungen.Add(GetFehlerMeldung(Ex, FlsBelegung, MeldungPriorität.Warnung));
				FlsBelegung.ClearBruttoZeit(ClearReservierteRessourcenWennError);
				FremdKollidiert = false;
				Error = true;
			}
		}

		/// <summary>
		/// Blockt die nach VorwärtsSetzen/RückwärtsSetzen reservierten Ressourcen in den Abschnitten.
		/// </summary>
		/// <param name="FlsPlantafel"></param>
		/// <param name="AbweichenderStart">Startdatum bestimmt sich aus den Abschnitten</param>
		/// <param name="AbweichendesEnde">Ende bestimmt sich aus den Abschnitten</param>
		public void CommitNeubelegungen(FlsPlantafel FlsPlantafel, DateTime? AbweichenderStart = null, DateTime? AbweichendesEnde = null, bool AddKollisionMeldungen = true)
		{
			// Bei nur Berechnung ohne Reservierung nicht.
			if (FlsHistorie.PlanungMitReservierung)
			{
				foreach (var tmp in neubelegteAbschnitte)
				{
					tmp.CommitNeubelegung(AddKollisionMeldungen ? FlsPlantafel.Meldungen : null, AbweichenderStart, AbweichendesEnde);
				}
			}

			FlsPlantafel.Meldungen.AddRange(neueMeldungen);
			ResetNeubelegungen();
		}

		/// <summary>
		/// Verwirft die vorgemerkten Neubelegungen und Meldungen.
		/// </summary>
		public void ResetNeubelegungen()
		{
			neubelegteAbschnitte.Clear();
			neueMeldungen.Clear();
		}

		/// <summary>
		/// Blockt die in FlsZuordnungen gelisteten reservierten Ressourcen in den Abschnitten.
		/// </summary>
		/// <param name="FlsPlantafel"></param>
		/// <param name="FlsZuordnungen"></param>
		public static void Manuell(FlsPlantafel FlsPlantafel, IEnumerable<FlsZuordnung> FlsZuordnungen)
		{
			if (!FlsPlantafel.Parent.PlanungMitReservierung)
			{
				return;
			}

			// Blocks are built per reserved resource. Each section between the earliest gross
			// start and the latest gross end receives the full gross span of every overlapping
			// assignment; sections without capacity are skipped.
			foreach (var tmp in FlsZuordnungen.Where(w => !w.Deleted && !w.IsOffen).GroupBy(g => g.RessourceReserviert))
			{
				var firstAbschnittID = FlsPlantafel.Parent.GetAbschnittID(tmp.Min(m => m.Parent.BruttoStart.Value));
				var lastAbschnittID = FlsPlantafel.Parent.GetAbschnittID(tmp.Max(m => m.Parent.BruttoEnde.Value));

				for (var id = firstAbschnittID; id <= lastAbschnittID; id++)
				{
					var abschnitt = tmp.Key.GetAbschnittKapazität(id);

					if (abschnitt == null)
						continue;

					var completeZuordnung = tmp.Where(w => w.Parent.BruttoEnde >= abschnitt.StartDatum && w.Parent.BruttoStart <= abschnitt.EndeZeitpunkt);

					if (completeZuordnung.Count() > 0)
					{
						abschnitt.Fehlzeiten = Fehlzeit.Merge(abschnitt.Fehlzeiten.Concat(completeZuordnung.Select(s => new Fehlzeit(s.Parent.BruttoStart.Value, s.Parent.BruttoEnde.Value, null, s))), FlsPlantafel.Meldungen);
					}
				}
			}
		}

		/// <summary>
		/// Neue Meldung beim Fehlschlagen des Verfahrens.
		/// </summary>
		/// <param name="Ex"></param>
		/// <param name="FlsFapAg"></param>
		/// <param name="MeldungPriorität"></param>
		/// <returns></returns>
		public static Meldung GetFehlerMeldung(Exception Ex, FlsFapAg FlsFapAg, MeldungPriorität MeldungPriorität)
		{
			// Only critical messages also send the exception on; this class itself always passes
			// Warnung.
			if (MeldungPriorität == MeldungPriorität.Kritisch)
			{
				VerweisManager.SendException(Ex);
			}

			return new Meldung(MeldungPriorität, (int)MeldungTyp.Planungsfehler,
				FlsFapAg.Parent.Parent, // Plantafel
				FlsFapAg, // FlsFapAg
				FlsFapAg.FlsBelegungList.SelectMany(s => s.FlsZuordnungList), // FlsZuordnungList
				Ex.Message);
		}

		/// <summary>
		/// Neue Meldung beim Fehlschlagen des Verfahrens.
		/// </summary>
		/// <param name="Ex"></param>
		/// <param name="FlsBelegung"></param>
		/// <param name="MeldungPriorität"></param>
		/// <returns></returns>
		public static Meldung GetFehlerMeldung(Exception Ex, FlsBelegung FlsBelegung, MeldungPriorität MeldungPriorität)
		{
			if (MeldungPriorität == MeldungPriorität.Kritisch)
			{
				VerweisManager.SendException(Ex);
			}

			return new Meldung(MeldungPriorität, (int)MeldungTyp.Planungsfehler,
				FlsBelegung.FlsAuftrag.Parent, // Plantafel
				FlsBelegung, // FlsBelegung
				FlsBelegung.FlsZuordnungList, // FlsZuordnungList
				Ex.Message);
		}
	}
}

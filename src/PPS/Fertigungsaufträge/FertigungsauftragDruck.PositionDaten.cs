/*
 * Fills the columns of one print DataRow for a production order position from the order, the
 * position, its technology position and loaded machine, tool and article objects. Each helper
 * takes the target row plus a set of DataColumn parameters and skips any column passed as null, so
 * the caller picks which fields to fill by which columns it hands in. A null order, position or
 * row raises ArgumentNullException before anything is written. Positions that are hidden or have
 * no TechPosition are printed from their GelöschteFAPDaten or with blank or "gelöscht" values
 * instead of the technology data. Machine or tool lookups that fail are reported through
 * VerweisManager.SendException and do not stop the row from being filled.
 */
using System;
using System.Data;
using System.Linq;
using Daten;
using PPS.Planung.Arbeitsgänge;
using PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung;
using PPS.Ressourcen.Maschinen;
using PPS.Ressourcen.Werkzeug;
using WindowsControlLibrary;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Belege;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.Misc;
using WindowsControlLibrary.SpecialControls.Einheiten;
using WaWi.Artikel.Artikelstamm;
using WaWi.Belege.Interfaces;

namespace PPS.Fertigungsaufträge
{
	public abstract partial class FertigungsauftragDruck
	{
		/// <summary>
		/// Writes the material, position, order, operation and work area IDs into the row.
		/// </summary>
		private static void GetFertigungsauftragpositionIDs(Fertigungsauftrag FEAuftrag, FertigungsauftragPosition FAP,
			DataRow Row, DataColumn DCMatID, DataColumn DCFertigungsauftragspositionID, DataColumn DCAuftragID, DataColumn DCArbeitsgangID,
			DataColumn DCWerkbereichID)
		{
			if(FEAuftrag == null) throw new ArgumentNullException("Methode GetFertigungsauftragpositionIDs:\n" + "Auftrag darf nicht leer sein.");
			if(FAP == null) throw new ArgumentNullException("Methode GetFertigungsauftragpositionIDs:\n" + "Fertigunsauftragposition darf nicht leer sein.");
			if(Row == null) throw new ArgumentNullException("Methode GetFertigungsauftragpositionIDs:\n" + "Datenzeile darf nicht leer sein.");

			if(DCMatID != null) Row[DCMatID] = FAP.KomponentenID;
			if(DCFertigungsauftragspositionID != null) Row[DCFertigungsauftragspositionID] = FAP.ID;
			if(DCAuftragID != null) Row[DCAuftragID] = FEAuftrag.ID;

			if(DCArbeitsgangID != null)
			{
				// Hidden positions leave the operation ID column untouched; a visible one gets its
				// TechPosition's ID, or its own ID when it has no TechPosition.
				if(!FAP.IsHidden)
					Row[DCArbeitsgangID] = FAP.IsHidden || FAP.TechPosition == null ? FAP.ID : FAP.TechPosition.ID;
			}

			if(DCWerkbereichID != null) Row[DCWerkbereichID] = GetDruckWerkbereichID(FAP);
		}

		/// <summary>
		/// Only tool positions with a positive KomponentenID are looked up; for any other position,
		/// or a tool without a storage place, both values stay empty and the columns keep whatever
		/// they already held.
		/// </summary>
		private static void GetFertigungsauftragpositionLagerDaten(FertigungsauftragPosition FAP, DataRow Row,
			DataColumn DCLagerplatzNummer, DataColumn DCLagerplatzBezeichnung)
		{
			if(FAP == null) throw new ArgumentNullException("Methode GetFertigungsauftragpositionLagerDaten:\n" + "Fertigunsauftragposition darf nicht leer sein.");
			if(Row == null) throw new ArgumentNullException("Methode GetFertigungsauftragpositionLagerDaten:\n" + "Datenzeile darf nicht leer sein.");
			
			string lagerplatzNummer = String.Empty;
			string lagerplatzBezeichnung = String.Empty;

			if(FAP.Typ == FapTyp.Werkzeug && FAP.KomponentenID > 0)
			{
				Werkzeug werkzeug = new Werkzeug(FAP.KomponentenID);

				lagerplatzNummer = werkzeug.Lagerplatz?.FullNumber ?? String.Empty;
				lagerplatzBezeichnung = werkzeug.Lagerplatz?.FullName ?? String.Empty;
			}

			if(DCLagerplatzNummer != null && !String.IsNullOrEmpty(lagerplatzNummer))
				Row[DCLagerplatzNummer] = lagerplatzNummer;

			if(DCLagerplatzBezeichnung != null && !String.IsNullOrEmpty(lagerplatzBezeichnung))
				Row[DCLagerplatzBezeichnung] = lagerplatzBezeichnung;
		}

		/// <summary>
		/// Writes quantity, runs, name, number, type, position number and serial number. For a
		/// machine pool position under FLS scheduling, the actually reserved machine replaces the
		/// position's own data, and maschineEingetragen stops later steps from overwriting it.
		/// </summary>
		private static void GetFertigungsauftragspositionAllgemeineDaten(Fertigungsauftrag FEAuftrag, FertigungsauftragPosition Fap,
			DataRow Row, DataColumn DCSollmenge, DataColumn DCAnzahlDurchgänge, DataColumn DCBezeichnung, DataColumn DCNummer,
			DataColumn DCTyp, DataColumn DCPosNr, DataColumn DCSerienNr)
		{
			if(FEAuftrag == null) throw new ArgumentNullException("Methode GetFertigungsauftragspositionAllgemeineDaten:\n" + "Auftrag darf nicht leer sein.");
			if(Fap == null) throw new ArgumentNullException("Methode GetFertigungsauftragspositionAllgemeineDaten:\n" + "Fertigunsauftragposition darf nicht leer sein.");
			if(Row == null) throw new ArgumentNullException("Methode GetFertigungsauftragspositionAllgemeineDaten:\n" + "Datenzeile darf nicht leer sein.");

			bool maschineEingetragen = false;

			if(FEAuftrag.TerminierungManager.Terminierung is Planung.Terminierung.FlsTerminierung.FlsTerminierung term && Fap.Typ == FapTyp.Maschinenpool && term.FlsAuftrag != null)
			{
				try 					
				{
					// Single throws unless exactly one FLS operation has this TechPosID; the catch
					// below then falls back to the position's own data.
					Planung.Terminierung.FlsTerminierung.Datenklassen.FlsFapAg flsFertigungspositionArbeitsgang = term.FlsAuftrag.FlsFapAgList.Values.Where(w => w.TechPosID == Fap.TechPosID).Single();

					// Flattens all allocations of the operation's bookings and takes the first one
					// that is neither deleted nor open and belongs to this position; First throws
					// when there is none.
					Maschine maschine = Maschine.GetMaschine(flsFertigungspositionArbeitsgang.FlsBelegungList
						.SelectMany(s => s.FlsZuordnungList)
						.Where(w => !w.Deleted && !w.IsOffen && w.FapRessourceID == Fap.ID).First().RessourceReserviert.WrappedElement.ID);

					if(maschine != null)
					{
						if(DCTyp != null)
							Row[DCTyp] = " --| " + maschine.Bezeichnung;

						if(DCBezeichnung != null)
							Row[DCBezeichnung] = maschine.Bezeichnung;

						if(DCNummer != null)
							Row[DCNummer] = maschine.Nummer;

						if(DCSerienNr != null)
							Row[DCSerienNr] = maschine.SerienNummer;

						maschineEingetragen = true;
					}
				} 
				catch (Exception exc)
				{ 
					VerweisManager.SendException(exc, null, null, null, null, null, false, MessageOutput.Default);
					// After a failed lookup, number, name, type and serial number come from the
					// position itself further down.
					maschineEingetragen = false;
				}
			}

			// Visible positions with technology data take their values from the technology; all
			// others take them from the stored data of the deleted position.
			if(!Fap.IsHidden && Fap.TechPosition != null)
			{
				if(DCSollmenge != null)
				{
					if(Fap.TechPosition != null)
					{
						Arbeitsgang agNeu = Fap.TechPosition.Arbeitsgang;

						// An operation prints the processing quantity of its Arbeitsgang; other
						// types, or an operation without one, print the total target quantity.
						if(Fap.Typ == FapTyp.Arbeitsgang && agNeu != null && agNeu.Bearbeitungsmenge != null)
							Row[DCSollmenge] = agNeu.Bearbeitungsmenge.ToString(MengenNKSFormat);
						else if(Fap.SollGesamtmenge != null)
							Row[DCSollmenge] = Fap.SollGesamtmenge.ToString(MengenNKSFormat);
					}
					else if(Fap.SollGesamtmenge != null)
						Row[DCSollmenge] = Fap.SollGesamtmenge.ToString(MengenNKSFormat);
				}

				if(DCNummer != null || DCBezeichnung != null || DCPosNr != null)
				{	
					if(!maschineEingetragen)
						GetFertigungsauftragspositionNummernUndBezeichnungen(Fap, Row, DCNummer, DCPosNr, DCBezeichnung, null, null, null, null, null, null, null, null, null, null, null);
				}
			}
			else
			{
				if(DCSollmenge != null)
				{
					if(Fap.Typ == FapTyp.Arbeitsgang)
					{
						// Prints the quantity per run: a total of 120 with 4 runs gives 30. With
						// zero or fewer runs the total is used unchanged, and a null total prints
						// "".
						WertEinheit sollArbeitsgangmenge = Fap.SollGesamtmenge;

						if(Fap.SollAgDurchläufe > 0)
							sollArbeitsgangmenge = Fap.SollGesamtmenge / Fap.SollAgDurchläufe;

						Row[DCSollmenge] = sollArbeitsgangmenge?.ToString(MengenNKSFormat) ?? "";
					}
					else
						Row[DCSollmenge] = String.Empty;
				}

				if(DCNummer != null && !maschineEingetragen && Fap.GelöschteFAPDaten != null)
					Row[DCNummer] = Fap.GelöschteFAPDaten.Nummer;

				if(DCBezeichnung != null && !maschineEingetragen && Fap.GelöschteFAPDaten != null)
					Row[DCBezeichnung] = Fap.GelöschteFAPDaten.Bezeichnung1;

				if(DCPosNr != null)
				{
					// Material and technology positions get the translated "gelöscht" marker; an
					// operation keeps its stored position number text when it has one.
					if(Fap.Typ == FapTyp.Material || Fap.Typ == FapTyp.Technologie)
						Row[DCPosNr] = Sprachtools.Translate("gelöscht");
					else if(Fap.Typ == FapTyp.Arbeitsgang)
					{
						if(Fap.PositionsNummerText != null)
							Row[DCPosNr] = Fap.PositionsNummerText;
					}
				}
			}

			// Skipped when a pool machine was entered, since the machine name already went into
			// this column.
			if(DCTyp != null)
			{
				if(!maschineEingetragen)
				{
					if(Fap.Typ == FapTyp.Arbeitsgang)
						Row[DCTyp] = FapTyp.Arbeitsgang.Bezeichnung;
					else
						Row[DCTyp] = " --| " + Fap.Typ?.ToString();
				}
			}

			if(DCAnzahlDurchgänge != null)
			{
				// The run count is rounded to the PPS quantity decimal places of the current
				// installation.
				if(Fap.Typ == FapTyp.Arbeitsgang)
					Row[DCAnzahlDurchgänge] = FMath.Round(Fap.SollAgDurchläufe, AktEinrichtung.MengenAngabenNKS_PPS);
			}

			if(DCSerienNr != null)
			{
				try
				{
					// Machine serial numbers are only loaded when no pool machine was entered.
					// Tool serial numbers are always loaded. Exceptions from either lookup are
					// reported and the column keeps its previous value.
					if(Fap.Typ == FapTyp.Maschine && !maschineEingetragen)
					{
						Maschine maschine = Maschine.GetMaschine(Fap.KomponentenID);

						if(maschine != null)
							Row[DCSerienNr] = maschine.SerienNummer;
					}

					if(Fap.Typ == FapTyp.Werkzeug)
					{
						Werkzeug werk = new Werkzeug(Fap.KomponentenID);

						if(werk != null)
							Row[DCSerienNr] = werk.SerienNummer;
					}
				}
				catch(Exception exc)
				{
					VerweisManager.SendException(exc, null, null, null, null, null, false, MessageOutput.Default);
				}
			}
		}

		/// <summary>
		/// Writes barcode, type label, operation kind and, for outsourced operations, supplier and
		/// dates.
		/// </summary>
		private static void GetFertigungsauftragspositionArtenUndBarcode(FertigungsauftragPosition FAP, DataRow Row, DataColumn DCBarcode,
			DataColumn DCArt, DataColumn DCArbeitsgangTyp, DataColumn DCFLLieferant, DataColumn DCFLLiefertermin, DataColumn DCFLRückgabetermin)
		{
			if(FAP == null) throw new ArgumentNullException("Methode GetFertigungsauftragspositionArtUndBarcode:\n" + "Fertigunsauftragposition darf nicht leer sein.");
			if(Row == null) throw new ArgumentNullException("Methode GetFertigungsauftragspositionArtUndBarcode:\n" + "Datenzeile darf nicht leer sein.");
			if(FAP.Typ == FapTyp.Arbeitsgang)
			{
				// The barcode is the decimal value of the operation barcode prefix followed by the
				// component ID, so component 57 yields that number with "57" appended.
				if(DCBarcode != null) Row[DCBarcode] = ((int)BarcodeEnum.PPS_Arbeitsgang).ToString() + FAP.KomponentenID.ToString();
				if(DCArt != null) Row[DCArt] = Sprachtools.Translate("AG");
			}
			else
			{
				if(DCArt != null) Row[DCArt] = FAP.Typ?.ToString() ?? "";
			}


			// Only a position that allows exactly one of in-house or outsourced work is labelled;
			// allowing both or neither prints an empty string.
			if(DCArbeitsgangTyp != null && FAP.TechPosition != null)
			{
				if(FAP.TechPosition.CanEigenleistung && !FAP.TechPosition.CanFremdleistung)
				{
					Row[DCArbeitsgangTyp] = Sprachtools.Translate("Eigenleistung");
				}
				else if(!FAP.TechPosition.CanEigenleistung && FAP.TechPosition.CanFremdleistung)
				{
					Row[DCArbeitsgangTyp] = Sprachtools.Translate("Fremdleistung");

					if(FAP.Fremdleistung != null && FAP.Fremdleistungen.Count > 0)
					{
						// Header values of the purchase order come first; the position dates below
						// replace them when any are present.
						Row[DCFLLieferant] = FAP.Fremdleistung.BestellBeleg.LieferantenBez;
						Row[DCFLLiefertermin] = FAP.Fremdleistung.BestellBeleg.BelegDatum.Datum;
						Row[DCFLRückgabetermin] = FAP.Fremdleistung.BestellBeleg.FälligkeitsDatum.Datum;

						// The sentinels track the earliest due date and the latest confirmed due
						// date over the regular order positions. A sentinel that is still
						// unchanged means no position had that date, and the header value stays.
						DateTime lieferterminMin = DateTime.MaxValue;
						DateTime lieferterminMax = DateTime.MinValue;

						foreach(IArtikelPosition fLeistungsPos in FAP.Fremdleistung.BestellBeleg.ArtikelPositionen)
						{
							if(fLeistungsPos.PositionsTyp == PositionsTyp.Pos)
							{
								if(fLeistungsPos.FälligkeitsDatum != null && fLeistungsPos.FälligkeitsDatum < lieferterminMin)
									lieferterminMin = fLeistungsPos.FälligkeitsDatum.Datum;
								if(fLeistungsPos.FälligkeitsDatumBestätigt != null && fLeistungsPos.FälligkeitsDatumBestätigt > lieferterminMax)
									lieferterminMax = fLeistungsPos.FälligkeitsDatumBestätigt.Datum;
							}
						}
						if(lieferterminMin != DateTime.MaxValue)
							Row[DCFLLiefertermin] = lieferterminMin;
						if(lieferterminMax != DateTime.MinValue)
							Row[DCFLRückgabetermin] = lieferterminMax;
					}
				}
				else
				{
					Row[DCArbeitsgangTyp] = String.Empty;
				}
			}
		}

		/// <summary>
		/// Writes the single weight of the material article linked to a material position.
		/// </summary>
		private static void GetFertigungsauftragspositionGewicht(FertigungsauftragPosition FAP, DataRow Row, DataColumn DCMatGewicht, DataColumn DCMatGewichtWE)
		{
			if(FAP == null) throw new ArgumentNullException("Methode GetFertigungsauftragspositionGewicht:\n" + "Fertigunsauftragposition darf nicht leer sein.");
			if(Row == null) throw new ArgumentNullException("Methode GetFertigungsauftragspositionGewicht:\n" + "Datenzeile darf nicht leer sein.");

			if(FAP.Typ == FapTyp.Material && FAP.TechPosition != null)
			{
				foreach(MaterialPosition matPos in FAP.TechPosition.MaterialCollection)
				{
					// Only the first material entry with the position's assignment ID is used. A
					// missing article or base article writes nothing.
					if(matPos.MatZuOrdnungID == FAP.TechPosMatZuordnungID)
					{
						Variante variante = matPos.Artikel;

						if(variante == null || matPos.Artikel.BasisArtikel == null)
							break;

						WertEinheit gewicht = variante.GewichtEinzel;

						// An article without a single weight is printed as 0 with unit "g", so the
						// columns are never left empty for a matched material.
						if(gewicht == null)
						{
							if(DCMatGewicht != null)
								Row[DCMatGewicht] = 0m;

							if(DCMatGewichtWE != null)
								Row[DCMatGewichtWE] = "g";

							break;
						}

						if(DCMatGewicht != null)
							Row[DCMatGewicht] = gewicht.Wert;

						if(DCMatGewichtWE != null)
							Row[DCMatGewichtWE] = gewicht.AktEinheit;

						break;
					}
				}
			}
		}

		/// <summary>
		/// Writes short text, long text and reference data, gated by the order's print option
		/// flags. ConvertRTF turns RTF into plain text for the short text only.
		/// </summary>
		private static void GetFertigungsauftragspositionKurzUndLangtext(Fertigungsauftrag FEAuftrag, FertigungsauftragPosition FAP,
			DataRow Row, DataColumn DCKurztext, DataColumn DCLangtext, DataColumn DCReferenzdaten, bool ConvertRTF)
		{
			if(FEAuftrag == null) throw new ArgumentNullException("Methode GetFertigungsauftragspositionKurzUndLangtext:\n" + "fertigungsauftrag darf nicht leer sein.");
			if(FAP == null) throw new ArgumentNullException("Methode GetFertigungsauftragspositionKurzUndLangtext:\n" + "Fertigunsauftragposition darf nicht leer sein.");
			if(Row == null) throw new ArgumentNullException("Methode GetFertigungsauftragspositionKurzUndLangtext:\n" + "Datenzeile darf nicht leer sein.");

			// Clears reference data first, so rows of other types than operation end up empty
			// rather than keeping an old value.
			if(DCReferenzdaten != null)
				Row[DCReferenzdaten] = String.Empty;

			Arbeitsgang arbeitsgang = null;

			// The operation is only resolved for visible positions with technology data; null
			// marks a deleted or hidden position below.
			if(!FAP.IsHidden && FAP.TechPosition != null)
				arbeitsgang = FAP.TechPosition.Arbeitsgang;

			// The short text is printed only when the AGKurztext bit is set in the order's print
			// options.
			if(DCKurztext != null && (FEAuftrag.Druckoptionen & (int)Druckoptionen.FADruckOptionen.AGKurztext) != 0)
			{
				if(FAP.Typ == FapTyp.Material)
				{
					if(FAP.TechPosition != null)
					{
						foreach(MaterialPosition matPos in FAP.TechPosition.MaterialCollection)
						{
							if(matPos.MatZuOrdnungID == FAP.TechPosMatZuordnungID)
							{
								Row[DCKurztext] = ConvertRTF ? RichTextConverter.ConvertToTextIfNot(matPos.Bemerkung) : matPos.Bemerkung;

								break;
							}
						}
					}
				}
				else if(FAP.Typ == FapTyp.Technologie)
				{
					if(FAP.TechPosition != null)
					{
						foreach(BaugruppenPosition baugruppe in FAP.TechPosition.BaugruppenCollection)
						{
							if(baugruppe.MatZuOrdnungID == FAP.TechPosMatZuordnungID)
							{
								Row[DCKurztext] = ConvertRTF ? RichTextConverter.ConvertToTextIfNot(baugruppe.Bemerkung) : baugruppe.Bemerkung;

								break;
							}
						}
					}
				}
				else if(FAP.Typ == FapTyp.Arbeitsgang)
				{
					if(arbeitsgang == null)
					{
						// For a deleted operation, the stored short text is printed only when its
						// plain text form is not empty.
						if(RichTextConverter.ConvertToTextIfNot(FAP.GelöschteFAPDaten?.KurzText) != String.Empty)
							Row[DCKurztext] = ConvertRTF ? RichTextConverter.ConvertToTextIfNot(FAP.GelöschteFAPDaten.KurzText) : FAP.GelöschteFAPDaten.KurzText;
					}
					else if(arbeitsgang.BeschreibungRTF != null)
					{
						if (FAP.TechPosition == null)
						{
							Row[DCKurztext] = RichTextConverter.EmptyRtf;
						}
						else
						{
							Row[DCKurztext] = ConvertRTF ? RichTextConverter.ConvertToTextIfNot(FAP.TechPosition.BeschreibungRTF) : FAP.TechPosition.BeschreibungRTF;
						}
					}
				}
				else if(arbeitsgang != null)
				{
					// Other types, such as machines or tools, take the short text of the first
					// in-house resource of the operation whose resource name equals the position's
					// name.
					foreach (var ressource in arbeitsgang.Eigenleistung.Ressourcen.Where(f => f != null))
					{
						if(ressource.Ressource != null && ressource.Ressource.Bezeichnung == FAP.Bezeichnung)
						{
							Row[DCKurztext] = ConvertRTF ? RichTextConverter.ConvertToTextIfNot(ressource.KurzText) : ressource.KurzText;

							break;
						}
					}
				}
			}


			if(DCLangtext != null && (FEAuftrag.Druckoptionen & (int)Druckoptionen.FADruckOptionen.AGLangtext) != 0)
			{
				if(FAP.Typ == FapTyp.Arbeitsgang)
				{
					// The long text of the technology position is printed as stored, whatever
					// ConvertRTF says. Other types get an empty string.
					if(arbeitsgang != null && arbeitsgang.Langtext != null)
						Row[DCLangtext] = FAP.TechPosition == null ? String.Empty : FAP.TechPosition.Langtext;
				}
				else
					Row[DCLangtext] = String.Empty;
			}


			if(DCReferenzdaten != null)
			{
				// Only operations fill reference data; a hidden or deleted operation gets an empty
				// string.
				if(FAP.Typ == FapTyp.Arbeitsgang)
				{
					if(DCReferenzdaten != null)
						Row[DCReferenzdaten] = arbeitsgang == null ? String.Empty : arbeitsgang.Referenzdaten;
				}
			}
		}
	}
}

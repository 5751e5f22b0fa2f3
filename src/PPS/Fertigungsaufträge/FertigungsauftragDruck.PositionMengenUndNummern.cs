/*
 * Fills the columns of one print-report DataRow from a production order position
 * (FertigungsauftragPosition): quantities, the variable and fixed material quantities, and the
 * numbers, descriptions, supplier and storage data. The three static methods each take the
 * position, the target row and a set of optional columns. A null column is skipped, so each caller
 * picks which fields its report gets. Material data comes from the MaterialPosition of the
 * position's TechPosition whose MatZuOrdnungID equals FAP.TechPosMatZuordnungID; the first match
 * is used.
 */
using System;
using System.Data;
using WindowsControlLibrary;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.Misc;
using WindowsControlLibrary.SpecialControls.Einheiten;
using WindowsControlLibrary.ZephirEinrichtung;
using Daten;
using PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung;
using WaWi.Artikel.Artikelstamm;
using WaWi.Artikel.Lagerverwaltung;
using WaWi.Geschäftspartner;

namespace PPS.Fertigungsaufträge
{
	public abstract partial class FertigungsauftragDruck
	{
		/// <summary>
		/// Writes target, actual, difference, scrap and rework quantities into the row, and throws
		/// ArgumentNullException when FAP or Row is null. Target quantities appear only for
		/// Material and Technologie positions that are not hidden, and for Arbeitsgang positions.
		/// The other quantities appear for all three of these types. Positions of any other type
		/// leave the row unchanged.
		/// </summary>
		private static void GetFertigungsauftragspositionMengenDaten(FertigungsauftragPosition FAP,
			DataRow Row,
			DataColumn DCSoll,
			DataColumn DCSollEinheit,
			DataColumn DCIst,
			DataColumn DCIstEinheit,
			DataColumn DCDifferenz,
			DataColumn DCDifferenzEinheit,
			DataColumn DCAusschuss,
			DataColumn DCAusschussEinheit,
			DataColumn DCNacharbeit,
			DataColumn DCNacharbeitEinheit)
		{
			if (FAP == null)
			{
				throw new ArgumentNullException("Methode GetFertigungsauftragspositionMengenDaten:\nFertigunsauftragposition darf nicht leer sein.");
			}
			if (Row == null)
			{
				throw new ArgumentNullException("Methode GetFertigungsauftragspositionMengenDaten:\nDatenzeile darf nicht leer sein.");
			}
			if (FAP.SollGesamtmenge != null)
			{
				if (DCSoll != null)
				{
					if (FAP.Typ == FapTyp.Material || FAP.Typ == FapTyp.Technologie)
					{
						if (!FAP.IsHidden)
						{
							// With a separate unit column, the value goes in as a number rounded
							// to MengenAngabenNKS_PPS decimal places. Without one, it goes in as
							// text formatted with MengenNKSFormat. Every quantity below uses this
							// same pattern.
							if (DCSollEinheit != null)
							{
								Row[DCSoll] = FMath.Round(FAP.SollGesamtmenge.Wert,AktEinrichtung.MengenAngabenNKS_PPS);
							}
							else
							{
								Row[DCSoll] = FAP.SollGesamtmenge.ToString(MengenNKSFormat);
							}
						}
					}
					else if (FAP.Typ == FapTyp.Arbeitsgang)
					{
						if (DCSollEinheit != null)
						{
							Row[DCSoll] = FMath.Round(FAP.SollGesamtmenge.Wert,AktEinrichtung.MengenAngabenNKS_PPS);
						}
						else
						{
							Row[DCSoll] = FAP.SollGesamtmenge.ToString(MengenNKSFormat);
						}
					}
				}
				if (DCSollEinheit != null)
				{
					if (FAP.Typ == FapTyp.Material || FAP.Typ == FapTyp.Technologie)
					{
						if (!FAP.IsHidden)
						{
							Row[DCSollEinheit] = FAP.SollGesamtmenge.AktEinheit.ToString();
						}
					}
					else if (FAP.Typ == FapTyp.Arbeitsgang)
					{
						Row[DCSollEinheit] = FAP.SollGesamtmenge.AktEinheit.ToString();
					}
				}
			}
			if (FAP.IstMenge != null)
			{
				if (FAP.Typ == FapTyp.Arbeitsgang || FAP.Typ == FapTyp.Material || FAP.Typ == FapTyp.Technologie)
				{
					if (DCIst != null)
					{
						if (DCIstEinheit != null)
						{
							Row[DCIst] = FMath.Round(FAP.IstMenge.Wert,AktEinrichtung.MengenAngabenNKS_PPS);
						}
						else
						{
							Row[DCIst] = FAP.IstMenge.ToString(MengenNKSFormat);
						}
					}
					if (DCIstEinheit != null)
					{						
						Row[DCIstEinheit] = FAP.IstMenge.AktEinheit.ToString();
						
					}
				}
			}
			// The difference is computed only when both quantities exist and their units share a
			// category. Otherwise the difference columns stay untouched. Example: target 100 and
			// actual 80 in the same category give 20, so there is still 20 to produce.
			if (FAP.SollGesamtmenge != null && FAP.IstMenge != null && FAP.SollGesamtmenge.AktEinheit.Kategorie == FAP.IstMenge.AktEinheit.Kategorie)
			{
				if (FAP.Typ == FapTyp.Arbeitsgang || FAP.Typ == FapTyp.Material || FAP.Typ == FapTyp.Technologie)
				{
					WertEinheit diffWE = FAP.SollGesamtmenge - FAP.IstMenge;
					
					if (DCDifferenz != null)
					{
						if (DCDifferenzEinheit != null)
						{
							Row[DCDifferenz] = FMath.Round(diffWE.Wert,AktEinrichtung.MengenAngabenNKS_PPS);
						}
						else
						{
							Row[DCDifferenz] = diffWE.ToString(MengenNKSFormat);
						}
					}
					if (DCDifferenzEinheit != null)
					{						
						Row[DCDifferenzEinheit] = diffWE.AktEinheit.ToString();

					}
				}
			}
			if (FAP.IstAusschuss != null && FAP.SollGesamtmenge != null)
			{
				// Scrap is converted into the unit of the target quantity so both print in the
				// same unit. The conversion runs before the type check, so it happens even for
				// positions whose type writes nothing.
				WertEinheit tmpWE = FAP.IstAusschuss;
				tmpWE.ConvertToNoException(FAP.SollGesamtmenge.AktEinheit);
				if (FAP.Typ == FapTyp.Arbeitsgang || FAP.Typ == FapTyp.Material || FAP.Typ == FapTyp.Technologie)
				{
					if (DCAusschuss != null)
					{
						if (DCAusschussEinheit != null)
						{
							Row[DCAusschuss] = FMath.Round(tmpWE.Wert,AktEinrichtung.MengenAngabenNKS_PPS);
						}
						else
						{
							Row[DCAusschuss] = tmpWE.ToString(MengenNKSFormat);
						}
					}
					if (DCAusschussEinheit != null)
					{						
						Row[DCAusschussEinheit] = tmpWE.AktEinheit.ToString();
						
					}
				}
			}
			// Rework is not converted and prints in its own unit.
			if (FAP.Nacharbeit != null)
			{
				if (FAP.Typ == FapTyp.Arbeitsgang || FAP.Typ == FapTyp.Material || FAP.Typ == FapTyp.Technologie)
				{
					if (DCNacharbeit != null)
					{
						if (DCNacharbeitEinheit != null)
						{
							Row[DCNacharbeit] = FMath.Round(FAP.Nacharbeit.Wert,AktEinrichtung.MengenAngabenNKS_PPS);
						}
						else
						{
							Row[DCNacharbeit] = FAP.Nacharbeit.ToString(MengenNKSFormat);
						}
					}
					if (DCNacharbeitEinheit != null)
					{						
						Row[DCNacharbeitEinheit] = FAP.Nacharbeit.AktEinheit.ToString();
						
					}
				}
			}
		}
		
		/// <summary>
		/// Writes the variable and fixed quantity of the matching material entry, and throws
		/// ArgumentNullException when FAP or Row is null. This happens only for Material positions
		/// with a TechPosition. If no entry matches, or the position is of another type, the
		/// columns stay untouched. Only the variable quantity also supplies the unit category
		/// description.
		/// </summary>
		private static void GetFertigungsauftragspositionMengenVarUndFixDaten(FertigungsauftragPosition FAP,
			DataRow Row,
			DataColumn DCMengeVar,
			DataColumn DCMengeVarWE,
			DataColumn DCMengeFix,
			DataColumn DCMengeFixWE,
			DataColumn DCMengeVarEinheitenkategorie)
		{
			if (FAP == null)
			{
				throw new ArgumentNullException("Methode GetFertigungsauftragspositionMengenVarUndFixDaten:\nFertigunsauftragposition darf nicht leer sein.");
			}
			if (Row == null)
			{
				throw new ArgumentNullException("Methode GetFertigungsauftragspositionMengenVarUndFixDaten:\nDatenzeile darf nicht leer sein.");
			}
			if (FAP.Typ == FapTyp.Material
				&& FAP.TechPosition != null)
			{
				foreach (MaterialPosition MP in FAP.TechPosition.MaterialCollection)
				{
					if (MP.MatZuOrdnungID == FAP.TechPosMatZuordnungID)
					{
						if (MP.MengeVar != null)
						{
							if (DCMengeVar != null)
							{
								Row[DCMengeVar] = FMath.Round(MP.MengeVar.Wert,AktEinrichtung.MengenAngabenNKS_PPS);
							}
							if (DCMengeVarWE != null)
							{
								Row[DCMengeVarWE] = MP.MengeVar.AktEinheit.ToString();
							}
							if (DCMengeVarEinheitenkategorie != null)
							{
								Row[DCMengeVarEinheitenkategorie] = MP.MengeVar.AktEinheit.Kategorie.Bezeichnung;
							}
						}
						if (MP.MengeFix != null)
						{
							if (DCMengeFix != null)
							{
								Row[DCMengeFix] = FMath.Round(MP.MengeFix.Wert,AktEinrichtung.MengenAngabenNKS_PPS);
							}
							if (DCMengeFixWE != null)
							{
								Row[DCMengeFixWE] = MP.MengeFix.AktEinheit.ToString();
							}
						}
						// The loop stops at the first matching entry, so any later entry with the
						// same ID is ignored.
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Writes identification, description, supplier, storage and work area columns for one
		/// position, and throws ArgumentNullException when FAP or Row is null. Default values are
		/// written first. Matching material data then overwrites them.
		/// </summary>
		private static void GetFertigungsauftragspositionNummernUndBezeichnungen(FertigungsauftragPosition FAP,
			DataRow Row,
			DataColumn DCNummer,
			DataColumn DCPositionsnummer,
			DataColumn DCBezeichnung,
			DataColumn DCBezeichnung2,
			DataColumn DCZeichnungsnummer,
			DataColumn DCLieferant,
			DataColumn DCLagerNummer,
			DataColumn DCLager,
			DataColumn DCLagerbereichNummer,
			DataColumn DCLagerbereich,
			DataColumn DCWerkbereichNummer,
			DataColumn DCWerkbereichBezeichnung,
			DataColumn DCTechpositionBezeichnung,
			DataColumn DCLeosVorhanden)
		{
			if (FAP == null)
			{
				throw new ArgumentNullException("Methode GetFertigungsauftragspositionNummernUndBezeichnungen:\nFertigunsauftragposition darf nicht leer sein.");
			}
			if (Row == null)
			{
				throw new ArgumentNullException("Methode GetFertigungsauftragspositionNummernUndBezeichnungen:\nDatenzeile darf nicht leer sein.");
			}
			if (DCLeosVorhanden != null)
				Row[DCLeosVorhanden] = 0;
			if (DCNummer != null)
			{
				Row[DCNummer] = FAP.KomponentenNummer;
			}
			if (DCPositionsnummer != null)
			{
				Row[DCPositionsnummer] = FAP.PositionsNummerText;
			}
			if (DCBezeichnung != null)
			{
				Row[DCBezeichnung] = FAP.Bezeichnung;
			}
			if (DCZeichnungsnummer != null)
			{
				// Preset to empty. It is replaced only by a matched material whose base article
				// has a drawing number.
				Row[DCZeichnungsnummer] = string.Empty;
			}
			if (FAP.Typ == FapTyp.Material
				&& FAP.TechPosition != null
				&& FAP.TechPosition.MaterialCollection.Count > 0)
			{
				foreach (MaterialPosition MP in FAP.TechPosition.MaterialCollection)
				{
					if (MP.MatZuOrdnungID == FAP.TechPosMatZuordnungID)
					{
						// Only an entry whose article and base article both exist overwrites the
						// presets. A match without them still ends the loop and leaves the
						// defaults in place.
						Variante variante = MP.Artikel;
						if (variante != null && MP.Artikel.BasisArtikel != null )
						{
							Basisartikel bas = variante.BasisArtikel;
							if (DCZeichnungsnummer != null
								&& bas.Zeichnungsnummer != null)
							{
								Row[DCZeichnungsnummer] = bas.Zeichnungsnummer;
							}
							if (DCBezeichnung != null)
							{
								// The print description of the material entry replaces the
								// position's own Bezeichnung written above.
								Row[DCBezeichnung] = MP.PrintBezeichnung;
							}
							if (DCBezeichnung2 != null)
							{
								Row[DCBezeichnung2] = variante.Beschreibung;
							}
							if (DCLeosVorhanden != null)
								Row[DCLeosVorhanden] = variante.LagerEinzelObjekte.Count > 0 ? 1 : 0;
						}
						break;
					}
				}
			}
			// Supplier priority runs as follows. A non-zero LieferantenID wins, and the supplier
			// is loaded by that ID. Next comes the supplier of the article's base article.
			// Otherwise the column gets an empty string.
			if (DCLieferant != null)
			{
				if (FAP.LieferantenID != 0)
				{
					Row[DCLieferant] = new WaWi.Geschäftspartner.Lieferant(FAP.LieferantenID).Nummer.ToString();
				}
				else if (FAP.WaWiArtikel != null && FAP.WaWiArtikel.BasisArtikel.Lieferant != null)
				{
					Row[DCLieferant] = FAP.WaWiArtikel.BasisArtikel.Lieferant.Nummer.ToString();
				}
				else
				{
					Row[DCLieferant] = string.Empty;
				}
			}
			// Storage data is taken from three sources in order: the article's default storage
			// place; the first storage variant's warehouse together with that warehouse's default
			// area; or empty strings. Both filled branches require a KomponentenID above 1. For
			// example, a KomponentenID of 0 or 1 always ends in the empty branch.
			if (FAP.KomponentenID > 1
				&& FAP.WaWiArtikel != null
				&& FAP.WaWiArtikel.DefaultLager != null)
			{
				LagerPlatz pLP = FAP.WaWiArtikel.DefaultLager;
				if (DCLager != null)
				{
					Row[DCLager] = pLP.Lager.Bezeichnung;
				}
				if (DCLagerNummer != null)
				{
					Row[DCLagerNummer] = pLP.Lager.Nummer;
				}
				if (DCLagerbereich != null)
				{
					Row[DCLagerbereich] = pLP.LagerBereich != null ? pLP.LagerBereich.Bezeichnung : string.Empty;
				}
				if (DCLagerbereichNummer != null)
				{
					Row[DCLagerbereichNummer] = pLP.LagerBereich != null ? pLP.LagerBereich.Nummer : string.Empty;
				}
			}
			else if (FAP.KomponentenID > 1
					 && FAP.WaWiArtikel != null
					 && FAP.WaWiArtikel.LagerVarianten.Count != 0)
			{
				// Only the first storage variant is used, even when the article is kept in several
				// warehouses.
				Lager L = FAP.WaWiArtikel.LagerVarianten[0].LagerBereich.Lager;
				if (DCLager != null)
				{
					Row[DCLager] = L != null ? L.Bezeichnung : string.Empty;
				}
				if (DCLagerNummer != null)
				{
					Row[DCLagerNummer] = L != null ? L.Nummer : string.Empty;
				}
				if (DCLagerbereich != null)
				{
					Row[DCLagerbereich] = L != null && L.DefaultBereich != null ? L.DefaultBereich.Bezeichnung : string.Empty;
				}
				if (DCLagerbereichNummer != null)
				{
					Row[DCLagerbereichNummer] = L != null && L.DefaultBereich != null ? L.DefaultBereich.Nummer : string.Empty;
				}
			}
			else
			{
				if (DCLager != null)
				{
					Row[DCLager] = string.Empty;
				}
				if (DCLagerNummer != null)
				{
					Row[DCLagerNummer] = string.Empty;
				}
				if (DCLagerbereich != null)
				{
					Row[DCLagerbereich] = string.Empty;
				}
				if (DCLagerbereichNummer != null)
				{
					Row[DCLagerbereichNummer] = string.Empty;
				}
			}
			if (DCWerkbereichNummer != null)
			{
				// Work area number and name come from the shared helpers GetDruckWerkbereichNummer
				// and GetDruckWerkbereichBezeichnung.
				Row[DCWerkbereichNummer] = GetDruckWerkbereichNummer(FAP);
			}
			if (DCWerkbereichBezeichnung != null)
			{
				Row[DCWerkbereichBezeichnung] = GetDruckWerkbereichBezeichnung(FAP);
			}
			if (DCTechpositionBezeichnung != null)
			{
				// This is empty when the position has no TechPosition or that position has no
				// Arbeitsgang.
				Row[DCTechpositionBezeichnung] = FAP.TechPosition?.Arbeitsgang?.Bezeichnung ?? "";
			}
		}
	}
}

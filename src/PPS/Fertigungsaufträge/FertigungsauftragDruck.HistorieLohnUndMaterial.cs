/*
 * Turns a production order (Fertigungsauftrag) into DataTables and DataSets that the shared
 * Drucken routine renders as forms: a grouped BDE history, customer allocations, wage-slip
 * positions, wage slips grouped by work area, and material slips and lists. Each table builder
 * first creates its column schema. It then adds rows by handing each new row, together with its
 * target columns, to Get… helper methods that fill those cells. The public print methods put the
 * tables into a DataSet, add DataRelations where the form needs parent–child data, and pass it
 * with module, mask and submask to Drucken, which returns the PreviewForm. The work-area wage slip
 * switches the static Werkbereich database cache on while it collects data and off again in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FormularModul;
using static FormularModul.Formularmasken;
using WindowsControlLibrary.Interfaces;
using PPS.Ressourcen.Mitarbeiter;

namespace PPS.Fertigungsaufträge
{
    /// <summary>
    ///     ein Drucksupport für den Fertigungsauftrage
    /// </summary>
    /// <remarks>
    ///     ein Drucksupport für den Fertigungsauftrage
    /// </remarks>
    public abstract partial class FertigungsauftragDruck
    {
        /// <summary>
        /// Builds the BDE history table. It returns only the columns, with no rows, unless the
        /// order's Druckoptionen has the BDEHistorie bit set. Entries are collected into blocks of
        /// related postings. A block is written only if, for each of the three filter IDs, that
        /// filter is 0 (off) or at least one entry of the block matches it. Written blocks
        /// alternate between "silber" and "nocolor" in the Spaltenfarbe column.
        /// </summary>
        private static DataTable HistoryInDataTable(Fertigungsauftrag FEAuftrag, int FilterFapID, int FilterArbeitskraftID, int FilterMaschinenID)
        {
            // Copies the history into a new list, so the sort and the append below work on this
            // list only.
            List<BdeHistorie> HistoryList = new List<BdeHistorie>(FEAuftrag.GetHistory());
            // Only the live history is sorted, and only when there are at least two entries.
            if (HistoryList.Count >= 2)
            {
                HistoryList.Sort(new FertigungsauftragHistoryComparerMitAGGeneric());
            }
            // History of deleted work steps is appended after the sort, so those entries always
            // come last, in the order GetHistoryGelöschteAG returns them.
            HistoryList.AddRange(FEAuftrag.GetHistoryGelöschteAG());
            // All columns except AuftragID are strings, so the helpers store already formatted
            // text.
            DataTable HistoryData = new DataTable(FertigungsauftragDruck.HistoryBDE);
            DataColumn colHistPos = new DataColumn("Position", typeof(string));
            DataColumn colHistBez = new DataColumn("Bezeichnung", typeof(string));
            DataColumn colHistEreignis = new DataColumn("Ereignis", typeof(string));
            DataColumn colHistMitarbeiter = new DataColumn("Mitarbeiter", typeof(string));
            DataColumn colHistMaschine = new DataColumn("Maschine", typeof(string));
            DataColumn colHistDatenEingetragenAm = new DataColumn("Eingetragen am", typeof(string));
            DataColumn colHistMenge = new DataColumn("Menge/Dauer", typeof(string));
            DataColumn colHistAuftragID = new DataColumn("AuftragID", typeof(int));
            DataColumn colHistSpaltenFarbe = new DataColumn("Spaltenfarbe", typeof(string));
            DataColumn colHistMengeEASollmenge = new DataColumn("Sollmenge", typeof(string));
            DataColumn colHistMengeEAIstmenge = new DataColumn("Istmenge", typeof(string));
            DataColumn colHistMengeEADiff = new DataColumn("Differenz", typeof(string));
            DataColumn colHistMengeEAAusschuss = new DataColumn("Ausschuss", typeof(string));
            DataColumn colHistMengeEANachArbeit = new DataColumn("Nacharbeit", typeof(string));
            DataColumn colHistMengeEAMehrArbeit = new DataColumn("Mehrarbeit", typeof(string));
            HistoryData.Columns.Add(colHistPos);
            HistoryData.Columns.Add(colHistBez);
            HistoryData.Columns.Add(colHistEreignis);
            HistoryData.Columns.Add(colHistMitarbeiter);
            HistoryData.Columns.Add(colHistMaschine);
            HistoryData.Columns.Add(colHistDatenEingetragenAm);
            HistoryData.Columns.Add(colHistMenge);
            HistoryData.Columns.Add(colHistAuftragID);
            HistoryData.Columns.Add(colHistSpaltenFarbe);
            HistoryData.Columns.Add(colHistMengeEASollmenge);
            HistoryData.Columns.Add(colHistMengeEAIstmenge);
            HistoryData.Columns.Add(colHistMengeEADiff);
            HistoryData.Columns.Add(colHistMengeEAAusschuss);
            HistoryData.Columns.Add(colHistMengeEANachArbeit);
            HistoryData.Columns.Add(colHistMengeEAMehrArbeit);
            // Reference values of the block being collected; each entry is compared against them
            // to decide whether it opens a new block.
            DateTime refEingetragenAm;
            refEingetragenAm = DateTime.MinValue;
            Boolean refIstZeitmeldung = false;
            int refFapId = 0;
            int refArbeitskraftId = 0;
            // A filter value of 0 means the filter is off, so its flag starts as already met. A
            // non-zero filter starts unmet until an entry of the block matches it.
            Boolean filterFapOn = FilterFapID == 0;
            Boolean filterArbeitskraftOn = FilterArbeitskraftID == 0;
            Boolean filterMaschinenOn = FilterMaschinenID == 0;
            // The first written block gets "silber". The flag flips only after a block has
            // actually been written, so blocks removed by the filters do not break the
            // alternation.
            Boolean eingefärbt = true;
            // Set from the first entry only and not changed when a block closes, so the BDE-input
            // test below always compares against the first entry's value.
            Boolean istBdeEingabe = true;
            // Alle Historiendatensätze behandeln
            if ((FEAuftrag.Druckoptionen & (int)Druckoptionen.FADruckOptionen.BDEHistorie) != 0)
            {
                // Rows of the current block; they enter the table only when the block closes and
                // passes the filters.
                List<DataRow> gruppenZeilen = new List<DataRow>();
                for (Int32 i = 0; i < HistoryList.Count; ++i)
                {
                    BdeHistorie currentHistoryObjekt = HistoryList[i];
                    // Null entries are skipped without a row. If the first entry is null, the
                    // references keep their start values (MinValue, 0, false).
                    if (currentHistoryObjekt != null)
                    {
                        // abwechselnder Hintergrund bei den Zeilen
                        DataRow currentDataRow = HistoryData.NewRow();
                        // The first entry seeds the references, so it always passes the comparison
                        // below and never closes a block on its own.
                        if (i == 0) {
                            refEingetragenAm = currentHistoryObjekt.EingetragenAm.Datum;
                            refIstZeitmeldung = currentHistoryObjekt.IstZeitmeldung;
                            refFapId = currentHistoryObjekt.FapID;
                            // An ArbeitskraftID of 0 never replaces the reference worker, so
                            // entries without a worker do not split a block.
                            if (currentHistoryObjekt.ArbeitskraftID != 0)
                                refArbeitskraftId = currentHistoryObjekt.ArbeitskraftID;
                            istBdeEingabe = currentHistoryObjekt.BDEEingabe;
                        }
                        // The window is ±30 seconds around the block's first timestamp, with
                        // exclusive bounds. The anchor moves only when a block closes. Example:
                        // 10:00:00, 10:00:20 and 10:00:40 give two blocks, because 10:00:40 is 40
                        // s after the anchor.
                        DateTime jetEingetragenAmMinus = refEingetragenAm.AddSeconds(-30);
                        DateTime jetEingetragenAmPlus = refEingetragenAm.AddSeconds(30);
                        // A new block starts when the position differs, the time is outside the
                        // window, or the BDE-input flag differs from the first entry's. For BDE
                        // inputs it also starts when a non-time entry follows a time-entry
                        // reference, or when a different non-zero worker appears. Since && binds
                        // tighter than ||, the Zeitmeldung test is its own alternative.
                        if ((currentHistoryObjekt.FapID != refFapId) || !((currentHistoryObjekt.EingetragenAm.Datum > jetEingetragenAmMinus) && (currentHistoryObjekt.EingetragenAm.Datum < jetEingetragenAmPlus))
                            || istBdeEingabe != currentHistoryObjekt.BDEEingabe 
                            || (currentHistoryObjekt.BDEEingabe && (!currentHistoryObjekt.IstZeitmeldung && refIstZeitmeldung || currentHistoryObjekt.FapID != refFapId 
                            || (currentHistoryObjekt.ArbeitskraftID != refArbeitskraftId && currentHistoryObjekt.ArbeitskraftID != 0)))) {
                            // The closing entry becomes the new anchor for time and Zeitmeldung
                            // before the previous block is flushed.
                            refEingetragenAm = currentHistoryObjekt.EingetragenAm.Datum;
                            refIstZeitmeldung = currentHistoryObjekt.IstZeitmeldung;
                            // Flushes the finished block only if all three filter flags are set,
                            // and only then flips the colour.
                            if (filterFapOn && filterArbeitskraftOn && filterMaschinenOn) {
                                foreach (DataRow r in gruppenZeilen)
                                {
                                    HistoryData.Rows.Add(r);
                                }
                                eingefärbt = !eingefärbt;
                            }
                            refFapId = currentHistoryObjekt.FapID;
                            if (currentHistoryObjekt.ArbeitskraftID != 0)
                                refArbeitskraftId = currentHistoryObjekt.ArbeitskraftID;
                            // Filter flags are reset for the new block; the current entry starts
                            // to meet them just below.
                            filterFapOn = FilterFapID == 0;
                            filterArbeitskraftOn = FilterArbeitskraftID == 0;
                            filterMaschinenOn = FilterMaschinenID == 0;
                            // Rows of a block that failed the filters are dropped here. They were
                            // created with NewRow but never added, so the table never holds them.
                            gruppenZeilen.Clear();
                        }
                        // The colour is read after any flip above, so the entry that opens a block
                        // already gets that block's colour.
                        currentDataRow[colHistSpaltenFarbe] = (eingefärbt) ? "silber" : "nocolor";
                        // Each flag can only turn on. One matching entry anywhere in the block is
                        // therefore enough, and the three filters may be met by different entries.
                        filterFapOn = filterFapOn || currentHistoryObjekt.FapID == FilterFapID;
                        filterArbeitskraftOn = filterArbeitskraftOn || currentHistoryObjekt.ArbeitskraftID == FilterArbeitskraftID;
                        filterMaschinenOn = filterMaschinenOn || currentHistoryObjekt.MaschinenID == FilterMaschinenID;
                        // Helpers fill the general data (order, position, designation, event,
                        // worker, machine, entry time) and the quantity data into the row. The row
                        // is only collected in the block list at this point.
                        GetBdeHistoryAllgemeineDaten(FEAuftrag, currentHistoryObjekt, currentDataRow, colHistAuftragID, colHistPos,
                                                     colHistBez, colHistEreignis, colHistMitarbeiter, colHistMaschine,
                                                     colHistDatenEingetragenAm);
                        GetBdeHistoryMengendaten(FEAuftrag, currentHistoryObjekt, currentDataRow, colHistMenge,
                                                 colHistMengeEASollmenge, colHistMengeEAIstmenge,
                                                 colHistMengeEAAusschuss, colHistMengeEANachArbeit, colHistMengeEAMehrArbeit, colHistMengeEADiff);
                        gruppenZeilen.Add(currentDataRow);
                    }
                }
                //letzte Zeile
                //geht bloß, wenns noch NICHT gefilter worden ist: setzt ein,was noch gesammelt worden ist, vor dem Filteraktionszeitpunkt
                if (filterFapOn && filterArbeitskraftOn && filterMaschinenOn) {
                    // The last block has no following entry to close it, so it is flushed here
                    // under the same filter rule.
                    foreach (DataRow r in gruppenZeilen)
                    {
                        HistoryData.Rows.Add(r);
                    }
                }
            }

            // With the option off or an empty history, the table has its columns but no rows.
            return HistoryData;
        }

        /// <summary>
        ///     Konvertiert WertEinheit in eine Gressere Einheit und erhält den das gleiche Wert
        /// </summary>
        /// <param name="WEEinheit"></param>
        /// <returns>WertEinheit</returns>
	private static WindowsControlLibrary.SpecialControls.Einheiten.WertEinheit InGrößereEinheit(WindowsControlLibrary.SpecialControls.Einheiten.WertEinheit WEEinheit)
	{
		// Moves the value into larger units while it is above 1000, and returns null for null
		// input.
		if (WEEinheit == null) return null;
		decimal runden;
		// The value is converted while its floor exceeds 1000. Exactly 1000 stays, because the
		// body breaks on <= 1000 even though the loop condition lets it in. Example: 1000.7 floors
		// to 1000 and is kept. 1500 is converted once, and the loop repeats while the new value is
		// still 1000 or more. The loop update reads the unfloored Wert; the floor is taken again
		// at the top of the body.
		for (runden = Math.Floor(WEEinheit.Wert); runden >= decimal.Parse("1000"); runden = WEEinheit.Wert)
		{
			runden = Math.Floor(WEEinheit.Wert);
			if (runden <= decimal.Parse("1000"))
				break;
			// The converted WertEinheit replaces the local one, so the next check sees the value
			// in the new unit.
			WEEinheit = WindowsControlLibrary.SpecialControls.Einheiten.WertEinheit.UmrechnenGrößereEinheit(WEEinheit);
		}
		return WEEinheit;
	}

        /// <summary>
        /// Builds the customer table with one row per non-null entry of BelegZuordnungCollection. A
        /// null or empty collection yields a table with columns only. Some column names come from
        /// FertigungsauftragDruck constants and some are literals; the form has to use the same
        /// names.
        /// </summary>
        private static DataTable KundenInDataTable(Fertigungsauftrag FEAuftrag)
        {
            DataTable KundenData = new DataTable(FertigungsauftragDruck.Kunden);
            DataColumn colKundenBezeichnung = new DataColumn("Kundenbezeichnung", typeof(string));
            DataColumn colBelegNummer = new DataColumn("Belegnummer", typeof(string));
            DataColumn colFAK_Kundennummer = new DataColumn(FertigungsauftragDruck.AuftragKundennr, typeof(string));
            DataColumn colFAK_Kundenbezeichnung = new DataColumn(FertigungsauftragDruck.AuftragKundenBez, typeof(string));
            DataColumn colKundenLiefertermin = new DataColumn("Liefertermin", typeof(System.DateTime));
            DataColumn colKundenMenge = new DataColumn(FertigungsauftragDruck.Menge, typeof(string));
            DataColumn colKundenZusatzMenge = new DataColumn("Zusatzmenge", typeof(string));
            DataColumn colAuftragID = new DataColumn("AuftragID", typeof(int));
            DataColumn colKundenIstMenge = new DataColumn("IstMenge", typeof(string));
            DataColumn colKundenLieferfrist = new DataColumn("Lieferfrist", typeof(string));
            DataColumn colKundenDifferenz = new DataColumn("Differenz", typeof(string));
            DataColumn colKundenBestellNr = new DataColumn("Bestellnummer", typeof(string));
            DataColumn colKundenLieferadresse = new DataColumn("Lieferadresse", typeof(string));
            KundenData.Columns.Add(colKundenBezeichnung);
            KundenData.Columns.Add(colBelegNummer);
            KundenData.Columns.Add(colFAK_Kundennummer);
            KundenData.Columns.Add(colFAK_Kundenbezeichnung);
            KundenData.Columns.Add(colKundenLiefertermin);
            KundenData.Columns.Add(colKundenMenge);
            KundenData.Columns.Add(colKundenZusatzMenge);
            KundenData.Columns.Add(colAuftragID);
            KundenData.Columns.Add(colKundenIstMenge);
            KundenData.Columns.Add(colKundenLieferfrist);
            KundenData.Columns.Add(colKundenDifferenz);
            KundenData.Columns.Add(colKundenBestellNr);
            KundenData.Columns.Add(colKundenLieferadresse);
            if (FEAuftrag.BelegZuordnungCollection != null && FEAuftrag.BelegZuordnungCollection.Count != 0)
            {
                for (int i = 0; i < FEAuftrag.BelegZuordnungCollection.Count; ++i)
                {
                    // The row is created before the null check but added only for a non-null
                    // allocation, so a skipped row never enters the table.
                    DataRow kundenRow = KundenData.NewRow();
                    // Every row carries the order's ID in AuftragID.
                    kundenRow[colAuftragID] = FEAuftrag.ID;
                    PPS.Fertigungsaufträge.ProduktionbedarfListen.BelegZuordnung BelegZuo = FEAuftrag.BelegZuordnungCollection[i];

                    if (BelegZuo != null)
                    {
                        // Each helper gets the row and the columns it fills: delivery address;
                        // customer, document and order numbers with the delivery date; quantities
                        // with their difference; and the delivery-period text.
                        GetKundenLieferAdresse(FEAuftrag, BelegZuo, kundenRow, colKundenLieferadresse);
                        GetKundennummern(BelegZuo, kundenRow, colKundenBezeichnung, colBelegNummer, colFAK_Kundennummer, colFAK_Kundenbezeichnung, colKundenLiefertermin, colKundenBestellNr);
                        GetKundenmengenUndDifferenz(FEAuftrag, BelegZuo, kundenRow, colKundenMenge, colKundenZusatzMenge, colKundenIstMenge, colKundenDifferenz);
                        GetLieferfristenZeitspanne(BelegZuo, kundenRow, colKundenLieferfrist);
                        KundenData.Rows.Add(kundenRow);
                    }
                }
            }
            return KundenData;
        }

        /// <summary>
        ///     Datatable für Lohnscheine erstellen dieser wird später gefüllt
        /// </summary>
        /// <param name="FEAuftrag">PPS.Fertigungsaufträge.Fertigungsauftrag</param>
        /// <returns>DataTable</returns>
        private static DataTable[] LohnPosInDataTable(Fertigungsauftrag FEAuftrag, Boolean IstLohnschein)
        {
            // Returns two tables in fixed order, and callers read them by index. Index 0 holds the
            // work-step positions. Index 1 holds the resource details: resource position, name,
            // operator and setter. Both are created empty here and filled together by
            // TechPosÜbernehmen from the order's Technologie, with IstLohnschein passed through.
            DataTable[] Arbeitsgaenge = new DataTable[2];
            DataTable LohnPosData = new DataTable(FertigungsauftragDruck.LohnPosTabelle);
            DataColumn colLohnPosID = new DataColumn(FertigungsauftragDruck.LohnPosID, typeof(int));
            DataColumn colLohnPosAuftragID = new DataColumn(FertigungsauftragDruck.LohnPosAuftragID, typeof(int));
            DataColumn colLohnPosWerkbereichID = new DataColumn(FertigungsauftragDruck.LohnPosWerkbereichID, typeof(int));
            DataColumn colLohnBez = new DataColumn(FertigungsauftragDruck.LohnPosBez, typeof(string));
            DataColumn colLohnBarcode = new DataColumn(FertigungsauftragDruck.LohnPosBarcode, typeof(string));
            DataColumn colLohnMenge = new DataColumn(FertigungsauftragDruck.LohnMenge, typeof(string));
            DataColumn colLohnNacharbeit = new DataColumn(FertigungsauftragDruck.LohnNacharbeit, typeof(string));
            DataColumn colLohnAusschuss = new DataColumn(FertigungsauftragDruck.LohnAusschuss, typeof(string));
            DataColumn colLohnTS = new DataColumn(FertigungsauftragDruck.LohnTS, typeof(string));
            DataColumn colLohnTWP = new DataColumn(FertigungsauftragDruck.LohnTWP, typeof(string));
            DataColumn colLohnTMP = new DataColumn(FertigungsauftragDruck.LohnTMP, typeof(string));
            DataColumn colLohnBemerkung = new DataColumn(FertigungsauftragDruck.LohnBemerkung, typeof(string));
            DataColumn colLohnReferenzDaten = new DataColumn(FertigungsauftragDruck.LohnReferenzdaten, typeof(string));

            LohnPosData.Columns.Add(colLohnPosID);
            LohnPosData.Columns.Add(colLohnPosAuftragID);
            LohnPosData.Columns.Add(colLohnPosWerkbereichID);
            LohnPosData.Columns.Add(colLohnBez);
            LohnPosData.Columns.Add(colLohnBarcode);
            LohnPosData.Columns.Add(colLohnMenge);
            LohnPosData.Columns.Add(colLohnNacharbeit);
            LohnPosData.Columns.Add(colLohnAusschuss);
            LohnPosData.Columns.Add(colLohnTS);
            LohnPosData.Columns.Add(colLohnTWP);
            LohnPosData.Columns.Add(colLohnTMP);
            LohnPosData.Columns.Add(colLohnBemerkung);
            LohnPosData.Columns.Add(colLohnReferenzDaten);
            Arbeitsgaenge[0] = LohnPosData;
            DataTable PosDetailsData = new DataTable(FertigungsauftragDruck.PosDetailsTabelle);
            DataColumn colLohnResPosID = new DataColumn(FertigungsauftragDruck.LohnResPosID, typeof(int));
            DataColumn colLohnResBez = new DataColumn(FertigungsauftragDruck.LohnResBez, typeof(string));
            DataColumn colLohnBearbeiter = new DataColumn(FertigungsauftragDruck.Bearbeiter, typeof(string));
            DataColumn colLohnEinrichter = new DataColumn(FertigungsauftragDruck.Einrichter, typeof(string));
            PosDetailsData.Columns.Add(colLohnResPosID);
            PosDetailsData.Columns.Add(colLohnResBez);
            PosDetailsData.Columns.Add(colLohnBearbeiter);
            PosDetailsData.Columns.Add(colLohnEinrichter);
            Arbeitsgaenge[1] = PosDetailsData;
            TechPosÜbernehmen(FEAuftrag, FEAuftrag.Technologie, LohnPosData, PosDetailsData, IstLohnschein);
            return Arbeitsgaenge;
        }

        /// <summary>
        ///     Die Druckmethode für die Lohnscheine nach Werkbereichen.
        /// </summary>
        /// <param name="FEAuftrag">PPS.Fertigungsaufträge.Fertigungsauftrag, der Auftrag</param>
        /// <param name="Quick">Boolean, ist das der Schnelldruck?</param>
        public static PreviewForm LohnscheinNachWerkbereichDrucken(PPS.Fertigungsaufträge.Fertigungsauftrag FEAuftrag, bool Quick, int FilterFapID, int FilterArbeitskraftID, int FilterMaschinenID)
        {
            // Prints wage slips grouped by work area. There is one row per own-production work
            // step directly under the main position, and a separator row between groups. A null
            // order throws ArgumentNullException.
            if (FEAuftrag == null)
                throw new ArgumentNullException(nameof(FEAuftrag));
            DataSet LohnMitWerkbereich = new DataSet();
            DataTable LohnNachWerkbereich = new DataTable("LSnachWB");
            DataColumn AufID = new DataColumn("AuftragID", typeof(int));
            DataColumn FaNr = new DataColumn("FaNr", typeof(string));
            DataColumn BestellungNr = new DataColumn("BestellungNr", typeof(string));
            DataColumn TechnologieNr = new DataColumn("TechnologieNr", typeof(string));
            DataColumn Bez1 = new DataColumn("Bez1", typeof(string));
            DataColumn Bez2 = new DataColumn("Bez2", typeof(string));
            DataColumn Arbeitsgang = new DataColumn(FertigungsauftragDruck.Arbeitsgang, typeof(string));
            DataColumn AgNr = new DataColumn("AGnr", typeof(string));
            DataColumn PosNr = new DataColumn("PosNr", typeof(string));
            DataColumn WerkBereID = new DataColumn(FertigungsauftragDruck.WerkbereichID, typeof(int));
            DataColumn WerkBer = new DataColumn(FertigungsauftragDruck.WerkbereichTable, typeof(string));
            DataColumn Maschine = new DataColumn("Maschine", typeof(string));
            DataColumn Mitarbeiter = new DataColumn("Mitarbeiter", typeof(string));
            DataColumn Vorgaben = new DataColumn("Vorgaben", typeof(string));
            DataColumn FAbc = new DataColumn("FAbc", typeof(string));
            DataColumn AGbc = new DataColumn("AGbc", typeof(string));
            DataColumn Menge = new DataColumn(FertigungsauftragDruck.Menge, typeof(string));
            DataColumn MengeWE = new DataColumn("MengeWE", typeof(string));
            DataColumn Dummy = new DataColumn("Dummy", typeof(int));
            DataColumn Lagerplatz = new DataColumn("Lagerplatz", typeof(string));
            LohnNachWerkbereich.Columns.Add(AufID);
            LohnNachWerkbereich.Columns.Add(FaNr);
            LohnNachWerkbereich.Columns.Add(BestellungNr);
            LohnNachWerkbereich.Columns.Add(TechnologieNr);
            LohnNachWerkbereich.Columns.Add(Bez1);
            LohnNachWerkbereich.Columns.Add(Bez2);
            LohnNachWerkbereich.Columns.Add(Arbeitsgang);
            LohnNachWerkbereich.Columns.Add(AgNr);
            LohnNachWerkbereich.Columns.Add(PosNr);
            LohnNachWerkbereich.Columns.Add(WerkBereID);
            LohnNachWerkbereich.Columns.Add(WerkBer);
            LohnNachWerkbereich.Columns.Add(Maschine);
            LohnNachWerkbereich.Columns.Add(Mitarbeiter);
            LohnNachWerkbereich.Columns.Add(Vorgaben);
            LohnNachWerkbereich.Columns.Add(FAbc);
            LohnNachWerkbereich.Columns.Add(AGbc);
            LohnNachWerkbereich.Columns.Add(Menge);
            LohnNachWerkbereich.Columns.Add(MengeWE);
            LohnNachWerkbereich.Columns.Add(Dummy);
            LohnNachWerkbereich.Columns.Add(Lagerplatz);

            #region Aufbau der Datentabelle für Lohnscheine nach Werkbereichen

            // Rows are stored per group key. The list beside it keeps the keys in the order they
            // first appear, and the output follows that list rather than the sorted key order.
            SortedList<int, List<DataRow>> datenNachWerkbereichID = new SortedList<int, List<DataRow>>();
            List<int> alleWerkbereicheID = new List<int>();

            try
            {
                // Switches the static Werkbereich cache on for the work-area lookups below. The
                // finally block sets it to false, also on an exception. It does not restore an
                // earlier value.
                PPS.Organisationseinheiten.Werkbereich.CacheDataFromDB = true;
                List<FertigungsauftragPosition> ags = new List<FertigungsauftragPosition>();
                // Only direct children of the main position count, and only work steps whose tech
                // position allows own production (CanEigenleistung). Without a main position the
                // list stays empty and the form gets no rows.
                if (FEAuftrag.HauptPosition != null)
                {
                    foreach (FertigungsauftragPosition fapChild in FEAuftrag.HauptPosition.UnterPositionen)
                    {
                        if (fapChild.Typ == WindowsControlLibrary.Interfaces.FapTyp.Arbeitsgang 
                            && fapChild.TechPosition != null && fapChild.TechPosition.CanEigenleistung)
                        {
                            ags.Add(fapChild);
                        }
                    }
                }
                // Sorting here fixes the order of rows inside each group and the order in which
                // groups first appear.
                ags.Sort(new GenericFertigungsauftragPositionComparer());

                // The order's document numbers joined with ", ". When the result is longer than
                // two characters, "  /  " is appended, e.g. "B1, B2  /  ", and the whole text is
                // prefixed to the order number below.
                string belegNummern = string.Join(", ", ProduktionbedarfListen.BelegZuordnung.BelegNummern(FEAuftrag.ID));
                if (belegNummern.Length > 2)
                    belegNummern += "  /  ";

                foreach (FertigungsauftragPosition childAG in ags)
                {
                    
                    // One row per work step; it is added to the table only after grouping.
                    DataRow formularRow = LohnNachWerkbereich.NewRow();

                    // The helpers take a fixed list of target columns; null is passed where this
                    // table has no matching column.
                    GetFertigungsauftragAllgemeineDaten(FEAuftrag, formularRow, AufID, null, FaNr, null, null, null, null, null, Lagerplatz);
                    GetFertigungsauftragNummernUndBezeichnungen(FEAuftrag, formularRow, TechnologieNr, null, null, null, null, null, null, null, null, null, Bez2);
                    GetFertigungsauftragNummernUndBezeichnungen(FEAuftrag, formularRow, null, Bez1, null, null, null, null, null, null, null, null, null);
                    GetFertigungsauftragpositionIDs(FEAuftrag, childAG, formularRow, null, null, FAbc, AGbc, WerkBereID);
                    GetFertigungsauftragspositionNummernUndBezeichnungen(childAG, formularRow, AgNr, PosNr, Arbeitsgang, null, null, null, null, null, null, null, null, null, null, null);
                    GetFertigungsauftragspositionMengenDaten(childAG, formularRow, Menge, MengeWE, null, null, null, null, null, null, null, null);
                    GetFertigungsauftragspositionKurzUndLangtext(FEAuftrag, childAG, formularRow, Vorgaben, null, null, true);
                    // With no document numbers, belegNummern is empty and FaNr keeps its value.
                    formularRow[FaNr] = belegNummern + formularRow[FaNr];
                    // An empty quantity prints as "0" with an empty unit.
                    if (formularRow[Menge] == null || Convert.IsDBNull(formularRow[Menge]))
                    {
                        formularRow[Menge] = "0";
                        formularRow[MengeWE] = string.Empty;
                    }
                    else
                    {

                        string mengeText;
                        decimal decMenge = Convert.ToDecimal(formularRow[Menge]);
                        // Formats with four decimals in the current culture, then removes at most
                        // four trailing zeros. Example: 12.5 → "12,5000" → "12,5"; 100 →
                        // "100,0000" → "100,". Only four zeros are removed, so zeros of the
                        // integer part stay.
                        mengeText = decMenge.ToString("n4");
                        for (int i = 0; i < 4; i++)
                        {
                            if (mengeText[mengeText.Length - 1] == '0')
                                mengeText = mengeText.Substring(0, mengeText.Length - 1);
                        }
                        // Drops the comma left behind when all four decimals were zero, e.g.
                        // "100," → "100".
                        if (mengeText.EndsWith(","))
                            mengeText = mengeText.Substring(0, mengeText.Length - 1);

                        formularRow[Menge] = mengeText;
                    }
                    // die Werkbereiche sammeln
                    SortedList<int, PPS.Organisationseinheiten.Werkbereich> werkbereiche = new SortedList<int, PPS.Organisationseinheiten.Werkbereich>();
                    // -1 means the step has no work area of its own. An area of its own is always
                    // listed first and used as the group key.
                    int werkbereichID = -1;
                    // A step without TechPosition leaves arbeitsgang null, and then no resources
                    // are read.
                    PPS.Planung.Arbeitsgänge.Arbeitsgang arbeitsgang = childAG.TechPosition?.Arbeitsgang; 
                    if (arbeitsgang?.Werkbereich != null)
                    {
                        werkbereiche.Add(arbeitsgang.Werkbereich.ID, arbeitsgang.Werkbereich);
                        werkbereichID = arbeitsgang.Werkbereich.ID;
                    }

                    string mitarbeiter = string.Empty;
                    string maschinen = string.Empty;
                    string werkbereicheStr = string.Empty;
                    if (arbeitsgang != null) { 
                        // Each own-production resource adds its work areas and its name. Single
                        // workers and machines add their own area; pools and worker groups add all
                        // areas from LoadWerkbereichIDs. IsHumanRessource decides whether the name
                        // goes to the worker or the machine text, except for worker groups, which
                        // always go to workers.
                        foreach (PPS.Planung.Arbeitsgänge.EigenleistungRessourcen EigenLeistungRessource in arbeitsgang.Eigenleistung.Ressourcen)
                        {
                            if (EigenLeistungRessource.Ressource.FapTyp == WindowsControlLibrary.Interfaces.FapTyp.Arbeitskraft
                                || EigenLeistungRessource.Ressource.FapTyp == WindowsControlLibrary.Interfaces.FapTyp.Maschine)
                            {
                                if (EigenLeistungRessource.Ressource.Werkbereich != null && !werkbereiche.ContainsKey(EigenLeistungRessource.Ressource.Werkbereich.ID))
                                    werkbereiche.Add(EigenLeistungRessource.Ressource.Werkbereich.ID, EigenLeistungRessource.Ressource.Werkbereich);
                                if (EigenLeistungRessource.Ressource.IsHumanRessource)
                                    mitarbeiter += EigenLeistungRessource.Ressource.Bezeichnung + "; ";
                                else
                                    maschinen += EigenLeistungRessource.Ressource.Bezeichnung + "; ";
                            }
                            else if (EigenLeistungRessource.Ressource.FapTyp == WindowsControlLibrary.Interfaces.FapTyp.Arbeitskraftpool
                                || EigenLeistungRessource.Ressource.FapTyp == WindowsControlLibrary.Interfaces.FapTyp.Maschinenpool)
                            {
                                // Pools are cast to PoolBase to read their work-area IDs.
                                // GetWerkbereich is called only for IDs not collected yet.
                                foreach (int poolWBID in ((PPS.Ressourcen.Pool.PoolBase)EigenLeistungRessource.Ressource).LoadWerkbereichIDs())
                                {
                                    if (!werkbereiche.ContainsKey(poolWBID))
                                        werkbereiche.Add(poolWBID, PPS.Organisationseinheiten.Werkbereich.GetWerkbereich(poolWBID));
                                }
                                if (EigenLeistungRessource.Ressource.IsHumanRessource)
                                    mitarbeiter += EigenLeistungRessource.Ressource.Bezeichnung + "; ";
                                else
                                    maschinen += EigenLeistungRessource.Ressource.Bezeichnung + "; ";
                            }
                            else if (EigenLeistungRessource.Ressource.FapTyp == WindowsControlLibrary.Interfaces.FapTyp.Arbeitskraftgruppe)
                            {
                                // Worker groups are handled like pools, but the cast is to
                                // ArbeitskraftGruppe.
                                foreach (int poolWBID in ((ArbeitskraftGruppe)EigenLeistungRessource.Ressource).LoadWerkbereichIDs())
                                {
                                    if (!werkbereiche.ContainsKey(poolWBID))
                                        werkbereiche.Add(poolWBID, PPS.Organisationseinheiten.Werkbereich.GetWerkbereich(poolWBID));
                                }
                                mitarbeiter += EigenLeistungRessource.Ressource.Bezeichnung + "; ";
                            }
                            else if (EigenLeistungRessource.Ressource.FapTyp == WindowsControlLibrary.Interfaces.FapTyp.Werkzeug)
                            {
                                if (EigenLeistungRessource.Ressource.Werkbereich != null && !werkbereiche.ContainsKey(EigenLeistungRessource.Ressource.Werkbereich.ID))
                                    werkbereiche.Add(EigenLeistungRessource.Ressource.Werkbereich.ID, EigenLeistungRessource.Ressource.Werkbereich);
                                // Tool names are written into the work-area text, so they appear
                                // before the area names added below.
                                werkbereicheStr += EigenLeistungRessource.Ressource.Bezeichnung + "; ";
                            }
                        }
                    }

                    

                    if (werkbereichID == -1)
                    {
                        // Without an area of its own, all collected areas are listed in ascending
                        // ID, the order the SortedList keeps.
                        foreach (PPS.Organisationseinheiten.Werkbereich werkbereich in werkbereiche.Values)
                            werkbereicheStr += werkbereich.Bereich.Bezeichnung + "; ";
                    }
                    else
                    {
                        // With an area of its own, that area comes first and the others follow in
                        // ID order without repeating it.
                        werkbereicheStr += werkbereiche[werkbereichID].Bereich.Bezeichnung + "; ";
                        foreach (PPS.Organisationseinheiten.Werkbereich werkbereich in werkbereiche.Values)
                            if (werkbereich.ID != werkbereichID)
                                werkbereicheStr += werkbereich.Bereich.Bezeichnung + "; ";
                    }
                    // Cuts the final "; ". A text of two characters or fewer is left as it is.
                    if (werkbereicheStr.Length > 2)
                        werkbereicheStr = werkbereicheStr.Substring(0, werkbereicheStr.Length - 2);
                    if (mitarbeiter.Length > 2)
                        mitarbeiter = mitarbeiter.Substring(0, mitarbeiter.Length - 2);
                    if (maschinen.Length > 2)
                        maschinen = maschinen.Substring(0, maschinen.Length - 2);
                    // A step with no work area, worker or machine gives no row. Otherwise, empty
                    // parts are shown as the translated "kein" or "keine".
                    if (!(werkbereicheStr.Length == 0 && maschinen.Length == 0 && mitarbeiter.Length == 0))
                    {
                        if (werkbereicheStr.Length == 0)
                            werkbereicheStr = WindowsControlLibrary.Globalization.Sprachtools.Translate("kein");
                        if (mitarbeiter.Length == 0)
                            mitarbeiter = WindowsControlLibrary.Globalization.Sprachtools.Translate("kein");
                        if (maschinen.Length == 0)
                            maschinen = WindowsControlLibrary.Globalization.Sprachtools.Translate("keine");
                        formularRow[Mitarbeiter] = mitarbeiter;
                        formularRow[Maschine] = maschinen;
                        formularRow[WerkBer] = werkbereicheStr;
                        // The group key is the step's own area, or else the lowest collected area
                        // ID. With no area at all the key stays -1, and all such steps share one
                        // group.
                        if (werkbereiche.Count > 0 && werkbereichID == -1)
                            werkbereichID = werkbereiche.Values[0].ID;
                        if (!datenNachWerkbereichID.ContainsKey(werkbereichID))
                        {
                            List<DataRow> drs = new List<DataRow>();
                            drs.Add(formularRow);
                            datenNachWerkbereichID.Add(werkbereichID, drs);
                            alleWerkbereicheID.Add(werkbereichID);
                        }
                        else
                            datenNachWerkbereichID[werkbereichID].Add(formularRow);
                    }
                }
            }
            finally
            {
                PPS.Organisationseinheiten.Werkbereich.CacheDataFromDB = false;
            }
            List<DataRow> sortedLohnZeilen = new List<DataRow>();

            // Each group is followed by a new row that only has Dummy set and acts as the
            // separator.
            foreach(int werkbereichID in alleWerkbereicheID)
            {
                List<DataRow> drs = datenNachWerkbereichID[werkbereichID];
                sortedLohnZeilen.AddRange(drs);
                DataRow r = LohnNachWerkbereich.NewRow();
                r[Dummy] = true;
                sortedLohnZeilen.Add(r);
            }
            // The separator after the last group is removed, so separators stand only between
            // groups: groups A and B give A rows, separator, B rows.
            if (sortedLohnZeilen.Count > 0)
                sortedLohnZeilen.RemoveAt(sortedLohnZeilen.Count - 1);
            // Rows enter the table only here, already in group order.
            foreach (DataRow r in sortedLohnZeilen)
            {
                LohnNachWerkbereich.Rows.Add(r);
            }
            #endregion
            LohnMitWerkbereich.Tables.Add(LohnNachWerkbereich);

            // Renders the one-table DataSet with the wage-list mask and the work-area submask.
            return FertigungsauftragDruck.Drucken(LohnMitWerkbereich, ModulNummer.PPSModul, Maske.Lohnliste, SubMaske.LohnListeWerkbereich, 0, Quick, null);
        }

        /// <summary>
        ///     Die Druckidee ist einen Materialentnahmeschein zu drucken
        /// </summary>
        /// <param name="MS">Der FA-Materialentnahmeschein</param>
        /// <param name="Quick">Quick Print?</param>
        /// <returns>FormularForm Print</returns>
        public static PreviewForm MAEntnahmescheinDrucken(PPS.Fertigungsaufträge.Lagerverwaltung.Materialentnahmeschein MS, bool Quick)
        {
            // eine Kontroller um zu sehen obs auch Übernahmen durchgefürht worden sind
            if (MS.Positionen.Count == 0)
            {
                // When the slip has no positions, the user gets a translated hint and null is
                // returned instead of a preview.
                Daten.VerweisManager.SendMessage(WindowsControlLibrary.Globalization.Sprachtools.Translate("Es wurden noch keine Materialübernahmen durchgeführt.\nSomit können keine Materialentnahmescheine gedruckt werden."), WindowsControlLibrary.Globalization.Sprachtools.S_Hinweis);
                return null;
            }
            DataSet MEDrucken = new DataSet("Materialentnahmeschein");
            // Each allocation gets the order position with the same ID, and the first match wins.
            // Allocations without a match keep their current Auftragsposition. The lookup scans
            // all positions for every allocation.
            List<FertigungsauftragPosition> allPositions = MS.Fertigungsauftrag.GetAllePositionen();
            foreach (PPS.Fertigungsaufträge.Lagerverwaltung.EntnahmeEinlagerungZuo zuordnung in MS.Positionen)
            {
                foreach (FertigungsauftragPosition position in allPositions)
                {
                    if (zuordnung.PositionID == position.ID)
                    {
                        zuordnung.Auftragsposition = position;
                        break;
                    }
                }
            }
            // The tables have to be in the DataSet before the relations below look them up by
            // name. The helpers must create tables named AuftragTabelle, "FAPTabelle" and
            // MaterialTabelle with the used columns, or the relations cannot be built.
            MEDrucken.Tables.Add(AuftragInDataTable(MS.Fertigungsauftrag));
            MEDrucken.Tables.Add(FAPsInDataTable(MS));
            MEDrucken.Tables.Add(MaterialscheinInDataTable(MS));
            DataColumn AuftragID = MEDrucken.Tables[FertigungsauftragDruck.AuftragTabelle].Columns[FertigungsauftragDruck.AuftragID];
            DataColumn FAPAuftragID = MEDrucken.Tables["FAPTabelle"].Columns["AuftragID"];
            // Links order to positions by AuftragID, and positions to material by FAPID and
            // dcMatFAPID. These relations are created with constraints, so adding them requires
            // unique parent keys and a parent for each non-null child key, otherwise Add throws.
            DataRelation AuftragFAP = new DataRelation("Auftrag-FAP", AuftragID, FAPAuftragID);
            MEDrucken.Relations.Add(AuftragFAP);
            DataColumn FAPID = MEDrucken.Tables["FAPTabelle"].Columns["FAPID"];
            DataColumn MatFAPID = MEDrucken.Tables[FertigungsauftragDruck.MaterialTabelle].Columns["dcMatFAPID"];
            DataRelation FAPMaterial = new DataRelation("FAP-Material", FAPID, MatFAPID);
            MEDrucken.Relations.Add(FAPMaterial);
            // Renders with the material-slip mask and the withdrawal-slip submask.
            return FertigungsauftragDruck.Drucken(MEDrucken, ModulNummer.PPSModul, Maske.Materialscheine, SubMaske.Materialentnahmeschein, 0, Quick, null);
        }

        /// <summary>
        ///     Druckt eine Matlieferliste für den PPS-Auftrag
        /// </summary>
        /// <param name="FEAuftrag">PPS.Fertigungsaufträge.Auftrag, der Fertigungsauftrag</param>
        /// <param name="Quick">Quickprint?</param>
        public static PreviewForm MAListeDrucken(Fertigungsauftrag FEAuftrag, bool Quick, int FilterFapID, int FilterArbeitskraftID, int FilterMaschinenID)
        {
            // A null order returns null rather than throwing.
            if (FEAuftrag == null)
                return null;
            DataSet Druck = new DataSet("Materialliste");
            // AlleTablesDrucken fills the DataSet with the three filters applied, and here false
            // for both flags.
            FertigungsauftragDruck.AlleTablesDrucken(Druck, FEAuftrag, FilterFapID, FilterArbeitskraftID, FilterMaschinenID, false, false);
            return FertigungsauftragDruck.Drucken(Druck, ModulNummer.PPSModul, Maske.Materialscheine, SubMaske.Materialliste, 0, Quick, null);
        }

        /// <summary>
        ///     Druckt eine Matlieferliste für den PPS-Auftrag mit Umsatzaufbereitung
        /// </summary>
        /// <param name="Auftrag">
        ///     PPS.Fertigungsaufträge.Auftrag, der Fertigungsauftrag
        /// </param>
        /// <param name="Quick">Quickprint?</param>
        public static PreviewForm MAListeMItUADruck(Fertigungsauftrag Auftrag, bool Quick, int FilterFapID, int FilterArbeitskraftID, int FilterMaschinenID)
        {
            // Differs from MAListeDrucken only in the DataSet name, the last flag to
            // AlleTablesDrucken (true here) and the submask. There is no null check, so a null
            // order goes straight to AlleTablesDrucken.
            DataSet Druck = new DataSet("MateriallistMitUA");
            FertigungsauftragDruck.AlleTablesDrucken(Druck, Auftrag, FilterFapID, FilterArbeitskraftID, FilterMaschinenID, false, true);
            return FertigungsauftragDruck.Drucken(Druck, ModulNummer.PPSModul, Maske.Materialscheine, SubMaske.MaterialListeMitUA, 0, Quick, null);
        }

        /// <summary>
        ///     Alle Materialbuchungen eines Fertigungsauftrages in eine Datatable schreiben
        /// </summary>
        /// <param name="FEAuftrag">PPS.Fertigungsaufträge.Fertigungsauftrag</param>
        /// <param name="Typen">die zu berücksichtigenden Positionstypen</param>
        private static DataTable MaterialienInDataTable(Fertigungsauftrag FEAuftrag, List<FapTyp> Typen)
        {
            // Collects the order's positions of the given types and leaves row building to
            // MaterialienInDataTablePositionen.
            return MaterialienInDataTablePositionen(FEAuftrag, FEAuftrag.GetAllePositionen(Typen));
        }

    }
}

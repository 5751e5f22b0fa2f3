/*
 * Builds the DataTables behind several production-order printouts. These are a production data
 * list split by work area, a quality-control card, wage-slip rows taken from technology positions,
 * and a text table of operations with their sub-positions. Each method walks the order's
 * HauptPosition.UnterPositionen and fills rows through shared Get… helpers. Those helpers receive
 * the target row and one column per field, with null passed for fields the table does not have.
 * The per-area method switches the static Werkbereich.CacheDataFromDB flag for its duration.
 * TextfelderInDataTable sorts the order's position lists in place before reading them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FormularModul;
using PPS.Betriebsmittel;
using PPS.Fertigungsaufträge.Druckoptionen;
using PPS.Fertigungsaufträge.ProduktionbedarfListen;
using PPS.Organisationseinheiten;
using PPS.Planung;
using PPS.Planung.Arbeitsgänge;
using PPS.Planung.Technologien;
using PPS.Planung.Technologien.PositionenUndCollections;
using PPS.Planung.Terminierung;
using WindowsControlLibrary;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.Misc;
using WindowsControlLibrary.SpecialControls.Einheiten;

// ReSharper disable SuggestVarOrType_SimpleTypes
namespace PPS.Fertigungsaufträge
{
    /// <summary>
    /// Enthält alle Tabellen, Felder und Methoden die für den Druck von Listen des Types FertigungsAuftrag nötig sind.
    /// </summary>
    public abstract partial class FertigungsauftragDruck
    {
        ///<summary>
        /// diese Methode soll verwendet werdenm wenn alle Werkbereiche geschrieben werden müssen und keine davon
        /// gefiltert werden sollen
        /// </summary>
        public static FormularModul.PreviewForm ProduktionsDLSNachWerkbereichDrucken(Fertigungsauftrag FEAuftrag, bool Quick, int FilterFapID, int FilterArbeitskraftID, int FilterMaschinenID)
        {
            // A missing order throws before any table is built, whereas QualitaetskontrollDruck
            // answers a null order by returning null.
            if (FEAuftrag == null)
            {
                throw new ArgumentNullException("Methode FremdleistungArtikelDataTable:\nAuftrag darf nicht leer sein.");
            }

            // Holds only the header table and the overall position table; the per-area position
            // table is handed to the report separately as a subreport source.
            DataSet LohnscheinSet = new DataSet();
            // Header table: one row per distinct work area found among the operations, each
            // repeating the order's general data plus that area's ID and name. For example,
            // operations in areas 5, 5 and 7 give two header rows.
            DataTable DtauftragsKopf = new DataTable("PDSLNachWerkbereich");
            DataColumn AuftragIDCol = DtauftragsKopf.Columns.Add("AuftragID", typeof(int));
            DataColumn AuftragsNummerCol = DtauftragsKopf.Columns.Add("FaNr", typeof(string));
            DataColumn KundeBestellNummerCol = DtauftragsKopf.Columns.Add("BestellungNr", typeof(string));
            DataColumn TechNummerCol = DtauftragsKopf.Columns.Add("TechnologieNr", typeof(string));
            DataColumn CreationDateCol = DtauftragsKopf.Columns.Add("Erstellungsdatum", typeof(string));
            DataColumn lieferterminCol = DtauftragsKopf.Columns.Add("Liefertermin", typeof(string));
            DataColumn Bez1Col = DtauftragsKopf.Columns.Add("Bez1", typeof(string));
            DataColumn Bez2Col = DtauftragsKopf.Columns.Add("Bez2", typeof(string));
            DataColumn WerkbereichIDCol = DtauftragsKopf.Columns.Add("AuftragWerkbereichID", typeof(int));
            DataColumn WerkbereichBezeichnung = DtauftragsKopf.Columns.Add("AuftragWerkbereich", typeof(string));
            DataColumn SollmengeCol = DtauftragsKopf.Columns.Add("Sollmenge", typeof(decimal));
            DataColumn SollmengeEinheitCol = DtauftragsKopf.Columns.Add("SollmengeEinheit", typeof(string));
            DataColumn ZusatzmengeCol = DtauftragsKopf.Columns.Add("Zusatzmenge", typeof(decimal));
            DataColumn ZusatzmengeEinheitCol = DtauftragsKopf.Columns.Add("ZusatzmengeEinheit", typeof(string));
            DataColumn technologieBemerkungCol = DtauftragsKopf.Columns.Add("TechnologieBemerkung", typeof(string));
            DataColumn auftragsLangtextCol = DtauftragsKopf.Columns.Add("FertigungsauftragLangtext", typeof(string));
            DataColumn lagerplatzCol = DtauftragsKopf.Columns.Add("Lagerplatz", typeof(string));

            // Overall table: one row per operation of the order, regardless of work area.
            DataTable DTallgemeinPos = new DataTable("PDSLNachWerkbereichZeileGesamt");
            DataColumn posGesamtIDCol = DTallgemeinPos.Columns.Add("PositionGesamtID", typeof(int));
            DataColumn posGesamtKomponentenIDCol = DTallgemeinPos.Columns.Add("PositionGesamtKomponentenID", typeof(int));
            DataColumn posGesamtKomponentenNummerCol = DTallgemeinPos.Columns.Add("PositionGesamtKomponentenNummer", typeof(string));
            DataColumn posGesamtAuftragsIDCol = DTallgemeinPos.Columns.Add("PositionGesamtAuftragsID", typeof(int));
            DataColumn posGesamtNummerCol = DTallgemeinPos.Columns.Add("PosistionGesamtNummer", typeof(string));
            DataColumn posGesamtBezeichnungCol = DTallgemeinPos.Columns.Add("PositionGesamtKomponentenBezeichnung", typeof(string));
            DataColumn posGesamtSollMengeCol = DTallgemeinPos.Columns.Add("PositionGesamtSollmenge", typeof(string));
            DataColumn posGesamtSollMengeEinheitCol = DTallgemeinPos.Columns.Add("PositionGesamtSollmengeWE", typeof(string));
            DataColumn posGesamtBemerkungCol = DTallgemeinPos.Columns.Add("PositionGesamtBemerkung", typeof(string));
            DataColumn posGesamtRüstenStartCol = DTallgemeinPos.Columns.Add("PositionGesamtRüstenStart", typeof(string));
            DataColumn posGesamtRüstenEndeCol = DTallgemeinPos.Columns.Add("PositionGesamtRüstenEnde", typeof(string));
            DataColumn posGesamtBearbeitenStartCol = DTallgemeinPos.Columns.Add("PositionGesamtBearbeitenStart", typeof(string));
            DataColumn posGesamtBearbeitenEndeCol = DTallgemeinPos.Columns.Add("PositionGesamtBearbeitenEnde", typeof(string));
            DataColumn posGesamtWerkbereichIDCol = DTallgemeinPos.Columns.Add("PositionGesamtWerkbereichID", typeof(int));
            DataColumn posGesamtWerkbereichCol = DTallgemeinPos.Columns.Add("PositionGesamtWerkbereich", typeof(string));

            // Per-area table: one row per operation, added inside the header loop for the area
            // that operation resolves to. Each operation matches exactly one key, so this table
            // ends up with as many rows as the overall table.
            DataTable DTindividuellePos = new DataTable("PDSLNachWerkbereichZeileIndividuell");
            DataColumn posIndividuellIDCol = DTindividuellePos.Columns.Add("PositionIndividuellID", typeof(int));
            DataColumn posIndividuellKomponentenIDCol = DTindividuellePos.Columns.Add("PositionIndividuellKomponentenID", typeof(int));
            DataColumn posIndividuellKomponentenNummerCol = DTindividuellePos.Columns.Add("PositionIndividuellKomponentenNummer", typeof(string));
            DataColumn posIndividuellAuftragsIDCol = DTindividuellePos.Columns.Add("PositionIndividuellAuftragsID", typeof(int));
            DataColumn posIndividuellNummerCol = DTindividuellePos.Columns.Add("PosistionIndividuellNummer", typeof(string));
            DataColumn posIndividuellBezeichnungCol = DTindividuellePos.Columns.Add("PositionIndividuellKomponentenBezeichnung", typeof(string));
            DataColumn posIndividuellSollMengeCol = DTindividuellePos.Columns.Add("PositionIndividuellSollmenge", typeof(string));
            DataColumn posIndividuellSollMengeEinheitCol = DTindividuellePos.Columns.Add("PositionIndividuellSollmengeWE", typeof(string));
            DataColumn posIndividuellBemerkungCol = DTindividuellePos.Columns.Add("PositionIndividuellBemerkung", typeof(string));
            DataColumn posIndividuellRüstenStartCol = DTindividuellePos.Columns.Add("PositionIndividuellRüstenStart", typeof(string));
            DataColumn posIndividuellRüstenEndeCol = DTindividuellePos.Columns.Add("PositionIndividuellRüstenEnde", typeof(string));
            DataColumn posIndividuellBearbeitenStartCol = DTindividuellePos.Columns.Add("PositionIndividuellBearbeitenStart", typeof(string));
            DataColumn posIndividuellBearbeitenEndeCol = DTindividuellePos.Columns.Add("PositionIndividuellBearbeitenEnde", typeof(string));
            DataColumn posIndividuellWerkbereichIDCol = DTindividuellePos.Columns.Add("PositionIndividuellWerkbereichID", typeof(int));
            DataColumn posIndividuellWerkbereichCol = DTindividuellePos.Columns.Add("PositionIndividuellWerkbereich", typeof(string));

            // The previous value of the static flag is kept so the finally block can put it back,
            // even when building the tables throws.
            var oldWerkbereichCacheState = Werkbereich.CacheDataFromDB;

            try
            {
                // Stays switched on for every GetDruckWerkbereichID and
                // GetDruckWerkbereichBezeichnung call made below, which are called repeatedly for
                // the same positions.
                Werkbereich.CacheDataFromDB = true;
                // Maps each work-area ID to the description of the first operation that produced
                // it.
                Dictionary<int, string> werkbereiche = new Dictionary<int, string>();
                // The operations shared by all three loops, in the order they appear under
                // HauptPosition.
                List<FertigungsauftragPosition> allgemeinePos = new List<FertigungsauftragPosition>();

                #region bestimmt alle Arbeitsgänge des Auftrags

                // Only direct children of HauptPosition with Typ Arbeitsgang are taken, so nested
                // positions and other types never appear. Without a HauptPosition all lists stay
                // empty and the report gets no header rows.
                if (FEAuftrag.HauptPosition != null)
                {
                    foreach (FertigungsauftragPosition unterPos in FEAuftrag.HauptPosition.UnterPositionen)
                        if (unterPos.Typ == FapTyp.Arbeitsgang)
                            allgemeinePos.Add(unterPos);
                }

                #endregion
                #region verteilt die ags auf die Listen

                // First pass only collects distinct areas. When two operations share an ID, the
                // description from the first one wins and later ones are not looked up.
                foreach (FertigungsauftragPosition ErP in allgemeinePos)
                {
                    // The same ID lookup is repeated in the filter loop further down, so both
                    // places must resolve an operation to the same area or it would fall under no
                    // header.
                    int werkbereichId = GetDruckWerkbereichID(ErP);
                    if (!werkbereiche.ContainsKey(werkbereichId))
                        werkbereiche.Add(werkbereichId, GetDruckWerkbereichBezeichnung(ErP));
                }

                #endregion
                #region baut Gesamtliste der Produktionsdatenliste

                // Fills the overall list. Null arguments mark fields this table has no column for.
                foreach (FertigungsauftragPosition ErP in allgemeinePos)
                {
                    DataRow gesamtposRow = DTallgemeinPos.NewRow();
                    GetFertigungsauftragpositionIDs(FEAuftrag, ErP, gesamtposRow, posGesamtKomponentenIDCol, posGesamtIDCol,
                                                    posGesamtAuftragsIDCol, null, posGesamtWerkbereichIDCol);
                    GetFertigungsauftragspositionNummernUndBezeichnungen(ErP, gesamtposRow, posGesamtKomponentenNummerCol, posGesamtNummerCol,
                                                                         posGesamtBezeichnungCol, null, null, null, null, null, null,
                                                                         null, null, posGesamtWerkbereichCol, null, null);
                    GetFertigungsauftragspositionMengenDaten(ErP, gesamtposRow, posGesamtSollMengeCol, posGesamtSollMengeEinheitCol,
                                                             null, null, null, null, null, null, null, null);
                    GetFertigungsauftragspositionKurzUndLangtext(FEAuftrag, ErP, gesamtposRow, posGesamtBemerkungCol, null, null, true);

                    DTallgemeinPos.Rows.Add(gesamtposRow);
                }

                #endregion
                #region baut individuelle werkbereichslisten

                // One header row per collected area, each rebuilt from the same order data.
                foreach (int wbID in werkbereiche.Keys)
                {
                    // Every helper below writes into this row, so all of them must run before it
                    // is added to the table.
                    DataRow auftragsrow = DtauftragsKopf.NewRow();
                    GetFertigungsauftragAllgemeineDaten(FEAuftrag, auftragsrow, AuftragIDCol, null, AuftragsNummerCol,
                                                        null, null, null, null, null, lagerplatzCol);
                    GetFertigungsauftragNummernUndBezeichnungen(
                        FEAuftrag,
                        auftragsrow,
                        TechNummerCol,
                        Bez1Col,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        Bez2Col);
                    GetFertigungsauftragTermindaten(FEAuftrag, auftragsrow, CreationDateCol, null, null, null, null, lieferterminCol, null);
                    GetFertigungsauftragMengenDaten(FEAuftrag, auftragsrow, SollmengeCol, SollmengeEinheitCol, ZusatzmengeCol,
                                                    ZusatzmengeEinheitCol, null, null);
                    GetFertigungsauftragKurzUndLangtexte(FEAuftrag, auftragsrow, auftragsLangtextCol, null, technologieBemerkungCol);
                    // Each non-null document assignment is passed the same row and the same
                    // order-number column. A null or empty collection leaves that column unset.
                    if (FEAuftrag.BelegZuordnungCollection != null && FEAuftrag.BelegZuordnungCollection.Count != 0)
                        foreach (BelegZuordnung bezu in FEAuftrag.BelegZuordnungCollection)
                            if (bezu != null)
                                GetKundennummern(bezu, auftragsrow, null, KundeBestellNummerCol, null, null, null, null);

                    // Set from the dictionary rather than from a helper. This is the key the inner
                    // loop filters operations by.
                    auftragsrow[WerkbereichIDCol] = wbID;
                    auftragsrow[WerkbereichBezeichnung] = werkbereiche[wbID];

                    // Re-scans all operations for each area, so the work grows with areas times
                    // operations.
                    foreach (FertigungsauftragPosition ErP in allgemeinePos)
                    {
                        // Only operations whose resolved area equals the current key get a row
                        // here, which splits the operations across the headers without overlap.
                        if (GetDruckWerkbereichID(ErP) == wbID)
                        {
                            DataRow posrow = DTindividuellePos.NewRow();
                            GetFertigungsauftragpositionIDs(FEAuftrag, ErP, posrow, posIndividuellKomponentenIDCol, posIndividuellIDCol,
                                                            posIndividuellAuftragsIDCol, null, posIndividuellWerkbereichIDCol);
                            GetFertigungsauftragspositionNummernUndBezeichnungen(ErP, posrow, posIndividuellKomponentenNummerCol, posIndividuellNummerCol,
                                                                                 posIndividuellBezeichnungCol, null, null, null, null, null, null,
                                                                                 null, null, posIndividuellWerkbereichCol, null, null);
                            GetFertigungsauftragspositionMengenDaten(ErP, posrow, posIndividuellSollMengeCol, posIndividuellSollMengeEinheitCol,
                                                                     null, null, null, null, null, null, null, null);
                            GetFertigungsauftragspositionKurzUndLangtext(FEAuftrag, ErP, posrow,
                                                                         posIndividuellBemerkungCol, null, null, true);


                            DTindividuellePos.Rows.Add(posrow);
                        }
                    }

                    // The header row is added after its operation rows, so the per-area table is
                    // filled area by area.
                    DtauftragsKopf.Rows.Add(auftragsrow);
                }

                #endregion

                // The per-area table is deliberately not added to the DataSet; it is supplied
                // through the subreport array instead.
                LohnscheinSet.Tables.Add(DtauftragsKopf);
                LohnscheinSet.Tables.Add(DTallgemeinPos);
                var productionsListenSets = new SubreportDataSource[1];
                // The subreport name is the same string as the table's own name.
                productionsListenSets[0] = new SubreportDataSource("PDSLNachWerkbereichZeileIndividuell", DTindividuellePos);

                // Hands the assembled set and the single subreport source to the overload that
                // builds the preview. The finally block still restores the cache flag after this
                // returns or throws.
                return ProduktionsDLSNachWerkbereichDrucken(LohnscheinSet, productionsListenSets);
            }
            finally
            {
                Werkbereich.CacheDataFromDB = oldWerkbereichCacheState;
            }
        }

        /// <summary>
        /// Quality-control card. A null order gives a null preview. Otherwise AlleTablesDrucken
        /// fills a named DataSet using the position, worker and machine filters with two false
        /// flags. Drucken then renders it with the PPS module, the Fertigungsauftrag mask, the
        /// Qualitaetskontrolle sub-mask, 0 and the Quick flag.
        /// </summary>
        public static PreviewForm QualitaetskontrollDruck(Fertigungsauftrag FA, bool Quick, int FilterID, int FilterArbeitskraftID,
                                                          int FilterMaschinenID)
        {
            if (FA == null)
                return null;

            var qualitaetsset = new DataSet("Qualitätskonntrollkarte");
            AlleTablesDrucken(qualitaetsset, FA, FilterID, FilterArbeitskraftID, FilterMaschinenID, false, false);

            return Drucken(qualitaetsset, ModulNummer.PPSModul, Formularmasken.Maske.Fertigungsauftrag,
                           Formularmasken.SubMaske.Qualitaetskontrolle, 0, Quick);
        }

        #region TechPosÜbernehmen
        
        /// <summary>
        /// Fills wage-slip rows and their detail rows from the order's direct sub-positions.
        /// Own-production positions always get a row. External-work positions get one only when
        /// IstLohnschein is true and the FLLohnschein option bit is set; anything else is skipped.
        /// Each wage row written here is followed by at least one detail row carrying the same
        /// PosID.
        /// </summary>
        private static void TechPosÜbernehmen(Fertigungsauftrag FEAuftrag, Technologie T, DataTable DTFELohnpos, DataTable DTPosDetails, bool IstLohnschein)
        {
            // Replacement quantity of 1, used when the computed processing quantity comes out as
            // exactly zero.
            int sindlosFaktor = 1;
            // Total order quantity divided by the technology's lot size. Below, it only decides
            // whether the LohnMenge column is written.
            WertEinheit auftragsMenge = FEAuftrag.MengeGesamt;
            auftragsMenge /= T.Losgröße;
            // Replaces the position collection on the technology object passed in with a fresh one
            // bound to it; the caller's object is changed by this call.
            T.Positioncollection = new TechnologiepositionCollection(T);
             if (FEAuftrag.HauptPosition != null)
            {
                foreach (FertigungsauftragPosition nfp in FEAuftrag.HauptPosition.UnterPositionen)
                {


                    // Both may be null when a position has no technology position or operation,
                    // which is why every access below uses null-conditional operators.
                    TechnologiePosition TP = nfp.TechPosition;
                    Arbeitsgang AG = TP?.Arbeitsgang;

                    if (nfp.IstEigenfertigung)
                    {
                        #region Lohnposition

                        // Own-production row.
                        var nextRow = DTFELohnpos.NewRow();
                        nextRow[LohnPosAuftragID] = FEAuftrag.ID;
                        // An own-production row without an operation gets area 0, while
                        // external-work rows get -1, so the two cases stay distinguishable.
                        nextRow[LohnPosWerkbereichID] = AG?.WerkbereichID ?? 0;
                        // Adding an int to a string concatenates: the enum's integer value is
                        // followed by the operation ID, so an enum value of 3 and ID 42 would give
                        // "342". With no operation, only the enum digits remain.
                        nextRow[LohnPosBarcode] = ((int) BarcodeEnum.PPS_Arbeitsgang) + AG?.ID.ToString();
                        nextRow[LohnPosID] = TP?.PosID ?? 0;
                        nextRow[LohnPosBez] = TP?.Arbeitsgang?.Bezeichnung ?? "";
                        // The RTF description is converted to plain text. A null TP passes null
                        // into the converter.
                        nextRow[LohnBemerkung] = RichTextConverter.ConvertToTextIfNot(TP?.BeschreibungRTF);
                        nextRow[LohnReferenzdaten] = AG?.Referenzdaten ?? "";


                        // Takes the processing quantity and, when a current unit is set, divides
                        // by its factor; for example, 500 with factor 1000 gives 0.5. A result of
                        // exactly 0 becomes the factor 1. A null TP leaves the value null.
                        decimal? menge = TP?.BearbeitungsMenge.Wert;

                        if (TP != null && TP.BearbeitungsMenge.AktEinheit != null)
                            menge = menge / TP.BearbeitungsMenge.AktEinheit.Faktor;
                        if (menge == 0)
                            menge = sindlosFaktor;

                        // Writes the position's total target quantity in MengenNKSFormat, or an
                        // empty string when that quantity is null.
                        if (auftragsMenge != null)
                            nextRow[LohnMenge] = nfp.SollGesamtmenge?.Wert.ToString(MengenNKSFormat) ?? "";
                        nextRow[LohnNacharbeit] = string.Empty;


                        // The scrap column is written only when a fixed scrap value exists;
                        // otherwise it stays DBNull. A null operation makes the whole chain null.
                        if (AG?.Eigenleistung.AusschussObjekt.AusschussFix != null)
                            nextRow[LohnAusschuss] = AG.Eigenleistung.AusschussObjekt.AusschussFix.ToString(MengenNKSFormat);

                        // Each time value is written only when present, so missing times remain
                        // DBNull here, whereas external-work rows get "-".
                        var zeitObjekt = AG?.Eigenleistung.Zeitobjekt;

                        if (zeitObjekt?.TWP != null)
                            nextRow[LohnTWP] = zeitObjekt.TWP.ToString(MengenNKSFormat);
                        if (zeitObjekt?.TMP != null)
                            nextRow[LohnTMP] = zeitObjekt.TMP.ToString(MengenNKSFormat);
                        if (zeitObjekt?.TS != null)
                            nextRow[LohnTS] = zeitObjekt.TS.ToString(MengenNKSFormat);

                        DTFELohnpos.Rows.Add(nextRow);

                        // One detail row per resource of the operation, with its bearbeiter and
                        // einrichter flags shown as translated yes/no text.
                        if (AG != null && AG.Eigenleistung.Ressourcen != null && AG.Eigenleistung.Ressourcen.Count > 0)
                        {
                            #region Ressource

                            foreach (EigenleistungRessourcen EigenLeistungRessource in AG.Eigenleistung.Ressourcen)
                            {
                                DataRow posdetrow = DTPosDetails.NewRow();
                                posdetrow[LohnResPosID] = TP?.PosID ?? 0;
                                posdetrow[LohnResBez] = EigenLeistungRessource.Ressource.Bezeichnung;
                                posdetrow[Bearbeiter] = EigenLeistungRessource.Bearbeiter ? Sprachtools.S_Ja : Sprachtools.S_Nein;
                                posdetrow[Einrichter] = EigenLeistungRessource.Einrichter ? Sprachtools.S_Ja : Sprachtools.S_Nein;
                                DTPosDetails.Rows.Add(posdetrow);
                            }

                            #endregion
                        }
                        else
                        {
                            #region Keine Ressource

                            // With no operation or no resources, a bare detail row with just the
                            // PosID is still added, so the wage row has a matching detail row.
                            DataRow posdetrow = DTPosDetails.NewRow();
                            posdetrow[LohnResPosID] = TP?.PosID ?? 0;
                            DTPosDetails.Rows.Add(posdetrow);

                            #endregion
                        }

                        #endregion
                    }

                    else if (IstLohnschein && (FEAuftrag.Druckoptionen &
                                               (int) FADruckOptionen.FLLohnschein) !=
                             0)
                    {
                        #region Fremdleistung

                        // External-work row: area -1, the same barcode scheme as own-production
                        // rows, and time columns filled with "-" instead of numbers.
                        var nextRow = DTFELohnpos.NewRow();
                        nextRow[LohnPosAuftragID] = FEAuftrag.ID;
                        nextRow[LohnPosWerkbereichID] = -1;
                        nextRow[LohnPosBarcode] = ((int) BarcodeEnum.PPS_Arbeitsgang) + AG?.ID.ToString();
                        nextRow[LohnPosID] = TP?.PosID ?? 0;
                        nextRow[LohnPosBez] = TP?.Arbeitsgang?.Bezeichnung ?? "";
                        // A translated "Fremdleistung" line is put in front of the converted
                        // position description.
                        nextRow[LohnBemerkung] =
                            Sprachtools.Translate("Fremdleistung\r\n") +
                            RichTextConverter.ConvertToTextIfNot(TP?.BeschreibungRTF);

                        // Unlike the own-production branch, the quantity column is left DBNull
                        // instead of empty when the position has no total target quantity.
                        if (auftragsMenge != null && nfp.SollGesamtmenge != null)
                            nextRow[LohnMenge] = nfp.SollGesamtmenge.Wert.ToString(MengenNKSFormat);

                        nextRow[LohnReferenzdaten] = AG?.Referenzdaten ?? "";
                        nextRow[LohnNacharbeit] = string.Empty;

                        nextRow[LohnTMP] = "-";
                        nextRow[LohnTWP] = "-";
                        nextRow[LohnTS] = "-";

                        DTFELohnpos.Rows.Add(nextRow);

                        // A single bare detail row keeps the one-detail-row-per-wage-row pairing
                        // for external work.
                        DataRow posdetrow = DTPosDetails.NewRow();
                        posdetrow[LohnResPosID] = TP?.PosID ?? 0;
                        DTPosDetails.Rows.Add(posdetrow);

                        #endregion
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds the operation ticket table. It has one row per operation, each followed by rows
        /// for that operation's sub-positions. Deleted operations are added in a second pass when
        /// the order's options ask for them.
        /// </summary>
        private static DataTable TextfelderInDataTable(Fertigungsauftrag FEAuftrag)
        {
            // The table name and several column names (Menge, LohnTS, SerienNr, LohnAusschuss)
            // come from shared constants, while the rest are literals. Report fields must match
            // both kinds exactly, including spellings such as "Bezeichung" and "ArbeitagangID".
            DataTable TextTable = new DataTable(Arbeitsgang);
           
            DataColumn ticketKennung = new DataColumn("Art", typeof(string));
            DataColumn ticketMenge = new DataColumn(Menge, typeof(string));
            DataColumn ticketPositionsNr = new DataColumn("Positionsnr", typeof(string));
            DataColumn ticketNummer = new DataColumn("Nummer", typeof(string));
            DataColumn ticketBez = new DataColumn("Bezeichung", typeof(string));
            DataColumn ticketTS = new DataColumn(LohnTS, typeof(string));
            DataColumn ticketTP = new DataColumn("TP", typeof(string));
            DataColumn ticketKurzText = new DataColumn("Kurztext", typeof(string));
            DataColumn ticketLangText = new DataColumn("Langtext", typeof(string));
            DataColumn auftragID = new DataColumn("AuftragID", typeof(int));
            DataColumn serienNr = new DataColumn(SerienNr, typeof(string));
            DataColumn ticketSollmenge = new DataColumn("Sollmenge", typeof(string));
            DataColumn ticketIstmenge = new DataColumn("Istmenge", typeof(string));
            DataColumn ticketAusschuss = new DataColumn(LohnAusschuss, typeof(string));
            DataColumn ticketNacharbeit = new DataColumn("Nacharbeit", typeof(string));
            DataColumn ticketDifferenz = new DataColumn("Differenz", typeof(string));
            DataColumn ticketRüstenStart = new DataColumn("RüstenStart", typeof(DateTime));
            DataColumn ticketRüstenEnde = new DataColumn("RüstenEnde", typeof(DateTime));
            DataColumn ticketBearbeitenStart = new DataColumn("BearbeitenStart", typeof(DateTime));
            DataColumn ticketBearbeitenEnde = new DataColumn("BearbeitenEnde", typeof(DateTime));
            DataColumn ticketWartezeit = new DataColumn("Wartezeit", typeof(string));
            DataColumn ticketUbergangszeit = new DataColumn("Übergangszeit", typeof(string));
            DataColumn ticketAnzahlDurchgaenge = new DataColumn("Anzahl_Durchgänge", typeof(string));
            DataColumn lagerplatzNr = new DataColumn("LagerplatzNr", typeof(string));
            DataColumn lagerplatzBezeichnung = new DataColumn("LagerplatzBezeichnung", typeof(string));
            DataColumn agStart = new DataColumn("ArbeitsgangStart", typeof(DateTime));
            DataColumn agEnde = new DataColumn("ArbeitsgangEnde", typeof(DateTime));
            DataColumn ticketArbeitsgangID = new DataColumn("ArbeitagangID", typeof(int));
           
            // Columns are added in a different order than they are declared (Differenz comes
            // before Ausschuss); column indexes follow this Add order.
            TextTable.Columns.Add(ticketKennung);
            TextTable.Columns.Add(ticketMenge);
            TextTable.Columns.Add(ticketPositionsNr);
            TextTable.Columns.Add(ticketNummer);
            TextTable.Columns.Add(ticketBez);
            TextTable.Columns.Add(ticketTS);
            TextTable.Columns.Add(ticketTP);
            TextTable.Columns.Add(ticketKurzText);
            TextTable.Columns.Add(ticketLangText);
            TextTable.Columns.Add(auftragID);
            TextTable.Columns.Add(serienNr);
            TextTable.Columns.Add(ticketSollmenge);
            TextTable.Columns.Add(ticketIstmenge);
            TextTable.Columns.Add(ticketDifferenz);
            TextTable.Columns.Add(ticketAusschuss);
            TextTable.Columns.Add(ticketNacharbeit);
            TextTable.Columns.Add(ticketRüstenStart);
            TextTable.Columns.Add(ticketRüstenEnde);
            TextTable.Columns.Add(ticketBearbeitenStart);
            TextTable.Columns.Add(ticketBearbeitenEnde);
            TextTable.Columns.Add(ticketWartezeit);
            TextTable.Columns.Add(ticketUbergangszeit);
            TextTable.Columns.Add(ticketAnzahlDurchgaenge);
            TextTable.Columns.Add(lagerplatzNr);
            TextTable.Columns.Add(lagerplatzBezeichnung);
            TextTable.Columns.Add(agStart);
            TextTable.Columns.Add(agEnde);
            TextTable.Columns.Add(ticketArbeitsgangID);
            
            //Arbeitgänge drucken
            if (FEAuftrag.HauptPosition != null && FEAuftrag.HauptPosition.UnterPositionen.Count >= 2)
                FEAuftrag.HauptPosition.UnterPositionen.Sort(new FertigungsauftragPositionComparer());

            // The sort just above reorders the order's own position list in place and runs whether
            // or not this option bit is set. Operation rows are produced only when the Arbeitsgang
            // bit is present in Druckoptionen.
            if (FEAuftrag.HauptPosition != null && (FEAuftrag.Druckoptionen & (int)FADruckOptionen.Arbeitsgang) != 0)
            {
                // Two passes when the AGgelöscht bit is set, otherwise one. Pass 0 reads the
                // visible sub-positions and pass 1 reads VerdeckteUnterPositionen, so deleted
                // operations always come after all visible ones.
                int listlength = (FEAuftrag.Druckoptionen & (int)FADruckOptionen.AGgelöscht) != 0 ? 2 : 1;
                for (int hiddencounter = 0; hiddencounter < listlength; hiddencounter++)
                {
                    //Wenn AGgelöschte AGs gedruckt werden sollen, wird über die Schleife einmal normal durchgegangen und
                    //dann noch einmal für die AGgelöscht werden. Einmal gehts über die Post-List, und noch einmal über
                    //die versteckte Postionsliste
                    foreach (FertigungsauftragPosition nfp in hiddencounter == 0 ? FEAuftrag.HauptPosition.UnterPositionen : FEAuftrag.HauptPosition.VerdeckteUnterPositionen)
                    {
                        // Only operations become top-level rows; other position types in these
                        // lists are skipped together with their sub-positions.
                        if (nfp.Typ == FapTyp.Arbeitsgang)
                        {
                            // Stays null for hidden positions and for positions without a
                            // technology position, and that null later suppresses time and text
                            // data on the sub-rows.
                            Arbeitsgang arbeitsgang = null;

                            DataRow tempposrow = TextTable.NewRow();
                            if (!nfp.IsHidden)
                            {
                                if (nfp.TechPosition != null)
                                    arbeitsgang = nfp.TechPosition.Arbeitsgang;
                            }
                            // Only the order ID and operation ID columns are passed here.
                            GetFertigungsauftragpositionIDs(FEAuftrag, nfp, tempposrow, null, null, auftragID, ticketArbeitsgangID,
                                                            null);
                            GetFertigungsauftragspositionAllgemeineDaten(FEAuftrag, nfp, tempposrow, ticketMenge, ticketAnzahlDurchgaenge,
                                                                         ticketBez, ticketNummer, ticketKennung, ticketPositionsNr, serienNr);
                            GetFertigungsauftragspositionMengenDaten(nfp, tempposrow, ticketSollmenge, null, ticketIstmenge, null, ticketDifferenz,
                                                                     null, ticketAusschuss, null, ticketNacharbeit, null);
                            // Three spans are read: set-up, processing, and with a null step the
                            // whole operation.
                            GetAgStartEnde(FEAuftrag, nfp, Arbeitsschritt.Rüsten, tempposrow, ticketRüstenStart, ticketRüstenEnde);
                            GetAgStartEnde(FEAuftrag, nfp, Arbeitsschritt.Durchlauf, tempposrow, ticketBearbeitenStart, ticketBearbeitenEnde);
                            GetAgStartEnde(FEAuftrag, nfp, null, tempposrow, agStart, agEnde);
                            // The operation row gets waiting and transition times in addition to
                            // TS and TP.
                            GetFertigungsauftragspositionZeitDaten(FEAuftrag, nfp, tempposrow, ticketTS, null, ticketTP, null, null, null, null, null,
                                                                   ticketWartezeit, null, ticketUbergangszeit, null);
                            GetFertigungsauftragspositionKurzUndLangtext(FEAuftrag, nfp, tempposrow, ticketKurzText, ticketLangText, null, false);

                            TextTable.Rows.Add(tempposrow);
                            // Both sub-lists are sorted in place, and only when they hold at least
                            // two entries, before being combined below.
                            if (nfp.UnterPositionen != null && nfp.UnterPositionen.Count >= 2)
                                nfp.UnterPositionen.Sort(new FertigungsauftragPositionComparer());
                            if (nfp.VerdeckteUnterPositionen != null && nfp.VerdeckteUnterPositionen.Count >= 2)
                                nfp.VerdeckteUnterPositionen.Sort(new FertigungsauftragPositionComparer());

                            // Hidden sub-positions are appended to the list returned by Klone, so
                            // sub-rows list visible ones first and then hidden ones, each block in
                            // comparer order.
                            var list = nfp.UnterPositionen.Klone();
                            list.AddRange(nfp.VerdeckteUnterPositionen); //funktioniert auch wenn item null, ist aber so schön kompakt
                            foreach (FertigungsauftragPosition item in list)
                            {
                                //FertigungsauftragPosition ist in der UnterPositionen und/oder VersteckteUnterpositionen-Liste evtl. null
                                if (item != null)
                                {
                                    DataRow SubRow = TextTable.NewRow();
                                    GetFertigungsauftragpositionIDs(FEAuftrag, item, SubRow, null, null, auftragID, null, null);
                                    GetFertigungsauftragspositionAllgemeineDaten(FEAuftrag, item, SubRow, ticketMenge, null, ticketBez, ticketNummer,
                                                                                 ticketKennung, ticketPositionsNr, serienNr);
                                    // Every sub-row gets storage data, whatever its type.
                                    GetFertigungsauftragpositionLagerDaten(item, SubRow, lagerplatzNr, lagerplatzBezeichnung);
                                    // Quantity columns are filled only for material and technology
                                    // sub-positions; other types leave them DBNull.
                                    if (item.Typ == FapTyp.Material || item.Typ == FapTyp.Technologie)
                                    {
                                        GetFertigungsauftragspositionMengenDaten(item, SubRow, ticketSollmenge, null, ticketIstmenge, null, ticketDifferenz,
                                                                                 null, ticketAusschuss, null, ticketNacharbeit, null);
                                    }
                                    // Runs only when the parent operation is visible and has an
                                    // operation object.
                                    if (arbeitsgang != null)
                                    {
                                        // Time data is taken from the parent operation nfp, not
                                        // from the sub-position, so every sub-row repeats its
                                        // operation's TS and TP.
                                        GetFertigungsauftragspositionZeitDaten(FEAuftrag, nfp, SubRow, ticketTS, null, ticketTP, null, null, null, null,
                                                                               null, null, null, null, null);
                                        // Text, by contrast, comes from the sub-position itself.
                                        GetFertigungsauftragspositionKurzUndLangtext(FEAuftrag, item, SubRow, ticketKurzText, ticketLangText, null,
                                                                                     true);
                                    }
                                    TextTable.Rows.Add(SubRow);
                                }
                            }
                        }
                    }
                }
            }

            // Row order: each operation followed by its sub-positions, visible operations first,
            // then deleted ones if requested. Without the Arbeitsgang bit or a HauptPosition the
            // table has columns but no rows.
            return TextTable;
        }
    }
}

/*
 * Builds the DataTables behind production-order printouts and hands the DataSets to the form
 * preview. Material rows come from the order positions: each group of fields is filled by a helper
 * that gets the new row and the target columns. Stock-object rows come from the material
 * assignment of each position's technology position. Issue-slip rows come from the slip's own
 * positions. The pack-instruction print puts three tables into one DataSet, and the positions
 * table first has the Packanweisung build its positions for the order's total quantity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using FormularModul;

using PPS.Fertigungsaufträge.Disposition.Programmgesteuert;
using PPS.Fertigungsaufträge.Lagerverwaltung;
using PPS.Planung.Technologien.PositionenUndCollections;
using PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung;

using WaWi.Artikel.Artikelstamm;
using WaWi.Artikel.Lagerverwaltung;
using WaWi.Geschäftspartner;
using WaWi.Pakete;

using WindowsControlLibrary.Base;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.Misc;
using WindowsControlLibrary.ZephirEinrichtung;

namespace PPS.Fertigungsaufträge
{
    /// <summary>
    /// Kapselt die Druckfunktionalität für Fertigungsaufträge.
    /// </summary>
    public abstract partial class FertigungsauftragDruck
    {
        /// <summary>
        /// Builds one material-table row per order position, after sorting the list with
        /// FertigungsauftragPositionComparer. A null list yields the table with all its columns but
        /// no rows. Each field group is written by a separate Get… helper that receives the row and
        /// the DataColumn objects it should fill, so a new printed field needs a column here plus a
        /// matching helper argument.
        /// </summary>
        private static DataTable MaterialienInDataTablePositionen(Fertigungsauftrag FEAuftrag,
            List<FertigungsauftragPosition> Positionen)
        {
            // The table takes the name held in MaterialTabelle, which MaterialscheinInDataTable
            // also uses with a different column set. A DataSet rejects two tables with the same
            // name and namespace, so only one of the two can sit in one DataSet.
            DataTable tbl = new DataTable(MaterialTabelle);

            DataColumn dcMatId = new DataColumn(MatID, typeof(int));
            DataColumn dcMatFapID = new DataColumn(MatFAPID, typeof(int));
            DataColumn dcMatAuftragID = new DataColumn(MatAuftragID, typeof(int));
            DataColumn dcMatWerkbereichID = new DataColumn(MatWerkbereichID, typeof(int));
            DataColumn dcMatNummer = new DataColumn(MatNummer, typeof(string));
            DataColumn dcMatPosNr = new DataColumn(MatPosNr, typeof(string));
            DataColumn dcMatBezeichnung = new DataColumn(MatBezeichnung, typeof(string));
            DataColumn dcMatArt = new DataColumn(MatArt, typeof(string));
            DataColumn dcMatSollmenge = new DataColumn(MatSollmenge, typeof(decimal));
            DataColumn dcMatSollmengeWE = new DataColumn(MatSollmengeWE, typeof(string));
            DataColumn dcMatAusschussmenge = new DataColumn(MatAusschussmenge, typeof(decimal));
            DataColumn dcMatAusschussmengeWE = new DataColumn(MatAusschussmengeWE, typeof(string));
            DataColumn dcMatMengeVariabel = new DataColumn(MatMengeVar, typeof(decimal));
            DataColumn dcMatMengeVariabelWE = new DataColumn(MatMengeVarWE, typeof(string));
            DataColumn dcMatMengeFix = new DataColumn(MatMengeFix, typeof(decimal));
            DataColumn dcMatMengeFixWE = new DataColumn(MatMengeFixWE, typeof(string));
            DataColumn dcMatMengeVarEinhKategorie = new DataColumn(MatMengeVarEinheitkategorie, typeof(string));
            DataColumn dcMatLieferant = new DataColumn(MatLieferant, typeof(string));
            DataColumn dcMatLagerNummer = new DataColumn(MatLagerNummer, typeof(string));
            DataColumn dcMatLager = new DataColumn(MatLager, typeof(string));
            DataColumn dcMatLagerbereichNummer = new DataColumn(MatLagerbereichNummer, typeof(string));
            DataColumn dcMatLagerbereich = new DataColumn(MatLagerbereich, typeof(string));
            // A literal column name rather than a constant; a form field bound to it must use
            // exactly this spelling.
            DataColumn dcMatBarcode = new DataColumn("MatBarcode", typeof(string));
            DataColumn dcMatGewicht = new DataColumn(MatGewicht, typeof(decimal));
            DataColumn dcMatGewichtWE = new DataColumn(MatGewichtWE, typeof(string));
            // Integer flag column under a literal name; its value is written by the
            // numbers-and-labels helper that receives it.
            DataColumn dcLOEVorhanden = new DataColumn("LoeVorhanden", typeof(int));
            DataColumn dcMatArbeitsgangID = new DataColumn(MatArbeitsgangID, typeof(int));
            DataColumn dcMatArbeitsgang = new DataColumn(MatArbeitsgangBezeichnung, typeof(string));
            DataColumn dcMatArbeitsgangBemerkung = new DataColumn(MatAGBemerkung, typeof(string));
            DataColumn dcMatTS = new DataColumn(MatTS, typeof(decimal));
            DataColumn dcMatTSWE = new DataColumn(MatTSWE, typeof(string));
            DataColumn dcMatTWP = new DataColumn(MatTWP, typeof(decimal));
            DataColumn dcMatTWPWE = new DataColumn(MatTWPWE, typeof(string));
            DataColumn dcMatTMP = new DataColumn(MatTMP, typeof(decimal));
            DataColumn dcMatTMPWE = new DataColumn(MatTMPWE, typeof(string));
            DataColumn dcMatWartezeit = new DataColumn(MatWartezeit, typeof(decimal));
            DataColumn dcMatWartezeitWE = new DataColumn(MatWartezeitWE, typeof(string));
            DataColumn dcMatTransportzeit = new DataColumn(MatTransportzeit, typeof(decimal));
            DataColumn dcMatTransportzeitWE = new DataColumn(MatTransportzeitWE, typeof(string));
            DataColumn dcMatKurztext = new DataColumn(MatKurztext, typeof(string));
            DataColumn dcMatReferenzdaten = new DataColumn(MatReferenzdaten, typeof(string));
            // Literal column name, like MatBarcode and the delivery columns below; renaming any of
            // them breaks form bindings that use the literal.
            DataColumn dcMatZeichnr = new DataColumn("MatZeichnr", typeof(string));
            DataColumn dcMatEigenFremd = new DataColumn(MatEigenFremd, typeof(string));
            DataColumn dcMatBezeichnung2 = new DataColumn(MatBezeichnung2, typeof(string));
            // Uses the shared Lieferant constant as its name, the same one MaterialienLagerObjekte
            // uses for its supplier column.
            DataColumn dcMatLieferant2 = new DataColumn(Lieferant, typeof(string));
            DataColumn dcMatLiefertermin = new DataColumn("Liefertermin", typeof(DateTime));
            DataColumn dcMatBestellnummer = new DataColumn("BestellNummer", typeof(string));
            DataColumn dcMatIstKBeistellung = new DataColumn("IstKBeistellung", typeof(bool));
            // The three FL columns are handed to the types-and-barcode helper, not to
            // GetBestellungen, so they are filled from the position's type data.
            DataColumn FLLiefertermin = new DataColumn("FLLiefertermin", typeof(DateTime));
            DataColumn FLLieferant = new DataColumn("FLLieferant", typeof(string));
            DataColumn FLRückgabetermin = new DataColumn("FLRückgabetermin", typeof(DateTime));


            // Add order fixes each column's ordinal. The trailing numbers record these positions,
            // counting the unmarked MatBezeichnung2 as 8 and MatBarcode as 24, so anything reading
            // columns by position depends on this exact order.
            tbl.Columns.Add(dcMatId); //0
            tbl.Columns.Add(dcMatFapID); //1
            tbl.Columns.Add(dcMatAuftragID); //2
            tbl.Columns.Add(dcMatWerkbereichID); //3
            // MatEigenFremd is inserted at ordinal 4, ahead of MatNummer, even though it is
            // declared much later. Moving it shifts every later ordinal by one.
            tbl.Columns.Add(dcMatEigenFremd); //4
            tbl.Columns.Add(dcMatNummer); //5
            tbl.Columns.Add(dcMatPosNr); //6
            tbl.Columns.Add(dcMatBezeichnung); //7
            tbl.Columns.Add(dcMatBezeichnung2);
            tbl.Columns.Add(dcMatArt); //9
            tbl.Columns.Add(dcMatSollmenge); //10
            tbl.Columns.Add(dcMatSollmengeWE); //11
            tbl.Columns.Add(dcMatAusschussmenge); //12
            tbl.Columns.Add(dcMatAusschussmengeWE); //13
            tbl.Columns.Add(dcMatMengeVariabel); //14
            tbl.Columns.Add(dcMatMengeVariabelWE); //15
            tbl.Columns.Add(dcMatMengeFix); //16
            tbl.Columns.Add(dcMatMengeFixWE); //17
            tbl.Columns.Add(dcMatMengeVarEinhKategorie); //18
            tbl.Columns.Add(dcMatLieferant); //19
            tbl.Columns.Add(dcMatLagerNummer); //20
            tbl.Columns.Add(dcMatLager); //21
            tbl.Columns.Add(dcMatLagerbereichNummer); //22
            tbl.Columns.Add(dcMatLagerbereich); //23
            tbl.Columns.Add(dcMatBarcode);
            tbl.Columns.Add(dcMatGewicht); //25
            tbl.Columns.Add(dcMatGewichtWE); //26
            tbl.Columns.Add(dcLOEVorhanden); //27
            tbl.Columns.Add(dcMatArbeitsgangID); //28
            tbl.Columns.Add(dcMatArbeitsgang); //29
            tbl.Columns.Add(dcMatArbeitsgangBemerkung); //30
            tbl.Columns.Add(dcMatTS); //31
            tbl.Columns.Add(dcMatTSWE); //32
            tbl.Columns.Add(dcMatTWP); //33
            tbl.Columns.Add(dcMatTWPWE); //34
            tbl.Columns.Add(dcMatTMP); //35
            tbl.Columns.Add(dcMatTMPWE); //36
            tbl.Columns.Add(dcMatWartezeit); //37
            tbl.Columns.Add(dcMatWartezeitWE); //38
            tbl.Columns.Add(dcMatTransportzeit); //39
            tbl.Columns.Add(dcMatTransportzeitWE); //40
            tbl.Columns.Add(dcMatKurztext); //41
            tbl.Columns.Add(dcMatReferenzdaten); //42
            tbl.Columns.Add(dcMatZeichnr); //43
            tbl.Columns.Add(dcMatLieferant2); //44
            tbl.Columns.Add(dcMatLiefertermin); //45
            tbl.Columns.Add(dcMatBestellnummer); //46
            tbl.Columns.Add(dcMatIstKBeistellung); //47
            tbl.Columns.Add(FLLiefertermin); //48
            tbl.Columns.Add(FLLieferant); //49
            // FLRückgabetermin is the last column, at ordinal 50.
            tbl.Columns.Add(FLRückgabetermin);

            // Without this check a null list would throw at Sort; with it, the caller gets an
            // empty table.
            if (Positionen != null)
            {
                // List.Sort reorders the caller's own list in place, so after this call the passed
                // list stays in comparer order.
                Positionen.Sort(new FertigungsauftragPositionComparer());
                foreach (FertigungsauftragPosition position in Positionen)
                {
                    // Neue Zeile erstellen
                    DataRow neueMat = tbl.NewRow();
                    // Gets the order as well as the position, so ID columns that depend on the
                    // order header can be derived there.
                    GetFertigungsauftragpositionIDs(FEAuftrag, position, neueMat, dcMatId, dcMatFapID,
                        dcMatAuftragID, dcMatArbeitsgangID, dcMatWerkbereichID);
                    // The two nulls fill slots for which this table supplies no column.
                    GetFertigungsauftragspositionNummernUndBezeichnungen(position, neueMat,
                        dcMatNummer, dcMatPosNr, dcMatBezeichnung, dcMatBezeichnung2, dcMatZeichnr,
                        dcMatLieferant, dcMatLagerNummer, dcMatLager, dcMatLagerbereichNummer,
                        dcMatLagerbereich, null, null, dcMatArbeitsgang, dcLOEVorhanden);
                    GetFertigungsauftragspositionArtenUndBarcode(position, neueMat, dcMatBarcode, dcMatArt, dcMatEigenFremd,
                        FLLieferant, FLLiefertermin, FLRückgabetermin);
                    GetFertigungsauftragspositionMengenVarUndFixDaten(position, neueMat,
                        dcMatMengeVariabel, dcMatMengeVariabelWE, dcMatMengeFix, dcMatMengeFixWE, dcMatMengeVarEinhKategorie);
                    // Only target quantity and scrap, each with its unit column, are supplied
                    // here. The six nulls are slots this table does not carry.
                    GetFertigungsauftragspositionMengenDaten(position, neueMat, dcMatSollmenge, dcMatSollmengeWE,
                        null, null, null, null,
                        dcMatAusschussmenge, dcMatAusschussmengeWE, null, null);
                    // Time values come in value/unit pairs. The one null pair is a time slot this
                    // table leaves out.
                    GetFertigungsauftragspositionZeitDaten(FEAuftrag, position, neueMat,
                        dcMatTS, dcMatTSWE, null, null,
                        dcMatTWP, dcMatTWPWE, dcMatTMP, dcMatTMPWE,
                        dcMatWartezeit, dcMatWartezeitWE,
                        dcMatTransportzeit, dcMatTransportzeitWE);
                    // No column is given for the second text slot; the trailing false is passed
                    // through unchanged to the helper.
                    GetFertigungsauftragspositionKurzUndLangtext(FEAuftrag, position, neueMat, dcMatKurztext, null, dcMatReferenzdaten, false);
                    GetFertigungsauftragspositionGewicht(position, neueMat, dcMatGewicht, dcMatGewichtWE);
                    // Fills the second supplier column (the Lieferant constant) and the delivery
                    // date, order number and customer-supply flag columns.
                    GetBestellungen(position, neueMat, dcMatLieferant2, dcMatLiefertermin, dcMatBestellnummer,
                        dcMatIstKBeistellung);


                    // A remark is written only for work-step positions whose technology position
                    // and RTF description are both non-null. The result is the translated prefix
                    // plus the description as plain text; every other position gets an empty
                    // string, so the column is never DBNull.
                    neueMat[dcMatArbeitsgangBemerkung] = (position.Typ == FapTyp.Arbeitsgang) && (position.TechPosition != null) &&
                                                (position.TechPosition.BeschreibungRTF != null)
                        ? Sprachtools.Translate("Bemerkung: ") +
                          RichTextConverter.ConvertToTextIfNot(position.TechPosition?.BeschreibungRTF)
                        : string.Empty;

                    // Zeile an die Tabelle anhängen
                    tbl.Rows.Add(neueMat);
                }
            }

            return tbl;
        }

        /// <summary>
        /// Builds one row per stock object of each material position's article, for showing which
        /// batches, serials and storage bins back the material. Only positions of type Material are
        /// considered. The Auftrag argument is not read here.
        /// </summary>
        private static DataTable MaterialienLagerObjekte(Fertigungsauftrag Auftrag,
            List<FertigungsauftragPosition> Positionen)
        {
            // Rows are linked back to the material table through LeoFAPID, which holds the
            // order-position ID.
            DataTable tbl = new DataTable(MaterialLagerobjekteTabelle);

            DataColumn dcMatFapID = new DataColumn(LeoFAPID, typeof(int));
            DataColumn dcMaterialID = new DataColumn(MaterialID, typeof(int));
            DataColumn dcMenge = new DataColumn(Menge, typeof(decimal));
            DataColumn dcChargennr = new DataColumn(ChargenNr, typeof(string));
            DataColumn dcSeriennr = new DataColumn(SerienNr, typeof(string));
            DataColumn dcZeichnung = new DataColumn(ZeichnungNr, typeof(string));
            DataColumn dcLagerplatz = new DataColumn(LagerplatzID, typeof(string));
            DataColumn dcEinkaufsdatum = new DataColumn(Einkaufdatum, typeof(DateTime));
            DataColumn dcLieferant = new DataColumn(Lieferant, typeof(string));
            DataColumn dcMHD = new DataColumn(MHD, typeof(DateTime));

            tbl.Columns.Add(dcMatFapID);
            tbl.Columns.Add(dcMaterialID);
            tbl.Columns.Add(dcMenge);
            tbl.Columns.Add(dcChargennr);
            tbl.Columns.Add(dcSeriennr);
            tbl.Columns.Add(dcZeichnung);
            tbl.Columns.Add(dcLagerplatz);
            tbl.Columns.Add(dcEinkaufsdatum);
            tbl.Columns.Add(dcLieferant);
            tbl.Columns.Add(dcMHD);
            // Positions is enumerated without a null check, so callers must pass a list.
            foreach (var fapPosition in Positionen.Where(fapPosition => fapPosition.Typ == FapTyp.Material))
            {
                // Finds the assignment in the technology position's MaterialCollection that
                // matches both the position's assignment ID and its technology-position ID. Only
                // the first match is taken.
                MaterialPosition materialPosition = null;

                if (fapPosition.TechPosition != null)
                {
                    foreach (var position in fapPosition.TechPosition.MaterialCollection)
                    {
                        if ((position.MatZuOrdnungID == fapPosition.TechPosMatZuordnungID) &&
                            position.TechPosID == fapPosition.TechPosID)
                        {
                            materialPosition = position;
                            break;
                        }
                    }
                }

                // Three cases produce no rows for the position: no matching assignment (including
                // a missing technology position), a direct article, or an article with no stock
                // objects.
                if ((materialPosition == null) || materialPosition.IsDirektArtikel ||
                    (materialPosition.Artikel.LagerEinzelObjekte.Count <= 0)) continue;

                foreach (var lagerEinzelobjekt in materialPosition.Artikel.LagerEinzelObjekte)
                {
                    // Stock objects with zero quantity are left out, so a batch that is fully used
                    // up does not appear on the print.
                    if (lagerEinzelobjekt.Menge == decimal.Zero) continue;

                    DataRow row = tbl.NewRow();
                    // The order-position ID is stored, not the stock object's own ID, so all stock
                    // rows of one position share this key.
                    row[LeoFAPID] = fapPosition.ID;
                    // MaterialID holds the stock object's variant ID.
                    row[MaterialID] = lagerEinzelobjekt.VariantenID;
                    row[Menge] = lagerEinzelobjekt.Menge;
                    row[ChargenNr] = lagerEinzelobjekt.Charge;
                    row[SerienNr] = lagerEinzelobjekt.Serial;
                    row[ZeichnungNr] = lagerEinzelobjekt.Zeichnungsnummer;
                    // Stores the bin's full name as text, although the column constant reads like
                    // an ID.
                    row[LagerplatzID] = lagerEinzelobjekt.Lagerplatz.FullName;
                    // Takes the purchase date first, then the manufacturing date, and 1900-01-01
                    // if neither exists. For example, a batch with no purchase date but made on a
                    // recorded day shows that manufacturing day.
                    row[Einkaufdatum] = lagerEinzelobjekt.EinkaufsDatum != null
                        ? lagerEinzelobjekt.EinkaufsDatum.Datum
                        : lagerEinzelobjekt.HerstellungsDatum != null
                            ? lagerEinzelobjekt.HerstellungsDatum.Datum
                            : new DateTime(1900, 1, 1);
                    // A missing best-before date becomes 1900-01-01 rather than DBNull, so the
                    // form sees a real DateTime that it has to treat as "none".
                    row[MHD] = lagerEinzelobjekt.MHD == null
                        ? new DateTime(1900, 1, 1)
                        : lagerEinzelobjekt.MHD.Datum;

                    tbl.Rows.Add(row);
                }
            }


            return tbl;
        }

        /// <summary>
        /// Builds the material table for a material issue slip, one row per slip position, from the
        /// linked order position and withdrawal proposal. Its column set is smaller than the one in
        /// MaterialienInDataTablePositionen and is not sorted.
        /// </summary>
        private static DataTable MaterialscheinInDataTable(Materialentnahmeschein MS)
        {
            DataTable tbl = new DataTable(MaterialTabelle);
            DataColumn dcMatID = new DataColumn(MatID, typeof(int));
            DataColumn dcMatAuftragID = new DataColumn(MatAuftragID, typeof(int));
            DataColumn dcMatNummer = new DataColumn(MatNummer, typeof(string));
            DataColumn dcMatPosNr = new DataColumn(MatPosNr, typeof(string));
            DataColumn dcMatBezeichnung = new DataColumn(MatBezeichnung, typeof(string));
            DataColumn dcMatArt = new DataColumn(MatArt, typeof(string));
            DataColumn dcMatSollmenge = new DataColumn(MatSollmenge, typeof(decimal));
            DataColumn dcMatSollmengeWE = new DataColumn(MatSollmengeWE, typeof(string));
            DataColumn dcMatAusschussmenge = new DataColumn(MatAusschussmenge, typeof(decimal));
            DataColumn dcMatAusschussmengeWE = new DataColumn(MatAusschussmengeWE, typeof(string));
            DataColumn dcMatLieferant = new DataColumn(MatLieferant, typeof(string));
            DataColumn dcMatLagerbereich = new DataColumn(MatLagerbereich, typeof(string));
            // These two columns use literal names that differ from the constants the other
            // material table uses for the position ID and the store, so forms for the issue slip
            // bind to "dcMatFAPID" and "dcMatLager".
            DataColumn dcMatFAPId = new DataColumn(@"dcMatFAPID", typeof(int));
            DataColumn dcMatLager = new DataColumn(@"dcMatLager", typeof(string));

            tbl.Columns.Add(dcMatID);
            tbl.Columns.Add(dcMatAuftragID);
            tbl.Columns.Add(dcMatNummer);
            tbl.Columns.Add(dcMatPosNr);
            tbl.Columns.Add(dcMatBezeichnung);
            tbl.Columns.Add(dcMatArt);
            tbl.Columns.Add(dcMatSollmenge);
            tbl.Columns.Add(dcMatSollmengeWE);
            tbl.Columns.Add(dcMatAusschussmenge);
            tbl.Columns.Add(dcMatAusschussmengeWE);
            tbl.Columns.Add(dcMatLieferant);
            tbl.Columns.Add(dcMatLagerbereich);
            tbl.Columns.Add(dcMatLager);
            tbl.Columns.Add(dcMatFAPId);

            foreach (EntnahmeEinlagerungZuo item in MS.Positionen)
            {
                FertigungsauftragPosition fap = item.Auftragsposition;
                // A withdrawal proposal is constructed for every slip position only to get the
                // variant ID that supplies the label.
                Entnahmevorschlag entnahme = new Entnahmevorschlag(item.EntnahmeVorschlagID);

                DataRow row = tbl.NewRow();

                // MatID carries the slip position's ID here, not an order-position ID; the order
                // position goes into dcMatFAPID.
                row[MatID] = item.ID;
                row[MatAuftragID] = fap.AuftragID;
                row[MatNummer] = fap.KomponentenNummer;
                row[MatPosNr] = fap.PositionsNummerText;
                row[MatBezeichnung] = Variante.Load(entnahme.VarID).Bezeichnung;
                // The position type is written as the enum's name text.
                row[MatArt] = $"{fap.Typ}";
                // The target quantity is the slip position's quantity, not the order position's.
                row[MatSollmenge] = item.Menge.Wert;
                row[MatSollmengeWE] = item.Menge.AktEinheit.ToString();
                // Scrap is always zero on the issue slip, but it still carries the same unit as
                // the target quantity so unit columns are never empty.
                row[MatAusschussmenge] = decimal.Zero;
                row[MatAusschussmengeWE] = item.Menge.AktEinheit.ToString();
                row[dcMatFAPId] = fap.ID;
                // Holds the complete bin designation of the slip position.
                row[dcMatLager] = item.LagerPlatzBezeichnungKomplett;


                // Lieferant
                if (fap.LieferantenID != 0)
                {
                    // A supplier stored on the order position takes precedence over the supplier
                    // of the article's base article. If neither is present, the column gets an
                    // empty string rather than DBNull.
                    var l = new Lieferant(fap.LieferantenID);
                    row[MatLieferant] = l.Nummer.ToString();
                }
                else if ((fap.WaWiArtikel != null) && (fap.WaWiArtikel.BasisArtikel.Lieferant != null))
                {
                    var l = fap.WaWiArtikel.BasisArtikel.Lieferant;
                    row[MatLieferant] = l.Nummer.ToString();
                }
                else
                    row[MatLieferant] = string.Empty;

                tbl.Rows.Add(row);
            }
            return tbl;
        }

        /// <summary>
        /// Druckt die Packanweisung eines Auftrages für eine Komponente.
        /// </summary>
        /// <param name="FEAuftrag">Das Auftragsobjekt, von dem Daten gedruckt werden sollen.</param>
        /// <param name="PPZO">Der Knoten mit der Packanweisung.</param>
        /// <param name="Quick">True, wenn Quickdruck aktiviert werden soll.</param>
        /// <returns>Eine Instanz des Previewformulars "Druck" oder null, wenn die Daten nicht korrekt sind.</returns>
        public static PreviewForm
            PackanweisungDrucken(Fertigungsauftrag FEAuftrag, PackplanZuordnung PPZO, bool Quick)
        {
            // Preconditions überprüfen.
            if (FEAuftrag == null || PPZO == null || PPZO.Packplan == null)
                return null;

            // The tables are added in this order: order header, pack-plan header, pack-plan
            // positions.
            DataSet DS = new DataSet("Packanweisung");

            var packplan = PPZO.Packplan;
            // A fresh Packanweisung is created from the plan's number and label; its positions are
            // built only inside PackplanPositionenInDataTable.
            var packanweisung = new Packanweisung(packplan.Nummer, packplan.Bezeichnung);
            DS.Tables.Add(AuftragInDataTable(FEAuftrag));
            DS.Tables.Add(PackanweisungInDataTable(packanweisung));
            // Passes the same Packanweisung instance that the header table was built from. Create
            // runs on it inside this call, after the header row has been written.
            DS.Tables.Add(PackplanPositionenInDataTable(FEAuftrag, PPZO, packanweisung));

            // Maske 2 (Fertigungsauftrag) -> SM 9 (Packliste Komponenten drucken) -> Datensatz 0 (000 - Packplan PDF)
            return Drucken(DS, ModulNummer.PPSModul, Formularmasken.Maske.Produktion,
                Formularmasken.SubMaske.Produktion_Packliste_Komponenten_Drucken, 0, Quick, null);
        }

        /// <summary>
        /// Stellt die Packanweisungsdaten aus einem Auftrag (für eine Komponente) in einer
		/// DataTable dar.
        /// </summary>
        /// <param name="Packanweisung">Die Instanz der Packanweisung, von der die Daten angezeigt werden sollen.</param>
        /// <returns>Die DataTable mit den Kopfdaten der Packanweisung.</returns>
        public static DataTable PackanweisungInDataTable(Packanweisung Packanweisung)
        {
            // A null instruction yields null instead of a table.
            if (Packanweisung == null)
                return null;

            DataColumn dcNummer = new DataColumn("PackplanNummer", typeof(string));
            DataColumn dcBezeichnung = new DataColumn("PackplanBezeichnung", typeof(string));

            // Produces a single-row table named "Packplan" holding the plan number and label.
            DataTable tblPackanweisung = new DataTable("Packplan")
            {
                Columns =
                {
                    dcNummer,
                    dcBezeichnung
                }
            };

            DataRow row = tblPackanweisung.NewRow();
            row[dcNummer] = Packanweisung.Nummer;
            row[dcBezeichnung] = Packanweisung.Bezeichnung;
            tblPackanweisung.Rows.Add(row);

            return tblPackanweisung;
        }

        /// <summary>
        /// Stellt die Packpläne einer Auftragskomponente in einer DataTable dar.
        /// </summary>
        /// <param name="FEAuftrag">Der Auftrag, dessen Komponente verpackt werden soll.</param>
        /// <param name="PPZO">Der Knoten mit der Packanweisung.</param>
        /// <param name="Packanweisung">Die Instanz der Packanweisung, dessen Kopfdaten dargestellt werden sollen.</param>
        /// <returns>Die DataTable mit den Packplan-Daten der Auftragskomponente.</returns>
        public static DataTable PackplanPositionenInDataTable(Fertigungsauftrag FEAuftrag, PackplanZuordnung PPZO, Packanweisung Packanweisung)
        {
            // Returns null when either the assignment or the instruction is missing. FEAuftrag is
            // dereferenced further down without a check, so it must be non-null.
            if (PPZO == null || Packanweisung == null) return null;

            var spaltenNummer = new DataColumn("Nummer", typeof(int));
            var spaltenVerpackungsmenge = new DataColumn("Verpackungsmenge", typeof(string));
            var spaltenVerpackungseinheit = new DataColumn("Verpackungseinheit", typeof(string));
            var spaltenSachnummerVerpackung = new DataColumn("SachnummerVerpackung", typeof(string));
            var spaltenBezeichnungVerpackung = new DataColumn("Bezeichnung", typeof(string));
            var spaltenVerpackungstyp = new DataColumn("Verpackungstyp", typeof(string));
            var spaltenInhaltsmenge = new DataColumn(Menge, typeof(string));
            var spaltenInhaltseinheit = new DataColumn("Einheit", typeof(string));
            var spaltenNeuerAbschnitt = new DataColumn("NeuerAbschnitt", typeof(bool));
            var spaltenAnweisungstext = new DataColumn("Anweisung", typeof(string));

            // Numeric quantities go into string columns, so the rounded values are stored as text.
            var packplanPositionenTabelle = new DataTable("PackplanPositionen");

            packplanPositionenTabelle.Columns.Add(spaltenNummer);
            packplanPositionenTabelle.Columns.Add(spaltenVerpackungsmenge);
            packplanPositionenTabelle.Columns.Add(spaltenVerpackungseinheit);
            packplanPositionenTabelle.Columns.Add(spaltenSachnummerVerpackung);
            packplanPositionenTabelle.Columns.Add(spaltenBezeichnungVerpackung);
            packplanPositionenTabelle.Columns.Add(spaltenVerpackungstyp);
            packplanPositionenTabelle.Columns.Add(spaltenInhaltsmenge);
            packplanPositionenTabelle.Columns.Add(spaltenInhaltseinheit);
            packplanPositionenTabelle.Columns.Add(spaltenNeuerAbschnitt);
            packplanPositionenTabelle.Columns.Add(spaltenAnweisungstext);

            // Builds the instruction's positions for the assignment's article and the order's
            // total quantity. This must run before the loop, which reads Packanweisung.Positions.
            Packanweisung.Create(PPZO.Artikel, FEAuftrag.MengeGesamt.Wert, PPZO);
            foreach (var pos in Packanweisung.Positionen)
            {
                DataRow row = packplanPositionenTabelle.NewRow();
                row[spaltenNummer] = pos.Nummer;
                // Both the package quantity and the content quantity are passed through
                // FMath.Round with the PPS quantity decimal-places setting before being stored.
                row[spaltenVerpackungsmenge] = FMath.Round(pos.Verpackungmenge, AktEinrichtung.MengenAngabenNKS_PPS);
                row[spaltenVerpackungseinheit] = pos.Verpackungeinheit;
                row[spaltenSachnummerVerpackung] = pos.Sachnummer;
                row[spaltenBezeichnungVerpackung] = pos.Bezeichnung;
                row[spaltenVerpackungstyp] = pos.Verpackungstyp;
                row[spaltenInhaltsmenge] = FMath.Round(pos.Inhaltmenge, AktEinrichtung.MengenAngabenNKS_PPS);
                row[spaltenInhaltseinheit] = pos.Inhalteinheit;
                // A boolean flag per position, passed straight from the instruction to the form.
                row[spaltenNeuerAbschnitt] = pos.Neuerabschnitt;
                row[spaltenAnweisungstext] = pos.Anweisungstext;

                packplanPositionenTabelle.Rows.Add(row);
            }
            return packplanPositionenTabelle;
        }

        /// <summary>
        /// Druckt den Produktionsdurchlaufschein eines Auftrages.
        /// </summary>
        /// <param name="FEAuftrag">Das Auftragsobjekt, von dem Daten gedruckt werden sollen.</param>
        /// <param name="Quick">True, wenn Quickdruck aktiviert werden soll.</param>
        /// <param name="FilterFapID">Zeigt an, ob Daten gefiltert werden sollen.</param>
        /// <param name="FilterArbeitskraftID">Zeigt an, ob Daten gefiltert werden sollen.</param>
        /// <param name="FilterMaschinenID">Zeigt an, ob Daten gefiltert werden sollen.</param>
        /// <returns>Eine Instanz des Previewformulars "Druck" oder null, wenn die Daten nicht korrekt sind.</returns>
        public static PreviewForm
            ProdDLScheinDrucken(Fertigungsauftrag FEAuftrag, bool Quick, int FilterFapID, int FilterArbeitskraftID, int FilterMaschinenID)
        {
            // Preconditions überprüfen.
            if (FEAuftrag == null) return null;

            // AlleTablesDrucken fills the DataSet with the three filter IDs and two false flags
            // passed through unchanged.
            DataSet DS = new DataSet("Produktionsdurchlaufschein");
            AlleTablesDrucken(DS, FEAuftrag, FilterFapID, FilterArbeitskraftID, FilterMaschinenID, false, false);

            // Maske 2 (Fertigungsauftrag) -> SM 2 (Auftrag drucken) -> Datensatz 0 (ProdDLS)
            return Drucken(DS, ModulNummer.PPSModul, Formularmasken.Maske.Produktion,
                Formularmasken.SubMaske.Produktion_Produktion_Auftrag_Drucken, 0, Quick, null);
        }

        /// <summary>
        /// Druckt den Produktionsdurchlaufschein nach Werkbereichen eines Auftrages.
        /// </summary>
        /// <param name="DS">Das Dataset, von dem Daten gedruckt werden sollen.</param>
        /// <param name="SubDS">Die SubDatasets, von dem Daten gedruckt werden sollen.</param>
        /// <returns>Eine Instanz des Previewformulars "Druck" oder null, wenn die Daten nicht korrekt sind.</returns>
        private static PreviewForm ProduktionsDLSNachWerkbereichDrucken(DataSet DS, SubreportDataSource[] SubDS)
        {
            // Builds the preview directly for the current user, instead of going through Drucken,
            // so that the subreport data sources can be handed in with the DataSet. The Quick flag
            // is not available on this path.
            return new PreviewForm(WindowsControlLibrary.Benutzerverwaltung.User.Current, ModulNummer.PPSModul,
                Formularmasken.Maske.Produktion, Formularmasken.SubMaske.Produktion_Produktion_Aufsplitten_Werkbereich, 0,
                null, DS, null, true, null, -1, 0, false, true, SubDS);
        }
    }
}

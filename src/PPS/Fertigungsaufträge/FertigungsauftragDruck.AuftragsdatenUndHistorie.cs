#region

using System;
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary;
using DatabaseLibrary.Base;
using PPS.Betriebsmittel;
using PPS.Bestellungen;
using PPS.Fertigungsaufträge.Druckoptionen;
using PPS.Planung.Arbeitsgänge;
using PPS.Planung.Beschreibungstexte;
using PPS.Planung.Technologien.PositionenUndCollections.MaterialZuordnung;
using WaWi.Artikel.Artikelstamm;
using WaWi.Artikel.Lagerverwaltung;
using WindowsControlLibrary.Benutzerverwaltung;
using WindowsControlLibrary.Globalization;
using WindowsControlLibrary.Interfaces;
using WindowsControlLibrary.Misc;
using WindowsControlLibrary.SpecialControls.Einheiten;
using WindowsControlLibrary.ZephirEinrichtung;

#endregion

namespace PPS.Fertigungsaufträge
{
    #region Klasse FertigungsauftragDruck

    /// <summary>
    ///     abstrakte Oberklasse für Fertigungsaufträge und alles was daran hängt
    /// </summary>
    public abstract partial class FertigungsauftragDruck
    {
        #region Methoden

        #region FremdleistungArtikelDataTable

        /// <summary>
        ///     Baut eine Datatable mit allen Fremdleistungsinformationen des übergebenen Fertigungsauftrags.
        /// </summary>
        /// <param name="FEAuftrag">Fertigungsauftrag</param>
        private static DataTable FremdleistungArtikelDataTable(Fertigungsauftrag FEAuftrag)
        {
            //  prüfen der fertigungsauftragsobjekts
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode FremdleistungArtikelDataTable:\nAuftrag darf nicht leer sein.");

            //  Tabelle anlegen
            DataTable FLATable = new DataTable(FLArtikelTabelle);

            //  Spalten der Tabelle anlegen
            var DCFapId = new DataColumn("FapId", typeof(int));
            var DCFLPositionNr = new DataColumn("FLPositionNr", typeof(string));
            var DCFLArtikelNr = new DataColumn("FLArtikelNr", typeof(string));
            var DCFLArtikelBez = new DataColumn("FLArtikelBez", typeof(string));
            var DCFLArtikelBez2 = new DataColumn("FLArtikelBez2", typeof(string));
            var DCPositionArt = new DataColumn("PositionArt", typeof(string));
            var DCFLKalkulierterLieferantBezeichnung = new DataColumn("FLKalkulierterLieferantBezeichnung", typeof(string));

            // Tabelle erstellen
            FLATable.Columns.Add(DCFapId);
            // The column order here differs from the declaration order, with PositionArt placed
            // before the article columns. Rows are filled by column object, so this order matters
            // only to consumers that read columns by index.
            FLATable.Columns.Add(DCFLPositionNr);
            FLATable.Columns.Add(DCPositionArt);
            FLATable.Columns.Add(DCFLArtikelNr);
            FLATable.Columns.Add(DCFLArtikelBez);
            FLATable.Columns.Add(DCFLArtikelBez2);
            FLATable.Columns.Add(DCFLKalkulierterLieferantBezeichnung);

            //  alle direkten AG-Positionen des Auftrags durchlaufen
            foreach (FertigungsauftragPosition FAP in FEAuftrag.GetDirekteAGPositionen())
            {
                //  wenn keine Fremdleistung weitermachen
                if (!FAP.IstFremdfertigung) continue;
                //  Datatable-Zeile holen
                DataRow FLArtikelRow = FLATable.NewRow();

                //  FremdleistungsInformationen ermitteln
                GetFremdleistungsInformationen(FAP, FLArtikelRow, DCFapId, DCFLPositionNr, DCFLArtikelNr, DCFLArtikelBez, DCFLArtikelBez2, DCPositionArt, DCFLKalkulierterLieferantBezeichnung);

                //  Datenzeile hinzufügen
                FLATable.Rows.Add(FLArtikelRow);
            }

            // With no external-work positions, the table is returned empty but with all its
            // columns, so the report still finds its fields.
            return FLATable;
        }

        #endregion

        #region FlBeistellungHalbzeugDataTable

        /// <summary>
        ///     Baut eine Datatable mit allen Beistellungen der Fremdleistungen des übergebenen Fertigungsauftrags.
        /// </summary>
        /// <param name="FEAuftrag">Fertigungsauftrag</param>
        private static DataTable FlBeistellungHalbzeugDataTable(Fertigungsauftrag FEAuftrag)
        {
            //  prüfen der fertigungsauftragsobjekts
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode FlBeistellartikelDataTable:\nAuftrag darf nicht leer sein.");

            //  Tabelle anlegen
            DataTable FLBHalbzeugTable = new DataTable(FLBeistellungHalbzeugTabelle);

            //  Spalten der Tabelle anlegen
            var DCFapId = new DataColumn("FapId", typeof(int));
            var DCTyp = new DataColumn("Typ", typeof(int));
            var DCArtikelTyp = new DataColumn("ArtikelTyp", typeof(string));
            var DCArtikelNr = new DataColumn("ArtikelNr", typeof(string));
            var DCArtikelNr2 = new DataColumn("ArtikelNr2", typeof(string));
            var DCArtikelBez = new DataColumn("ArtikelBez", typeof(string));
            var DCArtikelBez2 = new DataColumn("ArtikelBez2", typeof(string));
            var DCMenge = new DataColumn(Menge, typeof(decimal));
            var DCMengeEinheit = new DataColumn("MengeEinheit", typeof(string));
            var DCMengeFix = new DataColumn("MengeFix", typeof(bool));

            // Tabelle erstellen
            FLBHalbzeugTable.Columns.Add(DCFapId);
            FLBHalbzeugTable.Columns.Add(DCTyp);
            FLBHalbzeugTable.Columns.Add(DCArtikelTyp);
            FLBHalbzeugTable.Columns.Add(DCArtikelNr);
            FLBHalbzeugTable.Columns.Add(DCArtikelNr2);
            FLBHalbzeugTable.Columns.Add(DCArtikelBez);
            FLBHalbzeugTable.Columns.Add(DCArtikelBez2);
            FLBHalbzeugTable.Columns.Add(DCMenge);
            FLBHalbzeugTable.Columns.Add(DCMengeEinheit);
            FLBHalbzeugTable.Columns.Add(DCMengeFix);

            //  alle direkten AG-Positionen des Auftrags durchlaufen
            foreach (FertigungsauftragPosition FAP in FEAuftrag.GetDirekteAGPositionen())
            {
                //  wenn keine Fremdleistung weitermachen
                if (!FAP.IstFremdfertigung) continue;

                // Adds one row per Beistellung of each external-work position; positions without
                // Beistellungen add no rows. TechPosition and its Arbeitsgang must be set for
                // every such position.
                foreach (BeistellartikelObjekt beisArtikel in FAP.TechPosition.Arbeitsgang.Beistellungen)
                {
                    //  Datatable-Zeile holen
                    DataRow FlHalbzeugRow = FLBHalbzeugTable.NewRow();

                    FlHalbzeugRow[DCFapId] = FAP.ID;
                    FlHalbzeugRow[DCTyp] = beisArtikel.Typ;
                    FlHalbzeugRow[DCArtikelTyp] = beisArtikel.Artikel.BasisArtikel.ArtikelTyp.Bezeichnung;
                    // Missing texts are written as empty strings.
                    FlHalbzeugRow[DCArtikelNr] = beisArtikel.Artikel.Nummer ?? string.Empty;
                    FlHalbzeugRow[DCArtikelNr2] = beisArtikel.Artikelnummer2 ?? string.Empty;
                    FlHalbzeugRow[DCArtikelBez] = beisArtikel.Bezeichnung ?? string.Empty;
                    FlHalbzeugRow[DCArtikelBez2] = beisArtikel.Artikel.Beschreibung ?? string.Empty;
                    FlHalbzeugRow[DCMenge] = beisArtikel.Menge;
                    // The unit falls back in order: the Beistellung's own unit if it is non-empty,
                    // then the name of the base article's sales unit, then an empty string.
                    FlHalbzeugRow[DCMengeEinheit] = !string.IsNullOrEmpty(beisArtikel.Einheit) ? beisArtikel.Einheit : beisArtikel.Artikel.BasisArtikel.VkEinheit?.Bezeichnung ?? string.Empty;
                    FlHalbzeugRow[DCMengeFix] = beisArtikel.MengeFix;

                    //  Datenzeile hinzufügen
                    FLBHalbzeugTable.Rows.Add(FlHalbzeugRow);
                }
            }

            return FLBHalbzeugTable;
        }

        #endregion

        #region GetBdeHistoryAllgemeineDaten

        /// <summary>
        ///     Füllt die Felder aus der Bde-Historie, welche geladen wurde.
        /// </summary>
        /// <param name="FEAuftrag">Der geladene Fertigungsauftrag</param>
        /// <param name="FH">Bde-Historie zu dem Fertigungsauftrag</param>
        /// <param name="Row">DatenZeile in der Druckdatentabelle die</param>
        /// <param name="DCAuftragID">Datenspalte AuftragID für die Fertigungsauftragsid</param>
        /// <param name="DCPosition">Datenspalte Position für die Positionsnummer</param>
        /// <param name="DCBezeichnung">Datenspalte Bezeichung für die Bezeichnung der Position</param>
        /// <param name="DCEreignis">Datenspalte Ereignis</param>
        /// <param name="DCMitarbeiter">Datenspalte Mitarbeiter</param>
        /// <param name="DCMaschine">Datenspalte Maschine</param>
        /// <param name="DCEingetragenAm">Datenspalte EingegangenAm</param>
        private static void GetBdeHistoryAllgemeineDaten(Fertigungsauftrag FEAuftrag, BdeHistorie FH, DataRow Row, DataColumn DCAuftragID, DataColumn DCPosition, DataColumn DCBezeichnung, DataColumn DCEreignis, DataColumn DCMitarbeiter,
                                                         DataColumn DCMaschine, DataColumn DCEingetragenAm)
        {
            //  prüfen der fertigungsauftragsobjekts
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode GetAllgemeineBdeHistoryDaten:\nAuftrag darf nicht leer sein.");

            //  prüfen der fertigungsauftragphistorieobjekts
            if (FH == null)
                throw new ArgumentNullException("Methode GetAllgemeineBdeHistoryDaten:\nFertigunsauftraghistorie darf nicht leer sein.");

            //  prüfen der Datenzeile
            if (Row == null)
                throw new ArgumentNullException("Methode GetAllgemeineBdeHistoryDaten:\nDatenzeile darf nicht leer sein.");

            //  prüfen der Spalte AuftragID
            if (DCAuftragID == null)
                throw new ArgumentNullException("Methode GetAllgemeineBdeHistoryDaten:\nSpalte AuftragID darf nicht leer sein.");

            // Auftragsid kommt immer in den Datensaz
            Row[DCAuftragID] = FEAuftrag.ID;

            //  positionsnummer eintragen
            if (DCPosition != null)
                Row[DCPosition] = FH.PositionsNummerText;

            // bezeichung der position
            if (DCBezeichnung != null)
                Row[DCBezeichnung] = FH.PositionsName;

            // Ereignis
            if (DCEreignis != null)
                Row[DCEreignis] = FH.Art.Bezeichnung;

            // Mitarbeiter
            if (DCMitarbeiter != null)
                Row[DCMitarbeiter] = FH.ArbeitskraftName;

            // maschine
            if (DCMaschine != null)
                Row[DCMaschine] = FH.Maschinenbezeichung;

            // eingegangenam
            if (DCEingetragenAm != null)
                Row[DCEingetragenAm] = FH.EingetragenAm.Datum.ToString();
        }

        #endregion

        #region GetBdeHistoryMengendaten

        /// <summary>
        ///     Füllt die Felder aus der Bde-Historie, welche geladen wurde.
        /// </summary>
        /// <param name="FEAuftrag">Der geladene Fertigungsauftrag</param>
        /// <param name="FH">Bde-Historie zu dem Fertigungsauftrag</param>
        /// <param name="Row">DatenZeile in der Druckdatentabelle die</param>
        /// <param name="DCMengeDauer">Datenspalte MengeDauer</param>
        /// <param name="DCSollmenge">Datenspalte Sollmenge</param>
        /// <param name="DCIstmenge">Datenspalte Istmenge</param>
        /// <param name="DCAusschuss">Datenspalte Ausschuss</param>
        /// <param name="DCNacharbeit">Datenspalte NachArbeit</param>
        /// <param name="DCMehrarbeit">Datenspalte Mehrarbeit</param>
        /// <param name="DCDifferenz">Datenspalte Differenz</param>
        private static void GetBdeHistoryMengendaten(Fertigungsauftrag FEAuftrag, BdeHistorie FH, DataRow Row, DataColumn DCMengeDauer, DataColumn DCSollmenge, DataColumn DCIstmenge, DataColumn DCAusschuss, DataColumn DCNacharbeit, DataColumn DCMehrarbeit,
                                                     DataColumn DCDifferenz)
        {
            //  prüfen der fertigungsauftragsobjekts
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode GetBdeHistoryMengendaten:\nAuftrag darf nicht leer sein.");

            //  prüfen der fertigungsauftragphistorieobjekts
            if (FH == null)
                throw new ArgumentNullException("Methode GetBdeHistoryMengendaten:\nFertigunsauftraghistorie darf nicht leer sein.");

            //  prüfen der Datenzeile
            if (Row == null)
                throw new ArgumentNullException("Methode GetBdeHistoryMengendaten:\nDatenzeile darf nicht leer sein.");

            //  Zeitangaben in eine größere Einheit umrechnen
            if (FH.Wert.AktEinheit.Kategorie.ID == EinheitKategorie.Zeit.ID)
            {
                // Converts in place: the caller's history object keeps the larger-unit values
                // afterwards. Only the category of Wert decides; Istmenge and Sollmenge are
                // converted along with it, while Ausschuss, Nacharbeit and Mehrarbeit are not.
                // MengeDauer below is written whenever its column is given, with no print option,
                // rounded to MengenAngabenNKS_PPS places. The other quantities need their column,
                // their FADruckOptionen bit and a non-null value.
                FH.Wert = InGrößereEinheit(FH.Wert);
                FH.Istmenge = InGrößereEinheit(FH.Istmenge);
                FH.Sollmenge = InGrößereEinheit(FH.Sollmenge);
            }

            // MengeDauer
            if (DCMengeDauer != null)
                Row[DCMengeDauer] = FMath.Round(FH.Wert.Wert, AktEinrichtung.MengenAngabenNKS_PPS);

            // SollMenge
            if (DCSollmenge != null && (FEAuftrag.Druckoptionen & (int)FADruckOptionen.BDESoll) != 0 && FH.Sollmenge != null)
                Row[DCSollmenge] = FH.Sollmenge.ToString(MengenNKSFormat);

            // IstMenge
            if (DCIstmenge != null && (FEAuftrag.Druckoptionen & (int)FADruckOptionen.BDEIst) != 0 && FH.Istmenge != null)
                Row[DCIstmenge] = FH.Istmenge.ToString(MengenNKSFormat);

            // Ausschuss
            if (DCAusschuss != null && (FEAuftrag.Druckoptionen & (int)FADruckOptionen.BDEAuss) != 0 && FH.Ausschuss != null)
                Row[DCAusschuss] = FH.Ausschuss.ToString(MengenNKSFormat);

            // Nacharbeit
            if (DCNacharbeit != null && (FEAuftrag.Druckoptionen & (int)FADruckOptionen.BDENach) != 0 && FH.Nacharbeit != null)
                Row[DCNacharbeit] = FH.Nacharbeit.ToString(MengenNKSFormat);

            // Mehrarbeit
            if (DCMehrarbeit != null && (FEAuftrag.Druckoptionen & (int)FADruckOptionen.BDEMehr) != 0 && FH.Mehrarbeit != null)
                Row[DCMehrarbeit] = FH.Mehrarbeit.ToString(MengenNKSFormat);

            // Differenz
            if (DCDifferenz != null && (FEAuftrag.Druckoptionen & (int)FADruckOptionen.BDEDiff) != 0)
            {
                // Once BDEDiff is set and the column is given, it always gets a value: either the
                // difference, or an empty string when a quantity or its unit is missing.
                if (FH.Istmenge != null && FH.Istmenge.AktEinheit != null && FH.Sollmenge != null && FH.Sollmenge.AktEinheit != null)
                {
                    // The subtraction needs both quantities in the same unit category; otherwise
                    // the column gets an empty string.
                    if (FH.Istmenge.AktEinheit.Kategorie == FH.Sollmenge.AktEinheit.Kategorie)
                    {
                        // Soll minus Ist: Soll 10 and Ist 7 in the same unit give 3, so a positive
                        // value means less was reported than planned.
                        WertEinheit dif = FH.Sollmenge - FH.Istmenge;
                        // The difference is checked against its own category and converted
                        // separately from the earlier conversion driven by Wert.
                        if (dif.AktEinheit.Kategorie.ID == EinheitKategorie.Zeit.ID)
                            dif = InGrößereEinheit(dif);

                        Row[DCDifferenz] = dif.ToString(MengenNKSFormat);
                    }
                    else
                        Row[DCDifferenz] = string.Empty;
                }
                else
                    Row[DCDifferenz] = string.Empty;
            }
        }

        #endregion

        #region GetBestellungen

        /// <summary>
        ///     Ermittelt die Bestellanforderung, die zum Artikel der übergebenen Fertigungsauftragsposition gehört
        ///     und setzt die übergebenen DataColumns und die entsprechende DataRow auf die ermittelten Werte.
        /// </summary>
        /// <param name="FAP">Fertigungsauftragsposition, für die die GetBestellungen-Daten bestimmt werden sollen</param>
        /// <param name="Row">DataRow, die gleichzeitig zu den übergebenen DataColumns gehören muss</param>
        /// <param name="DCLieferant">Datacolumn für den Liferant der Bestellanforderung</param>
        /// <param name="DCLiefertermin">Datacolumn für die Lieferdauer der Bestellanforderung</param>
        /// <param name="DCBestellNummer">Datacolumn für die Bestellnummer/Beleg-Nr. der Bestellanforderung</param>
        private static void GetBestellungen(FertigungsauftragPosition FAP, DataRow Row, DataColumn DCLieferant, DataColumn DCLiefertermin, DataColumn DCBestellNummer, DataColumn DCIstKBeistellung)
        {
            //  prüfen der Fertigungsauftragspositionobjekts
            if (FAP == null)
                throw new ArgumentNullException("Methode GetBestellungen:\nFertigunsauftragposition darf nicht leer sein.");

            //  prüfen der DataRow
            if (Row == null)
                throw new ArgumentNullException("Methode GetBestellungen:\nDatenzeile darf nicht leer sein.");

            // Only material positions are looked up; for all other types the row stays untouched.
            if (FAP.Typ != FapTyp.Material)
                return;
            // Order requests are looked up through the root order of the order tree. Without a
            // valid root ID nothing is written.
            int rootId = Fertigungsauftrag.LoadAbsoluteRootID(FAP.AuftragID);
            if (!DatensatzToolkit.IsValidID(rootId))
                return;

            // The already loaded order is reused when the position belongs to the root itself;
            // otherwise the root is loaded by its ID.
            Fertigungsauftrag fa = FAP.Auftrag.ID == rootId ? FAP.Auftrag : new Fertigungsauftrag(rootId);
            if (fa == null)
                return;

            //  Zuordnung zum originalen Technologiematerial holen
            MaterialPosition matZuordnung = null;
            // Without a technology position no material can match, so nothing is written.
            if (FAP.TechPosition != null)
                foreach (MaterialPosition MatPos in FAP.TechPosition.MaterialCollection)
                {
                    // The technology material must match on both the assignment ID and the
                    // technology position ID; the first match is used.
                    if (MatPos.MatZuOrdnungID == FAP.TechPosMatZuordnungID
                        && MatPos.TechPosID == FAP.TechPosID)
                    {
                        matZuordnung = MatPos;
                        break;
                    }
                }

            // Nothing is written when no material matches, when the root order has no document
            // assignment, or for direct articles. The queries below use only the first document
            // assignment of the root.
            if (matZuordnung != null && fa.BelegZuordnungCollection.Count != 0 && !matZuordnung.IsDirektArtikel)
            {
                Variante aktArt = matZuordnung.Artikel;
                LagerInfo aktInfo = WaWi.Artikel.Lagerverwaltung.Lagerverwaltung.GetLagerInfo(aktArt.ID);

                // Und für die Anzeige des Dokumentdrucks von Pps nach Wawi umrechnen
                // Denn: Vorgemerkt ist in Wawi im PPS-Artikel

                aktArt.BasisArtikel.VkEinheitZuPpsEinheit(aktInfo.Bestand - aktInfo.Reserviert);

                // wenn keine kundenbeistellung                
                if (!matZuordnung.IsKundenbeistellung)
                {
                    // Looks for an order request for this variant whose object description
                    // contains the root's first document number. The delivery date is dateFaellig2
                    // when set, otherwise dateLieferfrist. Of several hits, only the one with the
                    // earliest date is read.
                    string sqlStatement = "SELECT e.BelegNummer, e.aLieferantenBez, IF(b.dateFaellig2 IS NULL,b.dateLieferfrist, b.dateFaellig2) AS Lieferfrist, " +
                                          "e.aObjektBez " +
                                          "FROM einkaufbeleg e " +
                                          "JOIN bestellungartikelpositionen b " +
                                          "ON " +
                                          "b.BestellungID=e.BelegID " +
                                          "AND " +
                                          "b.artikelid=" + aktArt.VariantenID + " " +
                                          "WHERE " +
                                          "e.BelegTyp = " + ((int)EinkaufBelegTyp.Bestellanforderung).ToString() + " AND " +
                                          "e.aObjektBez LIKE '%" + fa.BelegZuordnungCollection[0].BelegNummer + "%' " +
                                          "ORDER BY Lieferfrist LIMIT 1";

                    // The flag is set before the query, so it is written even when no order
                    // request is found.
                    if (DCIstKBeistellung != null)
                        Row[DCIstKBeistellung] = false;

                    //   Ausführung des SQL-Statements
                    using (var drAll = DbConnection.Current.getResultReaderEx(sqlStatement))
                    {
                        // Without a hit, order number, supplier and delivery date stay unset. The
                        // number is written with the prefix "BE ", and only the date part of the
                        // delivery date is kept.
                        if (drAll.Read())
                        {
                            //bestellnummer
                            if (DCBestellNummer != null)
                                Row[DCBestellNummer] = "BE " + drAll.GetInt32("BelegNummer");

                            //Lieferant
                            if (DCLieferant != null)
                                Row[DCLieferant] = drAll.GetString("aLieferantenBez");

                            // Lieferdauer
                            if (DCLiefertermin != null)
                                Row[DCLiefertermin] = drAll.GetDateTime("Lieferfrist").Date;
                        }
                    }
                }
                else // Bei vorhandenen Kundenbeistellungen andere Daten abfragen
                if (matZuordnung.IsKundenbeistellung)
                {
                    // For customer-provided material the document is taken directly by the BelegID
                    // of the root's first assignment. Only the delivery date is read; supplier and
                    // order number stay unset.
                    string sqlStatement = "SELECT b.dateLieferfrist " +
                                          "FROM einkaufbeleg e " +
                                          "JOIN bestellungartikelpositionen b " +
                                          "ON b.BestellungID=e.BelegID " +
                                          "AND b.artikelid=" + aktArt.VariantenID + " " +
                                          "WHERE " +
                                          "e.BelegTyp = " + ((int)EinkaufBelegTyp.Kundenbeistellung).ToString() + " AND " +
                                          "e.BelegID=" + fa.BelegZuordnungCollection[0].BelegID;


                    // As above, the flag is written whether or not the query returns a row.
                    if (DCIstKBeistellung != null)
                            Row[DCIstKBeistellung] = true;

                    using (var drAll = DbConnection.Current.getResultReaderEx(sqlStatement))
                    {
                        if (drAll.Read())
                        {
                            // Lieferdauer
                            if (DCLiefertermin != null)
                                Row[DCLiefertermin] = drAll.GetDateTime("dateLieferfrist").Date;
                        }
                    }
                }
            }
        }

        #endregion

        #region GetDruckWerkbereichBezeichnung

        /// <summary>
        ///     Gibt die Bezeichnung des Werkbereichs der Fertigungsauftragsposition zurück.
        /// </summary>
        /// <param name="FAP">Fertigungsauftragsposition, für die die Bezeichnung ermittelt werden soll</param>
        /// <returns>Name des Werkbereichs der übergebenen FAP</returns>
        private static string GetDruckWerkbereichBezeichnung(FertigungsauftragPosition FAP)
        {
            //  prüfen der fertigungsauftragsobjekts
            if (FAP.TechPosition != null && FAP.TechPosition.Arbeitsgang != null)
            {
                // Own production takes precedence when an operation allows both own and external
                // work. An operation that allows neither falls through to "Kein Werkbereich".
                Arbeitsgang AG = FAP.TechPosition.Arbeitsgang;

                //  wenn eigenleistung für die kosten der werkbereich holen
                if (AG.CanEigen)
                    // wenn es einen gibt
                    return AG.Werkbereich != null ? AG.Werkbereich.Bezeichnung : Sprachtools.Translate("Kein Werkbereich");
                // sonst wenn fremdleistung "Fremdleistung" 
                if (AG.CanFremd)
                    return Sprachtools.Translate("Fremdleistung");
            }

            // keine Position das ist nicht zulässig aber wir thuns trotzdem
            // das man auch sonst noch was und nicht nichts drucken kann
            return Sprachtools.Translate("Kein Werkbereich");
        }

        #endregion

        #region GetDruckWerkbereichID

        /// <summary>
        ///     Gibt die ID des aktuellen Werkbereichs für den Druck aus.
        /// </summary>
        /// <param name="FAP">Fertigungsauftragsposition, für die der Werkbereich gesucht wird</param>
        /// <returns>ID des Werkbereichs der FA-Position</returns>
        private static int GetDruckWerkbereichID(FertigungsauftragPosition FAP)
        {
            //  wenn eine position da ist
            if (FAP.TechPosition != null && FAP.TechPosition.Arbeitsgang != null)
            {
                // wenns märkt eigenleistung ist. (abfragen usw ist in der technologieposition gekappselt ohne das ich das wissen muß
                if (FAP.TechPosition.CanEigenleistung)
                    // //  dann soll die id des werkbereichs zurückgegeben werden, wenn es einen gibt.
                    return FAP.TechPosition.Arbeitsgang.Werkbereich != null ? FAP.TechPosition.Arbeitsgang.WerkbereichID : 0;
                // -1 marks external work and is kept apart from 0, which stands for no work area
                // or no usable position.
                if (FAP.TechPosition.CanFremdleistung)
                    return -1;
            }

            // keine Position das ist nicht zulässig aber wir thuns trotzdem
            // das man auch sonst noch was und nicht nichts drucken kann
            return 0;
        }

        #endregion

        #region GetDruckWerkbereichNummer

        /// <summary>
        ///     Gibt die Nummer für den Werkbereich des Fertigungsauftrags zurück.
        /// </summary>
        /// <param name="FAP">Fertigungsauftragsposition, deren Werkbereichsnummer ermittelt werden soll</param>
        /// <returns>Nummer des Werkbereichs der übergebenen FAP</returns>
        private static string GetDruckWerkbereichNummer(FertigungsauftragPosition FAP)
        {
            //  prüfen der fertigungsauftragsobjekts
            // Jetzt  die werkbereichnummer an den Druck übergeben.
            if (FAP.TechPosition != null && FAP.TechPosition.Arbeitsgang != null)
            {
                // Only own production gets a number. External work and a missing position both
                // yield an empty string.
                if (FAP.TechPosition.CanEigenleistung)
                {
                    return FAP.TechPosition.Arbeitsgang.Werkbereich != null ? FAP.TechPosition.Arbeitsgang.Werkbereich.Nummer : string.Empty;
                }

                return string.Empty;
            }

            return string.Empty;
        }

        #endregion

        #region GetFertigungsauftragAllgemeineDaten

        /// <summary>
        ///     Füllt die Spalten Sollmenge, Auftragsnummer, Zeichnungsnummer, Artikelnummer, Kundenname, 2. Artikelnummer,
        ///     1. Artikelbezeichnung, 2. Artikelbezeichnung des Fertigungsauftrages, welcher geladen wurde.
        /// </summary>
        /// <param name="FEAuftrag">Der geladene Fertigungsauftrag</param>
        /// <param name="Row">DatenZeile der Druckdatentabelle</param>
        /// <param name="DCAuftragID">Datenspalte Fertigungsauftragsid</param>
        /// <param name="DCAuftragWerkbereichID">Datenspalte AuftragWerkbereichID</param>
        /// <param name="DCAuftragNummer">Datenspalte AuftragNummer</param>
        /// <param name="DCHauptAuftrag">für die Spalte AuftragNummer des Hauptauftrags</param>
        /// <param name="DCUnterAufträge">für die Spalte AuftragNummern der Unteraufträge</param>
        /// <param name="DCUser">Datenspalte User für das aktulle Userbjekt</param>
        /// <param name="DCMuster">Datenspalte Muster</param>
        /// <param name="DCFABearbeiter">Datenspalte Fertigungsauftragsbearbeiter</param>
        /// <param name="DCLagerplatz">Datenspalte Lagerplatz</param>
        private static void GetFertigungsauftragAllgemeineDaten(Fertigungsauftrag FEAuftrag, DataRow Row, DataColumn DCAuftragID, DataColumn DCAuftragWerkbereichID, DataColumn DCAuftragNummer, DataColumn DCHauptAuftrag,
                                                                DataColumn DCUnterAufträge, DataColumn DCUser, DataColumn DCMuster, DataColumn DCFABearbeiter, DataColumn DCLagerplatz)
        {
            //  prüfen der fertigungsauftragsobjekts
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragAllgemeineDaten:\nAuftrag darf nicht leer sein.");

            // Prüfen der DataRow
            if (Row == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragAllgemeineDaten:\nDatenzeile darf nicht leer sein.");

            // Prüfen der DataColumn
            if (DCAuftragID == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragAllgemeineDaten:\nSpalte AuftragID darf nicht leer sein.");


            // Das wird immer gebraucht
            Row[DCAuftragID] = FEAuftrag.ID;

            // Lagerplatz
            if (DCLagerplatz != null)
                Row[DCLagerplatz] = FEAuftrag.HauptPosition?.Lagerplatz?.FullName ?? "";

            // Fertigungsauftrag in den QRCode Datensatz
            if (DCAuftragWerkbereichID != null)
                Row[DCAuftragWerkbereichID] = FEAuftrag.WerkbereichID;

            // AuftragNummer
            if (DCAuftragNummer != null)
                Row[DCAuftragNummer] = FEAuftrag.VolleNummer;

            // Hauptauftrag
            if (DCHauptAuftrag != null)
            {
                // Only orders of kind "UA" get a main order; for every other kind the column is
                // set to an empty string.
                if (FEAuftrag.Art.Kürzel != "UA")
                    Row[DCHauptAuftrag] = string.Empty;
                else
                {
                    Fertigungsauftrag hFEAuftrag = null;
                    // GetHauptFEA fills hFEAuftrag through the ref argument. If it stays null the
                    // column is empty; otherwise it gets "Kürzel AuftragNummer".
                    FEAuftrag.GetHauptFEA(FEAuftrag, ref hFEAuftrag);
                    Row[DCHauptAuftrag] = hFEAuftrag != null ? hFEAuftrag.Art.Kürzel + " " + hFEAuftrag.AuftragNummer : string.Empty;
                }
            }

            // Unteraufträge
            if (DCUnterAufträge != null)
            {
                string s = string.Empty;

                // Builds "Kürzel AuftragNummer" pairs, each followed by ", ". Two sub-orders give
                // "UA 5, UA 6, " before trimming.
                foreach (Fertigungsauftrag UAuftrag in FEAuftrag.UnterAufträge)
                    s += UAuftrag.Art.Kürzel + " " + UAuftrag.AuftragNummer + ", ";
                // Cuts from the last comma on, dropping the trailing ", ". Without sub-orders the
                // column gets an empty string.
                if (!string.IsNullOrEmpty(s))
                    s = s.Remove(s.LastIndexOf(','));

                Row[DCUnterAufträge] = s;
            }

            // User
            if (DCUser != null)
                Row[DCUser] = User.Current.VollName;
            //  Musterkennzeichen des FEA in die Datenzeile schreiben
            if (DCMuster != null)
                Row[DCMuster] = FEAuftrag.IstMuster;

            // Fertigungsauftragsbearbeiter (gemeint ist der Arbeiter der den Fertigungsauftrag gerade bearbeitet
            if (DCFABearbeiter != null)
                Row[DCFABearbeiter] = FEAuftrag.Bearbeiter;
        }

        #endregion

        #region GetFertigungsauftragBarcodeDaten

        /// <summary>
        ///     Conversion der Fertigungsauftragsbarcodedaten.
        /// </summary>
        /// <param name="FEAuftrag">Der geladene Fertigungsauftrag</param>
        /// <param name="Row">DatenZeile in der Druckdatentabelle die</param>
        /// <param name="DCBarcodeFaAuftrag">Datenspalte Fertigungsauftragsid des Barcodes</param>
        /// <param name="DCAuftragBarcode">Datenspalte Barcode des Fertigungsauftrages</param>
        /// <param name="DCBarcodeTechnologie">Datenspalte Technologieid des Barcodes des Fertigungsauftrages</param>
        private static void GetFertigungsauftragBarcodeDaten(Fertigungsauftrag FEAuftrag, DataRow Row, DataColumn DCBarcodeFaAuftrag, DataColumn DCAuftragBarcode, DataColumn DCBarcodeTechnologie)
        {
            // Prüfen der NULL Barkeiten
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragBarcodeDaten:\nAuftrag darf nicht leer sein.");

            // Prüfen der NULL Barkeiten
            if (Row == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragBarcodeDaten:\nDatenzeile darf nicht leer sein.");

            // Prüfen der NULL Barkeiten
            PPS.Planung.Technologien.Technologie tech = FEAuftrag.Technologie;
            // The technology is required even when the technology column is not requested; without
            // it the method throws. The barcode text below is the integer value of
            // BarcodeEnum.PPS_FEAuftragLohn followed directly by the order ID, with no separator.
            if (tech == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragBarcodeDaten:\nTechnologie darf nicht leer sein.");

            // Insert in den Barcode
            if (DCBarcodeFaAuftrag != null)
                Row[DCBarcodeFaAuftrag] = FEAuftrag.ID;

            // Insert in das Feld mit enum davor
            if (DCAuftragBarcode != null)
                Row[DCAuftragBarcode] = ((int)BarcodeEnum.PPS_FEAuftragLohn).ToString() + FEAuftrag.ID;

            // Insert in den Barcode
            if (DCBarcodeTechnologie != null)
                Row[DCBarcodeTechnologie] = tech.ID;
        }

        #endregion

        #region GetFertigungsauftragKurzUndLangtexte

        /// <summary>
        ///     Holt die Kurz und Langtexte zur Fertigungsauftragsposition aus der Datenbank
        /// </summary>
        /// <param name="FEAuftrag">Der geladene Fertigungsauftrag</param>
        /// <param name="Row">DatenZeile in der Druckdatentabelle die</param>
        /// <param name="DCFertigungsauftragLangtext">Datenspalte für den Fertigungsauftragslangtext</param>
        /// <param name="DCTechnologieLangtext">Datenspalte für den Technologielangtext</param>
        /// <param name="DCTechnologieBemerkung">Datenspalte für die Technologiebemerkung(Kurztext)</param>
        private static void GetFertigungsauftragKurzUndLangtexte(Fertigungsauftrag FEAuftrag, DataRow Row, DataColumn DCFertigungsauftragLangtext, DataColumn DCTechnologieLangtext, DataColumn DCTechnologieBemerkung)
        {
            // Prüfen der NULL Barkeiten und bei vorhandensein Ausnahme werfen
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragKurzUndLangtexte:\nAuftrag darf nicht leer sein.");

            // Prüfen der NULL Barkeiten und bei vorhandensein Ausnahme werfen
            if (Row == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragKurzUndLangtexte:\nDatenzeile darf nicht leer sein.");

            // Fertigungsauftraglangtext
            if (DCFertigungsauftragLangtext != null && (FEAuftrag.Druckoptionen & (int)FADruckOptionen.FALangtext) != 0 &&
                FEAuftrag.LangText != null && FEAuftrag.LangText.Texte.Count > 0)
                Row[DCFertigungsauftragLangtext] = FEAuftrag.LangText[User.Current.Sprache.BasisSprachID].ToString();

            //  Technologielangtext
            if (DCTechnologieLangtext != null && (FEAuftrag.Druckoptionen & (int)FADruckOptionen.Bemerkungen) != 0 && FEAuftrag.Technologie != null &&
                FEAuftrag.Technologie.LangBeschreibung != null && FEAuftrag.Technologie.LangBeschreibung.Texte.Count > 0)
                Row[DCTechnologieLangtext] = FEAuftrag.Technologie?.LangBeschreibung?[User.Current.Sprache.BasisSprachID] ?? "";


            //  Technologiekurztext
            if (DCTechnologieBemerkung != null && (FEAuftrag.Druckoptionen & (int)FADruckOptionen.TechKurztext) != 0 && FEAuftrag.Technologie != null &&
                FEAuftrag.Technologie.KurzBeschreibung != null && FEAuftrag.Technologie.KurzBeschreibung.Texte.Count > 0)
                Row[DCTechnologieBemerkung] = FEAuftrag.Technologie.KurzBeschreibung[User.Current.Sprache.BasisSprachID].ToString();
        }

        #endregion

        #region GetFertigungsauftragMengenDaten

        /// <summary>
        ///     Füllt die Zahlenfelder, welche geladen wurde.
        /// </summary>
        /// <param name="FEAuftrag">Der geladene Fertigungsauftrag</param>
        /// <param name="Row">DatenZeile in der Druckdatentabelle die</param>
        /// <param name="DCAuftragSollmenge">Datenspalte für die Sollmenge</param>
        /// <param name="DCAuftragSollmengeWE">Datenspalte für den Einheit zur SollMenge</param>
        /// <param name="DCAuftragZusatzmenge">Datenspalte für die Zusatzmenge</param>
        /// <param name="DCAuftragZusatzmengeWE">Datenspalte für den Einheit zur Zusatzmenge</param>
        /// <param name="DCIstmenge">Datenspalte für die IstMenge</param>
        /// <param name="DCEingelagert">Datenspalte für EingelagertMenge</param>
        private static void GetFertigungsauftragMengenDaten(Fertigungsauftrag FEAuftrag, DataRow Row, DataColumn DCAuftragSollmenge, DataColumn DCAuftragSollmengeWE, DataColumn DCAuftragZusatzmenge, DataColumn DCAuftragZusatzmengeWE, DataColumn DCIstmenge,
                                                            DataColumn DCEingelagert)
        {
            // Prüfen der NULL Barkeiten und bei vorhandensein Ausnahme werfen
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragMengenDaten:\nAuftrag darf nicht leer sein.");

            // Prüfen der NULL Barkeiten und bei vorhandensein Ausnahme werfen
            if (Row == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragMengenDaten:\nDatenzeile darf nicht leer sein.");

            // Sollmenge wird in der neuen Datenzeile gesetzt und die Einheit der Sollmenge
            if (DCAuftragSollmenge != null)
                Row[DCAuftragSollmenge] = FMath.Round(FEAuftrag.Sollmenge.Wert, AktEinrichtung.MengenAngabenNKS_PPS);
            // Sollmenge and Zusatzmenge are written with no print option check. The value and its
            // unit go into separate columns, and the value is rounded to MengenAngabenNKS_PPS
            // places. Istmenge and the stored quantity below need FADruckOptionen.Eingelagert and
            // a main position.
            if (DCAuftragSollmengeWE != null)
                Row[DCAuftragSollmengeWE] = FEAuftrag.Sollmenge.AktEinheit.ToString();

            // Zusatzmenge wird in der neuen Datenzeile gesetzt und die Einheit der Zusatzmenge
            if (DCAuftragZusatzmenge != null)
                Row[DCAuftragZusatzmenge] = FMath.Round(FEAuftrag.Zusatzmenge.Wert, AktEinrichtung.MengenAngabenNKS_PPS);
            if (DCAuftragZusatzmengeWE != null)
                Row[DCAuftragZusatzmengeWE] = FEAuftrag.Zusatzmenge.AktEinheit.ToString();

            // IstMenge und EingelagertMenge 
            if ((FEAuftrag.Druckoptionen & (int)FADruckOptionen.Eingelagert) != 0 && FEAuftrag.HauptPosition != null)
            {
                // IstMenge
                if (DCIstmenge != null && FEAuftrag.HauptPosition.IstMenge != null)
                    Row[DCIstmenge] = FEAuftrag.HauptPosition.IstMenge.ToString(MengenNKSFormat);

                // EingelagertMenge
                if (DCEingelagert != null && FEAuftrag.HauptPosition.Eingelagert != null)
                    Row[DCEingelagert] = FEAuftrag.HauptPosition.Eingelagert.ToString(MengenNKSFormat);
            }
        }

        #endregion

        #region GetFertigungsauftragNummernUndBezeichnungen

        /// <summary>
        ///     Füllt die Spalten Sollmenge, Auftragsnummer, Zeichnungsnummer, Artikelnummer, Kundenname, 2. Artikelnummer,
        ///     1. Artikelbezeichnung, 2. Artikelbezeichnung des Fertigungsauftrages, welcher geladen wurde.
        /// </summary>
        /// <param name="FEAuftrag">Der geladene Fertigungsauftrag</param>
        /// <param name="Row">DatenZeile in der Druckdatentabelle die</param>
        /// <param name="DCTechNummer">Datenspalte TechnologieNummer</param>
        /// <param name="DCTechBezeichnung">Datenspalte TechnologieBezeichnung</param>
        /// <param name="DCZeichnungsnummer">Datenspalte ZeichnungsNummer</param>
        /// <param name="DCVersion">Datenspalte TechnologieVersion</param>
        /// <param name="DCVersionVom">Datenspalte TechnologieVersionVom</param>
        /// <param name="DCZeichnungsnummerVersion">Datenspalte ZeichnugsnummerVersion</param>
        /// <param name="DCZeichnungsnummerVom">Datenspalte ZeichnugsnummerVom</param>
        /// <param name="DCArtNummer">Datenspalte ArtikelNummer der ersten Artikelnummer</param>
        /// <param name="DCArtNummer2">Datenspalte ArtikelNummer2 der zweiten Artikelnummer</param>
        /// <param name="DCArtBez1">Datenspalte Artikelbezeichnung der ersten Artikelbezeichnung</param>
        /// <param name="DCArtBez2">Datenspalte Artikelbezeichnung2 der zweiten Artikelbezeichnung</param>
        private static void GetFertigungsauftragNummernUndBezeichnungen(Fertigungsauftrag FEAuftrag, DataRow Row, DataColumn DCTechNummer, DataColumn DCTechBezeichnung, DataColumn DCZeichnungsnummer, DataColumn DCVersion, DataColumn DCVersionVom,
                                                                        DataColumn DCZeichnungsnummerVersion, DataColumn DCZeichnungsnummerVom, DataColumn DCArtNummer, DataColumn DCArtNummer2, DataColumn DCArtBez1, DataColumn DCArtBez2)
        {
            // Prüfen der NULLbarkeiten
            if (FEAuftrag == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragNummernUndBezeichnungen:\nAuftrag darf nicht leer sein.");

            // Prüfen der NULLbarkeiten
            if (Row == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragNummernUndBezeichnungen:\nDatenzeile darf nicht leer sein.");

            // Prüfen der NULLbarkeiten
            PPS.Planung.Technologien.Technologie tech = FEAuftrag.Technologie;
            // As with the barcode data, a missing technology throws even if no technology column
            // is requested.
            if (tech == null)
                throw new ArgumentNullException("Methode GetFertigungsauftragNummernUndBezeichnungen:\nTechnologie darf nicht leer sein.");

            // TechnologieNummer
            if (DCTechNummer != null)
                Row[DCTechNummer] = tech.TechnologieNummer;

            // TechnologieBezeichnung
            if (DCTechBezeichnung != null)
                Row[DCTechBezeichnung] = tech.Bezeichnung;

            // ZeichnungsNummer
            if (DCZeichnungsnummer != null)
                Row[DCZeichnungsnummer] = FEAuftrag.ZeichnungsNummer;

            // TechnologieVersion
            if (DCVersion != null)
                Row[DCVersion] = FEAuftrag.Version;

            // TechnologieVersionVom
            if (DCVersionVom != null)
                if (FEAuftrag.VersionVon != null)
                    Row[DCVersionVom] = FEAuftrag.VersionVon.Datum;

            // ArtikelNummer und Version (Treeview::Technologie Daten)
            if (tech.BasisArtikel != null)
            {
                // Version (Treeview::Technologie)
                if (DCZeichnungsnummerVersion != null && tech.BasisArtikel.Version != null)
                    Row[DCZeichnungsnummerVersion] = tech.BasisArtikel.Version;

                // VersionVom (Treeview::Technologie)
                if (DCZeichnungsnummerVom != null && tech.BasisArtikel.VersionVon != null)
                    Row[DCZeichnungsnummerVom] = tech.BasisArtikel.VersionVon.Datum;

                // Article numbers and texts come from the default variant of the technology's base
                // article, not from the order. Without a default variant these columns stay unset.
                // The version values above are written only when present.
                if (tech.BasisArtikel.DefaultVariante != null)
                {
                    // 1. ArtikelNummer (Treeview::Artikelnummer)
                    if (DCArtNummer != null)
                        Row[DCArtNummer] = tech.BasisArtikel.DefaultVariante.Artikelnummer;

                    // 2. ArtikelNummer (Treeview::Artikelnummer2)
                    if (DCArtNummer2 != null)
                        Row[DCArtNummer2] = tech.BasisArtikel.DefaultVariante.Artikelnummer2;

                    // 1. Artikelbezeichnung (Treeview::Bezeichnung)
                    if (DCArtBez1 != null)
                        Row[DCArtBez1] = tech.BasisArtikel.DefaultVariante.Bezeichnung;

                    // 2. Artikelbezeichnung (Treeview::Bezeichnung2)
                    if (DCArtBez2 != null)
                        Row[DCArtBez2] = tech.BasisArtikel.DefaultVariante.Beschreibung;
                }
            }
        }
        #endregion

        #endregion
    }

    #endregion
}

/*
 * Builds an in-memory DataSet describing one production order (Fertigungsauftrag) and passes it to
 * the form printing layer, either as a preview form or as a direct print. Each public entry point
 * creates its own named DataSet, calls AlleTablesDrucken with its own flags and then calls Drucken
 * with its own sub-mask. AlleTablesDrucken fills the DataSet from the table builders and then
 * links the tables with DataRelations, looking tables and columns up by the string constants at
 * the top. Builders and relation setup therefore share these names, and a name that differs on one
 * side breaks the relation setup. Werkbereich lookups run with the static CacheDataFromDB flag
 * switched on, and the flag is restored when the build finishes or throws.
 */
namespace PPS.Fertigungsaufträge
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using PPS.Fertigungsaufträge.ProduktionbedarfListen;
    using PPS.Organisationseinheiten;
    using WindowsControlLibrary.Base;
    using WindowsControlLibrary.Benutzerverwaltung;
    using WindowsControlLibrary.Globalization;
    using WindowsControlLibrary.Interfaces;
    using FormularModul;
    using static FormularModul.Formularmasken;
    using Daten;
    using WindowsControlLibrary.ZephirEinrichtung;

    public abstract partial class FertigungsauftragDruck
    {
        #region Aufbau des Ausdrucks
        #region AuftragDaten
        /// <summary>
        /// Table and column names of the single-row order table. AuftragInDataTable creates columns
        /// under these names and AlleTablesDrucken fetches them again by name; a lookup for a name
        /// that does not exist yields null, and building the DataRelation then fails.
        /// </summary>
        private const String AuftragTabelle = "Fertigungsauftrag";
        /// <summary>
        /// FEA_ID is the parent column of the Kunden, history, Arbeitsgang, Material and LohnPos
        /// relations. Because the order table holds exactly one row, every child row in those
        /// tables must carry that one id or be empty.
        /// </summary>
        private const String AuftragID = "FEA_ID";
        /// <summary>
        /// Child column of the constrained relation "AuftragZuWerkbereich", so the order's
        /// Werkbereich id must exist as a row in the Werkbereich table. WerkbereicheInDataTable
        /// seeds its id set with FEAuftrag.WerkbereichID, which guarantees that row.
        /// </summary>
        private const String AuftragWerkbereichID = "FEA_WerkbereichID";
        private const String AuftragNummer = "FEA_Nummer";
        private const String UnterAufträge = "FEA_UnterAuftraege";
        private const String HauptFertigungsauftrag = "HauptFEA";
        private const String AuftragBarcode = "AuftragBarcode";
        private const String AuftragTechNummer = "FEA_TechNummer";
        private const String AuftragTechBezeichnung = "FEA_TechBezeichnung";
        private const String AuftragSollmenge = "FEA_Sollmenge";
        private const String AuftragSollmengeWE = "FEA_SollmengeWE";
        private const String AuftragZusatzmenge = "FEA_Zusatzmenge";
        private const String AuftragZusatzmengeWE = "FEA_ZusatzmengeWE";
        private const String AuftragBearbeiter = "FEA_Bearbeiter";
        private const String AuftragKundennr = "FEA_Kundennummer";
        private const String AuftragKundenLieferAdresse = "FEA_KundenLieferadresse";
        private const String AuftragKundenBez = "FEA_KundenBez";
        private const string AuftragKundenABC = "FEA_KundenABC";
        private const String AuftragFirmenBez1 = "FEA_FirmenBez1";
        private const String AuftragFirmenBez2 = "FEA_FirmenBez2";
        private const String AuftragFirmenStraße = "FEA_FirmenStrasse";
        private const String AuftragFirmenStadt = "FEA_FirmenStadt";
        private const String AuftragErstelltAm = "FEA_ErstelltAm";
        private const String AuftragTelefon = "FEA_Telefon";
        private const String AuftragTelefax = "FEA_Telefax";
        private const String AuftragFAStart = "FEA_AuftragFAStart";
        private const String AuftragFAEnde = "FEA_AuftragFAEnde";
        private const String AuftragWunschStart = "FEA_AuftragWunschStart";
        private const String AuftragWunschEnde = "FEA_AuftragWunschEnde";
        private const String AuftragGewicht = "FEA_TechnologieGewicht";
        private const String AuftragGewichtWE = "FEA_TechnologieGewichtWE";
        private const String AuftragMatchCode = "FEA_TechMatchCode";
        private const String AuftragZeichnungsNr = "FEA_Zeichnungsnummer";
        private const String AuftragVersion = "FEA_Version";
        private const String AuftragVersionVom = "FEA_VersionVom";
        private const String AuftragZeichnungsNrVersion = "FEA_ZeichnungsnummerVersion";
        private const String AuftragZeichnungsNrVom = "FEA_ZeichnungsnummerVom";
        #endregion
        #region Materialien
        private const String MaterialTabelle = "Material";
        /// <summary>
        /// MA_ID is the parent of "Material-Lagerobjekt". That relation is created without
        /// constraints, so MA_ID may repeat and Lagerobjekt rows may reference ids that have no
        /// material row.
        /// </summary>
        private const String MatID = "MA_ID";
        private const String MatPosNr = "MA_PosNr";
        /// <summary>
        /// Child of the constrained relation "Auftrag-Material", so each material row's
        /// MA_AuftragID must equal the order's FEA_ID or be empty, or Relations.Add throws.
        /// </summary>
        private const String MatAuftragID = "MA_AuftragID";
        /// <summary>
        /// Child column of both FL relations. Both are created without constraints, so material
        /// rows whose MAFAP_ID matches no FL row are kept, and FapId may repeat in the FL tables.
        /// </summary>
        private const String MatFAPID = "MAFAP_ID";

        private const String MatArt = "MA_Art";
        private const String MatNummer = "MA_Nummer";
        private const String MatBezeichnung = "MA_Bezeichnung";
        private const String MatBezeichnung2 = "MA_Bezeichnung2";
        private const String MatArbeitsgangID = "MA_ArbeitsgangID";
        private const String MatArbeitsgangBezeichnung = "MA_ArbeitsgangBezeichnung";
        private const String MatSollmenge = "MA_Sollmenge";
        private const String MatSollmengeWE = "MA_SollmengeWE";
        private const String MatAusschussmenge = "MA_Ausschussmenge";
        private const String MatAusschussmengeWE = "MA_AusschussmengeWE";
        private const String MatMengeFix = "MA_MengeFix";
        private const String MatMengeFixWE = "MA_MengeFixWE";
        private const String MatMengeVar = "MA_MengeVar";
        private const String MatMengeVarWE = "MA_MengeVarWE";
        private const String MatMengeVarEinheitkategorie = "MA_MengeVarEinheitKategorie";
        private const String MatTS = "MA_TS";
        private const String MatTSWE = "MA_TSWE";
        private const String MatTWP = "MA_TWP";
        private const String MatTWPWE = "MA_TWPWE";
        private const String MatWartezeit = "MA_Wartezeit";
        private const String MatWartezeitWE = "MA_WartezeitWE";
        private const String MatTransportzeit = "MA_Transportzeit";
        private const String MatTransportzeitWE = "MA_TransportzeitWE";
        private const String MatTMP = "MA_TMP";
        private const String MatTMPWE = "MA_TMPWE";
        /// <summary>
        /// Child of the constrained relation "MaterialZuWerkbereich": every non-empty value must
        /// appear in the Werkbereich table, including 0 and -1.
        /// </summary>
        private const String MatWerkbereichID = "MA_WerkbereichID";
        private const String MatLager = "MA_Lager";
        private const String MatLagerbereich = "MA_Lagerbereich";
        private const String MatLagerNummer = "MA_Lagernummer";
        private const String MatLagerbereichNummer = "MA_LagerbereichNummer";
        private const String MatReferenzdaten = "MA_Referenzdaten";
        private const String MatLieferant = "MA_Lieferant";
        private const String MatGewicht = "MA_Gewicht";
        private const String MatGewichtWE = "MA_GewichtWE";
        private const String MatAGBemerkung = "MA_AGBemerkung";
        private const String MatKurztext = "MatKurztext";
        #endregion
        #region Arbeitsgänge
        private const String MatEigenFremd = "MA_EigenFremdLeistung";
        #endregion
        #region Lohn
        /// <summary>
        /// LohnPos table. LohnPosID is the parent of the constrained relation "PosZuRESS", so it
        /// must be unique, and every PosDetails row's LohnPosResID must match one LohnPos row.
        /// </summary>
        private const String LohnPosTabelle = "LohnPos";
        private const String LohnPosID = "LohnPosID";
        private const String LohnPosAuftragID = "LohnPos_AuftragID";
        /// <summary>
        /// Child of "LohnPosZuWerkbereich", which is constrained like the material Werkbereich
        /// column.
        /// </summary>
        private const String LohnPosWerkbereichID = "LohnPos_WerkbereichID";
        private const String LohnPosBarcode = "LohnPosBarcode";
        private const String LohnPosBez = "LohnPosBez";
        private const String LohnTS = "TS";
        private const String LohnTWP = "TWP";
        private const String LohnTMP = "TMP";
        private const String LohnMenge = "LohnMenge";
        private const String LohnNacharbeit = "NachArbeit";
        private const String LohnAusschuss = "Ausschuss";
        private const String LohnBemerkung = "Bemerkung";
        private const String LohnReferenzdaten = "LohnReferenzdaten";
        private const String LohnResPosID = "LohnPosResID";
        private const String LohnResBez = "ResBez";
        private const String LohResNr = "ResNr";
        #endregion
        #region Werkbereiche
        /// <summary>
        /// Parent table of the three Werkbereich relations. Its ids must be unique, which the
        /// SortedSet in WerkbereicheInDataTable provides.
        /// </summary>
        private const String WerkbereichTable = "Werkbereich";
        private const String WerkbereichID = "WerkbereichID";
        private const String WerkbereichBezeichnung = "WerkbereichBezeichnung";
        #endregion
        #region Kunden
        /// <summary>
        /// Kunden, history and Arbeitsgang tables are linked through a column literally named
        /// "AuftragID", not through a constant. Whichever builder creates them must use exactly
        /// that column name.
        /// </summary>
        private const String Kunden = "Kunden";
        #endregion
        #region Texte
        private const String Arbeitsgang = "Arbeitsgang";
        #endregion
        #region History
        /// <summary>
        /// The table is created and looked up through this same constant, so the spelling of the
        /// value only matters to whatever reads the table by name.
        /// </summary>
        private const String HistoryBDE = "HistroyBDE";
        #endregion
        #region MaterialLagerobjekte
        /// <summary>
        /// Child side of "Material-Lagerobjekt". MaterialID is compared with MA_ID, so both columns
        /// need matching data types for the relation to be created.
        /// </summary>
        private const String MaterialLagerobjekteTabelle = "MaterialLagerobjekte";
        private const String MaterialID = "MaterialID";
        private const String SerienNr = "SerienNr";
        private const String Einkaufdatum = "Einkaufdatum";
        private const String Menge = "Menge";
        private const String ChargenNr = "ChargenNr";
        private const String LagerplatzID = "LagerplatzID";
        private const String MHD = "MHD";
        #endregion
        #region FL
        /// <summary>
        /// FLArtikel and FLBeistellungHalbzeug each need a column named "FapId". Each of them is
        /// the parent in a relation to Material.MAFAP_ID, so the FL rows are the parent side.
        /// </summary>
        private const String FLArtikelTabelle = "FLArtikel";
        /// <summary>
        /// PosDetails is the child side of "PosZuRESS" through its LohnPosResID column.
        /// </summary>
        private const String PosDetailsTabelle = "PosDetails";
        private const String FLBeistellungHalbzeugTabelle = "FLBeistellungHalbzeug";
        private const String LeoFAPID = "LeoFAPID";
        private const String ZeichnungNr = "ZeichnungsNr";
        private const String Lieferant = "Lieferant";
        private const String Bearbeiter = "Bearbeiter";
        private const String Einrichter = "Einrichter";
        #endregion
        #endregion

        #region Hardwarekonfiguration
        /// <summary>
        /// Gibt die aktuelle gespeicherte Einrichtung zurück. Dient zur leicheren und kürzeren Lesdfähigkeit des Codes.
        /// </summary>
        private static ZephirEinrichtung AktEinrichtung
        {
            // Calls GetEinrichtung on every access. Repeated reads such as MengenNKSFormat each
            // ask for the setup again.
            get { return ZephirEinrichtung.GetEinrichtung(); }
        }
        private static string MengenNKSFormat
        {
            // Builds a standard numeric format string from the configured number of decimals. For
            // example, MengenAngabenNKS_PPS = 3 gives "N3", which formats 1234.5 as "1,234.500"
            // under an English culture; group and decimal separators follow the current culture.
            get { return "N" + AktEinrichtung.MengenAngabenNKS_PPS.ToString(); }
        }
        #endregion

        #region Erstellen des BDE-Plan
        /// <summary>
        /// Erstellt das gesamte DataSet.
        /// </summary>
        /// <param name="DS">Übergabe des Basis- DataSets welches mit den Datatables angereichert werden soll.</param>
        /// <param name="FEAuftrag">Fertigungsauftag welcher im Druck erscheinen soll.</param>
        /// <returns>Gesamtes DataSet zurück; Für den Druck.</returns>
        private static DataSet AlleTablesDrucken(DataSet DS, Fertigungsauftrag FEAuftrag, int FilterFapID, int FilterArbeitskraftID, int FilterMaschinenID, bool IstLohnschein, bool IstGesamtMat)
        {
            // CacheDataFromDB is static, so its previous value is kept here and written back in
            // finally. Without that, caching would stay switched on for every later caller.
            bool MemoryCacheWerkbereich = Werkbereich.CacheDataFromDB;
            try
            {
                // Every Werkbereich lookup made while the tables are built, for example
                // Werkbereich.GetWerkbereich in WerkbereicheInDataTable, runs with caching
                // switched on.
                Werkbereich.CacheDataFromDB = true;

                // Material wird immer gebraucht, Lohnpositionen aber nicht unbedingt beim Druck des BDE Plan.
                var filter = new List<FapTyp>
                             {
                                 FapTyp.Material,
                                 FapTyp.Arbeitsgang
                             };

                // The order table comes first. Drucken later creates one SubreportDataSource per
                // table in DS.Tables index order, so the add order here is also the order of that
                // array.
                DS.Tables.Add(AuftragInDataTable(FEAuftrag));
                // Only EtikettenDruck passes IstGesamtMat = true. The material table is then built
                // from GetGesamtMaterial(true) instead of from the positions filtered to Material
                // and Arbeitsgang.
                if (IstGesamtMat)
                {
                    DS.Tables.Add(MaterialienInDataTablePositionen(FEAuftrag, FEAuftrag.GetGesamtMaterial(true)));
                }
                else
                {
                    DS.Tables.Add(MaterialienInDataTablePositionen(FEAuftrag, FEAuftrag.GetAllePositionen(filter)));
                }
                // The Werkbereich table must be in the DataSet before the Werkbereich relations
                // below are created; its ids cover both material variants built above.
                DS.Tables.Add(WerkbereicheInDataTable(FEAuftrag));
                DS.Tables.Add(KundenInDataTable(FEAuftrag));
                // AddRange, because LohnPosInDataTable returns several tables. IstLohnschein is
                // true only when called from DruckLohn. The LohnPos and PosDetails tables needed
                // by the relations must exist in the DataSet by the time the relation setup runs.
                DS.Tables.AddRange(LohnPosInDataTable(FEAuftrag, IstLohnschein));
                // The three filter ids reach only the history table. The other tables always
                // contain the whole order.
                DS.Tables.Add(HistoryInDataTable(FEAuftrag, FilterFapID, FilterArbeitskraftID, FilterMaschinenID));
                DS.Tables.Add(TextfelderInDataTable(FEAuftrag));
                DS.Tables.Add(FremdleistungArtikelDataTable(FEAuftrag));
                DS.Tables.Add(FlBeistellungHalbzeugDataTable(FEAuftrag));
                // Lagerobjekte are always built from GetGesamtMaterial(false), whichever material
                // variant was chosen for the material table.
                DS.Tables.Add(MaterialienLagerObjekte(FEAuftrag, FEAuftrag.GetGesamtMaterial(false)));
                //Tabelle in die Collection zum Ausdruck hinzufügen

                #region DataRelations erstellen als Navigation zwischen den Tabellen vorbereiten
                DataColumn FAIDSpalte = DS.Tables[AuftragTabelle].Columns[AuftragID];
                // DS.Tables[name] returns null for an unknown table, so a builder that does not
                // produce one of these tables makes the Columns access throw here, before any
                // relation exists.
                DataColumn AUIDSpalteKunden = DS.Tables[Kunden].Columns["AuftragID"];
                DataColumn AUIDSpalteHistory = DS.Tables[HistoryBDE].Columns["AuftragID"];
                DataColumn AUIDSpalteAG = DS.Tables[Arbeitsgang].Columns["AuftragID"];
                DataColumn AUIDSpalteMA = DS.Tables[MaterialTabelle].Columns[MatAuftragID];
                DataColumn MatIDSpalte = DS.Tables[MaterialTabelle].Columns[MatID];
                DataColumn MatIDSpalteMatLagerobjekte = DS.Tables[MaterialLagerobjekteTabelle].Columns[MaterialID];

                // This is the same column object as FAIDSpalte, fetched a second time for the
                // LohnPos relation.
                DataColumn AuftragIDSpalte = DS.Tables[AuftragTabelle].Columns[AuftragID];
                DataColumn LohnAuftragIDSpalte = DS.Tables[LohnPosTabelle].Columns[LohnPosAuftragID];
                DataColumn LohnPosIDSpalte = DS.Tables[LohnPosTabelle].Columns[LohnPosID];
                DataColumn PosDetailsResPosIDSpalte = DS.Tables[PosDetailsTabelle].Columns[LohnResPosID];
                DataColumn WBIDSpalteWerkbereich = DS.Tables[WerkbereichTable].Columns[WerkbereichID];
                DataColumn WBIDSpalteAuftrag = DS.Tables[AuftragTabelle].Columns[AuftragWerkbereichID];
                DataColumn WBIDSpalteMaterial = DS.Tables[MaterialTabelle].Columns[MatWerkbereichID];
                DataColumn WBIDSpalteLohnPos = DS.Tables[LohnPosTabelle].Columns[LohnPosWerkbereichID];
                DataColumn FLFapIdSpalteFLArtikel = DS.Tables[FLArtikelTabelle].Columns["FapId"];
                DataColumn FLFapIdSpalteFLBeistellungHalbzeug = DS.Tables[FLBeistellungHalbzeugTabelle].Columns["FapId"];
                DataColumn FLFapIdSpalteMaterial = DS.Tables[MaterialTabelle].Columns[MatFAPID];

                //Beziehung zwischen den Tabellen schaffen.

                var BezKundenAuftraege = new DataRelation("Auftrag-Kunden", FAIDSpalte, AUIDSpalteKunden);
                // Relations.Add with the default createConstraints adds a unique constraint on the
                // parent column and a foreign key constraint on the child column, and it throws if
                // the existing rows violate them. For example, a Kunden row with AuftragID 17
                // while FEA_ID is 12 makes this call throw.
                DS.Relations.Add(BezKundenAuftraege);

                var BezHistoryAuftrag = new DataRelation("Auftrag-Histroie", FAIDSpalte, AUIDSpalteHistory);
                DS.Relations.Add(BezHistoryAuftrag);

                var BezArbeitsgängeAuftrag = new DataRelation("Auftrag-Arbeitsgänge", FAIDSpalte, AUIDSpalteAG);
                DS.Relations.Add(BezArbeitsgängeAuftrag);

                var BezMaterialienAuftrag = new DataRelation("Auftrag-Material", FAIDSpalte, AUIDSpalteMA);
                DS.Relations.Add(BezMaterialienAuftrag);

                // Passing false creates a navigation-only relation. No unique or foreign key
                // constraint is added, so duplicate or orphan values are kept.
                var BezMaterialLagerobjekt = new DataRelation("Material-Lagerobjekt", MatIDSpalte, MatIDSpalteMatLagerobjekte, false);
                DS.Relations.Add(BezMaterialLagerobjekt);

                // A second constrained relation on the same parent column FEA_ID. Every LohnPos
                // row must carry the order's id.
                var BezPosZuAU = new DataRelation("PosZuAU", AuftragIDSpalte, LohnAuftragIDSpalte);
                DS.Relations.Add(BezPosZuAU);

                // Requires unique LohnPosID values and a matching LohnPos row for every PosDetails
                // row.
                var BezPosZuRESS = new DataRelation("PosZuRESS", LohnPosIDSpalte, PosDetailsResPosIDSpalte);
                DS.Relations.Add(BezPosZuRESS);

                // Despite the variable name, this links Werkbereich to the order row. It succeeds
                // because WerkbereicheInDataTable always includes the order's own WerkbereichID.
                var WBBezKundenAuftraege = new DataRelation("AuftragZuWerkbereich", WBIDSpalteWerkbereich, WBIDSpalteAuftrag);
                DS.Relations.Add(WBBezKundenAuftraege);

                // Material rows may carry 0 or -1. Those rows exist because
                // WerkbereicheInDataTable adds them through GetDruckWerkbereichID and the
                // sub-positions loop.
                var WBBezMaterialWerkbereich = new DataRelation("MaterialZuWerkbereich", WBIDSpalteWerkbereich, WBIDSpalteMaterial);
                DS.Relations.Add(WBBezMaterialWerkbereich);

                var BezWBBezLohnPos = new DataRelation("LohnPosZuWerkbereich", WBIDSpalteWerkbereich, WBIDSpalteLohnPos);
                DS.Relations.Add(BezWBBezLohnPos);

                // Here the FL table is the parent and Material the child. Without constraints,
                // FapId need not be unique, and materials without FL data stay valid.
                var BezFLArtikelFAP = new DataRelation("FLPositionZuFAP", FLFapIdSpalteFLArtikel, FLFapIdSpalteMaterial, false);
                DS.Relations.Add(BezFLArtikelFAP);

                var BezFLBeistellungHalbzeugFAP = new DataRelation("FLBeistellungHalbzeugZuFAP", FLFapIdSpalteFLBeistellungHalbzeug, FLFapIdSpalteMaterial, false);
                DS.Relations.Add(BezFLBeistellungHalbzeugFAP);
                #endregion
                // Returns the same instance it was given. The callers ignore the return value and
                // keep using their own reference.
                return DS;
            }
            finally
            {
                // Runs on success and on exception, so a failing builder or relation cannot leave
                // the cache flag changed.
                Werkbereich.CacheDataFromDB = MemoryCacheWerkbereich;
            }
        }

        /// <summary>
        /// Erstellt ein Datatable aus den übergebenen Fertigungsdaten. Wird benötigt, um überhaupt erst den Druck zu starten.
        /// </summary>
        private static DataTable AuftragInDataTable(Fertigungsauftrag FEAuftrag)
        {
            // Datentable und Spalten anlegen
            var AuftragTabelle = new DataTable(FertigungsauftragDruck.AuftragTabelle);
            // The local AuftragTabelle hides the class constant of the same name, which is why the
            // table name above is qualified with the class name. Column types fixed here decide
            // what the helpers may store: decimals for quantities and weights, DateTime for dates,
            // strings otherwise.
            DataColumn FAIDSpalte = new DataColumn(AuftragID, typeof(int));
            DataColumn FAWBIDSpalte = new DataColumn(AuftragWerkbereichID, typeof(int));
            DataColumn AuftragNrSpalte = new DataColumn(AuftragNummer, typeof(string));
            DataColumn HauptFASpalte = new DataColumn(HauptFertigungsauftrag, typeof(string));
            DataColumn NebenAufträgeSpalte = new DataColumn(UnterAufträge, typeof(string));
            DataColumn BarcodeSpalte = new DataColumn(AuftragBarcode, typeof(string));
            DataColumn TechnNrSpalte = new DataColumn(AuftragTechNummer, typeof(string));
            DataColumn TechnBezSpalte = new DataColumn(AuftragTechBezeichnung, typeof(string));
            DataColumn SollmSpalte = new DataColumn(AuftragSollmenge, typeof(decimal));
            DataColumn SollmWESpalte = new DataColumn(AuftragSollmengeWE, typeof(string));
            DataColumn ZusatzmSpalte = new DataColumn(AuftragZusatzmenge, typeof(decimal));
            DataColumn ZusatzmWESpalte = new DataColumn(AuftragZusatzmengeWE, typeof(string));
            DataColumn BearbSpalte = new DataColumn(AuftragBearbeiter, typeof(string));
            DataColumn LiefAdrNrSpalte = new DataColumn(AuftragKundennr, typeof(string));
            DataColumn LiefAdrSpalte = new DataColumn(AuftragKundenLieferAdresse, typeof(string));
            DataColumn LiefAdrBezSpalte = new DataColumn(AuftragKundenBez, typeof(string));
            DataColumn LiefAdrABCSpalte = new DataColumn(AuftragKundenABC, typeof(string));
            DataColumn FrmBez1Spalte = new DataColumn(AuftragFirmenBez1, typeof(string));
            DataColumn FrmBez2Spalte = new DataColumn(AuftragFirmenBez2, typeof(string));
            DataColumn FrmBezStrSpalte = new DataColumn(AuftragFirmenStraße, typeof(string));
            DataColumn FrmBezStadtSpalte = new DataColumn(AuftragFirmenStadt, typeof(string));
            DataColumn ErstelltAmSpalte = new DataColumn(AuftragErstelltAm, typeof(string));
            DataColumn TelefonSpalte = new DataColumn(AuftragTelefon, typeof(string));
            DataColumn TelefaxSpalte = new DataColumn(AuftragTelefax, typeof(string));
            DataColumn StartFASpalte = new DataColumn(AuftragFAStart, typeof(DateTime));
            DataColumn EndeFASpalte = new DataColumn(AuftragFAEnde, typeof(DateTime));
            DataColumn StartWunschSpalte = new DataColumn(AuftragWunschStart, typeof(DateTime));
            DataColumn EndeWunschSpalte = new DataColumn(AuftragWunschEnde, typeof(DateTime));
            DataColumn GewichtSpalte = new DataColumn(AuftragGewicht, typeof(decimal));
            DataColumn GewichtWESpalte = new DataColumn(AuftragGewichtWE, typeof(string));
            // Columns from here on use string literals rather than constants. These literals are
            // the only definition of their names in this class, so anything reading them by name
            // must use the exact spelling.
            DataColumn User = new DataColumn("User", typeof(string));
            DataColumn Termin = new DataColumn("Termin", typeof(DateTime));
            DataColumn TechBarcode = new DataColumn("TechBarcode", typeof(string));
            DataColumn FaBarcode = new DataColumn("FaBarcode", typeof(string));
            DataColumn ArtNummer = new DataColumn("ArtNummer", typeof(string));
            DataColumn ArtNummer2 = new DataColumn("ArtNummer2", typeof(string));
            DataColumn AuftrWaWiAuftrNr = new DataColumn("AuftragWaWiAuftrNr", typeof(string));
            DataColumn AuftrWaWiBestellNr = new DataColumn("AuftragWaWiBestellNr", typeof(string));
            DataColumn LieferDatum = new DataColumn("LieferDatum", typeof(DateTime));
            DataColumn TechBemerkung = new DataColumn("TechBemerkung", typeof(string));
            DataColumn Zeichnungsnr = new DataColumn(AuftragZeichnungsNr, typeof(string));
            DataColumn TechVersion = new DataColumn(AuftragVersion, typeof(string));
            DataColumn TechVersionVom = new DataColumn(AuftragVersionVom, typeof(DateTime));
            DataColumn ZeichnungsnrVersion = new DataColumn(AuftragZeichnungsNrVersion, typeof(string));
            DataColumn ZeichnungsnrVersionVom = new DataColumn(AuftragZeichnungsNrVom, typeof(DateTime));
            DataColumn FELangtext = new DataColumn("feLangtext", typeof(string));
            DataColumn TechLangtext = new DataColumn("TechLangtext", typeof(string));
            // Auftrag.Kalenderwoche
            DataColumn KalW = new DataColumn("KW", typeof(string));
            DataColumn Eingelagert = new DataColumn("Eingelagert", typeof(string));
            DataColumn Istmenge = new DataColumn("Istmenge", typeof(string));
            DataColumn ArtBez1 = new DataColumn("ArtBez1", typeof(string));
            DataColumn ArtBez2 = new DataColumn("ArtBez2", typeof(string));
            // Boolean flags. IstMuster is filled by GetFertigungsauftragAllgemeineDaten and IstFix
            // is handed to WaWiDaten_Ermitteln.
            DataColumn IstMuster = new DataColumn("IstMuster", typeof(bool));
            DataColumn IstFix = new DataColumn("IstFix", typeof(bool));
            // Account
            DataColumn AU_Bearbeiter = new DataColumn("AU_Bearbeiter", typeof(string));
            // Artikelbezeichnung
            DataColumn ArtikelBez = new DataColumn("ArtikelBez", typeof(string));

            var Transportdienstleister = new DataColumn("Transportdienst", typeof(string));
            var Transportart = new DataColumn("Transportart", typeof(string));
            var Versandinfo = new DataColumn("Versandinfo", typeof(string));
            var LagerplatzNummer = new DataColumn("Lagerplatz", typeof(string));


            //Spalten hinzufügen
            AuftragTabelle.Columns.Add(FAIDSpalte);
            // The add order sets each column's ordinal only. The helpers write cells through the
            // DataColumn objects, so reordering these calls does not change which values land
            // where.
            AuftragTabelle.Columns.Add(FAWBIDSpalte);
            AuftragTabelle.Columns.Add(AuftragNrSpalte);
            AuftragTabelle.Columns.Add(HauptFASpalte);
            AuftragTabelle.Columns.Add(NebenAufträgeSpalte);
            AuftragTabelle.Columns.Add(BarcodeSpalte);
            AuftragTabelle.Columns.Add(TechnNrSpalte);
            AuftragTabelle.Columns.Add(TechnBezSpalte);
            AuftragTabelle.Columns.Add(SollmSpalte);
            AuftragTabelle.Columns.Add(SollmWESpalte);
            AuftragTabelle.Columns.Add(ZusatzmSpalte);
            AuftragTabelle.Columns.Add(ZusatzmWESpalte);
            AuftragTabelle.Columns.Add(BearbSpalte);
            AuftragTabelle.Columns.Add(LiefAdrNrSpalte);
            AuftragTabelle.Columns.Add(LiefAdrSpalte);
            AuftragTabelle.Columns.Add(LiefAdrBezSpalte);
            AuftragTabelle.Columns.Add(LiefAdrABCSpalte);
            AuftragTabelle.Columns.Add(FrmBez1Spalte);
            AuftragTabelle.Columns.Add(FrmBez2Spalte);
            AuftragTabelle.Columns.Add(FrmBezStrSpalte);
            AuftragTabelle.Columns.Add(FrmBezStadtSpalte);
            AuftragTabelle.Columns.Add(ErstelltAmSpalte);
            AuftragTabelle.Columns.Add(TelefonSpalte);
            AuftragTabelle.Columns.Add(TelefaxSpalte);
            AuftragTabelle.Columns.Add(User);
            AuftragTabelle.Columns.Add(Termin);
            AuftragTabelle.Columns.Add(TechBarcode);
            AuftragTabelle.Columns.Add(FaBarcode);
            AuftragTabelle.Columns.Add(StartFASpalte);
            AuftragTabelle.Columns.Add(EndeFASpalte);
            AuftragTabelle.Columns.Add(StartWunschSpalte);
            AuftragTabelle.Columns.Add(EndeWunschSpalte);
            AuftragTabelle.Columns.Add(GewichtSpalte);
            AuftragTabelle.Columns.Add(GewichtWESpalte);
            AuftragTabelle.Columns.Add(ArtNummer);
            AuftragTabelle.Columns.Add(ArtNummer2);
            AuftragTabelle.Columns.Add(AuftrWaWiAuftrNr);
            AuftragTabelle.Columns.Add(AuftrWaWiBestellNr);
            AuftragTabelle.Columns.Add(LieferDatum);
            AuftragTabelle.Columns.Add(TechBemerkung);
            AuftragTabelle.Columns.Add(Zeichnungsnr);
            AuftragTabelle.Columns.Add(TechVersion);
            AuftragTabelle.Columns.Add(TechVersionVom);
            AuftragTabelle.Columns.Add(ZeichnungsnrVersion);
            AuftragTabelle.Columns.Add(ZeichnungsnrVersionVom);
            AuftragTabelle.Columns.Add(FELangtext);
            AuftragTabelle.Columns.Add(TechLangtext);
            AuftragTabelle.Columns.Add(KalW);
            AuftragTabelle.Columns.Add(Eingelagert);
            AuftragTabelle.Columns.Add(Istmenge);
            AuftragTabelle.Columns.Add(ArtBez1);
            AuftragTabelle.Columns.Add(ArtBez2);
            AuftragTabelle.Columns.Add(IstMuster);
            AuftragTabelle.Columns.Add(IstFix);
            AuftragTabelle.Columns.Add(AU_Bearbeiter);
            // Versandinfo is added before Transportdienst and Transportart, unlike the declaration
            // order above; this matters only to positional access.
            AuftragTabelle.Columns.Add(Versandinfo);
            AuftragTabelle.Columns.Add(Transportdienstleister);
            AuftragTabelle.Columns.Add(Transportart);
            AuftragTabelle.Columns.Add(ArtikelBez);
            AuftragTabelle.Columns.Add(LagerplatzNummer);
            // Eine neue Zeile im Auftrag anlegen.
            // Entsprechende Spalten mit Entsprechenden Werten aus den Würzelementen der FA füllen.                       
            DataRow Zeile;
            // NewRow starts every cell as DBNull, or the column default. Any column a helper below
            // does not write stays empty in the printout.
            Zeile = AuftragTabelle.NewRow();

            // Each helper receives the row plus the exact column objects it fills, so a helper
            // writes only into columns created above. The helpers run in sequence on the same row.
            GetFertigungsauftragAllgemeineDaten(FEAuftrag, Zeile, FAIDSpalte, FAWBIDSpalte, AuftragNrSpalte, HauptFASpalte,
                                                NebenAufträgeSpalte, User, IstMuster, BearbSpalte, LagerplatzNummer);
            GetFertigungsauftragNummernUndBezeichnungen(FEAuftrag, Zeile, TechnNrSpalte, TechnBezSpalte, Zeichnungsnr, TechVersion,
                                                        TechVersionVom, ZeichnungsnrVersion, ZeichnungsnrVersionVom, ArtNummer, ArtNummer2,
                                                        ArtBez1, ArtBez2);
            GetFertigungsauftragBarcodeDaten(FEAuftrag, Zeile, FaBarcode, BarcodeSpalte, TechBarcode);
            GetFertigungsauftragMengenDaten(FEAuftrag, Zeile, SollmSpalte, SollmWESpalte, ZusatzmSpalte, ZusatzmWESpalte,
                                            Istmenge, Eingelagert);
            GetFertigungsauftragTermindaten(FEAuftrag, Zeile, ErstelltAmSpalte, StartFASpalte, EndeFASpalte, StartWunschSpalte,
                                            EndeWunschSpalte, Termin, KalW);
            // WaWi-Daten


            if (FEAuftrag.ParentFaID > 0)
            {
                var belegZuordnung = BelegZuordnung.Load(Fertigungsauftrag.LoadAbsoluteRootID(FEAuftrag.ParentFaID));

                WaWiDaten_Ermitteln(FEAuftrag, belegZuordnung, LiefAdrNrSpalte, LiefAdrSpalte, LiefAdrBezSpalte, AuftrWaWiAuftrNr,
                                    AuftrWaWiBestellNr, LieferDatum, AU_Bearbeiter, Versandinfo, Transportdienstleister, Transportart,
                                    ArtikelBez, IstFix, LiefAdrABCSpalte, ref Zeile);
            }
            else
            {
                WaWiDaten_Ermitteln(FEAuftrag, FEAuftrag.BelegZuordnungCollection, LiefAdrNrSpalte, LiefAdrSpalte, LiefAdrBezSpalte, AuftrWaWiAuftrNr,
                                    AuftrWaWiBestellNr, LieferDatum, AU_Bearbeiter, Versandinfo, Transportdienstleister, Transportart,
                                    ArtikelBez, IstFix, LiefAdrABCSpalte, ref Zeile);
            }



            // Texts and weight are filled after the WaWi data. All writes target distinct columns,
            // so this order does not overwrite anything.
            GetFertigungsauftragKurzUndLangtexte(FEAuftrag, Zeile, FELangtext, TechLangtext, TechBemerkung);
            GetFertigungsauftragTechnologieGewicht(FEAuftrag, Zeile, GewichtSpalte, GewichtWESpalte);
            // The row is added only after every helper has run. An exception in any helper leaves
            // the table without its row and propagates to AlleTablesDrucken.
            AuftragTabelle.Rows.Add(Zeile);
            return AuftragTabelle;
        }

        /// <summary>
        /// Erstellt die Tabelle der Werkbereiche: je Werkbereich, auf den Auftrag, Material oder Lohnpositionen verweisen, eine Zeile
        /// (0 = kein Werkbereich, -1 = Fremdleistung).
        /// </summary>
        private static DataTable WerkbereicheInDataTable(Fertigungsauftrag FEAuftrag)
        {
            // A SortedSet both removes duplicates and yields ascending order. For example, ids
            // {12, 0, 12, -1, 7} become rows -1, 0, 7, 12, one per id, which keeps the parent
            // column of the Werkbereich relations unique.
            var WerkbereichTabelle = new DataTable(WerkbereichTable);
            WerkbereichTabelle.Columns.Add(WerkbereichID, typeof(int));
            WerkbereichTabelle.Columns.Add(WerkbereichBezeichnung, typeof(string));
            // Seeded with the order's own Werkbereich so that the relation "AuftragZuWerkbereich"
            // finds its parent row.
            var IDs = new SortedSet<int> { FEAuftrag.WerkbereichID };
            // GetAllePositionen is called here without the Material/Arbeitsgang filter, and
            // GetGesamtMaterial(true) follows. Together they cover the positions of both
            // material-table variants chosen in AlleTablesDrucken.
            foreach (FertigungsauftragPosition FAP in FEAuftrag.GetAllePositionen())
                IDs.Add(GetDruckWerkbereichID(FAP));
            foreach (FertigungsauftragPosition FAP in FEAuftrag.GetGesamtMaterial(true))
                IDs.Add(GetDruckWerkbereichID(FAP));
            // Skipped when there is no HauptPosition. A sub-position in Eigenfertigung contributes
            // its Arbeitsgang's WerkbereichID, or 0 when the TechPosition or Arbeitsgang is
            // missing; any other sub-position contributes -1.
            if (FEAuftrag.HauptPosition != null)
                foreach (FertigungsauftragPosition FAP in FEAuftrag.HauptPosition.UnterPositionen)
                    IDs.Add(FAP.IstEigenfertigung ? FAP.TechPosition?.Arbeitsgang?.WerkbereichID ?? 0 : -1);
            // A positive id gets the name of the Werkbereich found by GetWerkbereich, or an empty
            // name when none is returned. 0 and -1 get the translated texts for "no Werkbereich"
            // and external work (Fremdleistung).
            foreach (int ID in IDs)
                WerkbereichTabelle.Rows.Add(ID, ID > 0 ? Werkbereich.GetWerkbereich(ID)?.Bezeichnung
                                                    : Sprachtools.Translate(ID == 0 ? "Kein Werkbereich" : "Fremdleistung"));
            return WerkbereichTabelle;
        }

        /// <summary>
        /// Trägt Kunde, Lieferadresse, Verkaufsbeleg, Bestellnummer und Liefertermin der ersten Belegzuordnung in die Auftragszeile ein.
        /// </summary>
        private static void WaWiDaten_Ermitteln(Fertigungsauftrag FEAuftrag, IEnumerable<BelegZuordnung> Belegzuordnungen, DataColumn LiefAdrNr,
            DataColumn LiefAdr, DataColumn LiefAdrBez, DataColumn AuftragWaWiAuftrNr, DataColumn AuftragWaWiBestellNr, DataColumn LieferDatum,
            DataColumn AU_Bearbeiter, DataColumn Versandinfo, DataColumn Transportdienst, DataColumn Transportart, DataColumn ArtikelBez,
            DataColumn IstFix, DataColumn KundenABC, ref DataRow Zeile)
        {
            // Uses only the first Belegzuordnung: the loop returns after its first pass. An empty
            // sequence leaves all customer and WaWi cells of the row empty.
            foreach (BelegZuordnung BZuo in Belegzuordnungen)
            {
                // The delivery address and the number fields are written by two separate helpers
                // into the same row.
                GetKundenLieferAdresse(FEAuftrag, BZuo, Zeile, LiefAdr);
                GetKundennummern(BZuo, Zeile, null, AuftragWaWiAuftrNr, LiefAdrNr, LiefAdrBez, LieferDatum, AuftragWaWiBestellNr);
                return;
            }
        }

        /// <summary>
        /// Erstellt aus den FertigungsauftragsPositionen Datarows aus der die Klasse die Daten zur weiteren Verrechnung ableitet.
        /// Position ist ein allgemeiner Datentyp, daher muß anhand des TYPs ein Filterung nach den gesuchten Eigenschaften stattfinden.
        /// </summary>
        private static DataTable FAPsInDataTable(Lagerverwaltung.Materialentnahmeschein MS)
        {
            // Datentable und Spalten anlegen
            var FAPTable = new DataTable("FAPTabelle");
            // Builds one row per position of the order behind the Materialentnahmeschein, with no
            // type filter. FAPID and AuftragID are always set.
            DataColumn FAPIDSpalte = new DataColumn("FAPID", typeof(int));
            DataColumn AuftragIDSpalte = new DataColumn("AuftragID", typeof(int));
            DataColumn BezeichnungSpalte = new DataColumn("Bezeichnung", typeof(string));

            // Column order here is FAPID, Bezeichnung, AuftragID, which differs from the
            // declaration order above. Cells are written through the column objects, so the order
            // only affects ordinals.
            FAPTable.Columns.Add(FAPIDSpalte);
            FAPTable.Columns.Add(BezeichnungSpalte);
            FAPTable.Columns.Add(AuftragIDSpalte);

            foreach (FertigungsauftragPosition FAP in MS.Fertigungsauftrag.GetAllePositionen())
            {
                DataRow Zeile;
                Zeile = FAPTable.NewRow();
                Zeile[FAPIDSpalte] = FAP.ID;
                Zeile[AuftragIDSpalte] = FAP.AuftragID;
                // Only material positions get a Bezeichnung: the Arbeitsgang name of their parent
                // position's TechPosition, or "" when any link in that chain is null. Rows of
                // other types keep DBNull in that column.
                if (FAP.Typ == FapTyp.Material)
                {
                    // überschreibt oder füllt die Bezeichnung
                    Zeile[BezeichnungSpalte] = FAP.OberPosition?.TechPosition?.Arbeitsgang?.Bezeichnung ?? "";
                }
                FAPTable.Rows.Add(Zeile);
            }
            return FAPTable;
        }
        #endregion
        #region Aufrufe an FL weiterleiten
        /// <summary>
        /// Aufruf abfangen und an den Druck weiterleiten.
        /// </summary>
        /// <param name="FEAuftrag">FertigungsauftragsObjekt welches gedruckt werden soll.</param>
        public static PreviewForm BDEListenDrucken(Fertigungsauftrag FEAuftrag, bool Quick, int FilterFap, int FilterArbeitskraftID,
            int FilterMaschinenID)
        {
            // A null order returns null without any message, unlike DruckLohn, which reports the
            // null order before returning null.
            if (FEAuftrag == null)
            {
                return null;
            }
            var EinDataSet = new DataSet("BDE-Liste");
            // Both flags are false: material comes from the filtered positions, and
            // LohnPosInDataTable is called with IstLohnschein = false. Exceptions from building
            // the tables propagate to the caller.
            AlleTablesDrucken(EinDataSet, FEAuftrag, FilterFap, FilterArbeitskraftID, FilterMaschinenID, false, false);            
            // With Quick set, Drucken prints directly and returns null, so a null result here does
            // not by itself signal a failure.
            return Drucken(EinDataSet, ModulNummer.PPSModul, Formularmasken.Maske.BDE_PPS, SubMaske.BDE_PPS_Ausdruck, 0, Quick, null);
        }
        /// <summary>
        /// Stellt den Prozess für den Druck bereit. Greift auf die Komponente im FL zu und übergibt die Daten
        /// </summary>
        /// <param name="DS">Übergabe des Basis- DataSets welches mit den Datatables angereichert werden soll.</param>
        /// <returns>Gibt das vorbereitete Dokument an die nächste höhere Ebene zurück.</returns>
        private static PreviewForm Drucken(DataSet DS, ModulNummer ModulID, Formularmasken.Maske MaskeID, SubMaske SubmaskeID,
            int VarianteID, bool Quick, ArrayList DP = null)
        {
            // Callers that pass no parameter list get a new one. The tenant short name
            // (MandantKurzBez) is appended to every list, including one that a caller passed in.
            if (DP == null) DP = new ArrayList();
            DP.Add(new FormParam("MandantKurzBez", WindowsControlLibrary.Mandanten.Mandant.Current.Firmenkurzbez));

            // One SubreportDataSource per table, named after the table and in DS.Tables order.
            // Only the preview path passes this array on; the quick path hands over the DataSet
            // itself.
            var SRDCollection = new SubreportDataSource[DS.Tables.Count];
            for (int i = 0; i < DS.Tables.Count; i++)
                SRDCollection[i] = new SubreportDataSource(DS.Tables[i].TableName, DS.Tables[i]);
            #region Druck

            try
            {
                // The quick path encodes module, mask, sub-mask and variant into one form id. It
                // runs QuickPrint inside RunProgressManager with a marquee progress dialog and
                // then returns null.
                if (Quick)
                {
                    // Maske holen
                    var id = FormularModul.Tools.EncodeID(ModulID, MaskeID, SubmaskeID, VarianteID);
                    VerweisManager.Instanz.RunProgressManager((progressDialog) =>
                    {
                        // Direkt drucken
                        FormularModul.CRXI_R2.KernelBase.CreateKernel().QuickPrint(progressDialog, id, null, DP, true, true, null, DS, null, String.Empty, -1
                                                                                      );

                    }, Daten.ProgressDialogTyp.Marquee);
                    return null;
                }
                else
                {
                    // The preview path returns the constructed PreviewForm for the caller to
                    // display. User.Current is passed as the form's user.
                    return new PreviewForm(User.Current, ModulID, MaskeID, SubmaskeID, VarianteID, DP, DS, null, false, null, -1, 0, false, true, SRDCollection);
                }
            }
            catch (Exception e)
            {
                // Any exception raised while starting the quick print or constructing the preview
                // is reported through SendException, and the caller receives null.
                VerweisManager.SendException(e);
                return null;
            }
            #endregion
        }

        /// <summary>
        /// Druckvorbereitung LOHN
        /// </summary>
        public static PreviewForm DruckLohn(Fertigungsauftrag FEAuftrag, bool Quick, int FilterID, int FilterArbeitskraftID, int FilterMaschinenID)
        {
            // A null order is reported to the user with a translated error message, and null is
            // returned.
            if (FEAuftrag == null)
            {
                VerweisManager.SendMessage(Sprachtools.Translate("Der übergebene Fertigungsauftrag hat den Wert null.\n"), "Fehler", MessageType.Error);
                return null;
            }
            var EinDataSet = new DataSet("Lohnschein");
            // IstLohnschein = true is the only difference from the BDE list build; history filters
            // are passed through as given.
            AlleTablesDrucken(EinDataSet, FEAuftrag, FilterID, FilterArbeitskraftID, FilterMaschinenID, true, false);
            // Same mask as the BDE list, with the Lohnschein sub-mask.
            return Drucken(EinDataSet, ModulNummer.PPSModul, Formularmasken.Maske.BDE_PPS, Formularmasken.SubMaske.Lohnschein, 0, Quick, null);
        }
        /// <summary>
        /// Druckvorbereitung der Etiketten
        /// </summary>
        public static PreviewForm EtikettenDruck(Fertigungsauftrag Auftrag, int AnzahlEtiketten, decimal Mengepro, bool Quick)
        {
            // Quantity per label, label count, tenant name and a copy count are passed as form
            // parameters. For example, AnzahlEtiketten = 5 and Mengepro = 20 give MengeProEtikett
            // 20, AnzahlEtiketten 5 and "Kopien" 5.
            var EinDataSet = new DataSet("Etikettendruck");
            var DParam = new ArrayList
                         {
                             new FormParam("MengeProEtikett", Mengepro),
                             new FormParam("AnzahlEtiketten", AnzahlEtiketten),
                             new FormParam("MandantKurzBez", WindowsControlLibrary.Mandanten.Mandant.Current.Firmenkurzbez),
                             new FormParam(FormParam.SpecialParam.Copies, "Kopien", AnzahlEtiketten)
                         };
            // Unlike the other entry points, the table build is inside the try. An exception in
            // AlleTablesDrucken, including the one a null Auftrag causes, is reported here and
            // null is returned.
            try
            {
                // No history filters (all 0) and IstGesamtMat = true, so the material table comes
                // from GetGesamtMaterial(true).
                AlleTablesDrucken(EinDataSet, Auftrag, 0, 0, 0, false, true);
                return Drucken(EinDataSet, ModulNummer.PPSModul, Formularmasken.Maske.BDE_PPS, Formularmasken.SubMaske.Etikettendruck_PPS, 0, Quick, DParam);
            }
            catch (Exception e)
            {
                VerweisManager.SendException(e);
                return null;
            }
        }
        /// <summary>
        /// Druck Fehlersammelliste
        /// </summary>
        public static PreviewForm FehlerSammelDruck(Fertigungsauftrag FA, bool Quick, int FilterID, int FilterArbeitskraftID, int FilterMaschinenID)
        {
            // A null order returns null silently.
            if (FA == null)
            {
                return null;
            }

            var EinDataSet = new DataSet("Fehlersammelkarte");
            // Builds the same tables as the BDE list; only the DataSet name and the sub-mask
            // differ.
            AlleTablesDrucken(EinDataSet, FA, FilterID, FilterArbeitskraftID, FilterMaschinenID, false, false);
            // Uses the Fehlersammelkarte sub-mask of the BDE mask. With Quick set, null is
            // returned after direct printing.
            return Drucken(EinDataSet, ModulNummer.PPSModul, Formularmasken.Maske.BDE_PPS, Formularmasken.SubMaske.Fehlersammelkarte, 0, Quick, null);
        }
        #endregion
    }
}

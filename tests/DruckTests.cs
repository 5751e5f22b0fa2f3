/*
 * Builds one complete production order with SQL inserts in the constructor, then calls each print
 * method of FertigungsauftragDruck and checks named tables in the DataSet of the returned preview
 * form. xUnit creates a new instance per test, so every test gets its own fixture, with numbers
 * and names made distinct by nr. Each expected value traces back to an inserted row, for example
 * the material total of 20 or the work area id. Some tests insert further rows and then load the
 * order again so the print sees them. Two tests read console output instead of a form.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using DatabaseLibrary;
using FormularModul;
using PPS.Fertigungsaufträge;
using PPS.Fertigungsaufträge.Lagerverwaltung;
using WaWi.Pakete;
using Xunit;

namespace Pps.Tests
{
    /// <summary>
    /// Die Drucke eines Auftrags mit Eigenleistungs-AG (Material, Maschine, Arbeitskraft), Fremdleistungs-AG, Kundenzuordnung und BDE-Historie.
    /// </summary>
    public class DruckTests : TestBasis
    {
        /// <summary>
        /// Embedded in the numbers and names of the fixture (W, M, A, P, R, T, B- prefixes), so the
        /// asserted values can be told apart from rows of other tests in the same database.
        /// </summary>
        private readonly int nr = NeueNummer();
        /// <summary>
        /// Kept from the constructor because tests assert on these ids or insert further rows that
        /// reference them.
        /// </summary>
        private readonly int werkbereich, variante, lagerplatz, materialFap;
        private readonly Fertigungsauftrag fa;

        /// <summary>
        /// Runs an INSERT and returns the new row's id, which later inserts use as a foreign key.
        /// </summary>
        private static int Neu(string Sql) => DbConnection.Current.Insert(Sql, null);

        public DruckTests()
        {
            // The only work area; Drehen, the machine and the worker belong to it, and its id is
            // what the work-area checks expect.
            werkbereich = Neu($"INSERT INTO werkbereich (Nummer, Bezeichnung) VALUES ('W{nr}', 'Dreherei')");
            // The header's eFapTyp matches the eTyp of the position row that later stands for the
            // same resource: 4 for the machine here, 7 for the worker below.
            int maschinenHeader = Neu("INSERT INTO ressourcenheader (eFapTyp) VALUES (4)");
            int maschine = Neu($"INSERT INTO maschine (RessourcenHeaderID, Nummer, Bezeichnung, WerkbereichID) VALUES ({maschinenHeader}, 'M{nr}', 'Drehbank', {werkbereich})");
            int arbeitskraftHeader = Neu("INSERT INTO ressourcenheader (eFapTyp) VALUES (7)");
            int arbeitskraft = Neu($"INSERT INTO arbeitskraft (RessourcenHeaderID, Nummer, Bezeichnung, WerkbereichID) VALUES ({arbeitskraftHeader}, 'A{nr}', 'Meier', {werkbereich})");
            // Unit id 12 for each time is EinheitenTabelle.cZeitEinheitMinuten, so the three times
            // are 15, 5 and 6 minutes.
            int drehen = Neu("INSERT INTO arbeitsgang (ArbeitsgangNummer, Bezeichnung, WerkbereichID, CanEigen, fpTS, fpTSWE, fpTWP, fpTWPWE, fpTMP, fpTMPWE) " +
                             $"VALUES (10, 'Drehen', {werkbereich}, 1, 15, 12, 5, 12, 6, 12)");
            // The machine is the Bearbeiter of Drehen and the worker, below, its Einrichter; the
            // Lohnschein tests expect both as resources of that step.
            Neu($"INSERT INTO eigenleistungressourcen (ArbeitsgangID, RessourcenHeaderID, Bearbeiter) VALUES ({drehen}, {maschinenHeader}, 1)");
            Neu($"INSERT INTO eigenleistungressourcen (ArbeitsgangID, RessourcenHeaderID, Bearbeiter, Einrichter) VALUES ({drehen}, {arbeitskraftHeader}, 0, 1)");
            // Härten can only be bought in and has no work area; the checks expect -1 as its work
            // area id.
            int härten = Neu("INSERT INTO arbeitsgang (ArbeitsgangNummer, Bezeichnung, CanEigen, CanFremd) VALUES (20, 'Härten', 0, 1)");
            int produkt = Neu("INSERT INTO basisartikel (Zeichnungsnummer) VALUES ('Z-1')");
            Neu($"INSERT INTO variante (BasisArtikelID, Artikelnummer, Bezeichnung) VALUES ({produkt}, 'P{nr}', 'Welle')");
            // The supplier's Nummer is nr, which the Produktionsschein reports as MA_Lieferant.
            int lieferant = Neu($"INSERT INTO lieferant (Nummer, FirmBez1) VALUES ({nr}, 'Stahl AG')");
            int stahl = Neu($"INSERT INTO basisartikel (LieferantID) VALUES ({lieferant})");
            // Chain L1, B1, P1; the steel variant's default place points into it, which is where
            // MA_Lagernummer and MA_LagerbereichNummer come from.
            int lager = Neu("INSERT INTO lager (Nummer, Bezeichnung) VALUES ('L1', 'Hauptlager')");
            int lagerbereich = Neu($"INSERT INTO lagerbereich (LagerID, Nummer, Bezeichnung) VALUES ({lager}, 'B1', 'Regal')");
            lagerplatz = Neu($"INSERT INTO lagerplatz (LagerBereichID, Nummer, Bezeichnung) VALUES ({lagerbereich}, 'P1', 'Fach 1')");
            variante = Neu($"INSERT INTO variante (BasisArtikelID, Artikelnummer, Bezeichnung, DefaultLagerPlatzID) VALUES ({stahl}, 'R{nr}', 'Rundstahl', {lagerplatz})");
            // One stock item of 50 with batch C{nr}; the Materialliste expects it as its only
            // MaterialLagerobjekte row.
            Neu($"INSERT INTO lagereinzelobjekt (VariantenID, LagerPlatzID, fpMenge, Charge) VALUES ({variante}, {lagerplatz}, 50, 'C{nr}')");
            int technologie = Neu("INSERT INTO technologie (TechnologieNummer, Bezeichnung, fpLosgroesse, fpLosgroesseWE, BasisArtikelID) " +
                                  $"VALUES ('T{nr}', 'Welle fertigen', 1, 1, {produkt})");
            string techPos = "INSERT INTO technologieposition (TechnologieID, PosID, ArbeitsgangID, fpBearbeitungsMenge, fpBearbeitungsMengeWE) VALUES ";
            // Technology positions 10 and 20 match the step numbers; the order's position rows
            // reference them through TechPosID.
            int techPosDrehen = Neu(techPos + $"({technologie}, 10, {drehen}, 1, 1)");
            int techPosHärten = Neu(techPos + $"({technologie}, 20, {härten}, 1, 1)");
            Neu($"INSERT INTO fremdleistungtechpos (TechPosID, ArtikelNummer, ArtikelBezeichnung) VALUES ({techPosHärten}, 'FL{nr}', 'Härten extern')");
            // Two units of steel per piece; with the order quantity of 10 this gives the total of
            // 20 inserted for the material position below.
            int materialposition = Neu($"INSERT INTO materialposition (TechPosID, Bezeichnung, VariantenID, fpMengeVar, fpMengeVarWE) VALUES ({techPosDrehen}, 'Rundstahl', {variante}, 2, 1)");
            int auftrag = Neu("INSERT INTO fertigungsauftrag (AuftragNummer, eArt, eStatus, TechnologieID, WerkbereichID, dateAngelegt, fpSollmenge, fpSollmengeWE, fpZusatzmenge, fpZusatzmengeWE) " +
                              $"VALUES ({nr}, 1, 1, {technologie}, {werkbereich}, NOW(), 10, 1, 0, 1)");
            // Here eTyp 1 marks the head row, 2 the two steps, 3 the steel, 4 the machine and 7
            // the worker; OberPositionID builds head, then steps, then the three sub-positions of
            // Drehen.
            string fap = "INSERT INTO fertigungsauftragsposition (AuftragID, OberPositionID, eTyp, PositionsNummer, KomponentenID, KomponentenNummer, Bezeichnung, " +
                         "TechPosID, TechPosMatZuordnungID, IstFremdfertigung, fpSollGesamtmenge, fpSollGesamtmengeWE) VALUES ";
            int haupt = Neu(fap + $"({auftrag}, NULL, 1, 0, {technologie}, 'T{nr}', 'Welle fertigen', 0, 0, 0, 10, 1)");
            int agDrehen = Neu(fap + $"({auftrag}, {haupt}, 2, 10, {drehen}, '10', 'Drehen', {techPosDrehen}, 0, 0, 10, 1)");
            // IstFremdfertigung 1 marks Härten as the external step.
            Neu(fap + $"({auftrag}, {haupt}, 2, 20, {härten}, '20', 'Härten', {techPosHärten}, 0, 1, 10, 1)");
            // Kept for the Materialentnahmeschein test, which books a withdrawal against this
            // position.
            materialFap = Neu(fap + $"({auftrag}, {agDrehen}, 3, 1, {variante}, 'R{nr}', 'Rundstahl', {techPosDrehen}, {materialposition}, 0, 20, 1)");
            // Resource positions carry no quantity, so both the total and its unit are NULL.
            Neu(fap + $"({auftrag}, {agDrehen}, 4, 2, {maschine}, 'M{nr}', 'Drehbank', {techPosDrehen}, 0, 0, NULL, NULL)");
            Neu(fap + $"({auftrag}, {agDrehen}, 7, 3, {arbeitskraft}, 'A{nr}', 'Meier', {techPosDrehen}, 0, 0, NULL, NULL)");
            // Customer number nr and the document's B-{nr} are what the BDE list and the
            // quality-control print show as customer number and order number.
            int kunde = Neu($"INSERT INTO kunde (Nummer, FirmBez1) VALUES ({nr}, 'Kunde GmbH')");
            int beleg = Neu($"INSERT INTO verkaufsbeleg (BelegNummer2, KundenID) VALUES ('B-{nr}', {kunde})");
            // Links the order to the customer document; BelegNummer nr is printed with the prefix
            // AU as Belegnummer.
            Neu("INSERT INTO belegzuordnung (AuftragID, BelegID, BelegTyp, BelegNummer, KundenLieferAdresse, dtLiefertermin, fpMenge, fpMengeWE) " +
                $"VALUES ({auftrag}, {beleg}, 1, {nr}, 'Hauptstr. 1', '2030-01-15', 10, 1)");
            // Two history entries for Drehen, both by Meier, give the two 'Drehen' rows in
            // HistroyBDE; the second one carries target 10 and actual 8.
            Neu("INSERT INTO arbeitsgangstatus (PositionID, eStatus, dateEintrag, ArbeitskraftID, MaschinenID, Positionen, PositionenWE) " +
                $"VALUES ({agDrehen}, 1, '2030-01-02 08:00', {arbeitskraft}, {maschine}, 30, 12)");
            Neu("INSERT INTO arbeitsgangstatus (PositionID, eStatus, dateEintrag, ArbeitskraftID, Positionen, PositionenWE, fpSollmenge, fpSollmengeWE, fpIstmenge, fpIstmengeWE) " +
                $"VALUES ({agDrehen}, 3, '2030-01-02 10:00', {arbeitskraft}, 8, 1, 10, 1, 8, 1)");
            // Loaded only after all inserts so it holds the complete fixture.
            fa = new Fertigungsauftrag(auftrag);
        }

        /// <summary>
        /// Rows in table order, because several checks compare ordered sequences.
        /// </summary>
        private static DataRow[] Zeilen(PreviewForm Form, string Tabelle) => Form.DataSet.Tables[Tabelle].Rows.Cast<DataRow>().ToArray();

        [Fact]
        public void BdeListe_enthaelt_Auftrag_Kunde_Werkbereiche_und_Historie()
        {
            // Passing 0 for the last three arguments gives the unfiltered print; the next test
            // sets two of them to narrow it.
            var form = FertigungsauftragDruck.BDEListenDrucken(fa, false, 0, 0, 0);
            Assert.Equal(11, form.DataSet.Tables.Count);
            var kopf = Zeilen(form, "Fertigungsauftrag").Single();
            Assert.Equal(fa.VolleNummer, kopf["FEA_Nummer"]);
            Assert.Equal(nr.ToString(), kopf["FEA_Kundennummer"]);
            Assert.Equal($"B-{nr}", kopf["AuftragWaWiBestellNr"]);
            // Order matters: -1 first, then 0, then the fixture's work area.
            Assert.Equal(new[] { -1, 0, werkbereich }, Zeilen(form, "Werkbereich").Select(z => (int)z["WerkbereichID"]));
            // HistroyBDE is used as it stands: one row per history entry of the constructor.
            Assert.Equal(new[] { "Drehen", "Drehen" }, Zeilen(form, "HistroyBDE").Select(z => (string)z["Bezeichnung"]));
        }

        [Fact]
        public void BdeListe_mit_Filtern_druckt_nur_Gruppen_die_allen_Filtern_genuegen()
        {
            // Drehen, whose only history entries are by Meier.
            var drehen = fa.GetDirekteAGPositionen().First();
            // A second worker without a work area; the inner INSERT creates its resource header
            // with eFapTyp 7 first.
            int schulz = Neu($"INSERT INTO arbeitskraft (RessourcenHeaderID, Nummer, Bezeichnung) VALUES ({Neu("INSERT INTO ressourcenheader (eFapTyp) VALUES (7)")}, 'S{nr}', 'Schulz')");
            // Schulz reports only on the last step, Härten.
            Neu("INSERT INTO arbeitsgangstatus (PositionID, eStatus, dateEintrag, ArbeitskraftID, Positionen, PositionenWE) " +
                $"VALUES ({fa.GetDirekteAGPositionen().Last().ID}, 1, '2030-01-03 08:00', {schulz}, 20, 12)");
            // Each filter alone would match an entry, but no entry is both on Drehen and by
            // Schulz, so HistroyBDE stays empty.
            Assert.Empty(Zeilen(FertigungsauftragDruck.BDEListenDrucken(fa, false, drehen.ID, schulz, 0), "HistroyBDE"));
        }

        [Fact]
        public void Lohnschein_enthaelt_Eigen_und_Fremdleistung_mit_Ressourcen()
        {
            var form = FertigungsauftragDruck.DruckLohn(fa, false, 0, 0, 0);
            // Drehen in its work area comes first, then the external Härten with -1.
            Assert.Equal(new[] { werkbereich, -1 }, Zeilen(form, "LohnPos").Select(z => (int)z["LohnPos_WerkbereichID"]));
            // The expected Drehbank then Meier are the two resource rows inserted under the step
            // numbered 10.
            Assert.Equal(new[] { "Drehbank", "Meier" }, Zeilen(form, "PosDetails").Where(z => (int)z["LohnPosResID"] == 10).Select(z => (string)z["ResBez"]));
        }

        [Fact]
        public void Etiketten_direkt_schreibt_das_Gesamtmaterial_in_den_Druckordner()
        {
            // The printing kernel reports the written file after 'Gedruckt in ' on the console.
            var ausgabe = new StringWriter();
            Console.SetOut(ausgabe);
            // True prints straight away, so no preview form is returned.
            Assert.Null(FertigungsauftragDruck.EtikettenDruck(fa, 3, 5m, true));
            // The text after the marker, trimmed, is the file path inside the Druckordner folder.
            string datei = ausgabe.ToString().Split(new[] { "Gedruckt in " }, StringSplitOptions.None)[1].Trim();
            string text = File.ReadAllText(datei);
            // Parameters are written as name = value lines, so the count 3 from the call appears
            // literally; the steel number appears in a table row.
            Assert.Contains("AnzahlEtiketten = 3", text);
            Assert.Contains($"R{nr}", text);
        }

        [Fact]
        public void Fehlersammelkarte_enthaelt_die_Arbeitsgaenge_mit_Unterpositionen()
        {
            var form = FertigungsauftragDruck.FehlerSammelDruck(fa, false, 0, 0, 0);
            // Each step is followed by its sub-positions in position order, and Härten, which has
            // none, comes last; the column Bezeichung is used as it stands.
            Assert.Equal(new[] { "Drehen", "Rundstahl", "Drehbank", "Meier", "Härten" }, Zeilen(form, "Arbeitsgang").Select(z => (string)z["Bezeichung"]));
        }

        [Fact]
        public void Qualitaetskontrolle_enthaelt_Belegnummer_und_Bestellnummer_des_Kunden()
        {
            var kunde = Zeilen(FertigungsauftragDruck.QualitaetskontrollDruck(fa, false, 0, 0, 0), "Kunden").Single();
            // Belegnummer is AU joined to the assignment's BelegNummer nr; Bestellnummer is the
            // document's BelegNummer2.
            Assert.Equal($"AU {nr}", kunde["Belegnummer"]);
            Assert.Equal($"B-{nr}", kunde["Bestellnummer"]);
            Assert.Equal("Kunde GmbH", kunde["Kundenbezeichnung"]);
        }

        [Fact]
        public void Produktionsschein_enthaelt_Lager_und_Lieferant_des_Materials()
        {
            // Picked by number, because this test does not assume the table holds only the steel.
            var material = Zeilen(FertigungsauftragDruck.ProdDLScheinDrucken(fa, false, 0, 0, 0), "Material").Single(z => (string)z["MA_Nummer"] == $"R{nr}");
            Assert.Equal("L1", material["MA_Lagernummer"]);
            Assert.Equal("B1", material["MA_LagerbereichNummer"]);
            Assert.Equal(nr.ToString(), material["MA_Lieferant"]);
            // The material row has no work area of its own; the expected id is that of Drehen, its
            // parent step.
            Assert.Equal(werkbereich, material["MA_WerkbereichID"]);
        }

        [Fact]
        public void Produktionsschein_nach_Werkbereich_teilt_die_Arbeitsgaenge_auf()
        {
            var form = FertigungsauftragDruck.ProduktionsDLSNachWerkbereichDrucken(fa, false, 0, 0, 0);
            // One row per work area, the fixture's first and the external -1 second; Bez1 is the
            // technology's name.
            Assert.Equal(new[] { werkbereich, -1 }, Zeilen(form, "PDSLNachWerkbereich").Select(z => (int)z["AuftragWerkbereichID"]));
            Assert.Equal("Welle fertigen", Zeilen(form, "PDSLNachWerkbereich")[0]["Bez1"]);
            Assert.Equal(new[] { "Drehen", "Härten" }, Zeilen(form, "PDSLNachWerkbereichZeileGesamt").Select(z => (string)z["PositionGesamtKomponentenBezeichnung"]));
        }

        [Fact]
        public void Produktionsschein_nach_Werkbereich_druckt_den_Kurztext_eines_geloeschten_Arbeitsgangs_als_Text()
        {
            // A step numbered 30 with no technology position, component or quantity, only
            // GelKurzText. The expected Kanten brechen is what
            // RichTextConverter.ConvertToTextIfNot gives for {\rtf1\ansi Kanten brechen}: its last
            // pass drops \rtf1 and \ansi with their following space and the braces, and Trim does
            // the rest.
            Neu("INSERT INTO fertigungsauftragsposition (AuftragID, OberPositionID, eTyp, PositionsNummer, Bezeichnung, GelKurzText) " +
                $"VALUES ({fa.ID}, {fa.HauptPosition.ID}, 2, 30, 'Entgraten', '{{\\\\rtf1\\\\ansi Kanten brechen}}')");
            // Loaded again so the new row belongs to the order's positions.
            var form = FertigungsauftragDruck.ProduktionsDLSNachWerkbereichDrucken(new Fertigungsauftrag(fa.ID), false, 0, 0, 0);
            // Number 30 sorts after 10 and 20, so the deleted step is the last row.
            Assert.Equal("Kanten brechen", Zeilen(form, "PDSLNachWerkbereichZeileGesamt").Last()["PositionGesamtBemerkung"]);
        }

        [Fact]
        public void Lohnschein_nach_Werkbereich_enthaelt_die_Eigenleistung_mit_Ressourcen()
        {
            // Single: only the in-house step Drehen appears, not the external Härten.
            var zeile = Zeilen(FertigungsauftragDruck.LohnscheinNachWerkbereichDrucken(fa, false, 0, 0, 0), "LSnachWB").Single();
            Assert.Equal("Welle fertigen", zeile["Bez1"]);
            Assert.Equal("Drehen", zeile["Arbeitsgang"]);
            Assert.Equal("Drehbank", zeile["Maschine"]);
            Assert.Equal("Meier", zeile["Mitarbeiter"]);
            // Shows the area's Bezeichnung, not its number.
            Assert.Equal("Dreherei", zeile["Werkbereich"]);
        }

        [Fact]
        public void Materialliste_enthaelt_Arbeitsgaenge_und_Material()
        {
            var form = FertigungsauftragDruck.MAListeDrucken(fa, false, 0, 0, 0);
            // The steel row comes before the step rows.
            Assert.Equal(new[] { "Rundstahl", "Drehen", "Härten" }, Zeilen(form, "Material").Select(z => (string)z["MA_Bezeichnung"]));
            // The stored total of the material position: 2 per piece times the order quantity of
            // 10.
            Assert.Equal(20m, Zeilen(form, "Material")[0]["MA_Sollmenge"]);
            Assert.Equal($"C{nr}", Zeilen(form, "MaterialLagerobjekte").Single()["ChargenNr"]);
        }

        [Fact]
        public void Materialliste_mit_Unterauftraegen_enthaelt_deren_Material()
        {
            // eArt 2 and root pointing at the main order make this a subsidiary order with the
            // same technology.
            int ua = Neu($"INSERT INTO fertigungsauftrag (AuftragNummer, eArt, eStatus, root, TechnologieID) VALUES ({NeueNummer()}, 2, 1, {fa.ID}, {fa.TechnologieID})");
            int haupt = Neu($"INSERT INTO fertigungsauftragsposition (AuftragID, eTyp) VALUES ({ua}, 1)");
            // Numbered U{nr} although it uses the same steel variant; it hangs under the
            // subsidiary order's head row.
            Neu($"INSERT INTO fertigungsauftragsposition (AuftragID, OberPositionID, eTyp, PositionsNummer, KomponentenID, KomponentenNummer, Bezeichnung) VALUES ({ua}, {haupt}, 3, 2, {variante}, 'U{nr}', 'Blech')");
            // Loaded again after the inserts so the print starts from the current database state.
            var form = FertigungsauftragDruck.MAListeMItUADruck(new Fertigungsauftrag(fa.ID), false, 0, 0, 0);
            // The main order's steel comes first, then the subsidiary order's material.
            Assert.Equal(new[] { $"R{nr}", $"U{nr}" }, Zeilen(form, "Material").Select(z => (string)z["MA_Nummer"]));
        }

        [Fact]
        public void Packanweisung_enthaelt_Packplan_und_Positionen()
        {
            int packplan = Neu($"INSERT INTO packplan (Nummer, Bezeichnung) VALUES ('PP{nr}', 'Kartons')");
            Neu($"INSERT INTO packplanposition (PackplanID, Nummer, Sachnummer, Bezeichnung, Verpackungeinheit, fpInhaltmenge) VALUES ({packplan}, 1, 'K1', 'Karton', 'Stk', 4)");
            // The plan is assigned to the steel variant, and the print receives that assignment
            // object.
            int zuordnung = Neu($"INSERT INTO packplanzuordnung (PackplanID, VariantenID) VALUES ({packplan}, {variante})");
            var form = FertigungsauftragDruck.PackanweisungDrucken(fa, new PackplanZuordnung(zuordnung), false);
            Assert.Equal($"PP{nr}", Zeilen(form, "Packplan").Single()["PackplanNummer"]);
            Assert.Equal("Karton", Zeilen(form, "PackplanPositionen").Single()["Bezeichnung"]);
        }

        [Fact]
        public void Materialentnahmeschein_enthaelt_die_Entnahmen()
        {
            int schein = Neu($"INSERT INTO materialentnahmeschein (AuftragID) VALUES ({fa.ID})");
            int vorschlag = Neu($"INSERT INTO entnahmevorschlag (VarID) VALUES ({variante})");
            // One line of 7 against the steel position, with the location stored as ready-made
            // text.
            Neu("INSERT INTO entnahmeeinlagerungzuo (MaterialentnahmescheinID, PositionID, EntnahmevorschlagID, fpMenge, fpMengeWE, LagerPlatzBezeichnungKomplett) " +
                $"VALUES ({schein}, {materialFap}, {vorschlag}, 7, 1, 'L1-B1-P1')");
            var material = Zeilen(FertigungsauftragDruck.MAEntnahmescheinDrucken(new Materialentnahmeschein(schein), false), "Material").Single();
            Assert.Equal("Rundstahl", material["MA_Bezeichnung"]);
            // The withdrawn 7, not the position's total of 20.
            Assert.Equal(7m, material["MA_Sollmenge"]);
            Assert.Equal("L1-B1-P1", material["dcMatLager"]);
        }

        [Fact]
        public void Ohne_Auftrag_gibt_es_keinen_Druck_und_beim_Lohnschein_eine_Meldung()
        {
            // Captures the message written to the console.
            var ausgabe = new StringWriter();
            Console.SetOut(ausgabe);
            Assert.Null(FertigungsauftragDruck.DruckLohn(null, false, 0, 0, 0));
            Assert.Null(FertigungsauftragDruck.BDEListenDrucken(null, false, 0, 0, 0));
            // Checked once after both calls, so this check alone does not show which of them wrote
            // it.
            Assert.Contains("Der übergebene Fertigungsauftrag hat den Wert null.", ausgabe.ToString());
            // Unlike the two calls above, this print throws instead of returning null.
            Assert.Throws<ArgumentNullException>(() => FertigungsauftragDruck.LohnscheinNachWerkbereichDrucken(null, false, 0, 0, 0));
        }
    }
}

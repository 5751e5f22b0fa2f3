-- Schema der PPS-Datenbank (MariaDB) mit den Grunddaten, die die Befehle brauchen; db/setup.sh lädt es.

-- Framework: Benutzer, Mandant, Einheiten, allgemeine Einstellungen.

CREATE TABLE benutzer (
    BenutzerID INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(50) NOT NULL UNIQUE,
    VollName VARCHAR(100) NOT NULL,
    SprachID INT NOT NULL DEFAULT 1
);
INSERT INTO benutzer (BenutzerID, Name, VollName) VALUES (1, 'admin', 'Administrator');

CREATE TABLE mandant (
    MandantID INT AUTO_INCREMENT PRIMARY KEY,
    Firmenkurzbez VARCHAR(50) NOT NULL
);
INSERT INTO mandant (MandantID, Firmenkurzbez) VALUES (1, 'Musterfirma');

-- fpFaktor: Vielfaches der Grundeinheit der Kategorie (eKategorie 1 Menge, 2 Zeit in Sekunden, 3 Gewicht in kg).
CREATE TABLE einheit (
    EinheitID INT PRIMARY KEY,
    Bezeichnung VARCHAR(20) NOT NULL,
    eKategorie INT NOT NULL,
    fpFaktor DECIMAL(18,6) NOT NULL
);
INSERT INTO einheit (EinheitID, Bezeichnung, eKategorie, fpFaktor) VALUES
    (1, 'Stk', 1, 1),
    (11, 's', 2, 1), (12, 'min', 2, 60), (13, 'h', 2, 3600), (14, 'Tag', 2, 86400),
    (21, 'g', 3, 0.001), (22, 'kg', 3, 1), (23, 't', 3, 1000);

CREATE TABLE zephireinrichtung (
    ZephirEinrichtungID INT PRIMARY KEY,
    MengenangabenNKS INT NOT NULL,
    MengenAngabenNKS_PPS INT NOT NULL
);
INSERT INTO zephireinrichtung (ZephirEinrichtungID, MengenangabenNKS, MengenAngabenNKS_PPS) VALUES (1, 2, 2);

-- Stammdaten: Werkbereiche, Ressourcen, Arbeitsgänge, Technologien, Kalkulation, Artikel, Lager, Geschäftspartner, Einkauf, Packpläne.
-- Werte mit Einheit: fpX mit der Einheit-ID in fpXWE. Verweise ohne Ziel: 0.

CREATE TABLE werkbereich (
    WerkbereichID INT AUTO_INCREMENT PRIMARY KEY,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL
);

-- Jede Ressource (Maschine, Arbeitskraft, Arbeitskraftgruppe, Werkzeug, Pool) hat eine über alle Arten eindeutige RessourcenHeaderID; eFapTyp = ihre Art.
CREATE TABLE ressourcenheader (
    RessourcenHeaderID INT AUTO_INCREMENT PRIMARY KEY,
    eFapTyp INT NOT NULL
);

-- Kosten je Einsatz (fpKostenFix) und je Minute Rüsten (TS), Personalzeit (TWP), Maschinenzeit (TMP).
CREATE TABLE maschine (
    MaschinenID INT AUTO_INCREMENT PRIMARY KEY,
    RessourcenHeaderID INT NULL UNIQUE,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL,
    WerkbereichID INT NOT NULL DEFAULT 0,
    fpKostenFix DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpKostenTS DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpKostenTWP DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpKostenTMP DECIMAL(18,4) NOT NULL DEFAULT 0,
    SerienNummer VARCHAR(50) NULL
);

CREATE TABLE arbeitskraft (
    ArbeitskraftID INT AUTO_INCREMENT PRIMARY KEY,
    RessourcenHeaderID INT NULL UNIQUE,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL,
    WerkbereichID INT NOT NULL DEFAULT 0,
    fpKostenFix DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpKostenTS DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpKostenTWP DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpKostenTMP DECIMAL(18,4) NOT NULL DEFAULT 0
);

CREATE TABLE arbeitskraftgruppe LIKE arbeitskraft;
ALTER TABLE arbeitskraftgruppe CHANGE ArbeitskraftID ArbeitskraftGruppeID INT AUTO_INCREMENT;

CREATE TABLE werkzeug LIKE maschine;
ALTER TABLE werkzeug CHANGE MaschinenID WerkzeugID INT AUTO_INCREMENT, ADD LagerPlatzID INT NOT NULL DEFAULT 0;

-- Maschinen- oder Arbeitskraftpool (eFapTyp); ePlanungMethode 0 frühest verfügbar, 1 billigst.
CREATE TABLE poolbase LIKE arbeitskraft;
ALTER TABLE poolbase CHANGE ArbeitskraftID PoolBaseID INT AUTO_INCREMENT, ADD eFapTyp INT NOT NULL, ADD ePlanungMethode INT NOT NULL DEFAULT 0;

-- Mitglieder eines Pools bzw. einer Arbeitskraftgruppe.
CREATE TABLE ressourcenmitglied (
    RessourcenHeaderID INT NOT NULL,
    MitgliedHeaderID INT NOT NULL,
    KEY (RessourcenHeaderID)
);

-- Vorgabezeiten TS (Rüsten), TWP/TMP (Personal-/Maschinenzeit je Durchlauf), TT (Übergang), TQ (Warten); NULL = nicht gepflegt.
CREATE TABLE arbeitsgang (
    ArbeitsgangID INT AUTO_INCREMENT PRIMARY KEY,
    ArbeitsgangNummer INT NOT NULL DEFAULT 0,
    Bezeichnung VARCHAR(100) NULL,
    WerkbereichID INT NOT NULL DEFAULT 0,
    Referenzdaten VARCHAR(200) NULL,
    BeschreibungRTF TEXT NULL,
    Langtext TEXT NULL,
    fpBearbeitungsmenge DECIMAL(18,4) NULL, fpBearbeitungsmengeWE INT NULL,
    CanEigen TINYINT(1) NOT NULL DEFAULT 1,
    CanFremd TINYINT(1) NOT NULL DEFAULT 0,
    fpDurchschnittDauer DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpTS DECIMAL(18,4) NULL, fpTSWE INT NULL,
    fpTWP DECIMAL(18,4) NULL, fpTWPWE INT NULL,
    fpTMP DECIMAL(18,4) NULL, fpTMPWE INT NULL,
    fpTT DECIMAL(18,4) NULL, fpTTWE INT NULL,
    fpTQ DECIMAL(18,4) NULL, fpTQWE INT NULL,
    fpAusschussFix DECIMAL(18,4) NULL, fpAusschussFixWE INT NULL
);

CREATE TABLE eigenleistungressourcen (
    EigenleistungRessourcenID INT AUTO_INCREMENT PRIMARY KEY,
    ArbeitsgangID INT NOT NULL,
    RessourcenHeaderID INT NOT NULL,
    Bearbeiter TINYINT(1) NOT NULL DEFAULT 1,
    Einrichter TINYINT(1) NOT NULL DEFAULT 0,
    BeimTerminierenBeruecksichtigen TINYINT(1) NOT NULL DEFAULT 1,
    AnzahlRessourcen INT NOT NULL DEFAULT 1,
    KurzText VARCHAR(200) NULL,
    KEY (ArbeitsgangID)
);

CREATE TABLE beistellartikelobjekt (
    BeistellartikelObjektID INT AUTO_INCREMENT PRIMARY KEY,
    ArbeitsgangID INT NOT NULL,
    eTyp INT NOT NULL DEFAULT 0,
    VariantenID INT NOT NULL,
    Artikelnummer2 VARCHAR(50) NULL,
    Bezeichnung VARCHAR(100) NULL,
    fpMenge DECIMAL(18,4) NOT NULL DEFAULT 0,
    Einheit VARCHAR(20) NULL,
    MengeFix TINYINT(1) NOT NULL DEFAULT 0,
    KEY (ArbeitsgangID)
);

CREATE TABLE technologie (
    TechnologieID INT AUTO_INCREMENT PRIMARY KEY,
    TechnologieNummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL,
    fpLosgroesse DECIMAL(18,4) NULL, fpLosgroesseWE INT NULL,
    BasisArtikelID INT NOT NULL DEFAULT 0,
    LangBeschreibung TEXT NULL,
    KurzBeschreibung TEXT NULL
);

-- PosID: Positionsnummer innerhalb der Technologie (10, 20, ...).
CREATE TABLE technologieposition (
    TechnologiePositionID INT AUTO_INCREMENT PRIMARY KEY,
    TechnologieID INT NOT NULL,
    PosID INT NOT NULL,
    ArbeitsgangID INT NOT NULL DEFAULT 0,
    BeschreibungRTF TEXT NULL,
    Langtext TEXT NULL,
    fpBearbeitungsMenge DECIMAL(18,4) NULL, fpBearbeitungsMengeWE INT NULL,
    KEY (TechnologieID)
);

-- Startbedingung der Position TechPosID gegenüber der Position mit PosID = PositionID; eBedingungsTyp 0 gleichzeitig, 1 prozent fertig.
CREATE TABLE bedingungposition (
    BedingungPositionID INT AUTO_INCREMENT PRIMARY KEY,
    TechPosID INT NOT NULL,
    PositionID INT NOT NULL,
    eBedingungsTyp INT NOT NULL DEFAULT 0,
    fpBedingungswertProzent DECIMAL(18,4) NOT NULL DEFAULT 0,
    KEY (TechPosID)
);

CREATE TABLE fremdleistungtechpos (
    FremdleistungTechPosID INT AUTO_INCREMENT PRIMARY KEY,
    TechPosID INT NOT NULL,
    ArtikelNummer VARCHAR(50) NULL,
    ArtikelBezeichnung VARCHAR(100) NULL,
    ArtikelBezeichnung2 VARCHAR(100) NULL,
    KEY (TechPosID)
);

-- Materialzuordnungen einer Technologieposition; ihre ID ist fertigungsauftragsposition.TechPosMatZuordnungID.
CREATE TABLE materialposition (
    MaterialPositionID INT AUTO_INCREMENT PRIMARY KEY,
    TechPosID INT NOT NULL,
    Bezeichnung VARCHAR(100) NULL,
    Bemerkung TEXT NULL,
    LagerBereichID INT NOT NULL DEFAULT 0,
    VariantenID INT NOT NULL,
    fpMengeVar DECIMAL(18,4) NULL, fpMengeVarWE INT NULL,
    fpMengeFix DECIMAL(18,4) NULL, fpMengeFixWE INT NULL,
    IsDirektArtikel TINYINT(1) NOT NULL DEFAULT 0,
    IsKundenbeistellung TINYINT(1) NOT NULL DEFAULT 0,
    KEY (TechPosID)
);

CREATE TABLE baugruppenposition (
    BaugruppenPositionID INT AUTO_INCREMENT PRIMARY KEY,
    TechPosID INT NOT NULL,
    Bezeichnung VARCHAR(100) NULL,
    Bemerkung TEXT NULL,
    LagerBereichID INT NOT NULL DEFAULT 0,
    TechnologieID INT NOT NULL,
    CanEigenleistung TINYINT(1) NOT NULL DEFAULT 1,
    KEY (TechPosID)
);

-- Kalkulationsgrundlage je Technologieposition; FremdLieferantenID: kalkulierter Lieferant einer Fremdleistung.
CREATE TABLE kalkaggrundlagen (
    KalkAGGrundlagenID INT AUTO_INCREMENT PRIMARY KEY,
    TechnologieID INT NOT NULL,
    TechnologiePositionID INT NOT NULL,
    FremdLieferantenID INT NOT NULL DEFAULT 0,
    KEY (TechnologieID)
);

-- fpFaktorPpsZuVk: Verkaufseinheiten je PPS-Einheit.
CREATE TABLE basisartikel (
    BasisartikelID INT AUTO_INCREMENT PRIMARY KEY,
    Zeichnungsnummer VARCHAR(50) NULL,
    Version VARCHAR(20) NULL,
    dateVersionVon DATETIME NULL,
    eArtikelTyp INT NOT NULL DEFAULT 1,
    LieferantID INT NOT NULL DEFAULT 0,
    DefaultVariantenID INT NOT NULL DEFAULT 0,
    PpsEinheitID INT NULL,
    VkEinheitID INT NULL,
    fpFaktorPpsZuVk DECIMAL(18,6) NOT NULL DEFAULT 1
);

CREATE TABLE variante (
    VariantenID INT AUTO_INCREMENT PRIMARY KEY,
    BasisArtikelID INT NOT NULL,
    Artikelnummer VARCHAR(50) NULL,
    Artikelnummer2 VARCHAR(50) NULL,
    Bezeichnung VARCHAR(100) NULL,
    Beschreibung VARCHAR(200) NULL,
    fpGewichtEinzel DECIMAL(18,4) NULL, fpGewichtEinzelWE INT NULL,
    DefaultLagerPlatzID INT NOT NULL DEFAULT 0
);

CREATE TABLE lager (
    LagerID INT AUTO_INCREMENT PRIMARY KEY,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL,
    DefaultBereichID INT NOT NULL DEFAULT 0
);

CREATE TABLE lagerbereich (
    LagerBereichID INT AUTO_INCREMENT PRIMARY KEY,
    LagerID INT NOT NULL,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL,
    DefaultLagerPlatzID INT NOT NULL DEFAULT 0
);

CREATE TABLE lagerplatz (
    LagerPlatzID INT AUTO_INCREMENT PRIMARY KEY,
    LagerBereichID INT NOT NULL,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL
);

-- Lagerbereiche, in denen eine Variante geführt wird.
CREATE TABLE lagervariante (
    LagerVarianteID INT AUTO_INCREMENT PRIMARY KEY,
    VariantenID INT NOT NULL,
    LagerBereichID INT NOT NULL,
    KEY (VariantenID)
);

-- Bestand einer Variante auf einem Lagerplatz (Mengen in Verkaufseinheiten); KundenID > 0: Beistellung dieses Kunden.
CREATE TABLE lagereinzelobjekt (
    LagerEinzelObjektID INT AUTO_INCREMENT PRIMARY KEY,
    VariantenID INT NOT NULL,
    LagerPlatzID INT NOT NULL,
    KundenID INT NOT NULL DEFAULT 0,
    fpMenge DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpReserviert DECIMAL(18,4) NOT NULL DEFAULT 0,
    Charge VARCHAR(50) NULL,
    Serial VARCHAR(50) NULL,
    Zeichnungsnummer VARCHAR(50) NULL,
    dateEinkauf DATETIME NULL,
    dateHerstellung DATETIME NULL,
    dateMHD DATETIME NULL,
    KEY (VariantenID)
);

CREATE TABLE lieferant (
    LieferantID INT AUTO_INCREMENT PRIMARY KEY,
    Nummer INT NOT NULL,
    FirmBez1 VARCHAR(100) NULL
);

CREATE TABLE kunde (
    KundeID INT AUTO_INCREMENT PRIMARY KEY,
    Nummer INT NOT NULL,
    FirmBez1 VARCHAR(100) NULL
);

-- Verkaufsbeleg (belegzuordnung.BelegID); BelegNummer2: Bestellnummer des Kunden.
CREATE TABLE verkaufsbeleg (
    VerkaufsbelegID INT AUTO_INCREMENT PRIMARY KEY,
    BelegNummer2 VARCHAR(50) NULL,
    KundenID INT NOT NULL
);

-- BelegTyp: 4 Bestellanforderung, -2147483646 (2 | oberstes Bit "reservierend") Bestellung, auch für Kundenbeistellungen.
-- Geschaeftspartnerid: Lieferant, bei einer Kundenbeistellung der Kunde. aObjektBez: Bezug, z. B. Nummer des Verkaufsbelegs.
CREATE TABLE einkaufbeleg (
    BelegID INT AUTO_INCREMENT PRIMARY KEY,
    BelegNummer INT NOT NULL,
    BelegTyp INT NOT NULL,
    Geschaeftspartnerid INT NOT NULL DEFAULT 0,
    aLieferantenBez VARCHAR(100) NULL,
    aObjektBez VARCHAR(200) NULL,
    dateErstellung DATETIME NULL,
    dateFaellig DATETIME NULL
);

-- Positionen eines Einkaufbelegs (BestellungID), Mengen in Verkaufseinheiten; Artikelid = VariantenID.
-- dateLieferfrist: angefragter, dateFaellig2: bestätigter Liefertermin; epositionstyp 0 Artikel, 70 Kundenbeistellung.
CREATE TABLE bestellungartikelpositionen (
    BestellungArtikelPositionenID INT AUTO_INCREMENT PRIMARY KEY,
    BestellungID INT NOT NULL,
    Artikelid INT NOT NULL,
    LagerID INT NOT NULL DEFAULT 0,
    fpmenge DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpabgerufenemenge DECIMAL(18,4) NOT NULL DEFAULT 0,
    epositionstyp INT NOT NULL DEFAULT 0,
    dateLieferfrist DATETIME NULL,
    dateFaellig2 DATETIME NULL,
    KEY (BestellungID),
    KEY (Artikelid)
);

CREATE TABLE packplan (
    PackplanID INT AUTO_INCREMENT PRIMARY KEY,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL
);

-- Stufe eines Packplans: Verpackung (Sachnummer ...) mit fpInhaltmenge Artikeln je Verpackung.
CREATE TABLE packplanposition (
    PackplanPositionID INT AUTO_INCREMENT PRIMARY KEY,
    PackplanID INT NOT NULL,
    Nummer INT NOT NULL,
    Sachnummer VARCHAR(50) NULL,
    Bezeichnung VARCHAR(100) NULL,
    Verpackungstyp VARCHAR(50) NULL,
    Verpackungeinheit VARCHAR(20) NULL,
    fpInhaltmenge DECIMAL(18,4) NOT NULL DEFAULT 0,
    Neuerabschnitt TINYINT(1) NOT NULL DEFAULT 0,
    Anweisungstext TEXT NULL,
    KEY (PackplanID)
);

CREATE TABLE packplanzuordnung (
    PackplanZuordnungID INT AUTO_INCREMENT PRIMARY KEY,
    PackplanID INT NOT NULL,
    VariantenID INT NOT NULL
);

-- Zeiterfassung am Arbeitsgang (FapAgID = fertigungsauftragsposition.PositionID); dtEnde NULL: läuft noch. eArbeitsschritt = Arbeitsschritt-ID.
CREATE TABLE laufendezeiterfassung (
    LaufendeZeiterfassungID INT AUTO_INCREMENT PRIMARY KEY,
    FapAgID INT NOT NULL,
    eArbeitsschritt INT NOT NULL,
    dtStart DATETIME NOT NULL,
    dtEnde DATETIME NULL,
    MaschineID INT NULL,
    ArbeitskraftID INT NULL,
    KEY (FapAgID)
);

-- Fertigungsaufträge, ihre Positionen, BDE-Historie, Belegzuordnungen, Materialentnahmen und die PPS-Einstellungen.
-- Mengen: fpX mit der Einheit-ID in fpXWE. Sperre: Kennung der Instanz, die den Auftrag im Editiermodus hält.

CREATE TABLE fertigungsauftrag (
    AuftragID INT AUTO_INCREMENT PRIMARY KEY,
    AuftragNummer INT NOT NULL,
    eArt INT NOT NULL,
    eStatus INT NOT NULL,
    root INT NULL,
    ParentFAP INT NULL,
    TechnologieID INT NOT NULL DEFAULT 0,
    WerkbereichID INT NOT NULL DEFAULT 0,
    Bearbeiter VARCHAR(100) NULL,
    IstMuster TINYINT(1) NOT NULL DEFAULT 0,
    Druckoptionen INT NOT NULL DEFAULT -1,
    Zeichnungsnummer VARCHAR(50) NULL,
    Version VARCHAR(20) NULL,
    dateVersionVon DATETIME NULL,
    dateAngelegt DATETIME NULL,
    dateWunschStart DATETIME NULL,
    dateWunschFertig DATETIME NULL,
    dtLiefertermin DATETIME NULL,
    dateFaStart DATETIME NULL,
    dateFaEnde DATETIME NULL,
    fpSollmenge DECIMAL(18,4) NULL,
    fpSollmengeWE INT NULL,
    fpZusatzmenge DECIMAL(18,4) NULL,
    fpZusatzmengeWE INT NULL,
    LangText TEXT NULL,
    Sperre VARCHAR(32) NULL,
    KEY (root)
);

-- OberPositionID NULL: Hauptposition. IsHidden: gelöschte Position (GelKurzText, fpELT*: was von ihr erhalten bleibt, Zeiten in Sekunden).
CREATE TABLE fertigungsauftragsposition (
    PositionID INT AUTO_INCREMENT PRIMARY KEY,
    AuftragID INT NOT NULL,
    OberPositionID INT NULL,
    eTyp INT NOT NULL,
    PositionsNummer INT NOT NULL DEFAULT 0,
    KomponentenID INT NOT NULL DEFAULT 0,
    KomponentenNummer VARCHAR(50) NULL,
    Bezeichnung VARCHAR(200) NULL,
    TechPosID INT NOT NULL DEFAULT 0,
    TechPosMatZuordnungID INT NOT NULL DEFAULT 0,
    IsHidden TINYINT(1) NOT NULL DEFAULT 0,
    IstFremdfertigung TINYINT(1) NOT NULL DEFAULT 0,
    fpSollAgDurchlaeufe DECIMAL(18,4) NOT NULL DEFAULT 1,
    fpFortschrittStatus DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpSollGesamtmenge DECIMAL(18,4) NULL, fpSollGesamtmengeWE INT NULL,
    fpIstMenge DECIMAL(18,4) NULL, fpIstMengeWE INT NULL,
    fpIstGutmenge DECIMAL(18,4) NULL, fpIstGutmengeWE INT NULL,
    fpIstAusschuss DECIMAL(18,4) NULL, fpIstAusschussWE INT NULL,
    fpNacharbeit DECIMAL(18,4) NULL, fpNacharbeitWE INT NULL,
    fpEingelagert DECIMAL(18,4) NULL, fpEingelagertWE INT NULL,
    fpSollzeitTS DECIMAL(18,4) NULL, fpSollzeitTSWE INT NULL,
    fpSollzeitTWP DECIMAL(18,4) NULL, fpSollzeitTWPWE INT NULL,
    fpSollzeitTMP DECIMAL(18,4) NULL, fpSollzeitTMPWE INT NULL,
    LieferantenID INT NOT NULL DEFAULT 0,
    LagerPlatzID INT NOT NULL DEFAULT 0,
    dateBedarf DATETIME NULL,
    GelKurzText TEXT NULL,
    fpELTA DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpELTSBearb DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpELTSMasch DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpELTW DECIMAL(18,4) NOT NULL DEFAULT 0,
    fpELTT DECIMAL(18,4) NOT NULL DEFAULT 0,
    KEY (AuftragID)
);

-- BDE-Historie: eStatus = BdeHistorieArt, Positionen/PositionenWE = gemeldete Menge oder Dauer.
CREATE TABLE arbeitsgangstatus (
    ArbeitsgangstatusID INT AUTO_INCREMENT PRIMARY KEY,
    PositionID INT NOT NULL,
    eStatus INT NOT NULL,
    dateEintrag DATETIME NOT NULL,
    BDEEingabe TINYINT(1) NOT NULL DEFAULT 1,
    ArbeitskraftID INT NULL,
    MaschinenID INT NULL,
    Positionen DECIMAL(18,4) NULL, PositionenWE INT NULL,
    fpSollmenge DECIMAL(18,4) NULL, fpSollmengeWE INT NULL,
    fpIstmenge DECIMAL(18,4) NULL, fpIstmengeWE INT NULL,
    fpAusschuss DECIMAL(18,4) NULL, fpAusschussWE INT NULL,
    fpNacharbeit DECIMAL(18,4) NULL, fpNacharbeitWE INT NULL,
    fpMehrarbeit DECIMAL(18,4) NULL, fpMehrarbeitWE INT NULL,
    KEY (PositionID)
);

-- Verkaufsbelege (BelegID), für die ein Auftrag fertigt.
CREATE TABLE belegzuordnung (
    BelegZuordnungID INT AUTO_INCREMENT PRIMARY KEY,
    AuftragID INT NOT NULL,
    BelegID INT NOT NULL,
    BelegTyp INT NOT NULL DEFAULT 1,
    BelegNummer INT NOT NULL,
    KundenLieferAdresse VARCHAR(300) NULL,
    dtLiefertermin DATETIME NULL,
    fpMenge DECIMAL(18,4) NULL, fpMengeWE INT NULL,
    fpZusatzMenge DECIMAL(18,4) NULL, fpZusatzMengeWE INT NULL,
    KEY (AuftragID)
);

-- Fremd gefertigte Position (FapID) und ihre Bestellposition (BapID = bestellungartikelpositionen).
CREATE TABLE fremdleistung (
    FremdleistungID INT AUTO_INCREMENT PRIMARY KEY,
    FapID INT NOT NULL,
    BapID INT NOT NULL,
    KEY (FapID)
);

CREATE TABLE materialentnahmeschein (
    MaterialentnahmescheinID INT AUTO_INCREMENT PRIMARY KEY,
    AuftragID INT NOT NULL
);

CREATE TABLE entnahmevorschlag (
    EntnahmevorschlagID INT AUTO_INCREMENT PRIMARY KEY,
    VarID INT NOT NULL
);

CREATE TABLE entnahmeeinlagerungzuo (
    EntnahmeEinlagerungZuoID INT AUTO_INCREMENT PRIMARY KEY,
    MaterialentnahmescheinID INT NOT NULL,
    PositionID INT NOT NULL,
    EntnahmevorschlagID INT NOT NULL,
    fpMenge DECIMAL(18,4) NULL, fpMengeWE INT NULL,
    LagerPlatzBezeichnungKomplett VARCHAR(200) NULL,
    KEY (MaterialentnahmescheinID)
);

-- MaxZeitEinheit: größte Zeiteinheit (einheit.EinheitID) für Zeiten als Text.
CREATE TABLE ppseinrichtung (
    GrobTerminierung TINYINT(1) NOT NULL,
    KwTerminierung TINYINT(1) NOT NULL,
    DispositionPerFaStart TINYINT(1) NOT NULL,
    FlsHistorieAnzahlTage INT NOT NULL,
    MaxZeitEinheit INT NOT NULL,
    DefaultUnterauftraegeTerminieren TINYINT(1) NOT NULL,
    DefaultZeitFixierungNachTerminierung TINYINT(1) NOT NULL,
    DefaultRessourcenFixierungNachTerminierung TINYINT(1) NOT NULL,
    eDefaultPlanungModus INT NOT NULL,
    DefaultMaterialplanungstyp INT NOT NULL,
    DefaultDispositionAktualisieren TINYINT(1) NOT NULL
);
INSERT INTO ppseinrichtung VALUES (1, 1, 1, 30, 13, 1, 0, 0, 1, 0, 1);

-- Grob- und KW-Terminierung: je Arbeitsgang (FapAgID) eines Fertigungsauftrags eine Position.
CREATE TABLE grobterminierungposition (
    GrobterminierungPositionID INT AUTO_INCREMENT PRIMARY KEY,
    auftragID INT NOT NULL,
    FapAgID INT NOT NULL,
    TechPosID INT NOT NULL,
    dtStart DATETIME NOT NULL,
    dtEnde DATETIME NOT NULL,
    fpDauer DECIMAL(18,4) NOT NULL DEFAULT 0,
    KEY (auftragID)
);

CREATE TABLE kwterminierungposition (
    KwTerminierungPositionID INT AUTO_INCREMENT PRIMARY KEY,
    auftragID INT NOT NULL,
    FapAgID INT NOT NULL,
    TechPosID INT NOT NULL,
    dtStart DATETIME NOT NULL,
    dtEnde DATETIME NOT NULL,
    Wochen INT NOT NULL DEFAULT 1,
    KEY (auftragID)
);

-- FLS-Plantafeln: Plantafel > Auftrag > Belegung > Zuordnung; Schichten der Ressourcen; FLS-Einstellungen.
CREATE TABLE flsplantafel (
    FlsPlantafelID INT AUTO_INCREMENT PRIMARY KEY,
    ePlantafelTyp INT NOT NULL,
    Nummer VARCHAR(40),
    ErstellerUserID INT,
    BearbeiterUserID INT,
    dtErstellung DATETIME,
    dtBearbeitung DATETIME(3),
    dtEinchecken DATETIME
);
-- Die beiden Grundplantafeln: Produktivleitstand (Typ 1) und Historie (Typ 3).
INSERT INTO flsplantafel (FlsPlantafelID, ePlantafelTyp, Nummer, dtErstellung, dtBearbeitung) VALUES
    (1, 1, '1', NOW(), NOW(3)),
    (2, 3, '2', NOW(), NOW(3));

CREATE TABLE flsauftrag (
    FlsAuftragID INT AUTO_INCREMENT PRIMARY KEY,
    FlsPlantafelID INT NOT NULL,
    FaID INT NOT NULL,
    ePlanungModus INT NOT NULL DEFAULT 0,
    dtWunschStart DATETIME,
    dtWunschEnde DATETIME,
    ePrioritaetLevel1 INT,
    ePrioritaetLevel3 INT,
    DispositionAktualisieren TINYINT(1) NOT NULL DEFAULT 0,
    eMaterialplanungstyp INT NOT NULL DEFAULT 0,
    dtZeitSynchronisation DATETIME(3),
    KEY (FlsPlantafelID),
    KEY (FaID)
);

-- Ohne Zeile für den Arbeitsgang: die Belegungen eines Arbeitsgangs teilen FapAgID (= fertigungsauftragsposition.PositionID).
CREATE TABLE flsbelegung (
    FlsBelegungID INT AUTO_INCREMENT PRIMARY KEY,
    FlsAuftragID INT NOT NULL,
    OriginID INT,
    FapAgID INT NOT NULL,
    TechPosID INT NOT NULL,
    eArbeitsschritt INT NOT NULL,
    eBelegungQuelle INT NOT NULL,
    ePlanungTyp INT NOT NULL DEFAULT 0,
    dtBruttoStart DATETIME,
    dtBruttoEnde DATETIME,
    fpNettoWert DECIMAL(18,4),
    fpNettoWertWE INT,
    UnterauftragFaID INT,
    KEY (FapAgID),
    FOREIGN KEY (FlsAuftragID) REFERENCES flsauftrag (FlsAuftragID) ON DELETE CASCADE
);

CREATE TABLE flszuordnung (
    FlsZuordnungID INT AUTO_INCREMENT PRIMARY KEY,
    FlsBelegungID INT NOT NULL,
    ReserviertRessourcenheaderID INT,
    BeauftragtRessourcenheaderID INT,
    FapRessourceID INT NOT NULL DEFAULT 0,
    fpBelegungsgrad DECIMAL(9,4) NOT NULL DEFAULT 1,
    ePlanungTyp INT NOT NULL DEFAULT 0,
    FOREIGN KEY (FlsBelegungID) REFERENCES flsbelegung (FlsBelegungID) ON DELETE CASCADE
);

-- Schichten je Ressource und Wochentag (0 = Sonntag ... 6 = Samstag); endet eine Schicht nicht nach ihrem Beginn, endet sie am Folgetag.
CREATE TABLE schicht (
    RessourcenHeaderID INT NOT NULL,
    Wochentag TINYINT NOT NULL,
    Beginn TIME NOT NULL,
    Ende TIME NOT NULL,
    KEY (RessourcenHeaderID)
);

CREATE TABLE flseinstellungen (
    FlsEinstellungenID INT AUTO_INCREMENT PRIMARY KEY,
    UserID INT,
    CacheAktualisieren TINYINT(1) NOT NULL DEFAULT 0,
    CacheAktualisierenMinuten INT NOT NULL DEFAULT 15,
    TageZurueck INT NOT NULL DEFAULT 7,
    TageVor INT NOT NULL DEFAULT 90,
    -- Filter der Plantafel: Bitmasken (Bit 1 << ID des Werts), -1 = alles zeigen.
    RessourceFapTypFilterung BIGINT NOT NULL DEFAULT -1,
    PlanungModusFilterung BIGINT NOT NULL DEFAULT -1,
    FaArtFilterung BIGINT NOT NULL DEFAULT -1,
    FaTypFilterung BIGINT NOT NULL DEFAULT -1,
    FaStatusFilterung BIGINT NOT NULL DEFAULT -1
);
-- Die allgemeinen Einstellungen (für Benutzer ohne eigene).
INSERT INTO flseinstellungen (UserID) VALUES (NULL);

CREATE TABLE feiertag (
    dateDatum DATE PRIMARY KEY
);

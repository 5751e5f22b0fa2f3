-- Stammdaten: Werkbereiche, Ressourcen, Arbeitsgänge, Technologien, Kalkulation, Artikel, Lager, Geschäftspartner, Einkauf, Packpläne.
-- Werte mit Einheit: fpX mit der Einheit-ID in fpXWE. Verweise ohne Ziel: 0.

DROP TABLE IF EXISTS werkbereich;
CREATE TABLE werkbereich (
    WerkbereichID INT AUTO_INCREMENT PRIMARY KEY,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL
);

-- Jede Ressource (Maschine, Arbeitskraft, Arbeitskraftgruppe, Werkzeug, Pool) hat eine über alle Arten eindeutige RessourcenHeaderID; eFapTyp = ihre Art.
DROP TABLE IF EXISTS ressourcenheader;
CREATE TABLE ressourcenheader (
    RessourcenHeaderID INT AUTO_INCREMENT PRIMARY KEY,
    eFapTyp INT NOT NULL
);

-- Kosten je Einsatz (fpKostenFix) und je Minute Rüsten (TS), Personalzeit (TWP), Maschinenzeit (TMP).
DROP TABLE IF EXISTS maschine;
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

DROP TABLE IF EXISTS arbeitskraft;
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

DROP TABLE IF EXISTS arbeitskraftgruppe;
CREATE TABLE arbeitskraftgruppe LIKE arbeitskraft;
ALTER TABLE arbeitskraftgruppe CHANGE ArbeitskraftID ArbeitskraftGruppeID INT AUTO_INCREMENT;

DROP TABLE IF EXISTS werkzeug;
CREATE TABLE werkzeug LIKE maschine;
ALTER TABLE werkzeug CHANGE MaschinenID WerkzeugID INT AUTO_INCREMENT, ADD LagerPlatzID INT NOT NULL DEFAULT 0;

-- Maschinen- oder Arbeitskraftpool (eFapTyp); ePlanungMethode 0 frühest verfügbar, 1 billigst.
DROP TABLE IF EXISTS poolbase;
CREATE TABLE poolbase LIKE arbeitskraft;
ALTER TABLE poolbase CHANGE ArbeitskraftID PoolBaseID INT AUTO_INCREMENT, ADD eFapTyp INT NOT NULL, ADD ePlanungMethode INT NOT NULL DEFAULT 0;

-- Mitglieder eines Pools bzw. einer Arbeitskraftgruppe.
DROP TABLE IF EXISTS ressourcenmitglied;
CREATE TABLE ressourcenmitglied (
    RessourcenmitgliedID INT AUTO_INCREMENT PRIMARY KEY,
    RessourcenHeaderID INT NOT NULL,
    MitgliedHeaderID INT NOT NULL,
    KEY (RessourcenHeaderID)
);

-- Vorgabezeiten TS (Rüsten), TWP/TMP (Personal-/Maschinenzeit je Durchlauf), TT (Übergang), TQ (Warten); NULL = nicht gepflegt.
DROP TABLE IF EXISTS arbeitsgang;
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

DROP TABLE IF EXISTS eigenleistungressourcen;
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

DROP TABLE IF EXISTS beistellartikelobjekt;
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

DROP TABLE IF EXISTS technologie;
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
DROP TABLE IF EXISTS technologieposition;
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
DROP TABLE IF EXISTS bedingungposition;
CREATE TABLE bedingungposition (
    BedingungPositionID INT AUTO_INCREMENT PRIMARY KEY,
    TechPosID INT NOT NULL,
    PositionID INT NOT NULL,
    eBedingungsTyp INT NOT NULL DEFAULT 0,
    fpBedingungswertProzent DECIMAL(18,4) NOT NULL DEFAULT 0,
    KEY (TechPosID)
);

DROP TABLE IF EXISTS fremdleistungtechpos;
CREATE TABLE fremdleistungtechpos (
    FremdleistungTechPosID INT AUTO_INCREMENT PRIMARY KEY,
    TechPosID INT NOT NULL,
    ArtikelNummer VARCHAR(50) NULL,
    ArtikelBezeichnung VARCHAR(100) NULL,
    ArtikelBezeichnung2 VARCHAR(100) NULL,
    KEY (TechPosID)
);

-- Materialzuordnungen einer Technologieposition; ihre ID ist fertigungsauftragsposition.TechPosMatZuordnungID.
DROP TABLE IF EXISTS materialposition;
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

DROP TABLE IF EXISTS baugruppenposition;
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
DROP TABLE IF EXISTS kalkaggrundlagen;
CREATE TABLE kalkaggrundlagen (
    KalkAGGrundlagenID INT AUTO_INCREMENT PRIMARY KEY,
    TechnologieID INT NOT NULL,
    TechnologiePositionID INT NOT NULL,
    FremdLieferantenID INT NOT NULL DEFAULT 0,
    KEY (TechnologieID)
);

-- fpFaktorPpsZuVk: Verkaufseinheiten je PPS-Einheit.
DROP TABLE IF EXISTS basisartikel;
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

DROP TABLE IF EXISTS variante;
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

DROP TABLE IF EXISTS lager;
CREATE TABLE lager (
    LagerID INT AUTO_INCREMENT PRIMARY KEY,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL,
    DefaultBereichID INT NOT NULL DEFAULT 0
);

DROP TABLE IF EXISTS lagerbereich;
CREATE TABLE lagerbereich (
    LagerBereichID INT AUTO_INCREMENT PRIMARY KEY,
    LagerID INT NOT NULL,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL,
    DefaultLagerPlatzID INT NOT NULL DEFAULT 0
);

DROP TABLE IF EXISTS lagerplatz;
CREATE TABLE lagerplatz (
    LagerPlatzID INT AUTO_INCREMENT PRIMARY KEY,
    LagerBereichID INT NOT NULL,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL
);

-- Lagerbereiche, in denen eine Variante geführt wird.
DROP TABLE IF EXISTS lagervariante;
CREATE TABLE lagervariante (
    LagerVarianteID INT AUTO_INCREMENT PRIMARY KEY,
    VariantenID INT NOT NULL,
    LagerBereichID INT NOT NULL,
    KEY (VariantenID)
);

-- Bestand einer Variante auf einem Lagerplatz (Mengen in Verkaufseinheiten); KundenID > 0: Beistellung dieses Kunden.
DROP TABLE IF EXISTS lagereinzelobjekt;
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

DROP TABLE IF EXISTS lieferant;
CREATE TABLE lieferant (
    LieferantID INT AUTO_INCREMENT PRIMARY KEY,
    Nummer INT NOT NULL,
    FirmBez1 VARCHAR(100) NULL
);

DROP TABLE IF EXISTS kunde;
CREATE TABLE kunde (
    KundeID INT AUTO_INCREMENT PRIMARY KEY,
    Nummer INT NOT NULL,
    FirmBez1 VARCHAR(100) NULL
);

-- Verkaufsbeleg (belegzuordnung.BelegID); BelegNummer2: Bestellnummer des Kunden.
DROP TABLE IF EXISTS verkaufsbeleg;
CREATE TABLE verkaufsbeleg (
    VerkaufsbelegID INT AUTO_INCREMENT PRIMARY KEY,
    BelegNummer2 VARCHAR(50) NULL,
    KundenID INT NOT NULL
);

-- BelegTyp: 4 Bestellanforderung, -2147483646 (2 | oberstes Bit "reservierend") Bestellung, auch für Kundenbeistellungen.
-- Geschaeftspartnerid: Lieferant, bei einer Kundenbeistellung der Kunde. aObjektBez: Bezug, z. B. Nummer des Verkaufsbelegs.
DROP TABLE IF EXISTS einkaufbeleg;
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
DROP TABLE IF EXISTS bestellungartikelpositionen;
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

DROP TABLE IF EXISTS packplan;
CREATE TABLE packplan (
    PackplanID INT AUTO_INCREMENT PRIMARY KEY,
    Nummer VARCHAR(20) NULL,
    Bezeichnung VARCHAR(100) NULL
);

-- Stufe eines Packplans: Verpackung (Sachnummer ...) mit fpInhaltmenge Artikeln je Verpackung.
DROP TABLE IF EXISTS packplanposition;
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

DROP TABLE IF EXISTS packplanzuordnung;
CREATE TABLE packplanzuordnung (
    PackplanZuordnungID INT AUTO_INCREMENT PRIMARY KEY,
    PackplanID INT NOT NULL,
    VariantenID INT NOT NULL
);

-- Zeiterfassung am Arbeitsgang (FapAgID = fertigungsauftragsposition.PositionID); dtEnde NULL: läuft noch. eArbeitsschritt = Arbeitsschritt-ID.
DROP TABLE IF EXISTS laufendezeiterfassung;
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

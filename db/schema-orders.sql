-- Fertigungsaufträge, ihre Positionen, BDE-Historie, Belegzuordnungen, Materialentnahmen und die PPS-Einstellungen.
-- Mengen: fpX mit der Einheit-ID in fpXWE. Sperre: Kennung der Instanz, die den Auftrag im Editiermodus hält.

DROP TABLE IF EXISTS fertigungsauftrag;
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
DROP TABLE IF EXISTS fertigungsauftragsposition;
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
DROP TABLE IF EXISTS arbeitsgangstatus;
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
DROP TABLE IF EXISTS belegzuordnung;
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
DROP TABLE IF EXISTS fremdleistung;
CREATE TABLE fremdleistung (
    FremdleistungID INT AUTO_INCREMENT PRIMARY KEY,
    FapID INT NOT NULL,
    BapID INT NOT NULL,
    KEY (FapID)
);

DROP TABLE IF EXISTS materialentnahmeschein;
CREATE TABLE materialentnahmeschein (
    MaterialentnahmescheinID INT AUTO_INCREMENT PRIMARY KEY,
    AuftragID INT NOT NULL
);

DROP TABLE IF EXISTS entnahmevorschlag;
CREATE TABLE entnahmevorschlag (
    EntnahmevorschlagID INT AUTO_INCREMENT PRIMARY KEY,
    VarID INT NOT NULL
);

DROP TABLE IF EXISTS entnahmeeinlagerungzuo;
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
DROP TABLE IF EXISTS ppseinrichtung;
CREATE TABLE ppseinrichtung (
    PPSEinrichtungID INT PRIMARY KEY,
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
INSERT INTO ppseinrichtung VALUES (1, 1, 1, 1, 30, 13, 1, 0, 0, 1, 0, 1);

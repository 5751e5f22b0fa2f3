-- FLS-Plantafeln: Plantafel > Auftrag > Belegung > Zuordnung; Schichten der Ressourcen; FLS-Einstellungen.
DROP TABLE IF EXISTS flszuordnung;
DROP TABLE IF EXISTS flsbelegung;
DROP TABLE IF EXISTS flsauftrag;
DROP TABLE IF EXISTS flsplantafel;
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
DROP TABLE IF EXISTS schicht;
CREATE TABLE schicht (
    SchichtID INT AUTO_INCREMENT PRIMARY KEY,
    RessourcenHeaderID INT NOT NULL,
    Wochentag TINYINT NOT NULL,
    Beginn TIME NOT NULL,
    Ende TIME NOT NULL,
    KEY (RessourcenHeaderID)
);

DROP TABLE IF EXISTS flseinstellungen;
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

DROP TABLE IF EXISTS feiertag;
CREATE TABLE feiertag (
    FeiertagID INT AUTO_INCREMENT PRIMARY KEY,
    dateDatum DATE NOT NULL,
    Bezeichnung VARCHAR(100)
);

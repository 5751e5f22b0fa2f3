-- Framework: Benutzer, Mandant, Einheiten, allgemeine Einstellungen.

DROP TABLE IF EXISTS benutzer;
CREATE TABLE benutzer (
    BenutzerID INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(50) NOT NULL UNIQUE,
    VollName VARCHAR(100) NOT NULL,
    SprachID INT NOT NULL DEFAULT 1
);
INSERT INTO benutzer (BenutzerID, Name, VollName) VALUES (1, 'admin', 'Administrator');

DROP TABLE IF EXISTS mandant;
CREATE TABLE mandant (
    MandantID INT AUTO_INCREMENT PRIMARY KEY,
    Firmenkurzbez VARCHAR(50) NOT NULL
);
INSERT INTO mandant (MandantID, Firmenkurzbez) VALUES (1, 'Musterfirma');

-- fpFaktor: Vielfaches der Grundeinheit der Kategorie (eKategorie 1 Menge, 2 Zeit in Sekunden, 3 Gewicht in kg).
DROP TABLE IF EXISTS einheit;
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

DROP TABLE IF EXISTS zephireinrichtung;
CREATE TABLE zephireinrichtung (
    ZephirEinrichtungID INT PRIMARY KEY,
    MengenangabenNKS INT NOT NULL,
    MengenAngabenNKS_PPS INT NOT NULL
);
INSERT INTO zephireinrichtung (ZephirEinrichtungID, MengenangabenNKS, MengenAngabenNKS_PPS) VALUES (1, 2, 2);

-- Grob- und KW-Terminierung: je Arbeitsgang (FapAgID) eines Fertigungsauftrags eine Position.
DROP TABLE IF EXISTS grobterminierungposition;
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

DROP TABLE IF EXISTS kwterminierungposition;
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

-- Schema of the contract database that the page reads, for MariaDB, which stands in for SQL Server.

CREATE TABLE IF NOT EXISTS FilterFieldsMapping
(
    nMarketSegmentId INT NOT NULL,
    sFilterName VARCHAR(50) NOT NULL,
    sFieldName VARCHAR(50) NOT NULL,
    nFieldOrder INT NOT NULL,
    PRIMARY KEY (nMarketSegmentId, sFilterName, sFieldName)
);

CREATE TABLE IF NOT EXISTS ContractInfo
(
    nContractId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    nMarketSegmentId INT NOT NULL,
    sInstrumentType VARCHAR(20) NOT NULL,
    sInstrumentName VARCHAR(20) NOT NULL,
    nToken INT NOT NULL,
    sSymbol VARCHAR(50) NOT NULL,
    sSeries VARCHAR(20) NOT NULL,
    nExpiryDate INT NOT NULL,
    nStrikePrice INT NOT NULL,
    sOptionType VARCHAR(5) NOT NULL,
    sISIN VARCHAR(20) NOT NULL
);

CREATE TABLE IF NOT EXISTS ContractFieldValue
(
    nContractId INT NOT NULL,
    sFieldName VARCHAR(50) NOT NULL,
    sFieldValue VARCHAR(200) NOT NULL,
    PRIMARY KEY (nContractId, sFieldName)
);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_LoadFilterFieldsMapping(IN pMarketSegmentId INT)
BEGIN
    SELECT DISTINCT sFilterName FROM FilterFieldsMapping WHERE nMarketSegmentId = pMarketSegmentId ORDER BY sFilterName;
END //

CREATE OR REPLACE PROCEDURE stp_FetchContractInfo(IN pMarketSegmentId INT, IN pInstrumentType VARCHAR(20), IN pInstrumentName VARCHAR(20),
    IN pToken INT, IN pSymbol VARCHAR(50), IN pSeries VARCHAR(20), IN pExpiryDate INT, IN pStrikePrice INT,
    IN pOptionType VARCHAR(5), IN pISIN VARCHAR(20), IN pFilter VARCHAR(50))
BEGIN
    SELECT m.sFieldName, v.sFieldValue
    FROM ContractInfo c
    JOIN FilterFieldsMapping m ON m.nMarketSegmentId = c.nMarketSegmentId AND m.sFilterName = pFilter
    JOIN ContractFieldValue v ON v.nContractId = c.nContractId AND v.sFieldName = m.sFieldName
    WHERE c.nMarketSegmentId = pMarketSegmentId AND c.sInstrumentType = pInstrumentType AND c.sInstrumentName = pInstrumentName
        AND c.nToken = pToken AND c.sSymbol = pSymbol AND c.sSeries = pSeries AND c.nExpiryDate = pExpiryDate
        AND c.nStrikePrice = pStrikePrice AND c.sOptionType = pOptionType AND c.sISIN = pISIN
    ORDER BY m.nFieldOrder;
END //

DELIMITER ;

-- The tests' own rows: an equity in segment 1, and a filter of segment 2 that segment 1 must not answer.
DELETE FROM FilterFieldsMapping;
DELETE FROM ContractFieldValue;
DELETE FROM ContractInfo;

INSERT INTO FilterFieldsMapping (nMarketSegmentId, sFilterName, sFieldName, nFieldOrder) VALUES
    (1, 'Basic', 'Symbol', 1), (1, 'Basic', 'LotSize', 2), (1, 'Price', 'TickSize', 1),
    (2, 'Option', 'StrikePrice', 1);

INSERT INTO ContractInfo (nContractId, nMarketSegmentId, sInstrumentType, sInstrumentName, nToken, sSymbol, sSeries, nExpiryDate, nStrikePrice, sOptionType, sISIN) VALUES
    (1, 1, 'EQ', 'EQUITY', 22, 'ACC', 'EQ', 0, 0, 'XX', 'INE012A01025');

INSERT INTO ContractFieldValue (nContractId, sFieldName, sFieldValue) VALUES
    (1, 'Symbol', 'ACC'), (1, 'LotSize', '1'), (1, 'TickSize', '5');

-- Excel export: MOB_ExportExcel (the stones XmlStr lists, whatever their status, or, when it lists
-- none, the company's stones that the search SearchCriteriaXml finds, SearchStockFilter),
-- MOB_ExportExcelMatchPair (both stones of the pairs of those stones, or the pairs that the search
-- finds, SearchPairFilter) and MOB_ExportExcelFolder (the folder and URL of the static workbook).
-- XmlStr: <NewDataSet><Table1><Stock_ID>…</Stock_ID></Table1>…</NewDataSet>; SearchCriteriaXml
-- has the search's XmlStr shape, and an empty one finds all available stock. PageName and
-- DemandXmlStr are not read.
-- The files go to the site's ExportExcel folder, which the site serves at SITEURL/ExportExcel.
--
-- Reuse: a caller fills the temporary table tmp_ExportStock (Stock_ID, SR = the row order), then
-- CALL ExportExcelRows() builds tmp_ExportRows (the price rows, table 1) and tmp_ExportTotal (the
-- group totals, table 11); the caller may add columns to both (ALTER TABLE ... ADD, UPDATE);
-- CALL ExportExcelTables(Party_ID) then returns the message and tables 1 to 15 that
-- GenerateExcelFile and the export mail read, or the message alone when there is no stone.

-- The carat blocks of the block list (table 2).
CREATE TABLE ExportCaratBlock (
    FromCarat DECIMAL(6,2) NOT NULL PRIMARY KEY,
    ToCarat DECIMAL(6,2) NOT NULL
);

INSERT INTO ExportCaratBlock VALUES (0.01, 0.29), (0.30, 0.49), (0.50, 0.69), (0.70, 0.89), (0.90, 0.99),
    (1.00, 1.49), (1.50, 1.99), (2.00, 2.99), (3.00, 99.99);

DELIMITER //

-- The Stock_IDs an XmlStr lists, comma separated ('' when it lists none).
CREATE FUNCTION fn_ExportIds(p_XmlStr LONGTEXT) RETURNS TEXT
    DETERMINISTIC
    RETURN REPLACE(TRIM(IFNULL(ExtractValue(p_XmlStr, '/NewDataSet/Table1/Stock_ID'), '')), ' ', ',') //

CREATE PROCEDURE ExportExcelRows()
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmp_ExportRows, tmp_ExportTotal;
    CREATE TEMPORARY TABLE tmp_ExportRows AS
    SELECT t.SR, s.StoneNo AS STONENO, s.Location AS LOCATION, s.Lab AS LAB, s.LabReportNo AS CERT, s.Shape AS SHAPE,
           s.Carat AS CtWt, s.Color AS COLOR, s.Clarity AS CLARITY, s.Cut AS CUT, s.Polish AS POL, s.Symmetry AS SYM,
           s.Fluorescence AS FL, s.Shade AS SHADE, s.RapPrice AS RAP, s.Discount AS DISC, s.PricePerCarat AS RATE,
           s.Amount AS AMT, ROUND(s.RapPrice * s.Carat, 2) AS RXW, s.Measurement AS MEASUREMENT, s.DepthPer AS DEPTH,
           s.TablePer AS `TABLE`, s.CrAngle AS CRANGLE, s.GirdlePer AS GIRDLE, s.VideoUrl AS VideoUrl,
           s.ImageUrl AS ImageUrl, s.CertUrl AS CERTURL
    FROM tmp_ExportStock t JOIN Stock s ON s.Stock_ID = t.Stock_ID;
    CREATE TEMPORARY TABLE tmp_ExportTotal AS
    SELECT COUNT(*) AS PCS, SUM(r.CtWt) AS CTWT, SUM(r.RXW) AS RXW, ROUND(SUM(r.AMT) / SUM(r.CtWt), 2) AS RATE,
           ROUND((SUM(r.AMT) / SUM(r.RXW) - 1) * 100, 2) AS DISC, SUM(r.AMT) AS AMT
    FROM tmp_ExportRows r;
END //

-- One parameter table (tables 3 to 10): the values of the exported stones in display order.
CREATE PROCEDURE ExportExcelParameter(IN p_ParaType VARCHAR(20))
    SELECT p.ParaName AS NAME, p.SequenceNo, COUNT(*) AS PCS, SUM(r.CtWt) AS CTWT
    FROM tmp_ExportRows r JOIN Parameter p ON p.ParaType = p_ParaType AND p.ParaName = CASE p_ParaType
        WHEN 'SHAPE' THEN r.SHAPE WHEN 'CLARITY' THEN r.CLARITY WHEN 'COLOR' THEN r.COLOR WHEN 'CUT' THEN r.CUT
        WHEN 'POLISH' THEN r.POL WHEN 'SYMMETRY' THEN r.SYM WHEN 'FLUORESCENCE' THEN r.FL ELSE r.LAB END
    GROUP BY p.ParaName, p.SequenceNo ORDER BY p.SequenceNo //

CREATE PROCEDURE ExportExcelTables(IN p_Party_ID CHAR(36))
proc: BEGIN
    IF NOT EXISTS (SELECT 1 FROM tmp_ExportRows) THEN CALL ReturnMessage('There are no stones to export', '0'); LEAVE proc; END IF;
    CALL ReturnMessage('Your stock list is ready', '1');
    SELECT * FROM tmp_ExportRows ORDER BY SR;
    SELECT b.FromCarat, b.ToCarat, COUNT(*) AS PCS, SUM(r.CtWt) AS CTWT
    FROM ExportCaratBlock b JOIN tmp_ExportRows r ON r.CtWt BETWEEN b.FromCarat AND b.ToCarat
    GROUP BY b.FromCarat, b.ToCarat ORDER BY b.FromCarat;
    CALL ExportExcelParameter('SHAPE');
    CALL ExportExcelParameter('CLARITY');
    CALL ExportExcelParameter('COLOR');
    CALL ExportExcelParameter('CUT');
    CALL ExportExcelParameter('POLISH');
    CALL ExportExcelParameter('SYMMETRY');
    CALL ExportExcelParameter('FLUORESCENCE');
    CALL ExportExcelParameter('LAB');
    SELECT * FROM tmp_ExportTotal;
    SELECT CONCAT(fn_Setting('SITEFOLDER'), '/ExportExcel') AS LOCALFOLDER;
    SELECT CONCAT(fn_Setting('SITEURL'), 'ExportExcel') AS FOLDERURL;
    SELECT IF(COUNT(DISTINCT s.Category) = 1, MIN(s.Category), 'ALL') AS CATEGORY
    FROM tmp_ExportStock t JOIN Stock s ON s.Stock_ID = t.Stock_ID;
    SELECT IFNULL(se.SellerName, '') AS SELLERNAME, IFNULL(se.EmailID, '') AS SELLEREMAILID,
           IFNULL(se.MobileNo, '') AS SELLERMOBILE, IFNULL(se.WhatsAppNo, '') AS SELLERWHATSAPP,
           IFNULL(se.SkypeID, '') AS SELLERSKYPE, IFNULL(se.WeChatID, '') AS SELLERWECHAT, IFNULL(se.QQID, '') AS SELLERQQ
    FROM Ledger l LEFT JOIN Seller se ON se.Seller_ID = l.Seller_ID WHERE l.Ledger_ID = p_Party_ID;
END //

CREATE PROCEDURE MOB_ExportExcel(IN XmlStr LONGTEXT, IN SearchCriteriaXml LONGTEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_Ids TEXT DEFAULT fn_ExportIds(XmlStr);
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL SearchStockFilter(SearchCriteriaXml, 0, 0, '');
    DROP TEMPORARY TABLE IF EXISTS tmp_ExportStock;
    CREATE TEMPORARY TABLE tmp_ExportStock AS
    SELECT s.Stock_ID, ROW_NUMBER() OVER (ORDER BY s.StoneNo) AS SR
    FROM Stock s JOIN Ledger l ON l.Company_ID = s.Company_ID AND l.Ledger_ID = Party_ID
    WHERE IF(v_Ids = '', s.Stock_ID IN (SELECT t.Stock_ID FROM SearchStone t), FIND_IN_SET(s.Stock_ID, v_Ids) > 0);
    CALL ExportExcelRows();
    CALL ExportExcelTables(Party_ID);
END //

-- Both stones of every pair that a listed stone belongs to, a pair after the other; with no list,
-- the available pairs that the search SearchCriteriaXml finds.
CREATE PROCEDURE MOB_ExportExcelMatchPair(IN XmlStr LONGTEXT, IN SearchCriteriaXml LONGTEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_Ids TEXT DEFAULT fn_ExportIds(XmlStr);
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL SearchPairFilter(SearchCriteriaXml, 0, 0, '');
    DROP TEMPORARY TABLE IF EXISTS tmp_ExportStock;
    CREATE TEMPORARY TABLE tmp_ExportStock AS
    SELECT s.Stock_ID, ROW_NUMBER() OVER (ORDER BY s.PairNo, s.StoneNo) AS SR
    FROM Stock s JOIN Ledger l ON l.Company_ID = s.Company_ID AND l.Ledger_ID = Party_ID
    WHERE IF(v_Ids = '', s.Stock_ID IN (SELECT t.Stock_ID FROM SearchStone t),
        s.PairNo IN (SELECT p.PairNo FROM Stock p WHERE p.Company_ID = s.Company_ID GROUP BY p.PairNo
        HAVING SUM(FIND_IN_SET(p.Stock_ID, v_Ids) > 0) > 0));
    CALL ExportExcelRows();
    CALL ExportExcelTables(Party_ID);
END //

-- The folder and URL of the static workbook (GenerateExcelStaticFile).
CREATE PROCEDURE MOB_ExportExcelFolder()
BEGIN
    CALL ReturnMessage('', '1');
    SELECT CONCAT(fn_Setting('SITEFOLDER'), '/ExportExcel') AS LOCALFOLDER, CONCAT(fn_Setting('SITEURL'), 'ExportExcel') AS FOLDERURL;
END //

DELIMITER ;

-- Stock search: the filter values a search offers, the search itself (all, new arrivals,
-- exclusive), its count, one stone's detail, compare, saved and recent searches, the dashboard,
-- the rapaport list and calculator.
-- A search XmlStr is one row of filters, every element optional (an empty or missing one does not
-- filter):
--   <NewDataSet><Table1><SHAPE>ROUND,OVAL</SHAPE><COLOR>D,E</COLOR><FROMCARAT>0.50</FROMCARAT>
--   <TOCARAT>1.50</TOCARAT></Table1></NewDataSet>
-- Lists (comma separated): CATEGORY, SHAPE, COLOR, CLARITY, CUT, POLISH, SYMMETRY, FLUORESCENCE,
-- LAB, LOCATION. Ranges (FROMx and TOx, both ends included): CARAT, DISCOUNT, PRICEPERCARAT,
-- AMOUNT, DEPTHPER, TABLEPER. SearchStoneNo is a comma-separated list of stone or report numbers.
-- SearchStockFilter puts the AVAILABLE stones that match into the temporary table SearchStone.

CREATE TABLE RapCaratGroup (
    CaratGroup VARCHAR(20) NOT NULL PRIMARY KEY,
    FromCarat DECIMAL(6,2) NOT NULL,
    ToCarat DECIMAL(6,2) NOT NULL
);

-- List prices in USD per carat; Stock.RapPrice is the row of the stone's shape, colour, clarity
-- and carat group.
CREATE TABLE Rapaport (
    Shape VARCHAR(50) NOT NULL,
    CaratGroup VARCHAR(20) NOT NULL,
    Color VARCHAR(50) NOT NULL,
    Clarity VARCHAR(50) NOT NULL,
    RapPrice DECIMAL(12,2) NOT NULL,
    PRIMARY KEY (Shape, CaratGroup, Color, Clarity)
);

-- SearchType RECENTSEARCH: every search (its first page); SAVEDSEARCH: a search saved by name.
CREATE TABLE SearchCriteria (
    Search_ID CHAR(36) NOT NULL PRIMARY KEY,
    Party_ID CHAR(36) NOT NULL,
    SearchType VARCHAR(20) NOT NULL,
    SearchName VARCHAR(100) NOT NULL DEFAULT '',
    XmlStr TEXT NOT NULL,
    Sort VARCHAR(50) NOT NULL DEFAULT '',
    IsNewArrival TINYINT NOT NULL DEFAULT 0,
    IsExclusive TINYINT NOT NULL DEFAULT 0,
    SearchStoneNo VARCHAR(1000) NOT NULL DEFAULT '',
    SearchDate DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    KEY IX_SearchCriteria_Party (Party_ID, SearchType, SearchDate)
);

INSERT INTO RapCaratGroup VALUES
    ('0.30-0.39', 0.30, 0.39), ('0.40-0.49', 0.40, 0.49), ('0.50-0.69', 0.50, 0.69), ('0.70-0.89', 0.70, 0.89),
    ('0.90-0.99', 0.90, 0.99), ('1.00-1.49', 1.00, 1.49), ('1.50-1.99', 1.50, 1.99), ('2.00-2.99', 2.00, 2.99),
    ('3.00-3.99', 3.00, 3.99), ('4.00-4.99', 4.00, 4.99), ('5.00-5.99', 5.00, 5.99);

INSERT INTO Rapaport (Shape, CaratGroup, Color, Clarity, RapPrice) VALUES
    ('ROUND', '0.30-0.39', 'F', 'VS2', 3300), ('ROUND', '0.50-0.69', 'D', 'VVS1', 7000),
    ('ROUND', '1.00-1.49', 'D', 'VS1', 12500), ('ROUND', '1.00-1.49', 'E', 'VS1', 11500),
    ('ROUND', '1.00-1.49', 'F', 'VS1', 10500), ('ROUND', '1.00-1.49', 'G', 'VS1', 9500),
    ('ROUND', '1.00-1.49', 'H', 'VS1', 8500), ('ROUND', '1.00-1.49', 'D', 'VS2', 11000),
    ('ROUND', '1.00-1.49', 'E', 'VS2', 10200), ('ROUND', '1.00-1.49', 'F', 'VS2', 9500),
    ('ROUND', '1.00-1.49', 'G', 'VS2', 8700), ('ROUND', '1.00-1.49', 'H', 'VS2', 7800),
    ('ROUND', '2.00-2.99', 'G', 'SI1', 17000), ('PRINCESS', '0.70-0.89', 'F', 'VS2', 4500),
    ('OVAL', '0.70-0.89', 'F', 'VVS2', 6000), ('OVAL', '1.00-1.49', 'D', 'IF', 24000),
    ('PEAR', '0.90-0.99', 'H', 'VS1', 5200), ('CUSHION', '1.50-1.99', 'E', 'VVS2', 16000);

-- A stone as searches, lists and mails show it (names as CommonEmail.GetStoneBody reads).
CREATE VIEW SearchStockRow AS
SELECT s.Stock_ID AS STOCK_ID, s.StoneNo AS PARTYSTOCKNO, s.Category AS CATEGORY, s.Shape AS SHAPENAME,
       s.Carat AS CARAT, s.Color AS COLORNAME, s.Clarity AS CLARITYNAME, s.Cut AS CUTNAME, s.Polish AS POLNAME,
       s.Symmetry AS SYMNAME, s.Fluorescence AS FLNAME, s.Lab AS LABNAME, s.LabReportNo AS LABREPORTNO,
       s.Location AS LOCATIONNAME, s.Shade AS SHADE, s.Measurement AS MEASUREMENT, s.DepthPer AS DEPTHPER,
       s.TablePer AS TABLEPER, s.CrAngle AS CRANGLE, s.GirdlePer AS GIRDLEPER, s.RapPrice AS MEMORAPAPORT,
       s.Discount AS WEBSITEDISCOUNT, s.Discount AS MEMODISCOUNT, s.PricePerCarat AS MEMOPRICEPERCARAT,
       s.Amount AS MEMOAMOUNT, s.IsNewArrival AS ISNEWARRIVAL, s.IsExclusive AS ISEXCLUSIVE, s.PairNo AS PAIRNO, s.StockStatus AS STOCKSTATUS,
       s.ArrivalDate AS ARRIVALDATE, s.ImageUrl AS IMAGEURL, s.VideoUrl AS VIDEOURL, s.CertUrl AS CERTURL
FROM Stock s;

DELIMITER //

-- 1 when the XmlStr list element p_Name is empty or holds p_Value.
CREATE FUNCTION fn_SearchIn(p_Xml TEXT, p_Name VARCHAR(30), p_Value VARCHAR(50)) RETURNS TINYINT
    DETERMINISTIC
BEGIN
    DECLARE v_List VARCHAR(1000) DEFAULT REPLACE(REPLACE(TRIM(IFNULL(
        ExtractValue(p_Xml, CONCAT('/NewDataSet/Table1[1]/', p_Name)), '')), ', ', ','), ' ,', ',');
    RETURN v_List = '' OR FIND_IN_SET(p_Value, v_List) > 0;
END //

-- The number in the XmlStr element p_Name, NULL when it is empty or not a number.
CREATE FUNCTION fn_SearchNumber(p_Xml TEXT, p_Name VARCHAR(30)) RETURNS DECIMAL(14,2)
    DETERMINISTIC
BEGIN
    DECLARE v_Text VARCHAR(50) DEFAULT TRIM(IFNULL(ExtractValue(p_Xml, CONCAT('/NewDataSet/Table1[1]/', p_Name)), ''));
    RETURN IF(v_Text REGEXP '^-?([0-9]+[.]?[0-9]*|[.][0-9]+)$', CAST(v_Text AS DECIMAL(14,2)), NULL);
END //

-- 1 when p_Value lies within the XmlStr elements FROM<p_Name> and TO<p_Name> (each optional).
CREATE FUNCTION fn_SearchRange(p_Xml TEXT, p_Name VARCHAR(30), p_Value DECIMAL(14,2)) RETURNS TINYINT
    DETERMINISTIC
BEGIN
    DECLARE v_From DECIMAL(14,2) DEFAULT fn_SearchNumber(p_Xml, CONCAT('FROM', p_Name));
    DECLARE v_To DECIMAL(14,2) DEFAULT fn_SearchNumber(p_Xml, CONCAT('TO', p_Name));
    RETURN (v_From IS NULL OR p_Value >= v_From) AND (v_To IS NULL OR p_Value <= v_To);
END //

-- Fills the temporary table SearchStone with the Stock_IDs of the AVAILABLE stones that match a
-- search XmlStr, the new-arrival and exclusive flags (1 = only those) and a list of stone or
-- report numbers (empty = any).
CREATE PROCEDURE SearchStockFilter(IN p_XmlStr TEXT, IN p_IsNewArrival TINYINT, IN p_IsExclusive TINYINT, IN p_StoneNo TEXT)
BEGIN
    DECLARE v_Xml TEXT DEFAULT IFNULL(p_XmlStr, '');
    DECLARE v_StoneNo TEXT DEFAULT REPLACE(IFNULL(p_StoneNo, ''), ' ', '');
    DROP TEMPORARY TABLE IF EXISTS SearchStone;
    CREATE TEMPORARY TABLE SearchStone (Stock_ID CHAR(36) NOT NULL PRIMARY KEY);
    INSERT INTO SearchStone (Stock_ID)
    SELECT s.Stock_ID FROM Stock s
    WHERE s.StockStatus = 'AVAILABLE'
      AND (IFNULL(p_IsNewArrival, 0) = 0 OR s.IsNewArrival = 1)
      AND (IFNULL(p_IsExclusive, 0) = 0 OR s.IsExclusive = 1)
      AND (v_StoneNo = '' OR FIND_IN_SET(s.StoneNo, v_StoneNo) > 0 OR FIND_IN_SET(s.LabReportNo, v_StoneNo) > 0)
      AND fn_SearchIn(v_Xml, 'CATEGORY', s.Category) AND fn_SearchIn(v_Xml, 'SHAPE', s.Shape)
      AND fn_SearchIn(v_Xml, 'COLOR', s.Color) AND fn_SearchIn(v_Xml, 'CLARITY', s.Clarity)
      AND fn_SearchIn(v_Xml, 'CUT', s.Cut) AND fn_SearchIn(v_Xml, 'POLISH', s.Polish)
      AND fn_SearchIn(v_Xml, 'SYMMETRY', s.Symmetry) AND fn_SearchIn(v_Xml, 'FLUORESCENCE', s.Fluorescence)
      AND fn_SearchIn(v_Xml, 'LAB', s.Lab) AND fn_SearchIn(v_Xml, 'LOCATION', s.Location)
      AND fn_SearchRange(v_Xml, 'CARAT', s.Carat) AND fn_SearchRange(v_Xml, 'DISCOUNT', s.Discount)
      AND fn_SearchRange(v_Xml, 'PRICEPERCARAT', s.PricePerCarat) AND fn_SearchRange(v_Xml, 'AMOUNT', s.Amount)
      AND fn_SearchRange(v_Xml, 'DEPTHPER', s.DepthPer) AND fn_SearchRange(v_Xml, 'TABLEPER', s.TablePer);
END //

-- One page of the stones in SearchStone, numbered SR over the whole sorted result. p_Sort is one of
-- SHAPE, COLOR, CLARITY, CARAT, DISCOUNT, PRICEPERCARAT, AMOUNT, ARRIVALDATE, optionally followed by
-- DESC; anything else keeps the default order (shape, carat, colour, clarity, stone number). With
-- p_ByPair 1 the stones of a pair follow each other, each pair where its first stone sorts.
CREATE PROCEDURE SearchStockRows(IN p_Sort VARCHAR(50), IN p_PageNo INT, IN p_PageSize INT, IN p_ByPair TINYINT)
BEGIN
    DECLARE v_Sort VARCHAR(50) DEFAULT UPPER(TRIM(IFNULL(p_Sort, '')));
    DECLARE v_Column VARCHAR(50) DEFAULT SUBSTRING_INDEX(v_Sort, ' ', 1);
    DECLARE v_Sign INT DEFAULT IF(v_Sort LIKE '% DESC', -1, 1);
    DECLARE v_Offset BIGINT DEFAULT (p_PageNo - 1) * p_PageSize;
    SELECT ROW_NUMBER() OVER (ORDER BY o.PairSR, o.StoneSR) AS SR, v.*
    FROM (SELECT x.STOCK_ID, x.StoneSR, IF(p_ByPair, MIN(x.StoneSR) OVER (PARTITION BY x.PAIRNO), x.StoneSR) AS PairSR
          FROM (SELECT v.STOCK_ID, v.PAIRNO, ROW_NUMBER() OVER (ORDER BY
                       v_Sign * CASE v_Column WHEN 'SHAPE' THEN sh.SequenceNo WHEN 'COLOR' THEN co.SequenceNo
                           WHEN 'CLARITY' THEN cl.SequenceNo WHEN 'CARAT' THEN v.CARAT WHEN 'DISCOUNT' THEN v.MEMODISCOUNT
                           WHEN 'PRICEPERCARAT' THEN v.MEMOPRICEPERCARAT WHEN 'AMOUNT' THEN v.MEMOAMOUNT
                           WHEN 'ARRIVALDATE' THEN TO_DAYS(v.ARRIVALDATE) END,
                       sh.SequenceNo, v.CARAT, co.SequenceNo, cl.SequenceNo, v.PARTYSTOCKNO) AS StoneSR
                FROM SearchStone t JOIN SearchStockRow v ON v.STOCK_ID = t.Stock_ID
                LEFT JOIN Parameter sh ON sh.ParaType = 'SHAPE' AND sh.ParaName = v.SHAPENAME
                LEFT JOIN Parameter co ON co.ParaType = 'COLOR' AND co.ParaName = v.COLORNAME
                LEFT JOIN Parameter cl ON cl.ParaType = 'CLARITY' AND cl.ParaName = v.CLARITYNAME) x) o
    JOIN SearchStockRow v ON v.STOCK_ID = o.STOCK_ID
    ORDER BY SR LIMIT p_PageSize OFFSET v_Offset;
END //

-- The totals of the stones in SearchStone; TOTALPAGES for pages of p_PageSize rows.
CREATE PROCEDURE SearchStockSummary(IN p_PageSize INT)
    SELECT COUNT(*) AS TOTALCOUNT, IFNULL(SUM(s.Carat), 0) AS TOTALCARAT, IFNULL(SUM(s.Amount), 0) AS TOTALAMOUNT,
           IFNULL(ROUND((SUM(s.Amount) / SUM(s.RapPrice * s.Carat) - 1) * 100, 2), 0) AS AVGDISCOUNT,
           (COUNT(*) + p_PageSize - 1) DIV p_PageSize AS TOTALPAGES
    FROM SearchStone t JOIN Stock s ON s.Stock_ID = t.Stock_ID //

-- With p_SearchType SAVEDSEARCH and a p_SearchName, saves a search of the party under that name
-- (replacing the party's saved search of that name).
CREATE PROCEDURE SearchSave(IN p_SearchType VARCHAR(20), IN p_SearchName VARCHAR(100), IN p_Party_ID CHAR(36), IN p_XmlStr TEXT,
    IN p_Sort VARCHAR(50), IN p_IsNewArrival TINYINT, IN p_IsExclusive TINYINT, IN p_StoneNo VARCHAR(1000))
BEGIN
    IF p_SearchType = 'SAVEDSEARCH' AND TRIM(IFNULL(p_SearchName, '')) <> '' THEN
        DELETE c FROM SearchCriteria c
        WHERE c.Party_ID = p_Party_ID AND c.SearchType = 'SAVEDSEARCH' AND c.SearchName = TRIM(p_SearchName);
        INSERT INTO SearchCriteria (Search_ID, Party_ID, SearchType, SearchName, XmlStr, Sort, IsNewArrival, IsExclusive, SearchStoneNo)
        VALUES (UPPER(UUID()), p_Party_ID, 'SAVEDSEARCH', TRIM(p_SearchName), IFNULL(p_XmlStr, ''), IFNULL(p_Sort, ''),
                IFNULL(p_IsNewArrival, 0), IFNULL(p_IsExclusive, 0), IFNULL(p_StoneNo, ''));
    END IF;
END //

CREATE PROCEDURE MOB_GetSearchParameter(IN Party_ID CHAR(36), IN Token VARCHAR(64), IN Maincatagory VARCHAR(20))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL ReturnMessage('', '1');
    SELECT p.ParaType AS PARATYPE, p.ParaName AS PARANAME, p.SequenceNo AS SEQUENCENO
    FROM Parameter p ORDER BY p.ParaType, p.SequenceNo;
    SELECT g.CaratGroup AS CARATGROUP, g.FromCarat AS FROMCARAT, g.ToCarat AS TOCARAT
    FROM RapCaratGroup g ORDER BY g.FromCarat;
    SELECT COUNT(*) AS STONECOUNT, MIN(s.Carat) AS MINCARAT, MAX(s.Carat) AS MAXCARAT,
           MIN(s.Discount) AS MINDISCOUNT, MAX(s.Discount) AS MAXDISCOUNT,
           MIN(s.PricePerCarat) AS MINPRICEPERCARAT, MAX(s.PricePerCarat) AS MAXPRICEPERCARAT,
           MIN(s.Amount) AS MINAMOUNT, MAX(s.Amount) AS MAXAMOUNT
    FROM Stock s WHERE s.StockStatus = 'AVAILABLE' AND (IFNULL(Maincatagory, '') = '' OR s.Category = Maincatagory);
END //

-- Searches and pages; the first page of every search is recorded as a recent search, and a search
-- with SearchType SAVEDSEARCH and a SearchName is saved under that name (replacing the party's
-- saved search of that name, SearchSave). PageSize 0 or less means all rows on one page.
CREATE PROCEDURE MOB_SearchStock(IN XmlStr TEXT, IN Sort VARCHAR(50), IN ISExclusive TINYINT, IN ISNewArrival TINYINT,
    IN PageNo INT, IN PageSize INT, IN SearchType VARCHAR(20), IN SearchName VARCHAR(100), IN SearchStoneNo VARCHAR(1000),
    IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_PageNo INT DEFAULT GREATEST(IFNULL(PageNo, 1), 1);
    DECLARE v_PageSize INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 1000000);
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL SearchStockFilter(XmlStr, ISNewArrival, ISExclusive, SearchStoneNo);
    IF v_PageNo = 1 THEN
        INSERT INTO SearchCriteria (Search_ID, Party_ID, SearchType, XmlStr, Sort, IsNewArrival, IsExclusive, SearchStoneNo)
        VALUES (UPPER(UUID()), Party_ID, 'RECENTSEARCH', IFNULL(XmlStr, ''), IFNULL(Sort, ''), IFNULL(ISNewArrival, 0),
                IFNULL(ISExclusive, 0), IFNULL(SearchStoneNo, ''));
    END IF;
    CALL SearchSave(SearchType, SearchName, Party_ID, XmlStr, Sort, ISNewArrival, ISExclusive, SearchStoneNo);
    CALL ReturnMessage(IF(EXISTS (SELECT 1 FROM SearchStone), '', 'No stones match your search'), '1');
    CALL SearchStockRows(Sort, v_PageNo, v_PageSize, 0);
    CALL SearchStockSummary(v_PageSize);
END //

CREATE PROCEDURE MOB_SearchStockCount(IN XmlStr TEXT, IN ISExclusive TINYINT, IN ISNewArrival TINYINT, IN PageSize INT,
    IN SearchStoneNo VARCHAR(1000), IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL SearchStockFilter(XmlStr, ISNewArrival, ISExclusive, SearchStoneNo);
    CALL ReturnMessage('', '1');
    CALL SearchStockSummary(IF(IFNULL(PageSize, 0) > 0, PageSize, 1000000));
END //

-- Any stone, whatever its status, by its Stock_ID.
CREATE PROCEDURE MOB_SearchDiamondDetail(IN STOCK_ID VARCHAR(36), IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    IF NOT EXISTS (SELECT 1 FROM Stock s WHERE s.Stock_ID = STOCK_ID) THEN
        CALL ReturnMessage('The stone was not found', '0'); LEAVE proc;
    END IF;
    CALL ReturnMessage('', '1');
    SELECT v.* FROM SearchStockRow v WHERE v.STOCK_ID = STOCK_ID;
END //

-- The stones an XmlStr lists (<Table1><Stock_ID>), side by side in the order given.
CREATE PROCEDURE MOB_SearchCompareStone(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE i INT DEFAULT 1;
    DECLARE n INT DEFAULT IFNULL(ExtractValue(XmlStr, 'count(/NewDataSet/Table1)'), 0);
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    DROP TEMPORARY TABLE IF EXISTS CompareStone;
    CREATE TEMPORARY TABLE CompareStone (Stock_ID CHAR(36) NOT NULL PRIMARY KEY, SrNo INT NOT NULL);
    WHILE i <= n DO
        INSERT IGNORE INTO CompareStone VALUES (TRIM(ExtractValue(XmlStr, CONCAT('/NewDataSet/Table1[', i, ']/Stock_ID'))), i);
        SET i = i + 1;
    END WHILE;
    IF NOT EXISTS (SELECT 1 FROM CompareStone t JOIN Stock s ON s.Stock_ID = t.Stock_ID) THEN
        CALL ReturnMessage('Select the stones to compare', '0'); LEAVE proc;
    END IF;
    CALL ReturnMessage('', '1');
    SELECT ROW_NUMBER() OVER (ORDER BY t.SrNo) AS SR, v.*
    FROM CompareStone t JOIN SearchStockRow v ON v.STOCK_ID = t.Stock_ID ORDER BY t.SrNo;
END //

-- SearchType SAVEDSEARCH (every saved search) or RECENTSEARCH (the last 10), newest first.
CREATE PROCEDURE MOB_GetSearchCriteriaList(IN SearchType VARCHAR(20), IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_Limit INT DEFAULT IF(SearchType = 'RECENTSEARCH', 10, 1000000);
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    IF IFNULL(SearchType, '') NOT IN ('SAVEDSEARCH', 'RECENTSEARCH') THEN
        CALL ReturnMessage('Unknown search type', '0'); LEAVE proc;
    END IF;
    CALL ReturnMessage('', '1');
    SELECT c.Search_ID AS SEARCH_ID, c.SearchType AS SEARCHTYPE, c.SearchName AS SEARCHNAME, c.XmlStr AS XMLSTR,
           c.Sort AS SORT, c.IsNewArrival AS ISNEWARRIVAL, c.IsExclusive AS ISEXCLUSIVE,
           c.SearchStoneNo AS SEARCHSTONENO, c.SearchDate AS SEARCHDATE
    FROM SearchCriteria c WHERE c.Party_ID = Party_ID AND c.SearchType = SearchType
    ORDER BY c.SearchDate DESC LIMIT v_Limit;
END //

-- Deletes one of the party's saved (or recent) searches.
CREATE PROCEDURE MOB_TRNSaveSearchDelete(IN Search_ID VARCHAR(36), IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    DELETE c FROM SearchCriteria c WHERE c.Search_ID = Search_ID AND c.Party_ID = Party_ID;
    IF ROW_COUNT() = 0 THEN
        CALL ReturnMessage('The saved search was not found', '0');
    ELSE
        CALL ReturnMessage('The saved search was deleted', '1');
    END IF;
END //

-- The AVAILABLE stock of a category (empty = all) and the party's saved and recent searches.
CREATE PROCEDURE MOB_GetDashboardCount(IN Party_ID CHAR(36), IN Token VARCHAR(64), IN Maincatagory VARCHAR(20))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL ReturnMessage('', '1');
    SELECT COUNT(*) AS TOTALSTONE, IFNULL(SUM(s.Carat), 0) AS TOTALCARAT, IFNULL(SUM(s.Amount), 0) AS TOTALAMOUNT,
           COUNT(NULLIF(s.IsNewArrival, 0)) AS NEWARRIVAL, COUNT(NULLIF(s.IsExclusive, 0)) AS EXCLUSIVE,
           (SELECT COUNT(*) FROM (SELECT p.PairNo FROM Stock p
                WHERE p.PairNo IS NOT NULL AND p.StockStatus = 'AVAILABLE' AND (IFNULL(Maincatagory, '') = '' OR p.Category = Maincatagory)
                GROUP BY p.PairNo HAVING COUNT(*) = 2) x) AS MATCHPAIR,
           (SELECT COUNT(*) FROM SearchCriteria c WHERE c.Party_ID = Party_ID AND c.SearchType = 'SAVEDSEARCH') AS SAVEDSEARCH,
           (SELECT COUNT(*) FROM SearchCriteria c WHERE c.Party_ID = Party_ID AND c.SearchType = 'RECENTSEARCH') AS RECENTSEARCH
    FROM Stock s WHERE s.StockStatus = 'AVAILABLE' AND (IFNULL(Maincatagory, '') = '' OR s.Category = Maincatagory);
END //

-- The AVAILABLE stock grouped by ChartType SHAPE, COLOR, CLARITY or SIZE (rapaport carat group).
CREATE PROCEDURE MOB_ChartStockGetData(IN ChartType VARCHAR(20), IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    IF IFNULL(ChartType, '') NOT IN ('SHAPE', 'COLOR', 'CLARITY', 'SIZE') THEN
        CALL ReturnMessage('Unknown chart type', '0'); LEAVE proc;
    END IF;
    CALL ReturnMessage('', '1');
    SELECT x.NAME, COUNT(*) AS STONECOUNT, SUM(x.Carat) AS CARAT, SUM(x.Amount) AS AMOUNT
    FROM (SELECT CASE ChartType WHEN 'SHAPE' THEN s.Shape WHEN 'COLOR' THEN s.Color WHEN 'CLARITY' THEN s.Clarity
                     ELSE g.CaratGroup END AS NAME,
                 IF(ChartType = 'SIZE', g.FromCarat, p.SequenceNo) AS SequenceNo, s.Carat, s.Amount
          FROM Stock s
          LEFT JOIN RapCaratGroup g ON s.Carat BETWEEN g.FromCarat AND g.ToCarat
          LEFT JOIN Parameter p ON p.ParaType = ChartType
              AND p.ParaName = CASE ChartType WHEN 'SHAPE' THEN s.Shape WHEN 'COLOR' THEN s.Color ELSE s.Clarity END
          WHERE s.StockStatus = 'AVAILABLE') x
    GROUP BY x.NAME ORDER BY MIN(x.SequenceNo), x.NAME;
END //

-- The rapaport rows of a shape, colour, clarity and carat group (each empty = all).
CREATE PROCEDURE MOB_GetRapaport(IN Shape VARCHAR(50), IN Color VARCHAR(50), IN Clarity VARCHAR(50), IN CaratGroup VARCHAR(20),
    IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL ReturnMessage('', '1');
    SELECT r.Shape AS SHAPE, r.CaratGroup AS CARATGROUP, g.FromCarat AS FROMCARAT, g.ToCarat AS TOCARAT,
           r.Color AS COLOR, r.Clarity AS CLARITY, r.RapPrice AS RAPPRICE
    FROM Rapaport r JOIN RapCaratGroup g ON g.CaratGroup = r.CaratGroup
    LEFT JOIN Parameter co ON co.ParaType = 'COLOR' AND co.ParaName = r.Color
    LEFT JOIN Parameter cl ON cl.ParaType = 'CLARITY' AND cl.ParaName = r.Clarity
    WHERE (IFNULL(Shape, '') = '' OR r.Shape = Shape) AND (IFNULL(Color, '') = '' OR r.Color = Color)
      AND (IFNULL(Clarity, '') = '' OR r.Clarity = Clarity) AND (IFNULL(CaratGroup, '') = '' OR r.CaratGroup = CaratGroup)
    ORDER BY r.Shape, g.FromCarat, co.SequenceNo, cl.SequenceNo;
END //

-- The price of a stone from the rapaport row of its shape, colour, clarity and carat group:
-- PRICEPERCARAT = RAPPRICE * (100 + DISCOUNT) / 100 and AMOUNT = PRICEPERCARAT * CARAT, each
-- rounded to cents, as Stock computes them. Cut, polish, symmetry and fluorescence do not enter
-- a rapaport price.
CREATE PROCEDURE MOB_RapCalc(IN Shape VARCHAR(50), IN Color VARCHAR(50), IN Clarity VARCHAR(50), IN Carat VARCHAR(20),
    IN Discount VARCHAR(20), IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_Carat DECIMAL(6,2);
    DECLARE v_Discount DECIMAL(6,2);
    DECLARE v_Rap DECIMAL(12,2);
    DECLARE v_Group VARCHAR(20);
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    IF NOT TRIM(IFNULL(Carat, '')) REGEXP '^([0-9]+[.]?[0-9]*|[.][0-9]+)$'
       OR NOT TRIM(IFNULL(NULLIF(Discount, ''), '0')) REGEXP '^-?([0-9]+[.]?[0-9]*|[.][0-9]+)$' THEN
        CALL ReturnMessage('Enter the carat and the discount as numbers', '0'); LEAVE proc;
    END IF;
    SET v_Carat = CAST(TRIM(Carat) AS DECIMAL(6,2)), v_Discount = CAST(TRIM(IFNULL(NULLIF(Discount, ''), '0')) AS DECIMAL(6,2));
    SELECT r.RapPrice, r.CaratGroup INTO v_Rap, v_Group
    FROM Rapaport r JOIN RapCaratGroup g ON g.CaratGroup = r.CaratGroup
    WHERE r.Shape = Shape AND r.Color = Color AND r.Clarity = Clarity AND v_Carat BETWEEN g.FromCarat AND g.ToCarat;
    IF v_Rap IS NULL THEN
        CALL ReturnMessage('There is no rapaport price for this shape, colour, clarity and carat', '0'); LEAVE proc;
    END IF;
    CALL ReturnMessage('', '1');
    SELECT UPPER(Shape) AS SHAPE, UPPER(Color) AS COLOR, UPPER(Clarity) AS CLARITY, v_Carat AS CARAT, v_Group AS CARATGROUP,
           v_Rap AS RAPPRICE, ROUND(v_Rap * v_Carat, 2) AS RAPAMOUNT, v_Discount AS DISCOUNT,
           ROUND(v_Rap * (100 + v_Discount) / 100, 2) AS PRICEPERCARAT,
           ROUND(ROUND(v_Rap * (100 + v_Discount) / 100, 2) * v_Carat, 2) AS AMOUNT;
END //

DELIMITER ;

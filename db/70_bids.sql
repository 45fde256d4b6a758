-- Bids. A bid term (BidTerm, its INT Bid_ID) is an auction period that offers some stones
-- (BidStock); it runs from FromDate to ToDate. While a term runs, a party may bid on its AVAILABLE
-- stones (Bid: one offer, a price per carat, per term, party and stone; a new bid replaces it),
-- and keep them in a bid cart or a bid wish list (BidList, per term).
-- XmlStr of BidInsert, BidCartInsert, BidCartDelete, BidWishlistInsert and RemoveFromBidWishList:
--   <NewDataSet><Table1><Bid_ID>1</Bid_ID><Stock_ID>…</Stock_ID><BID_PC>4550</BID_PC></Table1>…</NewDataSet>
-- one Table1 a stone of a term; a bid gives BID_PC (price per carat) or BID_BACK (discount, e.g.
-- -35, from the rapaport price). A bid row shows BID_PC, BID_BACK, BID_TV (BID_PC * carat) and
-- BID_DIF (BID_BACK - the stone's discount).

CREATE TABLE BidTerm (
    Bid_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TermName VARCHAR(100) NOT NULL,
    FromDate DATETIME NOT NULL,
    ToDate DATETIME NOT NULL
);

CREATE TABLE BidStock (
    Bid_ID INT NOT NULL,
    Stock_ID CHAR(36) NOT NULL,
    PRIMARY KEY (Bid_ID, Stock_ID)
);

CREATE TABLE Bid (
    Bid_ID INT NOT NULL,
    Party_ID CHAR(36) NOT NULL,
    Stock_ID CHAR(36) NOT NULL,
    BidPricePerCarat DECIMAL(12,2) NOT NULL,
    EntryDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (Bid_ID, Party_ID, Stock_ID)
);

-- ListType CART or WISHLIST.
CREATE TABLE BidList (
    ListType VARCHAR(10) NOT NULL,
    Bid_ID INT NOT NULL,
    Party_ID CHAR(36) NOT NULL,
    Stock_ID CHAR(36) NOT NULL,
    EntryDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (ListType, Party_ID, Bid_ID, Stock_ID)
);

-- Stones of the bids' own: B1001..B1003 are open to bid in the running term 1; term 2 is over.
INSERT INTO Stock (Stock_ID, Company_ID, StoneNo, Shape, Carat, Color, Clarity, Cut, Polish, Symmetry, Fluorescence,
    Lab, LabReportNo, Location, Measurement, DepthPer, TablePer, RapPrice, Discount, ArrivalDate) VALUES
    ('570C0000-0000-4000-8000-000000000B01', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'B1001', 'ROUND', 0.50, 'D', 'VVS1', 'EX', 'EX', 'EX', 'NONE', 'GIA', '2141000101', 'NEW YORK', '5.11-5.14x3.17', 61.7, 57.0, 7000.00, -30.00, '2026-11-01'),
    ('570C0000-0000-4000-8000-000000000B02', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'B1002', 'ROUND', 1.00, 'F', 'VS1', 'EX', 'VG', 'EX', 'FAINT', 'GIA', '2141000102', 'ANTWERP', '6.40-6.43x3.97', 62.0, 58.0, 10500.00, -28.00, '2026-11-01'),
    ('570C0000-0000-4000-8000-000000000B03', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'B1003', 'OVAL', 0.70, 'F', 'VVS2', 'VG', 'EX', 'VG', 'NONE', 'IGI', '5130000103', 'MUMBAI', '6.91-4.90x3.01', 61.4, 57.0, 6000.00, -32.00, '2026-11-01');

INSERT INTO BidTerm (Bid_ID, TermName, FromDate, ToDate) VALUES
    (1, 'Open tender', '2026-01-01 00:00:00', '2099-12-31 23:59:59'),
    (2, 'Closed tender', '2025-01-01 00:00:00', '2025-12-31 23:59:59');

INSERT INTO BidStock (Bid_ID, Stock_ID) VALUES
    (1, '570C0000-0000-4000-8000-000000000B01'), (1, '570C0000-0000-4000-8000-000000000B02'),
    (1, '570C0000-0000-4000-8000-000000000B03'), (2, '570C0000-0000-4000-8000-000000000B03');

CREATE VIEW BidTermRunning AS
SELECT t.* FROM BidTerm t WHERE NOW() BETWEEN t.FromDate AND t.ToDate;

-- The AVAILABLE stones of the running terms.
CREATE VIEW BidOpenStock AS
SELECT b.Bid_ID, b.Stock_ID, s.Category
FROM BidStock b JOIN BidTermRunning t ON t.Bid_ID = b.Bid_ID JOIN Stock s ON s.Stock_ID = b.Stock_ID
WHERE s.StockStatus = 'AVAILABLE';

-- A party's bid with its stone as searches show it.
CREATE VIEW BidRow AS
SELECT b.Bid_ID AS BID_ID, b.Party_ID AS PARTY_ID, v.*, b.BidPricePerCarat AS BID_PC,
       ROUND((b.BidPricePerCarat / s.RapPrice - 1) * 100, 2) AS BID_BACK, ROUND(b.BidPricePerCarat * s.Carat, 2) AS BID_TV,
       ROUND((b.BidPricePerCarat / s.RapPrice - 1) * 100, 2) - s.Discount AS BID_DIF, b.EntryDate AS BIDDATE
FROM Bid b JOIN Stock s ON s.Stock_ID = b.Stock_ID JOIN SearchStockRow v ON v.STOCK_ID = b.Stock_ID;

DELIMITER //

-- The number at an XPath of an XmlStr, NULL when it is empty or not a number.
CREATE FUNCTION fn_BidXmlNumber(p_Xml TEXT, p_Path VARCHAR(200)) RETURNS DECIMAL(14,2)
    DETERMINISTIC
BEGIN
    DECLARE v_Text VARCHAR(50) DEFAULT TRIM(IFNULL(ExtractValue(p_Xml, p_Path), ''));
    RETURN IF(v_Text REGEXP '^-?([0-9]+[.]?[0-9]*|[.][0-9]+)$', CAST(v_Text AS DECIMAL(14,2)), NULL);
END //

-- Fills the temporary table BidStone with the rows of a bid XmlStr, in their order.
CREATE PROCEDURE BidReadStones(IN p_Xml TEXT)
BEGIN
    DECLARE i INT DEFAULT 1;
    DECLARE n INT DEFAULT IFNULL(ExtractValue(p_Xml, 'count(/NewDataSet/Table1)'), 0);
    DECLARE v_Row VARCHAR(50);
    DROP TEMPORARY TABLE IF EXISTS BidStone;
    CREATE TEMPORARY TABLE BidStone (Bid_ID INT NULL, Stock_ID CHAR(36) NOT NULL, BidPC DECIMAL(14,2) NULL,
        BidBack DECIMAL(14,2) NULL, SrNo INT NOT NULL, UNIQUE KEY (Bid_ID, Stock_ID));
    WHILE i <= n DO
        SET v_Row = CONCAT('/NewDataSet/Table1[', i, ']/');
        INSERT IGNORE INTO BidStone VALUES (fn_BidXmlNumber(p_Xml, CONCAT(v_Row, 'Bid_ID')),
            UPPER(TRIM(ExtractValue(p_Xml, CONCAT(v_Row, 'Stock_ID')))), fn_BidXmlNumber(p_Xml, CONCAT(v_Row, 'BID_PC')),
            fn_BidXmlNumber(p_Xml, CONCAT(v_Row, 'BID_BACK')), i);
        SET i = i + 1;
    END WHILE;
END //

-- 1 when BidStone holds stones and every one is open to bid in its running term.
CREATE FUNCTION fn_BidStonesOpen() RETURNS TINYINT
    READS SQL DATA
    RETURN EXISTS (SELECT 1 FROM BidStone) AND NOT EXISTS (SELECT 1 FROM BidStone t
        LEFT JOIN BidOpenStock o ON o.Bid_ID = t.Bid_ID AND o.Stock_ID = t.Stock_ID WHERE o.Stock_ID IS NULL) //

-- The running terms with their stones open to bid (of a category; '' or ALL = any) and the
-- party's bids and bid cart in each.
CREATE PROCEDURE BidTermRows(IN p_Party_ID CHAR(36), IN p_Category VARCHAR(20))
    SELECT t.Bid_ID AS BID_ID, t.TermName AS TERMNAME, t.FromDate AS FROMDATE, t.ToDate AS TODATE,
           (SELECT COUNT(*) FROM BidOpenStock o WHERE o.Bid_ID = t.Bid_ID
               AND (IFNULL(p_Category, '') IN ('', 'ALL') OR o.Category = p_Category)) AS STONECOUNT,
           (SELECT COUNT(*) FROM Bid b WHERE b.Bid_ID = t.Bid_ID AND b.Party_ID = p_Party_ID) AS MYBIDCOUNT,
           (SELECT COUNT(*) FROM BidList l WHERE l.ListType = 'CART' AND l.Bid_ID = t.Bid_ID AND l.Party_ID = p_Party_ID) AS MYCARTCOUNT
    FROM BidTermRunning t ORDER BY t.ToDate, t.Bid_ID //

-- One page of the temporary table tmp_BidList in the order of its ENTRYSRNO (PageSize 0 gives all),
-- then the count of all its rows.
CREATE PROCEDURE BidListPage(IN p_PageNo INT, IN p_PageSize INT)
BEGIN
    DECLARE v_Size INT DEFAULT IF(p_PageSize > 0, p_PageSize, 1000000);
    DECLARE v_Skip INT DEFAULT (GREATEST(IFNULL(p_PageNo, 1), 1) - 1) * v_Size;
    SELECT l.* FROM tmp_BidList l ORDER BY l.ENTRYSRNO LIMIT v_Skip, v_Size;
    SELECT COUNT(*) AS TOTALRECORDS, (COUNT(*) + v_Size - 1) DIV v_Size AS TOTALPAGES FROM tmp_BidList;
END //

CREATE PROCEDURE MOB_BidTermsRunning(IN Party_ID CHAR(36), IN StockCategory VARCHAR(20), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL ReturnMessage('', '1');
    CALL BidTermRows(Party_ID, StockCategory);
END //

CREATE PROCEDURE MOB_GetBidStatus(IN StockCategory VARCHAR(20), IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    IF NOT EXISTS (SELECT 1 FROM BidTermRunning) THEN CALL ReturnMessage('No bid is running now', '0'); LEAVE proc; END IF;
    CALL ReturnMessage('A bid is running', '1');
    CALL BidTermRows(Party_ID, StockCategory);
END //

-- A stock search over the stones open to bid; with SearchType SAVEDSEARCH and a SearchName it is
-- saved (SearchSave).
CREATE PROCEDURE MOB_SearchStockBid(IN XmlStr TEXT, IN Sort VARCHAR(50), IN ISExclusive TINYINT, IN ISNewArrival TINYINT,
    IN PageNo INT, IN PageSize INT, IN SearchType VARCHAR(20), IN SearchName VARCHAR(100), IN SearchStoneNo VARCHAR(1000),
    IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_PageSize INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 1000000);
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL SearchStockFilter(XmlStr, ISNewArrival, ISExclusive, SearchStoneNo);
    DELETE t FROM SearchStone t WHERE t.Stock_ID NOT IN (SELECT o.Stock_ID FROM BidOpenStock o);
    CALL SearchSave(SearchType, SearchName, Party_ID, XmlStr, Sort, ISNewArrival, ISExclusive, SearchStoneNo);
    CALL ReturnMessage(IF(EXISTS (SELECT 1 FROM SearchStone), '', 'No stones open to bid match your search'), '1');
    CALL SearchStockRows(Sort, GREATEST(IFNULL(PageNo, 1), 1), v_PageSize, 0);
    CALL SearchStockSummary(v_PageSize);
END //

CREATE PROCEDURE MOB_BidInsert(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL BidReadStones(XmlStr);
    IF NOT fn_BidStonesOpen() THEN
        CALL ReturnMessage('No bid term is running for some of the selected stones', '0'); LEAVE proc;
    END IF;
    UPDATE BidStone t JOIN Stock s ON s.Stock_ID = t.Stock_ID
    SET t.BidPC = IFNULL(t.BidPC, ROUND(s.RapPrice * (100 + t.BidBack) / 100, 2));
    IF EXISTS (SELECT 1 FROM BidStone t WHERE IFNULL(t.BidPC, 0) <= 0) THEN
        CALL ReturnMessage('Enter a price per carat (BID_PC) or a discount (BID_BACK) for every stone', '0'); LEAVE proc;
    END IF;
    INSERT INTO Bid (Bid_ID, Party_ID, Stock_ID, BidPricePerCarat)
    SELECT t.Bid_ID, Party_ID, t.Stock_ID, t.BidPC FROM BidStone t
    ON DUPLICATE KEY UPDATE BidPricePerCarat = VALUES(BidPricePerCarat), EntryDate = CURRENT_TIMESTAMP;
    CALL ReturnMessage('Your bids are saved', '1');
    SELECT r.* FROM BidStone t JOIN BidRow r ON r.BID_ID = t.Bid_ID AND r.STOCK_ID = t.Stock_ID AND r.PARTY_ID = Party_ID
    ORDER BY t.SrNo;
END //

-- Withdraws the party's bid on a stone while its term runs.
CREATE PROCEDURE MOB_RemoveFromBid(IN Stock_ID VARCHAR(36), IN Bid_ID INT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    DELETE b FROM Bid b JOIN BidTermRunning t ON t.Bid_ID = b.Bid_ID
    WHERE b.Bid_ID = Bid_ID AND b.Party_ID = Party_ID AND b.Stock_ID = Stock_ID;
    IF ROW_COUNT() = 0 THEN
        CALL ReturnMessage('There is no bid of yours on this stone in a running term', '0');
    ELSE
        CALL ReturnMessage('Your bid was withdrawn', '1');
    END IF;
END //

-- The party's bids per term, latest term first, then the count of terms.
CREATE PROCEDURE MOB_GetMyBidSummary(IN PageNo INT, IN PageSize INT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    DROP TEMPORARY TABLE IF EXISTS tmp_BidList;
    CREATE TEMPORARY TABLE tmp_BidList AS
        SELECT ROW_NUMBER() OVER (ORDER BY t.FromDate DESC, t.Bid_ID DESC) AS ENTRYSRNO, t.Bid_ID AS BID_ID,
               t.TermName AS TERMNAME, t.FromDate AS FROMDATE, t.ToDate AS TODATE,
               NOW() BETWEEN t.FromDate AND t.ToDate AS ISRUNNING, COUNT(*) AS TOTALPCS, SUM(r.CARAT) AS TOTALCARAT,
               SUM(r.MEMOAMOUNT) AS TOTALAMOUNT, SUM(r.BID_TV) AS TOTALBIDAMOUNT
        FROM BidRow r JOIN BidTerm t ON t.Bid_ID = r.BID_ID WHERE r.PARTY_ID = Party_ID
        GROUP BY t.Bid_ID, t.TermName, t.FromDate, t.ToDate;
    CALL ReturnMessage('', '1');
    CALL BidListPage(PageNo, PageSize);
END //

-- The party's bids of one term, latest first.
CREATE PROCEDURE MOB_GetMyBidDetail(IN Bid_ID INT, IN PageNo INT, IN PageSize INT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    DROP TEMPORARY TABLE IF EXISTS tmp_BidList;
    CREATE TEMPORARY TABLE tmp_BidList AS
        SELECT ROW_NUMBER() OVER (ORDER BY r.BIDDATE DESC, r.PARTYSTOCKNO) AS ENTRYSRNO, r.*
        FROM BidRow r WHERE r.BID_ID = Bid_ID AND r.PARTY_ID = Party_ID;
    CALL ReturnMessage('', '1');
    CALL BidListPage(PageNo, PageSize);
END //

-- Puts the stones of BidStone, each open to bid in its running term, in a list of the party.
CREATE PROCEDURE BidListInsert(IN p_ListType VARCHAR(10), IN p_Xml TEXT, IN p_Party_ID CHAR(36), IN p_ListName VARCHAR(30))
proc: BEGIN
    CALL BidReadStones(p_Xml);
    IF NOT fn_BidStonesOpen() THEN
        CALL ReturnMessage('No bid term is running for some of the selected stones', '0'); LEAVE proc;
    END IF;
    INSERT IGNORE INTO BidList (ListType, Bid_ID, Party_ID, Stock_ID) SELECT p_ListType, t.Bid_ID, p_Party_ID, t.Stock_ID FROM BidStone t;
    CALL ReturnMessage(CONCAT('The stones were added to your ', p_ListName), '1');
END //

CREATE PROCEDURE BidListDelete(IN p_ListType VARCHAR(10), IN p_Xml TEXT, IN p_Party_ID CHAR(36), IN p_ListName VARCHAR(30))
BEGIN
    CALL BidReadStones(p_Xml);
    DELETE l FROM BidList l JOIN BidStone t ON t.Bid_ID = l.Bid_ID AND t.Stock_ID = l.Stock_ID
    WHERE l.ListType = p_ListType AND l.Party_ID = p_Party_ID;
    IF ROW_COUNT() = 0 THEN
        CALL ReturnMessage(CONCAT('The stones are not in your ', p_ListName), '0');
    ELSE
        CALL ReturnMessage(CONCAT('The stones were removed from your ', p_ListName), '1');
    END IF;
END //

-- A page of a list of the party (of one term; Bid_ID 0 = all) with the party's bid on each stone,
-- latest first.
CREATE PROCEDURE BidListRows(IN p_ListType VARCHAR(10), IN p_Party_ID CHAR(36), IN p_Bid_ID INT, IN p_FromDate DATE,
    IN p_ToDate DATE, IN p_PageNo INT, IN p_PageSize INT)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmp_BidList;
    CREATE TEMPORARY TABLE tmp_BidList AS
        SELECT ROW_NUMBER() OVER (ORDER BY l.EntryDate DESC, v.PARTYSTOCKNO) AS ENTRYSRNO, l.Bid_ID AS BID_ID, v.*,
               r.BID_PC, r.BID_BACK, r.BID_TV, r.BID_DIF, l.EntryDate AS ENTRYDATE
        FROM BidList l JOIN SearchStockRow v ON v.STOCK_ID = l.Stock_ID
        LEFT JOIN BidRow r ON r.BID_ID = l.Bid_ID AND r.PARTY_ID = l.Party_ID AND r.STOCK_ID = l.Stock_ID
        WHERE l.ListType = p_ListType AND l.Party_ID = p_Party_ID AND (IFNULL(p_Bid_ID, 0) = 0 OR l.Bid_ID = p_Bid_ID)
          AND DATE(l.EntryDate) BETWEEN p_FromDate AND p_ToDate;
    CALL ReturnMessage('', '1');
    CALL BidListPage(p_PageNo, p_PageSize);
END //

CREATE PROCEDURE MOB_BidCartInsert(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL BidListInsert('CART', XmlStr, Party_ID, 'bid cart');
END //

CREATE PROCEDURE MOB_BidCartDelete(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL BidListDelete('CART', XmlStr, Party_ID, 'bid cart');
END //

CREATE PROCEDURE MOB_BidCartGetData(IN Bid_ID INT, IN FromDate DATE, IN ToDate DATE, IN PageNo INT, IN PageSize INT,
    IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL BidListRows('CART', Party_ID, Bid_ID, FromDate, ToDate, PageNo, PageSize);
END //

CREATE PROCEDURE MOB_BidWishlistInsert(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL BidListInsert('WISHLIST', XmlStr, Party_ID, 'bid wish list');
END //

CREATE PROCEDURE MOB_RemoveFromBidWishlist(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL BidListDelete('WISHLIST', XmlStr, Party_ID, 'bid wish list');
END //

-- The bid wish list of every term, 50 a page.
CREATE PROCEDURE MOB_BidWishlistGetData(IN PageNo INT, IN FromDate DATE, IN ToDate DATE, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL BidListRows('WISHLIST', Party_ID, 0, FromDate, ToDate, PageNo, 50);
END //

-- The Excel export with the party's bids: the stones XmlStr lists (<Table1><Stock_ID>), or, when it
-- lists none, the stones open to bid that the search SearchCriteriaXml finds (as MOB_ExportExcel).
-- A Bid_ID other than 0 keeps the stones of that term only; with 0 (as Login.ExportExcel sends)
-- every running term counts. Each stone the party bid on in a running term counted shows its bid
-- in BID_BACK, BID_PC, BID_TV and BID_DIF; the totals add BIDDISC, BIDRATE, BIDAMT and BIDDIF
-- over those stones.
CREATE PROCEDURE MOB_ExportExcelBid(IN XmlStr LONGTEXT, IN SearchCriteriaXml LONGTEXT, IN Bid_ID INT, IN Party_ID CHAR(36),
    IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_Ids TEXT DEFAULT fn_ExportIds(XmlStr);
    DECLARE v_Bid_ID INT DEFAULT IFNULL(Bid_ID, 0);
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL SearchStockFilter(SearchCriteriaXml, 0, 0, '');
    DROP TEMPORARY TABLE IF EXISTS tmp_ExportStock;
    CREATE TEMPORARY TABLE tmp_ExportStock AS
    SELECT s.Stock_ID, ROW_NUMBER() OVER (ORDER BY s.StoneNo) AS SR
    FROM Stock s JOIN Ledger l ON l.Company_ID = s.Company_ID AND l.Ledger_ID = Party_ID
    WHERE IF(v_Ids = '', s.Stock_ID IN (SELECT o.Stock_ID FROM BidOpenStock o WHERE v_Bid_ID IN (0, o.Bid_ID))
            AND s.Stock_ID IN (SELECT t.Stock_ID FROM SearchStone t),
        FIND_IN_SET(s.Stock_ID, v_Ids) > 0 AND (v_Bid_ID = 0 OR s.Stock_ID IN (SELECT b.Stock_ID FROM BidStock b WHERE b.Bid_ID = v_Bid_ID)));
    CALL ExportExcelRows();
    ALTER TABLE tmp_ExportRows ADD BID_BACK DECIMAL(8,2) NULL, ADD BID_PC DECIMAL(12,2) NULL, ADD BID_TV DECIMAL(14,2) NULL,
        ADD BID_DIF DECIMAL(8,2) NULL;
    UPDATE tmp_ExportRows x JOIN tmp_ExportStock e ON e.SR = x.SR
    JOIN BidRow r ON r.STOCK_ID = e.Stock_ID AND r.PARTY_ID = Party_ID AND v_Bid_ID IN (0, r.BID_ID)
    JOIN BidTermRunning t ON t.Bid_ID = r.BID_ID
    SET x.BID_BACK = r.BID_BACK, x.BID_PC = r.BID_PC, x.BID_TV = r.BID_TV, x.BID_DIF = r.BID_DIF;
    ALTER TABLE tmp_ExportTotal ADD BIDDISC DECIMAL(8,2) NULL, ADD BIDRATE DECIMAL(12,2) NULL, ADD BIDAMT DECIMAL(14,2) NULL,
        ADD BIDDIF DECIMAL(8,2) NULL;
    UPDATE tmp_ExportTotal x JOIN (SELECT SUM(r.BID_TV) AS TV, SUM(r.CtWt) AS CT, SUM(r.RXW) AS RXW, SUM(r.AMT) AS AMT
        FROM tmp_ExportRows r WHERE r.BID_PC IS NOT NULL) b
    SET x.BIDAMT = b.TV, x.BIDRATE = ROUND(b.TV / b.CT, 2), x.BIDDISC = ROUND((b.TV / b.RXW - 1) * 100, 2),
        x.BIDDIF = ROUND((b.TV - b.AMT) / b.RXW * 100, 2);
    CALL ExportExcelTables(Party_ID);
END //

DELIMITER ;

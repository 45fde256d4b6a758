-- Matched pairs: the pair search and its parameters, the pair cart, pair orders and their lists.
-- A pair is two stones of Stock with the same PairNo. The pair cart and pair orders are the cart
-- (Cart) and orders (SalesOrder, marked IsMatchPair = 1) of the pair's stones, so their XmlStr
-- lists both stones of every pair, as the cart's does:
--   <NewDataSet><Table1><Stock_ID>…</Stock_ID></Table1>…</NewDataSet>
-- and a list that holds one stone of a pair without the other is refused.

-- Two more pairs, for the pair orders (P1 and P2 stay in stock for searches and exports).
INSERT INTO Stock (Stock_ID, Company_ID, StoneNo, Shape, Carat, Color, Clarity, Cut, Polish, Symmetry, Fluorescence,
    Lab, LabReportNo, Location, Measurement, DepthPer, TablePer, RapPrice, Discount, IsNewArrival, IsExclusive, PairNo, ArrivalDate) VALUES
    ('570C0000-0000-4000-8000-000000000021', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'S1021', 'ROUND', 1.02, 'F', 'VS2', 'EX', 'EX', 'EX', 'NONE', 'GIA', '2141000021', 'MUMBAI', '6.43-6.46x3.98', 61.8, 57.0, 9500.00, -31.00, 0, 0, 'P3', '2026-11-20'),
    ('570C0000-0000-4000-8000-000000000022', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'S1022', 'ROUND', 1.02, 'F', 'VS2', 'EX', 'EX', 'EX', 'NONE', 'GIA', '2141000022', 'MUMBAI', '6.44-6.47x3.99', 61.8, 57.0, 9500.00, -31.00, 0, 0, 'P3', '2026-11-20'),
    ('570C0000-0000-4000-8000-000000000023', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'S1023', 'ROUND', 1.00, 'H', 'VS1', 'EX', 'EX', 'EX', 'NONE', 'GIA', '2141000023', 'MUMBAI', '6.37-6.40x3.95', 61.9, 57.0, 8500.00, -33.00, 0, 0, 'P4', '2026-11-20'),
    ('570C0000-0000-4000-8000-000000000024', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'S1024', 'ROUND', 1.00, 'H', 'VS1', 'EX', 'EX', 'EX', 'NONE', 'GIA', '2141000024', 'MUMBAI', '6.38-6.40x3.96', 61.9, 57.0, 8500.00, -33.00, 0, 0, 'P4', '2026-11-20');

DELIMITER //

-- Puts in SearchStone both stones of every pair that has a stone matching the search (see
-- SearchStockFilter), when both stones are in stock.
CREATE PROCEDURE SearchPairFilter(IN p_XmlStr TEXT, IN p_IsNewArrival TINYINT, IN p_IsExclusive TINYINT, IN p_StoneNo TEXT)
BEGIN
    CALL SearchStockFilter(p_XmlStr, p_IsNewArrival, p_IsExclusive, p_StoneNo);
    DROP TEMPORARY TABLE IF EXISTS SearchPair;
    CREATE TEMPORARY TABLE SearchPair AS
        SELECT s.PairNo FROM Stock s
        WHERE s.PairNo IN (SELECT m.PairNo FROM SearchStone t JOIN Stock m ON m.Stock_ID = t.Stock_ID)
        GROUP BY s.PairNo HAVING COUNT(*) = 2 AND SUM(s.StockStatus <> 'AVAILABLE') = 0;
    DELETE FROM SearchStone;
    INSERT INTO SearchStone (Stock_ID) SELECT s.Stock_ID FROM SearchPair p JOIN Stock s ON s.PairNo = p.PairNo;
END //

-- Reads an XmlStr into CartStone (CartReadStones) and numbers the stones pair by pair, each pair
-- where its first stone was listed; p_Ok is 1 when the list holds whole pairs only.
CREATE PROCEDURE CartReadPairs(IN p_Xml TEXT, OUT p_Ok TINYINT)
BEGIN
    DECLARE v_PairStones INT;
    CALL CartReadStones(p_Xml);
    DROP TEMPORARY TABLE IF EXISTS CartPair;
    CREATE TEMPORARY TABLE CartPair AS
        SELECT t.Stock_ID, t.SrNo, s.PairNo, MIN(t.SrNo) OVER (PARTITION BY s.PairNo) AS PairSrNo
        FROM CartStone t LEFT JOIN Stock s ON s.Stock_ID = t.Stock_ID;
    SELECT COUNT(*) INTO v_PairStones FROM Stock s WHERE s.PairNo IN (SELECT p.PairNo FROM CartPair p);
    SELECT COUNT(*) > 0 AND COUNT(p.PairNo) = COUNT(*) AND v_PairStones = COUNT(*) INTO p_Ok FROM CartPair p;
    UPDATE CartStone t JOIN (SELECT p.Stock_ID, ROW_NUMBER() OVER (ORDER BY p.PairSrNo, p.SrNo) AS SrNo FROM CartPair p) n
        ON n.Stock_ID = t.Stock_ID SET t.SrNo = n.SrNo;
END //

CREATE PROCEDURE ReturnSplitPair()
    CALL ReturnMessage('Select both stones of every pair', '0') //

-- The filter values (as MOB_GetSearchParameter) and the ranges of the pairs in stock.
CREATE PROCEDURE MOB_GetSearchParameterMatchPair(IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL SearchPairFilter('', 0, 0, '');
    CALL ReturnMessage('', '1');
    SELECT p.ParaType AS PARATYPE, p.ParaName AS PARANAME, p.SequenceNo AS SEQUENCENO
    FROM Parameter p ORDER BY p.ParaType, p.SequenceNo;
    SELECT COUNT(*) DIV 2 AS PAIRCOUNT, COUNT(*) AS STONECOUNT, MIN(s.Carat) AS MINCARAT, MAX(s.Carat) AS MAXCARAT,
           MIN(s.Discount) AS MINDISCOUNT, MAX(s.Discount) AS MAXDISCOUNT,
           MIN(s.PricePerCarat) AS MINPRICEPERCARAT, MAX(s.PricePerCarat) AS MAXPRICEPERCARAT,
           MIN(s.Amount) AS MINAMOUNT, MAX(s.Amount) AS MAXAMOUNT
    FROM SearchStone t JOIN Stock s ON s.Stock_ID = t.Stock_ID;
END //

-- The pairs with a stone that matches the search (the search XmlStr of MOB_SearchStock), both
-- stones of a pair one after the other. PageSize (stones) is made even so that a page holds whole
-- pairs; 0 or less gives all. With SearchType SAVEDSEARCH and a SearchName the search is saved
-- (SearchSave).
CREATE PROCEDURE MOB_SearchStockMatchPair(IN XmlStr TEXT, IN Sort VARCHAR(50), IN ISExclusive TINYINT,
    IN ISNewArrival TINYINT, IN PageNo INT, IN PageSize INT, IN SearchType VARCHAR(20), IN SearchName VARCHAR(100),
    IN SearchStoneNo VARCHAR(1000), IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_PageNo INT DEFAULT GREATEST(IFNULL(PageNo, 1), 1);
    DECLARE v_PageSize INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize + PageSize MOD 2, 1000000);
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL SearchPairFilter(XmlStr, ISNewArrival, ISExclusive, SearchStoneNo);
    CALL SearchSave(SearchType, SearchName, Party_ID, XmlStr, Sort, ISNewArrival, ISExclusive, SearchStoneNo);
    CALL ReturnMessage(IF(EXISTS (SELECT 1 FROM SearchStone), '', 'No pairs match your search'), '1');
    CALL SearchStockRows(Sort, v_PageNo, v_PageSize, 1);
    CALL SearchStockSummary(v_PageSize);
END //

CREATE PROCEDURE MOB_TRNCartInsertMatchpair(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_Ok TINYINT;
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL CartReadPairs(XmlStr, v_Ok);
    IF NOT v_Ok THEN CALL ReturnSplitPair(); LEAVE proc; END IF;
    CALL MOB_TRNCartInsert(XmlStr, Party_ID, Token);
END //

CREATE PROCEDURE MOB_TRNCartDeleteMatchPair(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_Ok TINYINT;
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL CartReadPairs(XmlStr, v_Ok);
    IF NOT v_Ok THEN CALL ReturnSplitPair(); LEAVE proc; END IF;
    CALL MOB_TRNCartDelete(XmlStr, Party_ID, Token);
END //

-- The pairs whose two stones are in the party's cart, added (the later stone) between the dates:
-- one page (PageSize stones, made even; 0 gives all), newest pair first, then the totals.
CREATE PROCEDURE MOB_TRNMatchPairCartGetData(IN FromDate DATE, IN ToDate DATE, IN Party_ID CHAR(36), IN PageNo INT,
    IN PageSize INT, IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_Size INT DEFAULT IF(PageSize > 0, PageSize + PageSize MOD 2, 1000000);
    DECLARE v_Skip INT DEFAULT 0;
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    SET v_Skip = (GREATEST(IFNULL(PageNo, 1), 1) - 1) * v_Size;
    DROP TEMPORARY TABLE IF EXISTS PairCartList;
    CREATE TEMPORARY TABLE PairCartList AS
        SELECT v.*, p.EntryDate AS ENTRYDATE
        FROM (SELECT s.PairNo, MAX(c.EntryDate) AS EntryDate FROM Cart c JOIN Stock s ON s.Stock_ID = c.Stock_ID
              WHERE c.Party_ID = Party_ID GROUP BY s.PairNo HAVING COUNT(*) = 2) p
        JOIN SearchStockRow v ON v.PAIRNO = p.PairNo
        WHERE DATE(p.EntryDate) BETWEEN FromDate AND ToDate;
    CALL ReturnMessage('', '1');
    SELECT ROW_NUMBER() OVER (ORDER BY l.ENTRYDATE DESC, l.PAIRNO, l.PARTYSTOCKNO) AS ENTRYSRNO, l.* FROM PairCartList l
    ORDER BY ENTRYSRNO LIMIT v_Skip, v_Size;
    SELECT COUNT(*) AS TOTALRECORDS, IFNULL(SUM(l.CARAT), 0) AS TOTALCARAT, IFNULL(SUM(l.MEMOAMOUNT), 0) AS TOTALAMOUNT
    FROM PairCartList l;
END //

-- The pairs become one order of the party, marked as a pair order (see CartConfirmOrder).
CREATE PROCEDURE MOB_MatchPairConfirmOrder(IN XmlStr TEXT, IN Remark VARCHAR(500), IN Party_ID CHAR(36),
    IN Source VARCHAR(20), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_Ok TINYINT;
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL CartReadPairs(XmlStr, v_Ok);
    IF NOT v_Ok THEN CALL ReturnSplitPair(); LEAVE proc; END IF;
    CALL CartConfirmOrder(Remark, Party_ID, Source, 1);
END //

CREATE PROCEDURE MOB_GetMyMatchPairPurchase(IN OrderNo VARCHAR(20), IN FromDate DATE, IN ToDate DATE, IN PageNo INT,
    IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL PurchaseListPage(OrderNo, FromDate, ToDate, PageNo, Party_ID, 1);
END //

-- The lines of one of the party's pair orders (MOB_GetMyPurchaseDetail), a pair after the other.
CREATE PROCEDURE MOB_GetMatchPairPurchaseDetail(IN Order_ID CHAR(36), IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    IF NOT EXISTS (SELECT 1 FROM SalesOrder o WHERE o.Order_ID = Order_ID AND o.Party_ID = Party_ID AND o.IsMatchPair = 1) THEN
        CALL ReturnMessage('The pair order was not found', '0'); LEAVE proc;
    END IF;
    CALL MOB_GetMyPurchaseDetail(Order_ID, Party_ID, Token);
END //

DELIMITER ;

-- The cart, the wish list, orders and enquiries of a party, with the stone rows their mails read.
-- XmlStr lists stones as <NewDataSet><Table1><Stock_ID>…</Stock_ID></Table1>…</NewDataSet>;
-- CartReadStones puts them in the temporary table CartStone. A confirmed order marks its stones
-- SOLD, so only AVAILABLE stones can go into a cart, a wish list or an order.

CREATE TABLE Cart (
    Party_ID CHAR(36) NOT NULL,
    Stock_ID CHAR(36) NOT NULL,
    EntryDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (Party_ID, Stock_ID)
);

CREATE TABLE WishList (
    Party_ID CHAR(36) NOT NULL,
    Stock_ID CHAR(36) NOT NULL,
    EntryDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (Party_ID, Stock_ID)
);

CREATE TABLE SalesOrder (
    Order_ID CHAR(36) NOT NULL PRIMARY KEY,
    OrderNo INT NOT NULL AUTO_INCREMENT UNIQUE,
    Company_ID CHAR(36) NOT NULL,
    Party_ID CHAR(36) NOT NULL,
    OrderDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    Remark VARCHAR(500) NOT NULL DEFAULT '',
    Source VARCHAR(20) NOT NULL DEFAULT '',
    IsMatchPair TINYINT NOT NULL DEFAULT 0 -- 1: an order of matched pairs (MOB_MatchPairConfirmOrder)
);

-- Sold stones keep their prices, so the lines read them from Stock.
CREATE TABLE SalesOrderDetail (
    Order_ID CHAR(36) NOT NULL,
    EntrySrNo INT NOT NULL,
    Stock_ID CHAR(36) NOT NULL,
    PRIMARY KEY (Order_ID, EntrySrNo)
);

CREATE TABLE Enquiry (
    Enquiry_ID CHAR(36) NOT NULL PRIMARY KEY,
    EnquiryNo INT NOT NULL AUTO_INCREMENT UNIQUE,
    Party_ID CHAR(36) NOT NULL,
    StockType VARCHAR(30) NOT NULL DEFAULT '',
    EmailID VARCHAR(100) NOT NULL DEFAULT '',
    PartyName VARCHAR(200) NOT NULL DEFAULT '',
    LedgerName VARCHAR(100) NOT NULL DEFAULT '',
    LedgerLastName VARCHAR(100) NOT NULL DEFAULT '',
    CompanyName VARCHAR(100) NOT NULL DEFAULT '',
    Country_ID INT NULL,
    City VARCHAR(100) NOT NULL DEFAULT '',
    MobileNo VARCHAR(30) NOT NULL DEFAULT '',
    Comment VARCHAR(1000) NOT NULL DEFAULT '',
    EntryDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE EnquiryDetail (
    Enquiry_ID CHAR(36) NOT NULL,
    Stock_ID CHAR(36) NOT NULL,
    PRIMARY KEY (Enquiry_ID, Stock_ID)
);

DELIMITER //

-- Fills the temporary table CartStone with the distinct Stock_IDs of an XmlStr, in their order.
CREATE PROCEDURE CartReadStones(IN p_Xml TEXT)
BEGIN
    DECLARE i INT DEFAULT 1;
    DECLARE n INT DEFAULT IFNULL(ExtractValue(p_Xml, 'count(/NewDataSet/Table1)'), 0);
    DROP TEMPORARY TABLE IF EXISTS CartStone;
    CREATE TEMPORARY TABLE CartStone (Stock_ID CHAR(36) NOT NULL PRIMARY KEY, SrNo INT NOT NULL);
    WHILE i <= n DO
        INSERT IGNORE INTO CartStone VALUES (UPPER(TRIM(ExtractValue(p_Xml, CONCAT('/NewDataSet/Table1[', i, ']/Stock_ID')))), i);
        SET i = i + 1;
    END WHILE;
END //

-- 1 when CartStone holds stones and every one of them is in stock.
CREATE FUNCTION fn_CartStonesAvailable() RETURNS TINYINT
    READS SQL DATA
    RETURN EXISTS (SELECT 1 FROM CartStone) AND NOT EXISTS (SELECT 1 FROM CartStone t
        LEFT JOIN Stock s ON s.Stock_ID = t.Stock_ID AND s.StockStatus = 'AVAILABLE' WHERE s.Stock_ID IS NULL) //

-- The mail rows of the stones in CartStone for a party, with its address and name.
CREATE PROCEDURE CartStoneMailRows(IN p_Party_ID CHAR(36))
    SELECT ROW_NUMBER() OVER (ORDER BY t.SrNo) AS ENTRYSRNO, v.*,
           l.EmailID AS EMAILID, CONCAT_WS(' ', l.LedgerName, NULLIF(l.LedgerLastName, '')) AS PARTYNAME
    FROM CartStone t JOIN SearchStockRow v ON v.STOCK_ID = t.Stock_ID JOIN Ledger l ON l.Ledger_ID = p_Party_ID
    ORDER BY t.SrNo //

CREATE PROCEDURE MOB_TRNCartInsert(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL CartReadStones(XmlStr);
    IF NOT fn_CartStonesAvailable() THEN
        CALL ReturnMessage('Some of the selected stones are not in stock', '0'); LEAVE proc;
    END IF;
    INSERT IGNORE INTO Cart (Party_ID, Stock_ID) SELECT Party_ID, t.Stock_ID FROM CartStone t;
    CALL ReturnMessage('The stones were added to your cart', '1');
    CALL CartStoneMailRows(Party_ID);
END //

CREATE PROCEDURE MOB_TRNCartDelete(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL CartReadStones(XmlStr);
    DELETE c FROM Cart c JOIN CartStone t ON t.Stock_ID = c.Stock_ID WHERE c.Party_ID = Party_ID;
    IF ROW_COUNT() = 0 THEN
        CALL ReturnMessage('The stones are not in your cart', '0');
    ELSE
        CALL ReturnMessage('The stones were removed from your cart', '1');
    END IF;
END //

-- One page of the cart (PageSize 0 gives all), then the totals of the whole cart.
CREATE PROCEDURE MOB_TRNCartGetData(IN FromDate DATE, IN ToDate DATE, IN Party_ID CHAR(36), IN PageNo INT,
    IN PageSize INT, IN Token VARCHAR(64), IN Maincatagory VARCHAR(20))
proc: BEGIN
    DECLARE v_Size INT DEFAULT IF(PageSize > 0, PageSize, 1000000);
    DECLARE v_Skip INT DEFAULT 0;
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    SET v_Skip = (GREATEST(IFNULL(PageNo, 1), 1) - 1) * v_Size;
    DROP TEMPORARY TABLE IF EXISTS CartList;
    CREATE TEMPORARY TABLE CartList AS
        SELECT v.*, c.EntryDate AS ENTRYDATE FROM Cart c JOIN SearchStockRow v ON v.STOCK_ID = c.Stock_ID
        WHERE c.Party_ID = Party_ID AND DATE(c.EntryDate) BETWEEN FromDate AND ToDate
          AND (IFNULL(Maincatagory, '') IN ('', 'ALL') OR v.CATEGORY = Maincatagory);
    CALL ReturnMessage('', '1');
    SELECT ROW_NUMBER() OVER (ORDER BY l.ENTRYDATE DESC, l.PARTYSTOCKNO) AS ENTRYSRNO, l.* FROM CartList l
    ORDER BY l.ENTRYDATE DESC, l.PARTYSTOCKNO LIMIT v_Skip, v_Size;
    SELECT COUNT(*) AS TOTALRECORDS, IFNULL(SUM(l.CARAT), 0) AS TOTALCARAT, IFNULL(SUM(l.MEMOAMOUNT), 0) AS TOTALAMOUNT
    FROM CartList l;
END //

CREATE PROCEDURE MOB_TRNWishListInsert(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL CartReadStones(XmlStr);
    IF NOT fn_CartStonesAvailable() THEN
        CALL ReturnMessage('Some of the selected stones are not in stock', '0'); LEAVE proc;
    END IF;
    INSERT IGNORE INTO WishList (Party_ID, Stock_ID) SELECT Party_ID, t.Stock_ID FROM CartStone t;
    CALL ReturnMessage('The stones were added to your wish list', '1');
    CALL CartStoneMailRows(Party_ID);
END //

CREATE PROCEDURE MOB_TRNWishlistDelete(IN XmlStr TEXT, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL CartReadStones(XmlStr);
    DELETE w FROM WishList w JOIN CartStone t ON t.Stock_ID = w.Stock_ID WHERE w.Party_ID = Party_ID;
    IF ROW_COUNT() = 0 THEN
        CALL ReturnMessage('The stones are not in your wish list', '0');
    ELSE
        CALL ReturnMessage('The stones were removed from your wish list', '1');
    END IF;
END //

CREATE PROCEDURE MOB_TRNWishListGetData(IN FromDate DATE, IN ToDate DATE, IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL ReturnMessage('', '1');
    SELECT ROW_NUMBER() OVER (ORDER BY w.EntryDate DESC, v.PARTYSTOCKNO) AS ENTRYSRNO, v.*, w.EntryDate AS ENTRYDATE
    FROM WishList w JOIN SearchStockRow v ON v.STOCK_ID = w.Stock_ID
    WHERE w.Party_ID = Party_ID AND DATE(w.EntryDate) BETWEEN FromDate AND ToDate
    ORDER BY w.EntryDate DESC, v.PARTYSTOCKNO;
END //

-- The stones in CartStone become one order of the party (of matched pairs when p_IsMatchPair is 1)
-- and are SOLD; they leave the party's cart. Returns the message and the mail rows.
CREATE PROCEDURE CartConfirmOrder(IN Remark VARCHAR(500), IN Party_ID CHAR(36), IN Source VARCHAR(20), IN p_IsMatchPair TINYINT)
proc: BEGIN
    DECLARE v_Order_ID CHAR(36) DEFAULT UPPER(UUID());
    DECLARE v_Count, v_OrderNo INT;
    SELECT COUNT(*) INTO v_Count FROM CartStone;
    START TRANSACTION;
    UPDATE Stock s JOIN CartStone t ON t.Stock_ID = s.Stock_ID SET s.StockStatus = 'SOLD' WHERE s.StockStatus = 'AVAILABLE';
    IF v_Count = 0 OR ROW_COUNT() <> v_Count THEN
        ROLLBACK;
        CALL ReturnMessage('Some of the selected stones are not in stock', '0'); LEAVE proc;
    END IF;
    INSERT INTO SalesOrder (Order_ID, Company_ID, Party_ID, Remark, Source, IsMatchPair)
    SELECT v_Order_ID, l.Company_ID, l.Ledger_ID, IFNULL(Remark, ''), IFNULL(Source, ''), p_IsMatchPair
    FROM Ledger l WHERE l.Ledger_ID = Party_ID;
    INSERT INTO SalesOrderDetail (Order_ID, EntrySrNo, Stock_ID)
    SELECT v_Order_ID, ROW_NUMBER() OVER (ORDER BY t.SrNo), t.Stock_ID FROM CartStone t;
    DELETE c FROM Cart c JOIN CartStone t ON t.Stock_ID = c.Stock_ID WHERE c.Party_ID = Party_ID;
    COMMIT;
    SELECT o.OrderNo INTO v_OrderNo FROM SalesOrder o WHERE o.Order_ID = v_Order_ID;
    CALL ReturnMessage(CONCAT('Your order No. ', v_OrderNo, ' is confirmed'), '1');
    CALL CartStoneMailRows(Party_ID);
END //

CREATE PROCEDURE MOB_ConfirmOrder(IN XmlStr TEXT, IN Remark VARCHAR(500), IN Party_ID CHAR(36), IN Source VARCHAR(20),
    IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL CartReadStones(XmlStr);
    CALL CartConfirmOrder(Remark, Party_ID, Source, 0);
END //

-- Orders of the party (only its orders of matched pairs when p_PairsOnly is 1), 50 a page, newest
-- first, then the count and amount of all that match.
CREATE PROCEDURE PurchaseListPage(IN OrderNo VARCHAR(20), IN FromDate DATE, IN ToDate DATE, IN PageNo INT,
    IN Party_ID CHAR(36), IN p_PairsOnly TINYINT)
BEGIN
    DECLARE v_Skip INT DEFAULT (GREATEST(IFNULL(PageNo, 1), 1) - 1) * 50;
    DROP TEMPORARY TABLE IF EXISTS PurchaseList;
    CREATE TEMPORARY TABLE PurchaseList AS
        SELECT o.Order_ID AS ORDER_ID, o.OrderNo AS ORDERNO, o.OrderDate AS ORDERDATE, o.Remark AS REMARK,
               COUNT(*) AS TOTALPCS, SUM(v.CARAT) AS TOTALCARAT, SUM(v.MEMOAMOUNT) AS TOTALAMOUNT
        FROM SalesOrder o JOIN SalesOrderDetail d ON d.Order_ID = o.Order_ID JOIN SearchStockRow v ON v.STOCK_ID = d.Stock_ID
        WHERE o.Party_ID = Party_ID AND DATE(o.OrderDate) BETWEEN FromDate AND ToDate
          AND (IFNULL(OrderNo, '') = '' OR CAST(o.OrderNo AS CHAR) = TRIM(OrderNo)) AND (p_PairsOnly = 0 OR o.IsMatchPair = 1)
        GROUP BY o.Order_ID, o.OrderNo, o.OrderDate, o.Remark;
    CALL ReturnMessage('', '1');
    SELECT p.* FROM PurchaseList p ORDER BY p.ORDERNO DESC LIMIT v_Skip, 50;
    SELECT COUNT(*) AS TOTALRECORDS, IFNULL(SUM(p.TOTALAMOUNT), 0) AS TOTALAMOUNT FROM PurchaseList p;
END //

CREATE PROCEDURE MOB_GetMyPurchase(IN OrderNo VARCHAR(20), IN FromDate DATE, IN ToDate DATE, IN PageNo INT,
    IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL PurchaseListPage(OrderNo, FromDate, ToDate, PageNo, Party_ID, 0);
END //

CREATE PROCEDURE MOB_GetMyPurchaseDetail(IN Order_ID CHAR(36), IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    IF NOT EXISTS (SELECT 1 FROM SalesOrder o WHERE o.Order_ID = Order_ID AND o.Party_ID = Party_ID) THEN
        CALL ReturnMessage('The order was not found', '0'); LEAVE proc;
    END IF;
    CALL ReturnMessage('', '1');
    SELECT d.EntrySrNo AS ENTRYSRNO, o.OrderNo AS ORDERNO, o.OrderDate AS ORDERDATE, v.*
    FROM SalesOrder o JOIN SalesOrderDetail d ON d.Order_ID = o.Order_ID JOIN SearchStockRow v ON v.STOCK_ID = d.Stock_ID
    WHERE o.Order_ID = Order_ID ORDER BY d.EntrySrNo;
END //

-- The party's purchased stones grouped by XAxis (SHAPE, COLOR, CLARITY, CUT, POLISH, SYMMETRY,
-- FLUORESCENCE, LAB, LOCATION or MONTH) with YAxis (PCS, CARAT or AMOUNT) summed: XVALUE, YVALUE.
CREATE PROCEDURE MOB_GetMyPurchaseChart(IN XAxis VARCHAR(20), IN YAxis VARCHAR(20), IN FromDate DATE, IN ToDate DATE,
    IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    IF XAxis NOT IN ('SHAPE', 'COLOR', 'CLARITY', 'CUT', 'POLISH', 'SYMMETRY', 'FLUORESCENCE', 'LAB', 'LOCATION', 'MONTH')
       OR YAxis NOT IN ('PCS', 'CARAT', 'AMOUNT') OR XAxis IS NULL OR YAxis IS NULL THEN
        CALL ReturnMessage('Unknown chart axis', '0'); LEAVE proc;
    END IF;
    CALL ReturnMessage('', '1');
    SELECT c.XVALUE, CASE YAxis WHEN 'PCS' THEN COUNT(*) WHEN 'CARAT' THEN SUM(c.Carat) ELSE SUM(c.Amount) END AS YVALUE
    FROM (SELECT CASE XAxis WHEN 'SHAPE' THEN s.Shape WHEN 'COLOR' THEN s.Color WHEN 'CLARITY' THEN s.Clarity
                     WHEN 'CUT' THEN s.Cut WHEN 'POLISH' THEN s.Polish WHEN 'SYMMETRY' THEN s.Symmetry
                     WHEN 'FLUORESCENCE' THEN s.Fluorescence WHEN 'LAB' THEN s.Lab WHEN 'LOCATION' THEN s.Location
                     ELSE DATE_FORMAT(o.OrderDate, '%Y-%m') END AS XVALUE, s.Carat, s.Amount
          FROM SalesOrder o JOIN SalesOrderDetail d ON d.Order_ID = o.Order_ID JOIN Stock s ON s.Stock_ID = d.Stock_ID
          WHERE o.Party_ID = Party_ID AND DATE(o.OrderDate) BETWEEN FromDate AND ToDate) c
    LEFT JOIN Parameter p ON p.ParaType = XAxis AND p.ParaName = c.XVALUE
    GROUP BY c.XVALUE ORDER BY MIN(p.SequenceNo), c.XVALUE;
END //

-- Saves the enquiry of the party for stones of the stock; its rows feed GetEmailBody_Enquiry,
-- sent to the enquiry's EmailID (the party's when empty).
CREATE PROCEDURE MOB_TRNEnquiryInsert(IN XmlStr TEXT, IN StockType VARCHAR(30), IN EmailID VARCHAR(100),
    IN PartyName VARCHAR(200), IN LedgerName VARCHAR(100), IN LedgerLastName VARCHAR(100), IN CompanyName VARCHAR(100),
    IN Country_ID INT, IN City VARCHAR(100), IN MobileNo VARCHAR(30), IN Comment VARCHAR(1000),
    IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_Enquiry_ID CHAR(36) DEFAULT UPPER(UUID());
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    CALL CartReadStones(XmlStr);
    DELETE t FROM CartStone t WHERE NOT EXISTS (SELECT 1 FROM Stock s WHERE s.Stock_ID = t.Stock_ID);
    IF NOT EXISTS (SELECT 1 FROM CartStone) THEN
        CALL ReturnMessage('Select the stones of your enquiry', '0'); LEAVE proc;
    END IF;
    INSERT INTO Enquiry (Enquiry_ID, Party_ID, StockType, EmailID, PartyName, LedgerName, LedgerLastName, CompanyName,
        Country_ID, City, MobileNo, Comment)
    SELECT v_Enquiry_ID, l.Ledger_ID, IFNULL(StockType, ''), IFNULL(NULLIF(EmailID, ''), l.EmailID),
        IFNULL(NULLIF(PartyName, ''), CONCAT_WS(' ', l.LedgerName, NULLIF(l.LedgerLastName, ''))), IFNULL(LedgerName, ''),
        IFNULL(LedgerLastName, ''), IFNULL(CompanyName, ''), Country_ID, IFNULL(City, ''), IFNULL(MobileNo, ''),
        IFNULL(Comment, '')
    FROM Ledger l WHERE l.Ledger_ID = Party_ID;
    INSERT INTO EnquiryDetail (Enquiry_ID, Stock_ID) SELECT v_Enquiry_ID, t.Stock_ID FROM CartStone t;
    CALL ReturnMessage('Your enquiry is saved', '1');
    SELECT e.EnquiryNo AS ENQUIRYNO, e.EmailID AS EMAILID, e.PartyName AS PARTYNAME,
           ROW_NUMBER() OVER (ORDER BY t.SrNo) AS ENTRYSRNO, v.*
    FROM Enquiry e JOIN CartStone t JOIN SearchStockRow v ON v.STOCK_ID = t.Stock_ID
    WHERE e.Enquiry_ID = v_Enquiry_ID ORDER BY t.SrNo;
END //

DELIMITER ;

-- Lists and small look-ups: countries (with their phone codes), states, cities, the company's
-- sellers, the seller drop-down, stock albums (named groups of stones) and the appointments a
-- party books to view a stone.

CREATE TABLE Country (
    Country_ID INT NOT NULL PRIMARY KEY,
    CountryName VARCHAR(100) NOT NULL,
    PhoneCode VARCHAR(10) NOT NULL
);

CREATE TABLE State (
    State_ID INT NOT NULL PRIMARY KEY,
    Country_ID INT NOT NULL,
    StateName VARCHAR(100) NOT NULL
);

CREATE TABLE City (
    City_ID INT NOT NULL PRIMARY KEY,
    State_ID INT NOT NULL,
    CityName VARCHAR(100) NOT NULL
);

CREATE TABLE Album (
    Album_ID CHAR(36) NOT NULL PRIMARY KEY,
    Company_ID CHAR(36) NOT NULL,
    AlbumName VARCHAR(100) NOT NULL
);

CREATE TABLE AlbumStock (
    Album_ID CHAR(36) NOT NULL,
    Stock_ID CHAR(36) NOT NULL,
    SequenceNo INT NOT NULL,
    PRIMARY KEY (Album_ID, Stock_ID)
);

CREATE TABLE Appointment (
    Appointment_ID CHAR(36) NOT NULL PRIMARY KEY,
    Party_ID CHAR(36) NOT NULL,
    Stock_ID CHAR(36) NOT NULL,
    Cabin_ID VARCHAR(50) NOT NULL DEFAULT '',
    AppointmentDate DATE NOT NULL,
    Remark VARCHAR(500) NOT NULL DEFAULT '',
    IPAdress VARCHAR(50) NOT NULL DEFAULT '',
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

INSERT INTO Country (Country_ID, CountryName, PhoneCode) VALUES
    (1, 'United States', '+1'), (2, 'India', '+91'), (3, 'Belgium', '+32'), (4, 'United Kingdom', '+44'), (5, 'Hong Kong', '+852');

INSERT INTO State (State_ID, Country_ID, StateName) VALUES
    (1, 1, 'New York'), (2, 1, 'California'), (3, 1, 'Texas'), (4, 2, 'Maharashtra'), (5, 2, 'Gujarat'),
    (6, 3, 'Antwerp'), (7, 4, 'England'), (8, 5, 'Hong Kong Island');

INSERT INTO City (City_ID, State_ID, CityName) VALUES
    (1, 1, 'New York City'), (2, 1, 'Buffalo'), (3, 2, 'Los Angeles'), (4, 2, 'San Francisco'), (5, 3, 'Houston'),
    (6, 4, 'Mumbai'), (7, 4, 'Pune'), (8, 5, 'Surat'), (9, 5, 'Ahmedabad'), (10, 6, 'Antwerp'), (11, 7, 'London'), (12, 8, 'Central');

INSERT INTO Seller (Seller_ID, Company_ID, SellerName, EmailID, MobileNo, WhatsAppNo, SkypeID, WeChatID, QQID) VALUES
    ('5E11E700-0000-4000-8000-000000000002', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'Nina Novak', 'nina.novak@store.example', '+1-555-555-0130', '+1-555-555-0131', 'nina.novak', 'ninanovak', '1000002');

INSERT INTO Album (Album_ID, Company_ID, AlbumName) VALUES
    ('A1B00000-0000-4000-8000-000000000001', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'Round brilliants'),
    ('A1B00000-0000-4000-8000-000000000002', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'Matched pairs');

INSERT INTO AlbumStock (Album_ID, Stock_ID, SequenceNo) VALUES
    ('A1B00000-0000-4000-8000-000000000001', '570C0000-0000-4000-8000-000000000001', 1),
    ('A1B00000-0000-4000-8000-000000000001', '570C0000-0000-4000-8000-000000000002', 2),
    ('A1B00000-0000-4000-8000-000000000001', '570C0000-0000-4000-8000-000000000003', 3),
    ('A1B00000-0000-4000-8000-000000000002', '570C0000-0000-4000-8000-000000000009', 1),
    ('A1B00000-0000-4000-8000-000000000002', '570C0000-0000-4000-8000-000000000010', 2),
    ('A1B00000-0000-4000-8000-000000000002', '570C0000-0000-4000-8000-000000000011', 3),
    ('A1B00000-0000-4000-8000-000000000002', '570C0000-0000-4000-8000-000000000012', 4);

DELIMITER //

CREATE PROCEDURE MOB_GetCountry()
BEGIN
    CALL ReturnMessage('', '1');
    SELECT c.Country_ID AS COUNTRY_ID, c.CountryName AS COUNTRYNAME FROM Country c ORDER BY c.CountryName;
END //

CREATE PROCEDURE MOB_GetState(IN COUNTRY_ID INT)
BEGIN
    CALL ReturnMessage('', '1');
    SELECT s.State_ID AS STATE_ID, s.StateName AS STATENAME FROM State s WHERE s.Country_ID = COUNTRY_ID ORDER BY s.StateName;
END //

CREATE PROCEDURE MOB_GetCity(IN STATE_ID INT)
BEGIN
    CALL ReturnMessage('', '1');
    SELECT c.City_ID AS CITY_ID, c.CityName AS CITYNAME FROM City c WHERE c.State_ID = STATE_ID ORDER BY c.CityName;
END //

CREATE PROCEDURE MOB_GetPhoneCode()
BEGIN
    CALL ReturnMessage('', '1');
    SELECT c.Country_ID AS COUNTRY_ID, c.CountryName AS COUNTRYNAME, c.PhoneCode AS PHONECODE FROM Country c ORDER BY c.CountryName;
END //

CREATE PROCEDURE MOB_SellerList(IN Company_ID CHAR(36))
BEGIN
    CALL ReturnMessage('', '1');
    SELECT s.Seller_ID AS SELLER_ID, s.SellerName AS SELLERNAME, s.EmailID AS SELLEREMAILID, s.MobileNo AS SELLERMOBILE,
           s.WhatsAppNo AS SELLERWHATSAPP, s.SkypeID AS SELLERSKYPE, s.WeChatID AS SELLERWECHAT, s.QQID AS SELLERQQ
    FROM Seller s WHERE s.Company_ID = Company_ID ORDER BY s.SellerName;
END //

-- The drop-down that picks a ledger of a type by name. The only type this web service offers
-- without a login is SELLER (the seller a new client chooses); MappingId has no id to match
-- here (every ledger id is a Guid), so the procedure leaves it out.
CREATE PROCEDURE MOB_MappingDropDown(IN LedgerType VARCHAR(20), IN FilterText VARCHAR(100), IN Company_ID CHAR(36))
BEGIN
    IF IFNULL(LedgerType, '') <> 'SELLER' THEN
        CALL ReturnMessage('Unknown ledger type', '0');
    ELSE
        CALL ReturnMessage('', '1');
        SELECT s.Seller_ID AS LEDGER_ID, s.SellerName AS LEDGERNAME FROM Seller s
        WHERE s.Company_ID = Company_ID AND s.SellerName LIKE CONCAT('%', IFNULL(FilterText, ''), '%')
        ORDER BY s.SellerName;
    END IF;
END //

-- An album: its row, then its stones in album order.
CREATE PROCEDURE MOB_StockAlbumGetData(IN ALBUM_ID VARCHAR(36))
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Album a WHERE a.Album_ID = ALBUM_ID) THEN
        CALL ReturnMessage('Album not found', '0');
    ELSE
        CALL ReturnMessage('', '1');
        SELECT a.Album_ID AS ALBUM_ID, a.AlbumName AS ALBUMNAME FROM Album a WHERE a.Album_ID = ALBUM_ID;
        SELECT s.Stock_ID AS STOCK_ID, s.StoneNo AS STONENO, s.Shape AS SHAPENAME, s.Carat AS CARAT, s.Color AS COLORNAME,
               s.Clarity AS CLARITYNAME, s.Cut AS CUTNAME, s.Polish AS POLNAME, s.Symmetry AS SYMNAME, s.Fluorescence AS FLNAME,
               s.Lab AS LABNAME, s.LabReportNo AS LABREPORTNO, s.Measurement AS MEASUREMENT, s.StockStatus AS STOCKSTATUS,
               s.ImageUrl AS IMAGEURL, s.VideoUrl AS VIDEOURL, s.CertUrl AS CERTURL
        FROM AlbumStock x JOIN Stock s ON s.Stock_ID = x.Stock_ID
        WHERE x.Album_ID = ALBUM_ID ORDER BY x.SequenceNo;
    END IF;
END //

-- Books the party a viewing of one stone on a date, in a viewing cabin (Cabin_ID, as the
-- caller names it), and answers the stored appointment.
CREATE PROCEDURE MOB_Appointment(IN Party_ID CHAR(36), IN Stock_ID VARCHAR(36), IN Cabin_ID VARCHAR(50), IN Token VARCHAR(64),
    IN AppointmentDate DATE, IN Remark VARCHAR(500), IN IPAdress VARCHAR(50))
proc: BEGIN
    DECLARE v_Stock_ID CHAR(36);
    DECLARE v_Appointment_ID CHAR(36) DEFAULT UPPER(UUID());
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    SELECT s.Stock_ID INTO v_Stock_ID FROM Stock s WHERE s.Stock_ID = Stock_ID;
    IF v_Stock_ID IS NULL THEN
        CALL ReturnMessage('Stone not found', '0');
        LEAVE proc;
    END IF;
    INSERT INTO Appointment (Appointment_ID, Party_ID, Stock_ID, Cabin_ID, AppointmentDate, Remark, IPAdress)
    VALUES (v_Appointment_ID, Party_ID, v_Stock_ID, IFNULL(Cabin_ID, ''), AppointmentDate, IFNULL(Remark, ''), IFNULL(IPAdress, ''));
    CALL ReturnMessage('Your appointment is booked', '1');
    SELECT p.Appointment_ID AS APPOINTMENT_ID, p.Stock_ID AS STOCK_ID, s.StoneNo AS STONENO, p.Cabin_ID AS CABIN_ID,
           p.AppointmentDate AS APPOINTMENTDATE, p.Remark AS REMARK
    FROM Appointment p JOIN Stock s ON s.Stock_ID = p.Stock_ID WHERE p.Appointment_ID = v_Appointment_ID;
END //

DELIMITER ;

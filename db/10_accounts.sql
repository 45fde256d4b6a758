-- Accounts: registration and e-mail verification, forgotten password and user name, password and
-- profile changes, KYC, party documents, the required registration fields, the party's seller and
-- contact-us messages.
-- Columns are always written with their table's alias, as parameters share their names.

-- The registration fields an app must fill, per source and version (1 required, 0 optional).
-- Without a row, BusLib answers its default row and MOB_LedgerInsert checks the same defaults.
CREATE TABLE RequiredField (
    Source VARCHAR(20) NOT NULL,
    Version VARCHAR(20) NOT NULL,
    YourName INT NOT NULL, UserName INT NOT NULL, Password INT NOT NULL, CompanyName INT NOT NULL,
    EmailID INT NOT NULL, MobileNo INT NOT NULL, LandlineNo INT NOT NULL, Address1 INT NOT NULL,
    Address2 INT NOT NULL, Address3 INT NOT NULL, Country INT NOT NULL, State INT NOT NULL,
    City INT NOT NULL, ZipCode INT NOT NULL,
    PRIMARY KEY (Source, Version)
);

INSERT INTO RequiredField
SELECT a.AppSource, a.AppVersion, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 1, 0, 1, 0 FROM AppVersion a;

CREATE TABLE LedgerKYC (
    Ledger_ID CHAR(36) NOT NULL PRIMARY KEY,
    TaxNumber VARCHAR(50) NOT NULL,
    IPAddress VARCHAR(50) NOT NULL DEFAULT '',
    Source VARCHAR(20) NOT NULL DEFAULT '',
    EntryDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- The party's current file of each document type; the file itself lies in
-- PartyDocuments/<LedgerCode>/ under the site folder.
CREATE TABLE PartyDocument (
    Party_ID CHAR(36) NOT NULL,
    DocTypeName VARCHAR(50) NOT NULL,
    AttachmentFileName VARCHAR(100) NOT NULL,
    UploadDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (Party_ID, DocTypeName)
);

CREATE TABLE ContactUS (
    ContactUS_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FirstName VARCHAR(100) NOT NULL DEFAULT '',
    LastName VARCHAR(100) NOT NULL DEFAULT '',
    EmailID VARCHAR(100) NOT NULL,
    PhoneNo VARCHAR(30) NOT NULL DEFAULT '',
    Subject VARCHAR(200) NOT NULL DEFAULT '',
    Message TEXT NOT NULL,
    Source VARCHAR(20) NOT NULL DEFAULT '',
    EntryDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER //

-- A new, unverified client with the next LedgerCode; the second table feeds the verification mail
-- (VERIFYURL is ClientVerifyEmailID on this site) and the mail to the chosen seller.
CREATE PROCEDURE MOB_LedgerInsert(IN LedgerName VARCHAR(100), IN LedgerLastName VARCHAR(100), IN CompanyName VARCHAR(100),
    IN EmailID VARCHAR(100), IN MobileNo VARCHAR(30), IN LandlineNo VARCHAR(30), IN Username VARCHAR(50),
    IN Password VARCHAR(100), IN Address1 VARCHAR(200), IN Address2 VARCHAR(200), IN Address3 VARCHAR(200),
    IN Country_ID VARCHAR(10), IN State VARCHAR(100), IN City VARCHAR(100), IN ZipCode VARCHAR(20),
    IN SellerID VARCHAR(36), IN Source VARCHAR(20), IN Version VARCHAR(20), IN Company_ID CHAR(36))
proc: BEGIN
    DECLARE v_Missing TINYINT;
    DECLARE v_ID CHAR(36) DEFAULT UPPER(UUID());
    SELECT IFNULL(Username, '') = '' OR IFNULL(Password, '') = '' OR IFNULL(EmailID, '') = ''
        OR (IFNULL(r.YourName, 1) AND IFNULL(LedgerName, '') = '') OR (IFNULL(r.CompanyName, 1) AND IFNULL(CompanyName, '') = '')
        OR (IFNULL(r.MobileNo, 1) AND IFNULL(MobileNo, '') = '') OR (r.LandlineNo AND IFNULL(LandlineNo, '') = '')
        OR (r.Address1 AND IFNULL(Address1, '') = '') OR (r.Address2 AND IFNULL(Address2, '') = '')
        OR (r.Address3 AND IFNULL(Address3, '') = '') OR (r.Country AND IFNULL(Country_ID, '') = '')
        OR (r.State AND IFNULL(State, '') = '') OR (r.City AND IFNULL(City, '') = '') OR (r.ZipCode AND IFNULL(ZipCode, '') = '')
    INTO v_Missing
    FROM (SELECT 1) d LEFT JOIN RequiredField r ON r.Source = Source AND r.Version = Version;
    IF v_Missing THEN
        CALL ReturnMessage('Please fill in all required fields', '0'); LEAVE proc;
    END IF;
    IF EXISTS (SELECT 1 FROM Ledger l WHERE l.Company_ID = Company_ID AND l.UserName = Username) THEN
        CALL ReturnMessage('This user name is already taken', '0'); LEAVE proc;
    END IF;
    IF EXISTS (SELECT 1 FROM Ledger l WHERE l.Company_ID = Company_ID AND l.EmailID = EmailID) THEN
        CALL ReturnMessage('This e-mail ID is already registered', '0'); LEAVE proc;
    END IF;
    IF IFNULL(SellerID, '') <> '' AND NOT EXISTS (SELECT 1 FROM Seller s WHERE s.Seller_ID = SellerID AND s.Company_ID = Company_ID) THEN
        CALL ReturnMessage('Please select a valid seller', '0'); LEAVE proc;
    END IF;
    INSERT INTO Ledger (Ledger_ID, Company_ID, LedgerCode, LedgerName, LedgerLastName, CompanyName, EmailID, MobileNo,
        LandlineNo, UserName, Password, Address1, Address2, Address3, Country_ID, State, City, ZipCode, Seller_ID, LoginSource)
    SELECT v_ID, Company_ID, CONCAT('C', LPAD(IFNULL(MAX(CAST(SUBSTRING(l.LedgerCode, 2) AS UNSIGNED)), 0) + 1, 4, '0')),
        IFNULL(LedgerName, ''), IFNULL(LedgerLastName, ''), IFNULL(CompanyName, ''), EmailID, IFNULL(MobileNo, ''),
        IFNULL(LandlineNo, ''), Username, Password, IFNULL(Address1, ''), IFNULL(Address2, ''), IFNULL(Address3, ''),
        IFNULL(Country_ID, ''), IFNULL(State, ''), IFNULL(City, ''), IFNULL(ZipCode, ''), UPPER(NULLIF(SellerID, '')), IFNULL(Source, '')
    FROM Ledger l WHERE l.Company_ID = Company_ID AND l.LedgerCode REGEXP '^C[0-9]+$';
    CALL ReturnMessage('Your registration is done, please verify your e-mail ID with the link we mailed you', '1');
    SELECT l.Ledger_ID AS LEDGER_ID, l.LedgerName AS LEDGERNAME, l.EmailID AS EMAILID,
           CONCAT(fn_Setting('SITEURL'), 'WebService.asmx/ClientVerifyEmailID?Party_ID=', l.Ledger_ID) AS VERIFYURL,
           IFNULL(s.SellerName, '') AS SELLERNAME, IFNULL(s.EmailID, '') AS SELLEREMAILID, IFNULL(s.MobileNo, '') AS SELLERMOBILE,
           IFNULL(s.WhatsAppNo, '') AS SELLERWHATSAPP, IFNULL(s.SkypeID, '') AS SELLERSKYPE,
           IFNULL(s.WeChatID, '') AS SELLERWECHAT, IFNULL(s.QQID, '') AS SELLERQQ
    FROM Ledger l LEFT JOIN Seller s ON s.Seller_ID = l.Seller_ID WHERE l.Ledger_ID = v_ID;
END //

CREATE PROCEDURE MOB_LedgerVerifyEmailID(IN Party_ID CHAR(36))
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Ledger l WHERE l.Ledger_ID = Party_ID) THEN
        CALL ReturnMessage('This verification link is not valid', '0');
    ELSE
        UPDATE Ledger l SET l.IsEmailVerified = 1 WHERE l.Ledger_ID = Party_ID;
        CALL ReturnMessage('Your e-mail ID is verified, you can log in now', '1');
    END IF;
END //

-- Sets a new password of letters and digits; BusLib mails it and drops the row from the reply.
CREATE PROCEDURE MOB_ForgotPassword(IN EmailID VARCHAR(100), IN Company_ID CHAR(36))
BEGIN
    DECLARE v_ID CHAR(36);
    SELECT l.Ledger_ID INTO v_ID FROM Ledger l WHERE l.Company_ID = Company_ID AND l.EmailID = EmailID;
    IF v_ID IS NULL THEN
        CALL ReturnMessage('No account is registered with this e-mail ID', '0');
    ELSE
        UPDATE Ledger l SET l.Password = CONCAT('P', LEFT(SHA2(CONCAT(UUID(), RAND()), 256), 9)) WHERE l.Ledger_ID = v_ID;
        CALL ReturnMessage('Your new password has been mailed to you', '1');
        SELECT l.LedgerName AS LEDGERNAME, l.LedgerLastName AS LEDGERLASTNAME, l.EmailID AS EMAILID,
               l.Password AS PASSWORD, l.Ledger_ID AS LEDGER_ID
        FROM Ledger l WHERE l.Ledger_ID = v_ID;
    END IF;
END //

CREATE PROCEDURE MOB_ForgotUserName(IN EmailID VARCHAR(100), IN Company_ID CHAR(36))
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Ledger l WHERE l.Company_ID = Company_ID AND l.EmailID = EmailID) THEN
        CALL ReturnMessage('No account is registered with this e-mail ID', '0');
    ELSE
        CALL ReturnMessage('Your user name has been mailed to you', '1');
        SELECT l.LedgerName AS LEDGERNAME, l.LedgerLastName AS LEDGERLASTNAME, l.EmailID AS EMAILID,
               l.UserName AS USERNAME, l.Ledger_ID AS LEDGER_ID
        FROM Ledger l WHERE l.Company_ID = Company_ID AND l.EmailID = EmailID;
    END IF;
END //

CREATE PROCEDURE MOB_ChangePassword(IN Party_ID CHAR(36), IN OldPassword VARCHAR(100), IN NewPassword VARCHAR(100), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    IF IFNULL(NewPassword, '') = '' THEN
        CALL ReturnMessage('Please enter a new password', '0');
    ELSEIF NOT EXISTS (SELECT 1 FROM Ledger l WHERE l.Ledger_ID = Party_ID AND BINARY l.Password = BINARY OldPassword) THEN
        CALL ReturnMessage('Your old password is not correct', '0');
    ELSE
        UPDATE Ledger l SET l.Password = NewPassword WHERE l.Ledger_ID = Party_ID;
        CALL ReturnMessage('Your password is changed', '1');
    END IF;
END //

-- An empty Username keeps the current one.
CREATE PROCEDURE MOB_ChangeProfile(IN Party_ID CHAR(36), IN LedgerName VARCHAR(100), IN LedgerLastName VARCHAR(100),
    IN CompanyName VARCHAR(100), IN EmailID VARCHAR(100), IN MobileNo VARCHAR(30), IN LandlineNo VARCHAR(30),
    IN Username VARCHAR(50), IN Address1 VARCHAR(200), IN Address2 VARCHAR(200), IN Address3 VARCHAR(200),
    IN Country_ID VARCHAR(10), IN State VARCHAR(100), IN City VARCHAR(100), IN ZipCode VARCHAR(20), IN Token VARCHAR(64))
proc: BEGIN
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    IF IFNULL(LedgerName, '') = '' OR IFNULL(EmailID, '') = '' THEN
        CALL ReturnMessage('Please fill in your name and e-mail ID', '0');
    ELSEIF EXISTS (SELECT 1 FROM Ledger l JOIN Ledger o ON o.Company_ID = l.Company_ID AND o.Ledger_ID <> l.Ledger_ID
                   WHERE l.Ledger_ID = Party_ID AND o.EmailID = EmailID) THEN
        CALL ReturnMessage('This e-mail ID is already registered', '0');
    ELSEIF EXISTS (SELECT 1 FROM Ledger l JOIN Ledger o ON o.Company_ID = l.Company_ID AND o.Ledger_ID <> l.Ledger_ID
                   WHERE l.Ledger_ID = Party_ID AND o.UserName = Username) THEN
        CALL ReturnMessage('This user name is already taken', '0');
    ELSE
        UPDATE Ledger l SET l.LedgerName = LedgerName, l.LedgerLastName = IFNULL(LedgerLastName, ''),
            l.CompanyName = IFNULL(CompanyName, ''), l.EmailID = EmailID, l.MobileNo = IFNULL(MobileNo, ''),
            l.LandlineNo = IFNULL(LandlineNo, ''), l.UserName = IFNULL(NULLIF(Username, ''), l.UserName),
            l.Address1 = IFNULL(Address1, ''), l.Address2 = IFNULL(Address2, ''), l.Address3 = IFNULL(Address3, ''),
            l.Country_ID = IFNULL(Country_ID, ''), l.State = IFNULL(State, ''), l.City = IFNULL(City, ''), l.ZipCode = IFNULL(ZipCode, '')
        WHERE l.Ledger_ID = Party_ID;
        CALL ReturnMessage('Your profile is saved', '1');
    END IF;
END //

-- BusLib sends no token here, only the party's id as Ledger_ID.
CREATE PROCEDURE MOB_InsertKYC(IN Ledger_ID CHAR(36), IN TaxNumber VARCHAR(50), IN IPAddress VARCHAR(50), IN Source VARCHAR(20))
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Ledger l WHERE l.Ledger_ID = Ledger_ID) THEN
        CALL ReturnMessage('Unknown client', '0');
    ELSEIF IFNULL(TaxNumber, '') = '' THEN
        CALL ReturnMessage('Please enter your tax number', '0');
    ELSE
        REPLACE INTO LedgerKYC (Ledger_ID, TaxNumber, IPAddress, Source)
        VALUES (Ledger_ID, TaxNumber, IFNULL(IPAddress, ''), IFNULL(Source, ''));
        CALL ReturnMessage('Your KYC details are saved', '1');
    END IF;
END //

-- Records the party's document of a type under a new file name; BusLib writes the decoded
-- Attachment to PartyDocumentUploadPath/LedgerCode/AttachmentFileName and deletes the old file.
CREATE PROCEDURE MOB_UploadPartyDocument(IN Attachment LONGTEXT, IN DocTypeName VARCHAR(50), IN Extention VARCHAR(20),
    IN Party_ID CHAR(36), IN Token VARCHAR(64))
proc: BEGIN
    DECLARE v_Old VARCHAR(100);
    DECLARE v_New VARCHAR(100) DEFAULT CONCAT(UPPER(UUID()), LOWER(Extention));
    IF NOT fn_ValidToken(Party_ID, Token) THEN CALL ReturnInvalidToken(); LEAVE proc; END IF;
    IF IFNULL(Attachment, '') = '' OR IFNULL(DocTypeName, '') = '' THEN
        CALL ReturnMessage('Please choose a document type and a file', '0'); LEAVE proc;
    END IF;
    IF IFNULL(Extention, '') NOT REGEXP '^\\.[A-Za-z0-9]{1,10}$' THEN
        CALL ReturnMessage('This file type is not allowed', '0'); LEAVE proc;
    END IF;
    SELECT d.AttachmentFileName INTO v_Old FROM PartyDocument d WHERE d.Party_ID = Party_ID AND d.DocTypeName = DocTypeName;
    REPLACE INTO PartyDocument (Party_ID, DocTypeName, AttachmentFileName) VALUES (Party_ID, DocTypeName, v_New);
    CALL ReturnMessage('Your document is uploaded', '1');
    SELECT v_New AS AttachmentFileName, l.LedgerCode AS LedgerCode, IFNULL(v_Old, '') AS OldAttachementFileName,
           CONCAT(fn_Setting('SITEFOLDER'), '/PartyDocuments') AS PartyDocumentUploadPath
    FROM Ledger l WHERE l.Ledger_ID = Party_ID;
END //

CREATE PROCEDURE MOB_Get_RequiredField(IN SOURCE VARCHAR(20), IN VERSION VARCHAR(20))
BEGIN
    CALL ReturnMessage('', '1');
    SELECT r.Source AS SOURCE, r.Version AS VERSION, r.YourName AS YOURNAME, r.UserName AS USERNAME,
           r.Password AS PASSWORD, r.CompanyName AS COMPANYNAME, r.EmailID AS EMAILID, r.MobileNo AS MOBILENO,
           r.LandlineNo AS LANDLINENO, r.Address1 AS ADDRESS1, r.Address2 AS ADDRESS2, r.Address3 AS ADDRESS3,
           r.Country AS COUNTRY, r.State AS STATE, r.City AS CITY, r.ZipCode AS ZIPCODE
    FROM RequiredField r WHERE r.Source = SOURCE AND r.Version = VERSION;
END //

-- The party's seller, read by the mails (as a blind copy) and by GetSellerInfo.
CREATE PROCEDURE Mob_GetPartySellerDetail(IN Party_ID VARCHAR(36))
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Ledger l JOIN Seller s ON s.Seller_ID = l.Seller_ID WHERE l.Ledger_ID = Party_ID) THEN
        CALL ReturnMessage('No seller found', '0');
    ELSE
        CALL ReturnMessage('', '1');
        SELECT s.EmailID AS EmailID FROM Ledger l JOIN Seller s ON s.Seller_ID = l.Seller_ID WHERE l.Ledger_ID = Party_ID;
    END IF;
END //

-- BusLib mails the sender after this, when one table comes back.
CREATE PROCEDURE MOB_ContactUSInsert(IN FirstName VARCHAR(100), IN LastName VARCHAR(100), IN EmailID VARCHAR(100),
    IN PhoneNo VARCHAR(30), IN Subject VARCHAR(200), IN Message TEXT, IN Source VARCHAR(20))
BEGIN
    IF IFNULL(EmailID, '') = '' THEN
        CALL ReturnMessage('Please enter your e-mail ID', '0');
    ELSE
        INSERT INTO ContactUS (FirstName, LastName, EmailID, PhoneNo, Subject, Message, Source)
        VALUES (IFNULL(FirstName, ''), IFNULL(LastName, ''), EmailID, IFNULL(PhoneNo, ''), IFNULL(Subject, ''),
                IFNULL(Message, ''), IFNULL(Source, ''));
        CALL ReturnMessage('Thank you, we received your message', '1');
    END IF;
END //

DELIMITER ;

-- The core of the database: company, settings, e-mail settings, sellers, clients and their
-- tokens, with MOB_CheckVersion, MOB_LedgerLogin and MOB_EmailSettingGetData.
-- services.sh sets @SiteFolder, @SiteUrl and @SmtpPort for this machine before loading db/.
-- Procedure parameters carry the names the C# sends, so columns that could share a name are
-- always written with their table's alias.

CREATE TABLE Company (
    Company_ID CHAR(36) NOT NULL PRIMARY KEY,
    CompanyName VARCHAR(100) NOT NULL
);

CREATE TABLE Setting (
    SettingKey VARCHAR(50) NOT NULL PRIMARY KEY,
    SettingValue VARCHAR(500) NOT NULL
);

CREATE TABLE AppVersion (
    Company_ID CHAR(36) NOT NULL,
    AppSource VARCHAR(20) NOT NULL,
    AppVersion VARCHAR(20) NOT NULL,
    PRIMARY KEY (Company_ID, AppSource)
);

CREATE TABLE EmailSetting (
    EmailType VARCHAR(30) NOT NULL PRIMARY KEY,
    TOEMAIL VARCHAR(500) NOT NULL DEFAULT '',
    CCEMAIL VARCHAR(500) NOT NULL DEFAULT '',
    BCCEMAIL VARCHAR(500) NOT NULL DEFAULT '',
    SUBJECT VARCHAR(200) NOT NULL,
    SMTPHOST VARCHAR(100) NOT NULL,
    SMTPPORT INT NOT NULL,
    SMTPENABLESSL TINYINT NOT NULL DEFAULT 0,
    SMTPEMAILUSERNAME VARCHAR(100) NOT NULL,
    SMTPEMAILPASSWORD VARCHAR(100) NOT NULL DEFAULT '',
    SMTPDISPLAYNAME VARCHAR(100) NOT NULL
);

CREATE TABLE Seller (
    Seller_ID CHAR(36) NOT NULL PRIMARY KEY,
    Company_ID CHAR(36) NOT NULL,
    SellerName VARCHAR(100) NOT NULL,
    EmailID VARCHAR(100) NOT NULL DEFAULT '',
    MobileNo VARCHAR(30) NOT NULL DEFAULT '',
    WhatsAppNo VARCHAR(30) NOT NULL DEFAULT '',
    SkypeID VARCHAR(50) NOT NULL DEFAULT '',
    WeChatID VARCHAR(50) NOT NULL DEFAULT '',
    QQID VARCHAR(50) NOT NULL DEFAULT ''
);

CREATE TABLE Ledger (
    Ledger_ID CHAR(36) NOT NULL PRIMARY KEY,
    Company_ID CHAR(36) NOT NULL,
    LedgerCode VARCHAR(20) NOT NULL,
    LedgerName VARCHAR(100) NOT NULL,
    LedgerLastName VARCHAR(100) NOT NULL DEFAULT '',
    CompanyName VARCHAR(100) NOT NULL DEFAULT '',
    EmailID VARCHAR(100) NOT NULL,
    MobileNo VARCHAR(30) NOT NULL DEFAULT '',
    LandlineNo VARCHAR(30) NOT NULL DEFAULT '',
    UserName VARCHAR(50) NOT NULL,
    Password VARCHAR(100) NOT NULL,
    Address1 VARCHAR(200) NOT NULL DEFAULT '',
    Address2 VARCHAR(200) NOT NULL DEFAULT '',
    Address3 VARCHAR(200) NOT NULL DEFAULT '',
    Country_ID VARCHAR(10) NOT NULL DEFAULT '',
    State VARCHAR(100) NOT NULL DEFAULT '',
    City VARCHAR(100) NOT NULL DEFAULT '',
    ZipCode VARCHAR(20) NOT NULL DEFAULT '',
    Seller_ID CHAR(36) NULL,
    IsEmailVerified TINYINT NOT NULL DEFAULT 0,
    Token VARCHAR(64) NULL,
    DeviceID VARCHAR(100) NOT NULL DEFAULT '',
    LoginSource VARCHAR(20) NOT NULL DEFAULT '',
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UNIQUE KEY UK_Ledger_UserName (Company_ID, UserName)
);

INSERT INTO Company VALUES ('C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'Sample Trading Co');

INSERT INTO Setting VALUES ('SITEFOLDER', @SiteFolder), ('SITEURL', @SiteUrl);

INSERT INTO AppVersion VALUES
    ('C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'ANDROID', '1.0'),
    ('C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'IOS', '1.0'),
    ('C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'WEB', '1.0');

INSERT INTO EmailSetting (EmailType, SUBJECT, SMTPHOST, SMTPPORT, SMTPEMAILUSERNAME, SMTPDISPLAYNAME)
SELECT t.EmailType, t.Subject, '127.0.0.1', @SmtpPort, 'noreply@store.example', 'Sample Trading Co'
FROM (SELECT 'Registration' AS EmailType, 'Welcome, please verify your e-mail' AS Subject
      UNION ALL SELECT 'SellerClientEmail', 'A new client registered'
      UNION ALL SELECT 'ForgotPassword', 'Your new password'
      UNION ALL SELECT 'ForgotUserName', 'Your user name'
      UNION ALL SELECT 'ContactUS', 'We received your message'
      UNION ALL SELECT 'AddToCart', 'Stones added to your cart'
      UNION ALL SELECT 'AddToWishlist', 'Stones added to your wish list'
      UNION ALL SELECT 'ConfirmOrder', 'Your order is confirmed'
      UNION ALL SELECT 'Enquiry', 'Your enquiry'
      UNION ALL SELECT 'SendExcel', 'Stock list') t;

INSERT INTO Seller (Seller_ID, Company_ID, SellerName, EmailID, MobileNo, WhatsAppNo, SkypeID, WeChatID, QQID) VALUES
    ('5E11E700-0000-4000-8000-000000000001', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'Sam Seller', 'sam.seller@store.example', '+1-555-555-0110', '+1-555-555-0111', 'sam.seller', 'samseller', '1000001');

INSERT INTO Ledger (Ledger_ID, Company_ID, LedgerCode, LedgerName, LedgerLastName, CompanyName, EmailID, MobileNo, UserName, Password, Country_ID, City, Seller_ID, IsEmailVerified) VALUES
    ('C11E0700-0000-4000-8000-000000000001', 'C162A0B4-847B-ED11-B5A1-BC8556DC00FD', 'C0001', 'Chris', 'Client', 'Client Gems Ltd', 'chris.client@client.example', '+1-555-555-0120', 'client1', 'Client@123', '1', 'Anytown', '5E11E700-0000-4000-8000-000000000001', 1);

DELIMITER //

CREATE FUNCTION fn_Setting(p_Key VARCHAR(50)) RETURNS VARCHAR(500)
    READS SQL DATA
    RETURN (SELECT s.SettingValue FROM Setting s WHERE s.SettingKey = p_Key) //

-- The pair that MOB_LedgerLogin issued: 1 when the token is the party's current one.
CREATE FUNCTION fn_ValidToken(p_Party_ID CHAR(36), p_Token VARCHAR(64)) RETURNS TINYINT
    READS SQL DATA
    RETURN EXISTS (SELECT 1 FROM Ledger l WHERE l.Ledger_ID = p_Party_ID AND l.Token = p_Token) //

-- The message table that every procedure returns first.
CREATE PROCEDURE ReturnMessage(IN p_Message VARCHAR(1000), IN p_Code CHAR(1))
    SELECT p_Message AS RETURNMESSAGE, p_Code AS RETURNCODE, p_Code AS ALERTTYPECODE //

CREATE PROCEDURE ReturnInvalidToken()
    CALL ReturnMessage('Your session has expired, please log in again', '0') //

CREATE PROCEDURE MOB_EmailSettingGetData(IN EmailType VARCHAR(30))
BEGIN
    CALL ReturnMessage('', '1');
    SELECT e.TOEMAIL, e.CCEMAIL, e.BCCEMAIL, e.SUBJECT, e.SMTPHOST, e.SMTPPORT, e.SMTPENABLESSL,
           e.SMTPEMAILUSERNAME, e.SMTPEMAILPASSWORD, e.SMTPDISPLAYNAME
    FROM EmailSetting e WHERE e.EmailType = EmailType;
END //

CREATE PROCEDURE MOB_CheckVersion(IN Source VARCHAR(20), IN Version VARCHAR(20), IN Company_ID CHAR(36))
BEGIN
    DECLARE v_Latest VARCHAR(20);
    SELECT a.AppVersion INTO v_Latest FROM AppVersion a WHERE a.Company_ID = Company_ID AND a.AppSource = Source;
    IF v_Latest IS NULL THEN
        CALL ReturnMessage('Unknown application source', '0');
    ELSEIF v_Latest = Version THEN
        CALL ReturnMessage('Your application is up to date', '1');
        SELECT Source AS SOURCE, v_Latest AS LATESTVERSION;
    ELSE
        CALL ReturnMessage('A new version of the application is available, please update', '0');
        SELECT Source AS SOURCE, v_Latest AS LATESTVERSION;
    END IF;
END //

CREATE PROCEDURE MOB_LedgerLogin(IN UserName VARCHAR(50), IN Password VARCHAR(100), IN Source VARCHAR(20),
    IN Captcha VARCHAR(50), IN DeviceID VARCHAR(100), IN Version VARCHAR(20), IN Company_ID CHAR(36))
BEGIN
    DECLARE v_Ledger_ID CHAR(36);
    DECLARE v_Verified TINYINT;
    SELECT l.Ledger_ID, l.IsEmailVerified INTO v_Ledger_ID, v_Verified FROM Ledger l
    WHERE l.Company_ID = Company_ID AND l.UserName = UserName AND BINARY l.Password = BINARY Password;
    IF v_Ledger_ID IS NULL THEN
        CALL ReturnMessage('Invalid user name or password', '0');
    ELSEIF v_Verified = 0 THEN
        CALL ReturnMessage('Please verify your e-mail ID before you log in', '0');
    ELSE
        UPDATE Ledger l SET l.Token = UPPER(UUID()), l.DeviceID = IFNULL(DeviceID, ''), l.LoginSource = IFNULL(Source, '')
        WHERE l.Ledger_ID = v_Ledger_ID;
        CALL ReturnMessage('Login successful', '1');
        SELECT l.Ledger_ID AS LEDGER_ID, l.LedgerCode AS LEDGERCODE, l.LedgerName AS LEDGERNAME,
               l.LedgerLastName AS LEDGERLASTNAME, l.CompanyName AS COMPANYNAME, l.EmailID AS EMAILID,
               l.MobileNo AS MOBILENO, l.UserName AS USERNAME, l.Token AS TOKEN
        FROM Ledger l WHERE l.Ledger_ID = v_Ledger_ID;
    END IF;
END //

DELIMITER ;

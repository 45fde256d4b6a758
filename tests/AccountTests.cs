/*
 * Drives the account calls of the service end to end. Each test sends a method name and name/value
 * pairs through Service.Json, then reads the reply's return code, its rows or the mails the
 * service sent. NewClient chains registration, the mailed verification link and a login into a
 * fresh Session. Every test that changes an account starts from it, so those tests rely on
 * Service.Mails and on the verification link being reachable over HTTP. User names and mailboxes
 * are made unique from a Guid so that Single over a mailbox holds. Two tests check the MySQL table
 * or the upload folder directly instead of trusting the reply.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests that change an account register a client of their own, so the seeded client stays as it is.
    /// </summary>
    public class AccountTests
    {
        const string Seller = "5E11E700-0000-4000-8000-000000000001";

        /// <summary>
        /// Always registers with the password Pass1234, which NewClient and the later logins reuse.
        /// The company has a default, so only a caller that passes "" reaches the required-field
        /// refusal.
        /// </summary>
        static JObject Register(string user, string email, string company = "Test Co")
        {
            return Service.Json("Registration_JSON", "LedgerName", "Tess", "LedgerLastName", "Tester", "CompanyName", company,
                "Username", user, "Password", "Pass1234", "MobileNo", "555-0199", "LandlineNo", "", "EmailID", email,
                "Address1", "", "Address2", "", "Address3", "", "Country_ID", "1", "State", "", "City", "Anytown",
                "ZipCode", "", "SellerID", Seller, "Source", "WEB", "Version", "1.0");
        }

        /// <summary>
        /// Returns the whole reply, so tests can read both the return code and ROW[0] with the
        /// stored profile.
        /// </summary>
        static JObject LogIn(string user, string password)
        {
            return Service.Json("CheckLogin_JSON", "Username", user, "Password", password, "Source", "WEB",
                "DeviceID", "tests", "Captcha", "", "Version", "1.0");
        }

        /// <summary>Registers a client, opens the verification link of its mail and logs it in.</summary>
        static (Session Session, string User, string Email) NewClient()
        {
            string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 12), email = user + "@client.example";
            // Registration answers "1", but a login before the mailed link is opened answers "0".
            // The account cannot log in until it is verified.
            Assert.Equal("1", Service.ReturnCode(Register(user, email)));
            Assert.Equal("0", Service.ReturnCode(LogIn(user, "Pass1234")));
            // Single needs exactly one mail in the new mailbox. The regex takes the first href
            // that contains ClientVerifyEmailID, and if nothing matches the link is empty and the
            // download below fails.
            string link = Regex.Match(Service.Mails(email).Single(), "href=\"([^\"]*ClientVerifyEmailID[^\"]*)\"").Groups[1].Value;
            // The link is fetched as a browser would fetch it, and its XML reply must carry return
            // code 1.
            Assert.Contains("<RETURNCODE>1</RETURNCODE>", new WebClient().DownloadString(link));
            // Only after verification can Service.Login open the Session. User and Email are kept
            // for later logins and mailbox checks.
            return (Service.Login(user, "Pass1234"), user, email);
        }

        [Fact]
        public void RegistrationVerifiesByTheMailedLinkAndTellsTheSeller()
        {
            var c = NewClient();
            Assert.Equal(c.Email, (string)LogIn(c.User, "Pass1234")["ROW"][0]["EMAILID"]);
            Assert.Contains(Service.Mails("sam.seller@store.example"), m => m.Contains("Client from") && m.Contains(c.Email));
        }

        [Fact]
        public void RegistrationRefusesATakenEMailAndAnEmptyRequiredField()
        {
            // "taken1" is a new user name, but the address belongs to the seeded client, so the
            // taken address alone gives "0".
            Assert.Equal("0", Service.ReturnCode(Register("taken1", "chris.client@client.example")));
            Assert.Equal("0", Service.ReturnCode(Register("nocompany1", "nocompany1@client.example", "")));
            // No mail reaches the refused address, so the empty-company refusal comes before any
            // mail is sent.
            Assert.Empty(Service.Mails("nocompany1@client.example"));
        }

        [Fact]
        public void ForgotPasswordMailsANewPasswordThatLogsIn()
        {
            var c = NewClient();
            Assert.Equal("1", Service.ReturnCode(Service.Json("ForgotPassword_JSON", "EmailID", c.Email, "Source", "WEB", "Version", "1.0")));
            // Exactly one mail in the mailbox may mention "New Password". The regex then takes the
            // word characters inside the strong tag after "login is:".
            string mail = Service.Mails(c.Email).Single(m => m.Contains("New Password"));
            string password = Regex.Match(mail, "login is: <strong>(\\w+)</strong>").Groups[1].Value;
            Assert.Equal("1", Service.ReturnCode(LogIn(c.User, password)));
        }

        [Fact]
        public void ForgotUserNameMailsTheUserName()
        {
            var c = NewClient();
            Assert.Equal("1", Service.ReturnCode(Service.Json("ForgotUserName_JSON", "EmailID", c.Email, "Source", "WEB", "Version", "1.0")));
            Assert.Contains(Service.Mails(c.Email), m => m.Contains("New Username") && m.Contains("<strong>" + c.User + "</strong>"));
        }

        [Fact]
        public void ChangePasswordNeedsTheOldPassword()
        {
            var c = NewClient();
            // A wrong old password gives "0". The right one gives "1", and only then does the new
            // password log in.
            Assert.Equal("0", Service.ReturnCode(Service.Json("ChangePassword_JSON", c.Session.With("OldPassword", "wrong", "NewPassword", "New5678"))));
            Assert.Equal("1", Service.ReturnCode(Service.Json("ChangePassword_JSON", c.Session.With("OldPassword", "Pass1234", "NewPassword", "New5678"))));
            Assert.Equal("1", Service.ReturnCode(LogIn(c.User, "New5678")));
        }

        [Fact]
        public void ChangeProfileIsReadBackAtLogin()
        {
            var c = NewClient();
            // Prefixing "new." keeps the changed address unique as well.
            string email = "new." + c.Email;
            // Username is sent empty, and the login below still uses the old name. So an empty
            // Username leaves the existing name usable.
            Assert.Equal("1", Service.ReturnCode(Service.Json("ChangeProfile_JSON", c.Session.With("LedgerName", "Pat", "LedgerLastName", "Payne",
                "CompanyName", "Pat Gems", "Username", "", "MobileNo", "555-0142", "LandlineNo", "", "EmailID", email, "Address1", "",
                "Address2", "", "Address3", "", "Country_ID", "1", "State", "", "City", "Anytown", "ZipCode", ""))));
            JToken row = LogIn(c.User, "Pass1234")["ROW"][0];
            // The five profile columns are compared in order against the values just sent.
            Assert.Equal(new[] { "Pat", "Payne", "Pat Gems", email, "555-0142" },
                new[] { "LEDGERNAME", "LEDGERLASTNAME", "COMPANYNAME", "EMAILID", "MOBILENO" }.Select(k => (string)row[k]));
        }

        [Fact]
        public void CustomerKYCStoresTheTaxNumber()
        {
            var c = NewClient();
            // Service.Xml gives an XML reply, so the return code is read by XPath rather than
            // through Service.ReturnCode.
            var doc = Service.Xml("CustomerKYC_XML", "TaxNumber", "TX-4711", "Party_ID", c.Session.Party_ID, "IPAddress", "127.0.0.1", "Source", "WEB", "Version", "1.0");
            Assert.Equal("1", doc.SelectSingleNode("/TABLE/ZMESSAGE/RETURNCODE").InnerText);
            // UseDatabase is called before BOConfig.ConnectionString is read. The stored tax
            // number is then queried straight from LedgerKYC with the Party_ID as Ledger_ID.
            Service.UseDatabase();
            using (var conn = new MySqlConnector.MySqlConnection(BusLib.Config.BOConfig.ConnectionString))
            {
                conn.Open();
                var cmd = new MySqlConnector.MySqlCommand("SELECT TaxNumber FROM LedgerKYC WHERE Ledger_ID = @id", conn);
                cmd.Parameters.AddWithValue("@id", c.Session.Party_ID);
                // ExecuteScalar gives the first column of the first row, so a missing row fails
                // this equality.
                Assert.Equal("TX-4711", cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void UploadDocumentWritesTheFileIntoThePartysFolderOrSaysItCannot()
        {
            var c = NewClient();
            byte[] file = Encoding.ASCII.GetBytes("passport scan");
            JObject reply = Service.Json("UploadDocument_JSON", c.Session.With("Base64String", Convert.ToBase64String(file), "StrExtention", "txt", "DocTypeName", "PASSPORT"));
            Assert.Equal("1", Service.ReturnCode(reply));
            JToken row = reply["ROW"][0];
            // The reply row gives the upload root, the LedgerCode subfolder and the stored file
            // name. Together they locate the file, whose bytes must equal those sent.
            string folder = Path.Combine((string)row["PartyDocumentUploadPath"], (string)row["LedgerCode"]);
            Assert.Equal(file, File.ReadAllBytes(Path.Combine(folder, (string)row["AttachmentFileName"])));

            // A file in the party folder's place: the upload that cannot be written is refused.
            Directory.Delete(folder, true);
            File.WriteAllText(folder, "");
            try
            {
                Assert.Equal("0", Service.ReturnCode(Service.Json("UploadDocument_JSON", c.Session.With("Base64String", Convert.ToBase64String(file), "StrExtention", "txt", "DocTypeName", "PASSPORT"))));
            }
            finally
            {
                // Runs even when the assert fails, so the folder can be created again on a later
                // run.
                File.Delete(folder);
            }
        }

        [Fact]
        public void GetRequiredFieldGivesTheFlagsOfTheSource()
        {
            JToken row = Service.Json("GetRequiredField_JSON", "Source", "WEB", "Version", "1.0")["ROW"][0];
            // For Source WEB, EMAILID, COUNTRY and CITY are flagged 1 (required) and ADDRESS1 is
            // flagged 0.
            Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "EMAILID", "COUNTRY", "CITY", "ADDRESS1" }.Select(k => (int)row[k]));
        }

        [Fact]
        public void GetSellerInfoGivesTheSellersEMail()
        {
            // Party_ID of a seeded record whose seller mailbox is the one the registration test
            // reads.
            JObject reply = Service.Json("GetSellerInfo_JSON", "Party_ID", "C11E0700-0000-4000-8000-000000000001");
            Assert.Equal("1", Service.ReturnCode(reply));
            Assert.Equal("sam.seller@store.example", (string)reply["ROW"][0]["EMAILID"]);
        }

        [Fact]
        public void ContactUsIsMailedToTheSender()
        {
            // A fresh visitor mailbox, so Single below sees only this test's mail.
            string email = "c" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@visitor.example";
            JObject reply = Service.Json("ContactUSInsert_JSON", "FirstName", "Vic", "LastName", "Visitor", "EmailID", email, "PhoneNo", "555-0150",
                "Subject", "Opening hours", "Message", "When are you open?", "Source", "WEB", "Version", "1.0", "PhoneCode", "+1");
            Assert.Equal("1", Service.ReturnCode(reply));
            // The message body is sent back to the sender's own address.
            Assert.Contains("When are you open?", Service.Mails(email).Single());
        }
    }
}

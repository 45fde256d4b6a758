/*
 * xUnit tests that call the service through the Service.Json and Service.Xml helpers, passing
 * arguments as alternating name and value strings, then check the reply's return code and rows.
 * Parallel test runs are turned off for the whole assembly, so these calls run one at a time.
 */
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void CheckLoginGivesTheClientRowWithAToken()
        {
            // The right password should give return code "1" and a ROW array whose first entry
            // holds the client's email and a token of 36 characters.
            JObject reply = Service.Json("CheckLogin_JSON", "Username", "client1", "Password", "Client@123",
                "Source", "WEB", "DeviceID", "d1", "Captcha", "", "Version", "1.0");
            Assert.Equal("1", Service.ReturnCode(reply));
            Assert.Equal("chris.client@client.example", (string)reply["ROW"][0]["EMAILID"]);
            Assert.Equal(36, ((string)reply["ROW"][0]["TOKEN"]).Length);
        }

        [Fact]
        public void CheckLoginRefusesAWrongPassword()
        {
            // The password differs only in the case of its first letter, so this expects password
            // matching to be case-sensitive: code "0" and no ROW.
            JObject reply = Service.Json("CheckLogin_JSON", "Username", "client1", "Password", "client@123",
                "Source", "WEB", "DeviceID", "d1", "Captcha", "", "Version", "1.0");
            Assert.Equal("0", Service.ReturnCode(reply));
            Assert.Null(reply["ROW"]);
        }

        [Fact]
        public void CheckLoginXmlAnswersTheSameRow()
        {
            var doc = Service.Xml("CheckLogin_XML", "Username", "client1", "Password", "Client@123",
                "Source", "WEB", "DeviceID", "d1", "Captcha", "", "Version", "1.0");
            // The XML reply has a TABLE root holding ROW elements, the same fields as the JSON
            // reply.
            Assert.Equal("Chris", doc.SelectSingleNode("/TABLE/ROW/LEDGERNAME").InnerText);
        }

        [Fact]
        public void CheckVersionTellsAnOldVersionFromTheLatest()
        {
            // For WEB, version "1.0" gives "1" and "0.9" gives "0".
            Assert.Equal("1", Service.ReturnCode(Service.Json("CheckVersion_JSON", "Source", "WEB", "Version", "1.0")));
            Assert.Equal("0", Service.ReturnCode(Service.Json("CheckVersion_JSON", "Source", "WEB", "Version", "0.9")));
        }
    }
}

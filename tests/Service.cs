using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace Tests
{
    /// <summary>
    /// Calls the running web service as the client app does: a form POSTed to
    /// /WebService.asmx/NAME, the reply read as JSON or XML. scripts/test.sh sets WEBSERVICE_URL
    /// and MAILDIR.
    /// </summary>
    public static class Service
    {
        public static readonly string Url = Environment.GetEnvironmentVariable("WEBSERVICE_URL") ?? "http://127.0.0.1:18080/";
        public static readonly string MailDir = Environment.GetEnvironmentVariable("MAILDIR");

        public const string UserName = "client1";
        public const string Password = "Client@123";

        public static string Post(string method, params string[] nameValues)
        {
            NameValueCollection form = new NameValueCollection();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                form.Add(nameValues[i], nameValues[i + 1]);
            }
            using (WebClient client = new WebClient())
            {
                return Encoding.UTF8.GetString(client.UploadValues(Url + "WebService.asmx/" + method, form));
            }
        }

        public static JObject Json(string method, params string[] nameValues)
        {
            return JObject.Parse(Post(method, nameValues));
        }

        public static XmlDocument Xml(string method, params string[] nameValues)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Post(method, nameValues));
            return doc;
        }

        public static string ReturnCode(JObject reply)
        {
            return (string)reply["ZMESSAGE"][0]["RETURNCODE"];
        }

        /// <summary>
        /// Logs the seeded client in and gives its Party_ID and new token. Each login replaces the
        /// party's token, so every test logs in for itself and tests do not run in parallel.
        /// </summary>
        public static Session Login(string userName = UserName, string password = Password)
        {
            JObject reply = Json("CheckLogin_JSON", "Username", userName, "Password", password,
                "Source", "WEB", "DeviceID", "tests", "Captcha", "", "Version", "1.0");
            JToken row = reply["ROW"][0];
            return new Session { Party_ID = (string)row["LEDGER_ID"], Token = (string)row["TOKEN"] };
        }

        /// <summary>
        /// Points BusLib, for a test that calls it directly, at the running service's database,
        /// which listens on the port after the web server's.
        /// </summary>
        public static void UseDatabase()
        {
            BusLib.Config.BOConfig.ConnectionString = "Server=127.0.0.1;Port=" + (new Uri(Url).Port + 1) + ";Database=webservice;User ID=webservice;Password=webservice;";
            BusLib.Config.BOConfig.ProviderName = "MySqlConnector";
            BusLib.Config.BOConfig.Company_ID = "C162A0B4-847B-ED11-B5A1-BC8556DC00FD";
            BusLib.Config.BOConfig.CompanyName = "Sample Trading Co";
        }

        /// <summary>
        /// The mails that reached the local mail server for an address, as raw text.
        /// </summary>
        public static string[] Mails(string address)
        {
            return Directory.GetFiles(MailDir).Select(File.ReadAllText)
                .Where(m => m.Contains("X-RcptTo: " + address) || m.Contains(", " + address)).ToArray();
        }
    }

    public class Session
    {
        public string Party_ID;
        public string Token;

        /// <summary>
        /// The form fields that every call of a logged-in party carries.
        /// </summary>
        public string[] With(params string[] nameValues)
        {
            return nameValues.Concat(new[] { "Party_ID", Party_ID, "Token", Token, "Source", "WEB", "Version", "1.0" }).ToArray();
        }
    }
}

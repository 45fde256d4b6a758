/*
 * Forwards client requests to BusLib.Login and returns each resulting DataSet either as a raw JSON
 * body or as an XmlDataDocument. The framework creates a new instance for every call, and the
 * constructor first copies the "conn" connection string and fixed company values into the static
 * BusLib.Config.BOConfig. Only then does the endpoint make its business call. The _JSON methods
 * serialize with the shared JS settings, write the text straight into the HTTP response and end
 * it, so their string return value is never the payload. The _XML methods hand an XmlDataDocument
 * back to the SOAP serializer. Most operations come as a _JSON/_XML pair making the identical
 * call.
 */
using System;
using System.Data;
using System.Xml;
using Newtonsoft.Json;
using System.Web;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using BusLib;

namespace WebService
{
    /// <summary>
    /// Single endpoint class for every operation. The binding attribute declares WS-I Basic Profile
    /// 1.1 conformance for the generated service description, and ToolboxItem(false) keeps the
    /// class out of the designer toolbox.
    /// </summary>
    [WebService(Namespace = "http://www.vendor.example/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class WebService : System.Web.Services.WebService
    {
        /// <summary>
        /// ASMX builds one instance per request, so this constructor runs before every endpoint and
        /// reassigns the static BOConfig members that BusLib reads. Each request therefore starts
        /// from the same connection and company settings. If configuration has no connection string
        /// named "conn", the indexer returns null and ToString throws, and every endpoint then
        /// fails during construction.
        /// </summary>
        public WebService()
        {
            // BOConfig is written through the type name, so these are process-wide static values,
            // not per-instance ones. Concurrent requests overwrite them with identical values.
            BusLib.Config.BOConfig.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["conn"].ToString();
            // The provider name is read from the same "conn" entry, so the connection string and
            // its provider are always taken as a pair.
            BusLib.Config.BOConfig.ProviderName = System.Configuration.ConfigurationManager.ConnectionStrings["conn"].ProviderName;
            // The company identifier is a literal here, not a configuration value, and is
            // reassigned on every construction.
            BusLib.Config.BOConfig.Company_ID = "C162A0B4-847B-ED11-B5A1-BC8556DC00FD";
            BusLib.Config.BOConfig.CompanyName = "Sample Trading Co";

            System.Web.HttpContext.Current.Server.MapPath("~/Logs/");
            // Sets MaxDepth on the shared settings to Int32.MaxValue. Field initializers run
            // before the constructor body in C#, so JS is already a live object here even though
            // its declaration appears below.
            JS.MaxDepth = Int32.MaxValue;
        }
        /// <summary>
        /// Json.NET settings shared by every _JSON endpoint on this instance. Each request gets its
        /// own instance, so any change made to these settings is confined to the current call.
        /// </summary>
        JsonSerializerSettings JS = new JsonSerializerSettings();

        /// <summary>
        /// Forwards the login fields to BusLib.Login.CheckLogin and writes the result as JSON. The
        /// business method takes Captcha before DeviceID, the reverse of this signature, so the
        /// call swaps their positions. Keep that mapping if either parameter list changes, because
        /// both are strings and a mix-up would compile silently.
        /// </summary>
        [WebMethod(Description = "JSON Response Checking Client Login", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string CheckLogin_JSON(string Username, string Password, string Source, string DeviceID, string Captcha, string Version)
        {
            DataSet DS = new BusLib.Login().CheckLogin(Username, Password, Source, Captcha, DeviceID, Version);

            // Json.NET renders a DataSet as an object keyed by table name, each table an array of
            // row objects. For example, one table named "Table" holding one row with column Col =
            // 1 becomes {"Table":[{"Col":1}]}.
            string JSON = JsonConvert.SerializeObject(DS, JS);
            // Dispose runs only after the JSON string has been produced, so serialization never
            // reads from a disposed set.
            DS.Dispose();

            // Clear discards anything the pipeline has already buffered for this response, so the
            // body ends up holding only the JSON written below.
            Context.Response.Clear();
            // The content type is set by hand because the text is written directly, bypassing the
            // framework's own JSON formatting for script methods.
            Context.Response.ContentType = "application/json; charset=utf-8";
            // Content-Length must count bytes, not characters. "café" is 4 characters but 5 UTF-8
            // bytes, so JSON.Length would undercount any payload with non-ASCII text and cut the
            // body short.
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            // Response.End finishes the response and, in ASP.NET, aborts the rest of the request.
            // The framework never serializes this method's return value, so the client receives
            // exactly the JSON written above.
            Context.Response.End();
            Context.Response.Flush();
            // The empty string only satisfies the string return type; it is not sent.
            return string.Empty;
        }

        /// <summary>
        /// Makes the same CheckLogin call with the same Captcha/DeviceID reordering as
        /// CheckLogin_JSON. Instead of writing to the response, it returns the DataSet wrapped in
        /// an XmlDataDocument, which the SOAP layer serializes as the operation result.
        /// </summary>
        [WebMethod(Description = "XML Response Checking Client Login", EnableSession = false)]
        public XmlDataDocument CheckLogin_XML(string Username, string Password, string Source, string DeviceID, string Captcha, string Version)
        {
            DataSet DS = new BusLib.Login().CheckLogin(Username, Password, Source, Captcha, DeviceID, Version);

            // An XmlDataDocument built from a DataSet presents its tables and rows as XML elements
            // named after the DataSet, its tables and its columns.
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            // The DataSet is disposed only after the document has been constructed from it.
            DS.Dispose();

            // The returned document becomes the SOAP response body. Nothing here touches
            // Context.Response, so the framework's normal serialization applies.
            return (XMLDoc);
        }

        /// <summary>
        /// Sends only Source and Version to BusLib.Login.CheckVersion. No Party_ID or Token is
        /// involved, so the call does not depend on an earlier login.
        /// </summary>
        [WebMethod(Description = "JSON Response Checking Application Version", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string CheckVersion_JSON(string Source, string Version)
        {
            // Source comes first here, matching this method's own parameter order.
            DataSet DS = new BusLib.Login().CheckVersion(Source, Version);

            // Uses the shared JS settings, so this output follows the same conventions as every
            // other _JSON endpoint.
            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// Parameterless lookup. Whatever tables BusLib.Login.GetCountry returns appear as
        /// top-level keys in the JSON object.
        /// </summary>
        [WebMethod(Description = "JSON Response Country List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetCountry_JSON()
        {
            // No filtering or paging happens at this layer; the whole DataSet is serialized.
            DataSet DS = new BusLib.Login().GetCountry();

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML twin of GetCountry_JSON, making the same call with no arguments.
        /// </summary>
        [WebMethod(Description = "XML Response Country List", EnableSession = false)]
        public XmlDataDocument GetCountry_XML()
        {
            DataSet DS = new BusLib.Login().GetCountry();
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// IntCountyID is declared int, so the binding layer must convert the incoming text before
        /// this body runs. A non-numeric value fails during binding rather than reaching GetState,
        /// unlike the string identifiers elsewhere, which are forwarded unparsed.
        /// </summary>
        [WebMethod(Description = "JSON Response Get State List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string Getstate_JSON(int IntCountyID)
        {
            // The integer passes through unchanged. Zero or a negative number is not rejected
            // here.
            DataSet DS = new BusLib.Login().GetState(IntCountyID);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// Same GetState call as Getstate_JSON. Note the two methods differ in the capitalisation
        /// of their names, and clients address each by its exact name.
        /// </summary>
        [WebMethod(Description = "XML Response Get State List", EnableSession = false)]
        public XmlDataDocument GetState_XML(int IntCountyID)
        {
            // Because the argument is an int, an empty query value cannot reach this line.
            DataSet DS = new BusLib.Login().GetState(IntCountyID);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Forwards an integer state identifier to GetCity. As with the state lookup, conversion of
        /// IntStateID happens during parameter binding.
        /// </summary>
        [WebMethod(Description = "JSON Response Get City List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetCity_JSON(int IntStateID)
        {
            // Any integer that binds, including 0, reaches BusLib unchanged.
            DataSet DS = new BusLib.Login().GetCity(IntStateID);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the city lookup; identical argument handling.
        /// </summary>
        [WebMethod(Description = "XML Response Get City List", EnableSession = false)]
        public XmlDataDocument GetCity_XML(int IntStateID)
        {
            DataSet DS = new BusLib.Login().GetCity(IntStateID);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Parameterless seller lookup serialized whole. Callers read table names and columns from
        /// the DataSet exactly as BusLib built it.
        /// </summary>
        [WebMethod(Description = "JSON Response Seller List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetSellerList_JSON()
        {
            DataSet DS = new BusLib.Login().GetSellerList();

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of GetSellerList_JSON.
        /// </summary>
        [WebMethod(Description = "XML Response Seller List", EnableSession = false)]
        public XmlDataDocument GetSellerList_XML()
        {
            DataSet DS = new BusLib.Login().GetSellerList();
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Accepts the mapping identifier as text and converts it locally before calling
        /// GetMappingList. LedgerType and FilterText pass through untouched.
        /// </summary>
        [WebMethod(Description = "JSON Response SellerPersonList", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetMappingList_JSON(string LedgerType, string FilterText, string StrMappingId)
        {
            // Initialising to 0 documents the fallback, although TryParse always writes its out
            // parameter anyway.
            int MappingId = 0;
            // TryParse never throws. "12" yields 12, while "abc", "" or null yield 0. An
            // unparsable identifier therefore silently becomes 0, and the boolean result is
            // ignored.
            int.TryParse(StrMappingId, out MappingId);
            // BusLib receives an int whether or not parsing succeeded, so it cannot tell "0" from
            // a malformed value.
            DataSet DS = new BusLib.Login().GetMappingList(LedgerType, FilterText, MappingId);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// Same local parsing of StrMappingId as the JSON variant, so malformed input also becomes
        /// 0 here.
        /// </summary>
        [WebMethod(Description = "XML Response SellerPersonList", EnableSession = false)]
        public XmlDataDocument GetMappingList_XML(string LedgerType, string FilterText, string StrMappingId)
        {
            // As in the JSON twin, 0 is the value for any non-integer text, including values
            // outside the Int32 range such as "99999999999".
            int MappingId = 0;
            int.TryParse(StrMappingId, out MappingId);
            DataSet DS = new BusLib.Login().GetMappingList(LedgerType, FilterText, MappingId);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Forwards the category, party, token, source and version to GetParameter in the same
        /// order they are declared. The blank line before the signature does not affect the
        /// attributes, which still apply to this method.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Filter Parameter List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]

        public string GetParameter_JSON(string Maincatagory, string Party_ID, string Token, string Source, string Version)
        {
            // Maincatagory is forwarded with its spelling as-is; the business method's first
            // argument receives it.
            DataSet DS = new BusLib.Login().GetParameter(Maincatagory, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML twin of GetParameter_JSON, making an identical call.
        /// </summary>
        [WebMethod(Description = "XML Response Get Filter Parameter List", EnableSession = false)]
        public XmlDataDocument GetParameter_XML(string Maincatagory, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetParameter(Maincatagory, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Forwards the email address with Source and Version to ForgotPassword. No token is
        /// required, since the caller is not yet signed in.
        /// </summary>
        [WebMethod(Description = "JSON Response Forgot Password", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string ForgotPassword_JSON(string EmailID, string Source, string Version)
        {
            // EmailID is passed as given; no format check happens in this layer.
            DataSet DS = new BusLib.Login().ForgotPassword(EmailID, Source, Version);
            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the password recovery call.
        /// </summary>
        [WebMethod(Description = "XML Response Forgot Password", EnableSession = false)]
        public XmlDataDocument ForgotPassword_XML(string EmailID, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().ForgotPassword(EmailID, Source, Version);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Same shape as ForgotPassword_JSON but calls ForgotUserName. Only the business method
        /// differs.
        /// </summary>
        [WebMethod(Description = "JSON Response Forgot UserName", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string ForgotUserName_JSON(string EmailID, string Source, string Version)
        {
            // The email address, source and version keep their declared order in the call.
            DataSet DS = new BusLib.Login().ForgotUserName(EmailID, Source, Version);
            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the username recovery call.
        /// </summary>
        [WebMethod(Description = "XML Response Forgot UserName", EnableSession = false)]
        public XmlDataDocument ForgotUserName_XML(string EmailID, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().ForgotUserName(EmailID, Source, Version);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Forwards all eighteen registration fields to ClientInsert positionally, in exactly the
        /// declared order. Every field, including Country_ID and SellerID, stays a string; nothing
        /// is parsed or validated here. Because all arguments are strings, reordering either
        /// parameter list compiles without error but sends values to the wrong fields.
        /// </summary>
        [WebMethod(Description = "JSON Registration Process", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string Registration_JSON(string LedgerName, string LedgerLastName, string CompanyName, string Username, string Password, string MobileNo, string LandlineNo, string EmailID, string Address1, string Address2, string Address3,
         string Country_ID, string State, string City, string ZipCode, string SellerID, string Source, string Version)
        {
            // Position matters: Password sits fifth and SellerID sixteenth in both this signature
            // and the call.
            DataSet DS = new BusLib.Login().ClientInsert(LedgerName, LedgerLastName, CompanyName, Username, Password, MobileNo, LandlineNo, EmailID, Address1, Address2, Address3, Country_ID, State, City, ZipCode, SellerID, Source, Version);
            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML registration endpoint. Its parameter list and call mirror Registration_JSON field
        /// for field.
        /// </summary>
        [WebMethod(Description = "XML Registration Process", EnableSession = false)]
        public XmlDataDocument Registration_XML(string LedgerName, string LedgerLastName, string CompanyName, string Username, string Password, string MobileNo, string LandlineNo, string EmailID, string Address1, string Address2, string Address3,
         string Country_ID, string State, string City, string ZipCode, string SellerID, string Source, string Version)
        {
            // Same positional mapping as the JSON variant; keep the two in step when fields are
            // added.
            DataSet DS = new BusLib.Login().ClientInsert(LedgerName, LedgerLastName, CompanyName, Username, Password, MobileNo, LandlineNo, EmailID, Address1, Address2, Address3, Country_ID, State, City, ZipCode, SellerID, Source, Version);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Forwards dashboard count parameters to GetDashboardCount. The order here is Party_ID,
        /// Token, then Maincatagory, unlike GetParameter_JSON, where the category comes first.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Dashboard Count", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]

        public string GetDashboardCount_JSON(string Party_ID, string Token, string Maincatagory, string Source, string Version)
        {
            // The argument order of the call matches this method's own parameter order exactly.
            DataSet DS = new BusLib.Login().GetDashboardCount(Party_ID, Token, Maincatagory, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML twin of GetDashboardCount_JSON.
        /// </summary>
        [WebMethod(Description = "XML Response Get Dashboard Count", EnableSession = false)]
        public XmlDataDocument GetDashboardCount_XML(string Party_ID, string Token, string Maincatagory, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetDashboardCount(Party_ID, Token, Maincatagory, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// ChartType is meant to be one of SHAPE, COLOR, CLARITY or SIZE, per the description, but
        /// it is forwarded as free text. No value is checked or normalised at this layer.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Dashboard Count ChartType : SHAPE | COLOR | CLARITY | SIZE", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]

        public string GetDashboardStockChart_JSON(string ChartType, string Party_ID, string Token, string Source, string Version)
        {
            // ChartType leads the argument list, ahead of the identity parameters.
            DataSet DS = new BusLib.Login().GetDashboardStockChart(ChartType, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the stock chart call, with ChartType passed through the same way.
        /// </summary>
        [WebMethod(Description = "XML Response Get Dashboard Count", EnableSession = false)]
        public XmlDataDocument GetDashboardStockChart_XML(string ChartType, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetDashboardStockChart(ChartType, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Forwards both the old and new password, with identity and client details, to
        /// ChangePassword. Any comparison between them is left to BusLib.
        /// </summary>
        [WebMethod(Description = "JSON Response Change Password", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string ChangePassword_JSON(string Party_ID, string OldPassword, string NewPassword, string Token, string Source, string Version)
        {
            // OldPassword precedes NewPassword in both the signature and the call; swapping them
            // would still compile.
            DataSet DS = new BusLib.Login().ChangePassword(Party_ID, OldPassword, NewPassword, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the password change, making the same positional call.
        /// </summary>
        [WebMethod(Description = "XML Response Change Password", EnableSession = false)]
        public XmlDataDocument ChangePassword_XML(string Party_ID, string OldPassword, string NewPassword, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().ChangePassword(Party_ID, OldPassword, NewPassword, Token, Source, Version);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Profile update taking the registration fields minus Password and SellerID, plus Party_ID
        /// in front and Token before Source. All eighteen values are forwarded positionally to
        /// ChangeProfile.
        /// </summary>
        [WebMethod(Description = "JSON Response For Change Profile", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string ChangeProfile_JSON(string Party_ID, string LedgerName, string LedgerLastName, string CompanyName, string Username, string MobileNo, string LandlineNo, string EmailID, string Address1, string Address2, string Address3, string Country_ID, string State, string City, string ZipCode, string Token, string Source, string Version)
        {
            // The argument order exactly follows the declared parameters; keep it aligned with
            // ChangeProfile's signature.
            DataSet DS = new BusLib.Login().ChangeProfile(Party_ID, LedgerName, LedgerLastName, CompanyName, Username, MobileNo, LandlineNo, EmailID, Address1, Address2, Address3, Country_ID, State, City, ZipCode, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML twin of ChangeProfile_JSON, with the same eighteen-argument call.
        /// </summary>
        [WebMethod(Description = "XML Response For Change Profile", EnableSession = false)]
        public XmlDataDocument ChangeProfile_XML(string Party_ID, string LedgerName, string LedgerLastName, string CompanyName, string Username, string MobileNo, string LandlineNo, string EmailID, string Address1, string Address2, string Address3, string Country_ID, string State, string City, string ZipCode, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().ChangeProfile(Party_ID, LedgerName, LedgerLastName, CompanyName, Username, MobileNo, LandlineNo, EmailID, Address1, Address2, Address3, Country_ID, State, City, ZipCode, Token, Source, Version);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Forwards the appointment request to Appointment. AppointmentDate arrives and leaves as a
        /// string, so no date parsing or time-zone handling happens here. IPAdress is whatever the
        /// client sends, not read from the request.
        /// </summary>
        [WebMethod(Description = "JSON Response Appointment", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string Appointment_JSON(string Party_ID, string Stock_ID, string Cabin_ID, string Token, string AppointmentDate, string Remark, string IPAdress)
        {
            BOValidation BOValidation = new BOValidation();
            // The call takes the seven values in their declared order.
            DataSet DS = new BusLib.Login().Appointment(Party_ID, Stock_ID, Cabin_ID, Token, AppointmentDate, Remark, IPAdress);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the appointment request.
        /// </summary>
        [WebMethod(Description = "XML Response Appointment", EnableSession = false)]
        public XmlDataDocument Appointment_XML(string Party_ID, string Stock_ID, string Cabin_ID, string Token, string AppointmentDate, string Remark, string IPAdress)
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().Appointment(Party_ID, Stock_ID, Cabin_ID, Token, AppointmentDate, Remark, IPAdress);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Returns match-pair filter parameters for a party. Unlike GetParameter_JSON, no category
        /// is passed.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Filter Parameter List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetParameterMatchPair_JSON(string Party_ID, string Token, string Source, string Version)
        {
            // Party_ID, Token, Source and Version are forwarded in declared order.
            DataSet DS = new BusLib.Login().GetParameterMatchPair(Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML twin of GetParameterMatchPair_JSON.
        /// </summary>
        [WebMethod(Description = "XML Response Get Filter Parameter List", EnableSession = false)]
        public XmlDataDocument GetParameterMatchPair_XML(string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetParameterMatchPair(Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Match-pair stone search. Paging values arrive as text and are turned into integers by
        /// BOValidation.ToInt before the call. XmlStr carries the search criteria as raw XML text,
        /// forwarded unchanged.
        /// </summary>
        [WebMethod(Description = "JSON Response Search Diamond MatchPair", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetSearchDiamondMatchPair_JSON(string XmlStr, string Sort, string PageNo, string PageSize, string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Token, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            // Two fixed false flags fill the third and fourth positions. The call also passes
            // Source before Token, the reverse of this method's parameter order, so the swap must
            // be preserved.
            DataSet DS = new BusLib.Login().GetSearchDiamondMatchPair(XmlStr, Sort, false, false, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), SearchType, SearchName, SearchStoneNo, Party_ID, Source, Token, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the match-pair search, with the same ToInt conversion, false flags and
        /// Source/Token order.
        /// </summary>
        [WebMethod(Description = "XML Response Search Diamond MatchPair", EnableSession = false)]
        public XmlDataDocument GetSearchDiamondMatchPair_XML(string XmlStr, string Sort, string PageNo, string PageSize, string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Token, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().GetSearchDiamondMatchPair(XmlStr, Sort, false, false, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), SearchType, SearchName, SearchStoneNo, Party_ID, Source, Token, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Adds match-pair items to the cart. The XmlStr payload listing the items is handed to
        /// MatchPairCartInsert as-is.
        /// </summary>
        [WebMethod(Description = "JSON Response Add TO MatchPair Cart", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string MatchPairCartInsert_JSON(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            // Token comes before Source in this call, the usual order for cart operations.
            DataSet DS = new BusLib.Login().MatchPairCartInsert(XmlStr, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the match-pair cart insert.
        /// </summary>
        [WebMethod(Description = "XML Response Add TO MatchPair Cart", EnableSession = false)]
        public XmlDataDocument MatchPairCartInsert_XML(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().MatchPairCartInsert(XmlStr, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Removes match-pair cart items named in XmlStr, using the same parameter shape as the
        /// insert.
        /// </summary>
        [WebMethod(Description = "JSON Response Remove MatchPair Cart", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string MatchPairCartDelete_JSON(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            // MatchPairCartDelete receives the XML text unchanged.
            DataSet DS = new BusLib.Login().MatchPairCartDelete(XmlStr, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the match-pair cart removal.
        /// </summary>
        [WebMethod(Description = "XML Response Remove Cart", EnableSession = false)]
        public XmlDataDocument MatchPairCartDelete_XML(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().MatchPairCartDelete(XmlStr, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Lists the party's match-pair cart within a date range. FromDate and ToDate stay strings,
        /// while PageNo and PageSize go through BOValidation.ToInt.
        /// </summary>
        [WebMethod(Description = "JSON Response Get MatchPair Cart", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetMatchPairCart_JSON(string FromDate, string ToDate, string Party_ID, string PageNo, string PageSize, string Token, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            // GetMyMatchPairCartList takes the dates first, then Party_ID, then the two converted
            // page numbers.
            DataSet DS = new BusLib.Login().GetMyMatchPairCartList(FromDate, ToDate, Party_ID, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the match-pair cart list, with identical conversions.
        /// </summary>
        [WebMethod(Description = "XML Response Get MatchPair Cart", EnableSession = false)]
        public XmlDataDocument GetMatchPairCart_XML(string FromDate, string ToDate,  string Party_ID, string PageNo, string PageSize, string Token, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().GetMyMatchPairCartList(FromDate, ToDate, Party_ID, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Main stone search. Both the criteria XmlStr and the DemandXmlStr are forwarded as text.
        /// The paging strings become integers through BOValidation.ToInt, and pageType is optional
        /// with a default of "".
        /// </summary>
        [WebMethod(Description = "JSON Response Search Diamond ", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetSearchDiamond_JSON(string XmlStr, string DemandXmlStr, string Sort, string PageNo, string PageSize, string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Token, string Source, string Version, string pageType = "")
        {
            BOValidation BOValidation = new BOValidation();
            // With both flags false, this is the plain search. The NewArrival and Exclusive
            // endpoints below make this same call and differ only in these two booleans. Source
            // precedes Token here too.
            DataSet DS = new BusLib.Login().GetSearchDiamond(XmlStr, DemandXmlStr, Sort, false, false, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), SearchType, SearchName, SearchStoneNo, Party_ID, Source, Token, Version, pageType);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the main search, with identical flags and argument order.
        /// </summary>
        [WebMethod(Description = "XML Response Search Diamond ", EnableSession = false)]
        public XmlDataDocument GetSearchDiamond_XML(string XmlStr, string DemandXmlStr, string Sort, string PageNo, string PageSize, string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Token, string Source, string Version, string pageType = "")
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().GetSearchDiamond(XmlStr, DemandXmlStr, Sort, false, false, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), SearchType, SearchName, SearchStoneNo, Party_ID, Source, Token, Version, pageType);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Returns the search count. This JSON signature declares PageSize after SearchStoneNo,
        /// while GetSearchDiamondCount_XML declares it after PageNo. Binding is by parameter name,
        /// so both feed the same arguments.
        /// </summary>
        [WebMethod(Description = "JSON Response Search Diamond Count", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetSearchDiamondCount_JSON(string XmlStr, string DemandXmlStr, string Sort, string PageNo, string SearchType, string SearchName, string SearchStoneNo, string PageSize, string Party_ID, string Token, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            // PageSize is passed in the tenth position, after SearchStoneNo, unlike
            // GetSearchDiamond, where it immediately follows PageNo.
            DataSet DS = new BusLib.Login().GetSearchDiamondCount(XmlStr, DemandXmlStr, Sort, false, false, BOValidation.ToInt(PageNo), SearchType, SearchName, SearchStoneNo, BOValidation.ToInt(PageSize), Party_ID, Source, Token, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML count endpoint. Its parameters are declared in a different order from the JSON twin,
        /// but the call at 685 is identical.
        /// </summary>
        [WebMethod(Description = "XML Response Search Diamond Count", EnableSession = false)]
        public XmlDataDocument GetSearchDiamondCount_XML(string XmlStr, string DemandXmlStr, string Sort, string PageNo, string PageSize, string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Token, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().GetSearchDiamondCount(XmlStr, DemandXmlStr, Sort, false, false, BOValidation.ToInt(PageNo), SearchType, SearchName, SearchStoneNo, BOValidation.ToInt(PageSize), Party_ID, Source, Token, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Same call as GetSearchDiamond_JSON except that the second boolean is true and the first
        /// stays false.
        /// </summary>
        [WebMethod(Description = "JSON Response Search Diamond ", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetSearchDiamondNewArrival_JSON(string XmlStr, string DemandXmlStr, string Sort, string PageNo, string PageSize, string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Token, string Source, string Version, string pageType = "")
        {
            BOValidation BOValidation = new BOValidation();
            // Flags false, true. This pairing is all that separates this endpoint from the plain
            // search.
            DataSet DS = new BusLib.Login().GetSearchDiamond(XmlStr, DemandXmlStr, Sort, false, true, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), SearchType, SearchName, SearchStoneNo, Party_ID, Source, Token, Version, pageType);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form, also passing false, true.
        /// </summary>
        [WebMethod(Description = "XML Response Search Diamond ", EnableSession = false)]
        public XmlDataDocument GetSearchDiamondNewArrival_XML(string XmlStr, string DemandXmlStr, string Sort, string PageNo, string PageSize, string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Token, string Source, string Version, string pageType = "")
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().GetSearchDiamond(XmlStr, DemandXmlStr, Sort, false, true, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), SearchType, SearchName, SearchStoneNo, Party_ID, Source, Token, Version, pageType);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Same call as GetSearchDiamond_JSON except that the first boolean is true and the second
        /// false, the mirror of the NewArrival endpoint.
        /// </summary>
        [WebMethod(Description = "JSON Response Search Diamond ", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetSearchDiamondExclusive_JSON(string XmlStr, string DemandXmlStr, string Sort, string PageNo, string PageSize, string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Token, string Source, string Version, string pageType = "")
        {
            BOValidation BOValidation = new BOValidation();
            // Flags true, false.
            DataSet DS = new BusLib.Login().GetSearchDiamond(XmlStr, DemandXmlStr, Sort, true, false, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), SearchType, SearchName, SearchStoneNo, Party_ID, Source, Token, Version, pageType);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form, also passing true, false.
        /// </summary>
        [WebMethod(Description = "XML Response Search Diamond ", EnableSession = false)]
        public XmlDataDocument GetSearchDiamondExclusive_XML(string XmlStr, string DemandXmlStr, string Sort, string PageNo, string PageSize, string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Token, string Source, string Version, string pageType = "")
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().GetSearchDiamond(XmlStr, DemandXmlStr, Sort, true, false, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), SearchType, SearchName, SearchStoneNo, Party_ID, Source, Token, Version, pageType);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Fetches one stone's detail. IsBid is an int bound by the framework, so a non-numeric
        /// value fails before the body runs. Stock_ID stays a string.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Diamond Detail", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetSearchDiamondDetail_JSON(string Stock_ID, int IsBid, string Party_ID, string Token, string Source, string Version)
        {
            // The call order matches the declared parameter order exactly.
            DataSet DS = new BusLib.Login().GetSearchDiamondDetail(Stock_ID, IsBid, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the detail lookup.
        /// </summary>
        [WebMethod(Description = "XML Response Get Diamond Detail", EnableSession = false)]
        public XmlDataDocument GetSearchDiamondDetail_XML(string Stock_ID, int IsBid, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetSearchDiamondDetail(Stock_ID, IsBid, Party_ID, Token, Source, Version);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Looks up album data by AlbumID alone. No Party_ID, Token, Source or Version is required,
        /// so this endpoint carries no caller identity.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Album List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetStockAlbum_JSON(string AlbumID)
        {
            // The method name differs from the endpoint name: GetStockAlbum maps to GetAlbumData.
            DataSet DS = new BusLib.Login().GetAlbumData(AlbumID);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the album lookup.
        /// </summary>
        [WebMethod(Description = "XML Response Get Album List", EnableSession = false)]
        public XmlDataDocument GetStockAlbum_XML(string AlbumID)
        {
            DataSet DS = new BusLib.Login().GetAlbumData(AlbumID);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Adds the items listed in XmlStr to the regular cart. It has the same parameter shape as
        /// the match-pair and bid cart inserts but calls CartInsert.
        /// </summary>
        [WebMethod(Description = "JSON Response Add TO Cart", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string CartInsert_JSON(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            // XmlStr is passed as raw text; no XML parsing happens at this layer.
            DataSet DS = new BusLib.Login().CartInsert(XmlStr, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the cart insert.
        /// </summary>
        [WebMethod(Description = "XML Response Add TO Cart", EnableSession = false)]
        public XmlDataDocument CartInsert_XML(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().CartInsert(XmlStr, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Removes the cart items listed in XmlStr through CartDelete.
        /// </summary>
        [WebMethod(Description = "JSON Response Remove Cart", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string CartDelete_JSON(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            // Arguments follow the same order as CartInsert.
            DataSet DS = new BusLib.Login().CartDelete(XmlStr, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the cart removal.
        /// </summary>
        [WebMethod(Description = "XML Response Remove Cart", EnableSession = false)]
        public XmlDataDocument CartDelete_XML(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().CartDelete(XmlStr, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Lists the party's cart. Page values go through BOValidation.ToInt, while the dates stay
        /// text. Maincatagory is forwarded after Token, unlike GetParameter_JSON, which puts it
        /// first.
        /// </summary>
        [WebMethod(Description = "JSON Response Get MY Cart", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetMYCart_JSON(string FromDate, string ToDate, string Party_ID, string PageNo, string PageSize, string Token, string Maincatagory, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            // Argument order: dates, Party_ID, converted PageNo and PageSize, Token, Maincatagory,
            // Source, Version.
            DataSet DS = new BusLib.Login().GetMYCartList(FromDate, ToDate, Party_ID, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), Token, Maincatagory, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the cart list, with identical conversions and order.
        /// </summary>
        [WebMethod(Description = "XML Response Get MY Cart", EnableSession = false)]
        public XmlDataDocument GetMYCart_XML(string FromDate, string ToDate, string Party_ID, string PageNo, string PageSize, string Token, string Maincatagory, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().GetMYCartList(FromDate, ToDate, Party_ID, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), Token, Maincatagory, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Adds wishlist items. The endpoint is spelled Wishlist, but the business method is
        /// WishListInsert.
        /// </summary>
        [WebMethod(Description = "JSON Response Add To Wishlist", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string WishlistInsert_JSON(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            // The five arguments keep the cart-operation order, with Token before Source.
            DataSet DS = new BusLib.Login().WishListInsert(XmlStr, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the wishlist insert.
        /// </summary>
        [WebMethod(Description = "XML Response Add To Wishlist", EnableSession = false)]
        public XmlDataDocument WishlistInsert_XML(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().WishListInsert(XmlStr, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Removes wishlist items listed in XmlStr via WishListDelete.
        /// </summary>
        [WebMethod(Description = "JSON Response Remove From Wishlist", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string WishlistDelete_JSON(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            // Same argument order as the insert.
            DataSet DS = new BusLib.Login().WishListDelete(XmlStr, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the wishlist removal.
        /// </summary>
        [WebMethod(Description = "XML Response Remove From Wishlist", EnableSession = false)]
        public XmlDataDocument WishlistDelete_XML(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().WishListDelete(XmlStr, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Lists the party's wishlist over a date range through GetMYWishList.
        /// </summary>
        [WebMethod(Description = "JSON Response Get MY WishList", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetMYWishList_JSON(string PageNo, string FromDate, string ToDate, string Party_ID, string Token, string Source, string Version)
        {
            // GetMYWishList receives FromDate, ToDate, Party_ID, Token, Source and Version in that
            // order.
            DataSet DS = new BusLib.Login().GetMYWishList(FromDate, ToDate, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the wishlist list. Its signature starts with FromDate.
        /// </summary>
        [WebMethod(Description = "XML Response Get MY WishList", EnableSession = false)]
        public XmlDataDocument GetMYWishList_XML(string FromDate, string ToDate, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetMYWishList(FromDate, ToDate, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// KYC submission, offered only in XML. The tax number and caller-supplied IPAddress go to
        /// CustomerKYC. No Token is passed, only Party_ID.
        /// </summary>
        [WebMethod(Description = "XML Customer Kyc Process", EnableSession = false)]
        public XmlDataDocument CustomerKYC_XML(string TaxNumber, string Party_ID, string IPAddress, string Source, string Version)
        {
            // Party_ID follows TaxNumber in both the signature and the call.
            DataSet DS = new BusLib.Login().CustomerKYC(TaxNumber, Party_ID, IPAddress, Source, Version);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Uploads a document whose file content travels as a Base64 string inside the request.
        /// Nothing here decodes it or checks StrExtention; both go to UploadDocument as text. Large
        /// files enlarge the request by roughly a third because of the Base64 encoding.
        /// </summary>
        [WebMethod(Description = "JSON Profile Pic Upload", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string UploadDocument_JSON(string Base64String, string StrExtention, string DocTypeName, string Party_ID, string Token, string Source, string Version)
        {
            // DocTypeName sits third, between the extension and the party identifier.
            DataSet DS = new BusLib.Login().UploadDocument(Base64String, StrExtention, DocTypeName, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the document upload, with the same seven arguments.
        /// </summary>
        [WebMethod(Description = "XML Profile Pic Upload", EnableSession = false)]
        public XmlDataDocument UploadDocument_XML(string Base64String, string StrExtention, string DocTypeName, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().UploadDocument(Base64String, StrExtention, DocTypeName, Party_ID, Token, Source, Version);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Parameterless phone code lookup, serialized whole.
        /// </summary>
        [WebMethod(Description = "JSON Response Phone Code List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetPhoneCode_JSON()
        {
            DataSet DS = new BusLib.Login().GetPhoneCode();

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the phone code lookup.
        /// </summary>
        [WebMethod(Description = "XML Response Phone Code List", EnableSession = false)]
        public XmlDataDocument GetPhoneCode_XML()
        {
            DataSet DS = new BusLib.Login().GetPhoneCode();
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Stores a contact form submission. No identity or token is involved. PhoneCode is
        /// declared last and is also passed last, after Version.
        /// </summary>
        [WebMethod(Description = "JSON Contact US", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string ContactUSInsert_JSON(string FirstName, string LastName, string EmailID, string PhoneNo, string Subject, string Message, string Source, string Version, string PhoneCode)
        {
            // Argument order matches the signature exactly, with PhoneCode at the end.
            DataSet DS = new BusLib.Login().ContactUSInsert(FirstName, LastName, EmailID, PhoneNo, Subject, Message, Source, Version, PhoneCode);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the contact submission.
        /// </summary>
        [WebMethod(Description = "XML Contact US", EnableSession = false)]
        public XmlDataDocument ContactUSInsert_XML(string FirstName, string LastName, string EmailID, string PhoneNo, string Subject, string Message, string Source, string Version, string PhoneCode)
        {
            DataSet DS = new BusLib.Login().ContactUSInsert(FirstName, LastName, EmailID, PhoneNo, Subject, Message, Source, Version, PhoneCode);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Fetches price list rows by Shape and CaratGroup. Two empty strings fill the second and
        /// third positions of GetRapaport, so only Shape and CaratGroup vary from the caller.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Rapaport", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetRapaport_JSON(string Shape, string CaratGroup, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            // CaratGroup lands in the fourth position, after the two empty strings.
            DataSet DS = new BusLib.Login().GetRapaport(Shape, "", "", CaratGroup, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the price list lookup, with the same two empty arguments.
        /// </summary>
        [WebMethod(Description = "XML Response Get Rapaport", EnableSession = false)]
        public XmlDataDocument GetRapaport_XML(string Shape, string CaratGroup, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetRapaport(Shape, "", "", CaratGroup, Party_ID, Token, Source, Version);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Calculator call. All thirteen inputs, including Carat and Discount, stay strings. Number
        /// parsing, if any, happens in GetRapCalc, not here.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Rap Calc", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetRapCalc_JSON(string Shape, string Color, string Clarity, string Carat, string Cut, string Pol, string Sym, string FL, string Discount, string Party_ID, string Token, string Source, string Version)
        {
            // The argument order mirrors the declared parameters exactly.
            DataSet DS = new BusLib.Login().GetRapCalc(Shape, Color, Clarity, Carat, Cut, Pol, Sym, FL, Discount, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the calculator, with the same thirteen positional arguments.
        /// </summary>
        [WebMethod(Description = "XML Response Get Rapaport", EnableSession = false)]
        public XmlDataDocument GetRapCalc_XML(string Shape, string Color, string Clarity, string Carat, string Cut, string Pol, string Sym, string FL, string Discount, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetRapCalc(Shape, Color, Clarity, Carat, Cut, Pol, Sym, FL, Discount, Party_ID, Token, Source, Version);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Returns the required field configuration for a client Source and Version. This operation
        /// exists only as JSON; there is no XML twin.
        /// </summary>
        [WebMethod(Description = "JSON GetRequiredField", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetRequiredField_JSON(string Source, string Version)
        {
            // No identity is passed, so the result depends only on Source and Version.
            DataSet DS = new BusLib.Login().GetRequiredField(Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// Deletes a saved search by Search_ID for the given party.
        /// </summary>
        [WebMethod(Description = "JSON Response Delete Demand", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string SaveSearchDelete_JSON(string Search_ID, string Party_ID, string Token, string Source, string Version)
        {
            // Search_ID stays a string and is forwarded first.
            DataSet DS = new BusLib.Login().SaveSearchDelete(Search_ID, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the saved search delete.
        /// </summary>
        [WebMethod(Description = "XML Response Delete Demand", EnableSession = false)]
        public XmlDataDocument SaveSearchDelete_XML(string Search_ID, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().SaveSearchDelete(Search_ID, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Seller detail lookup keyed by Party_ID only, with no token. It calls GetSellerInfoDS,
        /// which returns the DataSet that is serialized.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Seller Detail", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetSellerInfo_JSON(string Party_ID)
        {
            // Only one argument reaches BusLib.
            DataSet DS = new BusLib.Login().GetSellerInfoDS(Party_ID);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the seller detail lookup.
        /// </summary>
        [WebMethod(Description = "XML Response Get Seller Detail", EnableSession = false)]
        public XmlDataDocument GetSellerInfo_XML(string Party_ID)
        {
            DataSet DS = new BusLib.Login().GetSellerInfoDS(Party_ID);
            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Export request. The two booleans arrive in the middle of this signature but are passed
        /// last, after Version. Any change to ExportExcel's parameter list must keep that mapping.
        /// </summary>
        [WebMethod(Description = "JSON Response Excel Export", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string ExcelExport_JSON(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr, bool IsPrice, bool IsMatchPair, string Party_ID, string Token, string Source, string Version)
        {
            // Call order: PageName, the three XML strings, identity and client values, then
            // IsPrice and IsMatchPair.
            DataSet DS = new BusLib.Login().ExportExcel(PageName, XmlStr, SearchCriteriaXml, DemandXmlStr, Party_ID, Token, Source, Version, IsPrice, IsMatchPair);
            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the export, making the same reordered call.
        /// </summary>
        [WebMethod(Description = "XML Response Excel Export", EnableSession = false)]
        public XmlDataDocument ExcelExport_XML(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr, bool IsPrice, bool IsMatchPair, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().ExportExcel(PageName, XmlStr, SearchCriteriaXml, DemandXmlStr, Party_ID, Token, Source, Version, IsPrice, IsMatchPair);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Parameterless export, serialized whole like the other lookups.
        /// </summary>
        [WebMethod(Description = "JSON Response Excel Export Static", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string ExcelExportStatic_JSON()
        {
            DataSet DS = new BusLib.Login().ExportExcelStatic();
            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the parameterless export.
        /// </summary>
        [WebMethod(Description = "XML Response Excel Export Static", EnableSession = false)]
        public XmlDataDocument ExcelExportStatic_XML()
        {
            DataSet DS = new BusLib.Login().ExportExcelStatic();

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Email export. IsPrice and StockType sit before Party_ID in the signature but after
        /// Version in the call. StockType is an Int32 bound by the framework.
        /// </summary>
        [WebMethod(Description = "JSON Response Excel Email", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string ExcelEmail_JSON(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr, string ToEmailID, string Comment, bool IsPrice, Int32 StockType, string Party_ID, string Token, string Source, string Version)
        {
            // ToEmailID and Comment follow the three XML strings, and the reordered pair closes
            // the argument list.
            DataSet DS = new BusLib.Login().ExportExcelEMail(PageName, XmlStr, SearchCriteriaXml, DemandXmlStr, ToEmailID, Comment, Party_ID, Token, Source, Version, IsPrice, StockType);
            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the email export, with the same reordering.
        /// </summary>
        [WebMethod(Description = "XML Response Excel Email", EnableSession = false)]
        public XmlDataDocument ExcelEmail_XML(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr, string ToEmailID, string Comment, bool IsPrice, Int32 StockType, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().ExportExcelEMail(PageName, XmlStr, SearchCriteriaXml, DemandXmlStr, ToEmailID, Comment, Party_ID, Token, Source, Version, IsPrice, StockType);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Confirms an order. Company_ID here is whatever the client sends and is passed
        /// explicitly. It is independent of the BOConfig.Company_ID literal set in the constructor,
        /// so the two values can differ.
        /// </summary>
        [WebMethod(Description = "JSON Response Confirm Order", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string ConfirmOrder_JSON(string XmlStr, string Remark, string Party_ID, string Company_ID, string Token, string Source, string Version)
        {
            // Remark follows XmlStr and precedes the identity values.
            DataSet DS = new BusLib.Login().ConfirmOrder(XmlStr, Remark, Party_ID, Company_ID, Token, Source, Version);
            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of order confirmation.
        /// </summary>
        [WebMethod(Description = "XML Response Confirm Order", EnableSession = false)]
        public XmlDataDocument ConfirmOrder_XML(string XmlStr, string Remark, string Party_ID, string Company_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().ConfirmOrder(XmlStr, Remark, Party_ID, Company_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Match-pair counterpart of ConfirmOrder_JSON, with the same parameters, calling
        /// MatchPairConfirmOrder.
        /// </summary>
        [WebMethod(Description = "JSON Response Confirm Order", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string MatchPairConfirmOrder_JSON(string XmlStr, string Remark, string Party_ID, string Company_ID, string Token, string Source, string Version)
        {
            // Company_ID again comes from the request, not from BOConfig.
            DataSet DS = new BusLib.Login().MatchPairConfirmOrder(XmlStr, Remark, Party_ID, Company_ID, Token, Source, Version);
            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of match-pair order confirmation.
        /// </summary>
        [WebMethod(Description = "XML Response Confirm Order", EnableSession = false)]
        public XmlDataDocument MatchPairConfirmOrder_XML(string XmlStr, string Remark, string Party_ID, string Company_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().MatchPairConfirmOrder(XmlStr, Remark, Party_ID, Company_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Lists saved searches by calling GetSearchCriteriaList with the literal "SAVEDSEARCH".
        /// </summary>
        [WebMethod(Description = "JSON Response Get MY WishList", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetSavedSearchList_JSON(string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            // The literal selects the saved list; the recent search endpoint below makes the same
            // call with "RECENTSEARCH".
            DataSet DS = new BusLib.Login().GetSearchCriteriaList("SAVEDSEARCH", Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the saved search list. Its signature starts at Party_ID.
        /// </summary>
        [WebMethod(Description = "XML Response Get MY WishList", EnableSession = false)]
        public XmlDataDocument GetSavedSearchList_XML(string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetSearchCriteriaList("SAVEDSEARCH", Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Recent search list. It is identical to GetSavedSearchList_JSON except for the literal
        /// "RECENTSEARCH".
        /// </summary>
        [WebMethod(Description = "JSON Response Get Recent Search", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetRecentSearchList_JSON(string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetSearchCriteriaList("RECENTSEARCH", Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the recent search list.
        /// </summary>
        [WebMethod(Description = "XML Response Get Recent Search List", EnableSession = false)]
        public XmlDataDocument GetRecentSearchList_XML(string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetSearchCriteriaList("RECENTSEARCH", Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Purchase history filtered by OrderNo and a date range. PageNo is forwarded as a string,
        /// unlike the cart and search endpoints, which convert it with BOValidation.ToInt.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Purchase List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetMyPurchaseList_JSON(string OrderNo, string FromDate, string ToDate, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            // OrderNo, the dates and PageNo lead, followed by the identity values.
            DataSet DS = new BusLib.Login().GetMyPurchase(OrderNo, FromDate, ToDate, PageNo, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of purchase history, with identical arguments.
        /// </summary>
        [WebMethod(Description = "XML Response Get Recent Search List", EnableSession = false)]
        public XmlDataDocument GetMyPurchaseList_XML(string OrderNo, string FromDate, string ToDate, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetMyPurchase(OrderNo, FromDate, ToDate, PageNo, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Match-pair purchase history, with the same parameters as GetMyPurchaseList_JSON but
        /// calling GetMyMatchPairPurchase.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Purchase List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetMyMatchPairPurchase_JSON(string OrderNo, string FromDate, string ToDate, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            // PageNo again stays text.
            DataSet DS = new BusLib.Login().GetMyMatchPairPurchase(OrderNo, FromDate, ToDate, PageNo, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of match-pair purchase history.
        /// </summary>
        [WebMethod(Description = "XML Response Get Recent Search List", EnableSession = false)]
        public XmlDataDocument GetMyMatchPairPurchase_XML(string OrderNo, string FromDate, string ToDate, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetMyMatchPairPurchase(OrderNo, FromDate, ToDate, PageNo, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Lines of one purchase order, identified by OrderID. PageNo is passed through as text.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Purchase List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetMyPurchaseDetail_JSON(string OrderID, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            // OrderID and PageNo precede Party_ID in the call.
            DataSet DS = new BusLib.Login().GetMyPurchaseDetail(OrderID, PageNo, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the purchase detail.
        /// </summary>
        [WebMethod(Description = "XML Response Get Recent Search List", EnableSession = false)]
        public XmlDataDocument GetMyPurchaseDetail_XML(string OrderID, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetMyPurchaseDetail(OrderID, PageNo, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Match-pair counterpart of the purchase detail, calling GetMatchPairPurchaseDetail.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Purchase List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetMatchPairPurchaseDetail_JSON(string OrderID, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            // Same argument order as GetMyPurchaseDetail.
            DataSet DS = new BusLib.Login().GetMatchPairPurchaseDetail(OrderID, PageNo, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the match-pair purchase detail.
        /// </summary>
        [WebMethod(Description = "XML Response Get Recent Search List", EnableSession = false)]
        public XmlDataDocument GetMatchPairPurchaseDetail_XML(string OrderID, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetMatchPairPurchaseDetail(OrderID, PageNo, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Purchase chart data. XAxis and YAxis are free text forwarded first, with no validation
        /// here.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Purchase Chart List", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetMyPurchaseChart_JSON(string XAxis, string YAxis, string FromDate, string ToDate, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            // The dates and PageNo follow the axes, then the identity values.
            DataSet DS = new BusLib.Login().GetMyPurchaseChart(XAxis, YAxis, FromDate, ToDate, PageNo, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the purchase chart.
        /// </summary>
        [WebMethod(Description = "XML Response Get Recent Search List", EnableSession = false)]
        public XmlDataDocument GetMyPurchaseChart_XML(string XAxis, string YAxis, string FromDate, string ToDate, string PageNo, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetMyPurchaseChart(XAxis, YAxis, FromDate, ToDate, PageNo, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Comparison endpoint offered only in XML. It calls GetCmpareDiamond, spelled as declared
        /// in BusLib, with two false flags. Only PageNo is converted with ToInt, since there is no
        /// PageSize parameter, and Source again precedes Token in the call.
        /// </summary>
        [WebMethod(Description = "XML Response Compare Diamond ", EnableSession = false)]
        public XmlDataDocument CompareDiamond_XML(string XmlStr, string Sort, string PageNo, string SearchType, string SearchName, string Party_ID, string Token, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            // No SearchStoneNo is passed here, unlike the search endpoints.
            DataSet DS = new BusLib.Login().GetCmpareDiamond(XmlStr, Sort, false, false, BOValidation.ToInt(PageNo), SearchType, SearchName, Party_ID, Source, Token, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Email verification keyed only by Party_ID, with no token. XML is the only form; the name
        /// carries no _XML suffix.
        /// </summary>
        [WebMethod(Description = "XML Response Email Verify ", EnableSession = false)]
        public XmlDataDocument ClientVerifyEmailID(string Party_ID)
        {
            // The single identifier is forwarded as given.
            DataSet DS = new BusLib.Login().ClientVerifyEmailID(Party_ID);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Bid status per party and StockCategory. The category sits between Token and Source in
        /// both the signature and the call.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Bid Status", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetBidStatus_JSON(string Party_ID, string Token, string StockCategory , string Source, string Version)
        {
            // Argument order matches the signature.
            DataSet DS = new BusLib.Login().GetBidStatus(Party_ID, Token, StockCategory, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid status lookup.
        /// </summary>
        [WebMethod(Description = "XML Response Get Bid Status", EnableSession = false)]
        public XmlDataDocument GetBidStatus_XML(string Party_ID, string Token, string StockCategory, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetBidStatus(Party_ID, Token, StockCategory, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Bid search. It mirrors GetSearchDiamond_JSON but calls GetSearchDiamondBid and has no
        /// pageType parameter. Both flags are false, and paging goes through ToInt.
        /// </summary>
        [WebMethod(Description = "JSON Response Bid Search Diamond ", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string BidGetSearchDiamond_JSON(string XmlStr, string DemandXmlStr, string Sort, string PageNo, string PageSize, string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Token, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            // Source precedes Token here, as in the other search calls.
            DataSet DS = new BusLib.Login().GetSearchDiamondBid(XmlStr, DemandXmlStr, Sort, false, false, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), SearchType, SearchName, SearchStoneNo, Party_ID, Source, Token, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid search, with an identical call.
        /// </summary>
        [WebMethod(Description = "XML Response Bid Search Diamond ", EnableSession = false)]
        public XmlDataDocument BidGetSearchDiamond_XML(string XmlStr, string DemandXmlStr, string Sort, string PageNo, string PageSize, string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Token, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().GetSearchDiamondBid(XmlStr, DemandXmlStr, Sort, false, false, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), SearchType, SearchName, SearchStoneNo, Party_ID, Source, Token, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Adds the bids listed in XmlStr via BidInsert, with the same five-parameter shape as the
        /// cart inserts.
        /// </summary>
        [WebMethod(Description = "JSON Response Add TO Bid", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string BidInsert_JSON(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            // The XML text is forwarded unchanged.
            DataSet DS = new BusLib.Login().BidInsert(XmlStr, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid insert.
        /// </summary>
        [WebMethod(Description = "XML Response Add TO Bid", EnableSession = false)]
        public XmlDataDocument BidInsert_XML(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().BidInsert(XmlStr, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Adds items to the bid wishlist via BidWishlistInsert. It shares the description text of
        /// BidInsert_JSON, but the call is different.
        /// </summary>
        [WebMethod(Description = "JSON Response Add TO Bid", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string BidWishlistInsert_JSON(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            // Same argument order as the other XmlStr-based inserts.
            DataSet DS = new BusLib.Login().BidWishlistInsert(XmlStr, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid wishlist insert.
        /// </summary>
        [WebMethod(Description = "XML Response Add TO Bid", EnableSession = false)]
        public XmlDataDocument BidWishlistInsert_XML(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().BidWishlistInsert(XmlStr, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Lists the bid wishlist. Here PageNo is declared int and passed first, so the framework
        /// converts it during binding; BOValidation is not used.
        /// </summary>
        [WebMethod(Description = "JSON Response Add TO Bid", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetBidWishlist_JSON(int PageNo, string FromDate, string ToDate, string Party_ID, string Token, string Source, string Version)
        {
            // An integer PageNo leads the call, followed by the dates and the identity values.
            DataSet DS = new BusLib.Login().GetMYBidWishList(PageNo, FromDate, ToDate, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid wishlist list, also taking an int PageNo.
        /// </summary>
        [WebMethod(Description = "XML Response Add TO Bid", EnableSession = false)]
        public XmlDataDocument GetBidWishlist_XML(int PageNo, string FromDate, string ToDate, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().GetMYBidWishList(PageNo, FromDate, ToDate, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Removes items listed in XmlStr from the bid wishlist.
        /// </summary>
        [WebMethod(Description = "JSON Response Remove From Bid Wishlist", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string RemoveFromBidWishList_JSON(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            // Same argument order as BidWishlistInsert.
            DataSet DS = new BusLib.Login().RemoveFromBidWishList(XmlStr, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid wishlist removal.
        /// </summary>
        [WebMethod(Description = "XML Response Remove From Bid Wishlist", EnableSession = false)]
        public XmlDataDocument RemoveFromBidWishList_XML(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().RemoveFromBidWishList(XmlStr, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Bid summary. Every parameter has a C# default of "", and PageNo and PageSize are
        /// forwarded as strings rather than converted.
        /// </summary>
        [WebMethod(Description = "JSON Response My Bid Summary", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string BidGetMyBidSummary_JSON(string Party_ID = "" , string PageNo = "", string PageSize = "", string Token = "", string Source = "", string Version = "")
        {
            BOValidation BOValidation = new BOValidation();
            // Party_ID leads, followed by the two paging strings.
            DataSet DS = new BusLib.Login().GetMyBidSummary(Party_ID, PageNo, PageSize, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid summary, with the same defaults and string paging.
        /// </summary>
        [WebMethod(Description = "XML Response My Bid Summary", EnableSession = false)]
        public XmlDataDocument BidGetMyBidSummary_XML(string Party_ID = "", string PageNo = "", string PageSize = "", string Token = "", string Source = "", string Version = "")
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().GetMyBidSummary(Party_ID, PageNo, PageSize, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Detail of one bid. Bid_ID is an int bound by the framework, while the paging values are
        /// passed through as strings.
        /// </summary>
        [WebMethod(Description = "JSON Response My Bid Detail", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string BidGetMyBidDetail_JSON(int Bid_ID, string Party_ID, string PageNo, string PageSize, string Token, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            // Bid_ID comes first, then Party_ID and the paging strings.
            DataSet DS = new BusLib.Login().GetMyBidDetail(Bid_ID, Party_ID, PageNo, PageSize, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid detail.
        /// </summary>
        [WebMethod(Description = "XML Response My Bid Detail", EnableSession = false)]
        public XmlDataDocument BidGetMyBidDetail_XML(int Bid_ID, string Party_ID, string PageNo, string PageSize, string Token, string Source, string Version)
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().GetMyBidDetail(Bid_ID, Party_ID, PageNo, PageSize, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Bid export. Unlike ExcelExport_JSON, IsPrice and Bid_Id keep their position in the call
        /// instead of moving to the end.
        /// </summary>
        [WebMethod(Description = "JSON Response Excel Export", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string BidExcelExport_JSON(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr, bool IsPrice, int Bid_Id, string Party_ID, string Token, string Source, string Version)
        {
            // The call's order matches this signature one for one.
            DataSet DS = new BusLib.Login().BidExportExcel(PageName, XmlStr, SearchCriteriaXml, DemandXmlStr, IsPrice, Bid_Id, Party_ID, Token, Source, Version);
            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid export.
        /// </summary>
        [WebMethod(Description = "XML Response Excel Export", EnableSession = false)]
        public XmlDataDocument BidExcelExport_XML(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr, bool IsPrice, int Bid_Id, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().BidExportExcel(PageName, XmlStr, SearchCriteriaXml, DemandXmlStr, IsPrice, Bid_Id, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Bid email export. IsPrice is optional, defaults to true and is the last parameter.
        /// Bid_Id sits between Party_ID and Token in both the signature and the call.
        /// </summary>
        [WebMethod(Description = "JSON Response Excel Email", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string BidExcelEmail_JSON(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr, string ToEmailID, string Comment, string Party_ID, int Bid_Id, string Token, string Source, string Version,bool IsPrice =true)
        {
            // IsPrice closes the argument list, matching its position in the signature.
            DataSet DS = new BusLib.Login().BidExportExcelEMail(PageName, XmlStr, SearchCriteriaXml, DemandXmlStr, ToEmailID, Comment, Party_ID, Bid_Id, Token, Source, Version, IsPrice);
            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid email export, with the same default for IsPrice.
        /// </summary>
        [WebMethod(Description = "XML Response Excel Email", EnableSession = false)]
        public XmlDataDocument BidExcelEmail_XML(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr, string ToEmailID, string Comment, string Party_ID, int Bid_Id, string Token, string Source, string Version, bool IsPrice = true)
        {
            DataSet DS = new BusLib.Login().BidExportExcelEMail(PageName, XmlStr, SearchCriteriaXml, DemandXmlStr, ToEmailID, Comment, Party_ID, Bid_Id, Token, Source, Version, IsPrice);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Adds items to the bid cart via BidCartInsert, with the usual XmlStr, Party_ID, Token,
        /// Source, Version shape.
        /// </summary>
        [WebMethod(Description = "JSON Response Add To Bid Cart", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string BidCartInsert_JSON(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            // The XML text passes through unchanged.
            DataSet DS = new BusLib.Login().BidCartInsert(XmlStr, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid cart insert.
        /// </summary>
        [WebMethod(Description = "XML Response Add To Bid Cart", EnableSession = false)]
        public XmlDataDocument BidCartInsert_XML(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().BidCartInsert(XmlStr, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Removes bid cart items listed in XmlStr.
        /// </summary>
        [WebMethod(Description = "JSON Response Remove Bid Cart", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string BidCartDelete_JSON(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            // Same argument order as the bid cart insert.
            DataSet DS = new BusLib.Login().BidCartDelete(XmlStr, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid cart removal.
        /// </summary>
        [WebMethod(Description = "XML Response Remove Bid Cart", EnableSession = false)]
        public XmlDataDocument BidCartDelete_XML(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().BidCartDelete(XmlStr, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Bid cart list. Bid_ID is a required int, and every later parameter defaults to "". The
        /// paging strings go through BOValidation.ToInt.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Bid Cart Data", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetBidCart_JSON(int Bid_ID , string FromDate = "", string ToDate = "", string Party_ID = "", string PageNo = "", string PageSize = "", string Token = "", string Source = "", string Version = "")
        {
            BOValidation BOValidation = new BOValidation();
            // Bid_ID leads, followed by the dates, Party_ID, the converted paging values and the
            // identity strings.
            DataSet DS = new BusLib.Login().GetBidCartList(Bid_ID , FromDate, ToDate, Party_ID, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid cart list, with identical defaults and conversions.
        /// </summary>
        [WebMethod(Description = "XML Response Get Bid Cart Data", EnableSession = false)]
        public XmlDataDocument GetBidCart_XML(int Bid_ID, string FromDate = "", string ToDate = "", string Party_ID = "", string PageNo = "", string PageSize = "", string Token = "", string Source = "", string Version = "")
        {
            BOValidation BOValidation = new BOValidation();
            DataSet DS = new BusLib.Login().GetBidCartList(Bid_ID, FromDate, ToDate, Party_ID, BOValidation.ToInt(PageNo), BOValidation.ToInt(PageSize), Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Removes one stone from a bid. Stock_ID stays a string, while Bid_ID is an int bound by
        /// the framework.
        /// </summary>
        [WebMethod(Description = "JSON Response Remove Bid Cart", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string BidDelete_JSON(string Stock_ID, int Bid_ID, string Party_ID, string Token, string Source, string Version)
        {
            // Stock_ID precedes Bid_ID in both the signature and the call.
            DataSet DS = new BusLib.Login().BidDelete(Stock_ID, Bid_ID, Party_ID, Token, Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML form of the bid removal.
        /// </summary>
        [WebMethod(Description = "XML Response Remove Bid Cart", EnableSession = false)]
        public XmlDataDocument BidDelete_XML(string Stock_ID, int Bid_ID, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = new BusLib.Login().BidDelete(Stock_ID, Bid_ID, Party_ID, Token, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }

        /// <summary>
        /// Bid terms in JSON. There is no StockCategory parameter, so an empty string fills that
        /// position.
        /// </summary>
        [WebMethod(Description = "JSON Response Get Bid Terms", EnableSession = false)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetBidTerms_JSON(string Party_ID, string Token, string Source, string Version)
        {
            // The third argument is always "" for JSON callers, while GetBidTerms_XML forwards the
            // caller's StockCategory there.
            DataSet DS = new BusLib.Login().GetBidTerms(Party_ID, Token, "", Source, Version);

            string JSON = JsonConvert.SerializeObject(DS, JS);
            DS.Dispose();

            Context.Response.Clear();
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.AddHeader("content-length", System.Text.Encoding.UTF8.GetByteCount(JSON).ToString());
            Context.Response.Output.Write(JSON);
            Context.Response.End();
            Context.Response.Flush();
            return string.Empty;
        }

        /// <summary>
        /// XML bid terms. Unlike the JSON twin, it accepts StockCategory and forwards it in the
        /// third position.
        /// </summary>
        [WebMethod(Description = "XML Response Get Bid Terms", EnableSession = false)]
        public XmlDataDocument GetBidTerms_XML(string Party_ID, string Token, string StockCategory, string Source, string Version)
        {
            // StockCategory reaches GetBidTerms exactly as the caller sent it.
            DataSet DS = new BusLib.Login().GetBidTerms(Party_ID, Token, StockCategory, Source, Version);

            XmlDataDocument XMLDoc = new XmlDataDocument(DS);
            DS.Dispose();

            return (XMLDoc);
        }
    }
}

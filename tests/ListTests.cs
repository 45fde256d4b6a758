/*
 * Checks the service's lookup lists and appointment booking against seeded data, reading one
 * column of the reply's ROW table and looking for known values or their absence. Only the
 * appointment tests log in; they send the session's fields together with the booking form.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class ListTests
    {
        /// <summary>
        /// Stock ID of stone S1005, which the booked appointment reply names.
        /// </summary>
        private const string Stone = "570C0000-0000-4000-8000-000000000005";

        private static string[] Column(JObject reply, string column)
        {
            // Throws if the reply has no ROW table, so a refused reply fails here rather than
            // giving an empty list.
            return reply["ROW"].Select(r => (string)r[column]).ToArray();
        }

        [Fact]
        public void GetCountryListsTheCountries()
        {
            JObject reply = Service.Json("GetCountry_JSON");
            Assert.Equal("1", Service.ReturnCode(reply));
            Assert.Contains("United States", Column(reply, "COUNTRYNAME"));
            Assert.Contains("India", Column(reply, "COUNTRYNAME"));
        }

        [Fact]
        public void GetStateListsTheStatesOfOneCountryOnly()
        {
            // Country 1's list must hold its own states and none of another country's.
            string[] states = Column(Service.Json("Getstate_JSON", "IntCountyID", "1"), "STATENAME");
            Assert.Contains("New York", states);
            Assert.Contains("California", states);
            Assert.DoesNotContain("Gujarat", states);
            // The XML form answers with TABLE/ROW elements, and country 2 gives exactly two
            // states, in this order.
            var doc = Service.Xml("GetState_XML", "IntCountyID", "2");
            Assert.Equal(new[] { "Gujarat", "Maharashtra" }, doc.SelectNodes("/TABLE/ROW/STATENAME").Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
        }

        [Fact]
        public void GetCityListsTheCitiesOfOneStateOnly()
        {
            string[] cities = Column(Service.Json("GetCity_JSON", "IntStateID", "4"), "CITYNAME");
            // State 4 gives exactly these two cities, in this order.
            Assert.Equal(new[] { "Mumbai", "Pune" }, cities);
        }

        [Fact]
        public void GetPhoneCodeGivesEachCountryItsCode()
        {
            JObject reply = Service.Json("GetPhoneCode_JSON");
            // First throws if no row matches, so a missing country fails the test too; the code is
            // found by name and by COUNTRY_ID alike.
            Assert.Equal("+91", (string)reply["ROW"].First(r => (string)r["COUNTRYNAME"] == "India")["PHONECODE"]);
            Assert.Equal("+1", (string)reply["ROW"].First(r => (string)r["COUNTRY_ID"] == "1")["PHONECODE"]);
        }

        [Fact]
        public void GetSellerListListsTheCompanysSellers()
        {
            JObject reply = Service.Json("GetSellerList_JSON");
            Assert.Contains("sam.seller@store.example", Column(reply, "SELLEREMAILID"));
            Assert.Contains("nina.novak@store.example", Column(reply, "SELLEREMAILID"));
        }

        [Fact]
        public void GetMappingListNarrowsTheSellersByFilterText()
        {
            // An empty filter lists every seller, while a filter text keeps only the matching
            // names and drops the other seller.
            Assert.Contains("Nina Novak", Column(Service.Json("GetMappingList_JSON", "LedgerType", "SELLER", "FilterText", "", "StrMappingId", "0"), "LEDGERNAME"));
            string[] names = Column(Service.Json("GetMappingList_JSON", "LedgerType", "SELLER", "FilterText", "sam", "StrMappingId", "0"), "LEDGERNAME");
            Assert.Contains("Sam Seller", names);
            Assert.DoesNotContain("Nina Novak", names);
        }

        [Fact]
        public void GetStockAlbumGivesTheAlbumAndItsStonesInOrder()
        {
            // The album's own row comes in ROW and its stones in ROW1, in album order.
            JObject reply = Service.Json("GetStockAlbum_JSON", "AlbumID", "A1B00000-0000-4000-8000-000000000002");
            Assert.Equal("Matched pairs", (string)reply["ROW"][0]["ALBUMNAME"]);
            Assert.Equal(new[] { "S1009", "S1010", "S1011", "S1012" }, reply["ROW1"].Select(r => (string)r["STONENO"]));
            // An album ID that is not a GUID gives return code 0.
            Assert.Equal("0", Service.ReturnCode(Service.Json("GetStockAlbum_JSON", "AlbumID", "no-such-album")));
        }

        [Fact]
        public void AppointmentIsStoredForTheStone()
        {
            JObject reply = Service.Json("Appointment_JSON", Service.Login().With("Stock_ID", Stone, "Cabin_ID", "C2",
                "AppointmentDate", "2026-03-02", "Remark", "Morning please, café side", "IPAdress", "127.0.0.1"));
            Assert.Equal("1", Service.ReturnCode(reply));
            JToken row = reply["ROW"][0];
            Assert.Equal("S1005", (string)row["STONENO"]);
            Assert.Equal("C2", (string)row["CABIN_ID"]);
            // The reply's length counts UTF-8 bytes, so a non-ASCII remark comes back whole.
            Assert.Equal("Morning please, café side", (string)row["REMARK"]);
            // APPOINTMENTDATE comes back as a date value at midnight of the booked day.
            Assert.Equal(new System.DateTime(2026, 3, 2), (System.DateTime)row["APPOINTMENTDATE"]);
        }

        [Fact]
        public void AppointmentIsRefusedForAWrongTokenOrAnUnknownStone()
        {
            Session session = Service.Login();
            // The form without a stock, so each call appends the Stock_ID pair it tests.
            string[] form = { "Cabin_ID", "C1", "AppointmentDate", "2026-03-02", "Remark", "", "IPAdress", "127.0.0.1" };
            JObject wrongToken = Service.Json("Appointment_JSON", new Session { Party_ID = session.Party_ID, Token = "wrong" }
                .With(form.Concat(new[] { "Stock_ID", Stone }).ToArray()));
            Assert.Equal("0", Service.ReturnCode(wrongToken));
            // A refused booking carries no ROW table.
            Assert.Null(wrongToken["ROW"]);
            // This ID must be refused as an unknown stone.
            JObject unknownStone = Service.Json("Appointment_JSON", session.With(form.Concat(new[] { "Stock_ID", "570C0000-0000-4000-8000-0000000000FF" }).ToArray()));
            Assert.Equal("0", Service.ReturnCode(unknownStone));
        }
    }
}

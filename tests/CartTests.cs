/*
 * Drives cart, wish list, order and enquiry calls for the seeded client. It checks both the JSON
 * replies and the mails sent to the client's address. Stones builds the NewDataSet list of
 * Stock_IDs from two-digit stone numbers, and StoneNos reads the PARTYSTOCKNO column back, so a
 * test adds stones, lists them and checks which numbers remain. The order test must use stones no
 * other test touches, because confirming makes them sold and a second confirm is refused.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Cart, wish list, orders and enquiries of the seeded client. The order confirms S1006 and
    /// S1007, which are SOLD afterwards; the other tests use S1001..S1005.
    /// </summary>
    public class CartTests
    {
        /// <summary>
        /// The seeded client's mailbox. Every mail check reads this one mailbox, so it holds mails
        /// from all of these tests.
        /// </summary>
        const string Email = "chris.client@client.example";

        static string Stones(params int[] numbers)
        {
            // Unlike the bid lists, these carry no Bid_ID. Stones(1, 2) gives two Table1 elements,
            // with Stock_IDs ending 01 and 02.
            return "<NewDataSet>" + string.Concat(numbers.Select(n => "<Table1><Stock_ID>" + StockId(n) + "</Stock_ID></Table1>")) + "</NewDataSet>";
        }

        static string StockId(int n)
        {
            // Pads to two digits, so 4 ends in 04 and 99 ends in 99.
            return "570C0000-0000-4000-8000-0000000000" + n.ToString("00");
        }

        static string[] StoneNos(JToken rows)
        {
            return rows.Select(r => (string)r["PARTYSTOCKNO"]).ToArray();
        }

        static bool Mailed(string subject, params string[] texts)
        {
            // Any rather than Single, because the shared mailbox holds other mails. A match needs
            // the subject and every given text in the same mail.
            return Service.Mails(Email).Any(m => m.Contains(subject) && texts.All(m.Contains));
        }

        [Fact]
        public void CartTakesStonesMailsThemAndLetsOneGo()
        {
            Session s = Service.Login();
            Assert.Equal("1", Service.ReturnCode(Service.Json("CartInsert_JSON", s.With("XmlStr", Stones(1, 2)))));
            Assert.True(Mailed("Stones added to your cart", "S1001", "S1002"));
            Assert.Equal("1", Service.ReturnCode(Service.Json("CartDelete_JSON", s.With("XmlStr", Stones(2)))));
            JObject cart = Service.Json("GetMYCart_JSON", s.With("FromDate", "2020-01-01", "ToDate", "2099-12-31",
                "PageNo", "1", "PageSize", "50", "Maincatagory", ""));
            Assert.Contains("S1001", StoneNos(cart["ROW"]));
            Assert.DoesNotContain("S1002", StoneNos(cart["ROW"]));
            // TOTALRECORDS in ROW1 must equal the rows returned; with PageSize 50 this holds while
            // the cart has at most 50 stones.
            Assert.Equal(cart["ROW"].Count(), (int)cart["ROW1"][0]["TOTALRECORDS"]);
        }

        [Fact]
        public void WishListAddsListsAndRemovesStones()
        {
            Session s = Service.Login();
            string[] dates = { "FromDate", "2020-01-01", "ToDate", "2099-12-31", "PageNo", "1" };
            Assert.Equal("1", Service.ReturnCode(Service.Json("WishlistInsert_JSON", s.With("XmlStr", Stones(3, 4)))));
            Assert.True(Mailed("Stones added to your wish list", "S1003"));
            Assert.Contains("S1003", StoneNos(Service.Json("GetMYWishList_JSON", s.With(dates))["ROW"]));
            Assert.Equal("1", Service.ReturnCode(Service.Json("WishlistDelete_JSON", s.With("XmlStr", Stones(3, 4)))));
            // Only the two removed stones are checked, so other stones in the list don't affect
            // the test.
            Assert.Empty(StoneNos(Service.Json("GetMYWishList_JSON", s.With(dates))["ROW"]).Intersect(new[] { "S1003", "S1004" }));
        }

        [Fact]
        public void ConfirmedOrderIsListedDetailedChartedAndItsStonesAreSold()
        {
            Session s = Service.Login();
            JObject reply = Service.Json("ConfirmOrder_JSON", s.With("XmlStr", Stones(6, 7), "Remark", "test order",
                "Company_ID", "C162A0B4-847B-ED11-B5A1-BC8556DC00FD"));
            Assert.Equal("1", Service.ReturnCode(reply));
            Assert.True(Mailed("Your order is confirmed", "S1006", "S1007"));
            // The first run of digits in the return message is taken as the order number.
            string orderNo = Regex.Match((string)reply["ZMESSAGE"][0]["RETURNMESSAGE"], @"\d+").Value;

            JObject list = Service.Json("GetMyPurchaseList_JSON", s.With("OrderNo", orderNo,
                "FromDate", "2020-01-01", "ToDate", "2099-12-31", "PageNo", "1"));
            // Filtered by that number, the purchase list has one row covering the two stones.
            Assert.Equal(2, (int)list["ROW"].Single()["TOTALPCS"]);
            JObject detail = Service.Json("GetMyPurchaseDetail_JSON", s.With("OrderID", (string)list["ROW"][0]["ORDER_ID"], "PageNo", "1"));
            Assert.Equal(new[] { "S1006", "S1007" }, StoneNos(detail["ROW"]));

            JObject chart = Service.Json("GetMyPurchaseChart_JSON", s.With("XAxis", "SHAPE", "YAxis", "PCS",
                "FromDate", "2020-01-01", "ToDate", "2099-12-31", "PageNo", "1"));
            Assert.Contains(chart["ROW"], r => (string)r["XVALUE"] == "CUSHION" && (int)r["YVALUE"] >= 1);

            // S1006 was sold by the order above, so confirming it again gives "0".
            Assert.Equal("0", Service.ReturnCode(Service.Json("ConfirmOrder_JSON", s.With("XmlStr", Stones(6), "Remark", "",
                "Company_ID", "C162A0B4-847B-ED11-B5A1-BC8556DC00FD"))));
        }

        [Fact]
        public void EnquiryIsSavedAndMailed()
        {
            Session s = Service.Login();
            Service.UseDatabase();
            // Calls BusLib.Login.EnquiryInsert in process after UseDatabase, with the session's
            // Party_ID and Token, and gets a DataSet back instead of JSON.
            var ds = new BusLib.Login().EnquiryInsert(Stones(4), "NATURAL", "", "", "Chris", "Client", "Client Gems Ltd",
                "1", "Anytown", "+1-555-555-0120", "Is it eye clean?", s.Party_ID, s.Token, "WEB", "1.0");
            // Assert.Equal compares as objects here, so RETURNCODE must hold the string "1", not a
            // number.
            Assert.Equal("1", ds.Tables[0].Rows[0]["RETURNCODE"]);
            Assert.EndsWith("also sent you email", (string)ds.Tables[0].Rows[0]["RETURNMESSAGE"]);
            Assert.True(Mailed("Your enquiry", "S1004", "Your Enquiry No."));
        }

        [Fact]
        public void CartRefusesAWrongTokenAndAStoneNotInStock()
        {
            Session s = Service.Login();
            // The pairs are written out by hand, because With would send the session's real token.
            Assert.Equal("0", Service.ReturnCode(Service.Json("CartInsert_JSON", "XmlStr", Stones(5), "Party_ID", s.Party_ID,
                "Token", "wrong", "Source", "WEB", "Version", "1.0")));
            // Stock_ID ending 99 is not a stock stone, so the insert is refused.
            Assert.Equal("0", Service.ReturnCode(Service.Json("CartInsert_JSON", s.With("XmlStr", Stones(99)))));
        }
    }
}

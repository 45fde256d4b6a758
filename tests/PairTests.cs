/*
 * Works the match-pair service end to end with a logged-in session: pair search, saved pair
 * searches, the pair cart, pair orders and refusal of lists that split a pair. Replies are read
 * through Pairs, which fails unless rows arrive two by two with a shared pair number, and the mail
 * checks scan what was sent to the client's address.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Matched pairs of the seeded client. The cart takes P1 (S1009+S1010) and P2 (S1011+S1012),
    /// which stay in stock; the order sells P3 (S1021+S1022) and P4 (S1023+S1024).
    /// </summary>
    public class PairTests
    {
        const string Email = "chris.client@client.example";
        /// <summary>
        /// A date range wide enough to cover every seeded and new record, on page 1.
        /// </summary>
        static readonly string[] Dates = { "FromDate", "2020-01-01", "ToDate", "2099-12-31", "PageNo", "1" };

        static string Stones(params int[] numbers)
        {
            return "<NewDataSet>" + string.Concat(numbers.Select(n => "<Table1><Stock_ID>570C0000-0000-4000-8000-0000000000"
                + n.ToString("00") + "</Stock_ID></Table1>")) + "</NewDataSet>";
        }

        static string[] Column(JToken rows, string name)
        {
            return rows.Select(r => (string)r[name]).ToArray();
        }

        // The pair numbers of rows that must come two by two, one number a pair.
        static string[] Pairs(JToken rows)
        {
            // For PAIRNO P1, P1, P2, P2 this returns P1, P2; an odd count or two unlike neighbours
            // fails the test.
            string[] pairs = Column(rows, "PAIRNO");
            Assert.Equal(0, pairs.Length % 2);
            Assert.All(Enumerable.Range(0, pairs.Length / 2), i => Assert.Equal(pairs[2 * i], pairs[2 * i + 1]));
            return pairs.Where((p, i) => i % 2 == 0).ToArray();
        }

        static bool Mailed(string subject, params string[] texts)
        {
            // True when any one mail to the client holds the subject and every given text.
            return Service.Mails(Email).Any(m => m.Contains(subject) && texts.All(m.Contains));
        }

        static JObject Search(Session s, string sort, string stoneNo, string searchName = "")
        {
            // SAVEDSEARCH with a name stores the search under that name, and a stone number
            // narrows the result to that stone's pair.
            return Service.Json("GetSearchDiamondMatchPair_JSON", s.With("XmlStr", "", "Sort", sort, "PageNo", "1", "PageSize", "0",
                "SearchType", "SAVEDSEARCH", "SearchName", searchName, "SearchStoneNo", stoneNo));
        }

        [Fact]
        public void ParameterOffersTheFilterValuesAndThePairsInStock()
        {
            JObject reply = Service.Json("GetParameterMatchPair_JSON", Service.Login().With());
            Assert.Contains(reply["ROW"], r => (string)r["PARATYPE"] == "SHAPE" && (string)r["PARANAME"] == "OVAL");
            // ROW1 holds the pair count, at least 2 here.
            Assert.True((int)reply["ROW1"][0]["PAIRCOUNT"] >= 2);
        }

        [Fact]
        public void SearchGivesTheTwoStonesOfEachPairSideBySide()
        {
            Session s = Service.Login();
            JToken rows = Search(s, "CARAT DESC", "")["ROW"];
            // The pairs found must be among P1 and P2, so the sold pairs never show.
            Assert.Superset(new[] { "P1", "P2" }.ToHashSet(), Pairs(rows).ToHashSet());
            // Even rows are the first stone of each pair, and their carats must fall in descending
            // order.
            decimal[] firsts = rows.Where((r, i) => i % 2 == 0).Select(r => (decimal)r["CARAT"]).ToArray();
            Assert.Equal(firsts.OrderByDescending(c => c), firsts);
            string name = "Pair " + System.Guid.NewGuid();
            // Searching one stone number gives both stones of its pair, and the unique name lets
            // the saved search be found below.
            Assert.Equal(new[] { "S1011", "S1012" }, Column(Search(s, "", "S1012", name)["ROW"], "PARTYSTOCKNO"));
            Assert.Contains(Service.Json("GetSavedSearchList_JSON", s.With("PageNo", "1"))["ROW"],
                r => (string)r["SEARCHNAME"] == name && (string)r["SEARCHSTONENO"] == "S1012");
        }

        [Fact]
        public void PairCartTakesTwoPairsListsThemAndLetsOneGo()
        {
            Session s = Service.Login();
            // The cart list takes the wide dates, page 1 and page size 0.
            string[] list = s.With(Dates.Concat(new[] { "PageSize", "0" }).ToArray());
            Assert.Equal("1", Service.ReturnCode(Service.Json("MatchPairCartInsert_JSON", s.With("XmlStr", Stones(9, 10, 11, 12)))));
            Assert.True(Mailed("Stones added to your cart", "S1009", "S1012"));
            Assert.Superset(new[] { "P1", "P2" }.ToHashSet(), Pairs(Service.Json("GetMatchPairCart_JSON", list)["ROW"]).ToHashSet());
            // Deleting both stones of P2, in reverse order, removes that pair and leaves P1.
            Assert.Equal("1", Service.ReturnCode(Service.Json("MatchPairCartDelete_JSON", s.With("XmlStr", Stones(12, 11)))));
            string[] pairs = Pairs(Service.Json("GetMatchPairCart_JSON", list)["ROW"]);
            Assert.Contains("P1", pairs);
            Assert.DoesNotContain("P2", pairs);
        }

        [Fact]
        public void PairOrderIsListedAndDetailedPairByPair()
        {
            Session s = Service.Login();
            // The stones are sent out of pair order, 21, 23, 24, 22, and the order is still
            // accepted.
            JObject reply = Service.Json("MatchPairConfirmOrder_JSON", s.With("XmlStr", Stones(21, 23, 24, 22), "Remark", "pairs",
                "Company_ID", "C162A0B4-847B-ED11-B5A1-BC8556DC00FD"));
            Assert.Equal("1", Service.ReturnCode(reply));
            Assert.True(Mailed("Your order is confirmed", "S1021", "S1024"));
            // The order number is the first run of digits in the confirmation message.
            string orderNo = Regex.Match((string)reply["ZMESSAGE"][0]["RETURNMESSAGE"], @"\d+").Value;

            JToken order = Service.Json("GetMyMatchPairPurchase_JSON", s.With(Dates.Concat(new[] { "OrderNo", orderNo }).ToArray()))["ROW"].Single();
            Assert.Equal(4, (int)order["TOTALPCS"]);
            JToken lines = Service.Json("GetMatchPairPurchaseDetail_JSON", s.With("OrderID", (string)order["ORDER_ID"], "PageNo", "1"))["ROW"];
            // Detail lines come back grouped by pair, whatever order the stones were sent in.
            Assert.Equal(new[] { "S1021", "S1022", "S1023", "S1024" }, Column(lines, "PARTYSTOCKNO"));
        }

        [Fact]
        public void ListsThatSplitAPairAreRefused()
        {
            Session s = Service.Login();
            JObject reply = Service.Json("MatchPairCartInsert_JSON", s.With("XmlStr", Stones(9)));
            // A stone sent without its partner is refused with this message.
            Assert.Equal("Select both stones of every pair", (string)reply["ZMESSAGE"][0]["RETURNMESSAGE"]);
            // A list with one whole pair and one lone stone is refused as a whole, so stone 11 of
            // the whole pair stays available.
            Assert.Equal("0", Service.ReturnCode(Service.Json("MatchPairConfirmOrder_JSON", s.With("XmlStr", Stones(11, 12, 9),
                "Remark", "", "Company_ID", "C162A0B4-847B-ED11-B5A1-BC8556DC00FD"))));
            JToken stone = Service.Json("GetSearchDiamondDetail_JSON", s.With("Stock_ID", "570C0000-0000-4000-8000-000000000011", "IsBid", "0"))["ROW"][0];
            Assert.Equal("AVAILABLE", (string)stone["STOCKSTATUS"]);
        }
    }
}

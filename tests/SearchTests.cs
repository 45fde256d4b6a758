/*
 * Runs stock searches through the service with a logged-in session and checks them against each
 * other: list against count, page against full list, dashboard and chart against counts, saved and
 * recent searches against what was searched. The Search helper sends the full set of form fields
 * that every search method takes, so each test varies only the filter XML, paging, sort and search
 * type.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Stock search over the seeded stones. Other tests may sell stones, so the assertions check
    /// what every row must satisfy, or compare one reply with another, rather than fixed counts.
    /// </summary>
    public class SearchTests
    {
        /// <summary>
        /// A filter for round stones, reused as saved-search text and in the chart check.
        /// </summary>
        const string Round = "<NewDataSet><Table1><SHAPE>ROUND</SHAPE></Table1></NewDataSet>";

        static string StockId(int n)
        {
            // Pads to two digits, so 5 gives an ID ending in 05.
            return "570C0000-0000-4000-8000-0000000000" + n.ToString("00");
        }

        static JObject Search(Session s, string method, string xml, string pageNo = "1", string pageSize = "0",
            string sort = "", string searchType = "", string searchName = "")
        {
            // Page size 0 is taken as the whole result, which the paging test relies on.
            return Service.Json(method, s.With("XmlStr", xml, "DemandXmlStr", "", "Sort", sort, "PageNo", pageNo,
                "PageSize", pageSize, "SearchType", searchType, "SearchName", searchName, "SearchStoneNo", "", "pageType", ""));
        }

        static int Count(Session s, string xml)
        {
            // The count methods reply with one ROW holding TOTALCOUNT.
            return (int)Search(s, "GetSearchDiamondCount_JSON", xml)["ROW"][0]["TOTALCOUNT"];
        }

        static string[] StoneNos(JToken rows)
        {
            return rows.Select(r => (string)r["PARTYSTOCKNO"]).ToArray();
        }

        [Fact]
        public void ParameterOffersTheFilterValuesAndCaratGroups()
        {
            JObject reply = Service.Json("GetParameter_JSON", Service.Login().With("Maincatagory", "NATURAL"));
            // ROW holds filter values by type, ROW1 the carat groups and ROW2 the carat bounds.
            Assert.Contains(reply["ROW"], r => (string)r["PARATYPE"] == "SHAPE" && (string)r["PARANAME"] == "ROUND");
            Assert.Contains(reply["ROW"], r => (string)r["PARATYPE"] == "CATEGORY" && (string)r["PARANAME"] == "NATURAL");
            Assert.Contains(reply["ROW1"], r => (string)r["CARATGROUP"] == "1.00-1.49");
            Assert.True((decimal)reply["ROW2"][0]["MAXCARAT"] >= (decimal)reply["ROW2"][0]["MINCARAT"]);
        }

        [Fact]
        public void SearchKeepsOnlyTheStonesTheFilterMatches()
        {
            // COLOR lists D, E and F with uneven spacing, and the check treats TOCARAT 1.01 as an
            // inclusive upper bound.
            JObject reply = Search(Service.Login(), "GetSearchDiamond_JSON",
                "<NewDataSet><Table1><SHAPE>ROUND</SHAPE><COLOR>D, E,F</COLOR><TOCARAT>1.01</TOCARAT></Table1></NewDataSet>");
            Assert.NotEmpty(reply["ROW"]);
            Assert.All(reply["ROW"], r => Assert.True((string)r["SHAPENAME"] == "ROUND"
                && "DEF".Contains((string)r["COLORNAME"]) && (decimal)r["CARAT"] <= 1.01m));
            // S1003 falls outside this filter.
            Assert.DoesNotContain("S1003", StoneNos(reply["ROW"]));
        }

        [Fact]
        public void SecondPageHoldsTheNextRowsOfTheSortedResult()
        {
            Session s = Service.Login();
            JToken all = Search(s, "GetSearchDiamond_JSON", "", sort: "CARAT DESC")["ROW"];
            JToken page = Search(s, "GetSearchDiamond_JSON", "", "2", "2", "CARAT DESC")["ROW"];
            // Page 2 of size 2 must be the third and fourth rows of the full sorted list.
            Assert.Equal(StoneNos(all).Skip(2).Take(2), StoneNos(page));
            Assert.True((decimal)all[0]["CARAT"] >= (decimal)all[1]["CARAT"]);
        }

        [Theory]
        [InlineData("GetSearchDiamondNewArrival_JSON", "ISNEWARRIVAL")]
        [InlineData("GetSearchDiamondExclusive_JSON", "ISEXCLUSIVE")]
        public void NewArrivalAndExclusiveSearchesGiveOnlyTheirStones(string method, string flag)
        {
            JObject reply = Search(Service.Login(), method, "");
            Assert.NotEmpty(reply["ROW"]);
            // Each method keeps only the rows whose flag is 1.
            Assert.All(reply["ROW"], r => Assert.Equal(1, (int)r[flag]));
        }

        [Fact]
        public void CountEqualsTheRowsOfTheSameSearch()
        {
            Session s = Service.Login();
            string xml = "<NewDataSet><Table1><SHAPE>ROUND,OVAL</SHAPE></Table1></NewDataSet>";
            // The count method must agree with the number of rows the same filter returns.
            Assert.Equal(Search(s, "GetSearchDiamond_JSON", xml)["ROW"].Count(), Count(s, xml));
        }

        [Fact]
        public void DetailGivesOneStoneAndRefusesAnUnknownOne()
        {
            Session s = Service.Login();
            JToken row = Service.Json("GetSearchDiamondDetail_JSON", s.With("Stock_ID", StockId(5), "IsBid", "0"))["ROW"][0];
            Assert.Equal("S1005", (string)row["PARTYSTOCKNO"]);
            // 23040.00 is the seeded memo amount of stone 5.
            Assert.Equal(23040.00m, (decimal)row["MEMOAMOUNT"]);
            Assert.Equal("0", Service.ReturnCode(Service.Json("GetSearchDiamondDetail_JSON",
                s.With("Stock_ID", "570C0000-0000-4000-8000-0000000000FF", "IsBid", "0"))));
        }

        [Fact]
        public void CompareShowsTheChosenStonesInTheirOrder()
        {
            string xml = "<NewDataSet><Table1><Stock_ID>" + StockId(5) + "</Stock_ID></Table1><Table1><Stock_ID>"
                + StockId(1) + "</Stock_ID></Table1></NewDataSet>";
            var doc = Service.Xml("CompareDiamond_XML", Service.Login().With("XmlStr", xml, "Sort", "", "PageNo", "1",
                "SearchType", "", "SearchName", ""));
            // The rows follow the order of the stock IDs in the XML, 5 before 1, not the order of
            // the stock numbers.
            Assert.Equal(new[] { "S1005", "S1001" },
                doc.SelectNodes("/TABLE/ROW/PARTYSTOCKNO").Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
        }

        [Fact]
        public void EverySavedSearchIsListedAndTheOldestDeleted()
        {
            Session s = Service.Login();
            string name = "Rounds " + Guid.NewGuid();
            // i runs from 10 down to 0, saving names suffixed 10 to 1 and the bare name last,
            // eleven in all.
            for (int i = 10; i >= 0; i--)
            {
                Search(s, "GetSearchDiamond_JSON", Round, searchType: "SAVEDSEARCH", searchName: name + (i > 0 ? " " + i : ""));
            }
            JToken list = Service.Json("GetSavedSearchList_JSON", s.With("PageNo", "1"))["ROW"];
            Assert.Equal(11, list.Count(r => ((string)r["SEARCHNAME"]).StartsWith(name)));
            JToken saved = list.Single(r => (string)r["SEARCHNAME"] == name);
            Assert.Equal(Round, (string)saved["XMLSTR"]);
            // The delete takes the saved row's SEARCH_ID with the session fields, and the same
            // array is reused to delete twice.
            string[] delete = s.With("Search_ID", (string)saved["SEARCH_ID"]);
            Assert.Equal("1", Service.ReturnCode(Service.Json("SaveSearchDelete_JSON", delete)));
            Assert.DoesNotContain(Service.Json("GetSavedSearchList_JSON", s.With("PageNo", "1"))["ROW"],
                r => (string)r["SEARCHNAME"] == name);
            // A second delete of the same ID finds nothing and gives 0.
            Assert.Equal("0", Service.ReturnCode(Service.Json("SaveSearchDelete_JSON", delete)));
        }

        [Fact]
        public void RecentListStartsWithTheLastSearch()
        {
            Session s = Service.Login();
            // Random.Next(3, 9) gives 3 to 8, varying TOCARAT so that row 0 is less likely to
            // match a search left by an earlier run.
            string xml = "<NewDataSet><Table1><FROMCARAT>0.3</FROMCARAT><TOCARAT>" + new Random().Next(3, 9) + "</TOCARAT></Table1></NewDataSet>";
            Search(s, "GetSearchDiamondExclusive_JSON", xml);
            JToken recent = Service.Json("GetRecentSearchList_JSON", s.With("PageNo", "1"))["ROW"][0];
            Assert.Equal(xml, (string)recent["XMLSTR"]);
            // A search through the exclusive method is recorded with ISEXCLUSIVE 1.
            Assert.Equal(1, (int)recent["ISEXCLUSIVE"]);
        }

        [Fact]
        public void DashboardCountsTheStockInSearch()
        {
            Session s = Service.Login();
            JToken row = Service.Json("GetDashboardCount_JSON", s.With("Maincatagory", ""))["ROW"][0];
            // Total stones equal the count with an empty filter.
            Assert.Equal(Count(s, ""), (int)row["TOTALSTONE"]);
            // New arrivals equal the TOTALCOUNT in ROW1 of the new-arrival search.
            Assert.Equal((int)Search(s, "GetSearchDiamondNewArrival_JSON", "")["ROW1"][0]["TOTALCOUNT"], (int)row["NEWARRIVAL"]);
        }

        [Fact]
        public void ShapeChartSplitsTheStockByShape()
        {
            Session s = Service.Login();
            JToken rows = Service.Json("GetDashboardStockChart_JSON", s.With("ChartType", "SHAPE"))["ROW"];
            // Shape slices add up to the whole stock, and the ROUND slice equals the ROUND count.
            Assert.Equal(Count(s, ""), rows.Sum(r => (int)r["STONECOUNT"]));
            Assert.Equal(Count(s, Round), (int)rows.Single(r => (string)r["NAME"] == "ROUND")["STONECOUNT"]);
        }

        [Fact]
        public void RapaportListsTheRowsOfOneShape()
        {
            JToken rows = Service.Json("GetRapaport_JSON", Service.Login().With("Shape", "ROUND", "CaratGroup", "", "PageNo", "1"))["ROW"];
            // More than one row, and every row ROUND.
            Assert.True(rows.Count() > 1);
            Assert.All(rows, r => Assert.Equal("ROUND", (string)r["SHAPE"]));
        }

        [Fact]
        public void RapCalcPricesFromItsRapaportRow()
        {
            Session s = Service.Login();
            JToken rap = Service.Json("GetRapaport_JSON", s.With("Shape", "ROUND", "CaratGroup", "1.00-1.49", "PageNo", "1"))["ROW"]
                .Single(r => (string)r["COLOR"] == "E" && (string)r["CLARITY"] == "VS1");
            Assert.Equal(11500m, (decimal)rap["RAPPRICE"]);
            JToken calc = Service.Json("GetRapCalc_JSON", s.With("Shape", "ROUND", "Color", "E", "Clarity", "VS1", "Carat", "1.01",
                "Cut", "EX", "Pol", "EX", "Sym", "VG", "FL", "FAINT", "Discount", "-25"))["ROW"][0];
            Assert.Equal(8625.00m, (decimal)calc["PRICEPERCARAT"]);   // 11500 * (100 - 25) / 100
            Assert.Equal(8711.25m, (decimal)calc["AMOUNT"]);          // 8625 * 1.01
            JToken stone = Service.Json("GetSearchDiamondDetail_JSON", s.With("Stock_ID", StockId(2), "IsBid", "0"))["ROW"][0];
            // Stone 2's memo amount must equal the calculated amount, 8711.25.
            Assert.Equal((decimal)calc["AMOUNT"], (decimal)stone["MEMOAMOUNT"]);
        }

        [Fact]
        public void WrongTokenIsRefused()
        {
            Session s = Service.Login();
            // Only the token is changed, and the party stays valid.
            s.Token = "wrong";
            JObject reply = Search(s, "GetSearchDiamond_JSON", Round);
            Assert.Equal("0", Service.ReturnCode(reply));
            // A refused search carries no ROW table, and recent searches are refused the same way.
            Assert.Null(reply["ROW"]);
            Assert.Equal("0", Service.ReturnCode(Service.Json("GetRecentSearchList_JSON", s.With("PageNo", "1"))));
        }
    }
}

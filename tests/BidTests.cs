/*
 * Exercises the bid calls for the seeded client. Each test logs in, builds a stone list as
 * NewDataSet XML with Stones, and sends it through Service.Json with the session fields added by
 * With. It then reads back return codes, rows or mails. Every Table1 carries both the term
 * (Bid_ID) and the stone, because bids are kept per term and stone. The export tests download the
 * workbook from the returned path and read its cells with EPPlus. All tests share one client and
 * term 1, so most assertions look for their own stone rather than exact totals.
 */
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Bids of the seeded client in the running term 1 on the stones of db/70_bids.sql (B1001 to
    /// B1003, Stock_ID ...B01 to ...B03); term 2 is over. Each test uses its own stone or list.
    /// </summary>
    public class BidTests
    {
        static string StockId(int n)
        {
            // Appends one digit, so StockId(2) ends in ...B02. The tests use 1 to 3.
            return "570C0000-0000-4000-8000-000000000B0" + n;
        }

        // One Table1 per stone of term bidId, with extra elements such as "<BID_PC>5000</BID_PC>".
        static string Stones(int bidId, string extra, params int[] nos)
        {
            // With no numbers this gives an empty NewDataSet. The extra text goes in unchanged
            // after Stock_ID, so it must be well-formed XML.
            return "<NewDataSet>" + string.Concat(nos.Select(n => "<Table1><Bid_ID>" + bidId + "</Bid_ID><Stock_ID>" + StockId(n)
                + "</Stock_ID>" + extra + "</Table1>")) + "</NewDataSet>";
        }

        static string[] StoneNos(JToken rows)
        {
            // Stone numbers in reply order. A row without PARTYSTOCKNO gives a null entry.
            return rows.Select(r => (string)r["PARTYSTOCKNO"]).ToArray();
        }

        static JToken MyBids(Session s)
        {
            // Every caller reads term 1's bids with the same paging values and matches stones by
            // PARTYSTOCKNO.
            return Service.Json("BidGetMyBidDetail_JSON", s.With("Bid_ID", "1", "PageNo", "1", "PageSize", "0"))["ROW"];
        }

        [Fact]
        public void StatusAndTermsGiveTheRunningTermOnly()
        {
            Session s = Service.Login();
            JObject status = Service.Json("GetBidStatus_JSON", s.With("StockCategory", ""));
            Assert.Equal("1", Service.ReturnCode(status));
            // The three seeded stones are in term 1; >= allows term 1 to hold more stones.
            Assert.True((int)status["ROW"].Single(r => (int)r["BID_ID"] == 1)["STONECOUNT"] >= 3);
            JToken terms = Service.Json("GetBidTerms_JSON", s.With())["ROW"];
            // Term 2 is over, so only term 1 is listed.
            Assert.Equal(new[] { 1 }, terms.Select(r => (int)r["BID_ID"]));
        }

        [Fact]
        public void BidSearchGivesOnlyTheStonesOpenToBidAndIsSavedByName()
        {
            Session s = Service.Login();
            // The Guid keeps the saved search name distinct on every run, so the list check below
            // finds this run's entry.
            string name = "Bids " + System.Guid.NewGuid();
            JObject reply = Service.Json("BidGetSearchDiamond_JSON", s.With("XmlStr", "", "DemandXmlStr", "", "Sort", "",
                "PageNo", "1", "PageSize", "0", "SearchType", "SAVEDSEARCH", "SearchName", name, "SearchStoneNo", ""));
            // Sorted first because the reply order is not asserted; exactly the three open stones
            // must come back.
            Assert.Equal(new[] { "B1001", "B1002", "B1003" }, StoneNos(reply["ROW"]).OrderBy(n => n));
            Assert.Equal(3, (int)reply["ROW1"][0]["TOTALCOUNT"]);
            Assert.Contains(Service.Json("GetSavedSearchList_JSON", s.With("PageNo", "1"))["ROW"], r => (string)r["SEARCHNAME"] == name);
        }

        [Fact]
        public void BidIsPlacedSummedDetailedAndWithdrawn()
        {
            Session s = Service.Login();
            // Only BID_BACK is sent, so the reply has to derive BID_PC from the asked price.
            JObject reply = Service.Json("BidInsert_JSON", s.With("XmlStr", Stones(1, "<BID_BACK>-35</BID_BACK>", 1)));
            Assert.Equal("1", Service.ReturnCode(reply));
            Assert.Equal(4550m, (decimal)reply["ROW"][0]["BID_PC"]);   // 7000 * (100 - 35) / 100
            Assert.True((int)Service.Json("BidGetMyBidSummary_JSON", s.With("PageNo", "1", "PageSize", "10"))["ROW"]
                .Single(r => (int)r["BID_ID"] == 1)["TOTALPCS"] >= 1);
            JToken bid = MyBids(s).Single(r => (string)r["PARTYSTOCKNO"] == "B1001");
            // The detail row keeps the back sent (-35) and the total value and difference the
            // service stored for B1001.
            Assert.Equal(new[] { -35m, 2275m, -5m }, new[] { (decimal)bid["BID_BACK"], (decimal)bid["BID_TV"], (decimal)bid["BID_DIF"] });
            // A bid is withdrawn by its stone and term, after which B1001 no longer appears in my
            // bids.
            Assert.Equal("1", Service.ReturnCode(Service.Json("BidDelete_JSON", s.With("Stock_ID", StockId(1), "Bid_ID", "1"))));
            Assert.DoesNotContain("B1001", StoneNos(MyBids(s)));
        }

        [Fact]
        public void BidCartTakesListsAndDropsStones()
        {
            Session s = Service.Login();
            // The array is handed to With as its parameters, and both lists send the same paging
            // and date range.
            string[] list = { "Bid_ID", "1", "FromDate", "2020-01-01", "ToDate", "2099-12-31", "PageNo", "1", "PageSize", "0" };
            // B1001 and B1002 are added, then only B1002 is dropped, so the list must keep exactly
            // the first.
            Assert.Equal("1", Service.ReturnCode(Service.Json("BidCartInsert_JSON", s.With("XmlStr", Stones(1, "", 1, 2)))));
            Assert.Equal("1", Service.ReturnCode(Service.Json("BidCartDelete_JSON", s.With("XmlStr", Stones(1, "", 2)))));
            JToken rows = Service.Json("GetBidCart_JSON", s.With(list))["ROW"];
            Assert.Contains("B1001", StoneNos(rows));
            Assert.DoesNotContain("B1002", StoneNos(rows));
        }

        [Fact]
        public void BidWishListAddsListsAndRemovesAStone()
        {
            Session s = Service.Login();
            string[] list = { "PageNo", "1", "FromDate", "2020-01-01", "ToDate", "2099-12-31" };
            Assert.Equal("1", Service.ReturnCode(Service.Json("BidWishlistInsert_JSON", s.With("XmlStr", Stones(1, "", 3)))));
            Assert.Contains("B1003", StoneNos(Service.Json("GetBidWishlist_JSON", s.With(list))["ROW"]));
            Assert.Equal("1", Service.ReturnCode(Service.Json("RemoveFromBidWishList_JSON", s.With("XmlStr", Stones(1, "", 3)))));
            Assert.DoesNotContain("B1003", StoneNos(Service.Json("GetBidWishlist_JSON", s.With(list))["ROW"]));
        }

        [Fact]
        public void BidExportShowsTheBidColumns()
        {
            Session s = Service.Login();
            // Bids 7000 a carat on B1002 so that its export row has bid values. This reply is not
            // checked.
            Service.Json("BidInsert_JSON", s.With("XmlStr", Stones(1, "<BID_PC>7000</BID_PC>", 2)));
            JObject reply = Service.Json("BidExcelExport_JSON", s.With("PageName", "BIDSEARCH", "XmlStr", Stones(1, "", 2, 3),
                "SearchCriteriaXml", "", "DemandXmlStr", "", "IsPrice", "true", "Bid_Id", "1"));
            Assert.Equal("1", Service.ReturnCode(reply));
            byte[] file = new WebClient().DownloadData((string)reply["ROW"][0]["DOWNLOADFILEPATH"]);
            ExcelWorksheet ws = new ExcelPackage(new MemoryStream(file)).Workbook.Worksheets.First();
            // Worksheet cells are 1-based, so the 0-based array holds column c at index c-1.
            string[] headers = Enumerable.Range(1, ws.Dimension.End.Column).Select(c => ws.Cells[1, c].Text).ToArray();
            Assert.Equal(new[] { "BID_BACK", "BID_PC", "BID_TV", "BID_DIF" }, headers.Skip(headers.Length - 4));
            // The last four headers sit at indices Length-4 to Length-1, which are columns
            // Length-3 to Length. With 20 columns, Range(17, 4) gives 17 to 20.
            int[] bidColumns = Enumerable.Range(headers.Length - 3, 4).ToArray();
            // Row 2 is B1002: its stone number in column 2, then its four bid values.
            Assert.Equal(new[] { "B1002", "-33.33", "7000", "7000", "-5.33" },
                new[] { ws.Cells[2, 2].Text }.Concat(bidColumns.Select(c => ws.Cells[2, c].Text)));
            // Row 3 is B1003, which has no bid in term 1, so its back cell is empty.
            Assert.Equal("", ws.Cells[3, bidColumns[0]].Text);
            // The totals row adds up the stones with a bid: -33.33 back, 7000 a carat and in all, 5.33 below the asked discount.
            Assert.Equal(new[] { "-33.33", "7000.00", "7000.00", "-5.33" }, bidColumns.Select(c => ws.Cells[4, c].Text));
            // Term 2 offers B1003 alone.
            reply = Service.Json("BidExcelExport_JSON", s.With("PageName", "BIDSEARCH", "XmlStr", Stones(1, "", 1, 2, 3),
                "SearchCriteriaXml", "", "DemandXmlStr", "", "IsPrice", "true", "Bid_Id", "2"));
            ws = new ExcelPackage(new MemoryStream(new WebClient().DownloadData((string)reply["ROW"][0]["DOWNLOADFILEPATH"]))).Workbook.Worksheets.First();
            // The list names all three stones, yet row 2 is B1003 and row 3 is empty, so stones
            // outside term 2 are left out.
            Assert.Equal(new[] { "B1003", "" }, new[] { ws.Cells[2, 2].Text, ws.Cells[3, 2].Text });
        }

        [Fact]
        public void BidExportMailCarriesTheWorkbook()
        {
            // An empty XmlStr with a search criteria field is sent, and the workbook goes to an
            // outside mailbox.
            JObject reply = Service.Json("BidExcelEmail_JSON", Service.Login().With("PageName", "BIDSEARCH", "XmlStr", "", "SearchCriteriaXml", "",
                "DemandXmlStr", "", "ToEmailID", "bid.reader@client.example", "Comment", "Our bids", "Bid_Id", "1", "IsPrice", "true"));
            // This call is checked by its message text, not by its return code.
            Assert.Equal("Your Email Sent Successfully", (string)reply["ZMESSAGE"][0]["RETURNMESSAGE"]);
            string mail = Assert.Single(Service.Mails("bid.reader@client.example"));
            // The raw mail must carry the workbook as an .xlsx attachment named StockList_
            // followed by non-space text.
            Assert.Matches(@"content-disposition: attachment; filename=StockList_\S+\.xlsx", mail);
        }

        [Fact]
        public void BidIsRefusedOutsideARunningTermAndWithAWrongToken()
        {
            Session s = Service.Login();
            // Term 2 is over, so a bid there is refused even with a price.
            Assert.Equal("0", Service.ReturnCode(Service.Json("BidInsert_JSON", s.With("XmlStr", Stones(2, "<BID_PC>4000</BID_PC>", 3)))));
            // Changing Token on the session makes every later With send the wrong token, so the
            // otherwise valid term 1 bid is refused.
            s.Token = "wrong";
            Assert.Equal("0", Service.ReturnCode(Service.Json("BidInsert_JSON", s.With("XmlStr", Stones(1, "<BID_PC>4000</BID_PC>", 3)))));
        }
    }
}

/*
 * Drives the stock workbook export through the web service and reads each downloaded file back
 * with EPPlus, checking stone rows, the trailing totals row, price columns, pair sums, sheet
 * protection and refusals. Helpers build the stone list, call the export, fetch the file the reply
 * names and read a column by its header. The last three tests call Login's sheet builders directly
 * on hand-made tables, so the formulas they write can be checked.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using BusLib;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    public class ExcelTests
    {
        /// <summary>
        /// Writes one Table1 row per number, each padded to two digits to end a stock ID, so 5
        /// gives an ID ending in 05.
        /// </summary>
        static string Stones(params int[] nos)
        {
            return "<NewDataSet>" + string.Concat(nos.Select(n => "<Table1><Stock_ID>570C0000-0000-4000-8000-0000000000" + n.ToString("00") + "</Stock_ID></Table1>")) + "</NewDataSet>";
        }

        /// <summary>
        /// The flags go as bool.ToString text, True or False; an empty stone list leaves the choice
        /// of stones to the search criteria.
        /// </summary>
        static JObject Export(Session s, string xmlStr, bool isPrice, bool isMatchPair, string searchCriteriaXml = "")
        {
            return Service.Json("ExcelExport_JSON", s.With("PageName", "SEARCH", "XmlStr", xmlStr, "SearchCriteriaXml", searchCriteriaXml, "DemandXmlStr", "",
                "IsPrice", isPrice.ToString(), "IsMatchPair", isMatchPair.ToString()));
        }

        static ExcelWorksheet Open(byte[] file)
        {
            return new ExcelPackage(new MemoryStream(file)).Workbook.Worksheets.First();
        }

        /// <summary>
        /// Fetches the file whose URL is in DOWNLOADFILEPATH of the first row of the named table;
        /// stock exports answer under ROW, the static workbook under Table1.
        /// </summary>
        static ExcelWorksheet Download(JObject reply, string table = "ROW")
        {
            return Open(new WebClient().DownloadData((string)reply[table][0]["DOWNLOADFILEPATH"]));
        }

        static string[] Headers(ExcelWorksheet ws)
        {
            // Header texts of row 1, up to the last used column.
            return Enumerable.Range(1, ws.Dimension.End.Column).Select(c => ws.Cells[1, c].Text).ToArray();
        }

        // The texts under a header, from row 2 to the last row (the totals row).
        static string[] Column(ExcelWorksheet ws, string header)
        {
            int col = System.Array.IndexOf(Headers(ws), header) + 1;
            // End.Row - 1 rows from row 2 cover every data row and the totals row below them.
            return Enumerable.Range(2, ws.Dimension.End.Row - 1).Select(r => ws.Cells[r, col].Text).ToArray();
        }

        [Fact]
        public void ExportDownloadsTheListedStonesWithOrWithoutPrices()
        {
            Session s = Service.Login();
            // This priced export's reply is kept and downloaded only after a second, unpriced
            // export, to show that each export gets its own file.
            JObject reply = Export(s, Stones(1, 5), true, false);
            Assert.Equal("1", Service.ReturnCode(reply));
            ExcelWorksheet ws = Download(Export(s, Stones(1, 5), false, false));
            Assert.Equal(new[] { "S1001", "S1005", "" }, Column(ws, "STONENO"));
            Assert.Empty(Headers(ws).Intersect(new[] { "RATE", "AMT", "DISC" }));

            // The first export's link still serves its own workbook, with the filter on the header row.
            ws = Download(reply);
            Assert.Equal(new[] { "S1001", "S1005", "" }, Column(ws, "STONENO"));
            // Index 2 is the totals row, so this is the summed amount of the two stones.
            Assert.Equal("25490.00", Column(ws, "AMT")[2]);
            Assert.Equal("A1:AA1", ws.AutoFilterAddress.Address);
        }

        [Fact]
        public void ExportWithNoListTakesTheStonesTheSearchFinds()
        {
            ExcelWorksheet ws = Download(Export(Service.Login(), "", true, false, "<NewDataSet><Table1><SHAPE>OVAL</SHAPE></Table1></NewDataSet>"));
            string[] shapes = Column(ws, "SHAPE");
            Assert.Contains("OVAL", shapes);
            // The last row is the totals row, so its SHAPE is left out of the check.
            Assert.All(shapes.Take(shapes.Length - 1), shape => Assert.Equal("OVAL", shape));
        }

        [Fact]
        public void MatchPairExportAddsASumRowAfterEachPair()
        {
            // Only stones 9 and 12 are listed, yet each pair comes whole: 9 brings 10 and 12
            // brings 11.
            ExcelWorksheet ws = Download(Export(Service.Login(), Stones(9, 12), true, true));
            // Each pair is followed by its sum row, and the sheet ends with a grand totals row.
            Assert.Equal(new[] { "S1009", "S1010", "", "S1011", "S1012", "", "" }, Column(ws, "STONENO"));
            // Carats trace the sums: 1 + 1 = 2, 0.7 + 0.71 = 1.41, and the grand total 2 + 1.41 =
            // 3.41 counts each stone once.
            Assert.Equal(new[] { "1", "1", "2", "0.7", "0.71", "1.41", "3.41" }, Column(ws, "CtWt"));
            // A sum row's RATE is its AMT over its CtWt: 13300 / 2 and 5668.20 / 1.41.
            Assert.Equal(new[] { "6650", "6650", "6650", "4020", "4020", "4020" }, Column(ws, "RATE").Take(6));
        }

        [Fact]
        public void ExportRefusesAWrongTokenAndStonesThatDoNotExist()
        {
            Session s = Service.Login();
            Assert.Equal("0", Service.ReturnCode(Export(new Session { Party_ID = s.Party_ID, Token = "wrong" }, Stones(1), true, false)));
            // A stone ID that matches no stock is refused as well, and the reply then carries no
            // ROW table.
            JObject reply = Export(s, Stones(99), true, false);
            Assert.Equal("0", Service.ReturnCode(reply));
            Assert.Null(reply["ROW"]);
        }

        [Fact]
        public void StaticWorkbookDownloadsAsAProtectedSheetAndAFolderThatFailsIsReported()
        {
            JObject reply = Service.Json("ExcelExportStatic_JSON");
            ExcelWorksheet ws = Download(reply, "Table1");
            Assert.StartsWith("StockList_", ws.Name);
            Assert.True(ws.Protection.IsProtected);

            // A file in the folder's place: the error alone comes back, and an export says so in ZMESSAGE.
            string folder = ((string)reply["Table1"][0]["LOCALFILEPATH"]).Split('\\')[0];
            // The real folder is moved aside and an empty file takes its name, so writing beneath
            // it fails.
            Directory.Move(folder, folder + ".kept");
            File.WriteAllText(folder, "");
            try
            {
                // On failure the reply holds a single row, with RETURNCODE -1 and a RESPONSE other
                // than Success.
                JToken row = Assert.Single(Service.Json("ExcelExportStatic_JSON")["Table1"]);
                Assert.Equal("-1", (string)row["RETURNCODE"]);
                Assert.NotEqual("Success", (string)row["RESPONSE"]);
                Assert.Equal("0", Service.ReturnCode(Export(Service.Login(), Stones(1), true, false)));
            }
            finally
            {
                File.Delete(folder);
                Directory.Move(folder + ".kept", folder);
            }
        }

        [Fact]
        public void ExportMailCarriesTheWorkbookAndTheSeller()
        {
            JObject reply = Service.Json("ExcelEmail_JSON", Service.Login().With("PageName", "SEARCH", "XmlStr", Stones(2), "SearchCriteriaXml", "",
                "DemandXmlStr", "", "ToEmailID", "excel.reader@client.example", "Comment", "As asked", "IsPrice", "true", "StockType", "1"));
            Assert.Equal("Your Email Sent Successfully", (string)reply["ZMESSAGE"][0]["RETURNMESSAGE"]);
            string mail = Assert.Single(Service.Mails("excel.reader@client.example"));
            Assert.Matches(@"content-disposition: attachment; filename=StockList_\S+\.xlsx", mail);
            Assert.Contains("Sam Seller", mail);
        }

        [Fact]
        public void StockListFormatWritesPriceFormulasAndTotals()
        {
            Service.UseDatabase();
            // Columns map to sheet columns in order: SR to A, SHAPENAME B, CARAT C, Rap. Price D,
            // Disc% E, Net Rate F, Net Value G.
            DataTable dt = new DataTable();
            dt.Columns.Add("SR", typeof(int));
            dt.Columns.Add("SHAPENAME");
            foreach (string c in new[] { "CARAT", "Rap. Price", "Disc%", "Net Rate", "Net Value", "RxW", "DEPTHPER", "TABLEPER", "CRANGLE", "GIRDLEPER" })
                dt.Columns.Add(c, typeof(double));
            dt.Columns.Add("VIDEOURL");
            dt.Columns.Add("FANCYCOLOR");
            dt.Rows.Add(1, "ROUND", 1.25, 5000, -20, 0, 0, 0, 61.5, 57, 34.5, 3.5, "", "");
            dt.Rows.Add(2, "PEAR", 0.5, 3000, -10, 2800, 1400, 0, 60, 58, 34, 3, "", "FANCY YELLOW");
            // The data set handed to the builder: an empty first table, the stone table, then two
            // one-cell tables holding a temp folder and a base URL.
            DataSet ds = new DataSet();
            ds.Tables.Add(new DataTable());
            ds.Tables.Add(dt);
            foreach (string v in new[] { Path.Combine(Path.GetTempPath(), "ExcelTests"), "http://127.0.0.1/ExcelTests" })
            {
                DataTable one = ds.Tables.Add();
                one.Columns.Add("V");
                one.Rows.Add(v);
            }
            DataTable result = new Login().GenerateExcelFileStockListFormat(ds, "");
            Assert.Equal("Success", (string)result.Rows[0]["RESPONSE"]);
            ExcelWorksheet ws = Open(File.ReadAllBytes((string)result.Rows[0]["LOCALFILEPATH"]));
            // The first stone's zero Net Rate becomes a formula from price and discount: 5000 +
            // 5000 × -20 / 100 = 4000; the second keeps its given 2800.
            Assert.Equal("(D2 + ((D2 * E2) / 100))", ws.Cells[2, 6].Formula);
            Assert.Equal(2800.0, ws.Cells[3, 6].Value);
            // Totals sit in row 5, past data rows 2 and 3 and row 4; SUBTOTAL 9 sums Net Value to
            // two places, and column B counts the numeric carats with SUBTOTAL 2.
            Assert.Equal("ROUND(SUBTOTAL(9,G2:G3),2)", ws.Cells[5, 7].Formula);
            Assert.Equal("SUBTOTAL(2,C2:C3)", ws.Cells[5, 2].Formula);
        }

        [Fact]
        public void InclusionDetailListsEachGroupWithItsCodes()
        {
            Service.UseDatabase();
            DataTable dt = new DataTable();
            dt.Columns.Add("PARATYPE_ID", typeof(int));
            foreach (string c in new[] { "PARATYPECODE", "PARATYPENAME", "CODE", "NAME" }) dt.Columns.Add(c);
            dt.Rows.Add(2, "TBL", "Table Inclusion", "T0", "None");
            dt.Rows.Add(1, "BLK", "Black Inclusion", "B0", "None");
            dt.Rows.Add(1, "BLK", "Black Inclusion", "B1", "Minor");
            ExcelPackage pck = new ExcelPackage();
            new Login().AddInclusionDetail(pck.Workbook.Worksheets.Add("Inclusion"), dt);
            ExcelWorksheet ws = Open(pck.GetAsByteArray());
            // Black Inclusion, the lower ID, comes first even though it was given second: its name
            // in C8, its codes below from C9, each name beside its code in D; the next group
            // starts at F8.
            Assert.Equal(new[] { "Black Inclusion", "B0", "B1" }, new[] { ws.Cells["C8"].Text, ws.Cells["C9"].Text, ws.Cells["C10"].Text });
            Assert.Equal("Minor", ws.Cells["D10"].Text);
            Assert.Equal(new[] { "Table Inclusion", "T0" }, new[] { ws.Cells["F8"].Text, ws.Cells["F9"].Text });
        }

        [Fact]
        public void ProportionDetailSumsTheDetailRowsOfEachGroup()
        {
            Service.UseDatabase();
            DataTable detail = new DataTable();
            detail.Columns.Add("SHAPE");
            foreach (string c in new[] { "Carat", "Amount", "RapValue" }) detail.Columns.Add(c, typeof(double));
            detail.Rows.Add("ROUND", 1.0, 4000, 5000);
            detail.Rows.Add("ROUND", 0.5, 2000, 2500);
            detail.Rows.Add("OVAL", 1.0, 9000, 10000);
            DataTable groups = new DataTable();
            groups.Columns.Add("SHAPE");
            groups.Rows.Add("ROUND");
            groups.Rows.Add("OVAL");
            ExcelPackage pck = new ExcelPackage();
            ExcelWorksheet sheet = pck.Workbook.Worksheets.Add("Stock");
            sheet.Cells["A1"].LoadFromDataTable(detail, true);
            // The group table starts in column 6 (F): header in F2, one row per group below it,
            // then Total; the bounds 2 and 4 set the detail ranges the formulas use.
            new Login().AddProportionDetail(sheet, groups, "Stock", 1, 6, "Proportion", "Shape", "SHAPE", "2", "4", detail);
            ExcelWorksheet ws = Open(pck.GetAsByteArray());
            Assert.Equal(new[] { "Shape", "ROUND", "OVAL", "Total" }, new[] { ws.Cells["F2"].Text, ws.Cells["F3"].Text, ws.Cells["F4"].Text, ws.Cells["F5"].Text });
            Assert.Contains("'Stock'!$A$2:$A$4=F3", ws.Cells["G3"].Formula);
            Assert.Contains("'Stock'!$B$2:$B$4", ws.Cells["H3"].Formula);
            Assert.Equal("SUM(J3:J4)", ws.Cells["J5"].Formula);
            Assert.StartsWith("IF(", ws.Cells["I5"].Formula);
        }
    }
}

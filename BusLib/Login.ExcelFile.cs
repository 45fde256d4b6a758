/*
 * Builds a stock-list Excel workbook from a DataSet whose tables arrive in a fixed order, saves it
 * under a unique name in a folder taken from the DataSet, and returns a one-row DataTable with the
 * local path, the download path and a status. GenerateExcelFile sorts the lookup tables, trims
 * price columns by its flags, and can add pair-sum rows before loading the price table into a
 * worksheet. It then renames or hides header columns, turns the video, image and certificate cells
 * into hyperlinks, and writes a TOTAL row from the group table. Any exception is caught and
 * reported in the RESPONSE column instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.IO;
using System.Drawing;

namespace BusLib  
{
    public partial class Login
    {
        /// <summary>
        /// Reads DS.Tables[1] to [14] by position, so the caller must fill them in exactly this
        /// order. A missing table, an empty path table or a missing column raises an exception,
        /// which is turned into a result row and not thrown. isPrice keeps the RATE, AMT and DISC
        /// columns, isMatchPair adds pair-sum rows and hides certificate columns, and IsBid writes
        /// bid totals only when all four bid columns exist.
        /// </summary>
        public System.Data.DataTable GenerateExcelFile(DataSet DS, string PartyID, bool isPrice = true, bool isMatchPair = false,bool IsBid=false)
        {
            // The result table always gets exactly one row, added either after a successful save
            // or in the catch block.
            DataTable dtMsg = new DataTable();
            dtMsg.Columns.Add(new DataColumn("LOCALFILEPATH", typeof(string)));
            dtMsg.Columns.Add(new DataColumn("DOWNLOADFILEPATH", typeof(string)));
            dtMsg.Columns.Add(new DataColumn("RESPONSE", typeof(string)));

            try
            {
                // The price table holds the stock rows that become the body of the sheet.
                DataTable price = DS.Tables[1];
                DataTable blocklist = DS.Tables[2];
                DataTable dtShape = DS.Tables[3];
                DataTable dtClarity = DS.Tables[4];
                DataTable dtColor = DS.Tables[5];
                DataTable dtCut = DS.Tables[6];
                DataTable dtPolish = DS.Tables[7];
                DataTable dtSym = DS.Tables[8];
                DataTable dtFlo = DS.Tables[9];
                DataTable dtLab = DS.Tables[10];
                DataTable dtGroup = DS.Tables[11];
                // Tables 12 to 14 each give one value from their first row and first column: the
                // disk folder, the download base path, and the category used below.
                string FilePath = Val.ToString(DS.Tables[12].Rows[0][0]);
                string VirtualFilePath = Val.ToString(DS.Tables[13].Rows[0][0]);
                string Catagory = Val.ToString(DS.Tables[14].Rows[0][0]);
                // The sort on SR only takes effect through ToTable, which builds a new sorted
                // copy. All later row reads and inserts work on this copy, so the pair logic
                // relies on SR order.
                price.DefaultView.Sort = "SR";

                price = price.DefaultView.ToTable();
                blocklist.DefaultView.Sort = "FromCarat";
                // Each lookup table is swapped for a copy sorted by SequenceNo, in the same way as
                // the price table.
                dtShape.DefaultView.Sort = "SequenceNo";
                dtShape = dtShape.DefaultView.ToTable();
                dtFlo.DefaultView.Sort = "SequenceNo";
                dtFlo = dtFlo.DefaultView.ToTable();
                dtColor.DefaultView.Sort = "SequenceNo";
                dtColor = dtColor.DefaultView.ToTable();
                dtClarity.DefaultView.Sort = "SequenceNo";
                dtClarity = dtClarity.DefaultView.ToTable();
                dtCut.DefaultView.Sort = "SequenceNo";
                dtCut = dtCut.DefaultView.ToTable();
                dtPolish.DefaultView.Sort = "SequenceNo";
                dtPolish = dtPolish.DefaultView.ToTable();
                dtSym.DefaultView.Sort = "SequenceNo";
                dtSym = dtSym.DefaultView.ToTable();

                // The time and a new Guid give every export a name of its own, so no later export
                // replaces a file whose link was already handed out.
                String Filename = "StockList_" + DateTime.Now.ToString("dd-MM-yyyy_HH.mm.ss") + "_" + Guid.NewGuid().ToString("N") + ".xlsx";

                // CreateDirectory also builds any missing parent folders, so the save below does
                // not fail for a missing folder.
                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }

                // The local path uses a backslash and the download path uses a forward slash. Both
                // share the same file name, so the two returned paths point to the same file.
                string sFileName = FilePath + "\\" + Filename;

                string dFilePath = VirtualFilePath + "/" + Filename;
                // Any file already at this path is removed. ExcelPackage would otherwise open the
                // old workbook instead of starting an empty one.
                if (File.Exists(sFileName))
                {
                    File.Delete(sFileName);
                }

                FileInfo newFile = new FileInfo(sFileName);
                // The header fill colour and the white header font are applied to row 1 of the
                // sheet further down.
                Color color = Color.FromArgb(51, 164, 171);
                Color fColor = Color.White;

                string fontName = "Calibri";
                float fontSize = 9;
                // Row 1 is the header row. headerERow equals headerSRow, so every range built from
                // these bounds covers only the header row and not the data.
                int headerSRow, headerSCol, headerERow, headerECol;
                headerSRow = 1;
                headerSCol = 1;
                headerERow = headerSRow;

                // Checked before any columns are removed. The removals only touch price and
                // subcategory columns, so this stays true afterwards. Bid columns are shown and
                // totalled only when IsBid is set and all four of these columns are present.
                bool bidColumns = (price.Columns.Contains("BID_BACK") && price.Columns.Contains("BID_PC") && price.Columns.Contains("BID_TV") && price.Columns.Contains("BID_DIF"));
                using (ExcelPackage pkg = new ExcelPackage(newFile))
                {
                    // The sheet name carries the day's date, while the file name also carries the
                    // time and a Guid.
                    ExcelWorksheet sheet = pkg.Workbook.Worksheets.Add("StockList_" + DateTime.Now.ToString("ddMMyyyy"));
                    // Without prices the three price columns are dropped from the table itself, so
                    // they never reach the sheet. Every later read of RATE, AMT or DISC is
                    // therefore guarded by isPrice.
                    if (!isPrice)
                    {
                        string[] removePriceCol = "RATE,AMT,DISC".Split(',');
                        for (int j = 0; j < removePriceCol.Length; j++)
                        {
                            if (price.Columns.Contains(removePriceCol[j]))
                            {
                                price.Columns.Remove(removePriceCol[j]);
                            }
                        }
                    }
                    // Only the exact spellings "natural" and "NATURAL" drop the subcategory
                    // column. Any other casing keeps it.
                    if (Catagory == "natural" || Catagory == "NATURAL")
                       {
                        string[] removePriceCol = "SUBCATAGORY".Split(',');
                        for (int j = 0; j < removePriceCol.Length; j++)
                        {
                            if (price.Columns.Contains(removePriceCol[j]))
                            {
                                price.Columns.Remove(removePriceCol[j]);
                            }
                        }
                    }
                    

                    // Counted after the removals above, which can shrink the column count. Every
                    // styled range and the header loop depend on this width.
                    headerECol = price.Columns.Count;


                    // In pair mode, RowCount1 counts 1 for the first stone of a pair and 2 for the
                    // second. It is reset to 0 after each sum row. A pair whose weights add up to
                    // zero makes the RATE division throw, and the export then returns the error
                    // message.
                    if (isMatchPair)
                    {
                        int RowCount1 = 0;
                        decimal Weight1 = 0;
                        decimal Amt1 = 0;
                        for (int i = 0; i < price.Rows.Count; i++)
                        {
                            RowCount1 = RowCount1 + 1;
                            decimal Weight2 = 0;
                            decimal Amt2 = 0;
                            if (RowCount1 == 1)
                            {
                                // The sums go through Convert.ToDecimal, so a DBNull in CtWt or AMT
                                // of any stone throws and fails the whole export.
                                Weight1 = Convert.ToDecimal(price.Rows[i]["CtWt"]);
                                if (isPrice)
                                {
                                    Amt1 = Convert.ToDecimal(price.Rows[i]["AMT"]);

                                }
                            }
                            else
                            {
                                Weight2 = Convert.ToDecimal(price.Rows[i]["CtWt"]);
                                if (isPrice)
                                {
                                    Amt2 = Convert.ToDecimal(price.Rows[i]["AMT"]);
                                }
                                DataRow newrow = price.NewRow();
                                newrow["CtWt"] = Weight1 + Weight2;
                                if (isPrice)
                                {
                                    newrow["RATE"] = Math.Round((Amt1 + Amt2) / (Weight1 + Weight2), 2);
                                    newrow["AMT"] = Amt1 + Amt2;

                                }
                                // Sum rows for matched pairs go in here. Rows are taken two at a
                                // time in SR order, and a row holding their summed CtWt (and, when
                                // prices are kept, their summed AMT with RATE as AMT over CtWt, as
                                // in the TOTAL row) is inserted straight after the second one. The
                                // assignment inside the call moves i past the new row so the loop
                                // never reads it as a stone. For example, 0.50 and
                                // 0.52 give a sum row of 1.02. If the row count is odd, the last
                                // stone gets no sum row. All other columns of a sum row stay
                                // empty.
                                price.Rows.InsertAt(newrow, i = i + 1);
                                RowCount1 = 0;
                            }
                        }

                        #region PrintExcel

                        // LoadFromDataTable writes the header names into row 1 and the rows of
                        // price from row 2 down, whatever range it is called on. This is why sheet
                        // row n+1 matches table row n below.
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].LoadFromDataTable(price, true);
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Font.Name = fontName;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Font.Size = fontSize;
                        sheet.Column(1).Width = 10;
                        // The header row gets bold text, double borders and the solid teal fill
                        // with white font.
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.Font.Bold = true;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.Border.Bottom.Style = ExcelBorderStyle.Double;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.Border.Left.Style = ExcelBorderStyle.Double;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.Border.Right.Style = ExcelBorderStyle.Double;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.Border.Top.Style = ExcelBorderStyle.Double;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.Fill.PatternType = ExcelFillStyle.Solid;
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.Fill.PatternColor.SetColor(color);
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.Fill.BackgroundColor.SetColor(color);
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.Font.Color.SetColor(fColor);
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                        // The range covers only row 1, so the column widths fit the header text.
                        sheet.Cells[1, 1, headerERow, headerECol].AutoFitColumns();
                        // Freezes the panes below row 1, so the header stays in view when
                        // scrolling.
                        sheet.View.FreezePanes(2, 1);

                        #endregion
                    }
                    else
                    {
                        #region Non-PrintExcel
                        // This branch styles the sheet the same way as the pair branch. The only
                        // difference between them is the row insertion done above.
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].LoadFromDataTable(price, true);
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Font.Name = fontName;
                        sheet.Cells[headerSRow, headerSCol, headerERow, headerECol].Style.Font.Size = fontSize;
                        sheet.Column(1).Width = 10;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.Font.Bold = true;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.Border.Bottom.Style = ExcelBorderStyle.Double;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.Border.Left.Style = ExcelBorderStyle.Double;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.Border.Right.Style = ExcelBorderStyle.Double;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.Border.Top.Style = ExcelBorderStyle.Double;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.Fill.PatternType = ExcelFillStyle.Solid;
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.Fill.PatternColor.SetColor(color);
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.Fill.BackgroundColor.SetColor(color);
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.Font.Color.SetColor(fColor);
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        sheet.Cells[headerSRow, 1, headerSRow, headerECol].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                        sheet.Cells[1, 1, headerERow, headerECol].AutoFitColumns();
                        sheet.View.FreezePanes(2, 1);
                        #endregion
                    }
                    // Counted after any pair-sum rows were inserted, so the record loop and the
                    // TOTAL row position include those rows.
                    int DefaultRow = price.Rows.Count;
                    // These are zero-based DataTable ordinals, so the cell code adds 1 to match
                    // EPPlus's one-based columns. The RXW, CtWt, price and bid indexes already
                    // have the 1 added here. Column lookups by name ignore case, so "VideoUrl" and
                    // "VIDEOURL" name the same column.
                    int VideoUrlColumn = price.Columns["VideoUrl"].Ordinal;
                    int ImageUrlColumn = price.Columns["ImageUrl"].Ordinal;
                    int LABColumn = price.Columns["LAB"].Ordinal;
                    int Colrxw = price.Columns["RXW"].Ordinal + 1;
                    int ColCaratWt = price.Columns["CtWt"].Ordinal + 1;
                    int Colshape = price.Columns["SHAPE"].Ordinal;
                    int ColRAP = price.Columns["RAP"].Ordinal;
                    // Price and bid columns stay 0 unless their flag is set. They are only used
                    // inside the same flag checks further down.
                    int ColRate = 0, ColaDisc = 0, ColaAmount = 0, ColBidRate = 0, ColBidAmt = 0, ColBidDisc = 0, ColBidDif = 0;
                    if (isPrice)
                    {
                        ColRate = price.Columns["RATE"].Ordinal + 1;
                        ColaDisc = price.Columns["DISC"].Ordinal + 1;
                        ColaAmount = price.Columns["AMT"].Ordinal + 1;
                    }
                    if (IsBid & bidColumns)
                    {
                        ColBidRate = price.Columns["BID_PC"].Ordinal + 1;
                        ColBidDisc = price.Columns["BID_BACK"].Ordinal + 1;
                        ColBidAmt = price.Columns["BID_TV"].Ordinal + 1;
                        ColBidDif = price.Columns["BID_DIF"].Ordinal + 1;
                    }

                    #region Hide/Unhide Columns
                    // Each header cell is read, passed through Global.ExportExcelHeader, and its
                    // result is both compared below and written back as the new header text.
                    for (int col = 1; col <= price.Columns.Count; col++)
                    {
                        String dColumnName = Global.ExportExcelHeader(Val.ToString(sheet.Cells[headerSRow, col].Value), sheet, col);

                        if (isMatchPair)
                        {
                            // In pair mode, certificate, lab, fluorescence, shade and RAP headers
                            // hide their column. The continue skips the write-back, so a hidden
                            // column keeps the header text it was loaded with.
                            if (dColumnName == "Cert URL" || dColumnName == "CERT" || dColumnName == "BACK" || dColumnName == "FL" ||
                                dColumnName == "SHADE" || dColumnName == "LAB" || dColumnName == "RAP" || dColumnName == "CERTURL")
                            {
                                sheet.Column(col).Hidden = true;
                                continue;
                            }
                            else if (dColumnName == "SHP")
                            {
                                sheet.Column(col).AutoFit();
                            }
                        }
                        if (IsBid & bidColumns)
                        {
                            // Bid columns are made visible and also skip the write-back, so they
                            // keep their loaded names.
                            if (dColumnName == "BID_BACK" || dColumnName == "BID_PC" || dColumnName == "BID_TV" || dColumnName == "BID_DIF")
                            {
                                sheet.Column(col).Hidden = false;
                                continue;
                            }
                            else if (dColumnName == "SHP")
                            {
                                sheet.Column(col).AutoFit();
                            }
                        }
                        // read headings and set header conditions
                        sheet.Cells[headerSRow, col].Value = dColumnName;
                    }
                    #endregion

                    #region Record Loop
                    // r1 runs over table rows 1 to DefaultRow. Table row r1-1 sits on sheet row
                    // r1+1 because row 1 is the header.
                    for (int r1 = 1; r1 <= DefaultRow; r1++)
                    {
                        // Sum rows sit at table indexes 2, 5, 8 and so on, which is r1 = 3, 6, 9.
                        // For example, a sum row at index 2 is bolded on sheet row 4, and its
                        // empty link cells are never read. If the row count is odd, the last stone
                        // sits at an r1 that is not a multiple of 3, so it is treated as a normal
                        // stone.
                        if (isMatchPair && r1 % 3 == 0)
                        {
                            sheet.Row(r1 + 1).Style.Font.Bold = true;
                        }
                        else
                        {
                            #region Print Columns
                            // A non-blank video URL replaces the cell text with the word "Video"
                            // and makes it a blue, underlined hyperlink. new Uri throws on a value
                            // that is not an absolute URI, which fails the whole export.
                            if (!Val.ToString(price.Rows[r1 - 1]["VIDEOURL"]).Trim().Equals(string.Empty))
                            {
                                sheet.Cells[r1 + 1, VideoUrlColumn + 1].Value = "Video";
                                sheet.Cells[r1 + 1, VideoUrlColumn + 1].Hyperlink = new Uri(Val.ToString(price.Rows[r1 - 1]["VIDEOURL"]));
                                sheet.Cells[r1 + 1, VideoUrlColumn + 1].Style.Font.Name = fontName;
                                sheet.Cells[r1 + 1, VideoUrlColumn + 1].Style.Font.Bold = true;
                                sheet.Cells[r1 + 1, VideoUrlColumn + 1].Style.Font.Color.SetColor(System.Drawing.Color.FromArgb(0, 112, 192));
                                sheet.Cells[r1 + 1, VideoUrlColumn + 1].Style.Font.UnderLine = true;
                                sheet.Cells[r1 + 1, VideoUrlColumn + 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                sheet.Cells[r1 + 1, VideoUrlColumn + 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            }

                            // Image links follow the same pattern as video links and use the same
                            // blue style.
                            if (!Val.ToString(price.Rows[r1 - 1]["IMAGEURL"]).Trim().Equals(string.Empty))
                            {
                                sheet.Cells[r1 + 1, ImageUrlColumn + 1].Value = "Image";
                                sheet.Cells[r1 + 1, ImageUrlColumn + 1].Hyperlink = new Uri(Val.ToString(price.Rows[r1 - 1]["ImageUrl"]));
                                sheet.Cells[r1 + 1, ImageUrlColumn + 1].Style.Font.Name = fontName;
                                sheet.Cells[r1 + 1, ImageUrlColumn + 1].Style.Font.Bold = true;
                                sheet.Cells[r1 + 1, ImageUrlColumn + 1].Style.Font.Color.SetColor(System.Drawing.Color.FromArgb(0, 112, 192));
                                sheet.Cells[r1 + 1, ImageUrlColumn + 1].Style.Font.UnderLine = true;
                                sheet.Cells[r1 + 1, ImageUrlColumn + 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                sheet.Cells[r1 + 1, ImageUrlColumn + 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            }
                            // The certificate link goes on the LAB cell, which keeps the lab name
                            // as its text and is shown in red. In pair mode the LAB column itself
                            // is hidden.
                            if (!Val.ToString(price.Rows[r1 - 1]["CERTURL"]).Trim().Equals(string.Empty))
                            {
                                sheet.Cells[r1 + 1, LABColumn + 1].Value = Val.ToString(price.Rows[r1 - 1]["LAB"]);
                                sheet.Cells[r1 + 1, LABColumn + 1].Hyperlink = new Uri(Val.ToString(price.Rows[r1 - 1]["CERTURL"]));
                                sheet.Cells[r1 + 1, LABColumn + 1].Style.Font.Name = fontName;
                                sheet.Cells[r1 + 1, LABColumn + 1].Style.Font.Bold = true;
                                sheet.Cells[r1 + 1, LABColumn + 1].Style.Font.Color.SetColor(System.Drawing.Color.Red);
                                sheet.Cells[r1 + 1, LABColumn + 1].Style.Font.UnderLine = true;
                                sheet.Cells[r1 + 1, LABColumn + 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                sheet.Cells[r1 + 1, LABColumn + 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;

                            }

                            // When a stone has a bid discount, its LAB cell is filled light
                            // yellow, which marks the rows that carry a bid.
                            if (IsBid & bidColumns)
                            {
                                if (!Val.ToString(price.Rows[r1 - 1]["BID_BACK"]).Trim().Equals(string.Empty))
                                {
                                    sheet.Cells[r1 + 1, LABColumn + 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                    sheet.Cells[r1 + 1, LABColumn + 1].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightYellow);
                                }
                            }
                            #endregion
                        }
                    }
                    #endregion

                    // The data ends on sheet row DefaultRow+1, so the TOTAL row is the first row
                    // after it. For example, 10 stones fill rows 2 to 11, and the totals go on row
                    // 12.
                    int t = DefaultRow + 2;

                    // The "TOTAL" label always goes in column 6, whatever the column layout is
                    // after removals.
                    sheet.Cells[t, 6, t, 6].Value = "TOTAL";

                    // The totals come from the first row of the group table and are not summed
                    // from the sheet. Val.ToString writes them as text values, not numbers.
                    sheet.Cells[t, ColCaratWt, t, ColCaratWt].Value = Val.ToString(dtGroup.Rows[0]["CTWT"]);
                    if (isPrice)
                    {
                        sheet.Cells[t, ColaAmount, t, ColaAmount].Value = Val.ToString(dtGroup.Rows[0]["AMT"]);
                        sheet.Cells[t, ColRate, t, ColRate].Value = Val.ToString(dtGroup.Rows[0]["RATE"]);
                        sheet.Cells[t, ColaDisc, t, ColaDisc].Value = Val.ToString(dtGroup.Rows[0]["DISC"]);
                    }
                    // Bid totals go under the four bid columns, and only when those columns were
                    // found.
                    if (IsBid & bidColumns)
                    {
                        sheet.Cells[t, ColBidAmt, t, ColBidAmt].Value = Val.ToString(dtGroup.Rows[0]["BIDAMT"]);
                        sheet.Cells[t, ColBidRate, t, ColBidRate].Value = Val.ToString(dtGroup.Rows[0]["BIDRATE"]);
                        sheet.Cells[t, ColBidDisc, t, ColBidDisc].Value = Val.ToString(dtGroup.Rows[0]["BIDDISC"]);
                        sheet.Cells[t, ColBidDif, t, ColBidDif].Value = Val.ToString(dtGroup.Rows[0]["BIDDIF"]);
                    }

                    // The TOTAL row is bold and gets a double bottom border. Centring is then
                    // applied from the header down to this row.
                    sheet.Cells[t, headerSCol, t, headerECol].Style.Font.Bold = true;
                    sheet.Cells[1, 1, t, headerECol].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    sheet.Cells[1, 1, t, headerECol].Style.VerticalAlignment = ExcelVerticalAlignment.Center;

                    sheet.Cells[t, headerSCol, t, headerECol].Style.Border.Bottom.Style = ExcelBorderStyle.Double;
                    // The filter buttons sit on the header row only. The RXW column is hidden
                    // whatever the flags are.
                    sheet.Cells[headerSRow, headerSCol, headerSRow, headerECol].AutoFilter = true;
                    sheet.Column(Colrxw).Hidden = true;
                    sheet.Protection.IsProtected = false;

                    // The file is written to disk only here, inside the using block, before the
                    // package is disposed.
                    pkg.Save();
                }
                // On success, the local path and the download path are returned together with
                // "Success".
                dtMsg.Rows.Add(new object[] { sFileName, dFilePath, "Success" });
                return dtMsg;
            }
            catch (Exception ex)
            {
                // On failure, both paths are empty strings and RESPONSE holds the exception
                // message, so callers must check RESPONSE instead of expecting an exception.
                dtMsg.Rows.Add(new object[] { "", "", ex.Message });
                return dtMsg;
            }

        }
    }
}

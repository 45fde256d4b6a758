/*
 * Builds Excel stock-list workbooks with the OfficeOpenXml library and wraps stored-procedure
 * results into DataSets whose first table is a message table. The export methods each clear the
 * shared Ope parameter list, add their parameters, run a procedure, and then give the result
 * tables the BOConfig names. When the result holds more tables than just the message and data
 * tables, they pass it to a file generator. Each generator reports through a one-row table with
 * LOCALFILEPATH, DOWNLOADFILEPATH and RESPONSE, and the caller checks RESPONSE for "Success" to
 * fill the returned message row; the email variant then sends the file. Exceptions are caught and
 * turned into a one-row message table built by CreateReturnDataTable.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Data;
using System.Diagnostics;
using BusLib.Config;
using System.Net.Mail;
using System.IO;
using System.Drawing;

namespace BusLib
{
    public partial class Login
    {
        /// <summary>
        /// Writes DS.Tables[1] to a new .xlsx file and returns the one-row status table; PartyID is
        /// not read. Data rows get live formulas for RxW, Net Rate and Net Value, and a totals row
        /// sits below them. DS needs at least four tables: table 2 holds the local folder and table
        /// 3 the download URL, each in row 0, column 0.
        /// </summary>
        public DataTable GenerateExcelFileStockListFormat(DataSet DS,string PartyID)
        {
            DataTable dtReturn = new DataTable();
            dtReturn.Columns.Add(new DataColumn("LOCALFILEPATH", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("DOWNLOADFILEPATH", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("RESPONSE", typeof(string)));
            try
            {
                DataTable dt = DS.Tables[1];
                string StockExcelFilePath = Val.ToString(DS.Tables[2].Rows[0][0]);
                string StockExcelFileURL = Val.ToString(DS.Tables[3].Rows[0][0]);
              

                // The rows are sorted by SR and copied into a new table with ToTable, so the sheet
                // and dt.Rows[i - 2] below read rows in the same order. Without the copy, the
                // view's sort would not change dt.Rows.
                dt.DefaultView.Sort = "SR";
                dt = dt.DefaultView.ToTable();

                // Each call gets a new GUID file name, so exports into the same folder do not
                // overwrite each other.
                string fileName = Guid.NewGuid().ToString() + ".xlsx";
                if (!System.IO.Directory.Exists(StockExcelFilePath))
                {
                    System.IO.Directory.CreateDirectory(StockExcelFilePath);
                }
                // The local path is joined with a backslash and the URL with a forward slash, so
                // the same file name serves both.
                string strDocPath = StockExcelFilePath + @"\" + fileName;
                string strDocURL = StockExcelFileURL + "/" + fileName;
                if (System.IO.File.Exists(strDocPath))
                {
                    System.IO.File.Delete(strDocPath);
                }
                FileInfo newFile = new FileInfo(strDocPath);
                Color color = Color.Yellow;
                string font = "Calibri";
                float fontsize = 11;
                int startrow = 0;
                int strcol = 0;
                int intendrow = 0;
                int endcol = 0;

                // The package is tied to newFile, and nothing is written to disk until pck.Save()
                // at the end of this block.
                using (ExcelPackage pck = new ExcelPackage(newFile))
                {
                    ExcelWorksheet ws = pck.Workbook.Worksheets.Add("Full Stock List");


                    startrow = 1;
                    strcol = 1;
                    endcol = dt.Columns.Count;

                    // Row 1 is the header and data rows run from 2 to Rows.Count + 1. For example,
                    // 3 data rows give intendrow = 4.
                    intendrow = startrow + dt.Rows.Count;

                    // With the header flag set to true, the column names go into row 1 and the
                    // values start in row 2.
                    ws.Cells[startrow, strcol, intendrow, endcol].LoadFromDataTable(dt, true);
                    ws.Cells[startrow, strcol, intendrow, endcol].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    ws.Cells[startrow, strcol, intendrow, endcol].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    ws.Cells[startrow, strcol, intendrow, endcol].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                    ws.Cells[startrow, strcol, intendrow, endcol].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    ws.Cells[startrow, strcol, intendrow, endcol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    ws.Cells[startrow, strcol, intendrow, endcol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[startrow, strcol, intendrow, endcol].Style.Font.Name = font;
                    ws.Cells[startrow, strcol, intendrow, endcol].Style.Font.Size = fontsize;

                    // The header row keeps the thin borders set above and then gets bold text and
                    // medium borders on all four sides.
                    ws.Cells[startrow, strcol, startrow, endcol].Style.Font.Bold = true;
                    ws.Cells[startrow, strcol, startrow, endcol].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
                    ws.Cells[startrow, strcol, startrow, endcol].Style.Border.Left.Style = ExcelBorderStyle.Medium;
                    ws.Cells[startrow, strcol, startrow, endcol].Style.Border.Right.Style = ExcelBorderStyle.Medium;
                    ws.Cells[startrow, strcol, startrow, endcol].Style.Border.Top.Style = ExcelBorderStyle.Medium;

                    ws.Cells[startrow, 1, startrow, endcol].Style.Fill.PatternType = ExcelFillStyle.Solid;
                    ws.Cells[startrow, 1, startrow, endcol].Style.Fill.PatternColor.SetColor(color);
                    ws.Cells[startrow, 1, startrow, endcol].Style.Fill.BackgroundColor.SetColor(color);
                    ws.Cells[startrow, 1, startrow, endcol].Style.Font.Color.SetColor(Color.Black);

                    // Ordinal is zero-based while worksheet columns start at 1, hence the + 1.
                    // Each named column must exist, because the name indexer returns null for a
                    // missing one. The .Ordinal access would then throw, and the catch block would
                    // report the message instead of building a file.
                    int columnIDRxW = dt.Columns["RxW"].Ordinal + 1;
                    int columnIDRapPrice = dt.Columns["Rap. Price"].Ordinal + 1;
                    int columnIDNetRate = dt.Columns["Net Rate"].Ordinal + 1;
                    int columnIDDiscPercent = dt.Columns["Disc%"].Ordinal + 1;
                    int columnIDCarat = dt.Columns["CARAT"].Ordinal + 1;
                    int columnIDNetValue = dt.Columns["Net Value"].Ordinal + 1;
                    int columnIDVIDEOURL = dt.Columns["VIDEOURL"].Ordinal + 1;

                    int columnIDDEPTHPER = dt.Columns["DEPTHPER"].Ordinal + 1;
                    int columnIDTABLEPER = dt.Columns["TABLEPER"].Ordinal + 1;

                    int columnIDSHAPENAME = dt.Columns["SHAPENAME"].Ordinal + 1;
                    int columnIDGIRDLEPER = dt.Columns["GIRDLEPER"].Ordinal + 1;

                    int columnIDCRANGLE = dt.Columns["CRANGLE"].Ordinal + 1;
                    // Each sheet row i from 2 up to intendrow maps to data row i - 2.
                    for (int i = 2; i <= intendrow; i++)
                    {
                        // Each column number is turned by Global.ColumnIndexToColumnLetter into
                        // text that is joined with the row number, giving the cell references used
                        // in the formulas.
                        string strReference = Global.ColumnIndexToColumnLetter(columnIDRapPrice) + Convert.ToString(i);
                        string strDiscount = Global.ColumnIndexToColumnLetter(columnIDDiscPercent) + Convert.ToString(i);
                        string strCarat = Global.ColumnIndexToColumnLetter(columnIDCarat) + Convert.ToString(i);
                        string strNetRate = Global.ColumnIndexToColumnLetter(columnIDNetRate) + Convert.ToString(i);

                        // RxW is the Rap. Price times the carat, rounded to 2 places. For example,
                        // 5000 × 1.23 gives 6150.00.
                        ws.Cells[i, columnIDRxW].Formula = "ROUND(" + strReference + " * " + strCarat + ",2)";

                        // Only rows with a blank FANCYCOLOR get formulas. Net Rate is Rap + Rap ×
                        // Disc% / 100, so 5000 with -30 gives 3500. Net Value is then ROUND(3500 ×
                        // 1.23, 2) = 4305.
                        if (Val.ToString(dt.Rows[i - 2]["FANCYCOLOR"]) == "")
                        {
                            ws.Cells[i, columnIDNetRate].Formula = "(" + strReference + " + ((" + strReference + " * " + strDiscount + ") / 100))";
                            ws.Cells[i, columnIDNetValue].Formula = "ROUND(" + strNetRate + " * " + strCarat + ",2)";

                            ws.Cells[i, columnIDNetValue].Style.Font.Bold = true;
                        }
                        else
                        {
                            // Fancy-colour rows keep the loaded Net Rate and Net Value as plain
                            // numbers instead of formulas, with Net Value rounded to 2 places.
                            ws.Cells[i, columnIDNetRate].Value = Val.ToDouble(dt.Rows[i - 2]["Net Rate"]);
                            ws.Cells[i, columnIDNetValue].Value = Math.Round(Val.ToDouble(dt.Rows[i - 2]["Net Value"]), 2);
                            ws.Cells[i, columnIDNetValue].Style.Font.Bold = true;
                        }

                        // A blank or missing VIDEOURL cell reads as "" through Convert.ToString,
                        // and such cells are shown as a bold red "N/A".
                        if (i != 1 && Convert.ToString(ws.Cells[i, columnIDVIDEOURL].Value) == "")
                        {
                            ws.Cells[i, columnIDVIDEOURL, i, columnIDVIDEOURL].Value = "N/A";
                            ws.Cells[i, columnIDVIDEOURL].Style.Font.Name = font;
                            ws.Cells[i, columnIDVIDEOURL].Style.Font.Bold = true;
                            ws.Cells[i, columnIDVIDEOURL].Style.Font.Color.SetColor(Color.Red);
                        }
                    }

                    // The totals row goes two rows below the last data row, which leaves one empty
                    // row between them. With 3 data rows, the data ends on row 4 and the totals
                    // are on row 6.
                    intendrow = intendrow + 2;
                    string strRxW = Global.ColumnIndexToColumnLetter(dt.Columns["RxW"].Ordinal + 1);
                    string strCarat1 = Global.ColumnIndexToColumnLetter(dt.Columns["CARAT"].Ordinal + 1);
                    string strNetValue1 = Global.ColumnIndexToColumnLetter(dt.Columns["Net Value"].Ordinal + 1);
                    // endrow is the last data row. Together with startrow, after the increment
                    // below, it bounds the ranges of the total formulas.
                    int endrow = dt.Rows.Count + 1;

                    // From here on, startrow is the first data row, so the total formulas and the
                    // number formats leave out the header.
                    startrow++;


                    // SUBTOTAL function 2 counts the numeric cells in the CARAT column. The count
                    // is placed under SHAPENAME, and rows hidden by a filter are not counted.
                    ws.Cells[intendrow, columnIDSHAPENAME, intendrow, columnIDSHAPENAME].Formula = "SUBTOTAL(2," + strCarat1 + Convert.ToString(startrow) + ":" + strCarat1 + Convert.ToString(endrow) + ")";
                    // SUBTOTAL function 9 sums the visible carat cells, rounded to 2 places, so
                    // the totals follow whatever filter the user applies.
                    ws.Cells[intendrow, columnIDCarat, intendrow, columnIDCarat].Formula = "ROUND(SUBTOTAL(9," + strCarat1 + Convert.ToString(startrow) + ":" + strCarat1 + Convert.ToString(endrow) + "),2)";


                    ws.Cells[intendrow, columnIDRxW, intendrow, columnIDRxW].Formula = "SUBTOTAL(9," + strRxW + Convert.ToString(startrow) + ":" + strRxW + Convert.ToString(endrow) + ")";
                    ws.Cells[intendrow, columnIDNetValue, intendrow, columnIDNetValue].Formula = "ROUND(SUBTOTAL(9," + strNetValue1 + Convert.ToString(startrow) + ":" + strNetValue1 + Convert.ToString(endrow) + "),2)";

                    // The total Net Rate is the total Net Value divided by the total carat,
                    // rounded to a whole number. That makes it a carat-weighted average: 4305 /
                    // 1.23 gives 3500.
                    ws.Cells[intendrow, columnIDNetRate, intendrow, columnIDNetRate].Formula = "ROUND(" + strNetValue1 + Convert.ToString(intendrow) + "/" + strCarat1 + Convert.ToString(intendrow) + ",0)";
                    // The total discount is derived from the two totals rather than summed: (Net
                    // Value / RxW − 1) × 100. For example, (4305 / 6150 − 1) × 100 gives -30.00.
                    ws.Cells[intendrow, columnIDDiscPercent, intendrow, columnIDDiscPercent].Formula = "ROUND((" + strNetValue1 + Convert.ToString(intendrow) + "/" + strRxW + Convert.ToString(intendrow) + "-1 ) * 100,2)";


                    ws.Cells[intendrow, strcol, intendrow, endcol].Style.Font.Bold = true;

                    // The two-decimal display format covers the data rows, the blank row and the
                    // totals row.
                    ws.Cells[startrow, columnIDCarat, intendrow, columnIDCarat].Style.Numberformat.Format = "0.00";
                    ws.Cells[startrow, columnIDDiscPercent, intendrow, columnIDDiscPercent].Style.Numberformat.Format = "0.00";
                    ws.Cells[startrow, columnIDNetValue, intendrow, columnIDNetValue].Style.Numberformat.Format = "0.00";
                    ws.Cells[startrow, columnIDDEPTHPER, intendrow, columnIDDEPTHPER].Style.Numberformat.Format = "0.00";
                    ws.Cells[startrow, columnIDTABLEPER, intendrow, columnIDTABLEPER].Style.Numberformat.Format = "0.00";
                    ws.Cells[startrow, columnIDGIRDLEPER, intendrow, columnIDGIRDLEPER].Style.Numberformat.Format = "0.00";
                    // This range covers CRANGLE and the three columns to its right, so those four
                    // adjacent columns must all be numeric measures.
                    ws.Cells[startrow, columnIDCRANGLE, intendrow, columnIDCRANGLE + 3].Style.Numberformat.Format = "0.00";

                    ws.Cells[intendrow, strcol, intendrow, endcol].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    ws.Cells[intendrow, strcol, intendrow, endcol].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    ws.Cells[intendrow, strcol, intendrow, endcol].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;



                    // AutoFit measures only the cells inside A1 to row 100, column 100. Rows or
                    // columns beyond that do not affect the widths.
                    ws.Cells[1, 1, 100, 100].AutoFitColumns();


                    pck.Save();
                }



                // On success, the caller gets the local path, the download URL and the exact text
                // "Success".
                dtReturn.Rows.Add(strDocPath, strDocURL, "Success");

                return dtReturn;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing column or a missing settings table, yields
                // empty paths with the exception message in RESPONSE.
                dtReturn.Rows.Add("", "", ex.Message);
                return dtReturn;
            }
        }

        /// <summary>
        /// Runs MOB_TRNSaveSearchDelete and names the result tables by how many come back. The
        /// message table is always first.
        /// </summary>
        public DataSet SaveSearchDelete(string Search_ID, string Party_ID
           , string Token, string Source, string Version)
        {

            DataSet DS = new DataSet();
            try
            {

                // The parameter list on Ope is shared, so it is cleared first. Otherwise
                // parameters from an earlier call would be sent along with these.
                Ope.ClearParams();
                Ope.AddParams("Search_ID", Search_ID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName,
                    DS, "Table", "MOB_TRNSaveSearchDelete", System.Data.CommandType.StoredProcedure);

                // Two tables become the message table and the data table, and one table becomes
                // the message table only. Any other count is returned without names.
                if (DS != null && DS.Tables.Count == 2)
                {
                    DS.DataSetName = BOConfig.DSNAME;
                    DS.Tables[0].TableName = BOConfig.ZMESSAGE;
                    DS.Tables[1].TableName = BOConfig.TABLE;

                }
                else if (DS != null && DS.Tables.Count == 1)
                {
                    DS.DataSetName = BOConfig.DSNAME;
                    DS.Tables[0].TableName = BOConfig.ZMESSAGE;
                }

            }
            catch (Exception ex)
            {
                // The partial result is thrown away and replaced by a one-row message table. It
                // holds the exception text followed by the line number of the top stack frame,
                // which is 0 when no debug symbols are loaded, with RETURNCODE and ALERTTYPECODE
                // set to "0".
                DS = new DataSet();
                StackFrame st = new StackTrace(ex, true).GetFrame(0);
                DS.DataSetName = BOConfig.DSNAME;
                DS.Tables.Add(CreateReturnDataTable());
                DataRow dr = DS.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + st.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                DS.Tables[0].Rows.Add(dr);
                DS.AcceptChanges();
            }

            return DS;
        }

        /// <summary>
        /// Builds the static test workbook and returns a copy of its status table. When RESPONSE is
        /// not "Success", message columns are added to that copy.
        /// </summary>
        public DataSet ExportExcelStatic()
        {
            DataSet DS = new DataSet();

            try
            {


                // GenerateExcelStaticFile adds its status table to DS. That is why DS.Tables[0]
                // can be copied on the next line, and the copy is made before DS is disposed.
                DataTable dt = GenerateExcelStaticFile(DS);
                DataSet DS1 = new DataSet();
                DS1.Tables.Add(DS.Tables[0].Copy());

                string Response = Val.ToString(dt.Rows[0]["RESPONSE"]);
                if (Response != "Success")
                {
                    // A successful result carries no message columns. On failure, RETURNMESSAGE,
                    // RETURNCODE and ALERTTYPECODE are added to the copied status table, which
                    // fills its single row with RETURNCODE "-1" and ALERTTYPECODE "1".
                    DS1.Tables[0].Columns.Add(new DataColumn("RETURNMESSAGE", typeof(string)));
                    DS1.Tables[0].Columns.Add(new DataColumn("RETURNCODE", typeof(string)));
                    DS1.Tables[0].Columns.Add(new DataColumn("ALERTTYPECODE", typeof(string)));
                    DS1.Tables[0].Rows[0]["RETURNMESSAGE"] = Response;
                    DS1.Tables[0].Rows[0]["RETURNCODE"] = "-1";
                    DS1.Tables[0].Rows[0]["ALERTTYPECODE"] = "1";
                }

                dt.Dispose();
                DS.Dispose();

                return DS1;
            }
            catch (Exception ex)
            {
                // The catch block uses the same one-row message table as SaveSearchDelete. It is
                // kept apart from the try-block return, so on failure the method falls through to
                // return DS.
                DS = new DataSet();
                StackFrame st = new StackTrace(ex, true).GetFrame(0);
                DS.DataSetName = BOConfig.DSNAME;
                DS.Tables.Add(CreateReturnDataTable());
                DataRow dr = DS.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + st.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                DS.Tables[0].Rows.Add(dr);
                DS.AcceptChanges();
            }
            return DS;
        }

        /// <summary>
        /// Creates a workbook with an empty dated sheet in the folder named by
        /// MOB_ExportExcelFolder. The outcome is recorded in both the returned table and the
        /// caller's DS.
        /// </summary>
        public DataTable GenerateExcelStaticFile(DataSet DS)
        {
            DataTable dtReturn = new DataTable();
            dtReturn.Columns.Add(new DataColumn("LOCALFILEPATH", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("DOWNLOADFILEPATH", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("RESPONSE", typeof(string)));
            string strDocPath = string.Empty;
            string strDocURL = string.Empty;
            try
            {

                // The folder inside the running site and its URL come from the database settings.
                DataSet DSFolder = new DataSet();
                Ope.ClearParams();
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, DSFolder, "Table", "MOB_ExportExcelFolder", System.Data.CommandType.StoredProcedure);
                // The folder and URL come from the second result table, row 0, columns LOCALFOLDER
                // and FOLDERURL.
                string StockExcelFilePath = Val.ToString(DSFolder.Tables[1].Rows[0]["LOCALFOLDER"]);
                string StockExcelFileURL = Val.ToString(DSFolder.Tables[1].Rows[0]["FOLDERURL"]);


                // The name is stamped to the second, so two calls within the same second resolve
                // to the same path. The existing file is then deleted before the new one is
                // written.
                string fileName = @"StockListTest_" + System.DateTime.Now.ToString("dd-MM-yyyy_HH.mm.ss") + ".xlsx";
                if (!System.IO.Directory.Exists(StockExcelFilePath))
                {
                    System.IO.Directory.CreateDirectory(StockExcelFilePath);
                }
                 strDocPath = StockExcelFilePath + @"\" + fileName;
                 strDocURL = StockExcelFileURL + "/" + fileName;
                if (System.IO.File.Exists(strDocPath))
                {
                    System.IO.File.Delete(strDocPath);
                }
                FileInfo newFile = new FileInfo(strDocPath);
                

                using (ExcelPackage pck = new ExcelPackage(newFile))
                {
                    // The sheet name carries only the day, while the file name carries the time as
                    // well.
                    ExcelWorksheet ws = pck.Workbook.Worksheets.Add("StockList_" + System.DateTime.Now.ToString("ddMMyyyy"));

                    // The sheet's filter is set on the header range A1:AF1 and the sheet is left
                    // protected.
                    ws.Cells["A1:AF1"].AutoFilter = true;
                    ws.Protection.IsProtected = false;
                    ws.Protection.IsProtected = true;
                    pck.Save();
                }



                dtReturn.Rows.Add(strDocPath, strDocURL, "Success");
               
            }
            catch (Exception ex)
            {
                dtReturn.Rows.Add("", "", ex.Message);
            }
            // The status table is added to DS on success and on failure alike, which
            // ExportExcelStatic relies on to read DS.Tables[0].
            DS.Tables.Add(dtReturn);

            return dtReturn;
        }

        /// <summary>
        /// Fetches stock rows for a page and, when the procedure returns the full set of tables,
        /// builds the Excel file and returns its paths. Otherwise it hands the procedure's own
        /// tables straight back.
        /// </summary>
        public DataSet ExportExcel(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr
            , string Party_ID, string Token, string Source, string Version
            , bool IsPrice = true, bool IsMatchPair = false)
        {


            DataSet DS = new DataSet();

            try
            {
                Ope.ClearParams();
                // PageName and the three XML inputs are all sent with DbType.Xml.
                Ope.AddParams("PageName", PageName, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("SearchCriteriaXml", SearchCriteriaXml, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("DemandXmlStr", DemandXmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);


                // BIDSEARCH is tested before IsMatchPair. A BIDSEARCH page therefore always uses
                // the bid procedure, even when IsMatchPair is true.
                if (IsMatchPair == false && PageName != "BIDSEARCH")
                {
                    Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName,
                    DS, "Table", "MOB_ExportExcel", System.Data.CommandType.StoredProcedure);
                }
                else if (PageName == "BIDSEARCH")
                {
                    // Bid_ID 0: the stones of every running bid term.
                    Ope.AddParams("Bid_ID", 0, DbType.Int32, ParameterDirection.Input);
                    Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName,
                   DS, "Table", "MOB_ExportExcelBid", System.Data.CommandType.StoredProcedure);
                }
                else
                {
                    Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName,
                  DS, "Table", "MOB_ExportExcelMatchPair", System.Data.CommandType.StoredProcedure);
                }

                // One or two tables mean the procedure returned only a message, or a message plus
                // data, so no file is built. Only larger result sets continue to
                // GenerateExcelFile.
                if (DS != null && DS.Tables.Count == 1)
                {
                    DS.DataSetName = BOConfig.DSNAME;
                    DS.Tables[0].TableName = BOConfig.ZMESSAGE;
                    return DS;
                }
                else if (DS != null && DS.Tables.Count == 2)
                {
                    DS.DataSetName = BOConfig.DSNAME;
                    DS.Tables[0].TableName = BOConfig.ZMESSAGE;
                    DS.Tables[1].TableName = BOConfig.TABLE;
                    return DS;
                }


                // GenerateExcelFile receives the whole result set and returns the same status row
                // shape as the generators in this file.
                DataTable dt = GenerateExcelFile(DS, Party_ID, IsPrice, IsMatchPair);
                DataSet DS1 = new DataSet();
                // The message table is copied into the returned set, which carries the build result.
                DS1.Tables.Add(DS.Tables[0].Copy());

                // On failure, the copied message row is overwritten with the generator's RESPONSE
                // and "0" codes. This needs the first table to have at least one row and those
                // three columns.
                if (Val.ToString(dt.Rows[0]["RESPONSE"]) != "Success")
                {
                    DS1.DataSetName = BOConfig.DSNAME;
                    DS1.Tables[0].TableName = BOConfig.ZMESSAGE;
                    DS1.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(dt.Rows[0]["RESPONSE"]);
                    DS1.Tables[0].Rows[0]["RETURNCODE"] = "0";
                    DS1.Tables[0].Rows[0]["ALERTTYPECODE"] = "0";
                }
                else
                {
                    // On success, a copy of the status table becomes the second table (TABLE), so
                    // the caller reads LOCALFILEPATH and DOWNLOADFILEPATH from it.
                    DS1.Tables.Add(dt.Copy());
                    DS1.DataSetName = BOConfig.DSNAME;
                    DS1.Tables[0].TableName = BOConfig.ZMESSAGE;
                    DS1.Tables[1].TableName = BOConfig.TABLE;
                }

                // Both tables have already been copied into DS1, so the originals can be disposed.
                dt.Dispose();
                DS.Dispose();

                return DS1;
            }
            catch (Exception ex)
            {
                DS = new DataSet();
                StackFrame st = new StackTrace(ex, true).GetFrame(0);
                DS.DataSetName = BOConfig.DSNAME;
                DS.Tables.Add(CreateReturnDataTable());
                DataRow dr = DS.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + st.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                DS.Tables[0].Rows.Add(dr);
                DS.AcceptChanges();
            }

            return DS;
        }

        /// <summary>
        /// Builds the stock file like ExportExcel and then emails it to ToEmailID, with the seller
        /// contact taken from the result set. StockType picks the procedure and the match-pair
        /// flag.
        /// </summary>
        public DataSet ExportExcelEMail(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr
            , string ToEmailID, string Comment, string Party_ID, string Token, string Source, string Version, bool IsPrice = true, int StockType = 1)
        {


            DataSet DS = new DataSet();

            try
            {
                Ope.ClearParams();
                Ope.AddParams("PageName", PageName, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("SearchCriteriaXml", SearchCriteriaXml, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("DemandXmlStr", DemandXmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);

                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                // StockType 1 is stock, 2 is match pair and 3 is bid, the last with Bid_ID 0. For
                // any other value no procedure runs, DS stays empty, and DS.Tables[0] below throws
                // into the catch block.
                if (StockType == 1)
                {
                    Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName,
                  DS, "Table", "MOB_ExportExcel", System.Data.CommandType.StoredProcedure);
                }
                else if (StockType == 2)
                {
                    Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName,
                  DS, "Table", "MOB_ExportExcelMatchPair", System.Data.CommandType.StoredProcedure);
                }
                else if (StockType == 3)
                {
                    Ope.AddParams("Bid_ID", 0, DbType.Int32, ParameterDirection.Input);
                    Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName,
                  DS, "Table", "MOB_ExportExcelBid", System.Data.CommandType.StoredProcedure);
                }


                // Only a single message table stops here. Unlike ExportExcel, a two-table result
                // goes on to file generation.
                if (DS != null && DS.Tables.Count == 1)
                {
                    DS.DataSetName = BOConfig.DSNAME;
                    DS.Tables[0].TableName = BOConfig.ZMESSAGE;
                    return DS;
                }

                DataSet DS1 = new DataSet();
                DS1.Tables.Add(DS.Tables[0].Copy());
                DataTable dt = new DataTable();
                // Only StockType 2 passes true for the match-pair layout. Types 1 and 3 build the
                // same layout.
                if (StockType == 1)
                {
                    dt = GenerateExcelFile(DS, Party_ID, IsPrice, false);
                }
                else if (StockType == 2)
                {
                    dt = GenerateExcelFile(DS, Party_ID, IsPrice, true);
                }
                else if (StockType == 3)
                {
                    dt = GenerateExcelFile(DS, Party_ID, IsPrice, false);
                }

                if (Val.ToString(dt.Rows[0]["RESPONSE"]) != "Success")
                {
                    DS1.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(dt.Rows[0]["RESPONSE"]);
                    DS1.Tables[0].Rows[0]["RETURNCODE"] = "0";
                    DS1.Tables[0].Rows[0]["ALERTTYPECODE"] = "0";
                }
                else
                {

                    // Seller contact details are read from table 15, row 0, so a successful result
                    // must contain at least 16 tables.
                    DataRow dr = DS.Tables[15].Rows[0];
                    string SellerName = Val.ToString(dr["SELLERNAME"]);
                    string SellerID = Val.ToString(dr["SELLEREMAILID"]);
                    string SellerMobile = Val.ToString(dr["SELLERMOBILE"]);
                    string SellerWhatsApp = Val.ToString(dr["SELLERWHATSAPP"]);
                    string SellerSkye = Val.ToString(dr["SELLERSKYPE"]);
                    string SellerWECHAT = Val.ToString(dr["SELLERWECHAT"]);
                    string SellerQQ = Val.ToString(dr["SELLERQQ"]);
                    string[] arrSeller = null;
                    // The seller array is passed only when a seller email exists; otherwise
                    // GetEmailBody_SendExcel receives null.
                    if (Val.ToString(dr["SELLEREMAILID"]) != "")
                    {
                        arrSeller = new string[]
                        {
                        SellerName, SellerID, SellerMobile,
                        SellerWhatsApp, SellerSkye, SellerWECHAT, SellerQQ
                        };
                    }


                    // The mail is given the local file path rather than the download URL. Only the
                    // exact text "SUCCESS" counts as sent.
                    string result = GetEmailBody_SendExcel(ToEmailID, Comment, Val.ToString(dt.Rows[0]["LOCALFILEPATH"]), arrSeller, Party_ID);

                    if (result == "SUCCESS")
                    {
                        // A sent mail sets RETURNCODE "1" and ALERTTYPECODE "-1"; any other result
                        // text is passed through with "0" codes.
                        DS1.Tables[0].Rows[0]["RETURNMESSAGE"] = "Your Email Sent Successfully";
                        DS1.Tables[0].Rows[0]["RETURNCODE"] = "1";
                        DS1.Tables[0].Rows[0]["ALERTTYPECODE"] = "-1";
                    }
                    else
                    {
                        DS1.Tables[0].Rows[0]["RETURNMESSAGE"] = result;
                        DS1.Tables[0].Rows[0]["RETURNCODE"] = "0";
                        DS1.Tables[0].Rows[0]["ALERTTYPECODE"] = "0";
                    }
                }


                // The set and the message table are named on every path that reaches here,
                // whatever the build or mail outcome.
                DS1.DataSetName = BOConfig.DSNAME;
                DS1.Tables[0].TableName = BOConfig.ZMESSAGE;
                dt.Dispose();
                DS.Dispose();

                return DS1;
            }
            catch (Exception ex)
            {
                DS = new DataSet();
                StackFrame st = new StackTrace(ex, true).GetFrame(0);
                DS.DataSetName = BOConfig.DSNAME;
                DS.Tables.Add(CreateReturnDataTable());
                DataRow dr = DS.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + st.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                DS.Tables[0].Rows.Add(dr);
                DS.AcceptChanges();
            }

            return DS;
        }

        /// <summary>
        /// Runs MOB_StockAlbumGetData for one album and names up to three result tables, with the
        /// message table first.
        /// </summary>
        public DataSet GetAlbumData(string AlbumID)
        {
            DataSet DS = new DataSet();
            try
            {

                Ope.ClearParams();
                Ope.AddParams("ALBUM_ID", AlbumID, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName,
                    DS, "Table", "MOB_StockAlbumGetData", System.Data.CommandType.StoredProcedure);

                // With three tables the second check below is false, so the three names set here
                // stay. With two or one table, only the matching branch below applies.
                if (DS != null && DS.Tables.Count == 3)
                {
                    DS.DataSetName = BOConfig.DSNAME;
                    DS.Tables[0].TableName = BOConfig.ZMESSAGE;
                    DS.Tables[1].TableName = BOConfig.TABLE;
                    DS.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (DS != null && DS.Tables.Count == 2)
                {
                    DS.DataSetName = BOConfig.DSNAME;
                    DS.Tables[0].TableName = BOConfig.ZMESSAGE;
                    DS.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (DS != null && DS.Tables.Count == 1)
                {
                    DS.DataSetName = BOConfig.DSNAME;
                    DS.Tables[0].TableName = BOConfig.ZMESSAGE;
                }

            }
            catch (Exception ex)
            {
                // The catch block uses the same one-row message table as the other methods here,
                // and the result always comes back through the return below.
                DS = new DataSet();
                StackFrame st = new StackTrace(ex, true).GetFrame(0);
                DS.DataSetName = BOConfig.DSNAME;
                DS.Tables.Add(CreateReturnDataTable());
                DataRow dr = DS.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + st.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                DS.Tables[0].Rows.Add(dr);
                DS.AcceptChanges();
            }

            return DS;
        }
    }
}

/*
 * Serves the bid side of the store: deleting and placing bids, bid terms and status, searching
 * stock for bids, the bid wish list and cart, bid summaries and details, and exporting a bid's
 * stock to Excel or by mail. BidDelete and GetBidTerms spell out the clear, run and rename steps
 * inline. The rest go through FillBidDSet, which takes a procedure name and an Action that adds
 * parameters to the shared Ope, and which falls back to CreateReturnDataSet on any error.
 * AddPartyParams adds the party, token, source and version that every bid procedure gets, and
 * FillBidXmlDSet pairs it with one XML input. The exports run MOB_ExportExcelBid, hand the result
 * to GenerateExcelFile, and then return the file row or mail it.
 */
using System.Data;
using System;
using System.Net.Mail;
using System.Diagnostics;


using BusLib.Config;

namespace BusLib
{
    public partial class Login
    {
        /// <summary>
        /// Val is shared by every Login method in both partial parts, including the checks on mail
        /// and Excel results.
        /// </summary>
        BOValidation Val = new BOValidation();
        /// <summary>
        /// Both methods share this instance, so each call clears its parameters first; otherwise
        /// the previous call's values would go to the next procedure.
        /// </summary>
        AxonDataLib.InterfaceLayer Ope = new AxonDataLib.InterfaceLayer();
        /// <summary>
        /// The constructor does nothing. The fields are set by their initialisers, so a new Login
        /// is ready to use at once.
        /// </summary>
        public Login()
        {
        }

        /// <summary>
        /// These web and contact values are public and static, so a change made anywhere is seen by
        /// every Login instance.
        /// </summary>
        public static string WebUrl = "http://store.example/";
        public static string WebShortName = "STORE";
        public static string WebFooterUrl = "http://store.example/";
        public static string WebName = "www.store.example";
        public static string Email1 = "info@store.example";
        public static string Email2 = "";
        public static string mobile = "+1-555-555-0100";
        public static string CompAddress = "1 MAIN ST,<br />SUITE 100<br />ANYTOWN, ST 00000, USA.";
        /// <summary>
        /// This is copied once when the Login type is initialised, so BOConfig.Company_ID must be
        /// set before then; later changes are not seen here.
        /// </summary>
        public static string Company_ID = BOConfig.Company_ID;

        /// <summary>
        /// Sends the stock and bid ids with the party's details to MOB_RemoveFromBid. The result is
        /// only renamed, never read.
        /// </summary>
        public DataSet BidDelete(string Stock_ID, int Bid_ID, string Party_ID, string Token, string Source, string Version)
        {
            DataSet MyDataSet = new DataSet();
            try
            {

                Ope.ClearParams();
                Ope.AddParams("Stock_ID", Stock_ID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Bid_ID", Bid_ID, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, MyDataSet, "Table", "MOB_RemoveFromBid", CommandType.StoredProcedure, "");

                // With two tables, the first is the message and the second the data rows. With one
                // table there is only a message. Any other count keeps the provider's own names.
                if (MyDataSet != null && MyDataSet.Tables.Count == 2)
                {
                    MyDataSet.DataSetName = BOConfig.DSNAME;
                    MyDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    MyDataSet.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (MyDataSet != null && MyDataSet.Tables.Count == 1)
                {
                    MyDataSet.DataSetName = BOConfig.DSNAME;
                    MyDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                // The set is replaced so a partly filled one is never returned; the caller gets
                // exactly one message table.
                MyDataSet = new DataSet();
                // Passing true lets the trace carry file and line details where symbols allow.
                StackTrace st = new StackTrace(ex, true);
                StackFrame sf = st.GetFrame(0);
                MyDataSet.DataSetName = BOConfig.DSNAME;
                MyDataSet.Tables.Add(CreateReturnDataTable());
                DataRow MyDataRow = MyDataSet.Tables[0].NewRow();
                // The line number is appended with no separator, e.g. "Timeout" and 47 give
                // "Timeout47"; it is 0 when no symbol file is found.
                MyDataRow["RETURNMESSAGE"] = ex.Message + sf.GetFileLineNumber();
                MyDataRow["RETURNCODE"] = "0";
                MyDataRow["ALERTTYPECODE"] = "0";
                MyDataSet.Tables[0].Rows.Add(MyDataRow);
                // This marks the row unchanged so the set carries no pending edits.
                MyDataSet.AcceptChanges();
            }
            return MyDataSet;
        }

        /// <summary>
        /// Lists the bid terms for one stock category through MOB_BidTermsRunning. It tests one
        /// table before two, which gives the same result as BidDelete's order.
        /// </summary>
        public DataSet GetBidTerms(string Party_ID, string Token, string StockCategory, string Source, string Version)
        {
            DataSet MyDataSet = new DataSet();
            try
            {

                Ope.ClearParams();
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("StockCategory", StockCategory, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, MyDataSet, "Table", "MOB_BidTermsRunning", CommandType.StoredProcedure, "");

                // The two checks exclude each other, so at most one renaming applies.
                if (MyDataSet != null && MyDataSet.Tables.Count == 1)
                {
                    MyDataSet.DataSetName = BOConfig.DSNAME;
                    MyDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;

                }
                if (MyDataSet != null && MyDataSet.Tables.Count == 2)
                {
                    MyDataSet.DataSetName = BOConfig.DSNAME;
                    MyDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    MyDataSet.Tables[1].TableName = BOConfig.TABLE;
                }
            }
            catch (Exception ex)
            {
                MyDataSet = new DataSet();
                StackTrace st = new StackTrace(ex, true);
                StackFrame sf = st.GetFrame(0);
                MyDataSet.DataSetName = BOConfig.DSNAME;
                MyDataSet.Tables.Add(CreateReturnDataTable());
                DataRow MyDataRow = MyDataSet.Tables[0].NewRow();
                MyDataRow["RETURNMESSAGE"] = ex.Message + sf.GetFileLineNumber();
                MyDataRow["RETURNCODE"] = "0";
                MyDataRow["ALERTTYPECODE"] = "0";
                MyDataSet.Tables[0].Rows.Add(MyDataRow);
                MyDataSet.AcceptChanges();
            }
            return MyDataSet;
        }

        /// <summary>
        /// Runs one bid procedure with the parameters that pAddParams adds. The tables are named
        /// message, data rows and a further table, as in the searches, and any error comes back as
        /// the single message row.
        /// </summary>
        private DataSet FillBidDSet(string StrProcedure, Action pAddParams)
        {
            DataSet MyDataSet = new DataSet();
            try
            {
                Ope.ClearParams();
                // The Action runs after ClearParams and before FillDSet, so the parameters it adds
                // go to exactly this procedure call. If the Action throws, the catch returns that
                // error as the message row.
                pAddParams();
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, MyDataSet, "Table", StrProcedure, CommandType.StoredProcedure, "");

                // Renaming builds up rather than testing exact counts. With three tables the names
                // become ZMESSAGE, TABLE and TABLE1, and with five only the first three are
                // renamed. With zero tables the set and its name stay as the provider left them.
                if (MyDataSet != null && MyDataSet.Tables.Count > 0)
                {
                    MyDataSet.DataSetName = BOConfig.DSNAME;
                    MyDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
                if (MyDataSet != null && MyDataSet.Tables.Count > 1)
                {
                    MyDataSet.Tables[1].TableName = BOConfig.TABLE;
                }
                if (MyDataSet != null && MyDataSet.Tables.Count > 2)
                {
                    MyDataSet.Tables[2].TableName = BOConfig.TABLE1;
                }
            }
            catch (Exception ex)
            {
                // The partly filled set is dropped in favour of the single message row.
                MyDataSet = CreateReturnDataSet(ex);
            }
            return MyDataSet;
        }

        /// <summary>
        /// The single message row that the catch of every Login method returns.
        /// </summary>
        private DataSet CreateReturnDataSet(Exception ex)
        {
            // Builds the same row the older methods build inline: the exception text followed
            // directly by the line number, with RETURNCODE and ALERTTYPECODE both "0".
            DataSet MyDataSet = new DataSet();
            StackFrame sf = new StackTrace(ex, true).GetFrame(0);
            MyDataSet.DataSetName = BOConfig.DSNAME;
            MyDataSet.Tables.Add(CreateReturnDataTable());
            DataRow MyDataRow = MyDataSet.Tables[0].NewRow();
            MyDataRow["RETURNMESSAGE"] = ex.Message + sf.GetFileLineNumber();
            MyDataRow["RETURNCODE"] = "0";
            MyDataRow["ALERTTYPECODE"] = "0";
            MyDataSet.Tables[0].Rows.Add(MyDataRow);
            MyDataSet.AcceptChanges();
            return MyDataSet;
        }

        /// <summary>
        /// Only adds parameters and never clears them, so it must run inside a FillBidDSet action,
        /// after ClearParams. Every bid call adds these four in the same order.
        /// </summary>
        private void AddPartyParams(string Party_ID, string Token, string Source, string Version)
        {
            Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
            Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
            Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
            Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
        }

        /// <summary>
        /// Serves the bid, wish-list and cart insert and delete calls, which all send one XML
        /// string plus the party parameters.
        /// </summary>
        private DataSet FillBidXmlDSet(string StrProcedure, string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            return FillBidDSet(StrProcedure, () =>
            {
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                AddPartyParams(Party_ID, Token, Source, Version);
            });
        }

        /// <summary>
        /// Returns the bid status for one stock category, with tables renamed as in FillBidDSet.
        /// </summary>
        public DataSet GetBidStatus(string Party_ID, string Token, string StockCategory, string Source, string Version)
        {
            return FillBidDSet("MOB_GetBidStatus", () =>
            {
                Ope.AddParams("StockCategory", StockCategory, DbType.String, ParameterDirection.Input);
                AddPartyParams(Party_ID, Token, Source, Version);
            });
        }

        /// <summary>
        /// Sends the search and demand XML, sort order, exclusive and new-arrival flags, paging and
        /// search fields to MOB_SearchStockBid. Paging values go through as given, so the procedure
        /// alone deals with 0 or negative numbers.
        /// </summary>
        public DataSet GetSearchDiamondBid(string XmlStr, string DemandXmlStr, string Sort, bool ISExclusive, bool ISNewArrival, int PageNo,
                                        int PageSize, string SearchType, string SearchName, string SearchStoneNo,
                                        string Party_ID, string Source, string Token, string Version)
        {
            return FillBidDSet("MOB_SearchStockBid", () =>
            {
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("DemandXmlStr", DemandXmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Sort", Sort, DbType.String, ParameterDirection.Input);
                Ope.AddParams("ISExclusive", ISExclusive, DbType.Boolean, ParameterDirection.Input);
                Ope.AddParams("ISNewArrival", ISNewArrival, DbType.Boolean, ParameterDirection.Input);
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("PageSize", PageSize, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("SearchType", SearchType, DbType.String, ParameterDirection.Input);
                Ope.AddParams("SearchName", SearchName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("SearchStoneNo", SearchStoneNo, DbType.String, ParameterDirection.Input);
                AddPartyParams(Party_ID, Token, Source, Version);
            });
        }

        public DataSet BidInsert(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            return FillBidXmlDSet("MOB_BidInsert", XmlStr, Party_ID, Token, Source, Version);
        }

        public DataSet BidWishlistInsert(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            return FillBidXmlDSet("MOB_BidWishlistInsert", XmlStr, Party_ID, Token, Source, Version);
        }

        /// <summary>
        /// FromDate and ToDate stay strings but are typed as DbType.Date, so the data layer
        /// converts them. PageNo is sent as given.
        /// </summary>
        public DataSet GetMYBidWishList(int PageNo, string FromDate, string ToDate, string Party_ID, string Token, string Source, string Version)
        {
            return FillBidDSet("MOB_BidWishlistGetData", () =>
            {
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("FromDate", FromDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("ToDate", ToDate, DbType.Date, ParameterDirection.Input);
                AddPartyParams(Party_ID, Token, Source, Version);
            });
        }

        public DataSet RemoveFromBidWishList(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            return FillBidXmlDSet("MOB_RemoveFromBidWishlist", XmlStr, Party_ID, Token, Source, Version);
        }

        public DataSet GetMyBidSummary(string Party_ID, string PageNo, string PageSize, string Token, string Source, string Version)
        {
            return FillBidDSet("MOB_GetMyBidSummary", () =>
            {
                // PageNo and PageSize arrive here as strings and pass through Val.ToInt before
                // being sent as Int32 values.
                Ope.AddParams("PageNo", Val.ToInt(PageNo), DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("PageSize", Val.ToInt(PageSize), DbType.Int32, ParameterDirection.Input);
                AddPartyParams(Party_ID, Token, Source, Version);
            });
        }

        public DataSet GetMyBidDetail(int Bid_ID, string Party_ID, string PageNo, string PageSize, string Token, string Source, string Version)
        {
            return FillBidDSet("MOB_GetMyBidDetail", () =>
            {
                Ope.AddParams("Bid_ID", Bid_ID, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("PageNo", Val.ToInt(PageNo), DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("PageSize", Val.ToInt(PageSize), DbType.Int32, ParameterDirection.Input);
                AddPartyParams(Party_ID, Token, Source, Version);
            });
        }

        public DataSet BidCartInsert(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            return FillBidXmlDSet("MOB_BidCartInsert", XmlStr, Party_ID, Token, Source, Version);
        }

        public DataSet BidCartDelete(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            return FillBidXmlDSet("MOB_BidCartDelete", XmlStr, Party_ID, Token, Source, Version);
        }

        /// <summary>
        /// Sends the bid id, date range and paging with the party parameters. Only the dates are
        /// strings.
        /// </summary>
        public DataSet GetBidCartList(int Bid_ID, string FromDate, string ToDate, string Party_ID, int PageNo, int PageSize, string Token, string Source, string Version)
        {
            return FillBidDSet("MOB_BidCartGetData", () =>
            {
                Ope.AddParams("Bid_ID", Bid_ID, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("FromDate", FromDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("ToDate", ToDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("PageSize", PageSize, DbType.Int32, ParameterDirection.Input);
                AddPartyParams(Party_ID, Token, Source, Version);
            });
        }

        /// <summary>
        /// Runs MOB_ExportExcelBid for one bid term. Without the export tables the message comes
        /// back as it is; with them the workbook is built with the bid columns shown.
        /// </summary>
        private DataSet FillBidExportDSet(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr, int Bid_Id, string Party_ID, string Token, string Source, string Version)
        {
            // One procedure serves both export paths, so both keep this parameter list.
            return FillBidDSet("MOB_ExportExcelBid", () =>
            {
                Ope.AddParams("PageName", PageName, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("SearchCriteriaXml", SearchCriteriaXml, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("DemandXmlStr", DemandXmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Bid_ID", Bid_Id, DbType.Int32, ParameterDirection.Input);
                AddPartyParams(Party_ID, Token, Source, Version);
            });
        }

        /// <summary>
        /// Builds the Excel file for a bid and returns the message table plus the file row.
        /// </summary>
        public DataSet BidExportExcel(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr, bool IsPrice, int Bid_Id, string Party_ID, string Token, string Source, string Version)
        {
            DataSet DS = FillBidExportDSet(PageName, XmlStr, SearchCriteriaXml, DemandXmlStr, Bid_Id, Party_ID, Token, Source, Version);
            // With fewer than three tables, GenerateExcelFile is not called, and the procedure's
            // set goes back as it came, message included.
            if (DS.Tables.Count < 3)
            {
                return DS;
            }
            DataTable dt = GenerateExcelFile(DS, Party_ID, IsPrice, false, true);
            // A new set is built so that only copies of the message table and, on success, the
            // file table go back. The export tables stay behind.
            DataSet DS1 = new DataSet(BOConfig.DSNAME);
            DS1.Tables.Add(DS.Tables[0].Copy());
            // RESPONSE must equal "Success" exactly, including case. Any other text replaces the
            // message, with both codes set to "0".
            if (Val.ToString(dt.Rows[0]["RESPONSE"]) != "Success")
            {
                SetReturnMessage(DS1.Tables[0], Val.ToString(dt.Rows[0]["RESPONSE"]), "0", "0");
            }
            else
            {
                DS1.Tables.Add(dt.Copy());
                DS1.Tables[1].TableName = BOConfig.TABLE;
            }
            return DS1;
        }

        public DataSet BidExportExcelEMail(string PageName, string XmlStr, string SearchCriteriaXml, string DemandXmlStr, string ToEmailID, string Comment, string Party_ID, int Bid_Id, string Token, string Source, string Version, bool IsPrice)
        {
            // The export procedure runs outside this try. Only the file building and mailing in
            // the private overload are wrapped, so their exceptions come back as the message row.
            DataSet DS = FillBidExportDSet(PageName, XmlStr, SearchCriteriaXml, DemandXmlStr, Bid_Id, Party_ID, Token, Source, Version);
            if (DS.Tables.Count < 3)
            {
                return DS;
            }
            try
            {
                return BidExportExcelEMail(DS, ToEmailID, Comment, Party_ID, IsPrice);
            }
            catch (Exception ex)
            {
                return CreateReturnDataSet(ex);
            }
        }

        /// <summary>
        /// Shares its first steps with BidExportExcel, then mails the file instead of returning its
        /// row.
        /// </summary>
        private DataSet BidExportExcelEMail(DataSet DS, string ToEmailID, string Comment, string Party_ID, bool IsPrice)
        {
            DataTable dt = GenerateExcelFile(DS, Party_ID, IsPrice, false, true);
            DataSet DS1 = new DataSet(BOConfig.DSNAME);
            DS1.Tables.Add(DS.Tables[0].Copy());
            if (Val.ToString(dt.Rows[0]["RESPONSE"]) != "Success")
            {
                SetReturnMessage(DS1.Tables[0], Val.ToString(dt.Rows[0]["RESPONSE"]), "0", "0");
                return DS1;
            }
            // The seller's contact details come in the sixteenth table, as for the stock export mail.
            DataRow dr = DS.Tables[15].Rows[0];
            string[] arrSeller = null;
            if (Val.ToString(dr["SELLEREMAILID"]) != "")
            {
                // The seller details are passed only when the seller has an e-mail. The array
                // keeps the same seven-field order as registration.
                arrSeller = new string[] { Val.ToString(dr["SELLERNAME"]), Val.ToString(dr["SELLEREMAILID"]), Val.ToString(dr["SELLERMOBILE"]),
                    Val.ToString(dr["SELLERWHATSAPP"]), Val.ToString(dr["SELLERSKYPE"]), Val.ToString(dr["SELLERWECHAT"]), Val.ToString(dr["SELLERQQ"]) };
            }
            // The result must be exactly "SUCCESS" here, unlike registration, which matches the
            // word anywhere in the text in any case.
            string result = GetEmailBody_SendExcel(ToEmailID, Comment, Val.ToString(dt.Rows[0]["LOCALFILEPATH"]), arrSeller, Party_ID);
            if (result == "SUCCESS")
            {
                // Success writes fixed text with RETURNCODE "1" and ALERTTYPECODE "-1". Any other
                // result writes the returned text with both codes "0".
                SetReturnMessage(DS1.Tables[0], "Your Email Sent Successfully", "1", "-1");
            }
            else
            {
                SetReturnMessage(DS1.Tables[0], result, "0", "0");
            }
            return DS1;
        }

        /// <summary>
        /// Overwrites only the first row and needs one to exist. Callers pass the copied message
        /// table, so the procedure's own set is left untouched.
        /// </summary>
        private void SetReturnMessage(DataTable dtMessage, string StrMessage, string StrCode, string StrAlertType)
        {
            dtMessage.Rows[0]["RETURNMESSAGE"] = StrMessage;
            dtMessage.Rows[0]["RETURNCODE"] = StrCode;
            dtMessage.Rows[0]["ALERTTYPECODE"] = StrAlertType;
        }
    }
}

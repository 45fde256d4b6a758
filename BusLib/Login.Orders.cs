/*
 * Runs a set of stored procedures for order search criteria, purchase lists and details, chart
 * data, order confirmation and grading lookups, each behind a method of the partial Login class
 * that returns a DataSet. Each method follows the same path: it clears the parameter list on the
 * shared Ope object, adds the caller's values with their database types, fills a new DataSet from
 * the named procedure, and then renames the DataSet and its tables by position using BOConfig
 * names, so callers can find tables by fixed names. The two confirm methods also pass the
 * procedure's second table to GetEmailBody_ConfirmOrder and add the outcome to the message text.
 * An exception inside the try is not thrown to the caller; it becomes a one-row message DataSet.
 */
using System.Data.SqlClient;
using System.Data;
using System;
using System.Diagnostics;
using AxonDataLib;
using System.Collections.Generic;
using BusLib.Config;

namespace BusLib
{
    public partial class Login
    {
        /// <summary>
        /// Passes the search type and caller details to MOB_GetSearchCriteriaList. SearchType is
        /// sent as plain text, so the procedure decides which criteria come back; nothing is
        /// checked on this side.
        /// </summary>
        public DataSet GetSearchCriteriaList(string SearchType, string Party_ID,
        string Token, string Source, string Version)
        {
            // Declared before the try because a variable declared inside the try block would not
            // be in scope in the catch or at the return.
            DataSet myDataSet = new DataSet();
            try
            {
                // ClearParams comes first so that only the parameters added below go with this
                // procedure call, since Ope is the same object for every method in the file.
                Ope.ClearParams();
                Ope.AddParams("SearchType", SearchType, DbType.String, ParameterDirection.Input);
                // Party_ID is a string typed as DbType.Guid, so it is expected to be GUID text.
                // Any exception from converting or sending it is raised inside the try and ends in
                // the catch block.
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                // The number of result sets the procedure returns decides which renaming branch
                // below applies.
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, myDataSet, "Table", "MOB_GetSearchCriteriaList", CommandType.StoredProcedure, "");

                // Three result sets: the first is named as the message table and the next two as
                // data tables. The next check is a separate if, not an else if, so it is evaluated
                // too, but Count is still 3, so neither of its branches matches and these names
                // stand.
                if (myDataSet != null && myDataSet.Tables.Count == 3)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                    myDataSet.Tables[2].TableName = BOConfig.TABLE1;
                }
                // Two result sets get the message name and one data name, and a single result set
                // is treated as the message table alone. With zero tables, or more than three, the
                // DataSet keeps the names FillDSet gave it and does not get DSNAME.
                if (myDataSet != null && myDataSet.Tables.Count == 2)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (myDataSet != null && myDataSet.Tables.Count == 1)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                // A new DataSet replaces anything FillDSet or the renaming had already done, so
                // the caller never gets result tables mixed with the error row.
                myDataSet = new DataSet();
                // Frame 0 of the exception's own stack trace is where it was thrown. Passing true
                // asks for file and line data, which exists only when debug symbols are present;
                // otherwise GetFileLineNumber returns 0.
                StackFrame CallStack = new StackTrace(ex, true).GetFrame(0);
                myDataSet.DataSetName = BOConfig.DSNAME;
                myDataSet.Tables.Add(CreateReturnDataTable());
                DataRow dr = myDataSet.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + CallStack.GetFileLineNumber().ToString();
                // Both code columns are set to "0" for every exception. The cause is carried only
                // in RETURNMESSAGE.
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                myDataSet.Tables[0].Rows.Add(dr);
                // AcceptChanges commits the added row, so its state is Unchanged rather than Added
                // and the DataSet reports no pending changes.
                myDataSet.AcceptChanges();
            }
            // Either the renamed procedure result or the one-row error DataSet is returned; only
            // the catch path decides which.
            return myDataSet;
        }

        /// <summary>
        /// Passes an order number, a date range and a page number to MOB_GetMyPurchase. The
        /// parameter, renaming and error steps match GetSearchCriteriaList; only the inputs and the
        /// procedure name differ.
        /// </summary>
        public DataSet GetMyPurchase(string OrderNo, string FromDate, string ToDate, string PageNo,
            string Party_ID,
        string Token, string Source, string Version)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("OrderNo", OrderNo, DbType.String, ParameterDirection.Input);
                // FromDate and ToDate are strings typed as DbType.Date, and PageNo is a string
                // typed as Int32. The text must be convertible to those types, and any exception
                // from the conversion is raised inside the try.
                Ope.AddParams("FromDate", FromDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("ToDate", ToDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                // The empty final argument and the "Table" name are passed the same way by every
                // method in the file.
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, myDataSet, "Table", "MOB_GetMyPurchase", CommandType.StoredProcedure, "");

                if (myDataSet != null && myDataSet.Tables.Count == 3)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                    myDataSet.Tables[2].TableName = BOConfig.TABLE1;
                }
                // For a two-set result, TABLE holds the data and TABLE1 is absent, so callers that
                // read TABLE1 must check for it.
                if (myDataSet != null && myDataSet.Tables.Count == 2)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (myDataSet != null && myDataSet.Tables.Count == 1)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                myDataSet = new DataSet();
                StackFrame CallStack = new StackTrace(ex, true).GetFrame(0);
                myDataSet.DataSetName = BOConfig.DSNAME;
                myDataSet.Tables.Add(CreateReturnDataTable());
                DataRow dr = myDataSet.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + CallStack.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                myDataSet.Tables[0].Rows.Add(dr);
                myDataSet.AcceptChanges();
            }
            return myDataSet;
        }
        /// <summary>
        /// Takes the same inputs and types as GetMyPurchase but calls MOB_GetMyMatchPairPurchase.
        /// The two methods share no code, so a change to one's parameters or renaming is not
        /// carried over to the other.
        /// </summary>
        public DataSet GetMyMatchPairPurchase(string OrderNo, string FromDate, string ToDate, string PageNo,
           string Party_ID,
       string Token, string Source, string Version)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("OrderNo", OrderNo, DbType.String, ParameterDirection.Input);
                Ope.AddParams("FromDate", FromDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("ToDate", ToDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                // The procedure name is the only difference from GetMyPurchase.
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, myDataSet, "Table", "MOB_GetMyMatchPairPurchase", CommandType.StoredProcedure, "");

                if (myDataSet != null && myDataSet.Tables.Count == 3)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                    myDataSet.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (myDataSet != null && myDataSet.Tables.Count == 2)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (myDataSet != null && myDataSet.Tables.Count == 1)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                myDataSet = new DataSet();
                StackFrame CallStack = new StackTrace(ex, true).GetFrame(0);
                myDataSet.DataSetName = BOConfig.DSNAME;
                myDataSet.Tables.Add(CreateReturnDataTable());
                DataRow dr = myDataSet.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + CallStack.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                myDataSet.Tables[0].Rows.Add(dr);
                myDataSet.AcceptChanges();
            }
            return myDataSet;
        }

        /// <summary>
        /// Sends the two axis choices with the date range and page number to
        /// MOB_GetMyPurchaseChart. The procedure decides what each axis value selects; the tables
        /// are renamed by position as in the other methods.
        /// </summary>
        public DataSet GetMyPurchaseChart(string XAxis, string YAxis, string FromDate, string ToDate, string PageNo,
            string Party_ID,
string Token, string Source, string Version)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                Ope.ClearParams();
                // XAxis and YAxis are sent without any check, so an empty or unknown axis value
                // reaches the procedure unchanged.
                Ope.AddParams("XAxis", XAxis, DbType.String, ParameterDirection.Input);
                Ope.AddParams("YAxis", YAxis, DbType.String, ParameterDirection.Input);
                Ope.AddParams("FromDate", FromDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("ToDate", ToDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, myDataSet, "Table", "MOB_GetMyPurchaseChart", CommandType.StoredProcedure, "");

                // A three-set chart result gets both TABLE and TABLE1. Fewer sets leave those
                // names unassigned.
                if (myDataSet != null && myDataSet.Tables.Count == 3)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                    myDataSet.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (myDataSet != null && myDataSet.Tables.Count == 2)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (myDataSet != null && myDataSet.Tables.Count == 1)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                // An error from the chart procedure gives the same one-row error DataSet as the
                // other methods, with no chart tables.
                myDataSet = new DataSet();
                StackFrame CallStack = new StackTrace(ex, true).GetFrame(0);
                myDataSet.DataSetName = BOConfig.DSNAME;
                myDataSet.Tables.Add(CreateReturnDataTable());
                DataRow dr = myDataSet.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + CallStack.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                myDataSet.Tables[0].Rows.Add(dr);
                myDataSet.AcceptChanges();
            }
            return myDataSet;
        }


        /// <summary>
        /// Fetches pages of one order's detail from MOB_GetMyPurchaseDetail, keyed by an order id
        /// rather than the order number used in GetMyPurchase.
        /// </summary>
        public DataSet GetMyPurchaseDetail(string OrderID, string PageNo,
    string Party_ID,
string Token, string Source, string Version)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                Ope.ClearParams();
                // The C# argument OrderID is sent under the procedure parameter name Order_ID and
                // typed as Guid, so callers must pass the GUID text, not an order number.
                Ope.AddParams("Order_ID", OrderID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, myDataSet, "Table", "MOB_GetMyPurchaseDetail", CommandType.StoredProcedure, "");

                if (myDataSet != null && myDataSet.Tables.Count == 3)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                    myDataSet.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (myDataSet != null && myDataSet.Tables.Count == 2)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (myDataSet != null && myDataSet.Tables.Count == 1)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                myDataSet = new DataSet();
                StackFrame CallStack = new StackTrace(ex, true).GetFrame(0);
                myDataSet.DataSetName = BOConfig.DSNAME;
                myDataSet.Tables.Add(CreateReturnDataTable());
                DataRow dr = myDataSet.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + CallStack.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                myDataSet.Tables[0].Rows.Add(dr);
                myDataSet.AcceptChanges();
            }
            return myDataSet;
        }
        /// <summary>
        /// Match-pair version of GetMyPurchaseDetail: the same parameters and types are sent to
        /// MOB_GetMatchPairPurchaseDetail.
        /// </summary>
        public DataSet GetMatchPairPurchaseDetail(string OrderID, string PageNo,
   string Party_ID,
string Token, string Source, string Version)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                Ope.ClearParams();
                // The parameter is spelled Order_ID, as in GetMyPurchaseDetail, even though the
                // method argument is OrderID.
                Ope.AddParams("Order_ID", OrderID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, myDataSet, "Table", "MOB_GetMatchPairPurchaseDetail", CommandType.StoredProcedure, "");

                if (myDataSet != null && myDataSet.Tables.Count == 3)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                    myDataSet.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (myDataSet != null && myDataSet.Tables.Count == 2)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (myDataSet != null && myDataSet.Tables.Count == 1)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                myDataSet = new DataSet();
                StackFrame CallStack = new StackTrace(ex, true).GetFrame(0);
                myDataSet.DataSetName = BOConfig.DSNAME;
                myDataSet.Tables.Add(CreateReturnDataTable());
                DataRow dr = myDataSet.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + CallStack.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                myDataSet.Tables[0].Rows.Add(dr);
                myDataSet.AcceptChanges();
            }
            return myDataSet;
        }

        /// <summary>
        /// Sends an order document to MOB_ConfirmOrder. When the procedure returns a second table,
        /// that table drives the email step, and the caller then gets only the message table.
        /// </summary>
        public DataSet ConfirmOrder(string XmlStr, string Remark,
    string Party_ID,
    string Company_ID,
    string Token, string Source, string Version)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                Ope.ClearParams();
                // XmlStr is typed as DbType.Xml, so it goes to the procedure as an XML value
                // rather than plain text. The element layout it needs is set by the procedure.
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Remark", Remark, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                // The procedure parameter is spelled COMPANY_ID in upper case, unlike the other
                // names in this method.
                Ope.AddParams("COMPANY_ID", Company_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, myDataSet, "Table", "MOB_ConfirmOrder", CommandType.StoredProcedure, "");

                // Only the one- and two-table cases are handled here; there is no three-table
                // branch. A three-set result is returned without renaming and without the email
                // step.
                if (myDataSet != null && myDataSet.Tables.Count == 2)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                    // The second table and Party_ID go to GetEmailBody_ConfirmOrder, and the
                    // returned string is upper-cased before the comparison, so "Success" or
                    // "success" also count. A null return would throw here and send control to the
                    // catch, which replaces the procedure's message even though the procedure has
                    // already run.
                    if (GetEmailBody_ConfirmOrder(myDataSet.Tables[1], Party_ID).ToUpper() == "SUCCESS")
                    {
                        // On success the message is written back through Val.ToString with nothing
                        // appended. This needs the message table to have at least one row; Rows[0]
                        // would otherwise throw into the catch.
                        myDataSet.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(myDataSet.Tables[0].Rows[0]["RETURNMESSAGE"]);
                    }
                    else
                    {
                        // Any other result keeps the procedure's message and appends two line
                        // breaks and a fixed notice, so "Order placed" becomes "Order
                        // placed\n\nEmail could not be sent due to some technical error".
                        myDataSet.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(myDataSet.Tables[0].Rows[0]["RETURNMESSAGE"]) + "\n\nEmail could not be sent due to some technical error";
                    }
                    // The second table is removed only after the email call has read Tables[1], so
                    // this line must stay after that call. After removal the two-table case
                    // returns the message table alone.
                    myDataSet.Tables.Remove(myDataSet.Tables[1]);
                }

                else if (myDataSet != null && myDataSet.Tables.Count == 1)
                {
                    // A single result set has no table for the email step, so no email outcome is
                    // added and the procedure's message is returned as is.
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                myDataSet = new DataSet();
                StackFrame CallStack = new StackTrace(ex, true).GetFrame(0);
                myDataSet.DataSetName = BOConfig.DSNAME;
                myDataSet.Tables.Add(CreateReturnDataTable());
                DataRow dr = myDataSet.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + CallStack.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                myDataSet.Tables[0].Rows.Add(dr);
                myDataSet.AcceptChanges();
            }
            return myDataSet;
        }

        /// <summary>
        /// Same flow as ConfirmOrder but against MOB_MatchPairConfirmOrder. It uses the same
        /// GetEmailBody_ConfirmOrder call, the same success test and the same appended notice.
        /// </summary>
        public DataSet MatchPairConfirmOrder(string XmlStr, string Remark,
   string Party_ID,
   string Company_ID,
   string Token, string Source, string Version)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Remark", Remark, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("COMPANY_ID", Company_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, myDataSet, "Table", "MOB_MatchPairConfirmOrder", CommandType.StoredProcedure, "");

                if (myDataSet != null && myDataSet.Tables.Count == 2)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                    // This calls the same email method as ConfirmOrder, so the second table from
                    // MOB_MatchPairConfirmOrder must have the columns that method reads.
                    if (GetEmailBody_ConfirmOrder(myDataSet.Tables[1], Party_ID).ToUpper() == "SUCCESS")
                    {
                        myDataSet.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(myDataSet.Tables[0].Rows[0]["RETURNMESSAGE"]);
                    }
                    else
                    {
                        myDataSet.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(myDataSet.Tables[0].Rows[0]["RETURNMESSAGE"]) + "\n\nEmail could not be sent due to some technical error";
                    }
                    // As in ConfirmOrder, the data table is dropped once the email outcome has
                    // been added to the message row.
                    myDataSet.Tables.Remove(myDataSet.Tables[1]);
                }

                else if (myDataSet != null && myDataSet.Tables.Count == 1)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                myDataSet = new DataSet();
                StackFrame CallStack = new StackTrace(ex, true).GetFrame(0);
                myDataSet.DataSetName = BOConfig.DSNAME;
                myDataSet.Tables.Add(CreateReturnDataTable());
                DataRow dr = myDataSet.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + CallStack.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                myDataSet.Tables[0].Rows.Add(dr);
                myDataSet.AcceptChanges();
            }
            return myDataSet;
        }

        /// <summary>
        /// Sends four grading selections, all as strings, with the caller details to
        /// MOB_GetRapaport. CaratGroup is passed as text with no parsing here.
        /// </summary>
        public DataSet GetRapaport(string Shape, string Color, string Clarity, string CaratGroup,
string Party_ID,
         string Token, string Source, string Version)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("Shape", Shape, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Color", Color, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Clarity", Clarity, DbType.String, ParameterDirection.Input);
                Ope.AddParams("CaratGroup", CaratGroup, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, myDataSet, "Table", "MOB_GetRapaport", CommandType.StoredProcedure, "");

                // The renaming matches the query methods, so a three-set result has both TABLE and
                // TABLE1.
                if (myDataSet != null && myDataSet.Tables.Count == 3)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                    myDataSet.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (myDataSet != null && myDataSet.Tables.Count == 2)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (myDataSet != null && myDataSet.Tables.Count == 1)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                myDataSet = new DataSet();
                StackFrame CallStack = new StackTrace(ex, true).GetFrame(0);
                myDataSet.DataSetName = BOConfig.DSNAME;
                myDataSet.Tables.Add(CreateReturnDataTable());
                DataRow dr = myDataSet.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + CallStack.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                myDataSet.Tables[0].Rows.Add(dr);
                myDataSet.AcceptChanges();
            }
            return myDataSet;
        }

        /// <summary>
        /// Sends stone attributes and a discount to MOB_RapCalc. The procedure name does not match
        /// the method name, which matters when searching for the procedure.
        /// </summary>
        public DataSet GetRapCalc(string Shape, string Color, string Clarity, string Carat, string Cut, string Pol, string Sym, string FL, string Discount,
    string Party_ID,
            string Token, string Source, string Version)
        {
            DataSet myDataSet = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("Shape", Shape, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Color", Color, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Clarity", Clarity, DbType.String, ParameterDirection.Input);
                // Carat and Discount are sent as DbType.String with no parsing here, so whatever
                // text the caller supplies, including an empty string, reaches the procedure as is
                // and only the procedure reads it.
                Ope.AddParams("Carat", Carat, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Cut", Cut, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Pol", Pol, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Sym", Sym, DbType.String, ParameterDirection.Input);
                // Cut, Pol, Sym and FL are likewise plain strings, so their allowed values are
                // checked only by the procedure, if at all.
                Ope.AddParams("FL", FL, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Discount", Discount, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, myDataSet, "Table", "MOB_RapCalc", CommandType.StoredProcedure, "");

                if (myDataSet != null && myDataSet.Tables.Count == 3)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                    myDataSet.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (myDataSet != null && myDataSet.Tables.Count == 2)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                    myDataSet.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (myDataSet != null && myDataSet.Tables.Count == 1)
                {
                    myDataSet.DataSetName = BOConfig.DSNAME;
                    myDataSet.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                // A failure here, including one raised by the procedure for the values supplied,
                // returns the same one-row error DataSet as every other method in the file.
                myDataSet = new DataSet();
                StackFrame CallStack = new StackTrace(ex, true).GetFrame(0);
                myDataSet.DataSetName = BOConfig.DSNAME;
                myDataSet.Tables.Add(CreateReturnDataTable());
                DataRow dr = myDataSet.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + CallStack.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                myDataSet.Tables[0].Rows.Add(dr);
                myDataSet.AcceptChanges();
            }
            return myDataSet;
        }

    }
}

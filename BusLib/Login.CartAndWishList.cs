/*
 * Wraps the stored procedures behind profile changes, appointments, stock search and stock detail,
 * and a party's cart and wish list, and returns each result as a DataSet in one common shape.
 * Every method clears the Ope parameter list, adds its inputs, runs one MOB_ procedure through
 * FillDSet with the connection settings from BOConfig, and then names the DataSet DSNAME. The
 * result tables are renamed by position to ZMESSAGE, TABLE and TABLE1, depending on how many
 * tables came back. CartInsert and WishListInsert also hand their second table to an email helper,
 * fold the outcome into the message row and then drop that table. An exception is not rethrown; it
 * is turned into a one-row message table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Mail;
using AxonDataLib;
using BusLib.Config;
using System.Diagnostics;

namespace BusLib
{
    public partial class Login
    {
        #region ==== Change Profile ====
        /// <summary>
        /// Sends the edited profile of the party named by Party_ID to MOB_ChangeProfile. Only
        /// one-table and two-table results are renamed. Any other count is returned with the table
        /// names FillDSet gave it.
        /// </summary>
        public DataSet ChangeProfile(string Party_ID, string LedgerName, string LedgerLastName, string CompanyName, string Username,
            string MobileNo, string LandlineNo, string EmailID,
            string Address1, string Address2, string Address3, string Country_ID, string State, string City, string ZipCode,
            string Token, string Source, string Version)
        {
            // The DataSet is created before the try so that FillDSet fills this instance and the
            // success path returns it as it is.
            DataSet dsResult = new DataSet();
            try
            {
                // Ope is used by every method in the class, not created per call. Its parameter
                // list is cleared first so that parameters from an earlier call are not sent to
                // this procedure.
                Ope.ClearParams();
                // Party_ID arrives as a string but is declared as a Guid parameter. Turning the
                // text into a Guid is left to Ope and the provider, and a conversion failure lands
                // in the catch below.
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("LedgerName", LedgerName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("LedgerLastName", LedgerLastName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("CompanyName", CompanyName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("EmailID", EmailID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("MobileNo", MobileNo, DbType.String, ParameterDirection.Input);
                Ope.AddParams("LandlineNo", LandlineNo, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Username", Username, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Address1", Address1, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Address2", Address2, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Address3", Address3, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Country_ID", Country_ID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("State", State, DbType.String, ParameterDirection.Input);
                Ope.AddParams("City", City, DbType.String, ParameterDirection.Input);
                Ope.AddParams("ZipCode", ZipCode, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                // FillDSet runs MOB_ChangeProfile as a stored procedure and fills dsResult with
                // whatever result sets it returns. The renaming below depends only on the count of
                // those tables.
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, dsResult, "Table", "MOB_ChangeProfile", CommandType.StoredProcedure, "");
                // With two tables, the first is the message table and the second is the data
                // table. The position decides the name, so a procedure that swaps the order of its
                // result sets would swap the names too.
                if (dsResult != null && dsResult.Tables.Count == 2)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (dsResult != null && dsResult.Tables.Count == 1)
                {
                    // With one table, only the message table is returned. A result with no tables,
                    // or with three or more, matches neither branch and keeps its default DataSet
                    // and table names.
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception err)
            {
                // The partly filled DataSet is replaced, so the caller never gets a mix of
                // procedure tables and the error row.
                dsResult = new DataSet();
                // Frame 0 of a stack trace built from the exception is the frame where it was
                // thrown. With true, the file and line information is read when debug symbols are
                // present, and GetFileLineNumber returns 0 when they are not.
                StackFrame CallStack = new StackTrace(err, true).GetFrame(0);
                dsResult.DataSetName = BOConfig.DSNAME;
                // The error table comes from CreateReturnDataTable and supplies the RETURNMESSAGE,
                // RETURNCODE and ALERTTYPECODE columns filled below. Its name is whatever that
                // helper gives it, because it is not renamed here.
                dsResult.Tables.Add(CreateReturnDataTable());
                DataRow DR = dsResult.Tables[0].NewRow();
                DR["RETURNMESSAGE"] = err.Message + CallStack.GetFileLineNumber().ToString();
                // Both codes are set to the string "0", so a caller that reads these columns sees
                // the same values for every exception.
                DR["RETURNCODE"] = "0";
                DR["ALERTTYPECODE"] = "0";
                dsResult.Tables[0].Rows.Add(DR);
                // AcceptChanges marks the new row as Unchanged, so the returned DataSet carries no
                // pending changes.
                dsResult.AcceptChanges();
            }
            return dsResult;
        }
        #endregion
        #region ==== Appointment ====
        /// <summary>
        /// Sends an appointment request for a stock item and cabin to MOB_Appointment. Unlike
        /// ChangeProfile, it also handles a three-table result by naming the third table TABLE1.
        /// </summary>
        public DataSet Appointment(string Party_ID, string Stock_ID, string Cabin_ID, string Token, string AppointmentDate, string Remark,
            string IPAdress)
        {
            DataSet dsResult = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Stock_ID", Stock_ID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Cabin_ID", Cabin_ID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                // AppointmentDate is passed as text but declared as a Date parameter, so its
                // format must be one the conversion in Ope or the provider accepts. Otherwise the
                // call ends in the catch.
                Ope.AddParams("AppointmentDate", AppointmentDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("Remark", Remark, DbType.String, ParameterDirection.Input);
                Ope.AddParams("IPAdress", IPAdress, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, dsResult, "Table", "MOB_Appointment", CommandType.StoredProcedure, "");
                // Three tables give the names message, data and extra data, in that order.
                if (dsResult != null && dsResult.Tables.Count == 3)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                    dsResult.Tables[2].TableName = BOConfig.TABLE1;
                }
                // This is a separate if, not an else if. A three-table result still passes through
                // here, but its count stays 3 after renaming, so neither this branch nor the
                // one-table branch runs again.
                if (dsResult != null && dsResult.Tables.Count == 2)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (dsResult != null && dsResult.Tables.Count == 1)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception err)
            {
                // The error handling is the same as in ChangeProfile: a fresh DataSet with one
                // message row, built in place of the partial result.
                dsResult = new DataSet();
                StackFrame CallStack = new StackTrace(err, true).GetFrame(0);
                dsResult.DataSetName = BOConfig.DSNAME;
                dsResult.Tables.Add(CreateReturnDataTable());
                DataRow DR = dsResult.Tables[0].NewRow();
                // The exception message is followed directly by the line of the throwing frame, or
                // by 0 when no symbols are loaded.
                DR["RETURNMESSAGE"] = err.Message + CallStack.GetFileLineNumber().ToString();
                DR["RETURNCODE"] = "0";
                DR["ALERTTYPECODE"] = "0";
                dsResult.Tables[0].Rows.Add(DR);
                dsResult.AcceptChanges();
            }
            return dsResult;
        }
        #endregion
        #region ==== GetSearchDiamond ====
        /// <summary>
        /// Runs a paged stock search through MOB_SearchStock. The filter and demand criteria arrive
        /// as XML text, the sort, flags and free-text fields arrive separately, and pageType is
        /// optional.
        /// </summary>
        public DataSet GetSearchDiamond(string XmlStr, string DemandXmlStr, string Sort, bool ISExclusive, bool ISNewArrival, int PageNo,
                                        int PageSize, string SearchType, string SearchName, string SearchStoneNo,
                                        string Party_ID, string Source,
                                        string Token, string Version, string pageType = "")
        {
            DataSet dsResult = new DataSet();
            try
            {
                Ope.ClearParams();
                // Both criteria strings are declared as Xml parameters, so what is sent has to be
                // XML that the provider accepts.
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("DemandXmlStr", DemandXmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Sort", Sort, DbType.String, ParameterDirection.Input);
                Ope.AddParams("ISExclusive", ISExclusive, DbType.Boolean, ParameterDirection.Input);
                Ope.AddParams("ISNewArrival", ISNewArrival, DbType.Boolean, ParameterDirection.Input);
                // PageNo and PageSize are passed through unchanged. Any range check or offset
                // arithmetic happens inside the procedure, not here.
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("PageSize", PageSize, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("SearchType", SearchType, DbType.String, ParameterDirection.Input);
                Ope.AddParams("SearchName", SearchName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("SearchStoneNo", SearchStoneNo, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                // A null, empty or whitespace-only pageType is sent as "", so the procedure never
                // gets a null here. For example, "  " becomes "", while "cart" is sent as it is.
                Ope.AddParams("pageType", string.IsNullOrWhiteSpace(pageType) ? "" : pageType, DbType.String, ParameterDirection.Input);

                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, dsResult, "Table", "MOB_SearchStock", CommandType.StoredProcedure, "");
                // The search can return one, two or three tables. Each case is renamed as in
                // Appointment, and the if/if/else-if chain works the same way.
                if (dsResult != null && dsResult.Tables.Count == 3)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                    dsResult.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (dsResult != null && dsResult.Tables.Count == 2)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (dsResult != null && dsResult.Tables.Count == 1)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception err)
            {
                // On any failure, including a bad XML or Guid value, the search result is replaced
                // by the one-row error table.
                dsResult = new DataSet();
                StackFrame CallStack = new StackTrace(err, true).GetFrame(0);
                dsResult.DataSetName = BOConfig.DSNAME;
                dsResult.Tables.Add(CreateReturnDataTable());
                DataRow DR = dsResult.Tables[0].NewRow();
                DR["RETURNMESSAGE"] = err.Message + CallStack.GetFileLineNumber().ToString();
                DR["RETURNCODE"] = "0";
                DR["ALERTTYPECODE"] = "0";
                dsResult.Tables[0].Rows.Add(DR);
                dsResult.AcceptChanges();
            }
            return dsResult;
        }
        #endregion
        #region ==== CartInsert ====
        /// <summary>
        /// Adds the stones described in XmlStr to the party's cart through MOB_TRNCartInsert. When
        /// a second table comes back, it also tries to send a notification email built from that
        /// table.
        /// </summary>
        public DataSet CartInsert(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet dsResult = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                // The procedure runs before any email is attempted. If the email step later
                // throws, the caller gets the error table even though MOB_TRNCartInsert has
                // already run.
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, dsResult, "Table", "MOB_TRNCartInsert", CommandType.StoredProcedure, "");
                // Only a two-table result leads to the email step. In that case the second table
                // is the input for the email, not data for the caller.
                if (dsResult != null && dsResult.Tables.Count == 2)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;

                    // The helper's return value is upper-cased before comparison, so "Success" and
                    // "success" both count as sent. Any other string leads to the warning branch.
                    if (GetEmailBody_AddToCart(dsResult.Tables[1], Party_ID).ToUpper() == "SUCCESS")
                    {
                        // On success the message keeps the procedure's text, passed through
                        // Val.ToString and written back. This reads Rows[0], so a message table
                        // with no rows throws here and ends in the catch.
                        dsResult.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(dsResult.Tables[0].Rows[0]["RETURNMESSAGE"]);
                    }
                    else
                    {
                        // When the email fails, a warning is added after a blank line. For
                        // example, "Added to cart" becomes "Added to cart\n\n Email could not be
                        // sent due to some technical error", and the warning keeps the leading
                        // space.
                        dsResult.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(dsResult.Tables[0].Rows[0]["RETURNMESSAGE"]) + "\n\n" + " Email could not be sent due to some technical error";
                    }
                    // The data table is removed after the email step has used it, so the caller
                    // gets back only the ZMESSAGE table.
                    dsResult.Tables.Remove(dsResult.Tables[1]);
                }
                else if (dsResult != null && dsResult.Tables.Count == 1)
                {
                    // With one table there is no data to build an email from, so only the message
                    // table is named and no email is attempted.
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception err)
            {
                // This catch also covers exceptions thrown by GetEmailBody_AddToCart and by the
                // Rows[0] accesses above.
                dsResult = new DataSet();
                StackFrame CallStack = new StackTrace(err, true).GetFrame(0);
                dsResult.DataSetName = BOConfig.DSNAME;
                dsResult.Tables.Add(CreateReturnDataTable());
                DataRow DR = dsResult.Tables[0].NewRow();
                DR["RETURNMESSAGE"] = err.Message + CallStack.GetFileLineNumber().ToString();
                DR["RETURNCODE"] = "0";
                DR["ALERTTYPECODE"] = "0";
                dsResult.Tables[0].Rows.Add(DR);
                dsResult.AcceptChanges();
            }
            return dsResult;
        }
        #endregion
        #region ==== Client Verify EmailID ====
        /// <summary>
        /// Asks MOB_LedgerVerifyEmailID to handle email verification for one party, with Party_ID
        /// as the only input. There is no Token, Source or Version parameter here.
        /// </summary>
        public DataSet ClientVerifyEmailID(string Party_ID)
        {
            DataSet dsResult = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, dsResult, "Table", "MOB_LedgerVerifyEmailID", CommandType.StoredProcedure, "");
                // There is no table-count check. If the procedure returns no table, Tables[0]
                // throws and the caller gets the error table instead. Any tables after the first
                // keep their default names.
                dsResult.DataSetName = BOConfig.DSNAME;
                dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
            }
            catch (Exception err)
            {
                dsResult = new DataSet();
                StackFrame CallStack = new StackTrace(err, true).GetFrame(0);
                dsResult.DataSetName = BOConfig.DSNAME;
                dsResult.Tables.Add(CreateReturnDataTable());
                DataRow DR = dsResult.Tables[0].NewRow();
                DR["RETURNMESSAGE"] = err.Message + CallStack.GetFileLineNumber().ToString();
                DR["RETURNCODE"] = "0";
                DR["ALERTTYPECODE"] = "0";
                dsResult.Tables[0].Rows.Add(DR);
                dsResult.AcceptChanges();
            }
            return dsResult;
        }
        #endregion
        #region ==== CartDelete ====
        /// <summary>
        /// Removes the stones described in XmlStr from the party's cart through MOB_TRNCartDelete.
        /// No email is attempted, and the second table, if returned, is kept for the caller as
        /// TABLE.
        /// </summary>
        public DataSet CartDelete(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet dsResult = new DataSet();

            try
            {
                Ope.ClearParams();
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, dsResult, "Table", "MOB_TRNCartDelete", CommandType.StoredProcedure, "");
                // Two tables are named message and data, one table is named message only. Three or
                // more tables keep their default names, as in ChangeProfile.
                if (dsResult != null && dsResult.Tables.Count == 2)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (dsResult != null && dsResult.Tables.Count == 1)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception err)
            {
                dsResult = new DataSet();
                StackFrame CallStack = new StackTrace(err, true).GetFrame(0);
                dsResult.DataSetName = BOConfig.DSNAME;
                dsResult.Tables.Add(CreateReturnDataTable());
                DataRow DR = dsResult.Tables[0].NewRow();
                DR["RETURNMESSAGE"] = err.Message + CallStack.GetFileLineNumber().ToString();
                DR["RETURNCODE"] = "0";
                DR["ALERTTYPECODE"] = "0";
                dsResult.Tables[0].Rows.Add(DR);
                dsResult.AcceptChanges();
            }
            return dsResult;
        }
        #endregion
        #region ==== WishListInsert ====
        /// <summary>
        /// Works the same way as CartInsert but against MOB_TRNWishListInsert, and builds its email
        /// with GetEmailBody_AddToWishlist.
        /// </summary>
        public DataSet WishListInsert(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet dsResult = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                // As with the cart, the wish list procedure has already run before the email
                // helper is called. An exception in the helper still replaces the whole result
                // with the error table.
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, dsResult, "Table", "MOB_TRNWishListInsert", CommandType.StoredProcedure, "");
                if (dsResult != null && dsResult.Tables.Count == 2)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;

                    // The helper's result is compared in upper case with "SUCCESS". Only an exact
                    // match after upper-casing leaves the message without the email warning.
                    if (GetEmailBody_AddToWishlist(dsResult.Tables[1], Party_ID).ToUpper() == "SUCCESS")
                    {
                        dsResult.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(dsResult.Tables[0].Rows[0]["RETURNMESSAGE"]);
                    }
                    else
                    {
                        // The same blank line and warning text as in CartInsert is added after the
                        // procedure's message.
                        dsResult.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(dsResult.Tables[0].Rows[0]["RETURNMESSAGE"]) + "\n\n" + " Email could not be sent due to some technical error";
                    }
                    // The second table is dropped once the email step has read it, so only
                    // ZMESSAGE is returned.
                    dsResult.Tables.Remove(dsResult.Tables[1]);
                }
                else if (dsResult != null && dsResult.Tables.Count == 1)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception err)
            {
                dsResult = new DataSet();
                StackFrame CallStack = new StackTrace(err, true).GetFrame(0);
                dsResult.DataSetName = BOConfig.DSNAME;
                dsResult.Tables.Add(CreateReturnDataTable());
                DataRow DR = dsResult.Tables[0].NewRow();
                DR["RETURNMESSAGE"] = err.Message + CallStack.GetFileLineNumber().ToString();
                DR["RETURNCODE"] = "0";
                DR["ALERTTYPECODE"] = "0";
                dsResult.Tables[0].Rows.Add(DR);
                dsResult.AcceptChanges();
            }
            return dsResult;
        }
        #endregion
        #region ==== WishListDelete ====
        /// <summary>
        /// Removes the stones described in XmlStr from the party's wish list through
        /// MOB_TRNWishlistDelete. The results are named the same way as in CartDelete, with no
        /// email step.
        /// </summary>
        public DataSet WishListDelete(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet dsResult = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, dsResult, "Table", "MOB_TRNWishlistDelete", CommandType.StoredProcedure, "");
                if (dsResult != null && dsResult.Tables.Count == 2)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (dsResult != null && dsResult.Tables.Count == 1)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception err)
            {
                // Errors produce the same one-row message table, with codes set to "0", as in
                // every other method here.
                dsResult = new DataSet();
                StackFrame CallStack = new StackTrace(err, true).GetFrame(0);
                dsResult.DataSetName = BOConfig.DSNAME;
                dsResult.Tables.Add(CreateReturnDataTable());
                DataRow DR = dsResult.Tables[0].NewRow();
                DR["RETURNMESSAGE"] = err.Message + CallStack.GetFileLineNumber().ToString();
                DR["RETURNCODE"] = "0";
                DR["ALERTTYPECODE"] = "0";
                dsResult.Tables[0].Rows.Add(DR);
                dsResult.AcceptChanges();
            }
            return dsResult;
        }
        #endregion
        #region ==== GetDiamondDetail ====
        /// <summary>
        /// Loads the detail of one stock item through MOB_SearchDiamondDetail. One to three result
        /// tables are renamed as in Appointment.
        /// </summary>
        public DataSet GetSearchDiamondDetail(string Stock_ID, int IsBid, string Party_ID, string Token, string Source, string Version)
        {
            DataSet dsResult = new DataSet();
            try
            {
                Ope.ClearParams();
                // The parameter is named STOCK_ID here, while the other methods use Stock_ID. The
                // name is sent exactly as written.
                Ope.AddParams("STOCK_ID", Stock_ID, DbType.String, ParameterDirection.Input);
                // IsBid is an int, not a bool, so any integer the caller passes reaches the
                // procedure unchanged.
                Ope.AddParams("IsBid", IsBid, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, dsResult, "Table", "MOB_SearchDiamondDetail", CommandType.StoredProcedure, "");
                // Three tables give message, data and extra data. The following if sees the count
                // still at 3 and does not rename them again.
                if (dsResult != null && dsResult.Tables.Count == 3)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                    dsResult.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (dsResult != null && dsResult.Tables.Count == 2)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (dsResult != null && dsResult.Tables.Count == 1)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception err)
            {
                dsResult = new DataSet();
                StackFrame CallStack = new StackTrace(err, true).GetFrame(0);
                dsResult.DataSetName = BOConfig.DSNAME;
                dsResult.Tables.Add(CreateReturnDataTable());
                DataRow DR = dsResult.Tables[0].NewRow();
                DR["RETURNMESSAGE"] = err.Message + CallStack.GetFileLineNumber().ToString();
                DR["RETURNCODE"] = "0";
                DR["ALERTTYPECODE"] = "0";
                dsResult.Tables[0].Rows.Add(DR);
                dsResult.AcceptChanges();
            }
            return dsResult;
        }
        #endregion
        #region ==== GetMYCartList ====
        /// <summary>
        /// Fetches one page of the party's cart between two dates through MOB_TRNCartGetData,
        /// optionally narrowed by Maincatagory. Results are renamed the same way as in Appointment.
        /// </summary>
        public DataSet GetMYCartList(string FromDate, string ToDate, string Party_ID, int PageNo, int PageSize,
            string Token, string Maincatagory, string Source, string Version)
        {
            DataSet dsResult = new DataSet();
            try
            {
                Ope.ClearParams();
                // Both dates are passed as text but declared as Date parameters. A value that
                // cannot be converted sends the call to the catch instead of reaching the
                // procedure.
                Ope.AddParams("FromDate", FromDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("ToDate", ToDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                // This is the only list method here that takes paging parameters. The wish-list
                // fetch below does not.
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("PageSize", PageSize, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                // The parameter name is spelled Maincatagory, and that spelling is what the
                // procedure receives.
                Ope.AddParams("Maincatagory", Maincatagory, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, dsResult, "Table", "MOB_TRNCartGetData", CommandType.StoredProcedure, "");
                // One, two or three tables are handled. A missing third table simply leaves TABLE1
                // out of the result.
                if (dsResult != null && dsResult.Tables.Count == 3)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                    dsResult.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (dsResult != null && dsResult.Tables.Count == 2)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (dsResult != null && dsResult.Tables.Count == 1)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception err)
            {
                dsResult = new DataSet();
                StackFrame CallStack = new StackTrace(err, true).GetFrame(0);
                dsResult.DataSetName = BOConfig.DSNAME;
                dsResult.Tables.Add(CreateReturnDataTable());
                DataRow DR = dsResult.Tables[0].NewRow();
                DR["RETURNMESSAGE"] = err.Message + CallStack.GetFileLineNumber().ToString();
                DR["RETURNCODE"] = "0";
                DR["ALERTTYPECODE"] = "0";
                dsResult.Tables[0].Rows.Add(DR);
                dsResult.AcceptChanges();
            }
            return dsResult;
        }
        #endregion
        #region ==== GetMYWishList ====
        /// <summary>
        /// Fetches the party's wish list between two dates through MOB_TRNWishListGetData, without
        /// paging. Its result is renamed the same way as GetMYCartList.
        /// </summary>
        public DataSet GetMYWishList(string FromDate, string ToDate, string Party_ID, string Token, string Source, string Version)
        {
            DataSet dsResult = new DataSet();
            try
            {
                Ope.ClearParams();
                // As in GetMYCartList, the dates are strings declared as Date parameters, and the
                // conversion is left to Ope and the provider.
                Ope.AddParams("FromDate", FromDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("ToDate", ToDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, dsResult, "Table", "MOB_TRNWishListGetData", CommandType.StoredProcedure, "");
                // Three tables give message, data and extra data. Two tables give message and
                // data, and one table gives the message only.
                if (dsResult != null && dsResult.Tables.Count == 3)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                    dsResult.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (dsResult != null && dsResult.Tables.Count == 2)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                    dsResult.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (dsResult != null && dsResult.Tables.Count == 1)
                {
                    dsResult.DataSetName = BOConfig.DSNAME;
                    dsResult.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception err)
            {
                // Failures are reported the same way as in the other methods: a new DataSet named
                // DSNAME holding one row with the message, followed by the line number.
                dsResult = new DataSet();
                StackFrame CallStack = new StackTrace(err, true).GetFrame(0);
                dsResult.DataSetName = BOConfig.DSNAME;
                dsResult.Tables.Add(CreateReturnDataTable());
                DataRow DR = dsResult.Tables[0].NewRow();
                DR["RETURNMESSAGE"] = err.Message + CallStack.GetFileLineNumber().ToString();
                DR["RETURNCODE"] = "0";
                DR["ALERTTYPECODE"] = "0";
                dsResult.Tables[0].Rows.Add(DR);
                dsResult.AcceptChanges();
            }
            return dsResult;
        }
        #endregion

    }
}

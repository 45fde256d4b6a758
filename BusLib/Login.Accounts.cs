/*
 * Serves the account side of the store: lookup lists for mappings, countries, states, cities and
 * sellers, client registration, password and user-name recovery, dashboard counts and charts, and
 * password change. Each method clears the shared Ope parameters, adds its inputs, runs one stored
 * procedure into a fresh DataSet, and renames the result tables by their count, so callers find
 * the message under BOConfig.ZMESSAGE and the data under BOConfig.TABLE and its numbered
 * followers. Registration and the two recovery methods also read the first data row to send mail,
 * fold the result into the message text and drop the data table. Any exception becomes a one-row
 * message set built on CreateReturnDataTable, so callers always receive a DataSet rather than an
 * exception.
 */
using AxonDataLib;
using System.Data;
using System;
using System.Diagnostics;
using BusLib.Config;

namespace BusLib
{
    public partial class Login
    {
        /// <summary>
        /// Lists mapping entries for one ledger type, narrowed by FilterText and MappingId and
        /// limited to the current Company_ID. Unlike the other lookups it returns from inside the
        /// branches, which yields the same set as falling through to the final return.
        /// </summary>
        public DataSet GetMappingList(string LedgerType, string FilterText, int MappingId)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("LedgerType", LedgerType, DbType.String, ParameterDirection.Input);
                Ope.AddParams("FilterText", FilterText, DbType.String, ParameterDirection.Input);
                Ope.AddParams("MappingId", MappingId, DbType.Int32, ParameterDirection.Input);
                // Company_ID is typed as a string here and in GetSellerList, while ClientInsert
                // and the recovery methods type it as a Guid.
                Ope.AddParams("Company_ID", Company_ID, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_MappingDropDown",
                    CommandType.StoredProcedure, "");
                // Two tables mean a message plus data, and one table means a message only. With
                // zero tables, or three or more, neither branch runs, so the set reaches the last
                // return with the provider's own names.
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                    return Dset;
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                    return Dset;
                }
            }
            catch (Exception ex)
            {
                // The partly filled set is dropped, so the caller sees only the error row. The
                // message joins the exception text and the frame's line number with no separator,
                // so "Timeout" and 88 become "Timeout88". Both codes are "0" for every error.
                Dset = new DataSet();
                // GetFrame(0) is the frame where the exception was thrown. Passing true makes the
                // trace carry file and line details when symbols are present.
                StackFrame stActual = new StackTrace(ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME; Dset.Tables.Add(CreateReturnDataTable());
                DataRow dr = Dset.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + stActual.GetFileLineNumber().ToString(); dr["RETURNCODE"] = "0"; dr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(dr); Dset.AcceptChanges();
            }
            return Dset;
        }

        /// <summary>
        /// Takes no input, but still clears Ope first so that parameters left by an earlier call on
        /// this instance are not sent to MOB_GetCountry.
        /// </summary>
        public DataSet GetCountry()
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_GetCountry",
                    CommandType.StoredProcedure, "");
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                Dset = new DataSet();
                StackFrame stActual = new StackTrace(ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME; Dset.Tables.Add(CreateReturnDataTable());
                DataRow dr = Dset.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + stActual.GetFileLineNumber().ToString(); dr["RETURNCODE"] = "0"; dr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(dr); Dset.AcceptChanges();
            }
            return Dset;
        }

        /// <summary>
        /// Lists the states of one country, with the id sent as an Int32 named COUNTRY_ID. The
        /// procedure decides whether an unknown id returns an empty data table or only a message.
        /// </summary>
        public DataSet GetState(int IntCountryID)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams(); Ope.AddParams("COUNTRY_ID", IntCountryID, DbType.Int32, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_GetState",
                    CommandType.StoredProcedure, "");
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                Dset = new DataSet();
                StackFrame stActual = new StackTrace(ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME; Dset.Tables.Add(CreateReturnDataTable());
                DataRow dr = Dset.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + stActual.GetFileLineNumber().ToString(); dr["RETURNCODE"] = "0"; dr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(dr); Dset.AcceptChanges();
            }
            return Dset;
        }

        /// <summary>
        /// Has the same shape as GetState, one level down. STATE_ID selects the cities, and the
        /// tables are renamed by count in the same way.
        /// </summary>
        public DataSet GetCity(int IntStateID)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams(); Ope.AddParams("STATE_ID", IntStateID, DbType.Int32, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_GetCity",
                    CommandType.StoredProcedure, "");
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                Dset = new DataSet();
                StackFrame stActual = new StackTrace(ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME; Dset.Tables.Add(CreateReturnDataTable());
                DataRow dr = Dset.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + stActual.GetFileLineNumber().ToString(); dr["RETURNCODE"] = "0"; dr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(dr); Dset.AcceptChanges();
            }
            return Dset;
        }

        /// <summary>
        /// Lists the sellers of the current Company_ID, again sent as a string.
        /// </summary>
        public DataSet GetSellerList()
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams(); Ope.AddParams("Company_ID", Company_ID, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_SellerList",
                    CommandType.StoredProcedure, "");
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                Dset = new DataSet();
                StackFrame stActual = new StackTrace(ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME; Dset.Tables.Add(CreateReturnDataTable());
                DataRow dr = Dset.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + stActual.GetFileLineNumber().ToString(); dr["RETURNCODE"] = "0"; dr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(dr); Dset.AcceptChanges();
            }
            return Dset;
        }

        /// <summary>
        /// Registers a client through MOB_LedgerInsert and, when a data row comes back, sends two
        /// mails: a verification mail to the client and a notice to the seller. The procedure's
        /// message is extended with the results and the data table is then removed, so a good call
        /// returns only the message table.
        /// </summary>
        public DataSet ClientInsert(string LedgerName, string LedgerLastName, string CompanyName, string Username, string Password, string MobileNo, string LandlineNo, string EmailID,
            string Address1, string Address2, string Address3, string Country_ID, string State, string City, string ZipCode, string SellerID, string Source, string Version)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("LedgerName", LedgerName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("LedgerLastName", LedgerLastName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("CompanyName", CompanyName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("EmailID", EmailID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("MobileNo", MobileNo, DbType.String, ParameterDirection.Input);
                Ope.AddParams("LandlineNo", LandlineNo, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Username", Username, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Password", Password, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Address1", Address1, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Address2", Address2, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Address3", Address3, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Country_ID", Country_ID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("State", State, DbType.String, ParameterDirection.Input);
                Ope.AddParams("City", City, DbType.String, ParameterDirection.Input);
                Ope.AddParams("ZipCode", ZipCode, DbType.String, ParameterDirection.Input);
                Ope.AddParams("SellerID", SellerID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                // Here Company_ID is typed as a Guid rather than a string, unlike the lookup
                // methods.
                Ope.AddParams("Company_ID", Company_ID, DbType.Guid, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_LedgerInsert",
                    CommandType.StoredProcedure, "");
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                    // Only the first data row is read. An empty data table makes this indexing
                    // throw, and the catch below then returns the exception text instead of the
                    // procedure's message.
                    DataRow dr = Dset.Tables[1].Rows[0];

                    // The seven seller values are read even when the e-mail is empty. The array
                    // keeps them in the order name, e-mail, mobile, WhatsApp, Skype, WeChat, QQ,
                    // which is the order the verification mail method receives.
                    string SellerName = Val.ToString(dr["SELLERNAME"]);
                    string SellerEmailID = Val.ToString(dr["SELLEREMAILID"]);
                    string SellerMobile = Val.ToString(dr["SELLERMOBILE"]);
                    string SellerWhatsApp = Val.ToString(dr["SELLERWHATSAPP"]);
                    string SellerSkype = Val.ToString(dr["SELLERSKYPE"]);
                    string SellerWeChat = Val.ToString(dr["SELLERWECHAT"]);
                    string SellerQQ = Val.ToString(dr["SELLERQQ"]);
                    string[] SellerDtls = null;
                    // The seller block is passed only when the seller has an e-mail address.
                    // Otherwise the array stays null for the verification mail.
                    if (Val.ToString(dr["SELLEREMAILID"]) != "")
                    { SellerDtls = new string[] { SellerName, SellerEmailID, SellerMobile, SellerWhatsApp, SellerSkype, SellerWeChat, SellerQQ }; }

                    // The send method's result is upper-cased and searched for SUCCESS, so any
                    // text containing it in any case counts as sent. On success the message only
                    // gains a full stop, so "Registered" becomes "Registered.".
                    if ((GetEmailBody_RegistrationForVerifyEmailID(Val.ToString(dr["LEDGERNAME"]), Val.ToString(dr["EMAILID"]), Val.ToString(dr["VERIFYURL"]), SellerDtls, Val.ToString(dr["LEDGER_ID"]))).ToUpper().Contains("SUCCESS"))
                    {
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]) + ".";
                    }
                    else
                    {
                        // On failure the fixed text is appended, so "Registered" becomes
                        // "Registered, Email could not be sent due to some technical error".
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]) + ", Email could not be sent due to some technical error";
                    }

                    // Both outcomes of the seller notice append the same full stop, so the
                    // returned message reads alike whether or not it was sent. After a good
                    // verification mail, "Registered" ends as "Registered..".
                    if ((GetEmailBody_Seller(Val.ToString(dr["SELLERNAME"]), Val.ToString(dr["SELLEREMAILID"]),
                        Val.ToString(dr["LEDGERNAME"]), Val.ToString(dr["EMAILID"]))).ToUpper().Contains("SUCCESS"))
                    {
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]) + ".";
                    }
                    else
                    {
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]) + ".";
                    }
                    // The data table goes only after both mails have used its row. The caller
                    // never receives that row, only the message table.
                    Dset.Tables.Remove(BOConfig.TABLE);
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    // When the procedure returns only a message, no mail is sent and that message
                    // is returned alone.
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                // A failure while reading the row or sending either mail also lands here. The
                // procedure's own message is then lost, and only the exception text comes back.
                Dset = new DataSet();
                StackFrame stActual = new StackTrace(ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME; Dset.Tables.Add(CreateReturnDataTable());
                DataRow dr = Dset.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + stActual.GetFileLineNumber().ToString(); dr["RETURNCODE"] = "0"; dr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(dr); Dset.AcceptChanges();
            }
            return Dset;
        }

        /// <summary>
        /// Looks up the account by e-mail through MOB_ForgotPassword, mails the first row's details
        /// through GetEmailBody_ForgotPassword, and returns only the message table.
        /// </summary>
        public DataSet ForgotPassword(string EmailID, string Source, string Version)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("EmailID", EmailID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Company_ID", Company_ID, DbType.Guid, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_ForgotPassword",
                    CommandType.StoredProcedure, "");
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                    // Only the first row is used. If the procedure returns more, the rest get no
                    // mail.
                    DataRow dr = Dset.Tables[1].Rows[0];
                    
                    if((GetEmailBody_ForgotPassword(Val.ToString(dr["LEDGERNAME"]), Val.ToString(dr["LEDGERLASTNAME"]),
                        Val.ToString(dr["EMAILID"]), Val.ToString(dr["PASSWORD"]), Val.ToString(dr["LEDGER_ID"]))).ToUpper().Contains("SUCCESS"))
                    {
                        // On success the message is written back unchanged, so the caller sees the
                        // procedure's own text with nothing added.
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]);
                    }
                    else
                    {
                        // On failure the same technical-error text as in registration is appended
                        // to the procedure's message.
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]) + ", Email could not be sent due to some technical error";
                    }
                    // As in registration, the data row is removed before returning, so the caller
                    // receives none of the account details.
                    Dset.Tables.Remove(BOConfig.TABLE);
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                Dset = new DataSet();
                StackFrame stActual = new StackTrace(ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME; Dset.Tables.Add(CreateReturnDataTable());
                DataRow dr = Dset.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + stActual.GetFileLineNumber().ToString(); dr["RETURNCODE"] = "0"; dr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(dr); Dset.AcceptChanges();
            }
            return Dset;
        }

        /// <summary>
        /// Mirrors ForgotPassword but calls MOB_ForgotUserName and passes the USERNAME column
        /// instead of PASSWORD to its mail method.
        /// </summary>
        public DataSet ForgotUserName(string EmailID, string Source, string Version)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("EmailID", EmailID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Company_ID", Company_ID, DbType.Guid, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_ForgotUserName",
                    CommandType.StoredProcedure, "");
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                    DataRow dr = Dset.Tables[1].Rows[0];

                    // The first row's first name, last name, e-mail, user name and LEDGER_ID are
                    // passed in that order.
                    if ((GetEmailBody_ForgotUserName(Val.ToString(dr["LEDGERNAME"]), Val.ToString(dr["LEDGERLASTNAME"]),
                        Val.ToString(dr["EMAILID"]), Val.ToString(dr["USERNAME"]), Val.ToString(dr["LEDGER_ID"]))).ToUpper().Contains("SUCCESS"))
                    {
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]);
                    }
                    else
                    {
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]) + ", Email could not be sent due to some technical error";
                    }
                    Dset.Tables.Remove(BOConfig.TABLE);
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                Dset = new DataSet();
                StackFrame stActual = new StackTrace(ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME; Dset.Tables.Add(CreateReturnDataTable());
                DataRow dr = Dset.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + stActual.GetFileLineNumber().ToString(); dr["RETURNCODE"] = "0"; dr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(dr); Dset.AcceptChanges();
            }
            return Dset;
        }

        /// <summary>
        /// Returns dashboard figures for one party and main category. Up to seven tables can come
        /// back, named ZMESSAGE, then TABLE, then TABLE1 onward.
        /// </summary>
        public DataSet GetDashboardCount(string Party_ID, string Token, string Maincatagory, string Source, string Version)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams();
                // Party_ID is typed as a Guid here, as in every party-scoped call that follows.
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Maincatagory", Maincatagory, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_GetDashboardCount",
                    CommandType.StoredProcedure, "");
                // These are separate ifs, but each tests an exact count, so at most one renames. A
                // count of 5 or 6 matches none, and every table keeps its provider name.
                if (Dset != null && Dset.Tables.Count == 7)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                    Dset.Tables[2].TableName = BOConfig.TABLE1; Dset.Tables[3].TableName = BOConfig.TABLE2; Dset.Tables[4].TableName = BOConfig.TABLE3;
                    Dset.Tables[5].TableName = BOConfig.TABLE4; Dset.Tables[6].TableName = BOConfig.TABLE5;
                }
                if (Dset != null && Dset.Tables.Count == 4)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                    Dset.Tables[2].TableName = BOConfig.TABLE1; Dset.Tables[3].TableName = BOConfig.TABLE2;
                }
                if (Dset != null && Dset.Tables.Count == 3)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                    Dset.Tables[2].TableName = BOConfig.TABLE1;
                }
                // This if and the else-if below form the only linked pair in the chain. The
                // earlier checks stand alone.
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                Dset = new DataSet();
                StackFrame stActual = new StackTrace(ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME; Dset.Tables.Add(CreateReturnDataTable());
                DataRow dr = Dset.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + stActual.GetFileLineNumber().ToString(); dr["RETURNCODE"] = "0"; dr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(dr); Dset.AcceptChanges();
            }
            return Dset;
        }

        /// <summary>
        /// ChartType selects the chart data in MOB_ChartStockGetData. Tables are renamed for counts
        /// of one to four, and any other count keeps the provider's names.
        /// </summary>
        public DataSet GetDashboardStockChart(string ChartType, string Party_ID, string Token, string Source, string Version)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("ChartType", ChartType, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_ChartStockGetData",
                    CommandType.StoredProcedure, "");
                if (Dset != null && Dset.Tables.Count == 4)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                    Dset.Tables[2].TableName = BOConfig.TABLE1; Dset.Tables[3].TableName = BOConfig.TABLE2;
                }
                if (Dset != null && Dset.Tables.Count == 3)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                    Dset.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                Dset = new DataSet();
                StackFrame stActual = new StackTrace(ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME; Dset.Tables.Add(CreateReturnDataTable());
                DataRow dr = Dset.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + stActual.GetFileLineNumber().ToString(); dr["RETURNCODE"] = "0"; dr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(dr); Dset.AcceptChanges();
            }
            return Dset;
        }

        /// <summary>
        /// Sends the old and new password with the party's token to MOB_ChangePassword. The
        /// procedure decides whether the change succeeds, and the caller learns the outcome only
        /// from the message table.
        /// </summary>
        public DataSet ChangePassword(string Party_ID, string OldPassword, string NewPassword, string Token, string Source, string Version)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("OldPassword", OldPassword, DbType.String, ParameterDirection.Input);
                Ope.AddParams("NewPassword", NewPassword, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_ChangePassword",
                    CommandType.StoredProcedure, "");
                // Both branches only rename. Unlike registration, nothing is read or removed here.
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE; Dset.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME; Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception ex)
            {
                Dset = new DataSet();
                StackFrame stActual = new StackTrace(ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME; Dset.Tables.Add(CreateReturnDataTable());
                DataRow dr = Dset.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + stActual.GetFileLineNumber().ToString(); dr["RETURNCODE"] = "0"; dr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(dr); Dset.AcceptChanges();
            }
            return Dset;
        }
    }
}

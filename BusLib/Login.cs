/*
 * Wraps a set of stored procedures for login, app version checks, search parameters, diamond and
 * match-pair searches, and match-pair cart changes, and hands each one's result sets back as a
 * DataSet. Every method follows the same path: clear the Ope parameter list, add its inputs by
 * name and DbType, fill from the procedure through BOConfig.ConnectionString and
 * BOConfig.ProviderName, then rename the tables by how many came back so that index 0 becomes the
 * message table. When any step throws, the method returns a fresh set holding one message row
 * built by CreateReturnDataTable, so callers get a DataSet instead of an exception. Ope is used by
 * every method, and each one clears it before adding its own parameters.
 */
namespace BusLib
{
    using Config;
    using System;
    using System.Data;
    using System.Diagnostics;
    using AxonDataLib;

    /// <summary>
    /// Bussiness object layer of Login
    /// </summary>
    public partial class Login
    {
        #region "Common Function"
        /// <summary>
        /// create datatable used to write message in dataset if any error occured
        /// </summary>
        /// <returns>return created datatable</returns>
        private DataTable CreateReturnDataTable()
        {
            // Builds the empty message table used by every catch block. It is named
            // BOConfig.ZMESSAGE, the same name the success paths give the procedure's first result
            // set, so callers can look up the message by one name on both paths. Columns.Add with
            // only a name creates string columns, which is why the catch blocks store their codes
            // as the string "0".
            DataTable retDataTable = new DataTable(BOConfig.ZMESSAGE);
            retDataTable.Columns.Add("RETURNMESSAGE");
            retDataTable.Columns.Add("RETURNCODE");
            retDataTable.Columns.Add("ALERTTYPECODE");            
            return retDataTable;
        }

        #endregion

        #region  "Public Function"
        /// <summary>
        /// To Check Login..
        /// </summary>
        /// <param name="UserName">Text/Mobile Number.</param>
        /// <param name="Password">Text.</param>
        /// <param name="Source">Text.</param>
        /// <param name="Captcha">Text.</param>
        /// <param name="DeviceID">Text.</param>
        /// <param name="Version">Text.</param>
        /// <returns>
        /// return all columns in ledger 
        /// </returns>
        public DataSet CheckLogin(string UserName, string Password, string Source, string Captcha, string DeviceID,
            string Version)
        {
            // Sends the user name, password, source, captcha, device ID and version, plus the
            // class's Company_ID, to MOB_LedgerLogin. The tables it returns are then renamed by
            // their count.
            DataSet ds = new DataSet();
            try
            {
                // Runs before any AddParams, so that only this procedure's parameters go out with
                // the fill. Every method in the class keeps this clear-then-add-then-fill order.
                Ope.ClearParams();
                Ope.AddParams("UserName", UserName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Password", Password, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Captcha", Captcha, DbType.String, ParameterDirection.Input);
                Ope.AddParams("DeviceID", DeviceID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                // Company_ID does not come from the caller. It is a member of the class and is
                // sent as a Guid.
                Ope.AddParams("Company_ID", Company_ID, DbType.Guid, ParameterDirection.Input);
                // Fills ds from the procedure. The blocks below read its tables by position, so
                // the procedure's first result set is the one treated as the message table.
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, ds, "Table", "MOB_LedgerLogin", CommandType.StoredProcedure, "");
                // With two tables, index 0 becomes BOConfig.ZMESSAGE and index 1 becomes
                // BOConfig.TABLE, and the set is named BOConfig.DSNAME. The null test only guards
                // the set, since ds was created above.
                if (ds != null && ds.Tables.Count == 2)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (ds != null && ds.Tables.Count == 1)
                {
                    // A single table is taken as the message table alone. Zero tables, or more
                    // than two, leave both the set and its tables with whatever names the fill
                    // gave.
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                }             
            }
            catch (Exception ex)
            {
                // Drops whatever the fill had placed in ds. The caller gets a set with exactly one
                // table and one row.
                ds = new DataSet();
                // GetFrame(0) is the frame where the exception was thrown, which can be inside the
                // data layer rather than in this method. Passing true asks for file and line data,
                // and GetFileLineNumber gives 0 when no symbol file is available.
                var fn = new StackTrace(ex, true).GetFrame(0);
              
                ds.DataSetName = BOConfig.DSNAME;
                ds.Tables.Add(CreateReturnDataTable());
                
                DataRow dr = ds.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + fn.GetFileLineNumber().ToString();
                // Both codes are set to "0" on every exception path in this class, so all methods
                // report failures in the same form.
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";               
                ds.Tables[0].Rows.Add(dr);
                // AcceptChanges marks the added row as unchanged, so the returned set carries no
                // pending row changes.
                ds.AcceptChanges();
            }
            return ds;
        }

        /// <summary>
        /// To compare diamonds..
        /// </summary>
        /// <param name="XmlStr">Xml Text.</param>
        /// <param name="Sort">Text.</param>
        /// <param name="ISExclusive">Bool(1/0).</param>
        /// <param name="ISNewArrival">Bool(1/0).</param>
        /// <param name="PageNo">Text.</param>
        /// <param name="SearchType">Text.</param>
        /// <param name="SearchName">Text.</param>
        /// <param name="Party_ID">Guid.</param>
        /// <param name="Source">Text.</param>
        /// <param name="Token">Text.</param>
        /// <param name="Version">Text.</param>.
        /// <returns>
        /// return all columns in Diamond
        /// </returns>
        public DataSet GetCmpareDiamond(string XmlStr, string Sort, bool ISExclusive, bool ISNewArrival, int PageNo, string SearchType, string SearchName, string Party_ID, string Source, string Token, string Version)
        {
            // Sends the search XML, sort, the two flags, the page, and the search type and name,
            // with the caller's Party_ID and Token, to MOB_SearchCompareStone. Party_ID is held as
            // a string but declared DbType.Guid; this method does no parsing of its own.
            DataSet ds = new DataSet();
            try
            {
                Ope.ClearParams();
                // XmlStr is declared DbType.Xml, so the filter goes to the procedure as an XML
                // value, not as ordinary text.
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Sort", Sort, DbType.String, ParameterDirection.Input);
                Ope.AddParams("ISExclusive", ISExclusive, DbType.Boolean, ParameterDirection.Input);
                Ope.AddParams("ISNewArrival", ISNewArrival, DbType.Boolean, ParameterDirection.Input);
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);                
                Ope.AddParams("SearchType", SearchType, DbType.String, ParameterDirection.Input);
                Ope.AddParams("SearchName", SearchName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, ds, "Table", "MOB_SearchCompareStone", CommandType.StoredProcedure, "");
                // With three tables, the third is named BOConfig.TABLE1. The next check is a
                // separate if, not an else if. It cannot also match, because the count is still 3,
                // so at most one renaming block runs.
                if (ds != null && ds.Tables.Count == 3)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                    ds.Tables[2].TableName = BOConfig.TABLE1;                    
                }
                if (ds != null && ds.Tables.Count == 2)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (ds != null && ds.Tables.Count == 1)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                }

            }
            catch (Exception ex)
            {
                // Same failure shape as every other method: a new set holding only the message
                // table with one row.
                ds = new DataSet();
                var fn = new StackTrace(ex, true).GetFrame(0);

                ds.DataSetName = BOConfig.DSNAME;
                ds.Tables.Add(CreateReturnDataTable());

                DataRow dr = ds.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + fn.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                ds.Tables[0].Rows.Add(dr);
                ds.AcceptChanges();
            }
            return ds;
        }

        /// <summary>
        /// To Check valid user and Device
        /// </summary>
        /// <param name="Party_ID">Guid.</param>
        /// <param name="Token">Text.</param>        
        /// <param name="Source">Text.</param>
        /// <param name="Version">Text.</param>.
        /// <returns>
        /// return if valid user and device
        /// </returns>
        private DataTable CheckValidUserAndToken(string Party_ID, string Token, string Source, string Version)
        {
            // Unlike the public methods, this fills a single DataTable through FillDTab from
            // MOB_CheckValidUserAndToken. On success no table or set name is assigned here, and
            // the table is returned exactly as the fill left it.
            DataTable dt = new DataTable();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDTab(BOConfig.ConnectionString, BOConfig.ProviderName, dt, "MOB_CheckValidUserAndToken",
                    CommandType.StoredProcedure, "");
            }
            catch (Exception ex)
            {
                // On failure dt is replaced by the message table from CreateReturnDataTable,
                // holding one row with the exception text, so the caller always receives a table
                // and never an exception.
                var fn = new StackTrace(ex, true).GetFrame(0);
                dt = CreateReturnDataTable();
                var dr = dt.NewRow();
                dr["RETURNMESSAGE"] = ex.Message + fn.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                dt.Rows.Add(dr);
                dt.AcceptChanges();
            }
            return dt;
        }
        
        /// <summary>
        /// Check mobile app Version
        /// </summary>
        /// <param name="Source">Text.</param>
        /// <param name="Version">Text.</param>.
        /// <returns>
        /// return singel row with return flag 
        /// </returns>
        public DataSet CheckVersion(string Source, string Version)
        {
            // Sends only the source and version, plus the class's Company_ID, to MOB_CheckVersion.
            DataSet ds = new DataSet();
            try
            {
                Ope.ClearParams();                
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Company_ID", Company_ID, DbType.Guid, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, ds, "Table", "MOB_CheckVersion", CommandType.StoredProcedure, "");
                if (ds != null && ds.Tables.Count == 2)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (ds != null && ds.Tables.Count == 1)
                {
                    // Unlike the other methods, a lone table here is named BOConfig.TABLE, not
                    // BOConfig.ZMESSAGE. A caller that looks up the message table by name finds
                    // nothing when the procedure returns a single result set.
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.TABLE;
                }

            }
            catch (Exception ex)
            {
                // The set is recreated, so Tables[0] is the message table even when the fill
                // added a table before it threw.
                var fn = new StackTrace(ex, true).GetFrame(0);

                ds = new DataSet();
                ds.DataSetName = BOConfig.DSNAME;
                ds.Tables.Add(CreateReturnDataTable());

                DataRow dr = ds.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + fn.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                ds.Tables[0].Rows.Add(dr);
                ds.AcceptChanges();
            }
            return ds;
        }

        /// <summary>
        /// get search parameter for diamond search
        /// </summary>
        /// <param name="Maincatagory">Text.</param>  
        /// <param name="Party_ID">Guid.</param>
        /// <param name="Token">Text.</param>        
        /// <param name="Source">Text.</param>
        /// <param name="Version">Text.</param>.
        /// <returns>
        /// return parameter for diamong search
        /// </returns>
        public DataSet GetParameter(string Maincatagory, string Party_ID, string Token, string Source, string Version)
        {
            // Fetches search options from MOB_GetSearchParameter for the given Maincatagory. The
            // inputs are added in a different order from the signature; each is added under its
            // own name.
            DataSet ds = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Maincatagory", Maincatagory, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, ds, "Table", "MOB_GetSearchParameter", CommandType.StoredProcedure, "");
                // Four tables become the message table, TABLE, TABLE1 and TABLE2. There is no
                // three-table branch, so a three-table result keeps the fill's names, and the set
                // keeps its default name as well.
                if (ds != null && ds.Tables.Count == 4)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                    ds.Tables[2].TableName = BOConfig.TABLE1;
                    ds.Tables[3].TableName = BOConfig.TABLE2;
                }
                else if (ds != null && ds.Tables.Count == 2)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (ds != null && ds.Tables.Count == 1)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                }

            }
            catch (Exception ex)
            {
                // A failure anywhere above, including in the renaming, ends here with the one-row
                // message set.
                ds = new DataSet();
                var fn = new StackTrace(ex, true).GetFrame(0);

                ds.DataSetName = BOConfig.DSNAME;
                ds.Tables.Add(CreateReturnDataTable());

                DataRow dr = ds.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + fn.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                ds.Tables[0].Rows.Add(dr);
                ds.AcceptChanges();
            }
            return ds;
        }

        /// <summary>
        /// Get Count Of diamond Search List
        /// </summary>
        /// <param name="XmlStr">Xml Text.</param>
        /// <param name="DemandXmlStr">Xml Text.</param>        
        /// <param name="Sort">Text.</param>
        /// <param name="ISExclusive">Bool(1/0).</param>
        /// <param name="ISNewArrival">Bool(1/0).</param>
        /// <param name="PageNo">Text.</param>
        /// <param name="SearchType">Text.</param> 
        /// <param name="SearchName">Text.</param>
        /// <param name="SearchStoneNo">Text.</param>
        /// <param name="Party_ID">Guid.</param>
        /// <param name="Source">Text.</param>
        /// <param name="Token">Text.</param>
        /// <param name="Version">Text.</param>.
        /// <returns>
        /// return count of filter data
        /// </returns>
        public DataSet GetSearchDiamondCount(string XmlStr, string DemandXmlStr,string Sort, bool ISExclusive, bool ISNewArrival, int PageNo, string SearchType, string SearchName, string SearchStoneNo, int PageSize, string Party_ID, string Source, string Token, string Version)
        {
            // Counts search results through MOB_SearchStockCount. It takes the same inputs as the
            // compare search, plus a second XML input DemandXmlStr, PageSize and SearchStoneNo.
            DataSet ds = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("DemandXmlStr",DemandXmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Sort", Sort, DbType.String, ParameterDirection.Input);
                Ope.AddParams("ISExclusive", ISExclusive, DbType.Boolean, ParameterDirection.Input);
                Ope.AddParams("ISNewArrival", ISNewArrival, DbType.Boolean, ParameterDirection.Input);
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                // PageSize is added right after PageNo, although it comes later in the signature.
                // Both are sent as Int32.
                Ope.AddParams("PageSize",PageSize, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("SearchType", SearchType, DbType.String, ParameterDirection.Input);
                Ope.AddParams("SearchName", SearchName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("SearchStoneNo", SearchStoneNo, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, ds, "Table", "MOB_SearchStockCount", CommandType.StoredProcedure, "");
                // The renaming follows the same three, two, one pattern as in GetCmpareDiamond,
                // with the same separate if after the three-table block.
                if (ds != null && ds.Tables.Count == 3)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                    ds.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (ds != null && ds.Tables.Count == 2)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (ds != null && ds.Tables.Count == 1)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                }

            }
            catch (Exception ex)
            {
                ds = new DataSet();
                var fn = new StackTrace(ex, true).GetFrame(0);

                ds.DataSetName = BOConfig.DSNAME;
                ds.Tables.Add(CreateReturnDataTable());

                DataRow dr = ds.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + fn.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                ds.Tables[0].Rows.Add(dr);
                ds.AcceptChanges();
            }
            return ds;
        }

        /// <summary>
        /// get search parameter for match pair search
        /// </summary>        
        /// <param name="Party_ID">Guid.</param>
        /// <param name="Token">Text.</param>
        /// <param name="Source">Text.</param>
        /// <param name="Version">Text.</param>.
        /// <returns>
        /// return parameter for match pair search
        /// </returns>
        public DataSet GetParameterMatchPair(string Party_ID, string Token, string Source, string Version)
        {
            // The match-pair counterpart of GetParameter, with no category input.
            DataSet ds = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, ds, "Table", "MOB_GetSearchParameterMatchPair", CommandType.StoredProcedure, "");
                // Here the three-, two- and one-table checks form a single else-if chain.
                if (ds != null && ds.Tables.Count == 3)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                    ds.Tables[2].TableName = BOConfig.TABLE1;
                }
                else if (ds != null && ds.Tables.Count == 2)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (ds != null && ds.Tables.Count == 1)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                }

            }
            catch (Exception ex)
            {
                ds = new DataSet();
                var fn = new StackTrace(ex, true).GetFrame(0);

                ds.DataSetName = BOConfig.DSNAME;
                ds.Tables.Add(CreateReturnDataTable());

                DataRow dr = ds.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + fn.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                ds.Tables[0].Rows.Add(dr);
                ds.AcceptChanges();
            }
            return ds;
        }

        /// <summary>
        /// To search match pair diamonds..
        /// </summary>
        /// <param name="XmlStr">Xml Text.</param>
        /// <param name="Sort">Text.</param>
        /// <param name="ISExclusive">Bool(1/0).</param>
        /// <param name="ISNewArrival">Bool(1/0).</param>
        /// <param name="PageNo">Text.</param>
        /// <param name="SearchType">Text.</param>
        /// <param name="SearchName">Text.</param>
        /// <param name="Party_ID">Guid.</param>
        /// <param name="Source">Text.</param>
        /// <param name="Token">Text.</param>
        /// <param name="Version">Text.</param>.
        /// <returns>
        /// return all columns in Diamond
        /// </returns>
        public DataSet GetSearchDiamondMatchPair(string XmlStr, string Sort, bool ISExclusive, bool ISNewArrival, int PageNo, int PageSize,  string SearchType, string SearchName, string SearchStoneNo, string Party_ID, string Source, string Token, string Version)
        {
            // Calls MOB_SearchStockMatchPair with paging by PageNo and PageSize and an optional
            // stone number in SearchStoneNo.
            DataSet ds = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Sort", Sort, DbType.String, ParameterDirection.Input);
                Ope.AddParams("ISExclusive", ISExclusive, DbType.Boolean, ParameterDirection.Input);
                Ope.AddParams("ISNewArrival", ISNewArrival, DbType.Boolean, ParameterDirection.Input);
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);                
                Ope.AddParams("PageSize", PageSize, DbType.Int32, ParameterDirection.Input);                
                Ope.AddParams("SearchType", SearchType, DbType.String, ParameterDirection.Input);
                Ope.AddParams("SearchName", SearchName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("SearchStoneNo", SearchStoneNo, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, ds, "Table", "MOB_SearchStockMatchPair", CommandType.StoredProcedure, "");
                // The renaming matches GetCmpareDiamond: a three-table block, then a separate if
                // for two tables and one table.
                if (ds != null && ds.Tables.Count == 3)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                    ds.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (ds != null && ds.Tables.Count == 2)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (ds != null && ds.Tables.Count == 1)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                }

            }
            catch (Exception ex)
            {
                ds = new DataSet();
                var fn = new StackTrace(ex, true).GetFrame(0);

                ds.DataSetName = BOConfig.DSNAME;
                ds.Tables.Add(CreateReturnDataTable());

                DataRow dr = ds.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + fn.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                ds.Tables[0].Rows.Add(dr);
                ds.AcceptChanges();
            }
            return ds;
        }

        /// <summary>
        /// Adds the match pairs listed in XmlStr to the cart through MOB_TRNCartInsertMatchpair. It
        /// then passes the second result table, with Party_ID, to GetEmailBody_AddToCart and
        /// reports the result only through the message text. The second table is removed before
        /// return, so on the two-table path the caller gets the message table alone.
        /// </summary>
        public DataSet MatchPairCartInsert(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet ds = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, ds, "Table", "MOB_TRNCartInsertMatchpair", CommandType.StoredProcedure, "");
                if (ds != null && ds.Tables.Count == 2)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                    
                    // The reply is upper-cased before the comparison, so "Success" and "success"
                    // also count as success. Any other text appends the failure note. Both
                    // branches read Rows[0] of the message table; if that table came back empty,
                    // the IndexOutOfRangeException goes to the catch, and the caller gets the
                    // exception message instead of the procedure's.
                    if (GetEmailBody_AddToCart(ds.Tables[1], Party_ID).ToUpper() == "SUCCESS")
                    {
                        // On success, the message is rewritten through Val.ToString of its own
                        // value, and no note is added.
                        ds.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(ds.Tables[0].Rows[0]["RETURNMESSAGE"]);
                    }
                    else
                    {
                        // The note starts with two line breaks, so it appears below the
                        // procedure's own message, for example "Added to cart" followed by a blank
                        // line and then the note.
                        ds.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(ds.Tables[0].Rows[0]["RETURNMESSAGE"]) + "\n\n Email could not be sent due to some technical error";
                    }

                    // The email step has already used this table, so removing it here means the
                    // rows it held go only into the email and never reach the caller.
                    ds.Tables.Remove(ds.Tables[1]);
                }
                else if (ds != null && ds.Tables.Count == 1)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                }

            }
            catch (Exception ex)
            {
                // An exception from the email step also lands here, so the message from a
                // completed procedure call is replaced by the exception text.
                ds = new DataSet();
                var fn = new StackTrace(ex, true).GetFrame(0);

                ds.DataSetName = BOConfig.DSNAME;
                ds.Tables.Add(CreateReturnDataTable());

                DataRow dr = ds.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + fn.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                ds.Tables[0].Rows.Add(dr);
                ds.AcceptChanges();
            }
            return ds;
        }

        /// <summary>
        /// Removes the match pairs listed in XmlStr from the cart through
        /// MOB_TRNCartDeleteMatchPair. Unlike the insert, a second table is kept and returned as
        /// BOConfig.TABLE, and no email step runs.
        /// </summary>
        public DataSet MatchPairCartDelete(string XmlStr, string Party_ID, string Token, string Source, string Version)
        {
            DataSet ds = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, ds, "Table", "MOB_TRNCartDeleteMatchPair", CommandType.StoredProcedure, "");
                // Only two-table and one-table results are renamed; three or more keep the fill's
                // names.
                if (ds != null && ds.Tables.Count == 2)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;                    
                }                
                else if (ds != null && ds.Tables.Count == 1)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                }

            }
            catch (Exception ex)
            {
                ds = new DataSet();
                var fn = new StackTrace(ex, true).GetFrame(0);

                ds.DataSetName = BOConfig.DSNAME;
                ds.Tables.Add(CreateReturnDataTable());

                DataRow dr = ds.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + fn.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                ds.Tables[0].Rows.Add(dr);
                ds.AcceptChanges();
            }
            return ds;
        }

        /// <summary>
        /// To get My Cart diamond
        /// </summary> 
        /// <param name="FromDate">Text.</param>
        /// <param name="ToDate">Text.</param>                
        /// <param name="Party_ID">Guid.</param>        
        /// <param name="PageNo">Text.</param>
        /// <param name="PageSize">Text.</param>
        /// <param name="Source">Text.</param>
        /// <param name="Token">Text.</param>
        /// <param name="Version">Text.</param>.
        /// <returns>
        /// Retun My Cart Diamong Details
        /// </returns>
        public DataSet GetMyMatchPairCartList(string FromDate, string ToDate, string Party_ID,
            int PageNo,int PageSize, string Token, string Source, string Version)
        {
            // Lists the match-pair cart for Party_ID from MOB_TRNMatchPairCartGetData between
            // FromDate and ToDate, one page at a time of PageSize rows at PageNo.
            DataSet ds = new DataSet();
            try
            {
                Ope.ClearParams();
                // FromDate and ToDate arrive as strings but are declared DbType.Date; this method
                // does no date parsing of its own.
                Ope.AddParams("FromDate", FromDate, DbType.Date, ParameterDirection.Input);
                Ope.AddParams("ToDate", ToDate, DbType.Date, ParameterDirection.Input);  
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);                
                Ope.AddParams("PageNo", PageNo, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("PageSize", PageSize, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, ds, "Table",
                    "MOB_TRNMatchPairCartGetData", CommandType.StoredProcedure, "");
                // Three tables add BOConfig.TABLE1 to the names. The two-table check that follows
                // is again a separate if, and it cannot match once three tables are present.
                if (ds != null && ds.Tables.Count == 3)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                    ds.Tables[2].TableName = BOConfig.TABLE1;
                }
                if (ds != null && ds.Tables.Count == 2)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    ds.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (ds != null && ds.Tables.Count == 1)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                }

            }
            catch (Exception ex)
            {
                // As in the other methods, the whole result is replaced by the single-row message
                // set, so partial cart data never reaches the caller.
                ds = new DataSet();
                var fn = new StackTrace(ex, true).GetFrame(0);

                ds.DataSetName = BOConfig.DSNAME;
                ds.Tables.Add(CreateReturnDataTable());

                DataRow dr = ds.Tables[0].NewRow();
                dr["RETURNMESSAGE"] = ex.Message + fn.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                ds.Tables[0].Rows.Add(dr);
                ds.AcceptChanges();
            }
            return ds;
        }

        #endregion

    }
}

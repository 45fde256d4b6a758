using System.Data;
using System;
using System.Net.Mail;
using System.Diagnostics;


using BusLib.Config;
using BusLib.UpdateModules;

namespace BusLib
{
    public partial class Login
    {
        BOValidation Val = new BOValidation();
        /// <summary>
        /// Both methods share this instance, so each call clears its parameters first; otherwise
        /// the previous call's values would go to the next procedure.
        /// </summary>
        AxonDataLib.InterfaceLayer Ope = new AxonDataLib.InterfaceLayer();
        public Login()
        {
        }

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
    }
}

// Stand-in for the maker's data library AxonDataLib, which no registry serves. It holds only the
// members that BusLib calls and hands the work on to the ADO.NET provider named by the caller.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Xml;

namespace AxonDataLib
{
    public class InterfaceLayer
    {
        private readonly List<KeyValuePair<string, object>> Params = new List<KeyValuePair<string, object>>();
        private readonly List<ParameterDirection> Directions = new List<ParameterDirection>();

        public void ClearParams()
        {
            Params.Clear();
            Directions.Clear();
        }

        /// <summary>
        /// Converts the value as SQL Server would for the DbType, so that text that does not fit
        /// throws here and the caller's catch returns its error row.
        /// </summary>
        public void AddParams(string pStrName, object pObjValue, DbType pDbType, ParameterDirection pDirection)
        {
            Params.Add(new KeyValuePair<string, object>(pStrName, Convert(pObjValue, pDbType)));
            Directions.Add(pDirection);
        }

        public void FillDSet(string pStrConnection, string pStrProvider, DataSet pDSet, string pStrTableName, string pStrCommandText, CommandType pCommandType, string pStrExtra = "")
        {
            using (DbConnection Conn = Open(pStrConnection, pStrProvider))
            using (DbCommand Cmd = CreateCommand(Conn, pStrCommandText, pCommandType))
            {
                DbDataAdapter Adapter = DbProviderFactories.GetFactory(pStrProvider).CreateDataAdapter();
                Adapter.SelectCommand = Cmd;
                Adapter.Fill(pDSet, pStrTableName);
            }
        }

        public void FillDTab(string pStrConnection, string pStrProvider, DataTable pDTab, string pStrCommandText, CommandType pCommandType, string pStrExtra)
        {
            using (DbConnection Conn = Open(pStrConnection, pStrProvider))
            using (DbCommand Cmd = CreateCommand(Conn, pStrCommandText, pCommandType))
            {
                DbDataAdapter Adapter = DbProviderFactories.GetFactory(pStrProvider).CreateDataAdapter();
                Adapter.SelectCommand = Cmd;
                Adapter.Fill(pDTab);
            }
        }

        private static DbConnection Open(string pStrConnection, string pStrProvider)
        {
            DbConnection Conn = DbProviderFactories.GetFactory(pStrProvider).CreateConnection();
            Conn.ConnectionString = pStrConnection;
            Conn.Open();
            return Conn;
        }

        private DbCommand CreateCommand(DbConnection Conn, string pStrCommandText, CommandType pCommandType)
        {
            DbCommand Cmd = Conn.CreateCommand();
            Cmd.CommandText = pStrCommandText;
            Cmd.CommandType = pCommandType;
            for (int i = 0; i < Params.Count; i++)
            {
                DbParameter Param = Cmd.CreateParameter();
                Param.ParameterName = Params[i].Key;
                Param.Value = Params[i].Value;
                Param.Direction = Directions[i];
                Cmd.Parameters.Add(Param);
            }
            return Cmd;
        }

        private static object Convert(object pObjValue, DbType pDbType)
        {
            if (pObjValue == null || pObjValue == DBNull.Value)
            {
                return DBNull.Value;
            }
            string StrValue = System.Convert.ToString(pObjValue);
            switch (pDbType)
            {
                case DbType.Guid:
                    return Guid.Parse(StrValue.Trim()).ToString().ToUpperInvariant();
                case DbType.Int32:
                    return System.Convert.ToInt32(pObjValue);
                case DbType.Boolean:
                    return System.Convert.ToBoolean(pObjValue);
                case DbType.Date:
                    return System.Convert.ToDateTime(pObjValue).Date;
                case DbType.Xml:
                    XmlReaderSettings Settings = new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment };
                    using (XmlReader Reader = XmlReader.Create(new System.IO.StringReader(StrValue), Settings))
                    {
                        while (Reader.Read()) { }
                    }
                    return StrValue;
                default:
                    return pObjValue;
            }
        }
    }
}

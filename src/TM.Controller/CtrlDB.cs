using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;

namespace TM.Controller
{
    /// <summary>
    /// Runs SQL on SQL Server: on a connection of its own, opened with the connection string in
    /// DataBase.xml, or on a caller's connection inside its transaction
    /// </summary>
    public class CtrlDB
    {
        #region 連線設定
        /// <summary>
        /// The connection string in DataBase.xml beside the running program
        /// </summary>
        private static string ConnectionString
        {
            get
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(Path.Combine(AppContext.BaseDirectory, "DataBase.xml"));
                return xmlDoc.SelectSingleNode("/DataBase/ConnectionString").InnerText;
            }
        }

        /// <summary>
        /// A command on the connection, inside the transaction when there is one
        /// </summary>
        private static SqlCommand GetCommand(SQLScript sqlScript, DBParam dbParam, SqlConnection sqlConn, SqlTransaction sqlTran)
        {
            SqlCommand sqlCmd = new SqlCommand(sqlScript.SQL, sqlConn, sqlTran);
            foreach (KeyValuePair<string, object> param in dbParam.Items)
                sqlCmd.Parameters.AddWithValue(param.Key, param.Value);
            return sqlCmd;
        }

        /// <summary>
        /// Reads the command's first result into a DataTable that keeps the result's schema
        /// </summary>
        private static DataTable Query(SqlCommand sqlCmd)
        {
            DataTable dtTable = new DataTable();
            using (SqlDataReader reader = sqlCmd.ExecuteReader())
            {
                dtTable.Load(reader);
            }
            return dtTable;
        }
        #endregion

        #region ExecQuery
        /// <summary>
        /// Runs a query without parameters on its own connection
        /// </summary>
        public static DataTable ExecQuery(SQLScript sqlScript)
        {
            return ExecQuery(sqlScript, new DBParam());
        }

        /// <summary>
        /// Runs a query on its own connection
        /// </summary>
        public static DataTable ExecQuery(SQLScript sqlScript, DBParam dbParam)
        {
            using (SqlConnection sqlConn = new SqlConnection(ConnectionString))
            {
                sqlConn.Open();
                using (SqlCommand sqlCmd = GetCommand(sqlScript, dbParam, sqlConn, null))
                {
                    return Query(sqlCmd);
                }
            }
        }

        /// <summary>
        /// Runs a query on the caller's connection inside its transaction
        /// </summary>
        public static DataTable ExecQuery(SQLScript sqlScript, DBParam dbParam, ref SqlConnection sqlConn, ref SqlTransaction sqlTran)
        {
            using (SqlCommand sqlCmd = GetCommand(sqlScript, dbParam, sqlConn, sqlTran))
            {
                return Query(sqlCmd);
            }
        }
        #endregion

        #region ExecNonQuery
        /// <summary>
        /// Runs a statement on its own connection and returns the number of rows affected
        /// </summary>
        public static int ExecNonQuery(SQLScript sqlScript, DBParam dbParam)
        {
            using (SqlConnection sqlConn = new SqlConnection(ConnectionString))
            {
                sqlConn.Open();
                using (SqlCommand sqlCmd = GetCommand(sqlScript, dbParam, sqlConn, null))
                {
                    return sqlCmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Runs a statement on the caller's connection inside its transaction and returns the
        /// number of rows affected
        /// </summary>
        public static int ExecNonQuery(SQLScript sqlScript, DBParam dbParam, ref SqlConnection sqlConn, ref SqlTransaction sqlTran)
        {
            using (SqlCommand sqlCmd = GetCommand(sqlScript, dbParam, sqlConn, sqlTran))
            {
                return sqlCmd.ExecuteNonQuery();
            }
        }
        #endregion
    }
}

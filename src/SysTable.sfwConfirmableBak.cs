/*
 * Reads and writes rows of the table named by TableName through CtrlDB, and each operation comes
 * in two overloads: one runs on the connection of a caller's SqlTransaction, the other passes no
 * connection or transaction. GetDataTable selects the rows for one CaseID, renames the result to
 * TableName and sets its primary key from GetPrimaryKey before returning it. Insert, Update and
 * Delete pass a DataRow to CtrlSQLPack, which builds the statement and its parameters, and CtrlDB
 * runs that statement. Only Insert reads a result back, and it hands that result to
 * SetAutoIncrementFieldValue together with the row.
 */
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using TM.Controller;
namespace SELMEREN.SignFlow.DataAccessLayer.TableModel
{
    public partial class SysTable
    {
        /// <summary>
        /// 系統業務：工作流程資料表操作方法
        /// </summary>
        public partial class sfwConfirmableBak
        {
            /// <summary>
            /// 取得資料庫 DataTable
            /// </summary>
            /// <param name="sqlTran">欲交易之 SQL 交易緩衝區</param>
            /// <returns>System.Data.DataTable</returns>
            public static DataTable GetDataTable(int CaseID, ref SqlTransaction sqlTran)
            {
                // The command has to run on the connection that owns the transaction.
                // SqlTransaction.Connection is null once the transaction has been committed or
                // rolled back, and a null sqlTran fails here before any query runs.
                SqlConnection sqlConn = sqlTran.Connection;

                // Only TableName is formatted into the text. The CaseID value reaches the server
                // only as the @CaseID parameter, never inside the SQL string.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "CaseID = @CaseID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@CaseID", CaseID);


                // The result may hold any number of rows with this CaseID, including none.
                DataTable dtTable = CtrlDB.ExecQuery(sqlScript, dbParam, ref sqlConn, ref sqlTran);

                dtTable.TableName = TableName;

                // Assigning PrimaryKey adds a unique constraint, so it throws if two returned rows
                // share the same key values. Every row selected for one CaseID must therefore
                // differ in the columns that GetPrimaryKey returns.
                dtTable.PrimaryKey = GetPrimaryKey(ref dtTable);

                // Copy duplicates both the schema and the rows, so dtNew starts with the same
                // columns and data as dtTable.
                DataTable dtNew = dtTable.Copy();
                dtNew.TableName = "Copy_" + TableName;

                DataColumnCollection cols = dtNew.Columns;
                List<string> lstColumnName = new List<string>();

                // Columns are matched by name because Copy gave dtNew new column objects, which
                // are never the same instances as those in dtTable.PrimaryKey.
                foreach (DataColumn dc in cols)
                {
                    bool isPrimaryKey = false;

                    foreach (DataColumn dcPrimaryKey in dtTable.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPrimaryKey.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }

                    if (!isPrimaryKey)
                        lstColumnName.Add(dc.ColumnName);
                }

                // The names are collected first because removing columns while enumerating the
                // collection throws. Remove drops a column together with its values, and
                // Add(string) appends a new, empty string column. For columns A, K, B with key K,
                // dtNew ends up as K, A, B, with A and B DBNull in every row.
                foreach (string colName in lstColumnName)
                {
                    dtNew.Columns.Remove(colName);
                    dtNew.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                // Only a copy of dtTable is added here. A DataTable can belong to only one
                // DataSet, so the returned table stays free for a caller's DataSet.
                ds.Tables.Add(dtTable.Copy());
                ds.Tables.Add(dtNew);

                // The caller gets dtTable itself, named TableName and keyed by GetPrimaryKey.
                return dtTable;
            }


            /// <summary>
            /// 取得資料庫 DataTable
            /// </summary>
            /// <returns>System.Data.DataTable</returns>
            public static DataTable GetDataTable(int CaseID)
            {
                // This builds the same query and does the same post-processing as the
                // transactional overload, but CtrlDB gets no connection or transaction from the
                // caller.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "CaseID = @CaseID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@CaseID", CaseID);


                DataTable dtTable = CtrlDB.ExecQuery(sqlScript, dbParam);

                dtTable.TableName = TableName;

                dtTable.PrimaryKey = GetPrimaryKey(ref dtTable);

                DataTable dtNew = dtTable.Copy();
                dtNew.TableName = "Copy_" + TableName;

                DataColumnCollection cols = dtNew.Columns;
                List<string> lstColumnName = new List<string>();

                foreach (DataColumn dc in cols)
                {
                    bool isPrimaryKey = false;

                    foreach (DataColumn dcPrimaryKey in dtTable.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPrimaryKey.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }

                    if (!isPrimaryKey)
                        lstColumnName.Add(dc.ColumnName);
                }

                foreach (string colName in lstColumnName)
                {
                    dtNew.Columns.Remove(colName);
                    dtNew.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dtTable.Copy());
                ds.Tables.Add(dtNew);

                return dtTable;
            }

            /// <summary>
            /// 執行寫入資料庫
            /// </summary>
            /// <param name="row">資料表資料列</param>
            /// <param name="sqlTran">欲交易之 SQL 交易緩衝區</param>
            public static void Insert(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;

                // The pack carries both the INSERT text and its DBParam set, and both are built
                // from the row.
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                // ExecQuery is used instead of ExecNonQuery because the statement's result table
                // is needed afterwards for SetAutoIncrementFieldValue.
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);



                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }

            /// <summary>
            /// 執行寫入資料庫
            /// </summary>
            /// <param name="row">資料表資料列</param>
            public static void Insert(ref DataRow row)
            {
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam);


                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }

            /// <summary>
            /// 執行更新資料庫
            /// </summary>
            /// <param name="row">資料表資料列</param>
            /// <param name="sqlTran">欲交易之 SQL 交易緩衝區</param>
            public static void Update(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;

                // Nothing is read back, so the row passed in is not changed by this method.
                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);
            }

            /// <summary>
            /// 執行更新資料庫
            /// </summary>
            /// <param name="row">資料表資料列</param>
            public static void Update(ref DataRow row)
            {
                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }

            /// <summary>
            /// 執行刪除資料庫資料列
            /// </summary>
            /// <param name="row">資料表資料列</param>
            /// <param name="sqlTran">欲交易之 SQL 交易緩衝區</param>
            public static void Delete(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;

                // Nothing here calls row.Delete or AcceptChanges. The row is only read to build
                // the statement.
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);
            }

            /// <summary>
            /// 執行刪除資料庫資料列
            /// </summary>
            /// <param name="row">資料表資料列</param>
            public static void Delete(ref DataRow row)
            {
                // This does the same as the transactional overload, with no caller connection or
                // transaction.
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }
        }
    }
}

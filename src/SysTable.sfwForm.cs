/*
 * Maps the sfwForm table, keyed by FormID alone, to DataTables and back. EmptyTable and GetDataRow
 * return tables named sfwForm with that key set. A row from such a table can then go to Insert,
 * Update or Delete, which have CtrlSQLPack build the statement and CtrlDB run it, either on a
 * caller's SqlTransaction or without one. After an insert, SetAutoIncrementFieldValue reads the
 * key from row.Table, so the row must belong to a table whose PrimaryKey is set.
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
        public partial class sfwForm
        {
            /// <summary>
            /// 取得系統資料庫的資料表名稱
            /// </summary>
            public static string TableName
            {
                // This name is the FROM target of every query here and the base of the
                // "Copy_sfwForm" name.
                get { return "sfwForm"; }
            }

            /// <summary>
            /// 取得系統資料庫的空的資料表物件
            /// </summary>
            public static System.Data.DataTable EmptyTable
            {
                get
                {
                    // SELECT TOP 0 returns the column set with no rows. Each get runs the query
                    // again and returns a new table, so two reads never share one.
                    SQLScript sqlScript = new SQLScript();
                    sqlScript.SQL = "SELECT TOP 0 * ";
                    sqlScript.SQL = string.Format("FROM {0}", TableName);

                    DataTable dtTable = CtrlDB.ExecQuery(sqlScript);

                    dtTable.TableName = TableName;
                    // The key is set here so that rows added to this table can go straight to
                    // Insert, whose follow-up step indexes row.Table.PrimaryKey[0].
                    dtTable.PrimaryKey = GetPrimaryKey(ref dtTable);

                    return dtTable;
                }
            }


            /// <summary>
            /// 取得設定值的指標
            /// </summary>
            /// <param name="dt">直目標資料表物件</param>
            private static DataColumn[] GetPrimaryKey(ref DataTable dt)
            {
                // This is a one-element key on FormID. The DataColumnCollection indexer returns
                // null if the result has no column of that name.
                DataColumn[] key = new DataColumn[1];
                key[0] = dt.Columns["FormID"];

                return key;
            }

            /// <summary>
            /// Copies a value returned by the insert into the row's first key column. Nothing
            /// happens when dtQuery has no rows or when that column is not AutoIncrement.
            /// </summary>
            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                if (dtQuery.Rows.Count > 0)
                {
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        // Writing to a ReadOnly column throws, so the flag is lifted for this one
                        // assignment only. Afterwards it is set to true, whatever it was before.
                        row.Table.PrimaryKey[0].ReadOnly = false;
                        // Only the first cell of the first result row is used: for a result row
                        // (42, …) the key becomes 42, and any other columns or rows are ignored.
                        row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];
                        row.Table.PrimaryKey[0].ReadOnly = true;
                    }
                }
            }

            /// <summary>
            /// 取得資料庫 DataTable
            /// </summary>
            /// <param name="sqlTran">欲交易之 SQL 交易緩衝區</param>
            /// <returns>System.Data.DataTable</returns>
            public static DataTable GetDataRow(string FormID, ref SqlTransaction sqlTran)
            {
                // The statement has to run on the transaction's own connection, which is null once
                // the transaction has been committed or rolled back.
                SqlConnection sqlConn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // The text holds only the placeholder; the FormID value travels as the @FormID
                // parameter.
                sqlScript.SQL = "FormID = @FormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);


                DataTable dtTable = CtrlDB.ExecQuery(sqlScript, dbParam, ref sqlConn, ref sqlTran);

                dtTable.TableName = TableName;

                // FormID is the whole key, so if two returned rows had the same FormID this
                // assignment would throw.
                dtTable.PrimaryKey = GetPrimaryKey(ref dtTable);

                // dtNew starts with the same rows and schema as dtTable, under the name
                // "Copy_sfwForm".
                DataTable dtNew = dtTable.Copy();
                dtNew.TableName = "Copy_" + TableName;

                DataColumnCollection cols = dtNew.Columns;
                List<string> lstColumnName = new List<string>();

                foreach (DataColumn dc in cols)
                {
                    bool isPrimaryKey = false;

                    // The comparison is by name because dtNew's columns are separate objects
                    // created by Copy.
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

                // Names are gathered first, since changing the collection inside the enumeration
                // throws. Each non-key column is then replaced by a new, empty string column at
                // the end, so a column A keeps its name but is DBNull in every row, while FormID
                // keeps its values.
                foreach (string colName in lstColumnName)
                {
                    dtNew.Columns.Remove(colName);
                    dtNew.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dtTable.Copy());
                // Only a copy of dtTable is attached here, so the returned table belongs to no
                // DataSet and a caller can add it to one of its own.
                ds.Tables.Add(dtNew);

                // A DataTable is returned, not a single DataRow. With no match it has zero rows,
                // so Rows[0] must only be read after checking Rows.Count.
                return dtTable;
            }


            /// <summary>
            /// 取得資料庫 DataTable
            /// </summary>
            /// <returns>System.Data.DataTable</returns>
            public static DataTable GetDataRow(string FormID)
            {
                // This runs the same query and post-processing as the transactional overload,
                // without passing a connection or transaction to CtrlDB.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "FormID = @FormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);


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

                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                // ExecQuery is used here, unlike in Update and Delete, because the result table
                // feeds SetAutoIncrementFieldValue.
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);



                // The row passed in is updated in place, and only when the insert returned at
                // least one row.
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }

            /// <summary>
            /// 執行寫入資料庫
            /// </summary>
            /// <param name="row">資料表資料列</param>
            public static void Insert(ref DataRow row)
            {
                // The insert here is not part of any transaction the caller holds, though the
                // follow-up step is the same.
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

                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);
                // Nothing is read back, so the row passed in stays as it was.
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

                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                // The row is only read to build the statement; this method does not call
                // row.Delete or AcceptChanges on it.
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);
            }

            /// <summary>
            /// 執行刪除資料庫資料列
            /// </summary>
            /// <param name="row">資料表資料列</param>
            public static void Delete(ref DataRow row)
            {
                // This does the same as the transactional Delete, without a caller's connection or
                // transaction.
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }
        }
    }
}

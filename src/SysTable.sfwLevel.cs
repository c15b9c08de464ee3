/*
 * Maps the sfwLevel table, keyed by FormID and LevelID together, to DataTables. GetDataRow selects
 * the row matching both values, GetDataTable selects every row for one FormID, and EmptyTable
 * gives the schema with no rows. All three name the result sfwLevel and set the two-column key.
 * Insert, Update and Delete pass a row to CtrlSQLPack for its statement, and CtrlDB runs it with
 * or without a caller's SqlTransaction. After Insert, SetAutoIncrementFieldValue may write a
 * returned value into the row's first key column, FormID.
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
        public partial class sfwLevel
        {
            /// <summary>
            /// 取得系統資料庫的資料表名稱
            /// </summary>
            public static string TableName
            {
                // This name is used in every FROM clause here and as the base of the
                // "Copy_sfwLevel" name.
                get { return "sfwLevel"; }
            }

            /// <summary>
            /// 取得系統資料庫的空的資料表物件
            /// </summary>
            public static System.Data.DataTable EmptyTable
            {
                get
                {
                    // SELECT TOP 0 yields the columns with no rows. Each get queries again and
                    // returns a new table.
                    SQLScript sqlScript = new SQLScript();
                    sqlScript.SQL = "SELECT TOP 0 * ";
                    sqlScript.SQL = string.Format("FROM {0}", TableName);

                    DataTable dtTable = CtrlDB.ExecQuery(sqlScript);

                    dtTable.TableName = TableName;
                    // The key is set so that rows created in this table meet
                    // SetAutoIncrementFieldValue's need for row.Table.PrimaryKey.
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
                // Order matters: index 0 is the only column SetAutoIncrementFieldValue looks at.
                // DataRowCollection.Find also expects its values in this order, for example
                // Find(new object[] { formId, levelId }).
                DataColumn[] key = new DataColumn[2];
                key[0] = dt.Columns["FormID"];
                key[1] = dt.Columns["LevelID"];

                return key;
            }

            /// <summary>
            /// Writes the first cell of the insert's result into the row's first key column. It
            /// does this only when the result has rows and that column is AutoIncrement.
            /// </summary>
            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                if (dtQuery.Rows.Count > 0)
                {
                    // Only PrimaryKey[0] is checked, which is FormID here, so LevelID never
                    // receives a value from this method.
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        // The ReadOnly flag is lifted only around the write, because assigning to
                        // a read-only column throws. It ends up true regardless of its earlier
                        // value.
                        row.Table.PrimaryKey[0].ReadOnly = false;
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
            public static DataTable GetDataRow(string FormID, string LevelID, ref SqlTransaction sqlTran)
            {
                // The transaction's connection is required for the command to join it, and it is
                // null after commit or rollback.
                SqlConnection sqlConn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Both key parts are filtered as parameters. Only TableName is formatted into the
                // SQL text.
                sqlScript.SQL = "FormID = @FormID AND LevelID = @LevelID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                // Each parameter name must match its placeholder in the WHERE fragment, @FormID
                // and @LevelID.
                dbParam.Add("@LevelID", LevelID);


                DataTable dtTable = CtrlDB.ExecQuery(sqlScript, dbParam, ref sqlConn, ref sqlTran);

                dtTable.TableName = TableName;

                // Because the filter covers both key columns, a result with two rows would share
                // key values and make this assignment throw. With no match the table has zero
                // rows.
                dtTable.PrimaryKey = GetPrimaryKey(ref dtTable);

                // dtNew is a full copy of dtTable's rows and schema, renamed "Copy_sfwLevel".
                DataTable dtNew = dtTable.Copy();
                dtNew.TableName = "Copy_" + TableName;

                DataColumnCollection cols = dtNew.Columns;
                List<string> lstColumnName = new List<string>();

                foreach (DataColumn dc in cols)
                {
                    bool isPrimaryKey = false;

                    // Columns are compared by name because dtNew's column objects are distinct
                    // from those in dtTable.PrimaryKey.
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

                // Non-key names are gathered before the loop because changing the collection
                // during enumeration throws. Each such column is dropped and re-added as an empty
                // string column at the end, so FormID and LevelID keep their values while, for
                // example, a column A becomes DBNull in every row.
                foreach (string colName in lstColumnName)
                {
                    dtNew.Columns.Remove(colName);
                    dtNew.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                // Only a copy of dtTable goes into this local DataSet, so a caller can add the
                // returned table to a DataSet of its own.
                ds.Tables.Add(dtTable.Copy());
                ds.Tables.Add(dtNew);

                // A table is returned even though the method is named for a row, so Rows.Count
                // must be checked before reading Rows[0].
                return dtTable;
            }


            /// <summary>
            /// 取得資料庫 DataTable
            /// </summary>
            /// <returns>System.Data.DataTable</returns>
            public static DataTable GetDataRow(string FormID, string LevelID)
            {
                // This builds the same query and post-processing as the transactional overload,
                // with nothing from the caller passed to CtrlDB but the script and parameters.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "FormID = @FormID AND LevelID = @LevelID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@LevelID", LevelID);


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
            /// 取得資料庫 DataTable
            /// </summary>
            /// <param name="sqlTran">欲交易之 SQL 交易緩衝區</param>
            /// <returns>System.Data.DataTable</returns>
            public static DataTable GetDataTable(string FormID, ref SqlTransaction sqlTran)
            {
                // This works like GetDataRow but filters on FormID only, so it returns every level
                // stored for one form.
                SqlConnection sqlConn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Only FormID is in the WHERE clause; LevelID is left free, so the result can hold
                // many rows.
                sqlScript.SQL = "FormID = @FormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);


                DataTable dtTable = CtrlDB.ExecQuery(sqlScript, dbParam, ref sqlConn, ref sqlTran);

                dtTable.TableName = TableName;

                // Rows for one FormID must differ in LevelID. If two share the same LevelID,
                // setting this key throws. Once it is set, a level can be looked up with
                // Rows.Find(new object[] { formId, levelId }).
                dtTable.PrimaryKey = GetPrimaryKey(ref dtTable);

                // dtNew copies every selected row, so its size grows with the number of levels the
                // form has.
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

                // Given columns FormID, A, LevelID, B, the loop leaves dtNew as FormID, LevelID,
                // A, B, where A and B are new string columns holding DBNull.
                foreach (string colName in lstColumnName)
                {
                    dtNew.Columns.Remove(colName);
                    dtNew.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dtTable.Copy());
                ds.Tables.Add(dtNew);

                // The returned dtTable holds all levels for the FormID, named sfwLevel and keyed
                // by both columns. With no match it is empty.
                return dtTable;
            }


            /// <summary>
            /// 取得資料庫 DataTable
            /// </summary>
            /// <returns>System.Data.DataTable</returns>
            public static DataTable GetDataTable(string FormID)
            {
                // This does the same as the transactional GetDataTable, but no caller connection
                // or transaction is handed to CtrlDB.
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
                // ExecQuery is used instead of ExecNonQuery because its result table is read back
                // in the next step.
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);



                // The row is changed in place only when the result has rows and FormID is
                // AutoIncrement in the row's table.
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }

            /// <summary>
            /// 執行寫入資料庫
            /// </summary>
            /// <param name="row">資料表資料列</param>
            public static void Insert(ref DataRow row)
            {
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                // The insert runs without a caller's transaction, and the follow-up step is the
                // same as in the transactional overload.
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
                // Nothing is read back, and the row is left as it was.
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
                // This method only reads the row to build the statement; it does not call
                // row.Delete or AcceptChanges.
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);
            }

            /// <summary>
            /// 執行刪除資料庫資料列
            /// </summary>
            /// <param name="row">資料表資料列</param>
            public static void Delete(ref DataRow row)
            {
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                // This does the same as the transactional Delete, without a caller's connection or
                // transaction.
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }
        }
    }
}

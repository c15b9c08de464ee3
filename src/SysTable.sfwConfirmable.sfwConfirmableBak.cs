/*
 * Maps two database tables to static helpers that hand back ADO.NET DataTables and, for the first
 * table, write single rows back. Each class names its table, sets a three-column primary key on
 * every table it loads, and filters its reads on a leading part of that key. Each read overload
 * comes in a pair: one runs on the connection of a caller-supplied SqlTransaction, the other calls
 * CtrlDB without one. Tables from EmptyTable or the read methods already carry the key, which
 * SetAutoIncrementFieldValue reads through PrimaryKey[0] after an insert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TM.Controller;

namespace SELMEREN.SignFlow.DataAccessLayer.TableModel
{
    public partial class SysTable
    {
        /// <summary>
        /// Static helpers for sfwConfirmable, keyed on CaseID, FormID and FormPK; every method is
        /// static, so nothing is shared between calls except the fixed table name.
        /// </summary>
        public class sfwConfirmable
        {
            #region property

            //資料表名稱
            public static string TableName { get { return "sfwConfirmable"; } }

            //創造一個帶有結構描述但無資料的資料表, 若須新增資料, 請使用 GetDataTable(...) 取得
            public static DataTable EmptyTable
            {
                get
                {
                    // TOP 0 makes the server return column metadata but no rows, so the result has
                    // the table's full schema and a row count of zero.
                    SQLScript sqlScript = new SQLScript();
                    sqlScript.SQL = "SELECT TOP 0 * ";
                    sqlScript.SQL = string.Format("FROM {0}", TableName);

                    //Reader
                    DataTable dt = CtrlDB.ExecQuery(sqlScript);
                    dt.TableName = TableName;
                    // Setting the key here lets callers use Rows.Find on this table, and it must
                    // be in place before a row built from it reaches Insert, because
                    // SetAutoIncrementFieldValue indexes PrimaryKey[0].
                    dt.PrimaryKey = GetPrimaryKey(ref dt);

                    return dt;
                }
            }

            #endregion

            #region private method

            /// <summary>
            /// Key order matters: index 0 is the column SetAutoIncrementFieldValue checks and fills
            /// after an insert, so reordering this array changes which column receives the value
            /// read back from the database.
            /// </summary>
            private static DataColumn[] GetPrimaryKey(ref DataTable dt)
            {
                //pk column
                DataColumn[] key = new DataColumn[3];
                // The DataColumnCollection string indexer looks columns up by name and returns
                // null when no such column exists, so the result set must contain all three key
                // columns.
                key[0] = dt.Columns["CaseID"];
                key[1] = dt.Columns["FormID"];
                key[2] = dt.Columns["FormPK"];

                return key;
            }

            /// <summary>
            /// Writes a value read back from an insert into the first key column of the row that
            /// was inserted, so the in-memory row matches what the database stored.
            /// </summary>
            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                // An empty result leaves the row unchanged; only a query that returned at least
                // one row can supply a value.
                if (dtQuery.Rows.Count > 0)
                {
                    // Only an AutoIncrement first key column is filled; otherwise the row keeps
                    // the key value the caller set. This line needs the row's table to have a
                    // primary key, as tables from EmptyTable and the read methods do.
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        // Writing to a column that is ReadOnly throws, so the flag is cleared for
                        // the single assignment and then set on; after this the column is
                        // read-only whatever it was before.
                        row.Table.PrimaryKey[0].ReadOnly = false;
                        // The first cell of the first returned row is used. For example, if the
                        // insert returns one row whose first column is 1024, the row's CaseID
                        // becomes 1024.
                        row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];
                        row.Table.PrimaryKey[0].ReadOnly = true;
                    }
                }
            }

            #endregion

            #region Get DataRow 方法
            /// <summary>
            /// [DT:指定欄位以 SqlTransaction 方式取得SQL Server DataRow, 包含欄位結構描述及資料]
            /// </summary>
            /// <param name="sqlTran">SqlTransaction Object</param>
            /// <returns>
            /// <para>傳回Table中之tbl</para>
            /// </returns>
            public static DataTable GetDataRow(int CaseID, string FormID, string FormPK, ref SqlTransaction sqlTran)
            {
                // The command runs on the connection the transaction belongs to; a SqlCommand must
                // use its transaction's own connection, so the two are passed together.
                SqlConnection cnn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                // The statement is handed to SQL in parts: column list, table, WHERE keyword, then
                // the condition on all three key columns.
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "CaseID = @CaseID AND FormID = @FormID AND FormPK = @FormPK";

                DBParam dbParam = new DBParam();
                // The key values travel as named parameters matching the @-placeholders in the
                // condition, not as text pasted into the SQL.
                dbParam.Add("@CaseID", CaseID);
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref cnn, ref sqlTran);
                dt.TableName = TableName;
                // Assigning a primary key adds a unique constraint, so if the result held two rows
                // with the same CaseID, FormID and FormPK this assignment would throw.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //Get Copy Table
                DataTable dtCopy = dt.Copy();
                // The copy gets its own name because the DataSet built below holds a table named
                // sfwConfirmable as well, and two tables with the same name cannot share one
                // DataSet.
                dtCopy.TableName = "Copy_" + TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> lstSortColumn = new List<string>();
                // Non-key column names are collected first and moved in a second loop, because
                // removing or adding columns while enumerating the collection would throw.
                foreach (DataColumn col in cols)
                {
                    bool bInPK = false;
                    // Key membership is tested by column name against dt's key, since dtCopy's
                    // columns are separate objects from dt's.
                    foreach (DataColumn pkCol in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pkCol.ColumnName)
                        {
                            bInPK = true;
                            break;
                        }
                    }
                    if (!bInPK)
                        lstSortColumn.Add(col.ColumnName);
                }
                // Remove then Add puts each non-key column at the end in its old relative order.
                // For example, CaseID, Status, FormID, FormPK becomes CaseID, FormID, FormPK,
                // Status.
                foreach (string colName in lstSortColumn)
                {
                    dtCopy.Columns.Remove(colName);
                    // Add with only a name creates a new column of type string, so the re-added
                    // columns keep their names but none of the values of the removed ones.
                    dtCopy.Columns.Add(colName);
                }

                // The DataSet receives a further copy of dt, then dtCopy; the names
                // Copy_sfwConfirmable and sfwConfirmable keep them distinct.
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // The caller gets dt itself, with its key set and columns in query order, not the
                // reordered copy or the DataSet.
                return dt;
            }
            /// <summary>
            /// [DT:指定欄位以 DataBase.xml 中之預設設定取得SQL Server DataRow, 包含欄位結構描述及資料]
            /// </summary>
            /// <returns>
            /// <para>傳回Table中之tbl</para>
            /// </returns>
            public static DataTable GetDataRow(int CaseID, string FormID, string FormPK)
            {
                // Same steps as the transaction overload, but CtrlDB.ExecQuery is called without a
                // connection or transaction argument.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "CaseID = @CaseID AND FormID = @FormID AND FormPK = @FormPK";

                DBParam dbParam = new DBParam();
                dbParam.Add("@CaseID", CaseID);
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);
                dt.TableName = TableName;
                // With all three key columns in the filter, the result can hold rows for only one
                // key triple, so the uniqueness check here allows at most one row.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //Get Copy Table
                DataTable dtCopy = dt.Copy();
                // The copy's name again differs from dt's so both can be added to the same
                // DataSet.
                dtCopy.TableName = "Copy_" + TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> lstSortColumn = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool bInPK = false;
                    foreach (DataColumn pkCol in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pkCol.ColumnName)
                        {
                            bInPK = true;
                            break;
                        }
                    }
                    if (!bInPK)
                        lstSortColumn.Add(col.ColumnName);
                }
                foreach (string colName in lstSortColumn)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }
            /// <summary>
            /// [DT:指定欄位以 SqlTransaction 方式取得SQL Server DataTable, 包含欄位結構描述及資料]
            /// </summary>
            /// <returns>
            /// <para>傳回Table中之tbl</para>
            /// </returns>
            public static DataTable GetDataTable(int CaseID, string FormID, ref SqlTransaction sqlTran)
            {
                // Runs on the transaction's connection like the three-key overload, but filters on
                // two key columns.
                SqlConnection cnn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Only CaseID and FormID are matched, so the result can hold several rows, one for
                // each distinct FormPK under that case and form.
                sqlScript.SQL = "CaseID = @CaseID AND FormID = @FormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@CaseID", CaseID);
                dbParam.Add("@FormID", FormID);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref cnn, ref sqlTran);
                dt.TableName = TableName;
                // The key is still all three columns, so rows that share CaseID and FormID are
                // told apart by FormPK.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //Get Copy Table
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> lstSortColumn = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool bInPK = false;
                    // Inner loop stops at the first name match; a column is moved only when no key
                    // column has its name.
                    foreach (DataColumn pkCol in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pkCol.ColumnName)
                        {
                            bInPK = true;
                            break;
                        }
                    }
                    if (!bInPK)
                        lstSortColumn.Add(col.ColumnName);
                }
                foreach (string colName in lstSortColumn)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // As in every read overload, the method returns dt rather than the copy or the
                // DataSet.
                return dt;
            }
            /// <summary>
            /// [DT:指定欄位以 DataBase.xml 中之預設設定取得SQL Server DataTable, 包含欄位結構描述及資料]
            /// </summary>
            /// <returns>
            /// <para>傳回Table中之tbl</para>
            /// </returns>
            public static DataTable GetDataTable(int CaseID, string FormID)
            {
                // Transaction-free version of the CaseID and FormID read, using CtrlDB's default
                // connection path.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Same two-column filter; an unknown CaseID or FormID gives a table with the full
                // schema and zero rows.
                sqlScript.SQL = "CaseID = @CaseID AND FormID = @FormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@CaseID", CaseID);
                dbParam.Add("@FormID", FormID);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);
                dt.TableName = TableName;
                // The key set here covers FormPK as well, though FormPK is not part of the filter.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //Get Copy Table
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> lstSortColumn = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool bInPK = false;
                    foreach (DataColumn pkCol in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pkCol.ColumnName)
                        {
                            bInPK = true;
                            break;
                        }
                    }
                    if (!bInPK)
                        lstSortColumn.Add(col.ColumnName);
                }
                foreach (string colName in lstSortColumn)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }
            /// <summary>
            /// [DT:指定欄位以 SqlTransaction 方式取得SQL Server DataTable, 包含欄位結構描述及資料]
            /// </summary>
            /// <returns>
            /// <para>傳回Table中之tbl</para>
            /// </returns>
            public static DataTable GetDataTable(int CaseID, ref SqlTransaction sqlTran)
            {
                // Widest filter on the transaction's connection: every row whose CaseID matches,
                // whatever its FormID or FormPK.
                SqlConnection cnn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // The only condition is the first key column, so the rows returned can span many
                // forms of one case.
                sqlScript.SQL = "CaseID = @CaseID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@CaseID", CaseID);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref cnn, ref sqlTran);
                dt.TableName = TableName;
                // Rows from different forms under one case stay distinct under the three-column
                // key, so uniqueness holds as long as the table has no duplicate triples.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //Get Copy Table
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> lstSortColumn = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool bInPK = false;
                    foreach (DataColumn pkCol in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pkCol.ColumnName)
                        {
                            bInPK = true;
                            break;
                        }
                    }
                    if (!bInPK)
                        lstSortColumn.Add(col.ColumnName);
                }
                foreach (string colName in lstSortColumn)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // Returns dt, with the key columns marked as the table's primary key.
                return dt;
            }
            /// <summary>
            /// [DT:指定欄位以 DataBase.xml 中之預設設定取得SQL Server DataTable, 包含欄位結構描述及資料]
            /// </summary>
            /// <returns>
            /// <para>傳回Table中之tbl</para>
            /// </returns>
            public static DataTable GetDataTable(int CaseID)
            {
                // Same CaseID-only read as above, run without a caller transaction.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // A CaseID with no rows yields an empty table that still carries the schema and
                // key.
                sqlScript.SQL = "CaseID = @CaseID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@CaseID", CaseID);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);
                dt.TableName = TableName;
                // Setting the key also makes the three key columns reject nulls in later edits of
                // the returned table.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //Get Copy Table
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> lstSortColumn = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool bInPK = false;
                    foreach (DataColumn pkCol in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pkCol.ColumnName)
                        {
                            bInPK = true;
                            break;
                        }
                    }
                    if (!bInPK)
                        lstSortColumn.Add(col.ColumnName);
                }
                foreach (string colName in lstSortColumn)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }
            #endregion

            #region SQL Functions
            /// <summary>
            /// [DT:Insert to SQL Server With SqlTransaction]
            /// </summary>
            public static void Insert(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // The insert runs on the transaction's connection; the query call's result table
                // is what SetAutoIncrementFieldValue reads to fill the row's first key column.
                SqlConnection cnn = sqlTran.Connection;

                //Get SQL Pack
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam, ref cnn, ref sqlTran);

                //Check if set auto-increasement primary key value
                SetAutoIncrementFieldValue(ref dt, ref row);
            }
            /// <summary>
            /// [DT:Insert to SQL Server With DataBase.xml File]
            /// </summary>
            public static void Insert(ref DataRow row)
            {
                //Get SQL Pack
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam);

                //Check if set auto-increasement primary key value
                SetAutoIncrementFieldValue(ref dt, ref row);
            }
            /// <summary>
            /// [DT:Update to SQL Server With SqlTransaction]
            /// </summary>
            public static void Update(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // The update is run with ExecNonQuery, so nothing is read back and the row's
                // in-memory values stay as the caller left them.
                SqlConnection cnn = sqlTran.Connection;

                //Get Update SQLPack
                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);

                //Do Update
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref cnn, ref sqlTran);
            }
            /// <summary>
            /// [DT:Update to SQL Server With DataBase.xml File]
            /// </summary>
            public static void Update(ref DataRow row)
            {
                //Get Update SQLPack
                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);

                //Do Update
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }
            /// <summary>
            /// [DT:Delete to SQL Server With SqlTransaction]
            /// </summary>
            public static void Delete(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // Delete runs on the transaction's connection; the SQL comes from the row passed
                // in.
                SqlConnection cnn = sqlTran.Connection;

                //Get Delete SQLPack
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);

                //Do Delete
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref cnn, ref sqlTran);
            }
            /// <summary>
            /// [DT:Delete to SQL Server With DataBase.xml File]
            /// </summary>
            public static void Delete(ref DataRow row)
            {
                //Get Delete SQLPack
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);

                //Do Delete
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }
            #endregion
        }
        
        public partial class sfwConfirmableBak
        {
            #region property

            //資料表名稱
            public static string TableName { get { return "sfwConfirmableBak"; } }

            //創造一個帶有結構描述但無資料的資料表, 若須新增資料, 請使用 GetDataTable(...) 取得
            public static DataTable EmptyTable
            {
                // Static helpers for sfwConfirmableBak, which has read methods only, keyed on
                // CaseID, NewFormID and NewFormPK.
                get
                {
                    // TOP 0 returns sfwConfirmableBak's column structure with no rows.
                    SQLScript sqlScript = new SQLScript();
                    sqlScript.SQL = "SELECT TOP 0 * ";
                    sqlScript.SQL = string.Format("FROM {0}", TableName);

                    //Reader
                    DataTable dt = CtrlDB.ExecQuery(sqlScript);
                    dt.TableName = TableName;
                    // The key set here is the NewFormID and NewFormPK one from this class's own
                    // GetPrimaryKey, not the FormID and FormPK one.
                    dt.PrimaryKey = GetPrimaryKey(ref dt);

                    return dt;
                }
            }

            #endregion

            #region private method

            /// <summary>
            /// Same shape as the other GetPrimaryKey, but the second and third key columns are
            /// NewFormID and NewFormPK.
            /// </summary>
            private static DataColumn[] GetPrimaryKey(ref DataTable dt)
            {
                //pk column
                DataColumn[] key = new DataColumn[3];
                key[0] = dt.Columns["CaseID"];
                // If the result set has no NewFormID column the indexer returns null, so these
                // names must match the table's columns exactly.
                key[1] = dt.Columns["NewFormID"];
                key[2] = dt.Columns["NewFormPK"];

                return key;
            }

            /// <summary>
            /// Same rule as the other copy: it runs only when the result has rows and the first key
            /// column, CaseID here, is AutoIncrement.
            /// </summary>
            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                if (dtQuery.Rows.Count > 0)
                {
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        // The read-only flag is lifted only for the one assignment and then set
                        // again.
                        row.Table.PrimaryKey[0].ReadOnly = false;
                        row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];
                        row.Table.PrimaryKey[0].ReadOnly = true;
                    }
                }
            }

            #endregion

            #region Get DataRow 方法
            /// <summary>
            /// [DT:指定欄位以 SqlTransaction 方式取得SQL Server DataRow, 包含欄位結構描述及資料]
            /// </summary>
            /// <param name="sqlTran">SqlTransaction Object</param>
            /// <returns>
            /// <para>傳回Table中之tbl</para>
            /// </returns>
            public static DataTable GetDataRow(int CaseID, string NewFormID, string NewFormPK, ref SqlTransaction sqlTran)
            {
                // Transaction-bound lookup of one key triple, with NewFormID and NewFormPK in
                // place of FormID and FormPK.
                SqlConnection cnn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Parameter names here must match the @NewFormID and @NewFormPK placeholders
                // exactly, or the query has unbound parameters.
                sqlScript.SQL = "CaseID = @CaseID AND NewFormID = @NewFormID AND NewFormPK = @NewFormPK";

                DBParam dbParam = new DBParam();
                dbParam.Add("@CaseID", CaseID);
                dbParam.Add("@NewFormID", NewFormID);
                dbParam.Add("@NewFormPK", NewFormPK);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref cnn, ref sqlTran);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //Get Copy Table
                DataTable dtCopy = dt.Copy();
                // Copy_sfwConfirmableBak differs from the table name, so both tables can be placed
                // in the same DataSet.
                dtCopy.TableName = "Copy_" + TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> lstSortColumn = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool bInPK = false;
                    foreach (DataColumn pkCol in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pkCol.ColumnName)
                        {
                            bInPK = true;
                            break;
                        }
                    }
                    if (!bInPK)
                        lstSortColumn.Add(col.ColumnName);
                }
                foreach (string colName in lstSortColumn)
                {
                    // Key columns stay in place and every other column moves to the end as a new
                    // empty string column.
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // Returns the queried table with its key, in the server's column order.
                return dt;
            }
            /// <summary>
            /// [DT:指定欄位以 DataBase.xml 中之預設設定取得SQL Server DataRow, 包含欄位結構描述及資料]
            /// </summary>
            /// <returns>
            /// <para>傳回Table中之tbl</para>
            /// </returns>
            public static DataTable GetDataRow(int CaseID, string NewFormID, string NewFormPK)
            {
                // Same three-key lookup as above, without a caller transaction.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "CaseID = @CaseID AND NewFormID = @NewFormID AND NewFormPK = @NewFormPK";

                DBParam dbParam = new DBParam();
                dbParam.Add("@CaseID", CaseID);
                dbParam.Add("@NewFormID", NewFormID);
                dbParam.Add("@NewFormPK", NewFormPK);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);
                dt.TableName = TableName;
                // A result with two rows sharing the same CaseID, NewFormID and NewFormPK would
                // make this key assignment throw.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //Get Copy Table
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> lstSortColumn = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool bInPK = false;
                    foreach (DataColumn pkCol in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pkCol.ColumnName)
                        {
                            bInPK = true;
                            break;
                        }
                    }
                    if (!bInPK)
                        lstSortColumn.Add(col.ColumnName);
                }
                foreach (string colName in lstSortColumn)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }
            /// <summary>
            /// [DT:指定欄位以 SqlTransaction 方式取得SQL Server DataTable, 包含欄位結構描述及資料]
            /// </summary>
            /// <returns>
            /// <para>傳回Table中之tbl</para>
            /// </returns>
            public static DataTable GetDataTable(int CaseID, string NewFormID, ref SqlTransaction sqlTran)
            {
                // Two-column filter run on the transaction's connection, matching CaseID and
                // NewFormID.
                SqlConnection cnn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // NewFormPK is left open, so one row comes back for each NewFormPK stored under
                // the pair.
                sqlScript.SQL = "CaseID = @CaseID AND NewFormID = @NewFormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@CaseID", CaseID);
                dbParam.Add("@NewFormID", NewFormID);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref cnn, ref sqlTran);
                dt.TableName = TableName;
                // Rows sharing CaseID and NewFormID stay unique under the three-column key through
                // their NewFormPK.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //Get Copy Table
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> lstSortColumn = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool bInPK = false;
                    foreach (DataColumn pkCol in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pkCol.ColumnName)
                        {
                            bInPK = true;
                            break;
                        }
                    }
                    if (!bInPK)
                        lstSortColumn.Add(col.ColumnName);
                }
                foreach (string colName in lstSortColumn)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }
            /// <summary>
            /// [DT:指定欄位以 DataBase.xml 中之預設設定取得SQL Server DataTable, 包含欄位結構描述及資料]
            /// </summary>
            /// <returns>
            /// <para>傳回Table中之tbl</para>
            /// </returns>
            public static DataTable GetDataTable(int CaseID, string NewFormID)
            {
                // Same two-column read as above, run on CtrlDB's default connection path.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "CaseID = @CaseID AND NewFormID = @NewFormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@CaseID", CaseID);
                dbParam.Add("@NewFormID", NewFormID);

                //Get Query Table
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);
                dt.TableName = TableName;
                // An unmatched pair still returns the schema with the key set and no rows.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //Get Copy Table
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> lstSortColumn = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool bInPK = false;
                    foreach (DataColumn pkCol in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pkCol.ColumnName)
                        {
                            bInPK = true;
                            break;
                        }
                    }
                    if (!bInPK)
                        lstSortColumn.Add(col.ColumnName);
                }
                foreach (string colName in lstSortColumn)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // As in every read method in this file, the result is dt itself.
                return dt;
            }
            #endregion
        }
    }
}

/*
 * Static ADO.NET helpers for two tables, sfwLevelPassUsers and sfwLevelPassUsersDync, each held in
 * a nested partial class of SysTable. Each read builds a SELECT * with SQLScript, binds its filter
 * values through DBParam, runs it with CtrlDB.ExecQuery, then names the resulting DataTable and
 * sets its in-memory primary key from GetPrimaryKey. Most operations come in pairs: one overload
 * runs on the connection of a caller's open SqlTransaction, the other calls CtrlDB without one.
 * Insert, Update and Delete take a DataRow and get their SQL and parameters from CtrlSQLPack.
 * Insert then copies a value returned by the database back into the row. No field holds state
 * between calls, so the only state the methods share is the database itself.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TM.Controller;

namespace SELMEREN.SignFlow.DataAccessLayer.TableModel
{
    public partial class SysTable
    {
        public partial class sfwLevelPassUsers
        {
            #region 取資料列
            /// <summary>
            /// 取資料列
            /// </summary>
            /// <param name="FormID"></param>
            /// <param name="sqlTran"></param>
            /// <returns></returns>
            public static DataTable GetDataTable(string FormID, ref SqlTransaction sqlTran)
            {
                // The connection is taken from the transaction so the query runs inside it.
                // SqlTransaction.Connection is null once the transaction is committed or rolled
                // back, so call this overload only while the transaction is still open.
                SqlConnection sqlConn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = $"FROM {SysTable.sfwLevelPassUsers.TableName}";
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID";
                // FormID is bound as a parameter rather than spliced into the text, so any string
                // value is passed as data. Only the table name is interpolated, because SQL
                // parameters cannot stand in for identifiers.
                DBParam p = new DBParam();
                p.Add("@FormID", FormID);

                // The query returns every column of every row whose FormID matches. An unknown
                // FormID gives an empty table that still has the full column schema.
                DataTable dt = CtrlDB.ExecQuery(sql, p, ref sqlConn, ref sqlTran);

                // The table is renamed to the database table name, so later code that locates
                // tables by name finds it under the same name however it was loaded.
                dt.TableName = SysTable.sfwLevelPassUsers.TableName;
                // Assigning PrimaryKey makes the DataTable enforce uniqueness and non-null values
                // on the key columns. If the fetched rows repeat a key combination, this
                // assignment throws, so the result must already be unique on the columns that
                // GetPrimaryKey returns.
                dt.PrimaryKey = SysTable.sfwLevelPassUsers.GetPrimaryKey(ref dt);

                #region 強制設定欄位順序
                DataTable dtCopy = dt.Copy();

                dtCopy.TableName = "Copy_" + SysTable.sfwLevelPassUsers.TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool isPrimaryKey = false;
                    foreach (DataColumn pk in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (isPrimaryKey == false)
                    {
                        nonKeyColumns.Add(col.ColumnName);
                    }
                }
                foreach (string colName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                // ds takes a copy of dt. A DataTable can belong to only one DataSet, so the
                // returned table stays free for a caller to add to its own DataSet.
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);
                #endregion

                // The caller receives dt itself, carrying the name and key set above.
                return dt;
            }
            /// <summary>
            /// Same query and post-processing as the overload above, except that CtrlDB runs it
            /// without a caller-supplied connection or transaction. Use this overload when the read
            /// does not have to see uncommitted changes made in a transaction.
            /// </summary>
            public static DataTable GetDataTable(string FormID)
            {
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = $"FROM {SysTable.sfwLevelPassUsers.TableName}";
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID";
                DBParam p = new DBParam();
                p.Add("@FormID", FormID);

                // With no connection or transaction passed, CtrlDB decides how the connection is
                // obtained. Because of that, this read is not part of any transaction the caller
                // may have open.
                DataTable dt = CtrlDB.ExecQuery(sql, p);

                dt.TableName = SysTable.sfwLevelPassUsers.TableName;
                dt.PrimaryKey = SysTable.sfwLevelPassUsers.GetPrimaryKey(ref dt);

                #region 強制設定欄位順序
                DataTable dtCopy = dt.Copy();

                dtCopy.TableName = "Copy_" + SysTable.sfwLevelPassUsers.TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool isPrimaryKey = false;
                    foreach (DataColumn pk in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (isPrimaryKey == false)
                    {
                        nonKeyColumns.Add(col.ColumnName);
                    }
                }
                foreach (string colName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);
                #endregion

                // The caller receives dt with its TableName and PrimaryKey set, ready for row
                // lookups such as Rows.Find on the key values.
                return dt;
            }
            #endregion
            #region 新增 (有傳入 Transation)
            /// <summary>
            /// 新增 (有傳入 Transation)
            /// </summary>
            /// <param name="row">資料列</param>
            /// <param name="sqlTran">交易物件</param>
            public static void Insert(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // The row is inserted on the transaction's own connection, so it is committed or
                // rolled back together with the caller's other work in that transaction.
                SqlConnection sqlConn = sqlTran.Connection;

                // CtrlSQLPack builds the INSERT text and its parameter list from the row, so the
                // columns that are written follow the row's table schema.
                SQLPack sqlInsert = CtrlSQLPack.GetInsertSQLPack(row);
                // The insert is run through ExecQuery rather than ExecNonQuery, so that any rows
                // the statement returns are available in dtQuery for the next step.
                DataTable dtQuery = CtrlDB.ExecQuery(sqlInsert.SQL, sqlInsert.DBParam, ref sqlConn, ref sqlTran);
                // This step copies a value returned by the insert into the row's first key column,
                // but only when that column is auto-increment. If the statement returns no rows,
                // the row is left unchanged.
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }
            #endregion
            #region 新增 (無傳入 Transation)
            /// <summary>
            /// 新增 (無傳入 Transation)
            /// </summary>
            /// <param name="row">資料列</param>
            public static void Insert(ref DataRow row)
            {
                // Same flow as the transactional Insert: the SQL is built from the row, run as a
                // query, and any returned value is copied into the row. Here CtrlDB runs it
                // outside any caller transaction.
                SQLPack sqlInsert = CtrlSQLPack.GetInsertSQLPack(row);
                // Because no transaction is passed, the insert cannot be rolled back together with
                // other writes made by the caller.
                DataTable dtQuery = CtrlDB.ExecQuery(sqlInsert.SQL, sqlInsert.DBParam);
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }
            #endregion
            #region 異動 (有傳入 Transation)
            /// <summary>
            /// 異動 (有傳入 Transation)
            /// </summary>
            /// <param name="row">資料列</param>
            /// <param name="sqlTran">交易物件</param>
            public static void Update(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // The update runs on the transaction's connection, so it commits or rolls back
                // with the caller's other statements in that transaction.
                SqlConnection sqlConn = sqlTran.Connection;

                // CtrlSQLPack derives the UPDATE from the row, presumably using the table's
                // primary key to pick the target record. For that reason, dt.PrimaryKey must be
                // set on the row's table, as the readers in this file do.
                SQLPack sqlUpdate = CtrlSQLPack.GetUpdateSQLPack(row);
                // ExecNonQuery is used because nothing is read back. The row itself is not changed
                // after the update, and its RowState is left as it was.
                CtrlDB.ExecNonQuery(sqlUpdate.SQL, sqlUpdate.DBParam, ref sqlConn, ref sqlTran);
            }
            #endregion
            #region 異動 (無傳入 Transation)
            /// <summary>
            /// 異動 (無傳入 Transation)
            /// </summary>
            /// <param name="row">資料列</param>
            public static void Update(ref DataRow row)
            {
                // Non-transactional form of Update, with the same SQL construction from the row.
                SQLPack sqlUpdate = CtrlSQLPack.GetUpdateSQLPack(row);
                // Without a transaction, this update is applied on its own and cannot be undone
                // together with other writes.
                CtrlDB.ExecNonQuery(sqlUpdate.SQL, sqlUpdate.DBParam);
            }
            #endregion
            #region 刪除 (有傳入 Transation)
            /// <summary>
            /// 刪除 (有傳入 Transation)
            /// </summary>
            /// <param name="row">資料列</param>
            /// <param name="sqlTran">交易物件</param>
            public static void Delete(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;

                // The DELETE statement is generated from the row by CtrlSQLPack. The row object is
                // not removed from its DataTable here.
                SQLPack sqlDelete = CtrlSQLPack.GetDeleteSQLPack(row);
                // This runs on the transaction's connection, so the delete takes effect only if
                // the caller commits.
                CtrlDB.ExecNonQuery(sqlDelete.SQL, sqlDelete.DBParam, ref sqlConn, ref sqlTran);
            }
            #endregion
            #region 刪除 (無傳入 Transation)
            /// <summary>
            /// 刪除 (無傳入 Transation)
            /// </summary>
            /// <param name="row">資料列</param>
            public static void Delete(ref DataRow row)
            {
                // Non-transactional Delete. The statement is built from the row in the same way as
                // in the transactional overload.
                SQLPack sqlDelete = CtrlSQLPack.GetDeleteSQLPack(row);
                // Nothing reports how many records were affected, so deleting a record that is
                // already gone passes without an error.
                CtrlDB.ExecNonQuery(sqlDelete.SQL, sqlDelete.DBParam);
            }
            #endregion
        }
        public partial class sfwLevelPassUsersDync
        {
            #region 資料表欄位
            /// <summary>
            /// The name is interpolated into every query in this class and assigned as the
            /// TableName of every DataTable the class returns.
            /// </summary>
            public static string TableName => "sfwLevelPassUsersDync";
            /// <summary>
            /// Every read of this property runs a fresh query, so cache the result if it is needed
            /// more than once. SELECT TOP 0 returns no rows but brings the full column schema,
            /// which gives a blank table for building new rows.
            /// </summary>
            public static DataTable EmptyTable
            {
                get
                {
                    SQLScript sql = new SQLScript();
                    sql.SQL = "SELECT TOP 0 * ";
                    sql.SQL = $"FROM {SysTable.sfwLevelPassUsersDync.TableName}";

                    // The query runs without a transaction, so while a transaction holds locks on
                    // the table this call may have to wait for them.
                    DataTable dt = CtrlDB.ExecQuery(sql);

                    dt.TableName = SysTable.sfwLevelPassUsersDync.TableName;
                    // The key is set here as well, so rows added to the empty table are checked
                    // for duplicate keys before they reach Insert.
                    dt.PrimaryKey = SysTable.sfwLevelPassUsersDync.GetPrimaryKey(ref dt);

                    return dt;
                }
            }
            #endregion
            #region 自動取得主鍵集合欄位
            /// <summary>
            /// The key is built from five columns looked up by name: FormID, LevelID, FormPK,
            /// payCode and ReplaceFlag. dt must come from a query that includes all five, which
            /// SELECT * does. The same array order is relied on by SetAutoIncrementFieldValue,
            /// which uses PrimaryKey[0].
            /// </summary>
            private static DataColumn[] GetPrimaryKey(ref DataTable dt)
            {
                // DataColumnCollection's string indexer returns null for a missing column name, so
                // a schema without one of these columns leaves a null slot in the array.
                DataColumn[] keys = new DataColumn[] {
                dt.Columns["FormID"],
                dt.Columns["LevelID"],
                dt.Columns["FormPK"],
                dt.Columns["payCode"],
                dt.Columns["ReplaceFlag"],
            };
                return keys;
            }
            #endregion
            #region 取自動編號欄位值
            /// <summary>
            /// 取自動編號欄位值
            /// </summary>
            /// <param name="dtQuery">資料列</param>
            /// <param name="row">轉換後資料列</param>
            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                // If the insert returned no rows, there is no generated value to copy, and the row
                // is left as it was.
                if (dtQuery.Rows.Count > 0)
                {
                    // PrimaryKey[0] is the first key column. For this class that is FormID, so the
                    // copy happens only if that column is flagged AutoIncrement. The row's table
                    // must have a primary key, or indexing [0] throws.
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        // Writing to a ReadOnly column throws ReadOnlyException, so the flag is
                        // lifted just for this single write.
                        row.Table.PrimaryKey[0].ReadOnly = false;
                        // Only the first column of the first returned row is used, and any other
                        // returned values are ignored. For example, if the insert returns one row
                        // holding 57, the row's first key column becomes 57. The value must
                        // convert to that column's type, or the assignment throws.
                        row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];
                        // The column is left ReadOnly after the write, whatever its ReadOnly value
                        // was before the call.
                        row.Table.PrimaryKey[0].ReadOnly = true;
                    }
                }
            }
            #endregion
            #region 取資料列
            /// <summary>
            /// 取資料列
            /// </summary>
            /// <returns></returns>
            public static DataTable GetDataRow(string FormID, string LevelID, string FormPK, string payCode, string ReplaceFlag, ref SqlTransaction sqlTran)
            {
                // This overload runs inside the caller's open transaction, so it can see rows
                // inserted earlier in that same transaction.
                SqlConnection sqlConn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = $"FROM {SysTable.sfwLevelPassUsersDync.TableName}";
                sql.SQL = "WHERE ";
                // The filter pins all five key columns. Every returned row therefore has the same
                // key, so two matching rows would make the PrimaryKey assignment throw. Normally
                // the result is zero rows or one.
                sql.SQL = "FormID = @FormID AND LevelID = @LevelID AND FormPK = @FormPK AND payCode = @payCode AND ReplaceFlag = @ReplaceFlag";
                DBParam p = new DBParam();
                p.Add("@FormID", FormID);
                p.Add("@LevelID", LevelID);
                p.Add("@FormPK", FormPK);
                p.Add("@payCode", payCode);
                p.Add("@ReplaceFlag", ReplaceFlag);
                // Despite the method name, the result is a DataTable and not a single DataRow.
                // Callers should check Rows.Count, which is 0 when no record matches.
                DataTable dt = CtrlDB.ExecQuery(sql, p, ref sqlConn, ref sqlTran);

                dt.TableName = SysTable.sfwLevelPassUsersDync.TableName;
                // Setting the key on a result of at most one row always succeeds, and it lets a
                // caller use Rows.Find with the five key values.
                dt.PrimaryKey = SysTable.sfwLevelPassUsersDync.GetPrimaryKey(ref dt);

                #region 強制設定欄位順序
                DataTable dtCopy = dt.Copy();

                dtCopy.TableName = "Copy_" + SysTable.sfwLevelPassUsersDync.TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool isPrimaryKey = false;
                    foreach (DataColumn pk in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (isPrimaryKey == false)
                    {
                        nonKeyColumns.Add(col.ColumnName);
                    }
                }
                foreach (string colName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);
                #endregion

                // The returned table has zero or one rows and carries the full schema in either
                // case, so a caller can add a new row to it when nothing was found.
                return dt;
            }
            /// <summary>
            /// Same five-value lookup as the overload above, run by CtrlDB without a caller
            /// transaction.
            /// </summary>
            public static DataTable GetDataRow(string FormID, string LevelID, string FormPK, string payCode, string ReplaceFlag)
            {
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = $"FROM {SysTable.sfwLevelPassUsersDync.TableName}";
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID AND LevelID = @LevelID AND FormPK = @FormPK AND payCode = @payCode AND ReplaceFlag = @ReplaceFlag";
                DBParam p = new DBParam();
                p.Add("@FormID", FormID);
                p.Add("@LevelID", LevelID);
                p.Add("@FormPK", FormPK);
                p.Add("@payCode", payCode);
                p.Add("@ReplaceFlag", ReplaceFlag);
                // Because this query runs outside any transaction, it does not see uncommitted
                // inserts made on another connection's transaction, and it may wait on that
                // transaction's locks.
                DataTable dt = CtrlDB.ExecQuery(sql, p);

                dt.TableName = SysTable.sfwLevelPassUsersDync.TableName;
                dt.PrimaryKey = SysTable.sfwLevelPassUsersDync.GetPrimaryKey(ref dt);

                #region 強制設定欄位順序
                DataTable dtCopy = dt.Copy();

                dtCopy.TableName = "Copy_" + SysTable.sfwLevelPassUsersDync.TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool isPrimaryKey = false;
                    foreach (DataColumn pk in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (isPrimaryKey == false)
                    {
                        nonKeyColumns.Add(col.ColumnName);
                    }
                }
                foreach (string colName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);
                #endregion

                return dt;
            }
            /// <summary>
            /// This overload filters on four of the five key columns and leaves ReplaceFlag free.
            /// It can therefore return several rows that differ only in ReplaceFlag.
            /// </summary>
            public static DataTable GetDataTable(string FormID, string LevelID, string FormPK, string payCode, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = $"FROM {SysTable.sfwLevelPassUsersDync.TableName}";
                sql.SQL = "WHERE ";
                // For example, FormID, LevelID, FormPK and payCode may match two records whose
                // ReplaceFlag values differ. Both rows are returned, and their keys stay distinct
                // because ReplaceFlag is part of the in-memory key.
                sql.SQL = "FormID = @FormID AND LevelID = @LevelID AND FormPK = @FormPK AND payCode = @payCode";
                DBParam p = new DBParam();
                p.Add("@FormID", FormID);
                p.Add("@LevelID", LevelID);
                p.Add("@FormPK", FormPK);
                p.Add("@payCode", payCode);

                DataTable dt = CtrlDB.ExecQuery(sql, p, ref sqlConn, ref sqlTran);

                dt.TableName = SysTable.sfwLevelPassUsersDync.TableName;
                // The key still uses all five columns, so rows that share the four filter values
                // remain distinguishable.
                dt.PrimaryKey = SysTable.sfwLevelPassUsersDync.GetPrimaryKey(ref dt);

                #region 強制設定欄位順序
                DataTable dtCopy = dt.Copy();

                dtCopy.TableName = "Copy_" + SysTable.sfwLevelPassUsersDync.TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool isPrimaryKey = false;
                    foreach (DataColumn pk in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (isPrimaryKey == false)
                    {
                        nonKeyColumns.Add(col.ColumnName);
                    }
                }
                foreach (string colName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);
                #endregion

                return dt;
            }
            /// <summary>
            /// Non-transactional form of the four-column lookup, with the same result shape and
            /// key.
            /// </summary>
            public static DataTable GetDataTable(string FormID, string LevelID, string FormPK, string payCode)
            {
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = $"FROM {SysTable.sfwLevelPassUsersDync.TableName}";
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID AND LevelID = @LevelID AND FormPK = @FormPK AND payCode = @payCode";
                DBParam p = new DBParam();
                p.Add("@FormID", FormID);
                p.Add("@LevelID", LevelID);
                p.Add("@FormPK", FormPK);
                p.Add("@payCode", payCode);

                // An empty result here means that no record matches all four values, whatever
                // ReplaceFlag the records would have.
                DataTable dt = CtrlDB.ExecQuery(sql, p);

                dt.TableName = SysTable.sfwLevelPassUsersDync.TableName;
                dt.PrimaryKey = SysTable.sfwLevelPassUsersDync.GetPrimaryKey(ref dt);

                #region 強制設定欄位順序
                DataTable dtCopy = dt.Copy();

                dtCopy.TableName = "Copy_" + SysTable.sfwLevelPassUsersDync.TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool isPrimaryKey = false;
                    foreach (DataColumn pk in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (isPrimaryKey == false)
                    {
                        nonKeyColumns.Add(col.ColumnName);
                    }
                }
                foreach (string colName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);
                #endregion

                return dt;
            }
            /// <summary>
            /// This overload filters on FormID, LevelID and FormPK. It returns every payCode and
            /// ReplaceFlag combination stored for that record, and runs on the transaction's
            /// connection.
            /// </summary>
            public static DataTable GetDataTable(string FormID, string LevelID, string FormPK, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = $"FROM {SysTable.sfwLevelPassUsersDync.TableName}";
                sql.SQL = "WHERE ";
                // Each additional bound value narrows the result. This three-column filter matches
                // a superset of what the four- and five-column overloads return for the same
                // values.
                sql.SQL = "FormID = @FormID AND LevelID = @LevelID AND FormPK = @FormPK";
                DBParam p = new DBParam();
                p.Add("@FormID", FormID);
                p.Add("@LevelID", LevelID);
                p.Add("@FormPK", FormPK);

                DataTable dt = CtrlDB.ExecQuery(sql, p, ref sqlConn, ref sqlTran);

                dt.TableName = SysTable.sfwLevelPassUsersDync.TableName;
                dt.PrimaryKey = SysTable.sfwLevelPassUsersDync.GetPrimaryKey(ref dt);

                #region 強制設定欄位順序
                DataTable dtCopy = dt.Copy();

                dtCopy.TableName = "Copy_" + SysTable.sfwLevelPassUsersDync.TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool isPrimaryKey = false;
                    foreach (DataColumn pk in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (isPrimaryKey == false)
                    {
                        nonKeyColumns.Add(col.ColumnName);
                    }
                }
                foreach (string colName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);
                #endregion

                return dt;
            }
            /// <summary>
            /// Same three-column lookup as above, run by CtrlDB without a caller transaction.
            /// </summary>
            public static DataTable GetDataTable(string FormID, string LevelID, string FormPK)
            {
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = $"FROM {SysTable.sfwLevelPassUsersDync.TableName}";
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID AND LevelID = @LevelID AND FormPK = @FormPK";
                DBParam p = new DBParam();
                p.Add("@FormID", FormID);
                p.Add("@LevelID", LevelID);
                p.Add("@FormPK", FormPK);

                // Every returned row shares FormID, LevelID and FormPK, so the rows differ only in
                // payCode, ReplaceFlag or the non-key columns.
                DataTable dt = CtrlDB.ExecQuery(sql, p);

                dt.TableName = SysTable.sfwLevelPassUsersDync.TableName;
                dt.PrimaryKey = SysTable.sfwLevelPassUsersDync.GetPrimaryKey(ref dt);

                #region 強制設定欄位順序
                DataTable dtCopy = dt.Copy();

                dtCopy.TableName = "Copy_" + SysTable.sfwLevelPassUsersDync.TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool isPrimaryKey = false;
                    foreach (DataColumn pk in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (isPrimaryKey == false)
                    {
                        nonKeyColumns.Add(col.ColumnName);
                    }
                }
                foreach (string colName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);
                #endregion

                return dt;
            }
            /// <summary>
            /// This overload is the broadest filter in the class: FormID and LevelID only. It
            /// returns every FormPK, payCode and ReplaceFlag combination under them, inside the
            /// caller's transaction.
            /// </summary>
            public static DataTable GetDataTable(string FormID, string LevelID, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = $"FROM {SysTable.sfwLevelPassUsersDync.TableName}";
                sql.SQL = "WHERE ";
                // Only two key columns are constrained here, so the result can be large. Rows are
                // told apart by the full five-column key set below.
                sql.SQL = "FormID = @FormID AND LevelID = @LevelID";
                DBParam p = new DBParam();
                p.Add("@FormID", FormID);
                p.Add("@LevelID", LevelID);

                DataTable dt = CtrlDB.ExecQuery(sql, p, ref sqlConn, ref sqlTran);

                dt.TableName = SysTable.sfwLevelPassUsersDync.TableName;
                dt.PrimaryKey = SysTable.sfwLevelPassUsersDync.GetPrimaryKey(ref dt);

                #region 強制設定欄位順序
                DataTable dtCopy = dt.Copy();

                dtCopy.TableName = "Copy_" + SysTable.sfwLevelPassUsersDync.TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool isPrimaryKey = false;
                    foreach (DataColumn pk in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (isPrimaryKey == false)
                    {
                        nonKeyColumns.Add(col.ColumnName);
                    }
                }
                foreach (string colName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);
                #endregion

                return dt;
            }
            /// <summary>
            /// Two-column lookup run by CtrlDB with no caller transaction. In every other respect
            /// it matches the transactional overload.
            /// </summary>
            public static DataTable GetDataTable(string FormID, string LevelID)
            {
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = $"FROM {SysTable.sfwLevelPassUsersDync.TableName}";
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID AND LevelID = @LevelID";
                DBParam p = new DBParam();
                p.Add("@FormID", FormID);
                p.Add("@LevelID", LevelID);

                // An unknown FormID or LevelID gives an empty table that still has the column
                // schema, so a caller can add new rows to it.
                DataTable dt = CtrlDB.ExecQuery(sql, p);

                dt.TableName = SysTable.sfwLevelPassUsersDync.TableName;
                dt.PrimaryKey = SysTable.sfwLevelPassUsersDync.GetPrimaryKey(ref dt);

                #region 強制設定欄位順序
                DataTable dtCopy = dt.Copy();

                dtCopy.TableName = "Copy_" + SysTable.sfwLevelPassUsersDync.TableName;
                DataColumnCollection cols = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn col in cols)
                {
                    bool isPrimaryKey = false;
                    foreach (DataColumn pk in dt.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (isPrimaryKey == false)
                    {
                        nonKeyColumns.Add(col.ColumnName);
                    }
                }
                foreach (string colName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(colName);
                    dtCopy.Columns.Add(colName);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);
                #endregion

                // The returned table is named sfwLevelPassUsersDync and keyed on all five columns,
                // the same as the results of every other reader in this class.
                return dt;
            }
            #endregion
        }
    }
}

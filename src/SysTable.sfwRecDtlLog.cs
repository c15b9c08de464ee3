/*
 * Reads and writes rows of the table named by TableName as ADO.NET DataTables and DataRows, with
 * SQL text going through SQLScript or SQLPack and execution through CtrlDB. Every read and write
 * comes in two forms: one takes an open SqlTransaction and runs on its connection, and the other
 * calls CtrlDB without a connection. The readers filter by FormID, then optionally FormPK, LevelID
 * and SNo, and mark the key columns on the result before returning it. Insert, Update and Delete
 * each take one DataRow, have CtrlSQLPack build the matching statement, and run it; Insert also
 * hands the query result back for the row's auto-increment value.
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
        public partial class sfwRecDtlLog
        {
            #region 取得TableMode
            /// <summary>
            /// Narrowest reader: matches all four of FormID, FormPK, LevelID and SNo, with SNo sent
            /// as a 16-bit integer, and returns the matching rows as a DataTable, not a DataRow.
            /// </summary>
            public static DataTable GetDataRow(string FormID, string FormPK, string LevelID, Int16 SNo, 
                ref SqlTransaction sqlTran)
            {
                // The connection is read from the transaction, so a null sqlTran throws here
                // before any SQL runs; conn and sqlTran are then passed by ref to CtrlDB.
                SqlConnection conn = sqlTran.Connection;
                SQLScript sqlScript = new SQLScript();
                // The SELECT, FROM, WHERE and filter pieces are each assigned to sqlScript.SQL in
                // turn; only the table name is formatted into the text, and every filter value
                // goes in as a parameter.
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "FormID = @FormID AND FormPK = @FormPK AND LevelID = @LevelID AND SNo = @SNo";
                // Each parameter name must match its @ placeholder in the filter text, and the
                // values are added exactly as passed, with no trimming or null check here.
                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);
                dbParam.Add("@LevelID", LevelID);
                dbParam.Add("@SNo", SNo);
                // Uses the caller's connection and transaction instead of letting CtrlDB supply
                // its own.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref conn, ref sqlTran);//查詢
                dt.TableName = TableName;//設定 TableName
                // Setting PrimaryKey adds a unique constraint on dt, so duplicate key values in
                // the result make this assignment throw; it also lets callers use Rows.Find and
                // gives the loop below the key columns to compare against.
                dt.PrimaryKey = GetPrimaryKey(ref dt);//塞入主key
                //copy 一份處理IsModify更新狀態
                DataTable copy_dt = dt.Copy();
                // The new name is required: the DataSet below already holds a copy of dt named
                // TableName, and a second table with the same name would raise
                // DuplicateNameException.
                copy_dt.TableName = "Copy_" + TableName;//設定 TableName
                DataColumnCollection dtcc = copy_dt.Columns;//取得copy _dt欄位
                List<string> generalColumns = new List<string>();
                //取得非PK的欄位
                foreach (DataColumn dc in dtcc)
                {
                    Boolean isPrimaryKey = false;
                    // Columns are matched by name against dt's key; the names agree because
                    // copy_dt is a copy of dt. If GetPrimaryKey returns no columns, every column
                    // counts as general and the reorder below leaves the order unchanged.
                    foreach (DataColumn pkdc in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == pkdc.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    // generalColumns keeps the non-key columns in their original order, which is
                    // the order they are re-added in.
                    if (!isPrimaryKey)
                        generalColumns.Add(dc.ColumnName);
                }
                //重新訂欄位的順序(先將一般的欄位移除再添加進去，Pk則是所有的一般欄位訂完之後Table最後的欄位)
                foreach (string generalColumn in generalColumns)
                {
                    // Trace with columns A, K, B where K is the key: moving A gives K, B, A, then
                    // moving B gives K, A, B. Key columns therefore end up first and general
                    // columns after them in their original relative order.
                    copy_dt.Columns.Remove(generalColumn);
                    // Columns.Add(string) creates a new string-typed column, so the rows already
                    // in copy_dt hold DBNull in each re-added column.
                    copy_dt.Columns.Add(generalColumn);
                }
                //全部資料套用
                DataSet ds = new DataSet();
                // Only a copy of dt goes into ds, so the returned table belongs to no DataSet and
                // a caller can add it to one of its own.
                ds.Tables.Add(dt.Copy());
                // copy_dt is added second under its Copy_ name, next to the copy of dt.
                ds.Tables.Add(copy_dt);
                // 展示資料
                return dt;
            }
            /// <summary>
            /// Same four-column filter as the transaction overload, but CtrlDB runs the query with
            /// no connection or transaction from the caller.
            /// </summary>
            public static DataTable GetDataRow(string FormID, string FormPK, string LevelID, Int16 SNo)
            {
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "FormID = @FormID AND FormPK = @FormPK AND LevelID = @LevelID AND SNo = @SNo";
                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);
                dbParam.Add("@LevelID", LevelID);
                dbParam.Add("@SNo", SNo);
                // Only the script and parameters are passed, so this read is not part of any
                // transaction the caller holds.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);//查詢
                dt.TableName = TableName;//設定 TableName
                dt.PrimaryKey = GetPrimaryKey(ref dt);//塞入主key
                //copy 一份處理IsModify更新狀態
                DataTable copy_dt = dt.Copy();
                // Renamed for the same reason as in the transaction overload, since both tables go
                // into one DataSet.
                copy_dt.TableName = "Copy_" + TableName;//設定 TableName
                DataColumnCollection dtcc = copy_dt.Columns;//取得copy _dt欄位
                List<string> generalColumns = new List<string>();
                //取得非PK的欄位
                foreach (DataColumn dc in dtcc)
                {
                    Boolean isPrimaryKey = false;
                    foreach (DataColumn pkdc in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == pkdc.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (!isPrimaryKey)
                        generalColumns.Add(dc.ColumnName);
                }
                //重新訂欄位的順序(先將一般的欄位移除再添加進去，Pk則是所有的一般欄位訂完之後Table最後的欄位)
                foreach (string generalColumn in generalColumns)
                {
                    // Same reorder as in the transaction overload: key columns end up first,
                    // general columns after them.
                    copy_dt.Columns.Remove(generalColumn);
                    copy_dt.Columns.Add(generalColumn);
                }
                //全部資料套用
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(copy_dt);
                // 展示資料
                return dt;
            }

            /// <summary>
            /// Drops the SNo condition, so the result can hold several rows for one FormID, FormPK
            /// and LevelID, one per SNo value.
            /// </summary>
            public static DataTable GetDataTable(string FormID, string FormPK, string LevelID,
                ref SqlTransaction sqlTran)
            {
                // A null sqlTran fails on this line.
                SqlConnection conn = sqlTran.Connection;
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Three conditions; the parameters added below must match these three
                // placeholders.
                sqlScript.SQL = "FormID = @FormID AND FormPK = @FormPK AND LevelID = @LevelID";
                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);
                dbParam.Add("@LevelID", LevelID);
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref conn, ref sqlTran);//查詢
                dt.TableName = TableName;//設定 TableName
                // The key is set after the query, so an empty result still gets its key columns
                // marked.
                dt.PrimaryKey = GetPrimaryKey(ref dt);//塞入主key
                //copy 一份處理IsModify更新狀態
                DataTable copy_dt = dt.Copy();
                copy_dt.TableName = "Copy_" + TableName;//設定 TableName
                DataColumnCollection dtcc = copy_dt.Columns;//取得copy _dt欄位
                List<string> generalColumns = new List<string>();
                //取得非PK的欄位
                foreach (DataColumn dc in dtcc)
                {
                    Boolean isPrimaryKey = false;
                    foreach (DataColumn pkdc in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == pkdc.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (!isPrimaryKey)
                        generalColumns.Add(dc.ColumnName);
                }
                //重新訂欄位的順序(先將一般的欄位移除再添加進去，Pk則是所有的一般欄位訂完之後Table最後的欄位)
                foreach (string generalColumn in generalColumns)
                {
                    copy_dt.Columns.Remove(generalColumn);
                    copy_dt.Columns.Add(generalColumn);
                }
                //全部資料套用
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(copy_dt);
                // 展示資料
                return dt;
            }
            /// <summary>
            /// Three-condition read without a caller transaction.
            /// </summary>
            public static DataTable GetDataTable(string FormID, string FormPK, string LevelID)
            {
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "FormID = @FormID AND FormPK = @FormPK AND LevelID = @LevelID";
                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);
                dbParam.Add("@LevelID", LevelID);
                // Runs through CtrlDB's own connection handling.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);//查詢
                dt.TableName = TableName;//設定 TableName
                dt.PrimaryKey = GetPrimaryKey(ref dt);//塞入主key
                //copy 一份處理IsModify更新狀態
                DataTable copy_dt = dt.Copy();
                copy_dt.TableName = "Copy_" + TableName;//設定 TableName
                DataColumnCollection dtcc = copy_dt.Columns;//取得copy _dt欄位
                List<string> generalColumns = new List<string>();
                //取得非PK的欄位
                foreach (DataColumn dc in dtcc)
                {
                    Boolean isPrimaryKey = false;
                    foreach (DataColumn pkdc in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == pkdc.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (!isPrimaryKey)
                        generalColumns.Add(dc.ColumnName);
                }
                //重新訂欄位的順序(先將一般的欄位移除再添加進去，Pk則是所有的一般欄位訂完之後Table最後的欄位)
                foreach (string generalColumn in generalColumns)
                {
                    copy_dt.Columns.Remove(generalColumn);
                    copy_dt.Columns.Add(generalColumn);
                }
                //全部資料套用
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(copy_dt);
                // 展示資料
                return dt;
            }

            /// <summary>
            /// Two-condition read: every LevelID and SNo row for one FormID and FormPK, on the
            /// caller's transaction.
            /// </summary>
            public static DataTable GetDataTable(string FormID, string FormPK,
                ref SqlTransaction sqlTran)
            {
                SqlConnection conn = sqlTran.Connection;
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // With LevelID and SNo left out, both are free in the result.
                sqlScript.SQL = "FormID = @FormID AND FormPK = @FormPK";
                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref conn, ref sqlTran);//查詢
                dt.TableName = TableName;//設定 TableName
                dt.PrimaryKey = GetPrimaryKey(ref dt);//塞入主key
                //copy 一份處理IsModify更新狀態
                DataTable copy_dt = dt.Copy();
                copy_dt.TableName = "Copy_" + TableName;//設定 TableName
                DataColumnCollection dtcc = copy_dt.Columns;//取得copy _dt欄位
                List<string> generalColumns = new List<string>();
                //取得非PK的欄位
                foreach (DataColumn dc in dtcc)
                {
                    Boolean isPrimaryKey = false;
                    foreach (DataColumn pkdc in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == pkdc.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (!isPrimaryKey)
                        generalColumns.Add(dc.ColumnName);
                }
                //重新訂欄位的順序(先將一般的欄位移除再添加進去，Pk則是所有的一般欄位訂完之後Table最後的欄位)
                foreach (string generalColumn in generalColumns)
                {
                    copy_dt.Columns.Remove(generalColumn);
                    copy_dt.Columns.Add(generalColumn);
                }
                //全部資料套用
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(copy_dt);
                // 展示資料
                return dt;
            }
            /// <summary>
            /// Two-condition read without a caller transaction.
            /// </summary>
            public static DataTable GetDataTable(string FormID, string FormPK)
            {
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "FormID = @FormID AND FormPK = @FormPK";
                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);
                // No connection or transaction is passed.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);//查詢
                dt.TableName = TableName;//設定 TableName
                dt.PrimaryKey = GetPrimaryKey(ref dt);//塞入主key
                //copy 一份處理IsModify更新狀態
                DataTable copy_dt = dt.Copy();
                copy_dt.TableName = "Copy_" + TableName;//設定 TableName
                DataColumnCollection dtcc = copy_dt.Columns;//取得copy _dt欄位
                List<string> generalColumns = new List<string>();
                //取得非PK的欄位
                foreach (DataColumn dc in dtcc)
                {
                    Boolean isPrimaryKey = false;
                    foreach (DataColumn pkdc in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == pkdc.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (!isPrimaryKey)
                        generalColumns.Add(dc.ColumnName);
                }
                //重新訂欄位的順序(先將一般的欄位移除再添加進去，Pk則是所有的一般欄位訂完之後Table最後的欄位)
                foreach (string generalColumn in generalColumns)
                {
                    copy_dt.Columns.Remove(generalColumn);
                    copy_dt.Columns.Add(generalColumn);
                }
                //全部資料套用
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(copy_dt);
                // 展示資料
                return dt;
            }

            /// <summary>
            /// Widest filter: every row for one FormID, whatever its FormPK, LevelID or SNo, on the
            /// caller's transaction.
            /// </summary>
            public static DataTable GetDataTable(string FormID,
                ref SqlTransaction sqlTran)
            {
                SqlConnection conn = sqlTran.Connection;
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Only one placeholder, so only @FormID is added below.
                sqlScript.SQL = "FormID = @FormID";
                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref conn, ref sqlTran);//查詢
                dt.TableName = TableName;//設定 TableName
                dt.PrimaryKey = GetPrimaryKey(ref dt);//塞入主key
                //copy 一份處理IsModify更新狀態
                DataTable copy_dt = dt.Copy();
                copy_dt.TableName = "Copy_" + TableName;//設定 TableName
                DataColumnCollection dtcc = copy_dt.Columns;//取得copy _dt欄位
                List<string> generalColumns = new List<string>();
                //取得非PK的欄位
                foreach (DataColumn dc in dtcc)
                {
                    Boolean isPrimaryKey = false;
                    foreach (DataColumn pkdc in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == pkdc.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (!isPrimaryKey)
                        generalColumns.Add(dc.ColumnName);
                }
                //重新訂欄位的順序(先將一般的欄位移除再添加進去，Pk則是所有的一般欄位訂完之後Table最後的欄位)
                foreach (string generalColumn in generalColumns)
                {
                    copy_dt.Columns.Remove(generalColumn);
                    copy_dt.Columns.Add(generalColumn);
                }
                //全部資料套用
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(copy_dt);
                // 展示資料
                return dt;
            }
            /// <summary>
            /// Widest filter without a caller transaction.
            /// </summary>
            public static DataTable GetDataTable(string FormID)
            {
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                sqlScript.SQL = "FormID = @FormID";
                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                // The row count depends only on FormID.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);//查詢
                dt.TableName = TableName;//設定 TableName
                dt.PrimaryKey = GetPrimaryKey(ref dt);//塞入主key
                //copy 一份處理IsModify更新狀態
                DataTable copy_dt = dt.Copy();
                copy_dt.TableName = "Copy_" + TableName;//設定 TableName
                DataColumnCollection dtcc = copy_dt.Columns;//取得copy _dt欄位
                List<string> generalColumns = new List<string>();
                //取得非PK的欄位
                foreach (DataColumn dc in dtcc)
                {
                    Boolean isPrimaryKey = false;
                    foreach (DataColumn pkdc in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == pkdc.ColumnName)
                        {
                            isPrimaryKey = true;
                            break;
                        }
                    }
                    if (!isPrimaryKey)
                        generalColumns.Add(dc.ColumnName);
                }
                //重新訂欄位的順序(先將一般的欄位移除再添加進去，Pk則是所有的一般欄位訂完之後Table最後的欄位)
                foreach (string generalColumn in generalColumns)
                {
                    copy_dt.Columns.Remove(generalColumn);
                    copy_dt.Columns.Add(generalColumn);
                }
                //全部資料套用
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(copy_dt);
                // 展示資料
                return dt;
            }
            #endregion

            #region IODB
            /// <summary>
            /// Inserts one row on the caller's transaction; row is passed by ref so
            /// SetAutoIncrementFieldValue can write back into it.
            /// </summary>
            public static void Insert(ref DataRow row, ref SqlTransaction sqlTran)
            {
                //設定 Conn
                SqlConnection conn = sqlTran.Connection;
                //新增
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                // ExecQuery is used rather than ExecNonQuery because its result table is what
                // SetAutoIncrementFieldValue reads together with row.
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam, ref conn, ref sqlTran);
                //AutoIncrement 設定
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }
            /// <summary>
            /// Same insert without a caller transaction.
            /// </summary>
            public static void Insert(ref DataRow row)
            {
                //新增
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                // The result table is passed on with row exactly as in the transaction overload.
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam);
                //AutoIncrement 設定
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }

            /// <summary>
            /// Updates the database from one row on the caller's transaction; CtrlSQLPack decides
            /// which columns and key values go into the statement.
            /// </summary>
            public static void Update(ref DataRow row, ref SqlTransaction sqlTran)
            {
                //設定 Conn
                SqlConnection conn = sqlTran.Connection;
                //更新
                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);
                // ExecNonQuery returns nothing used here, so a statement that matches no row is
                // not reported by this method.
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref conn, ref sqlTran);
            }
            /// <summary>
            /// Same update without a caller transaction.
            /// </summary>
            public static void Update(ref DataRow row)
            {
                //更新
                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }

            /// <summary>
            /// Deletes the database record for one row on the caller's transaction, with the
            /// statement built by CtrlSQLPack from the row.
            /// </summary>
            public static void Delete(ref DataRow row, ref SqlTransaction sqlTran)
            {
                //設定 Conn
                SqlConnection conn = sqlTran.Connection;
                //刪除
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                // Any failure surfaces only from CtrlDB; nothing here checks the outcome.
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref conn, ref sqlTran);
            }
            /// <summary>
            /// Same delete without a caller transaction.
            /// </summary>
            public static void Delete(ref DataRow row)
            {
                //刪除
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                // Runs through CtrlDB's own connection handling, outside any transaction the
                // caller holds.
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }
            #endregion 

        }


    }
}

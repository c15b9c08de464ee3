/*
 * Reads and writes the sfwLevelDecideUsers and sfwLevelPassUsers tables through the CtrlDB and
 * CtrlSQLPack helpers. Each read builds a parameterized SELECT filtered on key columns. It runs
 * either inside the caller's SqlTransaction or without one, then names the result after the table
 * and sets its primary key. Before returning the original table, each read also builds a reordered
 * copy and a DataSet holding both. Insert, Update and Delete turn a DataRow into SQL with
 * CtrlSQLPack, and Insert can write a value from the database back into the row's first key
 * column. Within each class, the table name and primary-key layout are shared by every method.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using TM.Controller;

namespace SELMEREN.SignFlow.DataAccessLayer.TableModel
{
    public partial class SysTable
    {
        #region sfwLevelDecideUsers
        /// <summary>
        /// 關卡決行人員檔 : sfwLevelDecideUsers
        /// </summary>
        public partial class sfwLevelDecideUsers 
        {
            #region 取得單筆

            #region GetDataTable(string FormID, string LevelID, ref SqlTransaction sqlTran)
            /// <summary>
            /// 取得單筆
            /// </summary>
            /// <param name="FormID">表單代碼</param>
            /// <param name="LevelID">關卡代碼</param>
            /// <param name="sqlTran">交易物件</param>
            /// <returns></returns>
            public static DataTable GetDataTable(string FormID, string LevelID, ref SqlTransaction sqlTran)
            {
                // Uses the connection that owns the caller's transaction, so the SELECT runs in
                // that transaction and sees its uncommitted changes. SqlTransaction.Connection is
                // null once the transaction has been committed or rolled back, so sqlTran must
                // still be open when this is called.
                SqlConnection conn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                // The statement goes to sqlScript.SQL as four successive fragments in SELECT,
                // FROM, WHERE, condition order. Any extra condition belongs in the last fragment.
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Caller values never enter the SQL text; they travel as parameters. Only
                // TableName is formatted into the statement.
                sqlScript.SQL = "FormID = @FormID AND LevelID = @LevelID";

                DBParam dbParam = new DBParam();
                // Each name added here must match a placeholder in the condition fragment exactly,
                // or the statement has an unbound parameter.
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@LevelID", LevelID);

                // Both conn and sqlTran are passed by ref along with the script and parameters,
                // tying execution to the caller's transaction.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref conn, ref sqlTran);
                // Setting PrimaryKey adds a unique constraint, so this throws if two returned rows
                // share a key value. It also lets callers locate rows with dt.Rows.Find.
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //[ 複製一份新的 DataTable 會把非 PK 欄位刪除，並移到最後一個 ]===================
                DataTable dtCopy = dt.Copy();
                // The copy gets a different name so it can sit in the same DataSet as a copy of
                // dt, which keeps the original name.
                dtCopy.TableName = "Copy_" + TableName;

                // Column names are collected first and moved in a second loop, because a
                // DataColumnCollection cannot be modified while foreach is enumerating it.
                DataColumnCollection dcc = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn dc in dcc)
                {
                    bool bIsMatch = false;
                    // Matching is by ColumnName because dtCopy's columns are new objects;
                    // comparing them by reference to dt.PrimaryKey's columns would never succeed.
                    foreach (DataColumn dcPK in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPK.ColumnName)
                        {
                            bIsMatch = true;
                            break;
                        }
                    }
                    // Key columns stay in place. DataTable.Copy carries the primary-key constraint
                    // over, and a column in a constraint cannot be removed from the collection.
                    if (!bIsMatch)
                        nonKeyColumns.Add(dc.ColumnName);
                }
                foreach (string columnName in nonKeyColumns)
                {
                    // Remove drops the column together with its data, and Add(string) appends a
                    // fresh column of type string, so existing rows hold DBNull there. Example:
                    // columns A, K1, B, K2 with key K1, K2 end up as K1, K2, A, B, with A and B
                    // empty.
                    dtCopy.Columns.Remove(columnName);
                    dtCopy.Columns.Add(columnName);
                }

                //[ 測試用的 DataSet ]===================
                DataSet ds = new DataSet();
                // A DataTable can belong to only one DataSet, so ds takes a copy of dt and the
                // returned table stays free. The two tables need different names ("Copy_"
                // prefix) because a DataSet rejects duplicate table names.
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // The caller gets dt with every column in query order and its key set; dtCopy and
                // ds are not returned.
                return dt;
            }
            #endregion

            #region GetDataTable(string FormID, string LevelID)
            /// <summary>
            /// 取得單筆
            /// </summary>
            /// <param name="FormID">表單代碼</param>
            /// <param name="LevelID">關卡代碼</param>
            /// <returns></returns>
            public static DataTable GetDataTable(string FormID, string LevelID)
            {
                // Same query as the transactional overload, but ExecQuery gets no connection or
                // transaction argument, so it is not enlisted in any caller's transaction.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Filters on FormID and LevelID, matching the transactional overload above.
                sqlScript.SQL = "FormID = @FormID AND LevelID = @LevelID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@LevelID", LevelID);

                // Without a transaction the read only sees committed data, unlike the overload
                // above.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);
                dt.TableName = TableName;
                // A key conflict in the returned rows makes this assignment throw, just as in the
                // transactional overload.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //[ 複製一份新的 DataTable 會把非 PK 欄位刪除，並移到最後一個 ]===================
                DataTable dtCopy = dt.Copy();
                // The "Copy_" prefix keeps the two table names apart inside ds.
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dcc = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn dc in dcc)
                {
                    bool bIsMatch = false;
                    // Compared by name because dt's key columns and dtCopy's columns are distinct
                    // objects.
                    foreach (DataColumn dcPK in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPK.ColumnName)
                        {
                            bIsMatch = true;
                            break;
                        }
                    }
                    if (!bIsMatch)
                        nonKeyColumns.Add(dc.ColumnName);
                }
                foreach (string columnName in nonKeyColumns)
                {
                    // The moved column comes back as an empty string column at the end of dtCopy;
                    // dt keeps its original columns and data.
                    dtCopy.Columns.Remove(columnName);
                    dtCopy.Columns.Add(columnName);
                }

                //[ 測試用的 DataSet ]===================
                DataSet ds = new DataSet();
                // dt.Copy() is added rather than dt itself, because a table can belong to only one
                // DataSet.
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }
            #endregion

            #endregion

            #region 取得所有資料
            
            #region GetDataTable(string FormID, ref SqlTransaction sqlTran)
            /// <summary>
            /// 取得所有資料
            /// </summary>
            /// <param name="FormID">表單代碼</param>
            /// <param name="sqlTran">交易物件</param>
            /// <returns></returns>
            public static DataTable GetDataTable(string FormID, ref SqlTransaction sqlTran)
            {
                // Transaction-bound read like the first method, but filtered on FormID alone, so
                // it returns rows for every level of the form.
                SqlConnection conn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Only FormID is bound here; LevelID is not part of this filter.
                sqlScript.SQL = "FormID = @FormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);

                // Runs on the caller's connection and transaction, as the FormID and LevelID
                // overload does.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref conn, ref sqlTran);
                dt.TableName = TableName;
                // With only FormID filtered, many rows can come back. The key constraint still
                // requires them to be distinct on the primary-key columns.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //[ 複製一份新的 DataTable 會把非 PK 欄位刪除，並移到最後一個 ]===================
                DataTable dtCopy = dt.Copy();
                // The copy is renamed so it can join ds next to a copy of dt.
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dcc = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                // Names are gathered before any removal, since the collection cannot change during
                // this loop.
                foreach (DataColumn dc in dcc)
                {
                    bool bIsMatch = false;
                    foreach (DataColumn dcPK in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPK.ColumnName)
                        {
                            bIsMatch = true;
                            break;
                        }
                    }
                    if (!bIsMatch)
                        nonKeyColumns.Add(dc.ColumnName);
                }
                foreach (string columnName in nonKeyColumns)
                {
                    // Each non-key column is re-created at the end as an empty string column.
                    dtCopy.Columns.Remove(columnName);
                    dtCopy.Columns.Add(columnName);
                }

                //[ 測試用的 DataSet ]===================
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // Returns the full result for the form, with every column in query order.
                return dt;
            }
            #endregion

            #region GetDataTable(string FormID)
            /// <summary>
            /// 取得所有資料
            /// </summary>
            /// <param name="FormID">表單代碼</param>
            /// <returns></returns>
            public static DataTable GetDataTable(string FormID)
            {
                // Non-transactional variant of the FormID-only read.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // A form with no rows in the table gives an empty result carrying the column
                // schema.
                sqlScript.SQL = "FormID = @FormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);

                // Runs without the caller's connection or transaction.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);
                dt.TableName = TableName;
                // The unique constraint on the key columns applies here as in every read.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //[ 複製一份新的 DataTable 會把非 PK 欄位刪除，並移到最後一個 ]===================
                DataTable dtCopy = dt.Copy();
                // Named apart from dt so both copies can coexist in ds.
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dcc = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn dc in dcc)
                {
                    bool bIsMatch = false;
                    foreach (DataColumn dcPK in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPK.ColumnName)
                        {
                            bIsMatch = true;
                            break;
                        }
                    }
                    if (!bIsMatch)
                        nonKeyColumns.Add(dc.ColumnName);
                }
                // Non-key columns lose their data in dtCopy when moved to the end.
                foreach (string columnName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(columnName);
                    dtCopy.Columns.Add(columnName);
                }

                //[ 測試用的 DataSet ]===================
                DataSet ds = new DataSet();
                // dt is copied into ds so the table returned to the caller belongs to no DataSet.
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }
            #endregion

            #endregion
            
            #region Insert

            #region Insert(ref DataRow row, ref SqlTransaction sqlTran)
            /// <summary>
            /// 新增單筆
            /// </summary>
            /// <param name="row">DataRow</param>
            /// <param name="sqlTran">交易物件</param>
            public static void Insert(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // The INSERT runs on the transaction's connection, so it is committed or rolled
                // back together with the caller's other work.
                SqlConnection conn = sqlTran.Connection;

                // CtrlSQLPack builds the INSERT text and its parameters from the row's columns and
                // values.
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                // ExecQuery is used instead of ExecNonQuery because the result set is read back.
                // Its first cell is treated as the value of the new row's first key column.
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam, ref conn, ref sqlTran);
                // Writes that value into row only when the query returned rows and the row's first
                // key column is AutoIncrement. The row's table must therefore have a primary key
                // set, such as a table from EmptyTable or GetDataTable.
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }
            #endregion

            #region Insert(ref DataRow row)
            /// <summary>
            /// 新增單筆
            /// </summary>
            /// <param name="row">DataRow</param>
            public static void Insert(ref DataRow row)
            {
                // The statement is built from the row exactly as in the transactional overload.
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                // Runs without a transaction, so the insert stands on its own once executed.
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam);
                // The row is passed by ref so its first key column can receive the value read back
                // from the database.
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }
            #endregion

            #endregion

            #region Update

            #region Update(ref DataRow row, ref SqlTransaction sqlTran)
            /// <summary>
            /// 修改單筆
            /// </summary>
            /// <param name="row">DataRow</param>
            /// <param name="sqlTran">交易物件</param>
            public static void Update(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // Ties the UPDATE to the caller's open transaction; sqlTran.Connection is null
                // once the transaction has ended.
                SqlConnection conn = sqlTran.Connection;

                // CtrlSQLPack derives the UPDATE and its parameters from the row. The row should
                // come from a table whose key is set, such as one returned by GetDataTable.
                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);
                // ExecNonQuery is used because nothing is read back. The row itself is not changed
                // here, so its RowState stays as the caller left it.
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref conn, ref sqlTran);
            }
            #endregion

            #region Update(ref DataRow row)
            /// <summary>
            /// 修改單筆
            /// </summary>
            /// <param name="row">DataRow</param>
            public static void Update(ref DataRow row)
            {
                // Same statement construction as the transactional Update.
                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);
                // Runs without a transaction; a failure here leaves other calls' changes
                // untouched.
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }
            #endregion

            #endregion

            #region Delete

            #region Delete(ref DataRow row, ref SqlTransaction sqlTran)
            /// <summary>
            /// 刪除單筆
            /// </summary>
            /// <param name="row">DataRow</param>
            /// <param name="sqlTran">交易物件</param>
            public static void Delete(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // The DELETE runs inside the caller's transaction, so a rollback restores the row.
                SqlConnection conn = sqlTran.Connection;

                // CtrlSQLPack builds the DELETE and its parameters from the row.
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                // The DataRow is not removed from its DataTable; only the database row is affected
                // by this call.
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref conn, ref sqlTran);
            }
            #endregion

            #region Delete(ref DataRow row)
            /// <summary>
            /// 刪除單筆
            /// </summary>
            /// <param name="row">DataRow</param>
            public static void Delete(ref DataRow row)
            {
                // Builds the same DELETE as the transactional overload.
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                // Runs without a transaction, so the deletion is not part of any caller's unit of
                // work.
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }
            #endregion

            #endregion
        }
        #endregion

        #region sfwLevelPassUsers
        /// <summary>
        /// 關卡放行人員檔 : sfwLevelPassUsers
        /// </summary>
        public partial class sfwLevelPassUsers 
        {
            #region 資料表名稱
            /// <summary>
            /// 資料表名稱
            /// </summary>
            public static string TableName
            {
                get
                {
                    // Every query in this class reads this name, and the copies built in the reads
                    // are named "Copy_" plus it.
                    return "sfwLevelPassUsers";
                }
            }
            #endregion

            #region 空資料表
            /// <summary>
            /// 空資料表
            /// </summary>
            public static DataTable EmptyTable
            {
                get
                {
                    // Each access to EmptyTable runs a new query, so every read returns a separate
                    // table.
                    SQLScript sqlScript = new SQLScript();
                    // TOP 0 returns the column schema with no rows. This gives an empty table
                    // shaped like sfwLevelPassUsers that can be filled and passed to Insert.
                    sqlScript.SQL = "SELECT TOP 0 * ";
                    sqlScript.SQL = string.Format("FROM {0}", TableName);

                    DataTable dt = CtrlDB.ExecQuery(sqlScript);
                    dt.TableName = TableName;
                    // The key is set even on the empty table, so new rows must be unique on
                    // FormID, LevelID, payCode and ReplaceFlag.
                    dt.PrimaryKey = GetPrimaryKey(ref dt);

                    return dt;
                }
            }
            #endregion

            #region GetPrimaryKey(ref dt)
            /// <summary>
            /// 取得主鍵欄位
            /// </summary>
            /// <param name="dt">DataTable</param>
            /// <returns></returns>
            private static DataColumn[] GetPrimaryKey(ref DataTable dt)
            {
                // Four-column composite key. The order matters because SetAutoIncrementFieldValue
                // only looks at PrimaryKey[0], which is FormID here.
                DataColumn[] dcPK = new DataColumn[4];
                dcPK[0] = dt.Columns["FormID"];
                dcPK[1] = dt.Columns["LevelID"];
                dcPK[2] = dt.Columns["payCode"];
                dcPK[3] = dt.Columns["ReplaceFlag"];
                return dcPK;
            }
            #endregion

            #region SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            /// <summary>
            /// 設定自動編號欄位值
            /// 值從 dtQuery 取出設定到 row 的自動編號欄位
            /// </summary>
            /// <param name="dtQuery"> 寫入 Data 的 DataTable</param>
            /// <param name="row">要被寫入自動編號值的 DataRow</param>
            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                //有更新資料才執行
                if (dtQuery.Rows.Count > 0
                    && row.Table.PrimaryKey[0].AutoIncrement
                    )
                {
                    //要先把 PK 的唯讀設定解除才能寫入值
                    row.Table.PrimaryKey[0].ReadOnly = false;
                    //撈DB最後INSERT的ID塞到DataRow的identity欄位
                    row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];
                    //設定回 PK 的唯讀
                    row.Table.PrimaryKey[0].ReadOnly = true;
                }
            }
            #endregion

            #region 取得單筆

            #region GetDataRow(string FormID, string LevelID, string payCode, string ReplaceFlag, ref SqlTransaction sqlTran)
            /// <summary>
            /// 取得單筆
            /// </summary>
            /// <param name="FormID">表單代碼</param>
            /// <param name="LevelID">關卡代碼</param>
            /// <param name="payCode">用戶代碼</param>
            /// <param name="ReplaceFlag">替代人註記 Y:否 N:是</param>
            /// <param name="sqlTran">交易物件</param>
            /// <returns></returns>
            public static DataTable GetDataRow(string FormID, string LevelID, string payCode, string ReplaceFlag, ref SqlTransaction sqlTran)
            {
                // Transaction-bound read that filters on all four key columns; sqlTran must still
                // be open for Connection to be non-null.
                SqlConnection conn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // All four columns of GetPrimaryKey appear in the filter, so this selects a single
                // key value. That means at most one row once the key constraint is set.
                sqlScript.SQL = "FormID = @FormID AND LevelID = @LevelID AND payCode = @payCode AND ReplaceFlag = @ReplaceFlag";

                DBParam dbParam = new DBParam();
                // One parameter per placeholder, with names matching the condition text.
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@LevelID", LevelID);
                dbParam.Add("@payCode", payCode);
                dbParam.Add("@ReplaceFlag", ReplaceFlag);

                // Runs on the caller's connection and transaction, so rows inserted earlier in
                // that transaction are visible.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref conn, ref sqlTran);
                dt.TableName = TableName;
                // With the full key in the filter, the unique constraint cannot be violated by
                // this result.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //[ 複製一份新的 DataTable 會把非 PK 欄位刪除，並移到最後一個 ]===================
                DataTable dtCopy = dt.Copy();
                // Renamed so it can sit in ds next to a copy of dt.
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dcc = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                // Key columns are recognised by name against dt.PrimaryKey, FormID, LevelID,
                // payCode and ReplaceFlag.
                foreach (DataColumn dc in dcc)
                {
                    bool bIsMatch = false;
                    foreach (DataColumn dcPK in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPK.ColumnName)
                        {
                            bIsMatch = true;
                            break;
                        }
                    }
                    if (!bIsMatch)
                        nonKeyColumns.Add(dc.ColumnName);
                }
                foreach (string columnName in nonKeyColumns)
                {
                    // Every other column moves behind the four key columns as an empty string
                    // column. Example: FormID, X, LevelID, payCode, ReplaceFlag becomes FormID,
                    // LevelID, payCode, ReplaceFlag, X.
                    dtCopy.Columns.Remove(columnName);
                    dtCopy.Columns.Add(columnName);
                }

                //[ 測試用的 DataSet ]===================
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // Returns a DataTable, not a DataRow; it is empty when no row matches the four
                // values.
                return dt;
            }
            #endregion

            #region GetDataRow(string FormID, string LevelID, string payCode, string ReplaceFlag)
            /// <summary>
            /// 取得單筆
            /// </summary>
            /// <param name="FormID">表單代碼</param>
            /// <param name="LevelID">關卡代碼</param>
            /// <param name="payCode">用戶代碼</param>
            /// <param name="ReplaceFlag">替代人註記 Y:否 N:是</param>
            /// <returns></returns>
            public static DataTable GetDataRow(string FormID, string LevelID, string payCode, string ReplaceFlag)
            {
                // Same full-key lookup as above, run without a transaction.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // All four key columns are filtered, so this is a single-key lookup.
                sqlScript.SQL = "FormID = @FormID AND LevelID = @LevelID AND payCode = @payCode AND ReplaceFlag = @ReplaceFlag";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@LevelID", LevelID);
                dbParam.Add("@payCode", payCode);
                dbParam.Add("@ReplaceFlag", ReplaceFlag);

                // Reads outside any transaction, seeing only committed rows.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //[ 複製一份新的 DataTable 會把非 PK 欄位刪除，並移到最後一個 ]===================
                DataTable dtCopy = dt.Copy();
                // The copy is named apart from dt so both fit in ds.
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dcc = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn dc in dcc)
                {
                    bool bIsMatch = false;
                    foreach (DataColumn dcPK in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPK.ColumnName)
                        {
                            bIsMatch = true;
                            break;
                        }
                    }
                    if (!bIsMatch)
                        nonKeyColumns.Add(dc.ColumnName);
                }
                foreach (string columnName in nonKeyColumns)
                {
                    // The moved columns lose their values in dtCopy; dt keeps them.
                    dtCopy.Columns.Remove(columnName);
                    dtCopy.Columns.Add(columnName);
                }

                //[ 測試用的 DataSet ]===================
                DataSet ds = new DataSet();
                // A copy of dt goes into ds, leaving the returned dt outside any DataSet.
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // Callers should check Rows.Count before reading the single expected row.
                return dt;
            }
            #endregion

            #endregion

            #region 取得所有資料

            #region GetDataTable(string FormID, string LevelID, string payCode, ref SqlTransaction sqlTran)
            /// <summary>
            /// 取得所有資料
            /// </summary>
            /// <param name="FormID">表單代碼</param>
            /// <param name="LevelID">關卡代碼</param>
            /// <param name="payCode">用戶代碼</param>
            /// <param name="sqlTran">交易物件</param>
            /// <returns></returns>
            public static DataTable GetDataTable(string FormID, string LevelID, string payCode, ref SqlTransaction sqlTran)
            {
                // Transaction-bound read over three of the four key columns.
                SqlConnection conn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // ReplaceFlag is left out, so rows for the same payCode with different ReplaceFlag
                // values all return.
                sqlScript.SQL = "FormID = @FormID AND LevelID = @LevelID AND payCode = @payCode";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@LevelID", LevelID);
                dbParam.Add("@payCode", payCode);

                // Uses the caller's transaction like the other transactional reads.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref conn, ref sqlTran);
                dt.TableName = TableName;
                // Returned rows differ only in ReplaceFlag, so the key constraint holds as long as
                // each flag value appears once.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //[ 複製一份新的 DataTable 會把非 PK 欄位刪除，並移到最後一個 ]===================
                DataTable dtCopy = dt.Copy();
                // Named "Copy_" plus the table name to keep it distinct in ds.
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dcc = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn dc in dcc)
                {
                    bool bIsMatch = false;
                    foreach (DataColumn dcPK in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPK.ColumnName)
                        {
                            bIsMatch = true;
                            break;
                        }
                    }
                    if (!bIsMatch)
                        nonKeyColumns.Add(dc.ColumnName);
                }
                // Non-key columns move to the end of dtCopy as empty string columns.
                foreach (string columnName in nonKeyColumns)
                {
                    dtCopy.Columns.Remove(columnName);
                    dtCopy.Columns.Add(columnName);
                }

                //[ 測試用的 DataSet ]===================
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                // dtCopy joins ds next to the copy of dt.
                ds.Tables.Add(dtCopy);

                return dt;
            }
            #endregion

            #region GetDataTable(string FormID, string LevelID, string payCode)
            /// <summary>
            /// 取得所有資料
            /// </summary>
            /// <param name="FormID">表單代碼</param>
            /// <param name="LevelID">關卡代碼</param>
            /// <param name="payCode">用戶代碼</param>
            /// <returns></returns>
            public static DataTable GetDataTable(string FormID, string LevelID, string payCode)
            {
                // Non-transactional form of the three-column read.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Filters on FormID, LevelID and payCode; ReplaceFlag is not filtered.
                sqlScript.SQL = "FormID = @FormID AND LevelID = @LevelID AND payCode = @payCode";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@LevelID", LevelID);
                dbParam.Add("@payCode", payCode);

                // Runs without any caller connection or transaction.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //[ 複製一份新的 DataTable 會把非 PK 欄位刪除，並移到最後一個 ]===================
                DataTable dtCopy = dt.Copy();
                // The "Copy_" name keeps the copy separate in ds.
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dcc = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn dc in dcc)
                {
                    bool bIsMatch = false;
                    foreach (DataColumn dcPK in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPK.ColumnName)
                        {
                            bIsMatch = true;
                            break;
                        }
                    }
                    if (!bIsMatch)
                        nonKeyColumns.Add(dc.ColumnName);
                }
                foreach (string columnName in nonKeyColumns)
                {
                    // Each moved column is re-added as an empty string column after the key
                    // columns.
                    dtCopy.Columns.Remove(columnName);
                    dtCopy.Columns.Add(columnName);
                }

                //[ 測試用的 DataSet ]===================
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // Returns every ReplaceFlag variant for the given user at this level.
                return dt;
            }
            #endregion

            #region GetDataTable(string FormID, string LevelID, ref SqlTransaction sqlTran)
            /// <summary>
            /// 取得所有資料
            /// </summary>
            /// <param name="FormID">表單代碼</param>
            /// <param name="LevelID">關卡代碼</param>
            /// <param name="sqlTran">交易物件</param>
            /// <returns></returns>
            public static DataTable GetDataTable(string FormID, string LevelID, ref SqlTransaction sqlTran)
            {
                // Transaction-bound read of every row at one level of a form.
                SqlConnection conn = sqlTran.Connection;

                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Only FormID and LevelID are filtered, so all users at the level and both
                // ReplaceFlag values return.
                sqlScript.SQL = "FormID = @FormID AND LevelID = @LevelID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@LevelID", LevelID);

                // Executes on the caller's connection and transaction.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam, ref conn, ref sqlTran);
                dt.TableName = TableName;
                // Setting the four-column key throws if the result holds duplicate key
                // combinations.
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //[ 複製一份新的 DataTable 會把非 PK 欄位刪除，並移到最後一個 ]===================
                DataTable dtCopy = dt.Copy();
                // Renamed so it can sit in ds next to a copy of dt.
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dcc = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn dc in dcc)
                {
                    bool bIsMatch = false;
                    foreach (DataColumn dcPK in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPK.ColumnName)
                        {
                            bIsMatch = true;
                            break;
                        }
                    }
                    if (!bIsMatch)
                        nonKeyColumns.Add(dc.ColumnName);
                }
                foreach (string columnName in nonKeyColumns)
                {
                    // Removing and re-adding moves each non-key column to the end without its
                    // data.
                    dtCopy.Columns.Remove(columnName);
                    dtCopy.Columns.Add(columnName);
                }

                //[ 測試用的 DataSet ]===================
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // Returns every row for the form and level, with columns in query order.
                return dt;
            }
            #endregion

            #region GetDataTable(string FormID, string LevelID)
            /// <summary>
            /// 取得所有資料
            /// </summary>
            /// <param name="FormID">表單代碼</param>
            /// <param name="LevelID">關卡代碼</param>
            /// <returns></returns>
            public static DataTable GetDataTable(string FormID, string LevelID)
            {
                // Non-transactional version of the form-and-level read.
                SQLScript sqlScript = new SQLScript();
                sqlScript.SQL = "SELECT *";
                sqlScript.SQL = string.Format("FROM {0}", TableName);
                sqlScript.SQL = "WHERE ";
                // Same two-column filter as the transactional overload above.
                sqlScript.SQL = "FormID = @FormID AND LevelID = @LevelID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@LevelID", LevelID);

                // Runs without a transaction and reads committed rows only.
                DataTable dt = CtrlDB.ExecQuery(sqlScript, dbParam);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);

                //[ 複製一份新的 DataTable 會把非 PK 欄位刪除，並移到最後一個 ]===================
                DataTable dtCopy = dt.Copy();
                // Named apart from dt for use in ds.
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dcc = dtCopy.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (DataColumn dc in dcc)
                {
                    bool bIsMatch = false;
                    foreach (DataColumn dcPK in dt.PrimaryKey)
                    {
                        if (dc.ColumnName == dcPK.ColumnName)
                        {
                            bIsMatch = true;
                            break;
                        }
                    }
                    if (!bIsMatch)
                        nonKeyColumns.Add(dc.ColumnName);
                }
                foreach (string columnName in nonKeyColumns)
                {
                    // Non-key columns return as empty string columns after the four key columns.
                    dtCopy.Columns.Remove(columnName);
                    dtCopy.Columns.Add(columnName);
                }

                //[ 測試用的 DataSet ]===================
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                // The caller receives dt unchanged by the copy and DataSet steps above.
                return dt;
            }
            #endregion

            #endregion
        }
        #endregion
    }
}

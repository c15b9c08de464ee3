/*
 * Reads and writes the sfwRecMain and sfwRecTop tables through the TM.Controller helpers. Query
 * methods give SQLScript a SELECT in fragments, bind filter values through DBParam and run it with
 * CtrlDB.ExecQuery. They then name the returned DataTable after the table and set its PrimaryKey
 * from GetPrimaryKey. Write methods let CtrlSQLPack turn a DataRow into an SQLPack and run it with
 * CtrlDB; inserts go through ExecQuery so their result reaches SetAutoIncrementFieldValue. Most
 * operations come in pairs: one runs on the connection and transaction the caller passes in, the
 * other calls CtrlDB with neither.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using TM.Controller;

namespace SELMEREN.SignFlow.DataAccessLayer.TableModel
{
    #region sfwSys

    public partial class SysTable
    {
        #region class sfwRecMain

        public partial class sfwRecMain
        {
            /// <summary>
            /// Loads the sfwRecMain rows for one FormID; zero matches give a table with no rows,
            /// and the returned table carries TableName and the key columns chosen by
            /// GetPrimaryKey.
            /// </summary>
            public static DataTable GetDataTable(string FormID)
            {

                // The statement is given to SQLScript as SELECT, the FROM clause built from
                // TableName, WHERE, and the condition, in that order; the FormID value is bound as
                // @FormID and never written into the SQL text.
                SQLScript script = new SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "FormID = @FormID";

                DBParam param = new DBParam();
                param.Add("@FormID", FormID);

                DataTable dt = CtrlDB.ExecQuery(script, param);
                dt.TableName = TableName;
                // Assigning PrimaryKey adds a unique constraint over the key columns, so if the
                // fetched rows repeat a key combination this line throws instead of returning a
                // table.
                dt.PrimaryKey = GetPrimaryKey(ref dt);
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dtCopyColumns = dtCopy.Columns;

                List<String> remove_col_names = new List<String>();
                foreach (DataColumn dtCopyColumn in dtCopyColumns)
                {
                    Boolean exist_key = false;
                    foreach (DataColumn key in dt.PrimaryKey)
                    {
                        if (dtCopyColumn.ColumnName == key.ColumnName)
                        {
                            exist_key = true;
                            break;
                        }
                    }

                    if (!(exist_key))
                    {
                        remove_col_names.Add(dtCopyColumn.ColumnName);
                    }
                }

                foreach (String remove_col_name in remove_col_names)
                {
                    dtCopy.Columns.Remove(remove_col_name);
                    dtCopy.Columns.Add(remove_col_name);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }

            #region 資料庫異動

            //Insert(新增)，以傳回值fill歸屬欄位
            public static void Insert(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // Taking the connection from sqlTran makes the insert run on the caller's
                // connection inside its transaction; SqlTransaction.Connection is null after
                // commit or rollback, so call this while sqlTran is still active.
                SqlConnection sqlConn = sqlTran.Connection;

                // ExecQuery, not ExecNonQuery, runs the insert so that its returned table can be
                // handed to SetAutoIncrementFieldValue together with row.
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);

                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }

            /// <summary>
            /// Same steps as the transactional insert, but CtrlDB receives no connection or
            /// transaction, so the insert is not tied to any transaction of the caller.
            /// </summary>
            public static void Insert(ref DataRow row)
            {
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam);

                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }

            //Update(修改)
            public static void Update(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // Runs the update on the transaction's connection so it is committed or rolled
                // back together with the caller's other statements in sqlTran; nothing is read
                // back into row.
                SqlConnection sqlConn = sqlTran.Connection;

                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);
            }

            /// <summary>
            /// The statement CtrlSQLPack builds from row is run by CtrlDB without a caller
            /// connection, and no result is read.
            /// </summary>
            public static void Update(ref DataRow row)
            {
                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }

            //Delete(刪除)
            public static void Delete(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // The delete joins sqlTran through its connection, so rolling sqlTran back undoes
                // it; row itself is neither changed nor removed from its DataTable here.
                SqlConnection sqlConn = sqlTran.Connection;

                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);
            }

            /// <summary>
            /// Builds the delete from row and runs it without a transaction; the DataRow stays in
            /// its table, so removing or accepting it locally is left to the caller.
            /// </summary>
            public static void Delete(ref DataRow row)
            {
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }

            #endregion
        }
        #endregion class sfwRecMain

        #region class sfwRecTop

        /// <summary>
        /// Static data-access members for the sfwRecTop table, keyed locally on CaseID, SNo, FormID
        /// and FormPK. The queries filter on shrinking leading parts of that key, and the writes
        /// take a DataRow whose table has had its PrimaryKey set by EmptyTable or one of the
        /// queries.
        /// </summary>
        public class sfwRecTop
        {
            /// <summary>
            /// Serves both as the table in every FROM clause and as the name given to each returned
            /// DataTable, so changing it renames the queried table and the DataTables alike.
            /// </summary>
            public static string TableName
            {
                get
                {
                    return "sfwRecTop";
                }
            }

            //取得查詢表
            public static DataTable EmptyTable
            {
                get
                {
                    // Each read of EmptyTable runs a query: SELECT TOP 0 returns the column layout
                    // of sfwRecTop with no rows, giving a blank, named, keyed table from which new
                    // rows can be made for Insert.
                    SQLScript script = new SQLScript();
                    script.SQL = "SELECT TOP 0 * ";
                    script.SQL = string.Format("FROM {0}", TableName);

                    // No DBParam is passed because this statement has no parameters.
                    DataTable dt = CtrlDB.ExecQuery(script);
                    dt.TableName = TableName;
                    // The key is attached here as well, so a row created from this table passes
                    // the PrimaryKey[0] lookups in SetAutoIncrementFieldValue.
                    dt.PrimaryKey = GetPrimaryKey(ref dt);
                    return dt;
                }

            }

            //主鍵檔欄位
            private static DataColumn[] GetPrimaryKey(ref DataTable dt)
            {
                // Builds the key in the fixed order CaseID, SNo, FormID, FormPK; the order matters
                // because SetAutoIncrementFieldValue only writes to PrimaryKey[0], which is
                // therefore CaseID. Columns are looked up by name in dt, and a name missing from
                // dt leaves a null entry in the array.
                DataColumn[] primaryKeys = new DataColumn[4];
                primaryKeys[0] = dt.Columns["CaseID"];
                primaryKeys[1] = dt.Columns["SNo"];
                primaryKeys[2] = dt.Columns["FormID"];
                primaryKeys[3] = dt.Columns["FormPK"];

                return primaryKeys;
            }

            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                // An insert that returns no rows leaves row untouched; otherwise only the first
                // cell of the first returned row is used, whatever other columns come back.
                if (dtQuery.Rows.Count > 0)
                {
                    // Only an auto-increment first key column is filled; if CaseID's AutoIncrement
                    // flag is false, the value the row already held stays. row.Table.PrimaryKey
                    // must be set, or indexing [0] fails here.
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        // The key column may be read-only, so the flag is lifted just long enough
                        // to write the database value; afterwards it is set to true whatever it
                        // was before.
                        row.Table.PrimaryKey[0].ReadOnly = false;
                        // Example: if the insert returns one row whose first cell is 1042,
                        // row["CaseID"] becomes 1042, replacing whatever value the row held; the
                        // cell must convert to the column's type or the assignment throws.
                        row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];
                        row.Table.PrimaryKey[0].ReadOnly = true;
                    }
                }
            }

            //WHERE式條件參數化，可更嚴謹限縮撈取資料範圍
            public static DataTable GetDataRow(int CaseID, Int16 SNo, String FormID, String FormPK, ref SqlTransaction sqlTran)
            {
                // Returns the sfwRecTop rows matching all four key values inside the caller's
                // transaction. Because every key column is fixed by the filter and then made the
                // table's key, the result holds zero or one row; a second match would make the
                // PrimaryKey assignment throw.
                SqlConnection sqlConn = sqlTran.Connection;

                SQLScript script = new SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "CaseID = @CaseID AND SNo = @SNo AND FormID = @FormID AND FormPK = @FormPK";

                DBParam param = new DBParam();
                param.Add("@CaseID", CaseID);
                param.Add("@SNo", SNo);
                param.Add("@FormID", FormID);
                param.Add("@FormPK", FormPK);

                // Running the read on sqlConn and sqlTran lets it see rows that the same
                // transaction has inserted or changed but not yet committed.
                DataTable dt = CtrlDB.ExecQuery(script, param, ref sqlConn, ref sqlTran);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dtCopyColumns = dtCopy.Columns;

                List<String> remove_col_names = new List<String>();
                foreach (DataColumn dtCopyColumn in dtCopyColumns)
                {
                    Boolean exist_key = false;
                    foreach (DataColumn key in dt.PrimaryKey)
                    {
                        if (dtCopyColumn.ColumnName == key.ColumnName)
                        {
                            exist_key = true;
                            break;
                        }
                    }

                    if (!(exist_key))
                    {
                        remove_col_names.Add(dtCopyColumn.ColumnName);
                    }
                }

                foreach (String remove_col_name in remove_col_names)
                {
                    dtCopy.Columns.Remove(remove_col_name);
                    dtCopy.Columns.Add(remove_col_name);
                }

                DataSet ds = new DataSet();
                // Only a copy of dt is added here, so dt belongs to no DataSet and a caller can add
                // the returned table to a different DataSet without an ArgumentException.
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }

            /// <summary>
            /// Same four-value lookup as the overload above but without a transaction: zero or one
            /// row for the given CaseID, SNo, FormID and FormPK.
            /// </summary>
            public static DataTable GetDataRow(int CaseID, Int16 SNo, String FormID, String FormPK)
            {
                SQLScript script = new SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "CaseID = @CaseID AND SNo = @SNo AND FormID = @FormID AND FormPK = @FormPK";

                DBParam param = new DBParam();
                param.Add("@CaseID", CaseID);
                param.Add("@SNo", SNo);
                param.Add("@FormID", FormID);
                param.Add("@FormPK", FormPK);

                DataTable dt = CtrlDB.ExecQuery(script, param);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dtCopyColumns = dtCopy.Columns;

                List<String> remove_col_names = new List<String>();
                foreach (DataColumn dtCopyColumn in dtCopyColumns)
                {
                    Boolean exist_key = false;
                    foreach (DataColumn key in dt.PrimaryKey)
                    {
                        if (dtCopyColumn.ColumnName == key.ColumnName)
                        {
                            exist_key = true;
                            break;
                        }
                    }

                    if (!(exist_key))
                    {
                        remove_col_names.Add(dtCopyColumn.ColumnName);
                    }
                }

                foreach (String remove_col_name in remove_col_names)
                {
                    dtCopy.Columns.Remove(remove_col_name);
                    dtCopy.Columns.Add(remove_col_name);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }

            //WHERE式條件參數化，可更嚴謹限縮撈取資料範圍
            public static DataTable GetDataTable(int CaseID, Int16 SNo, String FormID, ref SqlTransaction sqlTran)
            {
                // Loads every sfwRecTop row for one CaseID, SNo and FormID within sqlTran; the
                // matching rows can differ only in FormPK.
                SqlConnection sqlConn = sqlTran.Connection;

                SQLScript script = new SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "CaseID = @CaseID AND SNo = @SNo AND FormID = @FormID";

                DBParam param = new DBParam();
                param.Add("@CaseID", CaseID);
                param.Add("@SNo", SNo);
                param.Add("@FormID", FormID);

                DataTable dt = CtrlDB.ExecQuery(script, param, ref sqlConn, ref sqlTran);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dtCopyColumns = dtCopy.Columns;

                List<String> remove_col_names = new List<String>();
                foreach (DataColumn dtCopyColumn in dtCopyColumns)
                {
                    Boolean exist_key = false;
                    foreach (DataColumn key in dt.PrimaryKey)
                    {
                        if (dtCopyColumn.ColumnName == key.ColumnName)
                        {
                            exist_key = true;
                            break;
                        }
                    }

                    if (!(exist_key))
                    {
                        remove_col_names.Add(dtCopyColumn.ColumnName);
                    }
                }

                foreach (String remove_col_name in remove_col_names)
                {
                    dtCopy.Columns.Remove(remove_col_name);
                    dtCopy.Columns.Add(remove_col_name);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }

            /// <summary>
            /// The three-value lookup run without a transaction; an empty result means no row has
            /// that CaseID, SNo and FormID combination.
            /// </summary>
            public static DataTable GetDataTable(int CaseID, Int16 SNo, String FormID)
            {
                SQLScript script = new SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "CaseID = @CaseID AND SNo = @SNo AND FormID = @FormID";

                DBParam param = new DBParam();
                param.Add("@CaseID", CaseID);
                param.Add("@SNo", SNo);
                param.Add("@FormID", FormID);

                DataTable dt = CtrlDB.ExecQuery(script, param);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dtCopyColumns = dtCopy.Columns;

                List<String> remove_col_names = new List<String>();
                foreach (DataColumn dtCopyColumn in dtCopyColumns)
                {
                    Boolean exist_key = false;
                    foreach (DataColumn key in dt.PrimaryKey)
                    {
                        if (dtCopyColumn.ColumnName == key.ColumnName)
                        {
                            exist_key = true;
                            break;
                        }
                    }

                    if (!(exist_key))
                    {
                        remove_col_names.Add(dtCopyColumn.ColumnName);
                    }
                }

                foreach (String remove_col_name in remove_col_names)
                {
                    dtCopy.Columns.Remove(remove_col_name);
                    dtCopy.Columns.Add(remove_col_name);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }

            //WHERE式條件參數化，可更嚴謹限縮撈取資料範圍
            public static DataTable GetDataTable(int CaseID, Int16 SNo, ref SqlTransaction sqlTran)
            {
                // Loads all sfwRecTop rows for one CaseID and SNo within sqlTran, across every
                // FormID and FormPK.
                SqlConnection sqlConn = sqlTran.Connection;

                SQLScript script = new SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "CaseID = @CaseID AND SNo = @SNo";

                DBParam param = new DBParam();
                param.Add("@CaseID", CaseID);
                param.Add("@SNo", SNo);

                DataTable dt = CtrlDB.ExecQuery(script, param, ref sqlConn, ref sqlTran);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dtCopyColumns = dtCopy.Columns;

                List<String> remove_col_names = new List<String>();
                foreach (DataColumn dtCopyColumn in dtCopyColumns)
                {
                    Boolean exist_key = false;
                    foreach (DataColumn key in dt.PrimaryKey)
                    {
                        if (dtCopyColumn.ColumnName == key.ColumnName)
                        {
                            exist_key = true;
                            break;
                        }
                    }

                    if (!(exist_key))
                    {
                        remove_col_names.Add(dtCopyColumn.ColumnName);
                    }
                }

                foreach (String remove_col_name in remove_col_names)
                {
                    dtCopy.Columns.Remove(remove_col_name);
                    dtCopy.Columns.Add(remove_col_name);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }

            /// <summary>
            /// Same CaseID and SNo filter, run without a transaction.
            /// </summary>
            public static DataTable GetDataTable(int CaseID, Int16 SNo)
            {
                SQLScript script = new SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "CaseID = @CaseID AND SNo = @SNo";

                DBParam param = new DBParam();
                param.Add("@CaseID", CaseID);
                param.Add("@SNo", SNo);

                DataTable dt = CtrlDB.ExecQuery(script, param);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dtCopyColumns = dtCopy.Columns;

                List<String> remove_col_names = new List<String>();
                foreach (DataColumn dtCopyColumn in dtCopyColumns)
                {
                    Boolean exist_key = false;
                    foreach (DataColumn key in dt.PrimaryKey)
                    {
                        if (dtCopyColumn.ColumnName == key.ColumnName)
                        {
                            exist_key = true;
                            break;
                        }
                    }

                    if (!(exist_key))
                    {
                        remove_col_names.Add(dtCopyColumn.ColumnName);
                    }
                }

                foreach (String remove_col_name in remove_col_names)
                {
                    dtCopy.Columns.Remove(remove_col_name);
                    dtCopy.Columns.Add(remove_col_name);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }

            //WHERE式條件參數化，可更嚴謹限縮撈取資料範圍
            public static DataTable GetDataTable(int CaseID, ref SqlTransaction sqlTran)
            {
                // Widest filter: every sfwRecTop row of one CaseID, read on the transaction's
                // connection; for example CaseID 7 returns the rows of every SNo, FormID and
                // FormPK under case 7.
                SqlConnection sqlConn = sqlTran.Connection;

                SQLScript script = new SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "CaseID = @CaseID";

                DBParam param = new DBParam();
                param.Add("@CaseID", CaseID);

                DataTable dt = CtrlDB.ExecQuery(script, param, ref sqlConn, ref sqlTran);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dtCopyColumns = dtCopy.Columns;

                List<String> remove_col_names = new List<String>();
                foreach (DataColumn dtCopyColumn in dtCopyColumns)
                {
                    Boolean exist_key = false;
                    foreach (DataColumn key in dt.PrimaryKey)
                    {
                        if (dtCopyColumn.ColumnName == key.ColumnName)
                        {
                            exist_key = true;
                            break;
                        }
                    }

                    if (!(exist_key))
                    {
                        remove_col_names.Add(dtCopyColumn.ColumnName);
                    }
                }

                foreach (String remove_col_name in remove_col_names)
                {
                    dtCopy.Columns.Remove(remove_col_name);
                    dtCopy.Columns.Add(remove_col_name);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }

            /// <summary>
            /// CaseID-only filter without a transaction; the table still gets the full four-column
            /// key, so rows with different SNo values sit side by side under distinct keys.
            /// </summary>
            public static DataTable GetDataTable(int CaseID)
            {
                SQLScript script = new SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "CaseID = @CaseID";

                DBParam param = new DBParam();
                param.Add("@CaseID", CaseID);

                DataTable dt = CtrlDB.ExecQuery(script, param);
                dt.TableName = TableName;
                dt.PrimaryKey = GetPrimaryKey(ref dt);
                DataTable dtCopy = dt.Copy();
                dtCopy.TableName = "Copy_" + TableName;

                DataColumnCollection dtCopyColumns = dtCopy.Columns;

                List<String> remove_col_names = new List<String>();
                foreach (DataColumn dtCopyColumn in dtCopyColumns)
                {
                    Boolean exist_key = false;
                    foreach (DataColumn key in dt.PrimaryKey)
                    {
                        if (dtCopyColumn.ColumnName == key.ColumnName)
                        {
                            exist_key = true;
                            break;
                        }
                    }

                    if (!(exist_key))
                    {
                        remove_col_names.Add(dtCopyColumn.ColumnName);
                    }
                }

                foreach (String remove_col_name in remove_col_names)
                {
                    dtCopy.Columns.Remove(remove_col_name);
                    dtCopy.Columns.Add(remove_col_name);
                }

                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables.Add(dtCopy);

                return dt;
            }

            #region 資料庫異動

            //Insert(新增)，以傳回值fill歸屬欄位
            public static void Insert(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // Inserts row inside sqlTran; when CaseID is auto-increment in row's table, the
                // value the statement returns replaces the row's CaseID, so later statements in
                // the same transaction can use the database value.
                SqlConnection sqlConn = sqlTran.Connection;

                // The insert statement and its parameters come from row through CtrlSQLPack, so
                // row's columns and values decide what is written.
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);

                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }

            /// <summary>
            /// Insert without a caller transaction; the key write-back works the same way and
            /// likewise needs row.Table.PrimaryKey to be set whenever a result row comes back.
            /// </summary>
            public static void Insert(ref DataRow row)
            {
                SQLPack sqlPack = CtrlSQLPack.GetInsertSQLPack(row);
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPack.SQL, sqlPack.DBParam);

                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }

            //Update(修改)
            public static void Update(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // The update shares sqlTran's connection, so it is committed or rolled back with
                // the rest of that transaction.
                SqlConnection sqlConn = sqlTran.Connection;

                // CtrlSQLPack decides from row which columns and key values the update uses; row
                // is passed by ref but not replaced.
                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);
            }

            /// <summary>
            /// Update outside any caller transaction; no result is returned or read back.
            /// </summary>
            public static void Update(ref DataRow row)
            {
                SQLPack sqlPack = CtrlSQLPack.GetUpdateSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }

            //Delete(刪除)
            public static void Delete(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // Delete within sqlTran; row stays in its DataTable, so removing it locally is
                // left to the caller.
                SqlConnection sqlConn = sqlTran.Connection;

                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam, ref sqlConn, ref sqlTran);
            }

            /// <summary>
            /// Delete outside a transaction, built from row by CtrlSQLPack and run with
            /// ExecNonQuery.
            /// </summary>
            public static void Delete(ref DataRow row)
            {
                SQLPack sqlPack = CtrlSQLPack.GetDeleteSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPack.SQL, sqlPack.DBParam);
            }

            #endregion
        }
        #endregion class sfwRecTop
    }
    #endregion sfwSys
}

/*
 * Static data-access helpers nested in SysTable for the sfwPayable and sfwPayableUsers tables and
 * for the table behind the sfwLevelPassUsersDync class. Reads build a parameterised SELECT, run it
 * through CtrlDB.ExecQuery, name the result after the table and attach a key from the class's
 * GetPrimaryKey. Writes hand a DataRow to CtrlSQLPack, which produces the insert, update or delete
 * SQL and its parameters, and CtrlDB runs it. After an insert, SetAutoIncrementFieldValue copies
 * any returned value back into the row's first key column. Most operations come in pairs, one
 * running on a caller's SqlTransaction and one leaving the connection to CtrlDB.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

using TM.Controller;

namespace SELMEREN.SignFlow.DataAccessLayer.TableModel
{
    public partial class SysTable
    {
        #region ==== sfwLevelPassUsersDync ====
        public partial class sfwLevelPassUsersDync
        {
            #region ==== GetDataTable - 1 ====
            /// <summary>
            /// Reads every row whose FormID equals the argument inside the caller's transaction and
            /// returns them keyed by the columns from this class's GetPrimaryKey.
            /// </summary>
            public static DataTable GetDataTable(string FormID, ref SqlTransaction sqlTran)
            {
                // The statement has to run on the transaction's own connection, because SQL Server
                // refuses a command whose transaction belongs to a different connection.
                SqlConnection conn = sqlTran.Connection;
                // The SELECT, FROM, WHERE and filter fragments are passed to sql.SQL in that
                // order, and the table name comes from the class's TableName.
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID";
                // FormID is bound as the @FormID parameter, so its value never becomes part of the
                // SQL text.
                DBParam Param = new DBParam();
                Param.Add("@FormID", FormID);

                DataTable table = CtrlDB.ExecQuery(sql, Param, ref conn, ref sqlTran);
                // Naming the table and attaching the key lets callers use lookups such as
                // Rows.Find on the key columns. ADO.NET rejects the key assignment if two fetched
                // rows share the same key values.
                table.TableName = TableName;
                table.PrimaryKey = GetPrimaryKey(ref table);



                // The copy keeps the key columns where they are and then moves each non-key column
                // behind them. Names are gathered first and changed only afterwards, because
                // removing columns while enumerating the same collection would break the
                // enumeration.
                DataTable viewTable = table.Copy();
                viewTable.TableName = "Copy_" + TableName;
                DataColumnCollection cols = viewTable.Columns;
                List<string> orderList = new List<string>();

                foreach (DataColumn col in cols)
                {
                    bool isPK = false;
                    // A column counts as a key when its name matches a column in table.PrimaryKey.
                    // The == comparison is case-sensitive.
                    foreach (DataColumn pk in table.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPK = true;
                            break;
                        }
                    }
                    if (!isPK)
                    {
                        orderList.Add(col.ColumnName);
                    }
                }
                foreach (string colName in orderList)
                {
                    // Remove followed by Add(name) puts that column at the end of the collection.
                    // For example, columns A, CaseID, B, FormID, FormPK end up as CaseID, FormID,
                    // FormPK, A, B.
                    viewTable.Columns.Remove(colName);
                    viewTable.Columns.Add(colName);
                }

                // Only a copy of the returned table goes into this DataSet, so ADO.NET lets a
                // caller add the returned table to a set of its own.
                DataSet set = new DataSet();
                set.Tables.Add(table.Copy());
                set.Tables.Add(viewTable);

                return table;
            }
            #endregion
            #region ==== GetDataTable - 2 ====
            /// <summary>
            /// Same read and column handling as the transactional overload. CtrlDB.ExecQuery
            /// receives no connection or transaction here, so connection handling is left to
            /// CtrlDB.
            /// </summary>
            public static DataTable GetDataTable(string FormID)
            {


                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID";
                DBParam Param = new DBParam();
                Param.Add("@FormID", FormID);

                DataTable table = CtrlDB.ExecQuery(sql, Param);
                table.TableName = TableName;
                table.PrimaryKey = GetPrimaryKey(ref table);



                DataTable viewTable = table.Copy();
                viewTable.TableName = "Copy_" + TableName;
                DataColumnCollection cols = viewTable.Columns;
                List<string> orderList = new List<string>();

                foreach (DataColumn col in cols)
                {
                    bool isPK = false;
                    foreach (DataColumn pk in table.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPK = true;
                            break;
                        }
                    }
                    if (!isPK)
                    {
                        orderList.Add(col.ColumnName);
                    }
                }
                foreach (string colName in orderList)
                {
                    viewTable.Columns.Remove(colName);
                    viewTable.Columns.Add(colName);
                }

                DataSet set = new DataSet();
                set.Tables.Add(table.Copy());
                set.Tables.Add(viewTable);

                return table;
            }
            #endregion


            #region ==== Insert - 1 ====
            /// <summary>
            /// Inserts the row with SQL that CtrlSQLPack builds from the row's values, on the
            /// caller's transaction. Committing or rolling back stays with whoever owns sqlTran.
            /// </summary>
            public static void Insert(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection conn = sqlTran.Connection;

                // The pack carries both the statement text and its parameters, so the two always
                // travel together to CtrlDB.
                SQLPack pack = CtrlSQLPack.GetInsertSQLPack(row);

                // ExecQuery is used rather than ExecNonQuery so that any result set produced by
                // the insert reaches SetAutoIncrementFieldValue.
                DataTable table =
                CtrlDB.ExecQuery(pack.SQL, pack.DBParam, ref conn, ref sqlTran);

                // When the result holds a row and the row's first key column is auto-increment,
                // the caller's DataRow receives the returned value here. An empty result leaves
                // the row unchanged.
                SetAutoIncrementFieldValue(ref table, ref row);
            }
            #endregion
            #region ==== Insert - 2 ====
            /// <summary>
            /// Non-transactional insert: same SQL building and key write-back, with the connection
            /// left to CtrlDB.
            /// </summary>
            public static void Insert(ref DataRow row)
            {
                SQLPack pack =
                CtrlSQLPack.GetInsertSQLPack(row);

                DataTable table =
                CtrlDB.ExecQuery(pack.SQL, pack.DBParam);

                SetAutoIncrementFieldValue(ref table, ref row);
            }
            #endregion

            #region ==== Update - 1 ====
            /// <summary>
            /// Updates the database row matching this DataRow using SQL built by CtrlSQLPack, on
            /// the transaction's connection. ExecNonQuery returns no data, so nothing flows back
            /// into row.
            /// </summary>
            public static void Update(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection conn = sqlTran.Connection;

                SQLPack pack =
                    CtrlSQLPack.GetUpdateSQLPack(row);

                CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam, ref conn, ref sqlTran);
            }
            #endregion
            #region ==== Update - 2 ====
            /// <summary>
            /// Non-transactional update with the same SQL building as the overload above.
            /// </summary>
            public static void Update(ref DataRow row)
            {
                SQLPack pack =
                    CtrlSQLPack.GetUpdateSQLPack(row);

                CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam);
            }
            #endregion

            #region ==== Delete - 1 ====
            /// <summary>
            /// Deletes the database row matching this DataRow, on the transaction's connection. The
            /// DataRow object itself is not removed from its DataTable here.
            /// </summary>
            public static void Delete(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection conn = sqlTran.Connection;

                SQLPack pack =
                    CtrlSQLPack.GetDeleteSQLPack(row);

                CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam, ref conn, ref sqlTran);
            }
            #endregion
            #region ==== Delete - 2 ====
            /// <summary>
            /// Non-transactional delete with the same SQL building as the overload above.
            /// </summary>
            public static void Delete(ref DataRow row)
            {
                SQLPack pack =
                    CtrlSQLPack.GetDeleteSQLPack(row);

                CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam);
            }
            #endregion

        }
        #endregion
        #region ==== sfwPayable ====
        /// <summary>
        /// Static helpers for the sfwPayable table, whose key is CaseID, FormID and FormPK
        /// together. Every read here attaches that three-column key, and every write goes through
        /// SQL built by CtrlSQLPack.
        /// </summary>
        public class sfwPayable
        {
            /// <summary>
            /// Single source for the name used in each FROM clause, as the DataTable name, and in
            /// the "Copy_" view-table name.
            /// </summary>
            public static string TableName
            {
                get { return "sfwPayable"; }
            }

            /// <summary>
            /// Each access runs a TOP 0 query, which returns the table's columns with no rows and
            /// with the key already attached. A new table and a new database round trip come with
            /// every read, so new rows for Insert can be built from one fetched instance.
            /// </summary>
            public static DataTable EmptyTable
            {
                get
                {
                    SQLScript sql = new SQLScript();
                    sql.SQL = "SELECT TOP 0 * ";
                    sql.SQL = string.Format("FROM {0}", TableName);

                    DataTable table = CtrlDB.ExecQuery(sql);
                    table.TableName = TableName;
                    table.PrimaryKey = GetPrimaryKey(ref table);

                    return table;
                }
            }


            #region ==== GetPrimaryKey ====
            /// <summary>
            /// Key order matters here. Index 0 is CaseID, the only key column
            /// SetAutoIncrementFieldValue can fill. The Columns indexer returns null for a name the
            /// table lacks, so a result without one of these columns gives a null entry.
            /// </summary>
            private static DataColumn[] GetPrimaryKey(ref DataTable dt)
            {
                DataColumn[] keys = new DataColumn[3];

                keys[0] = dt.Columns["CaseID"];
                keys[1] = dt.Columns["FormID"];
                keys[2] = dt.Columns["FormPK"];
                return keys;
            }
            #endregion
            #region ==== SetAutoIncrementFieldValue ====
            /// <summary>
            /// Copies the first cell of the insert result's first row into the row's first key
            /// column. For a table keyed by GetPrimaryKey, a result whose [0][0] is 57 sets
            /// row["CaseID"] to 57.
            /// </summary>
            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                if (dtQuery.Rows.Count > 0)
                {
                    // row.Table.PrimaryKey must hold at least one column, for example from
                    // EmptyTable or GetDataRow, because index 0 is read without a length check.
                    // Only a column marked AutoIncrement on that table is filled.
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        // Writing to a read-only column throws, so the flag is cleared for this
                        // single assignment and set again afterwards. The column ends up read-only
                        // even if it was writable before.
                        row.Table.PrimaryKey[0].ReadOnly = false;

                        row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];

                        row.Table.PrimaryKey[0].ReadOnly = true;
                    }
                }
            }
            #endregion

            #region ==== 取得指定筆數的資料表 SQL: 依 PKey - 1 ====
            /// <summary>
            /// Filters on all three key columns inside the caller's transaction. The result holds
            /// the one matching row or none, and it is returned as a DataTable rather than a single
            /// row.
            /// </summary>
            public static DataTable GetDataRow(Int32 CaseID, string FormID, string FormPK, ref SqlTransaction sqlTran)
            {
                // The transaction's own connection is required for the command to join that
                // transaction.
                SqlConnection conn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                // All three key values are bound as parameters. CaseID is passed as Int32, and
                // FormID and FormPK as strings.
                sql.SQL = "CaseID = @CaseID AND FormID = @FormID AND FormPK = @FormPK";
                DBParam Param = new DBParam();
                Param.Add("@CaseID", CaseID);
                Param.Add("@FormID", FormID);
                Param.Add("@FormPK", FormPK);

                DataTable table = CtrlDB.ExecQuery(sql, Param, ref conn, ref sqlTran);
                table.TableName = TableName;
                // If the key columns are not unique in the fetched rows, ADO.NET rejects this key
                // assignment.
                table.PrimaryKey = GetPrimaryKey(ref table);



                // Same column reordering as elsewhere in this file: the three key columns come
                // first and the other columns follow in their original order.
                DataTable viewTable = table.Copy();
                viewTable.TableName = "Copy_" + TableName;
                DataColumnCollection cols = viewTable.Columns;
                List<string> orderList = new List<string>();

                foreach (DataColumn col in cols)
                {
                    bool isPK = false;
                    foreach (DataColumn pk in table.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPK = true;
                            break;
                        }
                    }
                    if (!isPK)
                    {
                        orderList.Add(col.ColumnName);
                    }
                }
                foreach (string colName in orderList)
                {
                    viewTable.Columns.Remove(colName);
                    viewTable.Columns.Add(colName);
                }

                // Only a copy of the returned table goes into this DataSet. ADO.NET lets a table
                // belong to only one DataSet, so the returned table is left free for a caller's
                // set.
                DataSet set = new DataSet();
                set.Tables.Add(table.Copy());
                set.Tables.Add(viewTable);

                return table;
            }
            #endregion
            #region ==== 取得指定筆數的資料表 SQL: 依 PKey - 2 ====
            /// <summary>
            /// Non-transactional lookup by the full key, with the connection left to CtrlDB. An
            /// unmatched key leaves the returned table without rows.
            /// </summary>
            public static DataTable GetDataRow(Int32 CaseID, string FormID, string FormPK)
            {


                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "CaseID = @CaseID AND FormID = @FormID AND FormPK = @FormPK";
                DBParam Param = new DBParam();
                Param.Add("@CaseID", CaseID);
                Param.Add("@FormID", FormID);
                Param.Add("@FormPK", FormPK);

                DataTable table = CtrlDB.ExecQuery(sql, Param);
                table.TableName = TableName;
                table.PrimaryKey = GetPrimaryKey(ref table);



                DataTable viewTable = table.Copy();
                viewTable.TableName = "Copy_" + TableName;
                DataColumnCollection cols = viewTable.Columns;
                List<string> orderList = new List<string>();

                foreach (DataColumn col in cols)
                {
                    bool isPK = false;
                    foreach (DataColumn pk in table.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPK = true;
                            break;
                        }
                    }
                    if (!isPK)
                    {
                        orderList.Add(col.ColumnName);
                    }
                }
                foreach (string colName in orderList)
                {
                    viewTable.Columns.Remove(colName);
                    viewTable.Columns.Add(colName);
                }

                DataSet set = new DataSet();
                set.Tables.Add(table.Copy());
                set.Tables.Add(viewTable);

                return table;
            }
            #endregion



            #region ==== GetDataTable - 1 ====
            /// <summary>
            /// Returns every row for one CaseID and FormID pair, which can span any number of
            /// FormPK values, inside the caller's transaction.
            /// </summary>
            public static DataTable GetDataTable(Int32 CaseID, string FormID, ref SqlTransaction sqlTran)
            {
                SqlConnection conn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                // Two of the three key columns are filtered, so the attached key still tells the
                // returned rows apart by FormPK.
                sql.SQL = "CaseID = @CaseID AND FormID = @FormID";
                DBParam Param = new DBParam();
                Param.Add("@CaseID", CaseID);
                Param.Add("@FormID", FormID);

                DataTable table = CtrlDB.ExecQuery(sql, Param, ref conn, ref sqlTran);
                table.TableName = TableName;
                table.PrimaryKey = GetPrimaryKey(ref table);



                DataTable viewTable = table.Copy();
                viewTable.TableName = "Copy_" + TableName;
                DataColumnCollection cols = viewTable.Columns;
                List<string> orderList = new List<string>();

                foreach (DataColumn col in cols)
                {
                    bool isPK = false;
                    foreach (DataColumn pk in table.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPK = true;
                            break;
                        }
                    }
                    if (!isPK)
                    {
                        orderList.Add(col.ColumnName);
                    }
                }
                foreach (string colName in orderList)
                {
                    viewTable.Columns.Remove(colName);
                    viewTable.Columns.Add(colName);
                }

                DataSet set = new DataSet();
                set.Tables.Add(table.Copy());
                set.Tables.Add(viewTable);

                return table;
            }
            #endregion
            #region ==== GetDataTable - 2 ====
            /// <summary>
            /// Non-transactional read of every row for one CaseID and FormID pair.
            /// </summary>
            public static DataTable GetDataTable(Int32 CaseID, string FormID)
            {


                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "CaseID = @CaseID AND FormID = @FormID";
                DBParam Param = new DBParam();
                Param.Add("@CaseID", CaseID);
                Param.Add("@FormID", FormID);

                DataTable table = CtrlDB.ExecQuery(sql, Param);
                table.TableName = TableName;
                table.PrimaryKey = GetPrimaryKey(ref table);



                DataTable viewTable = table.Copy();
                viewTable.TableName = "Copy_" + TableName;
                DataColumnCollection cols = viewTable.Columns;
                List<string> orderList = new List<string>();

                foreach (DataColumn col in cols)
                {
                    bool isPK = false;
                    foreach (DataColumn pk in table.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPK = true;
                            break;
                        }
                    }
                    if (!isPK)
                    {
                        orderList.Add(col.ColumnName);
                    }
                }
                foreach (string colName in orderList)
                {
                    viewTable.Columns.Remove(colName);
                    viewTable.Columns.Add(colName);
                }

                DataSet set = new DataSet();
                set.Tables.Add(table.Copy());
                set.Tables.Add(viewTable);

                return table;
            }
            #endregion
            #region ==== GetDataTable - 3 ====
            /// <summary>
            /// Widest read in this class: every row for the CaseID across all FormID and FormPK
            /// values, inside the caller's transaction.
            /// </summary>
            public static DataTable GetDataTable(Int32 CaseID, ref SqlTransaction sqlTran)
            {
                SqlConnection conn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "CaseID = @CaseID";
                DBParam Param = new DBParam();
                Param.Add("@CaseID", CaseID);

                DataTable table = CtrlDB.ExecQuery(sql, Param, ref conn, ref sqlTran);
                table.TableName = TableName;
                // The full three-column key is attached even though only CaseID is filtered, so
                // rows stay distinguishable by FormID and FormPK.
                table.PrimaryKey = GetPrimaryKey(ref table);



                DataTable viewTable = table.Copy();
                viewTable.TableName = "Copy_" + TableName;
                DataColumnCollection cols = viewTable.Columns;
                List<string> orderList = new List<string>();

                foreach (DataColumn col in cols)
                {
                    bool isPK = false;
                    foreach (DataColumn pk in table.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPK = true;
                            break;
                        }
                    }
                    if (!isPK)
                    {
                        orderList.Add(col.ColumnName);
                    }
                }
                foreach (string colName in orderList)
                {
                    viewTable.Columns.Remove(colName);
                    viewTable.Columns.Add(colName);
                }

                DataSet set = new DataSet();
                set.Tables.Add(table.Copy());
                set.Tables.Add(viewTable);

                return table;
            }
            #endregion
            #region ==== GetDataTable - 4 ====
            /// <summary>
            /// Non-transactional read of every row for one CaseID.
            /// </summary>
            public static DataTable GetDataTable(Int32 CaseID)
            {

                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "CaseID = @CaseID";
                DBParam Param = new DBParam();
                Param.Add("@CaseID", CaseID);

                DataTable table = CtrlDB.ExecQuery(sql, Param);
                table.TableName = TableName;
                table.PrimaryKey = GetPrimaryKey(ref table);



                DataTable viewTable = table.Copy();
                viewTable.TableName = "Copy_" + TableName;
                DataColumnCollection cols = viewTable.Columns;
                List<string> orderList = new List<string>();

                foreach (DataColumn col in cols)
                {
                    bool isPK = false;
                    foreach (DataColumn pk in table.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPK = true;
                            break;
                        }
                    }
                    if (!isPK)
                    {
                        orderList.Add(col.ColumnName);
                    }
                }
                foreach (string colName in orderList)
                {
                    viewTable.Columns.Remove(colName);
                    viewTable.Columns.Add(colName);
                }

                DataSet set = new DataSet();
                set.Tables.Add(table.Copy());
                set.Tables.Add(viewTable);

                return table;
            }
            #endregion


            #region ==== Insert - 1 ====
            /// <summary>
            /// Inserts within the caller's transaction. Because CaseID is the first key column, a
            /// returned value lands in row["CaseID"] when that column is auto-increment.
            /// </summary>
            public static void Insert(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection conn = sqlTran.Connection;

                SQLPack pack = CtrlSQLPack.GetInsertSQLPack(row);

                // ExecQuery is used so that a value returned by the insert can be written back
                // into the row.
                DataTable table =
                CtrlDB.ExecQuery(pack.SQL, pack.DBParam, ref conn, ref sqlTran);

                SetAutoIncrementFieldValue(ref table, ref row);
            }
            #endregion
            #region ==== Insert - 2 ====
            /// <summary>
            /// Non-transactional insert with the same CaseID write-back rule as the overload above.
            /// </summary>
            public static void Insert(ref DataRow row)
            {
                SQLPack pack =
                CtrlSQLPack.GetInsertSQLPack(row);

                DataTable table =
                CtrlDB.ExecQuery(pack.SQL, pack.DBParam);

                SetAutoIncrementFieldValue(ref table, ref row);
            }
            #endregion

            #region ==== Update - 1 ====
            /// <summary>
            /// Updates the matching sfwPayable row inside the caller's transaction. No values are
            /// read back into row.
            /// </summary>
            public static void Update(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection conn = sqlTran.Connection;

                SQLPack pack =
                    CtrlSQLPack.GetUpdateSQLPack(row);

                CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam, ref conn, ref sqlTran);
            }
            #endregion
            #region ==== Update - 2 ====
            /// <summary>
            /// Non-transactional update with the same SQL building as the overload above.
            /// </summary>
            public static void Update(ref DataRow row)
            {
                SQLPack pack =
                    CtrlSQLPack.GetUpdateSQLPack(row);

                CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam);
            }
            #endregion

            #region ==== Delete - 1 ====
            /// <summary>
            /// Deletes the matching sfwPayable row inside the caller's transaction, using SQL that
            /// CtrlSQLPack builds from the row.
            /// </summary>
            public static void Delete(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection conn = sqlTran.Connection;

                SQLPack pack =
                    CtrlSQLPack.GetDeleteSQLPack(row);

                CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam, ref conn, ref sqlTran);
            }
            #endregion
            #region ==== Delete - 2 ====
            /// <summary>
            /// Non-transactional delete with the same SQL building as the overload above.
            /// </summary>
            public static void Delete(ref DataRow row)
            {
                SQLPack pack =
                    CtrlSQLPack.GetDeleteSQLPack(row);

                CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam);
            }
            #endregion

        }
        #endregion
        #region ==== sfwPayableUsers ====
        public partial class sfwPayableUsers
        {
            /// <summary>
            /// Single source for this table's name in FROM clauses, DataTable names and the "Copy_"
            /// view-table name.
            /// </summary>
            public static string TableName
            {
                get { return "sfwPayableUsers"; }
            }

            /// <summary>
            /// Each read runs a fresh TOP 0 query and returns the table's columns with no rows and
            /// with the FormID and payCode key attached.
            /// </summary>
            public static DataTable EmptyTable
            {
                get
                {
                    SQLScript sql = new SQLScript();
                    sql.SQL = "SELECT TOP 0 * ";
                    sql.SQL = string.Format("FROM {0}", TableName);

                    DataTable table = CtrlDB.ExecQuery(sql);
                    table.TableName = TableName;
                    table.PrimaryKey = GetPrimaryKey(ref table);

                    return table;
                }
            }

            
            #region ==== GetPrimaryKey ====
            /// <summary>
            /// Two-column key, FormID then payCode. FormID at index 0 is the column
            /// SetAutoIncrementFieldValue checks. A missing column gives a null entry, because the
            /// Columns indexer returns null for unknown names.
            /// </summary>
            private static DataColumn[] GetPrimaryKey(ref DataTable dt)
            {
                DataColumn[] keys = new DataColumn[2];

                keys[0] = dt.Columns["FormID"];
                keys[1] = dt.Columns["payCode"];
                return keys;
            }
            #endregion
            #region ==== SetAutoIncrementFieldValue ====
            /// <summary>
            /// Same write-back rule as in sfwPayable, except that the first key column here is
            /// FormID. It is filled only when the result has a row and FormID is marked
            /// AutoIncrement.
            /// </summary>
            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                if (dtQuery.Rows.Count > 0)
                {
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        // The read-only flag is lifted only around the single assignment, and the
                        // column is left read-only afterwards whatever its earlier state.
                        row.Table.PrimaryKey[0].ReadOnly = false;

                        row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];

                        row.Table.PrimaryKey[0].ReadOnly = true;
                    }
                }
            }
            #endregion

            #region ==== 取得指定筆數的資料表 SQL: 依 PKey - 1 ====
            /// <summary>
            /// Looks up by FormID and payCode, the whole key, inside the caller's transaction. At
            /// most one row comes back under the attached key.
            /// </summary>
            public static DataTable GetDataRow(string FormID, string payCode, ref SqlTransaction sqlTran)
            {
                // The command runs on the transaction's connection so that it belongs to that
                // transaction.
                SqlConnection conn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                // Both key values are bound as string parameters, so neither is ever pasted into
                // the SQL text.
                sql.SQL = "FormID = @FormID AND payCode = @payCode";
                DBParam Param = new DBParam();
                Param.Add("@FormID", FormID);
                Param.Add("@payCode", payCode);

                DataTable table = CtrlDB.ExecQuery(sql, Param, ref conn, ref sqlTran);
                table.TableName = TableName;
                // ADO.NET rejects this key assignment if the fetched rows repeat a FormID and
                // payCode pair.
                table.PrimaryKey = GetPrimaryKey(ref table);



                // The key columns FormID and payCode stay first, and every other column is moved
                // behind them in its original order.
                DataTable viewTable = table.Copy();
                viewTable.TableName = "Copy_" + TableName;
                DataColumnCollection cols = viewTable.Columns;
                List<string> orderList = new List<string>();

                foreach (DataColumn col in cols)
                {
                    bool isPK = false;
                    foreach (DataColumn pk in table.PrimaryKey)
                    {
                        if (col.ColumnName == pk.ColumnName)
                        {
                            isPK = true;
                            break;
                        }
                    }
                    if (!isPK)
                    {
                        orderList.Add(col.ColumnName);
                    }
                }
                foreach (string colName in orderList)
                {
                    viewTable.Columns.Remove(colName);
                    viewTable.Columns.Add(colName);
                }

                // Only a copy of the returned table is attached to this DataSet, so the returned
                // table can join a caller's set.
                DataSet set = new DataSet();
                set.Tables.Add(table.Copy());
                set.Tables.Add(viewTable);

                return table;
            }
            #endregion
        }
        #endregion
    }
}

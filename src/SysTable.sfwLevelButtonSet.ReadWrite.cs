/*
 * Reads rows of the sfwLevelButtonSet table filtered by FormID, optionally narrowed by LevelID and
 * ActID, and writes single DataRows back through insert, update and delete packs built from each
 * row. Every operation has two overloads: one runs on the connection of a caller's SqlTransaction
 * so it joins that transaction, and the other passes no connection to CtrlDB. Each read names its
 * result after TableName, sets its PrimaryKey from GetPrimaryKey and returns it, after building a
 * copy beside it with the key columns moved first. Insert hands the command's returned rows, with
 * the row, to SetAutoIncrementFieldValue.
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
        public partial class sfwLevelButtonSet
        {
            /// <summary>
            /// Returns the rows whose FormID, LevelID and ActID equal the arguments, read on
            /// sqlTran's connection so the read sees changes already made in that transaction;
            /// sqlTran is dereferenced first, so a null transaction throws before any query runs.
            /// </summary>
            public static System.Data.DataTable GetDataRow(string FormID, string LevelID, string ActID, ref System.Data.SqlClient.SqlTransaction sqlTran)
            {
                //取得共享連接
                System.Data.SqlClient.SqlConnection conn = sqlTran.Connection;

                //建立SQL指令
                TM.Controller.SQLScript script = new TM.Controller.SQLScript();
                // The statement is given to the script in four assignments: the select list, FROM
                // with the table name, the WHERE keyword, then the filter. Only TableName is
                // formatted into the text; the three filter values stay as @-parameters.
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "FormID = @FormID AND LevelID = @LevelID AND ActID = @ActID";

                //建立SQL參數
                TM.Controller.DBParam param = new TM.Controller.DBParam();
                // Each name added here must match an @ name in the filter text above, so renaming
                // or adding a filter column means changing both places.
                param.Add("@FormID", FormID);
                param.Add("@LevelID", LevelID);
                param.Add("@ActID", ActID);

                //取得共享連接的Query
                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(script, param, ref conn, ref sqlTran);
                // Name and key are set before the copy is taken, so the copy inherits the key and
                // its name can be derived from TableName.
                result.TableName = TableName;
                // Setting PrimaryKey adds a unique constraint on the key columns, so if the query
                // returned two rows with equal key values this assignment throws.
                result.PrimaryKey = GetPrimaryKey(ref result);

                //* ---- ---- ---- ---- ---- 下兩行的可讓dataGridView綁定時PK欄位打勾 ---- ---- ---- ---- ---- *//
                System.Data.DataTable copyTable = result.Copy();
                // The Copy_ prefix keeps the two table names distinct, because both tables go into
                // one DataSet below and a DataSet rejects a second table with the same name.
                copyTable.TableName = "Copy_" + TableName;

                // 依照PrimaryKey的順序排序欄位
                System.Data.DataColumnCollection columns = copyTable.Columns;
                // This list collects the columns that are not part of the primary key.
                List<string> nonKeyColumns = new List<string>();
                // Each column is compared by name against every key column, so a key column is
                // left where it is and only the others are listed.
                foreach (System.Data.DataColumn c in columns)
                {
                    bool found = false;
                    foreach (System.Data.DataColumn pk in result.PrimaryKey)
                    {
                        if (c.ColumnName == pk.ColumnName)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        nonKeyColumns.Add(c.ColumnName);
                    }
                }
                // Names are collected first and moved in this separate loop because changing the
                // column collection while the first foreach walks it would throw. Removing a
                // column and adding it back by name puts it last, so key columns end up first in
                // their query order; e.g. A, K1, B, K2 becomes K1, K2, A, B. Add(name) creates a
                // new string column, not the removed one.
                foreach (var name in nonKeyColumns)
                {
                    copyTable.Columns.Remove(name);
                    copyTable.Columns.Add(name);
                }

                //* ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- *//
                System.Data.DataSet ds = new System.Data.DataSet();
                // Only a copy of result goes into this DataSet, so result keeps no DataSet parent
                // and a caller can add it to its own DataSet.
                ds.Tables.Add(result.Copy());
                ds.Tables.Add(copyTable);

                // The caller receives the keyed table in the query's own column order, not
                // copyTable.
                return result;
            }

            /// <summary>
            /// Same three-column read as above, but no connection or transaction is passed, so the
            /// command is not run on any caller transaction's connection.
            /// </summary>
            public static System.Data.DataTable GetDataRow(string FormID, string LevelID, string ActID)
            {
                //建立SQL指令
                TM.Controller.SQLScript script = new TM.Controller.SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "FormID = @FormID AND LevelID = @LevelID AND ActID = @ActID";

                //建立SQL參數
                TM.Controller.DBParam param = new TM.Controller.DBParam();
                param.Add("@FormID", FormID);
                param.Add("@LevelID", LevelID);
                param.Add("@ActID", ActID);

                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(script, param);
                result.TableName = TableName;
                // Equal key values among the returned rows make this assignment throw here too.
                result.PrimaryKey = GetPrimaryKey(ref result);

                //* ---- ---- ---- ---- ---- 下兩行的可讓dataGridView綁定時PK欄位打勾 ---- ---- ---- ---- ---- *//
                System.Data.DataTable copyTable = result.Copy();
                copyTable.TableName = "Copy_" + TableName;

                // 依照PrimaryKey的順序排序欄位
                System.Data.DataColumnCollection columns = copyTable.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (System.Data.DataColumn c in columns)
                {
                    bool found = false;
                    foreach (System.Data.DataColumn pk in result.PrimaryKey)
                    {
                        if (c.ColumnName == pk.ColumnName)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        nonKeyColumns.Add(c.ColumnName);
                    }
                }
                foreach (var name in nonKeyColumns)
                {
                    copyTable.Columns.Remove(name);
                    copyTable.Columns.Add(name);
                }

                //* ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- *//
                System.Data.DataSet ds = new System.Data.DataSet();
                ds.Tables.Add(result.Copy());
                ds.Tables.Add(copyTable);

                return result;
            }

            /// <summary>
            /// Returns the rows for one FormID and LevelID on sqlTran's connection; ActID is not
            /// filtered, so unlike GetDataRow this can return many rows.
            /// </summary>
            public static System.Data.DataTable GetDataTable(string FormID, string LevelID, ref System.Data.SqlClient.SqlTransaction sqlTran)
            {
                //取得共享連接
                System.Data.SqlClient.SqlConnection conn = sqlTran.Connection;

                //建立SQL指令
                TM.Controller.SQLScript script = new TM.Controller.SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                // Dropping the ActID condition widens the match; the rows must still be unique on
                // the key columns when PrimaryKey is set below.
                script.SQL = "FormID = @FormID AND LevelID = @LevelID";

                //建立SQL參數
                TM.Controller.DBParam param = new TM.Controller.DBParam();
                param.Add("@FormID", FormID);
                param.Add("@LevelID", LevelID);

                //取得共享連接的Query
                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(script, param, ref conn, ref sqlTran);
                result.TableName = TableName;
                result.PrimaryKey = GetPrimaryKey(ref result);

                //* ---- ---- ---- ---- ---- 下兩行的可讓dataGridView綁定時PK欄位打勾 ---- ---- ---- ---- ---- *//
                System.Data.DataTable copyTable = result.Copy();
                copyTable.TableName = "Copy_" + TableName;

                // 依照PrimaryKey的順序排序欄位
                System.Data.DataColumnCollection columns = copyTable.Columns;
                List<string> nonKeyColumns = new List<string>();
                // The loop works on whatever columns SELECT * returned, so a column added to the
                // database table is moved after the key columns with no code change.
                foreach (System.Data.DataColumn c in columns)
                {
                    bool found = false;
                    foreach (System.Data.DataColumn pk in result.PrimaryKey)
                    {
                        if (c.ColumnName == pk.ColumnName)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        nonKeyColumns.Add(c.ColumnName);
                    }
                }
                foreach (var name in nonKeyColumns)
                {
                    copyTable.Columns.Remove(name);
                    copyTable.Columns.Add(name);
                }

                //* ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- *//
                System.Data.DataSet ds = new System.Data.DataSet();
                ds.Tables.Add(result.Copy());
                ds.Tables.Add(copyTable);

                return result;
            }

            /// <summary>
            /// FormID and LevelID read without a transaction.
            /// </summary>
            public static System.Data.DataTable GetDataTable(string FormID, string LevelID)
            {
                //建立SQL指令
                TM.Controller.SQLScript script = new TM.Controller.SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "FormID = @FormID AND LevelID = @LevelID";

                //建立SQL參數
                TM.Controller.DBParam param = new TM.Controller.DBParam();
                param.Add("@FormID", FormID);
                param.Add("@LevelID", LevelID);

                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(script, param);
                result.TableName = TableName;
                // A duplicate key among the rows makes this assignment throw, as in the other
                // reads.
                result.PrimaryKey = GetPrimaryKey(ref result);

                //* ---- ---- ---- ---- ---- 下兩行的可讓dataGridView綁定時PK欄位打勾 ---- ---- ---- ---- ---- *//
                System.Data.DataTable copyTable = result.Copy();
                copyTable.TableName = "Copy_" + TableName;

                // 依照PrimaryKey的順序排序欄位
                System.Data.DataColumnCollection columns = copyTable.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (System.Data.DataColumn c in columns)
                {
                    bool found = false;
                    foreach (System.Data.DataColumn pk in result.PrimaryKey)
                    {
                        if (c.ColumnName == pk.ColumnName)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        nonKeyColumns.Add(c.ColumnName);
                    }
                }
                foreach (var name in nonKeyColumns)
                {
                    copyTable.Columns.Remove(name);
                    copyTable.Columns.Add(name);
                }

                //* ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- *//
                System.Data.DataSet ds = new System.Data.DataSet();
                ds.Tables.Add(result.Copy());
                ds.Tables.Add(copyTable);

                return result;
            }

            /// <summary>
            /// Widest transactional read: every row for one FormID, across all LevelID and ActID
            /// values.
            /// </summary>
            public static System.Data.DataTable GetDataTable(string FormID, ref System.Data.SqlClient.SqlTransaction sqlTran)
            {
                //取得共享連接
                System.Data.SqlClient.SqlConnection conn = sqlTran.Connection;

                //建立SQL指令
                TM.Controller.SQLScript script = new TM.Controller.SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                // With the filter on FormID alone, @FormID is the only parameter the command
                // needs.
                script.SQL = "FormID = @FormID";

                //建立SQL參數
                TM.Controller.DBParam param = new TM.Controller.DBParam();
                param.Add("@FormID", FormID);

                //取得共享連接的Query
                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(script, param, ref conn, ref sqlTran);
                result.TableName = TableName;
                result.PrimaryKey = GetPrimaryKey(ref result);

                //* ---- ---- ---- ---- ---- 下兩行的可讓dataGridView綁定時PK欄位打勾 ---- ---- ---- ---- ---- *//
                System.Data.DataTable copyTable = result.Copy();
                copyTable.TableName = "Copy_" + TableName;

                // 依照PrimaryKey的順序排序欄位
                System.Data.DataColumnCollection columns = copyTable.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (System.Data.DataColumn c in columns)
                {
                    bool found = false;
                    foreach (System.Data.DataColumn pk in result.PrimaryKey)
                    {
                        if (c.ColumnName == pk.ColumnName)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        nonKeyColumns.Add(c.ColumnName);
                    }
                }
                foreach (var name in nonKeyColumns)
                {
                    copyTable.Columns.Remove(name);
                    copyTable.Columns.Add(name);
                }

                //* ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- *//
                System.Data.DataSet ds = new System.Data.DataSet();
                ds.Tables.Add(result.Copy());
                ds.Tables.Add(copyTable);

                return result;
            }

            /// <summary>
            /// FormID-only read without a transaction.
            /// </summary>
            public static System.Data.DataTable GetDataTable(string FormID)
            {
                //建立SQL指令
                TM.Controller.SQLScript script = new TM.Controller.SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "FormID = @FormID";

                //建立SQL參數
                TM.Controller.DBParam param = new TM.Controller.DBParam();
                param.Add("@FormID", FormID);

                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(script, param);
                result.TableName = TableName;
                result.PrimaryKey = GetPrimaryKey(ref result);

                //* ---- ---- ---- ---- ---- 下兩行的可讓dataGridView綁定時PK欄位打勾 ---- ---- ---- ---- ---- *//
                System.Data.DataTable copyTable = result.Copy();
                copyTable.TableName = "Copy_" + TableName;

                // 依照PrimaryKey的順序排序欄位
                System.Data.DataColumnCollection columns = copyTable.Columns;
                List<string> nonKeyColumns = new List<string>();
                foreach (System.Data.DataColumn c in columns)
                {
                    bool found = false;
                    foreach (System.Data.DataColumn pk in result.PrimaryKey)
                    {
                        if (c.ColumnName == pk.ColumnName)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        nonKeyColumns.Add(c.ColumnName);
                    }
                }
                foreach (var name in nonKeyColumns)
                {
                    copyTable.Columns.Remove(name);
                    copyTable.Columns.Add(name);
                }

                //* ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- *//
                System.Data.DataSet ds = new System.Data.DataSet();
                ds.Tables.Add(result.Copy());
                ds.Tables.Add(copyTable);

                return result;
            }

            #region ==== C R U D Function ====

            /// <summary>
            /// Inserts row on sqlTran's connection. The pack is built from row's current values, so
            /// row must be filled before this call. ExecQuery, not ExecNonQuery, runs the insert so
            /// that rows the statement returns land in result for SetAutoIncrementFieldValue.
            /// </summary>
            public static void Insert(ref System.Data.DataRow row, ref System.Data.SqlClient.SqlTransaction sqlTran)
            {
                //取得共享連接
                System.Data.SqlClient.SqlConnection conn = sqlTran.Connection;
                //取得InsertSQLPack
                TM.Controller.SQLPack pack = TM.Controller.CtrlSQLPack.GetInsertSQLPack(row);

                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(pack.SQL, pack.DBParam, ref conn, ref sqlTran);

                //* Auto Increment InitialValue at DataRow Object *//
                SetAutoIncrementFieldValue(ref result, ref row);
            }

            /// <summary>
            /// Same insert without a transaction; row is only written after ExecQuery has returned.
            /// </summary>
            public static void Insert(ref System.Data.DataRow row)
            {
                //取得InsertSQLPack
                TM.Controller.SQLPack pack = TM.Controller.CtrlSQLPack.GetInsertSQLPack(row);

                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(pack.SQL, pack.DBParam);

                //* Auto Increment InitialValue at DataRow Object *//
                SetAutoIncrementFieldValue(ref result, ref row);
            }

            /// <summary>
            /// Runs the update pack built from row on sqlTran's connection; ExecNonQuery returns
            /// nothing, so no value is read back into row here.
            /// </summary>
            public static void Update(ref System.Data.DataRow row, ref System.Data.SqlClient.SqlTransaction sqlTran)
            {
                //取得共享連接
                System.Data.SqlClient.SqlConnection conn = sqlTran.Connection;
                //取得UpdateSQLPack
                TM.Controller.SQLPack pack = TM.Controller.CtrlSQLPack.GetUpdateSQLPack(row);

                TM.Controller.CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam, ref conn, ref sqlTran);
            }

            /// <summary>
            /// Update without a transaction; CtrlDB gets only the SQL and its parameters.
            /// </summary>
            public static void Update(ref System.Data.DataRow row)
            {
                //取得UpdateSQLPack
                TM.Controller.SQLPack pack = TM.Controller.CtrlSQLPack.GetUpdateSQLPack(row);

                TM.Controller.CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam);
            }

            /// <summary>
            /// Runs the delete pack built from row on sqlTran's connection, so the deletion is part
            /// of that transaction.
            /// </summary>
            public static void Delete(ref System.Data.DataRow row, ref System.Data.SqlClient.SqlTransaction sqlTran)
            {
                //取得共享連接
                System.Data.SqlClient.SqlConnection conn = sqlTran.Connection;
                //取得DeleteSQLPack
                TM.Controller.SQLPack pack = TM.Controller.CtrlSQLPack.GetDeleteSQLPack(row);

                TM.Controller.CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam, ref conn, ref sqlTran);
            }

            /// <summary>
            /// Delete without a transaction; like Update, nothing comes back from the database to
            /// the row.
            /// </summary>
            public static void Delete(ref System.Data.DataRow row)
            {
                //取得DeleteSQLPack
                TM.Controller.SQLPack pack = TM.Controller.CtrlSQLPack.GetDeleteSQLPack(row);

                TM.Controller.CtrlDB.ExecNonQuery(pack.SQL, pack.DBParam);
            }

            #endregion
        }
    }
}

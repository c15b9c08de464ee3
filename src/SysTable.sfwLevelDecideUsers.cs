/*
 * Provides the sfwLevelDecideUsers table model: its name, a schema-only table, a four-column key
 * of FormID, LevelID, payCode and ReplaceFlag, and reads filtered by all four or by the first
 * three of those columns. Each read builds a parameterised SELECT, runs it through CtrlDB either
 * on a caller's transaction connection or without one, then names the result and sets its key from
 * GetPrimaryKey. SetAutoIncrementFieldValue copies the first cell of a query result into a row's
 * first key column when that column auto-increments. As in the other reads, a copy with the key
 * columns moved first is built beside the returned table.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using TM.Controller;

namespace SELMEREN.SignFlow.DataAccessLayer.TableModel
{
    public partial class SysTable
    {
        public partial class sfwLevelDecideUsers
        {
            /// <summary>
            /// Every query here formats this name into its FROM clause, and every result takes it
            /// as its TableName.
            /// </summary>
            public static string TableName { get { return "sfwLevelDecideUsers"; } }

            /// <summary>
            /// Each access runs a TOP 0 query, so it costs a database round trip and yields a new
            /// table with the database table's columns and no rows; two reads give two independent
            /// tables.
            /// </summary>
            public static System.Data.DataTable EmptyTable
            {
                get
                {
                    TM.Controller.SQLScript script = new TM.Controller.SQLScript();
                    script.SQL = "SELECT TOP 0 * ";
                    script.SQL = string.Format("FROM {0}", TableName);

                    System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(script);
                    result.TableName = TableName;
                    result.PrimaryKey = GetPrimaryKey(ref result);

                    return result;
                }
            }

            /// <summary>
            /// The array order sets key order: FormID, LevelID, payCode, ReplaceFlag.
            /// dt.Columns[name] gives null for a column dt lacks, so dt must hold all four columns
            /// for the key to be complete.
            /// </summary>
            private static System.Data.DataColumn[] GetPrimaryKey(ref System.Data.DataTable dt)
            {
                System.Data.DataColumn[] pks = new System.Data.DataColumn[4];
                pks[0] = dt.Columns["FormID"];
                pks[1] = dt.Columns["LevelID"];
                pks[2] = dt.Columns["payCode"];
                pks[3] = dt.Columns["ReplaceFlag"];

                return pks;
            }

            private static void SetAutoIncrementFieldValue(ref System.Data.DataTable dtQuery, ref System.Data.DataRow row)
            {
                // With no returned row there is no value to copy, so row stays as it was.
                if (dtQuery.Rows.Count > 0)
                {
                    // Only the first key column is checked, which is FormID when the key came from
                    // GetPrimaryKey; a table with no key makes PrimaryKey[0] throw. Writing a
                    // read-only column throws, so the flag is lifted, the first cell of the first
                    // returned row is copied, e.g. 57, and the flag is then set to true whatever
                    // it was before.
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        //設定PrimaryKey為可被修改
                        row.Table.PrimaryKey[0].ReadOnly = false;
                        //將 Auto Increment InitialValue 設定給 DataRow Row
                        row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];
                        //設定PrimaryKey為唯讀
                        row.Table.PrimaryKey[0].ReadOnly = true;
                    }
                }
            }


            /// <summary>
            /// Reads by the full four-column key on sqlTran's connection. The filter fixes every
            /// key column, so all returned rows share one key and a second row would make the
            /// PrimaryKey assignment throw; in practice the result holds zero or one row.
            /// </summary>
            public static System.Data.DataTable GetDataRow(string FormID, string LevelID, string payCode, string ReplaceFlag, ref System.Data.SqlClient.SqlTransaction sqlTran)
            {
                //取得共享連接
                System.Data.SqlClient.SqlConnection conn = sqlTran.Connection;

                //建立SQL指令
                TM.Controller.SQLScript script = new TM.Controller.SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                // The filter names the key columns in GetPrimaryKey's order; each @ name needs its
                // matching param.Add below.
                script.SQL = "FormID = @FormID AND LevelID = @LevelID AND payCode = @payCode AND ReplaceFlag = @ReplaceFlag";

                //建立SQL參數
                TM.Controller.DBParam param = new TM.Controller.DBParam();
                param.Add("@FormID", FormID);
                param.Add("@LevelID", LevelID);
                param.Add("@payCode", payCode);
                param.Add("@ReplaceFlag", ReplaceFlag);

                //取得共享連接的Query
                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(script, param, ref conn, ref sqlTran);
                result.TableName = TableName;
                // GetPrimaryKey finds the four columns by name, so the SELECT * result must
                // contain all of them.
                result.PrimaryKey = GetPrimaryKey(ref result);

                //* ---- ---- ---- ---- ---- 下兩行的可讓dataGridView綁定時PK欄位打勾 ---- ---- ---- ---- ---- *//
                System.Data.DataTable copyTable = result.Copy();
                copyTable.TableName = "Copy_" + TableName;

                // 依照PrimaryKey的順序排序欄位
                System.Data.DataColumnCollection columns = copyTable.Columns;
                List<string> nonKeyColumns = new List<string>();
                // Here every column other than FormID, LevelID, payCode and ReplaceFlag is moved
                // after the key columns, which keep the order the query returned them in.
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
                // Only a copy of the returned table goes into this local DataSet, so a caller can
                // add the returned table to another DataSet.
                ds.Tables.Add(result.Copy());
                ds.Tables.Add(copyTable);

                return result;
            }

            /// <summary>
            /// Four-column read without a transaction; as above, at most one row can pass the key
            /// assignment.
            /// </summary>
            public static System.Data.DataTable GetDataRow(string FormID, string LevelID, string payCode, string ReplaceFlag)
            {
                //建立SQL指令
                TM.Controller.SQLScript script = new TM.Controller.SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "FormID = @FormID AND LevelID = @LevelID AND payCode = @payCode AND ReplaceFlag = @ReplaceFlag";

                //建立SQL參數
                TM.Controller.DBParam param = new TM.Controller.DBParam();
                param.Add("@FormID", FormID);
                param.Add("@LevelID", LevelID);
                param.Add("@payCode", payCode);
                param.Add("@ReplaceFlag", ReplaceFlag);

                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(script, param);
                result.TableName = TableName;
                // Key assignment throws on a duplicate key here as well.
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
            /// Leaves ReplaceFlag free, so several rows for one FormID, LevelID and payCode can
            /// return, differing only in ReplaceFlag; e.g. two rows with different ReplaceFlag
            /// values pass the key assignment, two with the same value make it throw.
            /// </summary>
            public static System.Data.DataTable GetDataTable(string FormID, string LevelID, string payCode, ref System.Data.SqlClient.SqlTransaction sqlTran)
            {
                //取得共享連接
                System.Data.SqlClient.SqlConnection conn = sqlTran.Connection;

                //建立SQL指令
                TM.Controller.SQLScript script = new TM.Controller.SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                // Three of the four key columns are filtered; ReplaceFlag is the one left open.
                script.SQL = "FormID = @FormID AND LevelID = @LevelID AND payCode = @payCode";

                //建立SQL參數
                TM.Controller.DBParam param = new TM.Controller.DBParam();
                param.Add("@FormID", FormID);
                param.Add("@LevelID", LevelID);
                param.Add("@payCode", payCode);

                //取得共享連接的Query
                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(script, param, ref conn, ref sqlTran);
                result.TableName = TableName;
                // The result is still keyed on all four columns, including the unfiltered
                // ReplaceFlag.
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
            /// Three-column read without a transaction, open on ReplaceFlag.
            /// </summary>
            public static System.Data.DataTable GetDataTable(string FormID, string LevelID, string payCode)
            {
                //建立SQL指令
                TM.Controller.SQLScript script = new TM.Controller.SQLScript();
                script.SQL = "SELECT *";
                script.SQL = string.Format("FROM {0}", TableName);
                script.SQL = "WHERE ";
                script.SQL = "FormID = @FormID AND LevelID = @LevelID AND payCode = @payCode";

                //建立SQL參數
                TM.Controller.DBParam param = new TM.Controller.DBParam();
                param.Add("@FormID", FormID);
                param.Add("@LevelID", LevelID);
                param.Add("@payCode", payCode);

                System.Data.DataTable result = TM.Controller.CtrlDB.ExecQuery(script, param);
                result.TableName = TableName;
                // Rows that repeat a ReplaceFlag value for the same three filtered values make
                // this assignment throw.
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

                // The caller gets the keyed table in query column order; copyTable is not part of
                // the return.
                return result;
            }
        }
    }
}

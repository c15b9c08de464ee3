/*
 * Static table helpers for three database tables, each nested in SysTable: sfwPayableUsers,
 * sfwRecDtl and sfwRecDtlLog. Read methods build a parameterized SELECT with SQLScript and
 * DBParam, run it through CtrlDB.ExecQuery, name the result after TableName and set its PrimaryKey
 * from the class's GetPrimaryKey, so callers get back a keyed DataTable. Write methods pass a
 * DataRow to CtrlSQLPack for the INSERT, UPDATE or DELETE statement and run it through CtrlDB, and
 * inserts may copy a returned identity value back into the row. Most operations come in pairs: one
 * runs on its own, and the other runs on the connection of a SqlTransaction the caller supplies.
 * sfwRecDtlLog has only its empty-table, key and identity helpers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using TM.Controller;

namespace SELMEREN.SignFlow.DataAccessLayer.TableModel
{
    /// <summary>
    /// SysTable 的摘要描述。
    /// </summary>
    public partial class SysTable
    {
        #region <sfwPayableUsers>
        public partial class sfwPayableUsers
        {
            /// <summary>
            /// 取得一 Row
            /// </summary>
            /// <param name="FormID"></param>
            /// <param name="payCode"></param>
            /// <returns></returns>
            public static DataTable GetDataRow(String FormID, String payCode)
            {
                // SQL is assigned the SELECT, FROM, WHERE and condition text in turn, with the
                // table name taken from TableName; the caller's values never enter the text.
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID AND payCode = @payCode";

                // The values go in as named parameters matching @FormID and @payCode in the
                // condition, so any string, including one with quotes, is compared as data.
                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@payCode", payCode);

                // This lookup has no transaction overload in this class. The method name says Row,
                // but the return is a DataTable, so callers must check Rows.Count rather than
                // assume exactly one row.
                DataTable dtQuery = CtrlDB.ExecQuery(sql, dbParam);
                dtQuery.TableName = TableName;

                // PrimaryKey
                dtQuery.PrimaryKey = GetPrimaryKey(ref dtQuery);

                // 另一張一模一樣的Table Schema
                DataTable dtWork = dtQuery.Copy();
                // 設定一模一樣的Table Name
                dtWork.TableName = "Copy_" + TableName;

                // 先將Primary Key欄位挑出來,組成List
                DataColumnCollection dtColumnCol = dtWork.Columns;
                // The names are collected first and the columns are moved only after the loop.
                // Removing from dtWork.Columns while this foreach walks it would make the
                // enumerator throw.
                List<String> noPrimaryColNameList = new List<String>();
                foreach (DataColumn colFor in dtColumnCol)
                {
                    Boolean isPrimaryCol = false;
                    foreach (DataColumn colPrimaryKey in dtQuery.PrimaryKey)
                    {
                        // The check compares names, not DataColumn objects, because dtColumnCol
                        // belongs to the copy and the key columns belong to dtQuery. String == is
                        // an exact, case-sensitive match.
                        if (colFor.ColumnName == colPrimaryKey.ColumnName)
                        {
                            isPrimaryCol = true;
                            break;
                        }
                    }
                    // 取出非PrimaryKey欄位
                    if (!isPrimaryCol) noPrimaryColNameList.Add(colFor.ColumnName);
                }

                // 移除所有非PrimaryKey欄位,再依序加回,就能讓PrimaryKey欄位排在最前面
                foreach (String colName in noPrimaryColNameList)
                {
                    // Removing a column and adding it again puts it at the end. Doing this for
                    // every non-key column, in their original order, leaves the key columns first
                    // and the others after them in their old relative order.
                    dtWork.Columns.Remove(colName);
                    dtWork.Columns.Add(colName);
                }

                // A DataTable can belong to only one DataSet, so only a copy of the returned table
                // goes in here and a caller can add the returned one to its own. The two
                // table names must differ, which is why the copy gets the "Copy_" prefix.
                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dtQuery.Copy());
                dataSet.Tables.Add(dtWork);

                // Only dtQuery goes back to the caller, in the database's column order and with
                // its key set. dtWork and dataSet are local to this method.
                return dtQuery;
            }

            /// <summary>
            /// This is the transactional form of GetDataTable(String). It runs the same FormID
            /// query inside sqlTran, so it sees rows the transaction has written but not yet
            /// committed.
            /// </summary>
            public static DataTable GetDataTable(String FormID, ref SqlTransaction sqlTran)
            {
                // The connection is read from the transaction because a SqlCommand must use the
                // connection its transaction belongs to. A null sqlTran fails here, before any SQL
                // is built.
                SqlConnection sqlConn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);

                // Both the connection and the transaction are passed by ref through to CtrlDB.
                DataTable dtQuery = CtrlDB.ExecQuery(sql, dbParam, ref sqlConn, ref sqlTran);
                dtQuery.TableName = TableName;

                // PrimaryKey
                dtQuery.PrimaryKey = GetPrimaryKey(ref dtQuery);

                // 另一張一模一樣的Table Schema
                DataTable dtWork = dtQuery.Copy();
                // 設定一模一樣的Table Name
                dtWork.TableName = "Copy_" + TableName;

                // 先將Primary Key欄位挑出來,組成List
                DataColumnCollection dtColumnCol = dtWork.Columns;
                List<String> noPrimaryColNameList = new List<String>();
                foreach (DataColumn colFor in dtColumnCol)
                {
                    Boolean isPrimaryCol = false;
                    foreach (DataColumn colPrimaryKey in dtQuery.PrimaryKey)
                    {
                        if (colFor.ColumnName == colPrimaryKey.ColumnName)
                        {
                            isPrimaryCol = true;
                            break;
                        }
                    }
                    // 取出非PrimaryKey欄位
                    if (!isPrimaryCol) noPrimaryColNameList.Add(colFor.ColumnName);
                }

                // 移除所有非PrimaryKey欄位,再依序加回,就能讓PrimaryKey欄位排在最前面
                foreach (String colName in noPrimaryColNameList)
                {
                    dtWork.Columns.Remove(colName);
                    dtWork.Columns.Add(colName);
                }

                // As in GetDataRow, the copy of dtQuery and the Copy_ table are held only by this
                // local DataSet.
                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dtQuery.Copy());
                dataSet.Tables.Add(dtWork);

                return dtQuery;
            }

            /// <summary>
            /// 取得一整張Table
            /// </summary>
            /// <param name="FormID"></param>
            /// <returns></returns>
            public static DataTable GetDataTable(String FormID)
            {
                // The filter is on FormID alone, so every row for the form comes back, whatever
                // its payCode.
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);

                DataTable dtQuery = CtrlDB.ExecQuery(sql, dbParam);
                dtQuery.TableName = TableName;

                // PrimaryKey
                dtQuery.PrimaryKey = GetPrimaryKey(ref dtQuery);

                // 另一張一模一樣的Table Schema
                DataTable dtWork = dtQuery.Copy();
                // 設定一模一樣的Table Name
                dtWork.TableName = "Copy_" + TableName;

                // 先將Primary Key欄位挑出來,組成List
                DataColumnCollection dtColumnCol = dtWork.Columns;
                List<String> noPrimaryColNameList = new List<String>();
                foreach (DataColumn colFor in dtColumnCol)
                {
                    Boolean isPrimaryCol = false;
                    foreach (DataColumn colPrimaryKey in dtQuery.PrimaryKey)
                    {
                        if (colFor.ColumnName == colPrimaryKey.ColumnName)
                        {
                            isPrimaryCol = true;
                            break;
                        }
                    }
                    // 取出非PrimaryKey欄位
                    if (!isPrimaryCol) noPrimaryColNameList.Add(colFor.ColumnName);
                }

                // 移除所有非PrimaryKey欄位,再依序加回,就能讓PrimaryKey欄位排在最前面
                foreach (String colName in noPrimaryColNameList)
                {
                    dtWork.Columns.Remove(colName);
                    dtWork.Columns.Add(colName);
                }

                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dtQuery.Copy());
                dataSet.Tables.Add(dtWork);

                return dtQuery;
            }

            /// <summary>
            /// ExecQuery is used here rather than ExecNonQuery because the insert's result table is
            /// read. SetAutoIncrementFieldValue then takes its first cell and writes it into the
            /// same DataRow object the caller holds.
            /// </summary>
            public static void Insert(ref DataRow row, ref SqlTransaction sqlTran)
            {
                // The connection is taken from the transaction so the insert joins it, and a
                // rollback by the caller undoes it.
                SqlConnection sqlConn = sqlTran.Connection;
                SQLPack sqlPackObj = CtrlSQLPack.GetInsertSQLPack(row);
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPackObj.SQL, sqlPackObj.DBParam, ref sqlConn, ref sqlTran);
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }
            /// <summary>
            /// This form takes no transaction, so the insert is not tied to any transaction the
            /// caller holds. The identity value is still copied back the same way.
            /// </summary>
            public static void Insert(ref DataRow row)
            {
                SQLPack sqlPackObj = CtrlSQLPack.GetInsertSQLPack(row);
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPackObj.SQL, sqlPackObj.DBParam);
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }

            /// <summary>
            /// An update reads nothing back, so ExecNonQuery is enough. Both the SET values and the
            /// WHERE values come from row through CtrlSQLPack.
            /// </summary>
            public static void Update(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;
                SQLPack sqlPackObj = CtrlSQLPack.GetUpdateSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPackObj.SQL, sqlPackObj.DBParam, ref sqlConn, ref sqlTran);
            }
            /// <summary>
            /// This is the update without a transaction. The statement is built the same way as in
            /// the transactional overload.
            /// </summary>
            public static void Update(ref DataRow row)
            {
                SQLPack sqlPackObj = CtrlSQLPack.GetUpdateSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPackObj.SQL, sqlPackObj.DBParam);
            }

            /// <summary>
            /// A delete also reads nothing back. The row that identifies the record is passed to
            /// CtrlSQLPack, and sqlTran supplies the connection.
            /// </summary>
            public static void Delete(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;
                SQLPack sqlPackObj = CtrlSQLPack.GetDeleteSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPackObj.SQL, sqlPackObj.DBParam, ref sqlConn, ref sqlTran);
            }
            /// <summary>
            /// This is the delete without a transaction, built from row the same way.
            /// </summary>
            public static void Delete(ref DataRow row)
            {
                SQLPack sqlPackObj = CtrlSQLPack.GetDeleteSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPackObj.SQL, sqlPackObj.DBParam);
            }
        }
        #endregion

        #region <sfwRecDtl>
        /// <summary>
        /// Data access for sfwRecDtl rows, keyed by FormID, FormPK and LevelID. It reads by the
        /// full key, by FormID and FormPK, or by FormID alone, each with and without a transaction,
        /// and inserts, updates and deletes single DataRows. Unlike the other two nested classes,
        /// it is not declared partial.
        /// </summary>
        public class sfwRecDtl
        {
            /// <summary>
            /// This name is used both in the FROM clause of every query in this class and as the
            /// name given to the returned tables, so changing it changes both.
            /// </summary>
            public static string TableName
            {
                get { return "sfwRecDtl"; }
            }
            ///<summary>
            /// 取得一模一樣的空Table
            ///</summary>
            public static DataTable EmptyTable
            {
                // Every read of this property runs a TOP 0 query, which returns the table's
                // columns with no rows, so each access costs a round trip. Rows made from this
                // table carry the PrimaryKey that SetAutoIncrementFieldValue reads.
                get
                {
                    SQLScript sql = new SQLScript();
                    sql.SQL = "SELECT TOP 0 * ";
                    sql.SQL = string.Format("FROM {0}", TableName);
                    DataTable dtQuery = CtrlDB.ExecQuery(sql);
                    dtQuery.TableName = TableName;
                    dtQuery.PrimaryKey = GetPrimaryKey(ref dtQuery);
                    return dtQuery;
                }
            }

            /// <summary>
            /// Builds the key in the fixed order FormID, FormPK, LevelID. The order matters because
            /// SetAutoIncrementFieldValue looks only at element 0. Columns are found by name, and a
            /// name missing from dt leaves null in that slot. dt is passed by ref but is only read.
            /// </summary>
            private static DataColumn[] GetPrimaryKey(ref DataTable dt)
            {
                DataColumn[] dtcArr = new DataColumn[3];
                dtcArr[0] = dt.Columns["FormID"];
                dtcArr[1] = dt.Columns["FormPK"];
                dtcArr[2] = dt.Columns["LevelID"];
                return dtcArr;
            }

            /// <summary>
            /// Copies the identity value returned by an insert into row. It acts only when the
            /// insert returned at least one row and the first key column of row's table is
            /// AutoIncrement. Example: if FormID were AutoIncrement and the insert returned one row
            /// with 57 in its first column, row["FormID"] becomes 57. row.Table must have a
            /// PrimaryKey, or PrimaryKey[0] is out of range.
            /// </summary>
            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                if (dtQuery.Rows.Count > 0)
                {
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        // Writing to a ReadOnly column throws, so the flag is cleared for this one
                        // assignment. It is then set to true, whatever it was before.
                        row.Table.PrimaryKey[0].ReadOnly = false;
                        row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];
                        row.Table.PrimaryKey[0].ReadOnly = true;
                    }
                }
            }



            /// <summary>
            /// 取得一 Row
            /// </summary>
            /// <param name="FormID"></param>
            /// <param name="FormPK"></param>
            /// <param name="LevelID"></param>
            /// <param name="sqlTran"></param>
            /// <returns></returns>
            public static DataTable GetDataRow(String FormID, String FormPK, String LevelID, ref SqlTransaction sqlTran)
            {
                // This GetDataRow runs inside the caller's transaction on that transaction's
                // connection. A null sqlTran fails here.
                SqlConnection sqlConn = sqlTran.Connection;
                // With FormID, FormPK and LevelID all fixed, the filter covers the whole key that
                // GetPrimaryKey defines.
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID AND FormPK = @FormPK AND LevelID = @LevelID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);
                dbParam.Add("@LevelID", LevelID);

                // The PrimaryKey assignment that follows needs all three key columns in the result
                // and unique key values across its rows. Duplicate keys in the returned data make
                // that assignment throw.
                DataTable dtQuery = CtrlDB.ExecQuery(sql, dbParam, ref sqlConn, ref sqlTran);
                dtQuery.TableName = TableName;

                // PrimaryKey
                dtQuery.PrimaryKey = GetPrimaryKey(ref dtQuery);

                // 另一張一模一樣的Table Schema
                DataTable dtWork = dtQuery.Copy();
                // 設定一模一樣的Table Name
                dtWork.TableName = "Copy_" + TableName;

                // 先將Primary Key欄位挑出來,組成List
                DataColumnCollection dtColumnCol = dtWork.Columns;
                List<String> noPrimaryColNameList = new List<String>();
                foreach (DataColumn colFor in dtColumnCol)
                {
                    Boolean isPrimaryCol = false;
                    foreach (DataColumn colPrimaryKey in dtQuery.PrimaryKey)
                    {
                        if (colFor.ColumnName == colPrimaryKey.ColumnName)
                        {
                            isPrimaryCol = true;
                            break;
                        }
                    }
                    // 取出非PrimaryKey欄位
                    if (!isPrimaryCol) noPrimaryColNameList.Add(colFor.ColumnName);
                }

                // 移除所有非PrimaryKey欄位,再依序加回,就能讓PrimaryKey欄位排在最前面
                foreach (String colName in noPrimaryColNameList)
                {
                    // Example: the result columns Memo, FormID, FormPK, LevelID, Status give the
                    // list [Memo, Status]. Moving Memo gives FormID, FormPK, LevelID, Status,
                    // Memo, and moving Status then gives FormID, FormPK, LevelID, Memo, Status.
                    dtWork.Columns.Remove(colName);
                    dtWork.Columns.Add(colName);
                }

                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dtQuery.Copy());
                dataSet.Tables.Add(dtWork);

                return dtQuery;
            }

            /// <summary>
            /// This is the same full-key read as the overload above, run without a caller's
            /// transaction.
            /// </summary>
            public static DataTable GetDataRow(String FormID, String FormPK, String LevelID)
            {
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID AND FormPK = @FormPK AND LevelID = @LevelID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);
                dbParam.Add("@LevelID", LevelID);

                DataTable dtQuery = CtrlDB.ExecQuery(sql, dbParam);
                dtQuery.TableName = TableName;

                // PrimaryKey
                dtQuery.PrimaryKey = GetPrimaryKey(ref dtQuery);

                // 另一張一模一樣的Table Schema
                DataTable dtWork = dtQuery.Copy();
                // 設定一模一樣的Table Name
                dtWork.TableName = "Copy_" + TableName;

                // 先將Primary Key欄位挑出來,組成List
                DataColumnCollection dtColumnCol = dtWork.Columns;
                List<String> noPrimaryColNameList = new List<String>();
                foreach (DataColumn colFor in dtColumnCol)
                {
                    Boolean isPrimaryCol = false;
                    foreach (DataColumn colPrimaryKey in dtQuery.PrimaryKey)
                    {
                        if (colFor.ColumnName == colPrimaryKey.ColumnName)
                        {
                            isPrimaryCol = true;
                            break;
                        }
                    }
                    // 取出非PrimaryKey欄位
                    if (!isPrimaryCol) noPrimaryColNameList.Add(colFor.ColumnName);
                }

                // 移除所有非PrimaryKey欄位,再依序加回,就能讓PrimaryKey欄位排在最前面
                foreach (String colName in noPrimaryColNameList)
                {
                    dtWork.Columns.Remove(colName);
                    dtWork.Columns.Add(colName);
                }

                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dtQuery.Copy());
                dataSet.Tables.Add(dtWork);

                return dtQuery;
            }

            /// <summary>
            /// Fixes FormID and FormPK but not LevelID, so every LevelID row under that pair comes
            /// back, read inside sqlTran.
            /// </summary>
            public static DataTable GetDataTable(String FormID, String FormPK, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID AND FormPK = @FormPK";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);

                DataTable dtQuery = CtrlDB.ExecQuery(sql, dbParam, ref sqlConn, ref sqlTran);
                dtQuery.TableName = TableName;

                // PrimaryKey
                dtQuery.PrimaryKey = GetPrimaryKey(ref dtQuery);

                // 另一張一模一樣的Table Schema
                DataTable dtWork = dtQuery.Copy();
                // 設定一模一樣的Table Name
                dtWork.TableName = "Copy_" + TableName;

                // 先將Primary Key欄位挑出來,組成List
                DataColumnCollection dtColumnCol = dtWork.Columns;
                List<String> noPrimaryColNameList = new List<String>();
                foreach (DataColumn colFor in dtColumnCol)
                {
                    Boolean isPrimaryCol = false;
                    foreach (DataColumn colPrimaryKey in dtQuery.PrimaryKey)
                    {
                        if (colFor.ColumnName == colPrimaryKey.ColumnName)
                        {
                            isPrimaryCol = true;
                            break;
                        }
                    }
                    // 取出非PrimaryKey欄位
                    if (!isPrimaryCol) noPrimaryColNameList.Add(colFor.ColumnName);
                }

                // 移除所有非PrimaryKey欄位,再依序加回,就能讓PrimaryKey欄位排在最前面
                foreach (String colName in noPrimaryColNameList)
                {
                    dtWork.Columns.Remove(colName);
                    dtWork.Columns.Add(colName);
                }

                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dtQuery.Copy());
                dataSet.Tables.Add(dtWork);

                return dtQuery;
            }

            /// <summary>
            /// This is the same FormID and FormPK read without a transaction. The key is still set
            /// on the result even though LevelID is not filtered.
            /// </summary>
            public static DataTable GetDataTable(String FormID, String FormPK)
            {
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID AND FormPK = @FormPK";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);
                dbParam.Add("@FormPK", FormPK);

                DataTable dtQuery = CtrlDB.ExecQuery(sql, dbParam);
                dtQuery.TableName = TableName;

                // PrimaryKey
                dtQuery.PrimaryKey = GetPrimaryKey(ref dtQuery);

                // 另一張一模一樣的Table Schema
                DataTable dtWork = dtQuery.Copy();
                // 設定一模一樣的Table Name
                dtWork.TableName = "Copy_" + TableName;

                // 先將Primary Key欄位挑出來,組成List
                DataColumnCollection dtColumnCol = dtWork.Columns;
                List<String> noPrimaryColNameList = new List<String>();
                foreach (DataColumn colFor in dtColumnCol)
                {
                    Boolean isPrimaryCol = false;
                    foreach (DataColumn colPrimaryKey in dtQuery.PrimaryKey)
                    {
                        if (colFor.ColumnName == colPrimaryKey.ColumnName)
                        {
                            isPrimaryCol = true;
                            break;
                        }
                    }
                    // 取出非PrimaryKey欄位
                    if (!isPrimaryCol) noPrimaryColNameList.Add(colFor.ColumnName);
                }

                // 移除所有非PrimaryKey欄位,再依序加回,就能讓PrimaryKey欄位排在最前面
                foreach (String colName in noPrimaryColNameList)
                {
                    dtWork.Columns.Remove(colName);
                    dtWork.Columns.Add(colName);
                }

                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dtQuery.Copy());
                dataSet.Tables.Add(dtWork);

                return dtQuery;
            }

            /// <summary>
            /// Filters on FormID alone, so all FormPK and LevelID rows of the form come back inside
            /// the caller's transaction.
            /// </summary>
            public static DataTable GetDataTable(String FormID, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);

                DataTable dtQuery = CtrlDB.ExecQuery(sql, dbParam, ref sqlConn, ref sqlTran);
                dtQuery.TableName = TableName;

                // PrimaryKey
                dtQuery.PrimaryKey = GetPrimaryKey(ref dtQuery);

                // 另一張一模一樣的Table Schema
                DataTable dtWork = dtQuery.Copy();
                // 設定一模一樣的Table Name
                dtWork.TableName = "Copy_" + TableName;

                // 先將Primary Key欄位挑出來,組成List
                DataColumnCollection dtColumnCol = dtWork.Columns;
                List<String> noPrimaryColNameList = new List<String>();
                foreach (DataColumn colFor in dtColumnCol)
                {
                    Boolean isPrimaryCol = false;
                    foreach (DataColumn colPrimaryKey in dtQuery.PrimaryKey)
                    {
                        if (colFor.ColumnName == colPrimaryKey.ColumnName)
                        {
                            isPrimaryCol = true;
                            break;
                        }
                    }
                    // 取出非PrimaryKey欄位
                    if (!isPrimaryCol) noPrimaryColNameList.Add(colFor.ColumnName);
                }

                // 移除所有非PrimaryKey欄位,再依序加回,就能讓PrimaryKey欄位排在最前面
                foreach (String colName in noPrimaryColNameList)
                {
                    dtWork.Columns.Remove(colName);
                    dtWork.Columns.Add(colName);
                }

                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dtQuery.Copy());
                dataSet.Tables.Add(dtWork);

                return dtQuery;
            }

            /// <summary>
            /// This is the widest read in this class, every row for one FormID, without a
            /// transaction.
            /// </summary>
            public static DataTable GetDataTable(String FormID)
            {
                SQLScript sql = new SQLScript();
                sql.SQL = "SELECT *";
                sql.SQL = string.Format("FROM {0}", TableName);
                sql.SQL = "WHERE ";
                sql.SQL = "FormID = @FormID";

                DBParam dbParam = new DBParam();
                dbParam.Add("@FormID", FormID);

                DataTable dtQuery = CtrlDB.ExecQuery(sql, dbParam);
                dtQuery.TableName = TableName;

                // PrimaryKey
                dtQuery.PrimaryKey = GetPrimaryKey(ref dtQuery);

                // 另一張一模一樣的Table Schema
                DataTable dtWork = dtQuery.Copy();
                // 設定一模一樣的Table Name
                dtWork.TableName = "Copy_" + TableName;

                // 先將Primary Key欄位挑出來,組成List
                DataColumnCollection dtColumnCol = dtWork.Columns;
                List<String> noPrimaryColNameList = new List<String>();
                foreach (DataColumn colFor in dtColumnCol)
                {
                    Boolean isPrimaryCol = false;
                    foreach (DataColumn colPrimaryKey in dtQuery.PrimaryKey)
                    {
                        if (colFor.ColumnName == colPrimaryKey.ColumnName)
                        {
                            isPrimaryCol = true;
                            break;
                        }
                    }
                    // 取出非PrimaryKey欄位
                    if (!isPrimaryCol) noPrimaryColNameList.Add(colFor.ColumnName);
                }

                // 移除所有非PrimaryKey欄位,再依序加回,就能讓PrimaryKey欄位排在最前面
                foreach (String colName in noPrimaryColNameList)
                {
                    dtWork.Columns.Remove(colName);
                    dtWork.Columns.Add(colName);
                }

                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dtQuery.Copy());
                dataSet.Tables.Add(dtWork);

                return dtQuery;
            }


            /// <summary>
            /// Follows the same steps as the sfwPayableUsers insert but uses this class's
            /// SetAutoIncrementFieldValue, where the key column it checks is FormID.
            /// </summary>
            public static void Insert(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;
                SQLPack sqlPackObj = CtrlSQLPack.GetInsertSQLPack(row);
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPackObj.SQL, sqlPackObj.DBParam, ref sqlConn, ref sqlTran);
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }
            /// <summary>
            /// This is the insert without a transaction. The result table is still read for an
            /// identity value.
            /// </summary>
            public static void Insert(ref DataRow row)
            {
                SQLPack sqlPackObj = CtrlSQLPack.GetInsertSQLPack(row);
                DataTable dtQuery = CtrlDB.ExecQuery(sqlPackObj.SQL, sqlPackObj.DBParam);
                SetAutoIncrementFieldValue(ref dtQuery, ref row);
            }

            /// <summary>
            /// Updates the database record matching row's key inside sqlTran. Nothing is returned
            /// and row is not written to.
            /// </summary>
            public static void Update(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;
                SQLPack sqlPackObj = CtrlSQLPack.GetUpdateSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPackObj.SQL, sqlPackObj.DBParam, ref sqlConn, ref sqlTran);
            }
            /// <summary>
            /// This is the update without a transaction.
            /// </summary>
            public static void Update(ref DataRow row)
            {
                SQLPack sqlPackObj = CtrlSQLPack.GetUpdateSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPackObj.SQL, sqlPackObj.DBParam);
            }

            /// <summary>
            /// Deletes the database record identified by row inside sqlTran, on that transaction's
            /// connection.
            /// </summary>
            public static void Delete(ref DataRow row, ref SqlTransaction sqlTran)
            {
                SqlConnection sqlConn = sqlTran.Connection;
                SQLPack sqlPackObj = CtrlSQLPack.GetDeleteSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPackObj.SQL, sqlPackObj.DBParam, ref sqlConn, ref sqlTran);
            }
            /// <summary>
            /// This is the delete without a transaction.
            /// </summary>
            public static void Delete(ref DataRow row)
            {
                SQLPack sqlPackObj = CtrlSQLPack.GetDeleteSQLPack(row);
                CtrlDB.ExecNonQuery(sqlPackObj.SQL, sqlPackObj.DBParam);
            }
        }
        #endregion

        #region <sfwRecDtlLog>
        public partial class sfwRecDtlLog
        {
            /// <summary>
            /// This name is used in EmptyTable's query and as the name of the table it returns.
            /// </summary>
            public static string TableName
            {
                get { return "sfwRecDtlLog"; }
            }
            ///<summary>
            /// 取得一模一樣的空Table
            ///</summary>
            public static DataTable EmptyTable
            {
                // Like sfwRecDtl.EmptyTable, each read queries the database for the column layout
                // and returns a table with no rows, keyed by this class's four-column key.
                get
                {
                    SQLScript sql = new SQLScript();
                    sql.SQL = "SELECT TOP 0 * ";
                    sql.SQL = string.Format("FROM {0}", TableName);
                    DataTable dtQuery = CtrlDB.ExecQuery(sql);
                    dtQuery.TableName = TableName;
                    dtQuery.PrimaryKey = GetPrimaryKey(ref dtQuery);
                    return dtQuery;
                }
            }

            /// <summary>
            /// The log key is the sfwRecDtl key plus SNo, so a single FormID, FormPK and LevelID
            /// can hold several log rows told apart by SNo. A name missing from dt leaves null in
            /// its slot.
            /// </summary>
            private static DataColumn[] GetPrimaryKey(ref DataTable dt)
            {
                DataColumn[] dtcArr = new DataColumn[4];
                dtcArr[0] = dt.Columns["FormID"];
                dtcArr[1] = dt.Columns["FormPK"];
                dtcArr[2] = dt.Columns["LevelID"];
                dtcArr[3] = dt.Columns["SNo"];
                return dtcArr;
            }

            /// <summary>
            /// Follows the same rule as sfwRecDtl's version: it acts only when the insert returned
            /// a row, and only PrimaryKey[0] is checked and filled. For tables keyed by this
            /// class's GetPrimaryKey, that column is FormID.
            /// </summary>
            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                if (dtQuery.Rows.Count > 0)
                {
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        row.Table.PrimaryKey[0].ReadOnly = false;
                        row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];
                        row.Table.PrimaryKey[0].ReadOnly = true;
                    }
                }
            }



        }
        #endregion

    }
}

/*
 * Gives the sfwLevelButtonSet table its name, an empty-schema query and a three-column key of
 * FormID, LevelID and ActID. SetAutoIncrementFieldValue can copy the first cell of a query result
 * into a row's first key column.
 */
using System.Data;
using System.Data.SqlClient;
using TM.Controller;
namespace SELMEREN.SignFlow.DataAccessLayer.TableModel
{
    public partial class SysTable
    {
        /// <summary>
        /// 系統業務：工作流程資料表操作方法
        /// </summary>
        public partial class sfwLevelButtonSet
        {
            /// <summary>
            /// 取得系統資料庫的資料表名稱
            /// </summary>
            public static string TableName
            {
                get { return "sfwLevelButtonSet"; }
            }

            /// <summary>
            /// 取得系統資料庫的空的資料表物件
            /// </summary>
            public static System.Data.DataTable EmptyTable
            {
                get
                {
                    SQLScript sqlScript = new SQLScript();
                    // SELECT TOP 0 returns columns only. Every get runs a new query and builds a
                    // new table.
                    sqlScript.SQL = "SELECT TOP 0 * ";
                    sqlScript.SQL = string.Format("FROM {0}", TableName);

                    DataTable dtTable = CtrlDB.ExecQuery(sqlScript);

                    dtTable.TableName = TableName;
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
                // The order is FormID, LevelID, ActID. Index 0 is what SetAutoIncrementFieldValue
                // reads, and Rows.Find expects its values in this same order.
                DataColumn[] key = new DataColumn[3];
                key[0] = dt.Columns["FormID"];
                key[1] = dt.Columns["LevelID"];
                key[2] = dt.Columns["ActID"];

                return key;
            }

            private static void SetAutoIncrementFieldValue(ref DataTable dtQuery, ref DataRow row)
            {
                if (dtQuery.Rows.Count > 0)
                {
                    // Only FormID, the first key column, is checked. LevelID and ActID are never
                    // written by this method.
                    if (row.Table.PrimaryKey[0].AutoIncrement)
                    {
                        row.Table.PrimaryKey[0].ReadOnly = false;
                        row[row.Table.PrimaryKey[0].ColumnName] = dtQuery.Rows[0][0];
                        row.Table.PrimaryKey[0].ReadOnly = true;
                    }
                }
            }
        }
    }
}

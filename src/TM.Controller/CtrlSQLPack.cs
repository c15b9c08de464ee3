using System.Collections.Generic;
using System.Data;

namespace TM.Controller
{
    /// <summary>
    /// Builds parameterized INSERT, UPDATE and DELETE statements from a DataRow, using its
    /// table's TableName and PrimaryKey. Each parameter is named after its column.
    /// </summary>
    public class CtrlSQLPack
    {
        #region Insert
        /// <summary>
        /// INSERT of every column but the AutoIncrement ones, followed by SELECT SCOPE_IDENTITY(),
        /// so that the first cell of the result is the identity value the database generated
        /// </summary>
        /// <param name="row">The row to insert</param>
        public static SQLPack GetInsertSQLPack(DataRow row)
        {
            SQLPack sqlPack = new SQLPack();
            List<string> lstColumn = new List<string>();
            List<string> lstValue = new List<string>();

            foreach (DataColumn dc in row.Table.Columns)
            {
                if (dc.AutoIncrement)
                    continue;

                lstColumn.Add("[" + dc.ColumnName + "]");
                lstValue.Add("@" + dc.ColumnName);
                sqlPack.DBParam.Add("@" + dc.ColumnName, row[dc]);
            }

            sqlPack.SQL.SQL = string.Format("INSERT INTO {0} ({1})", row.Table.TableName, string.Join(", ", lstColumn));
            sqlPack.SQL.SQL = string.Format("VALUES ({0});", string.Join(", ", lstValue));
            sqlPack.SQL.SQL = "SELECT SCOPE_IDENTITY()";

            return sqlPack;
        }
        #endregion

        #region Update
        /// <summary>
        /// UPDATE of every non-key column from the row as it is now, WHERE each key column equals
        /// the row's current value
        /// </summary>
        /// <param name="row">The row to update</param>
        public static SQLPack GetUpdateSQLPack(DataRow row)
        {
            SQLPack sqlPack = new SQLPack();
            List<string> lstSet = new List<string>();
            List<DataColumn> lstKey = new List<DataColumn>(row.Table.PrimaryKey);

            foreach (DataColumn dc in row.Table.Columns)
            {
                if (lstKey.Contains(dc))
                    continue;

                lstSet.Add(string.Format("[{0}] = @{0}", dc.ColumnName));
                sqlPack.DBParam.Add("@" + dc.ColumnName, row[dc]);
            }

            sqlPack.SQL.SQL = string.Format("UPDATE {0}", row.Table.TableName);
            sqlPack.SQL.SQL = "SET " + string.Join(", ", lstSet);
            AddKeyWhere(sqlPack, row, DataRowVersion.Default);

            return sqlPack;
        }
        #endregion

        #region Delete
        /// <summary>
        /// DELETE WHERE each key column equals the row's value; a row already marked Deleted is
        /// read through its Original version
        /// </summary>
        /// <param name="row">The row to delete</param>
        public static SQLPack GetDeleteSQLPack(DataRow row)
        {
            SQLPack sqlPack = new SQLPack();

            sqlPack.SQL.SQL = string.Format("DELETE FROM {0}", row.Table.TableName);
            AddKeyWhere(sqlPack, row, row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default);

            return sqlPack;
        }
        #endregion

        /// <summary>
        /// Adds WHERE key = @key for each key column, with the key values of the given version
        /// </summary>
        private static void AddKeyWhere(SQLPack sqlPack, DataRow row, DataRowVersion version)
        {
            List<string> lstWhere = new List<string>();

            foreach (DataColumn dc in row.Table.PrimaryKey)
            {
                lstWhere.Add(string.Format("[{0}] = @{0}", dc.ColumnName));
                sqlPack.DBParam.Add("@" + dc.ColumnName, row[dc, version]);
            }

            sqlPack.SQL.SQL = "WHERE " + string.Join(" AND ", lstWhere);
        }
    }
}

/*
 * A single test opens its own connection, runs sfwRecDtl jobs inside one transaction and commits,
 * then runs more jobs inside a second transaction on the same connection and rolls back. Every
 * call made while a transaction is open passes it by ref, since a command on a connection with a
 * pending local transaction must be enlisted in it. Reads made without a transaction after the
 * commit, and again after the connection is disposed, show which changes stood.
 */
using System.Data;
using System.Data.SqlClient;
using SELMEREN.SignFlow.DataAccessLayer.TableModel;
using Xunit;

namespace DataAccessLayer.Tests
{
    /// <summary>
    /// The job of working inside a caller's transaction, on a connection the caller opened
    /// </summary>
    public class TransactionTests : StandIn
    {
        [Fact]
        public void Calls_inside_a_callers_transaction_stand_after_Commit_and_not_after_Rollback()
        {
            // Rows from both transactions are added to this one table, each with a different
            // LevelID, so the key stays unique.
            DataTable table = SysTable.sfwRecDtl.EmptyTable;
            using (SqlConnection sqlConn = new SqlConnection(ConnectionString))
            {
                sqlConn.Open();
                SqlTransaction sqlTran = sqlConn.BeginTransaction();
                foreach (string levelID in new[] { "1", "2", "3" })
                {
                    DataRow row = table.Rows.Add("TR", "P", levelID, "first");
                    SysTable.sfwRecDtl.Insert(ref row, ref sqlTran);
                }
                // The uncommitted inserts are visible through the same transaction: all three
                // share "TR" and "P".
                Assert.Equal(3, SysTable.sfwRecDtl.GetDataTable("TR", "P", ref sqlTran).Rows.Count);
                Assert.Equal(3, SysTable.sfwRecDtl.GetDataTable("TR", ref sqlTran).Rows.Count);
                // A read of another table inside the same transaction, placed into a DataSet;
                // nothing is asserted, so the call only has to succeed.
                new DataSet().Tables.Add(SysTable.sfwLevelPassUsers.GetDataTable("TR", ref sqlTran));
                DataRow first = SysTable.sfwRecDtl.GetDataRow("TR", "P", "1", ref sqlTran).Rows[0];
                first["Memo"] = "committed";
                SysTable.sfwRecDtl.Update(ref first, ref sqlTran);
                DataRow second = SysTable.sfwRecDtl.GetDataRow("TR", "P", "2", ref sqlTran).Rows[0];
                SysTable.sfwRecDtl.Delete(ref second, ref sqlTran);
                sqlTran.Commit();

                DataTable committed = SysTable.sfwRecDtl.GetDataTable("TR");
                // Three rows were inserted and one was deleted, leaving 2.
                Assert.Equal(2, committed.Rows.Count);
                Assert.Equal("committed", committed.Rows.Find(new object[] { "TR", "P", "1" })["Memo"]);

                sqlTran = sqlConn.BeginTransaction();
                DataRow fourth = table.Rows.Add("TR", "P", "4", "first");
                SysTable.sfwRecDtl.Insert(ref fourth, ref sqlTran);
                // The row read in the first transaction is edited again and updated under the
                // second one.
                first["Memo"] = "rolled back";
                SysTable.sfwRecDtl.Update(ref first, ref sqlTran);
                DataRow third = SysTable.sfwRecDtl.GetDataRow("TR", "P", "3", ref sqlTran).Rows[0];
                SysTable.sfwRecDtl.Delete(ref third, ref sqlTran);
                // The rollback should undo the insert of row 4, the memo change and the delete of
                // row 3.
                sqlTran.Rollback();
            }

            DataTable rolledBack = SysTable.sfwRecDtl.GetDataTable("TR", "P");
            // Rows 1 and 3 remain; a count of 2 also shows that row 4 is gone.
            Assert.Equal(2, rolledBack.Rows.Count);
            // The memo keeps its committed value, not "rolled back".
            Assert.Equal("committed", rolledBack.Rows.Find(new object[] { "TR", "P", "1" })["Memo"]);
            Assert.NotNull(rolledBack.Rows.Find(new object[] { "TR", "P", "3" }));
        }
    }
}

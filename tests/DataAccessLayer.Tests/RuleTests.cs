/*
 * Each test drives one SysTable job against the database that the StandIn base starts once for the
 * run and shares across tests. The tests cover one rule each: identity write-back on Insert,
 * full-key matching on Update, original-key use on Delete, an empty but keyed result from
 * GetDataRow, and duplicate refusal on both the client side and the server side. Every test uses
 * its own leading key value, so rows left by other tests never show up in its reads.
 */
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using SELMEREN.SignFlow.DataAccessLayer.TableModel;
using Xunit;

namespace DataAccessLayer.Tests
{
    /// <summary>
    /// The rules the jobs rest on: how rows are inserted, matched, deleted, looked up and kept
    /// unique
    /// </summary>
    public class RuleTests : StandIn
    {
        [Fact]
        public void Insert_leaves_the_identity_out_and_writes_the_generated_value_back()
        {
            // Two tables from EmptyTable give both rows the same client-side CaseID.
            DataRow first = SysTable.sfwConfirmable.EmptyTable.Rows.Add(null, "ID", "P1", "first");
            // Both rows pass null for CaseID, so EmptyTable fills in the same value twice, which
            // the next line asserts.
            DataRow second = SysTable.sfwConfirmable.EmptyTable.Rows.Add(null, "ID", "P2", "second");
            Assert.Equal(first["CaseID"], second["CaseID"]);

            // Insert takes the row by ref so that it can leave the database's generated CaseID in
            // it.
            SysTable.sfwConfirmable.Insert(ref first);
            SysTable.sfwConfirmable.Insert(ref second);

            // The values now differ, so each row holds the database's value rather than the shared
            // value from EmptyTable.
            Assert.NotEqual(first["CaseID"], second["CaseID"]);
            // Reading back by the written-back CaseID finds the second row, so that value is the
            // stored key.
            Assert.Equal("second", SysTable.sfwConfirmable.GetDataRow((int)second["CaseID"], "ID", "P2").Rows[0]["Memo"]);
        }

        [Fact]
        public void Update_changes_only_the_row_whose_key_it_matches()
        {
            DataTable table = SysTable.sfwLevelButtonSet.EmptyTable;
            DataRow a = table.Rows.Add("UP", "1", "A", "first");
            // Both rows share "UP" and "1" and differ only in the third key column.
            DataRow b = table.Rows.Add("UP", "1", "B", "second");
            SysTable.sfwLevelButtonSet.Insert(ref a);
            SysTable.sfwLevelButtonSet.Insert(ref b);

            a["Memo"] = "changed";
            SysTable.sfwLevelButtonSet.Update(ref a);

            DataTable stored = SysTable.sfwLevelButtonSet.GetDataTable("UP", "1");
            Assert.Equal("changed", stored.Rows.Find(new object[] { "UP", "1", "A" })["Memo"]);
            // Row B still has its memo, so Update matched all three key columns and not just the
            // shared prefix.
            Assert.Equal("second", stored.Rows.Find(new object[] { "UP", "1", "B" })["Memo"]);
        }

        [Fact]
        public void Delete_of_a_row_marked_Deleted_uses_its_original_key()
        {
            DataTable table = SysTable.sfwRecMain.EmptyTable;
            DataRow p1 = table.Rows.Add("DEL", "P1", "first");
            DataRow p2 = table.Rows.Add("DEL", "P2", "second");
            SysTable.sfwRecMain.Insert(ref p1);
            SysTable.sfwRecMain.Insert(ref p2);

            // This row comes from the database, not from the rows inserted above, so its state is
            // Unchanged until Delete() marks it.
            DataRow row = SysTable.sfwRecMain.GetDataTable("DEL").Rows.Find(new object[] { "DEL", "P1" });
            row.Delete();
            // The current values of a Deleted DataRow can't be read, so the job must take the key
            // from the row's original version.
            SysTable.sfwRecMain.Delete(ref row);

            Assert.Equal("P2", ((DataRow)Assert.Single(SysTable.sfwRecMain.GetDataTable("DEL").Rows))["FormPK"]);
        }

        [Fact]
        public void A_lookup_that_matches_nothing_returns_an_empty_table_with_its_key()
        {
            DataTable table = SysTable.sfwLevelPassUsersDync.GetDataRow("NONE", "1", "P", "U1", "Y");

            Assert.Empty(table.Rows);
            Assert.Equal("sfwLevelPassUsersDync", table.TableName);
            // The key is set even with no rows, so Rows.Find works on an empty result; the order
            // of the columns is checked too.
            Assert.Equal(new[] { "FormID", "LevelID", "FormPK", "payCode", "ReplaceFlag" }, table.PrimaryKey.Select(c => c.ColumnName));
        }

        [Fact]
        public void A_second_row_with_the_same_key_is_refused_by_the_keyed_table_and_by_the_database()
        {
            DataTable table = SysTable.sfwPayableUsers.EmptyTable;
            DataRow row = table.Rows.Add("DUP", "U1", "first");
            SysTable.sfwPayableUsers.Insert(ref row);

            // The DataTable from EmptyTable carries the primary key, so a duplicate Rows.Add
            // throws before reaching the database.
            Assert.Throws<ConstraintException>(() => table.Rows.Add("DUP", "U1", "again"));

            // A fresh EmptyTable has no copy of the first row, so this duplicate passes the client
            // side and reaches the server.
            DataRow again = SysTable.sfwPayableUsers.EmptyTable.Rows.Add("DUP", "U1", "again");
            SqlException e = Assert.Throws<SqlException>(() => SysTable.sfwPayableUsers.Insert(ref again));
            Assert.Contains("UNIQUE", e.Message);
            // The refused Insert left the first row's memo untouched.
            Assert.Equal("first", SysTable.sfwPayableUsers.GetDataRow("DUP", "U1").Rows[0]["Memo"]);
        }
    }
}

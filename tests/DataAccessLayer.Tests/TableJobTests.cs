/*
 * Each test runs one SysTable job through a full round trip: insert two rows, read them through
 * GetDataRow and every GetDataTable overload, then update and delete the row whose memo is
 * "first". Insert adds the given value arrays to one DataTable from EmptyTable and calls the job's
 * Insert through a lambda, because a ref argument needs a variable such as the lambda's parameter.
 * UpdateAndDelete rereads through its getDataRow delegate after each step, so every check sees
 * what the database holds. Each test uses its own leading key value, and the row counts depend on
 * that because all tests share one database.
 */
using System;
using System.Data;
using SELMEREN.SignFlow.DataAccessLayer.TableModel;
using Xunit;

namespace DataAccessLayer.Tests
{
    /// <summary>
    /// One job a table: take its EmptyTable, insert rows, read them back with GetDataRow and each
    /// GetDataTable overload, update one, delete it
    /// </summary>
    public class TableJobTests : StandIn
    {
        #region helpers
        /// <summary>
        /// Adds a row for each set of values, in the schema's column order, and inserts it
        /// </summary>
        private static DataRow[] Insert(DataTable table, Action<DataRow> insert, params object[][] values)
        {
            // Rows go into the table in argument order, and the returned array keeps that order so
            // callers can read back values that Insert wrote in, such as a generated CaseID.
            DataRow[] rows = new DataRow[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // values[i] is an object[], so it binds to the params array of Rows.Add and fills
                // one column per element; a duplicate key throws here if the table is keyed.
                rows[i] = table.Rows.Add(values[i]);
                insert(rows[i]);
            }
            return rows;
        }

        /// <summary>
        /// Reads the row inserted with the memo "first" into a caller's DataSet, changes its memo,
        /// updates it, deletes it
        /// </summary>
        private static void UpdateAndDelete(string memo, Func<DataTable> getDataRow, Action<DataRow> update, Action<DataRow> delete)
        {
            DataTable read = getDataRow();
            // Tables.Add throws if the table already belongs to another DataSet, so this also
            // requires GetDataRow to return a table that no DataSet owns; the update and delete
            // then run on a row inside a DataSet.
            new DataSet().Tables.Add(read);
            // Assert.Single requires exactly one match, so GetDataRow must filter on the whole
            // key.
            DataRow row = (DataRow)Assert.Single(read.Rows);
            Assert.Equal("first", row[memo]);

            row[memo] = "changed";
            update(row);
            // A fresh read, not the edited row, proves that the change reached the database.
            Assert.Equal("changed", ((DataRow)Assert.Single(getDataRow().Rows))[memo]);

            // The same row object that was just updated is passed to Delete.
            delete(row);
            // An empty reread shows the delete removed the stored row.
            Assert.Empty(getDataRow().Rows);
        }
        #endregion

        [Fact]
        public void sfwForm_keeps_its_records()
        {
            // Here the key is only FormID, so the two rows differ in their first value.
            Insert(SysTable.sfwForm.EmptyTable, r => SysTable.sfwForm.Insert(ref r),
                new object[] { "FORM-A", "first" }, new object[] { "FORM-B", "second" });
            // The second row is read by its own key and its memo is checked, so the lookup does
            // not return the first row.
            Assert.Equal("second", SysTable.sfwForm.GetDataRow("FORM-B").Rows[0]["Memo"]);
            UpdateAndDelete("Memo", () => SysTable.sfwForm.GetDataRow("FORM-A"),
                r => SysTable.sfwForm.Update(ref r), r => SysTable.sfwForm.Delete(ref r));
        }

        [Fact]
        public void sfwLevel_keeps_its_records()
        {
            // Both rows share "LV", so the one-argument GetDataTable should return both.
            Insert(SysTable.sfwLevel.EmptyTable, r => SysTable.sfwLevel.Insert(ref r),
                new object[] { "LV", "1", "first" }, new object[] { "LV", "2", "second" });
            Assert.Equal(2, SysTable.sfwLevel.GetDataTable("LV").Rows.Count);
            UpdateAndDelete("Memo", () => SysTable.sfwLevel.GetDataRow("LV", "1"),
                r => SysTable.sfwLevel.Update(ref r), r => SysTable.sfwLevel.Delete(ref r));
        }

        [Fact]
        public void sfwLevelButtonSet_keeps_its_records()
        {
            Insert(SysTable.sfwLevelButtonSet.EmptyTable, r => SysTable.sfwLevelButtonSet.Insert(ref r),
                new object[] { "BS", "1", "A", "first" }, new object[] { "BS", "1", "B", "second" });
            // Both the two-column and the one-column prefix overloads are checked; each prefix
            // covers both rows.
            Assert.Equal(2, SysTable.sfwLevelButtonSet.GetDataTable("BS", "1").Rows.Count);
            Assert.Equal(2, SysTable.sfwLevelButtonSet.GetDataTable("BS").Rows.Count);
            UpdateAndDelete("Memo", () => SysTable.sfwLevelButtonSet.GetDataRow("BS", "1", "A"),
                r => SysTable.sfwLevelButtonSet.Update(ref r), r => SysTable.sfwLevelButtonSet.Delete(ref r));
        }

        [Fact]
        public void sfwLevelDecideUsers_keeps_its_records()
        {
            // The rows differ only in the last key column ("Y" and "N"), so every shorter prefix
            // matches both of them.
            Insert(SysTable.sfwLevelDecideUsers.EmptyTable, r => SysTable.sfwLevelDecideUsers.Insert(ref r),
                new object[] { "DU", "1", "U1", "Y", "first" }, new object[] { "DU", "1", "U1", "N", "second" });
            // The three-, two- and one-column overloads each return both rows.
            Assert.Equal(2, SysTable.sfwLevelDecideUsers.GetDataTable("DU", "1", "U1").Rows.Count);
            Assert.Equal(2, SysTable.sfwLevelDecideUsers.GetDataTable("DU", "1").Rows.Count);
            Assert.Equal(2, SysTable.sfwLevelDecideUsers.GetDataTable("DU").Rows.Count);
            UpdateAndDelete("Memo", () => SysTable.sfwLevelDecideUsers.GetDataRow("DU", "1", "U1", "Y"),
                r => SysTable.sfwLevelDecideUsers.Update(ref r), r => SysTable.sfwLevelDecideUsers.Delete(ref r));
        }

        [Fact]
        public void sfwLevelPassUsers_keeps_its_records()
        {
            // As with sfwLevelDecideUsers, only the last key column differs, so each prefix
            // overload should return both rows.
            Insert(SysTable.sfwLevelPassUsers.EmptyTable, r => SysTable.sfwLevelPassUsers.Insert(ref r),
                new object[] { "PU", "1", "U1", "Y", "first" }, new object[] { "PU", "1", "U1", "N", "second" });
            Assert.Equal(2, SysTable.sfwLevelPassUsers.GetDataTable("PU", "1", "U1").Rows.Count);
            Assert.Equal(2, SysTable.sfwLevelPassUsers.GetDataTable("PU", "1").Rows.Count);
            Assert.Equal(2, SysTable.sfwLevelPassUsers.GetDataTable("PU").Rows.Count);
            UpdateAndDelete("Memo", () => SysTable.sfwLevelPassUsers.GetDataRow("PU", "1", "U1", "Y"),
                r => SysTable.sfwLevelPassUsers.Update(ref r), r => SysTable.sfwLevelPassUsers.Delete(ref r));
        }

        [Fact]
        public void sfwLevelPassUsersDync_keeps_its_records()
        {
            // Five key columns; the rows differ only in the fifth, and the four overloads below
            // each drop one more trailing column.
            Insert(SysTable.sfwLevelPassUsersDync.EmptyTable, r => SysTable.sfwLevelPassUsersDync.Insert(ref r),
                new object[] { "PD", "1", "P", "U1", "Y", "first" }, new object[] { "PD", "1", "P", "U1", "N", "second" });
            Assert.Equal(2, SysTable.sfwLevelPassUsersDync.GetDataTable("PD", "1", "P", "U1").Rows.Count);
            Assert.Equal(2, SysTable.sfwLevelPassUsersDync.GetDataTable("PD", "1", "P").Rows.Count);
            Assert.Equal(2, SysTable.sfwLevelPassUsersDync.GetDataTable("PD", "1").Rows.Count);
            Assert.Equal(2, SysTable.sfwLevelPassUsersDync.GetDataTable("PD").Rows.Count);
            UpdateAndDelete("Memo", () => SysTable.sfwLevelPassUsersDync.GetDataRow("PD", "1", "P", "U1", "Y"),
                r => SysTable.sfwLevelPassUsersDync.Update(ref r), r => SysTable.sfwLevelPassUsersDync.Delete(ref r));
        }

        [Fact]
        public void sfwPayable_keeps_its_records_under_the_CaseIDs_the_database_generated()
        {
            // CaseID is passed as null and the database assigns it; Insert writes the value back
            // into rows[i].
            DataRow[] rows = Insert(SysTable.sfwPayable.EmptyTable, r => SysTable.sfwPayable.Insert(ref r),
                new object[] { null, "PA", "P1", "first" }, new object[] { null, "PA", "P2", "second" });
            // Read after Insert, so this is the database's value for the second row.
            int second = (int)rows[1]["CaseID"];
            // Single shows that filtering by the second CaseID excludes the first row, which has
            // its own CaseID.
            Assert.Equal("P2", ((DataRow)Assert.Single(SysTable.sfwPayable.GetDataTable(second, "PA").Rows))["FormPK"]);
            Assert.Equal("P2", ((DataRow)Assert.Single(SysTable.sfwPayable.GetDataTable(second).Rows))["FormPK"]);
            // The first row is looked up by the CaseID the database gave it.
            UpdateAndDelete("Memo", () => SysTable.sfwPayable.GetDataRow((int)rows[0]["CaseID"], "PA", "P1"),
                r => SysTable.sfwPayable.Update(ref r), r => SysTable.sfwPayable.Delete(ref r));
        }

        [Fact]
        public void sfwPayableUsers_keeps_its_records()
        {
            Insert(SysTable.sfwPayableUsers.EmptyTable, r => SysTable.sfwPayableUsers.Insert(ref r),
                new object[] { "PY", "U1", "first" }, new object[] { "PY", "U2", "second" });
            Assert.Equal(2, SysTable.sfwPayableUsers.GetDataTable("PY").Rows.Count);
            UpdateAndDelete("Memo", () => SysTable.sfwPayableUsers.GetDataRow("PY", "U1"),
                r => SysTable.sfwPayableUsers.Update(ref r), r => SysTable.sfwPayableUsers.Delete(ref r));
        }

        [Fact]
        public void sfwConfirmable_keeps_its_records_under_the_CaseIDs_the_database_generated()
        {
            // The same pattern as sfwPayable: null CaseIDs are filled by the database and read
            // back from the returned rows.
            DataRow[] rows = Insert(SysTable.sfwConfirmable.EmptyTable, r => SysTable.sfwConfirmable.Insert(ref r),
                new object[] { null, "CF", "P1", "first" }, new object[] { null, "CF", "P2", "second" });
            int second = (int)rows[1]["CaseID"];
            Assert.Equal("P2", ((DataRow)Assert.Single(SysTable.sfwConfirmable.GetDataTable(second, "CF").Rows))["FormPK"]);
            Assert.Equal("P2", ((DataRow)Assert.Single(SysTable.sfwConfirmable.GetDataTable(second).Rows))["FormPK"]);
            UpdateAndDelete("Memo", () => SysTable.sfwConfirmable.GetDataRow((int)rows[0]["CaseID"], "CF", "P1"),
                r => SysTable.sfwConfirmable.Update(ref r), r => SysTable.sfwConfirmable.Delete(ref r));
        }

        [Fact]
        public void sfwConfirmableBak_keeps_its_records()
        {
            // Here the caller supplies CaseID (7) and both rows share it, so the CaseID-only and
            // CaseID-plus-FormID overloads each return two rows.
            Insert(SysTable.sfwConfirmableBak.EmptyTable, r => SysTable.sfwConfirmableBak.Insert(ref r),
                new object[] { 7, "CB", "P1", "first" }, new object[] { 7, "CB", "P2", "second" });
            Assert.Equal(2, SysTable.sfwConfirmableBak.GetDataTable(7, "CB").Rows.Count);
            Assert.Equal(2, SysTable.sfwConfirmableBak.GetDataTable(7).Rows.Count);
            UpdateAndDelete("Memo", () => SysTable.sfwConfirmableBak.GetDataRow(7, "CB", "P1"),
                r => SysTable.sfwConfirmableBak.Update(ref r), r => SysTable.sfwConfirmableBak.Delete(ref r));
        }

        [Fact]
        public void sfwRecMain_keeps_its_records()
        {
            Insert(SysTable.sfwRecMain.EmptyTable, r => SysTable.sfwRecMain.Insert(ref r),
                new object[] { "RM", "P1", "first" }, new object[] { "RM", "P2", "second" });
            Assert.Equal(2, SysTable.sfwRecMain.GetDataTable("RM").Rows.Count);
            UpdateAndDelete("Memo", () => SysTable.sfwRecMain.GetDataRow("RM", "P1"),
                r => SysTable.sfwRecMain.Update(ref r), r => SysTable.sfwRecMain.Delete(ref r));
        }

        [Fact]
        public void sfwRecDtl_keeps_its_records()
        {
            // The rows differ only in the third key column, LevelID ("1" and "2").
            Insert(SysTable.sfwRecDtl.EmptyTable, r => SysTable.sfwRecDtl.Insert(ref r),
                new object[] { "RD", "P", "1", "first" }, new object[] { "RD", "P", "2", "second" });
            Assert.Equal(2, SysTable.sfwRecDtl.GetDataTable("RD", "P").Rows.Count);
            Assert.Equal(2, SysTable.sfwRecDtl.GetDataTable("RD").Rows.Count);
            UpdateAndDelete("Memo", () => SysTable.sfwRecDtl.GetDataRow("RD", "P", "1"),
                r => SysTable.sfwRecDtl.Update(ref r), r => SysTable.sfwRecDtl.Delete(ref r));
        }

        [Fact]
        public void sfwRecDtlLog_keeps_its_records()
        {
            // The fourth key column is passed as a short; both rows share the first three key
            // values and differ only there.
            Insert(SysTable.sfwRecDtlLog.EmptyTable, r => SysTable.sfwRecDtlLog.Insert(ref r),
                new object[] { "RL", "P", "1", (short)1, "first" }, new object[] { "RL", "P", "1", (short)2, "second" });
            Assert.Equal(2, SysTable.sfwRecDtlLog.GetDataTable("RL", "P", "1").Rows.Count);
            Assert.Equal(2, SysTable.sfwRecDtlLog.GetDataTable("RL", "P").Rows.Count);
            Assert.Equal(2, SysTable.sfwRecDtlLog.GetDataTable("RL").Rows.Count);
            // This table's text column is Remark, not Memo, so the column name is passed in.
            UpdateAndDelete("Remark", () => SysTable.sfwRecDtlLog.GetDataRow("RL", "P", "1", 1),
                r => SysTable.sfwRecDtlLog.Update(ref r), r => SysTable.sfwRecDtlLog.Delete(ref r));
        }

        [Fact]
        public void sfwRecTop_keeps_its_records()
        {
            // The key starts with an int and a short; the rows differ only in FormPK.
            Insert(SysTable.sfwRecTop.EmptyTable, r => SysTable.sfwRecTop.Insert(ref r),
                new object[] { 9, (short)1, "RT", "P1", "first" }, new object[] { 9, (short)1, "RT", "P2", "second" });
            // Each overload drops one trailing key column, from three columns down to the
            // CaseID-like int alone.
            Assert.Equal(2, SysTable.sfwRecTop.GetDataTable(9, 1, "RT").Rows.Count);
            Assert.Equal(2, SysTable.sfwRecTop.GetDataTable(9, 1).Rows.Count);
            Assert.Equal(2, SysTable.sfwRecTop.GetDataTable(9).Rows.Count);
            UpdateAndDelete("Memo", () => SysTable.sfwRecTop.GetDataRow(9, 1, "RT", "P1"),
                r => SysTable.sfwRecTop.Update(ref r), r => SysTable.sfwRecTop.Delete(ref r));
        }
    }
}

/*
 * Writes one new form and its records through the SysTable tables, then reads, changes and deletes
 * some of them and prints each result. The form is inserted on its own. The two levels and the
 * payable case share one SqlConnection and transaction, opened from the same DataBase.xml
 * connection string, so they become visible together at Commit. The reads, the update and the
 * delete run after the using block, once that transaction is committed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using SELMEREN.SignFlow.DataAccessLayer.TableModel;

namespace Example
{
    /// <summary>
    /// Keeps one form's records through the library, against the SQL Server in DataBase.xml
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // A new form each run, so that the example can run again on the same database.
            string formID = "F" + DateTime.Now.ToString("yyyyMMddHHmmss");

            // Each row is made by its own table's NewRow and added to that table before Insert, so
            // it has that table's columns and is in the Added state when Insert receives it.
            DataTable dtForm = SysTable.sfwForm.EmptyTable;
            DataRow form = dtForm.NewRow();
            form["FormID"] = formID;
            form["Memo"] = "Purchase request";
            dtForm.Rows.Add(form);
            SysTable.sfwForm.Insert(ref form);
            Console.WriteLine("Inserted form {0}", formID);

            // The levels and the payable case are written inside one transaction.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(Path.Combine(AppContext.BaseDirectory, "DataBase.xml"));
            // If any Insert below throws, Commit is never reached, and disposing the connection
            // discards the uncommitted levels and payable case.
            using (SqlConnection sqlConn = new SqlConnection(xmlDoc.SelectSingleNode("/DataBase/ConnectionString").InnerText))
            {
                sqlConn.Open();
                SqlTransaction sqlTran = sqlConn.BeginTransaction();

                DataTable dtLevel = SysTable.sfwLevel.EmptyTable;
                foreach (string levelID in new[] { "1", "2" })
                {
                    DataRow level = dtLevel.NewRow();
                    level["FormID"] = formID;
                    level["LevelID"] = levelID;
                    level["Memo"] = "Level " + levelID;
                    dtLevel.Rows.Add(level);
                    SysTable.sfwLevel.Insert(ref level, ref sqlTran);
                }

                DataTable dtPayable = SysTable.sfwPayable.EmptyTable;
                DataRow payable = dtPayable.NewRow();
                payable["FormID"] = formID;
                payable["FormPK"] = "PK1";
                payable["Memo"] = "Payable case";
                dtPayable.Rows.Add(payable);
                SysTable.sfwPayable.Insert(ref payable, ref sqlTran);
                // CaseID is read from the same row after Insert, so the value printed is whatever
                // Insert left in the row through its ref argument.
                Console.WriteLine("Inserted payable case, generated CaseID {0}", payable["CaseID"]);

                sqlTran.Commit();
                Console.WriteLine("Committed two levels and the payable case");
            }

            DataTable levels = SysTable.sfwLevel.GetDataTable(formID);
            Console.WriteLine("Read {0} levels of form {1}:", levels.Rows.Count, formID);
            foreach (DataRow level in levels.Rows)
                Console.WriteLine("  level {0}: {1}", level["LevelID"], level["Memo"]);

            // GetDataRow returns a DataTable, and Rows[0] throws IndexOutOfRangeException when no
            // row matches the keys.
            DataRow first = SysTable.sfwLevel.GetDataRow(formID, "1").Rows[0];
            first["Memo"] = "Level 1, approved";
            SysTable.sfwLevel.Update(ref first);
            Console.WriteLine("Updated level 1: {0}", SysTable.sfwLevel.GetDataRow(formID, "1").Rows[0]["Memo"]);

            DataRow second = SysTable.sfwLevel.GetDataRow(formID, "2").Rows[0];
            SysTable.sfwLevel.Delete(ref second);
            Console.WriteLine("Deleted level 2; levels left: {0}", SysTable.sfwLevel.GetDataTable(formID).Rows.Count);

            Console.WriteLine("Form {0}: {1}", formID, SysTable.sfwForm.GetDataRow(formID).Rows[0]["Memo"]);
        }
    }
}

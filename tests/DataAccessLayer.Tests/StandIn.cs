using System;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using Stubs.SqlServer;
using Xunit;

// The tests share one database, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataAccessLayer.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in once for the test run, on a fresh database, at the port
    /// that DataBase.xml's connection string names
    /// </summary>
    public abstract class StandIn
    {
        private static readonly Lazy<TdsServer> server = new Lazy<TdsServer>(() =>
        {
            string database = Path.Combine(Path.GetTempPath(), "dataaccesslayer-tests-" + Guid.NewGuid().ToString("N") + ".db");
            string dataSource = new SqlConnectionStringBuilder(ConnectionString).DataSource;
            int port = int.Parse(dataSource.Substring(dataSource.IndexOf(',') + 1));
            return TdsServer.Start(port, database, Path.Combine(AppContext.BaseDirectory, "schema.sql"));
        });

        protected StandIn()
        {
            _ = server.Value;
        }

        /// <summary>
        /// The connection string in DataBase.xml, for a caller's own connection
        /// </summary>
        protected static string ConnectionString
        {
            get
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(Path.Combine(AppContext.BaseDirectory, "DataBase.xml"));
                return xmlDoc.SelectSingleNode("/DataBase/ConnectionString").InnerText;
            }
        }
    }
}

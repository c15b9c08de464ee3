// A stand-in for SQL Server, for trying the library and running its tests on a machine without
// one: it serves TDS on 127.0.0.1 and runs every statement on a SQLite database file.
using System;
using System.IO;
using System.Threading;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Starts the stand-in: dotnet run --project stubs/SqlServer [-- --port 1433 --database dataaccesslayer.db]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 1433;
            string database = "dataaccesslayer.db";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
                else if (args[i] == "--database")
                    database = args[i + 1];
            }

            TdsServer.Start(port, database, Path.Combine(AppContext.BaseDirectory, "schema.sql"));
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:{0}, database {1}; Ctrl+C stops it", port, Path.GetFullPath(database));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

// A stand-in for SQL Server: it speaks the part of TDS 7.4 that System.Data.SqlClient uses for
// the library's jobs (login, SQL batches, sp_executesql calls, transactions) and runs every
// statement on a SQLite database through Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Listens on 127.0.0.1 and serves each connection with its own SQLite connection to one
    /// database file
    /// </summary>
    public sealed class TdsServer
    {
        private readonly TcpListener listener;
        private readonly string connectionString;
        private readonly HashSet<string> identityTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Creates the tables from the T-SQL schema script when the database file is new, then
        /// serves until the process ends
        /// </summary>
        public static TdsServer Start(int port, string databasePath, string schemaPath)
        {
            return new TdsServer(port, databasePath, schemaPath);
        }

        private TdsServer(int port, string databasePath, string schemaPath)
        {
            bool isNew = !File.Exists(databasePath);
            connectionString = new SqliteConnectionStringBuilder { DataSource = databasePath }.ToString();

            using (SqliteConnection db = new SqliteConnection(connectionString))
            {
                db.Open();
                SqliteCommand cmd = db.CreateCommand();
                if (isNew)
                {
                    // SQLite has no IDENTITY: such a key becomes an AUTOINCREMENT rowid column.
                    cmd.CommandText = Regex.Replace(File.ReadAllText(schemaPath),
                        @"\bINT\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)([^,\n]*?)\bPRIMARY\s+KEY\b",
                        "INTEGER PRIMARY KEY AUTOINCREMENT$1", RegexOptions.IgnoreCase);
                    cmd.ExecuteNonQuery();
                }

                cmd.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND sql LIKE '%AUTOINCREMENT%'";
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        identityTables.Add(reader.GetString(0));
                }
            }

            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(Accept);
        }

        private async Task Accept()
        {
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                TdsSession session = new TdsSession(client, new SqliteConnection(connectionString), identityTables);
                _ = Task.Run(session.Run);
            }
        }
    }

    /// <summary>
    /// One client connection: its login, its requests and its SQLite connection
    /// </summary>
    internal sealed class TdsSession
    {
        private const int PacketSize = 4096;
        private const string ServerName = "SQL Server stand-in";
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly SqliteConnection db;
        private readonly HashSet<string> identityTables;
        private SqliteTransaction transaction;
        private long transactionId;

        public TdsSession(TcpClient client, SqliteConnection db, HashSet<string> identityTables)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.db = db;
            this.identityTables = identityTables;
        }

        #region 連線
        public void Run()
        {
            try
            {
                db.Open();
                while (true)
                {
                    byte[] payload = ReadMessage(out byte type, out byte status);
                    // A connection reused from the pool arrives with the reset bit: what its last
                    // user left open is rolled back.
                    if ((status & 0x08) != 0)
                        Rollback();

                    // Any other message type gets no answer in this stub, including the attention
                    // message SqlClient sends to cancel a command, which SQL Server acknowledges
                    // with a DONE.
                    if (type == 0x12)
                        SendPrelogin();
                    else if (type == 0x10)
                        SendLoginAck();
                    else if (type == 0x01)
                        Execute(Encoding.Unicode.GetString(payload, BitConverter.ToInt32(payload, 0), payload.Length - BitConverter.ToInt32(payload, 0)), new List<KeyValuePair<string, object>>(), false);
                    else if (type == 0x03)
                        ExecuteRpc(payload);
                    else if (type == 0x0E)
                        Transact(payload);
                }
            }
            catch (EndOfStreamException)
            {
                // The client closed the connection.
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("SQL Server stand-in: connection dropped: " + e.Message);
            }
            finally
            {
                Rollback();
                db.Dispose();
                client.Dispose();
            }
        }

        private void Rollback()
        {
            transaction?.Dispose();
            transaction = null;
        }

        /// <summary>
        /// Reads the packets of one message; the status of its first packet is handed out
        /// </summary>
        private byte[] ReadMessage(out byte type, out byte status)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            stream.ReadExactly(header);
            type = header[0];
            status = header[1];
            while (true)
            {
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(body);
                message.Write(body);
                if ((header[1] & 0x01) != 0)
                    return message.ToArray();
                stream.ReadExactly(header);
            }
        }

        /// <summary>
        /// Sends one tabular-result message, split into packets
        /// </summary>
        private void Send(MemoryStream message)
        {
            byte[] data = message.ToArray();
            int offset = 0;
            byte packetId = 1;
            do
            {
                int size = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + size == data.Length;
                byte[] header = { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, packetId++, 0 };
                stream.Write(header);
                stream.Write(data, offset, size);
                offset += size;
            }
            while (offset < data.Length);
        }
        #endregion

        #region 登入
        private void SendPrelogin()
        {
            MemoryStream message = new MemoryStream(new byte[]
            {
                0x00, 0x00, 26, 0x00, 6,    // VERSION
                0x01, 0x00, 32, 0x00, 1,    // ENCRYPTION
                0x02, 0x00, 33, 0x00, 1,    // INSTOPT
                0x03, 0x00, 34, 0x00, 0,    // THREADID, empty
                0x04, 0x00, 34, 0x00, 1,    // MARS
                0xFF,
                16, 0, 0, 0, 0, 0,
                0x02,                       // encryption not supported
                0x00,
                0x00                        // no MARS
            });
            Send(message);
        }

        /// <summary>
        /// Accepts any login: collation and packet size, LOGINACK for TDS 7.4, DONE
        /// </summary>
        private void SendLoginAck()
        {
            MemoryStream message = new MemoryStream();
            BinaryWriter w = new BinaryWriter(message);
            WriteEnvChange(w, 7, VarByte(Collation), VarByte(new byte[0]));
            byte[] size = Encoding.Unicode.GetBytes(PacketSize.ToString(CultureInfo.InvariantCulture));
            // The packet size is fixed at 4096 whatever the login asks for, unlike SQL Server,
            // which takes the client's requested size.
            WriteEnvChange(w, 4, VarByte(size, size.Length / 2), VarByte(size, size.Length / 2));

            byte[] name = Encoding.Unicode.GetBytes(ServerName);
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + name.Length + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.Write((byte)ServerName.Length);
            w.Write(name);
            w.Write(new byte[] { 16, 0, 0, 0 });
            WriteDone(w, 0xFD, 0, 0, 0);
            Send(message);
        }
        #endregion

        #region 交易
        /// <summary>
        /// Transaction-manager requests: begin, commit and rollback run on SQLite
        /// </summary>
        private void Transact(byte[] payload)
        {
            ushort request = BitConverter.ToUInt16(payload, BitConverter.ToInt32(payload, 0));
            MemoryStream message = new MemoryStream();
            BinaryWriter w = new BinaryWriter(message);
            byte[] descriptor = BitConverter.GetBytes(transactionId);
            if (request == 5)
            {
                transaction = db.BeginTransaction();
                descriptor = BitConverter.GetBytes(++transactionId);
                WriteEnvChange(w, 8, VarByte(descriptor), VarByte(new byte[0]));
            }
            else
            {
                if (request == 7)
                    transaction.Commit();
                Rollback();
                WriteEnvChange(w, (byte)(request == 7 ? 9 : 10), VarByte(new byte[0]), VarByte(descriptor));
            }
            WriteDone(w, 0xFD, 0, 0, 0);
            Send(message);
        }
        #endregion

        #region 執行
        /// <summary>
        /// An sp_executesql call: the statement, its declarations, then each value by name
        /// </summary>
        private void ExecuteRpc(byte[] payload)
        {
            // ALL_HEADERS, then 0xFFFF, the procedure id and the option flags.
            int pos = BitConverter.ToInt32(payload, 0) + 6;
            string sql = null;
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            while (pos < payload.Length)
            {
                string name = Encoding.Unicode.GetString(payload, pos + 1, payload[pos] * 2);
                pos += 1 + payload[pos] * 2 + 1;
                object value = ReadValue(payload, ref pos);
                if (sql == null)
                    sql = (string)value;
                else if (name.Length > 0)
                    parameters.Add(new KeyValuePair<string, object>(name, value ?? DBNull.Value));
            }
            Execute(sql, parameters, true);
        }

        /// <summary>
        /// A parameter value: NVARCHAR or INTN, null included
        /// </summary>
        private static object ReadValue(byte[] payload, ref int pos)
        {
            byte type = payload[pos];
            if (type == 0x26)
            {
                int length = payload[pos + 2];
                pos += 3 + length;
                if (length == 2)
                    return BitConverter.ToInt16(payload, pos - length);
                if (length == 4)
                    return BitConverter.ToInt32(payload, pos - length);
                if (length == 8)
                    return BitConverter.ToInt64(payload, pos - length);
                return null;
            }
            if (type == 0xE7)
            {
                int length = BitConverter.ToUInt16(payload, pos + 8);
                pos += 10;
                if (length == 0xFFFF)
                    return null;
                pos += length;
                return Encoding.Unicode.GetString(payload, pos - length, length);
            }
            // Only NVARCHAR and INTN parameters are read here, while SQL Server accepts every
            // parameter type. Any other type, such as a DateTime or decimal value, throws
            // NotSupportedException, and Run then drops the connection. A one-byte INTN value, as
            // SqlClient sends for a byte, comes back as null.
            throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        }

        /// <summary>
        /// Runs each statement of a request on SQLite and answers its results, its row counts or
        /// the error that stopped it
        /// </summary>
        private void Execute(string sql, List<KeyValuePair<string, object>> parameters, bool rpc)
        {
            MemoryStream message = new MemoryStream();
            BinaryWriter w = new BinaryWriter(message);
            byte doneToken = (byte)(rpc ? 0xFF : 0xFD);
            ushort error = 0;
            long? scopeIdentity = null;
            List<string> statements = Split(sql);
            // This stub skips the rest of the request after the first failing statement. SQL
            // Server goes on with the batch after most statement errors, such as a duplicate key.
            for (int i = 0; i < statements.Count && error == 0; i++)
            {
                ushort more = (ushort)(rpc || i < statements.Count - 1 ? 0x01 : 0x00);
                string statement = Rewrite(statements[i], scopeIdentity);
                try
                {
                    SqliteCommand cmd = db.CreateCommand();
                    cmd.Transaction = transaction;
                    cmd.CommandText = statement;
                    foreach (KeyValuePair<string, object> param in parameters)
                        cmd.Parameters.AddWithValue(param.Key, param.Value);

                    long count;
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        count = reader.FieldCount > 0 ? WriteResult(w, reader) : reader.RecordsAffected;
                    }

                    Match insert = Regex.Match(statement, @"^INSERT\s+INTO\s+\[?(\w+)", RegexOptions.IgnoreCase);
                    if (insert.Success && identityTables.Contains(insert.Groups[1].Value))
                    {
                        cmd.CommandText = "SELECT last_insert_rowid()";
                        scopeIdentity = (long)cmd.ExecuteScalar();
                    }
                    WriteDone(w, doneToken, (ushort)(more | 0x10), CommandCode(statement), count);
                }
                catch (SqliteException e)
                {
                    error = 0x02;
                    // The error number is SQLite's result code with class 16, unlike SQL Server,
                    // whose numbers name its own messages (2627 for a duplicate primary key, for
                    // instance).
                    WriteError(w, e.SqliteErrorCode, e.Message);
                    WriteDone(w, doneToken, (ushort)(more | error), 0, 0);
                }
            }

            if (rpc)
            {
                w.Write((byte)0x79);
                w.Write(0);
                WriteDone(w, 0xFE, error, 0, 0);
            }
            Send(message);
        }

        /// <summary>
        /// The statements of a batch, split at semicolons outside string literals
        /// </summary>
        private static List<string> Split(string sql)
        {
            List<string> statements = new List<string>();
            bool quoted = false;
            int start = 0;
            for (int i = 0; i <= sql.Length; i++)
            {
                if (i < sql.Length && sql[i] == '\'')
                    quoted = !quoted;
                else if (i == sql.Length || (sql[i] == ';' && !quoted))
                {
                    string statement = sql.Substring(start, i - start).Trim();
                    if (statement.Length > 0)
                        statements.Add(statement);
                    start = i + 1;
                }
            }
            return statements;
        }

        /// <summary>
        /// Rewrites the T-SQL that SQLite lacks: SCOPE_IDENTITY() and SELECT TOP n
        /// </summary>
        private static string Rewrite(string statement, long? scopeIdentity)
        {
            statement = Regex.Replace(statement, @"\bSCOPE_IDENTITY\s*\(\s*\)",
                scopeIdentity.HasValue ? scopeIdentity.Value.ToString(CultureInfo.InvariantCulture) : "NULL", RegexOptions.IgnoreCase);
            Match top = Regex.Match(statement, @"^SELECT\s+TOP\s+(\d+)\s", RegexOptions.IgnoreCase);
            if (top.Success)
                statement = "SELECT " + statement.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            return statement;
        }

        private static ushort CommandCode(string statement)
        {
            switch (Regex.Match(statement, @"^\w+").Value.ToUpperInvariant())
            {
                case "SELECT": return 0xC1;
                case "INSERT": return 0xC3;
                case "DELETE": return 0xC4;
                case "UPDATE": return 0xC5;
                default: return 0;
            }
        }
        #endregion

        #region 回應
        /// <summary>
        /// COLMETADATA and a ROW for each row; returns the number of rows
        /// </summary>
        private static long WriteResult(BinaryWriter w, SqliteDataReader reader)
        {
            DataTable schema = reader.GetSchemaTable();
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] values = new object[reader.FieldCount];
                reader.GetValues(values);
                rows.Add(values);
            }

            int count = reader.FieldCount;
            int[] sizes = new int[count];
            bool[] nullable = new bool[count];
            w.Write((byte)0x81);
            w.Write((ushort)count);
            for (int i = 0; i < count; i++)
            {
                DataRow column = schema.Rows[i];
                sizes[i] = ColumnSize(column["DataTypeName"] as string ?? "");
                nullable[i] = !(column["AllowDBNull"] is bool allowNull) || allowNull;
                w.Write(0);
                w.Write((ushort)((nullable[i] ? 0x0001 : 0) | (true.Equals(column["IsAutoIncrement"]) ? 0x0010 : 0)));
                if (sizes[i] == 0)
                {
                    w.Write((byte)0xE7);
                    w.Write((ushort)8000);
                    w.Write(Collation);
                }
                else if (nullable[i])
                {
                    w.Write((byte)0x26);
                    w.Write((byte)sizes[i]);
                }
                else
                    w.Write((byte)(sizes[i] == 2 ? 0x34 : sizes[i] == 4 ? 0x38 : 0x7F));
                w.Write((byte)reader.GetName(i).Length);
                w.Write(Encoding.Unicode.GetBytes(reader.GetName(i)));
            }

            foreach (object[] values in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < count; i++)
                {
                    object value = values[i];
                    if (sizes[i] == 0)
                    {
                        byte[] text = Encoding.Unicode.GetBytes(value is DBNull ? "" : Convert.ToString(value, CultureInfo.InvariantCulture));
                        w.Write((ushort)(value is DBNull ? 0xFFFF : text.Length));
                        w.Write(text);
                        continue;
                    }
                    if (nullable[i])
                        w.Write((byte)(value is DBNull ? 0 : sizes[i]));
                    if (value is DBNull)
                        continue;
                    long number = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    if (sizes[i] == 2)
                        w.Write((short)number);
                    else if (sizes[i] == 4)
                        w.Write((int)number);
                    else
                        w.Write(number);
                }
            }
            return rows.Count;
        }

        /// <summary>
        /// 0 for NVARCHAR, else the byte size of the integer type (BIGINT for any other type, such
        /// as a NULL from SELECT SCOPE_IDENTITY())
        /// </summary>
        private static int ColumnSize(string declared)
        {
            declared = declared.ToUpperInvariant();
            if (declared.Contains("CHAR") || declared.Contains("TEXT"))
                return 0;
            if (declared == "SMALLINT")
                return 2;
            if (declared == "INT" || declared == "INTEGER")
                return 4;
            return 8;
        }

        /// <summary>
        /// A B_VARBYTE (or, with its length in characters, a B_VARCHAR)
        /// </summary>
        private static byte[] VarByte(byte[] value, int length = -1)
        {
            byte[] result = new byte[value.Length + 1];
            result[0] = (byte)(length < 0 ? value.Length : length);
            value.CopyTo(result, 1);
            return result;
        }

        private static void WriteEnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write(newValue);
            w.Write(oldValue);
        }

        private static void WriteDone(BinaryWriter w, byte token, ushort status, ushort command, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        private static void WriteError(BinaryWriter w, int number, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = Encoding.Unicode.GetBytes(ServerName);
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4));
            w.Write(number);
            w.Write((byte)1);
            w.Write((byte)16);
            w.Write((ushort)message.Length);
            w.Write(text);
            w.Write((byte)ServerName.Length);
            w.Write(server);
            w.Write((byte)0);
            w.Write(1);
        }
        #endregion
    }
}

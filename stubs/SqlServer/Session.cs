// A stand-in for SQL Server written for this project: one client connection. It reads TDS
// messages (pre-login, login, SQL batch, RPC, transaction manager request, attention), runs the
// statements on the catalog's SQLite database and answers with TDS tokens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    class Session
    {
        const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, TransactionManager = 0x0E, Attention = 0x06;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        readonly TcpClient client;
        readonly Stream stream;
        readonly Dictionary<string, Catalog> catalogs;
        readonly Catalog defaultCatalog;
        Catalog catalog;
        SqliteConnection db;
        SqliteTransaction tx;
        long txId;
        int packetSize = 4096;
        byte packetId;

        public Session(TcpClient client, Dictionary<string, Catalog> catalogs, Catalog defaultCatalog)
        {
            this.client = client;
            this.catalogs = catalogs;
            this.defaultCatalog = defaultCatalog;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                byte type, status;
                byte[] msg;
                while ((msg = ReadMessage(out type, out status)) != null)
                {
                    Tokens t = new Tokens();
                    // Status bits 0x08 and 0x10 are handled alike here: both roll back the open
                    // transaction, though for SQL Server 0x10 resets without touching the
                    // transaction. Other state kept on the SQLite connection, such as temporary
                    // tables, is not reset, unlike SQL Server.
                    if ((status & 0x18) != 0 && db != null)
                    {
                        // Reset of a pooled connection: what the last user left open is rolled back.
                        EndTransaction(false);
                        t.EnvChange(18, new byte[0], new byte[0]);
                    }
                    switch (type)
                    {
                        case PreLogin: Send(PreLoginReply(), 0x04); continue;
                        case Login7:
                            // The reply still goes in packets of the old size.
                            int size = Login(msg, t);
                            Send(t);
                            if (size == 0) return;
                            packetSize = size;
                            continue;
                        case SqlBatch:
                            Guard(t, Tokens.Done, () =>
                            {
                                RunStatements(Text(msg, SkipHeaders(msg), msg.Length), null, false, t);
                                t.DoneToken(Tokens.Done, 0, 0);
                            });
                            break;
                        case Rpc: RunRpc(msg, t); break;
                        case TransactionManager: Guard(t, Tokens.Done, () => RunTransactionRequest(msg, t)); break;
                        // Requests run one at a time on this thread, so an attention is read only
                        // after the prior reply was sent. Nothing is cancelled here; only a DONE
                        // with the attention flag is written, where SQL Server would stop a
                        // running request.
                        case Attention: t.DoneToken(Tokens.Done, Tokens.DoneAttn, 0); break;
                        default: t.Error(4002, "The incoming tabular data stream (TDS) protocol stream is incorrect."); t.DoneToken(Tokens.Done, Tokens.DoneError, 0); break;
                    }
                    Send(t);
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                if (tx != null) tx.Dispose();
                if (db != null) db.Dispose();
                client.Close();
            }
        }

        /// <summary>Runs the request; a failure becomes an ERROR token and a DONE with the error flag.</summary>
        static void Guard(Tokens t, byte doneToken, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e) when (!(e is IOException))
            {
                StandInException known = e as StandInException;
                // Exceptions other than StandInException all get number 50000 and the SQLite
                // message, not the number and text SQL Server would give for the same failure.
                t.Error(known != null ? known.Number : 50000, e.Message);
                t.DoneToken(doneToken, Tokens.DoneError, 0);
            }
        }

        #region Messages

        byte[] ReadMessage(out byte type, out byte status)
        {
            MemoryStream msg = new MemoryStream();
            byte[] header = new byte[8];
            type = status = 0;
            do
            {
                if (!ReadFully(header, 8))
                    return null;
                type = header[0];
                status = msg.Length == 0 ? header[1] : status;
                int length = (header[2] << 8) | header[3];
                byte[] data = new byte[length - 8];
                if (!ReadFully(data, data.Length))
                    return null;
                msg.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);
            return msg.ToArray();
        }

        bool ReadFully(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                    return false;
                read += n;
            }
            return true;
        }

        void Send(Tokens t)
        {
            Send(t.Buffer.ToArray(), 0x04);
        }

        void Send(byte[] data, byte type)
        {
            int max = packetSize - 8, offset = 0;
            do
            {
                int n = Math.Min(max, data.Length - offset);
                bool last = offset + n == data.Length;
                byte[] packet = new byte[n + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                // Every connection reports the same session id, where SQL Server gives each
                // connection its own.
                packet[5] = 51; // session id
                packet[6] = ++packetId;
                Array.Copy(data, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            }
            while (offset < data.Length);
            stream.Flush();
        }

        /// <summary>Version, encryption not supported, no instance check, no MARS.</summary>
        static byte[] PreLoginReply()
        {
            byte[] data = { 0, 11, 0, 0, 1, 0, 0, 2, 0, 1, 0, 0 };
            int[,] options = { { 0, 6 }, { 1, 1 }, { 2, 1 }, { 4, 1 } };
            MemoryStream m = new MemoryStream();
            int offset = options.GetLength(0) * 5 + 1;
            for (int i = 0; i < options.GetLength(0); i++)
            {
                m.WriteByte((byte)options[i, 0]);
                m.WriteByte((byte)(offset >> 8)); m.WriteByte((byte)offset);
                m.WriteByte(0); m.WriteByte((byte)options[i, 1]);
                offset += options[i, 1];
            }
            m.WriteByte(0xFF);
            m.Write(new byte[] { 0x0B, 0x00, 0x00, 0x01, 0x00, 0x00 }, 0, 6); // 11.0.1
            m.WriteByte(2); // ENCRYPT_NOT_SUP
            m.WriteByte(0); // instance: matched
            m.WriteByte(0); // MARS off
            return m.ToArray();
        }

        /// <summary>
        /// Any login is accepted; the database named at login selects the catalog. Gives the
        /// packet size from now on, or 0 when the login failed.
        /// </summary>
        int Login(byte[] msg, Tokens t)
        {
            int requested = BitConverter.ToInt32(msg, 8);
            string database = Text(msg, BitConverter.ToUInt16(msg, 68), BitConverter.ToUInt16(msg, 68) + 2 * BitConverter.ToUInt16(msg, 70));
            if (database.Length == 0)
                catalog = defaultCatalog;
            else if (!catalogs.TryGetValue(database, out catalog))
            {
                t.Error(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                t.DoneToken(Tokens.Done, Tokens.DoneError, 0);
                return 0;
            }
            db = catalog.Open();
            // The old database in this ENVCHANGE is always "master" and the language is always
            // us_english, whatever the login asked for.
            t.EnvChange(1, catalog.Name, "master");
            t.EnvChange(7, Tokens.Collation, new byte[0]);
            t.EnvChange(2, "us_english", "");
            t.LoginAck();
            int size = requested >= 512 && requested <= 32767 ? requested : packetSize;
            t.EnvChange(4, size.ToString(Inv), packetSize.ToString(Inv));
            t.DoneToken(Tokens.Done, 0, 0);
            return size;
        }

        #endregion

        #region Statements

        /// <summary>
        /// Runs a batch (or the SELECT of a procedure) on SQLite: each result set is sent as
        /// COLMETADATA and ROW tokens followed by a DONE (DONEINPROC inside a procedure).
        /// </summary>
        void RunStatements(string sql, List<KeyValuePair<string, object>> binds, bool inProc, Tokens t)
        {
            byte done = inProc ? Tokens.DoneInProc : Tokens.Done;
            sql = catalog.Translate(sql);
            if (sql.Trim().Length == 0)
            {
                t.DoneToken(done, Tokens.DoneMore, 0, 0xC3);
                return;
            }
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.Transaction = tx;
                if (binds != null)
                    foreach (KeyValuePair<string, object> b in binds)
                        cmd.Parameters.AddWithValue(b.Key, b.Value ?? DBNull.Value);
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    bool results = false;
                    do
                    {
                        if (r.FieldCount == 0)
                            continue;
                        results = true;
                        List<Column> cols = new List<Column>();
                        string[] declared = new string[r.FieldCount];
                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            cols.Add(new Column { Name = r.GetName(i) });
                            try { declared[i] = r.GetDataTypeName(i); } catch (InvalidOperationException) { }
                        }
                        List<object[]> rows = new List<object[]>();
                        while (r.Read())
                        {
                            object[] row = new object[r.FieldCount];
                            for (int i = 0; i < row.Length; i++)
                                row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                            rows.Add(row);
                        }
                        for (int i = 0; i < cols.Count; i++)
                            SetType(cols[i], declared[i], rows, i);
                        t.ColMetadata(cols);
                        foreach (object[] row in rows)
                            t.Row(cols, row);
                        t.DoneToken(done, Tokens.DoneMore | Tokens.DoneCount, rows.Count);
                    }
                    while (r.NextResult());
                    // RecordsAffected counts the rows that the statements which are no SELECT changed.
                    if (!results || r.RecordsAffected >= 0)
                        t.DoneToken(done, Tokens.DoneMore | (r.RecordsAffected >= 0 ? Tokens.DoneCount : 0), Math.Max(0, r.RecordsAffected), 0xC3);
                }
            }
        }

        /// <summary>
        /// The column's type comes from its declared SQL Server type in the script; a column
        /// without one (an expression) takes the type of its SQLite values. Values are converted
        /// in place.
        /// </summary>
        static void SetType(Column c, string declared, List<object[]> rows, int i)
        {
            ColType? type = FromDeclared(declared);
            if (type == null)
            {
                bool any = false, text = false, real = false, blob = false, big = false;
                foreach (object[] row in rows)
                {
                    object v = row[i];
                    if (v != null) any = true;
                    if (v is string) text = true;
                    else if (v is double) real = true;
                    else if (v is byte[]) blob = true;
                    else if (v is long && ((long)v > int.MaxValue || (long)v < int.MinValue)) big = true;
                }
                type = !any || text ? ColType.NVarChar : blob ? ColType.Binary : real ? ColType.Float : big ? ColType.BigInt : ColType.Int;
            }
            c.Type = type.Value;
            foreach (object[] row in rows)
            {
                object v = row[i];
                if (v == null)
                    continue;
                row[i] = v = Convert(v, c.Type);
                if (v is string && ((string)v).Length > 4000 || v is byte[] && ((byte[])v).Length > 8000)
                    c.Long = true;
                if (v is decimal)
                    c.Scale = Math.Max(c.Scale, (byte)((decimal.GetBits((decimal)v)[3] >> 16) & 0xFF));
            }
        }

        static ColType? FromDeclared(string declared)
        {
            string d = (declared ?? "").Trim().ToLowerInvariant();
            // Only the names listed below are known. money and smallmoney come back as DECIMAL,
            // and datetime2 and date as DATETIME, rather than the types SQL Server would report.
            // Any other declared type containing "char" becomes NVARCHAR.
            switch (d)
            {
                case "int": return ColType.Int;
                case "smallint": return ColType.SmallInt;
                case "bigint": return ColType.BigInt;
                case "tinyint": return ColType.TinyInt;
                case "bit": return ColType.Bit;
                case "float": case "double": case "double precision": return ColType.Float;
                case "decimal": case "numeric": case "money": case "smallmoney": return ColType.Decimal;
                case "uniqueidentifier": return ColType.Guid;
                case "datetime": case "smalldatetime": case "datetime2": case "date": return ColType.DateTime;
                case "ntext": case "xml": case "sysname": return ColType.NVarChar;
                case "varbinary": case "binary": case "image": return ColType.Binary;
            }
            return d.Contains("char") ? ColType.NVarChar : (ColType?)null;
        }

        static object Convert(object v, ColType type)
        {
            switch (type)
            {
                case ColType.Int: return System.Convert.ToInt32(v, Inv);
                case ColType.SmallInt: return System.Convert.ToInt16(v, Inv);
                case ColType.BigInt: return System.Convert.ToInt64(v, Inv);
                case ColType.TinyInt: return System.Convert.ToByte(v, Inv);
                case ColType.Bit: return v is string ? ((string)v == "1" || ((string)v).ToLowerInvariant() == "true") : System.Convert.ToDouble(v, Inv) != 0;
                case ColType.Float: return System.Convert.ToDouble(v, Inv);
                case ColType.Decimal: return v is double ? (decimal)(double)v : System.Convert.ToDecimal(v, Inv);
                case ColType.Guid: return v is byte[] ? new Guid((byte[])v) : Guid.Parse((string)v);
                case ColType.DateTime: return DateTime.Parse(System.Convert.ToString(v, Inv), Inv);
                case ColType.Binary: return v as byte[] ?? Encoding.UTF8.GetBytes(System.Convert.ToString(v, Inv));
                default: return v is double ? ((double)v).ToString("R", Inv) : System.Convert.ToString(v, Inv);
            }
        }

        #endregion

        #region RPC

        /// <summary>
        /// sp_executesql runs its statement with its parameters; any other name is a procedure of
        /// the script. Several RPCs in one message are run in turn.
        /// </summary>
        void RunRpc(byte[] msg, Tokens t)
        {
            int pos = SkipHeaders(msg);
            while (pos < msg.Length)
            {
                string name;
                int nameLength = BitConverter.ToUInt16(msg, pos); pos += 2;
                if (nameLength == 0xFFFF)
                {
                    int id = BitConverter.ToUInt16(msg, pos); pos += 2;
                    name = id == 10 ? "sp_executesql" : "procedure id " + id;
                }
                else
                {
                    name = Text(msg, pos, pos + 2 * nameLength);
                    pos += 2 * nameLength;
                }
                pos += 2; // option flags
                List<KeyValuePair<string, object>> args = new List<KeyValuePair<string, object>>();
                Exception bad = null;
                while (pos < msg.Length && msg[pos] != 0xFF && msg[pos] != 0x80)
                {
                    int n = msg[pos++];
                    string pname = Text(msg, pos, pos + 2 * n);
                    // The parameter's status flags are skipped, so output parameters get no
                    // RETURNVALUE token back, unlike SQL Server.
                    pos += 2 * n + 1; // name, status flags
                    try { args.Add(new KeyValuePair<string, object>(pname, ReadValue(msg, ref pos))); }
                    catch (NotSupportedException e) { bad = e; break; }
                }
                Guard(t, Tokens.DoneProc, () =>
                {
                    if (bad != null)
                        throw bad;
                    if (name.ToLowerInvariant() == "sp_executesql")
                        RunStatements((string)args[0].Value, args.GetRange(Math.Min(2, args.Count), Math.Max(0, args.Count - 2)), true, t);
                    else
                        RunProcedure(name, args, t);
                    // The return status is always 0, not the value that a procedure's RETURN would
                    // give in SQL Server.
                    t.ReturnStatus(0);
                    t.DoneToken(Tokens.DoneProc, 0, 0);
                });
                if (bad != null || pos >= msg.Length)
                    break;
                pos++; // batch separator
            }
        }

        void RunProcedure(string name, List<KeyValuePair<string, object>> args, Tokens t)
        {
            Routine r = catalog.FindProcedure(name);
            if (r == null)
                throw new StandInException(2812, "Could not find stored procedure '" + name + "'.");
            string body = r.Body;
            List<KeyValuePair<string, object>> binds = new List<KeyValuePair<string, object>>();
            for (int i = 0; i < r.Parameters.Count; i++)
            {
                KeyValuePair<string, string> p = r.Parameters[i];
                int found = args.FindIndex(a => string.Equals(a.Key, p.Key, StringComparison.OrdinalIgnoreCase));
                if (found < 0 && i < args.Count && args[i].Key.Length == 0)
                    found = i;
                if (found >= 0)
                    binds.Add(new KeyValuePair<string, object>(p.Key, args[found].Value));
                else if (p.Value != null)
                    body = Regex.Replace(body, Regex.Escape(p.Key) + @"\b", "(" + p.Value.Replace("$", "$$") + ")", RegexOptions.IgnoreCase);
                else
                    throw new StandInException(201, "Procedure or function '" + r.Name + "' expects parameter '" + p.Key + "', which was not supplied.");
            }
            RunStatements(body, binds, true, t);
        }

        /// <summary>
        /// Reads a parameter's TYPE_INFO and value; the value comes back as SQLite stores it. Only
        /// the types the project's calls send are read: INT, GUID, NVARCHAR and VARCHAR.
        /// </summary>
        static object ReadValue(byte[] m, ref int pos)
        {
            byte type = m[pos++];
            switch (type)
            {
                case 0x26: case 0x24: // INTN GUID
                    {
                        pos++;
                        int len = m[pos++];
                        byte[] b = Slice(m, ref pos, len);
                        if (len == 0) return null;
                        if (type == 0x24) return new Guid(b).ToString("D").ToUpperInvariant();
                        return len == 1 ? b[0] : len == 2 ? BitConverter.ToInt16(b, 0) : len == 4 ? BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
                    }
                case 0xE7: case 0xA7: // NVARCHAR VARCHAR
                    {
                        int max = BitConverter.ToUInt16(m, pos); pos += 2;
                        pos += 5; // collation
                        byte[] b;
                        if (max == 0xFFFF)
                        {
                            long total = BitConverter.ToInt64(m, pos); pos += 8;
                            if (total == -1) return null;
                            MemoryStream plp = new MemoryStream();
                            int chunk;
                            while ((chunk = BitConverter.ToInt32(m, pos)) != 0)
                            {
                                pos += 4;
                                plp.Write(m, pos, chunk);
                                pos += chunk;
                            }
                            pos += 4;
                            b = plp.ToArray();
                        }
                        else
                        {
                            int len = BitConverter.ToUInt16(m, pos); pos += 2;
                            if (len == 0xFFFF) return null;
                            b = Slice(m, ref pos, len);
                        }
                        return type == 0xE7 ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                    }
            }
            throw new NotSupportedException("The stand-in does not read parameters of TDS type 0x" + type.ToString("X2") + ".");
        }

        static byte[] Slice(byte[] m, ref int pos, int len)
        {
            byte[] b = new byte[len];
            Array.Copy(m, pos, b, 0, len);
            pos += len;
            return b;
        }

        #endregion

        #region Transactions

        /// <summary>Begin, commit and rollback of a transaction on the session's SQLite connection.</summary>
        void RunTransactionRequest(byte[] msg, Tokens t)
        {
            int pos = SkipHeaders(msg);
            int request = BitConverter.ToUInt16(msg, pos); pos += 2;
            // Only begin, commit and rollback are handled. Other request types that SQL Server
            // accepts, such as save transaction, fail with error 50000.
            switch (request)
            {
                case 5: // begin
                    // The isolation level and name that a begin request carries are not read.
                    Begin(t);
                    break;
                case 7: // commit
                case 8: // rollback
                    {
                        pos += 1 + 2 * msg[pos]; // name
                        bool beginAgain = pos < msg.Length && (msg[pos] & 0x01) != 0;
                        long id = txId;
                        if (tx == null)
                            throw new StandInException(request == 7 ? 3902 : 3903,
                                "The " + (request == 7 ? "COMMIT" : "ROLLBACK") + " TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                        EndTransaction(request == 7);
                        t.EnvChange(request == 7 ? 9 : 10, new byte[0], BitConverter.GetBytes(id));
                        if (beginAgain)
                            Begin(t);
                        break;
                    }
                default:
                    throw new StandInException(50000, "The stand-in does not support transaction manager request " + request + ".");
            }
            t.DoneToken(Tokens.Done, 0, 0);
        }

        void Begin(Tokens t)
        {
            // A begin while a transaction is open reuses that transaction and only sends a new
            // descriptor, and one commit or rollback then ends it whole. SQL Server would nest it
            // and count it in @@TRANCOUNT.
            if (tx == null)
                tx = db.BeginTransaction(deferred: true);
            t.EnvChange(8, BitConverter.GetBytes(++txId), new byte[0]);
        }

        void EndTransaction(bool commit)
        {
            if (tx == null)
                return;
            if (commit) tx.Commit(); else tx.Rollback();
            tx.Dispose();
            tx = null;
        }

        #endregion

        /// <summary>Skips ALL_HEADERS (transaction descriptor and the like) at the start of a request.</summary>
        static int SkipHeaders(byte[] msg)
        {
            // ALL_HEADERS start with their total length as a four-byte integer, so that number is
            // also the offset of the request body. The transaction descriptor inside them is never
            // checked against the session's transaction.
            return BitConverter.ToInt32(msg, 0);
        }

        static string Text(byte[] msg, int from, int to)
        {
            return Encoding.Unicode.GetString(msg, from, to - from);
        }
    }
}

// Stand-in for Microsoft SQL Server, which can't be had on these machines. It is not a database
// server of its own: it speaks the TDS protocol that SqlClient uses (PRELOGIN without encryption,
// LOGIN7 with any login, SQL batches, RPC calls of sp_executesql and of stored procedures) on
// 127.0.0.1, and hands the SQL to SQLite through Mono.Data.Sqlite (see TSql.cs).
//
// Usage: mono SqlServerStub.exe PORT DATABASE-FILE [SCRIPT...]
// When the database file is new, the scripts (the schema, then data) are run first, batch by batch
// (split on GO lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    internal static class Program
    {
        private static TSql _sql;
        private const int PacketSize = 4096;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private static void Main(string[] args)
        {
            bool isNew = !File.Exists(args[1]);
            var db = new SqliteConnection("Data Source=" + args[1]);
            db.Open();
            _sql = new TSql(db);
            for (int i = 2; isNew && i < args.Length; i++)
                foreach (string batch in Regex.Split(File.ReadAllText(args[i]), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    if (batch.Trim().Length > 0) _sql.Execute(batch, Parameters(), new List<Result>());
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static Dictionary<string, object> Parameters()
        {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] message;
                    while ((message = Read(stream, out type)) != null)
                    {
                        var o = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                        // Only prelogin, login, attention, SQL batch and RPC messages get a reply.
                        // Any other message type, such as a transaction manager request, is read
                        // and then dropped without an answer, where SQL Server would reply.
                        if (type == 0x12) PreLogin(o);
                        else if (type == 0x10) Login(o);
                        else if (type == 0x06) Done(o, 0xFD, 0x20, 0, 0);
                        else if (type == 0x01 || type == 0x03)
                        {
                            // Batches and RPCs from all connections run one at a time under this
                            // lock on the single SQLite connection, whereas SQL Server runs
                            // sessions side by side.
                            lock (_sql)
                            {
                                if (type == 0x01) Batch(message, o);
                                else Rpc(message, o);
                            }
                        }
                        else continue;
                        Send(stream, o);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>Reads one whole message, packet by packet; null when the client has gone.</summary>
        private static byte[] Read(Stream s, out byte type)
        {
            var data = new MemoryStream();
            var header = new byte[8];
            type = 0;
            while (true)
            {
                if (!Fill(s, header)) return null;
                type = header[0];
                var body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!Fill(s, body)) return null;
                data.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return data.ToArray();
            }
        }

        private static bool Fill(Stream s, byte[] buffer)
        {
            for (int n = 0; n < buffer.Length;)
            {
                int got = s.Read(buffer, n, buffer.Length - n);
                if (got == 0) return false;
                n += got;
            }
            return true;
        }

        /// <summary>Sends the tokens written to o as a tabular result, split into packets.</summary>
        private static void Send(Stream s, BinaryWriter o)
        {
            byte[] data = ((MemoryStream)o.BaseStream).ToArray();
            int offset = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(PacketSize - 8, data.Length - offset);
                int length = n + 8;
                bool last = offset + n == data.Length;
                s.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)(length >> 8), (byte)length, 0, 0, id++, 0 }, 0, 8);
                s.Write(data, offset, n);
                offset += n;
            } while (offset < data.Length);
        }

        private static void PreLogin(BinaryWriter o)
        {
            // Options: version, encryption (2 = not supported), instance, thread id, MARS.
            byte[][] values = { new byte[] { 12, 0, 7, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            int offset = values.Length * 5 + 1;
            for (int i = 0; i < values.Length; i++)
            {
                o.Write((byte)i);
                o.Write((byte)(offset >> 8)); o.Write((byte)offset);
                o.Write((byte)0); o.Write((byte)values[i].Length);
                offset += values[i].Length;
            }
            o.Write((byte)0xFF);
            foreach (byte[] v in values) o.Write(v);
        }

        /// <summary>
        /// The LOGIN7 message is never read. Any user and password are accepted, the requested
        /// database is ignored, and the reply always names LordeVel. SQL Server checks the
        /// credentials and opens the database that was asked for.
        /// </summary>
        private static void Login(BinaryWriter o)
        {
            EnvChange(o, 1, Text("LordeVel"), Text("master"));
            EnvChange(o, 7, Bytes(Collation), Bytes(new byte[0]));
            EnvChange(o, 4, Text(PacketSize.ToString()), Text(PacketSize.ToString()));
            var ack = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            ack.Write((byte)1);
            ack.Write(new byte[] { 0x74, 0, 0, 4 });
            ack.Write(Text("SQL Server stand-in"));
            ack.Write(new byte[] { 12, 0, 7, 0xD0 });
            byte[] a = ((MemoryStream)ack.BaseStream).ToArray();
            o.Write((byte)0xAD); o.Write((ushort)a.Length); o.Write(a);
            Done(o, 0xFD, 0, 0, 0);
        }

        private static void EnvChange(BinaryWriter o, byte type, byte[] newValue, byte[] oldValue)
        {
            o.Write((byte)0xE3);
            o.Write((ushort)(1 + newValue.Length + oldValue.Length));
            o.Write(type); o.Write(newValue); o.Write(oldValue);
        }

        /// <summary>B_VARCHAR: a length in characters, then UTF-16.</summary>
        private static byte[] Text(string s)
        {
            return new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();
        }

        private static byte[] Bytes(byte[] b)
        {
            return new[] { (byte)b.Length }.Concat(b).ToArray();
        }

        private static void Done(BinaryWriter o, byte token, ushort status, ushort command, long count)
        {
            o.Write(token); o.Write(status); o.Write(command); o.Write(count);
        }

        private static int SkipHeaders(byte[] m)
        {
            return BitConverter.ToInt32(m, 0);
        }

        private static void Batch(byte[] m, BinaryWriter o)
        {
            int start = SkipHeaders(m);
            Run(Encoding.Unicode.GetString(m, start, m.Length - start), Parameters(), o, 0xFD);
        }

        private static void Rpc(byte[] m, BinaryWriter o)
        {
            var r = new BinaryReader(new MemoryStream(m), Encoding.Unicode);
            r.BaseStream.Position = SkipHeaders(m);
            int nameLength = r.ReadUInt16();
            string name = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "?") : new string(r.ReadChars(nameLength));
            r.ReadUInt16();
            var values = new List<object>();
            var parameters = Parameters();
            while (r.BaseStream.Position < m.Length)
            {
                string pname = new string(r.ReadChars(r.ReadByte()));
                // The parameter status flags are skipped, so output parameters are never sent
                // back. SQL Server returns their values after the call.
                r.ReadByte();
                object value = Value(r);
                values.Add(value);
                if (pname.Length > 0) parameters[pname] = value;
            }
            name = name.Split('.').Last().Trim('[', ']');
            string sql = name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) ? (string)values[0] : _sql.Procedure(name);
            if (sql == null)
            {
                Error(o, "Could not find stored procedure '" + name + "'.");
                Done(o, 0xFE, 0x02, 0, 0);
                return;
            }
            if (Run(sql, parameters, o, 0xFF))
            {
                // The return status here is always 0, whatever the procedure's body does. SQL
                // Server reports the value given by RETURN.
                o.Write((byte)0x79); o.Write(0);
                Done(o, 0xFE, 0, 0, 0);
            }
        }

        /// <summary>Reads a parameter's TYPE_INFO and value.</summary>
        private static object Value(BinaryReader r)
        {
            // Only the types handled below are understood, and any other parameter type throws
            // NotSupportedException, although SQL Server accepts those types.
            byte type = r.ReadByte();
            if (type == 0xE7 || type == 0xEF)
            {
                r.ReadUInt16(); r.ReadBytes(5);
                int n = r.ReadUInt16();
                return n == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(n));
            }
            byte precisionScale = 0;
            if (type != 0x28) r.ReadByte();
            if (type == 0x6A || type == 0x6C) { r.ReadByte(); precisionScale = r.ReadByte(); }
            int length = r.ReadByte();
            if (length == 0) return null;
            byte[] b = r.ReadBytes(length);
            switch (type)
            {
                case 0x26: return length == 8 ? BitConverter.ToInt64(b, 0) : length == 4 ? BitConverter.ToInt32(b, 0) : length == 2 ? BitConverter.ToInt16(b, 0) : (long)b[0];
                case 0x68: return b[0] != 0;
                case 0x6D: return length == 8 ? BitConverter.ToDouble(b, 0) : BitConverter.ToSingle(b, 0);
                case 0x24: return new Guid(b);
                case 0x6F: return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
                case 0x28: return new DateTime(1, 1, 1).AddDays(b[0] | b[1] << 8 | b[2] << 16).ToString("yyyy-MM-dd");
                case 0x6A:
                case 0x6C:
                    Array.Resize(ref b, 17);
                    return new decimal(BitConverter.ToInt32(b, 1), BitConverter.ToInt32(b, 5), BitConverter.ToInt32(b, 9), b[0] == 0, precisionScale);
            }
            throw new NotSupportedException("Parameter type 0x" + type.ToString("X2"));
        }

        /// <summary>Runs the SQL and writes its results; false when it failed and an error was written.</summary>
        private static bool Run(string sql, Dictionary<string, object> parameters, BinaryWriter o, byte doneToken)
        {
            var results = new List<Result>();
            try
            {
                _sql.Execute(sql, parameters, results);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message + " in: " + sql);
                foreach (Result r in results) Write(o, r, doneToken, true);
                Error(o, ex.Message);
                Done(o, doneToken == 0xFF ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
                return false;
            }
            for (int i = 0; i < results.Count; i++) Write(o, results[i], doneToken, doneToken == 0xFF || i < results.Count - 1);
            if (results.Count == 0 && doneToken == 0xFD) Done(o, 0xFD, 0, 0, 0);
            return true;
        }

        private static void Error(BinaryWriter o, string message)
        {
            var e = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            e.Write(50000); e.Write((byte)1); e.Write((byte)16);
            e.Write((ushort)message.Length); e.Write(Encoding.Unicode.GetBytes(message));
            e.Write(Text("stand-in")); e.Write(Text("")); e.Write(1);
            byte[] b = ((MemoryStream)e.BaseStream).ToArray();
            o.Write((byte)0xAA); o.Write((ushort)b.Length); o.Write(b);
        }

        private static void Write(BinaryWriter o, Result r, byte doneToken, bool more)
        {
            ushort status = (ushort)(more ? 1 : 0);
            if (r.Rows == null)
            {
                Done(o, doneToken, (ushort)(status | (r.Count >= 0 ? 0x10 : 0)), 0xC3, Math.Max(r.Count, 0));
                return;
            }
            var columns = new List<Column>();
            for (int i = 0; i < r.Names.Count; i++)
                columns.Add(Column.For(r.DeclaredTypes[i], r.Rows.Select(row => row[i]).FirstOrDefault(v => v != null && !(v is DBNull))));
            o.Write((byte)0x81); o.Write((ushort)columns.Count);
            for (int i = 0; i < columns.Count; i++)
            {
                o.Write(0); o.Write((ushort)1);
                columns[i].WriteType(o);
                o.Write(Text(r.Names[i]));
            }
            foreach (object[] row in r.Rows)
            {
                o.Write((byte)0xD1);
                for (int i = 0; i < columns.Count; i++) columns[i].WriteValue(o, row[i] is DBNull ? null : row[i]);
            }
            Done(o, doneToken, (ushort)(status | 0x10), 0xC1, r.Rows.Count);
        }

        /// <summary>A result column's TDS type, from its declared type or else from its values.</summary>
        private class Column
        {
            private char _kind; // g guid, i int, l bigint, b bit, d decimal, f float, t datetime, a date, s nvarchar
            private byte _scale;

            public static Column For(string declared, object sample)
            {
                string d = declared.ToLowerInvariant();
                var c = new Column { _kind = 's' };
                if (d.StartsWith("uniqueidentifier")) c._kind = 'g';
                else if (d.StartsWith("bigint")) c._kind = 'l';
                else if (d.StartsWith("int") || d.StartsWith("smallint") || d.StartsWith("tinyint")) c._kind = 'i';
                else if (d.StartsWith("bit")) c._kind = 'b';
                else if (d.StartsWith("decimal") || d.StartsWith("numeric") || d.StartsWith("money"))
                {
                    c._kind = 'd';
                    Match m = Regex.Match(d, @",\s*(\d+)");
                    c._scale = m.Success ? byte.Parse(m.Groups[1].Value) : (byte)(d.StartsWith("money") ? 4 : 0);
                }
                else if (d.StartsWith("float") || d.StartsWith("real")) c._kind = 'f';
                else if (d.StartsWith("datetime") || d.StartsWith("smalldatetime")) c._kind = 't';
                else if (d.StartsWith("date")) c._kind = 'a';
                else if (d.Contains("char") || d.Contains("text")) c._kind = 's';
                else if (sample is long) c._kind = 'l';
                else if (sample is double) c._kind = 'f';
                return c;
            }

            public void WriteType(BinaryWriter o)
            {
                switch (_kind)
                {
                    case 'g': o.Write((byte)0x24); o.Write((byte)16); break;
                    case 'i': o.Write((byte)0x26); o.Write((byte)4); break;
                    case 'l': o.Write((byte)0x26); o.Write((byte)8); break;
                    case 'b': o.Write((byte)0x68); o.Write((byte)1); break;
                    // Decimals always carry precision 38 with the declared scale, rather than the
                    // column's own precision.
                    case 'd': o.Write((byte)0x6A); o.Write((byte)17); o.Write((byte)38); o.Write(_scale); break;
                    case 'f': o.Write((byte)0x6D); o.Write((byte)8); break;
                    case 't': o.Write((byte)0x6F); o.Write((byte)8); break;
                    case 'a': o.Write((byte)0x28); break;
                    // Text columns always go out as nvarchar of 8000 bytes, whatever their
                    // declared length.
                    default: o.Write((byte)0xE7); o.Write((ushort)8000); o.Write(Collation); break;
                }
            }

            public void WriteValue(BinaryWriter o, object v)
            {
                if (v == null)
                {
                    if (_kind == 's') o.Write((ushort)0xFFFF);
                    else o.Write((byte)0);
                    return;
                }
                switch (_kind)
                {
                    case 'g': o.Write((byte)16); o.Write(v is Guid ? ((Guid)v).ToByteArray() : new Guid(v.ToString()).ToByteArray()); break;
                    case 'i': o.Write((byte)4); o.Write(Convert.ToInt32(v)); break;
                    case 'l': o.Write((byte)8); o.Write(Convert.ToInt64(v)); break;
                    case 'b': o.Write((byte)1); o.Write((byte)(Convert.ToBoolean(v) ? 1 : 0)); break;
                    case 'f': o.Write((byte)8); o.Write(Convert.ToDouble(v)); break;
                    case 'd':
                        decimal d = decimal.Round(Convert.ToDecimal(v), _scale);
                        int[] bits = decimal.GetBits(decimal.Truncate(Math.Abs(d) * (decimal)Math.Pow(10, _scale)));
                        o.Write((byte)17); o.Write((byte)(d < 0 ? 0 : 1));
                        o.Write(bits[0]); o.Write(bits[1]); o.Write(bits[2]); o.Write(0);
                        break;
                    case 't':
                        DateTime t = Convert.ToDateTime(v);
                        o.Write((byte)8); o.Write((int)(t.Date - new DateTime(1900, 1, 1)).TotalDays);
                        o.Write((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3));
                        break;
                    case 'a':
                        int days = (int)(Convert.ToDateTime(v).Date - DateTime.MinValue).TotalDays;
                        o.Write((byte)3); o.Write((byte)days); o.Write((byte)(days >> 8)); o.Write((byte)(days >> 16));
                        break;
                    default:
                        byte[] s = Encoding.Unicode.GetBytes(v is Guid ? v.ToString().ToUpperInvariant() : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                        o.Write((ushort)s.Length); o.Write(s);
                        break;
                }
            }
        }
    }
}

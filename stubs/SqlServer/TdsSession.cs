// Stand-in for SQL Server (a TDS server over SQLite), used because SQL Server can't be had here.
// This file speaks TDS 7.2-7.4 (MS-TDS) with one client connection: PRELOGIN, LOGIN7, SQL batches,
// RPC sp_executesql, attention; results go back as COLMETADATA/ROW/DONE tokens, errors as ERROR tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>Builds the token stream of one answer.</summary>
    sealed class TdsWriter
    {
        readonly MemoryStream ms = new MemoryStream();
        public byte[] ToArray() => ms.ToArray();

        public void B(int b) => ms.WriteByte((byte)b);
        public void U16(int v) { B(v); B(v >> 8); }
        public void I32(int v) { U16(v); U16(v >> 16); }
        public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
        public void Bytes(byte[] b) => ms.Write(b, 0, b.Length);
        public void Ucs2(string s) => Bytes(Encoding.Unicode.GetBytes(s));
        public void BVarchar(string s) { B(s.Length); Ucs2(s); }
        public void UsVarchar(string s) { U16(s.Length); Ucs2(s); }

        public void Done(int token, int status, int curCmd, long count) { B(token); U16(status); U16(curCmd); I64(count); }

        public void EnvChange(int type, string newValue, string oldValue)
        {
            B(0xE3); U16(3 + 2 * (newValue.Length + oldValue.Length)); B(type); BVarchar(newValue); BVarchar(oldValue);
        }

        public void EnvChangeBytes(int type, byte[] newValue)
        {
            B(0xE3); U16(3 + newValue.Length); B(type); B(newValue.Length); Bytes(newValue); B(0);
        }

        /// <summary>ERROR (0xAA) or INFO (0xAB).</summary>
        public void Message(int token, int number, int cls, string text)
        {
            const string server = "SQLSTANDIN";
            if (text.Length > 4000) text = text.Substring(0, 4000);
            B(token); U16(4 + 1 + 1 + 2 + 2 * text.Length + 1 + 2 * server.Length + 1 + 4);
            I32(number); B(1); B(cls); UsVarchar(text); BVarchar(server); BVarchar(""); I32(1);
        }
    }

    sealed class TdsSession : ISessionState
    {
        // token types
        const int COLMETADATA = 0x81, ROW = 0xD1, DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF, RETURNSTATUS = 0x79;
        const int ERROR = 0xAA, INFO = 0xAB, LOGINACK = 0xAD;
        // DONE status bits
        const int DONE_MORE = 0x1, DONE_ERROR = 0x2, DONE_COUNT = 0x10, DONE_ATTN = 0x20;
        // data types
        const int INTN = 0x26, BITN = 0x68, FLTN = 0x6D, DECIMALN = 0x6A, DATEN = 0x28, TIMEN = 0x29, DATETIME2N = 0x2A, DATETIMN = 0x6F;
        const int NVARCHAR = 0xE7, BIGVARBIN = 0xA5;

        /// <summary>Turkish_CI_AS: LCID 0x041F, ignore case/kana/width; code page 1254 for VARCHAR parameters.</summary>
        static readonly byte[] Collation = { 0x1F, 0x04, 0xD0, 0x00, 0x00 };
        static readonly Encoding AnsiEncoding;

        static TdsSession()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            AnsiEncoding = Encoding.GetEncoding(1254);
        }

        readonly TcpClient client;
        readonly NetworkStream net;
        readonly int spid;
        int packetSize = 4096;

        public long? LastIdentity { get; private set; }
        public long LastRowCount { get; private set; }

        public TdsSession(TcpClient client, int spid)
        {
            this.client = client;
            net = client.GetStream();
            this.spid = spid;
        }

        public void Run()
        {
            try
            {
                using (client)
                {
                    while (true)
                    {
                        byte[] msg = ReadMessage(out int type);
                        if (msg == null) return;
                        switch (type)
                        {
                            case 0x12: Prelogin(); break;
                            case 0x10: Login(msg); break;
                            case 0x01: Batch(msg); break;
                            case 0x03: Rpc(msg); break;
                            case 0x06:
                                var w = new TdsWriter();
                                w.Done(DONE, DONE_ATTN, 0, 0);
                                Send(w);
                                break;
                            // Transaction manager requests always get error 50000 here, while SQL
                            // Server uses this message type to begin, commit and roll back
                            // transactions.
                            case 0x0E:
                                var e = new TdsWriter();
                                e.Message(ERROR, 50000, 16, "Transactions are not supported by the SQL Server stand-in.");
                                e.Done(DONE, DONE_ERROR, 0, 0);
                                Send(e);
                                break;
                            default:
                                Console.Error.WriteLine("SqlServer stand-in: unexpected packet type 0x" + type.ToString("X2") + ", closing the connection");
                                return;
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("SqlServer stand-in: session " + spid + ": " + e); }
        }

        // ---------------------------------------------------------------- packets
        byte[] ReadMessage(out int type)
        {
            type = 0;
            var body = new MemoryStream();
            var header = new byte[8];
            while (true)
            {
                if (!ReadFull(header, 8)) return null;
                type = header[0];
                int len = (header[2] << 8) | header[3];
                var data = new byte[Math.Max(0, len - 8)];
                if (!ReadFull(data, data.Length)) return null;
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) return body.ToArray();
            }
        }

        bool ReadFull(byte[] buf, int n)
        {
            int off = 0;
            while (off < n)
            {
                int r = net.Read(buf, off, n - off);
                if (r <= 0) return false;
                off += r;
            }
            return true;
        }

        void Send(TdsWriter w) => Send(0x04, w.ToArray());

        void Send(int type, byte[] payload)
        {
            int max = packetSize - 8;
            var outp = new MemoryStream(payload.Length + 8 * (payload.Length / max + 1));
            int off = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(max, payload.Length - off);
                bool last = off + n >= payload.Length;
                int len = n + 8;
                outp.Write(new byte[] { (byte)type, (byte)(last ? 1 : 0), (byte)(len >> 8), (byte)len, (byte)(spid >> 8), (byte)spid, id++, 0 }, 0, 8);
                outp.Write(payload, off, n);
                off += n;
            } while (off < payload.Length);
            net.Write(outp.GetBuffer(), 0, (int)outp.Length);
        }

        // ---------------------------------------------------------------- login
        void Prelogin()
        {
            // options: VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID (empty), MARS; then the data
            var opts = new (int token, byte[] data)[]
            {
                (0x00, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }),
                (0x01, new byte[] { 0x02 }),
                (0x02, new byte[] { 0x00 }),
                (0x03, new byte[0]),
                (0x04, new byte[] { 0x00 }),
            };
            var w = new TdsWriter();
            int offset = opts.Length * 5 + 1;
            foreach (var o in opts)
            {
                w.B(o.token); w.B(offset >> 8); w.B(offset); w.B(o.data.Length >> 8); w.B(o.data.Length);
                offset += o.data.Length;
            }
            w.B(0xFF);
            foreach (var o in opts) w.Bytes(o.data);
            Send(w);
        }

        static string LoginString(byte[] d, int at)
        {
            int off = d[at] | (d[at + 1] << 8), len = d[at + 2] | (d[at + 3] << 8);
            if (len == 0 || off + 2 * len > d.Length) return "";
            return Encoding.Unicode.GetString(d, off, 2 * len);
        }

        /// <summary>
        /// No user name or password is read or checked, and any database name is taken without
        /// checking that it exists, so every login with TDS 7.2 or later succeeds, unlike SQL
        /// Server, which authenticates the login.
        /// </summary>
        void Login(byte[] d)
        {
            uint version = BitConverter.ToUInt32(d, 4);
            int wanted = BitConverter.ToInt32(d, 8);
            string database = LoginString(d, 68);
            if (database.Length == 0) database = "master";
            var w = new TdsWriter();
            if ((version >> 24) < 0x72)
            {
                w.Message(ERROR, 18456, 14, "The SQL Server stand-in speaks TDS 7.2 or later.");
                w.Done(DONE, DONE_ERROR, 0, 0);
                Send(w);
                return;
            }
            int size = wanted <= 0 ? 4096 : Math.Clamp(wanted, 512, 32767);
            w.EnvChange(1, database, "master");
            w.Message(INFO, 5701, 0, "Changed database context to '" + database + "'.");
            w.EnvChangeBytes(7, Collation);
            w.EnvChange(2, "us_english", "");
            w.Message(INFO, 5703, 0, "Changed language setting to us_english.");
            w.EnvChange(4, size.ToString(), "4096");
            // LOGINACK: interface, TDS version (high byte first), program name, program version 15.0.2000
            const string prog = "Microsoft SQL Server";
            // The program version is fixed at 15.0.2000 and the TDS version is echoed back from
            // the client's LOGIN7, whereas SQL Server reports its own build and the TDS version it
            // chooses.
            w.B(LOGINACK); w.U16(1 + 4 + 1 + 2 * prog.Length + 4); w.B(1);
            w.B((int)(version >> 24)); w.B((int)(version >> 16)); w.B((int)(version >> 8)); w.B((int)version);
            w.BVarchar(prog);
            w.B(15); w.B(0); w.B(0x07); w.B(0xD0);
            w.Done(DONE, 0, 0, 0);
            Send(w);
            packetSize = size;
        }

        // ---------------------------------------------------------------- requests
        static int SkipAllHeaders(byte[] d) => d.Length >= 4 ? BitConverter.ToInt32(d, 0) : 0;

        void Batch(byte[] d)
        {
            int at = SkipAllHeaders(d);
            string sql = Encoding.Unicode.GetString(d, at, d.Length - at);
            var w = new TdsWriter();
            RunSql(w, sql, new Dictionary<string, object>(), false, true);
            Send(w);
        }

        void Rpc(byte[] d)
        {
            var w = new TdsWriter();
            try
            {
                var r = new TdsReader(d, SkipAllHeaders(d));
                while (r.More)
                {
                    string proc;
                    int nameLen = r.U16();
                    if (nameLen == 0xFFFF)
                    {
                        int id = r.U16();
                        proc = id == 10 ? "sp_executesql" : "#" + id;
                    }
                    else proc = r.Ucs2(nameLen);
                    r.U16(); // option flags
                    var args = new List<(string name, object value)>();
                    while (r.More && r.Peek != 0x80 && r.Peek != 0xFF && r.Peek != 0xFE)
                    {
                        string name = r.Ucs2(r.Byte());
                        r.Byte(); // status flags
                        args.Add((name, r.ParamValue(AnsiEncoding)));
                    }
                    bool last = !r.More;
                    if (r.More) r.Byte(); // batch separator
                    if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || proc.Equals("dbo.sp_executesql", StringComparison.OrdinalIgnoreCase))
                    {
                        if (args.Count == 0) { RpcError(w, 201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.", last); continue; }
                        var ps = new Dictionary<string, object>();
                        for (int i = 2; i < args.Count; i++)
                            ps["@" + args[i].name.Trim().TrimStart('@').ToLowerInvariant()] = args[i].value;
                        RunSql(w, Convert.ToString(args[0].value) ?? "", ps, true, last);
                    }
                    else RpcError(w, 2812, "Could not find stored procedure '" + proc + "' (the SQL Server stand-in runs sp_executesql only).", last);
                }
            }
            catch (Exception e) when (e is SqlError || e is ArgumentException || e is IndexOutOfRangeException)
            {
                RpcError(w, (e as SqlError)?.Number ?? 8009, e is SqlError ? e.Message : "The incoming RPC request is incorrect: " + e.Message, true);
            }
            Send(w);
        }

        static void RpcError(TdsWriter w, int number, string text, bool last)
        {
            w.Message(ERROR, number, 16, text);
            w.Done(DONEPROC, DONE_ERROR | (last ? 0 : DONE_MORE), 0, 0);
        }

        void RunSql(TdsWriter w, string sql, Dictionary<string, object> ps, bool rpc, bool last)
        {
            int done = rpc ? DONEINPROC : DONE;
            bool failed = false;
            int written = 0;
            try
            {
                var stmts = TSql.Split(sql);
                lock (Store.Lock)
                {
                    foreach (var s in stmts)
                    {
                        var st = TSql.Translate(s, this);
                        var res = Store.Run(st, ps);
                        if (st.Verb == "INSERT" && res.Count > 0) LastIdentity = Store.LastInsertId();
                        LastRowCount = Math.Max(0, res.Count);
                        foreach (var info in res.Infos) w.Message(INFO, 4035, 0, info);
                        if (res.Cols != null) WriteResult(w, res);
                        bool counted = res.Count >= 0;
                        bool final = !rpc && written == stmts.Count - 1;
                        w.Done(done, (final ? 0 : DONE_MORE) | (counted ? DONE_COUNT : 0), res.CurCmd, counted ? res.Count : 0);
                        written++;
                    }
                }
            }
            catch (Exception e)
            {
                failed = true;
                var err = e as SqlError;
                if (err == null)
                {
                    if (e is ConversionError) err = new SqlError(245, e.Message);
                    else
                    {
                        Console.Error.WriteLine("SqlServer stand-in: " + e);
                        err = new SqlError(50000, e.Message);
                    }
                }
                w.Message(ERROR, err.Number, err.Class, err.Message);
                if (!rpc) w.Done(DONE, DONE_ERROR, 0, 0);
                else w.Done(DONEINPROC, DONE_ERROR | DONE_MORE, 0, 0);
            }
            if (rpc)
            {
                w.B(RETURNSTATUS); w.I32(failed ? -6 : 0);
                w.Done(DONEPROC, (last ? 0 : DONE_MORE) | (failed ? DONE_ERROR : 0), 0, 0);
            }
            else if (!failed && written == 0) w.Done(DONE, 0, 0, 0);
        }

        // ---------------------------------------------------------------- result sets
        static void WriteResult(TdsWriter w, StmtResult res)
        {
            w.B(COLMETADATA);
            w.U16(res.Cols.Count);
            foreach (var c in res.Cols)
            {
                w.I32(0);          // user type
                // Every column is described as nullable with unknown updateability, whatever its
                // real nullability, while SQL Server reports each column's actual flags.
                w.U16(0x0009);     // nullable, updateability unknown
                switch (c.Type.Kind)
                {
                    case K.TinyInt: w.B(INTN); w.B(1); break;
                    case K.SmallInt: w.B(INTN); w.B(2); break;
                    case K.Int: w.B(INTN); w.B(4); break;
                    case K.BigInt: w.B(INTN); w.B(8); break;
                    case K.Bit: w.B(BITN); w.B(1); break;
                    case K.Float: w.B(FLTN); w.B(8); break;
                    case K.Real: w.B(FLTN); w.B(4); break;
                    case K.Decimal: w.B(DECIMALN); w.B(17); w.B(c.Type.P); w.B(c.Type.S); break;
                    case K.Date: w.B(DATEN); break;
                    case K.Time: w.B(TIMEN); w.B(7); break;
                    case K.DateTime: w.B(DATETIMN); w.B(8); break;
                    case K.DateTime2: w.B(DATETIME2N); w.B(7); break;
                    case K.Binary: w.B(BIGVARBIN); w.U16(c.Max ? 0xFFFF : 8000); break;
                    // Every other column kind, text included, is described as NVARCHAR with this
                    // one collation, so a result never reports varchar, char or a column's own
                    // collation as SQL Server would.
                    default: w.B(NVARCHAR); w.U16(c.Max ? 0xFFFF : 8000); w.Bytes(Collation); break;
                }
                w.BVarchar(c.Name);
            }
            foreach (var row in res.Rows)
            {
                w.B(ROW);
                for (int i = 0; i < row.Length; i++) WriteValue(w, res.Cols[i], row[i]);
            }
        }

        static readonly DateTime Day1 = new DateTime(1, 1, 1), Day1900 = new DateTime(1900, 1, 1);

        static void WriteValue(TdsWriter w, Column c, object v)
        {
            var k = c.Type.Kind;
            if (v == null)
            {
                if (k == K.Text || k == K.Binary)
                {
                    if (c.Max) w.I64(-1); else w.U16(0xFFFF);
                }
                else w.B(0);
                return;
            }
            switch (k)
            {
                case K.TinyInt: w.B(1); w.B((byte)v); break;
                case K.SmallInt: w.B(2); w.U16((short)v); break;
                case K.Int: w.B(4); w.I32((int)v); break;
                case K.BigInt: w.B(8); w.I64((long)v); break;
                case K.Bit: w.B(1); w.B((bool)v ? 1 : 0); break;
                case K.Float: w.B(8); w.I64(BitConverter.DoubleToInt64Bits((double)v)); break;
                case K.Real: w.B(4); w.I32(BitConverter.SingleToInt32Bits((float)v)); break;
                case K.Decimal:
                    var mag = Conv.DecimalBytes((decimal)v, c.Type.S, out bool positive);
                    w.B(17); w.B(positive ? 1 : 0); w.Bytes(mag);
                    break;
                case K.Date:
                    w.B(3); WriteDays(w, (DateTime)v);
                    break;
                case K.Time:
                    w.B(5); WriteTime(w, ((TimeSpan)v).Ticks);
                    break;
                case K.DateTime:
                {
                    var d = (DateTime)v;
                    long t300 = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                    int days = (int)(d.Date - Day1900).TotalDays;
                    if (t300 >= 300L * 86400) { t300 = 0; days++; }
                    w.B(8); w.I32(days); w.I32((int)t300);
                    break;
                }
                case K.DateTime2:
                {
                    var d = (DateTime)v;
                    w.B(8); WriteTime(w, d.TimeOfDay.Ticks); WriteDays(w, d);
                    break;
                }
                case K.Binary:
                    WriteBytes(w, (byte[])v, c.Max);
                    break;
                default:
                    WriteBytes(w, Encoding.Unicode.GetBytes((string)v), c.Max);
                    break;
            }
        }

        static void WriteDays(TdsWriter w, DateTime d)
        {
            int days = (int)(d.Date - Day1).TotalDays;
            w.B(days); w.B(days >> 8); w.B(days >> 16);
        }

        static void WriteTime(TdsWriter w, long ticks)
        {
            for (int i = 0; i < 5; i++) w.B((int)(ticks >> (8 * i)));
        }

        static void WriteBytes(TdsWriter w, byte[] b, bool max)
        {
            if (!max) { w.U16(b.Length); w.Bytes(b); return; }
            w.I64(b.Length);                     // PLP: total length, one chunk, terminator
            if (b.Length > 0) { w.I32(b.Length); w.Bytes(b); }
            w.I32(0);
        }
    }
}

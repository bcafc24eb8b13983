// Stand-in for SQL Server (a TDS server over SQLite), used because SQL Server can't be had here.
// This file reads RPC parameter values (TYPE_INFO + value, MS-TDS 2.2.5) into what SQLite binds:
// long, double, string (dates as yyyy-MM-dd, times as HH:mm:ss), byte[] or null.
using System;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    sealed class TdsReader
    {
        readonly byte[] d;
        int p;

        public TdsReader(byte[] data, int start) { d = data; p = start; }

        public bool More => p < d.Length;
        public int Peek => d[p];
        public int Byte() => d[p++];
        public int U16() { int v = d[p] | (d[p + 1] << 8); p += 2; return v; }
        public int I32() { int v = BitConverter.ToInt32(d, p); p += 4; return v; }
        public long I64() { long v = BitConverter.ToInt64(d, p); p += 8; return v; }
        public string Ucs2(int chars) { string s = Encoding.Unicode.GetString(d, p, 2 * chars); p += 2 * chars; return s; }
        byte[] Take(int n) { var b = new byte[n]; Array.Copy(d, p, b, 0, n); p += n; return b; }

        ulong UInt(int n)
        {
            ulong v = 0;
            for (int i = 0; i < n; i++) v |= (ulong)d[p + i] << (8 * i);
            p += n;
            return v;
        }

        static readonly DateTime Day1 = new DateTime(1, 1, 1), Day1900 = new DateTime(1900, 1, 1);

        static DateTime DateTime8(int days, uint t300) => Day1900.AddDays(days).AddTicks((long)Math.Round(t300 * (double)TimeSpan.TicksPerSecond / 300));

        long TimeTicks(int scale, int len) => (long)UInt(len) * (long)Math.Pow(10, 7 - scale);

        byte[] Plp()
        {
            long total = I64();
            if (total == -1) return null;
            var ms = new MemoryStream();
            while (true)
            {
                int n = I32();
                if (n == 0) break;
                ms.Write(d, p, n);
                p += n;
            }
            return ms.ToArray();
        }

        static object Number(BigInteger unscaled, int scale)
        {
            if (scale == 0 && unscaled >= long.MinValue && unscaled <= long.MaxValue) return (long)unscaled;
            // Scaled DECIMAL and NUMERIC values, and whole values outside the long range, become
            // double here, so digits beyond double precision are lost, whereas SQL Server keeps
            // them exact.
            return (double)unscaled / Math.Pow(10, scale);
        }

        public object ParamValue(Encoding ansi)
        {
            int type = Byte();
            int len;
            switch (type)
            {
                case 0x1F: return null;                                   // NULLTYPE
                case 0x30: return (long)Byte();                           // INT1
                case 0x32: return (long)(Byte() != 0 ? 1 : 0);            // BIT
                case 0x34: return (long)(short)U16();                     // INT2
                case 0x38: return (long)I32();                            // INT4
                case 0x7F: return I64();                                  // INT8
                case 0x3B: return (double)BitConverter.Int32BitsToSingle(I32()); // FLT4
                case 0x3E: return BitConverter.Int64BitsToDouble(I64());  // FLT8
                case 0x7A: return I32() / 10000.0;                        // MONEY4
                case 0x3C: { long hi = I32(); long lo = (uint)I32(); return ((hi << 32) | lo) / 10000.0; } // MONEY
                case 0x3D: { int days = I32(); return Conv.FmtParamDateTime(DateTime8(days, (uint)I32())); } // DATETIME
                case 0x3A: { int days = U16(); int mins = U16(); return Conv.FmtParamDateTime(Day1900.AddDays(days).AddMinutes(mins)); }

                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: // INTN BITN FLTN MONEYN DATETIMN GUID
                    Byte();
                    len = Byte();
                    if (len == 0) return null;
                    switch (type)
                    {
                        case 0x26:
                            return len == 1 ? Byte() : len == 2 ? (short)U16() : len == 4 ? I32() : I64();
                        case 0x68: return (long)(Byte() != 0 ? 1 : 0);
                        case 0x6D: return len == 4 ? BitConverter.Int32BitsToSingle(I32()) : BitConverter.Int64BitsToDouble(I64());
                        case 0x6E:
                            if (len == 4) return I32() / 10000.0;
                            { long hi = I32(); long lo = (uint)I32(); return ((hi << 32) | lo) / 10000.0; }
                        case 0x6F:
                            if (len == 4) { int days = U16(); int mins = U16(); return Conv.FmtParamDateTime(Day1900.AddDays(days).AddMinutes(mins)); }
                            { int days = I32(); return Conv.FmtParamDateTime(DateTime8(days, (uint)I32())); }
                        default: return new Guid(Take(16)).ToString().ToUpperInvariant();
                    }

                case 0x6A: case 0x6C: // DECIMALN NUMERICN
                {
                    Byte();
                    Byte(); // precision
                    int scale = Byte();
                    len = Byte();
                    if (len == 0) return null;
                    bool positive = Byte() == 1;
                    var mag = new BigInteger(Take(len - 1), isUnsigned: true);
                    return Number(positive ? mag : -mag, scale);
                }

                case 0x28: // DATEN
                    len = Byte();
                    if (len == 0) return null;
                    return Conv.FmtDate(Day1.AddDays(UInt(3)));
                case 0x29: // TIMEN
                {
                    int scale = Byte();
                    len = Byte();
                    if (len == 0) return null;
                    return Conv.FmtTime(new TimeSpan(TimeTicks(scale, len)));
                }
                case 0x2A: // DATETIME2N
                {
                    int scale = Byte();
                    len = Byte();
                    if (len == 0) return null;
                    long ticks = TimeTicks(scale, len - 3);
                    return Conv.FmtParamDateTime(Day1.AddDays(UInt(3)).AddTicks(ticks));
                }
                case 0x2B: // DATETIMEOFFSETN: UTC time and date, then the offset in minutes; kept as local wall time
                {
                    int scale = Byte();
                    len = Byte();
                    if (len == 0) return null;
                    long ticks = TimeTicks(scale, len - 5);
                    var utc = Day1.AddDays(UInt(3)).AddTicks(ticks);
                    int offset = (short)U16();
                    // Adding the offset turns the UTC value into the sender's local time and drops
                    // the offset itself, so equal instants sent with different offsets no longer
                    // compare equal, unlike SQL Server's datetimeoffset, which compares by the UTC
                    // instant.
                    return Conv.FmtParamDateTime(utc.AddMinutes(offset));
                }

                case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD: // (N)VARCHAR, (N)CHAR, VARBINARY, BINARY
                {
                    int max = U16();
                    bool unicode = type == 0xE7 || type == 0xEF, binary = type == 0xA5 || type == 0xAD;
                    if (!binary) Take(5); // collation: the client encodes VARCHAR in the server's code page
                    byte[] raw;
                    if (max == 0xFFFF) raw = Plp();
                    else
                    {
                        len = U16();
                        raw = len == 0xFFFF ? null : Take(len);
                    }
                    if (raw == null) return null;
                    if (binary) return raw;
                    return unicode ? Encoding.Unicode.GetString(raw) : ansi.GetString(raw);
                }

                case 0x23: case 0x63: case 0x22: // TEXT NTEXT IMAGE
                {
                    I32();
                    if (type != 0x22) Take(5);
                    len = I32();
                    if (len == -1) return null;
                    var raw = Take(len);
                    return type == 0x22 ? raw : type == 0x63 ? Encoding.Unicode.GetString(raw) : (object)ansi.GetString(raw);
                }

                // Parameter types with no case here, such as xml or sql_variant, which SQL Server
                // accepts in RPC calls, end in error 8016 in this stub.
                default:
                    throw new SqlError(8016, "The SQL Server stand-in does not take parameters of TDS type 0x" + type.ToString("X2") + ".");
            }
        }
    }
}

// Stand-in for SQL Server (a TDS server over SQLite), used because SQL Server can't be had here.
// This file knows the SQL Server column types: how values are kept in SQLite and how they go to the client.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Numerics;

namespace SqlServerStandIn
{
    enum K { TinyInt, SmallInt, Int, BigInt, Bit, Float, Real, Decimal, Date, Time, DateTime, DateTime2, Text, Binary, Unknown }

    sealed class SqlType
    {
        public K Kind;
        public int P = 18, S;          // DECIMAL precision and scale
        public string Name = "";       // upper-case base name as declared

        static readonly ConcurrentDictionary<string, SqlType> cache = new ConcurrentDictionary<string, SqlType>();

        public bool NeedsConversion => Kind != K.Text && Kind != K.Binary && Kind != K.Unknown;
        public bool IsInteger => Kind == K.TinyInt || Kind == K.SmallInt || Kind == K.Int || Kind == K.BigInt;

        public static SqlType Of(K k, int p = 18, int s = 0) => new SqlType { Kind = k, P = p, S = s, Name = k.ToString().ToUpperInvariant() };

        /// <summary>"DECIMAL(18,2)", "nvarchar(50)", "int"... (null or empty: Unknown)</summary>
        public static SqlType Parse(string decl) => cache.GetOrAdd(decl ?? "", ParseNew);

        static SqlType ParseNew(string decl)
        {
            string d = decl.Trim();
            string args = "";
            int open = d.IndexOf('(');
            if (open >= 0)
            {
                int close = d.IndexOf(')', open);
                args = d.Substring(open + 1, (close < 0 ? d.Length : close) - open - 1);
                d = d.Substring(0, open).Trim();
            }
            var t = new SqlType { Name = d.ToUpperInvariant() };
            switch (t.Name)
            {
                case "TINYINT": t.Kind = K.TinyInt; break;
                case "SMALLINT": t.Kind = K.SmallInt; break;
                case "INT": case "INTEGER": t.Kind = K.Int; break;
                case "BIGINT": t.Kind = K.BigInt; break;
                case "BIT": t.Kind = K.Bit; break;
                // The stub also takes DOUBLE here, and BLOB below, as types, though SQL Server has
                // no type by either name.
                case "FLOAT": case "DOUBLE": t.Kind = K.Float; break;
                case "REAL": t.Kind = K.Real; break;
                case "DECIMAL": case "NUMERIC": case "DEC":
                    t.Kind = K.Decimal;
                    var pa = args.Split(',');
                    // The stub clamps precision to 1 to 38 and scale to at most precision, where
                    // SQL Server rejects such a declaration with an error.
                    if (pa.Length > 0 && int.TryParse(pa[0].Trim(), out int p)) t.P = Math.Clamp(p, 1, 38);
                    if (pa.Length > 1 && int.TryParse(pa[1].Trim(), out int s)) t.S = Math.Clamp(s, 0, t.P);
                    break;
                case "MONEY": t.Kind = K.Decimal; t.P = 19; t.S = 4; break;
                case "SMALLMONEY": t.Kind = K.Decimal; t.P = 10; t.S = 4; break;
                case "DATE": t.Kind = K.Date; break;
                case "TIME": t.Kind = K.Time; break;
                case "DATETIME": case "SMALLDATETIME": t.Kind = K.DateTime; break;
                // DATETIMEOFFSET shares the DateTime2 kind, so the stub keeps no offset, unlike
                // SQL Server, which stores the offset with the value.
                case "DATETIME2": case "DATETIMEOFFSET": t.Kind = K.DateTime2; break;
                case "CHAR": case "VARCHAR": case "NCHAR": case "NVARCHAR": case "TEXT": case "NTEXT":
                // UNIQUEIDENTIFIER is plain text in this stub, so any string is stored, where SQL
                // Server refuses text that is not a GUID.
                case "SYSNAME": case "UNIQUEIDENTIFIER": case "XML": case "CHARACTER":
                    t.Kind = K.Text; break;
                case "BINARY": case "VARBINARY": case "IMAGE": case "TIMESTAMP": case "ROWVERSION": case "BLOB":
                    t.Kind = K.Binary; break;
                // A type name the stub does not know becomes Unknown and its values pass through
                // unchanged, where SQL Server refuses an unknown data type.
                default: t.Kind = K.Unknown; break;
            }
            return t;
        }
    }

    sealed class ConversionError : Exception
    {
        public ConversionError(string msg) : base(msg) { }
    }

    static class Conv
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static readonly string[] DateFormats =
        {
            "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss.FFFFFFF",
            "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ssK", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK",
            "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy/MM/dd", "yyyy/MM/dd HH:mm:ss", "yyyy.MM.dd",
            "d.M.yyyy", "d.M.yyyy H:mm:ss", "d.M.yyyy H:mm", "d.M.yyyy HH:mm:ss.FFFFFFF",
            "d-M-yyyy", "d-M-yyyy H:mm:ss",
            "M/d/yyyy", "M/d/yyyy H:mm:ss", "M/d/yyyy H:mm", "M/d/yyyy h:mm:ss tt", "M/d/yyyy h:mm tt",
        };

        static readonly string[] TimeFormats =
        {
            @"h\:m\:s", @"h\:m", @"h\:m\:s\.FFFFFFF",
        };

        public static bool TryDate(string s, out DateTime d)
        {
            s = s.Trim();
            if (s.Length == 10 && s[4] == '-' && s[7] == '-' &&
                DateTime.TryParseExact(s, "yyyy-MM-dd", Inv, DateTimeStyles.None, out d)) return true;
            return DateTime.TryParseExact(s, DateFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out d);
        }

        public static bool TryTime(string s, out TimeSpan t)
        {
            s = s.Trim();
            if (TimeSpan.TryParseExact(s, TimeFormats, Inv, out t) && t.Ticks >= 0 && t.Ticks < TimeSpan.TicksPerDay) return true;
            if (TryDate(s, out var d)) { t = d.TimeOfDay; return true; }
            if (DateTime.TryParseExact(s, new[] { "h:mm:ss tt", "h:mm tt" }, Inv, DateTimeStyles.AllowWhiteSpaces, out d)) { t = d.TimeOfDay; return true; }
            return false;
        }

        public static string FmtDate(DateTime d) => d.ToString("yyyy-MM-dd", Inv);
        public static string FmtTime(TimeSpan t) => t.ToString(t.Ticks % TimeSpan.TicksPerSecond == 0 ? @"hh\:mm\:ss" : @"hh\:mm\:ss\.FFFFFFF", Inv);
        public static string FmtDateTime(DateTime d) => d.ToString(d.Ticks % TimeSpan.TicksPerSecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.FFFFFFF", Inv);
        /// <summary>How a DATETIME parameter is bound: the date alone at midnight, else date and time.</summary>
        public static string FmtParamDateTime(DateTime d) => d.TimeOfDay == TimeSpan.Zero ? FmtDate(d) : FmtDateTime(d);

        // collation keys: both sides of a comparison are brought to one shape
        public static string DateKey(string s) => TryDate(s, out var d) ? FmtDate(d) : s;
        public static string TimeKey(string s) => TryTime(s, out var t) ? t.ToString(@"hh\:mm\:ss\.fffffff", Inv) : s;
        public static string DateTimeKey(string s) => TryDate(s, out var d) ? d.ToString("yyyy-MM-dd HH:mm:ss.fffffff", Inv) : s;

        public static string Text(object v)
        {
            switch (v)
            {
                case string s: return s;
                case long l: return l.ToString(Inv);
                case double d: return d.ToString("R", Inv);
                case byte[] b: return "0x" + Convert.ToHexString(b);
                default: return Convert.ToString(v, Inv);
            }
        }

        static string Quote(object v) => Text(v).Length > 60 ? Text(v).Substring(0, 60) + "..." : Text(v);

        static long ToLong(SqlType t, object v)
        {
            long l;
            switch (v)
            {
                case long x: l = x; break;
                case double d:
                    if (double.IsNaN(d) || d > long.MaxValue || d < long.MinValue) throw new ConversionError("Arithmetic overflow error converting float to data type " + t.Name.ToLowerInvariant() + ".");
                    l = (long)Math.Truncate(d); break;
                case string s:
                    s = s.Trim();
                    if (s.Length == 0) { l = 0; break; }
                    if (!long.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out l))
                        throw new ConversionError("Conversion failed when converting the varchar value '" + Quote(v) + "' to data type " + t.Name.ToLowerInvariant() + ".");
                    break;
                default: throw new ConversionError("Implicit conversion from data type varbinary to " + t.Name.ToLowerInvariant() + " is not allowed.");
            }
            long min = t.Kind == K.TinyInt ? 0 : t.Kind == K.SmallInt ? short.MinValue : t.Kind == K.Int ? int.MinValue : long.MinValue;
            long max = t.Kind == K.TinyInt ? 255 : t.Kind == K.SmallInt ? short.MaxValue : t.Kind == K.Int ? int.MaxValue : long.MaxValue;
            if (l < min || l > max) throw new ConversionError("Arithmetic overflow error converting expression to data type " + t.Name.ToLowerInvariant() + ".");
            return l;
        }

        static double ToDouble(object v)
        {
            switch (v)
            {
                case long l: return l;
                case double d: return d;
                case string s:
                    s = s.Trim();
                    if (s.Length == 0) return 0;
                    if (double.TryParse(s, NumberStyles.Float, Inv, out double r)) return r;
                    throw new ConversionError("Error converting data type varchar to float.");
                default: throw new ConversionError("Implicit conversion from data type varbinary to float is not allowed.");
            }
        }

        static decimal ToDecimal(SqlType t, object v)
        {
            decimal m;
            try
            {
                switch (v)
                {
                    case long l: m = l; break;
                    case double d: m = (decimal)d; break;
                    case string s:
                        if (!decimal.TryParse(s.Trim(), NumberStyles.Float, Inv, out m)) throw new ConversionError("Error converting data type varchar to numeric.");
                        break;
                    default: throw new ConversionError("Implicit conversion from data type varbinary to numeric is not allowed.");
                }
            }
            catch (OverflowException) { throw new ConversionError("Arithmetic overflow error converting to data type numeric."); }
            // Only the scale is applied and precision is never checked, so a value too wide for
            // DECIMAL(p,s) is kept, where SQL Server raises an arithmetic overflow error.
            return Math.Round(m, Math.Min(t.S, 28), MidpointRounding.AwayFromZero);
        }

        static DateTime ToDateTime(object v)
        {
            // Any non-string throws, though SQL Server converts a number to DATETIME as days after
            // 1900-01-01, and the DATETIME year range starting at 1753 is not checked.
            string s = v as string ?? throw new ConversionError("Explicit conversion to a date/time type from a number is not allowed.");
            if (s.Trim().Length == 0) return new DateTime(1900, 1, 1);
            if (TryDate(s, out var d)) return d;
            throw new ConversionError("Conversion failed when converting date and/or time from character string.");
        }

        static TimeSpan ToTime(object v)
        {
            string s = v as string ?? throw new ConversionError("Explicit conversion to time from a number is not allowed.");
            if (s.Trim().Length == 0) return TimeSpan.Zero;
            if (TryTime(s, out var t)) return t;
            throw new ConversionError("Conversion failed when converting date and/or time from character string.");
        }

        static bool ToBit(object v)
        {
            switch (v)
            {
                case long l: return l != 0;
                case double d: return d != 0;
                case string s:
                    s = s.Trim();
                    if (s.Length == 0 || s.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
                    if (s.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
                    if (double.TryParse(s, NumberStyles.Float, Inv, out double r)) return r != 0;
                    throw new ConversionError("Conversion failed when converting the varchar value '" + Quote(v) + "' to data type bit.");
                default: throw new ConversionError("Implicit conversion from data type varbinary to bit is not allowed.");
            }
        }

        /// <summary>The value as the store keeps it in a column of type t (what SQL Server's conversion on assignment gives).</summary>
        public static object ToStore(SqlType t, object v)
        {
            if (v == null || v is DBNull) return null;
            switch (t.Kind)
            {
                case K.TinyInt: case K.SmallInt: case K.Int: case K.BigInt: return ToLong(t, v);
                case K.Bit: return ToBit(v) ? 1L : 0L;
                // REAL is stored at double precision in this stub, where SQL Server rounds it to
                // single precision on assignment; the stub narrows it only in ToWire.
                case K.Float: case K.Real: return ToDouble(v);
                case K.Decimal:
                    decimal m = ToDecimal(t, v);
                    return t.S == 0 && m >= long.MinValue && m <= long.MaxValue ? (object)(long)m : (double)m;
                case K.Date: return FmtDate(ToDateTime(v));
                case K.Time: return FmtTime(ToTime(v));
                case K.DateTime: case K.DateTime2: return FmtDateTime(ToDateTime(v));
                // No length is kept or checked, so text longer than a declared VARCHAR(n) is
                // stored whole, where SQL Server fails with a truncation error.
                case K.Text: return Text(v);
                default: return v;
            }
        }

        /// <summary>The value as the client gets it for a column of type t; throws when it does not fit.</summary>
        public static object ToWire(SqlType t, object v)
        {
            if (v == null || v is DBNull) return null;
            switch (t.Kind)
            {
                case K.TinyInt: return (byte)ToLong(t, v);
                case K.SmallInt: return (short)ToLong(t, v);
                case K.Int: return (int)ToLong(t, v);
                case K.BigInt: return ToLong(t, v);
                case K.Bit: return ToBit(v);
                case K.Float: return ToDouble(v);
                case K.Real: return (float)ToDouble(v);
                case K.Decimal: return ToDecimal(t, v);
                case K.Date: return ToDateTime(v).Date;
                case K.Time: return ToTime(v);
                case K.DateTime: case K.DateTime2: return ToDateTime(v);
                case K.Binary:
                    if (v is byte[] b) return b;
                    throw new ConversionError("not binary");
                default: return Text(v);
            }
        }

        /// <summary>The unscaled integer of a decimal at scale s, as 16 little-endian bytes, and its sign.</summary>
        public static byte[] DecimalBytes(decimal m, int s, out bool positive)
        {
            positive = m >= 0;
            int[] bits = decimal.GetBits(m);
            var mag = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
            int e = (bits[3] >> 16) & 0xFF;
            mag = s >= e ? mag * BigInteger.Pow(10, s - e) : mag / BigInteger.Pow(10, e - s);
            var raw = mag.ToByteArray();
            var res = new byte[16];
            Array.Copy(raw, res, Math.Min(16, raw.Length));
            return res;
        }
    }
}

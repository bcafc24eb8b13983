// Stand-in for SQL Server (a TDS server over SQLite), used because SQL Server can't be had here.
// This file keeps the data: one SQLite connection, T-SQL functions and comparisons registered on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>An error the client gets as a SqlException (number and message as SQL Server gives them).</summary>
    sealed class SqlError : Exception
    {
        public readonly int Number;
        public readonly byte Class;
        public SqlError(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
    }

    sealed class Column
    {
        public string Name;
        public SqlType Type;
        public bool Max;   // NVARCHAR(MAX) / VARBINARY(MAX)
    }

    sealed class StmtResult
    {
        public List<Column> Cols;          // null: no result set
        public List<object[]> Rows;        // values already in the column's .NET type
        public long Count = -1;            // rows affected (-1: none)
        public int CurCmd;                 // DONE CurCmd: 0xC1 SELECT, 0xC3 INSERT, 0xC4 DELETE, 0xC5 UPDATE
        public List<string> Infos = new List<string>();
    }

    static class Store
    {
        /// <summary>All statements run one at a time on one connection.</summary>
        public static readonly object Lock = new object();
        static SqliteConnection db;
        static Dictionary<string, SqlType> decimalCols = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static string CollationFor(SqlType t)
        {
            switch (t.Kind)
            {
                case K.Text: return "TDSCI";          // case- and trailing-space-insensitive, like a _CI_AS collation
                case K.Date: return "TDSDATE";
                case K.Time: return "TDSTIME";
                case K.DateTime: case K.DateTime2: return "TDSDATETIME";
                default: return null;
            }
        }

        public static void Open(string path, string schemaPath)
        {
            bool fresh = !File.Exists(path);
            if (fresh && !File.Exists(schemaPath)) throw new FileNotFoundException("schema file not found: " + schemaPath);
            if (fresh) Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadWriteCreate, Pooling = false }.ToString());
            db.Open();
            Register(db);
            Exec("PRAGMA journal_mode=WAL");
            Exec("PRAGMA synchronous=NORMAL");
            if (fresh)
            {
                string current = null;
                try
                {
                    using (var tx = db.BeginTransaction())
                    {
                        foreach (var sql in TSql.TranslateSchema(File.ReadAllText(schemaPath)))
                        {
                            current = sql;
                            using (var c = db.CreateCommand()) { c.Transaction = tx; c.CommandText = sql; c.ExecuteNonQuery(); }
                        }
                        tx.Commit();
                    }
                }
                catch (Exception e)
                {
                    db.Dispose();
                    foreach (var f in new[] { path, path + "-wal", path + "-shm" }) if (File.Exists(f)) File.Delete(f);
                    throw new Exception(e.Message + (current != null ? " in: " + current : ""), e);
                }
            }
            LoadTypes();
        }

        static void Exec(string sql)
        {
            using (var c = db.CreateCommand()) { c.CommandText = sql; c.ExecuteNonQuery(); }
        }

        /// <summary>Declared DECIMAL(p,s) of each column name (SQLite gives result columns the type without "(p,s)").</summary>
        static void LoadTypes()
        {
            var map = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
            var tables = new List<string>();
            using (var c = db.CreateCommand())
            {
                c.CommandText = "SELECT name FROM sqlite_master WHERE type='table'";
                using (var r = c.ExecuteReader()) while (r.Read()) tables.Add(r.GetString(0));
            }
            foreach (var t in tables)
                using (var c = db.CreateCommand())
                {
                    c.CommandText = "SELECT name, type FROM pragma_table_info($t)";
                    c.Parameters.AddWithValue("$t", t);
                    using (var r = c.ExecuteReader())
                        while (r.Read())
                        {
                            var st = SqlType.Parse(r.GetString(1));
                            if (st.Kind == K.Decimal && !map.ContainsKey(r.GetString(0))) map[r.GetString(0)] = st;
                        }
                }
            decimalCols = map;
        }

        // ---------------------------------------------------------------- T-SQL functions and comparisons
        static void Register(SqliteConnection c)
        {
            c.CreateCollation("TDSCI", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
            c.CreateCollation("TDSDATE", (a, b) => string.CompareOrdinal(Conv.DateKey(a), Conv.DateKey(b)));
            c.CreateCollation("TDSTIME", (a, b) => string.CompareOrdinal(Conv.TimeKey(a), Conv.TimeKey(b)));
            c.CreateCollation("TDSDATETIME", (a, b) => string.CompareOrdinal(Conv.DateTimeKey(a), Conv.DateTimeKey(b)));

            c.CreateFunction<string, object, object>("tds_conv", (type, v) => Conv.ToStore(SqlType.Parse(type), v), true);
            c.CreateFunction<object, object>("LEN", v => IsNull(v) ? null : (object)(long)Conv.Text(v).TrimEnd(' ').Length, true);
            // Truncates the local time to whole milliseconds, where SQL Server's datetime rounds
            // to steps of .000, .003 and .007 seconds.
            c.CreateFunction<object>("GETDATE", () => { var n = DateTime.Now; return Conv.FmtDateTime(new DateTime(n.Ticks - n.Ticks % TimeSpan.TicksPerMillisecond)); });
            c.CreateFunction<object, object>("YEAR", v => DatePart("year", v), true);
            c.CreateFunction<object, object>("MONTH", v => DatePart("month", v), true);
            c.CreateFunction<object, object>("DAY", v => DatePart("day", v), true);
            c.CreateFunction<string, object, object>("DATEPART", (p, v) => DatePart(p, v), true);
            c.CreateFunction<string, object, object, object>("DATEADD", DateAdd, true);
            c.CreateFunction<string, object, object, object>("DATEDIFF", DateDiff, true);
            c.CreateFunction<object, object, object>("CHARINDEX", (sub, s) => IsNull(sub) || IsNull(s) ? null :
                (object)(long)(Conv.Text(s).IndexOf(Conv.Text(sub), StringComparison.OrdinalIgnoreCase) + 1), true);
        }

        static bool IsNull(object v) => v == null || v is DBNull;

        static string Part(string p)
        {
            switch ((p ?? "").ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "year";
                case "qq": case "q": case "quarter": return "quarter";
                case "mm": case "m": case "month": return "month";
                case "dy": case "y": case "dayofyear": return "dayofyear";
                case "dd": case "d": case "day": return "day";
                case "wk": case "ww": case "week": return "week";
                case "dw": case "w": case "weekday": return "weekday";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "ss": case "s": case "second": return "second";
                case "ms": case "millisecond": return "millisecond";
                // Only these names are accepted; parts SQL Server also knows, such as microsecond,
                // nanosecond, iso_week and tzoffset, raise error 155 here.
                default: throw new SqlError(155, "'" + p + "' is not a recognized datepart option.");
            }
        }

        static DateTime AsDate(object v)
        {
            string s = Conv.Text(v);
            if (Conv.TryDate(s, out var d)) return d;
            if (Conv.TryTime(s, out var t)) return new DateTime(1900, 1, 1) + t;
            throw new ConversionError("Conversion failed when converting date and/or time from character string.");
        }

        static object DatePart(string p, object v)
        {
            if (IsNull(v)) return null;
            var d = AsDate(v);
            switch (Part(p))
            {
                case "year": return (long)d.Year;
                case "quarter": return (long)((d.Month - 1) / 3 + 1);
                case "month": return (long)d.Month;
                case "dayofyear": return (long)d.DayOfYear;
                case "day": return (long)d.Day;
                // Week and weekday take Sunday as the first day, as SQL Server does under the
                // default DATEFIRST 7; SET is a no-op here, so SET DATEFIRST changes nothing.
                case "week": return (long)((d.DayOfYear + (int)new DateTime(d.Year, 1, 1).DayOfWeek - 1) / 7 + 1);
                case "weekday": return (long)d.DayOfWeek + 1;
                case "hour": return (long)d.Hour;
                case "minute": return (long)d.Minute;
                case "second": return (long)d.Second;
                default: return (long)d.Millisecond;
            }
        }

        static object DateAdd(string p, object n, object v)
        {
            if (IsNull(v) || IsNull(n)) return null;
            var d = AsDate(v);
            // Convert.ToInt64 rounds a fractional count to the nearest whole number (2.7 gives 3),
            // where SQL Server's DATEADD truncates it (2.7 gives 2).
            long k = Convert.ToInt64(n is string ns ? double.Parse(ns, Inv) : Convert.ToDouble(n, Inv));
            // The result shape comes from the length of the value's text: a date-only value gains
            // a time when hours or smaller are added, where SQL Server rejects those parts for
            // date, and a date-only literal stays a date where SQL Server returns datetime.
            bool dateOnly = Conv.Text(v).Trim().Length <= 10;
            switch (Part(p))
            {
                case "year": d = d.AddYears((int)k); break;
                case "quarter": d = d.AddMonths((int)k * 3); break;
                case "month": d = d.AddMonths((int)k); break;
                case "day": case "dayofyear": case "weekday": d = d.AddDays(k); break;
                case "week": d = d.AddDays(7 * k); break;
                case "hour": d = d.AddHours(k); dateOnly = false; break;
                case "minute": d = d.AddMinutes(k); dateOnly = false; break;
                case "second": d = d.AddSeconds(k); dateOnly = false; break;
                default: d = d.AddMilliseconds(k); dateOnly = false; break;
            }
            return dateOnly ? Conv.FmtDate(d) : Conv.FmtDateTime(d);
        }

        static object DateDiff(string p, object a, object b)
        {
            if (IsNull(a) || IsNull(b)) return null;
            DateTime x = AsDate(a), y = AsDate(b);
            switch (Part(p))
            {
                case "year": return (long)(y.Year - x.Year);
                case "quarter": return (long)((y.Year * 4 + (y.Month - 1) / 3) - (x.Year * 4 + (x.Month - 1) / 3));
                case "month": return (long)((y.Year * 12 + y.Month) - (x.Year * 12 + x.Month));
                case "week": return (long)((y.Date.AddDays(-(int)y.DayOfWeek) - x.Date.AddDays(-(int)x.DayOfWeek)).Days / 7);
                case "hour": return (y.Ticks / TimeSpan.TicksPerHour) - (x.Ticks / TimeSpan.TicksPerHour);
                case "minute": return (y.Ticks / TimeSpan.TicksPerMinute) - (x.Ticks / TimeSpan.TicksPerMinute);
                case "second": return (y.Ticks / TimeSpan.TicksPerSecond) - (x.Ticks / TimeSpan.TicksPerSecond);
                // Counts are 64-bit, so a span too large for SQL Server's int result (over about
                // 24.8 days in milliseconds, error 535) gives a number here.
                case "millisecond": return (y.Ticks / TimeSpan.TicksPerMillisecond) - (x.Ticks / TimeSpan.TicksPerMillisecond);
                default: return (long)(y.Date - x.Date).Days;
            }
        }

        // ---------------------------------------------------------------- running statements
        public static long? LastInsertId()
        {
            using (var c = db.CreateCommand())
            {
                c.CommandText = "SELECT last_insert_rowid()";
                // The rowid comes from the one shared connection, so it reflects the last insert
                // of any session and is 0 when there was none, where SQL Server keeps
                // SCOPE_IDENTITY per session and scope and gives NULL.
                return (long)c.ExecuteScalar();
            }
        }

        /// <summary>Runs one translated statement with the request's parameters (names lower-case, with '@').</summary>
        public static StmtResult Run(Stmt st, Dictionary<string, object> ps)
        {
            var res = new StmtResult();
            if (st.NoOp) return res;
            if (st.BackupParam != null)
            {
                if (!ps.TryGetValue(st.BackupParam, out object path) || !(path is string))
                    throw new SqlError(137, "Must declare the scalar variable \"" + st.BackupParam + "\".", 15);
                st.BackupPath = (string)path;
            }
            if (st.BackupPath != null) return Backup(st);
            try
            {
                using (var cmd = db.CreateCommand())
                {
                    cmd.CommandText = st.Sql;
                    foreach (var kv in ps) cmd.Parameters.AddWithValue(kv.Key, kv.Value ?? DBNull.Value);
                    using (var r = cmd.ExecuteReader())
                    {
                        if (r.FieldCount > 0)
                        {
                            ReadResult(r, res);
                            res.CurCmd = 0xC1;
                            res.Count = res.Rows.Count;
                        }
                        else
                        {
                            switch (st.Verb)
                            {
                                case "INSERT": res.CurCmd = 0xC3; res.Count = r.RecordsAffected; break;
                                case "DELETE": res.CurCmd = 0xC4; res.Count = r.RecordsAffected; break;
                                case "UPDATE": res.CurCmd = 0xC5; res.Count = r.RecordsAffected; break;
                            }
                        }
                    }
                }
                if (st.Verb == "CREATE" || st.Verb == "ALTER") LoadTypes();
                return res;
            }
            catch (SqliteException e) { throw MapError(e); }
            catch (InvalidOperationException e) when (e.Message.Contains("Must add values for the following parameters"))
            {
                string name = e.Message.Substring(e.Message.IndexOf(':') + 1).Trim().TrimEnd('.').Split(',')[0].Trim();
                throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".", 15);
            }
        }

        static readonly Regex DateShape = new Regex(@"^\d{4}-\d\d-\d\d$"), DateTimeShape = new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d+)?$"),
            TimeShape = new Regex(@"^\d\d:\d\d:\d\d(\.\d+)?$");
        static readonly Regex Ident = new Regex(@"^[\p{L}_][\p{L}\p{N}_$#@]*$");

        static void ReadResult(SqliteDataReader r, StmtResult res)
        {
            int n = r.FieldCount;
            var names = new string[n];
            var decls = new string[n];
            for (int i = 0; i < n; i++)
            {
                names[i] = r.GetName(i);
                try { decls[i] = r.GetDataTypeName(i); } catch (InvalidOperationException) { decls[i] = null; }
            }
            var rows = new List<object[]>();
            while (r.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                rows.Add(row);
            }

            res.Cols = new List<Column>();
            for (int i = 0; i < n; i++)
            {
                var t = SqlType.Parse(decls[i]);
                // SQLite names a type INTEGER/REAL/TEXT/BLOB when the column is an expression: type it by its values
                bool byValue = t.Kind == K.Unknown || t.Name == "INTEGER" || t.Name == "REAL" || t.Name == "TEXT" || t.Name == "BLOB";
                if (byValue) t = TypeOfValues(rows, i);
                else if (t.Kind == K.Decimal)
                    t = decimalCols.TryGetValue(names[i], out var dt) && dt.Name == t.Name ? dt : DecimalOfValues(rows, i, t);

                bool ok = true;
                var conv = new object[rows.Count];
                for (int j = 0; j < rows.Count && ok; j++)
                {
                    try { conv[j] = Conv.ToWire(t, rows[j][i]); }
                    catch (Exception e) when (e is ConversionError || e is OverflowException || e is FormatException || e is InvalidCastException) { ok = false; }
                }
                if (!ok)
                {
                    // a value the declared type cannot hold (SQLite keeps anything): send the column as text
                    t = SqlType.Of(K.Text);
                    for (int j = 0; j < rows.Count; j++) conv[j] = rows[j][i] == null ? null : Conv.Text(rows[j][i]);
                }
                for (int j = 0; j < rows.Count; j++) rows[j][i] = conv[j];

                var col = new Column { Name = names[i], Type = t };
                // an expression without an alias has no name in SQL Server
                if (!Ident.IsMatch(col.Name ?? "")) col.Name = "";
                // MAX follows this result's values, not the declaration, so one NVARCHAR(MAX)
                // column can arrive as a non-MAX or a MAX type from one query to the next.
                if (t.Kind == K.Text) col.Max = rows.Any(x => x[i] is string s && s.Length > 4000);
                if (t.Kind == K.Binary) col.Max = rows.Any(x => x[i] is byte[] b && b.Length > 8000);
                res.Cols.Add(col);
            }
            res.Rows = rows;
        }

        static SqlType TypeOfValues(List<object[]> rows, int i)
        {
            bool anyLong = false, anyDouble = false, anyText = false, anyBlob = false, big = false;
            bool dates = true, dateTimes = true, times = true;
            foreach (var row in rows)
            {
                switch (row[i])
                {
                    case long l: anyLong = true; if (l < int.MinValue || l > int.MaxValue) big = true; break;
                    case double _: anyDouble = true; break;
                    case string s:
                        anyText = true;
                        dates &= DateShape.IsMatch(s); dateTimes &= DateTimeShape.IsMatch(s); times &= TimeShape.IsMatch(s);
                        break;
                    case byte[] _: anyBlob = true; break;
                }
            }
            // MAX(tarih), DATEADD(...), GETDATE(): values in the store's date/time shapes are dates and times
            if (anyText && !anyLong && !anyDouble && !anyBlob && (dates || dateTimes || times))
                return SqlType.Of(dates ? K.Date : dateTimes ? K.DateTime : K.Time);
            if (anyText || (anyBlob && (anyLong || anyDouble))) return SqlType.Of(K.Text);
            if (anyBlob) return SqlType.Of(K.Binary);
            if (anyDouble) return SqlType.Of(K.Float);
            if (anyLong) return SqlType.Of(big ? K.BigInt : K.Int);
            // With no rows or only NULLs an expression column is typed as text, where SQL Server
            // derives the type from the expression itself.
            return SqlType.Of(K.Text);
        }

        static SqlType DecimalOfValues(List<object[]> rows, int i, SqlType declared)
        {
            int scale = declared.Name == "MONEY" || declared.Name == "SMALLMONEY" ? 4 : 0;
            foreach (var row in rows)
            {
                if (row[i] is double d)
                {
                    string s = d.ToString("R", Inv);
                    int dot = s.IndexOf('.');
                    if (dot >= 0 && s.IndexOf('E') < 0) scale = Math.Max(scale, Math.Min(10, s.Length - dot - 1));
                }
            }
            // Precision is 38 and scale is the most decimal places seen, up to 10 and at least 4
            // for MONEY, where SQL Server derives both from the expression.
            return SqlType.Of(K.Decimal, 38, scale);
        }

        static StmtResult Backup(Stmt st)
        {
            string full;
            try { full = Path.GetFullPath(st.BackupPath); } catch (Exception) { full = null; }
            string dir = full == null ? null : Path.GetDirectoryName(full);
            if (full == null || string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                throw new SqlError(3201, "Cannot open backup device '" + st.BackupPath + "'. Operating system error 3(The system cannot find the path specified.).");
            try
            {
                // An existing file is replaced, where SQL Server's default (NOINIT) appends a new
                // backup set to it; the file written is a SQLite database, not a SQL Server
                // backup.
                if (File.Exists(full)) File.Delete(full);
                using (var c = db.CreateCommand())
                {
                    c.CommandText = "VACUUM INTO $path";
                    c.Parameters.AddWithValue("$path", full);
                    c.ExecuteNonQuery();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is SqliteException)
            {
                throw new SqlError(3201, "Cannot open backup device '" + st.BackupPath + "'. " + e.Message);
            }
            long pages = new FileInfo(full).Length / 8192 + 1;
            var res = new StmtResult();
            res.Infos.Add("Processed " + pages + " pages for database '" + st.BackupDb + "', file '" + st.BackupDb + "' on file 1.");
            res.Infos.Add("BACKUP DATABASE successfully processed " + pages + " pages.");
            return res;
        }

        static SqlError MapError(SqliteException e)
        {
            string m = e.Message;
            int a = m.IndexOf('\''), b = m.LastIndexOf('\'');
            if (m.StartsWith("SQLite Error") && a >= 0 && b > a) m = m.Substring(a + 1, b - a - 1);
            Match x;
            if ((x = Regex.Match(m, @"^no such table: (?:main\.)?(.+)$")).Success) return new SqlError(208, "Invalid object name '" + x.Groups[1].Value + "'.");
            if ((x = Regex.Match(m, @"^no such column: (.+)$")).Success) return new SqlError(207, "Invalid column name '" + x.Groups[1].Value + "'.");
            if ((x = Regex.Match(m, @"^table (\S+) has no column named (.+)$")).Success) return new SqlError(207, "Invalid column name '" + x.Groups[2].Value + "'.");
            // UNIQUE failures are reported as PRIMARY KEY violations (2627) listing columns
            // instead of key values; SQL Server names the constraint kind and uses 2601 for a
            // unique index.
            if ((x = Regex.Match(m, @"^(?:UNIQUE|PRIMARY KEY) constraint failed: (\w+)\.(.+)$")).Success)
                return new SqlError(2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key in object 'dbo." + x.Groups[1].Value + "'. (" + x.Groups[2].Value + ")", 14);
            // The database name in this message is fixed, whatever database the client is using.
            if ((x = Regex.Match(m, @"^NOT NULL constraint failed: (\w+)\.(\w+)$")).Success)
                return new SqlError(515, "Cannot insert the value NULL into column '" + x.Groups[2].Value + "', table 'pos.dbo." + x.Groups[1].Value + "'; column does not allow nulls. INSERT fails.");
            if ((x = Regex.Match(m, "^near \"(.*)\": syntax error$")).Success) return new SqlError(102, "Incorrect syntax near '" + x.Groups[1].Value + "'.", 15);
            if (m.Contains("syntax error") || m.Contains("incomplete input")) return new SqlError(102, "Incorrect syntax: " + m, 15);
            if ((x = Regex.Match(m, @"^table (\S+) already exists$")).Success) return new SqlError(2714, "There is already an object named '" + x.Groups[1].Value + "' in the database.");
            if ((x = Regex.Match(m, @"^no such function: (.+)$")).Success) return new SqlError(195, "'" + x.Groups[1].Value + "' is not a recognized built-in function name.", 15);
            if (m.StartsWith("Error converting")) return new SqlError(8114, m);
            if (m.StartsWith("Arithmetic overflow")) return new SqlError(8115, m);
            if (m.StartsWith("Conversion failed") || m.Contains("conversion")) return new SqlError(245, m);
            if (m.Contains("datepart")) return new SqlError(155, m, 15);
            return new SqlError(50000, m);
        }
    }
}

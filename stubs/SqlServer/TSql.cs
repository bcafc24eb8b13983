// Stand-in for SQL Server (a TDS server over SQLite), used because SQL Server can't be had here.
// This file turns the T-SQL that the program sends (and the schema file) into SQLite SQL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    enum TokKind { Word, QuotedId, String, Number, Param, Punct }

    sealed class Tok
    {
        public TokKind Kind;
        public string Text;      // Word/Number/Punct as written; QuotedId and String unquoted; Param with its '@'
        public bool Space = true; // whitespace (or a comment) stood before it

        public Tok(TokKind kind, string text, bool space = true) { Kind = kind; Text = text; Space = space; }

        public bool Is(string word) => Kind == TokKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
        public bool IsP(string punct) => Kind == TokKind.Punct && Text == punct;
        public bool IsName => Kind == TokKind.Word || Kind == TokKind.QuotedId;

        public string Sql
        {
            get
            {
                switch (Kind)
                {
                    case TokKind.QuotedId: return "\"" + Text.Replace("\"", "\"\"") + "\"";
                    case TokKind.String: return "'" + Text.Replace("'", "''") + "'";
                    default: return Text;
                }
            }
        }
    }

    /// <summary>One statement, ready for the store.</summary>
    sealed class Stmt
    {
        public string Sql;          // SQLite text (null for NoOp/Backup)
        public string Verb = "";    // SELECT, INSERT, UPDATE, DELETE or other first word
        public bool NoOp;           // SET/USE/PRINT...: nothing to do
        public string BackupDb, BackupPath, BackupParam; // BACKUP DATABASE: the path, or the parameter that holds it
    }

    /// <summary>What the session knows that a statement may refer to (SCOPE_IDENTITY, @@ROWCOUNT).</summary>
    interface ISessionState
    {
        long? LastIdentity { get; }
        long LastRowCount { get; }
    }

    static class TSql
    {
        // ---------------------------------------------------------------- tokenizer
        public static List<Tok> Tokenize(string s)
        {
            var list = new List<Tok>();
            int i = 0, n = s.Length;
            bool space = false;
            while (i < n)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { space = true; i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-')
                {
                    while (i < n && s[i] != '\n') i++;
                    space = true; continue;
                }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? n : e + 2; space = true; continue;
                }
                Tok t;
                if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
                if (c == '\'' || c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : c;
                    var sb = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                        if (s[i] == close)
                        {
                            if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                            i++; break;
                        }
                        sb.Append(s[i++]);
                    }
                    t = new Tok(c == '\'' ? TokKind.String : TokKind.QuotedId, sb.ToString());
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    int st = i;
                    if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                    {
                        i += 2;
                        while (i < n && Uri.IsHexDigit(s[i])) i++;
                    }
                    else
                    {
                        while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                        if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n &&
                            (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2]))))
                        {
                            i += 2;
                            while (i < n && char.IsDigit(s[i])) i++;
                        }
                    }
                    t = new Tok(TokKind.Number, s.Substring(st, i - st));
                }
                else if (c == '@')
                {
                    int st = i++;
                    while (i < n && (s[i] == '@' || IsWordChar(s[i]))) i++;
                    t = new Tok(TokKind.Param, s.Substring(st, i - st));
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    int st = i;
                    while (i < n && IsWordChar(s[i])) i++;
                    t = new Tok(TokKind.Word, s.Substring(st, i - st));
                }
                else
                {
                    string two = i + 1 < n ? s.Substring(i, 2) : "";
                    if (two == "<>" || two == "<=" || two == ">=" || two == "!=" || two == "||" || two == "!<" || two == "!>")
                    { t = new Tok(TokKind.Punct, two); i += 2; }
                    else { t = new Tok(TokKind.Punct, c.ToString()); i++; }
                }
                t.Space = space;
                space = false;
                list.Add(t);
            }
            return list;
        }

        static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#';

        public static string Join(IList<Tok> toks)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < toks.Count; i++)
            {
                if (i > 0 && toks[i].Space) sb.Append(' ');
                sb.Append(toks[i].Sql);
            }
            return sb.ToString();
        }

        /// <summary>Splits a batch at ';' into statements (empty ones dropped).</summary>
        public static List<List<Tok>> Split(string sql)
        {
            var all = Tokenize(sql);
            var res = new List<List<Tok>>();
            var cur = new List<Tok>();
            foreach (var t in all)
            {
                // A batch is split only at ';', so two statements written without one between them
                // reach the store as a single statement, where SQL Server accepts them as two.
                if (t.IsP(";")) { if (cur.Count > 0) res.Add(cur); cur = new List<Tok>(); }
                else cur.Add(t);
            }
            if (cur.Count > 0) res.Add(cur);
            return res;
        }

        // ---------------------------------------------------------------- statements
        public static Stmt Translate(List<Tok> src, ISessionState session)
        {
            var t = new List<Tok>(src);
            var st = new Stmt();
            string verb = t[0].Kind == TokKind.Word ? t[0].Text.ToUpperInvariant() : "";
            st.Verb = verb;

            switch (verb)
            {
                // Transactions are not kept: BEGIN TRAN, COMMIT and ROLLBACK do nothing, so each
                // statement commits on its own and a ROLLBACK undoes nothing; any statement
                // starting with BEGIN, such as a BEGIN ... END block, is skipped up to the next
                // ';'.
                case "SET": case "USE": case "PRINT": case "GO":
                case "BEGIN": case "COMMIT": case "ROLLBACK": case "SAVE":
                    st.NoOp = true; return st;
                case "BACKUP": return Backup(t, st);
                case "TRUNCATE":
                    if (t.Count > 1 && t[1].Is("TABLE")) { t.RemoveAt(1); t[0] = new Tok(TokKind.Word, "DELETE", t[0].Space); t.Insert(1, new Tok(TokKind.Word, "FROM")); st.Verb = verb = "DELETE"; }
                    break;
                case "DELETE":
                    // DELETE tbl ... (FROM left out) -> DELETE FROM tbl
                    if (t.Count > 1 && !t[1].Is("FROM") && !t[1].Is("TOP")) t.Insert(1, new Tok(TokKind.Word, "FROM"));
                    break;
                case "INSERT":
                    if (t.Count > 1 && !t[1].Is("INTO")) t.Insert(1, new Tok(TokKind.Word, "INTO"));
                    break;
            }

            Rewrite(t, session);
            if (verb == "UPDATE" && t.Count > 1 && t[1].Is("TOP")) t = UpdateTop(t);
            else if (verb == "DELETE" && t.Count > 1 && t[1].Is("TOP")) t = DeleteTop(t);
            SelectTop(t);
            st.Sql = Join(t);
            return st;
        }

        /// <summary>Token rewrites that need no structure: names, functions, literals.</summary>
        static void Rewrite(List<Tok> t, ISessionState session)
        {
            for (int i = 0; i < t.Count; i++)
            {
                Tok k = t[i];
                Tok next = i + 1 < t.Count ? t[i + 1] : null;
                if (k.Kind == TokKind.Param)
                {
                    string up = k.Text.ToUpperInvariant();
                    // Only @@IDENTITY and @@ROWCOUNT are known; other global variables such as
                    // @@VERSION, @@SPID or @@TRANCOUNT raise error 137, where SQL Server returns
                    // their values.
                    if (up == "@@IDENTITY") t[i] = Literal(session?.LastIdentity, k.Space);
                    else if (up == "@@ROWCOUNT") t[i] = Literal(session?.LastRowCount, k.Space);
                    else if (up.StartsWith("@@")) throw new SqlError(137, "Must declare the scalar variable \"" + k.Text + "\".");
                    else t[i] = new Tok(TokKind.Param, k.Text.ToLowerInvariant(), k.Space); // T-SQL names ignore case
                    continue;
                }
                // Only a '+' next to a string literal becomes concatenation; between two text
                // columns or parameters it stays SQLite addition, which turns non-numeric text
                // into 0, where SQL Server would join the strings.
                if (k.Kind == TokKind.Punct && k.Text == "+" && ((i > 0 && t[i - 1].Kind == TokKind.String) || (next != null && next.Kind == TokKind.String)))
                {
                    t[i] = new Tok(TokKind.Punct, "||", k.Space); // string concatenation
                    continue;
                }
                if (k.IsName && k.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && next != null && next.IsP(".") && i + 2 < t.Count && t[i + 2].IsName)
                {
                    t.RemoveRange(i, 2); t[i].Space = k.Space; i--; continue;
                }
                if (k.Kind != TokKind.Word) continue;
                string w = k.Text.ToUpperInvariant();
                bool call = next != null && next.IsP("(");
                if (w == "ISNULL" && call) { t[i] = new Tok(TokKind.Word, "IFNULL", k.Space); continue; }
                if (w == "SCOPE_IDENTITY" && call && i + 2 < t.Count && t[i + 2].IsP(")"))
                {
                    t.RemoveRange(i + 1, 2); t[i] = Literal(session?.LastIdentity, k.Space); continue;
                }
                // SYSDATETIME and CURRENT_TIMESTAMP share GETDATE's millisecond value, where SQL
                // Server's SYSDATETIME returns datetime2 with 100-nanosecond precision.
                if (w == "CURRENT_TIMESTAMP" || ((w == "SYSDATETIME" || w == "GETDATE") && call))
                {
                    t[i] = new Tok(TokKind.Word, "GETDATE", k.Space);
                    if (!call) t.InsertRange(i + 1, new[] { new Tok(TokKind.Punct, "(", false), new Tok(TokKind.Punct, ")", false) });
                    continue;
                }
                // DATENAME gets its datepart quoted like the others, but the store registers no
                // DATENAME function, so a call fails with error 195 where SQL Server returns the
                // part's name.
                if ((w == "DATEADD" || w == "DATEDIFF" || w == "DATEPART" || w == "DATENAME") && call && i + 2 < t.Count && t[i + 2].Kind == TokKind.Word)
                {
                    t[i + 2] = new Tok(TokKind.String, t[i + 2].Text, t[i + 2].Space); continue;
                }
                if (w == "WITH" && call && i + 3 < t.Count && t[i + 2].Is("NOLOCK") && t[i + 3].IsP(")"))
                {
                    t.RemoveRange(i, 4); i--; continue;
                }
                if (w == "MAX" && i > 1 && t[i - 1].IsP("(") && next != null && next.IsP(")")
                    && (t[i - 2].Is("VARCHAR") || t[i - 2].Is("NVARCHAR") || t[i - 2].Is("VARBINARY")))
                {
                    // NVARCHAR(MAX) inside CAST/CONVERT: SQLite takes the bare type name
                    t.RemoveRange(i - 1, 3); i -= 2; continue;
                }
                if ((w == "CAST" || w == "CONVERT") && call)
                {
                    CastToConv(t, i, w == "CONVERT");
                    continue;
                }
            }
        }

        static Tok Literal(long? v, bool space) =>
            v.HasValue ? new Tok(TokKind.Number, v.Value.ToString(CultureInfo.InvariantCulture), space) : new Tok(TokKind.Word, "NULL", space);

        static int MatchParen(List<Tok> t, int open)
        {
            int depth = 0;
            for (int j = open; j < t.Count; j++)
            {
                if (t[j].IsP("(")) depth++;
                else if (t[j].IsP(")") && --depth == 0) return j;
            }
            throw new SqlError(102, "Incorrect syntax near '" + t[open - 1].Text + "'.");
        }

        /// <summary>CAST(x AS type) / CONVERT(type, x[, style]) -> tds_conv('type', x).</summary>
        static void CastToConv(List<Tok> t, int i, bool convert)
        {
            int close = MatchParen(t, i + 1);
            int depth = 0, split = -1;
            for (int j = i + 2; j < close; j++)
            {
                if (t[j].IsP("(")) depth++;
                else if (t[j].IsP(")")) depth--;
                else if (depth == 0 && (convert ? t[j].IsP(",") : t[j].Is("AS"))) { split = j; if (convert) break; }
            }
            if (split < 0) throw new SqlError(102, "Incorrect syntax near '" + t[i].Text + "'.");
            List<Tok> typeToks, expr;
            if (convert)
            {
                typeToks = t.GetRange(i + 2, split - (i + 2));
                int end = close, d2 = 0;
                for (int j = split + 1; j < close; j++)
                {
                    if (t[j].IsP("(")) d2++;
                    else if (t[j].IsP(")")) d2--;
                    else if (d2 == 0 && t[j].IsP(",")) { end = j; break; } // style argument is ignored
                }
                // Because the style is skipped, CONVERT(varchar, d, 103) gives the same text as
                // CONVERT(varchar, d), not dd/mm/yyyy.
                expr = t.GetRange(split + 1, end - (split + 1));
            }
            else
            {
                expr = t.GetRange(i + 2, split - (i + 2));
                typeToks = t.GetRange(split + 1, close - (split + 1));
            }
            string type = string.Concat(typeToks.Select(x => x.Text)).ToLowerInvariant();
            var repl = new List<Tok>
            {
                new Tok(TokKind.Word, "tds_conv", t[i].Space), new Tok(TokKind.Punct, "(", false),
                new Tok(TokKind.String, type, false), new Tok(TokKind.Punct, ",", false)
            };
            repl.AddRange(expr);
            repl.Add(new Tok(TokKind.Punct, ")", false));
            t.RemoveRange(i, close - i + 1);
            t.InsertRange(i, repl);
        }

        /// <summary>Reads "TOP n" or "TOP (expr)" at t[at]; returns the count tokens and the index after them.</summary>
        static List<Tok> ReadTop(List<Tok> t, int at, out int after)
        {
            if (at + 1 >= t.Count) throw new SqlError(102, "Incorrect syntax near 'TOP'.");
            List<Tok> count;
            if (t[at + 1].IsP("("))
            {
                int close = MatchParen(t, at + 1);
                count = t.GetRange(at + 1, close - at);
                after = close + 1;
            }
            else
            {
                count = new List<Tok> { t[at + 1] };
                after = at + 2;
            }
            if (after < t.Count && (t[after].Is("PERCENT") || (t[after].Is("WITH") && after + 1 < t.Count && t[after + 1].Is("TIES"))))
                throw new SqlError(50000, "TOP ... PERCENT / WITH TIES is not supported by the SQL Server stand-in.");
            return count.Select(x => new Tok(x.Kind, x.Text, x.Space)).ToList();
        }

        /// <summary>SELECT [DISTINCT] TOP n ... -> SELECT [DISTINCT] ... LIMIT n (at the end of that query).</summary>
        static void SelectTop(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("SELECT")) continue;
                int at = i + 1;
                if (at < t.Count && (t[at].Is("DISTINCT") || t[at].Is("ALL"))) at++;
                if (at >= t.Count || !t[at].Is("TOP")) continue;
                var count = ReadTop(t, at, out int after);
                t.RemoveRange(at, after - at);
                int depth = 0, end = t.Count;
                for (int j = at; j < t.Count; j++)
                {
                    if (t[j].IsP("(")) depth++;
                    else if (t[j].IsP(")") && --depth < 0) { end = j; break; }
                }
                var lim = new List<Tok> { new Tok(TokKind.Word, "LIMIT") };
                count[0].Space = true;
                lim.AddRange(count);
                t.InsertRange(end, lim);
            }
        }

        static int TopLevel(List<Tok> t, int from, string word)
        {
            int depth = 0;
            for (int j = from; j < t.Count; j++)
            {
                if (t[j].IsP("(")) depth++;
                else if (t[j].IsP(")")) depth--;
                else if (depth == 0 && t[j].Is(word)) return j;
            }
            return -1;
        }

        /// <summary>UPDATE TOP (n) tbl SET ... [WHERE c] -> UPDATE tbl SET ... WHERE rowid IN (SELECT rowid FROM tbl [WHERE c] LIMIT n).</summary>
        static List<Tok> UpdateTop(List<Tok> t)
        {
            var count = ReadTop(t, 1, out int after);
            int set = TopLevel(t, after, "SET");
            if (set < 0) throw new SqlError(102, "Incorrect syntax near 'UPDATE'.");
            var table = t.GetRange(after, set - after);
            if (table.Count != 1 || !table[0].IsName)
                throw new SqlError(50000, "UPDATE TOP with an alias or FROM is not supported by the SQL Server stand-in.");
            int where = TopLevel(t, set, "WHERE");
            var res = new List<Tok> { t[0] };
            res.AddRange(table);
            res.AddRange(t.GetRange(set, (where < 0 ? t.Count : where) - set));
            res.AddRange(RowidFilter(table[0], where < 0 ? null : t.GetRange(where + 1, t.Count - where - 1), count));
            return res;
        }

        /// <summary>DELETE TOP (n) [FROM] tbl [WHERE c] -> DELETE FROM tbl WHERE rowid IN (SELECT rowid FROM tbl [WHERE c] LIMIT n).</summary>
        static List<Tok> DeleteTop(List<Tok> t)
        {
            var count = ReadTop(t, 1, out int at);
            if (at < t.Count && t[at].Is("FROM")) at++;
            if (at >= t.Count || !t[at].IsName) throw new SqlError(102, "Incorrect syntax near 'DELETE'.");
            Tok table = t[at];
            int where = TopLevel(t, at + 1, "WHERE");
            if (where < 0 && at + 1 < t.Count) throw new SqlError(102, "Incorrect syntax near '" + t[at + 1].Text + "'.");
            var res = new List<Tok> { t[0], new Tok(TokKind.Word, "FROM"), table };
            res.AddRange(RowidFilter(table, where < 0 ? null : t.GetRange(where + 1, t.Count - where - 1), count));
            return res;
        }

        static List<Tok> RowidFilter(Tok table, List<Tok> cond, List<Tok> count)
        {
            var r = new List<Tok>();
            foreach (var w in "WHERE rowid IN ( SELECT rowid FROM".Split(' ')) r.Add(new Tok(w.Length == 1 ? TokKind.Punct : TokKind.Word, w));
            r.Add(new Tok(table.Kind, table.Text));
            if (cond != null) { r.Add(new Tok(TokKind.Word, "WHERE")); r.AddRange(cond); }
            r.Add(new Tok(TokKind.Word, "LIMIT"));
            count[0].Space = true;
            r.AddRange(count);
            r.Add(new Tok(TokKind.Punct, ")"));
            return r;
        }

        /// <summary>BACKUP DATABASE name TO DISK = 'path' [WITH ...]</summary>
        static Stmt Backup(List<Tok> t, Stmt st)
        {
            if (t.Count >= 7 && t[1].Is("DATABASE") && t[2].IsName && t[3].Is("TO") && t[4].Is("DISK") && t[5].IsP("=")
                && (t[6].Kind == TokKind.String || t[6].Kind == TokKind.Param))
            {
                // Anything after the path, such as WITH INIT, FORMAT or COMPRESSION, is not read.
                st.BackupDb = t[2].Text;
                if (t[6].Kind == TokKind.String) st.BackupPath = t[6].Text;
                else st.BackupParam = t[6].Text.ToLowerInvariant();
                return st;
            }
            throw new SqlError(102, "Incorrect syntax near 'BACKUP'; the stand-in takes BACKUP DATABASE [name] TO DISK = 'path'.");
        }

        // ---------------------------------------------------------------- schema
        /// <summary>Turns a T-SQL schema script (CREATE TABLE/INDEX, INSERT) into SQLite statements.</summary>
        public static List<string> TranslateSchema(string script)
        {
            // "GO" on a line of its own separates batches
            var lines = script.Replace("\r", "").Split('\n').Select(l => l.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase) ? ";" : l);
            var outp = new List<string>();
            foreach (var stmt in SplitSchema(Split(string.Join("\n", lines))))
            {
                // Statements other than CREATE TABLE, CREATE INDEX, INSERT, UPDATE and DELETE,
                // such as CREATE VIEW or ALTER TABLE ... ADD CONSTRAINT, produce nothing, so what
                // they define is absent from the store.
                string v = stmt[0].Text.ToUpperInvariant();
                if (stmt[0].Is("CREATE") && stmt.Count > 1 && stmt[1].Is("TABLE")) outp.AddRange(CreateTable(stmt));
                else if (stmt[0].Is("CREATE") && stmt.Any(x => x.Is("INDEX"))) outp.Add(CreateIndex(stmt));
                else if (v == "INSERT" || v == "UPDATE" || v == "DELETE")
                {
                    var s = Translate(stmt, null);
                    if (s.Sql != null) outp.Add(s.Sql);
                }
                // USE, SET, CREATE DATABASE, IF, DROP, ALTER DATABASE...: nothing to do for a new store
            }
            return outp;
        }

        /// <summary>Schema scripts may leave out ';': a new statement also starts at CREATE/INSERT/ALTER/USE.</summary>
        static IEnumerable<List<Tok>> SplitSchema(List<List<Tok>> stmts)
        {
            foreach (var s in stmts)
            {
                var cur = new List<Tok>();
                int depth = 0;
                foreach (var t in s)
                {
                    if (t.IsP("(")) depth++;
                    else if (t.IsP(")")) depth--;
                    if (depth == 0 && cur.Count > 0 && (t.Is("CREATE") || t.Is("INSERT") || t.Is("ALTER") || t.Is("USE")))
                    {
                        yield return cur;
                        cur = new List<Tok>();
                    }
                    cur.Add(t);
                }
                if (cur.Count > 0) yield return cur;
            }
        }

        static List<Tok> StripDbo(List<Tok> t)
        {
            var r = new List<Tok>();
            for (int i = 0; i < t.Count; i++)
            {
                if ((t[i].Is("dbo") || (t[i].Kind == TokKind.QuotedId && t[i].Text.Equals("dbo", StringComparison.OrdinalIgnoreCase)))
                    && i + 1 < t.Count && t[i + 1].IsP(".")) { i++; continue; }
                r.Add(t[i]);
            }
            return r;
        }

        static string CreateIndex(List<Tok> stmt)
        {
            var t = StripDbo(stmt).Where(x => !x.Is("CLUSTERED") && !x.Is("NONCLUSTERED")).ToList();
            // SQL Server index names are per table, SQLite's per database
            int ix = t.FindIndex(x => x.Is("INDEX")), on = t.FindIndex(x => x.Is("ON"));
            if (ix >= 0 && on > ix + 1 && on + 1 < t.Count)
                t[ix + 1] = new Tok(TokKind.QuotedId, t[on + 1].Text + "_" + t[ix + 1].Text);
            int close = t.FindIndex(x => x.IsP("("));
            close = close < 0 ? t.Count - 1 : MatchParen(t, close);
            // A filter (WHERE ...) after the column list is dropped too, so a filtered UNIQUE
            // index applies to every row.
            return Join(t.GetRange(0, close + 1)); // drops INCLUDE/WITH/ON [PRIMARY]
        }

        static List<string> CreateTable(List<Tok> stmt)
        {
            var t = StripDbo(stmt);
            int open = t.FindIndex(x => x.IsP("("));
            if (open < 0) throw new InvalidOperationException("CREATE TABLE without columns: " + Join(t));
            Tok table = t[open - 1];
            int close = MatchParen(t, open);
            // items at depth 1 separated by commas
            var items = new List<List<Tok>>();
            var cur = new List<Tok>();
            int depth = 0;
            for (int j = open + 1; j < close; j++)
            {
                if (t[j].IsP("(")) depth++;
                else if (t[j].IsP(")")) depth--;
                if (depth == 0 && t[j].IsP(",")) { items.Add(cur); cur = new List<Tok>(); continue; }
                cur.Add(t[j]);
            }
            if (cur.Count > 0) items.Add(cur);

            string identity = null;
            var cols = new List<(string name, string type)>();
            var defs = new List<string>();
            var constraints = new List<List<Tok>>();
            foreach (var item in items)
            {
                if (item.Count == 0) continue;
                if (item[0].Is("CONSTRAINT") || item[0].Is("PRIMARY") || item[0].Is("UNIQUE") || item[0].Is("FOREIGN")
                    || item[0].Is("CHECK") || item[0].Is("INDEX"))
                {
                    constraints.Add(item);
                    continue;
                }
                string name = item[0].Text;
                string typeName = item.Count > 1 ? item[1].Text : "NVARCHAR";
                int k = 2;
                string args = "";
                if (k < item.Count && item[k].IsP("("))
                {
                    int c = MatchParen(item, k);
                    args = string.Concat(item.GetRange(k + 1, c - k - 1).Select(x => x.Text));
                    k = c + 1;
                    if (args.Equals("MAX", StringComparison.OrdinalIgnoreCase)) args = "";
                }
                string type = typeName.ToUpperInvariant() + (args.Length > 0 ? "(" + args + ")" : "");
                var rest = new List<Tok>();
                bool isIdentity = false;
                for (; k < item.Count; k++)
                {
                    if (item[k].Is("IDENTITY"))
                    {
                        isIdentity = true;
                        // Seed and increment are not read: AUTOINCREMENT starts at 1 and steps by
                        // 1, so IDENTITY(1000,5) still numbers rows 1, 2, 3.
                        if (k + 1 < item.Count && item[k + 1].IsP("(")) k = MatchParen(item, k + 1);
                        continue;
                    }
                    if (item[k].Is("CLUSTERED") || item[k].Is("NONCLUSTERED") || item[k].Is("ROWGUIDCOL")) continue;
                    // The declared collation is dropped; text columns get the one from
                    // Store.CollationFor instead, so a case-sensitive collation in the script does
                    // not carry over.
                    if (item[k].Is("COLLATE")) { k++; continue; }
                    if (item[k].Is("DEFAULT") && k + 1 < item.Count)
                    {
                        // DEFAULT (getdate()) and friends go through the statement rewrites
                        rest.Add(item[k]);
                        int e = item[k + 1].IsP("(") ? MatchParen(item, k + 1)
                            : (k + 2 < item.Count && item[k + 1].Kind == TokKind.Word && item[k + 2].IsP("(")) ? MatchParen(item, k + 2) : k + 1;
                        var expr = item.GetRange(k + 1, e - k);
                        Rewrite(expr, null);
                        if (!expr[0].IsP("(")) { expr.Insert(0, new Tok(TokKind.Punct, "(")); expr.Add(new Tok(TokKind.Punct, ")", false)); }
                        rest.AddRange(expr);
                        k = e;
                        continue;
                    }
                    rest.Add(item[k]);
                }
                if (isIdentity)
                {
                    identity = name;
                    // the column itself becomes the primary key
                    for (int r = 0; r + 1 < rest.Count; r++)
                        if (rest[r].Is("PRIMARY") && rest[r + 1].Is("KEY")) { rest.RemoveRange(r, 2); break; }
                    defs.Add("\"" + name + "\" INTEGER PRIMARY KEY AUTOINCREMENT " + Join(rest));
                }
                else
                {
                    string coll = Store.CollationFor(SqlType.Parse(type));
                    defs.Add("\"" + name + "\" " + type + (coll != null ? " COLLATE " + coll : "") + " " + Join(rest));
                }
                cols.Add((name, type));
            }
            foreach (var c in constraints)
            {
                var ct = c.Where(x => !x.Is("CLUSTERED") && !x.Is("NONCLUSTERED")).ToList();
                int pk = ct.FindIndex(x => x.Is("PRIMARY") || x.Is("UNIQUE"));
                // Inline INDEX definitions are skipped, so those indexes are not created.
                if (ct.Any(x => x.Is("INDEX"))) continue;
                if (pk >= 0)
                {
                    int o = ct.FindIndex(x => x.IsP("("));
                    int cl = MatchParen(ct, o);
                    var keyCols = ct.GetRange(o + 1, cl - o - 1).Where(x => x.IsName && !x.Is("ASC") && !x.Is("DESC")).Select(x => x.Text).ToList();
                    ct = ct.GetRange(0, cl + 1); // drops WITH (...) ON [PRIMARY]
                    if (identity != null && ct[pk].Is("PRIMARY"))
                    {
                        if (keyCols.Count == 1 && keyCols[0].Equals(identity, StringComparison.OrdinalIgnoreCase)) continue;
                        // the identity column is SQLite's key; the declared key stays unique
                        ct.RemoveAt(pk + 1);
                        ct[pk] = new Tok(TokKind.Word, "UNIQUE");
                    }
                }
                defs.Add(Join(ct));
            }

            string tname = table.Text;
            var res = new List<string> { "CREATE TABLE \"" + tname + "\" (" + string.Join(", ", defs) + ")" };
            // Values are kept as SQL Server would convert them: '' -> 0 in INT columns, dates as yyyy-MM-dd...
            var conv = cols.Where(c => c.name != identity && SqlType.Parse(c.type).NeedsConversion).ToList();
            if (conv.Count > 0)
            {
                string sets = string.Join(", ", conv.Select(c => "\"" + c.name + "\" = tds_conv('" + c.type.ToLowerInvariant() + "', \"" + c.name + "\")"));
                string body = " BEGIN UPDATE \"" + tname + "\" SET " + sets + " WHERE rowid = NEW.rowid; END";
                res.Add("CREATE TRIGGER \"tds_ins_" + tname + "\" AFTER INSERT ON \"" + tname + "\"" + body);
                res.Add("CREATE TRIGGER \"tds_upd_" + tname + "\" AFTER UPDATE OF " + string.Join(", ", conv.Select(c => "\"" + c.name + "\"")) + " ON \"" + tname + "\"" + body);
            }
            return res;
        }
    }
}

// Part of the SQL Server stand-in (see Program.cs): runs the T-SQL that LordeVel sends on SQLite.
// It handles IF/ELSE, IF [NOT] EXISTS, ISNULL, GETDATE, DATEDIFF(MINUTE, ...), CONVERT(varchar(n), x),
// string +, the dbo. prefix, @parameters and CREATE PROCEDURE, and nothing beyond that.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    internal class Token
    {
        public string Text;
        public char Kind; // w word, s string, n number, p parameter, o operator or punctuation
        public int End;
        public bool Is(string word) { return Kind == 'w' && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
    }

    /// <summary>One statement's outcome: a row set, or the number of rows it changed (-1 for none).</summary>
    internal class Result
    {
        public List<string> Names = new List<string>();
        public List<string> DeclaredTypes = new List<string>();
        public List<object[]> Rows;
        public int Count = -1;
    }

    internal class TSql
    {
        private readonly SqliteConnection _db;

        public TSql(SqliteConnection db)
        {
            _db = db;
            Run("CREATE TABLE IF NOT EXISTS __Procedures (Name TEXT PRIMARY KEY COLLATE NOCASE, Body TEXT)", null);
        }

        public static List<Token> Tokenize(string sql)
        {
            var list = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                int start = i;
                char c = sql[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-') { while (i < sql.Length && sql[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*') { i = sql.IndexOf("*/", i + 2, StringComparison.Ordinal); i = i < 0 ? sql.Length : i + 2; continue; }
                var t = new Token();
                if (c == '\'' || (c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'')
                {
                    if (c != '\'') i++;
                    var sb = new StringBuilder();
                    i++;
                    while (i < sql.Length)
                    {
                        if (sql[i] == '\'' && i + 1 < sql.Length && sql[i + 1] == '\'') { sb.Append('\''); i += 2; }
                        else if (sql[i] == '\'') { i++; break; }
                        else sb.Append(sql[i++]);
                    }
                    t.Kind = 's'; t.Text = sb.ToString();
                }
                else if (c == '[')
                {
                    i = sql.IndexOf(']', i) + 1;
                    t.Kind = 'w'; t.Text = sql.Substring(start + 1, i - start - 2);
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    i++;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                    t.Kind = c == '@' ? 'p' : 'w'; t.Text = sql.Substring(start, i - start);
                }
                else if (char.IsDigit(c))
                {
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    t.Kind = 'n'; t.Text = sql.Substring(start, i - start);
                }
                else
                {
                    string two = i + 1 < sql.Length ? sql.Substring(i, 2) : "";
                    i += two == "<>" || two == "!=" || two == "<=" || two == ">=" ? 2 : 1;
                    t.Kind = 'o'; t.Text = sql.Substring(start, i - start);
                }
                t.End = i;
                list.Add(t);
            }
            return list;
        }

        /// <summary>Index of the token that closes the parenthesis at open.</summary>
        private static int Close(List<Token> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].Text == "(" && t[i].Kind == 'o') depth++;
                if (t[i].Text == ")" && t[i].Kind == 'o' && --depth == 0) return i;
            }
            throw new Exception("Incorrect syntax: missing ')'");
        }

        /// <summary>Writes the tokens from a to b (exclusive) as SQLite SQL.</summary>
        private static string Translate(List<Token> t, int a, int b, bool createTable)
        {
            var sb = new StringBuilder();
            bool lastString = false;
            for (int i = a; i < b; i++)
            {
                Token k = t[i];
                string text;
                bool isString = false;
                if (k.Is("dbo") && i + 1 < b && t[i + 1].Text == ".") { i++; continue; }
                if (k.Kind == 'w' && i + 1 < b && t[i + 1].Text == "(" &&
                    (k.Is("isnull") || k.Is("getdate") || k.Is("datediff") || k.Is("convert")))
                {
                    int close = Close(t, i + 1);
                    var args = new List<string>();
                    int from = i + 2, depth = 0;
                    for (int j = i + 2; j <= close; j++)
                    {
                        if (t[j].Text == "(") depth++;
                        if (t[j].Text == ")") depth--;
                        if (j == close || depth == 0 && t[j].Text == ",") { args.Add(Translate(t, from, j, false)); from = j + 1; }
                    }
                    // CONVERT keeps only its second argument and casts it to TEXT, dropping the
                    // length and any style, so no value is cut to n characters as SQL Server would
                    // cut it. GETDATE gives the local time as text rather than as a datetime.
                    if (k.Is("isnull")) text = "ifnull(" + args[0] + "," + args[1] + ")";
                    else if (k.Is("getdate")) text = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
                    else if (k.Is("convert")) { text = "CAST(" + args[1] + " AS TEXT)"; isString = true; }
                    else if (args[0].Trim().Equals("minute", StringComparison.OrdinalIgnoreCase))
                        text = "((strftime('%s',substr(" + args[2] + ",1,16))-strftime('%s',substr(" + args[1] + ",1,16)))/60)";
                    else throw new Exception("DATEDIFF supports MINUTE only");
                    i = close;
                }
                else if (k.Kind == 's') { text = "'" + k.Text.Replace("'", "''") + "'"; isString = true; }
                else if (k.Kind == 'p') text = k.Text.ToLowerInvariant();
                else if (k.Kind == 'o' && k.Text == "+" && (lastString || i + 1 < b && (t[i + 1].Kind == 's' || t[i + 1].Is("convert")))) text = "||";
                else if (k.Kind == 'w' && createTable && k.Is("uniqueidentifier")) text = "uniqueidentifier COLLATE NOCASE";
                else text = k.Text;
                if (sb.Length > 0 && text != "." && sb[sb.Length - 1] != '.') sb.Append(' ');
                sb.Append(text);
                lastString = isString;
            }
            return sb.ToString();
        }

        /// <summary>Runs one batch (or a procedure's body) with its parameters, adding each statement's result.</summary>
        public void Execute(string sql, Dictionary<string, object> parameters, List<Result> results)
        {
            Statements(sql, Tokenize(sql), 0, -1, parameters, results);
        }

        private void Statements(string sql, List<Token> t, int a, int b, Dictionary<string, object> p, List<Result> results)
        {
            if (b < 0) b = t.Count;
            while (a < b)
            {
                if (t[a].Text == ";") { a++; continue; }
                if (t[a].Is("create") && a + 1 < b && (t[a + 1].Is("procedure") || t[a + 1].Is("proc")))
                {
                    int n = a + 2;
                    if (t[n].Is("dbo")) n += 2;
                    int body = n + 1;
                    while (!t[body].Is("as")) body++;
                    // Only the text after AS is kept. The parameter list, with its types and
                    // defaults, is thrown away, so the body later sees just the values the caller
                    // sent.
                    Run("INSERT OR REPLACE INTO __Procedures (Name, Body) VALUES (@n, @b)", new Dictionary<string, object> { { "@n", t[n].Text }, { "@b", sql.Substring(t[body].End) } });
                    return;
                }
                if (t[a].Is("if"))
                {
                    int c = a + 1;
                    if (t[c].Is("not")) c++;
                    if (t[c].Is("exists")) c++;
                    c = Close(t, c) + 1;
                    int depth = 0, els = b;
                    for (int j = c; j < b; j++)
                    {
                        if (t[j].Text == "(") depth++;
                        if (t[j].Text == ")") depth--;
                        if (depth == 0 && t[j].Is("else")) { els = j; break; }
                    }
                    bool yes = Convert.ToInt64(Run("SELECT CASE WHEN " + Translate(t, a + 1, c, false) + " THEN 1 ELSE 0 END", p).Rows[0][0]) == 1;
                    if (yes) Statements(sql, t, c, els, p, results);
                    else if (els < b) Statements(sql, t, els + 1, b, p, results);
                    return;
                }
                int end = a;
                while (end < b && t[end].Text != ";" && !(end > a && t[end].Is("if"))) end++;
                results.Add(Run(Translate(t, a, end, t[a].Is("create") && t[a + 1].Is("table")), p));
                a = end;
            }
        }

        /// <summary>The body of a stored procedure, or null when there is none by that name.</summary>
        public string Procedure(string name)
        {
            var rows = Run("SELECT Body FROM __Procedures WHERE Name = @n", new Dictionary<string, object> { { "@n", name } }).Rows;
            return rows.Count == 0 ? null : (string)rows[0][0];
        }

        private Result Run(string sql, Dictionary<string, object> parameters)
        {
            using (var cmd = new SqliteCommand(sql, _db))
            {
                if (parameters != null)
                    foreach (string name in Tokenize(sql).Where(k => k.Kind == 'p').Select(k => k.Text).Distinct())
                    {
                        object value;
                        // A parameter the caller did not send is bound as NULL. SQL Server instead
                        // raises an error for a missing argument that has no default.
                        parameters.TryGetValue(name, out value);
                        cmd.Parameters.Add(new SqliteParameter(name, Stored(value)));
                    }
                using (var reader = cmd.ExecuteReader())
                {
                    var r = new Result();
                    if (reader.FieldCount == 0) { r.Count = reader.RecordsAffected; return r; }
                    r.Rows = new List<object[]>();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        r.Names.Add(reader.GetName(i));
                        r.DeclaredTypes.Add(reader.GetDataTypeName(i) ?? "");
                    }
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        r.Rows.Add(row);
                    }
                    return r;
                }
            }
        }

        /// <summary>How a parameter's value is kept in SQLite: GUIDs and dates as text, decimals as reals.</summary>
        private static object Stored(object v)
        {
            if (v is Guid) return v.ToString().ToUpperInvariant();
            if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            if (v is bool) return (bool)v ? 1L : 0L;
            // Decimals are stored as doubles, so digits beyond a double's precision are lost,
            // whereas SQL Server keeps decimal values exact.
            if (v is decimal) return (double)(decimal)v;
            return v ?? DBNull.Value;
        }
    }
}

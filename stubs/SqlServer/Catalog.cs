// A stand-in for SQL Server written for this project: one catalog (database) of the stand-in,
// held in SQLite files in a temporary folder. The script of the catalog is plain SQL in batches
// separated by GO lines. CREATE SCHEMA adds an attached SQLite database of that name,
// CREATE PROCEDURE and CREATE FUNCTION ... RETURNS TABLE AS RETURN keep a SELECT that runs when
// the procedure or function is called, everything else runs on SQLite as it is written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>A stored procedure or inline table-valued function of a script.</summary>
    class Routine
    {
        public string Name;
        public List<KeyValuePair<string, string>> Parameters = new List<KeyValuePair<string, string>>(); // name, default (SQL text or null)
        public string Body;
    }

    class Catalog
    {
        const string Ident = @"(?:\[[^\]]+\]|\w+)";
        static readonly Regex GoLine = new Regex(@"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        static readonly Regex LeadingComments = new Regex(@"^(\s*--[^\n]*\n|\s+)*");
        static readonly Regex CreateSchema = new Regex(@"^CREATE\s+SCHEMA\s+(" + Ident + @")\s*;?\s*$", RegexOptions.IgnoreCase);
        static readonly Regex CreateRoutine = new Regex(@"^CREATE\s+(PROC|PROCEDURE|FUNCTION)\s+(" + Ident + @"(?:\s*\.\s*" + Ident + @")?)(.*?)\bAS\b(.*)$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex FunctionBody = new Regex(@"^\s*RETURNS\s+TABLE\s*$", RegexOptions.IgnoreCase);
        static readonly Regex Return = new Regex(@"^\s*RETURN\b", RegexOptions.IgnoreCase);
        static readonly Regex TableHint = new Regex(@"(?:\bWITH\s*)?\(\s*(?:NOLOCK|READUNCOMMITTED|READCOMMITTED|REPEATABLEREAD|SERIALIZABLE|HOLDLOCK|UPDLOCK|ROWLOCK|PAGLOCK|TABLOCKX?|XLOCK|NOWAIT|READPAST)(?:\s*,\s*(?:NOLOCK|READUNCOMMITTED|READCOMMITTED|REPEATABLEREAD|SERIALIZABLE|HOLDLOCK|UPDLOCK|ROWLOCK|PAGLOCK|TABLOCKX?|XLOCK|NOWAIT|READPAST))*\s*\)",
            RegexOptions.IgnoreCase);
        static readonly Regex DboPrefix = new Regex(@"(?:\[dbo\]|\bdbo\b)\s*\.\s*", RegexOptions.IgnoreCase);
        static readonly Regex UnicodeLiteral = new Regex(@"\bN'");
        static readonly Regex SetOption = new Regex(@"\bSET\s+(?:NOCOUNT|FMTONLY|NO_BROWSETABLE|XACT_ABORT|ARITHABORT|QUOTED_IDENTIFIER|ANSI_\w+)\s+(?:ON|OFF)\s*;?", RegexOptions.IgnoreCase);
        static readonly Regex MaxSize = new Regex(@"(char|binary)\s*\(\s*max\s*\)", RegexOptions.IgnoreCase);

        public string Name;
        readonly string mainFile;
        readonly List<KeyValuePair<string, string>> schemas = new List<KeyValuePair<string, string>>(); // schema, file
        readonly Dictionary<string, Routine> procedures = new Dictionary<string, Routine>();
        readonly Dictionary<string, Routine> functions = new Dictionary<string, Routine>();

        /// <summary>Creates the catalog's SQLite files in folder and runs the script on them.</summary>
        public Catalog(string name, string script, string folder)
        {
            Name = name;
            mainFile = Path.Combine(folder, name + ".db");
            using (SqliteConnection db = Open())
            {
                Execute(db, "PRAGMA journal_mode=WAL");
                foreach (string part in GoLine.Split(File.ReadAllText(script)))
                {
                    string batch = LeadingComments.Replace(part, "", 1).Trim();
                    if (batch.Length == 0)
                        continue;
                    Match m = CreateSchema.Match(batch);
                    if (m.Success)
                    {
                        string schema = Unquote(m.Groups[1].Value);
                        string file = Path.Combine(folder, name + "." + schema + ".db");
                        schemas.Add(new KeyValuePair<string, string>(schema, file));
                        Attach(db, schema, file);
                        Execute(db, "PRAGMA [" + schema + "].journal_mode=WAL");
                        continue;
                    }
                    m = CreateRoutine.Match(batch);
                    if (m.Success)
                    {
                        AddRoutine(m);
                        continue;
                    }
                    Execute(db, Translate(batch));
                }
            }
        }

        void AddRoutine(Match m)
        {
            Routine r = new Routine { Name = m.Groups[2].Value };
            string head = m.Groups[3].Value, body = m.Groups[4].Value.Trim();
            bool function = m.Groups[1].Value.ToUpperInvariant() == "FUNCTION";
            if (function)
            {
                // The parameters are in parentheses before RETURNS TABLE.
                int close = head.LastIndexOf(')');
                if (close < 0 || !FunctionBody.IsMatch(head.Substring(close + 1)))
                    throw new InvalidDataException("Only inline table-valued functions are supported: " + r.Name);
                head = head.Substring(head.IndexOf('(') + 1, close - head.IndexOf('(') - 1);
                body = Return.Replace(body, "", 1).Trim();
            }
            head = head.Trim();
            if (head.StartsWith("(") && head.EndsWith(")"))
                head = head.Substring(1, head.Length - 2);
            foreach (string p in SplitTopLevel(head))
            {
                Match pm = Regex.Match(p, @"^\s*(@\w+)[^=]*(?:=\s*(.*?))?\s*$", RegexOptions.Singleline);
                if (pm.Success)
                    r.Parameters.Add(new KeyValuePair<string, string>(pm.Groups[1].Value, pm.Groups[2].Success ? pm.Groups[2].Value : null));
            }
            while (body.StartsWith("(") && body.EndsWith(")"))
                body = body.Substring(1, body.Length - 2).Trim();
            r.Body = body;
            (function ? functions : procedures)[Key(r.Name)] = r;
        }

        /// <summary>Opens a connection to the catalog with its schemas attached.</summary>
        public SqliteConnection Open()
        {
            SqliteConnection db = new SqliteConnection("Data Source=" + mainFile + ";Pooling=False");
            db.Open();
            foreach (KeyValuePair<string, string> s in schemas)
                Attach(db, s.Key, s.Value);
            return db;
        }

        public Routine FindProcedure(string name)
        {
            Routine r;
            procedures.TryGetValue(Key(name), out r);
            return r;
        }

        /// <summary>
        /// Adapts a statement to SQLite: drops table hints, the dbo. prefix, the N of unicode
        /// literals, the (max) of type names and SET options such as the SET FMTONLY ON that
        /// SqlClient sends for a schema-only reader, and puts the SELECT of a table-valued function where it is called.
        /// </summary>
        public string Translate(string sql)
        {
            sql = TableHint.Replace(sql, "");
            sql = DboPrefix.Replace(sql, "");
            sql = UnicodeLiteral.Replace(sql, "'");
            sql = MaxSize.Replace(sql, "$1");
            sql = SetOption.Replace(sql, "");
            foreach (Routine f in functions.Values)
            {
                string[] parts = Key(f.Name).Split('.');
                string name = parts[parts.Length - 1];
                string pattern = (parts.Length > 1 ? @"(?:(?:\[" + parts[0] + @"\]|\b" + parts[0] + @")\s*\.\s*)?" : "") +
                    @"(?:\[" + name + @"\]|\b" + name + @")\s*\(";
                Match m;
                while ((m = Regex.Match(sql, pattern, RegexOptions.IgnoreCase)).Success)
                {
                    int close = MatchingParen(sql, m.Index + m.Length - 1);
                    List<string> args = SplitTopLevel(sql.Substring(m.Index + m.Length, close - m.Index - m.Length));
                    string body = f.Body;
                    for (int i = 0; i < f.Parameters.Count; i++)
                    {
                        string arg = i < args.Count ? args[i] : f.Parameters[i].Value ?? "NULL";
                        body = Regex.Replace(body, Regex.Escape(f.Parameters[i].Key) + @"\b", "(" + arg.Replace("$", "$$") + ")", RegexOptions.IgnoreCase);
                    }
                    sql = sql.Substring(0, m.Index) + "(" + Translate(body) + ")" + sql.Substring(close + 1);
                }
            }
            return sql;
        }

        static string Key(string name)
        {
            string key = DboPrefix.Replace(name, "");
            return Regex.Replace(key, @"[\[\]\s]", "").ToLowerInvariant();
        }

        static string Unquote(string ident)
        {
            return ident.Trim('[', ']');
        }

        static void Attach(SqliteConnection db, string schema, string file)
        {
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = "ATTACH DATABASE @file AS [" + schema + "]";
                cmd.Parameters.AddWithValue("@file", file);
                cmd.ExecuteNonQuery();
            }
        }

        static void Execute(SqliteConnection db, string sql)
        {
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        static int MatchingParen(string s, int open)
        {
            int depth = 0;
            for (int i = open; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')' && --depth == 0) return i;
                else if (s[i] == '\'') i = s.IndexOf('\'', i + 1) < 0 ? s.Length : s.IndexOf('\'', i + 1);
            }
            throw new StandInException(102, "Incorrect syntax: missing ')'.");
        }

        /// <summary>Splits at commas outside parentheses and quotes; an empty text gives no parts.</summary>
        static List<string> SplitTopLevel(string s)
        {
            List<string> parts = new List<string>();
            if (s.Trim().Length == 0)
                return parts;
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\'') quoted = !quoted;
                else if (quoted) continue;
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' && depth == 0)
                {
                    parts.Add(s.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(s.Substring(start));
            return parts;
        }
    }

    /// <summary>An error reported to the client as an ERROR token with a SQL Server error number.</summary>
    class StandInException : Exception
    {
        public int Number;
        public StandInException(int number, string message) : base(message) { Number = number; }
    }
}

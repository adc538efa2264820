// Part of the SQL Server stand-in (see MirolorDatabase): translates the T-SQL that the code sends into PostgreSQL.
// A batch is split into its statements (T-SQL needs no ';'), each rewritten by TSqlRewriter. Batches with variables
// (DECLARE, SET @v), IF ... BEGIN ... END, BEGIN TRAN or a SCOPE_IDENTITY() become steps that MirolorDatabase runs one by one,
// keeping the variables on the client side as parameters.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace MirolorFramework.IDatabase
{
    internal static class TSqlTranslator
    {
        private static readonly ConcurrentDictionary<string, TSqlScript> cache = new ConcurrentDictionary<string, TSqlScript>();

        /// <summary>The batch's steps, kept for the next call (SQL assembled with string.Format varies, so the cache is bounded).</summary>
        public static TSqlScript Compile(string sql)
        {
            if (cache.Count > 5000) cache.Clear();
            return cache.GetOrAdd(sql, s => new TSqlScriptParser(s).Parse());
        }
    }

    internal abstract class TSqlStep { }

    /// <summary>A statement. ReturnsIdentity: an INSERT whose new ID a later SET @v = SCOPE_IDENTITY() takes.</summary>
    internal sealed class SqlStep : TSqlStep
    {
        public string Sql;
        public bool ReturnsIdentity;
    }

    /// <summary>DECLARE @Name type [= value] or SET @Name = value: Value is a SELECT giving the value, null for NULL;
    /// ScopeIdentity takes the ID of the last INSERT instead.</summary>
    internal sealed class VariableStep : TSqlStep
    {
        public string Name;
        public TSqlType Type;
        public string Value;
        public bool ScopeIdentity;
    }

    /// <summary>IF condition statement [ELSE statement]: Condition is a SELECT giving 1 or 0.</summary>
    internal sealed class IfStep : TSqlStep
    {
        public string Condition;
        public List<TSqlStep> Then = new List<TSqlStep>();
        public List<TSqlStep> Else = new List<TSqlStep>();
    }

    /// <summary>BEGIN TRAN or COMMIT TRAN: MirolorDatabase's counted transaction, as @@TRANCOUNT.</summary>
    internal sealed class TransactionStep : TSqlStep
    {
        public bool Begin;
    }

    internal sealed class TSqlScript
    {
        public List<TSqlStep> Steps = new List<TSqlStep>();

        /// <summary>Only plain statements: the batch runs as one command.</summary>
        public bool IsPlain => Steps.All(s => s is SqlStep q && !q.ReturnsIdentity);

        public string Render()
        {
            List<string> sql = new List<string>();
            for (int i = 0; i < Steps.Count; i++)
            {
                SqlStep step = Steps[i] as SqlStep;
                VariableStep next = i + 1 < Steps.Count ? Steps[i + 1] as VariableStep : null;
                if (step != null && step.ReturnsIdentity && next != null && next.ScopeIdentity && next.Type == null)
                {
                    // INSERT ... SET @O_ID = SCOPE_IDENTITY() -> INSERT ... RETURNING ID AS O_ID
                    sql.Add(step.Sql + " RETURNING ID AS " + next.Name);
                    i++;
                }
                else if (step != null && !step.ReturnsIdentity) sql.Add(step.Sql);
                else throw new NotSupportedException("T-SQL batch with variables or IF: it runs statement by statement in MirolorDatabase");
            }
            return string.Join(";\n", sql);
        }
    }

    /// <summary>Splits a batch into statements and control flow.</summary>
    internal sealed class TSqlScriptParser
    {
        private readonly List<Node> s;
        private int i;
        private readonly Dictionary<string, TSqlType> declared = new Dictionary<string, TSqlType>(StringComparer.OrdinalIgnoreCase);

        public TSqlScriptParser(string sql)
        {
            s = TSqlLexer.Parse(sql);
        }

        public TSqlScript Parse()
        {
            TSqlScript script = new TSqlScript();
            int first = TSqlLexer.Next(s, -1);
            if (first >= 0 && s[first].IsWord("CREATE") && s.Skip(first + 1).FirstOrDefault(n => !n.IsSpace)?.IsWord("FUNCTION") == true)
            {
                script.Steps.Add(new SqlStep { Sql = TSqlFunction.Translate(s) });
                return script;
            }
            script.Steps = Block(false);
            return script;
        }

        private Node Current => i < s.Count ? s[i] : null;

        private void SkipSpace()
        {
            while (i < s.Count && (s[i].IsSpace || s[i].IsOp(";"))) i++;
        }

        /// <summary>Statements up to the end of the batch, or up to the END of a BEGIN block.</summary>
        private List<TSqlStep> Block(bool inBegin)
        {
            List<TSqlStep> steps = new List<TSqlStep>();
            for (SkipSpace(); i < s.Count && !(inBegin && Current.IsWord("END")); SkipSpace())
                Statement(steps);
            if (inBegin)
            {
                if (i >= s.Count) throw new FormatException("T-SQL: BEGIN without END");
                i++;
            }
            return steps;
        }

        /// <summary>One statement (or BEGIN block, or IF) into steps.</summary>
        private void Statement(List<TSqlStep> steps)
        {
            Node n = Current;
            int next = TSqlLexer.Next(s, i);
            if (n.IsWord("BEGIN", "COMMIT") && next >= 0 && s[next].IsWord("TRAN", "TRANSACTION"))
            {
                steps.Add(new TransactionStep { Begin = n.IsWord("BEGIN") });
                i = next + 1;
            }
            else if (n.IsWord("BEGIN"))
            {
                i++;
                steps.AddRange(Block(true));
            }
            else if (n.IsWord("IF"))
            {
                int end = End(i);
                IfStep step = new IfStep { Condition = TSqlRewriter.Select("CASE WHEN " + TSqlLexer.Render(s.GetRange(i + 1, end - i - 1)) + " THEN 1 ELSE 0 END") };
                i = end;
                SkipSpace();
                Statement(step.Then);
                SkipSpace();
                if (Current != null && Current.IsWord("ELSE"))
                {
                    i++;
                    SkipSpace();
                    Statement(step.Else);
                }
                steps.Add(step);
            }
            else if (n.IsWord("DECLARE"))
            {
                int end = End(i);
                foreach (List<Node> declaration in TSqlLexer.SplitCommas(s.GetRange(i + 1, end - i - 1)))
                {
                    List<Node> d = TSqlLexer.Trim(declaration);
                    int eq = d.FindIndex(x => x.IsOp("="));
                    List<Node> typeNodes = d.GetRange(1, (eq < 0 ? d.Count : eq) - 1).Where(x => !x.IsWord("AS")).ToList();
                    VariableStep step = new VariableStep { Name = d[0].Text.Substring(1), Type = TSqlType.Parse(typeNodes) };
                    declared[step.Name] = step.Type;
                    if (eq >= 0) step.Value = TSqlRewriter.Select(TSqlLexer.Render(d.Skip(eq + 1)), TSqlLexer.Render(typeNodes));
                    steps.Add(step);
                }
                i = end;
            }
            else if (n.IsWord("SET") && next >= 0 && s[next].Kind == NodeKind.Variable)
            {
                int end = End(i);
                int eq = TSqlLexer.Next(s, next);
                if (eq < 0 || !s[eq].IsOp("=")) throw new NotSupportedException("T-SQL: " + TSqlLexer.Render(s.GetRange(i, end - i)));
                string name = s[next].Text.Substring(1);
                string value = TSqlLexer.Render(s.GetRange(eq + 1, end - eq - 1)).Trim();
                declared.TryGetValue(name, out TSqlType type);
                VariableStep step = new VariableStep { Name = name, Type = type };
                if (value.Replace(" ", "").Equals("SCOPE_IDENTITY()", StringComparison.OrdinalIgnoreCase))
                {
                    SqlStep insert = steps.LastOrDefault() as SqlStep;
                    // Here SCOPE_IDENTITY() must come right after an INSERT in this batch, or the
                    // batch throws. SQL Server gives the last identity inserted in the scope, or
                    // NULL when there is none.
                    if (insert == null || !insert.Sql.StartsWith("INSERT", StringComparison.OrdinalIgnoreCase))
                        throw new NotSupportedException("T-SQL: SCOPE_IDENTITY() that does not follow an INSERT");
                    insert.ReturnsIdentity = true;
                    step.ScopeIdentity = true;
                }
                else step.Value = TSqlRewriter.Select(value, type == null ? null : TypeText(type));
                steps.Add(step);
                i = end;
            }
            else if (n.IsWord("SET"))
            {
                int end = End(i);
                string option = s[next].Upper;
                string value = TSqlLexer.Render(s.GetRange(TSqlLexer.Next(s, next), end - TSqlLexer.Next(s, next))).Trim().ToLowerInvariant();
                // Of the SET options, only LANGUAGE has an effect, and only on the first day of
                // the week (7 for us_english or english, 1 otherwise). All other options are
                // dropped. SQL Server applies them, and its SET LANGUAGE also changes the date
                // format and the month and day names.
                if (option == "LANGUAGE") steps.Add(new SqlStep { Sql = "SET tsql.datefirst = '" + (value == "us_english" || value == "english" ? 7 : 1) + "'" });
                i = end;
            }
            else if (n.IsWord("USE"))
            {
                string database = s[next].Text.ToLowerInvariant();
                steps.Add(new SqlStep { Sql = "SET search_path = " + database + ", tsql, pg_catalog, public" });
                i = next + 1;
            }
            else
            {
                int end = End(i);
                steps.Add(new SqlStep { Sql = TSqlRewriter.Statement(s.GetRange(i, end - i)) });
                i = end;
            }
        }

        private static string TypeText(TSqlType t) => t.Name + (t.Arg == null ? "" : "(" + t.Arg + ")");

        /// <summary>Where the statement that starts at start ends: at ';', or where the next statement starts
        /// (T-SQL separates statements by nothing at all).</summary>
        private int End(int start)
        {
            string head = s[start].Upper;
            int cases = 0;
            bool set = false, rows = false;
            string prev = null;
            for (int j = start + 1; j < s.Count; j++)
            {
                Node n = s[j];
                if (n.IsOp(";")) return j;
                if (n.Kind != NodeKind.Word) { if (!n.IsSpace) prev = null; continue; }
                string w = n.Upper;
                if (w == "CASE") cases++;
                else if (w == "END" && cases > 0) cases--;
                else if (cases == 0)
                {
                    switch (w)
                    {
                        case "SELECT":
                            if (prev == "UNION" || prev == "ALL" || prev == "EXCEPT" || prev == "INTERSECT" || prev == "DISTINCT") break;
                            if ((head == "INSERT" || head == "WITH") && !rows) { rows = true; break; }
                            return j;
                        case "VALUES":
                            rows = true;
                            break;
                        case "SET":
                            if (head == "UPDATE" && !set) { set = true; break; }
                            return j;
                        case "INSERT": case "UPDATE": case "DELETE": case "DECLARE": case "IF": case "ELSE": case "BEGIN": case "END":
                        case "RETURN": case "DROP": case "CREATE": case "USE": case "COMMIT":
                            return j;
                    }
                }
                prev = w;
            }
            return s.Count;
        }
    }
}

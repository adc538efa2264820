// Part of the SQL Server stand-in (see MirolorDatabase): rewrites one T-SQL statement into PostgreSQL: names, TOP,
// functions, conversions, string aliases, FOR XML PATH, table hints, DDL types.
// Functions that PostgreSQL lacks are called in schema tsql (stubs/MirolorFramework/tsql.sql).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MirolorFramework.IDatabase
{
    internal static class TSqlRewriter
    {
        /// <summary>One statement (the nodes of its top level) as PostgreSQL text.</summary>
        public static string Statement(List<Node> s)
        {
            s = TSqlLexer.Trim(s);
            if (s.Count == 0) return "";
            if (s[0].IsWord("CREATE") && Word(s, TSqlLexer.Next(s, 0), "TABLE")) CreateTable(s);
            s = Rewrite(s);
            int first = TSqlLexer.Next(s, -1);
            int second = TSqlLexer.Next(s, first);
            if (first >= 0 && s[first].IsWord("DELETE") && !Word(s, second, "FROM")) s.Insert(second, Node.Raw("FROM "));
            if (first >= 0 && s[first].IsWord("INSERT") && !Word(s, second, "INTO")) s.Insert(second, Node.Raw("INTO "));
            if (first >= 0 && s[first].IsWord("UPDATE")) UnqualifySetTargets(s);
            return TSqlLexer.Render(s).Trim();
        }

        /// <summary>A T-SQL expression as PostgreSQL text, cast to a T-SQL type if one is given.</summary>
        public static string Select(string expression, string type = null)
        {
            string sql = type == null ? "SELECT (" + expression + ")" : "SELECT CAST((" + expression + ") AS " + type + ")";
            return Statement(TSqlLexer.Parse(sql));
        }

        /// <summary>Rewrites a sequence of nodes: the rules of its level, and its groups (subqueries, arguments) in turn.</summary>
        private static List<Node> Rewrite(List<Node> s)
        {
            Names(s);
            Hints(s);
            Functions(s);
            NullsOrder(s);
            ForXmlPath(s);
            Top(s);
            Aliases(s);
            UnaryPlus(s);
            Cases(s);
            return s;
        }

        private static bool Word(List<Node> s, int i, params string[] words) => At(s, i)?.IsWord(words) == true;

        private static Node At(List<Node> s, int i) => i >= 0 && i < s.Count ? s[i] : null;

        /// <summary>DB.dbo.X and DB..X -> db.X (PO -> po_db), dbo.X -> X, #temp -> temp.</summary>
        internal static void Names(List<Node> s)
        {
            for (int i = 0; i < s.Count; i++)
            {
                if (s[i].Kind != NodeKind.Word) continue;
                if (s[i].Text.StartsWith("#")) s[i].Text = s[i].Text.Substring(1);
                if (i > 0 && s[i - 1].IsOp(".")) continue;
                // the chain of parts a.b.c (an empty part for a..c)
                List<int> parts = new List<int> { i };
                int j = i;
                while (j + 1 < s.Count && s[j + 1].IsOp("."))
                {
                    if (j + 2 < s.Count && s[j + 2].Kind == NodeKind.Word) { parts.Add(j + 2); j += 2; }
                    else if (j + 2 < s.Count && s[j + 2].IsOp(".") && parts.Count == 1) { parts.Add(-1); j += 1; }
                    else break;
                }
                if (parts.Count >= 3 && (parts[1] < 0 || s[parts[1]].IsWord("dbo")))
                {
                    s[i].Text = s[i].IsWord("PO") ? "po_db" : s[i].Text.ToLowerInvariant();
                    s.RemoveRange(i + 1, parts[1] < 0 ? 1 : 2);
                }
                else if (parts.Count >= 2 && parts[1] > 0 && s[i].IsWord("dbo"))
                    s.RemoveRange(i, 2);
            }
        }

        /// <summary>WITH (NOLOCK) and COLLATE x are dropped.</summary>
        private static void Hints(List<Node> s)
        {
            for (int i = 0; i < s.Count; i++)
            {
                int next = TSqlLexer.Next(s, i);
                if (next < 0) break;
                // With WITH (NOLOCK) and the like dropped, PostgreSQL reads only committed rows,
                // where SQL Server reads uncommitted ones. With COLLATE x dropped, comparisons use
                // the database's own collation instead of x.
                if (s[i].IsWord("WITH") && s[next].Kind == NodeKind.Group && s[next].Items.All(n => n.IsSpace || n.IsOp(",")
                    || n.IsWord("NOLOCK", "READUNCOMMITTED", "READPAST", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "NOWAIT")))
                    s.RemoveRange(i, next - i + 1);
                else if (s[i].IsWord("COLLATE") && s[next].Kind == NodeKind.Word)
                    s.RemoveRange(i, next - i + 1);
            }
        }

        /// <summary>Function calls, CROSS APPLY, and the groups of this level, each rewritten in turn.</summary>
        private static void Functions(List<Node> s)
        {
            for (int i = 0; i < s.Count; i++)
            {
                Node n = s[i];
                int next = TSqlLexer.Next(s, i);
                if (n.Kind == NodeKind.Group)
                {
                    n.Items = Rewrite(n.Items);
                    continue;
                }
                if (n.IsWord("CROSS") && Word(s, next, "APPLY"))
                {
                    s.RemoveRange(i, next - i + 1);
                    s.Insert(i, Node.Raw("CROSS JOIN LATERAL"));
                    continue;
                }
                // geography::Parse(x).Lat / .Long
                if (n.IsWord("geography") && i + 5 < s.Count && s[i + 1].IsOp("::") && s[i + 2].IsWord("Parse") && s[i + 3].Kind == NodeKind.Group
                    && s[i + 4].IsOp(".") && s[i + 5].IsWord("Lat", "Long"))
                {
                    string f = s[i + 5].IsWord("Lat") ? "tsql.wkt_lat" : "tsql.wkt_long";
                    string arg = TSqlLexer.Render(Rewrite(s[i + 3].Items));
                    s.RemoveRange(i, 6);
                    s.Insert(i, Node.Raw(f + "(" + arg + ")"));
                    continue;
                }
                if (n.Kind != NodeKind.Word || next < 0 || s[next].Kind != NodeKind.Group || (i > 0 && s[i - 1].IsOp("."))) continue;
                string call = Call(n.Upper, s[next].Items);
                if (call == null)
                {
                    s[next].Items = Rewrite(s[next].Items);
                    i = next;
                    continue;
                }
                s.RemoveRange(i, next - i + 1);
                s.Insert(i, Node.Raw(call));
                if (n.IsWord("STRING_SPLIT")) TableAlias(s, i, "string_split", "value");
            }
        }

        /// <summary>The PostgreSQL text of a T-SQL function call, or null if the function needs no rewrite.</summary>
        private static string Call(string name, List<Node> group)
        {
            if (!Rewritten.Contains(name)) return null;
            switch (name)
            {
                case "CONVERT":
                    {
                        List<List<Node>> a = TSqlLexer.SplitCommas(group);
                        string style = a.Count > 2 ? Text(a[2]) : null;
                        return Conversion(TSqlType.Parse(a[0]), Text(a[1]), style);
                    }
                case "CAST":
                    {
                        int asAt = group.FindLastIndex(x => x.IsWord("AS"));
                        return Conversion(TSqlType.Parse(group.Skip(asAt + 1).ToList()), Text(group.Take(asAt).ToList()), null);
                    }
            }
            List<string> args = group.All(x => x.IsSpace) ? new List<string>() : TSqlLexer.SplitCommas(Rewrite(group)).Select(Text).ToList();
            switch (name)
            {
                // Within one transaction LOCALTIMESTAMP gives the transaction's start time at
                // every call, whereas SQL Server's GETDATE moves on from statement to statement.
                case "GETDATE": return "LOCALTIMESTAMP(3)";
                case "ISNULL": case "LEN": case "CHARINDEX": case "STR": case "FORMAT": case "ROUND": case "DAY": case "MONTH": case "YEAR":
                case "NEWID": case "SUBSTRING":
                    return "tsql." + name.ToLowerInvariant() + "(" + string.Join(", ", args) + ")";
                case "DATEADD": case "DATEDIFF": case "DATEPART": case "DATENAME":
                    return "tsql." + name.ToLowerInvariant() + "('" + DatePart(args[0]) + "', " + string.Join(", ", args.Skip(1)) + ")";
                // SQL Server's CHAR gives NULL for a code outside 0 to 255, while chr takes any
                // such number as a Unicode code point.
                case "CHAR": return "chr(" + args[0] + ")";
                // SQL Server's STUFF gives NULL when the start is zero, negative or past the end
                // of the string, or when the length is negative; overlay does not.
                case "STUFF": return "overlay(" + args[0] + " placing " + args[3] + " from " + args[1] + " for " + args[2] + ")";
                case "STRING_SPLIT": return "string_to_table(" + string.Join(", ", args) + ")";
            }
            return null;
        }

        private static readonly HashSet<string> Rewritten = new HashSet<string>
        {
            "CONVERT", "CAST", "GETDATE", "ISNULL", "LEN", "CHARINDEX", "STR", "FORMAT", "ROUND", "DAY", "NEWID", "SUBSTRING", "DATEADD",
            "DATEDIFF", "DATEPART", "DATENAME", "MONTH", "YEAR", "CHAR", "STUFF", "STRING_SPLIT"
        };

        private static string Text(List<Node> s) => TSqlLexer.Render(TSqlLexer.Trim(Rewrite(s)));

        /// <summary>CONVERT(type, x[, style]) and CAST(x AS type), with SQL Server's conversion rules.</summary>
        private static string Conversion(TSqlType type, string x, string style)
        {
            switch (type.Name)
            {
                case "NVARCHAR": case "VARCHAR":
                    {
                        bool max = string.Equals(type.Arg, "max", StringComparison.OrdinalIgnoreCase);
                        string length = max ? "0" : type.Arg ?? "30";
                        if (style == null) return "tsql.to_varchar(" + x + ", " + length + ")";
                        return max ? "tsql.style_text(" + x + ", " + style + ")" : "left(tsql.style_text(" + x + ", " + style + "), " + length + ")";
                    }
                case "INT":
                    return "tsql.to_int(" + x + ")";
                case "DATETIME":
                    return "tsql.to_datetime(" + x + (style == null ? "" : ", " + style) + ")";
                case "DATE":
                    return style == null ? "CAST(" + x + " AS date)" : "CAST(tsql.to_datetime(" + x + ", " + style + ") AS date)";
            }
            return "CAST(" + x + " AS " + type.ToPostgres(30) + ")";
        }

        /// <summary>A T-SQL datepart (DAY, DW, ...) by its full name, as tsql.dateadd/datediff/datepart/datename take it.</summary>
        private static string DatePart(string part)
        {
            string name = part.Trim().Trim('\'').ToLowerInvariant();
            return name == "dw" ? "weekday" : name;
        }

        /// <summary>A set-returning function in FROM gets a column name for its values: f(..) [AS] a -> f(..) AS a(value).</summary>
        private static void TableAlias(List<Node> s, int i, string defaultAlias, string column)
        {
            int next = TSqlLexer.Next(s, i);
            if (Word(s, next, "AS")) next = TSqlLexer.Next(s, next);
            if (next >= 0 && s[next].Kind == NodeKind.Word && !IsClauseWord(s[next]))
                s[next] = Node.Raw(s[next].Text + "(" + column + ")");
            else
                s.Insert(i + 1, Node.Raw(" AS " + defaultAlias + "(" + column + ")"));
        }

        private static bool IsClauseWord(Node n) => n.IsWord("WHERE", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "ON", "GROUP", "ORDER",
            "HAVING", "UNION", "EXCEPT", "INTERSECT", "FOR", "OPTION", "WITH");

        /// <summary>(SELECT a + ',' ... [ORDER BY o] FOR XML PATH('')) -> string_agg over the same rows, in the same order.</summary>
        private static void ForXmlPath(List<Node> s)
        {
            int select = TSqlLexer.Next(s, -1);
            int forAt = s.FindIndex(n => n.IsWord("FOR"));
            if (select < 0 || !s[select].IsWord("SELECT") || forAt < 0) return;
            int xml = TSqlLexer.Next(s, forAt), path = TSqlLexer.Next(s, xml), arg = TSqlLexer.Next(s, path);
            if (!Word(s, xml, "XML") || !Word(s, path, "PATH") || arg < 0 || s[arg].Kind != NodeKind.Group) return;
            if (s[arg].Items.Any(n => !n.IsSpace && !(n.Kind == NodeKind.String && n.Text == "''")) || TSqlLexer.Next(s, arg) >= 0)
                throw new NotSupportedException("T-SQL: FOR XML other than PATH('')");
            int from = s.FindIndex(select, n => n.IsWord("FROM"));
            int order = s.FindIndex(select, n => n.IsWord("ORDER"));
            int end = from < 0 ? forAt : from;
            List<string> items = TSqlLexer.SplitCommas(s.GetRange(select + 1, end - select - 1)).Select(item =>
            {
                item = TSqlLexer.Trim(item);
                int last = item.Count - 1;
                int prev = TSqlLexer.Prev(item, last);
                if (prev >= 0 && item[prev].IsWord("AS")) item = TSqlLexer.Trim(item.Take(prev).ToList());
                else if (last > 0 && item[last].Text == "\"text()\"") item = TSqlLexer.Trim(item.Take(last).ToList());
                return TSqlLexer.Render(item);
            }).ToList();
            string rows = from < 0 ? "" : TSqlLexer.Render(s.GetRange(from, (order < 0 ? forAt : order) - from));
            string orderBy = order < 0 ? "" : TSqlLexer.Render(s.GetRange(order, forAt - order)).Trim();
            string value = items.Count == 1 ? items[0] : "concat(" + string.Join(", ", items) + ")";
            // FOR XML PATH('') writes &, < and > in the values as &amp;, &lt; and &gt;, while
            // string_agg joins the values as they are.
            string sql = "SELECT string_agg(q.v::text, '' ORDER BY q.n) FROM (SELECT " + value + " AS v, row_number() OVER (" + orderBy + ") AS n "
                + rows + ") AS q";
            s.Clear();
            s.Add(Node.Raw(sql));
        }

        /// <summary>ORDER BY sorts NULLs as SQL Server does: first when ascending, last when descending.</summary>
        private static void NullsOrder(List<Node> s)
        {
            for (int order = s.Count - 1; order >= 0; order--)
            {
                if (!s[order].IsWord("ORDER") || !Word(s, TSqlLexer.Next(s, order), "BY")) continue;
                int by = TSqlLexer.Next(s, order);
                int end = s.FindIndex(by, n => n.IsWord("FOR", "OFFSET", "OPTION", "UNION", "EXCEPT", "INTERSECT"));
                for (int i = (end < 0 ? s.Count : end) - 1; i > by; i--)
                {
                    while (i > by && s[i].IsSpace) i--;
                    if (i == by) break;
                    s.Insert(i + 1, Node.Raw(s[i].IsWord("DESC") ? " NULLS LAST" : " NULLS FIRST"));
                    while (i > by && !s[i].IsOp(",")) i--;
                }
            }
        }

        /// <summary>SELECT [DISTINCT] TOP n ... -> SELECT ... LIMIT n at the end of the same query block;
        /// a block that is one branch of a UNION is put in parentheses.</summary>
        private static void Top(List<Node> s)
        {
            List<int> setOps = new List<int>();
            for (int i = 0; i < s.Count; i++)
                if (s[i].IsWord("UNION", "EXCEPT", "INTERSECT")) setOps.Add(i);
            for (int b = setOps.Count; b >= 0; b--)
            {
                int start = b == 0 ? 0 : setOps[b - 1] + 1;
                int end = b == setOps.Count ? s.Count : setOps[b];
                int select = s.FindIndex(start, end - start, n => n.IsWord("SELECT"));
                if (select < 0) continue;
                int top = TSqlLexer.Next(s, select);
                if (Word(s, top, "DISTINCT", "ALL")) top = TSqlLexer.Next(s, top);
                if (!Word(s, top, "TOP")) continue;
                int count = TSqlLexer.Next(s, top);
                string n = s[count].Kind == NodeKind.Group ? TSqlLexer.Render(s[count].Items).Trim() : s[count].Text;
                int last = TSqlLexer.Prev(s, end);
                s.Insert(last + 1, Node.Raw(" LIMIT " + n));
                s.RemoveRange(top, count - top + 1);
                if (setOps.Count > 0)
                {
                    last = last - (count - top + 1) + 1;
                    List<Node> block = s.GetRange(select, last - select + 1);
                    s.RemoveRange(select, last - select + 1);
                    s.Insert(select, Node.Group(block));
                }
            }
        }

        /// <summary>AS 'alias' -> AS alias.</summary>
        private static void Aliases(List<Node> s)
        {
            for (int i = 0; i < s.Count; i++)
            {
                int next = TSqlLexer.Next(s, i);
                if (s[i].IsWord("AS") && next >= 0 && s[next].Kind == NodeKind.String)
                {
                    string name = s[next].Text.Substring(1, s[next].Text.Length - 2).Replace("''", "'");
                    bool plain = name.Length > 0 && (char.IsLetter(name[0]) || name[0] == '_') && name.All(c => char.IsLetterOrDigit(c) || c == '_');
                    s[next] = Node.Raw(plain ? name : "\"" + name.Replace("\"", "\"\"") + "\"");
                }
            }
        }

        /// <summary>A unary + (THEN + ' - ' + x) is dropped: PostgreSQL has none for strings.</summary>
        private static void UnaryPlus(List<Node> s)
        {
            for (int i = 0; i < s.Count; i++)
            {
                if (!s[i].IsOp("+")) continue;
                int prev = TSqlLexer.Prev(s, i);
                if (prev < 0 || s[prev].Kind == NodeKind.Op || s[prev].IsWord("THEN", "ELSE", "WHEN", "SELECT", "WHERE", "AND", "OR", "NOT", "RETURN",
                    "ON", "IS", "IN", "LIKE", "BETWEEN", "CASE", "DISTINCT", "SET", "VALUES"))
                    s.RemoveAt(i--);
            }
        }

        /// <summary>CASE expressions of this level. CASE WHEN @p IS NULL THEN x ELSE @p END -> COALESCE(@p, x), where PostgreSQL can
        /// type the parameter. A result '' beside results of another type becomes that type's empty value (0, 1900-01-01),
        /// as SQL Server converts it: tsql.empty(CASE WHEN false THEN other END).</summary>
        private static void Cases(List<Node> s)
        {
            for (int i = s.Count - 1; i >= 0; i--)
            {
                if (!s[i].IsWord("CASE")) continue;
                List<List<Node>> results = new List<List<Node>>(), conditions = new List<List<Node>>();
                List<Node> part = null;
                int depth = 0, end = i + 1;
                for (; end < s.Count; end++)
                {
                    Node n = s[end];
                    if (n.IsWord("CASE")) depth++;
                    if (n.IsWord("END") && depth-- == 0) break;
                    if (depth == 0 && n.IsWord("WHEN")) conditions.Add(part = new List<Node>());
                    else if (depth == 0 && n.IsWord("THEN", "ELSE")) results.Add(part = new List<Node>());
                    else part?.Add(n);
                }
                if (end >= s.Count) throw new FormatException("T-SQL: CASE without END");
                results = results.Select(TSqlLexer.Trim).ToList();
                conditions = conditions.Select(TSqlLexer.Trim).ToList();
                if (conditions.Count == 1 && results.Count == 2 && results[1].Count == 1 && results[1][0].Kind == NodeKind.Variable
                    && conditions[0].Count == 5 && conditions[0][0].Text == results[1][0].Text && conditions[0][2].IsWord("IS") && conditions[0][4].IsWord("NULL"))
                {
                    string coalesce = "COALESCE(" + results[1][0].Text + ", " + TSqlLexer.Render(results[0]) + ")";
                    s.RemoveRange(i, end - i + 1);
                    s.Insert(i, Node.Raw(coalesce));
                    continue;
                }
                List<Node> other = results.FirstOrDefault(r => !(r.Count == 1 && (r[0].Kind == NodeKind.String || r[0].Kind == NodeKind.Variable || r[0].IsWord("NULL"))));
                if (other == null) continue;
                foreach (List<Node> r in results.Where(r => r.Count == 1 && r[0].Kind == NodeKind.String && r[0].Text == "''"))
                    s[s.IndexOf(r[0], i)] = Node.Raw("tsql.empty(CASE WHEN false THEN " + TSqlLexer.Render(other) + " END)");
            }
        }

        /// <summary>UPDATE T SET T.c = ... -> SET c = ....</summary>
        private static void UnqualifySetTargets(List<Node> s)
        {
            int set = s.FindIndex(n => n.IsWord("SET"));
            if (set < 0) return;
            bool target = true;
            for (int i = set + 1; i < s.Count; i++)
            {
                if (s[i].IsWord("WHERE", "FROM", "OUTPUT")) break;
                if (s[i].IsOp(",")) { target = true; continue; }
                if (s[i].IsSpace) continue;
                if (target && s[i].Kind == NodeKind.Word && i + 2 < s.Count && s[i + 1].IsOp(".") && s[i + 2].Kind == NodeKind.Word)
                {
                    // a.b.c = : keep only the column
                    int col = i + 2;
                    while (col + 2 < s.Count && s[col + 1].IsOp(".") && s[col + 2].Kind == NodeKind.Word) col += 2;
                    s.RemoveRange(i, col - i);
                }
                target = false;
            }
        }

        /// <summary>CREATE TABLE [#]T (columns): SQL Server column types and IDENTITY as PostgreSQL's; a trailing comma dropped.</summary>
        private static void CreateTable(List<Node> s)
        {
            int table = TSqlLexer.Next(s, 0);
            int name = TSqlLexer.Next(s, table);
            if (s[name].Kind == NodeKind.Word && s[name].Text.StartsWith("#")) s.Insert(table, Node.Raw("TEMP "));
            int group = s.FindIndex(n => n.Kind == NodeKind.Group);
            if (group < 0) return;
            List<List<Node>> defs = TSqlLexer.SplitCommas(s[group].Items).Where(d => d.Any(n => !n.IsSpace)).ToList();
            List<Node> items = new List<Node>();
            foreach (List<Node> def in defs)
            {
                if (items.Count > 0) items.Add(new Node(NodeKind.Op, ","));
                items.AddRange(ColumnDefinition(def));
            }
            s[group].Items = items;
            // ON [PRIMARY] and the like after the column list
            int on = s.FindIndex(group, n => n.IsWord("ON", "TEXTIMAGE_ON"));
            if (on > 0) s.RemoveRange(on, s.Count - on);
        }

        private static List<Node> ColumnDefinition(List<Node> def)
        {
            int name = TSqlLexer.Next(def, -1);
            def.RemoveAll(n => n.IsWord("CLUSTERED", "NONCLUSTERED"));
            if (def[name].IsWord("CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "INDEX")) return def;
            int type = TSqlLexer.Next(def, name);
            int typeEnd = TSqlLexer.Next(def, type);
            bool sized = typeEnd >= 0 && def[typeEnd].Kind == NodeKind.Group;
            TSqlType t = TSqlType.Parse(def.GetRange(type, (sized ? typeEnd : type) - type + 1));
            def.RemoveRange(type, (sized ? typeEnd : type) - type + 1);
            def.Insert(type, Node.Raw(t.ToPostgres(1)));
            int identity = def.FindIndex(n => n.IsWord("IDENTITY"));
            if (identity >= 0)
            {
                int args = TSqlLexer.Next(def, identity);
                // SQL Server's IDENTITY refuses explicit values in INSERT unless IDENTITY_INSERT
                // is on, while GENERATED BY DEFAULT takes them.
                string generated = "GENERATED BY DEFAULT AS IDENTITY";
                if (args >= 0 && def[args].Kind == NodeKind.Group)
                {
                    List<string> a = TSqlLexer.SplitCommas(def[args].Items).Select(x => TSqlLexer.Render(x).Trim()).ToList();
                    if (a.Count == 2 && (a[0] != "1" || a[1] != "1")) generated += " (START WITH " + a[0] + " INCREMENT BY " + a[1] + ")";
                    def.RemoveRange(identity, args - identity + 1);
                }
                else def.RemoveAt(identity);
                def.Insert(identity, Node.Raw(generated));
            }
            return def;
        }
    }

    /// <summary>A T-SQL data type: its name and the text of its parentheses (length, precision), if any.</summary>
    internal sealed class TSqlType
    {
        public string Name;
        public string Arg;

        public static TSqlType Parse(List<Node> s)
        {
            s = TSqlLexer.Trim(s);
            if (s.Count == 0 || s[0].Kind != NodeKind.Word) throw new FormatException("T-SQL: type expected: " + TSqlLexer.Render(s));
            Node group = s.FirstOrDefault(n => n.Kind == NodeKind.Group);
            return new TSqlType { Name = s[0].Upper, Arg = group == null ? null : TSqlLexer.Render(group.Items).Replace(" ", "") };
        }

        /// <summary>The PostgreSQL type; a string type without length gets defaultLength (1 in DDL, 30 in CAST/CONVERT).</summary>
        public string ToPostgres(int defaultLength)
        {
            bool max = string.Equals(Arg, "max", StringComparison.OrdinalIgnoreCase);
            switch (Name)
            {
                case "INT": return "integer";
                // In SQL Server, FLOAT(n) with n from 1 to 24 is a 4-byte real, but every FLOAT
                // becomes double precision here, whatever its Arg.
                case "FLOAT": return "double precision";
                case "NVARCHAR": case "VARCHAR": return max ? "text" : "varchar(" + (Arg ?? defaultLength.ToString(CultureInfo.InvariantCulture)) + ")";
                // SQL Server's datetime rounds times to .000, .003 or .007 seconds, while
                // timestamp(3) keeps every millisecond, so a stored time can differ from SQL
                // Server's by a millisecond or two.
                case "DATETIME": return "timestamp(3)";
            }
            return Name.ToLowerInvariant() + (Arg == null ? "" : "(" + Arg + ")");
        }
    }
}

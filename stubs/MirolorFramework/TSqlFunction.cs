// Part of the SQL Server stand-in (see MirolorDatabase): CREATE FUNCTION in its two plain T-SQL forms, as a
// PostgreSQL SQL-language function (parameters @p become $n):
//   CREATE FUNCTION f(@p type, ...) RETURNS type AS BEGIN RETURN expr END
//   CREATE FUNCTION f(@p type, ...) RETURNS @t TABLE (columns) AS BEGIN INSERT INTO @t [(columns)] SELECT ... RETURN END
using System;
using System.Collections.Generic;
using System.Linq;

namespace MirolorFramework.IDatabase
{
    internal static class TSqlFunction
    {
        public static string Translate(List<Node> s)
        {
            int function = s.FindIndex(n => n.IsWord("FUNCTION"));
            bool replace = s.Take(function).Any(n => n.IsWord("ALTER"));
            int parameters = s.FindIndex(function, n => n.Kind == NodeKind.Group);
            int returns = s.FindIndex(parameters, n => n.IsWord("RETURNS"));
            int asAt = s.FindIndex(returns, n => n.IsWord("AS"));
            if (parameters < 0 || returns < 0 || asAt < 0) throw new FormatException("T-SQL: CREATE FUNCTION name(...) RETURNS ... AS ... expected");

            List<Node> nameNodes = TSqlLexer.Trim(s.GetRange(function + 1, parameters - function - 1));
            TSqlRewriter.Names(nameNodes);
            List<string> names = new List<string>();
            List<string> signature = new List<string>();
            foreach (List<Node> p in TSqlLexer.SplitCommas(s[parameters].Items).Select(TSqlLexer.Trim).Where(p => p.Count > 0))
            {
                names.Add(p[0].Text);
                int eq = p.FindIndex(x => x.IsOp("="));
                TSqlType type = TSqlType.Parse(p.Skip(1).Take((eq < 0 ? p.Count : eq) - 1).Where(x => !x.IsWord("AS")).ToList());
                signature.Add(p[0].Text.Substring(1) + " " + type.ToPostgres(1));
            }
            List<Node> body = TSqlLexer.Trim(s.Skip(asAt + 1).ToList());
            Parameters(body, names);

            List<Node> result = TSqlLexer.Trim(s.GetRange(returns + 1, asAt - returns - 1));
            string resultType, sql;
            if (result.Count > 0 && result[0].Kind == NodeKind.Variable)
            {
                // RETURNS @t TABLE (columns): the body is INSERT INTO @t [(columns)] SELECT ... RETURN
                Node columns = result.First(n => n.Kind == NodeKind.Group);
                resultType = "TABLE (" + string.Join(", ", TSqlLexer.SplitCommas(columns.Items).Select(TSqlLexer.Trim).Where(c => c.Count > 0)
                    .Select(c => c[0].Text + " " + TSqlType.Parse(c.Skip(1).ToList()).ToPostgres(1))) + ")";
                int insert = body.FindIndex(n => n.IsWord("INSERT"));
                int target = body.FindIndex(insert, n => n.Kind == NodeKind.Variable && n.Text == result[0].Text);
                int rows = TSqlLexer.Next(body, target);
                if (body[rows].Kind == NodeKind.Group) rows = TSqlLexer.Next(body, rows);
                int end = body.FindIndex(rows, n => n.IsWord("RETURN"));
                if (insert < 0 || target < 0 || end < 0) throw new NotSupportedException("T-SQL: table function body other than INSERT INTO @t SELECT ... RETURN");
                sql = TSqlRewriter.Statement(body.GetRange(rows, end - rows));
            }
            else
            {
                // RETURNS type: the body is BEGIN RETURN expression END
                resultType = TSqlType.Parse(result).ToPostgres(1);
                int ret = body.FindIndex(n => n.IsWord("RETURN"));
                int end = body.FindLastIndex(n => n.IsWord("END"));
                if (ret < 0 || end < ret) throw new NotSupportedException("T-SQL: scalar function body other than BEGIN RETURN expression END");
                List<Node> select = new List<Node> { new Node(NodeKind.Word, "SELECT"), new Node(NodeKind.Space, " ") };
                select.AddRange(body.GetRange(ret + 1, end - ret - 1));
                sql = TSqlRewriter.Statement(select);
            }
            return (replace ? "CREATE OR REPLACE FUNCTION " : "CREATE FUNCTION ") + TSqlLexer.Render(nameNodes) + "(" + string.Join(", ", signature)
                + ")\nRETURNS " + resultType + " LANGUAGE sql STABLE AS $function$\n" + sql + "\n$function$";
        }

        /// <summary>The function's parameters @p, in the body and its subqueries, as $1, $2, ...</summary>
        private static void Parameters(List<Node> s, List<string> names)
        {
            for (int i = 0; i < s.Count; i++)
            {
                if (s[i].Kind == NodeKind.Group) Parameters(s[i].Items, names);
                int index = s[i].Kind == NodeKind.Variable ? names.FindIndex(n => string.Equals(n, s[i].Text, StringComparison.OrdinalIgnoreCase)) : -1;
                if (index >= 0) s[i] = Node.Raw("$" + (index + 1));
            }
        }
    }
}

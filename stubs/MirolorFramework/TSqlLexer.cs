// Part of the SQL Server stand-in (see MirolorDatabase): splits T-SQL text into tokens and nests them by
// parentheses, so that the translator's rules see string literals, identifiers and subqueries as whole nodes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MirolorFramework.IDatabase
{
    internal enum NodeKind { Space, String, Number, Word, Variable, Op, Group, Raw }

    /// <summary>A token, a parenthesised group of nodes, or a piece of already translated text (Raw).</summary>
    internal sealed class Node
    {
        public NodeKind Kind;
        public string Text;
        public List<Node> Items;

        public Node(NodeKind kind, string text) { Kind = kind; Text = text; }

        public static Node Group(List<Node> items) => new Node(NodeKind.Group, null) { Items = items };
        public static Node Raw(string text) => new Node(NodeKind.Raw, text);

        public bool IsWord(params string[] words) => Kind == NodeKind.Word && words.Any(w => string.Equals(w, Text, StringComparison.OrdinalIgnoreCase));
        public bool IsOp(string op) => Kind == NodeKind.Op && Text == op;
        public bool IsSpace => Kind == NodeKind.Space;
        public string Upper => Text?.ToUpperInvariant();

        public override string ToString() => Kind == NodeKind.Group ? "(" + TSqlLexer.Render(Items) + ")" : Text;
    }

    internal static class TSqlLexer
    {
        /// <summary>Tokens nested by parentheses. Comments become white space; [x] and "x" become words; N'..' becomes '..'.</summary>
        public static List<Node> Parse(string sql)
        {
            Stack<List<Node>> open = new Stack<List<Node>>();
            List<Node> current = new List<Node>();
            foreach (Node token in Tokenize(sql))
            {
                if (token.IsOp("("))
                {
                    open.Push(current);
                    current = new List<Node>();
                }
                else if (token.IsOp(")"))
                {
                    if (open.Count == 0) throw new FormatException("T-SQL: unbalanced ')'");
                    Node group = Node.Group(current);
                    current = open.Pop();
                    current.Add(group);
                }
                else current.Add(token);
            }
            if (open.Count > 0) throw new FormatException("T-SQL: unbalanced '('");
            return current;
        }

        private static IEnumerable<Node> Tokenize(string s)
        {
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                    yield return new Node(NodeKind.Space, s.Substring(start, i - start));
                }
                else if (c == '-' && At(s, i + 1) == '-')
                {
                    while (i < s.Length && s[i] != '\n') i++;
                    yield return new Node(NodeKind.Space, " ");
                }
                else if (c == '/' && At(s, i + 1) == '*')
                {
                    int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? s.Length : end + 2;
                    yield return new Node(NodeKind.Space, " ");
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && At(s, i + 1) == '\''))
                {
                    if (c != '\'') start = ++i;
                    i++;
                    while (i < s.Length && !(s[i] == '\'' && At(s, i + 1) != '\''))
                        i += s[i] == '\'' ? 2 : 1;
                    if (i >= s.Length) throw new FormatException("T-SQL: unterminated string literal");
                    i++;
                    yield return new Node(NodeKind.String, s.Substring(start, i - start));
                }
                else if (c == '[' || c == '"')
                {
                    // The name ends at the first ] or ", so ]] or "" inside a quoted name is not
                    // read as an escaped quote character, as SQL Server reads it.
                    int end = s.IndexOf(c == '[' ? ']' : '"', i + 1);
                    if (end < 0) throw new FormatException("T-SQL: unterminated quoted identifier");
                    i = end + 1;
                    yield return new Node(NodeKind.Word, Identifier(s.Substring(start + 1, end - start - 1)));
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(s, i + 1))))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < s.Length && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(At(s, i + 1)) || ((At(s, i + 1) == '-' || At(s, i + 1) == '+') && char.IsDigit(At(s, i + 2)))))
                    {
                        i += 2;
                        while (i < s.Length && char.IsDigit(s[i])) i++;
                    }
                    yield return new Node(NodeKind.Number, s.Substring(start, i - start));
                }
                else if (IsWordChar(c) || c == '@' || c == '#')
                {
                    i++;
                    while (i < s.Length && (IsWordChar(s[i]) || char.IsDigit(s[i]) || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                    string text = s.Substring(start, i - start);
                    // Names that start with @@, such as @@ROWCOUNT, come out as variables here,
                    // although SQL Server treats them as system functions.
                    yield return new Node(c == '@' ? NodeKind.Variable : NodeKind.Word, text);
                }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                    string op = two == "<>" || two == "<=" || two == ">=" || two == "!=" || two == "::" || two == "||" ? two : c.ToString();
                    i += op.Length;
                    yield return new Node(NodeKind.Op, op);
                }
            }
        }

        private static char At(string s, int i) => i < s.Length ? s[i] : '\0';
        private static bool IsWordChar(char c) => char.IsLetter(c) || c == '_';

        /// <summary>A [bracketed] name as a PostgreSQL identifier: plain if it can be, else double-quoted in lower case.</summary>
        private static string Identifier(string name)
        {
            bool plain = name.Length > 0 && IsWordChar(name[0]) && name.All(ch => IsWordChar(ch) || char.IsDigit(ch))
                && !Reserved.Contains(name.ToUpperInvariant());
            return plain ? name : "\"" + name.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
        }

        /// <summary>PostgreSQL's reserved words that SQL Server lets through as column names.</summary>
        private static readonly HashSet<string> Reserved = new HashSet<string>
        {
            "ANALYSE", "ANALYZE", "ARRAY", "ASYMMETRIC", "BOTH", "CAST", "COLLATION", "CONCURRENTLY", "DO", "FREEZE", "ILIKE",
            "ISNULL", "LATERAL", "LEADING", "LIMIT", "LOCALTIME", "LOCALTIMESTAMP", "NOTNULL", "OFFSET", "ONLY", "OVERLAPS", "PLACING",
            "RETURNING", "SIMILAR", "SYMMETRIC", "TRAILING", "VARIADIC", "VERBOSE", "WINDOW"
        };

        public static string Render(IEnumerable<Node> nodes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Node n in nodes) sb.Append(n);
            return sb.ToString();
        }

        /// <summary>Index of the next node after i that is not white space, or -1.</summary>
        public static int Next(List<Node> s, int i)
        {
            for (int j = i + 1; j < s.Count; j++)
                if (!s[j].IsSpace) return j;
            return -1;
        }

        /// <summary>Index of the previous node before i that is not white space, or -1.</summary>
        public static int Prev(List<Node> s, int i)
        {
            for (int j = i - 1; j >= 0; j--)
                if (!s[j].IsSpace) return j;
            return -1;
        }

        /// <summary>The nodes split at the commas of this level.</summary>
        public static List<List<Node>> SplitCommas(List<Node> s)
        {
            List<List<Node>> parts = new List<List<Node>> { new List<Node>() };
            foreach (Node n in s)
            {
                if (n.IsOp(",")) parts.Add(new List<Node>());
                else parts[parts.Count - 1].Add(n);
            }
            return parts;
        }

        public static List<Node> Trim(List<Node> s)
        {
            int a = 0, b = s.Count;
            while (a < b && s[a].IsSpace) a++;
            while (b > a && s[b - 1].IsSpace) b--;
            return s.GetRange(a, b - a);
        }
    }
}

// Part of the XPO stand-in: T-SQL forms of the raw SQL that MariaDB writes otherwise, carried over to MariaDB's form
// with the same meaning. No statement's logic is changed: a batch keeps its statements, conditions and order.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Xpo
{
    static class TSql
    {
        static readonly Regex Token = new Regex(
            @"'(?:[^']|'')*'|\[[^\]]*\]|""[^""]*""|--[^\n]*|/\*.*?\*/|(?<w>[A-Za-z_@#][\w@#$.]*)|(?<n>\d+(?=AS\b))|\d[\w.]*|\s+|.",
            RegexOptions.Singleline | RegexOptions.IgnoreCase);

        /// <summary>
        /// T-SQL's ISNULL(a, b) is MariaDB's IFNULL(a, b) (MariaDB's ISNULL takes one argument); T-SQL's LEN(x), the
        /// length without trailing blanks, is MariaDB's CHAR_LENGTH(RTRIM(x)); and a number that runs into AS
        /// (<c>SELECT 1AS k</c>, which T-SQL reads as <c>1 AS k</c>) gets the space that MariaDB needs, since there a
        /// name may begin with digits.
        /// </summary>
        internal static string Forms(string sql)
        {
            var tokens = Tokens(sql);
            var text = new StringBuilder();
            var lens = new Stack<bool>();   // per open bracket: whether it opens a LEN
            for (var i = 0; i < tokens.Count; i++)
            {
                var t = tokens[i];
                var open = tokens.FindIndex(i + 1, n => !n.Blank);
                var call = open >= 0 && tokens[open].Text == "(";
                if (t.Word == "ISNULL" && call) text.Append("IFNULL");
                else if (t.Word == "LEN" && call)
                {
                    text.Append("CHAR_LENGTH(RTRIM(");
                    lens.Push(true);
                    i = open;
                }
                else if (t.Text == "(")
                {
                    text.Append(t.Text);
                    lens.Push(false);
                }
                else if (t.Text == ")") text.Append(lens.Count > 0 && lens.Pop() ? "))" : ")");
                else text.Append(t.Number ? t.Text + " " : t.Text);
            }
            return text.ToString();
        }

        /// <summary>
        /// A batch of several statements: T-SQL lets them follow one another without separators and runs
        /// <c>IF cond statement</c> and <c>IF cond BEGIN … END</c> anywhere in it; MariaDB needs ";" after each
        /// statement and runs <c>IF cond THEN … END IF</c> in a compound statement (<c>BEGIN NOT ATOMIC … END</c>).
        /// A single statement without IF stays as it is, but for <see cref="UpdateFrom"/>.
        /// </summary>
        internal static string Batch(string sql)
        {
            var tokens = Tokens(sql);
            var pos = 0;
            var compound = false;
            var items = new List<string>();
            while (Next(tokens, ref pos) != null)
                items.Add(Item(tokens, ref pos, ref compound));
            if (items.Count <= 1 && !compound) return UpdateFrom(sql);
            var batch = string.Join("\n", items);
            return compound ? "BEGIN NOT ATOMIC\n" + batch + "\nEND" : batch;
        }

        sealed class Tok
        {
            public string Text;
            public string Word;
            public bool Number;
            public bool Blank => Text.Trim().Length == 0 || Text.StartsWith("--") || Text.StartsWith("/*");
        }

        static List<Tok> Tokens(string sql) => Token.Matches(sql).Cast<Match>().Select(m => new Tok
        {
            Text = m.Value, Word = m.Groups["w"].Success ? m.Value.ToUpperInvariant() : null, Number = m.Groups["n"].Success
        }).ToList();

        /// <summary>The next token that is neither blank nor a separator, or null at the end.</summary>
        static Tok Next(List<Tok> tokens, ref int pos)
        {
            while (pos < tokens.Count && (tokens[pos].Blank || tokens[pos].Text == ";")) pos++;
            return pos < tokens.Count ? tokens[pos] : null;
        }

        /// <summary>An IF with its statement or BEGIN … END block, or one statement, each ended by ";".</summary>
        static string Item(List<Tok> tokens, ref int pos, ref bool compound)
        {
            if (tokens[pos].Word != "IF") return UpdateFrom(Statement(tokens, ref pos, tokens[pos].Word)) + ";";
            compound = true;
            pos++;
            var condition = Statement(tokens, ref pos, "IF");
            var body = new List<string>();
            if (Next(tokens, ref pos)?.Word == "BEGIN")
            {
                pos++;
                while (Next(tokens, ref pos) != null && tokens[pos].Word != "END")
                    body.Add(Item(tokens, ref pos, ref compound));
                pos++;
            }
            else if (Next(tokens, ref pos) != null)
                body.Add(Item(tokens, ref pos, ref compound));
            return "IF " + condition + " THEN\n" + string.Join("\n", body) + "\nEND IF;";
        }

        /// <summary>
        /// T-SQL's <c>UPDATE t SET … FROM t JOIN u ON … WHERE …</c> is MariaDB's <c>UPDATE t JOIN u ON … SET … WHERE …</c>:
        /// the FROM clause stands in the target's place. Any other statement stays as it is.
        /// </summary>
        static string UpdateFrom(string statement)
        {
            var tokens = Tokens(statement);
            int first = tokens.FindIndex(t => !t.Blank), set = -1, from = -1, where = -1, end = tokens.Count, depth = 0;
            for (var i = 0; i < tokens.Count; i++)
            {
                var t = tokens[i];
                if (t.Text == "(") depth++;
                else if (t.Text == ")") depth--;
                else if (depth != 0) continue;
                else if (t.Text == ";") { end = i; break; }
                else if (t.Word == "SET" && set < 0) set = i;
                else if (t.Word == "FROM" && set >= 0 && from < 0) from = i;
                else if (t.Word == "WHERE" && from >= 0 && where < 0) where = i;
            }
            if (first < 0 || tokens[first].Word != "UPDATE" || from < 0) return statement;
            if (where < 0) where = end;
            string Text(int start, int stop) => string.Concat(tokens.Skip(start).Take(stop - start).Select(t => t.Text)).Trim();
            return "UPDATE " + Text(from + 1, where) + " " + Text(set, from) + " " + Text(where, tokens.Count);
        }

        /// <summary>
        /// The tokens up to where the next statement begins (a top-level INSERT, UPDATE, DELETE, IF, BEGIN, an END that
        /// closes no CASE, a SELECT that is no part of this statement) or up to ";". Only statements that begin with
        /// INSERT, UPDATE, DELETE or SELECT, and IF conditions, are split; any other stays whole.
        /// </summary>
        static string Statement(List<Tok> tokens, ref int pos, string head)
        {
            var start = head == "IF" ? pos : pos++;
            int depth = 0, cases = 0;
            var source = false;
            string previous = null;
            var split = head == "IF" || head == "INSERT" || head == "UPDATE" || head == "DELETE" || head == "SELECT";
            for (; pos < tokens.Count; pos++)
            {
                var t = tokens[pos];
                if (t.Text == "(") depth++;
                else if (t.Text == ")") depth--;
                else if (t.Text == ";" && depth == 0) break;
                if (depth != 0 || t.Word == null) continue;
                if (split && Begins(t.Word, head, source, previous, cases)) break;
                if (t.Word == "CASE") cases++;
                else if (t.Word == "END") cases--;
                else if (t.Word == "SELECT" || t.Word == "VALUES") source = true;
                previous = t.Word;
            }
            var end = pos;
            while (end > start && tokens[end - 1].Blank) end--;
            return string.Concat(tokens.Skip(start).Take(end - start).Select(t => t.Text)).Trim();
        }

        static bool Begins(string word, string head, bool source, string previous, int cases)
        {
            switch (word)
            {
                case "INSERT": case "UPDATE": case "DELETE": case "IF": case "BEGIN":
                    return true;
                case "END":
                    return cases == 0;
                case "SELECT":
                    return previous != "UNION" && previous != "ALL" && previous != "EXCEPT" && previous != "INTERSECT"
                           && (head == "IF" || head == "UPDATE" || head == "DELETE" || head == "SELECT" || head == "INSERT" && source);
            }
            return false;
        }
    }
}

// Part of the System.Data.OleDb stand-in (see OleDb.cs): the Oracle SQL that MariaDB 10.11 in sql_mode=ORACLE
// lacks, rewritten before a Text command runs. Only the forms the code uses:
//   a (+) b             -> FROM <inner tables> CROSS JOIN ... LEFT JOIN <outer table> ON <its (+) conditions>
//   TO_CHAR(x, 'fm000') -> LPAD(ROUND(x), 3, '0')    (any 'fm0..0'; 'FM00V00' -> LPAD(ROUND(x * 100), 4, '0'))
//   TO_CHAR(x, 'fm999990D00') -> x with 2 decimals, D = the current culture's decimal separator
//   TO_CHAR(x)          -> CAST((x) + 0E0 AS CHAR)   (other formats, e.g. 'DD/MM/YY', go to MariaDB's TO_CHAR)
//   TRUNC(x[, n])       -> TRUNCATE(x, n or 0)       (numbers only: the code truncs no dates)
//   TO_NUMBER(x)        -> CAST(x AS DOUBLE)
//   PKG.VERSAO          -> PKG.VERSAO()              (a package constant; the stand-in package has a function)
//   PC_DST_CONTROLE_LOTE.F_VALIDADE_VIDAUTIL(a, b, c) -> (a, b, c, NULL): the code calls it with 3 or 4 arguments
//                       (Recebimento.cs); MariaDB has no defaults, so the stand-in function takes 4, a NULL product last
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace System.Data.OleDb
{
    internal static class OracleSql
    {
        const RegexOptions I = RegexOptions.IgnoreCase;

        // Binds: each '?' becomes @_p0, @_p1, ... (named, so the (+) rewrite may move them); marks = their count.
        internal static string Rewrite(string sql, MySqlConnection conn, out int marks)
        {
            string m = Mask(sql);
            var sb = new StringBuilder();
            marks = 0;
            for (int i = 0; i < sql.Length; i++)
                if (m[i] == '?') sb.Append("@_p").Append(marks++); else sb.Append(sql[i]);
            sql = OuterJoins(sb.ToString(), conn);
            sql = Calls(sql, "TO_CHAR", ToChar);
            sql = Calls(sql, "TRUNC", a => "TRUNCATE(" + a[0] + ", " + (a.Length > 1 ? a[1] : "0") + ")");
            sql = Calls(sql, "TO_NUMBER", a => "CAST(" + a[0] + " AS DOUBLE)");
            sql = Calls(sql, @"PC_DST_CONTROLE_LOTE\.F_VALIDADE_VIDAUTIL",
                a => "PC_DST_CONTROLE_LOTE.F_VALIDADE_VIDAUTIL(" + string.Join(", ", a) + (a.Length == 3 ? ", NULL" : "") + ")");
            m = Mask(sql);
            foreach (Match v in Regex.Matches(m, @"(?<![\w$#.])[A-Za-z_][\w$#]*\.VERSAO(?![\w$#]|\s*\()", I).Cast<Match>().Reverse())
                sql = sql.Insert(v.Index + v.Length, "()");
            return sql;
        }

        static string ToChar(string[] a)
        {
            if (a.Length == 1) return "CAST((" + a[0] + ") + 0E0 AS CHAR)"; // the number's shortest text, as Oracle: 9.00 -> '9'
            Match f = Regex.Match(a[1].Trim(), @"^'fm(0+)(?:V(0+))?'$", I);
            if (f.Success)
            {
                int after = f.Groups[2].Length;
                string x = after > 0 ? "(" + a[0] + ") * 1" + new string('0', after) : a[0];
                return "LPAD(ROUND(" + x + "), " + (f.Groups[1].Length + after) + ", '0')";
            }
            f = Regex.Match(a[1].Trim(), @"^'fm9*0D(0+)'$", I);
            if (f.Success)
            {
                string s = "CAST(CAST(" + a[0] + " AS DECIMAL(65," + f.Groups[1].Length + ")) AS CHAR)";
                string d = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                return d == "." ? s : "REPLACE(" + s + ", '.', '" + d + "')";
            }
            return "TO_CHAR(" + string.Join(",", a) + ")";
        }

        // Every call name(args) outside quotes, args rewritten first, replaced by f(args).
        static string Calls(string sql, string name, Func<string[], string> f)
        {
            string m = Mask(sql);
            var re = new Regex(@"(?<![\w$#.])" + name + @"\s*\(", I);
            var sb = new StringBuilder();
            int at = 0;
            for (Match c = re.Match(m); c.Success; c = re.Match(m, at))
            {
                int open = c.Index + c.Length - 1, close = Close(m, open);
                var args = Split(sql, m, open + 1, close, @",").ConvertAll(a => Calls(a, name, f));
                sb.Append(sql, at, c.Index - at).Append(f(args.ToArray()));
                at = close + 1;
            }
            return sb.Append(sql, at, sql.Length - at).ToString();
        }

        // Oracle's (+): the conditions of WHERE that mark a table's columns with (+) become that table's
        // LEFT JOIN ... ON; the other tables of the FROM list stay inner (CROSS JOIN, filtered by WHERE as before).
        // An unqualified column is given to the one FROM table that has it (information_schema.columns).
        static string OuterJoins(string sql, MySqlConnection conn)
        {
            string m = Mask(sql);
            if (!m.Contains("(+)")) return sql;
            int[] depth = Depths(m);
            int from = TopLevel(m, depth, @"\bFROM\b", 0), where = TopLevel(m, depth, @"\bWHERE\b", from);
            int end = TopLevel(m, depth, @"\b(GROUP\s+BY|ORDER\s+BY|HAVING|UNION)\b", where);
            if (from < 0 || where < 0) throw new NotSupportedException("(+) outer join outside a SELECT ... FROM ... WHERE: " + sql);
            if (end < 0) end = m.Length;
            List<string> items = Split(sql, m, from + 4, where, @","), conds = Split(sql, m, where + 5, end, @"\bAND\b");
            if (items.Count == 1) return Regex.Replace(sql, @"\s*\(\+\)", ""); // nothing to join: (+) changes nothing

            var names = new string[items.Count];
            var aliases = new string[items.Count];
            for (int i = 0; i < items.Count; i++)
            {
                string[] w = Regex.Split(items[i].Trim(), @"\s+");
                names[i] = w[0].Substring(w[0].LastIndexOf('.') + 1);
                aliases[i] = w.Length > 1 ? w[w.Length - 1] : names[i];
            }
            Dictionary<string, HashSet<string>> columns = null;
            Func<string, int> owner = id =>
            {
                int dot = id.IndexOf('.');
                if (dot > 0) return Array.FindIndex(aliases, a => string.Equals(a, id.Substring(0, dot), StringComparison.OrdinalIgnoreCase));
                columns = columns ?? Columns(conn);
                int found = -1;
                for (int i = 0; i < names.Length; i++)
                {
                    HashSet<string> c;
                    if (columns.TryGetValue(names[i], out c) && c.Contains(id)) { if (found >= 0) return -1; found = i; }
                }
                return found;
            };

            var on = new List<string>[items.Count];
            var needs = new HashSet<int>[items.Count];
            var rest = new List<string>();
            foreach (string c in conds)
            {
                string cm = Mask(c);
                Match plus = Regex.Match(cm, @"([\w$#]+(?:\.[\w$#]+)?)\s*\(\+\)");
                if (!plus.Success) { rest.Add(c); continue; }
                int t = owner(plus.Groups[1].Value);
                if (t < 0) throw new InvalidOperationException("(+) outer join: no single table of the FROM list has the column " + plus.Groups[1].Value);
                (on[t] = on[t] ?? new List<string>()).Add(Regex.Replace(c, @"\s*\(\+\)", ""));
                needs[t] = needs[t] ?? new HashSet<int>();
                foreach (Match id in Regex.Matches(cm, @"(?<![\w$#@.])[A-Za-z_][\w$#]*(?:\.[A-Za-z_][\w$#]*)?(?![\w$#]|\s*\()"))
                {
                    int u = owner(id.Value);
                    if (u >= 0 && u != t) needs[t].Add(u);
                }
            }

            var done = new bool[items.Count];
            var inner = new List<string>();
            for (int i = 0; i < items.Count; i++)
                if (on[i] == null) { inner.Add(items[i].Trim()); done[i] = true; }
            var sb = new StringBuilder(sql.Substring(0, from)).Append("FROM ").Append(string.Join(" CROSS JOIN ", inner));
            while (Array.Exists(on, o => o != null))
            {
                int ready = -1;
                for (int i = 0; i < items.Count && ready < 0; i++)
                    if (on[i] != null && needs[i].All(u => done[u])) ready = i;
                if (ready < 0) throw new InvalidOperationException("(+) outer join: circular conditions: " + sql);
                sb.Append(" LEFT JOIN ").Append(items[ready].Trim()).Append(" ON ").Append(string.Join(" AND ", on[ready]));
                on[ready] = null;
                done[ready] = true;
            }
            if (rest.Count > 0) sb.Append(" WHERE ").Append(string.Join(" AND ", rest));
            return sb.Append(' ').Append(sql.Substring(end)).ToString();
        }

        // Column names of each table of the current database, read once per connection string.
        static readonly Dictionary<string, Dictionary<string, HashSet<string>>> cache = new Dictionary<string, Dictionary<string, HashSet<string>>>();

        static Dictionary<string, HashSet<string>> Columns(MySqlConnection conn)
        {
            lock (cache)
            {
                Dictionary<string, HashSet<string>> map;
                if (cache.TryGetValue(conn.ConnectionString, out map)) return map;
                map = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
                using (var cmd = new MySqlCommand("SELECT table_name, column_name FROM information_schema.columns WHERE table_schema = DATABASE()", conn))
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        HashSet<string> c;
                        if (!map.TryGetValue(r.GetString(0), out c)) map[r.GetString(0)] = c = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        c.Add(r.GetString(1));
                    }
                return cache[conn.ConnectionString] = map;
            }
        }

        // The text with quoted strings, quoted names and /* comments */ blanked out (same length).
        static string Mask(string s)
        {
            char[] c = s.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                int j = i;
                if (c[i] == '\'' || c[i] == '"')
                {
                    for (j = i + 1; j < c.Length; j++)
                        if (c[j] == c[i]) { if (j + 1 < c.Length && c[j + 1] == c[i]) j++; else break; }
                }
                else if (c[i] == '/' && i + 1 < c.Length && c[i + 1] == '*')
                {
                    j = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    j = j < 0 ? c.Length - 1 : j + 1;
                }
                else continue;
                for (int k = i; k <= j && k < c.Length; k++) c[k] = ' ';
                i = j;
            }
            return new string(c);
        }

        static int[] Depths(string m)
        {
            var d = new int[m.Length + 1];
            for (int i = 0; i < m.Length; i++) d[i + 1] = d[i] + (m[i] == '(' ? 1 : m[i] == ')' ? -1 : 0);
            return d;
        }

        static int TopLevel(string m, int[] depth, string pattern, int start)
        {
            if (start < 0) return -1;
            foreach (Match x in Regex.Matches(m, pattern, I))
                if (x.Index >= start && depth[x.Index] == 0) return x.Index;
            return -1;
        }

        static int Close(string m, int open)
        {
            int d = 0;
            for (int i = open; i < m.Length; i++)
                if (m[i] == '(') d++;
                else if (m[i] == ')' && --d == 0) return i;
            throw new InvalidOperationException("Unbalanced parentheses in SQL.");
        }

        // The pieces of sql[from, to) between separators that sit at that span's own parenthesis level.
        static List<string> Split(string sql, string m, int from, int to, string separator)
        {
            var parts = new List<string>();
            int d = 0, start = from;
            var re = new Regex(@"\G(?:" + separator + ")", I);
            for (int i = from; i < to; i++)
            {
                if (m[i] == '(') d++;
                else if (m[i] == ')') d--;
                else if (d == 0)
                {
                    Match s = re.Match(m, i);
                    if (s.Success && i + s.Length <= to) { parts.Add(sql.Substring(start, i - start)); start = i + s.Length; i = start - 1; }
                }
            }
            parts.Add(sql.Substring(start, to - start));
            return parts;
        }
    }
}

// Stand-in for the framework's System.Data.OleDb (see OleDb.cs): the rewrites of the given SQL that
// PostgreSQL cannot express itself. Everything else (getdate, + on text, datalength, dbo.ufn_encrypt,
// DB2's CHAR(date)/CHAR(time)) is defined in tsql.sql.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    internal static class TSql
    {
        /// <summary>
        /// T-SQL / DB2 for i text to PostgreSQL: ? -> $n (not inside quotes), N'..' -> '..',
        /// db.dbo.X -> X, convert(type, x[, style]) -> CAST(tsql_convert(x, style) AS type),
        /// char( -> chr(, CURRENT DATE / CURRENT TIME -> CURRENT_DATE / LOCALTIME.
        /// </summary>
        internal static string Translate(string sql, out int markers)
        {
            // Quoted literals and identifiers are set aside so that no rewrite touches them.
            var quoted = new List<string>();
            var sb = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c != '\'' && c != '"') { sb.Append(c); continue; }
                int j = i + 1;
                while (j < sql.Length && !(sql[j] == c && (j + 1 == sql.Length || sql[j + 1] != c))) j += sql[j] == c ? 2 : 1;
                quoted.Add(sql.Substring(i, Math.Min(j, sql.Length - 1) - i + 1));
                sb.Append('\u0001').Append(quoted.Count - 1).Append('\u0002');
                i = j;
            }
            string s = sb.ToString();

            s = Regex.Replace(s, @"(?<![\w$])N(?=\u0001)", "", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\b\w+\.dbo\.(?=\w)", "", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bCURRENT\s+DATE\b", "CURRENT_DATE", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bCURRENT\s+TIME\b", "LOCALTIME", RegexOptions.IgnoreCase);

            // convert(...), innermost (last) first.
            MatchCollection mc;
            while ((mc = Regex.Matches(s, @"(?<![\w.])convert\s*\(", RegexOptions.IgnoreCase)).Count > 0)
            {
                Match m = mc[mc.Count - 1];
                var args = new List<string>();
                int depth = 0, start = m.Index + m.Length, k = start;
                for (; k < s.Length; k++)
                {
                    if (s[k] == '(') depth++;
                    else if (s[k] == ')' && depth-- == 0) break;
                    else if (s[k] == ',' && depth == 0) { args.Add(s.Substring(start, k - start).Trim()); start = k + 1; }
                }
                args.Add(s.Substring(start, k - start).Trim());
                string type = args[0].ToLowerInvariant().Replace(" ", "");
                type = Regex.Replace(type, @"^n?varchar$", "varchar(30)");
                type = Regex.Replace(type, @"^n?varchar\(", "varchar(");
                type = Regex.Replace(type, @"^n?char$", "character(30)");
                type = Regex.Replace(type, @"^n?char\(", "character(");
                type = Regex.Replace(type, @"^datetime$", "timestamp");
                string value = args.Count > 2 ? "tsql_convert(" + args[1] + ", " + args[2] + ")" : args[1];
                s = s.Substring(0, m.Index) + "CAST(" + value + " AS " + type + ")" + s.Substring(Math.Min(k + 1, s.Length));
            }

            s = Regex.Replace(s, @"(?<![\w.$])char\s*\(", "chr(", RegexOptions.IgnoreCase);

            int n = 0;
            s = Regex.Replace(s, @"\?", x => "$" + (++n));
            markers = n;

            return Regex.Replace(s, "\u0001(\\d+)\u0002", x => quoted[int.Parse(x.Groups[1].Value)]);
        }
    }
}

// Stand-in for ODP.NET (Oracle.DataAccess.Client, the unmanaged provider, which needs an Oracle client):
// only the members the lab classes call, handing on to Npgsql and PostgreSQL.
// - The connect descriptor's HOST / PORT / SERVICE_NAME and User ID / Password become Npgsql's
//   Host / Port / Database / Username / Password.
// - :name markers bind by position (BindByName is never set); quoted literals are skipped.
// - Oracle dialect: the bare word SYSDATE becomes sysdate(), and the literal '' becomes NULL; to_number,
//   utl_raw.cast_to_varchar2 and rawtohex are PostgreSQL functions in stubs/Oracle/oracle.sql.
// - An empty string binds as NULL; Size (characters) caps a Varchar2 value.
// - Result column names come back in upper case, as Oracle gives unquoted names.
// - The command stays usable after Dispose (the lab classes reuse it).
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace Oracle.DataAccess.Client
{
    public enum OracleDbType
    {
        Varchar2
    }

    public class OracleConnection
    {
        private string msConnectionString = "";
        internal NpgsqlConnection moPgCn;

        public string ConnectionString
        {
            get { return msConnectionString; }
            set
            {
                msConnectionString = value ?? "";
                var csb = new NpgsqlConnectionStringBuilder();
                csb.Host = fnPart(@"\(\s*HOST\s*=\s*([^)]*?)\s*\)");
                string sPort = fnPart(@"\(\s*PORT\s*=\s*([^)]*?)\s*\)");
                if (sPort != "") csb.Port = int.Parse(sPort);
                csb.Database = fnPart(@"\(\s*SERVICE_NAME\s*=\s*([^)]*?)\s*\)");
                csb.Username = fnPart(@"User\s*ID\s*=\s*([^;]*)");
                csb.Password = fnPart(@"Password\s*=\s*([^;]*)");
                moPgCn = new NpgsqlConnection(csb.ConnectionString);
            }
        }

        private string fnPart(string rsPattern)
        {
            Match m = Regex.Match(msConnectionString, rsPattern, RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value.Trim() : "";
        }

        public ConnectionState State
        {
            get { return moPgCn == null ? ConnectionState.Closed : moPgCn.State; }
        }

        public void Open()
        {
            if (moPgCn == null) throw new InvalidOperationException("ConnectionString is not set");
            moPgCn.Open();
        }

        public void Close()
        {
            if (moPgCn != null) moPgCn.Close();
        }
    }

    public class OracleParameter
    {
        public string ParameterName { get; set; }
        public OracleDbType OracleDbType { get; set; }
        public int Size { get; set; }
        public object Value { get; set; }

        public OracleParameter(string parameterName, OracleDbType type)
        {
            ParameterName = parameterName;
            OracleDbType = type;
        }

        public OracleParameter(string parameterName, OracleDbType type, int size) : this(parameterName, type)
        {
            Size = size;
        }

        // The value as Oracle receives it: '' and null are NULL, text longer than Size is cut.
        internal object fnBindValue()
        {
            if (Value == null || Value == DBNull.Value) return DBNull.Value;
            string sVal = Convert.ToString(Value);
            if (sVal == "") return DBNull.Value;
            if (Size > 0 && sVal.Length > Size) sVal = sVal.Substring(0, Size);
            return sVal;
        }
    }

    public class OracleParameterCollection
    {
        private readonly List<OracleParameter> mlParams = new List<OracleParameter>();

        public OracleParameter Add(OracleParameter param)
        {
            mlParams.Add(param);
            return param;
        }

        public void Clear()
        {
            mlParams.Clear();
        }

        internal IEnumerable<OracleParameter> Items
        {
            get { return mlParams; }
        }
    }

    public class OracleCommand : IDisposable
    {
        public OracleConnection Connection { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public string CommandText { get; set; } = "";
        public int CommandTimeout { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        public int ExecuteNonQuery()
        {
            using (NpgsqlCommand cmd = fnPgCommand())
            {
                return cmd.ExecuteNonQuery();
            }
        }

        internal NpgsqlCommand fnPgCommand()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open for this operation");

            var cmd = new NpgsqlCommand(fnToPostgres(CommandText), Connection.moPgCn);
            cmd.CommandTimeout = CommandTimeout;
            foreach (OracleParameter p in Parameters.Items)
            {
                cmd.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Text, Value = p.fnBindValue() });
            }
            return cmd;
        }

        // Oracle SQL to PostgreSQL: each :name marker becomes $1, $2, ... in order of appearance,
        // SYSDATE becomes sysdate(), the literal '' becomes NULL; other literals pass unchanged.
        internal static string fnToPostgres(string rsSql)
        {
            var sb = new StringBuilder();
            int liMark = 0;
            int i = 0;
            while (i < rsSql.Length)
            {
                char c = rsSql[i];
                if (c == '\'')
                {
                    int j = i + 1;
                    while (j < rsSql.Length)
                    {
                        if (rsSql[j] != '\'') { j++; continue; }
                        if (j + 1 < rsSql.Length && rsSql[j + 1] == '\'') { j += 2; continue; }
                        break;
                    }
                    j = Math.Min(j, rsSql.Length - 1);
                    if (j == i + 1) sb.Append("NULL");
                    else sb.Append(rsSql, i, j - i + 1);
                    i = j + 1;
                }
                else if (c == ':' && i + 1 < rsSql.Length && fnIsWordStart(rsSql[i + 1]))
                {
                    int j = i + 1;
                    while (j < rsSql.Length && fnIsWordPart(rsSql[j])) j++;
                    sb.Append('$').Append(++liMark);
                    i = j;
                }
                else if (fnIsWordStart(c))
                {
                    int j = i;
                    while (j < rsSql.Length && fnIsWordPart(rsSql[j])) j++;
                    string sWord = rsSql.Substring(i, j - i);
                    sb.Append(sWord.Equals("sysdate", StringComparison.OrdinalIgnoreCase) ? "sysdate()" : sWord);
                    i = j;
                }
                else
                {
                    sb.Append(c);
                    i++;
                }
            }
            return sb.ToString();
        }

        private static bool fnIsWordStart(char c)
        {
            return char.IsLetter(c) || c == '_';
        }

        private static bool fnIsWordPart(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#';
        }

        public void Dispose()
        {
        }
    }

    public class OracleDataAdapter
    {
        private readonly OracleCommand moCmd;

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            moCmd = selectCommand;
        }

        public int Fill(DataTable dataTable)
        {
            int liCols = dataTable.Columns.Count;
            int liRows;
            using (NpgsqlCommand cmd = moCmd.fnPgCommand())
            using (var da = new NpgsqlDataAdapter(cmd))
            {
                liRows = da.Fill(dataTable);
            }
            for (int k = liCols; k < dataTable.Columns.Count; k++)
            {
                dataTable.Columns[k].ColumnName = dataTable.Columns[k].ColumnName.ToUpperInvariant();
            }
            return liRows;
        }
    }
}

// Stand-in for the framework's System.Data.OleDb, which Mono lacks ("OleDb is not implemented").
// Only the members the program calls. Each statement is handed on to Npgsql and PostgreSQL:
// the connection string's Data Source (host[,port]) / User ID / Password / Initial Catalog name the
// PostgreSQL server and database, and TSql.Translate turns the SQL dialect (T-SQL, DB2 for i) into
// PostgreSQL; the functions and operators PostgreSQL can define itself are in tsql.sql beside this file.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        Char = 129,
        Numeric = 131,
        VarChar = 200,
        VarWChar = 202,
    }

    public class OleDbConnection : IDisposable
    {
        private string msConnectionString = "";
        private NpgsqlConnection pgCn;

        public OleDbConnection() { }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString
        {
            get { return msConnectionString; }
            set { msConnectionString = value ?? ""; pgCn = null; }
        }

        public ConnectionState State
        {
            get { return pgCn == null ? ConnectionState.Closed : pgCn.State; }
        }

        /// <summary>The PostgreSQL connection; Provider, OLEDB.NET and other keys are ignored.</summary>
        internal NpgsqlConnection Pg
        {
            get
            {
                if (pgCn == null)
                {
                    var sb = new NpgsqlConnectionStringBuilder { Port = 5432 };
                    foreach (string part in msConnectionString.Split(';'))
                    {
                        int eq = part.IndexOf('=');
                        if (eq < 0) continue;
                        string key = part.Substring(0, eq).Trim().ToLowerInvariant();
                        string val = part.Substring(eq + 1).Trim();
                        if (key == "data source")
                        {
                            string[] hp = val.Split(',');
                            sb.Host = hp[0].Trim();
                            if (hp.Length > 1) sb.Port = int.Parse(hp[1].Trim());
                        }
                        else if (key == "user id") sb.Username = val;
                        else if (key == "password") sb.Password = val;
                        else if (key == "initial catalog") sb.Database = val;
                    }
                    pgCn = new NpgsqlConnection(sb.ConnectionString);
                }
                return pgCn;
            }
        }

        public void Open() { Pg.Open(); }

        public void Close() { if (pgCn != null) pgCn.Close(); }

        public OleDbTransaction BeginTransaction() { return new OleDbTransaction(Pg.BeginTransaction()); }

        public void Dispose() { if (pgCn != null) pgCn.Dispose(); }
    }

    public class OleDbTransaction : IDisposable
    {
        private readonly NpgsqlTransaction pgTx;

        internal OleDbTransaction(NpgsqlTransaction tx) { pgTx = tx; }

        public void Commit() { pgTx.Commit(); }

        public void Rollback() { pgTx.Rollback(); }

        public void Dispose() { pgTx.Dispose(); }
    }

    public class OleDbParameter
    {
        private static Encoding moEucKr;

        public OleDbParameter(string name, OleDbType dataType)
        {
            ParameterName = name;
            OleDbType = dataType;
        }

        public OleDbParameter(string name, OleDbType dataType, int size) : this(name, dataType)
        {
            Size = size;
        }

        public string ParameterName { get; set; }
        public OleDbType OleDbType { get; set; }
        public int Size { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// The value as OLE DB sends it: char becomes string, a string for Numeric becomes decimal,
        /// and a string longer than Size is cut (bytes in EUC-KR for VarChar/Char, characters for
        /// VarWChar). Strings go untyped so PostgreSQL takes the column's type, as SQL Server converts.
        /// </summary>
        internal NpgsqlParameter ToNpgsql()
        {
            object v = Value;
            if (v == null || v is DBNull) return new NpgsqlParameter { Value = DBNull.Value, NpgsqlDbType = NpgsqlDbType.Unknown };
            if (v is char) v = v.ToString();
            if (OleDbType == OleDbType.Numeric)
            {
                decimal d = v is string ? decimal.Parse((string)v, NumberStyles.Number, CultureInfo.InvariantCulture) : Convert.ToDecimal(v);
                return new NpgsqlParameter { Value = d, NpgsqlDbType = NpgsqlDbType.Numeric };
            }
            string s = v as string;
            if (s == null) return new NpgsqlParameter { Value = v };
            if (Size > 0 && OleDbType == OleDbType.VarWChar && s.Length > Size)
            {
                s = s.Substring(0, Size);
            }
            else if (Size > 0 && (OleDbType == OleDbType.VarChar || OleDbType == OleDbType.Char))
            {
                if (moEucKr == null) moEucKr = Encoding.GetEncoding(51949);
                int bytes = 0, n = 0;
                while (n < s.Length && (bytes += moEucKr.GetByteCount(s.Substring(n, 1))) <= Size) n++;
                s = s.Substring(0, n);
            }
            return new NpgsqlParameter { Value = s, NpgsqlDbType = NpgsqlDbType.Unknown };
        }
    }

    public class OleDbParameterCollection
    {
        private readonly List<OleDbParameter> mlParams = new List<OleDbParameter>();

        public int Count { get { return mlParams.Count; } }

        public OleDbParameter this[int index] { get { return mlParams[index]; } }

        public OleDbParameter Add(OleDbParameter value)
        {
            mlParams.Add(value);
            return value;
        }

        public void AddRange(OleDbParameter[] values) { mlParams.AddRange(values); }

        public void Clear() { mlParams.Clear(); }
    }

    public class OleDbCommand : IDisposable
    {
        public OleDbCommand() { }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public string CommandText { get; set; } = "";
        public CommandType CommandType { get; set; } = CommandType.Text;
        public int CommandTimeout { get; set; } = 30;
        public OleDbConnection Connection { get; set; }
        /// <summary>Kept for the callers; PostgreSQL runs every statement of the connection in its open transaction.</summary>
        public OleDbTransaction Transaction { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        /// <summary>The statement for PostgreSQL, the ? markers bound by position in Add order (names ignored).</summary>
        internal NpgsqlCommand ToNpgsql()
        {
            if (Connection == null) throw new InvalidOperationException("Connection 속성이 초기화되지 않았습니다.");
            int markers;
            var pgCmd = new NpgsqlCommand(TSql.Translate(CommandText, out markers), Connection.Pg);
            pgCmd.CommandTimeout = CommandTimeout;
            if (markers > Parameters.Count) throw new InvalidOperationException("필요한 매개 변수 중 하나 이상에 값이 없습니다.");
            // SQL Server refuses a request with more than 2,100 parameters.
            if (markers > 2100) throw new InvalidOperationException("The incoming request has too many parameters. The server supports a maximum of 2100 parameters.");
            for (int i = 0; i < markers; i++) pgCmd.Parameters.Add(Parameters[i].ToNpgsql());
            return pgCmd;
        }

        public int ExecuteNonQuery()
        {
            using (NpgsqlCommand pgCmd = ToNpgsql())
            {
                return pgCmd.ExecuteNonQuery();
            }
        }

        /// <summary>Nothing to free: the command stays usable after it, as the callers expect.</summary>
        public void Dispose() { }
    }

    public class OleDbDataAdapter : IDisposable
    {
        public OleDbDataAdapter(OleDbCommand selectCommand) { SelectCommand = selectCommand; }

        public OleDbCommand SelectCommand { get; set; }

        /// <summary>
        /// Repeated result columns come back as NAME1, NAME2...; names PostgreSQL folded to lower
        /// case are given back in upper case, as the SQL writes them.
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            int n;
            using (NpgsqlCommand pgCmd = SelectCommand.ToNpgsql())
            using (var pgDa = new NpgsqlDataAdapter(pgCmd))
            {
                n = pgDa.Fill(dataTable);
            }
            foreach (DataColumn col in dataTable.Columns)
            {
                if (col.ColumnName == col.ColumnName.ToLowerInvariant()) col.ColumnName = col.ColumnName.ToUpperInvariant();
            }
            return n;
        }

        public void Dispose() { }
    }
}

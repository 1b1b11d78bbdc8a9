/*
 * Runs one SQL statement per call against local test databases: PostgreSQL on port 5432 through
 * Npgsql, and MariaDB on port 3306 through MySqlConnector, with the same user and password for
 * both. Each call opens its own connection and disposes it afterwards, so calls share no state.
 */
using Npgsql;

namespace OUTInterface.Tests
{
    /// <summary>Plain SQL for the tests: what a lab does on its side, and checks of what the program wrote.</summary>
    public static class TestDb
    {
        public const string Host = "127.0.0.1";
        public const string User = "outif";
        public const string Pwd = "outif";

        private static NpgsqlConnection PgOpen(string db)
        {
            // The db argument picks the PostgreSQL database for this connection.
            var cn = new NpgsqlConnection("Host=" + Host + ";Port=5432;Username=" + User + ";Password=" + Pwd + ";Database=" + db);
            cn.Open();
            return cn;
        }

        public static void Pg(string db, string sql)
        {
            using (var cn = PgOpen(db))
            using (var cmd = new NpgsqlCommand(sql, cn))
                cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Gives the first column of the first row, or null when the statement returns no rows.
        /// </summary>
        public static object PgScalar(string db, string sql)
        {
            using (var cn = PgOpen(db))
            using (var cmd = new NpgsqlCommand(sql, cn))
                return cmd.ExecuteScalar();
        }

        /// <summary>
        /// Runs the statement through MyScalar and discards its result.
        /// </summary>
        public static void My(string sql, string db = "outlab")
        {
            MyScalar(sql, db);
        }

        /// <summary>MariaDB: outlab holds THANK and WOORIMADI, jjlab is JJLAB's own database.</summary>
        public static object MyScalar(string sql, string db = "outlab")
        {
            using (var cn = new MySqlConnector.MySqlConnection("Server=" + Host + ";Port=3306;Database=" + db + ";Uid=" + User + ";Pwd=" + Pwd + ";"))
            {
                cn.Open();
                using (var cmd = new MySqlConnector.MySqlCommand(sql, cn))
                    return cmd.ExecuteScalar();
            }
        }
    }
}

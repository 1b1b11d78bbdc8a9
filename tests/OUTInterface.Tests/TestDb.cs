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

        public static object PgScalar(string db, string sql)
        {
            using (var cn = PgOpen(db))
            using (var cmd = new NpgsqlCommand(sql, cn))
                return cmd.ExecuteScalar();
        }

        public static void My(string sql)
        {
            using (var cn = new MySqlConnector.MySqlConnection("Server=" + Host + ";Port=3306;Database=outlab;Uid=" + User + ";Pwd=" + Pwd + ";"))
            {
                cn.Open();
                using (var cmd = new MySqlConnector.MySqlCommand(sql, cn))
                    cmd.ExecuteNonQuery();
            }
        }
    }
}

/*
 * Runs SQL against the program's own database for the CommonDA classes. Each DbExcute or
 * ExecuteNonQuery call builds a connection from Settings, builds a command whose '?' markers are
 * bound in list order, runs it and then disposes the connection. Parameters arrive as
 * OdbcParameter objects, and only their name, size and value are copied into OleDbParameter
 * objects.
 */
using System.Collections;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;

namespace CommonDP
{
    /// <summary>
    /// 자체 DB(DB2 for i, SLDBLIB) 접속. 접속 정보는 Properties.Settings 의 OwnDb* 값.
    /// </summary>
    public static class clsOLEDB
    {
        /// <summary>
        /// The connection is already open when returned, and the caller owns it and must dispose
        /// it. The settings are read again on every call.
        /// </summary>
        private static OleDbConnection Connection()
        {
            OleDbConnection oleDbCn = new OleDbConnection("Provider=IBMDA400;Data Source=" + OUTInterface.Properties.Settings.Default.OwnDbServer + ";"
                                                          + "User ID=" + OUTInterface.Properties.Settings.Default.OwnDbUser + ";Password=" + OUTInterface.Properties.Settings.Default.OwnDbPassword + ";"
                                                          + "Initial Catalog=" + OUTInterface.Properties.Settings.Default.OwnDbCatalog);
            oleDbCn.Open();
            return oleDbCn;
        }

        /// <summary>
        /// '?' 는 parameters 순서대로 바인딩 (OdbcParameter 의 이름, 크기, 값)
        /// </summary>
        private static OleDbCommand Command(string sql, ArrayList parameters, OleDbConnection oleDbCn)
        {
            OleDbCommand oleDbCmd = new OleDbCommand(sql, oleDbCn);
            if (parameters != null)
            {
                // Every element must be an OdbcParameter, or the foreach cast throws
                // InvalidCastException. Each value is rebound as VarWChar with the original size,
                // whatever its OdbcType was.
                foreach (OdbcParameter param in parameters)
                {
                    oleDbCmd.Parameters.Add(new OleDbParameter(param.ParameterName, OleDbType.VarWChar, param.Size) { Value = param.Value });
                }
            }
            return oleDbCmd;
        }

        /// <summary>
        /// Fills and returns a new DataTable; a query that matches nothing returns a table with
        /// columns and no rows. The using block closes the connection even when Fill throws.
        /// </summary>
        public static DataTable DbExcute(string sql, ArrayList parameters = null)
        {
            DataTable dt = new DataTable();
            using (OleDbConnection oleDbCn = Connection())
            {
                new OleDbDataAdapter(Command(sql, parameters, oleDbCn)).Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// Returns the affected-row count. The connection is disposed on leaving the using block,
        /// after the count has been read.
        /// </summary>
        public static int ExecuteNonQuery(string sql, ArrayList parameters)
        {
            using (OleDbConnection oleDbCn = Connection())
            {
                return Command(sql, parameters, oleDbCn).ExecuteNonQuery();
            }
        }
    }
}

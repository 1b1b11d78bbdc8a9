/*
 * Stores and tracks rows of the ITG_SML table through OLE DB on a SQL Server provider, using only
 * static members. Callers first fill the four connection fields. OrderInsert then adds a row once
 * it has checked that the JSDT/JSNO/GSCD key is free. getResult and getDataByKey read rows whose
 * FLAG is 'C' or 'B', and UpdateStatus, UpdateInit and UpdatePatNM change a row found by that key.
 * Each of the six data methods shares one connection and one command: it builds a connection when
 * the current one is null or not open, sets the command text, runs it, closes the connection on
 * success and disposes the command. Failures come back as -1 with msError set, as an empty table
 * from getResult, or as a rethrown exception from getDataByKey.
 */
using System;
using System.Data;

namespace OUTInterface
{
    /// <summary>
    /// All members are static, so every caller of the class shares one connection, one command and
    /// one error text.
    /// </summary>
    internal class clsOCS_OPENDR
    {
        /// <summary>
        /// Shared connection. Connection replaces it with a new object each time it runs, and each
        /// data method closes it after a successful call.
        /// </summary>
        public static System.Data.OleDb.OleDbConnection oleDbCn;

        /// <summary>
        /// Message of the last exception a data method caught. Nothing clears it on success, so
        /// read it only after a -1 result or an empty table.
        /// </summary>
        public static string msError = "";
        /// <summary>
        /// Text of the last query run by getResult or getDataByKey, with parameter values written
        /// in by getDataByKey. Both methods blank it first.
        /// </summary>
        public static string msSql = "";
        /// <summary>
        /// One command reused by every data method. Each sets Connection, CommandType and
        /// CommandText before running it and disposes it in its finally block.
        /// </summary>
        public static System.Data.OleDb.OleDbCommand oleDbCmd = new System.Data.OleDb.OleDbCommand();

        /// <summary>
        /// Server, login, password and database name for the connection string. Set them before the
        /// first data call, because Connection reads them each time it builds a connection.
        /// </summary>
        public static string msServer = "";
        public static string msServerID = "";
        public static string msServerPwd = "";
        public static string msCatalog = "";

        /// <summary>
        /// Builds a SQLOLEDB connection string from the four static settings and opens a new
        /// connection, replacing whatever oleDbCn held. A failure is rethrown as a plain Exception
        /// that carries only the original message.
        /// </summary>
        public static void Connection()
        {
            oleDbCn = new System.Data.OleDb.OleDbConnection();

            try
            {
                oleDbCn.ConnectionString = "Provider=SQLOLEDB;Data Source=" + msServer
                                                + ";User ID=" + msServerID
                                                + ";Password=" + msServerPwd
                                                + ";Initial Catalog=" + msCatalog
                                                + ";OLEDB.NET=true";
                oleDbCn.Open();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Inserts one ITG_SML row after checking that no row already has the same JSDT, JSNO and
        /// GSCD. Returns the row count ExecuteNonQuery reports for the insert, -2 when the key
        /// already exists, or -1 with msError set when anything throws, including a failed
        /// connection.
        /// </summary>
        public static int OrderInsert(string rsCUCD, string rsJSDT, string rsJSNO, string rsGSCD 
                                     ,string rsGSNM, string rsCHNO, string rsPTNM, string rsKCCD
                                     ,string rsKCNM, string rsBIDT, string rsJNO1, string rsJNO2 
                                     ,string rsSEXX, string rsAGEE, string rsPIDT, string rsWARD 
                                     ,string rsJKNM, string rsMENM, string rsNOTE, string rsSBNO 
                                     ,string rsCHDT, string rsHGCD, string rsCUNM, string rsBSCD 
                                     ,string rsGBN , string rsSTCD, string rsBOGI              )
        {
            int rtnVal = -1;
            System.Data.OleDb.OleDbParameter oeParameter = null;
            
            try
            {
                //Connection
                if (oleDbCn == null)
                {
                    Connection();
                }
                // A connection left closed by the previous call's Close is not reopened but
                // replaced, because Connection creates a new object.
                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                //-----------------------------------
                // Select
                //-----------------------------------
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;
                string oSql = "";

                oSql = oSql + "select * " + Environment.NewLine;
                oSql = oSql + "  from ITG_SML" + Environment.NewLine;
                oSql = oSql + " where 1=1 " + Environment.NewLine;
                oSql = oSql + "   and JSDT  = ?" + Environment.NewLine;
                oSql = oSql + "   and JSNO  = ?" + Environment.NewLine;
                oSql = oSql + "   and GSCD  = ?" + Environment.NewLine;
                
                // Clears parameters left on the shared command by an earlier call before this
                // query's three are added.
                oleDbCmd.Parameters.Clear();

                
                // OLE DB binds '?' placeholders by position, so parameters must be added in the
                // order the placeholders appear. Names such as param1 are not matched against the
                // SQL.
                oeParameter = new System.Data.OleDb.OleDbParameter("param1", System.Data.OleDb.OleDbType.VarChar, 8);
                oeParameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param2", System.Data.OleDb.OleDbType.VarChar, 5);
                oeParameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param3", System.Data.OleDb.OleDbType.VarChar, 5);
                oeParameter.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oeParameter);

                
                oleDbCmd.CommandText = oSql;
                // A timeout of 0 lets the query wait without limit. The insert below runs on the
                // same command and keeps this setting.
                oleDbCmd.CommandTimeout = 0;
                System.Data.OleDb.OleDbDataAdapter oDataAdapter = new System.Data.OleDb.OleDbDataAdapter(oleDbCmd);

                System.Data.DataTable oTable = new System.Data.DataTable();
                // Fill runs the key lookup on the connection that is already open. Only the number
                // of rows it returns is used.
                oDataAdapter.Fill(oTable);

                // Any existing row with this key stops the insert. The method returns -2 and
                // leaves the connection open, so the next call reuses it because its State is
                // Open.
                if (oTable.Rows.Count > 0)
                {
                    return -2;
                }
                
                //-----------------------------------
                // Insert
                //-----------------------------------
                oSql = "";
                // Fifteen columns take placeholders and IDTM takes the server time from getDate(),
                // so the VALUES list holds fifteen '?' followed by getDate().
                oSql = oSql + " INSERT INTO ITG_SML( " + Environment.NewLine;
                oSql = oSql + "                      JSDT, JSNO, GSCD, FLAG, GUBN," + Environment.NewLine;
                oSql = oSql + "                      CUCD, HNME, GSNM, PTNM, CHNO," + Environment.NewLine;
                oSql = oSql + "                      JNID, SEXX, AGEE, BOCD, DTNM, " + Environment.NewLine;
                oSql = oSql + "                      IDTM" + Environment.NewLine;
                oSql = oSql + "                      ) " + Environment.NewLine;
                oSql = oSql + "  VALUES ( ?, ?, ?, ?, ?, " + Environment.NewLine;
                oSql = oSql + "           ?, ?, ?, ?, ?, " + Environment.NewLine;
                oSql = oSql + "           ?, ?, ?, ?, ?, " + Environment.NewLine;
                oSql = oSql + "         getDate()) " + Environment.NewLine;

                //Parameter 추가
                // The same shared command ran the duplicate check just above, so its three
                // parameters have to be cleared before the fifteen insert parameters are added.
                oleDbCmd.Parameters.Clear();

                
                oeParameter = new System.Data.OleDb.OleDbParameter("param1", System.Data.OleDb.OleDbType.VarChar, 8);
                oeParameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param2", System.Data.OleDb.OleDbType.VarChar, 5);
                oeParameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param3", System.Data.OleDb.OleDbType.VarChar, 5);
                oeParameter.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oeParameter);
                // FLAG takes rsGBN. getResult and getDataByKey return only rows whose FLAG is 'C'
                // or 'B'.
                oeParameter = new System.Data.OleDb.OleDbParameter("param4", System.Data.OleDb.OleDbType.VarChar, 1);
                oeParameter.Value = rsGBN;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param5", System.Data.OleDb.OleDbType.VarChar, 1);
                // Every new row starts with GUBN 'W'. getResult returns only rows whose GUBN is
                // 'R', and within this class only UpdateInit sets 'R'.
                oeParameter.Value = 'W';
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param6", System.Data.OleDb.OleDbType.VarChar, 7);
                oeParameter.Value = rsCUCD;
                oleDbCmd.Parameters.Add(oeParameter);
                // HNME is filled from rsCUNM. This field and the next two name fields are sent as
                // VarWChar (Unicode); the other fields go as VarChar.
                oeParameter = new System.Data.OleDb.OleDbParameter("param7", System.Data.OleDb.OleDbType.VarWChar, 40);
                oeParameter.Value = rsCUNM;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param8", System.Data.OleDb.OleDbType.VarWChar, 50);
                oeParameter.Value = rsGSNM;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param9", System.Data.OleDb.OleDbType.VarWChar, 50);
                oeParameter.Value = rsPTNM;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param10", System.Data.OleDb.OleDbType.VarChar, 15);
                oeParameter.Value = rsCHNO;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param11", System.Data.OleDb.OleDbType.VarChar, 7);
                // JNID gets the two strings joined with nothing between them, so "AB" and "12"
                // give "AB12". The parameter size is 7.
                oeParameter.Value = rsJNO1 + rsJNO2;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param12", System.Data.OleDb.OleDbType.VarChar, 1);
                oeParameter.Value = rsSEXX;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param13", System.Data.OleDb.OleDbType.VarChar, 3);
                oeParameter.Value = rsAGEE;
                oleDbCmd.Parameters.Add(oeParameter);
                // BOCD (param14) takes rsBOGI and DTNM (param15) takes rsMENM. These pairings
                // follow only from position in the column list.
                oeParameter = new System.Data.OleDb.OleDbParameter("param14", System.Data.OleDb.OleDbType.VarChar, 20);
                oeParameter.Value = rsBOGI;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param15", System.Data.OleDb.OleDbType.VarChar, 7);
                oeParameter.Value = rsMENM;
                oleDbCmd.Parameters.Add(oeParameter);

                
                oleDbCmd.CommandText = oSql;
                // ExecuteNonQuery returns the number of rows the insert affected, and that number
                // becomes the result. The connection is closed only on this success path.
                rtnVal = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();
                return rtnVal;
            }
            catch (Exception e)
            {
                // Any failure from connecting, the duplicate check or the insert ends here. The
                // method returns -1 instead of throwing, so callers must compare the result with
                // -1 and -2 and read msError.
                rtnVal = -1;
                msError = e.Message;
                return rtnVal;
            }
            finally
            {
                // Runs on every exit, including the -2 and -1 returns. oleDbCmd still refers to
                // this object, and the next call sets its connection, text and parameters again.
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Returns finished results: FLAG 'C' or 'B' with GUBN 'R'. Any exception yields an empty
        /// table, with the error kept in msError.
        /// </summary>
        public static DataTable getResult()
        {
            try
            {
                // msSql is blanked first, so after an early failure it does not hold an older
                // query.
                msSql = "";

                //Connection
                if (oleDbCn == null)
                {
                    Connection();
                }
                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;
                string sSql = "";

                // The aliases give callers their column names: hnme comes back as CUNM, gubn as
                // STATUS and flag as GBN. ATCD, BSCD, ERROR and EXNO are constant empty strings.
                sSql = sSql + "SELECT jsdt   AS JSDT" + Environment.NewLine;
                sSql = sSql + "     , jsno   AS JSNO" + Environment.NewLine;
                sSql = sSql + "     , gscd   AS GSCD" + Environment.NewLine;
                sSql = sSql + "     , ''     AS ATCD" + Environment.NewLine;
                sSql = sSql + "     , ''     AS BSCD" + Environment.NewLine;
                sSql = sSql + "     , cucd   AS CUCD" + Environment.NewLine;
                sSql = sSql + "     , ptnm   AS PTNM" + Environment.NewLine;
                sSql = sSql + "     , hnme   AS CUNM" + Environment.NewLine;
                sSql = sSql + "     , jjno   AS JJNO" + Environment.NewLine;
                sSql = sSql + "     , chno   AS CHNO" + Environment.NewLine;

                // TEXT is chr1 followed by a carriage return and line feed. In SQL Server a NULL
                // chr1 makes TEXT NULL under the default concatenation setting.
                sSql = sSql + "     , chr1 + char(13) + char(10)  " + Environment.NewLine;
                sSql = sSql + "               AS TEXT" + Environment.NewLine;

                // CONVERT style 23 gives yyyy-mm-dd and style 8 gives hh:mi:ss, so udtm is split
                // into a date column REDT and a time column RETM.
                sSql = sSql + "     , CONVERT(varchar(10),udtm,23)              AS REDT " + Environment.NewLine;
                sSql = sSql + "     , CONVERT(varchar(10),udtm,8)               AS RETM " + Environment.NewLine;
                sSql = sSql + "     , ''     AS ERROR" + Environment.NewLine;
                sSql = sSql + "     , gubn   AS STATUS " + Environment.NewLine;
                sSql = sSql + "     , flag   AS GBN " + Environment.NewLine;
                sSql = sSql + "     , ''     AS EXNO" + Environment.NewLine;
                sSql = sSql + "  FROM ITG_SML " + Environment.NewLine;
                sSql = sSql + " WHERE 1=1" + Environment.NewLine;
                // Rows inserted by OrderInsert start with GUBN 'W' and appear here only after
                // their GUBN becomes 'R' and their FLAG is 'C' or 'B'.
                sSql = sSql + "   AND FLAG IN ( 'C','B' ) " + Environment.NewLine;
                sSql = sSql + "   AND GUBN = 'R' " + Environment.NewLine;

                oleDbCmd.CommandText = sSql;
                oleDbCmd.CommandTimeout = 0;
                // The exact query text is kept in msSql after the run.
                msSql = sSql;

                System.Data.OleDb.OleDbDataAdapter oDataAdapter = new System.Data.OleDb.OleDbDataAdapter(oleDbCmd);

                System.Data.DataTable oTable = new System.Data.DataTable();
                oDataAdapter.Fill(oTable);

                // The connection is closed only after Fill. The filled DataTable is disconnected
                // and stays readable after Close.
                oleDbCn.Close();
                return oTable;
            }
            catch (Exception e)
            {
                msError = e.Message;
                return new DataTable();
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Returns rows with FLAG 'C' or 'B' for one JSDT and JSNO, whatever their GUBN, so a key
        /// with several GSCD values can give several rows. The column list matches getResult's
        /// except that EXNO is dropped. Unlike the other data methods, it rethrows failures as a
        /// plain Exception carrying only the message and leaves msError unset.
        /// </summary>
        public static DataTable getDataByKey(string rsJSDT, string rsJSNO)
        {
            System.Data.OleDb.OleDbParameter oeParameter = null;

            try
            {
                msSql = "";

                //Connection
                if (oleDbCn == null)
                {
                    Connection();
                }
                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;
                string sSql = "";

                sSql = sSql + "SELECT jsdt   AS JSDT" + Environment.NewLine;
                sSql = sSql + "     , jsno   AS JSNO" + Environment.NewLine;
                sSql = sSql + "     , gscd   AS GSCD" + Environment.NewLine;
                sSql = sSql + "     , ''     AS ATCD" + Environment.NewLine;
                sSql = sSql + "     , ''     AS BSCD" + Environment.NewLine;
                sSql = sSql + "     , cucd   AS CUCD" + Environment.NewLine;
                sSql = sSql + "     , ptnm   AS PTNM" + Environment.NewLine;
                sSql = sSql + "     , hnme   AS CUNM" + Environment.NewLine;
                sSql = sSql + "     , jjno   AS JJNO" + Environment.NewLine;
                sSql = sSql + "     , chno   AS CHNO" + Environment.NewLine;

                sSql = sSql + "     , chr1 + char(13) + char(10)  " + Environment.NewLine;
                sSql = sSql + "               AS TEXT" + Environment.NewLine;

                sSql = sSql + "     , CONVERT(varchar(10),udtm,23)              AS REDT " + Environment.NewLine;
                sSql = sSql + "     , CONVERT(varchar(10),udtm,8)               AS RETM " + Environment.NewLine;
                sSql = sSql + "     , ''     AS ERROR" + Environment.NewLine;
                sSql = sSql + "     , gubn   AS STATUS " + Environment.NewLine;
                sSql = sSql + "     , flag   AS GBN " + Environment.NewLine;
                sSql = sSql + "  FROM ITG_SML " + Environment.NewLine;
                sSql = sSql + " WHERE 1=1" + Environment.NewLine;
                // There is no GUBN filter here, unlike getResult.
                sSql = sSql + "   AND FLAG IN ( 'C','B' ) " + Environment.NewLine;

                sSql = sSql + "   AND jsdt = ? " + Environment.NewLine;
                sSql = sSql + "   AND jsno = ? " + Environment.NewLine;

                //Parameter 추가
                oleDbCmd.Parameters.Clear();

                // param1 and param2 fill the jsdt and jsno placeholders, in that order.
                oeParameter = new System.Data.OleDb.OleDbParameter("param1", System.Data.OleDb.OleDbType.VarChar, 8);
                oeParameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param2", System.Data.OleDb.OleDbType.VarChar, 5);
                oeParameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oeParameter);

                oleDbCmd.CommandText = sSql;
                oleDbCmd.CommandTimeout = 0;

                // Builds a readable copy of the SQL in msSql by replacing each '?' with its
                // parameter value in single quotes. The command itself still runs with the bound
                // parameters. tCnt starts at -1, so the first match uses parameter 0.
                int tPos = 0;
                int tCnt = -1;
                msSql = sSql;
                tPos = (msSql.IndexOf("?", tPos));
                while (tPos != -1)
                {
                    tCnt = tCnt + 1;
                    // Example: with '?' at position p and the value "ABC", Insert puts 'ABC' in
                    // front of the '?'. Remove then deletes the one character just after the 5
                    // inserted characters, which is the '?'. tPos then moves to p + 3 + 3 before
                    // the next search.
                    msSql = msSql.Insert(tPos, "'" + oleDbCmd.Parameters[tCnt].Value + "'");
                    msSql = msSql.Remove(tPos + ("'" + oleDbCmd.Parameters[tCnt].Value + "'").Length, 1);
                    // Moving past the inserted text keeps a '?' inside a value from being read as
                    // a placeholder. A null parameter value makes ToString throw here, and the
                    // catch below rethrows it.
                    tPos = tPos + oleDbCmd.Parameters[tCnt].Value.ToString().Length + 3;
                    tPos = (msSql.IndexOf("?", tPos));
                }

                System.Data.OleDb.OleDbDataAdapter oDataAdapter = new System.Data.OleDb.OleDbDataAdapter(oleDbCmd);

                System.Data.DataTable oTable = new System.Data.DataTable();
                oDataAdapter.Fill(oTable);

                oleDbCn.Close();
                return oTable;
            }
            catch (Exception e)
            {
                // The exception is rethrown with only its message, so callers of this method need
                // a try/catch rather than a return-code check.
                throw new Exception(e.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
        
        /// <summary>
        /// Marks one row, found by JSDT, JSNO and GSCD, as done or failed. GUBN becomes 'D' when
        /// rsError is the empty string and 'E' otherwise, EROR takes rsError and DDTM takes the
        /// server time. Returns the affected row count, which is 0 when no row has the key, or -1
        /// with msError set on any exception.
        /// </summary>
        public static int UpdateStatus(string rsJSDT, string rsJSNO, string rsGSCD, string rsError)
        {
            int rtnVal = -1;
            string sStatus = "D";
            System.Data.OleDb.OleDbParameter oeParameter = null; 

            try
            {
                //Connection
                if (oleDbCn == null)
                {
                    Connection();
                }
                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;
                string oSql = "";
                oSql = oSql + " UPDATE ITG_SML" + Environment.NewLine;
                oSql = oSql + "    SET GUBN = ? " + Environment.NewLine;
                oSql = oSql + "     ,  EROR = ? " + Environment.NewLine;
                oSql = oSql + "     ,  DDTM = getdate() " + Environment.NewLine;
                oSql = oSql + "  WHERE 1=1 " + Environment.NewLine;
                oSql = oSql + "    AND JSDT = ? " + Environment.NewLine;
                oSql = oSql + "    AND JSNO = ? " + Environment.NewLine;
                oSql = oSql + "    AND GSCD = ? " + Environment.NewLine;

                //Parameter 추가
                oleDbCmd.Parameters.Clear();

                // Only the exact empty string counts as no error. A null rsError is not equal to
                // "", so it also gives 'E'.
                if (rsError != "")
                {
                    sStatus = "E";
                }

                oeParameter = new System.Data.OleDb.OleDbParameter("param1", System.Data.OleDb.OleDbType.VarChar, 1);
                oeParameter.Value = sStatus;
                oleDbCmd.Parameters.Add(oeParameter);
                // The error text is sent as VarWChar with size 1000.
                oeParameter = new System.Data.OleDb.OleDbParameter("param2", System.Data.OleDb.OleDbType.VarWChar, 1000);
                oeParameter.Value = rsError;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param3", System.Data.OleDb.OleDbType.VarChar, 8);
                oeParameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param4", System.Data.OleDb.OleDbType.VarChar, 5);
                oeParameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param5", System.Data.OleDb.OleDbType.VarChar, 5);
                oeParameter.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oeParameter);


                oleDbCmd.CommandText = oSql;
                rtnVal = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();
                return rtnVal;
            }
            catch (Exception e)
            {
                msError = e.Message;
                rtnVal = -1;
                return rtnVal;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
        /// <summary>
        /// Sets GUBN back to 'R' for the row with the given key and FLAG, so a row whose FLAG is
        /// 'B' or 'C' shows up again in getResult. Returns the affected row count, or -1 with
        /// msError set on failure.
        /// </summary>
        public static int UpdateInit(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG)
        {
            int rtnVal = -1;
            System.Data.OleDb.OleDbParameter oeParameter = null;

            try
            {
                //Connection
                if (oleDbCn == null)
                {
                    Connection();
                }
                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;
                string oSql = "";
                oSql = oSql + " UPDATE ITG_SML" + Environment.NewLine;
                oSql = oSql + "    SET GUBN = 'R' " + Environment.NewLine;
                oSql = oSql + "  WHERE 1=1 " + Environment.NewLine;
                oSql = oSql + "    AND JSDT = ? " + Environment.NewLine;
                oSql = oSql + "    AND JSNO = ? " + Environment.NewLine;
                oSql = oSql + "    AND GSCD = ? " + Environment.NewLine;
                // FLAG is part of the match. A row whose FLAG differs from the mapped rsFLG is
                // left unchanged, and the result is 0.
                oSql = oSql + "    AND FLAG = ?" + Environment.NewLine;

                //Parameter 추가
                oleDbCmd.Parameters.Clear();

                oeParameter = new System.Data.OleDb.OleDbParameter("param1", System.Data.OleDb.OleDbType.VarChar, 8);
                oeParameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param2", System.Data.OleDb.OleDbType.VarChar, 5);
                oeParameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param3", System.Data.OleDb.OleDbType.VarChar, 5);
                oeParameter.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oeParameter);
                // Numeric flag codes are mapped to the stored letters: "65" becomes "B" and "60"
                // becomes "C". Any other value, such as "B" itself, passes through unchanged.
                if (rsFLG == "65") rsFLG = "B";
                else if (rsFLG == "60") rsFLG = "C";
                oeParameter = new System.Data.OleDb.OleDbParameter("param4", System.Data.OleDb.OleDbType.VarChar, 1);
                oeParameter.Value = rsFLG;
                oleDbCmd.Parameters.Add(oeParameter);

                oleDbCmd.CommandText = oSql;
                rtnVal = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();
                return rtnVal;
            }
            catch (Exception e)
            {
                msError = e.Message;
                rtnVal = -1;
                return rtnVal;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Replaces ptnm on the row that matches the key and FLAG, returning the affected row count
        /// or -1 with msError set on failure. rsFLG is compared as given, without the "65"/"60"
        /// mapping UpdateInit applies, so callers must pass the stored letter.
        /// </summary>
        public static int UpdatePatNM(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG, string rsPATNM)
        {
            int rtnVal = -1;
            System.Data.OleDb.OleDbParameter oeParameter = null;

            try
            {
                //Connection
                if (oleDbCn == null)
                {
                    Connection();
                }
                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;
                string oSql = "";
                oSql = oSql + " UPDATE ITG_SML" + Environment.NewLine;
                oSql = oSql + "    SET ptnm = ? " + Environment.NewLine;
                oSql = oSql + "  WHERE 1=1 " + Environment.NewLine;
                oSql = oSql + "    AND JSDT = ? " + Environment.NewLine;
                oSql = oSql + "    AND JSNO = ? " + Environment.NewLine;
                oSql = oSql + "    AND GSCD = ? " + Environment.NewLine;
                oSql = oSql + "    AND FLAG = ?" + Environment.NewLine;

                //Parameter 추가
                oleDbCmd.Parameters.Clear();
                // No size is given, unlike the other parameters. The value is sent as VarWChar,
                // as OrderInsert writes PTNM.
                oeParameter = new System.Data.OleDb.OleDbParameter("param0", System.Data.OleDb.OleDbType.VarWChar);
                // param0 comes first because the SET placeholder comes before the WHERE
                // placeholders, and binding follows position rather than names.
                oeParameter.Value = rsPATNM;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param1", System.Data.OleDb.OleDbType.VarChar, 8);
                oeParameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param2", System.Data.OleDb.OleDbType.VarChar, 5);
                oeParameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param3", System.Data.OleDb.OleDbType.VarChar, 5);
                oeParameter.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new System.Data.OleDb.OleDbParameter("param4", System.Data.OleDb.OleDbType.VarChar, 1);
                oeParameter.Value = rsFLG;
                oleDbCmd.Parameters.Add(oeParameter);

                oleDbCmd.CommandText = oSql;
                rtnVal = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();
                return rtnVal;
            }
            catch (Exception e)
            {
                msError = e.Message;
                rtnVal = -1;
                return rtnVal;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
    }
}

/*
 * Reads and writes one SQL Server table, ITG_SML_LORBELIA, over OLE DB through static methods that
 * share one static connection and one static command. Each method reopens the connection when it
 * is missing or closed, clears and refills the command's parameters in the order of its '?'
 * placeholders, runs the command and closes the connection again. OrderInsert adds rows with GUBN
 * 'W'. getResult returns only rows with GUBN 'R' and FLAG 'C' or 'B', UpdateStatus sets GUBN to
 * 'D' or 'E', and UpdateInit sets it back to 'R'. The server fields must be set before the first
 * call, and calls must not overlap, because each one rewrites the same command's text and
 * parameters.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace OUTInterface
{
    class clsOCS_LORBELIA
    {
        /// <summary>
        /// Holds the message of the most recent caught exception in the methods that report failure
        /// by return value; a later success does not clear it.
        /// </summary>
        public static string msError = "";
        /// <summary>
        /// Holds the SELECT text built by getResult or getDataByKey; after getDataByKey it holds
        /// the query with the key values written in as quoted literals.
        /// </summary>
        public static string msSql = "";

        /// <summary>
        /// Null until the first Connection call; each call of Connection replaces it with a new
        /// connection object.
        /// </summary>
        public static OleDbConnection oleDbCn;
        /// <summary>
        /// Every method reuses this one command, so the text and parameters of one call are
        /// overwritten by the next.
        /// </summary>
        public static OleDbCommand oleDbCmd = new OleDbCommand();

        /// <summary>
        /// These four settings are read only when Connection builds the connection string, so a
        /// change takes effect at the next reconnect.
        /// </summary>
        public static string msServer = "";
        public static string msServerID = "";
        public static string msServerPwd = "";
        public static string msCatalog = "";

        /// <summary>
        /// Callers run this lazily, and every data method closes the connection when it finishes,
        /// so most calls open it again.
        /// </summary>
        public static void Connection()
        {
            oleDbCn = new OleDbConnection();

            try
            {
                // Uses the SQLOLEDB provider with a SQL Server login; the four fields are joined
                // into the string exactly as they are.
                oleDbCn.ConnectionString = "Provider=SQLOLEDB;Data Source=" 
                                                + msServer + ";User ID=" 
                                                + msServerID + ";Password=" 
                                                + msServerPwd + ";Initial Catalog=" + msCatalog + ";OLEDB.NET=true";
                
                oleDbCn.Open();
            }
            catch (Exception e)
            {
                // Rethrows as a plain Exception carrying only the message, so callers get the text
                // but not the original exception type.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns -2 when a row with the same JSDT, JSNO and GSCD already exists, -1 on any
        /// exception (message in msError), and otherwise the ExecuteNonQuery count. Of the many
        /// arguments, only those bound below reach the table.
        /// </summary>
        public static int OrderInsert(string rsCUCD, string rsJSDT, string rsJSNO
                                    , string rsGSCD, string rsGSNM, string rsCHNO
                                    , string rsPTNM, string rsKCCD, string rsKCNM
                                    , string rsBIDT, string rsJNO1, string rsJNO2
                                    , string rsSEXX, string rsAGEE, string rsPIDT
                                    , string rsWARD, string rsJKNM, string rsMENM
                                    , string rsNOTE, string rsSBNO, string rsCHDT
                                    , string rsHGCD, string rsCUNM, string rsBSCD
                                    , string rsGBN , string rsSTCD, string rsBOGI
                                    , string rsBCPRTNO, string rsADD)
        {
            int ret = -1, iRet = -1;
            OleDbParameter param = null;

            try
            {
                // A null connection is built first; the following state check then reopens one
                // that an earlier call closed.
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                // This lookup on the three key columns guards against inserting the same order
                // item twice.
                string sSql = "";
                sSql = "select * " + Environment.NewLine;
                sSql += "  from ITG_SML_LORBELIA" + Environment.NewLine;
                sSql += " where 1=1 " + Environment.NewLine;
                sSql += "   and JSDT  = ?" + Environment.NewLine;
                sSql += "   and JSNO  = ?" + Environment.NewLine;
                sSql += "   and GSCD  = ?" + Environment.NewLine;                

                // Parameters left over from the previous call must go, since OLE DB binds them to
                // the '?' marks by position and not by name.
                oleDbCmd.Parameters.Clear();

                // The names param1, param2 and so on are only labels; the order of the Add calls
                // decides which '?' each value fills.
                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param3", OleDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);
                                                
                oleDbCmd.CommandText = sSql;
                // A timeout of 0 makes the command wait without limit.
                oleDbCmd.CommandTimeout = 0;

                OleDbDataAdapter adapter = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();

                adapter.Fill(dt);

                if (dt.Rows.Count > 0)
                {
                    return -2;                    
                }

                // A non-empty rsADD asks for a repeat number. CheckAddGSCD counts rows that
                // already have this PTNM, CHNO and JNID, and the count becomes IADD. For example,
                // two earlier rows give "2", while no match or an error gives "".
                if (rsADD != "")
                {
                    // CheckAddGSCD reuses the shared command and its open connection, so it must
                    // run here, after the duplicate check and before the insert parameters are
                    // built, which are cleared again below.
                    iRet = CheckAddGSCD(rsPTNM, rsCHNO, rsJNO1 + rsJNO2);
                    if (iRet > 0)
                        rsADD = iRet.ToString();
                    else
                        rsADD = "";
                }

                // Keeps only the text before the first '['; for example "ABC[12]" becomes "ABC",
                // and a value without '[' stays unchanged.
                if (rsJKNM != "")
                {
                    if (rsJKNM.Contains<char>('['))
                    {
                        string[] sWard = rsJKNM.Split('[');
                        rsJKNM = sWard[0];
                    }
                }
                
                sSql = "";
                // Nineteen columns but eighteen placeholders: IDTM takes the server time from
                // getDate(), so the parameters below skip it.
                sSql += " INSERT INTO ITG_SML_LORBELIA( " + Environment.NewLine;
                sSql += "                      JSDT, JSNO, GSCD, FLAG, GUBN," + Environment.NewLine;
                sSql += "                      CUCD, HNME, GSNM, PTNM, CHNO," + Environment.NewLine;
                sSql += "                      JNID, SEXX, AGEE, BOCD, BCNO, " + Environment.NewLine;
                sSql += "                      DTNM, IDTM, IADD, JKNM" + Environment.NewLine;
                sSql += "                      ) " + Environment.NewLine;
                sSql += "  VALUES ( ?, ?, ?, ?, ?, " + Environment.NewLine;
                sSql += "           ?, ?, ?, ?, ?, " + Environment.NewLine;
                sSql += "           ?, ?, ?, ?, ?, " + Environment.NewLine;
                sSql += "           ?, getDate(), ?, ? )" + Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param3", OleDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                // FLAG receives rsGBN; getResult and getDataByKey later select only rows whose
                // FLAG is 'C' or 'B'.
                param = new OleDbParameter("param4", OleDbType.VarChar, 1);
                param.Value = rsGBN;
                oleDbCmd.Parameters.Add(param);

                // Every new row starts with GUBN 'W'; getResult does not return it until GUBN
                // becomes 'R'.
                param = new OleDbParameter("param5", OleDbType.VarChar, 1);
                param.Value = 'W';
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param6", OleDbType.VarChar, 7);
                param.Value = rsCUCD;
                oleDbCmd.Parameters.Add(param);

                // Name columns are bound as VarWChar (Unicode), while code and number columns use
                // VarChar.
                param = new OleDbParameter("param7", OleDbType.VarWChar, 40);
                param.Value = rsCUNM;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param8", OleDbType.VarWChar, 50);
                param.Value = rsGSNM;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param9", OleDbType.VarWChar, 50);
                param.Value = rsPTNM;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param10", OleDbType.VarChar, 15);
                param.Value = rsCHNO;
                oleDbCmd.Parameters.Add(param);

                // JNID is the two parts joined, and it is the same value CheckAddGSCD counted
                // against above.
                param = new OleDbParameter("param11", OleDbType.VarChar, 7);
                param.Value = rsJNO1 + rsJNO2;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param12", OleDbType.VarChar, 1);
                param.Value = rsSEXX;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param13", OleDbType.VarChar, 3);
                param.Value = rsAGEE;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param14", OleDbType.VarChar, 20);
                param.Value = rsBOGI;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param15", OleDbType.VarChar, 11);
                param.Value = rsBCPRTNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param16", OleDbType.VarChar, 7);
                param.Value = rsMENM;
                oleDbCmd.Parameters.Add(param);

                // The repeat count may run to two digits or more.
                param = new OleDbParameter("param17", OleDbType.VarChar, 3);
                param.Value = rsADD;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param18", OleDbType.VarChar, 50);
                param.Value = rsJKNM;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = sSql;

                // On success the connection is closed here; the -2 return above leaves before
                // reaching this line.
                ret = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return ret;
            }
            catch (Exception e)
            {
                // Errors come back as -1 rather than an exception, so callers must check msError
                // to see what happened.
                ret = -1;
                msError = e.Message;

                return ret;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
            
        }

        /// <summary>
        /// Returns rows with FLAG 'C' or 'B' and GUBN 'R'. On any error it returns an empty table
        /// rather than throwing, with the message kept in msError.
        /// </summary>
        public static DataTable getResult()
        {
            try
            {
                // Takes no parameters; the query below has no placeholders.
                msSql = "";
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;
                
                msSql = "";
                // The columns are renamed to a fixed layout, and ATCD, BSCD and ERROR are returned
                // as empty constant columns.
                msSql = "SELECT jsdt   AS JSDT" + Environment.NewLine;
                msSql += "     , jsno   AS JSNO" + Environment.NewLine;
                msSql += "     , gscd   AS GSCD" + Environment.NewLine;
                msSql += "     , ''     AS ATCD" + Environment.NewLine;
                msSql += "     , ''     AS BSCD" + Environment.NewLine;
                msSql += "     , cucd   AS CUCD" + Environment.NewLine;
                msSql += "     , ptnm   AS PTNM" + Environment.NewLine;
                msSql += "     , hnme   AS CUNM" + Environment.NewLine;
                msSql += "     , jjno   AS JJNO" + Environment.NewLine;
                msSql += "     , chno   AS CHNO" + Environment.NewLine;
                // TEXT is chr1 followed by a carriage return and line feed.
                msSql += "     , chr1 + char(13) + char(10)  " + Environment.NewLine;
                msSql += "               AS TEXT" + Environment.NewLine;
                // SQL Server CONVERT style 23 gives yyyy-mm-dd and style 8 gives hh:mi:ss, so udtm
                // is split into date and time strings.
                msSql += "     , CONVERT(varchar(10),udtm,23)              AS REDT " + Environment.NewLine;
                msSql += "     , CONVERT(varchar(10),udtm,8)               AS RETM " + Environment.NewLine;
                msSql += "     , ''     AS ERROR" + Environment.NewLine;
                msSql += "     , gubn   AS STATUS " + Environment.NewLine;
                msSql += "     , flag    AS GBN " + Environment.NewLine;
                msSql += "     , EXNO   AS EXNO" + Environment.NewLine;
                msSql += "     , IADD   AS IADD" + Environment.NewLine;
                msSql += "  FROM ITG_SML_LORBELIA " + Environment.NewLine;
                msSql += " WHERE 1=1" + Environment.NewLine;
                // Only rows with FLAG 'C' or 'B' and GUBN 'R' are returned; UpdateInit is what
                // sets GUBN to 'R'.
                msSql += "   AND FLAG IN ( 'C','B' ) " + Environment.NewLine;
                msSql += "   AND GUBN = 'R' " + Environment.NewLine;

                oleDbCmd.CommandText = msSql;
                oleDbCmd.CommandTimeout = 0;
                
                OleDbDataAdapter adapter = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();
                
                adapter.Fill(dt);

                // When IADD holds a value, the repeat number is appended to JJNO. For example,
                // JJNO "1234567" with IADD "2" becomes "1234567_2". A null IADD turns into ""
                // through ToString and is skipped.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["IADD"].ToString() != "")
                        dt.Rows[i]["JJNO"] = dt.Rows[i]["JJNO"].ToString().Trim() + "_" + dt.Rows[i]["IADD"].ToString().Trim();
                }

                oleDbCn.Close();

                return dt;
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
        /// Returns rows with FLAG 'C' or 'B' for one JSDT and JSNO across every GSCD and GUBN,
        /// without the EXNO and IADD columns. Unlike most methods here, it throws on failure.
        /// </summary>
        public static DataTable getDataByKey(string rsJSDT, string rsJSNO)
        {
            OleDbParameter param = null;

            try
            {
                msSql = "";
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                msSql = "";
                msSql = "SELECT jsdt   AS JSDT" + Environment.NewLine;
                msSql += "     , jsno   AS JSNO" + Environment.NewLine;
                msSql += "     , gscd   AS GSCD" + Environment.NewLine;
                msSql += "     , ''     AS ATCD" + Environment.NewLine;
                msSql += "     , ''     AS BSCD" + Environment.NewLine;
                msSql += "     , cucd   AS CUCD" + Environment.NewLine;
                msSql += "     , ptnm   AS PTNM" + Environment.NewLine;
                msSql += "     , hnme   AS CUNM" + Environment.NewLine;
                msSql += "     , jjno   AS JJNO" + Environment.NewLine;
                msSql += "     , chno   AS CHNO" + Environment.NewLine;
                msSql += "     , chr1 + char(13) + char(10)  " + Environment.NewLine;
                msSql += "               AS TEXT" + Environment.NewLine;
                msSql += "     , CONVERT(varchar(10),udtm,23)              AS REDT " + Environment.NewLine;
                msSql += "     , CONVERT(varchar(10),udtm,8)               AS RETM " + Environment.NewLine;
                msSql += "     , ''     AS ERROR" + Environment.NewLine;
                msSql += "     , gubn   AS STATUS " + Environment.NewLine;
                msSql += "     , flag   AS GBN " + Environment.NewLine;
                msSql += "  FROM ITG_SML_LORBELIA " + Environment.NewLine;
                msSql += " WHERE 1=1" + Environment.NewLine;
                msSql += "   AND FLAG IN ( 'C','B' ) " + Environment.NewLine;
                msSql += "   AND jsdt = ? " + Environment.NewLine;
                msSql += "   AND jsno = ? " + Environment.NewLine;
                

                oleDbCmd.Parameters.Clear();

                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = msSql;
                oleDbCmd.CommandTimeout = 0;

                // This loop only rewrites msSql into a readable copy with the values filled in.
                // The command already holds the placeholder text, because CommandText was assigned
                // before the loop and strings are immutable.
                int index = 0, pcnt = -1;


                index = msSql.IndexOf("?", index);

                while (index != -1)
                {
                    pcnt = pcnt + 1;

                    // The quoted value goes in in front of the '?', so the '?' now sits right
                    // after the inserted text.
                    msSql = msSql.Insert(index, "'" + oleDbCmd.Parameters[pcnt].Value.ToString() + "'");

                    // Removes the '?' that follows the inserted literal. For example, "jsno = ? "
                    // with value "12345" becomes "jsno = '12345' ".
                    msSql = msSql.Remove(index + ("'" + oleDbCmd.Parameters[pcnt].Value.ToString() + "'").Length, 1);
                    // Moves past the literal (value length plus two quotes) and one more
                    // character, then the search continues for the next '?'.
                    index = index + oleDbCmd.Parameters[pcnt].Value.ToString().Length + 3;
                    index = msSql.IndexOf("?", index);
                }

                OleDbDataAdapter adapter = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();

                adapter.Fill(dt);

                oleDbCn.Close();

                return dt;
            }
            catch (Exception e)
            {
                // Rethrown with the message only, so the caller receives an exception instead of
                // -1.
                throw new Exception(e.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Records the outcome for one keyed row: GUBN becomes 'D' when rsError is empty, otherwise
        /// 'E', and EROR and DDTM are written in the same statement. Returns the affected row
        /// count, or -1 with msError set.
        /// </summary>
        public static int UpdateStatus(string rsJSDT, string rsJSNO, string rsGSCD, string rsError)
        {
            int ret = -1;
            string sStatus = "D";
            OleDbParameter param = null;

            try
            {
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string sSql = "";
                sSql = " UPDATE ITG_SML_LORBELIA" + Environment.NewLine;
                sSql += "    SET GUBN = ? " + Environment.NewLine;
                sSql += "     ,  EROR = ? " + Environment.NewLine;
                sSql += "     ,  DDTM = getdate() " + Environment.NewLine;
                sSql += "  WHERE 1=1 " + Environment.NewLine;
                sSql += "    AND JSDT = ? " + Environment.NewLine;
                sSql += "    AND JSNO = ? " + Environment.NewLine;
                sSql += "    AND GSCD = ? " + Environment.NewLine;                

                oleDbCmd.Parameters.Clear();

                // Any non-empty error text switches the status to 'E'; for example, "" gives 'D'
                // and "timeout" gives 'E'.
                if (rsError != "")
                {
                    sStatus = "E";
                }
                param = new OleDbParameter("param1", OleDbType.VarChar, 1);
                param.Value = sStatus;
                oleDbCmd.Parameters.Add(param);

                // The error text is bound as Unicode with a declared size of 1000.
                param = new OleDbParameter("param2", OleDbType.VarWChar, 1000);
                param.Value = rsError;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param3", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param4", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param5", OleDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);


                oleDbCmd.CommandText = sSql;

                // The count is 0 when no row matches the three keys.
                ret = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return ret;
            }
            catch (Exception e)
            {
                msError = e.Message;
                ret = -1;
                return ret;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Sets GUBN back to 'R' for one row, which makes it eligible for getResult again. Returns
        /// the affected row count, or -1 with msError set.
        /// </summary>
        public static int UpdateInit(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG)
        {
            int ret = -1;
            OleDbParameter param = null;

            try
            {
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string sSql = "";
                sSql = " UPDATE ITG_SML_LORBELIA" + Environment.NewLine;
                // Only GUBN changes; FLAG, EROR and DDTM stay as they were.
                sSql += "    SET GUBN = 'R' " + Environment.NewLine;
                sSql += "  WHERE 1=1 " + Environment.NewLine;
                sSql += "    AND JSDT = ? " + Environment.NewLine;
                sSql += "    AND JSNO = ? " + Environment.NewLine;
                sSql += "    AND GSCD = ? " + Environment.NewLine;
                sSql += "    AND FLAG = ?" + Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param3", OleDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                // Maps "65" to 'B' and "60" to 'C'; any other value is used as the one-character
                // FLAG unchanged.
                if (rsFLG == "65") rsFLG = "B";
                else if (rsFLG == "60") rsFLG = "C";
                param = new OleDbParameter("param4", OleDbType.VarChar, 1);
                param.Value = rsFLG;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = sSql;

                ret = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return ret;
            }
            catch (Exception e)
            {
                msError = e.Message;
                ret = -1;
                return ret;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Replaces ptnm on the row matched by JSDT, JSNO, GSCD and FLAG. Returns the affected row
        /// count, or -1 with msError set.
        /// </summary>
        public static int UpdatePatNM(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG, string rsPATNM)
        {
            int ret = -1;
            OleDbParameter param = null;

            try
            {
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string sSql = "";
                sSql = " UPDATE ITG_SML_LORBELIA" + Environment.NewLine;
                sSql += "    SET ptnm = ? " + Environment.NewLine;
                sSql += "  WHERE 1=1 " + Environment.NewLine;
                sSql += "    AND JSDT = ? " + Environment.NewLine;
                sSql += "    AND JSNO = ? " + Environment.NewLine;
                sSql += "    AND GSCD = ? " + Environment.NewLine;
                sSql += "    AND FLAG = ?" + Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                // No size is given, so the parameter length follows the value.
                param = new OleDbParameter("param0", OleDbType.VarChar);
                param.Value = rsPATNM;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param3", OleDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                // The flag is bound as passed; the "65"/"60" mapping of UpdateInit is not applied
                // here, so the caller must supply the FLAG letter itself.
                param = new OleDbParameter("param4", OleDbType.VarChar, 1);
                param.Value = rsFLG;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = sSql;

                ret = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return ret;
            }
            catch (Exception e)
            {
                msError = e.Message;
                ret = -1;
                return ret;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Counts existing rows with this PTNM, CHNO and JNID. It returns the count when it is
        /// above zero, and -1 for no match or any error, so a caller cannot tell those two cases
        /// apart. It opens no connection of its own and relies on the shared command already being
        /// connected, as OrderInsert arranges.
        /// </summary>
        public static int CheckAddGSCD(string rsPTNM, string rsCHNO, string rsJNID)
        {
            int ret = -1;

            int iRet = 0;

            OleDbParameter param = null;

            try
            {
                // It checks patient name, CHNO and JNID only, ignoring JSDT, JSNO and GSCD, so
                // matches from other orders are counted too.
                string sSql = "";
                sSql = " SELECT COUNT(*) AS CNT FROM ITG_SML_LORBELIA" + Environment.NewLine;
                sSql += "  WHERE 1=1 " + Environment.NewLine;
                sSql += "    AND PTNM = ? " + Environment.NewLine;
                sSql += "    AND CHNO = ? " + Environment.NewLine;
                sSql += "    AND JNID = ? " + Environment.NewLine;

                // This clears the shared command's parameters, and the caller sets its own again
                // afterwards.
                oleDbCmd.Parameters.Clear();

                param = new OleDbParameter("param0", OleDbType.VarChar);
                param.Value = rsPTNM;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param1", OleDbType.VarChar);
                param.Value = rsCHNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 7);
                param.Value = rsJNID;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = sSql;
                oleDbCmd.CommandTimeout = 0;

                OleDbDataAdapter adapter = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();

                adapter.Fill(dt);

                // COUNT(*) always returns exactly one row, so Rows[0] exists whenever the query
                // runs.
                iRet = int.Parse(dt.Rows[0]["CNT"].ToString().Trim());

                if (iRet > 0)
                {
                    ret = iRet;
                }
                
                return ret;
            }
            catch (Exception)
            {
                // The exception is dropped without touching msError, so the caller sees only -1.
                ret = -1;

                return ret;
            }
        }
    }
}

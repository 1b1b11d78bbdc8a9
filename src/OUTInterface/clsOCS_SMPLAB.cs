/*
 * Reads and writes rows of the ITG_SML_SMPLAB table over OLE DB on SQL Server, through one static
 * connection and one static command that all query methods share. Each method opens the connection
 * on demand from the four server fields, which must be set first. It then builds its SQL text,
 * binds positional parameters, runs the statement and, on most paths, closes the connection.
 * OrderInsert adds a row with GUBN 'W' unless its JSDT/JSNO/GSCD key already exists. getResult
 * lists rows whose GUBN is 'R', UpdateInit sets GUBN to 'R', and UpdateStatus sets it to 'D' or
 * 'E'. Most methods report failure through msError with -1 or an empty table, but Connection and
 * getDataByKey rethrow.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace OUTInterface
{
    /// <summary>
    /// All members are static, so every caller shares one connection, one command and the
    /// msError/msSql fields; a call's state stays visible to the next call.
    /// </summary>
    internal class clsOCS_SMPLAB
    {
        /// <summary>
        /// Holds the message of the most recent caught exception. It is only ever assigned, so it
        /// keeps a stale message until another failure overwrites it.
        /// </summary>
        public static string msError = "";          //에러 Text
        /// <summary>
        /// Set by getResult and getDataByKey to the query they built. getDataByKey leaves its
        /// parameter values written into it as quoted literals.
        /// </summary>
        public static string msSql = "";            //Sql문

        /// <summary>
        /// Replaced with a new object each time Connection runs. The methods check both for null
        /// and for a non-open state before they use it.
        /// </summary>
        public static System.Data.OleDb.OleDbConnection oleDbCn;
        /// <summary>
        /// Created once and reused by every query method. Each method rebinds its Connection,
        /// CommandType and CommandText before running it.
        /// </summary>
        public static System.Data.OleDb.OleDbCommand oleDbCmd = new System.Data.OleDb.OleDbCommand();

        /// <summary>
        /// These four values are concatenated straight into the connection string in Connection, so
        /// they must be filled in before any query method runs.
        /// </summary>
        public static string msServer = "";
        public static string msServerID = "";
        public static string msServerPwd = "";
        public static string msCatalog = "";
        
        /// <summary>
        /// Builds a fresh OleDbConnection from the four server fields and opens it. Any failure is
        /// rethrown as a plain Exception that carries only the original message, so callers see the
        /// text but not the original exception type.
        /// </summary>
        public static void Connection()
        {
            oleDbCn = new System.Data.OleDb.OleDbConnection();

            try
            {
                // Uses the SQLOLEDB provider with SQL Server login credentials and the chosen
                // catalog as the default database.
                oleDbCn.ConnectionString = "Provider=SQLOLEDB;Data Source=" + msServer + ";User ID=" + msServerID + ";Password=" + msServerPwd + ";Initial Catalog=" + msCatalog + ";OLEDB.NET=true";
                oleDbCn.Open();
            }
            catch (Exception e)
            {
                // Rethrowing here means the query methods' own catch blocks receive connection
                // failures too. Most of them turn such a failure into msError and -1.
                throw new Exception(e.Message);
            }
        }

        //-- 진단검체 접수 Insert 2010-02-01
        public static int OrderInsert(string rsCUCD
                                 , string rsJSDT
                                 , string rsJSNO
                                 , string rsGSCD
                                 , string rsGSNM
                                 , string rsCHNO
                                 , string rsPTNM
                                 , string rsKCCD
                                 , string rsKCNM
                                 , string rsBIDT
                                 , string rsJNO1
                                 , string rsJNO2
                                 , string rsSEXX
                                 , string rsAGEE
                                 , string rsPIDT
                                 , string rsWARD
                                 , string rsJKNM
                                 , string rsMENM
                                 , string rsNOTE
                                 , string rsSBNO
                                 , string rsCHDT
                                 , string rsHGCD
                                 , string rsCUNM
                                 , string rsBSCD
                                 , string rsGBN
                                 , string rsSTCD
                                 , string rsBOGI
                                 , string rsBCPRTNO)
        {
            // Return codes are -2 when a row with the same JSDT/JSNO/GSCD already exists, -1 on
            // any exception, and otherwise the insert's affected-row count.
            int limReturn = -1;
            OleDbParameter param = null;
            try
            {
                // The null test must come first, because reading State on a null connection would
                // throw before Connection could be called.
                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string lsSql = "";
                // Duplicate check: the insert below is skipped if any row already has this JSDT,
                // JSNO and GSCD combination.
                lsSql = lsSql + "select * " + Environment.NewLine;
                lsSql = lsSql + "  from ITG_SML_SMPLAB" + Environment.NewLine;
                lsSql = lsSql + " where 1=1 " + Environment.NewLine;
                lsSql = lsSql + "   and JSDT  = ?" + Environment.NewLine;
                lsSql = lsSql + "   and JSNO  = ?" + Environment.NewLine;
                lsSql = lsSql + "   and GSCD  = ?" + Environment.NewLine;

                // OLE DB binds '?' placeholders by position, not by name, so the order of Add
                // calls must match the order of '?' in the SQL. The names param1..param3 have no
                // effect on binding.
                oleDbCmd.Parameters.Clear();

                //Parameter 설정
                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param3", OleDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);


                oleDbCmd.CommandText = lsSql;
                // A CommandTimeout of 0 makes the command wait indefinitely instead of timing out.
                oleDbCmd.CommandTimeout = 0;

                OleDbDataAdapter adapter = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();

                adapter.Fill(dt);

                if(dt.Rows.Count > 0)
                {
                    // This early return leaves the connection open. The next call sees an open
                    // State and reuses it.
                    return -2;
                }
                
                lsSql = "";
                // The sixteen '?' placeholders map in order onto the first sixteen columns listed.
                // IDTM is filled by the server's getDate() instead of a parameter.
                lsSql = lsSql + " INSERT INTO ITG_SML_SMPLAB( " + Environment.NewLine;
                lsSql = lsSql + "                      JSDT, JSNO, GSCD, FLAG, GUBN," + Environment.NewLine;
                lsSql = lsSql + "                      CUCD, HNME, GSNM, PTNM, CHNO," + Environment.NewLine;
                lsSql = lsSql + "                      JNID, SEXX, AGEE, BOCD, BCNO, " + Environment.NewLine;
                lsSql = lsSql + "                      DTNM, IDTM" + Environment.NewLine;
                lsSql = lsSql + "                      ) " + Environment.NewLine;
                lsSql = lsSql + "  VALUES ( ?, ?, ?, ?, ?, " + Environment.NewLine;
                lsSql = lsSql + "           ?, ?, ?, ?, ?, " + Environment.NewLine;
                lsSql = lsSql + "           ?, ?, ?, ?, ?, " + Environment.NewLine;
                lsSql = lsSql + "           ?, getDate()) " + Environment.NewLine;


                // Clears the three lookup parameters so the insert's sixteen are bound from
                // position one.
                oleDbCmd.Parameters.Clear();

                //Parameter 설정
                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param3", OleDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                
                // FLAG receives rsGBN. getResult and getDataByKey later keep only rows whose FLAG
                // is 'C' or 'B'.
                param = new OleDbParameter("param4", OleDbType.VarChar, 1);
                param.Value = rsGBN;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param5", OleDbType.VarChar, 1);
                // Every new row starts with GUBN 'W'. getResult does not list such rows until
                // UpdateInit changes GUBN to 'R'.
                param.Value = 'W';
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param6", OleDbType.VarChar, 7);
                param.Value = rsCUCD;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param7", OleDbType.VarWChar, 40);
                // The HNME column is filled from rsCUNM; getResult reads it back under the alias
                // CUNM.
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

                param = new OleDbParameter("param11", OleDbType.VarChar, 7);
                // JNID is the two parts joined with no separator. For example, "AB" plus "12345"
                // gives "AB12345", which fills the declared size of 7 exactly.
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

                oleDbCmd.CommandText = lsSql;
                // ExecuteNonQuery returns the number of rows inserted, normally 1, and that count
                // becomes the method's result.
                limReturn = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();



                return limReturn;
            }
            catch (Exception e)
            {
                // Any failure, including one raised from Connection, turns into -1. The message
                // goes to msError, so callers must read msError to learn the cause.
                limReturn = -1;
                msError = e.Message;
                return limReturn;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        //-- 진단검체 접수 리스트
        public static DataTable getResult()
        {
            // Returns every row that is ready to be processed: FLAG 'C' or 'B', GUBN 'R', and jsdt
            // at or after a fixed lower bound written into the SQL.
            try
            {
                msSql = "";
                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                msSql = "";
                msSql = msSql + "SELECT jsdt   AS JSDT" + Environment.NewLine;
                msSql = msSql + "     , jsno   AS JSNO" + Environment.NewLine;
                msSql = msSql + "     , gscd   AS GSCD" + Environment.NewLine;
                // ATCD, BSCD and ERROR come back as empty-string literals. The table's column set
                // then stays fixed even though these values are not read from ITG_SML_SMPLAB.
                msSql = msSql + "     , ''     AS ATCD" + Environment.NewLine;
                msSql = msSql + "     , ''     AS BSCD" + Environment.NewLine;
                msSql = msSql + "     , cucd   AS CUCD" + Environment.NewLine;
                msSql = msSql + "     , ptnm   AS PTNM" + Environment.NewLine;
                msSql = msSql + "     , hnme   AS CUNM" + Environment.NewLine;
                msSql = msSql + "     , jjno   AS JJNO" + Environment.NewLine;
                msSql = msSql + "     , chno   AS CHNO" + Environment.NewLine;
                // TEXT is chr1 followed by a carriage return and line feed. In SQL Server, a NULL
                // chr1 makes the whole TEXT value NULL.
                msSql = msSql + "     , chr1 + char(13) + char(10)  " + Environment.NewLine;
                msSql = msSql + "               AS TEXT" + Environment.NewLine;
                // CONVERT style 23 formats udtm as yyyy-mm-dd, and style 8 on the next line
                // formats it as hh:mi:ss. Both are cut to at most 10 characters.
                msSql = msSql + "     , CONVERT(varchar(10),udtm,23)              AS REDT " + Environment.NewLine;
                msSql = msSql + "     , CONVERT(varchar(10),udtm,8)               AS RETM " + Environment.NewLine;
                msSql = msSql + "     , ''     AS ERROR" + Environment.NewLine;
                msSql = msSql + "     , gubn   AS STATUS " + Environment.NewLine;
                msSql = msSql + "     , FLAG    AS GBN " + Environment.NewLine;
                msSql = msSql + "     , EXNO   AS EXNO" + Environment.NewLine;
                msSql = msSql + "     , LIMG   AS IMG" + Environment.NewLine;//이미지구분 20230207 작업
                msSql = msSql + "  FROM ITG_SML_SMPLAB " + Environment.NewLine;
                msSql = msSql + " WHERE 1=1" + Environment.NewLine;
                msSql = msSql + "   AND FLAG IN ( 'C','B' ) " + Environment.NewLine;
                // This fragment has no trailing newline, but the next fragment starts with spaces,
                // so the SQL keywords stay separated.
                msSql = msSql + " and jsdt >= '20230118'";
                msSql = msSql + "   AND GUBN = 'R' " + Environment.NewLine;

                // No parameters are bound here; the query uses only literal values in its text.
                oleDbCmd.CommandText = msSql;
                oleDbCmd.CommandTimeout = 0;

                OleDbDataAdapter adapter = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();

                adapter.Fill(dt);
                oleDbCn.Close();

                return dt;
            }
            catch (Exception e)
            {
                // A failed query returns an empty table; its message is kept in msError.
                msError = e.Message;
                // An empty DataTable has no columns. Callers that index columns by name must check
                // for this case.
                return new DataTable();
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }


        //-- 접수리스트
        public static DataTable getDataByKey(string rsJSDT, string rsJSNO)
        {
            // Returns the 'C'/'B' rows for one JSDT/JSNO pair, across all GSCD values, with the
            // same aliases as getResult but without EXNO and IMG. Unlike the other query methods,
            // it lets exceptions propagate.
            OleDbParameter param = null;
            try
            {
                msSql = "";
                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                msSql = "";
                msSql = msSql + "SELECT jsdt   AS JSDT" + Environment.NewLine;
                msSql = msSql + "     , jsno   AS JSNO" + Environment.NewLine;
                msSql = msSql + "     , gscd   AS GSCD" + Environment.NewLine;
                msSql = msSql + "     , ''     AS ATCD" + Environment.NewLine;
                msSql = msSql + "     , ''     AS BSCD" + Environment.NewLine;
                msSql = msSql + "     , cucd   AS CUCD" + Environment.NewLine;
                msSql = msSql + "     , ptnm   AS PTNM" + Environment.NewLine;
                msSql = msSql + "     , hnme   AS CUNM" + Environment.NewLine;
                msSql = msSql + "     , jjno   AS JJNO" + Environment.NewLine;
                msSql = msSql + "     , chno   AS CHNO" + Environment.NewLine;
                msSql = msSql + "     , chr1 + char(13) + char(10)  " + Environment.NewLine;
                msSql = msSql + "               AS TEXT" + Environment.NewLine;
                msSql = msSql + "     , CONVERT(varchar(10),udtm,23)              AS REDT " + Environment.NewLine;
                msSql = msSql + "     , CONVERT(varchar(10),udtm,8)               AS RETM " + Environment.NewLine;
                msSql = msSql + "     , ''     AS ERROR" + Environment.NewLine;
                msSql = msSql + "     , gubn   AS STATUS " + Environment.NewLine;
                msSql = msSql + "     , flag   AS GBN " + Environment.NewLine;
                msSql = msSql + "  FROM ITG_SML_SMPLAB " + Environment.NewLine;
                msSql = msSql + " WHERE 1=1" + Environment.NewLine;
                msSql = msSql + "   AND FLAG IN ( 'C','B' ) " + Environment.NewLine;
                msSql = msSql + "   AND jsdt = ? " + Environment.NewLine;
                msSql = msSql + "   AND jsno = ? " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                //Parameter 설정
                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                // The command text is set before the loop below, so the query that runs still uses
                // bound parameters. Only msSql is rewritten with literals.
                oleDbCmd.CommandText = msSql;
                oleDbCmd.CommandTimeout = 0;

                // n is the position searched from and m is the index of the parameter for the
                // current '?'. Starting m at -1 makes the first pass use parameter 0.
                int n = 0, m = -1;
                //while문을 이용하여 파라머터 값을 쿼리문에 적용하여 표현함
                n = msSql.IndexOf("?", n);    //n=0
                while (n != -1)
                {
                    m++;
                    // Each '?' is replaced by its value in single quotes. For the value ABC at
                    // position n, "'ABC'" is inserted at n, and the '?' it pushed to n+5 is
                    // removed.
                    msSql = msSql.Insert(n, "'" + oleDbCmd.Parameters[m].Value.ToString() + "'");
                    msSql = msSql.Remove(n + ("'" + oleDbCmd.Parameters[m].Value.ToString() + "'").Length, 1);
                    // The search then moves n ahead by the value's length plus 3 (6 for ABC), past
                    // the inserted text. A '?' inside the value is therefore never treated as a
                    // placeholder.
                    n += oleDbCmd.Parameters[m].Value.ToString().Length + 3;
                    n = msSql.IndexOf("?", n);
                }


                OleDbDataAdapter adapter = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();

                adapter.Fill(dt);
                oleDbCn.Close();

                return dt;
            }
            catch (Exception e)
            {
                // Wraps the error in a new Exception with only the message. msError is not set
                // here, unlike in the other query methods.
                throw new Exception(e.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        //-- 진단검체 UpdateStatus (완료데이터 반영처리)
        public static int UpdateStatus(string rsJSDT
                                 , string rsJSNO
                                 , string rsGSCD
                                 , string rsError)
        {
            // Marks one row as finished. GUBN becomes 'D' when rsError is empty and 'E' otherwise,
            // EROR stores the error text, and DDTM stores the server time.
            int limReturn = -1;
            string stGUBN = "D"; // 완료
            OleDbParameter param = null;
            try
            {
                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string lsSql = "";
                lsSql = lsSql + " UPDATE ITG_SML_SMPLAB" + Environment.NewLine;
                lsSql = lsSql + "    SET GUBN = ? " + Environment.NewLine;
                lsSql = lsSql + "     ,  EROR = ? " + Environment.NewLine;
                lsSql = lsSql + "     ,  DDTM = getdate() " + Environment.NewLine;
                lsSql = lsSql + "  WHERE 1=1 " + Environment.NewLine;
                lsSql = lsSql + "    AND JSDT = ? " + Environment.NewLine;
                lsSql = lsSql + "    AND JSNO = ? " + Environment.NewLine;
                lsSql = lsSql + "    AND GSCD = ? " + Environment.NewLine;


                oleDbCmd.Parameters.Clear();

                //Parameter 설정
                if (rsError != "") stGUBN = "E";

                param = new OleDbParameter("param1", OleDbType.VarChar, 1);
                param.Value = stGUBN;
                oleDbCmd.Parameters.Add(param);

                // The error text is bound as Unicode (VarWChar) with a declared size of 1000.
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

                oleDbCmd.CommandText = lsSql;
                // Returns the number of rows updated. A return of 0 means no row matched the key,
                // which is distinct from the -1 used for exceptions.
                limReturn = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return limReturn;
            }
            catch (Exception e)
            {
                msError = e.Message;
                limReturn = -1;
                return limReturn;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        //-- 진단검체 Update (구분업데이트)
        public static int UpdateInit(string rsJSDT
                                 , string rsJSNO
                                 , string rsGSCD
                                 , string rsFLG)
        {
            // Sets GUBN to 'R' for the row matching the key and FLAG. That makes the row eligible
            // for getResult.
            int limReturn = -1;
            OleDbParameter param = null;
            try
            {
                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string lsSql = "";
                lsSql = lsSql + " UPDATE ITG_SML_SMPLAB" + Environment.NewLine;
                lsSql = lsSql + "    SET GUBN = 'R' " + Environment.NewLine;
                lsSql = lsSql + "  WHERE 1=1 " + Environment.NewLine;
                lsSql = lsSql + "    AND JSDT = ? " + Environment.NewLine;
                lsSql = lsSql + "    AND JSNO = ? " + Environment.NewLine;
                lsSql = lsSql + "    AND GSCD = ? " + Environment.NewLine;
                lsSql = lsSql + "    AND FLAG = ?" + Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                //Parameter 설정
                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param3", OleDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                // Translates the numeric codes into the stored flag letters: "65" becomes "B" and
                // "60" becomes "C". Any other value, such as "B", is compared against FLAG as
                // given.
                if (rsFLG == "65") rsFLG = "B";
                else if (rsFLG == "60") rsFLG = "C";
                param = new OleDbParameter("param4", OleDbType.VarChar, 1);
                param.Value = rsFLG;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = lsSql;
                // Returns the count of rows whose GUBN was set to 'R'. 0 means no row matched the
                // key and flag.
                limReturn = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return limReturn;
            }
            catch (Exception e)
            {
                msError = e.Message;
                limReturn = -1;
                return limReturn;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        //-- 진단검체 Update (환자명 업데이트)
        public static int UpdatePatNM(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG, string rsPATNM)
        {
            // Overwrites ptnm on the row matching the key and FLAG. Unlike UpdateInit, it compares
            // rsFLG with FLAG directly and does not translate the numeric codes.
            int limReturn = -1;
            OleDbParameter param = null;
            try
            {
                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string lsSql = "";
                lsSql = lsSql + " UPDATE ITG_SML_SMPLAB" + Environment.NewLine;
                lsSql = lsSql + "    SET ptnm = ? " + Environment.NewLine;
                lsSql = lsSql + "  WHERE 1=1 " + Environment.NewLine;
                lsSql = lsSql + "    AND JSDT = ? " + Environment.NewLine;
                lsSql = lsSql + "    AND JSNO = ? " + Environment.NewLine;
                lsSql = lsSql + "    AND GSCD = ? " + Environment.NewLine;
                lsSql = lsSql + "    AND FLAG = ?" + Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                // Added before the key parameters because 'SET ptnm = ?' is the first placeholder
                // in the SQL. This parameter declares no size.
                param = new OleDbParameter("param0", OleDbType.VarChar);
                param.Value = rsPATNM;
                oleDbCmd.Parameters.Add(param);


                //Parameter 설정
                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param3", OleDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param4", OleDbType.VarChar, 1);
                param.Value = rsFLG;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = lsSql;
                // Returns the number of rows renamed, 0 when the key and flag match nothing, and
                // -1 on failure with the message in msError.
                limReturn = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return limReturn;
            }
            catch (Exception e)
            {
                msError = e.Message;
                limReturn = -1;
                return limReturn;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
    }
}

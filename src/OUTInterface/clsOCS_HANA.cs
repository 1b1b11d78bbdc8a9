/*
 * Reads and writes rows of the LORVAREN_SML table in SQL Server through OLE DB. OrderInsert adds
 * an order row once no row with the same JSDT, JSNO and GSCD exists. getResult and getDataByKey
 * read back rows whose FLAG is C or B. UpdateStatus, UpdateInit and UpdatePatNM change rows
 * matched by that key. Every method opens the shared static connection on demand through
 * Connection, reuses the one oleDbCmd, and closes the connection at the end of a successful run.
 * The four server fields must be set before the first call.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace OUTInterface
{
    /// <summary>
    /// Static wrapper over the LORVAREN_SML exchange table. All methods share one connection and
    /// one command object, so calls must not overlap: each call clears and refills the same
    /// Parameters collection and replaces CommandText.
    /// </summary>
    class clsOCS_HANA
    {
        /// <summary>
        /// Set to the caught exception's message by OrderInsert, getResult, UpdateStatus,
        /// UpdateInit and UpdatePatNM, and never reset on success. Callers should check the return
        /// value first and read this only after a -1 or an empty result.
        /// </summary>
        public static string msError = "";
        /// <summary>
        /// Holds the last query text built by getResult or getDataByKey. For getDataByKey the ?
        /// markers are replaced with the quoted parameter values, but the command itself still runs
        /// with bound parameters.
        /// </summary>
        public static string msSql = "";
        /// <summary>
        /// Stays null until the first Connection call, and Connection replaces it with a new object
        /// each time. Every method therefore checks for null before it reads State.
        /// </summary>
        public static OleDbConnection oleDbCn;
        /// <summary>
        /// The single command object shared by every method. Its CommandText, CommandType and
        /// Parameters are overwritten on each call, so two calls must not run at the same time.
        /// </summary>
        public static OleDbCommand oleDbCmd = new OleDbCommand();

        /// <summary>
        /// These four values are read only when Connection builds the connection string. A change
        /// takes effect the next time a method finds the connection null or not open.
        /// </summary>
        public static string msServer = "";
        public static string msServerID = "";
        public static string msServerPwd = "";
        public static string msCatalog = "";


        /// <summary>
        /// Creates a fresh connection and opens it. On failure it throws a new Exception that
        /// carries only the message, so the original exception type and stack trace are lost.
        /// Callers inside this class catch that inside their own try blocks.
        /// </summary>
        public static void Connection()
        {
            oleDbCn = new OleDbConnection();

            try
            {

                // Each value is joined into the string as it stands, so none of them may contain a
                // semicolon; one would start another keyword in the connection string.
                oleDbCn.ConnectionString = "Provider=SQLOLEDB;Data Source=" + msServer + ";"
                                                            + "User ID=" + msServerID + ";"
                                                            + "Password=" + msServerPwd + ";"
                                                            + "Initial Catalog=" + msCatalog + ";"
                                                            + "OLEDB.NET=true";
                oleDbCn.Open();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }


        /// <summary>
        /// Returns -2 when a row with the same JSDT, JSNO and GSCD already exists, -1 when any
        /// exception occurs (its message goes to msError), and otherwise the count from
        /// ExecuteNonQuery, which is 1 for the single-row insert. The duplicate check and the
        /// insert are two separate commands on the same connection.
        /// </summary>
        public static int OrderInsert(  string rsCUCD,      // 고객번호
                                        string rsJSDT,      // 날짜
                                        string rsJSNO,      // 번호
                                        string rsGSCD,      // 항목코드
                                        string rsGSNM,      // 항목명수정
                                        string rsCHNO,      // 차트번호
                                        string rsPTNM,      // 환자명
                                        string rsKCCD,      // 진료과
                                        string rsKCNM,      // 진료과명
                                        string rsBIDT,      // 생년월일
                                        string rsJNO1,      // 주민앞
                                        string rsJNO2,      // 주민뒤
                                        string rsSEXX,      // 성별
                                        string rsAGEE,      // 나이
                                        string rsPIDT,      // 필름번호
                                        string rsWARD,      // 병동
                                        string rsJKNM,      // 직업
                                        string rsMENM,      // 전화
                                        string rsNOTE,      // 특이사항
                                        string rsSBNO,      // 주치의
                                        string rsCHDT,      // 수정날짜
                                        string rsHGCD,      // 보장
                                        string rsCUNM,      // 고객명
                                        string rsBSCD,      // 표본번호
                                        string  rsGBN,      // O  처방  :  C :취소
                                        string  rsSTCD,     // F 응급
                                        string  rsBOGI
                                        )
        {
            int nRowAffected = -1;
            OleDbParameter oPARM = null;

            // The row's external key joins date, number and item code with underscores. For
            // example, JSDT "D1", JSNO "00012" and GSCD "G01" give "D1_00012_G01".
            string rsExno = rsJSDT + "_" + rsJSNO + "_" + rsGSCD;

            try
            {

                // The null check has to come first, because reading State on a null reference
                // would throw. The second check reopens after a previous method's Close.
                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string SQL = "";
                #region 자료 검색 중복데이터 처리  
                // The duplicate check uses the same three key columns that UpdateStatus,
                // UpdateInit and UpdatePatNM match on, so at most one row per key is created
                // through this method.
                SQL = SQL + "select * " + System.Environment.NewLine;
                SQL = SQL + "  from LORVAREN_SML" + System.Environment.NewLine;
                SQL = SQL + " where 1=1 " + System.Environment.NewLine;
                SQL = SQL + "   and JSDT  = ?" + System.Environment.NewLine;
                SQL = SQL + "   and JSNO  = ?" + System.Environment.NewLine;
                SQL = SQL + "   and GSCD  = ?" + System.Environment.NewLine;

                // The parameters are positional under OLE DB: the names are ignored, and the order
                // of Add calls must follow the order of the ? markers.
                oleDbCmd.Parameters.Clear();

                oPARM = new OleDbParameter("param1", OleDbType.VarChar, 8);
                oPARM.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param2", OleDbType.VarChar, 5);
                oPARM.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param3", OleDbType.VarChar, 5);
                oPARM.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oPARM);

                oleDbCmd.CommandText = SQL;
                // A timeout of 0 makes the command wait without limit for the server.
                oleDbCmd.CommandTimeout = 0;



                // The connection is already open here, so Fill leaves it open; the adapter only
                // opens and closes connections that were closed when it started.
                OleDbDataAdapter oAdapter = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();

                oAdapter.Fill(dt);

                if (dt.Rows.Count > 0)
                {                   
                    // This early return skips the Close further down, so the connection stays
                    // open. The next method sees the Open state and reuses it instead of calling
                    // Connection.
                    return -2;
                }

                #endregion

                SQL = "";
                SQL = SQL + " INSERT INTO LORVAREN_SML( " + System.Environment.NewLine;
                SQL = SQL + "                      JSDT, JSNO, GSCD, FLAG, GUBN," + System.Environment.NewLine;
                SQL = SQL + "                      CUCD, HNME, GSNM, PTNM, CHNO," + System.Environment.NewLine;
                SQL = SQL + "                      JNID, SEXX, AGEE, BOCD, DTNM, " + System.Environment.NewLine;
                SQL = SQL + "                      IDTM, EXNO" + System.Environment.NewLine;
                SQL = SQL + "                      ) " + System.Environment.NewLine;
                SQL = SQL + "  VALUES ( ?, ?, ?, ?, ?, " + System.Environment.NewLine;
                SQL = SQL + "           ?, ?, ?, ?, ?, " + System.Environment.NewLine;
                SQL = SQL + "           ?, ?, ?, ?, ?, " + System.Environment.NewLine;
                // IDTM is filled by the server's getDate(), not by a parameter, so the column list
                // has 17 names against 16 markers. The parameters below follow the column order
                // exactly.
                SQL = SQL + "         getDate(), ?) " + System.Environment.NewLine;


                oleDbCmd.Parameters.Clear();

                oPARM = new OleDbParameter("param1", OleDbType.VarChar, 8);
                oPARM.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param2", OleDbType.VarChar, 5);
                oPARM.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param3", OleDbType.VarChar, 5);
                oPARM.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oPARM);

                // FLAG gets the caller's rsGBN. GUBN is fixed to 'W' on insert, while getResult
                // only selects GUBN 'R', UpdateInit sets 'R', and UpdateStatus sets 'D' or 'E'.
                oPARM = new OleDbParameter("param4", OleDbType.VarChar, 1);
                oPARM.Value = rsGBN;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param5", OleDbType.VarChar, 1);
                // The value is a char, not a string; the VarChar parameter converts it to the
                // one-character text W.
                oPARM.Value = 'W';
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param6", OleDbType.VarChar, 7);
                oPARM.Value = rsCUCD;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param7", OleDbType.VarWChar, 40);
                oPARM.Value = rsCUNM;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param8", OleDbType.VarWChar, 50);
                oPARM.Value = rsGSNM;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param9", OleDbType.VarWChar, 50);
                oPARM.Value = rsPTNM;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param10", OleDbType.VarChar, 15);
                oPARM.Value = rsCHNO;
                oleDbCmd.Parameters.Add(oPARM);

                // JNID stores the two halves joined with no separator. For example, "123456" and
                // "1" become "1234561", which fits the declared size of 7.
                oPARM = new OleDbParameter("param11", OleDbType.VarChar, 7);
                oPARM.Value = rsJNO1 + rsJNO2;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param12", OleDbType.VarChar, 1);
                oPARM.Value = rsSEXX;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param13", OleDbType.VarChar, 3);
                oPARM.Value = rsAGEE;
                oleDbCmd.Parameters.Add(oPARM);

                // BOCD receives rsBOGI and DTNM receives rsMENM, matching the 14th and 15th
                // columns in the INSERT list.
                oPARM = new OleDbParameter("param14", OleDbType.VarChar, 20);
                oPARM.Value = rsBOGI;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param15", OleDbType.VarChar, 7);
                oPARM.Value = rsMENM;
                oleDbCmd.Parameters.Add(oPARM);

                // EXNO holds the order's own key (JSDT_JSNO_GSCD), which getResult hands back.
                oPARM = new OleDbParameter("param16", OleDbType.VarChar, 30);
                oPARM.Value = rsExno;
                oleDbCmd.Parameters.Add(oPARM);

                oleDbCmd.CommandText = SQL;

                // The connection is closed only after the insert succeeds. If an exception is
                // thrown, it stays in whatever state it was, and the next call's State check
                // handles that.
                nRowAffected = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();


                return nRowAffected;

            }
            catch (Exception ex)
            {
                nRowAffected = -1;
                msError = ex.Message;
                return nRowAffected;
            }
            finally
            {
                oleDbCmd.Dispose();
            }

        }

        /// <summary>
        /// Returns every row with FLAG C or B and GUBN R, shaped into fixed column aliases. If
        /// anything fails, the caller gets an empty table instead of an exception.
        /// </summary>
        public static DataTable getResult()
        {

            try
            {

                msSql = "";

                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;

                oleDbCmd.CommandType = CommandType.Text;

                string SQL = "";

                SQL = SQL + "SELECT jsdt   AS JSDT" + System.Environment.NewLine;
                SQL = SQL + "     , jsno   AS JSNO" + System.Environment.NewLine;
                SQL = SQL + "     , gscd   AS GSCD" + System.Environment.NewLine;
                // ATCD, BSCD and ERROR are constant empty-string columns, so the result always has
                // these columns but they never carry data from the table.
                SQL = SQL + "     , ''     AS ATCD" + System.Environment.NewLine;
                SQL = SQL + "     , ''     AS BSCD" + System.Environment.NewLine;
                SQL = SQL + "     , cucd   AS CUCD" + System.Environment.NewLine;
                SQL = SQL + "     , ptnm   AS PTNM" + System.Environment.NewLine;
                SQL = SQL + "     , hnme   AS CUNM" + System.Environment.NewLine;
                SQL = SQL + "     , jjno   AS JJNO" + System.Environment.NewLine;
                SQL = SQL + "     , chno   AS CHNO" + System.Environment.NewLine;
                // TEXT is chr1 followed by a carriage return and line feed. Under SQL Server's
                // default null handling, a NULL chr1 makes the whole TEXT value NULL.
                SQL = SQL + "     , chr1 + char(13) + char(10)  " + System.Environment.NewLine;
                SQL = SQL + "               AS TEXT" + System.Environment.NewLine;
                // In SQL Server, style 23 formats udtm as yyyy-mm-dd and style 8 as hh:mi:ss, so
                // REDT and RETM split one timestamp into date and time strings.
                SQL = SQL + "     , CONVERT(varchar(10),udtm,23)              AS REDT " + System.Environment.NewLine;
                SQL = SQL + "     , CONVERT(varchar(10),udtm,8)               AS RETM " + System.Environment.NewLine;
                SQL = SQL + "     , ''     AS ERROR" + System.Environment.NewLine;
                SQL = SQL + "     , gubn   AS STATUS " + System.Environment.NewLine;
                SQL = SQL + "     , flag   AS GBN " + System.Environment.NewLine;
                SQL = SQL + "     , EXNO   AS EXNO " + System.Environment.NewLine;
                SQL = SQL + "  FROM LORVAREN_SML " + System.Environment.NewLine;
                SQL = SQL + " WHERE 1=1" + System.Environment.NewLine;
                SQL = SQL + "   AND FLAG IN ( 'C','B' ) " + System.Environment.NewLine;
                SQL = SQL + "   AND GUBN = 'R' " + System.Environment.NewLine;

                oleDbCmd.CommandText = SQL;
                oleDbCmd.CommandTimeout = 0;

                // getResult has no markers, so msSql is exactly the text sent to the server.
                msSql = SQL;

                OleDbDataAdapter oAdapter = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();

                oAdapter.Fill(dt);

                // The connection is closed here only on the success path. On failure the catch
                // returns without closing.
                oleDbCn.Close();


                return dt;

            }
            catch (Exception e)
            {
                // Any failure yields an empty table, with its message kept in msError.
                msError = e.Message;
                return new DataTable();
            }
            finally
            {
                oleDbCmd.Dispose();
            }


        }

        /// <summary>
        /// Returns the rows with FLAG C or B for one JSDT and JSNO pair, with no GUBN filter and no
        /// EXNO column, so every item code under that pair comes back. Unlike getResult, a failure
        /// is rethrown as a new Exception carrying only the message.
        /// </summary>
        public static DataTable getDataByKey(string rsJSDT, string rsJSNO)
        {

            OleDbParameter oPARM = null;

            try
            {

                msSql = "";

                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;

                oleDbCmd.CommandType = CommandType.Text;

                string SQL = "";

                SQL = SQL + "SELECT jsdt   AS JSDT" + System.Environment.NewLine;
                SQL = SQL + "     , jsno   AS JSNO" + System.Environment.NewLine;
                SQL = SQL + "     , gscd   AS GSCD" + System.Environment.NewLine;
                SQL = SQL + "     , ''     AS ATCD" + System.Environment.NewLine;
                SQL = SQL + "     , ''     AS BSCD" + System.Environment.NewLine;
                SQL = SQL + "     , cucd   AS CUCD" + System.Environment.NewLine;
                SQL = SQL + "     , ptnm   AS PTNM" + System.Environment.NewLine;
                SQL = SQL + "     , hnme   AS CUNM" + System.Environment.NewLine;
                SQL = SQL + "     , jjno   AS JJNO" + System.Environment.NewLine;
                SQL = SQL + "     , chno   AS CHNO" + System.Environment.NewLine;
                SQL = SQL + "     , chr1 + char(13) + char(10)  " + System.Environment.NewLine;
                SQL = SQL + "               AS TEXT" + System.Environment.NewLine;
                SQL = SQL + "     , CONVERT(varchar(10),udtm,23)              AS REDT " + System.Environment.NewLine;
                SQL = SQL + "     , CONVERT(varchar(10),udtm,8)               AS RETM " + System.Environment.NewLine;
                SQL = SQL + "     , ''     AS ERROR" + System.Environment.NewLine;
                SQL = SQL + "     , gubn   AS STATUS " + System.Environment.NewLine;
                SQL = SQL + "     , flag   AS GBN " + System.Environment.NewLine;
                SQL = SQL + "  FROM LORVAREN_SML " + System.Environment.NewLine;
                SQL = SQL + " WHERE 1=1" + System.Environment.NewLine;
                SQL = SQL + "   AND FLAG IN ( 'C','B' ) " + System.Environment.NewLine;
                SQL = SQL + "   AND jsdt = ? " + System.Environment.NewLine;
                SQL = SQL + "   AND jsno = ? " + System.Environment.NewLine;


                oleDbCmd.Parameters.Clear();

                oPARM = new OleDbParameter("param1", OleDbType.VarChar, 8);
                oPARM.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param2", OleDbType.VarChar, 5);
                oPARM.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oPARM);

                oleDbCmd.CommandText = SQL;

                oleDbCmd.CommandTimeout = 0;


                // Builds msSql by putting each parameter value, in quotes, in place of its ?
                // marker. nParm counts markers, so the number of markers must equal the number of
                // parameters.
                int nOld = 0;
                int nParm = -1;

                msSql = SQL;
                nOld = msSql.IndexOf("?", nOld);

                while (nOld != -1)
                {
                    nParm = nParm + 1;
                    // Trace with a value "D1" and the marker at position p: "'D1'" is inserted at
                    // p, which pushes the ? to p+4; Remove deletes it there. nOld then becomes
                    // p+2+3 = p+5, one past the inserted text, so the search resumes after the
                    // space that follows the value.
                    msSql = msSql.Insert(nOld, "'" + oleDbCmd.Parameters[nParm].Value.ToString() + "'");
                    msSql = msSql.Remove(nOld + ("'" + oleDbCmd.Parameters[nParm].Value.ToString() + "'").Length, 1);
                    // Because the search restarts past the inserted text, a ? inside a value is
                    // not treated as a marker. A null value throws at ToString, and that lands in
                    // the catch.
                    nOld = nOld + oleDbCmd.Parameters[nParm].Value.ToString().Length + 3;
                    nOld = msSql.IndexOf("?", nOld);
                }



                OleDbDataAdapter oAdapter = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();

                oAdapter.Fill(dt);

                oleDbCn.Close();

                return dt;

            }
            catch (Exception ex)
            {
                // Rethrows with only the message, so the caller loses the original exception type
                // and stack trace.
                throw new Exception(ex.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }



        }

        /// <summary>
        /// Marks one row as finished by setting GUBN to D when rsError is empty or to E otherwise,
        /// storing the error text in EROR and the server time in DDTM. Returns the number of rows
        /// changed (0 when no key matches), or -1 with msError set when an exception occurs.
        /// </summary>
        public static int UpdateStatus( string rsJSDT,      // 날짜
                                        string rsJSNO,      // 번호
                                        string rsGSCD,      // 항목코드
                                        string rsError      // 에러 내용
                                        )
        {
            int nRowAffected = -1;
            string rsGUBN = "D";
            OleDbParameter oPARM = null;

            try
            {

                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string SQL = "";

                SQL = SQL + " UPDATE LORVAREN_SML" + System.Environment.NewLine;
                SQL = SQL + "    SET GUBN = ? " + System.Environment.NewLine;
                SQL = SQL + "     ,  EROR = ? " + System.Environment.NewLine;
                SQL = SQL + "     ,  DDTM = getdate() " + System.Environment.NewLine;
                SQL = SQL + "  WHERE 1=1 " + System.Environment.NewLine;
                SQL = SQL + "    AND JSDT = ? " + System.Environment.NewLine;
                SQL = SQL + "    AND JSNO = ? " + System.Environment.NewLine;
                SQL = SQL + "    AND GSCD = ? " + System.Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                // Only the exact empty string keeps "D". Any other text, including a single space,
                // gives "E", and a null rsError also compares unequal and gives "E".
                if (rsError != "")
                {
                    rsGUBN = "E";
                }

                oPARM = new OleDbParameter("param1", OleDbType.VarChar, 1);
                oPARM.Value = rsGUBN;
                oleDbCmd.Parameters.Add(oPARM);


                // The error text is bound as a Unicode parameter of up to 1000 characters. It
                // follows GUBN because the EROR marker is the second ? in the statement.
                oPARM = new OleDbParameter("param2", OleDbType.VarWChar, 1000);
                oPARM.Value = rsError;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param3", OleDbType.VarChar, 8);
                oPARM.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param4", OleDbType.VarChar, 5);
                oPARM.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param5", OleDbType.VarChar, 5);
                oPARM.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oPARM);

                oleDbCmd.CommandText = SQL;

                nRowAffected = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();


                return nRowAffected;

            }
            catch (Exception ex)
            {
                msError = ex.Message;
                nRowAffected = -1;

                return nRowAffected;
            }
            finally
            {
                oleDbCmd.Dispose();
            }

        }


        /// <summary>
        /// Sets GUBN back to R on the row matching the key and the flag. A row with FLAG C or B
        /// then appears again in getResult's output. Returns the rows changed, 0 when nothing
        /// matches, or -1 with msError set.
        /// </summary>
        public static int UpdateInit(string rsJSDT,      // 날짜
                                        string rsJSNO,      // 번호
                                        string rsGSCD,      // 항목코드
                                        string rsFLG      // 삭제(X),취소(C)
                                        )
        {
            int nRowAffected = -1;
            OleDbParameter oPARM = null;

            try
            {

                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string SQL = "";

                SQL = SQL + " UPDATE LORVAREN_SML" + System.Environment.NewLine;
                SQL = SQL + "    SET GUBN = 'R' " + System.Environment.NewLine;
                SQL = SQL + "  WHERE 1=1 " + System.Environment.NewLine;
                SQL = SQL + "    AND JSDT = ? " + System.Environment.NewLine;
                SQL = SQL + "    AND JSNO = ? " + System.Environment.NewLine;
                SQL = SQL + "    AND GSCD = ? " + System.Environment.NewLine;
                SQL = SQL + "    AND FLAG = ?" + System.Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                oPARM = new OleDbParameter("param1", OleDbType.VarChar, 8);
                oPARM.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param2", OleDbType.VarChar, 5);
                oPARM.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param3", OleDbType.VarChar, 5);
                oPARM.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oPARM);

                // Two numeric codes are mapped to the letters stored in FLAG: "65" becomes "B" and
                // "60" becomes "C". Any other value, such as "C" itself, is matched unchanged.
                if (rsFLG == "65") rsFLG = "B";
                else if (rsFLG == "60") rsFLG = "C";
                oPARM = new OleDbParameter("param4", OleDbType.VarChar, 1);
                oPARM.Value = rsFLG;
                oleDbCmd.Parameters.Add(oPARM);

                oleDbCmd.CommandText = SQL;

                // The statement has no check on the current GUBN, so a row in any state, including
                // D or E, is reset to R.
                nRowAffected = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();


                return nRowAffected;

            }
            catch (Exception e)
            {
                msError = e.Message;
                nRowAffected = -1;

                return nRowAffected;
            }
            finally
            {
                oleDbCmd.Dispose();
            }

        }

        /// <summary>
        /// Overwrites ptnm on the row matching the key and FLAG. rsFLG is matched exactly as
        /// passed, without the "65"/"60" mapping that UpdateInit applies. Returns the rows changed,
        /// 0 when nothing matches, or -1 with msError set.
        /// </summary>
        public static int UpdatePatNM(string rsJSDT,      // 날짜
                                        string rsJSNO,      // 번호                                        
                                        string rsGSCD,      // 항목코드
                                        string rsFLG,      // 삭제(X),취소(C)             
                                        string rsPATNM)      // 환자명

        {
            int nRowAffected = -1;
            OleDbParameter oPARM = null;

            try
            {

                if (oleDbCn == null) Connection();
                if (oleDbCn.State != ConnectionState.Open) Connection();

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string SQL = "";

                SQL = SQL + " UPDATE LORVAREN_SML" + System.Environment.NewLine;
                SQL = SQL + "    SET ptnm = ? " + System.Environment.NewLine;                
                SQL = SQL + "  WHERE 1=1 " + System.Environment.NewLine;
                SQL = SQL + "    AND JSDT = ? " + System.Environment.NewLine;
                SQL = SQL + "    AND JSNO = ? " + System.Environment.NewLine;
                SQL = SQL + "    AND GSCD = ? " + System.Environment.NewLine;
                SQL = SQL + "    AND FLAG = ?" + System.Environment.NewLine;


                oleDbCmd.Parameters.Clear();


                // The patient name is added first because SET ptnm holds the first ? marker. Its
                // size is left unset, so the provider sizes it from the value instead of capping
                // it as the other parameters are.
                oPARM = new OleDbParameter("param0", OleDbType.VarChar);
                oPARM.Value = rsPATNM;
                oleDbCmd.Parameters.Add(oPARM);


                oPARM = new OleDbParameter("param1", OleDbType.VarChar, 8);
                oPARM.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param2", OleDbType.VarChar, 5);
                oPARM.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oPARM);

                oPARM = new OleDbParameter("param3", OleDbType.VarChar, 5);
                oPARM.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oPARM);


                oPARM = new OleDbParameter("param4", OleDbType.VarChar, 1);
                oPARM.Value = rsFLG;
                oleDbCmd.Parameters.Add(oPARM);



                oleDbCmd.CommandText = SQL;

                // A return of 0 means that no row had this key together with the given FLAG, which
                // is different from the -1 returned on an exception.
                nRowAffected = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();


                return nRowAffected;

            }
            catch (Exception e)
            {
                msError = e.Message;
                nRowAffected = -1;

                return nRowAffected;
            }
            finally
            {
                oleDbCmd.Dispose();
            }

        }
    }
}

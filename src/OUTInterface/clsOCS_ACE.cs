/*
 * Moves records between this program and the SQL Server table kpc_sml_ocs over OLE DB. OrderInsert
 * adds a request row after checking that its JSDT, JSNO and GSCD key is not already present.
 * getResult and getDataByKey read rows back with a multi-line TEXT report built in SQL, and
 * UpdateStatus, UpdateInit and UpdatePatNM change one row by that same three-part key. All methods
 * share one static connection and one static command: each connects when needed, rebinds the
 * command, runs one statement and closes the connection on success. Failures come back as -1 or an
 * empty table with the message in msError, except in Connection and getDataByKey, which throw.
 */
using System;
using System.Data;

using System.Data.OleDb;

namespace OUTInterface
{
    /// <summary>
    /// Row status lives in GUBN: OrderInsert writes W, UpdateInit writes R, UpdateStatus writes D
    /// or E, and getResult returns only R rows whose FLAG, taken from rsGBN at insert time, is C or
    /// B. Every method leaves the shared command holding its own text and parameters, so each
    /// method resets them before it runs.
    /// </summary>
    class clsOCS_ACE
    {
        #region Oledb / OCS

        /// <summary>
        /// Holds the message of the most recent caught exception. No method here resets it, so
        /// after a later success it still holds the old text; read it only after a -1 or
        /// empty-table result.
        /// </summary>
        public static string msError = "";
        /// <summary>
        /// Set to empty at the start of getResult and getDataByKey, then filled with the statement
        /// they run; getDataByKey stores it with each ? replaced by the quoted parameter value.
        /// </summary>
        public static string msSql = "";
        /// <summary>
        /// One command reused by every method. Each call replaces its Connection, CommandText and
        /// parameter list, but settings no method resets, such as CommandTimeout, carry over from
        /// whichever call set them last.
        /// </summary>
        public static System.Data.OleDb.OleDbCommand oleDbCmd = new System.Data.OleDb.OleDbCommand();
        /// <summary>
        /// Assigned only by Connection, so it is null until the first data call; every method
        /// checks for null or any state other than Open before using it.
        /// </summary>
        public static System.Data.OleDb.OleDbConnection oleDbCn;

        /// <summary>
        /// These four values are read by Connection each time it builds a connection string, so
        /// they must be set before the first data call, and later changes affect only connections
        /// made afterwards.
        /// </summary>
        public static string msServer = "";
        public static string msServerID = "";
        public static string msServerPwd = "";
        public static string msCatalog = "";

       
        public static void Connection()
        {   //연결

            // A new connection object replaces the previous one on every call; an earlier instance
            // is not reopened.
            oleDbCn = new System.Data.OleDb.OleDbConnection();

            try
            {

                // SQLOLEDB is the SQL Server OLE DB provider; the four static values are inserted
                // into the string exactly as given.
                oleDbCn.ConnectionString = "Provider=SQLOLEDB;Data Source=" + msServer + ";User ID=" + msServerID + ";Password=" + msServerPwd + ";Initial Catalog=" + msCatalog + ";OLEDB.NET=true";

                oleDbCn.Open();

            }
            catch (Exception e)
            {
                // Only the message is carried into the new exception. Callers catch it and store
                // it in msError, except getDataByKey, which throws it again.
                throw new Exception(e.Message);
            }
        }
        

        /// <summary>
        /// Returns -2 when a row with the same JSDT, JSNO and GSCD already exists, -1 on any
        /// exception with the message in msError, and otherwise the row count reported by the
        /// INSERT.
        /// </summary>
        public static int OrderInsert(
            string rsCUCD       //환자번호
            , string rsJSDT     //접수일자
            , string rsJSNO     //접수일련번호
            , string rsGSCD     //요청코드
            , string rsGSNM     //요청명 
            , string rsCHNO     //차트번호
            , string rsPTNM     //환자명 
            , string rsKCCD     //검사코드
            , string rsKCNM     //검사명 
            , string rsBIDT     //생성일자
            , string rsJNO1     //주민번호1
            , string rsJNO2     //주민번호2 
            , string rsSEXX     //성별 
            , string rsAGEE     //나이 
            , string rsPIDT     //처방일자 
            , string rsWARD     //처방병동 
            , string rsJKNM     //직종 
            , string rsMENM     //진료의 
            , string rsNOTE     //비고 
            , string rsSBNO     //병리번호 
            , string rsCHDT     //채혈일자 
            , string rsHGCD     //폐기 
            , string rsCUNM     //환자명 
            , string rsBSCD     //병리구분 
            , string rsGBN      //외래/내원(프로그램자동계산)
            , string rsSTCD     //수간코드
            , string rsBOGI     //reqeust Id
            )
        {
            int result = -1;

            OleDbParameter odpm = null;
            

            try
            {
                //---------------------------------------
                //검색
                //---------------------------------------
                if (oleDbCn == null)
                {
                    // Covers the first call, before any connection object exists; an exception
                    // from Connection is caught below and becomes a -1 return.
                    Connection();
                }
                else if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    // Reconnects after an earlier call closed the connection, which every
                    // successful path does.
                    Connection();
                }

                // Must be assigned on every call because Connection may just have replaced oleDbCn
                // with a new object.
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;

                string SQL = "";

                //---------------------------------------
                //중복 건 SELECT 함
                //---------------------------------------
                SQL += "select * " + System.Environment.NewLine;
                SQL += "  from kpc_sml_ocs" + System.Environment.NewLine;
                SQL += " where 1=1 " + System.Environment.NewLine;
                SQL += "   and JSDT  = ?" + System.Environment.NewLine;
                SQL += "   and JSNO  = ?" + System.Environment.NewLine;
                SQL += "   and GSCD  = ?" + System.Environment.NewLine;
                

                // Clear is required because the shared command still holds the previous call's
                // parameters, and positional binding would otherwise shift every value.
                oleDbCmd.Parameters.Clear();

                odpm = new OleDbParameter("param1", OleDbType.VarChar, 8);
                odpm.Value = rsJSDT; //접수일
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param2", OleDbType.VarChar, 5);
                odpm.Value = rsJSNO; //접수번호
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param3", OleDbType.VarChar, 5);
                odpm.Value = rsGSCD; //요청코드
                oleDbCmd.Parameters.Add(odpm);

                oleDbCmd.CommandText = SQL;
                // A timeout of 0 makes ADO.NET wait without limit. Because the command is shared,
                // the INSERT below also runs with this setting.
                oleDbCmd.CommandTimeout = 0;  //select * timeout 설정(during over일경우 발생됨)

                OleDbDataAdapter odaData = new OleDbDataAdapter(oleDbCmd);
                DataTable odt = new DataTable();
                // Fill leaves an already open connection open, so the INSERT below runs on the
                // same open connection.
                odaData.Fill(odt);

                //병리쪽에 중복된 건이 있다면, 무시한다. 
                if (odt.Rows.Count > 0)
                {
                    // This path returns before Close, so the connection stays open and the next
                    // call reuses it because its state is Open.
                    return -2;
                }



                //---------------------------------------
                //병리 INTERFACE TABLE
                //---------------------------------------
                SQL = "";

                // OLE DB binds '?' placeholders by position, and parameter names are ignored. By
                // position, param4 (rsGBN) goes to FLAG, param5 to GUBN, param7 (rsCUNM) to HNME,
                // param14 (rsBOGI) to BOCD, param16 (rsSBNO) to SBNO, param18 (rsJKNM) to DEPT,
                // param19 (rsCHDT) to SEDT, param20 (rsHGCD) to EPCD, and param21 (rsMENM) to
                // REQ_DOCT. Reordering either list changes which column gets which value.
                SQL += " INSERT INTO kpc_sml_ocs( " + System.Environment.NewLine;
                SQL += "                      JSDT, JSNO, GSCD, FLAG, GUBN," + System.Environment.NewLine;
                SQL += "                      CUCD, HNME, GSNM, PTNM, CHNO," + System.Environment.NewLine;
                SQL += "                      JNID, SEXX, AGEE, BOCD, STCD, " + System.Environment.NewLine;
                SQL += "                      SBNO, WARD, DEPT, SEDT, EPCD," + System.Environment.NewLine;
                // IDTM has no placeholder because getDate() fills it with the server's current
                // time, so the 21 parameters below fill the other 21 columns.
                SQL += "                      IDTM, REQ_DOCT" + System.Environment.NewLine;
                SQL += "                      ) " + System.Environment.NewLine;
                SQL += "  VALUES ( ?, ?, ?, ?, ?, " + System.Environment.NewLine;
                SQL += "           ?, ?, ?, ?, ?, " + System.Environment.NewLine;
                SQL += "           ?, ?, ?, ?, ?, " + System.Environment.NewLine;
                SQL += "           ?, ?, ?, ?, ?, " + System.Environment.NewLine;
                SQL += "         getDate(),?) " + System.Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                odpm = new OleDbParameter("param1", OleDbType.VarChar, 8);
                odpm.Value = rsJSDT; //접수일
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param2", OleDbType.VarChar, 5);
                odpm.Value = rsJSNO; //접수번호
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param3", OleDbType.VarChar, 5);
                odpm.Value = rsGSCD; //요청코드
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param4", OleDbType.VarChar, 1);
                odpm.Value = rsGBN; //외래/내원
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param5", OleDbType.VarChar, 1);
                // A char literal stored as the one-letter initial status; no caller value is
                // involved. UpdateInit and UpdateStatus later overwrite GUBN with R, D or E.
                odpm.Value = 'W'; //처리상태
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param6", OleDbType.VarChar, 7);
                odpm.Value = rsCUCD; //환자번호
                oleDbCmd.Parameters.Add(odpm);

                // VarWChar binds Unicode text and is used for the name and free-text fields, while
                // codes and dates use VarChar.
                odpm = new OleDbParameter("param7", OleDbType.VarWChar, 40);
                odpm.Value = rsCUNM; //환자명
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param8", OleDbType.VarWChar, 50);
                odpm.Value = rsGSNM; //요청명 
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param9", OleDbType.VarWChar, 50);
                odpm.Value = rsPTNM; //환자명 
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param10", OleDbType.VarChar, 15);
                odpm.Value = rsCHNO;  //차트번호
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param11", OleDbType.VarChar, 7);
                // The two parts are joined with no separator before binding, into a parameter
                // declared with size 7.
                odpm.Value = rsJNO1+rsJNO2;  //주민번호
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param12", OleDbType.VarChar, 1);
                odpm.Value = rsSEXX;  //성별
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param13", OleDbType.VarChar, 3);
                odpm.Value = rsAGEE;  //나이
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param14", OleDbType.VarChar, 20);
                odpm.Value = rsBOGI;  //request Id
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param15", OleDbType.VarChar, 7);
                odpm.Value = rsSTCD;  //수간코드
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param16", OleDbType.VarWChar, 50);
                odpm.Value = rsSBNO;  //병리번호
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param17", OleDbType.VarWChar, 50);
                odpm.Value = rsWARD;  //병동
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param18", OleDbType.VarWChar, 20);
                odpm.Value = rsJKNM;  //직종
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param19", OleDbType.VarChar, 8);
                odpm.Value = rsCHDT;  //채혈일자
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param20", OleDbType.VarWChar, 50);
                odpm.Value = rsHGCD;  //폐기
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param21", OleDbType.VarWChar, 20);
                odpm.Value = rsMENM;  //처방의
                oleDbCmd.Parameters.Add(odpm);

                oleDbCmd.CommandText = SQL;
                // ExecuteNonQuery returns the number of rows the INSERT affected, and that count
                // becomes the method's result.
                result = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();

                return result;

            }
            catch (Exception e)
            {
                // Any failure from connecting, the duplicate check or the INSERT ends here, so -1
                // alone does not tell which step failed; msError holds the message.
                result = -1;
                msError = e.Message;
                return result;
            }
            finally
            {
                // Runs after every return, including the -2 and -1 paths; later calls configure
                // the same static command again.
                oleDbCmd.Dispose();
            }

        }

        /// <summary>
        /// OCS -> ACE 를 통해 OCS로 결과값을 보냈을당시 호출
        /// </summary>
        /// <returns></returns>
        public static DataTable getResult()
        {
            try
            {
                // Returns every row whose FLAG is C or B and whose GUBN is R, with no key filter.
                // On an exception it returns an empty DataTable and leaves the message in msError,
                // so an empty result can mean failure or no rows.
                msSql = "";
                if (oleDbCn == null)
                {
                    Connection();
                }
                else if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;

                string SQL = "";


                SQL += "SELECT jsdt   AS JSDT" + System.Environment.NewLine;
                SQL += "     , jsno   AS JSNO" + System.Environment.NewLine;
                SQL += "     , gscd   AS GSCD" + System.Environment.NewLine;
                // ATCD, BSCD, ERROR and EXNO are constant empty-string columns and carry no data
                // from the table.
                SQL += "     , ''     AS ATCD" + System.Environment.NewLine;
                SQL += "     , ''     AS BSCD" + System.Environment.NewLine;
                SQL += "     , cucd   AS CUCD" + System.Environment.NewLine;
                SQL += "     , ptnm   AS PTNM" + System.Environment.NewLine;
                // The stored hnme column comes back under the name CUNM, while ptnm keeps the name
                // PTNM.
                SQL += "     , hnme   AS CUNM" + System.Environment.NewLine;
                SQL += "     , jjno   AS JJNO" + System.Environment.NewLine;
                SQL += "     , chno   AS CHNO" + System.Environment.NewLine;

                // TEXT is one string of labelled lines joined by CR LF, char(13) plus char(10).
                // Under SQL Server's default null handling, a NULL in any joined column, such as
                // jjno, chr1 or doct, makes the whole TEXT NULL.
                SQL += "     , N'병리번호 : ' + jjno + char(13) + char(10)  " + System.Environment.NewLine;
                SQL += "       +  chr1  + char(13) + char(10)  " + System.Environment.NewLine;
                // Style 120 formats the timestamp as yyyy-mm-dd hh:mi:ss.
                SQL += "       + N'접수일자 : ' + convert(varchar,adtm,120)  + char(13) + char(10) " + System.Environment.NewLine;
                SQL += "       + N'보고일자 : ' + convert(varchar,udtm,120)  + char(13) + char(10) " + System.Environment.NewLine;
                SQL += "       + N'판독의사 : ' + doct + char(13) + char(10) " + System.Environment.NewLine;
                SQL += "       + N'전문의번호 : ' + convert(varchar,splno,120)  + char(13) + char(10) " + System.Environment.NewLine;
                SQL += "       + N'면허번호 : ' + convert(varchar,lice,120)   + char(13) + char(10) " + System.Environment.NewLine;
                SQL += "               AS TEXT" + System.Environment.NewLine;

                // Style 23 gives yyyy-mm-dd and style 8 gives hh:mi:ss, so udtm is split into
                // separate date and time strings.
                SQL += "     , CONVERT(varchar(10),udtm,23)              AS REDT " + System.Environment.NewLine;
                SQL += "     , CONVERT(varchar(10),udtm,8)               AS RETM " + System.Environment.NewLine;
                SQL += "     , ''     AS ERROR" + System.Environment.NewLine;
                SQL += "     , gubn   AS STATUS " + System.Environment.NewLine;
                SQL += "     , flag   AS GBN " + System.Environment.NewLine;
                SQL += "     , ''     AS EXNO" + System.Environment.NewLine;

                SQL += "  FROM kpc_sml_ocs " + System.Environment.NewLine;
                SQL += " WHERE 1=1" + System.Environment.NewLine;
                SQL += "   AND FLAG IN ( 'C','B' ) " + System.Environment.NewLine;
                // UpdateStatus moves a row to D or E, so that row drops out of later calls until
                // UpdateInit sets GUBN back to R.
                SQL += "   AND GUBN = 'R' " + System.Environment.NewLine;

                oleDbCmd.CommandText = SQL;
                oleDbCmd.CommandTimeout = 0;  //select * timeout 설정(during over일경우 발생됨)

                // Saved once the text is complete, so msSql holds the exact statement that runs;
                // it stays empty if Connection throws first.
                msSql = SQL;

                OleDbDataAdapter odaData = new OleDbDataAdapter(oleDbCmd);
                DataTable odt = new DataTable();
                odaData.Fill(odt);

                oleDbCn.Close();

                return odt;

            }
            catch (Exception e)
            {
                msError = e.Message;
                // The returned table has no columns and no rows.
                return new DataTable();
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }


        /// <summary>
        /// OCS -> ACE 를 통해 OCS로 결과값을 보냈을당시 호출
        /// </summary>
        /// <returns></returns>
        public static DataTable getDataByKey(string rsJSDT, string rsJSNO)
        {

            OleDbParameter odpm = null;

            try
            {
                // Runs the getResult query without EXNO and without the GUBN filter, so rows in
                // any status are returned for one JSDT and JSNO. Unlike the other methods, it
                // throws on failure instead of returning a marker value.
                msSql = "";
                if (oleDbCn == null)
                {
                    Connection();
                }
                else if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;

                string SQL = "";


                SQL += "SELECT jsdt   AS JSDT" + System.Environment.NewLine;
                SQL += "     , jsno   AS JSNO" + System.Environment.NewLine;
                SQL += "     , gscd   AS GSCD" + System.Environment.NewLine;
                SQL += "     , ''     AS ATCD" + System.Environment.NewLine;
                SQL += "     , ''     AS BSCD" + System.Environment.NewLine;
                SQL += "     , cucd   AS CUCD" + System.Environment.NewLine;
                SQL += "     , ptnm   AS PTNM" + System.Environment.NewLine;
                SQL += "     , hnme   AS CUNM" + System.Environment.NewLine;
                SQL += "     , jjno   AS JJNO" + System.Environment.NewLine;
                SQL += "     , chno   AS CHNO" + System.Environment.NewLine;

                SQL += "     , N'병리번호 : ' + jjno + char(13) + char(10)  " + System.Environment.NewLine;
                SQL += "       +  chr1  + char(13) + char(10)  " + System.Environment.NewLine;
                SQL += "       + N'접수일자 : ' + convert(varchar,adtm,120)  + char(13) + char(10) " + System.Environment.NewLine;
                SQL += "       + N'보고일자 : ' + convert(varchar,udtm,120)  + char(13) + char(10) " + System.Environment.NewLine;
                SQL += "       + N'판독의사 : ' + doct + char(13) + char(10) " + System.Environment.NewLine;
                SQL += "       + N'전문의번호 : ' + convert(varchar,splno,120)  + char(13) + char(10) " + System.Environment.NewLine;
                SQL += "       + N'면허번호 : ' + convert(varchar,lice,120)   + char(13) + char(10) " + System.Environment.NewLine;
                SQL += "               AS TEXT" + System.Environment.NewLine;

                SQL += "     , CONVERT(varchar(10),udtm,23)              AS REDT " + System.Environment.NewLine;
                SQL += "     , CONVERT(varchar(10),udtm,8)               AS RETM " + System.Environment.NewLine;
                SQL += "     , ''     AS ERROR" + System.Environment.NewLine;
                SQL += "     , gubn   AS STATUS " + System.Environment.NewLine;
                SQL += "     , flag   AS GBN " + System.Environment.NewLine;

                SQL += "  FROM kpc_sml_ocs " + System.Environment.NewLine;
                SQL += " WHERE 1=1" + System.Environment.NewLine;
                SQL += "   AND FLAG IN ( 'C','B' ) " + System.Environment.NewLine;
                SQL += "   AND jsdt = ? " + System.Environment.NewLine;
                SQL += "   AND jsno = ? " + System.Environment.NewLine;

                // The two parameters bind in order to jsdt and jsno, the only placeholders in this
                // SQL.
                oleDbCmd.Parameters.Clear();

                odpm = new OleDbParameter("param1", OleDbType.VarChar, 8);
                odpm.Value = rsJSDT; //접수일
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param2", OleDbType.VarChar, 5);
                odpm.Value = rsJSNO; //접수번호
                oleDbCmd.Parameters.Add(odpm);




                oleDbCmd.CommandText = SQL;
                oleDbCmd.CommandTimeout = 0;  //select * timeout 설정(during over일경우 발생됨)


                // i is the search position in msSql, and j is the index of the parameter whose
                // value replaces the next ?; j starts at -1 so that the first increment selects
                // parameter 0.
                int i = 0;
                int j = -1;

                msSql = SQL;

                // The loop expects exactly one parameter per ?; here there are two of each.
                i = msSql.IndexOf("?", i);
                while (i != -1)
                {
                    j = j + 1;

                    // Insert puts the quoted value in front of the ?, and Remove then deletes that
                    // ?, which now sits just after the inserted text. For value ABC at position i,
                    // 'ABC' fills i to i+4 and the ? at i+5 is removed.
                    msSql = msSql.Insert(i, "'" + oleDbCmd.Parameters[j].Value.ToString() + "'");
                    msSql = msSql.Remove(i + ("'" + oleDbCmd.Parameters[j].Value.ToString() + "'").Length, 1);
                    // Advances by the value length plus 3: two quotes plus the space that follows
                    // each ? in this SQL. For ABC this gives i+6, past the literal, so a ? inside
                    // a value is never replaced. A null Value fails on ToString and is rethrown
                    // below.
                    i = i + oleDbCmd.Parameters[j].Value.ToString().Length + 3;

                    i = msSql.IndexOf("?", i);
                }


                // Only msSql holds the substituted text; the command itself still runs with the ?
                // placeholders and its bound parameters.
                OleDbDataAdapter odaData = new OleDbDataAdapter(oleDbCmd);
                DataTable odt = new DataTable();
                odaData.Fill(odt);

                oleDbCn.Close();

                return odt;

            }
            catch (Exception e)
            {
                // Any failure, including one from Connection, is rethrown with its message only,
                // and msError is not set.
                throw new Exception(e.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }


        /// <summary>
        /// Updates one row by JSDT, JSNO and GUBN: GUBN becomes D when rsError is empty and E
        /// otherwise, EROR gets rsError, and DDTM gets the server time. Returns the affected row
        /// count (0 when no row matches), or -1 with msError set.
        /// </summary>
        public static int UpdateStatus(string rsJSDT, string rsJSNO, string rsGSCD, string rsError)
        {

            int result = -1;
            string lGubn = "D";

            OleDbParameter odpm = null;


            try
            {
                if (oleDbCn == null)
                {
                    Connection();
                }
                else if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;

                string SQL = "";


                SQL += " UPDATE kpc_sml_ocs" + System.Environment.NewLine;
                SQL += "    SET GUBN = ? " + System.Environment.NewLine;
                SQL += "     ,  EROR = ? " + System.Environment.NewLine;
                SQL += "     ,  DDTM = getdate() " + System.Environment.NewLine;
                SQL += "  WHERE 1=1 " + System.Environment.NewLine;
                SQL += "    AND JSDT = ? " + System.Environment.NewLine;
                SQL += "    AND JSNO = ? " + System.Environment.NewLine;
                SQL += "    AND GSCD = ? " + System.Environment.NewLine;
            

                oleDbCmd.Parameters.Clear();

                // Only the exact empty string selects D; a null rsError also compares unequal to
                // "" and selects E.
                if(rsError != "")
                {
                    lGubn = "E";
                }

                // Binding order must match the SQL: the GUBN and EROR values first, then the three
                // key fields of the WHERE clause.
                odpm = new OleDbParameter("param1", OleDbType.VarChar, 1);
                odpm.Value = lGubn; //처리상태
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param2", OleDbType.VarWChar, 1000);
                odpm.Value = rsError; //오류내용
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param3", OleDbType.VarChar, 8);
                odpm.Value = rsJSDT; //일자
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param4", OleDbType.VarChar, 5);
                odpm.Value = rsJSNO; //접수번호
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param5", OleDbType.VarChar, 5);
                odpm.Value = rsGSCD; //요청코드
                oleDbCmd.Parameters.Add(odpm);


                oleDbCmd.CommandText = SQL;
                // The row count tells the caller whether the key matched; any row count, 0
                // included, still ends with Close and a normal return.
                result = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();

                return result;

            }
            catch (Exception e)
            {
                msError = e.Message;
                result = -1;
                return result;
            }
            finally
            {
                oleDbCmd.Dispose();
            }


        }


        /// <summary>
        /// Sets GUBN back to R for one key. This makes the row visible again to getResult's GUBN =
        /// 'R' filter, provided its FLAG is C or B. Returns the affected row count, or -1 with
        /// msError set.
        /// </summary>
        public static int UpdateInit(string rsJSDT, string rsJSNO, string rsGSCD)
        {

            int result = -1;

            OleDbParameter odpm = null;


            try
            {
                if (oleDbCn == null)
                {
                    Connection();
                }
                else if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;

                string SQL = "";


                SQL += " UPDATE kpc_sml_ocs" + System.Environment.NewLine;
                // R is written as a literal, so only the three key parameters are bound, in the
                // JSDT, JSNO, GSCD order of the WHERE clause.
                SQL += "    SET GUBN = 'R' " + System.Environment.NewLine;
                SQL += "  WHERE 1=1 " + System.Environment.NewLine;
                SQL += "    AND JSDT = ? " + System.Environment.NewLine;
                SQL += "    AND JSNO = ? " + System.Environment.NewLine;
                SQL += "    AND GSCD = ? " + System.Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                odpm = new OleDbParameter("param1", OleDbType.VarChar, 8);
                odpm.Value = rsJSDT; //일자
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param2", OleDbType.VarChar, 5);
                odpm.Value = rsJSNO; //접수번호
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param3", OleDbType.VarChar, 5);
                odpm.Value = rsGSCD; //요청코드
                oleDbCmd.Parameters.Add(odpm);


                oleDbCmd.CommandText = SQL;
                result = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();

                return result;

            }
            catch (Exception e)
            {
                msError = e.Message;
                result = -1;
                return result;
            }
            finally
            {
                oleDbCmd.Dispose();
            }


        }

        /// <summary>
        /// Overwrites ptnm for one key. getResult and getDataByKey return ptnm as PTNM, so later
        /// reads show the new value, while hnme, returned as CUNM, is unchanged. Returns the
        /// affected row count, or -1 with msError set.
        /// </summary>
        public static int UpdatePatNM(string rsJSDT, string rsJSNO, string rsGSCD, string rsPATNM)
        {

            int result = -1;

            OleDbParameter odpm = null;


            try
            {
                if (oleDbCn == null)
                {
                    Connection();
                }
                else if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;

                string SQL = "";


                SQL += " UPDATE kpc_sml_ocs" + System.Environment.NewLine;
                SQL += "    SET ptnm = ? " + System.Environment.NewLine;
                SQL += "  WHERE 1=1 " + System.Environment.NewLine;
                SQL += "    AND JSDT = ? " + System.Environment.NewLine;
                SQL += "    AND JSNO = ? " + System.Environment.NewLine;
                SQL += "    AND GSCD = ? " + System.Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                // With no Size given, the parameter length follows the value. This parameter must
                // be added first because it binds to the ? in SET, which comes before the three
                // key placeholders.
                odpm = new OleDbParameter("param0", OleDbType.VarWChar);
                odpm.Value = rsPATNM; //환자명
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param1", OleDbType.VarChar, 8);
                odpm.Value = rsJSDT; //일자
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param2", OleDbType.VarChar, 5);
                odpm.Value = rsJSNO; //접수번호
                oleDbCmd.Parameters.Add(odpm);

                odpm = new OleDbParameter("param3", OleDbType.VarChar, 5);
                odpm.Value = rsGSCD; //요청코드
                oleDbCmd.Parameters.Add(odpm);


                oleDbCmd.CommandText = SQL;
                result = oleDbCmd.ExecuteNonQuery();

                // Close is reached only on success. After an exception the connection keeps its
                // state, and the next call's state check decides whether to reconnect.
                oleDbCn.Close();

                return result;

            }
            catch (Exception e)
            {
                msError = e.Message;
                result = -1;
                return result;
            }
            finally
            {
                oleDbCmd.Dispose();
            }


        }



        #endregion

    }
}

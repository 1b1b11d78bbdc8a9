/*
 * Moves orders and results between the calling program and a SQL Server database through OLE DB.
 * OrderInsert writes a new FENBETO_ORDER row, getResult and getDataByKey read orders joined with
 * FENBETO_RESULT, and UpdateInit, UpdateStatus and UpdatePatNM rewrite fields of one order row.
 * All methods share one static connection and one static command: each opens the connection
 * through Connection when it is null or not open, clears and rebinds positional parameters, runs
 * its SQL, closes the connection after success and disposes the command in finally. FLAG1 tracks
 * progress here: OrderInsert stores 'U', UpdateInit sets 'Y', getResult reads only 'Y' rows, and
 * UpdateStatus writes 'D' or 'E'.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace OUTInterface
{
    /// <summary>
    /// Holds only static members, so every caller in the process shares the same connection
    /// settings, connection, command, last error message and last SQL text.
    /// </summary>
    class clsOCS_WELRETRO
    {
        #region 변수
        /// <summary>
        /// Last caught exception message. It is overwritten by each failing call and never cleared
        /// on success, so it only means something right after a method reports failure.
        /// </summary>
        public static string msError = "";
        /// <summary>
        /// Text of the last query built by getResult or getDataByKey. Both reset it to empty first,
        /// so it stays empty if they fail before the SQL is built. getDataByKey stores a copy with
        /// parameter values written in place of each ?.
        /// </summary>
        public static string msSql = "";
        /// <summary>
        /// Shared connection, created by Connection and set back to null when opening fails. The
        /// other methods close it after a successful statement and reopen it through Connection on
        /// the next call.
        /// </summary>
        public static OleDbConnection oleDbCn;
        /// <summary>
        /// One command instance reused by every method: each call reassigns its Connection and
        /// CommandText and clears its Parameters, so parameters from an earlier call do not carry
        /// into a later one that clears them.
        /// </summary>
        public static OleDbCommand oleDbCmd = new OleDbCommand();
        
        /// <summary>
        /// Server, login, password and catalog for the connection string. They must be assigned
        /// before the first database call, because Connection reads them each time it builds a new
        /// connection.
        /// </summary>
        public static string msServer = "";
        public static string msServerID = "";
        public static string msServerPwd = "";
        public static string msCatalog = "";

        #endregion

        #region MSSQL DB 접속
        /// <summary>
        /// Creates a fresh OleDbConnection with the SQL Server OLE DB provider and opens it,
        /// replacing whatever oleDbCn held. On failure oleDbCn becomes null, so the next caller's
        /// null check retries from scratch, and the error is rethrown as a plain Exception carrying
        /// only the original message.
        /// </summary>
        public static void Connection()
        {
            oleDbCn = new OleDbConnection();

            try
            {
                oleDbCn.ConnectionString = "Provider=SQLOLEDB;Data Source=" + msServer + ";User ID=" + msServerID + ";Password=" + msServerPwd + ";Initial Catalog=" + msCatalog + ";OLEDB.NET=true";
                oleDbCn.Open();
            }
            catch (Exception exp)
            {
                oleDbCn = null;
                throw new Exception(exp.Message);
            }
        }
        #endregion

        /// <summary>
        /// 의뢰 쿼리
        /// </summary>
        #region 검체 의뢰 정보 INSERT
        /// <summary>
        /// 검체 의뢰 정보 INSERT
        /// </summary>
        /// <param name="CUCD">처방의사코드</param>
        /// <param name="JSDT">접수일자</param>
        /// <param name="JSNO">접수번호</param>
        /// <param name="GSCD">검사항목코드</param>
        /// <param name="ATCD">예비검사항목</param>
        /// <param name="GSNM">검사항목명</param>
        /// <param name="CHNO">차트번호</param>
        /// <param name="PTNM">환자명</param>
        /// <param name="KCCD">의뢰과목</param>
        /// <param name="KCNM">의뢰과목명</param>
        /// <param name="BIDT">생년월일</param>
        /// <param name="JNO1">자1</param>
        /// <param name="JNO2">자2</param>
        /// <param name="SEXX">성별</param>
        /// <param name="AGEE">나이</param>
        /// <param name="PIDT">처방시행일자</param>
        /// <param name="WARD">병동</param>
        /// <param name="JKNM">직급</param>
        /// <param name="MENM">주치의명</param>
        /// <param name="NOTE">임상정보</param>
        /// <param name="SBNO">검체번호</param>
        /// <param name="CHDT">채혈일자</param>
        /// <param name="HGCD">환자그룹코드</param>
        /// <param name="CUNM">처방고객명</param>
        /// <param name="BSCD">검사장비부서코드</param>
        /// <param name="BSNM">검사장비명</param>
        /// <param name="GBN">외래/입원/건진/응급 구분</param>
        /// <param name="STCD">수행요청부서</param>
        /// <param name="BOGI">보험구분1</param>
        /// <param name="YYCD">의료기관코드</param>
        /// <returns></returns>
        public static int OrderInsert(string rsCUCD, string rsJSDT, string rsJSNO, string rsGSCD, string rsATCD,
                                      string rsGSNM, string rsCHNO, string rsPTNM, string rsKCCD, string rsKCNM,
                                      string rsBIDT, string rsJNO1, string rsJNO2, string rsSEXX, string rsAGEE,
                                      string rsPIDT, string rsWARD, string rsJKNM,string rsMENM, string rsNOTE,
                                      string rsSBNO, string rsCHDT, string rsHGCD, string rsCUNM, string rsBSCD,
                                      string rsBSNM, string rsGBN, string rsSTCD, string rsBOGI, string rsYYCD)
        {

            // Result codes: -2 means the receipt date, number and test code already exist, -1
            // means an exception was caught (see msError), and any other value is the number of
            // rows inserted.
            int intResult = -1;
            // Reused for each parameter in turn; once added, the collection holds the reference,
            // so reassigning this variable does not affect earlier parameters.
            OleDbParameter oleDbParam = null;

            try
            {
                // Both checks are needed: the null check covers the first call and a failed
                // Connection, and the state check reopens after a previous method closed the
                // connection.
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
                
                string strSql = "";

                //-Order
                strSql = strSql + "select * " + Environment.NewLine;
                // Duplicate check on receipt date, receipt number and test code, the same three
                // columns that the result joins and the updates below use to identify an order
                // line.
                strSql = strSql + "  from FENBETO_ORDER " + Environment.NewLine;
                strSql = strSql + " where 1=1 " + Environment.NewLine;
                strSql = strSql + "   and O_DATE  = ?" + Environment.NewLine;
                strSql = strSql + "   and O_NO    = ?" + Environment.NewLine;
                strSql = strSql + "   and G_CODE  = ?" + Environment.NewLine;


                // OLE DB binds ? markers by position, not by the @param names, so parameters must
                // be added in the exact order their markers appear in the SQL.
                oleDbCmd.Parameters.Clear();
 
                oleDbParam = new OleDbParameter("@param1", OleDbType.VarChar);
                oleDbParam.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param2", OleDbType.VarChar);
                oleDbParam.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param3", OleDbType.VarChar);
                oleDbParam.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbCmd.CommandText = strSql;
                // A timeout of 0 makes the command wait without limit for the query to finish.
                oleDbCmd.CommandTimeout = 0;

                // The filled table is used only for its row count; the adapter finds the
                // connection already open and leaves it open for the INSERT that follows.
                OleDbDataAdapter da = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();
                da.Fill(dt);

                if (dt.Rows.Count > 0)
                {
                    return -2;      //이미 INSERT 되어있음
                }

                strSql = "";
                // Twenty-one columns receive nineteen bound values: FLAG1, U_DATE and U_TIME are
                // filled on the server, and J_NO consumes two markers.
                strSql = strSql + " INSERT INTO FENBETO_ORDER( " + Environment.NewLine;
                strSql = strSql + "                      O_CODE, H_CODE, H_NAME,  O_DATE, O_NO,   " + Environment.NewLine;
                strSql = strSql + "                      G_CODE, G_NAME, INSU_NO, NAME,   C_NO,   " + Environment.NewLine;
                strSql = strSql + "                      J_NO,   SEX,    AGE,     NOTE,   C_DATE, " + Environment.NewLine;
                strSql = strSql + "                      FLAG1,  U_DATE, U_TIME,  FLAG2,          " + Environment.NewLine;
                strSql = strSql + "                      D_NAME, P_DATE                           " + Environment.NewLine;
                strSql = strSql + "                      ) " + Environment.NewLine;
                strSql = strSql + "  VALUES ( ?, ?, ?, ?, ?, " + Environment.NewLine;
                strSql = strSql + "           ?, ?, ?, ?, ?, " + Environment.NewLine;
                // The J_NO value is tested for empty and otherwise passed through dbo.ufn_encrypt,
                // so it needs two markers; an empty value is stored as '' without calling the
                // function.
                strSql = strSql + "           case when ? = '' then '' else dbo.ufn_encrypt(?) end, ?, ?, ?, ?, " + Environment.NewLine;
                // New rows start with FLAG1 'U'. Style 112 gives yyyymmdd and style 24 gives
                // hh:mi:ss, so after removing the colons a server time of 14:05:09 is stored in
                // U_TIME as 140509.
                strSql = strSql + "           'U', CONVERT(CHAR(8), GETDATE(), 112),replace(CONVERT(CHAR(8), GETDATE(), 24),':', ''), ?, " + Environment.NewLine;
                strSql = strSql + "           ?, ? ) " + Environment.NewLine;

                // Clears the three parameters left over from the duplicate check. Without this, the
                // INSERT would bind them first and every value would shift by three positions.
                oleDbCmd.Parameters.Clear();

                // Arguments map to columns by position: rsBSCD to O_CODE, rsCUCD to H_CODE, rsCUNM
                // to H_NAME, then rsJSDT, rsJSNO and rsGSCD to O_DATE, O_NO and G_CODE. getResult
                // reads these back under the aliases BSCD, CUCD, CUNM, JSDT, JSNO and GSCD.
                oleDbParam = new OleDbParameter("@param1", OleDbType.VarChar, 5);
                oleDbParam.Value = rsBSCD;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param2", OleDbType.VarChar, 7);
                oleDbParam.Value = rsCUCD;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param3", OleDbType.VarChar, 50);
                oleDbParam.Value = rsCUNM;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param4", OleDbType.VarChar, 8);
                oleDbParam.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param5", OleDbType.VarChar, 5);
                oleDbParam.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param6", OleDbType.VarChar, 5);
                oleDbParam.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oleDbParam);

                // Text fields such as the test name, insurance value and patient name are bound as
                // VarWChar (Unicode); code fields are bound as VarChar.
                oleDbParam = new OleDbParameter("@param7", OleDbType.VarWChar, 50);
                oleDbParam.Value = rsGSNM;
                oleDbCmd.Parameters.Add(oleDbParam);

                // rsBOGI fills INSU_NO and rsPTNM fills NAME, the column that UpdatePatNM later
                // rewrites.
                oleDbParam = new OleDbParameter("@param8", OleDbType.VarWChar, 10);
                oleDbParam.Value = rsBOGI;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param9", OleDbType.VarWChar, 20);
                oleDbParam.Value = rsPTNM;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param10", OleDbType.VarChar, 15);
                oleDbParam.Value = rsCHNO;
                oleDbCmd.Parameters.Add(oleDbParam);

                // Markers 11 and 12 are the two ? in the J_NO CASE expression. Both carry rsJNO1 +
                // rsJNO2, so the empty test and the function argument always see the same text.
                oleDbParam = new OleDbParameter("@param11", OleDbType.VarChar);
                oleDbParam.Value = rsJNO1 + rsJNO2;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param12", OleDbType.VarChar);
                oleDbParam.Value = rsJNO1 + rsJNO2;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param13", OleDbType.VarChar, 1);
                oleDbParam.Value = rsSEXX;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param14", OleDbType.VarChar, 3);
                oleDbParam.Value = rsAGEE;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param15", OleDbType.VarChar, 30);
                oleDbParam.Value = rsNOTE;
                oleDbCmd.Parameters.Add(oleDbParam);

                // rsPIDT fills C_DATE here and fills P_DATE again at marker 19.
                oleDbParam = new OleDbParameter("@param16", OleDbType.VarChar, 8);
                oleDbParam.Value = rsPIDT;
                oleDbCmd.Parameters.Add(oleDbParam);

                // rsGBN becomes FLAG2. getResult only returns rows whose FLAG2 is 'S' or 'P', so a
                // row inserted with any other value never shows up there.
                oleDbParam = new OleDbParameter("@param17", OleDbType.VarChar, 1);
                oleDbParam.Value = rsGBN;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param18", OleDbType.VarChar, 25);
                oleDbParam.Value = rsMENM;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param19", OleDbType.VarChar, 8);
                oleDbParam.Value = rsPIDT;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbCmd.CommandText = strSql;

                // ExecuteNonQuery returns the affected row count, 1 for a successful single-row
                // INSERT, and that count becomes the method's result.
                intResult = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();

                return intResult;

            }
            catch (Exception exp)
            {
                // Any failure lands here, including a failed Connection or a failing
                // duplicate-check query. The exception object is dropped and only its message is
                // kept.
                intResult = -1;
                msError = exp.Message;
                return intResult;
            }
            finally
            {
                // Runs on every exit, including the early duplicate return; the next call
                // reconfigures this same command object.
                oleDbCmd.Dispose();                
            }
        }
        #endregion



        #region 검사결과 전송 관련 쿼리
        #region 결과 조회 (미전송라인의 가장 오래된 검사 세부ID 기준)
        /// <summary>
        /// 결과 조회 (미전송라인의 가장 오래된 검사 세부ID 기준)
        /// </summary>
        /// <returns></returns>
        public static DataTable getResult()
        {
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

                string strSql = "";

                // Columns are renamed to the short codes the callers use. ATCD, ERROR and EXNO are
                // constant empty strings, so the result table has those columns even though the
                // query reads nothing into them.
                strSql = strSql + "SELECT A.O_DATE AS JSDT" + Environment.NewLine; //접수일자
                strSql = strSql + "     , A.O_NO   AS JSNO" + Environment.NewLine; //접수번호
                strSql = strSql + "     , A.G_CODE AS GSCD" + Environment.NewLine; //의뢰서항목코드
                strSql = strSql + "     , ''       AS ATCD" + Environment.NewLine;
                strSql = strSql + "     , O_CODE   AS BSCD" + Environment.NewLine; //검사장비
                strSql = strSql + "     , H_CODE   AS CUCD" + Environment.NewLine;
                strSql = strSql + "     , NAME     AS PTNM" + Environment.NewLine;
                strSql = strSql + "     , H_NAME   AS CUNM" + Environment.NewLine;
                strSql = strSql + "     , C29JJNO  AS JJNO" + Environment.NewLine;
                strSql = strSql + "     , C_NO     AS CHNO" + Environment.NewLine;
                strSql = strSql + "     , C29TEXT  AS TEXT" + Environment.NewLine;
                strSql = strSql + "     , Y_DATE   AS REDT " + Environment.NewLine; //보고일자
                strSql = strSql + "     , Y_TIME   AS RETM " + Environment.NewLine;
                strSql = strSql + "     , ''       AS ERROR" + Environment.NewLine;
                strSql = strSql + "     , FLAG1    AS STATUS " + Environment.NewLine;
                // Maps the stored FLAG2 to caller codes, 'S' to 'B' and 'P' to 'C'. This is the
                // inverse of the mapping in UpdateInit, UpdateStatus and UpdatePatNM, so a GBN
                // value can be passed straight back to them.
                strSql = strSql + "     , case when FLAG2 = 'S' then 'B' when FLAG2 = 'P' then 'C' end GBN " + Environment.NewLine;
                strSql = strSql + "     , ''       AS EXNO" + Environment.NewLine;
                // Inner join: an order line appears only once FENBETO_RESULT has a row with the
                // same date, number and test code, and it appears once for each matching result
                // row.
                strSql = strSql + "  FROM FENBETO_ORDER A INNER JOIN FENBETO_RESULT B " + Environment.NewLine;
                strSql = strSql + "                           ON A.O_DATE = B.O_DATE" + Environment.NewLine;
                strSql = strSql + "                          AND A.O_NO   = B.O_NO" + Environment.NewLine;
                strSql = strSql + "                          AND A.G_CODE = B.G_CODE" + Environment.NewLine;
                strSql = strSql + " WHERE 1=1" + Environment.NewLine;
                // Only FLAG1 'Y' rows are returned. After UpdateStatus sets FLAG1 to 'D' or 'E',
                // that line drops out of the next getResult.
                strSql = strSql + "   AND FLAG1 = 'Y'" + Environment.NewLine;
                strSql = strSql + "   AND FLAG2 IN ( 'S' , 'P' ) " + Environment.NewLine;
                // Sorting by the key and then C29SEQQ keeps every result row of one order line
                // together and in sequence.
                strSql = strSql + " ORDER BY A.O_DATE , A.O_NO , A.G_CODE , C29SEQQ " + Environment.NewLine;

                oleDbCmd.CommandText = strSql;
                oleDbCmd.CommandTimeout = 0;

                // Saved as written, because this query has no markers and nothing needs
                // substituting, unlike in getDataByKey.
                msSql = strSql;


                OleDbDataAdapter da = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();
                da.Fill(dt);

                oleDbCn.Close();

                return dt;

            }
            catch (Exception e)
            {
                // Any failure, including a connection failure, returns an empty table; the message
                // is kept in msError.
                msError = e.Message;
                return new DataTable();
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
        #endregion
        #endregion


        #region 검사결과 전송 관련 쿼리
        #region Key로 조회
        /// <summary>
        /// Returns every order line for one receipt date and number, in nearly the same layout as
        /// getResult. It reads the stored ERROR column, has no EXNO, and has no FLAG1 filter, so
        /// lines already marked 'D' or 'E' are found too. Unlike the other methods, it rethrows
        /// failures instead of reporting them through msError.
        /// </summary>
        public static DataTable getDataByKey(string rsJSDT, string rsJSNO)
        {
            OleDbParameter oleDbParam = null;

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

                string strSql = "";

                strSql = strSql + "SELECT A.O_DATE AS JSDT" + Environment.NewLine; //접수일자
                strSql = strSql + "     , A.O_NO   AS JSNO" + Environment.NewLine; //접수번호
                strSql = strSql + "     , A.G_CODE AS GSCD" + Environment.NewLine; //의뢰서항목코드
                strSql = strSql + "     , ''       AS ATCD" + Environment.NewLine;
                strSql = strSql + "     , O_CODE   AS BSCD" + Environment.NewLine; //검사장비
                strSql = strSql + "     , H_CODE   AS CUCD" + Environment.NewLine;
                strSql = strSql + "     , NAME     AS PTNM" + Environment.NewLine;
                strSql = strSql + "     , H_NAME   AS CUNM" + Environment.NewLine;
                strSql = strSql + "     , C29JJNO  AS JJNO " + Environment.NewLine;
                strSql = strSql + "     , C_NO     AS CHNO" + Environment.NewLine;
                strSql = strSql + "     , C29TEXT  AS TEXT" + Environment.NewLine;
                strSql = strSql + "     , Y_DATE   AS REDT " + Environment.NewLine; //보고일자
                strSql = strSql + "     , Y_TIME   AS RETM " + Environment.NewLine;
                strSql = strSql + "     , ERROR    AS ERROR" + Environment.NewLine;
                strSql = strSql + "     , FLAG1    AS STATUS " + Environment.NewLine;
                strSql = strSql + "     , case when FLAG2 = 'S' then 'B' when FLAG2 = 'P' then 'C' end GBN " + Environment.NewLine;
                // LEFT JOIN keeps order lines that have no FENBETO_RESULT row yet; the columns
                // that come from FENBETO_RESULT are then DBNull.
                strSql = strSql + "  FROM FENBETO_ORDER A LEFT JOIN FENBETO_RESULT B " + Environment.NewLine;
                strSql = strSql + "                           ON A.O_DATE = B.O_DATE" + Environment.NewLine;
                strSql = strSql + "                          AND A.O_NO   = B.O_NO" + Environment.NewLine;
                strSql = strSql + "                          AND A.G_CODE = B.G_CODE" + Environment.NewLine;
                strSql = strSql + " WHERE 1=1" + Environment.NewLine;
                strSql = strSql + "   AND A.O_DATE = ? " + Environment.NewLine;
                strSql = strSql + "   AND A.O_NO   = ? " + Environment.NewLine;
                strSql = strSql + "   AND FLAG2 IN ( 'S' , 'P' ) " + Environment.NewLine;
                strSql = strSql + " ORDER BY A.O_DATE , A.O_NO , A.G_CODE , C29SEQQ " + Environment.NewLine;

                // Two markers, two parameters: date first, then number. The @param2 and @param3
                // names play no part in binding, since OLE DB binds by position.
                oleDbCmd.Parameters.Clear();

                oleDbParam = new OleDbParameter("@param2", OleDbType.VarChar, 8);
                oleDbParam.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param3", OleDbType.VarChar, 5);
                oleDbParam.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbCmd.CommandText = strSql;
                oleDbCmd.CommandTimeout = 0;

                // Builds a readable copy of the SQL in msSql by replacing each ? with its quoted
                // parameter value; the command itself still runs with bound parameters. indexNum
                // starts at -1 because it is incremented before its first use.
                int p = 0;
                int indexNum = -1;
                msSql = strSql;

                p = msSql.IndexOf("?", p);

                while (p != -1)
                {
                    indexNum += 1;
                    // Inserting the quoted value in front of the ? pushes the marker to just after
                    // the closing quote.
                    msSql = msSql.Insert(p, "\'" + oleDbCmd.Parameters[indexNum].Value.ToString() + "\'");
                    // Removes that pushed marker, at position p plus the length of the quoted
                    // text.
                    msSql = msSql.Remove(p + ("\'" + oleDbCmd.Parameters[indexNum].Value.ToString() + "\'").Length, 1);
                    // Moves p past the substitution before searching again. With the value 12345
                    // the quoted text is 7 characters long, and p advances by 5 + 3 = 8, past the
                    // closing quote and the space after it.
                    p = p + oleDbCmd.Parameters[indexNum].Value.ToString().Length + 3;
                    p = msSql.IndexOf("?", p);
                }

                OleDbDataAdapter da = new OleDbDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();
                da.Fill(dt);

                oleDbCn.Close();

                return dt;

            }
            catch (Exception exp)
            {
                // Rethrown with only the message, so the original exception type and stack trace
                // are not passed on, and msError is left unchanged.
                throw new Exception(exp.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
        #endregion
        #endregion

        #region 상태 수정
        /// <summary>
        /// Marks one order line as finished. FLAG1 becomes 'D', or 'E' when rsError is non-empty;
        /// ERROR stores rsError; and D_DATE and D_TIME are stamped from the server clock. Returns
        /// the affected row count, so 0 means no line matched the date, number, test code and
        /// mapped FLAG2; -1 means failure, with msError set.
        /// </summary>
        public static int UpdateStatus(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG, string rsError)
        {

            int intResult = -1;
            // Default status when no error text is given; a null rsError is not equal to "" and
            // therefore also yields 'E'.
            string sStatus = "D";
            OleDbParameter oleDbParam = null;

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

                string strSql = "";

                //-LIS Order
                strSql = strSql + " UPDATE FENBETO_ORDER" + Environment.NewLine;
                strSql = strSql + "    SET FLAG1  = ? " + Environment.NewLine;
                strSql = strSql + "      , ERROR  = ? " + Environment.NewLine;
                // Same yyyymmdd and hhmmss formatting as the INSERT's U_DATE and U_TIME.
                strSql = strSql + "      , D_DATE = CONVERT(CHAR(8), GETDATE(), 112)  " + Environment.NewLine;
                strSql = strSql + "      , D_TIME = replace(CONVERT(CHAR(8), GETDATE(), 24),':', '')  " + Environment.NewLine;
                strSql = strSql + "  WHERE 1=1 " + Environment.NewLine;
                strSql = strSql + "    AND O_DATE = ? " + Environment.NewLine;
                strSql = strSql + "    AND O_NO   = ? " + Environment.NewLine;
                strSql = strSql + "    AND G_CODE = ? " + Environment.NewLine;
                strSql = strSql + "    AND FLAG2  = ? " + Environment.NewLine;

                // As in UpdateInit, the caller's "65"/"B" or "60"/"C" (getResult's GBN) is mapped
                // to the stored FLAG2 value "S"/"P" before matching.
                if (rsFLG == "65" || rsFLG == "B")
                {
                    rsFLG = "S";
                }
                else if (rsFLG == "60" || rsFLG == "C")
                {
                    rsFLG = "P";
                }

                oleDbCmd.Parameters.Clear();

                if (rsError != "")
                {
                    //-오류인 경우에만
                    sStatus = "E";
                }

                // Binding order follows the markers: FLAG1, ERROR, the three key columns, then
                // FLAG2.
                oleDbParam = new OleDbParameter("@param1", OleDbType.VarChar, 1);
                oleDbParam.Value = sStatus;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param2", OleDbType.VarChar, 30);
                oleDbParam.Value = rsError;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param3", OleDbType.VarChar, 8);
                oleDbParam.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param4", OleDbType.VarChar, 5);
                oleDbParam.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param5", OleDbType.VarChar, 5);
                oleDbParam.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oleDbParam);

                // rsFLG was already mapped above; any other value, such as 'S' or 'P' itself, is
                // bound unchanged.
                oleDbParam = new OleDbParameter("@param6", OleDbType.VarChar, 1);
                oleDbParam.Value = rsFLG;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbCmd.CommandText = strSql;

                intResult = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();

                return intResult;

            }
            catch (Exception e)
            {
                msError = e.Message;
                intResult = -1;
                return intResult;
            }
            finally
            {
                oleDbCmd.Dispose();
            }

        }
        #endregion

        /// <summary>
        /// Sets FLAG1 to 'Y' for one order line, so that a line with result rows, including one
        /// that UpdateStatus marked 'D' or 'E', is returned by getResult again. Returns the
        /// affected row count, or -1 with msError set.
        /// </summary>
        public static int UpdateInit(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG)
        {

            int intResult = -1;
            OleDbParameter oleDbParam = null;

            try
            {
                if (oleDbCn == null)
                {
                    Connection();
                }

                if( oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                // Maps caller codes to stored FLAG2 values: '65' or 'B' to 'S', and '60' or 'C' to
                // 'P'. For example, getResult's GBN 'C' becomes 'P', matching the row it came
                // from.
                if(rsFLG == "65" || rsFLG == "B")
                {
                    rsFLG = "S";
                }else if(rsFLG == "60" || rsFLG == "C")
                {
                    rsFLG = "P";
                }

                string strSql = "";

                //-LIS Order
                strSql = strSql + " UPDATE FENBETO_ORDER" + Environment.NewLine;
                // Only FLAG1 changes; ERROR, D_DATE and D_TIME keep whatever UpdateStatus last
                // wrote.
                strSql = strSql + "    SET FLAG1 = 'Y' " + Environment.NewLine;
                strSql = strSql + "  WHERE 1=1 " + Environment.NewLine;
                strSql = strSql + "    AND O_DATE = ? " + Environment.NewLine;
                strSql = strSql + "    AND O_NO   = ? " + Environment.NewLine;
                strSql = strSql + "    AND G_CODE = ? " + Environment.NewLine;
                strSql = strSql + "    AND FLAG2  = ? " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                oleDbParam = new OleDbParameter("@param1", OleDbType.VarChar, 8);
                oleDbParam.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param2", OleDbType.VarChar, 5);
                oleDbParam.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param3", OleDbType.VarChar, 5);
                oleDbParam.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param4", OleDbType.VarChar, 1);
                oleDbParam.Value = rsFLG;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbCmd.CommandText = strSql;

                intResult = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();

                return intResult;

            }
            catch (Exception e)
            {
                msError = e.Message;
                intResult = -1;
                return intResult;
            }
            finally
            {
                oleDbCmd.Dispose();
            }

        }


        /// <summary>
        /// Overwrites NAME, which OrderInsert filled from rsPTNM, for one order line identified by
        /// date, number, test code and mapped FLAG2. Returns the affected row count, or -1 with
        /// msError set.
        /// </summary>
        public static int UpdatePatNM(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG, string rsPATNM)
        {
            int intResult = -1;
            OleDbParameter oleDbParam = null;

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

                if (rsFLG == "65" || rsFLG == "B")
                {
                    rsFLG = "S";
                }
                else if (rsFLG == "60" || rsFLG == "C")
                {
                    rsFLG = "P";
                }

                string strSql = "";

                //-LIS Order
                strSql = strSql + " UPDATE FENBETO_ORDER" + Environment.NewLine;
                strSql = strSql + "    SET NAME   = ? " + Environment.NewLine;
                strSql = strSql + "  WHERE 1=1 " + Environment.NewLine;
                strSql = strSql + "    AND O_DATE = ? " + Environment.NewLine;
                strSql = strSql + "    AND O_NO   = ? " + Environment.NewLine;
                strSql = strSql + "    AND G_CODE = ? " + Environment.NewLine;
                strSql = strSql + "    AND FLAG2  = ? " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                // The new name is bound first because its marker comes first, in the SET clause.
                // It is unsized VarChar, whereas OrderInsert bound the name as VarWChar.
                oleDbParam = new OleDbParameter("@param0", OleDbType.VarChar);
                oleDbParam.Value = rsPATNM;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param1", OleDbType.VarChar, 8);
                oleDbParam.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param2", OleDbType.VarChar, 5);
                oleDbParam.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param3", OleDbType.VarChar, 5);
                oleDbParam.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oleDbParam);

                oleDbParam = new OleDbParameter("@param4", OleDbType.VarChar, 1);
                oleDbParam.Value = rsFLG;
                oleDbCmd.Parameters.Add(oleDbParam);
                
                oleDbCmd.CommandText = strSql;

                intResult = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();

                return intResult;

            }
            catch (Exception e)
            {
                msError = e.Message;
                intResult = -1;
                return intResult;
            }
            finally
            {
                oleDbCmd.Dispose();
            }

        }
    }
}

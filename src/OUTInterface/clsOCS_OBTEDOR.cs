/*
 * Writes orders to and reads results from an Oracle database through the SML_ORDER and SML_RESULT
 * tables, using one static connection and one static command that every method shares. Connection
 * builds the connection from the static server fields. Each public method connects when oleDbCn is
 * null or not open, runs one parameterised statement, closes the connection and disposes the
 * shared command. OrderInsert adds an order with FLAG1 'U' after a duplicate check, getResult
 * reads result rows whose order has FLAG1 'Y', and getDataByKey reads one order's rows. The three
 * update methods then write FLAG1, the error text or the patient name back to one order row,
 * chosen by date, number, code and FLAG2. Because all state is static and shared, one call must
 * finish before the next starts.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;

namespace OUTInterface
{
    /// <summary>
    /// All members are static and there is no instance state, so every caller in the process works
    /// through the same connection, command and error fields.
    /// </summary>
    class clsOCS_OBTEDOR
    {
        #region Property
        /// <summary>
        /// Holds the message of the last error caught by OrderInsert, getResult, UpdateStatusBio,
        /// UpdateInit or UpdatePatNM. It is only ever assigned in those catch blocks and is never
        /// cleared on success, so it is meaningful only right after a failure return.
        /// </summary>
        public static string msError    = "";
        /// <summary>
        /// getResult sets this to the text of its SELECT. getDataByKey only clears it and never
        /// fills it, so after that method it is empty.
        /// </summary>
        public static string msSql      = "";        
        /// <summary>
        /// A single command reused by every method. Each call points it at oleDbCn, clears its
        /// parameters, sets new text and disposes it in finally, and the next call reuses the same
        /// object.
        /// </summary>
        public static OracleCommand oleDbCmd = new OracleCommand();
        #endregion

        #region "OCS-SML3.0 변수 추가" 
        /// <summary>
        /// Read by Connection() when it builds the descriptor. Methods connect lazily on their
        /// first call, so these values must be set before any database method runs.
        /// </summary>
        public static string msServer       = "";
        public static string msServiceName  = "";
        public static string msServerPort   = "";
        public static string msServerID     = "";
        public static string msServerPwd    = "";
        public static string msCatalog      = "";
        #endregion
        /// <summary>
        /// Null until the first call. OrderInsert and getResult set it back to null after a
        /// failure, so the next call builds a new connection.
        /// </summary>
        public static OracleConnection oleDbCn;

        /// <summary>
        /// Replaces oleDbCn with a new connection built from the static settings and opens it. Any
        /// failure, such as a wrong host, port, service name or login, is rethrown as a plain
        /// Exception carrying only the message. The calling method's catch then turns it into a
        /// return code or a rethrow.
        /// </summary>
        public static void Connection()
        {
            oleDbCn = new OracleConnection();

            try
            {
                // The full TNS descriptor is written inline, so host, port and service name come
                // only from the static fields and no local naming entry is consulted.
                oleDbCn.ConnectionString = "Data Source=(DESCRIPTION =(ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST = " + msServer + ")(PORT = " + msServerPort + ")))(CONNECT_DATA =(SERVICE_NAME = " + msServiceName + ")));User ID=" + msServerID + ";Password=" + msServerPwd;
                oleDbCn.Open();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }        

        #region 오더전송
        /// <summary>
        /// Inserts one order row unless a row with the same O_DATE (rsJSDT), O_NO (rsJSNO) and
        /// G_CODE (rsGSCD) already exists. It returns the insert's row count (1 when inserted), -2
        /// for a duplicate, or -1 on any error, with the message in msError.
        /// </summary>
        public static int OrderInsert(string rsCUCD, // 이송상태(의뢰일자)
                                     string rsJSDT, // 접수일자
                                     string rsJSNO, // 접수번호
                                     string rsGSCD, // 검사코드
                                     string rsGSNM, // 검사명
                                     string rsCHNO, // 등록번호
                                     string rsPTNM, // 환자명
                                     string rsKCCD, // 접수부서코드
                                     string rsKCNM, // 접수부서명
                                     string rsBIDT, // 생년월일
                                     string rsJNO1, // 외래번호[번호]
                                     string rsJNO2, // 외래번호[일자]
                                     string rsSEXX, // 성별
                                     string rsAGEE, // 나이
                                     string rsPIDT, // 검사완료일자
                                     string rsJKNM, // 수진자명
                                     string rsMENM, // 의사명
                                     string rsNOTE, // 비고
                                     string rsSBNO, // 검체번호
                                     string rsCUNM, // 이송명(진료과명)
                                     string rsBSCD,// 검체코드
                                     string rsGBN// 검사구분(B:항생제,{x),C:항균제)
                                    )
        {            
            // -1 is the failure code. A successful insert overwrites it with the count from
            // ExecuteNonQuery.
            int L_iResult = -1;

            //주문서 정보
            OracleParameter oParm;            

            //------------------------------------------------------------------
            // SML - Insert
            //------------------------------------------------------------------
            // 1.중복확인
            //------------------------------------------------------------------
            string strSql = "";

            try
            {
                //DB연결
                if (oleDbCn == null)
                {
                    Connection();
                }

                // The null check has to come first, because reading State on a null oleDbCn would
                // throw. A connection left closed by a previous call is replaced by a new one, not
                // reopened.
                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                // The command is rebound on every call because Connection() may have replaced
                // oleDbCn since the shared command was last used.
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;
                                
                strSql = "";
                strSql = "";
                strSql += "select * " + Environment.NewLine;
                strSql += "  from SML_ORDER" + Environment.NewLine;
                strSql += " where 1=1 " + Environment.NewLine;
                strSql += "   and O_DATE  = :param1" + Environment.NewLine;
                strSql += "   and O_NO    = :param2" + Environment.NewLine;
                strSql += "   and G_CODE  = :param3" + Environment.NewLine;
                    
                // The shared command still holds the previous call's parameters, so they are
                // cleared first. ODP.NET binds by position unless BindByName is set, which it is
                // not here, so the Add order must follow the order of the :paramN placeholders in
                // the text.
                oleDbCmd.Parameters.Clear();
                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 8); oParm.Value = rsJSDT; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 5); oParm.Value = rsJSNO; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param3", OracleDbType.Varchar2, 5); oParm.Value = rsGSCD; oleDbCmd.Parameters.Add(oParm);

                oleDbCmd.CommandText = strSql;
                // A timeout of 0 removes the time limit, so a blocked query waits indefinitely.
                oleDbCmd.CommandTimeout = 0;

                OracleDataAdapter da = new OracleDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();
                // Fill runs on the connection that is already open and leaves it open.
                da.Fill(dt);

                if (dt.Rows.Count > 0)
                {
                    // A match on date, number and code returns -2 without inserting. The
                    // connection is not closed on this path, so the next call finds it still open
                    // and uses it as it is.
                    return -2;
                }

                //------------------------------------------------------------------------------
                // 2.데이터 Insert
                strSql = "";

                // Columns and VALUES are listed in the same order. Params 1–15 fill O_CODE through
                // C_DATE, FLAG1 is fixed to 'U', U_DATE and U_TIME take the database clock as
                // yyyyMMdd and hh24miss text, and params 16–19 fill FLAG2, G_NO, DEPT and DOCT.
                strSql += " INSERT INTO SML_ORDER( " + Environment.NewLine;
                strSql += "                      O_CODE, H_CODE, H_NAME, O_DATE, O_NO," + Environment.NewLine;
                strSql += "                      G_CODE, G_NAME, NAME,   C_NO,   J_NO_1," + Environment.NewLine;
                strSql += "                      J_NO_2, SEX,    AGE,    NOTE,   C_DATE, " + Environment.NewLine;
                strSql += "                      FLAG1,  U_DATE, U_TIME, FLAG2,  G_NO, " + Environment.NewLine;
                strSql += "                      DEPT,   DOCT" + Environment.NewLine;
                strSql += "                      ) " + Environment.NewLine;
                strSql += "  VALUES (:param1 " + Environment.NewLine;
                strSql += "         ,:param2 " + Environment.NewLine;
                strSql += "         ,:param3 " + Environment.NewLine;
                strSql += "         ,:param4 " + Environment.NewLine;
                strSql += "         ,:param5 " + Environment.NewLine;
                strSql += "         ,:param6 " + Environment.NewLine;
                strSql += "         ,:param7 " + Environment.NewLine;
                strSql += "         ,:param8 " + Environment.NewLine;
                strSql += "         ,:param9 " + Environment.NewLine;
                strSql += "         ,:param10" + Environment.NewLine;
                strSql += "         ,:param11" + Environment.NewLine;
                strSql += "         ,:param12" + Environment.NewLine;
                strSql += "         ,:param13" + Environment.NewLine;
                strSql += "         ,:param14" + Environment.NewLine;
                strSql += "         ,:param15" + Environment.NewLine;
                // 'U' is the FLAG1 of a newly inserted order. getResult returns only orders whose
                // FLAG1 is 'Y', so a new order is not picked up until that flag changes.
                strSql += "         ,'U' " + Environment.NewLine;
                strSql += "         ,to_char(sysdate,'yyyyMMdd') " + Environment.NewLine;
                strSql += "         ,to_char(sysdate,'hh24miss') " + Environment.NewLine;
                strSql += "         ,:param16 " + Environment.NewLine;
                strSql += "         ,:param17" + Environment.NewLine;
                strSql += "         ,:param18" + Environment.NewLine;
                strSql += "         ,:param19" + Environment.NewLine;  
                strSql += "         ) "+ Environment.NewLine;

                // The duplicate check's three parameters are still attached to the command, so
                // they are cleared before the nineteen insert parameters are added.
                oleDbCmd.Parameters.Clear();                
                
                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 4);  oParm.Value = rsBSCD; oleDbCmd.Parameters.Add(oParm);    // --> OCS 0.1    --> SML3.0 : 검체코드
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 7);  oParm.Value = rsCUCD; oleDbCmd.Parameters.Add(oParm);  // --> OCS 0.2    --> SML3.0 : 이송과

                // Names longer than 25 characters are cut to their first 25.
                if (rsCUNM.Length > 25)
                {
                    rsCUNM = rsCUNM.Substring(0, 25);                    
                }
                // A null rsCUNM already fails at the Length check above, so the whole insert
                // returns -1 with the message in msError.
                oParm = new OracleParameter("param3", OracleDbType.Varchar2, 25); oParm.Value = rsCUNM; oleDbCmd.Parameters.Add(oParm);    

                oParm = new OracleParameter("param4", OracleDbType.Varchar2, 8); oParm.Value = rsJSDT; oleDbCmd.Parameters.Add(oParm);     // --> OCS 0.4.1  --> SML3.0 : 접수일자
                oParm = new OracleParameter("param5", OracleDbType.Varchar2, 5); oParm.Value = rsJSNO; oleDbCmd.Parameters.Add(oParm);   // --> OCS 0.4.2  --> SML3.0 : 접수번호                
                oParm = new OracleParameter("param6", OracleDbType.Varchar2, 5); oParm.Value = rsGSCD; oleDbCmd.Parameters.Add(oParm);   // --> OCS 0.4.3  --> SML3.0 : 검사코드
                oParm = new OracleParameter("param7", OracleDbType.Varchar2, 50); oParm.Value = rsGSNM; oleDbCmd.Parameters.Add(oParm);    // --> OCS 0.4.4  --> SML3.0 : 검사명

                // rsPTNM goes to NAME and rsCHNO goes to C_NO. Position in this list, not the
                // parameter name, decides the column.
                oParm = new OracleParameter("param8", OracleDbType.Varchar2); oParm.Value = rsPTNM; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param9", OracleDbType.Varchar2, 15); oParm.Value = rsCHNO; oleDbCmd.Parameters.Add(oParm);

                oParm = new OracleParameter("param10", OracleDbType.Varchar2, 6); oParm.Value = rsJNO1; oleDbCmd.Parameters.Add(oParm);    // --> OCS 0.8    --> SML3.0 : 외래번호[번호]
                oParm = new OracleParameter("param11", OracleDbType.Varchar2, 7); oParm.Value = rsJNO2; oleDbCmd.Parameters.Add(oParm);    // --> OCS 0.9    --> SML3.0 : 외래번호[일자]

                oParm = new OracleParameter("param12", OracleDbType.Varchar2, 1); oParm.Value = rsSEXX; oleDbCmd.Parameters.Add(oParm);   // --> OCS 0.10   --> SML3.0 : 성별
                oParm = new OracleParameter("param13", OracleDbType.Varchar2, 3); oParm.Value = rsAGEE; oleDbCmd.Parameters.Add(oParm);   // --> OCS 0.11   --> SML3.0 : 나이
                oParm = new OracleParameter("param14", OracleDbType.Varchar2, 30); oParm.Value = rsNOTE; oleDbCmd.Parameters.Add(oParm); // --> OCS 0.14   --> SML3.0 : 비고
                oParm = new OracleParameter("param15", OracleDbType.Varchar2, 8); oParm.Value = rsPIDT; oleDbCmd.Parameters.Add(oParm);  // --> OCS 0.15   --> SML3.0 : 검사완료일자

                // rsGBN is written to FLAG2 exactly as given. getResult and getDataByKey only see
                // the order when FLAG2 is 'S' or 'P', and the update methods match it only after
                // turning "B"/"65" into "S" and "C"/"60" into "P".
                oParm = new OracleParameter("param16", OracleDbType.Varchar2, 1); oParm.Value = rsGBN; oleDbCmd.Parameters.Add(oParm);  // --> OCS 0.17   --> SML3.0 : C/S
                // rsSBNO fills G_NO, rsJKNM fills DEPT and rsMENM fills DOCT, following the column
                // list above.
                oParm = new OracleParameter("param17", OracleDbType.Varchar2, 30); oParm.Value = rsSBNO; oleDbCmd.Parameters.Add(oParm);  // --> OCS 0.19   --> SML3.0 : 검체번호
                oParm = new OracleParameter("param18", OracleDbType.Varchar2, 50); oParm.Value = rsJKNM; oleDbCmd.Parameters.Add(oParm);   // --> OCS 0.19.1 --> SML3.0 : 수진자
                oParm = new OracleParameter("param19", OracleDbType.Varchar2, 50); oParm.Value = rsMENM; oleDbCmd.Parameters.Add(oParm);  // --> OCS 0.19.2 --> SML3.0 : 의사명

                oleDbCmd.CommandText = strSql;
                // For this single-row INSERT the count is 1 on success. Any database error jumps
                // to the catch instead.
                L_iResult = oleDbCmd.ExecuteNonQuery();
                //------------------------------------------------------------------------------
                oleDbCn.Close();

                return L_iResult;
            }
            catch (Exception ex)
            {
                // On failure the shared connection is closed and dropped, so the next call
                // reconnects. The message is stored in msError and -1 is returned rather than thrown.
                L_iResult = -1;
                msError = ex.Message;
                if (oleDbCn != null) oleDbCn.Close();
                oleDbCn = null;
                return L_iResult;
            }
            finally
            {
                // Runs on every exit, including the -2 and -1 returns. The same static object is
                // then reused by the next call.
                oleDbCmd.Dispose();
            }
        }
        #endregion        

        #region 결과전송
        /// <summary>
        /// Returns every order with FLAG1 'Y' and FLAG2 'S' or 'P', joined to its SML_RESULT rows,
        /// as one DataTable row per result row. Aliases rename the columns to JSDT, JSNO, GSCD and
        /// so on. On failure it returns an empty DataTable with no columns rather than throwing.
        /// </summary>
        public static DataTable getResult()
        {
            try
            {
                // Cleared first so that, if the call fails before the text is built, msSql does
                // not still show an older statement.
                msSql = "";

                //DB연결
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
                
                string strSql = "";

                strSql += "SELECT A.O_DATE AS JSDT" + System.Environment.NewLine;
                strSql += "     , A.O_NO   AS JSNO" + System.Environment.NewLine;
                strSql += "     , A.G_CODE AS GSCD" + System.Environment.NewLine;
                // Oracle treats '' as NULL, so ATCD, ERROR and EXNO always come back as null
                // columns.
                strSql += "     , ''       AS ATCD" + System.Environment.NewLine;
                strSql += "     , O_CODE   AS BSCD" + System.Environment.NewLine;
                strSql += "     , H_CODE   AS CUCD" + System.Environment.NewLine;
                strSql += "     , NAME     AS PTNM" + System.Environment.NewLine;
                strSql += "     , H_NAME   AS CUNM" + System.Environment.NewLine;
                strSql += "     , C29JJNO  AS JJNO" + System.Environment.NewLine;
                strSql += "     , C_NO     AS CHNO" + System.Environment.NewLine;
                strSql += "     , C29TEXT  AS TEXT" + System.Environment.NewLine;
                strSql += "     , Y_DATE   AS REDT " + System.Environment.NewLine;
                strSql += "     , Y_TIME   AS RETM " + System.Environment.NewLine;
                strSql += "     , ''       AS ERROR" + System.Environment.NewLine;
                strSql += "     , FLAG1    AS STATUS " + System.Environment.NewLine;
                // Maps FLAG2 'S' to 'B' and 'P' to 'C'. The WHERE clause admits only those two
                // values, so GBN is never null here. The update methods map "B" and "C" back
                // before matching FLAG2.
                strSql += "     , case when FLAG2 = 'S' then 'B' when FLAG2 = 'P' then 'C' end GBN " + System.Environment.NewLine;
                strSql += "     , ''       AS EXNO" + System.Environment.NewLine;
                // Because of the INNER JOIN, an order with no SML_RESULT rows is left out, and an
                // order with three matching result rows appears three times.
                strSql += "  FROM SML_ORDER A INNER JOIN SML_RESULT B " + System.Environment.NewLine;
                strSql += "                           ON A.O_DATE = B.O_DATE" + System.Environment.NewLine;
                strSql += "                          AND A.O_NO   = B.O_NO" + System.Environment.NewLine;
                strSql += "                          AND A.G_CODE = B.G_CODE" + System.Environment.NewLine;
                strSql += " WHERE 1=1" + System.Environment.NewLine;
                // Only rows with FLAG1 'Y' are read. UpdateStatusBio moves a row to 'D' or 'E', so
                // it drops out of later calls, and UpdateInit sets it back to 'Y'.
                strSql += "   AND FLAG1 = 'Y'" + System.Environment.NewLine;
                strSql += "   AND FLAG2 IN ( 'S' , 'P' ) " + System.Environment.NewLine;
                // to_number sorts result lines numerically within each order, so "10" follows "9"
                // rather than "1". A non-numeric C29SEQQ makes Oracle raise an error, and
                // getResult then returns an empty table.
                strSql += " ORDER BY A.O_DATE , A.O_NO , A.G_CODE , to_number(C29SEQQ) " + System.Environment.NewLine;
                
                oleDbCmd.CommandText = strSql;
                oleDbCmd.CommandTimeout = 0;

                // Assigned before Fill, so msSql still holds the statement when the query itself
                // fails.
                msSql = strSql;
                OracleDataAdapter da = new OracleDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();
                da.Fill(dt);

                // The DataTable is filled in memory, so it stays usable after the connection
                // closes.
                oleDbCn.Close();

                return dt;
            }
            catch (Exception e)
            {
                // The error's message is kept in msError and an empty table is returned; the
                // failed connection is closed and cleared.
                msError = e.Message;
                if (oleDbCn != null) oleDbCn.Close();
                oleDbCn = null;
                return new DataTable();
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Returns all rows of one order (date and number, across all test codes) with FLAG2 'S' or
        /// 'P', whatever their FLAG1. The LEFT JOIN keeps an order that has no result rows, once,
        /// with null result columns. Unlike getResult, it reads the stored ERROR, has no EXNO
        /// column, and rethrows errors without touching oleDbCn.
        /// </summary>
        public static DataTable getDataByKey(string rsJSDT, string rsJSNO)
        {
            OracleParameter oParm;

            try
            {
                // Cleared here and never filled by this method.
                msSql = "";

                //DB연결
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

                string strSql = "";
                strSql += "SELECT A.O_DATE AS JSDT" + System.Environment.NewLine;
                strSql += "     , A.O_NO   AS JSNO" + System.Environment.NewLine;
                strSql += "     , A.G_CODE AS GSCD" + System.Environment.NewLine;
                strSql += "     , ''       AS ATCD" + System.Environment.NewLine;
                strSql += "     , O_CODE   AS BSCD" + System.Environment.NewLine;
                strSql += "     , H_CODE   AS CUCD" + System.Environment.NewLine;
                strSql += "     , NAME     AS PTNM" + System.Environment.NewLine;
                strSql += "     , H_NAME   AS CUNM" + System.Environment.NewLine;
                strSql += "     , C29JJNO  AS JJNO" + System.Environment.NewLine;
                strSql += "     , C_NO     AS CHNO" + System.Environment.NewLine;
                strSql += "     , C29TEXT  AS TEXT" + System.Environment.NewLine;
                strSql += "     , Y_DATE   AS REDT " + System.Environment.NewLine;
                strSql += "     , Y_TIME   AS RETM " + System.Environment.NewLine;
                strSql += "     , ERROR    AS ERROR" + System.Environment.NewLine;
                strSql += "     , FLAG1    AS STATUS " + System.Environment.NewLine;
                strSql += "     , case when FLAG2 = 'S' then 'B' when FLAG2 = 'P' then 'C' end GBN " + System.Environment.NewLine;
                strSql += "  FROM SML_ORDER A  LEFT JOIN SML_RESULT B " + System.Environment.NewLine;
                strSql += "                           ON A.O_DATE = B.O_DATE" + System.Environment.NewLine;
                strSql += "                          AND A.O_NO   = B.O_NO" + System.Environment.NewLine;
                strSql += "                          AND A.G_CODE = B.G_CODE" + System.Environment.NewLine;
                strSql += " WHERE 1=1" + System.Environment.NewLine;
                strSql += "   AND A.O_DATE = :param1" + System.Environment.NewLine; // JSDT
                strSql += "   AND A.O_NO   = :param2" + System.Environment.NewLine; // JSNO                
                strSql += "   AND FLAG2 IN ( 'S' , 'P' ) " + System.Environment.NewLine;
                strSql += " ORDER BY A.O_DATE , A.O_NO , A.G_CODE , to_number(C29SEQQ) " + System.Environment.NewLine;

                oleDbCmd.CommandText = strSql;
                oleDbCmd.CommandTimeout = 0;

                // The parameters are added after the text is set. Order still follows :param1 then
                // :param2, as positional binding requires.
                oleDbCmd.Parameters.Clear();
                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 8); oParm.Value = rsJSDT; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 5); oParm.Value = rsJSNO; oleDbCmd.Parameters.Add(oParm);

                OracleDataAdapter da = new OracleDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();
                da.Fill(dt);

                // If Fill throws, this Close is skipped and the catch does not close the
                // connection, so it stays open for the next call.
                oleDbCn.Close();

                return dt;
            }
            catch (Exception ex)
            {
                // Only the message is carried over, so the caller gets a plain Exception.
                throw new Exception(ex.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
        #endregion        
        
        #region 전송후 전송여부 처리
        // 결과정보 전송완료 관련
        public static int UpdateStatusBio(string rsJSDT,
                                       string rsJSNO,
                                       string rsGSCD,                                
                                       string rsFLG,
                                       string rsError)
        {
            // Records the outcome of sending one result for the row matching date, number, code
            // and FLAG2. It sets FLAG1 to 'D', or to 'E' when rsError is not empty, stores rsError
            // in ERROR and stamps D_DATE and D_TIME from the database clock. It returns the number
            // of rows updated, which is 0 when none match, or -1 on error.
            int L_iResult = -1;
            // For example, rsError "" leaves 'D' and "timeout" gives 'E'. A null rsError also
            // differs from "" and so gives 'E'.
            string strStatusBio = "D";

            OracleParameter oParm; 

            try
            {
              //DB연결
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
                        
                string strSql = "";
                strSql += " UPDATE SML_ORDER" + Environment.NewLine;
                strSql += "    SET FLAG1  = :param1 " + Environment.NewLine;
                strSql += "      , ERROR  = :param2 " + Environment.NewLine;
                strSql += "      , D_DATE = to_char(sysdate,'yyyyMMdd')  " + Environment.NewLine;
                strSql += "      , D_TIME = to_char(sysdate,'hh24miss')  " + Environment.NewLine;
                strSql += "  WHERE 1=1 " + Environment.NewLine;
                strSql += "    AND O_DATE = :param3 " + Environment.NewLine;
                strSql += "    AND O_NO   = :param4 " + Environment.NewLine;
                strSql += "    AND G_CODE = :param5 " + Environment.NewLine;
                // As in UpdateInit, the caller's "65"/"B" or "60"/"C" (getResult's GBN) is mapped
                // to the FLAG2 value "S"/"P" before matching.
                strSql += "    AND FLAG2  = :param6 " + Environment.NewLine;

                // Any value other than the four mapped ones is passed on unchanged, so a caller
                // may also give "S" or "P" directly.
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
                    strStatusBio = "E";
                }

                // The six parameters are added in the order their placeholders appear in the text,
                // which positional binding depends on.
                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 1); oParm.Value = strStatusBio; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 30); oParm.Value = rsError; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param3", OracleDbType.Varchar2, 8); oParm.Value = rsJSDT; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param4", OracleDbType.Varchar2, 5); oParm.Value = rsJSNO; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param5", OracleDbType.Varchar2, 5); oParm.Value = rsGSCD; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param6", OracleDbType.Varchar2, 1); oParm.Value = rsFLG; oleDbCmd.Parameters.Add(oParm);

                oleDbCmd.CommandText = strSql;
                // A key that matches no row updates 0 rows without raising an error, so 0 and -1
                // mean different things to the caller.
                L_iResult = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return L_iResult;
            }
            catch (Exception e)
            {
                msError = e.Message;
                // Failures return -1 with the message in msError and leave oleDbCn as it was,
                // whereas OrderInsert closes it and sets it to null.
                L_iResult = -1;
                return L_iResult;
            }
            finally
            {
                // Disposed on success and failure alike. The static command is reused by the next
                // call.
                oleDbCmd.Dispose();
            }
        }

        // 초기로 돌리는것 관련
        public static int UpdateInit(string rsJSDT,
                                       string rsJSNO,
                                       string rsGSCD,
                                       string rsFLG)
        {            
            // Sets FLAG1 back to 'Y' for one order row so that getResult returns it again. ERROR,
            // D_DATE and D_TIME are left as they were. It returns the number of rows updated, or
            // -1 on error with msError set.
            int L_iResult = -1;

            OracleParameter oParm;

            try
            {
                //DB연결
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

                // The flag is mapped before the statement is built. "B"/"65" become "S", "C"/"60"
                // become "P", and anything else is matched as given.
                if (rsFLG == "65" || rsFLG == "B")
                {
                    rsFLG = "S";
                }
                else if (rsFLG == "60" || rsFLG == "C")
                {
                    rsFLG = "P";
                }

                string strSql = "";
                //------------------------------------------------------------------------------
                // 3.전송상태 초기화 UPDATE
                strSql += " UPDATE SML_ORDER" + Environment.NewLine;
                strSql += "    SET FLAG1  = 'Y' " + Environment.NewLine;
                strSql += "  WHERE 1=1 " + Environment.NewLine;
                strSql += "    AND O_DATE = :param1 " + Environment.NewLine;
                strSql += "    AND O_NO   = :param2 " + Environment.NewLine;
                strSql += "    AND G_CODE = :param3 " + Environment.NewLine;
                strSql += "    AND FLAG2  = :param4 " + Environment.NewLine;

                // Four parameters, added in placeholder order for positional binding.
                oleDbCmd.Parameters.Clear();
                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 8); oParm.Value = rsJSDT; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 5); oParm.Value = rsJSNO; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param3", OracleDbType.Varchar2, 5); oParm.Value = rsGSCD; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param4", OracleDbType.Varchar2, 1); oParm.Value = rsFLG; oleDbCmd.Parameters.Add(oParm);

                oleDbCmd.CommandText = strSql;
                // 0 when no row has this date, number, code and FLAG2.
                L_iResult = oleDbCmd.ExecuteNonQuery();
                //------------------------------------------------------------------------------
                oleDbCn.Close();

                return L_iResult;
            }
            catch (Exception e)
            {
                // As in UpdateStatusBio, the connection is neither closed nor cleared here.
                msError = e.Message;
                L_iResult = -1;
                return L_iResult;
            }
            finally
            {
                // Runs on both paths and leaves the shared command ready to be reused.
                oleDbCmd.Dispose();
            }
        }

        // 결과전송이후 환자명 업데이트
        public static int UpdatePatNM(string rsJSDT,
                                       string rsJSNO,
                                       string rsGSCD,
                                       string rsFLG,
                                       string rsPATNM)
        {
            // Overwrites NAME on one order row chosen by date, number, code and mapped FLAG2, the
            // same way UpdateInit chooses it. It returns the number of rows updated, 0 when none
            // match, or -1 on error with msError set.
            int L_iResult = -1;

            OracleParameter oParm;

            try
            {
                //DB연결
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

                if (rsFLG == "65" || rsFLG == "B")
                {
                    rsFLG = "S";
                }
                else if (rsFLG == "60" || rsFLG == "C")
                {
                    rsFLG = "P";
                }

                string strSql = "";
                //------------------------------------------------------------------------------
                // 3.환자명 UPDATE
                strSql += " UPDATE SML_ORDER" + Environment.NewLine;
                // :param0 is first in the text and is also added first. Under positional binding,
                // what matters is that the Add order follows the text, not the names.
                strSql += "    SET NAME   = :param0 " + Environment.NewLine;
                strSql += "  WHERE 1=1 " + Environment.NewLine;
                strSql += "    AND O_DATE = :param1 " + Environment.NewLine;
                strSql += "    AND O_NO   = :param2 " + Environment.NewLine;
                strSql += "    AND G_CODE = :param3 " + Environment.NewLine;
                strSql += "    AND FLAG2  = :param4 " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                // Unlike the key parameters, the name parameter is created without a size
                // argument.
                oParm = new OracleParameter("param0", OracleDbType.Varchar2); oParm.Value = rsPATNM; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 8); oParm.Value = rsJSDT; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 5); oParm.Value = rsJSNO; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param3", OracleDbType.Varchar2, 5); oParm.Value = rsGSCD; oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param4", OracleDbType.Varchar2, 1); oParm.Value = rsFLG; oleDbCmd.Parameters.Add(oParm);

                oleDbCmd.CommandText = strSql;
                L_iResult = oleDbCmd.ExecuteNonQuery();
                //------------------------------------------------------------------------------
                oleDbCn.Close();

                return L_iResult;
            }
            catch (Exception e)
            {
                // The connection is left as it was, as in UpdateInit and UpdateStatusBio.
                msError = e.Message;
                L_iResult = -1;
                return L_iResult;
            }
            finally
            {
                // Disposed on every exit, matching the other methods.
                oleDbCmd.Dispose();
            }
        }
        #endregion                
    }
}

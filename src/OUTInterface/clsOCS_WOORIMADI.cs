/*
 * Moves records between this program and a MySQL database through one shared static connection and
 * command. OrderInsert adds a request row to UPLOADMST unless that sample and item already exist,
 * getResult and getDataByKey fill DataTables with the program's column aliases, and UpdateStatus
 * and UpdateInit rewrite result_down on one UPLOADMST row. The server fields must be set before
 * the first call, because each method calls Connection() when the shared connection is null or not
 * open. Most failures come back as -1 or an empty table with msError set, but getDataByKey and
 * Connection throw instead.
 */
using System;
using System.Data ;
using MySql.Data.MySqlClient;

namespace OUTInterface
{
    class clsOCS_WOORIMADI
    {
        /// <summary>
        /// Set by any method that fails, and never cleared, so it may still hold an older message
        /// after a later success.
        /// </summary>
        public static string msError = "";
        /// <summary>
        /// Holds the last SQL text built by getDataByKey, with its placeholder rather than the key
        /// value; getResult empties it at its start and never fills it.
        /// </summary>
        public static string msSql = "";        

        /// <summary>
        /// Created anew by every Connection() call and closed by each method on success; a method
        /// that returns early or fails before its Close leaves it open, and the next call reuses it
        /// as is.
        /// </summary>
        public static MySqlConnection oleDbCn ;
        /// <summary>
        /// One command object shared by all methods, each of which clears its parameter list and
        /// sets its connection and text again, so two calls running at once would overwrite each
        /// other's parameters.
        /// </summary>
        public static MySqlCommand oleDbCmd = new MySqlCommand();
        // 2021-06-11. Server관련 정보 추가
        public static string msServer = "";
        /// <summary>
        /// These values are read only when Connection() runs and are joined into the connection
        /// string as given, so a change takes effect at the next reconnect.
        /// </summary>
        public static string msServerPort = "";
        public static string msServerID = "";
        public static string msServerPwd = "";
        public static string msCatalog = "";

        /// <summary>
        /// DB 연결정보
        /// </summary>
        public static void Connection()
        {
            // Replaces any earlier connection object rather than reopening it.
            oleDbCn = new MySqlConnection();
            try
            {
                // The string is rebuilt from the static server fields on each call; 'allow user
                // variables=true' lets SQL text use @ user variables without the client treating
                // them as missing parameters.
                oleDbCn.ConnectionString = "Server=" + msServer
                    + ";Port=" + msServerPort
                    + ";Database=" + msCatalog
                    + ";Uid=" + msServerID
                    + ";Pwd=" + msServerPwd
                    + ";allow user variables=true;";
                oleDbCn.Open();
            }
            catch (Exception ex)
            {
                // Nulling the field makes the next method call try Connection() again; the
                // rethrown exception carries only the message, not the original type or stack
                // trace.
                oleDbCn = null;
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// OCS 의뢰건 우리마디시스템 UploadMST 테이블에 INSERT
        /// </summary>
        /// <param name="rsCUCD"></param>
        /// <param name="rsGSCD"></param>
        /// <param name="rsGSNM"></param>
        /// <param name="rsCHNO"></param>
        /// <param name="rsPTNM"></param>
        /// <param name="rsKCCD"></param>
        /// <param name="rsKCNM"></param>
        /// <param name="rsJNO"></param>
        /// <param name="rsSEXX"></param>
        /// <param name="rsCUNM"></param>
        /// <param name="rsBSCD"></param>
        /// <param name="rsKey"></param>
        /// <param name="rsMENM"></param>
        /// <param name="rsJKNM"></param>
        /// <param name="rsAGE"></param>
        /// <returns></returns>
        public static int OrderInsert(string rsCUCD, string rsGSCD, string rsGSNM, string rsCHNO, string rsPTNM, string rsKCCD, string rsKCNM, string rsJNO, string rsSEXX, string rsCUNM, string rsBSCD, string rsKey
                                    , string rsMENM,string rsJKNM, string rsAGE)
        {
            // Returns -2 when a row with SAMPLENO = rsKey and CSTITEMCD = rsGSCD already exists,
            // -1 on any exception with msError set, and otherwise the row count from the INSERT,
            // normally 1.
            int rowAffected = -1;            
            MySqlParameter param = null;

            try
            {
                // The null check must come first because the State check below would throw on a
                // null connection; either branch builds a fresh connection.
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

                string SQL = "";

                SQL = SQL + "select * " + Environment.NewLine;
                SQL = SQL + "  from UPLOADMST" + Environment.NewLine;
                SQL = SQL + " where 1=1 " + Environment.NewLine;
                // The two placeholders of the duplicate check take the parameters in the order
                // they are added below: sample key first, then item code.
                SQL = SQL + "   and SAMPLENO  = ?" + Environment.NewLine;
                SQL = SQL + "   and CSTITEMCD = ?" + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                param = new MySqlParameter("param1", MySqlDbType.VarChar, 25);
                param.Value = rsKey;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param2", MySqlDbType.VarChar, 25);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);
                oleDbCmd.CommandText = SQL;
                // A value of 0 removes the command's time limit, so a slow query makes the caller
                // wait without bound.
                oleDbCmd.CommandTimeout = 0;

                MySqlDataAdapter da = new MySqlDataAdapter(oleDbCmd);
                DataTable oDt = new DataTable();
                da.Fill(oDt);

                // Returning here skips the Close further down, so the connection stays open for
                // the next call; nothing is inserted for a duplicate.
                if (oDt.Rows.Count > 0 ) { return -2; }

                SQL = "";
                // Values are mapped by position: the 16 placeholders take param0 to param15 in
                // order, while SEQ, RESULT_DOWN and ITEMGUBN are fixed as '0', 'F' and 'S'. For
                // example, BIRDTE receives rsJNO and HOSLOC receives rsCUNM, so adding a column
                // means adding its placeholder and its parameter at the same position.
                SQL = SQL + " INSERT INTO UPLOADMST(REQDTE,CSTCD,SAMPLENO,SEQ,CSTITEMCD,CSTITEMNM,HOSNO,PATNM,SAMPLECD,SAMPLENM,BIRDTE,SEX,HOSLOC,BIGO2,RESULT_DOWN,DOCNM,HOSPLC,Age,ITEMGUBN) " + Environment.NewLine;
                SQL = SQL + "  VALUES (? " + Environment.NewLine;
                SQL = SQL + "         ,? " + Environment.NewLine;
                SQL = SQL + "         ,? " + Environment.NewLine;
                SQL = SQL + "         ,'0' " + Environment.NewLine;
                SQL = SQL + "         ,? " + Environment.NewLine;
                SQL = SQL + "         ,? " + Environment.NewLine;
                SQL = SQL + "         ,? " + Environment.NewLine;
                SQL = SQL + "         ,? " + Environment.NewLine;
                SQL = SQL + "         ,? " + Environment.NewLine;
                SQL = SQL + "         ,? " + Environment.NewLine;
                SQL = SQL + "         ,? " + Environment.NewLine;
                SQL = SQL + "         ,?" + Environment.NewLine;
                SQL = SQL + "         ,?" + Environment.NewLine;
                SQL = SQL + "         ,?" + Environment.NewLine;
                SQL = SQL + "         ,'F' " + Environment.NewLine;
                SQL = SQL + "         ,?" + Environment.NewLine;
                SQL = SQL + "         ,?" + Environment.NewLine;
                SQL = SQL + "         ,?" + Environment.NewLine;
                SQL = SQL + "         ,'S') " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                param = new MySqlParameter("param0", MySqlDbType.VarChar, 8);
                // REQDTE is the local date at the moment of writing, as an eight-digit year, month
                // and day string.
                param.Value = DateTime.Now.ToString("yyyyMMdd");
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param1", MySqlDbType.VarChar, 5);
                param.Value = rsCUCD;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param2", MySqlDbType.VarChar, 25);
                param.Value = rsKey;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param3", MySqlDbType.VarChar, 25);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param4", MySqlDbType.VarChar, 100);
                param.Value = rsGSNM;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param5", MySqlDbType.VarChar, 15);
                param.Value = rsCHNO;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param6", MySqlDbType.VarChar, 30);
                param.Value = rsPTNM;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param7", MySqlDbType.VarChar, 30);
                param.Value = rsKCCD;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param8", MySqlDbType.VarChar, 50);
                param.Value = rsKCNM;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param9", MySqlDbType.VarChar, 13);
                param.Value = rsJNO;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param10", MySqlDbType.VarChar, 2);
                param.Value = rsSEXX;
                oleDbCmd.Parameters.Add(param);

                // HOSLOC gets at most the first 10 characters of rsCUNM, so a 14-character name
                // keeps characters 1 to 10; a null rsCUNM throws here and the method returns -1.
                if (rsCUNM.Length > 10)
                {
                    rsCUNM = rsCUNM.Substring(0, 10);
                }

                param = new MySqlParameter("param11", MySqlDbType.VarChar, 20);
                param.Value = rsCUNM;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param12", MySqlDbType.VarChar, 50);
                param.Value = rsBSCD;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param13", MySqlDbType.VarChar, 50);
                param.Value = rsMENM;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param14", MySqlDbType.VarChar, 50);
                param.Value = rsJKNM;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("param15", MySqlDbType.VarChar, 50);
                param.Value = rsAGE;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = SQL;
                rowAffected = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();

                return rowAffected;
            }
            catch (Exception ex)
            {
                // Failures in the connection, the duplicate lookup and the insert all land here;
                // the caller sees only -1 and must read msError for the reason.
                rowAffected = -1;
                msError = ex.Message;
                return rowAffected;
            }
            finally
            {
                // Runs on every exit path, including the duplicate return and the catch.
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 우리마디시스템 EVERRESULT 테이블에서 결과자료 읽어옴
        /// </summary>
        /// <param name="rsREDTS"></param>
        /// <param name="rsREDTE"></param>
        /// <returns></returns>
        public static DataTable getResult(string rsREDTS, string rsREDTE)
        {
            MySqlParameter param = null;
            // On success this is replaced by the filled table. Any exception returns an empty
            // table instead, so an empty result means either no rows or a failure recorded in
            // msError.
            DataTable rtnVal = new DataTable();

            string SQL = "";

            try
            {
                // Cleared at the start but not set again here, so after this call msSql is empty
                // even if getDataByKey ran before.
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
                // This setting is replaced by CommandType.Text further down, before the command
                // runs.
                oleDbCmd.CommandType = CommandType.StoredProcedure;

                string sType = "";

                // sType is always "OK", so the query block below always runs.
                sType = "OK";

                // 2023-03-13. EVERRESULT에서 결과 읽어오는 방식 변경
                if (sType == "OK")
                {
                    SQL = "";
                    // SUBSTR is 1-based: JSDT takes characters 1 to 8 of EMRequestNo and JSNO
                    // takes characters 10 to 14, skipping the 9th. For example, 'AAAAAAAA-BBBBB'
                    // gives 'AAAAAAAA' and 'BBBBB'.
                    SQL = SQL + "select SUBSTR(EMRequestNo, 1 , 8) AS JSDT" + Environment.NewLine;
                    SQL = SQL + "     , SUBSTR(EMRequestNo, 10, 5) AS JSNO" + Environment.NewLine;
                    SQL = SQL + "     , EMHPLabCode                AS GSCD" + Environment.NewLine;
                    // ATCD, RETM, ERROR and EXNO are always empty strings, which gives this table
                    // the same 17 aliases in the same order as getDataByKey's result.
                    SQL = SQL + "     , ''                         AS ATCD" + Environment.NewLine;
                    SQL = SQL + "     , bigo2                      AS BSCD" + Environment.NewLine; //CYNCODE
                    SQL = SQL + "     , comCode                    AS CUCD" + Environment.NewLine;
                    SQL = SQL + "     , Patnm                      AS PTNM" + Environment.NewLine;
                    SQL = SQL + "     , hosloc                     AS CUNM" + Environment.NewLine;
                    SQL = SQL + "     , SLIDENO                    AS JJNO" + Environment.NewLine;
                    SQL = SQL + "     , hosno                      AS CHNO" + Environment.NewLine;
                    SQL = SQL + "     , LabRes                     AS TEXT" + Environment.NewLine;
                    SQL = SQL + "     , inpdte                     AS REDT" + Environment.NewLine; //REPORTDATETIME
                    SQL = SQL + "     , ''                         AS RETM" + Environment.NewLine;
                    SQL = SQL + "     , ''                         AS ERROR" + Environment.NewLine;
                    SQL = SQL + "     , result_down                AS STATUS" + Environment.NewLine;
                    // GBN is 'B' for one labgubn value, 'C' for any of four others, and NULL for
                    // anything else, because the CASE has no ELSE.
                    SQL = SQL + "     , case when labgubn = '조직병리' then 'B' when labgubn = '세포병리' or labgubn = 'Cytologic' or labgubn = '액상부인과' or labgubn = '액상세포' then  'C' end  AS GBN" + Environment.NewLine;
                    SQL = SQL + "     , ''                         AS EXNO" + Environment.NewLine;
                    SQL = SQL + "from everresult " + Environment.NewLine;
                    SQL = SQL + " where 1=1 " + Environment.NewLine;
                    // The four placeholders take @date1 to @date4 in the order they are added.
                    // inpdte must lie between rsREDTS and rsREDTE, and ReqDte must lie between one
                    // month ago and today; all four values are passed as eight-character strings.
                    SQL = SQL + "   AND inpdte between ? and ? " + Environment.NewLine;
                    SQL = SQL + "   AND ReqDte between ? and ? " + Environment.NewLine;
                    // Only rows whose result_down is 'F' or 'S' are returned. Rows whose LabRes or
                    // bigo2 is a single space are dropped, and a NULL in either column also fails
                    // the <> test and is excluded.
                    SQL = SQL + "   AND result_down in ('F','S') " + Environment.NewLine;
                    SQL = SQL + "   AND LabRes <> ' ' " + Environment.NewLine;     // 2024-04-29. 인터페이스 등록 오류          
                    SQL = SQL + "   AND bigo2  <> ' ' " + Environment.NewLine;     // 2024-04-29. 인터페이스 등록 오류          

                    oleDbCmd.Parameters.Clear();
                    param = new MySqlParameter("@date1", MySqlDbType.VarChar, 8);
                    param.Value = rsREDTS;
                    oleDbCmd.Parameters.Add(param);

                    param = new MySqlParameter("@date2", MySqlDbType.VarChar, 8);
                    param.Value = rsREDTE;
                    oleDbCmd.Parameters.Add(param);

                    param = new MySqlParameter("@date3", MySqlDbType.VarChar, 8);
                    // AddMonths clamps to the last valid day. For example, a call on the 31st of a
                    // month that follows a 30-day month starts the ReqDte window on the 30th.
                    param.Value = DateTime.Now.AddMonths(-1).ToString("yyyyMMdd"); //1달 이슈 체크
                    oleDbCmd.Parameters.Add(param);

                    param = new MySqlParameter("@date4", MySqlDbType.VarChar, 8);
                    param.Value = DateTime.Now.ToString("yyyyMMdd");
                    oleDbCmd.Parameters.Add(param);

                    oleDbCmd.Connection = oleDbCn;
                    oleDbCmd.CommandType = CommandType.Text;
                    oleDbCmd.CommandText = SQL;

                    MySqlDataAdapter da = new MySqlDataAdapter(oleDbCmd);
                    rtnVal = new DataTable();
                    da.Fill(rtnVal);
                }
               

                // Reached only on success; an exception skips it and leaves the connection open
                // for the next call to reuse.
                oleDbCn.Close();

                return rtnVal;
            }
            catch (Exception ex)
            { 
                // No exception escapes, so the caller must check msError to tell a failure from a
                // range that has no results.
                msError = ex.Message;
                return new DataTable(); 
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Key값을 이용하여 DataTable 불러옴
        /// </summary>
        /// <param name="rsKEY"></param>
        /// <returns></returns>
        public static DataTable getDataByKey(string rsKEY)
        {
            MySqlParameter param = null;

            // Unlike the other query and update methods, this one throws errors to the caller
            // instead of recording them in msError.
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

                string SQL = "";

                // Key parts come from a.sampleNo the same way getResult takes them from
                // EMRequestNo: characters 1 to 8 become JSDT and characters 10 to 14 become JSNO.
                SQL = SQL + "select SUBSTR(a.sampleNo, 1 , 8) AS JSDT" + Environment.NewLine;
                SQL = SQL + "     , SUBSTR(a.sampleNo, 10, 5) AS JSNO" + Environment.NewLine;
                SQL = SQL + "     , a.cstitemcd               AS GSCD" + Environment.NewLine;
                SQL = SQL + "     , ''                         AS ATCD" + Environment.NewLine;
                SQL = SQL + "     , a.bigo2                    AS BSCD" + Environment.NewLine; //CYNCODE
                SQL = SQL + "     , comCode                    AS CUCD" + Environment.NewLine;
                SQL = SQL + "     , a.Patnm                      AS PTNM" + Environment.NewLine;
                SQL = SQL + "     , a.hosloc                     AS CUNM" + Environment.NewLine;
                SQL = SQL + "     , SLIDENO                    AS JJNO" + Environment.NewLine;
                SQL = SQL + "     , a.hosno                      AS CHNO" + Environment.NewLine;
                SQL = SQL + "     , LabRes                     AS TEXT" + Environment.NewLine;
                SQL = SQL + "     , inpdte                     AS REDT" + Environment.NewLine; //REPORTDATETIME
                SQL = SQL + "     , ''                         AS RETM" + Environment.NewLine;
                SQL = SQL + "     , ''                         AS ERROR" + Environment.NewLine;
                SQL = SQL + "     , b.result_down                AS STATUS" + Environment.NewLine;
                SQL = SQL + "     , case when labgubn = '조직병리' then 'B' when labgubn = '세포병리' or labgubn = 'Cytologic' or labgubn = '액상부인과' or labgubn = '액상세포' then  'C' end  AS GBN" + Environment.NewLine; //2023.05.22
                SQL = SQL + "     , ''                         AS EXNO" + Environment.NewLine;
                // The LEFT OUTER JOIN keeps every UPLOADMST row for the key, matched on both
                // sample number and item code. An uploaded item with no result still appears, with
                // NULL in the everresult columns, including STATUS, which comes from b and not
                // from UPLOADMST.
                SQL = SQL + "from  uploadmst a left OUTER join everresult b  " + Environment.NewLine;
                SQL = SQL + "                               on a.sampleNo = EMRequestNo  " + Environment.NewLine;
                SQL = SQL + "                              and a.cstitemcd = b.cstitemcd " + Environment.NewLine;
                SQL = SQL + " where 1=1 " + Environment.NewLine;
                SQL = SQL + "   AND a.sampleNo  = ? " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                param = new MySqlParameter("param1", MySqlDbType.VarChar, 25);
                param.Value = rsKEY;
                oleDbCmd.Parameters.Add(param);

                // Stored before execution, so msSql still shows this query if the fill below
                // throws.
                msSql = SQL;

                oleDbCmd.CommandText = SQL;
                oleDbCmd.CommandTimeout = 0;

                MySqlDataAdapter da = new MySqlDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();
                da.Fill(dt);

                oleDbCn.Close();

                return dt;
            }
            catch (Exception ex)
            { 
                // Wraps the error in a new Exception that carries only the message; msError is
                // left unchanged, and the connection stays open if it was opened.
                throw new Exception(ex.Message); 
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 코드별 상태값 변경 (result down)
        /// </summary>
        /// <param name="rsKey"></param>
        /// <param name="rsGSCD"></param>
        /// <param name="rsError"></param>
        /// <returns></returns>
        public static int UpdateStatus(string rsKey, string rsGSCD, string rsError)
        {
            int rowAffected = -1;
            // Default status, kept only when rsError is an empty string.
            string sSTATUS = "T";
            MySqlParameter param = null;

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

                string SQL = "";

                SQL = SQL + " UPDATE uploadmst" + Environment.NewLine;
                SQL = SQL + "    SET result_down = ?  " + Environment.NewLine;
                SQL = SQL + "  WHERE 1=1 " + Environment.NewLine;
                SQL = SQL + "    AND SAMPLENO    = ? " + Environment.NewLine;
                SQL = SQL + "    AND CSTITEMCD   = ? " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                // Any rsError other than "" gives 'E', including null, because null != "" is true.
                // The error text itself is not stored anywhere.
                if (rsError != "")
                {
                    sSTATUS = "E";
                }

                // The placeholders are filled in the order the parameters are added: status, then
                // sample key, then item code.
                param = new MySqlParameter("@param1", MySqlDbType.VarChar, 50);
                param.Value = sSTATUS;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("@param2", MySqlDbType.VarChar, 25);
                param.Value = rsKey;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("@param3", MySqlDbType.VarChar, 25);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = SQL;
                // Holds the row count reported for the UPDATE, which is 0 when no UPLOADMST row
                // has that sample and item; -1 from the catch means the connection or the update
                // failed.
                rowAffected = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();

                return rowAffected;
            }
            catch (Exception ex)
            {
                msError = ex.Message;
                rowAffected = -1;
                return rowAffected;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 상태값 F로 변경 (결과 이상현상 발생시)
        /// </summary>
        /// <param name="rsKey"></param>
        /// <param name="rsGSCD"></param>
        /// <returns></returns>
        public static int UpdateInit(string rsKey, string rsGSCD)
        {
            int rowAffected = -1;
            MySqlParameter param = null;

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

                string SQL = "";

                SQL = SQL + " UPDATE uploadmst" + Environment.NewLine;
                // Sets result_down back to 'F', the same value OrderInsert writes for a new row.
                SQL = SQL + "    SET result_down = 'F' " + Environment.NewLine;
                SQL = SQL + "  WHERE 1=1 " + Environment.NewLine;
                SQL = SQL + "    AND SAMPLENO    = ? " + Environment.NewLine;
                SQL = SQL + "    AND CSTITEMCD   = ? " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();

                // Two placeholders, filled in order with the sample key and the item code.
                param = new MySqlParameter("@param1", MySqlDbType.VarChar, 25);
                param.Value = rsKey;
                oleDbCmd.Parameters.Add(param);

                param = new MySqlParameter("@param2", MySqlDbType.VarChar, 25);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = SQL;
                rowAffected = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();

                return rowAffected;
            }
            catch (Exception ex)
            {
                // Failure is reported as -1 with the message in msError, the same way UpdateStatus
                // reports it.
                msError = ex.Message;
                rowAffected = -1;
                return rowAffected;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        
    }
}

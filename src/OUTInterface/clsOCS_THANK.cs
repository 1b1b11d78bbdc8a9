/*
 * Reads and writes rows of the MySQL table tb_smlocs, which holds lab test orders keyed by receipt
 * date (JSDT), receipt number (JSNO) and test code (GSCD). OrderInsert adds an order with GUBN
 * 'W'. getResult returns rows whose GUBN is 'R'. UpdateStatus moves a row to 'D' or 'E' and
 * records an error text. UpdateInit sets GUBN back to 'R', and UpdatePatNM rewrites the patient
 * name. All methods share one static connection and one static command: each one opens the
 * connection if needed, runs its SQL and closes it again, so the five server fields must be set
 * before the first call.
 */
using System;
using System.Data;
using MySqlConnector;

namespace OUTInterface
{
    /// <summary>
    /// 병원 OCS IF 클래스
    /// </summary>
    class clsOCS_THANK
    {
        /// <summary>
        /// Only failing calls write this field, and no method clears it on success. A message here
        /// is meaningful only right after a method returns -1 or an empty table.
        /// </summary>
        public static string msError = "";                      //Error
        /// <summary>
        /// getDataByKey stores its query text here, and getResult resets it to empty; the other
        /// methods leave it alone.
        /// </summary>
        public static string msSql = "";                        //SQL
        /// <summary>
        /// Every data method replaces this with a fresh command from CreateCommand and disposes it
        /// in its finally block, so no command outlives a single call.
        /// </summary>
        public static MySqlCommand oleDbCmd = new MySqlCommand();
        /// <summary>
        /// Null until Connection succeeds, and set back to null when opening fails. After each
        /// successful statement the methods close it, which makes the next call build a new
        /// connection.
        /// </summary>
        public static MySqlConnection oleDbCn;

        //DB연결정보
        public static string msServer = "";          //DB IP
        public static string msServerPort = "";      //DB PORT
        public static string msServerID = "";        //DB

        public static string msServerPwd = "";       //DB PASSWRD
        public static string msCatalog = "";         //DB NAME
        /// <summary>
        /// Rebuilt from the five fields above on every Connection call, so a change to those fields
        /// takes effect the next time a connection is made.
        /// </summary>
        public static string constr = "";            //DB 연결문자열

        /// <summary>
        /// OCS DB와 연결
        /// </summary>
        public static void Connection()
        {
            try
            {
                constr = "Server=" + msServer +
                         ";Port=" + msServerPort +
                         ";Database=" + msCatalog +
                         ";UiD=" + msServerID +
                         ";Pwd=" + msServerPwd + ";";

                // A new MySqlConnection object is created each time instead of reopening the
                // previous one; the old object is simply replaced.
                oleDbCn = new MySqlConnection(constr);
                oleDbCn.Open();
            }
            catch (Exception ex)
            {
                // Clearing the field makes the next data method's null check try to connect again
                // instead of reusing a half-made object.
                oleDbCn = null;
                // Only the message text is passed on. The original exception type and stack are
                // not kept, so callers can only read the text.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 처방정보를 수신받는다.
        /// </summary>
        /// <param name="rsCUCD"></param>
        /// <param name="rsJSDT"></param>
        /// <param name="rsJSNO"></param>
        /// <param name="rsGSCD"></param>
        /// <param name="rsGSNM"></param>
        /// <param name="rsCHNO"></param>
        /// <param name="rsPTNM"></param>
        /// <param name="rsKCCD"></param>
        /// <param name="rsKCNM"></param>
        /// <param name="rsBIDT"></param>
        /// <param name="rsJNO1"></param>
        /// <param name="rsJNO2"></param>
        /// <param name="rsSEXX"></param>
        /// <param name="rsAGEE"></param>
        /// <param name="rsPIDT"></param>
        /// <param name="rsWARD"></param>
        /// <param name="rsJKNM"></param>
        /// <param name="rsMENM"></param>
        /// <param name="rsNOTE"></param>
        /// <param name="rsSBNO"></param>
        /// <param name="rsCHDT"></param>
        /// <param name="rsHGCD"></param>
        /// <param name="rsCUNM"></param>
        /// <param name="rsBSCD"></param>
        /// <param name="rsGBN"></param>
        /// <param name="rsSTCD"></param>
        /// <param name="rsBOGI"></param>
        /// <param name="rsBCPRTNO"></param>
        /// <returns></returns>
        public static int OrderInsert(
            string rsCUCD, string rsJSDT, string rsJSNO, string rsGSCD, string rsGSNM,
            string rsCHNO, string rsPTNM, string rsKCCD, string rsKCNM, string rsBIDT, 
            string rsJNO1, string rsJNO2, string rsSEXX, string rsAGEE, string rsPIDT,
            string rsWARD, string rsJKNM, string rsMENM, string rsNOTE, string rsSBNO,
            string rsCHDT, string rsHGCD, string rsCUNM, string rsBSCD, string rsGBN,
            string rsSTCD,
            //2018-07-16 병원을 옮기면서 asp.net post방식에서 c#직접 DB연결 하는 방식으로 변경 추가
            string rsBOGI, string rsBCPRTNO  ,
            //2018-08-01 검체코드 추가
            string rsBSNM

            )
        {
            // The method returns -2 when the order already exists, -1 on any failure (with the
            // text in msError), and otherwise the number of rows inserted.
            int result = -1;
            MySqlParameter param = null;

            try
            {
                // The first check covers the first call or a failed earlier connect. The second
                // covers the usual case: each method closes the connection when it finishes, so
                // for example the second call finds State Closed and gets a new connection.
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd = oleDbCn.CreateCommand();
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;


                //초기화
                string sSql = "";


                // 기존 정보가 존재하면 INSERT 하지 않는다.
                // An order is identified by receipt date, receipt number and test code together.
                // An order with the same three values is never inserted twice through this method.
                sSql = sSql + "select COUNT(*)  " + Environment.NewLine;
                sSql = sSql + "  from Tb_smlocs " + Environment.NewLine;
                sSql = sSql + " where 1=1 " + Environment.NewLine;
                sSql = sSql + "   and JSDT  = ?" + Environment.NewLine;
                sSql = sSql + "   and JSNO  = ?" + Environment.NewLine;
                sSql = sSql + "   and GSCD  = ?" + Environment.NewLine;

                // The statement uses positional ? marks, so the values bind in the order they are
                // added: date, number, then test code. Reordering these Add calls changes which
                // column each value is compared to.
                oleDbCmd.Parameters.Clear();
                param = new MySqlParameter("param1", MySqlDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param2", MySqlDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param3", MySqlDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = sSql;
                // A timeout of 0 lets the command wait without limit, so a blocked table stalls
                // the call instead of raising a timeout error.
                oleDbCmd.CommandTimeout = 0;

                MySqlDataAdapter da = new MySqlDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();
                da.Fill(dt);

                if (dt.Rows.Count > 0)
                {
                    // COUNT(*) always yields one row. Its value is converted through a string, so
                    // a count of 1 or more stops the method before the insert.
                    if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                    {
                        // -2 is kept separate from -1 so callers can tell an existing order from a
                        // database failure; msError is not written on this path.
                        return -2;
                    }
                }

                //처방정보
                sSql = "";
                // There are nineteen columns and nineteen ? marks, filled in the same order by the
                // parameters below. A column added here needs a parameter at the matching
                // position.
                sSql = sSql + " INSERT INTO Tb_smlocs( " + Environment.NewLine;
                sSql = sSql + "                      JSDT, JSNO, GSCD, FLAG, GUBN," + Environment.NewLine;
                sSql = sSql + "                      CUCD, HNME, GSNM, PTNM, CHNO," + Environment.NewLine;
                sSql = sSql + "                      JNID, SEXX, AGEE, BOCD, TRNM, " + Environment.NewLine;
                sSql = sSql + "                      DTNM, IDTM, BSCD, BSNM" + Environment.NewLine;
                sSql = sSql + "                      ) " + Environment.NewLine;
                sSql = sSql + "  VALUES ( ?, ?, ?, ?, ?, " + Environment.NewLine;
                sSql = sSql + "           ?, ?, ?, ?, ?, " + Environment.NewLine;
                sSql = sSql + "           ?, ?, ?, ?, ?, " + Environment.NewLine;
                sSql = sSql + "           ?, ?, ?, ? )" + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                param = new MySqlParameter("param1", MySqlDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param2", MySqlDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param3", MySqlDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);
                // FLAG takes the caller's rsGBN value, which getResult and getDataByKey later
                // return under the name GBN.
                param = new MySqlParameter("param4", MySqlDbType.VarChar, 1);
                param.Value = rsGBN;
                oleDbCmd.Parameters.Add(param);
                // Each new order starts with GUBN 'W'. getResult only returns 'R' rows, and in
                // this class only UpdateInit sets 'R', so a fresh order is not picked up by
                // getResult until its GUBN changes.
                param = new MySqlParameter("param5", MySqlDbType.VarChar, 1);
                param.Value = 'W';
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param6", MySqlDbType.VarChar, 5);
                param.Value = rsCUCD;
                oleDbCmd.Parameters.Add(param);
                // The rsCUNM value goes into HNME, and the queries below read it back under the
                // alias CUNM.
                param = new MySqlParameter("param7", MySqlDbType.VarChar, 40);
                param.Value = rsCUNM;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param8", MySqlDbType.VarChar, 50);
                param.Value = rsGSNM;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param9", MySqlDbType.VarChar, 50);
                param.Value = rsPTNM;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param10", MySqlDbType.VarChar, 15);
                param.Value = rsCHNO;
                oleDbCmd.Parameters.Add(param);
                // The two parts are joined with no separator, so "ab" and "cde" are stored as
                // "abcde" in JNID.
                param = new MySqlParameter("param11", MySqlDbType.VarChar, 7);
                param.Value = rsJNO1 + rsJNO2;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param12", MySqlDbType.VarChar, 1);
                param.Value = rsSEXX;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param13", MySqlDbType.VarChar, 3);
                param.Value = rsAGEE;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param14", MySqlDbType.VarChar, 15);
                param.Value = rsBOGI;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param15", MySqlDbType.VarChar, 50);
                param.Value = rsJKNM;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param16", MySqlDbType.VarChar, 16);
                param.Value = rsMENM;
                oleDbCmd.Parameters.Add(param);
                // IDTM is the client's local time at insert in 14-character yyyyMMddHHmmss form,
                // whereas DDTM in UpdateStatus comes from the database server's clock.
                param = new MySqlParameter("param17", MySqlDbType.VarChar, 14);
                param.Value = DateTime.Now.ToString("yyyyMMddHHmmss");
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param18", MySqlDbType.VarChar, 10);
                param.Value = rsBSCD;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param19", MySqlDbType.VarChar, 50);
                param.Value = rsBSNM;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = sSql;
                // On success this is normally 1, the single inserted row.
                result = oleDbCmd.ExecuteNonQuery();
                // Closing here means the next method call sees State not Open and builds a new
                // connection.
                oleDbCn.Close();
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including a failed connect inside Connection, ends up here as -1,
                // with the message in msError.
                result = -1;
                msError = ex.Message;
                return result;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 응답준비 상태인 건을 가져온다.
        /// </summary>
        /// <returns></returns>
        public static DataTable getResult()
        {
            // Failures return an empty table, with the message kept in msError.
            DataTable dt = new DataTable();

            try
            {
                // msSql is cleared even though this method never stores its own query in it.
                msSql = "";

                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd = oleDbCn.CreateCommand();
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.StoredProcedure;

                string sSql = "";
                sSql = sSql + "SELECT jsdt   AS JSDT" + Environment.NewLine;
                sSql = sSql + "     , jsno   AS JSNO" + Environment.NewLine;
                sSql = sSql + "     , gscd   AS GSCD" + Environment.NewLine;
                // ATCD and BSCD are constant empty columns. They give this result the same sixteen
                // columns, in the same order, as getDataByKey's result, so callers can treat both
                // tables alike.
                sSql = sSql + "     , ''     AS ATCD" + Environment.NewLine;
                sSql = sSql + "     , ''     AS BSCD" + Environment.NewLine;
                sSql = sSql + "     , cucd   AS CUCD" + Environment.NewLine;
                sSql = sSql + "     , ptnm   AS PTNM" + Environment.NewLine;
                sSql = sSql + "     , hnme   AS CUNM" + Environment.NewLine;
                sSql = sSql + "     , jjno   AS JJNO" + Environment.NewLine;
                sSql = sSql + "     , chno   AS CHNO" + Environment.NewLine;
                sSql = sSql + "     , RLST   AS TEXT" + Environment.NewLine;
                // MySQL SUBSTRING is 1-based. If UDTM holds 14 characters in the yyyyMMddHHmmss
                // layout used for IDTM, REDT gets characters 1–8 (the date part) and RETM gets
                // characters 9–14 (the time part).
                sSql = sSql + "     , SUBSTRING(UDTM, 1,8)              AS REDT " + Environment.NewLine;
                sSql = sSql + "     , SUBSTRING(UDTM, 9,6)              AS RETM " + Environment.NewLine;
                sSql = sSql + "     , eror     AS ERROR" + Environment.NewLine;
                sSql = sSql + "     , gubn   AS STATUS " + Environment.NewLine;
                sSql = sSql + "     , flag    AS GBN " + Environment.NewLine;
                sSql = sSql + "  FROM tb_smlocs " + Environment.NewLine;
                sSql = sSql + " WHERE 1=1" + Environment.NewLine;
                // Only rows whose GUBN is 'R' are returned. A row leaves this result once
                // UpdateStatus sets it to 'D' or 'E', and comes back after UpdateInit.
                sSql = sSql + "   AND GUBN = 'R' " + Environment.NewLine;
                oleDbCmd.Connection = oleDbCn;
                // The query is plain SQL text. This setting replaces the stored-procedure type
                // assigned above before the adapter runs the command.
                oleDbCmd.CommandType = System.Data.CommandType.Text;
                oleDbCmd.CommandText = sSql;
                MySqlDataAdapter da = new MySqlDataAdapter(oleDbCmd);
                dt = new DataTable();
                // The adapter fills the table over the already open connection; the table gets one
                // row per matching order and the aliased column names.
                da.Fill(dt);
                oleDbCn.Close();
                return dt;
            }
            catch (Exception ex)
            {
                // The exception's message is kept in msError and an empty table returned.
                msError = ex.Message;
                return new DataTable();
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 일자와 접수번호로 데이터를 조회한다.
        /// </summary>
        /// <param name="rsJSDT"></param>
        /// <param name="rsJSNO"></param>
        /// <returns></returns>
        public static DataTable getDataByKey(string rsJSDT, string rsJSNO)
        {
            MySqlParameter param = null;

            try
            {
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd = oleDbCn.CreateCommand();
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
                sSql = sSql + "     , rlst   AS TEXT" + Environment.NewLine;
                sSql = sSql + "     , SUBSTRING(UDTM, 1,8)              AS REDT " + Environment.NewLine;
                sSql = sSql + "     , SUBSTRING(UDTM, 9,6)              AS RETM " + Environment.NewLine;
                sSql = sSql + "     , eror     AS ERROR" + Environment.NewLine;
                sSql = sSql + "     , gubn   AS STATUS " + Environment.NewLine;
                sSql = sSql + "     , flag   AS GBN " + Environment.NewLine;
                sSql = sSql + "  FROM tb_smlocs " + Environment.NewLine;
                sSql = sSql + " WHERE 1=1" + Environment.NewLine;
                // Only date and number are filtered, so a receipt with several test codes returns
                // one row per code, in any status.
                sSql = sSql + "   AND jsdt = ? " + Environment.NewLine;
                sSql = sSql + "   AND jsno = ? " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                param = new MySqlParameter("param1", MySqlDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param2", MySqlDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                // The query text is kept in msSql for the caller to inspect. Parameter values are
                // not included, only the ? marks.
                msSql = sSql;
                oleDbCmd.CommandText = sSql;
                oleDbCmd.CommandTimeout = 0;
                MySqlDataAdapter da = new MySqlDataAdapter(oleDbCmd);
                DataTable dt = new DataTable();
                da.Fill(dt);
                oleDbCn.Close();
                return dt;
            }
            catch (Exception ex)
            {
                // Unlike the other data methods, this one rethrows instead of returning a code, so
                // callers must catch. msError is not set here.
                throw new Exception(ex.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 에러메세지와 진행상태를 변경한다.
        /// </summary>
        /// <param name="rsJSDT"></param>
        /// <param name="rsJSNO"></param>
        /// <param name="rsError"></param>
        /// <returns></returns>
        public static int UpdateStatus(string rsJSDT, string rsJSNO, string rsGSCD, string rsError)
        {
            int result = -1;
            // 'D' is the default status. It is replaced by 'E' below whenever an error text is
            // supplied.
            string sFlag = "D";
            MySqlParameter param = null;

            try
            {
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd = oleDbCn.CreateCommand();
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;

                string sSql = "";
                sSql = sSql + " UPDATE tb_smlocs" + Environment.NewLine;
                sSql = sSql + "    SET GUBN = ? " + Environment.NewLine;
                sSql = sSql + "     ,  EROR = ? " + Environment.NewLine;
                // DDTM is computed by the database from NOW() in the same 14-character
                // yyyyMMddHHmmss layout used elsewhere in the table.
                sSql = sSql + "     ,  DDTM = DATE_FORMAT(NOW(),'%Y%m%d%H%i%s') " + Environment.NewLine;
                sSql = sSql + "  WHERE 1=1 " + Environment.NewLine;
                sSql = sSql + "    AND JSDT = ? " + Environment.NewLine;
                sSql = sSql + "    AND JSNO = ? " + Environment.NewLine;
                sSql = sSql + "    AND GSCD = ? " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                // Any non-empty text, for example "timeout", gives 'E', and an empty string gives
                // 'D'. A null rsError also counts as not equal to "" and so gives 'E'.
                if(rsError != "")
                {
                    sFlag = "E";
                }
                // The five values bind to the ? marks in the order they are added: GUBN, EROR,
                // JSDT, JSNO, then GSCD.
                param = new MySqlParameter("@param1", MySqlDbType.VarChar, 1);
                param.Value = sFlag;
                oleDbCmd.Parameters.Add(param);
                // EROR is declared with size 50 for the error text passed by the caller.
                param = new MySqlParameter("param2", MySqlDbType.VarChar, 50);
                param.Value = rsError;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param3", MySqlDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param4", MySqlDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("@param5", MySqlDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = sSql;
                result = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();
                return result;
            }
            catch (Exception ex)
            {
                msError = ex.Message;
                result = -1;
                // Returns -1 on failure with the message kept in msError. A result of 0 means no
                // row matched the key.
                return result;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 진행단계를 초기화 시킨다.
        /// </summary>
        /// <param name="rsJSDT"></param>
        /// <param name="rsJSNO"></param>
        /// <returns></returns>
        public static int UpdateInit(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG)
        {
            int result = -1;
            MySqlParameter param = null;

            try
            {
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd = oleDbCn.CreateCommand();
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;

                string sSql = "";
                sSql = sSql + " UPDATE tb_smlocs" + Environment.NewLine;
                // Setting GUBN to 'R' makes the row match getResult's filter again. For example, a
                // row marked 'E' by UpdateStatus is returned again on the next getResult call.
                sSql = sSql + "    SET GUBN = 'R' " + Environment.NewLine;
                sSql = sSql + "  WHERE 1=1 " + Environment.NewLine;
                sSql = sSql + "    AND JSDT = ? " + Environment.NewLine;
                sSql = sSql + "    AND JSNO = ? " + Environment.NewLine;
                sSql = sSql + "    AND GSCD = ? " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                // These bind in order to JSDT, JSNO and GSCD; rsFLG plays no part in the
                // statement.
                param = new MySqlParameter("@param1", MySqlDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("@param2", MySqlDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("@param3", MySqlDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = sSql;
                // A result of 0 means no row had this date, number and test code. -1 is returned
                // only from the catch block.
                result = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();
                return result;
            }
            catch (Exception ex)
            {
                msError = ex.Message;
                result = -1;
                return result;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 환자이름을 바꾼다.
        /// </summary>
        /// <param name="rsJSDT"></param>
        /// <param name="rsJSNO"></param>
        /// <param name="rsGSCD"></param>
        /// <param name="rsFLG"></param>
        /// <param name="rsPATNM"></param>
        /// <returns></returns>
        public static int UpdatePatNM(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG, string rsPATNM)
        {
            int result = -1;
            MySqlParameter param = null;

            try
            {
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd = oleDbCn.CreateCommand();
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = System.Data.CommandType.Text;

                string sSql = "";
                sSql = sSql + " UPDATE tb_smlocs" + Environment.NewLine;
                // Only the one row for this test code is renamed. Other test codes under the same
                // date and number keep their earlier patient name.
                sSql = sSql + "    SET ptnm = ? " + Environment.NewLine;
                sSql = sSql + "  WHERE 1=1 " + Environment.NewLine;
                sSql = sSql + "    AND JSDT = ? " + Environment.NewLine;
                sSql = sSql + "    AND JSNO = ? " + Environment.NewLine;
                sSql = sSql + "    AND GSCD = ? " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                // The name is added first because its ? comes first in the statement, before the
                // three key values.
                param = new MySqlParameter("param0", MySqlDbType.VarChar, 50);
                param.Value = rsPATNM;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param1", MySqlDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param2", MySqlDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);
                param = new MySqlParameter("param3", MySqlDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = sSql;
                // The return value is the number of rows changed: 0 when the key matches nothing,
                // or -1 from the catch block with the message in msError.
                result = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();
                return result;
            }
            catch (Exception ex)
            {
                msError = ex.Message;
                result = -1;
                return result;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
    }
}

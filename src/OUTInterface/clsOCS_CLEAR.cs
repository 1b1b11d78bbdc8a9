/*
 * Writes rows to the SQL Server table ITG_SML_CLEAR over OLE DB, reads them back by state or by
 * key, and updates their state, patient name and error text. All methods share one static
 * connection and one static command. Each call opens the connection through Connection() when it
 * is null or not open, rebuilds the command text and positional parameters, runs the statement and
 * closes the connection on success. Rows move through the GUBN column: OrderInsert writes them as
 * W, getResult returns FLAG C or B rows that are in R, UpdateStatus moves a row to D or E, and
 * UpdateInit sets a row back to R. The four server fields must be assigned before the first call.
 */
using System;
using System.Data;
using System.Data.OleDb;
namespace OUTInterface
{
    class clsOCS_CLEAR
    {
        /// <summary>
        /// Message of the most recent failure in the methods that catch and return a code or an
        /// empty table. Nothing clears it on success, so read it only right after a failing call.
        /// </summary>
        static public string msError = "";
        /// <summary>
        /// Query text of the last read. getResult stores it as run, and getDataByKey stores it with
        /// the ? markers replaced by quoted values. Both clear it first.
        /// </summary>
        static public string msSql = "";
        /// <summary>
        /// Shared connection. Connection() replaces it with a new object each time it is called,
        /// and each method closes it after a successful statement.
        /// </summary>
        static public OleDbConnection oleDbCn;
        /// <summary>
        /// One command reused by every method. Each method reassigns its connection and text on
        /// every call, and the methods with ? markers clear its parameter list first.
        /// </summary>
        static public OleDbCommand oleDbCmd = new OleDbCommand();
        /// <summary>
        /// Server, login, password and catalog are read only by Connection(), so set all four
        /// before any other call.
        /// </summary>
        static public string msServer = "";
        static public string msServerID = "";
        static public string msServerPwd = "";
        static public string msCatalog = "";

        /// <summary>
        /// Builds a SQLOLEDB connection string from the four server fields and opens it. A failure
        /// in building or opening is rethrown as a plain Exception carrying only the original
        /// message; callers either store that text in msError or pass it on.
        /// </summary>
        public static void Connection()
        {
            oleDbCn = new OleDbConnection();

            try
            {
                oleDbCn.ConnectionString =
                        "Provider=SQLOLEDB;Data Source=" + msServer + ";User ID=" + msServerID
                                                         + ";Password=" + msServerPwd
                                                         + ";Initial Catalog=" + msCatalog + ";OLEDB.NET=true";
                oleDbCn.Open();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Inserts one row keyed by rsJSDT, rsJSNO and rsGSCD after checking that the key is not
        /// already present. Returns -2 when a row with that key exists, -1 on any exception with
        /// its message in msError, and otherwise the ExecuteNonQuery count, 1 for one inserted row.
        /// </summary>
        public static int OrderInsert(string rsCUCD, string rsJSDT, string rsJSNO, string rsGSCD, string rsGSNM,
                                      string rsCHNO, string rsPTNM, string rsKCCD, string rsKCNM, string rsBIDT,
                                      string rsJNO1, string rsJNO2, string rsSEXX, string rsAGEE, string rsPIDT,
                                      string rsWARD, string rsJKNM, string rsMENM, string rsNOTE, string rsSBNO,
                                      string rsCHDT, string rsHGCD, string rsCUNM, string rsBSCD, string rsBSNM, 
                                      string rsGBN, string rsSTCD, string rsBOGI)
        {
            // -1 is also the value the catch block returns.
            int inRowCount = -1;
            OleDbParameter param = null;
            try
            {
                // Checked in this order so the State test never runs on a null reference. A
                // connection closed by the previous call is replaced by a fresh one here.
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                // Set on each call because Connection() may have just replaced oleDbCn with a new
                // object.
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;
                string strSql = "";

                /// <summary>ⅩⅠⅠ.먼저  오더여부 핵심 키 로직 START  ORDIF</summary>
                strSql = strSql + "select * " + System.Environment.NewLine;
                strSql = strSql + "  from ITG_SML_CLEAR" + System.Environment.NewLine;
                // 1=1 lets every following condition start with AND.
                strSql = strSql + " where 1=1 " + System.Environment.NewLine;
                strSql = strSql + "   and JSDT  = ?" + System.Environment.NewLine;            /*접수일자*/
                strSql = strSql + "   and JSNO  = ?"+ System.Environment.NewLine;             /*접수번호*/
                strSql = strSql + "   and GSCD  = ?" + System.Environment.NewLine;             /*개체번호*/
                /// <summary>※오더 키 파라미터 Start [ordif]</summary>
                oleDbCmd.Parameters.Clear();
                // OLE DB binds ? markers by position, not by name, so these three must be added in
                // the order JSDT, JSNO, GSCD to match the WHERE clause. The names are labels only,
                // and the size caps the length sent.
                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param3", OleDbType.VarChar, 5);
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);
                /// <summary>※오더 키 파라미터 END [ordif]</summary>

                oleDbCmd.CommandText = strSql;
                // 0 removes the time limit, so the select waits as long as the server takes.
                oleDbCmd.CommandTimeout = 0;

                // The adapter uses oleDbCmd as its select command, so it runs with the three key
                // parameters just added.
                OleDbDataAdapter da = new OleDbDataAdapter(oleDbCmd);
                DataTable dtTemp = new DataTable();

                // Fill leaves an already open connection open, so the same connection is still
                // usable for the insert that follows.
                da.Fill(dtTemp);

                // Any existing row with the same three key values stops the insert, so a repeated
                // submission returns -2 without writing.
                if (dtTemp.Rows.Count > 0)
                {
                    return -2; //이미 등록된 오더
                }
                /// <summary>ⅩⅠⅠ.먼저  오더여부 핵심 키 로직 END  ORDIF</summary>

                strSql = "";
                // There are 17 markers plus getDate(). The parameters below must keep exactly this
                // column order, since the markers are filled by position.
                strSql = strSql + " INSERT INTO ITG_SML_CLEAR( " + System.Environment.NewLine;
                strSql = strSql + "                      JSDT, JSNO, GSCD, FLAG, GUBN," + System.Environment.NewLine;   
                strSql = strSql + "                      CUCD, HNME, GSNM, PTNM, CHNO," + System.Environment.NewLine;
                strSql = strSql + "                      JNID, SEXX, AGEE, BOCD, DTNM, " + System.Environment.NewLine;
                strSql = strSql + "                      BSCD, BSNM, IDTM" + System.Environment.NewLine;
                strSql = strSql + "                      ) " + System.Environment.NewLine;
                strSql = strSql + "  VALUES ( ?, ?, ?, ?, ?, " + System.Environment.NewLine;
                strSql = strSql + "           ?, ?, ?, ?, ?, " + System.Environment.NewLine;
                strSql = strSql + "           ?, ?, ?, ?, ?, " + System.Environment.NewLine;
                strSql = strSql + "           ?, ?, getDate()) " + System.Environment.NewLine;
                /// <summary>※Insert 파라미터 Start [itg_sml_ins]</summary>
                oleDbCmd.Parameters.Clear();

                param = new OleDbParameter("param1", OleDbType.VarChar, 8);    /*접수일자*/
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);    /*접수번호*/
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param3", OleDbType.VarChar, 5);    /*개체번호*/
                param.Value = rsGSCD;
                oleDbCmd.Parameters.Add(param);

                // FLAG takes rsGBN, while GUBN is fixed to W, the state a new row starts in.
                // getResult only picks a row up once its GUBN is R.
                param = new OleDbParameter("param4", OleDbType.VarChar, 1);    /*구분 (FLAG)*/
                param.Value = rsGBN;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param5", OleDbType.VarChar, 1);     /*상태 'W' (GUBN)*/
                param.Value = 'W';
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param6", OleDbType.VarChar, 7);    /*등록번호*/
                param.Value = rsCUCD;
                oleDbCmd.Parameters.Add(param);

                // HNME takes rsCUNM as Unicode text. getResult and getDataByKey read HNME back
                // under the alias CUNM.
                param = new OleDbParameter("param7", OleDbType.VarWChar, 40);   /*한영문 40자*/
                param.Value = rsCUNM;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param8", OleDbType.VarWChar, 50);   /*50자*/
                param.Value = rsGSNM;                                      
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param9", OleDbType.VarWChar, 50);    /*50자*/
                param.Value = rsPTNM;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param10", OleDbType.VarChar, 15);
                param.Value = rsCHNO;
                oleDbCmd.Parameters.Add(param);

                // JNID is rsJNO1 and rsJNO2 joined: for example, "AB" and "12345" give "AB12345",
                // seven characters. C# treats a null part as empty in the join.
                param = new OleDbParameter("param11", OleDbType.VarChar, 7);
                param.Value = rsJNO1 + rsJNO2;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param12", OleDbType.VarChar, 1);    /*성별*/
                param.Value = rsSEXX;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param13", OleDbType.VarChar, 3);    /*나이*/
                param.Value = rsAGEE;
                oleDbCmd.Parameters.Add(param); 

                // BOCD receives rsBOGI and DTNM receives rsMENM. The parameters follow the column
                // list, not the order of the method's arguments.
                param = new OleDbParameter("param14", OleDbType.VarChar, 20);
                param.Value = rsBOGI;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param15", OleDbType.VarChar, 7);
                param.Value = rsMENM;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param16", OleDbType.VarChar, 10);
                param.Value = rsBSCD;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param17", OleDbType.VarChar, 40);
                param.Value = rsBSNM;
                oleDbCmd.Parameters.Add(param);

                /// <summary>※Insert 파라미터 END    [itg_sml_ins]</summary>

                oleDbCmd.CommandText = strSql;
                // Runs the insert. The row's IDTM comes from the server clock through getDate(),
                // not from this machine.
                inRowCount = oleDbCmd.ExecuteNonQuery();

                // Closed here so the next call reopens through Connection().
                oleDbCn.Close();
                return inRowCount;
            }
            catch (Exception e)
            {
                // Covers failures from Connection(), the duplicate check and the insert alike, so
                // -1 does not say which step failed.
                inRowCount = -1;
                msError = e.Message;
                return inRowCount;
            }
            finally
            {
                // Runs on every exit path, including the early -2 return.
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 요청 데이터 조회
        /// </summary>        
        /// <returns></returns>
        public static DataTable getResult()
        {
            // Returns rows with FLAG C or B that are in state R. Any exception yields an empty
            // table, with its message in msError. msSql keeps the query text.
            try
            {
                // Cleared before the query is built, so a failure during connecting leaves msSql
                // empty rather than showing an older query.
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

                strSql = strSql + "SELECT jsdt   AS JSDT" + System.Environment.NewLine;
                strSql = strSql + "     , jsno   AS JSNO" + System.Environment.NewLine;
                strSql = strSql + "     , gscd   AS GSCD" + System.Environment.NewLine;
                // ATCD is always an empty string. It and the other aliases give the caller fixed
                // column names.
                strSql = strSql + "     , ''     AS ATCD" + System.Environment.NewLine;
                strSql = strSql + "     , BSCD   AS BSCD" + System.Environment.NewLine;
                strSql = strSql + "     , cucd   AS CUCD" + System.Environment.NewLine;
                strSql = strSql + "     , ptnm   AS PTNM" + System.Environment.NewLine;
                strSql = strSql + "     , hnme   AS CUNM" + System.Environment.NewLine;
                strSql = strSql + "     , jjno   AS JJNO" + System.Environment.NewLine;
                strSql = strSql + "     , chno   AS CHNO" + System.Environment.NewLine;
                // TEXT is chr1 with a CR LF appended. Under SQL Server's default null
                // concatenation, a NULL chr1 makes TEXT NULL.
                strSql = strSql + "     , chr1 + char(13) + char(10)  " + System.Environment.NewLine;
                strSql = strSql + "               AS TEXT" + System.Environment.NewLine;
                // Style 23 formats udtm as yyyy-mm-dd and style 8 as hh:mi:ss, so REDT and RETM
                // split one timestamp into date text and time text.
                strSql = strSql + "     , CONVERT(varchar(10),udtm,23)              AS REDT " + System.Environment.NewLine;
                strSql = strSql + "     , CONVERT(varchar(10),udtm,8)               AS RETM " + System.Environment.NewLine;
                strSql = strSql + "     , EROR  AS ERROR" + System.Environment.NewLine;
                strSql = strSql + "     , gubn   AS STATUS " + System.Environment.NewLine;
                strSql = strSql + "     , flag   AS GBN " + System.Environment.NewLine;
                strSql = strSql + "     , EXNO   AS EXNO " + System.Environment.NewLine;
                strSql = strSql + "  FROM ITG_SML_CLEAR " + System.Environment.NewLine;
                strSql = strSql + " WHERE 1=1" + System.Environment.NewLine;
                strSql = strSql + "   AND FLAG IN ( 'C','B' ) " + System.Environment.NewLine;    //결과 / 수정 체크
                // Only rows set to R are returned. UpdateStatus moves a row to D or E, so a row
                // handled that way drops out of later reads until UpdateInit sets it back to R.
                strSql = strSql + "   AND GUBN = 'R' " + System.Environment.NewLine;

                oleDbCmd.CommandText = strSql;
                oleDbCmd.CommandTimeout = 0;

                // Stored as run; this query has no markers, so no values need inserting.
                msSql = strSql;

                OleDbDataAdapter da = new OleDbDataAdapter(oleDbCmd);



                DataTable dtTemp = new DataTable();

                da.Fill(dtTemp);

                // The adapter leaves the opened connection open, so it is closed here on success.
                oleDbCn.Close();
                return dtTemp;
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
        /// Returns FLAG C or B rows for one rsJSDT and rsJSNO pair, whatever their GUBN, so every
        /// GSCD under that pair comes back. Unlike getResult, BSCD and ERROR are empty constants
        /// and EXNO is not selected. A failure is rethrown instead of returning an empty table.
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
                string strSql = "";

                strSql = strSql + "SELECT jsdt   AS JSDT" + System.Environment.NewLine;
                strSql = strSql + "     , jsno   AS JSNO" + System.Environment.NewLine;
                strSql = strSql + "     , gscd   AS GSCD" + System.Environment.NewLine;
                strSql = strSql + "     , ''     AS ATCD" + System.Environment.NewLine;
                strSql = strSql + "     , ''     AS BSCD" + System.Environment.NewLine;
                strSql = strSql + "     , cucd   AS CUCD" + System.Environment.NewLine;
                strSql = strSql + "     , ptnm   AS PTNM" + System.Environment.NewLine;
                strSql = strSql + "     , hnme   AS CUNM" + System.Environment.NewLine;
                strSql = strSql + "     , jjno   AS JJNO" + System.Environment.NewLine;
                strSql = strSql + "     , chno   AS CHNO" + System.Environment.NewLine;
                strSql = strSql + "     , chr1 + char(13) + char(10)  " + System.Environment.NewLine;
                strSql = strSql + "               AS TEXT" + System.Environment.NewLine;
                strSql = strSql + "     , CONVERT(varchar(10),udtm,23)              AS REDT " + System.Environment.NewLine;
                strSql = strSql + "     , CONVERT(varchar(10),udtm,8)               AS RETM " + System.Environment.NewLine;
                strSql = strSql + "     , ''     AS ERROR" + System.Environment.NewLine;
                strSql = strSql + "     , gubn   AS STATUS " + System.Environment.NewLine;
                strSql = strSql + "     , flag   AS GBN " + System.Environment.NewLine;
                strSql = strSql + "  FROM ITG_SML_CLEAR " + System.Environment.NewLine;
                strSql = strSql + " WHERE 1=1" + System.Environment.NewLine;
                strSql = strSql + "   AND FLAG IN ( 'C','B' ) "                         + System.Environment.NewLine;	//결과 / 수정 체크
                // Two markers, bound by position to rsJSDT and then rsJSNO.
                strSql = strSql + "   AND jsdt = ? " + System.Environment.NewLine;
                strSql = strSql + "   AND jsno = ? " + System.Environment.NewLine;
                /** 파라메터 설정*/
                //입력받은 param을 assignment 통해 설정

                oleDbCmd.Parameters.Clear();

                param = new OleDbParameter("param1", OleDbType.VarChar, 8);
                param.Value = rsJSDT;
                oleDbCmd.Parameters.Add(param);

                param = new OleDbParameter("param2", OleDbType.VarChar, 5);
                param.Value = rsJSNO;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = strSql;
                oleDbCmd.CommandTimeout = 0;
                // indexOf is where the next search for ? starts in msSql, and indexSeq picks which
                // parameter fills that marker.
                int indexOf = 0;
                int indexSeq = -1; //인덱스의 번호를 구하는것으로 if 조건문에서 -1일경우 ? 가없음을 의미

                
                msSql = strSql;
                // Builds a readable copy of the query in msSql by replacing each ? with its
                // parameter value in quotes; the command still runs the parameterised text. For
                // rsJSDT "ABC", "jsdt = ? " becomes "jsdt = 'ABC' " and the search resumes past
                // the inserted text.
                while ((indexOf = msSql.IndexOf("?", indexOf)) != -1)
                {
                    indexSeq = indexSeq + 1;
                    // Inserts the quoted value before the ?, then removes the ? that now sits
                    // right after it. A null key value makes ToString() throw here, and the catch
                    // rethrows that.
                    msSql = msSql.Insert(indexOf, "'" + oleDbCmd.Parameters[indexSeq].Value.ToString() + "'");
                    msSql = msSql.Remove(indexOf + ("'" + oleDbCmd.Parameters[indexSeq].Value.ToString() + "'").Length, 1);
                    // Skips the value, its two quotes and one more character: for "ABC" that is 3
                    // + 3 = 6.
                    indexOf = indexOf + oleDbCmd.Parameters[indexSeq].Value.ToString().Length + 3;
                }

                OleDbDataAdapter da = new OleDbDataAdapter(oleDbCmd);



                DataTable dtTemp = new DataTable();

                da.Fill(dtTemp);

                oleDbCn.Close();
                return dtTemp;
            }
            catch (Exception e)
            {
                // Rethrows with the message only, so callers must catch it. msError is not set on
                // this path.
                throw new Exception(e.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }

        }

        /// <summary>
        /// Marks one row D when rsError is empty or E otherwise, stores rsError in EROR (empty text
        /// included) and stamps DDTM with the server time. Returns the affected row count, which is
        /// 0 when no row has the key. Any exception returns -1 with its message in msError.
        /// </summary>
        public static int UpdateStatus(string rsJSDT, string rsJSNO, string rsGSCD, string rsError)
        {
            int inRowCount = -1;
            // Default state, written when rsError is empty.
            string asGBN = "D";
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
                string strSql = "";

                /** 실행 쿼리 */
                strSql = strSql + " UPDATE ITG_SML_CLEAR" + System.Environment.NewLine;
                strSql = strSql + "    SET GUBN = ? " + System.Environment.NewLine;
                strSql = strSql + "     ,  EROR = ? " + System.Environment.NewLine;
                strSql = strSql + "     ,  DDTM = getdate() " + System.Environment.NewLine;
                strSql = strSql + "  WHERE 1=1 " + System.Environment.NewLine;
                // The three key columns select the row. FLAG is not tested, so the update applies
                // whatever the row's FLAG is.
                strSql = strSql + "    AND JSDT = ? " + System.Environment.NewLine;
                strSql = strSql + "    AND JSNO = ? " + System.Environment.NewLine;
                strSql = strSql + "    AND GSCD = ? " + System.Environment.NewLine;
                /** 파라메터 설정*/
                //입력받은 param을 assignment 통해 설정

                oleDbCmd.Parameters.Clear();

                // Any non-empty text, even a single space, selects E. A null rsError also differs
                // from "" and so gives E.
                if (rsError != "") asGBN = "E";

                param = new OleDbParameter("param1", OleDbType.VarChar, 1);
                param.Value = asGBN;
                oleDbCmd.Parameters.Add(param);

                // EROR is sent as Unicode text capped at 1000 characters.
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

                oleDbCmd.CommandText = strSql;
                inRowCount = oleDbCmd.ExecuteNonQuery();

                // Closed after success like the other methods. The caller reads the count to tell
                // 0 (no matching row) from 1.
                oleDbCn.Close();
                return inRowCount;
            }
            catch (Exception e)
            {
                msError = e.Message;
                inRowCount = -1;
                return inRowCount;
            }
            finally
            {
                oleDbCmd.Dispose();
            }

        }

        /// <summary>
        /// Sets GUBN back to R for the row with the given key and FLAG, which makes it eligible for
        /// getResult again. Returns the affected row count, which is 0 when key and flag match
        /// nothing, or -1 with the message in msError on failure.
        /// </summary>
        public static int UpdateInit(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG)
        {
            int inRowCount = -1;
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
                string strSql = "";

                /** 실행 쿼리 */
                strSql = strSql + " UPDATE ITG_SML_CLEAR" + System.Environment.NewLine;
                // Only GUBN changes; EROR and DDTM keep what UpdateStatus wrote.
                strSql = strSql + "    SET GUBN = 'R' " + System.Environment.NewLine;
                strSql = strSql + "  WHERE 1=1 " + System.Environment.NewLine;
                strSql = strSql + "    AND JSDT = ? " + System.Environment.NewLine;
                strSql = strSql + "    AND JSNO = ? " + System.Environment.NewLine;
                strSql = strSql + "    AND GSCD = ? " + System.Environment.NewLine;
                strSql = strSql + "    AND FLAG = ?" + System.Environment.NewLine;
                /** 파라메터 설정*/
                //입력받은 param을 assignment 통해 설정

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

                // rsFLG may arrive as a numeric code: "65" becomes B and "60" becomes C, the two
                // FLAG values getResult reads. Any other value, such as "B" itself, is used
                // unchanged.
                if (rsFLG == "65") rsFLG = "B";
                else if (rsFLG == "60") rsFLG = "C";
                param = new OleDbParameter("param4", OleDbType.VarChar, 1);
                param.Value = rsFLG;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = strSql;
                inRowCount = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();
                return inRowCount;
            }
            catch (Exception e)
            {
                msError = e.Message;
                inRowCount = -1;
                return inRowCount;
            }
            finally
            {
                oleDbCmd.Dispose();
            }

        }

        /// <summary>
        /// Overwrites ptnm for the row matching the key and FLAG. Returns the affected row count,
        /// or -1 with the message in msError.
        /// </summary>
        public static int UpdatePatNM(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG, string rsPATNM)
        {
            int inRowCount = -1;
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
                string strSql = "";

                /** 실행 쿼리 */
                strSql = strSql + " UPDATE ITG_SML_CLEAR" + System.Environment.NewLine;
                strSql = strSql + "    SET ptnm = ? " + System.Environment.NewLine;
                strSql = strSql + "  WHERE 1=1 " + System.Environment.NewLine;
                strSql = strSql + "    AND JSDT = ? " + System.Environment.NewLine;
                strSql = strSql + "    AND JSNO = ? " + System.Environment.NewLine;
                strSql = strSql + "    AND GSCD = ? " + System.Environment.NewLine;
                strSql = strSql + "    AND FLAG = ?" + System.Environment.NewLine;
                /** 파라메터 설정*/
                //입력받은 param을 assignment 통해 설정

                oleDbCmd.Parameters.Clear();

                // The first marker in the statement is the SET value, so this parameter is added
                // before the key ones. No size is given, so the length follows the value.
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

                // rsFLG is bound as given, without the numeric mapping UpdateInit applies, so it
                // must already be the one-letter FLAG value.
                param = new OleDbParameter("param4", OleDbType.VarChar, 1);
                param.Value = rsFLG;
                oleDbCmd.Parameters.Add(param);

                oleDbCmd.CommandText = strSql;
                inRowCount = oleDbCmd.ExecuteNonQuery();

                oleDbCn.Close();
                return inRowCount;
            }
            catch (Exception e)
            {
                msError = e.Message;
                inRowCount = -1;
                return inRowCount;
            }
            finally
            {
                oleDbCmd.Dispose();
            }

        }

    }
}

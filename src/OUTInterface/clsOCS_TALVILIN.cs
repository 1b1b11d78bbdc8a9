/*
 * Reads and writes rows of the NGTDBA.DDHSUTAM table on an Oracle database, and every statement is
 * filtered on, or stamped with, the fixed SUTACONM value. All database methods share one static
 * connection and one static command. Each method opens the connection when it is null or not open,
 * rebinds the command's text and parameters, runs the statement and, on its normal success path,
 * closes the connection. OrderInsert adds a row with SUTAGUBN 'W' unless a row with the same date,
 * number and test code already exists. UpdateInit sets SUTAGUBN to 'R', the status getResult
 * lists, and UpdateStatusBio later sets it to D or E. Korean text is written as hex through
 * str2hex and read back as hex through RAWTOHEX, and failures come back as return codes with
 * msError, except in getDataByKey.
 */
using System;
using Oracle.DataAccess.Client;
using System.Data;

namespace OUTInterface
{
    class clsOCS_TALVILIN
    {
        /// <summary>
        /// Holds the message of the last exception caught by OrderInsert, getResult or an update
        /// method. It is never cleared on success, so it only describes the call that just returned
        /// -1 or an empty table.
        /// </summary>
        public static string msError = "";       //string변수

        /// <summary>
        /// Reset to empty at the start of getResult and getDataByKey and set to the finished query
        /// text before Fill, so after a failed fetch it still shows the query that was sent.
        /// </summary>
        public static string msSql = "";       //string변수
        /// <summary>
        /// One command object that every method reuses. Each call clears its parameters and
        /// replaces its connection and text before running, so two calls running at the same time
        /// would overwrite each other's bindings.
        /// </summary>
        public static OracleCommand oleDbCmd = new OracleCommand();

        /// <summary>
        /// Null until the first call, and null again after OrderInsert or getResult fail. Every
        /// method checks it, and its state, before use.
        /// </summary>
        public static OracleConnection oleDbCn;

        public static string UTF8_TO_EUCKR(string strUTF8)
        {
            int CP949 = 51949;
            System.Text.Encoding utf8Encoding = System.Text.Encoding.UTF8;
            System.Text.Encoding euckrEncoding = System.Text.Encoding.GetEncoding(CP949);

            byte[] utf8Bytes = utf8Encoding.GetBytes(strUTF8);
            string strReturn = utf8Encoding.GetString(utf8Bytes);

            return System.Convert.ToString(strReturn);
        }
        public static string str2hex(string strData)
        {
            string result = string.Empty;

            // Takes the EUC-KR bytes (code page 51949), two uppercase hex digits per byte, so
            // "AB" becomes "4142". The SQL wraps these values in utl_raw.cast_to_varchar2, which
            // turns the hex back into the same bytes and stores them without client character set
            // conversion.
            byte[] work = System.Text.Encoding.GetEncoding(51949).GetBytes(strData);
            // Appends the bytes in order, so an empty input gives an empty result.
            foreach (byte b in work)
                result += String.Format("{0:X2}", b);
            return result;
        }

        /// <summary>
        /// Read by Connection each time it builds a connection string, so these must be set before
        /// the first database call. A change takes effect on the next reconnect.
        /// </summary>
        public static string msServer = "";        //DB IP
        public static string msServiceName = "";   //DB ServiceName
        public static string msServerPort = "";    //DB Port
        public static string msServerID = "";      //DB UserID
        public static string msServerPwd = "";     //DB Password
        public static string msCatalog = "";       //DB Name

        public static void Connection()
        {
            // Each call replaces oleDbCn with a new object, so the previous connection is no
            // longer referenced here.
            oleDbCn = new OracleConnection();

            try
            {
                // Builds an inline connect descriptor from host, port and service name, so the
                // Data Source needs no named alias.
                oleDbCn.ConnectionString = "Data Source=(DESCRIPTION =" +
                                            "(ADDRESS_LIST=" +
                                                        "(ADDRESS=(PROTOCOL=TCP)(HOST = " + msServer + ")(PORT = " + msServerPort + ")))" +
                                                        "(CONNECT_DATA =" +
                                                            "(SERVICE_NAME = " + msServiceName + ")));" +
                                            "User ID=" + msServerID + ";Password=" + msServerPwd;

                oleDbCn.Open();
            }
            catch (Exception ex)
            {
                // Any failure to open comes back as a plain Exception that carries only the
                // original message. The calling methods either turn it into msError or throw it
                // on.
                throw(new Exception(ex.Message));
            }
        }

        /// <summary>
        /// Inserts one row unless a row with the same date, number and test code exists under the
        /// fixed SUTACONM. It returns the affected row count (1 for a new row), -2 when the row
        /// already exists, or -1 with msError set on any exception.
        /// </summary>
        public static int OrderInsert(string rsCUCD, string rsJSDT, string rsJSNO, string rsGSCD, string rsGSNM,
            string rsCHNO, string rsPTNM, string rsJNO1, string rsJNO2, string rsSEXX,
            string rsAGEE, string rsBOGI, string rsMENM, string rsNOTE, string rsSBNO
            , string rsCUNM, string rsBSCD, string rsGBN)
        {
            int liRtn = -1;
            OracleParameter oParm = null;

            try
            {
                // Reconnects when there is no connection or when it is not open. Because a
                // successful call closes the connection, the next call finds it closed at the
                // second check and gets a fresh one.
                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;
                string lsSql = "";

                // Duplicate check: the same three key columns the insert fills, under the fixed
                // SUTACONM value.
                lsSql += "select * " + Environment.NewLine;
                lsSql += "  from NGTDBA.DDHSUTAM" + Environment.NewLine;
                lsSql += " where 1=1 " + Environment.NewLine;
                lsSql += "   and SUTACONM = '11365200' " + Environment.NewLine;
                lsSql += "   and SUTAJSDT  = :param1"     + Environment.NewLine;
                lsSql += "   and SUTAJSNO  = :param2"     + Environment.NewLine;
                lsSql += "   and SUTAGSCD  = :param3"     + Environment.NewLine;

                // Clearing drops the bindings left on the shared command by the previous call.
                // ODP.NET binds by position by default, so the Add order must follow the order of
                // the placeholders.
                oleDbCmd.Parameters.Clear();
                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 8);
                oParm.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 5);
                oParm.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param3", OracleDbType.Varchar2, 5);
                oParm.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oParm);

                oleDbCmd.CommandText = lsSql;
                // A timeout of 0 lets the query wait without limit.
                oleDbCmd.CommandTimeout = 0;

                OracleDataAdapter adapter = new OracleDataAdapter(oleDbCmd);
                DataTable inTable = new DataTable();
                adapter.Fill(inTable);

                // Any match returns -2 before the insert. The connection stays open on this path,
                // and the next call reuses it because its state is still Open.
                if (inTable.Rows.Count > 0)
                {
                    return -2;
                }

                // lsSql is reused for the insert. SUTAIDTM gets today's date as yyyyMMdd from the
                // database clock, and SUTACONM and SUTAGUBN are fixed, so each new row starts at
                // 'W' until UpdateInit sets 'R'.
                lsSql = "";
                lsSql += " INSERT INTO NGTDBA.DDHSUTAM( " + Environment.NewLine;
                lsSql += "                      SUTACUCD, SUTAJSDT, SUTAJSNO, SUTAGSCD, SUTAGSNM," + Environment.NewLine;
                lsSql += "                      SUTACHNO, SUTAPTNM, SUTAJNID, SUTASEXX, SUTAAGEE," + Environment.NewLine;
                lsSql += "                      SUTAFLAG, SUTABOCD, SUTAHNME, SUTAIDTM, SUTACONM," + Environment.NewLine;
                lsSql += "                      SUTAGUBN  " + Environment.NewLine;
                lsSql += "                      ) " + Environment.NewLine;
                // Values follow the column list in order, so param11 fills SUTAFLAG, param12
                // SUTABOCD and param13 SUTAHNME. The three utl_raw calls turn the hex from str2hex
                // back into bytes for SUTAGSNM, SUTAPTNM and SUTAHNME.
                lsSql += "  VALUES (:param1 " + Environment.NewLine;
                lsSql += "         ,:param2 " + Environment.NewLine;
                lsSql += "         ,:param3 " + Environment.NewLine;
                lsSql += "         ,:param4 " + Environment.NewLine;
                lsSql += "         ,utl_raw.cast_to_varchar2(:param5) " + Environment.NewLine;
                lsSql += "         ,:param6 " + Environment.NewLine;
                lsSql += "         ,utl_raw.cast_to_varchar2(:param7) " + Environment.NewLine;
                lsSql += "         ,:param8 " + Environment.NewLine;
                lsSql += "         ,:param9 " + Environment.NewLine;
                lsSql += "         ,:param10" + Environment.NewLine;
                lsSql += "         ,:param11" + Environment.NewLine;
                lsSql += "         ,:param12" + Environment.NewLine;
                lsSql += "         ,utl_raw.cast_to_varchar2(:param13)" + Environment.NewLine;
                lsSql += "         ,to_char(sysdate,'yyyyMMdd') " + Environment.NewLine;
                lsSql += "         ,'11365200'" + Environment.NewLine;
                lsSql += "         ,'W'" + Environment.NewLine;
                lsSql += "         ) " + Environment.NewLine;

                // The duplicate check's bindings are cleared so the insert's param1 to param13
                // start from an empty list.
                oleDbCmd.Parameters.Clear();
                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 5);
                oParm.Value = rsCUCD;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 8);
                oParm.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param3", OracleDbType.Varchar2, 5);
                oParm.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param4", OracleDbType.Varchar2, 10);
                oParm.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oParm);
                
                oParm = new OracleParameter("param5", OracleDbType.Varchar2, 100);
                oParm.Value = str2hex(rsGSNM);
                oleDbCmd.Parameters.Add(oParm);

                // Keeps the first 15 characters so the value fits the 15-character parameter. A
                // null rsCHNO throws here, and the call returns -1 through the catch.
                if (rsCHNO.Length > 15)
                {
                    rsCHNO = rsCHNO.Substring(0, 15);
                }

                oParm = new OracleParameter("param6", OracleDbType.Varchar2, 15);
                oParm.Value = rsCHNO;
                oleDbCmd.Parameters.Add(oParm);

                // Sized for the hex form: two digits per byte of the 30-byte name.
                oParm = new OracleParameter("param7", OracleDbType.Varchar2, 60);

                // Encoded only when non-empty, so an empty name is bound as the empty string,
                // which Oracle treats as NULL.
                if (rsPTNM != "")
                {
                    rsPTNM = str2hex(rsPTNM);
                }

                oParm.Value = rsPTNM;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param8", OracleDbType.Varchar2, 7);
                // SUTAJNID is the two parts joined with nothing between them. For example,
                // "123456" and "1" give "1234561", seven characters, which matches the size.
                oParm.Value = rsJNO1 + rsJNO2;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param9", OracleDbType.Varchar2, 1);
                oParm.Value = rsSEXX;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param10", OracleDbType.Varchar2, 3);
                oParm.Value = rsAGEE;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param11", OracleDbType.Varchar2, 1);
                // rsGBN is stored as SUTAFLAG as given, with no mapping. getResult and
                // getDataByKey later select rows whose flag in this column is D, C or E.
                oParm.Value = rsGBN;
                oleDbCmd.Parameters.Add(oParm);
                // An empty SUTABOCD value is replaced by "-". A null value is not equal to "" and
                // is passed through unchanged.
                if (rsBOGI == "")
                {
                    rsBOGI = "-";
                }
                oParm = new OracleParameter("param12", OracleDbType.Varchar2, 15);
                oParm.Value = rsBOGI;
                oleDbCmd.Parameters.Add(oParm);

                // Keeps the first 40 characters, so a 45-character name loses its last 5 before
                // hex encoding. A null rsCUNM throws here, and the call returns -1.
                if (rsCUNM.Length > 40)
                {
                    rsCUNM = rsCUNM.Substring(0, 40);
                }
                // Sized for the hex form: two digits per byte of the 40-byte name.
                oParm = new OracleParameter("param13", OracleDbType.Varchar2, 80);


                oParm.Value = str2hex(rsCUNM);
                oleDbCmd.Parameters.Add(oParm);
                oleDbCmd.CommandText = lsSql;
                // ExecuteNonQuery gives the number of rows inserted, 1 for this single-row VALUES
                // insert. The connection is then closed for the next call to reopen.
                liRtn = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return liRtn;
            }
            catch (Exception ex)
            {
                liRtn = -1;
                msError = ex.Message;
                // The failed connection is closed and cleared, so the next call reconnects.
                if (oleDbCn != null) oleDbCn.Close();
                oleDbCn = null;
                return liRtn;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Lists rows whose status is 'R' and whose flag is D, C or E, ordered by date, number and
        /// test code. On any error it returns an empty table, with the message kept in msError.
        /// </summary>
        public static DataTable getResult()
        {
            try
            {
                // Cleared first so that msSql holds this call's text only once the query has been
                // built.
                msSql = "";

                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }
                // The connection check above follows the same pattern as OrderInsert, so a call
                // after a successful one opens a new connection.
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;
                string lsSql = "";


                // PTNM, CUNM and TEXT come back through RAWTOHEX as hex strings of the stored
                // bytes, the reverse of str2hex. Callers must decode them, for example "4142" back
                // to "AB".
                lsSql += "SELECT SUTAJSDT   AS JSDT" + Environment.NewLine;
                lsSql += "     , SUTAJSNO   AS JSNO" + Environment.NewLine;
                lsSql += "     , SUTAGSCD   AS GSCD" + Environment.NewLine;
                // ATCD and ERROR are empty literals, which Oracle returns as NULL, so the result
                // always carries these column names.
                lsSql += "     , ''         AS ATCD" + Environment.NewLine;
                lsSql += "     , SUTACUCD   AS CUCD" + Environment.NewLine;
                lsSql += "     , RAWTOHEX(SUTAPTNM)   AS PTNM" + Environment.NewLine;
                lsSql += "     , RAWTOHEX(SUTAHNME)   AS CUNM" + Environment.NewLine;
                lsSql += "     , SUTAJJNO   AS JJNO" + Environment.NewLine;
                lsSql += "     , SUTACHNO   AS CHNO" + Environment.NewLine;
                lsSql += "     , RAWTOHEX(SUTACHR1)    AS TEXT" + Environment.NewLine;
                lsSql += "     , SUTAUDTM   AS REDT " + Environment.NewLine;
                lsSql += "     , ''         AS ERROR" + Environment.NewLine;
                // Translates the stored flag to the code the caller uses: D becomes B, C stays C,
                // and any other flag, here only E, becomes D. UpdateInit, UpdateStatusBio and
                // UpdatePatNM map B back to D and D back to E before matching.
                lsSql += "     , case when SUTAFLAG = 'D' then 'B' when SUTAFLAG = 'C' then 'C' else 'D' END GBN " + Environment.NewLine;
                lsSql += "     , SUTASPLS   AS EXNO" + Environment.NewLine;

                lsSql += "  FROM  NGTDBA.DDHSUTAM  " + Environment.NewLine;
                lsSql += " WHERE 1=1" + Environment.NewLine;
                lsSql += "   AND SUTACONM = '11365200' " + Environment.NewLine;
                // Only rows set to 'R' are listed. Rows still at the inserted 'W', or already
                // finished with D or E by UpdateStatusBio, are left out.
                lsSql += "   AND SUTAGUBN ='R'" + Environment.NewLine;
                lsSql += "   AND SUTAFLAG IN ( 'D' , 'C', 'E' ) " + Environment.NewLine;
                lsSql += " ORDER BY SUTAJSDT , SUTAJSNO , SUTAGSCD " + Environment.NewLine;




                oleDbCmd.CommandText = lsSql;
                oleDbCmd.CommandTimeout = 0;
                // Stored once the text is final, so msSql shows this query even if Fill then
                // fails.
                msSql = lsSql;

                OracleDataAdapter adapter = new OracleDataAdapter(oleDbCmd);
                DataTable inTable = new DataTable();
                adapter.Fill(inTable);

                // Closed only after Fill has copied every row into the DataTable, so the returned
                // table does not depend on the connection.
                oleDbCn.Close();
                return inTable;
            }
            catch (Exception e)
            {
                // The connection is closed and cleared so the next call builds a new one. The
                // caller cannot tell an empty result from a failure except through msError.
                msError = e.Message;
                if (oleDbCn != null) oleDbCn.Close();
                oleDbCn = null;
                DataTable inTable = new DataTable();
                return inTable;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Returns every row for one date and number whose flag is D, C or E, in any SUTAGUBN
        /// status. Besides getResult's columns it adds BSCD and STATUS, and it also returns CHNO
        /// and ERROR as hex.
        /// </summary>
        public static DataTable getDataByKey(string rsJSDT, string rsJSNO)
        {
            OracleParameter oParm = null;

            try
            {
                msSql = "";

                if (oleDbCn == null)
                {
                    Connection();
                }

                if (oleDbCn.State != System.Data.ConnectionState.Open)
                {
                    Connection();
                }
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;
                string lsSql = "";


                lsSql += "SELECT SUTAJSDT   AS JSDT" + Environment.NewLine;
                lsSql += "     , SUTAJSNO   AS JSNO" + Environment.NewLine;
                lsSql += "     , SUTAGSCD   AS GSCD" + Environment.NewLine;
                lsSql += "     , ''         AS ATCD" + Environment.NewLine;
                lsSql += "     , SUTABOCD   AS BSCD" + Environment.NewLine;
                lsSql += "     , SUTACUCD   AS CUCD" + Environment.NewLine;
                lsSql += "     , RAWTOHEX(SUTAPTNM)  AS PTNM" + Environment.NewLine;
                lsSql += "     , RAWTOHEX(SUTAHNME)  AS CUNM" + Environment.NewLine;
                lsSql += "     , SUTAJJNO   AS JJNO" + Environment.NewLine;
                // CHNO is hex here, while getResult returns it as plain text.
                lsSql += "     , RAWTOHEX(SUTACHNO)  AS CHNO" + Environment.NewLine;
                lsSql += "     , RAWTOHEX(SUTACHR1)  AS TEXT" + Environment.NewLine;
                lsSql += "     , SUTAUDTM   AS REDT " + Environment.NewLine;
                // The stored error text comes back as hex, the reverse of the encoding
                // UpdateStatusBio applies before writing SUTAEROR.
                lsSql += "     , RAWTOHEX(SUTAEROR)  AS ERROR" + Environment.NewLine;
                lsSql += "     , SUTAGUBN   AS STATUS " + Environment.NewLine;
                lsSql += "     , case when SUTAFLAG = 'D' then 'B' when SUTAFLAG = 'C' then 'C' else 'D' END GBN " + Environment.NewLine;
                lsSql += "     , SUTASPLS   AS EXNO" + Environment.NewLine;

                lsSql += "  FROM  NGTDBA.DDHSUTAM  " + Environment.NewLine;
                lsSql += " WHERE 1=1" + Environment.NewLine;
                lsSql += "   AND SUTACONM = '11365200' " + Environment.NewLine;
                lsSql += "   AND SUTAFLAG IN ( 'D' , 'C', 'E' ) " + Environment.NewLine;
                lsSql += "   AND SUTAJSDT = :param1 " + Environment.NewLine;
                lsSql += "   AND SUTAJSNO = :param2 " + Environment.NewLine;
                lsSql += " ORDER BY SUTAJSDT , SUTAJSNO , SUTAGSCD " + Environment.NewLine;

                oleDbCmd.CommandText = lsSql;
                oleDbCmd.CommandTimeout = 0;

                // Bound after the text is set. The order still matches :param1 then :param2 in the
                // statement.
                oleDbCmd.Parameters.Clear();
                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 8);
                oParm.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 5);
                oParm.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oParm);

                msSql = lsSql;

                OracleDataAdapter adapter = new OracleDataAdapter(oleDbCmd);
                DataTable inTable = new DataTable();
                adapter.Fill(inTable);

                oleDbCn.Close();
                return inTable;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, a failure is thrown to the caller as a new Exception
                // carrying the original message, and msError and oleDbCn are left as they were.
                throw new Exception(ex.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Sets the status to D when rsError is empty and to E otherwise, records the hex-encoded
        /// error and today's date, and matches on the flag mapped as in UpdateInit.
        /// Returns the row count, or -1 on error.
        /// </summary>
        public static int UpdateStatusBio(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG, string rsError)
        {
            int liRtn = -1;
            string lsStatus = "D";
            OracleParameter oParm = null;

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
                // Reuses the shared connection after the same null and state checks as the other
                // methods.
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;
                string lsSql = "";

                lsSql += " UPDATE NGTDBA.DDHSUTAM" + Environment.NewLine;
                lsSql += "    SET SUTAGUBN  = :param1 " + Environment.NewLine;
                lsSql += "      , SUTAEROR  = utl_raw.cast_to_varchar2(:param2) " + Environment.NewLine;
                // SUTADDTM gets today's date as yyyyMMdd from the database clock.
                lsSql += "      , SUTADDTM = to_char(sysdate,'yyyyMMdd')  " + Environment.NewLine;
                lsSql += "  WHERE 1=1 " + Environment.NewLine;
                lsSql += "   AND SUTACONM = '11365200' " + Environment.NewLine;
                lsSql += "    AND SUTAJSDT = :param3 " + Environment.NewLine;
                lsSql += "    AND SUTAJSNO = :param4 " + Environment.NewLine;
                lsSql += "    AND SUTAGSCD = :param5 " + Environment.NewLine;
                lsSql += "    AND SUTAFLAG = :param6 " + Environment.NewLine;

                if (rsFLG == "65" || rsFLG == "B")
                {
                    rsFLG = "D";
                }
                else if (rsFLG == "60" || rsFLG == "C")
                {
                    rsFLG = "C";
                }
                else if (rsFLG == "D")
                {
                    rsFLG = "E";
                }

                oleDbCmd.Parameters.Clear();
                if (rsError != "")
                {
                    lsStatus = "E";
                }
                // One character, D or E, matching what getResult excludes from its 'R' list.
                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 1);
                oParm.Value = lsStatus;
                oleDbCmd.Parameters.Add(oParm);

                // Sized 60 for hex, two digits per byte, so the error fits when it is at most 30
                // EUC-KR bytes. An empty error is bound as the empty string, and SUTAEROR becomes
                // NULL.
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 60);
                if (rsError != "")
                {
                    rsError = str2hex(rsError);
                }

                oParm.Value = rsError;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param3", OracleDbType.Varchar2, 8);
                oParm.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param4", OracleDbType.Varchar2, 5);
                oParm.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param5", OracleDbType.Varchar2, 5);
                oParm.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param6", OracleDbType.Varchar2, 1);
                oParm.Value = rsFLG;
                oleDbCmd.Parameters.Add(oParm);

                oleDbCmd.CommandText = lsSql;
                // Returns the number of rows updated. 0 means no row matched the key and flag, and
                // this is not reported as an error.
                liRtn = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return liRtn;
            }
            catch (Exception e)
            {
                // Unlike OrderInsert and getResult, the connection is kept. The next call reopens
                // it only if it is no longer open.
                msError = e.Message;
                liRtn = -1;
                return liRtn;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Sets SUTAGUBN back to 'R' for one row identified by date, number, test code and flag,
        /// which puts the row into getResult's list. Returns the updated row count, or -1 with
        /// msError set.
        /// </summary>
        public static int UpdateInit(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG)
        {
            int liRtn = -1;
            OracleParameter oParm = null;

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
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                // Accepts either the numeric code or the letter from GBN and turns it into the
                // stored SUTAFLAG, so "65" or "B" matches D, "60" or "C" matches C and getResult's
                // "D" matches E. Any other value is used unchanged and will only match a row whose
                // flag equals it.
                if (rsFLG == "65" || rsFLG == "B")
                {
                    rsFLG = "D";
                }
                else if (rsFLG == "60" || rsFLG == "C")
                {
                    rsFLG = "C";
                }
                else if (rsFLG == "D")
                {
                    rsFLG = "E";
                }


                // The statement is built after the flag mapping, but the mapped value is only
                // bound below, so the order of these two steps does not matter.
                string lsSql = "";

                lsSql += " UPDATE NGTDBA.DDHSUTAM" + Environment.NewLine;
                lsSql += "    SET SUTAGUBN  = 'R' " + Environment.NewLine;
                lsSql += "  WHERE 1=1 " + Environment.NewLine;
                lsSql += "    AND SUTACONM = '11365200' " + Environment.NewLine;
                lsSql += "    AND SUTAJSDT = :param1 " + Environment.NewLine;
                lsSql += "    AND SUTAJSNO = :param2 " + Environment.NewLine;
                lsSql += "    AND SUTAGSCD = :param3 " + Environment.NewLine;
                lsSql += "    AND SUTAFLAG = :param4 " + Environment.NewLine;

                // The four bindings follow the placeholder order, with the mapped flag last.
                oleDbCmd.Parameters.Clear();
                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 8);
                oParm.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 5);
                oParm.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param3", OracleDbType.Varchar2, 5);
                oParm.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param4", OracleDbType.Varchar2, 1);
                oParm.Value = rsFLG;
                oleDbCmd.Parameters.Add(oParm);

                oleDbCmd.CommandText = lsSql;
                // 0 rows means the key or the mapped flag matched nothing, for example a flag
                // passed as "E", which the mapping above does not change.
                liRtn = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return liRtn;
            }
            catch (Exception e)
            {
                // The connection is left as it is, as in UpdateStatusBio.
                msError = e.Message;
                liRtn = -1;
                return liRtn;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// Replaces the stored patient name for one row, keyed like UpdateInit. The name is sent as
        /// hex and turned back into bytes by utl_raw.cast_to_varchar2. Returns the updated row
        /// count, or -1 with msError set.
        /// </summary>
        public static int UpdatePatNM(string rsJSDT, string rsJSNO, string rsGSCD, string rsFLG, string rsPATNM)
        {
            int liRtn = -1;
            OracleParameter oParm = null;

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
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                // The same flag mapping as UpdateInit: "65" or "B" becomes D, "60" or "C" stays C,
                // and "D" becomes E.
                if (rsFLG == "65" || rsFLG == "B")
                {
                    rsFLG = "D";
                }
                else if (rsFLG == "60" || rsFLG == "C")
                {
                    rsFLG = "C";
                }
                else if (rsFLG == "D")
                {
                    rsFLG = "E";
                }


                string lsSql = "";

                lsSql += " UPDATE NGTDBA.DDHSUTAM" + Environment.NewLine;
                lsSql += "    SET SUTAPTNM  = utl_raw.cast_to_varchar2(:param0) " + Environment.NewLine;
                lsSql += "  WHERE 1=1 " + Environment.NewLine;
                lsSql += "    AND SUTACONM = '11365200' " + Environment.NewLine;
                lsSql += "    AND SUTAJSDT = :param1 " + Environment.NewLine;
                lsSql += "    AND SUTAJSNO = :param2 " + Environment.NewLine;
                lsSql += "    AND SUTAGSCD = :param3 " + Environment.NewLine;
                lsSql += "    AND SUTAFLAG = :param4 " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                // param0 is added first because its placeholder comes before param1 in the
                // statement. It has no declared size, unlike the insert's 60-digit limit for the
                // same column.
                oParm = new OracleParameter("param0", OracleDbType.Varchar2);
                // An empty name encodes to the empty string, so SUTAPTNM is set to NULL.
                oParm.Value = str2hex(rsPATNM);
                oleDbCmd.Parameters.Add(oParm);

                oParm = new OracleParameter("param1", OracleDbType.Varchar2, 8);
                oParm.Value = rsJSDT;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param2", OracleDbType.Varchar2, 5);
                oParm.Value = rsJSNO;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param3", OracleDbType.Varchar2, 5);
                oParm.Value = rsGSCD;
                oleDbCmd.Parameters.Add(oParm);
                oParm = new OracleParameter("param4", OracleDbType.Varchar2, 1);
                oParm.Value = rsFLG;
                oleDbCmd.Parameters.Add(oParm);

                oleDbCmd.CommandText = lsSql;
                // 0 rows means nothing matched the key and mapped flag, and the name is left
                // unchanged.
                liRtn = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();

                return liRtn;
            }
            catch (Exception e)
            {
                // The connection is kept here, as in UpdateStatusBio, and is reopened by the next
                // call only if it is not open.
                msError = e.Message;
                liRtn = -1;
                return liRtn;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
    }
}

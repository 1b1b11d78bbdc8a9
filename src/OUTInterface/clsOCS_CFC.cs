/*
 * Reads and resets rows in the ITG_SML_CFC table of an outside SQL Server database through one
 * static connection and one static command. The four ms* connection fields must be set before the
 * first call, because Connection builds the connection string from them. getDataByKey returns
 * every row for one date-number key, one row per GSCD_O, and rethrows any error. UpdateInit sets
 * GUBN back to 'R' for one key, returning the count, or -1 with the message in msError. Both
 * methods reconnect whenever the connection is null or closed and close it again on success.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace OUTInterface
{
    /// <summary>
    /// CFC (코드 C) - ITG_SML_CFC 결과조회 / 취소결과 초기화. GUBN R 결과대기.
    /// 한 검사에 기관 검사코드(GSCD_O)별로 여러 줄.
    /// </summary>
    class clsOCS_CFC
    {
        public static string msError = "";          //에러 Text
        public static string msSql = "";            //Sql문
        /// <summary>
        /// This connection and command are shared by both methods and by every caller, so calls
        /// must not overlap.
        /// </summary>
        public static OleDbConnection oleDbCn;
        public static OleDbCommand oleDbCmd = new OleDbCommand();

        public static string msServer = "";
        public static string msServerID = "";
        public static string msServerPwd = "";
        public static string msCatalog = "";

        /// <summary>
        /// Replaces oleDbCn with a new object on every call. A failed Open is rethrown as a plain
        /// Exception that carries only the message.
        /// </summary>
        public static void Connection()
        {
            oleDbCn = new OleDbConnection();

            try
            {
                oleDbCn.ConnectionString = "Provider=SQLOLEDB;Data Source=" + msServer
                                                + ";User ID=" + msServerID
                                                + ";Password=" + msServerPwd
                                                + ";Initial Catalog=" + msCatalog
                                                + ";OLEDB.NET=true";
                oleDbCn.Open();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 접수일자-번호 한 건의 결과 (상태 무관). rsKey: "접수일자-접수번호". 오류는 다시 던진다.
        /// </summary>
        public static DataTable getDataByKey(string rsKey)
        {
            // The split runs before the try block, so a key without '-' throws
            // IndexOutOfRangeException at aKey[1] directly to the caller. A key "A-B" gives "A" as
            // the date parameter and "B" as the number parameter.
            string[] aKey = rsKey.Split('-');
            OleDbParameter oeParameter = null;

            try
            {
                msSql = "";

                //Connection
                if (oleDbCn == null)
                {
                    Connection();
                }
                // A successful earlier call leaves the connection closed, so in practice every
                // call after the first reconnects here.
                if (oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string sSql = "";
                sSql += "SELECT jsdt   AS JSDT" + System.Environment.NewLine;
                sSql += "     , jsno   AS JSNO" + System.Environment.NewLine;
                sSql += "     , gscd   AS GSCD" + System.Environment.NewLine;
                sSql += "     , gscd_o AS GSCD_O" + System.Environment.NewLine;
                // ATCD and BSCD are constant empty strings, not values read from the table.
                sSql += "     , ''     AS ATCD" + System.Environment.NewLine;
                sSql += "     , ''     AS BSCD" + System.Environment.NewLine;
                sSql += "     , cucd   AS CUCD" + System.Environment.NewLine;
                sSql += "     , ptnm   AS PTNM" + System.Environment.NewLine;
                sSql += "     , hnme   AS CUNM" + System.Environment.NewLine;
                sSql += "     , jjno   AS JJNO" + System.Environment.NewLine;
                sSql += "     , chno   AS CHNO" + System.Environment.NewLine;
                sSql += "     , chr1   AS TEXT" + System.Environment.NewLine;
                // SQL Server CONVERT style 23 yields yyyy-mm-dd and style 8 yields hh:mi:ss, so
                // REDT and RETM hold the date and time parts of udtm as text.
                sSql += "     , CONVERT(varchar(10),udtm,23)              AS REDT " + System.Environment.NewLine;
                sSql += "     , CONVERT(varchar(10),udtm,8)               AS RETM " + System.Environment.NewLine;
                sSql += "     , eror   AS ERROR" + System.Environment.NewLine;
                sSql += "     , gubn   AS STATUS " + System.Environment.NewLine;
                sSql += "     , flag   AS GBN " + System.Environment.NewLine;
                sSql += "  FROM ITG_SML_CFC " + System.Environment.NewLine;
                sSql += " WHERE jsdt = ? " + System.Environment.NewLine;
                sSql += "   AND jsno = ? " + System.Environment.NewLine;
                // Rows are sorted by gscd and then by gscd_o, so the lines for one test code stay
                // together.
                sSql += " ORDER BY gscd, gscd_o " + System.Environment.NewLine;

                //Parameter 추가
                oleDbCmd.Parameters.Clear();
                oeParameter = new OleDbParameter("param1", OleDbType.VarChar, 8);
                oeParameter.Value = aKey[0];
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new OleDbParameter("param2", OleDbType.VarChar, 5);
                oeParameter.Value = aKey[1];
                oleDbCmd.Parameters.Add(oeParameter);

                oleDbCmd.CommandText = sSql;
                // A CommandTimeout of 0 means the query waits with no time limit.
                oleDbCmd.CommandTimeout = 0;
                msSql = sSql;

                OleDbDataAdapter oDataAdapter = new OleDbDataAdapter(oleDbCmd);
                DataTable oTable = new DataTable();
                oDataAdapter.Fill(oTable);

                // The connection is closed only on this success path.
                oleDbCn.Close();
                return oTable;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                // Disposes the shared command on every call. The next call reuses the same object
                // and sets its Connection, Parameters and CommandText again.
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 취소된 결과를 다시 결과대기(R)로 되돌린다. rsKey: "접수일자_접수번호_검사코드". 변경 건수, 오류시 -1.
        /// </summary>
        public static int UpdateInit(string rsKey)
        {
            int rtnVal = -1;
            OleDbParameter oeParameter = null;

            try
            {
                // The split runs inside the try block, so a key with fewer than three '_' parts
                // ends as -1, with the index error message in msError.
                string[] aKey = rsKey.Split('_');

                //Connection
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
                sSql += " UPDATE ITG_SML_CFC" + System.Environment.NewLine;
                // Every row matching the three keys is reset, which covers all of the GSCD_O lines
                // under that test code.
                sSql += "    SET GUBN = 'R' " + System.Environment.NewLine;
                sSql += "  WHERE JSDT = ? " + System.Environment.NewLine;
                sSql += "    AND JSNO = ? " + System.Environment.NewLine;
                sSql += "    AND GSCD = ? " + System.Environment.NewLine;

                //Parameter 추가
                oleDbCmd.Parameters.Clear();
                oeParameter = new OleDbParameter("param1", OleDbType.VarChar, 8);
                oeParameter.Value = aKey[0];
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new OleDbParameter("param2", OleDbType.VarChar, 5);
                oeParameter.Value = aKey[1];
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new OleDbParameter("param3", OleDbType.VarChar, 5);
                oeParameter.Value = aKey[2];
                oleDbCmd.Parameters.Add(oeParameter);

                oleDbCmd.CommandText = sSql;
                // Returns 0 when no row matches; the -1 value is reserved for exceptions.
                rtnVal = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();
                return rtnVal;
            }
            catch (Exception e)
            {
                // msError keeps the last failure message and is not cleared when a later call
                // succeeds.
                msError = e.Message;
                return -1;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
    }
}

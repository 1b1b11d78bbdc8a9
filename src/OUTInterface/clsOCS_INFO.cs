/*
 * Sends outside-lab orders to a shared center through DiogeneServiceImpl, then reads and marks
 * their results in the LabOutResult and LabOutPatient tables over OLE DB. All members are static
 * and share one connection, one command object and the msError and msSql strings, so the server
 * fields must be set before the first database call, and msError must be read right after a call
 * reports failure. Each of the four database methods opens the connection if needed, clears and
 * rebuilds the command's positional parameters, runs its SQL, and closes the connection after a
 * successful run. Rows are keyed by center code plus LabOutNo, which is the receipt date followed
 * by the receipt number, and UpdateStatus and UpdateInit move one test row between R, D and E.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using OUTInterface.Models.dcl.dto;
using OUTInterface.Models.dcl.service;
using OUTInterface.support.response;

namespace OUTInterface
{
    /// <summary>
    /// 공동 센터(LabOutPatient/Order/Test/Result) - 코드 3 T X A J W R 8 5 6 B.
    /// 기관은 센터코드(A02RST4)로 구분한다. 접수는 DiogeneServiceImpl 로 보내고, 결과는 LabOutResult 에서 읽는다.
    /// 결과 상태(ResultStatus): R 결과대기, D 수신완료, E 수신오류.
    /// </summary>
    class clsOCS_INFO
    {
        /// <summary>
        /// Shared by every method: each failure overwrites it, and OrderInsert also fills it on the
        /// -2 path, so it only describes the latest call that set it.
        /// </summary>
        public static string msError = "";          //에러 Text
        /// <summary>
        /// Holds the last SELECT text built by getResult or getDataByKey. It is reset to "" at the
        /// start of those two methods only.
        /// </summary>
        public static string msSql = "";            //Sql문
        /// <summary>
        /// Created anew by Connection each time it is needed. The query methods close it after use
        /// rather than keeping it open.
        /// </summary>
        public static OleDbConnection oleDbCn;
        /// <summary>
        /// One command object is reused by all database methods, so each of them must clear
        /// Parameters before adding its own.
        /// </summary>
        public static OleDbCommand oleDbCmd = new OleDbCommand();

        /// <summary>
        /// These four values build the connection string, and OrderInsert also hands them to the
        /// service in this same order. They must be set before any database call.
        /// </summary>
        public static string msServer = "";
        public static string msServerID = "";
        public static string msServerPwd = "";
        public static string msCatalog = "";

        /// <summary>
        /// Replaces oleDbCn with a new connection and opens it. The query methods call this
        /// whenever the field is null or not in the Open state.
        /// </summary>
        public static void Connection()
        {
            oleDbCn = new OleDbConnection();

            try
            {
                // Uses SQL Server authentication with the stored ID and password against msServer
                // and msCatalog through the SQLOLEDB provider.
                oleDbCn.ConnectionString = "Provider=SQLOLEDB;Data Source=" + msServer
                                                + ";User ID=" + msServerID
                                                + ";Password=" + msServerPwd
                                                + ";Initial Catalog=" + msCatalog
                                                + ";OLEDB.NET=true";
                oleDbCn.Open();
            }
            catch (Exception e)
            {
                // Callers receive only the message text of the original exception, not its type.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 접수 한 건(검사 세부항목 한 줄)을 센터로 전송. 1 성공, -2 이미 센터에 있는 자료, -1 오류(msError).
        /// </summary>
        public static int OrderInsert(string rsCenterCode, string rsCUCD, string rsJSDT, string rsJSNO, string rsGSCD,
                                      string rsATCD, string rsGSNM, string rsCHNO, string rsPTNM, string rsKCCD,
                                      string rsKCNM, string rsBIDT, string rsJNO1, string rsJNO2, string rsSEXX,
                                      string rsAGEE, string rsPIDT, string rsWARD, string rsJKNM, string rsMENM,
                                      string rsNOTE, string rsSBNO, string rsCHDT, string rsHGCD, string rsCUNM,
                                      string rsBSCD, string rsEMER, string rsSECD, string rsSTCD, string rsBOGI,
                                      string rsYYCD)
        {
            int rtnVal = -1;
            // A scratch TextBox that the service writes job-list text into. Its Text feeds msError
            // on the -2 and -1 paths, and it is disposed in finally.
            TextBox oJobList = new TextBox();

            try
            {
                DclDtoList oDto = new DclDtoList();
                // The dictionary holds a single entry under key 0. It is checked again after the
                // service call, so its Count there reflects what the service left in it.
                oDto.dclDto = new Dictionary<int, DclDto>();
                // The DclDto arguments follow a different order from this method's parameters, and
                // one position is passed as an empty string. Keep this order in step with the
                // DclDto constructor.
                oDto.dclDto.Add(0, new DclDto(rsCenterCode, rsJSDT, rsJSNO, rsCUCD, rsCUNM, rsNOTE, rsPTNM, rsAGEE, rsSEXX,
                                              rsJNO1, rsJNO2, rsCHNO, rsWARD, rsMENM, rsJKNM, rsPIDT, rsBSCD, "",
                                              rsGSCD, rsGSNM, rsKCCD, rsKCNM, rsYYCD, rsATCD, rsBOGI));
                // The list order must stay server, ID, password, catalog.
                oDto.serverInfo = new List<string> { msServer, msServerID, msServerPwd, msCatalog };

                // Success gives 1. Failure with the dictionary emptied gives -2, and any other
                // failure gives -1, with details in msError.
                ResponseStatus oStatus = new DiogeneServiceImpl().OrderInsertDCL(oDto, oJobList);

                if (oStatus.IsSuccess)
                {
                    rtnVal = 1;
                }
                else if (oDto.dclDto.Count == 0)
                {
                    // 센터에 이미 있는 결과라 전송목록에서 빠짐
                    msError = oJobList.Text.Trim();
                    rtnVal = -2;
                }
                else
                {
                    // Joins the status message, the log and the job-list text, trimming outer
                    // spaces so empty parts leave no leading or trailing blanks.
                    msError = (oStatus.Message + " " + oStatus.Log + " " + oJobList.Text).Trim();
                    rtnVal = -1;
                }
                return rtnVal;
            }
            catch (Exception e)
            {
                // Exceptions are not passed on: the caller sees -1 and reads msError.
                msError = e.Message;
                return -1;
            }
            finally
            {
                oJobList.Dispose();
            }
        }

        /// <summary>
        /// 센터코드의 결과대기(R) 자료. 오류시 빈 테이블.
        /// </summary>
        public static DataTable getResult(string rsCenterCode)
        {
            OleDbParameter oeParameter = null;

            try
            {
                msSql = "";

                //Connection
                if (oleDbCn == null)
                {
                    Connection();
                }
                // When the field was null, the call just above has already opened it, so this
                // second check only reconnects an existing connection that is closed or broken.
                if (oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                string sSql = fnSelectSql();
                // fnSelectSql ends in a WHERE clause, so every filter added here starts with AND.
                sSql += "   AND R.ResultStatus = 'R' " + System.Environment.NewLine;
                sSql += " ORDER BY R.LabOutNo, R.TestCode, R.TestSubCode " + System.Environment.NewLine;

                //Parameter 추가
                oleDbCmd.Parameters.Clear();
                // OLE DB binds ? placeholders by position, not by name, so this must be the first
                // parameter to match R.CenterCode = ?.
                oeParameter = new OleDbParameter("param1", OleDbType.VarChar, 10);
                oeParameter.Value = rsCenterCode;
                oleDbCmd.Parameters.Add(oeParameter);

                oleDbCmd.CommandText = sSql;
                // A timeout of 0 lets the query run without any time limit.
                oleDbCmd.CommandTimeout = 0;
                msSql = sSql;

                OleDbDataAdapter oDataAdapter = new OleDbDataAdapter(oleDbCmd);
                DataTable oTable = new DataTable();
                oDataAdapter.Fill(oTable);

                oleDbCn.Close();
                return oTable;
            }
            catch (Exception e)
            {
                msError = e.Message;
                // Failure returns an empty table with no columns, so callers cannot tell it from
                // "no waiting results" by row count alone and must check msError.
                return new DataTable();
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 접수일자-번호 한 건의 모든 결과 (상태 무관). 오류는 다시 던진다.
        /// </summary>
        public static DataTable getDataByKey(string rsCenterCode, string rsJSDT, string rsJSNO)
        {
            OleDbParameter oeParameter = null;

            try
            {
                msSql = "";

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

                string sSql = fnSelectSql();
                // Unlike getResult, this adds no status filter, so R, D and E rows are all
                // returned for the receipt.
                sSql += "   AND R.LabOutNo = ? " + System.Environment.NewLine;
                sSql += " ORDER BY R.TestCode, R.TestSubCode " + System.Environment.NewLine;

                //Parameter 추가
                oleDbCmd.Parameters.Clear();
                oeParameter = new OleDbParameter("param1", OleDbType.VarChar, 10);
                oeParameter.Value = rsCenterCode;
                oleDbCmd.Parameters.Add(oeParameter);
                // LabOutNo = 접수일자 + 접수번호
                oeParameter = new OleDbParameter("param2", OleDbType.VarChar, 20);
                // For example, an 8-character receipt date plus receipt number 000123 gives a
                // 14-character LabOutNo, which stays within the 20-character parameter.
                oeParameter.Value = rsJSDT + rsJSNO;
                oleDbCmd.Parameters.Add(oeParameter);

                oleDbCmd.CommandText = sSql;
                oleDbCmd.CommandTimeout = 0;
                msSql = sSql;

                OleDbDataAdapter oDataAdapter = new OleDbDataAdapter(oleDbCmd);
                DataTable oTable = new DataTable();
                oDataAdapter.Fill(oTable);

                oleDbCn.Close();
                return oTable;
            }
            catch (Exception e)
            {
                // Unlike getResult, failures propagate to the caller, and msError is left
                // unchanged.
                throw new Exception(e.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 결과 수신 표시: rsError 가 "" 이면 D, 아니면 E 와 오류내용. 변경 건수, 오류시 -1.
        /// </summary>
        public static int UpdateStatus(string rsCenterCode, string rsJSDT, string rsJSNO, string rsGSCD, string rsATCD, string rsError)
        {
            int rtnVal = -1;
            // Defaults to D (received). It is switched to E only when an error text is passed.
            string sStatus = "D";
            OleDbParameter oeParameter = null;

            try
            {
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
                sSql += " UPDATE LabOutResult " + System.Environment.NewLine;
                sSql += "    SET ResultStatus  = ? " + System.Environment.NewLine;
                sSql += "      , ErrorText     = ? " + System.Environment.NewLine;
                sSql += "      , TakenDateTime = getdate() " + System.Environment.NewLine;
                // Appends the four key conditions, so the full statement has six placeholders: the
                // status, the error text, then center code, LabOutNo, test code and subcode.
                sSql += fnKeyWhere();

                // Any value other than "", including null, selects E. An empty string marks a
                // successful receipt and also stores "" in ErrorText.
                if (rsError != "")
                {
                    sStatus = "E";
                }

                //Parameter 추가
                oleDbCmd.Parameters.Clear();
                // These two must be added before fnAddKeyParameters, because the SET placeholders
                // come before the WHERE placeholders.
                oeParameter = new OleDbParameter("param1", OleDbType.VarChar, 1);
                oeParameter.Value = sStatus;
                oleDbCmd.Parameters.Add(oeParameter);
                oeParameter = new OleDbParameter("param2", OleDbType.VarWChar, 1000);
                oeParameter.Value = rsError;
                oleDbCmd.Parameters.Add(oeParameter);
                fnAddKeyParameters(rsCenterCode, rsJSDT, rsJSNO, rsGSCD, rsATCD);

                oleDbCmd.CommandText = sSql;
                // Returns the number of rows changed. A key that matches no row gives 0, which is
                // not treated as an error.
                rtnVal = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();
                return rtnVal;
            }
            catch (Exception e)
            {
                msError = e.Message;
                return -1;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// 취소된 결과를 다시 결과대기(R)로 되돌린다. 변경 건수, 오류시 -1.
        /// </summary>
        public static int UpdateInit(string rsCenterCode, string rsJSDT, string rsJSNO, string rsGSCD, string rsATCD)
        {
            int rtnVal = -1;

            try
            {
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
                sSql += " UPDATE LabOutResult " + System.Environment.NewLine;
                // The WHERE clause holds only the key columns, so the row returns to R whatever
                // its current status. ErrorText and TakenDateTime are left unchanged.
                sSql += "    SET ResultStatus = 'R' " + System.Environment.NewLine;
                sSql += fnKeyWhere();

                //Parameter 추가
                oleDbCmd.Parameters.Clear();
                fnAddKeyParameters(rsCenterCode, rsJSDT, rsJSNO, rsGSCD, rsATCD);

                oleDbCmd.CommandText = sSql;
                rtnVal = oleDbCmd.ExecuteNonQuery();
                oleDbCn.Close();
                return rtnVal;
            }
            catch (Exception e)
            {
                msError = e.Message;
                return -1;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /// <summary>
        /// getResult / getDataByKey 공통 컬럼 (sbDisplayResult). 첫 조건은 센터코드.
        /// </summary>
        private static string fnSelectSql()
        {
            string sSql = "";
            sSql += "SELECT R.LabOutDate                          AS JSDT " + System.Environment.NewLine;
            // Cuts the receipt number back out of LabOutNo by skipping its first 8 characters. For
            // example, an 8-character date followed by 000123 yields 000123. This assumes receipt
            // dates are always 8 characters.
            sSql += "     , SUBSTRING(R.LabOutNo, 9, 12)          AS JSNO " + System.Environment.NewLine;
            sSql += "     , R.TestCode                            AS GSCD " + System.Environment.NewLine;
            sSql += "     , R.TestSubCode                         AS ATCD " + System.Environment.NewLine;
            sSql += "     , P.officeCode                          AS BSCD " + System.Environment.NewLine;
            sSql += "     , P.CompCode                            AS CUCD " + System.Environment.NewLine;
            sSql += "     , P.PatientName                         AS PTNM " + System.Environment.NewLine;
            sSql += "     , P.CompName                            AS CUNM " + System.Environment.NewLine;
            sSql += "     , R.PathologyNo                         AS JJNO " + System.Environment.NewLine;
            sSql += "     , P.PatientChartNo                      AS CHNO " + System.Environment.NewLine;
            sSql += "     , R.ResultText                          AS TEXT " + System.Environment.NewLine;
            // Style 23 gives yyyy-mm-dd and style 8 gives hh:mi:ss, so the date and time of
            // ReportDateTime arrive as separate text columns.
            sSql += "     , CONVERT(varchar(10), R.ReportDateTime, 23) AS REDT " + System.Environment.NewLine;
            sSql += "     , CONVERT(varchar(10), R.ReportDateTime, 8)  AS RETM " + System.Environment.NewLine;
            // A NULL error text becomes an empty string, so the column can be read as text without
            // DBNull checks.
            sSql += "     , COALESCE(R.ErrorText, '')             AS ERROR " + System.Environment.NewLine;
            sSql += "     , R.ResultStatus                        AS STATUS " + System.Environment.NewLine;
            sSql += "     , R.ResultKind                          AS GBN " + System.Environment.NewLine;
            // A constant empty column, so the result set still has an EXNO field.
            sSql += "     , ''                                    AS EXNO " + System.Environment.NewLine;
            sSql += "     , R.ImageUrl                            AS IMG " + System.Environment.NewLine;
            sSql += "  FROM LabOutResult R " + System.Environment.NewLine;
            // This is an inner join, so a result row appears only when a patient row exists with
            // the same center code and LabOutNo.
            sSql += "  JOIN LabOutPatient P " + System.Environment.NewLine;
            sSql += "    ON P.CenterCode = R.CenterCode " + System.Environment.NewLine;
            sSql += "   AND P.LabOutNo   = R.LabOutNo " + System.Environment.NewLine;
            // The only placeholder in the base query is this one, so callers must add the center
            // code as parameter one and append further conditions with AND.
            sSql += " WHERE R.CenterCode = ? " + System.Environment.NewLine;
            return sSql;
        }

        /// <summary>
        /// Must be used together with fnAddKeyParameters, which supplies its four placeholders in
        /// this exact order.
        /// </summary>
        private static string fnKeyWhere()
        {
            string sSql = "";
            sSql += "  WHERE CenterCode  = ? " + System.Environment.NewLine;
            sSql += "    AND LabOutNo    = ? " + System.Environment.NewLine;
            sSql += "    AND TestCode    = ? " + System.Environment.NewLine;
            sSql += "    AND TestSubCode = ? " + System.Environment.NewLine;
            return sSql;
        }

        /// <summary>
        /// Appends to the command's existing parameters without clearing them. Callers clear first
        /// and add any earlier placeholders before calling this; the names param3 to param6 play no
        /// part in binding.
        /// </summary>
        private static void fnAddKeyParameters(string rsCenterCode, string rsJSDT, string rsJSNO, string rsGSCD, string rsATCD)
        {
            OleDbParameter oeParameter = null;

            oeParameter = new OleDbParameter("param3", OleDbType.VarChar, 10);
            oeParameter.Value = rsCenterCode;
            oleDbCmd.Parameters.Add(oeParameter);
            // LabOutNo = 접수일자 + 접수번호
            oeParameter = new OleDbParameter("param4", OleDbType.VarChar, 20);
            oeParameter.Value = rsJSDT + rsJSNO;
            oleDbCmd.Parameters.Add(oeParameter);
            oeParameter = new OleDbParameter("param5", OleDbType.VarChar, 10);
            oeParameter.Value = rsGSCD;
            oleDbCmd.Parameters.Add(oeParameter);
            oeParameter = new OleDbParameter("param6", OleDbType.VarChar, 10);
            oeParameter.Value = rsATCD;
            oleDbCmd.Parameters.Add(oeParameter);
        }
    }
}

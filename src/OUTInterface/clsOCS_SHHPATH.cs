/*
 * Keeps two integer settings in an XML file beside the executable, and moves order and result
 * records between the caller and two SQL Server tables over one shared static OLE DB connection
 * and command. OrderInsert writes an order row and an empty result row, keyed by JSDT, JSNO and
 * GSCD. getResult reads only orders whose STAT is 'W', which UpdateInit sets, and whose result row
 * has FLAG 'D'. UpdateStatus then moves an order to 'D' or 'E', so later getResult calls no longer
 * return it. getDataByKey and UpdatePatNM read and rename by JSDT and JSNO alone. Every database
 * method opens the connection only when it is not already open, and the methods that catch errors
 * leave the message in msError.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Xml;
using System.Windows.Forms;

namespace OUTInterface
{
    /// <summary>
    /// Holds the two settings in static fields, so every caller sees the same values; LoadSettings
    /// overwrites them from setting.xml, and saveSettings writes them back under the same element
    /// names.
    /// </summary>
    public static class ConfigInfo
    {
        /// <summary>
        /// Default value until LoadSettings replaces it; it is saved and read back as the text of
        /// the timer element.
        /// </summary>
        public static int _Timer = 1800000;
        /// <summary>
        /// Default value until LoadSettings replaces it; it is stored under the element
        /// backupDeleteIntevar, and LoadSettings must use exactly that spelling.
        /// </summary>
        public static int _backupDeleteIntevar = 60;

        /// <summary>
        /// Builds a fresh document on each call, so setting.xml is rewritten whole with only the
        /// two values; with the defaults, timer holds the text 1800000 and backupDeleteIntevar
        /// holds 60.
        /// </summary>
        public static void saveSettings()
        {
            XmlDocument doc = new XmlDocument();
            // An empty standalone argument leaves the standalone attribute out of the declaration.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", string.Empty));

            // LoadSettings finds the values only under a root element with this exact name.
            XmlElement element = doc.CreateElement("root");
            doc.AppendChild(element);

            XmlElement _timer = doc.CreateElement("timer");
            _timer.InnerText = _Timer.ToString();
            XmlElement _backupDeleteIntervar = doc.CreateElement("backupDeleteIntevar");
            _backupDeleteIntervar.InnerText = _backupDeleteIntevar.ToString();

            element.AppendChild(_timer);
            element.AppendChild(_backupDeleteIntervar);

            // An existing setting.xml in the executable's folder is overwritten; nothing here
            // catches errors, so a failed save throws to the caller.
            doc.Save(Application.StartupPath + "\\setting.xml");
        }

        /// <summary>
        /// Reads both values with no error handling: a missing file throws from ReadAllText, a
        /// missing element leaves nodeList[0] null and throws on InnerText, and non-numeric text
        /// throws from Convert.ToInt32; a failure on the second element leaves _Timer already
        /// updated.
        /// </summary>
        public static void LoadSettings()
        {
            XmlDocument doc = new XmlDocument();
            string xmlString = System.IO.File.ReadAllText(Application.StartupPath + "\\setting.xml");
            doc.LoadXml(xmlString);

            XmlNode node = doc.DocumentElement;
            XmlNodeList nodeList;

            // The paths start with a slash, so they are evaluated from the document root rather
            // than from node.
            nodeList = node.SelectNodes("/root/timer");
            _Timer = Convert.ToInt32(nodeList[0].InnerText);
            nodeList = node.SelectNodes("/root/backupDeleteIntevar");
            _backupDeleteIntevar = Convert.ToInt32(nodeList[0].InnerText);
        }
    }

    /// <summary>
    /// Static data access for the order and result tables; all methods share oleDbCn and oleDbCmd,
    /// so calls must run one at a time, and msServer, msServerID, msServerPwd and msCatalog must be
    /// set before the first call.
    /// </summary>
    class clsOCS_SHHPATH
    {
        /// <summary>
        /// Message of the last caught failure, or the duplicate notice from OrderInsert; no method
        /// clears it on success, so it only means something right after a call has reported
        /// failure.
        /// </summary>
        public static string msError = "";
        public static string msSql = "";

        /// <summary>
        /// Created anew by each Connection call; every method tests it for null, or for any state
        /// other than Open, before use.
        /// </summary>
        public static OleDbConnection       oleDbCn;
        /// <summary>
        /// One command reused by all methods; each call clears its parameters and replaces
        /// CommandText. OLE DB binds the ? markers by position, so parameters must be added in
        /// marker order; the param names play no part in binding.
        /// </summary>
        public static OleDbCommand          oleDbCmd    = new OleDbCommand();
        public static string                msServer    = "";
        public static string                msServerID  = "";
        public static string                msServerPwd = "";
        public static string                msCatalog   = "";

        /// <summary>
        /// Builds the SQLOLEDB connection string from the four static fields and opens it; a
        /// failure is rethrown as a plain Exception carrying only the message, which callers turn
        /// into msError and -1, an empty table, or another rethrow.
        /// </summary>
        public static void Connection()
        {
            // Replaces any earlier connection object, so a closed or broken one is dropped instead
            // of reopened.
            oleDbCn = new OleDbConnection();
            try
            {
                // Initial Catalog, taken from msCatalog, is the database where the unqualified
                // table names in OrderInsert and getDataByKey resolve.
                oleDbCn.ConnectionString = "Provider=SQLOLEDB;Data Source=" + msServer + ";User ID=" + msServerID + ";Password=" + msServerPwd + ";Initial Catalog=" + msCatalog + ";OLEDB.NET=true";
                oleDbCn.Open();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /*****************************************************************************
         접수자료를 Insert..
         return -1 : Error 또는 접수자료 존재
                그 외 : 처리 건수
        *****************************************************************************/
        public static int OrderInsert(string rsJSDT, string rsJSNO, string rsGSCD, string rsGSNM, string rsSECD, string rsCUCD,
                                      string rsPTNM, string rsCHNO,  string rsJNID, string rsSEXX, string rsAGEE, string rsETCD,
                                      string rsJKNM, string rsMENM, string rsWARD)
        {
            OleDbParameter      parameter = null;
            OleDbTransaction    oTran = null;
            string              sSQL;
            int                 iRowAffected = 0;

            try
            {
                // Reconnects when an earlier call has closed the shared connection, as this method
                // and getResult do when they finish.
                if (oleDbCn == null || oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection  = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                // Duplicate check on the three key columns; any matching row stops the insert
                // before a transaction starts.
                sSQL = "";
                sSQL += " SELECT * FROM             ";
                sSQL += "       LORVAREN_FENBETO_SELTADEX_ORDER   ";
                sSQL += " WHERE JSDT = ?            ";
                sSQL += "   AND JSNO = ?            ";
                sSQL += "   AND GSCD = ?            ";

                // Clearing drops the parameters left by whichever method used the shared command
                // last.
                oleDbCmd.Parameters.Clear();
                parameter       = new OleDbParameter("param1", OleDbType.VarChar, 8);
                parameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(parameter);

                parameter       = new OleDbParameter("param2", OleDbType.VarChar, 8);
                parameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(parameter);

                parameter       = new OleDbParameter("param3", OleDbType.VarChar, 8);
                parameter.Value = rsGSCD;
                oleDbCmd.Parameters.Add(parameter);

                oleDbCmd.CommandText = sSQL;
                // Zero removes the command time limit, so the check waits as long as the server
                // takes.
                oleDbCmd.CommandTimeout = 0;

                OleDbDataAdapter    oleDbDA = new OleDbDataAdapter(oleDbCmd);
                DataTable           dt      = new DataTable();

                oleDbDA.Fill(dt);

                // A found row returns the same -1 as a failure, so a caller can tell the two cases
                // apart only by the text in msError.
                if (dt.Rows.Count > 0 )
                {
                    oleDbCn.Close();
                    msError = "접수자료 존재";
                    iRowAffected = -1;
                    return iRowAffected;
                }

                // The order row and its empty result row are written together or not at all.
                oTran = oleDbCn.BeginTransaction();
                // The shared command must carry the transaction; otherwise, running it on a
                // connection with a pending local transaction throws.
                oleDbCmd.Transaction = oTran;

                // Fifteen markers fill fifteen columns in order; rsSECD goes into the TYPE column,
                // which getDataByKey later returns as GBN.
                sSQL = "";
                sSQL = sSQL + " INSERT INTO LORVAREN_FENBETO_SELTADEX_ORDER (   JSDT, JSNO, GSCD, GSNM, TYPE,       " + Environment.NewLine;
                sSQL = sSQL + "                                   CUCD, PTNM, CHNO, JNID, SEXX, AGEE, " + Environment.NewLine;
                sSQL = sSQL + "                                   ETCD, JKNM, MENM, WARD              " + Environment.NewLine;
                sSQL = sSQL + "                      ) VALUES (   ?, ?, ?, ?, ?,                      " + Environment.NewLine;
                sSQL = sSQL + "                                   ?, ?, ?, ?, ?, ?,                   " + Environment.NewLine;
                sSQL = sSQL + "                                   ?, ?, ?, ?          )               " ;

                // The check's three parameters are cleared so that the insert's fifteen bind from
                // the first marker.
                oleDbCmd.Parameters.Clear();
                //우선 구분(JSDT)
                parameter       = new OleDbParameter("param1", OleDbType.Char, 8);
                parameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(parameter);

                //접수번호(JSNO)
                parameter       = new OleDbParameter("param2", OleDbType.Char, 5);
                parameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(parameter);

                //사번(GSCD)
                parameter       = new OleDbParameter("param3", OleDbType.Char, 5);
                parameter.Value = rsGSCD;
                oleDbCmd.Parameters.Add(parameter);

                //내원사번명(GSNM)
                parameter       = new OleDbParameter("param4", OleDbType.VarChar, 50);
                parameter.Value = rsGSNM;
                oleDbCmd.Parameters.Add(parameter);

                //O외진T내원(SECD)
                parameter       = new OleDbParameter("param5", OleDbType.Char, 1);
                parameter.Value = rsSECD;
                oleDbCmd.Parameters.Add(parameter);

                //거래처코드(CUCD)
                parameter       = new OleDbParameter("param6", OleDbType.Char, 5);
                parameter.Value = rsCUCD;
                oleDbCmd.Parameters.Add(parameter);

                //환자명(PTNM)
                parameter       = new OleDbParameter("param7", OleDbType.VarChar, 20);
                parameter.Value = rsPTNM;
                oleDbCmd.Parameters.Add(parameter);

                //차트번호(CHNO)
                parameter = new OleDbParameter("param8", OleDbType.VarChar, 15);
                parameter.Value = rsCHNO;
                oleDbCmd.Parameters.Add(parameter);

                //주민번호(JNID)
                parameter       = new OleDbParameter("param9", OleDbType.Char, 7);
                parameter.Value = rsJNID;
                oleDbCmd.Parameters.Add(parameter);

                //성별(SEXX)
                parameter       = new OleDbParameter("param10", OleDbType.Char, 1);
                parameter.Value = rsSEXX;
                oleDbCmd.Parameters.Add(parameter);

                //나이(AGEE)
                parameter       = new OleDbParameter("param11", OleDbType.Numeric, 9);
                parameter.Value = rsAGEE;
                oleDbCmd.Parameters.Add(parameter);

                //외진오더(ETCD)CPOE500에서 받아옴..
                parameter       = new OleDbParameter("param12", OleDbType.VarChar, 40);
                parameter.Value = rsETCD;
                oleDbCmd.Parameters.Add(parameter);

                //진료과명(JKNM)
                parameter       = new OleDbParameter("param13", OleDbType.VarChar, 30);
                parameter.Value = rsJKNM;
                oleDbCmd.Parameters.Add(parameter);

                //의사명(MENM)
                parameter       = new OleDbParameter("param14", OleDbType.VarChar, 20);
                parameter.Value = rsMENM;
                oleDbCmd.Parameters.Add(parameter);

                //병동(WARD)
                parameter       = new OleDbParameter("param15", OleDbType.VarChar, 30);
                parameter.Value = rsWARD;
                oleDbCmd.Parameters.Add(parameter);

                oleDbCmd.CommandText = sSQL;
                iRowAffected = oleDbCmd.ExecuteNonQuery();

                // Only the key columns are written, so the row has no result text, and getResult,
                // which requires FLAG 'D', does not return it unless FLAG holds 'D'.
                sSQL = " INSERT INTO LORVAREN_FENBETO_SELTADEX_RESULT ( JSDT, JSNO, GSCD ) VALUES ( ?, ?, ? ) ";       //xml parsing 전 초기 INSERT

                oleDbCmd.Parameters.Clear();
                //우선 구분(JSDT)
                parameter = new OleDbParameter("param1", OleDbType.Char, 8);
                parameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(parameter);

                //접수번호(JSNO)
                parameter = new OleDbParameter("param2", OleDbType.Char, 5);
                parameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(parameter);

                //사번(GSCD)
                parameter = new OleDbParameter("param3", OleDbType.Char, 5);
                parameter.Value = rsGSCD;
                oleDbCmd.Parameters.Add(parameter);

                oleDbCmd.CommandText = sSQL;
                // This overwrites the order insert's count, so a successful call returns the
                // number of rows inserted into the result table, normally 1.
                iRowAffected = oleDbCmd.ExecuteNonQuery();

                oTran.Commit();
                // Closing after the commit means the next method reconnects through its state
                // check.
                oleDbCn.Close();
            }
            catch (Exception ex)
            {
                // Failures from connecting, from the duplicate check or from either insert all end
                // here with -1.
                iRowAffected = -1;
                msError = ex.Message;
                // Closing rolls back an unfinished order and result row; without a transaction
                // the connection is left to the next call's state check.
                if (oTran != null) oleDbCn.Close();
                return iRowAffected;
            }

            return iRowAffected;
        }

        
        /*****************************************************************************
         검사결과를 Select..
        *****************************************************************************/
        public static DataTable getResult(string rsJSDT)
        {
            // Returns one row for each result row of the given JSDT whose FLAG is 'D' and whose
            // order has STAT 'W', with computed columns before all order and result columns; on
            // any failure it returns an empty table, which can be told apart from an empty day
            // only through msError.
            string              sSQL;
            OleDbParameter      parameter = null;

            try
            {
                if (oleDbCn == null || oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                sSQL = "";
                sSQL = sSQL + " SELECT                                                                                                    " + Environment.NewLine;
                // GBN is 'B' when JJNO starts with B and 'C' otherwise; a NULL JJNO also gives
                // 'C', because the comparison is unknown and falls to ELSE.
                sSQL = sSQL + "       CASE WHEN SUBSTRING(JJNO, 1, 1) = 'B'                                                               " + Environment.NewLine;
                sSQL = sSQL + "           THEN 'B' ELSE 'C' END GBN,                                                                      " + Environment.NewLine;
                sSQL = sSQL + "       O.CSNM CUNM, R.RLST,                                                                                " + Environment.NewLine;
                sSQL = sSQL + "                                                                                                           " + Environment.NewLine;
                // TEXT joins the four result parts and adds two carriage returns after each of the
                // first three that is non-blank after trimming; for RSLT1 'A', RSLT2 blank, RSLT3
                // 'C' and RSLT4 'D' it gives A, two CRs, C, two CRs, D. CONCAT treats NULL as
                // empty, and a NULL part fails the length test and adds nothing.
                sSQL = sSQL + "       CONCAT(RSLT1, CASE WHEN datalength(TRIM(RSLT1)) > 0 THEN CHAR(13) + CHAR(13) ELSE '' END) +         " + Environment.NewLine;
                sSQL = sSQL + "       CONCAT(RSLT2, CASE WHEN datalength(TRIM(RSLT2)) > 0 THEN CHAR(13) + CHAR(13) ELSE '' END) +         " + Environment.NewLine;
                sSQL = sSQL + "       CONCAT(RSLT3, CASE WHEN datalength(TRIM(RSLT3)) > 0 THEN CHAR(13) + CHAR(13) ELSE '' END) +         " + Environment.NewLine;
                sSQL = sSQL + "       CONCAT(RSLT4, '') AS TEXT,                                                                          " + Environment.NewLine;
                sSQL = sSQL + "       O.*,                                                                                                " + Environment.NewLine;
                sSQL = sSQL + "       R.*                                                                                                 " + Environment.NewLine;
                // These table names are qualified with OCS.dbo, so they resolve there whatever
                // msCatalog is.
                sSQL = sSQL + " FROM OCS.dbo.LORVAREN_FENBETO_SELTADEX_RESULT R                                                                         " + Environment.NewLine;
                sSQL = sSQL + " LEFT OUTER JOIN OCS.dbo.LORVAREN_FENBETO_SELTADEX_ORDER O                                                               " + Environment.NewLine;
                sSQL = sSQL + " ON (R.JSDT = O.JSDT AND R.JSNO = O.JSNO AND R.GSCD = O.GSCD)                                              " + Environment.NewLine;
                sSQL = sSQL + " WHERE 1=1                                                                                                 " + Environment.NewLine;
                sSQL = sSQL + "   AND R.JSDT =  ?                                                                                         " + Environment.NewLine;
                sSQL = sSQL + "   AND R.FLAG = 'D'                            " + Environment.NewLine;
                // The STAT test removes result rows that have no matching order, so the outer join
                // returns only matched pairs.
                sSQL = sSQL + "   AND O.STAT = 'W'                            ";

                oleDbCmd.Parameters.Clear();
                // A single marker for JSDT, so the rows of one date come back together.
                parameter = new OleDbParameter("param1", OleDbType.VarChar, 8);
                parameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(parameter);

                oleDbCmd.CommandText = sSQL;
                OleDbDataAdapter    oleDbDA = new OleDbDataAdapter(oleDbCmd);
                DataTable           dt      = new DataTable();

                // The adapter's select command is the shared oleDbCmd, so this attaches that
                // command to the current connection object.
                oleDbDA.SelectCommand.Connection = oleDbCn;
                oleDbDA.Fill(dt);

                // Closed after the read, so the next method reconnects.
                oleDbCn.Close();

                return dt;
            }
            catch (Exception ex)
            {
                msError = ex.Message;
                return new DataTable();
            }

        }

        /*****************************************************************************
         Order Status Update..
        *****************************************************************************/
        public static int UpdateStatus(string rsJSDT, string rsJSNO, string rsGSCD, string rsError)
        {
            // Marks one order as done or failed and stores the error text; returns the number of
            // rows updated, 0 when no order has that key, or -1 on failure.
            string              sSQL;
            OleDbParameter      parameter = null;
            int                 iRowAffected = 0;

            try
            {
                if (oleDbCn == null || oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                sSQL = "";
                sSQL = sSQL + " UPDATE                                " + Environment.NewLine;
                sSQL = sSQL + "          OCS.dbo.LORVAREN_FENBETO_SELTADEX_ORDER    " + Environment.NewLine;
                sSQL = sSQL + "    SET STAT = ?                       " + Environment.NewLine;
                sSQL = sSQL + "       ,EROR = ?                       " + Environment.NewLine;
                sSQL = sSQL + "  WHERE JSDT = ?                       " + Environment.NewLine;
                sSQL = sSQL + "    AND JSNO = ?                       " + Environment.NewLine;
                sSQL = sSQL + "    AND GSCD = ?                       " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                parameter = new OleDbParameter("param1", OleDbType.Char, 1);
                // An empty rsError gives STAT 'D' and any other text gives 'E'; either way the
                // order leaves the 'W' state that getResult selects. A null rsError throws here,
                // and the call returns -1.
                parameter.Value = rsError.Equals("") ? "D" : "E";
                oleDbCmd.Parameters.Add(parameter);

                parameter = new OleDbParameter("param2", OleDbType.VarChar, 50);
                // EROR takes rsError as given, so a successful call with an empty string clears an
                // earlier message.
                parameter.Value = rsError;
                oleDbCmd.Parameters.Add(parameter);

                parameter = new OleDbParameter("param3", OleDbType.Char, 8);
                parameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(parameter);

                parameter = new OleDbParameter("param4", OleDbType.Char, 5);
                parameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(parameter);

                parameter = new OleDbParameter("param5", OleDbType.Char, 5);
                parameter.Value = rsGSCD;
                oleDbCmd.Parameters.Add(parameter);

                oleDbCmd.CommandText         = sSQL;
                // Attaches the shared command to the current connection object, which Connection
                // replaces on every reconnect.
                oleDbCmd.Connection          = oleDbCn;
                iRowAffected                 = oleDbCmd.ExecuteNonQuery();

                return iRowAffected;
            }
            catch (Exception ex)
            {
                msError = ex.Message;
                return -1;
            }
            finally
            {
                // Runs after both the normal and the failure return; the static field keeps the
                // same command object, and every method sets its connection, parameters and text
                // again before running it.
                oleDbCmd.Dispose();
            }
        }

        /*****************************************************************************
         초기 접수번호일 때..
         initial order시에는 CPOE500에 추가되어 stat가 null(검색 못함) 상태.. stat만 update..
        *****************************************************************************/
        public static int UpdateInit(string rsJSDT, string rsJSNO, string rsGSCD)
        {
            // Moves one order into STAT 'W', the state getResult requires, and returns the rows
            // updated, so 0 means no order has that JSDT, JSNO and GSCD; -1 means failure, with
            // the message in msError.
            string              sSQL;
            OleDbParameter      parameter = null;
            int                 iRowAffected = 0;

            try
            {
                if (oleDbCn == null || oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection  = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                sSQL = "";
                sSQL = sSQL + " UPDATE                            " + Environment.NewLine;
                sSQL = sSQL + "       OCS.dbo.LORVAREN_FENBETO_SELTADEX_ORDER   " + Environment.NewLine;
                sSQL = sSQL + "    SET STAT = 'W'                 " + Environment.NewLine;
                sSQL = sSQL + "  WHERE JSDT = ?                   " + Environment.NewLine;
                sSQL = sSQL + "    AND JSNO = ?                   " + Environment.NewLine;
                sSQL = sSQL + "    AND GSCD = ?                   " + Environment.NewLine;
                
                oleDbCmd.Parameters.Clear();
                parameter = new OleDbParameter("param1", OleDbType.Char, 8);
                parameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(parameter);

                parameter = new OleDbParameter("param2", OleDbType.Char, 5);
                parameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(parameter);

                parameter = new OleDbParameter("param3", OleDbType.Char, 5);
                parameter.Value = rsGSCD;
                oleDbCmd.Parameters.Add(parameter);

                oleDbCmd.CommandText         = sSQL;
                iRowAffected                 = oleDbCmd.ExecuteNonQuery();

                return iRowAffected;
            }
            catch (Exception ex)
            {
                msError = ex.Message;
                return -1;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /*****************************************************************************
         완료버튼 눌렀을 때.. PatName 변경..
         SHH는 Lis에서 PatName을 변경할 수 있어서 최초에 받은 PatName과 다를 수 있음. 출력 시 변경된 PatName필요.
        *****************************************************************************/
        public static DataTable getDataByKey(string rsJSDT, string rsJSNO)
        {
            // Returns every order row for JSDT and JSNO with its result columns, one row per GSCD;
            // orders without a result row still come back, with NULL result fields. Failures are
            // rethrown instead of being stored in msError, and the connection stays open for the
            // next call.
            string              sSQL;
            OleDbParameter      parameter = null;

            try
            {
                if (oleDbCn == null || oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                sSQL = "";
                sSQL = sSQL + " SELECT                                                                                            " + Environment.NewLine;
                // GBN here is the TYPE column, which OrderInsert fills from rsSECD, whereas
                // getResult derives GBN from JJNO; ATCD and BSCD are always empty strings.
                sSQL = sSQL + "       O.TYPE AS GBN,                                                                              " + Environment.NewLine;
                sSQL = sSQL + "       O.JSDT AS JSDT, O.JSNO AS JSNO,                                                             " + Environment.NewLine;
                sSQL = sSQL + "       O.GSCD AS GSCD, '' AS ATCD, '' AS BSCD,                                                     " + Environment.NewLine;
                sSQL = sSQL + "       O.PTNM AS PTNM, O.CUCD AS CUCD, O.CSNM AS CUNM,                                             " + Environment.NewLine;
                sSQL = sSQL + "       R.JJNO AS JJNO, SUBSTRING(JJNO, 1, 1) AS JJNO_O,                                            " + Environment.NewLine;
                sSQL = sSQL + "       O.CHNO AS CHNO,                                                                             " + Environment.NewLine;
                sSQL = sSQL + "                                                                                                   " + Environment.NewLine;
                sSQL = sSQL + "       CONCAT(RSLT1, CASE WHEN datalength(TRIM(RSLT1)) > 0 THEN CHAR(13) + CHAR(13) ELSE '' END) + " + Environment.NewLine;
                sSQL = sSQL + "       CONCAT(RSLT2, CASE WHEN datalength(TRIM(RSLT2)) > 0 THEN CHAR(13) + CHAR(13) ELSE '' END) + " + Environment.NewLine;
                sSQL = sSQL + "       CONCAT(RSLT3, CASE WHEN datalength(TRIM(RSLT3)) > 0 THEN CHAR(13) + CHAR(13) ELSE '' END) + " + Environment.NewLine;
                sSQL = sSQL + "       CONCAT(RSLT4, '') AS TEXT,                                                                  " + Environment.NewLine;
                sSQL = sSQL + "                                                                                                   " + Environment.NewLine;
                sSQL = sSQL + "       EROR AS ERROR, O.STAT AS STATUS,                                                            " + Environment.NewLine;
                // Style 23 formats UDTM as yyyy-mm-dd and style 24 as hh:mi:ss, so REDT has ten
                // characters and RETM has eight.
                sSQL = sSQL + "       CONVERT(CHAR(10), UDTM, 23) REDT, CONVERT(CHAR(8), UDTM, 24) RETM                           " + Environment.NewLine;
                sSQL = sSQL + "                                                                                                   " + Environment.NewLine;
                sSQL = sSQL + "   FROM LORVAREN_FENBETO_SELTADEX_ORDER  O                                                                       " + Environment.NewLine;
                sSQL = sSQL + " LEFT OUTER JOIN LORVAREN_FENBETO_SELTADEX_RESULT R                                                              " + Environment.NewLine;
                sSQL = sSQL + "   ON ( O.JSDT = R.JSDT AND O.JSNO = R.JSNO AND O.GSCD = R.GSCD )                                  " + Environment.NewLine;
                sSQL = sSQL + " WHERE O.JSDT = ?                                                                                  " + Environment.NewLine;
                sSQL = sSQL + "   AND O.JSNO = ?                                                                                  " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                parameter = new OleDbParameter("param1", OleDbType.Char, 8);
                parameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(parameter);

                parameter = new OleDbParameter("param2", OleDbType.Char, 8);
                parameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(parameter);

                oleDbCmd.CommandText = sSQL;

                OleDbDataAdapter    oleDbDA = new OleDbDataAdapter(oleDbCmd);
                DataTable           dt      = new DataTable();

                oleDbDA.SelectCommand.Connection = oleDbCn;
                oleDbDA.Fill(dt);

                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }

        /*****************************************************************************
         수정버튼 눌렀을 때.. PatName 변경..
        *****************************************************************************/
        public static int UpdatePatNM(string rsJSDT, string rsJSNO, string rsPATNM)
        {
            // Sets PTNM on every order row that shares JSDT and JSNO, whatever its GSCD, and
            // returns that row count, 0 when none match, or -1 with the message in msError.
            string              sSQL;
            OleDbParameter      parameter = null;
            int                 iRowAffected = 0;

            try
            {
                if (oleDbCn == null || oleDbCn.State != ConnectionState.Open)
                {
                    Connection();
                }

                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;

                sSQL = "";
                sSQL = sSQL + " UPDATE                            " + Environment.NewLine;
                sSQL = sSQL + "       OCS.dbo.LORVAREN_FENBETO_SELTADEX_ORDER   " + Environment.NewLine;
                sSQL = sSQL + "    SET PTNM = ?                   " + Environment.NewLine;
                sSQL = sSQL + "  WHERE JSDT = ?                   " + Environment.NewLine;
                sSQL = sSQL + "    AND JSNO = ?                   " + Environment.NewLine;

                oleDbCmd.Parameters.Clear();
                // PTNM is bound as VarChar 20, the same type and size that OrderInsert uses for
                // the name.
                parameter = new OleDbParameter("param1", OleDbType.VarChar, 20);
                parameter.Value = rsPATNM;
                oleDbCmd.Parameters.Add(parameter);

                parameter = new OleDbParameter("param2", OleDbType.Char, 8);
                parameter.Value = rsJSDT;
                oleDbCmd.Parameters.Add(parameter);

                parameter = new OleDbParameter("param3", OleDbType.Char, 5);
                parameter.Value = rsJSNO;
                oleDbCmd.Parameters.Add(parameter);

                oleDbCmd.CommandText = sSQL;
                iRowAffected = oleDbCmd.ExecuteNonQuery();

                return iRowAffected;
            }
            catch (Exception ex)
            {
                msError = ex.Message;
                return -1;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
    }
}

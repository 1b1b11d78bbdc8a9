/*
 * Copies a batch of DclDto entries into the LabOutPatient, LabOutOrder, LabOutTest and
 * LabOutResult tables over one SQL Server OLE DB connection, dropping entries whose rows are
 * already stored. It also writes history, mismatch and error rows to SLDBLIB tables through
 * CommonDP.clsOLEDB. Every method that queries the OLE DB side shares the static oleDbCn and
 * oleDbCmd, and each one overwrites the command's text and parameters, so calls must not overlap.
 * OrderInsertDCL opens the connection, starts a transaction and binds it to oleDbCmd before any
 * query, then filters and inserts table by table from parent to child. GetGSCDList loads the
 * per-GSCD counts that CheckMatched compares against each LabOutNo's entries, and InsertSendLog
 * logs the mismatches that GC01MP counts confirm to GB26CP.
 */
using log4net;
using OUTInterface.Models.dcl.dto;
using OUTInterface.support.response;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace OUTInterface.Models.dcl.service
{
    /// <summary>
    /// All state sits in static fields, so every instance shares one connection, one command and
    /// the same error strings.
    /// </summary>
    public class DiogeneServiceImpl : IDiogeneService
    {
        /// <summary>
        /// Connection replaces this on every call and sets it to null when opening fails.
        /// OrderInsertDCL and CheckList reconnect when it is null or not open, and OrderInsertDCL,
        /// CheckList and failHandler close it.
        /// </summary>
        public static OleDbConnection oleDbCn;
        /// <summary>
        /// Builds a SQLOLEDB connection string from serverInfo, which must hold at least four items
        /// in the order server, user ID, password and catalog. It opens the connection and keeps it
        /// in oleDbCn as well as returning it. A list with fewer items throws inside the try, so it
        /// ends in the catch like any other failure.
        /// </summary>
        public static OleDbConnection Connection(List<string> serverInfo)
        {
            oleDbCn = new OleDbConnection();
            try
            {
                //서버 접속
                oleDbCn.ConnectionString = "Provider=SQLOLEDB;Data Source=" + serverInfo[0] + ";"
                                          + "User ID=" + serverInfo[1] + ";Password=" + serverInfo[2] + ";"
                                          + "Initial Catalog=" + serverInfo[3] + ";OLEDB.NET=true";
                // Open runs inside the try, so a wrong server name or login also leaves oleDbCn
                // null and is rethrown.
                oleDbCn.Open();
                return oleDbCn;
            }
            catch (Exception ex)
            {
                oleDbCn = null;
                // The new exception carries only the message text of the original, so callers see
                // neither its type nor its stack.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends one batch in the order patient, order, test, result, all on one transaction. An
        /// insert step that throws rolls back and closes through failHandler; every other early
        /// return is closed in finally, which rolls back the uncommitted transaction.
        /// </summary>
        public ResponseStatus OrderInsertDCL(DclDtoList dto, TextBox txtJobList)
        {
            // The patient, order and test filters get copies of dto, so an existing parent row
            // only keeps that parent from being written again. The result filter removes entries
            // from dto itself, which the later steps and the caller see.
            DclDtoList patientInsertList = dto;
            DclDtoList orderInsertList = dto;
            DclDtoList testInsertList = dto;
            DclDtoList resultInsertList = dto;
            OleDbDataAdapter da = new OleDbDataAdapter(oleDbCmd);
            Guid g = Guid.NewGuid();

            // Every return inside the try replaces this value first, and the catch returns
            // ORDER_INSERT_ERROR, so this starting value is never returned.
            ResponseStatus status = ResponseStatus.EXISTS_PRE_ORDER_ERROR;
            try
            {
                #region COMMON
                //2. TRANSACTION 수행

                if (oleDbCn == null) 
                { 
                    // A failure here throws into the catch below, which writes the message to the
                    // job list and reports ORDER_INSERT_ERROR.
                    Connection(dto.serverInfo);  
                }

                // Every path of this method closes the connection, so a second call normally
                // arrives here and gets a fresh OleDbConnection from Connection.
                if (oleDbCn.State != ConnectionState.Open)
                {
                    Connection(dto.serverInfo);
                }

                // All four insert steps share this one transaction, and only the Commit further
                // down makes their rows permanent.
                OleDbTransaction transaction = oleDbCn.BeginTransaction();   //명시적 Transaction

                // The transaction is bound to the command before the filter selects run. ADO.NET
                // refuses to execute a command on a connection with a pending local transaction
                // unless the command's Transaction is set, so the selects below also read inside
                // this transaction.
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;
                oleDbCmd.Transaction = transaction;      //Transaction.

                // This first result filter removes already stored LabOutResult entries from dto
                // itself, so the patient, order and test filters only see entries whose result
                // rows are new. Example: if two of five entries already have result rows, each
                // copy below starts from three entries.
                dto = SelectLabOutResult(dto, status, txtJobList);
                // The copy is a new dictionary over the same DclDto objects, so removals in the
                // filter leave dto's keys intact while the items themselves stay shared.
                patientInsertList = SelectLabOutPatient(new DclDtoList { dclDto = new Dictionary<int, DclDto>(dto.dclDto) }, status, g, da, txtJobList);

                // Patients go in first so the later order, test and result rows, which reuse the
                // same CenterCode and LabOutNo, are written after their parent rows. A step whose
                // rows all exist already is skipped; with nothing left in dto it fails as before.
                status = patientInsertList.dclDto.Count == 0 && dto.dclDto.Count > 0 ? ResponseStatus.SUCCESS : InsertPatient(patientInsertList, transaction, txtJobList);
                if (!status.IsSuccess)
                {
                    return status;
                }
                #endregion
                #region LabOutOrder
                // This filter works on its own fresh copy of dto, not on patientInsertList, so an
                // order can still be written under a patient that already exists.
                orderInsertList = SelectLabOutOrder(new DclDtoList { dclDto = new Dictionary<int, DclDto>(dto.dclDto) }, status, txtJobList);
                // An empty order list means every order is already stored and counts as success,
                // so the test step still runs.
                status = orderInsertList.dclDto.Count == 0 ? ResponseStatus.SUCCESS : InsertOrder(orderInsertList, transaction, txtJobList);
                if (!status.IsSuccess)
                {
                    return status;
                }
                #endregion
                #region LabOutTest
                // Same copy pattern, so a test row can be added under an order and a patient that
                // were already stored.
                testInsertList = SelectLabOutTest(new DclDtoList { dclDto = new Dictionary<int, DclDto>(dto.dclDto) }, status, txtJobList);
                status = testInsertList.dclDto.Count == 0 ? ResponseStatus.SUCCESS : InsertTest(testInsertList, transaction, txtJobList);
                if (!status.IsSuccess)
                {
                    return status;
                }

                #endregion
                #region LabOutResult
                // This second result filter runs against dto, which only the first result filter
                // has reduced.
                resultInsertList = SelectLabOutResult(dto, status, txtJobList);

                // InsertResult reports SUCCESS whenever no exception occurs, even for an empty
                // list. This check therefore only stops the commit after an exception, by which
                // time failHandler has already rolled back.
                status = InsertResult(resultInsertList, transaction, txtJobList);
                if (!status.IsSuccess)
                {
                    return status;
                }
                #endregion

                // This is the only path that commits; the finally block then finds the connection
                // already closed.
                transaction.Commit();
                oleDbCn.Close();

                return status;
            }
            catch (Exception ex)
            {
                // The job list gets the EXISTS_PRE_ORDER_ERROR message and then the exception
                // text, but the value returned is ORDER_INSERT_ERROR. Exceptions reach here from
                // connecting, beginning the transaction, the filter selects, or failHandler's own
                // log write, because each insert step catches its own exceptions.
                status = ResponseStatus.EXISTS_PRE_ORDER_ERROR;
                txtJobList.AppendText(status.Message + Environment.NewLine);
                txtJobList.AppendText(ex.Message + Environment.NewLine);
                return ResponseStatus.ORDER_INSERT_ERROR;
            }
            finally
            {
                // The shared command is disposed at the end of every call, and later calls keep
                // using the same object by setting its connection, text and parameters again.
                oleDbCmd.Dispose();
                if (oleDbCn != null && oleDbCn.State == ConnectionState.Open) oleDbCn.Close();
            }
        }
        /// <summary>
        /// Removes from dto every entry whose (CenterCode, LabOutNo, OrderCode, TestCode) row
        /// already exists in LabOutTest, logs each found key once to txtJobList, and returns the
        /// same dto object. LabOutNo is JSDT followed by JSNO, the same way the insert methods
        /// write it. With an empty dto no query runs and dto comes back unchanged.
        /// </summary>
        private DclDtoList SelectLabOutTest(DclDtoList dto, ResponseStatus status, TextBox txtJobList)
        {
            string strQuery = "";
            List<string> conditions = new List<string>();
            List<OleDbParameter> parameters = new List<OleDbParameter>();
            DataTable dt = new DataTable();

            strQuery += " select CenterCode, LabOutNo, OrderCode, TestCode " + Environment.NewLine;
            strQuery += "  from LabOutTest " + Environment.NewLine;
            strQuery += " where " + Environment.NewLine;

            // Every key is looked up, so gaps left by an earlier filter do not matter.
            foreach (int i in dto.dclDto.Keys)
            {

                if (dto.dclDto.ContainsKey(i))
                {
                    DclDto item = dto.dclDto[i];
                    string condition = "(CenterCode = ? AND LabOutNo = ? AND OrderCode = ? AND TestCode = ? ) ";
                    // The ? marks are bound by position, so the four parameters must be added in
                    // the same order as they appear in the condition; the param names are only
                    // labels. Example: CenterCode C1, JSDT D1 and JSNO 7 bind C1 and D17 for the
                    // first two marks.
                    parameters.Add(TextParam(parameters.Count + 1, item.CenterCode));
                    parameters.Add(TextParam(parameters.Count + 1, item.JSDT + item.JSNO));
                    parameters.Add(TextParam(parameters.Count + 1, item.YYCD));
                    parameters.Add(TextParam(parameters.Count + 1, item.GSCD));

                    conditions.Add(condition);
                }
            }

            // The where clause is completed only when at least one condition exists; otherwise the
            // text ends in a bare where and is never executed.
            if (conditions != null && conditions.Any())
            {
                strQuery += " ( ";
                strQuery += string.Join(" OR ", conditions);
                strQuery += " ) ";
                oleDbCmd.CommandText = strQuery;
                // A timeout of 0 lets the select wait without a limit.
                oleDbCmd.CommandTimeout = 0;
                // Parameters left on the shared command by its previous use are cleared first;
                // otherwise the new ones would be appended after them.
                oleDbCmd.Parameters.Clear();
                oleDbCmd.Parameters.AddRange(parameters.ToArray());

                OleDbDataAdapter da = new OleDbDataAdapter(oleDbCmd);
                da.Fill(dt);
            }

            // Nothing is removed when the select found no rows or never ran, so dto keeps every
            // entry.
            if (dt.Rows.Count > 0)
            {
                HashSet<string> key = new HashSet<string>();
                // Keys to remove are gathered with ToList before any Remove, because removing from
                // the dictionary while Where is still enumerating it would throw.
                foreach (DataRow row in dt.Rows)
                {
                    // The match compares untrimmed values, and each returned row removes every
                    // dto entry it matches.
                    foreach (int k in dto.dclDto.Where(
                        x => x.Value.CenterCode == row["CenterCode"].ToString() &&
                        x.Value.JSDT + x.Value.JSNO == row["LabOutNo"].ToString() &&
                        x.Value.YYCD == row["OrderCode"].ToString() &&
                        x.Value.GSCD == row["TestCode"].ToString()
                        ).Select(x => x.Key).ToList())
                        dto.dclDto.Remove(k);

                    // The log key is trimmed and held in a set, so rows that differ only in
                    // CenterCode or in trailing spaces print one line.
                    key.Add(row["LabOutNo"].ToString().Trim() + " " + row["OrderCode"].ToString().Trim() + " " + row["TestCode"].ToString().Trim());
                }
                if (key.Count > 0)
                {
                    // Each line is the key, the EXISTS_PRE_ORDER_ERROR message and the table name,
                    // for example "D17 O1 T1 <message> LabOutTest".
                    string msg = string.Join(Environment.NewLine, key.Select(s => s + " " + ResponseStatus.EXISTS_PRE_ORDER_ERROR.Message + " LabOutTest"));
                    txtJobList.AppendText(msg + Environment.NewLine);
                }
            }
            // The returned object is the one passed in; OrderInsertDCL passes a copy here, so its
            // own dto is not reduced.
            return dto;
        }

        /// <summary>
        /// Applies the SelectLabOutTest pattern to LabOutOrder, keyed by CenterCode, LabOutNo and
        /// OrderCode (YYCD). An entry is dropped when its order exists, whatever its test code, so
        /// InsertOrder never sees any test of an order that is already stored.
        /// </summary>
        private DclDtoList SelectLabOutOrder(DclDtoList dto, ResponseStatus status, TextBox txtJobList)
        {
            string strQuery = "";
            List<string> conditions = new List<string>();
            List<OleDbParameter> parameters = new List<OleDbParameter>();
            DataTable dt = new DataTable();

            strQuery += " select CenterCode, LabOutNo, OrderCode " + Environment.NewLine;
            strQuery += "  from LabOutOrder " + Environment.NewLine;
            strQuery += " where " + Environment.NewLine;

            foreach (int i in dto.dclDto.Keys)
            {

                if (dto.dclDto.ContainsKey(i))
                {
                    DclDto item = dto.dclDto[i];
                    // Three positional parameters per entry, so n entries send 3n parameters in
                    // one select.
                    string condition = "(CenterCode = ? AND LabOutNo = ? AND OrderCode = ? ) ";
                    parameters.Add(TextParam(parameters.Count + 1, item.CenterCode));
                    parameters.Add(TextParam(parameters.Count + 1, item.JSDT + item.JSNO));
                    parameters.Add(TextParam(parameters.Count + 1, item.YYCD));

                    conditions.Add(condition);
                }
            }

            // Each query has the form where ( c1 OR c2 ... ), with all conditions inside one pair
            // of parentheses.
            if (conditions != null && conditions.Any())
            {
                strQuery += " ( ";
                strQuery += string.Join(" OR ", conditions);
                strQuery += " ) ";
                oleDbCmd.CommandText = strQuery;
                oleDbCmd.CommandTimeout = 0;
                oleDbCmd.Parameters.Clear();
                oleDbCmd.Parameters.AddRange(parameters.ToArray());

                OleDbDataAdapter da = new OleDbDataAdapter(oleDbCmd);
                da.Fill(dt);
            }

            if (dt.Rows.Count > 0)
            {
                HashSet<string> key = new HashSet<string>();
                foreach (DataRow row in dt.Rows)
                {
                    foreach (int k in dto.dclDto.Where(
                        x => x.Value.CenterCode == row["CenterCode"].ToString() &&
                        x.Value.JSDT + x.Value.JSNO == row["LabOutNo"].ToString() &&
                        x.Value.YYCD == row["OrderCode"].ToString()
                        ).Select(x => x.Key).ToList())
                        dto.dclDto.Remove(k);

                    // The log key leaves out CenterCode, so the same LabOutNo and order under two
                    // centers prints one line.
                    key.Add(row["LabOutNo"].ToString().Trim() + " " + row["OrderCode"].ToString().Trim());
                }
                if (key.Count > 0)
                {
                    string msg = string.Join(Environment.NewLine, key.Select(s => s + " " + ResponseStatus.EXISTS_PRE_ORDER_ERROR.Message + " LabOutOrder"));
                    txtJobList.AppendText(msg + Environment.NewLine);
                }
            }
            return dto;
        }
        /// <summary>
        /// Filters against LabOutResult on a six-column key. OrderInsertDCL calls it twice on the
        /// same dto: first to reduce dto itself, and again to build the list that InsertResult
        /// writes.
        /// </summary>
        private DclDtoList SelectLabOutResult(DclDtoList dto, ResponseStatus status, TextBox txtJobList)
        {
            string strQuery = "";
            List<string> conditions = new List<string>();
            List<OleDbParameter> parameters = new List<OleDbParameter>();
            DataTable dt = new DataTable();
            strQuery = "";
            strQuery += " select CenterCode,LabOutDate, LabOutNo, OrderCode, TestCode, TestSubCode " + Environment.NewLine;
            strQuery += "  from LabOutResult " + Environment.NewLine;
            strQuery += " where  " + Environment.NewLine;

            foreach (int i in dto.dclDto.Keys)
            {

                if (dto.dclDto.ContainsKey(i))
                {
                    DclDto item = dto.dclDto[i];

                    // Six parameters per entry, in placeholder order: CenterCode, JSDT, JSDT+JSNO,
                    // YYCD, GSCD, ATCD.
                    string condition = "(CenterCode = ? AND LabOutDate = ?  AND LabOutNo = ? AND OrderCode = ? AND TestCode = ? AND TestSubCode = ? ) ";
                    parameters.Add(TextParam(parameters.Count + 1, item.CenterCode));
                    // LabOutDate is compared as every insert writes it: the raw JSDT (yyyyMMdd).
                    parameters.Add(TextParam(parameters.Count + 1, item.JSDT));
                    parameters.Add(TextParam(parameters.Count + 1, item.JSDT + item.JSNO));
                    parameters.Add(TextParam(parameters.Count + 1, item.YYCD));
                    parameters.Add(TextParam(parameters.Count + 1, item.GSCD));
                    parameters.Add(TextParam(parameters.Count + 1, item.ATCD));

                    conditions.Add(condition);
                }
            }

            if (conditions != null && conditions.Any())
            {
                strQuery += " ( ";
                strQuery += string.Join(" OR ", conditions);
                strQuery += " ) ";
                oleDbCmd.CommandText = strQuery;
                oleDbCmd.CommandTimeout = 0;
                oleDbCmd.Parameters.Clear();
                oleDbCmd.Parameters.AddRange(parameters.ToArray());

                OleDbDataAdapter da = new OleDbDataAdapter(oleDbCmd);
                da.Fill(dt);
            }

            if (dt.Rows.Count > 0)
            {
                HashSet<string> key = new HashSet<string>();
                foreach (DataRow row in dt.Rows)
                {
                    // The in-memory match leaves out LabOutDate and compares only the other five
                    // columns.
                    foreach (int k in dto.dclDto.Where(
                        x => x.Value.CenterCode == row["CenterCode"].ToString() &&
                        x.Value.JSDT + x.Value.JSNO == row["LabOutNo"].ToString() &&
                        x.Value.YYCD == row["OrderCode"].ToString() &&
                        x.Value.GSCD == row["TestCode"].ToString() &&
                        x.Value.ATCD == row["TestSubCode"].ToString()
                        ).Select(x => x.Key).ToList())
                        dto.dclDto.Remove(k);

                    // The log key joins the trimmed LabOutNo, OrderCode, TestCode and TestSubCode.
                    key.Add(row["LabOutNo"].ToString().Trim() + " " + row["OrderCode"].ToString().Trim() + " " + row["TestCode"].ToString().Trim() + " " + row["TestSubCode"].ToString().Trim());
                }
                if (key.Count > 0)
                {
                    string msg = string.Join(Environment.NewLine, key.Select(s => s + " " + ResponseStatus.EXISTS_PRE_ORDER_ERROR.Message + " LabOutResult"));
                    txtJobList.AppendText(msg + Environment.NewLine);
                }
            }
            return dto;


        }
        /// <summary>
        /// Removes entries whose patient (CenterCode, LabOutNo) already exists. OrderInsertDCL
        /// passes a copy of its dto, so this only keeps those patients from being written again.
        /// The da argument is replaced, not used.
        /// </summary>
        private DclDtoList SelectLabOutPatient(DclDtoList dto, ResponseStatus status, Guid g, OleDbDataAdapter da, TextBox txtJobList)
        {
            string strQuery = "";
            DataTable dt = new DataTable();
            List<string> conditions = new List<string>();
            List<OleDbParameter> parameters = new List<OleDbParameter>();

            string sysGubun = g.ToString("B");


            strQuery = "";
            strQuery += " select CenterCode, LabOutNo " + Environment.NewLine;
            strQuery += "  from LabOutPatient " + Environment.NewLine;
            strQuery += " where  " + Environment.NewLine;

            foreach (int i in dto.dclDto.Keys)
            {

                if (dto.dclDto.ContainsKey(i))
                {
                    DclDto item = dto.dclDto[i];
                    // Two parameters per entry: CenterCode and the joined JSDT+JSNO.
                    string condition = "(CenterCode = ? AND LabOutNo = ? ) ";
                    parameters.Add(TextParam(parameters.Count + 1, item.CenterCode));
                    parameters.Add(TextParam(parameters.Count + 1, item.JSDT + item.JSNO));

                    conditions.Add(condition);
                }
            }

            if (conditions != null && conditions.Any())
            {
                strQuery += " ( ";
                strQuery += string.Join(" OR ", conditions);
                strQuery += " ) ";
                oleDbCmd.CommandText = strQuery;
                oleDbCmd.CommandTimeout = 0;
                oleDbCmd.Parameters.Clear();
                oleDbCmd.Parameters.AddRange(parameters.ToArray());

                da = new OleDbDataAdapter(oleDbCmd);
                da.Fill(dt);
            }

            if (dt.Rows.Count > 0)
            {
                HashSet<string> key = new HashSet<string>();
                foreach (DataRow row in dt.Rows)
                {
                    foreach (int k in dto.dclDto.Where(
                        x => x.Value.CenterCode == row["CenterCode"].ToString() &&
                        x.Value.JSDT + x.Value.JSNO == row["LabOutNo"].ToString()
                        ).Select(x => x.Key).ToList())
                        dto.dclDto.Remove(k);

                    // Unlike the other filters, the patient log key starts with CenterCode.
                    key.Add(row["CenterCode"].ToString().Trim() + " " + row["LabOutNo"].ToString().Trim());
                }
                if (key.Count > 0)
                {
                    string msg = string.Join(Environment.NewLine, key.Select(s => s + " " + ResponseStatus.EXISTS_PRE_ORDER_ERROR.Message + " LabOutPatient"));
                    txtJobList.AppendText(msg + Environment.NewLine);
                }
            }
            return dto;
        }

        /// <summary>
        /// Writes one LabOutPatient row per distinct (CenterCode, LabOutNo) in a single multi-row
        /// INSERT on the given transaction, and maps the affected-row count through ConvertStatus.
        /// An empty list runs nothing and returns LabOutPatient_INSERT_ERROR without calling
        /// failHandler. An exception goes through failHandler, which also rolls back and closes the
        /// connection.
        /// </summary>
        public ResponseStatus InsertPatient(DclDtoList insertList, OleDbTransaction transaction, TextBox txtJobList)
        {
            Dictionary<int, DclDto> dclDto = insertList.dclDto;
            List<OleDbParameter> parameters = new List<OleDbParameter>();

            int iResult = -1;
            ResponseStatus status;
            // semi stays true until the first row is appended. It decides both whether a comma
            // goes before the next row and whether any statement runs at all.
            bool semi = true;
            string msSql = "";
            oleDbCmd.Transaction = transaction;

            #region LabOutPatient
            msSql = "";
            msSql += " INSERT INTO LabOutPatient( " + Environment.NewLine;
            msSql += "                      CenterCode         ,LabOutDate       ,LabOutNo          ,CompCode         ,CompName, " + Environment.NewLine;
            msSql += "                      PatientMemo        ,PatientName      ,PatientAge        ,PatientSex       ,PatientJuminNo01," + Environment.NewLine;
            msSql += "                      PatientJuminNo02   ,PatientChartNo   ,PatientSickRoom   ,PatientDoctorName, compdeptname," + Environment.NewLine;
            msSql += "                      PatientSampleGetTime,officeCode      ,OfficeName        ,SystemUniqID     ,LabOutID" + Environment.NewLine;
            msSql += "                      ) " + Environment.NewLine;
            msSql += " VALUES " + Environment.NewLine;

            semi = true;
            try
            {
                // Entries for the same patient collapse to the first one the dictionary yields, so
                // name, age and the other patient fields come from that entry only. Example: three
                // entries with CenterCode C1, JSDT D1 and JSNO 7 give one row with LabOutNo D17.
                var distinctList = dclDto.AsEnumerable().GroupBy(d => new { d.Value.CenterCode, JSNO = d.Value.JSDT + d.Value.JSNO }).Select(g => g.First().Value).ToList();

                for (int i = 0; i < distinctList.Count; i++)
                {
                    DclDto item = distinctList[i];

                    if (semi == false)
                    {
                        msSql += ", ";
                    }
                    semi = false;

                    // Each row gets a fresh braced GUID as its SystemUniqID.
                    string myGuid = Guid.NewGuid().ToString("B");

                    // Twenty placeholders per row match the twenty columns; the parameters below
                    // must follow column order because the ? marks are bound by position.
                    msSql += "         ( ?, ?, ?, ?, ?, " + Environment.NewLine;
                    msSql += "           ?, ?, ?, ?, ?, " + Environment.NewLine;
                    msSql += "           ?, ?, ?, ?, ?, " + Environment.NewLine;
                    msSql += "           ?, ?, ?, ?, ? ) " + Environment.NewLine;

                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.CenterCode });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.JSDT });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.JSDT + item.JSNO });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.CUCD });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.CUNM });

                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.NOTE });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.PTNM });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.AGE });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.SEX });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.JNO1 });

                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.JNO2 });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.CHNO });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.WARD });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.MENM });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.JKNM });

                    // PIDT is written as given when it has text; otherwise the client clock is
                    // formatted as year-month-day hour:minute:second.millisecond text.
                    string sSysDatetime = string.IsNullOrWhiteSpace(item.PIDT) ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") : item.PIDT;
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = sSysDatetime });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.BSCD });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.BSNM });
                    // LabOutID keeps a dash between JSDT and JSNO while LabOutNo joins them
                    // directly, so D1 and 7 give D1-7 and D17.
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = (item.JSDT + "-" + item.JSNO) });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = myGuid });

                }
                // One statement carries every patient row, and nothing is executed when the list
                // was empty.
                if (semi != true)
                {
                    oleDbCmd.Parameters.Clear();
                    oleDbCmd.Parameters.AddRange(parameters.ToArray());
                    oleDbCmd.CommandText = msSql;
                    iResult = oleDbCmd.ExecuteNonQuery();
                }

                // ExecuteNonQuery returns the number of inserted rows, so any positive count is
                // success; iResult stays -1 when nothing ran.
                status = ConvertStatus(iResult, ResponseStatus.LabOutPatient_INSERT_ERROR);
            }
            catch (Exception ex)
            {
                // The full message is kept in the static msError, while the status carries at most
                // its first 30 characters for the error log row.
                DiogeneServiceImpl.msError = ex.Message;    // Return Error Message
                status = ResponseStatus.LabOutPatient_INSERT_ERROR;
                status.Log = TruncateOrEmpty(msError, 30);
                // failHandler writes the log row, rolls the transaction back and closes oleDbCn,
                // so callers must not use the transaction after this return.
                failHandler(status, transaction);
                return status;
            }
            return status;
            #endregion

        }

        /// <summary>
        /// Inserts one LabOutOrder row per distinct (CenterCode, LabOutNo, YYCD), the order key. An
        /// empty list returns LabOutOrder_INSERT_ERROR the same way as InsertPatient.
        /// </summary>
        public ResponseStatus InsertOrder(DclDtoList insertList, OleDbTransaction transaction, TextBox txtJobList)
        {
            Dictionary<int, DclDto> dclDto = insertList.dclDto;
            List<OleDbParameter> parameters = new List<OleDbParameter>();

            int iResult = -1;
            ResponseStatus status;
            bool semi = true;
            string msSql = "";
            oleDbCmd.Transaction = transaction;


            #region LabOutOrder
            msSql = "";
            msSql += " INSERT INTO LabOutOrder( " + Environment.NewLine;
            msSql += "                      CenterCode,   LabOutDate,   LabOutNo, OrderCode,  OrderDisplayName, " + Environment.NewLine;
            msSql += "                      SystemUniqID" + Environment.NewLine;
            msSql += "                      ) " + Environment.NewLine;
            msSql += " VALUES " + Environment.NewLine;

            semi = true;
            // Grouping by CenterCode, LabOutNo and YYCD keeps the first entry of each order, so
            // OrderDisplayName and SystemUniqID come from that entry's GSNM and GSCD.
            var distinctList = dclDto.AsEnumerable().GroupBy(d => new { d.Value.CenterCode, JSNO = d.Value.JSDT + d.Value.JSNO, d.Value.YYCD }).Select(g => g.First().Value).ToList();

            try
            {
                for (int i = 0; i < distinctList.Count; i++)
                {
                    DclDto item = distinctList[i];

                    if (semi == false)
                    {
                        msSql += ", ";
                    }
                    semi = false;

                    // Six placeholders per row match the six columns.
                    msSql += "        ( ?, ?, ?, ?, ?, " + Environment.NewLine;
                    msSql += "           ? ) " + Environment.NewLine;

                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.CenterCode });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.JSDT });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.JSDT + item.JSNO });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.YYCD });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.GSNM });
                    // SystemUniqID is JSDT-JSNO-GSCD of the group's first entry, for example
                    // D1-7-T1, so it depends on which test entry came first.
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = (item.JSDT + "-" + item.JSNO + "-" + item.GSCD) });

                }

                if (semi == false)
                {
                    oleDbCmd.Parameters.Clear();
                    oleDbCmd.Parameters.AddRange(parameters.ToArray());
                    oleDbCmd.CommandText = msSql;
                    iResult = oleDbCmd.ExecuteNonQuery();
                }

                status = ConvertStatus(iResult, ResponseStatus.LabOutOrder_INSERT_ERROR);
            }
            catch (Exception ex)
            {
                DiogeneServiceImpl.msError = ex.Message;
                status = ResponseStatus.LabOutOrder_INSERT_ERROR;
                status.Log = TruncateOrEmpty(msError, 30);
                failHandler(status, transaction);
                return status;
            }
            return status;
            #endregion

        }
        /// <summary>
        /// Writes one LabOutTest row per distinct (CenterCode, LabOutNo, GSCD) in a single INSERT
        /// on the given transaction. OrderCode is not part of the grouping key, so one test code
        /// under two orders of the same LabOutNo yields one row carrying the first entry's YYCD. An
        /// empty list gives LabOutTest_INSERT_ERROR through ConvertStatus, and an exception goes
        /// through failHandler.
        /// </summary>
        public ResponseStatus InsertTest(DclDtoList insertList, OleDbTransaction transaction, TextBox txtJobList)
        {
            Dictionary<int, DclDto> dclDto = insertList.dclDto;
            List<OleDbParameter> parameters = new List<OleDbParameter>();

            int iResult = -1;
            ResponseStatus status;
            bool semi = true;
            oleDbCmd.Transaction = transaction;

            #region LabOutTest

            var distinctList = dclDto.AsEnumerable().GroupBy(d => new { d.Value.CenterCode, JSNO = d.Value.JSDT + d.Value.JSNO, d.Value.GSCD }).Select(g => g.First().Value).ToList();
            string msSql = "";
            msSql += " INSERT INTO LabOutTest( " + Environment.NewLine;
            msSql += "                      CenterCode,     LabOutDate,   LabOutNo,   OrderCode,   TestCode, " + Environment.NewLine;
            msSql += "                      TestDisplayName,   SampleCode, SampleName" + Environment.NewLine;
            msSql += "                      ) " + Environment.NewLine;
            msSql += " VALUES " + Environment.NewLine;

            semi = true;
            try
            {
                for (int i = 0; i < distinctList.Count; i++)
                {
                    DclDto item = distinctList[i];

                    if (semi == false)
                    {
                        msSql += ", ";
                    }
                    semi = false;

                    // Eight placeholders per row fill the eight columns; this table gets no
                    // SystemUniqID.
                    msSql += "    ( ?, ?, ?, ?, ?, " + Environment.NewLine;
                    msSql += "           ?, ?, ? ) " + Environment.NewLine;

                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.CenterCode });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.JSDT });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.JSDT + item.JSNO });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.YYCD });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.GSCD });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.GSNM });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.KCCD });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.KCNM });

                }

                if (semi == false)
                {
                    oleDbCmd.Parameters.Clear();
                    oleDbCmd.Parameters.AddRange(parameters.ToArray());
                    oleDbCmd.CommandText = msSql;
                    iResult = oleDbCmd.ExecuteNonQuery();
                }

                status = ConvertStatus(iResult, ResponseStatus.LabOutTest_INSERT_ERROR);
            }
            catch (Exception ex)
            {
                DiogeneServiceImpl.msError = ex.Message;
                status = ResponseStatus.LabOutTest_INSERT_ERROR;
                status.Log = TruncateOrEmpty(msError, 30);
                failHandler(status, transaction);
                return status;
            }
                return status;

            #endregion
        }
        /// <summary>
        /// Writes one LabOutResult row for every entry, with no grouping, in multi-row INSERT
        /// statements of up to 200 rows each on the given transaction. Row counts are not checked,
        /// so it returns SUCCESS whenever no exception occurs, including for an empty list. An
        /// exception goes through failHandler, whose rollback also undoes every earlier statement
        /// in the transaction.
        /// </summary>
        public ResponseStatus InsertResult(DclDtoList insertList, OleDbTransaction transaction, TextBox txtJobList)
        {
            Dictionary<int, DclDto> dclDto = insertList.dclDto;
            List<OleDbParameter> parameters = new List<OleDbParameter>();

            int iResult = -1;
            ResponseStatus status;
            bool semi = true;
            string msSql = "";
            oleDbCmd.Transaction = transaction;

            #region LabOutResult
            msSql = "";
            msSql += " INSERT INTO LabOutResult( " + Environment.NewLine;
            msSql += "                      CenterCode,    LabOutDate,         LabOutNo,     OrderCode,    TestCode, " + Environment.NewLine;
            msSql += "                      TestSubCode,   TestSubDisplayName, InsureCode,   SystemUniqID " + Environment.NewLine;
            msSql += "                      ) " + Environment.NewLine;
            msSql += " VALUES " + Environment.NewLine;

            semi = true;
            // The bare INSERT ... VALUES head is saved so that each new chunk can restart from it.
            string sInsertHead = msSql;
            try
            {
                // Every entry becomes one row; entries with the same key are inserted as they
                // stand.
                List<DclDto> distinctList = dclDto.Values.ToList();

                for (int i = 0; i < distinctList.Count; i++)
                {
                    DclDto item = distinctList[i];

                    if (semi == false)
                    {
                        msSql += ", ";
                    }
                    semi = false;

                    // There are 9 placeholders per row, so at most 233 rows fit within the
                    // 2100-parameter limit; every 200 rows go as a statement of their own.
                    msSql += "       ( ?, ?, ?, ?, ?, " + Environment.NewLine;
                    msSql += "           ?, ?, ?, ? ) " + Environment.NewLine;

                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.CenterCode });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.JSDT });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.JSDT + item.JSNO });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.YYCD });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.GSCD });

                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.ATCD });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.GSNM });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = item.BOGI });
                    // SystemUniqID joins GSCD and ATCD with no dash between them, so D1, 7, T1 and
                    // S2 give D1-7-T1S2.
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = (item.JSDT + "-" + item.JSNO + "-" + item.GSCD + item.ATCD) });

                    // Worked example: with 450 entries, statements run after the 200th and 400th
                    // rows and the last 50 go out after the loop. With exactly 400 entries, the
                    // second flush leaves semi true, so no empty statement follows.
                    if ((i + 1) % 200 == 0)
                    {
                        oleDbCmd.Parameters.Clear();
                        oleDbCmd.Parameters.AddRange(parameters.ToArray());
                        oleDbCmd.CommandText = msSql;
                        iResult = oleDbCmd.ExecuteNonQuery();
                        parameters.Clear();
                        // Resetting the text, the parameters and semi starts the next chunk as if
                        // no row had been added yet.
                        msSql = sInsertHead;
                        semi = true;
                    }
                }

                // Sends the rows left over after the last full chunk of 200.
                if (semi == false)
                {
                    oleDbCmd.Parameters.Clear();
                    oleDbCmd.Parameters.AddRange(parameters.ToArray());
                    oleDbCmd.CommandText = msSql;
                    iResult = oleDbCmd.ExecuteNonQuery();
                }

                // iResult holds only the last statement's count and is not checked; reaching this
                // line means every statement ran without an exception.
                status = ResponseStatus.SUCCESS;
            }
            catch (Exception ex)
            {
                DiogeneServiceImpl.msError = ex.Message;
                status = ResponseStatus.LabOutResult_INSERT_ERROR;
                status.Log = TruncateOrEmpty(msError, 30);
                failHandler(status, transaction);
                return status;
            }

            return status;

            #endregion

        }
        /// <summary>
        /// Replaces the GB26MP history rows of the given entries: it deletes existing rows with the
        /// same JSDT, JSNO and GSCD, then inserts fresh ones, and skips the insert if the delete
        /// fails. Both steps run through CommonDP.clsOLEDB rather than oleDbCmd, and no transaction
        /// is passed to them.
        /// </summary>
        public ResponseStatus fnInsertOutBioSendHistoryNew(List<DclDto> filteredList)
        {
            // The delete runs first, so a re-sent entry ends up with only the newly inserted
            // history row.
            ResponseStatus result = DeleteGB26MP(filteredList);
            if (!result.IsSuccess) return result;
            result = InsertGB26MP(filteredList);
            if (!result.IsSuccess) return result;

            return result;
        }
        /// <summary>
        /// Inserts one GB26MP row per entry in a single statement with ODBC parameters and stamps
        /// each row with the server's current date and time. An empty list runs nothing and returns
        /// SUCCESS. An exception is logged together with the SQL text and returned as
        /// HISTORY_INSERT_ERROR carrying its message.
        /// </summary>
        private ResponseStatus InsertGB26MP(List<DclDto> filteredList)
        {
            string strQuery = "";
            bool semi = true;
            int iResult = -1;
            ResponseStatus result = ResponseStatus.SUCCESS;
            DataTable dt = new DataTable();
            try
            {
                ArrayList arrList = new ArrayList();

                #region GB26MP
                strQuery = "";
                strQuery += " INSERT INTO SLDBLIB.GB26MP" + Environment.NewLine;
                strQuery += "    ( B26JSDT, B26JSNO, B26GSCD, B26CHCD, B26IDAT," + Environment.NewLine;
                strQuery += "      B26ITIM, B26ISAB, B26FIL3  )" + Environment.NewLine;
                strQuery += " VALUES " + Environment.NewLine;
                // Rows are appended for every entry with no chunking, so one statement carries all
                // of them.
                for (int i = 0; i < filteredList.Count; i++)
                {
                    DclDto item = filteredList[i];
                    if (semi == false)
                    {
                        strQuery += " , ";
                    }
                    semi = false;

                    strQuery += "        ( " + Environment.NewLine;
                    // B26IDAT and B26ITIM are built on the server. Characters 1-4, 6-7 and 9-10 of
                    // the date text and 1-2, 4-5 and 7-8 of the time text are joined, which drops
                    // the separators: YYYY-MM-DD becomes YYYYMMDD.
                    strQuery += "          ?,?,?,?,SUBSTR(CHAR(CURRENT DATE),1,4) || SUBSTR(CHAR(CURRENT DATE),6,2) || SUBSTR(CHAR(CURRENT DATE),9,2)," + Environment.NewLine;
                    strQuery += "          SUBSTR(CHAR(CURRENT time),1,2) || SUBSTR(CHAR(CURRENT time),4,2) || SUBSTR(CHAR(CURRENT time),7,2),?, ? ) " + Environment.NewLine;

                    // Six values per row, in placeholder order: JSDT, JSNO, GSCD for B26GSCD, GSCD
                    // again for B26CHCD, an empty B26ISAB, and NEW for B26FIL3. The names repeat
                    // within a row, so the list order has to match the order of the ? marks.
                    arrList.Add(new OdbcParameter(string.Format("param{0}", i + 1), System.Data.Odbc.OdbcType.VarChar, 13) { Value = item.JSDT });
                    arrList.Add(new OdbcParameter(string.Format("param{0}", i + 1), System.Data.Odbc.OdbcType.VarChar, 8) { Value = item.JSNO });
                    arrList.Add(new OdbcParameter(string.Format("param{0}", i + 1), System.Data.Odbc.OdbcType.VarChar, 5) { Value = item.GSCD });
                    arrList.Add(new OdbcParameter(string.Format("param{0}", i + 1), System.Data.Odbc.OdbcType.VarChar, 5) { Value = item.GSCD });
                    arrList.Add(new OdbcParameter(string.Format("param{0}", i + 1), System.Data.Odbc.OdbcType.VarChar, 6) { Value = "" });

                    arrList.Add(new OdbcParameter(string.Format("param{0}", i + 1), System.Data.Odbc.OdbcType.VarChar, 10) { Value = "NEW" });

                }
                if (semi == false)
                {
                    iResult = CommonDP.clsOLEDB.ExecuteNonQuery(strQuery, arrList);

                    // Only a negative result counts as failure here; zero inserted rows still
                    // passes as success.
                    if (iResult < 0)
                    {
                        result = ResponseStatus.HISTORY_INSERT_ERROR.WithLog("Insert GB26MP 0 Row");
                        
                    }
                }
                #endregion

                return result;
            }
            catch (Exception ex)
            {
                result = ResponseStatus.HISTORY_INSERT_ERROR;
                logger.Error("[ERR] : " + ex.Message);
                logger.Error("[SQL] : " + strQuery);
                logger.Error(result.Message);
                logger.Error("");
                return result.WithLog(ex.Message);
            }
        }
        /// <summary>
        /// Deletes GB26MP rows whose B26JSDT, B26JSNO and B26CHCD match any entry's JSDT, JSNO and
        /// GSCD, in one statement of OR-ed conditions. Because the insert also writes GSCD into
        /// B26CHCD, this removes the rows an earlier insert wrote for the same entries. An empty
        /// list skips the statement, which would otherwise end in a bare WHERE, and returns
        /// SUCCESS.
        /// </summary>
        private ResponseStatus DeleteGB26MP(List<DclDto> filteredList)
        {
            string strQuery = "";
            int iResult = -1;
            bool semi = true;
            ResponseStatus result = ResponseStatus.SUCCESS;
            try
            {
                ArrayList arrList = new ArrayList();

                #region GB26MP
                strQuery = "";
                strQuery += " DELETE FROM SLDBLIB.GB26MP WHERE " + Environment.NewLine;
                for (int i = 0; i < filteredList.Count; i++)
                {
                    DclDto item = filteredList[i];
                    if (semi == false)
                    {
                        strQuery += " OR ";
                    }
                    semi = false;
                    // Three placeholders per entry, so n entries send 3n parameters in the order
                    // JSDT, JSNO, GSCD.
                    strQuery += " (B26JSDT = ? AND B26JSNO = ? AND B26CHCD = ?) " + Environment.NewLine;

                    arrList.Add(new OdbcParameter(string.Format("param{0}", i + 1), System.Data.Odbc.OdbcType.VarChar, 8) { Value = item.JSDT });
                    arrList.Add(new OdbcParameter(string.Format("param{0}", i + 1), System.Data.Odbc.OdbcType.VarChar, 5) { Value = item.JSNO });
                    arrList.Add(new OdbcParameter(string.Format("param{0}", i + 1), System.Data.Odbc.OdbcType.VarChar, 5) { Value = item.GSCD });

                }
                if (semi == false)
                {
                    iResult = CommonDP.clsOLEDB.ExecuteNonQuery(strQuery, arrList);
                    // Zero deleted rows is normal for entries sent for the first time and counts
                    // as success; only a negative result is an error.
                    if (iResult < 0)
                    {
                        result = ResponseStatus.HISTORY_DELETE_ERROR.WithLog("Delete GB26MP 0 Row");
                    }
                }
                #endregion

                return result;
            }
            catch (Exception ex)
            {
                result = ResponseStatus.HISTORY_DELETE_ERROR;
                logger.Error("[ERR] : " + ex.Message);
                logger.Error("[SQL] : " + strQuery);
                logger.Error(result.Message);
                logger.Error("");
                return result.WithLog(ex.Message);
            }
        }
        //전체 전송
        public ResponseStatus CheckList(
            List<DclDto> checkedList,
            DclDtoList dto)
        {
            // Inserts one LabOutResult row for every checked entry in a single statement, with no
            // existence check, no grouping and without beginning a transaction; dto is used only
            // for its serverInfo when a connection is needed. The result goes through
            // ConvertStatus, so an empty list returns LabOutResult_INSERT_ERROR. On an exception
            // the message goes to msErrorB.
            int iResult = -1;
            List<OleDbParameter> parameters = new List<OleDbParameter>();

            ResponseStatus status;

            #region LabOutResult
            try
            {
                // Reconnects the same way OrderInsertDCL does, and a connection failure throws
                // into the catch.
                if (oleDbCn == null) { Connection(dto.serverInfo); }
                if (oleDbCn.State != ConnectionState.Open) { Connection(dto.serverInfo); }
                oleDbCmd.Connection = oleDbCn;
                oleDbCmd.CommandType = CommandType.Text;


                #region LabOutResult

                string strQuery = "";
                bool semi = true;
                DataTable dt = new DataTable();

                strQuery = "";
                strQuery += " INSERT INTO LabOutResult( " + Environment.NewLine;
                strQuery += "                      CenterCode,    LabOutDate,         LabOutNo,     OrderCode,    TestCode, " + Environment.NewLine;
                strQuery += "                      TestSubCode,   TestSubDisplayName, InsureCode,   SystemUniqID " + Environment.NewLine;
                strQuery += "                      ) VALUES " + Environment.NewLine;

                for (int i = 0; i < checkedList.Count; i++)
                {
                    if (semi == false)
                    {
                        strQuery += ", ";
                    }
                    semi = false;

                    strQuery += "        ( ?, ?, ?, ?, ?, " + Environment.NewLine;
                    strQuery += "           ?, ?, ?, ? ) " + Environment.NewLine;

                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = checkedList[i].CenterCode });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = checkedList[i].JSDT });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = checkedList[i].JSDT + checkedList[i].JSNO });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = checkedList[i].YYCD });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = checkedList[i].GSCD });

                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = checkedList[i].ATCD });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = checkedList[i].GSNM });
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = checkedList[i].BOGI });
                    // Writes the same values InsertResult writes for each checked entry, including
                    // the SystemUniqID built from GSCD and ATCD.
                    parameters.Add(new OleDbParameter("param" + (parameters.Count + 1).ToString(), OleDbType.VarChar) { Value = (checkedList[i].JSDT + "-" + checkedList[i].JSNO + "-" + checkedList[i].GSCD + checkedList[i].ATCD) });

                }
                if (semi == false)
                {
                    oleDbCmd.Parameters.Clear();
                    oleDbCmd.Parameters.AddRange(parameters.ToArray());
                    oleDbCmd.CommandText = strQuery;
                    iResult = oleDbCmd.ExecuteNonQuery();
                }

                #endregion

                // The connection is closed only on this success path; the finally block disposes
                // only the command.
                oleDbCn.Close();
                status = ConvertStatus(iResult, ResponseStatus.LabOutResult_INSERT_ERROR);
                return status;
            }
            catch (Exception ex)
            {
                msErrorB = ex.Message;
                return ResponseStatus.LabOutResult_INSERT_ERROR;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
            #endregion
        }

        /// <summary>
        /// Counts, per LabOutNo, how many entries carry each GSCD and compares that with the
        /// required count in gscdList. Only GSCDs that both appear under that LabOutNo and are
        /// listed in gscdList are checked, so a listed GSCD that is absent is not reported. Any
        /// mismatches go to InsertSendLog, whose status this method does not return.
        /// </summary>
        public void CheckMatched(List<DclDto> dtoList, Dictionary<string, int> gscdList, List<string> serverInfo)
        {
            Dictionary<string, List<string>> groupDic = new Dictionary<string, List<string>>();

            foreach (var item in dtoList)
            {
                // The key is JSDT and JSNO joined, the same LabOutNo the LabOut tables use.
                string labOutNo = item.JSDT + item.JSNO;
                if (!groupDic.ContainsKey(labOutNo))
                    groupDic.Add(labOutNo, new List<string>());

                groupDic[labOutNo].Add(item.GSCD);
            }
            // Example: entries under D1 and 7 with GSCD A, A and B give D17 mapped to {A: 2, B:
            // 1}.
            var groupedDic = groupDic.ToDictionary(
                kv => kv.Key,
                kv => kv.Value
                        .GroupBy(gscd => gscd) // GSCD로 그룹화
                        .ToDictionary(
                            g => g.Key,        // GSCD
                            g => g.Count()     // 각 GSCD 개수
                        )
            );


            // Each tuple keeps the required count from gscdList and the count found in the batch.
            var mismatches = new List<(string LabOutNo, string gscd, int expectedCount, int actualCount)>();

            foreach (var kv in groupedDic)
            {
                string labOutNo = kv.Key;         // JSNO
                var gscdCounts = kv.Value;        // 해당 JSNO에 대한 GSCD 개수

                foreach (var entry in gscdList) // gscdList의 목표 개수와 비교
                {
                    string gscd = entry.Key;
                    int requiredCount = entry.Value;

                    // With gscdList {A: 3}, an A count of 2 under D17 records (D17, A, 3, 2); B is
                    // skipped because it is not listed.
                    if (gscdCounts.TryGetValue(gscd, out int actualCount))
                    {
                        if (actualCount != requiredCount)
                        {
                            mismatches.Add((labOutNo, gscd, requiredCount, actualCount));
                        }
                    }
                }
            }
            // InsertSendLog is called only when there is at least one mismatch, so its WHERE
            // clause always gets a condition.
            if (mismatches.Any())
                InsertSendLog(mismatches, serverInfo);

        }

        /// <summary>
        /// Re-counts each mismatched (JSDT, JSNO, GSCD) in GC01MP and writes a GB26CP row for each
        /// group whose stored count differs from the count in the batch. It returns SUCCESS when
        /// rows were inserted or every count matched. It returns GB26CP_INSERT_ERROR when GC01MP
        /// returned no rows, when the insert reported zero rows, or when an exception occurred.
        /// </summary>
        private ResponseStatus InsertSendLog(List<(string LabOutNo, string gscd, int expectedCount, int actualCount)> insertList, List<string> serverInfo)
        {
            ArrayList arrList = new ArrayList();
            ResponseStatus status;
            int iResult = -1;

            try
            {
                string strQuery = "";
                bool semi = true;
                DataTable dt = new DataTable();


                strQuery = "";
                strQuery += " SELECT C01JSDT, C01JSNO, C01GSCD, COUNT(*) AS ROW_CNT FROM SLDBLIB.GC01MP " + Environment.NewLine;
                strQuery += " WHERE                " + Environment.NewLine;
                strQuery += "                      " + Environment.NewLine;

                List<string> conditions = new List<string>();
                for (int i = 0; i < insertList.Count; i++)
                {
                    // LabOutNo is split back into JSDT, its first eight characters, and JSNO, the
                    // rest; a LabOutNo shorter than eight characters throws and ends in the catch.
                    string jsdt = insertList[i].LabOutNo.Substring(0, 8);
                    string jsno = insertList[i].LabOutNo.Substring(8);

                    // Values go into the SQL text as quoted literals, with single quotes doubled
                    // by EscapeLiteral, rather than as parameters.
                    string condition = $"(C01JSDT = '{EscapeLiteral(jsdt)}' AND C01JSNO = '{EscapeLiteral(jsno)}'  AND C01GSCD = '{EscapeLiteral(insertList[i].gscd)}') ";

                    conditions.Add(condition);

                }
                if (conditions.Any())
                {
                    strQuery += " ( ";
                    strQuery += string.Join(" OR ", conditions);
                    strQuery += " ) ";
                    // Grouping gives one ROW_CNT for each (JSDT, JSNO, GSCD) that matched a
                    // condition.
                    strQuery += " GROUP BY C01JSDT, C01JSNO, C01GSCD";

                }

                // This select runs through CommonDP.clsOLEDB, not the shared OLE DB command.
                dt = CommonDP.clsOLEDB.DbExcute(strQuery);
                string C01GSCD = "";
                // When GC01MP returned no rows, nothing is inserted and iResult stays -1.
                if (dt.Rows.Count > 0)
                {
                    var filteredList = new List<(string JSDT, string JSNO, string GSCD, int Count)>();

                    foreach (DataRow row in dt.Rows)
                    {
                        C01GSCD = row["C01GSCD"].ToString();
                        // The lookup matches the row's own receipt (LabOutNo) and GSCD, so orders
                        // that share a GSCD are each compared against their own count.
                        int expectedCount = insertList.Where(item => item.LabOutNo == row["C01JSDT"].ToString().Trim() + row["C01JSNO"].ToString().Trim() && item.gscd == C01GSCD).Select(item => item.actualCount).FirstOrDefault();

                        // ROW_CNT is compared with the batch's count, which the lookup stores in
                        // expectedCount; FirstOrDefault yields 0 when no tuple matches. Example:
                        // if the batch had 2 entries of A under D17 and GC01MP counts 3, a row
                        // with S (2) is logged; if GC01MP also counts 2, nothing is logged.
                        if (int.Parse(row["ROW_CNT"].ToString()) != expectedCount)
                        {
                            filteredList.Add((row["C01JSDT"].ToString(), row["C01JSNO"].ToString(), C01GSCD, expectedCount));
                        }
                    }

                    if (filteredList.Any())
                    {
                        strQuery = "";
                        strQuery += " INSERT INTO SLDBLIB.GB26CP  ( " + Environment.NewLine;
                        strQuery += "                      B26JSDT,    B26JSNO,      B26GSCD,      B26SMSG,     B26EMSG,   B26FIL3  ) " + Environment.NewLine;
                        strQuery += "                      VALUES " + Environment.NewLine;

                        for (int i = 0; i < filteredList.Count; i++)
                        {
                            if (semi == false)
                            {
                                strQuery += ", ";
                            }
                            semi = false;
                            strQuery += " ( ?, ?, ?, ?, ?, ? ) " + Environment.NewLine;

                            // Six values per row, in placeholder order: the trimmed JSDT, JSNO and
                            // GSCD, the text S (n) with the batch count, the
                            // DCL_NOT_MATCHED_ATCD_CNT message, and NEW. The list order must match
                            // the ? marks.
                            arrList.Add(new OdbcParameter("param" + (arrList.Count).ToString(), System.Data.Odbc.OdbcType.VarChar) { Value = filteredList[i].JSDT.Trim() });
                            arrList.Add(new OdbcParameter("param" + (arrList.Count + 1).ToString(), System.Data.Odbc.OdbcType.VarChar) { Value = filteredList[i].JSNO.Trim() });
                            arrList.Add(new OdbcParameter("param" + (arrList.Count + 2).ToString(), System.Data.Odbc.OdbcType.VarChar) { Value = filteredList[i].GSCD.Trim() });
                            arrList.Add(new OdbcParameter("param" + (arrList.Count + 3).ToString(), System.Data.Odbc.OdbcType.VarChar) { Value = "S (" + filteredList[i].Count + ")" });
                            arrList.Add(new OdbcParameter("param" + (arrList.Count + 4).ToString(), System.Data.Odbc.OdbcType.VarChar) { Value =  ResponseStatus.DCL_NOT_MATCHED_ATCD_CNT.Message.Trim() });
                            arrList.Add(new OdbcParameter("param" + (arrList.Count + 4).ToString(), System.Data.Odbc.OdbcType.VarChar) { Value = "NEW" });
                        }

                        if (semi == false)
                        {
                            iResult = CommonDP.clsOLEDB.ExecuteNonQuery(strQuery, arrList);
                        }
                    }
                    else
                    { 
                        // When every re-counted group matched, nothing is inserted and iResult is
                        // set to 1 so that ConvertStatus reports success.
                        iResult = 1; 
                    }

                }

                // If GC01MP returned no rows, iResult is still -1 here and the error status is
                // returned.
                status = ConvertStatus(iResult, ResponseStatus.GB26CP_INSERT_ERROR);
                return status;
            }
            catch (Exception ex)
            {
                msErrorB = ex.Message;
                return ResponseStatus.GB26CP_INSERT_ERROR;
            }
            finally
            {
                oleDbCmd.Dispose();
            }
        }
        /// <summary>
        /// Loads, for each A04GSCD that GA03MP lists with A03USYN = 'Y' and A03FIL2 = '11304', how
        /// many GA04MP rows it has into dclDtoList.gscdList as a trimmed code mapped to its count,
        /// and returns the same list object. gscdList must already exist. Dictionary.Add throws on
        /// a repeated code, so calling this twice on the same list fails at the first code it adds
        /// again.
        /// </summary>
        public DclDtoList GetGSCDList(DclDtoList dclDtoList)    // 대표성을 띄는 항목
        {
            string strQuery = "";
            strQuery += "  SELECT A04GSCD, COUNT(A04GSCD) AS CNT  ";
            strQuery += "  FROM SLDBLIB.GA04MP                    ";
            strQuery += "  WHERE A04GSCD IN                       ";
            strQuery += "  (                                      ";
            strQuery += "    SELECT A03GSCD                       ";            
            strQuery += "      FROM SLDBLIB.GA03MP                ";           
            strQuery += "     WHERE A03USYN = 'Y'                 ";
            strQuery += "       AND A03FIL2 ='11304'              ";
            strQuery += "  )                                      ";            
            strQuery += "  GROUP BY A04GSCD                       ";

            // Runs on CommonDP.clsOLEDB rather than oleDbCn, so no connection opened by
            // OrderInsertDCL is needed.
            DataTable resultDt = CommonDP.clsOLEDB.DbExcute(strQuery);

            foreach (DataRow row in resultDt.Rows)
            {
                // Example: three GA04MP rows with code A add the entry A mapped to 3, and
                // CheckMatched then expects three A entries under each LabOutNo that has any.
                dclDtoList.gscdList.Add(row["A04GSCD"].ToString().Trim(), int.Parse(row["CNT"]?.ToString().Trim()));
            }

            return dclDtoList;
        }   

        /// <summary>
        /// Any positive affected-row count is success; both 0 and the -1 left by a skipped
        /// statement map to errorStatus.
        /// </summary>
        private ResponseStatus ConvertStatus(int iResult, ResponseStatus errorStatus)
        {
            if (iResult > 0)
            {
                return ResponseStatus.SUCCESS;
            }
            else
            {
                return errorStatus;
            }
        }

        /// <summary>
        /// Holds the full message of the last exception caught in InsertPatient, InsertOrder,
        /// InsertTest or InsertResult; nothing resets it between calls.
        /// </summary>
        public static string msError = "";
        /// <summary>
        /// Holds the last exception message caught in CheckList or InsertSendLog.
        /// </summary>
        public static string msErrorB = "";
        /// <summary>
        /// The insert methods declare a local msSql, which hides this field inside them.
        /// </summary>
        public static string msSql = "";
        public static string msServer = "";
        public static string msServerPort = "";
        public static string msServerID = "";
        public static string msServerPwd = "";
        public static string msCatalog = "";

        /// <summary>
        /// A log4net logger named after this class; only the GB26MP history methods write to it.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The single command every OLE DB query here runs on. Each use clears its parameters and
        /// replaces CommandText, and OrderInsertDCL binds it to the connection and the transaction.
        /// </summary>
        public static OleDbCommand oleDbCmd = new OleDbCommand();


        /// <summary>
        /// Returns an empty string for null or empty input, otherwise at most maxLength leading
        /// characters: a 45-character message with a limit of 30 keeps its first 30.
        /// </summary>
        private static string TruncateOrEmpty(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, and turns
        /// null into an empty string: O'K becomes O''K.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// The index only names the parameter; its position in the collection decides which ? it
        /// fills. Null becomes an empty string, so a missing field is compared as '' rather than as
        /// NULL.
        /// </summary>
        private static OleDbParameter TextParam(int index, string value)
        {
            return new OleDbParameter("param" + index.ToString(), OleDbType.VarChar) { Value = value ?? "" };
        }

        #region ERROR-HANDLING
        /// <summary>
        /// For a failed status, writes an error row to GB26CP through CommonDP.clsOLEDB, then rolls
        /// back the transaction and closes oleDbCn. A successful status passes through untouched,
        /// and the status passed in is always the one returned.
        /// </summary>
        private ResponseStatus failHandler(ResponseStatus status, OleDbTransaction transaction)
        {

            if (!status.IsSuccess)
            {
                Random random = new Random();
                int iGSEQ;
                // Random.Next excludes its upper bound, so B26ATCD gets a value from 100 to 99999.
                iGSEQ = random.Next(100, 100000);
                string sSql = "";
                sSql += "  INSERT INTO SLDBLIB.GB26CP                                                                            ";
                sSql += "   ( B26JSDT, B26JSNO, B26GSCD, B26ATCD, B26EMSG, B26FIL3, B26IDAT, B26ITIM )                           ";
                sSql += "  VALUES                                                                                                ";
                sSql += "  (                                                                                                     ";
                // B26JSDT takes the client's date as yyyyMMdd, while B26IDAT and B26ITIM take the
                // server's date and time; JSNO is ERR and GSCD is LOG.
                sSql += "   '" + DateTime.Now.ToString("yyyyMMdd") + "',                                                              ";
                sSql += "   'ERR',                                                                                              ";
                sSql += "   'LOG',                                                                                              ";
                sSql += string.Format("   '{0}',                                                                                   ", iGSEQ);
                sSql += "   ?,                                                                                                  ";
                sSql += "   ?,                                                                                                  ";
                sSql += "    SUBSTR(CHAR(CURRENT DATE),1,4) || SUBSTR(CHAR(CURRENT DATE),6,2) || SUBSTR(CHAR(CURRENT DATE),9,2), ";
                sSql += "    SUBSTR(CHAR(CURRENT time),1,2) || SUBSTR(CHAR(CURRENT time),4,2) || SUBSTR(CHAR(CURRENT time),7,2)  ";
                sSql += "  )                                                                                                     ";

                ArrayList arrList = new ArrayList();
                // Log, which the shown callers cut to 30 characters, goes to B26EMSG, and the
                // status message goes to B26FIL3.
                arrList.Add(new OdbcParameter("param1", System.Data.Odbc.OdbcType.VarChar) { Value = status.Log ?? "" });
                arrList.Add(new OdbcParameter("param2", System.Data.Odbc.OdbcType.VarChar) { Value = status.Message ?? "" });

                // The log row is written before the rollback and through CommonDP rather than the
                // given transaction. If this call throws, Rollback and Close are skipped and the
                // exception leaves the calling insert method's catch.
                CommonDP.clsOLEDB.ExecuteNonQuery(sSql, arrList);
                // After the rollback the connection is closed, so OrderInsertDCL's finally block
                // finds nothing open.
                transaction.Rollback();
                oleDbCn.Close();

            }

            return status;
        }
        #endregion
    }
}

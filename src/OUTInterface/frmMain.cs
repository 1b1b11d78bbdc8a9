/*
 * Main form of an interface service that pulls finished results from many outside institution
 * systems and sends receipt data to a remote pathology HTTP service. A timer walks every row of
 * spdCucdList. For each row, sbGetResultData copies that row's connection settings into the
 * matching static clsOCS_* class with sbSetOutServer, fetches pending results, saves each one to
 * the local database and marks it back at the source with fnUpdateResultStatus. The remote service
 * is used in two styles. The /Data endpoints rely on a shared cookie session opened by tryLogIn.
 * The /api/v1 endpoints need the bearer token, code map and doctor table that GetAuthority loads,
 * and these must exist before createNewOrder or the result parser runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using InstituteInterface.NewClient.Models;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Threading.Tasks;

namespace OUTInterface
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// frmMain_Load configures log4net from log4net.config in the startup folder before this
        /// logger's first Info call.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Separator lines written to txtError and the log to mark the start and end of a polling
        /// pass.
        /// </summary>
        string msLineBoldDep = "==========================================================================================";
        string msLineDep = "------------------------------------------------------------------------------------------";

        /// <summary>
        /// Bearer token for the /api/v1 calls. An empty string means "not logged in". Only
        /// GetAuthority writes it, through its ref parameter, and it sets it back to empty when
        /// loading fails.
        /// </summary>
        string _token = "";
        /// <summary>
        /// Base address for the /api/v1 calls. It reads the same setting as msQuataliaServer, and
        /// each path is appended to it as-is with its own leading slash.
        /// </summary>
        string _endpoint = Properties.Settings.Default.QuataliaServer;
        System.Threading.Thread _thread;
        /// <summary>
        /// Shared client for the /Data endpoints, created once by tryLogIn. Reusing it with the
        /// same HttpClientHandler keeps the handler's cookie session alive between the login call
        /// and later requests.
        /// </summary>
        HttpClient client;
        HttpClientHandler handler;

        /// <summary>
        /// mbIsTimerRun is checked in timer1_Tick to skip a polling pass. miTimerSecond is used as
        /// a millisecond interval, both for timer1.Interval and for AddMilliseconds.
        /// </summary>
        bool mbCallException = false;
        bool mbIsTimerRun = false;
        int miTimerSecond = 0;
        DateTime mdtNextTime = DateTime.Now;
        /// <summary>
        /// Filled in frmMain_Load. When the host has several IPv4 addresses, the last one in the
        /// list is kept.
        /// </summary>
        string msIP = "";
        string msImagePath = Properties.Settings.Default.ImagePath;
        /// <summary>
        /// SQL text that the last clsOCS_* getResult call exposed through its msSql field.
        /// </summary>
        string msOcsSQL = "";

        string msQuataliaServer = Properties.Settings.Default.QuataliaServer;
        string msQuataliaLoginID = Properties.Settings.Default.QuataliaLoginID;
        string msQuataliaLoginPW = Properties.Settings.Default.QuataliaLoginPW;
        /// <summary>
        /// Scratch buffer for the note block of the TEXT column, rebuilt for each record.
        /// msQuataliaError holds the last error text from the send methods, and msUrlQuatalia holds
        /// the last query URL built by sbGetResultQuatalia.
        /// </summary>
        string msNoteQuatalia = "";
        string msQuataliaError = "";
        string msUrlQuatalia = "";
        /// <summary>
        /// Doctor table with id, name, boardno, licenseno, ConfirmerCode and TesterCode columns. It
        /// stays empty until GetAuthority succeeds, and the parser looks up result signers in it by
        /// id.
        /// </summary>
        DataTable QuataliaDOCInf = new DataTable();
        /// <summary>
        /// Maps each ExamCode from /api/v1/refdb to that row's values in every column after column
        /// 0. createNewOrder reads elements 0, 1 and 3, which are refdb columns 1, 2 and 4.
        /// </summary>
        Dictionary<string, string[]> DicBogi = new Dictionary<string, string[]>();

        public frmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Parses msQuataliaServer on every access and returns null on a malformed address. A
        /// failed parse appends an error line each time, so a method that reads this property
        /// several times can log several lines.
        /// </summary>
        Uri serverUri
        {
            get
            {
                Uri uri = null;
                try
                {
                    uri = new Uri(msQuataliaServer);
                }
                catch
                {
                    txtError.AppendText($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm")}] 한미 서비스 주소가 올바르지 않습니다." + Environment.NewLine);
                }
                return uri;
            }
        }

        /// <summary>
        /// Maps receipt fields one-to-one onto a Slip for the /Data/Slips POST. Only ReceiptNumber,
        /// Sex and ResidentRegistrationNumber are converted rather than copied.
        /// </summary>
        private Slip createNewTestSlip(
            string rsJSDT, string rsJSNO, string rsGSNM, string rsCHNO, string rsPTNM, string rsJNO1, string rsJNO2, string rsSEXX, string rsAGEE,
            string rsCUNM, string rsBOGI, string rsExamCode, string rsSalesRep, string rsSalesOfficeName, string rsExamClassification)
        {
            Slip newSlip = new Slip();

            newSlip.ReceiptDate = rsJSDT;
            // rsJSNO must be numeric. For example "00123" becomes 123, and a non-numeric value
            // throws FormatException, which sbSendDateQuatalia catches and turns into -1.
            double jsno = double.Parse(rsJSNO);

            newSlip.ReceiptNumber = jsno;
            newSlip.HospitalName = rsCUNM;
            newSlip.PatientName = rsPTNM;
            newSlip.ChartNumber = rsCHNO;
            // Set only when at least one half is non-empty. "800101" with an empty second half
            // gives "800101-", and two empty halves leave the property unset.
            if (rsJNO1 != "" || rsJNO2 != "")
            {
                newSlip.ResidentRegistrationNumber = rsJNO1 + "-" + rsJNO2;
            }
            // Only exact "M" and "F" are recognised. Any other value, including "m" or an empty
            // string, becomes "3".
            if (rsSEXX == "M")
            {
                newSlip.Sex = "1";//"남",
            }
            else if (rsSEXX == "F")
            {
                newSlip.Sex = "2";// 여
            }
            else
            {
                newSlip.Sex = "3";// 모름
            }
            newSlip.Age = rsAGEE;
            newSlip.InsuranceCode = rsBOGI;

            newSlip.ExamCode = rsExamCode;
            newSlip.InsuranceCodeDescription = rsGSNM;

            newSlip.SalesRep = rsSalesRep;
            newSlip.SalesOfficeName = rsSalesOfficeName;
            newSlip.ExamClassification = rsExamClassification;
            return newSlip;
        }

        /// <summary>
        /// Reads the response body and, for application/json bodies only, reparses it as indented
        /// text with literal \r\n escapes turned into real line breaks. Empty or whitespace bodies
        /// are left alone.
        /// </summary>
        private async Task logResponseContent(HttpResponseMessage resp)
        {
            var cont = await resp.Content.ReadAsStringAsync();
            string result = "";
            if (!string.IsNullOrWhiteSpace(cont))
            {
                if (resp.Content.Headers.ContentType.MediaType == "application/json")
                {
                    result = JsonConvert.DeserializeObject(cont).ToString();
                    result = result.Replace("\\r\\n", "\r\n");
                }
            }
        }
        /// <summary>
        /// Treats any status from 200 to 299 as success and returns false. For any other status,
        /// such as 404, it reads the body through logResponseContent and returns true.
        /// </summary>
        private async Task<bool> hasServerErrorAsync(HttpResponseMessage resp)
        {
            var sCode = (int)resp.StatusCode;
            if (200 <= sCode && sCode <= 299) return false;
            await logResponseContent(resp);
            return true;
        }
        /// <summary>
        /// Returns true when the shared session is already logged in, or when a fresh /Data/LogIn
        /// call succeeds. It returns false on any non-2xx status or when the server's Value field
        /// is false.
        /// </summary>
        private async Task<bool> tryLogIn()
        {
            // Lazy creation ties the session to this one client. Every later /Data call must go
            // through the same client to keep the login.
            if (client == null)
            {
                handler = new HttpClientHandler();
                client = new HttpClient(handler);
            }
            string reqUri = serverUri + "/Data/IsLoggedIn";
            var resp = await client.PostAsync(reqUri, null);
            var hasErr = await hasServerErrorAsync(resp);
            if (hasErr) return false;
            var cont = await resp.Content.ReadAsStringAsync();
            ResultSingle<bool> result = JsonConvert.DeserializeObject<ResultSingle<bool>>(cont);
            var isLoggedIn = result.Value;

            // An open session skips the login POST entirely, so repeated calls normally cost one
            // request.
            if (isLoggedIn) return true;

            // The /Data login uses the InstituteId and Password settings, not msQuataliaLoginID
            // and msQuataliaLoginPW, which only GetAuthority uses.
            string iid = Properties.Settings.Default.InstituteId;
            string pwd = Properties.Settings.Default.Password;
            var loginInfo = new { InstituteId = iid, Password = pwd };
            var jsonToSend = JsonConvert.SerializeObject(loginInfo);
            var contToSend = new StringContent(jsonToSend, Encoding.UTF8, "application/json");

            reqUri = serverUri + "/Data/LogIn";
            resp = await client.PostAsync(reqUri, contToSend);
            hasErr = await hasServerErrorAsync(resp);
            if (hasErr) return false;
            cont = await resp.Content.ReadAsStringAsync();
            result = JsonConvert.DeserializeObject<ResultSingle<bool>>(cont);
            return result.Value;
        }

        /// <summary>
        /// Queries /Data/DxResults and turns each DxResult into a row whose columns follow the tags
        /// of spdResult's columns. It returns an empty, column-less table when the address is
        /// invalid, login fails, the receipt number can't be converted or the status is not 2xx.
        /// </summary>
        private async Task<DataTable> sbGetResultQuatalia(string rsDATE, string rsJSNO)
        {
            if (serverUri == null) return new DataTable();

            try
            {
                if (!await tryLogIn()) return new DataTable();
                var uri = serverUri + "Data/DxResults";
                // With both arguments empty it runs in range mode: signed results (Sign eq '1')
                // reported from 30 days before the dtpREDTS date up to that date.
                if (rsDATE == "" && rsJSNO == "")
                {
                    uri += "?$filter=ReportedDate ge '" + dtpREDTS.Value.AddDays(-30).ToString("yyyy-MM-dd") + "' and ReportedDate le '" + dtpREDTS.Value.ToString("yyyy-MM-dd") + "'  and Sign eq '1'";
                }
                else
                {
                    // The local receipt is converted to the remote receipt number first. With no
                    // conversion row, the user sees a message box and the method returns an empty
                    // table without calling the server.
                    DataTable dt1 = frmMain_BIZ.fnGetChangeQuataliaJabsuNo(rsDATE, rsJSNO);
                    string sQuataliaNo = "";
                    if (dt1.Rows.Count > 0)
                    {
                        sQuataliaNo = dt1.Rows[0][0].ToString();
                    }
                    else
                    {
                        sQuataliaNo = "";
                        MessageBox.Show("한미 ID 아닌것 같아요!! 변환가능한 번호가 아님");
                        return new DataTable();
                    }
                    // rsDATE must be an eight-character yyyyMMdd string, which Substring turns
                    // into yyyy-MM-dd. A shorter string throws ArgumentOutOfRangeException, which
                    // the outer catch reports.
                    uri += "?$filter=ReceiptDate eq '" + rsDATE.Substring(0, 4) + "-" +
                        rsDATE.Substring(4, 2) +
                        "-" +
                        rsDATE.Substring(6, 2) +
                        "'";
                    if (sQuataliaNo != "")
                    {
                        uri += " and ReceiptNumber eq '" + sQuataliaNo + "'";
                    }
                }

                // The URL is kept in msUrlQuatalia before the call, so it is available even if the
                // request fails.
                msUrlQuatalia = uri;
                var resp = await client.GetAsync(uri);

                string tmpResult = await resp.Content.ReadAsStringAsync();
                string result = null;
                // The body is parsed twice: once to test for a JSON null and once to get indented
                // text, which is then read as a ResultSet of DxResult.
                if (JsonConvert.DeserializeObject(tmpResult) != null) result = JsonConvert.DeserializeObject(tmpResult).ToString();
                int iCode = (int)resp.StatusCode;
                if (200 <= iCode && iCode <= 299)
                {
                    ResultSet<DxResult> rSet = JsonConvert.DeserializeObject<ResultSet<DxResult>>(result);
                    List<DxResult> records = rSet.Value;
                    DataTable dt = new DataTable();
                    // A column whose Tag is blank is named by its index, for example "7", so no
                    // case below matches it and it stays DBNull.
                    for (int i = 0; i < spdResult.winSpread_Sheet1.ColumnCount; i++)
                    {
                        if (spdResult.winSpread_Sheet1.Columns.Get(i).Tag.ToString().Trim() == "")
                        {
                            dt.Columns.Add(new DataColumn(i.ToString()));
                        }
                        else
                        {
                            dt.Columns.Add(new DataColumn(spdResult.winSpread_Sheet1.Columns.Get(i).Tag.ToString()));
                        }
                    }

                    if (records.Count > 0)
                    {
                        string[] separator = { "\r\n" };
                        string[] sTxt;
                        for (int i = 0; i < records.Count; i++)
                        {
                            DataRow r = dt.NewRow();
                            r.BeginEdit();
                            // z counts columns in step with the foreach, so the catch below can
                            // blank the column whose case failed without stopping the rest of the
                            // row.
                            int z = 0;
                            foreach (DataColumn c in dt.Columns)
                            {
                                try
                                {
                                    switch (c.ColumnName)
                                    {
                                        case "JSDT":
                                            r[c.ColumnName] = records[i].ReceiptDate.Replace("-", "");
                                            break;
                                        case "JSNO":
                                            // Keeps the last five characters, so "AB0012345"
                                            // becomes "12345". A ReceiptNumber shorter than five
                                            // characters throws, and the catch leaves the cell as
                                            // an empty string.
                                            r[c.ColumnName] = records[i].ReceiptNumber.Substring(records[i].ReceiptNumber.Length - 5, 5);
                                            break;
                                        case "GSCD":
                                            r[c.ColumnName] = records[i].ExamCode;
                                            break;
                                        case "ATCD":
                                            r[c.ColumnName] = "";
                                            break;
                                        case "BSCD":
                                            r[c.ColumnName] = "";
                                            break;
                                        case "CUCD":
                                            r[c.ColumnName] = "";
                                            break;
                                        case "PTNM":
                                            r[c.ColumnName] = records[i].PatientName;
                                            break;
                                        case "CUNM":
                                            r[c.ColumnName] = records[i].HospitalName;
                                            break;
                                        case "JJNO":
                                            r[c.ColumnName] = records[i].PathologyNumber;
                                            break;
                                        case "CHNO":
                                            r[c.ColumnName] = records[i].ChartNumber;
                                            break;
                                        // Builds the report text: pathology number, then the
                                        // GROSS, MICROSCOPIC and DIAGNOSIS sections, then the note
                                        // with the signer line and fixed contact lines.
                                        case "TEXT":
                                            // The signer is looked up by Signer1Id, and the last
                                            // matching row wins. Each match produces " name (
                                            // license / board ) "; with none, the default line.
                                            msNoteQuatalia = "";
                                            foreach (DataRow row in QuataliaDOCInf.Rows)
                                            {
                                                if (row["id"].ToString() == records[i].Signer1Id)
                                                {
                                                    msNoteQuatalia = " " + row["name"].ToString() +
                                                                 " ( " +
                                                               row["licenseno"].ToString() +
                                                               " / " +
                                                               row["boardno"].ToString() +
                                                               " ) ";
                                                }
                                            }

                                            if (msNoteQuatalia.Trim().Length == 0)
                                            {
                                                msNoteQuatalia = "\t병리전문의 : 홍길동 ( 00000 / 000 )";
                                            }
                                            msNoteQuatalia += Environment.NewLine + "\t\t결과문의 : 02-0000-0000 한미병리검사센터"
                                                                  + Environment.NewLine + "\t\t본진단은 삼광의료재단에서 한미병리검사센터에 위탁한 결과입니다."
                                                                  + Environment.NewLine + "\t\t검사를 완료하였습니다." + Environment.NewLine;

                                            // Splitting on "\r\n" and appending "\r\n" to every
                                            // piece rebuilds the same text with one extra trailing
                                            // line break. The first append starts from DBNull,
                                            // whose string form is empty.
                                            sTxt = (
                                                   " 병리번호 : " + records[i].PathologyNumber + "\r\n\r\n" +
                                                  "< GROSS >" + Environment.NewLine + records[i].Gross + Environment.NewLine + Environment.NewLine +
                                                  "< MICROSCOPIC >" + Environment.NewLine + records[i].Micro + Environment.NewLine + Environment.NewLine +
                                                  "< DIAGNOSIS >" + Environment.NewLine + records[i].Dx + Environment.NewLine + Environment.NewLine +
                                                  "< Note >" + Environment.NewLine + msNoteQuatalia + Environment.NewLine
                                                  ).Split(separator, StringSplitOptions.None);
                                            for (int xx = 0; xx < sTxt.Length; xx++)
                                            {
                                                r[c.ColumnName] = r[c.ColumnName] + sTxt[xx] + "\r\n";
                                            }
                                            break;
                                        case "REDT":
                                            r[c.ColumnName] = records[i].ReportedDate;
                                            break;
                                        case "RETM":
                                            r[c.ColumnName] = "";
                                            break;
                                        case "ERROR":
                                            r[c.ColumnName] = "";
                                            break;
                                        case "STATUS":
                                            r[c.ColumnName] = "";
                                            break;
                                        case "GBN":
                                            r[c.ColumnName] = "B";
                                            break;
                                        case "EXNO":
                                            // Puts the license number of the signer whose id
                                            // matches Signer1Id into EXNO. The last matching
                                            // doctor wins, and with no match the cell stays
                                            // DBNull, which reads as empty below.
                                            foreach (DataRow row in QuataliaDOCInf.Rows)
                                            {
                                                if (row["id"].ToString() == records[i].Signer1Id)
                                                {
                                                    r[c.ColumnName] = row["licenseno"].ToString();
                                                }
                                            }
                                            if (r[c.ColumnName].ToString().Trim().Length == 0)
                                            {
                                                msNoteQuatalia = "\t병리전문의 : 홍길동 ( 00000 / 000 )";
                                            }
                                            break;
                                    }
                                }
                                catch
                                {
                                    r[z] = "";
                                }
                                z++;
                            }
                            r.EndEdit();
                            dt.Rows.Add(r);
                        }
                    }

                    // With zero records the caller still gets the tag-named columns, just no rows.
                    return dt;
                }
                else
                {
                    return new DataTable();
                }
            }
            catch (Exception E)
            {
                // Every failure, including the rethrow path, reaches the caller as a plain
                // Exception that carries only the original message.
                throw new Exception(E.Message);
            }
        }
        /// <summary>
        /// Returns -99 when the address is bad or login fails, -2 when the slip POST is not 2xx, -1
        /// on any exception with the text in msQuataliaError, and 1 on success.
        /// </summary>
        private async Task<int> sbSendDateQuatalia(
            string rsJSDT, string rsJSNO, string rsGSNM, string rsCHNO, string rsPTNM, string rsJNO1, string rsJNO2, string rsSEXX, string rsAGEE,
            string rsCUNM, string rsBOGI, string rsExamCode, string rsSalesRep, string rsSalesOfficeName, string rsExamClassification)
        {
            if (serverUri == null) return -99;
            try
            {
                if (!await tryLogIn()) return -99;
                var uri = serverUri + "/Data/Slips";
                // ReceiptDate is quoted in the filter, but ReceiptNumber is inserted bare, so
                // rsJSNO must already be a valid literal.
                uri += "?$filter=ReceiptDate eq '" + rsJSDT + "'";
                uri += " and ReceiptNumber eq " + rsJSNO;
                var resp = await client.GetAsync(uri);
                string tmpResult = await resp.Content.ReadAsStringAsync();
                string result = null;
                if (JsonConvert.DeserializeObject(tmpResult) != null) result = JsonConvert.DeserializeObject(tmpResult).ToString();
                int iCode = (int)resp.StatusCode;
                // A non-2xx reply to this lookup does not stop the method; it goes on to build and
                // post the slip.
                if (200 <= iCode && iCode <= 299)
                {
                    ResultSet<Slip> rSet = JsonConvert.DeserializeObject<ResultSet<Slip>>(result);
                    List<Slip> records = rSet.Value;
                    if (records.Count > 0)
                    {
                    }
                }

                // createNewTestSlip runs inside the try, so a non-numeric rsJSNO ends up in the
                // catch and returns -1 with the exception text.
                Slip newSlip = createNewTestSlip(rsJSDT, rsJSNO, rsGSNM, rsCHNO, rsPTNM, rsJNO1, rsJNO2, rsSEXX, rsAGEE, rsCUNM, rsBOGI, rsExamCode, rsSalesRep, rsSalesOfficeName, rsExamClassification);
                string newSlipJson = JsonConvert.SerializeObject(newSlip);

                uri = serverUri + "/Data/Slips";
                var contToSend = new StringContent(newSlipJson, Encoding.UTF8, "application/json");
                resp = await client.PostAsync(uri, contToSend);
                // A non-2xx POST is reported as -2 before the body is read. Only exceptions and
                // the branch below set msQuataliaError.
                bool hasErr = await hasServerErrorAsync(resp);
                if (hasErr) return -2;
                tmpResult = await resp.Content.ReadAsStringAsync();
                result = null;
                if (JsonConvert.DeserializeObject(tmpResult) != null) result = JsonConvert.DeserializeObject(tmpResult).ToString();
                int sCode = (int)resp.StatusCode;
                if (200 <= sCode && sCode <= 299)
                {
                    Slip record = JsonConvert.DeserializeObject<Slip>(result);
                    return 1;
                }
                else
                {
                    msQuataliaError = uri + newSlipJson + Environment.NewLine + result;
                    return -1;
                }
            }
            catch (Exception E)
            {
                msQuataliaError = E.ToString();
                return -1;
            }
        }

        /// <summary>
        /// Because the caller passes ref _token, the assignment below writes the field itself,
        /// which is what lets the follow-up calls pass their _token check. Called with any other
        /// variable, those calls throw, the catch clears the token and keeps the message in
        /// msQuataliaError, and the method returns false.
        /// Also loads DicBogi and QuataliaDOCInf, which createNewOrder and the result parser rely
        /// on.
        /// </summary>
        private bool GetAuthority(ref string token, string username, string password)
        {
            try
            {
                string url = _endpoint + "/api/v1/auth/login";
                string json = JsonConvert.SerializeObject(new { username = username, password = password });
                using (HttpClient Hc = new HttpClient())
                {
                    // These ServicePointManager settings are static, so they stay in effect for
                    // later connections in the whole process, not only this login. The callback
                    // accepts a certificate only when it reports no policy errors.
                    ServicePointManager.Expect100Continue = true;
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    ServicePointManager.ServerCertificateValidationCallback =
                    delegate (object s, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
                    {
                        return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                    };
                    Hc.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var Content = new StringContent(json, Encoding.UTF8, "application/json");
                    // Blocks on .Result, so the calling thread waits for the login round trip.
                    var Response = Hc.PostAsync(url, Content).Result;
                    if (Response.IsSuccessStatusCode)
                    {
                        var ResponseData = Response.Content.ReadAsStringAsync().Result;
                        // The response must be a JSON object with an access_token field. If it is
                        // missing, an exception goes to the catch, which clears the token.
                        token = JObject.Parse(ResponseData)["access_token"].ToString();

                        // This call and GetDataByApiGetdoc check _token, so they only work once
                        // the token has been written through the ref parameter.
                        DataTable dt1 = GetDataByApiGet("/api/v1/refdb", new Dictionary<string, object>());

                        DicBogi = new Dictionary<string, string[]>();
                        // For duplicate ExamCode rows, the first row wins and later ones are
                        // ignored. A table with one column gives empty arrays.
                        for (int i = 0; i < dt1.Rows.Count; i++)
                        {
                            string s1 = dt1.Rows[i]["ExamCode"].ToString();
                            if (!DicBogi.ContainsKey(s1))
                            {
                                var kv = new string[dt1.Columns.Count - 1];
                                DicBogi[s1] = kv;
                                for (int j = 0; j < kv.Length; j++)
                                {
                                    kv[j] = dt1.Rows[i][j + 1].ToString();
                                }
                            }
                        }
                        // DicBogi has already been replaced at this point, so a failure loading
                        // doctors leaves the new code map in place but the token empty.
                        QuataliaDOCInf = GetDataByApiGetdoc("/api/v1/doctor");
                        return true;
                    }
                    else
                    {
                        // A non-success status returns false without touching the token the caller
                        // passed in.
                        return false;
                    }
                }
            }
            catch (Exception E)
            {
                // A failed load leaves no token behind, so the next call logs in again.
                token = "";
                msQuataliaError = E.Message;
            }
            return false;
        }


        /// <summary>
        /// Downloads the doctor list as a JSON array into a table with six fixed string columns,
        /// one row per element. An empty array gives the columns with no rows.
        /// </summary>
        private DataTable GetDataByApiGetdoc(string target)
        {
            // Every /api/v1 helper needs a non-blank _token and throws before any network call
            // otherwise. This is how a missing login reaches the send method's catch.
            if (string.IsNullOrWhiteSpace(_token))
                throw new Exception("인증 정보가 없습니다.\n토큰을 정상적으로 할당했는지 확인하십시오.");

            string url = _endpoint + target;
            DataTable dtRV = new DataTable();

            dtRV.Columns.Add("id", typeof(string));
            dtRV.Columns.Add("name", typeof(string));
            dtRV.Columns.Add("boardno", typeof(string));
            dtRV.Columns.Add("licenseno", typeof(string));
            dtRV.Columns.Add("ConfirmerCode", typeof(string));
            dtRV.Columns.Add("TesterCode", typeof(string));

            using (WebClient wc = new WebClient())
            {
                wc.Encoding = Encoding.UTF8;
                wc.Headers[HttpRequestHeader.Authorization] = "Bearer " + _token;
                string ss = wc.DownloadString(url);
                List<quataliaDOC> get_jsonarray = JsonConvert.DeserializeObject<List<quataliaDOC>>(ss);
                int icount = 0;
                foreach (quataliaDOC field in get_jsonarray)
                {
                    // Rows.Add() appends an empty row, and icount addresses that same row while
                    // its six fields are filled.
                    dtRV.Rows.Add();
                    dtRV.Rows[icount]["id"] = field.id;
                    dtRV.Rows[icount]["name"] = field.name;
                    dtRV.Rows[icount]["boardno"] = field.boardno;
                    dtRV.Rows[icount]["licenseno"] = field.licenseno;
                    dtRV.Rows[icount]["ConfirmerCode"] = field.ConfirmerCode;
                    dtRV.Rows[icount]["TesterCode"] = field.TesterCode;
                    icount++;
                }
            }
            return dtRV;
        }
        /// <summary>
        /// Sends an authenticated GET and lets Newtonsoft's DataTable converter build the table
        /// from a JSON array of objects. Column types are inferred from the data.
        /// </summary>
        private DataTable GetDataByApiGet(string target, Dictionary<string, object> parameters)
        {
            if (string.IsNullOrWhiteSpace(_token))
                throw new Exception("인증 정보가 없습니다.\n토큰을 정상적으로 할당했는지 확인하십시오.");

            string url = _endpoint + target;
            int count = 0;
            // Builds "?k1=v1&k2=v2" in dictionary order, for example {a=1, b=2} gives "?a=1&b=2".
            // An empty dictionary adds nothing. Values are added as their plain ToString text
            // without escaping, so callers must pass URL-ready values.
            foreach (var param in parameters)
            {
                if (count == 0)
                    url += "?";

                url += param.Key + "=" + param.Value;

                if (count < parameters.Count - 1)
                    url += "&";

                count++;
            }
            DataTable dtRV = new DataTable();

            using (WebClient wc = new WebClient())
            {
                wc.Encoding = Encoding.UTF8;
                wc.Headers[HttpRequestHeader.Authorization] = "Bearer " + _token;
                string resultString = wc.DownloadString(url);
                dtRV = JsonConvert.DeserializeObject<DataTable>(resultString);
            }
            return dtRV;
        }
        /// <summary>
        /// POSTs the dictionary as a JSON object. It returns the single-object reply as a one-row
        /// DataTable, or throws "code &lt;statusCode&gt;:&lt;message&gt;" on a non-2xx status.
        /// </summary>
        private DataTable SendDataByApiPost(string target, Dictionary<string, object> parameters)
        {
            if (string.IsNullOrWhiteSpace(_token))
                throw new Exception("인증 정보가 없습니다.\n토큰을 정상적으로 할당했는지 확인하십시오.");
            string url = _endpoint + target;
            DataTable dtRV = new DataTable();
            using (HttpClient Hc = new HttpClient())
            {
                Hc.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _token);
                Hc.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var Content = new StringContent(JsonConvert.SerializeObject(parameters), Encoding.UTF8, "application/json");
                var Response = Hc.PostAsync(url, Content).Result;
                var ResponseData = Response.Content.ReadAsStringAsync().Result;
                // The body is parsed as an object before the status check, so a reply that is not
                // a JSON object throws even on success.
                var result = JObject.Parse(ResponseData);
                if (Response.IsSuccessStatusCode)
                {
                    // Wrapping the object in brackets turns it into a one-element array, the shape
                    // the DataTable converter accepts.
                    dtRV = JsonConvert.DeserializeObject<DataTable>("[" + ResponseData + "]");
                }
                else
                {
                    string ss = result["statusCode"].ToString();
                    string s1 = result["message"].ToString();
                    throw new Exception("code " + ss + ":" + s1);
                }
            }
            return dtRV;
        }

        /// <summary>
        /// Sends the dictionary with HTTP PATCH. It returns true on 2xx and false on any other
        /// status, throwing only when the reply is not a JSON object or lacks the statusCode or
        /// message fields.
        /// </summary>
        private bool SendDataByApiPatch(string target, Dictionary<string, object> parameters)
        {
            if (string.IsNullOrWhiteSpace(_token))
                throw new Exception("인증 정보가 없습니다.\n토큰을 정상적으로 할당했는지 확인하십시오.");
            string url = _endpoint + target;
            using (HttpClient Hc = new HttpClient())
            {
                Hc.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _token);
                Hc.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                var Request = new HttpRequestMessage(new HttpMethod("PATCH"), url);
                Request.Content = new StringContent(JsonConvert.SerializeObject(parameters), Encoding.UTF8, "application/json");

                var Response = Hc.SendAsync(Request).Result;
                var ResponseData = Response.Content.ReadAsStringAsync().Result;
                var result = JObject.Parse(ResponseData);
                if (Response.IsSuccessStatusCode)
                {
                    return true;
                }
                else
                {
                    string ss = result["statusCode"].ToString();
                    string s1 = result["message"].ToString();
                }
            }
            return false;
        }

        /// <summary>
        /// Sends one order to /api/v1/order and returns -99 when login fails, -1 on any exception
        /// (message kept in msQuataliaError) and 1 on success.
        /// </summary>
        private async Task<int> sbSendDateQuatalia_new(
            string rsJSDT, string rsJSNO, string rsGSNM, string rsCHNO, string rsPTNM, string rsJNO1, string rsJNO2, string rsSEXX, string rsAGEE,
            string rsCUNM, string rsExamCode, string rsSalesRep, string rsSalesOfficeName, string rsExamClassification, string rsBCPRTNO)
        {
            // A token is requested only when none is held. Once set, the token is reused for every
            // later order until a failed GetAuthority clears it.
            if (_token == "") if (!GetAuthority(ref _token, msQuataliaLoginID, msQuataliaLoginPW)) return -99;
            try
            {
                // createNewOrder throws KeyNotFoundException when rsExamCode is not in DicBogi.
                // That lands in the catch as -1.
                Dictionary<string, object> parameters = createNewOrder(rsJSDT, rsJSNO, rsGSNM, rsCHNO, rsPTNM, rsJNO1, rsJNO2, rsSEXX, rsAGEE, rsCUNM, rsExamCode, rsSalesRep, rsSalesOfficeName, rsExamClassification, rsBCPRTNO);
                DataTable dt = SendDataByApiPost("/api/v1/order", parameters);
                return 1;
            }
            catch (Exception E)
            {
                msQuataliaError = E.Message;
                return -1;
            }
        }
        /// <summary>
        /// Builds the JSON body for a new order. Exam, InsuranceCode and ExamClassification come
        /// from the refdb row for rsExamCode, so GetAuthority must have loaded DicBogi first.
        /// </summary>
        private Dictionary<string, object> createNewOrder(
                string rsJSDT, string rsJSNO, string rsGSNM, string rsCHNO, string rsPTNM, string rsJNO1, string rsJNO2, string rsSEXX,
                string rsAGEE, string rsCUNM, string rsExamCode, string rsSalesRep, string rsSalesOfficeName, string rsExamClassification, string rsBarcode)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Age", rsAGEE);
            // The barcode is always sent with the fixed "MELNOTEC:" prefix, for example "123"
            // becomes "MELNOTEC:123".
            parameters.Add("Barcode", "MELNOTEC:" + rsBarcode);
            parameters.Add("ExamCode", rsExamCode);
            // A refdb table with fewer than five columns makes index 3 fail with
            // IndexOutOfRangeException.
            parameters.Add("Exam", DicBogi[rsExamCode][0]);
            parameters.Add("ChartNumber", rsCHNO);
            // Unlike createNewTestSlip, this value is always sent, so two empty halves give "-".
            parameters.Add("ResidentRegistrationNumber", rsJNO1 + "-" + rsJNO2);
            parameters.Add("HospitalName", rsCUNM);
            parameters.Add("InsuranceCode", DicBogi[rsExamCode][1]);
            parameters.Add("ReceiptDateOriginal", rsJSDT);
            parameters.Add("PatientName", rsPTNM);
            parameters.Add("ReceiptNumber", rsJSNO);
            // Same mapping as createNewTestSlip: "M" becomes "1", "F" becomes "2" and anything
            // else becomes "3".
            if (rsSEXX == "M")
            {
                parameters.Add("Sex", "1");//"남",
            }
            else if (rsSEXX == "F")
            {
                parameters.Add("Sex", "2");// 여
            }
            else
            {
                parameters.Add("Sex", "3");// 모름
            }
            parameters.Add("SalesRep", rsSalesRep);
            parameters.Add("ExamClassification", DicBogi[rsExamCode][3]);
            parameters.Add("SalesOfficeName", rsSalesOfficeName);
            return parameters;
        }

        /// <summary>
        /// Startup runs in this order: logging, settings, local IP, the institution list, then the
        /// timers. Failures in settings or in the list are written to txtError and startup
        /// continues.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            log4net.Config.XmlConfigurator.Configure(new System.IO.FileInfo(Application.StartupPath + "\\log4net.config"));
            logger.Info(msLineBoldDep);
            try
            {
                ConfigInfo.LoadSettings();
            }
            catch (Exception ex)
            {
                txtError.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] setting.xml - " + ex.Message + Environment.NewLine);
            }
            // If LoadSettings failed, this reads whatever ConfigInfo._Timer holds without loaded
            // settings.
            miTimerSecond = ConfigInfo._Timer;
            foreach (IPAddress ip in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) msIP = ip.ToString();
            }

            try
            {
                spdCucdList.winSpread_Sheet1.DataSource = CommonDA.clsDaOCS.fnGetCucdList();
            }
            catch (Exception ex)
            {
                txtError.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] 외부기관 목록 - " + ex.Message + Environment.NewLine);
            }

            // ConfigInfo._Timer must be at least 1, since a Windows Forms timer rejects a smaller
            // Interval. mdtNextTime records when the first poll is due.
            timer1.Interval = miTimerSecond;
            mdtNextTime = DateTime.Now.AddMilliseconds(miTimerSecond);
            timer0.Start();
            timer1.Start();
        }

        /// <summary>
        /// 접수자료 전송 : 선택한 외부기관 행을 별도 스레드로 전송 (V 는 Lorbelia 전송)
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
        {
            // Does nothing when no institution row is selected. The thread gets a two-element
            // array holding the row index and the mode "D".
            if (spdCucdList.winSpread_Sheet1.ActiveRowIndex < 0) return;
            Array objValue = new object[2];
            objValue.SetValue(spdCucdList.winSpread_Sheet1.ActiveRowIndex, 0);
            objValue.SetValue("D", 1);

            // An A02MCOD of "V" picks sbSendOrderDataExceptionLorbelia, and any other code picks
            // sbSendOrderDataException.
            if (spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["A02MCOD"].Index].Value.ToString() == "V")
            {
                _thread = new System.Threading.Thread(sbSendOrderDataExceptionLorbelia);
            }
            else
            {
                _thread = new System.Threading.Thread(sbSendOrderDataException);
            }
            _thread.IsBackground = true;
            _thread.SetApartmentState(System.Threading.ApartmentState.STA);
            _thread.Start(objValue);
            // Join makes the click handler wait, blocking the UI thread until the send thread
            // finishes.
            _thread.Join();
        }

        /// <summary>
        /// 자체 검사코드 → 한미 검사코드 (변환표에 없으면 그대로)
        /// </summary>
        private string fnGetQuataliaExamCode(string rsGSCD)
        {
            // Single quotes are doubled for the DataTable.Select expression, so "A'1" is matched
            // as the literal "A'1". The conversion table is fetched again on every call, and the
            // first matching row's HANMICODE is used.
            DataRow[] dr = CommonDA.clsDaOCS.fnGetQuataliaTestCodeConvertion().Select("GSCD = '" + rsGSCD.Replace("'", "''") + "'");
            return dr.Length == 0 ? rsGSCD : dr[0]["HANMICODE"].ToString();
        }

        /// <summary>
        /// 외부기관 행의 접속정보를 그 기관(장비코드) 클래스에 넣는다.
        /// </summary>
        private void sbSetOutServer(int riRow)
        {
            // Copies one list row's connection fields into the static fields of the class chosen
            // by A02MCOD. Because the fields are static, the last call decides which server the
            // next getResult or UpdateStatus call uses.
            FarPoint.Win.Spread.SheetView sheet = spdCucdList.winSpread_Sheet1;
            string sCode = sheet.Cells[riRow, sheet.Columns["A02MCOD"].Index].Value.ToString();
            string sServer = sheet.Cells[riRow, sheet.Columns["A02SERV"].Index].Value.ToString().Trim();
            string sPort = sheet.Cells[riRow, sheet.Columns["A02PORT"].Index].Value.ToString().Trim();
            string sService = sheet.Cells[riRow, sheet.Columns["A02SVNM"].Index].Value.ToString().Trim();
            string sID = sheet.Cells[riRow, sheet.Columns["A02USID"].Index].Value.ToString().Trim();
            string sPwd = sheet.Cells[riRow, sheet.Columns["A02PSWD"].Index].Value.ToString().Trim();
            string sCatalog = sheet.Cells[riRow, sheet.Columns["A02CATL"].Index].Value.ToString().Trim();

            // H and Q get a port and service name but no catalog. P gets a port and a catalog. U
            // and L share one class, as do the eleven codes from "3" to "B". Any other code, such
            // as "I", changes nothing.
            switch (sCode)
            {
                case "E": clsOCS_ACE.msServer = sServer; clsOCS_ACE.msServerID = sID; clsOCS_ACE.msServerPwd = sPwd; clsOCS_ACE.msCatalog = sCatalog; break;
                case "G": clsOCS_CLEAR.msServer = sServer; clsOCS_CLEAR.msServerID = sID; clsOCS_CLEAR.msServerPwd = sPwd; clsOCS_CLEAR.msCatalog = sCatalog; break;
                case "Z": clsOCS_HANA.msServer = sServer; clsOCS_HANA.msServerID = sID; clsOCS_HANA.msServerPwd = sPwd; clsOCS_HANA.msCatalog = sCatalog; break;
                case "O": clsOCS_OPENDR.msServer = sServer; clsOCS_OPENDR.msServerID = sID; clsOCS_OPENDR.msServerPwd = sPwd; clsOCS_OPENDR.msCatalog = sCatalog; break;
                case "Y": clsOCS_SMPLAB.msServer = sServer; clsOCS_SMPLAB.msServerID = sID; clsOCS_SMPLAB.msServerPwd = sPwd; clsOCS_SMPLAB.msCatalog = sCatalog; break;
                case "V": clsOCS_LORBELIA.msServer = sServer; clsOCS_LORBELIA.msServerID = sID; clsOCS_LORBELIA.msServerPwd = sPwd; clsOCS_LORBELIA.msCatalog = sCatalog; break;
                case "K": clsOCS_WELRETRO.msServer = sServer; clsOCS_WELRETRO.msServerID = sID; clsOCS_WELRETRO.msServerPwd = sPwd; clsOCS_WELRETRO.msCatalog = sCatalog; break;
                case "9": clsOCS_SHHPATH.msServer = sServer; clsOCS_SHHPATH.msServerID = sID; clsOCS_SHHPATH.msServerPwd = sPwd; clsOCS_SHHPATH.msCatalog = sCatalog; break;
                case "F": clsOCS_FOUPL.msServer = sServer; clsOCS_FOUPL.msServerID = sID; clsOCS_FOUPL.msServerPwd = sPwd; clsOCS_FOUPL.msCatalog = sCatalog; break;
                case "4": clsOCS_HWASIN.msServer = sServer; clsOCS_HWASIN.msServerID = sID; clsOCS_HWASIN.msServerPwd = sPwd; clsOCS_HWASIN.msCatalog = sCatalog; break;
                case "C": clsOCS_CFC.msServer = sServer; clsOCS_CFC.msServerID = sID; clsOCS_CFC.msServerPwd = sPwd; clsOCS_CFC.msCatalog = sCatalog; break;
                case "H": clsOCS_OBTEDOR.msServer = sServer; clsOCS_OBTEDOR.msServerPort = sPort; clsOCS_OBTEDOR.msServiceName = sService; clsOCS_OBTEDOR.msServerID = sID; clsOCS_OBTEDOR.msServerPwd = sPwd; break;
                case "Q": clsOCS_TALVILIN.msServer = sServer; clsOCS_TALVILIN.msServerPort = sPort; clsOCS_TALVILIN.msServiceName = sService; clsOCS_TALVILIN.msServerID = sID; clsOCS_TALVILIN.msServerPwd = sPwd; break;
                case "P": clsOCS_THANK.msServer = sServer; clsOCS_THANK.msServerPort = sPort; clsOCS_THANK.msServerID = sID; clsOCS_THANK.msServerPwd = sPwd; clsOCS_THANK.msCatalog = sCatalog; break;
                case "U":
                case "L": clsOCS_WOORIMADI.msServer = sServer; clsOCS_WOORIMADI.msServerPort = sPort; clsOCS_WOORIMADI.msServerID = sID; clsOCS_WOORIMADI.msServerPwd = sPwd; clsOCS_WOORIMADI.msCatalog = sCatalog; break;
                case "3":
                case "T":
                case "X":
                case "A":
                case "J":
                case "W":
                case "R":
                case "8":
                case "5":
                case "6":
                case "B": clsOCS_INFO.msServer = sServer; clsOCS_INFO.msServerID = sID; clsOCS_INFO.msServerPwd = sPwd; clsOCS_INFO.msCatalog = sCatalog; break;
            }
        }

        /// <summary>
        /// 결과자료 수신 : objRow 는 외부기관 행 번호 하나를 담은 배열. 대기 결과를 보여주고, 자체 DB에 저장한 뒤 기관에 수신 표시.
        /// </summary>
        private void sbGetResultData(object objRow)
        {
            // objRow is an array whose element 0 is the row index, so both the timer and
            // thread-start callers can pass it as one object.
            int iRow = Convert.ToInt32(((Array)objRow).GetValue(0));
            FarPoint.Win.Spread.SheetView sheet = spdCucdList.winSpread_Sheet1;
            string sOutCode = sheet.Cells[iRow, sheet.Columns["A02MCOD"].Index].Value.ToString();
            string sCenterCode = sheet.Cells[iRow, sheet.Columns["A02RST4"].Index].Value.ToString();
            string sOutName = CommonVB.clsCommonVB.SubstringH(sheet.Cells[iRow, sheet.Columns["AESNAM"].Index].Value.ToString(), 0, 12);
            int iData = 0;

            txtError.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "]  결과자료수신 - " + sOutName + " - S " + Environment.NewLine);
            try
            {
                // Must run before getResult, because the clsOCS_* classes read the static
                // connection fields it sets.
                sbSetOutServer(iRow);
                DataTable dt = new DataTable();
                // Codes with no case here, such as F, 4 and C, leave dt as an empty table, so the
                // pass only logs its start and end. For "I", msOcsSQL keeps its previous value.
                switch (sOutCode)
                {
                    case "E": dt = clsOCS_ACE.getResult(); msOcsSQL = clsOCS_ACE.msSql; break;
                    case "G": dt = clsOCS_CLEAR.getResult(); msOcsSQL = clsOCS_CLEAR.msSql; break;
                    case "Z": dt = clsOCS_HANA.getResult(); msOcsSQL = clsOCS_HANA.msSql; break;
                    case "O": dt = clsOCS_OPENDR.getResult(); msOcsSQL = clsOCS_OPENDR.msSql; break;
                    case "Y": dt = clsOCS_SMPLAB.getResult(); msOcsSQL = clsOCS_SMPLAB.msSql; break;
                    case "V": dt = clsOCS_LORBELIA.getResult(); msOcsSQL = clsOCS_LORBELIA.msSql; break;
                    case "H": dt = clsOCS_OBTEDOR.getResult(); msOcsSQL = clsOCS_OBTEDOR.msSql; break;
                    case "K": dt = clsOCS_WELRETRO.getResult(); msOcsSQL = clsOCS_WELRETRO.msSql; break;
                    case "Q": dt = clsOCS_TALVILIN.getResult(); msOcsSQL = clsOCS_TALVILIN.msSql; break;
                    case "P": dt = clsOCS_THANK.getResult(); msOcsSQL = clsOCS_THANK.msSql; break;
                    case "9": dt = clsOCS_SHHPATH.getResult(dtpREDTS.Value.ToString("yyyyMMdd")); msOcsSQL = clsOCS_SHHPATH.msSql; break;
                    case "U":
                    case "L": dt = clsOCS_WOORIMADI.getResult(dtpREDTS.Value.AddMonths(-1).ToString("yyyyMMdd"), dtpREDTS.Value.ToString("yyyyMMdd")); msOcsSQL = clsOCS_WOORIMADI.msSql; break;
                    // Blocks on .Result to get the remote service's results synchronously.
                    case "I": dt = sbGetResultQuatalia_new("", "").Result; break;
                    case "3":
                    case "T":
                    case "X":
                    case "A":
                    case "J":
                    case "W":
                    case "R":
                    case "8":
                    case "5":
                    case "6":
                    case "B": dt = clsOCS_INFO.getResult(sCenterCode); msOcsSQL = clsOCS_INFO.msSql; break;
                }
                // 기관마다 없는 결과 컬럼은 빈 값으로 (sbDisplayResult 가 모두 읽는다)
                foreach (string sCol in new string[] { "ATCD", "BSCD", "CUCD", "PTNM", "CUNM", "JJNO", "CHNO", "TEXT", "REDT", "RETM", "ERROR", "STATUS", "GBN", "IMG" })
                {
                    if (!dt.Columns.Contains(sCol)) dt.Columns.Add(sCol);
                }

                // The grid is cleared before display, so it only ever shows the current
                // institution's pass.
                spdResult.winSpread_Sheet1.RowCount = 0;
                sbDisplayResult(sOutCode, dt);

                // Numbers repeated results per receipt date, number and exam code. Two rows with
                // the same key get sequence 1 and 2, and a third row with a new key gets 1 again.
                Dictionary<string, int> dicSeq = new Dictionary<string, int>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string sJSDT = dt.Rows[i]["JSDT"].ToString().Trim();
                    string sJSNO = dt.Rows[i]["JSNO"].ToString().Trim();
                    string sGSCD = dt.Rows[i]["GSCD"].ToString().Trim();
                    string sText = dt.Rows[i]["TEXT"].ToString();
                    // Only Q delivers TEXT hex-encoded, and it is decoded with HexToStr before
                    // saving.
                    if (sOutCode == "Q") sText = HexToStr(sText.Trim());
                    string sKey = sJSDT + sJSNO + sGSCD;
                    dicSeq[sKey] = dicSeq.ContainsKey(sKey) ? dicSeq[sKey] + 1 : 1;

                    string sError = "";
                    try
                    {
                        if (CommonDA.clsDaC.fnInsertOutResult(sJSDT, sJSNO, sGSCD, dicSeq[sKey].ToString(), dt.Rows[i]["JJNO"].ToString().Trim(), sText) <= 0) sError = "결과저장 실패";
                    }
                    catch (Exception ex)
                    {
                        sError = ex.Message;
                    }

                    // The status update runs even after a failed save, passing sError so the
                    // source gets marked with the error instead of staying pending. A row counts
                    // as received only when both the save and the update succeed.
                    int iRet = fnUpdateResultStatus(sOutCode, sCenterCode, dt.Rows[i], sError);
                    if (sError == "" && iRet > 0)
                    {
                        iData++;
                        txtJobList.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + sJSDT + "-" + sJSNO + " " + sGSCD + " 결과수신 성공 [ " + sOutName + " ] " + Environment.NewLine);
                        logger.Info("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + sJSDT + "-" + sJSNO + " " + sGSCD + " 결과수신 성공 [ " + sOutName + " ] ");
                    }
                    else
                    {
                        txtJobList.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + sJSDT + "-" + sJSNO + " " + sGSCD + " 결과수신 실패 [ " + sOutName + " ]  - " + sError + Environment.NewLine);
                        logger.Info("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + sJSDT + "-" + sJSNO + " " + sGSCD + " 결과수신 실패 [ " + sOutName + " ]  - " + sError);
                    }
                }

                // Only X results have their IMG links downloaded and uploaded.
                if (sOutCode == "X") sbGetResultImage(dt);
            }
            catch (Exception ex)
            {
                txtError.AppendText("Error[sbGetResultData] :  " + sOutName + "," + ex.Message + Environment.NewLine);
            }
            // The end line and iData count are written even after the catch, so a failed pass
            // shows in the log as 0 or a partial count.
            txtError.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "]  결과자료수신 - " + sOutName + " " + iData.ToString() + " 건 - E " + Environment.NewLine);
            txtError.AppendText(msLineBoldDep + Environment.NewLine);
        }

        /// <summary>
        /// 기관에 결과 수신 표시 (rsError 가 "" 이면 정상, 아니면 오류와 그 내용)
        /// </summary>
        private int fnUpdateResultStatus(string rsOutCode, string rsCenterCode, DataRow rRow, string rsError)
        {
            string sJSDT = rRow["JSDT"].ToString().Trim();
            string sJSNO = rRow["JSNO"].ToString().Trim();
            string sGSCD = rRow["GSCD"].ToString().Trim();
            string sGBN = rRow["GBN"].ToString().Trim();
            switch (rsOutCode)
            {
                case "E": return clsOCS_ACE.UpdateStatus(sJSDT, sJSNO, sGSCD, rsError);
                case "G": return clsOCS_CLEAR.UpdateStatus(sJSDT, sJSNO, sGSCD, rsError);
                case "Z": return clsOCS_HANA.UpdateStatus(sJSDT, sJSNO, sGSCD, rsError);
                case "O": return clsOCS_OPENDR.UpdateStatus(sJSDT, sJSNO, sGSCD, rsError);
                case "Y": return clsOCS_SMPLAB.UpdateStatus(sJSDT, sJSNO, sGSCD, rsError);
                case "V": return clsOCS_LORBELIA.UpdateStatus(sJSDT, sJSNO, sGSCD, rsError);
                case "P": return clsOCS_THANK.UpdateStatus(sJSDT, sJSNO, sGSCD, rsError);
                case "9": return clsOCS_SHHPATH.UpdateStatus(sJSDT, sJSNO, sGSCD, rsError);
                case "H": return clsOCS_OBTEDOR.UpdateStatusBio(sJSDT, sJSNO, sGSCD, sGBN, rsError);
                case "K": return clsOCS_WELRETRO.UpdateStatus(sJSDT, sJSNO, sGSCD, sGBN, rsError);
                case "Q": return clsOCS_TALVILIN.UpdateStatusBio(sJSDT, sJSNO, sGSCD, sGBN, rsError);
                case "U":
                case "L": return clsOCS_WOORIMADI.UpdateStatus(sJSDT + "-" + sJSNO, sGSCD, rsError);
                case "I": return UpdateStatusQuatalia_new(sJSDT, sJSNO, rRow["RETM"].ToString().Trim(), rsError);
                // Every code without its own case, including F, 4, C and the shared group, goes to
                // clsOCS_INFO with the center code and the row's ATCD.
                default: return clsOCS_INFO.UpdateStatus(rsCenterCode, sJSDT, sJSNO, sGSCD, rRow["ATCD"].ToString().Trim(), rsError);
            }
        }

        /// <summary>
        /// 결과 이미지(IMG) 를 msImagePath\Current 로 받아 FTP 로 올린다.
        /// </summary>
        private void sbGetResultImage(DataTable rdt)
        {
            // CreateDirectory does nothing if the folder already exists. Rows with a blank IMG are
            // skipped.
            System.IO.Directory.CreateDirectory(msImagePath + "\\Current");
            for (int i = 0; i < rdt.Rows.Count; i++)
            {
                if (rdt.Rows[i]["IMG"].ToString().Trim() == "") continue;
                try
                {
                    // Files are named JSDT+JSNO+GSCD, an underscore and the row position, padded
                    // to at least two digits. Row index 0 gives "_01", and index 99 gives "_100".
                    DownloadRemoteImageFile(rdt.Rows[i]["IMG"].ToString().Trim(), msImagePath + "\\Current\\" + rdt.Rows[i]["JSDT"].ToString().Trim() + rdt.Rows[i]["JSNO"].ToString().Trim() + rdt.Rows[i]["GSCD"].ToString().Trim() + "_" + (i + 1).ToString("00") + ".jpg");
                }
                catch (Exception ex)
                {
                    // A failed download is logged and the loop continues with the next row.
                    txtError.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + rdt.Rows[i]["IMG"].ToString().Trim() + " - " + ex.Message + Environment.NewLine);
                }
            }
            // The FTP upload for today's folder name runs even when no image was downloaded.
            sendFTP(DateTime.Now.ToString("yyyyMMdd"));
        }

        /// <summary>
        /// Polls every institution row in list order, one after another, on the UI thread.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer is stopped during the pass, and its interval is re-read from
            // ConfigInfo._Timer, so the next tick comes one full interval after this pass ends and
            // picks up a changed setting.
            timer1.Stop();
            miTimerSecond = ConfigInfo._Timer;
            timer1.Interval = miTimerSecond;
            mdtNextTime = DateTime.Now.AddMilliseconds(miTimerSecond);

            if (mbIsTimerRun == false)
            {
                string sGUID = Guid.NewGuid().ToString();
                // One GUID ties together the "S" and "E" log entries of the same pass.
                sbLogProgramTimerInfo(DateTime.Now.ToString("yyyyMMdd"), sGUID, "S");
                for (int i = 0; i < spdCucdList.winSpread_Sheet1.Rows.Count; i++)
                {
                    Array objValue = new object[1];
                    objValue.SetValue(i, 0);
                    // Each row gets a one-element array, the same shape sbGetResultData unpacks.
                    sbGetResultData(objValue);
                }
                sbLogProgramTimerInfo(DateTime.Now.ToString("yyyyMMdd"), sGUID, "E");
            }
            // Restarted only here, so the timer stays stopped for as long as the pass runs.
            timer1.Start();
        }

    }

}

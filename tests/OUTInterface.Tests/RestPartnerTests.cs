using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace OUTInterface.Tests
{
    /// <summary>
    /// The REST partner (lab code I, 한미) through frmMain: order send, result lookup, result receive with the
    /// exported mark, and a failed login. The stand-in is stubs/rest/server.py on 127.0.0.1:8090; the receive test
    /// runs its own instance with a fresh state dir, as the exported marks are kept for good.
    /// </summary>
    public class RestPartnerTests
    {
        /// <summary>
        /// JSON Lines file of the orders the shared server received; the send test reads it before
        /// and after sending and expects exactly one more matching line.
        /// </summary>
        const string Orders = "/var/tmp/outif/rest/orders.jsonl";

        /// <summary>
        /// Scalar query on sldb; count(*) comes back as a long, which is why the counts are
        /// compared with 1L and 0L.
        /// </summary>
        static object Sl(string sql) { return TestDb.PgScalar("sldb", sql); }

        /// <summary>The orders the stand-in on 8090 keeps for 20240415-00401.</summary>
        static JObject[] Kept()
        {
            // A missing file counts as no orders rather than an error. Every line must parse as
            // JSON, and only orders with the send test's date and number are kept.
            return !File.Exists(Orders) ? new JObject[0] : File.ReadAllLines(Orders).Select(JObject.Parse)
                .Where(o => (string)o["ReceiptDateOriginal"] == "20240415" && (string)o["ReceiptNumber"] == "00401").ToArray();
        }

        /// <summary>One receipt line of the REST lab (C01STCD S017), test P0001, barcode 2404 + jsno + 01, after clearing the key.</summary>
        static void Receipt(string jsdt, string jsno)
        {
            // Quoted key pair used as the first two values of every INSERT, e.g. 20240415 and
            // 00401 give '20240415','00401'.
            string k = "'" + jsdt + "','" + jsno + "'";
            // The four tables are cleared for the key first so that reruns start from the same
            // rows; GB26MP is cleared because the send test expects one row there afterwards and
            // the wrong-password test expects none. The GC15MP barcode is 2404 + jsno + 01, so
            // 00401 gives 24040040101.
            TestDb.Pg("sldb", "DELETE FROM sldblib.GB26MP WHERE B26JSDT='" + jsdt + "' AND B26JSNO='" + jsno + "';"
                + " DELETE FROM sldblib.GC01MP WHERE C01JSDT='" + jsdt + "' AND C01JSNO='" + jsno + "';"
                + " DELETE FROM sldblib.GB01MP WHERE B01JSDT='" + jsdt + "' AND B01JSNO='" + jsno + "';"
                + " DELETE FROM sldblib.GC15MP WHERE C15JSDT='" + jsdt + "' AND C15JSNO='" + jsno + "';"
                + " INSERT INTO sldblib.GB01MP VALUES (" + k + ",'C4001','홍길동','19800101','800101','1234567','M','44','','김의사','3W','');"
                + " INSERT INTO sldblib.GC01MP VALUES (" + k + ",'P0001','','20092','K1','B01','65','S017','','');"
                + " INSERT INTO sldblib.GC15MP VALUES (" + k + ",'','','H" + jsdt + jsno + "','2404" + jsno + "01')");
        }

        /// <summary>
        /// Opens the form, sets dtpREDTS to the day the receipt belongs to and selects lab I; the
        /// caller disposes the form.
        /// </summary>
        static frmMain Open(DateTime day)
        {
            frmMain form = Ui.Open();
            Ui.Get<DateTimePicker>(form, "dtpREDTS").Value = day;
            Ui.SelectLab(form, "I");
            return form;
        }

        /// <summary>
        /// A stand-in of its own on a free port, with a fresh state dir and the given data file (results.json when null);
        /// the form is pointed at it.
        /// </summary>
        static Process Stub(frmMain form, string state, string data = null)
        {
            // Port 0 lets the OS choose a free loopback port, which is read back and released
            // before the server is started on it.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Starts at the test output directory and goes up one parent at a time until a
            // directory containing stubs/rest/server.py is found.
            string server = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(server, "stubs/rest/server.py"))) server = Path.GetDirectoryName(server.TrimEnd('/'));
            // --data is added only when a data file is given; stdout is redirected so the first
            // line can be awaited.
            Process stub = Process.Start(new ProcessStartInfo("python3", Path.Combine(server, "stubs/rest/server.py") + " --port " + port + " --state " + state
                                                              + (data == null ? "" : " --data " + data)) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server prints its first line, so the form is only pointed at it
            // once it is running.
            stub.StandardOutput.ReadLine();
            // Both _endpoint and msQuataliaServer are overwritten so that either field the form
            // reads leads to this server.
            Ui.Set(form, "_endpoint", "http://127.0.0.1:" + port);
            Ui.Set(form, "msQuataliaServer", "http://127.0.0.1:" + port);
            return stub;
        }

        /// <summary>The send button, as the user clicks it; the send runs on its own thread.</summary>
        static void Send(frmMain form)
        {
            // Calls the private click handler by reflection with a null sender; the handler starts
            // the send on _thread.
            Ui.Call(form, "btnSend_Click", null, EventArgs.Empty);
            Thread thread = Ui.Get<Thread>(form, "_thread");
            // Pumps the message loop while waiting, so any work the thread hands back to the UI
            // thread can still run; assertions only start after the thread has ended.
            while (thread.IsAlive) { Application.DoEvents(); Thread.Sleep(20); }
        }

        [Fact]
        public void SendButton_PostsOrderWithPartnerCode()
        {
            // Takes the kept count before sending, so the check after the send works without a
            // clean orders file.
            Receipt("20240415", "00401");
            int kept = Kept().Length;
            using (frmMain form = Open(new DateTime(2024, 4, 15)))
            {
                Send(form);
                // The job list gets a line per key and test code, and GB26MP then holds one row
                // for the key with test code P0001.
                Assert.Contains("20240415-00401 P0001 접수전송 성공", Ui.Text(form, "txtJobList"));
                Assert.Equal(1L, Sl("SELECT count(*) FROM sldblib.GB26MP WHERE B26JSDT='20240415' AND B26JSNO='00401' AND B26GSCD='P0001'"));

                // No result yet: the lookup shows the kept order (barcode characters 13-17 = the receipt number).
                Ui.Dialogs(() => Ui.Call(form, "mnuSelectResult_Click", null, EventArgs.Empty), Ui.Input("20240415-00401"));
                // Ui.Dialogs answers the input box with the key; the grid must then show exactly
                // one row, with an empty TEXT because no result exists yet.
                var sheet = Ui.Sheet(form, "spdResult");
                Assert.Equal(1, sheet.RowCount);
                Assert.Equal(new[] { "20240415", "00401", "P0001", "홍길동", "예시병원", "C4001", "조직", "" },
                             new[] { "JSDT", "JSNO", "GSCD", "PTNM", "CUNM", "CHNO", "GBN", "TEXT" }.Select(c => Ui.Cell(sheet, 0, c).Trim()));
            }
            // Checked after the form is disposed, against the shared server's file: exactly one
            // new order for this key.
            Assert.Equal(kept + 1, Kept().Length);
            // Last() is the order just sent. The barcode is MELNOTEC: followed by the GC15MP
            // barcode 24040040101, and the expected ResidentRegistrationNumber joins the GB01MP
            // values 800101 and 1234567 with a hyphen.
            JObject order = Kept().Last();
            Assert.Equal(new[] { "P001", "조직병리검사(소)", "C5500", "조직", "20240415", "00401", "MELNOTEC:24040040101", "홍길동", "1", "800101-1234567", "예시병원" },
                         new[] { "ExamCode", "Exam", "InsuranceCode", "ExamClassification", "ReceiptDateOriginal", "ReceiptNumber", "Barcode", "PatientName", "Sex",
                                 "ResidentRegistrationNumber", "HospitalName" }.Select(n => (string)order[n]));
        }

        [Fact]
        public void SendButton_WrongPassword_FailsWithoutToken()
        {
            Receipt("20240416", "00402");
            using (frmMain form = Open(new DateTime(2024, 4, 16)))
            {
                // Changes the login password on this form only, so the send fails at login.
                Ui.Set(form, "msQuataliaLoginPW", "wrong");
                Send(form);
                Assert.Contains("20240416-00402 P0001 접수전송 실패", Ui.Text(form, "txtJobList"));
                // _token stays empty after the failed login, and no GB26MP row is written for the
                // key.
                Assert.Equal("", Ui.Get<string>(form, "_token"));
                Assert.Equal(0L, Sl("SELECT count(*) FROM sldblib.GB26MP WHERE B26JSDT='20240416' AND B26JSNO='00402'"));
            }
        }

        // The login goes through but the reference data fails to load: the failure is logged and no token is kept.
        [Fact]
        public void SendButton_ReferenceDataFails_LogsItAndKeepsNoToken()
        {
            Receipt("20240418", "00404");
            // A unique temp directory per run, because the server keeps what it writes in its
            // state directory.
            string state = Path.Combine(Path.GetTempPath(), "outif-rest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(state);
            // Data file given only to this server; with it the login goes through but loading the
            // reference data fails, which is the case the test covers.
            File.WriteAllText(state + "/data.json", "{\"refdb\": \"없음\", \"doctors\": [], \"results\": []}");
            using (frmMain form = Open(new DateTime(2024, 4, 18)))
            using (Process stub = Stub(form, state, state + "/data.json"))
            {
                try
                {
                    Send(form);
                    // Single throws unless exactly one failure line exists for this key.
                    string line = Ui.Text(form, "txtJobList").Split('\n').Single(l => l.Contains("20240418-00404 P0001 접수전송 실패"));
                    // The text after ']  - ' is the logged reason and must not be empty; the [1]
                    // index also throws if the separator is missing.
                    Assert.NotEqual("", line.Split(new[] { "]  - " }, StringSplitOptions.None)[1].Trim());
                    Assert.Equal("", Ui.Get<string>(form, "_token"));
                }
                finally
                {
                    // The server is killed and awaited before its directory is deleted, so it no
                    // longer writes there.
                    stub.Kill();
                    stub.WaitForExit();
                    Directory.Delete(state, true);
                }
            }
        }

        [Fact]
        public void Lookup_ShowsReportOfPartnerNumber()
        {
            // Only the GC15MP row with partner number H2024030400101 is seeded; the patient,
            // report and pathology number in the grid come from the shared server's data.
            TestDb.Pg("sldb", "DELETE FROM sldblib.GC15MP WHERE C15JSDT='20240304' AND C15JSNO='00101';"
                + " INSERT INTO sldblib.GC15MP (C15JSDT,C15JSNO,C15SBNO) VALUES ('20240304','00101','H2024030400101')");
            using (frmMain form = Open(new DateTime(2024, 3, 4)))
            {
                Ui.Dialogs(() => Ui.Call(form, "mnuSelectResult_Click", null, EventArgs.Empty), Ui.Input("20240304-00101"));
                var sheet = Ui.Sheet(form, "spdResult");
                Assert.Equal(1, sheet.RowCount);
                // Unlike the send test, these cells are compared without trimming.
                Assert.Equal(new[] { "20240304", "00101", "P0001", "홍길순", "예시내과의원", "S", "I24-000101", "C1001", "2024-03-06", "P001", "B" },
                             new[] { "JSDT", "JSNO", "GSCD", "PTNM", "CUNM", "JJNO_H", "JJNO", "CHNO", "REDT", "RETM", "GBN" }.Select(c => Ui.Cell(sheet, 0, c)));
                string text = Ui.Cell(sheet, 0, "TEXT");
                // The report text is checked in fragments because TEXT is built from several
                // sections plus a signer line.
                foreach (string part in new[] { "< GROSS >", "위 내시경 생검 조직 2개", "< MICROSCOPIC >", "만성 위염 소견", "< DIAGNOSIS >", "Chronic gastritis", "김병리 ( 45678 / 123 )" })
                    Assert.Contains(part, text);
                // txtError records the key and the number of rows found, here 1.
                Assert.Contains("20240304-00101 자료찾기완료 - 1 건", Ui.Text(form, "txtError"));
            }
        }

        [Fact]
        public void Lookup_NoPartnerNumber_SaysSoAndShowsNothing()
        {
            // With no GC15MP row the key has no partner number to convert, so the lookup must find
            // nothing.
            TestDb.Pg("sldb", "DELETE FROM sldblib.GC15MP WHERE C15JSDT='20240417' AND C15JSNO='00403'");
            using (frmMain form = Open(new DateTime(2024, 4, 17)))
            {
                // Ui.Dialogs returns the texts of the message boxes shown during the call; one of
                // them must be the not-convertible message.
                var texts = Ui.Dialogs(() => Ui.Call(form, "mnuSelectResult_Click", null, EventArgs.Empty), Ui.Input("20240417-00403"));
                Assert.Contains("예시위탁기관 ID 아닌것 같아요!! 변환가능한 번호가 아님", texts);
                Assert.Equal(0, Ui.Sheet(form, "spdResult").RowCount);
                Assert.Contains("20240417-00403 자료찾기완료 - 0 건", Ui.Text(form, "txtError"));
            }
        }

        [Fact]
        public void ResultButton_StoresAndMarksExported()
        {
            // Clears GC29MP for the three keys in the server's default results, so that rows from
            // an earlier run cannot satisfy the checks.
            TestDb.Pg("sldb", "DELETE FROM sldblib.GC29MP WHERE (C29JSDT, C29JSNO) IN (('20240304','00101'),('20240304','00102'),('20240311','00201'))");
            string state = Path.Combine(Path.GetTempPath(), "outif-rest-" + Guid.NewGuid().ToString("N"));
            using (frmMain form = Open(new DateTime(2024, 3, 11)))
            using (Process stub = Stub(form, state))
            {
                try
                {
                    // Receives from this test's own server, whose exported marks start empty in
                    // the fresh state directory.
                    Ui.Call(form, "btnResult_Click", null, EventArgs.Empty);
                    foreach (string key in new[] { "20240304-00101 P0001", "20240304-00102 C0001", "20240311-00201 P0002" })
                        Assert.Contains(key + " 결과수신 성공", Ui.Text(form, "txtJobList"));
                    Assert.Equal(3, Ui.Sheet(form, "spdResult").RowCount);
                    // The report for 20240311-00201 is stored under pathology number S24-000201;
                    // its text must contain the diagnosis and the default signer line.
                    string text = (string)Sl("SELECT C29TEXT FROM sldblib.GC29MP WHERE C29JSDT='20240311' AND C29JSNO='00201' AND C29GSCD='P0002' AND C29JJNO='S24-000201'");
                    Assert.Contains("Tubular adenoma", text);
                    // no doctor D09 at the partner: the default signer line
                    Assert.Contains("병리전문의 : 홍길동", text);
                    // exported.json holds one entry per exported result, so there are three after
                    // the first receive.
                    Assert.Equal(3, JObject.Parse(File.ReadAllText(state + "/exported.json")).Count);

                    // A second receive must get nothing: no error, an empty grid, and a count line
                    // of 0 for the partner.
                    Ui.Call(form, "btnResult_Click", null, EventArgs.Empty);
                    Assert.DoesNotContain("Error", Ui.Text(form, "txtError"));
                    Assert.Equal(0, Ui.Sheet(form, "spdResult").RowCount);
                    Assert.Contains("결과자료수신 - 한미 0 건", Ui.Text(form, "txtError"));
                }
                finally
                {
                    stub.Kill();
                    stub.WaitForExit();
                    Directory.Delete(state, true);
                }
            }
        }
    }
}

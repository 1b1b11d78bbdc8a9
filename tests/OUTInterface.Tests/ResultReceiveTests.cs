/*
 * Tests result receive for every outside lab code the form handles. Wait clears the key in GC29MP
 * and seeds one waiting result in that lab's own store: PostgreSQL outlab tables, MySQL tables
 * through TestDb.My, or, for lab 9, a real order sent through OrderSendTests with the result
 * written afterwards. The tests then call btnResult_Click or timer1_Tick on an open form and check
 * the grid, the stored GC29MP rows, the job log, txtError and the lab's status column. A second
 * receive shows whether the lab row was marked taken. All keys share JSDT and GSCD and differ only
 * by JSNO, so the tests keep apart.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace OUTInterface.Tests
{
    /// <summary>
    /// Result receive (결과자료 수신): btnResult_Click and timer1_Tick run sbGetResultData. Each lab's waiting result is
    /// written with plain SQL, as the lab would; the own DB's GC29MP gets it and the lab marks it taken.
    /// </summary>
    public class ResultReceiveTests
    {
        /// <summary>
        /// Date, test code and result text shared by every seed; each test uses its own JSNO in the
        /// 950xx range.
        /// </summary>
        const string JSDT = "20240510", GSCD = "PA001", TEXT = "판독 소견";
        static readonly DateTime Day = new DateTime(2024, 5, 10);

        static void Pg(string sql) { TestDb.Pg("outlab", sql); }
        static object Sl(string sql) { return TestDb.PgScalar("sldb", sql); }
        static object PgS(string sql) { return TestDb.PgScalar("outlab", sql); }
        static object MyS(string sql) { return TestDb.MyScalar(sql); }

        static string Stored(string jsno, string col = "C29TEXT")
        {
            // Joins one column over the key's GC29MP rows in C29SEQQ order with '|', e.g. two
            // lines give '1|2'. With no rows, string_agg yields NULL and Convert.ToString turns
            // the DBNull into "".
            return Convert.ToString(Sl("SELECT string_agg(" + col + ", '|' ORDER BY C29SEQQ) FROM sldblib.GC29MP WHERE C29JSDT = '" + JSDT + "' AND C29JSNO = '" + jsno + "'"));
        }

        /// <summary>One waiting result of this lab code for JSDT-jsno, after clearing the key at the lab and in GC29MP.</summary>
        static void Wait(string code, string jsno, string jjno = "P24-0501", string img = "")
        {
            // GC29MP is cleared for every lab code, so a result stored by an earlier run cannot
            // pass the checks.
            TestDb.Pg("sldb", "DELETE FROM sldblib.GC29MP WHERE C29JSDT = '" + JSDT + "' AND C29JSNO = '" + jsno + "'");
            // k is the quoted date, number and test code, e.g. '20240510','95001','PA001'; w
            // filters the tables keyed by JSDT and JSNO.
            string k = "'" + JSDT + "','" + jsno + "','" + GSCD + "'", w = " WHERE JSDT='" + JSDT + "' AND JSNO='" + jsno + "'";
            string cols = "(JSDT,JSNO,GSCD,FLAG,GUBN,CUCD,HNME,PTNM,CHNO,JJNO,CHR1,UDTM";
            // Values for the ITG-style columns: FLAG B, GUBN R (the state that receive picks up),
            // the pathology number, TEXT as CHR1 and the report time.
            string vals = k + ",'B','R','20092','예시의원','홍길동','C123','" + jjno + "','" + TEXT + "','2024-05-11 10:20:30'";
            string ow = " WHERE O_DATE='" + JSDT + "' AND O_NO='" + jsno + "'";
            // Order row for the SML and FENBETO table pairs, keyed by O_DATE and O_NO, with FLAG1
            // Y and Y_DATE/Y_TIME set as for a reported order.
            string order = "(O_DATE,O_NO,G_CODE,O_CODE,H_CODE,H_NAME,NAME,C_NO,FLAG1,FLAG2,Y_DATE,Y_TIME) VALUES (" + k + ",'B01','20092','예시의원','홍길동','C123','Y','S','20240511','102030')";
            // Two result lines: GC29MP numbers them per JSDT+JSNO+GSCD.
            string lines = "(O_DATE,O_NO,G_CODE,C29SEQQ,C29JJNO,C29TEXT) VALUES (" + k + ",'1','" + jjno + "','" + TEXT + "'), (" + k + ",'2','" + jjno + "','둘째 줄')";
            switch (code)
            {
                case "E": case "G": case "Z": case "O": case "Y": case "V":
                    // The lab code's position in "EGZOYV" selects the table name at the same
                    // position, e.g. O is index 3 and gives ITG_SML.
                    string table = "kpc_sml_ocs ITG_SML_CLEAR LORVAREN_SML ITG_SML ITG_SML_SMPLAB ITG_SML_LORBELIA".Split(' ')["EGZOYV".IndexOf(code)];
                    // ACE builds its report text from the reader's columns too.
                    string more = code == "E" ? ",ADTM,DOCT,SPLNO,LICE) VALUES (" + vals + ",'2024-05-10 09:00:00','이판독','S1','L1')" : ") VALUES (" + vals + ")";
                    // cols leaves the column list open, and more closes it; only E adds ADTM,
                    // DOCT, SPLNO and LICE.
                    Pg("DELETE FROM " + table + w + "; INSERT INTO " + table + " " + cols + more);
                    break;
                case "H":
                    // Result rows are deleted before their order rows, and the order row is
                    // inserted before its two result lines.
                    Pg("DELETE FROM SML_RESULT" + ow + "; DELETE FROM SML_ORDER" + ow + "; INSERT INTO SML_ORDER " + order + "; INSERT INTO SML_RESULT " + lines);
                    break;
                case "K":
                    Pg("DELETE FROM FENBETO_RESULT" + ow + "; DELETE FROM FENBETO_ORDER" + ow + "; INSERT INTO FENBETO_ORDER " + order + "; INSERT INTO FENBETO_RESULT " + lines);
                    break;
                case "Q":
                    // Q uses its own SUTA-prefixed columns and keys; the seeded row has SUTAFLAG D
                    // and SUTAGUBN R.
                    Pg("DELETE FROM NGTDBA.DDHSUTAM WHERE SUTAJSDT='" + JSDT + "' AND SUTAJSNO='" + jsno + "'; INSERT INTO NGTDBA.DDHSUTAM (SUTACONM,SUTAJSDT,SUTAJSNO,SUTAGSCD,"
                       + "SUTACUCD,SUTAPTNM,SUTAHNME,SUTACHNO,SUTAFLAG,SUTAGUBN,SUTAJJNO,SUTACHR1,SUTAUDTM,SUTASPLS) VALUES ('11365200'," + k + ",'20092','홍길동','예시의원','C123','D','R','"
                       + jjno + "','" + TEXT + "','20240511','S1')");
                    break;
                case "P":
                    // P is stored in MySQL; its RLST column carries the text and UDTM is a compact
                    // yyyyMMddHHmmss stamp.
                    TestDb.My("DELETE FROM tb_smlocs" + w + "; INSERT INTO tb_smlocs (JSDT,JSNO,GSCD,FLAG,GUBN,CUCD,HNME,PTNM,CHNO,JJNO,RLST,UDTM) VALUES ("
                              + k + ",'B','R','20092','예시의원','홍길동','C123','" + jjno + "','" + TEXT + "','20240511102030')");
                    break;
                case "U": case "L":
                    // U and L share one schema keyed by the single string JSDT-jsno, with REQDTE
                    // set to today and RESULT_DOWN set to F; L writes to the jjlab database and U
                    // to outlab.
                    string key = JSDT + "-" + jsno;
                    TestDb.My("DELETE FROM everresult_lab WHERE EMRequestNo='" + key + "'; DELETE FROM uploadmst WHERE SAMPLENO='" + key + "';"
                              + " INSERT INTO uploadmst (SAMPLENO,CSTITEMCD,REQDTE,RESULT_DOWN) VALUES ('" + key + "','" + GSCD + "','" + DateTime.Now.ToString("yyyyMMdd") + "','F');"
                              + " INSERT INTO everresult_lab VALUES ('" + key + "','" + GSCD + "','" + GSCD + "','B01','20092','홍길동','예시의원','" + jjno + "','C123','" + TEXT + "','"
                              + JSDT + "','" + DateTime.Now.ToString("yyyyMMdd") + "','조직병리')", code == "L" ? "jjlab" : "outlab");
                    break;
                case "9":
                    // The program sends the receipt; the lab takes it as waiting and writes its result.
                    string r = " WHERE C01JSDT='" + JSDT + "' AND C01JSNO='" + jsno + "'";
                    // Clears the own DB's receipt tables by rewriting the C01 prefix per table,
                    // e.g. C01JSDT becomes B26JSDT for GB26MP.
                    TestDb.Pg("sldb", "DELETE FROM sldblib.GC01MP" + r + "; DELETE FROM sldblib.GB01MP" + r.Replace("C01", "B01") + "; DELETE FROM sldblib.GB07MP" + r.Replace("C01", "B07")
                                      + "; DELETE FROM sldblib.GC15MP" + r.Replace("C01", "C15") + "; DELETE FROM sldblib.GB26MP" + r.Replace("C01", "B26"));
                    Pg("DELETE FROM LORVAREN_FENBETO_SELTADEX_RESULT" + w + "; DELETE FROM LORVAREN_FENBETO_SELTADEX_ORDER" + w);
                    // The receipt is sent through a real form, so the lab tables hold the order as
                    // the program writes it; the result is only filled in after that.
                    OrderSendTests.Receipt("9", jsno, jsdt: JSDT, gscd: GSCD);
                    using (frmMain form = Ui.Open()) OrderSendTests.Send(form, "9", JSDT);
                    // Writes the lab's result: JJNO, RLST R, RSLT1 as the text, FLAG D and the
                    // report time.
                    Pg("UPDATE LORVAREN_FENBETO_SELTADEX_ORDER SET CSNM='예시의원'" + w + "; UPDATE LORVAREN_FENBETO_SELTADEX_RESULT SET JJNO='" + jjno
                       + "', RLST='R', RSLT1='" + TEXT + "', FLAG='D', UDTM='2024-05-11 10:20:30'" + w);
                    break;
                default: // the centre, centre code C + lab code
                    // Any other code is a centre: CenterCode is C plus the code and LabOutNo is
                    // JSDT + jsno, e.g. T and 95014 give CT and 2024051095014.
                    string c = "'C" + code + "','" + JSDT + "','" + JSDT + jsno + "'", cw = " WHERE CenterCode='C" + code + "' AND LabOutNo='" + JSDT + jsno + "'";
                    // ImageUrl carries img, which stays empty unless the image test passes its
                    // HTTP address.
                    Pg("DELETE FROM LabOutResult" + cw + "; DELETE FROM LabOutPatient" + cw
                       + "; INSERT INTO LabOutPatient (CenterCode,LabOutDate,LabOutNo,CompCode,CompName,PatientName,PatientChartNo,officeCode) VALUES (" + c + ",'20092','예시의원','홍길동','C123','B01')"
                       + "; INSERT INTO LabOutResult (CenterCode,LabOutDate,LabOutNo,OrderCode,TestCode,TestSubCode,ResultText,PathologyNo,ReportDateTime,ResultStatus,ResultKind,ImageUrl)"
                       + " VALUES (" + c + ",'" + GSCD + "','" + GSCD + "','01','" + TEXT + "','" + jjno + "','2024-05-11 10:20:30','R','B','" + img + "')");
                    break;
            }
        }

        static frmMain Open(string code)
        {
            frmMain form = Ui.Open();
            Ui.Get<DateTimePicker>(form, "dtpREDTS").Value = Day;
            // null keeps the form's default lab selection, which the timer test uses to receive
            // from every lab.
            if (code != null) Ui.SelectLab(form, code);
            return form;
        }

        // The TEXT cells of the result grid's rows for JSDT-jsno.
        static string[] Grid(frmMain form, string jsno)
        {
            var sheet = Ui.Sheet(form, "spdResult");
            // Rows are filtered by their JSDT and JSNO cells, because the grid can also hold other
            // keys' rows.
            return Enumerable.Range(0, sheet.RowCount).Where(i => Ui.Cell(sheet, i, "JSDT") == JSDT && Ui.Cell(sheet, i, "JSNO") == jsno)
                             .Select(i => Ui.Cell(sheet, i, "TEXT")).ToArray();
        }

        [Theory]
        [InlineData("E", "95001")] [InlineData("G", "95002")] [InlineData("Z", "95003")] [InlineData("O", "95004")] [InlineData("Y", "95005")]
        [InlineData("V", "95006")] [InlineData("H", "95007")] [InlineData("K", "95008")] [InlineData("Q", "95009")] [InlineData("P", "95010")]
        [InlineData("U", "95011")] [InlineData("L", "95012")] [InlineData("9", "95013")] [InlineData("T", "95014")]
        public void ResultButton_StoresShowsAndMarksTaken(string code, string jsno)
        {
            // Each code has a distinct JSNO, so seeds for different codes never share a key.
            Wait(code, jsno);
            using (frmMain form = Open(code))
            {
                Ui.Call(form, "btnResult_Click", null, EventArgs.Empty);

                Assert.Contains(TEXT, Assert.Single(Grid(form, jsno)));
                Assert.Contains(TEXT, Stored(jsno));
                // H and K seed two result lines and both are stored, numbered 1 and 2; every other
                // lab stores one line.
                Assert.Equal(code == "H" || code == "K" ? "1|2" : "1", Stored(jsno, "C29SEQQ"));
                Assert.StartsWith("P24-0501", Stored(jsno, "C29JJNO"));
                Assert.Contains(JSDT + "-" + jsno + " " + GSCD + " 결과수신 성공", Ui.Text(form, "txtJobList"));
                // txtError must show a start line ending in S followed by an end line with a count
                // ending in E; [\s\S]* lets the match span lines.
                Assert.Matches("결과자료수신 - .+ - S [\\s\\S]*결과자료수신 - .+ 건 - E", Ui.Text(form, "txtError"));

                // Marked at the lab: the next receive no longer gets it.
                Ui.Call(form, "btnResult_Click", null, EventArgs.Empty);
                // An empty grid for the key on the second receive shows the first receive set the
                // lab's taken mark.
                Assert.Empty(Grid(form, jsno));
            }
        }

        [Fact]
        public void Timer_ReceivesEveryLab_LogsStartEnd_AndSkipsWhileRunning()
        {
            Wait("O", "95021");
            Wait("P", "95022");
            // One second before the tick, as yyyyMMddHHmmss, so only GZ90MP log rows from this run
            // are counted.
            string since = DateTime.Now.AddSeconds(-1).ToString("yyyyMMddHHmmss");
            using (frmMain form = Open(null))
            {
                // Next scheduled time before the tick; the tick must move it later.
                DateTime next = Ui.Get<DateTime>(form, "mdtNextTime");
                Ui.Call(form, "timer1_Tick", null, null);

                Assert.Contains(TEXT, Stored("95021"));
                Assert.Contains(TEXT, Stored("95022"));
                // GUBN D at both labs shows the single tick marked each result taken, one in
                // PostgreSQL and one in MySQL.
                Assert.Equal("D", PgS("SELECT GUBN FROM ITG_SML WHERE JSDT='" + JSDT + "' AND JSNO='95021'"));
                Assert.Equal("D", MyS("SELECT GUBN FROM tb_smlocs WHERE JSDT='" + JSDT + "' AND JSNO='95022'"));
                // Pairs a start row (Z90GUBN S) of program OUTIF with an end row (E) that shares
                // its Z90GUID.
                Assert.NotEqual(0L, Sl("SELECT count(*) FROM sldblib.GZ90MP S JOIN sldblib.GZ90MP E ON E.Z90GUID = S.Z90GUID AND E.Z90GUBN = 'E'"
                                    + " WHERE S.Z90GUBN = 'S' AND S.Z90PGID = 'OUTIF' AND S.Z90IDTM >= '" + since + "'"));
                Assert.True(Ui.Get<DateTime>(form, "mdtNextTime") > next);

                Wait("O", "95021");
                // With mbIsTimerRun set, the tick must do nothing: no GC29MP row is written and
                // the lab row stays at R.
                Ui.Set(form, "mbIsTimerRun", true);
                Ui.Call(form, "timer1_Tick", null, null);
                Assert.Equal("", Stored("95021"));
                Assert.Equal("R", PgS("SELECT GUBN FROM ITG_SML WHERE JSDT='" + JSDT + "' AND JSNO='95021'"));
            }
        }

        [Fact]
        public void FailedStore_MarksLabRowErrorWithItsText()
        {
            // REJECT-ME is the pathology number that the check constraint below refuses, so only
            // this row's store fails.
            Wait("E", "95031", "REJECT-ME");
            // NOT VALID means existing GC29MP rows are not checked when the constraint is added;
            // the DROP first lets reruns add it again.
            TestDb.Pg("sldb", "ALTER TABLE sldblib.GC29MP DROP CONSTRAINT IF EXISTS gc29mp_rr_reject; ALTER TABLE sldblib.GC29MP ADD CONSTRAINT gc29mp_rr_reject CHECK (C29JJNO <> 'REJECT-ME') NOT VALID");
            try
            {
                using (frmMain form = Open("E"))
                {
                    Ui.Call(form, "btnResult_Click", null, EventArgs.Empty);
                    Assert.Equal("", Stored("95031"));
                    // After the failed store the lab row is marked E, and EROR keeps the database
                    // error text, which names the constraint.
                    Assert.Equal("E", PgS("SELECT GUBN FROM kpc_sml_ocs WHERE JSDT='" + JSDT + "' AND JSNO='95031'"));
                    Assert.Contains("gc29mp_rr_reject", Convert.ToString(PgS("SELECT EROR FROM kpc_sml_ocs WHERE JSDT='" + JSDT + "' AND JSNO='95031'")));
                    Assert.Contains(JSDT + "-95031 " + GSCD + " 결과수신 실패", Ui.Text(form, "txtJobList"));
                }
            }
            finally
            {
                // Dropped in finally, so a failed assertion does not leave GC29MP refusing rows
                // for other tests.
                TestDb.Pg("sldb", "ALTER TABLE sldblib.GC29MP DROP CONSTRAINT IF EXISTS gc29mp_rr_reject");
            }
        }

        [Fact]
        public void CentreX_ImageDownloadedSentByFtpAndBackedUp()
        {
            string dir = Path.Combine(Path.GetTempPath(), "rr-img-" + Guid.NewGuid().ToString("N")), today = DateTime.Now.ToString("yyyyMMdd");
            // The expected FTP path joins a fixed folder, today's date and JSDT + jsno + test code
            // + _01.jpg.
            string name = JSDT + "95041" + GSCD + "_01.jpg", ftp = "/var/tmp/outif/ftp/SRLIMAGE/2004/" + today + "/" + name;
            // Small fixed body served as image/jpeg and compared byte for byte at both
            // destinations.
            byte[] jpg = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 };
            // Deleted first, so the read below can only see this run's copy.
            File.Delete(ftp);
            var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:18741/");
            http.Start();
            // Serves a single request; the listener does not wait for another one afterwards.
            http.BeginGetContext(ar =>
            {
                var c = http.EndGetContext(ar);
                c.Response.ContentType = "image/jpeg";
                c.Response.OutputStream.Write(jpg, 0, jpg.Length);
                c.Response.Close();
            }, null);
            try
            {
                // X goes to the centre branch of Wait, so the URL is stored in
                // LabOutResult.ImageUrl.
                Wait("X", "95041", img: "http://127.0.0.1:18741/r/1.jpg");
                using (frmMain form = Open("X"))
                {
                    // Points the image work folder at a fresh temp directory; afterwards the file
                    // must be under Backup/today and Current must be empty.
                    Ui.Set(form, "msImagePath", dir);
                    Ui.Call(form, "btnResult_Click", null, EventArgs.Empty);

                    Assert.Equal(jpg, File.ReadAllBytes(ftp));
                    Assert.Equal(jpg, File.ReadAllBytes(Path.Combine(dir, "Backup", today, name)));
                    Assert.Empty(Directory.GetFiles(Path.Combine(dir, "Current")));
                }
            }
            finally
            {
                http.Close();
                // The temp image directory is deleted even when an assertion fails.
                Directory.Delete(dir, true);
            }
        }
    }
}

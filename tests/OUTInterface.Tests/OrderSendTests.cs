/*
 * Drives the main window against live databases. A receipt is written into the own sldb tables,
 * the form is opened, a lab row is selected and the send handler is invoked by reflection. The
 * test then checks the order grid, the job log text, the lab's order table and the send history.
 * Other tests play the lab's report with raw SQL and answer the result lookup's input box, or
 * insert a cancel row and call sbInitResult. The constructor wipes every row under the 202402
 * prefix before each test, since xUnit builds a new instance per test.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace OUTInterface.Tests
{
    /// <summary>
    /// From the main window: order send (접수자료 전송, btnSend_Click) for each lab code, result lookup for one receipt
    /// (mnuSelectResult_Click) and the cancelled-result reset (sbInitResult). Receipts in the own DB on 202402dd.
    /// </summary>
    public class OrderSendTests
    {
        /// <summary>
        /// Every receipt uses this date and test code unless Receipt is given others.
        /// </summary>
        const string JSDT = "20240201", GSCD = "PF201";

        /// <summary>
        /// Pg runs statements on PostgreSQL's outlab database.
        /// </summary>
        static void Pg(string sql) { TestDb.Pg("outlab", sql); }
        /// <summary>
        /// Sl runs statements on sldb, which holds the own system's tables.
        /// </summary>
        static void Sl(string sql) { TestDb.Pg("sldb", sql); }
        // db: a PostgreSQL database, or "my" / "jjlab" for MariaDB's outlab / jjlab.
        static object Scalar(string db, string sql)
        {
            // For example, "my" runs on MariaDB's outlab, "jjlab" on MariaDB's jjlab, and "sldb"
            // on PostgreSQL.
            if (db == "my" || db == "jjlab") return TestDb.MyScalar(sql, db == "my" ? "outlab" : db);
            return TestDb.PgScalar(db, sql);
        }
        /// <summary>
        /// The scalar is converted to long so assertions can compare it with 1L or 0L whatever
        /// numeric type the driver returns.
        /// </summary>
        static long Count(string db, string sql) { return Convert.ToInt64(Scalar(db, sql)); }

        /// <summary>Drops every 202402 row of the own DB and of the labs, and sets up this test code.</summary>
        public OrderSendTests()
        {
            // Cancel rows (GC01CP) and send history (GB26MP) are cleared along with the receipts,
            // so the counts see only this test's rows. The test code is re-created with GA11MP
            // value '11', which is the '11' the sends carry as BOCD, INSU_NO or SUTABOCD.
            Sl("DELETE FROM sldblib.GC01MP WHERE C01JSDT LIKE '202402%'; DELETE FROM sldblib.GB01MP WHERE B01JSDT LIKE '202402%';"
               + " DELETE FROM sldblib.GC15MP WHERE C15JSDT LIKE '202402%'; DELETE FROM sldblib.GB07MP WHERE B07JSDT LIKE '202402%'; DELETE FROM sldblib.GB26MP WHERE B26JSDT LIKE '202402%';"
               + " DELETE FROM sldblib.GC01CP WHERE C01JSDT LIKE '202402%';"
               + " DELETE FROM sldblib.GA03MP WHERE A03GSCD = '" + GSCD + "'; DELETE FROM sldblib.GA11MP WHERE A11GSCD = '" + GSCD + "';"
               + " INSERT INTO sldblib.GA03MP VALUES ('" + GSCD + "', '조직병리검사', 'Y', '', ''); INSERT INTO sldblib.GA11MP VALUES ('" + GSCD + "', '11')");
            // These lab tables all key on JSDT. The tables with their own key columns follow.
            foreach (string t in "kpc_sml_ocs ITG_SML_CLEAR LORVAREN_SML ITG_SML ITG_SML_SMPLAB ITG_SML_LORBELIA ITG_SML_FOUPL ITG_SML_HWASIN ITG_SML_CFC".Split(' '))
                Pg("DELETE FROM " + t + " WHERE JSDT LIKE '202402%'");
            Pg("DELETE FROM sml_result WHERE O_DATE LIKE '202402%'; DELETE FROM sml_order WHERE O_DATE LIKE '202402%';"
               + " DELETE FROM FENBETO_RESULT WHERE O_DATE LIKE '202402%'; DELETE FROM FENBETO_ORDER WHERE O_DATE LIKE '202402%';"
               + " DELETE FROM ngtdba.ddhsutam WHERE SUTAJSDT LIKE '202402%';"
               + " DELETE FROM LORVAREN_FENBETO_SELTADEX_RESULT WHERE JSDT LIKE '202402%'; DELETE FROM LORVAREN_FENBETO_SELTADEX_ORDER WHERE JSDT LIKE '202402%';"
               + " DELETE FROM LabOutResult WHERE LabOutDate LIKE '202402%'; DELETE FROM LabOutTest WHERE LabOutDate LIKE '202402%';"
               + " DELETE FROM LabOutOrder WHERE LabOutDate LIKE '202402%'; DELETE FROM LabOutPatient WHERE LabOutDate LIKE '202402%'");
            // MariaDB holds two lab databases. Code U writes to the default one and code L to
            // jjlab, so everresult_lab and uploadmst are cleared in both.
            TestDb.My("DELETE FROM tb_smlocs WHERE JSDT LIKE '202402%'; DELETE FROM everresult_lab WHERE EMRequestNo LIKE '202402%';"
                      + " DELETE FROM uploadmst WHERE SAMPLENO LIKE '202402%'");
            TestDb.My("DELETE FROM everresult_lab WHERE EMRequestNo LIKE '202402%'; DELETE FROM uploadmst WHERE SAMPLENO LIKE '202402%'", "jjlab");
        }

        /// <summary>One receipt line (tissue, C01SECD 65) of jsdt-jsno for the lab row with this lab code.</summary>
        internal static void Receipt(string code, string jsno, string agee = "44", string jsdt = JSDT, string gscd = GSCD)
        {
            // GC01MP takes its lab column from the lab master: the join picks AENAC5 of the lab
            // whose A02MCOD equals code. If no lab has that code, the SELECT inserts nothing and
            // only the patient rows are written. GB07MP's '20240130' shows up as C_DATE or P_DATE
            // at the labs. GC15MP's '20240131', 'F6', 'SB1' and 'BC001' show up as SEDT, EPCD,
            // SBNO and BCNO.
            string row = "'" + jsdt + "', '" + jsno + "'";
            Sl("INSERT INTO sldblib.GC01MP SELECT " + row + ", '" + gscd + "', '', '20092', 'K1', 'B01', '65', A.AENAC5, 'Y1', ''"
               + " FROM sldblib.GAEMP A JOIN sldblib.GA02MP L ON L.A02CODE = A.AECODE WHERE L.A02MCOD = '" + code + "';"
               + " INSERT INTO sldblib.GB01MP VALUES (" + row + ", 'C123', '홍길동', '19800101', '800101', '1234567', 'M', '" + agee + "', '직장', '김의사', '3W', '');"
               + " INSERT INTO sldblib.GB07MP VALUES (" + row + ", '20240130', '0900');"
               + " INSERT INTO sldblib.GC15MP VALUES (" + row + ", '20240131', 'F6', 'SB1', 'BC001')");
        }

        /// <summary>접수자료 전송 for the lab row with this code on jsdt, with the grid view ticked, as the user does it.</summary>
        internal static void Send(frmMain form, string code, string jsdt = JSDT)
        {
            // The handler runs synchronously through reflection. Ticking chkView makes the sent
            // rows show in spdOrder, and DoEvents lets queued UI messages run before the
            // assertions.
            Ui.SelectLab(form, code);
            Ui.Get<DateTimePicker>(form, "dtpREDTS").Value = DateTime.ParseExact(jsdt, "yyyyMMdd", null);
            Ui.Get<CheckBox>(form, "chkView").Checked = true;
            Ui.Call(form, "btnSend_Click", null, EventArgs.Empty);
            Application.DoEvents();
        }

        static long History(string jsno)
        {
            // A successful send adds one GB26MP row for the receipt and test code; a failed send
            // adds none.
            return Count("sldb", "SELECT count(*) FROM sldblib.GB26MP WHERE B26JSDT = '" + JSDT + "' AND B26JSNO = '" + jsno + "' AND B26GSCD = '" + GSCD + "'");
        }

        // Per code: the lab's database and the row that must hold the sent receipt ({0} JSNO), with the columns that show the argument mapping.
        [Theory]
        [InlineData("E", "80001", "outlab", "kpc_sml_ocs WHERE JSDT='20240201' AND JSNO='{0}' AND FLAG='B' AND GUBN='W' AND HNME='예시병원' AND JNID='8001011' AND BOCD='11' AND STCD='S001' AND SBNO='SB1' AND WARD='3W' AND DEPT='직장' AND SEDT='20240131' AND EPCD='F6' AND REQ_DOCT='김의사'")]
        [InlineData("G", "80002", "outlab", "ITG_SML_CLEAR WHERE JSDT='20240201' AND JSNO='{0}' AND FLAG='B' AND HNME='예시병원' AND JNID='8001011' AND BOCD='11' AND DTNM='김의사' AND BSCD='B01'")]
        [InlineData("Z", "80003", "outlab", "LORVAREN_SML WHERE JSDT='20240201' AND JSNO='{0}' AND EXNO='20240201_{0}_PF201' AND FLAG='B' AND HNME='예시병원' AND PTNM='홍길동' AND BOCD='11' AND DTNM='김의사'")]
        [InlineData("O", "80004", "outlab", "ITG_SML WHERE JSDT='20240201' AND JSNO='{0}' AND FLAG='B' AND HNME='예시병원' AND CHNO='C123' AND BOCD='11' AND DTNM='김의사'")]
        [InlineData("Y", "80005", "outlab", "ITG_SML_SMPLAB WHERE JSDT='20240201' AND JSNO='{0}' AND FLAG='B' AND HNME='예시병원' AND BOCD='11' AND BCNO='BC001' AND DTNM='김의사'")]
        [InlineData("H", "80006", "outlab", "sml_order WHERE O_DATE='20240201' AND O_NO='{0}' AND O_CODE='B01' AND H_CODE='20092' AND H_NAME='예시병원' AND NAME='홍길동' AND J_NO_1='800101' AND C_DATE='20240130' AND FLAG1='U' AND FLAG2='S' AND G_NO='SB1' AND DEPT='직장' AND DOCT='김의사'")]
        [InlineData("K", "80007", "outlab", "FENBETO_ORDER WHERE O_DATE='20240201' AND O_NO='{0}' AND O_CODE='B01' AND H_NAME='예시병원' AND INSU_NO='11' AND NAME='홍길동' AND P_DATE='20240130' AND FLAG1='U' AND FLAG2='S' AND D_NAME='김의사'")]
        [InlineData("Q", "80008", "outlab", "ngtdba.ddhsutam WHERE SUTAJSDT='20240201' AND SUTAJSNO='{0}' AND SUTACUCD='20092' AND SUTAFLAG='D' AND SUTABOCD='11' AND SUTAHNME='예시병원' AND SUTAPTNM='홍길동' AND SUTAJNID='8001011'")]
        [InlineData("P", "80009", "my", "tb_smlocs WHERE JSDT='20240201' AND JSNO='{0}' AND FLAG='B' AND HNME='예시병원' AND JNID='8001011234567' AND BOCD='11' AND TRNM='직장' AND DTNM='김의사' AND BSCD='B01'")]
        [InlineData("U", "80010", "my", "uploadmst WHERE SAMPLENO='20240201-{0}' AND CSTCD='20092' AND PATNM='홍길동' AND BIRDTE='800101' AND BIGO2='B01' AND DOCNM='김의사' AND HOSPLC='직장' AND Age='44'")]
        [InlineData("L", "80011", "jjlab", "uploadmst WHERE SAMPLENO='20240201-{0}' AND CSTCD='20092' AND PATNM='홍길동' AND DOCNM='김의사'")]
        [InlineData("9", "80012", "outlab", "LORVAREN_FENBETO_SELTADEX_ORDER WHERE JSDT='20240201' AND JSNO='{0}' AND TYPE='B' AND CUCD='20092' AND PTNM='홍길동' AND JNID='8001011' AND AGEE=44 AND JKNM='직장' AND MENM='김의사' AND WARD='3W'")]
        [InlineData("T", "80013", "outlab", "LabOutPatient WHERE CenterCode='CT' AND LabOutNo='20240201{0}' AND PatientName='홍길동' AND CompName='예시병원' AND PatientDoctorName='김의사'")]
        [InlineData("V", "80014", "outlab", "ITG_SML_LORBELIA WHERE JSDT='20240201' AND JSNO='{0}' AND FLAG='B' AND HNME='예시병원' AND JNID='8001011' AND BOCD='11' AND BCNO='BC001' AND DTNM='김의사' AND JKNM='직장'")]
        public void Send_EachLabCode_StoresOrderAtLabAndHistory(string code, string jsno, string db, string labRow)
        {
            Receipt(code, jsno);
            // Disposing the form at the end lets the next test open a fresh one with fresh static
            // state loaded.
            using (frmMain form = Ui.Open())
            {
                Send(form, code);

                FarPoint.Win.Spread.SheetView order = Ui.Sheet(form, "spdOrder");
                // This is the only receipt under the 202402 prefix, so the order grid holds
                // exactly one row.
                Assert.Equal(1, order.RowCount);
                Assert.Equal(jsno, Ui.Cell(order, 0, "C01JSNO"));
                // For example, the log line reads '20240201-80001 PF201 접수전송 성공'.
                Assert.Contains(JSDT + "-" + jsno + " " + GSCD + " 접수전송 성공", Ui.Text(form, "txtJobList"));
                // The WHERE clause of labRow carries the mapping checks, so exactly one match
                // proves the order reached that lab with those values. For U and L the key is
                // JSDT-JSNO in SAMPLENO; for T it is JSDT and JSNO run together in LabOutNo.
                Assert.Equal(1L, Count(db, "SELECT count(*) FROM " + string.Format(labRow, jsno)));
                Assert.Equal(1L, History(jsno));
            }
        }

        [Fact]
        public void Send_Twice_LogsReceiptExists()
        {
            Receipt("G", "80101");
            using (frmMain form = Ui.Open())
            {
                Send(form, "G");
                Send(form, "G");
                // The second send logs the lab's name in brackets. The count below shows that no
                // second row was added.
                Assert.Contains(JSDT + "-80101 " + GSCD + " 접수자료 존재 [ CLEAR ]", Ui.Text(form, "txtJobList"));
                Assert.Equal(1L, Count("outlab", "SELECT count(*) FROM ITG_SML_CLEAR WHERE JSDT='" + JSDT + "' AND JSNO='80101'"));
            }
        }

        // 9: the lab refuses the row (age not a number), its error is logged; F: no case in the switch, nothing is sent.
        [Theory]
        [InlineData("9", "4a", "SHHPATH", true)]
        [InlineData("F", "44", "FOUPL", false)]
        public void Send_NotSent_LogsFailureAndNoHistory(string code, string agee, string name, bool withError)
        {
            // The age '4a' is passed through unchanged, so it is the lab that refuses the row for
            // code 9.
            Receipt(code, "80201", agee);
            using (frmMain form = Ui.Open())
            {
                Send(form, code);
                // Exactly one log line may mention this receipt.
                string line = Ui.Text(form, "txtJobList").Split('\n').Single(l => l.Contains(JSDT + "-80201"));
                Assert.Contains(GSCD + " 접수전송 실패 [ " + name + " ]  - ", line);
                // The text after ']  - ' is the error, for example '... 접수전송 실패 [ SHHPATH ]  -
                // <error>'. It is non-empty for code 9 and empty for F, where no send ran.
                Assert.Equal(withError, line.Split(new[] { "]  - " }, StringSplitOptions.None)[1].Trim() != "");
                Assert.Equal(0L, History("80201"));
                Assert.Equal(0L, Count("outlab", "SELECT count(*) FROM " + (code == "F" ? "ITG_SML_FOUPL" : "LORVAREN_FENBETO_SELTADEX_ORDER") + " WHERE JSDT='" + JSDT + "' AND JSNO='80201'"));
            }
        }

        // Per code: what the lab writes once its report is done ({0} JSNO, {1} the lookup key JSDT-JSNO).
        [Theory]
        [InlineData("E", "outlab", "UPDATE kpc_sml_ocs SET GUBN='R', JJNO='P24-0001', CHR1='판독 소견', UDTM='2024-02-02 10:20:30', ADTM='2024-02-01 09:00:00', DOCT='이판독', SPLNO='S1', LICE='L1' WHERE JSDT='20240201' AND JSNO='{0}'")]
        [InlineData("G", "outlab", "UPDATE ITG_SML_CLEAR SET GUBN='R', JJNO='P24-0001', CHR1='판독 소견', UDTM='2024-02-02 10:20:30' WHERE JSDT='20240201' AND JSNO='{0}'")]
        [InlineData("Z", "outlab", "UPDATE LORVAREN_SML SET GUBN='R', JJNO='P24-0001', CHR1='판독 소견', UDTM='2024-02-02 10:20:30' WHERE JSDT='20240201' AND JSNO='{0}'")]
        [InlineData("O", "outlab", "UPDATE ITG_SML SET GUBN='R', JJNO='P24-0001', CHR1='판독 소견', UDTM='2024-02-02 10:20:30' WHERE JSDT='20240201' AND JSNO='{0}'")]
        [InlineData("Y", "outlab", "UPDATE ITG_SML_SMPLAB SET GUBN='R', JJNO='P24-0001', CHR1='판독 소견', UDTM='2024-02-02 10:20:30' WHERE JSDT='20240201' AND JSNO='{0}'")]
        [InlineData("V", "outlab", "UPDATE ITG_SML_LORBELIA SET GUBN='R', JJNO='P24-0001', CHR1='판독 소견', UDTM='2024-02-02 10:20:30' WHERE JSDT='20240201' AND JSNO='{0}'")]
        [InlineData("H", "outlab", "UPDATE sml_order SET FLAG1='Y', Y_DATE='20240202', Y_TIME='102030' WHERE O_DATE='20240201' AND O_NO='{0}'; INSERT INTO sml_result VALUES ('20240201','{0}','PF201','1','P24-0001','판독 소견')")]
        [InlineData("K", "outlab", "UPDATE FENBETO_ORDER SET FLAG1='Y', Y_DATE='20240202', Y_TIME='102030' WHERE O_DATE='20240201' AND O_NO='{0}'; INSERT INTO FENBETO_RESULT VALUES ('20240201','{0}','PF201','1','P24-0001','판독 소견')")]
        [InlineData("Q", "outlab", "UPDATE ngtdba.ddhsutam SET SUTAGUBN='R', SUTAJJNO='P24-0001', SUTACHR1='판독 소견^@둘째 줄', SUTAUDTM='20240202' WHERE SUTAJSDT='20240201' AND SUTAJSNO='{0}'")]
        [InlineData("P", "my", "UPDATE tb_smlocs SET GUBN='R', JJNO='P24-0001', RLST='판독 소견', UDTM='20240202102030' WHERE JSDT='20240201' AND JSNO='{0}'")]
        [InlineData("U", "my", "INSERT INTO everresult_lab VALUES ('{1}','PF201','PF201','B01','20092','홍길동','예시병원','P24-0001','C123','판독 소견','20240202',DATE_FORMAT(NOW(),'%Y%m%d'),'조직병리')")]
        [InlineData("L", "jjlab", "INSERT INTO everresult_lab VALUES ('{1}','PF201','PF201','B01','20092','홍길동','예시병원','P24-0001','C123','판독 소견','20240202',DATE_FORMAT(NOW(),'%Y%m%d'),'조직병리')")]
        [InlineData("9", "outlab", "UPDATE LORVAREN_FENBETO_SELTADEX_RESULT SET JJNO='B24-0001', RLST='R', RSLT1='판독 소견', RSLT2='  ', RSLT4='끝', FLAG='D', UDTM='2024-02-02 10:20:30' WHERE JSDT='20240201' AND JSNO='{0}'")]
        [InlineData("T", "outlab", "UPDATE LabOutResult SET ResultText='판독 소견', PathologyNo='P24-1', ReportDateTime='2024-02-02 10:20:30', ResultStatus='R' WHERE CenterCode='CT' AND LabOutNo='20240201{0}'")]
        [InlineData("F", "outlab", "INSERT INTO ITG_SML_FOUPL (JSDT,JSNO,GSCD,CUCD,GUBN,PTNM,JJNO,CHR1,UDTM,UID) VALUES ('20240201','{0}','PF201','20092','R','홍길동','P24-0001','판독 소견','2024-02-02 10:20:30','U-1')")]
        [InlineData("4", "outlab", "INSERT INTO ITG_SML_HWASIN (JSDT,JSNO,GSCD,CUCD,GUBN,PTNM,JJNO,CHR1,UDTM) VALUES ('20240201','{0}','PF201','20092','R','홍길동','P24-0001','판독 소견','2024-02-02 10:20:30')")]
        [InlineData("C", "outlab", "INSERT INTO ITG_SML_CFC (JSDT,JSNO,GSCD,GSCD_O,CUCD,GUBN,PTNM,JJNO,CHR1,UDTM) VALUES ('20240201','{0}','PF201','O-1','20092','R','홍길동','P24-0001','판독 소견','2024-02-02 10:20:30')")]
        public void Lookup_EachLabCode_ShowsReceiptResult(string code, string db, string labReport)
        {
            // key is the text typed into the lookup box, JSDT-JSNO, here '20240201-80301'.
            const string jsno = "80301", key = JSDT + "-" + jsno;
            Receipt(code, jsno);
            using (frmMain form = Ui.Open())
            {
                // The F, 4 and C statements insert the lab's row whole instead of updating a row
                // written by the send.
                Send(form, code);
                // {0} is the JSNO, and {1} is the key for the labs whose result table is keyed by
                // it.
                string sql = string.Format(labReport, jsno, key);
                // Scalar is used here only to run the lab's statement; its value is ignored.
                Scalar(db, sql);

                // The lookup opens an input box. Dialogs answers it with key and presses its
                // accept button, so the handler finishes inside this call.
                Ui.Dialogs(() => Ui.Call(form, "mnuSelectResult_Click", null, EventArgs.Empty), Ui.Input(key));

                FarPoint.Win.Spread.SheetView result = Ui.Sheet(form, "spdResult");
                Assert.Equal(1, result.RowCount);
                Assert.Equal(new[] { JSDT, jsno, GSCD }, new[] { "JSDT", "JSNO", "GSCD" }.Select(c => Ui.Cell(result, 0, c)));
                // TEXT is checked with Contains because some reports carry more than this text,
                // such as a second line.
                Assert.Contains("판독 소견", Ui.Cell(result, 0, "TEXT"));
                // For example, the status line reads '20240201-80301 자료찾기완료 - 1 건'.
                Assert.Contains(key + " 자료찾기완료 - 1 건", Ui.Text(form, "txtError"));
            }
        }

        [Fact]
        public void Lookup_InputWithoutDash_ShowsMessage()
        {
            using (frmMain form = Ui.Open())
            {
                Ui.SelectLab(form, "G");
                // The input lacks the '-', so the handler shows only a message box, which Dialogs
                // closes and records, and leaves the result grid empty.
                var texts = Ui.Dialogs(() => Ui.Call(form, "mnuSelectResult_Click", null, EventArgs.Empty), Ui.Input(JSDT + "80301"));
                Assert.Contains("접수일자-접수번호 (ex:20180101-99991) 를 입력하라고!!!!", texts);
                Assert.Equal(0, Ui.Sheet(form, "spdResult").RowCount);
            }
        }

        // G: the ITG_SML family gets the raw C01SECD "65"; V: LORBELIA gets it too; 9: SHHPATH back to STAT 'W';
        // I: the REST partner has no case, the cancel is still handled.
        [Theory]
        [InlineData("G", "ITG_SML_CLEAR", "GUBN", "R")]
        [InlineData("V", "ITG_SML_LORBELIA", "GUBN", "R")]
        [InlineData("9", "LORVAREN_FENBETO_SELTADEX_ORDER", "STAT", "W")]
        [InlineData("I", null, null, null)]
        public void InitResult_CancelRow_ResetsLabAndMarksHandled(string code, string table, string status, string waiting)
        {
            Receipt(code, "80401");
            using (frmMain form = Ui.Open())
            {
                if (table != null)
                {
                    Send(form, code);
                    // The lab's status column is put at 'D' so the reset's change can be seen.
                    Pg("UPDATE " + table + " SET " + status + "='D' WHERE JSDT='" + JSDT + "' AND JSNO='80401'");
                }
                // The cancel row for this receipt is inserted with 'N'; after the reset, its
                // C01CFLG must read 'Y'.
                Sl("INSERT INTO sldblib.GC01CP VALUES ('" + JSDT + "', '80401', '" + GSCD + "', 'N', '" + JSDT + "')");

                // This is called directly by reflection with no arguments.
                Ui.Call(form, "sbInitResult");

                // For example, G's GUBN 'D' must go back to 'R', and 9's STAT back to 'W'.
                if (table != null) Assert.Equal(1L, Count("outlab", "SELECT count(*) FROM " + table + " WHERE JSDT='" + JSDT + "' AND JSNO='80401' AND " + status + "='" + waiting + "'"));
                Assert.Equal(1L, Count("sldb", "SELECT count(*) FROM sldblib.GC01CP WHERE C01JSDT='" + JSDT + "' AND C01JSNO='80401' AND C01CFLG='Y'"));
            }
        }
    }
}

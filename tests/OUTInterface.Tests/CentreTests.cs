/*
 * Runs the centre interface classes and DiogeneServiceImpl against the live PostgreSQL databases
 * "outlab" and "sldb" through TestDb, then checks the outcome with plain SQL counts and lookups.
 * The constructor points the static connection fields of all four clsOCS classes at the test
 * server and deletes this centre code's rows from the four LabOut tables. xUnit builds a new
 * instance for each test, so every test starts with no LabOut rows for CC. Tests that use sldblib
 * or ITG_SML tables clear their own rows first. Send and Row build the same fixed patient; only
 * the receipt, test code, sub-test code and YYCD vary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using OUTInterface.Models.dcl.dto;
using OUTInterface.Models.dcl.service;
using Xunit;

namespace OUTInterface.Tests
{
    /// <summary>
    /// The shared centre (clsOCS_INFO over DiogeneServiceImpl, LabOut* in outlab; the own DB's GB26MP/GB26CP in sldb)
    /// and the labs F, 4, C. The centre's result columns are set with plain SQL, as the centre would.
    /// </summary>
    public class CentreTests
    {
        /// <summary>
        /// Database name passed to TestDb for the own DB's sldblib tables.
        /// </summary>
        const string Sldb = "sldb";
        /// <summary>
        /// CC is the only centre code written, cleaned up or counted, so other centres' rows are
        /// never touched; JSDT is the receipt date of every row.
        /// </summary>
        const string CC = "T9001", JSDT = "20240107";
        /// <summary>
        /// Same host, user, password and catalog as the constructor puts into the static fields,
        /// handed to the service through DclDtoList.serverInfo.
        /// </summary>
        static readonly List<string> ServerInfo = new List<string> { TestDb.Host, TestDb.User, TestDb.Pwd, "outlab" };
        /// <summary>
        /// Columns every lookup must return; getResult also adds EXNO and IMG, and getDataByKey
        /// adds IMG.
        /// </summary>
        static readonly string[] DisplayColumns = { "JSDT", "JSNO", "GSCD", "ATCD", "BSCD", "CUCD", "PTNM", "CUNM", "JJNO", "CHNO", "TEXT", "REDT", "RETM", "ERROR", "STATUS", "GBN" };

        public CentreTests()
        {
            // These fields are static and shared by all tests, so they are set again before each
            // test.
            clsOCS_INFO.msServer = clsOCS_FOUPL.msServer = clsOCS_HWASIN.msServer = clsOCS_CFC.msServer = TestDb.Host;
            clsOCS_INFO.msServerID = clsOCS_FOUPL.msServerID = clsOCS_HWASIN.msServerID = clsOCS_CFC.msServerID = TestDb.User;
            clsOCS_INFO.msServerPwd = clsOCS_FOUPL.msServerPwd = clsOCS_HWASIN.msServerPwd = clsOCS_CFC.msServerPwd = TestDb.Pwd;
            clsOCS_INFO.msCatalog = clsOCS_FOUPL.msCatalog = clsOCS_HWASIN.msCatalog = clsOCS_CFC.msCatalog = "outlab";
            // Only LabOut rows are cleared here; sldblib and ITG_SML rows are cleared by the tests
            // that use them.
            foreach (string t in new[] { "LabOutPatient", "LabOutOrder", "LabOutTest", "LabOutResult" })
                TestDb.Pg("outlab", "DELETE FROM " + t + " WHERE CenterCode = '" + CC + "'");
        }

        /// <summary>
        /// Returns the first column of the first row.
        /// </summary>
        static object Outlab(string sql) { return TestDb.PgScalar("outlab", sql); }
        /// <summary>
        /// The optional where text is appended after the CenterCode test, so it must begin with "
        /// AND".
        /// </summary>
        static long Count(string table, string where = "") { return Convert.ToInt64(Outlab("SELECT count(*) FROM " + table + " WHERE CenterCode = '" + CC + "'" + where)); }

        // As frmMain.QuataliaResultAndOrderSend.cs calls it: centre code, CUCD, JSDT, JSNO, GSCD, ATCD, ... YYCD.
        static int Send(string jsno, string gscd, string atcd, string ptnm = "홍길동")
        {
            // Returns OrderInsert's result code: 1 on success, -2 when the result row exists
            // already, -1 when an insert fails, as the tests below check.
            return clsOCS_INFO.OrderInsert(CC, "20092", JSDT, jsno, gscd, atcd, "조직병리검사", "C123", ptnm, "K1", "조직", "19800101", "800101", "1234567",
                                           "M", "44", "", "3W", "내과", "김의사", "", "", "20240107", "", "예시의원", "B01", "", "65", "S1", "11", "Y1");
        }

        static DclDto Row(string jsno, string gscd, string atcd, string yycd = "Y1")
        {
            // Carries the same patient data as Send, with yycd defaulting to "Y1".
            return new DclDto(CC, JSDT, jsno, "20092", "예시의원", "", "홍길동", "44", "M", "800101", "1234567", "C123", "3W", "김의사", "내과", "",
                              "B01", "", gscd, "조직병리검사", "K1", "조직", yycd, atcd, "11");
        }

        [Fact]
        public void Info_SendResultMarkReset()
        {
            // Two sub-tests of one receipt, sent one row at a time as frmMain does: both reach the centre.
            Assert.Equal(1, Send("90011", "PA001", "01"));
            Assert.Equal(1, Send("90011", "PA001", "02"));
            Assert.Equal(1, Count("LabOutPatient"));
            Assert.Equal(1, Count("LabOutOrder"));
            Assert.Equal(1, Count("LabOutTest"));
            // LabOutNo is JSDT followed by JSNO, so receipt 90011 gives JSDT + "90011".
            Assert.Equal(2, Count("LabOutResult", " AND LabOutDate = '" + JSDT + "' AND LabOutNo = '" + JSDT + "90011'"));

            // Plays the centre writing a result for sub-test 01 only, so sub-test 02 stays without
            // one.
            TestDb.Pg("outlab", "UPDATE LabOutResult SET ResultText = '판독 소견', PathologyNo = 'P24-1', ReportDateTime = '2024-01-08 10:20:30',"
                              + " ResultStatus = 'R', ImageUrl = 'http://127.0.0.1/img/1.jpg', ResultKind = 'C'"
                              + " WHERE CenterCode = '" + CC + "' AND TestSubCode = '01'");

            // Only the row with a written result comes back.
            DataTable dt = clsOCS_INFO.getResult(CC);
            Assert.Single(dt.Rows);
            foreach (string c in DisplayColumns.Concat(new[] { "EXNO", "IMG" })) Assert.True(dt.Columns.Contains(c), c);
            DataRow r = dt.Rows[0];
            // ReportDateTime comes back split into REDT and RETM; PathologyNo shows as JJNO,
            // ResultText as TEXT, ResultStatus as STATUS and ImageUrl as IMG.
            Assert.Equal(new object[] { JSDT, "90011", "PA001", "01", "B01", "20092", "홍길동", "P24-1", "판독 소견", "2024-01-08", "10:20:30", "R", "http://127.0.0.1/img/1.jpg" },
                         new[] { "JSDT", "JSNO", "GSCD", "ATCD", "BSCD", "CUCD", "PTNM", "JJNO", "TEXT", "REDT", "RETM", "STATUS", "IMG" }.Select(c => r[c]).ToArray());

            // Once marked, the row leaves getResult, but getDataByKey still returns both sub-tests
            // and shows "D" as the marked row's STATUS.
            Assert.Equal(1, clsOCS_INFO.UpdateStatus(CC, JSDT, "90011", "PA001", "01", ""));
            Assert.Empty(clsOCS_INFO.getResult(CC).Rows);

            dt = clsOCS_INFO.getDataByKey(CC, JSDT, "90011");
            Assert.Equal(2, dt.Rows.Count);
            foreach (string c in DisplayColumns.Concat(new[] { "IMG" })) Assert.True(dt.Columns.Contains(c), c);
            Assert.Equal("D", dt.Rows[0]["STATUS"]);

            // UpdateInit undoes the mark, so the row is returned by getResult again.
            Assert.Equal(1, clsOCS_INFO.UpdateInit(CC, JSDT, "90011", "PA001", "01"));
            Assert.Single(clsOCS_INFO.getResult(CC).Rows);
        }

        [Fact]
        public void Info_SentAgain_IsMinus2_AndTheNextSendStillGoes()
        {
            Assert.Equal(1, Send("90012", "PA001", "01"));
            // A second send of the same key is refused with -2, and msError names the table that
            // refused it.
            Assert.Equal(-2, Send("90012", "PA001", "01"));
            Assert.Contains("LabOutResult", clsOCS_INFO.msError);
            // The refusal leaves nothing that blocks the next receipt; the count of 2 shows the
            // refused send added no result row.
            Assert.Equal(1, Send("90013", "PA001", "01"));
            Assert.Equal(2, Count("LabOutResult"));
        }

        [Fact]
        public void Info_FailedInsert_IsMinus1_RolledBack_AndLoggedInGB26CP()
        {
            // Clears earlier error log rows so the count below finds only this run's entry.
            TestDb.Pg(Sldb, "DELETE FROM sldblib.GB26CP WHERE B26JSNO = 'ERR' AND B26GSCD = 'LOG'");
            // The failed patient insert returns -1 and leaves no LabOutPatient row; the error goes
            // to GB26CP with JSNO "ERR", GSCD "LOG", the table name in B26FIL3, today's date and a
            // six-character time.
            Assert.Equal(-1, Send("90014", "PA001", "01", new string('가', 60)));   // PatientName is varchar(50)
            Assert.Contains("LabOutPatient", clsOCS_INFO.msError);
            Assert.Equal(0, Count("LabOutPatient"));
            Assert.Equal(1L, Convert.ToInt64(TestDb.PgScalar(Sldb, "SELECT count(*) FROM sldblib.GB26CP WHERE B26JSNO = 'ERR' AND B26GSCD = 'LOG'"
                + " AND B26FIL3 LIKE '%LabOutPatient%' AND B26IDAT = '" + DateTime.Now.ToString("yyyyMMdd") + "' AND length(B26ITIM) = 6")));
            // The same receipt with a valid name then goes through.
            Assert.Equal(1, Send("90014", "PA001", "01"));
        }

        [Fact]
        public void OrderInsertDCL_Batch_GroupsPatientOrderTest()
        {
            var dto = new DclDtoList { serverInfo = ServerInfo, dclDto = new Dictionary<int, DclDto>
                { { 0, Row("90021", "PA001", "01") }, { 1, Row("90021", "PA001", "02") }, { 2, Row("90021", "PA002", "", "Y2") } } };
            using (var txt = new TextBox())
                Assert.True(new DiogeneServiceImpl().OrderInsertDCL(dto, txt).IsSuccess);
            // Three rows over two test codes give 1 patient, 2 orders, 2 tests and 3 results.
            Assert.Equal(new long[] { 1, 2, 2, 3 }, new[] { "LabOutPatient", "LabOutOrder", "LabOutTest", "LabOutResult" }.Select(t => Count(t)).ToArray());
            // The patient's SystemUniqID is JSDT, a hyphen and JSNO.
            Assert.Equal(JSDT + "-90021", Outlab("SELECT SystemUniqID FROM LabOutPatient WHERE CenterCode = '" + CC + "'"));
        }

        // A second batch for the same receipt: its patient, an order and a test exist already (the highest key among them),
        // one order holds two test codes.
        [Fact]
        public void OrderInsertDCL_BatchOverExistingReceipt_WritesOnlyTheNewRows()
        {
            // One service instance is used for both batches.
            var svc = new DiogeneServiceImpl();
            var first = new DclDtoList { serverInfo = ServerInfo, dclDto = new Dictionary<int, DclDto>
                { { 0, Row("90022", "PA001", "01") }, { 1, Row("90022", "PA003", "01", "Y2") }, { 2, Row("90022", "PA004", "01", "Y2") } } };
            var second = new DclDtoList { serverInfo = ServerInfo, dclDto = new Dictionary<int, DclDto>
                { { 0, Row("90022", "PA001", "01") }, { 1, Row("90022", "PA001", "02") }, { 2, Row("90022", "PA002", "01") }, { 3, Row("90022", "PA003", "02", "Y2") } } };
            using (var txt = new TextBox())
            {
                Assert.True(svc.OrderInsertDCL(first, txt).IsSuccess);
                Assert.True(svc.OrderInsertDCL(second, txt).IsSuccess);
            }
            // The first batch writes 3 results. The second has 4 rows, one of them (PA001-01)
            // already present, so results rise to 6 and tests to 4.
            Assert.Equal(new long[] { 1, 2, 4, 6 }, new[] { "LabOutPatient", "LabOutOrder", "LabOutTest", "LabOutResult" }.Select(t => Count(t)).ToArray());
        }

        [Fact]
        public void OrderInsertDCL_240Results_AllWritten()
        {
            // Keys 0 to 239 carry sub-test codes "001" to "240"; every one must reach
            // LabOutResult.
            var dto = new DclDtoList { serverInfo = ServerInfo, dclDto = Enumerable.Range(1, 240).ToDictionary(i => i - 1, i => Row("90023", "PA001", i.ToString("000"))) };
            using (var txt = new TextBox())
                Assert.True(new DiogeneServiceImpl().OrderInsertDCL(dto, txt).IsSuccess);
            Assert.Equal(240, Count("LabOutResult"));
        }

        [Fact]
        public void CheckList_WritesResultRows()
        {
            // CheckList gets only the server info in its DclDtoList.
            var status = new DiogeneServiceImpl().CheckList(new List<DclDto> { Row("90031", "PA001", "01"), Row("90031", "PA001", "02") }, new DclDtoList { serverInfo = ServerInfo });
            Assert.True(status.IsSuccess);
            // Result SystemUniqID is JSDT-JSNO-GSCD followed by ATCD, so "PA001" with "01" ends in
            // "PA00101"; the final _ in the LIKE pattern matches the last digit.
            Assert.Equal(2, Count("LabOutResult", " AND LabOutNo = '" + JSDT + "90031' AND SystemUniqID LIKE '" + JSDT + "-90031-PA0010_'"));
        }

        [Fact]
        public void SendHistory_ReplacesGB26MPRows()
        {
            // The same filter serves the delete and the count.
            const string where = " FROM sldblib.GB26MP WHERE B26JSDT = '" + JSDT + "' AND B26JSNO = '90041'";
            TestDb.Pg(Sldb, "DELETE" + where);
            var list = new List<DclDto> { new DclDto(JSDT, "90041", "PA001"), new DclDto(JSDT, "90041", "PA002") };
            Assert.True(new DiogeneServiceImpl().fnInsertOutBioSendHistoryNew(list).IsSuccess);
            // After the second call there are still two rows, so each call replaces the receipt's
            // rows instead of adding to them.
            Assert.True(new DiogeneServiceImpl().fnInsertOutBioSendHistoryNew(list).IsSuccess);
            Assert.Equal(2L, Convert.ToInt64(TestDb.PgScalar(Sldb, "SELECT count(*)" + where + " AND B26CHCD = B26GSCD AND B26FIL3 = 'NEW'"
                + " AND B26IDAT = '" + DateTime.Now.ToString("yyyyMMdd") + "' AND B26ITIM ~ '^[0-9]{6}$'")));
        }

        [Fact]
        public void GSCDList_And_CheckMatched_LogMissingSubTests()
        {
            // Z9001 is enabled with three sub-tests in GA04MP; receipt 90051 holds all three in
            // GC01MP and receipt 90052 holds one.
            TestDb.Pg(Sldb, "DELETE FROM sldblib.GA03MP WHERE A03GSCD = 'Z9001'; DELETE FROM sldblib.GA04MP WHERE A04GSCD = 'Z9001';"
                          + " DELETE FROM sldblib.GC01MP WHERE C01JSDT = '" + JSDT + "' AND C01JSNO IN ('90051', '90052');"
                          + " DELETE FROM sldblib.GB26CP WHERE B26JSDT = '" + JSDT + "' AND B26JSNO IN ('90051', '90052');"
                          + " INSERT INTO sldblib.GA03MP (A03GSCD, A03USYN, A03FIL2) VALUES ('Z9001', 'Y', '11304');"
                          + " INSERT INTO sldblib.GA04MP (A04GSCD, A04ATCD) VALUES ('Z9001', '01'), ('Z9001', '02'), ('Z9001', '03');"
                          + " INSERT INTO sldblib.GC01MP (C01JSDT, C01JSNO, C01GSCD, C01ATCD) VALUES ('" + JSDT + "', '90051', 'Z9001', '01'),"
                          + " ('" + JSDT + "', '90051', 'Z9001', '02'), ('" + JSDT + "', '90051', 'Z9001', '03'), ('" + JSDT + "', '90052', 'Z9001', '01')");
            var svc = new DiogeneServiceImpl();
            // gscdList maps each test code to its number of sub-tests.
            DclDtoList list = svc.GetGSCDList(new DclDtoList());
            Assert.Equal(3, list.gscdList["Z9001"]);

            // Two of the three sub-tests in the list: the receipt's three GC01MP rows differ, so GB26CP gets "S (2)".
            // Receipt 90052 lists one of its one GC01MP row: each receipt is compared with its own count, so it logs nothing.
            svc.CheckMatched(new List<DclDto> { Row("90052", "Z9001", "01"), Row("90051", "Z9001", "01"), Row("90051", "Z9001", "02") }, list.gscdList, ServerInfo);
            Assert.Equal("S (2)", TestDb.PgScalar(Sldb, "SELECT B26SMSG FROM sldblib.GB26CP WHERE B26JSDT = '" + JSDT + "' AND B26JSNO = '90051' AND B26GSCD = 'Z9001' AND B26FIL3 = 'NEW'"));
            Assert.Equal(0L, Convert.ToInt64(TestDb.PgScalar(Sldb, "SELECT count(*) FROM sldblib.GB26CP WHERE B26JSDT = '" + JSDT + "' AND B26JSNO = '90052'")));
        }

        [Fact]
        public void LabsFHC_LookupAndReset()
        {
            // Shared column and value prefix; each INSERT adds its table's own extra column.
            const string cols = " (JSDT, JSNO, GSCD, CUCD, FLAG, GUBN, HNME, PTNM, CHNO, JJNO, CHR1, UDTM";
            const string vals = " VALUES ('" + JSDT + "', '90061', 'PA001', '20092', 'C', 'D', '예시의원', '홍길동', 'C123', 'P24-2', '판독 소견', '2024-01-08 10:20:30'";
            // The lab tables are emptied completely, not only for one centre.
            TestDb.Pg("outlab", "DELETE FROM ITG_SML_FOUPL; DELETE FROM ITG_SML_HWASIN; DELETE FROM ITG_SML_CFC;"
                              + " INSERT INTO ITG_SML_FOUPL" + cols + ", UID)" + vals + ", 'U-1');"
                              + " INSERT INTO ITG_SML_HWASIN" + cols + ")" + vals + ");"
                              + " INSERT INTO ITG_SML_CFC" + cols + ", GSCD_O)" + vals + ", 'O-1');"
                              + " INSERT INTO ITG_SML_CFC" + cols + ", GSCD_O)" + vals + ", 'O-2')");

            // CFC is looked up by JSDT and JSNO joined with a hyphen; the other two take date and
            // receipt separately.
            DataTable f = clsOCS_FOUPL.getDataByKey(JSDT, "90061"), h = clsOCS_HWASIN.getDataByKey(JSDT, "90061"), c = clsOCS_CFC.getDataByKey(JSDT + "-90061");
            foreach (DataTable dt in new[] { f, h, c })
                foreach (string col in DisplayColumns) Assert.True(dt.Columns.Contains(col), col);
            Assert.Equal("U-1", f.Rows[0]["UID"]);
            // HWASIN takes REDT from the date part of UDTM.
            Assert.Equal("2024-01-08", h.Rows[0]["REDT"]);
            // Both CFC rows come back, and in the order they were inserted.
            Assert.Equal(new object[] { "O-1", "O-2" }, c.Rows.Cast<DataRow>().Select(r => r["GSCD_O"]).ToArray());

            // FOUPL also matches on CUCD: an unknown centre code resets nothing, while "20092"
            // resets the one row.
            Assert.Equal(0, clsOCS_FOUPL.UpdateInit("99999", JSDT, "90061", "PA001"));
            Assert.Equal(1, clsOCS_FOUPL.UpdateInit("20092", JSDT, "90061", "PA001"));
            Assert.Equal(1, clsOCS_HWASIN.UpdateInit(JSDT, "90061", "PA001"));
            // CFC takes one key, JSDT_JSNO_GSCD joined with underscores, and resets both of its
            // rows.
            Assert.Equal(2, clsOCS_CFC.UpdateInit(JSDT + "_90061_PA001"));
            // The rows were inserted with GUBN "D"; 1 + 1 + 2 = 4 of them now read "R".
            Assert.Equal(4L, Convert.ToInt64(Outlab("SELECT (SELECT count(*) FROM ITG_SML_FOUPL WHERE GUBN = 'R') + (SELECT count(*) FROM ITG_SML_HWASIN WHERE GUBN = 'R')"
                                                  + " + (SELECT count(*) FROM ITG_SML_CFC WHERE GUBN = 'R')")));
        }
    }
}

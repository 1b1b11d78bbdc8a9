/*
 * Calls the lab client classes' static methods directly, without the form, against the PostgreSQL
 * outlab database. Each test first sets the class's static connection fields with Connect and
 * clears the key. It then inserts the order, fills in the result with SQL as the lab would, and
 * checks getResult and getDataByKey. Next, UpdateStatus marks the row taken and UpdateInit resets
 * it. The six ITG_SML-style labs share one theory through the Lab bundle. WELRETRO, SHHPATH and
 * LORBELIA have tests of their own for their table layouts and error returns.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace OUTInterface.Tests
{
    /// <summary>
    /// The outside labs on SQL Server (through the OleDb stand-in, PostgreSQL outlab): the order goes in,
    /// the lab fills its result columns (plain SQL, as the lab would), the program reads, marks and resets.
    /// </summary>
    public class SqlServerLabTests
    {
        const string JSDT = "20240105", JSNO = "90001", GSCD = "PA001";
        /// <summary>
        /// WHERE clause for the shared key, appended after the table name in the queries.
        /// </summary>
        const string KEY = " WHERE JSDT='20240105' AND JSNO='90001'";
        // The columns sbDisplayResult reads.
        static readonly string[] DisplayColumns = { "JSDT", "JSNO", "GSCD", "ATCD", "BSCD", "CUCD", "PTNM", "CUNM", "JJNO", "CHNO", "TEXT", "REDT", "RETM", "ERROR", "STATUS", "GBN" };

        /// <summary>
        /// Sets public static fields by reflection, so the connection holds for every later call on
        /// that class in this process.
        /// </summary>
        static void Connect(Type lab)
        {
            lab.GetField("msServer").SetValue(null, TestDb.Host);
            lab.GetField("msServerID").SetValue(null, TestDb.User);
            lab.GetField("msServerPwd").SetValue(null, TestDb.Pwd);
            lab.GetField("msCatalog").SetValue(null, "outlab");
        }

        /// <summary>
        /// Scalar query on outlab; count(*) comes back as a long.
        /// </summary>
        static object Scalar(string sql) { return TestDb.PgScalar("outlab", sql); }

        /// <summary>
        /// Per-lab bundle for the theory: the class, its table, the extra SET clauses the lab fills
        /// in, the TEXT its readers should return, and delegates for order, read, status and reset.
        /// </summary>
        class Lab
        {
            public Type Type;
            /// <summary>
            /// Text defaults to the CHR1 value followed by CRLF; E overrides it with its assembled
            /// report.
            /// </summary>
            public string Table, LabSet = "", Text = "판독 소견\r\n";
            public Func<int> Insert, Done, Init;
            public Func<DataTable> Result, ByKey;
        }

        // The order as frmMain sends it (SECD 65 -> FLAG "B"); the reset gets the raw C01SECD, as frmMain.LorbeliaSendScheduleAndButtons.cs passes it.
        static Lab Get(string code)
        {
            // Returns a fresh Lab per code; the OrderInsert argument lists differ by lab, e.g.
            // CLEAR takes one argument more than ACE, and SMPLAB and LORBELIA take extra trailing
            // ones.
            switch (code)
            {
                case "E":
                    // ACE also reads ADTM, DOCT, SPLNO and LICE, so its expected TEXT has a line
                    // for each after the pathology number and the result text.
                    return new Lab
                    {
                        Type = typeof(clsOCS_ACE), Table = "kpc_sml_ocs",
                        LabSet = ", ADTM='2024-01-05 09:00:00', DOCT='이판독', SPLNO='S77', LICE='L88'",
                        Text = "병리번호 : P24-0001\r\n판독 소견\r\n접수일자 : 2024-01-05 09:00:00\r\n보고일자 : 2024-01-06 10:20:30\r\n"
                             + "판독의사 : 이판독\r\n전문의번호 : S77\r\n면허번호 : L88\r\n",
                        Insert = () => clsOCS_ACE.OrderInsert("20092", JSDT, JSNO, GSCD, "조직병리검사", "C123", "홍길동", "K1", "조직", "19800101", "800101", "1234567",
                                                              "M", "44", "", "3W", "내과", "김의사", "비고", "", "20240105", "", "예시의원", "B01", "B", "S1", "11"),
                        Result = clsOCS_ACE.getResult, ByKey = () => clsOCS_ACE.getDataByKey(JSDT, JSNO),
                        Done = () => clsOCS_ACE.UpdateStatus(JSDT, JSNO, GSCD, ""), Init = () => clsOCS_ACE.UpdateInit(JSDT, JSNO, GSCD),
                    };
                case "G":
                    // Like the other frmMain-called labs here, CLEAR's reset gets the raw SECD 65
                    // rather than the stored flag.
                    return new Lab
                    {
                        Type = typeof(clsOCS_CLEAR), Table = "ITG_SML_CLEAR", LabSet = ", EXNO='X1'",
                        Insert = () => clsOCS_CLEAR.OrderInsert("20092", JSDT, JSNO, GSCD, "조직병리검사", "C123", "홍길동", "K1", "조직", "19800101", "800101", "1234567",
                                                                "M", "44", "", "3W", "내과", "김의사", "비고", "", "20240105", "", "예시의원", "B01", "장비", "B", "S1", "11"),
                        Result = clsOCS_CLEAR.getResult, ByKey = () => clsOCS_CLEAR.getDataByKey(JSDT, JSNO),
                        Done = () => clsOCS_CLEAR.UpdateStatus(JSDT, JSNO, GSCD, ""), Init = () => clsOCS_CLEAR.UpdateInit(JSDT, JSNO, GSCD, "65"),
                    };
                case "Z":
                    return new Lab
                    {
                        Type = typeof(clsOCS_HANA), Table = "LORVAREN_SML", LabSet = ", EXNO='X1'",
                        Insert = () => clsOCS_HANA.OrderInsert("20092", JSDT, JSNO, GSCD, "조직병리검사", "C123", "홍길동", "K1", "조직", "19800101", "800101", "1234567",
                                                               "M", "44", "", "3W", "내과", "김의사", "비고", "", "20240105", "", "예시의원", "B01", "B", "S1", "11"),
                        Result = clsOCS_HANA.getResult, ByKey = () => clsOCS_HANA.getDataByKey(JSDT, JSNO),
                        Done = () => clsOCS_HANA.UpdateStatus(JSDT, JSNO, GSCD, ""), Init = () => clsOCS_HANA.UpdateInit(JSDT, JSNO, GSCD, "65"),
                    };
                case "O":
                    return new Lab
                    {
                        Type = typeof(clsOCS_OPENDR), Table = "ITG_SML",
                        Insert = () => clsOCS_OPENDR.OrderInsert("20092", JSDT, JSNO, GSCD, "조직병리검사", "C123", "홍길동", "K1", "조직", "19800101", "800101", "1234567",
                                                                 "M", "44", "", "3W", "내과", "김의사", "비고", "", "20240105", "", "예시의원", "B01", "B", "S1", "11"),
                        Result = clsOCS_OPENDR.getResult, ByKey = () => clsOCS_OPENDR.getDataByKey(JSDT, JSNO),
                        Done = () => clsOCS_OPENDR.UpdateStatus(JSDT, JSNO, GSCD, ""), Init = () => clsOCS_OPENDR.UpdateInit(JSDT, JSNO, GSCD, "65"),
                    };
                case "Y":
                    return new Lab
                    {
                        Type = typeof(clsOCS_SMPLAB), Table = "ITG_SML_SMPLAB", LabSet = ", EXNO='X1', LIMG='Y'",
                        Insert = () => clsOCS_SMPLAB.OrderInsert("20092", JSDT, JSNO, GSCD, "조직병리검사", "C123", "홍길동", "K1", "조직", "19800101", "800101", "1234567",
                                                                 "M", "44", "", "3W", "내과", "김의사", "비고", "", "20240105", "", "예시의원", "B01", "B", "S1", "11", "BC001"),
                        Result = clsOCS_SMPLAB.getResult, ByKey = () => clsOCS_SMPLAB.getDataByKey(JSDT, JSNO),
                        Done = () => clsOCS_SMPLAB.UpdateStatus(JSDT, JSNO, GSCD, ""), Init = () => clsOCS_SMPLAB.UpdateInit(JSDT, JSNO, GSCD, "65"),
                    };
                default: // "V": LORBELIA, not called from frmMain; its reset gets the stored flag.
                    // The reset passes B, the FLAG stored at insert, and OrderInsert takes one
                    // argument more than SMPLAB.
                    return new Lab
                    {
                        Type = typeof(clsOCS_LORBELIA), Table = "ITG_SML_LORBELIA", LabSet = ", EXNO='X1'",
                        Insert = () => clsOCS_LORBELIA.OrderInsert("20092", JSDT, JSNO, GSCD, "조직병리검사", "C123", "홍길동", "K1", "조직", "19800101", "800101", "1234567",
                                                                   "M", "44", "", "3W", "내과", "김의사", "비고", "", "20240105", "", "예시의원", "B01", "B", "S1", "11", "BC001", ""),
                        Result = clsOCS_LORBELIA.getResult, ByKey = () => clsOCS_LORBELIA.getDataByKey(JSDT, JSNO),
                        Done = () => clsOCS_LORBELIA.UpdateStatus(JSDT, JSNO, GSCD, ""), Init = () => clsOCS_LORBELIA.UpdateInit(JSDT, JSNO, GSCD, "B"),
                    };
            }
        }

        [Theory]
        [InlineData("E")]
        [InlineData("G")]
        [InlineData("Z")]
        [InlineData("O")]
        [InlineData("Y")]
        [InlineData("V")]
        public void ItgSmlLab_OrderResultStatusReset(string code)
        {
            Lab lab = Get(code);
            Connect(lab.Type);
            // Clears the key first, so the insert below is never refused as a duplicate.
            TestDb.Pg("outlab", "DELETE FROM " + lab.Table + KEY);

            // Insert returns the affected count 1. The new row is GUBN W with FLAG B, and JNID
            // 8001011 is 800101 followed by the first digit of 1234567.
            Assert.Equal(1, lab.Insert());
            Assert.Equal(1L, Scalar("SELECT count(*) FROM " + lab.Table + KEY + " AND GUBN='W' AND FLAG='B' AND JNID='8001011' AND PTNM='홍길동' AND IDTM IS NOT NULL"));

            // Plays the lab: GUBN R marks the result ready, and LabSet adds the lab's extra
            // columns.
            TestDb.Pg("outlab", "UPDATE " + lab.Table + " SET GUBN='R', JJNO='P24-0001', CHR1='판독 소견', UDTM='2024-01-06 10:20:30'" + lab.LabSet + KEY);

            // getResult returns every ready row, so the key is picked out of it; getDataByKey must
            // return exactly one row.
            DataRow result = lab.Result().Select("JSDT='" + JSDT + "' AND JSNO='" + JSNO + "'").Single();
            DataRow byKey = lab.ByKey().Rows.Cast<DataRow>().Single();
            // Both readers must expose every column sbDisplayResult reads, with the same values:
            // REDT and RETM split UDTM into date and time, and STATUS carries GUBN.
            foreach (DataRow row in new[] { result, byKey })
            {
                foreach (string col in DisplayColumns) Assert.True(row.Table.Columns.Contains(col), col);
                Assert.Equal(new object[] { GSCD, "20092", "홍길동", "예시의원", "P24-0001", "C123", lab.Text, "2024-01-06", "10:20:30", "R", "B" },
                             new[] { "GSCD", "CUCD", "PTNM", "CUNM", "JJNO", "CHNO", "TEXT", "REDT", "RETM", "STATUS", "GBN" }.Select(c => row[c]));
            }

            // UpdateStatus with an empty error sets GUBN D, a DDTM and an empty EROR, and the row
            // leaves getResult.
            Assert.Equal(1, lab.Done());
            Assert.Equal("D", Scalar("SELECT GUBN FROM " + lab.Table + KEY + " AND DDTM IS NOT NULL AND EROR=''"));
            Assert.Empty(lab.Result().Select("JSNO='" + JSNO + "'"));

            // UpdateInit puts GUBN back to R, so the result can be read again.
            Assert.Equal(1, lab.Init());
            Assert.Equal("R", Scalar("SELECT GUBN FROM " + lab.Table + KEY));
        }

        [Fact]
        public void OrderInsert_SameKeyAgain_ReturnsMinus2()
        {
            Connect(typeof(clsOCS_CLEAR));
            TestDb.Pg("outlab", "DELETE FROM ITG_SML_CLEAR WHERE JSDT='20240105' AND JSNO='90003'");
            Func<int> insert = () => clsOCS_CLEAR.OrderInsert("20092", JSDT, "90003", GSCD, "조직병리검사", "C123", "홍길동", "K1", "조직", "19800101", "800101", "1234567",
                                                            "M", "44", "", "3W", "내과", "김의사", "비고", "", "20240105", "", "예시의원", "B01", "장비", "B", "S1", "11");
            Assert.Equal(1, insert());
            // A second insert of the same key returns -2 and leaves a single row.
            Assert.Equal(-2, insert());
            Assert.Equal(1L, Scalar("SELECT count(*) FROM ITG_SML_CLEAR WHERE JSDT='20240105' AND JSNO='90003'"));
        }

        [Fact]
        public void Welretro_OrderResultStatusReset()
        {
            Connect(typeof(clsOCS_WELRETRO));
            // WELRETRO keys by O_DATE and O_NO and keeps orders and result lines in two tables.
            const string key = " WHERE O_DATE='20240105' AND O_NO='90001'";
            TestDb.Pg("outlab", "DELETE FROM FENBETO_RESULT" + key + "; DELETE FROM FENBETO_ORDER" + key);

            // The order starts with FLAG1 U, FLAG2 from the argument (S), J_NO with all 13 digits,
            // today's U_DATE and a six-digit U_TIME.
            Assert.Equal(1, clsOCS_WELRETRO.OrderInsert("20092", JSDT, JSNO, GSCD, "", "조직병리검사", "C123", "홍길동", "K1", "조직", "19800101", "800101", "1234567", "M", "44",
                                                        "20240104", "3W", "내과", "김의사", "비고", "", "20240105", "", "예시의원", "B01", "장비", "S", "S1", "11", "Y1"));
            Assert.Equal(1L, Scalar("SELECT count(*) FROM FENBETO_ORDER" + key + " AND FLAG1='U' AND FLAG2='S' AND J_NO='8001011234567'"
                                    + " AND U_DATE=to_char(now(),'YYYYMMDD') AND U_TIME ~ '^[0-9]{6}$'"));
            // The receipt's second test code goes in too.
            Assert.Equal(1, clsOCS_WELRETRO.OrderInsert("20092", JSDT, JSNO, "PA002", "", "세포병리검사", "C123", "홍길동", "K1", "조직", "19800101", "800101", "1234567", "M", "44",
                                                        "20240104", "3W", "내과", "김의사", "비고", "", "20240105", "", "예시의원", "B01", "장비", "P", "S1", "11", "Y1"));
            // The second test code's order is removed again, so only PA001 is read below.
            TestDb.Pg("outlab", "DELETE FROM FENBETO_ORDER" + key + " AND G_CODE='PA002'");

            // Lab side: FLAG1 Y with Y_DATE and Y_TIME marks the order reported, and two result
            // lines are added for PA001.
            TestDb.Pg("outlab", "UPDATE FENBETO_ORDER SET FLAG1='Y', Y_DATE='20240106', Y_TIME='102030'" + key
                                + "; INSERT INTO FENBETO_RESULT VALUES ('20240105','90001','PA001','1','P24-0001','소견 1'), ('20240105','90001','PA001','2','P24-0001','소견 2')");

            DataRow[] result = clsOCS_WELRETRO.getResult().Select("JSNO='" + JSNO + "'");
            // getResult returns one row per result line, in line order, each carrying the order's
            // columns.
            Assert.Equal(new object[] { "소견 1", "소견 2" }, result.Select(r => r["TEXT"]));
            foreach (DataRow row in clsOCS_WELRETRO.getDataByKey(JSDT, JSNO).Rows.Cast<DataRow>().Concat(result))
            {
                foreach (string col in DisplayColumns) Assert.True(row.Table.Columns.Contains(col), col);
                // REDT and RETM are Y_DATE and Y_TIME as stored, without reformatting, and STATUS
                // is FLAG1.
                Assert.Equal(new object[] { GSCD, "B01", "20092", "홍길동", "예시의원", "P24-0001", "C123", "20240106", "102030", "Y", "B" },
                             new[] { "GSCD", "BSCD", "CUCD", "PTNM", "CUNM", "JJNO", "CHNO", "REDT", "RETM", "STATUS", "GBN" }.Select(c => row[c]));
            }

            // This UpdateStatus also takes the row's GBN. Afterwards FLAG1 is D with today's
            // D_DATE and a six-digit D_TIME, and the row leaves getResult.
            Assert.Equal(1, clsOCS_WELRETRO.UpdateStatus(JSDT, JSNO, GSCD, result[0]["GBN"].ToString(), ""));
            Assert.Equal(1L, Scalar("SELECT count(*) FROM FENBETO_ORDER" + key + " AND FLAG1='D' AND D_DATE=to_char(now(),'YYYYMMDD') AND D_TIME ~ '^[0-9]{6}$'"));
            Assert.Empty(clsOCS_WELRETRO.getResult().Select("JSNO='" + JSNO + "'"));

            // UpdateInit with SECD 65 sets FLAG1 back to Y.
            Assert.Equal(1, clsOCS_WELRETRO.UpdateInit(JSDT, JSNO, GSCD, "65"));
            Assert.Equal("Y", Scalar("SELECT FLAG1 FROM FENBETO_ORDER" + key));
        }

        [Fact]
        public void Shhpath_OrderResultStatus()
        {
            Connect(typeof(clsOCS_SHHPATH));
            // Result rows are cleared as well as orders, since SHHPATH's insert writes to both
            // tables.
            TestDb.Pg("outlab", "DELETE FROM LORVAREN_FENBETO_SELTADEX_RESULT" + KEY + "; DELETE FROM LORVAREN_FENBETO_SELTADEX_ORDER" + KEY);
            Func<int> insert = () => clsOCS_SHHPATH.OrderInsert(JSDT, JSNO, GSCD, "조직병리검사", "B", "20092", "홍길동", "C123", "8001011234567", "M", "44", "E1", "내과", "김의사", "3W");

            Assert.Equal(1, insert());
            // A second insert of the same key returns -1 and sets msError, where CLEAR returns -2.
            Assert.Equal(-1, insert());
            Assert.Equal("접수자료 존재", clsOCS_SHHPATH.msError);
            // AGEE is numeric: the age string 44 comes back as the decimal 44m.
            Assert.Equal(44m, Scalar("SELECT AGEE FROM LORVAREN_FENBETO_SELTADEX_ORDER" + KEY));

            // RSLT2 is set to two spaces and RSLT3 is left unset; both shape the expected TEXT
            // below.
            TestDb.Pg("outlab", "UPDATE LORVAREN_FENBETO_SELTADEX_ORDER SET CSNM='예시의원'" + KEY
                                + "; UPDATE LORVAREN_FENBETO_SELTADEX_RESULT SET JJNO='B24-0001', RLST='R', RSLT1='소견 1', RSLT2='  ', RSLT4='끝',"
                                + " FLAG='D', UDTM='2024-01-06 10:20:30'" + KEY);
            // The lab starts a sent order as waiting (STAT 'W'): once it has written its result, getResult returns it.
            DataRow result = clsOCS_SHHPATH.getResult(JSDT).Select("JSNO='" + JSNO + "'").Single();
            // The expected TEXT, 소견 1\r\r  끝, fixes how the RSLT columns are joined, blanks
            // included; JSDT1 and RLST1 come from the result row.
            Assert.Equal(new object[] { "B", "예시의원", "소견 1\r\r  끝", JSDT, "R" }, new[] { "GBN", "CUNM", "TEXT", "JSDT1", "RLST1" }.Select(c => result[c]));

            DataRow byKey = clsOCS_SHHPATH.getDataByKey(JSDT, JSNO).Rows.Cast<DataRow>().Single();
            foreach (string col in DisplayColumns) Assert.True(byKey.Table.Columns.Contains(col), col);
            // getDataByKey reports STATUS W from the order row while the result row is already R;
            // JJNO_O is B.
            Assert.Equal(new object[] { GSCD, "홍길동", "예시의원", "B24-0001", "B", "C123", "소견 1\r\r  끝", "2024-01-06", "10:20:30", "W", "B" },
                         new[] { "GSCD", "PTNM", "CUNM", "JJNO", "JJNO_O", "CHNO", "TEXT", "REDT", "RETM", "STATUS", "GBN" }.Select(c => byKey[c]));

            // UpdateStatus sets the order's STAT to D, and getResult no longer returns the key.
            Assert.Equal(1, clsOCS_SHHPATH.UpdateStatus(JSDT, JSNO, GSCD, ""));
            Assert.Equal("D", Scalar("SELECT STAT FROM LORVAREN_FENBETO_SELTADEX_ORDER" + KEY));
            Assert.Empty(clsOCS_SHHPATH.getResult(JSDT).Select("JSNO='" + JSNO + "'"));
        }

        [Fact]
        public void Shhpath_ResultRowFails_NoOrderRowKept_AndTheRetryGoes()
        {
            Connect(typeof(clsOCS_SHHPATH));
            // A result row for the key already exists, so the insert fails at its result-row step.
            TestDb.Pg("outlab", "DELETE FROM LORVAREN_FENBETO_SELTADEX_RESULT WHERE JSNO='90004'; DELETE FROM LORVAREN_FENBETO_SELTADEX_ORDER WHERE JSNO='90004';"
                                + " INSERT INTO LORVAREN_FENBETO_SELTADEX_RESULT (JSDT, JSNO, GSCD) VALUES ('" + JSDT + "', '90004', '" + GSCD + "')");
            Func<int> insert = () => clsOCS_SHHPATH.OrderInsert(JSDT, "90004", GSCD, "조직병리검사", "B", "20092", "홍길동", "C123", "8001011234567", "M", "44", "E1", "내과", "김의사", "3W");

            Assert.Equal(-1, insert());
            // The failed insert leaves no order row behind, so once the blocking result row is
            // gone the same insert returns 1.
            Assert.Equal(0L, Scalar("SELECT count(*) FROM LORVAREN_FENBETO_SELTADEX_ORDER WHERE JSNO='90004'"));
            TestDb.Pg("outlab", "DELETE FROM LORVAREN_FENBETO_SELTADEX_RESULT WHERE JSNO='90004'");
            Assert.Equal(1, insert());
        }

        [Fact]
        public void Lorbelia_RepeatRequest_StoresTwoDigitCount()
        {
            Connect(typeof(clsOCS_LORBELIA));
            // Ten earlier rows for chart C900 with test codes PB001 to PB010 make the new order a
            // repeat request.
            TestDb.Pg("outlab", "DELETE FROM ITG_SML_LORBELIA WHERE CHNO='C900';"
                                + " INSERT INTO ITG_SML_LORBELIA (JSDT, JSNO, GSCD, PTNM, CHNO, JNID) SELECT '20240104', '90005', 'PB0' || lpad(n::text, 2, '0'), '김반복', 'C900', '8001011'"
                                + " FROM generate_series(1, 10) n");

            Assert.Equal(1, clsOCS_LORBELIA.OrderInsert("20092", JSDT, "90005", GSCD, "조직병리검사", "C900", "김반복", "K1", "조직", "19800101", "800101", "1234567",
                                                        "M", "44", "", "3W", "내과", "김의사", "비고", "", "20240105", "", "예시의원", "B01", "B", "S1", "11", "BC001", "Y"));
            // IADD stores the earlier-row count as two digits, here 10.
            Assert.Equal("10", Scalar("SELECT IADD FROM ITG_SML_LORBELIA WHERE JSDT='" + JSDT + "' AND JSNO='90005'"));
        }

        [Fact]
        public void Shhpath_OrderInsert_AgeNotANumber_ReturnsMinus1()
        {
            Connect(typeof(clsOCS_SHHPATH));
            TestDb.Pg("outlab", "DELETE FROM LORVAREN_FENBETO_SELTADEX_RESULT WHERE JSNO='90002'; DELETE FROM LORVAREN_FENBETO_SELTADEX_ORDER WHERE JSNO='90002'");

            // Age 4a is not a number: the insert returns -1, sets msError and writes no order row.
            Assert.Equal(-1, clsOCS_SHHPATH.OrderInsert(JSDT, "90002", GSCD, "조직병리검사", "B", "20092", "홍길동", "C123", "8001011234567", "M", "4a", "E1", "내과", "김의사", "3W"));
            Assert.NotEqual("", clsOCS_SHHPATH.msError);
            Assert.Equal(0L, Scalar("SELECT count(*) FROM LORVAREN_FENBETO_SELTADEX_ORDER WHERE JSNO='90002'"));
        }
    }
}

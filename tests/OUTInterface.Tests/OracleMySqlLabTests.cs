/*
 * Runs four outside-lab classes end to end against live test databases. Each test first points the
 * class's static connection fields at a PostgreSQL or MariaDB outlab database and clears the rows
 * for one fixed receipt. It then inserts the order through the class and plays the lab by writing
 * the result side with raw SQL. Next it reads the results back through getResult and getDataByKey,
 * checks the display columns and mapped values, and marks the result received. Finally it confirms
 * the result has left getResult and resets it with UpdateInit. The connection settings are static,
 * so Connect must run before any other call of a class, and the tests depend on running one at a
 * time.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace OUTInterface.Tests
{
    /// <summary>
    /// The outside labs on Oracle (ODP.NET stand-in, PostgreSQL outlab) and on MySQL (MariaDB outlab, through
    /// MySqlConnector and MySql.Data): the order goes in, the lab fills its result side (plain SQL, as the lab
    /// would), the program reads the results, marks them sent and resets them.
    /// </summary>
    public class OracleMySqlLabTests
    {
        /// <summary>
        /// All four tests share this one receipt key. Each test deletes its own rows for the key
        /// first, so a rerun starts from empty.
        /// </summary>
        const string JSDT = "20240105", JSNO = "91001", GSCD = "PA001";
        // The columns sbDisplayResult reads (code "Q" reads no RETM).
        static readonly string[] DisplayColumns = { "JSDT", "JSNO", "GSCD", "ATCD", "BSCD", "CUCD", "PTNM", "CUNM", "JJNO", "CHNO", "TEXT", "REDT", "RETM", "ERROR", "STATUS", "GBN" };
        /// <summary>
        /// This is the local date as yyyyMMdd, taken once for the class. It is compared with the
        /// date part of the timestamps the classes write, such as IDTM, DDTM and REQDTE.
        /// </summary>
        static readonly string Today = DateTime.Now.ToString("yyyyMMdd");

        /// <summary>
        /// Sets the lab class's static connection fields by reflection, so every later call of that
        /// class goes to the test server. msServiceName is set only when the class declares it: the
        /// null-conditional skips classes that lack the field. Any other missing field fails with a
        /// null reference.
        /// </summary>
        static void Connect(Type lab, string port)
        {
            lab.GetField("msServer").SetValue(null, TestDb.Host);
            lab.GetField("msServerID").SetValue(null, TestDb.User);
            lab.GetField("msServerPwd").SetValue(null, TestDb.Pwd);
            lab.GetField("msCatalog").SetValue(null, "outlab");
            lab.GetField("msServerPort").SetValue(null, port);
            lab.GetField("msServiceName")?.SetValue(null, "outlab");
        }

        /// <summary>
        /// Returns the first column of the first row of sql, run on PostgreSQL's outlab database.
        /// </summary>
        static object Pg(string sql) { return TestDb.PgScalar("outlab", sql); }

        /// <summary>
        /// Returns the same kind of value through TestDb.MyScalar with its default database.
        /// </summary>
        static object My(string sql) { return TestDb.MyScalar(sql); }

        /// <summary>
        /// Makes two checks. First, the row's table must have every column the display reads; a
        /// missing column fails with its own name as the message. Second, the named columns must
        /// hold the expected values in order. The values are compared as objects, so a column of a
        /// non-string type does not equal its string form.
        /// </summary>
        static void AssertRow(DataRow row, string[] columns, string[] names, object[] values)
        {
            foreach (string col in columns) Assert.True(row.Table.Columns.Contains(col), col);
            Assert.Equal(values, names.Select(c => row[c]));
        }

        [Fact]
        public void Obtedor_OrderResultStatusReset()
        {
            Connect(typeof(clsOCS_OBTEDOR), "5432");
            // The same key clause is reused for the lab's updates and for every check, so each
            // statement touches only this receipt.
            const string key = " WHERE O_DATE='20240105' AND O_NO='91001'";
            TestDb.Pg("outlab", "DELETE FROM SML_RESULT" + key + "; DELETE FROM SML_ORDER" + key);
            Func<int> insert = () => clsOCS_OBTEDOR.OrderInsert("20092", JSDT, JSNO, GSCD, "조직병리검사", "C123", "홍길동", "K1", "조직", "19800101", "800101", "1234567",
                                                                "M", "44", "20240104", "내과", "김의사", "", "", "예시의원", "B01", "S");

            // The same order is inserted twice. The first call writes the row and returns 1; the
            // second returns -2 and adds nothing.
            Assert.Equal(1, insert());
            Assert.Equal(-2, insert());
            // The class writes the order side with FLAG1 'U', FLAG2 'S', a null NOTE, today's
            // U_DATE and a six-digit U_TIME.
            Assert.Equal(1L, Pg("SELECT count(*) FROM SML_ORDER" + key + " AND FLAG1='U' AND FLAG2='S' AND NAME='홍길동' AND NOTE IS NULL"
                                + " AND U_DATE=to_char(now(),'YYYYMMDD') AND U_TIME ~ '^[0-9]{6}$'"));

            // The lab: report time, FLAG1 'Y' and two result lines (C29SEQQ sorts as a number).
            TestDb.Pg("outlab", "UPDATE SML_ORDER SET FLAG1='Y', Y_DATE='20240106', Y_TIME='102030'" + key
                                + "; INSERT INTO SML_RESULT VALUES ('20240105','91001','PA001','10','P24-0001','소견 2'), ('20240105','91001','PA001','9','P24-0001','소견 1')");

            // The lab inserted sequence '10' before '9', yet the lines must come back as 9 then
            // 10. Sorted as text, '10' would come first.
            DataRow[] result = clsOCS_OBTEDOR.getResult().Select("JSNO='" + JSNO + "'");
            Assert.Equal(new object[] { "소견 1", "소견 2" }, result.Select(r => r["TEXT"]));
            // The row from getDataByKey and each result line carry the same order-level values.
            // REDT and RETM come from the lab's Y_DATE and Y_TIME, and STATUS is the FLAG1 the lab
            // set.
            foreach (DataRow row in clsOCS_OBTEDOR.getDataByKey(JSDT, JSNO).Rows.Cast<DataRow>().Concat(result))
                AssertRow(row, DisplayColumns, new[] { "GSCD", "BSCD", "CUCD", "PTNM", "CUNM", "JJNO", "CHNO", "REDT", "RETM", "STATUS", "GBN" },
                          new object[] { GSCD, "B01", "20092", "홍길동", "예시의원", "P24-0001", "C123", "20240106", "102030", "Y", "B" });

            // The result receive passes back getResult's GBN.
            Assert.Equal(1, clsOCS_OBTEDOR.UpdateStatusBio(JSDT, JSNO, GSCD, result[0]["GBN"].ToString(), ""));
            // With an empty error text, receiving sets FLAG1 'D', today's D_DATE and a null ERROR,
            // and the receipt drops out of getResult.
            Assert.Equal(1L, Pg("SELECT count(*) FROM SML_ORDER" + key + " AND FLAG1='D' AND ERROR IS NULL AND D_DATE=to_char(now(),'YYYYMMDD')"));
            Assert.Empty(clsOCS_OBTEDOR.getResult().Select("JSNO='" + JSNO + "'"));

            // UpdateInit with "65" puts FLAG1 back to 'Y', the value the lab had set.
            Assert.Equal(1, clsOCS_OBTEDOR.UpdateInit(JSDT, JSNO, GSCD, "65"));
            Assert.Equal("Y", Pg("SELECT FLAG1 FROM SML_ORDER" + key));
        }

        [Fact]
        public void Talvilin_OrderResultStatusReset_KoreanRoundTrip()
        {
            Connect(typeof(clsOCS_TALVILIN), "5432");
            const string key = " WHERE SUTAJSDT='20240105' AND SUTAJSNO='91001'";
            TestDb.Pg("outlab", "DELETE FROM NGTDBA.DDHSUTAM" + key);

            // A customer name of 26 EUC-KR bytes (52 hex digits) is stored whole.
            Assert.Equal(1, clsOCS_TALVILIN.OrderInsert("20092", JSDT, JSNO, GSCD, "조직병리검사", "C123", "홍길동", "800101", "1234567", "M", "44", "",
                                                        "김의사", "비고", "", "예시대학교병원건강검진센터", "B01", "D"));
            // The order is stored with SUTAGUBN 'W', the passed flag 'D', SUTABOCD '-' and today's
            // SUTAIDTM. The Korean names are stored as readable text, since the query matches them
            // directly.
            Assert.Equal(1L, Pg("SELECT count(*) FROM NGTDBA.DDHSUTAM" + key + " AND SUTACONM='11365200' AND SUTAGUBN='W' AND SUTAFLAG='D'"
                                + " AND SUTAGSNM='조직병리검사' AND SUTAPTNM='홍길동' AND SUTAHNME='예시대학교병원건강검진센터' AND SUTABOCD='-' AND SUTAIDTM=to_char(now(),'YYYYMMDD')"));

            // The '^@' in the lab's text must survive the round trip unchanged.
            TestDb.Pg("outlab", "UPDATE NGTDBA.DDHSUTAM SET SUTAGUBN='R', SUTAJJNO='P24-0001', SUTACHR1='판독 소견^@둘째 줄', SUTAUDTM='20240106', SUTASPLS='S1'" + key);

            // Each call must return exactly one row for this receipt, and Single fails otherwise.
            DataRow result = clsOCS_TALVILIN.getResult().Select("JSNO='" + JSNO + "'").Single();
            DataRow byKey = clsOCS_TALVILIN.getDataByKey(JSDT, JSNO).Rows.Cast<DataRow>().Single();
            foreach (DataRow row in new[] { result, byKey })
            {
                // This class's rows leave out RETM, BSCD and STATUS from the shared column check.
                // EXNO carries the lab's SUTASPLS. PTNM, CUNM and TEXT come back as hex text, and
                // frmMain.HexToStr must restore them exactly.
                AssertRow(row, DisplayColumns.Where(c => c != "RETM" && c != "BSCD" && c != "STATUS").ToArray(), new[] { "GSCD", "CUCD", "JJNO", "REDT", "GBN", "EXNO" },
                          new object[] { GSCD, "20092", "P24-0001", "20240106", "B", "S1" });
                Assert.Equal(new[] { "홍길동", "예시대학교병원건강검진센터", "판독 소견^@둘째 줄" }, new[] { "PTNM", "CUNM", "TEXT" }.Select(c => frmMain.HexToStr(row[c].ToString())));
            }

            // Only the getDataByKey row is checked for STATUS, which shows the lab's SUTAGUBN.
            Assert.Equal("R", byKey["STATUS"]);
            // A non-empty error text marks the row 'E' and stamps today in SUTADDTM. The text is
            // stored, and getDataByKey returns it hex-encoded in ERROR; the row leaves getResult
            // just as a received one does.
            Assert.Equal(1, clsOCS_TALVILIN.UpdateStatusBio(JSDT, JSNO, GSCD, result["GBN"].ToString(), "전송오류"));
            Assert.Equal("E", Pg("SELECT SUTAGUBN FROM NGTDBA.DDHSUTAM" + key + " AND SUTADDTM=to_char(now(),'YYYYMMDD')"));
            Assert.Equal("전송오류", frmMain.HexToStr(clsOCS_TALVILIN.getDataByKey(JSDT, JSNO).Rows[0]["ERROR"].ToString()));
            Assert.Empty(clsOCS_TALVILIN.getResult().Select("JSNO='" + JSNO + "'"));

            Assert.Equal(1, clsOCS_TALVILIN.UpdateInit(JSDT, JSNO, GSCD, "65"));
            // After the reset, SUTAGUBN reads 'R' again.
            Assert.Equal("R", Pg("SELECT SUTAGUBN FROM NGTDBA.DDHSUTAM" + key));

            // A row the lab flagged E comes back with GBN "D", and that GBN marks and resets the row.
            TestDb.Pg("outlab", "UPDATE NGTDBA.DDHSUTAM SET SUTAFLAG='E'" + key);
            // The GBN returned here is passed on unchanged to both calls, so the pair must accept
            // the code that getResult gives for lab-flagged rows.
            string gbn = clsOCS_TALVILIN.getResult().Select("JSNO='" + JSNO + "'").Single()["GBN"].ToString();
            Assert.Equal("D", gbn);
            Assert.Equal(1, clsOCS_TALVILIN.UpdateStatusBio(JSDT, JSNO, GSCD, gbn, ""));
            Assert.Equal(1, clsOCS_TALVILIN.UpdateInit(JSDT, JSNO, GSCD, gbn));
        }

        [Fact]
        public void Thank_OrderResultStatusReset()
        {
            Connect(typeof(clsOCS_THANK), "3306");
            const string key = " WHERE JSDT='20240105' AND JSNO='91001'";
            TestDb.My("DELETE FROM tb_smlocs" + key);

            Assert.Equal(1, clsOCS_THANK.OrderInsert("20092", JSDT, JSNO, GSCD, "조직병리검사", "C123", "홍길동", "K1", "조직", "19800101", "800101", "1234567", "M", "44",
                                                     "20240104", "3W", "내과", "김의사", "비고", "", "20240105", "", "예시의원", "B01", "B", "S1", "11", "BC001", "조직"));
            // JNID holds the two ID parts joined into 13 characters ('800101' + '1234567'). TRNM
            // holds the department, and IDTM is today's date followed by six characters.
            Assert.Equal(1L, Convert.ToInt64(My("SELECT count(*) FROM tb_smlocs" + key + " AND GUBN='W' AND FLAG='B' AND JNID='8001011234567' AND TRNM='내과' AND IDTM LIKE '" + Today + "______'")));

            TestDb.My("UPDATE tb_smlocs SET GUBN='R', JJNO='P24-0001', RLST='판독 소견', UDTM='20240106102030'" + key);

            // The lab's UDTM '20240106102030' is split into REDT '20240106' and RETM '102030'. The
            // lab's RLST comes back as TEXT.
            DataRow result = clsOCS_THANK.getResult().Select("JSNO='" + JSNO + "'").Single();
            foreach (DataRow row in new[] { result, clsOCS_THANK.getDataByKey(JSDT, JSNO).Rows.Cast<DataRow>().Single() })
                AssertRow(row, DisplayColumns, new[] { "GSCD", "CUCD", "PTNM", "CUNM", "JJNO", "CHNO", "TEXT", "REDT", "RETM", "STATUS", "GBN" },
                          new object[] { GSCD, "20092", "홍길동", "예시의원", "P24-0001", "C123", "판독 소견", "20240106", "102030", "R", "B" });

            // This class's UpdateStatus takes no GBN. With an empty error it sets GUBN 'D', an
            // empty EROR and today's DDTM.
            Assert.Equal(1, clsOCS_THANK.UpdateStatus(JSDT, JSNO, GSCD, ""));
            Assert.Equal("D", My("SELECT GUBN FROM tb_smlocs" + key + " AND EROR='' AND DDTM LIKE '" + Today + "______'"));
            Assert.Empty(clsOCS_THANK.getResult().Select("JSNO='" + JSNO + "'"));

            Assert.Equal(1, clsOCS_THANK.UpdateInit(JSDT, JSNO, GSCD, "65"));
            Assert.Equal("R", My("SELECT GUBN FROM tb_smlocs" + key));
        }

        [Fact]
        public void Woorimadi_OrderResultStatusReset()
        {
            Connect(typeof(clsOCS_WOORIMADI), "3306");
            // This lab keys an order by one string, JSDT and JSNO joined with '-'. The class takes
            // that string in place of the separate parts.
            const string sKey = "20240105-91001";
            TestDb.My("DELETE FROM everresult_lab WHERE EMRequestNo='" + sKey + "'; DELETE FROM uploadmst WHERE SAMPLENO='" + sKey + "'");

            Assert.Equal(1, clsOCS_WOORIMADI.OrderInsert("20092", GSCD, "조직병리검사", "C123", "홍길동", "K1", "조직", "800101", "M", "예시의원", "B01", sKey,
                                                         "김의사", "내과", "44"));
            // The order starts with RESULT_DOWN 'F', today's REQDTE, SEQ '0' and ITEMGUBN 'S'.
            Assert.Equal(1L, Convert.ToInt64(My("SELECT count(*) FROM uploadmst WHERE SAMPLENO='" + sKey + "' AND RESULT_DOWN='F' AND REQDTE='" + Today
                                                + "' AND SEQ='0' AND ITEMGUBN='S' AND PATNM='홍길동' AND HOSPLC='내과'")));

            // The lab writes its result into its own result table; everresult shows it with uploadmst's mark.
            TestDb.My("INSERT INTO everresult_lab VALUES ('" + sKey + "','PA001','PA001','B01','20092','홍길동','예시의원','P24-0001','C123','판독 소견','20240106','" + Today + "','조직병리')");

            // getResult takes a date range. Its rows hold JSDT and JSNO split back out of the key,
            // which is why the JSNO filter and the JSDT check both match. STATUS is uploadmst's
            // RESULT_DOWN, which is 'F' before receiving.
            DataRow result = clsOCS_WOORIMADI.getResult("20240101", "20240131").Select("JSNO='" + JSNO + "'").Single();
            foreach (DataRow row in new[] { result, clsOCS_WOORIMADI.getDataByKey(sKey).Rows.Cast<DataRow>().Single() })
                AssertRow(row, DisplayColumns, new[] { "JSDT", "GSCD", "BSCD", "CUCD", "PTNM", "CUNM", "JJNO", "CHNO", "TEXT", "REDT", "STATUS", "GBN" },
                          new object[] { JSDT, GSCD, "B01", "20092", "홍길동", "예시의원", "P24-0001", "C123", "판독 소견", "20240106", "F", "B" });

            // The mark goes to uploadmst, and the marked result leaves getResult.
            Assert.Equal(1, clsOCS_WOORIMADI.UpdateStatus(sKey, GSCD, ""));
            // Receiving sets RESULT_DOWN to 'T'.
            Assert.Equal("T", My("SELECT RESULT_DOWN FROM uploadmst WHERE SAMPLENO='" + sKey + "'"));
            Assert.Empty(clsOCS_WOORIMADI.getResult("20240101", "20240131").Select("JSNO='" + JSNO + "'"));

            // The reset takes only the key and the test code, and sets RESULT_DOWN back to 'F'.
            Assert.Equal(1, clsOCS_WOORIMADI.UpdateInit(sKey, GSCD));
            Assert.Equal("F", My("SELECT RESULT_DOWN FROM uploadmst WHERE SAMPLENO='" + sKey + "'"));
        }
    }
}

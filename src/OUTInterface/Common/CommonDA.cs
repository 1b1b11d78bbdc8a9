/*
 * Reads and writes the program's own SLDBLIB tables through CommonDP.clsOLEDB. clsDaOCS lists the
 * outside institutes together with their connection rows, fetches one day's receipts for one
 * equipment code, maps outside test codes to GSCD, and logs timer runs. clsDaC records send
 * history through DiogeneServiceImpl, reads the result-cancel queue and flags its rows done, and
 * stores pathology text by deleting and then inserting. Every statement opens and closes its own
 * connection inside clsOLEDB, so two calls, such as the delete and insert in fnInsertOutResult,
 * never share a connection or a transaction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using OUTInterface.Models.dcl.dto;
using OUTInterface.Models.dcl.service;

namespace CommonDA
{
    /// <summary>
    /// 외부기관(OCS) 관련 자체 DB 조회
    /// </summary>
    public static class clsDaOCS
    {
        /// <summary>
        /// fnGetOutPatientList stores its SQL text here before it runs the query. The field is
        /// public and static, so its value stays after the call and is replaced by the next call.
        /// </summary>
        public static string msSql = "";

        /// <summary>
        /// 외부기관 목록 (기관코드, 기관명, 장비코드, 센터코드, 기관 DB 접속정보)
        /// </summary>
        public static DataTable fnGetCucdList()
        {
            // The inner join keeps only institutes that have a GA02MP row. An institute with
            // several GA02MP rows appears once for each row, and the result is sorted by AECODE.
            string SQL = "";
            SQL += "SELECT A.AECODE, A.AEFNAM, A.AESNAM, A.AENAC1, A.AENAC2, A.AENAC3, A.AENAC4, A.AENAC5," + System.Environment.NewLine;
            SQL += "       L.A02MCOD, L.A02RST4, L.A02SERV, L.A02PORT, L.A02SVNM, L.A02USID, L.A02PSWD, L.A02CATL" + System.Environment.NewLine;
            SQL += "  FROM SLDBLIB.GAEMP A" + System.Environment.NewLine;
            SQL += " INNER JOIN SLDBLIB.GA02MP L ON L.A02CODE = A.AECODE" + System.Environment.NewLine;
            SQL += " ORDER BY A.AECODE" + System.Environment.NewLine;
            return CommonDP.clsOLEDB.DbExcute(SQL);
        }

        /// <summary>
        /// 접수일자의 외부기관(장비코드) 접수자료
        /// </summary>
        public static DataTable fnGetOutPatientList(string rsJSDT, string rsMCOD)
        {
            string SQL = "";
            // The COALESCE wrappers turn the NULLs from the left-joined tables into '' when no row
            // matches, so readers get empty strings rather than DBNull.
            SQL += "SELECT C.C01JSDT, C.C01JSNO, C.C01CUCD, C.C01GSCD, COALESCE(T.A03GSFN, '') AS A03GSFN, P.B01CHNO, P.B01PTNM," + System.Environment.NewLine;
            SQL += "       C.C01KCCD, L.A02RST2, P.B01BIDT, P.B01JN01, P.B01JN02, P.B01SEXX, P.B01AGEE," + System.Environment.NewLine;
            SQL += "       COALESCE(V.B07PIDT, '') AS B07PIDT, COALESCE(V.B07PITE, '') AS B07PITE, P.B01JKNM, P.B01MENM," + System.Environment.NewLine;
            SQL += "       COALESCE(U.ACFNAM, '') AS ACFNAM, C.C01BSCD, C.C01SECD, COALESCE(E.C15CHDT, '') AS C15CHDT, COALESCE(E.C15FIL6, '') AS C15FIL6," + System.Environment.NewLine;
            SQL += "       COALESCE(I.A11BOGI, '') AS A11BOGI, C.C01STCD, P.B01WARD, P.B01ETCD," + System.Environment.NewLine;
            // ADDENM is '응급' only when B01ETCD is exactly 'Y'; any other value, including NULL,
            // gives ''.
            SQL += "       CASE WHEN P.B01ETCD = 'Y' THEN '응급' ELSE '' END AS ADDENM, C.C01YYCD, C.C01ATCD," + System.Environment.NewLine;
            SQL += "       COALESCE(E.C15SBNO, '') AS C15SBNO, COALESCE(E.C15BCNO, '') AS BCPRTNO, C.C01ADYN AS ISADD" + System.Environment.NewLine;
            SQL += "  FROM SLDBLIB.GC01MP C" + System.Environment.NewLine;
            SQL += " INNER JOIN SLDBLIB.GB01MP P ON P.B01JSDT = C.C01JSDT AND P.B01JSNO = C.C01JSNO" + System.Environment.NewLine;
            // A receipt is tied to an institute through AENAC5 = C01STCD and not through a code
            // column, and GA02MP then supplies A02MCOD, which the second parameter filters on.
            SQL += " INNER JOIN SLDBLIB.GAEMP A ON A.AENAC5 = C.C01STCD" + System.Environment.NewLine;
            SQL += " INNER JOIN SLDBLIB.GA02MP L ON L.A02CODE = A.AECODE" + System.Environment.NewLine;
            // If a left-joined table holds more than one row for a key, each receipt row repeats
            // once for every match.
            SQL += "  LEFT OUTER JOIN SLDBLIB.GA03MP T ON T.A03GSCD = C.C01GSCD" + System.Environment.NewLine;
            SQL += "  LEFT OUTER JOIN SLDBLIB.GB07MP V ON V.B07JSDT = C.C01JSDT AND V.B07JSNO = C.C01JSNO" + System.Environment.NewLine;
            SQL += "  LEFT OUTER JOIN SLDBLIB.GACMP U ON U.ACCUCD = C.C01CUCD" + System.Environment.NewLine;
            SQL += "  LEFT OUTER JOIN SLDBLIB.GC15MP E ON E.C15JSDT = C.C01JSDT AND E.C15JSNO = C.C01JSNO" + System.Environment.NewLine;
            SQL += "  LEFT OUTER JOIN SLDBLIB.GA11MP I ON I.A11GSCD = C.C01GSCD" + System.Environment.NewLine;
            SQL += " WHERE C.C01JSDT = ?" + System.Environment.NewLine;
            SQL += "   AND L.A02MCOD = ?" + System.Environment.NewLine;
            SQL += " ORDER BY C.C01JSDT, C.C01JSNO, C.C01GSCD, C.C01ATCD" + System.Environment.NewLine;
            msSql = SQL;

            // The '?' markers bind by position, so the order of Add must match the WHERE clause:
            // the 8-character date first, then the 1-character code.
            ArrayList arrList = new ArrayList();
            arrList.Add(new OdbcParameter("param1", OdbcType.VarChar, 8) { Value = rsJSDT });   //접수일자
            arrList.Add(new OdbcParameter("param2", OdbcType.VarChar, 1) { Value = rsMCOD });   //장비코드
            return CommonDP.clsOLEDB.DbExcute(SQL, arrList);
        }

        /// <summary>
        /// fnGetOutPatientList 와 같은 접수자료 (센터, 위탁기관 전송용)
        /// </summary>
        public static DataTable fnGetOutPatientListBSValsalin(string rsJSDT, string rsMCOD)
        {
            // Runs the same query with the same parameters and returns a new DataTable. It also
            // overwrites msSql.
            return fnGetOutPatientList(rsJSDT, rsMCOD);
        }

        /// <summary>
        /// 프로그램 타이머 실행 기록 (S 시작, E 종료)
        /// </summary>
        public static int fnLogTimerInfo(string rsWDAT, string rsPGID, string rsGUID, string rsIP, string rsGBN)
        {
            // Inserts exactly one log row and returns the affected-row count from ExecuteNonQuery.
            string SQL = "";
            SQL += "INSERT INTO SLDBLIB.GZ90MP (Z90WDAT, Z90PGID, Z90GUID, Z90IPAD, Z90GUBN, Z90IDTM)" + System.Environment.NewLine;
            SQL += "VALUES (?, ?, ?, ?, ?, ?)" + System.Environment.NewLine;

            ArrayList arrList = new ArrayList();
            arrList.Add(new OdbcParameter("param1", OdbcType.VarChar, 8) { Value = rsWDAT });
            arrList.Add(new OdbcParameter("param2", OdbcType.VarChar, 10) { Value = rsPGID });
            arrList.Add(new OdbcParameter("param3", OdbcType.VarChar, 40) { Value = rsGUID });
            arrList.Add(new OdbcParameter("param4", OdbcType.VarChar, 40) { Value = rsIP });
            arrList.Add(new OdbcParameter("param5", OdbcType.VarChar, 1) { Value = rsGBN });
            // The sixth value comes from the local clock at the moment of the call, formatted as
            // 14 digits from year down to second.
            arrList.Add(new OdbcParameter("param6", OdbcType.VarChar, 14) { Value = System.DateTime.Now.ToString("yyyyMMddHHmmss") });
            return CommonDP.clsOLEDB.ExecuteNonQuery(SQL, arrList);
        }

        /// <summary>
        /// 한미 검사코드(HANMICODE) → 자체 검사코드(GSCD)
        /// </summary>
        public static DataTable fnGetQuataliaTestCodeConvertion()
        {
            string SQL = "";
            // Rows with an empty A03HMCD are filtered out. Rows with a NULL A03HMCD are also
            // dropped, because NULL <> '' is not true in SQL.
            SQL += "SELECT A03HMCD AS HANMICODE, A03GSCD AS GSCD FROM SLDBLIB.GA03MP WHERE A03HMCD <> ''" + System.Environment.NewLine;
            return CommonDP.clsOLEDB.DbExcute(SQL);
        }
    }

    /// <summary>
    /// 전송이력, 결과취소, 결과저장
    /// </summary>
    public static class clsDaC
    {
        /// <summary>
        /// 전송이력(GB26MP) 저장. DiogeneServiceImpl 과 같은 이력이므로 그쪽에 넘긴다. 성공이면 "".
        /// </summary>
        public static string fnInsertOutBioSendHistory(string rsJSDT, string rsJSNO, string rsGSCD)
        {
            // Wraps the three keys in a one-element list of DclDto. A successful status returns
            // "", and any other status returns its Message.
            OUTInterface.support.response.ResponseStatus status = new DiogeneServiceImpl().fnInsertOutBioSendHistoryNew(new List<DclDto> { new DclDto(rsJSDT, rsJSNO, rsGSCD) });
            return status.IsSuccess ? "" : status.Message;
        }

        /// <summary>
        /// 결과취소 대기 자료 (외부기관 결과 초기화 대상)
        /// </summary>
        public static DataTable fnGetResultCancelData()
        {
            // Pending cancels are the GC01CP rows whose C01CFLG is 'N'. The three-key inner join
            // drops a cancel row whose GC01MP receipt row no longer exists.
            string SQL = "";
            SQL += "SELECT X.C01JSDT, X.C01JSNO, X.C01GSCD, C.C01ATCD, C.C01CUCD, C.C01SECD, C.C01STCD" + System.Environment.NewLine;
            SQL += "  FROM SLDBLIB.GC01CP X" + System.Environment.NewLine;
            SQL += " INNER JOIN SLDBLIB.GC01MP C ON C.C01JSDT = X.C01JSDT AND C.C01JSNO = X.C01JSNO AND C.C01GSCD = X.C01GSCD" + System.Environment.NewLine;
            SQL += " WHERE X.C01CFLG = 'N'" + System.Environment.NewLine;
            return CommonDP.clsOLEDB.DbExcute(SQL);
        }

        /// <summary>
        /// Sets the flag to 'Y' so the row no longer appears in fnGetResultCancelData. Returns the
        /// number of rows changed, which is 0 when no row matches the three keys.
        /// </summary>
        public static int fnResultCancelDataUpdate(string rsJSDT, string rsJSNO, string rsGSCD)
        {
            string SQL = "";
            SQL += "UPDATE SLDBLIB.GC01CP SET C01CFLG = 'Y'" + System.Environment.NewLine;
            SQL += " WHERE C01JSDT = ? AND C01JSNO = ? AND C01GSCD = ?" + System.Environment.NewLine;

            ArrayList arrList = new ArrayList();
            arrList.Add(new OdbcParameter("param1", OdbcType.VarChar, 8) { Value = rsJSDT });
            arrList.Add(new OdbcParameter("param2", OdbcType.VarChar, 5) { Value = rsJSNO });
            arrList.Add(new OdbcParameter("param3", OdbcType.VarChar, 5) { Value = rsGSCD });
            return CommonDP.clsOLEDB.ExecuteNonQuery(SQL, arrList);
        }

        /// <summary>
        /// 병리결과 저장 (GC29MP). 같은 키의 이전 결과는 지운다.
        /// </summary>
        public static int fnInsertOutResult(string rsJSDT, string rsJSNO, string rsGSCD, string rsSEQQ, string rsJJNO, string rsTEXT)
        {
            // The delete runs first so that storing the same four-part key twice leaves one row.
            // Its count is ignored, so deleting nothing is not an error.
            string SQL = "";
            SQL += "DELETE FROM SLDBLIB.GC29MP WHERE C29JSDT = ? AND C29JSNO = ? AND C29GSCD = ? AND C29SEQQ = ?" + System.Environment.NewLine;

            ArrayList arrList = new ArrayList();
            arrList.Add(new OdbcParameter("param1", OdbcType.VarChar, 8) { Value = rsJSDT });
            arrList.Add(new OdbcParameter("param2", OdbcType.VarChar, 5) { Value = rsJSNO });
            arrList.Add(new OdbcParameter("param3", OdbcType.VarChar, 5) { Value = rsGSCD });
            arrList.Add(new OdbcParameter("param4", OdbcType.VarChar, 5) { Value = rsSEQQ });
            CommonDP.clsOLEDB.ExecuteNonQuery(SQL, arrList);

            SQL = "";
            SQL += "INSERT INTO SLDBLIB.GC29MP (C29JSDT, C29JSNO, C29GSCD, C29SEQQ, C29JJNO, C29TEXT, C29IDAT, C29ITIM)" + System.Environment.NewLine;
            SQL += "VALUES (?, ?, ?, ?, ?, ?, ?, ?)" + System.Environment.NewLine;
            // arrList still holds the four delete parameters. Appending four more gives the eight
            // values in insert column order: the four keys, then JJNO, TEXT, date and time.
            arrList.Add(new OdbcParameter("param5", OdbcType.VarChar, 20) { Value = rsJJNO });
            arrList.Add(new OdbcParameter("param6", OdbcType.VarChar, 32000) { Value = rsTEXT });
            // The date and the time come from two separate DateTime.Now reads, formatted as
            // yyyyMMdd and HHmmss.
            arrList.Add(new OdbcParameter("param7", OdbcType.VarChar, 8) { Value = System.DateTime.Now.ToString("yyyyMMdd") });
            arrList.Add(new OdbcParameter("param8", OdbcType.VarChar, 6) { Value = System.DateTime.Now.ToString("HHmmss") });
            return CommonDP.clsOLEDB.ExecuteNonQuery(SQL, arrList);
        }
    }
}

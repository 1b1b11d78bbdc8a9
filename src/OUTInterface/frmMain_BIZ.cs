/*
 * Looks up the external receipt number in GC15MP for one receipt date and number, and returns the
 * matching rows as a DataTable.
 */
using System.Collections;
using System.Data;
using System.Data.Odbc;

namespace OUTInterface
{
    public static class frmMain_BIZ
    {
        /// <summary>
        /// 자체 접수번호 → 한미 접수번호 (접수 부가정보의 외부 접수번호 C15SBNO)
        /// </summary>
        public static DataTable fnGetChangeQuataliaJabsuNo(string rsJSDT, string rsJSNO)
        {
            string SQL = "";
            SQL += "SELECT C15SBNO FROM SLDBLIB.GC15MP" + System.Environment.NewLine;
            // Blank C15SBNO values are skipped, so an empty table means none is recorded.
            SQL += " WHERE C15JSDT = ? AND C15JSNO = ? AND C15SBNO <> ''" + System.Environment.NewLine;

            ArrayList arrList = new ArrayList();
            // The parameters bind by position: the date first, then the number.
            arrList.Add(new OdbcParameter("param1", OdbcType.VarChar, 8) { Value = rsJSDT });
            arrList.Add(new OdbcParameter("param2", OdbcType.VarChar, 5) { Value = rsJSNO });
            return CommonDP.clsOLEDB.DbExcute(SQL, arrList);
        }
    }
}

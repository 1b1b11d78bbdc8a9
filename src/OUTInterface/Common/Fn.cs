/*
 * Builds a new DataTable whose columns follow a spread sheet's column Tags, in sheet order, and
 * copies each source row into it by matching column name.
 */
using System.Data;

namespace Common
{
    public static class Fn
    {
        /// <summary>
        /// 시트의 컬럼(Tag) 모양대로 테이블을 만들고, 같은 이름의 값을 옮긴다.
        /// </summary>
        public static DataTable ChangeToDataTable(DataTable rdt, FarPoint.Win.Spread.SheetView rSheet)
        {
            DataTable dt = new DataTable();
            for (int i = 0; i < rSheet.ColumnCount; i++)
            {
                // Each column's Tag must be set, or ToString throws NullReferenceException. Two
                // columns with the same Tag make Columns.Add throw DuplicateNameException.
                dt.Columns.Add(rSheet.Columns.Get(i).Tag.ToString());
            }
            foreach (DataRow row in rdt.Rows)
            {
                DataRow newRow = dt.NewRow();
                foreach (DataColumn col in dt.Columns)
                {
                    // A sheet column with no source column of the same name stays DBNull in every
                    // row.
                    if (rdt.Columns.Contains(col.ColumnName)) newRow[col.ColumnName] = row[col.ColumnName];
                }
                dt.Rows.Add(newRow);
            }
            return dt;
        }
    }
}

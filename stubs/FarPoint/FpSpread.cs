// Stand-in for the commercial FarPoint Spread grid (FpSpread), over a WinForms DataGridView.
// Only the members the program calls: ActiveSheet (for the SpreadGrid control) and SaveExcel,
// which writes a real .xls through NPOI (HSSFWorkbook) from the sheet's own data: one header row
// of the column labels, then the cell values. The DataGridView only shows the sheet (virtual mode).
using System.IO;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace FarPoint.Win.Spread
{
    public class FpSpread : Control
    {
        internal readonly DataGridView mdgvGrid = new DataGridView();

        public FpSpread()
        {
            mdgvGrid.Dock = DockStyle.Fill;
            mdgvGrid.AutoGenerateColumns = false;
            mdgvGrid.VirtualMode = true;
            mdgvGrid.ReadOnly = true;
            mdgvGrid.AllowUserToAddRows = false;
            mdgvGrid.AllowUserToDeleteRows = false;
            mdgvGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            mdgvGrid.MultiSelect = false;
            mdgvGrid.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            Controls.Add(mdgvGrid);
            ActiveSheet = new SheetView(this);
        }

        public SheetView ActiveSheet { get; }

        public void SaveExcel(string fileName, Model.IncludeHeaders includeHeaders)
        {
            IWorkbook wb = new HSSFWorkbook();
            ISheet ws = wb.CreateSheet("Sheet1");

            SheetView sh = ActiveSheet;
            lock (sh.mLock)
            {
                IRow hr = ws.CreateRow(0);
                for (int c = 0; c < sh.mlsCols.Count; c++)
                {
                    hr.CreateCell(c).SetCellValue(sh.mlsCols[c].msLabel ?? "");
                }

                for (int r = 0; r < sh.mlsRows.Count; r++)
                {
                    IRow xr = ws.CreateRow(r + 1);
                    for (int c = 0; c < sh.mlsRows[r].Length; c++)
                    {
                        object v = sh.mlsRows[r][c];
                        xr.CreateCell(c).SetCellValue(v == null ? "" : v.ToString());
                    }
                }
            }

            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                wb.Write(fs);
            }
        }
    }
}

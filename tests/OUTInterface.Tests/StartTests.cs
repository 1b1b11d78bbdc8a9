/*
 * Checks that opening the main window fills the lab grid with exactly one row per joined
 * GAEMP/GA02MP record in the sldb database, that lab O shows its short name and server address,
 * and that no error is logged.
 */
using System.Linq;
using Xunit;

namespace OUTInterface.Tests
{
    public class StartTests
    {
        [Fact]
        public void Load_FillsLabListFromOwnDatabase()
        {
            using (frmMain form = Ui.Open())
            {
                FarPoint.Win.Spread.SheetView sheet = Ui.Sheet(form, "spdCucdList");
                long labs = (long)TestDb.PgScalar("sldb", "SELECT count(*) FROM sldblib.GAEMP A JOIN sldblib.GA02MP L ON L.A02CODE = A.AECODE");
                Assert.Equal(labs, sheet.RowCount);
                int row = Ui.SelectLab(form, "O");
                Assert.Equal("OPENDR", Ui.Cell(sheet, row, "AESNAM"));
                Assert.Equal("127.0.0.1", Ui.Cell(sheet, row, "A02SERV"));
                Assert.Equal("", Ui.Text(form, "txtError"));
            }
        }
    }
}

/*
 * Drives frmMain's button handlers by name through Ui and asserts on the dialog texts they raise,
 * the clipboard, the timer and the files they write. Every test opens its own form in a using
 * block, so it is disposed even when an assertion fails. The tests that touch the Desktop folder,
 * the ConfigInfo statics or setting.xml put them back in finally blocks. The query-copy tests rely
 * on the order query leaving its SQL in the static clsDaOCS.msSql and on the result query living
 * in the form's msOcsSQL field.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace OUTInterface.Tests
{
    /// <summary>The window's own jobs: Excel export, query copy, settings dialog, log clearing.</summary>
    public class WindowJobTests
    {
        /// <summary>
        /// Invokes the named handler as a click would, with a null sender and EventArgs.Empty.
        /// </summary>
        private static void Click(frmMain form, string handler)
        {
            Ui.Call(form, handler, null, EventArgs.Empty);
        }

        [Fact]
        public void Excel_SavesResultGridToDesktop()
        {
            string sDesk = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // Recorded so cleanup removes the Desktop folder only when the save created it.
            bool bHadDesk = Directory.Exists(sDesk);
            // Starts one second early so that a file stamped within the same second as the test
            // start still counts as new.
            DateTime dtStart = DateTime.Now.AddSeconds(-1);
            FileInfo file = null;
            try
            {
                using (frmMain form = Ui.Open())
                {
                    DataTable dt = new DataTable();
                    // The row values below follow this column order one for one, and every column
                    // holds strings.
                    foreach (string c in "JSDT JSNO GSCD ATCD BSCD CUCD PTNM CUNM JJNO CHNO TEXT REDT RETM ERROR STATUS GBN".Split(' ')) dt.Columns.Add(c);
                    dt.Rows.Add("20240611", "00001", "P0101", "", "S", "C001", "엑셀환자", "거래처", "A24-1", "CH1", "조직검사 결과", "20240612", "1010", "", "R", "");
                    Ui.Call(form, "sbDisplayResult", "O", dt);
                    // Without a selection the export only prompts for the combo, as the next test
                    // shows.
                    Ui.Get<ComboBox>(form, "cboExcelSpd").SelectedIndex = 1;

                    Assert.Equal(new[] { "저장완료!!" }, Ui.Dialogs(() => Click(form, "btnExcel_Click")));
                }
                // Takes the newest .xls written since the start. Last throws if the save wrote
                // none, which fails the test before any cell is read.
                file = new DirectoryInfo(sDesk).GetFiles("*.xls").Where(f => f.LastWriteTime >= dtStart).OrderBy(f => f.LastWriteTime).Last();
                using (FileStream fs = file.OpenRead())
                {
                    ISheet ws = new HSSFWorkbook(fs).GetSheetAt(0);
                    Assert.Equal("접수일자", ws.GetRow(0).GetCell(0).StringCellValue);
                    Assert.Equal("성명", ws.GetRow(0).GetCell(7).StringCellValue);
                    Assert.Equal("엑셀환자", ws.GetRow(1).GetCell(7).StringCellValue);
                    // JJNO was fed in as "A24-1" under lab "O" and is expected back as "O24-1" in
                    // column 10. The exported sheet therefore neither keeps the input value nor
                    // keeps the DataTable's column positions.
                    Assert.Equal("O24-1", ws.GetRow(1).GetCell(10).StringCellValue);
                }
            }
            finally
            {
                // The machine is left as found: the file goes, and the Desktop folder too when the save made it.
                if (file != null) file.Delete();
                if (!bHadDesk && Directory.Exists(sDesk) && !Directory.EnumerateFileSystemEntries(sDesk).Any()) Directory.Delete(sDesk);
            }
        }

        [Fact]
        public void Excel_NoGridChosen_AsksForCombo()
        {
            using (frmMain form = Ui.Open())
            {
                ComboBox cbo = Ui.Get<ComboBox>(form, "cboExcelSpd");
                Assert.Equal(new[] { "저장할 데이터를 콤보박스에서 선택하세요!! " }, Ui.Dialogs(() => Click(form, "btnExcel_Click")));
                // After the prompt, focus must be left on the combo so that the user can pick a
                // grid.
                Assert.Same(cbo, form.ActiveControl);
            }
        }

        [Fact]
        public void QueryCopy_PutsLastOrderAndResultQueryOnClipboard()
        {
            using (frmMain form = Ui.Open())
            {
                // Running the order query is what stores its SQL in msSql, which the copy button
                // reads.
                CommonDA.clsDaOCS.fnGetOutPatientList("20240601", "O");
                string sSql = CommonDA.clsDaOCS.msSql;
                Assert.Contains("SLDBLIB.GC01MP", sSql);
                // The dialog repeats the copied SQL after the message and a blank line.
                Assert.Equal(new[] { "클립보드에 복사되었습니다.\n\n" + sSql }, Ui.Dialogs(() => Click(form, "btnOrderQuery_Click")));
                Assert.Equal(sSql, Clipboard.GetText());

                Ui.Set(form, "msOcsSQL", "SELECT * FROM RESULT_TABLE");
                Ui.Dialogs(() => Click(form, "btnResultQuery_Click"));
                Assert.Equal("SELECT * FROM RESULT_TABLE", Clipboard.GetText());
            }
        }

        [Fact]
        public void QueryCopy_NoQueryRun_SaysSoAndClearsClipboard()
        {
            using (frmMain form = Ui.Open())
            {
                // Preloading "old" makes the empty-clipboard check prove the button cleared the
                // clipboard rather than leaving it alone.
                Clipboard.SetText("old");
                CommonDA.clsDaOCS.msSql = "";
                Assert.Equal(new[] { "실행된 쿼리가 없습니다" + Environment.NewLine + "접수자료 전송 버튼을 실행 후 사용하세요!! " }, Ui.Dialogs(() => Click(form, "btnOrderQuery_Click")));
                Assert.Equal("", Clipboard.GetText());

                Clipboard.SetText("old");
                Ui.Set(form, "msOcsSQL", "");
                Assert.Equal(new[] { "실행된 쿼리가 없습니다" + Environment.NewLine + "결과자료 수신 버튼을 실행 후 사용하세요!! " }, Ui.Dialogs(() => Click(form, "btnResultQuery_Click")));
                Assert.Equal("", Clipboard.GetText());
            }
        }

        [Fact]
        public void Setting_SavesAndAppliesNewInterval()
        {
            // ConfigInfo is static, so its values are saved here and restored in finally to keep
            // later tests unaffected.
            int iTimer = ConfigInfo._Timer, iBackup = ConfigInfo._backupDeleteIntevar;
            try
            {
                using (frmMain form = Ui.Open())
                {
                    Ui.Dialogs(() => Click(form, "btnSetting_Click"), f =>
                    {
                        // The dialog's spinners are taken in their Controls order. The first sets
                        // the timer in milliseconds and the second the backup-delete interval.
                        NumericUpDown[] nums = f.Controls.OfType<NumericUpDown>().ToArray();
                        nums[0].Value = 600000;
                        nums[1].Value = 30;
                        f.AcceptButton.PerformClick();
                    });

                    Assert.Equal(600000, Ui.Get<int>(form, "miTimerSecond"));
                    Assert.Equal(600000, Ui.Get<Timer>(form, "timer1").Interval);
                    // 600000 ms is 10 minutes. The 9 to 10 minute window allows for time spent
                    // since the new interval was applied.
                    Assert.InRange((Ui.Get<DateTime>(form, "mdtNextTime") - DateTime.Now).TotalMinutes, 9, 10);
                }
                Assert.Contains("<timer>600000</timer>", File.ReadAllText(Path.Combine(Application.StartupPath, "setting.xml")));

                // The next start reads it back.
                ConfigInfo._Timer = 0;
                // Zeroing both values means that only LoadSettings reading the file can bring back
                // 600000 and 30.
                ConfigInfo._backupDeleteIntevar = 0;
                ConfigInfo.LoadSettings();
                Assert.Equal(600000, ConfigInfo._Timer);
                Assert.Equal(30, ConfigInfo._backupDeleteIntevar);
            }
            finally
            {
                ConfigInfo._Timer = iTimer;
                ConfigInfo._backupDeleteIntevar = iBackup;
                // Overwrites the saved settings file with the copy in the test's base directory,
                // undoing the 600000 written above.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setting.xml"), Path.Combine(Application.StartupPath, "setting.xml"), true);
            }
        }

        [Fact]
        public void Clear_EmptiesBothLogBoxes()
        {
            using (frmMain form = Ui.Open())
            {
                Ui.Get<TextBox>(form, "txtError").Text = "오류";
                Ui.Get<TextBox>(form, "txtJobList").Text = "작업";
                // The first clear button empties only the error box and leaves the job list
                // untouched.
                Click(form, "btnClear_Click");
                Assert.Equal("", Ui.Text(form, "txtError"));
                Assert.Equal("작업", Ui.Text(form, "txtJobList"));
                Click(form, "btnClear2_Click");
                Assert.Equal("", Ui.Text(form, "txtJobList"));
            }
        }
    }
}

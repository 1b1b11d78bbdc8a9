/*
 * Shows a fixed dialog for two ConfigInfo values: the result-polling interval in milliseconds and
 * the backup retention in days. The spinners start at the current values. Save writes them back,
 * persists them through saveSettings, and closes with DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace OUTInterface
{
    /// <summary>
    /// 설정 : 결과수신 주기(ms)와 백업 보관일. 저장하면 setting.xml 에 쓴다.
    /// </summary>
    public class frmSetting : Form
    {
        private NumericUpDown numTimer = new NumericUpDown();
        private NumericUpDown numBackup = new NumericUpDown();
        private Button btnSave = new Button();

        public frmSetting()
        {
            this.Text = "설정";
            this.ClientSize = new System.Drawing.Size(300, 110);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;

            Label lblTimer = new Label() { Text = "결과수신 주기(ms)", Left = 10, Top = 12, Width = 130 };
            Label lblBackup = new Label() { Text = "백업 보관일", Left = 10, Top = 42, Width = 130 };
            numTimer.SetBounds(150, 10, 130, 22);
            // These bounds limit the interval to one second through one day (86,400,000 ms), and
            // each arrow step moves it by one minute.
            numTimer.Minimum = 1000;
            numTimer.Maximum = 86400000;
            numTimer.Increment = 60000;
            // Minimum and Maximum are set before Value because NumericUpDown rejects an
            // out-of-range Value. A stored timer below 1000 or above 86400000 throws here.
            numTimer.Value = ConfigInfo._Timer;
            numBackup.SetBounds(150, 40, 130, 22);
            // Minimum keeps the NumericUpDown default of 0, so retention runs from 0 to 3650 days.
            numBackup.Maximum = 3650;
            numBackup.Value = ConfigInfo._backupDeleteIntevar;
            btnSave.Text = "저장";
            btnSave.SetBounds(205, 72, 75, 26);
            btnSave.Click += new EventHandler(btnSave_Click);

            this.Controls.AddRange(new Control[] { lblTimer, numTimer, lblBackup, numBackup, btnSave });
            // Enter triggers the same save as clicking the button.
            this.AcceptButton = btnSave;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            ConfigInfo._Timer = Convert.ToInt32(numTimer.Value);
            ConfigInfo._backupDeleteIntevar = Convert.ToInt32(numBackup.Value);
            ConfigInfo.saveSettings();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}

namespace OUTInterface
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.mnuSelectResult = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusTimeDiff = new System.Windows.Forms.ToolStripStatusLabel();
            this.pnlTop = new System.Windows.Forms.FlowLayoutPanel();
            this.dtpREDTS = new System.Windows.Forms.DateTimePicker();
            this.chkView = new System.Windows.Forms.CheckBox();
            this.cboExcelSpd = new System.Windows.Forms.ComboBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnResult = new System.Windows.Forms.Button();
            this.btnOrderQuery = new System.Windows.Forms.Button();
            this.btnResultQuery = new System.Windows.Forms.Button();
            this.btnExcel = new System.Windows.Forms.Button();
            this.btnSetting = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnClear2 = new System.Windows.Forms.Button();
            this.spdCucdList = new SpreadGrid.ucSpreadGrid();
            this.spdOrder = new SpreadGrid.ucSpreadGrid();
            this.spdResult = new SpreadGrid.ucSpreadGrid();
            this.txtError = new System.Windows.Forms.TextBox();
            this.txtJobList = new System.Windows.Forms.TextBox();
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.timer0 = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuSelectResult });
            this.mnuSelectResult.Text = "결과조회(&S)";
            this.mnuSelectResult.Click += new System.EventHandler(this.mnuSelectResult_Click);
            //
            // statusStrip1
            //
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.statusTime, this.statusTimeDiff });
            this.statusTime.Text = "현재 시간 : ";
            this.statusTimeDiff.Text = "남은 시간 : ";
            //
            // pnlTop
            //
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Height = 34;
            this.dtpREDTS.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpREDTS.Width = 110;
            this.chkView.Text = "자료보기";
            this.chkView.Checked = true;
            this.cboExcelSpd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboExcelSpd.Items.AddRange(new object[] { "접수자료", "결과자료" });
            this.pnlTop.Controls.Add(this.dtpREDTS);
            this.pnlTop.Controls.Add(this.chkView);
            this.btnSend.Text = "접수자료 전송";
            this.btnSend.AutoSize = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            this.pnlTop.Controls.Add(this.btnSend);
            this.btnResult.Text = "결과자료 수신";
            this.btnResult.AutoSize = true;
            this.btnResult.Click += new System.EventHandler(this.btnResult_Click);
            this.pnlTop.Controls.Add(this.btnResult);
            this.btnOrderQuery.Text = "접수쿼리";
            this.btnOrderQuery.AutoSize = true;
            this.btnOrderQuery.Click += new System.EventHandler(this.btnOrderQuery_Click);
            this.pnlTop.Controls.Add(this.btnOrderQuery);
            this.btnResultQuery.Text = "결과쿼리";
            this.btnResultQuery.AutoSize = true;
            this.btnResultQuery.Click += new System.EventHandler(this.btnResultQuery_Click);
            this.pnlTop.Controls.Add(this.btnResultQuery);
            this.btnExcel.Text = "엑셀저장";
            this.btnExcel.AutoSize = true;
            this.btnExcel.Click += new System.EventHandler(this.btnExcel_Click);
            this.pnlTop.Controls.Add(this.btnExcel);
            this.btnSetting.Text = "설정";
            this.btnSetting.AutoSize = true;
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            this.pnlTop.Controls.Add(this.btnSetting);
            this.btnClear.Text = "로그지우기";
            this.btnClear.AutoSize = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            this.pnlTop.Controls.Add(this.btnClear);
            this.btnClear2.Text = "작업지우기";
            this.btnClear2.AutoSize = true;
            this.btnClear2.Click += new System.EventHandler(this.btnClear2_Click);
            this.pnlTop.Controls.Add(this.btnClear2);
            this.pnlTop.Controls.Add(this.cboExcelSpd);
            //
            // grids
            //
            this.spdCucdList.winSpread_Sheet1.ColumnCount = 16;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(0).Tag = "AECODE"; this.spdCucdList.winSpread_Sheet1.Columns.Get(0).Label = "코드"; this.spdCucdList.winSpread_Sheet1.Columns.Get(0).Width = 50;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(1).Tag = "AEFNAM"; this.spdCucdList.winSpread_Sheet1.Columns.Get(1).Label = "기관명"; this.spdCucdList.winSpread_Sheet1.Columns.Get(1).Width = 140;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(2).Tag = "AESNAM"; this.spdCucdList.winSpread_Sheet1.Columns.Get(2).Label = "약어"; this.spdCucdList.winSpread_Sheet1.Columns.Get(2).Width = 80;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(3).Tag = "AENAC1"; this.spdCucdList.winSpread_Sheet1.Columns.Get(3).Label = "NAC1"; this.spdCucdList.winSpread_Sheet1.Columns.Get(3).Width = 40;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(4).Tag = "AENAC2"; this.spdCucdList.winSpread_Sheet1.Columns.Get(4).Label = "NAC2"; this.spdCucdList.winSpread_Sheet1.Columns.Get(4).Width = 40;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(5).Tag = "AENAC3"; this.spdCucdList.winSpread_Sheet1.Columns.Get(5).Label = "NAC3"; this.spdCucdList.winSpread_Sheet1.Columns.Get(5).Width = 40;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(6).Tag = "AENAC4"; this.spdCucdList.winSpread_Sheet1.Columns.Get(6).Label = "NAC4"; this.spdCucdList.winSpread_Sheet1.Columns.Get(6).Width = 40;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(7).Tag = "AENAC5"; this.spdCucdList.winSpread_Sheet1.Columns.Get(7).Label = "NAC5"; this.spdCucdList.winSpread_Sheet1.Columns.Get(7).Width = 40;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(8).Tag = "A02MCOD"; this.spdCucdList.winSpread_Sheet1.Columns.Get(8).Label = "장비"; this.spdCucdList.winSpread_Sheet1.Columns.Get(8).Width = 40;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(9).Tag = "A02RST4"; this.spdCucdList.winSpread_Sheet1.Columns.Get(9).Label = "센터"; this.spdCucdList.winSpread_Sheet1.Columns.Get(9).Width = 60;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(10).Tag = "A02SERV"; this.spdCucdList.winSpread_Sheet1.Columns.Get(10).Label = "서버"; this.spdCucdList.winSpread_Sheet1.Columns.Get(10).Width = 90;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(11).Tag = "A02PORT"; this.spdCucdList.winSpread_Sheet1.Columns.Get(11).Label = "포트"; this.spdCucdList.winSpread_Sheet1.Columns.Get(11).Width = 50;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(12).Tag = "A02SVNM"; this.spdCucdList.winSpread_Sheet1.Columns.Get(12).Label = "서비스"; this.spdCucdList.winSpread_Sheet1.Columns.Get(12).Width = 60;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(13).Tag = "A02USID"; this.spdCucdList.winSpread_Sheet1.Columns.Get(13).Label = "ID"; this.spdCucdList.winSpread_Sheet1.Columns.Get(13).Width = 50;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(14).Tag = "A02PSWD"; this.spdCucdList.winSpread_Sheet1.Columns.Get(14).Label = "PW"; this.spdCucdList.winSpread_Sheet1.Columns.Get(14).Width = 50;
            this.spdCucdList.winSpread_Sheet1.Columns.Get(15).Tag = "A02CATL"; this.spdCucdList.winSpread_Sheet1.Columns.Get(15).Label = "DB"; this.spdCucdList.winSpread_Sheet1.Columns.Get(15).Width = 60;
            this.spdOrder.winSpread_Sheet1.ColumnCount = 33;
            this.spdOrder.winSpread_Sheet1.Columns.Get(0).Tag = "C01JSDT"; this.spdOrder.winSpread_Sheet1.Columns.Get(0).Label = "접수일자"; this.spdOrder.winSpread_Sheet1.Columns.Get(0).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(1).Tag = "C01JSNO"; this.spdOrder.winSpread_Sheet1.Columns.Get(1).Label = "접수번호"; this.spdOrder.winSpread_Sheet1.Columns.Get(1).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(2).Tag = "C01CUCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(2).Label = "거래처"; this.spdOrder.winSpread_Sheet1.Columns.Get(2).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(3).Tag = "C01GSCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(3).Label = "검사코드"; this.spdOrder.winSpread_Sheet1.Columns.Get(3).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(4).Tag = "A03GSFN"; this.spdOrder.winSpread_Sheet1.Columns.Get(4).Label = "검사명"; this.spdOrder.winSpread_Sheet1.Columns.Get(4).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(5).Tag = "B01CHNO"; this.spdOrder.winSpread_Sheet1.Columns.Get(5).Label = "챠트번호"; this.spdOrder.winSpread_Sheet1.Columns.Get(5).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(6).Tag = "B01PTNM"; this.spdOrder.winSpread_Sheet1.Columns.Get(6).Label = "성명"; this.spdOrder.winSpread_Sheet1.Columns.Get(6).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(7).Tag = "C01KCCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(7).Label = "C01KCCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(7).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(8).Tag = "A02RST2"; this.spdOrder.winSpread_Sheet1.Columns.Get(8).Label = "A02RST2"; this.spdOrder.winSpread_Sheet1.Columns.Get(8).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(9).Tag = "B01BIDT"; this.spdOrder.winSpread_Sheet1.Columns.Get(9).Label = "B01BIDT"; this.spdOrder.winSpread_Sheet1.Columns.Get(9).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(10).Tag = "B01JN01"; this.spdOrder.winSpread_Sheet1.Columns.Get(10).Label = "B01JN01"; this.spdOrder.winSpread_Sheet1.Columns.Get(10).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(11).Tag = "B01JN02"; this.spdOrder.winSpread_Sheet1.Columns.Get(11).Label = "B01JN02"; this.spdOrder.winSpread_Sheet1.Columns.Get(11).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(12).Tag = "B01SEXX"; this.spdOrder.winSpread_Sheet1.Columns.Get(12).Label = "성별"; this.spdOrder.winSpread_Sheet1.Columns.Get(12).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(13).Tag = "B01AGEE"; this.spdOrder.winSpread_Sheet1.Columns.Get(13).Label = "나이"; this.spdOrder.winSpread_Sheet1.Columns.Get(13).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(14).Tag = "B07PIDT"; this.spdOrder.winSpread_Sheet1.Columns.Get(14).Label = "B07PIDT"; this.spdOrder.winSpread_Sheet1.Columns.Get(14).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(15).Tag = "B07PITE"; this.spdOrder.winSpread_Sheet1.Columns.Get(15).Label = "B07PITE"; this.spdOrder.winSpread_Sheet1.Columns.Get(15).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(16).Tag = "B01JKNM"; this.spdOrder.winSpread_Sheet1.Columns.Get(16).Label = "B01JKNM"; this.spdOrder.winSpread_Sheet1.Columns.Get(16).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(17).Tag = "B01MENM"; this.spdOrder.winSpread_Sheet1.Columns.Get(17).Label = "B01MENM"; this.spdOrder.winSpread_Sheet1.Columns.Get(17).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(18).Tag = "ACFNAM"; this.spdOrder.winSpread_Sheet1.Columns.Get(18).Label = "ACFNAM"; this.spdOrder.winSpread_Sheet1.Columns.Get(18).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(19).Tag = "C01BSCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(19).Label = "C01BSCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(19).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(20).Tag = "C01SECD"; this.spdOrder.winSpread_Sheet1.Columns.Get(20).Label = "C01SECD"; this.spdOrder.winSpread_Sheet1.Columns.Get(20).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(21).Tag = "C15CHDT"; this.spdOrder.winSpread_Sheet1.Columns.Get(21).Label = "C15CHDT"; this.spdOrder.winSpread_Sheet1.Columns.Get(21).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(22).Tag = "C15FIL6"; this.spdOrder.winSpread_Sheet1.Columns.Get(22).Label = "C15FIL6"; this.spdOrder.winSpread_Sheet1.Columns.Get(22).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(23).Tag = "A11BOGI"; this.spdOrder.winSpread_Sheet1.Columns.Get(23).Label = "A11BOGI"; this.spdOrder.winSpread_Sheet1.Columns.Get(23).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(24).Tag = "C01STCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(24).Label = "C01STCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(24).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(25).Tag = "B01WARD"; this.spdOrder.winSpread_Sheet1.Columns.Get(25).Label = "B01WARD"; this.spdOrder.winSpread_Sheet1.Columns.Get(25).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(26).Tag = "B01ETCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(26).Label = "B01ETCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(26).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(27).Tag = "ADDENM"; this.spdOrder.winSpread_Sheet1.Columns.Get(27).Label = "ADDENM"; this.spdOrder.winSpread_Sheet1.Columns.Get(27).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(28).Tag = "C01YYCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(28).Label = "C01YYCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(28).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(29).Tag = "C01ATCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(29).Label = "C01ATCD"; this.spdOrder.winSpread_Sheet1.Columns.Get(29).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(30).Tag = "C15SBNO"; this.spdOrder.winSpread_Sheet1.Columns.Get(30).Label = "C15SBNO"; this.spdOrder.winSpread_Sheet1.Columns.Get(30).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(31).Tag = "BCPRTNO"; this.spdOrder.winSpread_Sheet1.Columns.Get(31).Label = "BCPRTNO"; this.spdOrder.winSpread_Sheet1.Columns.Get(31).Width = 70;
            this.spdOrder.winSpread_Sheet1.Columns.Get(32).Tag = "ISADD"; this.spdOrder.winSpread_Sheet1.Columns.Get(32).Label = "ISADD"; this.spdOrder.winSpread_Sheet1.Columns.Get(32).Width = 70;
            this.spdResult.winSpread_Sheet1.ColumnCount = 22;
            this.spdResult.winSpread_Sheet1.Columns.Get(0).Tag = "JSDT"; this.spdResult.winSpread_Sheet1.Columns.Get(0).Label = "접수일자"; this.spdResult.winSpread_Sheet1.Columns.Get(0).Width = 70;
            this.spdResult.winSpread_Sheet1.Columns.Get(1).Tag = "JSNO"; this.spdResult.winSpread_Sheet1.Columns.Get(1).Label = "접수번호"; this.spdResult.winSpread_Sheet1.Columns.Get(1).Width = 60;
            this.spdResult.winSpread_Sheet1.Columns.Get(2).Tag = "GSCD"; this.spdResult.winSpread_Sheet1.Columns.Get(2).Label = "검사코드"; this.spdResult.winSpread_Sheet1.Columns.Get(2).Width = 60;
            this.spdResult.winSpread_Sheet1.Columns.Get(3).Tag = "GSCD_O"; this.spdResult.winSpread_Sheet1.Columns.Get(3).Label = "외부코드"; this.spdResult.winSpread_Sheet1.Columns.Get(3).Width = 60;
            this.spdResult.winSpread_Sheet1.Columns.Get(4).Tag = "ATCD"; this.spdResult.winSpread_Sheet1.Columns.Get(4).Label = "추가코드"; this.spdResult.winSpread_Sheet1.Columns.Get(4).Width = 50;
            this.spdResult.winSpread_Sheet1.Columns.Get(5).Tag = "BSCD"; this.spdResult.winSpread_Sheet1.Columns.Get(5).Label = "검체"; this.spdResult.winSpread_Sheet1.Columns.Get(5).Width = 50;
            this.spdResult.winSpread_Sheet1.Columns.Get(6).Tag = "CUCD"; this.spdResult.winSpread_Sheet1.Columns.Get(6).Label = "거래처"; this.spdResult.winSpread_Sheet1.Columns.Get(6).Width = 50;
            this.spdResult.winSpread_Sheet1.Columns.Get(7).Tag = "PTNM"; this.spdResult.winSpread_Sheet1.Columns.Get(7).Label = "성명"; this.spdResult.winSpread_Sheet1.Columns.Get(7).Width = 70;
            this.spdResult.winSpread_Sheet1.Columns.Get(8).Tag = "CUNM"; this.spdResult.winSpread_Sheet1.Columns.Get(8).Label = "거래처명"; this.spdResult.winSpread_Sheet1.Columns.Get(8).Width = 100;
            this.spdResult.winSpread_Sheet1.Columns.Get(9).Tag = "JJNO_H"; this.spdResult.winSpread_Sheet1.Columns.Get(9).Label = "구분"; this.spdResult.winSpread_Sheet1.Columns.Get(9).Width = 40;
            this.spdResult.winSpread_Sheet1.Columns.Get(10).Tag = "JJNO"; this.spdResult.winSpread_Sheet1.Columns.Get(10).Label = "병리번호"; this.spdResult.winSpread_Sheet1.Columns.Get(10).Width = 80;
            this.spdResult.winSpread_Sheet1.Columns.Get(11).Tag = "CHNO"; this.spdResult.winSpread_Sheet1.Columns.Get(11).Label = "챠트번호"; this.spdResult.winSpread_Sheet1.Columns.Get(11).Width = 70;
            this.spdResult.winSpread_Sheet1.Columns.Get(12).Tag = "TEXT"; this.spdResult.winSpread_Sheet1.Columns.Get(12).Label = "결과"; this.spdResult.winSpread_Sheet1.Columns.Get(12).Width = 400;
            this.spdResult.winSpread_Sheet1.Columns.Get(13).Tag = "REDT"; this.spdResult.winSpread_Sheet1.Columns.Get(13).Label = "보고일자"; this.spdResult.winSpread_Sheet1.Columns.Get(13).Width = 70;
            this.spdResult.winSpread_Sheet1.Columns.Get(14).Tag = "RETM"; this.spdResult.winSpread_Sheet1.Columns.Get(14).Label = "보고시간"; this.spdResult.winSpread_Sheet1.Columns.Get(14).Width = 60;
            this.spdResult.winSpread_Sheet1.Columns.Get(15).Tag = "ERROR"; this.spdResult.winSpread_Sheet1.Columns.Get(15).Label = "오류"; this.spdResult.winSpread_Sheet1.Columns.Get(15).Width = 80;
            this.spdResult.winSpread_Sheet1.Columns.Get(16).Tag = "STATUS"; this.spdResult.winSpread_Sheet1.Columns.Get(16).Label = "상태"; this.spdResult.winSpread_Sheet1.Columns.Get(16).Width = 40;
            this.spdResult.winSpread_Sheet1.Columns.Get(17).Tag = "CANSERYN"; this.spdResult.winSpread_Sheet1.Columns.Get(17).Label = "취소"; this.spdResult.winSpread_Sheet1.Columns.Get(17).Width = 40;
            this.spdResult.winSpread_Sheet1.Columns.Get(18).Tag = "GBN"; this.spdResult.winSpread_Sheet1.Columns.Get(18).Label = "GBN"; this.spdResult.winSpread_Sheet1.Columns.Get(18).Width = 40;
            this.spdResult.winSpread_Sheet1.Columns.Get(19).Tag = "UID"; this.spdResult.winSpread_Sheet1.Columns.Get(19).Label = "UID"; this.spdResult.winSpread_Sheet1.Columns.Get(19).Width = 60;
            this.spdResult.winSpread_Sheet1.Columns.Get(20).Tag = "IMG"; this.spdResult.winSpread_Sheet1.Columns.Get(20).Label = "이미지"; this.spdResult.winSpread_Sheet1.Columns.Get(20).Width = 80;
            this.spdResult.winSpread_Sheet1.Columns.Get(21).Tag = "EXNO"; this.spdResult.winSpread_Sheet1.Columns.Get(21).Label = "EXNO"; this.spdResult.winSpread_Sheet1.Columns.Get(21).Width = 60;
            this.spdCucdList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spdOrder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spdResult.Dock = System.Windows.Forms.DockStyle.Fill;
            //
            // txtError, txtJobList
            //
            this.txtError.Multiline = true;
            this.txtError.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtJobList.Multiline = true;
            this.txtJobList.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtJobList.Dock = System.Windows.Forms.DockStyle.Fill;
            //
            // tblMain
            //
            this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblMain.ColumnCount = 2;
            this.tblMain.RowCount = 3;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblMain.Controls.Add(this.spdCucdList, 0, 0);
            this.tblMain.Controls.Add(this.spdOrder, 1, 0);
            this.tblMain.Controls.Add(this.spdResult, 0, 1);
            this.tblMain.SetColumnSpan(this.spdResult, 2);
            this.tblMain.Controls.Add(this.txtError, 0, 2);
            this.tblMain.Controls.Add(this.txtJobList, 1, 2);
            //
            // timer0, timer1
            //
            this.timer0.Interval = 60000;
            this.timer0.Tick += new System.EventHandler(this.timer0_Tick);
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            //
            // frmMain
            //
            this.ClientSize = new System.Drawing.Size(1280, 800);
            this.Controls.Add(this.tblMain);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.KeyPreview = true;
            this.Text = "외부기관 인터페이스";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuSelectResult;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel statusTime;
        private System.Windows.Forms.ToolStripStatusLabel statusTimeDiff;
        private System.Windows.Forms.FlowLayoutPanel pnlTop;
        private System.Windows.Forms.TableLayoutPanel tblMain;
        private System.Windows.Forms.DateTimePicker dtpREDTS;
        private System.Windows.Forms.CheckBox chkView;
        private System.Windows.Forms.ComboBox cboExcelSpd;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnResult;
        private System.Windows.Forms.Button btnOrderQuery;
        private System.Windows.Forms.Button btnResultQuery;
        private System.Windows.Forms.Button btnExcel;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnClear2;
        private SpreadGrid.ucSpreadGrid spdCucdList;
        private SpreadGrid.ucSpreadGrid spdOrder;
        private SpreadGrid.ucSpreadGrid spdResult;
        private System.Windows.Forms.TextBox txtError;
        private System.Windows.Forms.TextBox txtJobList;
        private System.Windows.Forms.Timer timer0;
        private System.Windows.Forms.Timer timer1;
    }
}

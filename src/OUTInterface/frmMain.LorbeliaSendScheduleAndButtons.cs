/*
 * Forms the scheduled and manual work of the main form: sending a day's reception orders for one
 * equipment row to LORBELIA, resetting cancelled results on the matching equipment, and handling
 * the settings, Excel, query-copy and result buttons. Each equipment row of spdCucdList carries
 * its code in column A02MCOD, and that code picks the clsOCS_* target in every branch. timer0_Tick
 * runs sbInitResult on every tick and, at fixed minutes, starts send threads for chosen rows,
 * joining each one before the next. The field mbCallException is set true by the send method and
 * cleared at fixed minutes by the timer, which gates the scheduled sends. CommonDA.clsDaOCS.msSql
 * is cleared before each order query and read back by btnOrderQuery_Click.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;

namespace OUTInterface
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// objRow must be an array whose element 0 is the spdCucdList row index and element 1 a
        /// send code string, as the timer builds with { i, "D" }.
        /// </summary>
        private void sbSendOrderDataExceptionLorbelia(object objRow)
        {
            // Set at entry so the timer's scheduled branches, which need the flag to be false,
            // stay closed until the next reset minute in timer0_Tick.
            mbCallException = true;
            String sid = "D";

            Array objValue = (System.Array)objRow;

            // Every cell read below uses ActiveRowIndex, so the row passed in becomes the active
            // row before any read.
            spdCucdList.winSpread_Sheet1.ActiveRowIndex = Convert.ToInt32(objValue.GetValue(0));
            sid = objValue.GetValue(1).ToString();

            int iSend = -1;
            int iCount = 0;

            // The row fields are declared outside the try so the catch can report the date and
            // number of the row that was being sent when the error was thrown.
            string JSDT = "";
            string JSNO = "";
            string CUCD = "";
            string GSCD = "";
            string GSFN = "";
            string CHNO = "";
            string PTNM = "";
            string KCCD = "";
            string KCFN = "";
            string JUMIN1 = "";
            string JUMIN2 = "";
            string JUMIN3 = "";
            string SEXX = "";
            string AGEE = "";
            string ORCD = "";
            string MYDT = "";
            string MYTM = "";
            string JKNM = "";
            string DANGFN = "";
            string BSCD = "";
            string SECD = "";
            string CHDT = "";
            string SBNO = "";
            string BGCD = "";
            string EMER = "";
            string STCD = "";
            string WARD = "";
            string ETCD = "";
            string ORGFN = "";
            string ATCD = "";
            string YYCD = "";
            string CUGU = "";
            string BCPRTNO = "";
            string ISADD = "";
            string mocd = "";
            string aesnam = "";

            try
            {
                // All these reads use the active row; an empty cell whose Value is null throws on
                // ToString and lands in the catch before any order is sent.
                string CUCD3 = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AECODE"].Index].Value.ToString();
                string CUNM = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AEFNAM"].Index].Value.ToString();
                string CUCD5 = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AENAC3"].Index].Value.ToString();
                string CUCD1 = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AENAC1"].Index].Value.ToString();
                string CUCD2 = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AENAC2"].Index].Value.ToString();
                string CUCD4 = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AENAC3"].Index].Value.ToString();

                string SOFT = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["A02RST4"].Index].Value.ToString();

                mocd = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["A02MCOD"].Index].Value.ToString();
                aesnam = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AESNAM"].Index].Value.ToString();
                // The short equipment name is cut to at most 12 with SubstringH and is used only
                // as the label in the log and text box lines.
                aesnam = CommonVB.clsCommonVB.SubstringH(aesnam, 0, 12);

                // The order grid is emptied first so rows from an earlier equipment or date do not
                // stay on screen.
                spdOrder.winSpread_Sheet1.RowCount = 0;
                // sbSetOutServer is called with the equipment row before the LORBELIA calls, the
                // same order sbInitResult keeps before UpdateInit.
                sbSetOutServer(spdCucdList.winSpread_Sheet1.ActiveRowIndex);

                // Clearing msSql before the query lets btnOrderQuery_Click tell whether a query
                // has been run since; an empty string there means none.
                CommonDA.clsDaOCS.msSql = "";
                // The reception date comes from dtpREDTS as yyyyMMdd, so the timer sets that
                // picker to today before starting a send.
                System.Data.DataTable dt = CommonDA.clsDaOCS.fnGetOutPatientList(dtpREDTS.Value.ToString("yyyyMMdd"), mocd);

                logger.Info(msLineBoldDep);
                logger.Info("[" + dtpREDTS.Value.ToString("yyyy-MM-dd") + " - " + aesnam + "] 접수데이터!!");
                logger.Info("");
                // The format "#,000" pads to three digits and groups thousands: 5 rows log as 005,
                // 1234 as 1,234.
                logger.Info(" 총건수 : " + dt.Rows.Count.ToString("#,000"));
                logger.Info(msLineDep);

                txtError.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "]  접수자료전송 - " + aesnam + dtpREDTS.Value.ToString("yyyy-MM-dd") + System.Environment.NewLine);

                // When chkView is checked, dt is replaced by the table shaped for spdOrder, and
                // the send loop below walks that replaced table.
                if (chkView.Checked)
                {
                    dt = Common.Fn.ChangeToDataTable(dt, this.spdOrder.winSpread_Sheet1);
                    this.spdOrder.winSpread_Sheet1.DataSource = dt;
                }

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    JSDT = dt.Rows[i]["C01JSDT"].ToString().Trim();   //접수일자
                    JSNO = dt.Rows[i]["C01JSNO"].ToString().Trim();   //접수번호
                    CUCD = dt.Rows[i]["C01CUCD"].ToString().Trim();
                    GSCD = dt.Rows[i]["C01GSCD"].ToString().Trim();   //검사코드
                    GSFN = dt.Rows[i]["A03GSFN"].ToString().Trim();   //검사명
                    CHNO = dt.Rows[i]["B01CHNO"].ToString().Trim();   //챠트번호
                    PTNM = dt.Rows[i]["B01PTNM"].ToString().Trim();   //성명
                    KCCD = dt.Rows[i]["C01KCCD"].ToString().Trim();   //진료과코드
                    KCFN = dt.Rows[i]["A02RST2"].ToString().Trim();   //진료과코드명
                    JUMIN1 = dt.Rows[i]["B01BIDT"].ToString().Trim();   //주민번호앞
                    JUMIN2 = dt.Rows[i]["B01JN01"].ToString().Trim();   //주민번호뒤
                    JUMIN3 = dt.Rows[i]["B01JN02"].ToString().Trim();
                    SEXX = dt.Rows[i]["B01SEXX"].ToString().Trim();   //성별명
                    AGEE = dt.Rows[i]["B01AGEE"].ToString().Trim();   //나이
                    MYDT = dt.Rows[i]["B07PIDT"].ToString().Trim();   //내원일자
                    MYTM = dt.Rows[i]["B07PITE"].ToString().Trim();   //내원시간
                    JKNM = dt.Rows[i]["B01JKNM"].ToString().Trim();   //연락처
                    DANGFN = dt.Rows[i]["B01MENM"].ToString().Trim();
                    ORGFN = dt.Rows[i]["ACFNAM"].ToString().Trim();   //장비명
                    BSCD = dt.Rows[i]["C01BSCD"].ToString().Trim();   //검체형태코드
                    SECD = dt.Rows[i]["C01SECD"].ToString().Trim();	//검사분류코드
                    CHDT = dt.Rows[i]["C15CHDT"].ToString().Trim();   //처방일자
                    SBNO = dt.Rows[i]["C15FIL6"].ToString().Trim();   //수진자번호
                    BGCD = dt.Rows[i]["A11BOGI"].ToString().Trim();   //영수증종류코드
                    STCD = dt.Rows[i]["C01STCD"].ToString().Trim();   //검사신규항목코드
                    WARD = dt.Rows[i]["B01WARD"].ToString().Trim();   //병동
                    ETCD = dt.Rows[i]["B01ETCD"].ToString().Trim();   //응급여부
                    EMER = dt.Rows[i]["ADDENM"].ToString().Trim();   //응급명
                    YYCD = dt.Rows[i]["C01YYCD"].ToString().Trim();
                    ATCD = dt.Rows[i]["C01ATCD"].ToString().Trim();   //추가항목코드
                    CUGU = dt.Rows[i]["C15SBNO"].ToString().Trim();
                    BCPRTNO = dt.Rows[i]["BCPRTNO"].ToString().Trim();   //출력순번
                    ISADD = dt.Rows[i]["ISADD"].ToString().Trim();

                    // Only mocd "V" sends anything; for any other code iSend keeps its value from
                    // before, which starts at -1, so every row is logged as a failure with an
                    // empty ORCD.
                    switch (mocd)
                    {
                        case "V":
                            // The sort code is rewritten before sending: "65" becomes "B" and any
                            // other value, empty included, becomes "C".
                            if (SECD == "65")
                            {
                                SECD = "B";
                            }
                            else
                            {
                                SECD = "C";
                            }

                            iSend = clsOCS_LORBELIA.OrderInsert(CUCD, JSDT, JSNO, GSCD, GSFN, CHNO, PTNM, KCCD, KCFN, JUMIN1, JUMIN2, JUMIN3, SEXX, AGEE, MYDT, WARD, JKNM, DANGFN, ETCD, CUGU, CHDT, SBNO, ORGFN, BSCD, SECD, STCD, BGCD, BCPRTNO, ISADD);
                            // The message is taken right after the call so the failure line for
                            // this row carries the LORBELIA error text.
                            ORCD = clsOCS_LORBELIA.msError;
                            break;
                    }

                    // A positive result counts the row and records a send-history entry keyed by
                    // reception date, number and test code; -2 is logged as data already present;
                    // any other value is logged as a failure.
                    if (iSend > 0)
                    {
                        iCount = iCount + 1;
                        string sHistory = CommonDA.clsDaC.fnInsertOutBioSendHistory(JSDT, JSNO, GSCD);
                        txtJobList.AppendText("[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + JSDT + "-" + JSNO + " " + GSCD + " 접수전송 성공 [ " + aesnam + " ] " + System.Environment.NewLine);
                        logger.Info("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + JSDT + "-" + JSNO + " " + GSCD + " 접수전송 성공 [ " + aesnam + " ] ");
                    }
                    else if (iSend == -2)
                    {
                        txtJobList.AppendText("[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + JSDT + "-" + JSNO + " " + GSCD + " 접수자료 존재 [ " + aesnam + " ] " + System.Environment.NewLine);
                        logger.Info("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + JSDT + "-" + JSNO + " " + GSCD + " 접수자료 존재 [ " + aesnam + " ] ");

                    }
                    else
                    {
                        txtJobList.AppendText("[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + JSDT + "-" + JSNO + " " + GSCD + " 접수전송 실패 [ " + aesnam + " ]  - " + ORCD + System.Environment.NewLine);
                        logger.Info("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + JSDT + "-" + JSNO + " " + GSCD + " 접수전송 실패 [ " + aesnam + " ]  - " + ORCD);
                    }

                }

            }
            catch (Exception ee)
            {
                txtError.AppendText("Error[sbSendOrderData] :  " + JSDT + "-" + JSNO + "," + ee.Message + System.Environment.NewLine);
            }

            // These closing lines are written after both success and error, so each send run is
            // bracketed in txtError whether or not the catch ran.
            txtError.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "]  접수자료전송 - " + aesnam + dtpREDTS.Value.ToString("yyyy-MM-dd") + System.Environment.NewLine);
            txtError.AppendText(msLineBoldDep + System.Environment.NewLine);
        }

        /// <summary>
        /// 정상 종료
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // A bold separator is written to the log on closing so each run's log ends with a
            // marked line.
            logger.Info(msLineBoldDep);
        }

        private void timer0_Tick(object sender, EventArgs e)
        {
            statusTime.Text = "현재 시간 : " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            // Minutes is the minute part of the TimeSpan, not its total: with 1 h 5 min left the
            // label shows 5, and after mdtNextTime has passed it shows a negative number.
            statusTimeDiff.Text = "남은 시간 : " + (mdtNextTime - System.DateTime.Now).Minutes.ToString() + " 분";

            // Cancelled results are handled on every tick, before the scheduled checks.
            sbInitResult();


            // The flag is cleared ten and five minutes ahead of the scheduled minutes 17:00, 17:10
            // and 20:30, so each of those sends can run only while the flag is still false.
            if (System.DateTime.Now.ToString("HH") == "16" && System.DateTime.Now.ToString("mm") == "50") mbCallException = false;
            if (System.DateTime.Now.ToString("HH") == "17" && System.DateTime.Now.ToString("mm") == "05") mbCallException = false;
            if (System.DateTime.Now.ToString("HH") == "20" && System.DateTime.Now.ToString("mm") == "25") mbCallException = false;

            if (System.DateTime.Now.ToString("HH") == "17" && System.DateTime.Now.ToString("mm") == "00" && mbCallException == false)
            {
                // The picker is set to today because the send reads its reception date from
                // dtpREDTS.
                dtpREDTS.Value = System.DateTime.Now;
                txtError.AppendText("solririo 전송호출timer0_17:00" + Environment.NewLine);
                // Every grid row whose A02MCOD is "T" is sent in its own thread; Join blocks this
                // tick until that row is done, so rows go one after another in grid order.
                for (int i = 0; i < spdCucdList.winSpread_Sheet1.Rows.Count; i++)
                {
                    if (spdCucdList.winSpread_Sheet1.Cells[i, spdCucdList.winSpread_Sheet1.Columns["A02MCOD"].Index].Value.ToString() == "T")
                    {
                        // The argument follows the layout the send method reads: element 0 the row
                        // index, element 1 the send code "D".
                        Array objValue = new object[2];
                        objValue.SetValue(i, 0);
                        objValue.SetValue("D", 1);

                        _thread = new Thread(sbSendOrderDataException);
                        _thread.IsBackground = true;
                        // The thread is set to single-threaded apartment before Start, as
                        // SetApartmentState requires.
                        _thread.SetApartmentState(ApartmentState.STA);
                        _thread.Start(objValue);
                        _thread.Join();
                    }

                }

            }
            else if (System.DateTime.Now.ToString("HH") == "17" && System.DateTime.Now.ToString("mm") == "10" && mbCallException == false)
            {
                dtpREDTS.Value = System.DateTime.Now;
                txtError.AppendText("solririo 전송호출timer0_17:10" + Environment.NewLine);
                // Same sequence as the 17:00 branch, run again at 17:10 for the "T" rows while the
                // flag is false.
                for (int i = 0; i < spdCucdList.winSpread_Sheet1.Rows.Count; i++)
                {
                    if (spdCucdList.winSpread_Sheet1.Cells[i, spdCucdList.winSpread_Sheet1.Columns["A02MCOD"].Index].Value.ToString() == "T")
                    {
                        Array objValue = new object[2];
                        objValue.SetValue(i, 0);
                        objValue.SetValue("D", 1);

                        _thread = new Thread(sbSendOrderDataException);
                        _thread.IsBackground = true;
                        _thread.SetApartmentState(ApartmentState.STA);
                        _thread.Start(objValue);
                        _thread.Join();
                    }

                }

            }
            else if (System.DateTime.Now.ToString("HH") == "20" && System.DateTime.Now.ToString("mm") == "30" && mbCallException == false)
            {
                dtpREDTS.Value = System.DateTime.Now;
                txtError.AppendText("홍길동 저녁8시30 전송" + Environment.NewLine);
                for (int i = 0; i < spdCucdList.winSpread_Sheet1.Rows.Count; i++)
                {
                    // At 20:30 only rows with equipment code "L" are sent, with the same
                    // one-thread-at-a-time join as above.
                    if (spdCucdList.winSpread_Sheet1.Cells[i, spdCucdList.winSpread_Sheet1.Columns["A02MCOD"].Index].Value.ToString() == "L")
                    {
                        Array objValue = new object[2];
                        objValue.SetValue(i, 0);
                        objValue.SetValue("D", 1);

                        _thread = new Thread(sbSendOrderDataException);
                        _thread.IsBackground = true;
                        _thread.SetApartmentState(ApartmentState.STA);
                        _thread.Start(objValue);
                        _thread.Join();
                    }

                }

            }
        }

        /// <summary>
        /// Resets cancelled results on the equipment side, then marks each one handled in the local
        /// data.
        /// </summary>
        private void sbInitResult()
        {
            try
            {
                // For each cancelled row, every equipment row whose AENAC5 equals the row's
                // C01STCD is processed; with no match the row is left unmarked, and with two
                // matches it is reset and marked twice.
                DataTable dt = CommonDA.clsDaC.fnGetResultCancelData();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    for (int j = 0; j < spdCucdList.winSpread_Sheet1.Rows.Count; j++)
                    {
                        if (spdCucdList.winSpread_Sheet1.Cells[j, spdCucdList.winSpread_Sheet1.Columns["AENAC5"].Index].Value.ToString() == dt.Rows[i]["C01STCD"].ToString().Trim())
                        {
                            sbSetOutServer(j);
                            string JHCode = spdCucdList.winSpread_Sheet1.Cells[j, spdCucdList.winSpread_Sheet1.Columns["A02RST4"].Index].Value.ToString();

                            // The equipment code picks which clsOCS_* UpdateInit gets the
                            // reception date, number and test code; a code with no case skips the
                            // reset but still reaches fnResultCancelDataUpdate.
                            string EquipCode = spdCucdList.winSpread_Sheet1.Cells[j, spdCucdList.winSpread_Sheet1.Columns["A02MCOD"].Index].Value.ToString();

                            switch (EquipCode)
                            {
                                case "F":
                                    clsOCS_FOUPL.UpdateInit(dt.Rows[i]["C01CUCD"].ToString(), dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString());
                                    break;
                                case "K":
                                    clsOCS_WELRETRO.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString(), dt.Rows[i]["C01SECD"].ToString().Trim());
                                    break;
                                case "3":
                                case "T":
                                case "X":
                                case "A":
                                case "J":
                                case "W":
                                case "R":
                                case "8":
                                case "5":
                                case "6":
                                case "B":
                                    // This group passes the row's A02RST4 value and C01ATCD as
                                    // well, unlike the other targets.
                                    clsOCS_INFO.UpdateInit(JHCode, dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString(), dt.Rows[i]["C01ATCD"].ToString());
                                    break;
                                case "O":
                                    clsOCS_OPENDR.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString(), dt.Rows[i]["C01SECD"].ToString().Trim());
                                    break;
                                case "Z":
                                    clsOCS_HANA.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString(), dt.Rows[i]["C01SECD"].ToString().Trim());
                                    break;
                                case "G":
                                    clsOCS_CLEAR.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString(), dt.Rows[i]["C01SECD"].ToString().Trim());
                                    break;
                                case "Y":
                                    clsOCS_SMPLAB.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString(), dt.Rows[i]["C01SECD"].ToString().Trim());
                                    break;
                                case "E":
                                    clsOCS_ACE.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString());
                                    break;
                                case "4":
                                    clsOCS_HWASIN.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString());
                                    break;
                                case "C":
                                    // This target takes one key built as date_number_testcode, for
                                    // example 20240101_123_ABC.
                                    clsOCS_CFC.UpdateInit(dt.Rows[i]["C01JSDT"].ToString() + "_" + dt.Rows[i]["C01JSNO"].ToString() + "_" + dt.Rows[i]["C01GSCD"].ToString());
                                    break;
                                case "H":
                                    clsOCS_OBTEDOR.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString(), dt.Rows[i]["C01SECD"].ToString().Trim());
                                    break;
                                case "L":
                                    // "L" and "U" go to the same target with a key of date-number,
                                    // for example 20240101-123, and the test code apart.
                                    clsOCS_WOORIMADI.UpdateInit(dt.Rows[i]["C01JSDT"].ToString() + "-" + dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString());
                                    break;
                                case "U":
                                    clsOCS_WOORIMADI.UpdateInit(dt.Rows[i]["C01JSDT"].ToString() + "-" + dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString());
                                    break;
                                case "Q":
                                    clsOCS_TALVILIN.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString(), dt.Rows[i]["C01SECD"].ToString().Trim());
                                    break;
                                case "V":
                                    clsOCS_LORBELIA.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString(), dt.Rows[i]["C01SECD"].ToString().Trim());
                                    break;
                                case "9":
                                    clsOCS_SHHPATH.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString());
                                    break;
                                case "P":
                                    clsOCS_THANK.UpdateInit(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString(), dt.Rows[i]["C01SECD"].ToString().Trim());
                                    break;
                            }

                            // The cancel row is marked through fnResultCancelDataUpdate after the
                            // equipment call, once per matching grid row.
                            CommonDA.clsDaC.fnResultCancelDataUpdate(dt.Rows[i]["C01JSDT"].ToString(), dt.Rows[i]["C01JSNO"].ToString(), dt.Rows[i]["C01GSCD"].ToString());
                        }
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Opens the settings dialog modally, so the timer check below runs only after it is
        /// closed.
        /// </summary>
        private void btnSetting_Click(object sender, EventArgs e)
        {
            try
            {
                frmSetting objForm = new frmSetting();
                objForm.ShowDialog();

                // When the configured interval has changed, the field takes the new value and
                // timer1_Tick is run at once, without waiting for its next tick.
                if (miTimerSecond != ConfigInfo._Timer)
                {
                    miTimerSecond = ConfigInfo._Timer;

                    timer1_Tick(null, null);

                }
            }
            catch (Exception Err)
            {
                txtError.AppendText("[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + Err.Message + System.Environment.NewLine);
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            txtError.Text = "";
        }

        private void frmMain_Shown(object sender, EventArgs e)
        {
            spdCucdList.Focus();
        }



        /// <summary>
        /// Writes a timer log entry with the fixed program name "OUTIF" and the form's msIP; a
        /// failure is shown in txtError and not thrown.
        /// </summary>
        private void sbLogProgramTimerInfo(string rsWDAT, string rsGUID, string rsGBN)
        {
            try
            {
                CommonDA.clsDaOCS.fnLogTimerInfo(rsWDAT, "OUTIF", rsGUID, msIP, rsGBN);
            }
            catch (Exception e)
            {
                txtError.AppendText("[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + e.Message + System.Environment.NewLine);
            }
        }

        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Saves either the order grid or the result grid to an Excel file on the desktop, chosen
        /// by the combo box.
        /// </summary>
        private void btnExcel_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.FpSpread spdGrid = null;
            string SaveFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // With no selection the user is sent back to the combo box and nothing is saved.
            if (cboExcelSpd.SelectedIndex < 0)
            {
                System.Windows.Forms.MessageBox.Show("저장할 데이터를 콤보박스에서 선택하세요!! ");
                cboExcelSpd.Focus();
                cboExcelSpd.SelectAll();
                return;
            }
            else
            {
                // Index 0 is the order grid and index 1 the result grid; any other index is
                // treated as an error.
                if (cboExcelSpd.SelectedIndex == 0)
                {
                    spdGrid = this.spdOrder.winSpread;
                }
                else if (cboExcelSpd.SelectedIndex == 1)
                {
                    spdGrid = this.spdResult.winSpread;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("엑셀 저장 오류!! 관리자에게 문의 하세요!!!");
                    return;
                }


                try
                {
                    // The file is saved to the desktop and named from the current time, so saves
                    // made in different seconds do not overwrite each other. A missing desktop folder is made first.
                    System.IO.Directory.CreateDirectory(SaveFolder);
                    spdGrid.SaveExcel(SaveFolder + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls", FarPoint.Win.Spread.Model.IncludeHeaders.ColumnHeadersCustomOnly);

                    // The cursor is set back before the completion box so it does not stay in a
                    // wait state while the box is open.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    System.Windows.Forms.MessageBox.Show("저장완료!!", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                catch (Exception err)
                {
                    System.Windows.Forms.MessageBox.Show("저장실패! 사유 :" + err.Message);
                }
            }


        }

        /// <summary>
        /// Copies the last order query to the clipboard; an empty msSql, as cleared at the start of
        /// each send, means no query to copy.
        /// </summary>
        private void btnOrderQuery_Click(object sender, EventArgs e)
        {
            if (CommonDA.clsDaOCS.msSql == "")
            {
                Clipboard.Clear();
                MessageBox.Show("실행된 쿼리가 없습니다" + Environment.NewLine + "접수자료 전송 버튼을 실행 후 사용하세요!! ");
            }
            else
            {
                Clipboard.SetText(CommonDA.clsDaOCS.msSql);
                System.Windows.Forms.MessageBox.Show("클립보드에 복사되었습니다.\n\n" + CommonDA.clsDaOCS.msSql, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// mbIsTimerRun is held true while the manual result query runs, and the finally block
        /// clears it and restores the cursor on every path, early returns included.
        /// </summary>
        private void btnResult_Click(object sender, EventArgs e)
        {
            mbIsTimerRun = true; //임시

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            try
            {
                if (spdCucdList.winSpread_Sheet1.Rows.Count < 0) return;
                // With no active row there is nothing to query, so the method returns and only the
                // finally block runs.
                if (spdCucdList.winSpread_Sheet1.ActiveRowIndex < 0) return;

                // sbGetResultData is given a one-element array whose only element is the active
                // equipment row index.
                System.Array objValue = new object[1];
                objValue.SetValue(spdCucdList.winSpread_Sheet1.ActiveRowIndex, 0);

                sbGetResultData(objValue);
            }
            finally
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
                mbIsTimerRun = false; //임시
            }
        }


    }
}

/*
 * Pulls pathology results from the Quatalia web API into a table shaped like the result grid,
 * marks exported results back through a PATCH call, and sends the order list of one selected
 * outside client to the order interface that client's code selects. sbGetResultQuatalia_new and
 * UpdateStatusQuatalia_new share the cached _token, which GetAuthority fetches only while it is
 * empty, and both call endpoints under "/api/v1/integrated". sbSendOrderDataException reads the
 * client row that its argument makes active in spdCucdList and loads that client's orders for the
 * date in dtpREDTS. It then sends each order row and logs it as sent, already present or failed to
 * txtJobList and the logger. For client code "I" it waits on sbSendDateQuatalia_new and takes the
 * error text from msQuataliaError.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace OUTInterface
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// There are three possible results. A receipt number that can't be converted gives an
        /// empty table with no columns. Otherwise the table's columns match spdResult's sheet, and
        /// its rows come from integrated results or, when none come back, from the order list. Any
        /// exception is rethrown as a plain Exception that carries only the original message text.
        /// </summary>
        async Task<System.Data.DataTable> sbGetResultQuatalia_new(string rsDATE, string rsJSNO)
        {
            try
            {
                // The token is kept in _token and reused by later calls while it is non-empty, so
                // authority is requested only when no token is held yet.
                if (_token == "")
                {
                    GetAuthority(ref _token, msQuataliaLoginID, msQuataliaLoginPW);
                }

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                string QuataliaAdress = "";


                // With no date and no number, the by-date endpoint is queried for the 30 days up
                // to the date picked in dtpREDTS. Otherwise rsDATE must be at least eight
                // characters in yyyyMMdd form. It is reformatted as yyyy-MM-dd and used as both
                // ends of a one-day range.
                if (rsDATE == "" && rsJSNO == "")
                {
                    parameters.Add("ReceiptDate", dtpREDTS.Value.AddDays(-30).ToString("yyyy-MM-dd"));
                    parameters.Add("toDate", dtpREDTS.Value.ToString("yyyy-MM-dd"));
                    QuataliaAdress = "getintegrateddxsbydate";
                }
                else
                {

                    parameters.Add("ReceiptDate", rsDATE.Substring(0, 4) + "-" + rsDATE.Substring(4, 2) + "-" + rsDATE.Substring(6, 2));
                    parameters.Add("toDate", rsDATE.Substring(0, 4) + "-" + rsDATE.Substring(4, 2) + "-" + rsDATE.Substring(6, 2));

                    // The local receipt number is mapped to a Quatalia receipt number by lookup,
                    // and only the first column of the first row is used. No row means the number
                    // can't be converted, so the user is told and an empty table with no columns
                    // is returned.
                    System.Data.DataTable dtConv = frmMain_BIZ.fnGetChangeQuataliaJabsuNo(rsDATE, rsJSNO);
                    string sQuataliaNo = "";
                    if (dtConv.Rows.Count > 0)
                    {
                        sQuataliaNo = dtConv.Rows[0][0].ToString();
                    }
                    else
                    {
                        sQuataliaNo = "";
                        MessageBox.Show("예시위탁기관 ID 아닌것 같아요!! 변환가능한 번호가 아님");
                        return new System.Data.DataTable();
                    }
                    // If the looked-up value is blank, ReceiptNumber is not added, and the
                    // checking endpoint is queried for the whole day.
                    if (sQuataliaNo != "")
                    {
                        parameters.Add("ReceiptNumber", sQuataliaNo);
                    }



                    QuataliaAdress = "getintegrateddxsbydateforchecking";
                }

                // The conversion table maps HANMICODE values to local GSCD codes. It is loaded
                // once per call and used both by the order fallback and by the result loop.
                System.Data.DataTable dtTestCode = CommonDA.clsDaOCS.fnGetQuataliaTestCodeConvertion();
                // dt_date holds the API rows. The cases below read its ReceiptDate, ReceiptNumber,
                // ExamCode, PatientName and other columns by name.
                System.Data.DataTable dt_date = GetDataByApiGet("/api/v1/integrated/" + QuataliaAdress, parameters);
                System.Data.DataTable dt = new System.Data.DataTable();

                // The output table mirrors spdResult's columns. Each column is named by its Tag,
                // or by its index as text when the Tag is blank, so only columns whose Tag matches
                // a case below get filled. For example, Tags "", "JSNO", "" give columns "0",
                // "JSNO", "2".
                for (int i = 0; i < spdResult.winSpread_Sheet1.ColumnCount; i++)
                {
                    if (spdResult.winSpread_Sheet1.Columns.Get(i).Tag.ToString().Trim() == "")
                    {
                        dt.Columns.Add(new System.Data.DataColumn(i.ToString()));
                    }
                    else
                    {
                        dt.Columns.Add(new System.Data.DataColumn(spdResult.winSpread_Sheet1.Columns.Get(i).Tag.ToString()));
                    }
                }

                // Nothing came back for a specific receipt number, so that day's order list is
                // scanned instead. Matching orders are returned as rows with no report text, and
                // the method ends here.
                if (dt_date.Rows.Count == 0 && rsJSNO != "")
                {
                    Dictionary<string, object> parameters_Order = new Dictionary<string, object>();
                    parameters_Order.Add("mdate", rsDATE.Substring(0, 4) + "-" + rsDATE.Substring(4, 2) + "-" + rsDATE.Substring(6, 2));

                    System.Data.DataTable dtOrder = GetDataByApiGet("/api/v1/order/", parameters_Order);
                    for (int i = 0; i < dtOrder.Rows.Count; i++)
                    {
                        string barcode = dtOrder.Rows[i]["Barcode"].ToString();

                        // Characters 14 to 18 of the barcode are compared with rsJSNO. A barcode
                        // shorter than 18 characters throws, and the outer catch ends the whole
                        // method.
                        string targetJsno = barcode.Substring(13, 5);
                        if (targetJsno.Equals(rsJSNO))
                        {
                            System.Data.DataRow drORDER = dt.NewRow();

                            drORDER.BeginEdit();

                            foreach (System.Data.DataColumn col in dt.Columns)
                            {
                                switch (col.ColumnName)
                                {
                                    case "GBN":
                                        drORDER[col.ColumnName] = dtOrder.Rows[i]["ExamClassification"].ToString().Trim();
                                        break;

                                    case "JSDT":
                                        // JSDT keeps rsDATE in yyyyMMdd form, the same form the
                                        // result loop produces by stripping dashes from
                                        // ReceiptDate.
                                        drORDER[col.ColumnName] = rsDATE;
                                        break;

                                    case "JSNO":
                                        drORDER[col.ColumnName] = rsJSNO;
                                        break;

                                    case "GSCD":
                                        // Single quotes in the exam code are doubled so the
                                        // DataTable.Select filter stays a valid string literal. An
                                        // exam code with no HANMICODE match is stored as it is.
                                        System.Data.DataRow[] dr = dtTestCode.Select("HANMICODE = '" + dtOrder.Rows[i]["ExamCode"].ToString().Trim().Replace("'", "''") + "'");
                                        if (dr.Length == 0)
                                        {
                                            drORDER[col.ColumnName] = dtOrder.Rows[i]["ExamCode"].ToString().Trim();
                                        }
                                        else
                                        {
                                            drORDER[col.ColumnName] = dr[0]["GSCD"].ToString();
                                        }

                                        break;

                                    case "PTNM":
                                        drORDER[col.ColumnName] = dtOrder.Rows[i]["PatientName"].ToString().Trim();
                                        break;

                                    case "CUNM":
                                        drORDER[col.ColumnName] = dtOrder.Rows[i]["HospitalName"].ToString().Trim();
                                        break;

                                    case "CHNO":
                                        drORDER[col.ColumnName] = dtOrder.Rows[i]["ChartNumber"].ToString().Trim();
                                        break;


                                }


                            }

                            drORDER.EndEdit();


                            dt.Rows.Add(drORDER);

                        }
                    }
                    return dt;
                }



                // The separator is used to split the assembled report text into lines, which are
                // then appended one by one to TEXT.
                string[] separator = new string[] { "\r\n" };

                // Each API result becomes one output row, filled column by column in the output
                // table's column order.
                for (int i = 0; i < dt_date.Rows.Count; i++)
                {
                    System.Data.DataRow r = dt.NewRow();

                    r.BeginEdit();
                    // z follows the current column's index, so the catch below can blank that same
                    // column by position when filling it fails.
                    int z = 0;
                    string[] stxt = new string[] { };

                    foreach (System.Data.DataColumn c in dt.Columns)
                    {
                        try
                        {
                            switch (c.ColumnName)
                            {
                                case "JSDT":
                                    // Dashes are removed, so yyyy-MM-dd becomes yyyyMMdd, the same
                                    // form the order fallback stores.
                                    r[c.ColumnName] = dt_date.Rows[i]["ReceiptDate"].ToString().Replace("-", "");
                                    break;

                                case "JSNO":
                                    // Only the last five characters of ReceiptNumber are kept, so
                                    // "AB1234567" gives "34567". A shorter value throws, and the
                                    // catch blanks this column.
                                    r[c.ColumnName] = dt_date.Rows[i]["ReceiptNumber"].ToString().Substring(dt_date.Rows[i]["ReceiptNumber"].ToString().Length - 5, 5);
                                    break;

                                case "GSCD":
                                    System.Data.DataRow[] dr = dtTestCode.Select("HANMICODE = '" + dt_date.Rows[i]["ExamCode"].ToString().Trim().Replace("'", "''") + "'");
                                    if (dr.Length == 0)
                                    {
                                        r[c.ColumnName] = dt_date.Rows[i]["ExamCode"].ToString().Trim();
                                    }
                                    else
                                    {
                                        r[c.ColumnName] = dr[0]["GSCD"].ToString();
                                    }
                                    break;
                                // ATCD, BSCD and CUCD get empty strings, because no API field
                                // fills them here.
                                case "ATCD":
                                    r[c.ColumnName] = "";
                                    break;
                                case "BSCD":
                                    r[c.ColumnName] = "";
                                    break;
                                case "CUCD":
                                    r[c.ColumnName] = "";
                                    break;

                                case "PTNM":
                                    r[c.ColumnName] = dt_date.Rows[i]["PatientName"].ToString().Trim();
                                    break;

                                case "CUNM":
                                    r[c.ColumnName] = dt_date.Rows[i]["HospitalName"].ToString().Trim();
                                    break;

                                case "JJNO":
                                    r[c.ColumnName] = dt_date.Rows[i]["PathologyNumber"].ToString().Trim();
                                    break;

                                case "CHNO":
                                    r[c.ColumnName] = dt_date.Rows[i]["ChartNumber"].ToString().Trim();
                                    break;

                                case "TEXT":

                                    // When the result has a non-empty Diagnosis column, the report
                                    // holds only that text under MICROSCOPIC, followed by the
                                    // fixed note. Otherwise the report is built from gross, micro
                                    // and dx, plus a signer line looked up in QuataliaDOCInf.
                                    if (dt_date.Columns.Contains("Diagnosis") && dt_date.Rows[i]["Diagnosis"].ToString().Trim() != "")
                                    {

                                        // msNoteQuatalia is a form-level field, so every row
                                        // overwrites it. The value set here is used at once in
                                        // stxt.
                                        msNoteQuatalia = "\t\t결과문의 : 02-0000-0000 예시위탁기관\r\n\t\t본진단은 예시법인에서 예시위탁기관에 위탁한 결과입니다.\r\n\t\t검사를 완료하였습니다.\r\n";
                                        stxt = (" 병리번호 : " + dt_date.Rows[i]["PathologyNumber"].ToString().Trim() + "\r\n\r\n< MICROSCOPIC >\r\n" + dt_date.Rows[i]["Diagnosis"].ToString().Trim() + "\r\n\r\n< Note >\r\n" + msNoteQuatalia + "\r\n").Split(separator, StringSplitOptions.None);

                                    }
                                    else
                                    {
                                        // The last matching doctor entry wins; with none matched
                                        // the default line below is used.
                                        msNoteQuatalia = "";
                                        foreach (System.Data.DataRow row in QuataliaDOCInf.Rows)
                                        {
                                            if (row["id"].ToString() == dt_date.Rows[i]["SIGNER1ID"].ToString().Trim())
                                            {
                                                // The signer line is made of the name, license
                                                // number and board number from the QuataliaDOCInf
                                                // row whose id equals SIGNER1ID.
                                                msNoteQuatalia = "\t" + row["name"].ToString() + " ( " + row["licenseno"].ToString() + " / " + row["boardno"].ToString() + " ) ";
                                            }
                                        }

                                        if (msNoteQuatalia.Trim().Length == 0)
                                        {
                                            msNoteQuatalia = "\t병리전문의 : 홍길동 ( 00000 / 000 )";
                                        }

                                        msNoteQuatalia += "\r\n\t\t결과문의 : 02-0000-0000 예시위탁기관\r\n\t\t본진단은 예시법인에서 예시위탁기관에 위탁한 결과입니다.\r\n\t\t검사를 완료하였습니다.\r\n";




                                        stxt = (" 병리번호 : " + dt_date.Rows[i]["PathologyNumber"].ToString().Trim() + "\r\n\r\n< GROSS >\r\n" + dt_date.Rows[i]["gross"].ToString().Trim() + "\r\n\r\n< MICROSCOPIC >\r\n" + dt_date.Rows[i]["micro"].ToString().Trim() + "\r\n\r\n< DIAGNOSIS >\r\n" + dt_date.Rows[i]["dx"].ToString().Trim() + "\r\n\r\n< Note >\r\n" + msNoteQuatalia + "\r\n").Split(separator, StringSplitOptions.None);
                                    }

                                    // The first += works on the column's initial DBNull, which
                                    // concatenates as an empty string. The report text already
                                    // ends in two CRLFs, so the split gives trailing empty pieces,
                                    // and rejoining stores the text with one extra CRLF at the
                                    // end.
                                    for (int xx = 0; xx < stxt.Length; xx++)
                                    {
                                        r[c.ColumnName] += stxt[xx] + "\r\n";
                                    }





                                    break;

                                case "UID":
                                    // UID keeps the full ReceiptNumber, while JSNO keeps only its
                                    // last five characters.
                                    r[c.ColumnName] = dt_date.Rows[i]["ReceiptNumber"].ToString();
                                    break;

                                case "REDT":
                                    r[c.ColumnName] = dt_date.Rows[i]["reporteddate"].ToString().Trim();
                                    break;

                                case "RETM":
                                    // RETM is filled with the raw ExamCode, without the HANMICODE
                                    // conversion that GSCD goes through.
                                    r[c.ColumnName] = dt_date.Rows[i]["ExamCode"].ToString();
                                    break;

                                case "ERROR":
                                    r[c.ColumnName] = "";
                                    break;

                                case "STATUS":
                                    r[c.ColumnName] = "";
                                    break;


                                case "GBN":
                                    // Every integrated result row is marked "B", while rows from
                                    // the order fallback take their value from ExamClassification.
                                    r["GBN"] = "B";

                                    break;

                                case "EXNO":
                                    // EXNO takes the license number of the QuataliaDOCInf row
                                    // matching SIGNER1ID, and the last match wins. With no match
                                    // the cell stays empty, and only the shared note field
                                    // receives the default signer line.
                                    foreach (System.Data.DataRow row in QuataliaDOCInf.Rows)
                                    {
                                        if (row["id"].ToString() == dt_date.Rows[i]["SIGNER1ID"].ToString().Trim())
                                        {
                                            r[c.ColumnName] = row["licenseno"].ToString();
                                        }
                                    }


                                    if (r[c.ColumnName].ToString().Trim().Length == 0)
                                    {
                                        msNoteQuatalia = "\t병리전문의 : 홍길동 ( 00000 / 000 )";
                                    }

                                    break;

                                default:
                                    break;
                            }

                        }
                        catch
                        {
                            // A failure while filling one column blanks that column by position,
                            // and the loop moves on to the next column, so one bad field does not
                            // drop the row.
                            r[z] = "";
                        }

                        z++;
                    }

                    r.EndEdit();

                    // The row is added even when the catch above has blanked some of its columns.
                    dt.Rows.Add(r);
                }

                return dt;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns 1 only when rsError is empty and the PATCH call reports success. Every other
        /// case returns -1, including a thrown exception. A non-empty rsError skips the API call
        /// entirely.
        /// </summary>
        private int UpdateStatusQuatalia_new(string rsJSDT, string rsJSNO, string rsGSCD, string rsError)
        {

            int liRtn = -1;
            bool bOK = false;

            try
            {


                if (rsError == "")
                {
                    if (_token == "")
                    {
                        GetAuthority(ref _token, msQuataliaLoginID, msQuataliaLoginPW);
                    }

                    Dictionary<string, object> parameters = new Dictionary<string, object>();


                    // The receipt date, number and exam code are sent unchanged. The export stamp
                    // comes from the local clock as yyyy-MM-dd and HH:mm:ss.
                    parameters.Add("ReceiptDate", rsJSDT);
                    parameters.Add("ReceiptNumber", rsJSNO);
                    parameters.Add("ExamCode", rsGSCD);
                    parameters.Add("ExportedDate", DateTime.Now.ToString("yyyy-MM-dd"));
                    parameters.Add("ExportedTime", DateTime.Now.ToString("HH:mm:ss"));
                    // The boolean that SendDataByApiPatch returns alone decides whether the result
                    // is 1 or -1.
                    bOK = SendDataByApiPatch("/api/v1/integrated", parameters);
                }

                if (bOK == false)
                {
                    liRtn = -1;
                }
                else
                {
                    liRtn = 1;
                }

                return liRtn;


            }
            catch (Exception)
            {
                liRtn = -1;
                return liRtn;
            }
        }


        /// <summary>
        /// objRow must be an Array. Its first element is converted to a spdCucdList row index and
        /// made the sheet's active row, and every later cell read uses that row. Its second element
        /// is read as a string.
        /// </summary>
        void sbSendOrderDataException(object objRow)
        {

            // The flag is set on entry, and this method never sets it back.
            mbCallException = true;


            string bLoop = "D";

            Array cArr = (Array)objRow;
            spdCucdList.winSpread_Sheet1.ActiveRowIndex = Convert.ToInt32(cArr.GetValue(0));
            bLoop = cArr.GetValue(1).ToString();

            int iRet = -1;
            int iData = 0;
            string pcJSDT = "";
            string pcJSNO = "";
            string pcCUCD = "";
            string pcGSCD = "";
            string pcGSFN = "";
            string pcCHNO = "";
            string pcPTNM = "";
            string pcKCCD = "";
            string pcRST2 = "";
            string pcBIDT = "";
            string pcJN01 = "";
            string pcJN02 = "";
            string pcSEXX = "";
            string pcAGEE = "";
            string pcPIDT = "";
            string pcJKNM = "";
            string pcMENM = "";
            string pcCUNM = "";
            string pcBSCD = "";
            string pcSBNO = "";
            string pcCHDT = "";
            string pcHGCD = "";
            string pcBOGI = "";
            string pcSTCD = "";
            string pcWARD = "";
            string pcETCD = "";
            string pcEMER = "";
            string pcYYCD = "";
            string pcATCD = "";
            string pcSECD = "";
            string pcGUBN = "";
            string pcOCSCODE = "";
            string pcOCSNAME = "";
            string pcCLCD = "";


            string pcError = "";

            try
            {

                // Some variables are read more than once, and the later read wins. So pcGUBN ends
                // up from A02MCOD, pcCLCD from AESNAM, pcOCSCODE from A02RST4, pcOCSNAME from
                // AENAC3, and pcPTNM from AENAC2 until the loop overwrites it. A null cell throws
                // here and jumps to the catch at the end.
                pcGUBN = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AECODE"].Index].Value.ToString();
                pcCLCD = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AEFNAM"].Index].Value.ToString();
                pcOCSCODE = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AENAC3"].Index].Value.ToString();
                pcATCD = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AENAC1"].Index].Value.ToString();
                pcPTNM = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AENAC2"].Index].Value.ToString();
                pcOCSNAME = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AENAC3"].Index].Value.ToString();
                pcOCSCODE = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["A02RST4"].Index].Value.ToString();
                pcGUBN = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["A02MCOD"].Index].Value.ToString();
                pcCLCD = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AESNAM"].Index].Value.ToString();
                // The client label goes through SubstringH with 0 and 12 before it appears in the
                // log and job-list lines.
                pcCLCD = CommonVB.clsCommonVB.SubstringH(pcCLCD, 0, 12);

                // The order grid is emptied first. Then sbSetOutServer applies the settings for
                // the active client row before any orders are fetched or sent.
                spdOrder.winSpread_Sheet1.RowCount = 0;

                sbSetOutServer(spdCucdList.winSpread_Sheet1.ActiveRowIndex);


                CommonDA.clsDaOCS.msSql = "";
                // Orders are fetched for the date in dtpREDTS, formatted as yyyyMMdd, and for the
                // client code held in pcGUBN.
                System.Data.DataTable dt = CommonDA.clsDaOCS.fnGetOutPatientListBSValsalin(dtpREDTS.Value.ToString("yyyyMMdd"), pcGUBN);

                logger.Info(msLineBoldDep);
                logger.Info("[" + dtpREDTS.Value.ToString("yyyy-MM-dd") + " - " + pcCLCD + "] 접수데이터!!");
                logger.Info("");
                // The format "#,000" pads to at least three digits and groups thousands, so 7
                // prints as "007" and 1234 as "1,234".
                logger.Info(" 총건수 : " + dt.Rows.Count.ToString("#,000"));
                logger.Info(msLineDep);

                // This is the start marker for the client and date. The matching end marker is
                // appended after the try block.
                txtError.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "]  접수자료전송 - " + pcCLCD + dtpREDTS.Value.ToString("yyyy-MM-dd") + " [예시의료기관] - S " + Environment.NewLine);

                // When chkView is ticked, the converted table is shown in spdOrder and also
                // replaces dt for the send loop. The column names read below must therefore still
                // exist after ChangeToDataTable.
                if (chkView.Checked == true)
                {
                    dt = Common.Fn.ChangeToDataTable(dt, spdOrder.winSpread_Sheet1);

                    spdOrder.winSpread_Sheet1.DataSource = dt;
                }


                // Any exception inside this loop skips the remaining rows and goes to the catch.
                // Rows handled before it have already been logged.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    pcJSDT = dt.Rows[i]["C01JSDT"].ToString().Trim();
                    pcJSNO = dt.Rows[i]["C01JSNO"].ToString().Trim();
                    pcCUCD = dt.Rows[i]["C01CUCD"].ToString().Trim();
                    pcGSCD = dt.Rows[i]["C01GSCD"].ToString().Trim();
                    pcGSFN = dt.Rows[i]["A03GSFN"].ToString().Trim();
                    pcCHNO = dt.Rows[i]["B01CHNO"].ToString().Trim();
                    pcPTNM = dt.Rows[i]["B01PTNM"].ToString().Trim();
                    pcKCCD = dt.Rows[i]["C01KCCD"].ToString().Trim();
                    pcRST2 = dt.Rows[i]["A02RST2"].ToString().Trim();
                    pcBIDT = dt.Rows[i]["B01BIDT"].ToString().Trim();
                    pcJN01 = dt.Rows[i]["B01JN01"].ToString().Trim();
                    pcJN02 = dt.Rows[i]["B01JN02"].ToString().Trim();
                    pcSEXX = dt.Rows[i]["B01SEXX"].ToString().Trim();
                    pcAGEE = dt.Rows[i]["B01AGEE"].ToString().Trim();
                    pcPIDT = dt.Rows[i]["B07PIDT"].ToString().Trim();
                    pcJKNM = dt.Rows[i]["B01JKNM"].ToString().Trim();
                    pcMENM = dt.Rows[i]["B01MENM"].ToString().Trim();
                    pcCUNM = dt.Rows[i]["ACFNAM"].ToString().Trim();
                    pcBSCD = dt.Rows[i]["C01BSCD"].ToString().Trim();
                    pcSECD = dt.Rows[i]["C01SECD"].ToString().Trim();
                    pcCHDT = dt.Rows[i]["C15CHDT"].ToString().Trim();
                    pcHGCD = dt.Rows[i]["C15FIL6"].ToString().Trim();
                    pcBOGI = dt.Rows[i]["A11BOGI"].ToString().Trim();
                    pcSTCD = dt.Rows[i]["C01STCD"].ToString().Trim();
                    pcWARD = dt.Rows[i]["B01WARD"].ToString().Trim();
                    pcETCD = dt.Rows[i]["B01ETCD"].ToString().Trim();
                    pcEMER = dt.Rows[i]["ADDENM"].ToString().Trim();
                    pcYYCD = dt.Rows[i]["C01YYCD"].ToString().Trim();
                    pcATCD = dt.Rows[i]["C01ATCD"].ToString().Trim();
                    pcSBNO = dt.Rows[i]["C15SBNO"].ToString().Trim();




                    // pcGUBN picks the outside system: the listed codes go to clsOCS_INFO, "L" and "U"
                    // to clsOCS_WOORIMADI, the others to their own lab class. Any other code sends
                    // nothing and iRet keeps the last row's value, or -1 on the first row.
                    // 검사분류(C01SECD) 65 는 조직(B), 그 외는 세포(C)
                    string sGBN = pcSECD == "65" ? "B" : "C";
                    switch (pcGUBN)
                    {
                        case "E":
                            iRet = clsOCS_ACE.OrderInsert(pcCUCD, pcJSDT, pcJSNO, pcGSCD, pcGSFN, pcCHNO, pcPTNM, pcKCCD, pcRST2, pcBIDT, pcJN01, pcJN02, pcSEXX, pcAGEE, pcPIDT, pcWARD, pcJKNM, pcMENM, pcETCD, pcSBNO, pcCHDT, pcHGCD, pcCUNM, pcBSCD, sGBN, pcSTCD, pcBOGI);
                            pcError = clsOCS_ACE.msError;
                            break;
                        case "G":
                            iRet = clsOCS_CLEAR.OrderInsert(pcCUCD, pcJSDT, pcJSNO, pcGSCD, pcGSFN, pcCHNO, pcPTNM, pcKCCD, pcRST2, pcBIDT, pcJN01, pcJN02, pcSEXX, pcAGEE, pcPIDT, pcWARD, pcJKNM, pcMENM, pcETCD, pcSBNO, pcCHDT, pcHGCD, pcCUNM, pcBSCD, "", sGBN, pcSTCD, pcBOGI);
                            pcError = clsOCS_CLEAR.msError;
                            break;
                        case "Z":
                            iRet = clsOCS_HANA.OrderInsert(pcCUCD, pcJSDT, pcJSNO, pcGSCD, pcGSFN, pcCHNO, pcPTNM, pcKCCD, pcRST2, pcBIDT, pcJN01, pcJN02, pcSEXX, pcAGEE, pcPIDT, pcWARD, pcJKNM, pcMENM, pcETCD, pcSBNO, pcCHDT, pcHGCD, pcCUNM, pcBSCD, sGBN, pcSTCD, pcBOGI);
                            pcError = clsOCS_HANA.msError;
                            break;
                        case "O":
                            iRet = clsOCS_OPENDR.OrderInsert(pcCUCD, pcJSDT, pcJSNO, pcGSCD, pcGSFN, pcCHNO, pcPTNM, pcKCCD, pcRST2, pcBIDT, pcJN01, pcJN02, pcSEXX, pcAGEE, pcPIDT, pcWARD, pcJKNM, pcMENM, pcETCD, pcSBNO, pcCHDT, pcHGCD, pcCUNM, pcBSCD, sGBN, pcSTCD, pcBOGI);
                            pcError = clsOCS_OPENDR.msError;
                            break;
                        case "Y":
                            iRet = clsOCS_SMPLAB.OrderInsert(pcCUCD, pcJSDT, pcJSNO, pcGSCD, pcGSFN, pcCHNO, pcPTNM, pcKCCD, pcRST2, pcBIDT, pcJN01, pcJN02, pcSEXX, pcAGEE, pcPIDT, pcWARD, pcJKNM, pcMENM, pcETCD, pcSBNO, pcCHDT, pcHGCD, pcCUNM, pcBSCD, sGBN, pcSTCD, pcBOGI, dt.Rows[i]["BCPRTNO"].ToString().Trim());
                            pcError = clsOCS_SMPLAB.msError;
                            break;
                        case "P":
                            iRet = clsOCS_THANK.OrderInsert(pcCUCD, pcJSDT, pcJSNO, pcGSCD, pcGSFN, pcCHNO, pcPTNM, pcKCCD, pcRST2, pcBIDT, pcJN01, pcJN02, pcSEXX, pcAGEE, pcPIDT, pcWARD, pcJKNM, pcMENM, pcETCD, pcSBNO, pcCHDT, pcHGCD, pcCUNM, pcBSCD, sGBN, pcSTCD, pcBOGI, dt.Rows[i]["BCPRTNO"].ToString().Trim(), "");
                            pcError = clsOCS_THANK.msError;
                            break;
                        case "H":
                            // 조직 S, 세포 P
                            iRet = clsOCS_OBTEDOR.OrderInsert(pcCUCD, pcJSDT, pcJSNO, pcGSCD, pcGSFN, pcCHNO, pcPTNM, pcKCCD, pcRST2, pcBIDT, pcJN01, pcJN02, pcSEXX, pcAGEE, pcPIDT, pcJKNM, pcMENM, pcETCD, pcSBNO, pcCUNM, pcBSCD, sGBN == "B" ? "S" : "P");
                            pcError = clsOCS_OBTEDOR.msError;
                            break;
                        case "K":
                            iRet = clsOCS_WELRETRO.OrderInsert(pcCUCD, pcJSDT, pcJSNO, pcGSCD, pcATCD, pcGSFN, pcCHNO, pcPTNM, pcKCCD, pcRST2, pcBIDT, pcJN01, pcJN02, pcSEXX, pcAGEE, pcPIDT, pcWARD, pcJKNM, pcMENM, pcETCD, pcSBNO, pcCHDT, pcHGCD, pcCUNM, pcBSCD, "", sGBN == "B" ? "S" : "P", pcSTCD, pcBOGI, pcYYCD);
                            pcError = clsOCS_WELRETRO.msError;
                            break;
                        case "Q":
                            // 조직 D, 세포 C
                            iRet = clsOCS_TALVILIN.OrderInsert(pcCUCD, pcJSDT, pcJSNO, pcGSCD, pcGSFN, pcCHNO, pcPTNM, pcJN01, pcJN02, pcSEXX, pcAGEE, pcBOGI, pcMENM, pcETCD, pcSBNO, pcCUNM, pcBSCD, sGBN == "B" ? "D" : "C");
                            pcError = clsOCS_TALVILIN.msError;
                            break;
                        case "9":
                            iRet = clsOCS_SHHPATH.OrderInsert(pcJSDT, pcJSNO, pcGSCD, pcGSFN, sGBN, pcCUCD, pcPTNM, pcCHNO, pcJN01 + pcJN02, pcSEXX, pcAGEE, pcETCD, pcJKNM, pcMENM, pcWARD);
                            pcError = clsOCS_SHHPATH.msError;
                            break;
                        case "I":
                            // .Result waits for the asynchronous Quatalia send to finish. The exam
                            // code is first converted by fnGetQuataliaExamCode, and the error text
                            // is taken from the shared msQuataliaError.
                            iRet = sbSendDateQuatalia_new(pcJSDT, pcJSNO, pcGSFN, pcCHNO, pcPTNM, pcJN01, pcJN02, pcSEXX, pcAGEE, pcCUNM, fnGetQuataliaExamCode(pcGSCD), pcBSCD, pcCLCD, sGBN, dt.Rows[i]["BCPRTNO"].ToString().Trim()).Result;
                            pcError = msQuataliaError;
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
                            // Only client 20092 replaces pcPIDT with pcCHDT. Client 61161 keeps
                            // its own pcPIDT, and every other client sends it blank.
                            if (pcCUCD == "20092" || pcCUCD == "61161")
                            {
                                if (pcCUCD == "20092")
                                {
                                    pcPIDT = pcCHDT;
                                }
                            }
                            else
                            {
                                pcPIDT = "";
                            }
                            iRet = clsOCS_INFO.OrderInsert(pcOCSCODE, pcCUCD, pcJSDT, pcJSNO, pcGSCD, pcATCD, pcGSFN, pcCHNO, pcPTNM, pcKCCD, pcRST2, pcBIDT, pcJN01, pcJN02, pcSEXX, pcAGEE, pcPIDT, pcWARD, pcJKNM, pcMENM, pcETCD, pcSBNO, pcCHDT, pcHGCD, pcCUNM, pcBSCD, pcEMER, pcSECD, pcSTCD, pcBOGI, pcYYCD);

                            pcError = clsOCS_INFO.msError;

                            break;

                        case "U":
                        case "L":

                            // A non-empty pcBIDT is cut to the six characters starting at the
                            // third, so "AB123456" becomes "123456". A value shorter than eight
                            // characters throws and stops the loop.
                            if (pcBIDT != "")
                                pcBIDT = pcBIDT.Substring(2, 6);


                            // A client code of "NO" is refused here with iRet -1 and an error
                            // text, and the interface is not called.
                            if (pcCUCD == "NO")
                            {
                                iRet = -1;
                                pcError = "거래처 등록 안되어 있음!! JJLB";
                            }
                            else
                            {
                                // This interface takes the receipt date and receipt number joined
                                // by a hyphen as a single argument.
                                iRet = clsOCS_WOORIMADI.OrderInsert(pcCUCD, pcGSCD, pcGSFN, pcCHNO, pcPTNM, pcKCCD, pcRST2, pcBIDT, pcSEXX, pcCUNM, pcBSCD, pcJSDT + "-" + pcJSNO, pcMENM, pcJKNM, pcAGEE);

                                pcError = clsOCS_WOORIMADI.msError;
                            }



                            break;


                    }

                    // A positive iRet counts as sent, increments iData and is recorded through
                    // fnInsertOutBioSendHistory. A value of -2 means the order already exists; for
                    // code "B" the history row is written as well. Any other value is logged as a
                    // failure together with pcError.
                    if (iRet > 0)
                    {
                        iData = iData + 1;

                        string strRtn = CommonDA.clsDaC.fnInsertOutBioSendHistory(pcJSDT, pcJSNO, pcGSCD);

                        txtJobList.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + pcJSDT + "-" + pcJSNO + " " + pcGSCD + " 접수전송 성공 [ " + pcCLCD + " ] " + Environment.NewLine);
                        logger.Info("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + pcJSDT + "-" + pcJSNO + " " + pcGSCD + " 접수전송 성공 [ " + pcCLCD + " ] ");
                    }
                    else if (iRet == -2)
                    {

                        txtJobList.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + pcJSDT + "-" + pcJSNO + " " + pcGSCD + " 접수자료 존재 [ " + pcCLCD + " ] " + Environment.NewLine);
                        logger.Info("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + pcJSDT + "-" + pcJSNO + " " + pcGSCD + " 접수자료 존재 [ " + pcCLCD + " ] ");

                        if (pcGUBN == "B")
                        {

                            string strRtn = CommonDA.clsDaC.fnInsertOutBioSendHistory(pcJSDT, pcJSNO, pcGSCD);
                            txtJobList.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + pcJSDT + "-" + pcJSNO + " " + pcGSCD + " 접수자료 존재 _ 예시업체 한번 더 GB26MP in [ " + pcCLCD + " ] " + Environment.NewLine);
                            logger.Info("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + pcJSDT + "-" + pcJSNO + " " + pcGSCD + " 접수자료 존재_ 예시업체 한번 더 GB26MP in [ " + pcCLCD + " ] ");


                        }
                    }
                    else
                    {
                        txtJobList.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + pcJSDT + "-" + pcJSNO + " " + pcGSCD + " 접수전송 실패 [ " + pcCLCD + " ]  - " + pcError + Environment.NewLine);

                        logger.Info("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + pcJSDT + "-" + pcJSNO + " " + pcGSCD + " 접수전송 실패 [ " + pcCLCD + " ]  - " + pcError);
                    }
                }

            }
            catch (Exception e)
            {
                // The catch only logs the receipt being handled and the exception message. The end
                // marker below is appended whether or not the loop finished.
                txtError.AppendText("Error[sbSendOrderData] :  " + pcJSDT + "-" + pcJSNO + "," + e.Message + Environment.NewLine);
            }

            txtError.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "]  접수자료전송 - " + pcCLCD + dtpREDTS.Value.ToString("yyyy-MM-dd") + " [예시의료기관] - E " + Environment.NewLine);
            txtError.AppendText(msLineBoldDep + Environment.NewLine);
        }



    }
}

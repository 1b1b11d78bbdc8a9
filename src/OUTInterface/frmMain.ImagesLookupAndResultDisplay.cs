/*
 * Queries one outside lab's results and shows them in a grid. The same form also uploads image
 * files by FTP and can download an image over HTTP. The menu handler asks for a receipt date and
 * number and reads the lab code from the active row of spdCucdList. It dispatches to that lab's
 * lookup and passes the DataTable to sbDisplayResult, which appends rows to spdResult. Consecutive
 * rows that share a key become one grid row whose TEXT cell grows line by line. Form fields shared
 * with the rest of the class include msImagePath, msOcsSQL, logger, _token and the two grids.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using CommonVB;

namespace OUTInterface
{
    public partial class frmMain : Form
    {
        //이미지 ftp전송
        void sendFTP(string rsPath)
        {
            // Server and port come from application settings. An empty port is left out of the
            // URL, so the FTP default port applies.
            string ip = Properties.Settings.Default.FtpServer;
            string port = Properties.Settings.Default.FtpPort;
            string path = "";

            // The backup folder is named by today's date in yyyyMMdd form under
            // msImagePath\Backup. It is created up front so the moves after each upload have a
            // target.
            DirectoryInfo di = new DirectoryInfo(msImagePath + "\\Backup\\" + DateTime.Now.ToString("yyyyMMdd"));
            if (!di.Exists)
            {
                di.Create();
            }

            path = msImagePath + "\\Current";

            try
            {
                string sLine = "";
                int success = 0;
                string preName = "";
                string nowName = "";
                // j numbers groups of files, not files. Files whose names share a stem get one
                // number.
                int j = 0;
                DirectoryInfo direInfo = new DirectoryInfo(path);
                // The .jpg count decides whether to upload at all. Its digit count sets the width
                // of the log numbering.
                int fCount = direInfo.GetFiles("*.jpg").Length;
                double fSize = 0;
                if (fCount > 0)
                {
                    string sftpPath = "ftp://" + ip;
                    if (port != "")
                    {
                        sftpPath += ":" + port;
                    }
                    sftpPath += "/SRLIMAGE/2004/" + rsPath + "/";

                    foreach (FileInfo file in direInfo.GetFiles("*.jpg"))
                    {
                        // Sizes are reported in whole KB. Math.Round rounds halves to even, so
                        // 1536 bytes (1.5) gives 2 and 2560 bytes (2.5) also gives 2.
                        fSize = Math.Round(Convert.ToDouble(file.Length) / 1024);
                        // The stem drops the last seven characters, so "AB12_01.jpg" gives "AB12".
                        // A name shorter than seven characters throws outside the per-file try,
                        // and the outer catch then ends the whole run.
                        nowName = file.Name.Substring(0, file.Name.Length - 7);

                        // A repeated stem gets blank padding as wide as the "[nn] " prefix. With
                        // 12 files the width is 2 digits, so the prefix is 2 + 3 = 5 characters.
                        if (preName == nowName)
                        {
                            sLine = "".PadLeft(fCount.ToString().Length + 3, ' ');
                        }
                        else
                        {
                            j++;
                            sLine = "[" + j.ToString().PadLeft(fCount.ToString().Length, '0') + "] ";
                        }

                        // The "#,###" format prints 1234 as "1,234" and 0 as an empty string,
                        // which PadLeft then turns into five spaces.
                        sLine += string.Format("{0:#,###}", fSize).PadLeft(5, ' ') + " KB - ";
                        sLine += file.Name;
                        try
                        {
                            FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(sftpPath + file.Name);
                            ftpWebRequest.UseBinary = true;
                            ftpWebRequest.Method = WebRequestMethods.Ftp.UploadFile;
                            ftpWebRequest.Credentials = new NetworkCredential("FTP_USER", "FTP_PASSWORD");
                            ftpWebRequest.UsePassive = true;
                            // The whole file is read into memory so ContentLength can be set
                            // before the request stream opens.
                            byte[] btBytes = File.ReadAllBytes(file.FullName);
                            ftpWebRequest.ContentLength = btBytes.Length;

                            using (Stream stream = ftpWebRequest.GetRequestStream())
                            {
                                stream.Write(btBytes, 0, btBytes.Length);
                            }
                            success++;

                            // An existing backup copy is deleted first because File.Move throws
                            // when the destination exists.
                            string sDestFullPath = msImagePath + "\\Backup\\" + DateTime.Now.ToString("yyyyMMdd") + "\\" + file.Name;
                            if (File.Exists(sDestFullPath))
                            {
                                File.Delete(sDestFullPath);
                            }
                            // Only uploaded files leave Current. A file that fails stays there and
                            // is sent again on the next call.
                            File.Move(file.FullName, sDestFullPath);
                            sLine += " 전송";
                        }
                        catch (WebException ex)
                        {
                            // On any WebException the line is marked failed. When the message is
                            // the localized "unable to connect to the remote server" text, the
                            // method returns at once without logging this line or the closing
                            // separator; other web errors move on to the next file.
                            sLine += " 실패";
                            //문제발생시 리턴
                            if (ex.Message == "원격 서버에 연결할 수 없습니다.")
                            {
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other failure (a move, a file name) is logged and the next file goes on.
                            sLine += " 실패 - " + ex.Message;
                        }
                        // Every file that did not trigger the early return is logged. The stem is
                        // then remembered for the grouping test on the next file.
                        logger.Info(sLine);
                        preName = nowName;
                    }
                    // A separator line closes the batch log.
                    logger.Info(msLineDep);
                }

            }
            catch (Exception)
            {
            }

        }

        private bool DownloadRemoteImageFile(string uri, string fileName)
        {
            // GetResponse throws a WebException for error status codes, so the else branch is
            // reached only by a successful response without an image content type.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();

            // Check that the remote file was found. The ContentType
            // check is performed since a request for a non-existent
            // image file might be redirected to a 404-page, which would
            // yield the StatusCode "OK", even though the image was not
            // found.
            bool bContent = response.ContentType.StartsWith("image", StringComparison.OrdinalIgnoreCase);
            // HttpWebRequest follows redirects by default, so OK is the usual status here. The
            // image content-type test is what decides success.
            if (((response.StatusCode == HttpStatusCode.OK ||
                response.StatusCode == HttpStatusCode.MovedPermanently) ||
                response.StatusCode == HttpStatusCode.Found) &&
                bContent)
            {
                // if the remote file was found, download it
                using (Stream inputStream = response.GetResponseStream())
                using (Stream outputStream = File.Create(fileName))
                {
                    // The body is copied in 4096-byte chunks until Read returns 0. The last Write
                    // of zero bytes writes nothing.
                    byte[] buffer = new byte[4096];
                    int bytesRead;
                    do
                    {
                        bytesRead = inputStream.Read(buffer, 0, buffer.Length);
                        outputStream.Write(buffer, 0, bytesRead);
                    } while (bytesRead != 0);
                }
                return true;
            }
            else
            {
                response.Close();
                return false;
            }
        }

        //결과조회 쿼리 복사
        private void btnResultQuery_Click(object sender, EventArgs e)
        {
            // msOcsSQL holds the text of the last executed result query, which is set elsewhere in
            // the form. When it is empty the clipboard is cleared and the user is told to run the
            // result-receive button first.
            if (msOcsSQL == "")
            {

                Clipboard.Clear();
                System.Windows.Forms.MessageBox.Show("실행된 쿼리가 없습니다" + Environment.NewLine + "결과자료 수신 버튼을 실행 후 사용하세요!! ");
            }
            else
            {
                // The query is put on the clipboard and also shown in the message box.
                Clipboard.SetText(msOcsSQL);
                System.Windows.Forms.MessageBox.Show("클립보드에 복사되었습니다.\n\n" + msOcsSQL, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        private void btnClear2_Click(object sender, EventArgs e)
        {
            txtJobList.Text = "";
        }


        /// <summary>
        /// Because this is an async void event handler, exceptions from the awaited lookup are
        /// caught only by the try below.
        /// </summary>
        private async void mnuSelectResult_Click(object sender, EventArgs e)
        {
            //검체조회
            string sVal = Microsoft.VisualBasic.Interaction.InputBox("", "접수일자-접수번호 (ex:20180101-99991) 를 입력하세요", "", -1, -1);

            // A cancelled or blank input box returns an empty string.
            if (sVal == "")
                return;
            // Input must contain a dash. Most labs split it at '-' into receipt date (index 0) and
            // receipt number (index 1); with extra dashes, "a-b-c" gives "a" and "b".
            if (sVal.IndexOf("-") < 0)
            {
                MessageBox.Show("접수일자-접수번호 (ex:20180101-99991) 를 입력하라고!!!!");
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            // The lab code, lookup code, center code and display name are read from the active row
            // of the code list. sOutCode selects the lookup branch below.
            string sOutGBN = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AECODE"].Index].Value.ToString();
            string sOutCode = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["A02MCOD"].Index].Value.ToString();
            string sCenterCode = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["A02RST4"].Index].Value.ToString();
            string sOutName = spdCucdList.winSpread_Sheet1.Cells[spdCucdList.winSpread_Sheet1.ActiveRowIndex, spdCucdList.winSpread_Sheet1.Columns["AESNAM"].Index].Value.ToString();
            try
            {
                // The result grid is emptied first because sbDisplayResult only appends rows.
                spdResult.winSpread_Sheet1.RowCount = 0;

                DataTable dt = new DataTable();

                // The outside server settings are prepared from the same active row before any
                // lookup runs.
                sbSetOutServer(spdCucdList.winSpread_Sheet1.ActiveRowIndex);

                // A code with no matching case leaves dt empty and the grid untouched, so the log
                // reports 0 rows.
                switch (sOutCode)
                {
                    case "I"://한미약품
                        // The token is refreshed by reference before the asynchronous result call
                        // that follows.
                        GetAuthority(ref _token, msQuataliaLoginID, msQuataliaLoginPW);
                        dt = await sbGetResultQuatalia_new(sVal.Split('-')[0], sVal.Split('-')[1]);

                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "F"://프론티어
                        dt = clsOCS_FOUPL.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "K"://WELRETRO
                        dt = clsOCS_WELRETRO.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "3": //RIAS
                    case "T":
                    case "X":
                    case "A":
                    case "J":
                    case "W":
                    case "R":
                    case "8":
                    case "5":        //alab
                    case "6":        //라임
                    case "B":
                        // Every code in this shared group uses one lookup that also takes the
                        // center code from column A02RST4.
                        dt = clsOCS_INFO.getDataByKey(sCenterCode, sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "O":
                        dt = clsOCS_OPENDR.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "Z":
                        dt = clsOCS_HANA.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "G"://클리어진단
                        dt = clsOCS_CLEAR.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "Y"://SMPLLAB
                        dt = clsOCS_SMPLAB.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "E":
                        dt = clsOCS_ACE.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "4":
                        dt = clsOCS_HWASIN.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "C":                    
                        // This lookup takes the whole date-number string rather than the split
                        // parts.
                        dt = clsOCS_CFC.getDataByKey(sVal);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "H":
                        dt = clsOCS_OBTEDOR.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "L":
                        //자주검사 전송는 접수일자만 나가므로.
                        dt = clsOCS_WOORIMADI.getDataByKey(sVal);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "U":
                        //우리마디 검사는 자주검사 땜빵
                        dt = clsOCS_WOORIMADI.getDataByKey(sVal);
                        sbDisplayResult(sOutCode, dt);
                        break;
                    case "Q":
                        dt = clsOCS_TALVILIN.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;

                    case "V":
                        dt = clsOCS_LORBELIA.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;

                    case "P":
                        dt = clsOCS_THANK.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;

                    case "9":
                        dt = clsOCS_SHHPATH.getDataByKey(sVal.Split('-')[0], sVal.Split('-')[1]);
                        sbDisplayResult(sOutCode, dt);
                        break;
                }

                // The count logged is grid rows after merging, so it can be smaller than the
                // number of data rows returned.
                txtError.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + sVal + " 자료찾기완료 - " + spdResult.winSpread_Sheet1.RowCount.ToString() + " 건" + Environment.NewLine);
                txtError.AppendText(msLineBoldDep + Environment.NewLine);

            }
            catch (Exception ex)
            {
                // Any lookup or display failure is logged with the lab's display name and does not
                // reach the user as a dialog.
                txtError.AppendText("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "] " + sOutName + " - " + ex.Message + Environment.NewLine);
            }
            // The wait cursor is reset on both the success and the error path.
            this.Cursor = Cursors.Default;

        }

      
        // 16진수 문자를 문자열로 변환 
        public static string HexToStr(string hexString)
        {
            // throw for null string
            if (hexString == null)
                throw new ArgumentException();

            // convert stepwise
            var bytes = new byte[hexString.Length / 2];
            // Each pair of hex digits becomes one byte. Length/2 truncates, so with odd input the
            // last digit is ignored: "414" gives one byte, 0x41. A non-hex pair throws
            // FormatException, and an empty string yields "".
            for (var i = 0; i < bytes.Length; ++i)
            {
                bytes[i] = System.Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }

            // Converting the EUC-KR bytes to UTF-8 and decoding them as UTF-8 gives the same text
            // as decoding as EUC-KR. For example, "4142" gives "AB".
            return Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("euc-kr"), Encoding.UTF8, bytes));
        }

        /// <summary>
        /// Rows arrive grouped by key. The first row of a key creates a grid row with every column,
        /// and later rows with the same key only append their TEXT lines. Equal keys that are not
        /// adjacent produce separate grid rows, so the caller's row order matters.
        /// </summary>
        private void sbDisplayResult(string rsOutCode, DataTable rdt)
        {

            string sRowKey = "";
            string sPrevRowKey = "";
            // Result lines longer than 96 units, as measured by clsCommonVB.LengthH, are wrapped
            // into 96-unit pieces.
            int liInput = 96;
            string sText = "";

            for (int i = 0; i < rdt.Rows.Count; i++)
            {
                // Code C adds GSCD_O to the key, so rows that differ only in that column become
                // separate grid rows.
                if (rsOutCode == "C")
                {
                    sRowKey = rdt.Rows[i]["JSDT"].ToString().Trim() + rdt.Rows[i]["JSNO"].ToString().Trim() + rdt.Rows[i]["GSCD"].ToString().Trim() + rdt.Rows[i]["GSCD_O"].ToString().Trim();
                }
                else
                {
                    sRowKey = rdt.Rows[i]["JSDT"].ToString().Trim() + rdt.Rows[i]["JSNO"].ToString().Trim() + rdt.Rows[i]["GSCD"].ToString().Trim();
                }

                if (sRowKey != sPrevRowKey)
                {
                    spdResult.winSpread_Sheet1.Rows.Count += 1;
                    // Each new row is 80 pixels tall so several TEXT lines stay visible.
                    spdResult.winSpread_Sheet1.SetRowHeight(spdResult.winSpread_Sheet1.Rows.Count - 1, 80);
                    spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["JSDT"].Index].Value = rdt.Rows[i]["JSDT"].ToString().Trim();
                    spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["JSNO"].Index].Value = rdt.Rows[i]["JSNO"].ToString().Trim();
                    spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["GSCD"].Index].Value = rdt.Rows[i]["GSCD"].ToString().Trim();
                    if (rsOutCode == "C")
                    {
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["GSCD_O"].Index].Value = rdt.Rows[i]["GSCD_O"].ToString().Trim();
                    }
                    else
                    {
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["GSCD_O"].Index].Value = "";
                    }
                    // Code Q stores names, text and errors as hex-encoded strings, which are
                    // decoded with HexToStr. Its RETM, CANSERYN and UID columns are blanked.
                    if (rsOutCode == "Q")
                    {
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["ATCD"].Index].Value = rdt.Rows[i]["ATCD"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["BSCD"].Index].Value = rdt.Rows[i]["BSCD"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["CUCD"].Index].Value = rdt.Rows[i]["CUCD"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["PTNM"].Index].Value = HexToStr(rdt.Rows[i]["PTNM"].ToString().Trim());
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["CUNM"].Index].Value = HexToStr(rdt.Rows[i]["CUNM"].ToString().Trim());

                        // JJNO is split: the first character goes to JJNO_H, and the rest is
                        // prefixed with the lab code. With code Q, "A123" gives JJNO_H "A" and
                        // JJNO "Q123".
                        if (rdt.Rows[i]["JJNO"].ToString().Trim() != "")
                        {
                            spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["JJNO_H"].Index].Value = rdt.Rows[i]["JJNO"].ToString().Trim().Substring(0, 1);
                            spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["JJNO"].Index].Value = rsOutCode + rdt.Rows[i]["JJNO"].ToString().Trim().Substring(1);
                        }
                        else
                        {
                            spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["JJNO_H"].Index].Value = "";
                            spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["JJNO"].Index].Value = "";
                        }
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["CHNO"].Index].Value = rdt.Rows[i]["CHNO"].ToString().Trim();

                        sText = HexToStr(rdt.Rows[i]["TEXT"].ToString().Trim());
                        // "^@" marks line breaks in decoded text. After \n is removed, the split
                        // on the characters of Environment.NewLine breaks at each \r, so "ab^@cd"
                        // gives "ab" and "cd".
                        sText = sText.Replace("^@", "\r\n");


                        string[] aResultLine = sText.Replace("\n", "").Split(Environment.NewLine.ToCharArray());
                        for (int j = 0; j < aResultLine.Length; j++)
                        {
                            if (clsCommonVB.LengthH(aResultLine[j]) > liInput)
                            {
                                // The piece count is LengthH/96 + 1. A 200-unit line gives 200/96
                                // = 2, plus 1, so three pieces starting at 0, 96 and 192.
                                for (int k = 0; k < clsCommonVB.LengthH(aResultLine[j]) / liInput + 1; k++)
                                {
                                    FarPoint.Win.Spread.Cell cell = spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["TEXT"].Index];
                                    cell.Value = (cell.Value?.ToString() ?? string.Empty) + clsCommonVB.SubstringH(aResultLine[j], liInput * k, liInput) + Environment.NewLine;
                                }
                            }
                            else
                            {
                                // Each line, wrapped or not, is appended to the existing cell text
                                // followed by a newline. Empty split pieces therefore add blank
                                // lines.
                                FarPoint.Win.Spread.Cell cell = spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["TEXT"].Index];
                                cell.Value = (cell.Value?.ToString() ?? string.Empty) + aResultLine[j] + Environment.NewLine;
                            }
                        }
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["REDT"].Index].Value = rdt.Rows[i]["REDT"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["RETM"].Index].Value = "";
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["ERROR"].Index].Value = HexToStr(rdt.Rows[i]["ERROR"].ToString().Trim());
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["STATUS"].Index].Value = rdt.Rows[i]["STATUS"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["CANSERYN"].Index].Value = "";
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["GBN"].Index].Value = rdt.Rows[i]["GBN"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["UID"].Index].Value = "";
                    }
                    else
                    {
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["ATCD"].Index].Value = rdt.Rows[i]["ATCD"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["BSCD"].Index].Value = rdt.Rows[i]["BSCD"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["CUCD"].Index].Value = rdt.Rows[i]["CUCD"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["PTNM"].Index].Value = rdt.Rows[i]["PTNM"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["CUNM"].Index].Value = rdt.Rows[i]["CUNM"].ToString().Trim();
                        if (rdt.Rows[i]["JJNO"].ToString().Trim() != "")
                        {
                            spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["JJNO_H"].Index].Value = rdt.Rows[i]["JJNO"].ToString().Trim().Substring(0, 1);
                            spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["JJNO"].Index].Value = rsOutCode + rdt.Rows[i]["JJNO"].ToString().Trim().Substring(1);
                        }
                        else
                        {
                            spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["JJNO_H"].Index].Value = "";
                            spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["JJNO"].Index].Value = "";
                        }
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["CHNO"].Index].Value = rdt.Rows[i]["CHNO"].ToString().Trim();

                        string[] aResultLine;
                        // For code 9, \n is removed and the text is split on \r; the two-\r array
                        // acts like a single \r. This text is not trimmed first.
                        if (rsOutCode == "9")
                        {
                            aResultLine = rdt.Rows[i]["TEXT"].ToString().Replace("\n", "").Split("\r\r".ToCharArray());
                        }
                        else
                        {
                            // For other codes the text is trimmed, \r is removed and it is split
                            // at \n. "a\r\nb" becomes "a\nb", which gives "a" and "b".
                            aResultLine = rdt.Rows[i]["TEXT"].ToString().Trim().Replace("\r", "").Split(Environment.NewLine.ToCharArray());
                        }
                        for (int j = 0; j < aResultLine.Length; j++)
                        {
                            if (clsCommonVB.LengthH(aResultLine[j]) > liInput)
                            {
                                for (int k = 0; k < clsCommonVB.LengthH(aResultLine[j]) / liInput + 1; k++)
                                {
                                    FarPoint.Win.Spread.Cell cell = spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["TEXT"].Index];
                                    cell.Value = (cell.Value?.ToString() ?? string.Empty) + clsCommonVB.SubstringH(aResultLine[j], liInput * k, liInput) + Environment.NewLine;
                                }
                            }
                            else
                            {
                                FarPoint.Win.Spread.Cell cell = spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["TEXT"].Index];
                                cell.Value = (cell.Value?.ToString() ?? string.Empty) + aResultLine[j] + Environment.NewLine;
                            }
                        }
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["REDT"].Index].Value = rdt.Rows[i]["REDT"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["RETM"].Index].Value = rdt.Rows[i]["RETM"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["ERROR"].Index].Value = rdt.Rows[i]["ERROR"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["STATUS"].Index].Value = rdt.Rows[i]["STATUS"].ToString().Trim();
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["CANSERYN"].Index].Value = "";
                        spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["GBN"].Index].Value = rdt.Rows[i]["GBN"].ToString().Trim();
                        

                        // Only code F returns a UID column; other codes get an empty UID cell.
                        if (rsOutCode == "F")
                        {
                            spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["UID"].Index].Value = rdt.Rows[i]["UID"].ToString().Trim();
                        }
                        else
                        {
                            spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["UID"].Index].Value = "";
                        }

                        // Only code X fills the IMG column. For other codes the cell is left as it
                        // is.
                        if (rsOutCode == "X")
                        {
                            spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["IMG"].Index].Value = rdt.Rows[i]["IMG"].ToString().Trim();
                        }
                    }
                }
                else
                {
                    // A row that repeats the previous key adds only its TEXT to the current grid
                    // row. Its other columns are ignored, and the first row's values stay in
                    // place.
                    if(rsOutCode == "Q")
                    {
                        sText = HexToStr(rdt.Rows[i]["TEXT"].ToString().Trim());
                        sText = sText.Replace("^@", "\r\n");
                        // The same hex decoding and "^@" splitting as on a new Q row applies here.
                        string[] aResultLine = sText.Replace("\n", "").Split(Environment.NewLine.ToCharArray());

                        for (int j = 0; j < aResultLine.Length; j++)
                        {
                            if (clsCommonVB.LengthH(aResultLine[j]) > liInput)
                            {
                                for (int k = 0; k < clsCommonVB.LengthH(aResultLine[j]) / liInput + 1; k++)
                                {
                                    FarPoint.Win.Spread.Cell cell = spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["TEXT"].Index];
                                    cell.Value = (cell.Value?.ToString() ?? string.Empty) + clsCommonVB.SubstringH(aResultLine[j], liInput * k, liInput) + Environment.NewLine;
                                }
                            }
                            else
                            {
                                FarPoint.Win.Spread.Cell cell = spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["TEXT"].Index];
                                cell.Value = (cell.Value?.ToString() ?? string.Empty) + aResultLine[j] + Environment.NewLine;
                            }
                        }
                    }
                    else
                    {
                        // Other codes split continuation text the same way as the non-9 branch
                        // above. Code 9 continuation rows also take this trimmed, \n-based split.
                        string[] aResultLine = rdt.Rows[i]["TEXT"].ToString().Trim().Replace("\r", "").Split(Environment.NewLine.ToCharArray());

                        for (int j = 0; j < aResultLine.Length; j++)
                        {
                            if (clsCommonVB.LengthH(aResultLine[j]) > liInput)
                            {
                                for (int k = 0; k < clsCommonVB.LengthH(aResultLine[j]) / liInput + 1; k++)
                                {
                                    FarPoint.Win.Spread.Cell cell = spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["TEXT"].Index];
                                    cell.Value = (cell.Value?.ToString() ?? string.Empty) + clsCommonVB.SubstringH(aResultLine[j], liInput * k, liInput) + Environment.NewLine;
                                }
                            }
                            else
                            {
                                FarPoint.Win.Spread.Cell cell = spdResult.winSpread_Sheet1.Cells[spdResult.winSpread_Sheet1.Rows.Count - 1, spdResult.winSpread_Sheet1.Columns["TEXT"].Index];
                                cell.Value = (cell.Value?.ToString() ?? string.Empty) + aResultLine[j] + Environment.NewLine;
                            }
                        }
                    }
                }

                // The key is remembered only for comparison with the next row.
                sPrevRowKey = sRowKey;
            }
        }


    }
}

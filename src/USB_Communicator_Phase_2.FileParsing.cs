/*
 * Reads the settings text held in rtbSH, where each "[name]" line starts a section of "key =
 * value" lines with values from 0 to 255 and "//" starts a comment; it also sends one fixed serial
 * command built from a state byte. getBRSS finds section headers, getNextLine pulls out single
 * lines, getKeyValue splits a line into key and value, and parseKey turns a key into an iteration
 * number and a parameter number. getFirst chains these to find the first usable key. Position
 * state lives in GlobalVars (sectionStart, ei, sectionEnd, sectionID and the line counters) and
 * carries over between calls, so each scan continues from whatever the previous step left there.
 * getFormattedVal and setFormattedVal read and merge bit and nibble fields of a byte according to
 * a format code.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.Text;

namespace USB_COM_Phase_2
{
    public partial class USB_Communicator_Phase_2 : Form
    {
        #region Private functions

        /// <summary>
        /// Builds the state byte from opST_target when useOPSTT is 1 and from opST_backup
        /// otherwise, makes bit 3 (0x8) follow onoffState, and sends the byte as the eighth of ten
        /// hex bytes through comm. Example: opST_backup 0x23 gives 0x2B with onoffState 1 and stays
        /// 0x23 with onoffState 0, because bit 3 of 0x23 is already clear.
        /// </summary>
        private void restoreCOOS()
        {
            byte opST = 0;

            // Only onoffState 1 sets bit 3; any other value clears it with the mask 0xF7.
            if (onoffState == 1)
            {
                if (useOPSTT == 1)
                {
                    opST = (byte)(opST_target | 0x8);
                }
                else
                {
                    opST = (byte)(opST_backup | 0x8);
                }
            }
            else
            {
                if (useOPSTT == 1)
                {
                    opST = (byte)(opST_target & 0xF7);
                }
                else
                {
                    opST = (byte)(opST_backup & 0xF7);
                }
            }
            // The in-progress flags are set before the send and responsePending after it, so that
            // at the moment of sending they already name the restore as the current operation.
            restoreCOOSInProgress = 1;
            writeAllInProgress = 0;
            // Convert.ToString(opST, 16) writes no leading zero and uses lower case, so a value
            // below 0x10 gets a "0" in front to keep two hex digits per byte. For example, opST
            // 0x0B becomes "0b", and the command reads "01 08 07 AC 01 00 00 0b 00 00".
            if (opST < 0x10)
            {
                comm.WriteData("01 08 07 AC 01 00 00 0" + Convert.ToString(opST, 16) + " 00 00");
            }
            else
            {
                comm.WriteData("01 08 07 AC 01 00 00 " + Convert.ToString(opST, 16) + " 00 00");
            }
            responsePending = 1;
            // useOPSTT is cleared after every send, so the next call falls back to opST_backup
            // unless useOPSTT is set to 1 again first.
            useOPSTT = 0;
        }

        /// <summary>
        /// Maps a header name to its pw value. "ProductFeat" gives 0xBB, "CS" gives the same pwSP
        /// as "SP", and any other string gives 0, including the "-1" that getBRSS returns when no
        /// header is left. Matching is exact and case-sensitive.
        /// </summary>
        private int getSectionID(string sID)
        {
            if (sID == "UP")
                return pwUP;
            else
                if (sID == "TS")
                    return pwTS;
                else
                    if (sID == "LP")
                        return pwLP;
                    else
                        if (sID == "DI")
                            return pwDI;
                        else
                            if (sID == "UI")
                                return pwUI;
                            else
                                if (sID == "AL")
                                    return pwAL;
                                else
                                    if (sID == "FU")
                                        return pwFU;
                                    else
                                        if (sID == "AO")
                                            return pwAO;
                                        else
                                            if (sID == "FO")
                                                return pwFO;
                                            else
                                                if (sID == "DO")
                                                    return pwDO;
                                                else
                                                    if (sID == "CO")
                                                        return pwCO;
                                                    else
                                                        if (sID == "OE")
                                                            return pwOE;
                                                        else
                                                            if (sID == "SP")
                                                                return pwSP;
                                                            else
                                                                if (sID == "ProductFeat")
                                                                    return 0xBB;
                                                                else
                                                                    if (sID == "CS")
                                                                        return pwSP;
            return 0;
        }

        /// <summary>
        /// Walks the sections of rtbSH from GlobalVars.sectionStart and stops at the first key line
        /// that parseKey accepts, returning 1 with that line's key, value and numbers left in
        /// GlobalVars. A "ProductFeat" section met on the way is parsed, shown and checked against
        /// the connected device. Other results: -4 for a start past the end or no further header,
        /// -100 for a negative start or no header at all from position 0, -5 for an unreadable
        /// product section or a series mismatch, and -6 when the user declines a version mismatch.
        /// </summary>
        private int getFirst()
        {
            // retVal stays 0 only when GlobalVars.sectionID is already "-1" on entry, because the
            // loop then never runs; the caller has to reset sectionID before a new scan.
            int retVal = 0;

            while (GlobalVars.sectionID != "-1")
            {
                // Both range checks come before getBRSS, because String.IndexOf throws for a start
                // index that is negative or beyond the text length.
                if (GlobalVars.sectionStart > rtbSH.Text.Length)
                {
                    retVal = -4;
                    break;
                }

                if (GlobalVars.sectionStart < 0)
                {
                    retVal = -100;
                    break;
                }
                // Finds the next header at or after sectionStart; ei ends just past its "]".
                GlobalVars.sectionID = getBRSS(rtbSH.Text, GlobalVars.sectionStart, ref GlobalVars.ei);
                if (GlobalVars.sectionID == "ProductFeat")
                {
                    // parseProdFeats looks for its four keys anywhere in the text, not only inside
                    // this section, and it also rewrites rtbSH.Text with "\r\n" turned into "\n".
                    GlobalVars.pfrStatus = parseProdFeats();
                    // Parse series
                    if (GlobalVars.prodSeriesTBW == TCX2)
                    {
                        GlobalVars.psTBW = "TCX2";
                        if (GlobalVars.prodTypeTBW == t_40863)
                        {
                            GlobalVars.ptTBW = "40863";
                        }
                        else if (GlobalVars.prodTypeTBW == t_14050)
                        {
                            GlobalVars.ptTBW = "14050";
                        }
                        else if (GlobalVars.prodTypeTBW == t_13343)
                        {
                            GlobalVars.ptTBW = "13343";
                        }
                        else if (GlobalVars.prodTypeTBW == t_13060)
                        {
                            GlobalVars.ptTBW = "13060";
                        }
                        else if (GlobalVars.prodTypeTBW == t_14273)
                        {
                            GlobalVars.ptTBW = "14273";
                        }
                        else if (GlobalVars.prodTypeTBW == t_24261)
                        {
                            GlobalVars.ptTBW = "24261";
                        }
                        else
                        {
                            GlobalVars.ptTBW = "Unknown";
                        }
                    }
                    else
                    {
                        GlobalVars.psTBW = "Unknown";
                    }
                    // Actual series
                    if (GlobalVars.prodSeriesActual == TCX2)
                    {
                        GlobalVars.psActual = "TCX2";
                        if (GlobalVars.prodTypeActual == t_40863)
                        {
                            GlobalVars.ptActual = "40863";
                        }
                        else if (GlobalVars.prodTypeActual == t_14050)
                        {
                            GlobalVars.ptActual = "14050";
                        }
                        else if (GlobalVars.prodTypeActual == t_13343)
                        {
                            GlobalVars.ptActual = "13343";
                        }
                        else if (GlobalVars.prodTypeActual == t_13060)
                        {
                            GlobalVars.ptActual = "13060";
                        }
                        else if (GlobalVars.prodTypeActual == t_14273)
                        {
                            GlobalVars.ptActual = "14273";
                        }
                        else if (GlobalVars.prodTypeActual == t_24261)
                        {
                            GlobalVars.ptActual = "24261";
                        }
                        else
                        {
                            GlobalVars.ptActual = "Unknown";
                        }
                    }
                    else
                    {
                        GlobalVars.psActual = "Unknown";
                    }
                    // Display version
                    if (GlobalVars.prodFVTBW < 10)
                    {
                        LFtextBox.Text = GlobalVars.psTBW + "-" + GlobalVars.ptTBW + " V0." + GlobalVars.prodFVTBW.ToString() + " R" + GlobalVars.prodFRTBW;
                    }
                    else
                    {
                        LFtextBox.Text = GlobalVars.psTBW + "-" + GlobalVars.ptTBW + " V" + GlobalVars.prodFVTBW.ToString().Substring(0, 1) + "." + GlobalVars.prodFVTBW.ToString().Substring(1, 1) + " R" + GlobalVars.prodFRTBW;
                    }
                    // Version
                    if (GlobalVars.prodFVActual < 10)
                    {
                        this.CDtextBox.Text = GlobalVars.psActual + "-" + GlobalVars.ptActual + " V0." + GlobalVars.prodFVActual.ToString() + " R" + GlobalVars.prodFRActual;
                    }
                    else
                    {
                        this.CDtextBox.Text = GlobalVars.psActual + "-" + GlobalVars.ptActual + " V" + GlobalVars.prodFVActual.ToString().Substring(0, 1) + "." + GlobalVars.prodFVActual.ToString().Substring(1, 1) + " R" + GlobalVars.prodFRActual;
                    }
                    // connected device info in user mode
                    if (this.userModeConnectedDeviceLabel.Visible == false)
                        this.userModeConnectedDeviceLabel.Visible = true;
                    // The user-mode label repeats the connected-device text and is made visible if
                    // it was hidden.
                    userModeConnectedDeviceLabel.Text = "Connected Device: " + this.CDtextBox.Text;
                    // Check parser error
                    if (GlobalVars.pfrStatus == -1)
                    {
                        if (GlobalVars.clineMode == 0)
                        {
                            MessageBox.Show("Unable to determine product feature definitions in the file to be written.\r\nWrite operation will not start now.\r\nPlease load the correct file and try again.", "Error");
                            this.LFtextBox.BackColor = Color.OrangeRed;
                        }
                        else
                        {
                            Console.WriteLine("Unable to determine product feature definitions in the file to be written");
                            GlobalVars.retCode = -11;
                        }
                        retVal = -5;
                        break;
                    }
                    // Check series
                    if (GlobalVars.prodSeriesTBW != GlobalVars.prodSeriesActual)
                    {
                        if (GlobalVars.clineMode == 0)
                        {
                            MessageBox.Show("Product series does not match. Can't continue.\r\nPlease load a file which is compatible to your product to be programmed.", "Error");
                            this.LFtextBox.BackColor = Color.OrangeRed;
                        }
                        else
                        {
                            Console.WriteLine("Product series does not match. Can't continue.");
                            GlobalVars.retCode = -12;
                        }
                        retVal = -5;
                        break;
                    }
                    // Check version & revision
                    if ((GlobalVars.prodFVTBW != GlobalVars.prodFVActual) || (GlobalVars.prodFRTBW != GlobalVars.prodFRActual))
                    {
                        LFtextBox.BackColor = Color.Yellow;
                        GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none; // no answer yet, so closing with X cancels
                        WriteAnyway wa = new WriteAnyway();
                        wa.ShowDialog();
                        if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.No)
                        {
                            GlobalVars.openFileName = "";
                            GlobalVars.fileName = "";
                            processWriteBtn.Enabled = false;
                            retVal = -6;
                            break;
                        }
                    }
                    else
                    {
                        LFtextBox.BackColor = Color.LightGreen;
                    }

                    // With noWrite set, the scan only checks the product section. The position
                    // state is cleared so the next scan starts at the top, the loop ends, and the
                    // block after the loop returns 1.
                    if (GlobalVars.noWrite == 1)
                    {
                        GlobalVars.sectionID = "";
                        GlobalVars.sectionIter = 0;
                        GlobalVars.sectionStart = 0;
                        GlobalVars.ei = 0;
                        break;
                    }
                    // Skips the product section's own lines: the next header becomes the current
                    // section, with ei just past its "]". If no header follows, sectionEnd becomes
                    // the text end and the check below ends the scan.
                    GlobalVars.sectionID = getBRSS(rtbSH.Text, GlobalVars.ei, ref GlobalVars.ei);
                    if (GlobalVars.sectionID == "-1")
                        GlobalVars.sectionEnd = rtbSH.Text.Length;
                }

                // No header was found. From position 0 this means the text has no header at all
                // (-100); later it means every section was read without a usable key (-4).
                if (GlobalVars.sectionID == "-1")
                {
                    if (GlobalVars.sectionStart == 0)
                    {
                        retVal = -100;
                        break;
                    }
                    retVal = -4;
                    break;
                }
                // Only the position is used here: sectionEnd ends up just past the next header's
                // "]", or at the text end when this is the last section.
                if (getBRSS(rtbSH.Text, GlobalVars.ei, ref GlobalVars.sectionEnd) == "-1")
                    GlobalVars.sectionEnd = rtbSH.Text.Length;

                GlobalVars.sectionFirstLine = rtbSH.GetLineFromCharIndex(GlobalVars.ei);
                GlobalVars.sectionLastLine = rtbSH.GetLineFromCharIndex(GlobalVars.sectionEnd);
                GlobalVars.nofSelectionLines = GlobalVars.sectionLastLine - GlobalVars.sectionFirstLine;
                GlobalVars.sectionOffset = rtbSH.GetFirstCharIndexFromLine(GlobalVars.sectionLastLine);

                GlobalVars.sectionIter = GlobalVars.sectionFirstLine;

                while (GlobalVars.sectionIter < (GlobalVars.sectionFirstLine + GlobalVars.nofSelectionLines - 1))
                {
                    GlobalVars.line = getNextLine(this.rtbSH, GlobalVars.ei);

                    rtbSH.SelectionStart = GlobalVars.sectionIter;
                    rtbSH.SelectionLength = 0;

                    // ei moves to the start of the next line, so the following getNextLine call
                    // returns the line after that one.
                    GlobalVars.ei = rtbSH.GetFirstCharIndexFromLine(GlobalVars.sectionIter + 1);

                    // The value and the key numbers are cleared for each line, so a line that
                    // yields no key leaves no values from an earlier line.
                    GlobalVars.value = 0;

                    GlobalVars.keyIterNum = 0;
                    GlobalVars.keyParNum = 0;

                    GlobalVars.key = getKeyValue(GlobalVars.line, ref GlobalVars.value, ref GlobalVars.iOffset);

                    rtbSH.SelectionStart = 0;

                    // A real key goes to parseKey. A key that parseKey rejects (-1) ends this
                    // section but not the scan: the check after the inner loop lets -1 through,
                    // and the scan moves on to the next section.
                    if ((GlobalVars.key != "-1") && (GlobalVars.key != "-2") && (GlobalVars.key != "-3") && (GlobalVars.key != "-4") && (GlobalVars.key.Length > 0))
                    {
                        GlobalVars.keyParNum = parseKey(GlobalVars.key, GlobalVars.sectionID, ref GlobalVars.keyIterNum);
                        if (GlobalVars.keyParNum != -1)
                        {
                            retVal = 1;
                            break;
                        }
                        retVal = -1;
                        break;
                    }

                    // "-1" on a non-empty line means "//" came before "=" and gives -3. "-2" means
                    // the value is not a whole number from 0 to 255 and gives -4. An empty key, as
                    // in " K = 1" or "= 1", gives -5. Lines that return "-3" (no "="), "-4"
                    // (starting with "//") or "-1" for an empty line are skipped.
                    if ((GlobalVars.key == "-1") && (GlobalVars.line.Length != 0))
                    {
                        this.statusTextBox.Text = "Syntax error in section " + (GlobalVars.sectionID).ToString();
                        userStatusValueLabel.Text = this.statusTextBox.Text;
                        this.statusTextBox.BackColor = Color.OrangeRed;
                        retVal = -3;
                        break;
                    }
                    else if (GlobalVars.key == "-2")
                    {
                        this.statusTextBox.Text = "Syntax error in section " + (GlobalVars.sectionID).ToString();
                        userStatusValueLabel.Text = this.statusTextBox.Text;
                        this.statusTextBox.BackColor = Color.OrangeRed;
                        retVal = -4;
                        break;
                    }
                    else if (GlobalVars.key.Length == 0 && GlobalVars.line.Length != 0)
                    {
                        this.statusTextBox.Text = "Syntax error in section " + (GlobalVars.sectionID).ToString();
                        userStatusValueLabel.Text = this.statusTextBox.Text;
                        this.statusTextBox.BackColor = Color.OrangeRed;
                        retVal = -5;
                        break;
                    }
                    GlobalVars.sectionIter++;

                }

                // A result of 1 or any code below -1 ends the whole scan; -1 and 0 move on to the
                // next section.
                if (retVal == 1 || retVal < -1)
                    break;

                // Moves the scan position to just before the start of the last line of this
                // section, where the next "[" header is found. It always moves on, so a header
                // on the last line of the text ends the scan.
                GlobalVars.sectionStart = Math.Max(GlobalVars.sectionOffset - 1, GlobalVars.sectionStart + 1);
            }

            // When noWrite is 1, every exit from the loop leads here, errors included. The UI goes
            // back to idle, the file and read buttons are enabled, and the write button too unless
            // the user answered No or a complex read or write is running. The port is closed and 1
            // is returned. The progress bars are reset to 0 of 10000 only when no complex
            // operation is in progress.
            if (GlobalVars.noWrite == 1)
            {
                if (readComplexInProgress == 0 && writeComplexInProgress == 0)
                {
                    this.progressBar.Value = 0;
                    userProgressBar.Value = 0;
                    this.progressBar.Maximum = 10000;
                    userProgressBar.Maximum = 10000;
                }

                this.statusTextBox.Text = "Idle";
                userStatusValueLabel.Text = statusTextBox.Text;
                this.statusTextBox.BackColor = Control.DefaultBackColor;
                fileOpenBtn.Enabled = true;
                fileSaveBtn.Enabled = true;
                fileSaveAsBtn.Enabled = true;
                this.processReadBtn.Enabled = true;
                userModeReadBtn.Enabled = true;
                GlobalVars.inProgress = 0;
                if (GlobalVars.buttonValue != (int)GlobalVars.choiceClicked.No && readComplexInProgress == 0 && writeComplexInProgress == 0)
                {
                    processWriteBtn.Enabled = true;
                }
                GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none;
                portClose();
                retVal = 1;
            }
            return retVal;
        }


        /// <summary>
        /// Reads product series, type, firmware version and firmware revision, in that order, into
        /// the ...TBW fields, from the first "Prod_Series", "Prod_Type", "FW_ver" and "FW_rev"
        /// anywhere in rtbSH.Text. Returns 0 on success, -1 for a missing key or malformed line,
        /// and -2 for a version or revision outside 0 to 255. A missing key zeroes all four fields;
        /// a later failure zeroes only the field being parsed, so fields parsed before it keep
        /// their values.
        /// </summary>
        private int parseProdFeats()
        {
            int iSeries = 0, iType = 0, iVer = 0, iRev = 0, iPos = 0, iComment = 0;
            int iLineNo = 0;
            string content = "";
            int iCnt = 0;
            StringBuilder sb = new StringBuilder();
            string sParser = "";

            // Remove \r for plain \n if tx file was generated on Linux platform and copied into a windows machine.
            // On a windows machine, the tx file would normally contain \r followed by \n. 
            // Sometimes, if the file is copied over a mapped drive, symptoms described above may appear.
            rtbSH.Text = rtbSH.Text.Replace("\r\n", "\n");

            iSeries = rtbSH.Text.IndexOf("Prod_Series");
            if (iSeries == -1)
            {
                GlobalVars.prodSeriesTBW = 0;
                GlobalVars.prodTypeTBW = 0;
                GlobalVars.prodFVTBW = 0;
                GlobalVars.prodFRTBW = 0;
                return -1;
            }

            iType = rtbSH.Text.IndexOf("Prod_Type");
            if (iType == -1)
            {
                GlobalVars.prodSeriesTBW = 0;
                GlobalVars.prodTypeTBW = 0;
                GlobalVars.prodFVTBW = 0;
                GlobalVars.prodFRTBW = 0;
                return -1;
            }

            iVer = rtbSH.Text.IndexOf("FW_ver");
            if (iVer == -1)
            {
                GlobalVars.prodSeriesTBW = 0;
                GlobalVars.prodTypeTBW = 0;
                GlobalVars.prodFVTBW = 0;
                GlobalVars.prodFRTBW = 0;
                return -1;
            }

            iRev = rtbSH.Text.IndexOf("FW_rev");
            if (iRev == -1)
            {
                GlobalVars.prodSeriesTBW = 0;
                GlobalVars.prodTypeTBW = 0;
                GlobalVars.prodFVTBW = 0;
                GlobalVars.prodFRTBW = 0;
                return -1;
            }

            // Each value comes from the whole line the key sits on. After "=" the parser skips
            // ahead to the first letter, digit or '/', then collects letters and digits:
            // "Prod_Series = TCX2 // main" gives "TCX2". A "//" before "=" fails, and so does a
            // missing "=". Reaching a '/' first collects nothing, which also fails.
            iLineNo = rtbSH.GetLineFromCharIndex(iSeries);
            content = rtbSH.Lines[iLineNo].ToString();
            char[] schar = new char[content.Length];
            schar = content.ToCharArray();

            iPos = content.IndexOf("=");
            iComment = content.IndexOf("//");
            if (iComment != -1 && iComment < iPos)
            {
                GlobalVars.prodSeriesTBW = 0;
                return -1;
            }
            if (iPos == -1)
            {
                GlobalVars.prodSeriesTBW = 0;
                return -1;
            }
            else
            {
                iCnt = iPos + 1;

                while (iCnt < content.Length)
                {
                    if (Char.IsLetterOrDigit(schar[iCnt]) || schar[iCnt].Equals('/'))
                        break;
                    ++iCnt;
                }

                if (iCnt < content.Length)
                {
                    while (iCnt < content.Length)
                    {
                        if (!Char.IsLetterOrDigit(schar[iCnt]))
                            break;
                        sb.Append(schar[iCnt]);
                        ++iCnt;
                    }

                    if (sb.Length > 0)
                    {
                        sParser = sb.ToString();
                        // Only "TCX2" is accepted as a series; any other name returns -1.
                        if (sParser == "TCX2")
                        {
                            GlobalVars.prodSeriesTBW = TCX2;
                        }
                        else
                        {
                            GlobalVars.prodSeriesTBW = 0;
                            return -1;
                        }
                    }
                    else
                    {
                        GlobalVars.prodSeriesTBW = 0;
                        return -1;
                    }
                }
                else
                {
                    GlobalVars.prodSeriesTBW = 0;
                    return -1;
                }
            }
            // sb is emptied before the next key so that two values don't run together.
            sb.Length = 0;

            iLineNo = rtbSH.GetLineFromCharIndex(iType);
            content = rtbSH.Lines[iLineNo].ToString();
            System.Array.Resize(ref schar, content.Length);
            schar = content.ToCharArray();
            iPos = content.IndexOf("=");
            iComment = content.IndexOf("//");
            if (iComment != -1 && iComment < iPos)
            {
                GlobalVars.prodTypeTBW = 0;
                return -1;
            }
            if (iPos == -1)
            {
                GlobalVars.prodTypeTBW = 0;
                return -1;
            }
            else
            {
                iCnt = iPos + 1;

                while (iCnt < content.Length)
                {
                    if (Char.IsLetterOrDigit(schar[iCnt]) || schar[iCnt].Equals('/'))
                        break;
                    ++iCnt;
                }

                if (iCnt < content.Length)
                {
                    while (iCnt < content.Length)
                    {
                        if (!Char.IsLetterOrDigit(schar[iCnt]))
                            break;
                        sb.Append(schar[iCnt]);
                        ++iCnt;
                    }

                    if (sb.Length > 0)
                    {
                        sParser = sb.ToString();

                        // An unknown type number sets prodTypeTBW to -1 but does not stop the
                        // parse, so the method can still return 0; getFirst then shows the type as
                        // "Unknown".
                        if (GlobalVars.prodSeriesTBW == TCX2)
                        {
                            if (sParser == "40863")
                            {
                                GlobalVars.prodTypeTBW = t_40863;
                            }
                            else if (sParser == "13343")
                            {
                                GlobalVars.prodTypeTBW = t_13343;
                            }
                            else if (sParser == "13060")
                            {
                                GlobalVars.prodTypeTBW = t_13060;
                            }
                            else if (sParser == "14050")
                            {
                                GlobalVars.prodTypeTBW = t_14050;
                            }
                            else if (sParser == "14273")
                            {
                                GlobalVars.prodTypeTBW = t_14273;
                            }
                            else if (sParser == "24261")
                            {
                                GlobalVars.prodTypeTBW = t_24261;
                            }
                            else
                            {
                                GlobalVars.prodTypeTBW = -1;
                            }
                        }
                        else
                        {
                            GlobalVars.prodTypeTBW = 0;
                            return -1;
                        }

                    }
                    else
                    {
                        GlobalVars.prodTypeTBW = 0;
                        return -1;
                    }
                }
                else
                {
                    GlobalVars.prodTypeTBW = 0;
                    return -1;
                }
            }
            sb.Length = 0;

            iLineNo = rtbSH.GetLineFromCharIndex(iVer);
            content = rtbSH.Lines[iLineNo].ToString();
            System.Array.Resize(ref schar, content.Length);
            schar = content.ToCharArray();
            iPos = content.IndexOf("=");
            iComment = content.IndexOf("//");
            if (iComment != -1 && iComment < iPos)
            {
                GlobalVars.prodFVTBW = 0;
                return -1;
            }
            if (iPos == -1)
            {
                GlobalVars.prodFVTBW = 0;
                return -1;
            }
            else
            {
                iCnt = iPos + 1;

                while (iCnt < content.Length)
                {
                    if (Char.IsLetterOrDigit(schar[iCnt]) || schar[iCnt].Equals('/'))
                        break;
                    ++iCnt;
                }

                if (iCnt < content.Length)
                {
                    while (iCnt < content.Length)
                    {
                        if (!Char.IsLetterOrDigit(schar[iCnt]))
                            break;
                        sb.Append(schar[iCnt]);
                        ++iCnt;
                    }

                    // FW_ver collects letters as well as digits, so a value like "1a" fails the
                    // conversion and returns -1; a number above 255 returns -2.
                    if (sb.Length > 0)
                    {
                        int iVal = 0;
                        try
                        {
                            iVal = Convert.ToInt32(sb.ToString());
                        }
                        catch (FormatException)
                        {
                            GlobalVars.prodFVTBW = 0;
                            return -1;
                        }
                        if (iVal >= 0 && iVal <= 255)
                        {
                            GlobalVars.prodFVTBW = iVal;
                        }
                        else
                        {
                            GlobalVars.prodFVTBW = 0;
                            return -2;
                        }
                    }
                    else
                    {
                        GlobalVars.prodFVTBW = 0;
                        return -1;
                    }
                }
                else
                {
                    GlobalVars.prodFVTBW = 0;
                    return -1;
                }
            }
            sb.Length = 0;

            iLineNo = rtbSH.GetLineFromCharIndex(iRev);
            content = rtbSH.Lines[iLineNo].ToString();
            System.Array.Resize(ref schar, content.Length);
            schar = content.ToCharArray();
            iPos = content.IndexOf("=");
            iComment = content.IndexOf("//");
            if (iComment != -1 && iComment < iPos)
            {
                GlobalVars.prodFRTBW = 0;
                return -1;
            }
            if (iPos == -1)
            {
                GlobalVars.prodFRTBW = 0;
                return -1;
            }
            else
            {
                iCnt = iPos + 1;

                // FW_rev skips everything up to the first digit or '/', so "FW_rev = R3" gives 3;
                // collection stops at the first non-digit.
                while (iCnt < content.Length)
                {
                    if (Char.IsDigit(schar[iCnt]) || schar[iCnt].Equals('/'))
                        break;
                    ++iCnt;
                }

                if (iCnt < content.Length)
                {
                    while (iCnt < content.Length)
                    {
                        if (!Char.IsDigit(schar[iCnt]))
                            break;
                        sb.Append(schar[iCnt]);
                        ++iCnt;
                    }

                    if (sb.Length > 0)
                    {
                        int iVal = 0;
                        try
                        {
                            iVal = Convert.ToInt32(sb.ToString());
                        }
                        catch (FormatException)
                        {
                            GlobalVars.prodFRTBW = 0;
                            return -1;
                        }
                        if (iVal >= 0 && iVal <= 255)
                        {
                            GlobalVars.prodFRTBW = iVal;
                        }
                        else
                        {
                            GlobalVars.prodFRTBW = 0;
                            return -2;
                        }
                    }
                    else
                    {
                        GlobalVars.prodFRTBW = 0;
                        return -1;
                    }
                }
                else
                {
                    GlobalVars.prodFRTBW = 0;
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Splits a key into numbers. In UP, CO and CS sections, every digit in the key is joined
        /// into the returned parameter number and keyINum is 0: "P1A2" gives 12. In other sections,
        /// the leading digits become keyINum and the remaining digits, joined, are returned: "3P15"
        /// gives keyINum 3 and 15. A result of -1 means no usable number was found.
        /// </summary>
        private int parseKey(string rawKey, string sectionID, ref int keyINum)
        {
            int iter = 0;
            char[] fKey = new char[rawKey.Length];
            StringBuilder sbI = new StringBuilder();
            StringBuilder sbP = new StringBuilder();
            StringBuilder sbR = new StringBuilder();

            fKey = rawKey.ToCharArray();

            if ((sectionID == "UP") || (sectionID == "CO") || (sectionID == "CS"))
            {
                iter = 0;
                while (iter < rawKey.Length)
                {
                    if (Char.IsNumber(fKey[iter]))
                    {
                        sbP.Append(fKey[iter]);
                    }
                    iter++;
                }
                if (sbP.ToString().Length != 0)
                {
                    keyINum = 0;
                    return Convert.ToInt32(sbP.ToString());
                }
                else
                {
                    keyINum = 0;
                    return -1;
                }
            }
            
            iter = 0;
            while (iter < rawKey.Length)
            {
                if (!Char.IsNumber(fKey[iter]))
                {
                    break;
                }
                sbI.Append(fKey[iter]);
                iter++;
            }
            if (sbI.ToString().Length != 0)
            {
                keyINum = Convert.ToInt32(sbI.ToString());
                while (iter < rawKey.Length)
                {
                    if (Char.IsNumber(fKey[iter]))
                    {
                        sbP.Append(fKey[iter]);
                    }
                    else
                    {
                        sbR.Append(fKey[iter]);
                    }
                    iter++;
                }
                if (sbP.ToString().Length != 0)
                {
                    return Convert.ToInt32(sbP.ToString());
                }
                else 
                {   // Made for LP, AO, FO and DO xSP keys
                    // These checks read GlobalVars.sectionID, not the sectionID argument; getFirst
                    // passes the same value. A key such as "2xSP" in an LP section sets xLSPflag
                    // and returns 0, with keyINum still 2.
                    if (GlobalVars.sectionID == "LP")
                    {
                        // Turn on processing of LP section xSP key
                        if (sbR.ToString().IndexOf("SP") != -1)
                        {
                            xLSPflag = 1;
                            return 0;
                        }
                    }
                    if (GlobalVars.sectionID == "AO")
                    {
                        // Turn on processing of AO section xSP key
                        if (sbR.ToString().IndexOf("SP") != -1)
                        {
                            xASPflag = 1;
                            return 0;
                        }
                    }
                    if (GlobalVars.sectionID == "FO")
                    {
                        // Turn on processing of FO section xSP key
                        if (sbR.ToString().IndexOf("SP") != -1)
                        {
                            xFSPflag = 1;
                            return 0;
                        }
                    }
                    if (GlobalVars.sectionID == "DO")
                    {
                        // Turn on processing of DO section xSP key
                        if (sbR.ToString().IndexOf("SP") != -1)
                        {
                            xDSPflag = 1;
                            return 0;
                        }
                    }
                    // Any other key without parameter digits, like any key without leading digits,
                    // gives -1 and keyINum 0.
                    keyINum = 0;
                    return -1;
                }
            }
            else
            {
                keyINum = 0;
                return -1;
            }
        }
        
        /// <summary>
        /// Splits one line into key and value. The key runs from the line start to the first
        /// whitespace or "="; the value is the first whitespace-separated token after "=", must be
        /// a whole number from 0 to 255, and goes to val. Codes returned instead of a key: "-1" for
        /// an empty line or "//" before "=", "-2" for a bad value, "-3" for no "=", "-4" for a line
        /// starting with "//" that has "=". endIndex is always the line length; val is left
        /// unchanged for "-1" and "-3".
        /// </summary>
        private string getKeyValue(string source, ref int val, ref int endIndex)
        {
            int commentval;
            int equalval;
            int iter;
            int valueStarted = 0;
            char[] sChars = new char[source.Length];
            StringBuilder sbK = new StringBuilder();
            StringBuilder sbV = new StringBuilder();

            sChars = source.ToCharArray(); // Get each character in Rich Text Box row into an array for easy parsing

            if (source.Length > 0) // Check if we are not in an empty row
            {

                equalval = source.IndexOf("=");
                if (equalval != -1) // Check if equal sign was found, otherwise get key value
                {

                    // Also check whether we are in section's array index
                    commentval = source.IndexOf("//");
                    if (commentval == 0) // Found comment, not a key value pair, skip it
                    {
                        val = 0;
                        endIndex = source.Length;
                        return "-4";
                    }
                    else // Found the beginning of comment. Ignore everything behind it.
                    {
                        if ((commentval == -1) || (equalval < commentval))
                        {
                            iter = 0;
                            while (iter < equalval)
                            {
                                if (Char.IsWhiteSpace(sChars[iter]))
                                    break;
                                sbK.Append(sChars[iter]);
                                iter++;
                            }
                            if (equalval < source.Length)
                            {
                                iter = equalval + 1;
                                while (iter < source.Length)
                                {
                                    // valueStarted makes the scan skip leading whitespace and stop at the
                                    // first whitespace after the value. For example, "= 12 //x"
                                    // yields "12".
                                    if (!Char.IsWhiteSpace(sChars[iter]))
                                    {
                                        sbV.Append(sChars[iter]);
                                        valueStarted = 1;
                                    }
                                    else if (valueStarted == 1)
                                        break;
                                    ++iter;
                                }
                                // An empty value, as in "K =", fails the conversion like any other
                                // non-number and gives "-2". The token is not cut at "//", so
                                // "K=12//x" yields "12//x" and "-2"; a trailing comment needs
                                // whitespace before it.
                                int iVal = 0;
                                try
                                {
                                    iVal = Convert.ToInt32(sbV.ToString());
                                }
                                catch (FormatException)
                                {
                                    val = 0;
                                    endIndex = source.Length;
                                    return "-2";
                                }
                                if (iVal >= 0 && iVal <= 255)
                                {
                                    val = iVal;
                                }
                                else
                                {
                                    val = 0;
                                    endIndex = source.Length;
                                    return "-2";
                                }
                            }
                        }
                        else
                        {
                            endIndex = source.Length;
                            return "-1";
                        }
                    }
                }
                else
                {
                    endIndex = source.Length;
                    return "-3";
                }
            }
            else
            {
                endIndex = source.Length;
                return "-1";
            }

            endIndex = source.Length;
            return (sbK.ToString());
        }

        /// <summary>
        /// Returns the text of the line after the one holding startIndex, without its line break.
        /// It selects that text in the control and reads SelectedText, then sets the selection
        /// length back to 0 while SelectionStart stays moved. Example: a next line starting at 40,
        /// with the line after it starting at 52, gives the 11 characters 40 to 50, leaving out the
        /// "\n" at 51. When there is no line after that one, the rest of the text is returned.
        /// </summary>
        private string getNextLine(RichTextBox source, int startIndex)
        {
            int currentLine;
            int startPos = 0;
            int nextLine = 0;

            string retString = "";

            currentLine = source.GetLineFromCharIndex(startIndex);

            try
            {
                startPos = source.GetFirstCharIndexFromLine(currentLine + 1);
            }
            catch (Exception)
            {
                source.SelectionLength = (source.TextLength) - startIndex;

                retString = source.SelectedText.ToString();

                source.SelectionLength = 0;
                return retString;
            }

            try
            {
                nextLine = source.GetFirstCharIndexFromLine(currentLine + 2);
            }
            catch (Exception)
            {
                source.SelectionStart = startPos;
                source.SelectionLength = (source.TextLength) - startPos;

                retString = source.SelectedText.ToString();

                source.SelectionLength = 0;
                return retString;
            }

            // A negative index for the line after is also treated as no such line, and the rest of
            // the text is returned.
            if (nextLine < 0)
            {
                source.SelectionStart = startPos;
                source.SelectionLength = (source.TextLength) - startPos;

                retString = source.SelectedText.ToString();

                source.SelectionLength = 0;
                return retString;
            }
            else
            {
                source.SelectionStart = startPos;
                source.SelectionLength = nextLine - 1 - startPos;

                retString = source.SelectedText.ToString();

                source.SelectionLength = 0;
                return retString;
            }
        }

        /// <summary>
        /// Returns the name inside the first "[...]" found at or after startI that is not behind
        /// "//" on its line, and sets endIndex just past the "]". Otherwise it returns "-1" with
        /// endIndex 0. The text before "[" on the same line is gathered backwards into storeChar
        /// for that comment check.
        /// </summary>
        private string getBRSS(string source, int startI, ref int endIndex)
        {
            int sbIndex;
            int rbIndex;
            int commIndex;
            int iter;
            int decr;
            StringBuilder sb = new StringBuilder();

            // storeChar is as long as the whole source, so the backward copy cannot overrun it;
            // unused slots stay '\0' and don't affect the "//" search.
            char[] storeChar = new char[source.Length];

            if (source.Length > 0)
            {
                sbIndex = source.IndexOf("[", startI);
                if (sbIndex != -1)
                {
                    // Copies characters backwards, from just before "[" to the start of its line,
                    // so storeChar holds that text reversed. "//" reversed is still "//", so the
                    // IndexOf below finds the comment marker all the same.
                    decr = sbIndex - 1;
                    iter = 0;
                    while (decr >= 0)
                    {
                        source.CopyTo(decr, storeChar, iter, 1);
                        if ((storeChar[iter] == '\n') || (storeChar[iter] == '\r'))
                            break;
                        ++iter;
                        --decr;
                    }
                    commIndex = new string(storeChar).IndexOf("//");
                    rbIndex = source.IndexOf("]", sbIndex);
                    if ((sbIndex != -1) && (rbIndex != -1) && (commIndex == -1))
                    {
                        endIndex = rbIndex + 1;
                        sb.Append(source, sbIndex + 1, (rbIndex - sbIndex) - 1);
                    }
                    else if (rbIndex != -1)
                    {
                        // A "[...]" behind "//" is no header: the next one after it is returned.
                        return getBRSS(source, rbIndex + 1, ref endIndex);
                    }
                    else
                    {
                        endIndex = 0;
                        return ("-1");
                    }
                }
                else
                {
                    endIndex = 0;
                    return ("-1");
                }
            }
            // An empty source returns "" and leaves endIndex unchanged.
            return sb.ToString();
        }

        /// <summary>
        /// Reads one field out of a byte value by format code. Code 0 gives 1 for any positive
        /// value and 0 otherwise. Codes 0x40 to 0x4F are bit formats (the upper bound 80 is
        /// decimal, that is 0x50): a low nibble of 0 to 7 picks that bit, and 8 to F passes the
        /// value through. 0x81–0x8F and 0xA1–0xAF give the low nibble; 0x91–0x9F and 0xB1–0xBF give
        /// the value shifted right by 4. All other codes pass the value through, including exactly
        /// 0x80, 0x90, 0xA0 and 0xB0.
        /// </summary>
        private float getFormattedVal(float rawVal, int format)
        {
            float retVal = 0;
            if (format == 0)
            {
                if (rawVal > 0)
                {
                    retVal = 1;
                }
                else
                {
                    retVal = 0;
                }
            }
            else if (format > 0x3f && format < 80)
            {
                // Bit format
                if ((format & 0xF) < 8)
                {
                    // Example: format 0x43 with rawVal 12 (binary 1100) gives mask 8, and (12 & 8)
                    // >> 3 = 1.
                    int bitMask = 0x1;
                    for (int j = 0; j < (format & 0xf); j++)
                    {
                        bitMask <<= 1;
                    }
                    retVal = ((int)rawVal & bitMask) >> (format & 0xf);
                }
                else
                {
                    // xSP
                    retVal = rawVal;
                }
            }
            else if (format > 0x80 && format < 0x90)
            {
                // U-d-x
                retVal = (int)rawVal & 0xf;
            }
            else if (format > 0x90 && format < 0xa0)
            {
                // U-d-x>>
                retVal = (int)rawVal >> 0x4;
            }
            else if (format > 0xa0 && format < 0xb0)
            {
                // L-d-x
                retVal = (int)rawVal & 0xf;
            }
            else if (format > 0xb0 && format < 0xc0)
            {
                // L-d-x>>
                retVal = (int)rawVal >> 0x4;
            }
            else
            {
                // Default
                retVal = rawVal;
            }
            return retVal;
        }

        /// <summary>
        /// Does the reverse of getFormattedVal: puts rawVal into byteVal under the same format
        /// codes and ranges and returns the new byte. Bit formats set the bit only when rawVal is
        /// exactly 1 and clear it for any other value. Nibble formats need rawVal of 15 or less and
        /// return 0 otherwise, since retVal keeps its starting value. Format 0 and the pass-through
        /// codes return a 0/1 flag or rawVal and ignore byteVal.
        /// </summary>
        private float setFormattedVal(float rawVal, float byteVal, int format)
        {
            float retVal = 0;
            if (format == 0)
            {
                if (rawVal > 0)
                {
                    retVal = 1;
                }
                else
                {
                    retVal = 0;
                }
            }
            else if (format > 0x3f && format < 80)
            {
                // Bit format
                if ((format & 0xF) < 8)
                {
                    // Example: byteVal 0x12 with format 0x40 gives 0x13 for rawVal 1 and stays
                    // 0x12 for rawVal 0.
                    int bitMask = 0x1;
                    for (int j = 0; j < (format & 0xf); j++)
                    {
                        bitMask <<= 1;
                    }
                    if (rawVal == 1)
                    {
                        retVal = (int)byteVal | bitMask;
                    }
                    else
                    {
                        retVal = (int)byteVal & ~(bitMask);
                    }

                }
                else
                {
                    // xSP
                    retVal = rawVal;
                }
            }
            else if (format > 0x80 && format < 0x90)
            {
                // U-d-x
                if (rawVal <= 15)
                {
                    // Example with byteVal 0x3C and rawVal 5: format 0x81 replaces the low nibble
                    // and gives 0x35, while format 0x91 replaces the high nibble and gives 0x5C.
                    retVal = (((int)byteVal) & 0xF0) + rawVal;
                }
            }
            else if (format > 0x90 && format < 0xa0)
            {
                // U-d-x>>
                if (rawVal <= 15)
                {
                    retVal = (((((int)rawVal) << 4) + (((int)byteVal) & 0x0F)) & 0xff);
                }
            }
            else if (format > 0xa0 && format < 0xb0)
            {
                // L-d-x
                if (rawVal <= 15)
                {
                    retVal = (((int)byteVal) & 0xF0) + rawVal;
                }
            }
            else if (format > 0xb0 && format < 0xc0)
            {
                // L-d-x>>
                if (rawVal <= 15)
                {
                    retVal = ((((((int)rawVal) << 4) + (((int)byteVal) & 0x0F)) & 0xff));
                }
            }
            else
            {
                retVal = rawVal;
            }

            return retVal;
        }

        /// <summary>
        /// Counts lines that look like key-value entries. A line counts if it has no "//" and an
        /// "=" at index 2 or later, or if its "//" lies more than one character after "=". Example:
        /// "AB=5" counts, "K=5" does not, and "AB=5 //x" counts. A line with no "=" passes the
        /// second test whenever "//" is at index 1 or later.
        /// </summary>
        private int getNofLines(RichTextBox inRTB)
        {
            int commentIndex;
            int equalIndex;
            int lineCounter = 0;

            for (int i = 0; i <= inRTB.Lines.Length - 1; ++i)
            {
                inRTB.GetFirstCharIndexFromLine(i);
                commentIndex = inRTB.Lines[i].ToString().IndexOf("//");
                equalIndex = inRTB.Lines[i].ToString().IndexOf("=");

                if ((commentIndex == -1 && equalIndex > 1) || (commentIndex > (equalIndex + 1)))
                {
                    lineCounter++;
                }
            }
            return lineCounter;
        }

        // This function will return -1, if the loaded in file does not include "ProductFeat" section
        private int getLoadedFileProductFeatures()
        {
            // Walks every header in rtbSH.Text. Each "ProductFeat" section is parsed and shown in
            // LFtextBox, so the last one wins, and instanceCtr counts them. Unlike getFirst, it
            // makes no comparison with the connected device and reads no keys. sectionStart is set
            // back to 0 on both exits, so getFirst can start from the top.
            int instanceCtr = 0;

            GlobalVars.sectionStart = 0;
            // Each scan starts afresh: an earlier scan leaves sectionID at "-1".
            GlobalVars.sectionID = "";
            while (GlobalVars.sectionID != "-1")
            {
                if (GlobalVars.sectionStart > rtbSH.Text.Length)
                {
                    break;
                }

                GlobalVars.sectionID = getBRSS(rtbSH.Text, GlobalVars.sectionStart, ref GlobalVars.ei);
                if (GlobalVars.sectionID == "ProductFeat")
                {
                    // The parse result is kept in pfrStatus but not checked here.
                    GlobalVars.pfrStatus = parseProdFeats();
                    if (GlobalVars.prodSeriesTBW == TCX2)
                    {
                        GlobalVars.psTBW = "TCX2";
                        if (GlobalVars.prodTypeTBW == t_40863)
                        {
                            GlobalVars.ptTBW = "40863";
                        }
                        else if (GlobalVars.prodTypeTBW == t_14050)
                        {
                            GlobalVars.ptTBW = "14050";
                        }
                        else if (GlobalVars.prodTypeTBW == t_13343)
                        {
                            GlobalVars.ptTBW = "13343";
                        }
                        else
                            if (GlobalVars.prodTypeTBW == t_13060)
                            {
                                GlobalVars.ptTBW = "13060";
                            }
                            else
                                if (GlobalVars.prodTypeTBW == t_14273)
                                {
                                    GlobalVars.ptTBW = "14273";
                                }
                                else
                                    if (GlobalVars.prodTypeTBW == t_24261)
                                    {
                                        GlobalVars.ptTBW = "24261";
                                    }
                                    else
                                    {
                                        GlobalVars.ptTBW = "Unknown";
                                    }
                    }
                    else
                    {
                        GlobalVars.psTBW = "Unknown";
                    }

                    // Display device info
                    if (GlobalVars.prodFVTBW < 10)
                    {
                        LFtextBox.Text = GlobalVars.psTBW + "-" + GlobalVars.ptTBW + " V0." + GlobalVars.prodFVTBW.ToString() + " R" + GlobalVars.prodFRTBW;
                    }
                    else
                    {
                        LFtextBox.Text = GlobalVars.psTBW + "-" + GlobalVars.ptTBW + " V" + GlobalVars.prodFVTBW.ToString().Substring(0, 1) + "." + GlobalVars.prodFVTBW.ToString().Substring(1, 1) + " R" + GlobalVars.prodFRTBW;
                    }
                    ++instanceCtr;
                }

                if (GlobalVars.sectionID == "-1")
                {
                    break;
                }

                // sectionEnd is only used to find the line of the next header.
                if (getBRSS(rtbSH.Text, GlobalVars.ei, ref GlobalVars.sectionEnd) == "-1")
                    GlobalVars.sectionEnd = rtbSH.Text.Length;

                GlobalVars.sectionFirstLine = rtbSH.GetLineFromCharIndex(GlobalVars.ei);
                GlobalVars.sectionLastLine = rtbSH.GetLineFromCharIndex(GlobalVars.sectionEnd);
                GlobalVars.nofSelectionLines = GlobalVars.sectionLastLine - GlobalVars.sectionFirstLine;
                GlobalVars.sectionOffset = rtbSH.GetFirstCharIndexFromLine(GlobalVars.sectionLastLine);

                // Same advance as in getFirst: the scan moves to just before the line of the next
                // header, and always at least one character on.
                GlobalVars.sectionStart = Math.Max(GlobalVars.sectionOffset - 1, GlobalVars.sectionStart + 1);
            }
            // Without a product section, LFtextBox shows "Unknown" and -1 is returned.
            if (instanceCtr == 0)
            {
                LFtextBox.Text = "Unknown";
                GlobalVars.sectionStart = 0;
                return -1;
            }

            GlobalVars.sectionStart = 0;
            return 0;
        }

        #endregion // Private functions
    }
}

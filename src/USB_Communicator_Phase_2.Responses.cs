/*
 * Handles each reply frame from the device. It dispatches on cmdCode and on the flags that record
 * which operation is running, and it answers by sending the next frame through comm.WriteData with
 * responsePending set. Discovery runs from code 2, through DISCOVERY, to the parameter-count
 * replies that end with 0x10, and learns the product and the size of every section. It then starts
 * either a section-by-section read, which builds key lines in responseString until finishRead
 * closes it, or a write that reads each key back before writing it. Complex read and write
 * sequences wrap these steps in stage numbers that the code at the end of interpret advances, and
 * every call ends by clearing commandReady and restarting timer1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.IO.Ports;

namespace USB_COM_Phase_2
{
	public partial class USB_Communicator_Phase_2 : System.Windows.Forms.Form
	{
		/// <summary>
        /// Interprets commands received from GECO and handles
        /// those that require it.
        /// </summary>
        private int interpret(int cmdCode)
        {
            // interpret receives the command code of the latest reply, whose bytes are already in
            // GlobalVars.payload. The if/else chain picks exactly one handler, chosen by cmdCode
            // or by whichever operation flag is set first in the chain. The complex-sequence stage
            // code after the chain then runs in the same call. writeResult keeps the last result
            // of writeAll(3) in the write handler.
            int writeResult = 0;
            // funcSkipped is local, so it starts at 0 on every reply. Only the FU handler sets it,
            // for an item whose function flag has already been cleared, and while it is set no
            // read frame is sent for that reply.
            int funcSkipped = 0;
            // funcHeaderReady becomes 1 only when every function flag from 1 up to nofFU is still
            // set. That holds on the first FU reply of a read, so the [FU] header is printed once,
            // before any function has finished.
            int funcHeaderReady = 0;
            // Code 2 carries the product identification bytes. payload[1] gives the series,
            // payload[2] the type, and payload[3] and payload[4] the firmware version and
            // revision. The handler writes the file header, fills the connected-device display
            // and, for a known series, continues with discovery.
            if (cmdCode == 2)
            {
                // With discOnly nonzero, discovery only learns the device layout before a write,
                // so no text is produced. The product fields further down are still stored in both
                // cases.
                if (GlobalVars.discOnly == 0)
                {
                    // Setting Length to 0 empties the shared builder, so text left from an earlier
                    // operation does not end up in front of the new header.
                    responseString.Length = 0;
                    responseString.Append("// This is a configuration file created for Contoso products.\r\n");
                    // A stored creation date is reused so that the field stays the same across
                    // rewrites. An empty one falls back to the current time, formatted by
                    // DateTime's default conversion for the current culture.
                    if (GlobalVars.creationDateTime.Length != 0)
                        responseString.Append("// Creation Date: " + GlobalVars.
                                                        creationDateTime + "\r\n");
                    else
                        responseString.Append("// Creation Date: " + DateTime.Now + "\r\n");
                    // An empty creator still produces the line with a blank value, so the header
                    // always has the same set of lines in the same order.
                    if (GlobalVars.creatorUser.Length != 0)
                        responseString.Append("// Created by: " + GlobalVars.
                                                    creatorUser + "\r\n\r\n");
                    else
                        responseString.Append("// Created by: \r\n\r\n");
                    // Last Modified always takes the current time, unlike the creation date above.
                    // The modifier line is always written with an empty value.
                    responseString.Append("// Last Modified: " + DateTime.Now + "\r\n");
                    responseString.Append("// Last Modification by: \r\n");
                    // The three application fields are read from the form's text boxes at the
                    // moment this reply is handled, so whatever they hold then goes into the file.
                    if (appInfoNameTextBox.Text.Length != 0)
                        responseString.Append("// Application Name: " + appInfoNameTextBox.
                                                                    Text + "\r\n");
                    else
                        responseString.Append("// Application Name: \r\n");
                    if (appInfoNumberTextBox.Text.Length != 0)
                        responseString.Append("// Application Number: " + appInfoNumberTextBox.
                                                                    Text + "\r\n");
                    else
                        responseString.Append("// Application Number: \r\n");
                    if (appInfoDescTextBox.Text.Length != 0)
                        responseString.Append("// Application Description: " + appInfoDescTextBox.
                                                                    Text + "\r\n\r\n");
                    else
                        responseString.Append("// Application Description: \r\n\r\n");
                    // The banner lines fence the changelog block. Only the text between them is
                    // taken from changelogSubString.
                    responseString.Append("//*****************************************************************************\r\n");
                    responseString.Append("//******* Do not write any changelog outside of this designated section *******\r\n");
                    responseString.Append("//*****************************************************************************\r\n");
                    responseString.Append("// Changelog:\r\n");
                    // An empty changelog still gets a single "// " line, so the fenced block is
                    // never empty.
                    if (GlobalVars.changelogSubString.Length != 0)
                    {
                        // The position of the first CRLF is stored in iofChangeLogSubStringCRLF
                        // and decides whether line endings are widened.
                        iofChangeLogSubStringCRLF = GlobalVars.changelogSubString.
                                                                                    IndexOf("\r\n");
                        // Only text with no CRLF at all is converted, turning every LF into CRLF,
                        // so "a\nb" becomes "a\r\nb". Text that already holds one CRLF is left
                        // unchanged. The converted text is stored back into GlobalVars, so later
                        // header builds find CRLF already present.
                        if (iofChangeLogSubStringCRLF == -1)
                            GlobalVars.changelogSubString = GlobalVars.changelogSubString
                                                .Replace("\n", "\r\n");
                        responseString.Append(GlobalVars.changelogSubString);
                    }
                    else
                        responseString.Append("// \r\n");
                    responseString.Append("//*****************************************************************************\r\n\r\n");
                    responseString.Append("// In the following section, there are read only values, manual writes to these\r\n");
                    responseString.Append("// locations are ignored\r\n");
                    // Everything printed under [ProductFeat] comes straight from the reply
                    // payload. The header text announces these values as read-only.
                    responseString.Append("[ProductFeat]\r\n");
                }
                // Payload byte 1 equal to 63 marks the only product series this code names.
                // prodSeriesActual set to TCX2 is what allows discovery to continue further down.
                if (GlobalVars.payload[1] == 63)
                {
                    // The Prod_Series text line is written only outside discovery-only runs, while
                    // prodSeriesActual is set in both cases.
                    if (GlobalVars.discOnly == 0)
                        responseString.Append("Prod_Series = TCX2\r\n");
                    GlobalVars.prodSeriesActual = TCX2;
                }
                else
                {
                    if (GlobalVars.discOnly == 0)
                        responseString.Append("Prod_Series = Unknown\r\n");
                    // Zero marks an unknown series. The check at the end of this handler uses it
                    // to skip discovery, so an unknown device gets the header and firmware lines
                    // but no section data.
                    GlobalVars.prodSeriesActual = 0;
                }
                if (GlobalVars.prodSeriesActual == TCX2)
                {
                    if (GlobalVars.discOnly == 0)
                    {
                        // payload[2] is compared with the six type constants in turn, and the text
                        // written is the digits in the matching constant's name. A value that
                        // matches none of them is written as Unknown.
                        if (GlobalVars.payload[2] == t_40863)
                        {
                            responseString.Append("Prod_Type = 40863\r\n");
                        }
                        else if (GlobalVars.payload[2] == t_14050)
                        {
                            responseString.Append("Prod_Type = 14050\r\n");
                        }
                        else if (GlobalVars.payload[2] == t_13343)
                        {
                            responseString.Append("Prod_Type = 13343\r\n");
                        }
                        else if (GlobalVars.payload[2] == t_13060)
                        {
                            responseString.Append("Prod_Type = 13060\r\n");
                        }
                        else if (GlobalVars.payload[2] == t_14273)
                        {
                            responseString.Append("Prod_Type = 14273\r\n");
                        }
                        else if (GlobalVars.payload[2] == t_24261)
                        {
                            responseString.Append("Prod_Type = 24261\r\n");
                        }
                        else if (GlobalVars.discOnly == 0)
                            responseString.Append("Prod_Type = Unknown\r\n");
                    }
                    // The raw type byte is stored even when it matches no constant. ptActual below
                    // then becomes "Unknown" for it.
                    GlobalVars.prodTypeActual = GlobalVars.payload[2];
                }  
                if (GlobalVars.discOnly == 0)
                {
                    // Version and revision are written as plain decimal bytes. For example,
                    // payload[3] of 12 and payload[4] of 3 give "FW_ver = 12" and "FW_rev = 3".
                    responseString.Append("FW_ver = " + GlobalVars.payload[3].ToString() + "\r\n");
                    responseString.Append("FW_rev = " + GlobalVars.payload[4].ToString() + "\r\n");
                }
                    // These two fields are stored whatever the series, so the display string below
                    // always carries firmware numbers.
                    GlobalVars.prodFVActual = GlobalVars.payload[3];
                    GlobalVars.prodFRActual = GlobalVars.payload[4];
                if (GlobalVars.prodSeriesActual == TCX2)
                {
                    // psActual and ptActual are the text forms used in the connected-device
                    // string. ptActual is assigned only inside this series branch, so for an
                    // unknown series it keeps the value it held before this reply.
                    GlobalVars.psActual = "TCX2";
                    if (GlobalVars.prodTypeActual == t_40863)
                        GlobalVars.ptActual = "40863";
                    else if (GlobalVars.prodTypeActual == t_14050)
                        GlobalVars.ptActual = "14050";
                    else if (GlobalVars.prodTypeActual == t_13343)
                        GlobalVars.ptActual = "13343";
                    else if (GlobalVars.prodTypeActual == t_13060)
                        GlobalVars.ptActual = "13060";
                    else if (GlobalVars.prodTypeActual == t_14273)
                        GlobalVars.ptActual = "14273";
                    else if (GlobalVars.prodTypeActual == t_24261)
                        GlobalVars.ptActual = "24261";
                    else
                        GlobalVars.ptActual = "Unknown";
                }
                else
                    GlobalVars.psActual = "Unknown";
                // A version byte below 10 is shown as "V0.x". From 10 upwards its first two
                // decimal digits are split around a dot. For example, version 7 with revision 3
                // shows "V0.7 R3", and 12 shows "V1.2". A three-digit byte such as 105 shows only
                // its first two digits, "V1.0".
                if (GlobalVars.prodFVActual < 10)
                {
                    CDtextBox.Text = GlobalVars.psActual + "-" + GlobalVars.ptActual + " V0."
                        + GlobalVars.prodFVActual.ToString() + " R" + GlobalVars.prodFRActual;
                }
                else
                {
                    CDtextBox.Text = GlobalVars.psActual + "-" + GlobalVars.ptActual + " V"
                        + GlobalVars.prodFVActual.ToString().Substring(0, 1) + "."
                        + GlobalVars.prodFVActual.ToString().Substring(1, 1) + " R" + GlobalVars.prodFRActual;
                }
                
                // The visibility check avoids rewriting the property once the label is already
                // shown. After this, the label always mirrors CDtextBox.
                if (userModeConnectedDeviceLabel.Visible == false) userModeConnectedDeviceLabel.Visible = true;
                userModeConnectedDeviceLabel.Text = "Connected Device: " + CDtextBox.Text;

                // Only a recognised series continues with discoverAll(1). Series 0 stops after the
                // display has been updated, and no section data is read.
                if (GlobalVars.prodSeriesActual != 0)
                {
                    discoverAll(1);
                }
            }

            else if (cmdCode == DISCOVERY)
            {
                // The DISCOVERY reply packs item counts into 4-bit nibbles, so each count is 0 to
                // 15. payload[1]'s low nibble is LP. payload[2] holds UI low and BI high,
                // payload[3]'s low nibble is VI, payload[4] holds AO low and DO high, payload[5]
                // holds FL low and FO high, payload[6] holds FU low and AL high, and payload[7]
                // holds ST low and TS high. For example, payload[2] of 0x35 gives UI 5 and BI 3.
                nofUI = (byte)(GlobalVars.payload[2] & 0x0F);
                if (GlobalVars.discOnly == 0)
                    responseString.Append("UI = " + nofUI.ToString() + "\t\t// # of Universal Inputs\r\n");
                nofVI = (byte)(GlobalVars.payload[3] & 0x0F);
                if (GlobalVars.discOnly == 0)
                    responseString.Append("VI = " + nofVI.ToString() + "\t\t// # of Virtual Inputs\r\n");
                nofBI = (byte)((GlobalVars.payload[2] & 0xF0) >> 4);
                if (GlobalVars.discOnly == 0) 
                    responseString.Append("BI = " + nofBI.ToString() + "\t\t// # of Binary Inputs\r\n");
                // nofPI is not taken from this reply. The PI line prints whatever value the field
                // already holds.
                if (GlobalVars.discOnly == 0) 
                    responseString.Append("PI = " + nofPI.ToString() + "\t\t// # of Passive Inputs\r\n");
                nofLP = (byte)(GlobalVars.payload[1] & 0x0F);
                if (GlobalVars.discOnly == 0) 
                    responseString.Append("LP = " + nofLP.ToString() + "\t\t// # of control loops\r\n");
                nofAO = (byte)(GlobalVars.payload[4] & 0x0F);
                if (GlobalVars.discOnly == 0) 
                    responseString.Append("AO = " + nofAO.ToString() + "\t\t// # of Analog Outputs\r\n");
                nofDO = (byte)((GlobalVars.payload[4] & 0xF0) >> 4);
                if (GlobalVars.discOnly == 0) 
                    responseString.Append("DO = " + nofDO.ToString() + "\t\t// # of Binary Outputs\r\n");
                nofFO = (byte)((GlobalVars.payload[5] & 0xF0) >> 4);
                if (GlobalVars.discOnly == 0) 
                    responseString.Append("FO = " + nofFO.ToString() + "\t\t// # of Fan outputs\r\n");
                nofFL = (byte)(GlobalVars.payload[5] & 0x0F);
                if (GlobalVars.discOnly == 0) 
                    responseString.Append("FL = " + nofFL.ToString() + "\t\t// # of Floating Outputs\r\n");
                nofAL = (byte)((GlobalVars.payload[6] & 0xF0) >> 4);
                if (GlobalVars.discOnly == 0) 
                    responseString.Append("AL = " + nofAL.ToString() + "\t\t// # of Alarms\r\n");
                nofFU = (byte)(GlobalVars.payload[6] & 0x0F);
                if (GlobalVars.discOnly == 0) 
                    responseString.Append("FU = " + nofFU.ToString() + "\t\t// # of Auxiliary Functions\r\n");
                nofTS = (byte)((GlobalVars.payload[7] & 0xF0) >> 4);
                if (GlobalVars.discOnly == 0) 
                    responseString.Append("TS = " + nofTS.ToString() +"\t\t// # of Time Schedules\r\n");
                nofST = (byte)(GlobalVars.payload[7] & 0x0F);
                if (GlobalVars.discOnly == 0) 
                    responseString.Append("ST = " + nofST.ToString() + "\t\t// # of Switching Times per Time Schedule\r\n");
                // nofCSpar is fixed at 1 here rather than read from the device, and the CS section
                // is read with a single frame.
                nofCSpar = 1;

                //Setting runtime read commands - part (1)
                readCommandsDiscovery.Add("01 08 03 90 01 00");
                // The frames queued here are later sent by discoverAll, and their replies arrive
                // in the discoverAllInProgress branch below. There the last payload byte of each
                // reply becomes that section's parameter count. Each Exec flag set alongside a
                // frame lets the matching read handler accept replies, and the handler clears the
                // flag when its section is done.
                readCommandsDiscovery.Add("01 08 03 94 01 00");
                uiExec = 1;
                // The alarm frame is queued only when the device has alarms. With nofAL at 0,
                // alarmExec is left as it was, and the UI read later jumps straight to loops.
                if (nofAL > 0)
                {
                    readCommandsDiscovery.Add("01 08 03 95 01 00");
                    alarmExec = 1;
                }
                // The loop frame and loopExec are set unconditionally, even when nofLP is 0.
                readCommandsDiscovery.Add("01 08 03 92 01 00");
                loopExec = 1;
                // AO, FO and DO frames are queued only for outputs the device reports, in that
                // order, which matches the order in which the read later visits those sections.
                if (nofAO > 0)
                {
                    readCommandsDiscovery.Add("01 08 03 97 01 00");
                    aoExec = 1;
                }
                if (nofFO > 0)
                {
                    readCommandsDiscovery.Add("01 08 03 98 01 00");
                    fanExec = 1;
                }
                if (nofDO > 0)
                {
                    readCommandsDiscovery.Add("01 08 03 99 01 00");
                    doExec = 1;
                }
                if (nofFU > 0)
                {
                    // Each function gets its own frame because functions can have different
                    // parameter counts, kept in nofFU1par to nofFU8par. The item number follows a
                    // single "0", so function 3 gives "01 08 03 96 03 00". Only eight function
                    // flags exist, so for counts above 8 the extra frames are queued without
                    // setting a flag.
                    for (int i = 0; i < nofFU; i++)
                    {
                        readCommandsDiscovery.Add("01 08 03 96 0" + (i + 1).ToString() + " 00");
                        if ((i + 1) == 1)
                            func1Exec = 1;
                        else if ((i + 1) == 2)
                            func2Exec = 1;
                        else if ((i + 1) == 3)
                            func3Exec = 1;
                        else if ((i + 1) == 4)
                            func4Exec = 1;
                        else if ((i + 1) == 5)
                            func5Exec = 1;
                        else if ((i + 1) == 6)
                            func6Exec = 1;
                        else if ((i + 1) == 7)
                            func7Exec = 1;
                        else if ((i + 1) == 8)
                            func8Exec = 1;
                    }
                }
                
                // The time-schedule frame is queued only when TS is nonzero, which is also the
                // condition the CO handler checks before moving on to TS.
                if (nofTS > 0)
                {
                    readCommandsDiscovery.Add("01 08 03 91 01 00");
                    tsExec = 1;
                }
                // The CO frame is always queued. "01 08 01 10" always comes last, and its reply,
                // code 0x10, is what ends discovery in the branch below.
                readCommandsDiscovery.Add("01 08 03 9A 01 00");
                coExec = 1;
                readCommandsDiscovery.Add("01 08 01 10");
                stExec = 1;
                // In a live runtime read (rtbShow 1), the header and [ProductFeat] text built so
                // far is moved into the hidden editor rtbSH now. responseString is emptied so that
                // the sections appended later follow it, and pBarExtraValue restarts at 0.
                if (GlobalVars.discOnly == 0)
                {
                    if ((readRuntimeInProgress == 1) && (rtbShow == 1))
                    {
                        rtbSH.Text = responseString.ToString();
                        responseString.Length = 0;
                        GlobalVars.pBarExtraValue = 0;
                    }
                }

                //Set progress bar to initial state
                if ((readComplexInProgress == 0) && 
                    (writeComplexInProgress == 0))
                {
                    // Only a standalone operation resets the progress bars here. Inside a complex
                    // sequence they keep the values reached in earlier stages.
                    progressBar.Value = 0;
                    userProgressBar.Value = 0;
                }

                // Every later count reply calls discoverAll(2) again from the end of the next
                // branch, as long as discoverAllInProgress is 1 and readError is 0.
                discoverAll(2); //Send next command
            }
            else if (discoverAllInProgress == 1)
            {
                // Each count reply carries its section's parameter count in the last payload byte,
                // at payloadLen - 1. For example, a UI reply ending in 8 means each universal
                // input has 8 parameters, so the UI read later asks for indexes 0 to 7 per input.
                if (cmdCode == prUP)
                {
                    nofUPpar = GlobalVars.payload[GlobalVars.payloadLen - 1];
                }
                else if (cmdCode == prUI)
                {
                    nofUIpar = GlobalVars.payload[GlobalVars.payloadLen - 1];
                }
                else if (cmdCode == prAL)
                {
                    nofALpar = GlobalVars.payload[GlobalVars.payloadLen - 1];
                }
                else if (cmdCode == prLP)
                {
                    nofLPpar = GlobalVars.payload[GlobalVars.payloadLen - 1];
                }
                else if (cmdCode == prAO)
                {
                    nofAOpar = GlobalVars.payload[GlobalVars.payloadLen - 1];
                }
                else if (cmdCode == prFO)
                {
                    nofFOpar = GlobalVars.payload[GlobalVars.payloadLen - 1];
                }
                else if (cmdCode == prDO)
                {
                    nofDOpar = GlobalVars.payload[GlobalVars.payloadLen - 1];
                }
                else if (cmdCode == prFU)
                {
                    // FU count replies are told apart by payload[1], the function number, so each
                    // function's count lands in its own field. A number outside 1 to 8 is ignored.
                    if (GlobalVars.payload[1] == 1)
                    {
                        nofFU1par = GlobalVars.payload[GlobalVars.payloadLen - 1];
                    }
                    else if (GlobalVars.payload[1] == 2)
                    {
                        nofFU2par = GlobalVars.payload[GlobalVars.payloadLen - 1];
                    }
                    else if (GlobalVars.payload[1] == 3)
                    {
                        nofFU3par = GlobalVars.payload[GlobalVars.payloadLen - 1];
                    }
                    else if (GlobalVars.payload[1] == 4)
                    {
                        nofFU4par = GlobalVars.payload[GlobalVars.payloadLen - 1];
                    }
                    else if (GlobalVars.payload[1] == 5)
                    {
                        nofFU5par = GlobalVars.payload[GlobalVars.payloadLen - 1];
                    }
                    else if (GlobalVars.payload[1] == 6)
                    {
                        nofFU6par = GlobalVars.payload[GlobalVars.payloadLen - 1];
                    }
                    else if (GlobalVars.payload[1] == 7)
                    {
                        nofFU7par = GlobalVars.payload[GlobalVars.payloadLen - 1];
                    }
                    else if (GlobalVars.payload[1] == 8)
                    {
                        nofFU8par = GlobalVars.payload[GlobalVars.payloadLen - 1];
                    }
                }
                else if (cmdCode == prTS)
                {
                    nofTSpar = GlobalVars.payload[GlobalVars.payloadLen - 1];
                }
                else if (cmdCode == prCO)
                {
                    nofCOpar = GlobalVars.payload[GlobalVars.payloadLen - 1];
                }
                else if (cmdCode == 0x10)
                {
                    //discover ends here
                    discoverAllInProgress = 0;

                    // With discOnly at 0, discovery leads into a read of every section. Otherwise
                    // it was the preamble of a write, and the else branch starts writing the
                    // editor text.
                    if (GlobalVars.discOnly == 0)
                    {
                        readAllInProgress = 1;
                        readCommandsIndex = 1; //first read command already given in previous step
                        // The progress maximum is the number of parameters to read plus a fixed
                        // 46. UI, AL, LP, AO, FO, DO and TS each add items times parameters per
                        // item, while UP, CO and each function add their count once. For example,
                        // nofUPpar 10, two UIs of 8 parameters, one loop of 6 and nofCOpar 5, with
                        // everything else 0, give 10 + 16 + 6 + 5 + 46 = 83.
                        if ((readComplexInProgress == 0) && (writeComplexInProgress == 0))
                        {
                            GlobalVars.pBarMaxValue = nofUPpar + (nofUI * nofUIpar) + 
                                                    (nofAL * nofALpar) + (nofLP * nofLPpar) +
                                                    (nofAO * nofAOpar) + (nofFO * nofFOpar) +
                                                    (nofDO * nofDOpar) + nofFU1par + nofFU2par +
                                                    nofFU3par + nofFU4par + nofFU5par + nofFU6par +
                                                    nofFU7par + nofFU8par + nofCOpar + 
                                                    (nofTS * nofTSpar) + 46;
                            progressBar.Maximum = GlobalVars.pBarMaxValue;
                            userProgressBar.Maximum = GlobalVars.pBarMaxValue;
                        }
                        else if ((readComplexInProgress == 1) && (readComplexStage < 2))
                        {
                            // In a complex read before stage 2, the fixed part is 62 and the total
                            // is multiplied by 4 so that one maximum spans the whole sequence.
                            // With the counts above this gives (37 + 62) × 4 = 396, and
                            // pBarMaxValue takes the product.
                            GlobalVars.pBarMaxValue = nofUPpar + (nofUI * nofUIpar) +
                                        (nofAL * nofALpar) + (nofLP * nofLPpar) +
                                        (nofAO * nofAOpar) + (nofFO * nofFOpar) +
                                        (nofDO * nofDOpar) + nofFU1par + nofFU2par +
                                        nofFU3par + nofFU4par + nofFU5par + nofFU6par +
                                        nofFU7par + nofFU8par + nofCOpar +
                                        (nofTS * nofTSpar) + 62;
                            progressBar.Maximum = GlobalVars.pBarMaxValue * 4;
                            userProgressBar.Maximum = GlobalVars.pBarMaxValue * 4;
                            GlobalVars.pBarMaxValue = progressBar.Maximum;
                        }
                        else if ((writeComplexInProgress == 1) && (writeComplexStage < 2))
                        {
                            // A complex write before stage 2 uses the same sum times 5, which
                            // gives 495 for the same counts. Discoveries in later stages match
                            // none of these conditions and keep the maximum set earlier.
                            GlobalVars.pBarMaxValue = nofUPpar + (nofUI * nofUIpar) +
                                        (nofAL * nofALpar) + (nofLP * nofLPpar) +
                                        (nofAO * nofAOpar) + (nofFO * nofFOpar) +
                                        (nofDO * nofDOpar) + nofFU1par + nofFU2par +
                                        nofFU3par + nofFU4par + nofFU5par + nofFU6par +
                                        nofFU7par + nofFU8par + nofCOpar +
                                        (nofTS * nofTSpar) + 62;
                            progressBar.Maximum = GlobalVars.pBarMaxValue * 5;
                            userProgressBar.Maximum = GlobalVars.pBarMaxValue * 5;
                            GlobalVars.pBarMaxValue = progressBar.Maximum;
                        }

                        // The status names the memory being read. It says Runtime unless a complex
                        // read is in stage 4 (the read of a copied slot) and no complex write is
                        // in stage 1. In that case cboST index 1 gives Default and index 2 or more
                        // gives the external slot nofExtMemSlot. The same choice is repeated each
                        // time a section finishes below.
                        if (readRuntimeInProgress == 1)
                        {
                            if ((readComplexStage != 4) ||
                                (writeComplexStage == 1))
                            {
                                statusTextBox.Text = "Reading Runtime Mem. CSs";
                            }
                            else if (cboST.SelectedIndex == 1)
                            {
                                statusTextBox.Text = "Reading Default Mem. CSs";
                            }
                            else if (cboST.SelectedIndex >= 2)
                            {
                                statusTextBox.Text = "Reading Ext. Mem. " +
                                    nofExtMemSlot.ToString() + " CSs";
                            }
                        }
                        else if (readDefaultInProgress == 1)
                        {
                            statusTextBox.Text = "Reading Default Mem. CSs";
                        }
                        else if (readExtMemInProgress == 1)
                        {
                            statusTextBox.Text = "Reading Ext. Mem. " +
                                nofExtMemSlot.ToString() + " CSs";
                        }
                        // userStatusValueLabel copies statusTextBox everywhere in this code, so
                        // the user tab shows the same status as the main view.
                        userStatusValueLabel.Text = statusTextBox.Text;
                        // Clearing headerPrinted lets the CS handler print its header on the first
                        // reply.
                        headerPrinted = 0;
                        // The read always begins with the CS value, requested by the 9C 01 frame.
                        // Its reply comes back as prSP with payload[1] equal to 1, and the read
                        // branch handles it before moving on to UP.
                        comm.WriteData("01 08 03 9C 01 00");
                        responsePending = 1; //runtime set command
                    }
                    else
                    {
                        // discOnly is cleared here so that the next discovery produces text again.
                        GlobalVars.discOnly = 0;
                        //Set progress bar to initial state
                        if ((readComplexInProgress == 0) && 
                            (writeComplexInProgress == 0))
                        {
                            progressBar.Value = 0;
                            userProgressBar.Value = 0;
                        }
                        
                        // responsePending is cleared before getFirst, so no reply is waited for
                        // unless a frame is actually sent below.
                        responsePending = 0;
                        writeAllInProgress = 1;

                        // sectionStart is reset to 0 before getFirst picks the first key to write.
                        GlobalVars.sectionStart = 0;

                        // getFirst's result drives the branches below. 1 starts the first key,
                        // each named negative code stops the write with its own status, and the
                        // final else covers any other value.
                        GlobalVars.wrStatus = getFirst();

                        if (GlobalVars.wrStatus == 1)
                        {
                            // With noWrite set, a first key was found but no frame is sent and the
                            // operation stays idle. noWrite is reset to 0 at the end of this
                            // branch either way.
                            if (GlobalVars.noWrite == 0)
                            {
                                // A standalone write doubles the current maximum. Inside a complex
                                // sequence, the maximum set by the earlier discovery is kept as it
                                // is.
                                if ((readComplexInProgress == 0) && 
                                    (writeComplexInProgress == 0))
                                {
                                    progressBar.Maximum = GlobalVars.pBarMaxValue * 2;
                                    userProgressBar.Maximum = progressBar.Maximum;
                                }
                                GlobalVars.pBarMaxValue = progressBar.Maximum;
                                // sectionID holds the section of the key found by getFirst, so the
                                // status reads, for example, "Writing UPs in progress".
                                statusTextBox.Text = "Writing " + GlobalVars.sectionID + "s in progress";
                                userStatusValueLabel.Text = statusTextBox.Text;
                                statusTextBox.BackColor = Color.Yellow;
                                // Each key is written in two steps. With rbwInProgress set, the
                                // next reply goes to the readback branch, which builds the write
                                // frame, and the reply to that write returns to the
                                // writeAllInProgress branch. writeAllInProgress is cleared here so
                                // the readback reply is not taken for a write reply.
                                rbwInProgress = 1;
                                writeAllInProgress = 0;

                                StringBuilder sb = new StringBuilder();

                                // A set-point key, marked by one of the xLSP, xASP, xFSP or xDSP
                                // flags, is read back through the 9C frame. The frame carries the
                                // type byte 02 to 05 and keyIterNum as two upper-case hex digits.
                                if (xLSPflag == 1)
                                {
                                    sb.Append("01 08 03 9C 02 " + GlobalVars.keyIterNum.ToString("X2"));
                                }
                                else if (xASPflag == 1)
                                {
                                    sb.Append("01 08 03 9C 03 " + GlobalVars.keyIterNum.ToString("X2"));
                                }
                                else if (xFSPflag == 1)
                                {
                                    sb.Append("01 08 03 9C 04 " + GlobalVars.keyIterNum.ToString("X2"));
                                }
                                else if (xDSPflag == 1)
                                {
                                    sb.Append("01 08 03 9C 05 " + GlobalVars.keyIterNum.ToString("X2"));
                                }
                                else
                                {
                                    // Other keys use "01 08 03", then the section code minus 16 in
                                    // hex, then keyIterNum and keyParNum padded to two digits. For
                                    // example, a section code of 0xA4 with keyIterNum 2 and
                                    // keyParNum 11 gives "01 08 03 94 02 0b". Convert.ToString
                                    // with base 16 gives lower-case digits, and only the section
                                    // byte is upper-cased.
                                    sb.Append("01 08 03 ");
                                    // For UP, CO and CS keys, keyIterNum is raised by one only
                                    // while the frame is built and lowered again after sending.
                                    // The frame therefore carries a number one higher than the
                                    // stored index.
                                    if ((GlobalVars.sectionID == "UP") || (GlobalVars.sectionID == "CO") ||
                                        (GlobalVars.sectionID == "CS"))
                                        GlobalVars.keyIterNum++;
                                    // useOPSTT is set when the first key to be written belongs to
                                    // the CS section.
                                    if (GlobalVars.sectionID == "CS")  //On/Off Status
                                        useOPSTT = 1;
                                    // getSectionID maps the section name to the code used by the
                                    // write frame. Subtracting 16 gives the code used for reading
                                    // the same section back, so a code of 0xA2 is read back with
                                    // 92.
                                    sb.Append(Convert.ToString(getSectionID(GlobalVars.sectionID) - 16, 16).ToUpper() + " ");

                                    if (GlobalVars.keyIterNum < 16)
                                        sb.Append("0" + Convert.ToString(GlobalVars.keyIterNum, 16) + " ");
                                    else
                                        sb.Append(Convert.ToString(GlobalVars.keyIterNum, 16) + " ");
                                    if (GlobalVars.keyParNum < 16)
                                        sb.Append("0" + Convert.ToString(GlobalVars.keyParNum, 16));
                                    else
                                        sb.Append(Convert.ToString(GlobalVars.keyParNum, 16));
                                }
                                // Blocks the calling thread for 200 ms before the first readback
                                // frame goes out.
                                Thread.Sleep(200);
                                comm.WriteData(sb.ToString());
                                responsePending = 1;

                                if ((GlobalVars.sectionID == "UP") || (GlobalVars.sectionID == "CO") ||
                                        (GlobalVars.sectionID == "CS"))
                                        GlobalVars.keyIterNum--;
                            }
                        }
                        else
                        {
                            // Every code that stops the write clears both flags, and restores
                            // CO/OS only when no complex sequence is running. A write-complex
                            // sequence goes on to stage 6, which writes the runtime backup back.
                            if (GlobalVars.wrStatus == -2)
                            {   
                                // -2 and -3 are handled identically: the write flags are cleared
                                // and, outside a complex sequence, CO/OS is restored. No status
                                // text is set for them.
                                discoverAllInProgress = 0;
                                writeAllInProgress = 0;
                                if ((readComplexInProgress == 0) && 
                                    (writeComplexInProgress == 0))
                                {
                                    restoreCOOS();
                                }
                            }
                            else if (GlobalVars.wrStatus == -3)
                            {
                                discoverAllInProgress = 0;
                                writeAllInProgress = 0;
                                if ((readComplexInProgress == 0) && 
                                    (writeComplexInProgress == 0))
                                {
                                    restoreCOOS(); 
                                }
                            }
                            else if (GlobalVars.wrStatus == -4)
                            {
                                discoverAllInProgress = 0;
                                writeAllInProgress = 0;
                                if ((readComplexInProgress == 0) &&
                                    (writeComplexInProgress == 0))
                                {
                                    restoreCOOS();
                                }
                                // For -4, the "No valid sections found" status and the unlocked
                                // editor appear only when GlobalVars.ei is 0. Otherwise the status
                                // is left as it was.
                                if (GlobalVars.ei == 0)
                                {
                                    rtb.ReadOnly = false;
                                    statusTextBox.Text = "No valid sections found";
                                    userStatusValueLabel.Text = statusTextBox.Text;
                                    statusTextBox.BackColor = Color.OrangeRed;
                                }
                            }
                            else if (GlobalVars.wrStatus == -5)
                            {
                                // -5 also disables processWriteBtn, so the same text cannot be
                                // written again until another path enables it. The editor is
                                // unlocked for changes.
                                discoverAllInProgress = 0;
                                writeAllInProgress = 0;
                                statusTextBox.Text = "Incompatibility detected";
                                userStatusValueLabel.Text = statusTextBox.Text;
                                statusTextBox.BackColor = Color.OrangeRed;
                                processWriteBtn.Enabled = false;
                                if ((readComplexInProgress == 0) && 
                                    (writeComplexInProgress == 0))
                                {
                                    restoreCOOS();
                                }
                                rtb.ReadOnly = false;
                            }
                            else if (GlobalVars.wrStatus == -6)//user says no to write section
                            {
                                // -6 is the result when the user declines to write an incompatible
                                // section. The status turns yellow rather than orange-red, and
                                // processWriteBtn stays as it was.
                                discoverAllInProgress = 0;
                                writeAllInProgress = 0;
                                statusTextBox.Text = "Incompatible write aborted";
                                userStatusValueLabel.Text = statusTextBox.Text;
                                statusTextBox.BackColor = Color.Yellow;
                                if ((readComplexInProgress == 0) && 
                                    (writeComplexInProgress == 0))
                                {
                                    restoreCOOS();
                                }
                            }
                            else if (GlobalVars.wrStatus == -100)
                            {
                                // -100 means getFirst found no section header at all. The editor
                                // is unlocked so that text can be added.
                                discoverAllInProgress = 0;
                                writeAllInProgress = 0;
                                statusTextBox.Text = "No Sections found";
                                userStatusValueLabel.Text = statusTextBox.Text;
                                statusTextBox.BackColor = Color.Yellow;
                                if ((readComplexInProgress == 0) && 
                                    (writeComplexInProgress == 0))
                                {
                                    restoreCOOS();
                                }
                                rtb.ReadOnly = false;
                            }
                            else
                            {
                                // Any code not listed is reported as "No valid Key-Value pairs"
                                // and also disables processWriteBtn.
                                writeAllInProgress = 0;
                                statusTextBox.Text = "No valid Key-Value pairs";
                                userStatusValueLabel.Text = statusTextBox.Text;
                                statusTextBox.BackColor = Color.OrangeRed;
                                processWriteBtn.Enabled = false;
                                if ((readComplexInProgress == 0) && 
                                    (writeComplexInProgress == 0))
                                {
                                    restoreCOOS();
                                }
                                rtb.ReadOnly = false;
                            }
                            if (writeComplexInProgress == 1)
                            {
                                writeComplexStage = 6;
                                writeComplexStageExecuted = 0;
                            }
                            // Outside a complex write, the bars go back to 0 of 10000, the neutral
                            // range used when nothing is running.
                            if (writeComplexInProgress == 0)
                            {
                                progressBar.Value = 0;
                                userProgressBar.Value = 0;
                                progressBar.Maximum = 10000;
                                userProgressBar.Maximum = 10000;
                            }
                            // The controls that were disabled for the operation are enabled again
                            // and inProgress is cleared, so the user can start another operation.
                            fileOpenBtn.Enabled = true;
                            fileSaveBtn.Enabled = true;
                            fileSaveAsBtn.Enabled = true;
                            quitBtn.Enabled = true;
                            processReadBtn.Enabled = true;
                            userModeReadBtn.Enabled = true;
                            userModeWriteBtn.Enabled = true;
                            GlobalVars.inProgress = 0;
                            cboST.Enabled = true;
                        }
                        // noWrite is cleared whether or not getFirst succeeded, so it only affects
                        // the write that was just prepared.
                        GlobalVars.noWrite = 0;
                    }
                }
                // After any count reply the next discovery frame is sent. The 0x10 reply has
                // already cleared discoverAllInProgress, and a nonzero readError also holds
                // discovery back.
                if ((readError == 0) && (discoverAllInProgress == 1))
                {
                    discoverAll(2);
                }
            }
            else if (cmdCode == MC)
            {
                // A memory-copy reply is acted on only in the stage that sent the copy frame:
                // stage 3 of a complex read or stage 4 of a complex write. In any other state it
                // is ignored.
                if (readComplexInProgress == 1)
                {
                    if (readComplexStage == 3)
                    {
                        // payload[4] of 0x07 counts as success and any other value as failure.
                        // Success moves the read to stage 4, which reads the copied slot back, and
                        // failure moves it to stage 7, which restores the runtime backup. Clearing
                        // readComplexStageExecuted lets the stage code at the end of this same
                        // call run the new stage at once.
                        if (GlobalVars.payload[4] == 0x07) //successful
                        {
                            statusTextBox.Text = "Copy successful";
                            userStatusValueLabel.Text = statusTextBox.Text;
                            readComplexStage = 4;
                            readComplexStageExecuted = 0;
                        }
                        else
                        {
                            statusTextBox.Text = "Copy failed";
                            userStatusValueLabel.Text = statusTextBox.Text;
                            statusTextBox.BackColor = Color.OrangeRed;
                            readComplexStage = 7;
                            readComplexStageExecuted = 0;
                        }
                    }
                }
                else if (writeComplexInProgress == 1)
                {
                    if (writeComplexStage == 4)
                    {
                        // In a complex write, success moves to stage 5 and failure to stage 6.
                        // Both stages write the runtime backup back to the device, but stage 6
                        // ends with the failure status.
                        if (GlobalVars.payload[4] == 0x07) //successful
                        {
                            statusTextBox.Text = "Copy successful";
                            userStatusValueLabel.Text = statusTextBox.Text;
                            writeComplexStage = 5;
                            writeComplexStageExecuted = 0;
                        }
                        else
                        {
                            statusTextBox.Text = "Copy failed";
                            userStatusValueLabel.Text = statusTextBox.Text;
                            statusTextBox.BackColor = Color.OrangeRed;
                            writeComplexStage = 6;
                            writeComplexStageExecuted = 0;
                        }
                    }
                }
            }

            else if (readAllInProgress == 1)
            {
                // prSP replies carry their kind in payload[1]. 1 is the CS value, and 2 to 5 are
                // the loop, analog-output, fan-output and digital-output set points requested
                // through the 9C frames in the handlers below.
                if (cmdCode == prSP)
                {
                    if (GlobalVars.payload[1] == 0x01)
                    {
                        // The [CS] header is printed once per read, on the first CS reply. It is
                        // cleared again before the read moves on to UP.
                        if (headerPrinted == 0)
                        {
                            responseString.Append("\r\n// Controller operation state section\r\n");
                            responseString.Append("[CS]\r\n");
                            headerPrinted = 1;
                        }
                        // opST, its backup and the on/off bit are captured only in stage 1 of a
                        // complex sequence, the runtime read, so the later read of a copied slot
                        // keeps the runtime values. A plain read always captures them. Bit 3 is
                        // the on/off bit, so opST 0x0A gives onoffState 1.
                        if (readComplexInProgress == 1)
                        {
                            if (readComplexStage == 1)
                            {
                                // getFormattedVal builds the value from payload[4] and payload[3].
                                // The cast to byte keeps only its low 8 bits.
                                opST = (byte)getFormattedVal(GlobalVars.payload[4],
                                GlobalVars.payload[3]);
                                opST_backup = opST;
                                onoffState = (byte)((opST & 0x08) >> 3);
                            }
                        }
                        else if (writeComplexInProgress == 1)
                        {
                            if (writeComplexStage == 1)
                            {
                                opST = (byte)getFormattedVal(GlobalVars.payload[4],
                                GlobalVars.payload[3]);
                                opST_backup = opST;
                                onoffState = (byte)((opST & 0x08) >> 3);
                            }
                        }
                        else
                        {
                            opST = (byte)getFormattedVal(GlobalVars.payload[4],
                            GlobalVars.payload[3]);
                            opST_backup = opST;
                            onoffState = (byte)((opST & 0x08) >> 3);
                        }
                        // The CS line is "CS0" followed by payload[2] and opST, such as "CS01 =
                        // 12". In later complex stages, opST still holds the runtime value
                        // captured earlier.
                        responseString.Append("CS0" + GlobalVars.payload[2].ToString() + " = " + opST.ToString() + "\t// " + "\r\n");
                        // The CS section is flushed and the UP read started only while readError
                        // is 0. Otherwise no frame is sent from here.
                        if (readError == 0)
                        {
                            headerPrinted = 0;
                            if (readRuntimeInProgress == 1)
                            {
                                if ((readComplexStage != 4) ||
                                    (writeComplexStage == 1))
                                {
                                    statusTextBox.Text = "Reading Runtime Mem. UPs";
                                }
                                else if (cboST.SelectedIndex == 1)
                                {
                                    statusTextBox.Text = "Reading Default Mem. UPs";
                                }
                                else if (cboST.SelectedIndex >= 2)
                                {
                                    statusTextBox.Text = "Reading Ext. Mem. " +
                                        nofExtMemSlot.ToString() + " UPs";
                                }
                            }
                            else if (readDefaultInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Default Mem. UPs";
                            }
                            else if (readExtMemInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Ext. Mem. " +
                                    nofExtMemSlot.ToString() + " UPs";
                            }
                            userStatusValueLabel.Text = statusTextBox.Text;
                            // When the runtime read is shown live, each finished section is
                            // appended to the visible editor. Otherwise it is collected in
                            // readText. The colour changer is suppressed while the text is
                            // replaced.
                            if ((readRuntimeInProgress == 1) && (rtbShow == 1))
                            {
                                GlobalVars.dontRunTextColorChanger = true;
                                string rtbSHText = rtbSH.Text;
                                rtbSH.Text = "";
                                rtbSHText += responseString.ToString();
                                rtbSH.Text = rtbSHText;
                                GlobalVars.dontRunTextColorChanger = false;
                            }
                            else
                            {
                                readText.Append(responseString);
                            }
                            // responseString is emptied after each flush so the next section
                            // starts fresh. readCommandsIndex 0 and itemNumber 1 are the starting
                            // point of every section.
                            responseString.Length = 0;
                            readCommandsIndex = 0;
                            itemNumber = 1;
                            // The UP read starts at item 01, index 00. Its replies come back as
                            // prUP.
                            comm.WriteData("01 08 03 90 01 00");
                            responsePending = 1;
                        }
                    }
                    else if (GlobalVars.payload[1] == 0x02)
                    {
                        // A loop set-point reply adds a line such as "1LSP = 22" after that loop's
                        // parameters, followed by a blank line, and counts the loop as done by
                        // raising itemNumber.
                        responseString.Append((itemNumber).ToString() + "LSP = " + getFormattedVal(GlobalVars.payload[4],
                        GlobalVars.payload[3]) + "\t// " + "\r\n\r\n");
                        itemNumber++;
                        // If more loops remain, the next loop's first parameter is requested.
                        // readCommandsIndex is still 0 from the moment the set point was
                        // requested, so loop 2 gives "01 08 03 92 02 00".
                        if (itemNumber < (nofLP + 1))
                        {
                            if (itemNumber < 10)
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 92 0" + itemNumber.ToString()
                                         + " 0" + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                                else
                                    comm.WriteData("01 08 03 92 0" + itemNumber.ToString()
                                         + " " + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                            }
                            else
                            {
                                // Items from 10 upwards are written as "0" followed by an
                                // upper-case hex digit, so item 12 gives "0C".
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 92 0" + (Convert.ToString(itemNumber, 16).ToUpper()) + " 0" + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                                else
                                    comm.WriteData("01 08 03 92 0" + (Convert.ToString(itemNumber, 16).ToUpper()) + " " + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                            }
                            responsePending = 1;
                        }
                        
                        // After the last loop, the LP section is flushed and the read jumps to the
                        // first later section the device has: AO, FO, DO or FU, and otherwise CO,
                        // which is always read.
                        if (itemNumber > nofLP)
                        {
                            headerPrinted = 0;
                            if (readRuntimeInProgress == 1)
                            {
                                if ((readComplexStage != 4) ||
                                    (writeComplexStage == 1))
                                {
                                    statusTextBox.Text = "Reading Runtime Mem. AOs";
                                }
                                else if (cboST.SelectedIndex == 1)
                                {
                                    statusTextBox.Text = "Reading Default Mem. AOs";
                                }
                                else if (cboST.SelectedIndex >= 2)
                                {
                                    statusTextBox.Text = "Reading Ext. Mem. " +
                                        nofExtMemSlot.ToString() + " AOs";
                                }
                            }
                            else if (readDefaultInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Default Mem. AOs";
                            }
                            else if (readExtMemInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Ext. Mem. " +
                                    nofExtMemSlot.ToString() + " AOs";
                            }
                            userStatusValueLabel.Text = statusTextBox.Text;
                            if ((readRuntimeInProgress == 1) && (rtbShow == 1))
                            {
                                GlobalVars.dontRunTextColorChanger = true;
                                string rtbSHText = rtbSH.Text;
                                rtbSH.Text = "";
                                rtbSHText += responseString.ToString();
                                rtbSH.Text = rtbSHText;
                                GlobalVars.dontRunTextColorChanger = false;
                            }
                            else
                            {
                                readText.Append(responseString);
                            }
                            responseString.Length = 0;
                            readCommandsIndex = 0;
                            itemNumber = 1;
                            // With loopExec at 0, any further LP parameter reply in this read is
                            // ignored.
                            loopExec = 0;
                            if (nofAO > 0)
                            {
                                comm.WriteData("01 08 03 97 01 00"); 
                            }
                            else if (nofFO > 0)
                            {
                                comm.WriteData("01 08 03 98 01 00");
                            }
                            else if (nofDO > 0)
                            {
                                comm.WriteData("01 08 03 99 01 00");
                            }
                            else if (nofFU > 0)
                            {
                                comm.WriteData("01 08 03 96 01 00");
                            }
                            else
                            {
                                comm.WriteData("01 08 03 9A 01 00");
                            }
                            responsePending = 1;
                        }
                    }
                    else if (GlobalVars.payload[1] == 0x03)
                    {

                        // An analog-output set-point reply ends one output, for example "2ASP =
                        // 40", and raises itemNumber.
                        responseString.Append((itemNumber).ToString() + "ASP = " + getFormattedVal(GlobalVars.payload[4],
                        GlobalVars.payload[3]) + "\t// " + "\r\n\r\n");
                        itemNumber++;
                        // With nofAO 3, the set-point replies for outputs 1 and 2 each request the
                        // next output's first parameter, and the reply for output 3 ends the
                        // section.
                        if (itemNumber < (nofAO + 1))
                        {
                            if (itemNumber < 10)
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 97 0" + itemNumber.ToString()
                                         + " 0" + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                                else
                                    comm.WriteData("01 08 03 97 0" + itemNumber.ToString()
                                        + " " + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                            }
                            else
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 97 0" + (Convert.ToString(itemNumber, 16).ToUpper()) + " 0" + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                                else
                                    comm.WriteData("01 08 03 97 0" + (Convert.ToString(itemNumber, 16).ToUpper()) + " " + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                            }
                            responsePending = 1;
                        }
                        // After the last analog output, the read continues with FO, DO or FU if
                        // the device has them, or goes to CO.
                        if (itemNumber > nofAO)
                        {
                            headerPrinted = 0;
                            if (readRuntimeInProgress == 1)
                            {
                                if ((readComplexStage != 4) ||
                                    (writeComplexStage == 1))
                                {
                                    statusTextBox.Text = "Reading Runtime Mem. FOs";
                                }
                                else if (cboST.SelectedIndex == 1)
                                {
                                    statusTextBox.Text = "Reading Default Mem. FOs";
                                }
                                else if (cboST.SelectedIndex >= 2)
                                {
                                    statusTextBox.Text = "Reading Ext. Mem. " +
                                        nofExtMemSlot.ToString() + " FOs";
                                }
                            }
                            else if (readDefaultInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Default Mem. FOs";
                            }
                            else if (readExtMemInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Ext. Mem. " +
                                    nofExtMemSlot.ToString() + " FOs";
                            }
                            userStatusValueLabel.Text = statusTextBox.Text;
                            if ((readRuntimeInProgress == 1) && (rtbShow == 1))
                            {
                                GlobalVars.dontRunTextColorChanger = true;
                                string rtbSHText = rtbSH.Text;
                                rtbSH.Text = "";
                                rtbSHText += responseString.ToString();
                                rtbSH.Text = rtbSHText;
                                GlobalVars.dontRunTextColorChanger = false;
                            }
                            else
                            {
                                readText.Append(responseString);
                            }
                            responseString.Length = 0;
                            readCommandsIndex = 0;
                            itemNumber = 1;
                            // aoExec is cleared so that stray AO replies in this read are ignored.
                            aoExec = 0;
                            if (nofFO > 0)
                            {
                                comm.WriteData("01 08 03 98 01 00"); 
                            }
                            else if (nofDO > 0)
                            {
                                comm.WriteData("01 08 03 99 01 00");
                            }
                            else if (nofFU > 0)
                            {
                                comm.WriteData("01 08 03 96 01 00");
                            }
                            else
                            {
                                comm.WriteData("01 08 03 9A 01 00");
                            }
                            responsePending = 1;
                        }
                    }
                    else if (GlobalVars.payload[1] == 0x04)
                    {
                        // A fan-output set-point reply ends one fan output with a line such as
                        // "1FSP = 55" and moves to the next.
                        responseString.Append((itemNumber).ToString() + "FSP = " + getFormattedVal(GlobalVars.payload[4],
                        GlobalVars.payload[3]) + "\t// " + "\r\n\r\n");
                        itemNumber++;
                        // The next fan output starts at index 00. readCommandsIndex was reset when
                        // the set point was requested, so fan 2 gives "01 08 03 98 02 00".
                        if (itemNumber < (nofFO + 1))
                        {
                            if (itemNumber < 10)
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 98 0" + itemNumber.ToString()
                                         + " 0" + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                                else
                                    comm.WriteData("01 08 03 98 0" + itemNumber.ToString()
                                        + " " + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                            }
                            else
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 98 0" + (Convert.ToString(itemNumber, 16).ToUpper()) + " 0" + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                                else
                                    comm.WriteData("01 08 03 98 0" + (Convert.ToString(itemNumber, 16).ToUpper()) + " " + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                            }
                            responsePending = 1;
                        }
                        // After the last fan output, the read goes to DO or FU if present,
                        // otherwise to CO.
                        if (itemNumber > nofFO)
                        {
                            headerPrinted = 0;
                            if (readRuntimeInProgress == 1)
                            {
                                if ((readComplexStage != 4) ||
                                    (writeComplexStage == 1))
                                {
                                    statusTextBox.Text = "Reading Runtime Mem. DOs";
                                }
                                else if (cboST.SelectedIndex == 1)
                                {
                                    statusTextBox.Text = "Reading Default Mem. DOs";
                                }
                                else if (cboST.SelectedIndex >= 2)
                                {
                                    statusTextBox.Text = "Reading Ext. Mem. " +
                                        nofExtMemSlot.ToString() + " DOs";
                                }
                            }
                            else if (readDefaultInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Default Mem. DOs";
                            }
                            else if (readExtMemInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Ext. Mem. " +
                                    nofExtMemSlot.ToString() + " DOs";
                            }
                            userStatusValueLabel.Text = statusTextBox.Text;
                            if ((readRuntimeInProgress == 1) && (rtbShow == 1))
                            {
                                GlobalVars.dontRunTextColorChanger = true;
                                string rtbSHText = rtbSH.Text;
                                rtbSH.Text = "";
                                rtbSHText += responseString.ToString();
                                rtbSH.Text = rtbSHText;
                                GlobalVars.dontRunTextColorChanger = false;
                            }
                            else
                            {
                                readText.Append(responseString);
                            }
                            responseString.Length = 0;
                            readCommandsIndex = 0;
                            itemNumber = 1;
                            // fanExec is cleared so that FO replies are no longer accepted in this
                            // read.
                            fanExec = 0;
                            if (nofDO > 0)
                            {
                                comm.WriteData("01 08 03 99 01 00"); //read all Digital Output section set points (loop 0)
                            }
                            else if (nofFU > 0)
                            {
                                comm.WriteData("01 08 03 96 01 00");
                            }
                            else
                            {
                                comm.WriteData("01 08 03 9A 01 00");
                            }
                            responsePending = 1;
                        }
                    }
                    else if (GlobalVars.payload[1] == 0x05)
                    {
                        // A digital-output set-point reply ends one output with a line such as
                        // "3DSP = 1" and moves to the next.
                        responseString.Append((itemNumber).ToString() + "DSP = " + getFormattedVal(GlobalVars.payload[4],
                        GlobalVars.payload[3]) + "\t// " + "\r\n\r\n");
                        itemNumber++;
                        // While outputs remain, the next one's first parameter is requested with
                        // "01 08 03 99", the item and index 00.
                        if (itemNumber < (nofDO + 1))
                        {
                            
                            if (itemNumber < 10)
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 99 0" + itemNumber.ToString()
                                         + " 0" + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                                else
                                    comm.WriteData("01 08 03 99 0" + itemNumber.ToString()
                                         + " " + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                            }
                            else
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 99 0" + (Convert.ToString(itemNumber, 16).ToUpper()) + " 0" + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                                else
                                    comm.WriteData("01 08 03 99 0" + (Convert.ToString(itemNumber, 16).ToUpper()) + " " + (Convert.ToString(readCommandsIndex, 16).ToUpper()));
                            }
                            responsePending = 1;
                        }
                        // After the last digital output, the read goes to FU if present, otherwise
                        // to CO.
                        if (itemNumber > nofDO)
                        {
                            headerPrinted = 0;
                            if (readRuntimeInProgress == 1)
                            {
                                if ((readComplexStage != 4) ||
                                    (writeComplexStage == 1))
                                {
                                    statusTextBox.Text = "Reading Runtime Mem. FUs";
                                }
                                else if (cboST.SelectedIndex == 1)
                                {
                                    statusTextBox.Text = "Reading Default Mem. FUs";
                                }
                                else if (cboST.SelectedIndex >= 2)
                                {
                                    statusTextBox.Text = "Reading Ext. Mem. " +
                                        nofExtMemSlot.ToString() + " FUs";
                                }
                            }
                            else if (readDefaultInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Default Mem. FUs";
                            }
                            else if (readExtMemInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Ext. Mem. " +
                                    nofExtMemSlot.ToString() + " FUs";
                            }
                            userStatusValueLabel.Text = statusTextBox.Text;
                            if ((readRuntimeInProgress == 1) && (rtbShow == 1))
                            {
                                GlobalVars.dontRunTextColorChanger = true;
                                string rtbSHText = rtbSH.Text;
                                rtbSH.Text = "";
                                rtbSHText += responseString.ToString();
                                rtbSH.Text = rtbSHText;
                                GlobalVars.dontRunTextColorChanger = false;
                            }
                            else
                            {
                                readText.Append(responseString);
                            }
                            responseString.Length = 0;
                            readCommandsIndex = 0;
                            itemNumber = 1;
                            // doExec is cleared so that DO replies are no longer accepted in this
                            // read.
                            doExec = 0;
                            if (nofFU > 0)
                            {
                                comm.WriteData("01 08 03 96 01 00");
                            }
                            else
                            {
                                comm.WriteData("01 08 03 9A 01 00");
                            }
                            responsePending = 1;
                        }
                    }
                }
                else if (cmdCode == prUP)
                {
                    // The [UP] header is printed once, before the first UP line, and headerPrinted
                    // is cleared again when the section ends.
                    if (headerPrinted == 0)
                    {
                        responseString.Append("\r\n// User Parameter definition section\r\n");
                        responseString.Append("[UP]\r\n");
                        headerPrinted = 1;
                    }
                    // UP keys use two digits, so index 5 gives "UP05" and index 12 gives "UP12".
                    // The value comes from getFormattedVal of payload[4] and payload[3].
                    if (GlobalVars.payload[2] < 10)
                    {
                        responseString.Append("UP0" + GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                        GlobalVars.payload[3]) + "\t// " + "\r\n");
                    }
                    else
                    {
                        responseString.Append("UP" + GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                        GlobalVars.payload[3]) + "\t// " + "\r\n");
                    }
                    if (readError == 0)
                    {
                        // The index is incremented first, as for UI and CO, so the frame asks for
                        // the next parameter.
                        readCommandsIndex++;
                        // The index goes into the last byte as two upper-case hex digits, so 11
                        // gives "01 08 03 90 01 0B" and 26 gives "01 08 03 90 01 1A".
                        if (readCommandsIndex < 16)
                            comm.WriteData("01 08 03 90 01 0" + Convert.ToString(readCommandsIndex,
                                16).ToUpper());
                        else
                            comm.WriteData("01 08 03 90 01 " + Convert.ToString(readCommandsIndex,
                                16).ToUpper());
                        responsePending = 1;
                        // When the raised index equals nofUPpar, the UP section is flushed and the
                        // UI read starts with "01 08 03 94 01 00".
                        if (readCommandsIndex == nofUPpar)
                        {
                            headerPrinted = 0;
                            if (readRuntimeInProgress == 1)
                            {
                                if ((readComplexStage != 4) ||
                                    (writeComplexStage == 1))
                                {
                                    statusTextBox.Text = "Reading Runtime Mem. UIs";
                                }
                                else if (cboST.SelectedIndex == 1)
                                {
                                    statusTextBox.Text = "Reading Default Mem. UIs";
                                }
                                else if (cboST.SelectedIndex >= 2)
                                {
                                    statusTextBox.Text = "Reading Ext. Mem. " +
                                        nofExtMemSlot.ToString() + " UIs";
                                }
                            }
                            else if (readDefaultInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Default Mem. UIs";
                            }
                            else if (readExtMemInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Ext. Mem. " +
                                    nofExtMemSlot.ToString() + " UIs";
                            }
                            userStatusValueLabel.Text = statusTextBox.Text;
                            if ((readRuntimeInProgress == 1) && (rtbShow == 1))
                            {
                                GlobalVars.dontRunTextColorChanger = true;
                                string rtbSHText = rtbSH.Text;
                                rtbSH.Text = "";
                                rtbSHText += responseString.ToString();
                                rtbSH.Text = rtbSHText;
                                GlobalVars.dontRunTextColorChanger = false;
                            }
                            else
                            {
                                readText.Append(responseString);
                            }
                            responseString.Length = 0;
                            readCommandsIndex = 0;
                            itemNumber = 1;
                            // UI replies come back as prUI. uiExec, set during discovery, lets the
                            // UI handler accept them.
                            comm.WriteData("01 08 03 94 01 00");
                            responsePending = 1; //read all Universal Input section set points (loop 0)
                        }
                    }
                }
                else if (cmdCode == prUI)
                {
                    // uiExec guards the handler, so UI replies that arrive outside a UI read are
                    // ignored.
                    if (uiExec == 1)
                    {
                        if (headerPrinted == 0)
                        {
                            responseString.Append("\r\n// Universal Input parameter definition section\r\n");
                            responseString.Append("[UI]\r\n");
                            headerPrinted = 1;
                        }

                        // Lines are written only for item numbers within UI plus VI, so virtual
                        // inputs follow the universal ones in one numbering. Items below 10 get a
                        // leading "0": item 3 with parameter 7 gives "03U7 = ...", and item 12
                        // gives "12U7".
                        if (itemNumber < (nofUI + nofVI + 1))
                        {
                            if (itemNumber < 10)
                            {
                                responseString.Append("0" + itemNumber.ToString() +
                                'U' + GlobalVars.payload[2].ToString()
                                    + " = " + getFormattedVal(GlobalVars.payload[4], GlobalVars.payload[3]) + "\t// " + "\r\n");
                            }
                            else
                            {
                                responseString.Append(itemNumber.ToString() + 'U' + 
                                GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                GlobalVars.payload[3]) + "\t// " + "\r\n");
                            }
                        }
                        if (readError == 0)
                        {
                            // readCommandsIndex counts parameters within the current input.
                            // Reaching nofUIpar moves to the next input at index 0 and adds a
                            // blank line, so with nofUIpar 4, input 1 covers indexes 0 to 3 before
                            // input 2 starts.
                            readCommandsIndex++;
                            if (readCommandsIndex == nofUIpar)
                            {
                                readCommandsIndex = 0;
                                itemNumber++;
                                responseString.Append("\r\n");
                            }
                            // The frame is "01 08 03 94", then the item as two digits and the
                            // index as two upper-case hex digits. For example, item 2 with index
                            // 10 gives "01 08 03 94 02 0A".
                            if (itemNumber < 10)
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 94 0" + itemNumber.ToString() + " 0"
                                         + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 94 0" + itemNumber.ToString() + " "
                                         + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            else
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 94 0" + Convert.ToString(itemNumber, 16).ToUpper() + " 0" + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 94 0" + Convert.ToString(itemNumber, 16).ToUpper() + " " + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            responsePending = 1;

                            // Once every input item has been read, the read moves on to alarms,
                            // or to loops when the device has none.
                            if (itemNumber > (nofUI + nofVI))
                            {
                                headerPrinted = 0;
                                if (readRuntimeInProgress == 1)
                                {
                                    if ((readComplexStage != 4) ||
                                        (writeComplexStage == 1))
                                    {
                                        statusTextBox.Text = "Reading Runtime Mem. ALs";
                                    }
                                    else if (cboST.SelectedIndex == 1)
                                    {
                                        statusTextBox.Text = "Reading Default Mem. ALs";
                                    }
                                    else if (cboST.SelectedIndex >= 2)
                                    {
                                        statusTextBox.Text = "Reading Ext. Mem. " +
                                            nofExtMemSlot.ToString() + " ALs";
                                    }
                                }
                                else if (readDefaultInProgress == 1)
                                {
                                    statusTextBox.Text = "Reading Default Mem. ALs";
                                }
                                else if (readExtMemInProgress == 1)
                                {
                                    statusTextBox.Text = "Reading Ext. Mem. " +
                                        nofExtMemSlot.ToString() + " ALs";
                                }
                                userStatusValueLabel.Text = statusTextBox.Text;
                                if ((readRuntimeInProgress == 1) && (rtbShow == 1))
                                {
                                    GlobalVars.dontRunTextColorChanger = true;
                                    string rtbSHText = rtbSH.Text;
                                    rtbSH.Text = "";
                                    rtbSHText += responseString.ToString();
                                    rtbSH.Text = rtbSHText;
                                    GlobalVars.dontRunTextColorChanger = false;
                                }
                                else
                                {
                                    readText.Append(responseString);
                                }
                                responseString.Length = 0;
                                readCommandsIndex = 0;
                                itemNumber = 1;
                                uiExec = 0;
                                // Without alarms, the read skips AL and requests the first loop
                                // parameter directly.
                                if (nofAL > 0)
                                    comm.WriteData("01 08 03 95 01 00");
                                else
                                    comm.WriteData("01 08 03 92 01 00");
                                responsePending = 1; //read all Alarm section set points (loop 0)
                            }
                        }
                    }
                }
                else if (cmdCode == prAL)
                {
                    // alarmExec guards the alarm handler, and it stays 0 when discovery found no
                    // alarms.
                    if (alarmExec == 1)
                    {
                        if (headerPrinted == 0)
                        {
                            responseString.Append("// Alarm parameter definition section\r\n");
                            responseString.Append("[AL]\r\n");
                            headerPrinted = 1;
                        }
                        // Alarm lines have no zero padding in either branch, so item 2 with
                        // parameter 4 gives "2AL4 = ...".
                        if (itemNumber < (nofAL + 1))
                        {
                            if (itemNumber < 10)
                            {
                                responseString.Append(itemNumber.ToString() + "AL" +
                                GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                GlobalVars.payload[3]) + "\t// " + "\r\n");
                            }
                            else
                            {
                                responseString.Append(itemNumber.ToString() + "AL" +
                                GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                GlobalVars.payload[3]) + "\t// " + "\r\n");
                            }
                        }
                        if (readError == 0)
                        {
                            // Each alarm runs indexes 0 to nofALpar - 1 before the next alarm
                            // starts at index 0, with a blank line between alarms.
                            readCommandsIndex++;
                            if (readCommandsIndex == nofALpar)
                            {
                                readCommandsIndex = 0;
                                itemNumber++;
                                responseString.Append("\r\n");
                            }
                            if (itemNumber < 10)
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 95 0" + itemNumber.ToString() + " 0"
                                         + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 95 0" + itemNumber.ToString() + " "
                                        + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            else
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 95 0" + Convert.ToString(itemNumber, 16).ToUpper() + " 0" + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 95 0" + Convert.ToString(itemNumber, 16).ToUpper() + " " + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            responsePending = 1;

                            // After the last alarm, the AL section is flushed and the loop read
                            // starts. Loops always follow alarms, since the LP frame is always
                            // queued.
                            if (itemNumber > nofAL)
                            {
                                headerPrinted = 0;
                                if (readRuntimeInProgress == 1)
                                {
                                    if ((readComplexStage != 4) ||
                                        (writeComplexStage == 1))
                                    {
                                        statusTextBox.Text = "Reading Runtime Mem. LPs";
                                    }
                                    else if (cboST.SelectedIndex == 1)
                                    {
                                        statusTextBox.Text = "Reading Default Mem. LPs";
                                    }
                                    else if (cboST.SelectedIndex >= 2)
                                    {
                                        statusTextBox.Text = "Reading Ext. Mem. " +
                                            nofExtMemSlot.ToString() + " LPs";
                                    }
                                }
                                else if (readDefaultInProgress == 1)
                                {
                                    statusTextBox.Text = "Reading Default Mem. LPs";
                                }
                                else if (readExtMemInProgress == 1)
                                {
                                    statusTextBox.Text = "Reading Ext. Mem. " +
                                        nofExtMemSlot.ToString() + " LPs";
                                }
                                userStatusValueLabel.Text = statusTextBox.Text;
                                if ((readRuntimeInProgress == 1) && (rtbShow == 1))
                                {
                                    GlobalVars.dontRunTextColorChanger = true;
                                    string rtbSHText = rtbSH.Text;
                                    rtbSH.Text = "";
                                    rtbSHText += responseString.ToString();
                                    rtbSH.Text = rtbSHText;
                                    GlobalVars.dontRunTextColorChanger = false;
                                }
                                else
                                {
                                    readText.Append(responseString);
                                }
                                responseString.Length = 0;
                                readCommandsIndex = 0;
                                itemNumber = 1;
                                // alarmExec is cleared so later AL replies in this read are
                                // ignored.
                                alarmExec = 0;
                                comm.WriteData("01 08 03 92 01 00");
                                responsePending = 1; //read all Loop section set points (loop 0)
                            }
                        }
                    }
                }
                else if (cmdCode == prLP)
                {
                    // loopExec guards the loop handler, and it is cleared once the last loop's set
                    // point has been read.
                    if (loopExec == 1)
                    {
                        if (headerPrinted == 0)
                        {
                            responseString.Append("// Loop parameter definition section\r\n");
                            responseString.Append("[LP]\r\n");
                            headerPrinted = 1;
                        }
                        // Loop keys pad the parameter number to two digits but not the item
                        // number, so item 1 with parameter 5 gives "1L05" and parameter 12 gives
                        // "1L12".
                        if (itemNumber < (nofLP + 1))
                        {
                            if (itemNumber < 10)
                            {
                                if (GlobalVars.payload[2] < 10)
                                {
                                    responseString.Append(itemNumber.ToString() + "L0" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                                else
                                {
                                    responseString.Append(itemNumber.ToString() + "L" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                            }
                            else
                            {
                                if (GlobalVars.payload[2] < 10)
                                {
                                    responseString.Append(itemNumber.ToString() + "L0" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                                else
                                {
                                    responseString.Append(itemNumber.ToString() + "L" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                            }
                        }
                        if (readError == 0)
                        {
                            // After a loop's last parameter, lpSPrf switches the next request to
                            // that loop's set point instead of another parameter. Its prSP reply,
                            // with payload[1] equal to 2, writes the LSP line and moves to the
                            // next loop. With nofLPpar 6, indexes 0 to 5 are read and then "01 08
                            // 03 9C 02 01" is sent for loop 1.
                            readCommandsIndex++;
                            if (readCommandsIndex == nofLPpar)
                            {
                                lpSPrf = 1;
                            }
                            if (lpSPrf == 1)
                            {
                                readCommandsIndex = 0; //reset readCommandsIndex
                                comm.WriteData("01 08 03 9C 02 " + itemNumber.ToString("X2")); //read Loop set point
                                // lpSPrf is cleared straight after use, so it affects only this
                                // one request.
                                lpSPrf = 0;
                            }
                            else if (itemNumber < 10)
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 92 0" + itemNumber.ToString() + " 0"
                                         + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 92 0" + itemNumber.ToString() + " "
                                         + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            else
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 92 0" + Convert.ToString(itemNumber, 16).ToUpper() + " 0" + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 92 0" + Convert.ToString(itemNumber, 16).ToUpper() + " " + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            // The loop handler never advances itemNumber itself. That happens only
                            // in the prSP set-point branch, which is why every loop ends with its
                            // set-point read.
                            responsePending = 1;
                        }
                    }
                }
                else if (cmdCode == prAO)
                {
                    // aoExec guards the analog-output handler, and it is set only when discovery
                    // found outputs.
                    if (aoExec == 1)
                    {
                        if (headerPrinted == 0)
                        {
                            responseString.Append("// Analog Output parameter definition section\r\n");
                            responseString.Append("[AO]\r\n");
                            headerPrinted = 1;
                        }
                        // Analog-output keys pad the parameter to two digits, so output 1 with
                        // parameter 3 gives "1A03".
                        if (itemNumber < (nofAO + 1))
                        {
                            if (itemNumber < 10)
                            {
                                if (GlobalVars.payload[2] < 10)
                                {
                                    responseString.Append(itemNumber.ToString() + "A0" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                                else
                                {
                                    responseString.Append(itemNumber.ToString() + "A" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                            }
                            else
                            {
                                if (GlobalVars.payload[2] < 10)
                                {
                                    responseString.Append(itemNumber.ToString() + "A0" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                                else
                                {
                                    responseString.Append(itemNumber.ToString() + "A" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                            }
                        }
                        if (readError == 0)
                        {
                            // After an output's last parameter, aoSPrf turns the next request into
                            // "01 08 03 9C 03" with the output number as two upper-case hex
                            // digits, so output 10 gives "0A". The set-point reply then moves to
                            // the next output.
                            readCommandsIndex++;
                            if (readCommandsIndex == nofAOpar)
                            {
                                aoSPrf = 1;
                            }
                            if (aoSPrf == 1)
                            {
                                readCommandsIndex = 0;
                                comm.WriteData("01 08 03 9C 03 " + itemNumber.ToString("X2")); //read Analog Output set point
                                aoSPrf = 0;
                            }
                            else if (itemNumber < 10)
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 97 0" + itemNumber.ToString() + " 0" + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 97 0" + itemNumber.ToString() + " " + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            else
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 97 0" + Convert.ToString(itemNumber, 16).ToUpper() + " 0" + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 97 0" + Convert.ToString(itemNumber, 16).ToUpper() + " " + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            responsePending = 1;
                        }
                    }
                }
                else if (cmdCode == prFO)
                {
                    // fanExec guards the fan-output handler in the same way.
                    if (fanExec == 1)
                    {
                        if (headerPrinted == 0)
                        {
                            responseString.Append("// FAN Output parameter definition section\r\n");
                            responseString.Append("[FO]\r\n");
                            headerPrinted = 1;
                        }
                        // Fan keys are "F0" plus a one-digit parameter or "F" plus two digits, so
                        // "2F11" is fan 2, parameter 11.
                        if (itemNumber < (nofFO + 1))
                        {
                            if (itemNumber < 10)
                            {
                                if (GlobalVars.payload[2] < 10)
                                {
                                    responseString.Append(itemNumber.ToString() + "F0" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                                else
                                {
                                    responseString.Append(itemNumber.ToString() + "F" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                            }
                            else
                            {
                                if (GlobalVars.payload[2] < 10)
                                {
                                    responseString.Append(itemNumber.ToString() + "F0" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                                else
                                {
                                    responseString.Append(itemNumber.ToString() + "F" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                            }
                        }
                        if (readError == 0)
                        {
                            // After a fan's last parameter, foSPrf switches the next request to
                            // its set point, "01 08 03 9C 04" with the fan number, for example "01
                            // 08 03 9C 04 02" for fan 2.
                            readCommandsIndex++;
                            if (readCommandsIndex == nofFOpar)
                            {
                                foSPrf = 1;
                            }
                            if (foSPrf == 1)
                            {
                                readCommandsIndex = 0;
                                comm.WriteData("01 08 03 9C 04 " + itemNumber.ToString("X2")); //read Fan Output set point
                                foSPrf = 0;
                            }
                            else if (itemNumber < 10)
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 98 0" + itemNumber.ToString() + " 0" + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 98 0" + itemNumber.ToString() + " " + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            else
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 98 0" + Convert.ToString(itemNumber, 16).ToUpper() + " 0" + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 98 0" + Convert.ToString(itemNumber, 16).ToUpper() + " " + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            responsePending = 1;
                        }
                    }
                }
                else if (cmdCode == prDO)
                {
                    // doExec guards the digital-output handler.
                    if (doExec == 1)
                    {
                        if (headerPrinted == 0)
                        {
                            responseString.Append("// Digital Output parameter definition section\r\n");
                            responseString.Append("[DO]\r\n");
                            headerPrinted = 1;
                        }
                        // Digital-output keys are "D0" or "D" plus the parameter, for example
                        // "1D07".
                        if (itemNumber < (nofDO + 1))
                        {
                            if (itemNumber < 10)
                            {
                                if (GlobalVars.payload[2] < 10)
                                {
                                    responseString.Append(itemNumber.ToString() + "D0" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                                else
                                {
                                    responseString.Append(itemNumber.ToString() + "D" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                            }
                            else
                            {
                                if (GlobalVars.payload[2] < 10)
                                {
                                    responseString.Append(itemNumber.ToString() + "D0" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                                else
                                {
                                    responseString.Append(itemNumber.ToString() + "D" +
                                    GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                    GlobalVars.payload[3]) + "\t// " + "\r\n");
                                }
                            }
                        }
                        if (readError == 0)
                        {
                            // After an output's last parameter, doSPrf switches the next request
                            // to "01 08 03 9C 05" with the output number. Its set-point reply ends
                            // that output.
                            readCommandsIndex++;
                            if (readCommandsIndex == nofDOpar)
                            {
                                doSPrf = 1;
                            }
                            if (doSPrf == 1)
                            {
                                readCommandsIndex = 0;
                                comm.WriteData("01 08 03 9C 05 " + itemNumber.ToString("X2")); //read Digital Output set point
                                doSPrf = 0;
                            }
                            else if (itemNumber < 10)
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 99 0" + itemNumber.ToString() + " 0" + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 99 0" + itemNumber.ToString() + " " + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            else
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 99 0" + Convert.ToString(itemNumber, 16).ToUpper() + " 0" + Convert.ToString(readCommandsIndex, 16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 99 0" + Convert.ToString(itemNumber, 16).ToUpper() + " " + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            }
                            responsePending = 1;
                        }
                    }
                }
                else if (cmdCode == prFU)
                {
                    // The header check runs only while headerPrinted is 0 and compares the
                    // function flags up to nofFU.
                    if (headerPrinted == 0)
                    {
                        // nofFU selects how many flags must still be set. If nofFU is 0 or above
                        // 8, funcHeaderReady stays 0 and no header is printed.
                        if (nofFU == 1)
                        {
                            if (func1Exec == 1)
                                funcHeaderReady = 1;
                            else
                                funcHeaderReady = 0;
                        }
                        else if (nofFU == 2)
                        {
                            if ((func1Exec == 1) && (func2Exec == 1))
                                funcHeaderReady = 1;
                            else
                                funcHeaderReady = 0;
                        }
                        else if (nofFU == 3)
                        {
                            if ((func1Exec == 1) && (func2Exec == 1) && 
                                (func3Exec == 1))
                                funcHeaderReady = 1;
                            else
                                funcHeaderReady = 0;
                        }
                        else if (nofFU == 4)
                        {
                            if ((func1Exec == 1) && (func2Exec == 1) && 
                                (func3Exec == 1) && (func4Exec == 1))
                                funcHeaderReady = 1;
                            else
                                funcHeaderReady = 0;
                        }
                        else if (nofFU == 5)
                        {
                            if ((func1Exec == 1) && (func2Exec == 1) &&
                                (func3Exec == 1) && (func4Exec == 1) &&
                                (func5Exec == 1))
                                funcHeaderReady = 1;
                            else
                                funcHeaderReady = 0;
                        }
                        else if (nofFU == 6)
                        {
                            if ((func1Exec == 1) && (func2Exec == 1) &&
                                (func3Exec == 1) && (func4Exec == 1) &&
                                (func5Exec == 1) && (func6Exec == 1))
                                funcHeaderReady = 1;
                            else
                                funcHeaderReady = 0;
                        }
                        else if (nofFU == 7)
                        {
                            if ((func1Exec == 1) && (func2Exec == 1) &&
                                (func3Exec == 1) && (func4Exec == 1) &&
                                (func5Exec == 1) && (func6Exec == 1) &&
                                (func7Exec == 1))
                                funcHeaderReady = 1;
                            else
                                funcHeaderReady = 0;
                        }
                        else if (nofFU == 8)
                        {
                            if ((func1Exec == 1) && (func2Exec == 1) &&
                                (func3Exec == 1) && (func4Exec == 1) &&
                                (func5Exec == 1) && (func6Exec == 1) &&
                                (func7Exec == 1) && (func8Exec == 1))
                                funcHeaderReady = 1;
                            else
                                funcHeaderReady = 0;
                        }
                        if (funcHeaderReady == 1)
                        {
                            responseString.Append("// Function parameter definition section\r\n");
                            responseString.Append("[FU]\r\n");
                            headerPrinted = 1;
                            // nofFUApar holds the parameter count of the function being read, and
                            // it starts with function 1's count.
                            nofFUApar = nofFU1par;
                        }
                    }
                    // A function whose flag is already 0 is marked skipped and gets no line.
                    // Functions still flagged get one line per parameter.
                    if (itemNumber < (nofFU + 1))
                    {
                        if ((itemNumber == 1) && (func1Exec == 0))
                            funcSkipped = 1;
                        else if ((itemNumber == 2) && (func2Exec == 0))
                            funcSkipped = 1;
                        else if ((itemNumber == 3) && (func3Exec == 0))
                            funcSkipped = 1;
                        else if ((itemNumber == 4) && (func4Exec == 0))
                            funcSkipped = 1;
                        else if ((itemNumber == 5) && (func5Exec == 0))
                            funcSkipped = 1;
                        else if ((itemNumber == 6) && (func6Exec == 0))
                            funcSkipped = 1;
                        else if ((itemNumber == 7) && (func7Exec == 0))
                            funcSkipped = 1;
                        else if ((itemNumber == 8) && (func8Exec == 0))
                            funcSkipped = 1;
                        else
                        {
                            // Function lines combine the function number and the parameter number,
                            // for example "3FU2 = ..." for function 3, parameter 2.
                            responseString.Append(itemNumber.ToString() + "FU" +
                            GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                            GlobalVars.payload[3]) + "\t// " + "\r\n");
                        }
                    }
                    if (readError == 0)
                    {
                        // When readCommandsIndex reaches nofFUApar, the next function starts:
                        // nofFUApar takes its count and the previous function's flag is cleared.
                        // For example, with nofFU1par 3 and nofFU2par 5, function 1 covers indexes
                        // 0 to 2, then nofFUApar becomes 5 and func1Exec becomes 0.
                        readCommandsIndex++;
                        if (readCommandsIndex == nofFUApar)
                        {
                            readCommandsIndex = 0;
                            itemNumber++;
                            if (funcSkipped == 0)
                                responseString.Append("\r\n");
                            if (itemNumber == 2)
                            {
                                nofFUApar = nofFU2par;
                                func1Exec = 0;
                            }
                            else if (itemNumber == 3)
                            {
                                nofFUApar = nofFU3par;
                                func2Exec = 0;
                            }
                            else if (itemNumber == 4)
                            {
                                nofFUApar = nofFU4par;
                                func3Exec = 0;
                            }
                            else if (itemNumber == 5)
                            {
                                nofFUApar = nofFU5par;
                                func4Exec = 0;
                            }
                            else if (itemNumber == 6)
                            {
                                nofFUApar = nofFU6par;
                                func5Exec = 0;
                            }
                            else if (itemNumber == 7)
                            {
                                nofFUApar = nofFU7par;
                                func6Exec = 0;
                            }
                            else if (itemNumber == 8)
                            {
                                nofFUApar = nofFU8par;
                                func7Exec = 0;
                            }
                        }
                        // The next function frame is sent only when this reply was not skipped.
                        // The index follows a fixed "0", so index 10 gives "01 08 03 96 02 0A".
                        if (funcSkipped == 0)
                        {
                            comm.WriteData("01 08 03 96 0" + itemNumber.ToString() + " 0"
                                 + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            responsePending = 1; 
                        } //read all Functions set points (loop 0)
                        // After the last function the section is flushed and CO is requested.
                        // func8Exec is cleared here because the per-function switch above only
                        // clears flags 1 to 7.
                        if (itemNumber > nofFU)
                        {
                            headerPrinted = 0;
                            funcSkipped = 0; //reset
                            if (readRuntimeInProgress == 1)
                            {
                                if ((readComplexStage != 4) ||
                                    (writeComplexStage == 1))
                                {
                                    statusTextBox.Text = "Reading Runtime Mem. COs";
                                }
                                else if (cboST.SelectedIndex == 1)
                                {
                                    statusTextBox.Text = "Reading Default Mem. COs";
                                }
                                else if (cboST.SelectedIndex >= 2)
                                {
                                    statusTextBox.Text = "Reading Ext. Mem. " +
                                        nofExtMemSlot.ToString() + " COs";
                                }
                            }
                            else if (readDefaultInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Default Mem. COs";
                            }
                            else if (readExtMemInProgress == 1)
                            {
                                statusTextBox.Text = "Reading Ext. Mem. " +
                                    nofExtMemSlot.ToString() + " COs";
                            }
                            userStatusValueLabel.Text = statusTextBox.Text;
                            if ((readRuntimeInProgress == 1) && (rtbShow == 1))
                            {
                                GlobalVars.dontRunTextColorChanger = true;
                                string rtbSHText = rtbSH.Text;
                                rtbSH.Text = "";
                                rtbSHText += responseString.ToString();
                                rtbSH.Text = rtbSHText;
                                GlobalVars.dontRunTextColorChanger = false;
                            }
                            else
                            {
                                readText.Append(responseString);
                            }
                            responseString.Length = 0;
                            readCommandsIndex = 0;
                            itemNumber = 1;
                            func8Exec = 0;
                            // CO replies come back as prCO and are accepted while coExec is 1.
                            comm.WriteData("01 08 03 9A 01 00");
                            responsePending = 1; //read all Communication section parameters
                        }
                    }
                }
                else if (cmdCode == prCO)
                {
                    // coExec guards the communication handler, and it stays set until the section
                    // ends.
                    if (coExec == 1)
                    {
                        if (headerPrinted == 0)
                        {
                            responseString.Append("// Communication Parameter definition section\r\n");
                            responseString.Append("[CO]\r\n");
                            headerPrinted = 1;
                        }
                        // CO values are the raw payload[4] rather than getFormattedVal, so a line
                        // reads, for example, "CO03 = 9".
                        if (GlobalVars.payload[2] < 10)
                        {
                            responseString.Append("CO0" + GlobalVars.payload[2].ToString() + " = " + GlobalVars.payload[4] + "\t// " + "\r\n");
                        }
                        else
                        {
                            responseString.Append("CO" + GlobalVars.payload[2].ToString() +
                                " = " + GlobalVars.payload[4] + "\t// " + "\r\n");
                        }
                        if (readError == 0)
                        {
                            // The next CO parameter is requested only while the raised index
                            // differs from nofCOpar. Index 12 gives "01 08 03 9A 01 0C".
                            readCommandsIndex++;
                            if (readCommandsIndex != nofCOpar)
                            {
                                if (readCommandsIndex < 16)
                                    comm.WriteData("01 08 03 9A 01 0" + Convert.ToString(readCommandsIndex,
                                        16).ToUpper());
                                else
                                    comm.WriteData("01 08 03 9A 01 " + Convert.ToString(readCommandsIndex,
                                        16).ToUpper());
                            }//read all Parameters section set points (co_0)
                            responsePending = 1;
                            // After the last CO parameter, the read goes to TS when the device has
                            // time schedules, and otherwise finishRead ends it.
                            if (readCommandsIndex == nofCOpar)
                            {
                                if (nofTS > 0)
                                {
                                    headerPrinted = 0;
                                    if (readRuntimeInProgress == 1)
                                    {
                                        if ((readComplexStage != 4) ||
                                            (writeComplexStage == 1))
                                        {
                                            statusTextBox.Text = "Reading Runtime Mem. TSs";
                                        }
                                        else if (cboST.SelectedIndex == 1)
                                        {
                                            statusTextBox.Text = "Reading Default Mem. TSs";
                                        }
                                        else if (cboST.SelectedIndex >= 2)
                                        {
                                            statusTextBox.Text = "Reading Ext. Mem. " +
                                                nofExtMemSlot.ToString() + " TSs";
                                        }
                                    }
                                    else if (readDefaultInProgress == 1)
                                    {
                                        statusTextBox.Text = "Reading Default Mem. TSs";
                                    }
                                    else if (readExtMemInProgress == 1)
                                    {
                                        statusTextBox.Text = "Reading Ext. Mem. " +
                                            nofExtMemSlot.ToString() + " TSs";
                                    }
                                    userStatusValueLabel.Text = statusTextBox.Text;
                                    if ((readRuntimeInProgress == 1) && (rtbShow == 1))
                                    {
                                        GlobalVars.dontRunTextColorChanger = true;
                                        string rtbSHText = rtbSH.Text;
                                        rtbSH.Text = "";
                                        rtbSHText += responseString.ToString();
                                        rtbSH.Text = rtbSHText;
                                        GlobalVars.dontRunTextColorChanger = false;
                                    }
                                    else
                                    {
                                        readText.Append(responseString);
                                    }
                                    responseString.Length = 0;
                                    readCommandsIndex = 0;
                                    itemNumber = 1;
                                    coExec = 0; //reset
                                    comm.WriteData("01 08 03 91 01 00");
                                    responsePending = 1; //read all Time Schedule section parameters
                                }
                                else
                                {
                                    // finishRead appends the CO text held in responseString and
                                    // closes the read.
                                    finishRead();
                                }
                            }
                        }
                    }
                }
                else if (cmdCode == prTS)
                {
                    // tsExec guards the time-schedule handler and is cleared after the last
                    // schedule.
                    if (tsExec == 1)
                    {
                        if (headerPrinted == 0)
                        {
                            responseString.Append("\r\n// Time Schedule parameter definition section\r\n");
                            responseString.Append("[TS]\r\n");
                            headerPrinted = 1;
                        }

                        // Schedule lines pad the item below 10, so schedule 3, parameter 2 gives
                        // "03T2 = ...".
                        if (itemNumber < (nofTS + 1))
                        {
                            if (itemNumber < 10)
                            {
                                responseString.Append("0" + itemNumber.ToString() +
                                'T' + GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                GlobalVars.payload[3]) + "\t// " + "\r\n");
                            }
                            else
                            {
                                responseString.Append(itemNumber.ToString() + 'T' +
                                GlobalVars.payload[2].ToString() + " = " + getFormattedVal(GlobalVars.payload[4],
                                GlobalVars.payload[3]) + "\t// " + "\r\n");
                            }
                        }
                        
                        if (readError == 0)
                        {
                            // Each schedule covers indexes 0 to nofTSpar - 1, then a blank line is
                            // added and the next schedule starts at index 0.
                            readCommandsIndex++;
                            if (readCommandsIndex == nofTSpar)
                            {
                                readCommandsIndex = 0;
                                itemNumber++;
                                responseString.Append("\r\n");
                            }
                            // The TS frame puts a fixed "0" before both the item and the index, so
                            // schedule 2, index 5 gives "01 08 03 91 02 05".
                            if (itemNumber < 10)
                                comm.WriteData("01 08 03 91 0" + itemNumber.ToString() + " 0"
                                     + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            else
                                comm.WriteData("01 08 03 91 0"
                                     + Convert.ToString(itemNumber, 16).ToUpper()
                                     + " 0" + Convert.ToString(readCommandsIndex, 16).ToUpper());
                            responsePending = 1;
                            
                            // The last time schedule ends the whole read.
                            if (itemNumber > nofTS)
                            {
                                // tsExec is cleared before finishRead, so no further TS reply is
                                // accepted.
                                tsExec = 0;
                                finishRead();
                            }
                        }
                    }
                }
            }

            else if (writeAllInProgress == 1)
            {
                if (cmdCode >= PW) //accept base write and base read data
                {
                    // responsePending is cleared because the awaited write reply has arrived.
                    responsePending = 0;

                    if ((GlobalVars.payloadWithHeader[2]) != 0x78) //not memory copy acceptable response
                    {
                        // A 20 ms pause on the calling thread comes before the next key is
                        // prepared.
                        Thread.Sleep(20);

                        // writeAll(3) is called again for as long as it returns a positive value.
                        // The loop stops on 0, on -1, which this handler treats as the end of the
                        // write, or on any other negative value, which is treated as a failure.
                        do
                        {
                            writeResult = writeAll(3);
                        }
                        while (writeResult > 0);

                        if (writeResult == 0)
                        {
                            // readyTW 1 means a next key is waiting. Its readback frame is built
                            // in the same way as for the first key after discovery.
                            if (GlobalVars.readyTW == 1)
                            {
                                rbwInProgress = 1;
                                writeAllInProgress = 0;
                                StringBuilder sb = new StringBuilder();

                                // Set-point keys are read back through the 9C frame, using the
                                // set-point type (02 to 05) and keyIterNum as two hex digits.
                                // For example, loop set point 10 gives "01 08 03 9C 02 0A".
                                if (xLSPflag == 1)
                                {
                                    sb.Append("01 08 03 9C 02 " + GlobalVars.keyIterNum.ToString("X2"));
                                }
                                else if (xASPflag == 1)
                                {
                                    sb.Append("01 08 03 9C 03 " + GlobalVars.keyIterNum.ToString("X2"));
                                }
                                else if (xFSPflag == 1)
                                {
                                    sb.Append("01 08 03 9C 04 " + GlobalVars.keyIterNum.ToString("X2"));
                                }
                                else if (xDSPflag == 1)
                                {
                                    sb.Append("01 08 03 9C 05 " + GlobalVars.keyIterNum.ToString("X2"));
                                }
                                else
                                {
                                    // Non-set-point keys use the section code minus 16, as in the
                                    // first readback, so a code of 0xA5 reads back with 95.
                                    sb.Append("01 08 03 ");
                                    if ((GlobalVars.sectionID == "UP") || (GlobalVars.sectionID == "CO") ||
                                        (GlobalVars.sectionID == "CS"))
                                        GlobalVars.keyIterNum++;
                                    sb.Append(Convert.ToString(getSectionID(GlobalVars.sectionID) - 16, 16).ToUpper() + " ");

                                    if (GlobalVars.keyIterNum < 16)
                                        sb.Append("0" + Convert.ToString(GlobalVars.keyIterNum, 16) + " ");
                                    else
                                        sb.Append(Convert.ToString(GlobalVars.keyIterNum, 16) + " ");
                                    if (GlobalVars.keyParNum < 16)
                                        sb.Append("0" + Convert.ToString(GlobalVars.keyParNum, 16));
                                    else
                                        sb.Append(Convert.ToString(GlobalVars.keyParNum, 16));
                                }
                                // No pause is added here, because the 20 ms delay above already
                                // separates this frame from the previous reply.
                                comm.WriteData(sb.ToString());
                                if ((GlobalVars.sectionID == "UP") || (GlobalVars.sectionID == "CO") ||
                                    (GlobalVars.sectionID == "CS"))
                                    GlobalVars.keyIterNum--;
                            
                                responsePending = 1;
                            }
                        }
                        else if (writeResult == -1)
                        {

                            // -1 ends the write. A standalone write fills the bars to their
                            // maximum, and the controls are enabled again.
                            writeAllInProgress = 0;
                            if ((readComplexInProgress == 0) && (writeComplexInProgress == 0))
                            {
                                progressBar.Value = progressBar.Maximum;
                                userProgressBar.Value = progressBar.Maximum;
                            }
                            fileOpenBtn.Enabled = true;
                            fileSaveBtn.Enabled = true;
                            fileSaveAsBtn.Enabled = true;
                            processReadBtn.Enabled = true;
                            userModeReadBtn.Enabled = true;
                            userModeWriteBtn.Enabled = true;
                            GlobalVars.inProgress = 0;
                            // processWriteBtn is enabled only when the editor holds text.
                            if (rtb.Text.Length > 0)
                            {
                                processWriteBtn.Enabled = true;
                            }
                            cboST.Enabled = true;
                            quitBtn.Enabled = true;
                            rtb.ReadOnly = false;
                            // Within a complex read, stage 5 finishing means the runtime backup
                            // has been written back, so stage 6 shows the slot text. Stage 7
                            // finishing means a failed copy has been undone.
                            if (readComplexInProgress == 1)
                            {
                                if (readComplexStage == 5)
                                {
                                    statusTextBox.Text = "Writing Runtime finished";
                                    userStatusValueLabel.Text = statusTextBox.Text;
                                    statusTextBox.BackColor = Color.LightGreen;
                                    readComplexStage = 6;
                                    readComplexStageExecuted = 0;
                                    getLoadedFileAppInfo();
                                }
                                else if (readComplexStage == 7)
                                {
                                    // After a failed copy, both editors are emptied, the sequence
                                    // ends and CO/OS is restored.
                                    statusTextBox.Text = "Restore finished, read failed";
                                    userStatusValueLabel.Text = statusTextBox.Text;
                                    statusTextBox.BackColor = Color.OrangeRed;
                                    GlobalVars.dontRunTextColorChanger = true;
                                    rtb.Text = "";
                                    rtbSH.Text = "";
                                    GlobalVars.dontRunTextColorChanger = false;
                                    readComplexStage = 0;
                                    readComplexInProgress = 0;
                                    GlobalVars.textChanged = 0;
                                    getLoadedFileAppInfo();
                                    restoreCOOS();

                                    // In command-line mode the failure is printed and retCode -15
                                    // is kept for the caller.
                                    if (GlobalVars.clineMode == 1)
                                    {
                                        Console.WriteLine("Restore finished, read failed.");
                                        GlobalVars.retCode = -15;
                                    }
                                }
                            }
                            else if (writeComplexInProgress == 1)
                            {
                                // Within a complex write, stage 3 finishing means the user's text
                                // has been written, so stage 4 copies it. Stage 5 or 6 finishing
                                // means the runtime backup has been restored, and both go to stage
                                // 7.
                                if (writeComplexStage == 3)
                                {
                                    writeComplexStage = 4;
                                    writeComplexStageExecuted = 0;
                                }
                                else if (writeComplexStage == 5)
                                {
                                    writeComplexStage = 7; //go to end
                                    writeComplexStageExecuted = 0;
                                    getLoadedFileAppInfo();
                                }
                                else if (writeComplexStage == 6)
                                {
                                    // Stage 6 follows a failed copy. writeComplexError 1 keeps
                                    // stage 7 from overwriting the failure status.
                                    writeComplexStage = 7;
                                    writeComplexStageExecuted = 0;
                                    statusTextBox.Text = "Restore finished, write failed";
                                    userStatusValueLabel.Text = statusTextBox.Text;
                                    statusTextBox.BackColor = Color.OrangeRed;
                                    writeComplexError = 1;
                                    getLoadedFileAppInfo();
                                }
                            }
                            else
                            {
                                // In a standalone write, "Writing finished" is shown only when
                                // wrError is 0, and CO/OS is restored in every case.
                                if (GlobalVars.wrError == 0)
                                {
                                    statusTextBox.Text = "Writing finished"; 
                                    userStatusValueLabel.Text = statusTextBox.Text;
                                    statusTextBox.BackColor = Color.LightGreen;
                                }
                                getLoadedFileAppInfo();
                                restoreCOOS();
                            }
                            // nofRepeats is reset when a write ends, whether it succeeded or
                            // failed.
                            GlobalVars.nofRepeats = 0;
                        }
                        else
                        {
                            // Any other negative result stops the write: the bars reset, the
                            // controls return, and a complex write goes to stage 6 to restore the
                            // runtime backup.
                            writeAllInProgress = 0;
                            if ((readComplexInProgress == 0) && 
                                (writeComplexInProgress == 0))
                            {
                                progressBar.Value = 0;
                                userProgressBar.Value = 0;
                            }
                            fileOpenBtn.Enabled = true;
                            fileSaveBtn.Enabled = true;
                            fileSaveAsBtn.Enabled = true;
                            processReadBtn.Enabled = true;
                            userModeReadBtn.Enabled = true;
                            GlobalVars.inProgress = 0;
                            if (rtb.Text.Length > 0)
                            {
                                processWriteBtn.Enabled = true;
                            }
                            cboST.Enabled = true;
                            quitBtn.Enabled = true;
                            rtb.ReadOnly = false;
                            getLoadedFileAppInfo();
                            // CO/OS is restored here only outside complex sequences. A complex
                            // read gets no stage change on this path.
                            if ((readComplexInProgress == 0) && 
                                (writeComplexInProgress == 0))
                            {
                                restoreCOOS();
                            }
                            else if (writeComplexInProgress == 1)
                            {
                                writeComplexStage = 6;
                                writeComplexStageExecuted = 0;
                            }
                            GlobalVars.nofRepeats = 0;
                        }
                    }
                }
            }
            else if (rbwInProgress == 1)
            {
                // The value to write comes from setFormattedVal, applied to the pending
                // GlobalVars.value and the two bytes just read back. Anything above 255 is capped
                // at 255, since the frame carries one data byte.
                GlobalVars.value = (int)setFormattedVal(GlobalVars.value, GlobalVars.payload[4],
                                GlobalVars.payload[3]);
                if (GlobalVars.value > 255)
                    GlobalVars.value = 255;
                StringBuilder sb = new StringBuilder();
                //"01 08 07 " (section id) (key param iter 1) (key par iter) (key val param 1)
                sb.Append("01 08 07 ");
                // For UP, CO and CS keys, keyIterNum is raised by one before it goes into the
                // frame, as in the readback frame.
                if ((GlobalVars.sectionID == "UP") || (GlobalVars.sectionID == "CO") ||
                    (GlobalVars.sectionID == "CS"))
                    GlobalVars.keyIterNum++;
                // Set-point writes use section byte AC, the type byte and the set-point number,
                // and the set point's flag is cleared. For example, analog output 3 with value 200
                // gives "01 08 07 AC 03 03 00 c8 00 00".
                if (xLSPflag == 1)
                {
                    xLSPflag = 0;
                    sb.Append("AC 02 " + GlobalVars.keyIterNum.ToString("X2") + " 00 ");
                    if (GlobalVars.value < 16)
                        sb.Append("0" + Convert.ToString(GlobalVars.value, 16) + " 00 00");
                    else
                        sb.Append(Convert.ToString(GlobalVars.value, 16) + " 00 00");
                }
                else if (xASPflag == 1)
                {
                    xASPflag = 0;
                    sb.Append("AC 03 " + GlobalVars.keyIterNum.ToString("X2") + " 00 ");
                    if (GlobalVars.value < 16)
                        sb.Append("0" + Convert.ToString(GlobalVars.value, 16) + " 00 00");
                    else
                        sb.Append(Convert.ToString(GlobalVars.value, 16) + " 00 00");
                }
                else if (xFSPflag == 1)
                {
                    xFSPflag = 0;
                    sb.Append("AC 04 " + GlobalVars.keyIterNum.ToString("X2") + " 00 ");
                    if (GlobalVars.value < 16)
                        sb.Append("0" + Convert.ToString(GlobalVars.value, 16) + " 00 00");
                    else
                        sb.Append(Convert.ToString(GlobalVars.value, 16) + " 00 00");
                }
                else if (xDSPflag == 1)
                {
                    xDSPflag = 0;
                    sb.Append("AC 05 " + GlobalVars.keyIterNum.ToString("X2") + " 00 ");
                    if (GlobalVars.value < 16)
                        sb.Append("0" + Convert.ToString(GlobalVars.value, 16) + " 00 00");
                    else
                        sb.Append(Convert.ToString(GlobalVars.value, 16) + " 00 00");
                }
                else
                {
                    // Other keys use the section code itself, without the minus 16 of the
                    // readback, then key, parameter, 00, value, 00 00. A code of 0xA4 with key 2,
                    // parameter 11 and value 7 gives "01 08 07 A4 02 0b 00 07 00 00".
                    sb.Append(Convert.ToString(getSectionID(GlobalVars.sectionID), 16).ToUpper() + " ");
                    if (GlobalVars.keyIterNum < 16)
                        sb.Append("0" + Convert.ToString(GlobalVars.keyIterNum, 16) + " ");
                    else
                        sb.Append(Convert.ToString(GlobalVars.keyIterNum, 16) + " ");
                    if (GlobalVars.keyParNum < 16)
                        sb.Append("0" + Convert.ToString(GlobalVars.keyParNum, 16) + " 00 ");
                    else
                        sb.Append(Convert.ToString(GlobalVars.keyParNum, 16) + " 00 ");
                    // For the CS section, bit 3 is taken out of the written value and remembered
                    // in onoffState. This keeps a parameter write from changing the on/off state.
                    // For example, a value of 0x2C gives onoffState 1 and writes 0x24. The whole
                    // value is kept in opST_target, which restoreCOOS writes at the end.
                    if (GlobalVars.sectionID == "CS")
                    {
                        onoffState = (byte)((GlobalVars.value & 0x08) >> 3);
                        opST_target = (byte)GlobalVars.value;
                        GlobalVars.value &= 0xF7;
                    }
                    if (GlobalVars.value < 16)
                        sb.Append("0" + Convert.ToString(GlobalVars.value, 16) + " 00 00");
                    else
                        sb.Append(Convert.ToString(GlobalVars.value, 16) + " 00 00");
                }
                // After a 20 ms pause the flags swap, so the reply to this write is handled by the
                // writeAllInProgress branch, which moves on to the next key.
                Thread.Sleep(20);
                rbwInProgress = 0;
                writeAllInProgress = 1;
                comm.WriteData(sb.ToString());
                responsePending = 1;
            }
            else if (restoreCOOSInProgress == 1)
            {
                // The reply to the CO/OS restore is the last frame of an operation, so the port is
                // closed, and a command-line run ends.
                restoreCOOSInProgress = 0;
                portClose();
                if (GlobalVars.clineMode == 1)
                {
                    // In command-line mode, closing the form ends the program once the restore has
                    // been answered.
                    Close();
                }
            }
            else if (setCOSInProgress == 1)
            {
                // The CS adjustment takes two replies. First, the CS read's value is kept in
                // opST_backup and its bit 3 in onoffState, and the value is written back with bit
                // 3 cleared. For example, 0x2D gives onoffState 1 and sends "01 08 07 AC 01 00 00
                // 25 00 00".
                if (GlobalVars.payload[0] == prSP)
                {
                    onoffState = (byte)((GlobalVars.payload[4] & 0x08) >> 3);
                    opST_backup = GlobalVars.payload[4];
                    // A sent value below 16 is padded with a leading "0", so the frame always
                    // carries two hex digits for the data byte.
                    if ((GlobalVars.payload[4] & 0xF7) < 16)
                        comm.WriteData("01 08 07 AC 01 00 00 0" + Convert.ToString((GlobalVars.
                        payload[4] & 0xF7), 16) + " 00 00");
                    else
                        comm.WriteData("01 08 07 AC 01 00 00 " + Convert.ToString((GlobalVars.
                        payload[4] & 0xF7), 16) + " 00 00");

                    responsePending = 1;
                }
                else if (GlobalVars.payload[0] == pwSP)
                {
                    // The write acknowledgement ends the CS adjustment, and the operation that
                    // asked for it continues.
                    setCOSInProgress = 0;
                    // A plain write starts writeAll(1) with the editor locked, while a complex
                    // write in stage 2 moves to stage 3.
                    if (readComplexInProgress == 0)
                    {
                        rtb.ReadOnly = true;
                        if (writeComplexInProgress == 0)
                        {
                            writeAll(1);
                        }
                        else
                        {
                            if (writeComplexStage == 2)
                            {
                                writeComplexStage = 3;
                                writeComplexStageExecuted = 0;
                            }
                        }
                    }
                    else
                    {
                        // A complex read in stage 2 moves to stage 3, the memory copy.
                        if (readComplexStage == 2)
                        {
                            readComplexStage = 3;
                            readComplexStageExecuted = 0;
                        }
                    }
                }
            }

            // The stage code runs after every reply. A stage acts only while its Executed flag is
            // 0 and sets the flag at once, so each stage's action runs exactly once, usually in
            // the same call that set the stage.
            if (readComplexInProgress == 1)
            {
                if (readComplexStage == 2)
                {
                    // Stage 2 locks the controls and reads the CS value with setCOSInProgress set,
                    // so the reply goes to the CS adjustment above.
                    if (readComplexStageExecuted == 0)
                    {
                        processReadBtn.Enabled = false;
                        processWriteBtn.Enabled = false;
                        userModeReadBtn.Enabled = false;
                        userModeWriteBtn.Enabled = false;
                        cboST.Enabled = false;
                        fileOpenBtn.Enabled = false;
                        fileSaveBtn.Enabled = false;
                        fileSaveAsBtn.Enabled = false;
                        GlobalVars.inProgress = 1;
                        rtb.ReadOnly = true;
                        readComplexStageExecuted = 1;
                        comm.WriteData("01 08 03 9C 01 00");
                        responsePending = 1;
                        GlobalVars.discOnly = 0;
                        setCOSInProgress = 1;
                    }
                }
                else if (readComplexStage == 3)
                {
                    if (readComplexStageExecuted == 0)
                    {
                        processReadBtn.Enabled = false;
                        processWriteBtn.Enabled = false;
                        userModeReadBtn.Enabled = false;
                        userModeWriteBtn.Enabled = false;
                        cboST.Enabled = false;
                        fileOpenBtn.Enabled = false;
                        fileSaveBtn.Enabled = false;
                        fileSaveAsBtn.Enabled = false;
                        GlobalVars.inProgress = 1;
                        rtb.ReadOnly = true;
                        readComplexStageExecuted = 1;
                        // The copy frame carries cboST.SelectedIndex + 1 as its slot byte, so
                        // index 2 gives "01 08 06 12 AA 03 01 00 AA". The timeout is raised to
                        // 2000 while the copy runs.
                        respTimeOut = 2000; //2 secs
                        comm.WriteData("01 08 06 12 AA 0" + (cboST.SelectedIndex + 1).ToString() + 
                                                                    " 01 00 AA");
                        responsePending = 1;
                    }
                }
                else if (readComplexStage == 4)
                {
                    // Stage 4 reads the copied memory back. rtbShow 1 sends its text to rtbSH, and
                    // "01 08 01 02" starts again from product identification.
                    if (readComplexStageExecuted == 0)
                    {
                        readAllInProgress = 1;
                        processReadBtn.Enabled = false;
                        processWriteBtn.Enabled = false;
                        userModeReadBtn.Enabled = false;
                        userModeWriteBtn.Enabled = false;
                        cboST.Enabled = false;
                        fileOpenBtn.Enabled = false;
                        fileSaveBtn.Enabled = false;
                        fileSaveAsBtn.Enabled = false;
                        GlobalVars.inProgress = 1;
                        rtb.ReadOnly = true;
                        readComplexStageExecuted = 1;
                        // The timeout drops back to 100 after the long wait for the copy.
                        respTimeOut = 100;
                        rtbShow = 1;
                        statusTextBox.Text = "Discovering system";
                        userStatusValueLabel.Text = statusTextBox.Text;
                        statusTextBox.BackColor = Color.Yellow;
                        GlobalVars.nofRepeats = 0;
                        timer1.Start();
                        comm.WriteData("01 08 01 02");
                        responsePending = 1;
                        // rtbSH is cleared after the frame is sent but before any reply can be
                        // handled, since replies are processed in later calls.
                        rtbSH.Text = "";
                    }
                }
                else if (readComplexStage == 5)
                {
                    // Stage 5 keeps the slot text just read and writes the runtime backup back to
                    // the device.
                    if (readComplexStageExecuted == 0)
                    {
                        writeAllInProgress = 1;
                        processReadBtn.Enabled = false;
                        processWriteBtn.Enabled = false;
                        userModeReadBtn.Enabled = false;
                        userModeWriteBtn.Enabled = false;
                        cboST.Enabled = false;
                        fileOpenBtn.Enabled = false;
                        fileSaveBtn.Enabled = false;
                        fileSaveAsBtn.Enabled = false;
                        GlobalVars.inProgress = 1;
                        rtb.ReadOnly = true;
                        readComplexStageExecuted = 1;
                        // The slot text just read is kept in finalEditorText. runtimeBackupText, the runtime
                        // backup, is loaded into the hidden editor so writeAll writes it back.
                        finalEditorText = rtbSH.Text;
                        GlobalVars.dontRunTextColorChanger = true;
                        rtbSH.Text = "";
                        rtbSH.Text = runtimeBackupText;
                        GlobalVars.dontRunTextColorChanger = false;
                        rtb.SelectionStart = 0;
                        rtb.SelectedText = "";
                        // The write starts with the backup already loaded into rtbSH. Its end (-1)
                        // moves the sequence to stage 6.
                        writeAll(1);
                    }
                }
                else if (readComplexStage == 6)
                {
                    // Stage 6 shows the slot text in both editors, runs the colour pass once, and
                    // ends the sequence.
                    if (readComplexStageExecuted == 0)
                    {
                        readComplexStageExecuted = 1;
                        GlobalVars.dontRunTextColorChanger = true;
                        rtb.Text = "";
                        rtbSH.Text = "";
                        rtb.Text = finalEditorText;
                        rtbSH.Text = finalEditorText;
                        GlobalVars.dontRunTextColorChanger = false;
                        textColorChange();
                        rtb.SelectionStart = 0;
                        rtb.SelectedText = "";
                        readComplexStage = 0;
                        readComplexInProgress = 0;
                        // In command-line mode the result is saved to clinReadFilePath through the
                        // save-button handler.
                        if (GlobalVars.clineMode == 1)
                        {
                            GlobalVars.openFileName = GlobalVars.clinReadFilePath;
                            fileSaveBtn_Click(null, null);
                        }
                        restoreCOOS();
                        getLoadedFileAppInfo();
                    }
                }
                else if (readComplexStage == 7)
                {
                    // Stage 7 runs after a failed copy. The visible editor is emptied, the runtime
                    // backup is loaded into rtbSH and written back, and the write handler reports
                    // the failed read when that write ends.
                    if (readComplexStageExecuted == 0)
                    {
                        processReadBtn.Enabled = false;
                        processWriteBtn.Enabled = false;
                        userModeReadBtn.Enabled = false;
                        userModeWriteBtn.Enabled = false;
                        cboST.Enabled = false;
                        fileOpenBtn.Enabled = false;
                        fileSaveBtn.Enabled = false;
                        fileSaveAsBtn.Enabled = false;
                        GlobalVars.inProgress = 1;
                        rtb.ReadOnly = true;
                        readComplexStageExecuted = 1;
                        respTimeOut = 100;
                        GlobalVars.dontRunTextColorChanger = true;
                        rtb.Text = "";
                        rtbSH.Text = "";
                        rtbSH.Text = runtimeBackupText;
                        GlobalVars.dontRunTextColorChanger = false;
                        textColorChange();
                        rtb.SelectionStart = 0;
                        rtb.SelectedText = "";
                        writeAll(1);
                    }
                }

            }
            else if (writeComplexInProgress == 1)
            {
                // The write stages lock quitBtn as well, unlike the read stages, so the sequence
                // cannot be quit while the device is being changed.
                if (writeComplexStage == 2)
                {
                    if (writeComplexStageExecuted == 0)
                    {
                        processReadBtn.Enabled = false;
                        processWriteBtn.Enabled = false;
                        userModeReadBtn.Enabled = false;
                        userModeWriteBtn.Enabled = false;
                        cboST.Enabled = false;
                        fileOpenBtn.Enabled = false;
                        fileSaveBtn.Enabled = false;
                        fileSaveAsBtn.Enabled = false;
                        GlobalVars.inProgress = 1;
                        quitBtn.Enabled = false;
                        rtb.ReadOnly = true;
                        writeComplexStageExecuted = 1;
                        // Stage 2 reads the CS value, and the CS adjustment above advances the
                        // write to stage 3.
                        comm.WriteData("01 08 03 9C 01 00");
                        responsePending = 1;
                        setCOSInProgress = 1;
                    }
                }
                else if (writeComplexStage == 3)
                {
                    if (writeComplexStageExecuted == 0)
                    {
                        processReadBtn.Enabled = false;
                        processWriteBtn.Enabled = false;
                        userModeReadBtn.Enabled = false;
                        userModeWriteBtn.Enabled = false;
                        cboST.Enabled = false;
                        fileOpenBtn.Enabled = false;
                        fileSaveBtn.Enabled = false;
                        fileSaveAsBtn.Enabled = false;
                        GlobalVars.inProgress = 1;
                        quitBtn.Enabled = false;
                        rtb.ReadOnly = true;
                        writeComplexStageExecuted = 1;
                        // Stage 3 writes the user's text from the editor to the runtime memory
                        // through writeAll(1).
                        writeAllInProgress = 1;
                        writeAll(1);
                    }
                }
                else if (writeComplexStage == 4)
                {
                    if (writeComplexStageExecuted == 0)
                    {
                        processReadBtn.Enabled = false;
                        processWriteBtn.Enabled = false;
                        userModeReadBtn.Enabled = false;
                        userModeWriteBtn.Enabled = false;
                        cboST.Enabled = false;
                        fileOpenBtn.Enabled = false;
                        fileSaveBtn.Enabled = false;
                        fileSaveAsBtn.Enabled = false;
                        GlobalVars.inProgress = 1;
                        quitBtn.Enabled = false;
                        rtb.ReadOnly = true;
                        writeComplexStageExecuted = 1;
                        // The copy frame for writing has 01 before the slot byte and adds 8 in the
                        // high digit when autoFlag is set. For example, index 2 gives "01 08 06 12
                        // AA 01 03 00 AA", or "01 08 06 12 AA 01 83 00 AA" with autoFlag. The
                        // timeout is raised to 3000 for the copy.
                        respTimeOut = 3000; //3 secs
                        if (GlobalVars.autoFlag == 1)
                            comm.WriteData("01 08 06 12 AA 01 8" + (cboST.SelectedIndex + 1).ToString() + " 00 AA");
                        else
                            comm.WriteData("01 08 06 12 AA 01 0" + (cboST.SelectedIndex + 1).ToString() + " 00 AA");
                        responsePending = 1;
                    }
                }
                else if (writeComplexStage == 5)
                {
                    if (writeComplexStageExecuted == 0)
                    {
                        processReadBtn.Enabled = false;
                        processWriteBtn.Enabled = false;
                        userModeReadBtn.Enabled = false;
                        userModeWriteBtn.Enabled = false;
                        cboST.Enabled = false;
                        fileOpenBtn.Enabled = false;
                        fileSaveBtn.Enabled = false;
                        fileSaveAsBtn.Enabled = false;
                        GlobalVars.inProgress = 1;
                        quitBtn.Enabled = false;
                        rtb.ReadOnly = true;
                        writeComplexStageExecuted = 1;
                        respTimeOut = 100;
                        // Stages 5 and 6 write the runtime backup from runtimeBackupText back to the
                        // device. The user's file text is kept in finalEditorText so it can be shown
                        // again in stage 7.
                        finalEditorText = rtbSH.Text;
                        rtbSH.Text = "";
                        rtbSH.Text = runtimeBackupText;
                        // The backup text is also put into rtb and coloured, so the user sees what
                        // is being written back.
                        rtb.Text = rtbSH.Text;
                        textColorChange();
                        rtb.SelectionStart = 0;
                        rtb.SelectedText = "";
                        writeAllInProgress = 1;
                        writeAll(1);
                    }
                }
                else if (writeComplexStage == 6)
                {
                    // Stage 6 repeats stage 5 after a failed copy. When the restore finishes, the
                    // write handler marks the error and moves to stage 7.
                    if (writeComplexStageExecuted == 0)
                    {
                        processReadBtn.Enabled = false;
                        processWriteBtn.Enabled = false;
                        userModeReadBtn.Enabled = false;
                        userModeWriteBtn.Enabled = false;
                        cboST.Enabled = false;
                        fileOpenBtn.Enabled = false;
                        fileSaveBtn.Enabled = false;
                        fileSaveAsBtn.Enabled = false;
                        GlobalVars.inProgress = 1;
                        quitBtn.Enabled = false;
                        rtb.ReadOnly = true;
                        writeComplexStageExecuted = 1;
                        respTimeOut = 100;
                        finalEditorText = rtbSH.Text;
                        rtbSH.Text = "";
                        rtbSH.Text = runtimeBackupText;
                        rtb.Text = rtbSH.Text;
                        textColorChange();
                        rtb.SelectionStart = 0;
                        rtb.SelectedText = "";
                        writeAllInProgress = 1;
                        writeAll(1);
                    }
                }
                else if (writeComplexStage == 7)
                {
                    if (writeComplexStageExecuted == 0)
                    {
                        writeComplexStageExecuted = 1;
                        // Stage 7 puts the user's file text back into both editors and ends the
                        // sequence. The final status is set only when no error was recorded.
                        GlobalVars.dontRunTextColorChanger = true;
                        rtbSH.Text = "";
                        rtbSH.Text = finalEditorText;
                        rtb.Text = finalEditorText;
                        GlobalVars.dontRunTextColorChanger = false;
                        textColorChange();
                        rtb.SelectionStart = 0;
                        rtb.SelectedText = "";
                        writeComplexStage = 0;
                        writeComplexInProgress = 0;
                        // The final status names the slot: index 1 is Default and indexes 2 to 5
                        // are Ext 1 to 4, with "Auto" added when autoFlag is set. autoFlag is
                        // cleared only on this success path.
                        if (writeComplexError == 0)
                        {
                            if (cboST.SelectedIndex == 1)
                            {
                                statusTextBox.Text = "Writing Default finished";
                            }
                            else if (cboST.SelectedIndex == 2)
                            {
                                if (GlobalVars.autoFlag == 0)
                                    statusTextBox.Text = "Writing Ext 1 finished";
                                else
                                    statusTextBox.Text = "Writing Auto Ext 1 finished";
                            }
                            else if (cboST.SelectedIndex == 3)
                            {
                                if (GlobalVars.autoFlag == 0)
                                    statusTextBox.Text = "Writing Ext 2 finished";
                                else
                                    statusTextBox.Text = "Writing Auto Ext 2 finished";
                            }
                            else if (cboST.SelectedIndex == 4)
                            {
                                if (GlobalVars.autoFlag == 0)
                                    statusTextBox.Text = "Writing Ext 3 finished";
                                else
                                    statusTextBox.Text = "Writing Auto Ext 3 finished";
                            }
                            else if (cboST.SelectedIndex == 5)
                            {
                                if (GlobalVars.autoFlag == 0)
                                    statusTextBox.Text = "Writing Ext 4 finished";
                                else
                                    statusTextBox.Text = "Writing Auto Ext 4 finished";
                            }
                            GlobalVars.autoFlag = 0;
                            statusTextBox.BackColor = Color.LightGreen;
                        }
                        userStatusValueLabel.Text = statusTextBox.Text;
                        getLoadedFileAppInfo();
                        restoreCOOS();
                        // textChanged 0 treats the restored editor text as unchanged after the
                        // sequence.
                        GlobalVars.textChanged = 0;

                        // In command-line mode a failed write is printed and retCode -16 is kept.
                        if ((GlobalVars.clineMode == 1) && (writeComplexError == 1))
                        {
                            Console.WriteLine("Restore finished, write failed.");
                            GlobalVars.retCode = -16;
                        }
                    }
                    
                }
            }
            // commandReady is cleared and timer1 restarted after all handling, on every call, so
            // the next reply can be picked up.
            GlobalVars.commandReady = 0;
            timer1.Start();
            return (0);
        }

        /// <summary>
        /// Ends a read after its last section, TS or, when the device has none, CO.
        /// </summary>
        private void finishRead()
        {
            // finishRead is called after the last section of a read (TS, or CO when the device has
            // no schedules). The status turns green only for a standalone read.
            if ((readComplexInProgress == 0) && 
                (writeComplexInProgress == 0))
            {
                statusTextBox.BackColor = Color.LightGreen;
            }
            // The final status uses the same memory choice as the section statuses, so ext slot 2
            // gives "Read ExtMem2 Completed".
            if (readRuntimeInProgress == 1)
            {
                if ((readComplexStage != 4) ||
                    (writeComplexStage == 1))
                {
                    statusTextBox.Text = "Read Runtime Completed";
                }
                else if (cboST.SelectedIndex == 1)
                {
                    statusTextBox.Text = "Read Default Completed";
                }
                else if (cboST.SelectedIndex >= 2)
                {
                    statusTextBox.Text = "Read ExtMem" +
                        nofExtMemSlot.ToString() + " Completed";
                }
            }
            else if (readDefaultInProgress == 1)
            {
                statusTextBox.Text = "Read Default Completed";
            }
            else if (readExtMemInProgress == 1)
            {
                statusTextBox.Text = "Read ExtMem" +
                    nofExtMemSlot.ToString() + " Completed";
            }
            userStatusValueLabel.Text = statusTextBox.Text;
            // In a live runtime read, the last section is appended to rtbSH and copied to rtb only
            // for a standalone read. The colour pass is skipped in complex stages 4 and 5, and
            // stage 4 then moves to 5.
            if (readRuntimeInProgress == 1)
            {
                if (rtbShow == 1)
                {
                    GlobalVars.dontRunTextColorChanger = true;
                    string rtbSHText = rtbSH.Text;
                    rtbSH.Text = "";
                    rtbSHText += responseString.ToString();
                    rtbSH.Text = rtbSHText;
                    if ((readComplexInProgress == 0) && 
                        (writeComplexInProgress == 0))
                    {
                        rtb.Text = rtbSH.Text;
                    }
                    GlobalVars.dontRunTextColorChanger = false;
                    if ((readComplexStage != 4) &&
                        (readComplexStage != 5))
                    {
                        textColorChange();
                    }
                    if ((readComplexInProgress == 1) && (readComplexStage == 4))
                    {
                        readComplexStage = 5;
                        readComplexStageExecuted = 0;
                    }
                }
                else if (readRuntimeInProgress == 1)
                {
                    // Without live display, readText collects the whole read. In stage 1 of a
                    // complex read or write, that text becomes runtimeBackupText and the sequence
                    // moves to stage 2. The complex write also clears its read flags here.
                    readText.Append(responseString);
                    if (readComplexInProgress == 1)
                    {
                        if (readComplexStage == 1)
                        {
                            runtimeBackupText = readText.ToString();
                            readComplexStage = 2;
                            readComplexStageExecuted = 0;
                        }
                    }
                    else if ((writeComplexInProgress == 1) &&
                        (writeComplexStage == 1))
                    {
                        runtimeBackupText = readText.ToString();
                        writeComplexStage = 2;
                        writeComplexStageExecuted = 0;
                        readAllInProgress = 0;
                        readRuntimeInProgress = 0;
                    }
                }
            }
            else
            {
                // A default or external read also collects into readText. Only stage 1 of a
                // complex read takes it as the runtime backup.
                readText.Append(responseString);
                if ((readComplexInProgress == 1) && 
                    (readComplexStage == 1))
                {
                    runtimeBackupText = readText.ToString();
                    readComplexStage = 2;
                    readComplexStageExecuted = 0;
                }
            }
            // The read counters are reset here. itemNumber is left at 0 rather than 1, and each
            // section start sets it to 1 again.
            responseString.Length = 0;
            readCommandsIndex = 0;
            itemNumber = 0;
            readAllInProgress = 0;
            responsePending = 0;
            // The controls are enabled even inside a complex sequence. The next stage's code locks
            // them again when it runs.
            fileOpenBtn.Enabled = true;
            fileSaveBtn.Enabled = true;
            fileSaveAsBtn.Enabled = true;
            processReadBtn.Enabled = true;
            userModeReadBtn.Enabled = true;
            processWriteBtn.Enabled = true;
            userModeWriteBtn.Enabled = true;
            GlobalVars.inProgress = 0;
            cboST.Enabled = true;
            rtb.ReadOnly = false;
            getLoadedFileAppInfo();
            // quitBtn is enabled only when cboST is not at index 0 and no complex sequence is
            // running.
            if ((cboST.SelectedIndex != 0) &&
                (readComplexInProgress != 1) &&
                (writeComplexInProgress != 1))
            {
                quitBtn.Enabled = true;
            }
            // textChanged is set to 1 after any read except one that is part of a complex write.
            if (writeComplexInProgress == 0)
            {
                GlobalVars.textChanged = 1;
            }
            // The port is closed only after a standalone read. Complex sequences keep it open for
            // their next stage.
            if ((readComplexInProgress == 0) && 
                (writeComplexInProgress == 0))
            {
                portClose();
            }
            GlobalVars.nofRepeats = 0;
            // On the user tab, interactive mode saves through the save-button handler.
            // Command-line mode first copies readText into rtb and sets openFileName to
            // clinReadFilePath, and only for a standalone read.
            if (tabControl.SelectedIndex == USER)
            {
                if (GlobalVars.clineMode == 0)
                {
                    fileSaveBtn_Click(null, null);
                }
                else if ((readComplexInProgress == 0) && 
                    (writeComplexInProgress == 0))
                {
                    rtb.Text = readText.ToString();
                    GlobalVars.openFileName = GlobalVars.clinReadFilePath;
                    fileSaveBtn_Click(null, null);
                }
            }
        }
	}
}

/*
 * Handles keyboard shortcuts and the save prompt on closing, and starts read and write sessions
 * with a device on a serial port. The read and write handlers reset progress flags and buffers,
 * disable controls, send a first packet through comm.WriteData, set responsePending and start
 * timer1. timer1_Tick then polls. When GlobalVars.commandReady is set, it passes the command code
 * to interpret. While a reply is pending, it counts ticks and resends GlobalVars.cmdBackup until
 * repeatCounterThreshold is passed, then reports an error and re-enables the controls. writeAll
 * walks the text in rtbSH section by section and line by line in three stages. It reports progress
 * through return codes and shared GlobalVars fields. In command-line mode (clineMode 1), console
 * output and GlobalVars.retCode take the place of dialogs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace USB_COM_Phase_2
{
	/// <summary>
	/// Summary description for USB_Communicator_Phase_2.
	/// </summary>
	public partial class USB_Communicator_Phase_2 : System.Windows.Forms.Form
	{
		// custom key detection (for keys like Ctrl-Z, custom help, any key,...)
		private void USB_Communicator_Phase_2_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Holds the caret position across an undo, because replacing rtb.Text moves the caret;
			// the saved value is put back once the text is restored.
			int curr;
			// The test is an equality, so it matches only when Control is the sole modifier:
			// Ctrl+Shift+S, for example, does nothing here.
			if (e.Modifiers == Keys.Control)
			{
				//ctrl-s
				if (e.KeyCode == Keys.S)
				{
					// SuppressKeyPress stops the key from also reaching the focused control as a
					// normal keypress; each shortcut below does the same.
					e.SuppressKeyPress = true;
					fileSaveBtn_Click(null, null);
				}

				// ctrl-o
				if (e.KeyCode == Keys.O)
				{
					e.SuppressKeyPress = true;
					fileOpenBtn_Click(null, null);
				}

				// ctrl-h
				if (e.KeyCode == Keys.H)
				{
					e.SuppressKeyPress = true;
					Help_Click(null, null);

				}

				//ctrl-q
				if (e.KeyCode == Keys.Q)
				{
					e.SuppressKeyPress = true;
					quitBtn_Click(null, null);
				}

				// ctrl-z
				if (e.KeyCode == Keys.Z)
				{
					e.SuppressKeyPress = true;
					// undoList is a stack of earlier editor texts. With the stack [A, B, C] (C on
					// top) and popHappened 0, C is dropped, B is restored and [A] is left. A
					// second Ctrl+Z restores A, which empties the stack, so A is pushed back and
					// stays the oldest state that can be restored.
					if (undoList.Count > 0)
					{
						curr = rtb.SelectionStart;
						GlobalVars.dontRunTextColorChanger = true;
						// Only the first undo after popHappened is cleared drops the top entry
						// before restoring; popHappened then stays 1, so later undos restore the
						// next entry directly.
						if (GlobalVars.popHappened == 0)
						{
							undoList.Pop();
						}
						GlobalVars.popHappened = 1;
						// If dropping the top entry emptied the stack, nothing is restored and the
						// text stays as it is.
						if (undoList.Count > 0)
						{
							rtb.Text = "";
							rtb.Text = undoList.Pop();
							if (undoList.Count == 0)
							{
								undoList.Push(rtb.Text);
							}
							// dontRunTextColorChanger is held true while the text is replaced, and
							// colouring is run once here by calling textColorChange directly.
							textColorChange();
							rtb.SelectionStart = curr;
							rtb.Select(rtb.SelectionStart, 0);
						}
						GlobalVars.dontRunTextColorChanger = false;
					}
				}
			}
			else if (e.KeyCode == Keys.Escape)
			{
				e.SuppressKeyPress = true;
				// Escape quits only when neither a complex read nor a complex write is running;
				// otherwise the key is swallowed and nothing happens.
				if ((readComplexInProgress == 0) && (writeComplexInProgress == 0))
				{
					quitBtn_Click(null, null);
				}
			}
			else if (e.KeyCode == Keys.F1)
			{
				e.SuppressKeyPress = true;
				Help_Click(null, null);
			}
		}

		/// <summary>
		/// Takes FormClosingEventArgs, so it runs as the form closes despite its name. It prompts
		/// only when the text changed, quitting was not forced and the program is not in
		/// command-line mode. e.Cancel is never set, so every answer lets the close go on; Save and
		/// SaveAs only save first.
		/// </summary>
		private void USB_Communicator_Phase_2_Deactivate(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			//sequence of text change check
			if (GlobalVars.textChanged == 1 && GlobalVars.quitForced == 0 && GlobalVars.clineMode == 0)
			{
				GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none; // no answer yet, so closing with X cancels
				Quitting qf = new Quitting();
				qf.ShowDialog();
				if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.Save)
				{
					//save changes
					fileSaveBtn_Click(null, null);
				}
				else if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.SaveAs)
				{
					//save as
					fileSaveAsBtn_Click(null, null);
				}
			}
		}


		//**************************************************************************
		//* Process Read Button
		//**************************************************************************

		private void processReadBtn_Click(System.Object sender, System.EventArgs e)
		{
			// In GUI mode the user may be asked to save or discard the current text, and the
			// controls are locked during the read. The else branch is the command-line path, which
			// has neither step.
			if (GlobalVars.clineMode == 0)
			{
				// The prompt appears when there are unsaved edits or when a file is open, because
				// the read replaces the editor contents either way.
				if ((GlobalVars.textChanged == 1) || (GlobalVars.openFileName != ""))
				{
					GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none; // no answer yet, so closing with X cancels
					ReadDiscard rdBox = new ReadDiscard();
					rdBox.ShowDialog();
					if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.Save)	//save
					{
						// opCancelled is checked after saving, as for save as, so a cancelled
						// save-as dialog keeps the current text.
						fileSaveBtn_Click(null, null);
						// After a completed save, the file name, title, both editor panes, the
						// header fields and the creation metadata are cleared, so the read starts
						// from an empty editor.
						if (GlobalVars.opCancelled == 0)
						{
							GlobalVars.openFileName = "";
							Text = "EasySet";
							rtbSH.Text = "";
							rtb.Text = "";
							appInfoNameTextBox.Text = "";
							appInfoNumberTextBox.Text = "";
							appInfoDescTextBox.Text = "";
							LFtextBox.Text = "";
							LFtextBox.BackColor = System.Drawing.SystemColors.Control;
							GlobalVars.creationDateTime = string.Empty;
							GlobalVars.creatorUser = string.Empty;
						}
					}
					else if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.SaveAs) //save as
					{
						fileSaveAsBtn_Click(null, null);
						if (GlobalVars.opCancelled == 0)
						{
							GlobalVars.openFileName = "";
							Text = "EasySet";
							rtbSH.Text = "";
							rtb.Text = "";
							appInfoNameTextBox.Text = "";
							appInfoNumberTextBox.Text = "";
							appInfoDescTextBox.Text = "";
							LFtextBox.Text = "";
							LFtextBox.BackColor = System.Drawing.SystemColors.Control;
							GlobalVars.creationDateTime = string.Empty;
							GlobalVars.creatorUser = string.Empty;
						}
					}
					else if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.Discard)	//discard
					{
						// On Discard, keepHeader 0 clears the header fields and the stored
						// changelog. Any other value keeps the header fields and copies the
						// changelog body out of rtb, which must happen before rtb is cleared
						// below.
						if (GlobalVars.keepHeader == 0)
						{
							GlobalVars.openFileName = "";
							Text = "EasySet";
							appInfoNameTextBox.Text = "";
							appInfoNumberTextBox.Text = "";
							appInfoDescTextBox.Text = "";
							LFtextBox.Text = "";
							GlobalVars.creationDateTime = string.Empty;
							GlobalVars.creatorUser = string.Empty;
							GlobalVars.changelogSubString = string.Empty;
						}
						else
						{
							// changelog hack start
							iofChangeLog = rtb.Text.IndexOf("// Changelog:");
							if (iofChangeLog == -1)
							{
								GlobalVars.changelogSubString = string.Empty;
							}
							else
							{
								iofChangeLogBodyStart = rtb.Text.IndexOf("//", (iofChangeLog + 2));
								if (iofChangeLogBodyStart == -1)
								{
									GlobalVars.changelogSubString = string.Empty;
								}
								else
								{
									iofChangeLogBodyEnd = rtb.Text.IndexOf("//*****", (iofChangeLogBodyStart + 2));
									if (iofChangeLogBodyEnd == -1)
									{
										GlobalVars.changelogSubString = string.Empty;
									}
									else
									{
										GlobalVars.changelogSubString = rtb.Text.Substring(iofChangeLogBodyStart, (iofChangeLogBodyEnd - iofChangeLogBodyStart));
									}
								}
							}

							// changelog hack end
						}

						// These lines run for every Discard, whatever keepHeader is, so the editor
						// is always emptied on Discard.
						rtbSH.Text = "";
						rtb.Text = "";
						LFtextBox.BackColor = System.Drawing.SystemColors.Control;
					}

					// Resets the dialog answer so that a later prompt cannot see this one.
					GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none;
				}

				// The read goes ahead when the last save was not cancelled, or when there was
				// nothing to ask about (no file open and no edits).
				if ((GlobalVars.opCancelled == 0) || ((GlobalVars.openFileName == "") && (GlobalVars.textChanged == 0)))
				{

					//clear executed commands
					GlobalVars.executedCommands.RemoveRange(0, GlobalVars.executedCommands.Count);

					// An empty port list means this click only fills the list. If ports are found,
					// it selects the first one, records the executable path, loads the ini file
					// and sets plugUsbAfterStart. timer1_Tick checks that flag after a successful
					// port test and then calls this method again to start the real read.
					if (cboPort.Items.Count == 0)
					{
						//populate port combo box
						comm.SetPortNameValues(cboPort);
						if (cboPort.Items.Count > 0)
						{
							cboPort.SelectedIndex = 0;
							GlobalVars.exeFilePath = Assembly.GetExecutingAssembly().Location;
							GlobalVars.plugUsbAfterStart = 1;
							loadIniFile();
						}
					}
					else
					{
						// portOpen returns non-zero on failure.
						if (portOpen() != 0)
						{
							MessageBox.Show("Couldn't open the port.", "Error");
						}

						else
						{
							// The controls stay disabled while the transfer runs; the timeout path
							// in timer1_Tick enables them again.
							processReadBtn.Enabled = false;
							processWriteBtn.Enabled = false;
							userModeReadBtn.Enabled = false;
							userModeWriteBtn.Enabled = false;
							cboST.Enabled = false;
							fileOpenBtn.Enabled = false;
							fileSaveBtn.Enabled = false;
							fileSaveAsBtn.Enabled = false;

							GlobalVars.inProgress = 1;

							//if discovering system
							if (cboST.SelectedIndex != 0)
							{
								quitBtn.Enabled = false;
							}

							//Clear RTB Content
							GlobalVars.dontRunTextColorChanger = true;
							rtb.Text = "";
							GlobalVars.dontRunTextColorChanger = false;
							//clear buffers
							Array.Resize(ref GlobalVars.inBuffer, 0);
							runtimeBackupText = "";
							finalEditorText = "";
							readText.Length = 0;

							// All three read-phase flags are cleared and only the runtime flag is
							// set, so every read session starts with the runtime read.
							readRuntimeInProgress = 0;
							readDefaultInProgress = 0;
							readExtMemInProgress = 0;

							readRuntimeInProgress = 1;
							// cboST index 0 reads runtime only and index 1 reads all. Indexes 2
							// and up read all plus extended memory; indexes 6 and up are
							// autoconvert entries.
							if (cboST.SelectedIndex == 0)
							{
								//read only runtime
								rtbShow = 1;
							}
							else if (cboST.SelectedIndex == 1)
							{
								//read all
								readComplexInProgress = 1;
								readComplexStage = 1;
								rtbShow = 0;
							}
							else if (cboST.SelectedIndex > 1)
							{
								//read all ext
								readComplexInProgress = 1;
								readComplexStage = 1;
								rtbShow = 0;
							}

							//check if autoconvert
							if (cboST.SelectedIndex > 5)
							{
								// Autoconvert entries are mapped four places down onto the
								// matching Ext entry: 7 becomes 3, which gives nofExtMemSlot 2
								// below.
								cboST.SelectedIndex -= 4;
							}

							//number of extended memory slots (ext1,ext2,ext3,ext4)
							if (cboST.SelectedIndex > 1)
							{
								// Index 2 gives one extended slot and index 5 gives four, so the
								// count is the index minus 1.
								nofExtMemSlot = cboST.SelectedIndex - 1;
							}

							statusTextBox.Text = "Discovering system";
							userStatusValueLabel.Text = statusTextBox.Text;
							statusTextBox.BackColor = System.Drawing.Color.Yellow;

							GlobalVars.nofRepeats = 0;

							// The timer is started before the packet is sent, so the first tick
							// already watches for the reply. responsePending 1 makes each tick
							// count toward the timeout. writeAll stage 1 and the port-test retry
							// send the same packet.
							timer1.Start();

							rtb.ReadOnly = true;
							comm.WriteData("01 08 01 02");
							responsePending = 1;
							//clear edit window and main window
							rtb.Text = "";
							rtbSH.Text = "";
						}
					}
				}
			}
			else
			{
				// The command-line read follows the same steps without prompts or control locking;
				// a port failure is reported through retCode -20.
				if (portOpen() != 0)
				{
					Console.WriteLine("Could not open COM port");
					GlobalVars.retCode = -20;
				}
				else
				{
					GlobalVars.inProgress = 1;
					readRuntimeInProgress = 0;
					readDefaultInProgress = 0;
					readExtMemInProgress = 0;

					readRuntimeInProgress = 1;
					// Any non-zero index starts a complex read here, which covers both "all" and
					// the extended variants at once.
					if (cboST.SelectedIndex > 0)
					{
						//read all or read all ext
						readComplexInProgress = 1;
						readComplexStage = 1;
					}

					//check if autoconvert
					if (cboST.SelectedIndex > 5)
					{
						cboST.SelectedIndex -= 4;
					}

					//number of extended memory slots (ext1,ext2,ext3,ext4)
					if (cboST.SelectedIndex > 1)
					{
						nofExtMemSlot = cboST.SelectedIndex - 1;
					}

					GlobalVars.nofRepeats = 0;
					timer1.Start();

					rtb.ReadOnly = true;
					comm.WriteData("01 08 01 02");
					responsePending = 1;
				}
			}
		}

		//**************************************************************************
		//* Process Write Button
		//**************************************************************************

		private void processWriteBtn_Click(System.Object sender, System.EventArgs e)
		{

			// portOpen returns non-zero on failure; GUI mode reports it in a dialog, command-line
			// mode on the console with retCode -20.
			if (portOpen() != 0)
			{
				if (GlobalVars.clineMode == 0)
				{
					MessageBox.Show("Couldn't open the port.", "Error");
				}
				else
				{
					Console.WriteLine("Couldn't open the port.");
					GlobalVars.retCode = -20;
				}
			}
			else
			{
				//clear executed commands
				GlobalVars.executedCommands.RemoveRange(0, GlobalVars.executedCommands.Count);

				//block all
				processReadBtn.Enabled = false;
				// Unlike a read, a write also disables Quit, whatever the storage type.
				processWriteBtn.Enabled = false;
				userModeReadBtn.Enabled = false;
				userModeWriteBtn.Enabled = false;
				quitBtn.Enabled = false;
				cboST.Enabled = false;

				GlobalVars.inProgress = 1;

				//clear buffers
				runtimeBackupText = "";
				finalEditorText = "";
				readText.Length = 0;

				readRuntimeInProgress = 0;
				readDefaultInProgress = 0;
				readExtMemInProgress = 0;
				// an earlier failed write does not count against this one
				writeComplexError = 0;

				// rtbShow ends up 0 for every storage type on a write.
				if (cboST.SelectedIndex == 0)
				{
					//runtime only
					rtbShow = 0;
				}
				else if (cboST.SelectedIndex == 1)
				{
					//all
					writeComplexInProgress = 1;
					writeComplexStage = 1;
					rtbShow = 0;
				}
				else if (cboST.SelectedIndex > 1)
				{
					//all ext
					writeComplexInProgress = 1;
					writeComplexStage = 1;
					rtbShow = 0;
				}

				//check if autoconvert
				if (cboST.SelectedIndex > 5)
				{
					cboST.SelectedIndex -= 4;
					// autoFlag records that an autoconvert entry was chosen, because SelectedIndex
					// is remapped on the next line. writeAll uses the flag to add "Auto" to its
					// status text.
					GlobalVars.autoFlag = 1;
				}
				else
				{
					GlobalVars.autoFlag = 0;
				}

				//number of extended memory slots (ext1,ext2,ext3,ext4)
				if (cboST.SelectedIndex > 1)
				{
					nofExtMemSlot = cboST.SelectedIndex - 1;
				}

				//discover if runtime only
				if (writeComplexInProgress == 0)
				{
					
					// A runtime-only write sends its own request at once and sets
					// setCOSInProgress. A complex write, handled in the else branch, first asks
					// for the unit state with the discovery packet.
					rtb.ReadOnly = true;
					// Nothing is left selected, so clearing the selection deletes none of the text.
					rtb.Select(0, 0);
					rtb.SelectedText = "";
					// writeAll parses rtbSH, not rtb, so the editor text is copied into it before
					// the write starts.
					rtbSH.Text = rtb.Text;
					timer1.Start();
					comm.WriteData("01 08 03 9C 01 00");
					responsePending = 1;
					setCOSInProgress = 1;
				}
				else
				{
					//ask for unit state and proceed only if in runtime
					readAllInProgress = 1;
					// readAllInProgress and readRuntimeInProgress are set so that the state query
					// is handled as a discovery read before any writing.
					readRuntimeInProgress = 1;
					statusTextBox.Text = "Discovering system";
					userStatusValueLabel.Text = statusTextBox.Text;
					statusTextBox.BackColor = System.Drawing.Color.Yellow;
					fileOpenBtn.Enabled = false;
					fileSaveBtn.Enabled = false;
					fileSaveAsBtn.Enabled = false;
					GlobalVars.nofRepeats = 0;
					timer1.Start();
					rtb.ReadOnly = true;
					rtb.Select(0, 0);
					rtb.SelectedText = "";
					rtbSH.Text = rtb.Text;
					comm.WriteData("01 08 01 02");
					responsePending = 1;
				}
			}	//end of port open success
		}

		//**************************************************************************
		//* User Mode Read Button
		//**************************************************************************

		private void userModeReadBtn_Click(System.Object sender, System.EventArgs e)
		{
            // The user-mode read button does exactly what the main read button does.
            processReadBtn_Click(sender, e);
		}

		//**************************************************************************
		//* User Mode Write Button
		//**************************************************************************

		private void userModeWriteBtn_Click(System.Object sender, System.EventArgs e)
		{
			// In command-line mode, the file given on the command line is always opened. In GUI
			// mode, a file is opened only when none is set yet.
			if (GlobalVars.clineMode == 1)
			{
				GlobalVars.fileName = GlobalVars.clinWriteFilePath;
				fileOpenBtn_Click(null, null);
			}
			else
			{
				if (GlobalVars.fileName == string.Empty)
				{
					fileOpenBtn_Click(null, null);
				}
			}

			// The write starts only if a file name is set after the open attempt; otherwise the
			// opened-file state is cleared.
			if (GlobalVars.fileName.Length > 0)
			{
				processWriteBtn_Click(sender, e);
			}
			else
			{
				clearOpenedFile();
			}
		}

		//**************************************************************************
		//* Discover all (2 stages)
		//**************************************************************************

		private void discoverAll(int stage)
		{
			// Stage 1 sends a single probe and moves from read-all to discover-all mode. Stage 2
			// sends one queued command from readCommandsDiscovery per call.
			if (stage == 1)
			{
				//send pkt to excite response
				comm.WriteData("01 08 01 00");
				readAllInProgress = 0;
				discoverAllInProgress = 1;
			}

			else if (stage == 2)
			{
				//if there are items left to process in readCommands
				if (readCommandsIndex < readCommandsDiscovery.Count)
				{
					// Each call sends the next queued command and waits for its reply. After the
					// last one, the next call resets the index and empties the queue, so a later
					// discovery starts fresh.
					comm.WriteData(readCommandsDiscovery[readCommandsIndex]);
					readCommandsIndex++;
					responsePending = 1;
				}
				else
				{
					readCommandsIndex = 0;
					responsePending = 0;
					readCommandsDiscovery.RemoveRange(0, readCommandsDiscovery.Count);
				}
			}
		}

		//**************************************************************************
		//* Write all (3 stages)
		//**************************************************************************

		private int writeAll(int stage)
		{
			// Return codes: 0 means a discovery was sent, a section was found or a key is ready to
			// send (readyTW 1). 1 means the next section was entered and 2 means a line was
			// skipped. -1 means no sections are left, and -2 to -5 are syntax errors.
			if (stage == 1)
			{		//setup progressbar and send discover command

				// discOnly 1 stops timer1_Tick from moving the progress bar while discovery runs.
				GlobalVars.discOnly = 1;
				GlobalVars.wrError = 0;		//reset write error

				//update pbar if write all and not complex read / write
				if (readComplexInProgress == 0 && writeComplexInProgress == 0)
				{
					// Inside a complex read or write, the progress maximum is left as it is, so a
					// plain write-all sizes the bar to the line count of rtbSH.
					progressBar.Maximum = getNofLines(rtbSH);
					userProgressBar.Maximum = progressBar.Maximum;
					GlobalVars.pBarMaxValue = progressBar.Maximum;
				}

				statusTextBox.Text = "Discovery in progress";
				userStatusValueLabel.Text = statusTextBox.Text;
				statusTextBox.BackColor = System.Drawing.Color.Yellow;
				fileOpenBtn.Enabled = false;
				fileSaveBtn.Enabled = false;
				fileSaveAsBtn.Enabled = false;

				// Resets the section cursor that stages 2 and 3 move through the text.
				GlobalVars.sectionID = "";
				GlobalVars.sectionStart = 0;
				GlobalVars.sectionIter = 0;

				timer1.Start();
				comm.WriteData("01 08 01 02");
				responsePending = 1;

				return 0;
			}
			else if (stage == 2)
			{	//find section () positions
				if (GlobalVars.sectionStart <= rtbSH.Text.Length)
				{
					// getBRSS returns the section name found at or after sectionStart, or "-1" if
					// there is none. It sets ei to the position just after the section header.
					GlobalVars.sectionID = getBRSS(rtbSH.Text, GlobalVars.sectionStart, ref GlobalVars.ei);

					if (GlobalVars.sectionID == "-1")
					{
						//no more sections left
						return -1;
					}
					else
					{
						/* sectionstart = rtb index of start section
				       (continues from where section id function stopped)
				       (kind of continues from rightsquarebracket in "(App Info]\r\n" in new brackets text format) */
						if (getBRSS(rtbSH.Text, GlobalVars.ei, ref GlobalVars.sectionEnd) == "-1")
						{
							// If no later section header follows, the current section runs to the
							// end of the text.
							GlobalVars.sectionEnd = rtbSH.Text.Length;
						}

						GlobalVars.sectionFirstLine = rtbSH.GetLineFromCharIndex(GlobalVars.ei);
						GlobalVars.sectionLastLine = rtbSH.GetLineFromCharIndex(GlobalVars.sectionEnd);
						// nofSelectionLines counts the lines from the section's first line up to
						// the line holding the next header.
						GlobalVars.nofSelectionLines = GlobalVars.sectionLastLine - GlobalVars.sectionFirstLine;
						// In stage 2 this is an absolute character index, unlike the relative
						// offset in stage 3. With sectionStart still at the 0 that stage 1 set,
						// stage 3 adding it moves the cursor to that line.
						GlobalVars.sectionOffset = rtbSH.GetFirstCharIndexFromLine(GlobalVars.sectionLastLine);

						GlobalVars.sectionIter = GlobalVars.sectionFirstLine;

						return 0;
					}
				}
				else
				{
					//end of text in rtf...nothing found but end of file...success
					return -1;
				}

			}
			else if (stage == 3)
			{
				/* find next section name or no more text in rtb window
				   (from where previous code stopped(ie continues from where
				    section id function stopped) */
				if (GlobalVars.sectionIter < GlobalVars.sectionFirstLine + GlobalVars.nofSelectionLines - 1)
				{

					// Stage 3 handles one line per call while sectionIter is below
					// sectionFirstLine + nofSelectionLines - 1. With sectionFirstLine 10 and
					// nofSelectionLines 4, the calls at 10, 11 and 12 each read a line, and the
					// call at 13 moves on to the next section.
					GlobalVars.line = getNextLine(rtbSH, GlobalVars.ei);

					rtbSH.SelectionStart = GlobalVars.sectionIter;
					rtbSH.SelectionLength = 0;
					// ei moves to the start of the following line, so that the next call's
					// getNextLine reads it.
					GlobalVars.ei = rtbSH.GetFirstCharIndexFromLine(GlobalVars.sectionIter + 1);

					// The value and the key counters are cleared before each line, so that nothing
					// carries over from the previous key.
					GlobalVars.value = 0;

					//reset iterator to beginning (00) value
					GlobalVars.keyIterNum = 0;
					GlobalVars.keyParNum = 0;

					GlobalVars.key = getKeyValue(GlobalVars.line, ref GlobalVars.value, ref GlobalVars.iOffset);

					// getKeyValue returns the codes "-1" to "-4" instead of a key; only a
					// non-empty key outside those codes is passed to parseKey.
					if (GlobalVars.key != "-1" && GlobalVars.key != "-2" && GlobalVars.key != "-3"
						&& GlobalVars.key != "-4" && GlobalVars.key.Length > 0)
					{

						// parse only a valid key
						GlobalVars.keyParNum = parseKey(GlobalVars.key, GlobalVars.sectionID, ref GlobalVars.keyIterNum);
						//if we managed to detect key from pktConfig[sectionID] array then break to allow for pkt communication
						if (GlobalVars.keyParNum != -1)
						{
							// readyTW 1 signals that a parsed key is ready for packet exchange;
							// sectionIter still advances, so the next call reads the next line.
							GlobalVars.readyTW = 1;

							//one step breaks with the key
							GlobalVars.sectionIter++;

							return 0;
						}
						else
						{
							statusTextBox.Text = "Key syntax error";
							userStatusValueLabel.Text = statusTextBox.Text;
							statusTextBox.BackColor = System.Drawing.Color.OrangeRed;
							// Every error branch advances sectionIter, so a later call continues
							// with the next line. Only a plain write (no complex read or write
							// running) calls restoreCOOS here.
							GlobalVars.wrError = 1;
							//one step breaks with the key
							GlobalVars.sectionIter++;
							
							if (readComplexInProgress == 0 && writeComplexInProgress == 0)
							{
								restoreCOOS();
							}
							
							return (-2);
						}
					}
					else if (GlobalVars.key == "-1" && GlobalVars.line.Length != 0)
					{
						statusTextBox.Text = "Syntax error in section " + GlobalVars.sectionID;
						userStatusValueLabel.Text = statusTextBox.Text;
						statusTextBox.BackColor = System.Drawing.Color.OrangeRed;
						
						//one step breaks with the key
						GlobalVars.sectionIter++;

						if (readComplexInProgress == 0 && writeComplexInProgress == 0)
						{
							restoreCOOS();
						}
						return (-3);
					}
					else if (GlobalVars.key == "-2")
					{
						statusTextBox.Text = "Syntax error in section " + GlobalVars.sectionID;
						userStatusValueLabel.Text = statusTextBox.Text;
						statusTextBox.BackColor = System.Drawing.Color.OrangeRed;
						// wrError 2 marks this error; the "-1" and empty-key branches set no
						// wrError value.
						GlobalVars.wrError = 2;
						//one step breaks with the key
						GlobalVars.sectionIter++;
						
						if (readComplexInProgress == 0 && writeComplexInProgress == 0)
						{
							restoreCOOS();
						}
						return (-4);
					}
					else if (GlobalVars.key.Length == 0 && GlobalVars.line.Length != 0)
					{
						statusTextBox.Text = "Syntax error in section " + GlobalVars.sectionID;
						userStatusValueLabel.Text = statusTextBox.Text;
						statusTextBox.BackColor = System.Drawing.Color.OrangeRed;
						
						//one step breaks with the key
						GlobalVars.sectionIter++;

						if (readComplexInProgress == 0 && writeComplexInProgress == 0)
						{
							restoreCOOS();
						}
						return (-5);
					}
					else
					{
						// Lines that carry no key, such as an empty line or the "-3" and "-4"
						// codes, are skipped. Return value 2 tells the caller that nothing was
						// queued, and wrError is cleared.
						GlobalVars.sectionIter++;
						GlobalVars.wrError = 0;
						
						return 2;
					}
				}
				else
				{
					// sectionStart advances by the length of the section just done, measured from
					// its first line to its last, and by one at least, so a header on the last
					// line of the text ends the write.
					GlobalVars.sectionStart += Math.Max(GlobalVars.sectionOffset, 1);

					// If the cursor has moved past the end of the text, the write is over and -1
					// is returned, the same result as finding no further section.
					if (GlobalVars.sectionStart <= rtbSH.Text.Length)
					{
						GlobalVars.sectionID = getBRSS(rtbSH.Text, GlobalVars.sectionStart, ref GlobalVars.ei);

						if (GlobalVars.sectionID == "-1")
						{
							//no more sections left
							return -1;
						}
						else
						{
							// The status line is updated only for the read and write stages
							// checked here. cboST indexes 2 to 5 (after remapping) name Ext 1 to
							// Ext 4, and autoFlag adds "Auto".
							if (readComplexInProgress == 1)
							{
								if (readComplexStage == 5 || readComplexStage == 7)
								{
									statusTextBox.Text = "Writing Runtime " + GlobalVars.sectionID + "s";
								}
							}
							else if (writeComplexInProgress == 1)
							{
								if (writeComplexStage == 3)
								{
									if (cboST.SelectedIndex == 1)
									{
										statusTextBox.Text = "Writing Default " + GlobalVars.sectionID + "s";
									}
									else if (cboST.SelectedIndex == 2)
									{
										if (GlobalVars.autoFlag == 0)
										{
											statusTextBox.Text = "Writing Ext 1 " + GlobalVars.sectionID + "s";
										}
										else
										{
											statusTextBox.Text = "Writing Auto Ext 1 " + GlobalVars.sectionID + "s";
										}
									}
									else if (cboST.SelectedIndex == 3)
									{
										if (GlobalVars.autoFlag == 0)
										{
											statusTextBox.Text = "Writing Ext 2 " + GlobalVars.sectionID + "s";
										}
										else
										{
											statusTextBox.Text = "Writing Auto Ext 2 " + GlobalVars.sectionID + "s";
										}
									}
									else if (cboST.SelectedIndex == 4)
									{
										if (GlobalVars.autoFlag == 0)
										{
											statusTextBox.Text = "Writing Ext 3 " + GlobalVars.sectionID + "s";
										}
										else
										{
											statusTextBox.Text = "Writing Auto Ext 3 " + GlobalVars.sectionID + "s";
										}
									}
									else if (cboST.SelectedIndex == 5)
									{
										if (GlobalVars.autoFlag == 0)
										{
											statusTextBox.Text = "Writing Ext 4 " + GlobalVars.sectionID + "s";
										}
										else
										{
											statusTextBox.Text = "Writing Auto Ext 4 " + GlobalVars.sectionID + "s";
										}
									}

								}
								else if (writeComplexStage == 5 || writeComplexStage == 6)
								{
									statusTextBox.Text = "Writing Runtime " + GlobalVars.sectionID + "s";
								}
							}
							else
							{
								statusTextBox.Text = "Writing Runtime " + GlobalVars.sectionID + "s";
							}

							userStatusValueLabel.Text = statusTextBox.Text;

							if (getBRSS(rtbSH.Text, GlobalVars.ei, ref GlobalVars.sectionEnd) == "-1")
							{
								GlobalVars.sectionEnd = rtbSH.Text.Length;
							}

							GlobalVars.sectionFirstLine = rtbSH.GetLineFromCharIndex(GlobalVars.ei);
							GlobalVars.sectionLastLine = rtbSH.GetLineFromCharIndex(GlobalVars.sectionEnd);
							GlobalVars.nofSelectionLines = GlobalVars.sectionLastLine - GlobalVars.sectionFirstLine;
							// Here sectionOffset is the character distance from the section's
							// first line to its last line, which the next section change adds to
							// sectionStart.
							GlobalVars.sectionOffset = rtbSH.GetFirstCharIndexFromLine(GlobalVars.sectionLastLine) - rtbSH.GetFirstCharIndexFromLine(GlobalVars.sectionFirstLine);

							GlobalVars.sectionIter = GlobalVars.sectionFirstLine;

							// Return value 1 means a new section was entered and its line range is
							// set, but no line was read yet.
							return 1;
						}
					}
					else
					{
						//end of text in rtf...nothing found but end of file...success
						return -1;
					}
				}
			}
			// Reached only for a stage other than 1, 2 or 3.
			return 0;
		}

		//**************************************************************************
		//* Just repeat command stored in backup buffer
		//**************************************************************************

		private void repeatCmd()
		{
			// Resends the last command unchanged. repeatCounter is the per-command retry count
			// checked against the threshold; nofRepeats is a session total that the read and write
			// starts reset to 0.
			comm.WriteData(GlobalVars.cmdBackup);
			repeatCounter++;
			GlobalVars.nofRepeats++;
		}

		//**************************************************************************
		//* The main tick handler where we interpret answers from the terminal
		//**************************************************************************

		private void timer1_Tick(System.Object sender, System.EventArgs e)
		{

			//unblock, data received
			//COM PORT or packet struction transaction started
			if (GlobalVars.commandReady == 1)
			{
				//COM PORT TEST
				if (GlobalVars.testComPortMode == 1)
				{
					// A reply during a port test means the selected port works: the probe ends and
					// the port is recorded.
					responsePending = 0;
					GlobalVars.commandReady = 0;
					if (GlobalVars.clineMode == 0)
					{
						// In command-line mode the timer keeps running, so the same tick loop can
						// carry the next steps.
						timer1.Stop();
					}

					// The retry limit is set back to 20 for later transactions.
					repeatCounter = 0;
					//for com testing set repeat thershold to 20
					repeatCounterThreshold = 20;

					GlobalVars.testComPortMode = 0;

					//unblock processRead button
					userModeReadBtn.Enabled = true;
					userModeWriteBtn.Enabled = true;


					GlobalVars.detectedWorkingComport = cboPort.Items[cboPort.SelectedIndex].ToString();
					updateIni();
					// The status text is set only when foundComPortIni is 1; the message depends
					// on whether the working port differs from the one stored in the ini file.
					if (GlobalVars.foundComPortIni == 1)
					{
						if (GlobalVars.iniFileStoredPort != GlobalVars.detectedWorkingComport)
						{
							statusTextBox.Text = cboPort.Items[cboPort.SelectedIndex]
							+ " found working, saved in Ini file. Ready.";
						}
						else
						{
							statusTextBox.Text = cboPort.Items[cboPort.SelectedIndex]
							+ " found working. Ready.";
						}

						GlobalVars.foundComPortIni = 0;
					}

					userStatusValueLabel.Text = statusTextBox.Text;
					cboPort.Enabled = true;

					if (GlobalVars.clineMode == 1)
					{
						parseCline();
					}
					// Completes the first-click path of processReadBtn_Click: once a working port
					// is found, the read that was held back starts now.
					if (GlobalVars.plugUsbAfterStart == 1)
					{
						GlobalVars.plugUsbAfterStart = 0;
						processReadBtn_Click(null, null);
					}
				}
				// DISCOVER / READ / WRITE COMMANDS
				else
				{
					//stop ticking and start again only if write error is not encounterd
					if (GlobalVars.clineMode == 0)
					{
						// The timer is stopped before interpret runs; it is not restarted in this
						// handler.
						timer1.Stop();
					}

					// stop retrying transaction that will happen only if repeatcounter is still lower
					// than the threshold
					repeatCounter = 0;

					// interpreting received packet, executing the next step of the current loop
					// in discover, read or write
					interpret(GlobalVars.commandCode);

					//update progressBar
					if (GlobalVars.discOnly == 0)
					{

						// Each handled reply moves the bar by one until pBarMaxValue. Past that,
						// only pBarExtraValue grows: with a maximum of 120, 125 replies leave the
						// bar at 120 and add 5 to pBarExtraValue.
						if (progressBar.Value < GlobalVars.pBarMaxValue)
						{
							progressBar.Value += 1;
							userProgressBar.Value += 1;
							PBValLabel.Text = progressBar.Value.ToString();
							PBMLabel.Text = progressBar.Maximum.ToString();
						}
						else
						{
							//shown on statusbar
							GlobalVars.pBarExtraValue += 1;
						}
					}
				}
			}

			//block
			if (responsePending == 1)
			{
				//COM PORT
				if (GlobalVars.testComPortMode == 1)
				{
					GlobalVars.timerIter += 1;
					// The timeout is the tick count times the timer interval. With Interval 100
					// and respTimeOut 1000, the condition first holds on tick 10.
					if ((GlobalVars.timerIter * timer1.Interval) >= respTimeOut)
					{
						// The test is <=, so a threshold of 20 allows 21 resends before the
						// current port is given up.
						if (repeatCounter <= repeatCounterThreshold)
						{
							repeatCmd();
						}
						else
						{
							repeatCounter = 0;

							portClose();
							// If the port fails, it is closed and the next port in the list is
							// opened and probed. After the last port, the search stops with an
							// error, or with retCode -10 in command-line mode.
							if (cboPort.SelectedIndex < cboPort.Items.Count - 1)
							{
								cboPort.SelectedIndex += 1;
								statusTextBox.Text = "Testing COM Port: " + cboPort.Items[cboPort.SelectedIndex];
								userStatusValueLabel.Text = statusTextBox.Text;
								portOpen();
								timer1.Start();
								comm.WriteData("01 08 01 02");
								responsePending = 1;
							}
							else
							{
								if (GlobalVars.clineMode == 0)
								{
									MessageBox.Show(	
									"No compatible device found on any of the available COM ports.",
									"Communication Port Detection Error");
									statusTextBox.Text = "Testing Com Ports failed";
									userStatusValueLabel.Text = statusTextBox.Text;
								}
								else
								{
									Console.Write("No compatible device found on any of the available COM ports");
									GlobalVars.retCode = -10;
								}

								GlobalVars.testComPortMode = 0;

								//unblock processRead button
								userModeReadBtn.Enabled = true;
								userModeWriteBtn.Enabled = true;

								//for next round, for write apply
								repeatCounterThreshold = 20;

								// Clearing responsePending stops the timeout counting on later
								// ticks.
								responsePending = 0;

							}
						}
					}
				}
				else	//DISCOVER / READ / WRITE COMMANDS
				{
					GlobalVars.timerIter += 1;
					if ((GlobalVars.timerIter * timer1.Interval) >= respTimeOut)
					{
						//repeat until threshold, return error if we got no response after that
						if (repeatCounter <= repeatCounterThreshold)
						{
							// The retry limit comes from repeatCounterThreshold, which the
							// port-test paths set to 20.
							repeatCmd();
						}
						else
						{
							// The error text depends on which operation was running when the
							// retries ran out.
							if (readAllInProgress == 1 || readComplexInProgress == 1)
							{
								statusTextBox.Text = "Error while Reading";
							}
							else if (writeAllInProgress == 1 || rbwInProgress == 1 || writeComplexInProgress == 1)
							{
								statusTextBox.Text = "Error while Writing";
							}
							else
							{
								statusTextBox.Text = "Error";
							}
							userStatusValueLabel.Text = statusTextBox.Text;

							statusTextBox.BackColor = System.Drawing.Color.OrangeRed;
							CDtextBox.Text = "";

							userModeConnectedDeviceLabel.Text = "";
							userModeConnectedDeviceLabel.Visible = false;

							//reset repeat counter
							repeatCounter = 0;

							// After the retries run out, every in-progress flag is cleared, the
							// controls are enabled again and the editor becomes editable.
							readError = 1;

							discoverAllInProgress = 0;
							readAllInProgress = 0;
							responsePending = 0;

							// The save buttons come back only if there are unsaved edits, and the
							// Write button only if the editor holds text.
							if (GlobalVars.textChanged == 1)
							{
								fileSaveBtn.Enabled = true;
								fileSaveAsBtn.Enabled = true;
							}

							cboPort.Enabled = true;
							fileOpenBtn.Enabled = true;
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

							//reset vars
							repeatCounter = 0;
							discoverAllInProgress = 0;
							readAllInProgress = 0;
							writeAllInProgress = 0;
							rbwInProgress = 0;
							headerPrinted = 0;
							readError = 0;

							progressBar.Value = 0;
							userProgressBar.Value = 0;

							// Progress bars are reset to 0 with a maximum of 10000; writeAll stage
							// 1 sets the real maximum for the next plain write.
							progressBar.Maximum = 10000;
							userProgressBar.Maximum = 10000;
						}
					}
				}
			}
		}

	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Text;

namespace USB_COM_Phase_2
{
	public partial class USB_Communicator_Phase_2 : Form
	{
		private CommunicationManager comm = new CommunicationManager();

        // communication commands
        public const int DISCOVERY = 0x00; // class = 0x00, cmd = 0x00
        public const int CE        = 0x01; // class = 0x00, cmd = 0x01
        public const int PT        = 0x02; // class = 0x00, cmd = 0x02
        public const int CT        = 0x03; // class = 0x00, cmd = 0x03

        public const int CS        = 0x10; // class = 0x01, cmd = 0x00
        public const int AA        = 0x11; // class = 0x01, cmd = 0x01
        public const int MC        = 0x12; // class = 0x01, cmd = 0x02

        public const int TD        = 0x20; // class = 0x02, cmd = 0x00
        public const int RC        = 0x21; // class = 0x02, cmd = 0x01
        public const int WC        = 0x22; // class = 0x02, cmd = 0x02

        public const int CD        = 0x30; // class = 0x03, cmd = 0x00
        public const int CC        = 0x40; // class = 0x04, cmd = 0x00

        public const int UI        = 0x50; // class = 0x05, cmd = 0x00
        public const int AO        = 0x60; // class = 0x06, cmd = 0x00
        public const int FO        = 0x70; // class = 0x07, cmd = 0x00
        public const int BO        = 0x80; // class = 0x08, cmd = 0x00

        public const int PR        = 0x90; // class = 0x09, cmd = 0x00
        public const int prUP      = 0x90; // class = 0x09, cmd = 0x00
        public const int prTS      = 0x91; // class = 0x09, cmd = 0x01
        public const int prLP      = 0x92; // class = 0x09, cmd = 0x02
        public const int prDI      = 0x93; // class = 0x09, cmd = 0x03
        public const int prUI      = 0x94; // class = 0x09, cmd = 0x04
        public const int prAL      = 0x95; // class = 0x09, cmd = 0x05
        public const int prFU      = 0x96; // class = 0x09, cmd = 0x06
        public const int prAO      = 0x97; // class = 0x09, cmd = 0x07
        public const int prFO      = 0x98; // class = 0x09, cmd = 0x08
        public const int prDO      = 0x99; // class = 0x09, cmd = 0x09
        public const int prCO      = 0x9A; // class = 0x09, cmd = 0x0A
        public const int prOE      = 0x9B; // class = 0x09, cmd = 0x0B
        public const int prSP      = 0x9C; // class = 0x09, cmd = 0x0C

        public const int PW        = 0xA0; // class = 0x0A, cmd = 0x00
        public const int pwUP      = 0xA0; // class = 0x0A, cmd = 0x00
        public const int pwTS      = 0xA1; // class = 0x0A, cmd = 0x01
        public const int pwLP      = 0xA2; // class = 0x0A, cmd = 0x02
        public const int pwDI      = 0xA3; // class = 0x0A, cmd = 0x03
        public const int pwUI      = 0xA4; // class = 0x0A, cmd = 0x04
        public const int pwAL      = 0xA5; // class = 0x0A, cmd = 0x05
        public const int pwFU      = 0xA6; // class = 0x0A, cmd = 0x06
        public const int pwAO      = 0xA7; // class = 0x0A, cmd = 0x07
        public const int pwFO      = 0xA8; // class = 0x0A, cmd = 0x08
        public const int pwDO      = 0xA9; // class = 0x0A, cmd = 0x09
        public const int pwCO      = 0xAA; // class = 0x0A, cmd = 0x0A
        public const int pwOE      = 0xAB; // class = 0x0A, cmd = 0x0B
        public const int pwSP      = 0xAC; // class = 0x0A, cmd = 0x0C

        // temperatuure unit
        public const int CELSIUS = 0;
        public const int FAHRENHEIT = 1;

        // discovery - available device type
        public const int TCX2 = 1;

        // discovery - ESSA tool hardware description
        public const int t_40863 = 0;
        public const int t_14050 = 1;
        public const int t_13343 = 2;
        public const int t_13060 = 3;
        public const int t_14273 = 4;
        public const int t_24261 = 5;

        // modes
        public const int USER = 0;
        public const int EXPERT = 1;

        // ESSA id
        public const string ESSA = "08";

        // stack for undo function
        Stack<string> undoList = new Stack<string>();

        // hex response variable
        StringBuilder responseString = new StringBuilder();
        StringBuilder readText = new StringBuilder();

        int readCommandsIndex = 0;
        int responsePending = 0;
        int repeatCounter = 0;
        int readError = 0;

        int discoverAllInProgress = 0;
        int readAllInProgress = 0;
        int writeAllInProgress = 0;
        int rbwInProgress = 0;
        int restoreCOOSInProgress = 0;
        int setCOSInProgress = 0;

        int headerPrinted = 0;

        int itemNumber = 0;

        // contain all commands to be sent in read all operation

        List<string> readCommands = new List<string>();
        List<string> readCommandsDiscovery = new List<string>();

        string runtimeBackupText = "";
        string finalEditorText = "";

        // stopwatch to time response events
        Stopwatch stopwatch = new Stopwatch();

        // response timeout in milliseconds
        int respTimeOut = 100;

        // sometimes response is big and the next response is added while processing previous one so need to ignore it if responsePending becomes 0
        int repeatCounterThreshold = 20;

        // couter needed for command line read and write
        int readRuntimeInProgress = 0;
        int readDefaultInProgress = 0;
        int readExtMemInProgress = 0;
        int readComplexInProgress = 0;
        int readComplexStage = 0;
        int readComplexStageExecuted = 0;
        int nofExtMemSlot;

        int writeComplexInProgress = 0;
        int writeComplexStage = 0;
        int writeComplexStageExecuted = 0;
        int writeComplexError = 0;

        // number of items in the dataset
        byte nofUI, nofVI, nofBI, nofPI, nofLP, nofAO, nofDO, nofFO, nofFL, nofAL, nofFU, nofTS, nofST;

        // number of parameters in one item of dataset
        byte nofUPpar, nofUIpar, nofALpar, nofLPpar, nofAOpar, nofFOpar, nofDOpar, nofFU1par, nofFU2par;
        byte nofFU3par, nofFU4par, nofFU5par, nofFU6par, nofFU7par, nofFU8par, nofFUApar, nofCOpar;
        byte nofTSpar, nofCSpar;

        // ESSA - STD execution states
        byte uiExec, alarmExec, loopExec, aoExec, fanExec, doExec, func1Exec, func2Exec, func3Exec, func4Exec;
        byte func5Exec, func6Exec, func7Exec, func8Exec, coExec, tsExec, stExec;

        // service the STD data processing requests
        byte lpSPrf, aoSPrf, foSPrf, doSPrf; // process parameters
        byte xLSPflag, xASPflag, xFSPflag, xDSPflag; // indications of error while in loop and emulation

        byte opST = 0;
        byte opST_backup = 0;
        byte opST_target = 0;
        byte useOPSTT = 0;

        //timing & size parameters
        int rtbShow = 0;

        int iofChangeLog;
        int iofChangeLogBodyStart, iofChangeLogBodyEnd, iofChangeLogSubStringCRLF;

        //state while 2nd page is displayed
        byte onoffState = 0;

        //screen dimension
        int sWidth, sHeight;

        // tooltip of the application info text boxes
        ToolTip appInfoToolTip = new ToolTip();

		public USB_Communicator_Phase_2(string[] args)
		{
			if (args.Length != 0)
			{
				// started from the command line: run without user interaction
				WindowState = FormWindowState.Minimized;
				GlobalVars.clineMode = 1;
				AllowDrop = false;
				// The arguments array is resized to match the given count so that later checks on
				// GlobalVars.arguments.Length see exactly the command line arguments.
				if (args.Length != GlobalVars.arguments.Length)
				{
					Array.Resize<string>(ref GlobalVars.arguments, args.Length);
				}
				for (int index = 0; index < args.Length; index++)
				{
					GlobalVars.arguments[index] = args[index];
				}
			}

			InitializeComponent();
			timer2.Enabled = false;

			// one retry if the port list could not be filled
			if (LoadValues() == -1)
			{
				LoadValues();
			}

			SetDefaults();
			SetControlState();
			// The initial editor text is pushed so the undo stack is never empty before the first
			// edit.
			undoList.Push(rtb.Text);
			GlobalVars.clineArgsLen = args.Length;
		}

		private DateTime RetrieveLinkerTimestamp()
		{
			const int headerSize = 2048;
			const int peHeaderOffset = 60;
			const int linkerTimestampOffset = 8;

			string assemblyPath = System.Reflection.Assembly.GetCallingAssembly().Location;
			byte[] header = new byte[headerSize];
			using (Stream stream = new FileStream(assemblyPath, FileMode.Open, FileAccess.Read))
			{
				stream.Read(header, 0, headerSize);
			}

			// The PE header offset is read from byte 60 of the DOS header; the linker timestamp
			// sits 8 bytes into the PE header, as seconds since 1970 UTC. Both reads assume the
			// header lies within the first 2048 bytes.
			int peHeaderStart = BitConverter.ToInt32(header, peHeaderOffset);
			int secondsSince1970 = BitConverter.ToInt32(header, peHeaderStart + linkerTimestampOffset);

			DateTime timestamp = new DateTime(1970, 1, 1, 0, 0, 0);
			timestamp = timestamp.AddSeconds(secondsSince1970);
			// The whole UTC offset in force on that date is added, minutes included.
			timestamp = timestamp.Add(TimeZone.CurrentTimeZone.GetUtcOffset(timestamp));
			return timestamp;
		}

		private void USB_Communicator_Phase_2_Load(object sender, EventArgs e)
		{
		}

		private void SetDefaults()
		{
			if (cboPort.Items.Count == 1)
			{
				cboPort.SelectedIndex = 0;
			}
			else if (!processReadBtn.Enabled)
			{
				fileSaveBtn.Enabled = false;
				fileSaveAsBtn.Enabled = false;
				processReadBtn.Enabled = false;
			}

			// scale the window when the system runs with a higher DPI setting
			if (fileSaveAsBtn.Size.Width > 65)
			{
				GlobalVars.dpiMultiplier = fileSaveAsBtn.Size.Width / 65f;
				GlobalVars.scaledSizeW = 755f * GlobalVars.dpiMultiplier - 12f;
				GlobalVars.scaledSizeH = 250f * GlobalVars.dpiMultiplier;
				MinimumSize = new Size((int)GlobalVars.scaledSizeW, (int)GlobalVars.scaledSizeH);
				Size = new Size((int)GlobalVars.scaledSizeW, (int)GlobalVars.scaledSizeH);
			}
			else
			{
				MinimumSize = new Size(755, 250);
				Size = new Size(755, 250);
			}
			GlobalVars.saveAsButtonSize = fileSaveAsBtn.Size.Width;

			MaximizeBox = false;
			CenterToParent();
			FormBorderStyle = FormBorderStyle.FixedSingle;

			Rectangle screenBounds = Screen.PrimaryScreen.Bounds;
			sWidth = screenBounds.Width;
			sHeight = screenBounds.Height;
			// The window is centred on the primary screen, overriding the CenterToParent call
			// above.
			Location = new Point(sWidth / 2 - Width / 2, sHeight / 2 - Height / 2);
			tabControl.Size = new Size(Size.Width - 35, Size.Height - 60);

			rtb.AcceptsTab = false;
			cboST.SelectedIndex = 0;
			cboST.Enabled = false;
			STLabel.Enabled = false;
			// Progress bars use a range of 10000 so that progress can be shown with fine steps;
			// portClose restores the same maximum.
			progressBar.Maximum = 10000;
			userProgressBar.Maximum = 10000;
			userModeReadBtn.Enabled = false;
			userModeWriteBtn.Enabled = false;
		}

		private int LoadValues()
		{
			comm.SetPortNameValues(cboPort);
			GlobalVars.exeFilePath = System.Reflection.Assembly.GetCallingAssembly().Location;

			if (cboPort.Items.Count != 0)
			{
				loadIniFile();
				return 0;
			}

			// In command line mode no dialog is shown; the handled -h and -v options are answered,
			// retCode is set to -1 and timer2 is started, and 0 is returned so the constructor
			// does not retry.
			if (GlobalVars.clineMode != 1)
			{
				if (GlobalVars.missingAdapterMessageDisplayed == 0)
				{
					MessageBox.Show("No available COM ports found.\r\nPleae insert an USB-to-RS485 adapter.", "Error");
					GlobalVars.missingAdapterMessageDisplayed = 1;
				}
				return -1;
			}

			Console.WriteLine("No available COM ports found\n");
			if (GlobalVars.arguments.Length == 1)
			{
				string option = GlobalVars.arguments[0].ToString();
				if (option == "-h")
				{
					print_helpAll();
				}
				else if (option == "-v")
				{
					printVersion();
				}
				else
				{
					Console.WriteLine("Unsupported command line option. For help, please type: \"EasySet.exe -h\"");
				}
			}
			// A return code of -1 reports that no COM port was present.
			GlobalVars.retCode = -1;
			if (!timer2.Enabled)
			{
				timer2.Enabled = true;
			}
			return 0;
		}

		private void printVersion()
		{
			Console.WriteLine("EasySet version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()
				+ ". Compilation date: " + RetrieveLinkerTimestamp().ToString());
		}

		private void SetControlState()
		{
			processWriteBtn.Enabled = false;
		}

		private void parseCline()
		{
			if (GlobalVars.arguments.Length == 0)
			{
				return;
			}

			WindowState = FormWindowState.Minimized;
			GlobalVars.clineMode = 1;

			// Return codes: 1000 for help or version, -2 for a wrong argument count, -3 for an
			// unknown option, -4 to -7 for path, directory and memory area errors.
			if (GlobalVars.arguments.Length == 1)
			{
				string option = GlobalVars.arguments[0].ToString();
				if (option == "-h")
				{
					print_helpAll();
					GlobalVars.retCode = 1000;
				}
				else if (option == "-v")
				{
					printVersion();
					GlobalVars.retCode = 1000;
				}
				else
				{
					Console.WriteLine("Unsupported command line option. For help, please type: \"EasySet.exe -h\"");
					GlobalVars.retCode = -3;
				}
			}
			else if (GlobalVars.arguments.Length == 2)
			{
				string option = GlobalVars.arguments[0].ToString();
				if (option.IndexOf("-rf:") == 0)
				{
					// read from the device into a file
					GlobalVars.clinFilePath = option.Substring(4);
					string directory = string.Empty;
					try
					{
						// A bare file name lies in the current folder.
						directory = Path.GetDirectoryName(Path.Combine(Directory.GetCurrentDirectory(), GlobalVars.clinFilePath));
					}
					catch (ArgumentException)
					{
						Console.WriteLine("The path parameter contains invalid characters, is empty, or contains only white spaces.");
						GlobalVars.retCode = -4;
					}
					catch (PathTooLongException)
					{
						Console.WriteLine("The path parameter is longer than the system-defined maximum length.");
						GlobalVars.retCode = -5;
					}

					// The directory check runs only if no earlier step set retCode, so retCode is
					// expected to be 0 on entry.
					if (GlobalVars.retCode == 0)
					{
						if (!Directory.Exists(directory))
						{
							Console.WriteLine("Directory of the file to be written does not exist");
							GlobalVars.retCode = -6;
						}
						else if (selectMemoryArea(GlobalVars.arguments[1]))
						{
							GlobalVars.startClineRead = 1;
							GlobalVars.clinReadFilePath = GlobalVars.clinFilePath;
						}
					}
				}
				else if (option.IndexOf("-wf:") == 0)
				{
					// write a file to the device
					GlobalVars.clinFilePath = option.Substring(4);
					if (!File.Exists(GlobalVars.clinFilePath))
					{
						Console.WriteLine("File to be written does not exist");
						GlobalVars.retCode = -6;
					}
					else if (selectMemoryArea(GlobalVars.arguments[1]))
					{
						GlobalVars.startClineWrite = 1;
						GlobalVars.clinWriteFilePath = GlobalVars.clinFilePath;
					}
				}
				else
				{
					Console.WriteLine("Unsupported command line option. For help, please type: \"EasySet.exe -h\"");
					GlobalVars.retCode = -3;
				}
			}
			else
			{
				GlobalVars.retCode = -2;
			}

			// timer2 is started on every path past the empty-argument check, including error
			// paths, so the timer handler sees the final retCode.
			timer2.Enabled = true;
		}

		// selects the memory area given on the command line; false if it is unknown
		private bool selectMemoryArea(string area)
		{
			string[] memoryAreas =
			{
				"runtime", "default",
				"extmem1", "extmem2", "extmem3", "extmem4",
				"autoextmem1", "autoextmem2", "autoextmem3", "autoextmem4"
			};

			// The position in this list is used directly as the index of the memory area combo
			// box, so the order must match the items of cboST.
			int index = Array.IndexOf(memoryAreas, area);
			if (index == -1)
			{
				Console.WriteLine("Invalid memory area parameter");
				GlobalVars.retCode = -7;
			}
			// An unknown area sets the index to -1, which clears the selection and makes the
			// method return false.
			cboST.SelectedIndex = index;
			return cboST.SelectedIndex != -1;
		}

		private void quitBtn_Click(object sender, EventArgs e)
		{
			bool quit = false;

			if (GlobalVars.clineMode == 0)
			{
				if (GlobalVars.textChanged == 1)
				{
					GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none; // no answer yet, so closing with X cancels
					Quitting quitting = new Quitting();
					quitting.ShowDialog();
					// Button value 1 saves to the current file and 2 asks for a new name; the form
					// closes only if that save was not cancelled, otherwise the dialog state is
					// reset so the form stays open.
					if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.Save || GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.SaveAs)
					{
						if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.Save)
						{
							fileSaveBtn_Click(null, null);
						}
						else
						{
							fileSaveAsBtn_Click(null, null);
						}

						if (GlobalVars.opCancelled == 0)
						{
							Close();
						}
						else
						{
							GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none;
							GlobalVars.opCancelled = 0;
						}
					}
					else if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.Discard)
					{
						// Value 3 quits without saving; any other value leaves the form open.
						GlobalVars.quitForced = 1;
						quit = true;
					}
				}
				else
				{
					quit = true;
				}
			}
			else
			{
				quit = true;
			}

			if (quit)
			{
				// put the device back into its previous operating state before leaving
				if (writeAllInProgress == 1 || rbwInProgress == 1 || restoreCOOSInProgress == 1)
				{
					comm.WriteData("01 08 07 AC 01 00 00 " + opST_backup.ToString("x2") + " 00 00");
					Thread.Sleep(200);
				}
				Close();
			}
		}

		private void fileOpenBtn_Click(object sender, EventArgs e)
		{
			processReadBtn.Enabled = true;
			userModeReadBtn.Enabled = true;
			GlobalVars.inProgress = 0;

			if (GlobalVars.clineMode == 0)
			{
				if (GlobalVars.textChanged == 1)
				{
					GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none; // no answer yet, so closing with X cancels
					OpenDiscard openDiscard = new OpenDiscard();
					openDiscard.ShowDialog();
					if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.Save)
					{
						fileSaveBtn_Click(null, null);
					}
					else if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.SaveAs)
					{
						fileSaveAsBtn_Click(null, null);
					}
					// The button value is reset so a later quit or open dialog does not act on
					// this answer.
					GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none;
				}

				OpenFileDialog openDialog = new OpenFileDialog();
				openDialog.DefaultExt = "conf";
				openDialog.Filter = "Conf file (*.conf)|*.conf|Text file (*.txt)|*.txt";
				openDialog.AddExtension = true;
				openDialog.RestoreDirectory = true;
				openDialog.Title = "Please select the file to be loaded";
				openDialog.InitialDirectory = GlobalVars.iniFileRD;

				if (openDialog.ShowDialog() == DialogResult.OK)
				{
					selectOpenedFile(openDialog.FileName);
					if (GlobalVars.fileExt != ".txt" && GlobalVars.fileExt != ".conf")
					{
						MessageBox.Show("Wrong extension of file, please open another file.", "Error");
						showOpenError("File extension incorrect");
					}
					else if (GlobalVars.fileSize > 102400L)
					{
						MessageBox.Show("File too big, please open another file.", "Error");
						showOpenError("File size too large");
					}
					else
					{
						loadOpenedFile();
					}
					openDialog.Dispose();
				}
			}
			else
			{
				selectOpenedFile(GlobalVars.clinWriteFilePath);
				if (GlobalVars.fileExt != ".txt" && GlobalVars.fileExt != ".conf")
				{
					clearOpenedFile();
					Console.WriteLine("\nWrong extension of file to be written");
					GlobalVars.retCode = -8;
				}
				else if (GlobalVars.fileSize > 102400L)
				{
					clearOpenedFile();
					Console.WriteLine("\nFile to be written is too big");
					GlobalVars.retCode = -9;
				}
				else
				{
					loadOpenedFile();
				}
			}
		}

		private void selectOpenedFile(string path)
		{
			GlobalVars.openFileName = path;
			GlobalVars.fileName = Path.GetFileName(GlobalVars.openFileName);
			GlobalVars.fileExt = Path.GetExtension(GlobalVars.openFileName);
			GlobalVars.iniFileRD = Path.GetDirectoryName(GlobalVars.openFileName);
			updateIni();
			// FileInfo.Length throws if the file does not exist; the -wf path is checked for
			// existence in parseCline before this point.
			GlobalVars.fileSize = new FileInfo(GlobalVars.openFileName).Length;
		}

		private void clearOpenedFile()
		{
			GlobalVars.openFileName = "";
			GlobalVars.fileName = "";
			GlobalVars.fileExt = "";
			GlobalVars.fileSize = 0L;
		}

		private void showOpenError(string status)
		{
			statusTextBox.Text = status;
			userStatusValueLabel.Text = statusTextBox.Text;
			statusTextBox.BackColor = Color.OrangeRed;
			clearOpenedFile();
		}

		private void loadOpenedFile()
		{
			Text = GlobalVars.fileName + " - EasySet";

			string content;
			using (TextReader reader = new StreamReader(GlobalVars.openFileName))
			{
				content = reader.ReadToEnd();
			}

			// Suppresses rtb_TextChanged while the text is replaced so that loading is not
			// recorded as an edit; textColorChange clears the flag again when it finishes.
			GlobalVars.dontRunTextColorChanger = true;
			rtb.Text = "";
			rtb.Text = content;
			textColorChange();
			undoList.Push(rtb.Text);
			rtbSH.Text = rtb.Text;

			statusTextBox.BackColor = SystemColors.Control;
			statusTextBox.Text = "File opened";
			userStatusValueLabel.Text = statusTextBox.Text;
			getLoadedFileAppInfo();
			GlobalVars.textChanged = 0;
			// Writing is enabled only when the loaded file has content.
			if (rtbSH.Text.Length > 0)
			{
				processWriteBtn.Enabled = true;
				userModeWriteBtn.Enabled = true;
			}
			GlobalVars.opCancelled = 0;
			getLoadedFileProductFeatures();
		}

		private void fileSaveBtn_Click(object sender, EventArgs e)
		{
			// With no file name yet, Save behaves as Save As.
			if (GlobalVars.openFileName == string.Empty)
			{
				fileSaveAsBtn_Click(null, null);
				return;
			}

			writeEditorText(GlobalVars.openFileName);

			if (GlobalVars.clineMode == 0)
			{
				markFileSaved();
			}
			else
			{
				// In command line mode saving the read data ends the run by closing the form.
				Close();
			}
		}

		private void fileSaveAsBtn_Click(object sender, EventArgs e)
		{
			SaveFileDialog saveDialog = new SaveFileDialog();
			saveDialog.DefaultExt = "conf";
			saveDialog.Filter = "Conf file (*.conf)|*.conf|Text file (*.txt)|*.txt";
			saveDialog.AddExtension = true;
			saveDialog.RestoreDirectory = true;
			saveDialog.Title = "Please select the file to save the configuration to";
			saveDialog.InitialDirectory = GlobalVars.iniFileWD;

			if (saveDialog.ShowDialog() == DialogResult.OK)
			{
				GlobalVars.openFileName = saveDialog.FileName;
				GlobalVars.fileName = Path.GetFileName(GlobalVars.openFileName);
				GlobalVars.iniFileWD = Path.GetDirectoryName(GlobalVars.openFileName);
				updateIni();
				Text = GlobalVars.fileName + " - EasySet";
				writeEditorText(saveDialog.FileName);
				markFileSaved();
			}
			else
			{
				// Cancellation is recorded so callers such as the quit and open handlers can tell
				// the save did not happen.
				GlobalVars.opCancelled = 1;
			}
			saveDialog.Dispose();
		}

		// writes the editor content with Windows line endings
		private void writeEditorText(string path)
		{
			// Removing all carriage returns first and then expanding every line feed gives exactly
			// one CRLF per line, whether the text held LF or CRLF endings.
			string content = rtb.Text.Replace("\r", "").Replace("\n", "\r\n");
			using (TextWriter writer = new StreamWriter(path))
			{
				writer.Write(content);
			}
		}

		private void markFileSaved()
		{
			statusTextBox.Text = "File saved";
			userStatusValueLabel.Text = statusTextBox.Text;
			GlobalVars.textChanged = 0;
			GlobalVars.opCancelled = 0;
			rtbSH.Text = rtb.Text;
			getLoadedFileProductFeatures();
			getLoadedFileAppInfo();
		}

		private void rtb_TextChanged(object sender, EventArgs e)
		{
			if (GlobalVars.dontRunTextColorChanger)
			{
				return;
			}

			if (rtb.Text.Length == 0)
			{
				processWriteBtn.Enabled = false;
			}
			else if (discoverAllInProgress != 1 && readAllInProgress != 1 && readComplexInProgress == 0 && writeComplexInProgress == 0)
			{
				processWriteBtn.Enabled = true;
			}

			// Every keystroke pushes the full text, so the undo stack grows by one copy of the
			// document per change.
			undoList.Push(rtb.Text);
			GlobalVars.popHappened = 0;
			GlobalVars.textChanged = 1;

			// recolor the line being edited: comments green, the rest black
			int caretPosition = rtb.SelectionStart;
			int lineIndex = rtb.GetLineFromCharIndex(caretPosition);
			// The first line is recoloured only once the caret is past its second character.
			if ((lineIndex == 0 && caretPosition > 1) || lineIndex > 0)
			{
				string line = rtb.Lines[lineIndex];
				int lineStart = rtb.GetFirstCharIndexFromLine(lineIndex);
				if (line.Contains("//"))
				{
					int commentStart = line.IndexOf("//");
					rtb.Select(lineStart + commentStart, line.Length - commentStart);
					rtb.SelectionColor = Color.Green;
					// Colouring changes the selection, so the caret position saved above is
					// restored afterwards to keep typing at the same place.
					rtb.Select(lineStart, commentStart);
					rtb.SelectionColor = Color.Black;
				}
				else
				{
					rtb.Select(lineStart, line.Length);
					rtb.SelectionColor = Color.Black;
				}
				rtb.SelectionStart = caretPosition;
				rtb.Select(rtb.SelectionStart, 0);
			}
		}

		/// <summary>
		/// Only comment parts are coloured green; other text keeps its colour because the editor
		/// was cleared before loading. The caret is left at the start with nothing selected, so
		/// the callers' "SelectionStart = 0; SelectedText = """ deletes nothing.
		/// </summary>
		private void textColorChange()
		{
			GlobalVars.dontRunTextColorChanger = true;
			string[] lines = rtb.Lines;
			for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
			{
				string line = lines[lineIndex];
				if (line.Contains("//"))
				{
					int commentStart = line.IndexOf("//");
					rtb.Select(rtb.GetFirstCharIndexFromLine(lineIndex) + commentStart, line.Length - commentStart);
					rtb.SelectionColor = Color.Green;
				}
			}
			rtb.Select(0, 0);
			GlobalVars.dontRunTextColorChanger = false;
		}

		private int portOpen()
		{
			comm.PortName = cboPort.Text;
			comm.DisplayWindow = rtbSH;
			if (!comm.OpenPort())
			{
				return -1;
			}
			cboPort.Enabled = false;
			return 0;
		}

		private void portClose()
		{
			// All operation flags and counters are cleared so that late responses or timer ticks
			// after closing are not processed as part of a finished operation.
			responsePending = 0;
			readAllInProgress = 0;
			writeAllInProgress = 0;
			discoverAllInProgress = 0;
			readError = 0;
			repeatCounter = 0;
			timer1.Stop();

			progressBar.Value = 0;
			userProgressBar.Value = 0;
			progressBar.Maximum = 10000;
			userProgressBar.Maximum = 10000;
			responseString.Length = 0;

			comm.ClosePort();

			fileOpenBtn.Enabled = true;
			fileSaveBtn.Enabled = true;
			fileSaveAsBtn.Enabled = true;
			cboPort.Enabled = true;
		}
	}
}

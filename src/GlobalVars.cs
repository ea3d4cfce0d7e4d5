using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace USB_COM_Phase_2
{
    /// <summary>
    ///  Definition and declaration of global variables
    /// </summary>
    public static class GlobalVars
    {
        //// Internal definitions ////
        // initialize
        public static byte[] inBuffer = new byte[0];
        /// <summary>
        /// Fixed 100-byte buffers; a payload longer than this will not fit unless the array is
        /// replaced rather than written past its end.
        /// </summary>
        public static byte[] payload = new byte[100];
        public static byte[] payloadWithHeader = new byte[100];
        /// <summary>
        /// Holds at most five command-line arguments; a larger count needs a new array.
        /// </summary>
        public static string[] arguments = new string[5];
        // zero
        public static int payloadLen = 0;
        /// <summary>
        /// Byte count received into inBuffer, which starts empty and is grown as responses arrive.
        /// </summary>
        public static int inLen = 0; //res buffer.length        
        public static int expRespLen = 0;
        /// <summary>
        /// Nonzero code 0x11 marks "Expert mode"; other values are command codes.
        /// </summary>
        public static int commandCode = 0; // x11 -> int , "Expert mode" indicator
        /// <summary>
        /// Nonzero once a command is built and ready to send.
        /// </summary>
        public static int commandReady = 0; // ready to sent
        public static string openFileName = String.Empty;
        public static string fileName = String.Empty;
        public static string fileExt = String.Empty;
        public static long fileSize = 0;
        /// <summary>
        /// Warning dialog result: 0 = no choice yet, 1 = Continue, 2 = Cancel or Escape. Reset to 0
        /// before showing the dialog, or a stale value suppresses the cancel detection.
        /// </summary>
        public static int buttonValue = 0;
        /// <summary>
        /// Dialog answers as stored in buttonValue; Yes/Save and No/SaveAs share a value.
        /// </summary>
        public enum choiceClicked { none = 0, Yes = 1, Save = 1, No = 2, SaveAs = 2, Discard = 3 };
        /// <summary>
        /// Set to 1 by the warning dialog when it loses focus before any button was chosen.
        /// </summary>
        public static int opCancelled = 0; // op cancelled
        public static int quitForced = 0;
        public static bool dontRunTextColorChanger = false;
        public static int pushHappened = 0;
        public static int popHappened = 0;        
        public static string responseCollector = String.Empty; // to collect responses
        public static string cmdBackup = String.Empty;
        public static int timerIter = 0; // counts command iterations
        public static int nofRepeats = 0; // number of repeats
        public static int hours = 0;
        public static int minutes = 0;
        public static int pBarMaxValue = 100; // progress bar's value for repeat command
        /// <summary>
        /// Added to pBarMaxValue, so the bar maximum equals the sum, e.g. 100 + 20 = 120.
        /// </summary>
        public static int pBarExtraValue = 0; // progress bar's ADDITIONAL value, to be added to pBarMaxValue
        // autowrite Phase 1
        public static int discOnly = 0;
        /// <summary>
        /// Product series, type, firmware version and revision read from the device ("Actual") and
        /// from the file to be written ("TBW"); a version or revision difference triggers the
        /// WriteAnyway warning.
        /// </summary>
        public static int prodSeriesActual = 0;
        public static int prodTypeActual = 0;
        public static int prodFVActual = 0;
        public static int prodFRActual = 0;
        public static int prodSeriesTBW = 0;
        public static int prodTypeTBW = 0;
        public static int prodFVTBW = 0;
        public static int prodFRTBW = 0;        
        // autowrite Phase 2
        public static string line = String.Empty; // read 1 line from file
        public static string sectionID = String.Empty; // save section string (will use *Start * strings)
        /// <summary>
        /// Start and end are indexes into the selected text, not line numbers; sectionFirstLine and
        /// sectionLastLine hold the line numbers.
        /// </summary>
        public static int sectionStart = 0; // save start index of the given section in the selection
        public static int sectionEnd = 0; // save end index of the given section in the selection
        public static int sectionIter = 0;
        public static int sectionFirstLine = 0;
        public static int sectionLastLine = 0;
        public static int nofSelectionLines = 0; // count of lines in selection
        public static int sectionOffset = 0;
        public static int keyIterNum = 0;
        public static int keyParNum = 0;
        public static int ei = 0;
        public static string key = String.Empty; // temporaily save the parameter key
        public static int value = 0; // temporaily save the parameter value        
        public static int iOffset = 0;
        public static int readyTW = 0;
        public static int wrError = 0;
        public static int wrStatus = 0;
        public static string bee = String.Empty;
        public static int textChanged = 0; // file is modified
        public static int noWrite = 0;
        public static int pfrStatus = 0;
        public static string psTBW = String.Empty;
        public static string ptTBW = String.Empty;
        public static string psActual = String.Empty;
        public static string ptActual = String.Empty;
        public static List<string> executedCommands = new List<string>();
        /// <summary>
        /// The section's position in the package follows the keyword indexes stored below.
        /// </summary>
        public static int packageSM = 0; // state machine to determine where to put the section in the package
        public static int sopdIndex = 0; // index of the "StartOfParamsDisk" keyword
        public static int eopddIndex = 0; // index of the "EndOfParamsDiskDelta" keyword
        public static int eopdaIndex = 0; // index of the "EndOfParamsDiskAbsolut" keyword
        public static float dpiMultiplier = 0;
        public static float scaledSizeW = 0;
        public static float scaledSizeH = 0;
        public static int enResize = 0;
        public static int inProgress = 0;
        public static int keepHeader = 0;
        public static int testComPortMode = 0;
        public static int foundComPortIni = 0;
        // cline integration
        public static int clineArgsLen = 0; // length cline-arguments array, plus version number, saveas path and workdir
        public static int clineMode = 0; // clineargs[0] - determines operation: read / write
        public static int retCode = 0; // return-codes
        public static int startClineRead = 0; // starts cline read
        public static int startClineWrite = 0; // starts cline write
        public static int autoFlag = 0; // flag for autowrite flow combination
        public static int saveAsButtonSize = 0; // flag for saveas button detection
        public static int expertModeWarningDisplayed = 0; // flag for expert mode warning detection
        // device reconnect
        public static int plugUsbAfterStart = 0; // flag for reconnect detection of a disconnected device (don't display first time missing message)
        /// <summary>
        /// Keeps the missing-adapter message from being shown more than once.
        /// </summary>
        public static int missingAdapterMessageDisplayed = 0; // flag for repeated message display (to avoid multiple message display)
        // details info
        public static string creationDateTime = String.Empty; // BIOS creation date/time combined
        public static string creatorUser = String.Empty; // BMM tag
        // .ini file
        public static string iniFileStoredPort = String.Empty;
        public static string iniFileRD = String.Empty;
        public static string iniFileWD = String.Empty;
        public static string detectedWorkingComport = String.Empty;
        public static string exeFilePath = String.Empty;
        public static string clinReadFilePath = String.Empty;
        public static string clinWriteFilePath = String.Empty;
        public static string clinFilePath = String.Empty;
        // chaneglog
        public static string changelogSubString = String.Empty;
        // enter New application
        public static string appNameValueAtEnter = String.Empty;
        public static string appNumberValueAtEnter = String.Empty;
        public static string appDescValueAtEnter = String.Empty;
    }
}

using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace USB_COM_Phase_2
{
    static class Program
{
        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int dwProcessId);
        private const int ATTACH_PARENT_PROCESS = -1;

        [STAThread]
        static int Main (string[] args)
        {
            // Any argument means a command-line run, so output goes to the parent console instead
            // of none. kernel32 exists only on Windows.
            if (args.Length > 0 && Environment.OSVersion.Platform == PlatformID.Win32NT)
                AttachConsole(ATTACH_PARENT_PROCESS);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new USB_Communicator_Phase_2(args));

            // The exit code comes from GlobalVars.retCode, set while the main form ran.
            return GlobalVars.retCode;
        }
    }
}

/*
 * Help window that loads an RTF help file from the executable's folder, shows the assembly version
 * and the build time read from the executable's PE header, and keeps its controls laid out when
 * resized. Help_Load fills the text and may enlarge the window for large buttons, which raises
 * Help_Resize to place the controls.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;

namespace USB_COM_Phase_2
{
    public partial class Help : Form
    {
        public Help()
        {
            InitializeComponent();
            CenterToParent();
        }

        private void Help_Load(object sender, EventArgs e)
        {
            String file = String.Empty;

            // buid version and date
            versionLabel.Text = "EasySet version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString() +
                ". Compilation date: " + RetrieveLinkerTimestamp().ToString();

            rtbHelp.SelectionLength = 0; // for some reason, richtextbox is selected by default.
            // The help file is looked up beside the path in GlobalVars.exeFilePath; if it is
            // missing, a message is shown in the box instead.
            file = Path.GetDirectoryName(GlobalVars.exeFilePath);
            file += "\\EasySet_Help.rtf";
            if (File.Exists(file))
            {
                rtbHelp.LoadFile(file);
            }
            else
            {
                rtbHelp.Text = "Couldn't locate EasySet_help.rtf. This file should be in the same directory as EasySet.exe";
            }

            // resize window if buttons are bigger than normal.
            if (GlobalVars.saveAsButtonSize > 65)
            {
                // Scales a base size by dpiMultiplier, e.g. 1.25 gives 984 by 767; setting Size
                // raises Help_Resize, which moves the controls to fit.
                Size = new Size((int)(797*GlobalVars.dpiMultiplier - 12), (int)(614*GlobalVars.dpiMultiplier));
            }
        }

        //return the build date of the exe
        private DateTime RetrieveLinkerTimestamp()
        {
            byte[] b = new byte[2048];
            Stream s = null;

            try
            {
                s = new FileStream(GlobalVars.exeFilePath, FileMode.Open, FileAccess.Read);
                s.Read(b, 0, 2048);
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }

            // Offset 60 holds the PE header start, and the link timestamp sits 8 bytes after it;
            // both must fall inside the 2048 bytes read, or BitConverter throws.
            int peHeaderStart = BitConverter.ToInt32(b, 60);
            int secondsSince1970 = BitConverter.ToInt32(b, peHeaderStart + 8);
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(secondsSince1970);
            // The timestamp counts seconds from 1970 in UTC, so the local offset is added to show
            // local time.
            dt = dt.Add(TimeZone.CurrentTimeZone.GetUtcOffset(dt));
            return dt;
        }

        private void helpCloseBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void webLink_MouseEnter(object sender, EventArgs e)
        {
            webLink.ForeColor = SystemColors.HotTrack;
        }

        private void webLink_MouseLeave(object sender, EventArgs e)
        {
            webLink.ForeColor = SystemColors.ControlText;
        }

        private void webLink_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.sample-devices.example");
        }

        private void Help_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                Close();
            }
        }

        private void Help_Resize(object sender, EventArgs e)
        {
            // basically, if you resize the window, button is always at bottom right
            rtbHelp.Size = new Size(Size.Width - 40, Size.Height - 116);
            // Positions follow the outer Size: at 600 by 500 the text box is 560 by 384 and a 65
            // by 36 button lands at 507, 414.
            helpCloseBtn.Location = new Point(Size.Width - 28 - helpCloseBtn.Width, Size.Height - 50 - helpCloseBtn.Height);
            versionLabel.Location = new Point(12, Size.Height - 86);
            companyName_Link.Location = new Point(12, Size.Height - 63);
            if (GlobalVars.saveAsButtonSize > 65)   // if buttons are bigger than usual. This can happen with larger DPI
            {
                // With larger buttons the link starts at 270 instead of 190.
                webLink.Location = new Point(270, Size.Height - 63);
            }
            else
            {
                webLink.Location = new Point(190, Size.Height - 63);
            }
        }
    }
}

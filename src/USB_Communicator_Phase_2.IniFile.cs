/*
 * Keeps a hidden settings file in the user's Personal (Documents) folder that holds a COM port and
 * two quoted directory paths, and handles several form events. updateIni loads the file into the
 * rtbIni text box on first use, writing a default template through createBlankIni if the file is
 * missing. It then finds the PORT, RD and WD entries by their labels and quote marks, rebuilds the
 * text around them from GlobalVars values and a fresh timestamp, and rewrites the file only when
 * the stored port or a path differs. timer2_Tick polls GlobalVars flags to close the form or to
 * start a command-line read or write. The application-info text boxes record their text on Enter
 * and call the matching setter on Leave only if the text changed.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.IO;
using System.Security.Permissions;

namespace USB_COM_Phase_2
{
    public partial class USB_Communicator_Phase_2 : Form
    {
        /// <summary>
        /// Expects the labels "Last Modified:", "PORT =", "RD =" and "WD =" in that order, because
        /// each copied slice's length is the gap between two found positions. For example, if the
        /// timestamp line's newline is at 300 and "PORT =" starts at 320, the copy takes 320 - 300
        /// - 1 = 19 characters from 300, leaving out the newline at 319, which the appended "\nPORT
        /// = " supplies again.
        /// </summary>
        private void updateIni()
        {
            int portCmdStart = 0;
            int portCmdEnd = 0;
            int rdCmdStart = 0;
            int rdVarStart = 0;
            int rdVarEnd = 0;
            int wdCmdStart = 0;
            int wdVarStart = 0;
            int wdVarEnd = 0;
            int lastModifiedLabelStart = 0;
            int lastModifiedLabelEnd = 0;

            // The rebuilt text is assembled here while rtbIni.Text is read as the unchanged source
            // for every slice.
            var strBuild = new System.Text.StringBuilder();

            string currentRD = string.Empty;
            string currentWD = string.Empty;

            string finalIniString = string.Empty;

            // The file name is appended with a backslash separator to the Personal folder path.
            String iniFileLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            iniFileLocation += @"\EasySet.ini";

            if (File.Exists(iniFileLocation) == false)
            {
                // Besides writing the template, this sets the stored port and both paths in
                // GlobalVars to the template's defaults.
                createBlankIni(iniFileLocation);
            }
            if (this.rtbIni.Text.Length == 0)
            {
                // The file, a blank one just written included, is loaded only when the text box is
                // still empty, so later calls reuse the text already held and only normalise line
                // endings on this first load.
                var srRRBI = new System.IO.StreamReader(iniFileLocation);
                this.rtbIni.Text = srRRBI.ReadToEnd();
                srRRBI.Close();

                // In case of Windows systems, the stored file version will have two
                // characters: \r\n instead of \n. Passing this to the iniFileToConfigParams()
                // will cause an exception later. Thus replacing the linefeed chars with newlines
                // only:
                this.rtbIni.Text = this.rtbIni.Text.Replace("\r\n", "\n");
            }

            // Reading the currently stored temp param values from the loaded/restored ini file:
            portCmdStart = rtbIni.Text.IndexOf("PORT =");
            // Position of the newline that ends the PORT line; the search starts at the label, so
            // the newline found belongs to that line.
            portCmdEnd = rtbIni.Text.IndexOf("\n", portCmdStart);

            rdCmdStart = rtbIni.Text.IndexOf("RD =");
            // The RD value is whatever lies between the first quote after "RD =" and the next
            // quote. For the line RD = "C:\" the quotes are at offsets 5 and 9, giving start 6 and
            // length 9 - 5 - 1 = 3, which is C:\. A backslash before a quote does not escape it
            // here.
            rdVarStart = rtbIni.Text.IndexOf("\"", rdCmdStart);
            rdVarEnd = rtbIni.Text.IndexOf("\"", (rdVarStart + 1));
            rtbIni.SelectionStart = (rdVarStart + 1);
            rtbIni.SelectionLength = (rdVarEnd - rdVarStart - 1);
            currentRD = rtbIni.SelectedText.ToString();
            // Clearing the selection leaves no text highlighted in the box after the value is
            // read.
            rtbIni.SelectionLength = 0;

            // The WD value is read the same way as RD, searching from the "WD =" label.
            wdCmdStart = rtbIni.Text.IndexOf("WD =");
            wdVarStart = rtbIni.Text.IndexOf("\"", wdCmdStart);
            wdVarEnd = rtbIni.Text.IndexOf("\"", (wdVarStart + 1));
            rtbIni.SelectionStart = (wdVarStart + 1);
            rtbIni.SelectionLength = (wdVarEnd - wdVarStart - 1);
            currentWD = rtbIni.SelectedText.ToString();
            rtbIni.SelectionLength = 0;

            // Updating the "Last Modified" comment line:
            lastModifiedLabelStart = rtbIni.Text.IndexOf("Last Modified:");
            // Newline that ends the timestamp line; text from here on is copied unchanged up to
            // the PORT line.
            lastModifiedLabelEnd = rtbIni.Text.IndexOf("\n", lastModifiedLabelStart);

            // Everything before the label, including the comment marker in front of it, is kept as
            // it is.
            strBuild.Append(rtbIni.Text, 0, lastModifiedLabelStart);
            // The timestamp uses DateTime's default string form for the current culture.
            strBuild.Append("Last Modified: " + System.DateTime.Now.ToString());
            strBuild.Append(rtbIni.Text, lastModifiedLabelEnd, (portCmdStart - lastModifiedLabelEnd - 1));

            strBuild.Append("\nPORT = ");
            strBuild.Append(GlobalVars.detectedWorkingComport);
            // Copies from the newline after the old port up to, but not including, the newline
            // just before "RD =", which the next append supplies again.
            strBuild.Append(rtbIni.Text, portCmdEnd, (rdCmdStart - portCmdEnd - 1));

            strBuild.Append("\nRD = \"");
            strBuild.Append(GlobalVars.iniFileRD);
            strBuild.Append("\"");

            // Starts just past RD's closing quote and ends at the character just before "WD =", so
            // the newline in front of WD is kept; that is why the WD append has no leading
            // newline.
            strBuild.Append(rtbIni.Text, (rdVarEnd + 1), (wdCmdStart - rdVarEnd - 1));

            strBuild.Append("WD = \"");
            strBuild.Append(GlobalVars.iniFileWD + "\"");

            // Copies the rest of the text after WD's closing quote to the end.
            strBuild.Append(rtbIni.Text, (wdVarEnd + 1), (rtbIni.Text.Length - wdVarEnd - 1));
            // END OF: Updating the "Last Modified" comment line.

            // COM port will always be overwritten in the ini file, since this is always updated during
            // communication process. Re-writing the ini file only if there was any change detected in
            // the stored file:
            if (
                // WD or RD changed or new name written:
                (GlobalVars.iniFileStoredPort != GlobalVars.detectedWorkingComport) ||
                (currentRD != GlobalVars.iniFileRD) || (currentWD != GlobalVars.iniFileWD)
                )
            {
                // If deletion fails the error is shown in a message box in GUI mode, or printed
                // with retCode set to -14 in command-line mode, and the new file is still written
                // afterwards.
                try
                {
                    System.IO.File.Delete(iniFileLocation);
                }
                catch (System.Exception excep)
                {
                    if (GlobalVars.clineMode == 0)
                        System.Windows.Forms.MessageBox.Show(("The following error happened while trying to delete the corrupted ini file:\r\n" + excep.ToString()), "Error");
                    else
                    {
                        System.Console.WriteLine(("The following error happened while trying to delete the corrupted ini file:\r\n" + excep.ToString()));
                        GlobalVars.retCode = -14;
                    }
                }

                rtbIni.Text = rtbIni.Text.Replace("\n", "\r\n");

                // The rebuild worked with bare \n line endings; the written file gets \r\n
                // endings.
                finalIniString = strBuild.ToString().Replace("\n", "\r\n");

                // And the new file template will be cooked up with the necessary parameters filled in:
                var sw = new System.IO.StreamWriter(iniFileLocation);
                sw.Write(finalIniString);
                sw.Close();

                // The rewritten file is marked Hidden again, with its other attributes kept by
                // OR-ing the flag in.
                System.IO.File.SetAttributes(iniFileLocation, (System.IO.File.GetAttributes(iniFileLocation) | System.IO.FileAttributes.Hidden));
            }
        }

        /// <summary>
        /// Writes a commented template holding COM13 and C:\ for both paths, marks it hidden, and
        /// sets the matching GlobalVars values. The file ends in \r\n, which updateIni turns into
        /// \n when it loads it.
        /// </summary>
        private void createBlankIni(string fPath)
        {
            System.Text.StringBuilder newFileCont = new System.Text.StringBuilder();

            var sw = new System.IO.StreamWriter(fPath);

            newFileCont.Append("// This is an initialization file for the EasySet program.\r\n");
            newFileCont.Append("// It contains information for the EasySet program, that are read once at\r\n");
            newFileCont.Append("// the startup of the program.\r\n");
            newFileCont.Append("// It holds the definition of the last successfully used COM port and the last\r\n");
            newFileCont.Append("// directories used for reading a file from and writing a file to.\r\n");
            newFileCont.Append("// Important: Comments are expected at the first character of a given line.\r\n");
            newFileCont.Append("// Comments not complying to this rule will cause the line containing them\r\n");
            newFileCont.Append("// to be ignored.\r\n//\r\n");
            // updateIni finds this timestamp by its label and replaces the rest of its line, so it
            // must stay before the PORT line.
            newFileCont.Append("// Last Modified: " + System.DateTime.Now + "\r\n");
            newFileCont.Append("// Last Modification by: EasySet\r\n\r\n");

            newFileCont.Append("// COM port used\r\n");
            newFileCont.Append("PORT = COM13\r\n\r\n");

            newFileCont.Append("// In the following two definitions, use single backslash characters for\r\n");
            newFileCont.Append("// separating sections of the path. Surround path with quote characters.\r\n\r\n");

            newFileCont.Append("// The last used directory for reading the file from\r\n");
            // The escaped literal writes RD = "C:\" to the file, a single backslash directly
            // before the closing quote.
            newFileCont.Append("RD = \"C:\\\"\r\n\r\n");

            newFileCont.Append("// The last used directory for saving the file to\r\n");
            newFileCont.Append("WD = \"C:\\\"\r\n\r\n");

            sw.Write(newFileCont.ToString());
            sw.Close();

            File.SetAttributes(fPath, (File.GetAttributes(fPath) | FileAttributes.Hidden));

            // These defaults match what was just written, so updateIni compares against the
            // template's values.
            GlobalVars.iniFileStoredPort = "COM13";
            GlobalVars.iniFileRD = "C:\\";
            GlobalVars.iniFileWD = "C:\\";
        }

        /// <summary>
        /// In command-line mode any nonzero retCode closes the form; a retCode of 1000 closes it in
        /// either mode. Read takes precedence over write when both start flags are set on the same
        /// tick.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            if (GlobalVars.clineMode == 1 && GlobalVars.retCode != 0)
            {
                this.Close();
            }
            else if (GlobalVars.retCode == 1000)
            {
                this.Close();
            }

            // For command line operations, the only way to start an operation
            // seems to be this timer functionality. Directly calling the method
            // that implements this function will cause all GUI operations to
            // stop until the end of the buffer copying...
            if (GlobalVars.startClineRead == 1)
            {
                // The flag is cleared before the handler runs so later ticks do not start the same
                // read again.
                GlobalVars.startClineRead = 0;
                // The button handler is called directly with null sender and event arguments.
                userModeReadBtn_Click(null, null);
            }
            else if (GlobalVars.startClineWrite == 1)
            {
                // Cleared first, as with the read flag, so the write starts only once.
                GlobalVars.startClineWrite = 0;
                userModeWriteBtn_Click(null, null);
            }
        }

        /// <summary>
        /// Prints command-line usage to the console: the command forms and the memory-area names
        /// each command accepts.
        /// </summary>
        private void print_helpAll()
        {
            Console.WriteLine("\nCommand line parameters format:\n");
            Console.WriteLine("EasySet.exe<ws><command:command_parameter><ws><memory_area>\n");
            Console.WriteLine("\"ws\": white space");

            Console.WriteLine("\"command:command_parameter\":");

            Console.WriteLine("\t\"-h\" print general command line usage help and exit.");
            Console.WriteLine("\t\"-v\" print the version information of EasySet and exit.");
            Console.WriteLine("\t\"-wf:<full_path_of_the_file_to_be_written>\" reads the contents of the");
            Console.WriteLine("\t\tfile defined in the path, parses the contents and begins");
            Console.WriteLine("\t\ta write process to the connected device, then exits.");
            Console.WriteLine("\t\"-rf:<full_path_of_the_file_to_save_the_read_data_into>\" starts a read");
            Console.WriteLine("\t\tprocess from the connected unit, and saves the read content");
            Console.WriteLine("\t\tto the files specified.");

            Console.WriteLine("\"memory_area\":");
            Console.WriteLine("\tIn case of \"-wf:\" or \"-rf:\" command: target/source memory area");
            Console.WriteLine("\t\t\"runtime\" is runtime");
            Console.WriteLine("\t\t\"default\" is default");
            Console.WriteLine("\t\t\"extmem1\" is external memory slot 1.");
            Console.WriteLine("\t\t\"extmem2\" is external memory slot 2.");
            Console.WriteLine("\t\t\"extmem3\" is external memory slot 3.");
            Console.WriteLine("\t\t\"extmem4\" is external memory slot 4.");
            Console.WriteLine("\tIn case of \"-wf:\" command only: target memory area is external memory");
            Console.WriteLine("\t\t\"autoextmem1\" slot 1 with the \"autload\" bit set.");
            Console.WriteLine("\t\t\"autoextmem2\" slot 2 with the \"autload\" bit set.");
            Console.WriteLine("\t\t\"autoextmem3\" slot 3 with the \"autload\" bit set.");
            Console.WriteLine("\t\t\"autoextmem4\" slot 4 with the \"autload\" bit set.");
        }

        private void appInfoNameTextBox_Enter(object sender, EventArgs e)
        {
            // Saves the text on entry so Leave can tell whether the user changed it.
            GlobalVars.appNameValueAtEnter = this.appInfoNameTextBox.Text;
        }

        private void appInfoNameTextBox_Leave(object sender, EventArgs e)
        {
            // Leaving without changing the text does not call the setter.
            if (GlobalVars.appNameValueAtEnter != this.appInfoNameTextBox.Text)
            {
                setLoadedFileAppInfo_Name();
            }
        }

        private void appInfoNumberTextBox_Enter(object sender, EventArgs e)
        {
            // Same enter-time snapshot as for the name box, kept in its own GlobalVars field.
            GlobalVars.appNumberValueAtEnter = this.appInfoNumberTextBox.Text;
        }

        private void appInfoNumberTextBox_Leave(object sender, EventArgs e)
        {
            if (GlobalVars.appNumberValueAtEnter != this.appInfoNumberTextBox.Text)
            {
                setLoadedFileAppInfo_Number();
            }
        }

        private void appInfoDescTextBox_Enter(object sender, EventArgs e)
        {
            // Snapshot of the description text taken on entry.
            GlobalVars.appDescValueAtEnter = this.appInfoDescTextBox.Text;
        }

        private void appInfoDescTextBox_Leave(object sender, EventArgs e)
        {
            if (GlobalVars.appDescValueAtEnter != this.appInfoDescTextBox.Text)
            {
                setLoadedFileAppInfo_Desc();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are disposed only when called with disposing true,
            // before the base form cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

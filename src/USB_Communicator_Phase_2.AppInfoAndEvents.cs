using System;
using System.IO;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Diagnostics;

namespace USB_COM_Phase_2
{
    public partial class USB_Communicator_Phase_2 : Form
    {

#region Functions

        /***************************************************************************
             *   gerAppInfoFromLoadedFile() :                                              *
             *                                                                         *
             *  getLoadedFileAppInfo(), retrieves the Application name, number and     *
             *  description from the loaded file text and places the various names     *
             *  in their corresponding label fields, or empty strings when a field     *
             *  holds no data. Returns -1 if a field is not in the header.             *
             *                                                                         *
             ***************************************************************************/
        private int getLoadedFileAppInfo()
        {
            // Initialize variables
            int hiddenRtbAppConfigIndex = 0;            // App config index
            int appNameIndex = 0;                       // Index of Application Name Inside hidden Rich Text Box
            int appNumIndex = 0;                        // Index of Application Number Inside hidden Rich Text Box
            int appDescIndex = 0;                       // Index of Application Description Inside hidden Rich Text Box
            int appCreationDateIndex = 0;               // Index of Creation Date Inside hidden Rich Text Box
            int appCreatorNameIndex = 0;                // Index of Creator Name Inside hidden Rich Text Box
            int colonCharIndex = 0;                     // Index of Colon Character Inside Copied and Processed Array
            int appParData = 0;                         // Retrieved line number of the parameter pertaining to app name, number or description
            string appParText = "";                     // Holds the Specific Line Defining the App Name, Desc or Number
            int charIndex = 0;                               // Index of the character scanned in appParText
            StringBuilder dataExtracted = new StringBuilder();  // Will contain our extracted data

            // Get text from loaded file
            hiddenRtbAppConfigIndex = rtbSH.Text.ToString().IndexOf("[");

            // [ character not found?
            if (hiddenRtbAppConfigIndex == -1)
            {
                // Every field must sit above the first '[' in the text, which marks the end of the
                // header. With no '[' at all, nothing is parsed and the labels and globals keep
                // their previous values.
                return -1;
            }

            // Get application name index, application number index, application description index from loaded file.
            appNameIndex = rtbSH.Text.ToString().IndexOf("// Application Name:");
            appNumIndex = rtbSH.Text.ToString().IndexOf("// Application Number:");
            appDescIndex = rtbSH.Text.ToString().IndexOf("// Application Description:");
            appCreationDateIndex = rtbSH.Text.ToString().IndexOf("// Creation Date:");
            appCreatorNameIndex = rtbSH.Text.ToString().IndexOf("// Created by:");

            // The application name must be at the header, else stop. A missing field (index -1)
            // stops too.
            if ((appNameIndex == -1) || (appNameIndex >= hiddenRtbAppConfigIndex))
            {
                return -1;
            }

            // Store line at which appName was found
            appParData = rtbSH.GetLineFromCharIndex(appNameIndex);      // Here we get the line at which "// Application Name:" is found, then we get the entire line in the following line.

            // Line numbers from GetLineFromCharIndex index Lines directly, because both are
            // zero-based. Word wrap in rtbSH could make the two counts differ.
            appParText = rtbSH.Lines[appParData].ToString();      // Get Line and store it as string inside appParText. Then convert it into a char array. Loaded File Index beginning is 0, therefore, the index of the selected line will be the line number + 1

            // Create char array and copy text from string to byte array
            char[] charString = new char[appParText.Length];
            charString = appParText.ToCharArray();

            // Find index of colon character, which means right after the colon is the beginning of our desired data
            colonCharIndex = appParText.IndexOf(":");

            // Colon not found?
            if (colonCharIndex == -1)
            {
                return -1;
            }

            // Colon index found, add one to begin processing after this character
            charIndex = colonCharIndex + 1;

            // Look for the beginning of the application name, application number and application description fields
            for (; charIndex < appParText.Length; charIndex++)
            {
                // Leading characters that are not letters or digits are skipped, not only
                // whitespace. In "// Application Name:  -X1", the value starts at 'X', so a
                // leading '-', '#' or quote is dropped.
                if (char.IsLetterOrDigit(charString[charIndex]))         // If this char is not a whitespace, it means we found the first alphanumeric character
                {
                    break;
                }
            }

            // charIndex reaching the end of the line means no letter or digit follows the colon. That
            // is handled the same way as an empty value.
            if (charIndex < appParText.Length)
            {
                // Store application name in string
                for (; charIndex < appParText.Length; charIndex++)
                {
                    // The value runs to the first control character, so a trailing '\r' is left
                    // out. Trailing spaces are kept, because they are not control characters.
                    if (Char.IsControl(charString[charIndex])) // If this char is a control char, then exit.
                    {
                        break;
                    }
                    dataExtracted.Append(charString[charIndex]);
                }

                // Display and store it if not empty
                if (dataExtracted.Length > 0)
                {
                    appInfoNameTextBox.Text = dataExtracted.ToString();

                    // Display this under user mode if visible is false at runtime
                    if (userModeAppNameLabel.Visible == false)
                    {
                        userModeAppNameLabel.Visible = true;
                    }
                    // The user mode label shows the same text as the expert text box, with a fixed
                    // prefix. The label is hidden whenever the value is empty.
                    userModeAppNameLabel.Text = "Application Name: " + appInfoNameTextBox.Text;
                }
                else  // Data extracted is 0 character long
                {
                    appInfoNameTextBox.Text = "";

                    // Display this under user mode if visible is true at runtime
                    if (userModeAppNameLabel.Visible == true)
                    {
                        userModeAppNameLabel.Visible = false;
                    }
                    userModeAppNameLabel.Text = string.Empty;
                }
            }
            else
            {
                appInfoNameTextBox.Text = "";

                // Display this under user mode if visible is true at runtime
                if (userModeAppNameLabel.Visible == true)
                {
                    userModeAppNameLabel.Visible = false;
                }
                userModeAppNameLabel.Text = string.Empty;
            }

            // Clear contents of string
            dataExtracted.Length = 0;

            // The application number must be at the header, else stop.
            if ((appNumIndex == -1) || (appNumIndex >= hiddenRtbAppConfigIndex))
            {
                // Returning here leaves the name already updated and the number, description, date
                // and creator unchanged. Callers that ignore the result can show fields from two
                // different files.
                return -1;
            }

            appParData = rtbSH.GetLineFromCharIndex(appNumIndex);      // Here we get the line at which "// Application Number:" is found, then we get the entire line in the following line.

            appParText = rtbSH.Lines[appParData].ToString();      // Get Line and store it as string inside appParText. Then convert it into a char array. Loaded File Index beginning is 0, therefore, the index of the selected line will be the line number + 1
            // The resize is redundant, because ToCharArray on the next line returns a new array of
            // the exact length.
            Array.Resize(ref charString, appParText.Length);
            charString = appParText.ToCharArray();

            // Find index of colon character, which means right after the colon is the beginning of our desired data
            colonCharIndex = appParText.IndexOf(":");

            // Colon not found?
            if (colonCharIndex == -1)
            {
                return -1;
            }

            // Colon index found, add one to begin processing after this character
            charIndex = colonCharIndex + 1;
            for (; charIndex < appParText.Length; charIndex++)
            {
                if (char.IsLetterOrDigit(charString[charIndex]))         // If this char is not a whitespace, it means we found the first alphanumeric character
                {
                    break;
                }
            }

            if (charIndex < appParText.Length)
            {
                // Store application number in string
                for (; charIndex < appParText.Length; charIndex++)
                {
                    if (Char.IsControl(charString[charIndex])) // If this char is a control char, then exit.
                    {
                        break;
                    }
                    dataExtracted.Append(charString[charIndex]);
                }

                // Display and store it if not empty
                if (dataExtracted.Length > 0)
                {
                    appInfoNumberTextBox.Text = dataExtracted.ToString();

                    // Display this under user mode if visible is false at runtime
                    if (userModeAppNumLabel.Visible == false)
                    {
                        userModeAppNumLabel.Visible = true;
                    }
                    userModeAppNumLabel.Text = "Application Number: " + appInfoNumberTextBox.Text;

                }
                else  // Data extracted is 0 character long
                {
                    appInfoNumberTextBox.Text = "";

                    // Display this under user mode if visible is true at runtime
                    if (userModeAppNumLabel.Visible == true)
                    {
                        userModeAppNumLabel.Visible = false;
                    }
                    userModeAppNumLabel.Text = string.Empty;

                }
            }
            else
            {
                appInfoNumberTextBox.Text = "";

                // Display this under user mode if visible is true at runtime
                if (userModeAppNumLabel.Visible == true)
                {
                    userModeAppNumLabel.Visible = false;
                }
                userModeAppNumLabel.Text = string.Empty;
            }

            // Clear contents of string
            dataExtracted.Length = 0;

            // The application description must be at the header, else stop.
            if ((appDescIndex == -1) || (appDescIndex >= hiddenRtbAppConfigIndex))
            {
                return -1;
            }

            // Get line at which appDesc resides
            appParData = rtbSH.GetLineFromCharIndex(appDescIndex);      // Here we get the line at which "// Application Description:" is found, then we get the entire line in the following line.

            appParText = rtbSH.Lines[appParData].ToString();           // Get Line and store it as string inside appParText
            Array.Resize(ref charString, appParText.Length);
            charString = appParText.ToCharArray();

            // Find index of colon character, which means right after the colon is the beginning of our desired data
            colonCharIndex = appParText.IndexOf(":");

            // Colon not found?
            if (colonCharIndex == -1)
            {
                return -1;
            }

            // Colon index found, add one to begin processing after this character
            charIndex = colonCharIndex + 1;

            for (; charIndex < appParText.Length; charIndex++)
            {
                if (char.IsLetterOrDigit(charString[charIndex]))         // If this char is not a whitespace, it means we found the first alphanumeric character
                {
                    break;
                }
            }

            if (charIndex < appParText.Length)
            {
                // Store application description in string
                for (; charIndex < appParText.Length; charIndex++)
                {
                    if (Char.IsControl(charString[charIndex])) // If this char is a control char, then exit.
                    {
                        break;
                    }
                    dataExtracted.Append(charString[charIndex]);
                }

                // Display and store it if not empty
                if (dataExtracted.Length > 0)
                {
                    appInfoDescTextBox.Text = dataExtracted.ToString();

                    // Display this under user mode if visible is false at runtime
                    if (userModeAppDescLabel.Visible == false)
                    {
                        userModeAppDescLabel.Visible = true;
                    }
                    userModeAppDescLabel.Text = "Application Description: " + appInfoDescTextBox.Text;

                }
                else  // Data extracted is 0 character long
                {
                    appInfoDescTextBox.Text = "";

                    // Display this under user mode if visible is true at runtime
                    if (userModeAppDescLabel.Visible == true)
                    {
                        userModeAppDescLabel.Visible = false;
                    }
                    userModeAppDescLabel.Text = string.Empty;

                }
            }
            else
            {
                appInfoDescTextBox.Text = "";

                // Display this under user mode if visible is true at runtime
                if (userModeAppDescLabel.Visible == true)
                {
                    userModeAppDescLabel.Visible = false;
                }
                userModeAppDescLabel.Text = string.Empty;
            }

            // Clear contents of string
            dataExtracted.Length = 0;

            // The creation date must be at the header, else stop.
            if ((appCreationDateIndex == -1) || (appCreationDateIndex >= hiddenRtbAppConfigIndex))
            {
                return -1;
            }

            // Get line at which the creation date resides
            appParData = rtbSH.GetLineFromCharIndex(appCreationDateIndex);      // Here we get the line at which "// Creation Date:" is found, then we get the entire line in the following line.

            appParText = rtbSH.Lines[appParData].ToString();           // Get Line and store it as string inside appParText
            Array.Resize(ref charString, appParText.Length);
            charString = appParText.ToCharArray();

            // Find index of colon character, which means right after the colon is the beginning of our desired data
            colonCharIndex = appParText.IndexOf(":");

            // Colon not found?
            if (colonCharIndex == -1)
            {
                return -1;
            }

            // Colon index found, add one to begin processing after this character
            charIndex = colonCharIndex + 1;

            for (; charIndex < appParText.Length; charIndex++)
            {
                if (char.IsLetterOrDigit(charString[charIndex]))         // If this char is not a whitespace, it means we found the first alphanumeric character
                {
                    break;
                }
            }

            if (charIndex < appParText.Length)
            {
                // Store creation date in string
                for (; charIndex < appParText.Length; charIndex++)
                {
                    if (Char.IsControl(charString[charIndex])) // If this char is a control char, then exit.
                    {
                        break;
                    }
                    dataExtracted.Append(charString[charIndex]);
                }

                // Display and store it if not empty
                if (dataExtracted.Length > 0)
                {
                    // The creation date and creator are only stored in GlobalVars and are never
                    // shown on this form.
                    GlobalVars.creationDateTime = dataExtracted.ToString();
                }
                else  // Data extracted is 0 character long
                {
                    GlobalVars.creationDateTime = string.Empty;
                }
            }
            else
            {
                GlobalVars.creationDateTime = string.Empty;
            }

            // Clear contents of string
            dataExtracted.Length = 0;

            // The creator name must be at the header, else stop.
            if ((appCreatorNameIndex == -1) || (appCreatorNameIndex >= hiddenRtbAppConfigIndex))
            {
                return -1;
            }

            // Get line at which the creator name resides
            appParData = rtbSH.GetLineFromCharIndex(appCreatorNameIndex);      // Here we get the line at which "// Created by:" is found, then we get the entire line in the following line.

            appParText = rtbSH.Lines[appParData].ToString();           // Get Line and store it as string inside appParText
            Array.Resize(ref charString, appParText.Length);
            charString = appParText.ToCharArray();

            // Find index of colon character, which means right after the colon is the beginning of our desired data
            colonCharIndex = appParText.IndexOf(":");

            // Colon not found?
            if (colonCharIndex == -1)
            {
                return -1;
            }

            // Colon index found, add one to begin processing after this character
            charIndex = colonCharIndex + 1;

            for (; charIndex < appParText.Length; charIndex++)
            {
                if (char.IsLetterOrDigit(charString[charIndex]))         // If this char is not a whitespace, it means we found the first alphanumeric character
                {
                    break;
                }
            }

            if (charIndex < appParText.Length)
            {
                // Store creator name in string
                for (; charIndex < appParText.Length; charIndex++)
                {
                    if (Char.IsControl(charString[charIndex])) // If this char is a control char, then exit.
                    {
                        break;
                    }
                    dataExtracted.Append(charString[charIndex]);
                }

                // Display and store it if not empty
                if (dataExtracted.Length > 0)
                {
                    GlobalVars.creatorUser = dataExtracted.ToString();
                }
                else  // Data extracted is 0 character long
                {
                    GlobalVars.creatorUser = string.Empty;
                }
            }
            else
            {
                GlobalVars.creatorUser = string.Empty;
            }

            // Clear contents of string
            dataExtracted.Length = 0;

            // 0 means all five fields were found above the '[', even if some of their values are
            // empty.
            return 0;
        }

        /***************************************************************************
             *   setLoadedFileAppInfo_Name() :                                             *
             *                                                                         *
             *  setLoadedFileAppInfo_Name(), Replaces the Application Name into the    *
             *  the File Text that was loaded from a file.                             *
             *  Returns 0 if successful.                                               *
             ***************************************************************************/
        private int setLoadedFileAppInfo_Name()
        {
            // Initialize variables
            int hiddenRtbAppConfigIndex = 0;            // App config index
            int appNameIndex = 0;                       // Index of Application Name Inside hidden Rich Text Box
            int appParData = 0;                         // Retrieved line number of the parameter pertaining to app name

            string appParText = "";                     // Holds the Specific Line Defining the App Name, Desc or Number

            // Get text from loaded file
            hiddenRtbAppConfigIndex = rtbSH.Text.ToString().IndexOf("[");

            // [ character not found?
            if (hiddenRtbAppConfigIndex == -1)
            {
                return -1;
            }

            // Get application name index from loaded file.
            appNameIndex = rtbSH.Text.ToString().IndexOf("// Application Name:");

            // The application name must be at the header.
            if (appNameIndex >= hiddenRtbAppConfigIndex)
            {
                // When the field is absent, -1 < index of '[' holds, so this check passes. The ==
                // -1 test below is what catches the missing case and returns -2.
                return -1;
            }
            // Didn't find the application name prefix i.e. not in file.
            if (appNameIndex == -1)
            {
                return -2;
            }

            // Store line at which appName was found
            appParData = rtbSH.GetLineFromCharIndex(appNameIndex);      // Here we get the line at which "// Application Name:" is found, then we get the entire line in the following line.

            // The whole Lines array is written back, which replaces the full text of rtbSH. Any
            // formatting held in rtbSH is lost.
            string[] tempArray = rtbSH.Lines;
            // The field line is rebuilt with a single space after the colon. Whatever spacing the
            // file used on that line is normalised.
            tempArray[appParData] = "// Application Name: " + appInfoNameTextBox.Text;
            rtbSH.Lines = tempArray;

            // Find matching line in the visible rtb and replace the name with new one
            hiddenRtbAppConfigIndex = rtb.Text.ToString().IndexOf("[");

            // [ character not found?
            if (hiddenRtbAppConfigIndex == -1)
            {
                // The hidden and visible boxes are searched separately, because the user may have
                // edited rtb so that the two texts no longer match. If this step fails, rtbSH is
                // already updated while rtb is not.
                return -1;
            }

            // Get application name index from loaded file.
            appNameIndex = rtb.Text.ToString().IndexOf("// Application Name:");

            // The application name must be at the header.
            if (appNameIndex >= hiddenRtbAppConfigIndex)
            {
                return -1;
            }
            // Didn't find the application name prefix i.e. not in file.
            if (appNameIndex == -1)
            {
                return -2;
            }

            // Store line at which appName was found
            appParData = rtb.GetLineFromCharIndex(appNameIndex);      // Here we get the line at which "// Application Name:" is found, then we get the entire line in the following line.

            appParText = rtb.Lines[appParData];

            // The first occurrence of the line's text anywhere in rtb is selected (Find alone
            // leaves nothing selected under Mono). If the same text appears earlier, that earlier
            // text is replaced instead.
            rtb.Select(rtb.Find(appParText), appParText.Length);
            // Assigning SelectedText goes through the rich text box's editing path, so the
            // colouring and undo handlers on rtb can fire. This differs from rtbSH, which is set
            // through Lines.
            rtb.SelectedText = "// Application Name: " + appInfoNameTextBox.Text;

            return 0;
        }

        /***************************************************************************
             *   setLoadedFileAppInfo_Number() :                                           *
             *                                                                         *
             *  setLoadedFileAppInfo_Number(), Replaces the Application Number into the*
             *  the File Text that was loaded from a file.                             *
             *  Returns 0 if successful.                                               *
             ***************************************************************************/
        private int setLoadedFileAppInfo_Number()
        {
            // Initialize variables
            int hiddenRtbAppConfigIndex = 0;            // App config index
            int appNumIndex = 0;                       // Index of Application Number Inside hidden Rich Text Box
            int appParData = 0;                         // Retrieved line number of the parameter pertaining to app number

            string appParText = "";                     // Holds the Specific Line Defining the App Name, Desc or Number

            // Get text from loaded file
            hiddenRtbAppConfigIndex = rtbSH.Text.ToString().IndexOf("[");

            // [ character not found?
            if (hiddenRtbAppConfigIndex == -1)
            {
                return -1;
            }

            // Get application number index from loaded file.
            appNumIndex = rtbSH.Text.ToString().IndexOf("// Application Number:");

            // The application number must be at the header.
            if (appNumIndex >= hiddenRtbAppConfigIndex)
            {
                return -1;
            }
            // Didn't find the application number prefix i.e. not in file.
            if (appNumIndex == -1)
            {
                return -2;
            }

            // Store line at which appNum was found
            appParData = rtbSH.GetLineFromCharIndex(appNumIndex);      // Here we get the line at which "// Application Number:" is found, then we get the entire line in the following line.

            string[] tempArray = rtbSH.Lines;
            // Same single-space rebuild as the name line. An empty text box leaves "// Application
            // Number: " with a trailing space.
            tempArray[appParData] = "// Application Number: " + appInfoNumberTextBox.Text;

            rtbSH.Lines = tempArray;

            // Find matching line in the visible rtb and replace the number with new one
            hiddenRtbAppConfigIndex = rtb.Text.ToString().IndexOf("[");

            // [ character not found?
            if (hiddenRtbAppConfigIndex == -1)
            {
                return -1;
            }

            // Get application number index from loaded file.
            appNumIndex = rtb.Text.ToString().IndexOf("// Application Number:");

            // The application number must be at the header.
            if (appNumIndex >= hiddenRtbAppConfigIndex)
            {
                return -1;
            }
            // Didn't find the application number prefix i.e. not in file.
            if (appNumIndex == -1)
            {
                return -2;
            }

            // Store line at which appNum was found
            appParData = rtb.GetLineFromCharIndex(appNumIndex);      // Here we get the line at which "// Application Number:" is found, then we get the entire line in the following line.

            appParText = rtb.Lines[appParData];

            rtb.Select(rtb.Find(appParText), appParText.Length);
            rtb.SelectedText = "// Application Number: " + appInfoNumberTextBox.Text;

            return 0;
        }

        /***************************************************************************
             *   setLoadedFileAppInfo_Desc() :                                             *
             *                                                                         *
             *  setLoadedFileAppInfo_Desc(), Replaces the Application Description into *
             *  the File Text that was loaded from a file.                             *
             *  Returns 0 if successful.                                               *
             ***************************************************************************/
        private int setLoadedFileAppInfo_Desc()
        {
            // Initialize variables
            int hiddenRtbAppConfigIndex = 0;            // App config index
            int appDescIndex = 0;                       // Index of Application Description Inside hidden Rich Text Box
            int appParData = 0;                         // Retrieved line number of the parameter pertaining to app name

            string appParText = "";                     // Holds the Specific Line Defining the App Name, Desc or Number

            // Get text from loaded file
            hiddenRtbAppConfigIndex = rtbSH.Text.ToString().IndexOf("[");

            // [ character not found?
            if (hiddenRtbAppConfigIndex == -1)
            {
                return -1;
            }

            // Get application description index from loaded file.
            appDescIndex = rtbSH.Text.ToString().IndexOf("// Application Description:");

            // The application description must be at the header.
            if (appDescIndex >= hiddenRtbAppConfigIndex)
            {
                return -1;
            }
            // Didn't find the application description prefix i.e. not in file.
            if (appDescIndex == -1)
            {
                return -2;
            }

            // Store line at which appDesc was found
            appParData = rtbSH.GetLineFromCharIndex(appDescIndex);      // Here we get the line at which "// Application Description:" is found, then we get the entire line in the following line.

            string[] tempArray = rtbSH.Lines;
            tempArray[appParData] = "// Application Description: " + appInfoDescTextBox.Text;

            // After this point rtbSH holds the new description even if the update of rtb below
            // fails.
            rtbSH.Lines = tempArray;

            // Find matching line in the visible rtb and replace the description with new one
            hiddenRtbAppConfigIndex = rtb.Text.ToString().IndexOf("[");

            // [ character not found?
            if (hiddenRtbAppConfigIndex == -1)
            {
                return -1;
            }

            // Get application description index from loaded file.
            appDescIndex = rtb.Text.ToString().IndexOf("// Application Description:");

            // The application description must be at the header.
            if (appDescIndex >= hiddenRtbAppConfigIndex)
            {
                return -1;
            }
            // Didn't find the application description prefix i.e. not in file.
            if (appDescIndex == -1)
            {
                return -2;
            }

            // Store line at which appDesc was found
            appParData = rtb.GetLineFromCharIndex(appDescIndex);      // Here we get the line at which "// Application Description:" is found, then we get the entire line in the following line.

            appParText = rtb.Lines[appParData];

            rtb.Select(rtb.Find(appParText), appParText.Length);
            rtb.SelectedText = "// Application Description: " + appInfoDescTextBox.Text;

            return 0;
        }

#endregion

#region Events

        /***************************************************************************
             *   Help_Click() :                                                        *
             *                                                                         *
             *  Displays help menu.                                                    *
             *                                                                         *
             ***************************************************************************/
        private void Help_Click(object sender, EventArgs e)
        {
            // Each click opens a new non-modal Help window. Earlier ones stay open.
            Help helpForm = new Help();
            helpForm.Show();
        }

        /***************************************************************************
             *   Help_MouseEnter() :                                                   *
             *                                                                         *
             *  Entering Tooltip.                                                      *
             *                                                                         *
             ***************************************************************************/
        private void Help_MouseEnter(object sender, EventArgs e)
        {
            Help.BackColor = Color.LightGray;
        }

        /***************************************************************************
             *   Help_MouseLeave() :                                                   *
             *                                                                         *
             *  Leaving Tooltip.                                                       *
             *                                                                         *
             ***************************************************************************/
        private void Help_MouseLeave(object sender, EventArgs e)
        {
            Help.BackColor = Color.Transparent;
        }

        /***************************************************************************
             *   userModeHelp_MouseEnter() :                                           *
             *                                                                         *
             *  Entering Tooltip.                                                      *
             *                                                                         *
             ***************************************************************************/
        private void userModeHelp_MouseEnter(object sender, EventArgs e)
        {
            userModeHelp.BackColor = Color.LightGray;
        }

        /***************************************************************************
             *   userModeHelp_MouseLeave() :                                           *
             *                                                                         *
             *  Leaving Tooltip.                                                       *
             *                                                                         *
             ***************************************************************************/
        private void userModeHelp_MouseLeave(object sender, EventArgs e)
        {
            userModeHelp.BackColor = Color.Transparent;
        }

        /***************************************************************************
             *   cboPort_SelectedIndexChanged() :                                      *
             *                                                                         *
             *  Controls port selection.                                               *
             *                                                                         *
             ***************************************************************************/
        private void cboPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing any port enables the file and read controls. inProgress is cleared, so tab
            // switching is no longer blocked by tabControl_Selecting.
            fileOpenBtn.Enabled = true;
            fileSaveBtn.Enabled = true;
            fileSaveAsBtn.Enabled = true;
            processReadBtn.Enabled = true;
            userModeReadBtn.Enabled = true;
            GlobalVars.inProgress = 0;
        }

        /***************************************************************************
             *   USB_Communicator_Phase_2_Resize() :                                   *
             *                                                                         *
             *  Controls resize of various components.                                 *
             *                                                                         *
             ***************************************************************************/
        private void USB_Communicator_Phase_2_Resize(object sender, EventArgs e)
        {
            // enResize is cleared while the expert mode layout is applied in
            // tabControl_SelectedIndexChanged. This stops that code's own size changes from being
            // overridden here mid-way.
            if (GlobalVars.enResize == 1)
            {
                // A Save As button wider than 65 pixels is taken as a sign of a scaled (high DPI)
                // layout. Margins are then scaled by dpiMultiplier; otherwise fixed pixel margins
                // are used. For example, with dpiMultiplier 1.5 the tab height margin is 90
                // instead of 60.
                if (fileSaveAsBtn.Size.Width > 65)
                {
                    tabControl.Size = new Size(this.Size.Width - 45, this.Size.Height - (int)(60 * GlobalVars.dpiMultiplier));
                    fileEditorGB.Size = new Size(this.Size.Width - 70, this.Size.Height - (int)(260 * GlobalVars.dpiMultiplier));
                    rtb.Size = new Size(this.Size.Width - 86, this.Size.Height - (int)(285 * GlobalVars.dpiMultiplier));
                }
                else
                {
                    tabControl.Size = new Size(this.Size.Width - 35, this.Size.Height - 60);
                    fileEditorGB.Size = new Size(this.Size.Width - 57, this.Size.Height - 262);
                    rtb.Size = new Size(this.Size.Width - 69, this.Size.Height - 287);
                }
            }
        }

        /***************************************************************************
             *   appInfoDescTextBox_MouseHover() :                                     *
             *                                                                         *
             *  Show appinfo description.                                              *
             *                                                                         *
             ***************************************************************************/
        private void appInfoDescTextBox_MouseHover(object sender, EventArgs e)
        {
            // One ToolTip component serves every hover.
            appInfoToolTip.SetToolTip(this.appInfoDescTextBox, this.appInfoDescTextBox.Text);
        }

        /***************************************************************************
             *   appInfoNameTextBox_MouseHover() :                                     *
             *                                                                         *
             *  Show appinfo name.                                                     *
             *                                                                         *
             ***************************************************************************/
        private void appInfoNameTextBox_MouseHover(object sender, EventArgs e)
        {
            appInfoToolTip.SetToolTip(this.appInfoNameTextBox, this.appInfoNameTextBox.Text);
        }

        /***************************************************************************
             *   appInfoNumberTextBox_MouseHover() :                                   *
             *                                                                         *
             *  Show appinfo number.                                                   *
             *                                                                         *
             ***************************************************************************/
        private void appInfoNumberTextBox_MouseHover(object sender, EventArgs e)
        {
            appInfoToolTip.SetToolTip(this.appInfoNumberTextBox, this.appInfoNumberTextBox.Text);
        }

        /***************************************************************************
             *   statusTextBox_TextChanged() :                                         *
             *                                                                         *
             *  Store last command.                                                    *
             *                                                                         *
             ***************************************************************************/
        private void statusTextBox_TextChanged(object sender, EventArgs e)
        {
            // Every change of the status text is logged, including programmatic ones. Setting the
            // same status twice does not add an entry, because TextChanged does not fire when the
            // text is unchanged.
            GlobalVars.executedCommands.Add(statusTextBox.Text + "\r\n");
        }

        /***************************************************************************
             *   statusTextBox_DoubleClick() :                                         *
             *                                                                         *
             *  Display executed commands.                                             *
             *                                                                         *
             ***************************************************************************/
        private void statusTextBox_DoubleClick(object sender, EventArgs e)
        {
            ShowExecutedCommands showCommands = new ShowExecutedCommands();
            showCommands.Show();
            // Clears the selection that a double-click on the status box would otherwise leave
            // highlighted.
            statusTextBox.SelectionStart = 0;
            statusTextBox.SelectionLength = 0;
        }

        /***************************************************************************
             *   Form1_DragEnter() :                                                   *
             *                                                                         *
             *  Process drag enter.                                                    *
             *                                                                         *
             ***************************************************************************/
        private void USB_Communicator_Phase_2_DragEnter(object sender, DragEventArgs e)
        {
            // In command line mode drops are not accepted. Effect stays None, so DragDrop is not
            // raised.
            if (GlobalVars.clineMode == 0)
            {
                e.Effect = DragDropEffects.Copy;
                // rtb is hidden during a drag, presumably so that the form, not the editor,
                // receives the drop. DragDrop and DragLeave make it visible again.
                rtb.Visible = false;
            }
        }

        /***************************************************************************
             *   Form1_DragDrop() :                                                    *
             *                                                                         *
             *  Process drag drop.                                                     *
             *                                                                         *
             ***************************************************************************/
        private void USB_Communicator_Phase_2_DragDrop(object sender, DragEventArgs e)
        {
            // Disable text bar only if cli is disabled
            if (GlobalVars.clineMode == 0)
            {
                rtb.Visible = true;

                string tempFile;

                // GetFilename accepts exactly one file with a .conf or .txt extension. It shows
                // its own error messages in the other cases.
                bool valid = GetFilename(out tempFile, e);

                // Condition: valid = true;
                if (valid)
                {
                    GlobalVars.openFileName = tempFile;

                    // Get values for the file to be opened
                    System.IO.FileInfo file = new System.IO.FileInfo(GlobalVars.openFileName);

                    // Store size of the file
                    GlobalVars.fileSize = file.Length;

                    // The limit is 100 KB (102400 bytes). A larger file is refused and all file
                    // globals are reset, so no earlier file stays marked as open.
                    if (GlobalVars.fileSize > 102400)
                    {
                        MessageBox.Show("File too big, please open another file.", "Error");
                        statusTextBox.Text = "File size too large";
                        userStatusValueLabel.Text = statusTextBox.Text;
                        statusTextBox.BackColor = Color.OrangeRed;
                        GlobalVars.openFileName = "";
                        GlobalVars.fileName = "";
                        GlobalVars.fileExt = "";
                        GlobalVars.fileSize = 0;
                    }
                    else
                    {
                        // Get file name
                        GlobalVars.fileName = GlobalVars.openFileName;

                        // The title uses the full dropped path, not just the file name.
                        this.Text = GlobalVars.fileName + " - EasySet";

                        // open file for reading
                        TextReader tr = new StreamReader(GlobalVars.fileName);

                        // Reset textbox and add contents of the file
                        GlobalVars.dontRunTextColorChanger = true;          // Dont run text editor while updating contents
                        // dontRunTextColorChanger is set before the text is replaced, so the
                        // change handler does not recolour the text line by line. textColorChange
                        // is then run once on the whole text.
                        rtb.Text = "";  // clear existing text
                        rtb.Text = tr.ReadToEnd();     // read entire file
                        // The text is pushed to the undo stack after colouring, so undo returns to
                        // the loaded content.
                        textColorChange();

                        // Save to Undo Stack
                        undoList.Push(rtb.Text);

                        // Close file
                        tr.Close();

                        // Set the contents of the hidden rtb
                        rtbSH.Text = rtb.Text;

                        // Reset Status back to normal
                        statusTextBox.BackColor = SystemColors.Control;
                        statusTextBox.Text = "File opened";
                        userStatusValueLabel.Text = statusTextBox.Text;

                        // The return code is ignored. On a file with no header, the labels from
                        // the previously loaded file remain visible.
                        getLoadedFileAppInfo();

                        // Set text as unchanged
                        GlobalVars.textChanged = 0;

                        // Write is enabled only for a non-empty file. For an empty file, Write
                        // keeps its earlier state.
                        if (rtbSH.Text.Length > 0)
                        {
                            processWriteBtn.Enabled = true;
                        }

                        // Reset op Cancelled value
                        GlobalVars.opCancelled = 0;

                        // Check for product features command and get their status
                        getLoadedFileProductFeatures();

                        // Execute write button if on user mode when file is loaded
                        if (tabControl.SelectedIndex == USER)
                        {
                            // In user mode a dropped file is written to the device immediately.
                            // Passing null sender and null args requires that handler not to use
                            // them.
                            userModeWriteBtn_Click(null, null);
                        }
                    }
                }
                else
                {
                    // Clear values for the file that was dragged, because it is invalid
                    GlobalVars.openFileName = "";
                    GlobalVars.fileName = "";
                    GlobalVars.fileExt = "";
                    GlobalVars.fileSize = 0;
                }
                // Effect is cleared after the drop has been handled.
                e.Effect = DragDropEffects.None;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void USB_Communicator_Phase_2_DragLeave(object sender, EventArgs e)
        {
            // Disable text bar only if cli is disabled
            if (GlobalVars.clineMode == 0)
            {
                rtb.Visible = true;
            }
        }

        /// <summary>
        /// Returns true only for a single dropped path ending in .conf or .txt, in any letter case.
        /// filename is set whenever one path is dropped, even if that path is rejected, but callers
        /// should only use it when the result is true.
        /// </summary>
        protected bool GetFilename(out string filename, DragEventArgs e)
        {
            bool ret = false;
            filename = String.Empty;

            if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
            {
                var data = e.Data.GetData(DataFormats.FileDrop);
                if (data != null)
                {
                    // A drop of one item that is not a string, or of zero items, fails silently
                    // with no message.
                    if (((System.Array)data).Length == 1 && ((System.Array)data).GetValue(0) is String)
                    {
                        filename = ((string[])data)[0];
                        string ext = Path.GetExtension(filename).ToLower();
                        if ((ext == ".conf") || (ext == ".txt"))
                        {
                            ret = true;
                        }
                        else
                        {
                            MessageBox.Show("The dragged file has an unsupported extension", "Error");
                        }
                    }
                    else if (((System.Array)data).Length > 1)
                    {
                        MessageBox.Show("Dragging more than one file at once is not allowed", "Error");
                    }
                }
            }
            return ret;
        }

        /***************************************************************************
            *   tabControl_SelectedIndexChanged() :                                   *
            *                                                                         *
            *  Control Tab Selection.                                                 *
            *                                                                         *
            ***************************************************************************/
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab index 0 is user mode. It uses a fixed size, read-only, non-resizable window
            // centred on the screen.
            if (tabControl.SelectedIndex == USER)      // 0 == User Mode, 1 == Expert Mode
            {
                rtb.ReadOnly = true;
                rtb.AcceptsTab = false;
                this.MaximizeBox = false;
                if (fileSaveAsBtn.Size.Width > 65)
                {
                    this.MinimumSize = new System.Drawing.Size((int)GlobalVars.scaledSizeW, (int)GlobalVars.scaledSizeH);
                    this.Size = new System.Drawing.Size((int)GlobalVars.scaledSizeW, (int)GlobalVars.scaledSizeH);
                }
                else
                {
                    this.MinimumSize = new System.Drawing.Size(755, 250);
                    this.Size = new System.Drawing.Size(755, 250);
                }
                // sWidth and sHeight are the screen dimensions used for centring. The same formula
                // is used when expert mode is refused.
                this.Location = new System.Drawing.Point(this.sWidth / 2 - (this.Width / 2), this.sHeight / 2 - (this.Height / 2));
                this.FormBorderStyle = FormBorderStyle.FixedSingle;
                this.cboST.Enabled = false;
                this.STLabel.Enabled = false;
                // Leaving expert mode always resets the setup timeout to its first entry.
                // Expert-only settings do not carry over into user mode.
                this.cboST.SelectedIndex = 0;   // Reset setup timeout when exiting expert mode
            }
            else   // Expert Mode - Expert mode started here.
            {
                // Resize handling is paused while the sizes below are set, and turned back on at
                // the end. An early exit placed between these two points would leave resizing
                // disabled.
                GlobalVars.enResize = 0;

                this.MaximizeBox = true;
                // The EnterExpert dialog is shown only until expertModeWarningDisplayed is set.
                // After that, expert mode is entered with no prompt by forcing buttonValue to 1.
                // The dialog is expected to set buttonValue.
                if (GlobalVars.expertModeWarningDisplayed == 0)
                {
                    // Invoke EnterExpert box

                    GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none; // no answer yet, so closing with X cancels
                    EnterExpert exmode = new EnterExpert();
                    exmode.ShowDialog();

                }
                else
                {
                    GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.Yes;
                }

                // A buttonValue other than 1 means the user declined. The code switches back to
                // tab 0, which raises this handler again for user mode before the code below runs.
                if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.Yes)
                {
                    this.rtb.ReadOnly = false;
                    this.rtb.AcceptsTab = true;

                    // Resize on present expert mode invocation
                    if (sHeight <= 600)
                    {
                        if (fileSaveAsBtn.Size.Width > 65)
                        {
                            // The "-12" offsets are applied after scaling. For example, with
                            // dpiMultiplier 1.25, rtb.Height = 350 × 1.25 − 12 = 425.
                            rtb.Height = (int)((350 * GlobalVars.dpiMultiplier) - 12);
                            fileEditorGB.Height = (int)((375 * GlobalVars.dpiMultiplier) - 12);
                            this.Size = new System.Drawing.Size((int)((755 * GlobalVars.dpiMultiplier) - 12), (int)((550 * GlobalVars.dpiMultiplier) - 12));
                            this.FormBorderStyle = FormBorderStyle.Sizable;
                            this.MinimumSize = new System.Drawing.Size((int)((755 * GlobalVars.dpiMultiplier) - 12), (int)((372 * GlobalVars.dpiMultiplier) - 12));
                        }
                        else
                        {
                            rtb.Height = 350;
                            fileEditorGB.Height = 375;
                            this.Size = new System.Drawing.Size(755, 550);
                            this.FormBorderStyle = FormBorderStyle.Sizable;
                            this.MinimumSize = new System.Drawing.Size(755, 372);
                        }
                    }
                    else
                    {
                        if (fileSaveAsBtn.Size.Width > 65)
                        {
                            this.fileEditorGB.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                            // The second check, on width, sets the size again; it keeps the height
                            // below the screen height when 700 × dpiMultiplier does not fit.
                            if ((700 * GlobalVars.dpiMultiplier) <= sHeight)
                            {
                                this.Size = new System.Drawing.Size((int)((740 * GlobalVars.dpiMultiplier) - 12), (int)((700 * GlobalVars.dpiMultiplier) - 12));
                            }
                            else
                            {
                                this.Size = new System.Drawing.Size((int)((755 * GlobalVars.dpiMultiplier) - 12), sHeight - (int)(60 * GlobalVars.dpiMultiplier));
                            }

                            if (((755 * GlobalVars.dpiMultiplier) <= sWidth) && ((700 * GlobalVars.dpiMultiplier) <= sHeight))
                            {
                                // When the width and height fit, the height is 700 × dpiMultiplier
                                // − 60. For example, with 1.5 this gives 1050 − 60 = 990.
                                this.Size = new System.Drawing.Size((int)((755 * GlobalVars.dpiMultiplier) - 12), (int)((700 * GlobalVars.dpiMultiplier) - 60));
                            }
                            else
                            {
                                this.Size = new System.Drawing.Size((int)((755 * GlobalVars.dpiMultiplier) - 12), sHeight - (int)(60 * GlobalVars.dpiMultiplier));
                            }
                            fileEditorGB.Size = new Size(this.Size.Width - 60, (int)((475 * GlobalVars.dpiMultiplier) - 12));
                            rtb.Size = new Size(this.Size.Width - 76, (int)((450 * GlobalVars.dpiMultiplier) - 12));
                            this.FormBorderStyle = FormBorderStyle.Sizable;
                            this.MinimumSize = new System.Drawing.Size((int)(755 * GlobalVars.dpiMultiplier), (int)(372 * GlobalVars.dpiMultiplier));
                        }
                        else
                        {
                            this.Size = new System.Drawing.Size(755, 742);
                            fileEditorGB.Size = new Size(this.Size.Width - 57, 475);
                            rtb.Size = new Size(this.Size.Width - 69, 425);
                            this.FormBorderStyle = FormBorderStyle.Sizable;
                            this.MinimumSize = new System.Drawing.Size(755, 372);
                        }
                    }
                    // The window is centred after its size is set, so the centre is computed from
                    // the final size.
                    this.CenterToParent();
                    this.cboST.Enabled = true;
                    this.STLabel.Enabled = true;
                }
                else
                {
                    tabControl.SelectedIndex = USER;
                    this.rtb.ReadOnly = true;
                    this.rtb.AcceptsTab = false;
                    this.MaximizeBox = false;
                    if (fileSaveAsBtn.Size.Width > 65)
                    {
                        this.MinimumSize = new System.Drawing.Size((int)GlobalVars.scaledSizeW, (int)GlobalVars.scaledSizeH);
                        this.Size = new System.Drawing.Size((int)GlobalVars.scaledSizeW, (int)GlobalVars.scaledSizeH);
                    }
                    else
                    {
                        this.MinimumSize = new System.Drawing.Size(755, 250);
                        this.Size = new System.Drawing.Size(755, 250);
                    }
                    this.Location = new System.Drawing.Point(this.sWidth / 2 - (this.Width / 2), this.sHeight / 2 - (this.Height / 2));
                    this.FormBorderStyle = FormBorderStyle.FixedSingle;
                    this.cboST.Enabled = false;
                    this.STLabel.Enabled = false;
                    this.cboST.SelectedIndex = 0;   // Reset setup timeout when exiting expert mode
                }

                // Resizing is turned back on and run once, so the tab and editor sizes match the
                // new window size. Both user mode and expert mode end up here.
                GlobalVars.enResize = 1;
                USB_Communicator_Phase_2_Resize(null, null);
            }
        }


        /***************************************************************************
             *   tabControl_Selecting() :                                              *
             *                                                                         *
             *  Control Tab Selection if at the moment of user upload mode or write    *
             *  process.                                                               *
             ***************************************************************************/
        private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // While inProgress is 1, tab changes are cancelled. This keeps the mode from switching
            // during a device operation.
            if (GlobalVars.inProgress == 1)
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }

        /***************************************************************************
             *   loadIniFile() :                                                       *
             *                                                                         *
             *                                                                         *
             * Loads ini file into the app.                                            *
             *                                                                         *
             ***************************************************************************/
        private int loadIniFile()
        {
            string iniFileLocation = string.Empty;

            // Get text from loaded file
            iniFileLocation = Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            // The settings file is EasySet.ini in the user's Documents folder. If it is missing, a
            // blank one is created and -1 is returned.
            iniFileLocation += "\\EasySet.ini";

            if (File.Exists(iniFileLocation))   // If file exixts, read
            {

                // Clear texbox
                System.IO.TextReader tr = new StreamReader(iniFileLocation);
                rtbIni.Text = "";                              // clear existing text
                rtbIni.Text = tr.ReadToEnd();        // read entire file
                tr.Close();

                // Line endings are normalised to '\n', so that searching for "\n" finds every line
                // end, including those of CRLF files.
                rtbIni.Text = rtbIni.Text.Replace("\r\n", "\n");

                // Create tempchar array
                char[] charString = new char[rtbIni.Text.Length];

                // Search PORT =
                int portStart = rtbIni.Text.IndexOf("PORT =");

                // Search RD =
                int rdStart = rtbIni.Text.IndexOf("RD =");

                // Search WD =
                int wdStart = rtbIni.Text.IndexOf("WD =");

                // 1. Read PORT
                if (portStart == -1)       // Not found? Impossible but verify anyways.
                {
                    // Erase ini file
                    try
                    {
                        // Each failure deletes the file and writes a blank one. A delete error is
                        // reported through MessageBox in GUI mode, or through the console and
                        // retCode -14 in command line mode. createBlankIni is still called after a
                        // failed delete.
                        File.Delete(iniFileLocation);
                    }
                    catch (Exception erase)
                    {
                        if (GlobalVars.clineMode == 0)
                        {
                            MessageBox.Show("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString(), "Error");
                        }
                        else
                        {
                            Console.WriteLine("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString());
                            GlobalVars.retCode = -14;
                        }
                    }

                    createBlankIni(iniFileLocation);
                    loadIniFile();
                    return -2;
                }
                // Copy to temp array
                charString = rtbIni.Text.ToCharArray();

                // Desired characters between len "PORT = " and "\n"

                int endOfLine = rtbIni.Text.IndexOf("\n", portStart);
                // commentStart may lie beyond this line or be -1. Only an exact match of the
                // current index stops the value early, so a comment on a later line does not cut
                // the port value.
                int commentStart = rtbIni.Text.IndexOf("//", portStart);

                // Is \n not found? this will run into exception break the app, fail safe

                if (endOfLine == -1)
                {
                    // Erase ini file
                    try
                    {
                        File.Delete(iniFileLocation);
                    }
                    catch (Exception erase)
                    {
                        if (GlobalVars.clineMode == 0)
                        {
                            MessageBox.Show("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString(), "Error");
                        }
                        else
                        {
                            Console.WriteLine("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString());
                            GlobalVars.retCode = -14;
                        }
                    }

                    createBlankIni(iniFileLocation);
                    loadIniFile();
                    // The last setting line must end in '\n'. A file without a final newline is
                    // treated as corrupt and rebuilt blank.
                    return -3;      // Return -3 if port number does not exit in file
                }

                // Get between string
                int dataCounter = 0;
                int dataValidity = 0;
                StringBuilder dataExtracted = new StringBuilder();

                // Start our search at portStart + 6 (6 = "PORT =" 6 letters)
                for (dataCounter = portStart + 6; dataCounter < endOfLine; dataCounter++)
                {
                    // Start read
                    if (!Char.IsWhiteSpace(charString[dataCounter]))
                    {
                        if (dataCounter == commentStart)
                        {
                            break;
                        }
                        dataExtracted.Append(charString[dataCounter]); // Add character
                        // The value is the first run of characters with no whitespace after "PORT
                        // =". In "PORT = COM3 //x", it is "COM3". A "//" directly after the value
                        // with no space ("COM3//x") is appended as part of the value.
                        dataValidity = 1;       // Four our verification, we have data
                    }
                    else
                    {
                        if (dataValidity == 1) // If we have extracted data and meet a null, break.
                        {
                            break;
                        }
                    }
                }

                // Get string
                GlobalVars.iniFileStoredPort = dataExtracted.ToString();

                // Set with combobox
                for (dataCounter = 0; dataCounter < cboPort.Items.Count; dataCounter++)
                {
                    // The port must match a combo box entry exactly, including letter case. With
                    // no match, SelectedIndex stays at its previous value, which may not be -1.
                    if (GlobalVars.iniFileStoredPort == cboPort.Items[dataCounter].ToString())
                    {
                        cboPort.SelectedIndex = dataCounter;
                        break;
                    }
                }

                // Verify data validity
                if (cboPort.SelectedIndex != -1)
                {
                    // The check reads SelectedIndex from before the reset below, so
                    // foundComPortIni reflects the match made above.
                    GlobalVars.foundComPortIni = 1;   // We found the COM port in the system
                }

                /* Set procedure mode to test COM Port so it goes through the entire process to capture  timeouts and comports */
                GlobalVars.testComPortMode = 1;

                // Load timers for connection with adequate values
                repeatCounterThreshold = 5;

                // Send HID Request for Device Status, only verifies the box we are connected to.
                cboPort.SelectedIndex = 0;

                // cboPort must contain at least one item, otherwise setting index 0 and reading
                // Items[0] throws.
                statusTextBox.Text = "Testing COM Port: " + cboPort.Items[cboPort.SelectedIndex].ToString();
                userStatusValueLabel.Text = statusTextBox.Text;

                portOpen();
                timer1.Start();
                // The port test request is sent before RD and WD are checked. If those checks
                // fail, the request is still pending and the file has already been rebuilt.
                comm.WriteData("01 08 01 02");      // Get UUT Configuration Settings
                responsePending = 1;

                // 2. Read init read dir (this is set only on setup and by user mode, when the user selects a new folder)
                if (rdStart == -1)       // Not found? Impossible but verify anyways.
                {
                    // Erase ini file
                    try
                    {
                        File.Delete(iniFileLocation);
                    }
                    catch (Exception erase)
                    {
                        if (GlobalVars.clineMode == 0)
                        {
                            MessageBox.Show("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString(), "Error");
                        }
                        else
                        {
                            Console.WriteLine("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString());
                            GlobalVars.retCode = -14;
                        }
                    }

                    createBlankIni(iniFileLocation);
                    return -4;
                }

                // Is \n not found? this will run into exception break the app, fail safe

                endOfLine = rtbIni.Text.IndexOf("\n", rdStart);
                commentStart = rtbIni.Text.IndexOf("//", rdStart);
                int quotationStart = rtbIni.Text.IndexOf("\"", rdStart);
                // If no opening quote is found, quotationStart is -1 and this search starts at 0.
                // The -1 checks in the condition below still reject the line.
                int quotationEnd = rtbIni.Text.IndexOf("\"", quotationStart + 1);

                // RD must have a quoted path on its own line, with no "//" before either quote.
                // For example, RD = "C:\Data" passes, while RD = //"C:\Data" or a path whose
                // closing quote is on the next line fails.
                if ((endOfLine == -1) || (quotationStart > endOfLine) || (quotationEnd > endOfLine) || ((commentStart != -1) && (commentStart < quotationEnd)) || (commentStart != -1) && (commentStart < quotationStart) || (quotationStart == -1 || quotationEnd == -1))
                {
                    // Erase ini file
                    try
                    {
                        File.Delete(iniFileLocation);
                    }
                    catch (Exception erase)
                    {
                        if (GlobalVars.clineMode == 0)
                        {
                            MessageBox.Show("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString(), "Error");
                        }
                        else
                        {
                            Console.WriteLine("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString());
                            GlobalVars.retCode = -14;
                        }
                    }

                    createBlankIni(iniFileLocation);
                    return -5;      // Return -5 if RD does not exit in file
                }

                // Extract data
                dataExtracted.Length = 0;
                // The path is taken exactly as written between the quotes, with no trimming and no
                // handling of escapes.
                for (dataCounter = quotationStart + 1; dataCounter < quotationEnd; dataCounter++)
                {
                    dataExtracted.Append(charString[dataCounter]);
                }

                // Fetch Data
                GlobalVars.iniFileRD = dataExtracted.ToString();

                // Check if the directory that we read exists, if not, dont store
                if (!Directory.Exists(GlobalVars.iniFileRD))
                {
                    // Erase ini file
                    try
                    {
                        File.Delete(iniFileLocation);
                    }
                    catch (Exception erase)
                    {
                        if (GlobalVars.clineMode == 0)
                        {
                            MessageBox.Show("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString(), "Error");
                        }
                        else
                        {
                            Console.WriteLine("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString());
                            GlobalVars.retCode = -14;
                        }
                    }
                    createBlankIni(iniFileLocation);
                    return -6;
                }

                // 3. Read ini write dir (this is set only on setup and by user mode, when the user selects a new folder)
                if (wdStart == -1)       // Not found? Impossible but verify anyways.
                {
                    // Erase ini file
                    try
                    {
                        File.Delete(iniFileLocation);
                    }
                    catch (Exception erase)
                    {
                        if (GlobalVars.clineMode == 0)
                        {
                            MessageBox.Show("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString(), "Error");
                        }
                        else
                        {
                            Console.WriteLine("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString());
                            GlobalVars.retCode = -14;
                        }
                    }
                    createBlankIni(iniFileLocation);
                    return -7;
                }

                // Is \n not found? this will run into exception break the app, fail safe

                endOfLine = rtbIni.Text.IndexOf("\n", wdStart);
                commentStart = rtbIni.Text.IndexOf("//", wdStart);
                quotationStart = rtbIni.Text.IndexOf("\"", wdStart);
                quotationEnd = rtbIni.Text.IndexOf("\"", quotationStart + 1);

                // The same quoting rules apply as for RD, starting from the first "WD =".
                if ((endOfLine == -1) || (quotationStart > endOfLine) || (quotationEnd > endOfLine) || ((commentStart != -1) && (commentStart < quotationEnd)) || (commentStart != -1) && (commentStart < quotationStart) || (quotationStart == -1 || quotationEnd == -1))
                {
                    // Erase ini file
                    try
                    {
                        File.Delete(iniFileLocation);
                    }
                    catch (Exception erase)
                    {
                        if (GlobalVars.clineMode == 0)
                        {
                            MessageBox.Show("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString(), "Error");
                        }
                        else
                        {
                            Console.WriteLine("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString());
                            GlobalVars.retCode = -14;
                        }
                    }
                    createBlankIni(iniFileLocation);
                    return -8;      // Return -8 if WD does not exit in file
                }

                // Extract data
                dataExtracted.Length = 0;
                for (dataCounter = quotationStart + 1; dataCounter < quotationEnd; dataCounter++)
                {
                    dataExtracted.Append(charString[dataCounter]);
                }

                // Fetch Data
                GlobalVars.iniFileWD = dataExtracted.ToString();
                // Check if the directory that we read exists, if not, dont store
                if (!Directory.Exists(GlobalVars.iniFileWD))
                {
                    // Erase ini file
                    try
                    {
                        File.Delete(iniFileLocation);
                    }
                    catch (Exception erase)
                    {
                        if (GlobalVars.clineMode == 0)
                        {
                            MessageBox.Show("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString(), "Error");
                        }
                        else
                        {
                            Console.WriteLine("The following error happened while trying to delete the corrupted ini file:" + "\r\n" + erase.ToString());
                            GlobalVars.retCode = -14;
                        }
                    }
                    createBlankIni(iniFileLocation);
                    return -9;
                }
            }
            else
            {
                createBlankIni(iniFileLocation);
                // a first start tests the ports from the blank file as later starts do
                loadIniFile();
                return -1;
            }

            // 0 is returned only when PORT, RD and WD were all read and both folders exist. Each
            // negative code from -1 to -9 identifies the step that failed.
            return 0;
        }

#endregion

    }       // Partial Class
}       // Namespace

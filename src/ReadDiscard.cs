/*
 * Asks whether to save the current file before reading from the device. The chosen button is
 * stored in GlobalVars.buttonValue, and the checkbox state is stored in GlobalVars.keepHeader, for
 * the caller to read after the form closes. Each button click sets GlobalVars.opCancelled to 0,
 * and so does Escape, which stores none.
 */
using System;
using System.Windows.Forms;

namespace USB_COM_Phase_2
{
    public partial class ReadDiscard : Form
    {
        public ReadDiscard()
        {
            InitializeComponent();
            this.CenterToParent();
        }

        /// <summary>
        /// Buttons set buttonValue before they close the form, so this only flags a cancellation
        /// when the form loses activation with no choice stored. It relies on buttonValue holding
        /// none when the form opens.
        /// </summary>
        private void ReadDiscard_Deactivate(object sender, EventArgs e)
        {
            if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.none)
            {
                GlobalVars.opCancelled = 1;
            }
        }

        private void readSaveBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.Save;
            GlobalVars.opCancelled = 0;
            this.Close();
        }

        private void readSaveAsBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.SaveAs;
            GlobalVars.opCancelled = 0;
            this.Close();
        }

        private void readReadBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.Discard;
            GlobalVars.opCancelled = 0;
            this.Close();
        }

        private void readReadBtn_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none;
                GlobalVars.opCancelled = 0;
                this.Close();
            }
        }

        /// <summary>
        /// This only fires when the box is toggled, so keepHeader keeps its earlier value if the
        /// user never touches it.
        /// </summary>
        private void checkBoxKeepHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxKeepHeader.Checked == true)
            {
                GlobalVars.keepHeader = 1;  // User want to keep the current file header
            }
            else
            {
                GlobalVars.keepHeader = 0;  // User wants to discard the current file header
            }
        }


    }
}

/*
 * Confirmation dialog for entering expert mode that reports the answer through shared GlobalVars
 * fields rather than a return value: Continue stores Yes and marks the warning as shown, while
 * Cancel or Escape store No.
 */
using System;
using System.Windows.Forms;

namespace USB_COM_Phase_2
{
    public partial class EnterExpert : Form
    {
        public EnterExpert()
        {
            InitializeComponent();
            CenterToParent();
        }

        private void EEContinueBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.Yes;
            GlobalVars.opCancelled = 0;
            GlobalVars.expertModeWarningDisplayed = 1;
            Close();
        }

        private void EECancelBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.No;
            GlobalVars.opCancelled = 0;
            Close();
        }

        /// <summary>
        /// Runs when focus leaves the dialog; opCancelled becomes 1 only while buttonValue still
        /// equals none, so an answer already chosen by a button or Escape is not overturned.
        /// </summary>
        private void EnterExpert_Deactivate(object sender, EventArgs e)
        {
            if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.none)
            {
                GlobalVars.opCancelled = 1; // forbids to drag and drop the window
            }
        }

        private void EECancelBtn_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.No;
                GlobalVars.opCancelled = 0;
                Close();
            }
        }
    }
}

/*
 * Asks whether to go ahead despite a firmware version/revision difference, and reports the answer
 * only through GlobalVars. Continue stores Yes, while Cancel or Escape store No, and each of these
 * clears opCancelled. Losing focus before any answer sets opCancelled to 1.
 */
using System;
using System.Windows.Forms;

namespace USB_COM_Phase_2
{
    /// <summary>
    ///  Message box warning the user to whether proceed or cancel upon an action
    /// </summary>
    public partial class WriteAnyway : Form
    {
        public WriteAnyway()
        {
            InitializeComponent();
            // sets the START'S position
            this.CenterToParent();
        }

        private void WAContinueBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.Yes;
            GlobalVars.opCancelled = 0;
            this.Close();
        }

        private void WACancelBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.No;
            GlobalVars.opCancelled = 0;
            this.Close();
        }

        /// <summary>
        /// This counts as cancellation only while buttonValue is still none, so a deactivation that
        /// follows a button's Close keeps the chosen answer.
        /// </summary>
        private void WriteAnyway_Deactivate(object sender, EventArgs e)
        {
            if(GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.none) GlobalVars.opCancelled = 1;
        }

        private void WAContinueBtn_KeyDown(object sender, KeyEventArgs e)
        {
            // This handler is wired to the form and both buttons, so Escape acts like Cancel
            // wherever focus is.
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.No;
                GlobalVars.opCancelled = 0;
                this.Close();
            }
        }
    }
}

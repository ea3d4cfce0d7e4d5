/*
 * Asks whether to save the current file before the program closes. Each button stores the user's
 * choice in GlobalVars.buttonValue and closes the form, so the caller reads that shared value once
 * the form is gone. Pressing Escape stores none instead and sets GlobalVars.opCancelled to 0.
 */
using System;
using System.Windows.Forms;

namespace USB_COM_Phase_2
{
    public partial class Quitting : Form
    {
        public Quitting()
        {
            InitializeComponent();
            this.CenterToParent();
        }

        private void quitSaveBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.Save;
            this.Close();
        }

        private void quitSaveAsBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.SaveAs;
            this.Close();
        }

        private void quitQuitBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.Discard;
            this.Close();
        }

        /// <summary>
        /// This handler is wired to all three buttons and to the form itself, so Escape works
        /// whichever control has focus. SuppressKeyPress keeps the key from reaching the focused
        /// control.
        /// </summary>
        private void quitQuitBtn_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none;
                GlobalVars.opCancelled = 0;
                this.Close();
            }
        }
    }
}

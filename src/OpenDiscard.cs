/*
 * Dialog asking whether to save before opening another file; each button writes its choice (Save,
 * SaveAs or Discard) to GlobalVars.buttonValue, clears opCancelled and closes, leaving the caller
 * to read those shared fields.
 */
using System;
using System.Windows.Forms;

namespace USB_COM_Phase_2
{
    public partial class OpenDiscard : Form
    {
        public OpenDiscard()
        {
            InitializeComponent();
            CenterToParent();
        }

        private void openSaveBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.Save;
            GlobalVars.opCancelled = 0;
            Close();
        }

        private void openSaveAsBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.SaveAs;
            GlobalVars.opCancelled = 0;
            Close();
        }

        private void openOpenBtn_Click(object sender, EventArgs e)
        {
            GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.Discard;
            GlobalVars.opCancelled = 0;
            Close();
        }

        /// <summary>
        /// Losing focus while no choice has been stored sets opCancelled to 1.
        /// </summary>
        private void OpenDiscard_Deactivate(object sender, EventArgs e)
        {
            if (GlobalVars.buttonValue == (int)GlobalVars.choiceClicked.none)
            {
                GlobalVars.opCancelled = 1;
            }
        }

        private void openOpenBtn_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                // Escape, from the form or any button, closes with buttonValue none but
                // opCancelled 0, unlike the focus-loss path.
                GlobalVars.buttonValue = (int)GlobalVars.choiceClicked.none;
                GlobalVars.opCancelled = 0;
                Close();
            }
        }
    }
}

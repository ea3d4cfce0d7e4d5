/*
 * Shows a read-only list of GlobalVars.executedCommands, joined in order through ToString with no
 * separator added. Escape or Close shuts the window.
 */
using System;
using System.Windows.Forms;

namespace USB_COM_Phase_2
{
    public partial class ShowExecutedCommands : Form
    {
        public ShowExecutedCommands()
        {
            InitializeComponent();
            this.CenterToParent();

            for (int i = 0; i < GlobalVars.executedCommands.Count; i++) 
            { 
                ECtextBox.Text += GlobalVars.executedCommands[i].ToString(); 
            }
            
            // scroll to top
            ECtextBox.SelectionStart = 0; ECtextBox.SelectedText = "";
        }

        private void ShowExecutedCommands_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                this.Close();
            }
        }

        private void secCloseBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The offsets reproduce the designer layout. At the minimum size of 360 by 300, the box
        /// becomes 320 by 196 and the button sits at 267, 214.
        /// </summary>
        private void ShowExecutedCommands_Resize(object sender, EventArgs e)
        {
            ECtextBox.Size = new System.Drawing.Size(this.Size.Width - 40, this.Size.Height - 104);
            secCloseBtn.Location = new System.Drawing.Point(this.Size.Width - 28 - secCloseBtn.Width, this.Size.Height - 50 - secCloseBtn.Height);
        }
    }
}

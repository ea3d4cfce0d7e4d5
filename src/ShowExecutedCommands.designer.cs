using System.Windows.Forms;

namespace USB_COM_Phase_2
{
    partial class ShowExecutedCommands
    {
        private System.ComponentModel.IContainer components = null ;

        private TextBox ECtextBox;
        private Button secCloseBtn;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowExecutedCommands));
            this.ECtextBox = new System.Windows.Forms.TextBox();
            this.secCloseBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ECtextBox
            // 
            this.ECtextBox.BackColor = System.Drawing.Color.White;
            this.ECtextBox.Location = new System.Drawing.Point(12, 12);
            this.ECtextBox.Multiline = true;
            this.ECtextBox.Name = "ECtextBox";
            this.ECtextBox.ReadOnly = true;
            this.ECtextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.ECtextBox.Size = new System.Drawing.Size(320, 196);
            this.ECtextBox.TabIndex = 0;
            this.ECtextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ShowExecutedCommands_KeyDown);
            // 
            // secCloseBtn
            // 
            this.secCloseBtn.Location = new System.Drawing.Point(267, 214);
            this.secCloseBtn.Name = "secCloseBtn";
            this.secCloseBtn.Size = new System.Drawing.Size(65, 36);
            this.secCloseBtn.TabIndex = 2;
            this.secCloseBtn.Text = "Close";
            this.secCloseBtn.UseVisualStyleBackColor = true;
            this.secCloseBtn.Click += new System.EventHandler(this.secCloseBtn_Click);
            this.secCloseBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ShowExecutedCommands_KeyDown);
            // 
            // ShowExecutedCommands
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(344, 262);
            this.Controls.Add(this.secCloseBtn);
            this.Controls.Add(this.ECtextBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(360, 300);
            this.Name = "ShowExecutedCommands";
            this.Text = "Show Executed Commands";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ShowExecutedCommands_KeyDown);
            this.Resize += new System.EventHandler(this.ShowExecutedCommands_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

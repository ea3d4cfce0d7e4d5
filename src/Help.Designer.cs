namespace USB_COM_Phase_2
{
    partial class Help
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Help));
            this.helpCloseBtn = new System.Windows.Forms.Button();
            this.versionLabel = new System.Windows.Forms.Label();
            this.companyName_Link = new System.Windows.Forms.Label();
            this.webLink = new System.Windows.Forms.Label();
            this.rtbHelp = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // helpCloseBtn
            // 
            this.helpCloseBtn.Location = new System.Drawing.Point(507, 414);
            this.helpCloseBtn.Name = "helpCloseBtn";
            this.helpCloseBtn.Size = new System.Drawing.Size(65, 36);
            this.helpCloseBtn.TabIndex = 1;
            this.helpCloseBtn.Text = "Close";
            this.helpCloseBtn.UseVisualStyleBackColor = true;
            this.helpCloseBtn.Click += new System.EventHandler(this.helpCloseBtn_Click);
            this.helpCloseBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Help_KeyDown);
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new System.Drawing.Point(12, 414);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(183, 13);
            this.versionLabel.TabIndex = 2;
            this.versionLabel.Text = "Program version and build information";
            // 
            // companyName_Link
            // 
            this.companyName_Link.AutoSize = true;
            this.companyName_Link.Location = new System.Drawing.Point(12, 437);
            this.companyName_Link.Name = "companyName_Link";
            this.companyName_Link.Size = new System.Drawing.Size(169, 13);
            this.companyName_Link.TabIndex = 3;
            this.companyName_Link.Text = "Sample Devices AG";
            // 
            // webLink
            // 
            this.webLink.AutoSize = true;
            this.webLink.ForeColor = System.Drawing.SystemColors.ControlText;
            this.webLink.Location = new System.Drawing.Point(190, 437);
            this.webLink.Name = "webLink";
            this.webLink.Size = new System.Drawing.Size(124, 13);
            this.webLink.TabIndex = 4;
            this.webLink.Text = "www.sample-devices.example";
            this.webLink.Click += new System.EventHandler(this.webLink_Click);
            this.webLink.MouseEnter += new System.EventHandler(this.webLink_MouseEnter);
            this.webLink.MouseLeave += new System.EventHandler(this.webLink_MouseLeave);
            // 
            // rtbHelp
            // 
            this.rtbHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.rtbHelp.Location = new System.Drawing.Point(12, 12);
            this.rtbHelp.Name = "rtbHelp";
            this.rtbHelp.Size = new System.Drawing.Size(560, 384);
            this.rtbHelp.TabIndex = 5;
            this.rtbHelp.Text = "";
            // 
            // Help
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 462);
            this.Controls.Add(this.rtbHelp);
            this.Controls.Add(this.webLink);
            this.Controls.Add(this.companyName_Link);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.helpCloseBtn);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(420, 500);
            this.Name = "Help";
            this.Text = "Help";
            this.Load += new System.EventHandler(this.Help_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Help_KeyDown);
            this.Resize += new System.EventHandler(this.Help_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button helpCloseBtn;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.Label companyName_Link;
        private System.Windows.Forms.Label webLink;
        private System.Windows.Forms.RichTextBox rtbHelp;
    }
}

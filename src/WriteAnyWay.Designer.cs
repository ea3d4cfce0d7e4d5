namespace USB_COM_Phase_2
{
    partial class WriteAnyway
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WriteAnyway));
            this.WACancelBtn = new System.Windows.Forms.Button();
            this.WAContinueBtn = new System.Windows.Forms.Button();
            this.WAlabel1 = new System.Windows.Forms.Label();
            this.WAlabel2 = new System.Windows.Forms.Label();
            this.WAlabel3 = new System.Windows.Forms.Label();
            this.WAlabel4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // WACancelBtn
            // 
            this.WACancelBtn.Location = new System.Drawing.Point(195, 114);
            this.WACancelBtn.Name = "WACancelBtn";
            this.WACancelBtn.Size = new System.Drawing.Size(65, 36);
            this.WACancelBtn.TabIndex = 7;
            this.WACancelBtn.Text = "Cancel";
            this.WACancelBtn.UseVisualStyleBackColor = true;
            this.WACancelBtn.Click += new System.EventHandler(this.WACancelBtn_Click);
            this.WACancelBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WAContinueBtn_KeyDown);
            // 
            // WAContinueBtn
            // 
            this.WAContinueBtn.Location = new System.Drawing.Point(71, 114);
            this.WAContinueBtn.Name = "WAContinueBtn";
            this.WAContinueBtn.Size = new System.Drawing.Size(65, 36);
            this.WAContinueBtn.TabIndex = 8;
            this.WAContinueBtn.Text = "Continue";
            this.WAContinueBtn.UseVisualStyleBackColor = true;
            this.WAContinueBtn.Click += new System.EventHandler(this.WAContinueBtn_Click);
            this.WAContinueBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WAContinueBtn_KeyDown);
            // 
            // WAlabel1
            // 
            this.WAlabel1.AutoSize = true;
            this.WAlabel1.Location = new System.Drawing.Point(32, 46);
            this.WAlabel1.Name = "WAlabel1";
            this.WAlabel1.Size = new System.Drawing.Size(250, 13);
            this.WAlabel1.TabIndex = 9;
            this.WAlabel1.Text = "By clicking \"Continue\" you are accepting the risk of";
            // 
            // WAlabel2
            // 
            this.WAlabel2.AutoSize = true;
            this.WAlabel2.Location = new System.Drawing.Point(32, 62);
            this.WAlabel2.Name = "WAlabel2";
            this.WAlabel2.Size = new System.Drawing.Size(263, 13);
            this.WAlabel2.TabIndex = 10;
            this.WAlabel2.Text = "corrupting the device's configuration. If you are unsure";
            // 
            // WAlabel3
            // 
            this.WAlabel3.AutoSize = true;
            this.WAlabel3.Location = new System.Drawing.Point(32, 78);
            this.WAlabel3.Name = "WAlabel3";
            this.WAlabel3.Size = new System.Drawing.Size(263, 13);
            this.WAlabel3.TabIndex = 11;
            this.WAlabel3.Text = "you should click \"Cancel\" and select a compatible file.";
            // 
            // WAlabel4
            // 
            this.WAlabel4.AutoSize = true;
            this.WAlabel4.Location = new System.Drawing.Point(32, 20);
            this.WAlabel4.Name = "WAlabel4";
            this.WAlabel4.Size = new System.Drawing.Size(243, 13);
            this.WAlabel4.TabIndex = 12;
            this.WAlabel4.Text = "A difference in firmware version/revision detected.";
            // 
            // WriteAnyway
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 162);
            this.Controls.Add(this.WAlabel4);
            this.Controls.Add(this.WAlabel3);
            this.Controls.Add(this.WAlabel2);
            this.Controls.Add(this.WAlabel1);
            this.Controls.Add(this.WAContinueBtn);
            this.Controls.Add(this.WACancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "WriteAnyway";
            this.Text = "Warning";
            this.Deactivate += new System.EventHandler(this.WriteAnyway_Deactivate);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WAContinueBtn_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button WACancelBtn;
        private System.Windows.Forms.Button WAContinueBtn;
        private System.Windows.Forms.Label WAlabel1;
        private System.Windows.Forms.Label WAlabel2;
        private System.Windows.Forms.Label WAlabel3;
        private System.Windows.Forms.Label WAlabel4;
    }
}

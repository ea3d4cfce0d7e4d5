namespace USB_COM_Phase_2
{
    partial class EnterExpert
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterExpert));
            this.EEContinueBtn = new System.Windows.Forms.Button();
            this.EECancelBtn = new System.Windows.Forms.Button();
            this.EElabel1 = new System.Windows.Forms.Label();
            this.EElabel2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // EEContinueBtn
            // 
            this.EEContinueBtn.Location = new System.Drawing.Point(67, 114);
            this.EEContinueBtn.Name = "EEContinueBtn";
            this.EEContinueBtn.Size = new System.Drawing.Size(77, 36);
            this.EEContinueBtn.TabIndex = 10;
            this.EEContinueBtn.Text = "Expert Mode";
            this.EEContinueBtn.UseVisualStyleBackColor = true;
            this.EEContinueBtn.Click += new System.EventHandler(this.EEContinueBtn_Click);
            this.EEContinueBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EECancelBtn_KeyDown);
            // 
            // EECancelBtn
            // 
            this.EECancelBtn.Location = new System.Drawing.Point(195, 114);
            this.EECancelBtn.Name = "EECancelBtn";
            this.EECancelBtn.Size = new System.Drawing.Size(65, 36);
            this.EECancelBtn.TabIndex = 9;
            this.EECancelBtn.Text = "Cancel";
            this.EECancelBtn.UseVisualStyleBackColor = true;
            this.EECancelBtn.Click += new System.EventHandler(this.EECancelBtn_Click);
            this.EECancelBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EECancelBtn_KeyDown);
            // 
            // EElabel1
            // 
            this.EElabel1.AutoSize = true;
            this.EElabel1.Location = new System.Drawing.Point(24, 24);
            this.EElabel1.Name = "EElabel1";
            this.EElabel1.Size = new System.Drawing.Size(290, 13);
            this.EElabel1.TabIndex = 11;
            this.EElabel1.Text = "By entering the expert mode you will be able to manually edit";
            // 
            // EElabel2
            // 
            this.EElabel2.AutoSize = true;
            this.EElabel2.Location = new System.Drawing.Point(24, 41);
            this.EElabel2.Name = "EElabel2";
            this.EElabel2.Size = new System.Drawing.Size(289, 13);
            this.EElabel2.TabIndex = 12;
            this.EElabel2.Text = "the file to be written. This means that you are responsible for";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(284, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "the correct syntax and range of keys and values. If you are";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(212, 13);
            this.label2.TabIndex = 14;
            this.label2.Text = "unsure, click Cancel and stay in user mode.";
            // 
            // EnterExpert
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 162);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.EElabel2);
            this.Controls.Add(this.EElabel1);
            this.Controls.Add(this.EEContinueBtn);
            this.Controls.Add(this.EECancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "EnterExpert";
            this.Text = "Acknowledge entering expert mode";
            this.Deactivate += new System.EventHandler(this.EnterExpert_Deactivate);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EECancelBtn_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button EEContinueBtn;
        private System.Windows.Forms.Button EECancelBtn;
        private System.Windows.Forms.Label EElabel1;
        private System.Windows.Forms.Label EElabel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}

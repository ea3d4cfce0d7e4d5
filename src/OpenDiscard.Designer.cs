namespace USB_COM_Phase_2
{
    partial class OpenDiscard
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenDiscard));
            this.openOpenBtn = new System.Windows.Forms.Button();
            this.openSaveAsBtn = new System.Windows.Forms.Button();
            this.openSaveBtn = new System.Windows.Forms.Button();
            this.QFlabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // openOpenBtn
            // 
            this.openOpenBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.openOpenBtn.Location = new System.Drawing.Point(215, 54);
            this.openOpenBtn.Name = "openOpenBtn";
            this.openOpenBtn.Size = new System.Drawing.Size(108, 36);
            this.openOpenBtn.TabIndex = 5;
            this.openOpenBtn.Text = "Discard and Open";
            this.openOpenBtn.UseVisualStyleBackColor = true;
            this.openOpenBtn.Click += new System.EventHandler(this.openOpenBtn_Click);
            this.openOpenBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.openOpenBtn_KeyDown);
            // 
            // openSaveAsBtn
            // 
            this.openSaveAsBtn.Location = new System.Drawing.Point(121, 54);
            this.openSaveAsBtn.Name = "openSaveAsBtn";
            this.openSaveAsBtn.Size = new System.Drawing.Size(65, 36);
            this.openSaveAsBtn.TabIndex = 4;
            this.openSaveAsBtn.Text = "Save as...";
            this.openSaveAsBtn.UseVisualStyleBackColor = true;
            this.openSaveAsBtn.Click += new System.EventHandler(this.openSaveAsBtn_Click);
            this.openSaveAsBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.openOpenBtn_KeyDown);
            // 
            // openSaveBtn
            // 
            this.openSaveBtn.Location = new System.Drawing.Point(26, 54);
            this.openSaveBtn.Name = "openSaveBtn";
            this.openSaveBtn.Size = new System.Drawing.Size(65, 36);
            this.openSaveBtn.TabIndex = 3;
            this.openSaveBtn.Text = "Save";
            this.openSaveBtn.UseVisualStyleBackColor = true;
            this.openSaveBtn.Click += new System.EventHandler(this.openSaveBtn_Click);
            this.openSaveBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.openOpenBtn_KeyDown);
            // 
            // QFlabel
            // 
            this.QFlabel.AutoSize = true;
            this.QFlabel.Location = new System.Drawing.Point(32, 21);
            this.QFlabel.Name = "QFlabel";
            this.QFlabel.Size = new System.Drawing.Size(282, 13);
            this.QFlabel.TabIndex = 6;
            this.QFlabel.Text = "Would you like to save your file before opening a new file?";
            // 
            // OpenDiscard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(344, 112);
            this.Controls.Add(this.QFlabel);
            this.Controls.Add(this.openOpenBtn);
            this.Controls.Add(this.openSaveAsBtn);
            this.Controls.Add(this.openSaveBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "OpenDiscard";
            this.Text = "Save current file before open";
            this.Deactivate += new System.EventHandler(this.OpenDiscard_Deactivate);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.openOpenBtn_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button openOpenBtn;
        private System.Windows.Forms.Button openSaveAsBtn;
        private System.Windows.Forms.Button openSaveBtn;
        private System.Windows.Forms.Label QFlabel;
    }
}

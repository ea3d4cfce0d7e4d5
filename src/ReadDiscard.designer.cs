using System.Windows.Forms;

namespace USB_COM_Phase_2
{
    partial class ReadDiscard
    {
        private System.ComponentModel.IContainer components = null ;

        private System.Windows.Forms.Button readReadBtn;
        private System.Windows.Forms.Button readSaveAsBtn;
        private System.Windows.Forms.Button readSaveBtn;
        private System.Windows.Forms.Label QFlabel;
        private CheckBox checkBoxKeepHeader;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReadDiscard));
            this.readReadBtn = new System.Windows.Forms.Button();
            this.readSaveAsBtn = new System.Windows.Forms.Button();
            this.readSaveBtn = new System.Windows.Forms.Button();
            this.QFlabel = new System.Windows.Forms.Label();
            this.checkBoxKeepHeader = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // readReadBtn
            // 
            this.readReadBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.readReadBtn.Location = new System.Drawing.Point(212, 55);
            this.readReadBtn.Name = "readReadBtn";
            this.readReadBtn.Size = new System.Drawing.Size(108, 36);
            this.readReadBtn.TabIndex = 8;
            this.readReadBtn.Text = "Discard and Read";
            this.readReadBtn.UseVisualStyleBackColor = true;
            this.readReadBtn.Click += new System.EventHandler(this.readReadBtn_Click);
            this.readReadBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.readReadBtn_KeyDown);
            // 
            // readSaveAsBtn
            // 
            this.readSaveAsBtn.Location = new System.Drawing.Point(118, 55);
            this.readSaveAsBtn.Name = "readSaveAsBtn";
            this.readSaveAsBtn.Size = new System.Drawing.Size(65, 36);
            this.readSaveAsBtn.TabIndex = 7;
            this.readSaveAsBtn.Text = "Save as...";
            this.readSaveAsBtn.UseVisualStyleBackColor = true;
            this.readSaveAsBtn.Click += new System.EventHandler(this.readSaveAsBtn_Click);
            this.readSaveAsBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.readReadBtn_KeyDown);
            // 
            // readSaveBtn
            // 
            this.readSaveBtn.Location = new System.Drawing.Point(23, 55);
            this.readSaveBtn.Name = "readSaveBtn";
            this.readSaveBtn.Size = new System.Drawing.Size(65, 36);
            this.readSaveBtn.TabIndex = 6;
            this.readSaveBtn.Text = "Save";
            this.readSaveBtn.UseVisualStyleBackColor = true;
            this.readSaveBtn.Click += new System.EventHandler(this.readSaveBtn_Click);
            this.readSaveBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.readReadBtn_KeyDown);
            // 
            // QFlabel
            // 
            this.QFlabel.AutoSize = true;
            this.QFlabel.Location = new System.Drawing.Point(29, 21);
            this.QFlabel.Name = "QFlabel";
            this.QFlabel.Size = new System.Drawing.Size(289, 13);
            this.QFlabel.TabIndex = 9;
            this.QFlabel.Text = "Would you like to save your file before reading from device?";
            // 
            // checkBoxKeepHeader
            // 
            this.checkBoxKeepHeader.AutoSize = true;
            this.checkBoxKeepHeader.Location = new System.Drawing.Point(217, 98);
            this.checkBoxKeepHeader.Name = "checkBoxKeepHeader";
            this.checkBoxKeepHeader.Size = new System.Drawing.Size(103, 17);
            this.checkBoxKeepHeader.TabIndex = 10;
            this.checkBoxKeepHeader.Text = "Keep file header";
            this.checkBoxKeepHeader.UseVisualStyleBackColor = true;
            this.checkBoxKeepHeader.CheckedChanged += new System.EventHandler(this.checkBoxKeepHeader_CheckedChanged);
            // 
            // ReadDiscard
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(344, 122);
            this.Controls.Add(this.checkBoxKeepHeader);
            this.Controls.Add(this.QFlabel);
            this.Controls.Add(this.readReadBtn);
            this.Controls.Add(this.readSaveAsBtn);
            this.Controls.Add(this.readSaveBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ReadDiscard";
            this.Text = "Save current file before read";
            this.Deactivate += new System.EventHandler(this.ReadDiscard_Deactivate);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.readReadBtn_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

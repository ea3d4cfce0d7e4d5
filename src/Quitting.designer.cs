using System.Windows.Forms;

namespace USB_COM_Phase_2
{
    partial class Quitting
    {
        private System.ComponentModel.IContainer components = null ;

        private System.Windows.Forms.Button quitSaveBtn ;
        private System.Windows.Forms.Button quitSaveAsBtn ;
        private System.Windows.Forms.Button quitQuitBtn ;
        private System.Windows.Forms.Label QFlabel ;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Quitting));
            this.quitSaveBtn = new System.Windows.Forms.Button();
            this.quitSaveAsBtn = new System.Windows.Forms.Button();
            this.quitQuitBtn = new System.Windows.Forms.Button();
            this.QFlabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // quitSaveBtn
            // 
            this.quitSaveBtn.Location = new System.Drawing.Point(26, 54);
            this.quitSaveBtn.Name = "quitSaveBtn";
            this.quitSaveBtn.Size = new System.Drawing.Size(65, 36);
            this.quitSaveBtn.TabIndex = 0;
            this.quitSaveBtn.Text = "Save";
            this.quitSaveBtn.UseVisualStyleBackColor = true;
            this.quitSaveBtn.Click += new System.EventHandler(this.quitSaveBtn_Click);
            this.quitSaveBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.quitQuitBtn_KeyDown);
            // 
            // quitSaveAsBtn
            // 
            this.quitSaveAsBtn.Location = new System.Drawing.Point(122, 54);
            this.quitSaveAsBtn.Name = "quitSaveAsBtn";
            this.quitSaveAsBtn.Size = new System.Drawing.Size(65, 36);
            this.quitSaveAsBtn.TabIndex = 1;
            this.quitSaveAsBtn.Text = "Save as...";
            this.quitSaveAsBtn.UseVisualStyleBackColor = true;
            this.quitSaveAsBtn.Click += new System.EventHandler(this.quitSaveAsBtn_Click);
            this.quitSaveAsBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.quitQuitBtn_KeyDown);
            // 
            // quitQuitBtn
            // 
            this.quitQuitBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.quitQuitBtn.Location = new System.Drawing.Point(217, 54);
            this.quitQuitBtn.Name = "quitQuitBtn";
            this.quitQuitBtn.Size = new System.Drawing.Size(98, 36);
            this.quitQuitBtn.TabIndex = 2;
            this.quitQuitBtn.Text = "Discard and Quit";
            this.quitQuitBtn.UseVisualStyleBackColor = true;
            this.quitQuitBtn.Click += new System.EventHandler(this.quitQuitBtn_Click);
            this.quitQuitBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.quitQuitBtn_KeyDown);
            // 
            // QFlabel
            // 
            this.QFlabel.AutoSize = true;
            this.QFlabel.Location = new System.Drawing.Point(26, 21);
            this.QFlabel.Name = "QFlabel";
            this.QFlabel.Size = new System.Drawing.Size(288, 13);
            this.QFlabel.TabIndex = 3;
            this.QFlabel.Text = "Would you like to save your file before closing the program?";
            //
            // Quitting
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(344, 112);
            this.Controls.Add(this.QFlabel);
            this.Controls.Add(this.quitQuitBtn);
            this.Controls.Add(this.quitSaveAsBtn);
            this.Controls.Add(this.quitSaveBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Quitting";
            this.Text = "Before closing the program";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.quitQuitBtn_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace USB_COM_Phase_2
{
    public partial class USB_Communicator_Phase_2 : Form
    {
        /// <summary>
        /// Builds and lays out both tabs. Layout is suspended for every container until all
        /// children are added, then resumed once, so controls are not re-laid out one at a time.
        /// timer1 ticks every 30 ms. timer2 keeps the Timer default of 100 ms. The FormClosing
        /// event is bound to the handler named _Deactivate, so that handler runs on close, not on
        /// focus loss.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(USB_Communicator_Phase_2));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tabControl = new System.Windows.Forms.TabControl();
            this.UserPage = new System.Windows.Forms.TabPage();
            this.userModeConnectedDeviceLabel = new System.Windows.Forms.Label();
            this.userModeAppDescLabel = new System.Windows.Forms.Label();
            this.userModeAppNumLabel = new System.Windows.Forms.Label();
            this.userModeAppNameLabel = new System.Windows.Forms.Label();
            this.userStatusValueLabel = new System.Windows.Forms.Label();
            this.userStatuslabel = new System.Windows.Forms.Label();
            this.userProgressBar = new System.Windows.Forms.ProgressBar();
            this.userModeHelp = new System.Windows.Forms.Label();
            this.userModeWriteBtn = new System.Windows.Forms.Button();
            this.userModeReadBtn = new System.Windows.Forms.Button();
            this.ExpertPage = new System.Windows.Forms.TabPage();
            this.rtbIni = new System.Windows.Forms.RichTextBox();
            this.rtbSH = new System.Windows.Forms.RichTextBox();
            this.appInfoGB = new System.Windows.Forms.GroupBox();
            this.appInfoDescTextBox = new System.Windows.Forms.TextBox();
            this.appInfoDescLabel = new System.Windows.Forms.Label();
            this.appInfoNumberTextBox = new System.Windows.Forms.TextBox();
            this.appInfoNumberLabel = new System.Windows.Forms.Label();
            this.appInfoNameTextBox = new System.Windows.Forms.TextBox();
            this.appInfoNameLabel = new System.Windows.Forms.Label();
            this.PBMLabel = new System.Windows.Forms.Label();
            this.PBValLabel = new System.Windows.Forms.Label();
            this.fileEditorGB = new System.Windows.Forms.GroupBox();
            this.rtb = new System.Windows.Forms.RichTextBox();
            this.CDtextBox = new System.Windows.Forms.TextBox();
            this.LFtextBox = new System.Windows.Forms.TextBox();
            this.CDlabel = new System.Windows.Forms.Label();
            this.filePFlabel = new System.Windows.Forms.Label();
            this.Help = new System.Windows.Forms.Label();
            this.processLabel = new System.Windows.Forms.Label();
            this.statusTextBox = new System.Windows.Forms.TextBox();
            this.quitBtn = new System.Windows.Forms.Button();
            this.processGB = new System.Windows.Forms.GroupBox();
            this.STLabel = new System.Windows.Forms.Label();
            this.cboST = new System.Windows.Forms.ComboBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.processWriteBtn = new System.Windows.Forms.Button();
            this.processReadBtn = new System.Windows.Forms.Button();
            this.portGB = new System.Windows.Forms.GroupBox();
            this.cboPort = new System.Windows.Forms.ComboBox();
            this.fileGB = new System.Windows.Forms.GroupBox();
            this.fileSaveAsBtn = new System.Windows.Forms.Button();
            this.fileOpenBtn = new System.Windows.Forms.Button();
            this.fileSaveBtn = new System.Windows.Forms.Button();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.tabControl.SuspendLayout();
            this.UserPage.SuspendLayout();
            this.ExpertPage.SuspendLayout();
            this.appInfoGB.SuspendLayout();
            this.fileEditorGB.SuspendLayout();
            this.processGB.SuspendLayout();
            this.portGB.SuspendLayout();
            this.fileGB.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 30;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.UserPage);
            this.tabControl.Controls.Add(this.ExpertPage);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(718, 680);
            this.tabControl.TabIndex = 1;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            this.tabControl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl_Selecting);
            // 
            // UserPage
            // 
            this.UserPage.Controls.Add(this.userModeConnectedDeviceLabel);
            this.UserPage.Controls.Add(this.userModeAppDescLabel);
            this.UserPage.Controls.Add(this.userModeAppNumLabel);
            this.UserPage.Controls.Add(this.userModeAppNameLabel);
            this.UserPage.Controls.Add(this.userStatusValueLabel);
            this.UserPage.Controls.Add(this.userStatuslabel);
            this.UserPage.Controls.Add(this.userProgressBar);
            this.UserPage.Controls.Add(this.userModeHelp);
            this.UserPage.Controls.Add(this.userModeWriteBtn);
            this.UserPage.Controls.Add(this.userModeReadBtn);
            this.UserPage.Location = new System.Drawing.Point(4, 22);
            this.UserPage.Name = "UserPage";
            this.UserPage.Padding = new System.Windows.Forms.Padding(3);
            this.UserPage.Size = new System.Drawing.Size(710, 654);
            this.UserPage.TabIndex = 0;
            this.UserPage.Text = "User Mode";
            this.UserPage.UseVisualStyleBackColor = true;
            // 
            // userModeConnectedDeviceLabel
            // 
            this.userModeConnectedDeviceLabel.AutoSize = true;
            this.userModeConnectedDeviceLabel.Location = new System.Drawing.Point(20, 14);
            this.userModeConnectedDeviceLabel.Name = "userModeConnectedDeviceLabel";
            this.userModeConnectedDeviceLabel.Size = new System.Drawing.Size(99, 13);
            this.userModeConnectedDeviceLabel.TabIndex = 42;
            this.userModeConnectedDeviceLabel.Text = "Connected Device:";
            this.userModeConnectedDeviceLabel.Visible = false;
            // 
            // userModeAppDescLabel
            // 
            this.userModeAppDescLabel.AutoSize = true;
            this.userModeAppDescLabel.Location = new System.Drawing.Point(20, 81);
            this.userModeAppDescLabel.Name = "userModeAppDescLabel";
            this.userModeAppDescLabel.Size = new System.Drawing.Size(118, 13);
            this.userModeAppDescLabel.TabIndex = 41;
            this.userModeAppDescLabel.Text = "Application Description:";
            this.userModeAppDescLabel.Visible = false;
            // 
            // userModeAppNumLabel
            // 
            this.userModeAppNumLabel.AutoSize = true;
            this.userModeAppNumLabel.Location = new System.Drawing.Point(20, 58);
            this.userModeAppNumLabel.Name = "userModeAppNumLabel";
            this.userModeAppNumLabel.Size = new System.Drawing.Size(102, 13);
            this.userModeAppNumLabel.TabIndex = 40;
            this.userModeAppNumLabel.Text = "Application Number:";
            this.userModeAppNumLabel.Visible = false;
            // 
            // userModeAppNameLabel
            // 
            this.userModeAppNameLabel.AutoSize = true;
            this.userModeAppNameLabel.Location = new System.Drawing.Point(20, 36);
            this.userModeAppNameLabel.Name = "userModeAppNameLabel";
            this.userModeAppNameLabel.Size = new System.Drawing.Size(93, 13);
            this.userModeAppNameLabel.TabIndex = 39;
            this.userModeAppNameLabel.Text = "Application Name:";
            this.userModeAppNameLabel.Visible = false;
            // 
            // userStatusValueLabel
            // 
            this.userStatusValueLabel.AutoSize = true;
            this.userStatusValueLabel.Location = new System.Drawing.Point(279, 110);
            this.userStatusValueLabel.Name = "userStatusValueLabel";
            this.userStatusValueLabel.Size = new System.Drawing.Size(24, 13);
            this.userStatusValueLabel.TabIndex = 38;
            this.userStatusValueLabel.Text = "Idle";
            // 
            // userStatuslabel
            // 
            this.userStatuslabel.AutoSize = true;
            this.userStatuslabel.Location = new System.Drawing.Point(240, 110);
            this.userStatuslabel.Name = "userStatuslabel";
            this.userStatuslabel.Size = new System.Drawing.Size(40, 13);
            this.userStatuslabel.TabIndex = 37;
            this.userStatuslabel.Text = "Status:";
            // 
            // userProgressBar
            // 
            this.userProgressBar.Location = new System.Drawing.Point(243, 126);
            this.userProgressBar.Name = "userProgressBar";
            this.userProgressBar.Size = new System.Drawing.Size(413, 23);
            this.userProgressBar.Step = 1;
            this.userProgressBar.TabIndex = 36;
            // 
            // userModeHelp
            // 
            this.userModeHelp.AutoSize = true;
            this.userModeHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.userModeHelp.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.userModeHelp.Location = new System.Drawing.Point(662, 129);
            this.userModeHelp.Name = "userModeHelp";
            this.userModeHelp.Size = new System.Drawing.Size(42, 20);
            this.userModeHelp.TabIndex = 35;
            this.userModeHelp.Text = "Help";
            this.userModeHelp.Click += new System.EventHandler(this.Help_Click);
            this.userModeHelp.MouseEnter += new System.EventHandler(this.userModeHelp_MouseEnter);
            this.userModeHelp.MouseLeave += new System.EventHandler(this.userModeHelp_MouseLeave);
            // 
            // userModeWriteBtn
            // 
            this.userModeWriteBtn.Location = new System.Drawing.Point(132, 102);
            this.userModeWriteBtn.Name = "userModeWriteBtn";
            this.userModeWriteBtn.Size = new System.Drawing.Size(84, 47);
            this.userModeWriteBtn.TabIndex = 2;
            this.userModeWriteBtn.Text = "Write to Device";
            this.userModeWriteBtn.UseVisualStyleBackColor = true;
            this.userModeWriteBtn.Click += new System.EventHandler(this.userModeWriteBtn_Click);
            // 
            // userModeReadBtn
            // 
            this.userModeReadBtn.Location = new System.Drawing.Point(23, 102);
            this.userModeReadBtn.Name = "userModeReadBtn";
            this.userModeReadBtn.Size = new System.Drawing.Size(84, 47);
            this.userModeReadBtn.TabIndex = 0;
            this.userModeReadBtn.Text = "Read from Device";
            this.userModeReadBtn.UseVisualStyleBackColor = true;
            this.userModeReadBtn.Click += new System.EventHandler(this.userModeReadBtn_Click);
            // 
            // ExpertPage
            // 
            this.ExpertPage.Controls.Add(this.rtbIni);
            this.ExpertPage.Controls.Add(this.rtbSH);
            this.ExpertPage.Controls.Add(this.appInfoGB);
            this.ExpertPage.Controls.Add(this.PBMLabel);
            this.ExpertPage.Controls.Add(this.PBValLabel);
            this.ExpertPage.Controls.Add(this.fileEditorGB);
            this.ExpertPage.Controls.Add(this.CDtextBox);
            this.ExpertPage.Controls.Add(this.LFtextBox);
            this.ExpertPage.Controls.Add(this.CDlabel);
            this.ExpertPage.Controls.Add(this.filePFlabel);
            this.ExpertPage.Controls.Add(this.Help);
            this.ExpertPage.Controls.Add(this.processLabel);
            this.ExpertPage.Controls.Add(this.statusTextBox);
            this.ExpertPage.Controls.Add(this.quitBtn);
            this.ExpertPage.Controls.Add(this.processGB);
            this.ExpertPage.Controls.Add(this.portGB);
            this.ExpertPage.Controls.Add(this.fileGB);
            this.ExpertPage.Location = new System.Drawing.Point(4, 22);
            this.ExpertPage.Name = "ExpertPage";
            this.ExpertPage.Padding = new System.Windows.Forms.Padding(3);
            this.ExpertPage.Size = new System.Drawing.Size(710, 654);
            this.ExpertPage.TabIndex = 1;
            this.ExpertPage.Text = "Expert Mode";
            this.ExpertPage.UseVisualStyleBackColor = true;
            // 
            // rtbIni
            // 
            this.rtbIni.DetectUrls = false;
            this.rtbIni.Font = new System.Drawing.Font("Courier New", 8F);
            this.rtbIni.Location = new System.Drawing.Point(585, 153);
            this.rtbIni.MaximumSize = new System.Drawing.Size(682, 500);
            this.rtbIni.Name = "rtbIni";
            this.rtbIni.Size = new System.Drawing.Size(28, 21);
            this.rtbIni.TabIndex = 44;
            this.rtbIni.Text = "";
            this.rtbIni.Visible = false;
            this.rtbIni.WordWrap = false;
            // 
            // rtbSH
            // 
            this.rtbSH.DetectUrls = false;
            this.rtbSH.Font = new System.Drawing.Font("Courier New", 8F);
            this.rtbSH.Location = new System.Drawing.Point(536, 153);
            this.rtbSH.MaximumSize = new System.Drawing.Size(682, 500);
            this.rtbSH.Name = "rtbSH";
            this.rtbSH.Size = new System.Drawing.Size(28, 21);
            this.rtbSH.TabIndex = 27;
            this.rtbSH.Text = "";
            this.rtbSH.Visible = false;
            this.rtbSH.WordWrap = false;
            // 
            // appInfoGB
            // 
            this.appInfoGB.Controls.Add(this.appInfoDescTextBox);
            this.appInfoGB.Controls.Add(this.appInfoDescLabel);
            this.appInfoGB.Controls.Add(this.appInfoNumberTextBox);
            this.appInfoGB.Controls.Add(this.appInfoNumberLabel);
            this.appInfoGB.Controls.Add(this.appInfoNameTextBox);
            this.appInfoGB.Controls.Add(this.appInfoNameLabel);
            this.appInfoGB.Location = new System.Drawing.Point(6, 10);
            this.appInfoGB.Name = "appInfoGB";
            this.appInfoGB.Size = new System.Drawing.Size(693, 49);
            this.appInfoGB.TabIndex = 43;
            this.appInfoGB.TabStop = false;
            this.appInfoGB.Text = "Loaded File Application Information";
            // 
            // appInfoDescTextBox
            // 
            this.appInfoDescTextBox.Location = new System.Drawing.Point(365, 21);
            this.appInfoDescTextBox.Multiline = true;
            this.appInfoDescTextBox.Name = "appInfoDescTextBox";
            this.appInfoDescTextBox.Size = new System.Drawing.Size(319, 20);
            this.appInfoDescTextBox.TabIndex = 3;
            this.appInfoDescTextBox.Enter += new System.EventHandler(this.appInfoDescTextBox_Enter);
            this.appInfoDescTextBox.Leave += new System.EventHandler(this.appInfoDescTextBox_Leave);
            this.appInfoDescTextBox.MouseHover += new System.EventHandler(this.appInfoDescTextBox_MouseHover);
            // 
            // appInfoDescLabel
            // 
            this.appInfoDescLabel.AutoSize = true;
            this.appInfoDescLabel.Location = new System.Drawing.Point(302, 24);
            this.appInfoDescLabel.Name = "appInfoDescLabel";
            this.appInfoDescLabel.Size = new System.Drawing.Size(63, 13);
            this.appInfoDescLabel.TabIndex = 0;
            this.appInfoDescLabel.Text = "Description:";
            // 
            // appInfoNumberTextBox
            // 
            this.appInfoNumberTextBox.Location = new System.Drawing.Point(230, 20);
            this.appInfoNumberTextBox.Name = "appInfoNumberTextBox";
            this.appInfoNumberTextBox.Size = new System.Drawing.Size(66, 20);
            this.appInfoNumberTextBox.TabIndex = 2;
            this.appInfoNumberTextBox.Enter += new System.EventHandler(this.appInfoNumberTextBox_Enter);
            this.appInfoNumberTextBox.Leave += new System.EventHandler(this.appInfoNumberTextBox_Leave);
            this.appInfoNumberTextBox.MouseHover += new System.EventHandler(this.appInfoNumberTextBox_MouseHover);
            // 
            // appInfoNumberLabel
            // 
            this.appInfoNumberLabel.AutoSize = true;
            this.appInfoNumberLabel.Location = new System.Drawing.Point(183, 24);
            this.appInfoNumberLabel.Name = "appInfoNumberLabel";
            this.appInfoNumberLabel.Size = new System.Drawing.Size(47, 13);
            this.appInfoNumberLabel.TabIndex = 0;
            this.appInfoNumberLabel.Text = "Number:";
            // 
            // appInfoNameTextBox
            // 
            this.appInfoNameTextBox.Location = new System.Drawing.Point(43, 20);
            this.appInfoNameTextBox.Name = "appInfoNameTextBox";
            this.appInfoNameTextBox.Size = new System.Drawing.Size(134, 20);
            this.appInfoNameTextBox.TabIndex = 1;
            this.appInfoNameTextBox.Enter += new System.EventHandler(this.appInfoNameTextBox_Enter);
            this.appInfoNameTextBox.Leave += new System.EventHandler(this.appInfoNameTextBox_Leave);
            this.appInfoNameTextBox.MouseHover += new System.EventHandler(this.appInfoNameTextBox_MouseHover);
            // 
            // appInfoNameLabel
            // 
            this.appInfoNameLabel.AutoSize = true;
            this.appInfoNameLabel.Location = new System.Drawing.Point(6, 24);
            this.appInfoNameLabel.Name = "appInfoNameLabel";
            this.appInfoNameLabel.Size = new System.Drawing.Size(38, 13);
            this.appInfoNameLabel.TabIndex = 0;
            this.appInfoNameLabel.Text = "Name:";
            // 
            // PBMLabel
            // 
            this.PBMLabel.AutoSize = true;
            this.PBMLabel.Location = new System.Drawing.Point(376, 145);
            this.PBMLabel.Name = "PBMLabel";
            this.PBMLabel.Size = new System.Drawing.Size(13, 13);
            this.PBMLabel.TabIndex = 42;
            this.PBMLabel.Text = "0";
            this.PBMLabel.Visible = false;
            // 
            // PBValLabel
            // 
            this.PBValLabel.AutoSize = true;
            this.PBValLabel.Location = new System.Drawing.Point(316, 145);
            this.PBValLabel.Name = "PBValLabel";
            this.PBValLabel.Size = new System.Drawing.Size(13, 13);
            this.PBValLabel.TabIndex = 41;
            this.PBValLabel.Text = "0";
            this.PBValLabel.Visible = false;
            // 
            // fileEditorGB
            // 
            this.fileEditorGB.Controls.Add(this.rtb);
            this.fileEditorGB.Location = new System.Drawing.Point(6, 173);
            this.fileEditorGB.MinimumSize = new System.Drawing.Size(694, 110);
            this.fileEditorGB.Name = "fileEditorGB";
            this.fileEditorGB.Size = new System.Drawing.Size(694, 475);
            this.fileEditorGB.TabIndex = 39;
            this.fileEditorGB.TabStop = false;
            this.fileEditorGB.Text = "FileEditor";
            // 
            // rtb
            // 
            this.rtb.AcceptsTab = true;
            this.rtb.BackColor = System.Drawing.Color.White;
            this.rtb.DetectUrls = false;
            this.rtb.Font = new System.Drawing.Font("Courier New", 8F);
            this.rtb.Location = new System.Drawing.Point(6, 19);
            this.rtb.MinimumSize = new System.Drawing.Size(682, 84);
            this.rtb.Name = "rtb";
            this.rtb.Size = new System.Drawing.Size(682, 450);
            this.rtb.TabIndex = 11;
            this.rtb.Text = "";
            this.rtb.WordWrap = false;
            this.rtb.TextChanged += new System.EventHandler(this.rtb_TextChanged);
            // 
            // CDtextBox
            // 
            this.CDtextBox.Location = new System.Drawing.Point(278, 72);
            this.CDtextBox.Name = "CDtextBox";
            this.CDtextBox.ReadOnly = true;
            this.CDtextBox.Size = new System.Drawing.Size(120, 20);
            this.CDtextBox.TabIndex = 38;
            this.CDtextBox.TabStop = false;
            // 
            // LFtextBox
            // 
            this.LFtextBox.Location = new System.Drawing.Point(55, 72);
            this.LFtextBox.Name = "LFtextBox";
            this.LFtextBox.ReadOnly = true;
            this.LFtextBox.Size = new System.Drawing.Size(120, 20);
            this.LFtextBox.TabIndex = 37;
            this.LFtextBox.TabStop = false;
            // 
            // CDlabel
            // 
            this.CDlabel.AutoSize = true;
            this.CDlabel.Location = new System.Drawing.Point(181, 75);
            this.CDlabel.Name = "CDlabel";
            this.CDlabel.Size = new System.Drawing.Size(99, 13);
            this.CDlabel.TabIndex = 36;
            this.CDlabel.Text = "Connected Device:";
            // 
            // filePFlabel
            // 
            this.filePFlabel.AutoSize = true;
            this.filePFlabel.Location = new System.Drawing.Point(10, 75);
            this.filePFlabel.Name = "filePFlabel";
            this.filePFlabel.Size = new System.Drawing.Size(46, 13);
            this.filePFlabel.TabIndex = 35;
            this.filePFlabel.Text = "Loaded:";
            // 
            // Help
            // 
            this.Help.AutoSize = true;
            this.Help.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.Help.Location = new System.Drawing.Point(643, 96);
            this.Help.Name = "Help";
            this.Help.Size = new System.Drawing.Size(29, 13);
            this.Help.TabIndex = 10;
            this.Help.Text = "Help";
            this.Help.Click += new System.EventHandler(this.Help_Click);
            this.Help.MouseEnter += new System.EventHandler(this.Help_MouseEnter);
            this.Help.MouseLeave += new System.EventHandler(this.Help_MouseLeave);
            // 
            // processLabel
            // 
            this.processLabel.AutoSize = true;
            this.processLabel.Location = new System.Drawing.Point(400, 76);
            this.processLabel.Name = "processLabel";
            this.processLabel.Size = new System.Drawing.Size(40, 13);
            this.processLabel.TabIndex = 33;
            this.processLabel.Text = "Status:";
            // 
            // statusTextBox
            // 
            this.statusTextBox.Location = new System.Drawing.Point(441, 72);
            this.statusTextBox.Name = "statusTextBox";
            this.statusTextBox.ReadOnly = true;
            this.statusTextBox.Size = new System.Drawing.Size(249, 20);
            this.statusTextBox.TabIndex = 32;
            this.statusTextBox.TabStop = false;
            this.statusTextBox.Text = "Idle";
            this.statusTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.statusTextBox.TextChanged += new System.EventHandler(this.statusTextBox_TextChanged);
            this.statusTextBox.DoubleClick += new System.EventHandler(this.statusTextBox_DoubleClick);
            // 
            // quitBtn
            // 
            this.quitBtn.Location = new System.Drawing.Point(625, 112);
            this.quitBtn.Name = "quitBtn";
            this.quitBtn.Size = new System.Drawing.Size(65, 36);
            this.quitBtn.TabIndex = 9;
            this.quitBtn.Text = "Quit";
            this.quitBtn.UseVisualStyleBackColor = true;
            this.quitBtn.Click += new System.EventHandler(this.quitBtn_Click);
            // 
            // processGB
            // 
            this.processGB.Controls.Add(this.STLabel);
            this.processGB.Controls.Add(this.cboST);
            this.processGB.Controls.Add(this.progressBar);
            this.processGB.Controls.Add(this.processWriteBtn);
            this.processGB.Controls.Add(this.processReadBtn);
            this.processGB.Location = new System.Drawing.Point(313, 97);
            this.processGB.Name = "processGB";
            this.processGB.Size = new System.Drawing.Size(306, 57);
            this.processGB.TabIndex = 30;
            this.processGB.TabStop = false;
            this.processGB.Text = "Process";
            // 
            // STLabel
            // 
            this.STLabel.AutoSize = true;
            this.STLabel.Location = new System.Drawing.Point(220, 15);
            this.STLabel.Name = "STLabel";
            this.STLabel.Size = new System.Drawing.Size(47, 13);
            this.STLabel.TabIndex = 0;
            this.STLabel.Text = "Memory:";
            // 
            // cboST
            // 
            this.cboST.FormattingEnabled = true;
            this.cboST.Items.AddRange(new object[] {
            "Runtime",
            "Default",
            "Ext. Mem. 1",
            "Ext. Mem. 2",
            "Ext. Mem. 3",
            "Ext. Mem. 4",
            "Auto Ext. 1",
            "Auto Ext. 2",
            "Auto Ext. 3",
            "Auto Ext. 4"});
            this.cboST.Location = new System.Drawing.Point(220, 29);
            this.cboST.Name = "cboST";
            this.cboST.Size = new System.Drawing.Size(80, 21);
            this.cboST.TabIndex = 15;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(6, 22);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(65, 23);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 14;
            // 
            // processWriteBtn
            // 
            this.processWriteBtn.Location = new System.Drawing.Point(148, 15);
            this.processWriteBtn.Name = "processWriteBtn";
            this.processWriteBtn.Size = new System.Drawing.Size(65, 36);
            this.processWriteBtn.TabIndex = 8;
            this.processWriteBtn.Text = "Write to Device";
            this.processWriteBtn.UseVisualStyleBackColor = true;
            this.processWriteBtn.Click += new System.EventHandler(this.processWriteBtn_Click);
            // 
            // processReadBtn
            // 
            this.processReadBtn.Location = new System.Drawing.Point(77, 15);
            this.processReadBtn.Name = "processReadBtn";
            this.processReadBtn.Size = new System.Drawing.Size(65, 36);
            this.processReadBtn.TabIndex = 7;
            this.processReadBtn.Text = "Read from Device";
            this.processReadBtn.UseVisualStyleBackColor = true;
            this.processReadBtn.Click += new System.EventHandler(this.processReadBtn_Click);
            // 
            // portGB
            // 
            this.portGB.Controls.Add(this.cboPort);
            this.portGB.Location = new System.Drawing.Point(230, 97);
            this.portGB.Name = "portGB";
            this.portGB.Size = new System.Drawing.Size(77, 57);
            this.portGB.TabIndex = 29;
            this.portGB.TabStop = false;
            this.portGB.Text = "Port";
            // 
            // cboPort
            // 
            this.cboPort.FormattingEnabled = true;
            this.cboPort.Location = new System.Drawing.Point(6, 22);
            this.cboPort.Name = "cboPort";
            this.cboPort.Size = new System.Drawing.Size(65, 21);
            this.cboPort.TabIndex = 4;
            this.cboPort.SelectedIndexChanged += new System.EventHandler(this.cboPort_SelectedIndexChanged);
            // 
            // fileGB
            // 
            this.fileGB.Controls.Add(this.fileSaveAsBtn);
            this.fileGB.Controls.Add(this.fileOpenBtn);
            this.fileGB.Controls.Add(this.fileSaveBtn);
            this.fileGB.Location = new System.Drawing.Point(6, 97);
            this.fileGB.Name = "fileGB";
            this.fileGB.Size = new System.Drawing.Size(218, 57);
            this.fileGB.TabIndex = 28;
            this.fileGB.TabStop = false;
            this.fileGB.Text = "File";
            // 
            // fileSaveAsBtn
            // 
            this.fileSaveAsBtn.Location = new System.Drawing.Point(148, 15);
            this.fileSaveAsBtn.Name = "fileSaveAsBtn";
            this.fileSaveAsBtn.Size = new System.Drawing.Size(65, 36);
            this.fileSaveAsBtn.TabIndex = 6;
            this.fileSaveAsBtn.Text = "Save as...";
            this.fileSaveAsBtn.UseVisualStyleBackColor = true;
            this.fileSaveAsBtn.Click += new System.EventHandler(this.fileSaveAsBtn_Click);
            // 
            // fileOpenBtn
            // 
            this.fileOpenBtn.Location = new System.Drawing.Point(6, 15);
            this.fileOpenBtn.Name = "fileOpenBtn";
            this.fileOpenBtn.Size = new System.Drawing.Size(65, 36);
            this.fileOpenBtn.TabIndex = 4;
            this.fileOpenBtn.Text = "Open";
            this.fileOpenBtn.UseVisualStyleBackColor = true;
            this.fileOpenBtn.Click += new System.EventHandler(this.fileOpenBtn_Click);
            // 
            // fileSaveBtn
            // 
            this.fileSaveBtn.Location = new System.Drawing.Point(77, 15);
            this.fileSaveBtn.Name = "fileSaveBtn";
            this.fileSaveBtn.Size = new System.Drawing.Size(65, 36);
            this.fileSaveBtn.TabIndex = 5;
            this.fileSaveBtn.Text = "Save";
            this.fileSaveBtn.UseVisualStyleBackColor = true;
            this.fileSaveBtn.Click += new System.EventHandler(this.fileSaveBtn_Click);
            // 
            // timer2
            // 
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // USB_Communicator_Phase_2
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(737, 704);
            this.Controls.Add(this.tabControl);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(3000, 3000);
            this.MinimumSize = new System.Drawing.Size(739, 363);
            this.Name = "USB_Communicator_Phase_2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EasySet";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.USB_Communicator_Phase_2_Deactivate);
            this.Load += new System.EventHandler(this.USB_Communicator_Phase_2_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.USB_Communicator_Phase_2_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.USB_Communicator_Phase_2_DragEnter);
            this.DragLeave += new System.EventHandler(this.USB_Communicator_Phase_2_DragLeave);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.USB_Communicator_Phase_2_KeyDown);
            this.Resize += new System.EventHandler(this.USB_Communicator_Phase_2_Resize);
            this.tabControl.ResumeLayout(false);
            this.UserPage.ResumeLayout(false);
            this.UserPage.PerformLayout();
            this.ExpertPage.ResumeLayout(false);
            this.ExpertPage.PerformLayout();
            this.appInfoGB.ResumeLayout(false);
            this.appInfoGB.PerformLayout();
            this.fileEditorGB.ResumeLayout(false);
            this.processGB.ResumeLayout(false);
            this.processGB.PerformLayout();
            this.portGB.ResumeLayout(false);
            this.fileGB.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region USB Communicator Phase 2 Control Panel Controls

        /// <summary>
        /// Owns both timers so they are disposed with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage UserPage;
        private System.Windows.Forms.TabPage ExpertPage;
        /// <summary>
        /// Hidden 28x21 box. It is never shown, so it can hold text without affecting the visible
        /// editor.
        /// </summary>
        private System.Windows.Forms.RichTextBox rtbSH;
        private System.Windows.Forms.GroupBox appInfoGB;
        private System.Windows.Forms.TextBox appInfoDescTextBox;
        private System.Windows.Forms.Label appInfoDescLabel;
        private System.Windows.Forms.TextBox appInfoNumberTextBox;
        private System.Windows.Forms.Label appInfoNumberLabel;
        private System.Windows.Forms.TextBox appInfoNameTextBox;
        private System.Windows.Forms.Label appInfoNameLabel;
        private System.Windows.Forms.Label PBMLabel;
        private System.Windows.Forms.Label PBValLabel;
        private System.Windows.Forms.GroupBox fileEditorGB;
        private System.Windows.Forms.RichTextBox rtb;
        private System.Windows.Forms.TextBox CDtextBox;
        private System.Windows.Forms.TextBox LFtextBox;
        private System.Windows.Forms.Label CDlabel;
        private System.Windows.Forms.Label filePFlabel;
        private System.Windows.Forms.Label Help;
        private System.Windows.Forms.Label processLabel;
        private System.Windows.Forms.TextBox statusTextBox;
        private System.Windows.Forms.Button quitBtn;
        private System.Windows.Forms.GroupBox processGB;
        private System.Windows.Forms.Label STLabel;
        private System.Windows.Forms.ComboBox cboST;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button processWriteBtn;
        private System.Windows.Forms.Button processReadBtn;
        private System.Windows.Forms.GroupBox portGB;
        private System.Windows.Forms.ComboBox cboPort;
        private System.Windows.Forms.GroupBox fileGB;
        private System.Windows.Forms.Button fileSaveAsBtn;
        private System.Windows.Forms.Button fileOpenBtn;
        private System.Windows.Forms.Button fileSaveBtn;
        private System.Windows.Forms.Button userModeWriteBtn;
        private System.Windows.Forms.Button userModeReadBtn;
        private System.Windows.Forms.Label userModeHelp;
        private System.Windows.Forms.ProgressBar userProgressBar;
        private System.Windows.Forms.Label userStatuslabel;
        private System.Windows.Forms.Label userStatusValueLabel;
        private System.Windows.Forms.Label userModeAppNameLabel;
        private System.Windows.Forms.Label userModeAppDescLabel;
        private System.Windows.Forms.Label userModeAppNumLabel;
        /// <summary>
        /// Hidden box like rtbSH, with the same font and no word wrap.
        /// </summary>
        private System.Windows.Forms.RichTextBox rtbIni;
        private System.Windows.Forms.Label userModeConnectedDeviceLabel;
        private Timer timer2;
        #endregion
    }
}


namespace AppView
{
    partial class mainForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(mainForm));
            this.notifyIconMainForm = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuTrayIcon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.viewChartsItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configureItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.turnOffItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainTimer = new System.Windows.Forms.Timer(this.components);
            this.iconChangeTimer = new System.Windows.Forms.Timer(this.components);
            this.virtualEnvironmentPanel = new System.Windows.Forms.Panel();
            this.overAllPanel = new AppView.ucOverall();
            this.vmTotals = new AppView.ucTotals();
            this.vmCombos = new AppView.ucVMCombos();
            this.vmStates = new AppView.ucVmStateControl();
            this.moreFreeApps = new System.Windows.Forms.Label();
            this.teaserPanel = new System.Windows.Forms.Panel();
            this.teaserMessage = new System.Windows.Forms.WebBrowser();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox13 = new System.Windows.Forms.PictureBox();
            this.veAddress = new System.Windows.Forms.Label();
            this.statusTextPanel = new System.Windows.Forms.Panel();
            this.statusTextBox = new System.Windows.Forms.RichTextBox();
            this.inprocessPanel = new System.Windows.Forms.Panel();
            this.inprocessImage = new System.Windows.Forms.PictureBox();
            this.inprocessLabel = new System.Windows.Forms.Label();
            this.loadingIconChangeTimer = new System.Windows.Forms.Timer(this.components);
            this.flashingTimer = new System.Windows.Forms.Timer(this.components);
            this.supportLabel = new System.Windows.Forms.Label();
            this.contextMenuTrayIcon.SuspendLayout();
            this.virtualEnvironmentPanel.SuspendLayout();
            this.teaserPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).BeginInit();
            this.statusTextPanel.SuspendLayout();
            this.inprocessPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.inprocessImage)).BeginInit();
            this.SuspendLayout();
            // 
            // notifyIconMainForm
            // 
            this.notifyIconMainForm.ContextMenuStrip = this.contextMenuTrayIcon;
            this.notifyIconMainForm.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIconMainForm.Icon")));
            this.notifyIconMainForm.Text = "TorvaRa AppVIEW";
            this.notifyIconMainForm.Visible = true;
            this.notifyIconMainForm.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIconMainForm_MouseClick);
            // 
            // contextMenuTrayIcon
            // 
            this.contextMenuTrayIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewChartsItem,
            this.configureItem,
            this.toolStripSeparator1,
            this.turnOffItem});
            this.contextMenuTrayIcon.Name = "contextMenuStrip1";
            this.contextMenuTrayIcon.Size = new System.Drawing.Size(145, 76);
            // 
            // viewChartsItem
            // 
            this.viewChartsItem.Name = "viewChartsItem";
            this.viewChartsItem.Size = new System.Drawing.Size(144, 22);
            this.viewChartsItem.Text = "View Status";
            this.viewChartsItem.Click += new System.EventHandler(this.viewChartsItem_Click);
            // 
            // configureItem
            // 
            this.configureItem.Name = "configureItem";
            this.configureItem.Size = new System.Drawing.Size(144, 22);
            this.configureItem.Text = "Configure";
            this.configureItem.Click += new System.EventHandler(this.configureItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(141, 6);
            // 
            // turnOffItem
            // 
            this.turnOffItem.Name = "turnOffItem";
            this.turnOffItem.Size = new System.Drawing.Size(144, 22);
            this.turnOffItem.Text = "Exit";
            this.turnOffItem.Click += new System.EventHandler(this.turnOffItem_Click);
            // 
            // mainTimer
            // 
            this.mainTimer.Enabled = true;
            this.mainTimer.Interval = 1000;
            this.mainTimer.Tick += new System.EventHandler(this.mainTimer_Tick);
            // 
            // iconChangeTimer
            // 
            this.iconChangeTimer.Enabled = true;
            this.iconChangeTimer.Interval = 2000;
            this.iconChangeTimer.Tick += new System.EventHandler(this.iconChangeTimer_Tick);
            // 
            // virtualEnvironmentPanel
            // 
            this.virtualEnvironmentPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.virtualEnvironmentPanel.Controls.Add(this.supportLabel);
            this.virtualEnvironmentPanel.Controls.Add(this.overAllPanel);
            this.virtualEnvironmentPanel.Controls.Add(this.vmTotals);
            this.virtualEnvironmentPanel.Controls.Add(this.vmCombos);
            this.virtualEnvironmentPanel.Controls.Add(this.vmStates);
            this.virtualEnvironmentPanel.Controls.Add(this.moreFreeApps);
            this.virtualEnvironmentPanel.Controls.Add(this.teaserPanel);
            this.virtualEnvironmentPanel.Controls.Add(this.label2);
            this.virtualEnvironmentPanel.Controls.Add(this.pictureBox13);
            this.virtualEnvironmentPanel.Controls.Add(this.veAddress);
            this.virtualEnvironmentPanel.Controls.Add(this.statusTextPanel);
            this.virtualEnvironmentPanel.Controls.Add(this.inprocessPanel);
            this.virtualEnvironmentPanel.Location = new System.Drawing.Point(0, 0);
            this.virtualEnvironmentPanel.Name = "virtualEnvironmentPanel";
            this.virtualEnvironmentPanel.Size = new System.Drawing.Size(1095, 754);
            this.virtualEnvironmentPanel.TabIndex = 3;
            this.virtualEnvironmentPanel.DoubleClick += new System.EventHandler(this.virtualEnvironmentPanel_DoubleClick);
            // 
            // overAllPanel
            // 
            this.overAllPanel.BackColor = System.Drawing.Color.Transparent;
            this.overAllPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.overAllPanel.Location = new System.Drawing.Point(40, 290);
            this.overAllPanel.Name = "overAllPanel";
            this.overAllPanel.Size = new System.Drawing.Size(223, 164);
            this.overAllPanel.TabIndex = 98;
            this.overAllPanel.VMs = null;
            // 
            // vmTotals
            // 
            this.vmTotals.BackColor = System.Drawing.Color.Transparent;
            this.vmTotals.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.vmTotals.Location = new System.Drawing.Point(269, 290);
            this.vmTotals.Name = "vmTotals";
            this.vmTotals.Size = new System.Drawing.Size(775, 189);
            this.vmTotals.TabIndex = 97;
            // 
            // vmCombos
            // 
            this.vmCombos.BackColor = System.Drawing.Color.Transparent;
            this.vmCombos.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.vmCombos.Location = new System.Drawing.Point(40, 104);
            this.vmCombos.Name = "vmCombos";
            this.vmCombos.Size = new System.Drawing.Size(210, 186);
            this.vmCombos.TabIndex = 96;
            this.vmCombos.VmCount = 5;
            this.vmCombos.VMs = null;
            // 
            // vmStates
            // 
            this.vmStates.BackColor = System.Drawing.Color.Transparent;
            this.vmStates.ControlDays = 30;
            this.vmStates.Location = new System.Drawing.Point(269, 104);
            this.vmStates.Name = "vmStates";
            this.vmStates.Size = new System.Drawing.Size(814, 179);
            this.vmStates.TabIndex = 95;
            this.vmStates.VMs = null;
            // 
            // moreFreeApps
            // 
            this.moreFreeApps.AutoSize = true;
            this.moreFreeApps.Cursor = System.Windows.Forms.Cursors.Hand;
            this.moreFreeApps.Font = new System.Drawing.Font("Arial", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.moreFreeApps.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.moreFreeApps.Location = new System.Drawing.Point(87, 463);
            this.moreFreeApps.Name = "moreFreeApps";
            this.moreFreeApps.Size = new System.Drawing.Size(111, 16);
            this.moreFreeApps.TabIndex = 88;
            this.moreFreeApps.Text = "More Free Tools";
            this.moreFreeApps.Click += new System.EventHandler(this.moreFreeApps_Click);
            // 
            // teaserPanel
            // 
            this.teaserPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.teaserPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.teaserPanel.Controls.Add(this.teaserMessage);
            this.teaserPanel.Location = new System.Drawing.Point(0, 488);
            this.teaserPanel.Margin = new System.Windows.Forms.Padding(0);
            this.teaserPanel.Name = "teaserPanel";
            this.teaserPanel.Size = new System.Drawing.Size(1095, 265);
            this.teaserPanel.TabIndex = 56;
            this.teaserPanel.Visible = false;
            // 
            // teaserMessage
            // 
            this.teaserMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.teaserMessage.IsWebBrowserContextMenuEnabled = false;
            this.teaserMessage.Location = new System.Drawing.Point(0, 0);
            this.teaserMessage.Margin = new System.Windows.Forms.Padding(0);
            this.teaserMessage.MinimumSize = new System.Drawing.Size(20, 20);
            this.teaserMessage.Name = "teaserMessage";
            this.teaserMessage.ScrollBarsEnabled = false;
            this.teaserMessage.Size = new System.Drawing.Size(1090, 266);
            this.teaserMessage.TabIndex = 55;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 19F);
            this.label2.Location = new System.Drawing.Point(620, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(122, 31);
            this.label2.TabIndex = 50;
            this.label2.Text = "AppVIEW";
            // 
            // pictureBox13
            // 
            this.pictureBox13.Image = global::AppView.resources.torvara;
            this.pictureBox13.Location = new System.Drawing.Point(357, 14);
            this.pictureBox13.Name = "pictureBox13";
            this.pictureBox13.Size = new System.Drawing.Size(240, 45);
            this.pictureBox13.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox13.TabIndex = 49;
            this.pictureBox13.TabStop = false;
            // 
            // veAddress
            // 
            this.veAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.veAddress.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.veAddress.Location = new System.Drawing.Point(0, 76);
            this.veAddress.Name = "veAddress";
            this.veAddress.Size = new System.Drawing.Size(1097, 22);
            this.veAddress.TabIndex = 6;
            this.veAddress.Text = "Virtual Environment - ";
            this.veAddress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // statusTextPanel
            // 
            this.statusTextPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statusTextPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.statusTextPanel.Controls.Add(this.statusTextBox);
            this.statusTextPanel.Location = new System.Drawing.Point(0, 488);
            this.statusTextPanel.Name = "statusTextPanel";
            this.statusTextPanel.Size = new System.Drawing.Size(1095, 264);
            this.statusTextPanel.TabIndex = 86;
            // 
            // statusTextBox
            // 
            this.statusTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statusTextBox.BackColor = System.Drawing.Color.White;
            this.statusTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.statusTextBox.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.statusTextBox.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.statusTextBox.Location = new System.Drawing.Point(20, 20);
            this.statusTextBox.Margin = new System.Windows.Forms.Padding(10);
            this.statusTextBox.Name = "statusTextBox";
            this.statusTextBox.ReadOnly = true;
            this.statusTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.statusTextBox.Size = new System.Drawing.Size(1053, 223);
            this.statusTextBox.TabIndex = 34;
            this.statusTextBox.TabStop = false;
            this.statusTextBox.Text = "";
            // 
            // inprocessPanel
            // 
            this.inprocessPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.inprocessPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.inprocessPanel.Controls.Add(this.inprocessImage);
            this.inprocessPanel.Controls.Add(this.inprocessLabel);
            this.inprocessPanel.Location = new System.Drawing.Point(0, 488);
            this.inprocessPanel.Name = "inprocessPanel";
            this.inprocessPanel.Size = new System.Drawing.Size(1095, 265);
            this.inprocessPanel.TabIndex = 38;
            // 
            // inprocessImage
            // 
            this.inprocessImage.ErrorImage = global::AppView.resources.inprocess;
            this.inprocessImage.Image = global::AppView.resources.inprocess;
            this.inprocessImage.InitialImage = global::AppView.resources.inprocess;
            this.inprocessImage.Location = new System.Drawing.Point(529, 100);
            this.inprocessImage.Name = "inprocessImage";
            this.inprocessImage.Size = new System.Drawing.Size(32, 32);
            this.inprocessImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.inprocessImage.TabIndex = 39;
            this.inprocessImage.TabStop = false;
            // 
            // inprocessLabel
            // 
            this.inprocessLabel.AutoSize = true;
            this.inprocessLabel.Font = new System.Drawing.Font("Tahoma", 10F);
            this.inprocessLabel.Location = new System.Drawing.Point(496, 135);
            this.inprocessLabel.Name = "inprocessLabel";
            this.inprocessLabel.Size = new System.Drawing.Size(99, 17);
            this.inprocessLabel.TabIndex = 38;
            this.inprocessLabel.Text = "Loading data...";
            // 
            // loadingIconChangeTimer
            // 
            this.loadingIconChangeTimer.Interval = 200;
            this.loadingIconChangeTimer.Tick += new System.EventHandler(this.loadingIconChangeTimer_Tick);
            // 
            // flashingTimer
            // 
            this.flashingTimer.Interval = 1000;
            this.flashingTimer.Tick += new System.EventHandler(this.flashingTimer_Tick);
            // 
            // supportLabel
            // 
            this.supportLabel.AutoSize = true;
            this.supportLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.supportLabel.Font = new System.Drawing.Font("Arial", 14.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.supportLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.supportLabel.Location = new System.Drawing.Point(961, 58);
            this.supportLabel.Name = "supportLabel";
            this.supportLabel.Size = new System.Drawing.Size(85, 22);
            this.supportLabel.TabIndex = 99;
            this.supportLabel.Text = "Support";
            this.supportLabel.Click += new System.EventHandler(this.supportLabel_Click);
            // 
            // mainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1093, 754);
            this.Controls.Add(this.virtualEnvironmentPanel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(20, 20);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "mainForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TorvaRa AppVIEW";
            this.Deactivate += new System.EventHandler(this.mainForm_Deactivate);
            this.Shown += new System.EventHandler(this.mainForm_Shown);
            this.Activated += new System.EventHandler(this.mainForm_Activated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.mainForm_FormClosed);
            this.contextMenuTrayIcon.ResumeLayout(false);
            this.virtualEnvironmentPanel.ResumeLayout(false);
            this.virtualEnvironmentPanel.PerformLayout();
            this.teaserPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).EndInit();
            this.statusTextPanel.ResumeLayout(false);
            this.inprocessPanel.ResumeLayout(false);
            this.inprocessPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.inprocessImage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.NotifyIcon notifyIconMainForm;
        private System.Windows.Forms.ContextMenuStrip contextMenuTrayIcon;
        private System.Windows.Forms.ToolStripMenuItem viewChartsItem;
        private System.Windows.Forms.ToolStripMenuItem configureItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem turnOffItem;
        private System.Windows.Forms.Timer mainTimer;
        private System.Windows.Forms.Timer iconChangeTimer;
        private System.Windows.Forms.Panel virtualEnvironmentPanel;
        private System.Windows.Forms.Label veAddress;
        private System.Windows.Forms.Panel inprocessPanel;
        private System.Windows.Forms.Label inprocessLabel;
        private System.Windows.Forms.PictureBox inprocessImage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox13;
        private System.Windows.Forms.Panel teaserPanel;
        private System.Windows.Forms.WebBrowser teaserMessage;
        private System.Windows.Forms.Panel statusTextPanel;
        private System.Windows.Forms.RichTextBox statusTextBox;
        private System.Windows.Forms.Label moreFreeApps;
        private ucVmStateControl vmStates;
        private ucVMCombos vmCombos;
        private ucTotals vmTotals;
        private ucOverall overAllPanel;
        private System.Windows.Forms.Timer loadingIconChangeTimer;
        private System.Windows.Forms.Timer flashingTimer;
        private System.Windows.Forms.Label supportLabel;
    }
}

/*
 * Shows one shared settings window for the collector's host address, credentials, collection
 * period and thresholds, and writes the choices back through AppViewConfig. getConfigureTool
 * creates the form when needed, reloads the stored ConfigOptions into the static config field and
 * selects the matching combo entries. Clicking the connect image or pressing Enter runs
 * turnOffButton_Click, which compares the fields with config and calls saveConfig when something
 * differs. After a successful save it may clear stored data and signal a named event, then
 * restarts the application. saveConfig accepts the address as a URI, an IP or a host name, builds
 * a new ConfigOptions and replaces config only after the write succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using AppViewCommon;
using System.Drawing;

namespace AppView
{
    public class ConfigureTool : Form
    {
        /// <summary>
        /// This is not readonly, so a change made at run time before turnOffButton_Click runs would
        /// change which event gets signalled.
        /// </summary>
        public static string APPVIEW_IMMEDIATE_COLLECT_EVENT_NAME = "Global\\AppViewImmediateCollectEvent";
        /// <summary>
        /// This is the instance handed out by getConfigureTool. It is set back to null in
        /// configureTool_FormClosed.
        /// </summary>
        private static ConfigureTool form = null;

        /// <summary>
        /// Holds the last settings loaded or saved, and is null when loading failed.
        /// turnOffButton_Click compares the fields against it, and saveConfig replaces it only
        /// after a successful write.
        /// </summary>
        public static ConfigOptions config;

        /// 
        /// Clean up any resources being used.
        /// 
        protected override void Dispose(bool disposing)
        {
            // The null check lets disposal work even when the container was never created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// 
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// 
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureTool));
            this.webAdressText = new System.Windows.Forms.TextBox();
            this.addressLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.userNameText = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.passwordText = new System.Windows.Forms.TextBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox13 = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.collectionPeriod = new System.Windows.Forms.ComboBox();
            this.maxUtilization = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.minUtilization = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.maxLatency = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).BeginInit();
            this.SuspendLayout();
            // 
            // webAdressText
            // 
            this.webAdressText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.webAdressText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.webAdressText.Font = new System.Drawing.Font("Tahoma", 12F);
            this.webAdressText.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.webAdressText.Location = new System.Drawing.Point(169, 137);
            this.webAdressText.Margin = new System.Windows.Forms.Padding(10);
            this.webAdressText.Name = "webAdressText";
            this.webAdressText.Size = new System.Drawing.Size(359, 20);
            this.webAdressText.TabIndex = 1;
            this.webAdressText.Text = "http://";
            this.webAdressText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.webAdressText.WordWrap = false;
            this.webAdressText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.configureTool_KeyDown);
            // 
            // addressLabel
            // 
            this.addressLabel.AutoSize = true;
            this.addressLabel.Font = new System.Drawing.Font("Tahoma", 12F);
            this.addressLabel.Location = new System.Drawing.Point(250, 103);
            this.addressLabel.Name = "addressLabel";
            this.addressLabel.Size = new System.Drawing.Size(196, 19);
            this.addressLabel.TabIndex = 0;
            this.addressLabel.Text = "VMWare vCenter/ESX Host";
            this.addressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 12F);
            this.label2.Location = new System.Drawing.Point(79, 200);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 19);
            this.label2.TabIndex = 2;
            this.label2.Text = "User Name";
            // 
            // userNameText
            // 
            this.userNameText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userNameText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.userNameText.Font = new System.Drawing.Font("Tahoma", 12F);
            this.userNameText.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.userNameText.Location = new System.Drawing.Point(79, 234);
            this.userNameText.Margin = new System.Windows.Forms.Padding(10);
            this.userNameText.Name = "userNameText";
            this.userNameText.Size = new System.Drawing.Size(219, 20);
            this.userNameText.TabIndex = 3;
            this.userNameText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.userNameText.WordWrap = false;
            this.userNameText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.configureTool_KeyDown);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 12F);
            this.label3.Location = new System.Drawing.Point(398, 200);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(76, 19);
            this.label3.TabIndex = 4;
            this.label3.Text = "Password";
            // 
            // passwordText
            // 
            this.passwordText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.passwordText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.passwordText.Font = new System.Drawing.Font("Tahoma", 12F);
            this.passwordText.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.passwordText.Location = new System.Drawing.Point(398, 234);
            this.passwordText.Margin = new System.Windows.Forms.Padding(10);
            this.passwordText.Name = "passwordText";
            this.passwordText.Size = new System.Drawing.Size(219, 20);
            this.passwordText.TabIndex = 5;
            this.passwordText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.passwordText.UseSystemPasswordChar = true;
            this.passwordText.WordWrap = false;
            this.passwordText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.configureTool_KeyDown);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.connectNorm));
            this.pictureBox3.InitialImage = ((System.Drawing.Image)(resources.connectNorm));
            this.pictureBox3.Location = new System.Drawing.Point(540, 410);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(133, 43);
            this.pictureBox3.TabIndex = 15;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.MouseLeave += new System.EventHandler(this.pictureBox3_MouseLeave);
            this.pictureBox3.Click += new System.EventHandler(this.turnOffButton_Click);
            this.pictureBox3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox3_MouseDown);
            this.pictureBox3.MouseHover += new System.EventHandler(this.pictureBox3_MouseHover);
            this.pictureBox3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox3_MouseUp);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 19F);
            this.label1.Location = new System.Drawing.Point(392, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 31);
            this.label1.TabIndex = 48;
            this.label1.Text = "AppVIEW";
            // 
            // pictureBox13
            // 
            this.pictureBox13.Image = ((System.Drawing.Image)(resources.torvara));
            this.pictureBox13.Location = new System.Drawing.Point(129, 12);
            this.pictureBox13.Name = "pictureBox13";
            this.pictureBox13.Size = new System.Drawing.Size(240, 45);
            this.pictureBox13.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox13.TabIndex = 47;
            this.pictureBox13.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Tahoma", 12F);
            this.label4.Location = new System.Drawing.Point(21, 395);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(103, 19);
            this.label4.TabIndex = 14;
            this.label4.Text = "Update Every";
            // 
            // collectionPeriod
            // 
            this.collectionPeriod.DisplayMember = "collectionPeriodValue";
            this.collectionPeriod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.collectionPeriod.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.collectionPeriod.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.collectionPeriod.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.collectionPeriod.FormattingEnabled = true;
            this.collectionPeriod.Items.AddRange(new object[] {
            "5 minutes",
            "10 minutes",
            "15 minutes",
            "30 minutes",
            "45 minutes",
            "1 hour"});
            this.collectionPeriod.Location = new System.Drawing.Point(21, 426);
            this.collectionPeriod.Margin = new System.Windows.Forms.Padding(10);
            this.collectionPeriod.Name = "collectionPeriod";
            this.collectionPeriod.Size = new System.Drawing.Size(160, 27);
            this.collectionPeriod.TabIndex = 15;
            this.collectionPeriod.ValueMember = "collectionPeriodValue";
            this.collectionPeriod.KeyDown += new System.Windows.Forms.KeyEventHandler(this.configureTool_KeyDown);
            // 
            // maxUtilization
            // 
            this.maxUtilization.DisplayMember = "collectionPeriodValue";
            this.maxUtilization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.maxUtilization.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.maxUtilization.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.maxUtilization.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.maxUtilization.FormattingEnabled = true;
            this.maxUtilization.Items.AddRange(new object[] {
            "60 %",
            "65 %",
            "70 %",
            "75 %",
            "80 %",
            "85 %",
            "90 %"});
            this.maxUtilization.Location = new System.Drawing.Point(28, 321);
            this.maxUtilization.Margin = new System.Windows.Forms.Padding(10);
            this.maxUtilization.Name = "maxUtilization";
            this.maxUtilization.Size = new System.Drawing.Size(160, 27);
            this.maxUtilization.TabIndex = 7;
            this.maxUtilization.ValueMember = "collectionPeriodValue";
            this.maxUtilization.KeyDown += new System.Windows.Forms.KeyEventHandler(this.configureTool_KeyDown);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Tahoma", 12F);
            this.label6.Location = new System.Drawing.Point(28, 290);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(153, 19);
            this.label6.TabIndex = 6;
            this.label6.Text = "Maximum Utilization";
            // 
            // minUtilization
            // 
            this.minUtilization.DisplayMember = "collectionPeriodValue";
            this.minUtilization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.minUtilization.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.minUtilization.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.minUtilization.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.minUtilization.FormattingEnabled = true;
            this.minUtilization.Items.AddRange(new object[] {
            "10 %",
            "15 %",
            "20 %",
            "25 %",
            "30 %",
            "35 %",
            "40 %"});
            this.minUtilization.Location = new System.Drawing.Point(268, 321);
            this.minUtilization.Margin = new System.Windows.Forms.Padding(10);
            this.minUtilization.Name = "minUtilization";
            this.minUtilization.Size = new System.Drawing.Size(160, 27);
            this.minUtilization.TabIndex = 9;
            this.minUtilization.ValueMember = "collectionPeriodValue";
            this.minUtilization.KeyDown += new System.Windows.Forms.KeyEventHandler(this.configureTool_KeyDown);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Tahoma", 12F);
            this.label7.Location = new System.Drawing.Point(268, 290);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(150, 19);
            this.label7.TabIndex = 8;
            this.label7.Text = "Minimum Utilization";
            // 
            // maxLatency
            // 
            this.maxLatency.DisplayMember = "collectionPeriodValue";
            this.maxLatency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.maxLatency.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.maxLatency.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.maxLatency.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.maxLatency.FormattingEnabled = true;
            this.maxLatency.Items.AddRange(new object[] {
            "10 milliseconds",
            "15 milliseconds",
            "20 milliseconds",
            "25 milliseconds",
            "30 milliseconds",
            "35 milliseconds",
            "40 milliseconds",
            "45 milliseconds",
            "50 milliseconds"});
            this.maxLatency.Location = new System.Drawing.Point(508, 321);
            this.maxLatency.Margin = new System.Windows.Forms.Padding(10);
            this.maxLatency.Name = "maxLatency";
            this.maxLatency.Size = new System.Drawing.Size(160, 27);
            this.maxLatency.TabIndex = 11;
            this.maxLatency.ValueMember = "collectionPeriodValue";
            this.maxLatency.KeyDown += new System.Windows.Forms.KeyEventHandler(this.configureTool_KeyDown);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Tahoma", 12F);
            this.label8.Location = new System.Drawing.Point(508, 290);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(136, 19);
            this.label8.TabIndex = 10;
            this.label8.Text = "Maximum Latency";
            // 
            // configureTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(696, 478);
            this.Controls.Add(this.maxLatency);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.minUtilization);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.maxUtilization);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.collectionPeriod);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox13);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.passwordText);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.userNameText);
            this.Controls.Add(this.addressLabel);
            this.Controls.Add(this.webAdressText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resourceManager.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "configureTool";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TorvaRa AppVIEW Configuration";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.configureTool_FormClosed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.configureTool_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private IContainer components;
        private TextBox webAdressText;
        private Label addressLabel;
        private Label label2;
        private TextBox userNameText;
        private Label label3;
        private TextBox passwordText;
        private PictureBox pictureBox3;
        private Label label1;
        private PictureBox pictureBox13;
        private Label label4;
        /// <summary>
        /// The combo boxes hold display text only. Their SelectedIndex is turned into a stored
        /// value by indexing the matching ConfigOptions array.
        /// </summary>
        private ComboBox collectionPeriod;
        private ComboBox maxUtilization;
        private Label label6;
        private ComboBox minUtilization;
        private Label label7;
        private ComboBox maxLatency;
        private Label label8;

        /// <summary>
        /// Private, so instances come only from getConfigureTool, which keeps one form at a time.
        /// </summary>
        private ConfigureTool()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the one shared form and reloads the settings on every call, so the fields show
        /// what is on disk. A failed load is treated like no settings at all, and the defaults are
        /// selected.
        /// </summary>
        public static ConfigureTool getConfigureTool()
        {
            // The form is created on first use, and again after FormClosed has cleared it.
            if (form == null)
            {
                form = new ConfigureTool();
            }

            //carregar a configuração já existente
            try
            {
                config = AppViewConfig.loadConfig();
            }
            catch (Exception e)
            {
                config = null;
            }

            

            if (config != null)
            {
                form.webAdressText.Text = config.urlAdress;
                form.userNameText.Text = config.userName;
                // The password is stored encrypted and decrypted only for display.
                form.passwordText.Text = ConfigOptions.decryptString(config.password);                

                // The stored string, the value array, its count and a default go to getValueIndex,
                // and its result is used directly as SelectedIndex, so it must fall within the
                // combo's item list.
                form.collectionPeriod.SelectedIndex = ConfigOptions.getValueIndex(config.collectionPeriod, ConfigOptions.PERIODS, ConfigOptions.PERIOD_COUNT, ConfigOptions.PERIOD_DEFAULT);
                form.maxLatency.SelectedIndex = ConfigOptions.getValueIndex(config.maxLatency, ConfigOptions.LATENCIES, ConfigOptions.LATENCY_COUNT, ConfigOptions.LATENCY_DEFAULT);
                form.maxUtilization.SelectedIndex = ConfigOptions.getValueIndex(config.maxUtilization, ConfigOptions.MAX_UTILS, ConfigOptions.MAX_UTIL_COUNT, ConfigOptions.MAX_UTIL_DEFAULT);
                form.minUtilization.SelectedIndex = ConfigOptions.getValueIndex(config.minUtilization, ConfigOptions.MIN_UTILS, ConfigOptions.MIN_UTIL_COUNT, ConfigOptions.MIN_UTIL_DEFAULT);
            }
            else
            {
                //selecionar os valores por default
                form.collectionPeriod.SelectedIndex = ConfigOptions.getValueIndex(ConfigOptions.PERIOD_DEFAULT.ToString(), ConfigOptions.PERIODS, ConfigOptions.PERIOD_COUNT, ConfigOptions.PERIOD_DEFAULT);
                // Each default is converted to its string form, so the same lookup used for loaded
                // values finds its position.
                form.maxLatency.SelectedIndex = ConfigOptions.getValueIndex(ConfigOptions.LATENCY_DEFAULT.ToString(), ConfigOptions.LATENCIES, ConfigOptions.LATENCY_COUNT, ConfigOptions.LATENCY_DEFAULT);
                form.maxUtilization.SelectedIndex = ConfigOptions.getValueIndex(ConfigOptions.MAX_UTIL_DEFAULT.ToString(), ConfigOptions.MAX_UTILS, ConfigOptions.MAX_UTIL_COUNT, ConfigOptions.MAX_UTIL_DEFAULT);
                form.minUtilization.SelectedIndex = ConfigOptions.getValueIndex(ConfigOptions.MIN_UTIL_DEFAULT.ToString(), ConfigOptions.MIN_UTILS, ConfigOptions.MIN_UTIL_COUNT, ConfigOptions.MIN_UTIL_DEFAULT);
            }

            // The form is returned without being shown. The caller decides how to display it.
            return form;
        }

        /// <summary>
        /// Orange borders are drawn on the form around each input, since the text boxes have
        /// BorderStyle None and the combos use the flat style.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            CommonClasses.drawTextBoxBorder(e.Graphics, Color.Orange, webAdressText);
            CommonClasses.drawTextBoxBorder(e.Graphics, Color.Orange, userNameText);
            CommonClasses.drawTextBoxBorder(e.Graphics, Color.Orange, passwordText);
            CommonClasses.drawComboBoxBorder(e.Graphics, Color.Orange, collectionPeriod);
            CommonClasses.drawComboBoxBorder(e.Graphics, Color.Orange, maxLatency);
            CommonClasses.drawComboBoxBorder(e.Graphics, Color.Orange, minUtilization);
            CommonClasses.drawComboBoxBorder(e.Graphics, Color.Orange, maxUtilization);
            base.OnPaint(e);
        }

        /// <summary>
        /// Handles both the connect image click and the Enter key. Neither sender nor e is read, so
        /// it can be called with nulls.
        /// </summary>
        private void turnOffButton_Click(object sender, EventArgs e)
        {
            //Salvar configuração nova
            bool rebooted = true;
            // Set when the address text differs from the stored one. Only this flag clears stored
            // data below.
            bool hostChanged = false;
            // Set when the user name or password differs from the stored one.
            bool vmChanged = false;

            if (config != null)
            {
                // A null stored address counts as changed, which also keeps Equals from being
                // called on null.
                hostChanged = (config.urlAdress == null) || !config.urlAdress.Equals(webAdressText.Text);
                // The password is compared in encrypted form, the way it is stored.
                vmChanged = ((config.password == null) || !config.password.Equals(ConfigOptions.encryptString(passwordText.Text))) || ((config.userName == null) || !config.userName.Equals(userNameText.Text));
                // When nothing differs, nothing is saved, but rebooted stays true. The form still
                // hides and the application restarts, without signalling the collector.
                if ((config.password != ConfigOptions.encryptString(passwordText.Text)) || 
                    (config.userName != userNameText.Text) || 
                    (config.urlAdress != webAdressText.Text) ||
                    !ConfigOptions.PERIODS[collectionPeriod.SelectedIndex].ToString().Equals(config.collectionPeriod) ||
                    !ConfigOptions.LATENCIES[maxLatency.SelectedIndex].ToString().Equals(config.maxLatency) ||
                    !ConfigOptions.MAX_UTILS[maxUtilization.SelectedIndex].ToString().Equals(config.maxUtilization) ||
                    !ConfigOptions.MIN_UTILS[minUtilization.SelectedIndex].ToString().Equals(config.minUtilization))
                {
                    // Example: changing only the period saves, but leaves hostChanged and
                    // vmChanged false, so the event is not signalled and the application just
                    // restarts.
                    rebooted = saveConfig();
                }
            }
            else
            {
                // With no settings loaded, everything counts as new, including the host.
                hostChanged = true;
                // saveConfig can still reject empty credentials or a bad address here, and the
                // form then stays open.
                rebooted = saveConfig();
            }

            // If saving failed, the form stays open so the values can be corrected.
            if (rebooted)
            {
                //pedir vm server a ser contactado na nova config
                if (hostChanged || vmChanged)
                {
                    if (hostChanged)
                    {
                        // Only a host change wipes stored data, so samples from the old host are
                        // not kept. A change of user name or password keeps them.
                        AppViewStorage.saveData(new AppViewData());
                    }

                    // The named event is created or opened, and "Global\" makes it visible across
                    // sessions. The collector must wait on this exact name. Auto-reset means each
                    // Set releases one waiter.
                    EventWaitHandle eventHandle = new EventWaitHandle(false, EventResetMode.AutoReset, APPVIEW_IMMEDIATE_COLLECT_EVENT_NAME);
                    // The access rules are applied before Set, so the collector can open the
                    // event.
                    try
                    {
                        eventHandle.SetAccessControl(SecurityUtils.createEventSecurity());
                    }
                    catch (PlatformNotSupportedException)
                    {
                        // Mono keeps no access control lists on named objects
                    }
                    // If nothing is waiting yet, the auto-reset event stays set until the first
                    // wait, which then consumes it.
                    eventHandle.Set();
                }

                // Application.Restart closes this instance and starts a new one, which reads the
                // saved settings.
                this.Hide();
                //reiniciar o programa
                System.Windows.Forms.Application.Restart();
            }
        }

        /// <summary>
        /// Returns true only after the configuration has been written. Any failure, including an
        /// empty user name or password or an unusable address, shows its message and returns false.
        /// </summary>
        private bool saveConfig()
        {
            // Becomes true only as the last step, after the write and the update of the static
            // field.
            bool saved = false;

            try
            {
                // This is checked first, so nothing else is parsed when a credential is missing.
                // The thrown message reaches the MessageBox in the catch below.
                if ((userNameText.Text.Length == 0) || (passwordText.Text.Length == 0))
                {
                    throw new Exception("Empty user name or password");
                }

                // Built apart, so a failed save leaves the loaded settings as they were.
                ConfigOptions config = new ConfigOptions();

                config.userName = userNameText.Text;
                config.password = ConfigOptions.encryptString(passwordText.Text);

                System.Net.IPAddress ip = null;

                // Only text with exactly four dot-separated parts is tried as an IP address.
                string[] ipParcels = webAdressText.Text.Split('.');
                if ((ipParcels != null) && (ipParcels.Length == 4))
                {
                    try
                    {
                        ip = System.Net.IPAddress.Parse(webAdressText.Text);
                    }
                    catch (Exception ignore)
                    {
                        ip = null;
                    }
                }

                System.Uri url;

                try
                {
                    url = new Uri(webAdressText.Text);
                }
                catch (Exception ignore)
                {
                    url = null;
                }

                // Each label must start and end with a letter or digit and be 2 to 63 characters
                // long, and the last label must be 2 to 6 letters. A one-character label such as
                // "a.com" does not match.
                System.Text.RegularExpressions.Regex check = new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9][a-zA-Z0-9-]{0,61}[a-zA-Z0-9]((\\.|-)[a-zA-Z0-9][a-zA-Z0-9-]{0,61}[a-zA-Z0-9])*\\.[a-zA-Z]{2,6}$");

                if (url != null)
                {
                    config.serviceAdress = String.Format("http://{0}/trayWS", url.Authority);
                    config.urlAdress = webAdressText.Text;
                }
                else if (ip != null)
                {
                    config.serviceAdress = String.Format("http://{0}/trayWS", ip.ToString());
                    config.urlAdress = String.Format("http://{0}/", ip.ToString());
                }
                else if (check.IsMatch(webAdressText.Text))
                {
                    // A bare name that matches the pattern, such as "host.example.com", is wrapped
                    // the same way as an IP.
                    config.serviceAdress = String.Format("http://{0}/trayWS", webAdressText.Text);
                    config.urlAdress = String.Format("http://{0}/", webAdressText.Text);
                }
                else
                {
                    throw new Exception("Invalid vCenter or ESX address");
                }

                // The combo items must stay in the same order as these ConfigOptions arrays,
                // because the selected index goes straight into them.
                config.collectionPeriod = ConfigOptions.PERIODS[collectionPeriod.SelectedIndex].ToString();
                config.maxLatency = ConfigOptions.LATENCIES[maxLatency.SelectedIndex].ToString();
                config.maxUtilization = ConfigOptions.MAX_UTILS[maxUtilization.SelectedIndex].ToString();
                config.minUtilization = ConfigOptions.MIN_UTILS[minUtilization.SelectedIndex].ToString();

                // The last report date is carried over from the file on disk. A failed load, or a
                // null result (which throws on access), leaves it null.
                try
                {
                    ConfigOptions previousConfig = AppViewConfig.loadConfig();
                    config.lastReportDate = previousConfig.lastReportDate;
                }
                catch (Exception)
                {
                    config.lastReportDate = null;
                }

                AppViewConfig.saveConfig(config);
                // The class name is needed because the local variable of the same name hides the
                // static field. If saveConfig above throws, this line is skipped.
                ConfigureTool.config = config;

                saved = true;
            }
            catch (Exception e)
            {
                // Every failure ends here, from validation, loading or writing. The message shown
                // is the exception's own text, such as "Empty user name or password".
                MessageBox.Show(e.Message, "Error saving the configuration");
            }

            return saved;
        }

        /// <summary>
        /// The connect image is swapped to show hover, pressed and normal states. MouseUp and
        /// MouseLeave both return it to the normal image.
        /// </summary>
        private void pictureBox3_MouseHover(object sender, EventArgs e)
        {
            pictureBox3.Image = resources.connectHover;
        }

        private void pictureBox3_MouseLeave(object sender, EventArgs e)
        {
            pictureBox3.Image = resources.connectNorm;
        }

        private void pictureBox3_MouseDown(object sender, MouseEventArgs e)
        {
            pictureBox3.Image = resources.connectDown;
        }

        private void pictureBox3_MouseUp(object sender, MouseEventArgs e)
        {
            pictureBox3.Image = resources.connectNorm;
        }

        /// 
        /// Abrir o browser no endereco do servidor.
        /// 
        private void pictureBox2_Click(object sender, EventArgs e)
        {
            // Saves first and then passes the raw field text to Process.Start, not the urlAdress
            // built by saveConfig.
            saveConfig();
            System.Diagnostics.Process.Start(webAdressText.Text);
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // Only hides the form. Nothing is saved or restarted here.
            this.Hide();
        }


        private void configureTool_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Cleared so the next getConfigureTool call builds a new form, since a closed form
            // cannot be shown again.
            form = null;
        }

        /// <summary>
        /// Attached to the form and to each text box and combo box, so Enter from whichever control
        /// has focus runs the same save path.
        /// </summary>
        private void configureTool_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in any field acts like clicking the connect image.
            if (e.KeyCode == Keys.Return)
            {
                turnOffButton_Click(null, null);
            }
        }
    }
}

namespace VIDigger
{
    partial class Debug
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
            this.label1 = new System.Windows.Forms.Label();
            this.textSSHCheck = new System.Windows.Forms.TextBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnSshTests = new System.Windows.Forms.Button();
            this.btnStopShell = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textSshInput = new System.Windows.Forms.TextBox();
            this.btnSSHTest = new System.Windows.Forms.Button();
            this.btnSendSshCmd = new System.Windows.Forms.Button();
            this.btnTest = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(87, 85);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 13);
            this.label1.TabIndex = 26;
            this.label1.Text = "SSH Check Output";
            // 
            // textSSHCheck
            // 
            this.textSSHCheck.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textSSHCheck.Location = new System.Drawing.Point(89, 101);
            this.textSSHCheck.Multiline = true;
            this.textSSHCheck.Name = "textSSHCheck";
            this.textSSHCheck.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textSSHCheck.Size = new System.Drawing.Size(684, 126);
            this.textSSHCheck.TabIndex = 27;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(87, 230);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(48, 13);
            this.lblStatus.TabIndex = 20;
            this.lblStatus.Text = "Console:";
            // 
            // btnSshTests
            // 
            this.btnSshTests.Location = new System.Drawing.Point(554, 522);
            this.btnSshTests.Name = "btnSshTests";
            this.btnSshTests.Size = new System.Drawing.Size(76, 20);
            this.btnSshTests.TabIndex = 24;
            this.btnSshTests.Text = "SSH Checks";
            this.btnSshTests.UseVisualStyleBackColor = true;
            // 
            // btnStopShell
            // 
            this.btnStopShell.Enabled = false;
            this.btnStopShell.Location = new System.Drawing.Point(482, 522);
            this.btnStopShell.Name = "btnStopShell";
            this.btnStopShell.Size = new System.Drawing.Size(66, 20);
            this.btnStopShell.TabIndex = 25;
            this.btnStopShell.Text = "Stop Shell";
            this.btnStopShell.UseVisualStyleBackColor = true;
            // 
            // textBox1
            // 
            this.textBox1.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(89, 246);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(684, 270);
            this.textBox1.TabIndex = 19;
            // 
            // textSshInput
            // 
            this.textSshInput.Enabled = false;
            this.textSshInput.Location = new System.Drawing.Point(90, 522);
            this.textSshInput.Name = "textSshInput";
            this.textSshInput.Size = new System.Drawing.Size(208, 20);
            this.textSshInput.TabIndex = 22;
            // 
            // btnSSHTest
            // 
            this.btnSSHTest.Location = new System.Drawing.Point(410, 522);
            this.btnSSHTest.Name = "btnSSHTest";
            this.btnSSHTest.Size = new System.Drawing.Size(66, 20);
            this.btnSSHTest.TabIndex = 21;
            this.btnSSHTest.Text = "Start Shell";
            this.btnSSHTest.UseVisualStyleBackColor = true;
            // 
            // btnSendSshCmd
            // 
            this.btnSendSshCmd.Enabled = false;
            this.btnSendSshCmd.Location = new System.Drawing.Point(304, 522);
            this.btnSendSshCmd.Name = "btnSendSshCmd";
            this.btnSendSshCmd.Size = new System.Drawing.Size(100, 20);
            this.btnSendSshCmd.TabIndex = 23;
            this.btnSendSshCmd.Text = "Send Cmd";
            this.btnSendSshCmd.UseVisualStyleBackColor = true;
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(636, 522);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(77, 20);
            this.btnTest.TabIndex = 18;
            this.btnTest.Text = "VIM Checks";
            this.btnTest.UseVisualStyleBackColor = true;
            // 
            // Debug
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(899, 702);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textSSHCheck);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnSshTests);
            this.Controls.Add(this.btnStopShell);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.textSshInput);
            this.Controls.Add(this.btnSSHTest);
            this.Controls.Add(this.btnSendSshCmd);
            this.Controls.Add(this.btnTest);
            this.Name = "Debug";
            this.Text = "Debug";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textSSHCheck;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnSshTests;
        private System.Windows.Forms.Button btnStopShell;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textSshInput;
        private System.Windows.Forms.Button btnSSHTest;
        private System.Windows.Forms.Button btnSendSshCmd;
        private System.Windows.Forms.Button btnTest;
    }
}

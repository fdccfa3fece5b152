/*
 * Runs configuration checks against one host from a debug window and writes the results to an HTML
 * report. The constructor stores the host credentials and attaches the button handlers. VIM checks
 * run on a thread-pool thread. The SSH shell streams output through a reader whose events feed the
 * two text boxes, and its checks finish when the reader raises ChecksFinished. Both paths end in
 * WriteReport, which merges new packages into _packages under a lock. Every control update from a
 * background thread goes through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace VIDigger
{
	public partial class Debug : Form
        {
		private string _host;
		private string _username;
		private string _password;
		private CheckConfig _checkConfig;
		private SSHManager _sshManager;
		private SSHReader _sshReader;
		private SSHCheckManager _sshCheckManager;
		// The newest package of each check run so far; each report holds them all.
		private List<DocPackage> _packages = new List<DocPackage>();

		public Debug()
		{
			// Builds the controls; shell input, Send Cmd and Stop Shell start disabled.
			InitializeComponent();
		}

		public Debug(string host, string username, string password, CheckConfig checkConfig) : this()
		{
			_host = host;
			_username = username;
			_password = password;
			_checkConfig = checkConfig;
			Text = "VIDigger - " + host;

			btnTest.Click += btnTest_Click;
			btnSSHTest.Click += btnSSHTest_Click;
			btnSendSshCmd.Click += btnSendSshCmd_Click;
			btnStopShell.Click += btnStopShell_Click;
			btnSshTests.Click += btnSshTests_Click;
		}

		// Text from any thread goes to the console box on the UI thread.
		private void WriteConsole(string text)
		{
			BeginInvoke((MethodInvoker)delegate { textBox1.AppendText(text); });
		}

		private void WriteCheckOutput(string text)
		{
			BeginInvoke((MethodInvoker)delegate { textSSHCheck.AppendText(text); });
		}

		private void btnTest_Click(object sender, EventArgs e)
		{
			// The button stays disabled until the worker re-enables it, so two VIM runs cannot
			// overlap.
			btnTest.Enabled = false;
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					VIMEngine engine = new VIMEngine(_host, _username, _password);
					VIMEngine.ConnectStatus status = engine.Start();
					WriteConsole("VIM connect to " + _host + ": " + status + "\r\n");
					if (status == VIMEngine.ConnectStatus.ConnectSuccess)
					{
						VIMCheckManager manager = new VIMCheckManager(true, engine.Service);
						manager.CheckConfig = _checkConfig;
						manager.CheckFinished += delegate(object s, EventArgs args)
						{
							WriteConsole("VIM check finished: " + ((CheckFinishedEventArgs)args).CheckName + "\r\n");
						};
						// BeginChecks runs before ProcessCheckResults on the same worker thread,
						// so results are read only after the checks have run.
						manager.BeginChecks();
						WriteReport(manager.ProcessCheckResults());
					}
				}
				catch (Exception ex)
				{
					ViLog.Instance.Log(ex.ToString(), BitFactory.Logging.LogSeverity.Error);
					WriteConsole("VIM checks failed: " + ex.Message + "\r\n");
				}
				// This runs after success, after a failed connect status and after a caught
				// exception, so the button always comes back.
				BeginInvoke((MethodInvoker)delegate { btnTest.Enabled = true; });
			});
		}

		private void btnSSHTest_Click(object sender, EventArgs e)
		{
			try
			{
				_sshManager = new SSHManager();
				_sshManager.Host = _host;
				_sshManager.Username = _username;
				_sshManager.Password = _password;
				_sshManager.Start();
			}
			catch (Exception ex)
			{
				ViLog.Instance.Log(ex.ToString(), BitFactory.Logging.LogSeverity.Error);
				WriteConsole("Shell to " + _host + " failed: " + ex.Message + "\r\n");
				// Returning here leaves the buttons unchanged and creates no reader, so the user
				// can press the button again to retry.
				return;
			}
			_sshReader = new SSHReader(_sshManager);
			// The terminal ends lines with "\r\n" and redraws with a lone "\r"; the box shows lines.
			_sshReader.SessionRead += delegate(string text) { WriteConsole(text.Replace("\r", "").Replace("\n", "\r\n")); };
			_sshReader.CheckOutput += WriteCheckOutput;
			_sshReader.ChecksFinished += sshReader_ChecksFinished;
			_sshReader.Start();
			SetShellStarted(true);
		}

		private void btnSendSshCmd_Click(object sender, EventArgs e)
		{
			if (!ShellConnected()) return;
			// The trailing "\r" acts as Enter for the remote shell, and Flush sends the command
			// without waiting for more input.
			_sshManager.Send(textSshInput.Text + "\r");
			_sshManager.Shell.IO.Flush();
			textSshInput.Clear();
		}

		private void btnStopShell_Click(object sender, EventArgs e)
		{
			// This button is enabled only after SetShellStarted(true), so _sshManager has been set
			// by the time it is clicked.
			_sshManager.Stop();
			SetShellStarted(false);
			WriteConsole("\r\nShell stopped.\r\n");
		}

		private void SetShellStarted(bool started)
		{
			btnSSHTest.Enabled = !started;
			textSshInput.Enabled = started;
			btnSendSshCmd.Enabled = started;
			btnStopShell.Enabled = started;
		}

		// Whether a shell is open; if not, the console says so.
		private bool ShellConnected()
		{
			if (_sshManager != null && _sshManager.Connected) return true;
			WriteConsole("Start the shell first.\r\n");
			return false;
		}

		private void btnSshTests_Click(object sender, EventArgs e)
		{
			if (!ShellConnected()) return;
			// This is re-enabled only in sshReader_ChecksFinished, so a run that never reports
			// back leaves it disabled.
			btnSshTests.Enabled = false;
			_sshCheckManager = new SSHCheckManager(true, _sshReader, _sshManager);
			_sshCheckManager.CheckConfig = _checkConfig;
			ThreadPool.QueueUserWorkItem(delegate { _sshCheckManager.BeginChecks(); });
		}

		// Raised on the reader's thread once the last line of BeginChecks comes back.
		private void sshReader_ChecksFinished(object sender, EventArgs e)
		{
			// The reader can raise ChecksFinished when this form has no run in progress, so the
			// event is ignored while _sshCheckManager is null. It is set back to null below.
			if (_sshCheckManager == null) return;
			try
			{
				WriteReport(_sshCheckManager.ChecksFinished());
			}
			catch (Exception ex)
			{
				ViLog.Instance.Log(ex.ToString(), BitFactory.Logging.LogSeverity.Error);
				WriteConsole("SSH checks failed: " + ex.Message + "\r\n");
			}
			_sshCheckManager = null;
			BeginInvoke((MethodInvoker)delegate { btnSshTests.Enabled = true; });
		}

		private void WriteReport(List<DocPackage> packages)
		{
			// The VIM worker and the SSH reader thread can both call this method, so the shared
			// list is guarded.
			lock (_packages)
			{
				// This drops any old package that holds an id found in a new package. If a new
				// package carries "vmisolation_copy", the earlier package with that id is
				// replaced.
				_packages.RemoveAll(delegate(DocPackage old)
				{
					return packages.Exists(delegate(DocPackage p) { return p.Ids.Exists(old.HasId); });
				});
				_packages.AddRange(packages);
				Report report = new Report();
				report.LoadChecksXml();
				// The path is relative, so the file lands in the current working directory and is
				// overwritten on each run.
				File.WriteAllText("report.html", report.GenerateFinalReport(_host, _packages));
			}
			WriteConsole("Report written to " + Path.GetFullPath("report.html") + "\r\n");
		}
        }
}

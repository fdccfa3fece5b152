using System;
using System.Text;
using System.Threading;

namespace VIDigger
{
    /// <summary>
    /// Reads the shell of an SSHManager on its own thread and keeps the whole session text, which
    /// the SSH checks slice between their marker lines. Its events are raised on that thread.
    /// </summary>
    public class SSHReader
    {
        private const string ChecksFinishedMarker = ".vidigger.checks.finished";

        private SSHManager _manager;
        private StringBuilder _session = new StringBuilder();
        private readonly object _lock = new object();
        // Where the next search for the finish marker starts, so each run is noticed once.
        private int _scanned = 0;

        public delegate void TextEventHandler(string text);

        /// <summary>
        /// The raw session text, as it comes.
        /// </summary>
        public event TextEventHandler SessionRead;

        /// <summary>
        /// What the checks write while they process their results.
        /// </summary>
        public event TextEventHandler CheckOutput;

        /// <summary>
        /// Raised once the line that SSHCheckManager.BeginChecks sends last comes back.
        /// </summary>
        public event EventHandler ChecksFinished;

        public SSHReader(SSHManager manager)
        {
            _manager = manager;
        }

        public string SessionBuffer
        {
            get
            {
                lock (_lock)
                {
                    return _session.ToString();
                }
            }
        }

        public void WriteToSSHCheck(string text)
        {
            if (CheckOutput != null) CheckOutput(text);
        }

        public void Start()
        {
            Thread thread = new Thread(ReadShell);
            thread.IsBackground = true;
            thread.Start();
        }

        private void ReadShell()
        {
            try
            {
                byte[] data;
                while ((data = _manager.GetNextData()) != null)
                {
                    string text = Encoding.ASCII.GetString(data).TrimEnd('\0');
                    bool finished;
                    lock (_lock)
                    {
                        _session.Append(text);
                        int pos = _session.ToString(_scanned, _session.Length - _scanned).IndexOf(ChecksFinishedMarker);
                        finished = pos >= 0;
                        _scanned = finished ? _scanned + pos + ChecksFinishedMarker.Length : Math.Max(_scanned, _session.Length - ChecksFinishedMarker.Length);
                    }
                    if (text.Length > 0 && SessionRead != null) SessionRead(text);
                    if (finished && ChecksFinished != null) ChecksFinished(this, EventArgs.Empty);
                }
            }
            catch (Exception e)
            {
                ViLog.Instance.Log("[SSHReader] shell closed: " + e.Message);
            }
        }
    }
}

using System;
using System.IO;
using BitFactory.Logging;

namespace VIDigger
{
    /// <summary>
    /// The program's log, VIDigger.log in the current directory. Checks log from the worker threads
    /// as well as the form, so each line is written under a lock.
    /// </summary>
    public class ViLog
    {
        private static ViLog _instance = new ViLog();
        private readonly object _lock = new object();
        private StreamWriter _writer;

        private ViLog()
        {
            _writer = new StreamWriter("VIDigger.log", true);
            _writer.AutoFlush = true;
        }

        public static ViLog Instance
        {
            get { return _instance; }
        }

        public void Log(string message)
        {
            Log(message, LogSeverity.Info);
        }

        public void Log(string message, LogSeverity severity)
        {
            lock (_lock)
            {
                _writer.WriteLine("{0} [{1}] {2}", DateTime.Now, severity, message);
            }
        }
    }
}

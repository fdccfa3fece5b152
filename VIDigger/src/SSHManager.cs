/*
 * Holds the login details for one SSH host and wraps a SharpSsh SshShell. Start must be called
 * after Host, Username and Password are set. Send, GetNextLine, GetNextData, Stop and Shell all
 * depend on the shell that Start creates.
 */
using System.Text;
using Tamir.SharpSsh;

namespace VIDigger
{
    public class SSHManager
    {
        private SshShell _shell;
        private string _username;
        private string _password;
        private string _host;

        public SSHManager()
        {
        }

        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// Open the SSH shell to the host
        /// </summary>
        public void Start()
        {
            _shell = new SshShell(_host, _username, _password);
            _shell.Connect();
        }

        public bool Connected
        {
            get
            {
                // Returns false before Start has been called.
                if (_shell != null) return _shell.Connected;
                return false;
            }
        }

        /// <summary>
        /// Write the text to the shell as ASCII
        /// </summary>
        public void Send(string s)
        {
            // Writes are dropped without error when the shell is not connected.
            if (_shell.Connected)
            {
                ASCIIEncoding encoding = new ASCIIEncoding();
                _shell.Write(encoding.GetBytes(s));
            }
        }

        public string GetNextLine()
        {
            // Expect treats "[\n]" as a regular expression, so this waits until a newline arrives
            // and returns the text read up to it.
            return _shell.Expect("[\n]");
        }

        public byte[] GetNextData()
        {
            // Returns null when not connected. Otherwise it returns a 1024-byte buffer, but the
            // count of bytes actually read is not returned, so unfilled positions stay zero.
            byte[] buffer = null;
            if (_shell.Connected)
            {
                buffer = new byte[1024];
                _shell.IO.Read(buffer, 0, buffer.Length);
            }
            return buffer;
        }

        public void Stop()
        {
            if (_shell.Connected)
            {
                _shell.Close();
            }
        }

        public SshShell Shell
        {
            get { return _shell; }
        }
    }
}

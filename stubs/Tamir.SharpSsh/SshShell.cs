// Stand-in for SharpSSH's Tamir.SharpSsh.SshShell, which no package registry serves: an
// interactive shell over SSH with the members VIDigger calls. The SSH work is handed on to the
// SSH.NET package.
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Renci.SshNet;

namespace Tamir.SharpSsh
{
    public class SshShell
    {
        private SshClient _client;
        private ShellStream _stream;
        private ShellIO _io;

        public SshShell(string host, string user, string password)
        {
            _client = new SshClient(host, user, password);
        }

        /// <summary>
        /// Logs in and opens a shell on a terminal, so the shell echoes what is written to it.
        /// </summary>
        public void Connect()
        {
            _client.Connect();
            _stream = _client.CreateShellStream("vt100", 80, 24, 800, 600, 4096);
            _io = new ShellIO(this);
        }

        /// <summary>
        /// Whether the shell is still open. Once the server closes the shell, SSH.NET 2020.0.2
        /// disposes the stream, which drops its channel; it tells that nowhere public.
        /// </summary>
        public bool Connected
        {
            get { return _stream != null && _client.IsConnected && StreamChannel.GetValue(_stream) != null; }
        }

        private static readonly FieldInfo StreamChannel = typeof(ShellStream).GetField("_channel", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Buffers the data; IO.Flush sends it.
        /// </summary>
        public void Write(byte[] data)
        {
            _stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Reads the shell's output up to and including the first match of the pattern.
        /// </summary>
        public string Expect(string pattern)
        {
            return _stream.Expect(new Regex(pattern));
        }

        public Stream IO
        {
            get { return _io; }
        }

        public void Close()
        {
            _stream.Close();
            _client.Disconnect();
        }

        /// <summary>
        /// The shell as a stream whose Read waits for output, as a network stream does, and
        /// returns 0 once the connection is gone.
        /// </summary>
        private class ShellIO : Stream
        {
            private SshShell _shell;
            private AutoResetEvent _dataReceived = new AutoResetEvent(false);

            public ShellIO(SshShell shell)
            {
                _shell = shell;
                _shell._stream.DataReceived += delegate { _dataReceived.Set(); };
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int read;
                while ((read = _shell._stream.Read(buffer, offset, count)) == 0 && _shell.Connected)
                {
                    _dataReceived.WaitOne(100);
                }
                return read;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _shell._stream.Write(buffer, offset, count);
            }

            public override void Flush()
            {
                _shell._stream.Flush();
            }

            public override bool CanRead { get { return true; } }
            public override bool CanWrite { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }
    }
}

/*
 * Audits the mode, owner and group of a fixed list of host log files over an SSH shell.
 * PerformCheck sends the listing command between two touch commands, and the text of those
 * commands serves as started and finished markers in the shell output. ProcessResults later takes
 * the text between the last copies of those markers in the reader's session buffer and parses one
 * ls line per file. A file that is not owned by root:root with mode -rw------- or -rw-r--r-- is
 * collected into the report.
 */
using System;
using System.Text;
using VimApi;
using BitFactory.Logging;

namespace VIDigger.Checks
{
    class SSHFilePermsGeneral : SSHCheck
    {

        /// <summary>
        /// Set as soon as any file fails and never cleared, so it stays true for later
        /// ProcessResults calls on the same object.
        /// </summary>
        private bool _filePermsBad = false;

        public SSHFilePermsGeneral(SSHManager sshManager, SSHReader sshReader)
            : base(sshManager, sshReader)
        {
            Name = "sshfileperms";
            DisplayName = "General File Permissions Auditing";
            // For each path, ls -lL follows symlinks, errors for missing files are discarded, and
            // awk keeps mode, owner, group and name; the trailing carriage return submits the line
            // to the shell.
            ShellCmd = "for file in /var/log/vmkwarning /var/log/vmksummary /var/log/vmkwarning /var/log/vmksummary /var/log/vmksummary.txt /var/log/vmware/hostd.log "
                + " /var/log/messages /var/log/secure /var/log/vmware/webAccess/objectMonitor.log "
                + " /var/log/vmware/webAccess/proxy.log "
                + " /var/log/vmware/webAccess/timer.log "
                + " /var/log/vmware/webAccess/unitTest.log "
                + " /var/log/vmware/webAccess/updateThread.log "
                + " /var/log/vmware/webAccess/viewhelper.log; do /bin/ls -lL $file 2>/dev/null | awk '{print $1, $3, $4, $9}'; done \r";
        }

        public override void PerformCheck()
        {

            _sshManager.Send("touch .vidigger.started." + Name + "\r");
            _sshManager.Send(ShellCmd);
            _sshManager.Send("touch .vidigger.finished." + Name + "\r");
            // Flushing pushes the three queued commands out; the output is read later from the
            // session buffer, not here.
            _sshManager.Shell.IO.Flush();
        }

        public override DocPackage ProcessResults()
        {
            DocPackage doc = new DocPackage();
            doc.AddId(Name);

            // look inside the last chunk of session buffer
            string lastReadBuffer = Reader.SessionBuffer;
            bool found = false;

            // Temporary logging
            _sshReader.WriteToSSHCheck("[" + DisplayName + "] -- Test");

            System.Text.StringBuilder badPerms = new System.Text.StringBuilder();

            if (lastReadBuffer != null && lastReadBuffer.Length > 0)
            {
                // Split with no arguments breaks on any whitespace, so this loop scans single
                // tokens for the finished marker.
                string[] lastLines = lastReadBuffer.Split();

                for (int i = 0; i < lastLines.Length; i++)
                {
                    string lastLine = lastLines[i];

                    // found makes this block run only once, even if several tokens hold the
                    // marker.
                    if (lastLine.Contains("vidigger.finished." + Name) && found == false)
                    {
                        // Both searches use LastIndexOf so the newest run in the buffer is parsed;
                        // the slice starts at the started marker and stops just before the
                        // finished one.
                        int startPos = lastReadBuffer.LastIndexOf("vidigger.started." + Name);
                        int stopPos = lastReadBuffer.LastIndexOf("vidigger.finished." + Name);
                        found = true;
                        int subStrLength = stopPos - startPos;
                        // Without the started marker before the finished one there is nothing to read.
                        if (startPos < 0 || subStrLength < 0)
                            break;
                        string data = lastReadBuffer.Substring(startPos, subStrLength);
                        string[] dataLines = data.Split('\r');

                        for (int j = 0; j < dataLines.Length; j++)
                        {
                            string dataLineTrimmed = dataLines[j].Trim();
                            // The pattern is unanchored, so a 10-character mode such as -rw-r--r--
                            // matches through its last nine characters and the space after them.
                            System.Text.RegularExpressions.Regex gotline = new System.Text.RegularExpressions.Regex("[rwx\\-]{9}[ ].*[ ].*");
                            
                            if (gotline.IsMatch(dataLineTrimmed))
                            {
                                string[] splits = dataLineTrimmed.Split(' ');
                                // The four fields are mode, owner, group and path; for example
                                // '-rw-r--r-- root root /var/log/messages' passes, while
                                // '-rw-rw-r-- root adm /var/log/secure' is appended to badPerms.
                                if (splits.Length == 4)
                                {
                                    // Perms to check against: '-rw-------', '-rw-r--r--'
                                    if ((splits[0] == "-rw-------" || splits[0] == "-rw-r--r--") &&  (splits[1].CompareTo("root") == 0 && splits[2].CompareTo("root") == 0))
                                    {
                                        ViLog.Instance.Log("[fileperms] " + splits[3] + " passed <br />");
                                    }
                                    else
                                    {
                                        _filePermsBad = true;
                                        badPerms.Append(dataLineTrimmed + "\r\n<br />");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // When every file passed, or the markers were never found, nothing is added and the
            // package holds only its id.
            if (_filePermsBad)
            {
                doc.AddVar("desc", "perms", badPerms.ToString());
                doc.AddVar("desc", "null", "null");
            }
            return doc;
        }

    }
}

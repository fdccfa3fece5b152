/*
 * Checks that the GRUB configuration file on the host has mode -rw------- and is owned by
 * root:root. PerformCheck sends an ls of the file between touch commands whose text marks the
 * start and end of the output. ProcessResults finds the newest pair of markers in the session
 * buffer and reads the three-field listing between them. It adds a perms variable only when the
 * file fails, and it writes progress and outcome to the reader's check log.
 */
using System;
using VimApi;
using BitFactory.Logging;

namespace VIDigger.Checks
{
    class SSHGrubPerms : SSHCheck
    {

        public SSHGrubPerms(SSHManager sshManager, SSHReader sshReader) : base(sshManager, sshReader)
        {
            Name = "grubperms";
            DisplayName = "Grub Permissions";
            // awk prints mode, owner and group; a missing file prints nothing because errors go to
            // /dev/null, and the report then holds only its id.
            ShellCmd = "/bin/ls -lL /etc/grub.conf 2>/dev/null | /bin/awk '{print $1, $3, $4}'\r";
        }


        public override void PerformCheck()
        {
            ViLog.Instance.Log("Check: " + Name + " executing.");

            // send check markers
            _sshManager.Send("touch .vidigger.started.grubperms\r");
            _sshManager.Send(ShellCmd);
            // The marker text here is written out literally and must match the literal strings
            // searched for in ProcessResults, since this class does not build them from Name.
            _sshManager.Send("touch .vidigger.finished.grubperms\r");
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
            _sshReader.WriteToSSHCheck("[GrubPermCheck] -- Test");

            if (lastReadBuffer != null && lastReadBuffer.Length > 0)
            {
                string[] lastLines = lastReadBuffer.Split();

                for (int i = 0; i < lastLines.Length; i++)
                {
                    string lastLine = lastLines[i];

                    // Tokens come from a whitespace split; found limits parsing to the first token
                    // that holds the finished marker.
                    if (lastLine.Contains("vidigger.finished.grubperms") && found == false)
                    {
                        int startPos = lastReadBuffer.LastIndexOf("vidigger.started.grubperms");
                        int stopPos = lastReadBuffer.LastIndexOf("vidigger.finished.grubperms");
                        found = true;
                        int subStrLength = stopPos - startPos;

                        // The started marker must be there, and its text must come before the
                        // finished marker text.
                        if (startPos >= 0 && subStrLength > 0)
                        {
                            string data = lastReadBuffer.Substring(startPos, subStrLength);
                            string[] dataLines = data.Split('\r');

                            foreach (string dataLine in dataLines)
                            {
                                string dataLineTrimmed = dataLine.Trim();
                                // The pattern is unanchored, so a mode such as -rw------- matches
                                // through its last nine characters and the space after them.
                                System.Text.RegularExpressions.Regex gotline = new System.Text.RegularExpressions.Regex("[rwx\\-]{9}[ ].*[ ].*");

                                if (gotline.IsMatch(dataLineTrimmed))
                                {
                                    string[] splits = dataLineTrimmed.Split(' ');
                                    // Lines that split into any other number of fields are
                                    // ignored, including ones with more than one space between
                                    // fields.
                                    if (splits.Length == 3)
                                    {
                                        _sshReader.WriteToSSHCheck("[GrubPermCheck] -- Perms: '" + splits[0] + "' Owner: '" + splits[1] + "' Group: '" + splits[2] + "'\r\n");

                                        // If the permissions are not correct, write results out to the report
                                        if (splits[0] != "-rw-------" || (splits[1].CompareTo("root") != 0 || splits[2].CompareTo("root") != 0))
                                        {
                                            doc.AddVar("desc", "perms", splits[0]);

                                        }
                                        // Otherwise the check has passed
                                        else
                                        {

                                            _sshReader.WriteToSSHCheck("[GrubPermCheck] Check Status: passed\r\n");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return doc;
        }

        /// <summary>
        /// Returns an empty string, so printing the check shows nothing.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

    }
}

/*
 * Reports whether /etc/modules.conf on the host has an uncommented usb-controller entry.
 * PerformCheck sends an awk command between touch commands that mark its output. ProcessResults
 * then looks between the newest markers in the session buffer for a line reading ENABLED.
 */
using System;
using VimApi;
using BitFactory.Logging;

namespace VIDigger.Checks
{
    class SSHUSBAuto : SSHCheck
    {
        /// <summary>
        /// Never reset, so once set it stays true for later ProcessResults calls.
        /// </summary>
        private bool _usbAutoMountEnabled = false;

        public SSHUSBAuto(SSHManager sshManager, SSHReader sshReader)
            : base(sshManager, sshReader)
        {
            Name = "sshusbauto";
            DisplayName = "USB Device Auto Mounting";
            // awk prints ENABLED for each line whose first field has no '#' and whose second field
            // contains usb-controller; for example 'alias usb-controller usb-uhci' prints it once.
            ShellCmd = "awk '$1 !~ /#/ && $2 ~ /usb-controller/ { print \"ENABLED\" }' /etc/modules.conf\r";
        }

        public override void PerformCheck()
        {

            _sshManager.Send("touch .vidigger.started." + Name + "\r");
            _sshManager.Send(ShellCmd);
            _sshManager.Send("touch .vidigger.finished." + Name + "\r");
            _sshManager.Shell.IO.Flush(); // forces client data out over the shell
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

            if (lastReadBuffer != null && lastReadBuffer.Length > 0)
            {
                string[] lastLines = lastReadBuffer.Split();

                for (int i = 0; i < lastLines.Length; i++)
                {
                    string lastLine = lastLines[i];
                    // found stops this block from running again for later tokens that hold the
                    // marker.
                    if (lastLine.Contains("vidigger.finished." + Name) && found == false)
                    {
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
                            // A single ENABLED line is enough; nothing is kept about which entry
                            // matched.
                            if (dataLines[j].Trim().CompareTo("ENABLED") == 0)
                            {
                                _usbAutoMountEnabled = true;
                            }
                        }
                    }
                }
            }

            // With auto mounting off, the package holds only its id.
            if (_usbAutoMountEnabled)
                doc.AddVar("desc", "null", "null");

            return doc;
        }

    }
}

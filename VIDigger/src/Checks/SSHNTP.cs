using System;

namespace VIDigger.Checks
{
    /// <summary>
    /// Checks whether ntp.conf names a time server.
    /// </summary>
    class SSHNTP : SSHCheck
    {
        public SSHNTP(SSHManager sshManager, SSHReader sshReader)
            : base(sshManager, sshReader)
        {
            this.Name = "sshntp";
            this.DisplayName = "SSH NTP Configuration";

            // wc -c prints the byte count of the server lines, so 0 means no time server.
            this.ShellCmd = "grep -i '^server' /etc/ntp.conf | wc -c\r";
        }

        private bool _ntpServerSet = false;

        public override DocPackage ProcessResults()
        {
            DocPackage retPackage = new DocPackage();
            retPackage.AddId(this.Name);

            string buffer = Reader.SessionBuffer;

            this._sshReader.WriteToSSHCheck(
                String.Format("[{0}] -- processing \r\n", this.DisplayName)
            );

            int startedPos = buffer.LastIndexOf(String.Format("vidigger.started.{0}", this.Name));
            int finishedPos = buffer.LastIndexOf(String.Format("vidigger.finished.{0}", this.Name));
            if (startedPos >= 0 && finishedPos > startedPos)
            {
                string[] lines = buffer.Substring(startedPos, finishedPos - startedPos).Split('\r', '\n');
                foreach (string line in lines)
                {
                    // Only a line made entirely of digits is the count; the last one decides.
                    if (System.Text.RegularExpressions.Regex.IsMatch(line.Trim(), "^[0-9]+$"))
                    {
                        _ntpServerSet = Int32.Parse(line.Trim()) > 0;
                    }
                }
                // no time server
                if (!this._ntpServerSet)
                    retPackage.AddVar("desc", "affected", "ESX Host");

                ViLog.Instance.Log(
                    String.Format("[{0}]: _ntpServerSet = {1}", Name, _ntpServerSet)
                    );
            }

            return retPackage;
        }
    }
}

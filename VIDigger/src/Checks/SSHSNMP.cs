using System;

namespace VIDigger.Checks
{
    /// <summary>
    /// Checks snmpd.conf for the default community strings "public" and "private".
    /// </summary>
    class SSHSNMP : SSHCheck
    {
        private bool _defaultCommunity = false;

        public SSHSNMP(SSHManager sshManager, SSHReader sshReader)
            : base(sshManager, sshReader)
        {
            Name = "sshsnmp";
            DisplayName = "SNMP Default Community";
            // Prints ENABLED once per uncommented community line that grants public or private.
            ShellCmd = "awk '$1 !~ /#/ && $1 ~ /community/ && $2 ~ /^(public|private)$/ { print \"ENABLED\" }' /etc/snmp/snmpd.conf\r";
        }

        public override DocPackage ProcessResults()
        {
            DocPackage doc = new DocPackage();
            doc.AddId(Name);

            string buffer = Reader.SessionBuffer;

            _sshReader.WriteToSSHCheck("[" + DisplayName + "] -- processing\r\n");

            int startPos = buffer.LastIndexOf("vidigger.started." + Name);
            int stopPos = buffer.LastIndexOf("vidigger.finished." + Name);
            if (startPos >= 0 && stopPos > startPos)
            {
                string[] dataLines = buffer.Substring(startPos, stopPos - startPos).Split('\r');
                for (int j = 0; j < dataLines.Length; j++)
                {
                    if (dataLines[j].Trim().CompareTo("ENABLED") == 0)
                    {
                        _defaultCommunity = true;
                    }
                }
            }

            // The "null" variable marks a finding. Without it the report carries only the id.
            if (_defaultCommunity)
                doc.AddVar("desc", "null", "null");

            return doc;
        }
    }
}

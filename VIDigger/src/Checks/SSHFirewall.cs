/*
 * Reads the host firewall query output from the SSH session buffer and reports each opened-port
 * line. ProcessResults slices the text between the last started and finished markers for this
 * check and keeps the part after the 'Opened ports:' heading. From that part it records each line
 * containing ' port ' and notes whether outbound UDP 514 is among them. The list and the syslog
 * flag stay on the object behind the UnknownFwRules and SyslogClientPermitted properties.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VimApi;
using BitFactory.Logging;

namespace VIDigger.Checks
{
    class SSHFirewall : SSHCheck
    {

        /// <summary>
        /// Stays null until a marker block is found; after that it holds every normalized port
        /// line, with no known services filtered out.
        /// </summary>
        private List<string> _unknownFwRules;
        /// <summary>
        /// Set by the first matching line and never cleared on later calls.
        /// </summary>
        private bool _syslogPortOpen = false;
        public List<string> UnknownFwRules { get { return _unknownFwRules; } }
        public bool SyslogClientPermitted { get { return _syslogPortOpen; } }

        public SSHFirewall(SSHManager sshManager, SSHReader sshReader)
            : base(sshManager, sshReader)
        {
            Name = "sshfirewall";
            DisplayName = "SSH Firewall Check (Unknown Services)";
            // The query switch makes esxcfg-firewall print its current rules; the carriage return
            // submits the line.
            ShellCmd = "esxcfg-firewall -q\r";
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

                    // found keeps the slice from being parsed more than once when several tokens
                    // carry the marker.
                    if (lastLine.Contains("vidigger.finished." + Name) && found == false)
                    {
                        int startPos = lastReadBuffer.LastIndexOf("vidigger.started." + Name);
                        int stopPos = lastReadBuffer.LastIndexOf("vidigger.finished." + Name);
                        found = true;
                        int subStrLength = stopPos - startPos;
                        // Without the started marker before the finished one there is nothing to read.
                        if (startPos < 0 || subStrLength < 0)
                            break;

                        string readData = lastReadBuffer.Substring(startPos, subStrLength);
                        // Only the part from "Opened ports:" onward is parsed, so earlier output
                        // lines are ignored. Output without that heading lists no open ports.
                        int openedPos = readData.IndexOf("Opened ports:");
                        string data = (openedPos >= 0) ? readData.Substring(openedPos) : "";

                        // loop through result lines
                        string[] dataLines = data.Split('\r', '\n');
                        List<string> unknownServices = new List<string>();

                        for (int j = 0; j < dataLines.Length; j++)
                        {
                            if (dataLines[j].Trim().Contains(" port "))
                                unknownServices.Add(System.Text.RegularExpressions.Regex.Replace(dataLines[j].Trim(), "[ ]+", " "));
                        }

                        // test for syslog exception
                        foreach (string line in unknownServices)
                        {
                            if (line.Contains("port 514 udp.out"))
                                _syslogPortOpen = true;
                        }

                        // Replaces any list left from an earlier call.
                        _unknownFwRules = unknownServices;
                    }
                }
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder("");
            // With no marker block, unknownRules is still added, as an empty string.
            if (_unknownFwRules != null)
            {
                foreach (String unknownservice in _unknownFwRules)
                {
                    ViLog.Instance.Log("SSH Firewall: unknown service: " + unknownservice);
                    sb.Append("(" + unknownservice + ")<br /> ");
                }
            }

            doc.AddVar("desc", "unknownRules", sb.ToString());
            ViLog.Instance.Log("SSH Firewall: syslog port open = " + _syslogPortOpen);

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

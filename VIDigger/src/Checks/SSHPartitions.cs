/*
 * Tests whether /home, /root and /var/log are on filesystems of their own rather than on the one
 * holding /. A single shell line compares the device that df reports for each path with the device
 * for / and prints a fail word when the two match. PerformCheck sends that line between touch
 * commands that mark the output. ProcessResults reads the lines between the newest markers and
 * sets a description variable per path: a list item when the path fails, and an empty string when
 * it does not.
 */
using System;
using VimApi;
using BitFactory.Logging;

namespace VIDigger.Checks
{
    class SSHPartitions : SSHCheck
    {
        /// <summary>
        /// The three flags are set by ProcessResults and never cleared, so a failure found once
        /// stays set on later calls.
        /// </summary>
        private bool _rootPartFail = false;
        private bool _homePartFail = false;
        private bool _varlogPartFail = false;


        public SSHPartitions(SSHManager sshManager, SSHReader sshReader)
            : base(sshManager, sshReader)
        {
            Name = "sshpart";
            DisplayName = "Partition Configuration Check";
            // Each part takes the first column of the last df line for the path and for /, joins
            // the two with a comma, and has awk print, say, 'home fail' when both devices are
            // equal.
            ShellCmd = "A=`df /home | awk '{print $1}' | tail -n1`; B=`df / | awk '{print $1}' | tail -n1`; echo $A,$B | awk -F, '$1 == $2 {print \"home fail\"}';A=`df /root | awk '{print $1}' | tail -n1`; B=`df / | awk '{print $1}' | tail -n1`; echo $A,$B | awk -F, '$1 == $2 {print \"root fail\"}';A=`df /var/log | awk '{print $1}' | tail -n1`; B=`df / | awk '{print $1}' | tail -n1`; echo $A,$B | awk -F, '$1 == $2 {print \"varlog fail\"}';\r";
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
            _sshReader.WriteToSSHCheck("[" + DisplayName + "] -- Test");

            if (lastReadBuffer != null && lastReadBuffer.Length > 0)
            {
                string[] lastLines = lastReadBuffer.Split();

                int lastLinesCount;
                for (lastLinesCount = 0; lastLinesCount < lastLines.Length; lastLinesCount++)
                {
                    string lastLine = lastLines[lastLinesCount];

                    if (lastLine.Contains("vidigger.finished." + Name) && found == false)
                    {
                        // LastIndexOf picks the newest run; the slice runs from the started marker
                        // up to, but not including, the finished one.
                        int startPos = lastReadBuffer.LastIndexOf("vidigger.started." + Name);
                        int stopPos = lastReadBuffer.LastIndexOf("vidigger.finished." + Name);
                        found = true;
                        int subStrLength = stopPos - startPos;
                        // Without the started marker before the finished one there is nothing to read.
                        if (startPos < 0 || subStrLength < 0)
                            break;

                        string data = lastReadBuffer.Substring(startPos, subStrLength);
                        string[] dataLines = data.Split('\r');

                        int dataLinesCount;
                        for (dataLinesCount = 0; dataLinesCount < dataLines.Length; dataLinesCount++)
                        {
                            // Each line is compared whole after trimming, so only the exact words
                            // printed by the shell command count.
                            if (dataLines[dataLinesCount].Trim().CompareTo("home fail") == 0)
                            {
                                _homePartFail = true;
                                doc.AddVar("desc", "homepart", "<li>/home</li>");
                            }

                            if (dataLines[dataLinesCount].Trim().CompareTo("root fail") == 0)
                            {
                                _rootPartFail = true;
                                doc.AddVar("desc", "rootpart", "<li>/root</li>");
                            }
                            if (dataLines[dataLinesCount].Trim().CompareTo("varlog fail") == 0)
                            {
                                _varlogPartFail = true;
                                doc.AddVar("desc", "varlogpart", "<li>/var/log</li>");
                            }

                            // Logs every line of the slice with its index, whether it matched or
                            // not.
                            ViLog.Instance.Log("[SSHPartitions] :" + (dataLinesCount) + " -- '" + (dataLines[dataLinesCount].Trim()) + "'");
                        }
                    }
                }
            }

            // A path whose flag is not set gets an empty string instead of a list item.
            if (!_homePartFail)
                doc.AddVar("desc", "homepart", "");
            if (!_rootPartFail)
                doc.AddVar("desc", "rootpart", "");
            if (!_varlogPartFail)
                doc.AddVar("desc", "varlogpart", "");
            // This extra variable is added only when at least one path has failed.
            if (_homePartFail || _rootPartFail || _varlogPartFail)
                doc.AddVar("desc", "null", "null");

            return doc;
        }

    }

}

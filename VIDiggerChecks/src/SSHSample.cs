/*
 * Checks the permissions, owner and group of /etc/grub.conf over SSH. The constructor sets the
 * shell command; ProcessResults later reads the session buffer and finds the output between this
 * check's started and finished markers. Each permission line there is compared with -rw-------
 * owned by root:root. A mismatch is recorded in the returned DocPackage as a desc variable, while
 * a match only sends a passed message to the SSH reader.
 */
using System;
using VIDigger;
using System.Text.RegularExpressions;

namespace VIDigger.Checks
{
    public class SSHSample : SSHCheck
    {
        public SSHSample(SSHManager sshManager, SSHReader sshReader)
            : base(sshManager, sshReader)
        {
            Name = "sshcheck_sample";
            DisplayName = "SSH Check Sample";
            // This line only gets the confuration file's permissions and display's it in a nice format
            ShellCmd = "/bin/ls -lL /etc/grub.conf 2>/dev/null | /bin/awk '{print $1, $3, $4}'\r";
        }

        public override DocPackage ProcessResults()
        {
            //Parse the Reader Buffer.
            DocPackage dp = new DocPackage();
            dp.AddId(Name);
            string buf = Reader.SessionBuffer;
            bool foundFile = false;
            _sshReader.WriteToSSHCheck("[SSH Sample] -- Test");
            if (buf != null && buf.Length > 0)
            {
                // An empty delimiter array makes Split break on whitespace, so each token is only
                // tested for the finish marker; the markers are then located in the full buffer.
                char[] tokDelims = new char[0];
                string[] lines = buf.Split(tokDelims);
                foreach (string line in lines)
                {
                    // foundFile limits the slice parsing to the first token carrying the finish
                    // marker, so repeated markers do not add duplicate variables.
                    if (line.Contains("vidigger.finished." + Name) == true && foundFile == false)
                    {
                        // Offsets are those of the last occurrence of each marker, so the slice
                        // starts with the start marker and excludes the finish marker.
                        int i = buf.LastIndexOf("vidigger.started." + Name);
                        int confEnd = buf.LastIndexOf("vidigger.finished." + Name);
                        foundFile = true;
                        int len = confEnd - i;
                        // With no start marker i is -1, and a start after the finish gives len <=
                        // 0; either case returns dp holding only its id.
                        if (i >= 0 && len > 0)
                        {
                            char[] tokDelim = new char[1];
                            tokDelim[0] = '\r';
                            string[] dataLines = buf.Substring(i, len).Split(tokDelim);
                            foreach (string dataLine in dataLines)
                            {
                                string dataLineTrimmed = dataLine.Trim();
                                // The pattern is unanchored, so the ten-character "-rw-------"
                                // still matches through its last nine characters followed by the
                                // two spaced fields.
                                Regex r = new Regex("[rwx\\-]{9}[ ].*[ ].*");
                                //Parse the lines found between the vidigger.started & vidigger.finished lines
                                if (r.IsMatch(dataLineTrimmed))
                                {
                                    char[] delim = new char[1];
                                    delim[0] = ' ';
                                    string[] lineSplit = dataLineTrimmed.Split(delim);
                                    // awk joins its three fields with single spaces, so a
                                    // well-formed line splits into exactly three parts; any other
                                    // count is skipped without a message.
                                    if (lineSplit.Length == 3)
                                    {
                                        _sshReader.WriteToSSHCheck("[GrubPermCheckSAMPLE] -- Perms: '" + lineSplit[0] + "' Owner: '" + lineSplit[1] + "' Group: '" + lineSplit[2] + "'\r\n");

                                        // For example "-rw-r--r-- root root" fails the permission
                                        // test, so "-rw-r--r--" is stored under desc/perms; a
                                        // wrong owner or group alone also stores the permission
                                        // string.
                                        if (lineSplit[0] == "-rw-------" && lineSplit[1].CompareTo("root") == 0 && lineSplit[2].CompareTo("root") == 0)
                                        {
                                            _sshReader.WriteToSSHCheck("[GrubPermCheckSAMPLE] Check Status: passed\r\n");
                                        }
                                        else
                                        {
                                            dp.AddVar("desc", "perms", lineSplit[0]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return dp;
        }
        public override string ToString()
        {
            return "";
        }
    }
}

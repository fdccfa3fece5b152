/*
 * Checks whether /etc/grub.conf has any line containing "password", in any letter case, by having
 * the shell count the characters of such lines with wc -c. PerformCheck sends that pipeline
 * between the started and finished touch markers. ProcessResults reads the SSHReader's session
 * buffer, takes the text between the last started and last finished markers, and parses the count.
 * When no password is found, the returned DocPackage gets an "affected" variable naming the ESX
 * host.
 */
using System;

namespace VIDigger.Checks
{
    class SSHGrubConf : SSHCheck
    {
        public SSHGrubConf(SSHManager sshManager, SSHReader sshReader)
            : base(sshManager, sshReader)
        {
            this.Name = "sshgrubconf";
            this.DisplayName = "SSH Grub Configuration";

            this.ShellCmd = "cat /etc/grub.conf | grep -i password | wc -c\r";
        }

        /// <summary>
        /// Kept across calls and changed only by a digit-only line, so a parse that finds no count
        /// keeps the previous value, which starts as false.
        /// </summary>
        private bool _grubPwSet = false;

        public override void PerformCheck()
        {

            _sshManager.Send(String.Format("touch .vidigger.started.{0}\r",Name));
            _sshManager.Send(_shellCmd);
            _sshManager.Send(String.Format("touch .vidigger.finished.{0}\r", Name));
            _sshManager.Shell.IO.Flush();

        }

        public override DocPackage ProcessResults()
        {

            DocPackage retPackage = new DocPackage();
            retPackage.AddId(this.Name);

            string buffer = Reader.SessionBuffer;

            bool finished = false;
            this._sshReader.WriteToSSHCheck(
                String.Format("[{0}] -- processing \r\n", this.DisplayName)
            );

            if (buffer != null && buffer.Length > 0)
            {
                
                // check for finished line
                string[] split = buffer.Split();
                // The finished flag limits the marker handling to the first token that contains
                // the finished marker.
                foreach (string s in split)
                {

                    // check to see final shell 'touch'
                    if (s.Contains(String.Format("vidigger.finished.{0}", this.Name)) && finished == false)
                    {
                        // find position of started
                        int startedPos = buffer.LastIndexOf(String.Format("vidigger.started.{0}", this.Name));
                        int finishedPos = buffer.LastIndexOf(String.Format("vidigger.finished.{0}", this.Name));

                        finished = true;
                        
                        //split buffer into lines, depending on platform - \r\n or \r...
                        int diff = finishedPos - startedPos;
                        // Without the started marker before the finished one there is nothing to read.
                        if (startedPos < 0 || diff < 0)
                            break;
                        string subStr = buffer.Substring(startedPos, diff);
                        // Splitting on both \r and \n leaves empty strings between \r\n pairs; the
                        // digit test below skips these, and it skips the echoed command line too.
                        string[] lines = subStr.Split('\r', '\n');
                        foreach (string line in lines)
                        {
                            int result = 0;
                            
                            // The last digit-only line wins: for example "  27" sets the flag true
                            // and "0" sets it false. A digit run beyond Int32 range makes
                            // Int32.Parse throw.
                            if (System.Text.RegularExpressions.Regex.IsMatch(line.Trim(),"^[0-9]+$"))
                            {
                                result = Int32.Parse(line.Trim());

                                if (result == 0)
                                    _grubPwSet = false;
                                else if(result > 0)
                                    _grubPwSet = true;
                            }
                            
                        }
                        // no grub password
                        if (!this._grubPwSet)
                            retPackage.AddVar(
                                "desc",
                                "affected",
                                "ESX Host"
                                );

                        ViLog.Instance.Log(
                            String.Format("[{0}]: _grubPwSet = {1}",Name,_grubPwSet)
                            );

                    }
                   
                }

            }

            return retPackage;
        }

        public override string ToString()
        {
            return "";
        }

    }
}

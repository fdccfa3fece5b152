/*
 * Checks whether the ESX host's SSL certificate at /etc/vmware/ssl/rui.crt still carries the
 * default self-signed issuer. PerformCheck sends the openssl command between the started and
 * finished touch markers. Later, ProcessResults reads the whole session buffer from the SSHReader,
 * cuts out the text between the last started and last finished marker, and looks for the issuer
 * line there. A match records that line in the returned DocPackage and sets the flag that
 * DefaultCertInstalled exposes.
 */
using System;

namespace VIDigger.Checks
{
    class SSHCert : SSHCheck
    {
        /// <summary>
        /// Only ever set to true and never reset, so once a run matches, the flag stays true for
        /// every later ProcessResults call on this instance.
        /// </summary>
        private bool _defaultCertInstalled = false;

        public SSHCert(SSHManager sshManager, SSHReader sshReader)
            : base(sshManager, sshReader)
        {
            this.Name = "sslcert";
            this.DisplayName = "SSL Certificate";

            this.ShellCmd = "openssl x509 -noout -in /etc/vmware/ssl/rui.crt -issuer\r";
        }


        public override void PerformCheck()
        {

            _sshManager.Send(String.Format("touch .vidigger.started.{0}\r",Name));
            _sshManager.Send(_shellCmd);
            _sshManager.Send(String.Format("touch .vidigger.finished.{0}\r", Name));
            _sshManager.Shell.IO.Flush();

        }

        /// <summary>
        /// Works on the whole session buffer. The last markers are the shell's own echo as it ran
        /// them, so the latest run's output is what gets parsed.
        /// </summary>
        public override DocPackage ProcessResults()
        {

            DocPackage retPackage = new DocPackage();
            retPackage.AddId(this.Name);

            string buffer = Reader.SessionBuffer;

            bool finished = false;
            this._sshReader.WriteToSSHCheck(
                String.Format("[{0}] -- Test", this.DisplayName)
            );

            if (buffer != null && buffer.Length > 0)
            {
                
                // check for finished line
                string[] split = buffer.Split();
                // The body runs at most once: after the first token that contains the finished
                // marker, the finished flag blocks any later such token, so repeated markers in
                // the buffer are not reprocessed.
                foreach (string s in split)
                {

                    if (s.Contains(String.Format("vidigger.finished.{0}" ,this.Name)) &&
                        finished == false)
                    {
                        // find position of started
                        int startedPos = buffer.LastIndexOf(String.Format("vidigger.started.{0}", this.Name));
                        // Both searches leave out the leading dot, which still matches the touched
                        // name. With started at 120 and finished at 260, the slice below is 140
                        // characters and begins at the started marker.
                        int finishedPos = buffer.LastIndexOf(String.Format("vidigger.finished.{0}",this.Name));

                        finished = true;

                        //split buffer into lines, depending on platform - \r\n or \r...
                        int diff = finishedPos - startedPos;
                        // Without the started marker before the finished one there is nothing to read.
                        if (startedPos < 0 || diff < 0)
                            break;
                        string[] lines = buffer.Substring(startedPos,diff).Split('\r');
                        foreach (string line in lines)
                        {

                            // Both fragments must appear on the same \r-delimited line, and the
                            // second fragment is matched together with its leading space.
                            if (line.Contains("OU=VMware ESX Server Certificate") &&
                                line.Contains(" /C=US/ST=California/L=Palo Alto/O=VMware") == true )
                            {

                                retPackage.AddVar("desc", "issuer", line);
                                _defaultCertInstalled = true;
                                ViLog.Instance.Log("[sslcert]: self signed certificate detected");
                            }

                        }

                    }
                   
                }

            }

            if (this._defaultCertInstalled)
                    retPackage.AddVar(
                        "desc",
                        "null",
                        "null"
                        );

            return retPackage;
        }

        public bool DefaultCertInstalled
        {
            get { return _defaultCertInstalled; }
        }

        public override string ToString()
        {
            return "";
        }
    }
}

/*
 * Base for checks run over an interactive SSH shell: it holds the SSHManager that sends commands,
 * the SSHReader whose session buffer subclasses parse, and the shell command to run. PerformCheck
 * brackets that command between two touch commands named after the check's Name, so a later parse
 * can find the command's output between the two marker echoes.
 */
using System;

namespace VIDigger.Checks
{
    public class SSHCheck : Check
    {
        public SSHCheck(SSHManager sshManager, SSHReader sshReader)
        {

            this._sshManager = sshManager;
            this._sshReader = sshReader;

            
        }

        protected SSHReader _sshReader = null;
        public SSHReader Reader
        {
            get { return _sshReader; }
            set { _sshReader = value; }
        }

        protected SSHManager _sshManager = null;
        public SSHManager Manager
        {
            get { return _sshManager; }
            set { _sshManager = value; }
        }

        protected string _shellCmd = "";
        public string ShellCmd
        {
            get { return _shellCmd; }
            set { _shellCmd = value; }
        }
        

        public override void PerformCheck()
        {
            VIDigger.ViLog.Instance.Log(
                String.Format("[{0}] sending command", this.Name)
                );
            _sshManager.Send(String.Format("touch .vidigger.started.{0}\r",Name));
            _sshManager.Send(_shellCmd);
            _sshManager.Send(String.Format("touch .vidigger.finished.{0}\r", Name));
            _sshManager.Shell.IO.Flush();
        }
    }
    
}

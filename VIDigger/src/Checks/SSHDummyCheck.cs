/*
 * Test check that sends "ps aux" between its markers, pauses five seconds before the finished
 * marker, and reports nothing, since ProcessResults returns null.
 */
using System;
using System.Threading;

namespace VIDigger.Checks
{
    class SSHDummyCheck : SSHCheck
    {
        public SSHDummyCheck(SSHManager sshManager, SSHReader sshReader)
            : base(sshManager, sshReader) 
        {
            Name = "dummy";
        }

        /// <summary>
        /// This static field hides the inherited _shellCmd, so PerformCheck sends "ps aux" whatever
        /// ShellCmd holds.
        /// </summary>
        private static string _shellCmd = "ps aux\r";

        public override void PerformCheck()
        {

            ViLog.Instance.Log(
                String.Format("Check: {0} executing.", this.Name)
            );

            _sshManager.Send("touch .vidigger.started.dummy\r");
            _sshManager.Send(_shellCmd);
            Thread.Sleep(5000); // simulate long-running, locking call
            _sshManager.Send("touch .vidigger.finished.dummy\r");
            _sshManager.Shell.IO.Flush();

        }

        public override DocPackage ProcessResults()
        {
            return null;
        }
    }
}

/*
 * Runs the SSH-based checks on one host and gathers their results. The constructor stores the
 * shared SSHReader and SSHManager and can then load the built-in checks and any plugin checks into
 * the inherited _checks dictionary, which is keyed by check name. BeginChecks runs the enabled
 * checks over the shell and ends with a marker command. ChecksFinished then asks the same enabled
 * checks for their DocPackages. Both steps filter with _cc.CheckEnabled, so a check is processed
 * only if it was also run.
 */
using System.Collections.Generic;
using VIDigger.Checks;

namespace VIDigger
{
    class SSHCheckManager : CheckManager<SSHCheck>
    {
        private static string _checksToExecute = "grubperms";
        private SSHManager _manager;
        private SSHReader _reader;

        private int _checksLoaded = 0;
        
        public SSHCheckManager(bool loadChecks, SSHReader reader, SSHManager manager)
        {
            // The dictionary must exist before the Reader and Manager setters run, because both
            // setters loop over it.
            _checks = new Dictionary<string, SSHCheck>();

            // Reader and Manager are set before LoadChecks, because LoadChecks passes _manager and
            // _reader into each new check's constructor.
            Reader = reader;
            Manager = manager;

            if (loadChecks)
            {
                LoadChecks();
            }
        }

        public int ChecksLoaded
        {
            get { return _checksLoaded; }
            set { _checksLoaded = value; }
        }

        /// <summary>
        /// Dictionary.Add throws an ArgumentException if a check with the same Name was already
        /// added.
        /// </summary>
        private void AddCheck(SSHCheck check)
        {            
            ViLog.Instance.Log("Adding check [" + check.Name + "].");
            ChecksLoaded++;
            _checks.Add(check.Name, check);
            OnCheckAdded(new CheckAddedEventArgs(check));
        }

        public void BeginChecks()
        {
            ViLog.Instance.Log(_checks.ToString());
            foreach (KeyValuePair<string, SSHCheck> check in _checks)
            {
                if ( _cc.CheckEnabled(check.Value.Name) ) check.Value.PerformCheck();
            }
            // After a fixed 5000 ms pause, a command is sent that creates the file
            // .vidigger.checks.finished in the shell's current directory. Three carriage returns
            // follow, and the stream is flushed so the bytes are written.
            System.Threading.Thread.Sleep(5000);
            _manager.Send("touch .vidigger.checks.finished");
            _manager.Send("\r\r\r");
            _manager.Shell.IO.Flush();
        }
        public List<DocPackage> ChecksFinished()
        {            
            List<DocPackage> packs = new List<DocPackage>();
            foreach (KeyValuePair<string, SSHCheck> check in _checks)
            {
                if (_cc.CheckEnabled(check.Value.Name))
                {
                    DocPackage pack = check.Value.ProcessResults();
                    // Checks that return null are left out, so the list may hold fewer packages
                    // than there are enabled checks.
                    if (pack != null) packs.Add(pack);
                }
            }
            return packs;
        }

        public SSHReader Reader
        {
            get { return _reader; }
            // The new reader is also pushed to every check already loaded, so the manager and its
            // checks share one reader.
            set
            {
                _reader = value;
                foreach (KeyValuePair<string, SSHCheck> check in _checks)
                {
                    check.Value.Reader = value;
                }
            }
        }

        public SSHManager Manager
        {
            get { return _manager; }
            set
            {
                _manager = value;
                foreach (KeyValuePair<string, SSHCheck> check in _checks)
                {
                    check.Value.Manager = value;
                }
            }
        }

        public void LoadChecks()
        {
            AddCheck(new SSHGrubPerms(_manager, _reader));
            AddCheck(new SSHGrubConf(_manager, _reader));
            AddCheck(new SSHCert(_manager, _reader));
            AddCheck(new SSHFirewall(_manager, _reader));
            AddCheck(new SSHNTP(_manager, _reader));
            AddCheck(new SSHSNMP(_manager, _reader));
            AddCheck(new SSHFilePermsGeneral(_manager, _reader));
            AddCheck(new SSHPartitions(_manager, _reader));
            AddCheck(new SSHUSBAuto(_manager, _reader));            
            // Plugin checks are added after the built-in ones, through the same AddCheck path, so
            // they also raise CheckAdded.
            PluginLoader pluginLoader = new PluginLoader();
            List<SSHCheck> sshPlugins = pluginLoader.LoadSSHPlugins(_manager, _reader);
            foreach (SSHCheck pluginCheck in sshPlugins)
            {
                AddCheck(pluginCheck);
            }
        }
    }
}

/*
 * Flags guests that do not cap their kept old log files at ten. PerformCheck fetches the VM
 * configurations through GetConfigFromServer. ProcessResults passes each configuration to
 * CheckForTooManyLogs and lists the flagged guests in a DocPackage under "aff"/"affected". Each
 * flagged guest is also added to the inherited _guestsWithFeature list, and every verdict is
 * logged.
 */
using System;
using System.Text;

namespace VIDigger.Checks
{
    /// <summary>
    /// Flags VMs that do not limit their old log files to log.keepOld = 10 or fewer.
    /// </summary>
    class VMLogFilesToKeep : VMConfig
    {
        /// <summary>
        /// Set once any guest is flagged and not cleared between calls. It decides whether the list
        /// is added.
        /// </summary>
        private bool _tooManyLogs;

        public VMLogFilesToKeep(VimApi.VimService service) : base(service)
        {
            Name = "vmconfig_logfilestokeep";
            DisplayName = "Log Files To Keep";
            _tooManyLogs = false;
        }

        public override void PerformCheck()
        {
            GetConfigFromServer();
        }

        public override DocPackage ProcessResults()
        {
            DocPackage retPkg = new DocPackage();
            retPkg.AddId(Name);

            StringBuilder strVMsWithFeature = new StringBuilder();

            for (int i = 0; i < _vmConfigs.Length; i++)
            {
                if (CheckForTooManyLogs(_vmConfigs[i]))
                {
                    _tooManyLogs = true;
                    // Entries end with ", ", leaving a trailing separator after the last guest.
                    strVMsWithFeature.Append(_vmConfigs[i].guestId + " - " + _vmConfigs[i].guestFullName + ", ");
                }
            }

            if (_tooManyLogs)
                retPkg.AddVar("aff", "affected", strVMsWithFeature.ToString());

            return retPkg;
        }

        private bool CheckForTooManyLogs(VimApi.VirtualMachineConfigInfo vmConfig)
        {
            // log.keepOld = "10"; without it the default number of old logs is kept
            bool keepOldFound = false;
            int theCount = 0;

            // A missing configuration is logged and treated as not flagged.
            if (vmConfig == null)
            {
                ViLog.Instance.Log(GetType().FullName + ": " + Name + " vmConfig was null");
                return false;
            }

            VimApi.OptionValue[] optValAry = vmConfig.extraConfig;

            // Only the first "log.keepold" key, in any case, is read. int.Parse throws on a value
            // that is not a plain integer, such as "ten" or "".
            for (int l = 0; l < optValAry.Length; l++)
            {
                if (optValAry[l].key.ToString().ToLower().CompareTo("log.keepold") == 0)
                {
                    keepOldFound = true;
                    theCount = int.Parse(optValAry[l].value.ToString());
                    break;
                }
            }

            // "10", "3" and "0" pass. "11" fails, and a missing key fails too, since keepOldFound
            // stays false.
            if (keepOldFound && theCount <= 10)
            {
                ViLog.Instance.Log(GetType().FullName + ": " + vmConfig.guestFullName + " - keeps " + theCount + " old logs (good)");
                return false;
            }
            // Every guest reaching here is flagged and recorded in _guestsWithFeature.
            _guestsWithFeature.Add(vmConfig.guestId + " - " + vmConfig.guestFullName);
            ViLog.Instance.Log(GetType().FullName + ": " + vmConfig.guestFullName + " - number of old logs not limited to 10 (bad)");
            return true;
        }
    }
}

/*
 * Flags guests whose log is not rotated at a size between 1 and 100000 bytes. PerformCheck fetches
 * the VM configurations through GetConfigFromServer. ProcessResults runs CheckForUnboundedLog on
 * each configuration and lists the flagged guests in a DocPackage under "aff"/"affected". Flagged
 * guests are also added to the inherited _guestsWithFeature list, and each verdict is logged.
 */
using System;
using System.Text;

namespace VIDigger.Checks
{
    /// <summary>
    /// Flags VMs whose log file is not rotated at log.rotateSize = 100000 bytes or less.
    /// </summary>
    class VMLogRotateSz : VMConfig
    {
        /// <summary>
        /// Becomes true on the first flagged guest and is not reset between calls. The list is
        /// added only when it is true.
        /// </summary>
        private bool _logUnbounded;

        public VMLogRotateSz(VimApi.VimService service) : base(service)
        {
            Name = "vmconfig_logrotatesize";
            DisplayName = "Log File Rotation Size";
            _logUnbounded = false;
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
                if (CheckForUnboundedLog(_vmConfigs[i]))
                {
                    _logUnbounded = true;
                    // Each entry ends with ", ", so the list keeps a trailing separator.
                    strVMsWithFeature.Append(_vmConfigs[i].guestId + " - " + _vmConfigs[i].guestFullName + ", ");
                }
            }

            if (_logUnbounded)
                retPkg.AddVar("aff", "affected", strVMsWithFeature.ToString());

            return retPkg;
        }

        private bool CheckForUnboundedLog(VimApi.VirtualMachineConfigInfo vmConfig)
        {
            // log.rotateSize = "100000"; without it (or at 0) the log grows without limit
            long theSize = 0;

            // A missing configuration is logged and counted as not flagged.
            if (vmConfig == null)
            {
                ViLog.Instance.Log(GetType().FullName + ": " + Name + " vmConfig was null");
                return false;
            }

            VimApi.OptionValue[] optValAry = vmConfig.extraConfig;

            // Only the first "log.rotatesize" key, in any case, is read. long.Parse throws on a
            // value that is not an integer.
            for (int l = 0; l < optValAry.Length; l++)
            {
                if (optValAry[l].key.ToString().ToLower().CompareTo("log.rotatesize") == 0)
                {
                    theSize = long.Parse(optValAry[l].value.ToString());
                    break;
                }
            }

            // "100000" and "5000" pass. "100001", "0", a negative value or a missing key (left at
            // 0) all fail.
            if (theSize > 0 && theSize <= 100000)
            {
                ViLog.Instance.Log(GetType().FullName + ": " + vmConfig.guestFullName + " - log rotated at " + theSize + " bytes (good)");
                return false;
            }
            // Every guest that fails the bound is recorded here and logged with the size it had.
            _guestsWithFeature.Add(vmConfig.guestId + " - " + vmConfig.guestFullName);
            ViLog.Instance.Log(GetType().FullName + ": " + vmConfig.guestFullName + " - log rotation size " + theSize + " (bad)");
            return true;
        }
    }
}

/*
 * Reports guests whose extra configuration leaves the disk wiper on. PerformCheck fetches the VM
 * configurations through the inherited GetConfigFromServer. ProcessResults then runs
 * CheckForWipeableDisk on each entry of _vmConfigs and collects the affected guests into a
 * DocPackage. ProcessResults loads nothing itself and only reads _vmConfigs. CheckForWipeableDisk
 * also records each affected guest in the inherited _guestsWithFeature list and logs its verdict.
 */
using System;
using System.Text;

namespace VIDigger.Checks
{
    /// <summary>
    /// Flags every VM whose extra config does not turn disk wiping off.
    /// </summary>
    class VMDiskWiper : VMConfig
    {
        /// <summary>
        /// Becomes true once any guest is flagged and is not cleared between calls. It decides
        /// whether the "aff" variable is added.
        /// </summary>
        private bool _diskWipeable = false;

        public VMDiskWiper(VimApi.VimService service) : base(service)
        {
            this.Name = "vmconfig_diskwiper";
            this.DisplayName = "Disk Wiper Enabled";
        }

        public override void PerformCheck()
        {
            base.GetConfigFromServer();
        }

        public override DocPackage ProcessResults()
        {
            DocPackage retPackage = new DocPackage();
            retPackage.AddId(this.Name);

            StringBuilder affectedList = new StringBuilder();

            for (int i = 0; i < _vmConfigs.Length; i++)
            {
                if (CheckForWipeableDisk(_vmConfigs[i]))
                {
                    _diskWipeable = true;
                    // Every entry ends with ", ", so two flagged guests give "id1 - Name1, id2 -
                    // Name2, " with a trailing separator.
                    affectedList.Append(String.Format("{0} - {1}, ", _vmConfigs[i].guestId, _vmConfigs[i].guestFullName));
                }
            }

            // When no guest is flagged, the package holds only the check's id.
            if (_diskWipeable)
                retPackage.AddVar("aff", "affected", affectedList.ToString());

            return retPackage;
        }

        /// <summary>
        /// Returns true (wipeable) unless isolation.tools.diskwiper.disable is exactly "true".
        /// </summary>
        private bool CheckForWipeableDisk(VimApi.VirtualMachineConfigInfo vmConfig)
        {
            bool retVal = true;

            // A missing configuration counts as wipeable, but the early return skips adding it to
            // _guestsWithFeature.
            if (vmConfig == null)
            {
                ViLog.Instance.Log("VMDiskWiper: CheckForWipeableDisk: vmConfig was null");
                return true;
            }

            VimApi.OptionValue[] cfgXtraOptions = vmConfig.extraConfig;

            // Every entry is scanned without stopping at a match. The key is lowercased, but the
            // value must be exactly lowercase "true", so "True" or "TRUE" still counts as
            // wipeable.
            for (int i = 0; i < cfgXtraOptions.Length; i++)
            {
                if (
                    cfgXtraOptions[i].key.ToString().ToLower().CompareTo("isolation.tools.diskwiper.disable") == 0 &&
                    cfgXtraOptions[i].value.ToString().CompareTo("true") == 0
                    )
                {
                    retVal = false;
                    ViLog.Instance.Log(
                        String.Format("{0}: {1} - vm disk cannot be wiped (good)",
                        this.GetType().FullName, vmConfig.guestFullName)
                    );
                }
            }

            // Only guests found wipeable here reach the inherited _guestsWithFeature list.
            if (retVal)
            {
                this._guestsWithFeature.Add(vmConfig.guestId + " - " + vmConfig.guestFullName);
                ViLog.Instance.Log(
                    String.Format("{0}: {1} - vm disk can be wiped (bad)",
                    this.GetType().FullName, vmConfig.guestFullName)
                );
            }

            return retVal;
        }
    }
}

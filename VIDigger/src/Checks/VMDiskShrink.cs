/*
 * Flags virtual machines whose disks can be shrunk, judged from each VM's extraConfig options.
 * PerformCheck asks the base class to load VM configurations into _vmConfigs, and ProcessResults
 * and ToString then walk that array through CheckForShrinkableDisk. Each matching VM is listed as
 * "guestId - guestFullName" in an "affected" variable, which is added only when at least one VM
 * matches.
 */
using System;
using System.Text;

namespace VIDigger.Checks
{
    class VMDiskShrink : VMConfig
    {

        /// <summary>
        /// Once true it is never reset, so a later ProcessResults call still adds the variable,
        /// even with an empty list, after any earlier match.
        /// </summary>
        private bool _diskShrinkable = false;
        public VMDiskShrink() { }

        public VMDiskShrink(VimApi.VimService service) : base(service)
        {
            this.Name = "vmconfig_diskshrink";
            this.DisplayName = "Disk Shrink Enabled";
           

            // Set once a VM matches; only then does ProcessResults add the "affected" variable.
            _diskShrinkable = false;
            
        }
        public bool DiskShrinkable
        {
            get { return _diskShrinkable; }
        }

        public override void PerformCheck()
        {
            base.GetConfigFromServer();
        }

        public override DocPackage ProcessResults()
        {
            DocPackage retPackage = new DocPackage();
            retPackage.AddId(this.Name);

            System.Text.StringBuilder affectedList = new System.Text.StringBuilder();
          
            for (int i = 0; i < _vmConfigs.Length; i++)
            {
                if (CheckForShrinkableDisk(_vmConfigs[i]))
                {
                    if (_diskShrinkable == false) _diskShrinkable = true;
                    // Each entry ends with ", ", so two matches give "g1 - Name1, g2 - Name2, ".
                    affectedList.Append(String.Format("{0} - {1}, ",_vmConfigs[i].guestId, _vmConfigs[i].guestFullName));
                }
            }

            if (_diskShrinkable)
                retPackage.AddVar(
                    "aff",
                    "affected",
                    affectedList.ToString()
                );

            return retPackage;
        }

        /// <summary>
        /// Treats a disk as shrinkable unless some extraConfig key, lower-cased, equals
        /// isolation.tools.diskshrink.disable with the value exactly "true". For example, key
        /// "Isolation.Tools.DiskShrink.Disable" with "true" gives false, but with "TRUE" gives
        /// true. A null config also returns true, but without being added to _guestsWithFeature.
        /// </summary>
        private bool CheckForShrinkableDisk(VimApi.VirtualMachineConfigInfo vmConfig)
        {
            bool retVal = true;

            if (vmConfig == null)
            {
                ViLog.Instance.Log("VMIsolationPaste: CheckForShrinkableDisk: vmConfig was null");
                return true;
            }

            VimApi.OptionValue[] cfgXtraOptions = vmConfig.extraConfig;

            for (int i = 0; i < cfgXtraOptions.Length; i++)
            {
                if (
                    cfgXtraOptions[i].key.ToString().ToLower().CompareTo("isolation.tools.diskshrink.disable") == 0 &&
                    cfgXtraOptions[i].value.ToString().CompareTo("true") == 0
                    )
                {
                    retVal = false;
                    ViLog.Instance.Log(
                        String.Format("{0}: {1} - vm disk is not shrinkable (good)",
                        this.GetType().FullName, vmConfig.guestFullName)
                    );
                }

            }

            // Every call that finds a match appends to _guestsWithFeature and logs, including the
            // calls made by ToString, so entries repeat once for each pass.
            if (retVal)
            {
                this._guestsWithFeature.Add(vmConfig.guestId + " - " + vmConfig.guestFullName);
                ViLog.Instance.Log(
                    String.Format("{0}: {1} - vm disk can be shrunk (bad)",
                    this.GetType().FullName, vmConfig.guestFullName)
                );
            }

            return retVal;
        }



        public override string ToString()
        {
            string retVal = "";

            retVal += "Shrinkable Disk Enabled\r\n==\r\n";

            for (int i = 0; i < _vmConfigs.Length; i++)
            {
                retVal += "\r\n\r\n\r\n" +
                "-----------------\r\n" + _vmConfigs[i].name + " (" + _vmConfigs[i].alternateGuestName + ")" +
                "\r\n-----------------\r\n";

                retVal += "\r\n\tConnectable Devices Enabled: " + CheckForShrinkableDisk(_vmConfigs[i]);
            }


            return retVal;
        }
    }
}

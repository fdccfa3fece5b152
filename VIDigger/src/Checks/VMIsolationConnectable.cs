/*
 * Flags virtual machines whose connectable devices are left enabled, judged from each VM's
 * extraConfig options. PerformCheck has the base class load VM configurations into _vmConfigs, and
 * ProcessResults and ToString test each one with CheckForConnectableDevices. Matching VMs go into
 * an "affected" variable as "guestId - guestFullName" entries, and the variable is added only when
 * some VM matches.
 */
using System;
using System.Text;

namespace VIDigger.Checks
{
    class VMIsolationConnectable : VMConfig
    {
        /// <summary>
        /// Never reset to false after a match, so a later ProcessResults call on the same instance
        /// still adds the variable, with an empty list, even if no VM matches then.
        /// </summary>
        private bool _devicesConnectable = false;
        public VMIsolationConnectable() { }
        public VMIsolationConnectable(VimApi.VimService service) : base(service)
        {
            this.Name = "vmisolation_connectable";
            this.DisplayName = "Connectable Devices Enabled";

            // Set once a VM matches; only then is the "affected" variable added.
            _devicesConnectable = false;

            
        }
        public bool DevicesConnectable
        {
            get { return _devicesConnectable; }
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

            // _vmConfigs must be non-null here, because a null array throws on Length.
            for (int i = 0; i < _vmConfigs.Length; i++)
            {
                if (CheckForConnectableDevices(_vmConfigs[i]))
                {
                    if (_devicesConnectable == false) _devicesConnectable = true;
                     // Each entry ends in ", ", so one match gives "g1 - Name1, ".
                     affectedList.Append(String.Format("{0} - {1}, ",_vmConfigs[i].guestId, _vmConfigs[i].guestFullName));
                }
            }

            if (_devicesConnectable)
                retPackage.AddVar(
                    "aff",
                    "affected",
                    affectedList.ToString()
                );

            return retPackage;
        }

        /// <summary>
        /// Returns true, meaning devices are connectable, unless an extraConfig key lower-cased to
        /// isolation.tools.connectable.disable has the value exactly "true". The value is compared
        /// case-sensitively, so "True" still counts as enabled. A null config returns true before
        /// the _guestsWithFeature step is reached.
        /// </summary>
        private bool CheckForConnectableDevices(VimApi.VirtualMachineConfigInfo vmConfig)
        {
            bool retVal = true;

            if (vmConfig == null)
            {
                ViLog.Instance.Log("VMIsolationPaste: CheckForPasteEnabled: vmConfig was null");
                return true;
            }

            VimApi.OptionValue[] cfgXtraOptions = vmConfig.extraConfig;

            for (int i = 0; i < cfgXtraOptions.Length; i++)
            {
                if (
                    cfgXtraOptions[i].key.ToString().ToLower().CompareTo("isolation.tools.connectable.disable") == 0 &&
                    cfgXtraOptions[i].value.ToString().CompareTo("true") == 0
                    )
                {
                    retVal = false;
                    ViLog.Instance.Log(
                        String.Format("{0}: {1} - connectable devices are disabled",
                        this.GetType().FullName, vmConfig.guestFullName)
                    );
                }

            }

            // This runs on every call, so the calls made by ToString add the same VM to
            // _guestsWithFeature again and log again.
            if (retVal)
            {
                this._guestsWithFeature.Add(vmConfig.guestId + " - " + vmConfig.guestFullName);
                ViLog.Instance.Log(
                    String.Format("{0}: {1} - connectable devices enabled",
                    this.GetType().FullName, vmConfig.guestFullName)
                );
            }
            
            
            return retVal;
        }



        public override string ToString()
        {
            string retVal = "";

            retVal += "Connectable Devices Enabled\r\n==\r\n";

            for (int i = 0; i < _vmConfigs.Length; i++)
            {
                retVal += "\r\n\r\n\r\n" +
                    "-----------------\r\n" + _vmConfigs[i].name + " (" + _vmConfigs[i].alternateGuestName + ")" +
                "\r\n-----------------\r\n";

                retVal += "\r\n\tConnectable Devices Enabled: " + CheckForConnectableDevices(_vmConfigs[i]);
            }


            return retVal;
        }
    }
}

/*
 * Reports virtual machines whose guest info size limit is missing or above 1048576. PerformCheck
 * must run first to load the configs through VMConfig. ProcessResults then tests each config with
 * CheckForGuestInfoGT1MB. If any VM fails, it adds one affected variable listing those VMs to the
 * returned package.
 */
using System;
using System.Text;

namespace VIDigger.Checks
{
    class VMGuestInfoCheck : VMConfig
    {
        /// <summary>
        /// Set true by ProcessResults once any VM fails. Nothing here sets it back to false, so it
        /// stays true for later calls on the same instance.
        /// </summary>
        private bool _guestInfoGT1MB;

        public VMGuestInfoCheck() { }

        public VMGuestInfoCheck(VimApi.VimService service) : base(service)
        {
            Name = "vmconfig_guestinfo";
            DisplayName = "Guest Information Settings";
            _guestInfoGT1MB = false;
        }

        public bool GuestInfoGT1MB { get { return _guestInfoGT1MB; } }

        public override void PerformCheck()
        {
            //Common pattern in attr. checks - get config from server (top class)
            GetConfigFromServer();
        }

        public override DocPackage ProcessResults()
        {
            DocPackage retPkg = new DocPackage();
            retPkg.AddId(Name);

            StringBuilder strVMsWithFeature = new StringBuilder();

            for (int i = 0; i < _vmConfigs.Length; i++)
            {
                if (CheckForGuestInfoGT1MB(_vmConfigs[i]))
                {
                    if ( !_guestInfoGT1MB ) _guestInfoGT1MB = true;   //One affected vm turns this on
                    // Each entry is followed by a comma and a space, so the list text ends with
                    // that separator; for example, two failing VMs give two "guestId -
                    // guestFullName" pairs, each followed by ", ".
                    strVMsWithFeature.Append(_vmConfigs[i].guestId + " - " + _vmConfigs[i].guestFullName + ", ");
                }
            }

            // With no failing VM, the package carries only the check's id and no affected
            // variable.
            if (_guestInfoGT1MB)
                retPkg.AddVar("aff", "affected", strVMsWithFeature.ToString());

            return retPkg;
        }
        
        /// <summary>
        /// Returns true when the VM counts as affected. That is either a tools.setinfo.sizeLimit
        /// key, matched case-insensitively, with a value above 1048576, or no such key at all. Only
        /// a found value of 1048576 or less returns false. For example, "2097152" gives true and
        /// "1048576" gives false. The first matching key wins, and an affected VM with the key is
        /// also appended to _guestsWithFeature.
        /// </summary>
        private bool CheckForGuestInfoGT1MB(VimApi.VirtualMachineConfigInfo vmConfig)
        {
            //This can be anywhere in the guest's config file
            // tools.setinfo.sizeLimit = "1048576"
            bool guestSizeConfigFound = false;
            int theSize = 0;
            bool returnVal = true;

            if (vmConfig == null)
            {
                ViLog.Instance.Log(GetType().FullName + ": " + Name + " vmConfig was null" );
                return false;
            }

            // GetConfigInfo has already replaced a null extraConfig with an empty array, so this
            // loop can index the array directly.
            VimApi.OptionValue[] optValAry = vmConfig.extraConfig;

            for (int l = 0; l < optValAry.Length; l++)
            {
                if (optValAry[l].key.ToString().ToLower().CompareTo("tools.setinfo.sizelimit") == 0)
                {
                    guestSizeConfigFound = true;
                    // The value must be a plain integer string; int.Parse throws otherwise, and
                    // the exception leaves this method.
                    theSize = int.Parse(optValAry[l].value.ToString());
                    break;
                }
            }

            if (guestSizeConfigFound)
            {
                if (theSize > 1048576)
                {
                    _guestsWithFeature.Add(vmConfig.guestId + " - " + vmConfig.guestFullName);
                    ViLog.Instance.Log(GetType().FullName + ": " + vmConfig.guestFullName + " - Guest info size is GT 1 MiB (bad)");
                }
                else
                {
                    returnVal = false;
                    ViLog.Instance.Log(GetType().FullName + ": " + vmConfig.guestFullName + " - Guest info size is LT 1 MiB (good)");
                }
            }
            else
            {
                if (!guestSizeConfigFound)
                {
                    ViLog.Instance.Log(GetType().FullName + ": " + vmConfig.guestFullName + " default (unlimited) guest info size setting (bad)");
                }
            }

            return returnVal;
        }

        public override string ToString()
        {
            string retStr = "";

            retStr += "Copy (Cut and Paste feature) Enabled Check\r\n==\r\n";

            for (int i = 0; i < _vmConfigs.Length; i++)
            {
                // Recomputes the result for each VM instead of reading stored flags, so every call
                // repeats the logging done in CheckForGuestInfoGT1MB.
                retStr += "\r\n\r\n\r\n-----------------\r\n" + _vmConfigs[i].name + " (" + _vmConfigs[i].alternateGuestName + ")" +
                    "\r\n-----------------\r\n";
                retStr += "\tSize GT 100K Enabled: " + CheckForGuestInfoGT1MB(_vmConfigs[i]);
            }

            return retStr;
        }

}
}

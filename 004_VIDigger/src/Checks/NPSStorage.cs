namespace VIDigger.Checks
{
    using System;
    using System.Text;
    using VimApi;

    ///<summary>
    /// This check reviews the VMs on the system to see if they use non-persistent storage: a
    /// virtual disk in a non-persistent disk mode loses its changes at power off.
    /// </summary>
    class NPSStorage : VMConfig
    {
        private bool _nonPersistentDiskPresent;

        public NPSStorage(VimService service) : base(service)
        {
            Name = "vmconfig_npsstorage";
            DisplayName = "Non-Persistent Storage";
            _nonPersistentDiskPresent = false;
        }

        public override void PerformCheck()
        {
            GetConfigFromServer();
        }

        public override DocPackage ProcessResults()
        {
            DocPackage pack = new DocPackage();
            pack.AddId(Name);

            StringBuilder buf = new StringBuilder();

            for (int i = 0; i < _vmConfigs.Length; i++)
            {
                if (CheckForNonPersistentDisk(_vmConfigs[i]))
                {
                    _nonPersistentDiskPresent = true;
                    buf.Append(_vmConfigs[i].guestId + " - " + _vmConfigs[i].guestFullName + ", ");
                }
            }

            if (_nonPersistentDiskPresent) pack.AddVar("aff", "affected", buf.ToString());

            return pack;
        }

        private bool CheckForNonPersistentDisk(VirtualMachineConfigInfo vmci)
        {
            bool retVal = false;
            VirtualDevice[] vdArray = vmci.hardware.device;
            if (vdArray != null)
            {
                foreach (VirtualDevice vd in vdArray)
                {
                    // nonpersistent and independent_nonpersistent
                    VirtualDiskFlatVer2BackingInfo backing = vd.backing as VirtualDiskFlatVer2BackingInfo;
                    if (vd is VirtualDisk && backing != null && backing.diskMode != null && backing.diskMode.EndsWith("nonpersistent"))
                    {
                        retVal = true;
                        ViLog.Instance.Log("NPSStorage: " + vmci.guestFullName + " - " + backing.fileName + " is " + backing.diskMode + " (bad)");
                    }
                }
            }

            if (!retVal) ViLog.Instance.Log("NPSStorage:  " + vmci.guestFullName + " - no non-persistent disk (good)");

            return retVal;
        }
    }
}

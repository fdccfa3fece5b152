namespace VIDigger.Checks
{
    using System;
    using System.Text;
    using VimApi;

    ///<summary>
    /// This check reviews the VMs on the system to see if they contain a floppy drive
    /// </summary>
    class VMFloppyPresent : VMConfig
    {
        private bool _floppyDrivePresent;

        public VMFloppyPresent() : base()
        {
        }

        public VMFloppyPresent(VimService service) : base(service)
        {
            Name = "vmconfig_floppypresent";
            DisplayName = "Floppy Drive Present";
            _floppyDrivePresent = false;
        }

        public bool FloppyDrivePresent
        {
            get { return _floppyDrivePresent; }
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
                if (CheckForDevice(_vmConfigs[i]))
                {
                    _floppyDrivePresent = true;
                    buf.Append(_vmConfigs[i].guestId + " - " + _vmConfigs[i].guestFullName + ", ");
                }
            }

            if (_floppyDrivePresent) pack.AddVar("desc", "floppy", buf.ToString());

            return pack;
        }

        private bool CheckForDevice(VirtualMachineConfigInfo vmci)
        {
            bool retVal = false;
            VirtualDevice[] vdArray = vmci.hardware.device;
            if (vdArray != null)
            {
                foreach (VirtualDevice vd in vdArray)
                {
                    if (vd is VirtualFloppy)
                    {
                        retVal = true;
                        ViLog.Instance.Log("VMFloppyPresent: " + vmci.guestFullName + " - floppy drive detected (bad)");
                    }
                }
            }
            else
            {
                ViLog.Instance.Log("VMFloppyPresent: Device array is null");
            }

            if (!retVal) ViLog.Instance.Log("VMFloppyPresent:  " + vmci.guestFullName + " - floppy drive not detected (good)");

            return retVal;
        }
    }
}

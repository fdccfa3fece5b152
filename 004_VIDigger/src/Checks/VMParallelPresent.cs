namespace VIDigger.Checks
{
    using System;
    using System.Text;
    using VimApi;

    ///<summary>
    /// This check reviews the VMs on the system to see if they contain a parallel port
    /// </summary>
    class VMParallelPresent : VMConfig
    {
        private bool _parallelPortPresent;

        public VMParallelPresent() : base()
        {
        }

        public VMParallelPresent(VimService service) : base(service)
        {
            Name = "vmconfig_parallelpresent";
            DisplayName = "Parallel Port Present";
            _parallelPortPresent = false;
        }

        public bool ParallelPortPresent
        {
            get { return _parallelPortPresent; }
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
                    _parallelPortPresent = true;
                    buf.Append(_vmConfigs[i].guestId + " - " + _vmConfigs[i].guestFullName + ", ");
                }
            }

            if (_parallelPortPresent) pack.AddVar("desc", "parallel", buf.ToString());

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
                    if (vd is VirtualParallelPort)
                    {
                        retVal = true;
                        ViLog.Instance.Log("VMParallelPresent: " + vmci.guestFullName + " - parallel port detected (bad)");
                    }
                }
            }
            else
            {
                ViLog.Instance.Log("VMParallelPresent: Device array is null");
            }

            if (!retVal) ViLog.Instance.Log("VMParallelPresent:  " + vmci.guestFullName + " - parallel port not detected (good)");

            return retVal;
        }
    }
}

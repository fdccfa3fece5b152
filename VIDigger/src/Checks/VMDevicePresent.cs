namespace VIDigger.Checks
{
    using System;
    using System.Text;
    using VimApi;

    ///<summary>
    /// This check reviews the VMs on the system to see if they contain a device of type T that
    /// Counts; the VMs that do are reported in the variable the subclass names.
    /// </summary>
    class VMDevicePresent<T> : VMConfig where T : VirtualDevice
    {
        private bool _devicePresent;
        private string _varGroup;
        private string _varName;

        public VMDevicePresent(VimService service, string name, string displayName, string varGroup, string varName) : base(service)
        {
            Name = name;
            DisplayName = displayName;
            _varGroup = varGroup;
            _varName = varName;
            _devicePresent = false;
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
                    _devicePresent = true;
                    buf.Append(_vmConfigs[i].guestId + " - " + _vmConfigs[i].guestFullName + ", ");
                }
            }

            if (_devicePresent) pack.AddVar(_varGroup, _varName, buf.ToString());

            return pack;
        }

        /// <summary>
        /// Whether a device of type T is a finding; every one is, unless a subclass says otherwise.
        /// </summary>
        protected virtual bool Counts(T device)
        {
            return true;
        }

        private bool CheckForDevice(VirtualMachineConfigInfo vmci)
        {
            bool retVal = false;
            VirtualDevice[] vdArray = vmci.hardware.device;
            if (vdArray != null)
            {
                foreach (VirtualDevice vd in vdArray)
                {
                    if (vd is T && Counts((T)vd))
                    {
                        retVal = true;
                        ViLog.Instance.Log(GetType().Name + ": " + vmci.guestFullName + " - " + DisplayName + " (bad)");
                    }
                }
            }
            else
            {
                ViLog.Instance.Log(GetType().Name + ": Device array is null");
            }

            if (!retVal) ViLog.Instance.Log(GetType().Name + ":  " + vmci.guestFullName + " - no " + typeof(T).Name + " (good)");

            return retVal;
        }
    }
}

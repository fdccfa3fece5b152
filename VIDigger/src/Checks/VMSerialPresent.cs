namespace VIDigger.Checks
{
    using System;
    using System.Text;
    using VimApi;

    ///<summary>
    /// This check reviews the VMs on the system to see if they contain a serial port backed by a file
    /// </summary>
    /// 
    class VMSerialPresent : VMConfig
    {
        /// <summary>
        /// Set only in ProcessResults once any VM has a file-backed serial port, and never reset
        /// afterwards.
        /// </summary>
        private bool _serialDrivePresent;

        /// <summary>
        /// Default constructor
        /// </summary>
        public VMSerialPresent() : base()
        {
        }

        /// <summary>
        /// Create VMSerialPresent object with reference to the VimService object.
        /// </summary>
        /// <param name="service">Web service object</param>
        public VMSerialPresent(VimService service) : base(service)
        {
            Name = "vmconfig_serialpresent";
            DisplayName = "Serial Drive Present";
            _serialDrivePresent = false;
        }

        /// <summary>
        /// Returns if the serial drive was detected in the vm configuration
        /// </summary>
        public bool SerialDrivePresent
        {
            get { return _serialDrivePresent; }
        }

        /// <summary>
        /// Run the check to get the VM configuration info
        /// </summary>
        public override void PerformCheck()
        {           
            GetConfigFromServer();            
        }

        /// <summary>
        /// Process the results of the check
        /// </summary>
        public override DocPackage ProcessResults()
        {
            DocPackage pack = new DocPackage();
            pack.AddId(Name);

            StringBuilder buf = new StringBuilder();

            // Relies on PerformCheck having filled _vmConfigs first.
            for (int i = 0; i < _vmConfigs.Length; i++)
            {
                if (CheckForSerialDevice(_vmConfigs[i]))
                {
                    if (!_serialDrivePresent) _serialDrivePresent = true;
                    // Each flagged VM appends "guestId - guestFullName, ", so two VMs give "a - A,
                    // b - B, " with a trailing comma and space.
                    buf.Append(_vmConfigs[i].guestId + " - " + _vmConfigs[i].guestFullName + ", ");
                }
            }

            // With no VM flagged, the package holds only the id.
            if (_serialDrivePresent) pack.AddVar("desc", "serial", buf.ToString());

            return pack;
        }

        private bool CheckForSerialDevice(VirtualMachineConfigInfo vmci)
        {
            bool retVal = false;
            VirtualHardware vh = vmci.hardware;

            // A VM whose device array is null counts as having no serial port.
            VirtualDevice[] vdArray = vh.device;
            if (vh.device != null)
            {
                foreach (VirtualDevice vd in vdArray)
                {
                    VirtualDeviceBackingInfo vdbi = vd.backing;
                    if (vdbi != null)
                    {
                        // Compares the backing's exact runtime type name, ignoring case. Only file
                        // backings count, so serial ports with other backings are not flagged.
                        if (vdbi.GetType().ToString().ToLower().CompareTo("vimapi.virtualserialportfilebackinginfo") == 0)
                        {
                            // The loop continues after a match, so every file-backed port on the
                            // VM is logged.
                            retVal = true;
                            ViLog.Instance.Log("VMSerialPresent: " + vmci.guestFullName + " - Serial device detected (bad)");

                        }
                    }
                }
            }
            else
            {
                ViLog.Instance.Log("VMSerialPresent: Device array is null");
            }

            if (!retVal) ViLog.Instance.Log("VMSerialPresent:  " + vmci.guestFullName + " - Serial device not detected (good)");

            return retVal;
        }
    }
}

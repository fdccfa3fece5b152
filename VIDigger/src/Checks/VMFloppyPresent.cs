namespace VIDigger.Checks
{
    using VimApi;

    ///<summary>
    /// This check reviews the VMs on the system to see if they contain a floppy drive
    /// </summary>
    class VMFloppyPresent : VMDevicePresent<VirtualFloppy>
    {
        public VMFloppyPresent(VimService service)
            : base(service, "vmconfig_floppypresent", "Floppy Drive Present", "desc", "floppy")
        {
        }
    }
}

namespace VIDigger.Checks
{
    using VimApi;

    ///<summary>
    /// This check reviews the VMs on the system to see if they use non-persistent storage: a
    /// virtual disk in a non-persistent disk mode loses its changes at power off.
    /// </summary>
    class NPSStorage : VMDevicePresent<VirtualDisk>
    {
        public NPSStorage(VimService service)
            : base(service, "vmconfig_npsstorage", "Non-Persistent Storage", "aff", "affected")
        {
        }

        // nonpersistent and independent_nonpersistent
        protected override bool Counts(VirtualDisk disk)
        {
            VirtualDiskFlatVer2BackingInfo backing = disk.backing as VirtualDiskFlatVer2BackingInfo;
            return backing != null && backing.diskMode != null && backing.diskMode.EndsWith("nonpersistent");
        }
    }
}

namespace VIDigger.Checks
{
    using VimApi;

    ///<summary>
    /// This check reviews the VMs on the system to see if they contain a parallel port
    /// </summary>
    class VMParallelPresent : VMDevicePresent<VirtualParallelPort>
    {
        public VMParallelPresent(VimService service)
            : base(service, "vmconfig_parallelpresent", "Parallel Port Present", "desc", "parallel")
        {
        }
    }
}

/*
 * Holds three host metrics as mutable long values behind plain get/set properties. Nothing checks
 * them, so negative or zero values are stored unchanged.
 */
namespace AppViewSvc
{
    class HostDetails
    {
        private long cpuHz;
        private long memoryBytes;
        private long ioLatency;

        /// <summary>
        /// Chains to the three-argument constructor, so every metric starts at zero.
        /// </summary>
        public HostDetails()
            : this(0, 0, 0)
        { }

        public HostDetails(long cpuHz, long memoryBytes, long ioLatency)
        {
            this.cpuHz = cpuHz;
            this.memoryBytes = memoryBytes;
            this.ioLatency = ioLatency;
        }

        public long CpuHz
        {
            get { return cpuHz; }
            set { cpuHz = value; }
        }

        public long MemoryBytes
        {
            get { return memoryBytes; }
            set { memoryBytes = value; }
        }

        public long IoLatency
        {
            get { return ioLatency; }
            set { ioLatency = value; }
        }
    }
}

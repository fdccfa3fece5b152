/*
 * Defines two plain data holders. HostDetails carries one host's CPU and memory capacity, usage,
 * I/O latency and powered-on VM count. CollectionParameters carries utilization thresholds, a
 * latency limit and a growth capacity value. Both expose every field through a getter and setter
 * and have a default constructor that chains to the full one with zeros, and neither runs any
 * logic of its own.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Windows.Forms;

using VC = VimApi;

namespace AppView
{
    internal class HostDetails
    {
        private long cpuHz;
        private long cpuCores;
        private long memoryBytes;
        private long ioLatency;
        private long cpuHzUsed;
        private long memoryBytesUsed;
        private int poweredOnVms;

        /// <summary>
        /// Chains to the full constructor so every value starts at zero.
        /// </summary>
        public HostDetails() : this(0L, 0L, 0L, 0L, 0L, 0)
        {
        }

        /// <summary>
        /// cpuCores is not a constructor parameter; it keeps its default of zero until set through
        /// CpuCores.
        /// </summary>
        public HostDetails(Int64 cpuHz, Int64 memoryBytes, Int64 ioLatency, Int64 cpuHzUsed, Int64 memoryBytesUsed, int poweredOnVms)
        {
            this.cpuHz = cpuHz;
            this.memoryBytes = memoryBytes;
            this.ioLatency = ioLatency;
            this.cpuHzUsed = cpuHzUsed;
            this.memoryBytesUsed = memoryBytesUsed;
            this.poweredOnVms = poweredOnVms;
        }

        public Int64 CpuHz
        {
            get { return cpuHz; }
            set { cpuHz = value; }
        }

        /// <summary>
        /// Set apart from the constructor, so zero can mean no core count was recorded.
        /// </summary>
        public Int64 CpuCores
        {
            get { return cpuCores; }
            set { cpuCores = value; }
        }

        public Int64 MemoryBytes
        {
            get { return memoryBytes; }
            set { memoryBytes = value; }
        }

        public Int64 IoLatency
        {
            get { return ioLatency; }
            set { ioLatency = value; }
        }

        public Int64 CpuHzUsed
        {
            get { return cpuHzUsed; }
            set { cpuHzUsed = value; }
        }

        public Int64 MemoryBytesUsed
        {
            get { return memoryBytesUsed; }
            set { memoryBytesUsed = value; }
        }

        public int PoweredOnVms
        {
            get { return poweredOnVms; }
            set { poweredOnVms = value; }
        }
    }

    /// <summary>
    /// This class provides that data-transport object which stores all of the parameters
    /// used to derive what statistics to extract from a performance counter sampling.
    /// 
    /// Three values are directly determined by the rules criteria (max and min utilization
    /// thresholds and max I/O latency).  The fourth value (growth capacity) is an
    /// approximation based upon a difference between ideal and utilized conditions. 
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    public class CollectionParameters
    {
        /// <summary>
        /// Nothing here checks that minUtil is below maxUtil or that any value is non-negative.
        /// </summary>
        long maxUtil;
        long minUtil;
        long maxLatency;
        long growthCapacity;

        /// <summary>
        /// Chains to the full constructor, giving all four parameters zero.
        /// </summary>
        public CollectionParameters()
            : this(0L, 0L, 0L, 0L)
        {
        }

        /// <summary>
        /// The argument order is max, min, latency, growth. Since all four are Int64, swapping the
        /// first two still compiles.
        /// </summary>
        public CollectionParameters(Int64 maxUtil, Int64 minUtil, Int64 maxLatency, Int64 growthCapacity)
        {
            this.maxUtil = maxUtil;
            this.minUtil = minUtil;
            this.maxLatency = maxLatency;
            this.growthCapacity = growthCapacity;
        }

        public Int64 MaxUtil
        {
            get { return maxUtil; }
            set { maxUtil = value; }
        }

        public Int64 MinUtil
        {
            get { return minUtil; }
            set { minUtil = value; }
        }

        public Int64 MaxLatency
        {
            get { return maxLatency; }
            set { maxLatency = value; }
        }
    
        public Int64 GrowthCapacity
        {
            get { return growthCapacity; }
            set { growthCapacity = value; }
        }
    }
}

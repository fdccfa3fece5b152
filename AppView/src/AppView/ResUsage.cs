using System;
using System.Collections.Generic;

namespace AppView
{
    /// <summary>
    /// This class represents a resource usage report for a VirtualCenter object
    /// 
    /// This class provides the actual resource usage numbers as well as a flag
    /// that should be set to indicate if the usage numbers indicate an over-
    /// utilized resource condition.
    /// </summary>
    public class ResUsage : IRes
    {
        public long Value { get; set; }
        public VmAppViewState ResState { get; set; }

        /// <summary>
        /// ResState is left at its default here; callers set it once the value has been judged
        /// against thresholds.
        /// </summary>
        public ResUsage(long val)
        {
            this.Value = val;
        }

        public ResUsage()
        {
        }
    }

    /// <summary>
    /// This class provides resource usage and totals for a VirtualCenter object
    /// 
    /// This class provides the actual resource usage numbers as well as a flag
    /// that should be set to indicate if the usage numbers indicate an over-
    /// utilized resource condition.
    /// </summary>
    public class ResUsageWithTotals : IResTotal
    {
        public long Value { get; set; }
        public long Total { get; set; }
        public VmAppViewState ResState { get; set; }

        /// <summary>
        /// Value and Total share a unit, so Value divided by Total gives the fraction used.
        /// </summary>
        public ResUsageWithTotals(long val, long total)
        {
            this.Value = val;
            this.Total = total;
        }

        public ResUsageWithTotals()
        {
        }
    }

    /// <summary>
    /// This class provides for resource usage and counts for a VirtualCenter object
    /// 
    /// This class provides the actual resource usage numbers as well as a flag
    /// that should be set to indicate if the usage numbers indicate an over-
    /// utilized resource condition.  This class also provides the ability to integrate
    /// usage totals as well as a count of the resource totals
    /// </summary>
    public class ResUsageWithCount : IResTotal, IResCount
    {
        public long Value { get; set; }
        public long Total { get; set; }
        public VmAppViewState ResState { get; set; }
        public long ItemCount { get; set; }

        /// <summary>
        /// The count is kept apart from Total, so for processor figures Total can hold capacity
        /// while ItemCount holds the number of units behind it.
        /// </summary>
        public ResUsageWithCount(long val, long total, long count)
        {
            this.Value = val;
            this.Total = total;
            this.ItemCount = count;
        }

        public ResUsageWithCount()
        {
        }
    }

    public class Usages
    {
        /// <summary>
        /// Each resource type maps to the usage shape it needs: disk I/O holds only a value,
        /// memory, storage and network add a total, and processor also keeps an item count. Readers
        /// that cast an entry to a richer shape depend on this pairing.
        /// </summary>
        public Dictionary<ResourceType, IRes> type2usage = new Dictionary<ResourceType, IRes>
        {
            {ResourceType.DiskIO, new ResUsage() },
            {ResourceType.Memory, new ResUsageWithTotals()},
            {ResourceType.Storage, new ResUsageWithTotals() },
            {ResourceType.CPU, new ResUsageWithCount() },
            {ResourceType.Network, new ResUsageWithTotals() },
        };
      
    }
}

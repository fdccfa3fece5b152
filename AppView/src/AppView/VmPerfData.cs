/*
 * Classifies each resource reading of a VM as OK, performance alarm, waste alarm or unknown.
 * VmPerfData holds one usage object per resource type, and ResChecker maps the same five types to
 * a checker, so ResUsages[type] can be paired with Checks[type] and a limit. Each checker writes
 * the resulting state into the usage object and also returns it.
 */
using System;
using System.Collections.Generic;

namespace AppView
{
    class CheckDiskIOValues : IResChecker 
    {
        /// <summary>
        /// Disk I/O is judged on the raw value, not a percentage: a value strictly above HighValue
        /// is a performance alarm, and anything else, including a value equal to HighValue, is OK.
        /// LowValue is ignored.
        /// </summary>
        public VmAppViewState CheckRes(IRes perfData, IResLimit limit)
        {
            if (perfData.Value > limit.HighValue)
            {
                perfData.ResState = VmAppViewState.PerfAlarm;
            }
            else
            {
                perfData.ResState = VmAppViewState.OK;
            }
            return perfData.ResState;
        }
    }

    class CheckUtilizations : IResChecker
    {
        public VmAppViewState CheckRes(IRes perfData, IResLimit limit)
        {
            // Starts as Unknown, which is kept when the reading has no total or the total is zero,
            // so the division below never runs with a zero divisor.
            perfData.ResState = VmAppViewState.Unknown;
            if (perfData is IResTotal)
            {
                IResTotal totalRes = (IResTotal)perfData;
                if (totalRes.Total != 0)
                {
                    perfData.ResState = VmAppViewState.OK;
                    // Example: Value 30 and Total 200 give 15; with LowValue 20 that is a waste
                    // alarm, and with HighValue 10 it would be a performance alarm instead,
                    // because the high check runs first.
                    double utilization = 100 * perfData.Value / totalRes.Total;
                    if (utilization > limit.HighValue)
                    {
                        perfData.ResState = VmAppViewState.PerfAlarm;
                    }
                    else if (utilization < limit.LowValue)
                    {
                        perfData.ResState = VmAppViewState.WasteAlarm;
                    }
                }
            }
            return perfData.ResState;
        }
    }

    class CheckCPUUtilizations : IResChecker
    {
        public VmAppViewState CheckRes(IRes perfData, IResLimit limit)
        {
            perfData.ResState = VmAppViewState.Unknown;
            if (perfData is IResTotal)
            {
                IResTotal totalRes = (IResTotal)perfData;
                if (totalRes.Total != 0)
                {
                    perfData.ResState = VmAppViewState.OK;
                    double utilization = 100 * perfData.Value / totalRes.Total;
                    if (utilization > limit.HighValue)
                    {
                        perfData.ResState = VmAppViewState.PerfAlarm;
                    }
                    else if (utilization < limit.LowValue && perfData is IResCount)
                    {
                        IResCount resCount = perfData as IResCount;
                        if (resCount != null && resCount.ItemCount > 1)
                        {
                            perfData.ResState = VmAppViewState.WasteAlarm;
                        }
                    }
                }
            }
            return perfData.ResState;
        }
    }

    public class ResChecker
    {
        /// <summary>
        /// Static and shared by all callers; Memory, Storage and Network each get their own
        /// CheckUtilizations instance.
        /// </summary>
        static Dictionary<ResourceType, IResChecker> checks =
            new Dictionary<ResourceType, IResChecker>() 
            {
                {ResourceType.CPU, new CheckCPUUtilizations()},
                {ResourceType.Memory, new CheckUtilizations()},
                {ResourceType.Storage, new CheckUtilizations()},
                {ResourceType.DiskIO, new CheckDiskIOValues()},
                {ResourceType.Network, new CheckUtilizations()}
            };
        public static Dictionary<ResourceType, IResChecker> Checks
        {
            get
            {
                return ResChecker.checks;
            }
        }
    }
    
    public class VmPerfData
    {
        /// <summary>
        /// Created per instance with one fresh usage object for each resource type, using the same
        /// keys as ResChecker.Checks.
        /// </summary>
        private Dictionary<ResourceType, IRes> type2usage
            = new Dictionary<ResourceType, IRes>() 
            {
                {ResourceType.CPU, new ResUsageWithCount()},
                {ResourceType.Memory, new ResUsageWithTotals()},
                {ResourceType.Storage, new ResUsageWithTotals()},
                {ResourceType.Network, new ResUsageWithTotals()},
                {ResourceType.DiskIO, new ResUsage()}
            };

        public Dictionary<ResourceType, IRes> ResUsages
        {
            get
            {
                return type2usage;
            }
        }

        public VmPerfData()
        {
        }
    }
}

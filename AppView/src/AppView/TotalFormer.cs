/*
 * Picks the display former for a resource type once, at construction. CreateTotals later applies
 * that former to a status control together with the stored reading.
 */
using System;
using System.Collections.Generic;

namespace AppView
{
    public interface ITotalFormer
    {
        void CheckResTotal(IRes res, ucResStatus ctl);
    }

    public class TotalFormer
    {
        /// <summary>
        /// Shared formers, one per resource type. A type missing here makes the constructor throw
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<ResourceType, ITotalFormer> type2total = new Dictionary<ResourceType, ITotalFormer>()
        {
            { ResourceType.CPU, new CpuResTotal() },
            { ResourceType.Memory, new MemResTotal()},
            { ResourceType.Storage, new StorageResTotal()},
            { ResourceType.Network, new NetResTotal()},
            { ResourceType.DiskIO, new DiskIOResTotal()},
        };

        private IRes resData;
        private ITotalFormer former;

        public TotalFormer(ResourceType res, IRes resData)
        {
            this.resData = resData;
            // The reading must match the type's expected interfaces, or the cast inside the former
            // throws later in CreateTotals.
            former = type2total[res];
        }

        public void CreateTotals(ucResStatus ctl)
        {
            former.CheckResTotal(resData, ctl);
        }
    }
}

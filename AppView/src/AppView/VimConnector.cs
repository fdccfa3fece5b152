/*
 * Connects to a VimApi endpoint with a login and password, reads inventory and performance
 * counters, and condenses them into a VCSummary: object counts, capacity and usage totals, counts
 * of over- and under-sized VMs, and an estimate of how many more VMs would fit. getESXVCStats
 * reads datacenters, datastores, hosts, resource pools, clusters and VMs in that order. Datastores
 * must come before hosts, because hosts look up datastore types in dsTypes. Hosts must come before
 * VMs, because each VM's usage is charged to its host's HostDetails. getMaxAverageMetricValue
 * supplies the per-object performance figures, and the summary's event log is saved to a file when
 * collection ends. test writes a separate plain-text inventory dump and shows any error in a
 * message box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using VimApi;
using VimUtils;

namespace AppView
{
    class VimConnector
    {
        public static string url2mob(string url)
        {
            return url.Replace("http://", "https://") + (url.EndsWith("/") ? "" : "/") + "mob";
        }

        /// <summary>
        /// Builds the sdk endpoint the same way as url2mob; getESXVCStats passes this form to
        /// ClientInfo.init.
        /// </summary>
        public static string url2sdk(string url)
        {
            return url.Replace("http://", "https://") + (url.EndsWith("/") ? "" : "/") + "sdk";
        }

        /// <summary>
        /// The log file sits at a fixed subpath under the machine-wide common application data
        /// folder, so every run writes to the same place.
        /// </summary>
        public static string getLogFilePath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\VKernel\log.txt";
        }

        /// <summary>
        /// Returns a populated VCSummary and never throws for collection errors: any exception is
        /// logged and copied into ErrorMessage, and the counters gathered up to that point are
        /// kept. collectionParams supplies the thresholds: MinUtil and MaxUtil are percentages, and
        /// MaxLatency is compared against the host latency sums in milliseconds.
        /// </summary>
        public static VCSummary getESXVCStats(string url, string login, string password, CollectionParameters collectionParams)
        {
            VCSummary r = new VCSummary();
            // If init or clientConnect throw, control comes straight to the outer catch without
            // passing the inner finally, so no disconnect is attempted in that case.
            try
            {
                r.logEvent(String.Format("------ Start collection from {0}. MaxUtilization = {1}%, MinUtilization = {2}%, MaxLatency = {3}ms, GrowthCapacity = {4}% ------",
                    url, collectionParams.MaxUtil, collectionParams.MinUtil, collectionParams.MaxLatency, collectionParams.GrowthCapacity));
                ClientInfo clientInfo = new ClientInfo();
                r.logEvent("Init connection to ESX/VC");
                // The caller may pass either scheme; url2sdk forces https and appends the sdk path
                // before the connection is made.
                clientInfo.init(url2sdk(url), login, password);
                clientInfo.SvcUtil.clientConnect();
                // Everything after a successful connect sits inside this try so that the finally
                // below disconnects, whether collection completes or throws.
                try
                {
                    r.logEvent("Retrieve performance counter information from ESX/VC");
                    ManagedObjectReference perfManager = clientInfo.Connection.ServiceContent.perfManager;
                    // The full list of performance counters the server knows is read once here;
                    // the loop below picks out the four it needs by descriptor.
                    VimApi.PerfCounterInfo[] perfCounterInfos = (VimApi.PerfCounterInfo[])clientInfo.SvcUtil.getDynamicProperty(perfManager, "perfCounter");
                    VimApi.PerfCounterInfo totalReadLatencyInfo = null;
                    VimApi.PerfCounterInfo totalWriteLatencyInfo = null;
                    VimApi.PerfCounterInfo cpuUsageInfo = null;
                    VimApi.PerfCounterInfo memUsageInfo = null;
                    // A counter is accepted only if its name key, group key, rollup type and stats
                    // type all match. CPU uses the rate stats type and the other three use
                    // absolute. Any counter that is never found stays null, and
                    // getMaxAverageMetricValue then returns 0 for it.
                    for (int i = 0; i < perfCounterInfos.Length; i++)
                    {
                        if (perfCounterInfos[i].nameInfo.key.Equals("totalReadLatency") && perfCounterInfos[i].groupInfo.key.Equals("disk") &&
                            perfCounterInfos[i].rollupType.Equals(VimApi.PerfSummaryType.average) &&
                            perfCounterInfos[i].statsType.Equals(VimApi.PerfStatsType.absolute))
                        {
                            r.logEvent("Total read latency performance counter found");
                            totalReadLatencyInfo = perfCounterInfos[i];
                        }
                        else if (perfCounterInfos[i].nameInfo.key.Equals("totalWriteLatency") && perfCounterInfos[i].groupInfo.key.Equals("disk") &&
                            perfCounterInfos[i].rollupType.Equals(VimApi.PerfSummaryType.average) &&
                            perfCounterInfos[i].statsType.Equals(VimApi.PerfStatsType.absolute))
                        {
                            r.logEvent("Total write latency performance counter found");
                            totalWriteLatencyInfo = perfCounterInfos[i];
                        }
                        else if (perfCounterInfos[i].nameInfo.key.Equals("usagemhz") && perfCounterInfos[i].groupInfo.key.Equals("cpu") &&
                            perfCounterInfos[i].rollupType.Equals(VimApi.PerfSummaryType.average) &&
                            perfCounterInfos[i].statsType.Equals(VimApi.PerfStatsType.rate))
                        {
                            r.logEvent("CPU usage performance counter found");
                            cpuUsageInfo = perfCounterInfos[i];
                        }
                        else if (perfCounterInfos[i].nameInfo.key.Equals("active") && perfCounterInfos[i].groupInfo.key.Equals("mem") &&
                            perfCounterInfos[i].rollupType.Equals(VimApi.PerfSummaryType.average) &&
                            perfCounterInfos[i].statsType.Equals(VimApi.PerfStatsType.absolute))
                        {
                            r.logEvent("Memory usage performance counter found");
                            memUsageInfo = perfCounterInfos[i];
                        }
                        // The scan stops as soon as all four counters are found; when some are
                        // missing it runs to the end of the list.
                        if (totalReadLatencyInfo != null && totalWriteLatencyInfo != null && cpuUsageInfo != null && memUsageInfo != null)
                        {
                            break;
                        }
                    }
                    r.logEvent("*** Start collecting datacenter info ***");
                    // Each request lists a managed object type first and then the property paths
                    // to fetch for it; the same pattern is reused for every pass below.
                    string[][] props = new string[][] { new string[] { "Datacenter", "name" }};
                    ObjectContent[] objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                    if (objects != null)
                    {
                        foreach (ObjectContent o in objects)
                        {
                            DynamicProperty[] vals = o.propSet;
                            if (vals != null)
                            {
                                foreach (DynamicProperty val in vals)
                                {
                                    if (val.name.Equals("name"))
                                    {
                                        r.logEvent(String.Format("Datacenter {0}", (string)val.val));
                                    }
                                }
                            }
                            // Every datacenter name is logged, but an object whose reference value
                            // is "ha-datacenter" is not added to the count.
                            if (!o.obj.Value.Equals("ha-datacenter"))
                            {
                                r.DataCenters++;
                            }
                        }
                    }
                    r.logEvent("*** Finished collecting datacenter info ***");
                    // Maps a datastore reference value to its type string, filled here and read in
                    // the host pass to decide whether latency is measured.
                    Dictionary<string, string> dsTypes = new Dictionary<string, string>();
                    r.logEvent("*** Start collecting datastore info ***");
                    props = new string[][] { new string[] { "Datastore", "summary" } };
                    objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                    // The datastore count is the number of returned objects, including any that
                    // come back without a summary.
                    r.DataStores = objects == null ? 0 : objects.Length;
                    r.logEvent(String.Format("Found {0} datastores", r.DataStores));
                    if (objects != null)
                    {
                        foreach (ObjectContent o in objects)
                        {
                            DynamicProperty[] vals = o.propSet;
                            VimApi.DatastoreSummary summary = null;
                            if (vals != null)
                            {
                                foreach (DynamicProperty val in vals)
                                {
                                    if (val.name.Equals("summary"))
                                    {
                                        summary = (VimApi.DatastoreSummary)val.val;
                                    }
                                }
                                if (summary != null)
                                {
                                    r.logEvent(String.Format("Datastore {0}. Type = {1}, Capacity = {2}", summary.name, summary.type, VCSummary.formatValue(summary.capacity, VCSummary.MEMORY_UNIT)));
                                    // StorageMemory is the total datastore capacity in bytes. The
                                    // storage headroom estimate at the end takes MaxUtil percent
                                    // of it.
                                    r.StorageMemory += summary.capacity;
                                    // Dictionary.Add throws on a repeated reference value; the
                                    // outer catch would then record it as the collection error.
                                    dsTypes.Add(o.obj.Value, summary.type);
                                }
                            }
                        }
                    }
                    r.logEvent("*** Finished collecting datastore info ***");
                    // HostDetails per host, keyed by the host reference value. VM records find
                    // their host here through runtime.host.
                    Dictionary<string, HostDetails> hosts = new Dictionary<string, HostDetails>();
                    r.logEvent("*** Start collecting host info ***");
                    props = new string[][] { new string[] { "HostSystem", "summary.config", "hardware", "datastore" } };
                    objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                    // Hosts counts every returned HostSystem object, even those whose properties
                    // could not be read.
                    r.Hosts = objects == null ? 0 : objects.Length;
                    r.logEvent(String.Format("Found {0} hosts", r.Hosts));
                    if (objects != null)
                    {
                        foreach (ObjectContent o in objects)
                        {
                            DynamicProperty[] vals = o.propSet;
                            VimApi.HostHardwareInfo hardware = null;
                            ManagedObjectReference[] datastores = null;
                            HostConfigSummary summary = null;
                            if (vals != null)
                            {
                                foreach (DynamicProperty val in vals)
                                {
                                    String name = val.name;
                                    if (val.name.Equals("hardware"))
                                    {
                                        hardware = (VimApi.HostHardwareInfo)val.val;
                                    }
                                    else if (val.name.Equals("datastore"))
                                    {
                                        datastores = (ManagedObjectReference[])val.val;
                                    }
                                    else if (name.Equals("summary.config"))
                                    {
                                        summary = (HostConfigSummary)val.val;
                                    }
                                }

                                // A HostDetails entry is created for every host with a property
                                // set, even when hardware is missing. Such a host keeps the
                                // default capacity values and is still keyed for VM lookups.
                                HostDetails hostDetails = new HostDetails();
                                // Used only for logging; a host without a config summary logs with
                                // an empty name.
                                String hostName = summary==null?"":summary.name;
                                if (hardware != null)
                                {
                                    r.logEvent(String.Format("Host {0}. Hz = {1}, Sockets = {2}, Cores = {3}, Memory = {4}",
                                        hostName,
                                        VCSummary.formatValue(hardware.cpuInfo.hz, VCSummary.FREQUENCY_UNIT),
                                        hardware.cpuInfo.numCpuPackages,
                                        hardware.cpuInfo.numCpuCores,
                                        VCSummary.formatValue(hardware.memorySize, VCSummary.MEMORY_UNIT)
                                        ));
                                    // The per-core clock and the core count are stored on the host.
                                    // The capacity and per-VM calculations multiply them themselves.
                                    hostDetails.CpuHz = hardware.cpuInfo.hz;
                                    hostDetails.CpuCores = hardware.cpuInfo.numCpuCores;
                                    // The totals add up across hosts. HostCpuHz is the clock times
                                    // the core count, so a 2 GHz host with 8 cores adds 16 GHz.
                                    r.HostCpuPkgs += hardware.cpuInfo.numCpuPackages;
                                    r.HostCpuCores += hardware.cpuInfo.numCpuCores;
                                    r.HostCpuHz += hardware.cpuInfo.hz * hardware.cpuInfo.numCpuCores;
                                    r.HostMemory += hardware.memorySize;
                                    hostDetails.MemoryBytes = hardware.memorySize;
                                }
                                // Latency is measured only for hosts that see at least one
                                // datastore whose type is not "NFS". Datastores missing from
                                // dsTypes are ignored, and the loop stops at the first match.
                                bool hasNonNFS = false;
                                if (datastores != null && datastores.Length > 0)
                                {
                                    for (int i = 0; i < datastores.Length; i++)
                                    {
                                        string type;
                                        if (dsTypes.TryGetValue(datastores[i].Value, out type))
                                        {
                                            if (!type.Equals("NFS"))
                                            {
                                                hasNonNFS = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                r.logEvent(String.Format("\thost {0} non-NFS storages", hasNonNFS?"has":"does not have"));
                                if (hasNonNFS)
                                {
                                    // The host's I/O latency is the larger read-latency average
                                    // plus the larger write-latency average, both taken over
                                    // interval id 20. For example, 5 ms read and 8 ms write give
                                    // 13 ms, which is later compared with MaxLatency. Hosts that
                                    // skip this keep the HostDetails default.
                                    hostDetails.IoLatency =
                                        getMaxAverageMetricValue(clientInfo, perfManager, o.obj, totalReadLatencyInfo, 20, r) +
                                        getMaxAverageMetricValue(clientInfo, perfManager, o.obj, totalWriteLatencyInfo, 20, r);
                                    r.logEvent(String.Format("\thost latency is {0} ms", hostDetails.IoLatency));
                                }
                                // Only hosts with a property set reach this point, so VMs on other
                                // hosts find no entry and are left out of the per-host capacity
                                // math.
                                hosts.Add(o.obj.Value, hostDetails);
                            }
                        }
                    }
                    r.logEvent("*** Finished collecting host info ***");
                    r.logEvent("*** Start collecting resource pool info ***");
                    // The parent reference is fetched so that pools can be filtered by the type of
                    // their parent.
                    props = new string[][] { new string[] { "ResourcePool", "parent", "name" } };
                    objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                    if (objects != null)
                    {
                        foreach (ObjectContent o in objects)
                        {
                            DynamicProperty[] vals = o.propSet;
                            ManagedObjectReference parent = null;
                            string name = "";
                            if (vals != null)
                            {
                                foreach (DynamicProperty val in vals)
                                {
                                    if (val.name.Equals("parent"))
                                    {
                                        parent = (ManagedObjectReference)val.val;
                                    }
                                    else if (val.name.Equals("name"))
                                    {
                                        name = (string)val.val;
                                    }
                                }
                                // Pools whose parent is a cluster or a standalone compute resource
                                // are not counted. Only pools nested under another object type,
                                // such as another pool, add to ResourcePools. Pools with no parent
                                // are skipped as well.
                                if (parent != null && !parent.type.Equals("ClusterComputeResource") && !parent.type.Equals("ComputeResource")) 
                                {
                                    r.logEvent(String.Format("Resource Pool {0}", name));
                                    r.ResourcePools++;
                                }
                            }
                        }
                    }
                    r.logEvent("*** Finish collecting resource pool info ***");
                    r.logEvent("*** Start collecting cluster info ***");
                    props = new string[][] { new string[] { "ClusterComputeResource", "name" } };
                    objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                    // The cluster count is the number of returned objects; the name is read only
                    // for the log.
                    r.Clusters = objects == null ? 0 : objects.Length;
                    r.logEvent(String.Format("Found {0} clusters", r.Clusters));
                    if (objects != null)
                    {
                        foreach (ObjectContent o in objects)
                        {
                            DynamicProperty[] vals = o.propSet;
                            if (vals != null)
                            {
                                foreach (DynamicProperty val in vals)
                                {
                                    if (val.name.Equals("name"))
                                    {
                                        r.logEvent(String.Format("Cluster {0}", (string)val.val));
                                    }
                                }
                            }
                        }
                    }
                    r.logEvent("*** Finished collecting cluster info ***");
                    r.logEvent("*** Start collecting VM info ***");
                    // One request fetches every VM property the pass needs: identity, power state,
                    // host, hardware, guest disks and snapshots.
                    props = new string[][] { new string[] { "VirtualMachine", "config.name", "config.template", "runtime.powerState",
                        "runtime.host", "config.hardware", "summary.quickStats", "guest.disk", "snapshot.rootSnapshotList" } };
                    objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                    if (objects != null)
                    {
                        foreach (ObjectContent o in objects)
                        {
                            DynamicProperty[] vals = o.propSet;
                            // Defaults apply when a property is absent: not a template, not
                            // powered on, no host, no hardware and no guest disks.
                            bool powerOn = false;
                            bool template = false;
                            ManagedObjectReference host = null;
                            VirtualHardware hardware = null;
                            GuestDiskInfo[] guestDisks = null;
                            VimApi.VirtualMachineSnapshotTree[] rootSnapshotList = null;
                            string name = null;
                            if (vals != null)
                            {
                                foreach (DynamicProperty val in vals)
                                {
                                    String propName = val.name;
                                    if (propName.Equals("config.template"))
                                    {
                                        template = (Boolean)val.val;
                                    }
                                    else if (propName.Equals("config.name"))
                                    {
                                        name = (string)val.val;
                                    }
                                    else if (propName.Equals("runtime.powerState"))
                                    {
                                        // Only the exact poweredOn state counts as on; every other
                                        // power state falls into the powered-off count below.
                                        powerOn = ((VimApi.VirtualMachinePowerState)val.val).Equals(VimApi.VirtualMachinePowerState.poweredOn);
                                    }
                                    else if (propName.Equals("runtime.host"))
                                    {
                                        host = (ManagedObjectReference)val.val;
                                    }
                                    else if (propName.Equals("config.hardware"))
                                    {
                                        hardware = (VimApi.VirtualHardware)val.val;
                                    }
                                    else if (propName.Equals("summary.quickStats"))
                                    {
                                        VimApi.VirtualMachineQuickStats stats = (VimApi.VirtualMachineQuickStats)val.val;
                                    }
                                    else if (propName.Equals("guest.disk"))
                                    {
                                        guestDisks = (GuestDiskInfo[])val.val;
                                    }
                                    else if (propName.Equals("snapshot.rootSnapshotList"))
                                    {
                                        rootSnapshotList = (VimApi.VirtualMachineSnapshotTree[])val.val;
                                    }
                                }
                                // Templates are counted apart from powered-on and powered-off VMs,
                                // but their guest disks and storage still feed the storage totals
                                // below.
                                if (template)
                                {
                                    r.Templates++;
                                    r.logEvent(String.Format("Template {0}", name));
                                }
                                else
                                {
                                    r.logEvent(String.Format("Powered {0} VM {1}", powerOn ? "On" : "Off", name));
                                    if (powerOn)
                                    {
                                        r.PoweredOnVms++;
                                    }
                                    else
                                    {
                                        r.PoweredOffVms++;
                                    }
                                }
                                long guestCapacity = 0;
                                long guestFree = 0;
                                // Capacity and free space are summed only from disks that report
                                // them, so a disk that reports only capacity raises the computed
                                // usage.
                                if (guestDisks != null && guestDisks.Length > 0)
                                {
                                    for (int i = 0; i < guestDisks.Length; i++)
                                    {
                                        r.logEvent(String.Format("\tGuest disk {0}. Capacity = {1}, FreeSpace = {2}",
                                            guestDisks[i].diskPath,
                                            guestDisks[i].capacitySpecified ? VCSummary.formatValue(guestDisks[i].capacity, VCSummary.MEMORY_UNIT) : "-",
                                            guestDisks[i].freeSpaceSpecified ? VCSummary.formatValue(guestDisks[i].freeSpace, VCSummary.MEMORY_UNIT) : "-"
                                        ));
                                        if (guestDisks[i].capacitySpecified)
                                        {
                                            guestCapacity += guestDisks[i].capacity;
                                        }
                                        if (guestDisks[i].freeSpaceSpecified)
                                        {
                                            guestFree += guestDisks[i].freeSpace;
                                        }
                                    }
                                    // Guest disk usage is the used share of the summed capacity,
                                    // rounded. For example, 100 GB capacity with 30 GB free gives
                                    // 70. A value strictly below MinUtil counts as excessive
                                    // storage and strictly above MaxUtil as insufficient; values
                                    // equal to either bound count as neither.
                                    if (guestCapacity > 0)
                                    {
                                        long storageUtil = (long)Math.Round(100d * (guestCapacity - guestFree) / guestCapacity);
                                        r.logEvent(String.Format("\tDisk usage ratio {0}%", storageUtil));
                                        if (storageUtil < collectionParams.MinUtil)
                                        {
                                            r.ExcessiveStorageVms++;
                                        }
                                        else if (storageUtil > collectionParams.MaxUtil)
                                        {
                                            r.InsufficientStorageVms++;
                                        }
                                    }
                                }
                                // Used guest space is added for every VM with a property set,
                                // templates and powered-off VMs included. This total drives the
                                // storage headroom estimate.
                                r.TotalStorageUtilized += guestCapacity - guestFree + getTotalSnapshotStorage(clientInfo, rootSnapshotList);
                                // Performance counters are queried only for powered-on VMs, so
                                // powered-off VMs add nothing to CPU, memory or allocation totals.
                                if (powerOn)
                                {
                                    HostDetails hostDetails = null;
                                    // Each value is the largest per-instance average over interval
                                    // id 20, or 0 when the counter was not found or has no data
                                    // for this VM.
                                    long cpuUsage = getMaxAverageMetricValue(clientInfo, perfManager, o.obj, cpuUsageInfo, 20, r);
                                    long memUsage = getMaxAverageMetricValue(clientInfo, perfManager, o.obj, memUsageInfo, 20, r);
                                    r.logEvent(String.Format("\tCpu usage = {0}, Guest memory usage = {1}",
                                        VCSummary.formatValue(cpuUsage * 1000 * 1000, VCSummary.FREQUENCY_UNIT),
                                        VCSummary.formatValue(memUsage * 1024, VCSummary.MEMORY_UNIT)
                                        ));
                                    // The code treats memory usage as kilobytes, multiplying by
                                    // 1024 to get bytes. It treats CPU usage as megahertz,
                                    // multiplying by 1,000,000 to get hertz.
                                    r.TotalMemoryUtilized += memUsage * 1024;
                                    r.TotalCpuUtilized += cpuUsage * 1000 * 1000;
                                    if (hardware != null)
                                    {
                                        r.logEvent(String.Format("\tvCpu allocated = {0}, Guest memory allocated = {1}",
                                            hardware.numCPU,
                                            VCSummary.formatValue(1024L * 1024 * hardware.memoryMB, VCSummary.MEMORY_UNIT)
                                            ));
                                        // Allocated memory is memoryMB converted to bytes. The
                                        // 1024L literal makes the multiplication long.
                                        r.VirtualMemory += 1024L * 1024 * hardware.memoryMB;
                                        r.VirtualCpuCount += hardware.numCPU;
                                        // Memory utilization is active KB over allocated KB. For
                                        // example, a 2048 MB VM with 524288 KB active gives 100 ×
                                        // 524288 / 2097152 = 25. The same strict MinUtil/MaxUtil
                                        // bands apply, and VMs with no memory figure are left out.
                                        if (hardware.memoryMB > 0 && memUsage > 0)
                                        {
                                            long memUtil = (long)Math.Round(100d * memUsage / (hardware.memoryMB * 1024));
                                            if (memUtil < collectionParams.MinUtil)
                                            {
                                                r.ExcessiveMemoryVms++;
                                            }
                                            else if (memUtil > collectionParams.MaxUtil)
                                            {
                                                r.InsufficientMemoryVms++;
                                            }
                                        }
                                        // A VM counts toward its host only if runtime.host
                                        // resolves to an entry in hosts. Otherwise hostDetails
                                        // stays null, and the CPU banding, latency check and
                                        // per-host usage below are all skipped.
                                        if (host != null && hosts.TryGetValue(host.Value, out hostDetails) && hostDetails != null)
                                        {
                                            hostDetails.PoweredOnVms++;
                                            // The VM's CPU capacity is the host's per-core clock
                                            // times its vCPU count. For example, 2 vCPUs on a 2
                                            // GHz host give 4 GHz, and 1000 MHz of usage is then
                                            // 1e9 / 4e9 = 25.
                                            long cpuHz = hostDetails.CpuHz * hardware.numCPU;
                                            r.VirtualCpuHz += cpuHz;
                                            if (cpuHz != 0)
                                            {
                                                long cpuUtil = (long)Math.Round(100d * cpuUsage * 1000 * 1000 / cpuHz);
                                                if (cpuUtil < collectionParams.MinUtil)
                                                {
                                                    r.ExcessiveCpuVms++;
                                                }
                                                else if (cpuUtil > collectionParams.MaxUtil)
                                                {
                                                    r.InsufficientCpuVms++;
                                                }
                                            }
                                            // A powered-on VM counts as high latency when its
                                            // host's latency exceeds MaxLatency, so every VM on
                                            // such a host is counted.
                                            if (hostDetails.IoLatency > collectionParams.MaxLatency)
                                            {
                                                r.HighIoLatencyVms++;
                                            }
                                        }
                                        // hostDetails is non-null only when the lookup above
                                        // succeeded, so usage is charged only to a resolved host
                                        // and feeds that host's limit below.
                                        if (hostDetails != null)
                                        {
                                            hostDetails.MemoryBytesUsed += memUsage * 1024;
                                            hostDetails.CpuHzUsed += cpuUsage * 1000 * 1000;
                                        }
                                        // Allocated virtual disk space is summed only for
                                        // powered-on VMs with hardware, from each VirtualDisk
                                        // device's capacity in KB converted to bytes.
                                        if (hardware.device != null && hardware.device.Length > 0)
                                        {
                                            foreach (VirtualDevice device in hardware.device)
                                            {
                                                if (device is VirtualDisk)
                                                {
                                                    VirtualDisk disk = (VirtualDisk)device;
                                                    r.logEvent(String.Format("\tVirtual Disk {0}, Capacity = {1}",
                                                        disk.deviceInfo.label,
                                                        VCSummary.formatValue(1024 * disk.capacityInKB, VCSummary.MEMORY_UNIT)));
                                                    r.VirtualStorageMemory += 1024 * disk.capacityInKB;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    r.logEvent("*** Finished collecting VM info ***");
                    r.logEvent("*** Start calculating available capacity ***");
                    // Sums, over hosts within the latency limit, the number of VMs each host could
                    // still take. Hosts above MaxLatency add nothing.
                    int cpuMayBeAdded = 0;
                    foreach (HostDetails hostDetails in hosts.Values)
                    {
                        if (hostDetails.IoLatency <= collectionParams.MaxLatency)
                        {
                            // The memory limit scales the host's current VM count by the remaining
                            // headroom up to MaxUtil percent. For example, with MaxUtil 80,
                            // capacity 100 and 40 used by 4 VMs, (80 - 40) × 4 / 40 = 4. A host
                            // with no recorded usage yields 0.
                            int hostMemVmLimit = (int)Math.Truncate(hostDetails.MemoryBytesUsed != 0 ? ((0.01 * collectionParams.MaxUtil * hostDetails.MemoryBytes) - hostDetails.MemoryBytesUsed) * hostDetails.PoweredOnVms / hostDetails.MemoryBytesUsed : 0);
                            // The same estimate for CPU, against the host's total capacity: the
                            // per-core clock times the cores. Example: MaxUtil 80, a 1 GHz clock on
                            // 2 cores, 0.5 GHz used by 2 VMs gives (1.6 - 0.5) * 2 / 0.5 = 4.4, which
                            // truncates to 4.
                            int hostCpuVmLimit = (int)Math.Truncate(hostDetails.CpuHzUsed != 0 ? ((0.01 * collectionParams.MaxUtil * hostDetails.CpuHz * hostDetails.CpuCores) - hostDetails.CpuHzUsed) * hostDetails.PoweredOnVms / hostDetails.CpuHzUsed : 0);
                            // A host is limited by whichever of memory and CPU runs out first, and
                            // a negative result (already over MaxUtil) adds nothing rather than
                            // subtracting.
                            int hostVmLimit = Math.Min(hostMemVmLimit, hostCpuVmLimit);
                            cpuMayBeAdded += hostVmLimit > 0 ? hostVmLimit : 0;
                        }
                    }
                    // The storage estimate uses the same formula over the whole environment:
                    // MaxUtil percent of total datastore capacity, less the used guest space,
                    // scaled by the powered-on VM count and divided by the used space. It is 0
                    // when nothing is used.
                    int storMayBeAdded = (int)Math.Truncate(r.TotalStorageUtilized != 0 ? ((0.01 * collectionParams.MaxUtil * r.StorageMemory) - r.TotalStorageUtilized) * r.PoweredOnVms / r.TotalStorageUtilized : 0);
                    // The answer is the smaller of the host-based and storage-based estimates,
                    // clamped at 0.
                    int vmsMayBeAdded = Math.Min(cpuMayBeAdded, storMayBeAdded);
                    r.VmsMayBeAdded = vmsMayBeAdded > 0 ? vmsMayBeAdded : 0;
                    // Growth is integer percent of the current powered-on count. For example, 4
                    // more VMs over 10 running gives 40, and it is 0 when none are running.
                    r.GrowthRemaining = r.PoweredOnVms != 0 ? r.VmsMayBeAdded * 100 / r.PoweredOnVms : 0;
                    r.logEvent("*** Finished calculating available capacity ***");
                }
                finally
                {
                    // Runs whether collection finished or threw, so the session is closed before
                    // the exception reaches the catch below.
                    clientInfo.SvcUtil.ClientDisconnect();
                    r.logEvent("*** Disconnected from ESX/VC ***");
                }
            }
            catch (Exception ex)
            {
                // Any exception from connecting, querying or casting ends collection here. The
                // message and stack go into the log, and ErrorMessage tells the caller that the
                // returned numbers are partial.
                r.logEvent(String.Format("ERROR - {0}.\n\tStack - {1}", ex.Message, ex.StackTrace));
                r.ErrorMessage = ex.Message;
            }
            // The log is written after success or failure alike, then the summary is returned.
            r.logEvent(String.Format("------ Finished collection from {0}", url));
            r.saveLog(getLogFilePath());
            return r;
        }

        private static long getTotalSnapshotStorage(ClientInfo clientInfo, VirtualMachineSnapshotTree[] rootSnapshotList)
        {
            return 0;
        }

        /// <summary>
        /// Returns the largest per-instance average of one counter on one object, or 0 when any
        /// input is null, intervalId is 0, or no data exists. For example, two instances averaging
        /// 12 and 30 give 30. The averages are rounded to whole numbers.
        /// </summary>
        private static long getMaxAverageMetricValue(ClientInfo clientInfo, ManagedObjectReference pmRef, ManagedObjectReference objRef,
            VimApi.PerfCounterInfo counterInfo, int intervalId, VCSummary collectionResult)
        {
            long r = 0;
            if (clientInfo == null || pmRef == null || objRef == null || counterInfo == null || intervalId == 0)
            {
                return r;
            }
            collectionResult.logEvent(String.Format("\tStart Get Metric Value. Object = {0}, Key = {1}, Group = {2}, Rollup = {3}, Stats = {4}, IntervalId = {5}",
                objRef.Value, counterInfo.nameInfo.key, counterInfo.groupInfo.key, counterInfo.rollupType, counterInfo.statsType, intervalId));
            // First asks which metric instances exist for this object over the whole time range at
            // the given interval. Only instances whose counter id matches the requested counter
            // are then queried.
            VimApi.PerfMetricId[] availableMetrics = clientInfo.Connection.Service.QueryAvailablePerfMetric(pmRef, objRef, DateTime.MinValue, false,
                DateTime.MaxValue, false, intervalId, true);
            List<VimApi.PerfMetricId> idList = new List<VimApi.PerfMetricId>();
            if (availableMetrics != null)
            {
                for (int j=0; j<availableMetrics.Length;j++)
                {
                    if (counterInfo.key.Equals(availableMetrics[j].counterId))
                    {
                        idList.Add(availableMetrics[j]);
                    }
                }
            }
            VimApi.PerfMetricId[] metricIds = idList.ToArray();
            // Returning here avoids a performance query that would list no metric ids.
            if (metricIds.Length == 0)
            {
                collectionResult.logEvent("\t\tNo metrics found");
                collectionResult.logEvent("\tFinish Get Metric Value");
                return 0;
            }
            collectionResult.logEvent(String.Format("\t\tFound {0} metrics", metricIds.Length));
            VimApi.PerfQuerySpec perfSpec = new VimApi.PerfQuerySpec();
            perfSpec.entity = objRef;
            // maxSampleSpecified is false, so no sample limit is sent and every sample the
            // interval holds is averaged.
            perfSpec.maxSample=0;
            perfSpec.maxSampleSpecified=false;
            perfSpec.metricId=metricIds;
            perfSpec.intervalId=intervalId;
            perfSpec.intervalIdSpecified=true;
            VimApi.PerfQuerySpec[] specs = { perfSpec };
            VimApi.PerfEntityMetricBase[] metric = clientInfo.Connection.Service.QueryPerf(pmRef, specs);
            // Only the first entity result is read, since the query names a single entity, and
            // only integer series are averaged.
            if (metric != null && metric.Length > 0 && metric[0] is VimApi.PerfEntityMetric)
            {
                VimApi.PerfEntityMetric perfMetric = (VimApi.PerfEntityMetric)metric[0];
                if (perfMetric.value != null)
                {
                    for (int i = 0; i < perfMetric.value.Length; i++)
                    {
                        if (perfMetric.value[i] is VimApi.PerfMetricIntSeries)
                        {
                            VimApi.PerfMetricIntSeries series = (VimApi.PerfMetricIntSeries)perfMetric.value[i];
                            double total = 0;
                            for (int j = 0; j < series.value.Length; j++)
                            {
                                total += series.value[j];
                            }
                            // An empty series averages to 0. The sum is kept as a double so that
                            // large sample sums do not overflow before the division.
                            long avg = series.value.Length == 0 ? 0 : (long)Math.Round(total / series.value.Length);
                            collectionResult.logEvent(String.Format("\t\tMetric Value = {0}", avg));
                            if (avg > r)
                            {
                                r = avg;
                            }
                        }
                    }
                }
            }
            collectionResult.logEvent(String.Format("\tFinish Get Metric Value. Result = {0}", r));
            return r;
        }

        /// <summary>
        /// Writes a plain-text inventory of one fixed endpoint to a file and counts each object
        /// type. Any failure is shown in a message box instead of being thrown.
        /// </summary>
        public static void test()
        {
            try
            {
                ClientInfo clientInfo = new ClientInfo();
                clientInfo.init("https://203.0.113.8/sdk", "<username>", "<password>");
                clientInfo.SvcUtil.clientConnect();
                ManagedObjectReference perfManager = clientInfo.Connection.ServiceContent.perfManager;
                StreamWriter sw = new StreamWriter(@"e:/VimCollector.txt", false);
                int poweredOnVMs = 0;
                int poweredOffVMs = 0;
                int datacenters = 0;
                int hosts = 0;
                int datastores = 0;
                int clusters = 0;
                int resourcePools = 0;
                // Every historical interval the server defines is listed with its length and
                // sampling period, which shows which interval ids are available.
                PerfInterval[] intervals = (PerfInterval[])clientInfo.SvcUtil.getDynamicProperty(perfManager, "historicalInterval");
                if (intervals != null && intervals.Length > 0)
                {
                    sw.WriteLine("Intervals:");
                    for (int i = 0; i < intervals.Length; i++)
                    {
                        sw.WriteLine(intervals[i].name + ": Length = " + intervals[i].length + ": SamplingPeriod = " + intervals[i].samplingPeriod);
                    }
                }
                string[][] props = new string[][] { new string[] { "Datacenter", "name" } };
                ObjectContent[] objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                sw.WriteLine("Datacenters:");
                if (objects != null)
                {
                    foreach (ObjectContent o in objects)
                    {
                        DynamicProperty[] vals = o.propSet;
                        string name = "";
                        if (vals != null)
                        {
                            foreach (DynamicProperty val in vals)
                            {
                                String s = val.name;
                                if (s.Equals("name"))
                                {
                                    name = (string)val.val;
                                }
                            }
                            // Datacenters here are counted only when they have a non-empty name,
                            // not by the reference-value rule used in getESXVCStats.
                            if (name.Length > 0)
                            {
                                datacenters++;
                                sw.WriteLine("Datacenter " + name);
                            }
                        }
                    }
                }
                sw.WriteLine(@"--------------------------------------");
                props = new string[][] { new string[] { "HostSystem", "summary.config", "hardware" } };
                objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                sw.WriteLine("Hosts:");
                VimApi.PerfCounterInfo[] perfCounterInfos = (VimApi.PerfCounterInfo[])clientInfo.SvcUtil.getDynamicProperty(perfManager, "perfCounter");
                // Every performance counter is dumped with its index, key, stats and rollup types,
                // label and summary.
                for (int i = 0; i < perfCounterInfos.Length; i++)
                {
                    sw.WriteLine("[" + i.ToString() + "]" + perfCounterInfos[i].nameInfo.key + " - " + perfCounterInfos[i].statsType + "/" + perfCounterInfos[i].rollupType + ". " + perfCounterInfos[i].nameInfo.label + " (" + perfCounterInfos[i].nameInfo.summary + ")");
                }
                VimApi.PerfCounterInfo totalReadLatencyInfo = null;
                VimApi.PerfCounterInfo totalWriteLatencyInfo = null;
                // Unlike the main collection, the latency counters here are matched by name key
                // alone, and the first match of each is kept.
                for (int i = 0; i < perfCounterInfos.Length; i++)
                {
                    if (perfCounterInfos[i].nameInfo.key.Equals("totalReadLatency"))
                    {
                        totalReadLatencyInfo = perfCounterInfos[i];
                        if (totalWriteLatencyInfo != null)
                            break;
                    }
                    else if (perfCounterInfos[i].nameInfo.key.Equals("totalWriteLatency"))
                    {
                        totalWriteLatencyInfo = perfCounterInfos[i];
                        if (totalReadLatencyInfo != null)
                            break;
                    }
                }
                if (objects != null)
                {
                    foreach (ObjectContent o in objects)
                    {
                        DynamicProperty[] vals = o.propSet;
                        HostConfigSummary config = null;
                        VimApi.HostHardwareInfo hardware = null;
                        if (vals != null)
                        {
                            foreach (DynamicProperty val in vals)
                            {
                                String name = val.name;
                                if (name.Equals("summary.config"))
                                {
                                    config = (HostConfigSummary)val.val;
                                }
                                else if (name.Equals("hardware"))
                                {
                                    hardware = (VimApi.HostHardwareInfo)val.val;
                                }
                            }
                            // A host is counted and printed only when both its config summary and
                            // its hardware are present.
                            if (config != null && hardware != null)
                            {
                                hosts++;
                                sw.WriteLine("Host " + config.name + "(Memory = " + hardware.memorySize + ", Hz = " + hardware.cpuInfo.hz + ", Cores = " + hardware.cpuInfo.numCpuCores + ", Sockets = " + hardware.cpuInfo.numCpuPackages + ")");
                            }
                            if (totalWriteLatencyInfo != null || totalReadLatencyInfo != null)
                            {
                                // Metric instances of both latency counters are merged into one
                                // query on interval id 20.
                                VimApi.PerfMetricId[] availableMetrics = clientInfo.Connection.Service.QueryAvailablePerfMetric(perfManager, o.obj, DateTime.MinValue, false, DateTime.MaxValue, false, 20, true);
                                List<VimApi.PerfMetricId> idList = new List<VimApi.PerfMetricId>();
                                if (availableMetrics != null)
                                {
                                    for (int j = 0; j < availableMetrics.Length; j++)
                                    {
                                        if ((totalWriteLatencyInfo != null && totalWriteLatencyInfo.key.Equals(availableMetrics[j].counterId)) ||
                                            (totalReadLatencyInfo != null && totalReadLatencyInfo.key.Equals(availableMetrics[j].counterId)))
                                        {
                                            idList.Add(availableMetrics[j]);
                                        }
                                    }
                                }
                                VimApi.PerfMetricId[] metricIds = idList.ToArray();
                                VimApi.PerfQuerySpec perfSpec = new VimApi.PerfQuerySpec();
                                perfSpec.entity = o.obj;
                                // Up to 50 samples are requested, and the printed figure is the
                                // single largest sample across all instances of both counters, not
                                // a sum of averages.
                                perfSpec.maxSample = 50;
                                perfSpec.maxSampleSpecified = true;
                                perfSpec.metricId = metricIds;
                                perfSpec.intervalId = 20;
                                perfSpec.intervalIdSpecified = true;
                                VimApi.PerfQuerySpec[] specs = { perfSpec };
                                VimApi.PerfEntityMetricBase[] metric = clientInfo.Connection.Service.QueryPerf(perfManager, specs);
                                if (metric != null && metric.Length > 0 && metric[0] is VimApi.PerfEntityMetric)
                                {
                                    VimApi.PerfEntityMetric perfMetric = (VimApi.PerfEntityMetric)metric[0];
                                    long max = 0;
                                    if (perfMetric.value != null)
                                    {
                                        for (int i = 0; i < perfMetric.value.Length; i++)
                                        {
                                            if (perfMetric.value[i] is VimApi.PerfMetricIntSeries)
                                            {
                                                VimApi.PerfMetricIntSeries series = (VimApi.PerfMetricIntSeries)perfMetric.value[i];
                                                for (int j = 0; j < series.value.Length; j++)
                                                {
                                                    if (series.value[j] > max)
                                                    {
                                                        max = series.value[j];
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    sw.WriteLine("maxLatency = " + max);
                                }
                            }
                        }
                    }
                }
                sw.WriteLine(@"--------------------------------------");
                props = new string[][] { new string[] { "Datastore", "summary" } };
                objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                sw.WriteLine("Datastores:");
                if (objects != null)
                {
                    foreach (ObjectContent o in objects)
                    {
                        DynamicProperty[] vals = o.propSet;
                        VimApi.DatastoreSummary summary = null;
                        if (vals != null)
                        {
                            foreach (DynamicProperty val in vals)
                            {
                                String name = val.name;
                                if (name.Equals("summary"))
                                {
                                    summary = (VimApi.DatastoreSummary)val.val;
                                }
                            }
                            if (summary != null)
                            {
                                datastores++;
                                sw.WriteLine("Datastore " + summary.name + "(Total = " + summary.capacity + ", Free = " + summary.freeSpace + ")");
                            }
                        }
                    }
                }
                props = new string[][] { new string[] { "ResourcePool", "parent", "name" } };
                objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                sw.WriteLine("ResourcePools:");
                if (objects != null)
                {
                    foreach (ObjectContent o in objects)
                    {
                        DynamicProperty[] vals = o.propSet;
                        string name = "";
                        ManagedObjectReference parent = null;
                        if (vals != null)
                        {
                            foreach (DynamicProperty val in vals)
                            {
                                String propName = val.name;
                                if (propName.Equals("name"))
                                {
                                    name = (string)val.val;
                                }
                                else if (propName.Equals("parent"))
                                {
                                    parent = (ManagedObjectReference)val.val;
                                }
                            }
                            // Uses the same parent-type filter as the main collection, and
                            // additionally requires a non-empty name.
                            if (name.Length > 0 && parent != null && !parent.type.Equals("ClusterComputeResource") && !parent.type.Equals("ComputeResource")) 
                            {
                                resourcePools++;
                                sw.WriteLine("ResourcePool " + name);
                            }
                        }
                    }
                }
                sw.WriteLine(@"--------------------------------------");
                props = new string[][] { new string[] { "ClusterComputeResource", "name" } };
                objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                sw.WriteLine("Clusters:");
                if (objects != null)
                {
                    foreach (ObjectContent o in objects)
                    {
                        DynamicProperty[] vals = o.propSet;
                        string name = "";
                        if (vals != null)
                        {
                            foreach (DynamicProperty val in vals)
                            {
                                String s = val.name;
                                if (s.Equals("name"))
                                {
                                    name = (string)val.val;
                                }
                            }
                            if (name.Length > 0)
                            {
                                clusters++;
                                sw.WriteLine("Cluster " + name);
                            }
                        }
                    }
                }
                sw.WriteLine(@"--------------------------------------");
                props = new string[][] { new string[] { "VirtualMachine", "config.name", "config.template", "runtime.powerState" } };
                objects = clientInfo.SvcUtil.getContentsRecursively(null, null, props, true);
                sw.WriteLine("Virtual Machines:");
                if (objects != null)
                {
                    foreach (ObjectContent o in objects)
                    {
                        DynamicProperty[] vals = o.propSet;
                        string name = "";
                        bool powerOn = false;
                        bool template = false;
                        if (vals != null)
                        {
                            foreach (DynamicProperty val in vals)
                            {
                                String propName = val.name;
                                if (propName.Equals("config.name"))
                                {
                                    name = (string)val.val;
                                }
                                else if (propName.Equals("config.template"))
                                {
                                    template = (Boolean)val.val;
                                }
                                else if (propName.Equals("runtime.powerState"))
                                {
                                    powerOn = ((VimApi.VirtualMachinePowerState)val.val).Equals(VimApi.VirtualMachinePowerState.poweredOn);
                                }
                            }
                            // Templates are printed but left out of both power-state counts,
                            // matching the main collection.
                            if (!template)
                            {
                                if (powerOn)
                                {
                                    poweredOnVMs++;
                                }
                                else
                                {
                                    poweredOffVMs++;
                                }
                            }
                            sw.WriteLine((template ? "Template" : "VM") + " " + name + (template ? "" : " is powered " + (powerOn ? "On" : "Off")));
                        }
                    }
                }
                // The summary repeats the counters gathered above. The total VM count is
                // powered-on plus powered-off, so templates are excluded.
                sw.WriteLine(@"--------------------------------------");
                sw.WriteLine("Summary");
                sw.WriteLine("Datacenters: " + datacenters);
                sw.WriteLine("Clusters: " + clusters);
                sw.WriteLine("Hosts: " + hosts);
                sw.WriteLine("Datastores: " + datastores);
                sw.WriteLine("Resource Pools: " + resourcePools);
                sw.WriteLine("Total VMs: " + (poweredOnVMs + poweredOffVMs));
                sw.WriteLine("Powered On VMs: " + poweredOnVMs);
                sw.WriteLine("Powered Off VMs: " + poweredOffVMs);
                sw.Flush();
                clientInfo.SvcUtil.ClientDisconnect();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
    }
}

/*
 * Connects to a virtualization host or management server through the VimApi client and reads
 * inventory and performance counters. It writes counts, capacities and per-VM statistics into an
 * AppViewData. getESXVCStats runs fixed phases in order: find three performance counters, count
 * datacenters, resource pools and clusters, then read datastores, hosts and virtual machines.
 * Later phases depend on earlier ones: hosts look up datastore types gathered before them, and VMs
 * look up the clock speed and disk latency gathered for their host. getMaxAverageMetricValue
 * queries one counter for one object and reduces its samples to one number. A failure is recorded
 * in the summary, and the data is post-processed either way.
 */
using System;
using System.Collections.Generic;
using System.Net;
using VimApi;
using VimUtils;

using AppViewCommon;

namespace AppViewSvc
{
  class VimConnector
  {
    public static string url2mob(string url)
    {
      // add trailing '/' if it's missing
      return url.Replace("http://", "https://") + (url.EndsWith("/") ? "" : "/") + "mob";
    }

    public static string url2sdk(string url)
    {
      // add trailing '/' if it's missing
      return url.Replace("http://", "https://") + (url.EndsWith("/") ? "" : "/") + "sdk";
    }

    /// <summary>
    /// Builds the log path under the machine-wide application data folder with a backslash
    /// separator.
    /// </summary>
    public static string getLogFilePath()
    {
      return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\TorvaRa\\log.txt";
    }

    //
    // Logging
    //
    public void logEvent(string message)
    {
      logEvent(message, false);
    }

    //
    // Logging
    //
    public void logEvent(string message, bool flush)
    {
      AppViewLog.logEvent(message, flush);
    }

    /// <summary>
    /// Starts from a fresh AppViewSummary on each run, and adds VM entries through addVmInfo. Any
    /// exception stops collection at the failing phase. Totals gathered so far are kept and
    /// lastError is set. After either outcome, postProcess runs and true is returned.
    /// </summary>
    public bool getESXVCStats(string url, string login, string password, AppViewData appViewData)
    {
      try
      {
        logEvent(String.Format("------ Start collection from {0} ------", url), true);

        appViewData.summary = new AppViewSummary();

        ClientInfo ci = new ClientInfo();

        logEvent("Init connection to ESX/VC");
        ci.init(url2sdk(url), login, password);

        // connect
        ci.SvcUtil.clientConnect();

        // The inner finally disconnects the client whether the phases complete or throw. The outer
        // catches then record the error.
        try
        {
          logEvent("Retrieve performance counter information from ESX/VC");
          ManagedObjectReference pm = ci.Connection.ServiceContent.perfManager;
          PerfCounterInfo[] dps = (PerfCounterInfo[])ci.SvcUtil.getDynamicProperty(pm, "perfCounter");
          
          PerfCounterInfo latencyInfo = null;
          PerfCounterInfo cpuInfo = null;
          PerfCounterInfo memInfo = null;

          // Stops scanning once all three counters are found. Each counter must match name, group,
          // rollup and stats type. A counter that is not found stays null, and
          // getMaxAverageMetricValue then returns 0 for it.
          for (int i = 0; i < dps.Length; i++)
          {
            if ( dps[i].nameInfo.key.Equals("totalLatency") && dps[i].groupInfo.key.Equals("disk") && dps[i].rollupType.Equals(PerfSummaryType.average) && dps[i].statsType.Equals(PerfStatsType.absolute) )
            {
              logEvent("Total latency performance counter found");
              latencyInfo = dps[i];
            }
            else if ( dps[i].nameInfo.key.Equals("usagemhz") && dps[i].groupInfo.key.Equals("cpu") && dps[i].rollupType.Equals(PerfSummaryType.average) && dps[i].statsType.Equals(PerfStatsType.rate) )
            {
              logEvent("CPU usage performance counter found");
              cpuInfo = dps[i];
            }
            else if (dps[i].nameInfo.key.Equals("active") && dps[i].groupInfo.key.Equals("mem") && dps[i].rollupType.Equals(PerfSummaryType.average) && dps[i].statsType.Equals(PerfStatsType.absolute))
            {
              logEvent("Memory usage performance counter found");
              memInfo = dps[i];
            }
            if (cpuInfo != null && memInfo != null && latencyInfo != null )
            {
              break;
            }
          }

          logEvent("*** Start collecting datacenter info ***");

          // datacenters
          string[][] props = {
              new string[]
              {
                 "Datacenter", "name"
              }
          };
          // Each props entry names a managed object type followed by the properties to fetch for
          // it. A null result leaves the corresponding counts at their starting values.
          ObjectContent[] objects = ci.SvcUtil.getContentsRecursively(null, null, props, true);
          if (objects != null)
          {
            foreach (ObjectContent o in objects)
            {
              DynamicProperty[] dynProps = o.propSet;
              if (dynProps != null)
              {
                foreach (DynamicProperty dynProp in dynProps)
                {
                  if (dynProp.name.Equals("name"))
                  {
                    logEvent(String.Format("Datacenter {0}", (string)dynProp.val));
                  }
                }
              }

              // The object whose reference value is ha-datacenter is not counted. Every other
              // returned datacenter adds one, even if it came back without properties.
              if ( !o.obj.Value.Equals("ha-datacenter") )
              {
                appViewData.summary.dataCenters++;
              }
            }
          }

          logEvent("*** Finished collecting datacenter info ***");

          logEvent("*** Start collecting resource pool info ***");

          // resource pools
          // get the name and parent properties of all resource pools, then filter resourcepools which are ComputeResources (e.g. composite hosts)
          props = new string[][]
              {
                new string[]
                {
                   "ResourcePool",  "parent", "name"
                }
              };
          objects = ci.SvcUtil.getContentsRecursively(null, null, props, true);
          if (objects != null)
          {
            foreach (ObjectContent o in objects)
            {
              DynamicProperty[] dynProps = o.propSet;
              if (dynProps != null)
              {
                ManagedObjectReference parentRef = null;
                string name = "";
                
                foreach (DynamicProperty dynProp in dynProps)
                {
                  if (dynProp.name.Equals("parent"))
                  {
                    parentRef = (ManagedObjectReference)dynProp.val;
                  }
                  else if (dynProp.name.Equals("name"))
                  {
                    name = (string)dynProp.val;
                  }
                }

                // Pools whose parent is a ComputeResource or ClusterComputeResource are skipped,
                // so only pools under some other parent, such as another pool, are counted. A pool
                // returned without a parent property is also skipped.
                if ( parentRef != null && !parentRef.type.Equals("ClusterComputeResource") && !parentRef.type.Equals("ComputeResource")  )
                {
                  logEvent(String.Format("Resource Pool {0}", name));
                  appViewData.summary.resourcePools++;
                }
              }
            }
          }

          logEvent("*** Finish collecting resource pool info ***");

          logEvent("*** Start collecting cluster info ***");

          // clusters
          props = new string[][]
              {
                new string[]
                {
                   "ClusterComputeResource",  "name"
                }
              };
          objects = ci.SvcUtil.getContentsRecursively(null, null, props, true);
          
          // Cluster, datastore and host counts are the number of returned objects, or 0 when the
          // result is null.
          appViewData.summary.clusters = objects == null ? 0 : objects.Length;
          logEvent(String.Format("Found {0} clusters", appViewData.summary.clusters));

          logEvent("*** Finished collecting cluster info ***");


          // storage
          Dictionary<String, String> datastores = new Dictionary<string, string>();
          logEvent("*** Start collecting datastore info ***");

          props = new string[][]
              {
                new string[]
                {
                   "Datastore",  "summary"
                }
              };
          objects = ci.SvcUtil.getContentsRecursively(null, null, props, true);
          
          appViewData.summary.dataStores = objects == null ? 0 : objects.Length;
          logEvent(String.Format("Found {0} datastores", appViewData.summary.dataStores));

          if (objects != null)
          {
            foreach (ObjectContent o in objects)
            {
              DynamicProperty[] dynProps = o.propSet;
              DatastoreSummary ds = null;
              if (dynProps != null)
              {
                foreach (DynamicProperty dynProp in dynProps)
                {
                  if (dynProp.name.Equals("summary"))
                  {
                    ds = (DatastoreSummary)dynProp.val;
                  }
                }

                if (ds != null)
                {

                  logEvent(String.Format("Datastore {0}. Type = {1}, Capacity = {2}", ds.name, ds.type, ds.capacity));
                  // Capacities are summed as reported. Datastores of 500 and 250 add 750 to
                  // storageMemory.
                  appViewData.summary.storageMemory += ds.capacity;
                  // Maps each datastore reference value to its type for the host phase below.
                  // Dictionary.Add throws on a repeated key, which would end the whole collection
                  // through the outer catch.
                  datastores.Add(o.obj.Value, ds.type);
                }
              }
            }
          }

          logEvent("*** Finished collecting datastore info ***");

          //
          // host info
          //
          Dictionary<String, HostDetails> hostDetails = new Dictionary<string, HostDetails>();
          logEvent("*** Start collecting host info ***");
          
          props = new string[][]
              {
                new string[]
                {
                   "HostSystem", "hardware", "datastore", "summary.config"
                }
              };

          objects = ci.SvcUtil.getContentsRecursively(null, null, props, true);

          appViewData.summary.hosts = objects == null ? 0 : objects.Length;
          logEvent(String.Format("Found {0} hosts", appViewData.summary.hosts));

          if (objects != null)
          {
            foreach (ObjectContent o in objects)
            {
              DynamicProperty[] dynProps = o.propSet;
              HostHardwareInfo hw = null;
              ManagedObjectReference[] ds = null;
              HostConfigSummary cfg = null;

              if (dynProps != null)
              {
                foreach (DynamicProperty dynProp in dynProps)
                {
                  if (dynProp.name.Equals("hardware"))
                  {
                    hw = (HostHardwareInfo)dynProp.val;
                  }
                  else if (dynProp.name.Equals("datastore"))
                  {
                    ds = (ManagedObjectReference[])dynProp.val;
                  }
                  else if (dynProp.name.Equals("summary.config"))
                  {
                    cfg = (HostConfigSummary)dynProp.val;
                  }
                }

                HostDetails hd = new HostDetails();

                // The host name is used only for logging. It is empty when summary.config was not
                // returned.
                string hostName = (cfg == null) ? "" : cfg.name;

                if (hw != null)
                {
                  logEvent(string.Format("Host {0}. Hz = {1}, Sockets = {2}, Cores = {3}, Memory = {4}", hostName, hw.cpuInfo.hz, hw.cpuInfo.numCpuPackages, hw.cpuInfo.numCpuCores, hw.memorySize));
                  hd.CpuHz = hw.cpuInfo.hz;
                  appViewData.summary.hostCpuPkgs += hw.cpuInfo.numCpuPackages;
                  appViewData.summary.hostCpuCores += hw.cpuInfo.numCpuCores;
                  // Total host clock is per-core speed times core count. For example,
                  // 2,400,000,000 Hz with 8 cores adds 19,200,000,000.
                  appViewData.summary.hostCpuHz += hw.cpuInfo.hz * hw.cpuInfo.numCpuCores;
                  appViewData.summary.hostMemory += hw.memorySize;
                  hd.MemoryBytes = hw.memorySize;
                }


                // Disk latency is queried only when at least one attached datastore is in the
                // dictionary and its type is not NFS. A host with only NFS datastores, or with
                // datastores missing from the dictionary, leaves IoLatency unset.
                bool hasNonNfsStorage = false;
                if ( ds != null && ds.Length > 0  )
                {
                  for (int i = 0; i < ds.Length; i++)
                  {
                    string type;
                    if (datastores.TryGetValue(ds[i].Value, out type) && !type.Equals("NFS"))
                    {
                      hasNonNfsStorage = true;
                      break;
                    }
                  }
                }

                logEvent(String.Format("\thost {0} non-NFS storages", hasNonNfsStorage ? "has" : "does not have" ) );
                if ( hasNonNfsStorage )
                {
                  hd.IoLatency = this.getMaxAverageMetricValue(ci, pm, o.obj, latencyInfo, 20);
                  logEvent(String.Format("\thost latency is {0} ms", hd.IoLatency));
                }
                // Each host returned with a property set gets an entry, even without hardware
                // info, so its VMs can still be matched in the VM phase.
                hostDetails.Add(o.obj.Value, hd);
              }
            }
          }
          logEvent("*** Finished collecting host info ***");

          logEvent("*** Start collecting VM info ***");
          // vm performance stats
          props = new string[][]
          {
            new string[]
            {
               "VirtualMachine", "config.name", "config.template", "runtime.powerState", "runtime.host", "config.hardware", "config.cpuAllocation", "config.memoryAllocation",
               "summary.quickStats", "guest.disk", "snapshot.rootSnapshotList"
            }
          };

          objects = ci.SvcUtil.getContentsRecursively(null, null, props, true);

          if (objects != null)
          {
            foreach (ObjectContent o in objects)
            {
              DynamicProperty[] dynProps = o.propSet;
              bool poweredOn = false; // vm is powered on?
              bool isTemplate = false;
              ManagedObjectReference hostRef = null;
              VirtualHardware hardware = null;
              GuestDiskInfo[] disks = null;
              string vmName = ""; // vm config name
              ResourceAllocationInfo cpuAllocInfo = null;
              ResourceAllocationInfo memAllocInfo = null;

              if (dynProps != null)
              {
                foreach (DynamicProperty dynProp in dynProps)
                {
                  if (dynProp.name.Equals("config.template"))
                  {
                    isTemplate = (System.Boolean)dynProp.val;
                  }
                  else if (dynProp.name.Equals("config.name"))
                  {
                    vmName = (string)dynProp.val;
                  }
                  else if (dynProp.name.Equals("runtime.powerState"))
                  {
                    poweredOn = ((VirtualMachinePowerState)dynProp.val).Equals(VirtualMachinePowerState.poweredOn);
                  }
                  else if (dynProp.name.Equals("runtime.host"))
                  {
                    hostRef = (ManagedObjectReference)dynProp.val;
                  }
                  else if (dynProp.name.Equals("config.hardware"))
                  {
                    hardware = (VirtualHardware)dynProp.val;
                  }
                  else if (dynProp.name.Equals("config.cpuAllocation"))
                  {
                    cpuAllocInfo = (ResourceAllocationInfo)dynProp.val;
                  }
                  else if (dynProp.name.Equals("config.memoryAllocation"))
                  {
                    memAllocInfo = (ResourceAllocationInfo)dynProp.val;
                  }
                  else if (dynProp.name.Equals("summary.quickStats"))
                  {
                    VirtualMachineQuickStats qs = (VirtualMachineQuickStats)dynProp.val;
                  }
                  else if (dynProp.name.Equals("guest.disk"))
                  {
                    disks = (GuestDiskInfo[])dynProp.val;
                  }
                  else if (dynProp.name.Equals("snapshot.rootSnapshotList"))
                  {
                    VirtualMachineSnapshotTree[] trees = (VirtualMachineSnapshotTree[])dynProp.val;
                  }
                }
                // Templates are counted separately, never as powered on or off. They still get a
                // VmInfo and the metric queries below.
                if (isTemplate)
                {
                  appViewData.summary.templates++;
                  logEvent(String.Format("Template {0}", vmName));
                }
                else
                {
                  logEvent(String.Format("Powered {0} VM {1}", poweredOn ? "On" : "Off", vmName));
                  if (poweredOn)
                  {
                    appViewData.summary.poweredOnVms++;
                  }
                  else
                  {
                    appViewData.summary.poweredOffVms++;
                  }
                }

                VmInfo vmInfo = new VmInfo();
                vmInfo.id = o.obj.Value;
                vmInfo.name = vmName;
                vmInfo.poweredOn = poweredOn;
                // CPU and memory shares are added into one number. For example, 1000 CPU shares
                // and 10240 memory shares give 11240.
                if (cpuAllocInfo != null && cpuAllocInfo.shares != null)
                {
                  vmInfo.shares += cpuAllocInfo.shares.shares;
                }
                if (memAllocInfo != null && memAllocInfo.shares != null )
                {
                  vmInfo.shares += memAllocInfo.shares.shares;
                }


                logEvent(String.Format("Powered {0} VM {1}", poweredOn ? "On" : "Off", vmName));
                VmStats vmStats = new VmStats();
                
                // One sample per run; it is stored under the current time at the end of this VM's
                // processing.
                vmStats.sampleCount = 1;

                if (disks != null && disks.Length > 0)
                {
                  for (int i = 0; i < disks.Length; i++)
                  {
                    logEvent(String.Format("\tGuest disk {0}. Capacity = {1}, FreeSpace = {2}", disks[i].diskPath, disks[i].capacitySpecified ? disks[i].capacity.ToString() : "-", disks[i].freeSpaceSpecified ? disks[i].freeSpace.ToString() : "-"));

                    // Allocated size counts only disks with a reported capacity. Used space is
                    // added, as capacity minus free space, only for disks with a reported free
                    // space. A disk with capacity 100 and 40 free adds 60.
                    if ( disks[i].capacitySpecified )
                    {
                      vmStats.storeAlloc += disks[i].capacity;
                    }

                    if ( disks[i].freeSpaceSpecified )
                    {
                      vmStats.storeUsage += disks[i].capacity - disks[i].freeSpace;
                    }
                    
                    
                  }

                  // Only VMs that report guest disks add to the summary's utilized storage.
                  appViewData.summary.totalStorageUtilized += (long)vmStats.storeUsage;
                }

                HostDetails hd = null;

                // Both metrics are read for every VM, including templates and powered-off ones.
                // The CPU average is multiplied by 1,000,000, so 250 becomes 250,000,000. The
                // memory average is multiplied by 1024, so 2048 becomes 2,097,152. Both are cast
                // to long for the summary totals.
                vmStats.cpuUsage = getMaxAverageMetricValue(ci, pm, o.obj, cpuInfo, 20) * 1000 * 1000; // mHz per VM
                vmStats.memUsage = getMaxAverageMetricValue(ci, pm, o.obj, memInfo, 20) * 1024;    // KB per VM

                appViewData.summary.totalMemoryUtilized += (long)vmStats.memUsage;
                appViewData.summary.totalCpuUtilized += (long)vmStats.cpuUsage;
                logEvent(String.Format("\tCpu usage = {0}, Guest memory usage = {1}", vmStats.cpuUsage, vmStats.memUsage));

                if (hardware != null)
                {
                  logEvent(String.Format("\tvCpu allocated = {0}, Guest memory allocated = {1}", hardware.numCPU, 1048576L * hardware.memoryMB));
                  vmStats.vCpuCount = hardware.numCPU;
                  // Memory in MB is converted to bytes, so 4096 MB gives 4,294,967,296. Allocated
                  // memory and the vCPU count reach the summary only for powered-on VMs.
                  vmStats.memAlloc = 1048576L * hardware.memoryMB;
                  if (poweredOn)
                  {
                    appViewData.summary.virtualMemory += vmStats.memAlloc;
                    appViewData.summary.virtualCpuCount += vmStats.vCpuCount;
                  }


                  // CPU allocation and disk latency come from the entry built in the host phase. A
                  // VM whose host was not listed keeps the VmStats defaults. Allocation is host
                  // clock times vCPUs: 2,400,000,000 Hz with 2 vCPUs gives 4,800,000,000.
                  if (hostRef != null && hostDetails.TryGetValue(hostRef.Value, out hd) && hd != null)
                  {
                    vmStats.cpuAlloc = hd.CpuHz * hardware.numCPU;
                    if (poweredOn)
                    {
                      appViewData.summary.virtualCpuHz += vmStats.cpuAlloc;
                    }
                    vmStats.diskIoLatency = hd.IoLatency;
                  }

                  // Virtual disk capacity, given in KB, is summed in bytes for every VM with
                  // hardware info, whatever its power state. For example, 20,971,520 KB adds
                  // 21,474,836,480.
                  if (hardware.device != null && hardware.device.Length > 0)
                  {
                    foreach (VirtualDevice device in hardware.device)
                    {
                      if (device is VirtualDisk)
                      {
                        VirtualDisk disk = (VirtualDisk)device;
                        logEvent(String.Format("\tVirtual Disk {0}, Capacity = {1}", disk.deviceInfo.label, 1024L * disk.capacityInKB));
                        appViewData.summary.virtualStorageMemory += 1024L * disk.capacityInKB;
                      }
                    }
                  }
                }
                // The sample is keyed by the local time of this run. The VmInfo is stored under
                // the VM's reference value.
                vmInfo.vmStats.Add(DateTime.Now, vmStats);
                appViewData.addVmInfo(o.obj.Value, vmInfo);
              }
            }
          }
          logEvent("*** Finished collecting VM info ***");
        }
        finally
        {
          ci.SvcUtil.ClientDisconnect();
          logEvent("*** Disconnected from ESX/VC ***");
        }
      }
      catch (WebException e)
      {
        // Socket-level failures are recorded under the fixed label SocketException rather than the
        // message text. All other web errors keep their message.
        if (e.InnerException != null && e.InnerException is System.Net.Sockets.SocketException)
        {
          appViewData.summary.lastError = "SocketException";
        }
        else
        {
          appViewData.summary.lastError = e.Message;
        }
        logEvent(String.Format("ERROR - {0}.\n\tStack - {1}", e.Message, e.StackTrace), true);
      }
      catch (Exception e)
      {
        appViewData.summary.lastError = e.Message;
        logEvent(String.Format("ERROR - {0}.\n\tStack - {1}", e.Message, e.StackTrace), true);
      }

      // The closing log entry and postProcess run after success and after a caught error alike, so
      // partial totals are post-processed too.
      logEvent(String.Format("------ Finished collection from {0}", url), true);

      // post process data
      appViewData.postProcess();

      return true;
    }

    /// <summary>
    ///  Returns maximum among average metric values of all metrics in counterInfo
    /// </summary>
    private long getMaxAverageMetricValue(ClientInfo clientInfo, ManagedObjectReference pmRef, ManagedObjectReference objRef, PerfCounterInfo counterInfo, int intervalId)
    {
      long retVal = 0;
      // Any null argument, or an interval id of 0, yields 0 without contacting the server. Callers
      // rely on this for counters that were not found.
      if (clientInfo == null || pmRef == null || objRef == null || counterInfo == null || intervalId == 0 )
      {
        return retVal;
      }

      try
      {

        logEvent(String.Format("\tStart Get Metric Value. Object = {0}, Key = {1}, Group = {2}, Rollup = {3}, Stats = {4}, IntervalId = {5}", objRef.Value, counterInfo.nameInfo.key, counterInfo.groupInfo.key, counterInfo.rollupType, counterInfo.statsType, intervalId));
        // Begin and end times have their specified flags set to false, so no time range is sent
        // with the request. Of the returned metrics, only those whose counter id equals
        // counterInfo.key are kept.
        PerfMetricId[] metricIds = clientInfo.Connection.Service.QueryAvailablePerfMetric(pmRef, objRef, DateTime.MinValue, false, DateTime.MaxValue, false, intervalId, true);


        List<PerfMetricId> reqMetrics = new List<PerfMetricId>();
        if (metricIds != null)
        {
          for (int i = 0; i < metricIds.Length; i++)
          {
            if (counterInfo.key.Equals(metricIds[i].counterId))
            {
              reqMetrics.Add(metricIds[i]);
            }
          }
        }

        PerfMetricId[] reqMetricIds = reqMetrics.ToArray();

        // With no matching metric, 0 is returned without issuing QueryPerf.
        if (reqMetricIds.Length == 0)
        {
          logEvent("\t\tNo metrics found");
          logEvent("\tFinish Get Metric Value");
          return 0;
        }

        logEvent(String.Format("\t\tFound {0} metrics", reqMetricIds.Length));

        PerfQuerySpec pfQuerySpec = new PerfQuerySpec();
        // set properties
        pfQuerySpec.entity = objRef;
        pfQuerySpec.maxSample = 0;
        // With maxSampleSpecified false, no sample limit is sent. The interval id is sent because
        // intervalIdSpecified is true.
        pfQuerySpec.maxSampleSpecified = false;
        pfQuerySpec.metricId = reqMetricIds;
        pfQuerySpec.intervalId = intervalId;
        pfQuerySpec.intervalIdSpecified = true;

        PerfQuerySpec[] pfQuerySpecArray = new PerfQuerySpec[] { pfQuerySpec };

        PerfEntityMetricBase[] pfResults = clientInfo.Connection.Service.QueryPerf(pmRef, pfQuerySpecArray);

        if (pfResults != null && pfResults.Length > 0)
        {
          // Only the first result entity is read, since the query names a single object. Series
          // that are not integer series are skipped.
          if (pfResults[0] is PerfEntityMetric)
          {
            PerfEntityMetric pfEntityMetric = (PerfEntityMetric)pfResults[0];
            if (pfEntityMetric.value != null)
            {
              for (int i = 0; i < pfEntityMetric.value.Length; i++)
              {
                if (pfEntityMetric.value[i] is PerfMetricIntSeries)
                {
                  PerfMetricIntSeries csd = (PerfMetricIntSeries)pfEntityMetric.value[i];
                  double avg = 0;
                  for (int j = 0; j < csd.value.Length; j++)
                  {
                    avg += csd.value[j];
                  }
                  // Each series is reduced to its mean, rounded by Math.Round's default
                  // round-half-to-even. Values 10, 20 and 31 give 61/3 ≈ 20.33, which rounds to
                  // 20, and a mean of 20.5 also gives 20. An empty series gives 0.
                  long counterValue = csd.value.Length == 0 ? 0 : (long)Math.Round(avg / csd.value.Length);
                  logEvent(String.Format("\t\tMetric Value = {0}", counterValue));
                  // retVal starts at 0, so a negative mean never wins and the result is never
                  // below 0. The largest mean across all series is returned.
                  if (counterValue > retVal)
                  {
                    retVal = counterValue;
                  }
                }
              }
            }
          }
        }
        logEvent(String.Format("\tFinish Get Metric Value. Result = {0}", retVal));

      }
      catch (Exception)
      {
        // On any exception, the largest mean found so far is returned, or 0 if there is none.
        return retVal;
      }
      return retVal;
    }
  }
}

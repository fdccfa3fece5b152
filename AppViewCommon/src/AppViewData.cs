using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using AppViewCommon;

namespace AppViewCommon {

/// <summary>
/// The binary data file stores this type. Adding a field of a new type also requires listing that
/// type in AppViewDataBinder, or loading fails.
/// </summary>
[Serializable]
public class VmInfo {
	public String id;
	public String name;
	public long shares;
	public bool poweredOn;
	/// <summary>
	/// Keys are full timestamps, but patchWith merges entries that fall on the same calendar day.
	/// </summary>
	public Dictionary<DateTime, VmStats> vmStats;

	public VmInfo () {
		id = "";
		name = "";
		shares = 0;
		vmStats = new Dictionary <DateTime, VmStats> ();
	}
	public override String ToString () {
		StringBuilder strb = new StringBuilder ();

		strb.AppendLine ("id = " + id);
		strb.AppendLine ("name = " + name);
		strb.AppendLine ("shares = " + shares);
		strb.AppendLine ("poweredOn = " + poweredOn);
		strb.AppendLine ("vmStats");

		Dictionary<DateTime, VmStats>.Enumerator enm = vmStats.GetEnumerator();
		while (enm.MoveNext()) {
			strb.AppendLine ("key = " + enm.Current.Key);
			strb.AppendLine ("vmStats");
			strb.AppendLine (enm.Current.Value.ToString ());
			strb.AppendLine ("~~~~~~~~~~~~~~~~~~~~~~");
		}

		return strb.ToString ();
	}

	/*
	 * Do dates represent the same day ?
	 */
	public static bool dateEquals(DateTime x, DateTime y) {
		// Only Year and DayOfYear are compared, so time of day and DateTimeKind are ignored.
		return (x.Year == y.Year && x.DayOfYear == y.DayOfYear);
	}

	/*
	 * Patch the object with another input VM object
	 */
	public void patchWith (VmInfo vmi) {
		if (vmi == null) {
			return;
		}

		// Name, shares and power state take the incoming values, while id is kept as it is.
		name = vmi.name;
		shares = vmi.shares;
		poweredOn = vmi.poweredOn;

		Dictionary<DateTime, VmStats>.Enumerator vmie = vmi.vmStats.GetEnumerator();
		while (vmie.MoveNext()) {
			DateTime mapKey = vmie.Current.Key;
			// A same-day match cannot use a key lookup, so each incoming entry scans the whole
			// map. That costs n*m comparisons.
			Dictionary<DateTime, VmStats>.Enumerator e = vmStats.GetEnumerator();
			bool found = false;
			while (e.MoveNext()) {

				if (dateEquals(e.Current.Key, mapKey)) {
					// Merges in place and keeps the existing key, which is the earlier timestamp
					// seen for that day.
					e.Current.Value.patchWith (vmie.Current.Value);
					found = true;
					break;
				}
			}
			if (!found) {
				// Stores the incoming VmStats object itself, so vmi and this map share it.
				vmStats[mapKey] = vmie.Current.Value;
			}
		}
	}

	/*
	 * Remove all vmstats upto a date
	 */
	public void cutOffByDate (DateTime cutOffDate) {
		Dictionary <DateTime, VmStats> newVmStats = new Dictionary <DateTime, VmStats> ();
		Dictionary<DateTime, VmStats>.Enumerator enm = vmStats.GetEnumerator();
		while (enm.MoveNext()) {
			KeyValuePair<DateTime, VmStats> kv = enm.Current;
			// Keeps only entries strictly after the cutoff, so an entry stamped exactly at
			// cutOffDate is dropped.
			if (kv.Key.CompareTo (cutOffDate) > 0) {
				newVmStats.Add (enm.Current.Key, enm.Current.Value);
			}
		}
		// A new map is built because removing from vmStats while enumerating it would throw.
		vmStats = newVmStats;
	}
}

/*
 * Inventory and utilization summary
 */
[Serializable]
public class AppViewSummary {
	public int dataCenters, clusters, hosts, dataStores, resourcePools, templates, poweredOnVms, poweredOffVms;
	public long hostCpuPkgs, hostCpuCores;
	public long hostCpuHz, hostMemory, storageMemory, virtualCpuHz, virtualCpuCount, virtualMemory, virtualStorageMemory;
	public long totalCpuUtilized, totalMemoryUtilized, totalStorageUtilized;
	public String lastError;

	public AppViewSummary () {
		dataCenters = clusters = hosts = dataStores = resourcePools = templates = poweredOnVms = poweredOffVms = 0;
		hostCpuPkgs = hostCpuCores = 0;
		hostCpuHz = hostMemory = storageMemory = virtualCpuHz = virtualCpuCount = virtualMemory = virtualStorageMemory = 0;
		totalCpuUtilized = totalMemoryUtilized = totalStorageUtilized = 0;
		lastError = "";
	}
	public override String ToString () {
		StringBuilder strb = new StringBuilder ();

		strb.AppendLine ("dataCenters = " + dataCenters);
		strb.AppendLine ("clusters = " + clusters);
		strb.AppendLine ("hosts = " + hosts);
		strb.AppendLine ("dataStores = " + dataStores);
		strb.AppendLine ("resourcePools = " + resourcePools);
		strb.AppendLine ("templates = " + templates);
		strb.AppendLine ("poweredOnVms = " + poweredOnVms);
		strb.AppendLine ("poweredOffVms = " + poweredOffVms);
		strb.AppendLine ("hostCpuPkgs = " + hostCpuPkgs);
		strb.AppendLine ("hostCpuCores = " + hostCpuCores);
		strb.AppendLine ("hostCpuHz = " + hostCpuHz);
		strb.AppendLine ("hostMemory = " + hostMemory);
		strb.AppendLine ("storageMemory = " + storageMemory);
		strb.AppendLine ("virtualCpuHz = " + virtualCpuHz);
		strb.AppendLine ("virtualCpuCount = " + virtualCpuCount);
		strb.AppendLine ("virtualMemory = " + virtualMemory);
		strb.AppendLine ("virtualStorageMemory = " + virtualStorageMemory);
		strb.AppendLine ("totalCpuUtilized = " + totalCpuUtilized);
		strb.AppendLine ("totalMemoryUtilized = " + totalMemoryUtilized);
		strb.AppendLine ("totalStorageUtilized = " + totalStorageUtilized);
		strb.AppendLine ("lastError = " + lastError);

		return strb.ToString ();
	}
}

/*
 * Utilization for a VM, over a time period.
 *
 * We keep averages of usage, and the latest allocations
 */
[Serializable]
public class VmStats {
	/// <summary>
	/// Usages are averages weighted by sampleCount. Allocations and vCpuCount hold the latest
	/// values only.
	/// </summary>
	public Double  cpuUsage, memUsage, storeUsage, diskIoLatency;
	public long  cpuAlloc, memAlloc, storeAlloc, vCpuCount;
	public int sampleCount;

	public VmStats () {
		cpuUsage = memUsage = storeUsage = diskIoLatency = 0;
		cpuAlloc = memAlloc = storeAlloc = vCpuCount = 0;
		sampleCount = 0;
	}
	public override String ToString () {
		StringBuilder strb = new StringBuilder ();

		strb.AppendLine ("cpuUsage = " + cpuUsage);
		strb.AppendLine ("cpuAlloc = " + cpuAlloc);
		strb.AppendLine ("memUsage = " + memUsage);
		strb.AppendLine ("memAlloc = " + memAlloc);
		strb.AppendLine ("storeUsage = " + storeUsage);
		strb.AppendLine ("storeAlloc = " + storeAlloc);
		strb.AppendLine ("diskIoLatency = " + diskIoLatency);
		strb.AppendLine ("vCpuCount = " + vCpuCount);
		strb.AppendLine ("sampleCount = " + sampleCount);

		return strb.ToString ();
	}
	/*
	 * Patch two VmStat objects.
	 *
	 * Recompute averages etc.
	 */
	public void patchWith (VmStats vms) {
		// When both counts are zero, returning early avoids 0/0 producing NaN. If only vms has
		// zero samples, allocations still update and the averages stay unchanged.
		if (vms == null || (sampleCount == 0 && vms.sampleCount == 0)) {
			return;
		}

		cpuAlloc = vms.cpuAlloc;
		memAlloc = vms.memAlloc;
		storeAlloc = vms.storeAlloc;
		vCpuCount = vms.vCpuCount;

		// For example, 2.0 over 3 samples merged with 6.0 over 1 sample gives (6+6)/4 = 3.0.
		cpuUsage = ((cpuUsage*sampleCount)+(vms.cpuUsage*vms.sampleCount))/(sampleCount+vms.sampleCount);
		memUsage = ((memUsage*sampleCount)+(vms.memUsage*vms.sampleCount))/(sampleCount+vms.sampleCount);
		storeUsage = ((storeUsage*sampleCount)+(vms.storeUsage*vms.sampleCount))/(sampleCount+vms.sampleCount);

		// averaging of latency is iffy
		diskIoLatency = ((diskIoLatency*sampleCount)+(vms.diskIoLatency*vms.sampleCount))/(sampleCount+vms.sampleCount);

		// This must run after the averages, which rely on the old count.
		sampleCount += vms.sampleCount;
	}
}

/*
 * Which VMs to track detailed information (for log analysis)
 */
[Serializable]
public class CollectionSettings {
	/// <summary>
	/// A null entry marks an empty slot, which postProcess pads and refills.
	/// </summary>
	public List <String> selectedVms;

	public CollectionSettings () {
		selectedVms = new List <String> ();
	}
	public override String ToString () {
		StringBuilder strb = new StringBuilder ();

		bool first = true;
		strb.Append ("[");
		foreach (String id in selectedVms) {
			if (!first) {
				strb.Append (", ");
			}
                	first = false;
			strb.Append (id);
		}
		strb.Append ("]");
		return strb.ToString ();
	}

}



/*
 * Aggregate data that we persist to the default data file
 *
 * Maintained across service start/stop
 */
[Serializable]
public class AppViewData {

        /// <summary>
        /// The number of slots that postProcess keeps in selectedVms.
        /// </summary>
        public static int VM_SELECTION_SIZE = 5;

	public AppViewSummary summary;
	public CollectionSettings collectionSettings;
	public Dictionary <String, VmInfo> vmInfo;

	public AppViewData () {
		summary = new AppViewSummary ();
		collectionSettings = new CollectionSettings ();
		vmInfo = new Dictionary <String, VmInfo> ();
	}

	public override String ToString () {
		StringBuilder strb = new StringBuilder ();

		strb.AppendLine ("*** AppVIEW Object ***");
		strb.AppendLine ("summary");
		strb.AppendLine (summary.ToString ());
		strb.AppendLine ("collectionSettings");
		strb.AppendLine (collectionSettings.ToString ());
		strb.AppendLine ("----------------------");
		strb.AppendLine ("vmInfo");
		Dictionary<String, VmInfo>.Enumerator enm = vmInfo.GetEnumerator();
		while (enm.MoveNext()) {
			strb.AppendLine ("key = " + enm.Current.Key);
			strb.AppendLine ("vmInfo");
			strb.AppendLine (enm.Current.Value.ToString ());
			strb.AppendLine ("~~~~~~~~~~~~~~~~~~~~~~");
		}
		strb.AppendLine ("**********************");

		return strb.ToString ();
	}

	/*
	 * Add a VmInfo object to the vmInfo collection.
	 */
	public void addVmInfo (String id, VmInfo vmi) {
		if (vmi == null || id == null || id.Length == 0) {
			return;
		}

		// if object exists, patch-in information
		VmInfo existing = null;
		// A key mapped to null is replaced rather than patched.
		if (vmInfo.TryGetValue (id, out existing) && existing != null) {
			existing.patchWith (vmi);
			return;
		}

		// otherwise just put the object in the map
		vmInfo[id] = vmi;
	}

	/*
	 * Do the following to be consistent:
	 * 
	 * 1. There should be VM_SELECTION_SIZE entires in collectionSettings.selectedVms, those
	 *    not selected are null entries at the end
	 *
	 * 2. Towards that number, we should fill in highest entitled VMs not already in
	 *    collectionSettings.selectedVms
	 *
	 * 3. No old data; for the VMs in collectionSettings.selectedVms, we keep the last
	 *    month of info. For the others, we cut-off info until yesterday. So for
	 *    the others, the last day's info is newly collected information for today.
	 */
	public void postProcess () {
		// The refill in step 2 runs only if step 1 changed something. A full list of valid ids is
		// left alone even if VMs with more shares appear.
		bool anyChange = false;

		// 1. Make sure VM_SELECTION_SIZE entires in collectionSettings.selectedVms
		for (int i = collectionSettings.selectedVms.Count; i < VM_SELECTION_SIZE; i++) { 
			// Pads up to VM_SELECTION_SIZE. A longer list is never shortened.
			collectionSettings.selectedVms.Add (null);
			anyChange = true;
		}

		for (int i = 0; i < collectionSettings.selectedVms.Count; i++) {
			if (collectionSettings.selectedVms[i] == null ||
				!vmInfo.ContainsKey (collectionSettings.selectedVms[i])) {
				// An id no longer in vmInfo is cleared so its slot can be refilled.
				collectionSettings.selectedVms[i] = null;
				anyChange = true;
			}
		}

		// 2. Fill-in VMs - by descending entitlement
		if (anyChange) {
			ArrayList vmInfoValues = new ArrayList (vmInfo.Values);
			// Sorts by descending shares, then powered-on first, then name and id.
			vmInfoValues.Sort (new VmInfoSharesComparer());
			// One enumerator serves every slot, so each VM is offered at most once. Once it runs
			// out, the remaining slots stay null.
			IEnumerator vmie = vmInfoValues.GetEnumerator();

			// for every null entry, fill in next VM
			for (int i = 0; i < collectionSettings.selectedVms.Count; i++) {
				if (collectionSettings.selectedVms[i] == null) {
					while (vmie.MoveNext()) {
						VmInfo vmi = (VmInfo)vmie.Current;
						// Skips VMs that already hold another slot, so no id appears twice.
						if (vmi.id != null && !collectionSettings.selectedVms.Contains(vmi.id)) {
							collectionSettings.selectedVms[i] = vmi.id;
							break;
						}
					}
				}
			}
		}

		// 3. Other stuff - reset VmStats data
		DateTime now = DateTime.Now;
		// Selected VMs keep 32 days of history.
		DateTime monthAgo = now.AddDays (-32);
		now = now.AddDays (-1);
		// For example, a run at 10:00 on the 15th gives a cutoff of 23:59:59 on the 14th.
		// Unselected VMs then keep only entries from after that moment.
		DateTime cutOff = new DateTime (now.Year, now.Month, now.Day, 23, 59, 59);
		foreach (VmInfo vmi in vmInfo.Values) {
			if (vmi != null) {
				if (collectionSettings.selectedVms.Contains (vmi.id)) {
					vmi.cutOffByDate (monthAgo);
				} else {
					vmi.cutOffByDate (cutOff);
				}
			}
		}
	}
}

} // namespace AppViewCommon

/*
 * Classifies the dated readings of every VM against configured limits and raises one event when a
 * selected VM newly enters an alarm. CheckVms reloads the limits, records which VMs are selected,
 * then hands this object to each VmDateData's CheckState. CheckState judges each resource with its
 * registered checker and merges the verdicts into one VM state. It then flags a new alarm if that
 * VM is selected. The limits, the flags and the selection set live in fields for one pass, so
 * CheckState relies on CheckVms having loaded the limits.
 */
using System;
using System.Collections.Generic;
using AppViewCommon;

namespace AppView
{
    public interface IStateChecker
    {
        void CheckState(VmDateData data);
    }

    public class StateChecker : IStateChecker
    {
        /// <summary>
        /// Raised at most once per CheckVms call, with the kinds of alarm that were newly entered.
        /// </summary>
        public event EventHandler VmStateChanged;

        /// <summary>
        /// Reloaded at the start of each CheckVms call. It stays null until the first call.
        /// </summary>
        private Dictionary<ResourceType, IResLimit> limits;
        /// <summary>
        /// Set during one pass when a selected VM newly enters that alarm, and reset at the start
        /// of the pass.
        /// </summary>
        private bool perfAlarm = false, wasteAlarm = false;
        /// <summary>
        /// The selected VMs keyed by Id. It is filled for one pass and cleared after it.
        /// </summary>
        private Dictionary<string, VmData> id2vmSel = new Dictionary<string, VmData>();

        public void CheckState(VmDateData data)
        {
            Dictionary<ResourceType, VmAppViewState> resStates = new Dictionary<ResourceType, VmAppViewState>();

            // Without readings the VM becomes Unknown, and no alert is considered.
            if (data.PerfData == null)
            {
                data.State = VmAppViewState.Unknown;
                return;
            }
            
            // iterate for all resData
            foreach (KeyValuePair<ResourceType, IRes> p in data.PerfData.ResUsages)
            {
                // The indexers throw KeyNotFoundException if a resource type has no registered
                // checker or limit.
                resStates.Add(p.Key, ResChecker.Checks[p.Key].CheckRes(p.Value, limits[p.Key]));
            }

            // now we must check what is the VM state if its data's are a mess
            VmAppViewState oldState = data.State;
            // The old state is kept so that only transitions into an alarm are reported.
            data.State = GetVmStateFromResStates(resStates);

            CheckAlertNeeded(oldState, data);
        }

        private void CheckAlertNeeded(VmAppViewState oldState, VmDateData data)
        {
            // Only selected VMs set flags. A VM that stays in the same alarm, or leaves an alarm,
            // sets nothing. A move from WasteAlarm to PerfAlarm sets perfAlarm.
            if (id2vmSel.ContainsKey(data.Vm.Id))
            {
                if (data.State == VmAppViewState.PerfAlarm && oldState != VmAppViewState.PerfAlarm)
                    perfAlarm = true;
                else if (data.State == VmAppViewState.WasteAlarm && oldState != VmAppViewState.WasteAlarm)
                    wasteAlarm = true;
            }
        }

        /// <summary>
        /// PerfAlarm outranks WasteAlarm, which outranks everything else, and Unknown counts as OK.
        /// For example, {OK, WasteAlarm, OK} gives WasteAlarm, and any PerfAlarm returns at once.
        /// An empty table gives OK.
        /// </summary>
        private VmAppViewState GetVmStateFromResStates(Dictionary<ResourceType, VmAppViewState> states)
        {
            VmAppViewState rtn = VmAppViewState.OK;

            foreach (VmAppViewState state in states.Values)
                switch (state)
                {
                    case VmAppViewState.PerfAlarm:
                        return VmAppViewState.PerfAlarm;
                    case VmAppViewState.WasteAlarm:
                        rtn = VmAppViewState.WasteAlarm;
                        break;
                    default:
                        break;
                }

            return rtn;
        }

        /// <summary>
        /// Builds the limit table. CPU, memory, storage and network share one utilization range,
        /// and disk I/O gets a single latency limit.
        /// </summary>
        private Dictionary<ResourceType, IResLimit> LoadResLimits()
        {
            Dictionary<ResourceType, IResLimit> rtn = new Dictionary<ResourceType, IResLimit>();

            ConfigOptions cfg = null;
            try
            {
                cfg = AppViewConfig.loadConfig();
            }
            catch (Exception)
            {
            }
            // Settings that cannot be read give the default limits, as a missing value does.
            if (cfg == null)
                cfg = new ConfigOptions();

            // Each setting falls back to its default through parseValue when it is missing.
            int min = (int)ConfigOptions.parseValue(
                cfg.minUtilization, ConfigOptions.MIN_UTIL_DEFAULT);
            int max = (int)ConfigOptions.parseValue(
                cfg.maxUtilization, ConfigOptions.MAX_UTIL_DEFAULT);
            int latency = (int)ConfigOptions.parseValue(cfg.maxLatency, ConfigOptions.LATENCY_DEFAULT);

            // util
            rtn.Add(ResourceType.CPU, new ResLimit(max, min));
            rtn.Add(ResourceType.Memory, new ResLimit(max, min));
            rtn.Add(ResourceType.Storage, new ResLimit(max, min));
            rtn.Add(ResourceType.Network, new ResLimit(max, min));

            // latency
            rtn.Add(ResourceType.DiskIO, new ResLimit(latency));

            return rtn;
        }

        /// <summary>
        /// Runs one pass. Every VM in vms is checked, while selectedVMs, which may be null, only
        /// decides which VMs can raise alerts.
        /// </summary>
        public void CheckVms(List<VmData> vms, List<VmData> selectedVMs)
        {            
            // The limits are reread on every pass, so changed settings apply from the next call.
            limits = LoadResLimits();

            perfAlarm = false;
            wasteAlarm = false;
            id2vmSel.Clear();
            if (selectedVMs != null)
                foreach (VmData data in selectedVMs)
                    id2vmSel[data.Id] = data;

            foreach (VmData data in vms)
                foreach (VmDateData dateData in data.DateStates)
                    dateData.CheckState(this);

            // A single event sums up the whole pass and carries both flags.
            if (perfAlarm || wasteAlarm)
                VmStateChanged(this, new StateEventArgs(perfAlarm, wasteAlarm));

            // Cleared so that the selection does not outlive the pass.
            id2vmSel.Clear();
        }
    }
}

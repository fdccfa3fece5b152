/*
 * Runs the main window, which lives in the system tray. A System.Threading.Timer calls reloadData
 * on a pool thread at the configured period. reloadData loads the stored AppViewData, rebuilds the
 * static VmDataState on the UI thread, reports usage at most once per day and raises hasNewData.
 * The one-second mainTimer on the UI thread polls that flag, inProcess, loadingData and the
 * pending status strings, and switches which of three stacked bottom panels is visible: loading,
 * status text or teaser browser. Three more timers drive the tray icon: a loading animation, a
 * rotation through iconList and an alarm flash. Selection changes in the VM combos are written
 * back to storage on a new thread, which then triggers another reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Web;
using System.Threading;

using AppViewCommon;


namespace AppView
{
    public partial class mainForm : Form
    {
        #region members and properties

        /// <summary>
        /// Lazily created single instance handed out by getMainForm and cleared again in
        /// mainForm_FormClosed.
        /// </summary>
        private static mainForm form = null;
        /// <summary>
        /// Shared between the reload thread and the UI. reloadData replaces it with a freshly
        /// filled instance inside runOnUiThread, so UI handlers always read a complete one.
        /// </summary>
        private static VmDataState vmDataState = new VmDataState();
        private static IndicatorState previousIndicators = new IndicatorState();

        /// <summary>
        /// Reachability of this address decides whether the teaser browser gets VMS_TEASER_HTML or
        /// NO_INET_ADVERT.
        /// </summary>
        public static string VMS_TEASER_URL    = "http://teaser.example/teaser02";
        /// <summary>
        /// {0} receives the URL-encoded, encrypted MAC address in the constructor and in
        /// displayVimStatus.
        /// </summary>
        public static string VMS_TEASER_HTML   = "<html><body><iframe src='http://teaser.example/teaser02/{0}' width='100%' height='100%' frameborder='0' marginwidth='0px' marginheight='0px' scrolling='auto'/></body></html>";
        /// <summary>
        /// Base of the GET request built by reportVimStats; the summary counters are appended as
        /// query parameters.
        /// </summary>
        public static string VMS_COUNTER_URL   = "http://license.example/cAVStats";
        public static string FREEAPP_URL       = "http://www.vendor.example/appviewfreetools";
        public static string FREEDOWNLOAD_URL  = "http://www.vendor.example/download/optimization-pack";
        public static string NO_INET_ADVERT    = "<p>Please enable the Internet connection for AppVIEW to get the latest updates from TorvaRa<br/>(application uses the Internet Explorer proxy settings)</p>";
        public static string SUPPORT_URL       = "http://www.vendor.example/appviewsupport";

        /// <summary>
        /// Index of the next icon in iconList that iconChangeTimer_Tick shows; it wraps to 0 after
        /// the last one.
        /// </summary>
        private Int16 pos=0;
        /// <summary>
        /// Held in a field so the periodic reload timer stays referenced for the form's lifetime.
        /// </summary>
        private System.Threading.Timer reloadTimer;
        /// <summary>
        /// Flash phase toggled by DoFlash: true while the alert or warning icon is showing.
        /// </summary>
        private bool flashImage;
        private List<System.Drawing.Icon> iconList = new List<System.Drawing.Icon>();
        /// <summary>
        /// Number of animation frames handled by the switch in loadingIconChangeTimer_Tick.
        /// </summary>
        private Int16 initialPicturesCount = 6;
        /// <summary>
        /// One-based frame counter for the loading animation; the value 7 only resets it to 1.
        /// </summary>
        private Int16 index = 1;
        /// <summary>
        /// Pending plain-text status, set from any thread through setStatusMessage and consumed
        /// once by displayStatusMessage.
        /// </summary>
        private static string statusText="";
        /// <summary>
        /// Pending RTF status; when both pending strings are set, this one is shown.
        /// </summary>
        private static string statusRtf="";
        /// <summary>
        /// Icon to restore when flashing stops or toggles back; captured before the flash icon
        /// replaces it.
        /// </summary>
        private Icon prevIcon = null;

        /// <summary>
        /// Set by reloadData at the start of a load. The next mainTimer tick shows the loading
        /// panel and clears it.
        /// </summary>
        public static bool inProcess = false;
        /// <summary>
        /// Raised after a successful load and cleared by displayVimStatus once the controls have
        /// been refreshed.
        /// </summary>
        public static bool hasNewData = false;
        /// <summary>
        /// True while reloadData runs. It starts the loading animation and pauses the icon
        /// rotation.
        /// </summary>
        public static bool loadingData = false;
        /// <summary>
        /// True while displayVimStatus pushes data into the controls, so selection events caused by
        /// that refresh do not prompt the user or get persisted.
        /// </summary>
        public static bool updatingUi = false;
        /// <summary>
        /// Tracks form activation; alarm flashing starts only while the form is inactive.
        /// </summary>
        private bool active = false;
        private Icon flashIcon = resources.bt_alert;
        /// <summary>
        /// Day on which the form was built; reloadData restarts the application once Today has
        /// moved past it.
        /// </summary>
        private DateTime prevDate = DateTime.Today;

        /// <summary>
        /// Hex string of the first network interface's physical address, or empty if it could not
        /// be read. It is used for the teaser URL and the usage report.
        /// </summary>
        static string macAddress = "";

        /// <summary>
        /// Set of health flags for the environment, where true marks the condition as present.
        /// </summary>
        public class IndicatorState
        {
            public bool insufficientCpu = true;
            public bool insufficientMemory = true;
            public bool insufficientStorage = true;
            public bool highLatency = true;
            public bool excessiveCpu = true;
            public bool excessiveMemory = true;
            public bool excessiveStorage = true;
            public bool vmsCanBeAdded = true;
            public bool grouthRemaining = true;

            /// <summary>
            /// Only cleared here and in the tray click handler, which also resets the tray icon
            /// when it is set.
            /// </summary>
            public bool worseThanPrevious=false;
            public IndicatorState()
            {
                // Starts every indicator as raised, matching the field initialisers.
                insufficientCpu =
                insufficientMemory =
                insufficientStorage =
                highLatency =
                excessiveCpu =
                excessiveMemory =
                excessiveStorage =
                vmsCanBeAdded =
                grouthRemaining = true;

                worseThanPrevious = false;
            }

            /// <summary>
            /// Returns true when at least one indicator is set on this instance but clear on
            /// `than`.
            /// </summary>
            public bool wasBetter(IndicatorState than)
            {
                // Each term (!a || b) is false only when a is true and b is false, so the negated
                // AND is true as soon as one flag went from clear in `than` to set here. For
                // example, if only highLatency is true here and false in `than`, the result is
                // true.
                return !((!insufficientCpu || than.insufficientCpu) &&
                        (!insufficientMemory || than.insufficientMemory) &&
                        (!insufficientStorage || than.insufficientStorage) &&
                        (!highLatency || than.highLatency) &&

                        (!excessiveCpu || than.excessiveCpu) &&
                        (!excessiveMemory || than.excessiveMemory) &&
                        (!excessiveStorage || than.excessiveStorage) &&
                        (!vmsCanBeAdded || than.vmsCanBeAdded) &&
                        (!grouthRemaining || than.grouthRemaining));
            }
        }

        /// <summary>
        /// In-memory model of the loaded VMs. It holds a dictionary by VM id, the VMs chosen for
        /// display rows in order, and the environment summary.
        /// </summary>
        public class VmDataState
        {
            public Dictionary<string, VmData> vmDataList = new Dictionary<string, VmData>();
            public List<VmData> selectedVms = new List<VmData>();

            /// <summary>
            /// Replaced by reference with the loaded data's summary on every fill; reportVimStats
            /// reads it.
            /// </summary>
            public AppViewSummary summary = new AppViewSummary();

            /// <summary>
            /// Lock object taken by fillFromAppViewData and handed to vmStates, so the control can
            /// synchronise with refills.
            /// </summary>
            private object dataSync = new object();
            public object DataSync
            {
                get
                {
                    return this.dataSync;
                }
            }

            public VmDataState()
            {
            }
            
            public bool isEmpty()
            {
                return vmDataList.Count == 0;
            }

            /// <summary>
            /// Rebuilds vmDataList and selectedVms from freshly loaded data. VmData objects from
            /// currentVmData (the list the controls currently hold) are reused so their identity
            /// survives a reload. It merges per-date stats into them and then resolves the stored
            /// selection ids. A null currentVmData, as on the first fill, makes every VmData new.
            /// </summary>
            public void fillFromAppViewData(AppViewData data, List<VmData> currentVmData)
            {
                lock (dataSync)
                {
                    Dictionary<string, VmData> currentDict = null;
                    if (currentVmData != null)
                    {
                        // Save only last entry for each vm data. It could be of importance in current date.
                        currentDict = new Dictionary<string, VmData>(currentVmData.Count);
                        // This mutates the VmData objects the controls already show: each keeps at
                        // most one date entry. For example, states dated yesterday and today keep
                        // only today's; a last entry dated yesterday leaves the list empty.
                        foreach (VmData vmData in currentVmData)
                        {
                            if (vmData.DateStates.Count > 0)
                            {
                                VmDateData currentData = vmData.DateStates[vmData.DateStates.Count - 1];
                                vmData.DateStates.Clear();
                                if (VmInfo.dateEquals(currentData.Date, DateTime.Now))
                                    vmData.DateStates.Add(currentData);
                            }
                            // Indexer assignment, so a duplicate id in the current list simply
                            // keeps the later object.
                            currentDict[vmData.Id] = vmData;
                        }
                    }

                    vmDataList.Clear();
                    selectedVms.Clear();

                    // Stats are merged only for VMs present in the new data; VMs missing from it
                    // are dropped from vmDataList.
                    summary = data.summary;
                    Dictionary<string, VmInfo>.Enumerator vmInfoEnum = data.vmInfo.GetEnumerator();
                    while (vmInfoEnum.MoveNext())
                    {
                        VmInfo info = vmInfoEnum.Current.Value;
                        if (info != null)
                        {
                            // Try retrieve existing Vm dates to avoid parsing already existing ones.
                            VmData currentData = null;
                            // A previously known VM keeps its object and date list, and only its
                            // power state is refreshed below.
                            if (currentDict != null && currentDict.ContainsKey(info.id))
                            {
                                currentData = currentDict[info.id];
                            }
                            //Create new Vm information
                            VmData vmData = null;
                            List<VmDateData> dateStates = null;
                            // If previously created - update it.
                            if (currentData != null && currentData.DateStates != null)
                            {
                                // VmData could have changed power state - update it.
                                vmData = currentData;
                                dateStates = currentData.DateStates;

                                vmData.PoweredOn = info.poweredOn;
                            }
                            else
                            {
                                dateStates = new List<VmDateData>();
                                vmData = new VmData(info.id, info.name, info.poweredOn, dateStates);
                            }
                            // Save dates to dictionary
                            Dictionary<DateTime, VmDateData> dict = new Dictionary<DateTime, VmDateData>(dateStates.Count);
                            foreach (VmDateData entry in dateStates)
                            {
                                dict[entry.Date] = entry;
                            }
                            Dictionary<DateTime, VmStats>.Enumerator vmStateEnum = info.vmStats.GetEnumerator();
                            while (vmStateEnum.MoveNext())
                            {
                                VmStats stats = vmStateEnum.Current.Value;
                                if (stats != null)
                                {
                                    // Find existing date to be updated
                                    VmDateData dateData = null;
                                    // Dates are matched by exact DateTime equality on the
                                    // dictionary key.
                                    if (dict.ContainsKey(vmStateEnum.Current.Key))
                                    {
                                        dateData = dict[vmStateEnum.Current.Key];
                                    }
                                    // If no entry exist - create new one.
                                    if (dateData == null)
                                    {
                                        // New dates start with state Unknown and are appended in
                                        // the order the stats dictionary enumerates them.
                                        dateData = new VmDateData(VmAppViewState.Unknown, vmData, vmStateEnum.Current.Key);
                                        dateStates.Add(dateData);
                                    }
                                    // Check performance data. If no such entry exist - create new one.
                                    VmPerfData perf = dateData.PerfData;
                                    if (perf == null)
                                    {
                                        perf = new VmPerfData();
                                        dateData.PerfData = perf;
                                    }
                                    // Fill performance data
                                    if (perf.ResUsages.ContainsKey(ResourceType.CPU))
                                    {
                                        ResUsageWithCount resUsage = (ResUsageWithCount)perf.ResUsages[ResourceType.CPU];
                                        resUsage.ItemCount = stats.vCpuCount;
                                        resUsage.Total = stats.cpuAlloc;
                                        resUsage.Value = (long)Math.Round(stats.cpuUsage);
                                    }
                                    else
                                    {
                                        // CPU keeps the rounded usage, the allocation as total,
                                        // and the virtual CPU count.
                                        perf.ResUsages[ResourceType.CPU] = new ResUsageWithCount((long)Math.Round(stats.cpuUsage), stats.cpuAlloc, stats.vCpuCount);
                                    }
                                    if (perf.ResUsages.ContainsKey(ResourceType.DiskIO))
                                    {
                                        ResUsage resUsage = (ResUsage)perf.ResUsages[ResourceType.DiskIO];
                                        resUsage.Value = (long)Math.Round(stats.diskIoLatency);
                                    }
                                    else
                                    {
                                        // Disk I/O only records the rounded latency, with no
                                        // total.
                                        perf.ResUsages[ResourceType.DiskIO] = new ResUsage((long)Math.Round(stats.diskIoLatency));
                                    }
                                    if (perf.ResUsages.ContainsKey(ResourceType.Memory))
                                    {
                                        ResUsageWithTotals resUsage = (ResUsageWithTotals)perf.ResUsages[ResourceType.Memory];
                                        resUsage.Value = (long)Math.Round(stats.memUsage);
                                        resUsage.Total = stats.memAlloc;
                                    }
                                    else
                                    {
                                        perf.ResUsages[ResourceType.Memory] = new ResUsageWithTotals((long)Math.Round(stats.memUsage), stats.memAlloc);
                                    }
                                    if (perf.ResUsages.ContainsKey(ResourceType.Storage))
                                    {
                                        ResUsageWithTotals resUsage = (ResUsageWithTotals)perf.ResUsages[ResourceType.Storage];
                                        resUsage.Value = (long)Math.Round(stats.storeUsage);
                                        resUsage.Total = stats.storeAlloc;
                                    }
                                    else
                                    {
                                        perf.ResUsages[ResourceType.Storage] = new ResUsageWithTotals((long)Math.Round(stats.storeUsage), stats.storeAlloc);
                                    }
                                }
                            }
                            // Dictionary.Add throws if two VmInfo entries carry the same id.
                            this.vmDataList.Add(vmData.Id, vmData);
                        }
                    }
                    
                    // Builds selectedVms in stored row order, skipping null ids and ids with no
                    // loaded VM, so later rows move up. For example, stored ["a", null, "c"] with
                    // both VMs known gives [A, C].
                    for (int i = 0; i < data.collectionSettings.selectedVms.Count; ++i)
                    {
                        VmData selectedVm = null;
                        if (data.collectionSettings.selectedVms[i] != null && vmDataList.TryGetValue(data.collectionSettings.selectedVms[i], out selectedVm) && selectedVm != null)
                            selectedVms.Add(selectedVm);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Carries one combo-box selection change (the VM and its display row) to a background
        /// thread that persists it.
        /// </summary>
        public class AppViewSelectionChangeData
        {
            public VmData vm;
            public int row = -1;

            public AppViewSelectionChangeData(VmData vm, int row)
            {
                this.vm = vm;
                this.row = row;
            }

            /// <summary>
            /// Runs on the thread started by vmCombos_VmSelect. patchData gets patchSelection as
            /// the callback and a copy of this object as its custom data. The reload afterwards
            /// re-enters the UI through runOnUiThread.
            /// </summary>
            public void patchSelectionThreadFunc()
            {
                AppViewStorage.patchData(new AppViewStorage.PatchAppViewData(patchSelection), new AppViewSelectionChangeData(this.vm, this.row));

                mainForm.getMainForm().reloadData();
            }

            /// <summary>
            /// Writes the selected VM id into the stored selection list, then lets the data
            /// post-process itself. It returns without changes when either argument is null.
            /// </summary>
            public void patchSelection(AppViewData data, object customData)
            {
                if (data == null || customData == null) return;
                if (customData is AppViewSelectionChangeData)
                {
                    AppViewSelectionChangeData vmData = (AppViewSelectionChangeData)customData;
                    // A row beyond the current list is appended rather than placed at that index.
                    // For example, with two stored ids and row 4, the id lands at index 2.
                    if (data.collectionSettings.selectedVms.Count > vmData.row)
                        data.collectionSettings.selectedVms[vmData.row] = vmData.vm.Id;
                    else
                        data.collectionSettings.selectedVms.Add(vmData.vm.Id);
                }
                data.postProcess();
            }
        }

        /**
         * Default constructor
         */
        private mainForm()
        {
            // Must run first, because everything below uses the designer-created controls.
            InitializeComponent();
            NetworkInterface[] interfaces;
            try
            {
                interfaces = NetworkInterface.GetAllNetworkInterfaces();
                if (interfaces != null && interfaces.Length > 0)
                {
                    // Only the first interface returned is used; if the call throws, the address
                    // stays empty.
                    macAddress = interfaces[0].GetPhysicalAddress().ToString();
                }
            }
            catch (Exception)
            {
                macAddress = "";
            }

            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            // Tray tooltip shows the assembly version as major.minor plus build and revision.
            notifyIconMainForm.Text = string.Format("TorvaRa AppVIEW v{0}.{1}\r\nBuild {2}.{3}",
                ver.Major, ver.Minor, ver.Build, ver.Revision);

            // connectionAvailable issues a blocking HTTP request here, so construction waits for
            // it to finish or fail.
            teaserMessage.DocumentText = connectionAvailable(mainForm.VMS_TEASER_URL) ?
                string.Format(VMS_TEASER_HTML, HttpUtility.UrlEncode(ConfigOptions.encryptString(macAddress))) : NO_INET_ADVERT;

            try
            {
                this.SuspendLayout();
                // Empty data with vmStates.VMs (null from the designer) gives an empty model. The
                // controls are wired to real lists before the first reload arrives.
                vmDataState.fillFromAppViewData(new AppViewData(), vmStates.VMs);
            }
            finally
            {
                this.ResumeLayout();
            }

            List<VmData> vmList = new List<VmData>(vmDataState.vmDataList.Values);
            
            vmCombos.VMs = vmList;
            vmStates.VMs = vmList;

            // The control gets the lock of this first VmDataState instance only; later reloads
            // create new instances with their own lock objects.
            vmStates.DataSync = vmDataState.DataSync;
            vmStates.SelectedVMs = vmDataState.selectedVms;
            vmCombos.SelectedVMs = vmDataState.selectedVms;

            // Clicking a VM state refreshes the totals panel directly, without going through this
            // form.
            vmStates.VmClick += vmTotals.UpdateTotals;
            vmStates.VmStateChanged += new EventHandler(vmStates_VmStateChanged);
            vmCombos.VmSelect += vmCombos_VmSelect;
            vmCombos.VmSelecting += vmCombos_VmSelecting;
            vmStates.RefreshData();

            overAllPanel.VMs = vmList;
            overAllPanel.UpdateOverallTexts();

            // update address
            ConfigOptions configOptions = null;
            try
            {
                configOptions = AppViewConfig.loadConfig();
            }
            catch (Exception)
            {
                configOptions = null;
            }
            string addr = "";
            if (configOptions == null) addr = "";
            else addr = configOptions.urlAdress.Replace("http://", "").TrimEnd(new char[] { '/' });
            veAddress.Text = "Virtual Environment" + (addr.Length != 0 ? " - " + addr : "");

            // Uses the default period when the config is missing or the stored value does not
            // parse.
            long timerInterval = configOptions == null ? ConfigOptions.PERIOD_DEFAULT :
                ConfigOptions.parseValue(configOptions.collectionPeriod, ConfigOptions.PERIOD_DEFAULT);
            // Attach new timer callback
            TimerCallback timerCb = new TimerCallback(OnReloadTimer);
            // Due time 0 makes the first reload start right away on a thread-pool thread; after
            // that it repeats every timerInterval milliseconds.
            reloadTimer = new System.Threading.Timer(timerCb, null, 0, (int)timerInterval);
        }

        void vmStates_VmStateChanged(object sender, EventArgs e)
        {
            // Alarm flashing is only started while the user is not looking at the form.
            if (!this.active)
                CheckStartIconFlashing(e);
        }

        private void CheckStartIconFlashing(EventArgs e)
        {
            if (e != null && e is StateEventArgs)
            {
                StateEventArgs stateArgs = (StateEventArgs)e;
                if (stateArgs != null)
                {
                    // Captures the icon to restore only when flashing is not already running, so a
                    // second alarm does not save the flash icon as the previous one.
                    if (!flashingTimer.Enabled)
                        prevIcon = notifyIconMainForm.Icon;
                    // A performance alarm wins over a waste alarm. If neither is set, the timer
                    // state is left unchanged.
                    if (stateArgs.PerfAlarm == true)
                    {
                        flashIcon = resources.bt_alert;
                        flashingTimer.Enabled = true;
                    }
                    else if (stateArgs.WasteAlarm == true)
                    {
                        flashIcon = resources.bt_warn;
                        flashingTimer.Enabled = true;
                    }

                }
            }
        }

        /// <summary>
        /// Lazy singleton accessor. It is called from the selection thread as well as the UI, so
        /// the first caller creates the form on its own thread.
        /// </summary>
        public static mainForm getMainForm()
        {
            if (form == null)
                form = new mainForm();
            return form;
        }

        /// <summary>
        /// Timer callback on a thread-pool thread; every UI change inside reloadData goes through
        /// Invoke.
        /// </summary>
        private void OnReloadTimer(object stateInfo)
        {
            reloadData();
        }

        /// <summary>
        /// Loads the config, adds one to the daily open count (an unparsable value counts as 0) and
        /// saves it. It does nothing if the config cannot be loaded.
        /// </summary>
        void incrementDaylyUsageCounter()
        {
            ConfigOptions configOptions = null;
            try
            {
                configOptions = AppViewConfig.loadConfig();
            }
            catch (Exception)
            {
                configOptions = null;
            }
            if (configOptions != null)
            {
                configOptions.dailyUsageCount = (ConfigOptions.parseValue(configOptions.dailyUsageCount, 0) + 1).ToString();
                AppViewConfig.saveConfig(configOptions);
            }
        }

        /// <summary>
        /// Sends the usage report at most once per day. The date is saved and the daily counter
        /// reset to "0" only after a report succeeds. Errors are swallowed so the reload continues.
        /// </summary>
        static void reportActivity()
        {
            ConfigOptions configOptions = null;
            try
            {
                configOptions = AppViewConfig.loadConfig();
            }
            catch (Exception)
            {
                configOptions = null;
            }
            if (configOptions == null)
                return;

            DateTime now = DateTime.Now;
            int nowDayOfYear = now.DayOfYear;
            // Only the day-of-year number is compared. For example, day 45 stored as "45" counts
            // as already reported on any later date that is also day 45.
            if (!nowDayOfYear.ToString().Equals(configOptions.lastReportDate))
            {
                try
                {
                    if (reportVimStats(configOptions))
                    {
                        configOptions.lastReportDate = DateTime.Now.DayOfYear.ToString();
                        configOptions.dailyUsageCount = "0";
                        AppViewConfig.saveConfig(configOptions);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Builds a GET URL from the summary counters, the MAC address and the daily usage count,
        /// then sends it through connectionAvailable. The result is that method's verdict. Values
        /// are appended as-is, for example "?dc=1&amp;cl=2&amp;h=4&amp;...".
        /// </summary>
        static bool reportVimStats(ConfigOptions config)
        {
            if (vmDataState == null || vmDataState.summary == null)
                return false;
            AppViewSummary summary = vmDataState.summary;

            StringBuilder url = new StringBuilder(VMS_COUNTER_URL + "?");
            url.Append("dc=" + summary.dataCenters.ToString() + "&");
            url.Append("cl=" + summary.clusters.ToString() + "&");
            url.Append("h=" + summary.hosts.ToString() + "&");
            url.Append("ds=" + summary.dataStores.ToString() + "&");
            url.Append("rp=" + summary.resourcePools.ToString() + "&");
            url.Append("pon=" + summary.poweredOnVms.ToString() + "&");
            url.Append("pof=" + summary.poweredOffVms.ToString() + "&");
            // Total VMs is the sum of the powered-on and powered-off counts, for example 12 + 3
            // gives tv=15.
            url.Append("tv=" + (summary.poweredOffVms + summary.poweredOnVms).ToString() + "&");
            url.Append("pc=" + summary.hostCpuHz.ToString() + "&");
            url.Append("pcs=" + summary.hostCpuPkgs.ToString() + "&");
            url.Append("pcc=" + summary.hostCpuCores.ToString() + "&");
            url.Append("pm=" + summary.hostMemory.ToString() + "&");
            url.Append("ps=" + summary.storageMemory.ToString() + "&");
            url.Append("ac=" + summary.virtualCpuHz.ToString() + "&");
            url.Append("vc=" + summary.virtualCpuCount.ToString() + "&");
            url.Append("am=" + summary.virtualMemory.ToString() + "&");
            url.Append("as=" + summary.virtualStorageMemory.ToString() + "&");
            url.Append("mac=" + macAddress + "&");
            url.Append("duc=" + config.dailyUsageCount);

            return connectionAvailable(url.ToString());
        }

        /// <summary>
        /// Issues a GET and treats the server as reachable on status 200. A TrustFailure, or a
        /// ProtocolError (the server answered with an error status), also counts as reachable. Any
        /// other WebException, such as a name resolution failure or timeout, counts as unreachable.
        /// Exceptions of other types reach the caller.
        /// </summary>
        public static bool connectionAvailable(string strServer)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(strServer);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
 
                if (HttpStatusCode.OK == response.StatusCode)
                {
                    response.Close();
                    return true;
                }
                else
                {
                    response.Close();
                    return false;
                }
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.TrustFailure || ex.Status == WebExceptionStatus.ProtocolError) return true;
                
                return false;
            }
        }

        #region events

        private int getXPos()
        {
            Size resolution = SystemInformation.PrimaryMonitorSize;
            // Places the form a quarter of the free width from the left. For example, a 1920-wide
            // screen and a 1100-wide form give (1920 - 1100) / 4 = 205; the result is negative if
            // the form is wider than the screen.
            return (resolution.Width - this.Size.Width) / 4;

        }

        private int getYPos()
        {
            Size resolution = SystemInformation.PrimaryMonitorSize;
            // Same quarter rule vertically; for example, 1080 - 780 gives 75.
            return (resolution.Height - this.Size.Height) / 4;
        }

        private void mainForm_Shown(object sender, EventArgs e)
        {
            // Overrides the designer's CenterScreen start position with the quarter-offset
            // position.
            this.Left = getXPos();
            this.Top = getYPos();
            this.BringToFront();
            this.Focus();
        }

        private void mainForm_Click(object sender, EventArgs e)
        {
            Hide();
            notifyIconMainForm.Visible = true;
        }

        private void viewChartsItem_Click(object sender, EventArgs e)
        {
            // A minimised or maximised window is moved back to the computed position before it is
            // restored.
            if (WindowState != FormWindowState.Normal)
            {
                this.Location = new Point(getXPos(), getYPos());
            }
            WindowState = FormWindowState.Normal;
            // TopMost is turned on and then off again so the window comes to the front without
            // staying above other windows.
            TopMost = true;
            Show();
            this.BringToFront();
            TopMost = false;
            // Each open through the menu is counted in the config for the daily usage report.
            this.incrementDaylyUsageCounter();
        }

        private void turnOffItem_Click(object sender, EventArgs e)
        {
            // The tray icon is hidden before exit so it does not stay behind in the notification
            // area.
            notifyIconMainForm.Visible = false;
            Application.Exit();
        }

        private void configureItem_Click(object sender, EventArgs e)
        {
            // The configuration window is a shared instance; it is raised to the front the same
            // way as the main form.
            ConfigureTool configureTool = ConfigureTool.getConfigureTool();
            configureTool.TopMost = true;
            configureTool.Show();
            configureTool.BringToFront();
            configureTool.Focus();
            configureTool.TopMost = false;
        }

        private void mainTimer_Tick(object sender, EventArgs e)
        {
            // The loading animation runs only while a reload is in progress.
            if (loadingData)
                loadingIconChangeTimer.Enabled = true;
            else
                loadingIconChangeTimer.Enabled = false;

            // Order matters, because each step shows its own bottom panel and hides the others. If
            // a load finished with a collection error, displayVimStatus shows the teaser and then
            // immediately calls displayStatusMessage, so the status panel ends up visible.
            displayInProcessState();
            this.displayStatusMessage();
            this.displayVimStatus();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {

            // A user close while the form is visible is cancelled, which keeps the application in
            // the tray. Other close reasons, such as Application.Exit or shutdown, go through.
            if (e.CloseReason == CloseReason.UserClosing && this.Visible)
            {
                e.Cancel = true;
            }

            this.Hide();
            notifyIconMainForm.Visible = true;
            base.OnFormClosing(e);
        }

        void mainForm_Layout(object sender, LayoutEventArgs e)
        {
            this.Left = getXPos();
            this.Top = getYPos();

        }

        void notifyIconMainForm_MouseClick(object sender, MouseEventArgs e)
        {
            // A left click toggles the window: a visible, normal window is hidden, otherwise it is
            // restored and brought to the front.
            if (e.Button == MouseButtons.Left)
            {
                if (this.Visible && WindowState == FormWindowState.Normal)
                {
                    this.Hide();
                    return;
                }
                if (WindowState != FormWindowState.Normal)
                {
                    this.Location = new Point(getXPos(), getYPos());
                }
                WindowState = FormWindowState.Normal;
                TopMost = true;
                Show();
                this.BringToFront();
                this.Focus();
                TopMost = false;
                // Opening the form acknowledges a worse-than-before state: the main icon comes
                // back and the alert icon leaves the rotation.
                if (previousIndicators.worseThanPrevious)
                {
                    previousIndicators.worseThanPrevious = false;
                    this.notifyIconMainForm.Icon = resources.main;
                    this.iconList.Remove(resources.bt_alert);
                }
                this.incrementDaylyUsageCounter();
            }
        }

        private string GetSocketExceptionString()
        {
            StringBuilder message = new StringBuilder();
            // The configured address is inserted into the RTF as it is, without escaping.
            message.Append("{\\rtf1 {\\b Could not connect to ");
            message.Append(getAddress());
            message.Append(" \\par ");
            message.Append("Please check the address and network connection. } } ");
            return message.ToString();
        }

        private void displayVimStatus()
        {
            // Runs only after a successful load has raised hasNewData.
            if (!hasNewData)
                return;
            teaserPanel.Show();
            // Runs on the UI thread, so the window waits for this reachability request on every
            // new data set.
            teaserMessage.DocumentText = connectionAvailable(mainForm.VMS_TEASER_URL) ?
                string.Format(VMS_TEASER_HTML, HttpUtility.UrlEncode(ConfigOptions.encryptString(macAddress))) : NO_INET_ADVERT;
            statusTextPanel.Hide();
            inprocessPanel.Hide();

            try
            {
                // Suppresses the selection prompt and persistence while the combos are repopulated
                // below.
                updatingUi = true;
                this.SuspendLayout();
                List<VmData> vmList = new List<VmData>(vmDataState.vmDataList.Count);
                foreach (var current in vmDataState.vmDataList)
                {
                    // filter VMs that have no name.
                    if (current.Value.Name != null && current.Value.Name.Trim().Length > 0)
                        vmList.Add(current.Value);
                }
                vmCombos.VMs = vmList;
                vmStates.VMs = vmList;


                vmCombos.SelectedVMs = vmDataState.selectedVms;
                vmStates.SelectedVMs = vmDataState.selectedVms;
                vmStates.RefreshData();

                overAllPanel.VMs = vmList;
                overAllPanel.UpdateOverallTexts();


                // Clears the rotation list so iconChangeTimer_Tick has nothing to show until icons
                // are added again.
                this.iconList.Clear();
                this.notifyIconMainForm.Icon = resources.main;

                if (vmDataState.summary.lastError != null && vmDataState.summary.lastError.Length != 0)
                {
                    // The storage layer reports a connection failure as the literal text
                    // "SocketException", which gets the address-specific message.
                    if (vmDataState.summary.lastError == "SocketException")
                    {
                        setStatusMessage(GetSocketExceptionString(), true);
                    }
                    else
                    {
                        // Other errors are converted to Unicode-escaped RTF and wrapped in a bold
                        // heading.
                        setStatusMessage("{\\rtf1 {\\b Error occured during data collection } \\par "
                            + CommonClasses.string2UnicodeRtf(vmDataState.summary.lastError) + ".}", true);
                    }
                    displayStatusMessage();
                }
                vmStates.SelectDefaultState(true);
            }
            finally
            {
                updatingUi = false;
                this.ResumeLayout();
            }
            hasNewData = false;
        }

        /// <summary>
        /// Only stores the message, so it is usable from any thread. The next displayStatusMessage
        /// call on the UI thread shows it.
        /// </summary>
        public static void setStatusMessage(string msg, bool isRtf)
        {
            if (isRtf)
            {
                statusRtf = msg;
            }
            else
            {
                statusText = msg;
            }
        }
        private void displayInProcessState()
        {
            // Shows the loading panel once per reload; clearing the flag avoids re-showing it on
            // every tick.
            if (!inProcess) return;
            teaserPanel.Hide();
            statusTextPanel.Hide();
            inprocessPanel.Show();
            inProcess = false;
        }

        private void displayStatusMessage()
        {
            // Nothing is pending when both strings are empty.
            if (statusText.Length == 0 && statusRtf.Length == 0) return;
            // Any status message also switches the tray icon to the not-connected image.
            this.notifyIconMainForm.Icon = resources.notconn;
            teaserPanel.Hide();
            inprocessPanel.Hide();
            statusTextPanel.Show();
            // RTF wins when both are set. Clearing both afterwards makes each message appear only
            // once.
            if (statusRtf.Length > 0)
            {
                statusTextBox.Rtf = mainForm.statusRtf;
            }
            else
            {
                statusTextBox.Text = mainForm.statusText;
            }
            statusRtf = "";
            statusText = "";
        }

        private static void updateIndicatorImage(PictureBox pb, bool isOk)
        {
            // Picks the normal image when isOk is true, otherwise the alert image.
            pb.Image = isOk ? resources.normal : resources.alert;
        }

        #endregion

        #region iconChangeTimer
        private void iconChangeTimer_Tick(object sender, EventArgs e)
        {
            // Every two seconds, outside loading, shows the next icon in the list. With three
            // icons, pos goes 0, 1, 2 and then wraps to 0.
            if (!loadingData)
            {
                if (iconList.Count > 0)
                {
                    if (pos < iconList.Count)
                    {
                        notifyIconMainForm.Icon = iconList.ToArray()[pos];
                        pos++;
                        if (pos == iconList.Count)
                        {
                            pos = 0;
                        }
                    }
                }
            }
        }

        #endregion

        private void mainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Releases the singleton so the next getMainForm call builds a fresh form.
            form = null;
        }

        private void statusTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                // Hands the clicked link text to the shell; failures are ignored.
                System.Diagnostics.Process.Start(e.LinkText);
            }
            catch (Exception)
            {
            }
        }

        private void moreFreeApps_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(mainForm.FREEAPP_URL);
        }

        delegate void ResDel();

        void RestartApp()
        {
            this.Hide();
            // Application.Restart closes the application and starts a new instance, which picks up
            // a new prevDate.
            System.Windows.Forms.Application.Restart();
        }

        // The shared state and the controls that show it are changed on the UI thread only.
        private void runOnUiThread(ResDel work)
        {
            // Invoke blocks the calling thread until the UI thread has run the delegate.
            if (this.InvokeRequired) this.Invoke(work);
            else work();
        }

        private string getAddress()
        {
            // Same address stripping as in the constructor; any failure yields an empty string.
            string addr = "";
            try
            {
                ConfigOptions configOptions = null;
                try
                {
                    configOptions = AppViewConfig.loadConfig();
                }
                catch (Exception)
                {
                    configOptions = null;
                }
                if (configOptions == null) addr = "";
                else addr = configOptions.urlAdress.Replace("http://", "").TrimEnd(new char[] { '/' });
            }
            catch (Exception)
            {
            }
            return addr;
        }
        /// <summary>
        /// Runs off the UI thread, called from the reload timer or from a selection thread. It
        /// marks the load in the static flags and loads stored data. The model swap is done on the
        /// UI thread, and hasNewData is raised for the next mainTimer tick. On failure it installs
        /// an empty model and queues the connection error message.
        /// </summary>
        private void reloadData()
        {
            inProcess = true;
            loadingData = true;

            // The day check needs InvokeRequired because the restart has to run on the UI thread.
            if (DateTime.Today > prevDate && this.InvokeRequired) 
                // restart program every day for new strategy day
            {
                ResDel work = new ResDel(RestartApp);
                this.Invoke(work);
                return;
            }
            try
            {
                AppViewData data = AppViewStorage.loadData();
                runOnUiThread(delegate
                {
                    try
                    {
                        this.SuspendLayout();
                        // A new VmDataState is filled while the old VmData objects held by
                        // vmStates are reused, so their date entries carry over.
                        vmDataState = new VmDataState();
                        vmDataState.fillFromAppViewData(data, vmStates.VMs);
                    }
                    finally
                    {
                        this.ResumeLayout();
                    }
                });
                // Reporting runs on the background thread, so its HTTP request does not block the
                // window.
                reportActivity();
                mainForm.hasNewData = true;
            }
            catch (Exception)
            {
                // On load failure the current model is emptied in place rather than replaced.
                runOnUiThread(delegate { vmDataState.fillFromAppViewData(new AppViewData(), vmStates.VMs); });
                setStatusMessage(this.GetSocketExceptionString(), true);
            }

            // Cleared before the final UI call so animation and rotation decisions see the load as
            // finished.
            loadingData = false;
            runOnUiThread(delegate { this.vmStates.SelectDefaultState(true); });
        }

        #region vmSelections
        void vmCombos_VmSelecting(object sender, CancelEventArgs e)
        {
            // The user is asked to confirm only for their own changes. Answering No cancels the
            // selection, while changes made during updatingUi always go through.
            e.Cancel = !mainForm.updatingUi && MessageBox.Show(
                    "Note that changing the selection will erase the hystorical data for VM that was selected before. Do you want to proceed?",
                    "TorvaRa AppView", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes;
        }

        void vmCombos_VmSelect(VmData vm, int row)
        {
            // The third argument is true only for user changes, so refreshes do not count as user
            // edits.
            vmStates.SetVmRow(vm, row, !mainForm.updatingUi);
            overAllPanel.UpdateOverallTexts(vm, row);
            vmTotals.UpdateTotals(vmStates.CurrentState, null);

            // User choices are saved on a new thread. Storage access and the reload it triggers
            // then run off the UI thread.
            if (!mainForm.updatingUi)
            {
                AppViewSelectionChangeData selectionData = new AppViewSelectionChangeData(vm, row);
                System.Threading.Thread thread = new System.Threading.Thread(new ThreadStart(selectionData.patchSelectionThreadFunc));
                thread.Start();

            }
        } 
        #endregion
        private void loadingIconChangeTimer_Tick(object sender, EventArgs e)
        {
            // Every 200 ms during a load, frames 1 to 6 are shown in turn. The seventh tick only
            // resets the counter, so one cycle takes seven ticks (1.4 s) and frame 6 is held for
            // two ticks.
            if (loadingData)
            {
                if (index <= initialPicturesCount)
                {
                    switch (index)
                    {
                        case 1:
                            notifyIconMainForm.Icon = resources.initial1;
                            break;
                        case 2:
                            notifyIconMainForm.Icon = resources.initial2;
                            break;
                        case 3:
                            notifyIconMainForm.Icon = resources.initial3;
                            break;
                        case 4:
                            notifyIconMainForm.Icon = resources.initial4;
                            break;
                        case 5:
                            notifyIconMainForm.Icon = resources.initial5;
                            break;
                        case 6:
                            notifyIconMainForm.Icon = resources.initial6;
                            break;
                    }
                    index++;
                }
                else
                {
                    index = 1;
                }

            }
        }

        private void virtualEnvironmentPanel_DoubleClick(object sender, EventArgs e)
        {
            // A double click on the background asks the state control to refresh its date strip.
            vmStates.UpdateDateStrip();
        }

        private void flashingTimer_Tick(object sender, EventArgs e)
        {
            this.DoFlash();
        }

        /// <summary>
        /// Each one-second tick alternates between the alarm icon and the icon that was showing
        /// before it.
        /// </summary>
        void DoFlash()
        {
            flashImage = !flashImage;
            if (flashImage)
            {
                prevIcon = notifyIconMainForm.Icon;
                notifyIconMainForm.Icon = flashIcon;
            }
            else
            {
                notifyIconMainForm.Icon = prevIcon;
            }
        }

        void StopFlashing()
        {
            // Restores the saved icon only if flashing was actually running.
            if (flashingTimer.Enabled)
            {
                flashImage = false;
                flashingTimer.Enabled = false;
                notifyIconMainForm.Icon = prevIcon;
            }
        }

        private void mainForm_Activated(object sender, EventArgs e)
        {
            // Activating the form stops the flashing and returns the state view to its default
            // selection.
            this.active = true;
            StopFlashing();
            vmStates.SelectDefaultState(true);
        }

        private void mainForm_Deactivate(object sender, EventArgs e)
        {
            this.active = false;
        }

        private void supportLabel_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(mainForm.SUPPORT_URL);
        }

    }
}

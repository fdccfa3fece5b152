/*
 * Tests the viewer's setup screen, main-window data state, per-day state checker, VM grid and
 * totals rows, reaching private fields and handlers through reflection. The tests share the
 * default config and data files on disk. StandIn.Configure and StandIn.Collect prepare those
 * files, and later steps read them back through AppViewConfig and AppViewStorage. Because every
 * test rewrites the same files, they rely on the assembly-wide attribute in ServiceTests that
 * turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AppView;
using AppViewCommon;
using Xunit;

namespace Tests
{
    public class AppViewTests
    {
        private static T Field<T>(object o, string name)
        {
            // Reads a private instance field by name. A misspelt name makes GetField return null,
            // so the test fails with a NullReferenceException rather than a clear message.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static object Call(object o, string name)
        {
            // Invokes a private instance method with two null arguments, which fits the (sender,
            // EventArgs) shape of a WinForms click handler. Anything the handler throws comes back
            // wrapped in a TargetInvocationException, so callers assert on that type and read
            // InnerException.
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { null, null });
        }

        // Fills the setup screen and presses its connect button, which ends in a restart of the
        // program: here, with no program to restart, that throws.
        private static void SaveSetup(string address, string user, string password)
        {
            ConfigureTool form = ConfigureTool.getConfigureTool();
            Field<TextBox>(form, "webAdressText").Text = address;
            Field<TextBox>(form, "userNameText").Text = user;
            Field<TextBox>(form, "passwordText").Text = password;
            // The connect handler is expected to end by restarting the program; under the test
            // runner that surfaces as NotSupportedException. Reaching it shows the save steps
            // before it ran without error.
            Exception e = Assert.Throws<TargetInvocationException>(() => Call(form, "turnOffButton_Click"));
            Assert.IsType<NotSupportedException>(e.InnerException);
        }

        private static void StoreOneVm()
        {
            // Adds a VM with id vm-9 through patchData, passing null as the context argument. The
            // store gives later asserts a way to see whether saving the setup wiped the data file.
            AppViewStorage.patchData(delegate(AppViewData d, object c) { d.addVmInfo("vm-9", new VmInfo { id = "vm-9" }); }, null);
        }

        [Fact]
        public void TheSetupScreenSavesTheSettingsEncryptedAndOnlyAChangedHostWipesTheData()
        {
            // With no config file, the first save counts as a change of host, so the stored VM is
            // expected to be wiped.
            System.IO.File.Delete(AppViewConfig.getDefaultConfigFileName());
            StoreOneVm();

            SaveSetup("http://localhost/", "esxadmin", "vmware");
            ConfigOptions config = AppViewConfig.loadConfig();
            // Only the address, user and password were typed. The period 300000 and the limits 75,
            // 25 and 10 are therefore what the setup screen writes for the fields left alone.
            Assert.Equal(new[] { "http://localhost/", "esxadmin", "300000", "75", "25", "10" },
                new[] { config.urlAdress, config.userName, config.collectionPeriod, config.maxUtilization, config.minUtilization, config.maxLatency });
            // The stored password must differ from the typed text and decrypt back to it.
            Assert.NotEqual("vmware", config.password);
            Assert.Equal("vmware", ConfigOptions.decryptString(config.password));
            Assert.Empty(AppViewStorage.loadData().vmInfo);

            StoreOneVm();
            // Same address, different user: the host is unchanged, so the VM stored just before
            // must survive.
            SaveSetup("http://localhost/", "admin", "secret");
            Assert.Equal("admin", AppViewConfig.loadConfig().userName);
            Assert.Single(AppViewStorage.loadData().vmInfo);
        }

        [Fact]
        public void TheSetupScreenRefusesAnEmptyPasswordOrABadAddressAndKeepsTheLoadedSettings()
        {
            StandIn.Configure("http://localhost/", "esxadmin", "vmware");
            StoreOneVm();
            ConfigureTool form = ConfigureTool.getConfigureTool();
            List<string> shown = new List<string>();
            // Each time the application goes idle, this handler records the caption of the newest
            // open form and closes it. That lets the error message raised inside saveConfig be
            // checked without anyone clicking it.
            EventHandler closeMessage = delegate
            {
                Form message = Application.OpenForms.Cast<Form>().LastOrDefault();
                if (message == null) return;
                shown.Add(message.Text);
                message.Close();
            };
            Application.Idle += closeMessage;
            try
            {
                Field<TextBox>(form, "webAdressText").Text = "http://esx-other.local/";
                Field<TextBox>(form, "passwordText").Text = "";
                // An empty password makes saveConfig return false, even with a new address typed
                // in.
                Assert.False((bool)form.GetType().GetMethod("saveConfig", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null));
                Field<TextBox>(form, "webAdressText").Text = "not an address";
                Field<TextBox>(form, "passwordText").Text = "vmware";
                // A malformed address is refused as well.
                Assert.False((bool)form.GetType().GetMethod("saveConfig", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null));
            }
            finally
            {
                // Unhooks the handler even if an assert failed, so later tests don't have their
                // forms closed.
                Application.Idle -= closeMessage;
            }
            Assert.Equal(new[] { "Error saving the configuration", "Error saving the configuration" }, shown);
            // Neither refused attempt changed the saved address.
            Assert.Equal("http://localhost/", AppViewConfig.loadConfig().urlAdress);

            // back to the saved address: the host has not changed, so the data stays
            Field<TextBox>(form, "webAdressText").Text = "http://localhost/";
            Assert.Throws<TargetInvocationException>(() => Call(form, "turnOffButton_Click"));
            Assert.Single(AppViewStorage.loadData().vmInfo);
        }

        /// <summary>
        /// Runs the checker over all VMs and returns each VM's one day state keyed by name. A no-op
        /// listener is attached to VmStateChanged first. Single throws if a VM holds more than one
        /// day, and ToDictionary throws on a repeated name.
        /// </summary>
        private static Dictionary<string, VmAppViewState> TodaysStates(List<VmData> vms, List<VmData> selected)
        {
            StateChecker checker = new StateChecker();
            checker.VmStateChanged += delegate { };
            checker.CheckVms(vms, selected);
            return vms.ToDictionary(vm => vm.Name, vm => vm.DateStates.Single().State);
        }

        [Fact]
        public void TheMainWindowShowsTheCollectedVmsAndJudgesEachDayAgainstTheSavedLimits()
        {
            StandIn.Configure("http://localhost/", "esxadmin", "vmware");
            StandIn.Collect();

            mainForm.VmDataState state = new mainForm.VmDataState();
            state.fillFromAppViewData(AppViewStorage.loadData(), null);
            List<VmData> vms = state.vmDataList.Values.ToList();
            Assert.Equal(new[] { "db01", "test01", "tmpl-win", "web01" }, vms.Select(vm => vm.Name).OrderBy(n => n));
            // The stored selection order vm-102, vm-101, vm-103, vm-104 maps here to names. The
            // null slot at the end of that stored list yields no entry.
            Assert.Equal(new[] { "db01", "web01", "test01", "tmpl-win" }, state.selectedVms.Select(vm => vm.Name));
            Assert.False(state.vmDataList["vm-103"].PoweredOn);
            ResUsageWithCount cpu = (ResUsageWithCount)state.vmDataList["vm-102"].DateStates.Single().PerfData.ResUsages[ResourceType.CPU];
            // Value is the VM's CPU usage in Hz, Total is its CPU allocation (9600000000), and
            // ItemCount is its vCPU count (4). All three match the stats collected for vm-102.
            Assert.Equal(new long[] { 600000000, 9600000000, 4 }, new[] { cpu.Value, cpu.Total, cpu.ItemCount });

            // db01 and web01 wait 15 ms on disk, over the 10 ms allowed; the powered-off VMs
            // use none of their memory.
            Dictionary<string, VmAppViewState> states = TodaysStates(vms, state.selectedVms);
            Assert.Equal(VmAppViewState.PerfAlarm, states["db01"]);
            Assert.Equal(VmAppViewState.PerfAlarm, states["web01"]);
            Assert.Equal(VmAppViewState.WasteAlarm, states["test01"]);
            Assert.Equal(VmAppViewState.WasteAlarm, states["tmpl-win"]);

            ConfigOptions config = AppViewConfig.loadConfig();
            // Raising the latency limit to 20 ms puts db01's 15 ms within bounds, which shows the
            // checker reads the saved limits on every run. Its CPU use is 600000000 / 9600000000 =
            // 6.25%, below the 25% minimum, and it has 4 vCPUs. So the CPU waste rule now decides,
            // giving WasteAlarm.
            config.maxLatency = "20";
            AppViewConfig.saveConfig(config);
            states = TodaysStates(vms, state.selectedVms);
            Assert.Equal(VmAppViewState.WasteAlarm, states["db01"]);

            // the grid: each strip shows its VM's stored days; a shorter list leaves fewer strips
            ucVmStateControl grid = new ucVmStateControl(30, vms);
            grid.VMs = vms;
            ucVMStateStrip first = grid.Controls.OfType<ucVMStateStrip>().First();
            // With one stored day, the strip's last child control carries that day's state, which
            // must match the checker's result for the same VM.
            Assert.Equal(states[vms[0].Name], ((ucVMState)first.Controls[first.Controls.Count - 1]).vmDateData.State);
            // Assigning a one-VM list rebuilds the grid down to one strip.
            grid.VMs = vms.Take(1).ToList();
            Assert.Single(grid.Controls.OfType<ucVMStateStrip>());
            grid.SelectDefaultState(true);

            // without settings, the default limits
            System.IO.File.Delete(AppViewConfig.getDefaultConfigFileName());
            // With the config file gone, db01's 15 ms again raises a performance alarm, so the
            // fallback latency limit lies below 15 ms.
            Assert.Equal(VmAppViewState.PerfAlarm, TodaysStates(vms, state.selectedVms)["db01"]);
        }

        [Fact]
        public void ATrackedVmChangeIsSavedIntoTheDataFile()
        {
            StandIn.Configure("http://localhost/", "esxadmin", "vmware");
            StandIn.Collect();
            // Builds a change that places web01 (vm-101) at selection position 3.
            mainForm.AppViewSelectionChangeData change = new mainForm.AppViewSelectionChangeData(new VmData("vm-101", "web01", true, null), 3);

            AppViewStorage.patchData(change.patchSelection, change);

            // vm-101 now appears at both index 1 and index 3, and vm-104 has moved to index 4. The
            // patch does not remove an id that is already in the list.
            Assert.Equal(new[] { "vm-102", "vm-101", "vm-103", "vm-101", "vm-104" }, AppViewStorage.loadData().collectionSettings.selectedVms);
        }

        [Fact]
        public void UtilizationIsJudgedAgainstTheLimitsAndCpuWasteNeedsMoreThanOneVcpu()
        {
            // The first argument is the upper limit (75) and the second the lower limit (25).
            ResLimit limit = new ResLimit(75, 25);
            IResChecker util = ResChecker.Checks[ResourceType.Memory];
            Assert.Equal(VmAppViewState.PerfAlarm, util.CheckRes(new ResUsageWithTotals(76, 100), limit));
            // Exactly 75% counts as OK, so a performance alarm needs usage strictly above the
            // upper limit.
            Assert.Equal(VmAppViewState.OK, util.CheckRes(new ResUsageWithTotals(75, 100), limit));
            Assert.Equal(VmAppViewState.WasteAlarm, util.CheckRes(new ResUsageWithTotals(24, 100), limit));
            // A zero total gives Unknown instead of dividing by zero.
            Assert.Equal(VmAppViewState.Unknown, util.CheckRes(new ResUsageWithTotals(24, 0), limit));

            IResChecker cpu = ResChecker.Checks[ResourceType.CPU];
            // 10% CPU is below 25%, but it counts as waste only with more than one vCPU. With 1
            // vCPU the same usage is OK.
            Assert.Equal(VmAppViewState.WasteAlarm, cpu.CheckRes(new ResUsageWithCount(10, 100, 2), limit));
            Assert.Equal(VmAppViewState.OK, cpu.CheckRes(new ResUsageWithCount(10, 100, 1), limit));
            Assert.Equal(VmAppViewState.PerfAlarm, cpu.CheckRes(new ResUsageWithCount(80, 100, 1), limit));

            IResChecker disk = ResChecker.Checks[ResourceType.DiskIO];
            // Disk latency has only an upper limit: 11 ms over 10 ms alarms, 10 ms does not.
            Assert.Equal(VmAppViewState.PerfAlarm, disk.CheckRes(new ResUsage(11), new ResLimit(10)));
            Assert.Equal(VmAppViewState.OK, disk.CheckRes(new ResUsage(10), new ResLimit(10)));
        }

        /// <summary>
        /// Fills a status row and returns the state label's text, its colour as ARGB hex, the usage
        /// text, and whether the third control is visible.
        /// </summary>
        private static string[] Totals(ResourceType type, IRes res)
        {
            ucResStatus row = new ucResStatus();
            new TotalFormer(type, res).CreateTotals(row);
            Label state = (Label)row.Controls[0];
            return new[] { state.Text, state.ForeColor.ToArgb().ToString("X"), ((Label)row.Controls[1]).Text, row.Controls[2].Visible.ToString() };
        }

        [Fact]
        public void TheTotalsTellEachResourcesStateAndUsage()
        {
            // 150 of 400 is 37.5%, shown as 37, so the percentage is cut rather than rounded up.
            Assert.Equal(new[] { "CPU is Being Wasted", "FFE66A0D", "- Utilizing 37% of the 4 vCPUs Allocated", "True" },
                Totals(ResourceType.CPU, new ResUsageWithCount(150, 400, 4) { ResState = VmAppViewState.WasteAlarm }));
            // 402653184 / 1610612736 = 25%, and 1610612736 bytes is shown as 1.5 GB. In these
            // cases the third control is visible only for alarm states.
            Assert.Equal(new[] { "Storage Resources are Configured Properly", "FF008002", "- Utilizing 25% of the 1.5 GB Allocation", "False" },
                Totals(ResourceType.Storage, new ResUsageWithTotals(402653184, 1610612736) { ResState = VmAppViewState.OK }));
            // A zero allocation prints 0% and "0 Bytes" instead of failing on the division.
            Assert.Equal(new[] { "Memory is Configured Properly", "FF008002", "- Utilizing 0% of the 0 Bytes Allocation", "False" },
                Totals(ResourceType.Memory, new ResUsageWithTotals(5, 0) { ResState = VmAppViewState.OK }));
            Assert.Equal(new[] { "Disk I/O is Causing Performance Problems", "FFF31C2E", "- Average Latency is 15 ms", "True" },
                Totals(ResourceType.DiskIO, new ResUsage(15) { ResState = VmAppViewState.PerfAlarm }));
        }
    }
}

using System;
using System.IO;
using System.Linq;
using AppViewCommon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Settings and the stand-in's inventory shared by the tests that collect from it.
    /// </summary>
    public static class StandIn
    {
        public static readonly string Inventory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "inventory.xml");

        // Saves the settings the service reads, as the setup screen does, and empties the data file.
        public static void Configure(string url, string user, string password)
        {
            // Set on the whole process before the settings are saved, so any collect that follows
            // reads this inventory.
            Environment.SetEnvironmentVariable("VIMAPI_INVENTORY", Inventory);
            ConfigOptions config = new ConfigOptions();
            config.urlAdress = url;
            config.userName = user;
            // The password is stored encrypted, in the same form the setup screen saves.
            config.password = ConfigOptions.encryptString(password);
            AppViewConfig.saveConfig(config);
            // Deleting the data file gives each test an empty store.
            File.Delete(AppViewStorage.getDefaultDataFileName());
        }

        public static AppViewData Collect()
        {
            // The service's collectAndPatchData is the patch delegate, with null as its context;
            // the patched data is returned.
            return AppViewStorage.patchData(new AppViewSvc.AppViewSvc().collectAndPatchData, null);
        }
    }

    public class ServiceTests
    {
        [Fact]
        public void CollectFillsTheSummaryAndVmStatsAndASecondCollectMerges()
        {
            StandIn.Configure("http://localhost/", "esxadmin", "vmware");
            StandIn.Collect();
            AppViewData data = StandIn.Collect();
            // Comparing ToString output shows the returned data is what was saved.
            Assert.Equal(data.ToString(), AppViewStorage.loadData().ToString());

            AppViewSummary s = data.summary;
            Assert.Equal("", s.lastError);
            Assert.Equal(new long[] { 1, 1, 2, 2, 2, 1, 2, 1 },
                new long[] { s.dataCenters, s.clusters, s.hosts, s.dataStores, s.resourcePools, s.templates, s.poweredOnVms, s.poweredOffVms });
            Assert.Equal(new long[] { 3, 6, 13600000000, 12884901888, 1636382539776 },
                new long[] { s.hostCpuPkgs, s.hostCpuCores, s.hostCpuHz, s.hostMemory, s.storageMemory });
            Assert.Equal(new long[] { 14400000000, 6, 6442450944, 66571993088 },
                new long[] { s.virtualCpuHz, s.virtualCpuCount, s.virtualMemory, s.virtualStorageMemory });
            Assert.Equal(new long[] { 800000000, 1610612736, 19327352832 },
                new long[] { s.totalCpuUtilized, s.totalMemoryUtilized, s.totalStorageUtilized });

            Assert.Equal(new[] { "vm-101", "vm-102", "vm-103", "vm-104" }, data.vmInfo.Keys.OrderBy(k => k));
            // The stored selection holds the four ids followed by one null slot.
            Assert.Equal(new[] { "vm-102", "vm-101", "vm-103", "vm-104", null }, data.collectionSettings.selectedVms);

            VmInfo db = data.vmInfo["vm-102"];
            Assert.Equal("db01", db.name);
            Assert.True(db.poweredOn);
            Assert.Equal(42960, db.shares);
            VmStats st = db.vmStats.Values.Single();
            Assert.Equal(2, st.sampleCount);
            Assert.Equal(new double[] { 600000000, 1073741824, 8589934592, 15 },
                new double[] { st.cpuUsage, st.memUsage, st.storeUsage, st.diskIoLatency });
            Assert.Equal(new long[] { 9600000000, 4294967296, 16106127360, 4 },
                new long[] { st.cpuAlloc, st.memAlloc, st.storeAlloc, st.vCpuCount });

            VmStats off = data.vmInfo["vm-103"].vmStats.Values.Single();
            Assert.False(data.vmInfo["vm-103"].poweredOn);
            Assert.Equal(2000000000, off.cpuAlloc);
            // A powered-off VM still has a CPU allocation but records zero latency.
            Assert.Equal(0, off.diskIoLatency);
        }

        [Fact]
        public void AHostTheStandInDoesNotServeGivesSocketException()
        {
            StandIn.Configure("http://esx-absent.local/", "esxadmin", "vmware");
            AppViewData data = StandIn.Collect();
            Assert.Equal("SocketException", data.summary.lastError);
            Assert.Empty(data.vmInfo);
        }

        [Fact]
        public void ABadPasswordLeavesLastErrorAndAddsNoVm()
        {
            StandIn.Configure("http://localhost/", "root", "wrong");
            AppViewData data = StandIn.Collect();
            // A refused login leaves the server's message in lastError and adds no VM.
            Assert.Contains("incorrect user name or password", data.summary.lastError);
            Assert.Empty(data.vmInfo);
        }
    }
}

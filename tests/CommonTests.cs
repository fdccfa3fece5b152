/*
 * Tests the shared data model on its own, without the UI or the service. The cases cover the
 * selection fill and day pruning done by postProcess, and how VmStats and VmInfo patches merge new
 * samples into stored ones. They also check the round trip of password encryption and that loading
 * refuses a data file holding an unexpected type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using AppViewCommon;
using Xunit;

namespace Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Builds a VmInfo whose name equals its id, with one stats entry of sample count 1 for
        /// each given day.
        /// </summary>
        private static VmInfo Vm(string id, long shares, bool poweredOn, params DateTime[] days)
        {
            VmInfo vmi = new VmInfo();
            vmi.id = id;
            vmi.name = id;
            vmi.shares = shares;
            vmi.poweredOn = poweredOn;
            foreach (DateTime day in days)
            {
                VmStats st = new VmStats();
                st.sampleCount = 1;
                vmi.vmStats[day] = st;
            }
            return vmi;
        }

        [Fact]
        public void PostProcessKeepsValidSelectionsFillsByDescendingSharesAndCutsOldDays()
        {
            DateTime now = DateTime.Now;
            AppViewData data = new AppViewData();
            // "gone" matches no VM; "small" does.
            data.collectionSettings.selectedVms.AddRange(new[] { "gone", "small" });
            foreach (VmInfo vmi in new[] {
                Vm("small", 10, true, now, now.AddDays(-5), now.AddDays(-40)),
                Vm("big", 500, false, now, now.AddDays(-5)),
                Vm("mid-on", 100, true, now),
                Vm("mid-off", 100, false, now),
                Vm("a", 50, true, now),
                Vm("z", 1, true, now, now.AddDays(-2)) })
            {
                data.addVmInfo(vmi.id, vmi);
            }

            data.postProcess();

            // The missing "gone" is dropped and "small" is kept. The list is then filled to five
            // with the highest shares, so z (share 1) is left out.
            Assert.Equal(new[] { "big", "small", "mid-on", "mid-off", "a" }, data.collectionSettings.selectedVms);
            // Selected VMs keep the day five back but lose the one forty back.
            Assert.Equal(2, data.vmInfo["small"].vmStats.Count);
            Assert.Equal(2, data.vmInfo["big"].vmStats.Count);
            // z, left out of the selection, keeps only today's entry, even though its other day is
            // only two back.
            Assert.Equal(now, data.vmInfo["z"].vmStats.Keys.Single());
        }

        [Fact]
        public void VmStatsPatchAveragesByTheirSampleCountsAndTakesTheNewAllocations()
        {
            VmStats a = new VmStats();
            a.sampleCount = 3;
            a.cpuUsage = 100;
            a.memUsage = 10;
            a.storeUsage = 1000;
            a.diskIoLatency = 20;
            a.cpuAlloc = 1;
            VmStats b = new VmStats();
            b.sampleCount = 1;
            b.cpuUsage = 300;
            b.memUsage = 50;
            b.storeUsage = 2000;
            b.diskIoLatency = 40;
            b.cpuAlloc = 7;
            b.vCpuCount = 2;

            a.patchWith(b);

            // Each value is averaged by sample count. For example, cpu is (100×3 + 300×1) / 4 =
            // 150, and latency is (20×3 + 40×1) / 4 = 25.
            Assert.Equal(new double[] { 150, 20, 1250, 25 }, new double[] { a.cpuUsage, a.memUsage, a.storeUsage, a.diskIoLatency });
            Assert.Equal(4, a.sampleCount);
            // Allocations and the vCPU count are replaced by the newer sample's values, not
            // averaged.
            Assert.Equal(7, a.cpuAlloc);
            Assert.Equal(2, a.vCpuCount);
        }

        [Fact]
        public void VmInfoPatchTakesNameSharesAndPowerStateAndMergesTheSameDay()
        {
            DateTime now = DateTime.Now;
            VmInfo old = Vm("vm-1", 10, true, now.AddMinutes(-1), now.AddDays(-1));
            VmInfo fresh = Vm("vm-1", 20, false, now);
            fresh.name = "renamed";

            old.patchWith(fresh);

            Assert.Equal("renamed", old.name);
            Assert.Equal(20, old.shares);
            Assert.False(old.poweredOn);
            // The fresh sample joins the existing same-day entry, raising its sample count to 2,
            // while the entry from a day earlier stays apart.
            Assert.Equal(2, old.vmStats.Count);
            Assert.Equal(2, old.vmStats[now.AddMinutes(-1)].sampleCount);
        }

        [Fact]
        public void PasswordsAreStoredEncryptedAndReadBack()
        {
            string encrypted = ConfigOptions.encryptString("s3cret pässword");
            Assert.NotEqual("", encrypted);
            Assert.DoesNotContain("s3cret", encrypted);
            Assert.Equal("s3cret pässword", ConfigOptions.decryptString(encrypted));
            // Input that is not valid base64 decrypts to an empty string instead of throwing.
            Assert.Equal("", ConfigOptions.decryptString("not base64!"));
        }

        [Fact]
        public void TheDataFileIsReadOnlyWhenItHoldsNothingButAppViewDataTypes()
        {
            AppViewData data = new AppViewData();
            // A dictionary built with a custom comparer brings a comparer type into the serialized
            // graph. saveDataTo writes it, but loadDataFrom refuses the file with a
            // SerializationException.
            data.vmInfo = new Dictionary<string, VmInfo>(StringComparer.OrdinalIgnoreCase);
            string file = Path.GetTempFileName();
            AppViewStorage.saveDataTo(data, file);
            Assert.Throws<SerializationException>(() => AppViewStorage.loadDataFrom(file));
        }
    }
}

/*
 * Integration tests that drive VIDigger's VIMEngine, VIMCheckManager, Debug form and Report
 * against an inventory XML file. Before each connection or check run, Serve puts that file's path
 * in the VIMAPI_INVENTORY environment variable, optionally after a regex edit. RunVimChecks
 * connects, runs the checks and keys each result package by its id, and Var flattens a package's
 * variables into one string for comparison. The tests then compare those strings, connection
 * statuses or the text of the generated HTML report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using VIDigger;
using VIDigger.Checks;
using Xunit;

namespace Tests
{
    public partial class VIDiggerTests
    {
        // VIDigger reads Checks.xml, checks.xsl and plugins/ from the current directory.
        static VIDiggerTests()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        // Serves the example inventory, changed by edit when given.
        private static void Serve(Func<string, string> edit = null)
        {
            string file = StandIn.Inventory;
            if (edit != null)
            {
                // The temp file name is fixed, so each edited Serve overwrites the previous edit.
                file = Path.Combine(Path.GetTempPath(), "inventory-edited.xml");
                File.WriteAllText(file, edit(File.ReadAllText(StandIn.Inventory)));
            }
            // The variable is process-wide and stays set until the next Serve call.
            Environment.SetEnvironmentVariable("VIMAPI_INVENTORY", file);
        }

        private static Dictionary<string, DocPackage> RunVimChecks()
        {
            VIMEngine engine = new VIMEngine("localhost", "esxadmin", "vmware");
            // Start must report ConnectSuccess before engine.Service is handed to the manager;
            // otherwise the test stops here.
            Assert.Equal(VIMEngine.ConnectStatus.ConnectSuccess, engine.Start());
            VIMCheckManager manager = new VIMCheckManager(true, engine.Service);
            manager.CheckConfig = new CheckConfig(new string[0]);
            manager.BeginChecks();
            // Single throws if a package has no id or several, and ToDictionary throws on two
            // packages with the same id, so either case fails the test.
            return manager.ProcessCheckResults().ToDictionary(p => p.Ids.Single());
        }

        private static string Var(DocPackage pack)
        {
            // Description variables come first, then affected-system ones, joined by "|". For
            // example, three host_network variables give "promisc=False|forged=True|mac=False". A
            // package with no variables gives "", which the hardened-host tests expect.
            return string.Join("|", pack.DescriptionVars.Concat(pack.AffectedSystemVars).Select(kv => kv.Key + "=" + kv.Value));
        }

        [Fact]
        public void VimChecksReportWhatTheInventoryViolatesAndLeaveTheHardenedVmOut()
        {
            // test01 comes with no extra settings at all
            Serve(xml => Regex.Replace(xml, "(<name>test01</name>.*?)<extraConfig>.*?</extraConfig>", "$1", RegexOptions.Singleline));
            Dictionary<string, DocPackage> packs = RunVimChecks();

            // Each expected entry is "guestId - full name, " with a trailing comma and space. db
            // holds one guest and others adds two more, and neither list names test01.
            const string db = "rhel5Guest - Red Hat Enterprise Linux 5 (32-bit), ";
            const string others = db + "otherLinuxGuest - Other Linux (32-bit), winXPProGuest - Microsoft Windows XP Professional (32-bit), ";
            // The copy and paste checks list bare guest ids joined by commas, with no names or
            // spaces.
            Assert.Equal("affectedCopy=rhel5Guest,otherLinuxGuest,winXPProGuest", Var(packs["vmisolation_copy"]));
            Assert.Equal("affectedPaste=rhel5Guest,otherLinuxGuest,winXPProGuest", Var(packs["vmisolation_paste"]));
            Assert.Equal("affected=" + others, Var(packs["vmisolation_connectable"]));
            Assert.Equal("affected=" + others, Var(packs["vmconfig_diskshrink"]));
            Assert.Equal("affected=" + others, Var(packs["vmconfig_diskwiper"]));
            Assert.Equal("affected=" + others, Var(packs["vmconfig_guestinfo"]));
            Assert.Equal("affected=" + others, Var(packs["vmconfig_logrotatesize"]));
            Assert.Equal("affected=" + others, Var(packs["vmconfig_logfilestokeep"]));
            Assert.Equal("setGUI=" + others, Var(packs["vmisolation_setGUIOptions"]));
            Assert.Equal("affected=" + db, Var(packs["vmconfig_npsstorage"]));
            Assert.Equal("serial=" + db, Var(packs["vmconfig_serialpresent"]));
            Assert.Equal("parallel=" + db, Var(packs["vmconfig_parallelpresent"]));
            Assert.Equal("floppy=" + db, Var(packs["vmconfig_floppypresent"]));

            Assert.Equal("promisc=False|forged=True|mac=False", Var(packs["host_network"]));
            // The portgroups are joined with "<br />\r\n", and the package carries a second
            // variable whose key and value are both "null".
            Assert.Equal("portgroups=Service Console<br />\r\nVM Network<br />\r\n|null=null", Var(packs["host_dfltportgrp"]));
            Assert.Equal("portgroups=VM Network<br />\r\n", Var(packs["host_vlanid1"]));
            Assert.Equal("incoming=True|outgoing=True", Var(packs["host_firewall"]));
            Assert.Equal("verMinor=Found version minor:5", Var(packs["host_version_sample"]));
        }

        // Presses a button of the Debug form and lets the form work until the button is enabled again.
        private static void Press(Form form, string name)
        {
            Button button = (Button)form.Controls.Find(name, true)[0];
            button.PerformClick();
            // If the button is already enabled again after this first pump, the wait loop below
            // does not run.
            Application.DoEvents();
            // At most 3000 rounds of 10 ms, about 30 seconds. If the button never comes back, the
            // loop simply ends and the caller's assertions decide the outcome.
            for (int i = 0; i < 3000 && !button.Enabled; i++)
            {
                Thread.Sleep(10);
                Application.DoEvents();
            }
        }

        [Fact]
        public void HostChecksReportNothingForAHardenedHost()
        {
            using (Debug form = new Debug("localhost", "esxadmin", "vmware", new CheckConfig(new string[0])))
            {
                form.Show();
                Serve();
                Press(form, "btnTest");
                // report.html is read from the current directory that the static constructor set.
                Assert.Contains("<h3>host_network</h3>", File.ReadAllText("report.html"));

                // The host checks read the first host; without esx01 that is the hardened esx02.
                Serve(xml => Regex.Replace(xml, "<object type=\"HostSystem\" id=\"host-10\">.*?</object>", "", RegexOptions.Singleline));
                Press(form, "btnTest");
                Assert.DoesNotContain("host_network", File.ReadAllText("report.html"));
            }
            // esx02 as an ESXi host, with no service console
            Serve(xml => Regex.Replace(xml, "<object type=\"HostSystem\" id=\"host-10\">.*?</object>|<consoleVnic>.*?</consoleVnic>", "", RegexOptions.Singleline));
            // The previous Serve drops host-10 and every consoleVnic element in a single regex.
            // Each of the four host checks must then produce a package with no variables.
            Dictionary<string, DocPackage> packs = RunVimChecks();
            foreach (string id in new[] { "host_network", "host_dfltportgrp", "host_vlanid1", "host_firewall" })
            {
                Assert.Equal("", Var(packs[id]));
            }
        }

        [Fact]
        public void VimEngineTellsABadLoginAnAbsentHostAndAnotherEsxVersionApart()
        {
            Serve();
            Assert.Equal(VIMEngine.ConnectStatus.InvalidCreds, new VIMEngine("localhost", "root", "wrong").Start());
            // An unreachable host name yields ConnectTimeout rather than a credential error.
            Assert.Equal(VIMEngine.ConnectStatus.ConnectTimeout, new VIMEngine("esx-absent.local", "esxadmin", "vmware").Start());
            // A plain string replace of the version element is enough to make Start reject the
            // host.
            Serve(xml => xml.Replace("<version>3.5.0</version>", "<version>4.0.0</version>"));
            Assert.Equal(VIMEngine.ConnectStatus.ConnectInvalidESXVersion, new VIMEngine("localhost", "esxadmin", "vmware").Start());
        }

        [Fact]
        public void AServerWithNoHostOrVmGivesNoFindings()
        {
            // Removing every HostSystem and VirtualMachine object leaves no host and no VM in the
            // inventory.
            Serve(xml => Regex.Replace(xml, "<object type=\"(HostSystem|VirtualMachine)\".*?</object>", "", RegexOptions.Singleline));
            VIMEngine engine = new VIMEngine("localhost", "esxadmin", "vmware");
            // no host to read a version from
            Assert.Equal(VIMEngine.ConnectStatus.ConnectInvalidESXVersion, engine.Start());

            // The checks still run on engine.Service even though Start did not report success.
            VIMCheckManager manager = new VIMCheckManager(true, engine.Service);
            manager.CheckConfig = new CheckConfig(new string[0]);
            manager.BeginChecks();
            List<DocPackage> packs = manager.ProcessCheckResults();
            // With nothing to inspect, the manager still returns 18 packages, and each must have
            // empty variables.
            Assert.Equal(18, packs.Count);
            Assert.All(packs, p => Assert.Equal("", Var(p)));
        }

        [Fact]
        public void TheReportIncludesExactlyTheChecksWithFindingsAndFillsTheirPlaceholders()
        {
            DocPackage finding = new DocPackage();
            finding.AddId("host_network");
            finding.AddVar("desc", "promisc", "True");
            finding.AddVar("desc", "forged", "False");
            // The expected text below shows "<b>" inserted into the report as is.
            finding.AddVar("desc", "mac", "<b>");
            DocPackage clean = new DocPackage();
            // A package with no variables must not produce a heading in the report.
            clean.AddId("sshusbauto");
            DocPackage sample = new DocPackage();
            sample.AddId("host_version_sample");
            sample.AddVar("desc", "verMinor", "minor 5");
            // A "rec" variable must also reach the report text.
            sample.AddVar("rec", "recVarExample", "Upgrade to 4.0.");

            Report report = new Report();
            report.LoadChecksXml();
            string html = report.GenerateFinalReport("esx01.local", new List<DocPackage> { finding, clean, sample });

            // Headings must appear exactly in this order. The clean package yields none.
            Assert.Equal(new[] { "host_network", "host_version_sample" }, Regex.Matches(html, "<h3>(.*?)</h3>").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("Upgrade to 4.0.", html);
            Assert.Contains("promiscuous mode (True), forged transmits (False) or MAC address changes (<b>)", html);
            Assert.Contains("esx01.local", html);

            // The SSH checks' own packages leave no placeholder unfilled.
            report.LoadChecksXml();
            // Any "$" left in the report fails the test.
            Assert.DoesNotContain("$", report.GenerateFinalReport("localhost", RunSshChecks().Values.ToList()));
        }
    }
}

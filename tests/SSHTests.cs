/*
 * Runs the SSH checks against the local sshd, where the esxadmin login sees prepared console
 * files. The helper starts a manager, then a reader on it, then a check manager on both, and waits
 * for the reader's ChecksFinished. It then returns the finished packages keyed by their single id.
 * The other tests drive the Debug form's shell buttons, and temporarily rewrite console files to
 * see what clean input reports.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using VIDigger;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The SSH checks over the local sshd, against the stand-in ESX console that
    /// stubs/esx-console/setup.sh lays out for the login esxadmin.
    /// </summary>
    public partial class VIDiggerTests
    {
        private static Dictionary<string, DocPackage> RunSshChecks(params string[] names)
        {
            SSHManager manager = new SSHManager();
            manager.Host = "localhost";
            manager.Username = "esxadmin";
            manager.Password = "vmware";
            manager.Start();
            try
            {
                SSHReader reader = new SSHReader(manager);
                ManualResetEvent finished = new ManualResetEvent(false);
                reader.ChecksFinished += delegate { finished.Set(); };
                reader.Start();
                SSHCheckManager checks = new SSHCheckManager(true, reader, manager);
                // Called with no names, as in the first test, the result still holds every check
                // asserted there.
                checks.CheckConfig = new CheckConfig(names);
                checks.BeginChecks();
                // Waits up to 30 seconds for the reader to signal completion. A timeout fails the
                // assert rather than hanging the run.
                Assert.True(finished.WaitOne(30000));
                // Single throws if a package carries other than one id, and ToDictionary throws if
                // two packages share one.
                return checks.ChecksFinished().ToDictionary(p => p.Ids.Single());
            }
            finally
            {
                // Stopping in finally closes the SSH session even when the wait or a lookup
                // failed.
                manager.Stop();
            }
        }

        [Fact]
        public void SshChecksReportWhatTheConsoleHoldsEachFromItsOwnOutput()
        {
            Dictionary<string, DocPackage> packs = RunSshChecks();

            Assert.Equal("perms=-rw-r--r--", Var(packs["grubperms"]));
            Assert.Equal("perms=-rw-r--r--", Var(packs["sshcheck_sample"]));
            Assert.Equal("affected=ESX Host", Var(packs["sshgrubconf"]));
            Assert.Equal("affected=ESX Host", Var(packs["sshntp"]));
            Assert.Equal("null=null", Var(packs["sshsnmp"]));
            Assert.Equal("null=null", Var(packs["sshusbauto"]));
            Assert.Equal("unknownRules=(syslog : port 514 udp.out)<br /> (nfsClient : port 2049 tcp.out)<br /> ", Var(packs["sshfirewall"]));
            // The world-writable vmkwarning line appears twice, each copy ending in CRLF and a <br
            // />.
            Assert.Equal("perms=" + string.Concat(Enumerable.Repeat("-rw-rw-rw- root root /var/log/vmkwarning\r\n<br />", 2)) + "|null=null", Var(packs["sshfileperms"]));
            // one filesystem: home, root and var/log all share the root partition
            Assert.Equal("homepart=<li>/home</li>|rootpart=<li>/root</li>|varlogpart=<li>/var/log</li>|null=null", Var(packs["sshpart"]));
            // Trim strips the whitespace around the issuer value.
            Assert.Equal("issuer= /C=US/ST=California/L=Palo Alto/O=VMware, Inc/OU=VMware ESX Server Certificate/emailAddress=ssl-certificates@vmware.com/CN=localhost.localdomain",
                packs["sslcert"].DescriptionVars["issuer"].Trim());
        }

        [Fact]
        public void AShellThatEndsOnItsOwnIsNoLongerUsed()
        {
            using (Debug form = new Debug("localhost", "esxadmin", "vmware", new CheckConfig(new string[0])))
            {
                form.Show();
                ((Button)form.Controls.Find("btnSSHTest", true)[0]).PerformClick();
                form.Controls.Find("textSshInput", true)[0].Text = "exit";
                Press(form, "btnSendSshCmd");
                SSHManager manager = (SSHManager)typeof(Debug).GetField("_sshManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // Polls Connected every 10 ms, for at most 3000 rounds (about 30 seconds), until
                // the manager sees the shell gone.
                for (int i = 0; i < 3000 && manager.Connected; i++)
                    Thread.Sleep(10);

                Press(form, "btnSendSshCmd");
                Press(form, "btnSshTests");
                // Both buttons pressed after the exit must report that no shell is running, so the
                // message appears exactly twice.
                Assert.Equal(2, Regex.Matches(form.Controls.Find("textBox1", true)[0].Text, "Start the shell first.").Count);
            }
        }

        [Fact]
        public void SshChecksReportNothingForCleanFiles()
        {
            string[] files = { "/etc/ntp.conf", "/etc/snmp/snmpd.conf", "/etc/modules.conf" };
            // Keeps the laid-out contents so the finally block can restore them for the other
            // tests.
            string[] laidOut = files.Select(File.ReadAllText).ToArray();
            const string firewall = "/home/esxadmin/bin/esxcfg-firewall";
            try
            {
                File.WriteAllText(files[0], "server 0.pool.ntp.org\n");
                // A non-public community, with the public one only in a comment, counts as clean.
                File.WriteAllText(files[1], "rocommunity s3cr3t\n# rocommunity public\n");
                File.WriteAllText(files[2], "# alias usb-controller usb-uhci\n");
                // a host without the firewall command prints no rules
                File.Move(firewall, firewall + ".off");

                Dictionary<string, DocPackage> packs = RunSshChecks("sshntp", "sshsnmp", "sshusbauto", "sshfirewall");

                // Only the four named checks run.
                Assert.Equal(new[] { "sshfirewall", "sshntp", "sshsnmp", "sshusbauto" }, packs.Keys.OrderBy(k => k));
                Assert.Equal("unknownRules=", Var(packs["sshfirewall"]));
                // Every check except the firewall one reports an empty variable string.
                Assert.All(packs.Values.Where(p => p != packs["sshfirewall"]), p => Assert.Equal("", Var(p)));
            }
            finally
            {
                for (int i = 0; i < files.Length; i++)
                    File.WriteAllText(files[i], laidOut[i]);
                File.Move(firewall + ".off", firewall);
            }
        }
    }
}

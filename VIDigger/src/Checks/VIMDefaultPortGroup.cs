/*
 * Flags a host whose service console virtual switch carries more than one port group. PerformCheck
 * reads the HostSystem config.network property and keeps the first result. ProcessResults walks
 * from the first console virtual NIC to its port group, then from that port group to its virtual
 * switch. When the switch has two or more port groups, it lists all of their names. PerformCheck
 * must run first, or _network stays null and nothing is flagged.
 */
using System;
using System.Collections.Generic;
using VimApi;
using System.Web.Services.Protocols;
using BitFactory.Logging;

namespace VIDigger.Checks
{
    class VIMDefaultPortGroup : VIMCheck
    {
        /// <summary>
        /// Set only by ProcessResults and never cleared.
        /// </summary>
        private bool _usingDefaultPortGroup;

        HostNetworkInfo _network = null;

        public VIMDefaultPortGroup()
        {
        }

        public VIMDefaultPortGroup(VimService service)
            : base(service)
        {
            Name = "host_dfltportgrp";
            DisplayName = "Default Port Group";
        }

        public bool UsingDefaultPortGroup { get { return _usingDefaultPortGroup; } }

        public override void PerformCheck()
        {
            InitVIMCheck();
            ObjectContent[] ocarys = GetOcaryForProp("HostSystem", "config.network");
            ViLog.Instance.Log("[" + Name + "] Running check");
            ViLog.Instance.Log("[" + Name + "] " + Util.DumpObjectContent(ocarys));
            System.Collections.Generic.List<DynamicData> props = GetPropsFromOCary(ocarys, "config.network");
            // Only the first returned network info is kept; with no result, _network stays null.
            if (props.Count > 0) _network = (HostNetworkInfo)props[0];
        }

        public override DocPackage ProcessResults()
        {
            ViLog.Instance.Log("[" + Name + "] processing results");
            DocPackage doc = new DocPackage();
            doc.AddId(Name);

            if (_network != null)
            {
                string serviceConsolePortGroupStr = "";
                // With no console NIC the name stays empty, and the search below then only matches
                // a port group whose name is empty.
                if (_network.consoleVnic != null && _network.consoleVnic.Length > 0)
                    serviceConsolePortGroupStr = _network.consoleVnic[0].portgroup;

                HostPortGroup serviceConsolePortGroup = null;
                ViLog.Instance.Log("[" + Name + "]: serviceConsolePortGroupStr = " + serviceConsolePortGroupStr);
                // There is no break, so if several port groups share the name, the last one wins.
                foreach (HostPortGroup pg in _network.portgroup)
                {
                    if (pg.spec.name.CompareTo(serviceConsolePortGroupStr) == 0)
                    {
                        ViLog.Instance.Log("[" + Name + "]: found serviceConsolePortGroup = " + pg.spec.name);
                        serviceConsolePortGroup = pg;
                    }
                }
                HostVirtualSwitch consoleVSwitch = null;
                if (serviceConsolePortGroup != null)
                {
                    ViLog.Instance.Log("[" + Name + "]: searching for service console vSwitch (serviceConsolePortGroup.vswitch = " + serviceConsolePortGroup.vswitch);
                    foreach (HostVirtualSwitch vs in _network.vswitch)
                    {
                        ViLog.Instance.Log("[" + Name + "]: " + serviceConsolePortGroup.vswitch + " = " + vs.key);
                        // A port group points at its switch by key, not by name.
                        if (vs.key.CompareTo(serviceConsolePortGroup.vswitch) == 0)
                            consoleVSwitch = vs;
                    }
                }

                string strPortgroups = "";
                if (consoleVSwitch != null)
                {
                    ViLog.Instance.Log("[" + Name + "]: console vSwitch name = " + consoleVSwitch.name);
                    // A single port group, the console's own, passes; two or more flag the host.
                    if (consoleVSwitch.portgroup.Length > 1)
                    {
                        foreach (string pg in consoleVSwitch.portgroup)
                        {
                            foreach (HostPortGroup portgroup in _network.portgroup)
                            {
                                // The switch lists port group keys, so each key is resolved to its
                                // spec name; for example keys for 'Service Console' and 'VM
                                // Network' add both names, each followed by a line break.
                                if (portgroup.key.CompareTo(pg) == 0)
                                {
                                    strPortgroups += portgroup.spec.name + "<br />\r\n";
                                }
                            }
                            ViLog.Instance.Log("[" + Name + "]: Portgroups..." + pg);
                        }

                        // If we got here, there were at least 2 port groups on the service console vSwitch
                        _usingDefaultPortGroup = true;
                        doc.AddVar("desc", "portgroups", strPortgroups);
                    }
                }
            }

            if (_usingDefaultPortGroup)
            {
                doc.AddVar("desc", "null", "null");
            }

            ViLog.Instance.Log("[" + Name + "]: using default port group = " + _usingDefaultPortGroup + ";");
            return doc;
        }
    }
}

using System;
using System.Collections.Generic;
using VimApi;

namespace VIDigger.Checks
{
    /// <summary>
    /// Flags port groups on VLAN 1, the native VLAN of most physical switches.
    /// </summary>
    class VIMVlanId1 : VIMCheck
    {
        /// <summary>
        /// Once set, this is never reset, so a second ProcessResults call on the same instance
        /// still reports VLAN 1.
        /// </summary>
        private bool _usingVlanId1;

        HostNetworkInfo _network = null;

        public VIMVlanId1(VimService service)
            : base(service)
        {
            Name = "host_vlanid1";
            DisplayName = "Port Groups on VLAN 1";
        }

        /// <summary>
        /// Only the first HostSystem's config.network is used.
        /// </summary>
        public override void PerformCheck()
        {
            InitVIMCheck();
            ObjectContent[] ocarys = GetOcaryForProp("HostSystem", "config.network");
            ViLog.Instance.Log("[" + Name + "] Running check");
            ViLog.Instance.Log("[" + Name + "] " + Util.DumpObjectContent(ocarys));
            List<DynamicData> props = GetPropsFromOCary(ocarys, "config.network");
            // When no host returns config.network, _network stays null and the report holds only
            // its id.
            if (props.Count > 0) _network = (HostNetworkInfo)props[0];
        }

        public override DocPackage ProcessResults()
        {
            ViLog.Instance.Log("[" + Name + "] processing results");
            DocPackage doc = new DocPackage();
            doc.AddId(Name);

            if (_network != null)
            {
                string strPortgroups = "";
                foreach (HostPortGroup pg in _network.portgroup)
                {
                    if (pg.spec.vlanId == 1)
                    {
                        // Each name is followed by an HTML line break, for example "name<br
                        // />\r\n".
                        strPortgroups += pg.spec.name + "<br />\r\n";
                        _usingVlanId1 = true;
                    }
                }
                if (_usingVlanId1)
                {
                    // The variable is added only when at least one port group is on VLAN 1.
                    doc.AddVar("desc", "portgroups", strPortgroups);
                }
            }

            ViLog.Instance.Log("[" + Name + "]: using VLAN 1 = " + _usingVlanId1 + ";");
            return doc;
        }
    }
}

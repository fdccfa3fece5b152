namespace VIDigger.Checks
{
    using System;
    using System.Collections.Generic;
    using VimApi;
    ///<summary>
    /// This check reads the host firewall's default policy: incoming and outgoing traffic should
    /// be blocked unless a ruleset opens it.
    /// </summary>
    class VIMHostFirewall : VIMCheck
    {
        private HostFirewallInfo _firewall = null;

        private bool _incomingAllowed = false;
        private bool _outgoingAllowed = false;

        public VIMHostFirewall(VimService service) : base(service)
        {
            Name = "host_firewall";
            DisplayName = "Host Firewall Default Policy";
        }

        /// <summary>
        /// Collect host config firewall info from the server; only the first host's is used.
        /// </summary>
        public override void PerformCheck()
        {
            InitVIMCheck();

            ObjectContent[] ocary = GetOcaryForProp("HostSystem", "config.firewall");

            ViLog.Instance.Log("[" + Name + "] Running check");
            ViLog.Instance.Log("[" + Name + "] " + Util.DumpObjectContent(ocary));

            List<DynamicData> configList = GetPropsFromOCary(ocary, "config.firewall");
            if (configList.Count > 0) _firewall = (HostFirewallInfo)(configList[0]);
        }

        public override DocPackage ProcessResults()
        {
            DocPackage pack = new DocPackage();
            pack.AddId(Name);

            ViLog.Instance.Log("[" + Name + "] processing results");

            if (_firewall != null)
            {
                // An unspecified policy counts as not blocked.
                HostFirewallDefaultPolicy policy = _firewall.defaultPolicy;
                _incomingAllowed = !policy.incomingBlockedSpecified || !policy.incomingBlocked;
                _outgoingAllowed = !policy.outgoingBlockedSpecified || !policy.outgoingBlocked;

                if (_incomingAllowed || _outgoingAllowed)
                {
                    pack.AddVar("desc", "incoming", _incomingAllowed.ToString());
                    pack.AddVar("desc", "outgoing", _outgoingAllowed.ToString());
                }
                ViLog.Instance.Log("[" + Name + "]: _incomingAllowed = " + _incomingAllowed + "; _outgoingAllowed = " + _outgoingAllowed);
            }
            return pack;
        }
    }
}

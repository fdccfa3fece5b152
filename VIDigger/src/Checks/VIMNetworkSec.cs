namespace VIDigger.Checks
{
    using System;
    using System.Collections.Generic;    
    using VimApi;
    ///<summary>
    /// This check gets a list of VirtualSwitches and checks the network policies.
    /// </summary>
    /// 
    class VIMNetworkSec : VIMCheck
    {
        /// <summary>
        /// The three flags are host-wide. Each turns true once any vSwitch fails that policy and
        /// stays true.
        /// </summary>
        private HostNetworkInfo _network = null;
        private List<string> _failedVswitches;

        private bool _macChanges = false;
        private bool _forgedTransmits = false;
        private bool _allowPromiscuous = false;
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public VIMNetworkSec() : base() { }

        /// <summary>
        /// Create VIMNetworkSec object with reference to the VimService object.
        /// </summary>
        /// <param name="service">Web service object</param>
        public VIMNetworkSec(VimService service) : base(service)
        {
            Name = "host_network";
            DisplayName = "Networking Security Settings";
            _failedVswitches = new List<string>();
        }

        /// <summary>
        /// True if macChanges is allowed
        /// </summary>
        public bool MACChangesAllowed
        {
            get { return _macChanges; }
        }

        /// <summary>
        /// True of forgedTransmits is allowed
        /// </summary>
        public bool ForgedTransmitsAllowed
        {
            get { return _forgedTransmits; }
        }

        /// <summary>
        /// True of promiscuous mode is allowed
        /// </summary>
        public bool PromiscuousModeAllowed
        {
            get { return _allowPromiscuous; }
        }

        /// <summary>
        /// Returns a list of all vSwitches that didn't meet the check 
        /// </summary>
        public List<string> NonCompliantVSwitches
        {
            get { return _failedVswitches; }
        }

        /// <summary>
        /// Collect host config network info from the server
        /// </summary>        
        public override void PerformCheck()
        {
            InitVIMCheck();

            //Get a list of network info
            ObjectContent[] ocary = GetOcaryForProp("HostSystem", "config.network");

            ViLog.Instance.Log("[" + Name + "] Running check");
            ViLog.Instance.Log("[" + Name + "] " + Util.DumpObjectContent(ocary));

            //Check for the correct props in the ObjectContent
            List<DynamicData> configList = GetPropsFromOCary(ocary, "config.network");
            // Only the first result is used. With no results _network stays null, and
            // ProcessResults returns a package holding only the id.
            if (configList.Count > 0) _network = (HostNetworkInfo)(configList[0]);

        }

        /// <summary>
        /// Check the results read from the server
        /// </summary>
        public override DocPackage ProcessResults()
        {
            DocPackage pack = new DocPackage();
            pack.AddId(Name);

            ViLog.Instance.Log("[" + Name + "] processing results");

            if (_network != null)
            {
                Boolean result;
                foreach (HostVirtualSwitch hvs in _network.vswitch)
                {
                    // Reset for each switch so each switch is judged on its own, while the
                    // host-wide flags only accumulate.
                    result = false;
                    // An unspecified policy counts as allowed, so an unset value fails the same as
                    // an explicit true.
                    if (!hvs.spec.policy.security.allowPromiscuousSpecified || hvs.spec.policy.security.allowPromiscuous)
                    {
                        _allowPromiscuous = result = true;
                    }
                    if (!hvs.spec.policy.security.forgedTransmitsSpecified || hvs.spec.policy.security.forgedTransmits)
                    {
                        _forgedTransmits = result = true;
                    }
                    if (!hvs.spec.policy.security.macChangesSpecified || hvs.spec.policy.security.macChanges)
                    {
                        _macChanges = result = true;
                    }
                    // A switch is listed once, even when it fails more than one policy.
                    if (result)
                    {
                        _failedVswitches.Add(hvs.name);
                        ViLog.Instance.Log("[" + Name + "]: vSwitch -- " + hvs.key + ":" + hvs.name + " failed network security policy check");
                    }
                }
                // All three values are written together when any is true. For example, promiscuous
                // alone gives promisc=True, forged=False, mac=False.
                if ((_allowPromiscuous) || (_forgedTransmits) || (_macChanges))
                {
                    pack.AddVar("desc", "promisc", _allowPromiscuous.ToString());
                    pack.AddVar("desc", "forged", _forgedTransmits.ToString());
                    pack.AddVar("desc", "mac", _macChanges.ToString());
                }
                ViLog.Instance.Log("[" + Name + "]: _macChanges = " + _macChanges + "; _forgedTransmits = " + _forgedTransmits
                   + "; _allowPromiscuous = " + _allowPromiscuous);
            }
            return pack;
        }
    }
}

/*
 * Reads the ESX product version from the first HostSystem's config.product and flags hosts with a
 * low minor version. PerformCheck must run before ProcessResults: it fills _verMajor and
 * _verMinor, which stay -1 until a version with at least two dot-separated parts is parsed.
 * ProcessResults turns a low minor number into desc and rec variables.
 */
using System;
using System.Collections.Generic;

namespace VIDigger.Checks
{
    public class VIMSample : VIMCheck
    {
        /// <summary>
        /// Leaves Name and DisplayName unset, unlike the constructor taking a VimService.
        /// </summary>
        public VIMSample()
            : base()
        { 
        }

        public VIMSample(VimApi.VimService service)
            :base(service)
        {
            Name = "host_version_sample";
            DisplayName = "ESX Version Check";
        }

        public int VersionMajor
        {
            get
            {
                return _verMajor;
            }
        }
        public int VersionMinor
        {
            get
            {
                return _verMinor;
            }
        }

        public override void PerformCheck()
        {
            InitVIMCheck();
            // Only the first HostSystem result is used; with none, _about keeps its prior value, and
            // with no value yet the version stays unparsed.
            VimApi.ObjectContent[] ocary = GetOcaryForProp("HostSystem", "config.product");
            List<VimApi.DynamicData> refs = GetPropsFromOCary(ocary, "config.product");
            if (refs.Count > 0)
            {
                _about = (VimApi.AboutInfo) refs[0];
            }
            if (_about == null)
            {
                return;
            }

            string verStr = _about.version;
            char[] delim = new char[1];
            delim[0] = '.';
            string[] verParts = verStr.Split(delim);
            if (verParts.Length >= 2)
            {
                // Int32.Parse throws on a non-numeric part; "3.5.0" gives major 3 and minor 5.
                _verMajor = Int32.Parse(verParts[0]);
                _verMinor = Int32.Parse(verParts[1]);
            }
        }
        public override DocPackage ProcessResults()
        {
            DocPackage dp = new DocPackage();
            dp.AddId(Name);

            if (_verMinor != -1)
            {
                // Only the minor part is compared, so 3.5 and 4.0 are both reported while 3.6 is
                // not.
                if (_verMinor <= 5)
                {
                    dp.AddVar("desc", "verMinor", "Found version minor:" + _verMinor);
                    dp.AddVar("rec", "recVarExample", "This ESX server needs to be upgraded.");
                }
            }

            return dp;
        }

        private VimApi.AboutInfo _about = null;

        private int _verMajor = -1;
        private int _verMinor = -1;
    }
}

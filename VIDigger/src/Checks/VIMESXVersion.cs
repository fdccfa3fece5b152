/*
 * Reads the ESX product version through the VIM API and splits it into the major and minor numbers
 * returned by VersionMajor and VersionMinor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VimApi;

namespace VIDigger.Checks
{
    class VIMESXVersion : VIMCheck
    {
        VimApi.AboutInfo _about = null;
        int _verMajor = 0;
        int _verMinor = 0;

        public VIMESXVersion() { }
        public VIMESXVersion(VimApi.VimService service) : base(service)
        {

            base.Name = "host_version";
            base.DisplayName = "ESX Version Check";
        }

        public int VersionMajor
        {
            get { return _verMajor; }
        }

        public int VersionMinor
        {
            get { return _verMinor; }
        }

        public override void PerformCheck()
        {
            //call VIMCheck retrieve method
            base.InitVIMCheck();

            VimApi.ObjectContent[] ocary =
                        base.GetOcaryForProp("HostSystem", "config.product");

            List<VimApi.DynamicData> results = base.GetPropsFromOCary(ocary, "config.product");

            // Only the first host's AboutInfo is used; if none comes back, _about keeps whatever
            // an earlier call stored.
            if (results.Count > 0)
                _about = (VimApi.AboutInfo)results[0];
            // With no host, both parts stay 0.
            if (_about == null)
                return;

            string[] verParts = _about.version.Split('.');

            // For example "3.5.0" gives major 3 and minor 5. A one-part version leaves both at 0,
            // and a non-numeric part makes Int32.Parse throw.
            if (verParts.Length >= 2)
            {
                _verMajor = Int32.Parse(verParts[0]);
                _verMinor = Int32.Parse(verParts[1]);
            }

            
           
        }

        /// <summary>
        /// Only logs the version and returns null, so this check contributes no DocPackage.
        /// </summary>
        public override DocPackage ProcessResults()
        {
            VIDigger.ViLog.Instance.Log(
                String.Format("[esxversion]: ESX Version_: {0}", (_about != null) ? _about.version : "")
                );

            return null;
        }
    }
}

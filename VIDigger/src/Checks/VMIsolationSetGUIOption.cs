/*
 * Finds virtual machines whose extra configuration does not set
 * isolation.tools.setGUIOptions.enable to false. PerformCheck loads the VM configurations into the
 * inherited _vmConfigs array. ProcessResults then tests each one and, if any pass the test, adds a
 * single variable listing them by guest id and full name. ProcessResults and ToString both read
 * _vmConfigs, so PerformCheck must run first.
 */
using System;
using System.Text;
using VimApi;
using System.Web.Services.Protocols;
using BitFactory.Logging;

namespace VIDigger.Checks
{
    class VMIsolationSetGUIOption : VMConfig
    {
        /// <summary>
        /// Becomes true at the first VM that allows the option and is never reset.
        /// </summary>
        public bool _guiOverrideAllowed;

        public VMIsolationSetGUIOption() { }

        public VMIsolationSetGUIOption(VimService service)
            : base(service)
        {
            Name = "vmisolation_setGUIOptions";
            DisplayName = "Virtual Machine Isolation: Set GUI Options";
        }

        public bool GuiOverrideAllowed { get { return _guiOverrideAllowed; } }
        
        public override void PerformCheck()
        {
            // get host config
            GetConfigFromServer();
        }

        public override DocPackage ProcessResults()
        {
            DocPackage doc = new DocPackage();
            doc.AddId(Name);
            StringBuilder sb = new StringBuilder();
            // Matching entries are joined with ', ', separator included after the last one; two
            // machines give 'id1 - name1, id2 - name2, '.
            for (int i = 0; i < _vmConfigs.Length; i++)
            {
                if (CheckForGuiOverrideAllowed(_vmConfigs[i]))
                {
                    if (!_guiOverrideAllowed) _guiOverrideAllowed = true;
                    sb.Append(_vmConfigs[i].guestId + " - " + _vmConfigs[i].guestFullName+", ");
                }
            }
            if (_guiOverrideAllowed) doc.AddVar("aff", "setGUI", sb.ToString());
            return doc;
        }

        public bool CheckForGuiOverrideAllowed(VirtualMachineConfigInfo vmConfig)
        {
            // The option counts as allowed unless an entry sets it to false, so a VM with no such
            // key is reported.
            bool pasteEnabled = true;
            // A null config is logged and counted as not allowed, and the feature list is left
            // untouched.
            if (vmConfig == null)
            {
                ViLog.Instance.Log("VMIsolationSetGuiOption: CheckForGuiOVerrideAllowed: vmConfig was null");
                return false;
            }

            OptionValue[] factors = vmConfig.extraConfig;
            for (int fac = 0; fac < factors.Length; fac++)
            {
                // Key and value are both lowercased first, so 'FALSE' or 'False' also disable the
                // option.
                if (factors[fac].key.ToString().ToLower().CompareTo("isolation.tools.setguioptions.enable") == 0)
                {
                    ViLog.Instance.Log("VMIsolationSetGUIOption: isolation.tools.setGUIOptions.enable:" + factors[fac].value);
                    if (factors[fac].value.ToString().ToLower().CompareTo("false") == 0)
                    {
                        pasteEnabled = false;
                        ViLog.Instance.Log(GetType().FullName + ": " + vmConfig.guestFullName + " - setGUIOptions IS SET TO FALSE (NOT ENABLED)");
                    }
                }
            }
            // Every call that finds the option allowed appends to the inherited
            // _guestsWithFeature, including calls made from ToString.
            if (pasteEnabled)
            {
                _guestsWithFeature.Add(vmConfig.guestId + " - " + vmConfig.guestFullName);
                ViLog.Instance.Log(GetType().FullName + ": " + vmConfig.guestFullName + " - setGUIOptions is enabled");
            }
            return pasteEnabled;
        }

        public override string ToString()
        {
            string str = "";
            str += "setGUIOption Enabled Check\r\n==\r\n";
            for (int count = 0; count < _vmConfigs.Length; count++)
            {
                str += "\r\n\r\n\r\n-----------------\r\n" + _vmConfigs[count].name + " (" + _vmConfigs[count].alternateGuestName + ")\r\n-----------------\r\n";
                // Runs the test again for each VM, which logs and records that VM again.
                str += "\r\n\tPaste Enabled: " + CheckForGuiOverrideAllowed(_vmConfigs[count]);
            }
            return str;
        }
    }
}

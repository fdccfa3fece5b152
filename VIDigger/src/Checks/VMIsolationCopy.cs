/*
 * Reports which virtual machines leave the isolation copy feature switched on. CheckForCopyEnabled
 * checks each config in the inherited _vmConfigs for an extraConfig entry that disables copy, and
 * treats a machine without one as enabled, logging it and adding it to _guestsWithFeature.
 * ProcessResults joins the guestIds of enabled machines into a DocPackage variable and sets
 * CopyEnabled. ToString renders a per-machine text report using the same check.
 */
using System;
using System.Web.Services.Protocols;
using VimApi;
using VIDigger.Checks;

namespace VIDigger.Checks
    {
    class VMIsolationCopy : VMConfig
        {
        /// <summary>
        /// Becomes true in ProcessResults once any machine has copy enabled. The service
        /// constructor sets it to false, and nothing in this class sets it back.
        /// </summary>
        private bool _copyEnabled;

        public VMIsolationCopy( )
            {
            }

        public VMIsolationCopy(VimService service)
            : base(service)
            {
            Name = "vmisolation_copy";
            DisplayName = "Virtual Machine Isolation: Copy";
            _copyEnabled = false;
            }
        

        public bool CopyEnabled
            {
            get
                {
                return _copyEnabled;
                }
            }

        /// <summary>
        /// Only delegates to the base class to fetch configuration; the evaluation itself happens
        /// in ProcessResults.
        /// </summary>
        public override void PerformCheck()
            {
            GetConfigFromServer();
            }

        public override DocPackage ProcessResults()
            {
            // The package always carries the check's Name as its id, even when _vmConfigs is empty
            // and no variable follows.
            DocPackage docs = new DocPackage();
            docs.AddId(Name);
            string guests = null;
            for (int i = 0; i < this._vmConfigs.Length; i++)
                {
                if (CheckForCopyEnabled(this._vmConfigs[i]))
                    {
                    if (!_copyEnabled) _copyEnabled = true;
                    if (_copyEnabled)
                        {
                        if (guests == null)
                            {
                            guests = this._vmConfigs[i].guestId;
                            }
                        else
                            {
                            guests += "," + this._vmConfigs[i].guestId;
                            }
                        }
                    }
                }
            // Stays null when no guest is affected, and then no variable is added. Otherwise it
            // holds comma-separated guestIds, so two affected guests give "id1,id2".
            if (guests != null)
                docs.AddVar("aff", "affectedCopy", guests);
            return docs;
            }


        /// <summary>
        /// Copy counts as enabled by default. Only an entry whose lowercased key is
        /// isolation.tools.copy.disable and whose value text is exactly "true" turns it off. A key
        /// of "Isolation.Tools.Copy.Disable" still matches, but a value of "TRUE" does not, so it
        /// leaves copy enabled.
        /// </summary>
        private bool CheckForCopyEnabled(VirtualMachineConfigInfo vmConfig)
            {
            bool copyEnabled = true;

            if (vmConfig == null)
                {
                ViLog.Instance.Log("VMIsolationCopy: CheckForCopyEnabled: vmConfig was null");
                return false;
                }
            OptionValue[] extraConfig = vmConfig.extraConfig;
            // Scanning continues after a match, and a later entry never sets the result back to
            // enabled.
            for (int i = 0; i < extraConfig.Length; i++)
                {
                if (extraConfig[i].key.ToString().ToLower().CompareTo("isolation.tools.copy.disable") == 0 &&
                    extraConfig[i].value.ToString().CompareTo("true") == 0)
                    {
                    copyEnabled = false;
                    ViLog.Instance.Log(this.GetType().FullName + ": " + vmConfig.guestFullName + " - copy disabled");
                    }

                }
            if (copyEnabled)
                {
                // Every call that finds copy enabled appends "guestId - guestFullName" here, so
                // checking the same machine twice adds two entries.
                this._guestsWithFeature.Add(vmConfig.guestId + " - " + vmConfig.guestFullName);
                ViLog.Instance.Log(this.GetType().FullName + ": " + vmConfig.guestFullName + " - copy enabled");
                }

            return copyEnabled;
            }



        /// <summary>
        /// Runs CheckForCopyEnabled again for each machine, so it logs and appends to
        /// _guestsWithFeature exactly as ProcessResults does.
        /// </summary>
        public override string ToString()
            {
            string content = "";
            content += "Copy (Cut and Paste feature) Enabled Check\r\n==\r\n";
            for (int i = 0; i < this._vmConfigs.Length; i++)
                {
                content += "\r\n\r\n\r\n-----------------\r\n" + this._vmConfigs[i].name + " (" + this._vmConfigs[i].alternateGuestName + ")\r\n-----------------\r\n";
                content += "\tCopy Enabled: " + CheckForCopyEnabled(this._vmConfigs[i]);
                }

            return content;

            }

        }
    }

/*
 * Reports guests whose extra configuration leaves the tools paste feature enabled. PerformCheck
 * fetches the VM configurations through GetConfigFromServer, and ProcessResults tests each one
 * with CheckForPasteEnabled. Unlike the other configuration checks, the result lists only guest
 * ids, joined by commas, under the variable "affectedPaste". CheckForPasteEnabled also adds each
 * enabled guest to the inherited _guestsWithFeature list and logs the outcome.
 */
using System;
using VimApi;

namespace VIDigger.Checks
    {
    /// <summary>
    /// Reports guests whose extra configuration does not disable the tools paste feature.
    /// </summary>
    class VMIsolationPaste : VMConfig
        {
        public VMIsolationPaste(VimService service)
            : base(service)
            {
            Name = "vmisolation_paste";
            DisplayName = "Virtual Machine Isolation: Paste";
            }

        public override void PerformCheck()
            {
            GetConfigFromServer();
            }

        public override DocPackage ProcessResults()
            {
            DocPackage docs = new DocPackage();
            docs.AddId(Name);
            // Stays null until the first match, so a null value means no guest is affected. Ids
            // are joined with no trailing comma, e.g. "a,b".
            string guests = null;
            for (int i = 0; i < this._vmConfigs.Length; i++)
                {
                if (CheckForPasteEnabled(this._vmConfigs[i]))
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
            // With no affected guest, only the id goes into the package.
            if (guests != null)
                docs.AddVar("aff", "affectedPaste", guests);
            return docs;
            }

        /// <summary>
        /// Paste counts as enabled unless isolation.tools.paste.disable (any case) is exactly "true".
        /// </summary>
        private bool CheckForPasteEnabled(VirtualMachineConfigInfo vmConfig)
            {
            bool pasteEnabled = true;

            // A missing configuration counts as not enabled, so ProcessResults leaves it out.
            if (vmConfig == null)
                {
                ViLog.Instance.Log("VMIsolationPaste: CheckForPasteEnabled: vmConfig was null");
                return false;
                }
            OptionValue[] extraConfig = vmConfig.extraConfig;
            // Scans every entry. The key comparison ignores case, but the value must be exactly
            // "true"; "TRUE" leaves paste enabled.
            for (int i = 0; i < extraConfig.Length; i++)
                {
                if (extraConfig[i].key.ToString().ToLower().CompareTo("isolation.tools.paste.disable") == 0 &&
                    extraConfig[i].value.ToString().CompareTo("true") == 0)
                    {
                    pasteEnabled = false;
                    ViLog.Instance.Log(this.GetType().FullName + ": " + vmConfig.guestFullName + " - paste disabled");
                    }
                }
            // Only enabled guests are added to _guestsWithFeature, and each one is added once per
            // call.
            if (pasteEnabled)
                {
                this._guestsWithFeature.Add(vmConfig.guestId + " - " + vmConfig.guestFullName);
                ViLog.Instance.Log(this.GetType().FullName + ": " + vmConfig.guestFullName + " - paste enabled");
                }

            return pasteEnabled;
            }
        }
    }

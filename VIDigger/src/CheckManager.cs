/*
 * Keeps a registry of checks keyed by name and runs them in two passes: BeginChecks runs each
 * enabled check in turn, then ProcessCheckResults collects a DocPackage from each enabled check.
 * The generic base holds the dictionary, the CheckConfig that decides which names are enabled, and
 * the CheckAdded event. VIMCheckManager adds the VimService its checks share and the counters for
 * progress. Checks are registered through AddCheck, either from the constructor via LoadChecks or
 * by a later LoadChecks call. The CheckConfig must be set before either pass, since both passes
 * query it for every check.
 */
using System;
using VimApi;
using System.Collections.Generic;
using VIDigger.Checks;

namespace VIDigger
{
    class CheckManager<T>
    {
        protected CheckConfig _cc;
        public event CheckAddedEventHandler CheckAdded;
        /// <summary>
        /// Keyed by each check's Name, so a second check with the same name makes Dictionary.Add
        /// throw ArgumentException.
        /// </summary>
        protected Dictionary<string, T> _checks; //hashtable of all checks

        /// <summary>
        /// OnCheckAdded triggers the CheckAdded event
        /// </summary>
        protected virtual void OnCheckAdded(EventArgs e)
        {
            // Testing for null first keeps the raise from throwing when nobody has subscribed.
            if (CheckAdded != null)
            {
                CheckAdded(this, e);
            }
        }

        #region properties
        /// <summary>
        /// Builds a fresh copy of the names, so callers can change the list without touching the
        /// registry; the order follows dictionary enumeration.
        /// </summary>
        public List<string> ChecksList
        {
            get
            {
                List<string> ret = new List<string>();
                foreach (string key in _checks.Keys)
                {
                    ret.Add(key);
                }
                return ret;
            }
        }

        /// <summary>
        /// Write-only; until it is set, _cc is null and BeginChecks or ProcessCheckResults throw
        /// NullReferenceException at their first check.
        /// </summary>
        public CheckConfig CheckConfig
        {
            set { _cc = value; }
        }

        #endregion
    }

    class VIMCheckManager : CheckManager<VIMCheck>
    {
        private VimService _service;


        public event CheckFinishedEventHandler CheckFinished;
        public event AllChecksFinishedEventHandler AllChecksFinished;

        // used for the progress bar, counter
        private int _checksLoaded = 0;
        /// <summary>
        /// Counts every check walked by BeginChecks, enabled or not, so after a full run it equals
        /// the number of checks in the registry and a progress bar reaches its end.
        /// </summary>
        private int _checksFinished = 0;


        /// <summary>
        /// With loadChecks false the registry starts empty, and checks must be added through
        /// LoadChecks before a run.
        /// </summary>
        public VIMCheckManager(bool loadChecks, VimService service)
        {
            _checks = new Dictionary<string, VIMCheck>();
            _service = service;
            if (loadChecks)
            {
                LoadChecks();
            }
        }

        public int NumChecksLoaded { get { return this._checksLoaded; } }
        
        public int NumChecksFinished { get { return this._checksFinished; } }

        public VimService Service
        {
            get { return _service; }
            // Replacing the service also pushes it into every check already loaded, so earlier and
            // later checks all use the same service object.
            set
            {
                _service = value;
                foreach (KeyValuePair<string, VIMCheck> check in _checks)
                {
                    check.Value.Service = value;
                }
            }
        }

        /// <summary>
        /// Logs the name, bumps the loaded counter, registers the check, then raises CheckAdded
        /// carrying the check itself; a duplicate name throws from the dictionary.
        /// </summary>
        private void AddCheck(VIMCheck check)
        {
            ViLog.Instance.Log("Adding check [" + check.Name + "].");
            _checksLoaded++;
            _checks.Add(check.Name, check);
            OnCheckAdded(new CheckAddedEventArgs(check));
        }

        public void BeginChecks()
        {

            ViLog.Instance.Log(_checks.ToString());
            // Reset so that a second run counts from zero; _checksLoaded is left unchanged.
            _checksFinished = 0;

            foreach (KeyValuePair<string, VIMCheck> check in _checks)
            {
                // Disabled checks are skipped but still counted and reported as finished, so
                // listeners see one CheckFinished per loaded check; for example 17 built-ins plus
                // 2 plugins give 19 events, then a single AllChecksFinished.
                if (_cc.CheckEnabled(check.Value.Name))
                {
                    check.Value.PerformCheck();
                }

                _checksFinished++;

                OnCheckFinish(new CheckFinishedEventArgs(check.Value.Name));

            }

            // Raised once, only after the loop over the whole registry has ended.
            OnAllChecksFinished(EventArgs.Empty);
        }

        protected virtual void OnCheckFinish(EventArgs e)
        {
            if (CheckFinished != null)
                CheckFinished(this, e);
        }

        protected virtual void OnAllChecksFinished(EventArgs e)
        {
            if (AllChecksFinished != null)
                AllChecksFinished(this, e);
        }

        /// <summary>
        /// Process results for currently completed checks
        /// </summary>
        /// <returns>List of DocPackages containing processed check data</returns>
        public List<DocPackage> ProcessCheckResults()
        {
            List<DocPackage> lstDoc = new List<DocPackage>(); //list of all packages to return
            DocPackage doc;

            //process each check
            foreach (KeyValuePair<string, VIMCheck> check in _checks)
            {
                // Uses the same enabled test as BeginChecks, so only checks that were run are
                // asked for results; a check that returns null contributes nothing.
                if (_cc.CheckEnabled(check.Value.Name))
                {
                    doc = check.Value.ProcessResults();
                    if (doc != null)
                        lstDoc.Add(doc);
                }
            }

            // Empty when no check is enabled or when every enabled check returned null.
            return lstDoc;
        }

        /// <summary>
        /// Linear scan that compares Name with CompareTo and returns the first match, or null when
        /// no check has that name.
        /// </summary>
        private VIMCheck GetCheckByName(string checkName)
        {
            foreach (KeyValuePair<string, VIMCheck> check in _checks)
            {
                if (check.Value.Name.CompareTo(checkName) == 0)
                {
                    return check.Value;
                }
            }
            return null;
        }

        // this method loads the built-in checks and plugin checks (right now only VIMCheck derived objects)
        public void LoadChecks()
        {
            // Not all checks need be loaded.  Checks will not run if they are not loaded
            // or enabled (take advantage of this feature!)

            AddCheck(new VMIsolationCopy(_service));
            // Each built-in receives the current _service when it is constructed; a service set
            // later reaches them through the Service setter.
            AddCheck(new VMIsolationPaste(_service));
            AddCheck(new VMIsolationSetGUIOption(_service));
            AddCheck(new VMIsolationConnectable(_service));
            AddCheck(new NPSStorage(_service));
            AddCheck(new VMLogRotateSz(_service));
            AddCheck(new VMLogFilesToKeep(_service));
            AddCheck(new VMGuestInfoCheck(_service));
            AddCheck(new VMDiskShrink(_service));
            AddCheck(new VMDiskWiper(_service));
            AddCheck(new VMFloppyPresent(_service));
            AddCheck(new VMSerialPresent(_service));
            AddCheck(new VMParallelPresent(_service));
            AddCheck(new VIMHostFirewall(_service));
            AddCheck(new VIMDefaultPortGroup(_service));
            AddCheck(new VIMVlanId1(_service));
            AddCheck(new VIMNetworkSec(_service));
            
            // Plugin checks are added after the built-ins and get the same _service; a plugin
            // whose Name matches a loaded check makes AddCheck throw, and a second LoadChecks call
            // throws the same way at its first built-in.
            PluginLoader pl = new PluginLoader();
            List<VIMCheck> checks = pl.LoadVIMPlugins(_service);
            foreach (VIMCheck check in checks)
            {
                AddCheck(check);
            }

        }

    }

}

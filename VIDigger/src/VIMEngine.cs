/*
 * Connects to a VIM web service host and logs in. Start sets up the SOAP proxy, fetches the
 * ServiceContent and logs in with the stored credentials. It accepts the session only when a
 * version check reports 3.5, and returns a ConnectStatus saying which step failed. The Service
 * property exposes the proxy for checks to use after a successful Start.
 */
using System.Net;
using VIDigger.Checks;


namespace VIDigger
{
    class VIMEngine
    {
        private string _username;
        private string _password;
        private string _host;

        private VimApi.VimService _service;
        private VimApi.ServiceContent _sic;

        /// <summary>
        /// ConnectSuccess is 0, and the others follow in declared order; in this class only Start
        /// produces these values.
        /// </summary>
        public enum ConnectStatus
        {
            ConnectSuccess = 0,
            InvalidCreds,
            ConnectTimeout,
            ConnectFailGeneral,
            ConnectInvalidESXVersion,
        };

        //---
        public VIMEngine() { }
        public VIMEngine(string host, string username, string password)
        {
            _host = host;
            _username = username;
            _password = password;
        }

        //---
        public string Username { get { return _username; } set { _username = value; } }
        public string Password { get { return _password; } set { _password = value; } }
        public string Host { get { return _host; } set { _host = value; } }

        //---
        public VimApi.VimService Service { get { return _service; } }
     
        //
        public ConnectStatus Start()
        {
            // Sets the process-wide certificate policy, so it affects every later HTTPS request in
            // the process, not just this service.
            System.Net.ServicePointManager.CertificatePolicy = new CertPolicy();

            //Initialize our service object reference
            VimApi.ManagedObjectReference svcRef = new VimApi.ManagedObjectReference();
            svcRef.type = "ServiceInstance";
            svcRef.Value = "ServiceInstance";

            _service = new VimApi.VimService();
            _service.Url = "https://" + _host + "/sdk/vimService.wsdl";
            // The 15000 ms limit applies to each call made through this proxy.
            _service.Timeout = 15000;  //15 seconds
            // The cookie container carries the session cookie from Login into later calls on the
            // same proxy.
            _service.CookieContainer = new CookieContainer();

            try
            {
                _sic = _service.RetrieveServiceContent(svcRef);
            }
            catch (System.Net.WebException we)
            {
                ViLog.Instance.Log("VIM API could not connect to host's web services: " + _service.Url);
                ViLog.Instance.Log(we.Message);
                ViLog.Instance.Log(we.StackTrace);
                // Any WebException is reported as ConnectTimeout, including refused connections
                // and name lookup failures. Other exception types are not caught and propagate out
                // of Start.
                return ConnectStatus.ConnectTimeout;
            }

            ViLog.Instance.Log("VIM API connected to: " + _service.Url);
            
            //Login to get a user session
            if (_sic.sessionManager != null)
            {
                VimApi.ManagedObjectReference sessionMgr = _sic.sessionManager;
                VimApi.UserSession us = null;

                bool connected = false;

                try
                {
                    us = _service.Login(sessionMgr, _username, _password, null);
                    
                    // A SoapException from Login leaves connected false, and Start then ends with
                    // InvalidCreds below.
                    if (us != null)
                        connected = true;
                }
                catch (System.Web.Services.Protocols.SoapException soape)
                {
                    ViLog.Instance.Log(soape.Message);
                    ViLog.Instance.Log(soape.StackTrace);
                    connected = false;
                }

                //do version check - must be 3.5
                if ( connected )
                {
                    // The version check runs on the logged-in proxy. For example, 3.5 passes,
                    // while 4.0 or 3.0 returns ConnectInvalidESXVersion with the session still
                    // logged in.
                    VIMESXVersion verCheck = new VIMESXVersion(_service);
                    verCheck.PerformCheck();
                    verCheck.ProcessResults();

                    if ( !(verCheck.VersionMajor == 3 && verCheck.VersionMinor == 5) )
                        return  ConnectStatus.ConnectInvalidESXVersion;

                    //Service is good so far, continue
                    return ConnectStatus.ConnectSuccess;
                }
                else
                {
                    ViLog.Instance.Log("[VIMEngine]: authentication error connecting to " + _service.Url);
                    return ConnectStatus.InvalidCreds;
                }                
            }

            // Reached only when the ServiceContent has no session manager.
            return ConnectStatus.ConnectFailGeneral;
        }
        
    }
}

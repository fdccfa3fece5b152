using System;
using System.Net;
using VimApi;

namespace VimUtils
{
    /// <summary>
    /// One session with the VIM service of an ESX host or vCenter. Service and ServiceContent are
    /// null until Connect succeeds.
    /// </summary>
    public class SvcConnection
    {
        private ManagedObjectReference svcRef;
        private VimService service;
        private ServiceContent serviceContent;

        public SvcConnection(string svcRefVal)
        {
            svcRef = new ManagedObjectReference();
            svcRef.type = "ServiceInstance";
            svcRef.Value = svcRefVal;
        }

        public VimService Service
        {
            get
            {
                return service;
            }
        }

        public ServiceContent ServiceContent
        {
            get
            {
                return serviceContent;
            }
        }

        /// <summary>
        /// Throws a WebException for a server that cannot be reached and a SoapException for a
        /// refused login.
        /// </summary>
        public void Connect(string url, string login, string password)
        {
            service = new VimService();
            service.Url = url;
            service.CookieContainer = new CookieContainer();
            serviceContent = service.RetrieveServiceContent(svcRef);
            service.Login(serviceContent.sessionManager, login, password, null);
        }

        public void Disconnect()
        {
            if (service != null)
            {
                service.Logout(serviceContent.sessionManager);
                service = null;
                serviceContent = null;
            }
        }
    }
}

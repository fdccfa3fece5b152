/*
 * Keeps a server URL and login credentials, plus a connection object and a ServiceUtil that init
 * hands this instance to. Callers must call init before using Connection, because it stays null
 * until then. The stored credentials can be read back through read-only properties.
 */
using System;

namespace VimUtils
{
    public class ClientInfo
    {
        private string url;
        private string login;
        private string password;
        private SvcConnection svcConnection;
        public readonly ServiceUtil SvcUtil;

        public ClientInfo()
        {
            url = "";
            login = "";
            password = "";
            svcConnection = null;
            SvcUtil = new ServiceUtil();
        }

        public void init(string url, string login, string password)
        {
            // Only the URL and login must be non-empty; an empty password is accepted.
            if (url.Length == 0 || login.Length == 0)
            {
                throw new Exception("ESX/VC URL and user login required");
            }
            this.url = url;
            this.login = login;
            this.password = password;
            svcConnection = new SvcConnection("ServiceInstance");
            // Runs last, so ServiceUtil sees the new URL, credentials and connection through this
            // instance.
            SvcUtil.init(this);
        }

        public string Url
        {
            get
            {
                return url;
            }
        }

        public string Login
        {
            get
            {
                return login;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
        }

        public SvcConnection Connection
        {
            get
            {
                return svcConnection;
            }
        }

    }
}

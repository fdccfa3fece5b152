/*
 * Stores the ESX/VC URL, login and password, plus a service connection and a ServiceUtil that is
 * given this object. The constructor leaves empty strings and a null Connection; only init fills
 * them in.
 */
using System;

namespace VimUtils
{
    public class ClientInfo
    {
        string url;
        string login;
        string password;
        SvcConnection svcConnection;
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
            // Only url and login must be non-empty; an empty password is accepted, and a null
            // argument fails on Length before this check.
            if (url.Length == 0 || login.Length == 0 )
            {
                throw (new System.Exception("ESX/VC URL and user login required"));
            }
            this.url = url;
            this.login = login;
            this.password = password;
            this.svcConnection = new SvcConnection("ServiceInstance");
            // All fields are set before this call, so any property SvcUtil.init reads returns the
            // new values.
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

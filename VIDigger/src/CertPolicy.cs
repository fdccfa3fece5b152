using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace VIDigger
{
    /// <summary>
    /// Accepts the host's certificate: ESX hosts serve a self-signed one.
    /// </summary>
    class CertPolicy : ICertificatePolicy
    {
        public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certificateProblem)
        {
            return true;
        }
    }
}

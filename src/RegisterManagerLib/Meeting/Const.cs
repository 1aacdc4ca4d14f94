/*
 * Static defaults for the invoice service endpoints, with the certificate path and password left
 * null. dzfpHelper reads its endpoint and certificate from System_ParamValue instead.
 */
using System.Security.Cryptography.X509Certificates;
using COSystemLib;
using System.Web;

namespace RegisterManagerLib.Meeting
{
    public class Const
    {
        public static string DEF_WEBSERVICE_URL = "https://dev.fapiao.com:18943/fpt-dsqz/services/DZFPService";
        public static string DEF_HTTPPOST_URL = "https://dev.fapiao.com:19443/fpt-dsqz-spbm/invoice";
        public static string DEF_CERTPATH = null;
        public static string DEF_PASSWORD = null;
    }
}

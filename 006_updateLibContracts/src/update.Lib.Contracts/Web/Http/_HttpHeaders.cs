/*
 * Holds a process-wide User-Agent string that callers may replace. When it is unset or set to
 * null, the built-in client string is returned.
 */
namespace update.Lib.Contracts.Web.Http
{
    public static class HttpHeaders { 
        private static string userAgent;

        public static string UserAgent
        {
            get 
            {
                return userAgent ?? clientString;
            }
            
            set
            {
                userAgent = value;
            }
        }

        private static string clientString = "Mozilla/5.0 (Windows NT 10.0; WOW64; Trident/7.0; CRM.Launcher; rv:11.0) like Gecko"; 
    }
}

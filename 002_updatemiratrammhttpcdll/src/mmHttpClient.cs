/*
 * Turns trigger events into HTTP GET requests. Every trigger hook calls Do, which builds a URL
 * from trigger parameter 2 and a query string from parameters 3 and up, applies or strips the "__"
 * control settings, and sends the request through HttpClient (HC_Get) or HttpWebRequest (HWR_Get).
 * InitializePlugIn must run first, because Log writes through the host it stores. The synchronous
 * HttpClient path passes back its status and X-Response header through public instance fields. The
 * chosen encoding is also an instance field, so it persists across calls.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using update.Crm.Core.Contracts;

namespace update.miratra
{
    public class mmHttpClient : ITriggerPlugIn
    {
        private IPlugInHost m_oHost = null;
        /// <summary>
        /// Passed as the facility argument of every log write.
        /// </summary>
        private string logPrefix = "update.miratra.mmHttpClient~";
        /// <summary>
        /// Used by encode for query names and values; Do replaces it when a __encoding parameter
        /// matches, and the choice stays in effect for later calls on this instance.
        /// </summary>
        private Encoding encoding = Encoding.Default;
        /// <summary>
        /// Written by HC_GetAsync and read by HC_Get on the synchronous path; they keep their
        /// earlier values when a call does not overwrite them.
        /// </summary>
        public int HttpStatusCode;
        public string HttpResponseHeader;
        
        /// <summary>
        /// Stores the host so that Log can reach its logging provider, then logs the configuration
        /// XML (empty text when the node is null); the node has no other use.
        /// </summary>
        public void InitializePlugIn(IPlugInHost oHost, XmlNode oNodeConfiguration)
        {
            m_oHost = oHost;
            Log("Xml Configuration:" + (oNodeConfiguration == null ? "" : oNodeConfiguration.OuterXml), LogMessageSeverity.Debug);
        }

        /// <summary>
        /// Clears the host, so any Log call made before InitializePlugIn runs again would
        /// dereference null.
        /// </summary>
        public void UnintializePlugIn()
        {
            m_oHost = null;
        }

        /// <summary>
        /// All eight hooks behave the same way: the event kind is ignored and each one returns Do's
        /// result.
        /// </summary>
        public int OnPreInsert(mmTriggerEventArgs args)
        {
            return Do(args);
        }
        public int OnPostInsert(mmTriggerEventArgs args)
        {
            return Do(args);
        }
        public int OnPreUpdate(mmTriggerEventArgs args)
        {
            return Do(args);
        }
        public int OnPostUpdate(mmTriggerEventArgs args)
        {
            return Do(args);
        }
        public int OnPreDelete(mmTriggerEventArgs args)
        {
            return Do(args);
        }
        public int OnPostDelete(mmTriggerEventArgs args)
        {
            return Do(args);
        }
        public int OnExecute(mmTriggerEventArgs args)
        {
            return Do(args);
        }
        public int OnFieldChange(mmTriggerEventArgs args)
        {
            return Do(args);
        }

        protected void Log(string str, LogMessageSeverity severity)
        {
            m_oHost.LoggingProvider.Write(logPrefix, severity, str);
        }

        /// <summary>
        /// Appends str URL-encoded with the current encoding field; for example, "a b&amp;c"
        /// becomes "a+b%26c".
        /// </summary>
        internal void encode(StringBuilder sb, string str)
        {
            sb.Append(HttpUtility.UrlEncode(str, encoding));
        }

        /// <summary>
        /// Accepts only the exact strings "0", "false", "1" and "true". Anything else, such as
        /// "True", returns false and leaves val unchanged, and because Do ignores the return value
        /// the default stays.
        /// </summary>
        internal bool parse_bool(ref bool val, string str)
        {
            if ((str.CompareTo("0") == 0) || (str.CompareTo("false") == 0))
            {
                val = false;
                return true;
            }
            if ((str.CompareTo("1") == 0) || (str.CompareTo("true") == 0))
            {
                val = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Leaves val unchanged when int.Parse throws, for example on "abc", so timeout keeps -1.
        /// </summary>
        internal bool parse_int(ref int val, string str)
        {
            try
            {
                val = int.Parse(str);
                return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Returns 0 when no URL is configured (after logging it), when the request is fired
        /// asynchronously, or when the server answers 200; otherwise it returns the HTTP status or
        /// the 1–3 error codes from HC_Get/HWR_Get.
        /// </summary>
        protected int Do(mmTriggerEventArgs args)
        {
            StringBuilder sb = new StringBuilder();

            string url;
            if (!args.Trigger.Parameters.TryGetValue(2, out url))
            {
                Log("No url specified", LogMessageSeverity.Error);
                return 0;
            }
            // Path-encoded, so a space becomes %20 rather than '+'; query_start records the
            // length, so the first appended parameter gets '?' and the later ones get '&'.
            sb.Append(HttpUtility.UrlPathEncode(url));
            int query_start = sb.Length;

            // internal params
            bool async = true;
            // Defaults: fire-and-forget async, the HttpClient path, and a timeout of -1, which
            // keeps the HttpClient default in HC_Get and becomes 100 seconds in async HWR_Get.
            bool use_legacy_impl = false;
            int timeout = -1;
            // Parameters 3 and up are read only when key 3 exists; keys below 3, including the URL
            // at key 2, never reach the query.
            if (args.Trigger.Parameters.ContainsKey(3))
            {
                // Once __internal=1 or __internal=true is seen, that entry and every later "__"
                // entry with '=' are kept out of the query; "__" entries seen before it are still
                // sent.
                bool internal_param = false;
                foreach (KeyValuePair<int, string> kvp in args.Trigger.Parameters)
                {
                    if (kvp.Key >= 3)
                    {
                        // check for internal params
                        if (kvp.Value.StartsWith("__"))
                        { 
                            int p = kvp.Value.IndexOf('=');
                            if (p < 0)
                                continue;
                            string key = kvp.Value.Substring(0, p);
                            string val = kvp.Value.Substring(p + 1);
                            if (key.CompareTo("__internal") == 0)
                                parse_bool(ref internal_param, val);
                            else if (key.CompareTo("__encoding") == 0)
                            {
                                // Only these four exact names switch the encoding, and the switch
                                // affects every parameter encoded after this point.
                                if (val.CompareTo("utf-8") == 0)
                                    encoding = Encoding.UTF8;
                                else if (val.CompareTo("utf-16") == 0)
                                    encoding = Encoding.Unicode;
                                else if (val.CompareTo("ascii") == 0)
                                    encoding = Encoding.ASCII;
                                else if (val.CompareTo("system") == 0)
                                    encoding = Encoding.Default;
                            }
                            else if (key.CompareTo("__async") == 0)
                                parse_bool(ref async, val);
                            else if (key.CompareTo("__timeout") == 0)
                                parse_int(ref timeout, val);
                            else if (key.CompareTo("__use_legacy_impl") == 0)
                                parse_bool(ref use_legacy_impl, val);
                            if (internal_param)
                                continue;
                        }
                        // If the dictionary yields 3:"a=1" and then 4:"b c" for the base "host/p",
                        // the result is "host/p?a=1&b+c".
                        if (sb.Length == query_start)
                            sb.Append('?'); // start parameters in url
                        else
                            sb.Append('&'); // separate following parameters from the others
                
                        int pos = kvp.Value.IndexOf('=');
                        if (pos < 0)
                            // always encode since eg parameter "x!y" will otherwise produce a file not found error
                            encode(sb, kvp.Value);
                        else
                        {
                            // encode name and value seperately since value may contain partial url eg "Url=<PayService:XMLProvider:MailURL/>"
                            encode(sb, kvp.Value.Substring(0, pos));
                            sb.Append('=');
                            encode(sb, kvp.Value.Substring(pos + 1));
                        }
                    }
                }
            }
            url = sb.ToString();
            int r = use_legacy_impl ? HWR_Get(url, async, timeout) : HC_Get(url, async, timeout);
            // A 200 answer maps to 0, the same value as the async and no-URL cases.
            if (r == ((int)System.Net.HttpStatusCode.OK))
                return 0;
            return r;
        }

        public int HC_Get(string url, bool async, int timeout)
        {
            HttpClient request;
            int result = 0;

            try
            {
                if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                    url = "http://" + url;
                Log(url, LogMessageSeverity.Informational);
                // Creates a new HttpClient on each call, with the user agent "update.miratra/8.1".
                // A positive timeout is in seconds, so 30 means 30 s, while 0 or a negative value
                // keeps the client default.
                request = new HttpClient();
                request.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("update.miratra", "8.1"));
                if (timeout > 0)
                    request.Timeout = TimeSpan.FromSeconds(timeout);
                // Async: the request is started on the thread pool and never awaited, so its
                // outcome is not logged and result stays 0.
                if (async)
                    Task.Run(() => { return request.GetAsync(url); });
                else
                {
                    // Sync: blocks until HC_GetAsync finishes, then reads the status and header
                    // that it stored on this instance.
                    Task.Run(() => HC_GetAsync(this, request, url)).GetAwaiter().GetResult();
 
                    Log(string.Format("ret={0} header={1}", HttpStatusCode, HttpResponseHeader), LogMessageSeverity.Informational);
                    result = HttpStatusCode;
                }
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                result = 3;
                Log(ex.Message, LogMessageSeverity.Error);
            }
            catch (XmlException ex)
            {
                result = 2;
                Log(ex.Message, LogMessageSeverity.Error);
            }
            catch (Exception ex)
            {
                result = 1;
                Log(ex.Message, LogMessageSeverity.Error);
            }
            return result;
        }

        /// <summary>
        /// A GetAsync failure propagates to HC_Get. Once a response arrives, the status is recorded
        /// first, so HttpStatusCode is set even when EnsureSuccessStatusCode throws.
        /// </summary>
        public static async Task HC_GetAsync(mmHttpClient self, HttpClient request, string url)
        {
            HttpResponseMessage response = await request.GetAsync(url);
            try
            {
                self.HttpStatusCode = (int)response.StatusCode;
                // Takes the first X-Response value. When the header is absent, GetValues throws,
                // the catch swallows the exception, and HttpResponseHeader keeps its earlier
                // value.
                foreach (string hdr in response.Headers.GetValues("X-Response"))
                {
                    self.HttpResponseHeader = hdr;
                    break;
                }
                response.EnsureSuccessStatusCode(); // throw exception on error status code
                await response.Content.ReadAsStreamAsync();
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Uses the same scheme prefixing and the same 1–3 codes as HC_Get, except that a
        /// WebException carrying a response yields that response's status, for example 404.
        /// </summary>
        public int HWR_Get(string url, bool async, int timeout)
        {
            int result = 0;
            try
            {
                if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                    url = "http://" + url;
                Log(url, LogMessageSeverity.Informational);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.KeepAlive = true;
                // This fixed 10-second timeout governs the synchronous GetResponse; the timeout
                // argument is used only by the async branch.
                request.Timeout = 10000;
                request.UserAgent = "update.miratra";

                if (async)
                {
                    // RequestState carries this instance and the request through BeginGetResponse
                    // to the static GetResponseCallback.
                    RequestState myRequestState = new RequestState();
                    myRequestState.self = this;
                    myRequestState.request = request;

                    IAsyncResult myAsyncResult = request.BeginGetResponse(new AsyncCallback(GetResponseCallback), myRequestState);

                    // The wait is timeout seconds converted to milliseconds, so 5 becomes 5000 ms,
                    // and the -1 default becomes 100 seconds; if the wait elapses first,
                    // TimeoutCallback aborts the request.
                    if (timeout < 0)
                        timeout = 100;

                    ThreadPool.RegisterWaitForSingleObject(myAsyncResult.AsyncWaitHandle,
                                                           new WaitOrTimerCallback(TimeoutCallback),
                                                           request, timeout * 1000, true);
                }
                else
                {
                    // The status is stored before Check runs; if Check throws an XmlException, the
                    // catch below replaces the status with 2.
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        result = (int)response.StatusCode;
                        Check(response);
                        response.Close();
                    }
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    result = (int)((HttpWebResponse)ex.Response).StatusCode;
                    Log(ex.Message, LogMessageSeverity.Error);
                }
                else
                {
                    result = 3;
                    Log(ex.Message, LogMessageSeverity.Error);
                }
            }
            catch (XmlException ex)
            {
                result = 2;
                Log(ex.Message, LogMessageSeverity.Error);
            }
            catch (Exception ex)
            {
                result = 1;
                Log(ex.Message, LogMessageSeverity.Error);
            }
            return result;
        }

        public class RequestState
        {
            public mmHttpClient self;
            public HttpWebRequest request;
        }

        /// <summary>
        /// Completes the async request, reads the body to the end and discards it, then closes the
        /// stream, reader and response; any failure, including an abort from TimeoutCallback, is
        /// swallowed.
        /// </summary>
        private static void GetResponseCallback(IAsyncResult result)
        {
            RequestState myRequestState = (RequestState)result.AsyncState;
            Stream responseStream = null;
            StreamReader readStream = null;
            HttpWebResponse response = null;

            try
            {
                response = (HttpWebResponse)myRequestState.request.EndGetResponse(result);

                responseStream = response.GetResponseStream();
                readStream = new StreamReader(responseStream);
                string content = readStream.ReadToEnd();
            }
            catch (Exception) {}

            if (responseStream != null)
                responseStream.Close();
            if (readStream != null)
                readStream.Close();
            if (response != null)
                response.Close();
        }

        /// <summary>
        /// Aborts only when the wait timed out, not when the response handle signalled first.
        /// </summary>
        private static void TimeoutCallback(object state, bool timedOut)
        {
            if (timedOut)
            {
                HttpWebRequest request = state as HttpWebRequest;
                if (request != null)
                    request.Abort();
            }
        }
        
        /// <summary>
        /// Inspects only text/xml responses: the body is read in full, decoded as UTF-8, logged at
        /// Debug and parsed, so malformed XML throws an XmlException and HWR_Get returns 2.
        /// </summary>
        protected void Check(HttpWebResponse response)
        {
            if (response.ContentType.StartsWith("text/xml"))
            {
                int nCount = (int)response.ContentLength;
                Stream streamResponse = response.GetResponseStream();
                // ContentLength is -1 when the server sends no length, so the body is first
                // buffered into a MemoryStream to learn its size.
                if (nCount < 0)
                {
                    MemoryStream buffered = new MemoryStream();
                    streamResponse.CopyTo(buffered);
                    streamResponse.Close();
                    buffered.Position = 0;
                    streamResponse = buffered;
                    nCount = (int)buffered.Length;
                }
                byte[] bytes = new byte[nCount];
                int pos = 0;
                int left = nCount;
                // Read may return fewer bytes than requested, so the loop runs until Read returns
                // 0, which also happens once left reaches 0.
                while (true)
                {
                	int nBytes = streamResponse.Read( bytes, pos, left );
                	if (nBytes <= 0)
                	    break;
                	pos += nBytes;
                	left -= nBytes;
                }

                streamResponse.Close();

                int write_debug_file = 1;
                bool write_to_console = false;

                if (write_debug_file != 0)
                {
                    System.Text.Encoding enc = null;
                    // select the encoding you want
                    enc = new System.Text.UTF8Encoding();

                    if (enc != null)
                    {
                        Decoder dec = enc.GetDecoder();
                        // UTF-8 yields at most one char per byte, so nCount chars are enough;
                        // nCount then becomes the decoded char count, so the 3 bytes of "é!" give
                        // 2 chars.
                        char[] chars = new char[nCount];
                        nCount = dec.GetChars(bytes, 0, nCount, chars, 0);
                        
                        string content = new string(chars, 0, nCount);

                        Log(content, LogMessageSeverity.Debug);

                        if (write_to_console)
                        {
                            Console.WriteLine("---------------------------------------------------------------------");
                            Console.WriteLine("{0}", response.Headers.ToString());
                            bool write_content = false;
                            if (!string.IsNullOrEmpty(content))
                                write_content = true;
                            if (write_content)
                                Console.WriteLine("{0}", content);
                            Console.WriteLine("---------------------------------------------------------------------");
                        }

                        XmlDocument xml = new XmlDocument();
                        // With XmlResolver set to null, LoadXml fetches no external DTDs or
                        // entities; the parsed document is then discarded.
                        xml.XmlResolver = null;
                        xml.LoadXml(content);
                    }
                }
            }
        }
    }
}

/*
 * Drives the HTTP trigger plug-in through OnExecute against an HttpListener on a free loopback
 * port. A background loop serves it and records each request's raw URL in a blocking queue.
 * Parameters go into the trigger's dictionary from key 2 on. The first is the target URL; the rest
 * are name=value query pairs or double-underscore options for sync sending and the legacy
 * implementation. The tests check the query sent, the return codes for 200, 404 and an unreachable
 * port, and reading a chunked reply.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PlugInHost;
using update.miratra;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The HTTP trigger plug-in (002) as the CRM host calls it, against a listener on 127.0.0.1 that
    /// answers 404 for /missing, 200 with a chunked XML body for /xml and 200 for anything else.
    /// </summary>
    public class HttpTriggerTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Raw URLs that the listener has seen; Received takes them with a timeout, so a test fails
        /// rather than hangs when no request comes.
        /// </summary>
        private readonly BlockingCollection<string> _received = new BlockingCollection<string>();
        private readonly string _url = string.Format("http://127.0.0.1:{0}/", FreePort());
        private readonly mmHttpClient _plugIn = new mmHttpClient();

        public HttpTriggerTests()
        {
            _listener.Prefixes.Add(_url);
            _listener.Start();
            Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        // GetContext blocks until a request arrives; closing the listener in
                        // Dispose makes it throw, which ends the loop.
                        HttpListenerContext context = _listener.GetContext();
                        _received.Add(context.Request.RawUrl);
                        context.Response.StatusCode = context.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
                        if (context.Request.Url.AbsolutePath == "/xml")
                        {
                            byte[] body = Encoding.UTF8.GetBytes("<ok/>");
                            context.Response.ContentType = "text/xml";
                            context.Response.SendChunked = true; // no Content-Length
                            context.Response.OutputStream.Write(body, 0, body.Length);
                        }
                        context.Response.Close();
                    }
                }
                catch (Exception) { } // the listener is closed
            });
            _plugIn.InitializePlugIn(new Host("."), null);
        }

        public void Dispose()
        {
            _plugIn.UnintializePlugIn();
            _listener.Close();
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // Port 0 lets the system pick an unused port, which is read back and released so the
            // listener or a test can use it.
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private int OnExecute(params string[] parameters)
        {
            var args = new mmTriggerEventArgs();
            args.Trigger.Parameters = new Dictionary<int, string>();
            for (int i = 0; i < parameters.Length; i++)
                args.Trigger.Parameters[i + 2] = parameters[i];
            return _plugIn.OnExecute(args);
        }

        private string Received()
        {
            string rawUrl;
            Assert.True(_received.TryTake(out rawUrl, 10000), "no request came");
            return rawUrl;
        }

        [Fact]
        public void TriggerSendsTheGetOfItsParametersAndReturnsZeroFor200()
        {
            // Options beginning with two underscores stay out of the query, and the space in a b
            // is encoded as a plus.
            Assert.Equal(0, OnExecute(_url + "hook", "__internal=1", "__async=0", "id=42", "name=a b"));
            Assert.Equal("/hook?id=42&name=a+b", Received());
        }

        [Theory]
        [InlineData("0")] // HttpClient
        [InlineData("1")] // HttpWebRequest
        public void SyncModeReturnsTheStatusOfThisCall(string legacy)
        {
            // In sync mode a 404 is returned as is and a 200 becomes 0; a freshly probed port
            // where nothing listens gives 3.
            Assert.Equal(404, OnExecute(_url + "missing", "__async=0", "__use_legacy_impl=" + legacy));
            Assert.Equal(0, OnExecute(_url + "hook", "__async=0", "__use_legacy_impl=" + legacy));
            Assert.Equal(3, OnExecute(string.Format("http://127.0.0.1:{0}/hook", FreePort()), "__async=0", "__use_legacy_impl=" + legacy));
        }

        [Fact]
        public void LegacySyncModeReadsAnXmlAnswerWithoutContentLength()
        {
            // The /xml reply is chunked with no Content-Length, and the legacy path must still
            // read it and return 0.
            Assert.Equal(0, OnExecute(_url + "xml", "__async=0", "__use_legacy_impl=1"));
        }

        [Fact]
        public void DefaultAsyncModeReturnsZeroAtOnceAndSendsTheGet()
        {
            // Without __async=0, the call returns 0 without waiting for the 404 reply, and the GET
            // still arrives.
            Assert.Equal(0, OnExecute(_url + "missing", "id=1"));
            Assert.Equal("/missing?id=1", Received());
        }
    }
}

/*
 * Exercises how MobileServiceProxy handles server answers. It covers errors passed on with their
 * codes, a redirect and a wrong service path that it recovers from, and HTTP Basic and NTLM
 * sign-in, with the harness counting credential prompts. Most tests use the harness's own server.
 * The last uses a local HttpListener that gives every request one configured status, content type,
 * body and optional authenticate header. Each test first puts a server address into the options
 * through at, and counts server log lines through requests to see which paths were requested.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.prirevia.mobile.common;
using com.prirevia.mobile.task;
using Xunit;

namespace com.prirevia.mobile.tests
{
    /// <summary>
    /// The answers the handler chain of MobileServiceProxy recovers from or turns into errors,
    /// as the stand-in server or a listener of the test sends them
    /// </summary>
    public class ProxyTests
    {
        /// <summary>
        /// Passed wherever a call needs a task monitor.
        /// </summary>
        private static readonly ITaskMonitor NONE = ITaskMonitor_Fields.NULL;

        /// <summary>A harness whose options hold the server address, as the sign-in form leaves them</summary>
        private static ClientHarness at(ClientHarness h, string url = null)
        {
            // A null url means the harness server's own address.
            h.Options.setServerUrl(url ?? h.Server.Url, false);
            return h;
        }

        /// <summary>
        /// Waits until at least one server log line starts with the given text, then returns how
        /// many do. The log is locked for each count because the server adds lines while requests
        /// run.
        /// </summary>
        private static int requests(ClientHarness h, string line)
        {
            // the server's lines are read as it prints them
            Func<int> count = () => { lock (h.Server.Log) return h.Server.Log.FindAll(l => l.StartsWith(line)).Count; };
            ClientHarness.waitFor(() => count() > 0, line);
            return count();
        }

        [Fact]
        public void AFailureAnswerReachesTheCallerWithItsCode()
        {
            using (ClientHarness h = at(new ClientHarness()))
            {
                // not signed in (1112): asked again with logonAs, signed in through the login form, then refused
                CMException e = Assert.Throws<CMException>(() => h.Proxy.runReport("/Sales/No such report", NONE));
                Assert.Equal(1101, e.ErrorCode);
                Assert.Contains("/Sales/No such report", e.Message);
                // A single credential prompt, made by the sign-in that the existing comment
                // describes.
                Assert.Equal(1, h.Credentials.Prompts);

                // A second harness on the same server with a wrong password. It is prompted once
                // and then fails with 1103, whose message names the user.
                using (ClientHarness wrong = at(new ClientHarness("alice", "wrong", h.Server)))
                {
                    e = Assert.Throws<CMException>(() => wrong.Proxy.getSettings(false, NONE));
                    Assert.Equal(1103, e.ErrorCode);
                    Assert.Contains("alice", e.Message);
                    Assert.Equal(1, wrong.Credentials.Prompts);
                }
            }
        }

        [Fact]
        public void ARedirectIsFollowedAndItsAddressKeptForTheNextRequests()
        {
            using (ClientHarness h = new ClientHarness())
            {
                // This address lacks the service path that Server.Url has. The asserts expect the
                // redirect to be followed and the effective URI to become Server.Url.
                at(h, "http://127.0.0.1:" + h.Server.Port + "/prirevia");
                Assert.Equal("10", h.Proxy.getAbout(NONE, false).versionMajor);
                Assert.Equal(h.Server.Url, h.Options.EffectiveServerUri.ToString());

                Assert.NotEmpty(h.Proxy.search("Quarterly", NONE));
                // Only one request went to the old path, which shows that the search used the kept
                // address.
                Assert.Equal(1, requests(h, "GET /prirevia op="));
            }
        }

        [Fact]
        public void HttpBasicSignInPromptsOnceSavesTheCredentialsAndSendsThem()
        {
            using (StandInServer basic = new StandInServer(basic: true))
            using (ClientHarness h = at(new ClientHarness(server: basic)))
            {
                Assert.NotNull(h.Proxy.getSettings(false, NONE));
                Assert.Equal(1, h.Credentials.Prompts);
                // Basic credentials are saved under the HTTP-BASIC key, with u and p entries.
                Hashtable saved = h.Options.getCredentials("HTTP-BASIC", false);
                Assert.Equal("alice", saved["u"]);
                Assert.Equal("alice123", saved["p"]);

                Assert.NotEmpty(h.Proxy.search("Quarterly", NONE));
                // Still one prompt after a second call, so the saved credentials were sent without
                // asking again.
                Assert.Equal(1, h.Credentials.Prompts);
            }
        }

        [Fact]
        public void NtlmSignInPromptsSavesTheCredentialsAndSignsInTheUserTheyName()
        {
            using (StandInServer windows = new StandInServer(ntlm: true))
            using (ClientHarness h = at(new ClientHarness(server: windows)))
            {
                Assert.NotNull(h.Proxy.getSettings(false, NONE));
                Assert.Equal(1, h.Credentials.Prompts);
                // The NTLM credentials are saved, and the session cookie's user name shows which
                // user the server signed in.
                Assert.Equal("alice", h.Options.getCredentials("HTTP-NTLM", false)["u"]);
                Assert.Equal("alice", h.Options.getSessionCookieProperty(CMSessionCookie_Fields.USER_NAME));

                Assert.NotEmpty(h.Proxy.search("Quarterly", NONE));
                Assert.Equal(1, h.Credentials.Prompts);

                // a user users.txt does not hold is asked again, until the retries run out
                using (ClientHarness stranger = at(new ClientHarness("mallory", "mallory123", windows)))
                {
                    // More than one prompt shows the proxy asks again before giving up with 1103.
                    Assert.Equal(1103, Assert.Throws<CMException>(() => stranger.Proxy.getSettings(false, NONE)).ErrorCode);
                    Assert.True(stranger.Credentials.Prompts > 1);
                }
            }
        }

        [Fact]
        public void AWrongServicePathAsksForTheServerAddressAndRetriesThere()
        {
            using (ClientHarness h = new ClientHarness())
            {
                // A wrong service path on the right port. The asserts expect the options to end at
                // Server.Url, with only one request made to the wrong path.
                at(h, "http://127.0.0.1:" + h.Server.Port + "/prirevia/mobil");
                Assert.Equal("10", h.Proxy.getAbout(NONE, false).versionMajor);
                Assert.Equal(h.Server.Url, h.Options.getServerUrl());
                Assert.Equal(1, requests(h, "GET /prirevia/mobil op="));
            }
        }

        [Fact]
        public void ForbiddenSoapFaultsUnsupportedSignInAndUnknownAnswersFail()
        {
            using (ClientHarness h = new ClientHarness())
            using (Listener server = new Listener())
            {
                at(h, server.Url);
                // A 403 with an HTML body gives the dedicated forbidden code.
                Assert.Equal(CMException.ERROR_HTTP_403_FORBIDDEN, server.refuse(h, 403, "text/html", "<html>no</html>").ErrorCode);

                // A SOAP fault: the error carries the faultstring in its message and the faultcode
                // in Details.
                CMException e = server.refuse(h, 500, "text/xml", "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\">"
                    + "<SOAP-ENV:Body><SOAP-ENV:Fault><faultcode>SOAP-ENV:Server</faultcode><faultstring>service down</faultstring>"
                    + "</SOAP-ENV:Fault></SOAP-ENV:Body></SOAP-ENV:Envelope>");
                Assert.Equal(1162, e.ErrorCode);
                Assert.Contains("service down", e.Message);
                Assert.Equal("SOAP-ENV:Server", e.Details);

                // A 401 that offers only Digest, and the expected error names that scheme.
                server.Authenticate = "Digest realm=\"r\"";
                e = server.refuse(h, 401, "text/plain", "");
                Assert.Equal(CMErrors.SERVER_UNSUPPORTED_AUTHENTICATION, e.ErrorCode);
                Assert.Contains("Digest", e.Message);

                // Cleared so the last answer has no authenticate header, leaving a plain-text 500
                // body with nothing the proxy recognizes.
                server.Authenticate = null;
                Assert.Equal(1157, server.refuse(h, 500, "text/plain", "oops").ErrorCode);
            }
        }

        /// <summary>A server on 127.0.0.1 that gives each request the one answer it is set to</summary>
        private sealed class Listener : IDisposable
        {
            private HttpListener listener = new HttpListener();
            /// <summary>
            /// Set by refuse on the test thread and read by serve for the next request. refuse sets
            /// them before it makes the request.
            /// </summary>
            private int status;
            private string contentType, body;
            public string Authenticate;
            public readonly string Url;

            public Listener()
            {
                // Binding to port 0 lets the system pick a free port. The port is then released
                // and handed to HttpListener, whose prefix needs a concrete port.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint) probe.LocalEndpoint).Port;
                probe.Stop();
                Url = "http://127.0.0.1:" + port + "/prirevia/mobile";
                // The prefix covers every path on the port, so the request to Url's service path
                // gets the set answer too.
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // A background thread, so a GetContext that is still waiting does not keep the
                // process alive.
                new Thread(serve) { IsBackground = true }.Start();
            }

            /// <summary>The error the proxy's about request ends with, given the answer</summary>
            public CMException refuse(ClientHarness h, int status, string contentType, string body)
            {
                this.status = status;
                this.contentType = contentType;
                this.body = body;
                // getAbout is the request that receives the set answer, and the test expects it to
                // throw.
                return Assert.Throws<CMException>(() => h.Proxy.getAbout(NONE, false));
            }

            /// <summary>
            /// Answers requests one at a time with the current settings. The loop ends without a
            /// report when GetContext throws after the listener is closed.
            /// </summary>
            private void serve()
            {
                try
                {
                    while (true)
                    {
                        HttpListenerResponse response = listener.GetContext().Response;
                        if (Authenticate != null)
                            response.AddHeader(CMUrlConstants.HEADER_AUTHENTICATE, Authenticate);
                        byte[] bytes = Encoding.UTF8.GetBytes(body);
                        response.StatusCode = status;
                        response.ContentType = contentType;
                        // The length is declared before the body is written, so the response
                        // carries a Content-Length header.
                        response.ContentLength64 = bytes.Length;
                        response.OutputStream.Write(bytes, 0, bytes.Length);
                        // Closing the output stream completes the response.
                        response.OutputStream.Close();
                    }
                }
                catch (Exception)
                {
                }
            }

            public void Dispose()
            {
                // Closing the listener makes the waiting GetContext throw, which ends serve.
                listener.Close();
            }
        }
    }
}

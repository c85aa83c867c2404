/*
 * Runs the web control panel end to end over loopback HTTP. A class fixture starts the singleton
 * service once, with a password, a free port and a temporary data folder, and each test sends real
 * requests to it. SendAsync is the common path and carries the session as a hand-written cookie
 * that LoginAsync extracts. RawGet writes bytes on a raw socket when a path must reach the server
 * unaltered. Tests share the one running service, so the bind-failure test restarts it on the
 * fixture port before it ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServerManagerTool.Lib.WebControl;
using Xunit;

namespace ServerManagerTool.Tests
{
    /// <summary>
    /// The web panel as the program starts it, with the data folder in a temporary folder.
    /// </summary>
    [Collection("Config")]
    public class WebControlServiceTests : IClassFixture<WebControlServiceTests.Panel>
    {
        /// <summary>
        /// Built once before the first test of the class and disposed after the last, so every test
        /// sees the same listener, port and data folder.
        /// </summary>
        public sealed class Panel : IDisposable
        {
            /// <summary>
            /// Captured at construction so Dispose can give the global config back its former data
            /// folder.
            /// </summary>
            private readonly string _oldDataDir = Config.Default.DataDir;

            /// <summary>
            /// A new folder under the temp path on each run, so saved settings from other runs
            /// never mix in; Dispose deletes it recursively.
            /// </summary>
            public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "smt-web-" + Guid.NewGuid().ToString("N"));
            /// <summary>
            /// Placed in the Web folder beside the test binaries, where the static-file test
            /// fetches it; the random name keeps it from clashing with real files.
            /// </summary>
            public string StaticFile { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Web", "test-" + Guid.NewGuid().ToString("N") + ".txt");
            public int Port { get; } = FreePort();

            public Panel()
            {
                // Set before ApplySettingsAsync so the settings file is written into the temporary
                // folder.
                Config.Default.DataDir = DataDir;
                Directory.CreateDirectory(Path.GetDirectoryName(StaticFile));
                File.WriteAllText(StaticFile, "static body");
                // Blocks on the async call because a constructor cannot await; the fixture is
                // ready only after the call finishes.
                WebControlService.Instance.ApplySettingsAsync(new WebControlSettings { Enabled = true, Port = Port, Password = "secret" }).GetAwaiter().GetResult();
            }

            public void Dispose()
            {
                // Disables the panel on the same port before the folder it saved into is removed.
                WebControlService.Instance.ApplySettingsAsync(new WebControlSettings { Enabled = false, Port = Port }).GetAwaiter().GetResult();
                Config.Default.DataDir = _oldDataDir;
                File.Delete(StaticFile);
                Directory.Delete(DataDir, true);
            }
        }

        private readonly Panel _panel;

        public WebControlServiceTests(Panel panel)
        {
            _panel = panel;
        }

        /// <summary>
        /// Binds port 0 so the OS picks an unused loopback port, reads that port back, then
        /// releases it for the caller to bind.
        /// </summary>
        internal static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task<(HttpStatusCode Status, string Body, HttpResponseMessage Response)> SendAsync(HttpMethod method, string path, string session = null, object body = null)
        {
            // Cookies are off so no session carries over between calls; a request is anonymous
            // unless a session is passed in.
            using (var client = new HttpClient(new HttpClientHandler { UseCookies = false }))
            {
                var request = new HttpRequestMessage(method, "http://127.0.0.1:" + _panel.Port + path);
                if (session != null)
                {
                    request.Headers.Add("Cookie", "asm_web_session=" + session);
                }
                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                }
                var response = await client.SendAsync(request);
                // The response is returned too so callers can inspect headers such as Set-Cookie.
                return (response.StatusCode, await response.Content.ReadAsStringAsync(), response);
            }
        }

        private async Task<string> LoginAsync()
        {
            var login = await SendAsync(HttpMethod.Post, "/api/login", body: new { password = "secret" });
            Assert.Equal(HttpStatusCode.OK, login.Status);
            // Picks the session cookie among the Set-Cookie headers; throws if none was sent.
            string cookie = login.Response.Headers.GetValues("Set-Cookie").First(value => value.StartsWith("asm_web_session="));
            // Keeps only the value: for "asm_web_session=abc; Path=/" the result is "abc".
            return cookie.Substring("asm_web_session=".Length).Split(';')[0];
        }

        [Fact]
        public async Task StatusTellsThatAPasswordIsNeededAndNoSessionIsOpen()
        {
            var status = await SendAsync(HttpMethod.Get, "/api/status");

            Assert.Equal(HttpStatusCode.OK, status.Status);
            var json = JObject.Parse(status.Body);
            Assert.True((bool)json["requirePassword"]);
            Assert.False((bool)json["authenticated"]);
            Assert.True((bool)json["running"]);
            // The reported URL uses localhost even though the request went to 127.0.0.1.
            Assert.Equal("http://localhost:" + _panel.Port + "/", (string)json["localUrl"]);
        }

        [Fact]
        public async Task OnlyTheRightPasswordOpensASessionAndLogoutClosesIt()
        {
            var wrong = await SendAsync(HttpMethod.Post, "/api/login", body: new { password = "wrong" });
            Assert.Equal(HttpStatusCode.Unauthorized, wrong.Status);
            // A rejected login must not hand out a cookie, and the logs route stays closed to
            // anonymous calls.
            Assert.False(wrong.Response.Headers.Contains("Set-Cookie"));
            Assert.Equal(HttpStatusCode.Unauthorized, (await SendAsync(HttpMethod.Get, "/api/logs")).Status);

            string session = await LoginAsync();
            var logs = await SendAsync(HttpMethod.Get, "/api/logs", session);
            Assert.Equal(HttpStatusCode.OK, logs.Status);
            var lines = JObject.Parse(logs.Body)["logs"].Values<string>().ToList();
            // Both the rejected and the accepted attempt are in the recent log, each line ending
            // with its fixed message after whatever prefix the service adds.
            Assert.Contains(lines, line => line.EndsWith("WEB 登录失败：密码错误"));
            Assert.Contains(lines, line => line.EndsWith("WEB 登录成功"));

            Assert.Equal(HttpStatusCode.OK, (await SendAsync(HttpMethod.Post, "/api/logout", session)).Status);
            // The same session id is refused after logout, so logout ends the session on the
            // server and not only in the client.
            Assert.Equal(HttpStatusCode.Unauthorized, (await SendAsync(HttpMethod.Get, "/api/logs", session)).Status);
        }

        [Fact]
        public async Task QueuePausesOnceAndResumes()
        {
            string session = await LoginAsync();

            Assert.True((bool)JObject.Parse((await SendAsync(HttpMethod.Post, "/api/queue/pause", session)).Body)["paused"]);
            // A second pause is not an error; the reply carries a message saying the queue is
            // already paused.
            var again = JObject.Parse((await SendAsync(HttpMethod.Post, "/api/queue/pause", session)).Body);
            Assert.Equal("顺序队列已经处于暂停状态。", (string)again["message"]);
            Assert.True((bool)JObject.Parse((await SendAsync(HttpMethod.Get, "/api/queue", session)).Body)["paused"]);

            Assert.False((bool)JObject.Parse((await SendAsync(HttpMethod.Post, "/api/queue/resume", session)).Body)["paused"]);
            // Resume also clears the service's own flag, leaving the shared service unpaused for
            // the other tests.
            Assert.False(WebControlService.Instance.IsLifecycleQueuePaused);
        }

        [Fact]
        public async Task BackupSettingsAreNormalizedSavedAndReadBack()
        {
            string session = await LoginAsync();
            var saved = await SendAsync(HttpMethod.Post, "/api/player-profile-backup/settings", session,
                                        new { enabled = true, intervalMinutes = 0, retentionCount = 5, includeBak = false });
            Assert.Equal(HttpStatusCode.OK, saved.Status);

            var read = JObject.Parse((await SendAsync(HttpMethod.Get, "/api/player-profile-backup/settings", session)).Body)["settings"];
            Assert.True((bool)read["enabled"]);
            // The zero interval was sent on purpose: it comes back as 1, so the service raises it
            // when saving.
            Assert.Equal(1, (int)read["intervalMinutes"]);
            Assert.Equal(5, (int)read["retentionCount"]);
            Assert.False((bool)read["includeBak"]);
        }

        [Fact]
        public void AppliedSettingsAreKeptInWebControlJson()
        {
            // The fixture's ApplySettingsAsync wrote this file under the temporary data folder;
            // the password is kept as given.
            string file = Path.Combine(_panel.DataDir, "WebControl", "webcontrol.json");
            var kept = JsonConvert.DeserializeObject<WebControlSettings>(File.ReadAllText(file, Encoding.UTF8));

            Assert.True(kept.Enabled);
            Assert.Equal(_panel.Port, kept.Port);
            Assert.Equal("secret", kept.Password);
        }

        [Fact]
        public async Task StaticFilesAreServedAndPathsWithDotDotRefused()
        {
            var file = await SendAsync(HttpMethod.Get, "/" + Path.GetFileName(_panel.StaticFile));
            Assert.Equal(HttpStatusCode.OK, file.Status);
            Assert.Equal("static body", file.Body);

            Assert.Equal(HttpStatusCode.NotFound, (await SendAsync(HttpMethod.Get, "/missing-file.txt")).Status);
            // The listener folds "/../" away, so nothing above Web is reached; a ".." left in a name is refused.
            Assert.StartsWith("HTTP/1.1 404", RawGet("/../ServerManagerTool.Tests.dll"));
            Assert.StartsWith("HTTP/1.1 400", RawGet("/web..txt"));
        }

        [Fact]
        public async Task UnknownApiRouteIs404()
        {
            // Logged in so the request gets past authentication and the 404 comes from routing
            // itself.
            string session = await LoginAsync();
            var unknown = await SendAsync(HttpMethod.Get, "/api/no-such-route", session);

            Assert.Equal(HttpStatusCode.NotFound, unknown.Status);
            Assert.False((bool)JObject.Parse(unknown.Body)["success"]);
        }

        [Fact]
        public async Task AStartAtLaunchThatCannotBindItsPortIsLogged()
        {
            // A free port, then occupied by a plain listener on all interfaces so the panel cannot
            // bind it.
            int port = FreePort();
            var taken = new TcpListener(IPAddress.Any, port);
            taken.Start();
            try
            {
                // Applying settings reports the bind failure by throwing.
                await Assert.ThrowsAnyAsync<Exception>(() => WebControlService.Instance.ApplySettingsAsync(new WebControlSettings { Enabled = true, Port = port, Password = "secret" }));
                // The launch path reports it only in the log, and possibly after a delay.
                WebControlService.Instance.Initialize();
                // Polls up to 50 times at 100 ms, about five seconds, for the failure line before
                // asserting.
                for (int wait = 0; wait < 50 && !WebControlService.Instance.GetRecentLogs().Any(line => line.Contains("WEB 服务启动失败")); wait++)
                {
                    await Task.Delay(100);
                }
                Assert.Contains(WebControlService.Instance.GetRecentLogs(), line => line.Contains("WEB 服务启动失败"));
            }
            finally
            {
                taken.Stop();
                // Shuts down and reapplies the fixture settings so later tests find the panel on
                // its port again.
                await WebControlService.Instance.ShutdownAsync();
                await WebControlService.Instance.ApplySettingsAsync(new WebControlSettings { Enabled = true, Port = _panel.Port, Password = "secret" });
            }
        }

        /// <summary>
        /// Sends the path as written (HTTP clients fold ".." away) and returns the status line.
        /// </summary>
        private string RawGet(string path)
        {
            // A bare TCP connection, so the path bytes reach the listener exactly as written.
            using (var client = new TcpClient("127.0.0.1", _panel.Port))
            using (var stream = client.GetStream())
            {
                // Connection: close lets the server end the exchange after one response.
                byte[] request = Encoding.ASCII.GetBytes("GET " + path + " HTTP/1.1\r\nHost: 127.0.0.1\r\nConnection: close\r\n\r\n");
                stream.Write(request, 0, request.Length);
                using (var reader = new StreamReader(stream))
                {
                    // Only the status line is read, such as one starting with "HTTP/1.1 404".
                    return reader.ReadLine();
                }
            }
        }
    }
}

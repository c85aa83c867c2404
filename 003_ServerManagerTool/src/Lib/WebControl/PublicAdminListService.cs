/*
 * Serves each server profile's admin list as plain text over HTTP on the loopback address, through
 * one shared HttpListener. Initialize starts the listener and blocks until startup is done; a
 * background loop accepts requests and hands each one to its own task. That task routes GET or
 * HEAD on /public/adminList/{key} and reads the matching profile's admin entries on the WPF
 * dispatcher. The listener, its cancellation source and the loop task are swapped as one set under
 * a lock, and a semaphore keeps start and shutdown from interleaving.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ServerManagerTool.Lib.WebControl
{
    internal static class PlayerIdNormalizer
    {
        /// <summary>
        /// Null or whitespace gives an empty string; otherwise a case-insensitive EOS_ prefix is
        /// dropped and the rest is lowercased, so " EOS_ABC " becomes "abc".
        /// </summary>
        public static string Normalize(string playerId)
        {
            string normalized = (playerId ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(normalized))
            {
                return string.Empty;
            }

            if (normalized.StartsWith("EOS_", StringComparison.OrdinalIgnoreCase))
            {
                normalized = normalized.Substring(4);
            }

            // Trimmed again because text after the prefix can start with spaces, as in "EOS_ x"
            // giving "x".
            return normalized.Trim().ToLowerInvariant();
        }
    }

    public sealed class PublicAdminListService
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The constructor is private, so this is the only instance.
        /// </summary>
        public static PublicAdminListService Instance { get; } = new PublicAdminListService();

        public const int Port = 4321;
        public const string LoopbackHost = "127.0.0.1";

        private HttpListener _listener;
        private CancellationTokenSource _listenerCancellationSource;
        private Task _listenerTask;

        /// <summary>
        /// _sync guards the three listener fields, while _listenerGate is a one-slot semaphore that
        /// can be awaited, so start and stop run one at a time.
        /// </summary>
        private readonly object _sync = new object();
        private readonly SemaphoreSlim _listenerGate = new SemaphoreSlim(1,1);

        private sealed class AdminListResponse
        {
            /// <summary>
            /// One shared instance is returned for every miss, so callers must not change its
            /// properties.
            /// </summary>
            public static AdminListResponse NotFound { get; } = new AdminListResponse() { Found = false, Content = string.Empty };
            public bool Found { get; set; }
            public string Content { get; set; }
        }

        private PublicAdminListService()
        {
        }

        public bool IsRunning
        {
            get
            {
                lock (_sync)
                {
                    return _listener != null && _listener.IsListening;
                }
            }
        }

        /// <summary>
        /// Bind failures are logged inside StartAsync and not thrown, so IsRunning stays false
        /// after a failed start.
        /// </summary>
        public void Initialize()
        {
            if (IsRunning)
            {
                return;
            }

            StartAsync().GetAwaiter().GetResult();
        }

        public async Task ShutdownAsync()
        {
            await _listenerGate.WaitAsync();
            try
            {
                await StopListenerCoreAsync();
            }
            finally
            {
                _listenerGate.Release();
            }
        }

        /// <summary>
        /// The URL carries no scheme, and its last segment is the same key that
        /// GetAdminListContentAsync matches against.
        /// </summary>
        public string BuildAdminListUrl(ServerProfile profile)
        {
            return $"{LoopbackHost}:{Port}/public/adminList/{GetProfileRouteKey(profile)}";
        }

        private async Task StartAsync()
        {
            await _listenerGate.WaitAsync();
            try
            {
                // Checked again inside the gate because another caller may have finished a start
                // between Initialize's check and this point.
                if (IsRunning)
                {
                    return;
                }

                // Clears any earlier listener that has stopped listening but still sits in the
                // fields.
                await StopListenerCoreAsync();

                HttpListener listener = new HttpListener();
                listener.Prefixes.Add($@"http://{LoopbackHost}:{Port}/");
                listener.Start();

                CancellationTokenSource cancellationSource = new CancellationTokenSource();
                Task listenerTask = Task.Run(() => ListenLoopAsync(listener, cancellationSource.Token));

                // The fields are set only after Start succeeded, so a failed bind leaves them
                // null.
                lock (_sync)
                {
                    _listener = listener;
                    _listenerCancellationSource = cancellationSource;
                    _listenerTask = listenerTask;
                }
            }
            catch (HttpListenerException ex)
            {
                Logger.Warn(ex, $"{nameof(PublicAdminListService)} failed to bind to http://{LoopbackHost}:{Port}/");
            }
            finally
            {
                _listenerGate.Release();
            }
        }

        /// <summary>
        /// Callers must hold _listenerGate. Setting the fields to null first makes IsRunning report
        /// false right away. Cancelling alone cannot wake GetContextAsync, which takes no token, so
        /// Stop and Close make it throw and end the loop; the loop is awaited before its token
        /// source is disposed.
        /// </summary>
        private async Task StopListenerCoreAsync()
        {
            HttpListener listener;
            CancellationTokenSource cancellationSource;
            Task listenerTask;
            lock (_sync)
            {
                listener = _listener;
                cancellationSource = _listenerCancellationSource;
                listenerTask = _listenerTask;

                _listener = null;
                _listenerCancellationSource = null;
                _listenerTask = null;
            }

            try
            {
                cancellationSource?.Cancel();
            }
            catch
            {
            }

            try
            {
                listener?.Stop();
                listener?.Close();
            }
            catch
            {
            }

            if (listenerTask != null)
            {
                try
                {
                    await listenerTask;
                }
                catch
                {
                }
            }

            cancellationSource?.Dispose();
        }

        private async Task ListenLoopAsync(HttpListener listener, CancellationToken token)
        {
            // The token is only checked between requests; the usual exit is an exception from
            // GetContextAsync once the listener is stopped.
            while (!token.IsCancellationRequested)
            {
                HttpListenerContext context = null;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (HttpListenerException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }

                // Each request runs without being awaited, so handlers already started keep
                // running after shutdown; the token only stops new ones from being scheduled.
                _ = Task.Run(() => HandleContextSafeAsync(context), token);
            }
        }

        /// <summary>
        /// Any handler exception becomes a 500 with a short text body, and the finally block closes
        /// the response in every case so the client is not left waiting.
        /// </summary>
        private async Task HandleContextSafeAsync(HttpListenerContext context)
        {
            try
            {
                await HandleContextAsync(context);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "PublicAdminListService failed handling request.");
                if (context?.Response != null)
                {
                    context.Response.StatusCode = 500;
                    byte[] bytes = Encoding.UTF8.GetBytes("Internal Server Error");
                    context.Response.ContentType = "text/plain; charset=utf-8";
                    context.Response.ContentLength64 = bytes.Length;
                    await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                }
            }
            finally
            {
                try
                {
                    context?.Response?.OutputStream?.Close();
                    context?.Response?.Close();
                }
                catch
                {
                }
            }
        }

        private async Task HandleContextAsync(HttpListenerContext context)
        {
            if (context == null)
            {
                return;
            }

            if (!string.Equals(context.Request.HttpMethod, "GET", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(context.Request.HttpMethod, "HEAD", StringComparison.OrdinalIgnoreCase))
            {
                // The response body stays empty; only the status is sent when the finally block
                // closes it.
                context.Response.StatusCode = 405;
                return;
            }

            // "/public/adminList/3/" trims to "public/adminList/3" and splits into three segments;
            // any other count or prefix gets 404.
            string path = context.Request.Url?.AbsolutePath?.Trim('/') ?? string.Empty;
            string[] segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            bool isAdminListRoute = segments.Length == 3 &&
                                    string.Equals(segments[0], "public", StringComparison.OrdinalIgnoreCase) &&
                                    string.Equals(segments[1], "adminList", StringComparison.OrdinalIgnoreCase);

            if (!isAdminListRoute)
            {
                context.Response.StatusCode = 404;
                return;
            }

            AdminListResponse response = await GetAdminListContentAsync(segments[2]);
            if (!response.Found)
            {
                context.Response.StatusCode = 404;
                return;
            }

            // A HEAD request gets the same status and Content-Length as GET but no body is
            // written.
            byte[] bytes = Encoding.UTF8.GetBytes(response.Content ?? string.Empty);
            context.Response.StatusCode = 200;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            if (!string.Equals(context.Request.HttpMethod, "HEAD", StringComparison.OrdinalIgnoreCase))
            {
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
            }
        }

        private async Task<AdminListResponse> GetAdminListContentAsync(string routeKey)
        {
            if (string.IsNullOrWhiteSpace(routeKey))
            {
                return AdminListResponse.NotFound;
            }

            // With no WPF application there is no dispatcher, so every lookup reports not found.
            System.Windows.Threading.Dispatcher dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                return AdminListResponse.NotFound;
            }

            // The server list is read on the dispatcher thread, and the request task waits for
            // that work to finish.
            return await dispatcher.InvokeAsync(() =>
            {
                Server server = ServerManager.Instance.Servers
                    .FirstOrDefault(item => string.Equals(GetProfileRouteKey(item?.Profile), routeKey, StringComparison.OrdinalIgnoreCase));

                if (server?.Profile == null)
                {
                    return AdminListResponse.NotFound;
                }

                // Blank entries are dropped. For ["a","b"] the content is "a", newline, "b",
                // newline; an empty list still counts as found and returns an empty 200 body.
                string[] admins = server.Profile.ServerFilesAdmins?.ToEnumerable()
                    .Where(item => !string.IsNullOrWhiteSpace(item))
                    .ToArray() ?? Array.Empty<string>();
                string content = string.Join(Environment.NewLine, admins);
                if (admins.Length > 0)
                {
                    content += Environment.NewLine;
                }

                return new AdminListResponse()
                {
                    Found = true,
                    Content = content,
                };
            });
        }

        /// <summary>
        /// A null profile or a Sequence of zero or less maps to "1", so such profiles share key "1"
        /// with sequence 1, and the lookup's FirstOrDefault picks the first of them in list order.
        /// </summary>
        private static string GetProfileRouteKey(ServerProfile profile)
        {
            int sequence = profile?.Sequence ?? 1;
            if (sequence <= 0)
            {
                sequence = 1;
            }

            return sequence.ToString();
        }
    }
}

/*
 * Runs an embedded HTTP control panel for the managed game servers. One HttpListener serves static
 * files from the Web folder and a JSON API under /api, and most API routes need a cookie session
 * when a password is set. API handlers read server state through the WPF dispatcher and query
 * online players over RCON. Start, stop, update, restart and RCON requests become jobs in a
 * sequential queue that can be paused and resumed. Two timers work alongside the listener: one
 * enqueues daily restarts from saved schedules, the other copies changed player profile files into
 * a retained backup tree. Settings load lazily once, are guarded by _sync and are written back to
 * webcontrol.json whenever they change.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using NLog;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QueryMaster;
using ServerManagerTool.Common.Enums;
using ServerManagerTool.Common.Lib;
using ServerManagerTool.Common.Utils;
using ServerManagerTool.Enums;

namespace ServerManagerTool.Lib.WebControl
{
    /// <summary>
    /// Process-wide singleton reached through Instance. Its mutable state is split between fields
    /// guarded by the _sync lock (settings, listener fields, job list, pause flag) and concurrent
    /// collections (logs, caches, sessions) that are used without that lock.
    /// </summary>
    public sealed class WebControlService
    {
        /// <summary>
        /// Built eagerly when the type initializes; the private constructor does no I/O, so loading
        /// settings is deferred to EnsureInitialized on first use.
        /// </summary>
        public static WebControlService Instance { get; } = new WebControlService();

        /// <summary>
        /// Stored under the data directory in a WebControl subfolder, as resolved by
        /// GetConfigFilePath.
        /// </summary>
        private const string ConfigFileName = "webcontrol.json";
        /// <summary>
        /// Cookie that carries the session token; its value is the key looked up in _sessions by
        /// IsAuthenticated and removed by HandleLogout.
        /// </summary>
        private const string SessionCookieName = "asm_web_session";
        /// <summary>
        /// Sessions slide: every successful IsAuthenticated check resets expiry to 12 hours from
        /// that moment, not from login time.
        /// </summary>
        private const int SessionTimeoutHours = 12;
        /// <summary>
        /// Cap for the in-memory log buffer trimmed by AddLog and for GetRecentLogs. ReadGeoQuery
        /// also uses this value as the upper bound for geo page size.
        /// </summary>
        private const int MaxServiceLogEntries = 500;
        /// <summary>
        /// Trim threshold for _lifecycleJobs. Only finished jobs are removed, so the list can stay
        /// above 40 while more than that many are still queued or running.
        /// </summary>
        private const int MaxLifecycleJobHistory = 40;
        /// <summary>
        /// Used when a batch request body omits DelaySeconds; EnqueueLifecycleJobAsync later clamps
        /// any value into 0..300 seconds.
        /// </summary>
        private const int DefaultBatchDelaySeconds = 15;
        /// <summary>
        /// Granularity of pause handling: a paused queue is polled at this rate, and inter-item
        /// delays are cut into slices of this length so a pause takes effect within about a quarter
        /// second.
        /// </summary>
        private static readonly TimeSpan LifecyclePausePollInterval = TimeSpan.FromMilliseconds(250);
        /// <summary>
        /// RCON listplayers results are reused for 8 seconds per profile, so repeated dashboard
        /// polls within that window do not open a new RCON connection each time.
        /// </summary>
        private static readonly TimeSpan OnlinePlayerCacheLifetime = TimeSpan.FromSeconds(8);
        /// <summary>
        /// Player profile file listings are reused for 60 seconds per profile and save directory
        /// unless the request passes refresh=true.
        /// </summary>
        private static readonly TimeSpan PlayerProfileListCacheLifetime = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Splits a listplayers line into index, name and id. Because the name group is greedy, it
        /// takes everything up to the last comma: "1. A, B, id1" gives name "A, B" and id "id1".
        /// </summary>
        private static readonly Regex ListPlayersLineRegex = new Regex(@"^(?<index>\d+)\.\s*(?<playerName>.*),\s*(?<playerId>.+)$", RegexOptions.Compiled);
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Serializer settings for every HTTP JSON response: camelCase names and null properties
        /// omitted. The settings file and backup metadata are written with JsonConvert defaults
        /// instead, so they keep PascalCase names.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };

        /// <summary>
        /// The listener, its cancellation source and its accept-loop task describe one running
        /// instance; StartAsync and StopListenerCoreAsync set or clear all three together under
        /// _sync.
        /// </summary>
        private HttpListener _listener;
        private CancellationTokenSource _listenerCancellationSource;
        private Task _listenerTask;
        /// <summary>
        /// Both timers are created once in Initialize and are detached and disposed in
        /// ShutdownAsync.
        /// </summary>
        private Timer _scheduleTimer;
        private Timer _playerProfileBackupTimer;
        /// <summary>
        /// Authoritative settings object. Readers get a clone through GetSettings; writers change
        /// it under _sync and then call SaveSettingsLocked while still holding the lock.
        /// </summary>
        private WebControlSettings _settings;
        private bool _initialized;
        /// <summary>
        /// True when binding to all interfaces failed and TryCreateListener fell back to localhost
        /// prefixes; reset to false whenever the listener stops.
        /// </summary>
        private bool _isLocalOnly;
        /// <summary>
        /// Read by the queue worker before each job, before each item and during delay slices; set
        /// and cleared by the pause and resume API calls.
        /// </summary>
        private bool _lifecycleQueuePaused;
        /// <summary>
        /// Guards _settings, the listener fields, _isLocalOnly, _lifecycleQueuePaused,
        /// _lifecycleJobs and _nextLifecycleJobId.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Serializes StartAsync and StopAsync so that a stop and a restart cannot interleave their
        /// teardown and binding steps.
        /// </summary>
        private readonly SemaphoreSlim _listenerGate = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Taken with a zero timeout: a schedule tick that finds the previous check still running
        /// is dropped instead of waiting behind it.
        /// </summary>
        private readonly SemaphoreSlim _scheduleGate = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Same zero-timeout pattern as _scheduleGate, so overlapping backup ticks are dropped
        /// rather than stacked.
        /// </summary>
        private readonly SemaphoreSlim _playerProfileBackupGate = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Each enqueued job is posted here as one delegate, and that delegate blocks until
        /// ProcessLifecycleJobAsync has finished the whole job.
        /// </summary>
        private readonly ActionQueue _lifecycleQueue = new ActionQueue();
        /// <summary>
        /// Log lines in arrival order; the newest entry is at the tail and AddLog trims from the
        /// head.
        /// </summary>
        private readonly ConcurrentQueue<string> _serviceLogs = new ConcurrentQueue<string>();
        /// <summary>
        /// Per-profile RCON player results, keyed case-insensitively by profile ID and invalidated
        /// around lifecycle actions and RCON commands.
        /// </summary>
        private readonly ConcurrentDictionary<string, CachedOnlinePlayerSnapshot> _onlinePlayerCache = new ConcurrentDictionary<string, CachedOnlinePlayerSnapshot>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keyed by "profileId|saveDirectory", so a profile whose save path changes gets a fresh
        /// cache entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, CachedPlayerProfileListSnapshot> _playerProfileListCache = new ConcurrentDictionary<string, CachedPlayerProfileListSnapshot>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps session token to UTC expiry. Expired entries are removed when they are next
        /// presented or on logout; others stay in memory for the life of the process.
        /// </summary>
        private readonly ConcurrentDictionary<string, DateTime> _sessions = new ConcurrentDictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds both live jobs and finished history; every access goes through _sync.
        /// </summary>
        private readonly List<LifecycleJobSnapshot> _lifecycleJobs = new List<LifecycleJobSnapshot>();
        /// <summary>
        /// MinValue means no backup has run yet in this process, so the first enabled tick backs up
        /// immediately without waiting for the interval.
        /// </summary>
        private DateTime _lastPlayerProfileBackupUtc = DateTime.MinValue;
        /// <summary>
        /// Latched to true by TryGetGeoTracker on the first failure to obtain the tracker; nothing
        /// in this class clears it again.
        /// </summary>
        private bool _geoTrackerUnavailable;
        /// <summary>
        /// Full exception text from that failure, returned as "details" in every 503 geo response.
        /// </summary>
        private string _geoTrackerInitializationError = string.Empty;
        /// <summary>
        /// Incremented under _sync; job IDs start at 1 and are not reused within a process run.
        /// </summary>
        private int _nextLifecycleJobId = 1;

        /// <summary>
        /// Private so that Instance is the only way to reach the service.
        /// </summary>
        private WebControlService()
        {
        }

        /// <summary>
        /// Reports HttpListener.IsListening; this is false between a stop and the next successful
        /// start, including when StartAsync returned early because the panel is disabled.
        /// </summary>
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

        public bool IsLocalOnly
        {
            get
            {
                lock (_sync)
                {
                    return _isLocalOnly;
                }
            }
        }

        public bool IsLifecycleQueuePaused
        {
            get
            {
                lock (_sync)
                {
                    return _lifecycleQueuePaused;
                }
            }
        }

        /// <summary>
        /// Startup entry point. It loads settings, initializes the geo tracker if it can be
        /// obtained, creates both timers if absent, and starts the listener when settings are
        /// enabled. Calling it again does not create duplicate timers.
        /// </summary>
        public void Initialize()
        {
            EnsureInitialized();

            // A tracker failure here latches geo features off but does not stop the rest of
            // initialization.
            var geoTracker = TryGetGeoTracker();
            geoTracker?.Initialize();

            lock (_sync)
            {
                if (_scheduleTimer == null)
                {
                    // The first schedule check runs 15 seconds after startup and then every 30
                    // seconds; the daily-time matching happens inside the callback.
                    _scheduleTimer = new Timer(
                        callback: async _ => await CheckSchedulesSafeAsync(),
                        state: null,
                        dueTime: TimeSpan.FromSeconds(15),
                        period: TimeSpan.FromSeconds(30));
                }

                if (_playerProfileBackupTimer == null)
                {
                    // Ticks every minute after a 45-second start. The configured backup interval
                    // is enforced inside the callback, so with a 30-minute interval a backup runs
                    // on the first tick at least 30 minutes after the previous one.
                    _playerProfileBackupTimer = new Timer(
                        callback: async state => await BackupPlayerProfilesSafeAsync(),
                        state: null,
                        dueTime: TimeSpan.FromSeconds(45),
                        period: TimeSpan.FromSeconds(60));
                }
            }

            var settings = GetSettings();
            // Reads the cloned settings that EnsureInitialized just loaded from disk or defaults.
            if (settings.Enabled)
            {
                // Startup is not awaited; the OnlyOnFaulted continuation logs and records the
                // innermost error so Initialize returns without throwing if the port cannot be
                // bound.
                StartAsync().ContinueWith(task =>
                {
                    Logger.Error(task.Exception, "Failed to start WEB control service.");
                    AddLog("WEB 服务启动失败：" + GetRootExceptionMessage(task.Exception));
                }, TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        /// <summary>
        /// Teardown order: detach and dispose the timers, stop the listener, then shut down the geo
        /// tracker if it is available. A timer callback that was already running when Dispose is
        /// called may still complete afterwards.
        /// </summary>
        public async Task ShutdownAsync()
        {
            Timer timer;
            Timer playerProfileBackupTimer;
            // The timer fields are swapped to null under the lock and disposed outside it, so
            // disposal never runs while _sync is held.
            lock (_sync)
            {
                timer = _scheduleTimer;
                _scheduleTimer = null;
                playerProfileBackupTimer = _playerProfileBackupTimer;
                _playerProfileBackupTimer = null;
            }

            timer?.Dispose();
            playerProfileBackupTimer?.Dispose();
            await StopAsync();
            var geoTracker = TryGetGeoTracker();
            if (geoTracker != null)
            {
                await geoTracker.ShutdownAsync();
            }
        }

        /// <summary>
        /// Returns a clone, so callers may change the result freely without touching shared state;
        /// use ApplySettingsAsync or the dedicated update methods to persist changes.
        /// </summary>
        public WebControlSettings GetSettings()
        {
            EnsureInitialized();
            lock (_sync)
            {
                // The null-coalescing fallback only matters before initialization completes; after
                // EnsureInitialized, _settings holds the loaded or default object.
                return (_settings ?? new WebControlSettings()).Clone();
            }
        }

        /// <summary>
        /// Replaces all settings, saves them, then starts or stops the listener to match the
        /// Enabled flag. Settings are persisted before the listener change, so a failed start still
        /// leaves the new settings saved.
        /// </summary>
        public async Task ApplySettingsAsync(WebControlSettings settings)
        {
            EnsureInitialized();

            // Cloned before Normalize so the caller's object is not changed; a null argument
            // becomes defaults.
            WebControlSettings normalized = settings?.Clone() ?? new WebControlSettings();
            normalized.Normalize();

            lock (_sync)
            {
                _settings = normalized.Clone();
                // Rebuilds the schedule list from per-item clones and replaces a null list with an
                // empty one, so the stored settings do not share schedule objects with the
                // normalized copy.
                _settings.RestartSchedules = _settings.RestartSchedules?.Select(item => item.Clone()).ToList() ?? new List<WebControlRestartSchedule>();
                SaveSettingsLocked();
            }

            if (normalized.Enabled)
            {
                await StartAsync();
            }
            else
            {
                await StopAsync();
            }
        }

        /// <summary>
        /// Creates or updates one profile's daily restart entry directly inside _settings under the
        /// lock, normalizes it, and saves to disk. The async signature exists for the API caller;
        /// nothing inside waits.
        /// </summary>
        public async Task UpdateRestartScheduleAsync(string profileId, bool enabled, string dailyTime)
        {
            if (string.IsNullOrWhiteSpace(profileId))
            {
                throw new ArgumentException("ProfileId is required.", nameof(profileId));
            }

            EnsureInitialized();

            lock (_sync)
            {
                var settings = _settings ?? new WebControlSettings();
                // Profile IDs are matched case-insensitively, so "Abc" and "abc" update the same
                // schedule entry.
                var schedule = settings.RestartSchedules.FirstOrDefault(item => string.Equals(item.ProfileId, profileId, StringComparison.OrdinalIgnoreCase));
                if (schedule == null)
                {
                    schedule = new WebControlRestartSchedule { ProfileId = profileId };
                    settings.RestartSchedules.Add(schedule);
                }

                schedule.Enabled = enabled;
                // Null becomes an empty string before the schedule's Normalize runs on it.
                schedule.DailyTime = dailyTime?.Trim() ?? string.Empty;
                schedule.Normalize();

                // The whole settings object is re-normalized after the edit so any list-level
                // rules apply to the new or changed entry.
                settings.Normalize();
                _settings = settings;
                SaveSettingsLocked();
            }

            // The log shows the raw dailyTime argument, not the trimmed and normalized value that
            // was stored.
            AddLog($"已更新定时重启设置：{profileId} => {(enabled ? dailyTime : "禁用")}");

            await Task.CompletedTask;
        }

        public string GetLocalPanelUrl()
        {
            var settings = GetSettings();
            // Always a localhost URL, whether or not the listener is bound to all interfaces.
            return $"http://localhost:{settings.Port}/";
        }

        public string GetSuggestedRemoteUrl()
        {
            var settings = GetSettings();
            // The host comes from configuration or DNS; nothing checks that the listener is
            // actually reachable on that address.
            var address = GetBestBindableAddress();
            return $"http://{address}:{settings.Port}/";
        }

        public IReadOnlyList<string> GetRecentLogs(int maxEntries = 200)
        {
            // Clamps the request into 1..500: 0 becomes 1 and 1000 becomes 500.
            maxEntries = Math.Max(1, Math.Min(maxEntries, MaxServiceLogEntries));
            // Enumerating the concurrent queue takes a snapshot. Reverse, Take, Reverse keeps the
            // newest N entries in their original order: with five entries and N=2, the last two
            // are returned oldest first.
            return _serviceLogs.Reverse().Take(maxEntries).Reverse().ToList();
        }

        /// <summary>
        /// Binds a fresh listener, replacing any running one. When settings are disabled it returns
        /// without touching a listener that is already running.
        /// </summary>
        public async Task StartAsync()
        {
            EnsureInitialized();

            // Held across stop and rebind so a concurrent StopAsync or StartAsync waits for this
            // whole sequence to finish.
            await _listenerGate.WaitAsync();
            try
            {
                var settings = GetSettings();
                if (!settings.Enabled)
                {
                    return;
                }

                // Stops the previous instance without a "stopped" log entry, because this is a
                // restart.
                await StopListenerCoreAsync(logStop: false);

                bool isLocalOnly;
                // If the localhost fallback also fails to start, the exception propagates to the
                // caller and the finally block still releases the gate.
                HttpListener listener = TryCreateListener(settings.Port, out isLocalOnly);
                var cancellationSource = new CancellationTokenSource();
                // The accept loop runs on the thread pool with the token of this run's
                // cancellation source.
                var listenerTask = Task.Run(() => ListenLoopAsync(listener, cancellationSource.Token));

                // Fields are published only after Start succeeded, so IsRunning never reports a
                // listener that failed to bind.
                lock (_sync)
                {
                    _listener = listener;
                    _listenerCancellationSource = cancellationSource;
                    _listenerTask = listenerTask;
                    _isLocalOnly = isLocalOnly;
                }

                // The message reports the localhost URL when local-only and otherwise the
                // suggested remote URL from GetSuggestedRemoteUrl.
                AddLog(isLocalOnly ? "WEB 服务已启动，仅限本机访问：" + GetLocalPanelUrl() : "WEB 服务已启动：" + GetSuggestedRemoteUrl());
            }
            finally
            {
                _listenerGate.Release();
            }
        }

        /// <summary>
        /// Public stop; goes through the same gate as StartAsync and logs the stop when a listener
        /// was running.
        /// </summary>
        public async Task StopAsync()
        {
            EnsureInitialized();

            await _listenerGate.WaitAsync();
            try
            {
                await StopListenerCoreAsync(logStop: true);
            }
            finally
            {
                _listenerGate.Release();
            }
        }

        /// <summary>
        /// Caller must hold _listenerGate. Fields are cleared under _sync first so IsRunning turns
        /// false at once. Then the token is cancelled, the listener stopped and closed so a pending
        /// GetContextAsync ends the loop, the loop task is awaited, and only then is the source
        /// disposed. Each step swallows its own errors so teardown always reaches the end.
        /// </summary>
        private async Task StopListenerCoreAsync(bool logStop)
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
                _isLocalOnly = false;
            }

            // Cancelling alone does not unblock GetContextAsync; the Stop and Close calls below
            // are what end the wait.
            if (cancellationSource != null)
            {
                try
                {
                    cancellationSource.Cancel();
                }
                catch
                {
                }
            }

            if (listener != null)
            {
                try
                {
                    listener.Stop();
                }
                catch
                {
                }

                try
                {
                    listener.Close();
                }
                catch
                {
                }
            }

            // Awaited before disposing the source, so the loop never reads a token from a disposed
            // source.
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

            // Logs only when a listener was actually running and the caller asked for it, so a
            // quiet restart leaves no stop entry.
            if (logStop && listener != null)
            {
                AddLog("WEB 服务已停止");
            }
        }

        /// <summary>
        /// Tries the "+" prefix, which accepts requests on every interface. When that throws
        /// HttpListenerException the error is logged and a localhost-only listener is used instead;
        /// other exception types and a failure of the fallback propagate to the caller.
        /// </summary>
        private HttpListener TryCreateListener(int port, out bool isLocalOnly)
        {
            // Assigned before the try so the out parameter has a value on every path.
            isLocalOnly = false;

            try
            {
                var listener = new HttpListener();
                listener.Prefixes.Add($"http://+:{port}/");
                listener.Start();
                return listener;
            }
            catch (HttpListenerException ex)
            {
                Logger.Warn(ex, $"Failed to bind WEB service to all network interfaces on port {port}. Falling back to localhost.");
                AddLog($"WEB 服务绑定全部网卡失败，已回退为仅本机访问。端口：{port}。原因：{ex.Message}");
            }

            var localOnlyListener = new HttpListener();
            localOnlyListener.Prefixes.Add($"http://localhost:{port}/");
            localOnlyListener.Prefixes.Add($"http://127.0.0.1:{port}/");
            localOnlyListener.Start();
            isLocalOnly = true;
            return localOnlyListener;
        }

        /// <summary>
        /// Accept loop. Each incoming request is handed to its own task without awaiting it, so
        /// requests are processed concurrently. The loop ends on cancellation or when stopping or
        /// closing the listener surfaces as one of the three caught exception types.
        /// </summary>
        private async Task ListenLoopAsync(HttpListener listener, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                HttpListenerContext context = null;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (HttpListenerException)
                {
                    break;
                }
                catch (InvalidOperationException)
                {
                    break;
                }

                // A null context is skipped rather than dispatched.
                if (context == null)
                {
                    continue;
                }

                // Deliberately not awaited; HandleContextSafeAsync catches its own errors, so the
                // discarded task does not carry unobserved exceptions from the handler.
                _ = Task.Run(() => HandleContextSafeAsync(context));
            }
        }

        /// <summary>
        /// Wraps request handling: any exception is logged and answered as JSON 500 with the
        /// exception message, and the finally block closes the output stream whether the handler
        /// succeeded, failed or failed again while writing the error.
        /// </summary>
        private async Task HandleContextSafeAsync(HttpListenerContext context)
        {
            try
            {
                await HandleContextAsync(context);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "WEB control request failed.");
                AddLog("WEB 请求失败：" + ex.Message);
                await WriteJsonAsync(context.Response, new { success = false, message = ex.Message }, 500);
            }
            finally
            {
                try
                {
                    context.Response.OutputStream.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Routes "/api/..." to HandleApiAsync and everything else to static files; the root path
        /// maps to index.html.
        /// </summary>
        private async Task HandleContextAsync(HttpListenerContext context)
        {
            // Leading and trailing slashes are trimmed: "/api/servers/x/start/" gives segments
            // ["api","servers","x","start"].
            string path = context.Request.Url?.AbsolutePath?.Trim('/') ?? string.Empty;
            string[] segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            if (segments.Length > 0 && string.Equals(segments[0], "api", StringComparison.OrdinalIgnoreCase))
            {
                await HandleApiAsync(context, segments);
                return;
            }

            // Non-API paths are passed unchanged to ServeStaticAsync, which rejects
            // parent-directory sequences before touching the disk.
            await ServeStaticAsync(context.Response, string.IsNullOrWhiteSpace(path) ? "index.html" : path);
        }

        /// <summary>
        /// Ordered route table where the first match wins. Status, login and logout are reachable
        /// without a session; every route after the authentication check requires one. Unmatched
        /// paths get a 404 JSON response.
        /// </summary>
        private async Task HandleApiAsync(HttpListenerContext context, string[] segments)
        {
            // Left public so the web page can decide whether to show a login form before it has a
            // session.
            if (segments.Length == 2 && string.Equals(segments[1], "status", StringComparison.OrdinalIgnoreCase))
            {
                await WriteJsonAsync(context.Response, new
                {
                    requirePassword = !string.IsNullOrWhiteSpace(GetSettings().Password),
                    authenticated = IsAuthenticated(context.Request),
                    running = IsRunning,
                    isLocalOnly = IsLocalOnly,
                    localUrl = GetLocalPanelUrl(),
                    suggestedUrl = GetSuggestedRemoteUrl()
                });
                return;
            }

            if (segments.Length == 2 && string.Equals(segments[1], "login", StringComparison.OrdinalIgnoreCase))
            {
                await HandleLoginAsync(context);
                return;
            }

            if (segments.Length == 2 && string.Equals(segments[1], "logout", StringComparison.OrdinalIgnoreCase))
            {
                HandleLogout(context.Response, context.Request);
                await WriteJsonAsync(context.Response, new { success = true });
                return;
            }

            // Authentication gate; with no password configured IsAuthenticated returns true and
            // every route below is open.
            if (!IsAuthenticated(context.Request))
            {
                await WriteJsonAsync(context.Response, new { success = false, message = "未授权，请先登录" }, 401);
                return;
            }

            if (segments.Length == 2 && string.Equals(segments[1], "servers", StringComparison.OrdinalIgnoreCase))
            {
                await WriteJsonAsync(context.Response, new
                {
                    success = true,
                    servers = await GetServerSummariesAsync()
                });
                return;
            }

            if (segments.Length == 2 && string.Equals(segments[1], "logs", StringComparison.OrdinalIgnoreCase))
            {
                await WriteJsonAsync(context.Response, new
                {
                    success = true,
                    logs = GetRecentLogs()
                });
                return;
            }

            // Any path under player-profile-backup goes to the sub-handler, which returns its own
            // 404 for unknown sub-paths.
            if (segments.Length >= 2 && string.Equals(segments[1], "player-profile-backup", StringComparison.OrdinalIgnoreCase))
            {
                await HandlePlayerProfileBackupApiAsync(context, segments);
                return;
            }

            // Two-segment "queue" returns the job list, while three-segment "queue/pause" and
            // "queue/resume" are handled further down.
            if (segments.Length == 2 && string.Equals(segments[1], "queue", StringComparison.OrdinalIgnoreCase))
            {
                await WriteJsonAsync(context.Response, new
                {
                    success = true,
                    paused = IsLifecycleQueuePaused,
                    jobs = GetLifecycleQueueSnapshot()
                });
                return;
            }

            // Every "/api/geo/..." path is handled by HandleGeoApiAsync, including unknown ones.
            if (segments.Length >= 2 && string.Equals(segments[1], "geo", StringComparison.OrdinalIgnoreCase))
            {
                await HandleGeoApiAsync(context, segments);
                return;
            }

            // An unknown queue sub-action breaks out of the switch and falls through to the final
            // 404.
            if (segments.Length == 3 && string.Equals(segments[1], "queue", StringComparison.OrdinalIgnoreCase))
            {
                switch (segments[2].ToLowerInvariant())
                {
                    case "pause":
                        await WriteJsonAsync(context.Response, PauseLifecycleQueue());
                        return;
                    case "resume":
                        await WriteJsonAsync(context.Response, ResumeLifecycleQueue());
                        return;
                }
            }

            // Checked before the generic four-segment server routes; "/api/servers/batch" has
            // exactly three segments, so it cannot collide with them.
            if (segments.Length == 3 && string.Equals(segments[1], "servers", StringComparison.OrdinalIgnoreCase) && string.Equals(segments[2], "batch", StringComparison.OrdinalIgnoreCase))
            {
                var request = await ReadJsonAsync<BatchLifecycleRequest>(context.Request);
                await WriteJsonAsync(context.Response, await EnqueueBatchLifecycleActionAsync(request));
                return;
            }

            if (segments.Length >= 4 && string.Equals(segments[1], "servers", StringComparison.OrdinalIgnoreCase))
            {
                // Profile IDs arrive URL-encoded: "/api/servers/My%20Server/start" targets "My
                // Server".
                string profileId = Uri.UnescapeDataString(segments[2]);
                // Actions are lower-cased; any segments after the fourth are ignored except by the
                // player-profile-backups handler, which inspects the fifth.
                string action = segments[3].ToLowerInvariant();

                switch (action)
                {
                    // Single-server start, stop and update go through the same queue as batch jobs
                    // with zero delay, so they wait behind any job already running.
                    case "start":
                        await WriteJsonAsync(context.Response, await EnqueueSingleLifecycleActionAsync(profileId, WebLifecycleAction.Start));
                        return;
                    case "stop":
                        await WriteJsonAsync(context.Response, await EnqueueSingleLifecycleActionAsync(profileId, WebLifecycleAction.Stop));
                        return;
                    case "update":
                        await WriteJsonAsync(context.Response, await EnqueueSingleLifecycleActionAsync(profileId, WebLifecycleAction.Update));
                        return;
                    // Direct RCON runs immediately and does not enter the lifecycle queue.
                    case "rcon":
                        var rconRequest = await ReadJsonAsync<RconRequest>(context.Request);
                        await WriteJsonAsync(context.Response, await ExecuteRconAsync(profileId, rconRequest));
                        return;
                    case "players":
                        // Only the exact value "true" (any case) bypasses the 60-second player
                        // file cache.
                        bool refreshPlayers = string.Equals(context.Request.QueryString["refresh"], "true", StringComparison.OrdinalIgnoreCase);
                        await WriteJsonAsync(context.Response, await QueryServerProfilePlayersAsync(profileId, refreshPlayers));
                        return;
                    case "schedule":
                        var request = await ReadJsonAsync<ScheduleRequest>(context.Request);
                        // A missing body is treated as disabling the schedule with an empty time.
                        await UpdateRestartScheduleAsync(profileId, request?.Enabled ?? false, request?.DailyTime ?? string.Empty);
                        await WriteJsonAsync(context.Response, new { success = true });
                        return;
                    case "player-profile-backups":
                        await HandleServerPlayerProfileBackupApiAsync(context, segments, profileId);
                        return;
                }
            }

            await WriteJsonAsync(context.Response, new { success = false, message = "未找到请求接口" }, 404);
        }

        /// <summary>
        /// Issues a session cookie. With no password configured anyone gets a session; otherwise
        /// the body password must equal the configured one exactly, compared ordinally.
        /// </summary>
        private async Task HandleLoginAsync(HttpListenerContext context)
        {
            var settings = GetSettings();
            // In this branch the request body is not read at all.
            if (string.IsNullOrWhiteSpace(settings.Password))
            {
                string freeToken = CreateSession();
                context.Response.Cookies.Add(new Cookie(SessionCookieName, freeToken) { Path = "/" });
                await WriteJsonAsync(context.Response, new { success = true, message = "未设置密码，已直接进入" });
                return;
            }

            var request = await ReadJsonAsync<LoginRequest>(context.Request);
            // A missing body is compared as an empty string, which cannot equal a non-blank
            // configured password.
            if (!string.Equals(settings.Password, request?.Password ?? string.Empty, StringComparison.Ordinal))
            {
                AddLog("WEB 登录失败：密码错误");
                await WriteJsonAsync(context.Response, new { success = false, message = "密码错误" }, 401);
                return;
            }

            string sessionToken = CreateSession();
            context.Response.Cookies.Add(new Cookie(SessionCookieName, sessionToken) { Path = "/" });
            AddLog("WEB 登录成功");
            await WriteJsonAsync(context.Response, new { success = true });
        }

        /// <summary>
        /// Geo sub-router. When the tracker cannot be obtained every geo request gets 503 with the
        /// stored initialization error; otherwise it matches status, ip-changes, province summary,
        /// province players, player detail, ban-ip and rebuild in that order.
        /// </summary>
        private async Task HandleGeoApiAsync(HttpListenerContext context, string[] segments)
        {
            var geoTracker = TryGetGeoTracker();
            if (geoTracker == null)
            {
                await WriteJsonAsync(context.Response, CreateGeoTrackerUnavailableResponse(), 503);
                return;
            }

            if (segments.Length == 3 && string.Equals(segments[2], "status", StringComparison.OrdinalIgnoreCase))
            {
                // The status is mapped field by field into an anonymous object so the tracker's
                // types never define the JSON shape directly.
                GeoTrackerStatus status = geoTracker.GetStatus();
                await WriteJsonAsync(context.Response, new
                {
                    success = true,
                    running = status.Running,
                    lastScanTimeUtc = status.LastScanTimeUtc,
                    lastError = status.LastError,
                    pendingCount = status.PendingCount,
                    trackedLogs = status.TrackedLogs
                        .Select(item => new
                        {
                            serverProfileId = item.ServerProfileId,
                            logFilePath = item.LogFilePath,
                            lastOffset = item.LastOffset,
                            lastLineTimeUtc = item.LastLineTimeUtc,
                            updatedAtUtc = item.UpdatedAtUtc
                        })
                        .ToList()
                });
                return;
            }

            if (segments.Length == 3 && string.Equals(segments[2], "ip-changes", StringComparison.OrdinalIgnoreCase))
            {
                // limit defaults to 30 and is clamped into 1..200: "limit=abc" gives 30 and
                // "limit=999" gives 200.
                int limit = ReadIntQuery(context.Request, "limit", 30, 1, 200);
                string serverProfileId = context.Request?.QueryString["serverProfileId"] ?? string.Empty;
                string keyword = context.Request?.QueryString["keyword"] ?? string.Empty;
                var items = geoTracker.GetRecentIpChanges(serverProfileId, keyword, limit)
                    .Select(item => new
                    {
                        id = item.Id,
                        rawPlayerId = item.RawPlayerId,
                        normalizedPlayerId = item.NormalizedPlayerId,
                        playerName = item.PlayerName,
                        oldIp = item.OldIp,
                        newIp = item.NewIp,
                        oldProvince = item.OldProvince,
                        newProvince = item.NewProvince,
                        oldCity = item.OldCity,
                        newCity = item.NewCity,
                        serverProfileId = item.ServerProfileId,
                        serverName = item.ServerName,
                        changedAtUtc = item.ChangedAtUtc
                    })
                    .ToList();
                await WriteJsonAsync(context.Response, new { success = true, items });
                return;
            }

            if (segments.Length == 4 && string.Equals(segments[2], "provinces", StringComparison.OrdinalIgnoreCase) && string.Equals(segments[3], "summary", StringComparison.OrdinalIgnoreCase))
            {
                GeoQueryOptions query = ReadGeoQuery(context.Request);
                // Building the lookup runs a full server summary pass, which may query RCON on
                // every running server, limited by the 8-second player cache.
                var onlineLookup = await GetOnlinePlayerGeoLookupAsync();
                List<GeoProvinceSummary> items = geoTracker.GetProvinceSummaries(query, onlineLookup);
                await WriteJsonAsync(context.Response, new
                {
                    success = true,
                    generatedAtUtc = DateTime.UtcNow,
                    mode = query.Mode,
                    items
                });
                return;
            }

            // Matches "/api/geo/provinces/{province}/players"; the province segment is URL-decoded
            // before lookup.
            if (segments.Length == 5 && string.Equals(segments[2], "provinces", StringComparison.OrdinalIgnoreCase) && string.Equals(segments[4], "players", StringComparison.OrdinalIgnoreCase))
            {
                string province = Uri.UnescapeDataString(segments[3]);
                GeoQueryOptions query = ReadGeoQuery(context.Request);
                var onlineLookup = await GetOnlinePlayerGeoLookupAsync();
                GeoProvincePlayersResult result = geoTracker.GetProvincePlayers(province, query, onlineLookup);
                await WriteJsonAsync(context.Response, new
                {
                    success = true,
                    province,
                    page = query.Page,
                    pageSize = query.PageSize,
                    total = result.Total,
                    summary = result.Summary,
                    players = result.Players.Select(item => SerializeGeoPlayer(item)).ToList()
                });
                return;
            }

            // Matches "/api/geo/player/{id}" and answers 404 when the tracker has no record for
            // that ID.
            if (segments.Length == 4 && string.Equals(segments[2], "player", StringComparison.OrdinalIgnoreCase))
            {
                string playerId = Uri.UnescapeDataString(segments[3]);
                var onlineLookup = await GetOnlinePlayerGeoLookupAsync();
                GeoPlayerDetail detail = geoTracker.GetPlayerDetail(playerId, onlineLookup);
                if (detail == null)
                {
                    await WriteJsonAsync(context.Response, new { success = false, message = "未找到玩家记录" }, 404);
                    return;
                }

                await WriteJsonAsync(context.Response, new
                {
                    success = true,
                    player = new
                    {
                        playerId,
                        current = detail.Current == null ? null : SerializeGeoPlayer(detail.Current),
                        history = detail.History.Select(item => SerializeGeoPlayer(item)).ToList()
                    }
                });
                return;
            }

            // IP bans are recorded in the tracker and then enforced through RCON by BanGeoIpAsync.
            if (segments.Length == 3 && string.Equals(segments[2], "ban-ip", StringComparison.OrdinalIgnoreCase))
            {
                var request = await ReadJsonAsync<GeoBanIpRequest>(context.Request);
                object result = await BanGeoIpAsync(request);
                await WriteJsonAsync(context.Response, result);
                return;
            }

            if (segments.Length == 3 && string.Equals(segments[2], "rebuild", StringComparison.OrdinalIgnoreCase))
            {
                var request = await ReadJsonAsync<GeoRebuildRequest>(context.Request);
                // A missing body passes null profile IDs and false for both flags to RebuildAsync.
                object result = await geoTracker.RebuildAsync(request?.ProfileIds, request?.ResetOffsets ?? false, request?.ClearExistingHistory ?? false);
                await WriteJsonAsync(context.Response, result);
                return;
            }

            await WriteJsonAsync(context.Response, new { success = false, message = "未找到地图接口。" }, 404);
        }

        /// <summary>
        /// With no password every request counts as authenticated. Otherwise the session cookie's
        /// token must be present and unexpired; a hit slides expiry forward by 12 hours, and an
        /// expired token is removed.
        /// </summary>
        private bool IsAuthenticated(HttpListenerRequest request)
        {
            var settings = GetSettings();
            if (string.IsNullOrWhiteSpace(settings.Password))
            {
                return true;
            }

            // The cookie indexer returns null when the cookie is absent, and the null-conditional
            // turns that into a null token.
            string token = request?.Cookies[SessionCookieName]?.Value;
            if (string.IsNullOrWhiteSpace(token))
            {
                return false;
            }

            if (_sessions.TryGetValue(token, out DateTime expiresAtUtc))
            {
                if (expiresAtUtc > DateTime.UtcNow)
                {
                    _sessions[token] = DateTime.UtcNow.AddHours(SessionTimeoutHours);
                    return true;
                }

                _sessions.TryRemove(token, out _);
            }

            return false;
        }

        /// <summary>
        /// Removes the server-side session, if any, and sends an already-expired empty cookie so
        /// the browser drops its copy. Works the same with or without a password configured.
        /// </summary>
        private void HandleLogout(HttpListenerResponse response, HttpListenerRequest request)
        {
            string token = request?.Cookies[SessionCookieName]?.Value;
            if (!string.IsNullOrWhiteSpace(token))
            {
                _sessions.TryRemove(token, out _);
            }

            response.Cookies.Add(new Cookie(SessionCookieName, string.Empty) { Expires = DateTime.UtcNow.AddDays(-1), Path = "/" });
        }

        /// <summary>
        /// The token is a new GUID in "N" format, 32 hex digits without dashes, valid for 12 hours
        /// from creation.
        /// </summary>
        private string CreateSession()
        {
            string token = Guid.NewGuid().ToString("N");
            _sessions[token] = DateTime.UtcNow.AddHours(SessionTimeoutHours);
            return token;
        }

        /// <summary>
        /// Sets the pause flag only. A running item is not interrupted; the worker checks the flag
        /// before the next item and during delays. Repeated calls are harmless and report that the
        /// queue was already paused.
        /// </summary>
        private object PauseLifecycleQueue()
        {
            bool runningItems = false;
            bool changed = false;
            lock (_sync)
            {
                // Computed under the same lock as the flag change so the message matches the queue
                // state at the moment of pausing.
                runningItems = _lifecycleJobs.Any(job => job.Items.Any(item => item.Status == LifecycleJobItemStatus.Running));
                if (!_lifecycleQueuePaused)
                {
                    _lifecycleQueuePaused = true;
                    changed = true;
                }
            }

            if (changed)
            {
                AddLog(runningItems ? "WEB 顺序队列已暂停，当前执行项完成后将停止继续执行。" : "WEB 顺序队列已暂停。");
            }

            return new { success = true, paused = true, message = changed ? (runningItems ? "顺序队列已暂停，当前执行项完成后会停住。" : "顺序队列已暂停。") : "顺序队列已经处于暂停状态。" };
        }

        /// <summary>
        /// Clears the pause flag; the waiting worker notices within one 250 ms poll. A call when
        /// not paused only reports that fact.
        /// </summary>
        private object ResumeLifecycleQueue()
        {
            bool changed = false;
            lock (_sync)
            {
                if (_lifecycleQueuePaused)
                {
                    _lifecycleQueuePaused = false;
                    changed = true;
                }
            }

            if (changed)
            {
                AddLog("WEB 顺序队列已继续执行。");
            }

            return new { success = true, paused = false, message = changed ? "顺序队列已继续执行。" : "顺序队列当前未暂停。" };
        }

        /// <summary>
        /// Polls every 250 ms until the flag is clear; returns at once when the queue is not
        /// paused.
        /// </summary>
        private async Task WaitForLifecycleQueueResumeAsync()
        {
            while (IsLifecycleQueuePaused)
            {
                await Task.Delay(LifecyclePausePollInterval);
            }
        }

        /// <summary>
        /// Waits the given seconds of unpaused time. The delay is cut into slices of at most 250
        /// ms, and a slice that ends while paused is not subtracted, so pausing freezes the
        /// countdown. A 1-second delay takes four slices when never paused.
        /// </summary>
        private async Task DelayWithLifecyclePauseAsync(int delaySeconds)
        {
            if (delaySeconds <= 0)
            {
                return;
            }

            TimeSpan remaining = TimeSpan.FromSeconds(delaySeconds);
            while (remaining > TimeSpan.Zero)
            {
                await WaitForLifecycleQueueResumeAsync();
                // The last slice shrinks to what is left: with 0.1 s remaining, the final wait is
                // 100 ms.
                TimeSpan delaySlice = remaining > LifecyclePausePollInterval ? LifecyclePausePollInterval : remaining;
                DateTime startedAt = DateTime.UtcNow;
                await Task.Delay(delaySlice);
                // Elapsed wall time is subtracted, not the slice length, so a late timer wake-up
                // shortens the rest of the delay; remaining can drop below zero, which ends the
                // loop.
                if (!IsLifecycleQueuePaused)
                {
                    remaining -= DateTime.UtcNow - startedAt;
                }
            }
        }

        /// <summary>
        /// Wraps one profile as a zero-delay queue job; a blank ID is rejected before any lookup.
        /// </summary>
        private async Task<object> EnqueueSingleLifecycleActionAsync(string profileId, WebLifecycleAction action)
        {
            if (string.IsNullOrWhiteSpace(profileId))
            {
                return new { success = false, message = "未找到服务器配置。" };
            }

            return await EnqueueLifecycleJobAsync(new[] { profileId }, action, delaySeconds: 0, singleRequest: true);
        }

        /// <summary>
        /// Validates a batch request: the action must parse and RCON needs a command. The delay
        /// comes from the request, 15 seconds when omitted.
        /// </summary>
        private async Task<object> EnqueueBatchLifecycleActionAsync(BatchLifecycleRequest request)
        {
            if (request == null)
            {
                return new { success = false, message = "批量请求不能为空。" };
            }

            if (!TryParseBatchLifecycleAction(request.Action, out WebLifecycleAction action))
            {
                return new { success = false, message = "不支持的批量操作。" };
            }

            if (action == WebLifecycleAction.Rcon && string.IsNullOrWhiteSpace(request.Command))
            {
                return new { success = false, message = "批量 RCON 命令不能为空。" };
            }

            return await EnqueueLifecycleJobAsync(request.ProfileIds, action, request.DelaySeconds, singleRequest: false, command: request.Command);
        }

        /// <summary>
        /// Shared enqueue path. It cleans the IDs, resolves them to server contexts on the UI
        /// thread, orders them, drops profiles already pending in another job, records the job
        /// under _sync and posts it to the action queue. It returns as soon as the job is posted,
        /// not when it finishes.
        /// </summary>
        private async Task<object> EnqueueLifecycleJobAsync(IEnumerable<string> profileIds, WebLifecycleAction action, int delaySeconds, bool singleRequest, string command = null)
        {
            // Blank IDs are dropped, the rest trimmed and de-duplicated case-insensitively: [" a",
            // "A", "", "b"] becomes ["a", "b"].
            List<string> requestedProfileIds = (profileIds ?? Enumerable.Empty<string>())
                .Where(profileId => !string.IsNullOrWhiteSpace(profileId))
                .Select(profileId => profileId.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            string normalizedCommand = string.IsNullOrWhiteSpace(command) ? string.Empty : command.Trim();

            if (requestedProfileIds.Count == 0)
            {
                return new { success = false, message = "请至少选择一个服务器。" };
            }

            // Repeated here because the scheduled restart and single-action paths skip the batch
            // validation.
            if (action == WebLifecycleAction.Rcon && string.IsNullOrWhiteSpace(normalizedCommand))
            {
                return new { success = false, message = "批量 RCON 命令不能为空。" };
            }

            // IDs with no matching server are dropped silently; only when none match does the
            // request fail.
            List<ServerExecutionContext> contexts = await GetServerContextsAsync(requestedProfileIds);
            if (contexts.Count == 0)
            {
                return new { success = false, message = "未找到可执行的服务器配置。" };
            }

            // Runs in the profiles' configured Sequence order, with display name breaking ties.
            List<ServerExecutionContext> orderedContexts = contexts
                .OrderBy(context => context.Sequence)
                .ThenBy(context => context.DisplayName, StringComparer.OrdinalIgnoreCase)
                .ToList();

            bool queuePaused = false;
            int skippedCount = 0;
            LifecycleJobSnapshot job;
            // The duplicate check and the job insertion happen under one lock, so two concurrent
            // requests cannot both queue the same profile.
            lock (_sync)
            {
                queuePaused = _lifecycleQueuePaused;

                List<ServerExecutionContext> availableContexts = orderedContexts
                    .Where(context => !IsProfileInLifecycleQueueLocked(context.ProfileId))
                    .ToList();

                // Counts only profiles already pending in the queue; IDs with no matching server
                // are not included in this number.
                skippedCount = orderedContexts.Count - availableContexts.Count;
                if (availableContexts.Count == 0)
                {
                    return new { success = false, message = "所选服务器都已在顺序队列中，请等待当前队列执行完成。" };
                }

                // DelaySeconds is clamped into 0..300 (-5 gives 0, 900 gives 300). Item Sequence
                // is the 1-based position within this job, not the profile's own Sequence.
                job = new LifecycleJobSnapshot
                {
                    JobId = _nextLifecycleJobId++,
                    Action = action,
                    Command = normalizedCommand,
                    DelaySeconds = Math.Max(0, Math.Min(delaySeconds, 300)),
                    SubmittedLocalTime = DateTime.Now,
                    Status = LifecycleJobStatus.Queued,
                    Items = availableContexts
                        .Select((context, index) => new LifecycleJobItemSnapshot
                        {
                            ProfileId = context.ProfileId,
                            ProfileName = context.DisplayName,
                            Sequence = index + 1,
                            Status = LifecycleJobItemStatus.Queued,
                            Message = "等待执行"
                        })
                        .ToList()
                };

                _lifecycleJobs.Add(job);
                // Trimming happens right after the add; only finished jobs are removed, so the new
                // job stays.
                TrimLifecycleJobsLocked();
            }

            string queueLogLabel = action == WebLifecycleAction.Rcon ? $"{action} [{normalizedCommand}]" : action.ToString();
            AddLog("WEB 队列已加入：" + queueLogLabel + " => " + string.Join(", ", job.Items.Select(item => item.ProfileName)));

            // The delegate blocks its worker on the async job through GetResult, and DoNotWait
            // discards the posting task. Only the job ID is captured, so the worker re-reads the
            // job under the lock.
            TaskUtils.DoNotWait(_lifecycleQueue.PostAction(() => ProcessLifecycleJobAsync(job.JobId).GetAwaiter().GetResult()));

            // The reply notes skipped profiles and a paused queue so the caller knows why nothing
            // may happen right away.
            string message = singleRequest ? "操作已加入顺序队列。" : $"已加入顺序队列，共 {job.Items.Count} 台服务器。";
            if (skippedCount > 0)
            {
                message += $" 另有 {skippedCount} 台服务器已在队列中，已跳过。";
            }
            if (queuePaused)
            {
                message += " 当前顺序队列已暂停，任务会在继续后开始执行。";
            }

            return new { success = true, message, jobId = job.JobId, jobCount = job.Items.Count, skippedCount };
        }

        /// <summary>
        /// Worker for one job. It waits while paused before starting, so a job submitted during a
        /// pause stays Queued. Items run in order; each outcome becomes Succeeded, Skipped or
        /// Failed, and an exception marks only that item Failed before moving on. The finally block
        /// sets a final job status even if the loop exits early.
        /// </summary>
        private async Task ProcessLifecycleJobAsync(int jobId)
        {
            await WaitForLifecycleQueueResumeAsync();

            LifecycleJobSnapshot job;
            lock (_sync)
            {
                // Returns quietly if the job is no longer in the list.
                job = _lifecycleJobs.FirstOrDefault(item => item.JobId == jobId);
                if (job == null)
                {
                    return;
                }

                job.Status = LifecycleJobStatus.Running;
                job.StartedLocalTime = DateTime.Now;
            }

            AddLog($"WEB 顺序队列开始执行：任务 {job.JobId} => {job.Action}");
            bool hadFailures = false;

            try
            {
                // The items list is fixed at enqueue time; only item status fields change while
                // the job runs, and those writes go through the Mark methods under the lock.
                for (int index = 0; index < job.Items.Count; index++)
                {
                    // A pause between items takes effect here, after the previous item has fully
                    // finished.
                    await WaitForLifecycleQueueResumeAsync();

                    LifecycleJobItemSnapshot item = job.Items[index];
                    MarkLifecycleJobItemRunning(job.JobId, item.ProfileId);

                    try
                    {
                        WebActionResult result = await RunLifecycleActionAsync(item.ProfileId, job.Action, fromQueue: true, command: job.Command);
                        // A skipped item, such as starting a server that is already running, is
                        // neither a success nor a failure and does not set hadFailures.
                        if (result.Success)
                        {
                            MarkLifecycleJobItemCompleted(job.JobId, item.ProfileId, LifecycleJobItemStatus.Succeeded, result.Message);
                        }
                        else if (result.Skipped)
                        {
                            MarkLifecycleJobItemCompleted(job.JobId, item.ProfileId, LifecycleJobItemStatus.Skipped, result.Message);
                        }
                        else
                        {
                            hadFailures = true;
                            MarkLifecycleJobItemCompleted(job.JobId, item.ProfileId, LifecycleJobItemStatus.Failed, result.Message);
                        }
                    }
                    catch (Exception ex)
                    {
                        hadFailures = true;
                        AddLog($"WEB 队列执行异常：{job.Action} => {item.ProfileName ?? item.ProfileId}，{ex.Message}");
                        MarkLifecycleJobItemCompleted(job.JobId, item.ProfileId, LifecycleJobItemStatus.Failed, "执行异常：" + ex.Message);
                    }

                    // No delay after the last item: three items with a 15-second delay wait twice,
                    // 30 seconds of unpaused time in total.
                    if (job.DelaySeconds > 0 && index < job.Items.Count - 1)
                    {
                        await DelayWithLifecyclePauseAsync(job.DelaySeconds);
                    }
                }
            }
            finally
            {
                lock (_sync)
                {
                    // Any Failed item makes the job CompletedWithErrors; Skipped items alone still
                    // give Completed.
                    job.Status = hadFailures ? LifecycleJobStatus.CompletedWithErrors : LifecycleJobStatus.Completed;
                    job.FinishedLocalTime = DateTime.Now;
                }
            }

            AddLog(hadFailures ? $"WEB 顺序队列执行完成（存在失败）：任务 {job.JobId}" : $"WEB 顺序队列执行完成：任务 {job.JobId}");
        }

        /// <summary>
        /// Runs one action against one server. It reads fresh state on the UI thread, sends RCON
        /// actions elsewhere, and skips actions that do not fit the current status. It then builds
        /// a ServerApp, runs PerformProfileShutdown on the thread pool, syncs the snapshot and
        /// profile back on the UI thread, and treats exit code 0 as success.
        /// </summary>
        private async Task<WebActionResult> RunLifecycleActionAsync(string profileId, WebLifecycleAction action, bool fromQueue, string command = null)
        {
            // Re-read at run time rather than using the enqueue-time context, because a queued
            // item may wait a long time and the server status may have changed.
            ServerExecutionContext serverContext = await GetServerContextAsync(profileId);
            if (serverContext == null)
            {
                return WebActionResult.SkippedResult("未找到服务器配置。");
            }

            if (action == WebLifecycleAction.Rcon)
            {
                return await ExecuteRconCommandAsync(serverContext, command, fromQueue);
            }

            // Start is skipped when Started or Starting; Stop and Restart are skipped unless
            // Started or Starting. Update has no status check.
            switch (action)
            {
                case WebLifecycleAction.Start:
                    if (serverContext.Status == ServerStatus.Started || serverContext.Status == ServerStatus.Starting)
                    {
                        return WebActionResult.SkippedResult("服务器已在运行中。");
                    }
                    break;
                case WebLifecycleAction.Stop:
                    if (serverContext.Status != ServerStatus.Started && serverContext.Status != ServerStatus.Starting)
                    {
                        return WebActionResult.SkippedResult("服务器当前未运行。");
                    }
                    break;
                case WebLifecycleAction.Restart:
                    if (serverContext.Status != ServerStatus.Started && serverContext.Status != ServerStatus.Starting)
                    {
                        return WebActionResult.SkippedResult("服务器当前未运行，无法执行重启。");
                    }
                    break;
            }

            AddLog(fromQueue ? $"WEB 队列执行：{action} => {serverContext.DisplayName}" : $"WEB 操作：{action} => {serverContext.DisplayName}");
            // Dropped before the action so the dashboard cannot serve a player list from before
            // the change during the next 8 seconds.
            InvalidateOnlinePlayerCache(serverContext.ProfileId);
            // For Stop, the world is saved over RCON here and ServerApp's own save is turned off
            // below. The result of this save is ignored, so a failed save does not block the stop.
            if (action == WebLifecycleAction.Stop && Config.Default.ServerShutdown_EnableWorldSave) await SaveWorldBeforeStopAsync(serverContext);

            // Restart falls into the default arm and uses the Start process type; the restart
            // behaviour comes from the second argument of PerformProfileShutdown below, which is
            // true for every action except Stop. RestartIfShutdown is set only for Start.
            ServerApp app = new ServerApp(true)
            {
                OutputLogs = true,
                SendAlerts = true,
                SendEmails = false,
                PerformWorldSave = action != WebLifecycleAction.Stop && Config.Default.ServerShutdown_EnableWorldSave,
                RestartIfShutdown = action == WebLifecycleAction.Start,
                DeleteServerManifestBeforeUpdate = action == WebLifecycleAction.Update,
                ServerProcess = action switch
                {
                    WebLifecycleAction.Update => ServerProcessType.Update,
                    WebLifecycleAction.Stop => ServerProcessType.Stop,
                    _ => ServerProcessType.Start
                },
                ShutdownReason = "WEB 控制面板请求",
                UpdateReason = "WEB 控制面板请求",
                ServerStatusChangeCallback = status =>
                {
                    // Status callbacks are marshalled to the UI thread. App.Current may be null
                    // while the application is exiting, in which case the update is skipped.
                    App.Current?.Dispatcher.Invoke(() =>
                    {
                        var server = ServerManager.Instance.Servers.FirstOrDefault(item => string.Equals(item.Profile?.ProfileID, serverContext.ProfileId, StringComparison.OrdinalIgnoreCase));
                        if (server != null)
                        {
                            server.Runtime.UpdateServerStatus(status, status != ServerStatus.Unknown);
                        }
                    });
                }
            };

            // The Update action passes Forced as the update type; every other action passes None.
            // CancellationToken.None means a running action cannot be cancelled from the panel.
            int exitCode = await Task.Run(() => app.PerformProfileShutdown(
                serverContext.Snapshot,
                action != WebLifecycleAction.Stop,
                action == WebLifecycleAction.Update ? ServerUpdateType.Forced : ServerUpdateType.None,
                false,
                Common.CommonConfig.Default.SteamCmdRemoveQuit,
                CancellationToken.None));

            // Runs on the UI thread; the live profile is passed to the snapshot's Update and then
            // saved, but only if the server still exists.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var server = ServerManager.Instance.Servers.FirstOrDefault(item => string.Equals(item.Profile?.ProfileID, serverContext.ProfileId, StringComparison.OrdinalIgnoreCase));
                if (server?.Profile != null)
                {
                    serverContext.Snapshot.Update(server.Profile);
                    server.Profile.SaveProfile();
                }
            });

            // Any non-zero exit code is reported as a failure with the code in the message.
            if (exitCode == 0)
            {
                InvalidateOnlinePlayerCache(serverContext.ProfileId);
                AddLog($"WEB 操作完成：{action} => {serverContext.DisplayName}");
                return WebActionResult.SuccessResult("操作已执行。", exitCode);
            }

            AddLog($"WEB 操作失败：{action} => {serverContext.DisplayName}，退出码：{exitCode}");
            return WebActionResult.FailedResult($"操作失败，退出码：{exitCode}", exitCode);
        }

        /// <summary>
        /// Sends one RCON command. Blank commands and profiles without RCON or password fail
        /// without connecting. Connection problems, including a null server or a refused login
        /// turned into exceptions, come back as failed results; nothing is thrown to the caller.
        /// </summary>
        private async Task<WebActionResult> ExecuteRconCommandAsync(ServerExecutionContext serverContext, string command, bool fromQueue)
        {
            if (serverContext == null)
            {
                return WebActionResult.SkippedResult("未找到服务器配置。");
            }

            string normalizedCommand = (command ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(normalizedCommand))
            {
                return WebActionResult.FailedResult("RCON 命令不能为空。");
            }

            // Counted as a failure, not a skip, so a batch RCON job on such a server ends
            // CompletedWithErrors.
            if (!serverContext.Snapshot.RCONEnabled || string.IsNullOrWhiteSpace(serverContext.Snapshot.RCONPassword))
            {
                return WebActionResult.FailedResult("该服务器未启用 RCON 或密码为空。");
            }

            try
            {
                // The QueryMaster calls are synchronous, so they run inside Task.Run rather than
                // on the request task; both objects are disposed when the block exits.
                string response = await Task.Run(() =>
                {
                    var endpoint = new System.Net.IPEndPoint(serverContext.Snapshot.ServerIPAddress, serverContext.Snapshot.RCONPort);
                    using (QueryMaster.Server qmServer = QueryMaster.ServerQuery.GetServerInstance(EngineType.Source, endpoint, false, 3000, 3000))
                    {
                        if (qmServer == null)
                        {
                            throw new InvalidOperationException("无法建立 RCON 连接。");
                        }

                        using (QueryMaster.Rcon rcon = qmServer.GetControl(serverContext.Snapshot.RCONPassword))
                        {
                            if (rcon == null)
                            {
                                throw new InvalidOperationException("RCON 认证失败。");
                            }

                            // A null response is turned into an empty string, which the caller
                            // logs as "<NO RESPONSE>".
                            return rcon.SendCommand(normalizedCommand) ?? string.Empty;
                        }
                    }
                });

                string logPrefix = fromQueue ? "WEB 队列 RCON" : "WEB RCON";
                AddLog($"{logPrefix} => {serverContext.ProfileName}: {normalizedCommand}");
                AddLog($"{logPrefix} <= {serverContext.ProfileName}: {(string.IsNullOrWhiteSpace(response) ? "<NO RESPONSE>" : response.Trim())}");
                // Drops the cached player list so the next summary queries fresh state after the
                // command.
                InvalidateOnlinePlayerCache(serverContext.ProfileId);

                string message = string.IsNullOrWhiteSpace(response) ? "RCON 命令已发送。" : "RCON 返回：" + response.Trim();
                return WebActionResult.SuccessResult(message, response: response);
            }
            catch (SocketException ex)
            {
                AddLog($"RCON 执行失败：{serverContext.ProfileName}，{ex.Message}");
                return WebActionResult.FailedResult("RCON 连接失败：" + ex.Message);
            }
            catch (Exception ex)
            {
                AddLog($"RCON 执行失败：{serverContext.ProfileName}，{ex.Message}");
                return WebActionResult.FailedResult("RCON 执行失败：" + ex.Message);
            }
        }

        /// <summary>
        /// Case-insensitive, trimmed action names: " Restart " parses to Restart. Unknown names
        /// return false with the out value left as Start. Restart and Rcon are only reachable
        /// through batch requests and, for Restart, scheduled restarts.
        /// </summary>
        private bool TryParseBatchLifecycleAction(string action, out WebLifecycleAction lifecycleAction)
        {
            lifecycleAction = WebLifecycleAction.Start;
            switch ((action ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "start":
                    lifecycleAction = WebLifecycleAction.Start;
                    return true;
                case "stop":
                    lifecycleAction = WebLifecycleAction.Stop;
                    return true;
                case "update":
                    lifecycleAction = WebLifecycleAction.Update;
                    return true;
                case "restart":
                    lifecycleAction = WebLifecycleAction.Restart;
                    return true;
                case "rcon":
                    lifecycleAction = WebLifecycleAction.Rcon;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A profile counts as pending only when its item is Queued or Running inside a job that is
        /// itself Queued or Running. A profile whose item already finished in a still-running job
        /// can therefore be queued again.
        /// </summary>
        private bool IsProfileInLifecycleQueueLocked(string profileId)
        {
            return _lifecycleJobs.Any(job =>
                (job.Status == LifecycleJobStatus.Queued || job.Status == LifecycleJobStatus.Running) &&
                job.Items.Any(item =>
                    string.Equals(item.ProfileId, profileId, StringComparison.OrdinalIgnoreCase) &&
                    (item.Status == LifecycleJobItemStatus.Queued || item.Status == LifecycleJobItemStatus.Running)));
        }

        /// <summary>
        /// Removes the oldest finished jobs by ID until the count is back to 40. With 45 jobs of
        /// which 3 are finished, the 3 are removed and 42 remain.
        /// </summary>
        private void TrimLifecycleJobsLocked()
        {
            if (_lifecycleJobs.Count <= MaxLifecycleJobHistory)
            {
                return;
            }

            List<LifecycleJobSnapshot> finishedJobs = _lifecycleJobs
                .Where(job => job.Status != LifecycleJobStatus.Queued && job.Status != LifecycleJobStatus.Running)
                .OrderBy(job => job.JobId)
                .ToList();

            foreach (LifecycleJobSnapshot job in finishedJobs)
            {
                if (_lifecycleJobs.Count <= MaxLifecycleJobHistory)
                {
                    break;
                }

                _lifecycleJobs.Remove(job);
            }
        }

        /// <summary>
        /// Finds the item by job ID and profile ID; profile IDs are unique within a job because
        /// enqueue removes duplicates. A missing job or item is ignored.
        /// </summary>
        private void MarkLifecycleJobItemRunning(int jobId, string profileId)
        {
            lock (_sync)
            {
                var job = _lifecycleJobs.FirstOrDefault(item => item.JobId == jobId);
                var jobItem = job?.Items?.FirstOrDefault(item => string.Equals(item.ProfileId, profileId, StringComparison.OrdinalIgnoreCase));
                if (jobItem == null)
                {
                    return;
                }

                jobItem.Status = LifecycleJobItemStatus.Running;
                jobItem.StartedLocalTime = DateTime.Now;
                jobItem.Message = "正在执行";
            }
        }

        /// <summary>
        /// A blank message is replaced by the status name, so every finished item shows some text.
        /// </summary>
        private void MarkLifecycleJobItemCompleted(int jobId, string profileId, LifecycleJobItemStatus status, string message)
        {
            lock (_sync)
            {
                var job = _lifecycleJobs.FirstOrDefault(item => item.JobId == jobId);
                var jobItem = job?.Items?.FirstOrDefault(item => string.Equals(item.ProfileId, profileId, StringComparison.OrdinalIgnoreCase));
                if (jobItem == null)
                {
                    return;
                }

                jobItem.Status = status;
                jobItem.FinishedLocalTime = DateTime.Now;
                jobItem.Message = string.IsNullOrWhiteSpace(message) ? status.ToString() : message;
            }
        }

        /// <summary>
        /// Builds the queue view under the lock, so all counts in one job come from the same
        /// moment. Jobs are listed newest first and items in sequence order; processedCount counts
        /// Succeeded, Failed and Skipped items together.
        /// </summary>
        private List<object> GetLifecycleQueueSnapshot()
        {
            lock (_sync)
            {
                return _lifecycleJobs
                    .OrderByDescending(job => job.JobId)
                    .Select(job => new
                    {
                        jobId = job.JobId,
                        action = job.Action.ToString().ToLowerInvariant(),
                        command = job.Command,
                        status = job.Status.ToString(),
                        delaySeconds = job.DelaySeconds,
                        submittedLocalTime = job.SubmittedLocalTime,
                        startedLocalTime = job.StartedLocalTime,
                        finishedLocalTime = job.FinishedLocalTime,
                        jobCount = job.Items.Count,
                        processedCount = job.Items.Count(item => item.Status == LifecycleJobItemStatus.Succeeded || item.Status == LifecycleJobItemStatus.Failed || item.Status == LifecycleJobItemStatus.Skipped),
                        succeededCount = job.Items.Count(item => item.Status == LifecycleJobItemStatus.Succeeded),
                        failedCount = job.Items.Count(item => item.Status == LifecycleJobItemStatus.Failed),
                        skippedCount = job.Items.Count(item => item.Status == LifecycleJobItemStatus.Skipped),
                        items = job.Items
                            .OrderBy(item => item.Sequence)
                            .Select(item => new
                            {
                                profileId = item.ProfileId,
                                profileName = item.ProfileName,
                                sequence = item.Sequence,
                                status = item.Status.ToString(),
                                message = item.Message,
                                startedLocalTime = item.StartedLocalTime,
                                finishedLocalTime = item.FinishedLocalTime
                            })
                            .ToList()
                    })
                    .Cast<object>()
                    .ToList();
            }
        }

        /// <summary>
        /// Resolves profile IDs to execution contexts in one UI-thread pass. Servers without
        /// Profile or Runtime are left out, and unknown IDs yield nothing. Each context carries a
        /// snapshot taken on the UI thread so later work runs against the snapshot, not the live
        /// profile.
        /// </summary>
        private async Task<List<ServerExecutionContext>> GetServerContextsAsync(IEnumerable<string> profileIds)
        {
            // Same cleaning as the caller: blanks dropped, values trimmed, compared
            // case-insensitively.
            HashSet<string> profileIdSet = new HashSet<string>((profileIds ?? Enumerable.Empty<string>()).Where(profileId => !string.IsNullOrWhiteSpace(profileId)).Select(profileId => profileId.Trim()), StringComparer.OrdinalIgnoreCase);
            if (profileIdSet.Count == 0)
            {
                return new List<ServerExecutionContext>();
            }

            return await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                return ServerManager.Instance.Servers
                    .Where(server => server?.Profile != null && server.Runtime != null && profileIdSet.Contains(server.Profile.ProfileID))
                    .Select(server => new ServerExecutionContext
                    {
                        ProfileId = server.Profile.ProfileID,
                        ProfileName = server.Profile.ProfileName,
                        DisplayName = string.IsNullOrWhiteSpace(server.Profile.ServerName) ? server.Profile.ProfileName : server.Profile.ServerName,
                        Sequence = server.Profile.Sequence,
                        Status = server.Runtime.Status,
                        Snapshot = ServerProfileSnapshot.Create(server.Profile)
                    })
                    .ToList();
            });
        }

        /// <summary>
        /// Sends the configured save command over RCON before a stop, then waits the configured
        /// save delay, where a negative value counts as zero. Returns false and logs when RCON is
        /// not usable or any step fails; the only caller ignores the result.
        /// </summary>
        private async Task<bool> SaveWorldBeforeStopAsync(ServerExecutionContext serverContext)
        {
            if (serverContext?.Snapshot == null)
            {
                return false;
            }

            // A port of zero or less is also treated as RCON being unavailable.
            if (!serverContext.Snapshot.RCONEnabled || string.IsNullOrWhiteSpace(serverContext.Snapshot.RCONPassword) || serverContext.Snapshot.RCONPort <= 0)
            {
                AddLog($"停止前保存世界已跳过：{serverContext.ProfileName} 未启用 RCON。");
                return false;
            }

            try
            {
                var endpoint = new System.Net.IPEndPoint(serverContext.Snapshot.ServerIPAddress, serverContext.Snapshot.RCONPort);
                // This connection is closed before the save delay starts, so the wait holds no
                // RCON session open.
                using (QueryMaster.Server server = QueryMaster.ServerQuery.GetServerInstance(EngineType.Source, endpoint, false, 3000, 3000))
                {
                    if (server == null)
                    {
                        AddLog($"停止前保存世界失败：{serverContext.ProfileName} 无法建立 RCON 连接。");
                        return false;
                    }

                    using (QueryMaster.Rcon rcon = server.GetControl(serverContext.Snapshot.RCONPassword))
                    {
                        if (rcon == null)
                        {
                            AddLog($"停止前保存世界失败：{serverContext.ProfileName} RCON 认证失败。");
                            return false;
                        }

                        AddLog($"RCON => {serverContext.ProfileName}: {Config.Default.ServerSaveCommand}");
                        string response = rcon.SendCommand(Config.Default.ServerSaveCommand) ?? string.Empty;
                        AddLog($"RCON <= {serverContext.ProfileName}: {(string.IsNullOrWhiteSpace(response) ? "<NO RESPONSE>" : response.Trim())}");
                    }
                }

                int saveDelaySeconds = Math.Max(0, Config.Default.ServerShutdown_WorldSaveDelay);
                if (saveDelaySeconds > 0)
                {
                    AddLog($"停止前等待世界存档完成：{serverContext.ProfileName}，{saveDelaySeconds} 秒。");
                    await Task.Delay(TimeSpan.FromSeconds(saveDelaySeconds));
                }

                return true;
            }
            catch (Exception ex)
            {
                AddLog($"停止前保存世界失败：{serverContext.ProfileName}，{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Handler for the direct RCON endpoint; it relays the result's flags, message and raw
        /// response so the page can show server output.
        /// </summary>
        private async Task<object> ExecuteRconAsync(string profileId, RconRequest request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.Command))
            {
                return new { success = false, message = "RCON 命令不能为空。" };
            }

            ServerExecutionContext serverContext = await GetServerContextAsync(profileId);
            if (serverContext == null)
            {
                return new { success = false, message = "未找到服务器配置。" };
            }

            WebActionResult result = await ExecuteRconCommandAsync(serverContext, request.Command, fromQueue: false);
            return new
            {
                success = result.Success,
                skipped = result.Skipped,
                message = result.Message,
                response = result.Response
            };
        }

        /// <summary>
        /// Builds the dashboard list. A UI-thread pass captures every server and its restart
        /// schedule, player lists are then fetched for all servers concurrently off the UI thread,
        /// and the results are merged into anonymous objects. GetOnlinePlayerGeoLookupAsync reads
        /// these objects back by property name.
        /// </summary>
        private async Task<List<object>> GetServerSummariesAsync()
        {
            var settings = GetSettings();
            // Schedules are read from a settings clone, so a schedule change made while this runs
            // does not show until the next call.
            var scheduleLookup = settings.RestartSchedules.ToDictionary(item => item.ProfileId, item => item, StringComparer.OrdinalIgnoreCase);

            var summaries = await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                return ServerManager.Instance.Servers
                    .Where(server => server?.Profile != null && server.Runtime != null)
                    .Select(server =>
                    {
                        scheduleLookup.TryGetValue(server.Profile.ProfileID, out var schedule);
                        // The map comes from the runtime snapshot when there is one, else from the
                        // profile. MaxPlayers uses the runtime value when it is positive, else the
                        // profile setting.
                        return new ServerSummarySnapshot
                        {
                            ProfileId = server.Profile.ProfileID,
                            ProfileName = server.Profile.ProfileName,
                            ServerName = server.Profile.ServerName,
                            InstallDirectory = server.Profile.InstallDirectory,
                            MapName = server.Runtime.ProfileSnapshot?.ServerMap ?? ServerProfile.GetProfileMapName(server.Profile),
                            Status = server.Runtime.Status,
                            StatusText = string.IsNullOrWhiteSpace(server.Runtime.StatusString) ? server.Runtime.Status.ToString() : server.Runtime.StatusString,
                            OnlinePlayers = server.Runtime.Players,
                            MaxPlayers = server.Runtime.MaxPlayers > 0 ? server.Runtime.MaxPlayers : server.Profile.MaxPlayers,
                            ServerPort = server.Profile.ServerPort,
                            RconEnabled = server.Profile.RCONEnabled,
                            DailyRestartEnabled = schedule?.Enabled == true,
                            DailyRestartTime = schedule?.DailyTime ?? string.Empty,
                            Snapshot = ServerProfileSnapshot.Create(server.Profile)
                        };
                    })
                    .ToList();
            });

            var playerLookup = new ConcurrentDictionary<string, List<OnlinePlayerSnapshot>>(StringComparer.OrdinalIgnoreCase);
            // One task per server writes into a concurrent dictionary, so all RCON queries overlap
            // and the total time is roughly that of the slowest server.
            await Task.WhenAll(summaries.Select(async summary =>
            {
                playerLookup[summary.ProfileId] = await GetOnlinePlayersAsync(summary);
            }));

            return summaries.Select(summary =>
            {
                playerLookup.TryGetValue(summary.ProfileId, out var onlinePlayers);
                onlinePlayers = onlinePlayers ?? new List<OnlinePlayerSnapshot>();
                // Takes the larger of the runtime count and the RCON list length: a runtime count
                // of 3 with 5 parsed players reports 5.
                int onlinePlayerCount = Math.Max(summary.OnlinePlayers, onlinePlayers.Count);
                return new
                {
                    profileId = summary.ProfileId,
                    profileName = summary.ProfileName,
                    serverName = summary.ServerName,
                    installDirectory = summary.InstallDirectory,
                    mapName = summary.MapName,
                    status = summary.Status.ToString(),
                    statusText = summary.StatusText,
                    players = onlinePlayerCount,
                    maxPlayers = summary.MaxPlayers,
                    serverPort = summary.ServerPort,
                    rconEnabled = summary.RconEnabled,
                    dailyRestartEnabled = summary.DailyRestartEnabled,
                    dailyRestartTime = summary.DailyRestartTime,
                    onlinePlayerDetails = onlinePlayers.Select(player => new
                    {
                        playerName = player.PlayerName,
                        playerId = player.PlayerId,
                        characterId = player.CharacterId,
                        characterName = player.CharacterName,
                        tribeName = player.TribeName,
                        tribeId = player.TribeId,
                        level = player.Level
                    }).ToList()
                };
            }).Cast<object>().ToList();
        }

        /// <summary>
        /// Returns the RCON player list for one server. Unsupported servers get an empty list and
        /// their cache entry is dropped. A cache hit younger than 8 seconds returns clones. A
        /// failed connection or login returns an empty list that is also cached; an exception
        /// returns the last cached list regardless of its age.
        /// </summary>
        private async Task<List<OnlinePlayerSnapshot>> GetOnlinePlayersAsync(ServerSummarySnapshot summary)
        {
            if (summary == null || string.IsNullOrWhiteSpace(summary.ProfileId))
            {
                return new List<OnlinePlayerSnapshot>();
            }

            if (!IsPlayerDetailQuerySupported(summary))
            {
                InvalidateOnlinePlayerCache(summary.ProfileId);
                return new List<OnlinePlayerSnapshot>();
            }

            // Cached lists are returned as clones so callers cannot change the cached objects.
            if (_onlinePlayerCache.TryGetValue(summary.ProfileId, out var cached) &&
                DateTime.UtcNow - cached.TimestampUtc <= OnlinePlayerCacheLifetime)
            {
                return ClonePlayers(cached.Players);
            }

            try
            {
                var players = await Task.Run(() =>
                {
                    var endpoint = new System.Net.IPEndPoint(summary.Snapshot.ServerIPAddress, summary.Snapshot.RCONPort);
                    using (QueryMaster.Server qmServer = QueryMaster.ServerQuery.GetServerInstance(EngineType.Source, endpoint, false, 3000, 3000))
                    {
                        if (qmServer == null)
                        {
                            return new List<OnlinePlayerSnapshot>();
                        }

                        using (QueryMaster.Rcon rcon = qmServer.GetControl(summary.Snapshot.RCONPassword))
                        {
                            if (rcon == null)
                            {
                                return new List<OnlinePlayerSnapshot>();
                            }

                            // The raw response is parsed by ParseOnlinePlayers and then filled in
                            // from local save data by EnrichOnlinePlayers.
                            string playerListResponse = rcon.SendCommand("listplayers") ?? string.Empty;
                            var onlinePlayers = ParseOnlinePlayers(playerListResponse);

                            return EnrichOnlinePlayers(summary, onlinePlayers);
                        }
                    }
                });

                // The cache stores its own clone, because the returned list goes to callers who
                // may change it.
                _onlinePlayerCache[summary.ProfileId] = new CachedOnlinePlayerSnapshot
                {
                    TimestampUtc = DateTime.UtcNow,
                    Players = ClonePlayers(players)
                };

                return players;
            }
            catch (Exception ex)
            {
                Logger.Debug(ex, "Failed to query online players for WEB panel. " + summary.ProfileId);
                // Uses the stale cache entry when present, so a brief RCON outage keeps the last
                // known players on screen.
                return _onlinePlayerCache.TryGetValue(summary.ProfileId, out var fallback)
                    ? ClonePlayers(fallback.Players)
                    : new List<OnlinePlayerSnapshot>();
            }
        }

        /// <summary>
        /// True only for a running or starting server whose profile has RCON enabled with an
        /// address, a positive port and a non-blank password.
        /// </summary>
        private static bool IsPlayerDetailQuerySupported(ServerSummarySnapshot summary)
        {
            if (summary?.Snapshot == null || !summary.RconEnabled)
            {
                return false;
            }

            if (summary.Status != ServerStatus.Started && summary.Status != ServerStatus.Starting)
            {
                return false;
            }

            return summary.Snapshot.ServerIPAddress != null &&
                   summary.Snapshot.RCONPort > 0 &&
                   !string.IsNullOrWhiteSpace(summary.Snapshot.RCONPassword);
        }

        /// <summary>
        /// Parses listplayers text line by line. Lines that do not match the pattern are skipped,
        /// duplicate IDs are ignored case-insensitively, and a blank name gets a placeholder. "0.
        /// Alice, 0002abc" gives name "Alice" and ID "0002abc".
        /// </summary>
        private static List<OnlinePlayerSnapshot> ParseOnlinePlayers(string response)
        {
            var players = new List<OnlinePlayerSnapshot>();
            if (string.IsNullOrWhiteSpace(response))
            {
                return players;
            }

            // Splits on both CRLF and LF, so responses using either line ending parse the same.
            string[] lines = response.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string rawLine in lines)
            {
                string line = rawLine?.Trim();
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                Match match = ListPlayersLineRegex.Match(line);
                if (!match.Success)
                {
                    continue;
                }

                string playerName = match.Groups["playerName"].Value.Trim();
                string playerId = match.Groups["playerId"].Value.Trim();
                if (string.IsNullOrWhiteSpace(playerId) || players.Any(player => string.Equals(player.PlayerId, playerId, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                players.Add(new OnlinePlayerSnapshot
                {
                    PlayerName = string.IsNullOrWhiteSpace(playerName) ? "未命名玩家" : playerName,
                    PlayerId = playerId
                });
            }

            return players;
        }

        /// <summary>
        /// Fills character, tribe and level fields from local save data, matched by player ID, and
        /// returns the same list changed in place. With no save directory, no data or an error, the
        /// players are returned as parsed; errors are logged only at debug level.
        /// </summary>
        private static List<OnlinePlayerSnapshot> EnrichOnlinePlayers(ServerSummarySnapshot summary, List<OnlinePlayerSnapshot> onlinePlayers)
        {
            if (summary?.Snapshot == null || onlinePlayers == null || onlinePlayers.Count == 0)
            {
                return onlinePlayers ?? new List<OnlinePlayerSnapshot>();
            }

            try
            {
                string savePath = ServerProfile.ResolveProfileSavePath(
                    summary.Snapshot.InstallDirectory,
                    summary.Snapshot.AltSaveDirectoryName,
                    summary.Snapshot.PGM_Enabled,
                    summary.Snapshot.PGM_Name,
                    summary.Snapshot.ServerMap);

                if (string.IsNullOrWhiteSpace(savePath) || !Directory.Exists(savePath))
                {
                    return onlinePlayers;
                }

                var data = ArkData.DataContainer.Create(savePath, savePath);
                // When several records share an ID, the first one is used.
                var localLookup = data?.Players?
                    .Where(player => !string.IsNullOrWhiteSpace(player?.PlayerId))
                    .GroupBy(player => player.PlayerId, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);

                if (localLookup == null || localLookup.Count == 0)
                {
                    return onlinePlayers;
                }

                foreach (var player in onlinePlayers)
                {
                    if (player == null || string.IsNullOrWhiteSpace(player.PlayerId))
                    {
                        continue;
                    }

                    if (!localLookup.TryGetValue(player.PlayerId, out var localPlayer) || localPlayer == null)
                    {
                        continue;
                    }

                    // A blank local character name keeps whatever name the player already had; the
                    // other fields are overwritten from the local record.
                    player.CharacterName = string.IsNullOrWhiteSpace(localPlayer.CharacterName) ? player.CharacterName : localPlayer.CharacterName;
                    player.CharacterId = localPlayer.CharacterId;
                    player.TribeName = localPlayer.Tribe?.Name;
                    player.TribeId = localPlayer.TribeId;
                    player.Level = localPlayer.Level;
                }
            }
            catch (Exception ex)
            {
                Logger.Debug(ex, "Failed to enrich WEB online players with local profile data. " + summary.ProfileId);
            }

            return onlinePlayers;
        }

        /// <summary>
        /// GET returns the backup settings; POST replaces the four backup fields. Only those four
        /// fields are copied into _settings under the lock, so other settings changed in the
        /// meantime are not overwritten.
        /// </summary>
        private async Task HandlePlayerProfileBackupApiAsync(HttpListenerContext context, string[] segments)
        {
            if (segments.Length == 3 && string.Equals(segments[2], "settings", StringComparison.OrdinalIgnoreCase))
            {
                if (string.Equals(context.Request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase))
                {
                    // An empty body gives the request defaults: enabled, 30-minute interval, 20
                    // retained, bak files included.
                    var request = await ReadJsonAsync<PlayerProfileBackupSettingsRequest>(context.Request) ?? new PlayerProfileBackupSettingsRequest();
                    var settings = GetSettings();
                    settings.PlayerProfileBackupEnabled = request.Enabled;
                    settings.PlayerProfileBackupIntervalMinutes = request.IntervalMinutes;
                    settings.PlayerProfileBackupRetentionCount = request.RetentionCount;
                    settings.PlayerProfileBackupIncludeBak = request.IncludeBak;
                    // Normalize runs on a full clone first so any range rules apply to the
                    // incoming values before they are copied across.
                    settings.Normalize();

                    lock (_sync)
                    {
                        _settings = _settings ?? new WebControlSettings();
                        _settings.PlayerProfileBackupEnabled = settings.PlayerProfileBackupEnabled;
                        _settings.PlayerProfileBackupIntervalMinutes = settings.PlayerProfileBackupIntervalMinutes;
                        _settings.PlayerProfileBackupRetentionCount = settings.PlayerProfileBackupRetentionCount;
                        _settings.PlayerProfileBackupIncludeBak = settings.PlayerProfileBackupIncludeBak;
                        SaveSettingsLocked();
                    }

                    await WriteJsonAsync(context.Response, new { success = true, settings = ToPlayerProfileBackupSettings(settings), message = "角色备份设置已保存。" });
                    return;
                }

                await WriteJsonAsync(context.Response, new { success = true, settings = ToPlayerProfileBackupSettings(GetSettings()) });
                return;
            }

            await WriteJsonAsync(context.Response, new { success = false, message = "未找到角色备份接口。" }, 404);
        }

        /// <summary>
        /// A four-segment path lists backups for the eosId query value; a fifth segment "restore"
        /// restores one. Anything else gets 404.
        /// </summary>
        private async Task HandleServerPlayerProfileBackupApiAsync(HttpListenerContext context, string[] segments, string profileId)
        {
            if (segments.Length == 4)
            {
                string eosId = context.Request.QueryString["eosId"];
                await WriteJsonAsync(context.Response, await QueryPlayerProfileBackupsAsync(profileId, eosId));
                return;
            }

            if (segments.Length == 5 && string.Equals(segments[4], "restore", StringComparison.OrdinalIgnoreCase))
            {
                var request = await ReadJsonAsync<PlayerProfileRestoreRequest>(context.Request);
                await WriteJsonAsync(context.Response, await RestorePlayerProfileBackupAsync(profileId, request));
                return;
            }

            await WriteJsonAsync(context.Response, new { success = false, message = "未找到角色备份接口。" }, 404);
        }

        private static object ToPlayerProfileBackupSettings(WebControlSettings settings)
        {
            return new
            {
                enabled = settings.PlayerProfileBackupEnabled,
                intervalMinutes = settings.PlayerProfileBackupIntervalMinutes,
                retentionCount = settings.PlayerProfileBackupRetentionCount,
                includeBak = settings.PlayerProfileBackupIncludeBak
            };
        }

        /// <summary>
        /// Timer callback. It does nothing unless the listener is running and settings are enabled,
        /// a previous run is not still active, backups are enabled, and the interval has passed.
        /// The last-run time is updated only after a run completes, so a run that throws is retried
        /// on the next minute tick.
        /// </summary>
        private async Task BackupPlayerProfilesSafeAsync()
        {
            if (!IsRunning || !GetSettings().Enabled)
            {
                return;
            }

            if (!await _playerProfileBackupGate.WaitAsync(0))
            {
                return;
            }

            try
            {
                var settings = GetSettings();
                if (!settings.PlayerProfileBackupEnabled)
                {
                    return;
                }

                DateTime nowUtc = DateTime.UtcNow;
                // With a 30-minute interval and the last run at 10:00, a tick at 10:29 returns
                // here and the tick at or after 10:30 runs.
                if (_lastPlayerProfileBackupUtc != DateTime.MinValue && nowUtc - _lastPlayerProfileBackupUtc < TimeSpan.FromMinutes(settings.PlayerProfileBackupIntervalMinutes))
                {
                    return;
                }

                await BackupPlayerProfilesAsync(settings, nowUtc);
                _lastPlayerProfileBackupUtc = nowUtc;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "WEB player profile backup failed.");
                AddLog("角色备份失败：" + ex.Message);
            }
            finally
            {
                _playerProfileBackupGate.Release();
            }
        }

        /// <summary>
        /// Backs up every server; an error on one server is logged and the loop moves on to the
        /// next.
        /// </summary>
        private async Task BackupPlayerProfilesAsync(WebControlSettings settings, DateTime nowUtc)
        {
            var contexts = await GetServerContextsAsync();
            foreach (var context in contexts)
            {
                if (context?.Snapshot == null)
                {
                    continue;
                }

                try
                {
                    BackupPlayerProfilesForServer(context, settings, nowUtc);
                }
                catch (Exception ex)
                {
                    Logger.Debug(ex, "Failed to backup player profiles. " + context.ProfileId);
                    AddLog("角色备份失败：" + context.ProfileName + "，" + ex.Message);
                }
            }
        }

        /// <summary>
        /// For each player file at the top level of the save folder, skips it when the newest
        /// backup of that file name has the same write time and size. Otherwise it copies the file,
        /// and optionally its adjacent bak file, into backupRoot/profile/eosId/timestamp, writes
        /// metadata.json and prunes older backups.
        /// </summary>
        private void BackupPlayerProfilesForServer(ServerExecutionContext context, WebControlSettings settings, DateTime nowUtc)
        {
            string savePath = ResolveServerSavePath(context);
            if (string.IsNullOrWhiteSpace(savePath) || !Directory.Exists(savePath))
            {
                return;
            }

            // Candidate files must also pass the eosId name check, so files with the right
            // extension but unexpected names are ignored.
            var playerFiles = Directory.EnumerateFiles(savePath, "*" + Config.Default.PlayerFileExtension, SearchOption.TopDirectoryOnly)
                .Select(path => new FileInfo(path))
                .Where(file => file.Exists && LooksLikePlayerProfileFile(file.Name))
                .ToList();

            foreach (FileInfo sourceFile in playerFiles)
            {
                string eosId = GetEosIdFromProfileFileName(sourceFile.Name);
                if (string.IsNullOrWhiteSpace(eosId))
                {
                    continue;
                }

                // Change detection uses only write time and length, not content.
                PlayerProfileBackupMetadata latest = GetLatestPlayerProfileBackup(context.ProfileId, eosId, sourceFile.Name);
                if (latest != null &&
                    latest.SourceLastWriteTimeUtc == sourceFile.LastWriteTimeUtc &&
                    latest.FileSize == sourceFile.Length)
                {
                    continue;
                }

                // Second resolution from the shared run time; every file in one run gets the same
                // backup ID, separated into folders by profile and eosId.
                string backupId = nowUtc.ToString("yyyyMMdd_HHmmss");
                string backupDir = Path.Combine(GetPlayerProfileBackupRoot(), SanitizePathSegment(context.ProfileId), SanitizePathSegment(eosId), backupId);
                Directory.CreateDirectory(backupDir);

                string backupFile = Path.Combine(backupDir, sourceFile.Name);
                // Overwrite is allowed, so a second run within the same second replaces that
                // folder's copy.
                File.Copy(sourceFile.FullName, backupFile, true);

                if (settings.PlayerProfileBackupIncludeBak)
                {
                    // The adjacent file is the full source name with "bak" appended, copied under
                    // its own name into the same folder.
                    string adjacentBak = sourceFile.FullName + "bak";
                    if (File.Exists(adjacentBak))
                    {
                        File.Copy(adjacentBak, Path.Combine(backupDir, Path.GetFileName(adjacentBak)), true);
                    }
                }

                var metadata = CreatePlayerProfileBackupMetadata(context, eosId, sourceFile, backupId, backupFile, nowUtc);
                SavePlayerProfileBackupMetadata(backupDir, metadata);
                PrunePlayerProfileBackups(context.ProfileId, eosId, settings.PlayerProfileBackupRetentionCount);
            }
        }

        /// <summary>
        /// Builds the metadata from the source file, then tries to add player, character, level and
        /// tribe details from the map directory's data. Any failure there is ignored and leaves
        /// those fields at their defaults.
        /// </summary>
        private PlayerProfileBackupMetadata CreatePlayerProfileBackupMetadata(ServerExecutionContext context, string eosId, FileInfo sourceFile, string backupId, string backupFile, DateTime createdUtc)
        {
            var metadata = new PlayerProfileBackupMetadata
            {
                BackupId = backupId,
                ProfileId = context.ProfileId,
                ProfileName = context.ProfileName,
                ServerName = context.DisplayName,
                EosId = eosId,
                OriginalFileName = sourceFile.Name,
                OriginalPath = sourceFile.FullName,
                BackupFile = backupFile,
                CreatedUtc = createdUtc,
                SourceLastWriteTimeUtc = sourceFile.LastWriteTimeUtc,
                FileSize = sourceFile.Length
            };

            try
            {
                string mapDir = Path.GetDirectoryName(sourceFile.FullName);
                var data = ArkData.DataContainer.Create(mapDir, mapDir);
                var player = data?.Players?.FirstOrDefault(item => string.Equals(item?.PlayerId, eosId, StringComparison.OrdinalIgnoreCase));
                if (player != null)
                {
                    metadata.PlayerName = player.PlayerName ?? string.Empty;
                    metadata.CharacterName = player.CharacterName ?? string.Empty;
                    metadata.CharacterId = player.CharacterId;
                    metadata.Level = player.Level;
                    metadata.TribeName = player.Tribe?.Name ?? string.Empty;
                }
            }
            catch
            {
            }

            return metadata;
        }

        /// <summary>
        /// Lists the stored backups for one player on one server, newest first, reading metadata
        /// from disk on every call. The profile must still exist, and the eosId is only trimmed
        /// here.
        /// </summary>
        private async Task<object> QueryPlayerProfileBackupsAsync(string profileId, string eosId)
        {
            ServerExecutionContext context = await GetServerContextAsync(profileId);
            if (context == null)
            {
                return new { success = false, message = "未找到服务器配置。" };
            }

            eosId = NormalizeEosId(eosId);
            if (string.IsNullOrWhiteSpace(eosId))
            {
                return new { success = false, message = "请输入玩家 EOSID。" };
            }

            var backups = LoadPlayerProfileBackups(profileId, eosId)
                .OrderByDescending(item => item.CreatedUtc)
                .Select(item => new
                {
                    item.BackupId,
                    item.ProfileId,
                    item.ProfileName,
                    item.ServerName,
                    item.EosId,
                    item.PlayerName,
                    item.CharacterName,
                    item.CharacterId,
                    item.Level,
                    item.TribeName,
                    item.OriginalFileName,
                    item.CreatedUtc,
                    item.SourceLastWriteTimeUtc,
                    item.FileSize
                })
                .ToList();

            return new { success = true, backups };
        }

        /// <summary>
        /// Restores one backup over the live player file. The server must be Stopped or Idle unless
        /// Force is set, the eosId must pass the file-name pattern, and the backup file must exist.
        /// An existing target is first copied to a uniquely named folder under _restore-safety;
        /// then the backup overwrites the target and its write time is reset.
        /// </summary>
        private async Task<object> RestorePlayerProfileBackupAsync(string profileId, PlayerProfileRestoreRequest request)
        {
            ServerExecutionContext context = await GetServerContextAsync(profileId);
            if (context == null)
            {
                return new { success = false, message = "未找到服务器配置。" };
            }

            if (context.Status != ServerStatus.Stopped && context.Status != ServerStatus.Idle && request?.Force != true)
            {
                return new { success = false, message = "目标服务器未完全停止。请先停服后恢复，或勾选强制恢复。" };
            }

            string eosId = NormalizeEosId(request?.EosId);
            if (string.IsNullOrWhiteSpace(eosId))
            {
                return new { success = false, message = "请输入玩家 EOSID。" };
            }

            // Round-trips the ID through the file-name parser, so it must be 8 to 80 letters,
            // digits, underscores or hyphens: "abc" or "../x" fail here.
            if (!string.Equals(GetEosIdFromProfileFileName(eosId + Config.Default.PlayerFileExtension), eosId, StringComparison.Ordinal))
            {
                return new { success = false, message = "玩家 EOSID 格式无效。" };
            }

            // Backup IDs are matched case-insensitively; a missing request gives a null ID that
            // matches nothing.
            PlayerProfileBackupMetadata backup = LoadPlayerProfileBackups(profileId, eosId)
                .FirstOrDefault(item => string.Equals(item.BackupId, request?.BackupId, StringComparison.OrdinalIgnoreCase));
            if (backup == null || string.IsNullOrWhiteSpace(backup.BackupFile) || !File.Exists(backup.BackupFile))
            {
                return new { success = false, message = "未找到可恢复的角色备份文件。" };
            }

            string savePath = ResolveServerSavePath(context);
            if (string.IsNullOrWhiteSpace(savePath) || !Directory.Exists(savePath))
            {
                return new { success = false, message = "未找到目标服务器存档目录。" };
            }

            string targetFileName = eosId + Config.Default.PlayerFileExtension;
            string targetFile = Path.GetFullPath(Path.Combine(savePath, targetFileName));
            // The trailing separator makes the prefix test exact: a save root of C:\Saves\Map does
            // not accept a target under C:\Saves\MapX.
            string saveRoot = Path.GetFullPath(savePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!targetFile.StartsWith(saveRoot, StringComparison.OrdinalIgnoreCase))
            {
                return new { success = false, message = "玩家 EOSID 格式无效。" };
            }

            string safetyBackupPath = string.Empty;
            // Only when a target already exists; the returned pre-restore path stays empty
            // otherwise.
            if (File.Exists(targetFile))
            {
                // A millisecond timestamp plus a GUID keeps repeated restores of the same player
                // from sharing a folder, and copying with overwrite false keeps any earlier copy
                // intact.
                string safetyDirName = DateTime.UtcNow.ToString("yyyyMMdd_HHmmss_fff") + "_" + Guid.NewGuid().ToString("N");
                string safetyDir = Path.Combine(GetPlayerProfileBackupRoot(), "_restore-safety", SanitizePathSegment(profileId), SanitizePathSegment(eosId), safetyDirName);
                Directory.CreateDirectory(safetyDir);
                safetyBackupPath = Path.Combine(safetyDir, Path.GetFileName(targetFile));
                File.Copy(targetFile, safetyBackupPath, false);
            }

            File.Copy(backup.BackupFile, targetFile, true);
            // Restores the original write time so the next backup tick sees the file as matching
            // this backup. Metadata without a source time, deserialized as MinValue, uses the
            // current time instead.
            File.SetLastWriteTimeUtc(targetFile, backup.SourceLastWriteTimeUtc == DateTime.MinValue ? DateTime.UtcNow : backup.SourceLastWriteTimeUtc);

            AddLog($"角色已恢复：{context.ProfileName} / {eosId}");
            return new
            {
                success = true,
                message = "角色文件已恢复。",
                targetFile,
                safetyBackupPath
            };
        }

        /// <summary>
        /// Lists player files in a server's save folder, newest write first and then by eosId.
        /// Results are cached for 60 seconds per profile and save path unless refresh is requested.
        /// Scan errors become a failure reply rather than an exception.
        /// </summary>
        private async Task<object> QueryServerProfilePlayersAsync(string profileId, bool refresh)
        {
            ServerExecutionContext context = await GetServerContextAsync(profileId);
            if (context == null)
            {
                return new { success = false, message = "未找到服务器配置。" };
            }

            string saveDirectory = ResolveServerSavePath(context);
            if (string.IsNullOrWhiteSpace(saveDirectory) || !Directory.Exists(saveDirectory))
            {
                return new { success = false, message = "未找到目标服务器存档目录。" };
            }

            // Including the save directory means a changed save path misses the old entry instead
            // of returning stale files.
            string cacheKey = profileId + "|" + saveDirectory;
            if (!refresh &&
                _playerProfileListCache.TryGetValue(cacheKey, out CachedPlayerProfileListSnapshot cached) &&
                DateTime.UtcNow - cached.CreatedUtc <= PlayerProfileListCacheLifetime)
            {
                return new
                {
                    success = true,
                    cached = true,
                    players = ClonePlayerProfileFileItems(cached.Players),
                    generatedUtc = cached.CreatedUtc
                };
            }

            List<PlayerProfileFileItem> playerProfiles;
            try
            {
                playerProfiles = Directory.EnumerateFiles(saveDirectory, "*" + Config.Default.PlayerFileExtension, SearchOption.TopDirectoryOnly)
                    .Select(path => new FileInfo(path))
                    .Where(file => file.Exists && LooksLikePlayerProfileFile(file.Name))
                    .Select(file => new PlayerProfileFileItem
                    {
                        EosId = GetEosIdFromProfileFileName(file.Name),
                        ProfileFile = file.Name,
                        LastWriteTimeUtc = file.LastWriteTimeUtc,
                        FileSize = file.Length
                    })
                    .Where(item => !string.IsNullOrWhiteSpace(item.EosId))
                    .OrderByDescending(item => item.LastWriteTimeUtc)
                    .ThenBy(item => item.EosId, StringComparer.OrdinalIgnoreCase)
                    .ToList();
            }
            catch (Exception ex)
            {
                Logger.Debug(ex, "Failed to scan player profile files. " + profileId);
                return new { success = false, message = "读取玩家角色文件列表失败。" };
            }

            var snapshot = new CachedPlayerProfileListSnapshot
            {
                CreatedUtc = DateTime.UtcNow,
                Players = ClonePlayerProfileFileItems(playerProfiles)
            };
            // The cache keeps a clone while the caller gets the original list, so the two never
            // share item objects.
            _playerProfileListCache[cacheKey] = snapshot;

            return new
            {
                success = true,
                cached = false,
                players = playerProfiles,
                generatedUtc = snapshot.CreatedUtc
            };
        }

        /// <summary>
        /// Same projection as the ID-filtered overload, for every server that has a profile and a
        /// runtime.
        /// </summary>
        private async Task<List<ServerExecutionContext>> GetServerContextsAsync()
        {
            return await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                return ServerManager.Instance.Servers
                    .Where(server => server?.Profile != null && server.Runtime != null)
                    .Select(server => new ServerExecutionContext
                    {
                        ProfileId = server.Profile.ProfileID,
                        ProfileName = server.Profile.ProfileName,
                        DisplayName = string.IsNullOrWhiteSpace(server.Profile.ServerName) ? server.Profile.ProfileName : server.Profile.ServerName,
                        Sequence = server.Profile.Sequence,
                        Status = server.Runtime.Status,
                        Snapshot = ServerProfileSnapshot.Create(server.Profile)
                    })
                    .ToList();
            });
        }

        /// <summary>
        /// Empty when there is no snapshot, which callers treat the same as a missing directory.
        /// </summary>
        private static string ResolveServerSavePath(ServerExecutionContext context)
        {
            return context?.Snapshot == null
                ? string.Empty
                : ServerProfile.ResolveProfileSavePath(context.Snapshot.InstallDirectory, context.Snapshot.AltSaveDirectoryName, context.Snapshot.PGM_Enabled, context.Snapshot.PGM_Name, context.Snapshot.ServerMap);
        }

        /// <summary>
        /// Backups go under the configured data directory, or the application folder when none is
        /// set, in WebControl/PlayerProfileBackups.
        /// </summary>
        private static string GetPlayerProfileBackupRoot()
        {
            string dataDir = string.IsNullOrWhiteSpace(Config.Default.DataDir) ? AppDomain.CurrentDomain.BaseDirectory : Config.Default.DataDir;
            return Path.Combine(dataDir, "WebControl", "PlayerProfileBackups");
        }

        private static string GetPlayerProfileMetadataFile(string backupDir)
        {
            return Path.Combine(backupDir, "metadata.json");
        }

        private static void SavePlayerProfileBackupMetadata(string backupDir, PlayerProfileBackupMetadata metadata)
        {
            File.WriteAllText(GetPlayerProfileMetadataFile(backupDir), JsonConvert.SerializeObject(metadata, Formatting.Indented), Encoding.UTF8);
        }

        /// <summary>
        /// Newest backup by creation time of this exact original file name, used by the
        /// unchanged-file check.
        /// </summary>
        private static PlayerProfileBackupMetadata GetLatestPlayerProfileBackup(string profileId, string eosId, string originalFileName)
        {
            return LoadPlayerProfileBackups(profileId, eosId)
                .Where(item => string.Equals(item.OriginalFileName, originalFileName, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(item => item.CreatedUtc)
                .FirstOrDefault();
        }

        /// <summary>
        /// Reads every metadata.json below backupRoot/profile/eosId at any depth. Unreadable or
        /// invalid files are dropped silently. When BackupFile is blank it is filled with the first
        /// file in the same folder whose name contains the player file extension.
        /// </summary>
        private static List<PlayerProfileBackupMetadata> LoadPlayerProfileBackups(string profileId, string eosId)
        {
            string profileDir = Path.Combine(GetPlayerProfileBackupRoot(), SanitizePathSegment(profileId), SanitizePathSegment(eosId));
            if (!Directory.Exists(profileDir))
            {
                return new List<PlayerProfileBackupMetadata>();
            }

            return Directory.EnumerateFiles(profileDir, "metadata.json", SearchOption.AllDirectories)
                .Select(file =>
                {
                    try
                    {
                        var metadata = JsonConvert.DeserializeObject<PlayerProfileBackupMetadata>(File.ReadAllText(file, Encoding.UTF8));
                        if (metadata != null && string.IsNullOrWhiteSpace(metadata.BackupFile))
                        {
                            metadata.BackupFile = Directory.EnumerateFiles(Path.GetDirectoryName(file), "*" + Config.Default.PlayerFileExtension + "*", SearchOption.TopDirectoryOnly).FirstOrDefault();
                        }
                        return metadata;
                    }
                    catch
                    {
                        return null;
                    }
                })
                .Where(item => item != null)
                .ToList();
        }

        /// <summary>
        /// Keeps the newest max(1, retentionCount) backups and deletes the rest as whole folders:
        /// retention 20 keeps 20, and retention 0 still keeps 1. Delete errors are ignored.
        /// </summary>
        private static void PrunePlayerProfileBackups(string profileId, string eosId, int retentionCount)
        {
            var backups = LoadPlayerProfileBackups(profileId, eosId)
                .OrderByDescending(item => item.CreatedUtc)
                .Skip(Math.Max(1, retentionCount))
                .ToList();

            foreach (var backup in backups)
            {
                try
                {
                    // The folder is derived from BackupFile; a null path gives no directory and
                    // that entry is skipped.
                    string dir = Path.GetDirectoryName(backup.BackupFile ?? string.Empty);
                    if (!string.IsNullOrWhiteSpace(dir) && Directory.Exists(dir))
                    {
                        Directory.Delete(dir, true);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Only trims; the format check is done separately where needed.
        /// </summary>
        private static string NormalizeEosId(string value)
        {
            return (value ?? string.Empty).Trim();
        }

        private static bool LooksLikePlayerProfileFile(string fileName)
        {
            string eosId = GetEosIdFromProfileFileName(fileName);
            return !string.IsNullOrWhiteSpace(eosId);
        }

        /// <summary>
        /// Strips the player file extension, checking the extension followed by "bak" first since
        /// it is the longer suffix, and accepts the rest only if it is 8 to 80 characters of
        /// letters, digits, underscores or hyphens. "abc12345" plus either suffix gives "abc12345";
        /// "short" plus the extension gives an empty string.
        /// </summary>
        private static string GetEosIdFromProfileFileName(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return string.Empty;
            }

            string value = fileName;
            string bakExtension = Config.Default.PlayerFileExtension + "bak";
            if (value.EndsWith(bakExtension, StringComparison.OrdinalIgnoreCase))
            {
                value = value.Substring(0, value.Length - bakExtension.Length);
            }
            else if (value.EndsWith(Config.Default.PlayerFileExtension, StringComparison.OrdinalIgnoreCase))
            {
                value = value.Substring(0, value.Length - Config.Default.PlayerFileExtension.Length);
            }
            else
            {
                return string.Empty;
            }

            return Regex.IsMatch(value, "^[A-Za-z0-9_-]{8,80}$") ? value : string.Empty;
        }

        /// <summary>
        /// Replaces every character that is not a letter, digit, underscore, dot or hyphen with an
        /// underscore, so "a b/c" becomes "a_b_c". An empty result becomes "_".
        /// </summary>
        private static string SanitizePathSegment(string value)
        {
            string sanitized = Regex.Replace(value ?? string.Empty, "[^A-Za-z0-9_.-]", "_");
            return string.IsNullOrWhiteSpace(sanitized) ? "_" : sanitized;
        }

        /// <summary>
        /// Null input gives an empty list and null entries are dropped.
        /// </summary>
        private static List<OnlinePlayerSnapshot> ClonePlayers(IEnumerable<OnlinePlayerSnapshot> players)
        {
            return players?
                .Select(player => player?.Clone())
                .Where(player => player != null)
                .ToList()
                ?? new List<OnlinePlayerSnapshot>();
        }

        private static List<PlayerProfileFileItem> ClonePlayerProfileFileItems(IEnumerable<PlayerProfileFileItem> players)
        {
            return players?
                .Select(player => player?.Clone())
                .Where(player => player != null)
                .ToList()
                ?? new List<PlayerProfileFileItem>();
        }

        /// <summary>
        /// Blank IDs are ignored; a missing entry is fine.
        /// </summary>
        private void InvalidateOnlinePlayerCache(string profileId)
        {
            if (string.IsNullOrWhiteSpace(profileId))
            {
                return;
            }

            _onlinePlayerCache.TryRemove(profileId, out _);
        }

        /// <summary>
        /// Single-server lookup on the UI thread; null when no server matches or it lacks a profile
        /// or runtime.
        /// </summary>
        private async Task<ServerExecutionContext> GetServerContextAsync(string profileId)
        {
            return await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var server = ServerManager.Instance.Servers.FirstOrDefault(item => string.Equals(item.Profile?.ProfileID, profileId, StringComparison.OrdinalIgnoreCase));
                if (server?.Profile == null || server.Runtime == null)
                {
                    return null;
                }

                return new ServerExecutionContext
                {
                    ProfileId = server.Profile.ProfileID,
                    ProfileName = server.Profile.ProfileName,
                    DisplayName = string.IsNullOrWhiteSpace(server.Profile.ServerName) ? server.Profile.ProfileName : server.Profile.ServerName,
                    Sequence = server.Profile.Sequence,
                    Status = server.Runtime.Status,
                    Snapshot = ServerProfileSnapshot.Create(server.Profile)
                };
            });
        }

        /// <summary>
        /// Timer callback. It returns early only when the listener is stopped and settings are also
        /// disabled. The gate drops a tick that overlaps a running check, and errors are logged
        /// instead of escaping to the timer.
        /// </summary>
        private async Task CheckSchedulesSafeAsync()
        {
            if (!IsRunning && !GetSettings().Enabled)
            {
                return;
            }

            if (!await _scheduleGate.WaitAsync(0))
            {
                return;
            }

            try
            {
                await CheckSchedulesAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "WEB control schedule check failed.");
                AddLog("定时重启检查失败：" + ex.Message);
            }
            finally
            {
                _scheduleGate.Release();
            }
        }

        /// <summary>
        /// Checks schedules against a settings clone. A schedule is due when it is enabled, its
        /// time parses, it has not fired today and the current time is at or past it. A 04:30
        /// schedule last fired yesterday is due at 04:31 but not at 04:29, and a missed time fires
        /// at the first check of the day after it.
        /// </summary>
        private async Task CheckSchedulesAsync()
        {
            var settings = GetSettings();
            var now = DateTime.Now;
            var dueProfileIds = new List<string>();

            foreach (var schedule in settings.RestartSchedules.Where(item => item.Enabled && !string.IsNullOrWhiteSpace(item.DailyTime)))
            {
                // TimeSpan.TryParse reads "04:30" as 4 hours 30 minutes; strings that do not parse
                // are skipped without a log entry.
                if (!TimeSpan.TryParse(schedule.DailyTime, out TimeSpan dailyTime))
                {
                    continue;
                }

                if (schedule.LastTriggeredLocalDate.HasValue && schedule.LastTriggeredLocalDate.Value.Date == now.Date)
                {
                    continue;
                }

                if (now.TimeOfDay < dailyTime)
                {
                    continue;
                }

                dueProfileIds.Add(schedule.ProfileId);
            }

            foreach (string profileId in dueProfileIds)
            {
                ServerExecutionContext context = await GetServerContextAsync(profileId);
                if (context == null)
                {
                    continue;
                }

                // Servers that are not running are marked as triggered without a restart, so they
                // are not retried later the same day.
                if (context.Status != ServerStatus.Started && context.Status != ServerStatus.Starting)
                {
                    MarkScheduleTriggered(profileId, now.Date);
                    continue;
                }

                AddLog("触发定时重启：" + context.ProfileName);
                // The enqueue result is not checked, so the day is marked as triggered even when
                // the profile was already pending and the restart was skipped.
                await EnqueueLifecycleJobAsync(new[] { profileId }, WebLifecycleAction.Restart, delaySeconds: 0, singleRequest: true);
                MarkScheduleTriggered(profileId, now.Date);
            }
        }

        /// <summary>
        /// Writes into _settings itself, not the clone the check used, and saves, so the mark
        /// survives an application restart.
        /// </summary>
        private void MarkScheduleTriggered(string profileId, DateTime triggerDate)
        {
            lock (_sync)
            {
                var schedule = _settings?.RestartSchedules?.FirstOrDefault(item => string.Equals(item.ProfileId, profileId, StringComparison.OrdinalIgnoreCase));
                if (schedule != null)
                {
                    schedule.LastTriggeredLocalDate = triggerDate.Date;
                    SaveSettingsLocked();
                }
            }
        }

        /// <summary>
        /// Returns the tracker, or null once it has failed. The first exception from Instance
        /// latches the unavailable flag and stores its details, so later calls return null without
        /// trying again.
        /// </summary>
        private PlayerGeoTrackerService TryGetGeoTracker()
        {
            if (_geoTrackerUnavailable)
            {
                return null;
            }

            try
            {
                return PlayerGeoTrackerService.Instance;
            }
            catch (Exception ex)
            {
                lock (_sync)
                {
                    _geoTrackerUnavailable = true;
                    _geoTrackerInitializationError = GetDetailedExceptionMessage(ex);
                }

                Logger.Error(ex, "Player geo tracker is unavailable.");
                AddLog("玩家地理追踪模块初始化失败，已自动禁用：" + GetRootExceptionMessage(ex));
                return null;
            }
        }

        /// <summary>
        /// Full ToString, including stack and inner exceptions, sent to clients as the details
        /// text.
        /// </summary>
        private static string GetDetailedExceptionMessage(Exception exception)
        {
            return exception?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Shared 503 body for geo routes; details carries the stored initialization error.
        /// </summary>
        private object CreateGeoTrackerUnavailableResponse()
        {
            return new
            {
                success = false,
                unavailable = true,
                message = "玩家地理追踪模块不可用，主程序已继续运行。请检查 MaxMind 依赖 DLL 或 player-geo-store.json 数据文件。",
                details = _geoTrackerInitializationError
            };
        }

        /// <summary>
        /// Follows InnerException to the end, so for an AggregateException from a faulted task it
        /// returns the underlying message; a null exception gives "Unknown error".
        /// </summary>
        private static string GetRootExceptionMessage(Exception exception)
        {
            Exception current = exception;
            while (current?.InnerException != null)
            {
                current = current.InnerException;
            }

            return current?.Message ?? "Unknown error";
        }

        /// <summary>
        /// Lazy one-time load under the lock. Every public entry point calls this, so settings are
        /// read from disk at most once per process.
        /// </summary>
        private void EnsureInitialized()
        {
            lock (_sync)
            {
                if (_initialized)
                {
                    return;
                }

                _settings = LoadSettingsLocked();
                _initialized = true;
            }
        }

        /// <summary>
        /// Caller holds _sync. A missing file gives defaults without writing one; a read or parse
        /// error gives defaults and is logged.
        /// </summary>
        private WebControlSettings LoadSettingsLocked()
        {
            try
            {
                string configPath = GetConfigFilePath();
                if (!File.Exists(configPath))
                {
                    return new WebControlSettings();
                }

                string json = File.ReadAllText(configPath, Encoding.UTF8);
                var settings = JsonConvert.DeserializeObject<WebControlSettings>(json) ?? new WebControlSettings();
                settings.Normalize();
                return settings;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to load WEB control settings.");
                AddLog("读取 WEB 配置失败，已使用默认配置：" + ex.Message);
                return new WebControlSettings();
            }
        }

        /// <summary>
        /// Caller must hold _sync. Errors are logged and not thrown, so the in-memory settings stay
        /// changed even when the disk write fails.
        /// </summary>
        private void SaveSettingsLocked()
        {
            try
            {
                string configPath = GetConfigFilePath();
                Directory.CreateDirectory(Path.GetDirectoryName(configPath));

                // Plain JsonConvert with PascalCase names, unlike the camelCase HTTP responses.
                string json = JsonConvert.SerializeObject(_settings ?? new WebControlSettings(), Formatting.Indented);
                File.WriteAllText(configPath, json, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to save WEB control settings.");
                AddLog("保存 WEB 配置失败：" + ex.Message);
            }
        }

        /// <summary>
        /// Resolves to dataDir/WebControl/webcontrol.json, falling back to the application folder
        /// when no data directory is configured.
        /// </summary>
        private string GetConfigFilePath()
        {
            string dataDir = Config.Default.DataDir;
            if (string.IsNullOrWhiteSpace(dataDir))
            {
                dataDir = AppDomain.CurrentDomain.BaseDirectory;
            }

            return Path.Combine(dataDir, "WebControl", ConfigFileName);
        }

        /// <summary>
        /// Reads the whole body as UTF-8. An empty body gives null, which callers handle; malformed
        /// JSON throws, and HandleContextSafeAsync turns that into a 500 reply.
        /// </summary>
        private async Task<T> ReadJsonAsync<T>(HttpListenerRequest request) where T : class
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                string body = await reader.ReadToEndAsync();
                if (string.IsNullOrWhiteSpace(body))
                {
                    return null;
                }

                return JsonConvert.DeserializeObject<T>(body);
            }
        }

        /// <summary>
        /// Builds geo paging options. The mode defaults to "online" and the page is at least 1. A
        /// missing or non-positive pageSize gives 100, and larger values are capped at 500.
        /// </summary>
        private static GeoQueryOptions ReadGeoQuery(HttpListenerRequest request)
        {
            int.TryParse(request?.QueryString["page"], out int page);
            int.TryParse(request?.QueryString["pageSize"], out int pageSize);

            return new GeoQueryOptions
            {
                Mode = request?.QueryString["mode"] ?? "online",
                ServerProfileId = request?.QueryString["serverProfileId"] ?? string.Empty,
                Keyword = request?.QueryString["keyword"] ?? string.Empty,
                Page = Math.Max(1, page),
                PageSize = Math.Max(1, Math.Min(MaxServiceLogEntries, pageSize <= 0 ? 100 : pageSize))
            };
        }

        /// <summary>
        /// An unparsable or missing value takes the default, and the result is clamped into [min,
        /// max].
        /// </summary>
        private static int ReadIntQuery(HttpListenerRequest request, string key, int defaultValue, int min, int max)
        {
            if (!int.TryParse(request?.QueryString[key], out int value))
            {
                value = defaultValue;
            }

            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Turns the dashboard summaries into a lookup keyed by normalized player ID. It reads the
        /// anonymous objects from GetServerSummariesAsync by property name through reflection, so
        /// renaming a property there leaves the matching field empty here. When a player appears on
        /// several servers, the first entry wins.
        /// </summary>
        private async Task<Dictionary<string, GeoOnlinePlayerInfo>> GetOnlinePlayerGeoLookupAsync()
        {
            var summaries = await GetServerSummariesAsync();
            return summaries
                .SelectMany(summary =>
                {
                    string profileId = summary?.GetType()?.GetProperty("profileId")?.GetValue(summary)?.ToString() ?? string.Empty;
                    string serverName = summary?.GetType()?.GetProperty("serverName")?.GetValue(summary)?.ToString() ?? string.Empty;
                    var players = summary?.GetType()?.GetProperty("onlinePlayerDetails")?.GetValue(summary) as IEnumerable<object>;
                    if (players == null)
                    {
                        return Enumerable.Empty<GeoOnlinePlayerInfo>();
                    }

                    // Each player becomes a record stamped with the current time as
                    // LastSeenTimeUtc; characterId and level are converted from their boxed
                    // values.
                    return players.Select(player => new GeoOnlinePlayerInfo
                    {
                        PlayerId = player?.GetType()?.GetProperty("playerId")?.GetValue(player)?.ToString() ?? string.Empty,
                        NormalizedPlayerId = PlayerIdNormalizer.Normalize(player?.GetType()?.GetProperty("playerId")?.GetValue(player)?.ToString()),
                        PlayerName = player?.GetType()?.GetProperty("playerName")?.GetValue(player)?.ToString() ?? string.Empty,
                        ProfileId = profileId,
                        ServerName = serverName,
                        CharacterName = player?.GetType()?.GetProperty("characterName")?.GetValue(player)?.ToString() ?? string.Empty,
                        CharacterId = Convert.ToInt64(player?.GetType()?.GetProperty("characterId")?.GetValue(player) ?? 0L),
                        TribeName = player?.GetType()?.GetProperty("tribeName")?.GetValue(player)?.ToString() ?? string.Empty,
                        Level = Convert.ToInt16(player?.GetType()?.GetProperty("level")?.GetValue(player) ?? (short)0),
                        LastSeenTimeUtc = DateTime.UtcNow
                    });
                })
                .Where(item => !string.IsNullOrWhiteSpace(item.NormalizedPlayerId))
                .GroupBy(item => item.NormalizedPlayerId, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Shared JSON shape for a geo player, used by province lists, player detail and ban
        /// results.
        /// </summary>
        private static object SerializeGeoPlayer(GeoProvincePlayer item)
        {
            return new
            {
                playerId = item.PlayerId,
                normalizedPlayerId = item.NormalizedPlayerId,
                playerName = item.PlayerName,
                ip = item.Ip,
                country = item.Country,
                province = item.Province,
                city = item.City,
                serverProfileId = item.ServerProfileId,
                serverName = item.ServerName,
                isOnline = item.IsOnline,
                lastJoinTimeUtc = item.LastJoinTimeUtc,
                lastSeenTimeUtc = item.LastSeenTimeUtc,
                characterName = item.CharacterName,
                characterId = item.CharacterId,
                tribeName = item.TribeName,
                level = item.Level
            };
        }

        /// <summary>
        /// Returned by EnforceGeoIpBanAsync and serialized inside the ban response; the lowercase
        /// property names already match the camelCase used elsewhere.
        /// </summary>
        internal sealed class GeoIpEnforcementResult
        {
            public bool success { get; set; }
            public string ip { get; set; }
            public string message { get; set; }
            public List<object> affectedPlayers { get; set; } = new List<object>();
            public int targetedCount { get; set; }
            public int successCount { get; set; }
            public int failedCount { get; set; }
            public List<GeoIpEnforcementActionResult> actionResults { get; set; } = new List<GeoIpEnforcementActionResult>();
        }

        internal sealed class GeoIpEnforcementActionResult
        {
            public string profileId { get; set; }
            public string playerId { get; set; }
            public string playerName { get; set; }
            public bool success { get; set; }
            public string message { get; set; }
            public bool isOnline { get; set; }
        }

        /// <summary>
        /// Bans every player the tracker links to the IP, plus the requested player on the
        /// preferred server when that pair is not already a target. Each target gets BanPlayer over
        /// RCON and, if online, KickPlayer; only the ban result is recorded. The overall result is
        /// a success only when at least one ban succeeded and none failed.
        /// </summary>
        internal async Task<GeoIpEnforcementResult> EnforceGeoIpBanAsync(string ip, string playerId, string playerName, string preferredProfileId)
        {
            string normalizedIp = (ip ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(normalizedIp))
            {
                return new GeoIpEnforcementResult
                {
                    success = false,
                    ip = normalizedIp,
                    message = "IP address is required."
                };
            }

            var onlineLookup = await GetOnlinePlayerGeoLookupAsync();
            var geoTracker = TryGetGeoTracker();
            // Without a tracker the linked list is empty, and only an explicitly requested player
            // can become a target.
            var linkedPlayers = geoTracker?.GetPlayersByIp(normalizedIp, onlineLookup) ?? new List<GeoProvincePlayer>();
            // Targets without a player or profile ID are dropped, and duplicates of the same
            // profile and player pair are merged.
            var targets = linkedPlayers
                .Select(item => new IpBanTarget
                {
                    PlayerId = item.PlayerId,
                    PlayerName = item.PlayerName,
                    ProfileId = item.ServerProfileId,
                    IsOnline = item.IsOnline
                })
                .Where(item => !string.IsNullOrWhiteSpace(item.PlayerId) && !string.IsNullOrWhiteSpace(item.ProfileId))
                .GroupBy(item => item.ProfileId + "|" + item.PlayerId, StringComparer.OrdinalIgnoreCase)
                .Select(group => group.First())
                .ToList();

            // The requested player is added as online, so a kick is also sent: with no tracker
            // matches but a player and profile given, there is one target and both commands run.
            if (!string.IsNullOrWhiteSpace(playerId) &&
                !string.IsNullOrWhiteSpace(preferredProfileId) &&
                !targets.Any(item => string.Equals(item.PlayerId, playerId, StringComparison.OrdinalIgnoreCase) &&
                                     string.Equals(item.ProfileId, preferredProfileId, StringComparison.OrdinalIgnoreCase)))
            {
                targets.Add(new IpBanTarget
                {
                    PlayerId = playerId,
                    PlayerName = playerName,
                    ProfileId = preferredProfileId,
                    IsOnline = true
                });
            }

            // With no targets the reply still lists the linked players, so the caller can see why
            // nothing was banned.
            if (targets.Count == 0)
            {
                return new GeoIpEnforcementResult
                {
                    success = false,
                    ip = normalizedIp,
                    message = "No linked player records were found for this IP.",
                    affectedPlayers = linkedPlayers.Select(item => SerializeGeoPlayer(item)).ToList(),
                    targetedCount = 0,
                    successCount = 0,
                    failedCount = 0,
                    actionResults = new List<GeoIpEnforcementActionResult>()
                };
            }

            var actions = new List<GeoIpEnforcementActionResult>();
            foreach (var target in targets)
            {
                // Targets are processed one at a time, each with its own RCON connection per
                // command.
                ServerExecutionContext serverContext = await GetServerContextAsync(target.ProfileId);
                if (serverContext == null)
                {
                    actions.Add(new GeoIpEnforcementActionResult
                    {
                        profileId = target.ProfileId,
                        playerId = target.PlayerId,
                        playerName = target.PlayerName,
                        success = false,
                        message = "Server context was not found.",
                        isOnline = target.IsOnline
                    });
                    continue;
                }

                // Quoting keeps IDs that contain spaces or quotes as a single RCON argument.
                string playerIdArg = QuoteRconArgument(target.PlayerId);
                WebActionResult banResult = await ExecuteRconCommandAsync(serverContext, "BanPlayer " + playerIdArg, fromQueue: false);

                if (target.IsOnline)
                {
                    await ExecuteRconCommandAsync(serverContext, "KickPlayer " + playerIdArg, fromQueue: false);
                }

                actions.Add(new GeoIpEnforcementActionResult
                {
                    profileId = target.ProfileId,
                    playerId = target.PlayerId,
                    playerName = target.PlayerName,
                    success = banResult.Success,
                    message = banResult.Message,
                    isOnline = target.IsOnline
                });
            }

            // Three targets with two successes give success false and "Processed 2 linked
            // player(s), 1 failed."
            int successCount = actions.Count(item => item.success);
            int failedCount = actions.Count - successCount;
            bool success = successCount > 0 && failedCount == 0;
            string message = successCount == 0
                ? "No linked players were successfully processed."
                : failedCount == 0
                    ? "Processed " + successCount + " linked player(s)."
                    : "Processed " + successCount + " linked player(s), " + failedCount + " failed.";

            return new GeoIpEnforcementResult
            {
                success = success,
                ip = normalizedIp,
                message = message,
                affectedPlayers = linkedPlayers.Select(item => SerializeGeoPlayer(item)).ToList(),
                targetedCount = targets.Count,
                successCount = successCount,
                failedCount = failedCount,
                actionResults = actions
            };
        }

        /// <summary>
        /// Records the IP block in the tracker first, then enforces it. The reply always has banned
        /// set once the record exists, while success reflects only the enforcement step.
        /// </summary>
        private async Task<object> BanGeoIpAsync(GeoBanIpRequest request)
        {
            string ip = (request?.Ip ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(ip))
            {
                return new { success = false, message = "IP address is required." };
            }

            var geoTracker = TryGetGeoTracker();
            if (geoTracker == null)
            {
                return CreateGeoTrackerUnavailableResponse();
            }

            var record = geoTracker.BanIp(ip, request?.PlayerId ?? string.Empty, request?.PlayerName ?? string.Empty, request?.ServerProfileId ?? string.Empty, request?.ServerName ?? string.Empty, request?.Reason ?? string.Empty);
            if (record == null)
            {
                return new { success = false, message = "Failed to block IP." };
            }

            var enforcement = await EnforceGeoIpBanAsync(record.Ip, request?.PlayerId ?? string.Empty, request?.PlayerName ?? string.Empty, request?.ServerProfileId ?? string.Empty);
            // The message covers four cases: no targets, all succeeded, some succeeded, none
            // succeeded.
            string message = enforcement.targetedCount == 0
                ? "IP " + record.Ip + " was added to the blocked list. No linked player records were found yet."
                : enforcement.success
                    ? "IP " + record.Ip + " was added to the blocked list and linked players were processed."
                    : enforcement.successCount > 0
                        ? "IP " + record.Ip + " was added to the blocked list, but only part of the linked players were processed successfully."
                        : "IP " + record.Ip + " was added to the blocked list, but no linked players were processed successfully.";

            return new
            {
                success = enforcement.success,
                banned = true,
                message = message,
                record = new
                {
                    ip = record.Ip,
                    createdByPlayerId = record.CreatedByPlayerId,
                    createdByPlayerName = record.CreatedByPlayerName,
                    createdByServerProfileId = record.CreatedByServerProfileId,
                    createdByServerName = record.CreatedByServerName,
                    reason = record.Reason,
                    createdAtUtc = record.CreatedAtUtc,
                    updatedAtUtc = record.UpdatedAtUtc
                },
                enforcement = enforcement
            };
        }

        /// <summary>
        /// Trims the value; when it contains a space or a double quote, wraps it in quotes and
        /// escapes inner quotes: ab"c d becomes "ab\"c d".
        /// </summary>
        private static string QuoteRconArgument(string value)
        {
            string normalized = (value ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(normalized))
            {
                return string.Empty;
            }

            if (normalized.IndexOfAny(new[] { ' ', '"' }) >= 0)
            {
                return "\"" + normalized.Replace("\"", "\\\"") + "\"";
            }

            return normalized;
        }

        /// <summary>
        /// Sets status, content type and length before writing the body, since HttpListener needs
        /// ContentLength64 before output. The stream is not closed here; HandleContextSafeAsync
        /// closes it.
        /// </summary>
        private async Task WriteJsonAsync(HttpListenerResponse response, object payload, int statusCode = 200)
        {
            response.StatusCode = statusCode;
            response.ContentType = "application/json; charset=utf-8";
            string json = JsonConvert.SerializeObject(payload, JsonSettings);
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            response.ContentLength64 = bytes.Length;
            await response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Serves a file from the Web folder under the application directory. A path containing
        /// ".." anywhere, or a rooted path, gets 400; a missing file gets a plain-text 404.
        /// "css/app.css" maps to Web\css\app.css on Windows.
        /// </summary>
        private async Task ServeStaticAsync(HttpListenerResponse response, string relativePath)
        {
            relativePath = (relativePath ?? string.Empty).Replace('/', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
            // The substring test also rejects harmless names such as "a..b.js".
            if (relativePath.Contains("..") || Path.IsPathRooted(relativePath))
            {
                await WriteJsonAsync(response, new { success = false, message = "非法路径" }, 400);
                return;
            }

            string webRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Web");
            string filePath = Path.Combine(webRoot, relativePath);
            if (!File.Exists(filePath))
            {
                response.StatusCode = 404;
                byte[] notFoundBytes = Encoding.UTF8.GetBytes("Not Found");
                response.ContentLength64 = notFoundBytes.Length;
                await response.OutputStream.WriteAsync(notFoundBytes, 0, notFoundBytes.Length);
                return;
            }

            response.ContentType = GetContentType(filePath);
            using (FileStream stream = File.OpenRead(filePath))
            {
                response.ContentLength64 = stream.Length;
                await stream.CopyToAsync(response.OutputStream);
            }
        }

        /// <summary>
        /// Content type by extension; anything not listed is sent as application/octet-stream.
        /// </summary>
        private static string GetContentType(string filePath)
        {
            switch (Path.GetExtension(filePath)?.ToLowerInvariant())
            {
                case ".html":
                    return "text/html; charset=utf-8";
                case ".js":
                    return "application/javascript; charset=utf-8";
                case ".css":
                    return "text/css; charset=utf-8";
                case ".json":
                    return "application/json; charset=utf-8";
                case ".geojson":
                    return "application/geo+json; charset=utf-8";
                default:
                    return "application/octet-stream";
            }
        }

        /// <summary>
        /// Prefixes local time and appends the line, then drops the oldest entries until at most
        /// 500 remain; concurrent callers can briefly push the count past the cap. Every line also
        /// goes to the NLog logger at Info level.
        /// </summary>
        private void AddLog(string message)
        {
            string entry = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {message}";
            _serviceLogs.Enqueue(entry);
            while (_serviceLogs.Count > MaxServiceLogEntries && _serviceLogs.TryDequeue(out _))
            {
            }

            Logger.Info(entry);
        }

        /// <summary>
        /// Prefers the configured public IP, then the host's first non-loopback IPv4 address from
        /// DNS, and finally "localhost". DNS errors are swallowed so the suggested URL always has a
        /// host.
        /// </summary>
        private static string GetBestBindableAddress()
        {
            if (!string.IsNullOrWhiteSpace(Config.Default.MachinePublicIP))
            {
                return Config.Default.MachinePublicIP;
            }

            try
            {
                IPAddress address = Dns.GetHostAddresses(Dns.GetHostName())
                    .FirstOrDefault(item => item.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(item));
                if (address != null)
                {
                    return address.ToString();
                }
            }
            catch
            {
            }

            return "localhost";
        }

        private sealed class LoginRequest
        {
            public string Password { get; set; }
        }

        private sealed class RconRequest
        {
            public string Command { get; set; }
        }

        private sealed class ScheduleRequest
        {
            public bool Enabled { get; set; }
            public string DailyTime { get; set; }
        }

        /// <summary>
        /// Json.NET keeps initializer values for properties missing from the body, so a partial
        /// POST fills the gaps with these defaults.
        /// </summary>
        private sealed class PlayerProfileBackupSettingsRequest
        {
            public bool Enabled { get; set; } = true;
            public int IntervalMinutes { get; set; } = 30;
            public int RetentionCount { get; set; } = 20;
            public bool IncludeBak { get; set; } = true;
        }

        private sealed class PlayerProfileRestoreRequest
        {
            public string EosId { get; set; }
            public string BackupId { get; set; }
            public bool Force { get; set; }
        }

        /// <summary>
        /// Stored as metadata.json inside each backup folder and read back by
        /// LoadPlayerProfileBackups; SourceLastWriteTimeUtc and FileSize drive the unchanged-file
        /// check.
        /// </summary>
        private sealed class PlayerProfileBackupMetadata
        {
            public string BackupId { get; set; }
            public string ProfileId { get; set; }
            public string ProfileName { get; set; }
            public string ServerName { get; set; }
            public string EosId { get; set; }
            public string PlayerName { get; set; }
            public string CharacterName { get; set; }
            public long CharacterId { get; set; }
            public short Level { get; set; }
            public string TribeName { get; set; }
            public string OriginalFileName { get; set; }
            public string OriginalPath { get; set; }
            public string BackupFile { get; set; }
            public DateTime CreatedUtc { get; set; }
            public DateTime SourceLastWriteTimeUtc { get; set; }
            public long FileSize { get; set; }
        }

        /// <summary>
        /// Missing flags default to false, so a rebuild neither resets offsets nor clears history
        /// unless asked.
        /// </summary>
        private sealed class GeoRebuildRequest
        {
            public List<string> ProfileIds { get; set; } = new List<string>();
            public bool ResetOffsets { get; set; }
            public bool ClearExistingHistory { get; set; }
        }

        private sealed class GeoBanIpRequest
        {
            public string Ip { get; set; }
            public string PlayerId { get; set; }
            public string PlayerName { get; set; }
            public string ServerProfileId { get; set; }
            public string ServerName { get; set; }
            public string Reason { get; set; }
        }

        /// <summary>
        /// Missing DelaySeconds falls back to 15; the action name is parsed by
        /// TryParseBatchLifecycleAction.
        /// </summary>
        private sealed class BatchLifecycleRequest
        {
            public string Action { get; set; }
            public List<string> ProfileIds { get; set; } = new List<string>();
            public int DelaySeconds { get; set; } = DefaultBatchDelaySeconds;
            public string Command { get; set; }
        }

        /// <summary>
        /// Captured on the UI thread so the later concurrent RCON queries use only this copy of the
        /// data.
        /// </summary>
        private sealed class ServerSummarySnapshot
        {
            public string ProfileId { get; set; }
            public string ProfileName { get; set; }
            public string ServerName { get; set; }
            public string InstallDirectory { get; set; }
            public string MapName { get; set; }
            public ServerStatus Status { get; set; }
            public string StatusText { get; set; }
            public int OnlinePlayers { get; set; }
            public int MaxPlayers { get; set; }
            public int ServerPort { get; set; }
            public bool RconEnabled { get; set; }
            public bool DailyRestartEnabled { get; set; }
            public string DailyRestartTime { get; set; }
            public ServerProfileSnapshot Snapshot { get; set; }
        }

        /// <summary>
        /// Age is measured from TimestampUtc against the 8-second lifetime.
        /// </summary>
        private sealed class CachedOnlinePlayerSnapshot
        {
            public DateTime TimestampUtc { get; set; }
            public List<OnlinePlayerSnapshot> Players { get; set; } = new List<OnlinePlayerSnapshot>();
        }

        private sealed class CachedPlayerProfileListSnapshot
        {
            public DateTime CreatedUtc { get; set; }
            public List<PlayerProfileFileItem> Players { get; set; } = new List<PlayerProfileFileItem>();
        }

        private sealed class PlayerProfileFileItem
        {
            public string EosId { get; set; }
            public string ProfileFile { get; set; }
            public DateTime LastWriteTimeUtc { get; set; }
            public long FileSize { get; set; }

            public PlayerProfileFileItem Clone()
            {
                return new PlayerProfileFileItem
                {
                    EosId = EosId,
                    ProfileFile = ProfileFile,
                    LastWriteTimeUtc = LastWriteTimeUtc,
                    FileSize = FileSize
                };
            }
        }
        /// <summary>
        /// Filled from listplayers text, then enriched from local save data; Clone copies each
        /// field so cached and returned lists do not share objects.
        /// </summary>
        private sealed class OnlinePlayerSnapshot
        {
            public string PlayerName { get; set; }
            public string PlayerId { get; set; }
            public long CharacterId { get; set; }
            public string CharacterName { get; set; }
            public string TribeName { get; set; }
            public int? TribeId { get; set; }
            public short Level { get; set; }

            public OnlinePlayerSnapshot Clone()
            {
                return new OnlinePlayerSnapshot
                {
                    PlayerName = PlayerName,
                    PlayerId = PlayerId,
                    CharacterId = CharacterId,
                    CharacterName = CharacterName,
                    TribeName = TribeName,
                    TribeId = TribeId,
                    Level = Level
                };
            }
        }

        /// <summary>
        /// Per-action view of one server taken on the UI thread; Status is the value at capture
        /// time and can be out of date by the time it is used.
        /// </summary>
        private sealed class ServerExecutionContext
        {
            public string ProfileId { get; set; }
            public string ProfileName { get; set; }
            public string DisplayName { get; set; }
            public int Sequence { get; set; }
            public ServerStatus Status { get; set; }
            public ServerProfileSnapshot Snapshot { get; set; }
        }

        /// <summary>
        /// One ban target; IsOnline decides whether a kick follows the ban.
        /// </summary>
        private sealed class IpBanTarget
        {
            public string ProfileId { get; set; }
            public string PlayerId { get; set; }
            public string PlayerName { get; set; }
            public bool IsOnline { get; set; }
        }

        /// <summary>
        /// Three outcomes: Success, Skipped for "nothing to do", and failure. The queue maps these
        /// to Succeeded, Skipped and Failed item states.
        /// </summary>
        private sealed class WebActionResult
        {
            public bool Success { get; set; }
            public bool Skipped { get; set; }
            public string Message { get; set; }
            public string Response { get; set; }
            public int? ExitCode { get; set; }

            public static WebActionResult SuccessResult(string message, int? exitCode = null, string response = null)
            {
                return new WebActionResult { Success = true, Message = message, Response = response, ExitCode = exitCode };
            }

            public static WebActionResult FailedResult(string message, int? exitCode = null)
            {
                return new WebActionResult { Success = false, Skipped = false, Message = message, ExitCode = exitCode };
            }

            public static WebActionResult SkippedResult(string message)
            {
                return new WebActionResult { Success = false, Skipped = true, Message = message };
            }
        }

        /// <summary>
        /// Mutated by the queue worker under _sync and read by GetLifecycleQueueSnapshot under the
        /// same lock.
        /// </summary>
        private sealed class LifecycleJobSnapshot
        {
            public int JobId { get; set; }
            public WebLifecycleAction Action { get; set; }
            public string Command { get; set; }
            public LifecycleJobStatus Status { get; set; }
            public int DelaySeconds { get; set; }
            public DateTime SubmittedLocalTime { get; set; }
            public DateTime? StartedLocalTime { get; set; }
            public DateTime? FinishedLocalTime { get; set; }
            public List<LifecycleJobItemSnapshot> Items { get; set; } = new List<LifecycleJobItemSnapshot>();
        }

        private sealed class LifecycleJobItemSnapshot
        {
            public string ProfileId { get; set; }
            public string ProfileName { get; set; }
            public int Sequence { get; set; }
            public LifecycleJobItemStatus Status { get; set; }
            public string Message { get; set; }
            public DateTime? StartedLocalTime { get; set; }
            public DateTime? FinishedLocalTime { get; set; }
        }

        /// <summary>
        /// Start, Stop and Update have single-server endpoints; Restart comes from batch requests
        /// and daily schedules, and Rcon only from batch requests.
        /// </summary>
        private enum WebLifecycleAction
        {
            Start,
            Stop,
            Restart,
            Update,
            Rcon
        }

        /// <summary>
        /// A job stays Queued while the queue is paused before it starts, and a finished job is
        /// Completed or CompletedWithErrors.
        /// </summary>
        private enum LifecycleJobStatus
        {
            Queued,
            Running,
            Completed,
            CompletedWithErrors
        }

        /// <summary>
        /// Queued and Running items make their profile count as pending for new enqueue requests.
        /// </summary>
        private enum LifecycleJobItemStatus
        {
            Queued,
            Running,
            Succeeded,
            Failed,
            Skipped
        }
    }
}

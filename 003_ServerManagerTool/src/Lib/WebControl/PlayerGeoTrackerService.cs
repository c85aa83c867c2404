/*
 * Tails the newest log file of each managed server and pairs "IP for incoming account" lines with
 * "joined this ARK!" lines by normalized player id. Each completed pair has its IP resolved to a
 * location and is written to a JSON-backed repository as a history entry, a per-player current
 * record and, when the IP differs from the stored one, an IP-change entry. A timer drives periodic
 * scans, which start only after a one-time preload that rereads each latest log from byte 0. A
 * single-permit semaphore stops scans and the preload from overlapping. Per-log byte offsets
 * stored in the repository let each scan resume where the last one stopped. Query methods merge
 * stored records with a caller-supplied lookup of online players to build province summaries,
 * paged province lists, player details and IP lookups, and a banned IP that joins triggers
 * enforcement.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ArkData;
using NLog;
using ServerManagerTool.Common.Utils;

using Logger = NLog.Logger;

namespace ServerManagerTool.Lib.WebControl
{
    /// <summary>
    /// Singleton with a private constructor, reached through Instance; all scanning state lives on
    /// that one object.
    /// </summary>
    internal sealed class PlayerGeoTrackerService
    {
        /// <summary>
        /// Unanchored, so the phrase may appear anywhere in the line. It captures a hex account id
        /// and an IP written as four dot-separated groups of one to three digits.
        /// </summary>
        private static readonly Regex IpLineRegex = new(
            @"IP for incoming account (?<playerId>[0-9a-fA-F]+) - IP (?<ip>\d{1,3}(?:\.\d{1,3}){3})",
            RegexOptions.Compiled);
        /// <summary>
        /// An optional leading timestamp with an underscore between date and time is skipped. The
        /// lazy name group stops at the first " [UniqueNetId:" and cannot contain ']'.
        /// </summary>
        private static readonly Regex JoinedLineRegex = new(
            @"(?:\d{4}\.\d{2}\.\d{2}_\d{2}\.\d{2}\.\d{2}: )?(?<playerName>[^\]]+?) \[UniqueNetId:(?<playerId>[0-9a-fA-F]+) Platform:[^\]]+\] joined this ARK!",
            RegexOptions.Compiled);
        /// <summary>
        /// Anchored at the start of the line. It captures the bracketed stamp in the form
        /// yyyy.MM.dd-HH.mm.ss:fff that ParseLogTimeUtc parses.
        /// </summary>
        private static readonly Regex BracketTimestampRegex = new(
            @"^\[(?<timestamp>\d{4}\.\d{2}\.\d{2}-\d{2}\.\d{2}\.\d{2}:\d{3})\]",
            RegexOptions.Compiled);

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly GeoRepository _repository;
        private readonly GeoIpResolver _resolver = new();
        /// <summary>
        /// One permit shared by ScanSafeAsync and PreloadLatestLogsSafeAsync. Both wait with a zero
        /// timeout, so a caller that finds a scan in progress skips its own run instead of
        /// queueing.
        /// </summary>
        private readonly SemaphoreSlim _scanGate = new(1, 1);

        /// <summary>
        /// Created stopped in Initialize and started only after the preload. It is set to null by
        /// ShutdownAsync, which is why every later use goes through ?.
        /// </summary>
        private Timer _scanTimer;
        /// <summary>
        /// Guards against a second Initialize and makes every scan entry point return 0 once
        /// ShutdownAsync has cleared it.
        /// </summary>
        private bool _running;
        private DateTime? _lastScanTimeUtc;
        private string _lastError = string.Empty;

        /// <summary>
        /// Runs on first access to Instance, opening the repository on the store file path.
        /// </summary>
        private PlayerGeoTrackerService()
        {
            _repository = new GeoRepository(GetStoreFilePath());
        }

        public static PlayerGeoTrackerService Instance { get; } = new();

        /// <summary>
        /// Returns at once if already running. Otherwise it creates the timer with infinite due
        /// time and period, so no tick can fire while the background task preloads. Only then does
        /// the timer start, at 10 seconds and every 8 seconds after that.
        /// </summary>
        public void Initialize()
        {
            if (_running)
            {
                return;
            }

            _running = true;
            _scanTimer = new Timer(async _ => await ScanSafeAsync(), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            _ = Task.Run(async () =>
            {
                try
                {
                    await PreloadLatestLogsSafeAsync();
                    // ShutdownAsync may have run while the preload was reading. Returning here
                    // leaves the timer stopped.
                    if (!_running)
                    {
                        return;
                    }

                    _scanTimer?.Change(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(8));
                    // Runs one scan right away instead of waiting 10 seconds. It resumes from the
                    // offsets the preload just saved, so it usually finds only lines written
                    // since.
                    await ScanSafeAsync();
                }
                catch (Exception ex)
                {
                    _lastError = ex.Message;
                    Logger.Error(ex, "Player geo tracker startup initialization failed.");
                    // If startup throws, periodic scanning is still started, so a failed preload
                    // does not stop tracking.
                    if (_running)
                    {
                        _scanTimer?.Change(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(8));
                    }
                }
            });
        }

        public async Task ShutdownAsync()
        {
            // Clearing the flag first makes any timer tick already queued return 0 from
            // ScanSafeAsync.
            _running = false;
            var timer = _scanTimer;
            _scanTimer = null;
            timer?.Dispose();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Builds a point-in-time snapshot for display. PendingCount is the number of players
        /// holding only one half of an IP/join pair.
        /// </summary>
        public GeoTrackerStatus GetStatus()
        {
            return new GeoTrackerStatus
            {
                Running = _running,
                LastScanTimeUtc = _lastScanTimeUtc,
                LastError = _lastError,
                PendingCount = _repository.GetPendingRecords().Count,
                TrackedLogs = _repository.GetOffsets(),
                MmdbAvailable = _resolver.IsMmdbAvailable,
                GeoIpSource = _resolver.MmdbSourceInfo
            };
        }

        /// <summary>
        /// Builds a fresh summary map per call, sets ModePlayers from the requested mode, then
        /// sorts by mode count, online count and history count, all descending. Province name
        /// breaks remaining ties, ignoring case.
        /// </summary>
        public List<GeoProvinceSummary> GetProvinceSummaries(GeoQueryOptions options, IReadOnlyDictionary<string, GeoOnlinePlayerInfo> onlineLookup)
        {
            return BuildProvinceSummaryMap(options.ServerProfileId, options.Keyword, onlineLookup)
                .Values
                .Select(item =>
                {
                    item.ModePlayers = GetModePlayerCount(item, options.Mode);
                    return item;
                })
                .OrderByDescending(item => item.ModePlayers)
                .ThenByDescending(item => item.OnlinePlayers)
                .ThenByDescending(item => item.HistoryPlayers)
                .ThenBy(item => item.Province, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        public GeoProvincePlayersResult GetProvincePlayers(string province, GeoQueryOptions options, IReadOnlyDictionary<string, GeoOnlinePlayerInfo> onlineLookup)
        {
            var normalizedProvince = NormalizeProvince(province);
            var summaryMap = BuildProvinceSummaryMap(options.ServerProfileId, options.Keyword, onlineLookup);
            // A province with no online or history entries still gets an empty summary, so callers
            // always receive one.
            if (!summaryMap.TryGetValue(normalizedProvince, out var summary))
            {
                summary = new GeoProvinceSummary { Province = normalizedProvince };
            }
            summary.ModePlayers = GetModePlayerCount(summary, options.Mode);

            var players = GetProvinceSnapshots(normalizedProvince, options, onlineLookup)
                .OrderByDescending(item => item.IsOnline)
                .ThenByDescending(item => item.LastSeenTimeUtc ?? item.LastJoinTimeUtc ?? DateTime.MinValue)
                .ThenBy(item => item.PlayerName, StringComparer.OrdinalIgnoreCase)
                .ToList();

            var total = players.Count;
            // Page and page size are clamped to at least 1. For example, page 3 with size 20 skips
            // 40 and takes 20, and page 0 is treated as page 1. Total counts every match before
            // paging.
            var skip = Math.Max(0, (Math.Max(1, options.Page) - 1) * Math.Max(1, options.PageSize));
            var take = Math.Max(1, options.PageSize);

            return new GeoProvincePlayersResult
            {
                Summary = summary,
                Total = total,
                Players = players.Skip(skip).Take(take).ToList()
            };
        }

        /// <summary>
        /// Returns null for an id that normalizes to blank. History is listed newest first, and
        /// when the player has no current record the newest history entry stands in as Current.
        /// </summary>
        public GeoPlayerDetail GetPlayerDetail(string playerId, IReadOnlyDictionary<string, GeoOnlinePlayerInfo> onlineLookup)
        {
            var normalizedPlayerId = PlayerIdNormalizer.Normalize(playerId);
            if (string.IsNullOrWhiteSpace(normalizedPlayerId))
            {
                return null;
            }

            var current = _repository.GetCurrentRecords()
                .FirstOrDefault(item => string.Equals(item.NormalizedPlayerId, normalizedPlayerId, StringComparison.OrdinalIgnoreCase));
            var history = _repository.GetHistoryRecords()
                .Where(item => string.Equals(item.NormalizedPlayerId, normalizedPlayerId, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(item => item.JoinTimeUtc)
                .Select(item => ToProvincePlayer(item, onlineLookup))
                .ToList();

            var currentView = current == null ? null : ToProvincePlayer(current, onlineLookup);
            if (currentView == null && history.Count > 0)
            {
                currentView = history[0];
            }

            return new GeoPlayerDetail
            {
                Current = currentView,
                History = history
            };
        }

        /// <summary>
        /// Matches the trimmed IP exactly, ignoring case. Current records and history are merged,
        /// with one row per server and player pair.
        /// </summary>
        public List<GeoProvincePlayer> GetPlayersByIp(string ip, IReadOnlyDictionary<string, GeoOnlinePlayerInfo> onlineLookup)
        {
            var normalizedIp = (ip ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(normalizedIp))
            {
                return new List<GeoProvincePlayer>();
            }

            var current = _repository.GetCurrentRecords()
                .Where(item => string.Equals(item.Ip, normalizedIp, StringComparison.OrdinalIgnoreCase))
                .Select(item => ToProvincePlayer(item, onlineLookup))
                .ToList();

            // Sorting before GroupBy keeps each group in join order, so First picks the newest
            // history entry for that server and player.
            var history = _repository.GetHistoryRecords()
                .Where(item => string.Equals(item.Ip, normalizedIp, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(item => item.JoinTimeUtc)
                .GroupBy(item => (item.ServerProfileId ?? string.Empty) + "|" + (item.NormalizedPlayerId ?? string.Empty), StringComparer.OrdinalIgnoreCase)
                .Select(group => group.First())
                .Select(item => ToProvincePlayer(item, onlineLookup))
                .ToList();

            // Current and history rows for the same server and player collapse into one. An online
            // row wins, then the latest seen or join time. A player seen on two servers from this
            // IP yields two rows.
            return current.Concat(history)
                .GroupBy(item => (item.ServerProfileId ?? string.Empty) + "|" + (!string.IsNullOrWhiteSpace(item.NormalizedPlayerId) ? item.NormalizedPlayerId : PlayerIdNormalizer.Normalize(item.PlayerId)), StringComparer.OrdinalIgnoreCase)
                .Select(group => group
                    .OrderByDescending(item => item.IsOnline)
                    .ThenByDescending(item => item.LastSeenTimeUtc ?? item.LastJoinTimeUtc ?? DateTime.MinValue)
                    .First())
                .OrderByDescending(item => item.IsOnline)
                .ThenByDescending(item => item.LastSeenTimeUtc ?? item.LastJoinTimeUtc ?? DateTime.MinValue)
                .ThenBy(item => item.PlayerName, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// Asks the repository for at least 200 entries, or five times the limit if larger, before
        /// filtering. A limit of 10 fetches 200, and a limit of 100 fetches 500. Sparse matches can
        /// therefore return fewer than the limit.
        /// </summary>
        public List<PlayerIpChangeRecord> GetRecentIpChanges(string serverProfileId, string keyword, int limit)
        {
            var normalizedKeyword = (keyword ?? string.Empty).Trim();
            var take = Math.Max(1, limit);
            return _repository.GetIpChanges(Math.Max(200, take * 5))
                .Where(item => MatchesServer(item.ServerProfileId, serverProfileId))
                .Where(item => string.IsNullOrWhiteSpace(normalizedKeyword)
                    || ((item.PlayerName + "\n" + item.RawPlayerId + "\n" + item.OldIp + "\n" + item.NewIp + "\n" + item.OldProvince + "\n" + item.NewProvince + "\n" + item.OldCity + "\n" + item.NewCity + "\n" + item.ServerName)
                        .ToLowerInvariant().Contains(normalizedKeyword.ToLowerInvariant())))
                .Take(take)
                .ToList();
        }

        public List<BannedIpRecord> GetBannedIps()
        {
            return _repository.GetBannedIps();
        }

        /// <summary>
        /// Returns null for a blank IP. Otherwise it upserts a ban, with each blank argument
        /// keeping the existing record's value or falling back to empty or the fixed default
        /// reason. The creation time survives updates, and the stored record is re-read and
        /// returned.
        /// </summary>
        public BannedIpRecord BanIp(string ip, string playerId, string playerName, string serverProfileId, string serverName, string reason)
        {
            var normalizedIp = (ip ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(normalizedIp))
            {
                return null;
            }

            var existing = _repository.GetBannedIp(normalizedIp);
            _repository.UpsertBannedIp(new BannedIpRecord
            {
                Ip = normalizedIp,
                CreatedByPlayerId = string.IsNullOrWhiteSpace(playerId) ? existing?.CreatedByPlayerId ?? string.Empty : playerId,
                CreatedByPlayerName = string.IsNullOrWhiteSpace(playerName) ? existing?.CreatedByPlayerName ?? string.Empty : playerName,
                CreatedByServerProfileId = string.IsNullOrWhiteSpace(serverProfileId) ? existing?.CreatedByServerProfileId ?? string.Empty : serverProfileId,
                CreatedByServerName = string.IsNullOrWhiteSpace(serverName) ? existing?.CreatedByServerName ?? string.Empty : serverName,
                Reason = string.IsNullOrWhiteSpace(reason) ? existing?.Reason ?? "WEB 封禁 IP" : reason.Trim(),
                CreatedAtUtc = existing?.CreatedAtUtc ?? DateTime.UtcNow,
                UpdatedAtUtc = DateTime.UtcNow
            });
            return _repository.GetBannedIp(normalizedIp);
        }

        public bool IsIpBanned(string ip)
        {
            return _repository.IsIpBanned((ip ?? string.Empty).Trim());
        }

        /// <summary>
        /// A null profileIds selects every server, while a non-null list that is empty after
        /// filtering selects none. History and offsets are cleared before the scan, so the scan
        /// rereads affected logs from the start. The scan count is 0 if another scan holds the
        /// gate.
        /// </summary>
        public async Task<object> RebuildAsync(IEnumerable<string> profileIds, bool resetOffsets, bool clearExistingHistory)
        {
            var normalizedIds = profileIds?
                .Where(item => !string.IsNullOrWhiteSpace(item))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            if (clearExistingHistory)
            {
                _repository.ClearHistory(normalizedIds);
            }

            if (resetOffsets)
            {
                _repository.ResetOffsets(normalizedIds);
            }

            var processedLogs = await ScanSafeAsync(normalizedIds);
            return new
            {
                started = true,
                processedLogs,
                resetOffsets,
                clearExistingHistory
            };
        }

        /// <summary>
        /// Returns the number of logs read, or 0 when stopped, when the gate is busy, or on any
        /// exception, which is stored in _lastError and logged rather than thrown. A successful run
        /// clears the error, stamps the scan time and passes a ten-minute window to CleanupPending.
        /// </summary>
        private async Task<int> ScanSafeAsync(IEnumerable<string> profileIds = null)
        {
            if (!_running)
            {
                return 0;
            }

            if (!await _scanGate.WaitAsync(0))
            {
                return 0;
            }

            try
            {
                var processedLogs = await ScanAsync(profileIds);
                _lastError = string.Empty;
                _lastScanTimeUtc = DateTime.UtcNow;
                // Runs after every successful scan, so unmatched halves are pruned on the same
                // schedule as scanning.
                _repository.CleanupPending(TimeSpan.FromMinutes(10));
                return processedLogs;
            }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                Logger.Error(ex, "Player geo tracker scan failed.");
                return 0;
            }
            finally
            {
                _scanGate.Release();
            }
        }

        /// <summary>
        /// Shares the gate and error handling with ScanSafeAsync. Each server's latest log is read
        /// from offset 0 whatever offset is stored, so lines already in that file are processed
        /// again at every startup.
        /// </summary>
        private async Task<int> PreloadLatestLogsSafeAsync()
        {
            if (!_running)
            {
                return 0;
            }

            if (!await _scanGate.WaitAsync(0))
            {
                return 0;
            }

            try
            {
                var serverContexts = await GetServerContextsAsync(null);
                var processedLogs = 0;
                foreach (var context in serverContexts)
                {
                    if (await PreloadServerLatestLogAsync(context))
                    {
                        processedLogs++;
                    }
                }

                _lastError = string.Empty;
                _lastScanTimeUtc = DateTime.UtcNow;
                _repository.CleanupPending(TimeSpan.FromMinutes(10));
                return processedLogs;
            }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                Logger.Error(ex, "Player geo tracker preload failed.");
                return 0;
            }
            finally
            {
                _scanGate.Release();
            }
        }

        /// <summary>
        /// Servers are scanned one after another. A server whose log path is missing adds nothing
        /// to the count.
        /// </summary>
        private async Task<int> ScanAsync(IEnumerable<string> profileIds)
        {
            var serverContexts = await GetServerContextsAsync(profileIds);
            var processedLogs = 0;

            foreach (var context in serverContexts)
            {
                if (await ScanServerLogAsync(context))
                {
                    processedLogs++;
                }
            }

            return processedLogs;
        }

        private async Task<bool> ScanServerLogAsync(GeoServerContext context)
        {
            var logFilePath = GetLatestServerLogFilePath(context);
            if (string.IsNullOrWhiteSpace(logFilePath) || !File.Exists(logFilePath))
            {
                return false;
            }

            // Offsets are keyed by the full log path, so the newest log file tracks its own
            // position.
            var offset = _repository.GetLogOffset(logFilePath);
            return await ProcessLogFileAsync(context, logFilePath, offset, persistOffset: true);
        }

        private async Task<bool> PreloadServerLatestLogAsync(GeoServerContext context)
        {
            var logFilePath = GetLatestServerLogFilePath(context);
            if (string.IsNullOrWhiteSpace(logFilePath) || !File.Exists(logFilePath))
            {
                return false;
            }

            return await ProcessLogFileAsync(context, logFilePath, 0, persistOffset: true);
        }

        /// <summary>
        /// Reads from offset to the end of the file and processes only complete lines. It returns
        /// true whenever the file was opened, even if no line matched.
        /// </summary>
        private async Task<bool> ProcessLogFileAsync(GeoServerContext context, string logFilePath, long offset, bool persistOffset)
        {
            DateTime? lastLineTimeUtc = null;

            // ReadWrite sharing lets the game server keep appending while the file is read.
            using var stream = new FileStream(logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // An offset past the end means the file shrank or was replaced under the same path, so
            // reading restarts. For example, a stored offset of 5000 on a 1200-byte file becomes
            // 0.
            if (offset < 0 || offset > stream.Length)
            {
                offset = 0;
            }

            stream.Seek(offset, SeekOrigin.Begin);
            using var reader = new StreamReader(stream);
            var content = await reader.ReadToEndAsync();
            if (string.IsNullOrWhiteSpace(content))
            {
                // Whitespace-only content is consumed by saving the end position, with no line
                // timestamp.
                if (persistOffset)
                {
                    _repository.UpsertLogOffset(logFilePath, context.ProfileId, stream.Position, lastLineTimeUtc);
                }
                return true;
            }

            // 末尾未写完的行留到下次扫描
            var completeLength = content.LastIndexOf('\n') + 1;
            // "\r\n" is listed first so CRLF endings split without leaving a stray '\r', and empty
            // lines are dropped.
            var lines = content.Substring(0, completeLength).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                var observedLineTimeUtc = await ProcessLogLineAsync(context, line);
                if (observedLineTimeUtc.HasValue)
                {
                    lastLineTimeUtc = observedLineTimeUtc;
                }
            }

            if (persistOffset)
            {
                // Saves the end position minus the encoded size of the unfinished tail. For
                // example, reading from 4000 to 5000 with 50 bytes after the last newline saves
                // 4950. The last timestamp seen in the batch is stored with it.
                _repository.UpsertLogOffset(logFilePath, context.ProfileId, stream.Position - reader.CurrentEncoding.GetByteCount(content.Substring(completeLength)), lastLineTimeUtc);
            }
            return true;
        }

        /// <summary>
        /// Returns the line's bracket timestamp, or null, whether or not the line matched. An IP
        /// line is never also tested as a join line. Either half can arrive first, because
        /// finalization waits for both.
        /// </summary>
        private async Task<DateTime?> ProcessLogLineAsync(GeoServerContext context, string line)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                return null;
            }

            var logTimeUtc = ParseLogTimeUtc(line);
            var ipMatch = IpLineRegex.Match(line);
            if (ipMatch.Success)
            {
                var rawPlayerId = ipMatch.Groups["playerId"].Value.Trim();
                var normalizedPlayerId = PlayerIdNormalizer.Normalize(rawPlayerId);
                var ip = ipMatch.Groups["ip"].Value.Trim();
                _repository.UpsertPendingIp(normalizedPlayerId, rawPlayerId, ip, logTimeUtc, line, context.ProfileId, context.ServerName);
                await TryFinalizePendingAsync(context, normalizedPlayerId);
                return logTimeUtc;
            }

            var joinedMatch = JoinedLineRegex.Match(line);
            if (joinedMatch.Success)
            {
                var rawPlayerId = joinedMatch.Groups["playerId"].Value.Trim();
                var normalizedPlayerId = PlayerIdNormalizer.Normalize(rawPlayerId);
                var playerName = joinedMatch.Groups["playerName"].Value.Trim();
                _repository.UpsertPendingJoin(normalizedPlayerId, rawPlayerId, playerName, logTimeUtc, line, context.ProfileId, context.ServerName);
                await TryFinalizePendingAsync(context, normalizedPlayerId);
                return logTimeUtc;
            }

            return logTimeUtc;
        }

        /// <summary>
        /// Turns a pending pair into stored records only once both the IP and the player name are
        /// present. Otherwise it returns and waits for the other line.
        /// </summary>
        private async Task TryFinalizePendingAsync(GeoServerContext context, string normalizedPlayerId)
        {
            var pending = _repository.GetPendingRecord(normalizedPlayerId);
            if (pending == null || string.IsNullOrWhiteSpace(pending.PendingIp) || string.IsNullOrWhiteSpace(pending.PendingPlayerName))
            {
                return;
            }

            var lookup = await _resolver.ResolveAsync(pending.PendingIp);
            // Character, tribe and level come from the server's save data when it can be read. A
            // null result leaves those fields empty or zero.
            var localPlayer = TryLoadLocalPlayerData(context, pending.RawPlayerId);
            // The join line's time is preferred, then the IP line's, then the current time. A pair
            // whose lines carry no bracket stamp is dated when it is processed.
            var joinTimeUtc = pending.JoinLogTimeUtc ?? pending.IpLogTimeUtc ?? DateTime.UtcNow;
            var currentRecord = _repository.GetCurrentRecord(normalizedPlayerId);

            var historyRecord = new PlayerGeoHistoryRecord
            {
                NormalizedPlayerId = normalizedPlayerId,
                RawPlayerId = pending.RawPlayerId,
                PlayerName = FirstValue(pending.PendingPlayerName, localPlayer?.PlayerName, pending.RawPlayerId),
                Ip = pending.PendingIp,
                Country = lookup.Country,
                Province = lookup.Province,
                City = lookup.City,
                ServerProfileId = context.ProfileId,
                ServerName = context.ServerName,
                JoinTimeUtc = joinTimeUtc,
                CharacterName = localPlayer?.CharacterName ?? string.Empty,
                CharacterId = localPlayer?.CharacterId ?? 0,
                TribeName = localPlayer?.Tribe?.Name ?? string.Empty,
                Level = localPlayer?.Level ?? 0,
                RawIpLogLine = pending.RawIpLogLine,
                RawJoinLogLine = pending.RawJoinLogLine,
                CreatedAtUtc = DateTime.UtcNow
            };

            // An IP change is logged only when the previous current record has a non-blank IP that
            // differs. A first sighting or a rejoin from the same IP logs nothing.
            if (currentRecord != null && !string.IsNullOrWhiteSpace(currentRecord.Ip) && !string.Equals(currentRecord.Ip, historyRecord.Ip, StringComparison.OrdinalIgnoreCase))
            {
                _repository.AddIpChange(new PlayerIpChangeRecord
                {
                    NormalizedPlayerId = historyRecord.NormalizedPlayerId,
                    RawPlayerId = historyRecord.RawPlayerId,
                    PlayerName = historyRecord.PlayerName,
                    OldIp = currentRecord.Ip,
                    NewIp = historyRecord.Ip,
                    OldProvince = currentRecord.Province,
                    NewProvince = historyRecord.Province,
                    OldCity = currentRecord.City,
                    NewCity = historyRecord.City,
                    ServerProfileId = historyRecord.ServerProfileId,
                    ServerName = historyRecord.ServerName,
                    ChangedAtUtc = DateTime.UtcNow
                });
            }

            _repository.AddHistory(historyRecord);
            // The current record is replaced by this join, so both last-join and last-seen take
            // the join time.
            _repository.UpsertCurrent(new PlayerGeoCurrentRecord
            {
                NormalizedPlayerId = historyRecord.NormalizedPlayerId,
                RawPlayerId = historyRecord.RawPlayerId,
                PlayerName = historyRecord.PlayerName,
                Ip = historyRecord.Ip,
                Country = historyRecord.Country,
                Province = historyRecord.Province,
                City = historyRecord.City,
                ServerProfileId = historyRecord.ServerProfileId,
                ServerName = historyRecord.ServerName,
                LastJoinTimeUtc = historyRecord.JoinTimeUtc,
                LastSeenTimeUtc = historyRecord.JoinTimeUtc,
                LastCharacterName = historyRecord.CharacterName,
                LastCharacterId = historyRecord.CharacterId,
                LastTribeName = historyRecord.TribeName,
                LastLevel = historyRecord.Level,
                UpdatedAtUtc = DateTime.UtcNow
            });

            _repository.RemovePending(normalizedPlayerId);
            // Enforcement runs after the records are saved, so a banned player's join is still in
            // history.
            if (_repository.IsIpBanned(historyRecord.Ip))
            {
                await WebControlService.Instance.EnforceGeoIpBanAsync(historyRecord.Ip, historyRecord.RawPlayerId, historyRecord.PlayerName, historyRecord.ServerProfileId);
            }
        }

        /// <summary>
        /// Resolves the profile's save directory from the snapshot and loads its player data, then
        /// picks the entry whose normalized id matches. A missing directory, no match, or any
        /// exception (logged at debug level) gives null.
        /// </summary>
        private static ArkData.PlayerData TryLoadLocalPlayerData(GeoServerContext context, string playerId)
        {
            try
            {
                var saveDirectory = ServerProfile.ResolveProfileSavePath(
                    context.Snapshot.InstallDirectory,
                    context.Snapshot.AltSaveDirectoryName,
                    context.Snapshot.PGM_Enabled,
                    context.Snapshot.PGM_Name,
                    context.Snapshot.ServerMap);
                if (string.IsNullOrWhiteSpace(saveDirectory) || !Directory.Exists(saveDirectory))
                {
                    return null;
                }

                var dataContainer = ArkData.DataContainer.Create(saveDirectory, saveDirectory);
                var normalizedPlayerId = PlayerIdNormalizer.Normalize(playerId);
                return dataContainer?.Players?.FirstOrDefault(item =>
                    string.Equals(PlayerIdNormalizer.Normalize(item?.PlayerId), normalizedPlayerId, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                Logger.Debug(ex, $"Failed to load local player data for geo tracker. {context.ProfileId}:{playerId}");
                return null;
            }
        }

        /// <summary>
        /// Returns null when the line has no leading bracket stamp. The stamp is read as the
        /// machine's local time and converted to UTC.
        /// </summary>
        private static DateTime? ParseLogTimeUtc(string line)
        {
            var match = BracketTimestampRegex.Match(line ?? string.Empty);
            if (!match.Success)
            {
                return null;
            }

            if (DateTime.TryParseExact(
                    match.Groups["timestamp"].Value,
                    "yyyy.MM.dd-HH.mm.ss:fff",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeLocal,
                    out var localTime))
            {
                return localTime.ToUniversalTime();
            }

            return null;
        }

        /// <summary>
        /// Groups by province, counting online players from current records present in the lookup.
        /// History (filtered by server and keyword, not by time) feeds distinct-player sets for all
        /// time and for rolling 24-hour, 7-day and 30-day windows. A player who joined twice in the
        /// last hour counts once in each set.
        /// </summary>
        private Dictionary<string, GeoProvinceSummary> BuildProvinceSummaryMap(string serverProfileId, string keyword, IReadOnlyDictionary<string, GeoOnlinePlayerInfo> onlineLookup)
        {
            var summaries = new Dictionary<string, GeoProvinceSummary>(StringComparer.OrdinalIgnoreCase);
            var serverCounts = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            var historyPlayers = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            var last24hPlayers = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            var last7dPlayers = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            var last30dPlayers = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            var now = DateTime.UtcNow;
            var windowStart24h = now.AddDays(-1);
            var windowStart7d = now.AddDays(-7);
            var windowStart30d = now.AddDays(-30);

            foreach (var onlineItem in GetOnlinePlayerSnapshots(serverProfileId, keyword, onlineLookup))
            {
                var province = NormalizeProvince(onlineItem.Province);
                var summary = GetOrCreateSummary(summaries, province);
                // Every row from GetOnlinePlayerSnapshots has IsOnline set, so each adds one. The
                // province comes from the stored record, not from the live data.
                summary.OnlinePlayers += onlineItem.IsOnline ? 1 : 0;
                AddServer(serverCounts, province, onlineItem.ServerProfileId);
            }

            foreach (var history in FilterHistoryRecords(_repository.GetHistoryRecords(), serverProfileId, keyword, null))
            {
                var province = NormalizeProvince(history.Province);
                var playerKey = GetPlayerKey(history.NormalizedPlayerId, history.RawPlayerId);
                // The summary is created before the key check, so a province still appears when
                // its entries have no usable player id.
                GetOrCreateSummary(summaries, province);
                AddServer(serverCounts, province, history.ServerProfileId);
                if (string.IsNullOrWhiteSpace(playerKey))
                {
                    continue;
                }

                AddPlayer(historyPlayers, province, playerKey);
                if (history.JoinTimeUtc >= windowStart24h)
                {
                    AddPlayer(last24hPlayers, province, playerKey);
                }
                if (history.JoinTimeUtc >= windowStart7d)
                {
                    AddPlayer(last7dPlayers, province, playerKey);
                }
                if (history.JoinTimeUtc >= windowStart30d)
                {
                    AddPlayer(last30dPlayers, province, playerKey);
                }
            }

            foreach (var summary in summaries.Values)
            {
                summary.HistoryPlayers = GetCount(historyPlayers, summary.Province);
                summary.Last24hPlayers = GetCount(last24hPlayers, summary.Province);
                summary.Last7dPlayers = GetCount(last7dPlayers, summary.Province);
                summary.Last30dPlayers = GetCount(last30dPlayers, summary.Province);
                // Servers are the union of profile ids seen in online rows and in history for that
                // province.
                summary.ServerCount = GetCount(serverCounts, summary.Province);
            }

            return summaries;
        }

        /// <summary>
        /// Online mode uses the same current-record view as the summaries. Other modes filter
        /// history by the rolling window, with no window for history mode. They keep one row per
        /// player key, the newest join, even when the player joined on several servers.
        /// </summary>
        private List<GeoProvincePlayer> GetProvinceSnapshots(string province, GeoQueryOptions options, IReadOnlyDictionary<string, GeoOnlinePlayerInfo> onlineLookup)
        {
            var normalizedProvince = NormalizeProvince(province);
            if (string.Equals(NormalizeMode(options.Mode), "online", StringComparison.OrdinalIgnoreCase))
            {
                return GetOnlinePlayerSnapshots(options.ServerProfileId, options.Keyword, onlineLookup)
                    .Where(item => string.Equals(NormalizeProvince(item.Province), normalizedProvince, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }

            var windowStartUtc = GetWindowStartUtc(options.Mode);
            return FilterHistoryRecords(_repository.GetHistoryRecords(), options.ServerProfileId, options.Keyword, windowStartUtc)
                .Where(item => string.Equals(NormalizeProvince(item.Province), normalizedProvince, StringComparison.OrdinalIgnoreCase))
                .GroupBy(item => GetPlayerKey(item.NormalizedPlayerId, item.RawPlayerId), StringComparer.OrdinalIgnoreCase)
                .Select(group => group.OrderByDescending(item => item.JoinTimeUtc).First())
                .Select(item => ToProvincePlayer(item, onlineLookup))
                .ToList();
        }

        /// <summary>
        /// The online lookup is keyed by normalized player id. The keyword test runs after live
        /// data is merged, so current names and character names can match.
        /// </summary>
        private List<GeoProvincePlayer> GetOnlinePlayerSnapshots(string serverProfileId, string keyword, IReadOnlyDictionary<string, GeoOnlinePlayerInfo> onlineLookup)
        {
            return _repository.GetCurrentRecords()
                .Where(item => onlineLookup.ContainsKey(item.NormalizedPlayerId))
                .Where(item => MatchesServer(item.ServerProfileId, serverProfileId))
                .Select(item => ToProvincePlayer(item, onlineLookup))
                .Where(item => MatchesKeyword(item, keyword))
                .ToList();
        }

        private static GeoProvinceSummary GetOrCreateSummary(IDictionary<string, GeoProvinceSummary> summaries, string province)
        {
            if (!summaries.TryGetValue(province, out var item))
            {
                item = new GeoProvinceSummary
                {
                    Province = province
                };
                summaries[province] = item;
            }

            return item;
        }

        private static void AddServer(IDictionary<string, HashSet<string>> serverCounts, string province, string serverProfileId)
        {
            if (string.IsNullOrWhiteSpace(serverProfileId))
            {
                return;
            }

            if (!serverCounts.TryGetValue(province, out var set))
            {
                set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                serverCounts[province] = set;
            }

            set.Add(serverProfileId);
        }

        private static void AddPlayer(IDictionary<string, HashSet<string>> playerCounts, string province, string playerKey)
        {
            if (string.IsNullOrWhiteSpace(playerKey))
            {
                return;
            }

            if (!playerCounts.TryGetValue(province, out var set))
            {
                set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                playerCounts[province] = set;
            }

            set.Add(playerKey);
        }

        private static int GetCount(IReadOnlyDictionary<string, HashSet<string>> values, string province)
        {
            return values.TryGetValue(province, out var set) ? set.Count : 0;
        }

        /// <summary>
        /// Any unrecognized or blank mode counts online players, matching NormalizeMode.
        /// </summary>
        private static int GetModePlayerCount(GeoProvinceSummary summary, string mode)
        {
            return NormalizeMode(mode) switch
            {
                "24h" => summary.Last24hPlayers,
                "7d" => summary.Last7dPlayers,
                "30d" => summary.Last30dPlayers,
                "history" => summary.HistoryPlayers,
                _ => summary.OnlinePlayers
            };
        }

        /// <summary>
        /// Blank or null provinces all fall under the same fixed placeholder label, so they group
        /// as one province.
        /// </summary>
        private static string NormalizeProvince(string province)
        {
            var normalized = (province ?? string.Empty).Trim();
            return string.IsNullOrWhiteSpace(normalized) ? "未知" : normalized;
        }

        /// <summary>
        /// Uses the stored normalized id when set and otherwise normalizes the raw id, so records
        /// written without a normalized id still group by player.
        /// </summary>
        private static string GetPlayerKey(string normalizedPlayerId, string rawPlayerId)
        {
            return !string.IsNullOrWhiteSpace(normalizedPlayerId)
                ? normalizedPlayerId
                : PlayerIdNormalizer.Normalize(rawPlayerId);
        }

        /// <summary>
        /// A null sequence yields an empty list. The window start is inclusive, and a null window
        /// keeps every record.
        /// </summary>
        private static List<PlayerGeoHistoryRecord> FilterHistoryRecords(IEnumerable<PlayerGeoHistoryRecord> records, string serverProfileId, string keyword, DateTime? windowStartUtc)
        {
            return (records ?? Enumerable.Empty<PlayerGeoHistoryRecord>())
                .Where(item => MatchesServer(item.ServerProfileId, serverProfileId))
                .Where(item => !windowStartUtc.HasValue || item.JoinTimeUtc >= windowStartUtc.Value)
                .Where(item => MatchesKeyword(item, keyword))
                .ToList();
        }

        /// <summary>
        /// Trims and lowercases, so " 7D " becomes "7d". A blank value or any other string, such as
        /// "week", becomes "online".
        /// </summary>
        private static string NormalizeMode(string mode)
        {
            var normalized = (mode ?? string.Empty).Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(normalized))
            {
                return "online";
            }

            return normalized switch
            {
                "24h" => normalized,
                "7d" => normalized,
                "30d" => normalized,
                "history" => normalized,
                "online" => normalized,
                _ => "online"
            };
        }

        /// <summary>
        /// Windows roll back from the moment of the call. Online and history modes have no start.
        /// </summary>
        private static DateTime? GetWindowStartUtc(string mode)
        {
            return NormalizeMode(mode) switch
            {
                "24h" => DateTime.UtcNow.AddDays(-1),
                "7d" => DateTime.UtcNow.AddDays(-7),
                "30d" => DateTime.UtcNow.AddDays(-30),
                _ => null
            };
        }

        /// <summary>
        /// Builds the row from the stored record, then, if the lookup contains the player, marks it
        /// online. Non-blank live strings and positive live numbers override stored ones, and
        /// last-seen always takes the live value.
        /// </summary>
        private static GeoProvincePlayer ToProvincePlayer(PlayerGeoCurrentRecord record, IReadOnlyDictionary<string, GeoOnlinePlayerInfo> onlineLookup)
        {
            var result = new GeoProvincePlayer
            {
                PlayerId = record.RawPlayerId,
                NormalizedPlayerId = record.NormalizedPlayerId,
                PlayerName = record.PlayerName,
                Ip = record.Ip,
                Country = record.Country,
                Province = record.Province,
                City = record.City,
                ServerProfileId = record.ServerProfileId,
                ServerName = record.ServerName,
                IsOnline = false,
                LastJoinTimeUtc = record.LastJoinTimeUtc,
                LastSeenTimeUtc = record.LastSeenTimeUtc,
                CharacterName = record.LastCharacterName,
                CharacterId = record.LastCharacterId,
                TribeName = record.LastTribeName,
                Level = record.LastLevel
            };

            if (onlineLookup.TryGetValue(record.NormalizedPlayerId, out var online))
            {
                result.IsOnline = true;
                result.PlayerId = string.IsNullOrWhiteSpace(online.PlayerId) ? result.PlayerId : online.PlayerId;
                result.PlayerName = FirstValue(online.PlayerName, result.PlayerName);
                result.ServerProfileId = FirstValue(online.ProfileId, result.ServerProfileId);
                result.ServerName = FirstValue(online.ServerName, result.ServerName);
                result.CharacterName = FirstValue(online.CharacterName, result.CharacterName);
                result.CharacterId = online.CharacterId > 0 ? online.CharacterId : result.CharacterId;
                result.TribeName = FirstValue(online.TribeName, result.TribeName);
                result.Level = online.Level > 0 ? online.Level : result.Level;
                result.LastSeenTimeUtc = online.LastSeenTimeUtc;
            }

            return result;
        }

        /// <summary>
        /// Adapts a history entry to the current-record overload, using its join time as both
        /// last-join and last-seen time.
        /// </summary>
        private static GeoProvincePlayer ToProvincePlayer(PlayerGeoHistoryRecord record, IReadOnlyDictionary<string, GeoOnlinePlayerInfo> onlineLookup)
        {
            return ToProvincePlayer(new PlayerGeoCurrentRecord
            {
                NormalizedPlayerId = record.NormalizedPlayerId,
                RawPlayerId = record.RawPlayerId,
                PlayerName = record.PlayerName,
                Ip = record.Ip,
                Country = record.Country,
                Province = record.Province,
                City = record.City,
                ServerProfileId = record.ServerProfileId,
                ServerName = record.ServerName,
                LastJoinTimeUtc = record.JoinTimeUtc,
                LastSeenTimeUtc = record.JoinTimeUtc,
                LastCharacterName = record.CharacterName,
                LastCharacterId = record.CharacterId,
                LastTribeName = record.TribeName,
                LastLevel = record.Level
            }, onlineLookup);
        }

        /// <summary>
        /// A blank filter matches every server, and comparison ignores case.
        /// </summary>
        private static bool MatchesServer(string candidateProfileId, string filterProfileId)
        {
            return string.IsNullOrWhiteSpace(filterProfileId) || string.Equals(candidateProfileId, filterProfileId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies only the fields the matcher reads, so history and live rows are searched the same
        /// way.
        /// </summary>
        private static bool MatchesKeyword(PlayerGeoHistoryRecord record, string keyword)
        {
            return MatchesKeyword(new GeoProvincePlayer
            {
                PlayerId = record.RawPlayerId,
                PlayerName = record.PlayerName,
                Ip = record.Ip,
                CharacterName = record.CharacterName,
                TribeName = record.TribeName,
                ServerName = record.ServerName
            }, keyword);
        }

        /// <summary>
        /// A blank keyword matches everything. Otherwise both sides are lowercased for a substring
        /// test, so "abc" matches the name "xABCx".
        /// </summary>
        private static bool MatchesKeyword(GeoProvincePlayer player, string keyword)
        {
            var normalizedKeyword = (keyword ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(normalizedKeyword))
            {
                return true;
            }

            var content = (player.PlayerId + "\n" + player.PlayerName + "\n" + player.Ip + "\n" + player.CharacterName + "\n" + player.TribeName + "\n" + player.ServerName)
                .ToLowerInvariant();
            return content.Contains(normalizedKeyword.ToLowerInvariant());
        }

        /// <summary>
        /// Skips null, empty and whitespace values and returns the first remaining one, or an empty
        /// string when none is left.
        /// </summary>
        private static string FirstValue(params string[] values)
        {
            foreach (var value in values)
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    return value;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The server list and profiles are read on the WPF dispatcher thread. The profile values
        /// are copied into snapshots, so the caller can use them after returning to a background
        /// thread. A null filter keeps every server that has both a profile and a runtime, and a
        /// blank server name falls back to the profile name.
        /// </summary>
        private static async Task<List<GeoServerContext>> GetServerContextsAsync(IEnumerable<string> profileIds)
        {
            return await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var filter = profileIds?.Where(item => !string.IsNullOrWhiteSpace(item)).Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToHashSet(StringComparer.OrdinalIgnoreCase);
                return ServerManager.Instance.Servers
                    .Where(item => item?.Profile != null && item.Runtime != null)
                    .Where(item => filter == null || filter.Contains(item.Profile.ProfileID))
                    .Select(item => new GeoServerContext
                    {
                        ProfileId = item.Profile.ProfileID,
                        ProfileName = item.Profile.ProfileName,
                        ServerName = string.IsNullOrWhiteSpace(item.Profile.ServerName) ? item.Profile.ProfileName : item.Profile.ServerName,
                        Snapshot = ServerProfileSnapshot.Create(item.Profile)
                    })
                    .ToList();
            });
        }

        /// <summary>
        /// Returns an empty string when there is no install directory or logs directory, or no .log
        /// file. Among .log files the most recently written wins, with the larger file breaking
        /// ties. If listing the files fails, a fixed file name is returned, and callers check that
        /// it exists.
        /// </summary>
        private static string GetLatestServerLogFilePath(GeoServerContext context)
        {
            if (context?.Snapshot == null || string.IsNullOrWhiteSpace(context.Snapshot.InstallDirectory))
            {
                return string.Empty;
            }

            var logsDirectory = Path.Combine(context.Snapshot.InstallDirectory, Config.Default.SavedRelativePath, Config.Default.LogsDir);
            if (!Directory.Exists(logsDirectory))
            {
                return string.Empty;
            }

            try
            {
                return Directory.GetFiles(logsDirectory, "*.log", SearchOption.TopDirectoryOnly)
                    .Select(path => new FileInfo(path))
                    .OrderByDescending(file => file.LastWriteTimeUtc)
                    .ThenByDescending(file => file.Length)
                    .Select(file => file.FullName)
                    .FirstOrDefault() ?? string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Debug(ex, "Failed to enumerate log files for geo tracker. " + context.ProfileId);
                return Path.Combine(logsDirectory, "ShooterGame.log");
            }
        }

        /// <summary>
        /// Places the store under the configured data directory, or the application base directory
        /// when that setting is blank.
        /// </summary>
        private static string GetStoreFilePath()
        {
            var dataDir = Config.Default.DataDir;
            if (string.IsNullOrWhiteSpace(dataDir))
            {
                dataDir = AppDomain.CurrentDomain.BaseDirectory;
            }

            return Path.Combine(dataDir, "WebControl", "player-geo-store.json");
        }

        /// <summary>
        /// Per-scan view of one server, built on the UI thread so log scanning needs no access to
        /// live profile objects.
        /// </summary>
        private sealed class GeoServerContext
        {
            public string ProfileId { get; set; }
            public string ProfileName { get; set; }
            public string ServerName { get; set; }
            public ServerProfileSnapshot Snapshot { get; set; }
        }
    }
}

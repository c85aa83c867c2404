/*
 * Keeps player geo data in one JSON file on disk. That data covers pending records built from IP
 * and join log lines, current per-player records, join history, IP changes, banned IPs and
 * per-log-file read offsets. Every public method takes one lock and works on the in-memory
 * GeoStoreDocument, and each mutating method rewrites the whole file through Save before releasing
 * the lock. Readers receive Clone() results rather than the stored instances. The constructor
 * loads or creates the file once, and a store that fails JSON parsing is reset to empty only after
 * it has been copied to a backup file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace ServerManagerTool.Lib.WebControl
{
    internal sealed class GeoRepository
    {
        /// <summary>
        /// Target JSON path. Load and Save create its directory, falling back to the application
        /// base directory when Path.GetDirectoryName returns null.
        /// </summary>
        private readonly string _storeFilePath;
        /// <summary>
        /// Single lock guarding _store. Public methods and Load take it, and Save, TrySave and
        /// NormalizeStore run only while it is already held.
        /// </summary>
        private readonly object _sync = new object();

        /// <summary>
        /// Replaced only inside Load and mutated in place elsewhere. After a successful
        /// deserialize, NormalizeStore guarantees that none of its lists are null.
        /// </summary>
        private GeoStoreDocument _store;

        public GeoRepository(string storeFilePath)
        {
            _storeFilePath = storeFilePath;
            // Load runs synchronously here, so construction touches disk and can throw on I/O
            // errors or on an unparsable file that could not be backed up.
            Load();
        }

        public List<PlayerGeoCurrentRecord> GetCurrentRecords()
        {
            lock (_sync)
            {
                // Each item is cloned, so callers don't hold references to objects inside _store.
                return _store.CurrentPlayers.Select(item => item.Clone()).ToList();
            }
        }

        public PlayerGeoCurrentRecord GetCurrentRecord(string normalizedPlayerId)
        {
            lock (_sync)
            {
                // The player id match ignores case, and ?. returns null when nothing matches
                // instead of calling Clone on null.
                return _store.CurrentPlayers.FirstOrDefault(item => string.Equals(item.NormalizedPlayerId, normalizedPlayerId, StringComparison.OrdinalIgnoreCase))?.Clone();
            }
        }

        public List<PlayerGeoHistoryRecord> GetHistoryRecords()
        {
            lock (_sync)
            {
                return _store.HistoryPlayers.Select(item => item.Clone()).ToList();
            }
        }

        public List<GeoPendingRecord> GetPendingRecords()
        {
            lock (_sync)
            {
                return _store.PendingPlayers.Select(item => item.Clone()).ToList();
            }
        }

        public GeoPendingRecord GetPendingRecord(string normalizedPlayerId)
        {
            lock (_sync)
            {
                return _store.PendingPlayers.FirstOrDefault(item => string.Equals(item.NormalizedPlayerId, normalizedPlayerId, StringComparison.OrdinalIgnoreCase))?.Clone();
            }
        }

        /// <summary>
        /// Merges the IP half of a pending record, creating the record if absent. A blank id is
        /// ignored without saving.
        /// </summary>
        public void UpsertPendingIp(
            string normalizedPlayerId,
            string rawPlayerId,
            string ip,
            DateTime? logTimeUtc,
            string rawLine,
            string profileId,
            string serverName)
        {
            if (string.IsNullOrWhiteSpace(normalizedPlayerId))
            {
                return;
            }

            lock (_sync)
            {
                var pending = _store.PendingPlayers.FirstOrDefault(item => string.Equals(item.NormalizedPlayerId, normalizedPlayerId, StringComparison.OrdinalIgnoreCase));
                if (pending == null)
                {
                    pending = new GeoPendingRecord { NormalizedPlayerId = normalizedPlayerId };
                    _store.PendingPlayers.Add(pending);
                }

                // ?? keeps the previous value only for null arguments, and an empty string still
                // overwrites. This lets an IP line and a join line arrive in either order and fill
                // the same record.
                pending.RawPlayerId = rawPlayerId ?? pending.RawPlayerId;
                pending.PendingIp = ip ?? pending.PendingIp;
                pending.IpLogTimeUtc = logTimeUtc ?? pending.IpLogTimeUtc;
                pending.RawIpLogLine = rawLine ?? pending.RawIpLogLine;
                pending.ServerProfileId = profileId ?? pending.ServerProfileId;
                pending.ServerName = serverName ?? pending.ServerName;
                // Stamped on every upsert, and CleanupPending ages entries by this value rather
                // than by the log times.
                pending.UpdatedAtUtc = DateTime.UtcNow;
                Save();
            }
        }

        /// <summary>
        /// Join-line counterpart of UpsertPendingIp. RawPlayerId, ServerProfileId and ServerName
        /// are shared with it, so the later call with a non-null value wins for those fields.
        /// </summary>
        public void UpsertPendingJoin(
            string normalizedPlayerId,
            string rawPlayerId,
            string playerName,
            DateTime? logTimeUtc,
            string rawLine,
            string profileId,
            string serverName)
        {
            if (string.IsNullOrWhiteSpace(normalizedPlayerId))
            {
                return;
            }

            lock (_sync)
            {
                var pending = _store.PendingPlayers.FirstOrDefault(item => string.Equals(item.NormalizedPlayerId, normalizedPlayerId, StringComparison.OrdinalIgnoreCase));
                if (pending == null)
                {
                    pending = new GeoPendingRecord { NormalizedPlayerId = normalizedPlayerId };
                    _store.PendingPlayers.Add(pending);
                }

                pending.RawPlayerId = rawPlayerId ?? pending.RawPlayerId;
                pending.PendingPlayerName = playerName ?? pending.PendingPlayerName;
                pending.JoinLogTimeUtc = logTimeUtc ?? pending.JoinLogTimeUtc;
                pending.RawJoinLogLine = rawLine ?? pending.RawJoinLogLine;
                pending.ServerProfileId = profileId ?? pending.ServerProfileId;
                pending.ServerName = serverName ?? pending.ServerName;
                pending.UpdatedAtUtc = DateTime.UtcNow;
                Save();
            }
        }

        public void RemovePending(string normalizedPlayerId)
        {
            lock (_sync)
            {
                // Removes every case-insensitive match and saves even when nothing was removed.
                _store.PendingPlayers.RemoveAll(item => string.Equals(item.NormalizedPlayerId, normalizedPlayerId, StringComparison.OrdinalIgnoreCase));
                Save();
            }
        }

        /// <summary>
        /// Drops pending records not updated within ttl.
        /// </summary>
        public void CleanupPending(TimeSpan ttl)
        {
            lock (_sync)
            {
                var threshold = DateTime.UtcNow.Subtract(ttl);
                // The comparison is strict. For example, with ttl of 10 minutes at 12:00 the
                // threshold is 11:50, so an entry updated at 11:49 is removed and one updated at
                // 11:50 is kept.
                _store.PendingPlayers.RemoveAll(item => item.UpdatedAtUtc < threshold);
                Save();
            }
        }

        public long GetLogOffset(string logFilePath)
        {
            lock (_sync)
            {
                // An unknown path yields 0, so a log file with no record is read from its
                // beginning.
                return _store.LogOffsets.FirstOrDefault(item => string.Equals(item.LogFilePath, logFilePath, StringComparison.OrdinalIgnoreCase))?.LastOffset ?? 0;
            }
        }

        /// <summary>
        /// Records how far a log file has been read. Later calls for the same path, compared
        /// case-insensitively, update the same record.
        /// </summary>
        public void UpsertLogOffset(string logFilePath, string profileId, long offset, DateTime? lastLineTimeUtc)
        {
            lock (_sync)
            {
                var offsetRecord = _store.LogOffsets.FirstOrDefault(item => string.Equals(item.LogFilePath, logFilePath, StringComparison.OrdinalIgnoreCase));
                if (offsetRecord == null)
                {
                    offsetRecord = new GeoLogOffsetRecord { LogFilePath = logFilePath };
                    _store.LogOffsets.Add(offsetRecord);
                }

                offsetRecord.ServerProfileId = profileId ?? offsetRecord.ServerProfileId;
                // A negative offset is clamped, so -5 is stored as 0.
                offsetRecord.LastOffset = Math.Max(0, offset);
                // A null line time keeps the previous value, while the offset itself is always
                // replaced.
                offsetRecord.LastLineTimeUtc = lastLineTimeUtc ?? offsetRecord.LastLineTimeUtc;
                offsetRecord.UpdatedAtUtc = DateTime.UtcNow;
                Save();
            }
        }

        public List<GeoLogOffsetRecord> GetOffsets()
        {
            lock (_sync)
            {
                return _store.LogOffsets.Select(item => item.Clone()).ToList();
            }
        }

        public List<PlayerIpChangeRecord> GetIpChanges(int maxCount = 100)
        {
            lock (_sync)
            {
                // Newest first, with equal timestamps ordered by higher Id. Math.Max makes a
                // maxCount of 0 or -3 behave as 1.
                return _store.IpChanges
                    .OrderByDescending(item => item.ChangedAtUtc)
                    .ThenByDescending(item => item.Id)
                    .Take(Math.Max(1, maxCount))
                    .Select(item => item.Clone())
                    .ToList();
            }
        }

        public void AddIpChange(PlayerIpChangeRecord record)
        {
            // Rejects a null record, a blank id or IP, and a no-op change where old and new IP are
            // equal ignoring case.
            if (record == null || string.IsNullOrWhiteSpace(record.NormalizedPlayerId) || string.IsNullOrWhiteSpace(record.OldIp) || string.IsNullOrWhiteSpace(record.NewIp) ||
                string.Equals(record.OldIp, record.NewIp, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            lock (_sync)
            {
                // A duplicate is the same player with the same IP pair and timestamps under one
                // second apart. For example, records at 12:00:00.2 and 12:00:00.9 differ by 0.7 s
                // and count as one. This keeps a re-read log line from being stored twice.
                var exists = _store.IpChanges.Any(item =>
                    string.Equals(item.NormalizedPlayerId, record.NormalizedPlayerId, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(item.OldIp, record.OldIp, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(item.NewIp, record.NewIp, StringComparison.OrdinalIgnoreCase) &&
                    Math.Abs((item.ChangedAtUtc - record.ChangedAtUtc).TotalSeconds) < 1);
                if (exists)
                {
                    return;
                }

                // The next Id is the highest stored Id plus one: ids {1, 2, 5} give 6, and an
                // empty list gives 1. The Id is also written onto the caller's record before the
                // clone is stored.
                record.Id = (_store.IpChanges.Count == 0 ? 0 : _store.IpChanges.Max(item => item.Id)) + 1;
                _store.IpChanges.Add(record.Clone());
                Save();
            }
        }

        public List<BannedIpRecord> GetBannedIps()
        {
            lock (_sync)
            {
                // Most recently updated bans come first.
                return _store.BannedIps
                    .OrderByDescending(item => item.UpdatedAtUtc)
                    .Select(item => item.Clone())
                    .ToList();
            }
        }

        public BannedIpRecord GetBannedIp(string ip)
        {
            lock (_sync)
            {
                return _store.BannedIps.FirstOrDefault(item => string.Equals(item.Ip, ip, StringComparison.OrdinalIgnoreCase))?.Clone();
            }
        }

        public bool IsIpBanned(string ip)
        {
            lock (_sync)
            {
                // Case-insensitive exact match on the whole IP string, with no range or prefix
                // matching.
                return _store.BannedIps.Any(item => string.Equals(item.Ip, ip, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Adds a ban keyed by IP or merges into an existing one. A null record or blank IP is
        /// ignored.
        /// </summary>
        public void UpsertBannedIp(BannedIpRecord record)
        {
            if (record == null || string.IsNullOrWhiteSpace(record.Ip))
            {
                return;
            }

            lock (_sync)
            {
                var existing = _store.BannedIps.FirstOrDefault(item => string.Equals(item.Ip, record.Ip, StringComparison.OrdinalIgnoreCase));
                if (existing == null)
                {
                    // The clone is stored, so later edits to the caller's object don't reach the
                    // store.
                    _store.BannedIps.Add(record.Clone());
                }
                else
                {
                    // For the descriptive fields, a blank incoming value keeps what is stored, so
                    // a partial record never erases details.
                    existing.CreatedByPlayerId = string.IsNullOrWhiteSpace(record.CreatedByPlayerId) ? existing.CreatedByPlayerId : record.CreatedByPlayerId;
                    existing.CreatedByPlayerName = string.IsNullOrWhiteSpace(record.CreatedByPlayerName) ? existing.CreatedByPlayerName : record.CreatedByPlayerName;
                    existing.CreatedByServerProfileId = string.IsNullOrWhiteSpace(record.CreatedByServerProfileId) ? existing.CreatedByServerProfileId : record.CreatedByServerProfileId;
                    existing.CreatedByServerName = string.IsNullOrWhiteSpace(record.CreatedByServerName) ? existing.CreatedByServerName : record.CreatedByServerName;
                    existing.Reason = string.IsNullOrWhiteSpace(record.Reason) ? existing.Reason : record.Reason;
                    // Once set, CreatedAtUtc stays. The incoming value is used only while the
                    // stored one is still default(DateTime).
                    existing.CreatedAtUtc = existing.CreatedAtUtc == default(DateTime) ? record.CreatedAtUtc : existing.CreatedAtUtc;
                    // The incoming UpdatedAtUtc is used unless it is default, in which case the
                    // current UTC time is used.
                    existing.UpdatedAtUtc = record.UpdatedAtUtc == default(DateTime) ? DateTime.UtcNow : record.UpdatedAtUtc;
                }

                Save();
            }
        }

        public void RemoveBannedIp(string ip)
        {
            if (string.IsNullOrWhiteSpace(ip))
            {
                return;
            }

            lock (_sync)
            {
                // A blank IP returns early above without saving.
                _store.BannedIps.RemoveAll(item => string.Equals(item.Ip, ip, StringComparison.OrdinalIgnoreCase));
                Save();
            }
        }

        /// <summary>
        /// A null argument clears every offset. Otherwise only offsets whose ServerProfileId is in
        /// the set are removed, blank ids are skipped, and an empty sequence removes nothing but
        /// still saves.
        /// </summary>
        public void ResetOffsets(IEnumerable<string> profileIds = null)
        {
            lock (_sync)
            {
                if (profileIds == null)
                {
                    _store.LogOffsets.Clear();
                }
                else
                {
                    var set = new HashSet<string>(profileIds.Where(item => !string.IsNullOrWhiteSpace(item)), StringComparer.OrdinalIgnoreCase);
                    // Removed offsets make GetLogOffset return 0 again, so those logs are read
                    // from the start.
                    _store.LogOffsets.RemoveAll(item => set.Contains(item.ServerProfileId));
                }

                Save();
            }
        }

        /// <summary>
        /// Clears history, current players and IP changes, either all of them or those of the given
        /// profiles. Pending records, offsets and banned IPs are left untouched.
        /// </summary>
        public void ClearHistory(IEnumerable<string> profileIds = null)
        {
            lock (_sync)
            {
                if (profileIds == null)
                {
                    _store.HistoryPlayers.Clear();
                    _store.CurrentPlayers.Clear();
                    _store.IpChanges.Clear();
                }
                else
                {
                    var set = new HashSet<string>(profileIds.Where(item => !string.IsNullOrWhiteSpace(item)), StringComparer.OrdinalIgnoreCase);
                    _store.HistoryPlayers.RemoveAll(item => set.Contains(item.ServerProfileId));
                    _store.CurrentPlayers.RemoveAll(item => set.Contains(item.ServerProfileId));
                    _store.IpChanges.RemoveAll(item => set.Contains(item.ServerProfileId));
                }

                Save();
            }
        }

        /// <summary>
        /// Appends one history entry unless an identical one already exists. A null record or blank
        /// player id is ignored.
        /// </summary>
        public void AddHistory(PlayerGeoHistoryRecord record)
        {
            if (record == null || string.IsNullOrWhiteSpace(record.NormalizedPlayerId))
            {
                return;
            }

            lock (_sync)
            {
                // A duplicate requires equal player, profile, IP and raw join line ignoring case,
                // plus an exactly equal JoinTimeUtc.
                var exists = _store.HistoryPlayers.Any(item =>
                    string.Equals(item.NormalizedPlayerId, record.NormalizedPlayerId, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(item.ServerProfileId, record.ServerProfileId, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(item.Ip, record.Ip, StringComparison.OrdinalIgnoreCase) &&
                    item.JoinTimeUtc == record.JoinTimeUtc &&
                    string.Equals(item.RawJoinLogLine, record.RawJoinLogLine, StringComparison.OrdinalIgnoreCase));
                if (exists)
                {
                    return;
                }

                // Uses the same max-plus-one Id scheme as AddIpChange, for example ids {3, 4} give
                // 5, and also writes the Id onto the caller's record.
                record.Id = (_store.HistoryPlayers.Count == 0 ? 0 : _store.HistoryPlayers.Max(item => item.Id)) + 1;
                _store.HistoryPlayers.Add(record.Clone());
                Save();
            }
        }

        /// <summary>
        /// Stores the latest state per player, keyed case-insensitively by NormalizedPlayerId.
        /// </summary>
        public void UpsertCurrent(PlayerGeoCurrentRecord record)
        {
            if (record == null || string.IsNullOrWhiteSpace(record.NormalizedPlayerId))
            {
                return;
            }

            lock (_sync)
            {
                var existing = _store.CurrentPlayers.FirstOrDefault(item => string.Equals(item.NormalizedPlayerId, record.NormalizedPlayerId, StringComparison.OrdinalIgnoreCase));
                if (existing == null)
                {
                    _store.CurrentPlayers.Add(record.Clone());
                }
                else
                {
                    // Unlike UpsertBannedIp, every listed field is overwritten, including with
                    // null. The stored NormalizedPlayerId keeps its original casing.
                    existing.RawPlayerId = record.RawPlayerId;
                    existing.PlayerName = record.PlayerName;
                    existing.Ip = record.Ip;
                    existing.Country = record.Country;
                    existing.Province = record.Province;
                    existing.City = record.City;
                    existing.ServerProfileId = record.ServerProfileId;
                    existing.ServerName = record.ServerName;
                    existing.LastJoinTimeUtc = record.LastJoinTimeUtc;
                    existing.LastSeenTimeUtc = record.LastSeenTimeUtc;
                    existing.LastCharacterName = record.LastCharacterName;
                    existing.LastCharacterId = record.LastCharacterId;
                    existing.LastTribeName = record.LastTribeName;
                    existing.LastLevel = record.LastLevel;
                    existing.UpdatedAtUtc = record.UpdatedAtUtc;
                }

                Save();
            }
        }

        private void Load()
        {
            lock (_sync)
            {
                try
                {
                    // Creates the directory before checking the file, so a first run on a fresh
                    // path can write the empty document.
                    var directory = Path.GetDirectoryName(_storeFilePath) ?? AppDomain.CurrentDomain.BaseDirectory;
                    Directory.CreateDirectory(directory);

                    if (!File.Exists(_storeFilePath))
                    {
                        // A missing file starts an empty document and writes it immediately.
                        _store = new GeoStoreDocument();
                        Save();
                        return;
                    }

                    var json = File.ReadAllText(_storeFilePath, Encoding.UTF8);
                    // JSON that deserializes to null, such as the literal null, also yields an
                    // empty document.
                    _store = Newtonsoft.Json.JsonConvert.DeserializeObject<GeoStoreDocument>(json) ?? new GeoStoreDocument();
                    NormalizeStore();
                }
                // 只有内容损坏且已备份时才重置；文件被占用或备份失败则抛出，不覆盖原文件
                catch (JsonException) when (BackupCorruptStoreFile())
                {
                    // The corrupt content has already been copied aside at this point. TrySave
                    // ignores write errors, so construction still succeeds with an in-memory
                    // store.
                    _store = new GeoStoreDocument();
                    TrySave();
                }
            }
        }

        /// <summary>
        /// Serializes the entire document as indented UTF-8 on every mutation, so write cost grows
        /// with the total stored data.
        /// </summary>
        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_storeFilePath) ?? AppDomain.CurrentDomain.BaseDirectory);
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(_store, Newtonsoft.Json.Formatting.Indented);
            File.WriteAllText(_storeFilePath, json, Encoding.UTF8);
        }

        /// <summary>
        /// Used only on Load's recovery path, where a failed write must not stop construction.
        /// </summary>
        private void TrySave()
        {
            try
            {
                Save();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces null lists, from JSON that omits a property or sets it to null, so that no
        /// other method needs a null check.
        /// </summary>
        private void NormalizeStore()
        {
            if (_store == null)
            {
                _store = new GeoStoreDocument();
            }

            _store.CurrentPlayers = _store.CurrentPlayers ?? new List<PlayerGeoCurrentRecord>();
            _store.HistoryPlayers = _store.HistoryPlayers ?? new List<PlayerGeoHistoryRecord>();
            _store.PendingPlayers = _store.PendingPlayers ?? new List<GeoPendingRecord>();
            _store.LogOffsets = _store.LogOffsets ?? new List<GeoLogOffsetRecord>();
            _store.IpChanges = _store.IpChanges ?? new List<PlayerIpChangeRecord>();
            _store.BannedIps = _store.BannedIps ?? new List<BannedIpRecord>();
        }

        /// <summary>
        /// Returns true when the file no longer exists, since nothing remains to preserve.
        /// </summary>
        private bool BackupCorruptStoreFile()
        {
            try
            {
                if (!File.Exists(_storeFilePath))
                {
                    return true;
                }

                var directory = Path.GetDirectoryName(_storeFilePath) ?? AppDomain.CurrentDomain.BaseDirectory;
                var fileName = Path.GetFileNameWithoutExtension(_storeFilePath);
                var extension = Path.GetExtension(_storeFilePath);
                // The backup sits beside the original as name.corrupt-yyyyMMdd-HHmmss.ext, with
                // the timestamp in UTC.
                var backupPath = Path.Combine(directory, string.Format("{0}.corrupt-{1:yyyyMMdd-HHmmss}{2}", fileName, DateTime.UtcNow, extension));
                // Overwrite is false, so a second backup within the same second fails and takes
                // the catch path.
                File.Copy(_storeFilePath, backupPath, false);
                return true;
            }
            catch
            {
                // Any failure returns false, which makes Load's exception filter false, so the
                // JsonException propagates and the original file is not overwritten.
                return false;
            }
        }
    }
}

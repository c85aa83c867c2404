/*
 * Plain data shapes for a store that ties players to locations derived from their IPs.
 * GeoStoreDocument gathers six lists into one object: the current state per player, join history,
 * pending entries, log read positions, IP changes and banned IPs. The record types below fill
 * those lists. Each stored record type has a Clone that copies every property into a new instance;
 * the properties are strings, numbers or nullable DateTimes, so a copy shares no mutable state
 * with its source. The last four types hold query and status results and have no copy logic. No
 * member validates anything, so callers must keep ids and IPs consistent themselves.
 */
using System;
using System.Collections.Generic;
using ServerManagerTool.Lib;

namespace ServerManagerTool.Lib.WebControl
{
    /// <summary>
    /// Every list starts empty rather than null, so code can add to or enumerate a fresh document
    /// at once. Nothing here stops duplicate entries, or a list being set to null later.
    /// </summary>
    internal sealed class GeoStoreDocument
    {
        public List<PlayerGeoCurrentRecord> CurrentPlayers { get; set; } = new List<PlayerGeoCurrentRecord>();

        public List<PlayerGeoHistoryRecord> HistoryPlayers { get; set; } = new List<PlayerGeoHistoryRecord>();

        public List<GeoPendingRecord> PendingPlayers { get; set; } = new List<GeoPendingRecord>();

        public List<GeoLogOffsetRecord> LogOffsets { get; set; } = new List<GeoLogOffsetRecord>();

        public List<PlayerIpChangeRecord> IpChanges { get; set; } = new List<PlayerIpChangeRecord>();

        public List<BannedIpRecord> BannedIps { get; set; } = new List<BannedIpRecord>();
    }

    /// <summary>
    /// Holds one snapshot of a player. Strings default to empty, the two time stamps default to
    /// null, and LastCharacterId and LastLevel default to 0, so an unset value reads as empty, null
    /// or zero.
    /// </summary>
    internal sealed class PlayerGeoCurrentRecord
    {
        public string NormalizedPlayerId { get; set; } = string.Empty;

        public string RawPlayerId { get; set; } = string.Empty;

        public string PlayerName { get; set; } = string.Empty;

        public string Ip { get; set; } = string.Empty;

        public string Country { get; set; } = string.Empty;

        public string Province { get; set; } = string.Empty;

        public string City { get; set; } = string.Empty;

        public string ServerProfileId { get; set; } = string.Empty;

        public string ServerName { get; set; } = string.Empty;

        public DateTime? LastJoinTimeUtc { get; set; }

        public DateTime? LastSeenTimeUtc { get; set; }

        public string LastCharacterName { get; set; } = string.Empty;

        public long LastCharacterId { get; set; }

        public string LastTribeName { get; set; } = string.Empty;

        public short LastLevel { get; set; }

        /// <summary>
        /// Set to the construction time, but object initialisers such as the one in Clone overwrite
        /// it, so a copy keeps the source's time instead of the moment of copying.
        /// </summary>
        public DateTime UpdatedAtUtc { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Copies all sixteen properties one by one. A property added to the class must also be
        /// added here, or every copy will quietly reset it to its initial value.
        /// </summary>
        public PlayerGeoCurrentRecord Clone()
        {
            return new PlayerGeoCurrentRecord
            {
                NormalizedPlayerId = NormalizedPlayerId,
                RawPlayerId = RawPlayerId,
                PlayerName = PlayerName,
                Ip = Ip,
                Country = Country,
                Province = Province,
                City = City,
                ServerProfileId = ServerProfileId,
                ServerName = ServerName,
                LastJoinTimeUtc = LastJoinTimeUtc,
                LastSeenTimeUtc = LastSeenTimeUtc,
                LastCharacterName = LastCharacterName,
                LastCharacterId = LastCharacterId,
                LastTribeName = LastTribeName,
                LastLevel = LastLevel,
                UpdatedAtUtc = UpdatedAtUtc
            };
        }
    }

    /// <summary>
    /// One row per join, identified by Id. Unlike the current record, it keeps two raw log-line
    /// strings alongside the parsed values.
    /// </summary>
    internal sealed class PlayerGeoHistoryRecord
    {
        public long Id { get; set; }

        public string NormalizedPlayerId { get; set; } = string.Empty;

        public string RawPlayerId { get; set; } = string.Empty;

        public string PlayerName { get; set; } = string.Empty;

        public string Ip { get; set; } = string.Empty;

        public string Country { get; set; } = string.Empty;

        public string Province { get; set; } = string.Empty;

        public string City { get; set; } = string.Empty;

        public string ServerProfileId { get; set; } = string.Empty;

        public string ServerName { get; set; } = string.Empty;

        /// <summary>
        /// Not nullable, so an unset join time reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime JoinTimeUtc { get; set; }

        public string CharacterName { get; set; } = string.Empty;

        public long CharacterId { get; set; }

        public string TribeName { get; set; } = string.Empty;

        public short Level { get; set; }

        public string RawIpLogLine { get; set; } = string.Empty;

        public string RawJoinLogLine { get; set; } = string.Empty;

        public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Copies all eighteen properties, Id included, so a clone carries the same Id as its
        /// source.
        /// </summary>
        public PlayerGeoHistoryRecord Clone()
        {
            return new PlayerGeoHistoryRecord
            {
                Id = Id,
                NormalizedPlayerId = NormalizedPlayerId,
                RawPlayerId = RawPlayerId,
                PlayerName = PlayerName,
                Ip = Ip,
                Country = Country,
                Province = Province,
                City = City,
                ServerProfileId = ServerProfileId,
                ServerName = ServerName,
                JoinTimeUtc = JoinTimeUtc,
                CharacterName = CharacterName,
                CharacterId = CharacterId,
                TribeName = TribeName,
                Level = Level,
                RawIpLogLine = RawIpLogLine,
                RawJoinLogLine = RawJoinLogLine,
                CreatedAtUtc = CreatedAtUtc
            };
        }
    }

    /// <summary>
    /// Either half can be filled before the other. Both log times are nullable and each raw line
    /// defaults to empty, so the record can hold only the IP side or only the join side.
    /// </summary>
    internal sealed class GeoPendingRecord
    {
        public string NormalizedPlayerId { get; set; } = string.Empty;

        public string RawPlayerId { get; set; } = string.Empty;

        public string PendingIp { get; set; } = string.Empty;

        public string PendingPlayerName { get; set; } = string.Empty;

        public DateTime? IpLogTimeUtc { get; set; }

        public DateTime? JoinLogTimeUtc { get; set; }

        public string RawIpLogLine { get; set; } = string.Empty;

        public string RawJoinLogLine { get; set; } = string.Empty;

        public string ServerProfileId { get; set; } = string.Empty;

        public string ServerName { get; set; } = string.Empty;

        public DateTime UpdatedAtUtc { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Copies all eleven properties, including both nullable log times, so a half-filled record
        /// stays half-filled in the copy.
        /// </summary>
        public GeoPendingRecord Clone()
        {
            return new GeoPendingRecord
            {
                NormalizedPlayerId = NormalizedPlayerId,
                RawPlayerId = RawPlayerId,
                PendingIp = PendingIp,
                PendingPlayerName = PendingPlayerName,
                IpLogTimeUtc = IpLogTimeUtc,
                JoinLogTimeUtc = JoinLogTimeUtc,
                RawIpLogLine = RawIpLogLine,
                RawJoinLogLine = RawJoinLogLine,
                ServerProfileId = ServerProfileId,
                ServerName = ServerName,
                UpdatedAtUtc = UpdatedAtUtc
            };
        }
    }

    /// <summary>
    /// Records a read position in one log file for one server profile. LastOffset is a long, so
    /// values beyond int's limit of about 2.1 billion fit, and it is 0 until set.
    /// </summary>
    internal sealed class GeoLogOffsetRecord
    {
        public string LogFilePath { get; set; } = string.Empty;

        public string ServerProfileId { get; set; } = string.Empty;

        public long LastOffset { get; set; }

        /// <summary>
        /// Nullable, so a record that has no line time yet reads as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? LastLineTimeUtc { get; set; }

        public DateTime UpdatedAtUtc { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Copies all five properties, so a copy handed out can be changed without moving the
        /// stored position.
        /// </summary>
        public GeoLogOffsetRecord Clone()
        {
            return new GeoLogOffsetRecord
            {
                LogFilePath = LogFilePath,
                ServerProfileId = ServerProfileId,
                LastOffset = LastOffset,
                LastLineTimeUtc = LastLineTimeUtc,
                UpdatedAtUtc = UpdatedAtUtc
            };
        }
    }

    /// <summary>
    /// Old and new values come in pairs for IP, province and city only. There is no country pair,
    /// so a country change is not captured by this record.
    /// </summary>
    internal sealed class PlayerIpChangeRecord
    {
        public long Id { get; set; }

        public string NormalizedPlayerId { get; set; } = string.Empty;

        public string RawPlayerId { get; set; } = string.Empty;

        public string PlayerName { get; set; } = string.Empty;

        public string OldIp { get; set; } = string.Empty;

        public string NewIp { get; set; } = string.Empty;

        public string OldProvince { get; set; } = string.Empty;

        public string NewProvince { get; set; } = string.Empty;

        public string OldCity { get; set; } = string.Empty;

        public string NewCity { get; set; } = string.Empty;

        public string ServerProfileId { get; set; } = string.Empty;

        public string ServerName { get; set; } = string.Empty;

        public DateTime ChangedAtUtc { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Copies all thirteen properties, Id included, so the copy keeps its source's identity.
        /// </summary>
        public PlayerIpChangeRecord Clone()
        {
            return new PlayerIpChangeRecord
            {
                Id = Id,
                NormalizedPlayerId = NormalizedPlayerId,
                RawPlayerId = RawPlayerId,
                PlayerName = PlayerName,
                OldIp = OldIp,
                NewIp = NewIp,
                OldProvince = OldProvince,
                NewProvince = NewProvince,
                OldCity = OldCity,
                NewCity = NewCity,
                ServerProfileId = ServerProfileId,
                ServerName = ServerName,
                ChangedAtUtc = ChangedAtUtc
            };
        }
    }

    /// <summary>
    /// Stores one banned IP together with the player and server it was created from and a free-text
    /// reason. Nothing here enforces one entry per IP.
    /// </summary>
    internal sealed class BannedIpRecord
    {
        public string Ip { get; set; } = string.Empty;

        public string CreatedByPlayerId { get; set; } = string.Empty;

        public string CreatedByPlayerName { get; set; } = string.Empty;

        public string CreatedByServerProfileId { get; set; } = string.Empty;

        public string CreatedByServerName { get; set; } = string.Empty;

        public string Reason { get; set; } = string.Empty;

        /// <summary>
        /// CreatedAtUtc and UpdatedAtUtc each read DateTime.UtcNow separately at construction, so
        /// on a new record they can differ by a few ticks. Clone copies both from the source.
        /// </summary>
        public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;

        public DateTime UpdatedAtUtc { get; set; } = DateTime.UtcNow;

        public BannedIpRecord Clone()
        {
            return new BannedIpRecord
            {
                Ip = Ip,
                CreatedByPlayerId = CreatedByPlayerId,
                CreatedByPlayerName = CreatedByPlayerName,
                CreatedByServerProfileId = CreatedByServerProfileId,
                CreatedByServerName = CreatedByServerName,
                Reason = Reason,
                CreatedAtUtc = CreatedAtUtc,
                UpdatedAtUtc = UpdatedAtUtc
            };
        }
    }

    /// <summary>
    /// A count-only summary for one province. Every count is an int that starts at 0, and nothing
    /// here keeps the counts consistent with one another.
    /// </summary>
    internal sealed class GeoProvinceSummary
    {
        public string Province { get; set; } = string.Empty;

        public int ModePlayers { get; set; }

        public int OnlinePlayers { get; set; }

        public int HistoryPlayers { get; set; }

        public int Last24hPlayers { get; set; }

        public int Last7dPlayers { get; set; }

        public int Last30dPlayers { get; set; }

        public int ServerCount { get; set; }
    }

    /// <summary>
    /// Total is set independently of Players, so it can differ from Players.Count.
    /// </summary>
    internal sealed class GeoProvincePlayersResult
    {
        public GeoProvinceSummary Summary { get; set; } = new GeoProvinceSummary();

        public List<GeoProvincePlayer> Players { get; set; } = new List<GeoProvincePlayer>();

        public int Total { get; set; }
    }

    internal sealed class GeoPlayerDetail
    {
        /// <summary>
        /// Current has no initialiser, so it is null until assigned, while History starts as an
        /// empty list. Check Current before using it.
        /// </summary>
        public GeoProvincePlayer Current { get; set; }

        public List<GeoProvincePlayer> History { get; set; } = new List<GeoProvincePlayer>();
    }

    /// <summary>
    /// TrackedLogs reuses GeoLogOffsetRecord, so placing stored offset records here directly would
    /// share them with the reader, whereas Clone copies would not. LastError defaults to empty
    /// rather than null.
    /// </summary>
    internal sealed class GeoTrackerStatus
    {
        public bool Running { get; set; }

        public DateTime? LastScanTimeUtc { get; set; }

        public string LastError { get; set; } = string.Empty;

        public int PendingCount { get; set; }

        public bool MmdbAvailable { get; set; }

        public List<GeoLogOffsetRecord> TrackedLogs { get; set; } = new List<GeoLogOffsetRecord>();

        public string GeoIpSource { get; set; } = string.Empty;
    }
}

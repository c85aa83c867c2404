/*
 * Plain data types with no logic beyond copying: a lookup result that maps an IP to a country,
 * province and city, a player seen online on a server, a player row that joins those location
 * fields with server and character fields, and the options of a query. String members start as
 * empty strings rather than null, so readers need no null checks on them. Times carry UTC in their
 * names.
 */
using System;

namespace ServerManagerTool.Lib.WebControl
{
    internal sealed class GeoIpLookupResult
    {
        public string Ip { get; set; } = string.Empty;

        public string Country { get; set; } = string.Empty;

        public string Province { get; set; } = string.Empty;

        public string City { get; set; } = string.Empty;

        public string Source { get; set; } = string.Empty;

        public DateTime ResolvedAtUtc { get; set; }

        /// <summary>
        /// MemberwiseClone copies every field; each is a string, which is immutable, or a DateTime
        /// value, so the copy shares nothing the original can change.
        /// </summary>
        public GeoIpLookupResult Clone()
        {
            return (GeoIpLookupResult)MemberwiseClone();
        }
    }

    internal sealed class GeoOnlinePlayerInfo
    {
        public string PlayerId { get; set; } = string.Empty;

        public string NormalizedPlayerId { get; set; } = string.Empty;

        public string PlayerName { get; set; } = string.Empty;

        public string ProfileId { get; set; } = string.Empty;

        public string ServerName { get; set; } = string.Empty;

        public string CharacterName { get; set; } = string.Empty;

        public long CharacterId { get; set; }

        public string TribeName { get; set; } = string.Empty;

        public short Level { get; set; }

        public DateTime LastSeenTimeUtc { get; set; }
    }

    internal sealed class GeoProvincePlayer
    {
        public string PlayerId { get; set; } = string.Empty;

        public string NormalizedPlayerId { get; set; } = string.Empty;

        public string PlayerName { get; set; } = string.Empty;

        public string Ip { get; set; } = string.Empty;

        public string Country { get; set; } = string.Empty;

        public string Province { get; set; } = string.Empty;

        public string City { get; set; } = string.Empty;

        public string ServerProfileId { get; set; } = string.Empty;

        public string ServerName { get; set; } = string.Empty;

        public bool IsOnline { get; set; }

        /// <summary>
        /// Nullable, unlike LastSeenTimeUtc of GeoOnlinePlayerInfo, so a row can have no join or
        /// seen time at all.
        /// </summary>
        public DateTime? LastJoinTimeUtc { get; set; }

        public DateTime? LastSeenTimeUtc { get; set; }

        public string CharacterName { get; set; } = string.Empty;

        public long CharacterId { get; set; }

        public string TribeName { get; set; } = string.Empty;

        public short Level { get; set; }
    }

    internal sealed class GeoQueryOptions
    {
        /// <summary>
        /// An options object left unset names mode "online", page 1 and a page size of 100.
        /// </summary>
        public string Mode { get; set; } = "online";

        public string ServerProfileId { get; set; } = string.Empty;

        public string Keyword { get; set; } = string.Empty;

        public int Page { get; set; } = 1;

        public int PageSize { get; set; } = 100;
    }
}

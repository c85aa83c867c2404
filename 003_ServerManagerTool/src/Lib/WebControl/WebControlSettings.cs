/*
 * Holds the web panel's settings: whether it runs, its port and password, the player profile
 * backup options, and a list of daily restart schedules. Clone gives a copy with a new schedule
 * list of new schedule objects, so editing the copy's schedules does not reach the original.
 * Normalize repairs the values in place and calls each kept schedule's own Normalize, which checks
 * and reformats its time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ServerManagerTool.Lib.WebControl
{
    /// <summary>
    /// Settings of the web control panel, kept in webcontrol.json.
    /// </summary>
    public sealed class WebControlSettings
    {
        public bool Enabled { get; set; }

        public int Port { get; set; } = 8090;

        public string Password { get; set; } = string.Empty;

        public List<WebControlRestartSchedule> RestartSchedules { get; set; } = new List<WebControlRestartSchedule>();

        public bool PlayerProfileBackupEnabled { get; set; }

        public int PlayerProfileBackupIntervalMinutes { get; set; } = 30;

        public int PlayerProfileBackupRetentionCount { get; set; } = 20;

        public bool PlayerProfileBackupIncludeBak { get; set; } = true;

        public WebControlSettings Clone()
        {
            var clone = (WebControlSettings)MemberwiseClone();
            // A null list becomes an empty one; a null entry stays null in the copy through
            // item?.Clone().
            clone.RestartSchedules = RestartSchedules?.Select(item => item?.Clone()).ToList() ?? new List<WebControlRestartSchedule>();
            return clone;
        }

        /// <summary>
        /// Port 1-65535, interval and retention at least 1, and one normalized schedule per
        /// profile id.
        /// </summary>
        public void Normalize()
        {
            // For example, 0 or 70000 becomes 8090, the same value the property starts with.
            if (Port < 1 || Port > 65535)
            {
                Port = 8090;
            }

            Password = Password ?? string.Empty;
            PlayerProfileBackupIntervalMinutes = Math.Max(1, PlayerProfileBackupIntervalMinutes);
            PlayerProfileBackupRetentionCount = Math.Max(1, PlayerProfileBackupRetentionCount);
            // Null entries and blank ids are dropped. Ids that match after trimming and ignoring
            // case, such as "abc" and " ABC ", are kept once, as the later of them in list order.
            // The groups keep the order in which each id first appears.
            RestartSchedules = (RestartSchedules ?? new List<WebControlRestartSchedule>())
                .Where(item => !string.IsNullOrWhiteSpace(item?.ProfileId))
                .GroupBy(item => item.ProfileId.Trim(), StringComparer.OrdinalIgnoreCase)
                .Select(group => group.Last())
                .ToList();
            // This runs after deduplication, so only the kept entries are trimmed; the grouping
            // compared trimmed ids but left the stored ids as they were.
            RestartSchedules.ForEach(item => item.Normalize());
        }
    }

    /// <summary>
    /// The daily restart of one profile at a local time of day.
    /// </summary>
    public sealed class WebControlRestartSchedule
    {
        public string ProfileId { get; set; } = string.Empty;

        public bool Enabled { get; set; }

        public string DailyTime { get; set; } = string.Empty;

        public DateTime? LastTriggeredLocalDate { get; set; }

        public WebControlRestartSchedule Clone()
        {
            return (WebControlRestartSchedule)MemberwiseClone();
        }

        /// <summary>
        /// Writes the time as HH:mm; a time that does not parse leaves the schedule blank and off.
        /// </summary>
        public void Normalize()
        {
            ProfileId = ProfileId?.Trim() ?? string.Empty;
            // With the invariant culture, forms such as "7:5" or "07:05:30" parse; the range check
            // rejects negative spans and spans of a day or more, such as "1.02:00".
            if (TimeSpan.TryParse(DailyTime?.Trim(), CultureInfo.InvariantCulture, out TimeSpan time) && time >= TimeSpan.Zero && time < TimeSpan.FromDays(1))
            {
                // Seconds are dropped, so "07:05:30" is stored as "07:05". The hh component is
                // below 24 after the range check, so no days are lost.
                DailyTime = time.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
            }
            else
            {
                DailyTime = string.Empty;
                // A schedule without a valid time is always switched off, whatever Enabled was.
                Enabled = false;
            }
        }
    }
}

/*
 * Dialog that edits two optional wipe schedules, a repeating interval and a list of fixed clock
 * times, plus announcement lead minutes, announcement repeat minutes and an announcement template.
 * The constructor forces incoming values into range and exposes them as text properties bound to
 * the window itself. Process_Click parses that text back, validates it, writes the typed results
 * and closes with a true dialog result, after which the caller reads the properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using ServerManagerTool.Common.Utils;
using WPFSharp.Globalizer;

namespace ServerManagerTool
{
    /// <summary>
    /// Interaction logic for WildDinoWipeWindow.xaml
    /// </summary>
    public partial class WildDinoWipeWindow : Window
    {
        /// <summary>
        /// One day in minutes; it is both the fallback interval and the upper bound for lead and
        /// announcement-interval minutes.
        /// </summary>
        private const int DefaultIntervalMinutes = 1440;
        private const int MinimumIntervalMinutes = 1;
        /// <summary>
        /// Thirty days in minutes, the largest interval accepted.
        /// </summary>
        private const int MaximumIntervalMinutes = 43200;

        /// <summary>
        /// Out-of-range seconds become 1440 minutes, lead and announcement minutes outside 1..1440
        /// become 30 and 10, unparsable fixed times become 19:00, and a blank template becomes the
        /// localized default.
        /// </summary>
        public WildDinoWipeWindow(bool enableIntervalWipe, int intervalSeconds, int announcementLeadMinutes, int announcementIntervalMinutes, string announcementTemplate, bool enableFixedTimeWipe, string fixedTime)
        {
            this.EnableIntervalWipe = enableIntervalWipe;
            var normalizedIntervalMinutes = NormalizeIntervalMinutes(intervalSeconds);
            // Seconds are rounded to whole minutes and stored back, so 90 seconds gives 2 minutes
            // and IntervalSeconds becomes 120.
            this.IntervalSeconds = normalizedIntervalMinutes * 60;
            this.IntervalMinutesText = normalizedIntervalMinutes.ToString(CultureInfo.InvariantCulture);
            this.AnnouncementLeadMinutes = NormalizeMinutes(announcementLeadMinutes, 30);
            this.AnnouncementIntervalMinutes = NormalizeMinutes(announcementIntervalMinutes, 10);
            this.AnnouncementLeadMinutesText = this.AnnouncementLeadMinutes.ToString(CultureInfo.InvariantCulture);
            this.AnnouncementIntervalMinutesText = this.AnnouncementIntervalMinutes.ToString(CultureInfo.InvariantCulture);
            this.EnableFixedTimeWipe = enableFixedTimeWipe;
            this.FixedTimeText = NormalizeFixedTimesText(fixedTime);
            this.AnnouncementTemplate = string.IsNullOrWhiteSpace(announcementTemplate) ? GlobalizedApplication.Instance.GetResourceString("WildDinoWipeWindow_DefaultTemplate") : announcementTemplate.Trim();

            this.InitializeComponent();
            ServerManagerTool.Common.Utils.WindowUtils.RemoveDefaultResourceDictionary(this, Config.Default.DefaultGlobalizationFile);
            // The window binds to itself, and these properties raise no change notifications, so
            // they must hold their values before this line.
            this.DataContext = this;
        }

        public bool EnableIntervalWipe { get; set; }

        public int IntervalSeconds { get; private set; }

        public string IntervalMinutesText { get; set; }

        public int AnnouncementLeadMinutes { get; private set; }

        public int AnnouncementIntervalMinutes { get; private set; }

        public string AnnouncementLeadMinutesText { get; set; }

        public string AnnouncementIntervalMinutesText { get; set; }

        public string AnnouncementTemplate { get; set; }

        public bool EnableFixedTimeWipe { get; set; }

        public string FixedTimeText { get; set; }

        #region Commands

        /// <summary>
        /// Outputs are written only after every check passes; a failure shows a warning and keeps
        /// the window open, though AnnouncementTemplate has already been trimmed.
        /// </summary>
        private void Process_Click(object sender, RoutedEventArgs e)
        {
            var app = GlobalizedApplication.Instance;
            AnnouncementTemplate = AnnouncementTemplate?.Trim() ?? string.Empty;
            var fixedTimeText = FixedTimeText?.Trim() ?? string.Empty;
            if (!TryParseIntervalMinutes(IntervalMinutesText, out var intervalMinutes))
            {
                // A bad interval blocks only when interval wipe is enabled; otherwise 1440 minutes
                // is stored.
                if (EnableIntervalWipe)
                {
                    MessageBox.Show(app.GetResourceString("WildDinoWipeWindow_InvalidWipeIntervalLabel"), app.GetResourceString("WildDinoWipeWindow_InvalidWipeIntervalTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                intervalMinutes = DefaultIntervalMinutes;
            }

            if (!TryParseFixedTimes(fixedTimeText, out var fixedTimes))
            {
                // Same rule for fixed times, with 19:00 as the fallback.
                if (EnableFixedTimeWipe)
                {
                    MessageBox.Show(app.GetResourceString("WildDinoWipeWindow_InvalidFixedTimeLabel"), app.GetResourceString("WildDinoWipeWindow_InvalidFixedTimeTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                fixedTimes = new List<TimeSpan> { new TimeSpan(19, 0, 0) };
            }

            // Checked whatever the switches, within 1..1440, and parsed with the current culture,
            // unlike the interval, which uses the invariant culture.
            if (!int.TryParse(AnnouncementLeadMinutesText?.Trim(), out var announcementLeadMinutes) || announcementLeadMinutes < MinimumIntervalMinutes || announcementLeadMinutes > DefaultIntervalMinutes)
            {
                MessageBox.Show(app.GetResourceString("WildDinoWipeWindow_InvalidLeadLabel"), app.GetResourceString("WildDinoWipeWindow_InvalidLeadTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (!int.TryParse(AnnouncementIntervalMinutesText?.Trim(), out var announcementIntervalMinutes) || announcementIntervalMinutes < MinimumIntervalMinutes || announcementIntervalMinutes > DefaultIntervalMinutes)
            {
                MessageBox.Show(app.GetResourceString("WildDinoWipeWindow_InvalidIntervalLabel"), app.GetResourceString("WildDinoWipeWindow_InvalidIntervalTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (string.IsNullOrWhiteSpace(AnnouncementTemplate))
            {
                MessageBox.Show(app.GetResourceString("WildDinoWipeWindow_InvalidTemplateLabel"), app.GetResourceString("WildDinoWipeWindow_InvalidTemplateTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            IntervalSeconds = intervalMinutes * 60;
            AnnouncementLeadMinutes = announcementLeadMinutes;
            AnnouncementIntervalMinutes = announcementIntervalMinutes;
            // Saves the canonical form, so "7:30;19:00;07:30" is stored as "07:30, 19:00".
            FixedTimeText = FormatFixedTimes(fixedTimes);
            this.DialogResult = true;
            this.Close();
        }

        private static int NormalizeMinutes(int value, int fallback)
        {
            return value >= MinimumIntervalMinutes && value <= DefaultIntervalMinutes ? value : fallback;
        }

        private static int NormalizeIntervalMinutes(int intervalSeconds)
        {
            // Bounds are in seconds, 60..2592000 inclusive; zero, negatives and larger values fall
            // back to 1440.
            if (intervalSeconds < MinimumIntervalMinutes * 60 || intervalSeconds > MaximumIntervalMinutes * 60)
                return DefaultIntervalMinutes;

            // Math.Round rounds halves to even, so 150 seconds (2.5) gives 2 and 210 seconds (3.5)
            // gives 4.
            return Math.Max(MinimumIntervalMinutes, (int)Math.Round(intervalSeconds / 60d));
        }

        private static bool TryParseIntervalMinutes(string value, out int intervalMinutes)
        {
            return int.TryParse(value?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out intervalMinutes) &&
                   intervalMinutes >= MinimumIntervalMinutes &&
                   intervalMinutes <= MaximumIntervalMinutes;
        }

        private static string NormalizeFixedTimesText(string value)
        {
            return TryParseFixedTimes(value, out var fixedTimes) ? FormatFixedTimes(fixedTimes) : "19:00";
        }

        /// <summary>
        /// ASCII and full-width colons, commas and semicolons are accepted, with spaces, tabs and
        /// line breaks as separators. One bad token fails the whole text, duplicates are dropped
        /// and the result is sorted. Blank input, or input holding only separators, returns false.
        /// </summary>
        private static bool TryParseFixedTimes(string value, out List<TimeSpan> fixedTimes)
        {
            fixedTimes = new List<TimeSpan>();
            if (string.IsNullOrWhiteSpace(value))
                return false;

            var tokens = value
                .Replace('\uFF1A', ':')
                .Split(new[] { ',', '\uFF0C', ';', '\uFF1B', '\r', '\n', '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var token in tokens)
            {
                if (!TryParseFixedTime(token, out var fixedTime))
                    return false;

                if (!fixedTimes.Contains(fixedTime))
                {
                    fixedTimes.Add(fixedTime);
                }
            }

            fixedTimes = fixedTimes.OrderBy(time => time).ToList();
            return fixedTimes.Count > 0;
        }

        private static bool TryParseFixedTime(string value, out TimeSpan fixedTime)
        {
            // Accepts one- or two-digit hours; the range check keeps results below one day.
            return TimeSpan.TryParseExact(value?.Trim(), new[] { "h\\:mm", "hh\\:mm" }, CultureInfo.InvariantCulture, out fixedTime) &&
                   fixedTime >= TimeSpan.Zero &&
                   fixedTime < TimeSpan.FromDays(1);
        }

        private static string FormatFixedTimes(IEnumerable<TimeSpan> fixedTimes)
        {
            // Always writes two-digit hours, so 7:30 becomes 07:30.
            return string.Join(", ", fixedTimes.Select(time => time.ToString("hh\\:mm", CultureInfo.InvariantCulture)));
        }
        #endregion
    }
}

/*
 * Builds a PublishedFileDetailsResponse from locally recorded mods. For each requested install
 * directory it loads the mod list through ModUtils, looks up every requested id, and adds one
 * entry per match carrying the title, summary, download count and installed file date. Fields with
 * no local source are filled with zeros, empty strings or an empty tag list. Unmatched ids are
 * dropped silently, and exceptions are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using NLog;
using ServerManagerTool.Common.Model;
using ServerManagerTool.Common.Utils;
using ServerManagerTool.Model;

namespace ServerManagerTool.Utils
{
    public static class CurseForgeUtils
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Wraps one id list and directory into a single entry with an empty server id, which the
        /// main overload never reads.
        /// </summary>
        public static PublishedFileDetailsResponse GetCurseForgeModDetails(List<string> modIdList, string installDirectory)
        {
            return GetCurseForgeModDetails(new List<(string serverId, List<string> modIdList, string installDirectory)>
            {
                (string.Empty, modIdList, installDirectory)
            });
        }

        public static PublishedFileDetailsResponse GetCurseForgeModDetails(List<(string serverId, List<string> modIdList, string installDirectory)> appMods)
        {
            PublishedFileDetailsResponse details = null;
            try {
                // Null or empty input returns a fresh response without setting result, resultcount
                // or the detail list.
                if (appMods == null || appMods.Count == 0) return new PublishedFileDetailsResponse();
                details = new PublishedFileDetailsResponse();
                details.result = 1;
                details.resultcount = 0;
                details.publishedfiledetails = new List<PublishedFileDetail>();
                foreach (var appMod in appMods) {
                    if (appMod.modIdList.Count == 0) continue;
                    // The mod list is reloaded for every entry, even when entries share a
                    // directory; a null or empty list skips the entry.
                    var modList = ModUtils.GetCurseForgeModList(appMod.installDirectory);
                    if (modList == null || modList.Count == 0) {
                        continue;
                    }
                    foreach (var modId in appMod.modIdList) {
                        // A repeated requested id yields a repeated entry; ids "1" and "2" with
                        // only "2" installed add one entry, leaving resultcount at 1.
                        var mod = modList.FirstOrDefault(m => m.details != null && m.details.iD.ToString() == modId);
                        if (mod == null) {
                            continue;
                        }
                        var detail = new PublishedFileDetail() {
                            publishedfileid = modId,
                            result = 1,
                            title = mod.details?.name ?? string.Empty,
                            description = mod.details?.summary ?? string.Empty,
                            time_created = 0,
                            time_updated = mod.installedFile != null ? ModUtils.ParseCurseForgeFileDate(mod.installedFile.fileDate) : 0,
                            visibility = 1,
                            banned = 0,
                            subscriptions = mod.details?.downloadCount ?? 0,
                            favorited = 0,
                            lifetime_subscriptions = mod.details?.downloadCount ?? 0,
                            lifetime_favorited = 0,
                            views = 0,
                            tags = new List<object>()
                        };
                        details.publishedfiledetails.Add(detail);
                        details.resultcount++;
                    }
                }
                return details;
            } catch (Exception ex) {
                _logger.Error(ex, "[CurseForge] Error getting mod details");
                return details ?? new PublishedFileDetailsResponse();
            }
        }
    }
}

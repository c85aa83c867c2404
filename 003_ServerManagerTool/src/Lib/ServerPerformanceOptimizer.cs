/*
 * Spreads every profile that has automatic performance mode on across the machine's logical
 * processors. Each such profile gets high priority and a contiguous block of cores as its affinity
 * mask, and no two blocks overlap while there are enough cores. GetAutomaticProfiles builds a
 * de-duplicated, sorted list. A profile's position in that list decides which block
 * CalculateAffinity gives it, so adding or removing a profile can shift the cores of the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using ServerManagerTool.Common.Utils;

namespace ServerManagerTool.Lib
{
    internal static class ServerPerformanceOptimizer
    {
        private const string AutomaticPriority = "high";

        public static void ApplyAutomaticPerformanceSettings(ServerProfile changedProfile = null)
        {
            List<ServerProfile> profiles = GetAutomaticProfiles(changedProfile);
            if (profiles.Count == 0) {
                return;
            }

            // Caps the count at the pointer width in bits: 64 in a 64-bit process, 32 in a 32-bit
            // one.
            int logicalProcessorCount = Math.Min(Environment.ProcessorCount, IntPtr.Size * 8);
            if (logicalProcessorCount <= 0) {
                return;
            }

            for (int index = 0; index < profiles.Count; index++) {
                ServerProfile profile = profiles[index];
                profile.ProcessPriority = AutomaticPriority;

                BigInteger affinity = CalculateAffinity(index, profiles.Count, logicalProcessorCount);
                // A zero mask is never applied. A mask that ProcessUtils rejects leaves the
                // profile's earlier affinity as it was, though the priority has already been set.
                if (affinity > 0 && ProcessUtils.IsProcessorAffinityValid(affinity)) {
                    profile.ProcessAffinity = affinity;
                }
            }
        }

        private static List<ServerProfile> GetAutomaticProfiles(ServerProfile changedProfile)
        {
            List<ServerProfile> profiles = ServerManager.Instance?.Servers?
                .Where(s => s?.Profile != null && s.Profile.AutoPerformanceMode)
                .Select(s => s.Profile)
                .ToList() ?? new List<ServerProfile>();

            if (changedProfile != null && changedProfile.AutoPerformanceMode && !profiles.Contains(changedProfile)) {
                profiles.Add(changedProfile);
            }

            // Groups by ProfileID ignoring case and keeps the first of each group. A null ID
            // counts as empty, so all profiles without an ID collapse into one. Sorting fixes each
            // profile's index, and CalculateAffinity turns that index into cores.
            return profiles
                .Where(p => p != null)
                .GroupBy(p => p.ProfileID ?? string.Empty, StringComparer.OrdinalIgnoreCase)
                .Select(g => g.First())
                .OrderBy(p => p.ProfileID ?? p.ProfileName ?? string.Empty, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        private static BigInteger CalculateAffinity(int profileIndex, int serverCount, int logicalProcessorCount)
        {
            if (serverCount <= 0 || logicalProcessorCount <= 0) {
                return BigInteger.Zero;
            }

            int startCoreIndex;
            int coreCount;

            // With 8 processors and 3 servers: base is 2 and remainder is 2, so index 0 gets cores
            // 0-2, index 1 gets cores 3-5 and index 2 gets cores 6-7. With more servers than
            // processors, each server gets one core and the assignment wraps: with 5 servers on 4
            // processors, index 4 lands on core 0.
            if (serverCount <= logicalProcessorCount) {
                int baseCoreCount = logicalProcessorCount / serverCount;
                int remainder = logicalProcessorCount % serverCount;
                coreCount = baseCoreCount + (profileIndex < remainder ? 1 : 0);
                startCoreIndex = (profileIndex * baseCoreCount) + Math.Min(profileIndex, remainder);
            } else {
                coreCount = 1;
                startCoreIndex = profileIndex % logicalProcessorCount;
            }

            BigInteger affinity = BigInteger.Zero;
            for (int coreIndex = startCoreIndex; coreIndex < startCoreIndex + coreCount && coreIndex < logicalProcessorCount; coreIndex++) {
                affinity |= BigInteger.One << coreIndex;
            }

            return affinity;
        }
    }
}

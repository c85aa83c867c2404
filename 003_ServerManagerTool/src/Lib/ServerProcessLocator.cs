/*
 * Finds the running dedicated server process for one installation. Find first confirms that the
 * server or API loader executable exists under the install directory. It then tries a remembered
 * process ID, and only if that fails does it scan processes by name. A candidate must pass the
 * executable path check, the start-time check (remembered ID only) and a command-line match on
 * ports, IP, save directory and map. The first live match is returned; null covers not installed,
 * not running or no match, and isInstalled tells the first case apart.
 */
using System;
using System.Diagnostics;
using System.IO;
using ServerManagerTool.Common.Utils;

namespace ServerManagerTool.Lib
{
    internal static class ServerProcessLocator
    {
        public static Process Find(ServerProcessLocatorCriteria criteria, out bool isInstalled)
        {
            isInstalled = false;
            if (criteria == null || string.IsNullOrWhiteSpace(criteria.InstallDirectory)) {
                return null;
            }

            string expectedServerPath = Path.Combine(criteria.InstallDirectory,
                                                     Config.Default.ServerBinaryRelativePath,
                                                     Config.Default.ServerExe);
            string expectedApiLoaderPath = Path.Combine(criteria.InstallDirectory,
                                                        Config.Default.ServerBinaryRelativePath,
                                                        Config.Default.ServerExeAPI);
            // Either executable counts as installed, whether or not the API loader is enabled.
            isInstalled = File.Exists(expectedServerPath) || File.Exists(expectedApiLoaderPath);
            if (!isInstalled) {
                return null;
            }

            string serverProcessName = Config.Default.ServerProcessName;
            string apiLoaderProcessName = Path.GetFileNameWithoutExtension(Config.Default.ServerExeAPI);
            // The API loader name is scanned first, so a loader-launched server is found before a
            // plain server process.
            string[] candidateNames = criteria.EnableArkApi ?
                                          new[] { apiLoaderProcessName, serverProcessName } :
                                          new[] { serverProcessName };

            Process knownProcess = TryFindKnownProcess(criteria, expectedServerPath, expectedApiLoaderPath);
            if (knownProcess != null) {
                return knownProcess;
            }

            for (int i = 0; i < candidateNames.Length; i++) {
                Process[] candidates = Process.GetProcessesByName(candidateNames[i]);
                for (int j = 0; j < candidates.Length; j++) {
                    Process candidate = candidates[j];
                    // Only processes found under the loader's name may match the loader path.
                    // Those found under the server name must match the server executable.
                    bool usesApiLoader = candidateNames[i].Equals(apiLoaderProcessName, StringComparison.OrdinalIgnoreCase);
                    if (!IsExpectedExecutable(candidate, expectedServerPath, expectedApiLoaderPath, usesApiLoader)) {
                        continue;
                    }

                    string commandLine = ProcessUtils.GetCommandLineForProcess(candidate.Id);
                    if (!MatchesCommandLine(commandLine, criteria)) {
                        continue;
                    }

                    // Events are turned on before HasExited is read, so a caller can subscribe to
                    // Exited on the returned process. A process that has already ended is skipped.
                    candidate.EnableRaisingEvents = true;
                    if (candidate.HasExited) {
                        continue;
                    }

                    return candidate;
                }
            }

            return null;
        }

        private static Process TryFindKnownProcess(ServerProcessLocatorCriteria criteria,
                                                   string expectedServerPath,
                                                   string expectedApiLoaderPath)
        {
            if (criteria == null || criteria.KnownProcessId <= 0) {
                return null;
            }

            // Any exception, such as GetProcessById throwing when no process has that ID, yields
            // null, and Find then falls back to the name scan.
            try {
                Process process = Process.GetProcessById(criteria.KnownProcessId);
                // Here the loader path is accepted whenever the API loader is enabled, whereas the
                // scan decides by the name the process was found under.
                if (!IsExpectedExecutable(process, expectedServerPath, expectedApiLoaderPath, criteria.EnableArkApi)) {
                    return null;
                }

                // Comparing start times rejects a remembered ID that now belongs to a different
                // process.
                if (!MatchesKnownProcessStartTime(process, criteria.KnownProcessStartTimeUtc)) {
                    return null;
                }

                string commandLine = ProcessUtils.GetCommandLineForProcess(process.Id);
                if (!MatchesCommandLine(commandLine, criteria)) {
                    return null;
                }

                process.EnableRaisingEvents = true;
                if (process.HasExited) {
                    return null;
                }

                return process;
            } catch {
                return null;
            }
        }

        private static bool IsExpectedExecutable(Process process,
                                                 string expectedServerPath,
                                                 string expectedApiLoaderPath,
                                                 bool allowApiLoader)
        {
            // The main module path is the primary test. When it is read and non-empty, the answer
            // comes from it alone and the command line is not consulted.
            string mainModulePath;
            try {
                mainModulePath = ProcessUtils.GetMainModuleFilepath(process.Id);
                if (!string.IsNullOrWhiteSpace(mainModulePath)) {
                    if (allowApiLoader && string.Equals(mainModulePath, expectedApiLoaderPath, StringComparison.OrdinalIgnoreCase)) {
                        return true;
                    }

                    return string.Equals(mainModulePath, expectedServerPath, StringComparison.OrdinalIgnoreCase);
                }
            } catch {
            }

            // This fallback runs when the module path is blank or unreadable. The command line
            // must begin with the expected path, bare or in double quotes, ignoring case.
            string commandLine = ProcessUtils.GetCommandLineForProcess(process.Id);
            if (string.IsNullOrWhiteSpace(commandLine)) {
                return false;
            }

            if (allowApiLoader &&
                (commandLine.StartsWith(expectedApiLoaderPath, StringComparison.OrdinalIgnoreCase) ||
                 commandLine.StartsWith("\"" + expectedApiLoaderPath + "\"", StringComparison.OrdinalIgnoreCase))) {
                return true;
            }

            return commandLine.StartsWith(expectedServerPath, StringComparison.OrdinalIgnoreCase) ||
                   commandLine.StartsWith("\"" + expectedServerPath + "\"", StringComparison.OrdinalIgnoreCase);
        }

        private static bool MatchesKnownProcessStartTime(Process process, DateTime? expectedStartTimeUtc)
        {
            // With no remembered start time, any process with the ID passes this check.
            if (!expectedStartTimeUtc.HasValue) {
                return true;
            }

            DateTime processStartTimeUtc;
            if (!ProcessUtils.TryGetProcessStartTimeUtc(process, out processStartTimeUtc)) {
                return false;
            }

            // The times must agree within one second. An expected 12:00:00.4 and an actual
            // 12:00:00.9 differ by 0.5 s and match; times 1.2 s apart do not.
            return Math.Abs((processStartTimeUtc - expectedStartTimeUtc.Value).TotalSeconds) < 1;
        }

        private static bool MatchesCommandLine(string commandLine, ServerProcessLocatorCriteria criteria)
        {
            if (string.IsNullOrWhiteSpace(commandLine)) {
                return false;
            }

            // Lowercasing once makes every Contains below case-insensitive, since each expected
            // token is lowercased too.
            string line = commandLine.ToLowerInvariant();

            // A port of zero or less skips its check. If the match format is blank,
            // BuildMatchToken returns an empty string, which Contains always finds.
            if (criteria.QueryPort > 0) {
                string queryPortToken = BuildMatchToken(Config.Default.ServerCommandLineArgsMatchFormat,
                                                        criteria.QueryPort.ToString());
                if (!line.Contains(queryPortToken)) {
                    return false;
                }
            }

            // Example: a ServerPort of 7777 requires "?port=7777" somewhere in the line.
            if (criteria.ServerPort > 0 &&
                !line.Contains(string.Format("?port={0}", criteria.ServerPort).ToLowerInvariant())) {
                return false;
            }

            // Formatting the IP pattern with an empty value gives the argument's prefix. The
            // address is compared only when the line has that argument and the criteria carry an
            // address, so a line without an IP argument still matches.
            string ipToken = string.Format(Config.Default.ServerCommandLineArgsIPMatchFormat,
                                           string.Empty).ToLowerInvariant();
            if (line.Contains(ipToken) && criteria.ServerIPAddress != null) {
                string expectedIpToken = BuildMatchToken(Config.Default.ServerCommandLineArgsIPMatchFormat,
                                                         criteria.ServerIPAddress.ToString());
                if (!line.Contains(expectedIpToken)) {
                    return false;
                }
            }

            if (!string.IsNullOrWhiteSpace(criteria.AltSaveDirectoryName) &&
                !line.Contains(("?altsavedirectoryname=" + criteria.AltSaveDirectoryName).ToLowerInvariant())) {
                return false;
            }

            // The map name must be followed directly by "?listen"; a map named MapName needs
            // "mapname?listen".
            if (!string.IsNullOrWhiteSpace(criteria.ServerMap) &&
                !line.Contains((criteria.ServerMap + "?listen").ToLowerInvariant())) {
                return false;
            }

            return true;
        }

        private static string BuildMatchToken(string format, string value)
        {
            // A blank format gives an empty token, which matches any line; otherwise the value is
            // formatted in and the result lowercased.
            if (string.IsNullOrWhiteSpace(format)) {
                return string.Empty;
            }

            return string.Format(format, value ?? string.Empty).ToLowerInvariant();
        }
    }
}

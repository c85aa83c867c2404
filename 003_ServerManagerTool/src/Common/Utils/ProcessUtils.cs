/*
 * Reads details of a process by id. The command line and the executable path come from a WMI
 * Win32_Process query. When that query throws, the command line is read from /proc instead, and
 * the path from Process.MainModule. The command-line and start-time readers return an empty string
 * or false when they fail.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;

namespace ServerManagerTool.Common.Utils
{
    public static class ProcessUtils
    {
        /// <summary>
        /// The full command line of a process, from WMI; where WMI is not there (Mono on Linux)
        /// it is read from /proc. Blank when it can't be had.
        /// </summary>
        public static string GetCommandLineForProcess(int processId)
        {
            try {
                return QueryProcessValue(processId, "CommandLine");
            } catch (Exception) {
                string procFile = "/proc/" + processId + "/cmdline";
                try {
                    // /proc cmdline separates arguments with NUL bytes; splitting on them,
                    // dropping empty entries such as the trailing one, and joining with spaces
                    // gives one line, so "a\0-b\0" becomes "a -b".
                    return File.Exists(procFile) ? string.Join(" ", File.ReadAllText(procFile).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries)) : string.Empty;
                } catch (Exception) {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// The full path of a process's executable.
        /// </summary>
        public static string GetMainModuleFilepath(int processId)
        {
            try {
                return QueryProcessValue(processId, "ExecutablePath");
            } catch (Exception) {
                // This fallback is not inside a try, so an id with no running process makes
                // GetProcessById throw to the caller.
                using (var process = Process.GetProcessById(processId)) {
                    return process.MainModule?.FileName ?? string.Empty;
                }
            }
        }

        public static bool TryGetProcessStartTimeUtc(Process process, out DateTime startTimeUtc)
        {
            try {
                // StartTime throws for a process that has exited or can't be read, which yields
                // false and MinValue.
                startTimeUtc = process.StartTime.ToUniversalTime();
                return true;
            } catch (Exception) {
                startTimeUtc = DateTime.MinValue;
                return false;
            }
        }

        private static string QueryProcessValue(int processId, string property)
        {
            using (var searcher = new ManagementObjectSearcher($"SELECT {property} FROM Win32_Process WHERE ProcessId = {processId}"))
            using (var results = searcher.Get()) {
                // An unknown id gives no rows and an unreadable property gives null; both end as
                // an empty string.
                return results.Cast<ManagementObject>().Select(item => item[property] as string).FirstOrDefault() ?? string.Empty;
            }
        }
    }
}

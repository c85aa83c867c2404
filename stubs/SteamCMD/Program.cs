using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SteamCMD
{
    /// <summary>
    /// Stands in for SteamCMD's steamcmd.exe, which 004_ARKServerTool downloads in steamCMD.zip and
    /// runs to install or update the game server (app 376030). It acts on
    /// "+force_install_dir &lt;dir&gt;" (relative to its own folder, '\' as separator) and
    /// "+app_update 376030 [validate]" by copying the ShooterGameServer.exe stand-in that lies
    /// beside it to &lt;dir&gt;/ShooterGame/Binaries/Win64/ with its run bit. Other arguments are
    /// reported, not acted on. Mono's Process.Start splits the argument line by shell rules, which
    /// drop the backslash of the tool's ..\ARK_Server, so "..ARK_Server" is read as "../ARK_Server".
    /// An install folder that exists under another case (the tool's Save makes ark_server) is
    /// renamed to the case given, so the tool's own case-sensitive ARK_Server paths find it under
    /// Mono; the kernel32 stand-in matches it whatever its case.
    /// </summary>
    static class Program
    {
        [DllImport("libc")]
        static extern int chmod(string path, int mode);

        /// <summary>
        /// Folder names are matched whatever their case, as on Windows: the tool's settings may
        /// already have made ark_server for ARK_Server.
        /// </summary>
        static string Resolve(string path)
        {
            string parent = Path.GetDirectoryName(path);
            if (parent == null)
                return path;
            parent = Resolve(parent);
            string name = Path.GetFileName(path);
            if (Directory.Exists(parent))
                foreach (string dir in Directory.GetDirectories(parent))
                    if (string.Equals(Path.GetFileName(dir), name, StringComparison.OrdinalIgnoreCase))
                        return dir;
            return Path.Combine(parent, name);
        }

        static int Main(string[] args)
        {
            // Started as .\SteamCMD\steamcmd.exe, Mono keeps the backslashes in the assembly's
            // path, so its folder is found from that path with '\' read as a separator.
            string home = Path.GetDirectoryName(Path.GetFullPath(typeof(Program).Assembly.Location.Replace('\\', '/')));
            string dir = home;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "+force_install_dir" && i + 1 < args.Length)
                {
                    string arg = args[++i].Replace('\\', '/');
                    if (arg.StartsWith("..") && arg.Length > 2 && arg[2] != '/')
                        arg = "../" + arg.Substring(2);
                    dir = Path.GetFullPath(Path.Combine(home, arg)).TrimEnd('/');
                    string found = Resolve(dir);
                    dir = Path.Combine(Path.GetDirectoryName(found), Path.GetFileName(dir));
                    if (found != dir && !Directory.Exists(dir))
                        Directory.Move(found, dir);
                    Console.WriteLine("install dir: " + dir);
                }
                else if (args[i] == "+app_update" && i + 1 < args.Length && args[i + 1] == "376030")
                {
                    i++;
                    if (i + 1 < args.Length && args[i + 1] == "validate")
                        i++;
                    string target = Path.Combine(dir, "ShooterGame/Binaries/Win64");
                    Directory.CreateDirectory(target);
                    target = Path.Combine(target, "ShooterGameServer.exe");
                    File.Copy(Path.Combine(home, "ShooterGameServer.exe"), target, true);
                    chmod(target, Convert.ToInt32("755", 8));
                    Console.WriteLine("Success! App '376030' fully installed: " + target);
                }
                else
                {
                    Console.WriteLine("not acted on: " + args[i]);
                }
            }
            return 0;
        }
    }
}

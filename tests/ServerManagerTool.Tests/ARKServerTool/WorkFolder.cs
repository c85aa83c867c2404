using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using ARK_Server_Tool;
using Xunit;

namespace ServerManagerTool.Tests.ARKServerTool
{
    /// <summary>
    /// Runs each test in a fresh working folder, since the tool's paths are relative to it, and
    /// ends the game servers (the stand-in from stubs/) that the test started.
    /// </summary>
    public abstract class WorkFolder : IDisposable
    {
        protected const string ServerExe = "ARK_Server/ShooterGame/Binaries/Win64/ShooterGameServer.exe";
        protected static readonly string Download = Path.Combine(Path.GetDirectoryName(typeof(WorkFolder).Assembly.Location), "download", "steamCMD.zip");
        readonly string oldDir = Environment.CurrentDirectory;
        readonly int[] serversBefore = Servers().Select(p => p.Id).ToArray();

        protected WorkFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "arktool-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            foreach (Process server in Servers())
                if (!serversBefore.Contains(server.Id))
                    server.Kill();
            string dir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = oldDir;
            // Not Directory.Delete: with MONO_IOMAP it fails on the folder named with backslashes
            // that Form1.ConfigDir makes under Mono.
            Process.Start(new ProcessStartInfo("rm", "-rf " + dir) { UseShellExecute = false }).WaitForExit();
        }

        protected static Process[] Servers()
        {
            return Process.GetProcessesByName("ShooterGameServer");
        }

        protected static string WaitFor(string file)
        {
            for (int i = 0; i < 300 && !File.Exists(file); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(file), file + " did not appear");
            return File.ReadAllText(file);
        }

        /// <summary>
        /// Shows Form1 as Program.Main does (on an STA thread; Show runs Form1_Load), runs act on
        /// it, clicks the button if one is named, and returns the captions of the message boxes
        /// shown, each closed as soon as it is up.
        /// </summary>
        protected static List<string> Ui(Action<Form1> act, string button = null)
        {
            var boxes = new List<string>();
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var form = new Form1())
                    using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
                    {
                        form.Show();
                        act?.Invoke(form);
                        timer.Tick += (s, e) =>
                        {
                            foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                            {
                                boxes.Add(open.Text);
                                open.Close();
                            }
                        };
                        timer.Start();
                        if (button != null)
                            Find<Button>(form, button).PerformClick();
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return boxes;
        }

        protected static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }
    }
}

/*
 * A test helper that reads one file's bytes once, at construction, and then returns them for every
 * HTTP request on a free loopback port. It answers from a background thread until it is disposed.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ServerManagerTool.Tests.ARKServerTool
{
    /// <summary>
    /// Serves one file on 127.0.0.1 in place of the tool's download host.
    /// </summary>
    sealed class DownloadServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;

        public DownloadServer(string file)
        {
            // Port 0 lets the system pick a free port; the probe is then stopped so that
            // HttpListener can take the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Url ends in steamcmd.zip, but the prefix covers the whole port, so a request for any
            // path gets the same body.
            Url = "http://127.0.0.1:" + port + "/steamcmd.zip";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            byte[] body = File.ReadAllBytes(file);
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // GetContext blocks until a request comes in; closing the listener in
                        // Dispose makes it throw, and the catch below then ends the thread.
                        HttpListenerContext context = listener.GetContext();
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}

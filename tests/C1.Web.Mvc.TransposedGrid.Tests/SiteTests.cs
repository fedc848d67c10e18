using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace C1.Web.Mvc.TransposedGrid.Tests
{
    public class SiteTests
    {
        /// <summary>
        /// The example site, started as the README starts it, serves both controls' views with
        /// their scripts.
        /// </summary>
        [Fact]
        public void TheSiteServesBothControlsViews()
        {
            // The test climbs from the test assembly's folder until it reaches the folder holding
            // the solution file. The trailing slash is trimmed because GetDirectoryName would
            // otherwise return the same folder.
            var root = Path.GetDirectoryName(typeof(SiteTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "Enterprise.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            // Binding to port 0 lets the OS pick a free port, which is then released for the host.
            // Another process could take it in between.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var host = Path.Combine(root, "stubs", "AspNetHost", "bin", "Release", "net48", "AspNetHost.exe");
            var site = Path.Combine(root, "examples", "MvcSite");
            // The host takes the site folder and the port as arguments, and its output is
            // redirected so the test can wait on it.
            using (var process = Process.Start(new ProcessStartInfo("mono", "\"" + host + "\" \"" + site + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    // The first line of output is awaited before any request is sent. Requests
                    // sent earlier could find nothing listening.
                    process.StandardOutput.ReadLine();
                    using (var web = new WebClient())
                    {
                        var grid = web.DownloadString("http://127.0.0.1:" + port + "/Home/Grid");
                        Assert.Contains("c1.mvc.grid.transposed.TransposedGrid = function", grid);
                        Assert.Contains("c1.mvc.create(\"grid.transposed.TransposedGrid\", \"#declared\"", grid);
                        var multiRow = web.DownloadString("http://127.0.0.1:" + port + "/Home/MultiRow");
                        Assert.Contains("c1.mvc.grid.transposedmultirow.TransposedMultiRow = function", multiRow);
                        Assert.Contains("c1.mvc.create(\"grid.transposedmultirow.TransposedMultiRow\", \"#multirow\"", multiRow);
                    }
                }
                finally
                {
                    // The host is killed even when an assertion fails, so no server is left
                    // holding the port.
                    process.Kill();
                }
            }
        }
    }
}

// Stand-in for the five cloud services on this machine: azurite (Azure blobs) and s3rver (S3),
// both from npm (`npm ci` in this folder), and the Dropbox, Google Drive and OneDrive loopback
// servers, all on 127.0.0.1 with their files in one folder. It points the providers' endpoint
// settings (environment variables) at them.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CloudServers
{
    public sealed class LocalClouds : IDisposable
    {
        /// <summary>
        /// azurite's well-known development account key.
        /// </summary>
        private const string AzuriteKey = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";
        private readonly Process _azurite, _s3rver;
        private readonly LoopbackServer[] _servers;

        public LocalClouds(string folder)
        {
            var here = Path.GetDirectoryName(typeof(LocalClouds).Assembly.Location);
            while (!Directory.Exists(Path.Combine(here, "stubs", "CloudServers", "node_modules"))) here = Path.GetDirectoryName(here.TrimEnd('/'));
            here = Path.Combine(here, "stubs", "CloudServers");
            int azurePort = FreePort(), s3Port = FreePort();
            _azurite = Node(Path.Combine(here, "node_modules", ".bin", "azurite-blob"), "--blobHost 127.0.0.1 --blobPort " + azurePort + " --location \"" + Dir(folder, "azure") + "\" --silent --loose --skipApiVersionCheck --disableTelemetry", azurePort);
            _s3rver = Node(Path.Combine(here, "s3rver.js"), s3Port + " \"" + Dir(folder, "s3") + "\" " + S3Bucket, s3Port);
            var dropbox = new DropboxServer(Dir(folder, "dropbox"));
            var google = new GoogleDriveServer(Dir(folder, "google"));
            var oneDrive = new OneDriveServer(Dir(folder, "onedrive"));
            _servers = new LoopbackServer[] { dropbox, google, oneDrive };
            AzureConnectionString = "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=" + AzuriteKey + ";BlobEndpoint=http://127.0.0.1:" + azurePort + "/devstoreaccount1;";
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:" + s3Port);
            Environment.SetEnvironmentVariable("DROPBOX_API_URL", dropbox.Url);
            Environment.SetEnvironmentVariable("GOOGLE_DRIVE_URL", google.Url);
            Environment.SetEnvironmentVariable("ONEDRIVE_URL", oneDrive.Url);
        }

        public string AzureConnectionString { get; private set; }

        /// <summary>
        /// s3rver's own access key and secret.
        /// </summary>
        public const string S3Key = "S3RVER";

        public const string S3Bucket = "bucket";

        private static string Dir(string folder, string name)
        {
            return Directory.CreateDirectory(Path.Combine(folder, name)).FullName;
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Starts a node script and waits until it listens on the port.
        /// </summary>
        private static Process Node(string script, string args, int port)
        {
            var process = Process.Start(new ProcessStartInfo("node", "\"" + script + "\" " + args) { UseShellExecute = false, RedirectStandardOutput = true });
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            for (var tries = 0; ; tries++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return process;
                }
                catch (SocketException) when (tries < 300 && !process.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            foreach (var server in _servers) server.Dispose();
            foreach (var process in new[] { _azurite, _s3rver })
            {
                process.Kill();
                process.WaitForExit(5000);
            }
        }
    }
}

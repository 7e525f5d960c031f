using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;
using WebServiceStandIn;
using WinPOS.DataAccessLayer;

namespace WinPOS.Tests
{
    /// <summary>
    /// The web-service stand-in on 127.0.0.1, on a free port, over a copy of its data files.
    /// </summary>
    public sealed class WebServiceFixture : IDisposable
    {
        public string DataFolder { get; } = Directory.CreateTempSubdirectory("WinPOS.ws.").FullName;
        public int Port { get; }
        private Server server;

        public WebServiceFixture()
        {
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")))
            {
                File.Copy(file, Path.Combine(DataFolder, Path.GetFileName(file)));
            }
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new Server(DataFolder);
            server.Start("127.0.0.1", Port);
        }

        /// <summary>
        /// The web-service address as getete.php hands it to the app: no scheme, ending in '/'.
        /// </summary>
        public string Url => "127.0.0.1:" + Port + "/webs/orders/";

        /// <summary>
        /// A fresh database, synchronised from the stand-in's data as the rep's first log-in does.
        /// </summary>
        public static async Task SyncedDb()
        {
            TestDb.Reset().Dispose();
            using (var ws = new WebServiceFixture())
            {
                if (!await new Synchronization().Synchronize(ws.Url, "rep1", "1234", new TextBlock()))
                {
                    throw new InvalidOperationException("sync failed");
                }
            }
        }

        public void Stop()
        {
            server.Dispose();
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(DataFolder, true);
        }
    }
}

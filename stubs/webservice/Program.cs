// Stand-in for the company's PHP web service, which cannot be had here. It serves, over HTTP on
// the address and port given, what the app calls: getete.php (log-in), get<table>.php (one sync
// download per server table, from the JSON files in its data folder) and sendorders.php,
// sendcollections.php, sendvisits.php (which store the document and answer its new number).
// Usage: dotnet run --project stubs/webservice -- 127.0.0.1 5080 [data folder]
using System;
using System.IO;

namespace WebServiceStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 5080;
            string data = args.Length > 2 ? args[2] : Path.Combine(AppContext.BaseDirectory, "data");
            using (var server = new Server(data))
            {
                server.Start(address, port);
                Console.WriteLine("Listening on http://" + address + ":" + port + "/ with data from " + data + " (Ctrl+C stops)");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}

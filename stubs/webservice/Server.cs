// Stand-in for the company's PHP web service: the HTTP handling (see Program.cs).
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace WebServiceStandIn
{
    public class Server : IDisposable
    {
        private readonly string dataFolder;
        private readonly object storeLock = new object();
        private HttpListener listener;

        public Server(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        public void Start(string address, int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://" + address + ":" + port + "/");
            listener.Start();
            Task.Run(Loop);
        }

        public void Dispose()
        {
            listener?.Close();
        }

        private async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string reply;
            int status = 200;
            try
            {
                reply = Handle(context.Request);
                if (reply == null)
                {
                    status = 404;
                    reply = "Not found";
                }
            }
            catch (Exception ex)
            {
                status = 500;
                reply = ex.Message;
            }
            byte[] body = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private string Handle(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            string page = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
            NameValueCollection values = request.QueryString;
            if (request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    values = HttpUtility.ParseQueryString(reader.ReadToEnd());
                }
            }
            bool known = KnownUser(values["login"], values["password"]);

            if (page == "getete.php")
            {
                if (!known)
                {
                    return "[]";
                }
                string baseUrl = request.Url.Authority + path.Substring(0, path.LastIndexOf('/') + 1);
                return JsonSerializer.Serialize(new[] { new { Url = baseUrl, Login = values["login"], Password = values["password"] } });
            }
            if (page.StartsWith("get") && page.EndsWith(".php"))
            {
                if (!known)
                {
                    return "Error: wrong user or password";
                }
                string file = Path.Combine(dataFolder, page.Substring(3, page.Length - 7).ToUpperInvariant() + ".json");
                return File.Exists(file) ? File.ReadAllText(file) : "[]";
            }
            switch (page)
            {
                case "sendorders.php": return Store(known, values["jathr"], "orders", "ThrParag");
                case "sendcollections.php": return Store(known, values["jathr"], "collections", "ThrCollect");
                case "sendvisits.php": return Store(known, values["jathr"], "visits", "VisVisit");
            }
            return null;
        }

        private bool KnownUser(string login, string password)
        {
            using (var users = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataFolder, "USERS.json"))))
            {
                return users.RootElement.EnumerateArray().Any(u =>
                    u.GetProperty("Login").GetString() == login && u.GetProperty("Password").GetString() == password);
            }
        }

        /// <summary>
        /// Appends the document to received/&lt;kind&gt;.jsonl; its line number is its number. The
        /// reply ends in a new line, as the callers' offsets expect.
        /// </summary>
        private string Store(bool known, string document, string kind, string key)
        {
            if (!known || document == null)
            {
                return "[]";
            }
            try
            {
                using (JsonDocument.Parse(document)) { }
            }
            catch (JsonException)
            {
                return "[]";
            }
            lock (storeLock)
            {
                string folder = Path.Combine(dataFolder, "received");
                Directory.CreateDirectory(folder);
                string file = Path.Combine(folder, kind + ".jsonl");
                File.AppendAllText(file, document.Replace("\n", " ") + "\n");
                int number = File.ReadLines(file).Count();
                return "{\"" + key + "\":\"" + number + "\"}\n";
            }
        }
    }
}

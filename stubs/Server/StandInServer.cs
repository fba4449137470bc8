// Stand-in server for the game's outside services: the config server (network time) and the IP-location service, on 127.0.0.1.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StandIn
{
    public class StandInServer
    {
        readonly HttpListener listener = new HttpListener();

        public string BaseUrl { get; private set; }             // "http://127.0.0.1:PORT/"
        public string ConfigUrl => BaseUrl + "app.php/user/get2048Conf";
        public string LocationUrl => BaseUrl + "location";
        public string Adcode { get; set; }
        public Func<DateTimeOffset> Now { get; set; } = () => DateTimeOffset.UtcNow;

        public static StandInServer Start(string adcode = "110105")
        {
            var s = new StandInServer { Adcode = adcode };
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            s.BaseUrl = $"http://127.0.0.1:{port}/";
            s.listener.Prefixes.Add(s.BaseUrl);
            s.listener.Start();
            Task.Run(s.Serve);
            return s;
        }

        public void Stop() { if (listener.IsListening) listener.Close(); }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }
                var path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                string body = null;
                if (path.EndsWith("get2048Conf"))
                    body = "{\"data\":{\"TIMESTAMP\":{\"time_long\":\"" + Now().ToUnixTimeMilliseconds() + "\"}}}";
                else if (path == "/location")
                    body = "{\"status\":\"1\",\"adcode\":\"" + Adcode + "\"}";
                ctx.Response.StatusCode = body == null ? 404 : 200;
                var bytes = Encoding.UTF8.GetBytes(body ?? "{\"status\":\"0\"}");
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); } catch (Exception) { }
            }
        }
    }
}

// Stand-in for the game's web time service: a loopback HTTP listener that answers every GET with
// the current time as dd/MM/yyyy HH:mm:ss.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace TimeService
{
    public static class TimeServer
    {
        private static HttpListener listener;

        /// <summary>The server's address once started (on 127.0.0.1, a free port).</summary>
        public static string Url { get; private set; }

        public static string Start()
        {
            if (listener != null) return Url;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
            return Url;
        }

        private static async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                byte[] body = Encoding.ASCII.GetBytes(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
                context.Response.ContentLength64 = body.Length;
                await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}

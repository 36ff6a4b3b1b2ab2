// Stand-in for the game's ad-feed web server (www.gameads.example): serves the four feeds and
// blank placeholder icons from the www/ folder beside the executable, on 127.0.0.1 only.
// Accepts proxy-form (absolute URI) and origin-form request lines; host and query are ignored.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class Program
{
    private static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "www"));

    public static void Main(string[] args)
    {
        string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("AD_SERVER_PORT");
        int port = string.IsNullOrEmpty(portText) ? 8765 : int.Parse(portText);
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("AdServer listening on http://127.0.0.1:" + port);
        Console.Out.Flush();
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Handle(client));
        }
    }

    private static void Handle(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine() ?? "";
                // Skip the headers up to the blank line.
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                string[] parts = requestLine.Split(' ');
                string path = parts.Length > 1 ? parts[1] : "/";
                int scheme = path.IndexOf("://", StringComparison.Ordinal);
                if (scheme >= 0)
                {
                    int slash = path.IndexOf('/', scheme + 3);
                    path = slash >= 0 ? path.Substring(slash) : "/";
                }
                int query = path.IndexOf('?');
                path = query >= 0 ? path.Substring(0, query) : path;
                string file = Path.GetFullPath(Path.Combine(Root, Uri.UnescapeDataString(path).TrimStart('/')));
                bool inside = file.StartsWith(Root + Path.DirectorySeparatorChar, StringComparison.Ordinal);
                byte[] body;
                string head;
                if (inside && !path.Contains("..") && File.Exists(file))
                {
                    body = File.ReadAllBytes(file);
                    head = "HTTP/1.1 200 OK\r\nContent-Type: " + ContentType(file);
                }
                else
                {
                    body = Encoding.ASCII.GetBytes("Not Found");
                    head = "HTTP/1.1 404 Not Found\r\nContent-Type: text/plain";
                }
                head += "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(body, 0, body.Length);
            }
            catch (IOException)
            {
                // Client went away; nothing to answer.
            }
        }
    }

    private static string ContentType(string file)
    {
        // The feeds are .php files holding plain text.
        string extension = Path.GetExtension(file).ToLowerInvariant();
        return extension == ".png" ? "image/png" : extension == ".jpg" ? "image/jpeg" : "text/plain";
    }
}

// Stand-in for the real server-properties URL: answers an HTTP GET with the key=value text that
// FEServerProperties reads, every host and port pointing at this stand-in.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace FXServer
{
    public class PropertiesService : TcpService
    {
        readonly Func<string> text;

        public PropertiesService(ServerSettings settings, Func<string> text) : base(settings) { this.text = text; }

        protected override void Serve(TcpClient client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine() ?? "";
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }   // headers
            bool get = requestLine.StartsWith("GET ");
            string path = requestLine.Split(' ').Length > 1 ? requestLine.Split(' ')[1] : "";
            byte[] body = Encoding.UTF8.GetBytes(!get ? "Only GET is served\r\n"
                : path.StartsWith("/announcement/") ? Announcements(path) : text());
            string head = (get ? "HTTP/1.1 200 OK" : "HTTP/1.1 405 Method Not Allowed")
                + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + body.Length
                + "\r\nConnection: close\r\n\r\n";
            byte[] h = Encoding.ASCII.GetBytes(head);
            stream.Write(h, 0, h.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        /// <summary>The announcements of the announcement file ("id|date|text" lines) after the
        /// ID the client last saw (its sLastID parameter), newest first.</summary>
        string Announcements(string path)
        {
            int query = path.IndexOf("sLastID=", StringComparison.Ordinal);
            string last = query < 0 ? "" : Uri.UnescapeDataString(path.Substring(query + 8).Split('&')[0]);
            int lastID = int.TryParse(last, out int n) ? n : 0;
            var lines = new System.Collections.Generic.List<string>();
            foreach (string line in File.ReadAllLines(Settings.PathOf(Settings.AnnouncementFile)))
            {
                string[] f = line.Split(new[] { '|' }, 3);
                if (!line.StartsWith("#") && f.Length == 3 && int.TryParse(f[0], out int id) && id > lastID)
                    lines.Insert(0, f[1] + "  " + f[2]);
            }
            return string.Join("\r\n\r\n", lines) + "\r\n";
        }
    }
}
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
            byte[] body = Encoding.ASCII.GetBytes(get ? text() : "Only GET is served\r\n");
            string head = (get ? "HTTP/1.1 200 OK" : "HTTP/1.1 405 Method Not Allowed")
                + "\r\nContent-Type: text/plain; charset=us-ascii\r\nContent-Length: " + body.Length
                + "\r\nConnection: close\r\n\r\n";
            byte[] h = Encoding.ASCII.GetBytes(head);
            stream.Write(h, 0, h.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }
    }
}

// Stand-in for the studio's web servers (the hosts that the game reads its current update and beta status from):
// a tiny HTTP server on 127.0.0.1 that answers each GET, proxy-style (absolute URI) or plain, with the file of
// Folder named by the request's file name, else 404. HTTP_PROXY pointed at it sends the game's web hosts here.
// The beta-status server always refuses: no beta status (Beta.html) is served, whatever the folder holds.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class WebServer
{
    public static string Folder = "";
    static TcpListener listener;

    // Starts the server (once; a later call only changes the folder) and returns its address.
    public static string Start(string folder)
    {
        Folder = folder;
        if (listener == null)
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(Serve);
        }
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    static async Task Serve()
    {
        for (;;)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => Answer(client));
        }
    }

    static void Answer(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string path = request.Length > 1 ? new Uri(new Uri("http://host"), request[1]).AbsolutePath : "";
            string name = Path.GetFileName(Uri.UnescapeDataString(path)), file = Path.Combine(Folder, name);
            bool found = request[0] == "GET" && name != "" && name != "Beta.html" && File.Exists(file);
            byte[] body = found ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("Not Found");
            string head = $"HTTP/1.1 {(found ? "200 OK" : "404 Not Found")}\r\nContent-Type: text/html\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            stream.Write(body);
        }
    }
}

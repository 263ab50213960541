// Stand-in for the app's content server, and for the statistics and coupon services that the host
// points at it: it serves the files of a folder over HTTP on 127.0.0.1, the query string ignored.
// A folder's own answer is its index.json; a folder named *.pkg is answered as a zip of its files;
// "{server}" in a .json file stands for this server's address. A POST to any other path (the coupon
// and statistics services) is answered with the body it posted; anything else is 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public sealed class ContentServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string root;

    // Each request as "METHOD /path body".
    public readonly List<string> Requests = new List<string>();

    public ContentServer(string root)
    {
        this.root = root;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        Task.Run(Listen);
    }

    public string Url { get; }

    void Listen()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            Serve(context);
        }
    }

    void Serve(HttpListenerContext context)
    {
        string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        lock (Requests) Requests.Add(context.Request.HttpMethod + " " + path + (body == "" ? "" : " " + body));
        string file = Path.Combine(root, path.TrimStart('/'));
        byte[] answer = null;
        if (Directory.Exists(file) && file.EndsWith(".pkg"))
        {
            MemoryStream zip = new MemoryStream();
            ZipFile.CreateFromDirectory(file, zip);
            answer = zip.ToArray();
        }
        else
        {
            if (Directory.Exists(file)) file = Path.Combine(file, "index.json");
            if (File.Exists(file)) answer = File.ReadAllBytes(file);
            if (answer != null && file.EndsWith(".json")) answer = System.Text.Encoding.UTF8.GetBytes(System.Text.Encoding.UTF8.GetString(answer).Replace("{server}", Url));
        }
        if (answer == null && context.Request.HttpMethod == "POST") answer = System.Text.Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = answer == null ? 404 : 200;
        answer = answer ?? System.Text.Encoding.UTF8.GetBytes("<title>404 Not Found</title>");
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }

    public void Dispose()
    {
        if (listener.IsListening) listener.Close();
    }
}

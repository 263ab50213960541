using System;
using System.IO;

/// <summary>
/// The start: the content server stand-in with the sample campaign, the player as the Android app
/// embeds it, and one typed line a command from standard input (see Player.Run); "offline" stops the
/// content server, as when the device loses its network.
/// Usage: Example [data folder]; without one, a fresh folder is made.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "arplayer-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        using (ContentServer server = new ContentServer(Path.Combine(AppContext.BaseDirectory, "content")))
        {
            Console.WriteLine("data folder " + data + ", content server " + server.Url);
            Player player = new Player(data, server.Url, Console.WriteLine);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "" || line.Trim().StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                if (line.Trim() == "offline") { server.Dispose(); continue; }
                try { player.Run(line); }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("not a command: " + line.Trim()); }
            }
        }
        return 0;
    }
}

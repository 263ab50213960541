using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep their state in statics, as in the app's one process: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's player on a fresh data folder, with the content server stand-in
/// serving the sample campaign or an edited copy of it.
/// </summary>
public abstract class PlayerTest : IDisposable
{
    // JalmelorUtils takes its paths from the first start in a process, so every start uses this one.
    static readonly string Data = Path.Combine(Path.GetTempPath(), "arplayer-tests-" + Environment.ProcessId);
    protected static readonly string Sample = Path.Combine(AppContext.BaseDirectory, "content");
    protected ContentServer Server;
    protected Player Player;

    protected PlayerTest()
    {
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
        Directory.CreateDirectory(Data);
    }

    protected Player Start(string content = null)
    {
        Server = Server ?? new ContentServer(content ?? Sample);
        Player = new Player(Data, Server.Url, line => { });
        return Player;
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines) Player.Run(line);
    }

    // The sample campaign online with campaign 11, its target seen.
    protected void Show(string target, string content = null)
    {
        Start(content);
        Run("SelbeNixInit CameraInit false", "MainCamera setAppKey key&&" + (target.StartsWith("2") ? "12" : "11"), "see " + target);
    }

    // A copy of the sample campaign with one text replaced in the files named.
    protected static string Edited(string from, string to, params string[] files)
    {
        string copy = DataPath("content");
        foreach (string file in Directory.GetFiles(Sample, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(copy, Path.GetRelativePath(Sample, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        foreach (string file in files) File.WriteAllText(Path.Combine(copy, file), File.ReadAllText(Path.Combine(copy, file)).Replace(from, to));
        return copy;
    }

    protected static string DataPath(string relative) { return Path.Combine(Data, relative); }

    protected static GameObject Model(string name) { return GameObject.Find("m_" + name); }

    protected static bool Shown(string name) { return Model(name).renderer.enabled; }

    protected void Heard(string message) { Assert.Contains(message, Player.Messages); }

    protected bool Requested(string path) { lock (Server.Requests) return Server.Requests.Any(r => r.Split(' ')[1] == path); }

    public void Dispose()
    {
        Server?.Dispose();
        Directory.Delete(Data, true);
    }
}

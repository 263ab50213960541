using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALMELOR.Ad;
using UnityEngine;

/// <summary>
/// The host's part around the scripts: the engine set up as the Android player, the scene that src/
/// looks up, and the app's and the device's commands, each followed by frames until the work it
/// started settles.
/// </summary>
public sealed class Player
{
    public const float FrameTime = 0.1f;
    const int MaxFrames = 300;

    // What the app's UnityHelper receives ("method params"), the log lines and the host's reports
    // ("OpenURL url").
    public readonly List<string> Messages = new List<string>();
    public readonly List<string> Logs = new List<string>();
    public readonly List<string> Reports = new List<string>();
    readonly Action<string> output;

    public Player(string dataPath, string serverUrl, Action<string> output)
    {
        this.output = output;
        Host.Reset();
        Application.platform = RuntimePlatform.Android;
        Application.persistentDataPath = dataPath;
        Application.temporaryCachePath = Path.Combine(dataPath, "cache");
        Directory.CreateDirectory(Application.temporaryCachePath);
        // A fresh start of the app's process: its statics as a new process has them, and the server
        // addresses pointed at the stand-in.
        JalmelorUtils.appKey = string.Empty;
        JalmelorUtils.campaignID = string.Empty;
        JalmelorUtils.mPageDetailList = null;
        SelbeNixInit.isLoadDataSetFunctionOrNot = false;
        JalmelorUtils.baseUrl = serverUrl;
        JalmelorUtils.baseApi = serverUrl + "/api";
        Host.redirects["https://coupon-service.example"] = serverUrl;
        Host.redirects["http://stats.example"] = serverUrl;
        Host.log = line => Hear(Logs, line, "log: ");
        Host.report = (what, value) => Hear(Reports, what + " " + value, "device: ");
        Host.android = (method, args) => Hear(Messages, string.Join(" ", args), "app: " + method + " ");

        GameObject mainCamera = new GameObject("MainCamera");
        mainCamera.transform.position = new Vector3(0, 0, -10);
        mainCamera.AddComponent<Camera>();
        // The scene's music: a blank placeholder clip.
        mainCamera.AddComponent<AudioSource>().clip = new AudioClip { name = "music" };
        foreach (Type t in new[] { typeof(QCARBehaviour), typeof(DefaultInitializationErrorHandler), typeof(myActivateDataSet),
                                   typeof(PreloadLoadingBehaviour), typeof(AdLoaderBehaviour), typeof(VideoPlaybackController) })
        {
            ((Behaviour)mainCamera.AddComponent(t)).enabled = false;
        }
        new GameObject("AnimationsManager").AddComponent<AnimationsManager>().enabled = false;
        new GameObject("SelbeNixInit").AddComponent<SelbeNixInit>();
        Settle();
    }

    void Hear(List<string> list, string line, string prefix)
    {
        list.Add(line);
        string shown = new string(line.Select(c => char.IsControl(c) ? '.' : c).ToArray());
        output(prefix + (shown.Length > 300 ? shown.Substring(0, 300) + "..." : shown));
    }

    /// <summary>
    /// One typed line: "object method [argument]" (the app's UnitySendMessage), "see target",
    /// "lose target", "touch x y", "click label", "wait seconds", "scene" or "coupon type" (a script of
    /// the app's scene asking for a coupon).
    /// </summary>
    public void Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "see":
            case "lose":
                List<TrackableBehaviour> targets = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours()
                    .Where(b => b.Trackable.Name == rest).ToList();
                if (targets.Count == 0) output("no target " + rest);
                targets.ForEach(t => t.SetTrackingStatus(words[0] == "see" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.LOST));
                break;
            case "touch":
                Host.Touch(float.Parse(words[1]), float.Parse(words[2]));
                break;
            case "click":
                Host.Click(rest);
                break;
            case "wait":
                for (int i = 0; i < Math.Round(float.Parse(rest) / FrameTime); i++) Host.Frame(FrameTime);
                break;
            case "scene":
                foreach (GameObject g in Host.Objects) output(Describe(g));
                break;
            case "coupon":
                if (!Enum.IsDefined(typeof(ConnectServer.Type), rest)) throw new FormatException();
                AdLoaderBehaviour loader = GameObject.Find("MainCamera").GetComponent<AdLoaderBehaviour>();
                loader.StartCoroutine(ConnectServer.requestPost(Enum.Parse<ConnectServer.Type>(rest), loader.mTrackable));
                break;
            default:
                GameObject target = GameObject.Find(words[0]);
                if (target == null) output("no object " + words[0]);
                else target.SendMessage(words[1], words.Length > 2 ? words[2] : null);
                break;
        }
        Settle();
    }

    void Settle()
    {
        for (int i = 0, quiet = 0; i < MaxFrames && quiet < 3; i++)
        {
            Host.Frame(FrameTime);
            quiet = Host.Busy ? 0 : quiet + 1;
        }
    }

    public static string Describe(GameObject g)
    {
        string s = g.name + " parent=" + (g.transform.parent == null ? "-" : g.transform.parent.gameObject.name)
            + " position=" + g.transform.position + " scale=" + g.transform.localScale;
        Renderer renderer = g.GetComponent<Renderer>();
        if (renderer != null) s += " renderer=" + (renderer.enabled ? "on" : "off") + (renderer.material.mainTexture ? " texture=" + renderer.material.mainTexture.name : "");
        VideoPlaybackBehaviour video = g.GetComponent<VideoPlaybackBehaviour>();
        if (video != null) s += " video=" + video.CurrentState;
        AudioSource audio = g.GetComponent<AudioSource>();
        if (audio != null) s += " audio=" + (audio.isPlaying ? "playing" : "stopped");
        Animation animation = g.GetComponent<Animation>();
        if (animation != null && animation.playing != null) s += " clip=" + animation.playing;
        if (!g.transform.rotation.IsIdentity) s += " turned=" + Math.Round(2 * Math.Acos(Math.Min(1, Math.Abs(g.transform.rotation.W))) * 180 / Math.PI) + "deg";
        return s;
    }
}

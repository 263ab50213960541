/*
 * Tests two helpers on their own. ZipHelper is given an archive built on the spot and an extension
 * filter, and DownloadManage downloads a list of URLs on a coroutine while a recorder checks the
 * order of its callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildingBlocksTests : PlayerTest
{
    [Fact]
    public void ZipHelperExtractsTheFilteredExtensionsIntoTheFolderOnly()
    {
        string zipFile = DataPath("test.pkg"), folder = DataPath("ad_test");
        Directory.CreateDirectory(folder);
        using (ZipArchive zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
        {
            foreach (string name in new[] { "page.ini", "assets/model.unity3d", "../../escape.png", "notes.txt" })
            {
                using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(name);
            }
        }

        // The filter is one string of extensions run together, and the folder is given here with a
        // trailing slash.
        List<string> extracted = ZipHelper.ExtractFilesFromZip(zipFile, folder + "/", ".ini.jpg.png.unity3d.m4v.mp4.mp3");

        // Entries are flattened to their file names, so the nested model and the "../../" entry
        // both land directly in the folder, while notes.txt is left out because .txt is not in the
        // filter.
        Assert.Equal(new[] { "page.ini", "model.unity3d", "escape.png" }, extracted);
        Assert.Equal("assets/model.unity3d", File.ReadAllText(Path.Combine(folder, "model.unity3d")));
        Assert.True(File.Exists(Path.Combine(folder, "escape.png")));
        // Nothing is written above the data folder, even though the entry name climbs two levels.
        Assert.False(File.Exists(DataPath("../escape.png")));
        // A null filter extracts all four entries, and the folder also works without a trailing
        // slash.
        Assert.Equal(4, ZipHelper.ExtractFilesFromZip(zipFile, folder, null).Count);
    }

    /// <summary>
    /// Each callback is logged as text, so one list equality checks both the calls and their order.
    /// </summary>
    class Recorder : IDownloadEventHandler
    {
        public readonly List<string> Calls = new List<string>();
        public void downloadStart() { Calls.Add("start"); }
        public void downloading(float progress) { Calls.Add("progress " + progress); }
        public void downloadFinished(WWW www) { Calls.Add("finished " + www.text); }
        public void downloadFailed(WWW www) { Calls.Add("failed"); }
        public void AllObjectsDownloaded(List<WWW> wwws) { Calls.Add("all " + wwws.Count); }
    }

    [Fact]
    public void DownloadManageReportsProgressAndEachResultToItsHandlers()
    {
        Start();
        File.WriteAllText(DataPath("a.txt"), "A");
        DownloadManage downloader = new DownloadManage();
        Recorder recorder = new Recorder();
        downloader.RegisterDownloadEventHandler(recorder);
        IEnumerator it = downloader.downloadObjects(new List<string> { "file://" + DataPath("a.txt"), "", "file://" + DataPath("missing.txt") });
        GameObject.Find("MainCamera").GetComponent<AdLoaderBehaviour>().StartCoroutine(it);
        // The waiting gives the coroutine frames to finish, since each request counts as done only
        // from the frame after it is made.
        Run("wait 2");

        // Each URL yields progress 0 and then 1, followed by finished or failed; the empty URL
        // yields no calls, and the final count is 2.
        Assert.Equal(new[] { "start", "progress 0", "progress 1", "finished A", "progress 0", "progress 1", "failed", "all 2" }, recorder.Calls);
        Assert.False(downloader.UnregisterDownloadEventHandler(recorder));
    }
}

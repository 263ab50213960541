/*
 * Tests the start-up path: camera init switching the AR components on a frame later, the app key
 * and campaign split, dataset download and caching, and the registration of targets. Later tests
 * check that campaigns whose index timestamp is unchanged load from the cache, and that the
 * preload extracts every page's package with a countdown. Each test edits a copy of the sample
 * content to reach its edge cases.
 */
using JALMELOR.Ad;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Start-up, the key, the campaigns' datasets and the preload.
public class StartUpTests : PlayerTest
{
    /// <summary>
    /// The names are sorted so that the assertions do not depend on the order in which datasets
    /// loaded.
    /// </summary>
    static string[] Targets()
    {
        return TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().Select(b => b.Trackable.Name).OrderBy(n => n).ToArray();
    }

    [Fact]
    public void CameraInitEnablesTheArComponentsOnTheNextFrameAndOnlyExactlyTrueTurnsLoadingOn()
    {
        Start();
        GameObject camera = GameObject.Find("MainCamera");
        Behaviour[] components = { camera.GetComponent<QCARBehaviour>(), camera.GetComponent<DefaultInitializationErrorHandler>(),
            camera.GetComponent<myActivateDataSet>(), camera.GetComponent<PreloadLoadingBehaviour>(), camera.GetComponent<AdLoaderBehaviour>(),
            camera.GetComponent<VideoPlaybackController>(), GameObject.Find("AnimationsManager").GetComponent<AnimationsManager>() };

        // SendMessage is called directly rather than through Run, so the state can be checked
        // before any frame passes.
        GameObject.Find("SelbeNixInit").SendMessage("CameraInit", "true");
        Assert.All(components, c => Assert.False(c.enabled));
        Host.Frame(Player.FrameTime);
        Assert.All(components, c => Assert.True(c.enabled));
        Assert.True(SelbeNixInit.isLoadDataSetFunctionOrNot);

        // Only the exact lowercase "true" sets the flag, so "True" clears it.
        Run("SelbeNixInit CameraInit True");
        Assert.False(SelbeNixInit.isLoadDataSetFunctionOrNot);
    }

    [Fact]
    public void InitAppKeyEnablesTheLoadersAsksForTheKeyAndLeavesTheDownloadToTheApp()
    {
        Start();
        Run("SelbeNixInit InitAppKey", "MainCamera setAppKey key&&11");

        GameObject camera = GameObject.Find("MainCamera");
        Assert.True(camera.GetComponent<myActivateDataSet>().enabled && camera.GetComponent<AdLoaderBehaviour>().enabled);
        Assert.False(camera.GetComponent<QCARBehaviour>().enabled);
        // Assert.Contains compares whole messages, so the key request carries an empty argument.
        Heard("Set_App_Key ");
        // The argument "key&&11" is split at "&&" into the app key and the campaign.
        Assert.Equal("key", JalmelorUtils.appKey);
        Assert.Equal("11", JalmelorUtils.campaignID);
        // InitAppKey only enables the loaders, so no request reaches the server.
        Assert.Empty(Server.Requests);
    }

    [Fact]
    public void SetAppKeyDownloadsTheCampaignsDatasetsAndRegistersTheirTargets()
    {
        // A page id is its package's name before ".pkg", whatever letters it holds.
        Start(Edited("1002", "g1002", "api/Product/func/withDetails/index.json", "ar/datasets/11.xml"));
        Run("SelbeNixInit CameraInit false", "MainCamera setAppKey key&&11");

        string cache = DataPath("TargetAssets/QCAR/");
        // Only campaign 11's dataset is fetched, so no file for campaign 12 appears in the cache.
        Assert.True(File.Exists(cache + "11.xml") && File.Exists(cache + "11.dat"));
        Assert.False(File.Exists(cache + "12.xml"));
        Assert.Equal(new[] { "1001", "g1002" }, JalmelorUtils.DecodePageDetailList(File.ReadAllText(cache + "allPages.json")).Select(p => p.ID));
        Assert.Equal("11", JalmelorUtils.DecodeGetCampaignList(File.ReadAllText(cache + "initXML.json")).Single().ID);
        Assert.Contains(Player.Messages, m => m.StartsWith("Event_download_dataset 0.5~"));
        Assert.Contains(Player.Messages, m => m.StartsWith("Set_Campaign_List_Json [{\"ID\":\"11\""));
        // 9999 has no page: it is removed from the tracker.
        Assert.Equal(new[] { "1001", "g1002" }, Targets());
        Run("see 1001");
        Heard("Event_trackable_found 1001");

        // No campaign: all of them, each target with one handler though its dataset loaded first.
        Start();
        Run("SelbeNixInit CameraInit false", "MainCamera setAppKey key");
        // Without a campaign every dataset loads, including 2001 from campaign 12.
        Assert.Equal(new[] { "1001", "2001", "g1002" }, Targets());
        Run("see 1001");
        // The found message appears exactly once although 1001's dataset was also loaded by the
        // first start.
        Assert.Single(Player.Messages, "Event_trackable_found 1001");

        // An index that reads as null: no campaign and no page.
        File.WriteAllText(DataPath("content/api/Product/func/withDetails/index.json"), "null");
        Start();
        Run("SelbeNixInit CameraInit false", "MainCamera setAppKey key");
        // An index that reads as null gives an empty campaign list rather than an error.
        Heard("Set_Campaign_List_Json []");
        Assert.Empty(Targets());
    }

    [Fact]
    public void LoadDataSetDownloadsChangedCampaignsAndLoadsUnchangedOnesFromTheCache()
    {
        // With no files named, Edited only copies the sample, which gives this test a content
        // folder it can rewrite.
        string content = Edited("", "");
        string index = Path.Combine(content, "api/Product/func/withDetails/index.json");
        Start(content);
        Run("SelbeNixInit InitAppKey", "MainCamera setAppKey key", "MainCamera LoadDataSet 11&&12");
        Assert.True(Requested("/ar/datasets/11.xml") && Requested("/ar/datasets/12.xml"));
        // The campaign timestamps are cached so that a later load can tell which campaigns
        // changed.
        Assert.True(File.Exists(DataPath("TargetAssets/QCAR/isCampaignsUdated.json")));
        Assert.Equal(new[] { "1001", "1002", "2001" }, Targets());

        // The timestamp that is changed belongs to campaign 12, since only its dataset is
        // requested again below.
        File.WriteAllText(index, File.ReadAllText(index).Replace("2026-11-02 10:00", "2026-12-01 10:00"));
        // Clearing the list lets Requested see only the next load.
        Server.Requests.Clear();
        Run("MainCamera LoadDataSet 11&&12");
        Assert.True(Requested("/ar/datasets/12.xml"));
        Assert.False(Requested("/ar/datasets/11.xml"));
        Assert.Equal(new[] { "1001", "1002", "2001" }, Targets());

        // A changed campaign whose .dat fails to download is not loaded, and its cached .dat is kept.
        File.WriteAllText(index, File.ReadAllText(index).Replace("2026-12-01 10:00", "2026-12-02 10:00").Replace("12.dat", "missing.dat"));
        Run("MainCamera LoadDataSet 11&&12");
        // Campaign 12 is dropped, so its target 2001 disappears while campaign 11 still loads.
        Assert.Equal(new[] { "1001", "1002" }, Targets());
        // The cached 12.dat still matches the sample's file, so the failed download left it
        // untouched.
        Assert.Equal(File.ReadAllBytes(Path.Combine(content, "ar/datasets/12.dat")), File.ReadAllBytes(DataPath("TargetAssets/QCAR/12.dat")));

        // A campaign that has no dataset in the cache is skipped; the others load.
        File.WriteAllText(index, File.ReadAllText(index).Replace("\"ID\": \"12\"", "\"ID\": \"1/2\""));
        // "1/2" has no cached dataset, so it is logged and skipped.
        Run("MainCamera LoadDataSet 11&&1/2");
        Assert.Contains("error: Data set 1/2 does not exist.", Player.Logs);
        Assert.Equal(new[] { "1001", "1002" }, Targets());
    }

    [Fact]
    public void PreloadDownloadsDatasetsAndEveryPagesPackageWithACountdown()
    {
        Start(Edited("\"PkgName\": \"2001.pkg\"", "\"PkgName\": \"20/01.pkg\"", "api/Product/func/withDetails/index.json"));
        Run("SelbeNixInit InitAppKey", "MainCamera setAppKey key", "MainCamera PreloadARObjectContent 11&&12");

        Assert.True(File.Exists(DataPath("TargetAssets/QCAR/11.dat")) && File.Exists(DataPath("TargetAssets/QCAR/12.xml")));
        // Ordinal ordering keeps the comparison independent of culture, and the package's files
        // sit flat in ad_1001.
        Assert.Equal(new[] { "1001.ini", "a.jpg", "b.jpg", "c.jpg", "offer.png", "plane.unity3d", "robot.unity3d" },
                     Directory.GetFiles(DataPath("ad_1001")).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal));
        Assert.True(File.Exists(DataPath("ad_1002/movie.mp4")));
        // The downloaded package is not left at this path after extraction.
        Assert.False(File.Exists(DataPath("1001_android.pkg")));
        // A page id that would leave the data folder is refused.
        Assert.Contains("error: invalid page id=20/01", Player.Logs);
        Assert.False(Directory.Exists(DataPath("ad_20")));
        Assert.Contains(Player.Messages, m => m.StartsWith("Event_preload_progress "));
        // The count falls one step at a time to 0 while the flag stays False, and only the final
        // message says True.
        Assert.Equal(new[] { "False~5", "False~4", "False~3", "False~2", "False~1", "False~0", "True~0" },
                     Player.Messages.Where(m => m.StartsWith("Event_AllObjectLoadCompleted ")).Select(m => m.Split(' ')[1]));
    }
}

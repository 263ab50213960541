/*
 * Tests drive a player through the PlayerTest base. Each one shows a target by its ID, feeds it
 * scripted commands such as touch, lose, see, wait and click, and then checks the player's
 * messages, logs and reports, the server's requests and the state of scene objects. The edit tests
 * pass a package's ini and params paths to Edited to swap one piece of text, so the same package
 * is loaded with a single changed entry.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// A seen target's package, touches on its models, its loss, the music buttons
// and the package's own components.
public class TargetTests : PlayerTest
{
    /// <summary>
    /// Each edit test passes both paths to Edited, together with the text to find and its
    /// replacement.
    /// </summary>
    const string Ini1001 = "ar/pages/c/11/android/1001.pkg/1001.ini", Params1001 = "api/Productdetail/1001/func/params";

    /// <summary>
    /// The Video helper dereferences Model's result, so it throws if the named model is absent.
    /// Call it only while the model exists.
    /// </summary>
    static VideoPlayerHelper Video(string name) { return Model(name).GetComponent<VideoPlaybackBehaviour>().VideoPlayer; }

    [Fact]
    public void ASeenTargetShowsItsPackagesModelsOnTheTargetAndCachesThePackage()
    {
        Show("1001");

        // SkipWhile drops every message before the first trackable-found event. The two messages
        // taken must therefore be that event followed directly by loading switched on.
        Assert.Equal(new[] { "Event_trackable_found 1001", "Event_loading_3dmodel True" }, Player.Messages.SkipWhile(m => !m.StartsWith("Event_trackable_found")).Take(2));
        Assert.Contains(Player.Messages, m => m.StartsWith("Set_Object_List_JSON {") && m.Contains("robot page"));
        // The final message being loading off means loading ended after all the other messages.
        Assert.Equal("Event_loading_3dmodel False", Player.Messages.Last());
        Assert.Equal("1001", GameObject.Find("m_Augmentation").transform.parent.gameObject.name);
        Assert.True(Shown("robot") && Model("robot").transform.localScale.x == 2);
        Assert.Equal("offer.png", Model("offer").renderer.material.mainTexture.name);
        // The downloaded model file is kept under the data path in ad_1001, and the second showing
        // below depends on it.
        Assert.True(System.IO.File.Exists(DataPath("ad_1001/robot.unity3d")));

        // Shown again with the ini unchanged: the package comes from the cache.
        Server.Requests.Clear();
        // The scene is removed and 1002 is seen in between, so 1001 is shown anew. Requests were
        // cleared first, so the absence of a package request shows that the cache was used.
        Run("MainCamera Event_remove_scene", "see 1002", "see 1001");
        Assert.True(Shown("robot"));
        Assert.False(Requested("/ar/pages/c/11/android/1001.pkg"));
    }

    [Fact]
    public void AModelFileOutsideThePackageFolderIsNotLoaded()
    {
        // The model's file entry is rewritten to climb two folders above the package.
        Show("1001", Edited("\"file\": \"plane.unity3d\"", "\"file\": \"../../plane.unity3d\"", Ini1001, Params1001));

        Heard("Error_message Loading Object Error");
        Assert.Contains("model file outside package folder: ../../plane.unity3d", Player.Logs);
        Assert.Null(Model("offer"));
    }

    [Fact]
    public void APackageWithoutALoadActionShowsItsModelsWithoutAnError()
    {
        // Renaming the key leaves the package with no loadAction entry.
        Show("1001", Edited("\"loadAction\"", "\"noLoadAction\"", Ini1001, Params1001));

        Assert.True(Shown("robot"));
        Assert.DoesNotContain(Player.Logs, l => l.StartsWith("error:"));
    }

    [Fact]
    public void TouchesRunTheTouchedModelsClickActions()
    {
        Show("1001");
        Run("touch 0 0");
        Assert.Equal("walk", Model("robot").animation.playing);
        // A second touch on the same spot gives jump after walk, so successive touches run the
        // model's click actions in order.
        Run("touch 0 0");
        Assert.Equal("jump", Model("robot").animation.playing);

        // One touch at 4 0 must produce three effects: opening a URL, showing a webview and
        // sending a string.
        Run("touch 4 0");
        Assert.Contains("OpenURL https://shop.example/offer", Player.Reports);
        Heard("ViewAction_show_view_webview True~https://shop.example/page");
        Heard("Action_send_string coupon:42");

        Run("touch 2 4");
        Assert.Equal("b.jpg", Model("photos").renderer.material.mainTexture.name);
        Assert.True(Shown("next"));
        // The second touch reaches c.jpg and hides next, which marks the gallery's last image.
        Run("touch 2 4");
        Assert.Equal("c.jpg", Model("photos").renderer.material.mainTexture.name);
        Assert.False(Shown("next"));
    }

    [Fact]
    public void AGalleryImageOutsideThePackageFolderIsNotShown()
    {
        Show("1001", Edited("\"b.jpg\"", "\"../b.jpg\"", Ini1001, Params1001));
        Run("touch 2 4");

        Heard("Error_message Loading Object Error");
        // The rejected image leaves the texture unset rather than showing anything.
        Assert.Null(Model("photos").renderer.material.mainTexture);
    }

    [Fact]
    public void MediaTouchesPlayTheVideoToggleTheAudioAndChangeTheScene()
    {
        Show("1002");
        Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, Video("movie").GetStatus());
        Assert.DoesNotContain("Error_message Loading Object Error", Player.Messages);
        // After three seconds of play, a touch at 1 0 and two frames must leave the position under
        // half a second. The touch therefore sends the video back near its start.
        Run("wait 3");
        Host.Touch(1, 0);
        Host.Frame(Player.FrameTime);
        Host.Frame(Player.FrameTime);
        Assert.True(Video("movie").GetCurrentPosition() < 0.5f);

        AudioSource song = Model("song").GetComponent<AudioSource>();
        Assert.Equal("song", song.clip.name);
        Assert.True(song.isPlaying);
        Run("touch 4 0");
        Assert.False(song.isPlaying);
        Assert.Equal("icon_play", Model("song").renderer.material.mainTexture.name);
        // A second touch shows icon_error instead of resuming the song.
        Run("touch 4 0");
        Assert.Equal("icon_error", Model("song").renderer.material.mainTexture.name);

        Run("touch 0 4");
        Assert.Null(Model("movie"));
        Assert.False(Shown("clip"));
        // The first touch at 0 4 only removes movie. The second touch shows clip and starts it.
        Run("touch 0 4");
        Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, Video("clip").GetStatus());
        Assert.Equal("spin", Model("clip").animation.playing);
        Run("wait 11");
        Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, Video("clip").GetStatus());
    }

    [Fact]
    public void ALostTargetBringsItsModelsBeforeTheCameraAndPausesItsVideoAfterTwoSeconds()
    {
        Show("1002");
        Run("lose 1002");
        Heard("Event_trackable_lost False,1002");
        Assert.Contains(Player.Messages, m => m.StartsWith("Set_Target_List_JSON [{\"ID\":\"1001\""));
        // While the target is lost, the augmentation sits at z -5 in front of the camera.
        Assert.Equal(-5, GameObject.Find("m_Augmentation").transform.position.z);
        // Each model by its own kind: the video stays shown, the 3D model is hidden.
        Assert.True(Shown("movie"));
        Assert.False(Shown("song"));

        // Seeing 1002 again within two seconds returns z to 0 and shows song, and the video never
        // pauses.
        Run("wait 1", "see 1002", "wait 2");
        Assert.Equal(0, GameObject.Find("m_Augmentation").transform.position.z);
        Assert.True(Shown("song"));
        Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, Video("movie").GetStatus());

        // Staying lost for three seconds passes the two-second limit, so the video pauses.
        Run("lose 1002", "wait 3");
        Assert.Equal(VideoPlayerHelper.MediaState.PAUSED, Video("movie").GetStatus());
        Run("see 1002");
        Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, Video("movie").GetStatus());

        // A video played to its end starts again from 0 when its target is seen again.
        Run("wait 11", "lose 1002", "see 1002");
        Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, Video("movie").GetStatus());
        Assert.True(Video("movie").GetCurrentPosition() < 0.5f);
    }

    [Fact]
    public void MusicButtonsPlayPauseAndStopTheMusicAfterAPlaySound()
    {
        Show("1002");
        AudioSource music = GameObject.Find("MainCamera").GetComponent<AudioSource>();
        Run("click Play music");
        Assert.False(music.isPlaying);

        // Play music has no effect until the touch at -4 0 has played a sound.
        Run("touch -4 0", "click Play music");
        Assert.True(music.isPlaying);
        Run("click Pause music");
        Assert.False(music.isPlaying);
        Run("click Play music", "click Stop music");
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void APackagesRotatAroundSpinsItsModelAndItsAudioBehaviourSetsItsVolume()
    {
        Show("2001");
        Transform globe = Model("globe").transform;
        System.Numerics.Quaternion before = globe.rotation;
        for (int i = 0; i < 10; i++) Host.Frame(Player.FrameTime);

        // The angle between two unit rotations is 2·acos(|dot|). The absolute value treats q and
        // -q as the same rotation, and Min clamps rounding above 1. For example, a dot of cos 5° ≈
        // 0.9962 gives 10 degrees.
        float turned = 2 * System.MathF.Acos(System.Math.Min(1, System.Math.Abs(System.Numerics.Quaternion.Dot(before, globe.rotation)))) * 180 / System.MathF.PI;
        // Ten frames turning 10 degrees, checked to one decimal place, means one degree per frame
        // at Player.FrameTime.
        Assert.Equal(10, turned, 1);
        Assert.Equal(0.5f, Model("globe").GetComponent<myAudioBehaviour>().musicVolume);
    }
}

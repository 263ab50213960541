/*
 * Each test feeds lines to the player through Run and then checks what the player recorded:
 * messages to the app, reports to the host, logs and the content server's requests. Show sets up a
 * seen target first, and later commands act on the scene that this leaves.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The app's queries and commands, the touch autofocus and the coupon request.
public class AppTests : PlayerTest
{
    [Fact]
    public void TheAppsQueriesAnswerWithTheKeyTheObjectTypeAndTheLists()
    {
        Start();
        Run("MainCamera getARObjectType");
        // Before any target has been seen the type is 0; after target 1001 is shown the same query
        // answers 6.
        Heard("Get_Type 0");

        Show("1001");
        Run("MainCamera getAppKey", "MainCamera getARObjectType", "MainCamera setARObjects", "MainCamera setCampaigns", "MainCamera setTargets");
        Heard("Get_App_Key key");
        Heard("Get_Type 6");
        Assert.Contains("robot page", Player.Messages.Last(m => m.StartsWith("Set_Object_List_JSON ")));
        Assert.StartsWith("Set_Campaign_List_Json [{\"ID\":\"11\"", Player.Messages.Last(m => m.StartsWith("Set_Campaign_List_Json ")));
        Assert.StartsWith("Set_Target_List_JSON [{\"ID\":\"1001\"", Player.Messages.Last());
    }

    [Fact]
    public void TheAppsCommandsReachTheTorchTheWebviewTheHintAndTheScene()
    {
        Show("1001");
        // Only the exact text "true" turns the torch on, so "on" turns it off, which gives one
        // report of each in this order.
        Run("MainCamera Action_show_flashlight true", "MainCamera Action_show_flashlight on");
        Assert.Equal(new[] { "torch on", "torch off" }, Player.Reports.Where(r => r.StartsWith("torch")));
        Run("MainCamera Event_remove_webview");
        Heard("ViewAction_show_view_webview False~");
        // The comparison is case-sensitive: "true" shows the hint and "True" hides it.
        Run("MainCamera Event_Hint_IsOn true", "MainCamera Event_Hint_IsOn True");
        Assert.Equal(new[] { "ViewAction_show_view_targetHint True", "ViewAction_show_view_targetHint False" },
                     Player.Messages.Where(m => m.StartsWith("ViewAction_show_view_targetHint")));
        Run("MainCamera Event_remove_scene");
        Assert.Null(Model("robot"));

        // A package still loading is stopped.
        TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().Single(b => b.Trackable.Name == "1002")
            .SetTrackingStatus(TrackableBehaviour.Status.TRACKED);
        // One frame passes after target 1002 is tracked, so its package load is under way before
        // the stop command arrives.
        Host.Frame(Player.FrameTime);
        Run("MainCamera Action_stop_thread");
        Assert.Null(Model("movie"));
        // Assert.Single with a value requires exactly one such message, so the stop must not send
        // the loading-off message twice.
        Assert.Single(Player.Messages, "Event_loading_3dmodel False");
        Assert.True(GameObject.Find("MainCamera").GetComponent<PreloadLoadingBehaviour>().waiting);
    }

    [Fact]
    public void ATouchTriggersOneAutofocusEveryThreeSecondsWithoutContinuousAutofocus()
    {
        Start();
        Run("SelbeNixInit CameraInit false");
        Assert.Contains("focus FOCUS_MODE_CONTINUOUSAUTO (not supported)", Player.Reports);

        // Two touches on consecutive frames fall within the same three seconds, so only the first
        // one triggers a focus.
        for (int i = 0; i < 2; i++)
        {
            Host.Touch(5, 5);
            Host.Frame(Player.FrameTime);
        }
        Assert.Single(Player.Reports, "focus FOCUS_MODE_TRIGGERAUTO");
        // After three seconds of waiting, the next touch may focus again, which makes the total
        // two.
        Run("wait 3", "touch 5 5");
        Assert.Equal(2, Player.Reports.Count(r => r == "focus FOCUS_MODE_TRIGGERAUTO"));
    }

    [Fact]
    public void TheCouponRequestPostsToTheCouponServiceAndLogsItsAnswer()
    {
        Start();
        Run("coupon WhenClickBtn");
        // A recorded request reads method, path and body, and the body is the URL-encoded form
        // fields joined by "&".
        Assert.Equal(new[] { "POST /service/Mobile.svc/Member/Coupon MemberId=10000001&ItemId=452&IP=10.0.1.14" }, Server.Requests);
        Assert.Contains("request success", Player.Logs);
        Assert.Contains("returned dataMemberId=10000001&ItemId=452&IP=10.0.1.14", Player.Logs);

        Run("coupon WhenTrackerFound");
        // The tracker-found call sends nothing, so the single request from the click is still the
        // only one.
        Assert.Single(Server.Requests);
    }
}

using System.Linq;
using Xunit;

// With the server gone, the cached campaigns still load and track, and a seen target shows
// its cached package.
public class OfflineTests : PlayerTest
{
    [Fact]
    public void WithTheServerGoneTheCachedCampaignAndPackageStillShow()
    {
        Show("1001");
        Server.Dispose();

        Start();
        Run("SelbeNixInit CameraInit false", "MainCamera setAppKey key&&11");
        Heard("Error_message Network error");
        Assert.Equal(new[] { "1001", "1002" }, TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().Select(b => b.Trackable.Name));

        Run("see 1001");
        Heard("Event_trackable_found 1001");
        Assert.True(Shown("robot"));
        Assert.Equal("offer.png", Model("offer").renderer.material.mainTexture.name);
        Assert.Contains("robot page", Player.Messages.Last(m => m.StartsWith("Set_Object_List_JSON ")));
    }
}

/// <summary>
/// Callbacks for cloud recognition: init success or error, update errors, scanning toggles and new
/// search results.
/// </summary>
public interface ICloudRecoEventHandler
{
    void OnInitialized();
    void OnInitError(TargetFinder.InitState initError);
    void OnUpdateError(TargetFinder.UpdateState updateError);
    void OnStateChanged(bool scanning);
    void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
}

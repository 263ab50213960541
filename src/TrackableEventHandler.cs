using UnityEngine;

/// <summary>
/// This component is an optional add-on to the ImageTarget/MultiTarget/CylinderTarget/ObjectTarget
/// It implements the Callback which gets called when the Target status changes (e.g. other Target gets to STATUS TRACKED)
/// This class manages the video playback (aspect ration change, controller button et al)
/// </summary>
public class TrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    #region PRIVATE_MEMBER_VARIABLES
   
    TrackableBehaviour mTrackableBehaviour;
    bool mHasBeenFound = false;
    bool mLostTracking = false;
    float mSecondsSinceLost = 0.0f;
    
    #endregion // PRIVATE_MEMBER_VARIABLES

    #region UNITY_MONOBEHAVIOUR_METHODS

    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }

        Debug.Log("trackableEventHandler started");
        // Starts the loss timer at zero. Nothing is paused until the target has been found once,
        // because Update checks mHasBeenFound.
        OnTrackingLost();
    }

    void Update()
    {
        // The countdown runs only after a first detection and while tracking is still lost.
        if (mHasBeenFound && mLostTracking)
        {
            // The pause fires on the first frame with more than two seconds gathered. Clearing
            // mLostTracking makes it fire once per loss.
            if (mSecondsSinceLost > 2f)
            {
                VideoPlaybackBehaviour vpb = GetComponentInChildren<VideoPlaybackBehaviour>();

                if (vpb != null)
                {
                    if (vpb.CurrentState == VideoPlayerHelper.MediaState.PLAYING)
                    {
                        // still playing: pause!
                        vpb.VideoPlayer.Pause();
                    }
                }

                mLostTracking = false;
            }

            mSecondsSinceLost += Time.deltaTime;
        }
    }

   
    #endregion // UNITY_MONOBEHAVIOUR_METHODS


    #region PUBLIC_METHODS

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        // DETECTED and TRACKED both count as found. Any other status starts the two-second pause
        // countdown.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }
    #endregion // PUBLIC_METHODS




    #region PRIVATE_METHODS

    private void OnTrackingFound()
    {
        VideoPlaybackBehaviour vpb = GetComponentInChildren<VideoPlaybackBehaviour>();

        if (vpb != null)
        {
            if (vpb.VideoPlayer.IsPlayableOnTexture())
            {
                VideoPlayerHelper.MediaState state = vpb.VideoPlayer.GetStatus();

                // A paused, ready or stopped video resumes from its current position. REACHED_END
                // starts from 0. Any other state is left as it is.
                if (state == VideoPlayerHelper.MediaState.PAUSED ||
                    state == VideoPlayerHelper.MediaState.READY ||
                    state == VideoPlayerHelper.MediaState.STOPPED)
                {
                    // Other videos are paused before this one plays, so only this one keeps
                    // playing.
                    PauseOtherVideos(vpb);
                    vpb.VideoPlayer.Play(false, vpb.VideoPlayer.GetCurrentPosition());
                }
                else if (state == VideoPlayerHelper.MediaState.REACHED_END)
                {
                    PauseOtherVideos(vpb);
                    vpb.VideoPlayer.Play(false, 0.0f);
                }
            }
        }

        mHasBeenFound = true;
        // Clearing this cancels a pending pause from an earlier loss, so a target found again
        // within two seconds keeps playing.
        mLostTracking = false;
    }

    private void OnTrackingLost()
    {
        mLostTracking = true;
        // Every loss restarts the full two seconds.
        mSecondsSinceLost = 0f;
    }

    /// <summary>
    /// Pauses every playing VideoPlaybackBehaviour in the scene except currentVideo.
    /// </summary>
    private void PauseOtherVideos(VideoPlaybackBehaviour currentVideo)
    {
        VideoPlaybackBehaviour[] vpbObjects = (VideoPlaybackBehaviour[])VideoPlaybackBehaviour.FindObjectsOfType(typeof(VideoPlaybackBehaviour));
        foreach (VideoPlaybackBehaviour vpb in vpbObjects)
        {
            
            if (vpb != currentVideo)
            {
                if (vpb.CurrentState == VideoPlayerHelper.MediaState.PLAYING)
                {
                    vpb.VideoPlayer.Pause();
                }
            }
        }
    }

    
    #endregion // PRIVATE_METHODS
}

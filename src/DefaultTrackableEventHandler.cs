/*
 * Passes each status change of one target to the AdLoaderBehaviour on "MainCamera": DETECTED or
 * TRACKED makes it the loader's current target, reports it found and loads its content by name;
 * any other status clears trackableFound.
 */
using UnityEngine;

/// <summary>
/// Registered by myActivateDataSet on each loaded target: tells the AdLoaderBehaviour on "MainCamera"
/// when its target is found or lost.
/// </summary>
public class DefaultTrackableEventHandler : ITrackableEventHandler
{
    public Trackable trackable;

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        AdLoaderBehaviour adLoader = GameObject.Find("MainCamera").GetComponent<AdLoaderBehaviour>();
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED)
        {
            adLoader.mTrackable = trackable;
            adLoader.trackableFound = true;
            adLoader.isLoadingComplateTo2D = false;
            SendMessageBehaviour.Event_trackable_found(trackable.Name);
            adLoader.Load(trackable.Name);
            if (adLoader.onShow)
            {
                adLoader.BackToTrackable();
            }
        }
        else
        {
            adLoader.trackableFound = false;
            adLoader.isLoadingComplateTo2D = true;
            // Only a loss of the loader's current target calls BringToFront while content is
            // shown; losing another target leaves it as it is.
            if (adLoader.onShow && adLoader.mTrackable == trackable)
            {
                adLoader.BringToFront();
            }
        }
    }
}

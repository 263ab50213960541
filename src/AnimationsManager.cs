using System.Linq;
using UnityEngine;

/// <summary>
/// Puts an augmentation on its found target (3D) or before the camera (2D).
/// </summary>
public class AnimationsManager : MonoBehaviour
{
    // How far before the camera a 2D augmentation stands.
    private const float distanceTo2D = 5f;

    public void PlayAnimationTo3D(GameObject augmentation)
    {
        Trackable trackable = GameObject.Find("MainCamera").GetComponent<AdLoaderBehaviour>().mTrackable;
        TrackableBehaviour target = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours()
                                                   .Where(b => b.Trackable == trackable)
                                                   .FirstOrDefault();
        if (target != null)
        {
            augmentation.transform.parent = target.transform;
            augmentation.transform.position = target.transform.position;
        }
    }

    public void PlayAnimationTo2D(GameObject augmentation, Trackable trackable)
    {
        Transform cameraTransform = GameObject.Find("MainCamera").transform;
        augmentation.transform.position = cameraTransform.position + new Vector3(0, 0, distanceTo2D);
    }
}

using UnityEngine;

/// <summary>
/// Multi-target trackables taken from a dataset.
/// </summary>
public interface IEditorMultiTargetBehaviour : IEditorDataSetTrackableBehaviour
{
    /// <summary>
    /// Initializes this multitarget behaviour with the supplied multitarget
    /// </summary>
    void InitializeMultiTarget(MultiTarget multiTarget);
}

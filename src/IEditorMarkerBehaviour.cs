/// <summary>
/// Trackables identified by an integer marker ID.
/// </summary>
public interface IEditorMarkerBehaviour : IEditorTrackableBehaviour
{
    /// <summary>
    /// Set the marker associated with this marker behaviour
    /// </summary>
    bool SetMarkerID(int markerID);


    /// <summary>
    /// Returns the marker id associated with this marker behaviour
    /// </summary>
    int MarkerID
    {
        get;
    }
    
    /// <summary>
    /// Initializes this marker behaviour with the supplied marker
    /// </summary>
    void InitializeMarker(Marker marker);
}

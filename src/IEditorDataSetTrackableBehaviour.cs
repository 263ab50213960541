/// <summary>
/// Trackables loaded from a dataset. The path and name identify that dataset.
/// </summary>
public interface IEditorDataSetTrackableBehaviour : IEditorTrackableBehaviour
{
    /// <summary>
    /// Set the path to the dataset to which this trackable belongs
    /// </summary>
    bool SetDataSetPath(string dataSetPath);


    /// <summary>
    /// The path to the dataset to which this trackable belongs
    /// </summary>
    string DataSetPath
    {
        get;
    }


    /// <summary>
    /// The name of the dataset asset to which this trackable belongs
    /// </summary>
    string DataSetName
    {
        get;
    }
}

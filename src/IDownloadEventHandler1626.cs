using UnityEngine;

/// <summary>
/// Adds dataset preload progress to the download callbacks.
/// </summary>
public interface IDownloadEventHandler1626 : IDownloadEventHandler
{
    void preloadDataset(float progress, bool b);

}

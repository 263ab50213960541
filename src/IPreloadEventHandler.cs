/*
 * Extends the download callbacks with dataset preload progress, flagged by whether it downloads.
 */
using UnityEngine;

public interface IPreloadEventHandler : IDownloadEventHandler
{
    void preloadDataset(float progress, bool isDownload);

}

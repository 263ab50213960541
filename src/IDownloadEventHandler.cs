/*
 * Callbacks across WWW downloads: start, progress, per-download success or failure, and the full
 * finished list.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IDownloadEventHandler 
{ 
    void downloadStart();
    void downloading(float progress);
    void downloadFinished(WWW www);
    void downloadFailed(WWW www);
    void AllObjectsDownloaded(List<WWW> wwws);
}

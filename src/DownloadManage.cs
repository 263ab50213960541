/*
 * Downloads URLs with WWW and reports progress to each registered handler. Handlers are served one
 * after another, and each gets its own fresh request for every URL, so two handlers fetch each
 * file twice. For each URL, a handler sees downloadStart, polled progress, a final progress of 1,
 * and then downloadFinished or downloadFailed. At the end it gets AllObjectsDownloaded with the
 * collected WWW objects. The handler list is emptied when a coroutine ends, so handlers must be
 * registered again before the next call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownloadManage {

    private List<IDownloadEventHandler> mDownloadEventHandlers = new List<IDownloadEventHandler>();

    public void RegisterDownloadEventHandler(IDownloadEventHandler downloadEventHandler) {
        mDownloadEventHandlers.Add(downloadEventHandler);
    }

    /// <summary>
    /// Returns false when the handler was not registered, and removes only the first matching
    /// entry.
    /// </summary>
    public bool UnregisterDownloadEventHandler(IDownloadEventHandler downloadEventHandler) {
        return mDownloadEventHandlers.Remove(downloadEventHandler);
    }

    public IEnumerator downloadObject(string url) {
        return downloadObject(url, true);
    }

    /// <summary>
    /// When isDownload is false, every handler must also implement IPreloadEventHandler, or the
    /// cast inside the polling loop throws InvalidCastException. A null or empty url skips both the
    /// request and downloadStart, but AllObjectsDownloaded is still called with an empty list.
    /// </summary>
    public IEnumerator downloadObject(string url, bool isDownload) {
        //獲取所有已登記的_downloadEventHandler
        foreach(IDownloadEventHandler handler in mDownloadEventHandlers) {
            List<WWW> wwws = new List<WWW>();
            if (url != null && !url.Equals(string.Empty)) {
                handler.downloadStart();

                WWW www = new WWW(url);

                //檢查已下載的百分比
                while (!www.isDone) {
                    if (isDownload) {
                        handler.downloading(www.progress);
                    }else {
                        ((IPreloadEventHandler)handler).preloadDataset(www.progress, isDownload);
                    }
                    // Progress is sampled about every 0.3 seconds. A request that finishes before
                    // the first check reports only the final 1.
                    yield return new WaitForSeconds(0.3f);
                }

                yield return www;

                // Reports a final progress of 1 whether or not the request failed, since the
                // polling loop stops before it sees completion.
                handler.downloading(1);

                if (www.error != null) {
                    handler.downloadFailed(www);
                } else {
                    handler.downloadFinished(www);
                }
                wwws.Add(www);
            }
            //下載結束handler
            handler.AllObjectsDownloaded(wwws);
            wwws.Clear();
            wwws = null;
        }
        mDownloadEventHandlers.Clear();
    }

    

    public IEnumerator downloadObjects(List<string> urls) {
        return downloadObjects(urls, true);
    }

    /// <summary>
    /// Same flow as the single-URL version, but downloadStart fires once before the URL loop and
    /// null or empty entries are skipped one by one. A null urls list throws on enumeration.
    /// </summary>
    public IEnumerator downloadObjects(List<string> urls, bool isDownload) {
        //獲取所有已登記的_downloadEventHandler
        foreach (IDownloadEventHandler handler in mDownloadEventHandlers) {
            handler.downloadStart();

            List<WWW> wwws = new List<WWW>();
            foreach (string url in urls) {
                if (url != null && !url.Equals(string.Empty)) {
                    WWW www = new WWW(url);

                    //檢查已下載的百分比
                    while (!www.isDone) {
                        if (isDownload) {
                            handler.downloading(www.progress);
                        } else {
                            ((IPreloadEventHandler)handler).preloadDataset(www.progress, isDownload);
                        }
                        yield return new WaitForSeconds(0.3f);
                    }

                    yield return www;

                    handler.downloading(1);

                    if (www.error != null) {
                        handler.downloadFailed(www);
                    } else {
                        handler.downloadFinished(www);
                    }
                    wwws.Add(www);
                }
            }
            //下載結束handler
            handler.AllObjectsDownloaded(wwws);
            wwws.Clear();
            wwws = null;
        }
        mDownloadEventHandlers.Clear();
    }

    /// <summary>
    /// Works like downloadObjects with isDownload true: progress always goes to downloading, so
    /// handlers need not implement IPreloadEventHandler.
    /// </summary>
    public IEnumerator downloadAR(List<string> urls) {
        //獲取所有已登記的_downloadEventHandler
        foreach (IDownloadEventHandler handler in mDownloadEventHandlers) {
            handler.downloadStart();

            List<WWW> wwws = new List<WWW>();
            foreach (string url in urls) {
                if (url != null && !url.Equals(string.Empty)) {
                    WWW www = new WWW(url);

                    //檢查已下載的百分比
                    while (!www.isDone) {
                        handler.downloading(www.progress);
                        yield return new WaitForSeconds(0.3f);
                    }

                    yield return www;

                    handler.downloading(1);

                    if (www.error != null) {
                        handler.downloadFailed(www);
                    } else {
                        handler.downloadFinished(www);
                    }
                    wwws.Add(www);
                }
            }
            //下載結束handler
            handler.AllObjectsDownloaded(wwws);
            wwws.Clear();
            wwws = null;
        }
        mDownloadEventHandlers.Clear();
    }



}

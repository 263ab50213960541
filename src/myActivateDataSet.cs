/*
 * Keeps local copies of image-target datasets and page content packages, and feeds them to the
 * Vuforia image tracker. A download coroutine fetches the server's combined campaign and page
 * index and filters it. It then compares the result with the campaign list saved by the previous
 * run, downloads only the dataset files that changed or are missing, and queues campaign IDs in
 * mDataSetsToLoad. Update drains that queue each frame: it loads each dataset from the cache
 * folder, activates it and attaches event handlers to its trackables. The download callbacks fill
 * shared fields (myDatasets, myObject, totalProgress), and the coroutines read those fields right
 * after yielding on a download. Start must run first because every cache path is built from
 * cachePath.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Vuforia;
using Jalmelor.JSON;
using System.IO;
using System.Collections.Generic;
using JALMELOR.Ad;
using System;
using System.Text;

/// <summary>
/// Implements the download and preload callback interfaces so that a DownloadManage instance, after
/// RegisterDownloadEventHandler, reports progress and results back to this component.
/// </summary>
public class myActivateDataSet : MonoBehaviour , IDownloadEventHandler, IPreloadEventHandler
{
	#region PUBLIC_MEMBER_VARIABLES

	/// <summary>
	/// Campaign IDs waiting to be loaded into the tracker. The coroutines append to it, and Update
	/// loads every entry and then clears it. Each ID names a pair of files, ID.xml and ID.dat, in
	/// cachePath.
	/// </summary>
	[SerializeField, HideInInspector]
	public List<string> mDataSetsToLoad = new List<string>();
	public List<string> mDataSetsToUnload = new List<string>();
    #endregion //PUBLIC_MEMBER_VARIABLES
     
	private string httpURL = "http://ads.example/ar/";    
	/// <summary>
	/// Absolute folder for cached datasets and JSON lists. It is set in Start and is empty until
	/// then.
	/// </summary>
	private string cachePath = "";
	/// <summary>
	/// Count of dataset downloads in progress. Callers raise it before each downloadDat, and before
	/// each downloadPKG in the preload path. downloadDat lowers it itself, including on its early
	/// exit for a bad ID, so the count returns to zero once all downloads finish.
	/// </summary>
	private int downloadListCount = 0;
	/// <summary>
	/// Set when the full sync starts at least one download. Update checks it together with
	/// downloadListCount and totalProgress, sends the final event once, then clears it.
	/// </summary>
	private bool downloadOrNot = false;
	/// <summary>
	/// Last serialized campaign list. setCampaigns and the finished events send it.
	/// </summary>
	private string campaignsJSONStr = "";
	/// <summary>
	/// Last serialized page list, sent by setTargets.
	/// </summary>
	private string pagesJSONStr = "";

	/// <summary>
	/// Running progress over all files of the current batch. It is reset to 0 after each batch.
	/// </summary>
	private float totalProgress = 0;
	/// <summary>
	/// Divisor for progress reports: two files per campaign, plus one per page in the preload path.
	/// </summary>
	private float totalNewDataset = 0;

	/// <summary>
	/// Created by the first download that needs it and reused afterwards. Every download call
	/// registers this component with it again.
	/// </summary>
	private DownloadManage mDownloader = null;
	/// <summary>
	/// Responses of the last multi-file download, filled by AllObjectsDownloaded. downloadDat
	/// treats index 0 as the .dat response and index 1 as the .xml response.
	/// </summary>
	List<WWW> myDatasets =new List<WWW>();

	/// <summary>
	/// Response of the last single-file download. downloadFinished or downloadFailed sets it, and
	/// downloadPKG reads it.
	/// </summary>
	private WWW myObject = null;

    public JsonObj newJObj { get; private set; }
    public JsonObj oldJObj { get; private set; }

    public JsonDataset oldJDataset { get; private set; }
    public JsonDataset newJDataset { get; private set; }

    void Start()
    {
        // Builds the cache folder under persistentDataPath and creates it when missing, so the
        // FileInfo.Create calls that write into it find their directory.
        cachePath = Application.persistentDataPath + "/TargetAssets/QCAR/";
        DirectoryInfo newDir = new DirectoryInfo(cachePath);
        if (!newDir.Exists)
        {
            newDir.Create();
        }
    }


    #region targetJson

    /// <summary>
    /// Public entry point for the full sync, covering all campaigns or only
    /// JalmelorUtils.campaignID when that is set. It returns at once and the work continues as a
    /// coroutine.
    /// </summary>
    public void getDatasetIndex()
    {
        StartCoroutine(this.downloadDataset());
    }


    #endregion

    #region UNTIY_MONOBEHAVIOUR_METHODS

	// Update is called once per frame
	void Update () {
		// Load the newly requested datasets, if necessary.
		if (mDataSetsToLoad.Count > 0)
		{
			// Each queued ID must have its XML file in cachePath. Missing or unloadable IDs are
			// logged and skipped, and the queue is cleared afterwards either way, so a skipped ID
			// is not retried.
			foreach (string dataSetName in mDataSetsToLoad)
			{
                string fname = cachePath + dataSetName + ".xml";
				if (!DataSet.Exists(fname, DataSet.StorageType.STORAGE_ABSOLUTE))
				{
					Debug.LogError("Data set " + dataSetName + " does not exist.");
					continue;
				}

				// A new empty dataset is created in the image tracker for each ID, then filled by
				// loading from the absolute cache path.
				ImageTracker imageTracker = (ImageTracker)TrackerManager.Instance.GetTracker(Tracker.Type.IMAGE_TRACKER);
				DataSet dataSet = imageTracker.CreateDataSet();

                // The dataset is deactivated here before Load, and again before ActivateDataSet,
                // so each of those calls sees it inactive.
                imageTracker.DeactivateDataSet(dataSet);
				if (!dataSet.Load(fname, DataSet.StorageType.STORAGE_ABSOLUTE))
				{
					Debug.LogError("Failed to load data set " + dataSetName + ".");
					continue;
				}

                imageTracker.DeactivateDataSet(dataSet);
                imageTracker.ActivateDataSet(dataSet);
                Debug.Log("my Count3=" + imageTracker.GetActiveDataSets().Count());
                TrackerManager trackerManager = TrackerManager.Instance;
                var tracker = (trackerManager.GetTracker(Tracker.Type.IMAGE_TRACKER) as ImageTracker);

                var stateManagerImpl = (StateManagerImpl)trackerManager.GetStateManager();
                // Only the dataset just activated is walked, so trackables of datasets activated
                // earlier are not given handlers a second time.
                foreach (var data in tracker.GetActiveDataSets().Where(d => d == dataSet))
                {
                    foreach (var foundTrackable in data.GetTrackables())
                    {
                        var trackable = foundTrackable;
                        // Trackables whose name CheckIsPageConflict flags against the current page
                        // list have their behaviours destroyed and get no handler.
                        if (JalmelorUtils.CheckIsPageConflict(trackable.Name + "", JalmelorUtils.GetPagedetailList()))
                        {
                            Debug.Log("ccc remove trackable  ,id:" + trackable.Name);
                            stateManagerImpl.DestroyTrackableBehavioursForTrackable(trackable, true);
                            continue;
                        }

                        var handler = new DefaultTrackableEventHandler();

                        Debug.Log(string.Format(
                            "trackable named \"{0}\" found, typed \"{1}\"",
                            trackable.Name, trackable.GetType().ToString()));

                        // Finds the behaviour bound to this trackable. The as-cast yields null for
                        // behaviours that are not ImageTargetBehaviour, and such trackables are
                        // left without handlers.
                        var found = trackerManager.GetStateManager()
                                                    .GetTrackableBehaviours()
                                                    .Where(b => b.Trackable == trackable)
                                                    .FirstOrDefault()
                                              as ImageTargetBehaviour;

                        if (found != null)
                        {
                            Debug.Log(string.Format(
                                      "trackable behaviour named \"{0}\" found, typed \"{1}\"",
                                      found.Trackable.Name, found.GetType().ToString()));

                            // Two handlers are attached: the default handler, pointed at this
                            // trackable, and a TrackableEventHandler component added to the
                            // target's GameObject.
                            handler.trackable = trackable;
                            found.RegisterTrackableEventHandler(handler);
                            found.gameObject.AddComponent<TrackableEventHandler>();
                        }
                    }
                }

			}

			mDataSetsToLoad.Clear();
		}


        // Completion check for the full sync. It fires once every started download has finished
        // and the accumulated progress has reached 1, then resets the flag and progress and pushes
        // the campaign list again.
        if (downloadListCount == 0 && downloadOrNot == true)
        {
            if (totalProgress >= 1)
            {
                SendMessageBehaviour.Event_download_dataset(1, campaignsJSONStr);
                downloadOrNot = false;
                totalProgress = 0;
                setCampaigns();
            }
        }
	}
	#endregion //UNTIY_MONOBEHAVIOUR_METHODS

	#region PRIVATE_METHODS

	/// <summary>
	/// Clears all trackable behaviours first, then destroys every dataset in the image tracker.
	/// Both sync coroutines call this before they fetch the index.
	/// </summary>
	public void DeactivateAllDataSet()
	{
        TrackerManager trackerManager = TrackerManager.Instance;
        var stateManagerImpl = (StateManagerImpl)trackerManager.GetStateManager();
        stateManagerImpl.ClearTrackableBehaviours();

        ImageTracker imageTracker = (ImageTracker)TrackerManager.Instance.GetTracker(Tracker.Type.IMAGE_TRACKER);
        imageTracker.DestroyAllDataSets(true);
     }

	/// <summary>
	/// Full sync coroutine. On a network error it falls back to the campaign IDs saved in
	/// initXML.json and queues them for loading without downloading. Otherwise it saves the page
	/// list, compares the fresh campaign list with the saved one, prunes stale trackables,
	/// downloads changed datasets one at a time and replaces initXML.json with the fresh list.
	/// </summary>
	private IEnumerator downloadDataset()
	{
		DeactivateAllDataSet();
		string allIndexUrl = JalmelorUtils.UrlOfGetAllIndex();
		WWW allIndexResult = new WWW(allIndexUrl);
		yield return allIndexResult;
		
        if (allIndexResult.error != null)
        {
            Debug.Log("allIndex net error, url=" + allIndexUrl);
            AdLoaderBehaviour.netWorkError("Network error");

			List<CampaignDetail> oldCampaignList = null;
			
			FileInfo locCampaignListFile = new FileInfo(cachePath + "initXML.json");
			if (locCampaignListFile.Exists)
			{
                WWW wwwLocJson = new WWW("file://" + cachePath + "initXML.json");
				yield return wwwLocJson;
                Debug.Log("wwwLocJson=" + wwwLocJson.text);
				oldCampaignList = JalmelorUtils.DecodeGetCampaignList(wwwLocJson.text);
		
				foreach (CampaignDetail campaign in oldCampaignList)
				{
					mDataSetsToLoad.Add(campaign.ID);
				}
			}
        }
        else
        {
            Debug.Log("allIndex result=" + allIndexResult.text);
            CampaignAndPages cnp = JalmelorUtils.DecodeAllIndex(allIndexResult.text);
            List<CampaignDetail> newCampaignList = new List<CampaignDetail>();
            List<PageDetail> newPageList = new List<PageDetail>();

            // When a single campaign is selected in JalmelorUtils.campaignID, only that campaign
            // and the pages whose ParentID matches it are kept. Otherwise the whole index is used.
            if (cnp != null && !string.IsNullOrEmpty(JalmelorUtils.campaignID))
            {
                foreach (CampaignDetail newCampaign in cnp.products)
                {
                    if (newCampaign.ID == JalmelorUtils.campaignID)
                    {
                        newCampaignList.Add(newCampaign);
                    }
                }
                foreach (PageDetail newPage in cnp.productdetails)
                {
                    if (newPage.ParentID == JalmelorUtils.campaignID)
                    {
                        newPageList.Add(newPage);
                    }
                }
            }
            else if (cnp != null)
            {
                Debug.Log("Credutils.campaignid: " + JalmelorUtils.campaignID);

                newCampaignList = cnp.products;
                newPageList = cnp.productdetails;
            }

			// A failed decode or a missing list becomes an empty list, so the comparison loops
			// below run zero times.
			if (cnp == null || newCampaignList == null)
			{
				newCampaignList = new List<CampaignDetail>(0);
			}
			if (cnp == null || newPageList == null)
			{
				newPageList = new List<PageDetail>(0);
			}

            // The page list is published globally before the comparison because the trackable
            // pruning below reads JalmelorUtils.mPageDetailList.
            JalmelorUtils.mPageDetailList = newPageList;

            string pageListString = JsonFx.Json.JsonWriter.Serialize(newPageList);
			pagesJSONStr = pageListString;
			Debug.Log("pageListString=" + pageListString);
			// Encoding.ASCII writes any non-ASCII character as '?' in the saved JSON.
			byte[] pageListByte = System.Text.Encoding.ASCII.GetBytes(pageListString);
			// allPages.json is deleted and recreated, so it holds only the latest page list.
			FileInfo locPageListFile = new FileInfo(cachePath + "allPages.json");
			if (locPageListFile.Exists)
			{
				locPageListFile.Delete();
			}
			using (FileStream fs = locPageListFile.Create())
			{
				fs.Write(pageListByte, 0, pageListByte.Length);
				fs.Close();
			}

			List<CampaignDetail> oldCampaignList = null;

			FileInfo locCampaignListFile = new FileInfo(cachePath + "initXML.json");
			if (locCampaignListFile.Exists)
			{
                WWW wwwLocJson = new WWW("file://" + cachePath + "initXML.json");
				yield return wwwLocJson;
                Debug.Log("wwwLocJson=" + wwwLocJson.text);
				oldCampaignList = JalmelorUtils.DecodeGetCampaignList(wwwLocJson.text);
			}
			// When there is no saved list (the file is absent or decodes to null), no campaign has
			// its newFlag cleared, so every fresh campaign goes through the download branch below
			// with the newFlag it was decoded with.
			if (oldCampaignList == null)
			{
				Debug.Log("oldCampaignList is null");
				oldCampaignList = new List<CampaignDetail>(0);
			}
			// Progress 0 with an empty payload marks the start of the batch for the UI.
			SendMessageBehaviour.Event_download_dataset(0, "");

			// A campaign reuses its cached files only when the saved list has the same ID with the
			// same UpdatedTime and both ID.xml and ID.dat exist. For example, ID 42 saved with
			// time T and both files present gets newFlag false. ID 42 with a different time, or
			// with a missing .dat, keeps its flag and is downloaded again.
			for (int i = 0; i < newCampaignList.Count; i++)
			{
				for (int j = 0; j < oldCampaignList.Count; j++)
				{
					Debug.Log("i=" + i + "  j=" + j + "   new:" + newCampaignList[i].ID + "   old:" + oldCampaignList[j].ID);
                    if (newCampaignList[i].ID == oldCampaignList[j].ID)
                    {
                        if (newCampaignList[i].UpdatedTime == oldCampaignList[j].UpdatedTime)
                        {
                            FileInfo file1 = new FileInfo(cachePath + oldCampaignList[j].ID + ".xml");
                            FileInfo file2 = new FileInfo(cachePath + oldCampaignList[j].ID + ".dat");
                            if (file1.Exists && file2.Exists)
                            {
                                newCampaignList[i].newFlag = false;
                            }
                        }						
						
							// Any saved entry whose ID is still in the fresh list is marked as
							// kept, whether or not its time matches.
							Debug.Log("will not delete");
							oldCampaignList[j].willBeDelete = false;
					}
				}
			}

			// ------------- 找到需要删除的 data set ------------------
			ImageTracker imageTracker = (ImageTracker)TrackerManager.Instance.GetTracker(Tracker.Type.IMAGE_TRACKER);
			// Dataset names come from the file name in each dataset's Path, up to the first dot.
			// For example, ".../QCAR/42.xml" gives "42", which is then matched against the saved
			// campaign IDs.
			IEnumerable<DataSet> dataSets = imageTracker.GetDataSets();
			for (int i = 0; i < oldCampaignList.Count; i++)
			{
				DataSet thisDataset = null;
				string thisDatasetName = "";
				for (int j = 0; j < dataSets.Count(); j++)
				{
					string name = dataSets.ElementAt(j).Path;
					string[] names = name.Split("/".ToCharArray());
					name = names[names.Length - 1];
					name = name.Split(".".ToCharArray())[0];
					thisDatasetName = name;
					
					if (name == oldCampaignList[i].ID)
					{
						thisDataset = dataSets.ElementAt(j);
						break;
					}
				}
				// Saved campaigns with no dataset in the tracker, and those still marked
				// willBeDelete, are skipped. The remaining ones have their trackables checked
				// against the fresh pages.
				if (thisDataset == null)
				{
					continue;
				}
				if (oldCampaignList[i].willBeDelete == true)
				{
					continue;
				}
				var stateManager = (StateManagerImpl)TrackerManager.Instance.GetStateManager();
				var mTrackables = thisDataset.GetTrackables();

				List<string> oldTrackableID = new List<string>(0);
				List<bool> oldTrackableFlag = new List<bool>(0);
				for (int j = 0; j < mTrackables.Count(); j++)
				{
					oldTrackableFlag.Add(false);
					oldTrackableID.Add(mTrackables.ElementAt(j).Name);
				}

				// Pages whose ParentID equals the dataset name are this campaign's pages in the
				// fresh list, and their IDs are the trackable names that stay.
				List<string> newTrackableID = new List<string>(0);
                for (int j = 0; j < JalmelorUtils.mPageDetailList.Count(); j++)
				{
					if (JalmelorUtils.mPageDetailList[j].ParentID == thisDatasetName)
					{
						newTrackableID.Add(JalmelorUtils.mPageDetailList[j].ID);
					}
				}

				// Every old trackable name not among those page IDs has its behaviours destroyed.
				// For example, trackables p1 and p2 with only page p1 in the fresh list removes
				// p2.
				for (int j = 0; j < oldTrackableID.Count; j++)
				{
					bool delteable = true;
					for (int k = 0; k < newTrackableID.Count; k++)
					{
						if (oldTrackableID[j] == newTrackableID[k])
						{
							delteable = false;
							break;
						}
					}
					if (delteable == true)
					{
						for (int k = 0; k < mTrackables.Count(); k++)
						{
							if (mTrackables.ElementAt(k).Name == oldTrackableID[j])
							{
								Debug.Log("remove trackable id=" + mTrackables.ElementAt(k).Name);
								stateManager.DestroyTrackableBehavioursForTrackable(mTrackables.ElementAt(k), true);
							}
						}
					}
				}
			}

			// Two files per campaign: 3 campaigns give a divisor of 6, so a progress report of 0.6
			// adds 0.1 to the total.
			totalNewDataset = newCampaignList.Count * 2;

			// Downloads run one after another because each is awaited with yield return. Campaigns
			// that reuse their cache are queued for loading here. Downloaded ones are queued by
			// downloadDat, and only when both of their files succeed.
			for (int i = 0; i < newCampaignList.Count; i++)
			{
                 if (newCampaignList[i].newFlag == true)
                {
                    Debug.Log("download new " + newCampaignList[i].ID);
                    downloadListCount++;
                    downloadOrNot = true;
                    yield return StartCoroutine(this.downloadDat(newCampaignList[i], true));
                }
                else
                {

                    mDataSetsToLoad.Add(newCampaignList[i].ID);
                }
            }
			Debug.Log("path=" + JalmelorUtils.path_campaigns + "     " + JalmelorUtils.path_base);

            // initXML.json is replaced with the fresh list. That file becomes the saved list for
            // the next comparison and the fallback when the network fails.
            FileInfo listFile = new FileInfo(cachePath + "initXML.json");
            if (listFile.Exists)
            {
                listFile.Delete();
            }
            using (FileStream fs = listFile.Create())
            {
                string s1 = JsonFx.Json.JsonWriter.Serialize(newCampaignList);
				campaignsJSONStr = s1;
				byte[] s1Byte = System.Text.Encoding.ASCII.GetBytes(s1);
                fs.Write(s1Byte, 0, s1Byte.Length);
            }
			// The finished event and the campaign list are sent here whether or not anything was
			// downloaded, and progress is then reset for the next batch.
			SendMessageBehaviour.Event_download_dataset(1, campaignsJSONStr);
			setCampaigns();
			totalProgress = 0;
            
        }
	}

    /// <summary>
    /// Download the the incomplete campaignsIDs update.
    /// </summary>
    /// <param name="campaignsIDs">incomplete campaigns</param>
    /// <returns></returns>
    private IEnumerator downloadDataset(List<string> campaignsIDs)
    {
        // Same flow as the full sync, but limited to the given campaign IDs. It also uses a second
        // saved list, isCampaignsUdated.json, whose isUpdate flags gate which campaigns may be
        // downloaded.
        DeactivateAllDataSet();

        string allIndexUrl = JalmelorUtils.UrlOfGetAllIndex();
        Debug.Log("allIndex(campain and pages) url=" + allIndexUrl);
        WWW allIndexResult = new WWW(allIndexUrl);
        yield return allIndexResult;

        if (allIndexResult.error != null)
        {
            Debug.Log("allIndex net error, url=" + allIndexUrl);
            AdLoaderBehaviour.netWorkError("Network error");
            List<CampaignDetail> oldCampaignList = null;

            FileInfo locCampaignListFile = new FileInfo(cachePath + "initXML.json");
            if (locCampaignListFile.Exists)
            {
                WWW wwwLocJson = new WWW("file://" + cachePath + "initXML.json");
                yield return wwwLocJson;
                Debug.Log("wwwLocJson=" + wwwLocJson.text);
                oldCampaignList = JalmelorUtils.DecodeGetCampaignList(wwwLocJson.text);

                foreach (CampaignDetail campaign in oldCampaignList)
                {
                    mDataSetsToLoad.Add(campaign.ID);
                }
            }
        }
        else
        {
            Debug.Log("allIndex result=" + allIndexResult.text);
            CampaignAndPages cnp = JalmelorUtils.DecodeAllIndex(allIndexResult.text);
            List<CampaignDetail> isCampaignListUpdated = null;
            FileInfo isCampaginsUdated = new FileInfo(cachePath + "isCampaignsUdated.json");
            // On first use the file is seeded with every server campaign, and that list is used as
            // is. Otherwise the saved list is read, and for every ID pair whose UpdatedTime
            // differs, both the saved entry and the server entry get isUpdate set.
            if (!isCampaginsUdated.Exists)
            {
                using (FileStream fs = isCampaginsUdated.Create())
                {
                    string s1 = JsonFx.Json.JsonWriter.Serialize(cnp.products);
                    byte[] s1Byte = System.Text.Encoding.ASCII.GetBytes(s1);
                    fs.Write(s1Byte, 0, s1Byte.Length);
                }
                isCampaignListUpdated = cnp.products;
            }
            else
            {
                WWW isUdated = new WWW("file://" + cachePath + "isCampaignsUdated.json");
                yield return isUdated;

                isCampaignListUpdated = JalmelorUtils.DecodeGetCampaignList(isUdated.text);

                //New campaign detail
                foreach(CampaignDetail product in cnp.products)
                {
                    foreach (CampaignDetail UpdateCampaign in isCampaignListUpdated)
                    {
                        if(UpdateCampaign.ID == product.ID && !UpdateCampaign.UpdatedTime.Equals(product.UpdatedTime))
                        {
                            UpdateCampaign.isUpdate= true;
                            product.isUpdate = true;
                        }
                    }
                }

            }

            List <CampaignDetail> newCampaignList = new List<CampaignDetail>();
            List<PageDetail> newPageList = new List<PageDetail>();

            // Campaigns and pages are kept by membership in campaignsIDs. An ID listed twice adds
            // its campaign and its pages twice.
            foreach(CampaignDetail newCampaign in cnp.products)
            {
                foreach(string campaignID in campaignsIDs)
                {
                    if (newCampaign.ID == campaignID)
                    {
                        newCampaignList.Add(newCampaign);
                    }
                }
            }

            foreach(PageDetail newPage in cnp.productdetails)
            {
                foreach(string campaignID in campaignsIDs)
                {
                    if (newPage.ParentID == campaignID)
                    {
                        newPageList.Add(newPage);
                    }
                }
            }

            JalmelorUtils.mPageDetailList = newPageList;

            string pageListString = JsonFx.Json.JsonWriter.Serialize(newPageList);
            pagesJSONStr = pageListString;
            Debug.Log("pageListString=" + pageListString);
            byte[] pageListByte = System.Text.Encoding.ASCII.GetBytes(pageListString);

            FileInfo locPageListFile = new FileInfo(cachePath + "allPages.json");
            if (locPageListFile.Exists)
            {
                locPageListFile.Delete();
            }
            using (FileStream fs = locPageListFile.Create())
            {
                fs.Write(pageListByte, 0, pageListByte.Length);
                fs.Close();
            }

            List<CampaignDetail> oldCampaignList = null;

            FileInfo locCampaignListFile = new FileInfo(cachePath + "initXML.json");
            if (locCampaignListFile.Exists)
            {
                WWW wwwLocJson = new WWW("file://" + cachePath + "initXML.json");
                yield return wwwLocJson;
                Debug.Log("wwwLocJson=" + wwwLocJson.text);
                oldCampaignList = JalmelorUtils.DecodeGetCampaignList(wwwLocJson.text);
            }
            if (oldCampaignList == null)
            {
                Debug.Log("oldCampaignList is null");
                oldCampaignList = new List<CampaignDetail>(0);
            }
            // The start event carries the current accumulated progress rather than 0.
            SendMessageBehaviour.Event_download_dataset(totalProgress, "");

            for (int i = 0; i < newCampaignList.Count; i++)
            {

                // With no saved campaign list at all, every requested campaign is marked isUpdate
                // so the download gate below lets it through.
                if (oldCampaignList.Count > 0)
                {
                    for (int j = 0; j < oldCampaignList.Count; j++)
                    {
                        Debug.Log("i=" + i + "  j=" + j + "   new:" + newCampaignList[i].ID + "   old:" + oldCampaignList[j].ID) ;
                        if (newCampaignList[i].ID == oldCampaignList[j].ID)
                        {
                            if (newCampaignList[i].UpdatedTime == oldCampaignList[j].UpdatedTime)
                            {
                                FileInfo file1 = new FileInfo(cachePath + oldCampaignList[j].ID + ".xml");
                                FileInfo file2 = new FileInfo(cachePath + oldCampaignList[j].ID + ".dat");
                                if (file1.Exists && file2.Exists)
                                {
                                    newCampaignList[i].newFlag = false;
                                }
                            }
                        
                            Debug.Log("will not delete");
                            oldCampaignList[j].willBeDelete = false;
                        }
                    }
                }else{
                     newCampaignList[i].isUpdate= true;
                 }
            }

            // ------------- 找到需要删除的 data set ------------------
            ImageTracker imageTracker = (ImageTracker)TrackerManager.Instance.GetTracker(Tracker.Type.IMAGE_TRACKER);
            IEnumerable<DataSet> dataSets = imageTracker.GetDataSets();
            for (int i = 0; i < oldCampaignList.Count; i++)
            {
                DataSet thisDataset = null;
                string thisDatasetName = "";
                for (int j = 0; j < dataSets.Count(); j++)
                {
                    string name = dataSets.ElementAt(j).Path;
                    string[] names = name.Split("/".ToCharArray());
                    name = names[names.Length - 1];
                    name = name.Split(".".ToCharArray())[0];
                    thisDatasetName = name;

                    if (name == oldCampaignList[i].ID)
                    {
                        thisDataset = dataSets.ElementAt(j);
                        break;
                    }
                }
                if (thisDataset == null)
                {
                    continue;
                }
                if (oldCampaignList[i].willBeDelete == true)
                {
                    continue;
                }
                var stateManager = (StateManagerImpl)TrackerManager.Instance.GetStateManager();
                var mTrackables = thisDataset.GetTrackables();

                List<string> oldTrackableID = new List<string>(0);
                List<bool> oldTrackableFlag = new List<bool>(0);
                for (int j = 0; j < mTrackables.Count(); j++)
                {
                    oldTrackableFlag.Add(false);
                    oldTrackableID.Add(mTrackables.ElementAt(j).Name);
                }

                List<string> newTrackableID = new List<string>(0);
                for (int j = 0; j < JalmelorUtils.mPageDetailList.Count(); j++)
                {
                    if (JalmelorUtils.mPageDetailList[j].ParentID == thisDatasetName)
                    {
                        newTrackableID.Add(JalmelorUtils.mPageDetailList[j].ID);
                    }
                }

                for (int j = 0; j < oldTrackableID.Count; j++)
                {
                    bool delteable = true;
                    for (int k = 0; k < newTrackableID.Count; k++)
                    {
                        if (oldTrackableID[j] == newTrackableID[k])
                        {
                            delteable = false;
                            break;
                        }
                    }
                    if (delteable == true)
                    {
                        for (int k = 0; k < mTrackables.Count(); k++)
                        {
                            if (mTrackables.ElementAt(k).Name == oldTrackableID[j])
                            {
                                Debug.Log("remove trackable id=" + mTrackables.ElementAt(k).Name);
                                stateManager.DestroyTrackableBehavioursForTrackable(mTrackables.ElementAt(k), true);
                            }
                        }
                    }
                }
            }

            totalNewDataset = newCampaignList.Count * 2;

            for (int i = 0; i < newCampaignList.Count; i++)
            {
                // A campaign is downloaded only when its newFlag is still set and it is flagged
                // isUpdate. Every other campaign is queued for loading straight from the cache.
                if (newCampaignList[i].newFlag == true && newCampaignList[i].isUpdate)
                {
                    Debug.Log("download new " + newCampaignList[i].ID);
                    downloadListCount++;
                    downloadOrNot = true;
                    yield return StartCoroutine(this.downloadDat(newCampaignList[i], true));

                    // After the download, the matching entry in the update list has isUpdate
                    // cleared before that list is saved below.
                    foreach (CampaignDetail updateCampaign in isCampaignListUpdated)
                    {
                        if (newCampaignList[i].ID == updateCampaign.ID)
                            updateCampaign.isUpdate = false;
                    }
                }
                else
                {

                    mDataSetsToLoad.Add(newCampaignList[i].ID);
                }
            }
            Debug.Log("path=" + JalmelorUtils.path_campaigns + "     " + JalmelorUtils.path_base);

            FileInfo listFile = new FileInfo(cachePath + "initXML.json");
            if (listFile.Exists)
            {
                listFile.Delete();
            }
            using (FileStream fs = listFile.Create())
            {
                string s1 = JsonFx.Json.JsonWriter.Serialize(newCampaignList);
                campaignsJSONStr = s1;
                byte[] s1Byte = System.Text.Encoding.ASCII.GetBytes(s1);
                fs.Write(s1Byte, 0, s1Byte.Length);
            }
            // isCampaignsUdated.json is rewritten with the list as modified above, keeping its
            // isUpdate flags for the next call.
            FileInfo updateCampfile = new FileInfo(cachePath + "isCampaignsUdated.json");
            if (updateCampfile.Exists)
            {
                updateCampfile.Delete();
            }
            using(FileStream fs = updateCampfile.Create())
            {
                string s1 = JsonFx.Json.JsonWriter.Serialize(isCampaignListUpdated);
                byte[] s1Byte = System.Text.Encoding.ASCII.GetBytes(s1);
                fs.Write(s1Byte, 0, s1Byte.Length);
            }

            SendMessageBehaviour.Event_download_dataset(1, campaignsJSONStr);
            setCampaigns();
            totalProgress = 0;

        }
    }
	

	/// <summary>
	/// Downloads one campaign's two dataset files and writes them to cachePath. Dataset2 is
	/// requested first and saved as ID.dat, and Dataset1 second and saved as ID.xml. This pairing
	/// depends on AllObjectsDownloaded receiving the responses in request order.
	/// </summary>
	private IEnumerator downloadDat(CampaignDetail campaignDetail, bool isExistsDelete)
	{
        // IDs that are empty, "." or "..", or that contain separators or invalid file-name
        // characters, are refused before any path is built. downloadListCount is still lowered so
        // the caller's count stays balanced.
        if (!IsPlainFileName(campaignDetail.ID))
        {
            Debug.LogError("invalid dataset id=" + campaignDetail.ID);
            downloadListCount--;
            yield break;
        }

        List<string> urls = new List<string>();
        urls.Add(campaignDetail.Dataset2);
        urls.Add(campaignDetail.Dataset1);

        if (mDownloader == null)
        {
            mDownloader = new DownloadManage();
        }
        mDownloader.RegisterDownloadEventHandler(this);
        yield return StartCoroutine(mDownloader.downloadObjects(urls));


		// xmlAnddat alternates per response: the first response goes to .dat, the second to .xml,
		// and a third would go to .dat again.
		bool xmlAnddat = false;
		foreach(WWW www in myDatasets)
		{

			string path = "";
			if (xmlAnddat == false)
			{
				path = cachePath + campaignDetail.ID + ".dat";
				xmlAnddat = true;
			}
			else
			{
				path = cachePath + campaignDetail.ID + ".xml";
				xmlAnddat = false;
			}
			 
			// A failed response writes nothing, so any existing file for it stays as it was.
			if (www.error != null)
				continue;
			FileInfo datasetFile = new FileInfo(path);
			// When isExistsDelete is true, an existing file is replaced. When it is false, a file
			// is written only if none is there, so the cached copy is kept.
			if (isExistsDelete == true)
			{
				if (datasetFile.Exists)
				{
					datasetFile.Delete();
				}
				using (FileStream fs = datasetFile.Create())
				{
					fs.Write(www.bytes, 0, www.bytes.Length);
				}
			} else {
				if (!datasetFile.Exists)
				{
					using (FileStream fs = datasetFile.Create())
					{
						fs.Write(www.bytes, 0, www.bytes.Length);
					}
				}
			}
		}

		downloadListCount--;

        // Reads indexes 0 and 1, so the downloader must have reported two responses. The ID is
        // queued for Update only when both succeeded and isExistsDelete is true. The preload path
        // passes false, so it only fills the cache.
        if(myDatasets[0].error == null && myDatasets[1].error == null)
        {
            Debug.Log("now active dataset: " + campaignDetail.ID);

            if (isExistsDelete == true)
            {
                mDataSetsToLoad.Add(campaignDetail.ID);
            }
        }
        else
        {
            Debug.Log("download dataset error, id=" + campaignDetail.ID);
            Debug.Log("path1=" + campaignDetail.Dataset2 + "  info1=" + myDatasets[0].error);
            Debug.Log("path2=" + campaignDetail.Dataset1 + "  info2=" + myDatasets[1].error);
        }
	}

    /// <summary>
    /// Download a campaign's dataset files into the cache folder.
    /// 
    /// When isExistsDelete is True, existing files are replaced.
    /// When isExistsDelete is False, existing files are kept.
    /// A file that fails to download is not written.
    /// </summary>
    /// <param name="campaignDetail"></param>
    /// <param name="isExistsDelete"></param>
    /// <param name="state"></param>
    /// <returns></returns>
    private IEnumerator downloadDat(CampaignDetail campaignDetail, bool isExistsDelete, int state)
    {
        if (!IsPlainFileName(campaignDetail.ID))
        {
            Debug.LogError("invalid dataset id=" + campaignDetail.ID);
            downloadListCount--;
            yield break;
        }

        List<string> urls = new List<string>();
        urls.Add(campaignDetail.Dataset2);
        urls.Add(campaignDetail.Dataset1);

        if (mDownloader == null)
        {
            mDownloader = new DownloadManage();
        }
        mDownloader.RegisterDownloadEventHandler(this);
        IEnumerator it = null;
        // State 2 calls the downloader's two-argument overload with false. Any other state uses
        // the one-argument call. Everything else matches the two-argument downloadDat.
        if (state == 2)
        {
            it = mDownloader.downloadObjects(urls, false);
        }
        else
        {
            it = mDownloader.downloadObjects(urls);
        }

        yield return StartCoroutine(it);


        bool xmlAnddat = false;
        foreach (WWW www in myDatasets)
        {

            string path = "";
            if (xmlAnddat == false)
            {
                path = cachePath + campaignDetail.ID + ".dat";
                xmlAnddat = true;
            }
            else
            {
                path = cachePath + campaignDetail.ID + ".xml";
                xmlAnddat = false;
            }

            if (www.error != null)
                continue;
            FileInfo datasetFile = new FileInfo(path);
            if (isExistsDelete == true)
            {
                if (datasetFile.Exists)
                {
                    datasetFile.Delete();
                }
                using (FileStream fs = datasetFile.Create())
                {
                    fs.Write(www.bytes, 0, www.bytes.Length);
                }
            }
            else
            {
                if (!datasetFile.Exists)
                {
                    using (FileStream fs = datasetFile.Create())
                    {
                        fs.Write(www.bytes, 0, www.bytes.Length);
                    }
                }
            }
        }

        downloadListCount--;

        if (myDatasets[0].error == null && myDatasets[1].error == null)
        {
            Debug.Log("now active dataset: " + campaignDetail.ID);

            if (isExistsDelete == true)
            {
                mDataSetsToLoad.Add(campaignDetail.ID);
            }
        }
        else
        {
            Debug.Log("download dataset error, id=" + campaignDetail.ID);
            Debug.Log("path1=" + campaignDetail.Dataset2 + "  info1=" + myDatasets[0].error);
            Debug.Log("path2=" + campaignDetail.Dataset1 + "  info2=" + myDatasets[1].error);
        }
    }

    /// <summary>
    /// For example, "42" passes. "../42" and "a/b" fail on the separator check, "." and ".." fail
    /// on their own checks, and null or empty fails at once. The set of invalid characters comes
    /// from Path.GetInvalidFileNameChars for the running platform.
    /// </summary>
    private static bool IsPlainFileName(string name)
    {
        return !string.IsNullOrEmpty(name)
            && name != "." && name != ".."
            && name.IndexOf('/') < 0 && name.IndexOf('\\') < 0
            && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }
	#endregion //PRIVATE_METHODS

	#region IDownloadEventHandler
	public void downloadStart()
	{
		Debug.Log("download start");
	}

	/// <summary>
	/// Each report is divided by totalNewDataset and added to the batch total, and the new total is
	/// sent to the UI. For example, a divisor of 4 turns a report of 0.5 into +0.125.
	/// </summary>
	public void downloading(float progress)
	{
		totalProgress += progress / totalNewDataset;
		SendMessageBehaviour.Event_download_dataset(totalProgress, "");

	}

	/// <summary>
	/// Adds to the same totalProgress as downloading, so dataset and preload reports build one
	/// total. This one is sent to the preload-progress event instead.
	/// </summary>
	public void preloadDataset(float progress, bool isDownload)
	{
		totalProgress += progress / totalNewDataset;
		SendMessageBehaviour.Event_preload_progress(totalProgress, "");
	}

	/// <summary>
	/// Success and failure both store the response in myObject, and downloadPKG tells them apart by
	/// its error field.
	/// </summary>
	public void downloadFinished(WWW www)
	{
		myObject = www;
		Debug.Log("www: " + www.text);
    }
	public void downloadFailed(WWW www)
	{
		myObject = www;
        Debug.Log("error msg:" + myObject.error);
    }

	/// <summary>
	/// Replaces, rather than extends, the previous batch's responses, keeping the order in which
	/// the downloader passes them.
	/// </summary>
	public void AllObjectsDownloaded(List<WWW> wwws)
	{
         myDatasets.Clear();
         foreach(WWW www in wwws)
         {
             myDatasets.Add(www);
         }

		Debug.Log("Downloaded");
	}
	#endregion //IDownloadEventHandler

	#region Event_Responce
	/// <summary>
	/// Pushes the last serialized campaign list, which is empty until a sync, or a preload that
	/// writes initXML.json, has produced one.
	/// </summary>
	public void setCampaigns()
	{
		SendMessageBehaviour.Set_Campaign_List_Json(campaignsJSONStr);
	}

	public void setTargets()
	{
		SendMessageBehaviour.Set_Target_List_JSON(pagesJSONStr);
	}
	#endregion

	#region Event_Recieve

    /// <summary>
    /// Preload the ARObject's Content
    /// </summary>
    /// <param name="targetCampaignsID"></param>
    public void PreloadARObjectContent(string targetCampaignsID)
	{
        // Returns at once; the check-and-download work runs as a coroutine.
        StartCoroutine(CheckAndDownloadDataSetAndContent(targetCampaignsID)); 
    }

    /// <summary>
    /// Check and Download the DataSet.
    /// Reset the AR data.
    /// </summary>
    /// <param name="targetCampaignsID"></param>
    public void LoadDataSet(string targetCampaignsID)
    {
        // IDs are separated by '&', and RemoveEmptyEntries drops empty pieces. So "a&&b&" gives
        // ["a", "b"], and an empty string gives an empty array.
        string[] campaignsID = targetCampaignsID.Split(new char[] { '&', '&' }, StringSplitOptions.RemoveEmptyEntries);
        List<string> campaignsList = new List<string>();

        if (campaignsID != null)
        {
            foreach (string campaign in campaignsID)
            {
                campaignsList.Add(campaign);
            }
        }
        else
        {
            campaignsList.Add(targetCampaignsID);
        }

        // The parsed IDs go to the filtered variant of the sync coroutine.
        StartCoroutine(downloadDataset(campaignsList));
    }

    #endregion

    #region PUBLIC_METHODS
    
    /// <summary>
    /// Preload the target page and datasets at the same time 
    /// </summary>
    /// <param name="targetCampaignsID"></param>
    /// <returns></returns>
    public IEnumerator CheckAndDownloadDataSetAndContent(string targetCampaignsID)
	{
        // Preload path. It fills the cache with the requested campaigns' datasets and their pages'
        // content without loading anything into the tracker. It writes initXML.json only when that
        // file is missing.
        Debug.Log("CheckAndDownloadDataSetAndContent");

        string[] campaignsID = targetCampaignsID.Split(new char[] { '&', '&' }, StringSplitOptions.RemoveEmptyEntries);

        string allIndexUrl = JalmelorUtils.UrlOfGetAllIndex();
        WWW allIndexResult = new WWW(allIndexUrl);
        yield return allIndexResult;
        Debug.Log("targetCampaignsID:"+targetCampaignsID);
        // On a network error only the error is reported; nothing is queued, downloaded or written.
        if (allIndexResult.error != null)
        {
            Debug.Log("allIndex net error, url=" + allIndexUrl);
            AdLoaderBehaviour.netWorkError("Network error");
        }
        else
        {
            Debug.Log("allIndex result=" + allIndexResult.text);
            CampaignAndPages cnp = JalmelorUtils.DecodeAllIndex(allIndexResult.text);
            List<CampaignDetail> newCampaignList = new List<CampaignDetail>();
            List<PageDetail> newPageList = new List<PageDetail>();

            Debug.Log(" cnp.products : " + cnp.products.Count);
            Debug.Log(" cnp.productdetails : " + cnp.productdetails.Count);
            Debug.Log("JalmelorUtils.campaignID :" + JalmelorUtils.campaignID);

            foreach (CampaignDetail newCampaign in cnp.products)
            {
                foreach (string campaignID in campaignsID)
                {
                    if (newCampaign.ID == campaignID)
                    {
                        newCampaignList.Add(newCampaign);
                    }
                }
            }

            foreach (PageDetail newPage in cnp.productdetails)
            {
                foreach (string campaignID in campaignsID)
                {
                    if (newPage.ParentID == campaignID)
                    {
                        newPageList.Add(newPage);
                    }
                }
            }
            JalmelorUtils.mPageDetailList = newPageList;

            string pageListString = JsonFx.Json.JsonWriter.Serialize(newPageList);
            pagesJSONStr = pageListString;
            Debug.Log("pageListString=" + pageListString);
            byte[] pageListByte = System.Text.Encoding.ASCII.GetBytes(pageListString);

            FileInfo locPageListFile = new FileInfo(cachePath + "allPages.json");
            if (locPageListFile.Exists)
            {
                locPageListFile.Delete();
            }
            using (FileStream fs = locPageListFile.Create())
            {
                fs.Write(pageListByte, 0, pageListByte.Length);
                fs.Close();
            }
          
            // The divisor counts two files per campaign plus one package per page. For 2 campaigns
            // and 3 pages it is 7, while myCount starts at 5 and drops by one per finished item.
            totalNewDataset = newCampaignList.Count * 2;

            totalNewDataset = totalNewDataset + newPageList.Count;
            float myCount =  newCampaignList.Count +newPageList.Count;
            // The remaining count is sent before any download and after each one, with false until
            // the final event.
            SendMessageBehaviour.Event_AllObjectLoadCompleted(false,myCount);
            for (int i = 0; i < newCampaignList.Count; i++)
            {
                // download new dataset
                if (newCampaignList[i].newFlag == true)
                {
                    Debug.Log("download new " + newCampaignList[i].ID);
                    downloadListCount++;
                    // isExistsDelete false keeps existing cached files and does not queue the ID.
                    // downloadDat lowers downloadListCount itself, so no decrement follows here.
                    yield return StartCoroutine(this.downloadDat(newCampaignList[i], false,2));
                    myCount -= 1;
                    SendMessageBehaviour.Event_AllObjectLoadCompleted(false,myCount);
                }
            }

            for(int i = 0;i < newPageList.Count; i++)
            {
                // downloadPKG does not touch downloadListCount, so the count is raised and lowered
                // around the call here.
                downloadListCount++;
                yield return StartCoroutine(this.downloadPKG(newPageList[i],2));
                downloadListCount--;
                myCount -= 1;
                SendMessageBehaviour.Event_AllObjectLoadCompleted(false,myCount);
            }

            // The count is zero unless a count from another running download is still open. Only
            // then is the completion event sent and initXML.json written, and the file is created
            // only if absent, so an existing saved list is not replaced here.
            if (downloadListCount == 0)
            {
                SendMessageBehaviour.Event_AllObjectLoadCompleted(true,downloadListCount);
                totalProgress = 0;
                FileInfo locCampaignListFile = new FileInfo(cachePath + "initXML.json");
                
                if (!locCampaignListFile.Exists)
                {   
                    using (FileStream fs = locCampaignListFile.Create())
                    {
                        string s1 = JsonFx.Json.JsonWriter.Serialize(newCampaignList);
                        campaignsJSONStr = s1;
                        byte[] s1Byte = System.Text.Encoding.ASCII.GetBytes(s1);
                        fs.Write(s1Byte, 0, s1Byte.Length);
                    }
                }
            }
        }
    }

    private IEnumerator downloadPKG(PageDetail pageDetail)
    {
        // Shorthand for state 0, which uses the downloader's one-argument call.
        return downloadPKG(pageDetail,0);
    }

    /// <summary>
    /// Download the Page's Content async.
    /// </summary>
    /// <param name="pageDetail"></param>
    /// <param name="state"></param>
    /// <returns></returns>
    private IEnumerator downloadPKG(PageDetail pageDetail, int state)
    {
        Debug.Log("downloadPKG");

        // Page IDs go into file and folder names below, so they are checked the same way as
        // dataset IDs. A bad ID ends the coroutine with nothing written.
        if (!IsPlainFileName(pageDetail.ID))
        {
            Debug.LogError("invalid page id=" + pageDetail.ID);
            yield break;
        }

        string wwwPkgUrl = JalmelorUtils.UrlOfPagePkg(pageDetail);

        string pageModelIniUrl = JalmelorUtils.UrlOfPageIni(pageDetail.ID);
        Debug.Log("pageModelIniUrl: " + pageModelIniUrl);

        if (mDownloader == null)
        {
            mDownloader = new DownloadManage();
        }
        mDownloader.RegisterDownloadEventHandler(this);

        IEnumerator it = null;
        if (state == 2)
        {
            it = mDownloader.downloadObject(wwwPkgUrl,false);
        }else
        {
            it = mDownloader.downloadObject(wwwPkgUrl);
        }
        // downloadFinished or downloadFailed sets myObject during this wait, and the checks below
        // read it right after.
        yield return StartCoroutine(it);
        if (myObject.error != null)
        {
            Debug.Log(myObject.error);
        }
        else if (myObject.text.Contains("<title>404 Not Found</title>"))
        {
            Debug.Log("package not found");
        }
        else
        {
            // The package is saved as path_base/ID_mobileType.pkg. For example, page 7 with type T
            // gives path_base/7_T.pkg, and any earlier copy is replaced.
            string pkgPath = JalmelorUtils.path_base + "/" + pageDetail.ID + "_" + JalmelorUtils.mobileType + ".pkg";
            FileInfo file = new FileInfo(pkgPath);
            if (file.Exists)
            {
                file.Delete();
            }
            using (FileStream fs = file.Create())
            {
                fs.Write(myObject.bytes, 0, myObject.bytes.Length);
            }
            
            // Each page's content lives in its own folder, path_base/ad_ID, which is created when
            // missing.
            DirectoryInfo dir = new DirectoryInfo(JalmelorUtils.path_base + "/ad_" + pageDetail.ID);
            if (!dir.Exists)
            {
                dir.Create();
            }

            // The ini file is fetched after the package and saved as ad_ID/ID.ini in that folder,
            // replacing any earlier copy.
            WWW www = new WWW(pageModelIniUrl);
            yield return www;
            string iniPath = JalmelorUtils.path_base + "/ad_" + pageDetail.ID + "/" + pageDetail.ID + ".ini";
            FileInfo iniFile = new FileInfo(iniPath);
            if (iniFile.Exists)
            {
                iniFile.Delete();
            }
            using (FileStream fs = iniFile.Create())
            {
                Debug.Log("pageDetail.id: " + www.text);

                fs.Write(www.bytes, 0, www.bytes.Length); 
            }
            
            // The package is unpacked into the page folder. The third argument is one string
            // listing the extensions .ini, .jpg, .png, .unity3d, .m4v, .mp4 and .mp3. The package
            // file is deleted after extraction.
            ZipHelper.ExtractFilesFromZip(pkgPath, JalmelorUtils.path_base + "/ad_" + pageDetail.ID + "/", ".ini.jpg.png.unity3d.m4v.mp4.mp3");
            file.Delete();
        }
    }
    #endregion
}

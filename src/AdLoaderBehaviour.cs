/*
 * Loads and shows the augmented-reality content package for a recognized image target in Unity. A
 * status field moves IDLE → READY → BUSY → IDLE: Load or ReLoad sets READY, Update then starts
 * LoadPackage, and Update parents the instantiated models under one root once every scene model is
 * in the models list. LoadPackage fetches page details and the package ini over WWW and compares
 * the ini with a cached copy; only when they differ does it download and unzip the package before
 * deserializing it and loading each model's asset bundle. TakeAction runs scene actions,
 * playActions after loading and a model's clickActions on touch, sharing counters such as
 * actionNum, animationNum and texNum across calls. Download callbacks leave their result in
 * myObject, which LoadPackage reads right after each yielded download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using JALMELOR.Ad;
using System.IO;

/// <summary>
/// Implements IDownloadEventHandler so that mDownloader can report start, progress, finish and
/// failure back here; every result ends up in myObject or myObjects and is forwarded to the host
/// through SendMessageBehaviour.
/// </summary>
public class AdLoaderBehaviour : MonoBehaviour, IDownloadEventHandler
{
	#region vars
	/// <summary>
	/// Id of the target whose package is shown. Load compares it so repeated detections of the same
	/// target do nothing, and it forms the "ad_&lt;name&gt;" folder, the ini and pkg file names and
	/// the statistics TargetID.
	/// </summary>
	private string packageName;
	
	/// <summary>
	/// Root object "m_Augmentation", created by Update once all models are loaded; every model is
	/// parented under it, and the animations manager moves it between the 3D and 2D presentations.
	/// </summary>
	private GameObject AugmentationObject;
	
	private AnimationsManager animationsManager;
	
	/// <summary>
	/// Current scene of the package. LoadPackage picks the first scene only when this is null, so
	/// ReLoad can set a scene before READY and have that one built instead.
	/// </summary>
	private Scene scene;
	
	/// <summary>
	/// Instantiated models in load order, each named "m_" plus its model name. Update compares
	/// Count with scene.models.Count to detect that loading finished, and name lookups strip the
	/// prefix with Substring(2).
	/// </summary>
	private List<GameObject> models;
	
	/// <summary>
	/// Index into an action's parameters of the next clip played on click by "show" and
	/// "playAnimation"; starts at 1 because parameter 0 is the model name. For [model, clipA,
	/// clipB] clicks play clipA, then clipB (3 &gt; 2 resets to 1), then clipA again.
	/// </summary>
	private int actionNum=1;
	/// <summary>
	/// Same rotating index for TackAnimation, but it advances once per TackAnimation call rather
	/// than once per action.
	/// </summary>
	private int animationNum=1;
	
	/// <summary>
	/// These flags pick which button set OnGUI draws; only the sound flag draws anything.
	/// playSound, playMovie and playAnimation actions set them and DestroyScene clears them.
	/// </summary>
	private bool isAnimactionBtn = false;
	private bool isMovieBtn = false;
	private bool isPlaySoundBtn = false;
	private bool isErrorBtn = false;
	
	/// <summary>
	/// Position of the current gallery image within the gallery model's first click action
	/// parameters; LoadPackage resets it to 1 whenever a button model is loaded.
	/// </summary>
	private int texNum = 1;
	
	private PreloadLoadingBehaviour loading;
	
	/// <summary>
	/// Public and set from outside; LoadPackage abandons the scene if a 3D model has been loaded
	/// while this is false.
	/// </summary>
	public bool trackableFound = false;
	
	/// <summary>
	/// Chooses the placement after loading: true makes Update call BringToFront, false calls
	/// BackToTrackable.
	/// </summary>
	private bool _isLoadingComplateTo2D = false;
	
	/// <summary>
	/// Set by Update when the models are assembled; the placement block in Update consumes it once
	/// and clears it, so the statistics post of type "1" happens once per load.
	/// </summary>
	private bool isLoaded = false;
	
	/// <summary>
	/// Read by Update: while true, the post-load placement is held back.
	/// </summary>
	private bool showProgress = false;
	
	private float progress = 0.0f;
	
	private bool showCloseModelBtn = false;
	
	/// <summary>
	/// isLoop and videoLoop are set by TackAnimation; while both are set, Update restarts videoLoop
	/// from 0 each time it reaches its end. DestroyScene clears both.
	/// </summary>
	private bool isLoop = false;
	
	private VideoPlaybackBehaviour videoLoop;
	
	public Trackable mTrackable;
	
	/// <summary>
	/// Created lazily by LoadPackage and reused; this behaviour registers itself before each
	/// download so its callbacks fill myObject.
	/// </summary>
	private DownloadManage mDownloader;
	
	/// <summary>
	/// Raw text of the most recently read package ini; sent to the host by setARObjects and again
	/// with the AllObjectsDownloaded progress event.
	/// </summary>
	private string ARObjectsJsonStr = string.Empty;
	
	/// <summary>
	/// Kind of content most recently started by a non-click action; getARObjectType turns it into
	/// an integer code for the host.
	/// </summary>
	public enum ARObjectType
	{
		Webpage,
		WebView,
		Video,
		PhotoAlbum,
		Model3D,
		Audio,
		ImageButton,
		Map,
		
	}
	
	private ARObjectType _objType;
	
	public ARObjectType objType
	{
		get { return this._objType; }
		// Every change is logged, so the log shows which action last set the content type.
		private set { this._objType = value; Debug.Log (string.Format ("object type = {0}", _objType)); }
	}
	
	public enum PackageLoaderStatus
	{
		IDLE,
		BUSY,
		READY
	}
	
	private PackageLoaderStatus _status;
	
	public PackageLoaderStatus status
	{
		get { return this._status; }
		// Every transition of the load state machine is logged here.
		private set { this._status = value; Debug.Log (string.Format ("loader status = {0}", _status)); }
	}
	
	public Package package
	{
		get;
		private set;
	}
	
	/// <summary>
	/// True only when a package and scene are present and no load is pending; gates touch handling,
	/// the post-load placement and video looping in Update.
	/// </summary>
	public bool onShow
	{
		get {
			return (packageName != null) && (package != null) && (scene != null) && (status == PackageLoaderStatus.IDLE);
		}
	}
	
	public bool isLoadingComplateTo2D
	{
		get { return this._isLoadingComplateTo2D; }
		set { this._isLoadingComplateTo2D = value; }
	}
	#endregion
	
	#region init
	/// <summary>
	/// Start looks up the AnimationsManager object and the PreloadLoadingBehaviour on "MainCamera"
	/// by name; GameObject.Find returns null when no such object exists, and calling GetComponent
	/// on that null would throw.
	/// </summary>
	void Start ()
	{
		status = PackageLoaderStatus.IDLE;
		
		bool isfocus = false;
		
		models = new List<GameObject> ();
		
		animationsManager = GameObject.Find ("AnimationsManager").GetComponent<AnimationsManager> ();
		
		loading = GameObject.Find ("MainCamera").GetComponent<PreloadLoadingBehaviour> ();
		
		// Continuous autofocus is tried first; only when the device rejects it is tap-to-focus
		// enabled through canOneShotAutoFocus.
		isfocus = CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		if (!isfocus){
			canOneShotAutoFocus = true;
		}else{
			
	  	}
	}
	#endregion
	#region autofocus 

	/// <summary>
	/// Switches to triggered autofocus and waits 3 seconds before re-arming canOneShotAutoFocus, so
	/// taps within those 3 seconds do not start another focus.
	/// </summary>
	private IEnumerator onShotFocus ()
	{
		UnityEngine.Debug.Log ("autoFocus!");
		bool isfocus = CameraDevice.Instance.SetFocusMode (
					CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO );
		yield return new WaitForSeconds (3.0f);
	
		canOneShotAutoFocus = true;
		yield return null;
	}

	/// <summary>
	/// True only while a one-shot focus may be started; Update clears it before starting
	/// onShotFocus and the coroutine sets it again.
	/// </summary>
	private bool canOneShotAutoFocus = false;
	#endregion

	#region OnGUI for other button
	/// <summary>
	/// Immediate-mode GUI runs every frame. Only in the sound state does it draw Play, Stop and
	/// Pause for the AudioSource on this object, at fixed pixel positions 100 wide on y 984; the
	/// isPlaying checks make Play a no-op while playing and Stop or Pause no-ops while stopped.
	/// </summary>
	void OnGUI()
	{
		
		if (showProgress) {
		}
		if(isAnimactionBtn==true){
			
		}else if(isMovieBtn==true){
			
		}else if(isPlaySoundBtn==true){
			
			UnityEngine.AudioSource audio = GetComponent<UnityEngine.AudioSource> ();

			if (GUI.Button (new Rect (0, 984, 100, 40), "Play music") && audio.isPlaying == false)
				audio.Play ();

			if (GUI.Button(new Rect(100, 984, 100, 40), "Stop music") && audio.isPlaying == true)
				audio.Stop ();

			if (GUI.Button(new Rect(200, 984, 100, 40), "Pause music") && audio.isPlaying == true)
				audio.Pause ();

			
		}else if(isErrorBtn==true){
			
		}
	}
	#endregion
	
	#region Update
	/// <summary>
	/// Each frame handles tap-to-focus, advances the load state machine, and, while onShow is true,
	/// processes model taps, the one-time placement and video looping.
	/// </summary>
	void Update ()
	{
		if(Input.touchCount>0 && canOneShotAutoFocus){
			canOneShotAutoFocus = false;
			StartCoroutine (onShotFocus ());
		}
		// Switching to BUSY before starting LoadPackage makes sure the coroutine is started once
		// per READY; waiting false shows the loading view.
		if (status == PackageLoaderStatus.READY) {
			// ready, go ahead
			status = PackageLoaderStatus.BUSY;
			loading.waiting = false;            // change view to loading state.
			StartCoroutine (LoadPackage ());
		} else if (status == PackageLoaderStatus.BUSY && scene != null && scene.models.Count > 0 && models.Count == scene.models.Count) {
			Debug.Log ("all models loaded");
			AugmentationObject = new GameObject ("m_Augmentation");
			AugmentationObject.transform.position = new Vector3 (0, 0, 0);
			
			// Every model is hidden here, renderers, colliders and its video "Icon" alike, so
			// nothing is visible until a play action or BackToTrackable or BringToFront enables
			// it.
			foreach (GameObject go in models) {
				
				go.transform.parent = AugmentationObject.transform;
				
				Renderer[] renderers = go.GetComponentsInChildren<Renderer> ();
				for (int i = 0; i < renderers.Length; i++) {
					if (renderers [i] != null) {
						renderers [i].enabled = false;
					}
				}

				Collider[] colliders = go.GetComponentsInChildren<Collider> ();
				for (int i = 0; i < colliders.Length; i++) {
					if (colliders [i] != null) {
						colliders [i].enabled = false;
					}
				}
				
				VideoPlaybackBehaviour vpComponent = go.GetComponent<VideoPlaybackBehaviour> ();
				if (vpComponent != null) {
					
					GameObject icon = vpComponent.transform.Find ("Icon").gameObject;
					icon.GetComponentInChildren<Renderer> ().enabled = false;
					icon.GetComponentInChildren<Collider> ().enabled = false;
				}
				
			}
			
			// Each play action runs as its own coroutine with onClick false, so they run side by
			// side and each waits only its own delay.
			foreach (Action act in scene.playActions) {
				StartCoroutine (TakeAction (act, false));
			}
			animationsManager.PlayAnimationTo3D (AugmentationObject);
			
			// IDLE plus waiting true makes onShow true, and with isLoaded set the placement block
			// below runs on this same frame.
			status = PackageLoaderStatus.IDLE;
			loading.waiting = true;             // show scene canvas
			isLoaded = true;
			SendMessageBehaviour.Event_loading_3dmodel(false);
		}
		
		if (this.onShow) {
			RaycastHit hit = new RaycastHit ();
			// Only the first touch counts, and only in its Began phase. The hit object's name is
			// matched to a scene model after dropping its first two characters, so it expects the
			// "m_" name given in LoadPackage.
			if(Input.touchCount > 0) {
				Touch touch=Input.GetTouch(0);
				if (touch.phase == TouchPhase.Began) {					
					UnityEngine.Debug.Log (string.Format ("one touch detected at ({0},{1})", touch.position.x, touch.position.y));
					Ray ray = UnityEngine.Camera.main.ScreenPointToRay (touch.position);
					if (Physics.Raycast (ray, out hit)) {
						GameObject tApp = hit.transform.gameObject;
						Debug.Log("ray hit!!!!");
						if (tApp != null) {
							Debug.Log ("gameObject: " + tApp.name);
							Model triggeredAppModel = scene.models.Where (m => m.name == tApp.name.Substring (2)).FirstOrDefault ();
							if (triggeredAppModel != null) {
								Debug.Log (string.Format ("model {0} was touched", triggeredAppModel.name));
								// Each tap on a known model posts statistic type "2" and then
								// starts all of that model's click actions with onClick true.
								StartCoroutine(imageTargetViewedPost("2"));
								foreach (Action action2 in triggeredAppModel.clickActions) {
									StartCoroutine (TakeAction (action2, true));
								}
							}
						}	
					}
				}
			}
			
			// Runs once per completed load: posts type "1", then places the models on the target
			// or in the 2D view according to isLoadingComplateTo2D.
			if (isLoaded && this.loading.waiting && !this.showProgress) {
				StartCoroutine(imageTargetViewedPost("1"));
				if (!isLoadingComplateTo2D) {
                    BackToTrackable();
                } else {
                    BringToFront();
                }
                isLoaded = false;
			}
			
			// Restarts the looping video from position 0 when it reports REACHED_END.
			if (isLoop && videoLoop != null && videoLoop.VideoPlayer.GetStatus () == VideoPlayerHelper.MediaState.REACHED_END) {
				videoLoop.VideoPlayer.Play (false, 0f);
			}
		}
	}
	#endregion
	
	#region Load and destroy
	// when the ImageTarget is detected. 
	public void Load(string name)
	{
		// Only a different name restarts: all coroutines stop (pending downloads and delayed
		// actions included), everything down to the package is torn down, and READY lets the next
		// Update start LoadPackage. Repeated calls with the current name do nothing.
		if (this.packageName != name) {
			this.StopAllCoroutines ();
			DestroyScene (false);
			this.packageName = name;
			this.status = PackageLoaderStatus.READY;
		}
	}
	
	// when the ImageTarget is clicked. the actions saved in the scene name "sceneName" will be loaded.
	private void ReLoad(string sceneName)
	{
		// Keeps the package (DestroyScene(true)), so LoadPackage skips the download phase and only
		// instantiates the chosen scene. An unknown scene name leaves the current scene untouched.
		Scene s = package.scenes.Where (scene => scene.name == sceneName).FirstOrDefault ();
		if (s == null) {
			Debug.Log ("scene is null!!!");
			return;
		}
		this.StopAllCoroutines ();
		DestroyScene (true);
		this.scene = s;
		this.status = PackageLoaderStatus.READY;
	}
	
	/// <summary>
	/// Destroies the scene.d
	/// </summary>
	/// <param name="isReload">
	/// A <see cref="bool"/> if this variable is false, the package will also be destroyed.
	/// </param>
	public void DestroyScene (bool isReload)
	{
		// Resets GUI and loop state, hides and destroys every model and its video "Icon", clears
		// models and returns to IDLE. AugmentationObject is destroyed inside the per-model loop,
		// so only when models is not empty. With isReload false the package and name are dropped
		// too, so the next Load downloads again.
		Debug.Log (string.Format ("destroy scene {0}", this.packageName ?? "none"));
		
		showCloseModelBtn = false;
		this.scene = null;
		if (!isReload) {
			this.packageName = null;
			this.package = null;
		}
		isAnimactionBtn = false;
		isMovieBtn = false;
		isPlaySoundBtn = false;
		videoLoop = null;
		isLoop = false;
		foreach (GameObject m in models) {
			
			Renderer[] renderers = m.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < renderers.Length; i++) {
				if (renderers [i] != null) {
					renderers [i].enabled = false;
				}
			}
			
			Collider[] colliders = m.GetComponentsInChildren<Collider> ();
			for (int i = 0; i < colliders.Length; i++) {
				if (colliders [i] != null) {
					colliders [i].enabled = false;
				}
			}
			
			VideoPlaybackBehaviour vpComponent = m.GetComponent<VideoPlaybackBehaviour> ();
			if (vpComponent != null) {
				
				GameObject icon = vpComponent.transform.Find ("Icon").gameObject;
				
				icon.GetComponentInChildren<Renderer> ().enabled = false;
				
				icon.GetComponentInChildren<Collider> ().enabled = false;
				
				if (icon != null) {
					DestroyObject (icon);
				}
			}
			DestroyObject (m); 
			DestroyObject (AugmentationObject);
		}
		models.Clear ();
		status = PackageLoaderStatus.IDLE;
	}

	public void BringToFront ()
	{
		// For each loaded model matched by name, button or video models animate the root into the
		// 2D view tied to mTrackable and set the close button flag; other models are hidden and
		// clear it, so the flag reflects the last matched model. The host then learns that the
		// target was lost, and the datasets are re-targeted.
		bool isPrepare3DModel = false;
		foreach (GameObject m in models) {

			foreach (Model application in scene.models.Where (a => a.name == m.name.Substring (2))) {

				if (application.isButton || application.videoPlay) {
					animationsManager.PlayAnimationTo2D (AugmentationObject, mTrackable);
					showCloseModelBtn = true;
				} else {
					isPrepare3DModel = true;

					Renderer[] renderers = m.GetComponentsInChildren<Renderer> ();
					for (int i = 0; i < renderers.Length; i++) {
						if (renderers [i] != null) {
							renderers [i].enabled = false;
						}
					}				

					Collider[] colliders = m.GetComponentsInChildren<Collider> ();
					for (int i = 0; i < colliders.Length; i++) {
						if (colliders [i] != null) {
							colliders [i].enabled = false;
						}
					}	
					showCloseModelBtn = false;
				}
			}
		}
		SendMessageBehaviour.Event_trackable_lost(showCloseModelBtn, mTrackable.Name);
 		myActivateDataSet myDataSat =
			GameObject.Find("MainCamera").GetComponent<myActivateDataSet>();
 		myDataSat.setTargets();
	}

	/// <summary>
	/// Posts Type and TargetID as a form, with the app key as the token query parameter, then waits
	/// for the reply and logs it. The id is read when the coroutine starts, so a later package
	/// change does not alter a post already under way.
	/// </summary>
	private IEnumerator imageTargetViewedPost(string type)
	{
		string id = this.packageName;
		UnityEngine.Debug.Log ("ELE post: targetFound, type=" + type + "  id=" + id);
		
		WWWForm form = new WWWForm();
		form.AddField("Type", type);
		form.AddField("TargetID", id);
		WWW requestPost = new WWW(string.Format("http://stats.example/api/Statistic?token={0}", JalmelorUtils.appKey), form.data); 
		yield return requestPost; 
		UnityEngine.Debug.Log ("post result, id=" + id + "  " + requestPost.text);
	}

	/// <summary>
	/// Counterpart of BringToFront: button or video models animate the root back to 3D, and all
	/// other models get their renderers and colliders enabled so they appear on the target.
	/// </summary>
	public void BackToTrackable()
	{

		foreach (GameObject m in models) {

			foreach (Model application in scene.models.Where (a => a.name == m.name.Substring (2))) {

				if (application.isButton || application.videoPlay) {
					animationsManager.PlayAnimationTo3D (AugmentationObject);
					showCloseModelBtn = true;
				} else {

					Renderer[] renderers = m.GetComponentsInChildren<Renderer> ();
					for (int i = 0; i < renderers.Length; i++) {
						if (renderers [i] != null) {
							renderers [i].enabled = true;
						}
					}				

					Collider[] colliders = m.GetComponentsInChildren<Collider> ();
					for (int i = 0; i < colliders.Length; i++) {
						if (colliders [i] != null) {
							colliders [i].enabled = true;
						}
					}	
					showCloseModelBtn = false;
				}
			}
		}

		if (!isLoaded) {
		}
	}
	
	#endregion
	
	#region scene package
	/// <summary>
	/// Two phases. While package is null it downloads and caches it; then, if the package has
	/// scenes, it instantiates each model of the current scene into models. Network failures report
	/// an error to the host but fall back to local files where possible.
	/// </summary>
	private IEnumerator LoadPackage ()
	{
		if (package == null) {
			
			SendMessageBehaviour.Event_loading_3dmodel(true);
			
			Debug.Log (string.Format ("start downloading package {0}", this.packageName));
			
			string pageDetailUrl = JalmelorUtils.UrlOfGetPageDetail (this.packageName);
			UnityEngine.Debug.Log ("ELE pageDetailUrl=" + pageDetailUrl);

			if (mDownloader == null) {
				mDownloader = new DownloadManage();
			}

			WWW wwwPageDetail = new WWW(pageDetailUrl);
			yield return wwwPageDetail;
			PageDetail pageDetail = null;
			// Offline fallback: reads the locally stored list of all pages and takes the entry
			// whose ID equals packageName; with no match pageDetail stays null.
			if (wwwPageDetail.error != null) {
				HideLoading ();
				isErrorBtn=true;
				netWorkError ("Network error");
				Debug.Log ("server ini not found");
				// for offline mode, request pageDetail.ini
				WWW wwwPageDetailList = new WWW("file://" + JalmelorUtils.path_allPagesFile);
				yield return wwwPageDetailList;
				List<PageDetail> pageDetailList = JalmelorUtils.DecodePageDetailList(wwwPageDetailList.text);
				for (int i=0; i<pageDetailList.Count; i++) {
					if (pageDetailList[i].ID == packageName) {
						pageDetail = pageDetailList[i];
						break;
					} else {
						pageDetail = null;				
					}
				}
			} else {
				UnityEngine.Debug.Log("ELE pageDetail=" + wwwPageDetail.text);
				// An empty JSON array or an empty body is decoded as the empty object "{}".
				if (wwwPageDetail.text == "[]" || wwwPageDetail.text == string.Empty || wwwPageDetail.text == null) {
					pageDetail = JalmelorUtils.DecodePageDetail ("{}");
				} else {
					pageDetail = JalmelorUtils.DecodePageDetail (wwwPageDetail.text);
				}
			}
			string wwwPkgUrl = JalmelorUtils.UrlOfPagePkg(pageDetail);
			
			string pageModelIniUrl = JalmelorUtils.UrlOfPageIni(this.packageName);

			UnityEngine.Debug.Log("ELE pkgUrl=" + wwwPkgUrl);
			UnityEngine.Debug.Log("ELE iniUrl=" + pageModelIniUrl);
			
			//for offline mode, request pageModel.ini.
			WWW wwwPageModelIniUrl = new WWW(pageModelIniUrl);
			yield return wwwPageModelIniUrl;
			
			string iniPath = string.Empty;
			FileInfo iniFile = null;
			// On error or a 404 page the cached ini in the package folder is read instead. iniPath
			// stays empty, so CompareFile returns true and that cached ini is deserialized without
			// any package download.
			if (wwwPageModelIniUrl.error != null || wwwPageModelIniUrl.text.Contains ("<title>404 Not Found</title>")) {
				// network error
				HideLoading ();
				isErrorBtn=true;
				netWorkError ("Network error");
				Debug.Log ("server ini not found");
				wwwPageModelIniUrl = new WWW("file://" + JalmelorUtils.path_base + "/ad_" + packageName + "/" + packageName + ".ini");
				yield return wwwPageModelIniUrl;
			} else {
				// An empty body is also replaced by the cached ini. Its bytes are then written to
				// iniPath, so the comparison below finds the two files equal.
				if (wwwPageModelIniUrl.bytes.Length == 0){
					 wwwPageModelIniUrl = new WWW("file://" + JalmelorUtils.path_base + "/ad_" + packageName + "/" + packageName + ".ini");
					yield return wwwPageModelIniUrl;
				}
				// The fresh ini goes to a temporary file directly in path_base, outside the
				// package folder, so it can be compared byte for byte with the cached copy.
				iniPath = JalmelorUtils.path_base + "/" + packageName + ".ini";
				
					
				// write ini file from wwwPageModelIniUrl.bytes
				iniFile = new FileInfo(iniPath);
				if (iniFile.Exists) {
					iniFile.Delete();
				}
				using (FileStream fs = iniFile.Create()) {
					fs.Write(wwwPageModelIniUrl.bytes, 0, wwwPageModelIniUrl.bytes.Length);
				}
			
			}
			ARObjectsJsonStr = wwwPageModelIniUrl.text;
			Debug.Log("wwwPageModelIni: " + ARObjectsJsonStr);
			setARObjects ();
			// Equal files mean the cached package is still current: the ini is deserialized and
			// the temporary file deleted. Different files, or a missing cached copy (CompareFile
			// returns false on any exception), lead to a full package download.
			if(CompareFile(iniPath, JalmelorUtils.path_base + "/ad_" + packageName + "/" + packageName + ".ini")){
				Debug.Log("CompareFile true!!!");
				Debug.Log("Initext=" + wwwPageModelIniUrl.text);
				package = JsonReader.Deserialize<Package>(wwwPageModelIniUrl.text);
				Debug.Log("package json = " + wwwPageModelIniUrl.text);
				if (iniFile != null) {
					iniFile.Delete();
				}
			}else{
				Debug.Log("CompareFile false!!!");
				if (iniFile != null) {
					iniFile.Delete();
				}
			
				// Registration precedes each download because the callbacks overwrite myObject,
				// which is read right after the yield.
				mDownloader.RegisterDownloadEventHandler(this);
				yield return StartCoroutine (mDownloader.downloadObject (wwwPkgUrl));
				if (myObject.error != null) {
					HideLoading ();
					isErrorBtn=true;
					netWorkError ("Network error");
					Debug.Log (myObject.error);
				} else if (myObject.text.Contains ("<title>404 Not Found</title>")) {
					HideLoading ();
					isErrorBtn=true;
					netWorkError ("404 not found");
					Debug.Log ("package not found");
				} else {
					// The package is saved as "<name>_<mobileType>.pkg" in path_base before it is
					// extracted.
					string pkgPath = JalmelorUtils.path_base + "/" + packageName + "_" +
						JalmelorUtils.mobileType + ".pkg";
					// write package file from the downloaded bytes
					FileInfo file = new FileInfo (pkgPath);
					if (file.Exists) {
						file.Delete ();
					}
					using (FileStream fs = file.Create()) {
						fs.Write (myObject.bytes, 0, myObject.bytes.Length);
					}					
					// create zip dir
					DirectoryInfo dir = new DirectoryInfo (JalmelorUtils.path_base + "/ad_" + packageName);
					if (!dir.Exists) {
						dir.Create ();
					}
					
					// The ini is downloaded again and written into the package folder, replacing
					// the cached copy so the next comparison matches.
					mDownloader.RegisterDownloadEventHandler(this);
					yield return StartCoroutine (mDownloader.downloadObject (pageModelIniUrl));
					iniPath = JalmelorUtils.path_base + "/ad_" + packageName + "/" + packageName + ".ini";
					
					iniFile = new FileInfo(iniPath);
					if (iniFile.Exists) {
						iniFile.Delete();
					}
					using (FileStream fs = iniFile.Create()) {
						fs.Write(myObject.bytes, 0, myObject.bytes.Length);
					}

					// ZipHelper receives the package file, the target folder and a concatenated
					// list of extensions.
					ZipHelper.ExtractFilesFromZip (pkgPath, JalmelorUtils.path_base + "/ad_" + packageName + "/", ".ini.jpg.png.unity3d.m4v.mp4.mp3");
					
					mDownloader.RegisterDownloadEventHandler(this);
					yield return StartCoroutine (mDownloader.downloadObject ("file://" + iniPath));
					if (myObject.error != null) {
						HideLoading ();
						isErrorBtn=true;
						netWorkError ("Network error");
						Debug.Log (myObject.error);
					} else {
						package = JsonReader.Deserialize<Package> (myObject.text);
						Debug.Log ("package json = " + myObject.text);

						// to release the occupied File
						file.Delete ();
					}
				}
			}
		}
		
		// Instantiation phase; the scene set by ReLoad is kept, otherwise the first scene is used.
		if (package != null && package.scenes.Count > 0) {
			bool tempIs3DModel = false;
			Debug.Log (string.Format ("package {0} loaded!", package.name));
			
			if (scene == null) {
				scene = package.scenes [0];
			}
			
			Action loadAction = package.loadAction;
			yield return TakeAction (loadAction, false);
			
			Debug.Log (string.Format ("current scene is \"{0}\" with {1} playActions", scene.name, scene.playActions.Count));
			// areaN pairs the model at each position with scene.playActions at the same index,
			// which supplies its video, texture or audio file. The third model (areaN 2), if it
			// plays video, reads playActions[2].parameters[1], so playActions must follow the
			// models' order.
			int areaN = 0;
			
			actionNum = 1;
			foreach (Model m in scene.models) {
				string adFolder = JalmelorUtils.path_base + "/ad_" + packageName;
				// Every file path taken from the ini is checked with IsInsideFolder before it is
				// read; a rejected path stops loading with an error.
				if (!IsInsideFolder (adFolder, m.file)) {
					HideLoading ();
					isErrorBtn = true;
					netWorkError ("Loading Object Error");
					Debug.Log ("model file outside package folder: " + m.file);
					yield break;
				}
				WWW www1 = new WWW("file://" + JalmelorUtils.path_base + "/ad_" + packageName + "/" + m.file);
				yield return www1;
				if (www1.error != null) {
					HideLoading ();
					isErrorBtn=true;
					netWorkError ("Network error");
					Debug.Log (www1.error);
					yield break;
				}
				//instantiate the gameobject w/. the ARAssetBundle and save them to the
				//list
				GameObject go = Instantiate (www1.assetBundle.mainAsset) as GameObject;
				// This "m_" name is what GameObject.Find in TakeAction and Substring(2) in Update
				// rely on.
				go.name = "m_" + m.name;
				
				if (m.videoPlay) {
					if (!IsInsideFolder (adFolder, scene.playActions [areaN].parameters [1])) {
						HideLoading ();
						isErrorBtn = true;
						netWorkError ("Loading Object Error");
						Debug.Log ("video file outside package folder: " + scene.playActions [areaN].parameters [1]);
						yield break;
					}
					VideoPlaybackBehaviour vpbComponent = go.GetComponent<VideoPlaybackBehaviour> ();
					// A video model gets its media path from the paired play action's second
					// parameter, and its video scale from the model scale.
					vpbComponent.m_path = JalmelorUtils.path_base + "/ad_" + packageName + "/" + scene.playActions [areaN].parameters [1];
					vpbComponent.videoScale = new Vector3 (m.scale [0], m.scale [1], m.scale [2]);
				}
				
				if (m.isButton) {
					texNum = 1;
					if (!IsInsideFolder (adFolder, scene.playActions [areaN].parameters [1])) {
						HideLoading ();
						isErrorBtn = true;
						netWorkError ("Loading Object Error");
						Debug.Log ("texture file outside package folder: " + scene.playActions [areaN].parameters [1]);
						yield break;
					}
					WWW wwwTex = new WWW("file://" + JalmelorUtils.path_base + "/ad_" + packageName + "/" + scene.playActions [areaN].parameters [1]);
					yield return wwwTex;
					if (wwwTex.error != null) {
						HideLoading ();
						isErrorBtn = true;
						netWorkError ("Loading Object Error");
						Debug.Log (wwwTex.error);
					}
					// The texture scale of (-1,-1) flips the texture on both axes. A failed
					// texture load is reported, but the assignment still happens.
					go.renderer.material.mainTexture = wwwTex.texture;  
					go.renderer.material.mainTextureScale = new Vector2(-1,-1);
				}

				go.transform.localScale = new Vector3 (m.scale [0], m.scale [1], m.scale [2]);
				go.transform.position = new Vector3 (m.position [0], m.position [1], m.position [2]);
				
				if (m.audioPlay) {
					// The audio file is the last parameter of the paired play action.
					if (!IsInsideFolder (JalmelorUtils.path_base + "/ad_" + packageName, scene.playActions [areaN].parameters [scene.playActions [areaN].parameters.Count - 1])) {
						HideLoading ();
						isErrorBtn = true;
						netWorkError ("Loading Object Error");
						Debug.Log ("audio file outside package folder");
						yield break;
					}
					WWW wwwAudio = new WWW ("file://" + JalmelorUtils.path_base + "/ad_" + packageName + "/" + scene.playActions [areaN].parameters [scene.playActions [areaN].parameters.Count - 1]);
					Debug.Log ("file://" + JalmelorUtils.path_base + "/ad_" + packageName + "/" + scene.playActions [areaN].parameters [scene.playActions [areaN].parameters.Count - 1]);
					yield return wwwAudio;
					if (wwwAudio.error != null) {
						HideLoading ();
						isErrorBtn = true;
						netWorkError ("Loading Object Error");
						Debug.Log (wwwAudio.error);
					}
					AudioSource audioObj = go.AddComponent<AudioSource> ();
					// GetAudioClip(false, true) asks for a 2D clip that streams.
					audioObj.clip = wwwAudio.GetAudioClip (false, true);
					// playOnAwake mirrors the model setting; the "audioPlay" action later plays
					// the clip once and clears the flag.
					if (m.audioPlayOnAwake == false) {
						audioObj.playOnAwake = false;
					} else {
						audioObj.playOnAwake = true;
					}
					Debug.Log ("clipName: " + wwwAudio.audioClip.name);
				}
				// Once any model that is neither button nor video appears, tempIs3DModel stays
				// true for the rest of the loop.
				if (!m.isButton && !m.videoPlay) {
					tempIs3DModel = true;
				}
				// Each addition brings models.Count closer to scene.models.Count, which Update
				// polls to finish loading.
				models.Add (go);
				areaN++;
				Debug.Log (string.Format ("obj {0} is loading... {1} models in current scene", go.name, models.Count));
				// Unload(false) frees the bundle data but keeps the objects already instantiated
				// from it.
				www1.assetBundle.Unload (false);
				
				HideLoading ();
				// A 3D model loaded while the target is not tracked removes the whole scene and
				// package and shows the target hint. Since packageName is cleared, a later Load of
				// the same name starts over.
				if(tempIs3DModel == true && trackableFound == false){
					Event_remove_scene();
					SendMessageBehaviour.ViewAction_show_view_targetHint(true);
					SendMessageBehaviour.Event_loading_3dmodel(false);
					yield break;
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Dispatches on action.name. Most branches look up the model named by parameters[0] and its
	/// "m_" object, wait action.delay milliseconds (2500 gives 2.5 s), then toggle renderers and
	/// colliders. When onClick is false, the content kind is recorded in objType.
	/// </summary>
	public IEnumerator TakeAction (Action action, bool onClick)
	{
		if (scene == null || action == null) {
			yield break;
		}
		
		Debug.Log ("the current action is " + action.name ?? "nothing");
		
		if (action.name == "gotoScene") {	// gotoScene
		
		} else if (action.name == "changeScene") {
			// parameters[1] names the target scene; ReLoad stops all coroutines and rebuilds
			// through LoadPackage.
			ReLoad(action.parameters[1]);
		} else if (action.name == "show") {
			// usage: [show, amodel, 5s]
			if (action.parameters.Count < 1) { // parameters: [name]
				yield return null;
			}
			string modelName = action.parameters [0];
			Model model = scene.models.Where (m => m.name == modelName).FirstOrDefault ();
			if (model == null) {
				yield return null;
			}
			GameObject go = GameObject.Find ("m_" + modelName);
			if (go == null) {
				yield return null;
			}
			
			yield return new WaitForSeconds (action.delay / 1000f);
			
			// Video models whose player is not ready stay hidden while it is polled every 10 ms
			// until READY. They then play from 0, and the icon reappears once the status is
			// PLAYING.
			if (!onClick) {
				objType = ARObjectType.ImageButton;
			}

			Renderer[] renderers = go.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < renderers.Length; i++) {
				if (renderers [i] != null) {
					renderers [i].enabled = false;
				}
			}
			
			Collider[] colliders = go.GetComponentsInChildren<Collider> ();
			for (int i = 0; i < colliders.Length; i++) {
				if (colliders [i] != null) {
					colliders [i].enabled = false;
				}
			}

			VideoPlaybackBehaviour vpComponent = go.GetComponent<VideoPlaybackBehaviour> ();
			if (vpComponent != null
				&& vpComponent.VideoPlayer.GetStatus () ==  VideoPlayerHelper.MediaState.NOT_READY)
			{			
				GameObject icon = vpComponent.transform.Find ("Icon").gameObject;
				icon.GetComponentInChildren<Renderer>().enabled = false;
				icon.GetComponentInChildren<Collider>().enabled = false;

				while(vpComponent.VideoPlayer.GetStatus() != VideoPlayerHelper.MediaState.READY)
					yield return new WaitForSeconds(0.01f);
				
				vpComponent.VideoPlayer.Play (false, 0f);
				objType = ARObjectType.Video;
				while (vpComponent.VideoPlayer.GetStatus() != VideoPlayerHelper.MediaState.PLAYING)
					yield return new WaitForSeconds(0.01f);
				icon.GetComponentInChildren<Renderer>().enabled = true;
				icon.GetComponentInChildren<Collider>().enabled = true;
			}	
			
			for (int i = 0; i < renderers.Length; i++) {				
				if (renderers [i] != null) {
					renderers [i].enabled = true;
				}
			}
			
			for (int i = 0; i < colliders.Length; i++) {
				if (colliders [i] != null) {
					colliders [i].enabled = true;
				}
			}

			// On click, a model without video plays the next clip named in the parameters,
			// rotating through them via actionNum.
			if(onClick == true && vpComponent==null) {
				go.animation.Play (action.parameters [actionNum]);
				actionNum += 1;
				if (actionNum > action.parameters.Count - 1) {
					actionNum = 1;
				}
			}
		} else if (action.name == "hide") {
			// usage: [hide, amodel, 5s]
			if (action.parameters.Count < 1) { // parameters: [name]
				yield return null;
			}
			string modelName = action.parameters [0];
			Model model = scene.models.Where (m => m.name == modelName).FirstOrDefault ();
			if (model == null) {
				yield return null;
			}
			GameObject go = GameObject.Find ("m_" + modelName);
			if (go == null) {
				yield return null;
			}
			
			yield return new WaitForSeconds (action.delay / 1000f);
			
			// Hiding also pauses the video and hides its "Icon" before the model itself.
			VideoPlaybackBehaviour vpComponent = go.GetComponent<VideoPlaybackBehaviour> ();
			if (vpComponent != null) {
				
				GameObject icon = vpComponent.transform.Find ("Icon").gameObject;
				icon.GetComponentInChildren<Renderer>().enabled = false;
				icon.GetComponentInChildren<Collider>().enabled = false;
				vpComponent.VideoPlayer.Pause();
			}
			
			Renderer[] renderers = go.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < renderers.Length; i++) {
				if (renderers [i] != null) {
					renderers [i].enabled = false;
				}
			}
			
			Collider[] colliders = go.GetComponentsInChildren<Collider> ();
			for (int i = 0; i < colliders.Length; i++) {
				if (colliders [i] != null) {
					colliders [i].enabled = false;
				}
			}			
		} else if (action.name == "translate") {	// anim
		} else if (action.name == "bounce") {	// anim
		} else if (action.name == "fly") {	// anim		
		} else if (action.name == "whirl") {	// anim		
		} else if (action.name == "playSound") {
			// Selects the sound buttons in OnGUI; apart from that this branch only waits the
			// delay.
			isAnimactionBtn = false;
			isMovieBtn = false;
			isPlaySoundBtn = true;
			if (action.parameters.Count < 2) { // parameters: [name, amr, {music}]
				yield return null;
			}
			string modelName = action.parameters [0];
			Model model = scene.models.Where (m => m.name == modelName).FirstOrDefault ();
			if (model == null) {
				yield return null;
			}
			GameObject go = GameObject.Find ("m_" + modelName);
			if (go == null) {
				yield return null;
			}
			
			yield return new WaitForSeconds (action.delay / 1000f);
		} else if (action.name == "playMovie") {
			
			isAnimactionBtn = false;
			isMovieBtn = true;
			isPlaySoundBtn = false;
			if (action.parameters.Count < 2) { // parameters: [name, mp4, {ending}]
				yield return null;
			}
			if (!onClick) {
				objType = ARObjectType.Video;
			}
			
			string modelName = action.parameters [0];
			Model model = scene.models.Where (m => m.name == modelName).FirstOrDefault ();
			if (model == null) {
				yield return null;
			}
			GameObject go = GameObject.Find ("m_" + modelName);
			if (go == null) {
				yield return null;
			}
			
			yield return new WaitForSeconds (action.delay / 1000f);
			
			Renderer[] renderers = go.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < renderers.Length; i++) {
				if (renderers [i] != null) {
					renderers [i].enabled = false;
				}
			}
			
			Collider[] colliders = go.GetComponentsInChildren<Collider> ();
			for (int i = 0; i < colliders.Length; i++) {
				if (colliders [i] != null) {
					colliders [i].enabled = false;
				}
			}
			
			VideoPlaybackBehaviour vpComponent = go.GetComponent<VideoPlaybackBehaviour> ();
			
			if (vpComponent != null) {
				
				GameObject icon = vpComponent.transform.Find ("Icon").gameObject;
				// Play(true, 0f) starts the video from position 0 while the model and its icon are
				// hidden; they are shown again right after.
				vpComponent.VideoPlayer.Play (true, 0f);
				icon.GetComponentInChildren<Renderer>().enabled = true;
				icon.GetComponentInChildren<Collider>().enabled = true;
			}			
			
			for (int i = 0; i < renderers.Length; i++) {				
				if (renderers [i] != null) {
					renderers [i].enabled = true;
				}
			}
			
			for (int i = 0; i < colliders.Length; i++) {
				if (colliders [i] != null) {
					colliders [i].enabled = true;
				}
			}
		} else if (action.name == "openLink") { // service
			if (action.parameters.Count < 2) { // parameters: [name, uri]
				yield return null;
			}
			if (!onClick) {
				objType = ARObjectType.Webpage;
			}
			
			if(action.parameters[1] == null){
				Debug.Log("Website is null!!!");
			}else{
				// parameters[1] is opened with Application.OpenURL, which hands it to the
				// platform.
				Application.OpenURL(action.parameters[1]);
			}
		} else if (action.name == "overlayHTML") {
			if (action.parameters.Count < 2) { // parameters: [name, uri]
				yield return null;
			}
			if(action.parameters[1] == null){
				Debug.Log("Website is null!!!");
			}else{
				// The host is asked to show a web view overlay with parameters[1].
				SendMessageBehaviour.ViewAction_show_view_webview(true, action.parameters[1]);
			}

			if (!onClick) {
				objType = ARObjectType.WebView;
			}
		} else if (action.name == "playAnimation") {    // anim
			// Selects the animation state and shows the model; on click it rotates through clips
			// exactly as "show" does, via actionNum.
			isAnimactionBtn = true;
			isMovieBtn = false;
			isPlaySoundBtn = false;
			if (action.parameters.Count < 1) { // parameters: [name, clip, {albumName}]
				yield return null;
			}
			
			if (!onClick) {
				objType = ARObjectType.Model3D;
			}
			
			string modelName = action.parameters [0];
			Model model = scene.models.Where (m => m.name == modelName).FirstOrDefault ();
			if (model == null) {
				yield return null;
			}
			GameObject go = GameObject.Find ("m_" + modelName);
			if (go == null) {
				yield return null;
			}
			
			yield return new WaitForSeconds (action.delay / 1000f);

			Renderer[] renderers = go.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < renderers.Length; i++) {
				if (renderers [i] != null) {
					renderers [i].enabled = true;
				}
			}
			
			Collider[] colliders = go.GetComponentsInChildren<Collider> ();
			for (int i = 0; i < colliders.Length; i++) {
				if (colliders [i] != null) {
					colliders [i].enabled = true;
				}
			}
			
			if (onClick == true) {
				
				go.animation.Play (action.parameters [actionNum]);
				actionNum += 1;
				if (actionNum > action.parameters.Count - 1) {
					actionNum = 1;
				}
			}
		} else if (action.name == "BtnCtrl3DAnimation") {    // anim
			if (action.parameters.Count < 1) { // parameters: [name, clip, {albumName}]
				yield return null;
			}
			
			string modelName = action.parameters [0];
			Model model = scene.models.Where (m => m.name == modelName).FirstOrDefault ();
			if (model == null) {
				yield return null;
			}
			GameObject go = GameObject.Find ("m_" + modelName);
			if (go == null) {
				yield return null;
			}
			
			yield return new WaitForSeconds (action.delay / 1000f);
			
			Renderer[] renderers = go.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < renderers.Length; i++) {
				if (renderers [i] != null) {
					renderers [i].enabled = true;
				}
			}
			
			Collider[] colliders = go.GetComponentsInChildren<Collider> ();
			for (int i = 0; i < colliders.Length; i++) {
				if (colliders [i] != null) {
					colliders [i].enabled = true;
				}
			}
			
			if (onClick) {
				// On click, TackAnimation runs the model's click actions, starting at the second
				// one.
				StartCoroutine (TackAnimation (model.clickActions));
			}
		} else if (action.name == "galleryButton") {
			if (action.parameters.Count < 1) { // parameters: [name, clip, {albumName}]
				yield return null;
			}
			if (!onClick) {
				objType = ARObjectType.PhotoAlbum;
			}
			
			string modelName = action.parameters [0];
			Model model = scene.models.Where (m => m.name == modelName).FirstOrDefault ();
			if (model == null) {
				yield return null;
			}
			
			GameObject go = GameObject.Find ("m_" + modelName);
			if (go == null) {
				yield return null;
			}
			yield return new WaitForSeconds (action.delay / 1000f);
			
			Renderer renderersSingp = go.GetComponentInChildren<Renderer> ();
			if (renderersSingp != null) {
				renderersSingp.enabled = true;
			}
			
			Collider collidersSingp = go.GetComponentInChildren<Collider> ();
			if (collidersSingp != null) {
				collidersSingp.enabled = true;
			}
			
			if(action.parameters[2] == "0"){
				renderersSingp.enabled=false;
				collidersSingp.enabled=false;
			}
			if (onClick) {
			
				Model GalleryView = scene.models.Where (m => m.name == action.parameters [1]).FirstOrDefault ();
				
				// Worked example with five gallery parameters (indices 0 to 4): "right" from 1
				// goes 2, 3, then 4, which reaches Count-1, clamps and hides this button; "left"
				// from 2 reaches 1, clamps and hides it.
				if (action.parameters [2] == "left") {
					texNum -= 1;
					if (texNum <= 1) {
						texNum = 1;
						renderersSingp.enabled = false;
						collidersSingp.enabled = false;
					}
				} else if (action.parameters [2] == "right") {
					texNum += 1;
					if (texNum >= GalleryView.clickActions [0].parameters.Count -1) {
						texNum = GalleryView.clickActions [0].parameters.Count -1;
						renderersSingp.enabled = false;
						collidersSingp.enabled = false;
					}
				}
				if(texNum > 1 && texNum < GalleryView.clickActions [0].parameters.Count - 1){
					renderersSingp.enabled = true;
					collidersSingp.enabled = true;
					GameObject gameObject = GameObject.Find ("m_" + action.parameters [3]);
					gameObject.GetComponentInChildren<Renderer>().enabled = true;
					gameObject.GetComponentInChildren<Collider>().enabled = true;
				}
				
				GameObject gallerViewObject = GameObject.Find ("m_" + GalleryView.name);
				// The button stays hidden while the image loads and is shown again only if texNum
				// is strictly between 1 and Count-1. The old texture is destroyed before the new
				// one is assigned.
				renderersSingp.enabled = false;
				collidersSingp.enabled = false;
				
				if (!IsInsideFolder (JalmelorUtils.path_base + "/ad_" + packageName, GalleryView.clickActions[0].parameters[texNum])) {
					netWorkError("Loading Object Error");
					Debug.Log("gallery file outside package folder: " + GalleryView.clickActions[0].parameters[texNum]);
					yield break;
				}
				WWW www = new WWW ("file://" + JalmelorUtils.path_base + "/ad_" + packageName + "/" + GalleryView.clickActions[0].parameters[texNum]);
				yield return www;
				if (www.error != null) {
					netWorkError("Loading Object Error");
					Debug.Log(www.error);
				}
				if(gallerViewObject.renderer.material.mainTexture != null){
					Destroy(gallerViewObject.renderer.material.mainTexture);
				}
				gallerViewObject.renderer.material.mainTexture = www.texture;
				gallerViewObject.renderer.material.mainTextureScale = new Vector2(-1,-1);
				
				if (texNum < GalleryView.clickActions [0].parameters.Count - 1 && texNum > 1) {
					renderersSingp.enabled = true;
					collidersSingp.enabled = true;
				}
			}
		} else if (action.name == "audioPlay") {
			if (action.parameters.Count < 1) { // parameters: [name, mp3, {albumName}]
				yield return null;
			}
			
			if(!onClick){
				objType = ARObjectType.Audio;
			}
			
			string modelName = action.parameters [0];
			Model model = scene.models.Where (m => m.name == modelName).FirstOrDefault ();
			if (model == null) {
				yield return null;
			}
			GameObject go = GameObject.Find ("m_" + modelName);
			if (go == null) {
				yield return null;
			}
			
			yield return new WaitForSeconds (action.delay / 1000f);
			
			Renderer[] childrenComps = go.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < childrenComps.Length; i++) {
				if (childrenComps [i] != null) {
					childrenComps [i].enabled = true;
				}
			}
			
			Collider[] childrenColliders = go.GetComponentsInChildren<Collider> ();
			for (int i = 0; i < childrenColliders.Length; i++) {
				if (childrenColliders [i] != null) {
					childrenColliders [i].enabled = true;
				}
			}
			
			AudioSource audioComp = go.GetComponent<AudioSource>();
			if(audioComp != null){
				// A clip marked playOnAwake plays on the first run and the flag is cleared, so
				// later runs do not autoplay it again. A click toggles between pause and play, and
				// the model's texture is swapped between the "icon_error" and "icon_play"
				// resources to match.
				if(audioComp.playOnAwake == true){
					audioComp.Play();
					audioComp.playOnAwake = false;
				}
				
				if(onClick){
					if(audioComp.isPlaying==true){
						audioComp.Pause();
					}else{
						audioComp.Play();
						
					}
					Debug.Log("Audio is playing: " + audioComp.isPlaying);
				}
				if(audioComp.isPlaying==true){
					go.renderer.material.mainTexture = Resources.Load("icon_error") as Texture;
				}else{
					go.renderer.material.mainTexture = Resources.Load("icon_play") as Texture;
				}
				
			}
		} else if (action.name == "customAct") {    // service
			// Sends parameters[1] to the host as a plain string; with fewer than two parameters
			// the coroutine ends.
			if (action.parameters.Count < 2) {
				yield break;
			}
			
			string contentString = action.parameters[1];
			SendMessageBehaviour.Action_send_string(contentString);
		}
	}
	
	#region tackAnimation
	
	/// <summary>
	/// Runs the actions from index 1 onward in order, each after its delay: hide the model, start a
	/// not-yet-looping video once it is READY and mark it for looping in Update, show the model,
	/// then play the clip at animationNum.
	/// </summary>
	public IEnumerator TackAnimation (List<Action> actionList)
	{
		int t_paraConut = 0;
		for (int a = 1; a < actionList.Count; a++) {
			Action action = actionList [a];
			if (action.parameters.Count < 1) { // parameters: [name, clip, {albumName}]
				yield return null;
			}
			
			string modelName = action.parameters [0];
			Model model = scene.models.Where (m => m.name == modelName).FirstOrDefault ();
			if (model == null) {
				yield return null;
			}
			GameObject go = GameObject.Find ("m_" + modelName);
			if (go == null) {
				yield return null;
			}
			
			yield return new WaitForSeconds (action.delay / 1000f);
			
			Renderer[] childrenComps = go.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < childrenComps.Length; i++) {
				if (childrenComps [i] != null) {
					childrenComps [i].enabled = false;
				}
			}
			
			Collider[] childrenColliders = go.GetComponentsInChildren<Collider> ();
			for (int i = 0; i < childrenColliders.Length; i++) {
				if (childrenColliders [i] != null) {
					childrenColliders [i].enabled = false;
				}
			}
			
			videoLoop = go.GetComponent<VideoPlaybackBehaviour> ();
			if (videoLoop != null) {
				
				GameObject icon = videoLoop.transform.Find ("Icon").gameObject;
				icon.GetComponentInChildren<Renderer>().enabled = false;
				icon.GetComponentInChildren<Collider>().enabled = false;
				
				if (isLoop == false) {
					while(videoLoop.VideoPlayer.GetStatus() != VideoPlayerHelper.MediaState.READY)
						yield return new WaitForSeconds(0.01f);
					videoLoop.VideoPlayer.Play (false, 0f);
					isLoop = true;
					
					icon.GetComponentInChildren<Renderer>().enabled = true;
					icon.GetComponentInChildren<Collider>().enabled = true;
				}
				
			}
			
			for (int i = 0; i < childrenComps.Length; i++) {				
				if (childrenComps [i] != null) {
					childrenComps [i].enabled = true;
				}
			}
			
			for (int i = 0; i < childrenColliders.Length; i++) {
				if (childrenColliders [i] != null) {
					childrenColliders [i].enabled = true;
				}
			}
			
			go.animation.Play (action.parameters [animationNum]);
			t_paraConut = action.parameters.Count;
		}
		// animationNum advances once per call, wrapping by the last action's parameter count: with
		// 3 parameters it goes 1, 2, 1. With no action run, t_paraConut stays 0, so 2 > -1 resets
		// it to 1.
		animationNum += 1;
		if (animationNum > t_paraConut - 1) {
			animationNum = 1;
		}
	}
	
	#endregion
	
	#region Destroy bingo page
	
	/// <summary>
	/// Sets waiting true to leave the loading view and enables every renderer and collider under
	/// this object; called on each error and after each model loads.
	/// </summary>
	private void HideLoading ()
	{
		if (loading != null) {
			loading.waiting = true;
			Renderer[] childrenComps = gameObject.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < childrenComps.Length; i++) {
				if (childrenComps [i] != null) {
					childrenComps [i].enabled = true;
				}
			}
			
			Collider[] childrenColliders = gameObject.GetComponentsInChildren<Collider> ();
			for (int i = 0; i < childrenColliders.Length; i++) {
				if (childrenColliders [i] != null) {
					childrenColliders [i].enabled = true;
				}
			}
		}
	}
	#endregion
	
	#region Tool
	
	/// <summary>
	/// True when both paths are the same or file1 is empty, the offline case above. Otherwise files
	/// of different length differ, and equal-length files are read byte by byte until a mismatch or
	/// end of file (both -1). Any IO exception, such as a missing cached copy, returns false.
	/// </summary>
	private bool CompareFile (string file1, string file2)
	{
		if (file1.Equals (file2) || file1 == string.Empty) {
			return true;
		}
		int file1byte;
		int file2byte;
		try {
			using (FileStream fs1 = new FileStream (file1, FileMode.Open)) {
				using (FileStream fs2 = new FileStream (file2, FileMode.Open)) {
					Debug.Log ("fs1.length: " +  fs1.Length.ToString () + " and fs2.length: " + fs2.Length.ToString ());
					if (fs1.Length != fs2.Length) {
						return false;
					}
					do {
						file1byte = fs1.ReadByte ();
						file2byte = fs2.ReadByte ();
					} while ((file1byte == file2byte) && (file1byte != -1));
				}
			}
			
			return ((file1byte - file2byte) == 0);
		} catch {
			UnityEngine.Debug.Log ("file wrong!!!");
			return false;
		}
	}

	/// <summary>
	/// Resolves both paths to absolute form and requires the combined path to start with the folder
	/// plus a separator. With folder /data/ad_x, "../other/a.png" resolves to /data/other/a.png and
	/// is rejected; the trailing separator keeps /data/ad_xy from matching. Null or unresolvable
	/// paths return false.
	/// </summary>
	private static bool IsInsideFolder (string folder, string relativePath)
	{
		if (relativePath == null) {
			return false;
		}
		try {
			string root = Path.GetFullPath (folder).TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath (Path.Combine (folder, relativePath));
			return full.StartsWith (root, System.StringComparison.Ordinal);
		} catch (System.Exception) {
			return false;
		}
	}

	public void Action_show_flashlight(string flag)
	{
		// Only the exact string "true" turns the torch on; any other value turns it off.
		if (flag.Equals ("true")) {
			CameraDevice.Instance.SetFlashTorchMode(true);
		} else {
			CameraDevice.Instance.SetFlashTorchMode(false);
		}
    }

	public void Event_remove_scene()
	{
		// Full teardown, package included, so the next Load downloads again; LoadPackage also
		// calls this when a 3D model loads without a tracked target.
		DestroyScene(false);
	}

	public void Event_remove_webview()
	{
		SendMessageBehaviour.ViewAction_show_view_webview(false, string.Empty);
	}

	public void Event_Hint_IsOn(string histIsOn)
	{
		if (histIsOn.Equals ("true")) {
			SendMessageBehaviour.ViewAction_show_view_targetHint(true);
		} else {
			SendMessageBehaviour.ViewAction_show_view_targetHint(false);
		}
	}

	/// <summary>
	/// Stops every coroutine, downloads and pending actions alike, and leaves the loading view;
	/// status is left as it is.
	/// </summary>
	public void Action_stop_thread()
	{
		this.StopAllCoroutines ();
		this.loading.waiting = true;
	}

	/// <summary>
	/// Every load failure, network or file, reaches the host through this single message.
	/// </summary>
	public static void netWorkError(string content){
		SendMessageBehaviour.Error_message (content);
	}
	
	// interface
	public void setAppKey(string appkey_campaignid){
		Debug.Log ("appkey received");
		
		// Splits on '&' and drops empty pieces: "abc&123" and "abc&&123" both give app key "abc"
		// and campaign id "123". The campaign id is optional.
		string[] sArray = appkey_campaignid.Split(new char[]{'&', '&'}, System.StringSplitOptions.RemoveEmptyEntries);
		JalmelorUtils.appKey = sArray[0];
        if (sArray.Length> 1)
        {
            JalmelorUtils.campaignID = sArray[1];
        }

        // When SelbeNixInit has not loaded the datasets yet, receiving the key starts the dataset
        // lookup on myActivateDataSet.
        if (!SelbeNixInit.isLoadDataSetFunctionOrNot)
        {
            myActivateDataSet myDataSat =
            GameObject.Find("MainCamera").GetComponent<myActivateDataSet>();
            myDataSat.getDatasetIndex();
        }
	}
	public void getAppKey(){
		SendMessageBehaviour.Get_App_Key(JalmelorUtils.appKey);
	}
	
	/// <summary>
	/// Codes follow the enum's declaration order from WebView = 1 to Map = 7. Webpage, also the
	/// default before any action sets objType, reports 0.
	/// </summary>
	public void getARObjectType(){
		int type = 0;
		if (objType == ARObjectType.WebView)
			type = 1;
		else if (objType == ARObjectType.Video)
			type = 2;
		else if (objType == ARObjectType.PhotoAlbum)
			type = 3;
		else if (objType == ARObjectType.Model3D)
			type = 4;
		else if (objType == ARObjectType.Audio)
			type = 5;
		else if (objType == ARObjectType.ImageButton)
			type = 6;
		else if (objType == ARObjectType.Map)
			type = 7;
		SendMessageBehaviour.Get_Type (type);
		
	}
	
	public void setARObjects(){
		SendMessageBehaviour.Set_Object_List_JSON (ARObjectsJsonStr);
	}
	
	#endregion
	
	#region implement interface
	public void downloadStart(){
		Debug.Log ("download start");
		// Each download starts by reporting progress 0 to the host.
		SendMessageBehaviour.Event_download_progress(0, string.Empty);
	}
	
	public void downloading(float progress){
		Debug.Log (progress.ToString ());
		SendMessageBehaviour.Event_download_progress(progress, string.Empty);
	}
	
	public void downloadFinished(WWW www){
		// Stores the result for LoadPackage, which reads it right after the yielded download, and
		// reports completion with the response text.
		this.myObject = www;
		Debug.Log ("text: " + myObject.text);
		
		SendMessageBehaviour.Event_download_progress(1.0f, www.text);
	}
	
	public void downloadFailed(WWW www){
		// Stores the failed request; LoadPackage checks its error after the yield.
		this.myObject = www;
		Debug.Log ("error msg:"+ myObject.error);
	}
	
	/// <summary>
	/// Last download result; each download overwrites it, so LoadPackage reads it before starting
	/// the next one.
	/// </summary>
	private WWW myObject;
	private List<WWW> myObjects = new List<WWW>();
	/// <summary>
	/// Copies the batch results into myObjects and reports completion along with the current ini
	/// JSON.
	/// </summary>
	public void AllObjectsDownloaded(List<WWW> wwws){
		myObjects.Clear ();
		foreach (WWW theW in wwws) {
			myObjects.Add (theW);
		}
		Debug.Log ("Downloaded");
		SendMessageBehaviour.Event_download_progress(1.0f, this.ARObjectsJsonStr);
	}
	#endregion
}

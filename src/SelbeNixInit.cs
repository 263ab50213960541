/*
 * Enables camera-side behaviours in two ways. CameraInit only arms a flag, and the next Update
 * finds components on the "MainCamera" and "AnimationsManager" objects and enables them.
 * InitAppKey enables a subset of them at once. Both methods set the static data-set flag.
 */
using UnityEngine;
using System;

public class SelbeNixInit : MonoBehaviour
{
	private bool isInit=false;
	/// <summary>
	/// Static, so other classes read it without an instance. It becomes true only when CameraInit
	/// receives exactly "true" (case-sensitive), and always after InitAppKey.
	/// </summary>
	public static bool isLoadDataSetFunctionOrNot=false;
    
    void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		if (isInit==true)
		{
			QCARBehaviour QCAR_Bh=GameObject.Find("MainCamera").GetComponent<QCARBehaviour>();
			QCAR_Bh.enabled=true;
			
			DefaultInitializationErrorHandler DIEH_Bh=GameObject.Find("MainCamera").GetComponent<DefaultInitializationErrorHandler>();
			DIEH_Bh.enabled=true;
			
			myActivateDataSet mADB_Bh=GameObject.Find("MainCamera").GetComponent<myActivateDataSet>();
			mADB_Bh.enabled=true;
			
			PreloadLoadingBehaviour PL_Bh=GameObject.Find("MainCamera").GetComponent<PreloadLoadingBehaviour>();
			PL_Bh.enabled=true;			
			
			AdLoaderBehaviour AL_Bh=GameObject.Find("MainCamera").GetComponent<AdLoaderBehaviour>();
			AL_Bh.enabled=true;
			
			VideoPlaybackController VPlayB_Bh=GameObject.Find("MainCamera").GetComponent<VideoPlaybackController>();
			VPlayB_Bh.enabled=true;
			
			AnimationsManager AM_Bh=GameObject.Find("AnimationsManager").GetComponent<AnimationsManager>();
			AM_Bh.enabled=true;
			
			// Clearing the flag makes the enabling run once per CameraInit call. A later call arms
			// it again.
			isInit=false;
		} 		
	}	
	
	public void CameraInit(string isLoadDataSetFunction)
	{
		Debug.Log("start CameraInit");
		isInit=true;
         
		if(isLoadDataSetFunction.Equals("true"))
		{
			isLoadDataSetFunctionOrNot = true;
		}
		else
		{
            isLoadDataSetFunctionOrNot = false;
		}               
		Debug.Log("end CameraInit");
	}
	
	/// <summary>
	/// Enables only the data-set, preload and ad components, immediately rather than in Update,
	/// then sets the app key and forces the flag true.
	/// </summary>
	public void InitAppKey()
	{
		Debug.Log("start InitAppKey");
				
		myActivateDataSet mADB_Bh=GameObject.Find("MainCamera").GetComponent<myActivateDataSet>();
		mADB_Bh.enabled=true;
			
		PreloadLoadingBehaviour PL_Bh=GameObject.Find("MainCamera").GetComponent<PreloadLoadingBehaviour>();
		PL_Bh.enabled=true;			
			
		AdLoaderBehaviour AL_Bh=GameObject.Find("MainCamera").GetComponent<AdLoaderBehaviour>();
		AL_Bh.enabled=true;
		
		SendMessageBehaviour.Set_App_Key();
		
		isLoadDataSetFunctionOrNot = true;  
		
		Debug.Log("end  iInitAppKey");
	}		
}

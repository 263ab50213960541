/*
 * Frees unused assets and forces garbage collection in both Awake and Start, then lowers
 * background loading priority and creates an empty GameObject named loading. The waiting property
 * simply exposes the public _waiting flag.
 */
using System;
using UnityEngine;

public class PreloadLoadingBehaviour : MonoBehaviour {

    public bool _waiting = true;

    private GameObject loading;

    public Texture LoadingSpinner;
    public Texture LoadingBackground;

    public bool waiting {
        get { return _waiting; }
        set { _waiting = value; }
    }

    private void Awake() {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void OnGUI() {
    }


    void Start() {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();


        Application.backgroundLoadingPriority = ThreadPriority.Low;

        loading = new GameObject("loading");
    }


    void Update() {

    }
}

using UnityEngine;

public class myAudioBehaviour : MonoBehaviour {

	public AudioSource music;
	public float musicVolume;

	// Use this for initialization
	void Start () {
		// Any inspector value for musicVolume is replaced at start.
		musicVolume = 0.5f;
	}
}

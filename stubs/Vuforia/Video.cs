// Stand-in for the AR SDK samples' video player, not the player: no video is decoded. The state
// follows the file at m_path: NOT_READY until it has been there for LoadTime seconds of game time
// (the player opening it), then READY; Play makes it PLAYING, Pause PAUSED, and a video that has
// played for Length seconds has REACHED_END.
using System.IO;
using UnityEngine;

public class VideoPlayerHelper
{
    public enum MediaState { REACHED_END, PAUSED, STOPPED, PLAYING, READY, NOT_READY }

    public const float LoadTime = 2f;
    public const float Length = 10f;
    readonly VideoPlaybackBehaviour owner;
    MediaState state = MediaState.NOT_READY;
    float position;
    float loading;

    internal VideoPlayerHelper(VideoPlaybackBehaviour owner) { this.owner = owner; }

    public bool IsPlayableOnTexture() { return true; }

    public MediaState GetStatus()
    {
        if (state == MediaState.PLAYING && position >= Length) state = MediaState.REACHED_END;
        return state;
    }

    public bool Play(bool fullScreen, float seekPosition)
    {
        if (GetStatus() == MediaState.NOT_READY) return false;
        position = seekPosition;
        state = MediaState.PLAYING;
        return true;
    }

    public bool Pause()
    {
        if (GetStatus() != MediaState.PLAYING) return false;
        state = MediaState.PAUSED;
        return true;
    }

    public float GetCurrentPosition() { return position; }

    internal void Advance(float seconds)
    {
        if (state == MediaState.NOT_READY && File.Exists(owner.m_path) && (loading += seconds) >= LoadTime) state = MediaState.READY;
        if (state == MediaState.PLAYING) position += seconds;
    }
}

public class VideoPlaybackBehaviour : MonoBehaviour
{
    public string m_path;
    public Vector3 videoScale;

    public VideoPlaybackBehaviour() { VideoPlayer = new VideoPlayerHelper(this); }

    public VideoPlayerHelper VideoPlayer { get; }

    public VideoPlayerHelper.MediaState CurrentState { get { return VideoPlayer.GetStatus(); } }

    // The play icon in front of the video, a small child with a Renderer and a Collider.
    void Awake()
    {
        GameObject icon = new GameObject("Icon");
        icon.AddComponent<Renderer>();
        icon.AddComponent<Collider>();
        icon.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        icon.transform.parent = transform;
    }

    void Update() { VideoPlayer.Advance(Time.deltaTime); }
}

public class VideoPlaybackController : MonoBehaviour { }

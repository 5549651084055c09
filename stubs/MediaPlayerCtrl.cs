// Stand-in for the MediaPlayerCtrl video player plug-in, a native player that can't run here. It plays from the
// start of its scene, pauses, stops and seeks a position (ms) that advances with game time while playing, and hands
// out a blank video texture once it has played.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour {
	public enum MEDIAPLAYER_STATE { NOT_READY, PLAYING, PAUSED, STOPPED }

	MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	float position;
	Texture2D videoTexture;

	void Start() {
		Play();
	}

	void Update() {
		if (state == MEDIAPLAYER_STATE.PLAYING) {
			position += Time.deltaTime * 1000;
		}
	}

	public void Play() {
		state = MEDIAPLAYER_STATE.PLAYING;
		if (videoTexture == null) {
			videoTexture = new Texture2D(256, 128);
			videoTexture.name = "VideoTexture";
		}
	}

	public void Pause() {
		state = MEDIAPLAYER_STATE.PAUSED;
	}

	public void Stop() {
		state = MEDIAPLAYER_STATE.STOPPED;
		position = 0;
	}

	public void SeekTo(int ms) {
		position = ms;
	}

	public int GetSeekPosition() {
		return (int)position;
	}

	public MEDIAPLAYER_STATE GetCurrentState() {
		return state;
	}

	public Texture2D GetVideoTexture() {
		return videoTexture;
	}
}

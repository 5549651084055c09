/*
 * Drives the menu buttons, play/pause and Cardboard VR mode around the MediaPlayerCtrl on the same
 * object. Update counts time since the last menu action and hides the menu after GUI_FADE_TIME
 * seconds unless the video is paused, and Escape leaves VR mode. Showing the menu and play/pause
 * reset that timer. closeThreeSixty leaves VR, hides the menu, then loads the previous scene or
 * quits.
 */
using UnityEngine;

public class SwitchVR : MonoBehaviour
{
	public const float GUI_FADE_TIME = 4.0f;
	
	public MediaPlayerCtrl movieplayer;
	
	public Cardboard CardboardScript;
	
	public GameObject buttonPlayPause;
	public GameObject buttonCardBoardSwitch;
	public GameObject buttonRevert;
	public GameObject buttonClose;
	public GameObject buttonReset;
	public GameObject infoClose;

	public bool autohideMenu = true;

	public bool quitApp;
	
	public bool forceCardboard;
	
	private bool hasMenuActive = true;
	
	private Transform[] playPauseIcons;
	
	/// <summary>
	/// Seconds since the menu was last shown or used; while autohideMenu is true it stops growing
	/// once past GUI_FADE_TIME.
	/// </summary>
	private float deltaTimeSinceLastMenuAction;

	void Start()
	{
		movieplayer = GetComponent<MediaPlayerCtrl>();
		
		// Includes buttonPlayPause's own transform at index 0 and inactive children, so indices 1
		// and 2 are its first two descendants in hierarchy order.
		playPauseIcons = buttonPlayPause.GetComponentsInChildren<Transform>(true);
		
		CardboardScript.VRModeEnabled = false;

		if (forceCardboard) {
			CardboardScript.VRModeEnabled = true;
		}
		toggleMenu (!forceCardboard);
	}

	void Update()
	{
		if (deltaTimeSinceLastMenuAction > GUI_FADE_TIME && autohideMenu) {
			if (hasMenuActive && movieplayer.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED) {
				toggleMenu (false);
			}
		} else {
			deltaTimeSinceLastMenuAction += Time.deltaTime;
		}
		
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (CardboardScript.VRModeEnabled && !forceCardboard) {
				toggleVRView();
			}
			
		}
	}
	
	public void toggleVRView() {
		CardboardScript.VRModeEnabled = !CardboardScript.VRModeEnabled;
		
		if (CardboardScript.VRModeEnabled) {
			Cardboard.Controller.UpdateStereoValues();
		}
	}

	public void toggleVideo()
	{
		if(movieplayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED)
		{
			movieplayer.SeekTo (movieplayer.GetSeekPosition());
			movieplayer.Play();
			checkPlayPauseIcon(true);
		}
		else
		{
			movieplayer.Pause();
			checkPlayPauseIcon(false);
		}

		deltaTimeSinceLastMenuAction = 0;
	}
	
	public void OnApplicationPause(bool pauseStatus)
	{
		// Returning from the background restarts the menu timer unless Cardboard is forced; the
		// icon is re-synced either way.
		if (!pauseStatus && !forceCardboard) {
			deltaTimeSinceLastMenuAction = 0;
		}
		
		checkPlayPauseIcon ();
	}

	private void checkPlayPauseIcon()
	{
		checkPlayPauseIcon(movieplayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING);
	}
	
	private void checkPlayPauseIcon(bool isPlaying)
	{
		if (playPauseIcons != null) {
			playPauseIcons[1].gameObject.SetActive(!isPlaying);
			playPauseIcons[2].gameObject.SetActive(isPlaying);
		}
	}

	public void restartVideo()
	{
		movieplayer.Stop();
		movieplayer.Play();
		
		checkPlayPauseIcon(true);

		toggleMenu(true);
	}
	
	public void ResetCardboard()
	{
		CardboardScript.Recenter();
	}

	/// <summary>
	/// In VR, a tap toggles the menu. Outside VR, it shows a hidden menu, or hides a shown one only
	/// while the video plays.
	/// </summary>
	public void onTouchDown ()
	{
		if (CardboardScript.VRModeEnabled) {
			toggleMenu (!hasMenuActive);
		} else if (!CardboardScript.VRModeEnabled && !hasMenuActive) {
			toggleMenu (true);
		} else if (hasMenuActive && movieplayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
			toggleMenu(false);
		}
	}

	private void toggleMenu(bool value)
	{
		if (value) {
			deltaTimeSinceLastMenuAction = 0;
		}
		
		buttonPlayPause.SetActive (value);
		// The Cardboard switch button is left untouched on devices whose model name contains iPad.
		if (!SystemInfo.deviceModel.Contains("iPad")) {
			buttonCardBoardSwitch.SetActive (value);
		}
		
		buttonRevert.SetActive (value);
		buttonClose.SetActive (value);
		if (buttonReset != null) {
			buttonReset.SetActive(value);
		}
		
		hasMenuActive = value;
	}

	public void closeThreeSixty()
	{
		if (CardboardScript.VRModeEnabled) {
			toggleVRView ();
		}
		
		toggleMenu(false);
		infoClose.SetActive(true);

		if (!quitApp) {
			Application.LoadLevel(Application.loadedLevel-1);
		} else {
			Application.Quit();
		}
	}
}

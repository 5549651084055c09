/*
 * Tests the 360-degree video scene by passing text commands to Run and reading results back
 * through Show, Number and Output. The tests reach level 1 through the menu's StartVR action or by
 * loading it directly. They then check the player state, which controls are active, Cardboard VR
 * mode and how the camera responds to touch.
 */
using UnityEngine;
using Xunit;

public class VideoTests : SceneTest {
	[Fact]
	public void StartVRPlaysAndCloseGoesBack() {
		Run("Actions StartVR");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("PLAYING", Show("Video GetCurrentState"));
		Assert.Null(GameObject.Find("Pages"));
		// Without quitApp, closing returns to level 0, where Pages exists again and Video is gone.
		Run("Video closeThreeSixty");
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("Pages"));
		Assert.Null(GameObject.Find("Video"));
	}

	[Fact]
	public void CloseQuitsWhenQuitAppIsSet() {
		// With quitApp set, closing shows InfoClose and sets Program.quit, and level 1 stays
		// loaded.
		Run("Actions StartVR", "Video quitApp true", "Video closeThreeSixty");
		Assert.Equal("True", Show("InfoClose activeSelf"));
		Assert.True(Program.quit);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void MenuPlayPauseRestartAndCardboard() {
		Run("Actions StartVR", "Video toggleVideo");
		Assert.Equal("PAUSED", Show("Video GetCurrentState"));
		Assert.Equal("True", Show("Play activeSelf"));
		Assert.Equal("False", Show("Pause activeSelf"));
		// While paused, the overlay is still shown after five seconds. While playing, it is hidden
		// after 4.5 seconds.
		Run("wait 5");
		Assert.Equal("True", Show("PlayPause activeSelf"));
		Run("Video toggleVideo");
		Assert.Equal("PLAYING", Show("Video GetCurrentState"));
		Assert.Equal("False", Show("Play activeSelf"));
		Assert.Equal("True", Show("Pause activeSelf"));
		Run("wait 4.5");
		Assert.Equal("False", Show("PlayPause activeSelf"));
		Assert.Equal("False", Show("CardboardSwitch activeSelf"));
		Run("Video onTouchDown");
		Assert.Equal("True", Show("Close activeSelf"));
		Run("Video onTouchDown");
		Assert.Equal("False", Show("Close activeSelf"));
		Run("wait 1", "Video restartVideo");
		Assert.Equal("PLAYING", Show("Video GetCurrentState"));
		// After a restart the seek position must be between 0 and 50.
		Assert.InRange(Number("Video GetSeekPosition"), 0, 50);
		Assert.Equal("True", Show("PlayPause activeSelf"));
		Run("Video toggleVRView");
		Assert.Equal("True", Show("Cardboard VRModeEnabled"));
		Assert.Contains("Cardboard: stereo values updated", Output);
		Run("key Escape");
		Assert.Equal("False", Show("Cardboard VRModeEnabled"));
		Run("Video ResetCardboard");
		Assert.Contains("Cardboard: head tracking recentered", Output);
	}

	[Fact]
	public void OnAnIPadTheCardboardSwitchStays() {
		string model = SystemInfo.deviceModel;
		SystemInfo.deviceModel = "iPad7,5";
		try {
			Run("Actions StartVR", "wait 4.5");
		} finally {
			SystemInfo.deviceModel = model;
		}
		Assert.Equal("False", Show("PlayPause activeSelf"));
		Assert.Equal("True", Show("CardboardSwitch activeSelf"));
	}

	[Fact]
	public void ForcedCardboardStartsInVRWithoutMenu() {
		Application.LoadLevel(1);
		// When forceCardboard is set, Escape leaves VR mode on.
		Run("Video forceCardboard true", "key Escape");
		Assert.Equal("True", Show("Cardboard VRModeEnabled"));
		Assert.Equal("False", Show("PlayPause activeSelf"));
	}

	[Fact]
	public void SphereShowsTheVideo() {
		Run("Actions StartVR");
		Texture video = GameObject.Find("Video").GetComponent<MediaPlayerCtrl>().GetVideoTexture();
		Assert.NotNull(video);
		Assert.Same(video, GameObject.Find("Sphere").GetComponent<MeshRenderer>().material.mainTexture);
	}

	[Fact]
	public void DragTurnsAndPinchZoomsWithinLimits() {
		Run("Actions StartVR", "touch 640,360", "touch 840,360");
		// A 200-pixel drag to the right gives a rotation of -14.0625 degrees about Y.
		Assert.Equal("(-0, -14.0625, 0)", Show("Camera Transform.rotation"));
		// Spreading the touches from 80 to 480 pixels apart reaches the 10-degree field of view.
		// Pinching back to 80 apart restores 60.
		Run("touch", "touch 600,360 680,360", "touch 400,360 880,360");
		Assert.Equal("10", Show("Camera fieldOfView"));
		Run("touch 600,360 680,360");
		Assert.Equal("60", Show("Camera fieldOfView"));
	}
}

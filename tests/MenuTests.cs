/*
 * Drives the menu through the program's text commands: page swipes, the overlay, the specs and
 * legals panels, the order in which the back key closes things, links, the movie, sharing and the
 * version label.
 */
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest {
	/// <summary>
	/// The same drag sequence as the gallery's swipe, applied to the page strip.
	/// </summary>
	void SwipePages(string to) {
		Run("Pages IsDragging true", "PagesContent anchoredPosition " + to, "Pages IsDragging false", "wait 1");
	}

	/// <summary>
	/// An 800 drag to the left snaps to the next page near x -1170. The dot and the interactable
	/// page follow it, and the page left behind is dimmed to between 0.2 and 0.5.
	/// </summary>
	[Fact]
	public void SwipeSnapsToTheNextPage() {
		SwipePages("-800,0");
		Assert.InRange(Number("PagesContent RectTransform.anchoredPosition.x"), -1171, -1169);
		Assert.Equal("True", Show("Dot1 isOn"));
		Assert.Equal("False", Show("Dot0 isOn"));
		Assert.Equal("True", Show("Page1 interactable"));
		Assert.Equal("False", Show("Page0 interactable"));
		Assert.InRange(Number("Page0 alpha"), 0.2f, 0.5f);
	}

	/// <summary>
	/// A 200 drag is too short, so the strip returns to x 0.
	/// </summary>
	[Fact]
	public void ShortSwipeSnapsBack() {
		SwipePages("-200,0");
		Assert.InRange(Number("PagesContent RectTransform.anchoredPosition.x"), -1, 1);
		Assert.Equal("True", Show("Dot0 isOn"));
		Assert.Equal("True", Show("Page0 interactable"));
	}

	[Fact]
	public void OverlaySwitchesOffAndOn() {
		Run("Actions SwitchOverlay", "wait 0.5");
		Assert.Equal("0", Show("Overlay alpha"));
		Run("Actions SwitchOverlay", "wait 0.5");
		Assert.Equal("1", Show("Overlay alpha"));
	}

	[Fact]
	public void SpecsAndLegalsOpenAndClose() {
		Run("Actions startSpecs", "Actions startLegals", "wait 0.5");
		Assert.Equal("True", Show("Specs Canvas.enabled"));
		Assert.Equal("1", Show("Legals CanvasGroup.alpha"));
		// Half a second after quitting, specs is still enabled; 1.1 s in all turns both panels
		// off.
		Run("Actions QuitSpecs", "Actions QuitLegals", "wait 0.5");
		Assert.Equal("True", Show("Specs Canvas.enabled"));
		Run("wait 0.6");
		Assert.Equal("False", Show("Specs Canvas.enabled"));
		Assert.Equal("False", Show("Legals Canvas.enabled"));
	}

	/// <summary>
	/// Escape closes the gallery first, then specs, then legals; only when none is left open does
	/// it quit.
	/// </summary>
	[Fact]
	public void BackKeyClosesGallerySpecsLegalsThenQuits() {
		Run("Actions startGalleryMain 0", "Actions startSpecs", "Actions startLegals", "key Escape", "wait 1.1");
		Assert.Equal("False", Show("Canvas_Gallery Canvas.enabled"));
		Assert.Equal("True", Show("Specs Canvas.enabled"));
		Run("key Escape", "wait 1.1");
		Assert.Equal("False", Show("Specs Canvas.enabled"));
		Assert.Equal("True", Show("Legals Canvas.enabled"));
		Run("key Escape", "wait 1.1");
		Assert.Equal("False", Show("Legals Canvas.enabled"));
		Assert.False(Program.quit);
		Run("key Escape");
		Assert.True(Program.quit);
	}

	[Fact]
	public void LinkOpensAndOkayOpensItAgain() {
		Run("Actions OpenThisURL https://example.com/model", "Actions URLOkay");
		// Splitting on the printed line and subtracting one counts the OpenURL lines: one for the
		// link and one for Okay.
		Assert.Equal(2, Output.Split("OpenURL https://example.com/model\n").Length - 1);
		Run("UrlOverlay SetActive true", "Actions URLCancel");
		Assert.Equal("False", Show("UrlOverlay activeSelf"));
	}

	[Fact]
	public void MoviePlaysFullScreen() {
		Run("Actions StartMovie intro.mp4");
		Assert.Contains("PlayFullScreenMovie intro.mp4 Full", Output);
	}

	[Fact]
	public void ShareSendsTheStandardPicture() {
		Run("Actions shareScreenshot");
		Assert.Equal(new int[] { 512, 512 }, SharedPictureSize());
		// These lines are the intent calls that the Java stub prints.
		Assert.Contains("setAction(ACTION_SEND)", Output);
		Assert.Contains("putExtra(EXTRA_TEXT, Have a look at the new model!)", Output);
		Assert.Contains("setType(image/jpeg)", Output);
		Assert.Contains("currentActivity.startActivity(android.content.Intent)", Output);
	}

	[Fact]
	public void VersionIsShownLoggedAndKept() {
		string version = "v." + Application.version;
		Assert.Equal(version, Show("Version Text.text"));
		Assert.Contains("Currently running version is " + version, Output);
		// The Version object is still found after StartVR.
		Run("Actions StartVR");
		Assert.NotNull(GameObject.Find("Version"));
	}
}

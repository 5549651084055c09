/*
 * Drives the gallery through the program's text commands and checks what show reports: which
 * picture opens, how swipes and thumbnail taps move between pictures, what stays loaded on low
 * memory, how closing fades out and cleans up, the overlay tap and the size of the shared picture.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GalleryTests : SceneTest {
	/// <summary>
	/// One drag: dragging starts, the content jumps to TO, dragging ends, and one second of game
	/// time lets the content settle.
	/// </summary>
	void Swipe(string to) {
		Run("Canvas_Gallery IsDragging true", "GalleryContent anchoredPosition " + to, "Canvas_Gallery IsDragging false", "wait 1");
	}

	/// <summary>
	/// The marker is checked through its parent, which should be the thumbnail of the current
	/// picture.
	/// </summary>
	Transform MarkerParent() {
		return All("Marker(Clone)")[0].transform.parent;
	}

	/// <summary>
	/// Index 1 opens the second of four pictures. After the 1.1 s close, a second gallery shows
	/// only its own two pictures, so the first gallery's clones are gone by then.
	/// </summary>
	[Fact]
	public void OpensAtThePictureAsked() {
		Run("Actions startGalleryMain 1");
		Assert.Equal("2 / 4", Show("Counter text"));
		Assert.Equal("True", Show("Canvas_Gallery Canvas.enabled"));
		Run("wait 0.5");
		Assert.Equal("1", Show("Canvas_Gallery CanvasGroup.alpha"));
		Assert.Equal("True", Show("Canvas_Gallery CanvasGroup.interactable"));
		Assert.Equal(4, All("Picture(Clone)").Length);
		Assert.Equal(4, All("Thumb(Clone)").Length);
		Assert.Equal("(1300, 0)", Show("Picture(Clone)#1 RectTransform.anchoredPosition"));
		Assert.Equal("side_thumb", Show("Thumb(Clone)#1 Image.sprite.name"));
		Assert.Same(All("Thumb(Clone)")[1].transform, MarkerParent());
		Run("Actions QuitGallery", "wait 1.1", "Actions startGalleryColors 0");
		Assert.Equal("1 / 2", Show("Counter text"));
		Assert.Equal(2, All("Picture(Clone)").Length);
	}

	/// <summary>
	/// Each swipe moves one picture, whatever its length. A 4000 drag from the second picture goes
	/// back only to the first, and at the first it changes nothing. From the last picture, a -2500
	/// drag stays on 4 / 4.
	/// </summary>
	[Fact]
	public void SwipeMovesOnePictureAndStopsAtTheEnds() {
		Run("Actions startGalleryMain 0");
		Swipe("-800,0");
		Assert.Equal("2 / 4", Show("Counter text"));
		Assert.Same(All("Thumb(Clone)")[1].transform, MarkerParent());
		Swipe("4000,0");
		Assert.Equal("1 / 4", Show("Counter text"));
		Swipe("4000,0");
		Assert.Equal("1 / 4", Show("Counter text"));
		Assert.InRange(Number("GalleryContent RectTransform.anchoredPosition.x"), 2159, 2161);
		Run("Actions QuitGallery", "wait 1.1", "Actions startGalleryMain 3");
		Swipe("-2500,0");
		Assert.Equal("4 / 4", Show("Counter text"));
	}

	[Fact]
	public void TappingAThumbnailJumpsToItsPicture() {
		Run("Actions startGalleryMain 0", "Thumb(Clone)#3 isOn true");
		Assert.Equal("4 / 4", Show("Counter text"));
		Run("Thumb(Clone)#1 isOn true");
		Assert.Equal("2 / 4", Show("Counter text"));
		Assert.Equal("False", Show("Thumb(Clone)#3 isOn"));
		Assert.Same(All("Thumb(Clone)")[1].transform, MarkerParent());
	}

	/// <summary>
	/// The memory size is lowered before a restart so that Start reads it. It is restored in
	/// finally so that later tests get the real value.
	/// </summary>
	[Fact]
	public void LowMemoryKeepsOnlyPicturesNearTheCurrentOne() {
		int memory = SystemInfo.systemMemorySize;
		SystemInfo.systemMemorySize = 768;
		try {
			Program.Start();
			Run("Actions startGalleryMain 0");
		} finally {
			SystemInfo.systemMemorySize = memory;
		}
		Assert.Equal("False", Show("BottomBar activeSelf"));
		Assert.Empty(All("Thumb(Clone)"));
		// At picture 0, picture 2 has its sprite but picture 3 does not. After moving to the last
		// picture, picture 0 has lost its sprite.
		Assert.Equal("null", Show("Picture(Clone)#3 Image.sprite"));
		Assert.Equal("interior", Show("Picture(Clone)#2 Image.sprite.name"));
		Swipe("-800,0");
		Swipe("-800,0");
		Swipe("-800,0");
		Assert.Equal("4 / 4", Show("Counter text"));
		Assert.Equal("null", Show("Picture(Clone)#0 Image.sprite"));
		Assert.Equal("rear", Show("Picture(Clone)#3 Image.sprite.name"));
	}

	/// <summary>
	/// After half a second the canvas has faded to alpha 0 but is still enabled. Only after 1.1 s
	/// in all is it disabled and the clones removed.
	/// </summary>
	[Fact]
	public void ClosingFadesOutThenRemovesThePictures() {
		Run("Actions startGalleryMain 0", "wait 0.5", "Actions QuitGallery", "wait 0.5");
		Assert.Equal("0", Show("Canvas_Gallery CanvasGroup.alpha"));
		Assert.Equal("True", Show("Canvas_Gallery Canvas.enabled"));
		Run("wait 0.6");
		Assert.Equal("False", Show("Canvas_Gallery Canvas.enabled"));
		Assert.Empty(All("Picture(Clone)"));
		Assert.Empty(All("Thumb(Clone)"));
		Assert.Empty(All("Marker(Clone)"));
	}

	[Fact]
	public void TapOnThePictureTogglesTheOverlay() {
		Run("Actions startGalleryMain 0", "GalleryContent triggerFade", "wait 0.5");
		Assert.Equal("0", Show("GalleryOverlay alpha"));
		Run("GalleryContent triggerFade", "wait 0.5");
		Assert.Equal("1", Show("GalleryOverlay alpha"));
	}

	/// <summary>
	/// 960 by 720 here, against 512 by 512 for the menu's share.
	/// </summary>
	[Fact]
	public void ShareSendsTheCurrentPictureAtItsSize() {
		Run("Actions startGalleryMain 1", "Actions shareScreenshot");
		Assert.Equal(new int[] { 960, 720 }, SharedPictureSize());
	}
}

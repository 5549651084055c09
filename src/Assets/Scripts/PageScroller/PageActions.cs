using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class PageActions : MonoBehaviour {
	
	public Canvas PictureGallery;
	public Canvas Specs;			// = Bauvarianten
	public Canvas Legals;			
	
	public GUIFader GalleryFader;
	public GUIFader SpecsFader;
	public GUIFader LegalsFader;
	public GUIFader Overlay;

	public GameObject urlOverlay;
	private CanvasGroup urlOverlayCanvasGroup;
	private string newURL;

	public GalleryManager galleryManager;
	
	private bool isOverlay = true;

	private Texture2D sharedImage;
	public Texture2D standardSharedPicture;
	public GameObject shareImageObj;
	public GameObject shareImageGalleryObj;
	public Sprite androidSharedImage;
	public string text_android;
	public string text_ios;
	
	public Camera camera;
	public Image test;

	// Use this for initialization
	void Start () {
		shareImageObj.GetComponent<Image>().sprite = androidSharedImage;
		shareImageGalleryObj.GetComponent<Image> ().sprite = androidSharedImage;

		text_ios = text_ios.Replace ("\\\\n", "\n");
		text_android = text_android.Replace ("\\\\n", "\n");

		PictureGallery.enabled = false;
		PictureGallery.GetComponent<CanvasGroup>().interactable = false;

		urlOverlayCanvasGroup = urlOverlay.GetComponent<CanvasGroup>();
		urlOverlayCanvasGroup.interactable = false;
		urlOverlay.SetActive(false);

		Specs.enabled = false;
		Legals.enabled = false;
	}

	public void OpenThisURL(string url)
	{
		newURL = url;
		Application.OpenURL(url);
	}

	IEnumerator FadeInURLOverlay()
	{
		urlOverlay.SetActive (true);
		urlOverlayCanvasGroup.interactable = false;

		for (int i = 0; i <= 10; i++) {
			urlOverlayCanvasGroup.alpha = 0.1f * i;
			yield return new WaitForSeconds (0.01f);
		}
		
		urlOverlayCanvasGroup.interactable = true;
	}

	public void URLOkay()
	{
		urlOverlay.SetActive (false);
		Application.OpenURL (newURL);
	}

	public void URLCancel()
	{
		urlOverlayCanvasGroup.interactable = false;
		urlOverlay.SetActive (false);
	}
		
	public void StartMovie(string video)
	{
		#if !UNITY_WEBPLAYER
		Handheld.PlayFullScreenMovie (video, Color.black, FullScreenMovieControlMode.Full);
		#endif
	}
	
	public void StartVR()
	{
		Application.LoadLevel(Application.loadedLevel+1);
	}
	
	public void startSpecs() {
		Specs.enabled = true;
		SpecsFader.Fade (true);
	}

	public bool isSpecsOpen() {
		return Specs.enabled;
	}
	
	public void QuitSpecs()
	{
		StartCoroutine(CloseSpecs());
	}
	
	private IEnumerator CloseSpecs()
	{
		SpecsFader.Fade(false);
		yield return new WaitForSeconds (1);
		Specs.enabled = false;
	}
	
	public void startGalleryMain(int pict) {
		StartPictures ("Gallery", pict);
	}
	
	public void startGalleryColors(int pict) {
		StartPictures ("Colors", pict);
	}
	
	public void StartPictures(string galleryName, int pict)
	{
		galleryManager.setGallery(galleryName, pict);
	
		PictureGallery.enabled = true;

		GalleryFader.Fade (true);
	}
	
	public bool isGalleryOpen() {
		return PictureGallery.enabled;
	}
	
	public void QuitGallery()
	{
		StartCoroutine(CloseGallery());
	}
	
	private IEnumerator CloseGallery()
	{
		GalleryFader.Fade(false);
		yield return new WaitForSeconds (1);
		PictureGallery.enabled = false;
		
		galleryManager.cleanGallery();
	}
	
	public void closeThreeSixty()
	{
		Application.LoadLevel(Application.loadedLevel-1);
	}
	
	public void startLegals() {
		Legals.enabled = true;
		LegalsFader.Fade (true);
	}
	
	public bool isLegalsOpen() {
		return Legals.enabled;
	}
	
	public void QuitLegals()
	{
		StartCoroutine(CloseLegals());
	}
	
	private IEnumerator CloseLegals()
	{
		LegalsFader.Fade(false);
		yield return new WaitForSeconds (1);
		Legals.enabled = false;
	}
	
	public void SwitchOverlay() {
		isOverlay = !isOverlay;
		Overlay.Fade (isOverlay);
	}
	
	public void shareScreenshot()
	{
		if (isGalleryOpen()) {
			sharedImage = galleryManager.getActiveImage();
		} else {
			sharedImage = standardSharedPicture;
		}
		
		shareScreenshotAndroid();
		
	}
	
	private void shareScreenshotAndroid()
	{
		Texture2D screenShotSource = sharedImage;
		
		Texture2D screenShot = new Texture2D(screenShotSource.width, screenShotSource.height, TextureFormat.ARGB32, false);
		screenShot.SetPixels(0, 0, screenShotSource.width, screenShotSource.height, screenShotSource.GetPixels());
		screenShot.Apply();
		
		byte[] bytes = screenShot.EncodeToPNG();
		
		string filename = Path.Combine(Application.persistentDataPath, DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
		Debug.Log(filename);
		File.WriteAllBytes(filename, bytes);
		
		
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		
		
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"); 
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","file://" + filename);
		
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text_android);
		intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
		
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		
		currentActivity.Call("startActivity", intentObject);
	}
}

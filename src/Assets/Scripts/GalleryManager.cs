/*
 * Runs a horizontally swiped picture gallery with an optional thumbnail strip. At start,
 * prepareGalleries reads each manifest of name,width,height lines and stores each picture's width,
 * scaled to canvas height, in sizeMap. setGallery later builds one frame per line from those
 * widths, adds thumbnails and jumps to the chosen picture through switchPicture. Update snaps to
 * the neighbouring picture once a drag ends and glides the content there. On devices reporting 768
 * MB or less, thumbnails are skipped and only pictures within two of the active one stay loaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GalleryManager : MonoBehaviour
{
	
	/// <summary>
	/// Added to the dragged fraction of the frame width before the 0.5 test, so a release past 20%
	/// of the width changes picture.
	/// </summary>
	private const float SNAP_VALUE = 0.3f;
	
	public RectTransform PictureToggle;
	public RectTransform GalleryImage;
	public RectTransform ActiveImageMarker;
	
	public GameObject BottomBar;
	
	public PageActions PageActionsScript;
	
	public GUIFader overlayFader;
	
	public ToggleGroup thisToggleGroup;
	public Canvas parentCanvas;
	
	public Text PictureCounter;
	
	public RectTransform thumbGalleryParent;
	public RectTransform thumbGalleryContent;
	public RectTransform imageGalleryContent;
	
	private RectTransform[] imageFrames;
	private RectTransform[] thumbFrames;
	
	private bool lerp;
	
	/// <summary>
	/// Set when a drag ends; the next Update picks the picture to snap to and clears it.
	/// </summary>
	private bool stoppedDragging;
	private int dragStarted;
	
	private int activeImagePosition;
	
	private RectTransform activeImage;	//canvas image corresponding to activeImagePosition
	private RectTransform activeThumbIndicator;
	
	private string[] imageNames;
	
	private int length;
	
	private float screenWidth;
	private string gallery;
	
	private bool overlayEnabled = true;
	
	/// <summary>
	/// Widths per gallery name, filled once by prepareGalleries and read by setGallery without a
	/// check, so a name must be prepared first.
	/// </summary>
	private IDictionary<string, float[]> sizeMap = new Dictionary<string, float[]>();

	/// <summary>
	/// False while the content is 8 or more units from its glide target, which holds pending
	/// getPicture loads back.
	/// </summary>
	private bool swappingAllowed = true;
	
	/// <summary>
	/// Above 768 MB, all pictures and thumbnails load at once; otherwise only a window around the
	/// active picture is kept.
	/// </summary>
	private bool keepImages = true;
	
	void Start() {
		keepImages = SystemInfo.systemMemorySize > 768;
		
		BottomBar.SetActive(keepImages);
		
		screenWidth = parentCanvas.pixelRect.width/parentCanvas.scaleFactor;
		
		StartCoroutine (prepareGalleries(new string[]{"Gallery", "Colors"}));
	}
	
	public Texture2D getActiveImage()
	{
		return activeImage.GetComponent<Image> ().sprite.texture;
	}
	
	/// <summary>
	/// False marks a snap for the next Update and re-enables the glide; true stops the glide.
	/// </summary>
	public void IsDragging(bool isDrag) {
		if (!isDrag) {
			stoppedDragging = true;
		}
		lerp = !isDrag;
	}
	
	public void toggleOverlay()
	{
		overlayEnabled = !overlayEnabled;
		overlayFader.Fade (overlayEnabled);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (activeImage != null && stoppedDragging) {
			int newPosition = activeImagePosition;
			
			// snapTo is the content's distance from the offset contentWidth/2 − frame x of the
			// active frame; negative means dragged left.
			float value = imageGalleryContent.sizeDelta.x/2f - activeImage.anchoredPosition.x;
			float snapTo = imageGalleryContent.anchoredPosition.x - value;
			
			// Moves exactly one picture. With a 1000-wide frame, snapTo −250 gives 0.25 + 0.3 =
			// 0.55 > 0.5 and position + 1, snapTo +250 gives position − 1, and ±150 stays.
			if (Mathf.Abs(snapTo)/activeImage.sizeDelta.x + SNAP_VALUE > 0.5f) {
				newPosition--;
				
				if (snapTo < 0) {
					newPosition+=2;
				}
			}
			
			// Dragging past either end leaves the active picture unchanged.
			if (newPosition >= 0 && newPosition+1 <= imageFrames.Length) {
				
				activeImage = imageFrames[newPosition];
				PictureCounter.text = (newPosition+1).ToString() + " / " + imageFrames.Length.ToString();
				activeImagePosition = newPosition;
				
				if (!keepImages) {
					loadPictures ();
				}
				
			} 
			
			if (keepImages) {
				setThumbGalleryMarker();
			}
			
			stoppedDragging = false;
		}
		
		
		
		// Eases towards the target that switchPicture sets directly, covering a 10·deltaTime share
		// of the remaining distance each frame.
		if (lerp && PageActionsScript.isGalleryOpen()) {
			float anchoringValue = 0f;
			
			if (activeImagePosition == imageFrames.Length-1) {
				anchoringValue = screenWidth - activeImage.rect.width;
			} else if (activeImagePosition > 0) {
				anchoringValue = (screenWidth - activeImage.rect.width)/2;
			}
			
			//Determine where the gallery needs to be moved to:
			float lerpTo = (imageGalleryContent.rect.width/2f)-activeImage.anchoredPosition.x + anchoringValue;
			
			//only start loading once the gallery is coming to a halt: the user could be scrolling past and trigger a lot of unnecessary loading
			swappingAllowed = Mathf.Abs(imageGalleryContent.anchoredPosition.x-lerpTo) < 8;
			
			//move the gallery:
			imageGalleryContent.anchoredPosition = new Vector2 (Mathf.Lerp (imageGalleryContent.anchoredPosition.x, lerpTo, 10*Time.deltaTime), 0);
		}
		
	}

	
	#region GalleryManagement
	
	/// <summary>
	/// Thumbs exist only when keepImages is true; the arrays keep destroyed entries until
	/// setGallery replaces them.
	/// </summary>
	public void cleanGallery()
	{
		if (imageFrames != null) {
			for (int i = 0; i < imageFrames.Length; i++) {
				if (imageFrames[i] != null) {
					Destroy (imageFrames[i].gameObject);
				}
				if (keepImages && thumbFrames[i] != null) {
					Destroy (thumbFrames[i].gameObject);
				}
			}
			
			if (!keepImages) {
				Resources.UnloadUnusedAssets();
			}
		}
	}
	
	/// <summary>
	/// pict must be a valid line index of the manifest.
	/// </summary>
	public void setGallery(string galleryName, int pict)
	{
		gallery = galleryName;
		
		activeImagePosition = pict;
		
		TextAsset manifest = Resources.Load (galleryName) as TextAsset;
		imageNames = manifest.text.Split(new char[]{'\r', '\n'});
		
		length = imageNames.Length;
		
		imageFrames = new RectTransform[length];
		thumbFrames = new RectTransform[length];
		
		setupGallery (sizeMap [galleryName]);
		
		if (keepImages) {
			setupThumbs();
			loadPictures ();
		}
		switchPicture(pict);
	}
	
	
	/// <summary>
	/// All work runs before the only yield, so it completes in the frame it starts. With
	/// keepImages, every picture is also loaded once. Adding a name twice throws.
	/// </summary>
	private IEnumerator prepareGalleries(string[] names)
	{
		for (int i = 0; i < names.Length; i++) {
			gallery = names[i];
			
			TextAsset manifest = Resources.Load (names[i]) as TextAsset;
			imageNames = manifest.text.Split (new char[] {
				'\r',
				'\n'
			});
			
	        float requiredHeight = parentCanvas.pixelRect.height/parentCanvas.scaleFactor;
	        
	        float[] sizes = new float[imageNames.Length];
	
	        for (int j = 0; j < imageNames.Length; j++) {
	            float width = float.Parse (imageNames [j].Split (new char[] {
	                ','
	            }) [1]);
	            float height = float.Parse (imageNames [j].Split (new char[] {
	                ','
	            }) [2]);
	
	            sizes [j] = getWidthToHeight (width, height, requiredHeight);
				
				if (keepImages) {
					string path = names [i] + "/" + imageNames [j].Split (new char[] {
						','
					}) [0];
					
					Resources.Load (path);
				}
	        }
			
			sizeMap.Add (names[i], sizes);
		}
		
		yield return null;
	}
	
	/// <summary>
	/// For 1600 by 900 at a needed height of 720: 1600/900 · 720 = 1280.
	/// </summary>
	private float getWidthToHeight(float width, float height, float neededHeight) {
		float aspectRatio = width/height;
		return aspectRatio * neededHeight;
	}
	
	private void switchPicture(int newPicture) {
		activeImage = imageFrames[newPicture];
		activeImagePosition = newPicture;
		
		if (!keepImages) {
			loadPictures();
		} else {
			setThumbGalleryMarker();
		}
		
		PictureCounter.text = (newPicture + 1).ToString() + " / " + length.ToString();
		
		// Spare width beside the frame: 0 for the first picture, all of it for the last and half
		// of it for others. With screenWidth 1280 and a 960-wide frame, a middle picture gets 160.
		float anchoringValue = 0f;
		
		if (newPicture == length-1) {
			anchoringValue = screenWidth - activeImage.rect.width;
		} else if (newPicture > 0) {
			anchoringValue = (screenWidth - activeImage.rect.width)/2;
		}
		
		imageGalleryContent.anchoredPosition = new Vector2 (imageGalleryContent.rect.width/2 - activeImage.anchoredPosition.x + anchoringValue, 0);
	}
	
	/// <summary>
	/// With keepImages, every sprite loads synchronously. Otherwise pictures within two of the
	/// active one are kept (active 4 keeps 2 to 6), the others are unloaded, and kept frames
	/// without a sprite start getPicture.
	/// </summary>
	private void loadPictures()
	{
		for (int i = 0; i < length; i++) {
			Image image = imageFrames[i].GetComponent<Image>();
			
			if(keepImages) {
				string path = gallery + "/" + imageNames[i].Split(new char[]{','})[0];
				
				image.sprite = Resources.Load<Sprite>(path);
				image.color = Color.white;
				
				if (image.sprite == null) {
					Debug.LogError ("Could not load picture for gallery! path: '" + path + "'");
				}
			} else {
				if ((activeImagePosition-2) > i || (activeImagePosition+2) < i ) {
					if (image.sprite != null) {
						Resources.UnloadAsset(image.sprite.texture);
						Destroy (image.sprite);
						image.sprite = null;
					}
				} else if (image.sprite == null) {
					StartCoroutine(getPicture (image, i));
				}
			}
		}
		if (!keepImages) {
			Resources.UnloadUnusedAssets();
		}
	}
	
	/// <summary>
	/// Moves the marker to the active thumb and scrolls the strip to centre that thumb, clamped to
	/// the strip's ends.
	/// </summary>
	private void setThumbGalleryMarker()
	{
		if (activeThumbIndicator != null) {
			DestroyObject(activeThumbIndicator.gameObject);
		}
		
		activeThumbIndicator = Instantiate (ActiveImageMarker);
		activeThumbIndicator.SetParent(thumbFrames[activeImagePosition].transform);
		
		activeThumbIndicator.transform.localScale = Vector3.one;
		activeThumbIndicator.sizeDelta = new Vector2 (thumbFrames [activeImagePosition].rect.width, 15);
		activeThumbIndicator.anchoredPosition = new Vector2 (0, 0);
		
		//Required position that would center the image:
		float newPosition = Mathf.Round(-thumbFrames [activeImagePosition].anchoredPosition.x + screenWidth / 2);
		
		//laaazy fix that doesn't work when image is way wider than width
		if (newPosition > 0) {
			// With screenWidth 1280 and a thumb at x 200, 440 is clamped to 0.
			newPosition = 0;
		} else if (newPosition < -(thumbGalleryContent.rect.width-screenWidth)){
			
			// A strip narrower than the screen keeps its position.
			if (thumbGalleryContent.rect.width > screenWidth) {
				newPosition = -(thumbGalleryContent.rect.width-screenWidth);
			} else {
				newPosition = thumbGalleryContent.anchoredPosition.x;	//thumbnail fits in screen completely!
			}
		}
		
		thumbGalleryContent.anchoredPosition = new Vector2 (newPosition, 0);
	}
	
	/// <summary>
	/// Places one toggle per picture, left to right, scaled to the strip's height with 6-unit gaps;
	/// the content width grows to the running total.
	/// </summary>
	private void setupThumbs()
	{
		//Loading:
		Sprite[] thumbSprites = new Sprite[length];
		
		for (int i = 0; i < length; i++) {
			if (keepImages) {
				string path = "Thumbs/" + imageNames [i].Split (new char[] {
					','
				}) [0] + "_thumb";
				thumbSprites [i] = Resources.Load<Sprite> (path);
				
				if (thumbSprites [i] == null) {
					Debug.LogError ("Could not load picture for gallery! path: '" + path + "'");
				}
			}
		}
		
		//Placing:
		thumbFrames = new RectTransform[length];
		
		float standardHeight = thumbGalleryParent.sizeDelta.y;
		
		thumbGalleryContent.sizeDelta = new Vector2 (0, 0);
		
		float lastPosition = 0;

		for (int i = 0; i < thumbSprites.Length; i++) {
			RectTransform newToggle = Instantiate (PictureToggle);
			newToggle.SetParent(thumbGalleryContent.transform);
			
			newToggle.transform.localScale = Vector3.one;
			
			newToggle.anchoredPosition = new Vector2 (lastPosition, 0);
			
			float newWidth = getWidthToHeight (thumbSprites [i].rect.width, thumbSprites [i].rect.height, standardHeight);
			
			newToggle.sizeDelta = new Vector2 (newWidth, standardHeight);
			
			
			
			Toggle toggle = newToggle.GetComponent<Toggle>();
			
			//Add a listener for that toggle on value change:
			toggle.group = thisToggleGroup;
			// Copy so each listener keeps its own index rather than the shared loop variable.
			int pictureIndex = i; //for scoping it right
			toggle.onValueChanged.AddListener(delegate(bool b) {
				switchPicture(pictureIndex);
			});
			
			toggle.GetComponent<Image>().sprite = thumbSprites [i];
			
			
			lastPosition += newWidth + 6;
			thumbGalleryContent.sizeDelta = new Vector2 (lastPosition, 0);
			thumbFrames [i] = newToggle;
		}
	}
		
	/// <summary>
	/// Widths 1280 and 960 give frames at 0 and 1300 and a content width of 2280, with each gap
	/// being 20.
	/// </summary>
	private void setupGallery(float[] sizes)
	{
        float requiredHeight = parentCanvas.pixelRect.height/parentCanvas.scaleFactor;

		imageFrames = new RectTransform[length];

		float lastPosition = 0;
		
		for (int i = 0; i < length; i++) {
			RectTransform canvasImage = Instantiate(GalleryImage);
			canvasImage.SetParent(imageGalleryContent.transform);
			
			canvasImage.anchoredPosition = new Vector2 (lastPosition, 0);
			canvasImage.transform.localScale = Vector3.one;
			
			float width = sizes[i];
			canvasImage.sizeDelta = new Vector2(width, requiredHeight);
			
			imageFrames[i] = canvasImage;
			lastPosition += width + 20;
			
			imageGalleryContent.sizeDelta = new Vector2(lastPosition, imageGalleryContent.sizeDelta.y);
		}
	}
	
	/// <summary>
	/// Polls every 0.1 seconds until the load is done and swappingAllowed is true, then wraps the
	/// texture in a centre-pivoted sprite; the asset must import as a Texture2D.
	/// </summary>
	private IEnumerator getPicture(Image image, int position)
	{
		string path = gallery + "/" + imageNames[position].Split(new char[]{','})[0];
		
		ResourceRequest request = Resources.LoadAsync (path);
		
		while (!request.isDone || !swappingAllowed) {
			yield return new WaitForSeconds(0.1f);
		}
		
		Texture2D texture = request.asset as Texture2D;

		image.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		image.color = Color.white;
		
		Resources.UnloadAsset (texture);
	
		if (image.sprite == null) {
			Debug.LogError ("Could not load picture for gallery! path: '" + path + "'");
		}
		
	}
	
	#endregion
}

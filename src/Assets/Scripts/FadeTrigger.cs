using UnityEngine;

public class FadeTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void triggerFade()
	{
		// Looks the gallery canvas up by name on every call, so the object must keep the name
		// "Canvas_Gallery".
		GameObject gallery = GameObject.Find ("Canvas_Gallery");
		GalleryManager manager = gallery.GetComponent<GalleryManager>();
		manager.toggleOverlay();
	}
}

// Stand-in for the Cardboard VR SDK, which drives a phone's VR viewer (a device that isn't here): VR mode is a flag,
// and UpdateStereoValues and Recenter print what they would do.
using UnityEngine;

public class Cardboard : MonoBehaviour {
	public bool VRModeEnabled;

	// The Cardboard in the scene.
	public static Cardboard Controller { get { return FindObjectOfType<Cardboard>(); } }

	public void UpdateStereoValues() {
		Debug.Log("Cardboard: stereo values updated");
	}

	public void Recenter() {
		Debug.Log("Cardboard: head tracking recentered");
	}
}

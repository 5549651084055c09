using System.Collections;
using System.Collections.Generic;
using UnityEngine;
   
public class GUIFader:MonoBehaviour{
	public CanvasGroup thisCanvasGroup;
	
	/* INSTRUCTIONS: use Fade(true) to make UI appear. Use Fade(false) to make UI disappear.*/

	public void Fade(bool fadeIn) {
		// Each call starts its own coroutine, so overlapping fades both write alpha and the last
		// write in a frame wins.
		StartCoroutine (FadeUI (fadeIn));
		}

	private IEnumerator FadeUI(bool fadeIn) { 

		if (thisCanvasGroup != null) {

			//if fadeIn is TRUE, fade in 
			if (fadeIn) {

				for (int i = 1; i <=10; i++) {
					thisCanvasGroup.alpha = i * 0.1f;
					yield return new WaitForSeconds (0.001f);
				}

				// Input is enabled only after alpha has reached 1.
				thisCanvasGroup.interactable = true;
			}

			//if fadeIn is FALSE, fade out
			else {
				
				// Input is blocked before the fade-out starts, so a fading canvas never takes
				// clicks.
				thisCanvasGroup.interactable = false;

				for (int i = 10; i >=0; i--) {
					thisCanvasGroup.alpha = i * 0.1f;
					yield return new WaitForSeconds (0.001f);
				}
			}
		}
	}
}

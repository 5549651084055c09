using UnityEngine;
using UnityEngine.UI;

public class HorizontalScroller : MonoBehaviour {

    private const float SNAP_VALUE = 0.2f;

    public RectTransform ContentTransform;
	public CanvasGroup[] Pages;
	public Toggle[] paginationToggles;
	
    private bool lerp;
	private int oldPage;
	private float startDragPosition;

    public void IsDragging(bool isDrag)
    {
        if(isDrag)
        {
            startDragPosition = oldPage;
        }
        lerp = !isDrag;
    }

    void Start ()
	{
        //Try to force android to run the app at 60 FPS
        Application.targetFrameRate = 60;

		foreach (CanvasGroup go in Pages) {
			go.interactable = false;
		}

        //the first page can already be used
		Pages[0].interactable = true;
	}

    void Update()
    {
        //determine current page and differentiate between left and right to make sure the 'dead zones' are proportional for both directions
		float value = -ContentTransform.anchoredPosition.x/1170;
		
		// Biasing by 0.2 in the drag direction flips the page after about 30% of a page instead of
		// 50%. Example: from page 0, 0.35 + 0.2 rounds to page 1.
		if (startDragPosition > value) {
			value-=SNAP_VALUE;
		} else {
			value+=SNAP_VALUE;
		}
		
		// The clamp keeps the index valid when the content is dragged past either end.
		int newPage = Mathf.Clamp(Mathf.RoundToInt(value), 0, Pages.Length - 1);
		
		if (newPage != oldPage) {
			Pages[oldPage].interactable = false;
			oldPage = newPage;
			Pages [newPage].interactable = true;
		}

        //fading effect
        for (int i = 0 ; i < Pages.Length ; i++) {
			if (i == newPage) {
				Pages[i].alpha = Mathf.Lerp(Pages[i].alpha, 1, 5*Time.deltaTime);
			} else {
				// Pages other than the current one fade towards 0.2 alpha, reusing SNAP_VALUE.
				Pages[i].alpha = Mathf.Lerp(Pages[i].alpha, SNAP_VALUE, 3*Time.deltaTime);
			}
		}
		
		paginationToggles [newPage].isOn = true;


        //the actual scrolling
        if (lerp) {
	        // Lerping stops within 1 unit of the target page.
	        if (Mathf.Abs(ContentTransform.anchoredPosition.x + (newPage * 1170)) > 1) {
				ContentTransform.anchoredPosition = new Vector2 (Mathf.Lerp(ContentTransform.anchoredPosition.x, -newPage*1170, 20*Time.deltaTime), 0);
			} 
		}
    }
}

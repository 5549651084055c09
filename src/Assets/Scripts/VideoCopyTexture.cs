/*
 * Each frame, while the source player is playing or paused, points this object's MeshRenderer
 * material at the player's video texture, reassigning only when the texture has changed.
 */
using UnityEngine;

public class VideoCopyTexture : MonoBehaviour
{
	public MediaPlayerCtrl m_srcVideo;
	void Start()
	{
		
	}
	
	void Update()
	{
		if(m_srcVideo != null)
		{
			if(m_srcVideo.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED || m_srcVideo.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
			{
				if(m_srcVideo.GetVideoTexture() != null && GetComponent<MeshRenderer>().material.mainTexture != m_srcVideo.GetVideoTexture())
				{
					GetComponent<MeshRenderer>().material.mainTexture = m_srcVideo.GetVideoTexture();
				}
			}
		}
	}
}

/*
 * Popup close button: it finds and caches the nearest ancestor Lobby_RoboInfo_v2, then closes its
 * popup with the back sound; if none is found, it does nothing.
 */
using UnityEngine;

public class Lobby_RoboInfo_Popup_Button : MonoBehaviour
{
	Lobby_RoboInfo_v2 m_pRoboInfo	= null;
	
	void OnClick()
	{
		if (m_pRoboInfo == null)
		{
			for (Transform iter = transform.parent; m_pRoboInfo == null && iter != null; iter = iter.parent)
			{
				if (iter != null)
					m_pRoboInfo	= iter.GetComponent<Lobby_RoboInfo_v2>();
			}
		}
		
		if (m_pRoboInfo != null)
		{
			GameManager.Instance.m_pSoundManager.PlayButtonBack();
			m_pRoboInfo.OpenPopup(false);
		}
	}
}

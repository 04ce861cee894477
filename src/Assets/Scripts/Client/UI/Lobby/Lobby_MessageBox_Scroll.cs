/*
 * Each frame, enables this object's collider only while the scroll bar sprite's object is active.
 */
using UnityEngine;

public class Lobby_MessageBox_Scroll : MonoBehaviour {

    public UISprite m_pScrollBar;

	void Start () {
	
	}
	
	void Update () {
        if(!m_pScrollBar.gameObject.activeSelf)
            transform.collider.enabled = false;
        else
            transform.collider.enabled = true;
	}
}

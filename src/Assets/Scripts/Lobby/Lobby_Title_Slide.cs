/*
 * Turns a quick horizontal swipe on the lobby title into a colony list change. The press and
 * release handlers record position and time, and the release handler does the check.
 */
using UnityEngine;

public class Lobby_Title_Slide : MonoBehaviour {

	float m_fSwapeStartTime;
	float m_fSwapeEndTime;

	Vector3 m_vOnPressPos;
	Vector3 m_vOnReleasePos;

	void Start () {
	}

	void Update () {
	}

	void OnPress(bool isPressed){
		if(isPressed){
			TitlePress();
		}else{
			TitleRelease();
		}
	}

	void TitlePress(){
		m_vOnPressPos = UI_LobbyManager.GetMousePositionToLocal();
		m_fSwapeStartTime = Time.timeSinceLevelLoad;
	}

	void TitleRelease(){
		m_vOnReleasePos = UI_LobbyManager.GetMousePositionToLocal();
		m_fSwapeEndTime = Time.timeSinceLevelLoad;

		// Only a release within 0.4 seconds of the press counts as a swipe.
		if(m_fSwapeEndTime - m_fSwapeStartTime < 0.4f){
			Vector3 vDir = m_vOnPressPos - m_vOnReleasePos;
			vDir.z = 0;

			float fDistance = Vector3.Distance(m_vOnReleasePos, m_vOnPressPos);

			Vector3 vRight = new Vector3(1, 0, 0);
			Vector3 vUp = new Vector3(0, 1, 0);

			vDir.Normalize();

			// The dot product is scaled by Rad2Deg, so the test below passes when the dot
			// product's absolute value is under about 0.349.
			float fVertical = Vector3.Dot(vDir, vUp) * Mathf.Rad2Deg;
			float fHorizontal = Vector3.Dot(vDir, vRight);

			// Pressing at (100,0) and releasing at (40,0) gives a direction of (1,0), a vertical
			// value of 0 and a distance of 60, so ChangeColonyList gets true; a rightward swipe
			// gives false.
			if(Mathf.Abs(fVertical) < 20 && fDistance > 30){
				UI_LobbyManager.ChangeColonyList(fHorizontal >= 0);
			}
		}
	}
}

/*
 * Opens the project URL from DevelopInfo when clicked.
 */
using UnityEngine;

public class Lobby_Friend_Review : MonoBehaviour {
	void OnClick () {
		Application.OpenURL(DevelopInfo.GetProjectURL());
	}
}

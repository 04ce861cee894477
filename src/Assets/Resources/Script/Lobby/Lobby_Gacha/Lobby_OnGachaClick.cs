/*
 * Clicking this object deactivates its parent GameObject, which hides the parent together with
 * this object.
 */
using UnityEngine;

public class Lobby_OnGachaClick : MonoBehaviour {

	void OnClick() {
        gameObject.transform.parent.gameObject.SetActive(false);
	}
}

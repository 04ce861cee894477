/*
 * Passes click and press events on this sprite up to its parent object.
 */
using UnityEngine;

public class Select_List_Context_Sprite : MonoBehaviour
{
	void OnClick(){
		if (transform.parent != null) {
			transform.parent.SendMessage ("OnClick");
		}
	}

	// 눌림
	void OnPress(bool bPressed){
		if (transform.parent != null) {
			transform.parent.SendMessage("OnPress", bPressed);
		}
	}
}

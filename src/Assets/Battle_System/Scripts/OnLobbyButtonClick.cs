/*
 * Forwards the OnClick message to ControlScene as a button click, or as a double click when it
 * comes within 0.3 seconds of the previous click; with no ControlScene, clicks are dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnLobbyButtonClick : MonoBehaviour {

	public UISceneBase ControlScene;

	public bool bDoubleClickDelay;
	public int ButtonID = 999;

	IEnumerator DoubleClickDelay(){
		bDoubleClickDelay = true;
		yield return StartCoroutine(RUtil._WaitForSecound(0.3f));
		bDoubleClickDelay = false;
	}

	void OnClick () {
		if(ControlScene == null)return;

		if(bDoubleClickDelay){
			ControlScene.OnButtonDBLClick(ButtonID);
		}
		else{
			ControlScene.OnButtonClick(ButtonID);
		}
		StartCoroutine(DoubleClickDelay());
	}
}

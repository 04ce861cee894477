/*
 * Rebuilds a UIGrid of list items: it destroys the old children, then creates 20 copies of a
 * template, or 30 for lobby index 1 to 3. Each item is labeled with an index-dependent prefix and
 * its number, and the grid is repositioned after each step.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_GridItemAdd : MonoBehaviour
{
	public GameObject pItemContext;
	
	public UI_LobbyManager pLobbyManager;
	
	List<GameObject> pChildObject = new List<GameObject> ();
	
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void DestroyItems ()
	{
		int i = 0;
		
		if (pChildObject.Count > 0) {
			for (i = 0; i < pChildObject.Count; i++) {
				GameObject pObject = pChildObject [i];
				// Detached first because Destroy only takes effect at the end of the frame, and
				// Reposition would otherwise still lay out the old items.
				pObject.transform.parent = null;
				Destroy (pObject);
			}
			pChildObject.Clear ();
		}
		
		GetComponent<UIGrid> ().Reposition ();
	}
	
	public void InitItem ()
	{
		DestroyItems ();
		
		string strText = string.Empty;
		
		int iCount = 20;
		
		switch (pLobbyManager.iLobbyIndex) {
		case 1:
			strText = "던전 ";
			iCount = 30;
			break;
		case 2:
			strText = "몬스터 ";
			iCount = 30;
			break;
		case 3:
			strText = "샵 ";
			iCount = 30;
			break;
		}
		
		for (int i = 0; i < iCount; i++) {
			GameObject pObject = Instantiate (pItemContext, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			
			pObject.transform.parent = this.transform;
			pObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			
			pObject.GetComponentInChildren<UILabel> ().text = strText + i.ToString ();
			
			pChildObject.Add (pObject);
		}
		GetComponent<UIGrid> ().Reposition ();
	}
}

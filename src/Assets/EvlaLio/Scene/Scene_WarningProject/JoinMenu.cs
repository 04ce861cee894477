using UnityEngine;

public class JoinMenu : OnClick_Parent {
	/// <summary>
	/// -1 means no choice yet. A click sets 0 or 1 by sprite name, and any other name leaves the
	/// value unchanged.
	/// </summary>
	public int m_iJoinType = -1;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void OnChildClick(string ObjectName) {
		if(ObjectName.CompareTo("Sprite_JoinKakao") == 0) {
			m_iJoinType = 0;
		} else if(ObjectName.CompareTo("Sprite_JoinNormal") == 0) {
			m_iJoinType = 1;
		}
	}

	public override void OnChildPress(string ObjectName, bool bPressed) {
	}
}

using UnityEngine;

public class OnClickBlock : MonoBehaviour
{
	void OnClick ()
	{
		Debug.Log ("AA");
	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

public class OnClickScript : MonoBehaviour
{
	void OnClick ()
	{
		// Takes the first UILabel found under the parent, which may be on a sibling rather than
		// this object.
		string strResult = transform.parent.GetComponentInChildren<UILabel> ().text;
		
		Debug.Log (string.Format ("안녕하세요? {0}번 입니다.", strResult));
	}
}

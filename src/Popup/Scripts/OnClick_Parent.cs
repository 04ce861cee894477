/*
 * Empty virtual hooks for click and press events forwarded by child buttons.
 */
using UnityEngine;

public class OnClick_Parent : MonoBehaviour {
	
	public virtual void OnChildClick(string ObjectName){}
	
	public virtual void OnChildPress(string ObjectName, bool bPressed){}
}

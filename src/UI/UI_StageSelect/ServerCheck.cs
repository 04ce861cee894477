/*
 * Component with a label field and an empty Awake method.
 */
using UnityEngine;

public class ServerCheck : MonoBehaviour 
{
	UILabel m_pLabel;
	#region UnityFunction
	void Awake ()
	{
	}
	#endregion
}

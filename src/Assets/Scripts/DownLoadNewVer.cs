/*
 * Sprite_OK opens DevelopInfo's project URL; any other child click quits the application.
 */
using UnityEngine;

public class DownLoadNewVer : OnClick_Parent
{
	public bool m_bIsOpen = true;

	public override void OnChildClick (string ObjectName)
	{
		if( ObjectName == "Sprite_OK" ) {
			Application.OpenURL( DevelopInfo.GetProjectURL() );
		}
		else {
			Debug.Log("exit game");
			Application.Quit();
		}
	}
}

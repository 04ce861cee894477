/*
 * Back button for the robot info view: it plays the back sound, then switches to the battleship
 * lobby from battleship info, or otherwise forwards a click to the Lobby_RoboInfo_v2 four parents
 * up.
 */
using UnityEngine;

public class Lobby_RoboInfo_BackButton : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {        
	}
	
	// Update is called once per frame
	void Update () 
    {		
	}
    	
    void OnClick()
    {
        GameManager.Instance.m_pSoundManager.PlayButtonBack();

        if (UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_BattleShipInfo)
        {
            UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_BattleShip);
        }
        else
        {
            transform.parent.parent.parent.parent.GetComponent<Lobby_RoboInfo_v2>().OnClick(0);
        }
    }
}

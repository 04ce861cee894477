/*
 * Forwards touches to a lobby panel above this object, chosen by the lobby type current at each
 * event; battleship clicks switch the lobby instead.
 */
using UnityEngine;

public class Lobby_RoboInfo_Touch : MonoBehaviour
{
	private Lobby_RoboInfo_v2 m_pRoboInfo;
	private Lobby_BattleShipInfo m_pBattleShipInfo;

	void OnClick()
	{
		// The lookup reruns until a robo panel is cached, so in battleship mode the parent is
		// fetched on every event.
		if (m_pRoboInfo == null)
		{
			if (UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_BattleShipInfo)
			{
				m_pBattleShipInfo = transform.parent.GetComponent<Lobby_BattleShipInfo>();
			}
			else
			{
				// The robo panel is four levels up.
				m_pRoboInfo = transform.parent.parent.parent.parent.GetComponent<Lobby_RoboInfo_v2>();
			}
		}


		// A found battleship panel takes precedence over the robo panel.
		if (m_pBattleShipInfo != null)
		{
			UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_BattleShip);
		}
		else if (m_pRoboInfo != null)
		{
			m_pRoboInfo.OnClick(0);
		}
	}

	public void OnPress(bool bPressed)
	{
		if (m_pRoboInfo == null)
		{
			if (UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_BattleShipInfo)
			{
				m_pBattleShipInfo = transform.parent.GetComponent<Lobby_BattleShipInfo>();
			}
			else
			{
				m_pRoboInfo = transform.parent.parent.parent.parent.GetComponent<Lobby_RoboInfo_v2>();
			}
		}

		// Presses are forwarded only to the robo panel.
		if (m_pRoboInfo != null)
		{
			m_pRoboInfo.OnPress(bPressed);
		}
	}
}

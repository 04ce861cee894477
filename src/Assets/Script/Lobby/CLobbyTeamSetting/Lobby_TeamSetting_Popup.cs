/*
 * Handles the reset confirmation popup. Any child click closes it through the team setting's
 * PopdownResetMenu, and only the OK button first resets the selected team and refreshes the
 * inventory.
 */
using UnityEngine;

public class Lobby_TeamSetting_Popup : OnClick_Parent {
	
	//-----------------------------------------------------------
	// 변수들
	//-----------------------------------------------------------
	
	// 로비 매니저
	private UI_LobbyManager	m_pLobbyManager;
	
	//-----------------------------------------------------------
	// 초기화
	//-----------------------------------------------------------
	
	void Awake()
	{
		// 로컬라이즈 처리
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
	}
	
	//-----------------------------------------------------------
	// 자식이 클릭되었을 때 처리함.
	//-----------------------------------------------------------
	
	public override void OnChildClick(string ObjectName)
	{
		// The lobby manager is found on first click.
		if( m_pLobbyManager == null )
			RUtil.GetLobbyManager( transform.parent, out m_pLobbyManager );
		
		if( ObjectName == "Sprite_Btn_OK" )
		{
			// 실제 로봇들 교체
			InfoMyChar.ResetSelectTeam();
			
			// 팀 설정 갱신
			m_pLobbyManager.GetTeamSetting().RefreshInventory();
		}
		
		// Runs for every child click, OK included, so any button closes the popup.
		m_pLobbyManager.GetTeamSetting().PopdownResetMenu();
	}
}

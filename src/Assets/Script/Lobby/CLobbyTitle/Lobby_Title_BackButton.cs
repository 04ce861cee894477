/*
 * Sends a back-button click to the nearest UI_LobbyManager found by walking up the ancestors; the
 * search runs once, on the first click.
 */
using UnityEngine;

public class Lobby_Title_BackButton : MonoBehaviour {
	
	//-----------------------------------------------------------
	// 변수들
	//-----------------------------------------------------------
	private UI_LobbyManager		m_pLobbyManager;
	private bool	m_bInitialize = false;
	
	//-----------------------------------------------------------
	// 초기화
	//-----------------------------------------------------------
	
	private void Initialize()
	{
		// The loop moves up before checking, so the search starts at the grandparent and never
		// checks the direct parent.
		Transform pTransform = transform.parent;
		while( m_pLobbyManager == null )
		{
			pTransform = pTransform.parent;
			// Stops at the root, leaving m_pLobbyManager null when no ancestor has the component.
			if( pTransform == null ) break;
			
			m_pLobbyManager = pTransform.GetComponent<UI_LobbyManager>();
		}
		
		// Marked initialized even when nothing was found, so the search is not retried.
		m_bInitialize = true;
	}
	
	//-----------------------------------------------------------
	// 버튼이 클릭되었을 때
	//-----------------------------------------------------------
	void OnClick()
	{
		if( m_bInitialize == false )	Initialize();
		
		m_pLobbyManager.OnBackButtonClick();
	}
}

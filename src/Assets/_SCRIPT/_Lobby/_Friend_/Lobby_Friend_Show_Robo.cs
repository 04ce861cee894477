/*
 * A list entry that tells a tap from a long press. Both handlers initialize on first use and
 * ignore input while the main list's sort window is open. A hold past 0.6 s shows robot info for
 * m_iButtonIndex % 1000 and sets m_bShowRobo, so the click that follows is swallowed. Otherwise a
 * click passes the button index to OnContextClick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Friend_Show_Robo : OnClick_Parent {

	public Select_List_Context select_list_context;
    
    
    
    
	private bool		m_bIsPress;
	private bool		m_bShowRobo;
	UI_LobbyManager m_pLobbyManager;
		   
    private bool m_bInitialize;
    
	void Initialize() {
		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );
		

		
		Transform pParent = transform.parent;
		while( m_pLobbyManager == null ){
			pParent = pParent.parent;
			if( pParent == null ) break;
			m_pLobbyManager = pParent.GetComponent< UI_LobbyManager >();
		}
		
		m_bInitialize = true;
	}
   
    

    public override void OnChildClick( string ObjectName )
    {   
		if( !m_bInitialize ) {Initialize();}
	
		if( m_pLobbyManager.m_pMainList.GetisSortWndOpen() ) {return;}
    	
		m_bIsPress = false;
		
		if( !m_bShowRobo  ) {
			m_pLobbyManager.OnContextClick(select_list_context.m_iButtonIndex);
		}
		
		// Cleared after every click so the next tap is handled normally.
		m_bShowRobo = false;

    }
    
    
    


    public override void OnChildPress( string ObjectName, bool bPressed )
    {   
		if( !m_bInitialize ) {Initialize();}
		
		if( m_pLobbyManager.m_pMainList.GetisSortWndOpen() ) {return;}
		
        if( bPressed && !m_bIsPress )
		{
			m_bIsPress = true;
			// Reset at each new press so an earlier long press cannot block the next tap.
			m_bShowRobo = false;

			StartCoroutine( OnPressCheck() );
		}
		else if( !bPressed )
		{
			m_bIsPress = false;
		}
    }
 	
    IEnumerator OnPressCheck()
    {   
		float fDt = 0.0f;
		
		while( m_bIsPress )
		{   
			if( fDt > 0.6f )
			{   
				m_bIsPress = false;
				m_bShowRobo = true;
				
				m_pLobbyManager.ShowRoboInfo( select_list_context.m_iButtonIndex % 1000, true );
				
			}

			yield return new WaitForEndOfFrame();
			
			fDt += Time.deltaTime;
		}		
    }
}

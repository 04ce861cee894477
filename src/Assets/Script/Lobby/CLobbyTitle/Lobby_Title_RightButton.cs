/*
 * Runs the title bar's right context button. A click sends m_iButtonIndex, which
 * Lobby_Title.SetTitle sets, to the lobby manager's OnContextClick. SetUISprite initializes
 * lazily, then picks the sprite and the label position for one of three styles.
 */
using UnityEngine;

public class Lobby_Title_RightButton : MonoBehaviour
{
	
	//-----------------------------------------------------------
	// 변수들
	//-----------------------------------------------------------
	
	private UISprite			m_pUISprite;
	
	// 로비 매니저
	private UI_LobbyManager		m_pLobbyManager;
	
	private UILabel				m_pLabel;
	
	public int					m_iButtonIndex;
	
	private bool				m_bInitialize;
	
	//---------------------------------------------------------------------
	// OnClick
	//---------------------------------------------------------------------
	void OnClick()
	{
		// m_pLobbyManager is assigned only in Initialize, which runs from SetUISprite, so a click
		// reaches the manager only after SetUISprite has run at least once.
		m_pLobbyManager.OnContextClick( m_iButtonIndex );
	}
	
	public void SetButtonIndex( int iButtonIndex )
	{
		m_iButtonIndex		= iButtonIndex;
	}
	
	//-----------------------------------------------------------
	// 초기화
	//-----------------------------------------------------------
	private void Initialize()
	{
		// 로컬라이즈 처리
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		// 로비 매니저
		RUtil.GetLobbyManager( transform.parent, out m_pLobbyManager );
		
		// A missing sprite or label returns before m_bInitialize is set, so the next SetUISprite
		// retries Initialize.
		m_pUISprite = GetComponent<UISprite>();
		if( m_pUISprite == null )
		{
			Info.MessageBox( "Lobby_Title_RightButton", "UISprite is NULL" );
			return;
		}
		
		// The label is the sibling named _TitleMoreText under the same parent.
		m_pLabel = transform.parent.Find("_TitleMoreText").GetComponent<UILabel>();
		if( m_pLabel == null )
		{
			Info.MessageBox( "Lobby_Title_RightButton", "UILabel is NULL" );
			return;
		}
		
		m_bInitialize = true;
	}
	
	public void SetUISprite( int iType )
	{
		if( m_bInitialize == false )	Initialize();
		
		// 0 is reset, 1 is right arrow, 2 is change; all three put the button at the same spot and
		// only move the label. Any other value changes nothing.
		switch( iType )
		{
		// reset
		case 0:
			transform.localPosition	= new Vector3( 360, 20, -5 );
			m_pUISprite.spriteName	= "Titlebar_Reset";
			// NGUI's MakePixelPerfect resizes the sprite to the native size of the newly chosen
			// image.
			m_pUISprite.MakePixelPerfect();
			m_pLabel.transform.localPosition	= new Vector3( 289, -11.5f, 0 );
			break;
		// right
		case 1:
			transform.localPosition	= new Vector3( 360, 20, -5 );
			m_pUISprite.spriteName	= "Titlebar_right";
			m_pUISprite.MakePixelPerfect();
			m_pLabel.transform.localPosition	= new Vector3( 215, 18, 0 );
			break;
		// change
		case 2:
			transform.localPosition	= new Vector3( 360, 20, -5 );
			m_pUISprite.spriteName	= "Titlebar_change";
			m_pUISprite.MakePixelPerfect();
			m_pLabel.transform.localPosition	= new Vector3( 289, -11.5f, 0 );
			break;
		}
	}
}

/*
 * Hosts the capsule reveal as a full-screen panel and decides when to leave it. SetItem activates
 * the panel, pauses the lobby's rolling script, loads the background atlas and starts
 * Lobby_Egg_GetItem with rolling on. AutoTurnOff waits for that animation, then for a background
 * click, which OnChildClick ignores while the animation runs. It then opens the robot info for the
 * next queued item or the single result, and waits for that view to appear. Only then does it
 * restore the rolling script and hide itself.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Egg_Main : OnClick_Parent {

	public Lobby_Egg_GetItem		m_pItem;

	bool							m_bInitialize;
	public bool						m_bNextMove;

	UISprite						m_pSpriteBack;
	UI_LobbyManager					m_pLobbyManager;

	public static bool[]			m_bIsClick = new bool[11];

	bool							m_bResourceLoadComplete;
	IEnumerator LoadResource(){
		UIAtlas				pAtlas;
		while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_gacha", "Lobby_Gacha_Back", out pAtlas)){
			yield return StartCoroutine(RUtil._WaitForSecound( 0.01f ) );
		}
		m_pSpriteBack.atlas		= pAtlas;

		m_bResourceLoadComplete = true;
	}
	void OnDestroy(){
		// The atlas is cleared only if LoadResource finished, and at most once.
		if ( m_bDestroying || !m_bResourceLoadComplete ){
			return;
		}

		m_bDestroying = true;
		m_pSpriteBack.atlas		= null;

		m_bResourceLoadComplete = false;
	}
	void Initialize(){
		m_pItem				= transform.Find("Egg").GetComponent<Lobby_Egg_GetItem>();

		Transform pParent	= transform.parent;
		// Searching starts at the grandparent and climbs to the root. The manager stays null if no
		// ancestor has a UI_LobbyManager.
		while ( m_pLobbyManager == null ){
			pParent			= pParent.parent;

			if ( pParent == null ){
				break;
			}

			m_pLobbyManager	= pParent.GetComponent<UI_LobbyManager>();
		}

		m_pSpriteBack		= transform.Find("SpriteBackGround").GetComponent<UISprite>();

		m_bInitialize		= true;
	}

	bool		m_bIsShow;
	public void SetItem( int iItemIndex, int iBoxIndex ){

		m_bNextMove			= false;

		if ( !m_bInitialize ){
			Initialize();
		}

		m_pLobbyManager.SetShowRollingScript( false );
		gameObject.SetActive(true);

		m_bIsShow		= true;

		StartCoroutine(LoadResource());

		m_pItem.SetItem( iItemIndex, true );

		// Runs alongside the egg animation and owns deactivating this panel.
		StartCoroutine( AutoTurnOff( iBoxIndex ) );
	}
	bool	m_bDestroying;
	public override void OnChildClick(string ObjectName)
	{	
		if ( m_pItem.m_bAnimation ){
			return;
		}

		if ( ObjectName == "SpriteBackGround" ){
			// Only a background click after the animation advances AutoTurnOff, and it also
			// removes any ticket shown.
			m_bNextMove		= true;
			m_pItem.DestroyTicket();

		}
	}
	IEnumerator AutoTurnOff( int iBoxIndex ){
		while ( m_pItem.m_bAnimation ){
			yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ) );
		}

		m_bNextMove			= false;

		while ( !m_bNextMove ){
			yield return StartCoroutine(RUtil._WaitForSecound( 0.01f ) );
		}

		// Each close consumes one queued result; when the queue is empty, the single inventory
		// item is shown instead.
		if ( InfoMyChar.Info_GachaInventoryItem11.Count > 0 ){
			m_pLobbyManager.ShowRoboInfo ( InfoMyChar.Info_GachaInventoryItem11.Dequeue(),true );
		}
		else{
			m_pLobbyManager.ShowRoboInfo ( InfoMyChar.Info_GachaInventoryItem,true );
		}
	
		m_pLobbyManager.RareGachaShow();

		yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ) );

		if ( UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_UnitUpgrade ){
			m_pLobbyManager.ShowUpgradeAnimationNext();
			m_pLobbyManager.SetLobbyButtonActive ( true );
		}



		// The panel stays active until the robot info view reports it is visible, so the lobby
		// never shows neither.
		while ( !Lobby_RoboInfo_v2.m_bIsShow ){
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}

		m_pLobbyManager.SetShowRollingScript( true );
		m_bIsShow		= false;
		gameObject.SetActive( false );
	}

	public bool GetIsShow(){
		return m_bIsShow;
	}
}

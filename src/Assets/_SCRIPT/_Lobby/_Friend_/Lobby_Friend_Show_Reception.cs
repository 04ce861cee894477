/*
 * Shows one friend-request mail in a lobby panel and lets the player confirm or cancel it.
 * SetIndex fills the labels and robot icon from the mail data, while LoadAtlas waits for two
 * atlases from the asset-bundle manager. Clicking OK runs AddFriend. It sends an accept packet
 * only in accept mode, deletes matching friend-request mails, clears the local request list and
 * deletes the shown mail, then returns to the previous lobby type. A press held for more than 0.6
 * seconds opens the robot info view through the lobby manager found among the parents.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Friend_Show_Reception : OnClick_Parent {
	
	/// <summary>
	/// Holds the raw index passed to SetIndex. Mail lookups use it modulo 1000, so 1234 reads mail
	/// 234.
	/// </summary>
	private int         m_iIndex;
    private UILabel     m_pLabel_ID;
	private UILabel		m_pLabel_Lv;
	private UILabel		m_pLabel_Rank;
	private UILabel		m_pLabel_TimeSpan;

    private UISprite    m_pRobo_Sprite;
	private UISprite	m_pSpriteBackground;
	private UISprite	m_pSpriteAttribute;

	private UILabel		m_pLabel_Title;
	private UILabel		m_pLabel_Context;
    private UILabel     m_pLabel_Btn_OK;

	private _TMail		m_tMail;

    /// <summary>
    /// Set when OK is clicked and cleared only at the end of AddFriend, so later clicks are ignored
    /// while the packets are in flight.
    /// </summary>
    private bool        m_bButtonClick;
	private bool		m_bIsPress;
	private bool		m_bIsAccept;

	private bool		m_bResourceLoadComplete;

	private bool 		m_bIsInit;
	/// <summary>
	/// Polls every 0.01 seconds until each atlas is available. Lobby_04 goes to the background
	/// before Lobby_02 is requested for the attribute sprite, and only then is loading marked
	/// complete.
	/// </summary>
	IEnumerator LoadAtlas () {
		UIAtlas pAtlas;
		while( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_image",
															"Lobby_04",
															out pAtlas ) ) {
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		m_pSpriteBackground.atlas = pAtlas;

		while( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_image",
															"Lobby_02",
															out pAtlas ) ) {
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}

		m_pSpriteAttribute.atlas = pAtlas;


		m_bResourceLoadComplete = true;
	}

	
	private bool		m_bDestroying;

	/// <summary>
	/// The flag makes the cleanup run only once. Each sprite then drops its atlas reference.
	/// </summary>
	void OnDestroy() {
		if( m_bDestroying ) {return;}
		m_bDestroying = true;

		m_pSpriteBackground.atlas = null;
		m_pSpriteAttribute.atlas = null;
		m_pRobo_Sprite.atlas = null;
		
		m_bResourceLoadComplete = false;	
	}

	UI_LobbyManager m_pLobbyManager;
	
	
	/// <summary>
	/// Runs once, caching children by fixed names, so every named child must exist under this
	/// object.
	/// </summary>
	void Initialize() {
		if( m_bIsInit ) {return;}
		
		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );
		
		m_pLabel_ID = transform.Find( "Label_ID" ).GetComponent< UILabel >();
		m_pLabel_Lv = transform.Find( "Label_Lv" ).GetComponent< UILabel >();
		m_pLabel_Rank = transform.Find( "Label_Rank" ).GetComponent< UILabel >();
		m_pLabel_TimeSpan = transform.Find( "Label_TimeSpan" ).GetComponent< UILabel >();
		
		m_pRobo_Sprite 						= transform.Find( "Robo_Sprite" ).GetComponent< UISprite >();
		m_pSpriteBackground 				= transform.Find( "BackGround" ).GetComponent< UISprite >();
		m_pSpriteAttribute 					= transform.Find( "Sprite_Attribute" ).GetComponent< UISprite >();

		
		m_pLabel_Title = transform.Find( "Label_Title" ).GetComponent< UILabel >();
		m_pLabel_Context = transform.Find( "Label_Context" ).GetComponent< UILabel >();
		m_pLabel_Btn_OK = transform.Find( "Label_Btn_OK" ).GetComponent< UILabel >();




		
		// The loop steps up before it checks, so the search starts at the grandparent. It stops at
		// the root and leaves the manager null if none is found.
		Transform pParent = transform.parent;
		while( m_pLobbyManager == null ){
			pParent = pParent.parent;
			if( pParent == null ) break;
			m_pLobbyManager = pParent.GetComponent< UI_LobbyManager >();
		}
		
		StartCoroutine( LoadAtlas() );
		

		m_bIsInit = true;
	}
	
	
	
	void Start() {
		Initialize();
	}
	
	void Update() {
	}
	
	
	
	public void SetIndex(int iIndex, bool bIsAccept) {
		
		m_bIsAccept = bIsAccept;
		
		// SetIndex can be called before Start. A null cached label means Initialize has not run
		// yet, so it runs here.
		if( m_pLabel_ID == null) Initialize();
		
		m_iIndex = iIndex;
		
		m_tMail = InfoMyChar.GetMailData(iIndex % 1000);
		
		//수락
		m_pLabel_Title.text = StringManager.GetGameString(513101, -1);
		
		//아이디
		m_pLabel_ID.text = m_tMail.m_pFriend.m_strFriendName;
		
		//레벨
		m_pLabel_Lv.text =  StringManager.GetGameString(511001, -1) + m_tMail.m_pFriend.m_tRobot.m_iLevel.ToString();
		
		//랭크
		m_pLabel_Rank.text = StringManager.GetGameString(511002, -1) + m_tMail.m_pFriend.m_iLevel.ToString();
		
		//시간
		m_pLabel_TimeSpan.text = StringManager.GetGameString(511003, -1) +
			string.Format(
			StringManager.GetGameString(511004, -1),
			(int)RUtil.GetTimeNow().Subtract(m_tMail.m_TimeAdd).TotalMinutes);
	
	
    	// The sprite is set directly, even if LoadAtlas has not finished.
    	GameManager.Instance.m_pABManager.SetRobotIcon(m_tMail.m_pFriend.m_tRobot.m_iRobotIndex, m_pRobo_Sprite);
    	
    	// The same flag later decides whether AddFriend sends the accept packet.
    	if(bIsAccept) {
    		m_pLabel_Context.text = StringManager.GetGameString(513102, -1);
    		m_pLabel_Btn_OK.text = StringManager.GetGameString(513109, -1);
    	}else {
    		m_pLabel_Context.text = StringManager.GetGameString(513107, -1);
    		m_pLabel_Btn_OK.text = StringManager.GetGameString(513110, -1);
    	}
		
	}
	

	public override void OnChildClick( string ObjectName )
    {
        // Clearing the press flag ends any running long-press timer, so a click does not also open
        // the robot info.
        if( m_bButtonClick ) {return;}
		m_bIsPress = false;
		
        if( ObjectName.CompareTo( "Btn_OK" ) == 0 )
        {
            m_bButtonClick = true;
            StartCoroutine( AddFriend() );
           
        }
        else if( ObjectName.CompareTo( "Btn_Cancel" ) == 0 )
        {
			// Cancel sends nothing and just returns to the previous lobby type.
			UI_LobbyManager.SetNextLobbyType(UI_LobbyManager.GetBackLobbyType());
        }   
    }
    
    
    IEnumerator AddFriend() {
    	GameManager.Instance.ShowLoadingCicle( 0.0f, 0.0f, 0.0f, true );
    	
    	//수락인경우
    	if(m_bIsAccept) {
    		//수락 패킷
    		GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_AcceptFriend(m_tMail.m_pFriend.m_lFriendIndex) );
			// Each packet is followed by polling m_bOK every 0.01 seconds before the next step.
			while( !GameManager.Instance.m_pNetworkManager.m_bOK ) {
				yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
			}
    	}
    	
    	
    	//친구요청온거가 보이면 삭제
    	for(int i = 0; i < InfoMyChar.Info_Friend_Request.Count; ++i ) {
    		// Every request from the same friend gets its own delete packet, each one awaited in
    		// turn. The whole local list is cleared afterwards.
    		if(InfoMyChar.Info_Friend_Request[i].m_pFriend.m_lFriendIndex == m_tMail.m_pFriend.m_lFriendIndex) {
    			//친구 삭제 패킷
		        GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_DeleteMail(InfoMyChar.Info_Friend_Request[i].m_strUniqueID) );
				while( !GameManager.Instance.m_pNetworkManager.m_bOK ) {
					yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
				}
    		}
    	
    	}
    	
    	//친구 요청온애들 다 지움
    	InfoMyChar.Info_Friend_Request.Clear();
    	
		//실제 요청 삭제
   		GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_DeleteMail(m_tMail.m_strUniqueID) );
		// The shown mail is deleted last. Only then is the loading circle hidden, the button
		// unlocked and the lobby switched back.
		while( !GameManager.Instance.m_pNetworkManager.m_bOK ) {
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		GameManager.Instance.HideLoadingCicle( false );
		
		m_bButtonClick = false;
		
		UI_LobbyManager.SetNextLobbyType(UI_LobbyManager.GetBackLobbyType());


    }
	
	
    public override void OnChildPress( string ObjectName, bool bPressed )
    {   
        // A new press starts a timer only if none is running. A release clears the flag, which
        // ends that timer.
        if( bPressed && !m_bIsPress )
		{
			m_bIsPress = true;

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
			// Time builds up after each end-of-frame wait. Clearing the flag makes the view open
			// once and ends the loop.
			if( fDt > 0.6f )
			{   
				m_bIsPress = false;

				m_pLobbyManager.ShowRoboInfo( InfoMyChar.GetMailData(m_iIndex % 1000).m_pFriend.m_tRobot, true );
				
			}

			yield return new WaitForEndOfFrame();
			
			fDt += Time.deltaTime;
		}		
    }
}

/*
 * Fills one lobby list row with a friend's data and handles the row's buttons. SetData copies the
 * friend record into fields and hashes the user id. It shortens the nickname to fit, picks which
 * buttons to show by friend type, then calls SetFriendButton, which sets each button's sprite,
 * text and colour from manager queries. OnChildClick ignores any button showing the disabled
 * sprite and otherwise starts a coroutine that confirms by dialog, polls the network manager's
 * m_bOK flag or waits on the Kakao manager, reports errors in dialogs and refreshes the buttons.
 * The portrait comes from the manager's cache or from _GetKakaoPortrat, which drops its result if
 * SetData has since bound the row to another friend.
 */
using UnityEngine;
using System.Collections;


public class Lobby_List_ItemKakaoFriend : Lobby_List_ItemBase
{
	private UILabel		m_pLabel_KakaoNickName;
	private UILabel		m_pTimeSpan;
	private UILabel		m_pLabel_Present;
	private UILabel		m_pLabel_InviteFriend;
	private UILabel		m_pLabel_InviteGame;

	//! Button
	private GameObject	m_pBtn_Present;
	private GameObject	m_pBtn_InviteFriend;
	private GameObject	m_pBtn_InviteGame;
	private UISprite	m_pSprite_Present;
	private UISprite	m_pSprite_InviteFriend;
	private UISprite	m_pSprite_InviteGame;

	private UITexture	m_pTexture_Portrat		= null;

	//! KakaoData
	private string		m_strProfileURL			= null;
	/// <summary>
	/// MD5 of m_strID from RUtil.MD5HashCrypt. It is the key for every manager query, cache lookup
	/// and server packet, while the raw m_strID goes only to the KakaoTalk_Send calls.
	/// </summary>
	private string		m_strHashedID			= null;
	private string		m_strID					= null;
	private string		m_strNickName			= null;

	/// <summary>
	/// When true, SetFriendButton greys out both the present and the game invite buttons, and
	/// _Send_Gift refuses with a dialog.
	/// </summary>
	private bool		m_bMessageBlocked		= false;
	/// <summary>
	/// Set true when a portrait download starts and reset to false by SetData; the download loop
	/// stops waiting as soon as it reads false.
	/// </summary>
	private bool		m_bDownloadProfile		= false;
	private bool		m_bSupportedDevice		= false;

	/// <summary>
	/// Index 3 is the shared disabled look. OnChildClick compares each button's current sprite name
	/// with it, so any button given index 3 ignores clicks.
	/// </summary>
	private string[]	m_strButtonSpriteName	= new string[4];

	//! 초기화
	public override void AdditionalComponentsInitialize()
	{
		// Each Find looks up a child by name under m_pTransform_Base. A missing child makes Find
		// return null, and the following GetComponent or gameObject access then throws. SetData
		// and the click handlers depend on all of these fields being set.
		m_pTexture_Portrat = m_pTransform_Base.Find( "Texture_Portrat" ).GetComponent< UITexture >();
		m_pTexture_Portrat.width = 110;
		m_pTexture_Portrat.height = 110;

		m_pLabel_KakaoNickName = m_pTransform_Base.Find( "Label_KakaoNickName" ).GetComponent< UILabel >();
		m_pTimeSpan = m_pTransform_Base.Find( "Label_TimeSpan" ).GetComponent< UILabel >();
		m_pLabel_Present = m_pTransform_Base.Find( "Label_Present" ).GetComponent< UILabel >();
		m_pLabel_InviteFriend = m_pTransform_Base.Find( "Label_InviteFriend" ).GetComponent< UILabel >();
		m_pLabel_InviteGame = m_pTransform_Base.Find( "Label_InviteGame" ).GetComponent< UILabel >();

		m_pBtn_Present = m_pTransform_Base.Find( "Btn_Present" ).gameObject;
		m_pBtn_InviteFriend = m_pTransform_Base.Find( "Btn_InviteFriend" ).gameObject;
		m_pBtn_InviteGame = m_pTransform_Base.Find( "Btn_InviteGame" ).gameObject;
		m_pSprite_Present = m_pBtn_Present.GetComponent< UISprite >();
		m_pSprite_InviteFriend = m_pBtn_InviteFriend.GetComponent< UISprite >();
		m_pSprite_InviteGame = m_pBtn_InviteGame.GetComponent< UISprite >();

		m_strButtonSpriteName[ 0 ] = "btn_addene_05";
		m_strButtonSpriteName[ 1 ] = "btn_addfriend_03";
		m_strButtonSpriteName[ 2 ] = "btn_addfriend_04";
		m_strButtonSpriteName[ 3 ] = "btn_addfriend_02";
	}

	//! 카카오 버튼
	private void SetFriendButton()
	{
		//! 선물하기
		if( m_bMessageBlocked == false )
		{
			// The present button is enabled only when messages are not blocked and the manager
			// says a present can be sent. When blocked, it keeps the sendable text but uses the
			// disabled sprite and grey colour.
			if( GameManager.Instance.m_pKakao_Manager.IsPresentSendable( m_strHashedID ) == true )
			{
				m_pSprite_Present.spriteName = m_strButtonSpriteName[ 0 ];
				m_pLabel_Present.text = string.Format( StringManager.GetGameString( 40035, -1 ), 3 );
				m_pLabel_Present.color = Color.white;
			}
			else
			{
				m_pSprite_Present.spriteName = m_strButtonSpriteName[ 3 ];
				m_pLabel_Present.text = StringManager.GetGameString( 40051, -1 );
				m_pLabel_Present.color = Color.gray;
			}
		}
		else
		{
			m_pSprite_Present.spriteName = m_strButtonSpriteName[ 3 ];
			m_pLabel_Present.text = string.Format( StringManager.GetGameString( 40035, -1 ), 3 );
			m_pLabel_Present.color = Color.gray;
		}

		//! 친구초대
		if( GameManager.Instance.m_pKakao_Manager.GetIsGameFriendByKakaoID( m_strHashedID ) == false )
		{
			if( GameManager.Instance.m_pKakao_Manager.IsFriendRequestable( m_strHashedID ) == true )
			{
				m_pSprite_InviteFriend.spriteName = m_strButtonSpriteName[ 1 ];
				m_pLabel_InviteFriend.text = StringManager.GetGameString( 40050, -1 );
				m_pLabel_InviteFriend.color = Color.white;
			}
			else
			{
				m_pSprite_InviteFriend.spriteName = m_strButtonSpriteName[ 3 ];
				m_pLabel_InviteFriend.text = StringManager.GetGameString( 40059, -1 );
				m_pLabel_InviteFriend.color = Color.gray;
			}
		}
		else
		{
			m_pSprite_InviteFriend.spriteName = m_strButtonSpriteName[ 3 ];
			m_pLabel_InviteFriend.text = StringManager.GetGameString( 40052, -1 );
			m_pLabel_InviteFriend.color = Color.yellow;
		}

		//! 게임초대
		if( m_bMessageBlocked == false )
		{
			// The label text is the same in all four branches; only the sprite and colour change.
			// The button is enabled only when messages are not blocked, the friend is invitable
			// and the device is supported.
			if( GameManager.Instance.m_pKakao_Manager.IsInvitable( m_strHashedID ) == true )
			{
				if( m_bSupportedDevice == true )
				{
					m_pSprite_InviteGame.spriteName = m_strButtonSpriteName[ 2 ];
					m_pLabel_InviteGame.text = StringManager.GetGameString( 40053, -1 );
					m_pLabel_InviteGame.color = Color.white;
				}
				else
				{
					m_pSprite_InviteGame.spriteName = m_strButtonSpriteName[ 3 ];
					m_pLabel_InviteGame.text = StringManager.GetGameString( 40053, -1 );
					m_pLabel_InviteGame.color = Color.gray;
				}
			}
			else
			{
				m_pSprite_InviteGame.spriteName = m_strButtonSpriteName[ 3 ];
				m_pLabel_InviteGame.text = StringManager.GetGameString( 40053, -1 );
				m_pLabel_InviteGame.color = Color.gray;
			}
		}
		else
		{
			m_pSprite_InviteGame.spriteName = m_strButtonSpriteName[ 3 ];
			m_pLabel_InviteGame.text = StringManager.GetGameString( 40053, -1 );
			m_pLabel_InviteGame.color = Color.gray;
		}
	}

	//! 데이터 설정
	public override void SetData( Lobby_List_DataBase pData )
	{
		Initialize();

		// Throws InvalidCastException if the row is handed any other Lobby_List_DataBase type.
		Lobby_List_DataKakaoFriend	pDataDetail = ( Lobby_List_DataKakaoFriend )pData;

		// Cleared first so the previous friend's portrait is not shown while the new one is looked
		// up or downloaded.
		m_pTexture_Portrat.mainTexture = null;

		m_iIndex = pData.m_iIndex;
		m_iButtonIndex	= pData.m_iButtonIndex;
		m_strProfileURL	= string.Empty;
		m_strHashedID	= string.Empty;
		m_strNickName	= string.Empty;
		m_strID			= string.Empty;
		// Clearing this flag ends the wait loop of a download started for the previous binding.
		// Its hash check then discards the result.
		m_bDownloadProfile = false;
		m_bSupportedDevice = false;
		m_strProfileURL	= pDataDetail.m_tFriendData.m_pKakaoFriend.profileImageUrl;
		m_strID			= pDataDetail.m_tFriendData.m_pKakaoFriend.userid;
		m_strHashedID	= RUtil.MD5HashCrypt( m_strID );
		m_bMessageBlocked = pDataDetail.m_tFriendData.m_pKakaoFriend.messageBlocked;
		m_strNickName	= pDataDetail.m_tFriendData.m_pKakaoFriend.nickname;
		m_bSupportedDevice = pDataDetail.m_tFriendData.m_pKakaoFriend.supportedDevice;

		m_pLabel_KakaoNickName.text = m_strNickName;
		// Rendered width of the label, found by scaling its relative size by its transform's x
		// scale.
		float fXScale = m_pLabel_KakaoNickName.relativeSize.x * m_pLabel_KakaoNickName.transform.localScale.x;

		string strOriginNickName = pDataDetail.m_tFriendData.m_pKakaoFriend.nickname;
		int iTrimCount = 0;
		// Each pass cuts one more character from the end of the original nickname and appends
		// "....", then reads the width again. For example, a 20-character name that measures 300
		// is retried as 19 characters plus "....", then 18, and so on until the width is 260 or
		// less.
		while( fXScale > 260.0f )
		{
			iTrimCount++;
			m_pLabel_KakaoNickName.text = strOriginNickName.Substring( 0, strOriginNickName.Length -iTrimCount ) + "....";
			fXScale = m_pLabel_KakaoNickName.relativeSize.x * m_pLabel_KakaoNickName.transform.localScale.x;
		}

		m_pTimeSpan.text = string.Empty;

		// Friend type 1 shows the present and friend request buttons and hides game invite. Any
		// other value does the reverse. Both cases take the background atlas from the data object.
		switch( pDataDetail.m_tFriendData.m_iFriendType )
		{
		case 1 :
			{
				m_pSprite_BackGround.atlas = pDataDetail.m_pBackground_Atlas;
				m_pSprite_BackGround.spriteName = "list_friend2";

				m_pBtn_Present.SetActive( true );
				m_pBtn_InviteFriend.SetActive( true );
				m_pBtn_InviteGame.SetActive( false );
				m_pLabel_Present.gameObject.SetActive( true );
				m_pLabel_InviteFriend.gameObject.SetActive( true );
				m_pLabel_InviteGame.gameObject.SetActive( false );
			}
			break;
		default :
			{
				m_pSprite_BackGround.atlas = pDataDetail.m_pBackground_Atlas;
				m_pSprite_BackGround.spriteName = "list_manage";

				m_pBtn_Present.SetActive( false );
				m_pBtn_InviteFriend.SetActive( false );
				m_pBtn_InviteGame.SetActive( true );
				m_pLabel_Present.gameObject.SetActive( false );
				m_pLabel_InviteFriend.gameObject.SetActive( false );
				m_pLabel_InviteGame.gameObject.SetActive( true );
			}
			break;
		}


		//! 카카오 버튼
		SetFriendButton();

		// 이미 다운로드된 게 있으면 등록
		m_pTexture_Portrat.mainTexture = GameManager.Instance.m_pKakao_Manager.GetProfileImage( m_strHashedID );
		
		// With nothing cached, the portrait is downloaded when a URL exists; otherwise the
		// manager's no-profile texture is shown.
		if( m_pTexture_Portrat.mainTexture == null )
		{
			if ( !string.IsNullOrEmpty( m_strProfileURL ) )
			{
				StartCoroutine( _GetKakaoPortrat() );
			}
			else
			{
				m_pTexture_Portrat.mainTexture = GameManager.Instance.m_pKakao_Manager.m_pTextureNoProfileImage;
			}
		}
	}

	//! Child Button Click
	public override void OnChildClick( string ObjectName )
	{
		// Clicks are dropped while the owning list is missing or has locked clicks.
		if( m_pLobby_List == null || m_pLobby_List.IsClickLocked == true )
		{
			return;
		}

		m_bPressed = false;

		// These names match the child objects found in AdditionalComponentsInitialize.
		if( ObjectName.CompareTo( "Btn_Present" ) == 0 )
		{
			//! Disable 표시일 때에는 무시한다.
			if( m_pSprite_Present.spriteName == m_strButtonSpriteName[ 3 ] )
			{
				return;
			}

			StartCoroutine( _Send_Gift() );
		}
		else if( ObjectName.CompareTo( "Btn_InviteFriend" ) == 0 )
		{
			//! Disable 표시일 때에는 무시한다.
			if( m_pSprite_InviteFriend.spriteName == m_strButtonSpriteName[ 3 ] )
			{
				return;
			}

			StartCoroutine( _Send_FriendRequest() );
		}
		else if( ObjectName.CompareTo( "Btn_InviteGame" ) == 0 )
		{
			//! Disable 표시일 때에는 무시한다.
			if( m_pSprite_InviteGame.spriteName == m_strButtonSpriteName[ 3 ] )
			{
				return;
			}

			StartCoroutine( _Send_Invite() );
		}
		else
		{
			// A click on any other child is forwarded to the list as OnClick with this row's
			// index.
			m_pLobby_List.SendMessage( "OnClick", m_iIndex );
		}
	}

	//! 선물하기
	private IEnumerator _Send_Gift()
	{
		//! 선물수 제한
		if( Kakao_Manager.m_iGiftPerDay <= GameManager.Instance.m_pKakao_Manager.GetPresentSendCountToday() )
		{
			GameManager.Instance.OpenDialog( string.Empty, StringManager.GetGameString( 40069, -1 ), StringManager.GetGameString( 50003, -1 ), string.Empty );
			while( GameManager.Instance.GetIsDialogOpen() )
			{
				yield return new WaitForEndOfFrame();
			}

			// Both early exits close the dialog and return without calling SetFriendButton.
			GameManager.Instance.DestroyDialogBox();
			yield break;
		}

		//! 메시지 차단
		if( true == m_bMessageBlocked )
		{
			GameManager.Instance.OpenDialog( string.Empty, StringManager.GetGameString( 40010, -1 ), StringManager.GetGameString( 50003, -1 ), string.Empty );
			while( GameManager.Instance.GetIsDialogOpen() )
			{
				yield return new WaitForEndOfFrame();
			}

			GameManager.Instance.DestroyDialogBox();
			yield break;
		}

		GameManager.Instance.OpenDialog( string.Empty, StringManager.GetGameString( 40033, -1 ), StringManager.GetGameString( 50003, -1 ), StringManager.GetGameString( 50004, -1 ) );
		while( GameManager.Instance.GetIsDialogOpen() )
		{
			yield return new WaitForEndOfFrame();
		}

		// A false result means the second button was chosen, which skips straight to the shared
		// cleanup at the end.
		if( GameManager.Instance.GetDialogResult() == true )
		{
			GameManager.Instance.DestroyDialogBox();
			GameManager.Instance.ShowLoadingCicle( 0, 0, 0, true );

			//! 선물 신고
			GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_KakaoGift( m_strHashedID ) );

			while( GameManager.Instance.m_pNetworkManager.m_bOK == false )
			{
				yield return new WaitForEndOfFrame();
			}

			if( GameManager.Instance.m_pPacketParser.m_iErrorMessage != 0 )
			{
				GameManager.Instance.HideLoadingCicle( false );

				string strErrorMsg = string.Empty;
				// Codes 101, 102 and 107 map to game strings. Any other non-zero code is shown as
				// "Server Error(n)" with the raw number.
				switch( GameManager.Instance.m_pPacketParser.m_iErrorMessage )
				{
				case 101 :
					strErrorMsg = StringManager.GetGameString( 40070, -1 );
					break;
				case 102 :
					strErrorMsg = StringManager.GetGameString( 40071, -1 );
					break;
				case 107 :
					strErrorMsg = StringManager.GetGameString( 40010, -1 );
					break;
				default :
					strErrorMsg = string.Format( "Server Error({0})", GameManager.Instance.m_pPacketParser.m_iErrorMessage );
					break;
				}

				GameManager.Instance.OpenDialog( string.Empty, strErrorMsg, StringManager.GetGameString( 50003, -1 ), string.Empty );
				while( GameManager.Instance.GetIsDialogOpen() )
				{
					yield return new WaitForEndOfFrame();
				}
			}
			else
			{
				UI_LobbyManager	pLobbyManager = null;
				// On server success the lobby's own info is refreshed before the gift message is
				// sent with the raw user id.
				RUtil.GetLobbyManager( transform.parent, out pLobbyManager );
				if( pLobbyManager != null )
				{
					pLobbyManager.RefreshMyInfo( true );
				}

				//! 카카오 하트 선물하기
				GameManager.Instance.m_pKakao_Manager.KakaoTalk_SendGift( m_strID );
				yield return StartCoroutine( GameManager.Instance.m_pKakao_Manager._WaitKakaoWorkDone() );

				//! 에러 처리
				int iErrorState = 0;
				string strErrorMessage = GameManager.Instance.m_pKakao_Manager.GetErrorMessage( out iErrorState );
				// A negative state from GetErrorMessage means the send failed, and its message is
				// shown in a dialog.
				if( iErrorState < 0 )
				{
					GameManager.Instance.HideLoadingCicle( false );
					GameManager.Instance.OpenDialog( string.Empty, strErrorMessage, StringManager.GetGameString( 50003, -1 ), string.Empty );
					while( GameManager.Instance.GetIsDialogOpen() )
					{
						yield return new WaitForEndOfFrame();
					}
				}
			}
		}

		// Every path past the confirm dialog ends here, cancel included. The buttons are
		// refreshed, the loading circle is hidden and the dialog is destroyed.
		SetFriendButton();
		
		GameManager.Instance.HideLoadingCicle( false );
		GameManager.Instance.DestroyDialogBox();
	}

	//! 게임초대
	private IEnumerator _Send_Invite()
	{
		GameManager.Instance.OpenDialog( string.Empty, string.Format( StringManager.GetGameString( 40042, -1 ), m_strNickName ), StringManager.GetGameString( 50003, -1 ), StringManager.GetGameString( 50004, -1 ) );
		while( GameManager.Instance.GetIsDialogOpen() )
		{
			yield return new WaitForEndOfFrame();
		}

		if( GameManager.Instance.GetDialogResult() == true )
		{
			GameManager.Instance.DestroyDialogBox();
			GameManager.Instance.ShowLoadingCicle( 0, 0, 0, true );

			//! 친구 초대
			GameManager.Instance.m_pKakao_Manager.KakaoTalk_SendInviteImageMessage( m_strID );
			// Unlike _Send_Gift, the message is sent first, and the server is told about it only
			// if the send reported a state of zero or more.
			yield return StartCoroutine( GameManager.Instance.m_pKakao_Manager._WaitKakaoWorkDone() );


			//! 에러 처리
			int iErrorState = 0;
			string strErrorMessage = GameManager.Instance.m_pKakao_Manager.GetErrorMessage( out iErrorState );
			if( iErrorState >= 0 )
			{
				//! 게임 신고
				GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_KakaoInvite( m_strHashedID ) );
				while( GameManager.Instance.m_pNetworkManager.m_bOK == false )
				{
					yield return new WaitForEndOfFrame();
				}

				if( GameManager.Instance.m_pPacketParser.m_iErrorMessage != 0 )
				{
					GameManager.Instance.HideLoadingCicle( false );
					GameManager.Instance.OpenDialog( string.Empty, string.Format( "Server Error({0})", GameManager.Instance.m_pPacketParser.m_iErrorMessage ) , StringManager.GetGameString( 50003, -1 ), string.Empty );
					while( GameManager.Instance.GetIsDialogOpen() )
					{
						yield return new WaitForEndOfFrame();
					}
				}

				// Buttons are refreshed only after a successful send, whether or not the server
				// then returned an error.
				SetFriendButton();
			}
			else
			{
				GameManager.Instance.HideLoadingCicle( false );
				GameManager.Instance.OpenDialog( string.Empty, strErrorMessage, StringManager.GetGameString( 50003, -1 ), string.Empty );
				while( GameManager.Instance.GetIsDialogOpen() )
				{
					yield return new WaitForEndOfFrame();
				}
			}
			GameManager.Instance.HideLoadingCicle( false );
		}

		GameManager.Instance.DestroyDialogBox();
	}

	//! 친구추가
	private IEnumerator _Send_FriendRequest()
	{
		GameManager.Instance.OpenDialog( string.Empty, StringManager.GetGameString( 40037, -1 ), StringManager.GetGameString( 50003, -1 ), StringManager.GetGameString( 50004, -1 ) );
		while( GameManager.Instance.GetIsDialogOpen() )
		{
			yield return new WaitForEndOfFrame();
		}

		if( GameManager.Instance.GetDialogResult() == true )
		{
			// A request is sent only when the manager has no game friend for this hashed id;
			// otherwise confirming does nothing but close the dialog.
			_TFriendList	tFriend = GameManager.Instance.m_pKakao_Manager.GetGameFriendByKakaoID( m_strHashedID );
			if( tFriend.IsEmpty() == true )
			{
				GameManager.Instance.ShowLoadingCicle( 0, 0, 0, true );

				//! 게임 친구 신청
				GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_AddFriend( m_strHashedID ) );
				while( GameManager.Instance.m_pNetworkManager.m_bOK == false )
				{
					// Here the network flag is polled every 0.1 seconds instead of every frame.
					yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ) );
				}

				GameManager.Instance.HideLoadingCicle( false );

				//! 에러 처리
				if( GameManager.Instance.m_pPacketParser.m_iErrorMessage != 0 )
				{
					GameManager.Instance.OpenDialog( string.Empty, string.Format( "Server Error({0})", GameManager.Instance.m_pPacketParser.m_iErrorMessage ) , StringManager.GetGameString( 50003, -1 ), string.Empty );
					while( GameManager.Instance.GetIsDialogOpen() )
					{
						yield return new WaitForEndOfFrame();
					}
				}

				// Runs on both the error and success paths, after any error dialog has closed, and
				// before the buttons are refreshed.
				GameManager.Instance.m_pKakao_Manager.AddSendFriendRequestID( m_strHashedID );
				SetFriendButton();
			}
		}

		GameManager.Instance.DestroyDialogBox();
	}

	//! Child Press
	public override void OnChildPress( string ObjectName, bool bPressed )
	{
		if( m_pLobby_List == null )
		{
			return;
		}

		// The pressed state is kept, and the press or release is forwarded to the list with this
		// row's index.
		m_bPressed = bPressed;
		if( bPressed ==  true )
			m_pLobby_List.SendMessage( "OnPress", m_iIndex );
		else
			m_pLobby_List.SendMessage( "OnRelease", m_iIndex );
	}

	//! 프로필 없을때 다운로드
	private IEnumerator _GetKakaoPortrat()
	{
		WWW www = new WWW( m_strProfileURL );
		// The hashed id is captured so the coroutine can tell whether SetData rebound the row
		// while it was waiting.
		string strHashedID = m_strHashedID;
		m_bDownloadProfile = true;

		// Waits until the download finishes, the download flag is cleared, or the row's hashed id
		// changes.
		while ( www.isDone == false && m_bDownloadProfile == true && strHashedID == m_strHashedID )
		{
			yield return new WaitForEndOfFrame();
		}

		if ( strHashedID != m_strHashedID )
		{
			www.Dispose();
			yield break;
		}

		// 기본 이미지일 때.
		if ( www.texture.height == 8 && www.texture.width == 8 )
		{
			m_pTexture_Portrat.mainTexture = GameManager.Instance.m_pKakao_Manager.m_pTextureNoProfileImage;
		}
		else if ( m_bDownloadProfile == true )
		{
			GameManager.Instance.m_pKakao_Manager.AddProfileImage( m_strHashedID, www.texture );
			m_pTexture_Portrat.mainTexture = www.texture;
		}

		www.Dispose();
	}
}

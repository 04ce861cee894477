/*
 * Runs the panel where the player enters an existing user ID and password. Taps arrive through
 * OnChildClick. The UID and Passwd targets open a touch keyboard, and _CheckInput writes its
 * result back to the matching label. Button_OK starts _ChangeUserID, which sends the password
 * along with a newly created one, waits on the network manager and shows the outcome dialog. On
 * success it starts login and then restarts a dungeon or goes to the lobby. m_bChangeClick blocks
 * taps while that request runs.
 */
using UnityEngine;
using System.Collections;

public class Char_Continue_Game : OnClick_Parent
{
	private TouchScreenKeyboard	m_pKey;
	/// <summary>
	/// Which label the open keyboard feeds: 1 is the UID, 2 the password, 0 none. Opening and
	/// closing the panel reset it to 0, so a keyboard still pending at that point writes nowhere.
	/// </summary>
	private int				m_iTarget;
	
	private CharacterManager m_pParent;
	private Char_ButtonMoving m_pTitle = new Char_ButtonMoving();
	
	private UISprite		m_pTitleBack;
	private UISprite		m_pTitleBack2;
	
	private UILabel			m_pUID;
	private UILabel			m_pPasswd;
	
	private Transform		m_pMain;
	
	private bool		m_bInitialize;
	private bool		m_bChangeClick;
	
	private void Initialize()
	{
		// The CharacterManager sits exactly five levels up the hierarchy, and this lookup depends
		// on that nesting.
		m_pParent = transform.parent.parent.parent.parent.parent.GetComponent< CharacterManager >();
		m_pTitle = transform.Find( "Title" ).GetComponent<Char_ButtonMoving>();
		m_pTitleBack = transform.Find( "Title/Sprite" ).GetComponent<UISprite>();
		m_pTitleBack2 = transform.Find( "Title/Back" ).GetComponent<UISprite>();
		m_pUID = transform.Find( "Main/Text_UID" ).GetComponent<UILabel>();
		m_pPasswd = transform.Find( "Main/Text_Passwd" ).GetComponent< UILabel >();
		m_pMain = transform.Find( "Main" );
		
		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );
		
		m_bInitialize = true;
	}
	
	
	
	public void OpenScene()
	{
		if( m_bInitialize == false ) Initialize();
		
		StartCoroutine( _OpenScene() );
		m_pTitle.Show( true );
	}
	
	public void CloseScene()
	{
		if( m_bInitialize == false ) Initialize();
		
		m_pTitle.Show( false );
		StartCoroutine( _CloseScene() );	
		
		this.transform.localPosition = Vector3.zero;		
	}
	
	
	
	private IEnumerator _OpenScene()
	{
		m_iTarget = 0;
		m_pMain.localScale = Vector3.zero;
		
		
		
		m_pMain.gameObject.SetActive( true );
		
		// Scale grows by 0.09 from 0.01 over roughly eleven steps, then is set to exactly one to
		// remove float drift.
		float fSize = 0.01f;
		
		while( fSize < 1.0f )
		{
			m_pMain.localScale = Vector3.one * fSize;
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
			fSize += 0.09f;
		}
		
		m_pMain.localScale = Vector3.one;
	}
	
	private IEnumerator _CloseScene()
	{
		if( m_pKey != null ) m_pKey.active = false;
		
		m_iTarget = 0;
		float fSize = 1.0f;
		
		// Going down from 1.0 by 0.09, the last scale applied is about 0.01. The panel is then
		// hidden and zeroed, so the next open starts from nothing.
		while( fSize > 0.0f )
		{
			m_pMain.localScale = Vector3.one * fSize;
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
			fSize -= 0.09f;
		}
		
		m_pMain.gameObject.SetActive( false );
		m_pMain.localScale = Vector3.zero;
	}
	
	
	
	public void SetAtlas( UIAtlas pAtlas )
	{
		if( m_bInitialize == false ) Initialize();
		
		m_pTitleBack.atlas = pAtlas;
		m_pTitleBack2.atlas = pAtlas;
	}
	
	
	
	
	public override void OnChildClick (string ObjectName)
	{
		// While an ID change request is in flight, every tap is ignored. The flag is cleared only
		// on failure, so after a success the panel stays locked.
		if( m_bChangeClick == true ) return;
		
		if( ObjectName == "Back" )
		{
			m_pParent.ChangeStep( 0 );
		}
		else if( ObjectName == "UID" )
		{
			m_iTarget = 1;
			m_pKey = TouchScreenKeyboard.Open( m_pUID.text, TouchScreenKeyboardType.NumbersAndPunctuation, false, false, false, false );
			StartCoroutine( _CheckInput() );
		}
		else if( ObjectName == "Passwd" )
		{
			m_iTarget = 2;
			m_pKey = TouchScreenKeyboard.Open( m_pPasswd.text, TouchScreenKeyboardType.Default, false, false, false, false );
			StartCoroutine( _CheckInput() );
		}
		else if( ObjectName == "Button_OK" )
		{
			// With the cut to 10 characters in _CheckInput, an ID typed here passes only at
			// exactly 10 characters.
			if( m_pUID.text.Length < 10 ) return;
			
			if( m_bChangeClick == false )
			{
				m_bChangeClick = true;
				
				StartCoroutine( _ChangeUserID() );
			}
		}
	}
	
	private IEnumerator _CheckInput()
	{
		while( true )
		{
    		yield return null;

    		// Polls once per frame. A cancelled keyboard also ends the wait, and its text is still
    		// copied below.
    		if(m_pKey.done || m_pKey.wasCanceled)
    		{
    			break;
			}
		}
		
		switch( m_iTarget )
		{
		case 1:
				{
					if( m_pKey.text.Length > 10 )
					{
						m_pKey.text = m_pKey.text.Substring( 0, 10 );
					}
					m_pUID.text = m_pKey.text;
				} break;
		case 2:
				{
					if( m_pKey.text.Length > 20 )
					{
						m_pKey.text = m_pKey.text.Substring( 0, 20 );
					}
					// The password is cut to 20 characters and stored in upper case.
					m_pPasswd.text = m_pKey.text.ToUpper();
				} break;
		}
	}
	
	
	private IEnumerator _ChangeUserID()
	{
		bool bStartLogin = false;

        InfoMyChar.Info_UID = m_pUID.text;

		yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		
		GameManager.Instance.ShowLoadingCicle( 0.0f, 0.0f, 0.0f, true );
		
		
		// The typed password is sent with a fresh one from RUtil.CreatePassword. The loop below
		// polls m_bOK every 0.01 seconds and has no timeout.
		GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_ChangeData( m_pPasswd.text, RUtil.CreatePassword() ) );
		
		while( GameManager.Instance.m_pNetworkManager.m_bOK == false )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		GameManager.Instance.HideLoadingCicle( false );
		
		if( GameManager.Instance.m_pPacketParser.m_bServerResult == true )
		{
			RUtil.SaveUserNumber();
			
			GameManager.Instance.OpenDialog( StringManager.GetGameString( 824 ), StringManager.GetGameString( 825 ), StringManager.GetGameString( 50003 ), string.Empty );
			
			while( GameManager.Instance.GetIsDialogOpen() == true )
			{
				yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ) );
			}
			
			GameManager.Instance.DestroyDialogBox();
			
			InfoMyChar.SetDataTranse( false );
			GameManager.Instance.m_bDataRelocate = true;
			
			GameManager.Instance.OnStartButtonClick();
			RUtil.SetTutorial( true );
			bStartLogin = true;
		}
		else
		{
			// Error 107 gets its own dialog strings, and every other failure shares one pair.
			// Clearing m_bChangeClick lets the player retry.
			if( GameManager.Instance.m_pPacketParser.m_iErrorMessage == 107 )
			{
				GameManager.Instance.OpenDialog( StringManager.GetGameString( 828 ), StringManager.GetGameString( 829 ), StringManager.GetGameString( 50003 ), string.Empty );
			}
			else
			{
				GameManager.Instance.OpenDialog( StringManager.GetGameString( 826 ), StringManager.GetGameString( 827 ), StringManager.GetGameString( 50003 ), string.Empty );
			}
			
			m_bChangeClick = false;
		}
		
		while( GameManager.Instance.GetIsDialogOpen() == true )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ) );
		}
		
		GameManager.Instance.DestroyDialogBox();
		
		if( bStartLogin == true )
		{
			// Waits frame by frame until GameManager sets m_bLoginProcess after the login begun by
			// OnStartButtonClick.
			while( GameManager.Instance.m_bLoginProcess == false )
			{
				yield return new WaitForEndOfFrame();	
			}
			
			if( InfoMyChar.Info_IsDungeonPlaying == true )
			{
			    InfoMyChar.SetSelectDungeonIndex( InfoMyChar.Info_PlayingDungeonIndex );
				
			    // Indexes below 9000 or above 10000 restart the dungeon. Indexes from 9000 to
			    // 10000 inclusive are exited on the server with the party index plus one, and the
			    // game then moves to the lobby.
			    if( InfoMyChar.Info_PlayingDungeonIndex < 9000 || InfoMyChar.Info_PlayingDungeonIndex > 10000 )
				{ 
					yield return StartCoroutine(GameManager.Instance._ReStartDungeon() ); 
				}
				else
				{
					GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_ExitDungeon( InfoMyChar.Info_PlayingDungeonIndex, InfoMyChar.Info_PlayingDungeonParty+1, InfoMyChar.Info_PlayingDungeonFriend ) );
					while( GameManager.Instance.m_pNetworkManager.m_bOK == false )
					{
						yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) ); 
					}
					
					GameManager.Instance.SetNextGame( GameManager.eGameStep.Lobby );
				}
			}
			else
			{
				GameManager.Instance.SetNextGame( GameManager.eGameStep.Lobby );
			}
		}
	}
}

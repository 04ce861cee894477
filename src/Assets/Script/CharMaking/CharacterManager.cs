/*
 * Runs character creation as four steps switched by ChangeStep: 0 is nickname entry, 1 the
 * starting-unit choice, 2 continuing with an existing ID, and 3 the nickname confirmation popup.
 * Start opens step 0. Child panels report taps to OnChildClick, which records the chosen unit and
 * shows or hides the yes/no popup. On yes, it saves the nickname and asks GameManager to create
 * the character.
 */
using UnityEngine;
using System.Collections;

public class CharacterManager : MonoBehaviour
{
	private Char_NickName 		m_pNickName;
	private Char_UnitSelect		m_pUnitSelect;
	private Char_Continue_Game	m_pContinueGame;
	
	private Char_UseNickname	m_pNickNamePopup;
	
	private NickNameSized		m_pIsOK;
	
	private UIAtlas				m_pAtlas;
	
	private int iStep;
	
	private int m_iSelect;
	
	private bool		m_bInitialize;
	/// <summary>
	/// Set once creation is requested; from then on OnChildClick ignores every tap.
	/// </summary>
	private bool		m_bCreating;
	/// <summary>
	/// True while a step transition runs. ChangeStep calls made during that time are dropped, not
	/// queued.
	/// </summary>
	private bool		m_bAnimate;
	
	private string m_strNickName = string.Empty;
	
	private void Initialize()
	{
		PlayerPrefs.SetInt( "Ingame_Speed", 1 );
		
		
		m_pNickName = transform.Find( "UI/Camera/Anchor/Panel/NickName" ).GetComponent<Char_NickName>();
		m_pUnitSelect = transform.Find( "UI/Camera/Anchor/Panel/StartUnit" ).GetComponent<Char_UnitSelect>();
		m_pIsOK = transform.Find( "UI/Camera/Anchor/Panel_Popup/Popup" ).GetComponent<NickNameSized>();
		m_pContinueGame = transform.Find( "UI/Camera/Anchor/Panel/Continue" ).GetComponent<Char_Continue_Game>();
		m_pNickNamePopup = transform.Find( "UI/Camera/Anchor/Panel/background_black" ).GetComponent<Char_UseNickname>();
		
		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );
		
		
		m_bInitialize = true;
	}
	
	void Start()
	{
		ChangeStep( 0 );
	}
	
	public void SetNickName( string strName )
	{
		m_strNickName = strName;
	}
	
	public string GetNickName()
	{
		return m_strNickName;
	}
	
	
	
	public void OnChildClick( string ObjectName, string Option )
	{
		if( m_bCreating == true ) return;
		
		if( m_bInitialize == false ) Initialize();
		
		int iCheck = 0;
		// Only 1, 5 and 9 select a unit and open the confirmation; other numeric names do nothing.
		if( int.TryParse( ObjectName, out iCheck ) == true )
		{
			switch( iCheck )
			{
			case 1: m_iSelect = 1; m_pIsOK.Show( true ); break;
			case 5: m_iSelect = 5; m_pIsOK.Show( true ); break;
			case 9: m_iSelect = 9; m_pIsOK.Show( true ); break;
			}
		}
		else if( ObjectName == "Back1" )
		{
			ChangeStep( 0 );
		}
		
		else if( ObjectName == "Y" )
		{
			m_pIsOK.Show( false );
			
			InfoMyChar.Info_Name = m_strNickName;
			RUtil.SaveNickName();
			
			m_bCreating = true;
			GameManager.Instance.CreateNewChar( m_strNickName, m_iSelect );
		}
		else if( ObjectName == "N" )
		{
			Debug.Log("설정반대.");
			m_pIsOK.Show( false );
			// Declining reopens unit select, which slides the buttons back and re-enables its
			// clicks.
			m_pUnitSelect.OpenScene();
		}
		
		else if( ObjectName == "Button_OK" )
		{
			Debug.Log("아이디 변경");
		}
		
		else if( ObjectName == "nick_ok" )
		{
			m_pNickNamePopup.Show( false );
		}
		else if( ObjectName == "nick_cancel" )
		{
			m_pNickNamePopup.Show( false );
		}
	}
	
	
	
	
	
	
	private IEnumerator _ChangeStep( int iStep )
	{
		// The title atlas is fetched only once, by polling the asset bundle manager every 0.01
		// seconds until it is available. It is then shared with the three panels.
		if( m_pAtlas == null )
		{
			while( GameManager.Instance.m_pABManager.GetAtlas( "lobby_image", "Lobby_TitleBar", out m_pAtlas ) == false )
			{
				yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
			}
			
			m_pNickName.SetAtlas( m_pAtlas );
			m_pUnitSelect.SetAtlas( m_pAtlas );
			m_pContinueGame.SetAtlas( m_pAtlas );
		}
		
		switch( iStep )
		{
		// Each step closes the other panels, waits 0.2 seconds for their animations, then opens
		// its own. The default branch opens the nickname panel first instead.
		case 0:
				m_pContinueGame.CloseScene();
				m_pUnitSelect.CloseScene();
				m_pNickNamePopup.Show( false );
				yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ) );
				m_pNickName.OpenScene(); break;
		case 1: 
				m_pNickNamePopup.Show( false );
				m_pNickName.CloseScene();
				m_pContinueGame.CloseScene();
				yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ) );
				m_pUnitSelect.OpenScene(); break;
		case 2:
				m_pNickNamePopup.Show( false );
				m_pUnitSelect.CloseScene();
				m_pNickName.CloseScene();
				yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ) );
				m_pContinueGame.OpenScene(); break;
		
		case 3:
			m_pUnitSelect.CloseScene();
			m_pNickName.CloseScene();
			m_pContinueGame.CloseScene();
			yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ) );
			m_pNickNamePopup.Show( true ); break;
				
		default:
				m_pNickName.OpenScene();
				m_pContinueGame.CloseScene();
				yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ) );
				m_pUnitSelect.CloseScene(); break;
		}
		
		// A further 0.2-second wait passes before m_bAnimate clears, so each transition holds off
		// new steps through two such waits, plus the atlas wait on first use.
		yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ) );
		
		m_bAnimate = false;
	}
	
	public void ChangeStep( int iStep )
	{
		if( m_bInitialize == false ) Initialize();
		
		if( m_bAnimate == false )
		{
			m_bAnimate = true;
			StartCoroutine( _ChangeStep( iStep ) );
		}
	}
}

/*
 * Drives the nickname entry panel. OpenScene and CloseScene scale the main area through
 * NickNameSized and slide the title, and taps arrive through OnChildClick. Editing opens a touch
 * keyboard, and CheckNickname trims and filters the result, then writes it to the label and to
 * InfoMyChar.Info_Name. OK hands the name to CharacterManager for confirmation step 3, and
 * Continue goes to step 2.
 */
using UnityEngine;
using System.Collections;

public class Char_NickName : OnClick_Parent
{
	private TouchScreenKeyboard	m_pKey;
	private UILabel				m_pNickname;
	private NickNameSized		m_pMain;
	private Char_ButtonMoving 	m_pTitle;
	private CharacterManager 	m_pParent;
	private UISprite			m_pTitleBack;
	
	private GameObject			m_pGameObject_Continue;
	
	private bool		m_bInitialize;
	
	private void Initialize()
	{
		m_pParent = transform.parent.parent.parent.parent.parent.GetComponent<CharacterManager>();
		m_pNickname = transform.Find( "Main/NickName" ).GetComponent<UILabel>();
		m_pMain = transform.Find( "Main" ).GetComponent<NickNameSized>();
		m_pTitle = transform.Find( "Title" ).GetComponent<Char_ButtonMoving>();
		m_pTitleBack = transform.Find( "Title/Sprite" ).GetComponent<UISprite>();
		m_pGameObject_Continue = transform.Find( "Main/Continue" ).gameObject;
		
		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );
		
		// When this DevelopInfo flag is set, the label is prefilled from a nickname held by
		// GameManager and the Continue option is hidden.
		if(DevelopInfo.m_bKakao == true)
		{
			m_pNickname.text = GameManager.Instance.m_pKakao_Manager.m_strKakao_UserNick;
			
			m_pGameObject_Continue.SetActive( false );
		}
		
		m_bInitialize = true;
	}
	
	
	
	public void OpenScene()
	{
		if( m_bInitialize == false ) Initialize();
		
		m_pMain.Show( true );
		m_pTitle.Show( true );
	}
	
	public void CloseScene()
	{
		if( m_bInitialize == false ) Initialize();
		
		m_pMain.Show( false );
		m_pTitle.Show( false );
		
		if( m_pKey != null ) m_pKey.active = false;
	}
	
	
	
	public override void OnChildClick (string ObjectName)
	{
		if( m_bInitialize == false ) Initialize();
		
		if( ObjectName == "NickNameChange" )
		{
			m_pKey = TouchScreenKeyboard.Open( m_pNickname.text, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty );
			StartCoroutine( CheckNickname() );
		}
		else
		{
			// Any other tap first dismisses the keyboard and remembers whether it was open.
			bool bKey = false;
			if( m_pKey != null )
			{
				if( m_pKey.active == true ) bKey = true;
				m_pKey.active = false;
			}
			
			if( ObjectName == "OK" )
			{
				// An OK while the keyboard is open reruns the filter on the label and stores the
				// result without advancing. An OK with the keyboard closed and a non-empty label
				// moves on.
				if( bKey == true )
				{
					string strName = string.Empty;
					
					GameManager.Instance.m_pFilterManager.CheckNicknameString( m_pNickname.text, out strName );
					m_pNickname.text = strName;
					InfoMyChar.Info_Name = m_pNickname.text;
				}
				else if( m_pNickname.text != string.Empty )
				{
					m_pParent.SetNickName( m_pNickname.text );
					m_pParent.ChangeStep( 3 );
				}
			}
			else if( ObjectName == "Continue" )
			{
				m_pParent.ChangeStep( 2 );
			}
		}
	}
	
	public void SetAtlas( UIAtlas pAtlas )
	{
		if( m_bInitialize == false ) Initialize();
		
		m_pTitleBack.atlas = pAtlas;
	}
	
	
	
	private IEnumerator CheckNickname()
	{
		while (true)
		{
    		yield return null;

    		if(m_pKey.done || m_pKey.wasCanceled)
    		{
    			break;
			}
		}
		
		string strName = string.Empty;
		
		// Input is cut to Info.GetMaxNickName() characters before the filter returns the name that
		// is shown and stored.
		if( m_pKey.text.Length > Info.GetMaxNickName() )
		{
			m_pKey.text = m_pKey.text.Substring( 0, Info.GetMaxNickName() );
		}
		
		GameManager.Instance.m_pFilterManager.CheckNicknameString( m_pKey.text, out strName );
		m_pNickname.text = strName;
		
		InfoMyChar.Info_Name = m_pNickname.text;
	}
}

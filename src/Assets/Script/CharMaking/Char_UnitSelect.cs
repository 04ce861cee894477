/*
 * Runs the starting-unit panel: three sliding buttons named 1, 5 and 9, plus a title. Opening
 * slides them in and allows clicks. Picking one disables further clicks, lifts the chosen button
 * with MoveUp and slides the other two out. The click name then goes on to CharacterManager, which
 * asks for confirmation.
 */
using UnityEngine;

public class Char_UnitSelect : OnClick_Parent
{
	private Char_ButtonMoving[] m_pMovingButton = new Char_ButtonMoving[3];
	private Char_ButtonMoving m_pTitle = new Char_ButtonMoving();
	private CharacterManager m_pParent;
	
	private UISprite			m_pTitleBack;
	private UISprite			m_pTitleBack2;
	
	private bool		m_bInitialize;
	/// <summary>
	/// False until OpenScene, so clicks before the panel opens or after a pick are dropped.
	/// CharacterManager reopens the panel when a confirmation is declined, which sets it again.
	/// </summary>
	private bool		m_bClickable;
	
	private void Initialize()
	{
		m_pParent = transform.parent.parent.parent.parent.parent.GetComponent<CharacterManager>();
		
		// Array slots 0, 1 and 2 match the click names 1, 5 and 9 used in OnChildClick.
		m_pMovingButton[0] = transform.Find( "Main/1" ).GetComponent<Char_ButtonMoving>();
		m_pMovingButton[1] = transform.Find( "Main/5" ).GetComponent<Char_ButtonMoving>();
		m_pMovingButton[2] = transform.Find( "Main/9" ).GetComponent<Char_ButtonMoving>();
		
		m_pTitle = transform.Find( "Title" ).GetComponent<Char_ButtonMoving>();
		m_pTitleBack = transform.Find( "Title/Sprite" ).GetComponent<UISprite>();
		m_pTitleBack2 = transform.Find( "Title/Back1" ).GetComponent<UISprite>();
		
		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );
		
		m_bInitialize = true;
	}
	
	
	public void OpenScene()
	{
		if( m_bInitialize == false ) Initialize();
		
		m_pMovingButton[0].Show( true );
		m_pMovingButton[1].Show( true );
		m_pMovingButton[2].Show( true );
		m_pTitle.Show( true );
		
		m_bClickable = true;
	}
	
	public void CloseScene()
	{
		if( m_bInitialize == false ) Initialize();
		
		m_pMovingButton[0].Show( false );
		m_pMovingButton[1].Show( false );
		m_pMovingButton[2].Show( false );
		m_pTitle.Show( false );
	}
	
	
	public override void OnChildClick (string ObjectName)
	{
		if( m_bInitialize == false ) Initialize();
		if( m_bClickable == false ) return;
		
		if( ObjectName == "1" )
		{
			m_bClickable = false;
			m_pMovingButton[0].MoveUp( true );
			m_pMovingButton[1].Show( false );
			m_pMovingButton[2].Show( false );
		}
		if( ObjectName == "5" )
		{
			m_bClickable = false;
			m_pMovingButton[0].Show( false );
			m_pMovingButton[1].MoveUp( true );
			m_pMovingButton[2].Show( false );
		}
		if( ObjectName == "9" )
		{
			m_bClickable = false;
			m_pMovingButton[0].Show( false );
			m_pMovingButton[1].Show( false );
			m_pMovingButton[2].MoveUp( true );
		}
		
		// Every click accepted here is forwarded, whether it is a unit pick or not, and
		// CharacterManager decides what each name does.
		m_pParent.OnChildClick( ObjectName, string.Empty );
	}
	
	public void SetAtlas( UIAtlas pAtlas )
	{
		if( m_bInitialize == false ) Initialize();
		
		m_pTitleBack.atlas = pAtlas;
		m_pTitleBack2.atlas = pAtlas;
	}
}

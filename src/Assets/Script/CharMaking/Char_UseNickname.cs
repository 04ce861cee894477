/*
 * Shows and hides the nickname confirmation popup by scaling it over 0.2 seconds of game time; its
 * label holds the name stored in CharacterManager. The ok and cancel taps send CharacterManager to
 * step 1 or back to step 0.
 */
using UnityEngine;
using System.Collections;

public class Char_UseNickname : OnClick_Parent
{
	private UISprite			m_pSprite;
	private UILabel				m_pLabel;
	private CharacterManager 	m_pParent;
	
	private bool				m_bInitialize;
	private bool				m_bCanClick;
	
	private void Initialize()
	{
		m_pSprite = transform.Find( "Popup_NickName" ).GetComponent<UISprite>();
		m_pLabel = m_pSprite.transform.Find( "Name" ).GetComponent<UILabel>();
		m_pParent = transform.parent.parent.parent.parent.parent.GetComponent<CharacterManager>();
		
		m_pLabel.text = m_pParent.GetNickName();
		
		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );
		m_bInitialize = true;
	}
	
	
	
	public void Show( bool bShow )
	{
		// Hiding an inactive popup returns early. Otherwise the object is activated first so the
		// coroutine can run, and Initialize reruns to refresh the label.
		if( bShow == false && gameObject.activeSelf == false ) return;
		
		if( bShow == true ) m_bCanClick = true;
		
		Initialize();
		gameObject.SetActive( true );
		StartCoroutine( _Show( bShow ) );
	}
	
	private IEnumerator _Show( bool bShow )
	{
		float fStart = Time.time;
		float fRate = 0f;
		float fEndTime = 0.2f;
		
		while( fRate < fEndTime )
		{
			if( bShow == true ) m_pSprite.transform.localScale = Vector3.one * fRate/fEndTime;
			else m_pSprite.transform.localScale = Vector3.one * (1-fRate/fEndTime);
			
			fRate = Time.time - fStart;
			yield return new WaitForEndOfFrame();
			Debug.Log(fRate);
		}
		
		if( bShow == true ) m_pSprite.transform.localScale = Vector3.one;
		else
		{
			m_pSprite.transform.localScale = Vector3.zero;
			gameObject.SetActive( false );
		}
	}
	
	public override void OnChildClick (string ObjectName)
	{
		if( m_bCanClick == false ) return;
		
		// Each showing accepts one recognised tap. An unknown name restores the flag, so a real
		// choice still works afterwards.
		m_bCanClick = false;
		
		if( ObjectName == "nick_cancel" )
		{
			m_pParent.ChangeStep( 0 );
		}
		else if( ObjectName == "nick_ok" )
		{
			m_pParent.ChangeStep( 1 );
		}
		else m_bCanClick = true;
	}
	
}

/*
 * Shows a yes/no prompt that scales in and records the answer. A caller runs Show, polls IsShow
 * until it turns false, then reads GetResult. The first Y or N click sets both values and latches
 * m_bCanClick, so later clicks are ignored.
 */
using UnityEngine;
using System.Collections;

public class AskLangaugeChange : OnClick_Parent
{
	UISprite m_pSpriteMain;
	bool m_bInit = false;
	bool m_bShow = false;
	bool m_bCanClick = true;
	bool m_bResult = true;

	void Initialize()
	{
		if( m_bInit == false ) {
			m_pSpriteMain = transform.Find("SpriteMain").gameObject.GetComponent<UISprite>();
		}
		m_bInit = true;
	}

	IEnumerator ShowAnimation()
	{
		float fTime = Time.time;
		float fScale = 0.01f;
		while( fScale < 1.0f ) {
			m_pSpriteMain.transform.localScale = Vector3.one * fScale;
			yield return new WaitForEndOfFrame();
			// Scale grows at 2 per second and reaches 1 after 0.5s; at 0.25s it is 0.5, and once
			// the loop exits the scale is set to exactly 1.
			fScale = ( Time.time - fTime ) * ( 1.0f / 0.5f );
		}
		m_pSpriteMain.transform.localScale = Vector3.one;
	}

	IEnumerator HideAnimation()
	{
		float fTime = Time.time;
		float fScale = 1.0f;
		while( fScale > 0.0f ) {
			m_pSpriteMain.transform.localScale = Vector3.one * fScale;
			yield return new WaitForEndOfFrame();
			fScale = 1.0f - ( ( Time.time - fTime ) * ( 1.0f / 0.5f ) );
		}
		m_pSpriteMain.alpha = 0.0f;
		m_bShow = false;
	}

	public void Show()
	{
		Initialize();
		m_bShow = true;
		StartCoroutine( ShowAnimation() );
	}

	public bool IsShow()
	{
		return m_bShow;
	}

	public bool GetResult()
	{
		return m_bResult;
	}

	public override void OnChildClick (string ObjectName)
	{
		if( m_bCanClick == false ) return;
		
		m_bCanClick = false;

		if( ObjectName == "Y" ) {
			m_bResult = true;
			m_bShow = false;
		}
		else if( ObjectName == "N" ) {
			m_bResult = false;
			m_bShow = false;
		}
		else {
			m_bCanClick = true;
		}
	}
}

/*
 * Fades a loading panel in or out by 0.2 alpha per frame and destroys its own game object once the
 * hide fade ends. Show(true) resets the gauge and fades the panel in. Show(false), or a
 * SetLoadingPer of 1.0 or more, starts the hide, which first waits until the panel is fully shown.
 * m_bIsHiding lets only the first hide request run.
 */
using UnityEngine;
using System.Collections;

// 씬 전환 로딩 화면 (Prefeb/Public/LoadingPrefeb) : Show 로 덮고, SetLoadingPer(1.0f) 가 되면 걷히고 사라진다.
public class LoadingManager : MonoBehaviour
{
	UIPanel			m_pPanel_Loading;
	UISprite		m_pSprite_Gauge;
	UILabel			m_pLabel_Per;

	bool			m_bIsVisible = false;
	bool			m_bIsHiding = false;
	bool			m_bIsInit = false;

	void Initialize()
	{
		if( m_bIsInit )
		{
			return;
		}
		m_bIsInit = true;

		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );

		m_pPanel_Loading	= transform.Find( "Camera/Anchor/Panel_Loading" ).GetComponent<UIPanel>();
		m_pSprite_Gauge		= m_pPanel_Loading.transform.Find( "Gauge/Sprite_Gauge" ).GetComponent<UISprite>();
		m_pLabel_Per		= m_pPanel_Loading.transform.Find( "Gauge/Label_Per" ).GetComponent<UILabel>();
	}

	public void Show( bool bShow )
	{
		Initialize();

		if( bShow )
		{
			SetGauge( 0.0f );
			StartCoroutine( _Show() );
		}
		else
		{
			StartCoroutine( _Hide() );
		}
	}

	// 화면을 다 덮었는가
	public bool IsVisible()
	{
		return m_bIsVisible;
	}

	public void SetLoadingPer( float fPer )
	{
		Initialize();
		SetGauge( fPer );

		if( fPer >= 1.0f )
		{
			StartCoroutine( _Hide() );
		}
	}

	void SetGauge( float fPer )
	{
		// Input is clamped to 0–1 and the percent text is truncated, so 0.456 shows 45% and 1.3
		// shows 100%.
		fPer = Mathf.Clamp01( fPer );
		m_pSprite_Gauge.fillAmount = fPer;
		m_pLabel_Per.text = string.Format( "{0}%", (int)( fPer * 100.0f ) );
	}

	IEnumerator _Show()
	{
		m_pPanel_Loading.gameObject.SetActive( true );

		// An already visible panel skips the fade loop.
		float fAlpha = m_bIsVisible ? 1.0f : 0.0f;
		while( fAlpha < 1.0f )
		{
			m_pPanel_Loading.alpha = fAlpha;
			yield return new WaitForEndOfFrame();
			fAlpha += 0.2f;
		}
		m_pPanel_Loading.alpha = 1.0f;
		m_bIsVisible = true;
	}

	IEnumerator _Hide()
	{
		if( m_bIsHiding )
		{
			yield break;
		}
		m_bIsHiding = true;

		// A hide requested during the fade-in waits for it to finish, so the two fades never run
		// against each other.
		while( !m_bIsVisible )
		{
			yield return new WaitForEndOfFrame();
		}

		float fAlpha = 1.0f;
		while( fAlpha > 0.0f )
		{
			m_pPanel_Loading.alpha = fAlpha;
			yield return new WaitForEndOfFrame();
			fAlpha -= 0.2f;
		}
		m_pPanel_Loading.alpha = 0.0f;
		m_bIsVisible = false;

		// The manager removes itself after hiding, so each instance serves one loading screen.
		Destroy( gameObject );
	}
}

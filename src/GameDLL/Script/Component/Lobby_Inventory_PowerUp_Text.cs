/*
 * Plays a one-shot power-up rating word. PlayText picks the Good, Excellent or Perfect sprite,
 * then starts a coroutine chain. First the back sprite fades in while shrinking from triple size,
 * and a short hold follows. Good then gets a half-second pause, while the other types get a burst
 * in which the front copy expands and fades out. Finally the back sprite fades away and Base is
 * hidden. Callers poll GetIsDone to learn when the chain has finished, and m_bIsPlay stops
 * overlapping plays.
 */
using UnityEngine;
using System.Collections;

//=============================
// 파워업 시 멋있는 텍스트 
//=============================
public class Lobby_Inventory_PowerUp_Text : MonoBehaviour 
{
	/// <summary>
	/// These child lookups are filled once by Initialize, and PlayText calls Initialize before any
	/// coroutine touches them.
	/// </summary>
	private Transform m_pTransform_Base;
	private Transform m_pTransform_Scale_Base;
	private UISprite m_pSprite_Text;
	private UISprite m_pSprite_Text_Front; 

	/// <summary>
	/// PlayText clears m_bIsDone, and only the end of _PlayText_3 sets it. m_bIsPlay spans the same
	/// interval, so a second PlayText call during a play does nothing.
	/// </summary>
	private bool m_bIsInit = false;
	private bool m_bIsDone = false;
	private bool m_bIsPlay = false;

	// 초기화
	private void Initialize()
	{
		// The font is applied on every call, ahead of the guard; only the child lookups below run
		// once.
		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );

		// 초기화
		if( m_bIsInit )
		{
			return;
		}

		m_bIsInit = true;

		m_pTransform_Base		= transform.Find( "Base" );
		m_pTransform_Scale_Base = m_pTransform_Base.Find( "Scale_Base" );
		m_pSprite_Text			= m_pTransform_Scale_Base.Find( "Sprite_Text" ).GetComponent< UISprite >();
		m_pSprite_Text_Front	= m_pTransform_Scale_Base.Find( "Sprite_Text_Front" ).GetComponent< UISprite >();
	}

	// 텍스트 끝났냐?
	public bool GetIsDone()
	{
		return m_bIsDone;
	}

	// 강제로 끄기
	public void DestroyText()
	{
		// Destroying the object also stops its running coroutines, so m_bIsDone stays false if
		// this is called mid-play.
		DestroyImmediate( gameObject );
	}

	// 보여주기
	public void PlayText( int iBonusType )
	{
		if( m_bIsPlay )
		{
			return;
		}

		Initialize();

		// Only stored value 2 selects the J sprite set; every other value, including 1, falls back
		// to E.
		int iType = PlayerPrefs.GetInt( "Langauge" ); // 0 : ENG, 1 : KOR, 2 : JPN
		string strType = "E";
		if( iType == 2 )
		{
			strType = "J";
		}

		m_bIsDone = false;
		// A type outside 0 to 2 keeps the previous sprite names but still plays, and it takes the
		// non-Good branch in _PlayText.
		switch( iBonusType )
		{
		case 0: // Good
			{
				m_pSprite_Text.spriteName		= string.Format( "Font_{0}_good", strType );
				m_pSprite_Text_Front.spriteName = string.Format( "Font_{0}_good", strType );
			}
			break;
		case 1: // Excellent
			{
				m_pSprite_Text.spriteName		= string.Format( "Font_{0}_Excellent", strType );
				m_pSprite_Text_Front.spriteName	= string.Format( "Font_{0}_Excellent", strType );
			}
			break;
		case 2: // Perfect
			{
				m_pSprite_Text.spriteName		= string.Format( "Font_{0}_Perfect", strType );
				m_pSprite_Text_Front.spriteName = string.Format( "Font_{0}_Perfect", strType );
			}
			break;
		}

		m_pSprite_Text.MakePixelPerfect();
		m_pSprite_Text_Front.MakePixelPerfect();

		m_bIsPlay = true;
		StartCoroutine( _PlayText( iBonusType ) );
	}

	// 코루틴
	private IEnumerator _PlayText( int iBonusType )
	{
		// 글자 띄우기
		yield return StartCoroutine( _PlayText_0() );

		// 잠깐 뭉치기
		yield return StartCoroutine( _Delay( 0.1f ) );

		// Good 일 때~!
		if( iBonusType == 0 )
		{
			// 조금 딜레이
			yield return StartCoroutine( _Delay( 0.5f ) );
		}
		// Good 외에일 때~!
		else
		{
			// 특별한 거에서 퍼져 나가는 효과! (왕특별매직! 궁서체!)
			yield return StartCoroutine( _PlayText_1() );
		}

		// 끄기
		yield return StartCoroutine( _PlayText_3() );
	}

	// 잠깐 딜레이
	private IEnumerator _Delay( float fDelay )
	{
		// Elapsed frame time is added after each end-of-frame wait, so 0.1 at 60 fps takes about
		// six frames and a delay of 0 returns at once.
		float fDt = 0.0f;
		float fEt = fDelay;
		while( fDt < fEt )
		{
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
	}

	// 글자 띄우기
	private IEnumerator _PlayText_0()
	{
		m_pSprite_Text.alpha		= 0.0f;
		m_pSprite_Text_Front.alpha	= 0.0f;
		// The front sprite starts hidden here and stays at alpha 0 until _PlayText_1 sets it.
		m_pTransform_Scale_Base.localScale = Vector3.one * 3.0f;
		m_pTransform_Base.gameObject.SetActive( true );
		float fDt = 0.0f;
		float fEt = 1.0f;
		while( fDt < fEt )
		{
			float fPer			= RUtil.QuinticEaseIn( fDt, fEt, 0.0f, 1.0f );
			// Eased progress 0 gives 3x scale and 1 gives 1x, so the word drops in from triple
			// size.
			float fScalePer		= 3.0f - 2.0f * fPer;
			float fAlphaPer		= fDt / fEt;
			m_pTransform_Scale_Base.localScale = Vector3.one * fScalePer;
			m_pSprite_Text.alpha = fPer;

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		// The loop exits as soon as elapsed time reaches the duration, so the final scale and
		// alpha are set explicitly here.
		m_pTransform_Scale_Base.localScale	= Vector3.one;
		m_pSprite_Text.alpha				= 1.0f;
	}

	// 특별한 거에서 퍼져 나가는 효과! (왕특별매직! 궁서체!)
	private IEnumerator _PlayText_1()
	{
		float fDt = 0.0f;
		float fEt = 1.0f;
		while( fDt < fEt )
		{
			float fPer = RUtil.QuinticEaseOut( fDt, fEt, 0.0f, 1.0f );

			m_pSprite_Text_Front.alpha		 = 1.0f - fPer;
			// The front copy grows to 2.5x while fading from opaque to clear; progress 0.5 gives
			// scale 1.75 and alpha 0.5.
			m_pSprite_Text_Front.transform.localScale = new Vector3( 1.0f + fPer * 1.5f, 1.0f + fPer * 1.5f, 1.0f );

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		m_pSprite_Text_Front.alpha		 = 0.0f;
		m_pSprite_Text_Front.transform.localScale = Vector3.one;
	}

	// 특별한 거에서 퍼져 나가는 효과! (양특별매직! 궁서체!2)
	private IEnumerator _PlayText_2()
	{
		float fDt = 0.0f;
		float fEt = 0.5f;
		while( fDt < fEt )
		{
			float fPer = RUtil.QuinticEaseOut( fDt, fEt, 0.0f, 1.0f );

			m_pSprite_Text.transform.localScale = new Vector3( fPer + 1.0f, fPer + 1.0f, 1.0f );

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		m_pSprite_Text_Front.alpha		 = 0.0f;
		m_pSprite_Text_Front.transform.localScale = Vector3.one * 2.0f;
	}

	// 없애주기
	private IEnumerator _PlayText_3()
	{
		float fDt = 0.0f;
		float fEt = 1.0f;
		while( fDt < fEt )
		{
			float fPer = RUtil.QuinticEaseOut( fDt, fEt, 0.0f, 1.0f );

			m_pSprite_Text.alpha		= 1.0f - fPer;

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		m_pSprite_Text.alpha				= 0.0f;
		m_pSprite_Text.transform.localScale	= Vector3.one;

		// Base is hidden after the fade; _PlayText_0 shows it again on the next play.
		m_pTransform_Base.gameObject.SetActive( false );

		m_bIsPlay = false;
		m_bIsDone = true;
	}
}

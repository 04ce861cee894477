/*
 * Shows a rarity banner whose sprite is chosen by locale and rarity. Below rarity 3 the sprite is
 * hidden. Rarities 3 and 4 fade in while rising, pause, then slide to the right. Rarity 5 and
 * above rises the same way, then grows while fading out. Repeated calls with an unchanged value do
 * nothing.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Gacha_Text : MonoBehaviour {
	
	UISprite						m_pSprite;
	
	int								m_iRare;
	
	bool							m_bInitialize = false;
	
	void Initialize() {
		
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		m_pSprite			= transform.Find("Sprite").GetComponent<UISprite>();
		m_bInitialize		= true;
	}
	
	public void SetRare(int iRare) {
		if( m_bInitialize == false) {
			Initialize();
		}
		
		// m_iRare starts at 0, so a first call with 0 returns here without hiding the sprite.
		if( m_iRare == iRare)
			return;
		
		m_iRare				= iRare;
		
		if( m_iRare < 3)
		{
			m_pSprite.gameObject.SetActive(false);
			
			return;			
		}
		
		string	ja	= string.Empty;
			
		// Locale 2 uses the J_ prefix and every other locale uses E_; rarity 4 in locale 2 gives
		// the sprite name J_4.
		switch( StringManager.m_iLocal)
		{
		case 2:	ja	= "J_";
			break;

		default:						ja	= "E_";
			break;
		}
			
		// The stored value is clamped, so SetRare(7) shows 5. A second SetRare(7) compares 7 with
		// the stored 5 and replays the animation.
		if( m_iRare > 5)
			m_iRare = 5;
		
		m_pSprite.alpha		= 0.0f;
		m_pSprite.gameObject.SetActive(true);
		
		m_pSprite.spriteName	= (ja + m_iRare.ToString());
		m_pSprite.MakePixelPerfect();
		
		if( m_iRare >= 5 )
			StartCoroutine( AnimateMoving2() );
		else
			StartCoroutine( AnimateMoving() );
	}
	
	IEnumerator AnimateMoving()
	{
		Vector3	vPos	= Vector3.zero;
				
		vPos.z			= -30.0f;
		vPos.y			= 150;
		
		transform.localPosition		= vPos;
		
		// Ten steps raise alpha by 0.1 each and move y from 150 to 300, one step every 0.02 s.
		for( int i = 0; i < 10; ++i)
		{
			m_pSprite.alpha		+= 0.1f;
			
			vPos.y				+= 15;
			
			transform.localPosition	= vPos;
			
			yield return StartCoroutine( RUtil._WaitForSecound(0.02f) );
		}
		
		m_pSprite.alpha		= 1.0f;
		
		yield return StartCoroutine( RUtil._WaitForSecound(0.5f) );
		
		// Thirty steps of 24 slide the banner 720 units to the right before it is made clear.
		for( int i = 0; i < 30; ++i)
		{
			vPos.x			+= 24;
			
			transform.localPosition	= vPos;
			
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		}
		
		m_pSprite.alpha				= 0.0f;
	}
	
	IEnumerator AnimateMoving2()
	{
		Vector3	vPos	= Vector3.zero;
				
		vPos.z			= -30.0f;
		vPos.y			= 150;
		
		transform.localPosition		= vPos;
		
		for( int i = 0; i < 10; ++i)
		{
			m_pSprite.alpha		+= 0.1f;
			
			vPos.y				+= 15;
			
			transform.localPosition	= vPos;
			
			yield return StartCoroutine( RUtil._WaitForSecound(0.02f) );
		}
		
		m_pSprite.alpha		= 1.0f;
		
		yield return StartCoroutine( RUtil._WaitForSecound(0.5f) );
		
		vPos			= Vector3.one;
		
		// Thirty multiplications by 1.04 grow the scale to about 3.24 while alpha drops to about
		// 0.4. After the loop, alpha is set to 0 and the scale is reset to 1.
		for( int i = 0; i < 30; ++i)
		{
			vPos			*= 1.04f;
			
			transform.localScale	= vPos;
			m_pSprite.alpha		-= 0.02f;
			
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		}
		
		m_pSprite.alpha				= 0.0f;
		transform.localScale		= Vector3.one;
	}
}

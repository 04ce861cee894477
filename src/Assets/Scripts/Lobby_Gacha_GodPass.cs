/*
 * Pulses an icon in a loop. Over one second the front sprite fades from opaque to clear while
 * growing from 1x to 1.5x, then pauses one second and repeats. The back sprite shows the same
 * image and is not animated. Awake runs Initialize once, and the animation starts only after the
 * object has a parent.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Gacha_GodPass : MonoBehaviour {
	Transform		m_pTransform;
	UISprite		m_pSprite;
	UISprite		m_pSprite_Back;

	bool			m_bIsInit = false;

	void Awake() 
	{
		Initialize();
	}
	
	void Initialize()
	{
		if( m_bIsInit)
			return;
		
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		m_bIsInit	= true;
		
		m_pTransform		= transform.Find("Base");
		m_pSprite			= m_pTransform.Find("Sprite_Front").GetComponent<UISprite>();
		m_pSprite_Back		= m_pTransform.Find("Sprite_Back").GetComponent<UISprite>();
		
		StartCoroutine( _StartAnimation() );
	}

	IEnumerator _StartAnimation()
	{
		while( transform.parent == null )
			yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		
		m_pTransform.gameObject.SetActive(true);
		
		float	fDt			= 0.0f;
		float	fEt			= 1.0f;
		
		while(true)
		{
			while( fDt < fEt)
			{
				// The eased value fPer drives both alpha and scale: at fPer 0.4 the alpha is 0.6
				// and the scale is 1.2.
				float	fPer			= RUtil.QuinticEaseOut( fDt, fEt, 0, 1f);
				
				m_pSprite.alpha		= 1.0f - fPer;
				m_pSprite.transform.localScale	= new Vector3( (1.0f+fPer*0.5f), (1.0f+fPer*0.5f), 1.0f );
				
				yield return new WaitForEndOfFrame();
				
				fDt					+= Time.deltaTime;
			}
			
			// The sprite is set to clear and 1.2 scale for the one-second pause before the next
			// pulse.
			m_pSprite.alpha = 0.0f;
			m_pSprite.transform.localScale	= new Vector3( 1.2f, 1.2f, 1.0f );
			
			fDt	= 0.0f;
			
			yield return StartCoroutine( RUtil._WaitForSecound(1.0f) );
		}
	}
	
	public void SetImage( int iIndex)
	{
		string	strSpriteName	= "Icon_ZD";
		
		// Index 310001 selects the event gem icon; every other index keeps Icon_ZD.
		// MakePixelPerfect then resizes both sprites to the new image.
		switch( iIndex)
		{
		case 310001:
			strSpriteName		= "icon_gem_event";
			break;
		}
		
		m_pSprite.spriteName		= strSpriteName;
		m_pSprite.MakePixelPerfect();
		
		m_pSprite_Back.spriteName	= strSpriteName;
		m_pSprite_Back.MakePixelPerfect();
	}
}

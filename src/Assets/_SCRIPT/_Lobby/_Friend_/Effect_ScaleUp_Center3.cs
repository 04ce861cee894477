/*
 * Runs a faster pulse that starts 0.5 s after Awake. Each cycle hides the sprite for one second,
 * then over 25 steps the scale rises by 1.3 per step, reaching 31.21 on the last step, while alpha
 * falls 0.06 per step and ends at -0.5.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Effect_ScaleUp_Center3 : MonoBehaviour {
	private UISprite m_pSprite;

	void Awake() {
		m_pSprite = transform.Find( "Sprite" ).GetComponent< UISprite >();
		// Hidden here so nothing shows during the initial half-second delay.
		m_pSprite.alpha = 0.0f;
		
		StartCoroutine( AnimationTurn() );
	}

	IEnumerator AnimationTurn() {
		float fSize = 0.01f;
		float fAlpha = 1.0f;
				
		yield return StartCoroutine( RUtil._WaitForSecound( 0.5f ) );

		while( true ) {
			m_pSprite.alpha = 0.0f;
			yield return StartCoroutine( RUtil._WaitForSecound( 1.0f ) );
			
			m_pSprite.alpha = 1.0f;
			fSize = 0.01f;
			fAlpha = 1.0f;
			for( int i =0; i < 25; ++i ) {
				transform.localScale = fSize * Vector3.one;
				
				fSize += 1.3f;
				fAlpha -= 0.06f;
				
				m_pSprite.alpha = fAlpha;
				yield return StartCoroutine( RUtil._WaitForSecound( 0.03f ) );
				
			}
		}
	}
}

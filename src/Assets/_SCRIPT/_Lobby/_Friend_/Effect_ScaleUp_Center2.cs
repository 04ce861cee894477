/*
 * Runs the same pulse as the plain centre effect, but hides the sprite first and begins 0.3 s
 * later, so its cycle lags the others. Each cycle the scale grows from 0.01 to 7.21 while alpha
 * falls 0.08 per step, down to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Effect_ScaleUp_Center2 : MonoBehaviour {
	private UISprite m_pSprite;

	void Awake() {
		m_pSprite = transform.Find( "Sprite" ).GetComponent< UISprite >();

		StartCoroutine( AnimationTurn() );
	}

	IEnumerator AnimationTurn() {
		float fSize = 0.01f;
		float fAlpha = 2.0f;
		
		m_pSprite.alpha = 0.0f;
		
		yield return StartCoroutine( RUtil._WaitForSecound( 0.3f ) );

		while( true ) {
			yield return StartCoroutine( RUtil._WaitForSecound( 1.0f ) );
			
			fSize = 0.01f;
			fAlpha = 2.0f;
			for( int i =0; i < 25; ++i ) {
				transform.localScale = fSize * Vector3.one;
				
				fSize += 0.3f;
				fAlpha -= 0.08f;
				
				m_pSprite.alpha = fAlpha;
				yield return StartCoroutine( RUtil._WaitForSecound( 0.03f ) );
				
			}
		}
	}
}

/*
 * Flashes this object's own sprite. After a 0.7 s start delay, each cycle waits one second, raises
 * alpha by 0.1 for ten steps to about 1, holds for 0.45 s, then lowers it back the same way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Effect_WhiteOut : MonoBehaviour {
	private UISprite m_pSprite;
	
	void Awake() {
		m_pSprite = GetComponent<UISprite>();
		

		StartCoroutine( AnimationTurn() );
	}

	IEnumerator AnimationTurn() {
		float fAlpha = 1.0f;
		yield return StartCoroutine( RUtil._WaitForSecound( 0.7f ) );
		while( true ) {
			yield return StartCoroutine( RUtil._WaitForSecound( 1.0f ) );
			
			fAlpha = 0.0f;
			
			for( int i = 0; i < 10; ++i ) {
				
				fAlpha += 0.1f;
				
				m_pSprite.alpha = fAlpha;
				
				yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );

			}
			
			yield return StartCoroutine( RUtil._WaitForSecound( 0.45f ) );
			
			for( int i = 0; i < 10; ++i ) {
				
				fAlpha -= 0.1f;
				
				m_pSprite.alpha = fAlpha;
				
				yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );

			}
			
			// Forced to exactly zero because ten float subtractions of 0.1 need not land on 0.
			m_pSprite.alpha = 0.0f;

		}
	}
}

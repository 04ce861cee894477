/*
 * Repeats a spinning burst. Each cycle resets rotation to identity, then for 25 steps turns the
 * object by a random -9 to -2 degrees, grows its scale by 0.2 and lowers alpha by i*0.005.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Effect_ScaleUp_Left : MonoBehaviour {
	private UISprite m_pSprite;

	void Awake() {
		m_pSprite = transform.Find( "Sprite" ).GetComponent< UISprite >();

		StartCoroutine( AnimationTurn() );
	}

	IEnumerator AnimationTurn() {
		float fSize = 0.01f;
		float fAlpha = 1.0f;
		
		while( true ) {
			yield return StartCoroutine( RUtil._WaitForSecound( 1.0f ) );
			
			transform.localRotation = Quaternion.identity;
			
			fSize = 0.01f;
			fAlpha = 2.0f;
			for( int i =0; i < 25; ++i ) {
				transform.Rotate( 0f, 0f, -2.0f + UnityEngine.Random.Range( -7.0f, 0.0f ) );
				
				transform.localScale = fSize * Vector3.one;
				
				fSize += 0.2f;
				// The decrease grows with i. Summed over i=0..24 it is 1.5, so alpha ends at 0.5
				// and is then set to zero.
				fAlpha -= i * 0.005f;
				
				m_pSprite.alpha = fAlpha;
				yield return StartCoroutine( RUtil._WaitForSecound( 0.03f ) );
			}
			m_pSprite.alpha = 0.0f;
		}
	}
}

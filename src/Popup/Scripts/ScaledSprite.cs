/*
 * Pulses an object's scale: each pulse grows it in 0.1 steps every 0.03 seconds to about 1.5 times
 * the scale captured in Start, then shrinks back and restores it exactly. AnimateStart launches
 * nine pulses 0.2 seconds apart, so they overlap.
 */
using UnityEngine;
using System.Collections;

public class ScaledSprite : MonoBehaviour {
	
	private Vector3 vRealScale;
	
	IEnumerator ScaleAnimate(){
		float fRate = 1.0f;
		while(fRate < 1.5f){
			fRate += 0.1f;
			transform.localScale = vRealScale * fRate;
			yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
		}
		
		while(fRate > 1.0f){
			fRate -= 0.1f;
			transform.localScale = vRealScale * fRate;
			yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
		}
		
		transform.localScale = vRealScale;
	}
	
	IEnumerator ScaleAnimate2(){
		for(int i = 0; i < 9; i ++){
			StartCoroutine( ScaleAnimate() );
			yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
		}
	} 

	// Use this for initialization
	void Start (){
		vRealScale = transform.localScale;
	}
	
	public void AnimateStart(){
		StartCoroutine( ScaleAnimate2() );
	}
}

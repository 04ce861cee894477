/*
 * Fades the matching panel in, holds it for three seconds, then hides it and moves the game to the
 * Game step; Refresh starts this sequence.
 */
using UnityEngine;
using System.Collections;

public class Battle_Matching : MonoBehaviour {
	
	public Battle_Matching()	{
	}
	
	private void Initialize() {
		GameManager.Instance.m_pLocalizeManager.SetFont( this.gameObject );
			
		this.transform.GetComponent<UIPanel>().alpha		= 0;
		
	}
		
	private IEnumerator StartShow()	{
		
		float	fDt = 0;
        // Alpha rises by 0.01 per short wait, taking about 100 steps to go from 0 to 1.
        while (fDt < 1) {
            yield return StartCoroutine(RUtil._WaitForSecound(0.001f));
            this.transform.GetComponent<UIPanel>().alpha = fDt;
            fDt += 0.01f;	
		}
		
		// show for three sec
		yield return StartCoroutine(RUtil._WaitForSecound(3.0f));
		
		this.transform.gameObject.SetActive(false);
		GameManager.Instance.SetNextGame(GameManager.eGameStep.Game);
	}


	public void Refresh() {
		Initialize();
		StartCoroutine(StartShow());	
	}
}

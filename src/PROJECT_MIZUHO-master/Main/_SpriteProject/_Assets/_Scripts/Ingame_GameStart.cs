/*
 * Plays the start banner: on ShowGameStart the start sound plays, six labels drop in together,
 * hold for one second, fade out together, and the object hides itself. On the first show the
 * labels are found under children named 1 to 6.
 */
using UnityEngine;
using System.Collections;

public class Ingame_GameStart : MonoBehaviour {
	
	bool	m_bAnimateGameStart = false;
	UILabel[]	m_pGameStart = new UILabel[6];
	
	bool m_bInitialize = false;
	private void Initialize(){
		for(int i=0;i<6;i++){
			m_pGameStart[i] = transform.Find(string.Format("{0}",i+1)).Find("Label").GetComponent<UILabel>();
		}
		m_bInitialize = true;
	}
	
	public bool IsPlay(){
		return m_bAnimateGameStart;
	}
	
	public void HideGameStart() {
		m_bAnimateGameStart = false;
		for(int i=0;i<6;i++){
			m_pGameStart[i].alpha = 0;
		}
		gameObject.SetActive(false);
	}
	
	public void ShowGameStart()	{
		if(!m_bInitialize) Initialize();
		gameObject.SetActive(true);
		
		
		GameManager.Instance.m_pSoundManager.Play("Effect_Start");
		StartCoroutine(AnimationGameStart());
	}
	
	/// <summary>
	/// The fade lowers alpha by 0.05 every 0.03 seconds, about 20 steps or 0.6 seconds, before
	/// HideGameStart sets every alpha to 0 and deactivates the object.
	/// </summary>
	IEnumerator AnimationGameStart(){
        
        // 이벤트 소지하지 않도록 하기.
		// 게임이 종료 되었음에도 BGM사운드의 키음이 나오는 것 방지
		if(m_bAnimateGameStart == false){
	        m_bAnimateGameStart = true;

	        int iCount=0;
	        // Started without any wait between them, so all six labels animate at once.
	        while(iCount < 6){
	        	StartCoroutine(_AnimationGameStart(m_pGameStart[iCount].transform.parent,m_pGameStart[iCount]));
				iCount++;
			}
			
			yield return StartCoroutine(RUtil._WaitForSecound(1f));
			
			float fAlpha = 1f;
			
			while(fAlpha > 0){
				fAlpha -= 0.05f;
				iCount=0;
		        while(iCount < 6){
					m_pGameStart[iCount].alpha = fAlpha;
					iCount++;
				}				
				yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
			}
			
			HideGameStart();
		}
	}
	
	/// <summary>
	/// Scale steps down from 5 by 0.3 every 0.02 seconds with alpha = 1.2 - 0.2*scale, then the
	/// scale is set to 1.
	/// </summary>
	IEnumerator _AnimationGameStart(Transform pTransform, UILabel pLabel)
	{
		float fAlpha = 5;
		while(fAlpha > 1){
			pTransform.localScale = Vector3.one * fAlpha;
            pLabel.alpha = 1 - fAlpha * 0.2f + 0.2f;
			fAlpha -= 0.3f;
			yield return StartCoroutine(RUtil._WaitForSecound(0.02f));
		}
		pTransform.localScale = Vector3.one;
	}
}

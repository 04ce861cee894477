/*
 * Plays the mission-clear banner: the clear sound plays and the background music fades, seven
 * labels drop in one after another with a shrinking scale and rising alpha, and the help popup
 * opens. On the first ShowGameClear, Initialize finds the in-game manager from the parent and the
 * labels under children named 1 to 7.
 */
using UnityEngine;
using System.Collections;

public class Ingame_GameClear : MonoBehaviour {
	
	bool	m_bAnimateGameClear = false;
	UILabel[]	m_pGameClear = new UILabel[7];
	private Ingame_Manager m_pIngameManager;
	
	bool m_bInitialize = false;
	private void Initialize(){
		RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
		for(int i=0;i<7;i++){
			m_pGameClear[i] = transform.Find(string.Format("{0}",i+1)).Find("Label").GetComponent<UILabel>();
		}
		m_bInitialize = true;
	}
	
	public bool IsPlay(){
		return m_bAnimateGameClear;
	}
	
	public void HideGameClear() {
	}
	
	public void ShowGameClear()	{
		if(!m_bInitialize) Initialize();
		gameObject.SetActive(true);
		
		StartCoroutine(AnimationGameClear());
	}
	
	/// <summary>
	/// Once m_bAnimateGameClear is set, later runs do nothing, because nothing in this class clears
	/// it.
	/// </summary>
	IEnumerator AnimationGameClear(){
		
		// 게임이 종료 되었음에도 BGM사운드의 키음이 나오는 것 방지
		if(m_bAnimateGameClear == false){
		
			GameManager.Instance.m_pSoundManager.Play("Effect_Mission_Clear");
			
			// BGM Off, 사운드 온 상태
			GameManager.Instance.FadeOutBGM();
			
	        // 글씨가 쿵! 하고 떨어지는 연출
            m_bAnimateGameClear = true;
	        
	        // 이벤트 소지하지 않도록 하기.
	        
	        int iCount=0;
	        // Each label starts 0.2 seconds after the one before, so the seventh starts 1.2
	        // seconds in.
	        while(iCount < 7){
	        	StartCoroutine(_AnimationGameClear(m_pGameClear[iCount].transform.parent,m_pGameClear[iCount]));
	        
				yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
				
				iCount++;
			}
			
			m_pIngameManager.m_pPopupManager.OpenHelpPopup();
			yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
		}
	}
	
	/// <summary>
	/// Scale steps down from 5 by 0.3 every 0.02 seconds, with alpha = 1.2 - 0.2*scale, so scale 5
	/// gives 0.2 and scale 2 gives 0.8. The loop runs 14 steps, ending at 1.1, and then the scale
	/// is set to 1.
	/// </summary>
	IEnumerator _AnimationGameClear(Transform pTransform, UILabel pLabel)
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

/*
 * Plays the game-over banner and hands off to the continue popup. Music stops, the banner moves
 * forward to z -50, eight labels drop in 0.2 seconds apart, bubbles are hidden, the banner rises
 * 280 units in 15 steps, and one second later ContinuePopup opens. HideGameOver undoes this by
 * restarting music, clearing the play flag and label alphas, and deactivating. Each label sits
 * under a child named 1 to 8 and has the same name as that child.
 */
using UnityEngine;
using System.Collections;

public class Ingame_GameOver : MonoBehaviour {
	
	bool	m_bAnimateGameover = false;
	UILabel[]	m_pGameOver = new UILabel[8];
	private Ingame_Manager m_pIngameManager;
	
	bool m_bInitialize = false;
	private void Initialize(){
		RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
		for(int i=0;i<8;i++){
			m_pGameOver[i] = transform.Find(string.Format("{0}",i+1)).Find(string.Format("{0}",i+1)).GetComponent<UILabel>();
		}
		m_bInitialize = true;
	}
	
	public bool IsPlay(){
		return m_bAnimateGameover;
	}
	
	public void HideGameOver() {
		GameManager.Instance.PlayBGM();
		m_bAnimateGameover = false;
		for(int i=0;i<8;i++){
			m_pGameOver[i].alpha = 0;
		}
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(false);
		
	}
	
	public void ShowGameOver()	{
		GameManager.Instance.StopBGM();
		if(!m_bInitialize) Initialize();
		gameObject.SetActive(true);
		
		StartCoroutine(AnimationGameOver());
	}
	
	/// <summary>
	/// The flag guard skips the sequence while an earlier run is active or until HideGameOver
	/// resets it.
	/// </summary>
	IEnumerator AnimationGameOver(){
		
		// 게임이 종료 되었음에도 BGM사운드의 키음이 나오는 것 방지
		if(m_bAnimateGameover == false){
			
			GameManager.Instance.m_pSoundManager.Play("Effect_GameOver");
			
	        // 글씨가 쿵! 하고 떨어지는 연출
			transform.localPosition = new Vector3(0,0,-50);
			m_bAnimateGameover = true;
			
			yield return StartCoroutine(RUtil._WaitForSecound(1));
			
			
			// 이벤트 소지하지 않도록 하기.
	        /*********  Game Over 연출 효과   **********/
	        int iCount=0;
	        while(iCount < 8){
	        	// Calls the two-argument overload for each label without waiting for it to finish.
	        	StartCoroutine(AnimationGameOver(m_pGameOver[iCount].transform.parent, m_pGameOver[iCount]));	
				yield return StartCoroutine(RUtil._WaitForSecound(0.2f));				
				iCount++;
			}
			
			/*********  Game Over 위치 이동   **********/
			yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
			
			m_pIngameManager.m_pBubbleManager.HideBubble();
			
	        iCount=0;
	        while(iCount < 15){
				transform.localPosition = new Vector3(0,iCount * 20,-50);
				
				yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
				
				iCount++;
			}
			
			yield return StartCoroutine(RUtil._WaitForSecound(1f));
			
			m_pIngameManager.m_pPopupManager.ContinuePopup();
		}
	}
	
	/// <summary>
	/// The scale is lowered before it is applied, so the first step shows 4.7 with alpha 0.26 and
	/// the last shows 0.8 with alpha 1.04; no final value is set afterward.
	/// </summary>
	IEnumerator AnimationGameOver(Transform pTransform, UILabel pLabel)
	{
		float fAlpha = 5;
		while(fAlpha > 1){
			fAlpha -= 0.3f;
			pTransform.localScale = Vector3.one * fAlpha;
            pLabel.alpha = 1 - fAlpha * 0.2f + 0.2f;
			yield return StartCoroutine(RUtil._WaitForSecound(0.02f));
		}
	}
}

/*
 * Shows a waiting message chosen by SetMode, then after a fixed delay opens the lobby's battle
 * matching popup and hides itself; clicking any child hides it early.
 */
using UnityEngine;
using System.Collections;

public class Battle_WaitForAccept : OnClick_Parent {
	
	UILabel					m_pText; // 현재 상태 말풍선
	
	UI_LobbyManager			m_pLobbyManager;
	
	public Battle_WaitForAccept()	{
	}
	
	private void Awake()	{
		m_pText = transform.Find("Text").GetComponent<UILabel>();
	}

	public void SetMode(int iMode)	{
		if (m_pText == null)	{
			m_pText = transform.Find("Text").GetComponent<UILabel>();
		}
		
		if (iMode == 0)	{ // 대기모드
			m_pText.text = "대상을 찾고 있습니다";
		}else if (iMode == 1)	{ // 낚시모드
			m_pText.text = "친구의 수락을 기다리는 중입니다";
		}
		
		StartCoroutine(WaitForMatching());
	}
	
	/// <summary>
	/// Adds 0.01 per 0.001-second wait until it reaches 3, so about 300 waits; a click that
	/// deactivates the object stops this coroutine before the popup opens.
	/// </summary>
	private IEnumerator WaitForMatching()		{
		
		float fDt = 0;
		while(fDt < 3)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.001f));
			fDt += 0.01f;
		}
		
		if(m_pLobbyManager == null)
			RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
		
		//로비에서 창을 뛰움
		m_pLobbyManager.CreateBattleMatchingPopup(0);
		
		yield return StartCoroutine(RUtil._WaitForSecound(0.001f));
		UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Battle_Matching);
		this.transform.gameObject.SetActive(false);
	}

	public override void OnChildClick(string ObjectName)	{
		this.transform.gameObject.SetActive(false);
	}
}

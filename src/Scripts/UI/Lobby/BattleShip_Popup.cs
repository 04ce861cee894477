/*
 * Popup that shows stats for the battleship chosen in the lobby and lets the player select it.
 * Initialize finds the child widgets, and a coroutine waits for the icon atlas to load.
 * RefreshInfo waits for that atlas, then fills in stats and checks the cost, rank and level limits
 * to decide whether selecting is allowed. Clicks on children whose names end in 1 to 3 select the
 * ship, open the ship info screen or go back; a click or Escape closes the popup and turns the
 * lobby buttons back on. The selected index is a static field, shared by all instances and cleared
 * by ResetData.
 */
using UnityEngine;
using System.Collections;

public class BattleShip_Popup : OnClick_Parent
{
	UIPanel m_pPanel;
	bool m_bIsShow = false;

	/// <summary>
	/// Selected ship index, set elsewhere; it picks the icon and the unlock entry (9999 + index),
	/// and selection passes index - 1.
	/// </summary>
	public static int m_iSelectIndex = -1;
		
	bool m_bInit = false;
		
	bool m_bIsSelectable = false;
	
	UISprite m_pMainMonster;
	UILabel m_pMainMonster_Data;
	UILabel m_pMainMonster_Data_Title;
	UILabel m_pMainMonster_Exp;
	UILabel m_pMainMonster_Name;
	
	UILabel m_pMenu1;
	UILabel m_pMenu2;
	UILabel m_pMenu3;
	
	UISprite m_pBtn1;
	UISprite m_pBtn2;
	UISprite m_pBtn3;
	
	bool m_bImageLoad = false;
	
	UI_LobbyManager m_pLobbyManager;
	
	public void Initialize ()
	{
		GameManager.Instance.m_pLocalizeManager.SetFont (gameObject);
		
		m_pMainMonster = transform.Find ("Sprite").GetComponent<UISprite> ();
		m_pMainMonster_Data = transform.Find ("Label_Data").GetComponent<UILabel> ();
		m_pMainMonster_Data_Title = transform.Find ("Label_Data_Title").GetComponent<UILabel> ();
		m_pMainMonster_Name = transform.Find ("Label_Title").GetComponent<UILabel> ();
		
		m_pMenu1 = transform.Find ("Menu1").GetComponent<UILabel> ();
		m_pMenu2 = transform.Find ("Menu2").GetComponent<UILabel> ();
		m_pMenu3 = transform.Find ("Menu3").GetComponent<UILabel> ();
		
		m_pBtn1 = transform.Find ("Btn1").GetComponent<UISprite> ();
		m_pBtn2 = transform.Find ("Btn2").GetComponent<UISprite> ();
		m_pBtn3 = transform.Find ("Btn3").GetComponent<UISprite> ();

		RUtil.GetLobbyManager (transform.parent, out m_pLobbyManager);
		StartCoroutine (InitializeImage ());

		m_bInit = true;
	}
	
	/// <summary>
	/// Polls every 0.01 s until the asset bundle manager returns the atlas; RefreshInfo does not
	/// run until m_bImageLoad is set here.
	/// </summary>
	IEnumerator InitializeImage ()
	{
		UIAtlas pAtlas;
		while (!GameManager.Instance.m_pABManager.GetAtlas ("lobby_battleship", "BattleShip_Icon", out pAtlas)) {
			yield return StartCoroutine ( RUtil._WaitForSecound (0.01f) );
		}
		
		m_pMainMonster.atlas = pAtlas;

		m_bImageLoad = true;
	}

	void OnDestroy ()
	{
		if (m_pMainMonster != null) {
			m_pMainMonster.atlas = null;
		}
		
		m_bImageLoad = false;
	}

	public static void ResetData ()
	{
		m_iSelectIndex = -1;	
	}
	
	/// <summary>
	/// Polls while the popup is shown. With the tutorial finished (-1), holding Escape waits for
	/// its release and then closes the popup; during the tutorial Escape only causes a one-second
	/// pause.
	/// </summary>
	IEnumerator KeyUpdate ()
	{
		while (m_bIsShow) {
			if (Input.GetKey (KeyCode.Escape)) {
				if (InfoMyChar.m_iTutorialProcess == -1) {
					while (!Input.GetKeyUp (KeyCode.Escape)) {
						yield return StartCoroutine ( RUtil._WaitForSecound (0.01f) );
					}
					
					GameManager.Instance.m_pSoundManager.PlayButtonBack ();
					
					m_pLobbyManager.SetLobbyButtonActive (true);
					
					// x 클릭시엔 닫아주도록.
					gameObject.SetActive (false);
					
					m_bIsShow = false;
					break;
				}
				else {
					yield return StartCoroutine ( RUtil._WaitForSecound (1.0f) );
				}
			}
			
			yield return StartCoroutine ( RUtil._WaitForSecound (0.01f) );
		}
	}
	
	/// <summary>
	/// Caches the UIPanel on first use.
	/// </summary>
	public void SetAlpha (float fAlpha)
	{
		if (m_pPanel == null) {
			m_pPanel = GetComponent<UIPanel> ();
		}
		m_pPanel.alpha = fAlpha;
	}
	
	public override void OnChildClick (string ObjectName)
	{
		// 메뉴 SELECT
		int iResult;
		
		// The last character of the child's name picks the action, so "Menu2" means 2; any digit
		// closes the popup, and a name not ending in a digit does nothing.
		if (int.TryParse (ObjectName.Substring (ObjectName.Length - 1, 1), out iResult)) {
			switch (iResult) {
				case 1: 
				Debug.Log (m_iSelectIndex);
				if (m_bIsSelectable) {
					// 골라 - 바뀌는걸 봐
					GameManager.Instance.m_pSoundManager.PlayButtonClick ();
					// Only allowed when RefreshInfo found no failing limit; the list takes the
					// index minus one.
					m_pLobbyManager.m_pMainList.SetBattleShipSelect (m_iSelectIndex - 1);
				}
				break;
				case 2: 
					GameManager.Instance.m_pSoundManager.PlayButtonClick ();
					UI_LobbyManager.SetNextLobbyType (ELobbyType.eLobbyType_BattleShipInfo);
				break;
				case 3:
				GameManager.Instance.m_pSoundManager.PlayButtonBack ();
				break;
			}
			
			// x 클릭시엔 닫아주도록.
			gameObject.SetActive (false);
			
			m_bIsShow = false;
			
			m_pLobbyManager.SetLobbyButtonActive (true);
		}
	}
	
	IEnumerator WaitForRefreshInfo ()
	{
		while (!m_bImageLoad) {
			yield return StartCoroutine ( RUtil._WaitForSecound (0.01f) );
		}
				
		RefreshInfo ();
	}
	
	public void RefreshInfo ()
	{
		// 초기화 한번
		if (!m_bInit) {
			Initialize ();
		}
		
		// Retries through WaitForRefreshInfo once the atlas is loaded.
		if (!m_bImageLoad) {
			StartCoroutine (WaitForRefreshInfo ());
			return;
		}
		
		// 키 업데이트
		
		m_pLobbyManager.SetLobbyButtonActive (false);
		
		if (!m_bIsShow) {
			m_bIsShow = true;
			StartCoroutine (KeyUpdate ());
		}
		
		if (!m_bInit) {
			Initialize ();
		}
		
		m_bIsSelectable = true;
		
		// Maps the lobby context index to a robot id; 1003 gives 1003 % 1000 + 9999 = 10002, and a
		// missing entry falls back to 10000.
		int iMobId = UI_LobbyManager.m_iContextIndex % 1000 + 9999;
		
		_TInfoRobot tInfoRobot = Info.GetRobotManager ().GetRobot (iMobId);
		_TInfoRobot tPrevInfoRobot = Info.GetRobotManager ().GetRobot (InfoMyChar.Info_Ship);
		
		if (tInfoRobot.IsEmpty ()) {
			tInfoRobot = Info.GetRobotManager().GetRobot(10000);
			Debug.Log("Battle Ship Info Not Found!!");
		}
		
		
		// Two-digit icon name, for example index 3 gives "icon_shiplevel_03".
		m_pMainMonster.spriteName = string.Format ("icon_shiplevel_{0:00}", m_iSelectIndex);
		m_pMainMonster.MakePixelPerfect ();
		
		// 몬스터 정보 
		m_pMainMonster_Data.text = string.Format ("{0}\n{1}\n{2}\n{3}\n{4}", tInfoRobot.m_iMaxLevel, tInfoRobot.m_iCost, tInfoRobot.m_iHP, tInfoRobot.m_iAtk, tInfoRobot.m_iHeal);
		
		// 이름
		m_pMainMonster_Name.text = tInfoRobot.GetRobotName ();
		
		// 상태 텍스트 
		_TBattleShip_Unlock tBattleShip_Unlock = Info_Ship_Manager.GetBattleShipSkillGroup (9999 + m_iSelectIndex);
		
		// 코스트 계산------------------------
		int iTotalCost = InfoMyChar.GetTotalUsingCost() - tPrevInfoRobot.m_iCost + tInfoRobot.m_iCost;
		
		if (iTotalCost > InfoMyChar.GetMaxCost ()) {
			m_pMenu1.color = Color.red;
			m_pMenu1.text = string.Format ( StringManager.GetGameString (2003), InfoMyChar.GetMaxCost () - iTotalCost);
			
			m_bIsSelectable = false;
		}

		// 작전사령관 계급
		if (tBattleShip_Unlock.m_iRequireCaptinLevel > InfoMyChar.GetOperatorRank ()) {
			m_pMenu1.color = Color.red;
			
			string strRank = StringManager.GetGameString (811505+tBattleShip_Unlock.m_iRequireCaptinLevel);
			m_pMenu1.text = string.Format (StringManager.GetGameString(2004), strRank);
			
			m_bIsSelectable = false;
		}

		// 레벨
		if (tBattleShip_Unlock.m_iUnlockLevel > InfoMyChar.Info_iLevel) {
			m_pMenu1.color = Color.red;
			m_pMenu1.text = string.Format (StringManager.GetGameString (2005), tBattleShip_Unlock.m_iUnlockLevel.ToString ());
			
			m_bIsSelectable = false;
		}
		
		if (m_bIsSelectable) {
			// 골라
			m_pMenu1.color = Color.white;
			m_pMenu1.text = StringManager.GetGameString (254);
		}
	}
}

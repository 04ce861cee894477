/*
 * Popup for one friend's robot with up to four menu buttons whose meaning depends on the current
 * lobby type. RefreshInfo reads the friend selected by the static m_iSelectIndex, lays out the
 * buttons, fills the labels, and starts the Escape watcher and the plus/parts icon cycling.
 * OnChildClick dispatches on the last digit of the clicked object's name and then closes the popup
 * through DestroyPopup. While a delete request is running, m_bUsingNetworking keeps the popup open
 * and ignores clicks. The flags m_bIsShow, m_bSwitchLabel and m_bSwitchLabelProceed coordinate the
 * running coroutines.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Friend_Popup : OnClick_Parent {

	/// <summary>
	/// Shared across instances and read by both RefreshInfo and OnChildClick. ResetData puts it
	/// back to -1.
	/// </summary>
	public static int m_iSelectIndex = -1;
	
	UI_LobbyManager m_pLobbyManager = null;
	UIPanel m_pPanel = null;
	
	bool m_bIsShow = false;
	bool m_bInit = false;
	bool m_bSwitchLabel = false;
	bool m_bSwitchLabelProceed = false;
	static EInventoryMode m_eBeforeMode = EInventoryMode.eInventoryMode_Dummy;
	
	/// <summary>
	/// Set true in RefreshInfo and false in DestroyPopup.
	/// </summary>
	public static bool m_bIsOpen = false;
	
	private UISprite m_pMainMonster = null;
	private UILabel m_pMainMonster_Data = null;
	private UILabel m_pMainMonster_Exp = null;
	private UILabel m_pMainMonster_Name = null;

	private UILabel m_pMenu1 = null;
	private UILabel m_pMenu2 = null;
	private UILabel m_pMenu3 = null;
	private UILabel m_pMenu4 = null;

	private UISprite m_pBtn1 = null;
	private UISprite m_pBtn2 = null;
	private UISprite m_pBtn3 = null;
	private UISprite m_pBtn4 = null;
	
	/// <summary>
	/// Robot of the displayed friend. In friend select mode, button 1 copies it into
	/// InfoMyChar.Info_Friend_Data.m_tRobot.
	/// </summary>
	_TInventoryRobot m_pFriendRobt;
	
	private UILabel m_pID = null;
	private UILabel m_pNick = null;
	
	private UISprite m_pLSkill = null;
	private UISprite m_pSkill = null;
	
	private Transform m_pTransform_Parts_Base = null;
	private UILabel m_pLabel_Plus = null;
	/// <summary>
	/// Parts icons in the order HP, attack, heal, matching the checks in RefreshInfo.
	/// </summary>
	private UISprite[] m_pSprite_Parts = new UISprite[3];
	
	/// <summary>
	/// Entries that _Switch_Info cycles through. Type 1 is the plus label and type 2 is the parts
	/// sprites.
	/// </summary>
	List<_TRobotIconInfo> m_listIconInfo = new List<_TRobotIconInfo>();
	
	/// <summary>
	/// True from the delete click until SendDeleteFriend finishes. It blocks further clicks and
	/// makes DestroyPopup return early.
	/// </summary>
	bool m_bUsingNetworking = false;
	
	/// <summary>
	/// Finds child widgets by their fixed names and gets the lobby manager and skill atlases. It
	/// must run before RefreshInfo or a click, and both call it when needed. Also calls
	/// Lobby_Inventory_PowerUp.ResetData(true).
	/// </summary>
	public void Initialize () {
		m_bInit = true;
		GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

		m_pMainMonster = this.transform.Find("Sprite").GetComponent<UISprite>();
		m_pMainMonster_Data = this.transform.Find("Label_Data").GetComponent<UILabel>();
		m_pMainMonster_Name = this.transform.Find("Label_Title").GetComponent<UILabel>();
		
		m_pMenu1 = this.transform.Find("Menu1").GetComponent<UILabel>();
		m_pMenu2 = this.transform.Find("Menu2").GetComponent<UILabel>();
		m_pMenu3 = this.transform.Find("Menu3").GetComponent<UILabel>();
		m_pMenu4 = this.transform.Find("Menu4").GetComponent<UILabel>();

		m_pBtn1 = this.transform.Find("Btn1").GetComponent<UISprite>();
		m_pBtn2 = this.transform.Find("Btn2").GetComponent<UISprite>();
		m_pBtn3 = this.transform.Find("Btn3").GetComponent<UISprite>();
		m_pBtn4 = this.transform.Find("Btn4").GetComponent<UISprite>();
		
		m_pID = this.transform.Find("Label_ID").GetComponent<UILabel>();
		m_pNick = this.transform.Find("Label_Nick").GetComponent<UILabel>();
		
		// Saves the original positions of Btn2 and Btn4 before any RefreshInfo moves them, so that
		// the four-button layout can be restored later.
		m_vMenuPos[0] = m_pBtn2.transform.localPosition;
		m_vMenuPos[1] = m_pBtn4.transform.localPosition;

		m_pLSkill = this.transform.Find("Sprite_Skill1").GetComponent<UISprite>();
		m_pSkill = this.transform.Find("Sprite_Skill2").GetComponent<UISprite>();
		
		m_pTransform_Parts_Base = this.transform.Find("Parts_Base");
		m_pLabel_Plus = this.transform.Find("Label_Plus").GetComponent<UILabel>();
		for(int i=0;i<3;i++) {
			m_pSprite_Parts[i] = m_pTransform_Parts_Base.Find(string.Format("Sprite_Parts_{0}",i)).GetComponent<UISprite>();
		}

		RUtil.GetLobbyManager(this.transform.parent, out m_pLobbyManager);
		m_pLSkill.atlas = m_pLobbyManager.GetAtlas("Lobby_01");
		m_pSkill.atlas = m_pLobbyManager.GetAtlas("Lobby_01");

		Lobby_Inventory_PowerUp.ResetData(true);
	}
	/// <summary>
	/// Clears the atlases. OnChildClick treats a null main atlas as a sign to ignore clicks.
	/// </summary>
	private void OnDestroy() {
		m_pMainMonster.atlas = null;
		m_pLSkill.atlas = null;
		m_pSkill.atlas = null;
	}
	public static void ResetData() {
		m_iSelectIndex = -1;
	}
	/// <summary>
	/// Polls every 0.01 s while the popup is shown. On Escape it waits for the key to be released,
	/// then hides the popup by deactivating it instead of calling DestroyPopup. During the tutorial
	/// (m_iTutorialProcess not -1) Escape is ignored, and the loop waits 1 s before polling again.
	/// </summary>
	IEnumerator KeyUpdate() {
		while(m_bIsShow) {
			if(Input.GetKey(KeyCode.Escape))
			{
				if (InfoMyChar.m_iTutorialProcess == -1)                                   // 튜토리얼 중에는 파츠 확인창 UI롤백 안되게..
				{
					while(!Input.GetKeyUp(KeyCode.Escape)) {
						yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
					}	
					GameManager.Instance.m_pSoundManager.PlayButtonBack();	
					m_pLobbyManager.SetLobbyButtonActive(true);
					this.gameObject.SetActive(false);
					m_bIsShow = false;
					break;
				}
				
				else
				{
					yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
				}
				
			}
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));	
		}
	}
	
	public void SetAlpha(float fAlpha)	{
		if(m_pPanel==null)
			m_pPanel = this.GetComponent<UIPanel>();
		m_pPanel.alpha=fAlpha;
	}
	
	/// <summary>
	/// Index 0 holds Btn2's original position and index 1 holds Btn4's.
	/// </summary>
	Vector3[] m_vMenuPos = new Vector3[2];
	public override void OnChildClick (string ObjectName)	{
		if(m_bInit==false)
			Initialize();

		if(m_pMainMonster.atlas==null)
			return;
		if(m_bUsingNetworking)	return;

		int iIndex = 0;
		// The digit is the last character of the name, so "Btn3" gives 3 (delete). A name that
		// does not end in a digit skips the switch but still closes the popup below.
		if(int.TryParse(ObjectName.Substring(ObjectName.Length-1,1), out iIndex)) {
			switch(iIndex) {
			// Button 1 toggles favorite in the friend list, opens the battle wait popup in battle
			// friend mode, picks the helper in friend select mode, or moves to battle ready.
			case 1:
				GameManager.Instance.m_pSoundManager.PlayButtonClick();
				if( UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Friend_List) {
					_TFriendList pFriend;
					InfoMyChar.GetFriendData(m_iSelectIndex, out pFriend);
					
					bool bFlag = pFriend.m_bIsFavorite;
					bFlag = !bFlag;
					
					InfoMyChar.SetFriendFavorite(m_iSelectIndex, bFlag);
					m_pLobbyManager.m_pSubList.Refresh_FriendList(false, false);
				}else if( UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Friend) {
					m_pLobbyManager.CreateBattleWaitPopup((int)E_GAMEMODE_INDEX.GAMEMODE_FRIEND);
				}else if( UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Friend_Select) {
					InfoMyChar.Info_Friend_Data.m_tRobot = m_pFriendRobt;

					// During the tutorial the helper is stored but the lobby does not move on to
					// game ready.
					if (InfoMyChar.m_iTutorialProcess == -1)
					{
						UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_GameReady);
					}
				}else if( UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Friend_Select) {
					UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Battle_Ready);
				}
				break;
			case 2:
				// While the tutorial is running, showing parts steps the tutorial depth back by 2.
				if (InfoMyChar.m_iTutorialProcess != -1)                                                                  // 파츠 보여줄 때, 아직 튜토리얼 안끝났다면
				{
					//강제 뒷걸음 추가.
					InfoMyChar.m_iTutorialDepth -= 2;
				}

				GameManager.Instance.m_pSoundManager.PlayButtonClick();
				m_pLobbyManager.ShowRoboInfo(m_iSelectIndex, true);
				break;
			case 3:
				GameManager.Instance.m_pSoundManager.PlayButtonClick();
				// Set before the coroutine starts, so the DestroyPopup call at the end of this
				// method returns early. SendDeleteFriend closes the popup after the reply, with
				// refresh.
				m_bUsingNetworking = true;
				StartCoroutine(SendDeleteFriend());
				break;
			case 4:
				// Button 4 only plays the back sound, after the same tutorial step-back as button
				// 2. The popup then closes below.
				if (InfoMyChar.m_iTutorialProcess != -1)                                                                 // 돌아가기, 아직 튜토리얼 안끝났다면
				{
					//강제 뒷걸음 추가.
					InfoMyChar.m_iTutorialDepth -= 2;
				}

				GameManager.Instance.m_pSoundManager.PlayButtonBack();
				
				break;
			}
		}
		
		// Every click that gets past the early returns reaches this point, including names that do
		// not end in a digit.
		m_bIsShow = false;
		m_pLobbyManager.SetLobbyButtonActive(true);
		
		DestroyPopup(false);
	}
	
	//팝업 넘기기...
	
	void DestroyPopup (bool bRefresh) {
		//팝업 넘기기...
		if(m_bUsingNetworking)	return;
		
		// Clearing m_bSwitchLabel ends a running _Switch_Info loop.
		m_bSwitchLabel = false;
		m_bSwitchLabelProceed = false;
		m_bIsOpen = false;
		m_pLobbyManager.DestroyFriendPopup(bRefresh);
	}
	
	
	/// <summary>
	/// Sends the remove request using the ID label text, which RefreshInfo fills only for actual
	/// friends. It polls m_bOK every 0.01 s, then clears m_bUsingNetworking first so that
	/// DestroyPopup is not skipped.
	/// </summary>
	IEnumerator SendDeleteFriend () {
		GameManager.Instance.ShowLoadingCicle();
		GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_RemoveFriend(m_pID.text));
		while(!GameManager.Instance.m_pNetworkManager.m_bOK) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		GameManager.Instance.HideLoadingCicle(false);
		m_bUsingNetworking = false;
		DestroyPopup(true);
	}

	
	//데꺼들 뜯어오기.
	public void RefreshInfo () {
		// Disables the lobby buttons while open, then lays out the menu, fills the friend and
		// robot data, and starts the icon cycling.
		if(m_bInit==false)
			Initialize();
		
		m_pLobbyManager.SetLobbyButtonActive(false);
		
		// Guards against starting a second KeyUpdate if RefreshInfo is called again while the
		// popup is shown.
		if(m_bIsShow == false) {
			m_bIsShow = true;
			StartCoroutine(KeyUpdate());
		}
		
		m_bIsOpen = true;
		
		// In these modes delete is hidden, and Btn2 and Btn4 move to 100 and 200 units below Btn1
		// to close the gap. For example, with Btn1 at y=50, Btn2 goes to -50 and Btn4 to -150.
		if( UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Friend ||
			UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Friend_Select ||
			UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Friend_Select
			)
		{
			m_pBtn3.gameObject.SetActive(false);
			m_pMenu3.gameObject.SetActive(false);
			Vector3 tempVector = m_pBtn1.transform.localPosition;
			tempVector.y-=100;
			Vector3 tempVector2 = m_pBtn1.transform.localPosition;
			tempVector2.y-=200;
			m_pBtn2.transform.localPosition = tempVector;
			m_pMenu2.transform.localPosition = tempVector;
			m_pBtn4.transform.localPosition = tempVector2;
			m_pMenu4.transform.localPosition = tempVector2;
			
		}else if( UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Friend_List) {
			// Favorite friends also get the three-button layout with delete hidden.
			if(InfoMyChar.IsFavoriteFriend(m_iSelectIndex))	{
				m_pBtn3.gameObject.SetActive(false);
				m_pMenu3.gameObject.SetActive(false);
				Vector3 tempVector = m_pBtn1.transform.localPosition;
				tempVector.y-=100;
				Vector3 tempVector2 = m_pBtn1.transform.localPosition;
				tempVector2.y-=200;
				m_pBtn2.transform.localPosition = tempVector;
				m_pMenu2.transform.localPosition = tempVector;
				m_pBtn4.transform.localPosition = tempVector2;
				m_pMenu4.transform.localPosition = tempVector2;
			}else{
				// Restores the positions saved in Initialize, because an earlier refresh may have
				// moved the buttons.
				m_pBtn3.gameObject.SetActive(true);
				m_pMenu3.gameObject.SetActive(true);
				m_pBtn2.transform.localPosition = m_vMenuPos[0];
				m_pMenu2.transform.localPosition = m_vMenuPos[0];
				m_pBtn4.transform.localPosition = m_vMenuPos[1];
				m_pMenu4.transform.localPosition = m_vMenuPos[1];
			}
		}
		
		
		
		_TFriendList pFriend;
		// GetFriendData returns the robot and fills pFriend. The friend data is stored as
		// InfoMyChar.Info_Friend_Data.
		m_pFriendRobt = InfoMyChar.GetFriendData(m_iSelectIndex, out pFriend);
		_TInfoRobot InfoRobot = Info.GetRobotManager().GetRobot(m_pFriendRobt.m_iRobotIndex);

		InfoMyChar.Info_Friend_Data = pFriend;
		GameManager.Instance.m_pABManager.SetRobotIcon(m_pFriendRobt.m_iRobotIndex, m_pMainMonster);
		
		m_pMainMonster_Name.text = InfoRobot.GetRobotName();
		
		// The ID is shown only when the entry is a friend. Otherwise it is empty, which is also
		// the text SendDeleteFriend would send.
		if(pFriend.m_bIsFriend) {
			m_pID.text = pFriend.m_lFriendIndex.ToString();
		} else {
			m_pID.text = string.Empty;
		}
		m_pNick.text = pFriend.m_strFriendName;
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// Five lines in order: level, skill level, HP, attack, heal.
		sb.Append(m_pFriendRobt.m_iLevel);	sb.AppendLine();
		sb.Append(m_pFriendRobt.m_iSkillLevel);	sb.AppendLine();
		sb.Append(m_pFriendRobt.GetLevelHP(true));	sb.AppendLine();
		sb.Append(m_pFriendRobt.GetLevelAtk(true));	sb.AppendLine();
		sb.Append(m_pFriendRobt.GetLevelHeal(true));
		m_pMainMonster_Data.text = sb.ToString();
		
		// In the friend list, button 1's label switches between the favorite-related strings 293
		// and 291, with an NGUI colour tag in front. Other modes use string 254.
		if( UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Friend_List) {
			if(InfoMyChar.IsFavoriteFriend(m_iSelectIndex))	{
				m_pMenu1.text = "[32CD32]"+StringManager.GetGameString(293, -1);
			}else{
				m_pMenu1.text = "[32CD32]"+StringManager.GetGameString(291, -1);
			}
		}else{
			m_pMenu1.text = StringManager.GetGameString(254, -1);
		}
		
		// A skill value of 0 selects icon 01, and any other value selects icon 02, for both the
		// leader skill and the normal skill.
		if(InfoRobot.m_iLeaderSkill == 0) {
			m_pLSkill.spriteName = "Icon_lskill_01";
		} else {
			m_pLSkill.spriteName = "Icon_lskill_02";
		}
		if(InfoRobot.m_iSkill == 0) {
			m_pSkill.spriteName = "Icon_skill_01";
		} else {
			m_pSkill.spriteName = "Icon_skill_02";
		}		
		
		// Clears the plus label and hides all parts icons, so a friend without plus or parts shows
		// neither.
		m_pLabel_Plus.text = string.Empty;
		m_pLabel_Plus.alpha = 1.0f;
		for(int i=0;i<3;i++) m_pSprite_Parts[i].alpha = 0.0f;
		
		// A new list is built on each refresh. Setting m_bSwitchLabel to false next tells an older
		// _Switch_Info to exit, and the new one waits for it through m_bSwitchLabelProceed.
		m_listIconInfo = new List<_TRobotIconInfo>();

		m_bSwitchLabel = false;
		_TRobotIconInfo sInfo;
		sInfo = new _TRobotIconInfo();
		// Type 1 entry: the total plus value as coloured text in the plus label.
		if(m_pFriendRobt.GetAllPlus() > 0) {
			sInfo = new _TRobotIconInfo();
			sInfo.m_iType = 1;
			sInfo.m_strInfo = "[FFA500]+"+m_pFriendRobt.GetAllPlus()+"[FFFFFF]";
			sInfo.m_listInfoWidget = new List<UIWidget>();
			sInfo.m_listInfoWidget.Add(m_pLabel_Plus);
			m_listIconInfo.Add(sInfo);
			m_pLabel_Plus.text = sInfo.m_strInfo;
		}
		// Plus
		
		if(m_pFriendRobt.GetAllParts() > 0) {
			// Type 2 entry: only the parts sprites whose HP, attack or heal value is above zero.
			sInfo = new _TRobotIconInfo();
			sInfo.m_iType = 2;
			sInfo.m_listInfoWidget = new List<UIWidget>();
			if(m_pFriendRobt.GetPartsHP() > 0)	sInfo.m_listInfoWidget.Add(m_pSprite_Parts[0]);	
			if(m_pFriendRobt.GetPartsAtk() > 0)	sInfo.m_listInfoWidget.Add(m_pSprite_Parts[1]);	
			if(m_pFriendRobt.GetPartsHeal() > 0)	sInfo.m_listInfoWidget.Add(m_pSprite_Parts[2]);	
			m_listIconInfo.Add(sInfo);
		}
		// Parts

		if(m_listIconInfo.Count > 0)	StartCoroutine(_Switch_Info(m_listIconInfo));
	}

	/// <summary>
	/// First waits for any previous instance to clear m_bSwitchLabelProceed. Then, each frame, it
	/// sets the current entry's widgets to 1 minus RUtil.CircularEaseIn of the elapsed time over
	/// fEt = 1 s.
	/// </summary>
	IEnumerator _Switch_Info(List<_TRobotIconInfo> listIconInfo) {
		while(m_bSwitchLabelProceed) {
			yield return new WaitForEndOfFrame();
		}
		m_bSwitchLabel = true;
		float fDt = 0.0f;
		float fEt = 1.0f;
		int iSelectedInfo = 0;

		while(m_bSwitchLabel) {
			m_bSwitchLabelProceed = true;
			float fPer = 1.0f-RUtil.CircularEaseIn(fDt, fEt, 0.0f, 1.0f);
			foreach(UIWidget pWidget in listIconInfo[iSelectedInfo].m_listInfoWidget) {
				pWidget.alpha = fPer;
			}

			// After more than 1 s the timer resets and the next entry is chosen, wrapping around.
			// With two entries the index runs 0, 1, 0, and so on. With one entry the same widgets
			// repeat. For a type 1 entry, its text is written into its label again.
			if(fDt>fEt) {
				fDt = 0.0f;
				iSelectedInfo++;
				
				if(iSelectedInfo >= listIconInfo.Count)	iSelectedInfo = 0;
				
				if(listIconInfo[iSelectedInfo].m_iType == 1) {
					foreach(UIWidget pWidget in listIconInfo[iSelectedInfo].m_listInfoWidget) {
						((UILabel)pWidget).text = listIconInfo[iSelectedInfo].m_strInfo;
					}
				}
				
			}
			
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		// Lets the next instance, which waits in the first loop, start.
		m_bSwitchLabelProceed = false;
	}
}

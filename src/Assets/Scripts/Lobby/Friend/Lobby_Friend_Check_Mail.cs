/*
 * Handles the buttons on one row of the friend mail list, and a long press on the row's robot
 * sprite. Accept and refuse store the choice in InfoMyChar.m_bIsAccept, put the row's button index
 * into UI_LobbyManager.m_iContextIndex, and request the friend reception screen. Opening the mail
 * stores the index the same way and requests the mail screen. Initialize runs lazily on the first
 * click or press.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Friend_Check_Mail : OnClick_Parent {
	public Select_List_Context select_list_context;
	int m_iContextIndex;
	bool m_bIsPress = false;
	UI_LobbyManager m_pLobbyManager = null;
	bool m_bInitialize = false;

	void Initialize()	{
		GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);
		RUtil.GetLobbyManager(this.transform.parent, out m_pLobbyManager);
		m_bInitialize = true;
	}

	public override void OnChildClick(string ObjectName){
		if(m_bInitialize == false)	Initialize();
		m_bIsPress=false;
		if( ObjectName.CompareTo("Btn_Accept") == 0) {
			// Accepting is refused with an info message box once the friend count has reached the
			// maximum, so the choice and index are not stored.
			if(InfoMyChar.GetMaxFriend() <= InfoMyChar.GetFriendCount()) {
				//提示已不能添加了
				//message box for show..
				m_pLobbyManager.CreateMessageBox(string.Empty, StringManager.GetGameString(3008,-1), (int)E_MESSAGE_TYPE.MSG_INFO, 1);
			}else{
				InfoMyChar.m_bIsAccept = true;
				Select_List_Context select_list_context = (base.transform.gameObject.GetComponent("Select_List_Context")) as Select_List_Context;
				UI_LobbyManager.m_iContextIndex = select_list_context.GetButtonIndex();
				UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Show_Friend_Reception);
			}
		}else if( ObjectName.CompareTo("Btn_Refuse") == 0) {
			InfoMyChar.m_bIsAccept = false;
			Select_List_Context select_list_context = (base.transform.gameObject.GetComponent("Select_List_Context")) as Select_List_Context;
			UI_LobbyManager.m_iContextIndex = select_list_context.GetButtonIndex();
			UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Show_Friend_Reception);
		}else if( ObjectName.CompareTo("Btn_Reception") == 0) {
			Select_List_Context select_list_context = (base.transform.gameObject.GetComponent("Select_List_Context")) as Select_List_Context;
			UI_LobbyManager.m_iContextIndex = select_list_context.GetButtonIndex();
			UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Show_Mail);
		}
	}
	
	public override void OnChildPress (string ObjectName, bool bPressed)	{
		if(m_bInitialize == false)
			Initialize();
		
		// Only a new press starts the hold check. The assignment after this block also stores a
		// release, which sets m_bIsPress to false and ends the OnPressCheck loop.
		if(bPressed && !m_bIsPress) {
			m_bIsPress=bPressed;
			Debug.Log(ObjectName);
			if(ObjectName == "Robo_Sprite") {
				StartCoroutine(OnPressCheck());
			}
		} 
		m_bIsPress=bPressed;
	}
	
	/// <summary>
	/// Polls at each end of frame while the press is held. Past 0.6 s it clears m_bIsPress, so
	/// robot info is shown at most once per hold. The button index is taken modulo 1000 to pick the
	/// mail, so 1003 reads mail 3. A robot index of 9999 shows nothing.
	/// </summary>
	IEnumerator OnPressCheck() {
		float fDt=0.0f;
		while(m_bIsPress) {
			if(fDt>0.6f) {
				m_bIsPress=false;
				if(InfoMyChar.GetMailData(select_list_context.m_iButtonIndex%1000).m_pFriend.m_tRobot.m_iRobotIndex != 9999) {
					m_pLobbyManager.ShowRoboInfo(InfoMyChar.GetMailData(select_list_context.m_iButtonIndex%1000).m_pFriend.m_tRobot, true);
				}
			}
			yield return new WaitForEndOfFrame();
			fDt+=Time.deltaTime;
		}
	}
}

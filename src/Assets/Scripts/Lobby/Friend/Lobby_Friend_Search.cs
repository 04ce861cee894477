/*
 * Friend search by numeric user ID. Tapping the input opens a number-pad keyboard, and the result,
 * cut to 10 characters, goes into the input label. OK with exactly 10 characters starts CheckUser.
 * CheckUser parses the ID into InfoMyChar.Info_Friend_Data, rejects the player's own UID and
 * existing friends with messages, and otherwise sends a find request. On success it opens the
 * friend-add dialog. On failure it shows a message and goes back. m_bClick blocks clicks until
 * CheckUser ends.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Friend_Search : OnClick_Parent {
	UILabel m_pLabel_MyID = null;
	UILabel m_pLabel_TextInput = null;
	UILabel m_pLabel_Title = null;
	
	UI_LobbyManager m_pLobbyManager = null;
	
	
	TouchScreenKeyboard m_pKeyboard = null;
	
	/// <summary>
	/// Matches the exact-length check for the OK button.
	/// </summary>
	int m_iLengthLimit = 10;
	bool m_bInitialize = false;
	bool m_bClick = false;
	// Use this for initialization
	void Start () {
		Initialize();
	}
	
	void Initialize()	{
		GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);
		m_pLabel_MyID = this.transform.Find("Label_ID").GetComponent<UILabel>();
		m_pLabel_TextInput = this.transform.Find("Text_Input").GetComponent<UILabel>();
		m_pLabel_Title = this.transform.Find("Label1").GetComponent<UILabel>();
		
		Transform pParent = this.transform.parent;
		// The first pass moves to the grandparent, so the direct parent is never checked. The loop
		// stops with a null manager if it reaches the root.
		while(m_pLobbyManager==null) {
			pParent = pParent.parent;
			if(pParent==null) break;
			m_pLobbyManager = pParent.GetComponent<UI_LobbyManager>();
		}
		
		m_pLabel_Title.text = StringManager.GetGameString(161, -1);
		m_bInitialize = true;
	}
	
	/// <summary>
	/// Yields each frame until the keyboard is done or cancelled. The text is copied to the label
	/// in either case, cut to 10 characters, so 12 typed digits keep the first 10.
	/// </summary>
	IEnumerator _InputTouchKey() {
		while(true) {
			yield return null;
			if(m_pKeyboard.done || m_pKeyboard.wasCanceled) {
				break;
			}
		}

		if(m_pKeyboard.text.Length>m_iLengthLimit) {
			m_pKeyboard.text = m_pKeyboard.text.Substring(0,m_iLengthLimit);
		}
		
		m_pLabel_TextInput.text = m_pKeyboard.text;
	}
	public override void OnChildClick(string ObjectName)	{
		if(m_bInitialize == false)	Initialize();
		if(m_bClick)	return;
		if(ObjectName.CompareTo("Text_Input_Back") == 0) {
			m_pKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.NumberPad, false,false,false,false, string.Empty);
			StartCoroutine(_InputTouchKey());
		} else if (ObjectName.CompareTo("Btn_OK") == 0) {
			// Only exactly 10 characters start the check. Shorter or longer input is ignored
			// silently.
			if(m_pLabel_TextInput.text.Length == 10) {
				m_bClick = true;
				StartCoroutine(CheckUser());
			}
		}
	}
	
	
	IEnumerator CheckUser () {
		//여기는 잠시의 처리시간.
		yield return StartCoroutine(RUtil._WaitForSecound(0.1f));

		// The parse writes straight into the shared friend data. Non-numeric text skips every step
		// and only clears m_bClick.
		if(long.TryParse(m_pLabel_TextInput.text, out InfoMyChar.Info_Friend_Data.m_lFriendIndex)) {
			long lMyUID = 0;
			lMyUID=RUtil.GetUID();
			// 일단 상위에서 길이 체크 & 게임안 챕터 길이 체크 코드를 통해 서버에 보내기 전 입력값 제한함.
			
			// 자기 코드를 입력하는 경우를 제외함.
			if (InfoMyChar.Info_Friend_Data.m_lFriendIndex != lMyUID)
			{
				// 자기가 이미 가진 친구 uid 라면..
				if(InfoMyChar.IsMyFriend(InfoMyChar.Info_Friend_Data.m_lFriendIndex)) {
					//팝업메세지 추가.
					//message box for show..
					m_pLobbyManager.CreateMessageBox(string.Empty, StringManager.GetGameString(2109,-1) ,(int)E_MESSAGE_TYPE.MSG_WARNING,1);

				}
				else
				{
					GameManager.Instance.ShowLoadingCicle();
					GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_FindUser(InfoMyChar.Info_Friend_Data.m_lFriendIndex.ToString()));
					// Polls every 0.1 s until the network manager reports m_bOK.
					while(!GameManager.Instance.m_pNetworkManager.m_bOK) {
						yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
					}
					GameManager.Instance.HideLoadingCicle(false);
					if(GameManager.Instance.m_pPacketParser.m_bServerResult) {
						m_pLobbyManager.CreateFriendAdd();
					} else {
					// Error 104 gets its own message, and other errors share one. Both failure
					// cases then go back.
					if(GameManager.Instance.m_pPacketParser.m_iErrorMessage == 104) {
						//message box for show..
						m_pLobbyManager.CreateMessageBox(string.Empty, StringManager.GetGameString(2107,-1) ,(int)E_MESSAGE_TYPE.MSG_WARNING,1);
					}else{
						//message box for show..
						m_pLobbyManager.CreateMessageBox(string.Empty, StringManager.GetGameString(2108,-1) ,(int)E_MESSAGE_TYPE.MSG_WARNING,1);
					}
						m_pLobbyManager.OnBackButtonClick();
					}
				}
			}
			else
			{
				//팝업메세지 추가.
				//message box for show..
				m_pLobbyManager.CreateMessageBox(string.Empty, StringManager.GetGameString(2113, -1), (int)E_MESSAGE_TYPE.MSG_WARNING, 1);
			}
		}
		
		// 처리가 끝나면 다른 행동 할 수 있게 해줌.
		m_bClick = false;
	}
}

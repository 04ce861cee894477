/*
 * Shows one mail's sender and text, chosen by SetIndex. Either button runs DeleteMail. If the mail
 * is not yet marked used, DeleteMail first sends a get-mail request and refreshes the lobby
 * counters and player info, then sends the delete and returns to the previous lobby type.
 * m_bProcessing blocks repeat clicks until SetIndex is called again.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Friend_Show_Mail : OnClick_Parent {
	bool m_bProcessing = false;
	
	int m_iIndex;
	int m_iType;
	bool m_bUsed = false;
	
	UILabel m_pLabel_From;
	UILabel m_pLabel_Context;
	
	string m_strMailID = null;
	
	UI_LobbyManager m_pLobbyManager = null;
	
	bool m_bInitialize = false;
	void Initialize () {
		GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);
		m_pLabel_From = this.transform.Find("Panel_Main/Label_From").GetComponent<UILabel>();
		m_pLabel_Context = this.transform.Find("Panel_Text/Center/Label_Context").GetComponent<UILabel>();
		
		RUtil.GetLobbyManager(this.transform.parent, out m_pLobbyManager);
		Debug.Log(this.transform.parent);
		m_bInitialize = true;
	}
	
	/// <summary>
	/// Must run before a click so that m_strMailID is set. The index is taken modulo 1000, so 2005
	/// reads mail 5.
	/// </summary>
	public void SetIndex(int iIndex)	{
		if(m_bInitialize == false)	Initialize();
		m_bProcessing = false;
		m_iIndex = iIndex;
		_TMail pMail = InfoMyChar.GetMailData(iIndex%1000);
		m_strMailID = pMail.m_strUniqueID;
		m_iType = pMail.m_iType;
		
		// A mail from someone who is already a friend starts as used, so the get-mail request is
		// skipped.
		m_bUsed = pMail.m_pFriend.m_bIsFriend;
		
		// Fills game string 514004 with the sender's name as its format argument.
		m_pLabel_From.text = string.Format(StringManager.GetGameString(514004,-1),pMail.m_pFriend.m_strFriendName);
		
		m_pLabel_Context.text = pMail.m_strContext;
	}
	
	public override void OnChildClick (string ObjectName)	{
		if(m_bProcessing)	return;
		if(!m_bInitialize)	Initialize();
		if(ObjectName.CompareTo("Btn_OK") == 0) {
			m_bProcessing = true;
			StartCoroutine(DeleteMail());
		} else if (ObjectName.CompareTo("Btn_Del") == 0) {
			m_bProcessing = true;
			StartCoroutine(DeleteMail());
		}
	}
	
	/// <summary>
	/// Two requests in sequence. Each shows the loading circle and polls m_bOK every 0.01 s before
	/// going on.
	/// </summary>
	IEnumerator DeleteMail () {
		if(!m_bUsed) {
			GameManager.Instance.ShowLoadingCicle();
			GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_GetMail(m_strMailID));

			while(!GameManager.Instance.m_pNetworkManager.m_bOK) {
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			m_pLobbyManager.RefreshButtonNumber();
			m_pLobbyManager.RefreshMyInfo();
			m_bUsed = true;
			GameManager.Instance.HideLoadingCicle(false);
		}
		
		GameManager.Instance.ShowLoadingCicle();
		GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_DeleteMail(m_strMailID));
		while(!GameManager.Instance.m_pNetworkManager.m_bOK) {
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		GameManager.Instance.HideLoadingCicle(false);
		UI_LobbyManager.SetNextLobbyType(UI_LobbyManager.GetBackLobbyType());
	}
	
	/// <summary>
	/// Runs the same get-mail step as DeleteMail without deleting, then returns to the previous
	/// lobby type.
	/// </summary>
	IEnumerator GetPresent () {
		// 친구이면 받아져 있다.
		if(!m_bUsed) {
			GameManager.Instance.ShowLoadingCicle();
			GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_GetMail(m_strMailID));

			while(!GameManager.Instance.m_pNetworkManager.m_bOK) {
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			m_pLobbyManager.RefreshButtonNumber();
			m_pLobbyManager.RefreshMyInfo();
			m_bUsed = true;
			GameManager.Instance.HideLoadingCicle(false);
		}
		UI_LobbyManager.SetNextLobbyType(UI_LobbyManager.GetBackLobbyType());
	}
}

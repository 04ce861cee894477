/*
 * Shows a lobby alert with a title, a text and OK/Cancel buttons, chosen by an alert index.
 * SetAlertBox fills the labels and lays out the buttons, and it stores the lobby type to return
 * to; a click then sends the lobby manager to that type. Label lookups happen lazily the first
 * time a setter finds them missing.
 */
using UnityEngine;
using System;

public class Lobby_Alert_Box : OnClick_Parent 
{
	ELobbyType m_eLobbyType_Back;

	UILabel m_pLabel_Title;
	UILabel m_pLabel_Context;
	UISprite m_pBtn_OK;
	UISprite m_pBtn_Cancel;
	UILabel m_pLabel_OK;
	UILabel m_pLabel_Cancel;

	int m_iContextIndex;
	
	void OnStart()
	{
		Initialize();
	}

	void Initialize()
	{
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);	// 폰트 세팅

		m_pLabel_Title		= transform.Find("Label_Title").GetComponent<UILabel>();
		m_pLabel_Context	= transform.Find("Label_Context").GetComponent<UILabel>();

		m_pBtn_OK			= transform.Find("Btn_OK").GetComponent<UISprite>();
		m_pBtn_Cancel		= transform.Find("Btn_Cancel").GetComponent<UISprite>();
		m_pLabel_OK			= transform.Find("Label_Btn_OK").GetComponent<UILabel>();
		m_pLabel_Cancel		= transform.Find("Label_Btn_Cancel").GetComponent<UILabel>();
	}

	void SetBackLobbyType(ELobbyType eLobbyType)
	{
		m_eLobbyType_Back = eLobbyType;
	}

	/// <summary>
	/// Only 513000 is configured: one centred OK button, returning to the friend lobby. Other
	/// indices are stored, but the labels and buttons are left as they were.
	/// </summary>
	public void SetAlertBox(int iIndex)
	{
		m_iContextIndex = iIndex;

		switch (iIndex)
		{
			case 513000:
				{
					SetTitleAndContext(510004, 513001);
					SetCancelBtn(false);
					SetBackLobbyType(ELobbyType.eLobbyType_Friend);
				}
				break;
		}
	}

	void SetCancelBtn(bool bIsShowCancelBtn)
	{
		// m_pLabel_Title doubles as the flag showing whether the child lookups have run.
		if (m_pLabel_Title == null)	{	Initialize();	}

		if (bIsShowCancelBtn)
		{
			// Labels sit one unit nearer in z than their buttons, at -2 against -1, so they draw
			// in front. With two buttons, they sit 85 units either side of centre.
			m_pBtn_OK.transform.localPosition		= new Vector3(-85f, -400f, -1f);
			m_pLabel_OK.transform.localPosition		= new Vector3(-85f, -400f, -2f);
			m_pBtn_OK.gameObject.SetActive(true);
			m_pLabel_OK.gameObject.SetActive(true);

			m_pBtn_Cancel.transform.localPosition	= new Vector3(85f, -400f, -1f);
			m_pLabel_Cancel.transform.localPosition = new Vector3(85f, -400f, -2f);
			m_pBtn_Cancel.gameObject.SetActive(true);
			m_pLabel_Cancel.gameObject.SetActive(true);
		}
		else
		{
			m_pBtn_OK.transform.localPosition		= new Vector3(0f, -400f, -1f);
			m_pLabel_OK.transform.localPosition		= new Vector3(0f, -400f, -2f);
			m_pBtn_OK.gameObject.SetActive(true);
			m_pLabel_OK.gameObject.SetActive(true);

			m_pBtn_Cancel.gameObject.SetActive(false);
			m_pLabel_Cancel.gameObject.SetActive(false);
		}
	}

	void SetTitleAndContext(int iTitleStringIndex, int iContextStringIndex)
	{
		if (m_pLabel_Title == null)	{	Initialize();	}

		m_pLabel_Title.text		= StringManager.GetGameString(iTitleStringIndex);
		m_pLabel_Context.text	= StringManager.GetGameString(iContextStringIndex);
	}

	/// <summary>
	/// Cancel always returns to the stored lobby; OK does so only for the alert indices listed in
	/// the switch.
	/// </summary>
	public override void OnChildClick(string ObjectName)
	{
		if (0 == ObjectName.CompareTo("Btn_Cancel"))
		{
			UI_LobbyManager.SetNextLobbyType(m_eLobbyType_Back);
		}
		else if (0 == ObjectName.CompareTo("Btn_OK"))
		{
			switch (m_iContextIndex)
			{
				case 513000:
					{
						UI_LobbyManager.SetNextLobbyType(m_eLobbyType_Back);
					}
					break;
			}
		}
	}
}

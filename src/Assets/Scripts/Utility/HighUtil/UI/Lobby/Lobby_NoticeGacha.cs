/*
 * Runs a lobby notice panel that slides in from the right. It asks the player to confirm a gacha
 * draw or shows purchase, energy and ticket notices. Each public entry point fills the labels from
 * StringManager by numeric id, stores a mode in m_iType, lays out one or two buttons with
 * SetButton, disables the lobby buttons and starts OpenMessageBox, which slides the panel from x =
 * 720 to 0. m_bIsMove serialises the slide coroutines so two slides never move the panel together,
 * and m_bIsOpen makes the show methods ignore calls until a close finishes. OnChildClick reads
 * m_iType to decide what the OK button does.
 */
using UnityEngine;
using System.Collections;

public class Lobby_NoticeGacha : OnClick_Parent
{
	UILabel m_pLabel_Btn_Cancel;
	UILabel m_pLabel_Btn_OK;
	UILabel m_pLabel_Context1;
	UILabel m_pLabel_Context2;
	UILabel m_pLabel_Context3;
	UILabel m_pLabel_Title;
	UISprite m_pSprite_Back;
	UISprite m_pSprite_Btn_Cancel;
	UISprite m_pSprite_Btn_OK;

	bool m_bIsInit = false;												//인잇을 했는지
	bool m_bIsMove = false;											//움직이는 중인지
	public bool m_bIsOpen = false;										//열렸는지
	/// <summary>
	/// Set by ChangeMessageBox after an inventory or friend purchase request; when true at the end
	/// of that coroutine the achievement manager is asked to check achievements.
	/// </summary>
	bool m_bAchieveCheck = false;

	/// <summary>
	/// Guards OnChildClick against handling a second click while the first is still being
	/// processed.
	/// </summary>
	bool isClick;

	UI_LobbyManager m_pLobbyManager;									//로비매니저 참조
	/// <summary>
	/// Mode of the panel: 1 and 2 come from SetMessageBox, 4 from ConfirmPurchase, 5 from
	/// NotEnoughStemina, 6 from ConfirmPurchase2, 15 from the ticket notices, and 0 after a request
	/// in ChangeMessageBox has completed.
	/// </summary>
	int m_iType = 0;

	
	/// <summary>
	/// Binds the child widgets by their exact object names and finds the parent lobby manager; the
	/// public methods call it first because they can run before Start has.
	/// </summary>
	void Initialize()
	{
		if(m_bIsInit)	return;
		GameManager.Instance.m_pLocalizeManager.SetFont( this.gameObject);

		m_pLabel_Btn_Cancel		= transform.Find("Label_Btn_Cancel").GetComponent<UILabel>();
		m_pLabel_Btn_OK			= transform.Find("Label_Btn_OK").GetComponent<UILabel>();
		m_pLabel_Context1		= transform.Find("Label_Context1").GetComponent<UILabel>();
		m_pLabel_Context2		= transform.Find("Label_Context2").GetComponent<UILabel>();
		m_pLabel_Context3		= transform.Find("Label_Context3").GetComponent<UILabel>();
		m_pLabel_Title			= transform.Find("Label_Title").GetComponent<UILabel>();
		m_pSprite_Back			= transform.Find("Sprite_Back").GetComponent<UISprite>();
		m_pSprite_Btn_Cancel	= transform.Find("Sprite_Btn_Cancel").GetComponent<UISprite>();
		m_pSprite_Btn_OK		= transform.Find("Sprite_Btn_OK").GetComponent<UISprite>();
		//부모 로비매니저 가져오기
		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
	}

	void Start()
	{
		Initialize();
	}

	/// <summary>
	/// With true, OK sits at x = -100 and Cancel at x = 100; with false, OK is hidden and Cancel is
	/// centred at x = 0. Each label sits 5 units below its sprite and one z unit apart from it.
	/// </summary>
	void SetButton(bool bChoose)
	{
		if(bChoose)
		{
			m_pLabel_Btn_OK.transform.localPosition = new Vector3(-100,-105,-2);
			m_pLabel_Btn_OK.gameObject.SetActive(true);
			m_pLabel_Btn_Cancel.transform.localPosition = new Vector3(100,-105,-2);
			m_pLabel_Btn_Cancel.gameObject.SetActive(true);

			m_pSprite_Btn_OK.transform.localPosition = new Vector3(-100,-100,-1);
			m_pSprite_Btn_OK.gameObject.SetActive(true);
			m_pSprite_Btn_Cancel.transform.localPosition = new Vector3(100,-100,-1);
			m_pSprite_Btn_Cancel.gameObject.SetActive(true);
		}
		else
		{
			m_pLabel_Btn_OK.transform.localPosition = new Vector3(-100,-105,-2);
			m_pLabel_Btn_OK.gameObject.SetActive(false);
			m_pLabel_Btn_Cancel.transform.localPosition = new Vector3(0,-105,-2);
			m_pLabel_Btn_Cancel.gameObject.SetActive(true);
			
			m_pSprite_Btn_OK.transform.localPosition = new Vector3(-100,-100,-1);
			m_pSprite_Btn_OK.gameObject.SetActive(false);
			m_pSprite_Btn_Cancel.transform.localPosition = new Vector3(0,-100,-1);
			m_pSprite_Btn_Cancel.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Only fills the text for types 1 and 2, which differ only in the second context line; any
	/// other value is stored in m_iType but leaves the labels unchanged. ShowMessageBox must be
	/// called afterwards to display the panel.
	/// </summary>
	public void SetMessageBox(int iType)
	{
		Initialize();
		m_iType = iType;
		m_bAchieveCheck = false;
		// iType에 따라서 다르게 표시
		switch(iType)
		{
		case 1:
			m_pLabel_Title.text = StringManager.GetGameString (171);
			m_pLabel_Context1.text = StringManager.GetGameString(1327);
			m_pLabel_Context2.text = StringManager.GetGameString(1331);
			m_pLabel_Context3.text = StringManager.GetGameString(1329);

			m_pLabel_Btn_OK.text = StringManager.GetGameString (723);
			m_pLabel_Btn_Cancel.text = StringManager.GetGameString (724);
			SetButton(true);
			break;

		case 2:
			m_pLabel_Title.text = StringManager.GetGameString (171);
			m_pLabel_Context1.text = StringManager.GetGameString(1327);
			m_pLabel_Context2.text = StringManager.GetGameString(1328);
			m_pLabel_Context3.text = StringManager.GetGameString(1329);
			
			m_pLabel_Btn_OK.text = StringManager.GetGameString (723);
			m_pLabel_Btn_Cancel.text = StringManager.GetGameString (724);
			SetButton(true);
			break;
		}
	}
	public void ShowMessageBox()
	{
		if(m_bIsOpen)	return;
		Initialize();
		m_bAchieveCheck = false;
		m_bIsOpen = true;
		// Starts off screen at x = 720 so OpenMessageBox can slide it in; this panel uses z = -10
		// while the other entry points use -40.
		transform.localPosition = new Vector3(720,0,-10);
		this.gameObject.SetActive(true);
		m_pLobbyManager.SetLobbyButtonActive(false);
		StartCoroutine("OpenMessageBox");

	}

	/// <summary>
	/// Waits for the lobby title slide and any running panel slide to finish, then claims
	/// m_bIsMove. It then steps the panel 144 units left every 0.01 s: 720, 576, 432, 288, 144, 0
	/// takes five steps.
	/// </summary>
	IEnumerator OpenMessageBox()
	{
		while(m_pLobbyManager.m_pLobbyTitle.m_bSlide)
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		while(m_bIsMove)
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		m_bIsMove = true;

		Vector3 vTemp = transform.localPosition;
		while(transform.localPosition.x > 0)
		{
			vTemp.x -= 144;
			transform.localPosition = vTemp;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

		}

		// Snaps to exactly 0 in case the start position was not a multiple of 144 and the last
		// step went below zero.
		vTemp.x = 0;
		transform.localPosition = vTemp;

		m_bIsMove = false;

	}
	/// <summary>
	/// Hides the lobby title, then mirrors OpenMessageBox by stepping 144 units right until x
	/// reaches 720. m_bIsOpen is cleared only at the end, so a show call made during the slide-out
	/// is ignored. The object stays active, unlike in MoveToGemMarket.
	/// </summary>
	IEnumerator CloseMessageBox(bool bIsChange = false)
	{
		m_pLobbyManager.m_pLobbyTitle.Show(false);
		while(m_bIsMove)
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		m_bIsMove = true;
		Vector3 vTemp = transform.localPosition;
		while(transform.localPosition.x < 720)
		{
			vTemp.x += 144;
			transform.localPosition = vTemp;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		vTemp.x = 720;
		transform.localPosition = vTemp;

		m_bIsMove = false;
		m_bIsOpen = false;
	}

	/// <summary>
	/// Shows the loading circle and starts the slide-out, then acts on m_iType. For types 1 to 3
	/// and 5, with at least one gem, it sends the matching request and switches the panel to a
	/// single Cancel button. It then slides the panel back in with the new content.
	/// </summary>
	IEnumerator ChangeMessageBox()
	{
		GameManager.Instance.ShowLoadingCicle();
		StartCoroutine("CloseMessageBox", true);

		bool bIsSetting = false;
		m_bAchieveCheck = false;

		switch(m_iType)
		{
		case 1:
			m_pLabel_Title.text = StringManager.GetGameString (51);

			// With no gems, bIsSetting stays false, and the fallback after the switch turns the
			// panel into the type 4 purchase confirmation.
			if(InfoMyChar.Info_iGem >= 1)
			{
				bIsSetting = true;
				m_iType = 0;
				GameManager.Instance.m_pNetworkManager.SendWork (GameManager.Instance.m_pPacketParser.Send_EnergyRecovery());
				
				// Polls the network manager's m_bOK flag every 0.01 s until the response has
				// arrived, before changing the buttons.
				while (!GameManager.Instance.m_pNetworkManager.m_bOK ) 
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				
				m_pLabel_Btn_Cancel.text =  StringManager.GetGameString (50003);
				SetButton(false);
			}
			break;
		case 2:
			m_pLabel_Title.text = StringManager.GetGameString (61);

			if(InfoMyChar.Info_iGem >= 1)
			{
				m_bAchieveCheck = true;
				bIsSetting = true;
				m_iType = 0;
				GameManager.Instance.m_pNetworkManager.SendWork (GameManager.Instance.m_pPacketParser.Send_InventoryBuy());
				
				while (!GameManager.Instance.m_pNetworkManager.m_bOK ) 
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				
				m_pLabel_Btn_Cancel.text =  StringManager.GetGameString (50003);
				SetButton(false);
			}
			break;
		case 3:
			m_pLabel_Title.text = StringManager.GetGameString (71);
			if(InfoMyChar.Info_iGem >= 1)
			{
				m_bAchieveCheck = true;
				bIsSetting = true;
				m_iType = 0;
				GameManager.Instance.m_pNetworkManager.SendWork (GameManager.Instance.m_pPacketParser.Send_FriendBuy());
				
				while (!GameManager.Instance.m_pNetworkManager.m_bOK ) 
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				
				m_pLabel_Btn_Cancel.text =  StringManager.GetGameString (50003);
				SetButton(false);
			}
			break;
		case 4:
			ConfirmPurchase();
			break;
		// Type 5 recovers energy when a gem is available; otherwise it opens the type 6
		// confirmation through ConfirmPurchase2.
		case 5:
			if(InfoMyChar.Info_iGem >= 1)
			{
				bIsSetting = true;
				m_iType = 0;
				GameManager.Instance.m_pNetworkManager.SendWork (GameManager.Instance.m_pPacketParser.Send_EnergyRecovery());
				
				while (!GameManager.Instance.m_pNetworkManager.m_bOK ) 
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				
				m_pLabel_Title.text = StringManager.GetGameString (51);
				m_pLabel_Btn_Cancel.text =  StringManager.GetGameString (50003);
				SetButton(false);
			}
			else
			{
				bIsSetting = true;
				ConfirmPurchase2();
			}
			break;
		}

		// Waits for the slide-out started above to finish before sliding the updated panel back
		// in.
		while(m_bIsMove)
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		StartCoroutine("OpenMessageBox");

		m_pLobbyManager.RefreshMyInfo(true);
		// Reached when no request was sent, so the panel offers the purchase confirmation with OK
		// and Cancel under type 4.
		if(!bIsSetting)
		{
			m_iType = 4;
			m_pLabel_Btn_OK.text = StringManager.GetGameString(82);
			m_pLabel_Btn_Cancel.text = StringManager.GetGameString(83);
			SetButton(true);
		}
		GameManager.Instance.HideLoadingCicle();
		if(m_bAchieveCheck)
			GameManager.Instance.m_pAchieve_Manager.CheckAchievement();

	}

	/// <summary>
	/// Opens the purchase confirmation with an empty title and two buttons; it does nothing while
	/// the panel is already open.
	/// </summary>
	public void ConfirmPurchase()
	{
		if(m_bIsOpen)	return;
		Initialize();
		m_bIsOpen = true;
		transform.localPosition = new Vector3(720,0,-40);
		
		m_iType = 4;
		m_pLabel_Btn_OK.text = StringManager.GetGameString (82);
		m_pLabel_Btn_Cancel.text =  StringManager.GetGameString (83);
		m_pLabel_Title.text = string.Empty;
		SetButton(true);
		
		
		this.gameObject.SetActive(true);
		m_pLobbyManager.SetLobbyButtonActive(false);
		StartCoroutine("OpenMessageBox");
	}

	/// <summary>
	/// Opens a notice with only the Cancel button and an empty title under type 15, for which
	/// OnChildClick has no OK action.
	/// </summary>
	public void NoMoreTicket()
	{
		if(m_bIsOpen)	return;
		Initialize();
		m_bIsOpen = true;
		transform.localPosition = new Vector3(720,0,-40);
		
		m_iType = 15;
		m_pLabel_Btn_Cancel.text =  StringManager.GetGameString (50003);
		m_pLabel_Title.text = string.Empty; //EMPTY
		SetButton(false);
				
		this.gameObject.SetActive(true);
		m_pLobbyManager.SetLobbyButtonActive(false);
		StartCoroutine("OpenMessageBox");
	}


	/// <summary>
	/// Same panel and mode as NoMoreTicket; only the method name differs.
	/// </summary>
	public void NoMoreZetaTicket()
	{
		if(m_bIsOpen)	return;
		Initialize();
		m_bIsOpen = true;
		transform.localPosition = new Vector3(720,0,-40);
		
		m_iType = 15;
		m_pLabel_Btn_Cancel.text =  StringManager.GetGameString (50003);
		m_pLabel_Title.text = string.Empty; //EMPTY
		SetButton(false);
		
		this.gameObject.SetActive(true);
		m_pLobbyManager.SetLobbyButtonActive(false);
		StartCoroutine("OpenMessageBox");
	}



	/// <summary>
	/// Like ConfirmPurchase but stores type 6, which ChangeMessageBox chooses when type 5 finds no
	/// gems.
	/// </summary>
	public void ConfirmPurchase2()
	{
		if(m_bIsOpen)	return;
		Initialize();
		m_bIsOpen = true;
		transform.localPosition = new Vector3(720,0,-40);
		
		m_iType = 6;
		m_pLabel_Btn_OK.text = StringManager.GetGameString (82);
		m_pLabel_Btn_Cancel.text =  StringManager.GetGameString (83);
		m_pLabel_Title.text = string.Empty; //EMPTY
		SetButton(true);
		
		
		this.gameObject.SetActive(true);
		m_pLobbyManager.SetLobbyButtonActive(false);
		StartCoroutine("OpenMessageBox");
	}

	/// <summary>
	/// Opens the type 5 notice, whose ChangeMessageBox step recovers energy when a gem is
	/// available.
	/// </summary>
	public void NotEnoughStemina()
	{
		if(m_bIsOpen)	return;
		Initialize();
		m_bIsOpen = true;
		transform.localPosition = new Vector3(720,0,-40);
		
		m_iType = 5;
		m_pLabel_Title.text = StringManager.GetGameString (702);
		m_pLabel_Btn_OK.text = StringManager.GetGameString (704);
		m_pLabel_Btn_Cancel.text =  StringManager.GetGameString (83);
		SetButton(true);
		
		this.gameObject.SetActive(true);
		m_pLobbyManager.SetLobbyButtonActive(false);
		StartCoroutine("OpenMessageBox");
		
	}
	/// <summary>
	/// Slides the panel out like CloseMessageBox, then deactivates it. It then tells the lobby
	/// manager to switch to the gem market and re-enables the lobby buttons.
	/// </summary>
	IEnumerator MoveToGemMarket()
	{
		m_pLobbyManager.m_pLobbyTitle.Show(false);
		while(m_bIsMove)
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		m_bIsMove = true;
		Vector3 vTemp = transform.localPosition;
		while(transform.localPosition.x < 720)
		{
			vTemp.x += 144;
			transform.localPosition = vTemp;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		vTemp.x = 720;
		transform.localPosition = vTemp;
		
		m_bIsMove = false;
		m_bIsOpen = false;
		
		this.gameObject.SetActive(false);

		UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_GemMarket);
		m_pLobbyManager.SetLobbyButtonActive(true);
		
	}

	
	/// <summary>
	/// Both buttons clear the gacha message box's notice flag. Cancel re-enables the lobby buttons
	/// and slides the panel out, while OK acts only for types 1 and 2.
	/// </summary>
	public override void OnChildClick( string ObjectName )
	{
		if(isClick)	return;
		isClick = true;
		if( ObjectName == "Sprite_Btn_Cancel")
		{
			m_pLobbyManager.m_pLobby_GachaMessageBox_v2.m_bIsNoticeGacha = false;
			m_pLobbyManager.SetLobbyButtonActive(true);
			StartCoroutine("CloseMessageBox",false);
			isClick = false;
		}
		if( ObjectName == "Sprite_Btn_OK")
		{
			m_pLobbyManager.m_pLobby_GachaMessageBox_v2.m_bIsNoticeGacha = false;
			// Types 1 and 2 hand off to the gacha message box to start the normal or rare draw.
			// Any other type does nothing here, so the panel stays open.
			switch(m_iType)
			{
				case 0:
					break;
				case 1:
					m_pLobbyManager.SetLobbyButtonActive(false);
					m_pLobbyManager.m_pLobby_GachaMessageBox_v2.startNormalGacha2();
					// Reset to 0 so a later OK press on this panel starts no second draw.
					m_iType = 0;
					StartCoroutine("CloseMessageBox",false);

					break;
				case 2: //레어가챠 뽑을 지 확인
					m_pLobbyManager.SetLobbyButtonActive(false);
					m_pLobbyManager.m_pLobby_GachaMessageBox_v2.startRareGacha2();
					m_iType = 0;
					StartCoroutine("CloseMessageBox",false);
					
					break;
			}
			isClick = false;
		}
	}

}

/*
 * Shows a confirmation popup for the capsule draws and runs the draw the player confirms. Each
 * ShowX method sets itself up on first use, brings the popup on screen, fills the labels for one
 * capsule kind and renames the OK button. OnChildClick uses that button name to pick a branch. The
 * branch checks the balance, deducts the cost locally, moves the popup off screen and starts a
 * coroutine. The coroutine sends the request, polls the network manager until m_bOK is set, then
 * opens the result in Lobby_Gacha and refreshes the lobby info.
 */
using UnityEngine;
using System.Collections;

public class Lobby_GachaMessageBox : OnClick_Parent
{
	UILabel m_pLabelTitle;
	UILabel m_pLabelText;
	UILabel m_pLabel1Time;
	
	UILabel m_pLabelOK;
	GameObject m_pButtonOK;

	UILabel m_pLabelUse;
	UILabel m_pLabelGet;
	
	Lobby_Gacha m_pLobby_Gacha;
	/// <summary>
	/// Blocks repeated clicks: set on the first accepted click and cleared again only by Show(true)
	/// or by the branches that open a purchase or ticket prompt.
	/// </summary>
	bool m_bClick = false;
	
	/// <summary>
	/// Lets every public entry point call Initialize lazily, so the child lookups run once no
	/// matter which method is called first.
	/// </summary>
	bool m_bInitialize = false;
	UI_LobbyManager m_pLobbyManager;

	/// <summary>
	/// Looks up children by exact name; if a child is missing, Find returns null and the chained
	/// GetComponent call throws NullReferenceException.
	/// </summary>
	void Initialize()
	{
		m_pLabelTitle = transform.Find("Label_Title").GetComponent<UILabel>();
		m_pLabelText = transform.Find("Label_Text").GetComponent<UILabel>();
		m_pLabel1Time = transform.Find("Label1Time").GetComponent<UILabel>();
		
		m_pLabelOK = transform.Find("LabelOK").GetComponent<UILabel>();
		m_pButtonOK = transform.Find("OK").gameObject;
		
		m_pLabelUse = transform.Find("Label_Use").GetComponent<UILabel>();
		m_pLabelGet = transform.Find("Label_Get").GetComponent<UILabel>();
		
		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
		
		m_bInitialize = true;
	}

	public void Show(bool bShow)
	{
		// The overflow window is opened in addition to this popup, not instead of it; the popup is
		// still activated below.
		if (InfoMyChar.GetIsOverInventory())
		{
			m_pLobbyManager.m_pLobby_Inventory_Over.OpenWnd(4);
		} 

		// The object must be active before StartCoroutine, because Unity cannot start a coroutine
		// on an inactive GameObject.
		gameObject.SetActive(true);
		StartCoroutine(ShowAnimation(bShow));
	}

	IEnumerator ShowAnimation(bool bShow)
	{
		// StartCoroutine runs this body at once up to the first yield, so the position and the
		// m_bClick reset take effect before Show returns.
		if (bShow)
		{
			transform.localPosition = Vector3.zero;
			m_bClick = false;
			InfoMyChar.m_bIsWaitArrow = false;
		}
		else
		{
			// Hiding moves the popup off screen instead of deactivating it. This keeps the
			// GameObject active, so the draw coroutine started right after Show(false) keeps
			// running; deactivating it would stop that coroutine.
			transform.localPosition = new Vector3(9999, 0, 0);
		}
		
		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
	}

	public void ShowNormal(Lobby_Gacha pLobby_Gacha)
	{
		if (!m_bInitialize)
			Initialize();

		// Show runs before m_pLobby_Gacha and the labels are set, but nothing in Show reads them,
		// so this order is harmless.
		Show(true);

		m_pLobby_Gacha = pLobby_Gacha;
		
		m_pLabelTitle.text = StringManager.GetGameString(111); //친구캡슐
		m_pLabelText.text = StringManager.GetGameString(112);
		m_pLabel1Time.text = StringManager.GetGameString(113);
		
		m_pLabelOK.text = StringManager.GetGameString(128);

		m_pLabelGet.text = string.Format(StringManager.GetGameString(114), InfoMyChar.Info_iFriendPoint);
		m_pLabelUse.text = "";

		gameObject.SetActive(true);
		
		m_pLobbyManager.SetLobbyButtonActive(true);
		
		// The button name is the only thing that tells OnChildClick which capsule was confirmed;
		// it must match one of the strings tested there.
		m_pButtonOK.name = "OK_Normal";
	}
	
	public void ShowRare(Lobby_Gacha pLobby_Gacha)
	{
		if (!m_bInitialize)
			Initialize();

		Show(true);

		m_pLobby_Gacha = pLobby_Gacha;
		
		m_pLabelTitle.text = StringManager.GetGameString(121); //레어캡슐
		m_pLabelText.text = StringManager.GetGameString(122);
		m_pLabel1Time.text = StringManager.GetGameString(123);
		
		m_pLabelOK.text = StringManager.GetGameString(128);

		m_pLabelGet.text = string.Format(StringManager.GetGameString(124), InfoMyChar.Info_iGem);
		// Integer division of the gem balance by the five-gem cost; for example, 23 gems gives 4.
		m_pLabelUse.text = string.Format(StringManager.GetGameString(127), (int)(InfoMyChar.Info_iGem / 5));

		gameObject.SetActive(true);
		
		m_pLobbyManager.SetLobbyButtonActive(true);
		
		m_pButtonOK.name = "OK";
	}
	
	public void ShowSpecial(Lobby_Gacha pLobby_Gacha)
	{
		if (!m_bInitialize)
			Initialize();

		Show(true);

		m_pLobby_Gacha = pLobby_Gacha;

		// The string ID is computed from the event number; for example, event 2 gives ID 3000200
		// for the title and 3000201 for the text below.
		m_pLabelTitle.text = StringManager.GetGameString(InfoMyChar.Info_SpecialGachaEvent*100 + 3000000); //특별캡슐
		m_pLabelText.text = StringManager.GetGameString(InfoMyChar.Info_SpecialGachaEvent*100+3000001);
		m_pLabel1Time.text = StringManager.GetGameString(123);
		
		m_pLabelOK.text = StringManager.GetGameString(128);

		m_pLabelGet.text = string.Format(StringManager.GetGameString(124), InfoMyChar.Info_iGem);
		m_pLabelUse.text = string.Format(StringManager.GetGameString(127), (int)(InfoMyChar.Info_iGem / 5));

		gameObject.SetActive(true);
		
		m_pLobbyManager.SetLobbyButtonActive(true);
		
		// Both the rare and the special branch charge 5 gems, but they start different coroutines,
		// so the names must stay distinct.
		m_pButtonOK.name = "OK_Special";
	}
	
	public void ShowTicket(Lobby_Gacha pLobby_Gacha)
	{
		if (!m_bInitialize)
			Initialize();

		Show(true);

		m_pLobby_Gacha = pLobby_Gacha;
		
		m_pLabelTitle.text = StringManager.GetGameString(131); //캡슐 교환권
		m_pLabelText.text = StringManager.GetGameString(132);
		m_pLabel1Time.text = StringManager.GetGameString(133);
		
		m_pLabelOK.text = StringManager.GetGameString(128);

		m_pLabelGet.text = string.Format(StringManager.GetGameString(134), InfoMyChar.Info_iTicket);
		// Both the get and the use strings are formatted with the same ticket count.
		m_pLabelUse.text = string.Format(StringManager.GetGameString(135), InfoMyChar.Info_iTicket);

		gameObject.SetActive(true);
		m_pLobbyManager.SetLobbyButtonActive(true);
		m_pButtonOK.name = "OK_Ticket";
	}

	public void ShowZetaTicket(Lobby_Gacha pLobby_Gacha)
	{
		if (!m_bInitialize)
			Initialize();

		Show(true);

		m_pLobby_Gacha = pLobby_Gacha;
		
		m_pLabelTitle.text = StringManager.GetGameString(90); //Z캡슐 교환권
		m_pLabelText.text = StringManager.GetGameString(91);
		m_pLabel1Time.text = StringManager.GetGameString(92);
		
		m_pLabelOK.text = StringManager.GetGameString(128);

		m_pLabelGet.text = string.Format(StringManager.GetGameString(93), InfoMyChar.Info_iZetaTicket);
		m_pLabelUse.text = string.Format(StringManager.GetGameString(135), InfoMyChar.Info_iZetaTicket);

		gameObject.SetActive(true);
		m_pLobbyManager.SetLobbyButtonActive(true);
		m_pButtonOK.name = "OK_ZetaTicket";
	}
	
	public void Hide()
	{
		if (!m_bInitialize)
			Initialize();

		// This one deactivates the object outright, unlike Show(false), so it also stops any
		// coroutine still running on this popup.
		gameObject.SetActive(false);
	}
	
	public override void OnChildClick(string ObjectName) 
	{
		if (!m_bInitialize)
			Initialize();

		// Any click that arrives while a previous one is still being handled is ignored.
		if (m_bClick)
			return;

		m_bClick = true;

		if (ObjectName == "OK")
		{
			// With too few gems, the gem purchase prompt opens and m_bClick is cleared, so the
			// player can press OK again after buying.
			if (InfoMyChar.Info_iGem < 5)
			{
				m_pLobbyManager.m_pLobby_Using_Gem.ConfirmPurchase();
				m_bClick = false;
				return;
			}

			m_pLobbyManager.SetLobbyButtonActive(false);
			// The cost is deducted locally before the request is sent. The coroutine then
			// refreshes the lobby display once the response arrives.
			InfoMyChar.Info_iGem -= 5; // Gem
			Show(false); // 숨기기

			StartCoroutine(_StartRareGacha());
		}
		else if (ObjectName == "OK_Normal")
		{
			// This branch costs 200 friend points; with 199 or fewer it returns without opening
			// any prompt.
			if (InfoMyChar.Info_iFriendPoint < 200)
			{
				return;
			}

			m_pLobbyManager.SetLobbyButtonActive(false);
			InfoMyChar.Info_iFriendPoint -= 200;
			Show(false); // 숨기기

			StartCoroutine(_StartNormalGacha());
		}
		else if (ObjectName == "OK_Special")
		{
			if (InfoMyChar.Info_iGem < 5)
			{
				m_pLobbyManager.m_pLobby_Using_Gem.ConfirmPurchase();
				m_bClick = false;
				return;
			}

			m_pLobbyManager.SetLobbyButtonActive(false);
			InfoMyChar.Info_iGem -= 5; // Gem
			Show(false); // 숨기기

			StartCoroutine(_StartSpecialGacha());
		}
		else if (ObjectName == "OK_Ticket")
		{
			// Ticket draws cost exactly one ticket; a balance of 0 opens the no-ticket prompt and
			// clears m_bClick.
			if (InfoMyChar.Info_iTicket < 1)
			{
				m_pLobbyManager.m_pLobby_Using_Gem.NoMoreTicket();
				m_bClick = false;
				return;
			}

			m_pLobbyManager.SetLobbyButtonActive(false);
			InfoMyChar.Info_iTicket -= 1;
			Show(false); // 숨기기

			StartCoroutine(_StartTicketGacha());
		}
		else if (ObjectName == "OK_ZetaTicket")
		{
			if (InfoMyChar.Info_iZetaTicket < 1)
			{
				m_pLobbyManager.m_pLobby_Using_Gem.NoMoreZetaTicket();
				m_bClick = false;
				return;
			}

			m_pLobbyManager.SetLobbyButtonActive(false);
			InfoMyChar.Info_iZetaTicket -= 1;
			Show(false); // 숨기기

			StartCoroutine(_StartZetaTicketGacha());
		}
	}
	
#region 갓챠가챠가챠
	IEnumerator _StartRareGacha()
	{
		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

		// The robot built and set here is not passed on anywhere in this coroutine.
		_TInventoryRobot tRobot = new _TInventoryRobot(true, -1);
		
		// The ticket count is saved before the request so the response handling can show whether a
		// ticket was awarded with the draw.
		int iBeforeTicket = InfoMyChar.Info_iTicket;
		// The previous result is cleared to 0 before sending, so the value read after the wait
		// comes from this response.
		InfoMyChar.SetGachaGetItem(0);

		GameManager.Instance.ShowLoadingCicle(0.0f, 0.0f, 0.0f, true);
		// Rare and special draws use the same packet builder, with argument 2 here and 3 in
		// _StartSpecialGacha.
		GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_RareCapsule(2));
		
		// This polls every 0.01 seconds and ends only once m_bOK becomes true; the loading circle
		// stays up until then.
		while(GameManager.Instance.m_pNetworkManager.m_bOK == false)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		GameManager.Instance.HideLoadingCicle();
		
		// The robot ID the response stored through SetGachaGetItem is looked up here to get its
		// experience type.
		_TInfoRobot tInfo = Info.GetRobotManager().GetRobot(InfoMyChar.GetGachaGetItem());
		tRobot.Set(0, InfoMyChar.GetGachaGetItem(), 0, tInfo.m_iExpType, 1, 1, 0, 0, 0, false);

		// For example, a count of 2 before the request and 3 after it sets the flag to true; an
		// unchanged count sets it to false.
		Info_Gacha_Manager.m_bIsGetTicket = iBeforeTicket < InfoMyChar.Info_iTicket;
		
		// The third argument identifies the capsule kind to Lobby_Gacha: 0 friend, 1 rare, 2
		// special, 3 ticket, 4 Z ticket, matching each coroutine here.
		m_pLobby_Gacha.Show(true, 0, 1, 1);
		m_pLobbyManager.RefreshMyInfo(true);
	}

	IEnumerator _StartNormalGacha()
	{
		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

		_TInventoryRobot tRobot = new _TInventoryRobot(true, -1);
		
		InfoMyChar.SetGachaGetItem(0);

		GameManager.Instance.ShowLoadingCicle(0.0f, 0.0f, 0.0f, true);
		GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_FriendCapsule());
		
		while(GameManager.Instance.m_pNetworkManager.m_bOK == false)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		GameManager.Instance.HideLoadingCicle();
		
		_TInfoRobot tInfo = Info.GetRobotManager().GetRobot(InfoMyChar.GetGachaGetItem());
		tRobot.Set(0, InfoMyChar.GetGachaGetItem(), 0, tInfo.m_iExpType, 1, 1, 0, 0, 0, false);
		
		// Unlike the rare draw, the friend draw does not compare ticket counts, so m_bIsGetTicket
		// is left as it was.
		m_pLobby_Gacha.Show(true, 0, 0, 1);
		m_pLobbyManager.RefreshMyInfo(true);
	}

	IEnumerator _StartSpecialGacha()
	{
		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		_TInventoryRobot tRobot = new _TInventoryRobot(true, -1);
		
		InfoMyChar.SetGachaGetItem(0);

		GameManager.Instance.ShowLoadingCicle(0.0f, 0.0f, 0.0f, true);
		GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_RareCapsule(3));
		
		while(GameManager.Instance.m_pNetworkManager.m_bOK == false)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		GameManager.Instance.HideLoadingCicle();
		
		_TInfoRobot tInfo = Info.GetRobotManager().GetRobot(InfoMyChar.GetGachaGetItem());
		tRobot.Set(0, InfoMyChar.GetGachaGetItem(), 0, tInfo.m_iExpType, 1, 1, 0, 0, 0, false);

		// Kind 2 tells Lobby_Gacha to present the result as a special capsule.
		m_pLobby_Gacha.Show(true, 0, 2, 1);
		m_pLobbyManager.RefreshMyInfo(true);
	}

	IEnumerator _StartTicketGacha()
	{
		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		_TInventoryRobot tRobot = new _TInventoryRobot(true, -1);
		
		InfoMyChar.SetGachaGetItem(0);

		GameManager.Instance.ShowLoadingCicle(0.0f, 0.0f, 0.0f, true);
		GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_TicketGacha());
		
		while(GameManager.Instance.m_pNetworkManager.m_bOK == false)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		GameManager.Instance.HideLoadingCicle();
		
		_TInfoRobot tInfo = Info.GetRobotManager().GetRobot(InfoMyChar.GetGachaGetItem());
		tRobot.Set(0, InfoMyChar.GetGachaGetItem(), 0, tInfo.m_iExpType, 1, 1, 0, 0, 0, false);
		
		// Kind 3 is the ticket draw; its single ticket was already deducted in OnChildClick.
		m_pLobby_Gacha.Show(true, 0, 3, 1);
		m_pLobbyManager.RefreshMyInfo(true);
	}

	IEnumerator _StartZetaTicketGacha()
	{
		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		_TInventoryRobot tRobot = new _TInventoryRobot(true, -1);

		InfoMyChar.SetGachaGetItem(0);

		GameManager.Instance.ShowLoadingCicle(0.0f, 0.0f, 0.0f, true);
		GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_ZetaTicketGacha());

		while (GameManager.Instance.m_pNetworkManager.m_bOK == false)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		GameManager.Instance.HideLoadingCicle();

		_TInfoRobot tInfo = Info.GetRobotManager().GetRobot(InfoMyChar.GetGachaGetItem());
		tRobot.Set(0, InfoMyChar.GetGachaGetItem(), 0, tInfo.m_iExpType, 1, 1, 0, 0, 0, false);

		// Kind 4 is the Z ticket draw. RefreshMyInfo then updates the lobby display after the
		// local deduction and the server response.
		m_pLobby_Gacha.Show(true, 0, 4, 1);
		m_pLobbyManager.RefreshMyInfo(true);
	}
#endregion
}

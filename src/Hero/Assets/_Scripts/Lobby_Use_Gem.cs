/*
 * Drives a sliding dialog for spending gems on energy, inventory space and friend slots, plus
 * notices for missing gems, tickets or stamina. Each public entry point fills the labels, stores a
 * mode in m_iType, marks the box open and starts OpenMessageBox, which slides the box from x = 720
 * to 0. OnChildClick then reads m_iType to decide whether a button closes the box, runs a purchase
 * through ChangeMessageBox or leaves for the gem market. The slide coroutines share m_bIsMove so
 * only one of them moves the box at a time, and m_bIsOpen stops a second entry point from opening
 * over a box already shown.
 */
using System.Collections;
using UnityEngine;

public class Lobby_Use_Gem : OnClick_Parent
{
	private UILabel m_pLabel_Btn_Cancel;

	private UILabel m_pLabel_Btn_OK;

	private UILabel m_pLabel_Context;

	private UILabel m_pLabel_Title;

	private UILabel m_pLabel_Usage;

	private UISprite m_pSprite_Back;

	private UISprite m_pSprite_Btn_Cancel;

	private UISprite m_pSprite_Btn_OK;

	private bool m_bIsInit;

	/// <summary>
	/// True while a slide coroutine is moving the box. Any other slide waits until it is cleared.
	/// </summary>
	private bool m_bIsMove;

	/// <summary>
	/// Set by each opening entry point and cleared only when a close slide or MoveToGemMarket
	/// finishes. While it is true, every entry point returns without doing anything.
	/// </summary>
	public bool m_bIsOpen;

	/// <summary>
	/// Set by the inventory and friend purchases, so that ChangeMessageBox runs an achievement
	/// check after the box reopens.
	/// </summary>
	private bool m_bAchieveCheck;

	private UI_LobbyManager m_pLobbyManager;

	/// <summary>
	/// The mode read by OnChildClick: 0 after a finished purchase, 1 to 3 for the offers from
	/// SetMessageBox, 4 and 6 for the not-enough-gems prompts, 5 for the stamina prompt and 15 for
	/// close-only notices.
	/// </summary>
	private int m_iType;

	/// <summary>
	/// Looks up the labels and sprites by child name, and finds the lobby manager through the
	/// parent. It runs on Start and again from every public entry point.
	/// </summary>
	private void Initialize()
	{
		if (this.m_bIsInit)
		{
			return;
		}
		GameManager.Instance.m_pLocalizeManager.SetFont(base.gameObject);
		this.m_pLabel_Btn_Cancel = base.transform.Find("Label_Btn_Cancel").GetComponent<UILabel>();
		this.m_pLabel_Btn_OK = base.transform.Find("Label_Btn_OK").GetComponent<UILabel>();
		this.m_pLabel_Context = base.transform.Find("Label_Context").GetComponent<UILabel>();
		this.m_pLabel_Title = base.transform.Find("Label_Title").GetComponent<UILabel>();
		this.m_pLabel_Usage = base.transform.Find("Label_Usage").GetComponent<UILabel>();
		this.m_pSprite_Back = base.transform.Find("Sprite_Back").GetComponent<UISprite>();
		this.m_pSprite_Btn_Cancel = base.transform.Find("Sprite_Btn_Cancel").GetComponent<UISprite>();
		this.m_pSprite_Btn_OK = base.transform.Find("Sprite_Btn_OK").GetComponent<UISprite>();
		RUtil.GetLobbyManager(base.transform.parent, out this.m_pLobbyManager);
	}

	private void Start()
	{
		this.Initialize();
	}

	/// <summary>
	/// With a choice, OK sits at x = -100 and Cancel at x = 100. Without one, OK is hidden and
	/// Cancel is centered at x = 0. Each label sits 5 units below its sprite and at a different
	/// depth.
	/// </summary>
	private void SetButton(bool bChoose)
	{
		if (bChoose)
		{
			this.m_pLabel_Btn_OK.transform.localPosition = new Vector3(-100f, -105f, -2f);
			this.m_pLabel_Btn_OK.gameObject.SetActive(true);
			this.m_pLabel_Btn_Cancel.transform.localPosition = new Vector3(100f, -105f, -2f);
			this.m_pLabel_Btn_Cancel.gameObject.SetActive(true);
			this.m_pSprite_Btn_OK.transform.localPosition = new Vector3(-100f, -100f, -1f);
			this.m_pSprite_Btn_OK.gameObject.SetActive(true);
			this.m_pSprite_Btn_Cancel.transform.localPosition = new Vector3(100f, -100f, -1f);
			this.m_pSprite_Btn_Cancel.gameObject.SetActive(true);
		}
		else
		{
			this.m_pLabel_Btn_OK.transform.localPosition = new Vector3(-100f, -105f, -2f);
			this.m_pLabel_Btn_OK.gameObject.SetActive(false);
			this.m_pLabel_Btn_Cancel.transform.localPosition = new Vector3(0f, -105f, -2f);
			this.m_pLabel_Btn_Cancel.gameObject.SetActive(true);
			this.m_pSprite_Btn_OK.transform.localPosition = new Vector3(-100f, -100f, -1f);
			this.m_pSprite_Btn_OK.gameObject.SetActive(false);
			this.m_pSprite_Btn_Cancel.transform.localPosition = new Vector3(0f, -100f, -1f);
			this.m_pSprite_Btn_Cancel.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Fills the labels for offer type 1 (energy), 2 (inventory size) or 3 (friend list size)
	/// without showing the box. ShowMessageBox sets no text, so it shows whatever this call left.
	/// Any other type only stores the type and clears the achievement flag.
	/// </summary>
	public void SetMessageBox(int iType)
	{
		this.Initialize();
		this.m_iType = iType;
		this.m_bAchieveCheck = false;
		switch (iType)
		{
		case 1:
			this.m_pLabel_Usage.alpha = 0f;
			this.m_pLabel_Usage.text = string.Empty;
			this.m_pLabel_Title.text = StringManager.GetGameString(51, -1);
			// The offer, with both OK and Cancel, appears only while energy is below its maximum.
			// At full energy the box becomes a notice with only a close button.
			if (InfoMyChar.Info_iEnergy < InfoMyChar.Info_iMaxEnergy)
			{
				this.m_pLabel_Context.text = StringManager.GetGameString(52, -1);
				this.m_pLabel_Btn_OK.text = StringManager.GetGameString(53, -1);
				this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(54, -1);
				this.SetButton(true);
			}
			else
			{
				this.m_pLabel_Context.text = StringManager.GetGameString(55, -1);
				this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(50003, -1);
				this.SetButton(false);
			}
			break;
		case 2:
			this.m_pLabel_Usage.alpha = 1f;
			// The usage line shows the current inventory size. The offer appears only while that
			// size is below the global limit from Info.
			this.m_pLabel_Usage.text = string.Format(StringManager.GetGameString(63, -1), InfoMyChar.GetMaxInventorySize());
			this.m_pLabel_Title.text = StringManager.GetGameString(61, -1);
			if (InfoMyChar.GetMaxInventorySize() < Info.GetMaxInventroySize())
			{
				this.m_pLabel_Context.text = StringManager.GetGameString(62, -1);
				this.m_pLabel_Btn_OK.text = StringManager.GetGameString(64, -1);
				this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(65, -1);
				this.SetButton(true);
			}
			else
			{
				this.m_pLabel_Context.text = StringManager.GetGameString(66, -1);
				this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(50003, -1);
				this.SetButton(false);
			}
			break;
		case 3:
			this.m_pLabel_Usage.alpha = 1f;
			this.m_pLabel_Usage.text = string.Format(StringManager.GetGameString(73, -1), InfoMyChar.Info_iMaxFriend);
			this.m_pLabel_Title.text = StringManager.GetGameString(71, -1);
			// Unlike types 1 and 2, this compares for inequality, so any friend limit other than
			// the global maximum gets the offer.
			if (InfoMyChar.Info_iMaxFriend != Info.GetMaxFriendListSize())
			{
				this.m_pLabel_Context.text = StringManager.GetGameString(72, -1);
				this.m_pLabel_Btn_OK.text = StringManager.GetGameString(74, -1);
				this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(75, -1);
				this.SetButton(true);
			}
			else
			{
				this.m_pLabel_Context.text = StringManager.GetGameString(76, -1);
				this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(50003, -1);
				this.SetButton(false);
			}
			break;
		}
	}

	/// <summary>
	/// Opens whatever SetMessageBox prepared, starting from x = 720 at depth -10. The lobby buttons
	/// stay hidden until a close restores them.
	/// </summary>
	public void ShowMessageBox()
	{
		if (this.m_bIsOpen)
		{
			return;
		}
		this.Initialize();
		this.m_bAchieveCheck = false;
		this.m_bIsOpen = true;
		base.transform.localPosition = new Vector3(720f, 0f, -10f);
		base.gameObject.SetActive(true);
		this.m_pLobbyManager.SetLobbyButtonActive(false);
		base.StartCoroutine(this.OpenMessageBox());
	}

	/// <summary>
	/// Marks the gacha message box as noticed while this box is up. It waits for the lobby title to
	/// stop sliding and for any other slide of this box to finish. It then moves left 144 units
	/// after each 0.01 s wait, which from 720 takes 5 steps to reach 0, and finally snaps x to
	/// exactly 0.
	/// </summary>
	private IEnumerator OpenMessageBox()
	{
		this.m_pLobbyManager.m_pLobby_GachaMessageBox_v2.m_bIsNoticeGacha = true;
		while (this.m_pLobbyManager.m_pLobbyTitle.m_bSlide)
		{
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		while (this.m_bIsMove)
		{
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		this.m_bIsMove = true;
		Vector3 vTemp = base.transform.localPosition;
		while (base.transform.localPosition.x > 0f)
		{
			vTemp.x -= 144f;
			base.transform.localPosition = vTemp;
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		vTemp.x = 0f;
		base.transform.localPosition = vTemp;
		this.m_bIsMove = false;
	}

	/// <summary>
	/// Slides right in 144-unit steps back to x = 720, then clears m_bIsOpen. With bIsChange true,
	/// the object stays active and the lobby is left alone so the box can come back with new text.
	/// Otherwise the object is deactivated and the lobby buttons return. The next lobby also
	/// becomes the shop, unless the current lobby is one of the four listed types.
	/// </summary>
	private IEnumerator CloseMessageBox(bool bIsChange = false)
	{
		this.m_pLobbyManager.m_pLobbyTitle.Show(false);
		while (this.m_bIsMove)
		{
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		this.m_bIsMove = true;
		Vector3 vTemp = base.transform.localPosition;
		while (base.transform.localPosition.x < 720f)
		{
			vTemp.x += 144f;
			base.transform.localPosition = vTemp;
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		vTemp.x = 720f;
		base.transform.localPosition = vTemp;
		this.m_bIsMove = false;
		this.m_bIsOpen = false;
		if (!bIsChange)
		{
			base.gameObject.SetActive(false);
			if (UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_Operator_Select && UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_RareGacha && UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_LeagueMission && UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_ColonySelect)
			{
				UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Shop);
			}
			this.m_pLobbyManager.SetLobbyButtonActive(true);
		}
		yield break;
	}

	/// <summary>
	/// Runs the purchase chosen by m_iType while the box slides out, then slides it back in showing
	/// the result. The close coroutine sets m_bIsMove before its first yield, so the wait further
	/// down holds the reopen until the slide-out has ended.
	/// </summary>
	private IEnumerator ChangeMessageBox()
	{
		GameManager.Instance.ShowLoadingCicle(0f, 0f, 0f, true);
		base.StartCoroutine(this.CloseMessageBox(true));
		bool bIsSetting = false;
		this.m_bAchieveCheck = false;
		Debug.Log(this.m_iType);
		switch (this.m_iType)
		{
		case 1:
			this.m_pLabel_Usage.alpha = 0f;
			this.m_pLabel_Usage.text = string.Empty;
			this.m_pLabel_Title.text = StringManager.GetGameString(51, -1);
			// A purchase needs at least 1 gem. It sends the request and waits for the network
			// manager's m_bOK. It then turns the box into a close-only result notice with m_iType
			// 0.
			if (InfoMyChar.Info_iGem >= 1)
			{
				bIsSetting = true;
				this.m_iType = 0;
				GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_EnergyRecovery());
				while (!GameManager.Instance.m_pNetworkManager.m_bOK)
				{
					yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
				this.m_pLabel_Context.text = StringManager.GetGameString(56, -1);
				this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(50003, -1);
				this.SetButton(false);
			}
			break;
		case 2:
			this.m_pLabel_Usage.alpha = 0f;
			this.m_pLabel_Usage.text = string.Empty;
			this.m_pLabel_Title.text = StringManager.GetGameString(61, -1);
			if (InfoMyChar.Info_iGem >= 1)
			{
				// Inventory and friend purchases set m_bAchieveCheck, so achievements are checked
				// after the box reopens.
				this.m_bAchieveCheck = true;
				bIsSetting = true;
				this.m_iType = 0;
				GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_InventoryBuy());
				while (!GameManager.Instance.m_pNetworkManager.m_bOK)
				{
					yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
				this.m_pLabel_Context.text = StringManager.GetGameString(67, -1);
				this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(50003, -1);
				this.SetButton(false);
			}
			break;
		case 3:
			this.m_pLabel_Usage.alpha = 0f;
			this.m_pLabel_Usage.text = string.Empty;
			this.m_pLabel_Title.text = StringManager.GetGameString(71, -1);
			if (InfoMyChar.Info_iGem >= 1)
			{
				this.m_bAchieveCheck = true;
				bIsSetting = true;
				this.m_iType = 0;
				GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_FriendBuy());
				while (!GameManager.Instance.m_pNetworkManager.m_bOK)
				{
					yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
				this.m_pLabel_Context.text = StringManager.GetGameString(77, -1);
				this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(50003, -1);
				this.SetButton(false);
			}
			break;
		case 4:
			this.ConfirmPurchase();
			break;
		// Type 5 is the stamina prompt. With gems, it sends the same energy request as type 1 and
		// also resets the title, because NotEnoughStemina set its own title.
		case 5:
			if (InfoMyChar.Info_iGem >= 1)
			{
				bIsSetting = true;
				this.m_iType = 0;
				GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_EnergyRecovery());
				while (!GameManager.Instance.m_pNetworkManager.m_bOK)
				{
					yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
				this.m_pLabel_Title.text = StringManager.GetGameString(51, -1);
				this.m_pLabel_Context.text = StringManager.GetGameString(56, -1);
				this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(50003, -1);
				this.SetButton(false);
			}
			else
			{
				bIsSetting = true;
				this.ConfirmPurchase2();
			}
			break;
		}
		while (this.m_bIsMove)
		{
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		base.StartCoroutine(this.OpenMessageBox());
		// Player info is refreshed on every pass, whether or not a request was sent.
		this.m_pLobbyManager.RefreshMyInfo(true);
		// No request was sent because gems were short, so the box turns into the type 4 prompt,
		// whose OK leads to the gem market.
		if (!bIsSetting)
		{
			this.m_iType = 4;
			this.m_pLabel_Context.text = StringManager.GetGameString(81, -1);
			this.m_pLabel_Btn_OK.text = StringManager.GetGameString(82, -1);
			this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(83, -1);
			this.SetButton(true);
		}
		GameManager.Instance.HideLoadingCicle(false);
		if (this.m_bAchieveCheck)
		{
			GameManager.Instance.m_pAchieve_Manager.CheckAchievement();
		}
		yield break;
	}

	/// <summary>
	/// Shows the not-enough-gems prompt at depth -40 as type 4. Its OK leads to MoveToGemMarket and
	/// its Cancel closes the box fully.
	/// </summary>
	public void ConfirmPurchase()
	{
		if (this.m_bIsOpen)
		{
			return;
		}
		this.Initialize();
		this.m_bIsOpen = true;
		base.transform.localPosition = new Vector3(720f, 0f, -40f);
		this.m_iType = 4;
		this.m_pLabel_Context.text = StringManager.GetGameString(81, -1);
		this.m_pLabel_Btn_OK.text = StringManager.GetGameString(82, -1);
		this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(83, -1);
		this.m_pLabel_Usage.alpha = 0f;
		this.m_pLabel_Usage.text = string.Empty;
		this.m_pLabel_Title.text = string.Empty;
		this.SetButton(true);
		base.gameObject.SetActive(true);
		this.m_pLobbyManager.SetLobbyButtonActive(false);
		base.StartCoroutine(this.OpenMessageBox());
	}

	/// <summary>
	/// A close-only notice with type 15. Its Cancel closes with bIsChange true, so the object stays
	/// active and OnChildClick restores the lobby buttons directly.
	/// </summary>
	public void NoMoreTicket()
	{
		if (this.m_bIsOpen)
		{
			return;
		}
		this.Initialize();
		this.m_bIsOpen = true;
		base.transform.localPosition = new Vector3(720f, 0f, -40f);
		this.m_iType = 15;
		this.m_pLabel_Context.text = StringManager.GetGameString(136, -1);
		this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(50003, -1);
		this.m_pLabel_Usage.alpha = 0f;
		this.m_pLabel_Usage.text = string.Empty;
		this.m_pLabel_Title.text = string.Empty;
		this.SetButton(false);
		base.gameObject.SetActive(true);
		this.m_pLobbyManager.SetLobbyButtonActive(false);
		base.StartCoroutine(this.OpenMessageBox());
	}
    /// <summary>
    /// Same as NoMoreTicket, but with a different message string.
    /// </summary>
    public void NoMoreZetaTicket ()
    {
        if (this.m_bIsOpen)
        {
            return;
        }
        this.Initialize();
        this.m_bIsOpen = true;
        base.transform.localPosition = new Vector3(720f, 0f, -40f);
        this.m_iType = 15;
        this.m_pLabel_Context.text = StringManager.GetGameString(94, -1);
        this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(50003, -1);
        this.m_pLabel_Usage.alpha = 0f;
        this.m_pLabel_Usage.text = string.Empty;
        this.m_pLabel_Title.text = string.Empty;
        this.SetButton(false);
        base.gameObject.SetActive(true);
        this.m_pLobbyManager.SetLobbyButtonActive(false);
        base.StartCoroutine(this.OpenMessageBox());
    }
	/// <summary>
	/// The same prompt as ConfirmPurchase, but as type 6. Cancel therefore keeps the object active,
	/// as with the stamina prompt, instead of closing fully.
	/// </summary>
	public void ConfirmPurchase2()
	{
		if (this.m_bIsOpen)
		{
			return;
		}
		this.Initialize();
		this.m_bIsOpen = true;
		base.transform.localPosition = new Vector3(720f, 0f, -40f);
		this.m_iType = 6;
		this.m_pLabel_Context.text = StringManager.GetGameString(81, -1);
		this.m_pLabel_Btn_OK.text = StringManager.GetGameString(82, -1);
		this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(83, -1);
		this.m_pLabel_Usage.alpha = 0f;
		this.m_pLabel_Usage.text = string.Empty;
		this.m_pLabel_Title.text = string.Empty;
		this.SetButton(true);
		base.gameObject.SetActive(true);
		this.m_pLobbyManager.SetLobbyButtonActive(false);
		base.StartCoroutine(this.OpenMessageBox());
	}

	/// <summary>
	/// Offers type 5. OK runs ChangeMessageBox, which either spends gems on energy or moves on to
	/// the gem prompt.
	/// </summary>
	public void NotEnoughStemina()
	{
		if (this.m_bIsOpen)
		{
			return;
		}
		this.Initialize();
		this.m_bIsOpen = true;
		base.transform.localPosition = new Vector3(720f, 0f, -40f);
		this.m_iType = 5;
		this.m_pLabel_Title.text = StringManager.GetGameString(702, -1);
		this.m_pLabel_Context.text = StringManager.GetGameString(703, -1);
		this.m_pLabel_Btn_OK.text = StringManager.GetGameString(704, -1);
		this.m_pLabel_Btn_Cancel.text = StringManager.GetGameString(83, -1);
		this.m_pLabel_Usage.alpha = 0f;
		this.m_pLabel_Usage.text = string.Empty;
		this.SetButton(true);
		base.gameObject.SetActive(true);
		this.m_pLobbyManager.SetLobbyButtonActive(false);
		base.StartCoroutine(this.OpenMessageBox());
	}

	/// <summary>
	/// Slides the box out like a full close, but always sets the next lobby to the gem market
	/// instead of the shop.
	/// </summary>
	private IEnumerator MoveToGemMarket()
	{
		this.m_pLobbyManager.m_pLobbyTitle.Show(false);
		while (this.m_bIsMove)
		{
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		this.m_bIsMove = true;
		Vector3 vTemp = base.transform.localPosition;
		while (base.transform.localPosition.x < 720f)
		{
			vTemp.x += 144f;
			base.transform.localPosition = vTemp;
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		vTemp.x = 720f;
		base.transform.localPosition = vTemp;
		this.m_bIsMove = false;
		this.m_bIsOpen = false;
		base.gameObject.SetActive(false);
		UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_GemMarket);
		this.m_pLobbyManager.SetLobbyButtonActive(true);
		yield break;
	}

	/// <summary>
	/// Both buttons first clear the gacha notice flag that OpenMessageBox set, then act on m_iType.
	/// </summary>
	public override void OnChildClick(string ObjectName)
	{
		if (ObjectName == "Sprite_Btn_Cancel")
		{
			this.m_pLobbyManager.m_pLobby_GachaMessageBox_v2.m_bIsNoticeGacha = false;
			// Types 5, 6 and 15 close without deactivating the object or changing the lobby type,
			// so the lobby buttons are re-enabled here. Every other type closes fully.
			switch (this.m_iType)
			{
			case 5:
			case 6:
			case 15:
				this.m_pLobbyManager.SetLobbyButtonActive(true);
				base.StartCoroutine(this.CloseMessageBox(true));
				break;
			default:
				base.StartCoroutine(this.CloseMessageBox(false));
				break;
			}
		}
		if (ObjectName == "Sprite_Btn_OK")
		{
			this.m_pLobbyManager.m_pLobby_GachaMessageBox_v2.m_bIsNoticeGacha = false;
			// Type 0 follows a finished purchase, 1 to 3 buy, 4 and 6 go to the gem market, and 5
			// buys energy. Type 15 has no OK button and is ignored here.
			switch (this.m_iType)
			{
			case 0:
				base.StartCoroutine(this.CloseMessageBox(false));
				break;
			case 1:
				base.StartCoroutine(this.ChangeMessageBox());
				break;
			case 2:
				base.StartCoroutine(this.ChangeMessageBox());
				break;
			case 3:
				base.StartCoroutine(this.ChangeMessageBox());
				break;
			case 4:
				base.StartCoroutine(this.MoveToGemMarket());
				break;
			case 5:
				this.m_pLobbyManager.SetLobbyButtonActive(true);
				base.StartCoroutine(this.ChangeMessageBox());
				break;
			case 6:
				base.StartCoroutine(this.MoveToGemMarket());
				break;
			}
		}
	}
}

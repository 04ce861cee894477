/*
 * Drives the in-game pause menu: a main panel slides in from the right, and option, acquired-item
 * and abort-confirmation sub-panels scale and fade in while the main panel slides off to the left.
 * Initialize finds every child by name and must run before anything else, so each public entry
 * point calls it lazily. m_eMenuState records which panel is open so the back button can step out
 * one level, and m_bCanSelect blocks clicks until a panel transition ends. Option buttons write 0
 * or 1 to PlayerPrefs, and CheckOption recolours the buttons from those values and refreshes sound
 * and HUD.
 */
using UnityEngine;
using System.Collections;

public class InGame_MenuScript : OnClick_Parent {

	/// <summary>
	/// MAIN is the root menu; MENU1, MENU2 and MENU3 are the option, acquired-item and
	/// abort-confirm panels.
	/// </summary>
	private enum EInGame_MenuState {
		CLOSED,
		MAIN,
		MENU1,
		MENU2,
		MENU3,
		MENU4
	}
	EInGame_MenuState	m_eMenuState		= EInGame_MenuState.CLOSED;

	private Transform	m_pMenu				= null;
	private Transform	m_pOption			= null;
	private Transform	m_pMessage			= null;
	private Transform	m_pGetItem			= null;

	private InGame_Menu_TitleMove	m_pTitle_Menu		= null;
	private InGame_Menu_TitleMove	m_pTitle_Option		= null;
	private InGame_Menu_TitleMove	m_pTitle_GetItem	= null;
	private InGame_Menu_TitleMove	m_pTitle_Message	= null;

	private UISprite	m_pOption_BGM_Use;
	private UISprite	m_pOption_Sound_Use;
	private UISprite	m_pOption_Attr_Use;
	private UISprite	m_pOption_Skill_Use;
	private UISprite	m_pOption_BGM_No;
	private UISprite	m_pOption_Sound_No;
	private UISprite	m_pOption_Attr_No;
	private UISprite	m_pOption_Skill_No;
	private UISprite	m_pOption_Fast_Normal;
	private UISprite	m_pOption_Fast_Double;

	private UILabel		m_pGetItem_Label;
	private UILabel		m_pGetItem_Item;
	
	private UILabel		m_pMessage_Title;
	private UILabel		m_pMessage_Label;

	private UILabel		m_pLabel_Abort;
	private UISprite	m_pSprite_Abort;

	private Ingame_Manager		m_pIngameManager;

	private int			m_iHUD_Depth;

	/// <summary>
	/// Cleared at the start of a click and set again either at the end of OnChildClick or, for
	/// clicks that open a sub-panel, when ShowMenu finishes.
	/// </summary>
	private bool	m_bCanSelect		= true;
	private bool	m_bInitialize		= false;

	/// <summary>
	/// Every lookup uses fixed child names, so renaming a child in the hierarchy makes its Find
	/// return null and the chained GetComponent throw. The method ends with CheckOption so the
	/// option buttons match the saved preferences from the start.
	/// </summary>
	public void Initialize() {
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		RUtil.GetIngameManager(transform.parent, out m_pIngameManager);

		m_pMessage = transform.Find("Message");

		m_pMenu		= transform.Find("Menu");
		m_pOption	= transform.Find("Option");
		m_pGetItem	= transform.Find("GetItem");

		m_pTitle_Menu		= transform.Find("MenuTitle").GetComponent<InGame_Menu_TitleMove>();
		m_pTitle_Option		= transform.Find("OptionTitle").GetComponent<InGame_Menu_TitleMove>();
		m_pTitle_GetItem	= transform.Find("GetItemTitle").GetComponent<InGame_Menu_TitleMove>();
		m_pTitle_Message	= transform.Find("MessageTitle").GetComponent<InGame_Menu_TitleMove>();

		m_pOption_BGM_Use		= m_pOption.Find("Group1").Find("btn_BGM_ok").GetComponent<UISprite>();
		m_pOption_Sound_Use		= m_pOption.Find("Group2").Find("btn_sound_ok").GetComponent<UISprite>();
		m_pOption_Attr_Use		= m_pOption.Find("Group3").Find("btn_attrib_ok").GetComponent<UISprite>();
		m_pOption_Skill_Use		= m_pOption.Find("Group4").Find("btn_skill_ok").GetComponent<UISprite>();

		m_pOption_BGM_No		= m_pOption.Find("Group1").Find("btn_BGM_cancel").GetComponent<UISprite>();
		m_pOption_Sound_No		= m_pOption.Find("Group2").Find("btn_sound_cancel").GetComponent<UISprite>();
		m_pOption_Attr_No		= m_pOption.Find("Group3").Find("btn_attrib_cancel").GetComponent<UISprite>();
		m_pOption_Skill_No		= m_pOption.Find("Group4").Find("btn_skill_cancel").GetComponent<UISprite>();
		m_pOption_Fast_Normal	= m_pOption.Find("Group5").Find("btn_Fast_off").GetComponent<UISprite>();
		m_pOption_Fast_Double	= m_pOption.Find("Group5").Find("btn_Fast_on").GetComponent<UISprite>();
		m_pGetItem_Label		= m_pGetItem.Find("GetItemText").GetComponent<UILabel>();
		m_pGetItem_Item			= m_pGetItem.Find("Item").GetComponent<UILabel>();

		m_pMessage.Find("MessageBoxTitle").GetComponent<UILabel>().text = StringManager.GetGameString(2100);
		m_pMessage.Find("MessageBoxNotice").GetComponent<UILabel>().text = StringManager.GetGameString(2101);
		
		m_pGetItem.Find("MessageBoxTitle").GetComponent<UILabel>().text = StringManager.GetGameString(2102);
		m_pGetItem.Find("MessageBoxNotice").GetComponent<UILabel>().text = StringManager.GetGameString(2103);


		m_pTitle_Option.transform.Find("Label").GetComponent<UILabel>().text = StringManager.GetGameString(191);
		m_pOption.Find("Label").GetComponent<UILabel>().text = StringManager.GetGameString(191);
	
		m_pOption.Find("Group1").Find("Title").GetComponent<UILabel>().text = StringManager.GetGameString(192);
		m_pOption.Find("Group2").Find("Title").GetComponent<UILabel>().text = StringManager.GetGameString(193);
		m_pOption.Find("Group3").Find("Title").GetComponent<UILabel>().text = StringManager.GetGameString(194);
		m_pOption.Find("Group4").Find("Title").GetComponent<UILabel>().text = StringManager.GetGameString(195);
		m_pOption.Find("Group5").Find("Title").GetComponent<UILabel>().text = StringManager.GetGameString(197);

		m_pOption.Find("Group5").Find("On").GetComponent<UILabel>().text = StringManager.GetGameString(189);
		m_pOption.Find("Group5").Find("Off").GetComponent<UILabel>().text = StringManager.GetGameString(190);

		// The child named "3" is the abort button; that name is the number OnChildClick parses as
		// case 3.
		m_pLabel_Abort = m_pMenu.Find("Label3").GetComponent<UILabel>();
		m_pSprite_Abort = m_pMenu.Find("3").GetComponent<UISprite>();

		m_bInitialize = true;
		m_eMenuState = EInGame_MenuState.CLOSED;

		CheckOption();
	}

	/// <summary>
	/// Showing fills the header; for example, GetRound() 0 with GetTotalRound() 3 gives "Battle
	/// 1/3". Hiding starts HideMain, which deactivates this object once the panel is off screen.
	/// </summary>
	public void Show(bool bShow) {
		if (m_bInitialize == false) {
			Initialize();
		}

		if (bShow == true) {
			m_eMenuState = EInGame_MenuState.MAIN;
			gameObject.SetActive(true);
			StartCoroutine(ShowMain());
			m_pTitle_Menu.Show(true);

			UILabel pTitle1 = m_pMenu.Find("Title1").GetComponent<UILabel>();
			UILabel pTitle2 = m_pMenu.Find("Title2").GetComponent<UILabel>();
			UILabel pBattle = m_pMenu.Find("Battle").GetComponent<UILabel>();

			_TColony colony = InfoMyChar.GetSelectDungeonInfo();
			pTitle1.text = "- " + colony.GetColonyGroupTitle();
			pTitle2.text = colony.GetColonyName() + " -";
			pBattle.text = "Battle " + (m_pIngameManager.m_pScreenManager.GetRound() + 1).ToString() + "/" + m_pIngameManager.m_pScreenManager.GetTotalRound().ToString();

			// Only greys the abort entry; its click is still delivered, and case 3 in OnChildClick
			// then skips the confirmation panel in the tutorial.
			if (InfoMyChar.m_bIsTutorialDungeon) {
				m_pLabel_Abort.color = Color.gray;
				m_pLabel_Abort.alpha = 0.5f;
				m_pSprite_Abort.color = Color.gray;
				m_pSprite_Abort.alpha = 0.5f;
			}
		} else {
			m_pTitle_Menu.Show(false);
			StartCoroutine(HideMain());
		}

		// Both branches end by zeroing the option button collider centers, the same reset that
		// Update repeats every frame while the option panel is active.
		m_pOption_BGM_Use.GetComponent<BoxCollider>().center = Vector3.zero;
		m_pOption_Sound_Use.GetComponent<BoxCollider>().center = Vector3.zero;
		m_pOption_Attr_Use.GetComponent<BoxCollider>().center = Vector3.zero;
		m_pOption_Skill_Use.GetComponent<BoxCollider>().center = Vector3.zero;
		m_pOption_BGM_No.GetComponent<BoxCollider>().center = Vector3.zero;
		m_pOption_Sound_No.GetComponent<BoxCollider>().center = Vector3.zero;
		m_pOption_Attr_No.GetComponent<BoxCollider>().center = Vector3.zero;
		m_pOption_Skill_No.GetComponent<BoxCollider>().center = Vector3.zero;
		m_pOption_Fast_Normal.GetComponent<BoxCollider>().center = Vector3.zero;
		m_pOption_Fast_Double.GetComponent<BoxCollider>().center = Vector3.zero;
	}

	/// <summary>
	/// Starts at x 720 and moves 40 units every 0.01 s, so 18 steps reach 0. The loop tests the
	/// panel's current x before the first step, so a panel already at or left of 0 is just placed
	/// at 0.
	/// </summary>
	private IEnumerator ShowMain() {
		Vector3 vPos = Vector3.zero;
		vPos.x = 720f;
		vPos.z = -30f;

		while (m_pMenu.localPosition.x > 0f) {
			vPos.x = vPos.x - 40f;

			m_pMenu.localPosition = vPos;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		vPos.x = 0f;
		m_pMenu.localPosition = vPos;
		m_eMenuState = EInGame_MenuState.MAIN;
	}

	// Update is called once per frame
	void Update() {
		// Re-zeroes all ten option collider centers on every frame while the option panel is
		// shown.
		if (m_pOption.gameObject.activeSelf == true) {
			m_pOption_BGM_Use.GetComponent<BoxCollider>().center = Vector3.zero;
			m_pOption_Sound_Use.GetComponent<BoxCollider>().center = Vector3.zero;
			m_pOption_Attr_Use.GetComponent<BoxCollider>().center = Vector3.zero;
			m_pOption_Skill_Use.GetComponent<BoxCollider>().center = Vector3.zero;
			m_pOption_BGM_No.GetComponent<BoxCollider>().center = Vector3.zero;
			m_pOption_Sound_No.GetComponent<BoxCollider>().center = Vector3.zero;
			m_pOption_Attr_No.GetComponent<BoxCollider>().center = Vector3.zero;
			m_pOption_Skill_No.GetComponent<BoxCollider>().center = Vector3.zero;
			m_pOption_Fast_Normal.GetComponent<BoxCollider>().center = Vector3.zero;
			m_pOption_Fast_Double.GetComponent<BoxCollider>().center = Vector3.zero;
		}
	}

	/// <summary>
	/// Always starts from x 0, not from the panel's current x, and steps 40 units right every 0.01
	/// s until x reaches 720 (18 steps). Only then is the whole menu object deactivated, so the
	/// next Show(true) must reactivate it.
	/// </summary>
	private IEnumerator HideMain() {
		Vector3 vPos = Vector3.zero;
		vPos.z = -30f;

		while (m_pMenu.localPosition.x < 720f) {
			vPos.x = vPos.x + 40f;
			m_pMenu.localPosition = vPos;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		vPos.x = 720f;
		m_pMenu.localPosition = vPos;
		m_eMenuState = EInGame_MenuState.CLOSED;

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Awake may run before any Show call, so it initializes itself and fills the header labels the
	/// same way Show(true) does.
	/// </summary>
	void Awake() {
		if (m_bInitialize == false) {
			Initialize();
		}

		UILabel pTitle1 = m_pMenu.Find("Title1").GetComponent<UILabel>();
		UILabel pTitle2 = m_pMenu.Find("Title2").GetComponent<UILabel>();
		UILabel pBattle = m_pMenu.Find("Battle").GetComponent<UILabel>();

		_TColony colony = InfoMyChar.GetSelectDungeonInfo();
		pTitle1.text = "- " + colony.GetColonyGroupTitle();
		pTitle2.text = colony.GetColonyName() + " -";
		pBattle.text = "Battle " + (m_pIngameManager.m_pScreenManager.GetRound() + 1).ToString() + "/" + m_pIngameManager.m_pScreenManager.GetTotalRound().ToString();
	}

	/// <summary>
	/// Back from CLOSED opens the menu, back from MAIN closes it, and back from a sub-panel returns
	/// to MAIN; MENU4 has no case and is ignored.
	/// </summary>
	public void BackButtonClick() {
		if (m_bInitialize == false) {
			Initialize();
		}

		switch (m_eMenuState) {
		case EInGame_MenuState.CLOSED:
			m_eMenuState = EInGame_MenuState.MAIN;
			Show(true);
			break;
		case EInGame_MenuState.MAIN:
			m_eMenuState = EInGame_MenuState.CLOSED;
			Show(false);
			break;
		case EInGame_MenuState.MENU1:
			m_eMenuState = EInGame_MenuState.MAIN;
			m_pTitle_Menu.Show(true);
			m_pTitle_Option.Show(false);

			StartCoroutine(HideMenu(m_pOption));
			break;
		case EInGame_MenuState.MENU2:
			m_eMenuState = EInGame_MenuState.MAIN;
			m_pTitle_Menu.Show(true);
			m_pTitle_GetItem.Show(false);
			StartCoroutine(HideMenu(m_pGetItem));
			break;
		case EInGame_MenuState.MENU3:
			m_eMenuState = EInGame_MenuState.MAIN;
			m_pTitle_Menu.Show(true);
			m_pTitle_Message.Show(false);
			StartCoroutine(HideMenu(m_pMessage));
			break;
		}
	}

	/// <summary>
	/// Child names that parse as integers are menu buttons; any other name is treated as an option
	/// toggle.
	/// </summary>
	public override void OnChildClick(string ObjectName) {
		if (m_bInitialize == false) {
			Initialize();
		}

		// Drops clicks while a transition runs. The flag is cleared here and set again at the end
		// of this method, or by ShowMenu for the cases that return early.
		if (m_bCanSelect == false) {
			return;
		}
		m_bCanSelect = false;

		GameManager.Instance.m_pSoundManager.PlayButtonClick();

		int iSelect;
		if (int.TryParse(ObjectName, out iSelect)) {
			switch (iSelect) {
			case 1: // 설 정
				m_eMenuState = EInGame_MenuState.MENU1;
				m_pTitle_Menu.Show(false);
				m_pTitle_Option.Show(true);
				// Returns without re-enabling selection; ShowMenu does that once the panel is
				// fully open.
				StartCoroutine(ShowMenu(m_pOption));
				return;
			case 2: // 획득 정보
				m_eMenuState = EInGame_MenuState.MENU2;
				m_pTitle_Menu.Show(false);
				m_pTitle_GetItem.Show(true);
				StartCoroutine(ShowMenu(m_pGetItem));

				// Shows EXP and money with a blank line between them.
				m_pGetItem_Label.text = m_pIngameManager.m_pHUDManager.GetEXP() + "\n\n" + m_pIngameManager.m_pHUDManager.GetMoney();

				string str;
				// A rare item's text, when there is one, is shown at 0.75 scale; otherwise the
				// item label is cleared.
				if (m_pIngameManager.m_pHUDManager.GetGetItemRare(out str)) {
					m_pGetItem_Item.text = str;
					m_pGetItem_Item.transform.localScale = new Vector3(0.75f, 0.75f, 1);
				} else {
					m_pGetItem_Item.text = string.Empty;
				}
				break;
			case 3: //던전 포기

				// In a tutorial dungeon the confirmation panel is not opened, and the method falls
				// through to re-enable selection.
				m_eMenuState = EInGame_MenuState.MENU3;
				if (InfoMyChar.m_bIsTutorialDungeon == false) {
					m_pTitle_Menu.Show(false);
					m_pTitle_Message.Show(true);
					StartCoroutine(ShowMenu(m_pMessage));
					return;
				}
				break;
			case 4: // 종료
				Show(false);
				break;
			case 11: // 옵션 닫기
				m_pTitle_Menu.Show(true);
				m_pTitle_Option.Show(false);
				StartCoroutine(HideMenu(m_pOption));
				break;
			case 21: // 아이템획득 닫기
				m_pTitle_Menu.Show(true);
				m_pTitle_GetItem.Show(false);
				StartCoroutine(HideMenu(m_pGetItem));
				break;
			case 31: // 메시지박스
				// Abort
				m_pIngameManager.Abort();
				break;
			case 32:
				m_pTitle_Menu.Show(true);
				m_pTitle_Message.Show(false);
				StartCoroutine(HideMenu(m_pMessage));
				break;
			}
		} else {
			// Each toggle stores 1 for its on/ok button and 0 for its off/cancel button; an
			// unlisted name changes nothing but still runs CheckOption.
			if (ObjectName == "btn_BGM_ok")
				PlayerPrefs.SetInt("Sound_BGM", 1);
			else if (ObjectName == "btn_BGM_cancel")
				PlayerPrefs.SetInt("Sound_BGM", 0);

			else if (ObjectName == "btn_sound_ok")
				PlayerPrefs.SetInt("Sound_Effect", 1);
			else if (ObjectName == "btn_sound_cancel")
				PlayerPrefs.SetInt("Sound_Effect", 0);

			else if (ObjectName == "btn_skill_ok")
				PlayerPrefs.SetInt("Ingame_Show_Skill_Question", 1);
			else if (ObjectName == "btn_skill_cancel")
				PlayerPrefs.SetInt("Ingame_Show_Skill_Question", 0);

			else if (ObjectName == "btn_attrib_ok")
				PlayerPrefs.SetInt("Ingame_Show_Attrib_Sprite", 1);
			else if (ObjectName == "btn_attrib_cancel")
				PlayerPrefs.SetInt("Ingame_Show_Attrib_Sprite", 0);

			else if (ObjectName == "btn_Fast_on")
				PlayerPrefs.SetInt("Ingame_Speed", 1);
			else if (ObjectName == "btn_Fast_off")
				PlayerPrefs.SetInt("Ingame_Speed", 0);

			CheckOption();
		}

		m_bCanSelect = true;
	}

	/// <summary>
	/// For each setting, a stored 1 shows the "use" button white and the other at half grey; any
	/// other value does the reverse, including an unset key, which GetInt reads as 0. The attribute
	/// setting also shows or hides the HUD color sprites.
	/// </summary>
	private void CheckOption() {
		if (PlayerPrefs.GetInt("Sound_BGM") == 1) {
			m_pOption_BGM_Use.color = new Color(1f, 1f, 1f);
			m_pOption_BGM_No.color = new Color(0.5f, 0.5f, 0.5f);
		} else {
			m_pOption_BGM_No.color = new Color(1f, 1f, 1f);
			m_pOption_BGM_Use.color = new Color(0.5f, 0.5f, 0.5f);
		}

		if (PlayerPrefs.GetInt("Sound_Effect") == 1) {
			m_pOption_Sound_Use.color = new Color(1f, 1f, 1f);
			m_pOption_Sound_No.color = new Color(0.5f, 0.5f, 0.5f);
		} else {
			m_pOption_Sound_No.color = new Color(1f, 1f, 1f);
			m_pOption_Sound_Use.color = new Color(0.5f, 0.5f, 0.5f);
		}

		if (PlayerPrefs.GetInt("Ingame_Show_Skill_Question") == 1) {
			m_pOption_Skill_Use.color = new Color(1f, 1f, 1f);
			m_pOption_Skill_No.color = new Color(0.5f, 0.5f, 0.5f);
		} else {
			m_pOption_Skill_No.color = new Color(1f, 1f, 1f);
			m_pOption_Skill_Use.color = new Color(0.5f, 0.5f, 0.5f);
		}

		if (PlayerPrefs.GetInt("Ingame_Show_Attrib_Sprite") == 1) {
			m_pOption_Attr_Use.color = new Color(1f, 1f, 1f);
			m_pOption_Attr_No.color = new Color(0.5f, 0.5f, 0.5f);
			m_pIngameManager.m_pHUDManager.ShowColorSprite(true);
		} else {
			m_pOption_Attr_No.color = new Color(1f, 1f, 1f);
			m_pOption_Attr_Use.color = new Color(0.5f, 0.5f, 0.5f);
			m_pIngameManager.m_pHUDManager.ShowColorSprite(false);
		}
		
		if (PlayerPrefs.GetInt("Ingame_Speed") == 1) {
			m_pOption_Fast_Double.color = new Color(1f,1f,1f);
			m_pOption_Fast_Normal.color = new Color(0.5f,0.5f,0.5f);
		} else {
			m_pOption_Fast_Normal.color = new Color(1f,1f,1f);
			m_pOption_Fast_Double.color = new Color(0.5f,0.5f,0.5f);
		}

		// Asks the sound, voice and BGM managers to refresh, because the option values may have
		// just changed.
		GameManager.Instance.m_pSoundManager.RefreshSoundPlay();
		GameManager.Instance.m_pVoiceManager.RefreshVoicePlay();

		GameManager.Instance.RefreshBGM();
	}
	

	/// <summary>
	/// Only UISprites are faded in here; labels keep the alpha that HideMenu left them at, which is
	/// 1.
	/// </summary>
	private IEnumerator ShowMenu(Transform pTransform) {
		pTransform.gameObject.SetActive(true);

		UISprite[] pLabels = pTransform.GetComponentsInChildren<UISprite>();

		float fPer = 0f;

		// The panel starts almost invisible, at scale 0.001 and alpha 0, before the first frame.
		pTransform.localScale = Vector3.one * 0.001f;
		for (int i = 0; i < pLabels.Length; i++) {
			pLabels[i].alpha = fPer;
		}

		// fPer grows by 0.1 every 0.02 s, so this takes about ten frames. The sub-panel scales and
		// fades toward 1 while the main menu slides to x = -1440 * fPer; for example, it is at
		// -720 half way.
		while (fPer < 1f) {
			fPer += 0.1f;

			m_pMenu.transform.localPosition = new Vector3(-1440f * fPer, 0f, -5f);

			for (int i = 0; i < pLabels.Length; i++) {
				pTransform.localScale = Vector3.one * fPer;
				pLabels[i].alpha = fPer;
			}

			yield return StartCoroutine(RUtil._WaitForSecound(0.02f));
		}

		// Float steps of 0.1 need not land exactly on 1, so scale and alpha are set to their final
		// values after the loop.
		for (int i = 0; i < pLabels.Length; i++) {
			pTransform.localScale = Vector3.one;
			pLabels[i].alpha = 1f;
		}
		m_bCanSelect = true;
	}

	/// <summary>
	/// Collects every UIWidget, labels as well as sprites, so the whole panel fades out while the
	/// main menu slides back from -1440 toward 0.
	/// </summary>
	private IEnumerator HideMenu(Transform pTransform) {
		UIWidget[] pLabels = pTransform.GetComponentsInChildren<UIWidget>();
		
		float fPer = 1f;
		
		while (fPer > 0f) {
			fPer -= 0.1f;

			m_pMenu.transform.localPosition = new Vector3(-1440f * fPer, 0f, -5f);

			for (int i = 0; i < pLabels.Length; i++) {
				pTransform.localScale = Vector3.one * fPer;
				pLabels[i].alpha = fPer;
			}

			
			yield return StartCoroutine(RUtil._WaitForSecound(0.02f));
		}

		// Snaps the main menu to the origin, which also resets its z from -5 to 0.
		m_pMenu.transform.localPosition = Vector3.zero;
		
		// Alpha goes back to 1 before deactivation so that labels, which ShowMenu does not fade,
		// are visible the next time the panel opens.
		for (int i = 0; i < pLabels.Length; i++) {
			pLabels[i].alpha = 1f;
		}
		
		pTransform.gameObject.SetActive(false);
		m_bCanSelect = true;

		// The back-button cases already set MAIN; this line also covers the close buttons, which
		// leave the state unchanged themselves.
		m_eMenuState = EInGame_MenuState.MAIN;
	}
}

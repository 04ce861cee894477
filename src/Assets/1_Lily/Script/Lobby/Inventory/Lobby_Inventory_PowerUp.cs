/*
 * Drives the unit power-up screen: one base unit and up to ten material units are picked by
 * inventory box index and held in static arrays that the inventory screen also reads and writes.
 * RefreshPowerUpMonster turns that selection into expected EXP, a gold cost, stat and EXP text,
 * gauges and the enabled state of the start button. Pressing start, after a warning when a rare
 * material is present, runs a coroutine that sends the request, waits for the network reply and
 * the new skill level, removes the used materials locally and hands the results to the power-up
 * log and animation. Initialize must run before any refresh, and Show and RefreshPowerUpMonster
 * both call it.
 */
using System.Text;
using System.Collections;
using UnityEngine;

public class Lobby_Inventory_PowerUp : OnClick_Parent
{
	/// <summary>
	/// Material slot last clicked or pressed, parsed from the final digit of the child object name;
	/// SetSelectUnit falls back to it when given an out-of-range slot.
	/// </summary>
	static int m_iSelectButton; // 선택된 버튼
	/// <summary>
	/// Original data-title text, captured once so it can be restored after the skill line is
	/// blanked for units without a skill.
	/// </summary>
	string m_strData_Title;
	bool m_bIsData_Title_Saved;

	UI_LobbyManager m_pLobbyManager;
	/// <summary>
	/// Makes Initialize a no-op after its first run, so the ten slot objects are created only once.
	/// </summary>
	bool m_bInit;

	//instance
	GameObject m_pGameObject_RobotIcon;
	Lobby_Inventory_Sell_Item m_pMain;
	/// <summary>
	/// Slot views whose index matches m_iSelectMaterial, so slot a shows material a.
	/// </summary>
	Lobby_Inventory_Sell_Item[] m_pSub = new Lobby_Inventory_Sell_Item[10];

	UISprite m_BtnStart;
	UISprite m_BtnSelect;
	UISprite m_pSprite_Back1;
	UISprite m_pSprite_Back2;
	UILabel m_pLabel_Start;
	UILabel m_pLabel_Select;
	UILabel m_pLabel_Base;
	UILabel m_pLabel_Source;
	UILabel m_pMonster_ExpGet;
	UILabel m_pMonster_ExpGet_Title;
	UILabel m_pMainMonster_Data;
	UILabel m_pMainMonster_Data_Title;
	UILabel m_pMainMonster_Exp;
	UILabel m_pMainMonster_Exp_Title;
	UISprite m_pExpGauge;
	UISprite m_pExpGauge_Back;
	UISprite m_pExpGauge_Expect;
	UISprite m_pSkill;
	UISprite m_pLSkill;
	UILabel m_pMonsterLevelMax;

	UIPanel m_pWarnning;
	UIPanel m_pLevelUp;

	bool m_bPressed = false;
	bool m_bIsShowRobot;
	bool m_bHasRare = false;

	/// <summary>
	/// Grid spacing for the material slots, laid out five per row.
	/// </summary>
	const float m_fOffset_X = 127f;
	const float m_fOffset_Y = -124f;

	int m_iPlusHP = 0;
	int m_iPlusAtk = 0;
	int m_iPlusHeal = 0;
	int m_iTotalEXP;
	int m_iTotalPrice;

	TextParser m_pParser;

	//port
	static int m_iSelectBase = -1; // set base monster
	/// <summary>
	/// Box indices of the materials, -1 for an empty slot; the array starts as all zeros until
	/// ResetData fills it with -1.
	/// </summary>
	public static int[] m_iSelectMaterial = new int[10]; // 조합 몬스터 최대 10개
	/// <summary>
	/// Unit type indices recorded at send time for the screens that follow; empty material slots
	/// are stored as 0.
	/// </summary>
	public static int m_iSelectBaseRobot = -1;
	public static int[] m_iSelectMaterialRobot = new int[10];
	/// <summary>
	/// Sum of the materials' plus values, rebuilt on each refresh.
	/// </summary>
	static int m_iPlusNum = 0;

	public static int GetSelectBase(){
		return m_iSelectBase;
	}

	/// <summary>
	/// Clears any material slot holding the new base so the base cannot also be used as its own
	/// material, e.g. base 5 with materials {5,7,-1,...} leaves {-1,7,-1,...}.
	/// </summary>
	public static void SetSelectBase(int iSelect)
	{
		m_iSelectBase = iSelect;
		for(int a=0;a<10;a++)
		{
			if(m_iSelectBase == m_iSelectMaterial[a])
			{
				m_iSelectMaterial[a] = -1;
			}
		}
	}

	public void Initialize()
	{
		if(m_bInit)
			return;

		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

		m_pGameObject_RobotIcon = Resources.Load("Prefeb/Lobby/Inventory_Sell_Item") as GameObject;

		m_pLevelUp = transform.Find("Inventory_LevelUp").GetComponent<UIPanel>();
		m_pLevelUp.transform.localPosition = new Vector3(0, -5f, 5f); // 마우스 드래그 포지션 유효성을 위해서 레벨 조정.

		//Base
		m_pMain = transform.Find("Inventory_LevelUp/Inventory_Sell_Item").GetComponent<Lobby_Inventory_Sell_Item>();
		m_pMain.SetCollision("Main");
		m_pMain.Show(true);

		//Mats
		for(int a=0 ; a<10 ; a++)
		{
			GameObject Temp = Instantiate(m_pGameObject_RobotIcon) as GameObject;
			Temp.transform.parent = m_pLevelUp.transform;
			Temp.transform.localScale = Vector3.one;
			// Slot a goes to column a%5 and row a/5, e.g. a=7 gives column 2, row 1, so
			// x=-253+2*127=1 and y=-71-124=-195.
			float fTempX = (float)(a%5);
			float fTempY = (float)(a/5);
			Temp.transform.localPosition = new Vector3(-253f + fTempX*m_fOffset_X , -71f + fTempY*m_fOffset_Y,0);
			// A blank dummy unit keeps the slot visible but empty until a material is assigned.
			_TInventoryRobot pDummyRobot = new _TInventoryRobot(true, 0);
			m_pSub[a] = Temp.GetComponent<Lobby_Inventory_Sell_Item>();
			// Collision names Sub0 to Sub9 are how the click and press handlers find the slot, by
			// parsing their last character.
			m_pSub[a].SetCollision(string.Format("Sub{0}", a));
			m_pSub[a].SetRobot(pDummyRobot, false);
			m_pSub[a].Show(true);
		}

		//UI
		m_BtnStart = transform.Find("Inventory_LevelUp/Btn_Start").GetComponent<UISprite>();
		m_BtnSelect = transform.Find("Inventory_LevelUp/Btn_Select").GetComponent<UISprite>();
		m_pSprite_Back1 = transform.Find("Inventory_LevelUp/Sprite_Back1").GetComponent<UISprite>();
		m_pSprite_Back2 = transform.Find("Inventory_LevelUp/Sprite_Back2").GetComponent<UISprite>();
		m_pLabel_Start = transform.Find("Inventory_LevelUp/Label_Start").GetComponent<UILabel>();
		m_pLabel_Select = transform.Find("Inventory_LevelUp/Label_Select").GetComponent<UILabel>();
		m_pLabel_Base = transform.Find("Inventory_LevelUp/Label_Base").GetComponent<UILabel>();
		m_pLabel_Source = transform.Find("Inventory_LevelUp/Label_Source").GetComponent<UILabel>();
		m_pMonster_ExpGet = transform.Find("Inventory_LevelUp/Label_ExpGet").GetComponent<UILabel>();
		m_pMonster_ExpGet_Title = transform.Find("Inventory_LevelUp/Label_ExpGet_Title").GetComponent<UILabel>();
		m_pMainMonster_Data = transform.Find("Inventory_LevelUp/Label_Data").GetComponent<UILabel>();
		m_pMainMonster_Data_Title = transform.Find("Inventory_LevelUp/Label_Data_Title").GetComponent<UILabel>();
		m_pMainMonster_Exp = transform.Find("Inventory_LevelUp/Label_ExpData").GetComponent<UILabel>();
		m_pMainMonster_Exp_Title = transform.Find("Inventory_LevelUp/Label_ExpData_Title").GetComponent<UILabel>();
		m_pExpGauge = transform.Find("Inventory_LevelUp/Sprite_ExpGauge").GetComponent<UISprite>();
		m_pExpGauge_Back = transform.Find("Inventory_LevelUp/Sprite_ExpGauge_Back").GetComponent<UISprite>();
		m_pExpGauge_Expect = transform.Find("Inventory_LevelUp/Sprite_ExpGauge_Expect").GetComponent<UISprite>();
		m_pSkill = transform.Find("Inventory_LevelUp/Sprite_Skill").GetComponent<UISprite>();
		m_pLSkill = transform.Find("Inventory_LevelUp/Sprite_LSkill").GetComponent<UISprite>();
		m_pMonsterLevelMax = transform.Find("Inventory_LevelUp/Label_LevelMax").GetComponent<UILabel>();

		m_pWarnning = transform.Find("Panel_Warnning").GetComponent<UIPanel>();

		// The Lobby_05 atlas comes from an asset bundle that may not be loaded yet, so the
		// backgrounds are assigned later by a coroutine.
		StartCoroutine (LoadImage ());

		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);

		m_pSkill.atlas = m_pLobbyManager.GetAtlas("Lobby_01");
		m_pLSkill.atlas = m_pLobbyManager.GetAtlas("Lobby_01");
		m_BtnStart.atlas = m_pLobbyManager.GetAtlas("Lobby_01");
		m_BtnSelect.atlas = m_pLobbyManager.GetAtlas("Lobby_01");

		m_bInit = true;
	}
	/// <summary>
	/// Polls every 0.01 seconds with no time limit until the bundle atlas can be fetched.
	/// </summary>
	IEnumerator LoadImage()
	{
		UIAtlas atlas;
		while(!GameManager.Instance.m_pABManager.GetAtlas ("lobby_image", "Lobby_05",out atlas))
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		m_pSprite_Back1.atlas = atlas;
		m_pSprite_Back2.atlas = atlas;
	}

	void OnDestroy()
	{
		m_pSkill.atlas = null;
		m_pLSkill.atlas = null;
		m_BtnStart.atlas = null;
		m_BtnSelect.atlas = null;
		m_pSprite_Back1.atlas = null;
		m_pSprite_Back2.atlas = null;
	}

	/// <summary>
	/// Returns the slot that holds the given box, or -1 if no slot holds it.
	/// </summary>
	public static int IsSelectUnit(int iBoxIndex)
	{
		for(int iLoop = 0; iLoop < 10; iLoop++)
		{
			if(m_iSelectMaterial[iLoop] == iBoxIndex)
				return iLoop;
		}
		return -1;
	}

	/// <summary>
	/// Puts the box into the first empty slot and returns false only when all ten are full; it does
	/// not check whether the box is already selected.
	/// </summary>
	public static bool AddSelectUnit(int iBoxIndex)
	{
		for(int a = 0; a < 10; a++)
		{
			if(m_iSelectMaterial[a] == -1)
			{
				m_iSelectMaterial[a] = iBoxIndex;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the matching slot, then walks on from it to close the gap. For example, removing 9
	/// from {4,9,6,-1,...} leaves {4,6,-1,...}. If the box is not found, index ends at 10, the
	/// shift loop is skipped and the method returns false.
	/// </summary>
	public static bool SubSelectUnit(int iBoxIndex)
	{
		int index;
		bool bResult = false;

		for(index = 0; index < 10; index++)
		{
			if(m_iSelectMaterial[index] == iBoxIndex)
			{
				m_iSelectMaterial[index] = -1;
				bResult = true;
				break;
			}
		}
		for(; index < 9; index++)
		{
			if(m_iSelectMaterial[index] == -1)
			{
				m_iSelectMaterial[index] = m_iSelectMaterial[index+1];
				m_iSelectMaterial[index+1] = -1;
			}
		}
		return bResult;
	}

	public static void SetSelectUnit(int iSlot, int iBoxIndex)
	{
		if(iSlot < 0 || iSlot >= 10)
			iSlot = m_iSelectButton;

		m_iSelectMaterial[iSlot] = iBoxIndex;
	}

	/// <summary>
	/// With bAll false the base is kept and only the materials are cleared.
	/// </summary>
	public static void ResetData(bool bAll = true)
	{
		if(bAll)
			m_iSelectBase = -1;

		for(int a = 0; a < 10; a++)
		{
			m_iSelectMaterial[a] = -1;
		}
	}

	public bool GetIsPowerupShow()
	{
		return m_pLevelUp.gameObject.activeSelf;
	}

	/// <summary>
	/// Rebuilds every total from the static selection, so it can be called again whenever the
	/// selection changes.
	/// </summary>
	public void RefreshPowerUpMonster()
	{
		if(!m_bInit)
			Initialize();

		m_iTotalEXP = 0;
		m_iPlusNum = 0;
		m_iPlusHP = 0;
		m_iPlusAtk = 0;
		m_iPlusHeal = 0;
		m_bHasRare = false;

		_TInventoryRobot pBase = InfoMyChar.GetRobotData(m_iSelectBase);
		_TInventoryRobot pMaterial;
		_TInfoRobot pMaterialInfo;
		float fRatio;
		for(int a=0 ; a<10 ; a++)
		{
			// A box that does not resolve to a unit, including -1, is shown as an empty slot and
			// adds nothing.
			if(InfoMyChar.GetRobotIndex(m_iSelectMaterial[a]) >= 0)
			{
				pMaterial = InfoMyChar.GetRobotData(m_iSelectMaterial[a]);
				pMaterialInfo = Info.GetRobotManager().GetRobot(pMaterial.m_iRobotIndex);
				m_pSub[a].SetRobot(pMaterial, true);

				// A material that shares the base's first color gives 1.5 times the EXP, e.g.
				// level 10 with ExpBase 30 gives 450 instead of 300.
				fRatio = 1f;
				if(pBase.GetRobotInfo().m_iColor1 == pMaterialInfo.m_iColor1)
				{
					fRatio = 1.5f;
				}

				m_iTotalEXP +=  Mathf.RoundToInt(((float)pMaterial.m_iLevel * pMaterialInfo.m_iExpBase) * fRatio);
				m_iPlusNum += pMaterial.GetAllPlus();
				m_iPlusHP += pMaterial.GetPlusHP(false);
				m_iPlusAtk += pMaterial.GetPlusAtk(false);
				m_iPlusHeal += pMaterial.GetPlusHeal(false);

				if(pMaterialInfo.m_iRare >= 3) m_bHasRare = true;
			}
			else
			{
				_TInventoryRobot pDummyRobot = new _TInventoryRobot(true, 0);
				m_pSub[a].SetRobot(pDummyRobot, false);
			}
		}

		// VIP 경험치 획득량 증가
		if(Lobby_VIP_Info.m_iVIP_Level == 2)
		{
			m_iTotalEXP = Mathf.RoundToInt((float)m_iTotalEXP * 1.1f);
		}

		// With the custom "#,#" format, a total of 0 is shown as an empty string.
		m_pMonster_ExpGet.text = string.Format("{0:#,#}", m_iTotalEXP);

		// Base-dependent labels, gauges and icons are updated only when the base box resolves to a
		// unit.
		if(InfoMyChar.GetRobotIndex(m_iSelectBase) >= 0)
		{
			_TInventoryRobot pBaseInvenInfo = InfoMyChar.GetRobotData(m_iSelectBase);
			_TInfoRobot pTargetRobot = Info.GetRobotManager().GetRobot(pBaseInvenInfo.m_iRobotIndex);
			m_pMain.SetRobot(pBaseInvenInfo, false);

			bool bIsMax = false;
			StringBuilder pTemp = new StringBuilder();
			// At max level the level line shows game string 211103 in blue, and the remaining-EXP
			// value and gauges are hidden.
			if(pBaseInvenInfo.m_iLevel >= pBaseInvenInfo.m_iMaxLevel)
			{
				pTemp.Append("[0000FF]" + StringManager.GetGameString(211103, -1) + "[FFFFFF]");
				bIsMax = true;
			}
			else
			{
				pTemp.Append(pBaseInvenInfo.m_iLevel);
			}
			// Builds five lines: level, skill level (left blank when the unit has no skill), HP,
			// Atk and Heal.
			pTemp.AppendLine();
			if(pTargetRobot.m_iSkill > 0)
			{
				if(pBaseInvenInfo.m_iSkillLevel >= pBaseInvenInfo.GetRoboSkill().m_iMaxLevel)
				{
					pTemp.Append("[0000FF]" + StringManager.GetGameString(211103, -1) + "[FFFFFF]");
				}
				else
				{
					pTemp.Append(pBaseInvenInfo.m_iSkillLevel);
				}
			}
			pTemp.AppendLine();
			pTemp.Append(pBaseInvenInfo.GetLevelHP(false));
			pTemp.AppendLine();
			pTemp.Append(pBaseInvenInfo.GetLevelAtk(false));
			pTemp.AppendLine();
			pTemp.Append(pBaseInvenInfo.GetLevelHeal(false));
			m_pMainMonster_Data.text = pTemp.ToString();

			pTemp.Remove(0, pTemp.Length);
			pTemp.Append(StringManager.GetGameString(259, -1));
			pTemp.AppendLine();
			if(!bIsMax)
			{
				pTemp.Append(StringManager.GetGameString(260, -1));
			}
			pTemp.AppendLine();
			pTemp.AppendLine();
			pTemp.AppendLine();
			pTemp.Append(StringManager.GetGameString(220001, -1));

			m_pMainMonster_Exp_Title.text = pTemp.ToString();

			pTemp.Remove(0, pTemp.Length);
			pTemp.Append(string.Format("{0:#,#}", pBaseInvenInfo.m_iEXP));
			pTemp.AppendLine();
			pTemp.AppendLine();
			if(!bIsMax) pTemp.Append(string.Format("{0:#,#}", pBaseInvenInfo.GetRemindEXP()));
			pTemp.AppendLine();
			pTemp.AppendLine();

			string strColor = "[FFFFFF]";
			// The cost text turns red when it is above the player's gold; the same comparison dims
			// the start button below.
			m_iTotalPrice = GetCoin();
			if(m_iTotalPrice > InfoMyChar.Info_iGold) strColor = "[FF0000]";
			pTemp.Append(string.Format("{0}{1:#,#}", strColor, (m_iTotalPrice)));

			m_pMainMonster_Exp.text = pTemp.ToString();

			m_pMonsterLevelMax.gameObject.SetActive(bIsMax);
			m_pExpGauge.gameObject.SetActive(!bIsMax);
			m_pExpGauge_Back.gameObject.SetActive(!bIsMax);
			m_pExpGauge_Expect.gameObject.SetActive(!bIsMax);
			if(!bIsMax)
			{
				// Example: required 1000 and remaining 400 give a filled gauge of 0.6; adding 500
				// expected EXP gives 1.1, which is clamped to 1 for the preview gauge.
				fRatio = (float)( pBaseInvenInfo.GetLevelUpRequireEXP() - pBaseInvenInfo.GetRemindEXP() ) / pBaseInvenInfo.GetLevelUpRequireEXP(); // 남은 exp 가 0 보다 큰 상황에서 넘어간다. back == front
				m_pExpGauge.transform.localScale = new Vector3(fRatio, 1f, 1f);
				
				fRatio = (float)( pBaseInvenInfo.GetLevelUpRequireEXP() - pBaseInvenInfo.GetRemindEXP() + m_iTotalEXP ) / pBaseInvenInfo.GetLevelUpRequireEXP(); // 남은 exp 가 0 보다 큰 상황에서 넘어간다. back == front
				if(fRatio > 1f)
				{
					fRatio = 1f;
				}
				m_pExpGauge_Expect.transform.localScale = new Vector3(fRatio, 1f, 1f);
			}

			if(pTargetRobot.m_iSkill < 1)
			{
				m_pSkill.spriteName = "Icon_skill_01";
			}
			else
			{
				m_pSkill.spriteName = "Icon_skill_02";
			}

			if(pTargetRobot.m_iLeaderSkill < 1)
			{
				m_pLSkill.spriteName = "Icon_lskill_01";
			}
			else
			{
				m_pLSkill.spriteName = "Icon_lskill_02";
			}

			// For a unit without a skill, the saved full title is split into five blocks, the
			// second (skill) block is emptied and the blocks are rejoined. Starting from the saved
			// copy keeps repeated refreshes from losing text, and the else branch restores the
			// title for units that have a skill.
			if(pTargetRobot.m_iSkill <= 0)
			{
				if(!m_bIsData_Title_Saved)
				{
					m_bIsData_Title_Saved = true;
					m_strData_Title = m_pMainMonster_Data_Title.text;
				}

				if(m_pParser == null)
				{
					// The parser component is added once and then reused.
					m_pParser = gameObject.AddComponent<TextParser>();
				}
				m_pParser.SetString(m_strData_Title);
				string[] strNoGag = new string[5];
				for(int a=0;a<5;a++)
				{
					strNoGag[a] = m_pParser.ReadBlockString();
				}
				strNoGag[1] = string.Empty;
				m_pMainMonster_Data_Title.text = string.Format("{0}\n{1}\n{2}\n{3}\n{4}",strNoGag[0],strNoGag[1],strNoGag[2],strNoGag[3],strNoGag[4]);
			}
			else if(m_bIsData_Title_Saved)
			{
				m_pMainMonster_Data_Title.text = m_strData_Title;
			}
		}

		// The start button's alpha is its enabled state. OnChildClick ignores Btn_Start unless
		// alpha is exactly 1, so no EXP or too little gold blocks the start.
		if(m_iTotalEXP == 0 || m_iTotalPrice > InfoMyChar.Info_iGold)
		{
			m_BtnStart.alpha = 0.5f;
			m_pLabel_Start.alpha = 0.5f;
		}
		else
		{
			m_BtnStart.alpha = 1f;
			m_pLabel_Start.alpha = 1f;
		}
	}

	public override void OnChildClick(string ObjectName)
	{
		// A long press that opened unit info sets this flag, so the click that follows the release
		// is swallowed.
		if(m_bIsShowRobot)
		{
			m_bIsShowRobot = false;
			return;
		}
		if(ObjectName == "Btn_OK2")
		{
			ProcessBeforeShowPowerUpAnimation();
		}
		else if(ObjectName == "Btn_Cancel2")
		{
			m_pWarnning.gameObject.SetActive(false);
			// Moves the dismissed warning off-screen.
			m_pWarnning.transform.localPosition = new Vector3(0f,720f,-40f);
			return;
		}
		else if(int.TryParse(ObjectName.Substring(ObjectName.Length-1,1), out m_iSelectButton))
		{
			Lobby_Inventory.SetMode(EInventoryMode.eInventoryMode_PowerUpSingleSelect);
			m_pLobbyManager.m_pLobby_Inventory.OpenScene();
		}
		else if(ObjectName == "Btn_Select")
		{
			Lobby_Inventory.SetMode(EInventoryMode.eInventoryMode_PowerUpMultiSelect);
			m_pLobbyManager.m_pLobby_Inventory.OpenScene();
		}
		else if(ObjectName == "Btn_Start")
		{
			// Removes the base from the materials again before validating, in case the selection
			// changed elsewhere.
			for(int a = 0; a < 10; a++)
			{
				if(m_iSelectBase == m_iSelectMaterial[a])
					m_iSelectMaterial[a] = -1;
			}

			if(m_BtnStart.alpha != 1f)
				return;

			// Materials with rarity 3 or higher need confirmation, which arrives as Btn_OK2.
			if(m_bHasRare)
			{
				m_pWarnning.gameObject.SetActive(true);
				m_pWarnning.transform.localPosition = new Vector3(0f,0f,-40f);
				return;
			}
			else
				ProcessBeforeShowPowerUpAnimation();
		}
		else if(ObjectName == "Main")
		{
			m_pLobbyManager.ShowRoboInfo(m_iSelectBase, true);
			return;
		}
		
		// Branches that do not return, including a confirmed start, a slot pick or Btn_Select,
		// close the screen here.
		Hide();
	}

	/// <summary>
	/// The hold timer starts only for a filled material slot.
	/// </summary>
	public override void OnChildPress(string ObjectName, bool bPressed)
	{
		m_bPressed = bPressed;

		if(int.TryParse(ObjectName.Substring(ObjectName.Length-1,1), out m_iSelectButton))
		{
			if(m_iSelectMaterial[m_iSelectButton] >= 0)
			{
				StartCoroutine (OnPressCheck());
			}
		}
	}

	/// <summary>
	/// Once the press has been held for more than 0.6 seconds, unit info opens once and the release
	/// click is marked for suppression; releasing the press clears m_bPressed and ends the loop.
	/// </summary>
	IEnumerator OnPressCheck()
	{
		float fDt = 0f;
		while(m_bPressed)
		{
			if(fDt > 0.6f) // 몬스터 정보 보기
			{
				m_bPressed = false;
				m_bIsShowRobot = true;
				m_pLobbyManager.ShowRoboInfo(m_iSelectMaterial[m_iSelectButton], true);
			}
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
	}

	IEnumerator _ProcessBeforeShowPowerUpAnimation()
	{
		// Lobby buttons are disabled while the request and its follow-up are in progress.
		m_pLobbyManager.SetLobbyButtonActive(false);

		///////////////////////////// 진화 정보 로그 넘기기용 변수 /////////////////////////////
		bool[] bIsPartsUp = new bool[3]; // {HP, Atk, Heal} 성장형은 무조건 upPwr

		int[] iBeforeParts = new int[3]; // {HP, Atk, Heal} 성장형은 무조건 upPwr
		int[] iNowParts = new int[3]; // {HP, Atk, Heal} 성장형은 무조건 upPwr
		int iSkillupCount = 0;

		_TInventoryRobot tInvenData = InfoMyChar.GetRobotData(m_iSelectBase);
		// Part values are captured before the request so the log can show which parts increased.
		iBeforeParts[0] = tInvenData.GetPartsHP();
		iBeforeParts[1] = tInvenData.GetPartsAtk();
		iBeforeParts[2] = tInvenData.GetPartsHeal();

		long lBase = InfoMyChar.GetInventory_TrueData(m_iSelectBase).m_lServerIndex;
		m_iSelectBaseRobot = InfoMyChar.GetInventory_TrueData(m_iSelectBase).m_iRobotIndex;
		long[] lMaterial = new long[10];

		// Tells the server whether the base is the current leader unit, 1 if so and 0 otherwise.
		int iLeader = InfoMyChar.GetLeaderRobot() == lBase?1:0;
		
		//material 설정부터
		int j = 0;
		for(int i=0; i<10; i++)
		{
			if(m_iSelectMaterial[i] == -1)
			{
				m_iSelectMaterialRobot[i] = 0;
				continue;
			}
			_TInfoRobot tRobotTarget = Info.GetRobotManager().GetRobot(InfoMyChar.GetRobotIndex(m_iSelectMaterial[i]));
			m_iSelectMaterialRobot[i] = tRobotTarget.m_iIndex;
			lMaterial[j] = InfoMyChar.GetInventory_TrueData(m_iSelectMaterial[i]).m_lServerIndex;
			j++;

			m_iSelectMaterial[i] = -1;
		}
		// Top level of the base's skill, sent with the request and used to clamp the reported
		// skill level.
		int iMaxSkill = Info.GetSkillManager().GetSkill(Info.GetRobotManager().GetRobot(tInvenData.m_iRobotIndex).m_iSkill).m_iMaxLevel;

		GameManager.Instance.ShowLoadingCicle(0, 0 ,0, true);
		// During the tutorial the last argument packs stage*10000+depth, e.g. stage 3 depth 2
		// gives 30002; otherwise it is 0.
		if(InfoMyChar.m_iTutorialProcess != -1)
		{
			GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_PowerUpRobot(lBase, lMaterial, m_iTotalEXP, m_iTotalPrice, iMaxSkill, iLeader, InfoMyChar.m_iTutorialStage*10000+InfoMyChar.m_iTutorialDepth));
		}
		else
		{
			GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_PowerUpRobot(lBase, lMaterial, m_iTotalEXP, m_iTotalPrice, iMaxSkill, iLeader, 0));
		}
		// Waits with no time limit until the network manager reports completion.
		while(!GameManager.Instance.m_pNetworkManager.m_bOK)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		GameManager.Instance.HideLoadingCicle(false);

		//fix inven
		if(PacketParser.m_bRecvSuccess)
		{
			for(int i=0; i<lMaterial.Length; i++)
			{
				if(lMaterial[i] > 0)
				{
					InfoMyChar.Delete_InventroyData(lMaterial[i]);
				}
			}
		}

		//power up skill
		while(InfoMyChar.Info_PowerUpItemSkillLv == 0)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		if(InfoMyChar.Info_PowerUpItemSkillLv > iMaxSkill) InfoMyChar.Info_PowerUpItemSkillLv = iMaxSkill;
		iSkillupCount = InfoMyChar.Info_PowerUpItemSkillLv - tInvenData.m_iSkillLevel;
		InfoMyChar.Info_PowerUpItemSkillLv = 0;

		// Server bonus: type 1 gives 1.5 times with truncation, e.g. 495 becomes 742; type 2
		// doubles the EXP. This value only feeds the log.
		switch(InfoMyChar.Info_PowerUp_BonusType)
		{
		case 1:
			m_iTotalEXP = (int)((float)m_iTotalEXP*1.5f);
			break;
		case 2:
			m_iTotalEXP = m_iTotalEXP * 2;
			break;
		}

		//log
		_TInventoryRobot tInvenDataNow = InfoMyChar.GetRobotData(m_iSelectBase);
		iNowParts[0] = tInvenDataNow.GetPartsHP();
		iNowParts[1] = tInvenDataNow.GetPartsAtk();
		iNowParts[2] = tInvenDataNow.GetPartsHeal();

		for(int i=0; i<3; i++)
		{
			if(iBeforeParts[i] < iNowParts[i])
			{
				bIsPartsUp[i] = true;
			}
		}

		m_pLobbyManager.m_pLobby_PowerUp_Log.SetTarget(tInvenData, bIsPartsUp);
		m_pLobbyManager.m_pLobby_PowerUp_Log.SetExpSkill(m_iTotalEXP, iSkillupCount);
		m_pLobbyManager.ShowPowerUpAnimation();
		m_pLobbyManager.RefreshMyInfo(true);
	}

	public void ProcessBeforeShowPowerUpAnimation()
	{
		m_pLobbyManager.HideTitle();
		StartCoroutine(_ProcessBeforeShowPowerUpAnimation());
	}

	/// <summary>
	/// Uses the same per-material formula as the refresh, but truncates instead of rounding and
	/// adds no VIP bonus. For example, 7*15*1.5=157.5 gives 157 here and 158 from Mathf.RoundToInt
	/// there.
	/// </summary>
	public static int GetExp()
	{
		int iTotalExp = 0;
		_TInventoryRobot pBase = InfoMyChar.GetRobotData(m_iSelectBase);
		_TInventoryRobot pMaterial;
		_TInfoRobot pMaterialInfo;
		float fRatio;
		for(int a=0 ; a<10 ; a++)
		{
			if(InfoMyChar.GetRobotIndex(m_iSelectMaterial[a]) >= 0)
			{
				pMaterial = InfoMyChar.GetRobotData(m_iSelectMaterial[a]);
				pMaterialInfo = Info.GetRobotManager().GetRobot(pMaterial.m_iRobotIndex);

				fRatio = 1f;
				if(pBase.GetRobotInfo().m_iColor1 == pMaterialInfo.m_iColor1)
				{
					fRatio = 1.5f;
				}

				iTotalExp +=  (int)(((float)pMaterial.m_iLevel * pMaterialInfo.m_iExpBase) * fRatio);
			}
		}
		return iTotalExp;
	}

	/// <summary>
	/// Cost is base level*100 per material, plus 1000 per plus point, where the base's plus counts
	/// only if the materials have some, plus rarity*100000 for each material with type 18. Example:
	/// level 20 base, three materials with 2 plus in total, base plus 1, and one type-18 rarity-4
	/// material gives 6000+3000+400000=409000.
	/// </summary>
	public static int GetCoin()
	{
		_TInventoryRobot pBase = InfoMyChar.GetRobotData(m_iSelectBase);

		// An empty base costs nothing.
		if(pBase.IsEmpty())
		{
			return 0;
		}

		int iCount = 0;
		int iBaseEnhance = 0;
		int iBaseRare = 0;
		_TInventoryRobot pMater;
		for(int a=0 ; a<10 ; a++)
		{
			if(m_iSelectMaterial[a] >= 0)
			{
				iCount++;
				pMater = InfoMyChar.GetRobotData(m_iSelectMaterial[a]);
				iBaseEnhance += pMater.GetAllPlus();

				if(pMater.GetRobotInfo().m_iType1 != 18 && pMater.GetRobotInfo().m_iType2 != 18)
					continue;

				iBaseRare += pMater.GetRobotInfo().m_iRare * 100000;
			}
		}
		if(iBaseEnhance != 0) iBaseEnhance += pBase.GetAllPlus();

		return pBase.m_iLevel*100*iCount + iBaseEnhance*1000 + iBaseRare;
	}

	/// <summary>
	/// Resets the slot labels, hides the panels and parks the screen off-screen.
	/// </summary>
	public void Hide()
	{
		m_pMain.SwitchLabelInit();
		for(int a=0 ; a<10 ; a++)
		{
			m_pSub[a].SwitchLabelInit();
		}
		m_pLevelUp.gameObject.SetActive(false);
		m_pWarnning.gameObject.SetActive(false);
		transform.localPosition = new Vector3(7200f, 0, -40);
	}

	/// <summary>
	/// Parks the warning off-screen, shows the panel, turns off the title's right button and then
	/// rebuilds the display from the current selection.
	/// </summary>
	public void Show()
	{
		Initialize();

		m_pWarnning.transform.localPosition = new Vector3(720f,0f,-40f);
		m_pLevelUp.gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
		m_pLobbyManager.m_pLobbyTitle.SetRightButtonActive(false);
		
		RefreshPowerUpMonster();
	}
}

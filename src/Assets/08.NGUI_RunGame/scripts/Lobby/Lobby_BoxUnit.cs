/*
 * Drives one robot cell in the lobby's inventory grid, which shows an icon, a caption label, a
 * mark sprite (a favorite star or a numbered sell or selection icon), a "used" label, a new badge
 * and three part sprites. Every public entry point first runs the lazy Initialize, which finds the
 * child widgets under "Base" and starts loading the atlas for the new badge. SetRoboIndex fills
 * the cell from the current Lobby_Inventory mode and sort setting, and SetRobotIcon with
 * SetUnitBoxType fills it from an EUnitBoxType. Two coroutines cycle the caption: _Switch_Info
 * fades through a list of info entries, and ChangeLvPlus alternates between level and plus text,
 * each coordinated through shared flags. Clicks and presses are passed to the lobby inventory, and
 * a cell dimmed to alpha 0.2 refuses clicks in the selection modes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives its clicks and presses through the OnClick_Parent overrides at the end of the class.
/// </summary>
public class Lobby_BoxUnit : OnClick_Parent
{
	/// <summary>
	/// Makes sure the leader badge child is created at most once for this cell, even when the cell
	/// is refilled many times.
	/// </summary>
	private bool m_bIsLeaderSet;

	public _TInventoryRobot m_tInventoryRobot;

	public _TInfoRobot m_tInfoRobot;

	private EUnitBoxType m_eUnitBoxType;

	private UISprite m_pSprite;

	private UILabel m_pText;

	/// <summary>
	/// Holds the level string and the plus string that SetRobotIcon builds for the caption and the
	/// plus label.
	/// </summary>
	private string[] m_strText;

	private UILabel m_pInfo_Text;

	private UISprite m_pSprite_Mark;

	private UILabel m_pLabel_Used;

	private UILabel m_pLabel_Plus;

	/// <summary>
	/// Alpha tween on the mark sprite. Each branch sets its start value to 0 or 1 depending on
	/// whether the mark should appear faded in.
	/// </summary>
	private TweenAlpha m_pSprite_Mark_Alpha;

	private UISprite m_pSpriteNew;

	private UISprite m_pSprite_Leader;

	private Transform m_pTransform_Parts_Base;

	private Transform m_pTransform_Base;

	private int m_iLevel;

	private int m_iPlus;

	/// <summary>
	/// When true, the next click is swallowed and the flag is cleared.
	/// </summary>
	private bool m_bChecked;

	private bool m_bInitialize;

	/// <summary>
	/// Control flags for ChangeLvPlus: setting m_bPlay ends the current fade loop, and clearing
	/// m_bPlayBlink ends the whole coroutine.
	/// </summary>
	private bool m_bPlay;

	private bool m_bPlayBlink;

	/// <summary>
	/// True when the caption may cycle between several pieces of info. It is false when the sort
	/// shows a stat instead.
	/// </summary>
	private bool m_bCanBlink;

	/// <summary>
	/// Sort setting seen on the previous SetRoboIndex. A change resets the mark and the used label.
	/// </summary>
	private EInventory_Sort eBeforeSort;

	private UI_LobbyManager m_pLobbyManager;

	/// <summary>
	/// True while a _Switch_Info loop is running. A new loop waits until this clears.
	/// </summary>
	private bool m_bSwitchLabelProceed;

	/// <summary>
	/// Keeps the _Switch_Info loop alive. CloseBox and SetRoboIndex clear it.
	/// </summary>
	private bool m_bSwitchLabel;

	/// <summary>
	/// Set by StopSwitchLabel to end the loop. Cleared at the start of each SetRoboIndex.
	/// </summary>
	private bool m_bSwitchLabelInterrupt;

	private bool m_bResourceLoadComplete;

	/// <summary>
	/// True while ChangeLvPlus is running, so SetUnitBoxType does not start a second copy.
	/// </summary>
	private bool m_bIsLabelChangerWork;

	private List<_TRobotIconInfo> m_listIconInfo = new List<_TRobotIconInfo>();

	private int m_iBoxIndex = -1;

	private int m_iRobotIndex = -1;

	/// <summary>
	/// Robot index whose icon was loaded last. The asset bundle manager is asked for an icon only
	/// when the index differs.
	/// </summary>
	private int m_iBeforeRobotIndex = -1;

	/// <summary>
	/// Part sprites, used in the order HP, Atk, Heal when the info list is built.
	/// </summary>
	private UISprite[] m_pSprite_Parts = new UISprite[3];

	/// <summary>
	/// Which text ChangeLvPlus shows next. Because it starts true, the first swap shows the plus
	/// value.
	/// </summary>
	private bool m_bIsShowLevel = true;

	/// <summary>
	/// Mark placements: index 0 is used for the favorite star, index 1 for the numbered sell and
	/// selection icons.
	/// </summary>
	private Vector3[] m_vMarkPos = new Vector3[2];

	private Vector3[] m_vMarkScale = new Vector3[2];

	/// <summary>
	/// Starts as the dummy mode, so the first SetRoboIndex always resets the mark and the used
	/// label.
	/// </summary>
	private EInventoryMode eBeforeMode = EInventoryMode.eInventoryMode_Dummy;

	/// <summary>
	/// The running _Switch_Info loop checks this flag once per frame and stops.
	/// </summary>
	public void StopSwitchLabel()
	{
		m_bSwitchLabelInterrupt = true;
	}

	/// <summary>
	/// Stops a running _Switch_Info loop and also clears the running flag, so a waiting loop can
	/// start at once.
	/// </summary>
	public void CloseBox()
	{
		m_bSwitchLabel = false;
		m_bSwitchLabelProceed = false;
	}

	public int GetBoxIndex()
	{
		return m_iBoxIndex;
	}

	/// <summary>
	/// Toggles only the "Base" child. The root object stays active, so this component and its
	/// coroutines keep running.
	/// </summary>
	public void SetActive(bool bActive)
	{
		if (!m_bInitialize)
		{
			Initialize();
		}
		m_pTransform_Base.gameObject.SetActive(bActive);
	}

	/// <summary>
	/// Each child path must exist under the box, because the result of every Find is used directly.
	/// </summary>
	private void Initialize()
	{
		GameManager.Instance.m_pLocalizeManager.SetFont(base.gameObject);
		m_pTransform_Base = base.transform.Find("Base");
		m_pSprite = base.transform.Find("Base/Sprite").GetComponent<UISprite>();
		m_pText = base.transform.Find("Base/Text").GetComponent<UILabel>();
		m_pInfo_Text = base.transform.Find("Base/Info_Text").GetComponent<UILabel>();
		m_pSprite_Mark = base.transform.Find("Base/Sprite_Mark").GetComponent<UISprite>();
		m_pSprite_Mark_Alpha = base.transform.Find("Base/Sprite_Mark").GetComponent<TweenAlpha>();
		m_pLabel_Used = base.transform.Find("Base/Label_Used").GetComponent<UILabel>();
		m_pLabel_Plus = base.transform.Find("Base/Label_Plus").GetComponent<UILabel>();
		m_pSpriteNew = base.transform.Find("Base/Sprite_New").GetComponent<UISprite>();
		m_pTransform_Parts_Base = base.transform.Find("Base/Parts_Base");
		for (int i = 0; i < 3; i++)
		{
			m_pSprite_Parts[i] = m_pTransform_Parts_Base.Find($"Sprite_Parts_{i}").GetComponent<UISprite>();
		}
		m_tInventoryRobot.Clear();
		m_pText.text = string.Empty;
		// The two mark placements that the favorite and sell branches later copy onto the mark
		// sprite.
		m_vMarkPos[0] = new Vector3(42f, 42f, -1f);
		m_vMarkScale[0] = new Vector3(20f, 20f, 1f);
		m_vMarkPos[1] = new Vector3(32f, 38f, -1f);
		m_vMarkScale[1] = new Vector3(45f, 33f, 1f);
		// The lobby manager supplies atlases, the team setting and the inventory that receives
		// forwarded clicks.
		RUtil.GetLobbyManager(base.transform.parent, out m_pLobbyManager);
		m_bInitialize = true;
		// Loading runs asynchronously, so the new badge gets its atlas only after LoadResource
		// finishes.
		StartCoroutine(LoadResource());
	}

	private System.Collections.IEnumerator LoadResource()
	{
		UIAtlas pAtlas;
		// Polls the asset bundle manager every 0.01 seconds until the atlas is available. There is
		// no time limit.
		while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_01", out pAtlas))
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pSpriteNew.atlas = pAtlas;
		m_bResourceLoadComplete = true;
	}

	private void OnDestroy()
	{
		// Detaches the atlases from the main sprite and the mark sprite, but only when the main
		// sprite exists and still has one.
		if (!(m_pSprite == null) && !(m_pSprite.atlas == null))
		{
			m_pSprite.atlas = null;
			m_pSprite_Mark.atlas = null;
		}
	}

	/// <summary>
	/// Fills the cell for the inventory list. The result depends on Lobby_Inventory.GetMode() and
	/// InfoMyChar.m_eInventory_Sort. In robot book mode, iIndex is the robot index to show. In
	/// other modes the robot comes from tInvenRobot.
	/// </summary>
	public void SetRoboIndex(_TInventoryRobot tInvenRobot, int iBoxIndex, int iIndex = 0)
	{
		// Clearing m_bSwitchLabel makes any caption loop from the previous content end on its next
		// frame.
		m_bCanBlink = false;
		m_bSwitchLabel = false;
		m_bSwitchLabelInterrupt = false;
		if (!m_bInitialize)
		{
			Initialize();
		}
		// An empty entry is normalized with Clear before it is stored.
		if (tInvenRobot.IsEmpty())
		{
			tInvenRobot.Clear();
		}
		if (m_pSprite_Mark != null)
		{
			m_pSprite_Mark.atlas = m_pLobbyManager.GetAtlas("Lobby_01");
		}
		m_pText.text = string.Empty;
		m_pText.alpha = 1f;
		// The part sprites start invisible. Only the _Switch_Info loop raises their alpha.
		for (int i = 0; i < 3; i++)
		{
			m_pSprite_Parts[i].alpha = 0f;
		}
		m_tInventoryRobot = tInvenRobot;
		m_iBoxIndex = iBoxIndex;
		m_iRobotIndex = tInvenRobot.m_iRobotIndex;
		// The leader badge is created only on the cell at box index 0. It is a child sprite from
		// the RoboBox01 atlas, created hidden, and is later shown or hidden per mode.
		if (m_iBoxIndex == 0 && !m_bIsLeaderSet)
		{
			m_bIsLeaderSet = true;
			GameObject goLeader = new GameObject("Leader");
			goLeader.layer = 8;
			goLeader.transform.parent = base.transform;
			goLeader.transform.localScale = Vector3.one;
			goLeader.transform.localPosition = new Vector3(-1f, 1f, -10f);
			goLeader.SetActive(value: false);
			m_pSprite_Leader = goLeader.AddComponent<UISprite>();
			m_pSprite_Leader.atlas = m_pLobbyManager.GetAtlas("RoboBox01");
			m_pSprite_Leader.spriteName = "Box_leader";
			m_pSprite_Leader.depth = 1;
			m_pSprite_Leader.CheckLayer();
			m_pSprite_Leader.MakePixelPerfect();
		}
		m_pSprite.color = new Color(1f, 1f, 1f, 1f);
		// When the mode or the sort has changed since the last fill, the used label and the mark
		// are hidden before the new state is applied.
		if (eBeforeMode != Lobby_Inventory.GetMode() || eBeforeSort != InfoMyChar.m_eInventory_Sort)
		{
			m_pLabel_Used.gameObject.SetActive(value: false);
			m_pSprite_Mark.gameObject.SetActive(value: false);
			m_pSprite_Mark_Alpha.from = 0f;
			eBeforeMode = Lobby_Inventory.GetMode();
			eBeforeSort = InfoMyChar.m_eInventory_Sort;
		}
		// Robot book branch. An open state above 0 shows the robot. Otherwise the fixed index 9999
		// is passed to the icon loader. State 1 draws the icon at alpha 0.4. The caption is "No."
		// plus the robot's m_iOtherIndex, or empty when that index is 0. The branch returns before
		// any inventory logic runs.
		if (Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_RobotBook)
		{
			if (m_pSprite_Leader != null)
			{
				m_pSprite_Leader.gameObject.SetActive(value: false);
			}
			m_iRobotIndex = iIndex;
			RobotBookManager robotBookManager = GameManager.Instance.m_pRobotBookManager;
			int robotBookOpenState = robotBookManager.GetRobotBookOpenState(Info.GetRobotManager().GetRobot(m_iRobotIndex).m_iOtherIndex);
			if (robotBookOpenState > 0)
			{
				m_tInventoryRobot.SetForRobotBook();
			}
			else
			{
				m_iRobotIndex = 9999;
			}
			// On test builds where every book entry is open, the entry is forced to state 2 and
			// the real index is used.
			if (DevelopInfo.m_bTestVersion && Info.AllRobotBookOpen())
			{
				robotBookOpenState = 2;
				m_iRobotIndex = iIndex;
				m_tInventoryRobot.SetForRobotBook();
			}
			if (m_iBeforeRobotIndex != m_iRobotIndex)
			{
				GameManager.Instance.m_pABManager.SetRobotIcon(m_iRobotIndex, m_pSprite);
			}
			m_iBeforeRobotIndex = m_iRobotIndex;
			_TInfoRobot robot = Info.GetRobotManager().GetRobot(m_iRobotIndex);
			if (robotBookOpenState == 1)
			{
				m_pSprite.alpha = 0.4f;
			}
			if (robot.m_iOtherIndex == 0)
			{
				m_pText.text = string.Empty;
			}
			else
			{
				m_pText.text = $"No.{robot.m_iOtherIndex}";
			}
			m_pText.alpha = 1f;
			m_pSprite_Mark.gameObject.SetActive(value: false);
			m_pSprite_Mark_Alpha.from = 0f;
			m_pSpriteNew.gameObject.SetActive(value: false);
			m_bPlay = true;
			m_bPlayBlink = false;
			return;
		}
		if (m_pSprite_Leader != null)
		{
			m_pSprite_Leader.gameObject.SetActive(value: true);
		}
		// Empty slot: the index is normalized to 0 and the caption is cleared. In the power-up
		// selection modes the empty icon is also dimmed.
		if (m_iRobotIndex <= 0)
		{
			m_bSwitchLabel = false;
			m_iRobotIndex = 0;
			if (m_iBeforeRobotIndex != m_iRobotIndex)
			{
				GameManager.Instance.m_pABManager.SetRobotIcon(m_iRobotIndex, m_pSprite);
			}
			m_iBeforeRobotIndex = m_iRobotIndex;
			m_pText.text = string.Empty;
			m_pText.alpha = 1f;
			m_pSprite_Mark.gameObject.SetActive(value: false);
			m_pSprite_Mark_Alpha.from = 0f;
			m_pSpriteNew.gameObject.SetActive(value: false);
			m_bPlay = true;
			m_bPlayBlink = false;
			if (Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_PowerUpSingleSelect || Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_PowerUpMultiSelect)
			{
				m_pSprite.alpha = 0.2f;
			}
			return;
		}
		// Occupied slot: the robot index comes from the robot info, not from the passed entry.
		_TInfoRobot robotInfo = m_tInventoryRobot.GetRobotInfo();
		m_iRobotIndex = robotInfo.m_iIndex;
		if (m_iBeforeRobotIndex != m_iRobotIndex)
		{
			GameManager.Instance.m_pABManager.SetRobotIcon(m_iRobotIndex, m_pSprite);
		}
		m_iBeforeRobotIndex = m_iRobotIndex;
		m_pSprite.alpha = 1f;
		// Sorting by HP, Atk, Heal or Rare shows that stat in the caption and disables cycling.
		// Any other sort shows the level and allows cycling. For example, with By_Atk the caption
		// becomes GetLevelAtk(true).
		if (InfoMyChar.m_eInventory_Sort != EInventory_Sort.By_Hp && InfoMyChar.m_eInventory_Sort != EInventory_Sort.By_Atk && InfoMyChar.m_eInventory_Sort != EInventory_Sort.By_Heal && InfoMyChar.m_eInventory_Sort != EInventory_Sort.By_Rare)
		{
			m_bCanBlink = true;
		}
		// At or above max level, two game strings are wrapped in NGUI color markup. Otherwise game
		// string 511001 is followed by the level number.
		if (m_tInventoryRobot.m_iLevel >= m_tInventoryRobot.m_iMaxLevel)
		{
			m_pText.text = "[FFA500]" + StringManager.GetGameString(511001) + StringManager.GetGameString(211103) + "[FFFFFF]";
		}
		else
		{
			m_pText.text = StringManager.GetGameString(511001) + m_tInventoryRobot.m_iLevel;
		}
		if (!m_bCanBlink)
		{
			if (InfoMyChar.m_eInventory_Sort == EInventory_Sort.By_Atk)
			{
				m_pText.text = m_tInventoryRobot.GetLevelAtk(true).ToString();
			}
			else if (InfoMyChar.m_eInventory_Sort == EInventory_Sort.By_Hp)
			{
				m_pText.text = m_tInventoryRobot.GetLevelHP(true).ToString();
			}
			else if (InfoMyChar.m_eInventory_Sort == EInventory_Sort.By_Heal)
			{
				m_pText.text = m_tInventoryRobot.GetLevelHeal(true).ToString();
			}
			else if (InfoMyChar.m_eInventory_Sort == EInventory_Sort.By_Rare)
			{
				m_pText.text = robotInfo.m_iRare.ToString();
			}
		}
		m_iLevel = m_tInventoryRobot.m_iLevel;
		m_iPlus = m_tInventoryRobot.GetAllPlus();
		// The mark defaults to the sell icon prefix at placement 1. The sell and selection
		// branches append a 1-based order, so IsSellList returning 0 gives "icon_sell_1".
		m_pSprite_Mark.spriteName = "icon_sell_";
		m_pSprite_Mark.color = Color.white;
		m_pSprite_Mark.transform.localPosition = m_vMarkPos[1];
		m_pSprite_Mark.MakePixelPerfect();
		if (InfoMyChar.IsFavoriteUnit(m_tInventoryRobot.m_iSlotIndex))
		{
			m_pSprite_Mark.spriteName = "star_white";
			m_pSprite_Mark.color = Color.yellow;
			m_pSprite_Mark.gameObject.SetActive(value: true);
			m_pSprite_Mark_Alpha.from = 0f;
			m_pSprite_Mark.transform.localPosition = m_vMarkPos[0];
			m_pSprite_Mark.MakePixelPerfect();
		}
		else if (!InfoMyChar.IsFavoriteUnit(m_tInventoryRobot.m_iSlotIndex) && Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_Basic)
		{
			m_pSprite_Mark.gameObject.SetActive(value: false);
			m_pSprite_Mark_Alpha.from = 1f;
		}
		if (InfoMyChar.GetIsNewRobot(m_tInventoryRobot.m_lServerIndex))
		{
			m_pSpriteNew.gameObject.SetActive(value: true);
		}
		else
		{
			m_pSpriteNew.gameObject.SetActive(value: false);
		}
		// The used label appears for party units in every mode except Storage and Basic.
		if (Lobby_Inventory.GetMode() != EInventoryMode.eInventoryMode_Storage && Lobby_Inventory.GetMode() != EInventoryMode.eInventoryMode_Basic && InfoMyChar.IsPartyUnit(m_tInventoryRobot.m_iSlotIndex))
		{
			m_pLabel_Used.gameObject.SetActive(value: true);
		}
		else
		{
			m_pLabel_Used.gameObject.SetActive(value: false);
		}
		// An alpha of 0.2 marks a cell as unselectable. OnChildClick compares against this exact
		// value, so any change must keep the two in step.
		switch (Lobby_Inventory.GetMode())
		{
		case EInventoryMode.eInventoryMode_TeamSelect:
		{
			if (InfoMyChar.IsSelectedBox(m_tInventoryRobot.m_iSlotIndex))
			{
				m_pSprite.alpha = 0.2f;
			}
			int iTotalCost = 0;
			// Projected cost is the total using cost, minus the cost returned for the selected
			// party member, plus this robot's cost. For example, 50 − 10 + 15 = 55, which dims the
			// cell when the maximum is 50.
			iTotalCost = InfoMyChar.GetTotalUsingCost() - InfoMyChar.GetSelectTeamIndexCost(m_pLobbyManager.GetTeamSetting().GetSelectPartyMember()) + m_tInventoryRobot.GetRobotInfo().m_iCost;
			if (iTotalCost > InfoMyChar.GetMaxCost())
			{
				m_pSprite.alpha = 0.2f;
			}
			if (Info.GetRobotManager().GetIsException(m_tInventoryRobot.m_iRobotIndex))
			{
				m_pSprite.alpha = 0.2f;
			}
			break;
		}
		case EInventoryMode.eInventoryMode_Sell:
			// In sell mode, favorites, party units and the leader robot are dimmed. A unit already
			// in the sell list gets its numbered mark and a grey tint. Anything else has both
			// overlays hidden.
			if (InfoMyChar.IsFavoriteUnit(m_tInventoryRobot.m_iSlotIndex) || InfoMyChar.IsPartyUnit(m_tInventoryRobot.m_iSlotIndex) || InfoMyChar.GetLeaderRobot() == m_tInventoryRobot.m_lServerIndex)
			{
				m_pSprite.alpha = 0.2f;
			}
			else if (InfoMyChar.IsSellList(m_tInventoryRobot.m_iSlotIndex) != -1)
			{
				int iSellOrder = InfoMyChar.IsSellList(m_tInventoryRobot.m_iSlotIndex) + 1;
				m_pSprite_Mark.spriteName += iSellOrder;
				m_pSprite_Mark.gameObject.SetActive(value: true);
				m_pSprite_Mark_Alpha.from = 1f;
				m_pSprite_Mark.MakePixelPerfect();
				m_pSprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
			else
			{
				m_pLabel_Used.gameObject.SetActive(value: false);
				m_pSprite_Mark.gameObject.SetActive(value: false);
				m_pSprite_Mark_Alpha.from = 1f;
			}
			break;
		case EInventoryMode.eInventoryMode_PowerUp:
		{
			_TInfoRobot robotInfo2 = m_tInventoryRobot.GetRobotInfo();
			// In power-up mode, a robot with 16 or 18 as either type value is dimmed.
			if (robotInfo2.m_iType1 == 16 || robotInfo2.m_iType1 == 18 || robotInfo2.m_iType2 == 16 || robotInfo2.m_iType2 == 18)
			{
				m_pSprite.alpha = 0.2f;
			}
			break;
		}
		case EInventoryMode.eInventoryMode_PowerUpSingleSelect:
		case EInventoryMode.eInventoryMode_PowerUpMultiSelect:
			// Favorites, party units and the unit chosen as the power-up base are dimmed. A unit
			// already selected as material gets a numbered mark and a grey tint.
			if (InfoMyChar.IsFavoriteUnit(m_tInventoryRobot.m_iSlotIndex))
			{
				m_pSprite.alpha = 0.2f;
			}
			if (InfoMyChar.IsPartyUnit(m_tInventoryRobot.m_iSlotIndex) || Lobby_Inventory_PowerUp.GetSelectBase() == m_tInventoryRobot.m_iSlotIndex || InfoMyChar.IsFavoriteUnit(m_tInventoryRobot.m_iSlotIndex))
			{
				m_pSprite.alpha = 0.2f;
			}
			else if (Lobby_Inventory_PowerUp.IsSelectUnit(m_tInventoryRobot.m_iSlotIndex) != -1)
			{
				int iSelectOrder = Lobby_Inventory_PowerUp.IsSelectUnit(m_tInventoryRobot.m_iSlotIndex) + 1;
				m_pSprite_Mark.spriteName += iSelectOrder;
				m_pSprite_Mark.gameObject.SetActive(value: true);
				m_pSprite_Mark.alpha = 1f;
				m_pSprite_Mark_Alpha.from = 1f;
				m_pSprite_Mark.MakePixelPerfect();
				m_pSprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
			else
			{
				m_pLabel_Used.gameObject.SetActive(value: false);
				m_pSprite_Mark.gameObject.SetActive(value: false);
				m_pSprite_Mark_Alpha.from = 1f;
			}
			break;
		case EInventoryMode.eInventoryMode_Storage:
			// In storage mode only favorites keep their mark.
			if (!InfoMyChar.IsFavoriteUnit(m_tInventoryRobot.m_iSlotIndex))
			{
				m_pSprite_Mark.gameObject.SetActive(value: false);
			}
			break;
		case EInventoryMode.eInventoryMode_Upgrade:
		{
			// In upgrade mode the cell is dimmed when there is no upgrade target or the target's
			// upgrade type is not 1. Otherwise it is tinted gray when the required materials are
			// not all held.
			_TInfoRobot robotInfo3 = m_tInventoryRobot.GetRobotInfo();
			if (robotInfo3.m_iUpgradeAfter[0] <= 0)
			{
				m_pSprite.alpha = 0.2f;
				break;
			}
			_TInfoRobot upgradeCheck = Info.GetRobotManager().GetRobot(robotInfo3.m_iUpgradeAfter[0]);
			if (upgradeCheck.m_iUpgradeType != 1)
			{
				m_pSprite.alpha = 0.2f;
				break;
			}
			_TInfoRobot upgradeRobot = Info.GetRobotManager().GetRobot(robotInfo3.m_iUpgradeAfter[0]);
			Dictionary<int, int> dicUpgradeItem = new Dictionary<int, int>();
			// Counts each non-zero material among the target's five slots. For example,
			// [7,7,3,0,0] gives {7:2, 3:1}. The loop stops early at a material with none held,
			// because the tint is already set.
			for (int i = 0; i < 5; i++)
			{
				if (upgradeRobot.m_iUpgradeItem[i] == 0)
				{
					continue;
				}
				int iItemIndex = upgradeRobot.m_iUpgradeItem[i];
				if (dicUpgradeItem.ContainsKey(iItemIndex))
				{
					dicUpgradeItem[iItemIndex] = dicUpgradeItem[iItemIndex] + 1;
				}
				else
				{
					dicUpgradeItem.Add(iItemIndex, 1);
				}
				if (InfoMyChar.GetInventoryRobotHave(upgradeRobot.m_iUpgradeItem[i]) == 0)
				{
					m_pSprite.color = Color.gray;
					break;
				}
			}
			// Holding one of material 7 when two are needed fails this check and tints the cell
			// gray.
			foreach (KeyValuePair<int, int> item in dicUpgradeItem)
			{
				if (InfoMyChar.GetInventoryRobotHave(item.Key) < item.Value)
				{
					m_pSprite.color = Color.gray;
					break;
				}
			}
			break;
		}
		}
		// Builds the caption entries only when cycling is allowed: the level text, then "+n" when
		// there is any plus, then a type 2 entry holding the part sprites present.
		m_listIconInfo = new List<_TRobotIconInfo>();
		_TRobotIconInfo tIconInfo = new _TRobotIconInfo();
		if (m_bCanBlink)
		{
			tIconInfo.m_iType = 1;
			tIconInfo.m_strInfo = m_tInventoryRobot.GetLevelText("[FFA500]");
			tIconInfo.m_listInfoWidget = new List<UIWidget>();
			tIconInfo.m_listInfoWidget.Add(m_pText);
			m_listIconInfo.Add(tIconInfo);
			if (m_tInventoryRobot.GetAllPlus() > 0)
			{
				tIconInfo = new _TRobotIconInfo();
				tIconInfo.m_iType = 1;
				tIconInfo.m_strInfo = "[FFA500]+" + m_tInventoryRobot.GetAllPlus() + "[FFFFFF]";
				tIconInfo.m_listInfoWidget = new List<UIWidget>();
				tIconInfo.m_listInfoWidget.Add(m_pText);
				m_listIconInfo.Add(tIconInfo);
			}
			if (m_tInventoryRobot.GetAllParts() > 0)
			{
				tIconInfo = new _TRobotIconInfo();
				tIconInfo.m_iType = 2;
				tIconInfo.m_listInfoWidget = new List<UIWidget>();
				if (m_tInventoryRobot.GetPartsHP() > 0)
				{
					tIconInfo.m_listInfoWidget.Add(m_pSprite_Parts[0]);
				}
				if (m_tInventoryRobot.GetPartsAtk() > 0)
				{
					tIconInfo.m_listInfoWidget.Add(m_pSprite_Parts[1]);
				}
				if (m_tInventoryRobot.GetPartsHeal() > 0)
				{
					tIconInfo.m_listInfoWidget.Add(m_pSprite_Parts[2]);
				}
				m_listIconInfo.Add(tIconInfo);
			}
		}
		// A caption loop starts only when there are at least two entries. For example, level plus
		// a "+3" entry gives two entries.
		if (m_listIconInfo.Count > 1)
		{
			StartCoroutine(_Switch_Info(m_listIconInfo));
		}
	}

	/// <summary>
	/// Waits for any earlier loop to release m_bSwitchLabelProceed. It then sets the alpha of the
	/// current entry's widgets to 1 minus RUtil.CircularEaseIn of the elapsed time over fEt (1
	/// second). Once the elapsed time passes fEt, it moves to the next entry, wrapping at the end.
	/// </summary>
	private System.Collections.IEnumerator _Switch_Info(List<_TRobotIconInfo> listIconInfo)
	{
		while (m_bSwitchLabelProceed)
		{
			yield return new WaitForEndOfFrame();
		}
		m_bSwitchLabel = true;
		float fDt = 0f;
		float fEt = 1f;
		int iSelectedInfo = 0;
		while (m_bSwitchLabel && !m_bSwitchLabelInterrupt)
		{
			// Set on every pass so that a new loop keeps waiting while this one runs.
			m_bSwitchLabelProceed = true;
			float alpha = 1f - RUtil.CircularEaseIn(fDt, fEt, 0f, 1f);
			foreach (UIWidget listInfoWidget in listIconInfo[iSelectedInfo].m_listInfoWidget)
			{
				listInfoWidget.alpha = alpha;
			}
			if (fDt > fEt)
			{
				fDt = 0f;
				iSelectedInfo++;
				if (iSelectedInfo >= listIconInfo.Count)
				{
					iSelectedInfo = 0;
				}
				// Type 1 entries replace the label text when they become current, so their widgets
				// must be UILabels. Type 2 entries only have their sprites' alpha changed.
				if (listIconInfo[iSelectedInfo].m_iType == 1)
				{
					foreach (UIWidget listInfoWidget2 in listIconInfo[iSelectedInfo].m_listInfoWidget)
					{
						((UILabel)listInfoWidget2).text = listIconInfo[iSelectedInfo].m_strInfo;
					}
				}
			}
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		// Releases the running flag so that a queued loop can start.
		m_bSwitchLabelProceed = false;
	}

	/// <summary>
	/// Fills a standalone cell from the robot data for iBoxIndex. It prepares the level and plus
	/// strings, places the favorite star and the used label text, then applies the box type.
	/// Visibility is decided only in SetUnitBoxType.
	/// </summary>
	public void SetRobotIcon(int iBoxIndex, EUnitBoxType eUnitboxType = EUnitBoxType.eUnitBoxType_Inventory)
	{
		if (!m_bInitialize)
		{
			Initialize();
		}
		_TInventoryRobot robotData = InfoMyChar.GetRobotData(iBoxIndex);
		m_eUnitBoxType = eUnitboxType;
		m_tInventoryRobot = robotData;
		m_tInfoRobot = m_tInventoryRobot.GetRobotInfo();
		m_iRobotIndex = m_tInfoRobot.m_iIndex;
		if (m_iBeforeRobotIndex != m_iRobotIndex)
		{
			GameManager.Instance.m_pABManager.SetRobotIcon(m_iRobotIndex, m_pSprite);
		}
		m_iBeforeRobotIndex = m_iRobotIndex;
		m_iLevel = m_tInventoryRobot.m_iLevel;
		m_iPlus = m_tInventoryRobot.GetAllPlus();
		m_strText = new string[2];
		// Caption is game string 211101 followed by the level. The plus label is "+" followed by
		// the total plus.
		m_strText[0] = StringManager.GetGameString(211101) + m_iLevel.ToString();
		m_strText[1] = "+" + m_iPlus.ToString();
		m_pText.text = m_strText[0];
		m_pLabel_Plus.text = m_strText[1];
		m_pLabel_Plus.color = Color.yellow;
		if (m_tInventoryRobot.m_bIsFavorite)
		{
			m_pSprite_Mark.spriteName = "star_white";
			m_pSprite_Mark.color = Color.yellow;
			m_pSprite_Mark.transform.localPosition = m_vMarkPos[0];
			m_pSprite_Mark.MakePixelPerfect();
		}
		m_pLabel_Used.text = StringManager.GetGameString(212004);
		m_pLabel_Used.color = Color.red + Color.yellow;
		SetUnitBoxType(eUnitboxType);
	}

	/// <summary>
	/// Hides every overlay first, then each box type turns on its own subset. An empty robot leaves
	/// all overlays hidden. ShowInfo shows none. The Popup, PowerUp_Base and both Upgrade result
	/// and base types show only the plus label.
	/// </summary>
	public void SetUnitBoxType(EUnitBoxType eUniBoxType)
	{
		if (!m_bInitialize)
		{
			Initialize();
		}
		m_pText.gameObject.SetActive(value: false);
		m_pInfo_Text.gameObject.SetActive(value: false);
		m_pSprite_Mark.gameObject.SetActive(value: false);
		m_pLabel_Used.gameObject.SetActive(value: false);
		m_pLabel_Plus.gameObject.SetActive(value: false);
		if (m_tInventoryRobot.IsEmpty())
		{
			return;
		}
		m_bCanBlink = false;
		switch (eUniBoxType)
		{
		case EUnitBoxType.eUnitBoxType_Inventory:
		case EUnitBoxType.eUnitBoxType_Friend:
		{
			m_pText.gameObject.SetActive(value: true);
			m_pText.transform.localPosition = new Vector3(0f, -55f, -3f);
			// A non-zero plus starts the level and plus alternation unless ChangeLvPlus is already
			// running.
			if (m_iPlus != 0)
			{
				m_bCanBlink = true;
				if (m_bCanBlink && !m_bIsLabelChangerWork)
				{
					Play();
				}
			}
			else
			{
				// With no plus, these flags end any running alternation after its current fade
				// step.
				m_bPlay = true;
				m_bPlayBlink = false;
			}
			if (m_tInventoryRobot.m_bIsFavorite)
			{
				m_pSprite_Mark.gameObject.SetActive(value: true);
			}
			if (InfoMyChar.IsPartyUnit(m_tInventoryRobot.m_iSlotIndex))
			{
				m_pLabel_Used.gameObject.SetActive(value: true);
			}
			// Sell list index −1 means not listed. Index 0 shows "icon_sell_1" at placement 1.
			int iSellIndex = InfoMyChar.IsSellList(m_tInventoryRobot.m_iSlotIndex);
			if (iSellIndex != -1)
			{
				m_pSprite_Mark.spriteName = "icon_sell_" + (iSellIndex + 1);
				m_pSprite_Mark.color = Color.white;
				m_pSprite_Mark.transform.localPosition = m_vMarkPos[1];
				m_pSprite_Mark.gameObject.SetActive(value: true);
				m_pSprite_Mark.MakePixelPerfect();
			}
			break;
		}
		case EUnitBoxType.eUnitBoxType_ShowInfo:
			break;
		case EUnitBoxType.eUnitBoxType_Popup:
		case EUnitBoxType.eUnitBoxType_PowerUp_Base:
		case EUnitBoxType.eUnitBoxType_Upgrade_Result:
		case EUnitBoxType.eUnitBoxType_Upgrade_Base:
			if (m_tInventoryRobot.GetAllPlus() > 0)
			{
				m_pLabel_Plus.gameObject.SetActive(value: true);
			}
			break;
		// Material cells place the caption lower, at y −70, instead of −55.
		case EUnitBoxType.eUnitBoxType_PowerUp_Material:
			m_pText.gameObject.SetActive(value: true);
			m_pText.transform.localPosition = new Vector3(0f, -70f, -3f);
			if (m_tInventoryRobot.GetAllPlus() > 0)
			{
				m_pLabel_Plus.gameObject.SetActive(value: true);
			}
			break;
		case EUnitBoxType.eUnitBoxType_Upgrade_Material:
			m_pText.gameObject.SetActive(value: true);
			m_pText.transform.localPosition = new Vector3(0f, -55f, -3f);
			if (m_tInventoryRobot.m_bIsFavorite)
			{
				m_pSprite_Mark.gameObject.SetActive(value: true);
			}
			if (InfoMyChar.IsPartyUnit(m_tInventoryRobot.m_iSlotIndex))
			{
				m_pLabel_Used.gameObject.SetActive(value: true);
			}
			break;
		case EUnitBoxType.eUnitBoxType_TeamSelect:
			m_pText.gameObject.SetActive(value: true);
			m_pText.transform.localPosition = new Vector3(0f, -70f, -3f);
			m_pInfo_Text.gameObject.SetActive(value: true);
			if (m_tInventoryRobot.GetAllPlus() > 0)
			{
				m_pLabel_Plus.gameObject.SetActive(value: true);
			}
			break;
		}
	}

	/// <summary>
	/// When a cycle is already running, setting m_bPlay ends the current fade loop, and the outer
	/// loop starts a new one. Otherwise the coroutine starts only if the cell is active, because
	/// StartCoroutine needs an active GameObject.
	/// </summary>
	private void Play()
	{
		if (m_bPlayBlink)
		{
			m_bPlay = true;
		}
		else if (base.gameObject.activeSelf)
		{
			StartCoroutine(ChangeLvPlus());
		}
	}

	/// <summary>
	/// Every 0.01 seconds the caption alpha drops by 0.05. After roughly 20 steps it goes below 0.
	/// The text then switches between the level and the "+plus" value, alpha returns to 1, and the
	/// text holds for 0.5 seconds. When m_bPlayBlink is cleared, the final caption is restored:
	/// empty for no robot, otherwise the level text or the stat for the current sort.
	/// </summary>
	private System.Collections.IEnumerator ChangeLvPlus()
	{
		m_bIsLabelChangerWork = true;
		do
		{
			m_bPlay = false;
			m_bPlayBlink = true;
			while (!m_bPlay)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				m_pText.alpha -= 0.05f;
				if (m_pText.alpha < 0f)
				{
					// The max-level check mirrors SetRoboIndex, so both captions stay the same.
					if (!m_bIsShowLevel)
					{
						m_bIsShowLevel = true;
						if (m_tInventoryRobot.m_iLevel >= m_tInventoryRobot.m_iMaxLevel)
						{
							m_pText.text = "[FFA500]" + StringManager.GetGameString(511001) + StringManager.GetGameString(211103) + "[FFFFFF]";
						}
						else
						{
							m_pText.text = StringManager.GetGameString(511001) + m_tInventoryRobot.m_iLevel;
						}
					}
					else
					{
						m_bIsShowLevel = false;
						m_pText.text = "[FFA500]+" + m_iPlus + "[FFFFFF]";
					}
					m_pText.alpha = 1f;
					yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
				}
			}
		}
		while (m_bPlayBlink);
		if (m_iRobotIndex <= 0)
		{
			m_pText.text = string.Empty;
		}
		else
		{
			m_pText.text = m_tInventoryRobot.GetLevelText("[FFA500]");
			_TInfoRobot robotInfo = m_tInventoryRobot.GetRobotInfo();
			if (InfoMyChar.m_eInventory_Sort == EInventory_Sort.By_Atk)
			{
				m_pText.text = m_tInventoryRobot.GetLevelAtk(true).ToString();
			}
			else if (InfoMyChar.m_eInventory_Sort == EInventory_Sort.By_Hp)
			{
				m_pText.text = m_tInventoryRobot.GetLevelHP(true).ToString();
			}
			else if (InfoMyChar.m_eInventory_Sort == EInventory_Sort.By_Heal)
			{
				m_pText.text = m_tInventoryRobot.GetLevelHeal(true).ToString();
			}
			else if (InfoMyChar.m_eInventory_Sort == EInventory_Sort.By_Rare)
			{
				m_pText.text = robotInfo.m_iRare.ToString();
			}
		}
		m_pText.alpha = 1f;
		m_bIsLabelChangerWork = false;
	}

	/// <summary>
	/// Empty cells ignore clicks. A pending m_bChecked swallows one click. Cells whose local y is
	/// above 150 are ignored.
	/// </summary>
	public override void OnChildClick(string ObjectName)
	{
		if (!m_bInitialize)
		{
			Initialize();
		}
		if (!m_tInventoryRobot.IsEmpty())
		{
			if (m_bChecked)
			{
				m_bChecked = false;
				return;
			}
			m_bChecked = false;
			if (base.transform.localPosition.y > 150f)
			{
				return;
			}
			switch (Lobby_Inventory.GetMode())
			{
			case EInventoryMode.eInventoryMode_TeamSelect:
			case EInventoryMode.eInventoryMode_PowerUp:
			case EInventoryMode.eInventoryMode_PowerUpSingleSelect:
			case EInventoryMode.eInventoryMode_PowerUpMultiSelect:
			case EInventoryMode.eInventoryMode_Upgrade:
				// Selection modes refuse cells that SetRoboIndex dimmed to exactly 0.2.
				if (m_pSprite.alpha == 0.2f)
				{
					return;
				}
				break;
			// Sell mode also refuses the empty icon image and the leader robot.
			case EInventoryMode.eInventoryMode_Sell:
				if (m_pSprite.alpha == 0.2f || m_pSprite.spriteName == Info.GetEmptyIconImage() || m_tInventoryRobot.m_lServerIndex == InfoMyChar.GetLeaderRobot())
				{
					return;
				}
				break;
			}
			// In robot book mode the box index is treated as the other index and resolved to a
			// robot index. Other modes forward the inventory slot index.
			if (Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_RobotBook)
			{
				_TInfoRobot robot_UseOtherIndex = Info.GetRobotManager().GetRobot_UseOtherIndex(m_iBoxIndex);
				m_pLobbyManager.m_pLobby_Inventory.OnClick(robot_UseOtherIndex.m_iIndex);
			}
			else
			{
				m_pLobbyManager.m_pLobby_Inventory.OnClick(m_tInventoryRobot.m_iSlotIndex);
			}
		}
	}

	/// <summary>
	/// Presses are forwarded without the empty, dim or position checks that clicks apply. Robot
	/// book mode sends the box index, and other modes send the slot index.
	/// </summary>
	public override void OnChildPress(string ObjectName, bool bPressed)
	{
		if (!m_bInitialize)
		{
			Initialize();
		}
		if (Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_RobotBook)
		{
			m_pLobbyManager.m_pLobby_Inventory.OnPress(m_iBoxIndex, bPressed);
		}
		else
		{
			m_pLobbyManager.m_pLobby_Inventory.OnPress(m_tInventoryRobot.m_iSlotIndex, bPressed);
		}
	}
}

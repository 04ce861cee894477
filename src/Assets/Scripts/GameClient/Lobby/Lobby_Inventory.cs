/*
 * Drives a scrollable five-column grid of robot boxes in the lobby: it creates box objects ahead
 * of time, fills them from the player's inventory or the robot book according to a static mode,
 * and controls which boxes are visible and how far the grid may scroll. OpenScene and CloseScene
 * show and hide the panel. RefreshBox fills the boxes and calls SetBoxSize, and every scroll
 * change calls CheckBoxEnable, which only sets a flag that Update reads to activate a 40-box
 * window. Touch input runs OnPress, then OnPressCheck, which drags the grid, turns a still hold
 * into an info popup, and on release hands the last movement to CheckSliding for a decaying slide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lobby_Inventory : MonoBehaviour
{
	private UI_LobbyManager m_pLobbyManager;

	private Lobby_Inventory_SelectOption m_pSelectOptionWnd;

	private Lobby_Inventory_SortOption m_pSortOptionWnd;

	/// <summary>
	/// Grandparent of this object: the whole inventory panel that OpenScene shows and CloseScene
	/// hides and moves aside.
	/// </summary>
	private Transform m_pBaseParent;

	/// <summary>
	/// Direct parent that is moved vertically to scroll the grid; its local y is kept between 0 and
	/// m_fMaxHeight.
	/// </summary>
	private Transform m_pParent;

	private int m_iSelectBoxIndex;

	/// <summary>
	/// True between a box's press and release; the drag, swipe-timer and slide coroutines stop when
	/// it clears.
	/// </summary>
	private bool m_bPressed;

	/// <summary>
	/// Set once the current press has moved more than 10 units, which makes OnClick ignore the
	/// click and lets the release start a slide.
	/// </summary>
	private bool m_bMoving;

	/// <summary>
	/// Set when a hold has opened an info popup, so OnClick ignores the click that follows the
	/// release.
	/// </summary>
	private bool m_bShowInfo;

	/// <summary>
	/// Every box created so far, keyed by creation order, which is also its grid cell: key k sits
	/// at column k % 5, row k / 5.
	/// </summary>
	private Dictionary<int, Lobby_BoxUnit> m_listInventory = new Dictionary<int, Lobby_BoxUnit>();

	private Dictionary<int, int> m_listSortInventory = new Dictionary<int, int>();

	/// <summary>
	/// Boxes that Update activated on its last pass, so the next pass can deactivate those that
	/// left the window.
	/// </summary>
	private List<Lobby_BoxUnit> m_ActiveInventory = new List<Lobby_BoxUnit>();

	private List<Lobby_BoxUnit> m_BackupInventory = new List<Lobby_BoxUnit>();

	/// <summary>
	/// Static, so the mode set through SetMode is shared by every instance and read by RefreshBox,
	/// SetBoxSize and OnClick.
	/// </summary>
	private static EInventoryMode m_eMode = EInventoryMode.eInventoryMode_Dummy;

	private Vector3 m_vPressPos;

	/// <summary>
	/// Spacing in local units between neighbouring box centres, both across and down.
	/// </summary>
	public float m_fBoxOffset = 138f;

	public float m_fMaxHeight;

	public GameObject m_pBoxBase;

	private Lobby_Inventory_ScrollBar m_pScrollBar;

	private Lobby_Inventory_Sell m_pLobby_Inventory_Sell;

	private int m_iBoxSize;

	private int m_iBeforeShowIndex;

	private bool m_bInitialize;

	/// <summary>
	/// Number of 0.1-second ticks the current press has lasted, counted by CheckSwipe.
	/// </summary>
	private int m_iSwapeTime;

	/// <summary>
	/// Slide speed in units per frame; CheckSliding decays it and OnPressCheck adds it to the
	/// release movement.
	/// </summary>
	private float m_fSwapeRate;

	private bool m_bUpdatePos;

	/// <summary>
	/// Awake and RestoreInvenHeight both call this, so whichever runs first looks up the scroll bar
	/// next to the grid's parent and the lobby manager.
	/// </summary>
	private void Initialize()
	{
		GameManager.Instance.m_pLocalizeManager.SetFont(base.gameObject);
		m_pScrollBar = base.transform.parent.parent.Find("ScrollBar").GetComponent<Lobby_Inventory_ScrollBar>();
		base.transform.parent.parent.Find("HaveNum").GetComponent<Lobby_Inventory_HaveNum>();
		RUtil.GetLobbyManager(base.transform.parent, out m_pLobbyManager);
		m_bInitialize = true;
	}

	private void Awake()
	{
		if (!m_bInitialize)
		{
			Initialize();
		}
		if (m_pBoxBase == null)
		{
			m_pBoxBase = Resources.Load("Prefeb/Lobby/Inventory_Box") as GameObject;
		}
		// Fills the pool to 400 boxes. Each box is placed at (k % 5, −(k / 5)) times the box
		// offset, so with offset 138 box 7 lands at (276, −138). Boxes start hidden until Update
		// shows them.
		while (m_listInventory.Count < 400)
		{
			int count = m_listInventory.Count;
			GameObject gameObject = Object.Instantiate(m_pBoxBase) as GameObject;
			gameObject.transform.parent = base.gameObject.transform;
			gameObject.transform.localScale = Vector3.one;
			Vector3 localPosition = new Vector3(count % 5 * m_fBoxOffset, count / 5 * -m_fBoxOffset, 0f);
			gameObject.transform.localPosition = localPosition;
			Lobby_BoxUnit component = gameObject.GetComponent<Lobby_BoxUnit>();
			component.gameObject.name = count.ToString();
			component.SetActive(false);
			m_listInventory.Add(count, component);
		}
	}

	public static void SetMode(EInventoryMode eMode)
	{
		m_eMode = eMode;
	}

	public static EInventoryMode GetMode()
	{
		return m_eMode;
	}

	public bool GetisSortWndOpen()
	{
		return m_pSortOptionWnd.GetIsOpen();
	}

	public bool GetIsSellPopup()
	{
		return m_pLobby_Inventory_Sell.GetIsPopup();
	}

	public void ClosePopup()
	{
		if (m_pLobby_Inventory_Sell.GetWitchWndPopup() == 1)
		{
			m_pLobby_Inventory_Sell.CloseConFirm();
		}
		else if (m_pLobby_Inventory_Sell.GetWitchWndPopup() == 2)
		{
			m_pLobby_Inventory_Sell.CloseWarnning();
		}
	}

	/// <summary>
	/// Makes iBoxSize boxes usable: it creates any missing boxes, hides those past the count and
	/// sets the scroll limit from the row count. With 100 boxes there are (100 + 4) / 5 = 20 rows,
	/// so the limit is 40 + 138 × (20 − 5) = 2110, plus 98 in the listed modes. With 20 boxes the
	/// result is 40 − 138 = −98, which the listed modes raise to 0 and the other modes clamp to 0.
	/// </summary>
	private void SetBoxSize(int iBoxSize)
	{
		m_iBoxSize = iBoxSize;
		if (m_listInventory.Count < iBoxSize)
		{
			for (int i = m_listInventory.Count; i < iBoxSize; i++)
			{
				CreateNewBox();
			}
		}
		for (int j = m_iBoxSize; j < m_listInventory.Count; j++)
		{
			m_listInventory[j].SetActive(false);
		}
		m_fMaxHeight = 40f + m_fBoxOffset * (float)((iBoxSize + 4) / 5 - 5);
		switch (m_eMode)
		{
		case EInventoryMode.eInventoryMode_PowerUp:
		case EInventoryMode.eInventoryMode_Upgrade:
			m_fMaxHeight += 98f;
			break;
		case EInventoryMode.eInventoryMode_Storage:
			m_fMaxHeight += 98f;
			break;
		case EInventoryMode.eInventoryMode_TeamSelect:
		case EInventoryMode.eInventoryMode_Sell:
		case EInventoryMode.eInventoryMode_PowerUpSingleSelect:
		case EInventoryMode.eInventoryMode_PowerUpMultiSelect:
			m_fMaxHeight += 98f;
			break;
		}
		if (m_fMaxHeight < 0f)
		{
			m_fMaxHeight = 0f;
		}
		// Pulls the grid back when the new limit is below the current scroll position.
		Vector3 localPosition = m_pParent.localPosition;
		if (localPosition.y > m_fMaxHeight)
		{
			localPosition.y = m_fMaxHeight;
		}
		m_pParent.localPosition = localPosition;
		CheckBoxEnable();
	}

	/// <summary>
	/// Adds one box at the next grid cell and returns its key; unlike the boxes made in Awake, it
	/// keeps the active state the prefab has.
	/// </summary>
	public int CreateNewBox()
	{
		int count = m_listInventory.Count;
		GameObject gameObject = Object.Instantiate(m_pBoxBase) as GameObject;
		gameObject.transform.parent = base.gameObject.transform;
		gameObject.transform.localScale = Vector3.one;
		Vector3 localPosition = new Vector3(count % 5 * m_fBoxOffset, count / 5 * -m_fBoxOffset, 0f);
		gameObject.transform.localPosition = localPosition;
		Lobby_BoxUnit component = gameObject.GetComponent<Lobby_BoxUnit>();
		component.gameObject.name = count.ToString();
		m_listInventory.Add(count, component);
		return count;
	}

	/// <summary>
	/// Puts the grid at the scroll height that the scroll bar reports for the current mode,
	/// initializing first so it works before Awake has run.
	/// </summary>
	public void RestoreInvenHeight()
	{
		if (!m_bInitialize)
		{
			Initialize();
		}
		Vector3 localPosition = base.transform.parent.localPosition;
		localPosition.y = (float)m_pScrollBar.GetModeHeight();
		base.transform.parent.localPosition = localPosition;
	}

	/// <summary>
	/// On first use it caches the parent transforms and sibling windows and creates the sell popup
	/// once under the panel's own parent. Each time, it then closes the sort menu and resets the
	/// panel position before restoring the scroll height and filling the boxes.
	/// </summary>
	public void OpenScene()
	{
		if (m_pParent == null)
		{
			m_pParent = base.transform.parent;
		}
		if (m_pBaseParent == null)
		{
			m_pBaseParent = base.transform.parent.parent;
		}
		m_pBaseParent.gameObject.SetActive(true);
		if (m_pSelectOptionWnd == null)
		{
			m_pSelectOptionWnd = m_pBaseParent.Find("SelectOptionWnd").GetComponent<Lobby_Inventory_SelectOption>();
		}
		if (m_pSortOptionWnd == null)
		{
			m_pSortOptionWnd = m_pBaseParent.Find("SortMenu").GetComponent<Lobby_Inventory_SortOption>();
		}
		if (m_pLobby_Inventory_Sell == null)
		{
			GameObject original = Resources.Load("Prefeb/Lobby/Inventory_Sell") as GameObject;
			GameObject gameObject = Object.Instantiate(original) as GameObject;
			gameObject.transform.parent = m_pBaseParent.parent;
			m_pLobby_Inventory_Sell = gameObject.GetComponent("Lobby_Inventory_Sell") as Lobby_Inventory_Sell;
			m_pLobby_Inventory_Sell.transform.localScale = Vector3.one;
			m_pLobby_Inventory_Sell.transform.localPosition = Vector3.zero;
			m_pLobby_Inventory_Sell.Initialize();
			InfoMyChar.ResetSellList();
		}
		m_pSortOptionWnd.gameObject.SetActive(false);
		m_pSortOptionWnd.m_bIsOpened = false;
		m_pBaseParent.localPosition = Vector3.zero;
		InfoMyChar.Refresh_RobotCount_Per_RobotIndex();
		// The height is restored before the scroll bar syncs to it and before RefreshBox clamps it
		// to the new limit.
		RestoreInvenHeight();
		m_pScrollBar.Sync_InvCenter_And_ScrollBar();
		RefreshBox();
	}

	public void OptionPopup()
	{
		if (!m_pSortOptionWnd.GetIsOpen())
		{
			m_pSortOptionWnd.Show();
		}
		else
		{
			m_pSortOptionWnd.Close();
		}
	}

	/// <summary>
	/// Fills the boxes for the current mode, then sets the select window, the title and the title's
	/// right button to match.
	/// </summary>
	public void RefreshBox()
	{
		if (m_pLobbyManager == null)
		{
			RUtil.GetLobbyManager(base.transform.parent, out m_pLobbyManager);
		}
		CheckBoxEnable();
		if (m_eMode != EInventoryMode.eInventoryMode_RobotBook)
		{
			// Slot count is the robot count when the inventory is over its limit, otherwise the
			// inventory capacity.
			int num = InfoMyChar.GetIsOverInventory() ? InfoMyChar.GetInventoryRobotCount() : InfoMyChar.GetMaxInventorySize();
			InfoMyChar.SortInventory();
			// This first call makes sure a box exists for every slot before the loop indexes
			// m_listInventory; the second call, after the loop, trims the grid to the boxes
			// actually filled.
			SetBoxSize(num);
			int num2 = 0;
			for (int i = 0; i < num; i++)
			{
				_TInventoryRobot robotData = InfoMyChar.GetRobotData(InfoMyChar.ConvertSlotIndexToSort(i));
				// In these modes empty slots are skipped, so robots are packed into consecutive
				// boxes; in other modes every slot gets a box. For example, 50 slots holding 30
				// robots end with 30 boxes here and 50 elsewhere. Each box is still given its slot
				// index i.
				if (m_eMode == EInventoryMode.eInventoryMode_PowerUp || m_eMode == EInventoryMode.eInventoryMode_PowerUpMultiSelect || m_eMode == EInventoryMode.eInventoryMode_PowerUpSingleSelect || m_eMode == EInventoryMode.eInventoryMode_Upgrade || m_eMode == EInventoryMode.eInventoryMode_General)
				{
					if (!robotData.IsEmpty() && m_listInventory[num2] != null)
					{
						m_listInventory[num2].SetRoboIndex(robotData, i, 0);
						num2++;
					}
				}
				else if (m_listInventory[num2] != null)
				{
					m_listInventory[num2].SetRoboIndex(robotData, i, 0);
					num2++;
				}
			}
			SetBoxSize(num2);
		}
		else
		{
			// Robot book entries are numbered from 1, so entry j goes into box j − 1 with an empty
			// inventory robot, the entry number and the book robot's own index.
			SetBoxSize(DevelopInfo.GetLastMonsterIndex());
			for (int j = 1; j <= DevelopInfo.GetLastMonsterIndex(); j++)
			{
				_TInfoRobot robot_UseOtherIndex = Info.GetRobotManager().GetRobot_UseOtherIndex(j);
				m_listInventory[j - 1].SetRoboIndex(Info.GetEmptyInventoryBox(), j, robot_UseOtherIndex.m_iIndex);
			}
		}
		switch (m_eMode)
		{
		case EInventoryMode.eInventoryMode_Sell:
		case EInventoryMode.eInventoryMode_PowerUpMultiSelect:
			if (m_eMode == EInventoryMode.eInventoryMode_PowerUpMultiSelect)
			{
				m_pLobbyManager.SetTitleText(StringManager.GetGameString(212003));
			}
			m_pSelectOptionWnd.Show();
			m_pLobbyManager.m_pLobbyTitle.SetRightButtonActive(true);
			break;
		case EInventoryMode.eInventoryMode_PowerUpSingleSelect:
			m_pLobbyManager.SetTitleText(StringManager.GetGameString(212003));
			m_pSelectOptionWnd.Show();
			m_pLobbyManager.m_pLobbyTitle.SetRightButtonActive(true);
			break;
		case EInventoryMode.eInventoryMode_Upgrade:
			m_pLobbyManager.SetTitleText(StringManager.GetGameString(213001));
			m_pSelectOptionWnd.Hide();
			m_pLobbyManager.m_pLobbyTitle.SetRightButtonActive(true);
			break;
		case EInventoryMode.eInventoryMode_TeamSelect:
			if (m_pLobbyManager.GetTeamSetting().GetSelectPartyMember() != 0)
			{
				m_pSelectOptionWnd.Show();
			}
			else
			{
				m_pSelectOptionWnd.Hide();
			}
			m_pLobbyManager.m_pLobbyTitle.SetRightButtonActive(true);
			break;
		case EInventoryMode.eInventoryMode_RobotBook:
			m_pSelectOptionWnd.Hide();
			m_pLobbyManager.m_pLobbyTitle.SetRightButtonActive(false);
			break;
		default:
			m_pSelectOptionWnd.Hide();
			m_pLobbyManager.m_pLobbyTitle.SetRightButtonActive(true);
			break;
		}
	}

	/// <summary>
	/// Clears the sell selection, parks the panel hidden at x = 720, and deactivates and closes
	/// every box.
	/// </summary>
	public void CloseScene()
	{
		InfoMyChar.ResetSellList();
		if (m_pParent == null)
		{
			m_pParent = base.transform.parent;
		}
		if (m_pBaseParent == null)
		{
			m_pBaseParent = base.transform.parent.parent;
			m_pSelectOptionWnd = m_pBaseParent.Find("SelectOptionWnd").GetComponent<Lobby_Inventory_SelectOption>();
		}
		m_pBaseParent.gameObject.SetActive(false);
		m_pBaseParent.localPosition = new Vector3(720f, 0f, 0f);
		foreach (Lobby_BoxUnit value in m_listInventory.Values)
		{
			value.SetActive(false);
			value.CloseBox();
		}
		m_pLobbyManager.m_pLobbyTitle.SetRightButtonActive(true);
	}

	public void OnClick(int iIndex)
	{
		// Clicks are ignored during a drag, after a hold has opened info, or while the sort menu
		// is open.
		if (m_bMoving || m_bShowInfo || m_pSortOptionWnd.m_bIsOpened)
		{
			return;
		}
		switch (m_eMode)
		{
		case EInventoryMode.eInventoryMode_Storage:
			Lobby_Inventory_BaseSelectPopup.ResetData();
			Lobby_Inventory_BaseSelectPopup.m_iSelectIndex = iIndex;
			m_pLobbyManager.CreateRobotSelectPopup();
			break;
		case EInventoryMode.eInventoryMode_TeamSelect:
			Lobby_Inventory_BaseSelectPopup.ResetData();
			Lobby_Inventory_BaseSelectPopup.m_iSelectIndex = iIndex;
			m_pLobbyManager.CreateRobotSelectPopup();
			break;
		case EInventoryMode.eInventoryMode_PowerUp:
			Lobby_Inventory_BaseSelectPopup.ResetData();
			Lobby_Inventory_BaseSelectPopup.m_iSelectIndex = iIndex;
			m_pLobbyManager.CreateRobotSelectPopup();
			break;
		case EInventoryMode.eInventoryMode_Upgrade:
			Lobby_Inventory_BaseSelectPopup.ResetData();
			Lobby_Inventory_BaseSelectPopup.m_iSelectIndex = iIndex;
			m_pLobbyManager.CreateRobotSelectPopup();
			break;
		case EInventoryMode.eInventoryMode_RobotBook:
		{
			_TInventoryRobot robot = new _TInventoryRobot(true, iIndex);
			m_pLobbyManager.ShowRoboInfo(robot, true);
			break;
		}
		case EInventoryMode.eInventoryMode_PowerUpSingleSelect:
			// Opens the popup only for a box that is not already selected; a selected box does
			// nothing.
			if (Lobby_Inventory_PowerUp.IsSelectUnit(iIndex) == -1)
			{
				Lobby_Inventory_BaseSelectPopup.ResetData();
				Lobby_Inventory_BaseSelectPopup.m_iSelectIndex = iIndex;
				m_pLobbyManager.CreateRobotSelectPopup();
			}
			break;
		case EInventoryMode.eInventoryMode_PowerUpMultiSelect:
			// A box mapping to Info_RepresentZM is ignored; any other box is toggled in or out of
			// the selection and the grid is refreshed to show it.
			if (InfoMyChar.Info_RepresentZM != InfoMyChar.GetUseServerIndexToBoxIndex(iIndex))
			{
				if (Lobby_Inventory_PowerUp.IsSelectUnit(iIndex) != -1)
				{
					Lobby_Inventory_PowerUp.SubSelectUnit(iIndex);
				}
				else
				{
					Lobby_Inventory_PowerUp.AddSelectUnit(iIndex);
				}
				RefreshBox();
			}
			break;
		case EInventoryMode.eInventoryMode_Sell:
			// The sell selection toggles only while no sell popup is showing.
			if (!GetIsSellPopup())
			{
				if (InfoMyChar.IsSellList(iIndex) != -1)
				{
					InfoMyChar.SubSellList(iIndex);
				}
				else
				{
					InfoMyChar.AddSellList(iIndex);
				}
				RefreshBox();
			}
			break;
		default:
			RefreshBox();
			break;
		}
		GameManager.Instance.m_pSoundManager.PlayButtonClick();
	}

	/// <summary>
	/// Records the box and the pointer position; a release call only clears m_bPressed, which ends
	/// the coroutines started on press.
	/// </summary>
	public void OnPress(int iBoxIndex, bool bPressed)
	{
		if (!m_pSortOptionWnd.m_bIsOpened && !GetIsSellPopup())
		{
			m_iSelectBoxIndex = iBoxIndex;
			m_bPressed = bPressed;
			m_vPressPos = Input.mousePosition;
			if (bPressed)
			{
				m_bMoving = false;
				StartCoroutine(OnPressCheck());
			}
		}
	}

	private IEnumerator OnPressCheck()
	{
		m_bShowInfo = false;
		if (m_pParent == null)
		{
			m_pParent = base.transform.parent;
		}
		Vector3 vPos = m_pParent.localPosition;
		float fBasePos = vPos.y;
		float fDt = 0f;
		float fBeforePos = vPos.y;
		float fNowPos = vPos.y;
		m_fSwapeRate = 0f;
		StartCoroutine(CheckSwipe());
		while (m_bPressed)
		{
			// Moves the grid by the pointer's vertical movement since the last frame. fNowPos is
			// taken before clamping, so the release speed follows the finger rather than the edge.
			vPos.y += Input.mousePosition.y - m_vPressPos.y;
			m_vPressPos = Input.mousePosition;
			fBeforePos = fNowPos;
			fNowPos = vPos.y;
			if (vPos.y < 0f)
			{
				vPos.y = 0f;
			}
			if (vPos.y > m_fMaxHeight)
			{
				vPos.y = m_fMaxHeight;
			}
			CheckBoxEnable();
			m_pParent.localPosition = vPos;
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
			// More than 10 units from the start position in either direction counts as a drag for
			// the rest of the press.
			if (fBasePos + 10f < vPos.y || fBasePos - 10f > vPos.y)
			{
				m_bMoving = true;
			}
			// A press that has lasted over 0.6 s without dragging ends itself and opens info for a
			// non-empty box; m_bShowInfo then makes OnClick ignore the release click.
			if (!m_bMoving && !(fDt <= 0.6f))
			{
				m_bPressed = false;
				m_bShowInfo = true;
				_TInventoryRobot tRobot = InfoMyChar.GetRobotData(m_iSelectBoxIndex);
				if (GetMode() != EInventoryMode.eInventoryMode_RobotBook && m_iSelectBoxIndex >= 0 && !tRobot.IsEmpty())
				{
					GameManager.Instance.m_pSoundManager.PlayButtonClick();
					m_pLobbyManager.ShowRoboInfo(m_iSelectBoxIndex, true);
				}
			}
		}
		// After more than three 0.1 s ticks, the stored slide speed is dropped.
		if (m_iSwapeTime > 3)
		{
			m_fSwapeRate = 0f;
		}
		// The release speed is the last frame's movement plus the stored speed, except when the
		// movement is positive and the stored speed negative. For example, movement 15 with speed
		// 20 gives 35, and movement 15 with speed −20 stays 15.
		float num = fNowPos - fBeforePos;
		if (!(num > 0f) || !(m_fSwapeRate < 0f) || (num < 0f && m_fSwapeRate > 0f))
		{
			num = m_fSwapeRate + num;
		}
		if (m_bMoving)
		{
			StartCoroutine(CheckSliding(num));
		}
	}

	private IEnumerator CheckSwipe()
	{
		m_iSwapeTime = 0;
		while (m_bPressed)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			m_iSwapeTime++;
		}
	}

	/// <summary>
	/// Moves the grid by the speed each frame and divides the speed by 1.12 per step. It stops when
	/// the square of the speed is at most 0.05, an edge is reached, the scroll bar is held, or a
	/// new press begins. A speed of 30 runs 44 frames and covers close to 30 × 1.12 / 0.12 = 280
	/// units.
	/// </summary>
	private IEnumerator CheckSliding(float fRate)
	{
		m_fSwapeRate = fRate;
		Vector3 vTempPos = m_pParent.localPosition;
		while (m_fSwapeRate * m_fSwapeRate > 0.05f && !m_pScrollBar.GetIsPressed())
		{
			vTempPos.y = m_fSwapeRate + vTempPos.y;
			// At an edge the loop stops without applying the clamped value, so the grid stays at
			// its last in-bounds position.
			if (vTempPos.y < 0f)
			{
				vTempPos.y = 0f;
				break;
			}
			if (vTempPos.y > m_fMaxHeight)
			{
				vTempPos.y = m_fMaxHeight;
				break;
			}
			CheckBoxEnable();
			m_pParent.localPosition = vTempPos;
			m_fSwapeRate /= 1.12f;
			if (m_bPressed)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	public void OnButtonPressed(int iIndex)
	{
		if (!m_pSortOptionWnd.m_bIsOpened)
		{
			_TInventoryRobot robotData = InfoMyChar.GetRobotData(iIndex);
			Debug.Log(robotData.IsEmpty());
			if (iIndex >= 0 && !robotData.IsEmpty())
			{
				m_pLobbyManager.ShowRoboInfo(iIndex, true);
			}
		}
	}

	public void CheckSellPopup()
	{
		if (!m_pSortOptionWnd.m_bIsOpened && InfoMyChar.GetSellListCount() != 0)
		{
			if (!InfoMyChar.GetIsSellListHaveMoreThenThreeStars())
			{
				m_pLobby_Inventory_Sell.OpenConFirm(m_pSelectOptionWnd.GetTotalPrice());
			}
			else
			{
				m_pLobby_Inventory_Sell.OpenWarnning(m_pSelectOptionWnd.GetTotalPrice());
			}
		}
	}

	/// <summary>
	/// Runs only after CheckBoxEnable has set the flag, so several calls in one frame cost one
	/// pass.
	/// </summary>
	private void Update()
	{
		if (m_bUpdatePos)
		{
			m_bUpdatePos = false;
			// The window start is the row count of (y − 200) / 138 times five, with 138 matching
			// the default box offset. At y = 1000 that is 5 rows, so the window covers boxes 25 to
			// 64.
			int num = (int)((m_pParent.localPosition.y - 200f) / 138f) * 5;
			if (num < 0)
			{
				num = 0;
			}
			// The deactivation pass runs only when more than 40 boxes are in use.
			if (m_iBoxSize > 40)
			{
				for (int i = 0; i < m_ActiveInventory.Count; i++)
				{
					// Box num itself fails this test, but the loop below activates it again.
					if (m_ActiveInventory[i].GetBoxIndex() <= num || num + 40 < m_ActiveInventory[i].GetBoxIndex() || m_ActiveInventory[i].GetBoxIndex() > m_iBoxSize)
					{
						m_ActiveInventory[i].SetActive(false);
					}
				}
			}
			m_ActiveInventory.Clear();
			for (int j = num; j < num + 40; j++)
			{
				if (m_iBoxSize > j && m_listInventory.Count > j)
				{
					m_listInventory[j].SetActive(true);
					m_ActiveInventory.Add(m_listInventory[j]);
				}
			}
		}
	}

	/// <summary>
	/// Only marks visibility as changed; Update does the work on its next run.
	/// </summary>
	public void CheckBoxEnable()
	{
		m_bUpdatePos = true;
	}
}

/*
 * Builds and runs the lobby's vertically scrolling menu. When no other load is running, each Load
 * coroutine clears the current rows, fills m_pList with Select_List_Context rows instantiated
 * under Item_Base, and then starts CheckNextMenu to slide them into place. Clearing is
 * asynchronous: ResetContext only raises m_bResetContext, Update keeps starting DoDestroy while it
 * is raised, and the loaders poll every 0.1 s until DoDestroy lowers it again. Every row factory
 * appends to m_pList and calls RefreshContext, which recomputes cell height, row positions and the
 * scrollbar. Pressing, dragging and releasing scrolls Item_Base with decaying inertia, a quick
 * sideways flick switches colony lists, and the scroll offset is remembered per lobby type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Lobby_List : MonoBehaviour
{
	private UI_LobbyManager m_pLobbyManager;

	/// <summary>
	/// Rows in display order; a row's index in this list is the value handed to its SetIndex, and
	/// index 0 is placed at the top by RefreshContext.
	/// </summary>
	private List<Select_List_Context> m_pList = new List<Select_List_Context>();
	/// <summary>
	/// Last scroll offset (Item_Base local y) per lobby type, written by SaveHeight while scrolling
	/// and read back by DoDestroy when the next lobby type is shown.
	/// </summary>
	private Dictionary<ELobbyType, float> m_pListHeight = new Dictionary<ELobbyType, float>();
	
	public GameObject NewPrefep;
	public GameObject GemBuyPrefep;
	public GameObject FriendPrefep;
	public GameObject BattleShipPrefeb;
	public GameObject SearchPrefep;
	public GameObject MailPrefep;
	public GameObject AlertsPrefep;
	public GameObject ShowMailPrefep;
	public GameObject ShowFriendReceptionPrefep;

	private Transform m_pTransform_Item_Base;

	private bool m_bIsBattleShip = false;

	/// <summary>
	/// Vertical distance between row tops. RefreshContext overwrites it from the first row's height
	/// plus 5, or with 270 in battleship mode.
	/// </summary>
	private float fCellHeight = 127;
	public float fTopSelectPos = 0.0f;
	/// <summary>
	/// Half of the panel clip height, set in Start. Row 0 is laid out near this y, and DoDestroy
	/// uses ±this value as the visible band.
	/// </summary>
	private float fTotalHeight;
	/// <summary>
	/// Offset added to every row's y and subtracted in the scroll-range formula; -20 for normal
	/// lists, -187 in battleship mode.
	/// </summary>
	private float m_fBasePos = -20.0f;
	private float m_fScrollingPos = -36.0f;
	
	/// <summary>
	/// Delay in seconds between successive rows when they are destroyed or moved to the centre.
	/// </summary>
	private float m_fTime = 0.05f;
	private bool m_bPress = false;
	private bool m_bScrolled = false;
	/// <summary>
	/// Raised by ResetContext and lowered only at the end of DoDestroy; the Load coroutines wait on
	/// it before building new rows.
	/// </summary>
	private bool m_bResetContext = false;
	
	private UIPanel m_pPanel;

	private Lobby_FriendCount m_pFriendCount;

	/// <summary>
	/// Code of a menu requested while another load was still running, such as 2 to 7, 101 plus a
	/// colony type or 1001 plus a colony. A load clears it back to 0 only when it matches that
	/// load's own code.
	/// </summary>
	public int m_iNextMenu = 0;

	/// <summary>
	/// Zero-based index of the selected battleship, equal to Info_Ship minus 10000, or -1 when none
	/// is marked.
	/// </summary>
	private int m_iBeforeBattleShip = -1;

	private Vector3 m_vOnPressPos;

	private Vector3 m_vOnReleasePos;

	private bool m_bIsSwiping = false;

	private GameObject m_pScrollBar;

	private Transform m_pScrollBar_Front;

	private Transform m_pScrollBar_Back;

	private float m_fScrollBarFrontSize;

	private float m_fScrollBarFrontSizeMax;

	private float m_fScrollBarFrontSizeMin;

	private float m_fScrollBarHeight;

	private UISprite m_pSpriteScrollbar_Back;

	int m_iSwapeTime = 0;

	float m_fSwapeRate = 0.0f;

	float m_fScrollingPos1 = 0.0f;
	float m_fScrollingPos2 = 0.0f;
	float m_fScrollingPos3 = 0.0f;

	float m_fSwapeStartTime = 0.0f;
	float m_fSwapeEndTime = 0.0f;

	/// <summary>
	/// True from sending a battleship change until RecvSelectBattleShip runs. It blocks further
	/// changes, and DoDestroy waits on it so the rows still exist when the answer arrives.
	/// </summary>
	bool m_bProcessNetwork = false;

	private Lobby_Friend_SortOption m_pSortOptionWnd;

	public bool m_bDestroying = false;

	/// <summary>
	/// True while a Load coroutine is building the list. Clicks and presses are ignored meanwhile,
	/// and other loads only record m_iNextMenu.
	/// </summary>
	private bool bLoadingMenu = false;

	/// <summary>
	/// Resolves child objects once; the lookups run only while m_pScrollBar is still unset. The
	/// scrollbar thumb may range from 5% to 80% of the track's y scale.
	/// </summary>
	void Awake()
	{
		RUtil.GetLobbyManager(this.transform.parent, out m_pLobbyManager);
		if( NewPrefep == null) NewPrefep = Resources.Load("Prefeb/pf_Context") as GameObject;

		if( m_pScrollBar == null )
		{
			m_pTransform_Item_Base = this.transform.Find("Item_Base");

			m_pScrollBar = this.transform.Find("ScrollBar").gameObject;

			m_pSpriteScrollbar_Back = m_pScrollBar.transform.Find("Back").GetComponent<UISprite>();

			m_pScrollBar_Front = m_pScrollBar.transform.Find("Front");

			m_pScrollBar_Back = m_pScrollBar.transform.Find("Back");

			m_fScrollBarFrontSizeMax = m_pScrollBar_Back.localScale.y * 0.8f;
			m_fScrollBarFrontSizeMin = m_pScrollBar_Back.localScale.y * 0.05f;

			m_fScrollBarHeight = m_pScrollBar_Back.localScale.y;

			m_pSortOptionWnd = this.transform.Find("SortMenu").GetComponent<Lobby_Friend_SortOption>();
		}

		// Example: Info_Ship 10002 gives 2, matching the zero-based index scheme used by
		// SetBattleShipSelect and RecvSelectBattleShip.
		m_iBeforeBattleShip = InfoMyChar.Info_Ship - 10000;
	}

	/// <summary>
	/// Sizes the scrollbar thumb from the row count. Up to 5 rows use the 80% maximum. Beyond that
	/// the size shrinks by 3% of the track per extra row, starting at 95%, and is clamped at the 5%
	/// minimum.
	/// </summary>
	void SetScrollBar()
	{
		if( m_pList.Count <= 5 )
		{
			m_fScrollBarFrontSize = m_fScrollBarFrontSizeMax;
		}
		else if( m_pList.Count > 5 )
		{
			// Example: 10 rows give 0.95 - 5*0.03 = 0.80 of the track height, and 20 rows give
			// 0.50. From 36 rows on, the result falls under 0.05 and the clamp below applies.
			m_fScrollBarFrontSize = m_fScrollBarHeight * (0.95f - (( m_pList.Count - 5) * 0.03f));
			
			if( m_fScrollBarFrontSize < m_fScrollBarFrontSizeMin )
			{
				m_fScrollBarFrontSize = m_fScrollBarFrontSizeMin;
			}
		}
		
		Vector3 vTemp = m_pScrollBar_Front.localScale;
		vTemp.y = m_fScrollBarFrontSize;
		m_pScrollBar_Front.localScale = vTemp;
	}

	/// <summary>
	/// Places the scrollbar thumb proportionally to the list's scroll offset. It does nothing when
	/// the rows fit inside the clip region.
	/// </summary>
	void SyncScrollBar2List()
	{
		// Scrollable range: total row height minus panel height minus the base offset. Example: 10
		// rows of 127 in a 600-high panel with base -20 give 1270 - 600 + 20 = 690.
		float fTotal = m_pList.Count * fCellHeight - m_pPanel.baseClipRegion.w - m_fBasePos;
		
		if( fTotal > 0.0f )
		{
			float fTotalMoveSpace = m_pSpriteScrollbar_Back.height * (m_fScrollBarHeight - m_fScrollBarFrontSize);
			float fBottomPos = fTotalMoveSpace * 0.5f;
			// At offset 0 the thumb sits at +half the travel space, and at offset fTotal it sits
			// at -half. Example: with travel 400 and fTotal 690, an offset of 345 puts the thumb
			// at 200 - 200 = 0.
			float fReleasePosY = fBottomPos - fTotalMoveSpace * (m_pTransform_Item_Base.localPosition.y / fTotal);
			
			Vector3 vTemp = m_pScrollBar_Front.localPosition;
			vTemp.y = fReleasePosY;
			m_pScrollBar_Front.localPosition = vTemp;
		}
	}

	/// <summary>
	/// Only sets the flag; the actual teardown starts on the next Update through DoDestroy, so
	/// callers must wait for m_bResetContext to drop.
	/// </summary>
	public void ResetContext()
	{
		m_bResetContext = true;
	}
	
	/// <summary>
	/// Creates a plain menu row from pf_Context. New rows start 720 units to the right and take
	/// their final y from RefreshContext, which is called after every append so the layout always
	/// covers all rows.
	/// </summary>
	private void CreateNewContext(string strTitle, int ButtonIndex, int ButtonColor, bool bIsClear=false, bool bIsNew=false)
	{
		GameObject pNewContext = Instantiate( NewPrefep ) as GameObject;
		pNewContext.transform.parent = m_pTransform_Item_Base;
		pNewContext.transform.localScale = Vector3.one;
		pNewContext.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
		
		Select_List_Context pSelectContext = pNewContext.GetComponent("Select_List_Context") as Select_List_Context;
		
		pSelectContext.SetIndex( m_pList.Count );
		pSelectContext.SetButtonIndex( ButtonIndex );
		pSelectContext.SetData( strTitle, ButtonColor, m_pLobbyManager.GetAtlas("Lobby_04") ,bIsClear, bIsNew);
		
		m_pList.Add( pSelectContext );
		
		RefreshContext();
	}

	/// <summary>
	/// Creates a gem-shop row. iType 1 and 2 use caption strings 362 and 363 with the Lobby_04_2
	/// atlas. Any other type builds the gem caption plus an optional bonus text, using the Lobby_04
	/// atlas.
	/// </summary>
	private void CreateNewContextGem(int iButtonIndex, int iCount, string strValue, int iType=0)
	{
		if( GemBuyPrefep == null) GemBuyPrefep = Resources.Load("Prefeb/Prefeb_GemBar") as GameObject;
		
		GameObject pNewContext = Instantiate( GemBuyPrefep ) as GameObject;
		pNewContext.transform.parent = m_pTransform_Item_Base;
		pNewContext.transform.localScale = Vector3.one;
		pNewContext.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
		
		Select_List_Context pSelectContext = pNewContext.GetComponent("Select_List_Context") as Select_List_Context;
		
		string sztext;

		switch( iType )
		{
		case 1 :
		{
			sztext = string.Format(StringManager.GetGameString(362), iCount);
			pSelectContext.SetGemData(sztext, strValue, m_pLobbyManager.GetAtlas("Lobby_04_2"), iType);
		}
			break;
		case 2 :
		{
			sztext = string.Format(StringManager.GetGameString(363), iCount);
			pSelectContext.SetGemData(sztext, strValue, m_pLobbyManager.GetAtlas("Lobby_04_2") , iType);
		}
			break;
		default:
			{
				int iBonusVal = 0;

				// First-purchase bonus applies only while the player has no recorded payment. The
				// pack sizes 6, 12, 30, 60 and 85 have fixed bonuses, and every other size gets 1.
				if( InfoMyChar.Info_iPayedCount < 1 )
				{
					switch( iCount )
					{
					case 6:
						iBonusVal = 3;
						break;
					case 12:
						iBonusVal = 5;
						break;
					case 30:
						iBonusVal = 10;
						break;
					case 60:
						iBonusVal = 22;
						break;
					case 85:
						iBonusVal = 35;
						break;
					default:
						iBonusVal = 1;
						break;
					}
				}

				// Only the first available gem event adds its bonus because of the break below.
				// Its per-pack array is indexed by the last digit of the button index minus one.
				if( Info.GetEventManager().m_listGemStoneEventList.Count != 0 )
				{
					foreach( _TGemStoneEvent event_data in Info.GetEventManager().m_listGemStoneEventList )
					{
						if( event_data.IsAvailable() )
						{
							// Example: button 320003 gives 3 - 1 = 2. A first-time buyer of the
							// 12-gem pack with an event value of 2 there ends up with 5 + 2 = 7.
							int iIndex = iButtonIndex % 10 - 1;

							if (event_data.m_iBonusVal.Length > iIndex)
							{
								iBonusVal += event_data.m_iBonusVal[iIndex];
							}
							break;
						}
					}
				}

				// The bonus suffix (string 97) is appended only when the total bonus is positive;
				// otherwise the caption is the bare gem count.
				string string_GemExtraCount = string.Empty;
				if (iBonusVal > 0)
				{
					string_GemExtraCount = string.Format(StringManager.GetGameString(97), iBonusVal);
				}

				sztext = string.Format(StringManager.GetGameString(311002), iCount) + string_GemExtraCount;
				pSelectContext.SetGemData(sztext, strValue, m_pLobbyManager.GetAtlas("Lobby_04"), 0);
			}
			break;
		}
		
		pSelectContext.SetIndex( m_pList.Count );
		pSelectContext.SetButtonIndex( iButtonIndex );
		
		m_pList.Add( pSelectContext );
		
		RefreshContext();
	}
	
	/// <summary>
	/// Creates one battleship row. The last two digits of the button index pick the ship type, and
	/// the robot id is 9999 plus that type, so buttons 211001 to 211007 map to robots 10000 to
	/// 10006.
	/// </summary>
	public void CreateNewContextBattleShip(int iButtonIndex)
	{
		if( BattleShipPrefeb == null) BattleShipPrefeb = Resources.Load("Prefeb/pf_Context_BattleShip") as GameObject;
		
		GameObject pNewContext = Instantiate( BattleShipPrefeb ) as GameObject;
		pNewContext.transform.parent = m_pTransform_Item_Base;
		pNewContext.transform.localScale = Vector3.one;
		pNewContext.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
		
		Select_List_Context pSelectContext = pNewContext.GetComponent("Select_List_Context") as Select_List_Context;
		
		pSelectContext.SetIndex( m_pList.Count );
		pSelectContext.SetButtonIndex( iButtonIndex );

		int iShipType = iButtonIndex % 100;
		
		_TInfoRobot pInfoData = Info.GetRobotManager().GetRobot( 9999 + iShipType);

		// Unknown robot ids fall back to robot 10000, so a row is still created.
		if( pInfoData.IsEmpty() )
		{
			Debug.Log(string.Format("Index:{0} BattleShip NOT Found using Index 10000",9999 + iShipType));
			pInfoData = Info.GetRobotManager().GetRobot(10000);
		}
		
		UIAtlas pAtlas = m_pLobbyManager.GetAtlas("Lobby_BattleShipInfo");
		
		pSelectContext.SetBattleShipData(pAtlas, m_pLobbyManager.GetAtlas("BattleShip_Icon"), pInfoData.GetRobotName(), pInfoData.m_iMaxLevel, pInfoData.m_iRare);
		
		// Marks the row of the ship currently equipped and records its zero-based index. Example:
		// Info_Ship 10003 matches button 211004, giving index 3.
		if( InfoMyChar.Info_Ship - 9999 == iButtonIndex % 100)
		{
			pSelectContext.SetBattleShipSelect(true);
			m_iBeforeBattleShip = iButtonIndex % 100 - 1;
		}

		m_pList.Add( pSelectContext );
		
		RefreshContext();
	}

	/// <summary>
	/// Sends a ship change for the zero-based index iIndex, as robot id iIndex + 10000. Requests
	/// are dropped while one is pending or when the ship is already selected.
	/// </summary>
	public void SetBattleShipSelect(int iIndex)
	{
		if( !m_bProcessNetwork )
		{
			if( iIndex == m_iBeforeBattleShip)
				return;
			
			m_bProcessNetwork = true;

			GameManager.Instance.SetBattleShip(iIndex + 10000, this);
		}
	}

	/// <summary>
	/// Handles the server answer for a ship change; iIndex arrives as a robot id. On failure only
	/// the pending flag is cleared.
	/// </summary>
	public void RecvSelectBattleShip(int iIndex, bool bSuccess)
	{
		if( bSuccess )
		{
			iIndex -= 10000;
			
			// Rows were created from 211007 down to 211001, so ship k sits at row Count-1-k.
			// Example: 7 rows and robot 10002 give k=2, which is row 4, the 211003 row.
			m_pList[m_pList.Count-1 - iIndex].SetBattleShipSelect(true);
			
			if( m_iBeforeBattleShip > -1)
				m_pList[m_pList.Count-1 - m_iBeforeBattleShip].SetBattleShipSelect(false);
			
			m_iBeforeBattleShip = iIndex;
		}

		m_bProcessNetwork = false;
	}

	/// <summary>
	/// Creates a friend row. In friend-point mode the player's own entry and some friends are left
	/// out, and the method then returns without adding a row. bMoveCenter is not read; the row is
	/// always moved to the centre right after layout.
	/// </summary>
	private void CreateNewContextFriend(int iButtonIndex, 
	                                    _TFriendList tFriendData,
	                                    UIAtlas pAtlas, 
	                                    bool bMoveCenter, 
	                                    bool bFriendPointShow)
	{
		if( FriendPrefep == null) FriendPrefep = Resources.Load("Prefeb/pf_Context_Friend") as GameObject;
		
		if( bFriendPointShow )
		{

			// 자기 자신은 불러오지 않기 
			{
				// If the UID does not parse, lIndex stays 0 and is compared as such.
				long lIndex=0;
				long.TryParse(InfoMyChar.Info_UID, out lIndex);
				if( lIndex == tFriendData.m_lFriendIndex )
				{
					return;
				}
			}
			
			if( tFriendData.m_bIsFriend )
			{
				// Friends who last played more than 12 hours ago are skipped.
				TimeSpan timedif = RUtil.GetTimeNow().Subtract(tFriendData.m_TimePlay);
				
				if( timedif.TotalHours > 12.0f )
				{
					return;
				}
				
				// Also skipped when the used time lies after the play time, i.e. the difference is
				// positive.
				timedif = tFriendData.m_TimeUsed.Subtract(tFriendData.m_TimePlay);
				
				if( timedif.TotalHours > 0.0f )
				{
					return;
				}
			}
		}
		
		GameObject pNewContext = Instantiate( FriendPrefep ) as GameObject;
		pNewContext.transform.parent = m_pTransform_Item_Base;
		pNewContext.transform.localScale = Vector3.one;
		pNewContext.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
		
		Select_List_Context pSelectContext = pNewContext.GetComponent("Select_List_Context") as Select_List_Context;
		
		pSelectContext.SetIndex( m_pList.Count );
		pSelectContext.SetFriendData(tFriendData, bFriendPointShow, pAtlas);
		
		pSelectContext.SetButtonIndex( iButtonIndex );
		
		m_pList.Add( pSelectContext );
		
		RefreshContext();
		
		pSelectContext.MoveToCenter(false);
	}
	
	private void CreateNewContextMail(int iButtonIndex, _TMail tMail, UIAtlas pAtlas)
	{
		if( MailPrefep == null) MailPrefep = Resources.Load("Prefeb/pf_Context_Check_Mail_Friend") as GameObject;
		
		GameObject pNewContext = Instantiate( MailPrefep ) as GameObject;
		pNewContext.transform.parent = m_pTransform_Item_Base;
		pNewContext.transform.localScale = Vector3.one;
		pNewContext.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
		
		Select_List_Context pSelectContext = pNewContext.GetComponent("Select_List_Context") as Select_List_Context;
		
		pSelectContext.SetIndex( m_pList.Count );
		pSelectContext.SetMailData(tMail, pAtlas);
		pSelectContext.SetButtonIndex( iButtonIndex );
		
		m_pList.Add( pSelectContext );
		
		RefreshContext();
	}

	public void CreateNewContextAlert(int iButtonIndex)
	{
		if( AlertsPrefep == null) AlertsPrefep = Resources.Load("Prefeb/pf_Context_Alerts") as GameObject;
		
		GameObject pNewContext = Instantiate( AlertsPrefep ) as GameObject;
		pNewContext.transform.parent = m_pTransform_Item_Base;
		pNewContext.transform.localScale = Vector3.one;
		pNewContext.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
		
		Select_List_Context pSelectContext = pNewContext.GetComponent("Select_List_Context") as Select_List_Context;
		Lobby_Alert_Box pAlertBox = pNewContext.GetComponent("Lobby_Alert_Box") as Lobby_Alert_Box;
		pAlertBox.SetAlertBox( iButtonIndex );

		pSelectContext.SetIndex( m_pList.Count );
		pSelectContext.SetButtonIndex( iButtonIndex );
		
		m_pList.Add( pSelectContext );
		
		RefreshContext();
	}

	/// <summary>
	/// Unlike the other factories, this row is parented to this object's parent rather than
	/// Item_Base, so it does not move with list scrolling. It is still added to m_pList, so
	/// DoDestroy removes it.
	/// </summary>
	public void CreateNewContextShowMail()
	{
		if( ShowMailPrefep == null) ShowMailPrefep = Resources.Load("Prefeb/Lobby/Show_Mail") as GameObject;
		
		GameObject pNewContext = Instantiate( ShowMailPrefep ) as GameObject;
		pNewContext.transform.parent = this.transform.parent;
		pNewContext.transform.localScale = Vector3.one;
		pNewContext.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
		
		Select_List_Context pSelectContext = pNewContext.GetComponent("Select_List_Context") as Select_List_Context;

		Lobby_Friend_Show_Mail pShowMail = pNewContext.GetComponent("Lobby_Friend_Show_Mail") as Lobby_Friend_Show_Mail;

		pShowMail.SetIndex( UI_LobbyManager.m_iContextIndex );

		pSelectContext.SetIndex( m_pList.Count );
		
		m_pList.Add( pSelectContext );
		
		RefreshContext();
	}
	
	public void CreateNewContextShowFriendReception()
	{
		if( ShowFriendReceptionPrefep == null) ShowFriendReceptionPrefep = Resources.Load("Prefeb/Lobby/Show_Friend_Reception") as GameObject;
		
		GameObject pNewContext = Instantiate( ShowFriendReceptionPrefep ) as GameObject;
		pNewContext.transform.parent = m_pTransform_Item_Base;
		pNewContext.transform.localScale = Vector3.one;
		pNewContext.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
		
		Select_List_Context pSelectContext = pNewContext.GetComponent("Select_List_Context") as Select_List_Context;
		
		Lobby_Friend_Show_Reception pShowReception = pNewContext.GetComponent("Lobby_Friend_Show_Reception") as Lobby_Friend_Show_Reception;
		
		pShowReception.SetIndex( UI_LobbyManager.m_iContextIndex, InfoMyChar.m_bIsAccept );
		
		pSelectContext.SetIndex( m_pList.Count );
		
		m_pList.Add( pSelectContext );
		
		RefreshContext();
	}

	public void CreateNewContextSearch(int iButtonIndex, string strID)
	{
		if( SearchPrefep == null) SearchPrefep = Resources.Load("Prefeb/Lobby/Search_ID") as GameObject;
		
		GameObject pNewContext = Instantiate( SearchPrefep ) as GameObject;
		pNewContext.transform.parent = m_pTransform_Item_Base;
		pNewContext.transform.localScale = Vector3.one;
		pNewContext.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
		
		Select_List_Context pSelectContext = pNewContext.GetComponent("Select_List_Context") as Select_List_Context;
		
		pSelectContext.SetIndex( m_pList.Count );
		pSelectContext.SetSearchData(strID);
		pSelectContext.SetButtonIndex( iButtonIndex );
		
		m_pList.Add( pSelectContext );
		
		RefreshContext();
	}

	/// <summary>
	/// Like CreateNewContext but centre-aligned and returning the row. ButtonColor also chooses the
	/// atlas: below 30 gives Lobby_04, above 400000 gives Lobby_04_2, and anything between gives
	/// the event title atlas for the current special gacha event.
	/// </summary>
	private Select_List_Context CreateNewContextAlignCenter(string strTitle, int ButtonIndex, int ButtonColor, bool bIsClear = false, bool bIsNew = false)
	{
		GameObject pNewContext = Instantiate( NewPrefep ) as GameObject;
		pNewContext.transform.parent = m_pTransform_Item_Base;
		pNewContext.transform.localScale = Vector3.one;
		pNewContext.transform.localPosition = new Vector3(720.0f, 0.0f, 0.0f);
		
		Select_List_Context pSelectContext = pNewContext.GetComponent("Select_List_Context") as Select_List_Context;
		
		pSelectContext.SetCenterAlign();
		
		pSelectContext.SetIndex( m_pList.Count );
		pSelectContext.SetButtonIndex( ButtonIndex );

		if( ButtonColor < 30 )
		{
			pSelectContext.SetData( strTitle, ButtonColor, m_pLobbyManager.GetAtlas("Lobby_04") ,bIsClear, bIsNew);
		}
		else if( ButtonColor > 400000 )
		{
			pSelectContext.SetData( strTitle, ButtonColor, m_pLobbyManager.GetAtlas("Lobby_04_2") ,bIsClear, bIsNew);
		}
		else
		{
			pSelectContext.SetData( strTitle, ButtonColor, m_pLobbyManager.GetAtlas(string.Format("event_title_{0}", InfoMyChar.Info_SpecialGachaEvent)) ,bIsClear, bIsNew);
		}
		
		m_pList.Add( pSelectContext );
		
		RefreshContext();
		
		return pSelectContext;
	}

	void Start()
	{
		if( m_pPanel == null)
		{
			m_pPanel = this.gameObject.GetComponent("UIPanel") as UIPanel;
		}
		// The half clip height is fixed here once, so later panel resizes do not change the row
		// layout.
		fTotalHeight = m_pPanel.clipRange.w * 0.5f;
		
		if( m_pLobbyManager == null)
		{
			GameObject pTemp = GameObject.Find("LobbyManager");
			
			m_pLobbyManager = pTemp.GetComponent("UI_LobbyManager") as UI_LobbyManager;
		}
	}

	/// <summary>
	/// Forwards a row click to the lobby manager by that row's button index. Clicks are ignored
	/// while the sort window is open, a load is running, the press just became a sideways swipe, or
	/// m_bScrolled is set.
	/// </summary>
	void OnClick(int iIndex)
	{
		if( m_pSortOptionWnd.m_bIsOpened ) return;

		if( !bLoadingMenu )
		{
			if( m_bIsSwiping)
				return;

			if( m_bScrolled ) return;

			m_pLobbyManager.OnContextClick(m_pList[iIndex].GetButtonIndex());
		}
	}
	
	/// <summary>
	/// Starts a drag: it records the press point and time for swipe detection and begins
	/// ScrollItem, which runs until release.
	/// </summary>
	void OnPress(int iIndex)
	{
		if( m_pSortOptionWnd.m_bIsOpened ) return;

		if( !bLoadingMenu )
		{
			m_bScrolled = false;
			m_bIsSwiping = false;


			m_bPress = true;
			m_vOnPressPos = UI_LobbyManager.GetMousePositionToLocal();
			m_fSwapeStartTime = Time.timeSinceLevelLoad;

			StartCoroutine(ScrollItem());
		}
	}
	
	/// <summary>
	/// Ends a drag. A release within 0.4 s of the press that is long and mostly horizontal counts
	/// as a swipe. It changes the colony list and cancels inertia by zeroing m_fSwapeRate.
	/// </summary>
	void OnRelease(int iIndex)
	{
		if( !bLoadingMenu )
		{
			m_bPress = false;

			m_vOnReleasePos = UI_LobbyManager.GetMousePositionToLocal();
			m_fSwapeEndTime = Time.timeSinceLevelLoad;

			if( m_fSwapeEndTime - m_fSwapeStartTime < 0.4f)
			{
				// Direction from the release point back to the press point, flattened to the
				// screen plane.
				Vector3 vTemp = m_vOnPressPos - m_vOnReleasePos;

				vTemp.z = 0;

				float dist = Vector3.Distance(m_vOnReleasePos, m_vOnPressPos);
				
				Vector3 v1 = new Vector3(1, 0, 0);
				Vector3 v2 = new Vector3(0, 1, 0);
				
				vTemp = vTemp.normalized;
				float dot2  = Vector3.Dot(vTemp, v2);
				float dot  = Vector3.Dot(vTemp, v1);
				// The vertical component of the unit direction, scaled by 57.29578 (degrees per
				// radian). The test below therefore requires |y| under about 0.349, roughly within
				// 20 degrees of horizontal.
				float cosTheta  = dot2 * 57.29578f;
				
				// Example: a 100-unit stroke with dx -95 and dy 31 has y ≈ 0.31, giving about
				// 17.8, and distance 100 > 30, so it counts as a swipe.
				if( Mathf.Abs(cosTheta) < 20.0f && dist > 30.0f)
				{
					// dot is negative when the release lies to the right of the press, which
					// passes false; a leftward flick passes true.
					UI_LobbyManager.ChangeColonyList( dot < 0.0f ? false : true);
					
					m_bIsSwiping = true;
					
					m_fSwapeRate = 0.0f;
				}
			}
		}
	}
	
	/// <summary>
	/// Drag loop: each frame it moves Item_Base by the screen-space mouse y delta of the previous
	/// frame. The offset is clamped to [0, fTotal], saved, and the scrollbar is synced. It stops on
	/// release or when the scrollbar is hidden.
	/// </summary>
	IEnumerator ScrollItem()
	{
		Vector3 vClick1 = Input.mousePosition;
		Vector3 vClick2 = Input.mousePosition;
		
		float fMoveVal_Y = 0.0f;
		
		// The range is computed once per press; rows added during a drag do not extend it until
		// the next press.
		float fTotal = m_pList.Count * fCellHeight - m_pPanel.baseClipRegion.w - m_fBasePos;
		
		if( fTotal < 0.0f ) fTotal = 0.0f;

		StartCoroutine(CheckSwipe());

		while( m_bPress && m_pScrollBar.activeSelf)
		{
			// Both samples are equal on the first pass, so the first iteration moves nothing.
			fMoveVal_Y = vClick2.y - vClick1.y;
			
			Vector3 vTempPos = m_pTransform_Item_Base.localPosition;
			vTempPos.y += fMoveVal_Y;
			
			if( vTempPos.y < 0.0f)
				vTempPos.y = 0.0f;
			else if( vTempPos.y > fTotal )
				vTempPos.y = fTotal;
			
			m_pTransform_Item_Base.localPosition = vTempPos;
			
			SaveHeight();
			SyncScrollBar2List();
			
			vClick1 = Input.mousePosition;
			
			yield return new WaitForEndOfFrame();
			
			vClick2 = Input.mousePosition;
		}
		
		// The last frame's delta becomes the starting speed of the inertial slide.
		StartCoroutine(CheckSliding(fMoveVal_Y));
	}

	/// <summary>
	/// Inertia after release: each frame the offset moves by m_fSwapeRate, which is then divided by
	/// 1.12. It stops once rate squared is at most 0.05 (|rate| about 0.224), on a new press, or
	/// when the scrollbar hides.
	/// </summary>
	IEnumerator CheckSliding(float fRate)
	{
		float fTotal = m_pList.Count * fCellHeight - m_pPanel.baseClipRegion.w - m_fBasePos;
		if( fTotal < 0.0f ) fTotal = 0.0f;

		m_fSwapeRate = fRate;

		Vector3 vTempPos = Vector3.zero;

		while( 0.05f < m_fSwapeRate * m_fSwapeRate && !m_bPress && m_pScrollBar.activeSelf )
		{
			vTempPos = m_pTransform_Item_Base.localPosition;
			vTempPos.y += m_fSwapeRate * 1.0f;

			if( vTempPos.y < 0.0f)
				vTempPos.y = 0.0f;
			else if( vTempPos.y > fTotal )
				vTempPos.y = fTotal;
			
			m_pTransform_Item_Base.localPosition = vTempPos;

			// Example: a starting rate of 10 falls below 0.224 after about 34 frames and covers
			// roughly 10 * 1.12 / 0.12 ≈ 93 units before clamping.
			m_fSwapeRate = m_fSwapeRate / 1.12f;

			SaveHeight();
			SyncScrollBar2List();

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Counts 0.1-second ticks into m_iSwapeTime while the press lasts.
	/// </summary>
	IEnumerator CheckSwipe()
	{
		m_iSwapeTime = 0;

		while(m_bPress)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			m_iSwapeTime++;
		}
	}

	/// <summary>
	/// Stores the current offset under the active lobby type. Existing entries are always updated;
	/// a new entry is added for any type except Help_Child.
	/// </summary>
	void SaveHeight()
	{
		if( m_pListHeight.ContainsKey( UI_LobbyManager.GetNowLobbyType() ) )
		{
			m_pListHeight[UI_LobbyManager.GetNowLobbyType()] = m_pTransform_Item_Base.localPosition.y;
		}
		else
		{
			if( UI_LobbyManager.GetNowLobbyType() != ELobbyType.eLobbyType_Help_Child )
				m_pListHeight.Add(UI_LobbyManager.GetNowLobbyType(), m_pTransform_Item_Base.localPosition.y);
		}
	}

	/// <summary>
	/// Runs every frame while a reset is pending; DoDestroy's m_bDestroying guard turns the
	/// repeated starts into no-ops.
	/// </summary>
	void Update()
	{
		if( m_bResetContext ) DestroyContext();
	}
	
	/// <summary>
	/// Tears down all rows. It waits out a pending battleship request, hides the scrollbar, and
	/// tells each row to destroy itself. It then clears the list, lowers the reset flag and
	/// restores the saved offset for the next lobby type.
	/// </summary>
	IEnumerator DoDestroy()
	{
		if( !m_bDestroying )
		{
			m_bDestroying = true;

			while( m_bProcessNetwork )
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.02f));
			}

			// Scroll 다 없애기 
			m_pScrollBar.SetActive(false);

			int iTemp = 0;

			// Context 정리하기
			while( iTemp < m_pList.Count)
			{
				m_pList[iTemp].DestoryContext();

				// Rows below -fTotalHeight or whose bottom lies above fTotalHeight are outside the
				// visible band and go without delay. Visible rows wait m_fTime each, so they leave
				// one after another.
				if( m_pList[iTemp].transform.localPosition.y < -fTotalHeight || 
				    m_pList[iTemp].transform.localPosition.y - m_pList[iTemp].GetHeight() > fTotalHeight)
				{}
				else
				{
					yield return StartCoroutine(RUtil._WaitForSecound(m_fTime));
				}
				
				++iTemp;
			}
			
			m_pList.Clear();
			
			// Lowering the flag here releases the Load coroutines polling for it, so the list must
			// already be empty.
			m_bResetContext = false;

			// A lobby type shown before reopens at its remembered offset; others start at 0.
			if( m_pListHeight.ContainsKey(UI_LobbyManager.GetNextLobbyType()) )
			{
				SetScrollHeight( m_pListHeight[ UI_LobbyManager.GetNextLobbyType()] );
			}
			else
			{
				SetScrollHeight(0.0f);
			}

			// The friend counter belongs to the list being removed, so it is dropped too;
			// ShowFriendCount creates a fresh one when needed.
			if( m_pFriendCount != null )
			{
				m_pFriendCount.DestroyNow();
				m_pFriendCount = null;
			}

			m_bIsBattleShip = false;

			m_bDestroying = false;
		}
	}

	void SetScrollHeight(float fHeight)
	{
		Vector3 vNowPos = m_pTransform_Item_Base.localPosition;

		vNowPos.y = fHeight;

		m_pTransform_Item_Base.localPosition = vNowPos;
	}
	
	void DestroyContext()
	{
		StartCoroutine(DoDestroy());
	}

	/// <summary>
	/// Lays out all rows. Cell height comes from the first row plus 5 px (or 270 with base -187 in
	/// battleship mode), and row i is placed at fTotalHeight - fCellHeight*i + m_fBasePos.
	/// </summary>
	private void RefreshContext()
	{
		if( m_pList.Count > 0 )
		{
			if( m_bIsBattleShip )
			{
				fCellHeight = 270.0f;
				m_fBasePos = -187.0f;
			}
			else
			{
				// Example: a first row 122 high gives 127. With fTotalHeight 320 and base -20,
				// rows sit at y 300, 173, 46 and so on.
				fCellHeight = m_pList[0].GetHeight() + 5.0f; 
				m_fBasePos = -20.0f;
			}
		}

		// During the tutorial the battleship list is forced to offset 1320.
		if( InfoMyChar.m_iTutorialProcess != -1 && m_bIsBattleShip )
		{
			m_pTransform_Item_Base.localPosition = new Vector3(0.0f, 1320.0f, 0.0f);
		}
		
		for(int i=0;i<m_pList.Count;i++)
		{
			if( m_bIsBattleShip )
			{
				m_pList[i].SetPosY(fTotalHeight - fCellHeight * i + m_fBasePos);
			}
			else
			{
				m_pList[i].SetPosY(fTotalHeight - fCellHeight * i + m_fBasePos);
			}
		}
		
		// The scrollbar is shown only when the rows are taller than the full clip height (2 *
		// fTotalHeight); otherwise it is hidden and dragging stops.
		if( m_pList.Count * fCellHeight <= fTotalHeight * 2.0f)
		{
			m_pScrollBar.SetActive(false);
		}
		else
		{
			SetScrollBar();
			SyncScrollBar2List();
			m_pScrollBar.SetActive(true);
		}
	}
	
	/// <summary>
	/// Slides the rows to the centre one after another and resets the shared done counter first. In
	/// the tutorial it waits until the counter reaches the row count before clearing
	/// m_bIsWaitArrow. A list that fits is snapped to offset 0 and that offset is saved.
	/// </summary>
	IEnumerator CheckNextMenu()
	{
		InfoMyChar.Info_ContextListMoveCenterDone = 0;

		for(int i=0;i<m_pList.Count;i++)
		{
			// The delay is inserted only for rows whose MoveToCenter returns true.
			if( m_pList[i].MoveToCenter(false) )
			{
				yield return StartCoroutine(RUtil._WaitForSecound(m_fTime));
			}
		}

		if( !RUtil.GetTutorial() && InfoMyChar.m_iTutorialProcess != -1 )
		{
			while(InfoMyChar.Info_ContextListMoveCenterDone != m_pList.Count)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(m_fTime));
			}

			InfoMyChar.m_bIsWaitArrow = false;
		}

		if( m_pList.Count * fCellHeight <= fTotalHeight * 2.0f )
		{
			SetScrollHeight(0);

			SaveHeight();
		}
	}

	/// <summary>
	/// Lists the dungeons of one colony group. The type is iColony/1000 and the group is
	/// iColony/10. Example: 35 gives type 0 and group 3, i.e. entries 30 to 39.
	/// </summary>
	public IEnumerator LoadColonySelect(int iColony)
	{	
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;

			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}

			List<_TColony> tInfoColony_Data = new List<_TColony>();

			// Types 0 and 2 hide dungeons beyond the player's last unlocked one; other types list
			// the whole group.
			int iColonyType = iColony/1000;

			int iLastDungeon = 0;

			if( iColonyType == 0)
			{
				iLastDungeon = InfoMyChar.GetLastDungeon();
			}
			else if( iColonyType == 2)
			{
				iLastDungeon = InfoMyChar.GetLastOperationDungeon();
			}

			List<_TColony> tInfoColony = Info_GameManager.Instance.m_pColony_Manager.GetColonyDataList_Data( iColonyType );

			for (int i = 0; i < tInfoColony.Count; i++) 
			{
				if( tInfoColony[i].m_iColonyIndex/10 == iColony/10)
				{
					if( iColonyType == 0 || iColonyType == 2)
					{
						if( tInfoColony[i].m_iColonyIndex <= iLastDungeon)
						{
							tInfoColony_Data.Add( tInfoColony[i] );
						}
					}
					else
					{
						tInfoColony_Data.Add( tInfoColony[i] );
					}
				}
			}
			
			// Added in reverse so the highest listed dungeon ends up at row 0, at the top. Button
			// indices are 110000 plus the colony index.
			for (int i = tInfoColony_Data.Count-1; i >= 0; i--) 
			{
				CreateNewContext(tInfoColony_Data[i].GetColonyName(), 110000 + tInfoColony_Data[i].m_iColonyIndex, tInfoColony_Data[i].m_iColonyColor);
			}
			
			bLoadingMenu = false;

			if( m_iNextMenu == 1001 + iColony)
				m_iNextMenu = 0;
		}
		else
		{
			// Another load is running, so only the request code is recorded. CheckNextMenu below
			// still starts for the rows that exist.
			m_iNextMenu = 1001 + iColony;
		}

		StartCoroutine(CheckNextMenu());
    }
	
	/// <summary>
	/// Fills the colony title list for one colony type. In the tutorial only one entry is shown.
	/// Otherwise dungeon types show extras, progress and extras, and all other types show available
	/// special colonies wrapped by extras.
	/// </summary>
	public IEnumerator LoadColony(int iColonyType)
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			List<_TColony> tInfoColony = Info_GameManager.Instance.m_pColony_Manager.GetColonyDataList_Title( iColonyType );

			// Tutorial path: only the title for stage m_iTutorialStage - 1 is shown, marked new,
			// and only for stages 1 to 5.
			if( !RUtil.GetTutorial() && InfoMyChar.m_iTutorialProcess != -1 )
			{
				int iStage = InfoMyChar.m_iTutorialStage-1;

				if( iStage < 5 )
					CreateNewContext(tInfoColony[iStage].GetColonyName(), 110000 + tInfoColony[iStage].m_iColonyIndex, tInfoColony[iStage].m_iColonyColor, false, true);
			}
			else
			{
				// Dungeon types 0, 2, 5 and 6 show the frontier title first, then every earlier
				// title as cleared. Each type reads its own progress fields and subtracts its own
				// base (0, 2000, 5000, 6000) to get a title index.
				int iCount = tInfoColony.Count-1;
				
				// 던젼 list
				if( iColonyType == 0 ||
				    iColonyType == 2 ||
				    iColonyType == 5 ||
				    iColonyType == 6)
				{
					// 익스트라 던젼 넣기
					ExtraDungeonCreate(iColonyType, true);
					
					int iLastDungeon=0;
					int iLastCompleteDungeon=0;
					int iLastPlayDungeon=0;
					int iLastDungeonIndex=0;
					
					if( iColonyType == 0)
					{
						iLastDungeon = InfoMyChar.GetLastDungeon();
						iLastCompleteDungeon = InfoMyChar.Info_LastCompleteColony;
						iLastPlayDungeon = InfoMyChar.Info_LastPlayColony;
						iLastDungeonIndex = InfoMyChar.GetLastDungeon()/10 - 1;
					}
					else if( iColonyType == 2)
					{
						iLastDungeon = InfoMyChar.GetLastOperationDungeon();
						iLastCompleteDungeon = InfoMyChar.Info_LastCompleteOperationColony;
						iLastPlayDungeon = InfoMyChar.Info_LastPlayOperationColony;
						iLastDungeonIndex = (InfoMyChar.GetLastOperationDungeon()-2000)/10 - 1;
					}
					else if( iColonyType == 5)
					{
						iLastDungeon = InfoMyChar.GetLastDungeon2();
						iLastCompleteDungeon = InfoMyChar.Info_LastCompleteColony2;
						iLastPlayDungeon = InfoMyChar.Info_LastPlayColony2;
						iLastDungeonIndex = (InfoMyChar.GetLastDungeon2()-5000)/10 - 1;
					}
					else if( iColonyType == 6)
					{
						iLastDungeon = InfoMyChar.GetLastDungeon3();
						iLastCompleteDungeon = InfoMyChar.Info_LastCompleteColony3;
						iLastPlayDungeon = InfoMyChar.Info_LastPlayColony3;
						iLastDungeonIndex = (InfoMyChar.GetLastDungeon3()-6000)/10 - 1;
					}
						
					// Example: last operation dungeon 2045 gives (2045-2000)/10 - 1 = 3, so the
					// 4th title is the frontier unless the list is shorter.
					if( iLastDungeonIndex < iCount )
						iCount = iLastDungeonIndex;
					
					// The frontier is marked cleared when the last dungeon is also the last
					// completed one, plain when it was the last played, and new otherwise.
					if( iLastDungeon == iLastCompleteDungeon)
						CreateNewContext(tInfoColony[iCount].GetColonyName(), 110000 + tInfoColony[iCount].m_iColonyIndex, tInfoColony[iCount].m_iColonyColor, true, false);
					else if( iLastPlayDungeon == iLastDungeon )
						CreateNewContext(tInfoColony[iCount].GetColonyName(), 110000 + tInfoColony[iCount].m_iColonyIndex, tInfoColony[iCount].m_iColonyColor, false, false);
					else
						CreateNewContext(tInfoColony[iCount].GetColonyName(), 110000 + tInfoColony[iCount].m_iColonyIndex, tInfoColony[iCount].m_iColonyColor, false, true);
					
					// Earlier titles follow in descending order, all marked cleared.
					for(int i=iCount-1;i >=0; i--)
					{
						CreateNewContext(tInfoColony[i].GetColonyName(), 110000 + tInfoColony[i].m_iColonyIndex, tInfoColony[i].m_iColonyColor, true, false);
					}
					
					// 익스트라 던전 넣기
					ExtraDungeonCreate(iColonyType, false);
				}
				// 에피소드
				else
				{
					// 익스트라 던젼 넣기
					ExtraDungeonCreate(iColonyType, true);

					List<_TSpecialColony> pListSpecialColony = Info_GameManager.Instance.m_pColony_Manager.GetAvailableSpecialColonyList();
					
					// Rows follow the order of the special colony list, and each title matching an
					// available entry is added. Titles whose index /1000 equals 1000 are always
					// skipped.
					foreach( _TSpecialColony p_data in  pListSpecialColony)
					{
						if( p_data.IsAvailable() )
						{
							foreach( _TColony Colony_Info in tInfoColony)
							{
								if( Colony_Info.m_iColonyIndex/1000 == 1000)
								{}
								else if( Colony_Info.m_iColonyIndex == p_data.m_iColonyIndex )
								{
									bool bClear = false;
									bool bNew = false;
									
									bool bIsAllComplete = InfoMyChar.IsAllCompleteColony(Colony_Info.m_iColonyIndex);
									bool bIsHaveNew = InfoMyChar.IsHaveNewColony(Colony_Info.m_iColonyIndex);

									Debug.Log("bIsAllComplete : " + bIsAllComplete);
									Debug.Log("bIsHaveNew : " + bIsHaveNew);
									
									// Fully completed colonies are marked cleared; otherwise,
									// colonies with unplayed content are marked new.
									if( bIsAllComplete )
									{
										bClear = true;
										bNew = false;
									}
									else if( bIsHaveNew )
									{
										bClear = false;
										bNew = true;
									}
									
									CreateNewContext(Colony_Info.GetColonyName(), 110000 + Colony_Info.m_iColonyIndex, Colony_Info.m_iColonyColor, bClear, bNew);
								}
							}
						}
					}

					// 익스트라 던전 넣기
					ExtraDungeonCreate(iColonyType, false);
				}
			}
			
			bLoadingMenu = false;
			
			if( m_iNextMenu == 101 + iColonyType)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 101 + iColonyType;
		}
		
		StartCoroutine(CheckNextMenu());
	}

	/// <summary>
	/// Adds one row per menu string. GetSubStringCount supplies the count and the first string id,
	/// and consecutive ids are then walked. Ids whose string is the "Text Invalid (id)."
	/// placeholder are skipped without using up a slot.
	/// </summary>
	private void ProcessAndRequest(int iContextIndex, bool bTitleOnly = false)
	{
		int iTemp;

		int iCount = StringManager.GetSubStringCount(iContextIndex, out iTemp);
		
		int iCorrection = 0;

		for(int i=0;i<iCount;i++)
		{
			string szString = StringManager.GetGameString(iTemp+i+iCorrection);
			
			// Example: start 300001 with count 3, where 300002 is invalid, shows 300001, 300003
			// and 300004.
			if( string.Format("Text Invalid ({0}).", ((iTemp+i+iCorrection).ToString())).CompareTo(szString) == 0)
			{	
				i--;
				iCorrection++;
			}
			else
			{
				if( !bTitleOnly )
				{
					// Menu ids 310006 to 310010 and others below are filtered by player state,
					// platform or locale; a filtered id still uses up its slot.
					if( iTemp + i + iCorrection == 310006 )
					{
						Debug.Log( InfoMyChar.GetMaxFriend());
						if( InfoMyChar.GetMaxFriend() < 50 )
						{
							continue;
						}
					}
					else if( iTemp + i + iCorrection == 310010 ) // 쿠폰 교환
					{
						// The coupon entry shows when the menu flag and the false-coupon check
						// both hold, or when the true-coupon check holds.
						if( (!InfoMyChar.Info_IsShowCouponMenu || 
						     !InfoMyChar.GetCouponAvailable(false)) &&
						    !InfoMyChar.GetCouponAvailable(true)
						    )
						{
							continue;
						}
					}
					else if( iTemp + i + iCorrection == 310007 ) // FaceBook
					{
						// The social link entries disappear once their PlayerPrefs key exists.
						if( PlayerPrefs.HasKey("FaceBook") )
						{
							continue;
						}
					}
					else if( iTemp + i + iCorrection == 310008 ) // TWIT
					{
						if( PlayerPrefs.HasKey("Twitter") )
						{
							continue;
						}
					}
					else if( iTemp + i + iCorrection == 310009 ) // YouTube
					{
						if( PlayerPrefs.HasKey("YouTube") )
						{
							continue;
						}
					}
					else if( iTemp + i + iCorrection == 510001 )
					{
						// 카카오 이거나 대만이면 보여주기
						if( !DevelopInfo.m_bKakao &&
						    StringManager.m_iLocal != 2 )
						{
							// Shown only for the Kakao build or locale 2.
							continue;
						}
					}
					else if( iTemp + i + iCorrection == 612005 )
					{
						if( StringManager.m_iLocal == 2 )
						{
							continue;
						}
					}
					else if( iTemp + i + iCorrection == 410004 )
					{
						// Adds one extra row per available type-3 gacha event, titled from id
						// subtype*100 + 3000000, with the subtype as its colour and hence its
						// atlas.
						foreach(_TGachaEvent pData in Info.GetEventManager().m_listGachaEventList)
						{
							if( pData.m_iGachaType == 3 && pData.IsAvailable() )
							{
								InfoMyChar.Info_SpecialGachaEvent = pData.m_iEventSubType;

								this.CreateNewContextAlignCenter(StringManager.GetGameString(InfoMyChar.Info_SpecialGachaEvent * 100 + 3000000), 410004, InfoMyChar.Info_SpecialGachaEvent, false, false);
							}
						}

						// iCorrection is raised before the switch below, so the 410004 string
						// itself is added under button index 410005 unless it is a single space,
						// and the next step continues at 410006.
						++iCorrection;
					}
					else if( iTemp + i + iCorrection == 410003 ) // 티켓 
					{
						if( !InfoMyChar.Info_Ticket_Enable || 
						    !InfoMyChar.GetTicketAvailable() )
						{
							continue;
						}
					}
					else if( iTemp + i + iCorrection == 610004 )
					{
						if( DevelopInfo.m_bKakao )
						{
							continue;
						}
					}
					else if( iTemp + i + iCorrection == 610011 )
					{
						if( DevelopInfo.m_bKakao )
						{
							continue;
						}
					}

					// A single-space string produces no row.
					if( szString != " " )
					{
						switch(iTemp + i + iCorrection)
						{
							// On Kakao, 510001 uses string 1610060 and passes its own id as
							// colour, which picks the Lobby_04_2 atlas; otherwise it uses colour 3
							// like the default.
							case 510001:
							{
								if( DevelopInfo.m_bKakao )
								{
									CreateNewContextAlignCenter(StringManager.GetGameString(1610060), iTemp + i + iCorrection, iTemp + i + iCorrection, false, false);
								}
								else
								{
									CreateNewContextAlignCenter(szString, iTemp + i + iCorrection, 3);
								}
							}
							break;
							// Passing the id as colour puts 410002 on the Lobby_04_2 atlas.
							case 410002:						
							{
								CreateNewContextAlignCenter(szString, iTemp + i + iCorrection, iTemp + i + iCorrection);
							}
								break;
							default:
							{
								CreateNewContextAlignCenter(szString, iTemp + i + iCorrection, 3);
							}
							break;
						}	
					}
				}
				else
				{
					// Title-only mode shows every valid id unfiltered, using the title variant of
					// each string.
					CreateNewContextAlignCenter(StringManager.GetGameStringTitle(iTemp + i + iCorrection), iTemp + i + iCorrection, 3);
				}
			}
		}
	}
	
	/// <summary>
	/// Loads menu 200001. Power-up data is reset here even when this load was only recorded in
	/// m_iNextMenu.
	/// </summary>
	public IEnumerator LoadRobot()
    {
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			ProcessAndRequest(200001);

			bLoadingMenu = false;
			if( m_iNextMenu == 2)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 2;
		}
		
		Lobby_Inventory_PowerUp.ResetData(true);

		StartCoroutine(CheckNextMenu());
    }
	
	/// <summary>
	/// Builds the seven battleship rows, 211007 at the top down to 211001.
	/// </summary>
	public IEnumerator LoadBattleShipList()
    {		
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
						
			// The mode is set before any row exists so RefreshContext uses the 270-unit cell from
			// the first row on. DoDestroy clears it again.
			m_bIsBattleShip = true;

			for(int i=6;i>=0;i--)
			{
				CreateNewContextBattleShip(211001 + i);
			}
			
			bLoadingMenu = false;
			if( m_iNextMenu == 2)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 2;
		}
		
		StartCoroutine(CheckNextMenu());
    }
	
	
	public IEnumerator LoadShop()
    {
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			ProcessAndRequest(300001);
			
			bLoadingMenu = false;
			if( m_iNextMenu == 3)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 3;
		}
		
		StartCoroutine(CheckNextMenu());
    }
	
	public IEnumerator LoadProduct()
    {
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			ProcessAndRequest(400001);

			bLoadingMenu = false;
			if( m_iNextMenu == 4)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 4;
		}
		
		StartCoroutine(CheckNextMenu());
    }
	
	public IEnumerator LoadFriends()
    {
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			ProcessAndRequest(500001);

			bLoadingMenu = false;
			if( m_iNextMenu == 5)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 5;
		}
		
		StartCoroutine(CheckNextMenu());
    }

	/// <summary>
	/// Requests the same menu, 700001, and the same code, 7, as LoadBattle.
	/// </summary>
	public IEnumerator LoadBattleMenu()
    {
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			ProcessAndRequest(700001);

			bLoadingMenu = false;
			if( m_iNextMenu == 7)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 7;
		}
		
		StartCoroutine(CheckNextMenu());
    }

	/// <summary>
	/// Loads any menu by its first string id; the request code is the id divided by 1000, e.g.
	/// 610008 gives 610.
	/// </summary>
	public IEnumerator LoadByLanguagePackIndex(int iIndex)
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			ProcessAndRequest(iIndex);

			bLoadingMenu = false;

			if( m_iNextMenu == iIndex/1000)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = iIndex/1000;
		}
		
		StartCoroutine(CheckNextMenu());
	}
	
	public void RefreshFriendList()
	{
		StartCoroutine(_RefreshFriendList());
	}
	
	/// <summary>
	/// Rebuilds the friend list in place. Unlike the loaders, it does not check or defer on
	/// bLoadingMenu and does not start CheckNextMenu; each friend row is moved to the centre as it
	/// is created.
	/// </summary>
	private IEnumerator _RefreshFriendList()
	{
		bLoadingMenu = true;

		this.ResetContext();
		
		while(m_bResetContext)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
		}

		// Friend rows here always use button indices 511000 + i.
		int iTempIndex = 511000;

		InfoMyChar.DeletePlayPlayerList();
		
		// 플레이어 플레이어 불러오기
		
		for(int i=0;i<InfoMyChar.GetFriendCount();i++)
		{
			_TFriendList tFriendData;
			InfoMyChar.GetFriendData(i, out tFriendData);

			CreateNewContextFriend( iTempIndex + i, tFriendData, m_pLobbyManager.GetAtlas("Lobby_04"), true, false);
		}
		
		InfoMyChar.SaveFriendList();
		
		this.ShowFriendCount();

		// After the rebuild the previous offset is clamped into the new scroll range, which
		// matters when friends were removed.
		float fTotal = m_pList.Count * fCellHeight - m_pPanel.baseClipRegion.w - m_fBasePos;

		if( fTotal > 0.0f )
		{
			if( m_pTransform_Item_Base.localPosition.y < 0.0f ) 
				m_pTransform_Item_Base.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			else if( m_pTransform_Item_Base.localPosition.y > fTotal)
				m_pTransform_Item_Base.localPosition = new Vector3(0.0f, fTotal, 0.0f);
		}

		bLoadingMenu = false;
	}
	
	/// <summary>
	/// Lists friends with button indices chosen by the next lobby type: 511000 for the friend list,
	/// 712000 and 711000 for the battle friend screens, 514000 for sending mail, and 118000
	/// otherwise.
	/// </summary>
	public IEnumerator LoadFriendList(bool bLoadPlayPlayer, bool bFriendPointShow)
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;

			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			int iTempIndex = 118000;

			if(  UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_Friend_List )
				iTempIndex = 511000;
			else if( UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_Battle_Friend )
				iTempIndex = 712000;
			else if( UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_Battle_Friend_Select)
				iTempIndex = 711000;
			else if( UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_Send_Mail)
				iTempIndex = 514000;
			

			// 플레이어 플레이어 불러오기 
			
			InfoMyChar.DeletePlayPlayerList();

			if( bLoadPlayPlayer )
			{
				// With fewer than 8 recently played players cached, the list is fetched first
				// under a loading indicator, polling m_bOK every 0.01 s until the network manager
				// reports completion.
				if( InfoMyChar.Info_PlayPlayerList.Count < 8 )
				{
					GameManager.Instance.ShowLoadingCicle(0.0F,0.0F,0.0F,true);
					
					GameManager.Instance.m_pNetworkManager.SendWork(
						GameManager.Instance.m_pPacketParser.Send_PlayUserList());
					
					while (!GameManager.Instance.m_pNetworkManager.m_bOK)
					{
						yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
					}
					
					GameManager.Instance.HideLoadingCicle(false);
				}
				
				InfoMyChar.AddPlayPlayerList();
			}
			
			for(int i=0;i<InfoMyChar.GetFriendCount();i++)
			{
				_TFriendList tFriendData;
				InfoMyChar.GetFriendData(i, out tFriendData);

				CreateNewContextFriend( iTempIndex + i, tFriendData, m_pLobbyManager.GetAtlas("Lobby_04"), false, bFriendPointShow);
			}
			
			// The friend counter is not shown in friend-point mode.
			if( !bFriendPointShow )
				this.ShowFriendCount();
			
			bLoadingMenu = false;

			if( m_iNextMenu == 6)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 6;
		}
		
		StartCoroutine(CheckNextMenu());
	}

	public IEnumerator LoadSearchBox()
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}

			CreateNewContextSearch(512001, InfoMyChar.Info_UID);

			bLoadingMenu = false;
			if( m_iNextMenu == 6)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 6;
		}
		
		StartCoroutine(CheckNextMenu());
	}

	public IEnumerator LoadMailList()
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;

			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}

			// An empty mailbox gets a single alert row at 513000; otherwise mail i gets 513000 +
			// i.
			if( InfoMyChar.GetMailCount() == 0)
				CreateNewContextAlert(513000);
			else
			{
				for(int i=0;i<InfoMyChar.GetMailCount();i++)
				{
					CreateNewContextMail(513000+i, InfoMyChar.GetMailData(i), m_pLobbyManager.GetAtlas("Lobby_04"));
				}
			}

			bLoadingMenu = false;
			if( m_iNextMenu == 5)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 5;
		}
		
		StartCoroutine(CheckNextMenu());
	}
	
	public IEnumerator LoadShowMail()
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			CreateNewContextShowMail();
			
			bLoadingMenu = false;
			if( m_iNextMenu == 5)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 5;
		}		
		StartCoroutine(CheckNextMenu());
	}
	
	public IEnumerator LoadShowFriendReception()
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			CreateNewContextShowFriendReception();
			
			bLoadingMenu = false;
			if( m_iNextMenu == 5)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 5;
		}		
		StartCoroutine(CheckNextMenu());
	}
	
	public IEnumerator LoadETC()
	{
		Debug.Log( m_pLobbyManager.GetContextIndex() );
		
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			ProcessAndRequest(600001);

			bLoadingMenu = false;
			if( m_iNextMenu == 6)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 6;
		}
		
		StartCoroutine(CheckNextMenu());
	}

	public IEnumerator LoadBattle()
	{
		Debug.Log( m_pLobbyManager.GetContextIndex() );
		
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			ProcessAndRequest(700001);

			bLoadingMenu = false;
			if( m_iNextMenu == 7)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 7;
		}
		
		StartCoroutine(CheckNextMenu());
	}

	public IEnumerator LoadGemMarket()
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			// Six gem packs of 1, 6, 12, 30, 60 and 85 with buttons 320001 to 320006. Store 1
			// reads the price strings through the two-argument overload.
			if( DevelopInfo.m_iStoreSelect == 1)
			{
				CreateNewContextGem(320001, 1, StringManager.GetGameString(820006, 0), 0);
				CreateNewContextGem(320002, 6, StringManager.GetGameString(820007, 0), 0);
				CreateNewContextGem(320003, 12, StringManager.GetGameString(820008, 0), 0);
				CreateNewContextGem(320004, 30, StringManager.GetGameString(820009, 0), 0);
				CreateNewContextGem(320005, 60, StringManager.GetGameString(820010, 0), 0);
				CreateNewContextGem(320006, 85, StringManager.GetGameString(820011, 0), 0);
			}
			else
			{
				CreateNewContextGem(320001, 1, StringManager.GetGameString(820006), 0);
				CreateNewContextGem(320002, 6, StringManager.GetGameString(820007), 0);
				CreateNewContextGem(320003, 12, StringManager.GetGameString(820008), 0);
				CreateNewContextGem(320004, 30, StringManager.GetGameString(820009), 0);
				CreateNewContextGem(320005, 60, StringManager.GetGameString(820010), 0);
				CreateNewContextGem(320006, 85, StringManager.GetGameString(820011), 0);
			}

			bLoadingMenu = false;
			if( m_iNextMenu == 6)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 6;
		}
		
		StartCoroutine(CheckNextMenu());
	}
	
	/// <summary>
	/// Six rows of types 1 and 2 with counts 7, 30 and 90, each with a value formatted through
	/// string 365.
	/// </summary>
	public IEnumerator LoadVipMarket()
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			CreateNewContextGem(330001, 7, string.Format(StringManager.GetGameString(365), 10), 1);
			CreateNewContextGem(330002, 30,string.Format(StringManager.GetGameString(365), 35), 1);
			CreateNewContextGem(330003, 90,string.Format(StringManager.GetGameString(365), 70), 1);
			CreateNewContextGem(330004, 7, string.Format(StringManager.GetGameString(365), 7), 2);
			CreateNewContextGem(330005, 30,string.Format(StringManager.GetGameString(365), 25), 2);
			CreateNewContextGem(330006, 90,string.Format(StringManager.GetGameString(365), 55), 2);

			bLoadingMenu = false;
			if( m_iNextMenu == 6)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 6;
		}
		
		StartCoroutine(CheckNextMenu());
	}
	
	public IEnumerator LoadHelpParent()
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			ProcessAndRequest(610008);
			
			bLoadingMenu = false;
			if( m_iNextMenu == 6)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 6;
		}
		
		StartCoroutine(CheckNextMenu());
	}
	
	public IEnumerator LoadHelpChild()
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}

			// Help child pages list the titles of the menu identified by the current context
			// index.
			int iContextIndex = m_pLobbyManager.GetContextIndex();

			ProcessAndRequest(iContextIndex, true);

			bLoadingMenu = false;
			if( m_iNextMenu == 6)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 6;
		}
		
		StartCoroutine(CheckNextMenu());
	}
	
	public IEnumerator LoadInformation()
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			ProcessAndRequest(610002);
			
			bLoadingMenu = false;
			if( m_iNextMenu == 6)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 6;
		}
		
		StartCoroutine(CheckNextMenu());
	}
	
	public IEnumerator LoadAchievement()
	{
		if( !bLoadingMenu )
		{
			bLoadingMenu = true;
			
			this.ResetContext();
			
			while(m_bResetContext)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}

			Dictionary<int, Achieve_Manager._TAchieveData> mapAchieve = GameManager.Instance.m_pAchieve_Manager.GetAchieveMap();

			// Groups achievements by sub-index 0 to 13, each group in dictionary order.
			// Achievements with another sub-index are never listed. Rows use title 4000000 + index
			// and button 615000 + index.
			for(int i=0;i<14;i++)
			{
				foreach(Achieve_Manager._TAchieveData tData in mapAchieve.Values)
				{
					if( i != tData.m_iComp_Con_SubIndex )
					{}
					else
					{
						if( GameManager.Instance.m_pAchieve_Manager.GetIsShowAcievement(tData) )
						{
							CreateNewContextAlignCenter(StringManager.GetGameString(4000000 + tData.m_iIndex), 615000 + tData.m_iIndex, 5);
						}
					}
				}
			}

			bLoadingMenu = false;
			if( m_iNextMenu == 2)
				m_iNextMenu = 0;
		}
		else
		{
			m_iNextMenu = 2;
		}
		
		StartCoroutine(CheckNextMenu());
	}

	/// <summary>
	/// Creates the friend counter at (310, -318, -5) under this object on first use, then refreshes
	/// its current and maximum counts on every call.
	/// </summary>
	public void ShowFriendCount()
	{
		if( m_pFriendCount == null )
		{
			GameObject resobj = Resources.Load("Prefeb/Lobby/Lobby_FriendCount") as GameObject;
			GameObject newContext = UnityEngine.Object.Instantiate(resobj) as GameObject;
			newContext.transform.parent = this.transform;
			newContext.transform.localScale = Vector3.one;
			newContext.transform.localPosition = new Vector3(310.0f, -318.0f, -5.0f);
			
			m_pFriendCount = newContext.GetComponent<Lobby_FriendCount>();            
		}
		
		m_pFriendCount.ShowCount(InfoMyChar.GetFriendCount(), InfoMyChar.GetMaxFriend());
	}
	
	public bool GetisSortWndOpen()
	{
		if(DevelopInfo.m_bPacketLogShow ) Debug.Log("GetisSortWndOpen");
		return m_pSortOptionWnd.GetIsOpen();
	}
	
	/// <summary>
	/// Toggles the sort window; while it is open, OnClick and OnPress ignore input.
	/// </summary>
	public void OptionPopup()
	{
		if(DevelopInfo.m_bPacketLogShow ) Debug.Log("OptionPopup");
		if(!m_pSortOptionWnd.GetIsOpen())
			m_pSortOptionWnd.Show();
		else
			m_pSortOptionWnd.Close();
	}

	/// <summary>
	/// Adds extra dungeon rows for a colony type at the top (bIsTop true) or the bottom of the
	/// list. Entries come from the type-7 title list, in that order, and only those present in the
	/// extra colony map.
	/// </summary>
	void ExtraDungeonCreate(int iColonyType, bool bIsTop)
	{
		List<_TColony> tInfoColony = Info_GameManager.Instance.m_pColony_Manager.GetColonyDataList_Title( 7 );

		Dictionary<int, _TExtraColony> pExtraColonyList = Info_GameManager.Instance.m_pColony_Manager.GetExtraColonyList();


		foreach(_TColony Colony_Info in tInfoColony)
		{
			// Skipped when the extra belongs to another colony type or to the other end of the
			// list.
			if( pExtraColonyList.ContainsKey(Colony_Info.m_iColonyIndex))
			{
				// 컬러니 타입이 다른 경우
				{
					_TExtraColony extra_data = pExtraColonyList[Colony_Info.m_iColonyIndex];

					if( extra_data.m_iColonyType != iColonyType)
					{
						continue;
					}

				}

				// 이어지는 던젼의 위치가 다른 경우
				{
					_TExtraColony extra_data = pExtraColonyList[Colony_Info.m_iColonyIndex];
					
					if( extra_data.m_bIsTop != bIsTop)
					{
						continue;
					}
				}
				
				// Extra type 1 is built only for paid builds and type 2 only for free builds; type
				// 0 and unknown types pass.
				switch( pExtraColonyList[Colony_Info.m_iColonyIndex].m_iExtraType )
				{
				case 0: // 모든 사람들한테 빌드되는 던젼
					{}
					break;
				case 1: // 유료 버전에만 빌드되는 던젼
					{
						if( !DevelopInfo.m_bPayedBuild ) continue;
					}
					break;
				case 2: // 무료 버전에만 빌드되는 던젼
					{
						if( DevelopInfo.m_bPayedBuild ) continue;
					}
					break;
				}
				
				// 익스트라 던젼 락 체크
				switch( pExtraColonyList[Colony_Info.m_iColonyIndex].m_iExtraCon )
				{
				// Condition 0 hides the extra until the player's level reaches its value.
				case 0: // 레벨 체크
					{
						if( pExtraColonyList[Colony_Info.m_iColonyIndex].m_iExtraCon_Val > InfoMyChar.Info_iLevel )
							continue;
					}
					break;
				}
				
				// 조건에 맞는 익스트라 던전 표시하기
				
				bool bClear = false;
				bool bNew = false;
				
				bool bIsAllComplete = InfoMyChar.IsAllCompleteColony(Colony_Info.m_iColonyIndex);
				bool bIsHaveNew = InfoMyChar.IsHaveNewColony(Colony_Info.m_iColonyIndex);
				
				// Non-looping extras disappear once fully completed; looping ones stay and are
				// marked cleared.
				if( !pExtraColonyList[Colony_Info.m_iColonyIndex].m_bLoop && bIsAllComplete)
					continue;
				
				if( bIsAllComplete )
				{
					bClear = true;
					bNew = false;
				}
				else if( bIsHaveNew )
				{
					bClear = false;
					bNew = true;
				}
				
				CreateNewContext(Colony_Info.GetColonyName(), 110000 + Colony_Info.m_iColonyIndex, Colony_Info.m_iColonyColor, bClear, bNew);
			}
		}
	}
}

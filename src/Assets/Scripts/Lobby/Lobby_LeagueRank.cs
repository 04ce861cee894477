/*
 * Builds and runs the league ranking screen. OpenScene sets up the UI references once. A coroutine
 * then fetches the player's info and, when needed, the ranking list, and lays out one instantiated
 * row per ranker under a scrolling base transform. The base's local y is the only scroll state: it
 * is kept between m_fList_Item_Start_Y and m_fList_Item_End_Y and copied into m_fScrollingPos,
 * which SyncScrollBar2List turns into the scrollbar thumb position. Rows report presses through
 * OnChildPress, which drives a per-frame drag loop, a long press that opens robot info, and a
 * decaying slide after a fling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lobby_LeagueRank : MonoBehaviour 
{
    /// <summary>
    /// Guards Initialize so the UI lookups and the atlas coroutine run only once, even if OpenScene
    /// is called again.
    /// </summary>
    private bool						m_bInit		= false;
	//	UI
	private GameObject					m_pGameObject_List_Item;
	private Transform					m_pTransform_Base;
	private UIPanel						m_pPanel_League_UI;
	private UIPanel						m_pPanel_Rank_List;
	private Transform					m_pTransform_Rank_List_Base;
	private UISprite					m_pSprite_Scrollbar_Front;
	private UISprite					m_pSprite_Scrollbar_Back;

	private UISprite					m_pSprite_List_Background;

	private UISprite					m_pSprite_My_Info_Background;
	private UISprite					m_pSprite_My_Tier;
	private UILabel						m_pLabel_My_LeaguePoint;
	private UILabel						m_pLabel_My_Ranking;

	private UILabel						m_pLabel_My_LeaguePoint_T;
	private UILabel						m_pLabel_My_Ranking_T;


	/// <summary>
	/// Rows keyed by their zero-based position in the ranking list; CloseScene walks this map to
	/// destroy each row.
	/// </summary>
	private Dictionary<int, Lobby_LeagueRank_Item> m_mapLeagueRank_Item = new Dictionary<int, Lobby_LeagueRank_Item>();

	/// <summary>
	/// Vertical spacing between rows in list units; row i sits at y = -132 * i under the list base.
	/// </summary>
	private float						m_fList_Offset			=	132;
	/// <summary>
	/// Scroll limits for the list base's local y: Start shows the first row at the top of the clip,
	/// and End shows the last row at the bottom.
	/// </summary>
	private float						m_fList_Item_Start_Y	=	0;
	private float						m_fList_Item_End_Y		=	0;
	/// <summary>
	/// Content height beyond the visible clip (rows * 132 minus clip height), used as the scroll
	/// range when placing the scrollbar thumb.
	/// </summary>
	private float						m_fList_Total_Height	=	0;
	
	private float						m_fScrollBarFrontSize;
	private float						m_fScrollBarFrontSizeMax;
	private float						m_fScrollBarFrontSizeMin;
	
	private float						m_fScrollBarHeight;
	
	/// <summary>
	/// Current list base y, copied after every move so the scrollbar can follow it.
	/// </summary>
	private float						m_fScrollingPos;
	
	private float						m_fBasePos;
	
	private float						fTotalHeight;

    private UI_LobbyManager				m_pLobbyManager;
    

    /// <summary>
    /// True while a row is held; _CheckDrag loops on it, and CheckSliding stops when it turns true
    /// again.
    /// </summary>
    private bool						m_bPressed			= false;
	private Vector3						m_vPos1;
	private Vector3						m_vPos2;
	/// <summary>
	/// Pointer y movement over the last frame; the drag loop sets it, and CheckSliding keeps
	/// applying and decaying it for inertia.
	/// </summary>
	private float						m_fSwapeRate;
	private float						fCellHeight			= 132f;

    void Initialize()
    {
        if (m_bInit == true)
            return;
        m_bInit = true;

        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

		m_pGameObject_List_Item				= Resources.Load("Prefeb/Lobby/LeagueRank_Item") as GameObject;

		m_pTransform_Base					= this.transform.Find("Base");
		
		m_pPanel_League_UI					=	m_pTransform_Base.Find("Panel_League_UI").GetComponent<UIPanel>();
		m_pPanel_Rank_List					=	m_pTransform_Base.Find("Panel_Rank_List").GetComponent<UIPanel>();
		m_pTransform_Rank_List_Base			=	m_pPanel_Rank_List.transform.Find("Rank_List_Base");
		
		m_pSprite_Scrollbar_Front			=	m_pPanel_League_UI.transform.Find("List_UI_Base/Scrollbar_Base/Sprite_ScrollBar_Front").GetComponent<UISprite>();
		m_pSprite_Scrollbar_Back			=	m_pPanel_League_UI.transform.Find("List_UI_Base/Scrollbar_Base/Sprite_ScrollBar_Back").GetComponent<UISprite>();


		m_pLabel_My_LeaguePoint				=	m_pPanel_League_UI.transform.Find("My_Rank_Base/Label_My_LeaguePoint").GetComponent<UILabel>();
		m_pLabel_My_Ranking					=	m_pPanel_League_UI.transform.Find("My_Rank_Base/Label_My_Ranking").GetComponent<UILabel>();
		m_pLabel_My_LeaguePoint_T			=	m_pPanel_League_UI.transform.Find("My_Rank_Base/Label_My_LeaguePoint_T").GetComponent<UILabel>();
		m_pLabel_My_Ranking_T				=	m_pPanel_League_UI.transform.Find("My_Rank_Base/Label_My_Ranking_T").GetComponent<UILabel>();

		m_pSprite_My_Info_Background		=	m_pPanel_League_UI.transform.Find("My_Rank_Base/Sprite_My_Info_Background").GetComponent<UISprite>();
		m_pSprite_My_Tier					=	m_pPanel_League_UI.transform.Find("My_Rank_Base/Sprite_My_Tier").GetComponent<UISprite>();

		m_pSprite_List_Background			=	m_pPanel_League_UI.transform.Find("List_UI_Base/Sprite_List_Background").GetComponent<UISprite>(); 

		// The scrollbar starts hidden; SyncScrollBar2List does nothing while the front sprite's
		// alpha is zero, and _DataInitialize only shows it for more than four rows.
		m_pSprite_Scrollbar_Front.alpha		= 	0;
		m_pSprite_Scrollbar_Back.alpha		=	0;

        RUtil.GetLobbyManager(this.transform.parent, out m_pLobbyManager);

		StartCoroutine(_LoadResource());
    }

	IEnumerator _LoadResource()
	{
		UIAtlas	pAtlas	=	null;
		
		// Polls every 0.01 s until the asset bundle manager can supply the league atlas; there is
		// no timeout.
		while(GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_League_UI", out pAtlas) == false)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		m_pSprite_List_Background.atlas								=	pAtlas;
		m_pSprite_My_Tier.atlas										=	pAtlas;
		m_pSprite_My_Info_Background.atlas							=	pAtlas;
		
		m_pSprite_My_Tier.MakePixelPerfect();
		m_pSprite_My_Tier.transform.localScale						=	m_pSprite_My_Tier.transform.localScale * 0.65f;
	}

    void DataInitialize()
    {
        Initialize();
        StartCoroutine(_DataInitialize());
    }

    public void OpenScene()
    {
        DataInitialize();
    }

    public void CloseScene()
    {
		m_pLobbyManager.ShowRoboInfo(0, false);
		
		m_pPanel_League_UI.alpha				= 0.0f;
		m_pPanel_Rank_List.alpha				= 0.0f;
		
		foreach(Lobby_LeagueRank_Item pItem in m_mapLeagueRank_Item.Values)
		{
			pItem.DestroyItem();
		}
		
		// Rows are destroyed first, then this screen's object is destroyed immediately, so nothing
		// may use this component after the call.
		DestroyImmediate(gameObject);
    }

	IEnumerator _DataInitialize()
	{
		yield return StartCoroutine( GameManager.Instance.m_pBattleMenuManager._GetMyInfo() );
		if(GameManager.Instance.m_pBattleMenuManager.m_iErrorCode == 0)
		{
			// The ranking list is fetched again only when the player's ranking number is under 100
			// or the manager's refresh check allows it; otherwise the list already held in
			// InfoMyChar is reused.
			if(InfoMyChar.Info_iLeagueRanking < 100 || GameManager.Instance.m_pBattleMenuManager.CheckLeagueRankingGetTime())
			{
				yield return StartCoroutine( GameManager.Instance.m_pBattleMenuManager._GetRanking() );
			}
		}

		// The error code is checked again so that a failed ranking fetch also leads to the
		// back-out branch below.
		if(GameManager.Instance.m_pBattleMenuManager.m_iErrorCode == 0)
		{
			// fGap puts the first row's centre half a row below the top of the clip; with a
			// 500-high clip, fGap = 250 - 66 = 184.
			float	fGap						= m_pPanel_Rank_List.baseClipRegion.w / 2f - m_fList_Offset/2f;
			m_fList_Item_Start_Y				= fGap 
				+ m_pPanel_Rank_List.baseClipRegion.y;
			
			// Example: 10 rows in a 500-high clip give 1320 - 500 = 820, so End = Start + 820.
			m_fList_Total_Height				= m_fList_Offset * InfoMyChar.Info_LeagueRankingList.Count - m_pPanel_Rank_List.baseClipRegion.w;
			
			m_fList_Item_End_Y					= fGap + m_fList_Total_Height + m_pPanel_Rank_List.baseClipRegion.y;
			
			// When all rows fit, the range would be negative; clamping End to Start leaves the
			// list unscrollable.
			if(m_fList_Item_Start_Y > m_fList_Item_End_Y)
			{
				m_fList_Item_End_Y		= m_fList_Item_Start_Y;
			}



			Vector3	vTemp						= m_pTransform_Rank_List_Base.localPosition;
			vTemp.y								= m_fList_Item_Start_Y;
			m_pTransform_Rank_List_Base.localPosition	= vTemp;
			
			int	iCount							= 0;
			foreach(_TLeagueRanker tData in InfoMyChar.Info_LeagueRankingList)	
			{
				GameObject	pObj				= Instantiate(m_pGameObject_List_Item) as GameObject;
				pObj.transform.parent			= m_pTransform_Rank_List_Base;
				// Rows stack downward from the base in list order, matching the dictionary key
				// iCount.
				pObj.transform.localPosition	= new Vector3(0, -(m_fList_Offset * iCount), 0);
				pObj.transform.localScale		= Vector3.one;
				
				Lobby_LeagueRank_Item pItem		= pObj.GetComponent<Lobby_LeagueRank_Item>();
				pItem.SetData(tData, this);
				m_mapLeagueRank_Item.Add(iCount, pItem);
				iCount++;
			}

			m_pLabel_My_LeaguePoint.text		= string.Format(StringManager.GetGameString(902), InfoMyChar.Info_iLeaguePoint) ;
			string	strRank						= System.Convert.ToString(InfoMyChar.Info_iLeagueRanking);
			// A player with no league points shows "-" instead of a ranking number.
			if(InfoMyChar.Info_iLeaguePoint <= 0)
			{
				strRank							= "-";
			}
			m_pLabel_My_Ranking.text			= strRank;
			m_pLabel_My_LeaguePoint_T.text		= StringManager.GetGameString(915);
			m_pLabel_My_Ranking_T.text			= StringManager.GetGameString(914);

			int iTier							=	InfoMyChar.Info_iLeagueTier;
			// Tier 0 has no sprite of its own; it reuses the Tier_05 sprite tinted black.
			if(iTier == 0)
			{
				iTier							=	5;
				m_pSprite_My_Tier.color			=	Color.black;
			}
			m_pSprite_My_Tier.spriteName		=	string.Format("Tier_0{0}", iTier);
			m_pSprite_My_Tier.MakePixelPerfect();
			m_pSprite_My_Tier.transform.localScale						=	m_pSprite_My_Tier.transform.localScale * 0.65f;
			
			if(m_mapLeagueRank_Item.Count > 4)
			{
				fTotalHeight					= m_pPanel_Rank_List.baseClipRegion.w * 0.5f;
				
				m_fScrollBarFrontSizeMax		= 0.8f;
				m_fScrollBarFrontSizeMin		= 0.2f;
				
				// Thumb sizing reads the back sprite's local scale y, not its pixel height.
				m_fScrollBarHeight				= m_pSprite_Scrollbar_Back.transform.localScale.y;
				
				m_pSprite_Scrollbar_Front.alpha	= 1.0f;
				m_pSprite_Scrollbar_Back.alpha	= 1.0f;
				
				// SetScrollBar reads m_fScrollBarHeight and the min/max fractions, so it must run
				// after the assignments above.
				SetScrollBar();
				
				m_fScrollingPos					= m_pTransform_Rank_List_Base.localPosition.y;
				
				SyncScrollBar2List();

			}
				
			m_pPanel_League_UI.alpha				= 1.0f;
			m_pPanel_Rank_List.alpha				= 1.0f;

			GameManager.Instance.m_pBattleMenuManager.CheckLeagueTierChange();
		}
		else
		{
			// On any server error the screen backs out through the lobby manager and shows the
			// battle message.
			UI_LobbyManager pUI_LobbyManager = null;
			RUtil.GetLobbyManager(this.transform.parent, out pUI_LobbyManager);
			pUI_LobbyManager.OnBackButtonClick();
			GameManager.Instance.m_pBattleMenuManager.OpenBattleMessage(0);			
		}
	}
	

	public void OnChildPress(string strObjectName, bool bPressed, _TInventoryRobot tRobot)
	{
		// Only a change of press state acts, so repeated press events don't start extra drag
		// loops.
		if(m_bPressed != bPressed)
		{
			m_bPressed			= bPressed;
			if(m_bPressed)	
			StartCoroutine(_CheckDrag(tRobot));
		}
	}

	IEnumerator _CheckDrag(_TInventoryRobot tRobot)
	{
		bool	bMoving				= false;
		
		m_fSwapeRate				= 0.0f;
		float	fDt					= 0.0f;
		
		while(m_bPressed)
		{
			// Samples the pointer before and after one frame; the y difference is both this
			// frame's scroll step and the fling speed that CheckSliding later uses.
			m_vPos1					= UI_LobbyManager.GetMousePositionToLocal();
			yield return new WaitForEndOfFrame();
			fDt						+= Time.deltaTime;
			m_vPos2					= UI_LobbyManager.GetMousePositionToLocal();
			m_fSwapeRate			= (m_vPos2.y - m_vPos1.y);
			
			Vector3	vTemp			= m_pTransform_Rank_List_Base.localPosition;
			
			vTemp.y					+= m_fSwapeRate;
			
			// Moving more than 10 units in one frame turns the press into a drag, which also
			// cancels the long-press check below.
			if(Mathf.Abs(m_fSwapeRate) > 10)
			{
				bMoving				= true;
			}
			
			if(vTemp.y < m_fList_Item_Start_Y)
			{
				vTemp.y				= m_fList_Item_Start_Y;
			}
			if(vTemp.y > m_fList_Item_End_Y)
			{
				vTemp.y				= m_fList_Item_End_Y;
			}
			m_fScrollingPos			= vTemp.y;
			
			m_pTransform_Rank_List_Base.localPosition		= vTemp;
			
			SyncScrollBar2List();
			
			// A hold longer than 0.5 s without dragging counts as a long press: it ends the loop
			// and opens the pressed row's robot info.
			if(bMoving == false && fDt > 0.5f)
			{
				m_bPressed			= false;
				GameManager.Instance.m_pSoundManager.PlayButtonClick();
				m_pLobbyManager.ShowRoboInfo(tRobot, true);
			}
		}
		
		// Only a drag starts inertia; a plain tap or a long press ends here.
		if(bMoving)
		{
			StartCoroutine( CheckSliding() );
		}
	}

	IEnumerator CheckSliding()
	{
		const float		SwapeTimeRation		= 1.12f;
		const float		SwapeMoveLimit		= 0.05f;
		
		Vector3			vTempPos	= m_pTransform_Rank_List_Base.localPosition;
		
		// Slides by the last frame's delta, dividing it by 1.12 each frame until its square falls
		// to 0.05 (about 0.22 units), so a 20-unit fling runs about 40 frames. It stops early at
		// either scroll limit or when a new press begins.
		while((m_fSwapeRate * m_fSwapeRate) > SwapeMoveLimit)
		{
			vTempPos.y					= (float)m_fSwapeRate + vTempPos.y;
			
			if(vTempPos.y < m_fList_Item_Start_Y)
			{
				vTempPos.y				= m_fList_Item_Start_Y;
				break;
			}
			if(vTempPos.y > m_fList_Item_End_Y)
			{
				vTempPos.y				= m_fList_Item_End_Y;
				break;
			}
			
			m_fScrollingPos				= vTempPos.y;
			
			m_pTransform_Rank_List_Base.localPosition		= vTempPos;
			
			SyncScrollBar2List();
			
			m_fSwapeRate				= m_fSwapeRate/SwapeTimeRation;
			
			if(m_bPressed)	break;
			
			yield return new WaitForEndOfFrame();
		}
		
		// Applies the final, possibly clamped, position, because the break paths skip the update
		// inside the loop.
		m_fScrollingPos							= vTempPos.y;
		
		m_pTransform_Rank_List_Base.localPosition		= vTempPos;
		
		SyncScrollBar2List();
	}

	void SetScrollBar()
	{
		// Four or fewer rows get the fixed maximum fraction.
		if(m_mapLeagueRank_Item.Count <= 4)
		{
			m_fScrollBarFrontSize 			= m_fScrollBarFrontSizeMax;
		}
		else
		{
			// The thumb shrinks by 0.03 per row above four: with scale 1 and 10 rows, 0.95 - 0.18
			// = 0.77; 30 rows give 0.17, which is raised to the 0.2 minimum.
			m_fScrollBarFrontSize			= m_fScrollBarHeight * (0.95f - ((m_mapLeagueRank_Item.Count -4) * 0.03f));
			
			if(m_fScrollBarFrontSize < m_fScrollBarFrontSizeMin)
			{
				m_fScrollBarFrontSize 		= m_fScrollBarFrontSizeMin;
			}
		}
		
		m_pSprite_Scrollbar_Front.height		= (int)(m_pSprite_Scrollbar_Back.height * m_fScrollBarFrontSize);
	}

	
	void SyncScrollBar2List()
	{
		if(m_pSprite_Scrollbar_Front.alpha == 0.0f)
		{
			return;
		}
		
		// Half of the track space the thumb can travel; the thumb moves between +fMaximum at the
		// top and -fMaximum at the bottom.
		float	fMaximum		= m_pSprite_Scrollbar_Back.localSize.y * (m_fScrollBarHeight - m_fScrollBarFrontSize) * 0.5f;
		
		// Scroll progress is doubled to the 0..2 range, so fPosition = fMaximum * (1 - fPercent);
		// halfway (fPercent 1) puts the thumb at 0.
		float	fPercent		= Mathf.Abs(m_fScrollingPos - m_fList_Item_Start_Y) / m_fList_Total_Height * 2.0f;
		
		if(fPercent 	> 2)
		{
			fPercent	= 2;
		}
		else if(fPercent < 0)
		{
			fPercent	= 0;
		}
		
		float	fPosition		= fMaximum - (fMaximum * fPercent);
		
		Vector3	vTempPosition	= m_pSprite_Scrollbar_Front.transform.localPosition;
		vTempPosition.y			= fPosition;
		m_pSprite_Scrollbar_Front.transform.localPosition		= vTempPosition;
	}

}

/*
 * Fills one lobby friend-list row from a friend record and animates it. SetData resets the row,
 * shows a placeholder title when the slot is empty, and otherwise fills the name, rank, stat,
 * attribute, tier and favourite widgets. It also builds m_listIconInfo, the set of info views that
 * _Switch_Info cross-fades through when there is more than one. The blink and switch coroutines
 * run until SetData clears their flags. The press and click handlers share m_bPressed and
 * m_bShowRobo, so a long press on the robot icon opens robot info and the click that follows it
 * does not also open the context menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lobby_List_ItemFriend : Lobby_List_ItemBase 
{
	private UILabel				m_pID;
	private	UILabel				m_pLevel;
	private	UILabel				m_pTimeSpan;

	private	UILabel				m_pRank;
	
	private UILabel				m_pLabel_Friend;

	private	UISprite			m_pAttribute;
	private	UISprite			m_pFavorit;

	private Transform			m_pTransform_Tier_Base;
	private	UISprite			m_pSprite_Tier;

	private	Transform			m_pTransform_Parts_Base;
	private	UISprite[]			m_pSprite_Parts = new UISprite[3];

	/// <summary>
	/// Set by OnPressCheck after a long press and cleared by the next OnChildClick, so that click
	/// skips OnContextClick.
	/// </summary>
	private	bool				m_bShowRobo = false;

	private bool				m_bBlinkFavorite = false;

	private bool				m_bSwitchLabel = false;
	/// <summary>
	/// True while a _Switch_Info loop is running; a new loop waits on it so two never fade the same
	/// widgets at once.
	/// </summary>
	private bool                m_bSwitchLabelProceed = false;
	/// <summary>
	/// Each entry is either type 1, whose m_strInfo text is written into m_pLevel, or type 2, a
	/// group of part sprites that fade together.
	/// </summary>
	private List< _TRobotIconInfo >	m_listIconInfo = new List<_TRobotIconInfo>();

	public override void AdditionalComponentsInitialize()
	{
		m_pID						=	m_pTransform_Base.Find("Label_ID").GetComponent<UILabel>();
		m_pLevel					=	m_pTransform_Base.Find("Label_Lv").GetComponent<UILabel>();
		m_pTimeSpan					=	m_pTransform_Base.Find("Label_TimeSpan").GetComponent<UILabel>();

		m_pLabel_Friend				=	m_pTransform_Base.Find("Label_Friend").GetComponent<UILabel>();
		m_pRank						=	m_pTransform_Base.Find("Label_Rank").GetComponent<UILabel>();

		m_pAttribute				=	m_pTransform_Base.Find("Sprite_Attribute").GetComponent<UISprite>();
		m_pFavorit					=	m_pTransform_Base.Find("Sprite_Favorit").GetComponent<UISprite>();

		// The favourite star starts invisible; only _Blink_Favorite raises its alpha.
		m_pFavorit.alpha			=	0.0f;
		
		m_pTransform_Tier_Base		=	m_pTransform_Base.Find("TierBase");
		m_pSprite_Tier				=	m_pTransform_Tier_Base.Find("Sprite_Tier").GetComponent<UISprite>();

		m_pLabel_Title				=	m_pTransform_Base.Find("Label_Title").GetComponent<UILabel>();

		//Parts
		m_pTransform_Parts_Base		=	m_pTransform_Base.Find("Parts_Base");

		for(int i=0; i < 3 ; i++)
		{
			// Children are looked up by name, e.g. i = 2 finds "Sprite_Parts_2"; the three slots
			// are HP, attack and heal, in the order SetData adds them.
			m_pSprite_Parts[i]		=	m_pTransform_Parts_Base.Find( string.Format( "Sprite_Parts_{0}", i ) ).GetComponent<UISprite>();
		}
	}

	private void ObjectShow(bool bShow)
	{
		m_pLabel_Friend.gameObject.SetActive( bShow );
		m_pID.gameObject.SetActive( bShow );
		m_pLevel.gameObject.SetActive( bShow );
		m_pRank.gameObject.SetActive( bShow );
		m_pTimeSpan.gameObject.SetActive( bShow );
		
		m_pTransform_Parts_Base.gameObject.SetActive(bShow);


		m_pAttribute.gameObject.SetActive( bShow );
       
		m_pFavorit.gameObject.SetActive( bShow );
		
		m_pSprite_RoboSprite.gameObject.SetActive( bShow );
		
		m_pTransform_Tier_Base.gameObject.SetActive( bShow );

		// The title label is shown only when the detail widgets are hidden, as on an empty slot.
		m_pLabel_Title.gameObject.SetActive( !bShow );
	}

	public override void SetData(Lobby_List_DataBase pData)
	{
		Initialize();

		// The row object is reused for different data, so the info list, level label, part alphas
		// and coroutine flags are reset before filling.
		m_listIconInfo.Clear();
		m_pLevel.alpha = 1.0f;
		m_pLevel.text = string.Empty;

		for( int i=0; i < 3 ; i++)
		{
			m_pSprite_Parts[i].alpha		=	0.0f;
		}
		
		m_bBlinkFavorite = false;
		// Clearing these flags makes any blink or switch loop started by an earlier SetData end on
		// its next frame.
		m_bSwitchLabel = false;

		Lobby_List_DataFriend pCastedData = (Lobby_List_DataFriend)pData;
		
		m_iIndex = pData.m_iIndex;
		m_iButtonIndex = pData.m_iButtonIndex;

		m_pSprite_BackGround.atlas = pCastedData.m_pBackground_Atlas;

		if( pCastedData.m_tFriendData.IsEmpty() )
		{
			m_pSprite_BackGround.spriteName		=	"list_background_04";
			m_pLabel_Title.text					=	StringManager.GetGameString(1323);
			// Empty slot: details are hidden and no coroutines start.
			ObjectShow( false );
			return;
		}

		m_pSprite_BackGround.spriteName		=	"list_friend";

		ObjectShow( true );

		_TRobotIconInfo		pInfo;
		pInfo = new _TRobotIconInfo();
		pInfo.m_iType = 1;
		pInfo.m_strInfo = StringManager.GetGameString(511001) + pCastedData.m_tFriendData.m_tRobot.m_iLevel.ToString();
		pInfo.m_listInfoWidget = new List<UIWidget>();
		pInfo.m_listInfoWidget.Add(m_pLevel);
		// The first info entry always holds the robot level text, so the switcher can restore it
		// after a "+N" entry or a sort-specific stat.
		m_listIconInfo.Add( pInfo );

		StartCoroutine( _GetFavoriteStar() );

		m_pID.text	=	pCastedData.m_tFriendData.m_strFriendName;
		m_pID.MakePixelPerfect();
		float fWidth	=	m_pID.width;
		string strNickname = pCastedData.m_tFriendData.m_strFriendName;

		int iCount = 0;
		// Shortens the name one character at a time until it fits in 230 pixels. For example, a
		// 20-character name that is too wide is first tried as its first 19 characters plus
		// "....".
		while(fWidth > 230f)
		{
			iCount++;
			m_pID.text	=	strNickname.Substring(0, strNickname.Length - iCount) + "....";
			m_pID.MakePixelPerfect();
			fWidth	=	m_pID.width;
			
		}


		m_pRank.text	=	StringManager.GetGameString(511002) + pCastedData.m_tFriendData.m_iLevel.ToString();
		
		// The number in m_pLevel follows the current friend sort: a stat for attack, heal, HP or
		// rarity, and the level otherwise.
		switch( InfoMyChar.m_eFriend_Sort )
		{
		case EFriend_Sort.By_Atk :
			m_pLevel.text	=	pCastedData.m_tFriendData.m_tRobot.GetLevelAtk( true ).ToString();
			break;
		case EFriend_Sort.By_Heal :
			m_pLevel.text	=	pCastedData.m_tFriendData.m_tRobot.GetLevelHeal( true ).ToString();
			break;
		case EFriend_Sort.By_Hp :
			m_pLevel.text	=	pCastedData.m_tFriendData.m_tRobot.GetLevelHP( true ).ToString();
			break;
		case EFriend_Sort.By_Rare :
			m_pLevel.text	=	pCastedData.m_tFriendData.m_tRobot.GetRobotInfo().m_iRare.ToString();
			break;
		default :
			{
				m_pLevel.text	=	StringManager.GetGameString(511001) + pCastedData.m_tFriendData.m_tRobot.m_iLevel.ToString();
				
				// Only the default sort adds the orange "+N" bonus as a second text entry, which
				// makes the level label alternate.
				if( pCastedData.m_tFriendData.m_tRobot.GetAllPlus() > 0 )
				{
					pInfo = new _TRobotIconInfo();
					pInfo.m_iType = 1;
					pInfo.m_strInfo = @"[FFA500]+"  + pCastedData.m_tFriendData.m_tRobot.GetAllPlus().ToString() + "[FFFFFF]";
					pInfo.m_listInfoWidget = new List<UIWidget>();
					pInfo.m_listInfoWidget.Add(m_pLevel);
					m_listIconInfo.Add( pInfo );
				}

			}
			break;
		}

		// Only the values 1, 5 and 9 pick an icon; any other value leaves the sprite name
		// unchanged.
		switch(pCastedData.m_tFriendData.m_iStarRobot)
		{
		case 1:
			m_pAttribute.spriteName	=	"icon_skill_01";
			break;
		case 5:
			m_pAttribute.spriteName	=	"icon_skill_03";
			break;
		case 9:
			m_pAttribute.spriteName	=	"icon_skill_02";
			break;
		}

		if(pCastedData.m_tFriendData.m_bIsFriend)
		{
			m_pLabel_Friend.text	= StringManager.GetGameString(730);

			if( pCastedData.m_bFriendPoint ) 
			{
				// In friend-point mode the label is empty if the friend was already used today.
				if( RUtil.IsToday(pCastedData.m_tFriendData.m_TimeUsed ) )
				{
					//오늘
					m_pTimeSpan.text	=	string.Empty;
				}
				else
				{
					m_pTimeSpan.text	=	StringManager.GetGameString(744);
				}
			}
			else
			{
				m_pTimeSpan.text	=	RUtil.SetDateTimeString(pCastedData.m_tFriendData.m_TimePlay);
			}
		}
		else
		{
			m_pLabel_Friend.text	=	StringManager.GetGameString(729);

			if( pCastedData.m_bFriendPoint ) 
			{
				// Game string 745 is formatted with the number 5.
				m_pTimeSpan.text	=	string.Format(StringManager.GetGameString(745), 5);
			}
			else
			{
				m_pTimeSpan.text	=	RUtil.SetDateTimeString(pCastedData.m_tFriendData.m_TimePlay);
			}
			
		}
		
		_TInventoryRobot		pRobot	=	pCastedData.m_tFriendData.m_tRobot;
		
		
		GameManager.Instance.m_pABManager.SetRobotIcon( pRobot.m_iRobotIndex, m_pSprite_RoboSprite );
		
		m_pFavorit.gameObject.SetActive(	pCastedData.m_tFriendData.m_bIsFavorite	);

		m_pSprite_Tier.gameObject.SetActive(false);
		if( pCastedData.m_tFriendData.m_iLeagueTier != 0 )
		{
			m_pSprite_Tier.gameObject.SetActive(true);
			// For example, tier 3 gives "Tier_03"; tier 0 leaves the sprite hidden.
			m_pSprite_Tier.spriteName = string.Format("Tier_0{0}", pCastedData.m_tFriendData.m_iLeagueTier );
		}

		if( pCastedData.m_tFriendData.m_bIsFavorite )
			StartCoroutine(_Blink_Favorite());

		// Part sprites start at alpha 0 and appear only through the switcher, as one entry holding
		// the sprites for each part type above zero.
		if( pCastedData.m_tFriendData.m_tRobot.GetAllParts() > 0 )
		{
			pInfo = new _TRobotIconInfo();
			pInfo.m_iType = 2;
			pInfo.m_listInfoWidget = new List<UIWidget>();

			if( pCastedData.m_tFriendData.m_tRobot.GetPartsHP() > 0 )
			{
				pInfo.m_listInfoWidget.Add(m_pSprite_Parts[0]);
			}
			
			if( pCastedData.m_tFriendData.m_tRobot.GetPartsAtk() > 0 )
			{
				pInfo.m_listInfoWidget.Add(m_pSprite_Parts[1]);
			}
			
			if( pCastedData.m_tFriendData.m_tRobot.GetPartsHeal() > 0 )
			{
				pInfo.m_listInfoWidget.Add(m_pSprite_Parts[2]);
			}
			
			m_listIconInfo.Add( pInfo );
		}
		
		if(m_listIconInfo.Count > 1)
		{
			StartCoroutine(_Switch_Info());
		}

	}

	private IEnumerator _Switch_Info()
	{
		while(m_bSwitchLabelProceed)
		{
			yield return new WaitForEndOfFrame();
		}

		m_bSwitchLabel = true;
		float	fDt = 0.0f;
		float	fEt = 1.0f;

		int iSelectedInfo = 0;
		while(m_bSwitchLabel)
		{

			m_bSwitchLabelProceed = true;
			// Over one second fPer falls from 1 toward 0 on the current entry's widgets. After
			// that the index moves on, wrapping to 0, and type 1 text is written before that entry
			// fades.
			float fPer = 1.0f - RUtil.CircularEaseIn( fDt , fEt , 0.0f , 1.0f );

			foreach(UIWidget pWidget in m_listIconInfo[iSelectedInfo].m_listInfoWidget)
			{
				pWidget.alpha = fPer;
			}

			//넘어 갈 시간
			if( fDt > fEt )
			{
				fDt = 0.0f;
				iSelectedInfo++;
				if(iSelectedInfo >= m_listIconInfo.Count)
				{
					iSelectedInfo = 0;
				}

				if(m_listIconInfo[iSelectedInfo].m_iType == 1)
				{
					foreach(UIWidget pWidget in m_listIconInfo[iSelectedInfo].m_listInfoWidget)
					{
						((UILabel)pWidget).text = m_listIconInfo[iSelectedInfo].m_strInfo;
					}
				}
			}

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		// Lets a waiting _Switch_Info from a later SetData start.
		m_bSwitchLabelProceed = false;

		yield break;
	}

	private	IEnumerator		_GetFavoriteStar()
	{
		UIAtlas pRoboAtlas	=	null;
		
		// Polls every 0.01 seconds until the atlas is available, first for the favourite star and
		// then for the tier sprite.
		while( ! GameManager.Instance.m_pABManager.GetAtlas( "lobby_image" , "Lobby_01" , out pRoboAtlas ) )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		//atlas 붙이기
		m_pFavorit.atlas	=	pRoboAtlas;
		
		while( ! GameManager.Instance.m_pABManager.GetAtlas( "lobby_image" , "Lobby_League_UI" , out pRoboAtlas ) )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		
		//atlas 붙이기
		 m_pSprite_Tier.atlas	=	pRoboAtlas;
	}

	private IEnumerator _Blink_Favorite()
	{
		m_bBlinkFavorite = true;
		float	fDt = 0.0f;
		float	fEt = 1.2f;

		while(m_bBlinkFavorite)
		{
			// One sine half-wave: alpha goes 0 to 1 at 0.6 s and back to 0 at 1.2 s, then repeats.
			float fPer = Mathf.Sin( Mathf.PI * fDt / fEt );
			m_pFavorit.alpha = fPer;
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;

			if(fDt > fEt)
				fDt = 0.0f;
		}

		// When SetData stops the blink, the star is hidden and reset to alpha 0.
		m_pFavorit.gameObject.SetActive(false);
		m_pFavorit.alpha = 0.0f;

		yield break;
	}

	public override	void	OnChildClick(string ObjectName)
	{
		// Clicks are ignored while the list is click-locked or the sort window is open.
		if( m_pLobby_List == null || m_pLobby_List.IsClickLocked )
			return;
		if(m_pLobby_List.GetLobbyManager().m_pMainList.GetisSortWndOpen())
			return;

		m_bPressed = false;

		if(!m_bShowRobo)
			m_pLobby_List.GetLobbyManager().OnContextClick( m_iButtonIndex );

		m_bShowRobo = false;
	}

	public	override	void	OnChildPress(string ObjectName, bool bPressed)
	{
		if( m_pLobby_List == null )
			return;

		if(m_pLobby_List.GetLobbyManager().m_pMainList.GetisSortWndOpen())
			return;

		m_bPressed = bPressed;

		// Pressing the robot icon starts the long-press timer; presses on other parts go to the
		// list as OnPress or OnRelease with this row's index.
		if( ObjectName == "Sprite_RoboSprite" )
		{
			if( m_bPressed )
				StartCoroutine(OnPressCheck());
		}
		else
		{
			if( bPressed == true )
				m_pLobby_List.SendMessage("OnPress" , m_iIndex );
			else
				m_pLobby_List.SendMessage("OnRelease" , m_iIndex );
		}
	}

	IEnumerator OnPressCheck()
	{
		float fDt = 0.0f;

		while(m_bPressed)
		{
			// After 0.6 seconds of holding, robot info opens. For example, a button index of 2005
			// passes 5, the value modulo 1000.
			if(fDt > 0.6f)
			{
				m_bPressed = false;
				m_bShowRobo = true;
				m_pLobby_List.GetLobbyManager().ShowRoboInfo(m_iButtonIndex%1000, true);
			}
			
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}

		yield break;
	}

}

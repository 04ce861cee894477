/*
 * Shows one robot's details in a lobby panel: name, number, types, rarity marks, cost, level and
 * EXP, active and leader skills, stat values with their bonuses, and stat and parts gauges. The
 * robot shown is held in the static Info_Select_RobotStruct. Either SetSelectSlot overload sets
 * it, and so does a change to iRoboIndex, which Update turns into a new struct and a reopen.
 * OpenScene reads that struct, fills every widget, and starts the fade, gauge, label-cycling,
 * image-bobbing and arrow coroutines. Initialize finds the child widgets by hierarchy path once
 * and starts LoadResource, which assigns atlases as the asset-bundle manager delivers them.
 * CloseScene fades the panel out and ends the looping coroutines by clearing their flags, while
 * horizontal swipes slide two info pages in and out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lobby_RoboInfo_v2 : MonoBehaviour 
{
	/// <summary>
	/// Filled by RUtil.GetLobbyManager at the end of Initialize; SceneAction, OpenScene and OnClick
	/// reach other lobby widgets through it.
	/// </summary>
	public UI_LobbyManager		m_pLobbyManager				= null;

	UIPanel						m_pRoboPanel				= null;

	/// <summary>
	/// Index 0, 1 and 2 are the HP, attack and recovery gauges, as Initialize assigns them; the
	/// same order is used by m_fStatusPer and the parts arrays.
	/// </summary>
	UISprite[]					m_pSprite_Status_Gauge		= new UISprite[3];
	/// <summary>
	/// Fill amount shows the robot's stat at its own maximum level as a fraction of the best value,
	/// behind the animated current-level gauge.
	/// </summary>
	UISprite[]					m_pSprite_Status_Gauge_Max	= new UISprite[3];
	UISprite					m_pRoboImage				= null;
	UISprite					m_pRoboIcon					= null;
	UISprite					m_pRoboEXPBar				= null;
	UISprite					m_pSpriteBG_Explanation		= null;
	UISprite					m_pSpriteBG_Explanation2	= null;
	UISprite					m_pSprite_BtnBackground		= null;
	UISprite					m_pSpriteRoboInfo_BackGround= null;

	UILabel						m_pLael_Rare;
	UILabel						m_pObjectRoboName			= null;
	UILabel						m_pObjectRoboSkillTitle		= null;
	UILabel						m_pObjectRoboSkillNotice	= null;
	UILabel						m_pObjectRoboSkillLevel		= null;
	UILabel						m_pObjectRoboSkillTurn		= null;
	UILabel						m_pObjectRoboLeaderSkillTitle= null;
	UILabel						m_pObjectRoboLeaderSkillNotice= null;
	UILabel						m_pObjectRoboNowLevel		= null;
	UILabel						m_pObjectRoboCost			= null;
	UILabel						m_pObjectRoboNumber			= null;
	UILabel						m_pObjectRoboHP				= null;
	UILabel						m_pObjectRoboAtk			= null;
	UILabel						m_pObjectRoboHeal			= null;
	UILabel						m_pObjectRobo_Plus_HP		= null;
	UILabel						m_pObjectRobo_Plus_Atk		= null;
	UILabel						m_pObjectRobo_Plus_Heal		= null;
	UILabel						m_pObjectRoboType			= null;

	Transform					m_pRoboInfoPanel			= null;
	Transform					m_pTransform_Base			= null;
	Transform					m_pTransform_RobotInmage_Base = null;
	Transform					m_pTransform_RoboInfo_Base	= null;
	/// <summary>
	/// Two pages, RoboInfo0 and RoboInfo1; _CheckSlide treats the page whose local x is exactly 0
	/// as the one on screen.
	/// </summary>
	Transform[]					m_pTransform_RoboInfo		= new Transform[2];
	Transform[]					m_pTransform_GUI_Base		= new Transform[2];
	Transform[]					m_pTransform_Text_Base		= new Transform[2];
	Transform					m_pTransform_RoboInfo_TitleLeft_Base= null;
	Transform					m_pTransform_Btn_SetOpt		= null;

	UISprite					m_pSprite_Btn_SetOpt = null;

	UILabel						m_pLabel_Btn_SetOpt			= null;

	UISprite[]					m_pSprite_Arrow				= new UISprite[2];

	Transform					m_pTransform_Blink_Arrow_Base= null;

	bool						m_bBlinkArrow				= false;

	Transform					m_pTransform_RoboInfo_Popup_Base= null;
	Transform					m_pTransform_Popup_Button_Base= null;
	UISprite					m_pSprite_Popup_Button		= null;
	UISprite					m_pSprite_Popup_Back		= null;
	UILabel						m_pLabel_Popup_Context		= null;
	UILabel						m_pLabel_Popup_Title		= null;
	UILabel						m_pLabel_Popup_Button		= null;

	/// <summary>
	/// Per stat, a parts group with six bar sprites; SetPartsGauge shows as many bars as the parts
	/// rarity.
	/// </summary>
	Transform[]					m_pTransform_Parts_Base		= new Transform[3];
	UISprite[]					m_pSprite_Parts_Back		= new UISprite[3];
	UISprite[,]					m_pSprite_Parts_Bar			= new UISprite[3,6];

	/// <summary>
	/// For each stat, index 0 holds the level value, 1 the plus bonus and 2 the parts bonus, as
	/// OpenScene fills them; _LabelChanger cycles the labels through these three pages.
	/// </summary>
	int[]						m_iAttack					= new int[3];
	int[]						m_iHP						= new int[3];
	int[]						m_iHeal						= new int[3];
	/// <summary>
	/// Each stat's level value divided by the best value, clamped to 1; it is both the gauge target
	/// and the gauge animation length in seconds.
	/// </summary>
	float[]						m_fStatusPer				= new float[3];

	/// <summary>
	/// m_bSceneOn is true while the panel is faded in; m_bCanChangeState is a lock so only one
	/// SceneAction fade runs at a time.
	/// </summary>
	public bool					m_bSceneOn					= false;
	public bool					m_bCanChangeState			= true;
	float						m_fPer						= 0f;
	bool						m_bClose					= false;
	bool						m_bIsAnimate				= false;
	bool						m_bPressed					= false;
	bool						m_bMoving					= false;
	bool						m_bInfoShow					= false;

	Vector3						m_vPos						= Vector3.zero;

	/// <summary>
	/// Static, so it is shared by every instance; set true after a fade-in finishes and false after
	/// a fade-out.
	/// </summary>
	public static bool			m_bIsShow					= false;

	/// <summary>
	/// Stores the last box index passed to the int overload of SetSelectSlot, negative values
	/// included.
	/// </summary>
	static int					m_iRobotBookIndex			= 0;

	/// <summary>
	/// Compared with m_iRoboIndex every frame in Update; both start at -1, so nothing happens until
	/// iRoboIndex is changed from outside.
	/// </summary>
	public int iRoboIndex = -1;
	int m_iRoboIndex = -1;
	
	/// <summary>
	/// Set only once LoadResource has assigned all four atlases; OnDestroy does nothing until it is
	/// true.
	/// </summary>
	bool m_bResourceLoadComplete = false;

	int m_iSelectedRobotIndex = 0;

	/// <summary>
	/// Static, so whatever SetSelectSlot stores here is what the next OpenScene displays.
	/// </summary>
	public static _TInventoryRobot Info_Select_RobotStruct		= new _TInventoryRobot( true, -1 );
	
	/// <summary>
	/// True from OpenScene until CloseScene.
	/// </summary>
	public static bool m_bIsOpen								= false;

	public int 			GetSelectedRobotIndex()				{ return m_iSelectedRobotIndex; }

	/// <summary>
	/// Each wait loop polls GetAtlas every 0.01 s until the named atlas is ready, then assigns it.
	/// The four atlases are fetched one after another, so a later sprite group stays without an
	/// atlas until every earlier one has loaded.
	/// </summary>
	IEnumerator LoadResource()
	{
		UIAtlas pAtlas;

		while( !GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_TitleBar", out pAtlas) )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}

		m_pSprite_BtnBackground.atlas = pAtlas;

		while( !GameManager.Instance.m_pABManager.GetAtlas("lobby_background", "Lobby_BackGround02", out pAtlas) )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}

		m_pSpriteRoboInfo_BackGround.atlas = pAtlas;

		while( !GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_MyInfo_02", out pAtlas) )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}

		for( int i = 0 ; i < 2 ; ++i )
		{
			m_pSprite_Arrow[i].atlas = pAtlas;
		}

		while( !GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_02_2", out pAtlas) )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}

		m_pSpriteBG_Explanation.atlas = pAtlas;
		m_pSpriteBG_Explanation2.atlas = pAtlas;
		m_pRoboEXPBar.atlas = pAtlas;
		
		for( int i = 0 ; i < 3 ; ++i )
		{
			m_pSprite_Status_Gauge[i].atlas = pAtlas;
			m_pSprite_Status_Gauge_Max[i].atlas = pAtlas;
			m_pSprite_Parts_Back[i].atlas = pAtlas;
			for( int j = 0 ; j < 6 ; ++j )
			{
				m_pSprite_Parts_Bar[i,j].atlas = pAtlas;
			}
		}

		m_bResourceLoadComplete = true;
	}

	bool m_bDestroying = false;
	/// <summary>
	/// Clears the atlas on every sprite LoadResource filled, plus the robot icon and image. The
	/// guard skips the work if loading never finished or a clear is already running, and resetting
	/// m_bResourceLoadComplete at the end makes a second call do nothing.
	/// </summary>
	void OnDestroy()
	{
		if( m_bDestroying || !m_bResourceLoadComplete )	return;
		m_bDestroying = true;
		
		m_pRoboEXPBar.atlas = null;
		m_pSpriteBG_Explanation.atlas = null;
		m_pSpriteBG_Explanation2.atlas = null;
		m_pSprite_BtnBackground.atlas = null;
		m_pSpriteRoboInfo_BackGround.atlas = null;
		
		for( int i = 0 ; i < 2 ; ++i )
		{
			m_pSprite_Arrow[i].atlas = null;
		}

		for( int i = 0 ; i < 3 ; ++i )
		{
			m_pSprite_Status_Gauge[i].atlas = null;
			m_pSprite_Status_Gauge_Max[i].atlas = null;
			m_pSprite_Parts_Back[i].atlas = null;
			for( int j = 0 ; j < 6 ; ++j )
			{
				m_pSprite_Parts_Bar[i,j].atlas = null;
			}
		}

		m_pRoboIcon.atlas = null;
		m_pRoboImage.atlas = null;

		m_bResourceLoadComplete = false;
	}

	void Update()
	{
		// m_iRoboIndex is updated before the reopen, so each change fires once. For example,
		// setting iRoboIndex to 5 builds _TInventoryRobot(false, 5), stores it through the static
		// SetSelectSlot, which raises a skill level of 0 to 1, and then calls OpenScene.
		if( m_iRoboIndex != iRoboIndex )
		{
			_TInventoryRobot tInvenRobo = new _TInventoryRobot( false, iRoboIndex );

			m_iRoboIndex = iRoboIndex;

			SetSelectSlot( tInvenRobo );

			OpenScene();
		}
	}

	public float m_fSpeed = 0.05f;

	bool m_bInitialize = false;
	/// <summary>
	/// Runs its body once, guarded by m_bInitialize, and may be called from OpenScene, OnClick or
	/// OnStart. It hides the panel at alpha 0 and resets the static m_bIsShow. Every Find path must
	/// match the prefab hierarchy: a missing child makes Find return null, and the GetComponent
	/// call on it throws.
	/// </summary>
	void Initialize()
	{
		if( m_bInitialize ) return;

		GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );

		m_pRoboPanel = transform.Find("Panel").GetComponent<UIPanel>();
		m_pRoboPanel.alpha = 0f;
		m_bIsShow = false;

		m_pRoboInfoPanel = m_pRoboPanel.transform;

		m_pTransform_Base = m_pRoboPanel.transform.Find("Base");
		m_pTransform_RobotInmage_Base = m_pTransform_Base.Find("RobotImage_Base");
		m_pTransform_RoboInfo_Base = m_pTransform_Base.Find("RoboInfo_Base");
		m_pTransform_RoboInfo_TitleLeft_Base = m_pTransform_Base.Find("RoboInfo_TitleLeft_Base");

		// Page 0 holds the stat labels and gauges, and page 1 holds the skill labels, the SetOpt
		// button and the parts gauges.
		for( int i = 0 ; i < 2 ; ++i )
		{
			m_pTransform_RoboInfo[i] = m_pTransform_RoboInfo_Base.Find(string.Format("RoboInfo{0}",i));
			m_pTransform_GUI_Base[i] = m_pTransform_RoboInfo[i].Find("GUI_Base");
			m_pTransform_Text_Base[i] = m_pTransform_RoboInfo[i].Find("RoboInfo_Text_Base");
		}

		m_pRoboImage = m_pTransform_RobotInmage_Base.Find("Sprite_Robot_Image").GetComponent<UISprite>();
		m_pSpriteRoboInfo_BackGround = m_pTransform_Base.Find("RoboInfo_Back_Base/Sprite_Background").GetComponent<UISprite>();
		m_pRoboIcon = m_pTransform_RoboInfo[0].Find("Sprite_RobotIcon").GetComponent<UISprite>();
		
		m_pSpriteBG_Explanation = m_pTransform_GUI_Base[0].Find("Sprite_InfoBack0").GetComponent<UISprite>();
		m_pSpriteBG_Explanation2 = m_pTransform_GUI_Base[1].Find("Sprite_InfoBack1").GetComponent<UISprite>();
		m_pSprite_Status_Gauge[0] = m_pTransform_GUI_Base[0].Find("Sprite_Gauge_Hp").GetComponent<UISprite>();
		m_pSprite_Status_Gauge[1] = m_pTransform_GUI_Base[0].Find("Sprite_Gauge_Atk").GetComponent<UISprite>();
		m_pSprite_Status_Gauge[2] = m_pTransform_GUI_Base[0].Find("Sprite_Gauge_Rec").GetComponent<UISprite>();
		m_pSprite_Status_Gauge_Max[0] = m_pTransform_GUI_Base[0].Find("Sprite_Gauge_Hp_Max").GetComponent<UISprite>();
		m_pSprite_Status_Gauge_Max[1] = m_pTransform_GUI_Base[0].Find("Sprite_Gauge_Atk_Max").GetComponent<UISprite>();
		m_pSprite_Status_Gauge_Max[2] = m_pTransform_GUI_Base[0].Find("Sprite_Gauge_Rec_Max").GetComponent<UISprite>();
		m_pRoboEXPBar = m_pTransform_GUI_Base[0].Find("Sprite_Gauge_Exp").GetComponent<UISprite>();
		
		m_pObjectRoboName = m_pTransform_Text_Base[0].Find("Label_Robot_Name").GetComponent<UILabel>();
		m_pObjectRoboType = m_pTransform_Text_Base[0].Find("Label_Robot_Type").GetComponent<UILabel>();
		m_pLael_Rare = m_pTransform_Text_Base[0].Find("Label_Robot_Rare").GetComponent<UILabel>();
		m_pObjectRoboCost = m_pTransform_Text_Base[0].Find("Label_Robot_Coat").GetComponent<UILabel>();
		m_pObjectRoboNowLevel = m_pTransform_Text_Base[0].Find("Label_Robot_Lv").GetComponent<UILabel>();
		m_pObjectRoboHP = m_pTransform_Text_Base[0].Find("Label_Robot_Hp").GetComponent<UILabel>();
		m_pObjectRoboAtk = m_pTransform_Text_Base[0].Find("Label_Robot_Atk").GetComponent<UILabel>();
		m_pObjectRoboHeal = m_pTransform_Text_Base[0].Find("Label_Robot_Rec").GetComponent<UILabel>();
		m_pObjectRobo_Plus_HP = m_pTransform_Text_Base[0].Find("Label_Robot_Hp_Plus").GetComponent<UILabel>();
		m_pObjectRobo_Plus_Atk = m_pTransform_Text_Base[0].Find("Label_Robot_Atk_Plus").GetComponent<UILabel>();
		m_pObjectRobo_Plus_Heal = m_pTransform_Text_Base[0].Find("Label_Robot_Rec_Plus").GetComponent<UILabel>();
		m_pObjectRoboNumber = m_pTransform_Text_Base[0].Find("Label_Robot_Number").GetComponent<UILabel>();

		m_pObjectRoboSkillLevel = m_pTransform_Text_Base[1].Find("Label_ASkill_Lv").GetComponent<UILabel>();
		m_pObjectRoboSkillTurn = m_pTransform_Text_Base[1].Find("Label_ASkill_Turn").GetComponent<UILabel>();
		m_pObjectRoboSkillTitle = m_pTransform_Text_Base[1].Find("Label_ASkill_Title").GetComponent<UILabel>();
		m_pObjectRoboSkillNotice = m_pTransform_Text_Base[1].Find("Label_ASkill_Context").GetComponent<UILabel>();
		m_pObjectRoboLeaderSkillTitle = m_pTransform_Text_Base[1].Find("Label_LSkill_Title").GetComponent<UILabel>();
		m_pObjectRoboLeaderSkillNotice = m_pTransform_Text_Base[1].Find("Label_LSkill_Context").GetComponent<UILabel>();
		
		m_pSprite_BtnBackground = m_pTransform_RoboInfo_TitleLeft_Base.Find("Sprite_Back").GetComponent<UISprite>();
		m_pTransform_Btn_SetOpt = m_pTransform_RoboInfo[1].Find("Btn_SetOpt");
		m_pSprite_Btn_SetOpt = m_pTransform_Btn_SetOpt.Find("Sprite_SetOpt").GetComponent<UISprite>();
		m_pLabel_Btn_SetOpt = m_pTransform_Btn_SetOpt.Find("Label_SetOpt").GetComponent<UILabel>();

		m_pTransform_Blink_Arrow_Base = m_pTransform_RoboInfo_Base.Find("Blink_Arrow/Base");

		for( int i = 0 ; i < 2 ; i++ )
		{
			m_pSprite_Arrow[i] = m_pTransform_Blink_Arrow_Base.Find(string.Format("Sprite_Arrow_{0}",i)).GetComponent<UISprite>();			
		}

		m_pTransform_RoboInfo_Popup_Base = m_pTransform_Base.Find("RoboInfo_Popup_Base");
		m_pTransform_Popup_Button_Base = m_pTransform_RoboInfo_Popup_Base.Find("Popup_Button_Base");
		m_pSprite_Popup_Button = m_pTransform_Popup_Button_Base.Find("Sprite_Popup_Button").GetComponent<UISprite>();
		m_pLabel_Popup_Button = m_pTransform_Popup_Button_Base.Find("Label_Popup_Button").GetComponent<UILabel>();
		m_pSprite_Popup_Back = m_pTransform_RoboInfo_Popup_Base.Find("Sprite_Popup_Back").GetComponent<UISprite>();
		m_pLabel_Popup_Context= m_pTransform_RoboInfo_Popup_Base.Find("Label_Popup_Context").GetComponent<UILabel>();
		m_pLabel_Popup_Title= m_pTransform_RoboInfo_Popup_Base.Find("Label_Popup_Title").GetComponent<UILabel>();

		m_pTransform_Parts_Base[0] = m_pTransform_GUI_Base[1].Find("HP_Parts_Base");
		m_pTransform_Parts_Base[1] = m_pTransform_GUI_Base[1].Find("Atk_Parts_Base");
		m_pTransform_Parts_Base[2] = m_pTransform_GUI_Base[1].Find("Heal_Parts_Base");

		for( int i0 = 0 ; i0 < 3 ; ++i0 )
		{
			m_pSprite_Parts_Back[i0] = m_pTransform_Parts_Base[i0].Find("Sprite_Parts_Back").GetComponent<UISprite>();
			for( int i1 = 0 ; i1 < 6 ; ++i1 )
			{
				m_pSprite_Parts_Bar[i0,i1] = m_pTransform_Parts_Base[i0].Find(string.Format("Sprite_Parts_Bar_{0}",i1)).GetComponent<UISprite>();
			}
		}

		// Sprites have no atlas until this coroutine has fetched each one.
		StartCoroutine( LoadResource() );

		RUtil.GetLobbyManager( transform.parent, out m_pLobbyManager );

		m_bInitialize = true;
	}

	void SetAlpha( float fAlpha )
	{
	}

	bool m_bLoop = false;
	/// <summary>
	/// Only the first call does anything, guarded by m_bLoop. It then loops forever every 0.03 s,
	/// stepping the panel toward y -215 by a fixed tenth of the starting gap and snapping onto
	/// -215. For example, from -315 it moves in steps of +10.
	/// </summary>
	IEnumerator CheckSceneAction()
	{
		if( !m_bLoop )
		{
			m_bLoop = true;

			Vector3	vPos = new Vector3( 0f, -215f, -5f );

			while(true)
			{
				if( m_pRoboInfoPanel.localPosition.y > vPos.y )
				{
					Vector3 vPosTemp = m_pRoboInfoPanel.localPosition;
					float fSpeed = ( vPos.y - m_pRoboInfoPanel.localPosition.y ) * 0.1f;
					while( m_pRoboInfoPanel.localPosition.y > vPos.y )
					{
						vPosTemp.y += fSpeed;
						m_pRoboInfoPanel.localPosition = vPosTemp;
						yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
					}
					m_pRoboInfoPanel.localPosition = vPos;
				}
				else if( m_pRoboInfoPanel.localPosition.y < vPos.y )
				{
					Vector3 vPosTemp = m_pRoboInfoPanel.localPosition;
					float fSpeed = ( vPos.y - m_pRoboInfoPanel.localPosition.y ) * 0.1f;
					while( m_pRoboInfoPanel.localPosition.y < vPos.y )
					{
						vPosTemp.y += fSpeed;
						m_pRoboInfoPanel.localPosition = vPosTemp;
						yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
					}
					m_pRoboInfoPanel.localPosition = vPos;
				}

				yield return StartCoroutine( RUtil._WaitForSecound(0.03f) );
			}
		}
	}

	/// <summary>
	/// A non-negative index reads friend data in the friend, mail and friend-list lobby types, and
	/// the player's own robot data otherwise. A negative index takes the robot from
	/// InfoMyChar.Info_Friend_Data. Unlike the struct overload, this one does not raise a skill
	/// level of 0 to 1.
	/// </summary>
	public static void SetSelectSlot( int iBoxIndex )
	{
		if( iBoxIndex >= 0 )
		{
			if( UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Friend 
			 || UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Friend_Select 
			 || UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Friend_Select
			 || UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Check_Mail
			 || UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Send_Mail
			 || UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Friend_List
			)
			{
				_TFriendList tFriendList;
				Info_Select_RobotStruct = InfoMyChar.GetFriendData( iBoxIndex, out tFriendList );
			}
			else
			{
				Info_Select_RobotStruct = InfoMyChar.GetRobotData( iBoxIndex );
			}
		}
		else
		{
			Info_Select_RobotStruct = InfoMyChar.Info_Friend_Data.m_tRobot;
		}
		m_iRobotBookIndex = iBoxIndex;
	}
	
	/// <summary>
	/// Raising a skill level of 0 to 1 keeps OpenScene's level and turn text from using 0; with
	/// base turn 8 and level 1 the turn count shows 8.
	/// </summary>
	public static void SetSelectSlot( _TInventoryRobot tInvenRobo )
	{
		Info_Select_RobotStruct = tInvenRobo;

		if( Info_Select_RobotStruct.m_iSkillLevel == 0 )
		{
			Info_Select_RobotStruct.m_iSkillLevel = 1;
		}
	}

	void OnStart()
	{
		Initialize();
	}

	/// <summary>
	/// Waits for the lock, then takes it until the end. Opening fades alpha over 0.2 s with fDt*5,
	/// so 0.1 s gives 0.5, then snaps to 1. Closing first checks achievements, fades the other way,
	/// and then deactivates the panel and the SetOpt button. Each fade runs only when m_bSceneOn is
	/// in the opposite state, so a repeated open or close skips it.
	/// </summary>
	IEnumerator SceneAction( bool bOpen )
	{
		while( !m_bCanChangeState )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		m_bCanChangeState = false;

		m_fPer = 0f;

		if( bOpen )
		{
			if( !m_bSceneOn )
			{
				m_bSceneOn = true;

				float fDt = 0f;
				float fTimeStart = Time.time;
				
				while( fDt < 0.2f )
				{
					m_fPer = fDt*5f;
					m_pRoboPanel.alpha = m_fPer;
					yield return new WaitForEndOfFrame();
					fDt = ( Time.time - fTimeStart );
				}
				m_pRoboPanel.alpha = 1f;
				
				m_bIsShow = true;
			}
		}
		else
		{
			if( m_bSceneOn )
			{
				m_bSceneOn = false;

				GameManager.Instance.m_pAchieve_Manager.CheckAchievement();

				float fDt = 0f;
				float fTimeStart = Time.time;
				
				while( fDt < 0.2f )
				{
					m_fPer = 1f - fDt*5f;
					m_pRoboPanel.alpha = m_fPer;
					yield return new WaitForEndOfFrame();
					fDt = ( Time.time - fTimeStart );
				}
				m_pRoboPanel.alpha = 0f;
				
				m_bIsShow = false;

				m_pRoboPanel.gameObject.SetActive( false );
				m_pTransform_Btn_SetOpt.gameObject.SetActive( false );
			}
			
			// Cleared even when the panel was already closed; this ends the _LabelChanger and
			// _ImageFly loops.
			m_bIsBlink = false;
			m_bFly = false;
		}

		// Lobby MyInfo buttons are disabled on open and re-enabled on close, except while a gacha
		// is active.
		if( bOpen || !Lobby_Gacha.getIsGacha() )
			m_pLobbyManager.m_pLobby_MyInfo.ActiveButton( !bOpen );

		m_bCanChangeState = true;
	}

	/// <summary>
	/// Starts the three gauge fills 0.1 s apart; each fill runs as its own coroutine, so they
	/// overlap.
	/// </summary>
	IEnumerator _GuageAction()
	{
		for( int i = 0 ; i < 3; ++i )
		{
			yield return StartCoroutine( _DelayTime( 0.1f ) );
			StartCoroutine( _GuageAnimation( i ) );
		}
	}

	/// <summary>
	/// Duration equals the target fraction in seconds: a target of 0.6 fills over 0.6 s. The eased
	/// value is scaled by the target, and a target of 0 skips the loop and sets the fill to 0.
	/// </summary>
	IEnumerator _GuageAnimation( int iIndex )
	{
		float fGuagePer = m_fStatusPer[iIndex];
		
		float fStartTime = Time.time;
		float fDt = 0f;
		float fEt = 1f * fGuagePer;
		
		while( fDt < fEt )
		{
			float fPer = fGuagePer * RUtil.CircularEaseOut( fDt, fEt, 0f, 1f );
			m_pSprite_Status_Gauge[iIndex].fillAmount = fPer;
			yield return new WaitForEndOfFrame();
			fDt = Time.time - fStartTime;
		}
		
		m_pSprite_Status_Gauge[iIndex].fillAmount = fGuagePer;
	}

	/// <summary>
	/// Waits frame by frame until at least fDelay seconds of Time.time have passed.
	/// </summary>
	IEnumerator _DelayTime( float fDelay )
	{
		float fStartTime = Time.time;
		float fDt = 0f;
		float fEt = fDelay;
		
		while( fDt < fEt )
		{
			yield return new WaitForEndOfFrame();
			fDt = Time.time - fStartTime;
		}
	}

	/// <summary>
	/// Robot type ids map into the game string table at an offset of 1000; type 3 reads string
	/// 1003.
	/// </summary>
	string GetRoboType( int iType )
	{
		string strRoboType = string.Empty;

		strRoboType = StringManager.GetGameString( (1000 + iType) );

		return strRoboType;
	}

	/// <summary>
	/// The group is activated only for a nonzero rarity, since OpenScene hides all three groups
	/// first. The first iRarity bars are shown and the rest hidden: rarity 4 shows bars 0 to 3 and
	/// hides 4 and 5.
	/// </summary>
	void SetPartsGauge( int iType, int iRarity, UISprite[,] pSprite_Gauge )
	{
		if( iRarity != 0 )
		{
			m_pTransform_Parts_Base[iType].gameObject.SetActive( true );
		}

		for( int i = 0 ; i < iRarity ; ++i )
		{
			pSprite_Gauge[iType,i].gameObject.SetActive( true );
		}

		for( int i = iRarity ; i < 6 ; ++i )
		{
			pSprite_Gauge[iType,i].gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Marks the current gacha item's show as not ended until CloseScene sets it back. Initialize
	/// runs before any widget is touched.
	/// </summary>
	public void OpenScene()
	{
		UI_LobbyManager.m_bisShowEnded[Lobby_Gacha.getShowGetItem()] = false;

		Initialize();

		if( Lobby_Gacha.getIsGacha() )
		{
			m_pLobbyManager.m_pLobby_GachaMessageBox_v2.gachaBoxAwayFrom();
		}

		ShowArrow();

		m_bIsOpen = true;

		m_pRoboPanel.gameObject.SetActive( true );

		StartCoroutine( SceneAction(true) );

		_TInfoRobot tInfoRobot;

		// While a gacha is active, the robot comes from the gacha result instead of
		// Info_Select_RobotStruct.
		if( Lobby_Gacha.getIsGacha() )
		{
			tInfoRobot =  Info.GetRobotManager().GetRobot( InfoMyChar.GetGachaGetItem2(Lobby_Gacha.getShowGetItem()) );

			m_pLobbyManager.m_pLobby_GachaMessageBox_v2.Show( false );
		}
		else
		{
			tInfoRobot =  Info.GetRobotManager().GetRobot( Info_Select_RobotStruct.m_iRobotIndex );

			m_pLobbyManager.m_pLobby_GachaMessageBox_v2.Show( false );
		}

		m_iSelectedRobotIndex = tInfoRobot.m_iIndex;

		// Detail widgets are filled only for a robot index above 0; otherwise they keep their
		// earlier contents.
		if( tInfoRobot.m_iIndex > 0 )
		{
			GameManager.Instance.m_pABManager.SetRobotImage( tInfoRobot.m_iIndex, m_pRoboImage, 1f );
			GameManager.Instance.m_pABManager.SetRobotIcon( tInfoRobot.m_iIndex, m_pRoboIcon );

			m_pObjectRoboName.text = string.Format( "{0}", tInfoRobot.GetRobotName() );
			m_pObjectRoboNumber.text = string.Format( "No. {0}", tInfoRobot.m_iOtherIndex );

			m_pObjectRoboType.text = GetRoboType( tInfoRobot.m_iType1 );

			// The second type is appended only when it is positive, giving text such as "type1 /
			// type2".
			if( tInfoRobot.m_iType2 > 0 )
			{
				m_pObjectRoboType.text += " / " + GetRoboType( tInfoRobot.m_iType2 );
			}


			_TLeaderSkill tLeaderSkill = Info.GetSkillManager().GetLeaderSkill( tInfoRobot.m_iLeaderSkill );

			// A leader skill index of 0 takes the branch that formats the title with string 294
			// and blanks the description.
			if( tLeaderSkill.m_iIndex == 0 )
			{
				m_pObjectRoboLeaderSkillTitle.text = string.Format( StringManager.GetGameString(240), StringManager.GetGameString(294) );
				m_pObjectRoboLeaderSkillNotice.text = string.Empty;
			}
			else
			{
				m_pObjectRoboLeaderSkillTitle.text = string.Format( StringManager.GetGameString(240), tLeaderSkill.GetSpellName() );
				m_pObjectRoboLeaderSkillNotice.text = tLeaderSkill.GetSpellText();
			}


			_TSkill tSkill = Info.GetSkillManager().GetSkill( tInfoRobot.m_iSkill );
			
			if( tSkill.m_iIndex == 0 )
			{
				m_pObjectRoboSkillTitle.text = string.Format( StringManager.GetGameString(248), StringManager.GetGameString(294) );
				m_pObjectRoboSkillLevel.text = string.Empty;
				m_pObjectRoboSkillTurn.text = string.Empty;
				m_pObjectRoboSkillNotice.text = string.Empty;
			}
			else
			{
				m_pObjectRoboSkillTitle.text = string.Format( StringManager.GetGameString(248), tSkill.GetSpellName() );

				string strSkillLevel = string.Format( StringManager.GetGameString(249), Info_Select_RobotStruct.m_iSkillLevel );
				// At or above the skill's maximum level, the number is replaced by string 211103
				// with an NGUI color tag.
				if( Info_Select_RobotStruct.m_iSkillLevel >= tSkill.m_iMaxLevel )
				{
					strSkillLevel = string.Format( StringManager.GetGameString(249), "[0000FF]" + StringManager.GetGameString(211103) );
				}

				m_pObjectRoboSkillLevel.text = strSkillLevel;
				// The turn count falls as the skill level rises: base 10 at level 3 shows 10 - 3 +
				// 1 = 8.
				m_pObjectRoboSkillTurn.text = string.Format( StringManager.GetGameString(250), tSkill.m_iBaseTurn - Info_Select_RobotStruct.m_iSkillLevel + 1 );
				m_pObjectRoboSkillNotice.text = tSkill.GetSpellText();
			}

			m_pObjectRoboCost.text = string.Format( "{0}", tInfoRobot.m_iCost );
			
			// The labels use the true forms of the level getters, while the gauge fractions below
			// use the false forms.
			m_iAttack[2] = Info_Select_RobotStruct.GetPartsAtk();
			m_iAttack[1] = Info_Select_RobotStruct.GetPlusAtk( true );
			m_iAttack[0] = Info_Select_RobotStruct.GetLevelAtk( true );

			m_iHP[2] = Info_Select_RobotStruct.GetPartsHP();
			m_iHP[1] = Info_Select_RobotStruct.GetPlusHP( true );
			m_iHP[0] = Info_Select_RobotStruct.GetLevelHP( true );

			m_iHeal[2] = Info_Select_RobotStruct.GetPartsHeal();
			m_iHeal[1] = Info_Select_RobotStruct.GetPlusHeal( true );
			m_iHeal[0] = Info_Select_RobotStruct.GetLevelHeal( true );

			// For example, a level HP of 1500 against a best of 3000 gives 0.5; any value above
			// the best is clamped to 1 below.
			m_fStatusPer[0] = (float)Info_Select_RobotStruct.GetLevelHP( false ) / (float)_TInfoRobot.m_iBestHP;
			m_fStatusPer[1] = (float)Info_Select_RobotStruct.GetLevelAtk( false ) / (float)_TInfoRobot.m_iBestAtk;
			m_fStatusPer[2] = (float)Info_Select_RobotStruct.GetLevelHeal( false ) / (float)_TInfoRobot.m_iBestRec;

			for( int i = 0 ; i < 3; ++i )
			{
				if( m_fStatusPer[i] > 1f )
				{
					m_fStatusPer[i] = 1f;
				}
			}

			// The maximum-level gauges use the same best values but are not clamped.
			m_pSprite_Status_Gauge_Max[0].fillAmount = (float)tInfoRobot.GetLevelHP( tInfoRobot.m_iMaxLevel ) / (float)_TInfoRobot.m_iBestHP;
			m_pSprite_Status_Gauge_Max[1].fillAmount = (float)tInfoRobot.GetLevelAtk( tInfoRobot.m_iMaxLevel ) / (float)_TInfoRobot.m_iBestAtk;
			m_pSprite_Status_Gauge_Max[2].fillAmount = (float)tInfoRobot.GetLevelHeal( tInfoRobot.m_iMaxLevel ) / (float)_TInfoRobot.m_iBestRec;
			
			m_pObjectRoboHP.text = m_iHP[0].ToString();
			m_pObjectRoboAtk.text = m_iAttack[0].ToString();
			m_pObjectRoboHeal.text = m_iHeal[0].ToString();

			// Each bonus line shows only when nonzero, as a plus sign and the value behind a gold
			// NGUI color tag.
			if( Info_Select_RobotStruct.GetPlusHP(false) != 0 )
			{
				m_pObjectRobo_Plus_HP.text = "[ffd700]+" + Info_Select_RobotStruct.GetPlusHP(false).ToString();
			}
			else
			{
				m_pObjectRobo_Plus_HP.text = string.Empty;
			}

			if( Info_Select_RobotStruct.GetPlusAtk(false) != 0 )
			{
				m_pObjectRobo_Plus_Atk.text = "[ffd700]+" + Info_Select_RobotStruct.GetPlusAtk(false).ToString();
			}
			else
			{
				m_pObjectRobo_Plus_Atk.text = string.Empty;
			}

			if( Info_Select_RobotStruct.GetPlusHeal(false) != 0 )
			{
				m_pObjectRobo_Plus_Heal.text = "[ffd700]+" + Info_Select_RobotStruct.GetPlusHeal(false).ToString();
			}
			else
			{
				m_pObjectRobo_Plus_Heal.text = string.Empty;
			}

			int 	iLevelEXP	= 0;
			int		iNeedEXP	= 0;
			float	fIsPer		= 0f;
			
			// The EXP bar updates only when the robot has a level table above 0. iLevelEXP is the
			// threshold of the current level and iNeedEXP the gap to the next one. With thresholds
			// 1000 and 1400 and 100 EXP remaining, the fill is (400 - 100) / 400 = 0.75. This
			// branch also clears Lobby_Gacha.m_bIsRolling.
			if( Info_Select_RobotStruct.m_iLevelTable > 0 )
			{
				iLevelEXP = Info.GetLevelToEXP(Info_Select_RobotStruct.m_iLevel, Info_Select_RobotStruct.m_iLevelTable);
				iNeedEXP = Info.GetLevelToEXP(Info_Select_RobotStruct.m_iLevel + 1, Info_Select_RobotStruct.m_iLevelTable) - iLevelEXP;
				fIsPer = (float)(iNeedEXP - Info_Select_RobotStruct.GetRemindEXP()) / (float)iNeedEXP;
				m_pRoboEXPBar.fillAmount = fIsPer;
				Lobby_Gacha.m_bIsRolling = false;
			}

			m_pLael_Rare.text = string.Empty;
			// Rarity is drawn as that many "'" characters in the label.
			for( int i = 0 ; i < tInfoRobot.m_iRare ; i ++ )
			{
				m_pLael_Rare.text += "'";
			}
			
			// At maximum level, outside robot book mode, the level text becomes string 211103 and
			// the EXP bar is hidden.
			if( tInfoRobot.m_iMaxLevel == Info_Select_RobotStruct.m_iLevel 
			 && Lobby_Inventory.GetMode() != EInventoryMode.eInventoryMode_RobotBook
			)
			{
				m_pObjectRoboNowLevel.text = string.Format( "{0}","[FFA500]" + StringManager.GetGameString(211103) +"[FFFFFF]");
				m_pRoboEXPBar.alpha = 0f;
			}
			else
			{
				m_pObjectRoboNowLevel.text = string.Format( "{0} / {1}", Info_Select_RobotStruct.m_iLevel.ToString(), tInfoRobot.m_iMaxLevel.ToString() );
				m_pRoboEXPBar.alpha = 1f;
			}

		}

		// Outside the index check; integer division means only leader skill ids of 1000000 or more
		// activate the button, while 999999 gives 0. Only the fade-out in SceneAction deactivates
		// it again.
		if( tInfoRobot.m_iLeaderSkill / 1000000 >= 1 )
		{
			m_pTransform_Btn_SetOpt.gameObject.SetActive( true );
		}

		// In robot book mode the EXP bar is hidden whatever the level.
		if( Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_RobotBook )
		{
			m_pRoboEXPBar.alpha = 0f;
		}
		
		// Gauges restart from 0 so that _GuageAction can animate them up.
		for( int i = 0 ; i < 3 ; ++i )
		{
			m_pSprite_Status_Gauge[i].fillAmount = 0f ;
		}

		m_pObjectRoboHP.alpha = 1f;
		m_pObjectRoboAtk.alpha = 1f;
		m_pObjectRoboHeal.alpha = 1f;

		// Label cycling starts only when the robot has a plus or parts bonus; otherwise the labels
		// keep the level values.
		if( Info_Select_RobotStruct.GetAllPlus() != 0 || Info_Select_RobotStruct.GetAllParts() != 0 )
		{
			m_bIsBlink = true;
			StartCoroutine( _LabelChanger() );
		}
		
		StartCoroutine( _GuageAction() );

		// The image base is set to y -3 so the first bob leg runs from -3 to +3.
		m_pTransform_RobotInmage_Base.localPosition = new Vector3( 0f, -3f, 0f );
		m_bFly = true;
		StartCoroutine( _ImageFly() );

		// All three parts groups are hidden first, and SetPartsGauge shows again only those with a
		// nonzero rarity.
		for( int i = 0 ; i < 3; ++i )
		{
			m_pTransform_Parts_Base[i].gameObject.SetActive( false );
		}

		SetPartsGauge( 0, Info_Select_RobotStruct.GetPartsRarityHP(), m_pSprite_Parts_Bar );
		SetPartsGauge( 1, Info_Select_RobotStruct.GetPartsRarityAtk(), m_pSprite_Parts_Bar );
		SetPartsGauge( 2, Info_Select_RobotStruct.GetPartsRarityHeal(), m_pSprite_Parts_Bar );
	}

	/// <summary>
	/// The panel is activated so the fade-out in SceneAction can run on it, and the robot image is
	/// hidden at once. Gacha results for the current item are cleared at the end.
	/// </summary>
	public void CloseScene()
	{
		HideArrow();

		GameManager.Instance.m_pSoundManager.PlayButtonBack();

		m_pRoboPanel.gameObject.SetActive( true );

		m_bClose = true;
		m_pRoboImage.alpha = 0f ;

		StartCoroutine( SceneAction( false ) );

		if( m_bIsPopupOpen )
		{
			OpenPopup( false );
		}
		// Cleared at once, although _OpenPopup(false) would only clear it after its 0.2 s shrink.
		m_bIsPopupOpen = false;

		m_bIsOpen = false;

		if( InfoMyChar.m_iTutorialProcess != -1 )
			InfoMyChar.m_bisWaitGacha = false;

		UI_LobbyManager.m_bisShowEnded[Lobby_Gacha.getShowGetItem()] = true;

		InfoMyChar.ClearGachaGetItem();
		InfoMyChar.ClearGachaGetItem2( Lobby_Gacha.getShowGetItem() );
	}

	/// <summary>
	/// True for any nonzero alpha, including mid-fade; GetPanelShow is the stricter check.
	/// </summary>
	public bool IsShow()
	{
		return ( m_pRoboPanel.alpha > 0f );
	}
	
	/// <summary>
	/// Ignored while a swipe animation runs, the popup is open, or a gacha is rolling. If the panel
	/// sits below y -215, the click only sets m_bInfoShow. Otherwise the lobby manager is asked to
	/// run ShowRoboInfo(0, false).
	/// </summary>
	public void OnClick( int iIndex )
	{
		if( !m_bInitialize )
		{
			Initialize();
		}
		if( m_bMoving )
		{
			return;
		}

		if( m_bIsPopupOpen )
		{
			return;
		}

		if( m_pRoboInfoPanel.localPosition.y < -215f )
		{
			m_bInfoShow = true;
			return;
		}

		if( Lobby_Gacha.m_bIsRolling )
		{
			return;
		}

		m_pLobbyManager.ShowRoboInfo( 0, false );
	}

	/// <summary>
	/// A press records the start position and starts _CheckSlide. The release sets m_bPressed
	/// false, which ends that coroutine's sampling loop.
	/// </summary>
	public void OnPress( bool bPressed )
	{
		if( m_bIsPopupOpen )
		{
			return;
		}
		
		m_bPressed = bPressed;

		if( m_bPressed )
		{
			m_vPos = Input.mousePosition;
			StartCoroutine( _CheckSlide() );
		}
	}

	/// <summary>
	/// While the press lasts, each frame computes fMoveX as start x minus current x; beyond 10 px
	/// it counts as a swipe and sets m_bMoving. Only the last sample decides the direction. For
	/// example, pressing at x 400 and releasing at 300 gives 100, which is positive, so the shown
	/// page slides to -720 and the other comes in from 720; a negative value mirrors this. Without
	/// a swipe m_bMoving is simply cleared.
	/// </summary>
	IEnumerator _CheckSlide()
	{
		float 	fCheckTime	= 0.5f;
		float 	fStartTime	= Time.time;
		float 	fDt			= 0f;
		float 	fEt			= 0.5f;
		
		bool	bSwipe		= false;

		Vector3 vPos		= Input.mousePosition;
		float 	fMoveX		= m_vPos.x - vPos.x;

		while( m_bPressed )
		{
			vPos		= Input.mousePosition;
			fMoveX		= m_vPos.x - vPos.x;

			if( Mathf.Abs( fMoveX ) > 10f )
			{
				bSwipe = true;
				m_bMoving = true;
			}
			yield return new WaitForEndOfFrame();
		}

		int iShowIndex = 0;

		if( m_pTransform_RoboInfo[0].localPosition.x == 0f )
		{
			iShowIndex = 0;
		}
		else
		{
			iShowIndex = 1;
		}

		if( bSwipe )
		{
			if( iShowIndex == 0 && fMoveX > 0f )
			{
				StartCoroutine( _InfoWndMove( 0, 0, -720 ) );
				StartCoroutine( _InfoWndMove( 1, 720, 0 ) );
			}
			else if( iShowIndex == 1 && fMoveX > 0f )
			{
				StartCoroutine( _InfoWndMove( 1, 0, -720 ) );
				StartCoroutine( _InfoWndMove( 0, 720, 0 ) );
			}
			else if( iShowIndex == 0 && fMoveX < 0f )
			{
				StartCoroutine( _InfoWndMove( 0, 0, 720 ) );
				StartCoroutine( _InfoWndMove( 1, -720, 0 ) );
			}
			else if( iShowIndex == 1 && fMoveX < 0f )
			{
				StartCoroutine( _InfoWndMove( 1, 0, 720 ) );
				StartCoroutine( _InfoWndMove( 0, -720, 0 ) );
			}
		}
		else
		{
			m_bMoving = false;
		}
	}

	/// <summary>
	/// Eases the page from fStart to fEnd over 0.3 s. A new press stops the loop early and the page
	/// snaps to fEnd; m_bMoving is cleared only when the move ends with no press held.
	/// </summary>
	IEnumerator _InfoWndMove( int iIndex, float fStart, float fEnd )
	{
		Vector3 vMoveFrom = new Vector3( fStart, 0f, 0f );
		Vector3 vMoveTo = new Vector3( fEnd, 0f, 0f );
		
		Transform pTransform = m_pTransform_RoboInfo[iIndex];
		
		pTransform.localPosition = vMoveFrom;
		
		float fStartTime = Time.time;
		float fDt = 0f;
		float fEt = 0.3f;
		
		while( fDt < fEt && !m_bPressed )
		{
			Vector3 vMovePer = ( vMoveTo - vMoveFrom ) * RUtil.CircularEaseOut( fDt, fEt, 0f, 1f );
			pTransform.localPosition = vMoveFrom + vMovePer;
			yield return new WaitForEndOfFrame();
			fDt = Time.time - fStartTime;
		}
		
		pTransform.localPosition = vMoveTo;
		
		if( !m_bPressed )
		{
			m_bMoving = false;
		}
	}

	/// <summary>
	/// Each 1.5 s cycle fades the labels whose value is nonzero on the current page, with alpha 1
	/// minus a quintic ease-in. At the end of a cycle it moves to the next page, skipping page 1 or
	/// 2 when its three values sum to 0. Page 1 uses a gold plus tag, page 2 another color tag, and
	/// going past 2 wraps to page 0 with plain numbers. A label whose value on the new page is 0
	/// keeps its previous text.
	/// </summary>
	IEnumerator _LabelChanger()
	{
		float fDt = 0f;
		float fEt = 1.5f;
		int iPage = 0;

		while( m_bIsBlink )
		{
			float fPer = 1f - RUtil.QuinticEaseIn( fDt, fEt, 0f, 1f );
			if( m_iHP[iPage] != 0 )
			{
				m_pObjectRoboHP.alpha = fPer;
			}
			if( m_iAttack[iPage] != 0 )
			{
				m_pObjectRoboAtk.alpha = fPer;
			}
			if( m_iHeal[iPage] != 0 )
			{
				m_pObjectRoboHeal.alpha = fPer;
			}
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;

			if( fDt > fEt )
			{
				fDt = 0f;
				iPage ++;
				if( iPage == 1 )
				{
					if( m_iHP[iPage]+m_iAttack[iPage]+m_iHeal[iPage] == 0 )
					{
						iPage ++;
					}
				}
				if( iPage == 2 )
				{
					if( m_iHP[iPage]+m_iAttack[iPage]+m_iHeal[iPage] == 0 )
					{
						iPage ++;
					}
				}
				string strPlus = "[ffd700]+{0}";
				if( iPage == 2 )
				{
					strPlus = "[ff6000]+{0}";
				}
				if( iPage > 2 )
				{
					strPlus = "{0}";
					iPage = 0;
				}
				if( m_iHP[iPage] != 0 )
				{
					m_pObjectRoboHP.text = string.Format( strPlus, m_iHP[iPage] );
				}
				if( m_iAttack[iPage] != 0 )
				{
					m_pObjectRoboAtk.text = string.Format( strPlus, m_iAttack[iPage] );
				}
				if( m_iHeal[iPage] != 0 )
				{
					m_pObjectRoboHeal.text = string.Format( strPlus, m_iHeal[iPage] );
				}
			}
		}

		// Once the blink flag drops, the labels show the level values again.
		m_pObjectRoboHP.text = m_iHP[0].ToString();
		m_pObjectRoboAtk.text = m_iAttack[0].ToString();
		m_pObjectRoboHeal.text = m_iHeal[0].ToString();
	}
	
	/// <summary>
	/// Loop flags for _ImageFly and _LabelChanger; OpenScene sets them and SceneAction's close
	/// branch clears them.
	/// </summary>
	bool m_bFly = false;
	bool m_bIsBlink = false;
	/// <summary>
	/// Moves the image base linearly between +3 and -3 every 1.2 s, flipping the sign of the target
	/// at the end of each leg, until m_bFly is cleared.
	/// </summary>
	IEnumerator _ImageFly()
	{
		float 		fOffset 	= 3f;

		Transform	pTransform	= m_pTransform_RobotInmage_Base;

		Vector3 	vMoveFrom 	= pTransform.localPosition;
		Vector3 	vMoveTo 	= new Vector3( 0f, fOffset, 0f );
		
		float 		fStartTime 	= Time.time;
		float 		fDt 		= 0f;
		float 		fEt 		= 1.2f;
		
		while( m_bFly )
		{
			Vector3 vMovePer = ( vMoveTo - vMoveFrom ) * ( fDt / fEt );
			pTransform.localPosition = vMoveFrom + vMovePer;
			yield return new WaitForEndOfFrame();
			fDt = Time.time - fStartTime;
			if( fDt > fEt )
			{
				fOffset *= -1f;
				pTransform.localPosition = vMoveTo;
				vMoveFrom 	= pTransform.localPosition;
				vMoveTo 	= new Vector3( 0f, fOffset, 0f );

				fDt 		= 0f;
				fStartTime 	= Time.time;
			}
		}
	}

	void HideArrow()
	{
		m_bBlinkArrow = false;
	}

	/// <summary>
	/// Every call starts a new _ShowArrow loop; HideArrow only clears the flag these loops check.
	/// </summary>
	void ShowArrow()
	{
		m_bBlinkArrow = true;
		StartCoroutine( _ShowArrow() );
	}

	/// <summary>
	/// Each round starts an alpha animation on both arrows, then waits until both controllers
	/// report done, or the flag drops, before starting the next round. Once the flag drops, both
	/// controllers are stopped and the arrows set fully transparent.
	/// </summary>
	IEnumerator _ShowArrow()
	{
		AnimationController[] pController = new AnimationController[2];
		for( int i = 0 ; i < 2 ; i++ )
		{
			pController[i] = new AnimationController();
		}

		while( m_bBlinkArrow )
		{
			for( int i = 0 ; i < 2 ; i++ )
			{
				StartCoroutine( RUtil._Animation_Alpha( pController[i], m_pSprite_Arrow[i], 1f, 0f, 1f, E_ANIMATION_STYLE.SIN ) );
			}

			for( int i = 0 ; i < 2 ; i++ )
			{
				while( !pController[i].m_bDoneAnimation_Alpha && m_bBlinkArrow )
				{
					yield return new WaitForEndOfFrame();
				}
			}			
		}

		for( int i = 0 ; i < 2 ; i++ )
		{
			pController[i].StopAll();
			m_pSprite_Arrow[i].alpha = 0f;
		}
	}

	public void OpenPopup( bool bIsOpen )
	{
		StartCoroutine( _OpenPopup( bIsOpen ) );
	}

	/// <summary>
	/// Only sets the labels; OpenPopup shows the popup.
	/// </summary>
	public void SetPopupText( string strTitle, string strContext )
	{
		m_pLabel_Popup_Title.text = strTitle;
		m_pLabel_Popup_Context.text = strContext;
	}

	public bool GetIsPopupOpen()
	{
		return m_bIsPopupOpen;
	}

	bool m_bIsPopupOpen = false;

	/// <summary>
	/// Opening sets m_bIsPopupOpen at the start and grows the popup from scale 0. Closing keeps the
	/// flag until the shrink has finished and then deactivates the popup. Both directions run 0.2 s
	/// on a circular ease-out, inverted for closing, and m_bIsAnimate is true for the whole
	/// animation.
	/// </summary>
	IEnumerator _OpenPopup( bool bIsOpen )
	{
		m_bIsAnimate = true;

		if( bIsOpen )
		{
			m_bIsPopupOpen = true;
			m_pTransform_RoboInfo_Popup_Base.localScale = Vector3.zero;
			m_pTransform_RoboInfo_Popup_Base.gameObject.SetActive( true );
		}
		else
		{
			m_pTransform_RoboInfo_Popup_Base.localScale = Vector3.one;
		}

		float fDt = 0f;
		float fStart = Time.time;
		float fEt = 0.2f;

		while( fDt < fEt )
		{
			float fPer = RUtil.CircularEaseOut( fDt, fEt, 0f, 1f );
			if( !bIsOpen )
			{
				fPer = 1f - fPer;
			}
			m_pTransform_RoboInfo_Popup_Base.localScale = Vector3.one * fPer;
			
			yield return new WaitForEndOfFrame();
			fDt = Time.time - fStart;
		}

		if( bIsOpen )
		{
			m_pTransform_RoboInfo_Popup_Base.localScale = Vector3.one;
		}
		else
		{
			m_bIsPopupOpen = false;
			m_pTransform_RoboInfo_Popup_Base.gameObject.SetActive( false );
		}

		m_bIsAnimate = false;
	}

	/// <summary>
	/// True only when the panel object is active and almost fully faded in, at alpha above 0.99.
	/// </summary>
	public bool GetPanelShow()
	{
		if( m_pRoboPanel.gameObject.activeSelf && m_pRoboPanel.alpha > 0.99f )
		{
			return true;
		}
		return false;
	}
}

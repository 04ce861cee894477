/*
 * Keeps the player's client-side state as static fields: currencies, level and experience, the
 * robot inventory keyed by slot, five parties, friends and helper players, mail, colony progress,
 * a ten-slot sell list and event time windows. Most methods read or change these shared
 * collections directly. Inventory and friend screens reach entries through position maps that
 * SortInventory and SortFriendList rebuild by splitting entries through a chain of DivideBy*
 * buckets and then a stable multi-key sort. Parties store slot indexes mirrored by server indexes
 * so RefreshParty can re-resolve them after slots change. The level table loads lazily from a text
 * resource, then rows from an asset bundle override it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfoMyChar : BGMManager
{
	public bool ____Info______________;


	///////// Server Define
	public static System.DateTime Info_EnergyUpTime;
	public static System.TimeSpan Info_LastDungeonClearTime;
	public bool			Info_bReadyForSendMessage = true;

	/// <summary>
	/// Holds the most recently added or replaced inventory robot, as set by AddInventoryBoxItem and
	/// AddInventoryBoxItem_CheckDuplication.
	/// </summary>
	public static	_TInventoryRobot Info_GachaInventoryItem;
	public			int				Info_iMonsterPack;

	/////// Event Data

	public static long		Info_DirectTap_Ts_Start;	//	다이렉트뽑기 유효 시간
	public static long		Info_DirectTap_Ts_End;		//	다이렉트뽑기 유효 시간
	public static long		Info_Ticket_Ts_Start;		//	가챠 티켓 유효 시간
	public static long		Info_Ticket_Ts_End;			//	가챠 티켓 유효 시간
	public static int		Info_PowerUp_BonusType;		//	가챠 보정율 증가 컨텐츠
	public static long		Info_Coupon_Ts_Start;		//	쿠폰 사용 유효 시간
	public static long		Info_Coupon_Ts_End;			//  쿠폰 사용 유효 시간
	public static long		Info_Coupon_Ts_Start_JP;	//	쿠폰 사용 유효 시간 - 일본 엥카 절취선쿠폰 유효시간
	public static long		Info_Coupon_Ts_End_JP;		//  쿠폰 사용 유효 시간 - 일본 엥카 절취선쿠폰 유효시간

	//////// Extra Data
	public static DateTime	Info_dateTimeLastPay;

	//// LoadData - Server
	////////////// -------------------------------------------------------------------------------------------

	private static _TColony	tColony;

	public bool ____Info_End________;


	/////////////////////////////////////////////
	///////////////////// Boxing /// Client Set

	private static Dictionary<int, int>		m_pMonsterList_Normal;
	private static Dictionary<int, int>[]	m_pMonsterList_Represent;
	private static Dictionary<int, int>[]	m_pMonsterList_Using;
	private static Dictionary<int, int>[]	m_pMonsterList_Favorite;
	private static Dictionary<int, int>[]	m_pMonsterList_Attribute;
	private static Dictionary<int, int>[]	m_pMonsterList_Attribute_Sub;
	private static Dictionary<int, int>[]	m_pMonsterList_Type;
	private static Dictionary<int, int>[]	m_pMonsterList_Type_Sub;
	private static Dictionary<int, int>[]	m_pMonsterList_Type_Dual;
	private static Dictionary<int, int>[]	m_pMonsterList_Rare;
	private static Dictionary<int, int>		m_pMonsterList_Play;
	private static Dictionary<int, int>		m_pMonsterList_Rank;

	/// <summary>
	/// 플레이어 레벨 테이블.
	/// </summary>
	public static Dictionary<int, _TLevelSetting>	m_mapLevelTable		= new Dictionary<int, _TLevelSetting>();



	///////////////////////////////////////////
	///////////////////// Tutorial

	/// <summary>
	/// 클라이언트 튜토리얼 인덱스.
	/// </summary>
	public static int		m_iServerTutorialIndex			= 0;
	public static int		m_iTutorialProcess				= 0;
	public static int		m_iTutorialStage				= 0;
	public static int		m_iTutorialDepth				= 0;

	//// 싸움 중 확인용
	public static bool		Info_IsDungeonPlaying			= false;
	public static int		Info_PlayingDungeonIndex		= 0;
	public static long		Info_PlayingDungeonStartTS		= 0;
	public static int		Info_PlayingDungeonParty		= 0;
	public static int		Info_PlayingDungeonFriend		= 0;

	/////////////////////////////////////////////
	///////////////////// Common Data

	/// <summary> 리절트(던전 최초클리어 팝업) 표시플래그 끼워맞추기만 해주는 임시처리. </summary>
	public static bool				m_bShowResult					= false;
	public static string			m_strImage_Notice_XML			= string.Empty;
	
	/// <summary>
	/// RefreshLevel moves this up or down to match Info_iExp against the table's total-experience
	/// values; GetMaxEnergy and GetMaxCost look it up in m_mapLevelTable.
	/// </summary>
	public static int				Info_iLevel						= 1;
	/// <summary>
	/// Cumulative experience, not progress within a level; GetEXP subtracts the current level's
	/// total to get progress. RefreshLevel and GetEXP clamp negative values to 0.
	/// </summary>
	private static int				Info_iExp						= 0;
	/// <summary>
	/// Recomputed by RefreshLevel from the level table; ClearMyInfo refills Info_iEnergy to this
	/// value after recomputing it.
	/// </summary>
	public static int				Info_iMaxEnergy					= 0;
	public static int				Info_iEnergy					= 0;
	public static int				Info_iMaxFriend					= 0;
	public static System.TimeSpan	Info_EnergyTime					= new System.TimeSpan( 0, 5, 0 );
	public static bool				Info_bIsRunningTime				= false;

	/// <summary>
	/// ClearMyInfo resets gold to this same 2000 but resets gems to 0 rather than to the 500 set
	/// below.
	/// </summary>
	public static int				Info_iGold						= 2000;
	public static int				Info_iSkillUpChance				= 10;
	public static int				Info_iGem						= 500;
	public static int				Info_iTicket					= 5;
	public static int				Info_iFriendPoint				= 0;
	public static int				Info_iZetaTicket				= 5;

	public static int				Info_iUseFriendNum				= 0;
	public static int				Info_iUsePlayerNum				= 0;
	public static int				Info_iGetHelperPoint			= 0;

	//// League
	public static int					Info_iLeagueTier			= 0;
	public static int					Info_iLeaguePoint			= 0;
	public static int					Info_iLeagueRanking			= 0;
	public static bool					Info_bLeagueReward			= false;
	public static int					Info_iBeforeLeaguePoint		= 0;
	public static int					Info_iBeforeLeagueRanking	= 0;
	public static List<_TLeagueRanker>	Info_LeagueRankingList		= new List<_TLeagueRanker>();
	
	//// TimeAttack
	public static TimeSpan[]			Info_pClearTime				= new TimeSpan[3];
	public static int[]					Info_iTimeAttackRanking		= new int[3];
	public static bool[]				Info_bTimeAttackReward		= new bool[3];
	public static TimeSpan[]			Info_pBeforeClearTime		= new TimeSpan[3];
	public static int[]					Info_iBeforeTimeAttackRanking	= new int[3];
	public static List<_TTimeAttackRanker>[]	Info_TimeAttackRankingList	= new List<_TTimeAttackRanker>[3];


	////////////////---------------

	//// Gacha result와의 연계 전용
	private static int				Info_GachaGetItem				= 0;

	/// <summary>
	/// The accessors below index this array directly, so an index outside 0-10 throws
	/// IndexOutOfRangeException.
	/// </summary>
	private static int[]			Info_GachaGetItem2				= new int[11];	//	11연차 전용.

	//// PowerUp result와의 연계. TShowRobotInfo.cs, TLobbyBase.cs, TLobbyPowerUp.cs.
	public static int							Info_PowerUpItemSkillLv			= 0;

	//// PowerUp, Awake, Survival 공용
	public static Queue<_TInventoryRobot>		Info_GachaInventoryItem11		= new Queue<_TInventoryRobot>();

	//// Boss전 친구 정보 (친구리스트와 별개)
	public static _TFriendList Info_FindFriend = new _TFriendList(true);

	/// <summary>
	/// Mirrors the PlayerPrefs key written by SetDataTranse. Nothing in this class reads the key
	/// back, so the field starts false each run until SetDataTranse is called.
	/// </summary>
	private static bool				     	Info_DataTranse				    = false;

	public static int						Info_MailBoxRefreshCoolTime		= 60;		// 최초 로드시 갱신, 이후는 SetMailBoxRefreshTime 으로 갱신.
	/// <summary>
	/// A default DateTime is DateTime.MinValue; SetMailBoxRefreshTime replaces it with the current
	/// time when the mailbox is opened.
	/// </summary>
	public static DateTime					Info_LastMailBoxOpenTime		= new DateTime();

	public static bool						Info_IsGameLoad					= false;	// data download end = true

	public static int				        Info_iIngameTotalTurn           = 0;		// N턴에 클리어 업적 계산용
	public static bool                      ChangeTestServer                = false;
	public static bool                      Gallavel_ShowPopButton            = true;		// Gallavel 스토어 배지뷰 꺼주기
	public static bool						Gallavel_CheckBoosting			= true;

	public static int						Info_ContextListMoveCenterDone	= 0;		// 약간 특별한 연출 또는 체크. 상점 커넥션메뉴 열릴때 중앙으로 이동 중인지.

	/// <summary>
	/// Ten box indexes of inventory robots marked for sale, with -1 meaning an empty slot. The
	/// array starts filled with 0, so ResetSellList has to run first, or AddSellList finds no -1
	/// slot and every slot reads as box 0.
	/// </summary>
	public static int[]						m_iSellList					    = new int[10];
	
	/// <summary>
	/// 1 캐릭 : ServerData 하나씩 대응(스테이지에서 틀려짐)
	/// </summary>
	public static Dictionary<int, _TInventoryRobot>		Info_MonsterList				= new Dictionary<int, _TInventoryRobot>();
	private static int									Info_MaxMyInventorySize			= 20;
	
	/// <summary>
	/// 1 캐릭 : ServerData 하나씩 대응(스테이지에서 틀려짐)
	/// </summary>
	private static Dictionary<int, int>					Info_Sorted_MonsterList			= new Dictionary<int, int>();
	public static EInventory_Sort m_eInventory_Sort		= EInventory_Sort.By_GetTime;

	/// <summary>
	/// Keyed by position in Info_FriendList. AddPlayPlayerList sets each robot's m_iSlotIndex to
	/// that same position, which is why the friend sorts can use bucket values to index
	/// Info_FriendList.
	/// </summary>
	public static Dictionary<int, _TInventoryRobot>		Info_Friend_MonsterList			= new Dictionary<int, _TInventoryRobot>();
	/// <summary>
	/// Filled from saved data by LoadFriendList and compared against in GetNewFriendCount to spot
	/// friends added since the last save.
	/// </summary>
	public static List<long>							Info_BeforeFriend				= new List<long>();

	public static List<_TFriendList>					Info_FriendList					= new List<_TFriendList>();
	/// <summary>
	/// Candidate helper players; AddPlayPlayerList copies up to three of them into Info_FriendList,
	/// and UseFriend or CheckDeletePlayerList remove them by player index.
	/// </summary>
	public static List<_TFriendList>					Info_PlayPlayerList				= new List<_TFriendList>();
	/// <summary>
	/// Maps display position to an index shared by Info_FriendList and Info_Friend_MonsterList;
	/// SortFriendList writes it.
	/// </summary>
	public static Dictionary<int, int>					Info_Sorted_FriendList			= new Dictionary<int, int>();
	public static EFriend_Sort m_eFriend_Sort			= EFriend_Sort.By_Attribute;

	/// <summary>
	/// Number of inventory entries per robot index, stale until Refresh_RobotCount_Per_RobotIndex
	/// runs after the inventory changes. Empty placeholder boxes are counted as well, under
	/// whatever robot index they carry.
	/// </summary>
	private static Dictionary<int, int>					Info_RobotCount_Per_RobotIndex	= new Dictionary<int, int>();
	
	
	/// <summary>
	/// Mission & Daily Bonus
	/// </summary>
	public static Dictionary<int, _DailyBonus>			Info_DayBonusList				= new Dictionary<int, _DailyBonus>();

	/////// Event Data

	public static bool			Info_DirectTap_Enable					= false;	//	다이렉트뽑기 이벤트 활성화용
	public static bool			Info_Ticket_Enable						= false;	//	티켓 이벤트 활성화용
	public static int			Info_SpecialGachaEvent					= 0;		// 스페셜 가챠 - 이벤트 중복 여부 체크.

	public static bool			Info_IsShowCouponMenu					= false;	// 일본 - 쿠폰뽑기 할때 메뉴 진입버튼 뜨게 하면 좋겠다고 해서 추가.

	public static string		Info_GameServer							= string.Empty;
	public static string		Info_LoginServer						= string.Empty;
	public static string		Info_PatchServer						= string.Empty;

	//추천 보너스
	public static int			Info_iRecommendCount					= 0;
	public static bool			Info_bRecommended						= false;

	//과금 달성 보너스
	public static int			Info_iPayedCount						= 0;
	public static int			Info_iPayedGemCount						= 0;
	public static bool			Info_bIsGotPayedInfo					= false;


	/////////////////////////////////////////////
	///////////////////// Captine

	private static List <int>	Info_Operator_Owned						= new List<int>();
	private static int			Info_Operator_Selected					= 0;
	public static int			Info_Ship								= 0;

	/// <summary>
	/// Computed by RefreshInventoryNewCount as the number of robots whose server index is absent
	/// from the last saved inventory list.
	/// </summary>
	public static int			m_iInventoryNewRobotCount   = 0;
	/// <summary>
	/// Server indexes of the saved inventory, loaded by RefreshInventoryNewCount and read by
	/// GetIsNewRobot.
	/// </summary>
	private static List<long> m_listInventory = new List<long>();
	/// <summary>
	/// Mail shown in the mailbox; AddMail diverts some type-2 mails to Info_Friend_Request instead.
	/// </summary>
	private static List<_TMail>	Info_Friend_Mail_List					= new List<_TMail>();
	public static List<_TMail>	Info_Friend_Request						= new List<_TMail>();


	public static bool			m_bIsAccept								= false;

	
	public static string		Info_Name								= "Client Alone";
	public static int			Info_Type								= 1;
	public static string		Info_Notice								= string.Empty;
	public static string		Info_Notice_Capsule						= string.Empty;
	public static string		Info_UID								= string.Empty;
	public static string		Info_PhoneNumber						= string.Empty;
	public static int			Info_iLoginCount						= 0;
	
	public static int			Info_iBeginnerLoginCount				= 1;
	public static bool			Info_bisBeginnerLogin					= false;

	
	///--- 현재 컬러니 체크..... 현재는 6000번대까지만 ... 적용되도록
	public static int			Info_LastCompleteColony					= 0;
	public static int			Info_LastPlayColony						= 0;
	
	public static int			Info_LastCompleteColony2				= 5000;
	public static int			Info_LastPlayColony2					= 5000;
	
	public static int			Info_LastCompleteColony3				= 6000;
	public static int			Info_LastPlayColony3					= 6000;
	
	public static int			Info_LastEntranceColony					= 0;

	/// <summary>
	/// Progress for colony indexes in the 2000s, as IsCompleteColony and IsPlayedColony route them
	/// here.
	/// </summary>
	public static int			Info_LastCompleteOperationColony		= 0;
	public static int			Info_LastPlayOperationColony			= 0;

	public static bool			Info_IsThisColonyCleared				= false;

	public static int			Info_ColonyNumberForShowOperation		= 195;
	/// <summary>
	/// The 375 and 5375 values match the literals SetLastCompleteColony writes into the first and
	/// second tracks when a later track advances.
	/// </summary>
	public static int			Info_ColonyNumberForShowHero			= 375;
	public static int			Info_ColonyNumberForShowLegend			= 5375;

	/// <summary>
	/// Per-colony play records, consulted by IsCompleteColony and IsPlayedColony only for indexes
	/// outside the track ranges, and by IsHaveNewColony for any index.
	/// </summary>
	private static Dictionary<int, _TColonyPlayInfo>	Info_ColonyPlay		= new Dictionary<int, _TColonyPlayInfo>();
	
	/// <summary>
	/// 선택된 컬러니 인덱스.
	/// </summary>
	private static int			Info_PlayGameIndex						= 12;


	//// Add By New
	public static Dictionary<int, int> Info_PlayGameEnergy = new Dictionary<int, int>();
	public static bool m_bIsFirstRunApp = false;
	public static bool m_bIsCheckLogin = false;		//	이 변수가 Login시점인지 체크하는 변수. true이면 로그인 상태
	public static bool m_bIsCheckBeginnerLogin = false;//	초보자 보상을 받기 위한 Login에서만 사용됨. 일반 로그인으로는 초가잔 보상을 받을 수 없음

	////
	//// Play Data
	public static bool m_bIsTutorialDungeon = false;
	public static bool m_bIsRobotInPosition = false;
	public static bool m_bIsWaitCombo = false;
	public static bool m_bIsPlayerAttack = false;
	public static bool m_bIsMonsterAttack = false;
	public static bool m_bIsWaitArrow = false;
	public static int m_iDropCount = 0;
	public static bool m_bIsForcedDrop = false;
	public static bool m_bisWaitResult = false;
	public static bool m_bisWaitPowerUp = false;
	public static bool m_bisWaitGacha = false;
	public static bool m_bIsWaitSkill = false;


	//// Party Data
	
	/// <summary>
	/// [파티번호, 파티유닛] 파티에 넣은 인벤토리 박스 번호
	/// </summary>
	public static int[,]				Info_Party				= new int[5,5];

	////-------------- 1 캐릭 : 1 ServerData 서버기준
	/// <summary>
	/// [파티번호, 파티유닛] 파티에 넣은 서버 data 번호 : 파티~5
	/// </summary>
	public static long[,]				Info_ServerParty		= new long[5,5];

	//// Friend Temp Data
	public static _TFriendList			Info_Friend_Data;
	public static bool					Info_UseFriend			= false;

	public static int					Info_Friend_AddPointDungeon		= 0;

	/// <summary>
	/// Kept within 0-4 by AddSelectParty, SubSelectParty and SetSelectParty, matching the five rows
	/// of the party arrays.
	/// </summary>
	private static int					m_iSelectParty				= 0;
	public static bool					Info_bGetFriendPoint		= false;

	//////// New Setting
	public static long					Info_RepresentZM			= 0;

	private static bool					m_bGaraOK					= false;
	private static int					m_iSortSubject				= 0;
	
	/// <summary>
	/// find max energy.
	/// </summary>
	/// <returns>The max energy.</returns>
	public static int GetMaxEnergy()
	{
		// Does not load the level table itself, so it returns 0 when the table is still empty;
		// RefreshLevel loads the table before calling it.
		if( m_mapLevelTable.ContainsKey( Info_iLevel ) == true )
			return m_mapLevelTable[Info_iLevel].m_iEnergy;

		return 0;
	}
	public static int GetMaxCost()
	{
		// Base cost of the current level plus the operator-skill bonus; when the level has no
		// table row, the result is 0 without the bonus.
		if( m_mapLevelTable.ContainsKey( Info_iLevel ) == true )
			return m_mapLevelTable[Info_iLevel].m_iCost + Info.GetOperatorSkillCost();

		return 0;
	}
	public static int GetMaxFriend()
	{
		return Info_iMaxFriend;
	}
	
	////////////// 도감,진화용 가챠 겟 아이템
	public static void SetGachaGetItem( int iItem )
	{
		// Marks the robot's m_iOtherIndex as owned in the robot book, looking the robot up through
		// Info's robot manager with the stored index.
		Info_GachaGetItem = iItem;
		GameManager.Instance.m_pRobotBookManager.SetRobotHave(Info.GetRobotManager().GetRobot(Info_GachaGetItem).m_iOtherIndex);
	}
	public static void SetGachaGetItem2( int iItem, int iIndex )
	{
		Info_GachaGetItem2[iIndex] = iItem;
	}
	
	public static int GetGachaGetItem()
	{
		return Info_GachaGetItem;
	}
	public static int GetGachaGetItem2( int iIndex )
	{
		return Info_GachaGetItem2[iIndex];
	}
	public static void ClearGachaGetItem()
	{
		Info_GachaGetItem = 0;		
	}
	public static void ClearGachaGetItem2( int index)
	{
		Info_GachaGetItem2[index] = 0;
	}

	////////// 메일 갱신 딜레이 체크
	////////// 
	public static bool GetIsMailBoxRefresh()
	{
		// Whole seconds since the last open are compared with the cooldown: with the default 60,
		// an open 45 seconds ago gives 45 < 60 and returns false, while 60 seconds or more returns
		// true.
		var		ts	= RUtil.GetTimeNow() - Info_LastMailBoxOpenTime;
		int		i	= (int)ts.TotalSeconds;
		
		if ( i < Info_MailBoxRefreshCoolTime )
		{
			return false;
		}
		
		return true;
	}

	public static void SetMailBoxRefreshTime()
	{
		// Call when the mailbox is opened so the next GetIsMailBoxRefresh measures the cooldown
		// from now.
		Info_LastMailBoxOpenTime	= RUtil.GetTimeNow();
	}
	// ------------------------------
	
	////////// 유저 데이타 이전 체크 로직
	///
	public static void SetDataTranse( bool bSet )
	{
		////// PlayerPrefs Apply
		if( bSet )
			PlayerPrefs.SetInt( ( "DataTranse" ), 1 );
		else
			PlayerPrefs.SetInt( ( "DataTranse" ), 0 );
		
		Info_DataTranse = bSet;
	}
	
	public static bool IsDataTranse()
	{
		return Info_DataTranse;
	}

	//////--------
	/// <summary>
	/// 보유 가능 로봇수 반환.
	/// </summary>
	/// <returns></returns>
	public static int GetMaxInventorySize()
	{
		return Info_MaxMyInventorySize;
	}

	public static void SetMaxInventorySize(int iSize)
	{
		Info_MaxMyInventorySize = iSize;
	}

	/////////////////////////////////////////
	///////////////////// Server Valid Data Check
	
	public static bool GetDirectTapAvailable()
	{
		// The bitwise & on two bools evaluates RUtil.GetIsAvailable even when the flag is false;
		// the result is the same as with &&.
		return Info_DirectTap_Enable & RUtil.GetIsAvailable( Info_DirectTap_Ts_Start, Info_DirectTap_Ts_End );
	}

	public static bool GetTicketAvailable()
	{
		// Unlike the direct-tap check, Info_Ticket_Enable is not consulted; only the time window
		// decides.
		return RUtil.GetIsAvailable( Info_Ticket_Ts_Start, Info_Ticket_Ts_End );
	}
	
	public static bool GetCouponAvailable(bool bIsJapanese = false)
	{
	// The Japanese coupon window uses its own start and end pair; otherwise the general coupon
	// window is checked.
	if(bIsJapanese)
		return RUtil.GetIsAvailable( Info_Coupon_Ts_Start_JP, Info_Coupon_Ts_End_JP );
	else
		return RUtil.GetIsAvailable( Info_Coupon_Ts_Start, Info_Coupon_Ts_End );
	}


	//////--------
		
	public static void SetSelectCaptine( int iSelect )
	{
		Debug.Log ("   ---------------- Select Captine - " + iSelect);
		Info_Operator_Selected = iSelect;
	}
	
	public static int GetSelectCaptine( )
	{
		return Info_Operator_Selected;
	}
	
	
	public static int GetOperatorCount()
	{
		return Info_Operator_Owned.Count;
	}
	
	public static bool IsHaveOperator( int iIndex )
	{
		int     i;

		// Linear search through the owned list; the first equal entry returns true.
		for( i = 0; i < Info_Operator_Owned.Count; i++ )
			if( Info_Operator_Owned[i] == iIndex )
				return	true;
		
		return false;
	}

	
	public static void AddOperator( int iIndex )
	{
		Info_Operator_Owned.Add( iIndex );
	}
	
	
	/// <summary>
	/// 보유중인 오퍼레이터의 번호를 출력.
	/// </summary>
	/// <returns>The operator.</returns>
	/// <param name="iIndex">Index.</param>
	public static int GetOperator( int iIndex )
	{
		// Out-of-range indexes at or above Count return 0, but a negative index passes this test
		// and makes the list indexer throw.
		if( Info_Operator_Owned.Count > iIndex )
			return Info_Operator_Owned[iIndex];
		
		return 0;
	}

	public static void Initialize( )
	{
	}

	
	public static bool GetIsOverInventory()
	{
		// Strictly greater: with the default size of 20, 20 robots is not over and 21 is. Only
		// non-empty boxes are counted, so placeholders left by removals do not count.
		if( GetInventoryRobotCount() > GetMaxInventorySize() )
            return true;

		return false;
	}
	
	public static void Refresh_RobotCount_Per_RobotIndex()
	{		
		// Cleared first so counts rebuild from zero. The loop reads keys 0..Count-1 of
		// Info_MonsterList, so a gap in the keys throws KeyNotFoundException.
		Info_RobotCount_Per_RobotIndex.Clear();
		
		for( int i = 0; i < Info_MonsterList.Count; i++ )
		{	
			if( Info_RobotCount_Per_RobotIndex.ContainsKey( Info_MonsterList[i].m_iRobotIndex ) == false )
				Info_RobotCount_Per_RobotIndex.Add( Info_MonsterList[i].m_iRobotIndex, 1 );
			else
			{						
				// Remove and Add with the incremented value is the same as raising the count by
				// one; a robot seen three times ends at 3.
				int iTemp = Info_RobotCount_Per_RobotIndex[Info_MonsterList[i].m_iRobotIndex] + 1;
				Info_RobotCount_Per_RobotIndex.Remove( Info_MonsterList[i].m_iRobotIndex );
				Info_RobotCount_Per_RobotIndex.Add( Info_MonsterList[i].m_iRobotIndex, iTemp );
			}		
		}
	}
	
	/// <summary>
	/// 16진 로봇 클라용 개수 카운팅 함수
	/// </summary>
	/// <returns></returns>
	public static int GetInventoryRobotCount()
	{
		// Info_MonsterList.Count includes empty placeholders left by removals, so this loop counts
		// only entries whose IsEmpty is false.
		int iCount = 0;
		for( int i = 0; i < Info_MonsterList.Count; i++ )
		{
			if( Info_MonsterList[i].IsEmpty() == false )
				iCount++;
		}
		return iCount;
	}
	
	/// <summary>
	/// 친구 관련 함수들 기존 코드 최대한 활용해서 수정
	/// </summary>
	/// <returns></returns>
	public static int GetFriendCount()
	{
	// Counts friend robots, which includes helper players copied in by AddPlayPlayerList, not only
	// real friends.
	return Info_Friend_MonsterList.Count;
	}
	
	/// <summary>
	/// Counts only entries whose m_bIsFriend is set; GetMyFriendCount counts every entry, helper
	/// players included.
	/// </summary>
	public static int GetTrueFriendCount()
	{
		int iCount = 0;
		
		foreach(_TFriendList fl in Info_FriendList)
		{
			if(fl.m_bIsFriend)
			{
				iCount++;
			}
		}
		
		return iCount;
	}

	public static int GetMyFriendCount()
	{
		return Info_FriendList.Count;
	}
	
	/// <summary>
	/// Counts real friends whose index is absent from Info_BeforeFriend, so LoadFriendList has to
	/// run first. Example: friends A, B and C with only A saved before gives 2.
	/// </summary>
	public static int GetNewFriendCount()
	{
		int iCount = 0;
		
		for(int i=0; i<Info_FriendList.Count; i++)
		{
			if(Info_FriendList[i].m_bIsFriend == false)	continue;
			
			bool bIsNew = true;
			
			for(int j=0; j<Info_BeforeFriend.Count; j++)
			{
				if(Info_BeforeFriend[j] == Info_FriendList[i].m_lFriendIndex)
				{
					bIsNew = false;
				}
			}
			
				 if(bIsNew) iCount++;
		}
		
		return iCount;
	}
    	
    /// <summary>
    /// Saves the current list; once saved, a later LoadFriendList into Info_BeforeFriend makes
    /// these friends no longer count as new.
    /// </summary>
    public static void SaveFriendList()
	{
		GameManager.Instance.m_pSaveManager.SaveFriendData(Info_FriendList);
	}
	
	public static void LoadFriendList()
	{
		GameManager.Instance.m_pSaveManager.LoadFriendData(Info_BeforeFriend);
	}
	
	/// <summary>
	/// 인벤토리 기존로봇 및 신규로봇 저장하고 신규로봇 계산
	/// </summary>
	public static void SaveInventoryData()
	{
		// Saves the whole inventory; RefreshInventoryNewCount compares against what was last
		// saved, so saving after a refresh marks every current robot as seen.
		GameManager.Instance.m_pSaveManager.SaveInventoryData(Info_MonsterList);
	}
	
	public static void RefreshInventoryNewCount()
	{		
		// Loads into the same list that GetIsNewRobot reads, so that method reflects the last
		// refresh.
		GameManager.Instance.m_pSaveManager.LoadInventoryData(m_listInventory);
		m_iInventoryNewRobotCount = 0;
		for(int i=0; i<Info_MonsterList.Count; i++)
		{
			// Entries whose robot index is 0 or below are not counted; a robot counts as new when
			// no saved server index equals its m_lServerIndex.
			if(Info_MonsterList[i].m_iRobotIndex > 0)
			{
				bool bIsNew = true;
				for(int j=0; j<m_listInventory.Count; j++)
				{
					if( Info_MonsterList[i].m_lServerIndex == m_listInventory[j] )
					{
						bIsNew = false;
					}
				}
				
				if(bIsNew) m_iInventoryNewRobotCount += 1;
			}
		}
	}
	
	/// <summary>
	/// 진화용 로봇중에서 신규로봇 체크
	/// </summary>
	/// <returns></returns>
	public static bool GetIsNewRobot(long lServerIndex)
	{
		// Returns true for any server index absent from m_listInventory, including when
		// RefreshInventoryNewCount has not yet loaded it.
		foreach(long lIndex in m_listInventory)
		{
			if( lServerIndex == lIndex )
			{
				return false;
			}
		}	
		
		return true;
	}
	
	/// <summary>
	/// 진화재료 보유수 관련 함수
	/// </summary>
	/// <returns></returns>
	public static int GetInventoryRobotHave( int iRobotIndex )
	{
		// Returns 0 for robot indexes absent from the count map; the result is only as current as
		// the last Refresh_RobotCount_Per_RobotIndex.
		if( Info_RobotCount_Per_RobotIndex.ContainsKey( iRobotIndex ) == true )
			return Info_RobotCount_Per_RobotIndex[iRobotIndex];

		return 0;
	}
	
	
	/////////////////////////////////
	/////////// Mail Funtion
	/////////////////////////////////

	public static void ClearMail()
	{
		// Clears only the mailbox list; Info_Friend_Request is left as it is.
		Info_Friend_Mail_List.Clear();
	}
	
	public static void AddMail( _TMail tMail )
	{
		// Type-2 mails take one of three paths: from someone already a friend, the mail goes to
		// Info_Friend_Request without a duplicate check; when a type-2 mail from the same friend
		// index is already in the mailbox, it goes to Info_Friend_Request unless a request with
		// the same m_strUniqueID is already there; otherwise it joins the mailbox. Other types are
		// always appended to the mailbox.
		if(tMail.m_iType == 2)
		{
			// 친구 링크는 있지만 메일이 온 것을 DB에 저장하지 못해 중복되는 메일이 들어옴.
			if(IsMyFriend(tMail.m_pFriend.m_lFriendIndex))
			{
            	Info_Friend_Request.Add( tMail );
				return;
			}
			
			for(int i=0; i<Info_Friend_Mail_List.Count; i++)
			{
				if( Info_Friend_Mail_List[i].m_iType == 2 )
				{
					_TMail		tTempMail = Info_Friend_Mail_List[i];
					
					if( tTempMail.m_pFriend.m_lFriendIndex == tMail.m_pFriend.m_lFriendIndex )
					{
						int		j;
						for(j=0; j<Info_Friend_Request.Count; j++)
						{
							if(Info_Friend_Request[j].m_strUniqueID == tMail.m_strUniqueID)
							{
								return;
							}
						}
						
						Info_Friend_Request.Add( tMail );				
						return;
					}
				}
			}
		}
	Info_Friend_Mail_List.Add( tMail );
	}
	
	public static int GetMailCount()
	{
		return Info_Friend_Mail_List.Count;
	}
	
	public static int GetNewMailCount()
	{
		int iTemp = 0;
		
		for(int i=0; i<Info_Friend_Mail_List.Count; i++)
		{
			_TMail	tMail = Info_Friend_Mail_List[i];
			
			// Counts mails whose sender is not marked as a friend.
			if(tMail.m_pFriend.m_bIsFriend == false)	iTemp += 1;
		}
		
		return iTemp;
	}

	public static int GetRecommendRewardCount()
	{
		// Recommendations earned minus rewards already received; the result is not clamped and
		// goes negative if more rewards are recorded than recommendations.
		int iTemp = Info_iRecommendCount - Lobby_Recommendation.m_map_Recommend_Reward_Get.Count;
		return iTemp;
	}

	public static void SetLastCompleteColony( int iColonyIndex )
	{
		// Only the track that owns the index keeps it; the others take fixed values. Example: 5123
		// sets the first track to 375, the second to 5123 and the third back to 6000.
		if( iColonyIndex < 5000 )
		{
			Info_LastCompleteColony		 = iColonyIndex;
			Info_LastCompleteColony2	 = 5000;
			Info_LastCompleteColony3	 = 6000;
		}
		else if( iColonyIndex < 6000 )
		{
			Info_LastCompleteColony		 = 375;
			Info_LastCompleteColony2	 = iColonyIndex;
			Info_LastCompleteColony3	 = 6000;
		}
		else
		{
			Info_LastCompleteColony		 = 375;
			Info_LastCompleteColony2	 = 5375;
			Info_LastCompleteColony3	 = iColonyIndex;
		}
	}
	
	/////////////////////////////////////////////
	///////////////////// Colony※※ 주의

	public static bool GetColonyPlayData(int iIndex, out _TColonyPlayInfo tColonyData)
	{
		// The out value is set to a default first, so callers get a value even when the method
		// returns false.
		tColonyData = new _TColonyPlayInfo();

		if(!Info_ColonyPlay.ContainsKey(iIndex)) return false;
	
		tColonyData = Info_ColonyPlay[iIndex];

		return true;
	}
	/// <summary>
	/// Sets the second and third tracks to 0, not to their 5000 and 6000 starting values, and
	/// empties the per-colony play records.
	/// </summary>
	public static void ResetColonyPlayData()
	{
		Info_LastCompleteColony				= 0;
		Info_LastPlayColony					= 0;
		Info_LastCompleteColony2			= 0;
		Info_LastPlayColony2				= 0;
		Info_LastCompleteColony3			= 0;
		Info_LastPlayColony3				= 0;
		Info_IsThisColonyCleared			= false;
		
		Info_LastEntranceColony				= 0;

		Info_LastCompleteOperationColony	= 0;
		Info_LastPlayOperationColony		= 0;

		Info_ColonyPlay.Clear();
	}
	
	public static void RefreshColonyPlay(_TColonyPlayInfo tPlayInfo)
	{
		// Inserts the record or replaces the one with the same colony index.
		if(Info_ColonyPlay.ContainsKey(tPlayInfo.m_iColonyIndex))	Info_ColonyPlay[tPlayInfo.m_iColonyIndex] = tPlayInfo;
		else														Info_ColonyPlay.Add(tPlayInfo.m_iColonyIndex, tPlayInfo);
	}

	/// <summary>
	/// iColonyIndex의 컬러니를 클리어했는지 체크.
	/// </summary>
	/// <returns><c>true</c>, if colony was ised, <c>false</c> otherwise.</returns>
	/// <param name="iColonyIndex">Colony index.</param>
	public static bool IsCompleteColony(int iColonyIndex)
	{
		// Integer division by 1000 chooses the track: 237 gives 0 and compares with the first
		// track, 5123 gives 5 and uses the second, 6010 gives 6 and uses the third; any other
		// result, such as 9 for 9011, falls back to the per-colony record.
		switch(iColonyIndex/1000)
		{
		// 겨북
		case 0:
			return (Info_LastCompleteColony >= iColonyIndex);
		// 궁천
		case 2:
			return (Info_LastCompleteOperationColony >= iColonyIndex);
		// 레전드
		case 5:
			return (Info_LastCompleteColony2 >= iColonyIndex);
		case 6:
			return (Info_LastCompleteColony3 >= iColonyIndex);
		}
		
		if(Info_ColonyPlay.ContainsKey(iColonyIndex)) return Info_ColonyPlay[iColonyIndex].m_bCompleted;
		return false;
	}
	
	/// <summary>
	/// iColonyIndex이하 모든 던전을 지웠는지 체크
	/// </summary>
	/// <param name="iIndex">Index.</param>
	public static bool IsAllCompleteColony(int iIndex)
	{
		// Starts at the first colony of the group of ten, so 237 becomes 231. It follows
		// GetColony_Next while each index is complete, and stops when the next index repeats or
		// jumps by more than 1, for example 235 to 241; the index jumped to is not checked.
		int iTempIndex = iIndex / 10 * 10 + 1;
		
		int	prevColonyIndex = 0;
		while(true)
		{
			if(IsCompleteColony(iTempIndex) == false) return false;
			prevColonyIndex	= iTempIndex;
			iTempIndex = Info_GameManager.Instance.m_pColony_Manager.GetColony_Next(iTempIndex);
			
			if((iTempIndex == prevColonyIndex) || (iTempIndex - prevColonyIndex > 1)) break;	//	현재 던전 리스트 끝
		}
		

		return true;
	}
	public static int GetLastTutorialStage()
	{
		// Checks colonies 9011, 9021, 9031, 9041 and 9051 in turn and returns 1 to 5 for the first
		// one not complete, or 6 when all five are; being 9000s, they are decided by per-colony
		// records.
		int iTutoStageIndex			= 0;
		int iRequireColonyIndex		= 0;
		
		for( int i = 0; i < 5; i++ )
		{
			iTutoStageIndex++;

			iRequireColonyIndex		= 9001 + ( ( ( int )i + 1 ) * 10 );
			if( IsCompleteColony( iRequireColonyIndex ) == false )
			{
				return iTutoStageIndex;
			}
		}

		return ( iTutoStageIndex + 1 );
	}

	public static bool IsPlayedColony(int iColonyIndex)
	{
		// Same track routing as IsCompleteColony, comparing against the last played index of each
		// track.
		switch(iColonyIndex/1000)
		{
		case 0:
			return (Info_LastPlayColony >= iColonyIndex);
		case 2:
			return (Info_LastPlayOperationColony >= iColonyIndex);
		case 5:
			return (Info_LastPlayColony2 >= iColonyIndex);
		case 6:
			return (Info_LastPlayColony3 >= iColonyIndex);
		}
		
		if(Info_ColonyPlay.ContainsKey(iColonyIndex)) return Info_ColonyPlay[iColonyIndex].m_bPlayed;
		return false;
	}
	
	/// <summary>
	/// iColonyIndex이하 모든 던전중 아직 플레이 안한 던전이 있는지 체크
	/// </summary>
	/// <param name="iIndex">Index.</param>
	public static bool IsHaveNewColony(int iColonyIndex)
	{		
		// Walks the group the same way as IsAllCompleteColony but only checks whether a per-colony
		// record exists; the range tracks are not consulted.
		int iTempIndex = iColonyIndex / 10 * 10 + 1;

		int	prevColonyIndex = 0;
		while(true)
		{
			if(Info_ColonyPlay.ContainsKey(iTempIndex) == false)	return true;
			prevColonyIndex	= iTempIndex;
			iTempIndex = Info_GameManager.Instance.m_pColony_Manager.GetColony_Next(iTempIndex);
			if((iTempIndex == prevColonyIndex) || (iTempIndex - prevColonyIndex > 1)) break;//	현재 던전 리스트 끝
		}
		return false;
	}

	
	/// <summary>
	/// 선택된 컬러니 지정.
	/// </summary>
	/// <param name="iIndex">Index.</param>
	public static void SetSelectDungeonIndex( int iIndex )
	{
		// Also caches the colony data, which GetSelectDungeonInfo returns until the next
		// selection.
		Info_PlayGameIndex = iIndex;
		
		tColony						= Info_GameManager.Instance.m_pColony_Manager.GetColonyData_Data(iIndex);
	}
	
	public static int GetSelectDungeonIndex()
	{
		return Info_PlayGameIndex;
	}
	
	public static _TColony GetSelectDungeonInfo()
	{
		return tColony;
	}

	
	
	/// <summary>
	/// 던전 클리어 체크.
	/// </summary>
	public static void CheckDungeonComplete()
	{
		// Only indexes below 1000 advance the first track, and only forward; the PlayerPrefs value
		// "LastCompleteColony" is written even when nothing changed.
		if( ( Info_PlayGameIndex < 1000 ) && ( Info_PlayGameIndex > Info_LastCompleteColony ) )
		{
			Info_LastCompleteColony = Info_PlayGameIndex;
		}
		
		PlayerPrefs.SetInt("LastCompleteColony",Info_LastCompleteColony);
	}

	
	public static void CheckDungeonPlay( int iPlayDungeon )
	{
		if( ( iPlayDungeon < 1000 ) && ( iPlayDungeon > Info_LastPlayColony ) )
		{
			Info_LastPlayColony = Info_PlayGameIndex;
		}
	}
	
	public static int GetLastDungeon( )
	{
		// The next colony after the last completed one on the first track; the three variants
		// below do the same for the other tracks.
		return Info_GameManager.Instance.m_pColony_Manager.GetColony_Next( Info_LastCompleteColony );
	}
	
	public static int GetLastOperationDungeon( )
	{
		return Info_GameManager.Instance.m_pColony_Manager.GetColony_Next( Info_LastCompleteOperationColony );
	}
	
	public static int GetLastDungeon2( )
	{
		return Info_GameManager.Instance.m_pColony_Manager.GetColony_Next( Info_LastCompleteColony2 );
	}

	public static int GetLastDungeon3( )
	{
		return Info_GameManager.Instance.m_pColony_Manager.GetColony_Next( Info_LastCompleteColony3 );
	}

	
	public static bool IsMyFriend(long lFriendIndex)
	{
		// Non-positive indexes are never friends; the first entry with a matching index decides,
		// through its m_bIsFriend flag.
		if(lFriendIndex <= 0) return false;
				
		for(int i = 0; i < Info_FriendList.Count; i++)
		{
			if(Info_FriendList[i].m_lFriendIndex == lFriendIndex)
			{
				if(Info_FriendList[i].m_bIsFriend)	return true;
				else								return false;
			}
		}
		
		return false;
	}
	
	public static void UseFriend(long lFriendIndex)
	{
		// A matching real friend gets its m_TimeUsed stamped and the method returns; otherwise the
		// first helper player with that index is removed from Info_PlayPlayerList.
		if(lFriendIndex <= 0) 
			return;
				
		for(int i = 0; i < Info_FriendList.Count; i++)
		{
			if(Info_FriendList[i].m_lFriendIndex == lFriendIndex)
			{
				if(Info_FriendList[i].m_bIsFriend)
				{
					_TFriendList tFriend;
					// The element is copied out, changed and stored back, which updates the list
					// whether it holds values or references.
					tFriend = Info_FriendList[i];
					tFriend.m_TimeUsed = RUtil.GetTimeNow();
					Info_FriendList[i] = tFriend;
					return;
				}
			}
		}
		
		for(int i = 0; i < Info_PlayPlayerList.Count; i++)
		{
			if(Info_PlayPlayerList[i].m_lFriendIndex == lFriendIndex)
			{
				Info_PlayPlayerList.Remove(Info_PlayPlayerList[i]);
				break;
			}
		}
	}
	
	public static void CheckDeletePlayerList(long lFriendIndex)
	{
		if(lFriendIndex <= 0) return;
		
		// Removes only the first helper player with this index; Info_FriendList is not touched.
		for(int i = 0; i < Info_PlayPlayerList.Count; i++)
		{
			if(Info_PlayPlayerList[i].m_lFriendIndex == lFriendIndex)
			{
				Info_PlayPlayerList.Remove(Info_PlayPlayerList[i]);			
				break;
			}
		}
	}

	
	public static void AddSelectParty()
	{
		m_iSelectParty++;
		
		// Clamped at 4, the last party row of Info_Party.
		if( m_iSelectParty > 4 )
		{
			m_iSelectParty = 4;
		}
	}
	
	public static void SubSelectParty()
	{	
		m_iSelectParty--;
		
		if( m_iSelectParty < 0 )
		{
			m_iSelectParty = 0;
		}
	}
	
	public static int GetSelectParty()
	{
		return	m_iSelectParty;
	}
	
	public static void SetSelectParty( int iPartyIndex )
	{
		// Clamps into 0-4: 7 becomes 4 and -2 becomes 0.
		if( iPartyIndex > 4 )
		{
			iPartyIndex = 4;
		}
		else if( iPartyIndex < 0 )
		{
			iPartyIndex = 0;
		}
		
		m_iSelectParty = iPartyIndex;
	}
	
	
	
	/// <summary>
	/// 대표 로봇의 ServerID 반환
	/// </summary>
	/// <returns>The leader robot.</returns>
	public static long GetLeaderRobot()
	{
		return Info_RepresentZM;
	}
	
	
	/// <summary>
	/// 선택된 파티 서버데이타 번호 반환
	/// 인벤토리 serverID
	/// 코스트..
	/// </summary>
	/// <returns>The team_ robot box index.</returns>
	/// <param name="i">The index.</param>
	/// <param name="j">J.</param>
	public static long GetTeam_RobotBoxIndex(int i, int j )
	{
	// Returns the server index of the robot in that party cell, or 0 for an empty cell (-1 is not
	// an inventory key); i and j themselves are not range-checked.
	if (Info_MonsterList.ContainsKey(Info_Party[i,j]))
		return Info_MonsterList[Info_Party[i,j]].m_lServerIndex;
	else 
		return 0;
	}
	
	/// <summary>
	/// 선택중인 로봇의 코스트 반환
	/// </summary>
	/// <returns>The selected ship cost.</returns>
	/// <param name="iIndex">Index.</param>
	public static int GetSelectShipCost(int iIndex = -1)
	{
		// -1 means the current ship; the cost comes from Info's robot manager for that index.
		if(iIndex == -1)	iIndex = Info_Ship;

		return Info.GetRobotManager().GetRobot(iIndex).m_iCost;
	}
	
	
	
	
	/// <summary>
	/// 현재 선택된 파티의 전체 코스트
	/// </summary>
	/// <returns>The total cost.</returns>
	public static int GetSelectTeamTotalCost( int iIndex = -1)
	{
		// Empty cells (-1) are skipped, while other cells index Info_MonsterList directly and
		// throw if the slot is absent. Example: cells costing 10, 12, empty, 8, empty give 30.
		if(iIndex == -1)	iIndex = m_iSelectParty;
		
		int		iTotalCost		= 0;
		
		for( int i = 0; i < 5; i++ )
		{
			if(Info_Party[iIndex,i]==-1) continue;
			_TInventoryRobot robot = Info_MonsterList[ Info_Party[iIndex,i]];
			iTotalCost += robot.GetRobotInfo().m_iCost  ;
		}
		
		return	iTotalCost;
	}

	
	
	/// <summary>
	/// 선택된 파티에서 선택한 1개 슬롯의 로봇의 Cost 반환
	/// </summary>
	/// <returns>The select index cost.</returns>
	/// <param name="iIndex">Index.</param>
	public static int GetSelectTeamIndexCost(int iIndex)
	{
		// Reads the selected party only; an empty cell costs 0.
		if(Info_Party[m_iSelectParty,iIndex]==-1) return 0;
			
		int TeamIndex_cost = Info_MonsterList[ Info_Party[m_iSelectParty,iIndex]].GetRobotInfo().m_iCost;
		return TeamIndex_cost;
	}

	/// <summary>
	/// Team cost of the given party (or the selected one) plus the current ship's cost; the ship
	/// part does not depend on iIndex.
	/// </summary>
	public static int GetTotalUsingCost(int iIndex = -1)
	{
		if(iIndex == -1)
		{
			return GetSelectTeamTotalCost() + GetSelectShipCost();
		}
		else
		{
			return GetSelectTeamTotalCost(iIndex) + GetSelectShipCost();
		}
	}
	
	
	/// <summary>
	/// 선택된 오퍼레이터의 랭크. 
	/// </summary>
	/// <returns>The captine rank.</returns>
	/// <param name="iIndex">Index.</param>
	public static int GetOperatorRank(int iIndex = -1)
	{
		if(iIndex == -1)
		{
			iIndex = Info_Operator_Selected;
		}
		
		// Rank of the given operator, or of the selected one when iIndex is -1, read from
		// Info_Operator_Manager.
		return Info_Operator_Manager.GetOperatorData(iIndex).m_iRank;
	}
	
	
	/// <summary>
	/// 선택중인 로봇의 필요 오퍼레이터 랭크 반환
	/// </summary>
	/// <returns>The ship rank.</returns>
	/// <param name="iIndex">Index.</param>
	public static int GetShipRank(int iIndex = -1)
	{
		if(iIndex == -1)
		{
			iIndex = Info_Ship;
		}
		
		// Required captain level from the ship's skill group; GoCheck compares it with the
		// operator rank.
		return Info_Ship_Manager.GetBattleShipSkillGroup(iIndex).m_iRequireCaptinLevel;
	}

	public static int GetShipUnlockLevel(int iIndex = -1)
	{
		if(iIndex == -1)
		{
			iIndex = Info_Ship;
		}
		
		return Info_Ship_Manager.GetBattleShipSkillGroup(iIndex).m_iUnlockLevel;
	}

	public static EGoCheckError GoCheck(int iIndex = -1)
	{		
		// Cost is checked before rank, so with a maximum cost of 50, a team of 42 and a ship of 10
		// (52) give OVER_COST even if the rank is also too low. The rank check always uses the
		// current ship and the selected operator, whatever iIndex is.
		if(GetMaxCost() < GetTotalUsingCost(iIndex))
			return EGoCheckError.OVER_COST;
		else if(GetShipRank(-1) > GetOperatorRank(-1))
			return EGoCheckError.LOW_RANK_OPERATOR;
	
		return EGoCheckError.NO_ERROR;
	}

	
	public static _TInventoryRobot GetInventory_TrueData(int iIndex)
	{
		// Looks up by slot key, not by display position as GetInventory does; an absent slot
		// yields Info's empty inventory box.
		if(Info_MonsterList.ContainsKey(iIndex))
			return Info_MonsterList[iIndex];
		else
			return Info.GetEmptyInventoryBox();
	}

	/// <summary>
	/// 인벤토리에서 해당 RobotIndex 가진 로봇 Serverindex 반환
	/// </summary>
	/// <returns>The robot server slot.</returns>
	/// <param name="iSequence">Index.</param>
	public static long FindRobotServerSlot(int iRobotIndex, int iSequence = 1)
	{	
		// Counts robots with this robot index that are not favorites, not in any party and not the
		// leader, and returns the server index of the iSequence-th such robot (1-based) in
		// dictionary enumeration order, or -1.
		int iMatIndex = 0;
		
		foreach(_TInventoryRobot tRobot in Info_MonsterList.Values)
		{
            if (tRobot.m_iRobotIndex == iRobotIndex)
                if (tRobot.m_bIsFavorite == true)
                {
                    continue;
                }
                else if (IsThisPartyUnit(tRobot.m_iSlotIndex) == true)
                {
                    continue;
                }
                else if (tRobot.m_lServerIndex == GetLeaderRobot())
                {
                    continue;
                }
                else
                    iMatIndex++;
            
                if (iMatIndex >= iSequence)
                {
                    return tRobot.m_lServerIndex;
                }
		}
		
		return -1;
	}
	
	
	public static void ClearInventory()
	{
		Info_MonsterList.Clear();
	}
	
	
	/// <summary>
	/// 작은로봇에서 큰로봇으로 진화시킨 경우.
	/// </summary>
	/// <param name="iBoxIndex">Index.</param>
	public static bool UpgradeSlotRobot(long lServerIndex, int iRobotIndex)
	{
		int iBoxIndex = -1;
		_TInventoryRobot Inven;
		
		// The loop does not break, so if several boxes share the server index, the last one found
		// is used.
		foreach(_TInventoryRobot tRobot in Info_MonsterList.Values)
		{
			if(tRobot.m_lServerIndex == lServerIndex)
			{
				iBoxIndex = tRobot.m_iSlotIndex;
			}
		}
		
		if(iBoxIndex == -1)
		{
			return false;
		}
		
		Inven			= Info_MonsterList[iBoxIndex];
		// The robot index is changed before GetRobotInfo is called, so the experience table type
		// comes from the new robot; level and experience restart at 1 and 0.
		Inven.m_iRobotIndex		= iRobotIndex;
		Inven.m_iLevel		= 1;
		Inven.m_iLevelTable	= Inven.GetRobotInfo().m_iExpType;
		Inven.m_iEXP		= 0;
		
		Info_MonsterList[Inven.m_iSlotIndex]			= Inven;
		
		// Re-sorting keeps the display map in step with the changed robot.
		SortInventory();
		return true;
	}
	
	public static void ChangeInventoryData(_TInventoryRobot tData)
	{		
		// Replaces any entry in that slot, then marks the robot as owned in the robot book.
		if(Info_MonsterList.ContainsKey(tData.m_iSlotIndex))
			Info_MonsterList.Remove(tData.m_iSlotIndex);
		
		Info_MonsterList.Add(tData.m_iSlotIndex, tData);
		
		GameManager.Instance.m_pRobotBookManager.SetRobotHave(tData.GetRobotInfo().m_iOtherIndex);
	}
	
	public static bool RemoveInventoryData(long lServerIndex)
	{
		int iBoxIndex = -1;
		
		foreach(_TInventoryRobot tRobot in Info_MonsterList.Values)
		{
			if(tRobot.m_lServerIndex == lServerIndex)
			{
				iBoxIndex = tRobot.m_iSlotIndex;
			}
		}
		
		if(iBoxIndex == -1)
		{
			return false;
		}
		
		// The key is kept and filled with an empty robot, so slot keys stay contiguous; party
		// cells that pointed at this box still hold its slot index.
		Info_MonsterList[iBoxIndex] = new _TInventoryRobot(true, -1);
		
		return true;
	}

	public static void RemoveInventoryData(int iBoxIndex)
	{		
		if(Info_MonsterList.ContainsKey(iBoxIndex))
			Info_MonsterList.Remove(iBoxIndex); 
		
		// Adds the placeholder even when the key did not exist, which can create a key outside
		// 0..Count-1.
		Info_MonsterList.Add(iBoxIndex, new _TInventoryRobot(true, -1));
	}

	public static void RemoveInventoryData(_TInventoryRobot tData)
	{		
		if(Info_MonsterList.ContainsKey(tData.m_iSlotIndex))
			Info_MonsterList.Remove(tData.m_iSlotIndex);
		
		Info_MonsterList.Add(tData.m_iSlotIndex, new _TInventoryRobot(true, -1));
	}
	
	
	public static int GetSlotIndexByServerIndex(long lServerIndex)
	{
		// Returns the key of the first entry with this server index, or -1.
		foreach(KeyValuePair<int, _TInventoryRobot> task in Info_MonsterList)
		{
			_TInventoryRobot tRobot = task.Value;
			if(tRobot.m_lServerIndex == lServerIndex)
			{
				return task.Key;
			}
		}
		
		return -1;
	}

	public static int GetFriendIndexByServerIndex(long lServerIndex)
	{
		// Returns the position in Info_FriendList of the first entry with this index, or -1.
		for (int i = 0; i < Info_FriendList.Count; i++)
		{
			if(Info_FriendList[i].m_lFriendIndex == lServerIndex)
			{
				return i;
			}
		}
		
		return -1;
    }
	
	


	public static bool GetIsUpgradable(int iBoxIndex)
	{
		if(Info_MonsterList.ContainsKey(iBoxIndex))
		{
			_TInventoryRobot tInven = Info_MonsterList[iBoxIndex];
			
			_TInfoRobot		tInfoRobot = Info.GetRobotManager().GetRobot(tInven.m_iRobotIndex);
			
			// Every one of the five upgrade items needs a count above zero from the per-robot
			// count map, so Refresh_RobotCount_Per_RobotIndex should run first; a box absent from
			// the inventory returns true.
			for(int i = 0; i < 5; i++)
			{
				if(GetInventoryRobotHave(tInfoRobot.m_iUpgradeItem[i]) == 0)
				{
					return false;
				}
			}
		}
		
		return true;
	}
	
	
	public static int GetTotalSellPrice()
	{
		int iPrice = 0;
		
		// Reads the first GetSellListCount positions, which relies on the list being packed at the
		// front as SubSellList keeps it.
		for(int i=0; i<GetSellListCount(); i++)
		{
			_TInventoryRobot	tInfo		= GetRobotData( m_iSellList[i] );
			
			// Level times base price plus 10000 per plus point: level 5, price 300 and 2 plus give
			// 1500 + 20000 = 21500.
			iPrice	+= ( ( int )( tInfo.m_iLevel			* tInfo.GetRobotInfo( ).m_iPrice )
						+	( int )( tInfo.GetAllPlus( )		* 10000 ) );
		}
		
		return iPrice;
	}


	//-------------
	public static void SetUnitForTest()
	{
		// Fills the inventory, the friend list and party 0 with fixed sample robots and selects
		// dungeon 225, emptying the three collections first.
		Info_MonsterList.Clear();
		Info_FriendList.Clear();
		Info_Friend_MonsterList.Clear();
		
		_TInventoryRobot tUnit;
		
		
		tUnit = new _TInventoryRobot();
		//					SlotIndex, RobotIndex, SeverIndex, level, skilllevel, gradeLevel, atklevel, hplevel, recolevel, fav
		tUnit.Set(0,497,4000000,10,1,1,0,0,0,false);
		Info_MonsterList.Add(tUnit.m_iSlotIndex, tUnit);
		
		tUnit.Set(1,237,4000000,15,1,1,0,0,0,false);
		Info_MonsterList.Add(tUnit.m_iSlotIndex, tUnit);
		
		tUnit.Set(2,391,4000000,20,1,1,0,0,0,true);
		Info_MonsterList.Add(tUnit.m_iSlotIndex, tUnit);
		
		tUnit.Set(3,241,4000000,30,1,1,0,0,0,false);
		Info_MonsterList.Add(tUnit.m_iSlotIndex, tUnit);
		
		tUnit.Set(4,629,4000000,30,1,1,3,3,3,false);
		Info_MonsterList.Add(tUnit.m_iSlotIndex, tUnit);
		
		/***** Friend Set *****/
		
		_TFriendList tFriendList;
		
		tFriendList = new _TFriendList();
		double f = 1000;
		
		int i = 0;
		
		tUnit.Set(i,406,4000000,10,1,1,0,0,0,false);
		
		Info_Friend_MonsterList.Add(i, tUnit);
		tFriendList.Set(i,string.Empty,string.Empty,58,f,0f,tUnit, 0 ,tUnit.m_bIsFavorite);
		Info_FriendList.Add(tFriendList);
		
		Info_Friend_Data.m_tRobot.m_iRobotIndex = 491;
		Info_Friend_Data.m_tRobot.Set(-1,491,4000000,10,1,1,0,0,0,false);
		Info_Friend_Data.m_tRobot.m_iSkillLevel = 1;
		
		/***** Friend Set *****/
		
		Info_Party[0,0] = 0;
		Info_Party[0,1] = 1;
		Info_Party[0,2] = 2;
		Info_Party[0,3] = 3;
		Info_Party[0,4] = 4;
		
		// 던전번호도 넣어줘야 될듯함
		SetSelectDungeonIndex(225);
	}
	
	public void CreateGaraData()
	{
	}

	/// <summary>
	/// Takes a display position and returns the slot index stored on the robot there, or -1 when
	/// the position is not in the sorted map.
	/// </summary>
	public static int ConvertSlotIndexToSort(int iSlotIndex)
	{
		if(Info_Sorted_MonsterList.ContainsKey(iSlotIndex))
		{
			return Info_MonsterList[Info_Sorted_MonsterList[iSlotIndex]].m_iSlotIndex;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// The same lookup without reading the robot; a miss logs and returns -1.
	/// </summary>
	public static int RevertSlotIndex(int iSlotIndex)
	{
		if(Info_Sorted_MonsterList.ContainsKey(iSlotIndex))
		{
			return Info_Sorted_MonsterList[iSlotIndex];
		}
		else
		{
			Debug.Log("Revert Fail");
			return -1;
		}
	}
	
	public static _TInventoryRobot GetRobotData(int iBoxIndex)
	{
		if(Info_MonsterList.ContainsKey(iBoxIndex))
			return Info_MonsterList[iBoxIndex];
		else
			return Info.GetEmptyInventoryBox();
	}

	public static void DeletePlayPlayerList()
	{
		// Walks backwards so removing an entry does not shift positions still to be visited;
		// non-friends are removed from Info_FriendList and the same position key from
		// Info_Friend_MonsterList, then the friend view is re-sorted.
		for(int i=Info_FriendList.Count-1; i>=0; i--)
		{
			if(!Info_FriendList[i].m_bIsFriend)
			{
				Info_FriendList.Remove(Info_FriendList[i]);
				Info_Friend_MonsterList.Remove(i);
				
			}
		}
		
		SortFriendList();
	}

	public static _TFriendList GetFriend(long lPlayerIndex)
	{
		for(int i=0; i<Info_FriendList.Count; i++)
		{
			if(Info_FriendList[i].m_lFriendIndex == lPlayerIndex) return Info_FriendList[i];
		}
	
		// An empty friend marks "not found"; GetPlayPlayer below does the same for helper players.
		return new _TFriendList(true);
	}
	
	public static _TFriendList GetPlayPlayer(long lPlayerIndex)
	{
		for(int i=0; i<Info_PlayPlayerList.Count; i++)
		{
			if(Info_PlayPlayerList[i].m_lFriendIndex == lPlayerIndex) return Info_PlayPlayerList[i];
		}
	
		return new _TFriendList(true);
	}
	
	public static void AddPlayPlayerList()
	{
		int[] iRand = new int[3];
		
		// The default label sits first but only applies for three or more candidates; smaller
		// counts reach their own cases.
		switch(Info_PlayPlayerList.Count)
		{
			default:
				// Random.Range with int arguments excludes the upper bound, so draws stay inside
				// the list; the loops redraw until all three picks differ.
				iRand[0] = UnityEngine.Random.Range(0,Info_PlayPlayerList.Count);
				iRand[1] = UnityEngine.Random.Range(0,Info_PlayPlayerList.Count);
				iRand[2] = UnityEngine.Random.Range(0,Info_PlayPlayerList.Count);

				while (iRand[0] == iRand[1])
				{
					iRand[1] = UnityEngine.Random.Range(0,Info_PlayPlayerList.Count);
				}
				while(iRand[0] == iRand[2] || iRand[1] == iRand[2])
				{
					iRand[2] = UnityEngine.Random.Range(0,Info_PlayPlayerList.Count);
				}
				
				for(int i=0; i<3; i++)
				{
					_TFriendList tTemp = Info_PlayPlayerList[iRand[i]];
					// 플레이어리스트 가져가면서 CountIndex 저장.
					tTemp.m_tRobot.m_iSlotIndex = Info_FriendList.Count;
					Info_FriendList.Add(tTemp);
					// 플레이어리스트도 추가해줌
					Info_Friend_MonsterList.Add(Info_Friend_MonsterList.Count, tTemp.m_tRobot);
				}
				
			break;
			case 2:
				iRand[0] = 0;
				iRand[1] = 1;
				for(int i=0; i<2; i++)
				{
					_TFriendList tTemp = Info_PlayPlayerList[iRand[i]];
					// 플레이어리스트 가져가면서 CountIndex 저장.
					tTemp.m_tRobot.m_iSlotIndex = Info_FriendList.Count;
					Info_FriendList.Add(tTemp);
					// 플레이어리스트도 추가해줌
					Info_Friend_MonsterList.Add(Info_Friend_MonsterList.Count, tTemp.m_tRobot);
				}
			break;
			case 1:
			{
				_TFriendList tTemp = Info_PlayPlayerList[0];
				// 플레이어리스트 가져가면서 CountIndex 저장.
				tTemp.m_tRobot.m_iSlotIndex = Info_FriendList.Count;
				Info_FriendList.Add(tTemp);
				// 플레이어리스트도 추가해줌
				Info_Friend_MonsterList.Add(Info_Friend_MonsterList.Count, tTemp.m_tRobot);
			}
			break;
			case 0:
			break;
		}
		
		// Re-sorting rebuilds Info_Sorted_FriendList so the added players get display positions.
		SortFriendList();
	}
	
	public static _TInventoryRobot GetFriendData(int iBoxIndex, out _TFriendList tFriend)
	{
		tFriend = new _TFriendList();
		// Takes a display position; an unknown position returns empty placeholders in both the
		// result and the out friend.
		if(Info_Sorted_FriendList.ContainsKey(iBoxIndex))
		{		
			tFriend = Info_FriendList[Info_Sorted_FriendList[iBoxIndex]];
			
			return tFriend.m_tRobot;
		}
		else
		{
			tFriend = Info.GetEmptyFriend();
			return Info.GetEmptyInventoryBox();
		}
	}
	
	/// <returns>The friend list count.</returns>
	public static int GetFriendListCount()
	{	
		// Counts entries whose IsEmpty is false.
		int iCount = 0;
		for(int i=0; i<Info_FriendList.Count; i++)
		{
			if( Info_FriendList[i].IsEmpty() == false)
				iCount++;
		}
		return iCount;
	}
	
	public static _TMail GetMailData(int iBoxIndex)
	{
		// Out-of-range positions return a default mail, but a negative index passes this test and
		// makes the list indexer throw.
		if(iBoxIndex < Info_Friend_Mail_List.Count)
		{
			return Info_Friend_Mail_List[iBoxIndex];
		}
		else
		{
			_TMail tMail = new _TMail();
			return tMail;
		}
	}
	
	
	public static int GetRobotIndex(int iBoxIndex )
	{
		if(Info_MonsterList.ContainsKey(iBoxIndex))
			return Info_MonsterList[iBoxIndex].m_iRobotIndex;
		else
			return -1;
	}
	
	public int GetSelectRobotIndex( int iSlot )
	{
		// Reads the selected party; an empty cell (-1) gives -1.
		if(Info_MonsterList.ContainsKey(Info_Party[m_iSelectParty,iSlot]))
			return Info_MonsterList[Info_Party[m_iSelectParty,iSlot]].m_iRobotIndex;
		else
			return -1;
	}
	
	public _TInventoryRobot GetInventory(int iInven)
	{
		// Takes a display position, unlike GetRobotData, which takes a slot key.
		if(Info_Sorted_MonsterList.ContainsKey(iInven))
		{	
			return Info_MonsterList[Info_Sorted_MonsterList[iInven]];
			
		}
		else
			return Info.GetEmptyInventoryBox();
	}
	
	public static void SetRobotFavorite(int iBoxIndex, bool bIsFavorite)
	{
		if(Info_MonsterList.ContainsKey(iBoxIndex))
		{
			// The entry is copied, changed, then removed and re-added under the same key, and the
			// favorite manager is told by box index.
			_TInventoryRobot tInven = Info_MonsterList[iBoxIndex];
			tInven.SetIsFavorite(bIsFavorite);
			
			Info_MonsterList.Remove(iBoxIndex);
			Info_MonsterList.Add(iBoxIndex, tInven);
			
			GameManager.Instance.m_pFavorite_Manager.SetRobotFavoriteByInventoryIndex(iBoxIndex, bIsFavorite);
		}
	}
	
	public static void SetFriendFavorite(int iBoxIndex, bool bIsFavorite)
	{
		if(Info_Sorted_FriendList.ContainsKey(iBoxIndex))
		{
			// The display position is turned into a friend position; both the robot and the friend
			// entry are updated there, RemoveAt plus Insert keeping the friend at the same
			// position.
			_TInventoryRobot tInven = Info_Friend_MonsterList[Info_Sorted_FriendList[iBoxIndex]];
			tInven.SetIsFavorite(bIsFavorite);
			
			_TFriendList tFl = Info_FriendList[Info_Sorted_FriendList[iBoxIndex]];
			tFl.SetIsFavorite(bIsFavorite);
			
			Info_Friend_MonsterList.Remove(Info_Sorted_FriendList[iBoxIndex]);
			Info_Friend_MonsterList.Add(Info_Sorted_FriendList[iBoxIndex], tInven);
			
			Info_FriendList.RemoveAt(Info_Sorted_FriendList[iBoxIndex]);
			Info_FriendList.Insert(Info_Sorted_FriendList[iBoxIndex], tFl);
			
			GameManager.Instance.m_pFavorite_Manager.SetFriendFavoriteByIndex(Info_Sorted_FriendList[iBoxIndex], bIsFavorite);
		}
	}

	public static void DeleteFriend(int iBoxIndex)
	{
		if(Info_Sorted_FriendList.ContainsKey(iBoxIndex))
		{
			// Removes only the robot entry; Info_FriendList still holds the friend.
			Info_Friend_MonsterList.Remove(Info_Sorted_FriendList[iBoxIndex]);
		}
	}

	/// <summary>
	/// 현재 선택된 파티의 로봇 ZMIndex 반환
	/// </summary>
	/// <returns>The select party robot index.</returns>
	/// <param name="iSlotIndex">Index.</param>
	public static int GetSelectPartyRobotIndex(int iSlotIndex)
	{
		// Slots outside 0-4 and empty cells return -1.
		if(iSlotIndex < 5 && iSlotIndex >= 0)
		{
			int iBoxIndex = Info_Party[m_iSelectParty,iSlotIndex];
			
			if(Info_MonsterList.ContainsKey(iBoxIndex))
				return Info_MonsterList[iBoxIndex].m_iRobotIndex;
		}

		return -1;
	}
	
    
	public static int GetSelectPartyBoxIndex(int iSlotIndex)
	{
		if(iSlotIndex < 5 && iSlotIndex >= 0)
			return Info_Party[m_iSelectParty,iSlotIndex];
		else
			return -1;
	}

	public  _TInventoryRobot GetPartyInventoryRobot(int iParty, int iSlot)
	{
		// A negative party means the selected one; iSlot is not range-checked.
		if(iParty < 0)	iParty = m_iSelectParty;
		
		if(iParty < 0 || iParty > 4)
			return Info.GetEmptyInventoryBox();
		
		if(!Info_MonsterList.ContainsKey(Info_Party[iParty,iSlot]))
			return Info.GetEmptyInventoryBox();
		
		return Info_MonsterList[Info_Party[iParty,iSlot]];
		
		 
	}
	
	public  _TInfoRobot GetPartyRobot(int iParty, int iSlot)
	{
		if(iParty < 0)	iParty = m_iSelectParty;
		
		if(iParty < 0 || iParty > 4)
			return Info.GetEmptyRobotStruct();
			
		// An empty box yields whatever GetRobotInfo returns for Info's empty inventory box.
		return GetPartyInventoryRobot( iParty, iSlot).GetRobotInfo();
	}

	public static long GetUseServerIndexToBoxIndex(int iBoxIndex)
	{
	// Takes a box index and returns its server index, or 0 when the box is absent.
	if(Info_MonsterList.ContainsKey( iBoxIndex))
	{return Info_MonsterList[iBoxIndex].m_lServerIndex;}
		
	return 0;
	}

	/// <returns>The use server index to friend index.</returns>
	/// <param name="iFriendIndex">Index.</param>
	public static long GetUseServerIndexToFriendIndex(int iFriendIndex)
	{
		// The friend position is not range-checked, so an index outside the list throws.
		if(Info_FriendList[iFriendIndex].IsEmpty() == false)
		{return Info_FriendList[iFriendIndex].m_lFriendIndex;}

		return 0;
	}

	private static int FindBoxIndexToUseServerIndex( long lServerIndex )
	{
		int iBoxIndex = -1;
		
		// Returns the slot of the first robot with this server index, or -1 when none matches.
		foreach(_TInventoryRobot tRobot in Info_MonsterList.Values)
		{
			if( lServerIndex == tRobot.m_lServerIndex )
			{
				iBoxIndex = tRobot.m_iSlotIndex;
				break;
			}
		}
		
		return iBoxIndex;
	}
	
	public static void SetParty(int iParty, int iSlot, long lServerIndex)
	{
		// Out-of-range cells show a message box and change nothing.
		if(iParty < 0 || iParty > 4 || iSlot < 0 || iSlot > 4)
		{
            Info.MessageBox("InfoMyChar", "SetParty - BoxOver");
            
			return;
		}
		// An unknown server index stores -1 in Info_Party but still keeps the server index, so a
		// later RefreshParty can resolve it once the robot is in the inventory.
		int		iBoxIndex = FindBoxIndexToUseServerIndex( lServerIndex );
		Info_Party[iParty,iSlot] = iBoxIndex;
		Info_ServerParty[iParty,iSlot] = lServerIndex;
	}
	
	/// <summary>
	/// 서버인덱스로 박스인덱스 갱신
	/// </summary>
	public static void RefreshParty()
	{
		// Re-resolves all 25 cells from their stored server indexes; run after inventory slots
		// change.
		for(int i = 0; i < 5; i++)
			for(int j = 0; j < 5; j++)
			{
				int		iBoxIndex = FindBoxIndexToUseServerIndex( Info_ServerParty[i,j] );
				Info_Party[i,j] = iBoxIndex;
			}
	}
	
	public static void AddEXP(int iExp)
	{
		// Does not update the level; call RefreshLevel afterwards.
		Info_iExp += iExp;	
	}
	
	public static void SetTotalEXP(int iExp)
	{
		Info_iExp = iExp;	
	}
	
	public static int GetTotalEXP()
	{
		return Info_iExp;	
	}
	
	public static void ClearMyInfo()
	{
		m_bIsCheckLogin = false;			//	showLobby시에 초기화되서는 안됨(초보자 보상체크시 필요)
		m_bIsCheckBeginnerLogin = false;	//	showLobby시에 초기화되서는 안됨(초보자 보상체크시 필요)
		m_bIsFirstRunApp = false;
		Info_LastCompleteColony = 0;
		Info_LastPlayColony		= 0;
		m_iTutorialProcess = 0;
		m_iTutorialStage = 0;
		m_iTutorialDepth = 0;
		
		Info_iExp = 0;

		// Experience is zeroed before RefreshLevel so the level drops to match, and energy is then
		// refilled to the new maximum. The second and third tracks and the per-colony records are
		// not reset here.
		RefreshLevel();
		
		Info_iEnergy = Info_iMaxEnergy;
		Info_iGold = 2000;
		Info_iGem = 0;

		Info_MonsterList.Clear();
		Info_Friend_MonsterList.Clear();
		Info_FriendList.Clear();
		Info_Friend_Mail_List.Clear();
		Info_Operator_Owned.Clear();
		
		Info_UID = string.Empty;
		
		Info_LastCompleteColony = 0;
		Info_PlayGameIndex = 0;
		
		for(int i = 0; i < 5; i++)
			for(int j = 0; j < 5; j++)
				Info_Party[i ,j] = -1;
		
		Info_Friend_Data.Clear();

	}
	
	// 박스가 선택 됬는지 체크
	public static bool IsSelectedBox(int iBoxIndex)
	{
		// Unlike IsPartyUnit there is no guard for negative input, so -1 matches any empty cell of
		// the selected party.
		for(int i = 0; i < 5; i++)
		{
			if( Info_Party[m_iSelectParty,i] == iBoxIndex )
				return true;
		}
		return false;
	}
	
	public static bool IsPartyUnit(int iBoxIndex)
	{
		// Negative indexes return false at once, so empty cells (-1) never match; IsThisPartyUnit
		// below applies the same rule.
		if( iBoxIndex < 0 )
			return false;

		for( int i = 0; i < 5; i++ )
		for( int j = 0; j < 5; j++ )
		{
			if( Info_Party[i,j] == iBoxIndex )
				return true;
        }

        return false;
    }
    public static bool IsThisPartyUnit(int iBoxIndex)
    {

        if (iBoxIndex >= 0)
        {
            for (int ii = 0; ii < 5; ii++)
            {
                for (int jj = 0; jj < 5; jj++)
                {
                    if (Info_Party[ii, jj] == iBoxIndex)
                        return true;
                }
            }
        }
        return false;
    }    
    /// <summary>
    /// Checks one party only; iPartyNum is not range-checked.
    /// </summary>
    public static bool IsThisNumberPartyUnit(int iPartyNum, int iBoxIndex)
    {
        if (iBoxIndex >= 0)
        {
            for (int ii = 0; ii < 5; ii++)
            {
                if (Info_Party[iPartyNum, ii] == iBoxIndex)
                    return true;
            }
        }
        return false;
    }    
    public static bool IsFavoriteUnit(int iBoxIndex)
	{
		// Non-negative indexes are read straight from Info_MonsterList and throw if the key is
		// absent.
		if( iBoxIndex >= 0 )
		{
			return Info_MonsterList[iBoxIndex].m_bIsFavorite;
		}
		
		return false;
	}
	
	public static bool IsFavoriteFriend(int iBoxIndex)
	{
		// Takes a display position and goes through Info_Sorted_FriendList, throwing if the
		// position is not there.
		if( iBoxIndex >= 0 )
		{
			return Info_FriendList[Info_Sorted_FriendList[iBoxIndex]].m_bIsFavorite;
		}

		return false;
	}

	public static void ResetSelectTeam()
	{
		// 선택중인 파티사진만 빼오면 됨
		for(int i = 1; i < 5; i++)
		{
			Info_Party[m_iSelectParty,i] = -1;
		}
	}
	
	public static void AddSellList(int iBoxIndex)
	{
		// Takes the first -1 slot; when all ten are used the call does nothing, and the same box
		// can be added twice.
		for(int i = 0; i < 10; i++)
		{
			if(m_iSellList[i] == -1)
			{
				m_iSellList[i] = iBoxIndex;
				break;
			}
		}
	}
	
	public static void SubSellList(int iBoxIndex)
	{
		int i;
		
		// Clears the first match, then shifts later entries left one step at a time: [3, 7, 9, -1,
		// ...] without 7 becomes [3, 9, -1, ...]. If nothing matches, i ends at 10 and the shift
		// loop does not run.
		for(i = 0; i < 10; i++)
		{
			if(m_iSellList[i] == iBoxIndex)
			{
				m_iSellList[i] = -1;
				break;
			}
		}
		
		for(; i < 9; i++)
		{
			if(m_iSellList[i] == -1)
			{
				m_iSellList[i] = m_iSellList[i+1];
				m_iSellList[i+1] = -1;
			}
		}
	}
	
	public static void ResetSellList()
	{
		for(int i = 0; i < 10; i++)
		{
			m_iSellList[i] = -1;
		}
	}
	
	public static void SubSellListByIndex(int iIndex)
	{
		if(iIndex >= 10 || iIndex < 0)
			return;
		
		// Clears that position without shifting later entries, unlike SubSellList.
		m_iSellList[iIndex] = -1;
	}

	public static int IsSellList(int iBoxIndex)
	{
		// Returns the position of the box in the sell list, or -1.
		for(int i = 0; i < 10; i++)
		{
			if(m_iSellList[i] == iBoxIndex)
			{
				return i;
			}
		}
		
		return -1;
	}

	public static int GetSellListCount()
	{
		int iCount = 0;
		for(int i = 0; i < 10; i++)
		{
			if(m_iSellList[i] != -1)
				iCount++;
		}
		
		return iCount;
	}

	public static bool GetIsSellListHaveMoreThenThreeStars()
	{
		for(int i = 0; i < 10; i++)
		{
			if(m_iSellList[i] != -1)
			{
				_TInventoryRobot tInven = GetRobotData(m_iSellList[i]);
				// True when any selected robot has rarity 3 or more.
				if(tInven.GetRobotInfo().m_iRare >= 3)
					return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// 경험치에따라 레벨 갱신.
	/// </summary>
	public static void RefreshLevel()
	{
		// Loads the table on first use.
		if(m_mapLevelTable.Count == 0)
			ReadLevelTable();
						
		if(Info_iExp < 0)
		{
			Info_iExp = 0;
		}
		
		// Both branches need a row for the next level; at the top of the table the level is kept
		// and only the log runs.
		if(m_mapLevelTable.ContainsKey(Info_iLevel + 1))
		{
			if(m_mapLevelTable[Info_iLevel + 1].m_iTotalExp <= Info_iExp)
			{
				// Moving up: with totals 0, 100, 250 and 450 for levels 1 to 4, level 1 and 300
				// experience step to 4, where 450 exceeds 300, and the check below steps back to
				// 3. The rise stops at Info.GetMaxLevel.
				while(m_mapLevelTable[Info_iLevel].m_iTotalExp <= Info_iExp)
				{
					Info_iLevel++;
					
					if(Info_iLevel >= Info.GetMaxLevel())	
					{
						Info_iLevel = Info.GetMaxLevel();
						break;
					}
				}
				
				if(m_mapLevelTable[Info_iLevel].m_iTotalExp > Info_iExp)
					Info_iLevel--;
			}
			else if(m_mapLevelTable.ContainsKey(Info_iLevel + 1))
			{				
				// Moving down only happens above level 2 when the previous level's total already
				// exceeds the experience: level 4 with 120 experience steps down past 4 and 3 and
				// stops at 2, whose 100 does not exceed 120. The level never goes below 1.
				if(Info_iLevel > 2 )
				{
					if(m_mapLevelTable[Info_iLevel - 1].m_iTotalExp > Info_iExp)
					{
						while(m_mapLevelTable[Info_iLevel].m_iTotalExp > Info_iExp)
						{
							Info_iLevel--;
							
							if(Info_iLevel <= 1 )
							{
								Info_iLevel = 1;
								break;
							}
						}
					}
				}
			}
			else
			{
				Debug.Log("레벨테이블에 없는 애가 읽힘 ... " + Info_iLevel.ToString());
			}
		}
		else
		{
			Debug.Log("레벨테이블에 없는 애가 읽힘 ... " + Info_iLevel.ToString());
		}
		
		// Max energy and max friends are refreshed after the level changes.
		Info_iMaxEnergy = GetMaxEnergy();
		Info_iMaxFriend = GetMaxFriend();
	}
	
	/// <summary>
	/// 레벨업하려면얼마 남았나.
	/// </summary>
	/// <returns>The E.</returns>
	public static int GetEXP()
	{
		if(m_mapLevelTable.Count == 0)
			ReadLevelTable();

		if(Info_iExp < 0)
		{
			Info_iExp = 0;
		}
			
		// Progress into the current level: 300 experience at level 3 with a total of 250 gives 50.
		return Info_iExp - m_mapLevelTable[Info_iLevel].m_iTotalExp;
	}
	
	/// <summary>
	/// 레벨업에 필요한 경험치 수 반환.
	/// </summary>
	/// <returns>The rank up _ e.</returns>
	public static int GetRankUpEXP()
	{
		if(m_mapLevelTable.Count == 0)
			ReadLevelTable();		
		
		// Experience span of the current level: 450 - 250 = 200 at level 3; at the top of the
		// table the sentinel 999999999 is returned.
		if(m_mapLevelTable.ContainsKey(Info_iLevel + 1))
			return m_mapLevelTable[Info_iLevel + 1].m_iTotalExp - m_mapLevelTable[Info_iLevel].m_iTotalExp;
		else
			return 999999999;
	}
	
	/// <summary>
	/// 레벨 테이블 읽기
	/// </summary>
	private static void ReadLevelTable()
	{
		if( DevelopInfo.m_bTextAssetReadLog == true ) Debug.LogError("InfoMyChar Read Text");

		// A temporary GameObject hosts the TextParser component, since the parser is added as a
		// component.
		GameObject		TempObj		= new GameObject("TempObj");
		TextParser		m_pParser	= TempObj.AddComponent("TextParser") as TextParser;
		TextAsset		TextData	 = Resources.Load("Text/LevelTable", typeof(TextAsset)) as TextAsset;
	
		m_pParser.SetString(TextData.text);
		
		// Skips the first line of the text before reading rows.
		m_pParser.JumpLine();
		
		_TLevelSetting		pTemp;
		
		pTemp = new _TLevelSetting();
		pTemp.Clear();					//	0번 테이블은 캐릭터 (초보자)로 쓰도록 결정.
		// Key 0 is added before any row is parsed, so a text row for level 0 would make
		// Dictionary.Add throw a duplicate-key exception.
		m_mapLevelTable.Add(0, pTemp);

		pTemp.GetFromTextParser(m_pParser);
		
		while(m_pParser.EOF == false)
		{
			m_mapLevelTable.Add(pTemp.m_iLevel, pTemp);
			pTemp.GetFromTextParser(m_pParser);
		}
		
		Destroy(TempObj);		//	이게 차있어도 Resources에서 읽고 폐기해줌.
		
		// Runs after the resource rows are in, so matching asset-bundle rows replace them.
		CheckPatchData();
	}
	
	
	/// <summary>
	/// Asset에 레벨 테이블 있는지 체크하고 덮어쓰기.
	/// </summary>
	public static void CheckPatchData()
	{
		// pText only supplies the TextAsset type to GetAssetByType and is then replaced by the
		// loaded asset; if the bundle has no LevelTable, the table stays as it was.
		TextAsset		pText		= new TextAsset();
		UnityEngine.Object		Nothing		= new UnityEngine.Object();

		GameObject		TempObj		= new GameObject("TempObj");
		TextParser		m_pParser	= TempObj.AddComponent("TextParser") as TextParser;
		
		if(GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "LevelTable", pText.GetType(), out Nothing))
		{
			pText = Nothing as TextAsset;
			
			m_pParser.SetString(pText.text);
			
			m_pParser.JumpLine();
			
			_TLevelSetting		pTemp;
			
			pTemp = new _TLevelSetting();

			pTemp.GetFromTextParser(m_pParser);
			
			while(m_pParser.EOF == false)
			{
				// Rows with a level already in the table are removed and re-added, so bundle rows
				// replace resource rows while new levels are simply added.
				if( m_mapLevelTable.ContainsKey( pTemp.m_iLevel ) )
					m_mapLevelTable.Remove( pTemp.m_iLevel );
				
				m_mapLevelTable.Add(pTemp.m_iLevel, pTemp);
				pTemp.GetFromTextParser(m_pParser);
			}
		}

		Destroy(TempObj);
	}
	
	public static void SortInventory()
	{
		// The chosen sort is handed to RUtil before sorting.
		RUtil.SetInventorySort((int)(m_eInventory_Sort));
		
		SortInventory(m_eInventory_Sort);		
	}
	
	public static void SortInventory(EInventory_Sort eInven_Sort)
	{
		// Subject 0 tells DivideByUsing that the reference is the inventory, so parties decide the
		// using split.
		m_iSortSubject = 0;
		
		m_eInventory_Sort = eInven_Sort;
		
		Dictionary<int, int>		pTempSorted_MonsterList	= new Dictionary<int, int>();
		
		// A sort value not listed here leaves the temporary map empty, so the display map ends up
		// cleared.
		switch(m_eInventory_Sort)
		{
			case EInventory_Sort.By_Favorite:
				InventorySortByFavorite(Info_MonsterList, out pTempSorted_MonsterList);				
				break;
			case EInventory_Sort.By_GetTime:
				InventorySortByGetTime(Info_MonsterList, out pTempSorted_MonsterList);				
				break;
			case EInventory_Sort.By_Attribute:
				InventorySortByAttribute(Info_MonsterList, out pTempSorted_MonsterList);				
				break;
			case EInventory_Sort.By_Atk:
				InventorySortByDamage(Info_MonsterList, out pTempSorted_MonsterList);				
				break;
			case EInventory_Sort.By_Hp:
				InventorySortByHealth(Info_MonsterList, out pTempSorted_MonsterList);				
				break;
			case EInventory_Sort.By_Heal:
				InventorySortByRecovery(Info_MonsterList, out pTempSorted_MonsterList);				
				break;
			case EInventory_Sort.By_Plus:
				InventorySortByPlus(Info_MonsterList, out pTempSorted_MonsterList);				
				break;
			case EInventory_Sort.By_Type:
				InventorySortByType(Info_MonsterList, out pTempSorted_MonsterList);				
				break;
			case EInventory_Sort.By_SubType:
				InventorySortByTypeSub(Info_MonsterList, out pTempSorted_MonsterList);				
				break;
			case EInventory_Sort.By_SubAttribute:
				InventorySortByAttributeSub(Info_MonsterList, out pTempSorted_MonsterList);				
				break;
			case EInventory_Sort.By_Rare:
				InventorySortByRare(Info_MonsterList, out pTempSorted_MonsterList);				
				break;
		}
		
		Info_Sorted_MonsterList.Clear();
		
		int iStartOffset = 0;
		// With a leader set, positions start at 1 and the leader's slot goes to position 0: sorted
		// slots [5, 8, leader, 3] become {0: leader, 1: 5, 2: 8, 3: 3}. A leader not present in
		// the inventory leaves position 0 unused.
		if(GetLeaderRobot() != 0)
			iStartOffset = 1;
		
		for(int i = 0; i < pTempSorted_MonsterList.Count; i++)
		{
			if(GetLeaderRobot() != 0)
			{
				if(GetLeaderRobot() == Info_MonsterList[pTempSorted_MonsterList[i]].m_lServerIndex)
				{
					Info_Sorted_MonsterList.Add(0, pTempSorted_MonsterList[i]);
					continue;
				}
			}
			Info_Sorted_MonsterList.Add(iStartOffset, pTempSorted_MonsterList[i]);
			iStartOffset++;
		}
		
	}
	
	public static void SortFriendList()
	{
		// The chosen friend sort is handed to RUtil before sorting.
		RUtil.SetFriendSort((int)(m_eFriend_Sort));
		
		SortFriendList(m_eFriend_Sort);		
	}
	
	public static void SortFriendList(EFriend_Sort eFriend_Sort)
	{
		// Subject 1 makes DivideByUsing put every non-empty friend in one bucket.
		m_iSortSubject = 1;
		
		m_eFriend_Sort = eFriend_Sort;
		
		// The live map is the out target, so it is rebuilt in place; its values are friend
		// positions. There is no plus sort for friends.
		Info_Sorted_FriendList.Clear();
		
		switch(m_eFriend_Sort)
		{
			case EFriend_Sort.By_Favorite:
				InventorySortByFavorite(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
			case EFriend_Sort.By_GetTime:
				InventorySortByGetTime(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
			case EFriend_Sort.By_Attribute:
				InventorySortByAttribute(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
			case EFriend_Sort.By_Atk:
				InventorySortByDamage(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
			case EFriend_Sort.By_Hp:
				InventorySortByHealth(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
			case EFriend_Sort.By_Heal:
				InventorySortByRecovery(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
			case EFriend_Sort.By_Type:
				InventorySortByType(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
			case EFriend_Sort.By_SubType:
				InventorySortByTypeSub(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
			case EFriend_Sort.By_SubAttribute:
				InventorySortByAttributeSub(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
			case EFriend_Sort.By_Rare:
				InventorySortByRare(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
			case EFriend_Sort.By_LastPlay:
				FriendSortByPlay(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
			case EFriend_Sort.By_Rank:
				FriendSortByRank(Info_Friend_MonsterList, out Info_Sorted_FriendList);				
				break;
		}
	}
	
	public static void DivideByNothing(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> dicNormal)
	{
		dicNormal = new Dictionary<int, int>();
		
		int iTempCount = 0;
		
		// Walks keys 0..Count-1, so keys must be contiguous. Non-empty entries are renumbered from
		// 0: robots in slots 0 and 2 with slot 1 empty give {0: 0, 1: 2}.
		for(int i = 0; i < pReference.Count; i++)
		{
			if(pReference[i].IsEmpty())
				continue;
	
			dicNormal.Add(iTempCount, pReference[i].m_iSlotIndex);			
			
			iTempCount++;
		}
	}
	
	public static void DivideByUsing(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int>[] dicUsing)
	{
		dicUsing = new Dictionary<int, int>[2];
		dicUsing[0] = new Dictionary<int, int>();
		dicUsing[1] = new Dictionary<int, int>();
		
		
		// For friends, every non-empty entry of pReference goes into bucket 0 and bucket 1 stays
		// empty. For the inventory, the lobby inventory mode decides: Normal puts robots of the
		// selected party first, Storage puts everything in bucket 0, and any other mode puts
		// robots of any party first.
		switch(m_iSortSubject)
		{
			case 1:
			{
				int iUsingCount = 0;
				
				for(int i = 0; i < pReference.Count; i++)
				{
					if(pReference[i].IsEmpty())
						continue;

					dicUsing[0].Add(iUsingCount, pReference[i].m_iSlotIndex);

					iUsingCount++;
				}
			}
			break;
			default:
			{
				int iUsingCount = 0;
				int iNotUsingCount = 0;

				for(int i = 0; i < dicMonsterList.Count; i++)
				{
					if(Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_Normal)
					{
						if(IsThisNumberPartyUnit(m_iSelectParty, dicMonsterList[i]) == true)
						{
							dicUsing[0].Add(iUsingCount, dicMonsterList[i]);
							iUsingCount++;
						}
						else
						{
							dicUsing[1].Add(iNotUsingCount, dicMonsterList[i]);
							iNotUsingCount++;
						}
					}
					else if(Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_Storage) dicUsing[0].Add(i, dicMonsterList[i]);
					else
					{
					  	if(IsThisPartyUnit(dicMonsterList[i]) == true)
						{
							dicUsing[0].Add(iUsingCount, dicMonsterList[i]);
							iUsingCount++;
						}
						else
						{
							dicUsing[1].Add(iNotUsingCount, dicMonsterList[i]);
							iNotUsingCount++;
						}
					}
        		}
			}
			break;
		}
	}
	
	public static void DivideByFavorite(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int>[] dicFavorite)
	{
		dicFavorite = new Dictionary<int, int>[2];
		dicFavorite[0] = new Dictionary<int, int>();
		dicFavorite[1] = new Dictionary<int, int>();
		
		int iFavoriteCount = 0;
		int iNotFavoriteCount = 0;
		
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			// A stable split: favorites keep their order in bucket 0, the rest in bucket 1.
			if(pReference[dicMonsterList[i]].m_bIsFavorite)
			{
				dicFavorite[0].Add(iFavoriteCount, pReference[dicMonsterList[i]].m_iSlotIndex);
				iFavoriteCount++;
			}
			else
			{
				dicFavorite[1].Add(iNotFavoriteCount, pReference[dicMonsterList[i]].m_iSlotIndex);
				iNotFavoriteCount++;
			}
		}
	}
	
	public static void DivideByAttribute(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int>[] dicArrtibute, bool bIsMainAttribute = true)
	{
		dicArrtibute = new Dictionary<int, int>[6];
		int[] iAttributeCount = new int[6];
		
		for(int i = 0; i < 6; i++)
		{
			dicArrtibute[i] = new Dictionary<int, int>();
			iAttributeCount[i] = 0;
		}
		
		int iAttribute = 0;
		
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			if(bIsMainAttribute)
			{
				iAttribute = Info_GameManager.Instance.m_pRobotManager.GetRobot(pReference[dicMonsterList[i]].m_iRobotIndex).m_iColor1;
			}
			else
			{
				iAttribute = Info_GameManager.Instance.m_pRobotManager.GetRobot(pReference[dicMonsterList[i]].m_iRobotIndex).m_iColor2;
			}
			
			// Colors must be -1 or 0-5; -1, meaning no color, shares bucket 5 with color 5, and
			// any other value throws.
			if(iAttribute == -1)
				iAttribute = 5;			
			
			dicArrtibute[iAttribute].Add(iAttributeCount[iAttribute], pReference[dicMonsterList[i]].m_iSlotIndex);
			iAttributeCount[iAttribute]++;
		}
	}
	
	public static void DivideByRare(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int>[] dicRare)
	{
		dicRare = new Dictionary<int, int>[7];
		int[] iRareCount = new int[7];
		
		for(int i = 0; i < 7; i++)
		{
			dicRare[i] = new Dictionary<int, int>();
			iRareCount[i] = 0;
		}
		
		int iRare = 0;
		
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			// Bucket = 7 minus rarity, capped at 6, so higher rarity comes first: rarity 7 goes to
			// bucket 0, rarity 1 to 6, and 0 or below also to 6. A rarity above 7 gives a negative
			// index and throws.
			iRare = 6 - (Info_GameManager.Instance.m_pRobotManager.GetRobot(pReference[dicMonsterList[i]].m_iRobotIndex).m_iRare - 1);
			if(iRare>6) iRare=6;
			
			dicRare[iRare].Add(iRareCount[iRare], pReference[dicMonsterList[i]].m_iSlotIndex);
			iRareCount[iRare]++;
		}
	}
	
	public static void DivideByTypeDual(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int>[] dicTypeDual)
	{
		dicTypeDual = new Dictionary<int, int>[2];
		dicTypeDual[0] = new Dictionary<int, int>();		
		dicTypeDual[1] = new Dictionary<int, int>();
		
		int iDualCount = 0;
		int iNotDualCount = 0;
		
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			// Robots with a second type (m_iType2 not -1) go to bucket 0 and so come first.
			if(Info_GameManager.Instance.m_pRobotManager.GetRobot(pReference[dicMonsterList[i]].m_iRobotIndex).m_iType2 != -1)
			{
				dicTypeDual[0].Add(iDualCount, pReference[dicMonsterList[i]].m_iSlotIndex);			
				iDualCount++;
			}
			else
			{
				dicTypeDual[1].Add(iNotDualCount, pReference[dicMonsterList[i]].m_iSlotIndex);
				iNotDualCount++;
			}
		}
	}
	
	public static void DivideByType(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int>[] dicType, bool bIsMainType = true)
	{
		dicType = new Dictionary<int, int>[11];
		
		int[] iTypeCount = new int[11];
		for(int i = 0; i < 11; i++)
		{
			dicType[i] = new Dictionary<int, int>();
			iTypeCount[i] = 0;
		}
		
		int iType = 0;
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			if(bIsMainType)
			{
				iType = Info_GameManager.Instance.m_pRobotManager.GetRobot(pReference[dicMonsterList[i]].m_iRobotIndex).m_iType1;
			}
			else
			{
				iType = Info_GameManager.Instance.m_pRobotManager.GetRobot(pReference[dicMonsterList[i]].m_iRobotIndex).m_iType2;
			}
			
			// Type codes 7-16 map to fixed positions 0-9 by the table below (13 goes to 0, 7 to
			// 4); any other code, including -1 for no second type, lands in bucket 10, last.
			int iTemp = 10;
			
			switch(iType)
			{				
				case 13: iTemp = 0; break;
                case 14: iTemp = 1; break;
                case 11: iTemp = 2; break;
                case 9:  iTemp = 3; break;
                case 7:  iTemp = 4; break;
                case 8:  iTemp = 5; break;
                case 10: iTemp = 6; break;
                case 12: iTemp = 7; break;
                case 16: iTemp = 8; break;
                case 15: iTemp = 9; break;
			}
			
			dicType[iTemp].Add(iTypeCount[iTemp], pReference[dicMonsterList[i]].m_iSlotIndex);
			iTypeCount[iTemp]++;
		}
	}

	public static int GetEmptySlot()
	{
		// The next key after contiguous keys 0..Count-1; empty placeholder slots are not reused.
		return Info_MonsterList.Count;
	}
	
	public static void Delete_InventroyData(long lServerData)
    {	    
		int     iBoxIndex       = -1;

        // The loop does not break, so the last matching box is chosen; it then becomes an empty
        // placeholder through the box-index overload.
        foreach(_TInventoryRobot tRobot in Info_MonsterList.Values)
        {
            if (tRobot.m_lServerIndex == lServerData)
            {
                iBoxIndex = tRobot.m_iSlotIndex;
            }
        }
        
		if(iBoxIndex < 0)
		{
			return;
		}

        RemoveInventoryData(iBoxIndex);
    } 
    
	public static void AddInventoryBoxItem_CheckDuplication(_TInventoryRobot tRobotInventory)
	{
		Debug.Log("AddInventoryBoxItem_CheckDuplication");
		int iSlotIndex = -1;
		
		// A robot whose server index is already present replaces that entry in its slot; otherwise
		// it is appended at the next free key. Either way it becomes Info_GachaInventoryItem.
		foreach(_TInventoryRobot tRobot in Info_MonsterList.Values)
		{
			if(tRobot.m_lServerIndex == tRobotInventory.m_lServerIndex)
			{
				iSlotIndex = tRobot.m_iSlotIndex;
			}
		}
		
		if(iSlotIndex == -1)
		{
			tRobotInventory.m_iSlotIndex = GetEmptySlot();
			Info_MonsterList.Add(tRobotInventory.m_iSlotIndex, tRobotInventory);
			
			Info_GachaInventoryItem = tRobotInventory;
		}
		else
		{
			tRobotInventory.m_iSlotIndex = iSlotIndex;
			Info_MonsterList[iSlotIndex] = tRobotInventory;

			Info_GachaInventoryItem = tRobotInventory;
		}
	}
	
	public static void AddInventoryBoxItem(_TInventoryRobot tRobotInventory)
	{		
		Debug.Log("AddInventoryBoxItem");
		// Appends without a duplicate check; the sort, counts and parties are not refreshed here.
		tRobotInventory.m_iSlotIndex = GetEmptySlot();
		Info_MonsterList.Add(tRobotInventory.m_iSlotIndex, tRobotInventory);
		
		Info_GachaInventoryItem = tRobotInventory;
	}
	
	private static void InventorySortByFavorite(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		// Order of splits: using, then favorite, then main attribute, then rarity, then the basic
		// sort, with results concatenated. Each nesting level writes a different static bucket
		// field, which is why an outer loop's bucket survives the inner Divide calls.
		DivideByNothing(pReference, out m_pMonsterList_Normal);			
		DivideByUsing(pReference, m_pMonsterList_Normal, out m_pMonsterList_Using);
		
		for(int iUse = 0; iUse < 2; iUse++)
		{
			DivideByFavorite(pReference, m_pMonsterList_Using[iUse], out m_pMonsterList_Favorite);
			
			for(int iFavorite = 0; iFavorite < 2; iFavorite++)
			{
				DivideByAttribute(pReference, m_pMonsterList_Favorite[iFavorite], out m_pMonsterList_Attribute);
				
				for(int iAttribute = 0; iAttribute < 6; iAttribute++)
				{
					DivideByRare(pReference, m_pMonsterList_Attribute[iAttribute], out m_pMonsterList_Rare);
					
					for(int iRare = 0; iRare < 7; iRare++)
					{	
						Dictionary<int, int>		pSortedMonsterList;
						InventoryBasicSort(pReference, m_pMonsterList_Rare[iRare], out pSortedMonsterList);
						
						for(int iBasic = 0; iBasic < pSortedMonsterList.Count; iBasic++)
						{
							pSorted_MonsterList.Add(iTotalSortedCount, pSortedMonsterList[iBasic]);
							iTotalSortedCount++;
						}
						
					}
					
				}
			
			}
		
		}

	}
	
	public static void InventoryBasicSort(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int> dicBasic)
	{
		Dictionary<int,int>		dicGetTime;
		// Each pass below is a stable sort, so the last key wins: final order is robot index
		// descending, ties by plus descending, then level descending, then input order.
		InventoryGetTimeSort(pReference, dicMonsterList, out dicGetTime);
		
		Dictionary<int,int>		dicPlus;
		Dictionary<int,int>		dicLevel;
		InventoryLevelSort(pReference, dicGetTime, out dicLevel);
		
		InventoryPlusSort(pReference, dicLevel, out dicPlus);
		InventoryMonNumSort(pReference, dicPlus, out dicBasic);
	}
	
	public static void InventoryGetTimeSort(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int> dicGetTime)
	{
		dicGetTime = new Dictionary<int, int>();
		
		List<int>		iList	= new List<int>();
		
		// No time field is read; the input order is kept and renumbered 0..n-1.
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			iList.Add(dicMonsterList[i]);
		}				
		
		for(int i = 0; i < iList.Count; i++)
		{
			dicGetTime.Add(i, iList[i]);
		}
	}
	
	public static void InventoryPlusSort(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int> dicPlus)
	{
		dicPlus = new Dictionary<int, int>();
		
		List<int>		iList	= new List<int>();
		List<int>		iSortList	= new List<int>();
		
		// Values are sorted descending, and for each one the first input position with that value
		// not yet taken is chosen, which keeps ties in input order. Example: plus values [2, 5, 2]
		// give positions 1, 0, 2.
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			iList.Add(pReference[dicMonsterList[i]].GetAllPlus());
		}
		
		iList.Sort();
		iList.Reverse();
		
		for(int i = 0; i < iList.Count; i++)
		{
			for(int j = 0; j < dicMonsterList.Count; j++)
			{
				if(iList[i] == pReference[dicMonsterList[j]].GetAllPlus())
				{
					bool bIsExist = false;
					
					for(int k = 0; k < iSortList.Count; k++)
					{
						if(iSortList[k] == j)
						{
							bIsExist = true;
							break;
						}
					}
					
					if(bIsExist)
						continue;					
					
					dicPlus.Add(i, dicMonsterList[j]);
					iSortList.Add(j);
					
					break;
				}
			}
		}
		
	}
	
	public static void InventoryLevelSort(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int> dicLevel)
	{
		dicLevel = new Dictionary<int, int>();
		
		List<int>		iList	= new List<int>();
		List<int>		iSortList	= new List<int>();
		
		// Same stable descending selection as the plus sort, keyed on level.
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			iList.Add(pReference[dicMonsterList[i]].m_iLevel);
		}
		
		iList.Sort();
		iList.Reverse();
		
		for(int i = 0; i < iList.Count; i++)
		{
			for(int j = 0; j < dicMonsterList.Count; j++)
			{
				if(iList[i] == pReference[dicMonsterList[j]].m_iLevel)
				{
					bool bIsExist = false;
					
					for(int k = 0; k < iSortList.Count; k++)
					{
						if(iSortList[k] == j)
						{
							bIsExist = true;
							break;
						}
					}
					
					if(bIsExist)
						continue;					
					
					dicLevel.Add(i, dicMonsterList[j]);
					iSortList.Add(j);
					
					break;
				}
			}
		}
		
	}
	
	public static void InventoryMonNumSort(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int> dicMonNum)
	{
		dicMonNum = new Dictionary<int, int>();
		
		List<int>		iList	= new List<int>();
		List<int>		iSortList	= new List<int>();
		
		// Same stable descending selection, keyed on robot index.
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			iList.Add(pReference[dicMonsterList[i]].m_iRobotIndex);
		}

		iList.Sort();
		iList.Reverse();
		
		for(int i = 0; i < iList.Count; i++)
		{
			for(int j = 0; j < dicMonsterList.Count; j++)
			{
				if(iList[i] ==  pReference[dicMonsterList[j]].m_iRobotIndex)
				{
					bool bIsExist = false;
					
					for(int k = 0; k < iSortList.Count; k++)
					{
						if(iSortList[k] == j)
						{
							bIsExist = true;
							break;
						}
					}
					
					if(bIsExist)
						continue;					
					
					dicMonNum.Add(i, dicMonsterList[j]);
					iSortList.Add(j);
					
					break;
				}
			}
		}
		
	}
	
	public static void InventoryAbilitySort(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int> dicAtk, int iType)
	{
		dicAtk = new Dictionary<int, int>();
		
		List<int>		iList	= new List<int>();
		List<int>		iSortList	= new List<int>();
		
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			int iTemp = 0;
			
			// 1 keys on attack, 2 on HP and 3 on heal; any other value gives 0 for every robot and
			// leaves the order unchanged.
			switch(iType)
			{
			case 1:
				iTemp = pReference[dicMonsterList[i]].GetLevelAtk(true);
				break;
			case 2:
				iTemp = pReference[dicMonsterList[i]].GetLevelHP(true);
				break;
			case 3:
				iTemp = pReference[dicMonsterList[i]].GetLevelHeal(true);
				break;
			}
			
			iList.Add(iTemp);
		}

		iList.Sort();
		iList.Reverse();
		
		for(int i = 0; i < iList.Count; i++)
		{
			for(int j = 0; j < dicMonsterList.Count; j++)
			{
				int iTemp = 0;
				
				switch(iType)
				{
				case 1:
					iTemp = pReference[dicMonsterList[j]].GetLevelAtk(true);
					break;
				case 2:
					iTemp = pReference[dicMonsterList[j]].GetLevelHP(true);
					break;
				case 3:
					iTemp = pReference[dicMonsterList[j]].GetLevelHeal(true);
					break;
				}
				
				if(iList[i] == iTemp)
				{
					bool bIsExist = false;
					
					for(int k = 0; k < iSortList.Count; k++)
					{
						if(iSortList[k] == j)
						{
							bIsExist = true;
							break;
						}
					}
					
					if(bIsExist)
						continue;					
					
					dicAtk.Add(i, dicMonsterList[j]);
					iSortList.Add(j);
					
					break;
				}
			}
		}
	}
	
	public static void InventoryCostSort(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int> dicCost)
	{
		dicCost = new Dictionary<int, int>();
		
		List<int>		iList		= new List<int>();
		List<int>		iSortList	= new List<int>();
		
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			// Same stable descending selection, keyed on the robot's cost from the robot manager.
			iList.Add(Info_GameManager.Instance.m_pRobotManager.GetRobot(pReference[dicMonsterList[i]].m_iRobotIndex).m_iCost);
		}

		iList.Sort();
		iList.Reverse();
		
		for(int i = 0; i < iList.Count; i++)
		{
			for(int j = 0; j < dicMonsterList.Count; j++)
			{		
				if(iList[i] == Info_GameManager.Instance.m_pRobotManager.GetRobot(pReference[dicMonsterList[j]].m_iRobotIndex).m_iCost)
				{
					bool bIsExist = false;
					
					for(int k = 0; k < iSortList.Count; k++)
					{
						if(iSortList[k] == j)
						{
							bIsExist = true;
							break;
						}
					}
					
					if(bIsExist)
						continue;					
					
					dicCost.Add(i, dicMonsterList[j]);
					iSortList.Add(j);
					
					break;
				}
			}
		}
	}
	
	public static void FriendPlaySort(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int> dicPlay)
	{
		dicPlay = new Dictionary<int, int>();
		
		List<long>		iList	= new List<long>();
		List<int>		iSortList	= new List<int>();
		
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			// Bucket values are used as positions in Info_FriendList, which holds because friend
			// robots carry their friend position as slot index. Most recent m_TimePlay comes
			// first.
			iList.Add(Info_FriendList[dicMonsterList[i]].m_TimePlay.Ticks);
		}
		
		iList.Sort();
		iList.Reverse();
		
		for(int i = 0; i < iList.Count; i++)
		{
			for(int j = 0; j < dicMonsterList.Count; j++)
			{
				if(iList[i] == Info_FriendList[dicMonsterList[j]].m_TimePlay.Ticks)
				{
					bool bIsExist = false;
					
					for(int k = 0; k < iSortList.Count; k++)
					{
						if(iSortList[k] == j)
						{
							bIsExist = true;
							break;
						}
					}
					
					if(bIsExist)
						continue;					
					
					dicPlay.Add(i, dicMonsterList[j]);
					iSortList.Add(j);
					
					break;
				}
			}
		}
	}
	
	public static void FriendRankSort(Dictionary<int, _TInventoryRobot> pReference, Dictionary<int, int> dicMonsterList, out Dictionary<int, int> dicRank)
	{
		dicRank = new Dictionary<int, int>();
		
		List<int>		iList	= new List<int>();
		List<int>		iSortList	= new List<int>();
		
		for(int i = 0; i < dicMonsterList.Count; i++)
		{
			// Same stable selection over friends, highest m_iLevel first.
			iList.Add(Info_FriendList[dicMonsterList[i]].m_iLevel);
		}
		
		iList.Sort();
		iList.Reverse();
		
		for(int i = 0; i < iList.Count; i++)
		{
			for(int j = 0; j < dicMonsterList.Count; j++)
			{		
				if(iList[i] == Info_FriendList[dicMonsterList[j]].m_iLevel)
				{
					bool bIsExist = false;
					
					for(int k = 0; k < iSortList.Count; k++)
					{
						if(iSortList[k] == j)
						{
							bIsExist = true;
							break;
						}
					}
					
					if(bIsExist)
						continue;					
					
					dicRank.Add(i, dicMonsterList[j]);
					iSortList.Add(j);
					
					break;
				}
			}
		}
	}
	
	public static void InventorySortByGetTime(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		DivideByNothing(pReference, out m_pMonsterList_Normal);			
		DivideByUsing(pReference, m_pMonsterList_Normal, out m_pMonsterList_Using);
		
		// Within each using bucket the input order is kept, so slot order decides.
		for(int iUse = 0; iUse < 2; iUse++)
		{					
			Dictionary<int, int>		pSortedMonsterList;
			InventoryGetTimeSort(pReference, m_pMonsterList_Using[iUse], out pSortedMonsterList);
			
			for(int iBasic = 0; iBasic < pSortedMonsterList.Count; iBasic++)
			{
				pSorted_MonsterList.Add(iTotalSortedCount, pSortedMonsterList[iBasic]);
				iTotalSortedCount++;
			}
		}
	}
	
	public static void InventorySortByHealth(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		DivideByNothing(pReference, out m_pMonsterList_Normal);			
		DivideByUsing(pReference, m_pMonsterList_Normal, out m_pMonsterList_Using);
		
		for(int iUse = 0; iUse < 2; iUse++)
		{					
			Dictionary<int, int>		pSortedMonsterList;
			// Stable HP sort (type 2) inside each using bucket; the damage and recovery sorts
			// below use types 1 and 3.
			InventoryAbilitySort(pReference, m_pMonsterList_Using[iUse], out pSortedMonsterList, 2);
			
			for(int iBasic = 0; iBasic < pSortedMonsterList.Count; iBasic++)
			{
				pSorted_MonsterList.Add(iTotalSortedCount, pSortedMonsterList[iBasic]);
				iTotalSortedCount++;
			}
		}
	}
	
	public static void InventorySortByDamage(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{	
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		DivideByNothing(pReference, out m_pMonsterList_Normal);			
		DivideByUsing(pReference, m_pMonsterList_Normal, out m_pMonsterList_Using);
		
		for(int iUse = 0; iUse < 2; iUse++)
		{					
			Dictionary<int, int>		pSortedMonsterList;
			InventoryAbilitySort(pReference, m_pMonsterList_Using[iUse], out pSortedMonsterList, 1);
			
			for(int iBasic = 0; iBasic < pSortedMonsterList.Count; iBasic++)
			{
				pSorted_MonsterList.Add(iTotalSortedCount, pSortedMonsterList[iBasic]);
				iTotalSortedCount++;
			}
		}
	}
	
	public static void InventorySortByRecovery(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		DivideByNothing(pReference, out m_pMonsterList_Normal);			
		DivideByUsing(pReference, m_pMonsterList_Normal, out m_pMonsterList_Using);
		
		for(int iUse = 0; iUse < 2; iUse++)
		{					
			Dictionary<int, int>		pSortedMonsterList;
			InventoryAbilitySort(pReference, m_pMonsterList_Using[iUse], out pSortedMonsterList, 3);
			
			for(int iBasic = 0; iBasic < pSortedMonsterList.Count; iBasic++)
			{
				pSorted_MonsterList.Add(iTotalSortedCount, pSortedMonsterList[iBasic]);
				iTotalSortedCount++;
			}
		}
	}
	
	public static void InventorySortByRare(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		DivideByNothing(pReference, out m_pMonsterList_Normal);			
		DivideByUsing(pReference, m_pMonsterList_Normal, out m_pMonsterList_Using);
		
		for(int iUse = 0; iUse < 2; iUse++)
		{					
			// Order of splits: using, rarity, main attribute, then the basic sort.
			DivideByRare(pReference, m_pMonsterList_Using[iUse], out m_pMonsterList_Rare);

			for(int iRare = 0; iRare < 7; iRare++)
			{
				DivideByAttribute(pReference, m_pMonsterList_Rare[iRare], out m_pMonsterList_Attribute);
				
				for(int iAttribute = 0; iAttribute < 6; iAttribute++)
				{	
					Dictionary<int, int>		pSortedMonsterList;
					InventoryBasicSort(pReference, m_pMonsterList_Attribute[iAttribute], out pSortedMonsterList);
					
					for(int iBasic = 0; iBasic < pSortedMonsterList.Count; iBasic++)
					{
						pSorted_MonsterList.Add(iTotalSortedCount, pSortedMonsterList[iBasic]);
						iTotalSortedCount++;
					}
					
				}
			}

		}
	}
	
	public static void InventorySortByPlus(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		DivideByNothing(pReference, out m_pMonsterList_Normal);			
		DivideByUsing(pReference, m_pMonsterList_Normal, out m_pMonsterList_Using);
		
		for(int iUse = 0; iUse < 2; iUse++)
		{					
			Dictionary<int, int>		pSortedMonsterList;
			// Only the plus value orders robots within each using bucket; ties keep slot order.
			InventoryPlusSort(pReference, m_pMonsterList_Using[iUse], out pSortedMonsterList);
			
			for(int iBasic = 0; iBasic < pSortedMonsterList.Count; iBasic++)
			{
				pSorted_MonsterList.Add(iTotalSortedCount, pSortedMonsterList[iBasic]);
				iTotalSortedCount++;
			}
		}
	}
	
	public static void InventorySortByAttributeSub(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		DivideByNothing(pReference, out m_pMonsterList_Normal);			
		DivideByUsing(pReference, m_pMonsterList_Normal, out m_pMonsterList_Using);
		
		for(int iUse = 0; iUse < 2; iUse++)
		{
			// Order of splits: using, second attribute, main attribute, rarity, then the basic
			// sort.
			DivideByAttribute(pReference, m_pMonsterList_Using[iUse], out m_pMonsterList_Attribute_Sub, false);
			
			for(int iSubAttribute = 0; iSubAttribute < 6; iSubAttribute++)
			{
				DivideByAttribute(pReference, m_pMonsterList_Attribute_Sub[iSubAttribute], out m_pMonsterList_Attribute);
				
				for(int iAttribute = 0; iAttribute < 6; iAttribute++)
				{
					DivideByRare(pReference, m_pMonsterList_Attribute[iAttribute], out m_pMonsterList_Rare);
					
					for(int iRare = 0; iRare < 7; iRare++)
					{	
						Dictionary<int, int>		pSortedMonsterList;
						InventoryBasicSort(pReference, m_pMonsterList_Rare[iRare], out pSortedMonsterList);
						
						for(int iBasic = 0; iBasic < pSortedMonsterList.Count; iBasic++)
						{
							pSorted_MonsterList.Add(iTotalSortedCount, pSortedMonsterList[iBasic]);
							iTotalSortedCount++;
						}
					}
				}
			}
		}
	}
	
	public static void InventorySortByAttribute(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		DivideByNothing(pReference, out m_pMonsterList_Normal);			
		DivideByUsing(pReference, m_pMonsterList_Normal, out m_pMonsterList_Using);
		
		for(int iUse = 0; iUse < 2; iUse++)
		{
			// Order of splits: using, main attribute, second attribute, rarity, then the basic
			// sort.
			DivideByAttribute(pReference, m_pMonsterList_Using[iUse], out m_pMonsterList_Attribute);
			
			for(int iAttribute = 0; iAttribute < 6; iAttribute++)
			{
				DivideByAttribute(pReference, m_pMonsterList_Attribute[iAttribute], out m_pMonsterList_Attribute_Sub, false);
				
				for(int iSubAttribute = 0; iSubAttribute < 6; iSubAttribute++)
				{
					DivideByRare(pReference, m_pMonsterList_Attribute_Sub[iSubAttribute], out m_pMonsterList_Rare);
					
					for(int iRare = 0; iRare < 7; iRare++)
					{	
						Dictionary<int, int>		pSortedMonsterList;
						InventoryBasicSort(pReference, m_pMonsterList_Rare[iRare], out pSortedMonsterList);
						
						for(int iBasic = 0; iBasic < pSortedMonsterList.Count; iBasic++)
						{
							pSorted_MonsterList.Add(iTotalSortedCount, pSortedMonsterList[iBasic]);
							iTotalSortedCount++;
						}
					}
					
				}
			}
		}
	}
	
	public static void InventorySortByType(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		DivideByNothing(pReference, out m_pMonsterList_Normal);			
		DivideByUsing(pReference, m_pMonsterList_Normal, out m_pMonsterList_Using);
		
		for(int iUse = 0; iUse < 2; iUse++)
		{
			// Order of splits: using, robots with a second type first, main type, attribute,
			// rarity, then the basic sort.
			DivideByTypeDual(pReference, m_pMonsterList_Using[iUse], out m_pMonsterList_Type_Dual);
			
			for(int iTypeDual = 0; iTypeDual < 2; iTypeDual++)
			{
				DivideByType(pReference, m_pMonsterList_Type_Dual[iTypeDual], out m_pMonsterList_Type);
				
				for(int iType = 0; iType < 11; iType++)
				{
					DivideByAttribute(pReference, m_pMonsterList_Type[iType], out m_pMonsterList_Attribute);
					
					for(int iAttribute = 0; iAttribute < 6; iAttribute++)
					{
						DivideByRare(pReference, m_pMonsterList_Attribute[iAttribute], out m_pMonsterList_Rare);
						
						for(int iRare = 0; iRare < 7; iRare++)
						{	
							Dictionary<int, int>		pSortedMonsterList;
							InventoryBasicSort(pReference, m_pMonsterList_Rare[iRare], out pSortedMonsterList);
							
							for(int iBasic = 0; iBasic < pSortedMonsterList.Count; iBasic++)
							{
								pSorted_MonsterList.Add(iTotalSortedCount, pSortedMonsterList[iBasic]);
								iTotalSortedCount++;
							}
						}
					}
				}
			}
		}
	}
	
	public static void InventorySortByTypeSub(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{		
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		DivideByNothing(pReference, out m_pMonsterList_Normal);			
		DivideByUsing(pReference, m_pMonsterList_Normal, out m_pMonsterList_Using);
		
		for(int iUse = 0; iUse < 2; iUse++)
		{
			DivideByTypeDual(pReference, m_pMonsterList_Using[iUse], out m_pMonsterList_Type_Dual);
			
			for(int iTypeDual = 0; iTypeDual < 2; iTypeDual++)
			{
				// Same as the type sort but grouped by second type; single-type robots fall into
				// the last type bucket.
				DivideByType(pReference, m_pMonsterList_Type_Dual[iTypeDual], out m_pMonsterList_Type_Sub, false);
				
				for(int iType = 0; iType < 11; iType++)
				{
					DivideByAttribute(pReference, m_pMonsterList_Type_Sub[iType], out m_pMonsterList_Attribute);
					
					for(int iAttribute = 0; iAttribute < 6; iAttribute++)
					{
						DivideByRare(pReference, m_pMonsterList_Attribute[iAttribute], out m_pMonsterList_Rare);
						
						for(int iRare = 0; iRare < 7; iRare++)
						{	
							Dictionary<int, int>		pSortedMonsterList;
							InventoryBasicSort(pReference, m_pMonsterList_Rare[iRare], out pSortedMonsterList);
							
							for(int iBasic = 0; iBasic < pSortedMonsterList.Count; iBasic++)
							{
								pSorted_MonsterList.Add(iTotalSortedCount, pSortedMonsterList[iBasic]);
								iTotalSortedCount++;
							}
						}
					}
				}
			}
		}
	}
	
	public static void FriendSortByPlay(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		// Friends skip the using split; all non-empty entries go straight to the play-time sort.
		DivideByNothing(pReference, out m_pMonsterList_Normal);
		
		FriendPlaySort(pReference, m_pMonsterList_Normal, out m_pMonsterList_Play);
		
		for(int iBasic = 0; iBasic < m_pMonsterList_Play.Count; iBasic++)
		{
			pSorted_MonsterList.Add(iTotalSortedCount, m_pMonsterList_Play[iBasic]);
			iTotalSortedCount++;
		}
	}
	
	public static void FriendSortByRank(Dictionary<int, _TInventoryRobot> pReference, out Dictionary<int, int> pSorted_MonsterList)
	{
		pSorted_MonsterList = new Dictionary<int, int>();
		pSorted_MonsterList.Clear();
		
		int iTotalSortedCount = 0;
		
		DivideByNothing(pReference, out m_pMonsterList_Normal);
		
		// All non-empty friend entries are ordered by level alone.
		FriendRankSort(pReference, m_pMonsterList_Normal, out m_pMonsterList_Rank);
		
		for(int iBasic = 0; iBasic < m_pMonsterList_Rank.Count; iBasic++)
		{
			pSorted_MonsterList.Add(iTotalSortedCount, m_pMonsterList_Rank[iBasic]);
			iTotalSortedCount++;
		}
	}
}

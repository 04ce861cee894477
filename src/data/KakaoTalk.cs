/*
 * Shared game enums for bubble colours, skills, lobby screens, sorting, inventory modes and Kakao
 * actions, plus two small Kakao data structs. Most enums use implicit sequential values, so
 * inserting a member renumbers every member after it. Several declare aliases that share an
 * earlier member's value.
 */
using UnityEngine;
using System;

public enum EBonusType
{
	eBonusType_Drop,
	eBonusType_Gold,
	eBonusType_Enargy,
	eBonusType_None,
}

public enum EBubble
{
	eBubble_Red,
	eBubble_Blue,
	eBubble_Green,
	eBubble_Yellow,
	eBubble_Violet,
	eBubble_Heal,
	eBubble_None,
	eBubble_Disturb,
	eBubble_Joker,
	/// <summary>
	/// EMPTY has the same value as eBubble_None (6). Disturb and Joker follow at 7 and 8.
	/// </summary>
	EMPTY = eBubble_None
}

/// <summary>
/// Each flag equals 1 shifted left by the matching EBubble value, from Red at 0 to Heal at 5. For
/// example, RED | GREEN is 0x5.
/// </summary>
[Flags]
internal enum MULTI_COLOR
{
	RED = 0x1,
	BLUE = 0x2,
	GREEN = 0x4,
	YELLOW = 0x8,
	VIOLET = 0x10,
	HEAL = 0x20,
}

public enum EEnemyBuffType
{
	m_bSkill_DEF_DEC,
	m_bSkill_DELAY_TURN,
	m_bSkill_DOT,
}

public enum EFriend_Sort
{
	By_Favorite,
	By_LastPlay,
	By_GetTime,
	By_Atk,
	By_Hp,
	By_Heal,
	By_Level,
	By_Cost,
	By_Rare,
	By_Attribute,
	By_Type,
	By_Rank,
	By_SubAttribute,
	By_SubType
}

public enum EGemUseType
{
	eGemUseType_HealStamina,
	eGemUseType_ExpendInventory,
	eGemUseType_ExpendFriend,
	eGemUseType_GameContinue
}

public enum EGoCheckError
{
	NO_ERROR,
	OVER_COST,
	LOW_RANK_OPERATOR,
	/// <summary>
	/// Both aliases equal NO_ERROR, which is 0.
	/// </summary>
	eGoCheckError_None = NO_ERROR,
	SUCCESS = NO_ERROR
}

public enum EInventoryMode
{
	eInventoryMode_TeamSelect,
	eInventoryMode_PowerUp,
	eInventoryMode_Upgrade,
	eInventoryMode_Sell,
	eInventoryMode_Storage,
	eInventoryMode_PowerUpSingleSelect,
	eInventoryMode_PowerUpMultiSelect,
	eInventoryMode_RobotBook,
	eInventoryMode_Dummy,
	eInventoryMode_General,
	/// <summary>
	/// Basic is the same value as General (9). Normal and None both equal TeamSelect (0).
	/// </summary>
	eInventoryMode_Basic = eInventoryMode_General,
	eInventoryMode_Normal = eInventoryMode_TeamSelect,
	eInventoryMode_None = eInventoryMode_TeamSelect
}

public enum EInventory_Sort
{
	By_Favorite,
	By_GetTime,
	By_Attribute,
	By_Atk,
	By_Hp,
	By_Heal,
	By_Plus,
	By_Type,
	By_SubType,
	By_SubAttribute,
	By_Rare,
	By_Level,
	By_Cost
}

public enum ELobbyType
{
	eLobbyType_Colony_Normal,
	eLobbyType_Colony_Special,
	eLobbyType_Colony_Elite,
	eLobbyType_ColonySelect,
	eLobbyType_Robot,
	eLobbyType_Shop,
	eLobbyType_Capsule,
	eLobbyType_Friend,
	eLobbyType_Friend_List,
	eLobbyType_Friend_Select,
	eLobbyType_Search_ID,
	eLobbyType_Check_Mail,
	eLobbyType_Send_Mail,
	eLobbyType_Show_Mail,
	eLobbyType_Show_Friend_Reception,
	eLobbyType_Gift,
	eLobbyType_ETC,
	eLobbyType_Battle,
	eLobbyType_Battle_Friend_Select,
	eLobbyType_Battle_Ready,
	eLobbyType_Battle_Friend_Ready,
	eLobbyType_Battle_Friend,
	eLobbyType_Battle_Matching,
	eLobbyType_RobotInfo,
	eLobbyType_GameReady,
	eLobbyType_TeamSetting,
	eLobbyType_UnitLevelUp,
	eLobbyType_UnitUpgrade,
	eLobbyType_UnitSell,
	eLobbyType_Robo_Box,
	eLobbyType_BattleShip,
	eLobbyType_BattleShipInfo,
	eLobbyType_TeamSetting_Inven,
	eLobbyType_GemMarket,
	eLobbyType_Result,
	/// <summary>
	/// eLobbyType_Size has the value 35. The members after it take 36 and up.
	/// </summary>
	eLobbyType_Size,
	eLobbyType_Help_Parent,
	eLobbyType_Help_Child,
	eLobbyType_Operator_Select,
	eLobbyType_RareGacha,
	eLobbyType_Using_Gem,
	eLobbyType_FriendGacha,
	eLobbyType_RobotBook,
	eLobbyType_Inventory_Over,
	eLobbyType_Information,
	eLobbyType_Inquiry,
	eLobbyType_AddFriend_Find,
	eLobbyType_Data_Move,
	eLobbyType_SpecialGacha,
	eLobbyType_Static_Coupon,
	eLobbyType_Achievement,
	eLobbyType_TicketGacha,
	eLobbyType_BattleMenu,
	eLobbyType_LeagueMission,
	eLobbyType_LeagueRank,
	eLobbyType_VipMarket,
	eLobbyType_Recommend,
	eLobbyType_ZetaTicket,
	eLobbyType_BattleMenu_League,
	eLobbyType_BattleMenu_TimeAtk,
	eLobbyType_TimeAttack,
	eLobbyType_TimeAttackRank,
	eLobbyType_TimeAttackRank_Child,
	eLobbuType_KakaoFriend,
	eLobbyType_Colony_Normal2,
	eLobbyType_Colony_Normal3,
	/// <summary>
	/// Alias with the same value as eLobbyType_Colony_Normal (0).
	/// </summary>
	eLobbyType_Hangar_Normal = eLobbyType_Colony_Normal
}

public enum ESkill
{
	/// <summary>
	/// Values fall in blocks that start at 1000, 2000, 4000 and 6000. The 2000, 4000 and 6000
	/// blocks each end with a *_MAX member.
	/// </summary>
	NONE = 0x3E8,
	ATK_VAL = 0x3E9,
	ATK_PER_A = 0x3EA,
	HP_DEC = 0x3EB,
	SPC_TYPE = 0x3EC,
	SPECIAL = 0x3ED,
	CON_ATK = 0x3EE,
	DROP_CHG = 0x3EF,
	DROP_ENH = 0x3F0,
	CTW = 0x3F1,
	HEAL = 0x3F2,
	DRAIN_HP = 0x3F3,
	CON_ATK2 = 0x3F4,
	HEAL2 = 0x3F5,
	FIX_DMG = 0x3F6,
	ATK_PER_S = 0x3F7,
	RAND_DROP_CHG = 0x3F8,
	ATK_HP_PER = 0x3F9,
	SPECIAL2 = 0x3FA,
	TOTAL_ATK_PER = 0x3FB,
	ALL_DROP_CHG = 0x3FC,
	DROP_POINT = 0x3FD,
	DROP_LINE = 0x3FE,
	SKILL_MINUS = 0x3FF,
	DROP_RND_POS = 0x400,
	DEL_DEBUF = 0x401,
	RECOVER_ZD = 0x402,
	ATK_ALL = 0x7D0,
	CNTR = 0x7D1,
	DMG_DEC = 0x7D2,
	DMG_CNCL = 0x7D3,
	TYPE_ENH = 0x7D4,
	INC_DEF = 0x7D5,
	CUT_HP_ADD_ATK = 0x7D6,
	PLAYER_BUF_MAX = 0x7D7,
	SHIP_TYPE_ENH = 0xFA0,
	NUM_TYPE_ATK_PER = 0xFA1,
	NUM_COMBO_ATK_PER = 0xFA2,
	DEF_RAISE_PER = 0xFA3,
	SHIP_BUFF_MAX = 0xFA4,
	DOT = 0x1770,
	DEF_DEC = 0x1771,
	DELAY_TURN = 0x1772,
	ENEMY_BUF_MAX = 0x1773
}

public enum ESkillType
{
	NONE,
	PLAYER_SKILL,
	PLAYER_BUFF,
	SHIP_SKILL,
	SHIP_BUFF,
	ENEMY_SKILL,
	ENEMY_BUFF
}

public enum ETitleType
{
	eTitleType_Main,
	eTitleType_Main_More,
	eTitleType_Long,
	eTitleType_Long_Back,
	eTitleType_Long_Back_More,
	eTitleType_None
}

public enum EUnitBoxType
{
	eUnitBoxType_Inventory,
	eUnitBoxType_TeamSelect,
	eUnitBoxType_ShowInfo,
	eUnitBoxType_Friend,
	eUnitBoxType_Popup,
	eUnitBoxType_PowerUp_Base,
	eUnitBoxType_PowerUp_Material,
	eUnitBoxType_Upgrade_Base,
	eUnitBoxType_Upgrade_Material,
	eUnitBoxType_Upgrade_Result
}

public enum E_ANIMATION_STYLE
{
	NORMAL,
	SIN,
	QUINTIC_EASE_IN,
	QUINTIC_EASE_OUT,
	CIRCULAR_EASE_IN,
	CIRCULAR_EASE_OUT
}

public enum KakaoAction
{
	/// <summary>
	/// Unknown is 0, so a default KakaoAction value reads as Unknown.
	/// </summary>
	Unknown,
	Init,
	Authorized,
	Login,
	LoginWebview,
	LocalUser,
	Friends,
	SendMessage,
	SendImageMessage,
	SendInviteImageMessage,
	PostToKakaoStory,
	Logout,
	Unregister,
	Token,
	ShowAlertMessage,
	Test,
	LoadGameInfo,
	LoadGameUserInfo,
	UpdateUser,
	UseHeart,
	UpdateResult,
	UpdateMultipleResults,
	LoadLeaderboard,
	BlockMessage,
	SendGameMessage,
	SendInviteGameMessage,
	LoadGameFriends,
	LoadGameMessages,
	AcceptGameMessage,
	AcceptAllGameMessages,
	DeleteUser
}

public enum KakaoMessageType
{
	Unknown,
	Message,
	ImageMessage,
	GameMessage
}

public enum KakaoViewType
{
	Login,
	Main,
	Friends,
	Leaderboard,
	Messages,
	GameFriends,
	Test
}

/// <summary>
/// Pairs a friend type number with a KakaoFriends.Friend entry.
/// </summary>
public struct _TKakaoFriend
{
	public int m_iFriendType;

	public KakaoFriends.Friend m_pKakaoFriend;
}

/// <summary>
/// Gift record holding a hashed ID, a numeric UID and the time it was sent.
/// </summary>
public struct _TKakaoPresent
{
	public string m_strHashedID;

	public long m_lUID;

	public DateTime m_pDateTimeSendTime;
}

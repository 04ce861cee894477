// 파티 버프 (Ingame_HUDManager.m_listPlayerBuff 의 인덱스, 아이콘은 ESkill 2000+인덱스)
public enum EBuff
{
	POWER			= 0,	// ATK_ALL
	CNT				= 1,	// CNTR
	DMG_DOWN		= 2,	// DMG_DEC
	REDUCE_DMG		= 2,
	DMG_CANCEL		= 3,	// DMG_CNCL
	DAMAGE_CANCEL	= 3,
	TYPE_ENH		= 4,
	INC_DEFENSE		= 5,	// INC_DEF
	CUT_HP_ADD_ATK	= 6,
}

// 적 디버프 (Ingame_HUDManager.m_listEnemyBuff 의 인덱스, 아이콘은 ESkill 6000+인덱스)
public enum EDebuff
{
	POISON		= 0,	// DOT
	DEF_DOWN	= 1,	// DEF_DEC
	DELAY		= 2,	// DELAY_TURN
}

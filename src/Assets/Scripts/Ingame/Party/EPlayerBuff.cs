// 플레이어 버프 (Ingame_HUDManager.m_listPlayerBuff 인덱스, EBuff 와 같은 자리)
public enum EPlayerBuff
{
	Bubble					= 0,	// 전체 공격
	BattleReduceDamagePer	= 2,	// 받는 데미지 % 감소
	BattleReduceDamageFixed	= 5,	// 받는 데미지 고정 감소
}

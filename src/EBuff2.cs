// 적 디버프 중 지속 데미지 (m_listEnemyBuff 인덱스, EDebuff.POISON 과 같은 자리)
public enum EBuff2
{
	/// <summary>
	/// The value is used as an index into m_listEnemyBuff, so it must stay 0.
	/// </summary>
	DOT = 0,
}

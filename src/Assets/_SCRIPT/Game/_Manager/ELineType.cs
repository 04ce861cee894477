// DROP_LINE 스킬의 방향 (_TSkill.m_iSubIndex2)
public enum ELineType
{
	Right	= 0,	// 세로 한 줄
	Down	= 1,	// 가로 한 줄
}

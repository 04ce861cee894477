// 버블판 방식 (Ingame_BubbleManager.m_iPuzzleType)
public enum E_BubbleBoardType
{
	Normal		= 0,	// 이어 그리기
	Pokopang	= 1,	// 맨 아래 버블 떨어뜨리기
}

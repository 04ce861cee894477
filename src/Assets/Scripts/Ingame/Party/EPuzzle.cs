// 퍼즐 방식 (Ingame_BubbleManager.m_iPuzzleType, E_BubbleBoardType 과 같은 값)
public enum EPuzzle
{
	Normal		= 0,
	Pokopang	= 1,
	Budding		= 2,	// 드롭 시간 2배
}

// 스킬 사용 시 메인 총알 개수 (InGame_Unit.SetMainBullet)
public enum MAIN_BULLET
{
	NORMAL	= 0,
	/// <summary>
	/// BOMB is 4, not 1; values are compared as numbers, not as positions.
	/// </summary>
	BOMB	= 4,
}

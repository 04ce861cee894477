// 레이저형 스킬 총알 타입 (_TGameBulletStruct.m_iType)
public enum eSkillBullet
{
	/// <summary>
	/// Values match m_iType numbers in bullet data, so they cannot be renumbered.
	/// </summary>
	EX_Laser		= 112,
	MaxChargeLaser	= 118,
}

/*
 * Skill display record in which title, data, turn and level are all strings.
 */
using System.Runtime.CompilerServices;
using NoahUnity;

public struct _TBattleShip_SkillData
{
	public string m_strSkill_Title;
	public string m_strSkill_Data;
	public string m_strSkill_Turn;
	public string m_strSkill_Level;
}

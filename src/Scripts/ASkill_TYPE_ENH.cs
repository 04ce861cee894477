/*
 * Attribute-enhance skill. After the skill effect, it marks player buff slot 4 and enables
 * enhancement of attribute m_iSubIndex1 by m_iSubIndex2 / 100 (50 gives 0.5). It then records the
 * owner and attribute on the ingame manager.
 */
using System.Collections;
using System.Xml.Serialization;

public class ASkill_TYPE_ENH : ASkill_Base
{
	public ASkill_TYPE_ENH()
	{
	}

	public override void UseSkill()
	{
		UnityEngine.Debug.Log("USE : " + "ASkill_TYPE_ENH");
		this.Initialize();
		base.StartCoroutine(this._Use_ZM_Skill());
	}

	private IEnumerator _Use_ZM_Skill()
	{
		yield return base.StartCoroutine(this._Wait_ZM_Effect());
		this.m_iNowTurns = 1;
		this.m_pHUDManager.m_listPlayerBuff[4] = true;
		this.m_pIngameManager.SetEnableAttributeEnhance(this.m_pOwner.m_tSkill.m_iSubIndex1, (float)this.m_pOwner.m_tSkill.m_iSubIndex2 / 100f);
		this.m_pIngameManager.m_pNowSkillUseUnit = this.m_pOwner;
		this.m_pIngameManager.m_iNowAttribute = this.m_pOwner.m_tSkill.m_iSubIndex1;
		yield break;
	}

	public override bool IsSkillUsable()
	{
		// Not usable while buff slot 4 is already set.
		return !this.m_pHUDManager.m_listPlayerBuff[4];
	}

	public override void AfterKeepSkillUp()
	{
		this.KeepSkillUp();
	}
}

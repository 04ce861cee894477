/*
 * Enhances the bubble type given by m_iSubIndex1 after the unit's effect. The skill is usable only
 * when the in-game manager reports that type can be enhanced.
 */
using UnityEngine;
using System.Collections;

public class ASkill_DROP_ENH : ASkill_Base {
	public ASkill_DROP_ENH(){}
	
	public override void UseSkill(){
		Debug.Log("USE : ASkill_DROP_ENH");
		Initialize();
		StartCoroutine(DropEnhance());
	}
	
	public override bool IsSkillUsable() {
		return m_pIngameManager.GetIsAbleToEnhance(m_pOwner.m_tSkill.m_iSubIndex1);
	}
	
	IEnumerator DropEnhance(){
		yield return StartCoroutine(_Wait_ZM_Effect());
		m_pIngameManager.SetCoreEnhance(m_pOwner.m_tSkill.m_iSubIndex1);
	}
}

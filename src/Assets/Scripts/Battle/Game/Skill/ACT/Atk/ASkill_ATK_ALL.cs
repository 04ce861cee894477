/*
 * Usable only while HUD buff slot 0 is off, this skill waits for its effect, then reloads the turn
 * count, sets that slot and records its owner as the unit now using a skill.
 */
using UnityEngine;
using System.Collections;

public class ASkill_ATK_ALL : ASkill_Base {

	public override void UseSkill(){
		Debug.Log ("USE : ASkill_ATK_ALL");
		Initialize ();

		StartCoroutine (_Use_ZM_Skill());
	}

	public override bool IsSkillUsable(){
		return !m_pHUDManager.m_listPlayerBuff [0];
	}
	
	public override void AfterKeepSkillUp(){
		KeepSkillUp();
	}
	
	IEnumerator _Use_ZM_Skill(){

		yield return StartCoroutine (_Wait_ZM_Effect());
		
		m_iNowTurns = m_iTurns;
		
		m_pHUDManager.m_listPlayerBuff [0] = true;
		
		m_bIsSkillOn = true;
		
		m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
	}
}

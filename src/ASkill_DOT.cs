/*
 * Marks a damage-over-time debuff on the enemy side once the unit's effect ends. Each DoBuff call
 * then deals one tick of damage to every living enemy slot.
 */
using UnityEngine;
using System.Collections;

public class ASkill_DOT : ASkill_Base {
	public ASkill_DOT(){}
	
	public override void UseSkill(){
		Debug.Log("USE : ASkill_DOT");
		Initialize();
		StartCoroutine(_Use_ZM_Skill());
	}
	IEnumerator _Use_ZM_Skill(){
		yield return StartCoroutine(_Wait_ZM_Effect());
		m_iNowTurns = m_iTurns;
		m_pHUDManager.m_listEnemyBuff[(int)EBuff2.DOT] = true;
		m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
	}
	
	public override void BeforeKeepSkillUp() {
		KeepSkillUp();
	}
	public override IEnumerator DoBuff() {
		// Checks slots 0 to 4 and skips dead ones. Damage is the owner's attack base times
		// m_iSubIndex2 over 100 in integer math, e.g. 250 * 40 / 100 = 100.
		for(int i=0; i<5; ++i){
			if(m_pScreenManager.m_bMonsterDeath[i]){continue;}
			int iDamage = (int)((m_pOwner.m_iAttackBase * m_pOwner.m_tSkill.m_iSubIndex2) / 100);
			m_pScreenManager.m_pEnemyUnit[i].Shake(iDamage);
			m_pScreenManager.m_pEnemyUnit[i].AddDamage(EBubble.eBubble_None,  iDamage);
		}
		
		// Clears the pending flag, so each call deals one tick.
		m_bDoBuff = false;
		yield return new WaitForEndOfFrame();
	}
	public override bool IsSkillUsable() {
		if(!m_pHUDManager.m_listEnemyBuff[(int)EBuff2.DOT]){
			return true;
		}
		return false;
	}
}

/*
 * Heals the party by an amount chosen from the skill table. The heal is shown after the unit's
 * effect or, for the ship, after the ship buff animation. The ship reads its selected ship skill;
 * a unit reads its own.
 */
using UnityEngine;
using System.Collections;

public class ASkill_HEAL : ASkill_Base {
	public ASkill_HEAL(){}
	
	public override void UseSkill(){
		Debug.Log("USE : ASkill_HEAL");
		int iHeal;
		_TSkill pSkill;
		if(m_pOwner.GetIsShip()){
			pSkill = Info.GetSkillManager().GetSkill(Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship).m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);
		}else{
			pSkill = m_pOwner.m_tSkill;
		}
		// Ratio branch: max HP 1000 with m_iSubIndex2 of 25 heals 250, truncated by integer
		// division.
		if(pSkill.m_iSubIndex1 == 1){ /// 비율 회복
			iHeal = m_pHUDManager.m_pParty.m_iMaxHP * pSkill.m_iSubIndex2 / 100;
		}else if(pSkill.m_iSubIndex2 == 0){ /// 최대체력회복
			iHeal = m_pHUDManager.m_pParty.m_iMaxHP;
		}else{ /// 고정수치 회복
			iHeal = m_pOwner.m_iHealBase*pSkill.m_iSubIndex2/100;
		}
		
		if(!m_pOwner.GetIsShip()){
			StartCoroutine(WaitForShow(iHeal));
		}else{
			StartCoroutine(WaitForEffect(iHeal));
		}
	}
	
	public override bool IsSkillUsable() {
		// Usable whenever party HP is not exactly at max.
		if(m_pHUDManager.m_pParty.GetNowHP() != m_pHUDManager.m_pParty.m_iMaxHP){
			return true;
		}
		return false;
	}
	
	IEnumerator WaitForShow(int iHeal){
		m_pBubbleManager.MakeShadow();
		yield return StartCoroutine(_Wait_ZM_Effect());
		// HP is raised only after the effect finishes, then the HUD is updated and the shadow is
		// held for one second.
		m_pHUDManager.m_pParty.SetNowHP(m_pHUDManager.m_pParty.GetNowHP() + iHeal);
		m_pHUDManager.SetHeal(iHeal);
		m_pHUDManager.UpdateLife();
		m_pHUDManager.EndHealSkill();
		yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
		m_pBubbleManager.HideShadow();	
	}
	IEnumerator WaitForEffect(int iHeal){
		m_pBubbleManager.MakeShadow();
		m_pScreenManager.ShowShipBuffAction(ESkill.HEAL);
		while(m_pScreenManager.m_bIsShowShipBuffAction){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pHUDManager.m_pParty.SetNowHP(m_pHUDManager.m_pParty.GetNowHP() + iHeal);
		m_pHUDManager.SetHeal(iHeal);
		m_pHUDManager.UpdateLife();
		m_pHUDManager.EndHealSkill();
		yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
		m_pBubbleManager.HideShadow();	
	}
}

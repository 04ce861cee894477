/*
 * Heals the party by a flat amount taken straight from m_iSubIndex2. The ship uses its selected
 * ship skill; a unit uses its own skill. Unit owners show the heal after their effect and the ship
 * after its buff animation. Each path then waits one second before hiding the shadow.
 */
using UnityEngine;
using System.Collections;

public class ASkill_HEAL2 : ASkill_Base {
	public ASkill_HEAL2(){}
	
	public override void UseSkill(){
		Debug.Log("USE : ASkill_HEAL2");
		Debug.Log("Heal Power : "+ m_pOwner.m_tSkill.m_iSubIndex2);
		
		int iHeal =0;
		if(m_pOwner.GetIsShip()){
			_TBattleShip_Unlock tBattleShip = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship) ;
			// No percentage is applied, so a value of 300 adds 300 HP.
			iHeal = Info.GetSkillManager().GetSkill(tBattleShip.m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]).m_iSubIndex2 ;
		}else{
			iHeal = m_pOwner.m_tSkill.m_iSubIndex2;	
		}
		
		if(!m_pOwner.GetIsShip()){
			StartCoroutine(WaitForShow(iHeal));
		}else{
			StartCoroutine(WaitForEffect(iHeal));
		}
	}
	
	public override bool IsSkillUsable() {
		// Usable only when party HP differs from max.
		if(m_pHUDManager.m_pParty.GetNowHP() != m_pHUDManager.m_pParty.m_iMaxHP){
			return true;
		}
		return false;
	}
	
	IEnumerator WaitForShow(int iHeal){
		m_pBubbleManager.MakeShadow();
		yield return StartCoroutine(_Wait_ZM_Effect());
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
		// HP is added only after the buff animation ends, so the HUD shows the heal after the
		// effect.
		m_pHUDManager.m_pParty.SetNowHP(m_pHUDManager.m_pParty.GetNowHP() + iHeal);
		m_pHUDManager.SetHeal(iHeal);
		m_pHUDManager.UpdateLife();
		m_pHUDManager.EndHealSkill();
		yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
		m_pBubbleManager.HideShadow();	
	}
}

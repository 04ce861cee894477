/*
 * Grants a damage-reduction buff whose percentage comes from m_iSubIndex2, again split into a ship
 * route and a unit route. The ship route stores the attribute, ship skill number and reduction
 * before playing the buff animation. The unit route stores only the reduction and caster, after
 * its effect finishes.
 */
using UnityEngine;
using System.Collections;

public class ASkill_DMG_DEC : ASkill_Base {
	public ASkill_DMG_DEC(){}

	public override void UseSkill(){
		Debug.Log("USE : ASkill_DMG_DEC");
		Initialize();
		m_iNowTurns = m_iTurns;
		if(m_pOwner.GetIsShip()){
			StartCoroutine(_Use_Ship_Skill());
		}else{
			StartCoroutine(_Use_ZM_Skill());
		}
	}
	IEnumerator _Use_ZM_Skill(){
		yield return StartCoroutine(_Wait_ZM_Effect());
		// The table stores a whole percent, so 30 becomes 0.3.
		m_pIngameManager.m_fASkill_ReduceDamagePer = ((float)m_pOwner.m_tSkill.m_iSubIndex2)/100f;
		m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
		m_pHUDManager.m_listPlayerBuff[(int)EBuff.REDUCE_DMG] = true;

		m_bIsSkillOn = true;
	}
	IEnumerator _Use_Ship_Skill(){
		m_pBubbleManager.MakeShadow();
		_TBattleShip_Unlock tShip = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship) ;
		_TSkill tSkill = Info.GetSkillManager().GetSkill(tShip.m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]) ;
		m_iNowTurns = m_iTurns;
		m_bIsSkillOn = true;
		m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
		m_pIngameManager.m_iNowAttribute = tSkill.m_iSubIndex1;
		m_pIngameManager.m_iNowShipSkillNum = ASkill_BattleShip.m_iSelectSkill;
		m_pIngameManager.m_fASkill_ReduceDamagePer = ((float)tSkill.m_iSubIndex2)/100f;
		m_pHUDManager.m_listPlayerBuff[(int)EBuff.REDUCE_DMG] = true;
		
		m_pScreenManager.ShowShipBuffAction(ESkill.DMG_DEC);
		while(m_pScreenManager.m_bIsShowShipBuffAction){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pBubbleManager.HideShadow();
	}
	
	public override void AfterKeepSkillUp() {
		KeepSkillUp();
	}
	/// <summary>
	/// Returns false while REDUCE_DMG is already raised, which blocks a repeat cast.
	/// </summary>
	public override bool IsSkillUsable() {
		if(!m_pHUDManager.m_listPlayerBuff[(int)EBuff.REDUCE_DMG]){
			return true;
		}
		return false;
	}
}

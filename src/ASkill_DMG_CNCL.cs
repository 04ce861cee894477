/*
 * Grants the player a damage-cancel buff by one of two routes, chosen by whether the owner is the
 * battle ship. The ship route reads the selected ship skill and writes the cancel colour and
 * caster into the in-game manager at once, then plays the ship buff animation. The unit route
 * waits for the unit's effect and only then writes the same state. Both routes end by raising the
 * DAMAGE_CANCEL HUD flag and m_bIsSkillOn.
 */
using UnityEngine;
using System.Collections;

public class ASkill_DMG_CNCL : ASkill_Base {
	public ASkill_DMG_CNCL(){}
	
	public override void UseSkill(){
		Debug.Log("USE : ASkill_DMG_CNCL");
		Initialize();
		// Restarts the turn counter from m_iTurns before either route starts.
		m_iNowTurns = m_iTurns;
		if(m_pOwner.GetIsShip()){
			_TBattleShip_Unlock tBattleShip = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship) ;
			_TSkill tSkill =  Info.GetSkillManager().GetSkill(tBattleShip.m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);
			m_pIngameManager.m_iDamageCancelColor = tSkill.m_iSubIndex2;
			m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
			m_pIngameManager.m_iNowShipSkillNum = ASkill_BattleShip.m_iSelectSkill;
			StartCoroutine(_WaitShipEffect());
		}else{
			StartCoroutine(_Use_ZM_Skill());
		}
	}
	IEnumerator _Use_ZM_Skill(){
		yield return StartCoroutine(_Wait_ZM_Effect());
		m_pIngameManager.m_iDamageCancelColor = m_pOwner.m_tSkill.m_iSubIndex2;
		m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
		m_pHUDManager.m_listPlayerBuff[(int)EBuff.DAMAGE_CANCEL] = true;
		m_bIsSkillOn = true;		
	}
	IEnumerator _WaitShipEffect(){
		m_pBubbleManager.MakeShadow();
		m_pScreenManager.ShowShipBuffAction(ESkill.DMG_CNCL);
		while(m_pScreenManager.m_bIsShowShipBuffAction){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		m_pHUDManager.m_listPlayerBuff[(int)EBuff.DAMAGE_CANCEL] = true;
		m_bIsSkillOn = true;
		m_pBubbleManager.HideShadow();
	}
	/// <summary>
	/// Usable only while the DAMAGE_CANCEL flag is down, so a second cast cannot stack on an active
	/// buff.
	/// </summary>
	public override bool IsSkillUsable() {
		if(!m_pHUDManager.m_listPlayerBuff[(int)EBuff.DAMAGE_CANCEL]){
			return true;
		}
		return false;
	}
	public override void AfterKeepSkillUp() {
		KeepSkillUp();
	}
}

/*
 * Recolours bubbles from one colour group to another after the owner's effect plays. Ship and unit
 * owners differ only in which effect they wait for.
 */
using UnityEngine;
using System.Collections;

public class ASkill_DROP_CHG : ASkill_Base {
	/// <summary>
	/// Filled by IsSkillUsable from the skill's m_iSubIndex1 and m_iSubIndex2. UseSkill reads
	/// whatever IsSkillUsable last stored here, so IsSkillUsable must run first.
	/// </summary>
	private EBubble[] eBeforeBubble;
	private EBubble[] eAfterBubble;
	
	public ASkill_DROP_CHG(){}
	
	public override void UseSkill(){
		Debug.Log("USE : ASkill_DROP_CHG");
		Initialize();
		StartCoroutine(StartSkill());
	}
	
	IEnumerator StartSkill(){
		m_pBubbleManager.MakeShadow();
		if(m_pOwner.GetIsShip()){
			yield return StartCoroutine(_WaitShipEffect());
		}else{
			yield return StartCoroutine(_Wait_ZM_Effect());
		}		
		
		m_pBubbleManager.ChangeBubbleColor(eBeforeBubble, eAfterBubble);
		// Waits for the recolour animation to finish before lifting the shadow.
		while(m_pBubbleManager.IsChangingBubbleColor()){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pBubbleManager.HideShadow();
	}
	IEnumerator _WaitShipEffect(){
		m_pScreenManager.ShowShipBuffAction(ESkill.DROP_CHG);
		while(m_pScreenManager.m_bIsShowShipBuffAction){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
	}
	
	public override bool IsSkillUsable() {
		Initialize();
		_TSkill pSkill;
		// The ship reads its selected skill from the battle ship group; a unit uses its own skill.
		if(m_pOwner.GetIsShip()){
			pSkill = Info.GetSkillManager().GetSkill(Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship).m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);
		}else{
			pSkill = m_pOwner.m_tSkill;
		}
		
		RUtil.GetIntToBubbleGroup(pSkill.m_iSubIndex1, out eBeforeBubble);
		RUtil.GetIntToBubbleGroup(pSkill.m_iSubIndex2, out eAfterBubble);
		// Usable only if the bubble manager reports that the source group can be changed.
		bool bUse = m_pBubbleManager.IsCanChangeBubbleColor(eBeforeBubble);
		return bUse;
	}
}

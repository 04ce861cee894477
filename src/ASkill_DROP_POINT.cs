/*
 * After the effect, hides the shadow and calls UseDropPointSkill for the colour in m_iSubIndex1,
 * with m_iSubIndex2 as the count and -1 as the last argument.
 */
using UnityEngine;
using System.Collections;

public class ASkill_DROP_POINT : ASkill_Base {
	public ASkill_DROP_POINT(){}
	
	public override void UseSkill(){
		Debug.Log("USE : ASkill_DROP_POINT");
		Initialize();
		StartCoroutine(StartSkill());
	}
	
	IEnumerator StartSkill(){
		m_pBubbleManager.MakeShadow();
		yield return StartCoroutine(_Wait_ZM_Effect());
		m_pBubbleManager.HideShadow();
		m_pBubbleManager.UseDropPointSkill(Info.GetIntToBubble(m_pOwner.m_tSkill.m_iSubIndex1), m_pOwner.m_tSkill.m_iSubIndex2, -1);
	}
	
	public override bool IsSkillUsable() {
		Initialize();
		int iCount = 0;
		// Usable while at least one bubble on the board is not already the target colour.
		for(int i=0; i<Info.GetIngameBallCount(); ++i){
			if(m_pBubbleManager.GetBubble()[i].m_pScript.GetImage() != Info.GetIntToBubble(m_pOwner.m_tSkill.m_iSubIndex1)){
				iCount ++;
			}
		}
		return iCount>0 ? true : false;
	}
}

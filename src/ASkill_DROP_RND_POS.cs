/*
 * Turns a number of randomly chosen bubbles into the colour in m_iSubIndex1 after the unit's
 * effect. It then waits for the colour change to finish before hiding the shadow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ASkill_DROP_RND_POS : ASkill_Base {
	public ASkill_DROP_RND_POS(){}
	
	public override void UseSkill(){
		Debug.Log("USE : ASkill_DROP_RND_POS");
		Initialize();
		StartCoroutine(StartSkill());	
	}
	
	IEnumerator StartSkill(){
		m_pBubbleManager.MakeShadow();
		yield return StartCoroutine(_Wait_ZM_Effect());
		
		// Only bubbles not already the target colour are candidates.
		List<int> pListDiffCore = new List<int>();
		for(int i=0; i<Info.GetIngameBallCount(); ++i){
			if(m_pBubbleManager.GetBubble()[i].m_pScript.GetImage() != Info.GetIntToBubble(m_pOwner.m_tSkill.m_iSubIndex1)){
				pListDiffCore.Add(i);
			}
		}
		int iCount = m_pOwner.m_tSkill.m_iSubIndex2;
		// Each pick is removed from the list, so no bubble is chosen twice. With 7 candidates and
		// m_iSubIndex2 of 3, three bubbles change; with a count above 7, all seven change.
		while(pListDiffCore.Count > 0 && iCount > 0){
			int iRandom = Random.Range(0, pListDiffCore.Count);
			m_pBubbleManager.ChangeCore(pListDiffCore[iRandom], Info.GetIntToBubble(m_pOwner.m_tSkill.m_iSubIndex1));
			pListDiffCore.RemoveAt(iRandom);
			iCount--;
		}
		pListDiffCore.Clear();
		while(m_pBubbleManager.IsChangingBubbleColor()){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pBubbleManager.HideShadow();	
	}
	
	
	/// <summary>
	/// Usable while any bubble differs from the target colour.
	/// </summary>
	public override bool IsSkillUsable() {
		Initialize();
		int iCount = 0;
		for(int i=0; i<Info.GetIngameBallCount(); ++i){
			if(m_pBubbleManager.GetBubble()[i].m_pScript.GetImage() != Info.GetIntToBubble(m_pOwner.m_tSkill.m_iSubIndex1)){
				iCount ++;
			}
		}
		return iCount>0 ? true : false;
	}
}

/*
 * Recolors every bubble on the board to a group taken from the skill's SubIndex1. The change
 * starts only after the ship buff action or the skill effect has finished, and the shadow stays up
 * until the recolor is done.
 */
using UnityEngine;
using System.Collections;

public class ASkill_ALL_DROP_CHG : ASkill_Base {

	/// <summary>
	/// Filled in UseSkill before StartSkill runs and passed to ChangeAllBubbleColor.
	/// </summary>
	EBubble[] eAfterBubble;

	public override void UseSkill(){
		Debug.Log ("USE : ASkill_ALL_DROP_CHG");
		Initialize ();
		
		RUtil.GetIntToBubbleGroup (m_pOwner.m_tSkill.m_iSubIndex1, out eAfterBubble);
		
		StartCoroutine (StartSkill ());
	}
	
	IEnumerator StartSkill(){

		m_pBubbleManager.MakeShadow ();

		// Ship owners wait for the ship buff action; other owners wait for the skill effect.
		if (m_pOwner.GetIsShip ()) {
			yield return StartCoroutine (_WaitShipEffect ());
		} else {
			yield return StartCoroutine (_Wait_ZM_Effect ());
		}

		m_pBubbleManager.ChangeAllBubbleColor (eAfterBubble);
		
		while(m_pBubbleManager.IsChangingBubbleColor()){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		m_pBubbleManager.HideShadow ();

    }

	IEnumerator _WaitShipEffect(){
		m_pScreenManager.ShowShipBuffAction (ESkill.ALL_DROP_CHG);

		while (m_pScreenManager.m_bIsShowShipBuffAction) {
			yield return StartCoroutine (RUtil._WaitForSecound (0.01f));
		}
	}

}

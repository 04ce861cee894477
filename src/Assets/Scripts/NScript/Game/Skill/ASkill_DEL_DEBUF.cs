/*
 * Removes binding from the party. The skill is usable only when some member in slots 0..5 has
 * m_iBinding above 0, and after the cut-in ResetBind runs on all six members.
 */
using UnityEngine;
using System.Collections;

public class ASkill_DEL_DEBUF : ASkill_Base
{
	public override void UseSkill()
    {
        Debug.Log("USE : ASkill_DEL_DEBUF");

        Initialize();
        StartCoroutine(StartSkill());
    }

    IEnumerator StartSkill()
    {
        // The owner is marked as the current skill user before the cut-in starts.
        m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
       
        yield return StartCoroutine(_Wait_ZM_Effect());

        for (int i = 0; i < 6; i++)
           m_pHUDManager.m_pParty.GetParty(i).ResetBind();
    }
    
	public override bool IsSkillUsable()
    {
        bool bAlive = false;
        for (int i = 0; i < 6; i++)
        {
            if (m_pHUDManager.m_pParty.GetParty(i).m_iBinding > 0)
            {
                bAlive = true;
                break;
            }
        }
        return bAlive;
    }
}

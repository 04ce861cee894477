/*
 * Refills fuel for a ZM owner only; for a ship owner UseSkill does nothing after Initialize. After
 * the ZM effect, ChargeFuel adds the first sub-value, and IsSkillUsable refuses the skill while
 * fuel is full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ASkill_RECOVER_ZD : ASkill_Base
{
	public ASkill_RECOVER_ZD() { }
	public override void UseSkill()
	{
		Debug.Log("USE : ASkill_RECOVER_ZD");
		Initialize();

		if (!m_pOwner.GetIsShip())
		{
			StartCoroutine(_Use_ZM_Skill());
		}
	}

	public override bool IsSkillUsable()
	{
		return !m_pHUDManager.m_pIngame_Order.GetIsFuelMax();
	}

	private IEnumerator _Use_ZM_Skill()
	{
		m_iNowTurns = m_iTurns;

		m_bIsSkillOn = true;
		m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
		m_pIngameManager.m_iNowAttribute = m_pOwner.m_tSkill.m_iSubIndex2;

		// ZM 스킬 이펙트 재생 대기
		yield return StartCoroutine(_Wait_ZM_Effect());

		m_pHUDManager.m_pIngame_Order.ChargeFuel(m_pOwner.m_tSkill.m_iSubIndex1, false);
	}
}

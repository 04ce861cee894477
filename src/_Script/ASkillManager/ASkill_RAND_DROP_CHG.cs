/*
 * Reshuffles the bubble board through ResetBubble, from either a battleship or a ZM unit. The ship
 * path shows the shadow, marks the skill on, waits for the buff animation, resets the bubbles and
 * keeps the shadow one second longer; the ZM path instead sets the in-game attribute from the
 * owner's second sub-value and resets after the ZM effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ASkill_RAND_DROP_CHG : ASkill_Base
{
	public ASkill_RAND_DROP_CHG() { }
	public override void UseSkill()
	{
		Debug.Log("USE : ASkill_RAND_DROP_CHG");
		Initialize();


		if (m_pOwner.GetIsShip())
		{
			StartCoroutine(_Use_Ship_Skill());
		}
		else
		{
			StartCoroutine(_Use_ZM_Skill());
		}
	}

	private IEnumerator _Use_Ship_Skill()
	{
		// 같은 그림 뒤집기 그림자 켬
		m_pBubbleManager.MakeShadow();

		m_iNowTurns = m_iTurns;
		
		m_bIsSkillOn = true;
		m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
		m_pIngameManager.m_iNowAttribute = 0;
		m_pIngameManager.m_iNowShipSkillNum = ASkill_BattleShip.m_iSelectSkill;

		m_pScreenManager.ShowShipBuffAction(ESkill.RAND_DROP_CHG);

		while (m_pScreenManager.m_bIsShowShipBuffAction)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		m_pBubbleManager.ResetBubble();

		// 좌표 액션 대기
		yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
		m_pBubbleManager.HideShadow();
	}

    private IEnumerator _Use_ZM_Skill()
    {
        m_iNowTurns = m_iTurns;

        m_bIsSkillOn = true;
        m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
        m_pIngameManager.m_iNowAttribute = m_pOwner.m_tSkill.m_iSubIndex2;

		// 대기하도록 이펙트 수정
		yield return StartCoroutine(_Wait_ZM_Effect());

		m_pBubbleManager.ResetBubble();
    }
}

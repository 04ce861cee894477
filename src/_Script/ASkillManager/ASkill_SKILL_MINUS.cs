/*
 * Shifts the turn counters of active party slots by a skill's second sub-value, from either a
 * battleship or a ZM unit. Both paths mark the skill on, play their effect under the shadow, then
 * call _ReduceSkillTurn with the skill that supplies the amount: the selected ship skill or the
 * owner's own skill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ASkill_SKILL_MINUS : ASkill_Base
{
	public ASkill_SKILL_MINUS() { }
	public override void UseSkill()
	{
		Debug.Log("USE : ASkill_SKILL_MINUS");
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

    /// <summary>
    /// Visits the six party slots, skipping inactive ones and skipping the owner's own slot when
    /// the owner is not a ship. Each remaining slot gets GetNowTurn plus the second sub-value, e.g.
    /// 3 plus 2 gives 5, then its alpha animation.
    /// </summary>
    private void _ReduceSkillTurn(_TSkill skill)
    {
        for (int i = 0; i < 6; ++i)
        {
            Ingame_Party_ChildScript party = m_pHUDManager.GetParty(i);

            if(party.IsActive() == false)
                continue;

            if (party.m_iIndex == m_pOwner.m_iIndex)
            {
                // 웨폰머신 캐릭터는 제외
                if(m_pOwner.GetIsShip() == false)
                    continue;
            }                

            int iTurn = party.GetNowTurn() + skill.m_iSubIndex2;

            party.SetNowTurn(iTurn);
            party.SetAnimateAlpha();
        }
    }

	private IEnumerator _Use_Ship_Skill()
	{
		// 같은 그림 뒤집기 그림자 켬
		m_pBubbleManager.MakeShadow();

		_TBattleShip_Unlock tShip = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship);
		_TSkill tSkill = Info.GetSkillManager().GetSkill(tShip.m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);
		
		// ASkill 턴 설정
		m_iNowTurns = m_iTurns;
		// 스킬 사용
		m_bIsSkillOn = true;
		m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
		m_pIngameManager.m_iNowAttribute = tSkill.m_iSubIndex2;
		m_pIngameManager.m_iNowShipSkillNum = ASkill_BattleShip.m_iSelectSkill;

		m_pScreenManager.ShowShipBuffAction(ESkill.SKILL_MINUS);

		while (m_pScreenManager.m_bIsShowShipBuffAction)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

        _ReduceSkillTurn(tSkill);

        // 버블 이미지 보여주는 장면 대기
        yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
		m_pBubbleManager.HideShadow();
	}

    private IEnumerator _Use_ZM_Skill()
    {
        m_iNowTurns = m_iTurns;

        m_bIsSkillOn = true;
        m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
        m_pIngameManager.m_iNowAttribute = m_pOwner.m_tSkill.m_iSubIndex2;

		m_pBubbleManager.MakeShadow();

		// ZM 스킬 이펙트 재생 대기
		yield return StartCoroutine(_Wait_ZM_Effect());

        _ReduceSkillTurn(m_pOwner.m_tSkill);

        // The ZM path keeps the shadow for 0.3 seconds, shorter than the ship path's one second.
        yield return StartCoroutine(RUtil._WaitForSecound(0.3f));
		m_pBubbleManager.HideShadow();
	}
}

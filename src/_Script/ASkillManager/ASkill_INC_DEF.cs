/*
 * Turns on a damage-reduction buff for m_iTurns turns, through a battleship path or a ZM path
 * chosen in UseSkill by GetIsShip. Both paths write the skill's second sub-value into the in-game
 * manager's fixed reduction and raise HUD buff slot 5, which IsSkillUsable reads to block reuse
 * while the buff stands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ASkill_INC_DEF : ASkill_Base
{
	public ASkill_INC_DEF() { }
	public override void UseSkill()
	{
		Debug.Log("USE : ASkill_INC_DEF");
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

	private IEnumerator _Use_ZM_Skill()
	{
		// ZM 스킬 이펙트 재생 대기
		yield return StartCoroutine(_Wait_ZM_Effect());

		// ASkill 턴 설정
		m_iNowTurns = m_iTurns;
		// 스킬 사용
		m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
		// Here the value comes from the owner's own skill; the ship path reads it from the
		// selected ship skill instead.
		m_pIngameManager.m_fASkill_ReduceDamageFixed = m_pOwner.m_tSkill.m_iSubIndex2;
		m_pHUDManager.m_listPlayerBuff[5] = true;
		m_bIsSkillOn = true;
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
		m_pIngameManager.m_iNowShipSkillNum = ASkill_BattleShip.m_iSelectSkill;
		//이펙트 % 값
		m_pIngameManager.m_fASkill_ReduceDamageFixed = tSkill.m_iSubIndex2;
		//버프 아이콘 값 변경
		m_pHUDManager.m_listPlayerBuff[5] = true;

		m_pScreenManager.ShowShipBuffAction(ESkill.INC_DEF);

		while (m_pScreenManager.m_bIsShowShipBuffAction)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		m_pBubbleManager.HideShadow();
	}

    public override void AfterKeepSkillUp()
    {
        KeepSkillUp();
    }

    public override bool IsSkillUsable()
	{
		// Slot 5 is the flag both use paths raise, so the skill can be used only while it is
		// false.
		if (m_pHUDManager.m_listPlayerBuff[5] == false)
			return true;

		return false;
	}
}

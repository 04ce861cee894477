/*
 * Applies a ship-only attack buff through SetMultiColorEnhance: UseSkill always starts the ship
 * coroutine, which reads the selected ship skill, sets the turn count, and raises the HUD flag
 * that IsSkillUsable uses to block reuse until it is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ASkill_NUM_TYPE_ATK_PER : ASkill_Base
{
	public ASkill_NUM_TYPE_ATK_PER() { }
	public override void UseSkill()
	{
		Debug.Log("USE : ASkill_NUM_TYPE_ATK_PER");
		Initialize();

		StartCoroutine(_Use_Ship_Skill());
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
		m_pIngameManager.m_iNowAttribute = 0;
		m_pIngameManager.m_iNowShipSkillNum = ASkill_BattleShip.m_iSelectSkill;

		//버프 아이콘 값 변경
		m_pHUDManager.m_bSkill_NUM_TYPE_ATK_PER = true;

		// The loop below polls m_bIsShowShipBuffAction every 0.01 seconds, so the enhance call
		// runs after the animation, with the second sub-value divided by 100, e.g. 25 to 0.25.
		m_pScreenManager.ShowShipBuffAction(ESkill.NUM_TYPE_ATK_PER);

		while (m_pScreenManager.m_bIsShowShipBuffAction)
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		//버프 이펙트 값 설정
		m_pIngameManager.SetMultiColorEnhance(tSkill.m_iSubIndex1, tSkill.m_iSubIndex2 / 100f);
		m_pBubbleManager.HideShadow();
	}

	public override bool IsSkillUsable()
	{
		if (m_pHUDManager.m_bSkill_NUM_TYPE_ATK_PER == false)
			return true;

		return false;
	}
}

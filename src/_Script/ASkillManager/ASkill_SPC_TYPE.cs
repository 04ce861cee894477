using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shot that hits only live enemies whose attribute equals SubIndex1, for a fixed SubIndex2 damage.
/// It uses the colour GetStrongerAttributeThanThis returns for that attribute.
/// </summary>
public class ASkill_SPC_TYPE : ASkill_Base
{
	public ASkill_SPC_TYPE() { }
	public override void UseSkill()
	{
		Debug.Log("USE : ASkill_SPC_TYPE");

		StartCoroutine(SceneSkill_Shot(m_pOwner.m_iIndex, (EBubble)m_pIngameManager.GetStrongerAttributeThanThis(m_pOwner.m_tSkill.m_iSubIndex1), m_pOwner.m_tSkill.m_iSubIndex2));
	}
	public override bool IsSkillUsable()
	{
		// Checks indices 0 to Count-1. Usable only when at least one live enemy has the SubIndex1
		// attribute.
		for (int i = 0; i < m_pScreenManager.m_pEnemyUnit.Count; ++i)
		{
			if (m_pScreenManager.m_bMonsterDeath[i])
			{
				continue;
			}
			if(m_pIngameManager.GetEnemyAttribute(i) == m_pOwner.m_tSkill.m_iSubIndex1)
            {
				return true;
            }
		}
		return false;
	}

	IEnumerator SceneSkill_Shot(int iUnitIndex, EBubble eBulletColor, int iDamage)
	{
		// 같은 그림 뒤집기 그림자 켬
		m_pBubbleManager.MakeShadow();

		// Without the movie no damage is dealt here, and only the shadow and tutorial handling
		// below run.
		if (m_pScreenManager.m_bShowMovie)
		{
			// 전투 시작
			m_pScreenManager.m_bPlayShotScene = true;

			// 함선 전투
			if (m_pScreenManager.m_pMyUnit.ContainsKey(iUnitIndex))
			{
				m_pScreenManager.m_bShowMyUnit = true;

				// 본인의 화면이 될때까지 대기
				while (m_pScreenManager.m_vMyScreen != m_pScreenManager.m_pTransform.localPosition)
				{
					yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
				}

				// ZM 스킬 이펙트 재생 대기
				yield return StartCoroutine(_Wait_ZM_Effect());

				m_pScreenManager.m_fWaittingTime = 0;

				// 공격
				m_pScreenManager.m_pMyUnit[iUnitIndex].SetBulletPower(iDamage, true);
				// Power is set once before the loop, since every target takes the same damage.
				m_pScreenManager.m_pMyUnit[iUnitIndex].SetMainBullet(4);
				Ingame_ScreenManager.m_bWaitForShot = true;

				// 살아 있는 유닛을 모두 공격함
				for (int i = 0; i < 5; ++i)
				{
					if (m_pScreenManager.m_bMonsterDeath[i])
					{
						continue;
					}

					// Live enemies with another attribute are left untouched.
					if (m_pIngameManager.GetEnemyAttribute(i) == m_pOwner.m_tSkill.m_iSubIndex1)
                    {
						m_pScreenManager.SkillMyUnit(iUnitIndex, i, eBulletColor, iDamage);
					}					
				}

				// 공격 시퀀스가 종료될 때까지 대기
				while (Ingame_ScreenManager.m_bWaitForShot)
				{
					yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
				}

				// 적 전함이 보이는 화면으로 변경
				m_pScreenManager.m_bShowMyUnit = false;
				while (m_pScreenManager.m_vEnemyScreen != m_pScreenManager.m_pTransform.localPosition)
				{
					yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
				}

				// 함선 공격 데미지 연출 코루틴 전개하고 대기
				Ingame_ScreenManager.m_bWaitForBomb = true;
				while (Ingame_ScreenManager.m_bWaitForBomb)
				{
					yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
				}

				// 리액션 모션 종료 대기
				yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
			}

			// 파괴됨 연출까지 기다림
			bool bRoop = true;
			// Rescans until a full pass finds no unit still being destroyed, waiting 0.2 s per
			// destroying unit.
			while (bRoop == true)
			{
				bRoop = false;

				for (int i = 0; i < 5; ++i)
				{
					if (m_pScreenManager.m_pEnemyUnit.ContainsKey(i)
					&&  m_pScreenManager.m_pEnemyUnit[i].IsDestoying())
					{
						bRoop = true;

						// 파괴 연출이 끝날 때까지 대기
						yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
					}
				}
			}

			// 약간의 여유 시간 부여
			yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

			// 승리확인
			bool bAllDie = true;
			for (int i = 0; i < 5; ++i)
			{
				if (m_pScreenManager.m_bMonsterDeath[i] == false)
				{
					bAllDie = false;
					break;
				}
			}
			// The flag is set before ClearRound starts so the wait below cannot exit early.
			if (bAllDie == true)
			{
				// 전투 종결
				m_pScreenManager.m_bPlayNextScene = true;

				// 라운드 클리어, 다음 씬으로 넘어가는 역할을 수행함
				StartCoroutine(m_pScreenManager.ClearRound());

				// 다음 씬 과정이 끝날 때까지 대기
				while (m_pScreenManager.m_bPlayNextScene == true)
				{
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
			}

			m_pBubbleManager.BubbleResetCheck();
			m_pScreenManager.m_bPlayShotScene = false;

		}

		m_pBubbleManager.HideShadow();

		/* 튜토리얼 5 진행 처리 */
		if (InfoMyChar.m_bIsTutorialDungeon)
		{
			// Stage 5 of the tutorial is released only after the whole shot sequence ends.
			if (InfoMyChar.m_iTutorialStage == 5)
			{
				InfoMyChar.m_bIsWaitSkill = false;
			}
		}
	}
}

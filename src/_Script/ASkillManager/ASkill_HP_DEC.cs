using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Area attack that deals a share of each live enemy's current life. Ship owners run the battleship
/// skill shot instead.
/// </summary>
public class ASkill_HP_DEC : ASkill_Base
{
	public ASkill_HP_DEC() { }
	public override void UseSkill()
	{
		Debug.Log("USE : ASkill_HP_DEC");
		Initialize();

		Debug.Log(Info.GetIntToBubble(m_pOwner.m_tSkill.m_iSubIndex1)); // 출력

		if (m_pOwner.GetIsShip())
		{
			// The ship skill comes from the ship's skill group at
			// ASkill_BattleShip.m_iSelectSkill. Its sub values drive the shot.
			_TBattleShip_Unlock tShip = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship);
			_TSkill tShipSkill = Info.GetSkillManager().GetSkill(tShip.m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);
			
			// 공격배 데미지 계산
			m_pScreenManager.m_pMyUnit[9].SetBulletPower(m_pOwner.m_iAttackBase, true);

			StartCoroutine(SceneBattleShipSkillShot((EBubble)EBubble.eBubble_None, tShipSkill.m_iSubType, tShipSkill.m_iSubIndex1, tShipSkill.m_iSubIndex2));
		}
		else
		{
			StartCoroutine(SceneSkill_Shot(m_pOwner.m_iIndex, (EBubble)EBubble.eBubble_None));
		}
	}

	IEnumerator SceneSkill_Shot(int iUnitIndex, EBubble eBulletColor)
	{
		// 같은 그림 뒤집기 그림자 켬
		m_pBubbleManager.MakeShadow();

		// Without the movie no damage is dealt here, and only the shared cleanup after this block
		// runs.
		if (m_pScreenManager.m_bShowMovie)
		{
			// 전투 시작
			m_pScreenManager.m_bPlayShotScene = true;

			// 함선 전투
			if (m_pScreenManager.m_pMyUnit.ContainsKey(iUnitIndex))
			{
				// Unity's Vector3 == tolerates only tiny differences, so this wait ends only once
				// the screen has settled on m_vMyScreen.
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
				m_pScreenManager.m_pMyUnit[iUnitIndex].SetMainBullet(1);
				// Raised before the attacks start. The wait below ends only once the shot sequence
				// clears it.
				Ingame_ScreenManager.m_bWaitForShot = true;

				// 살아 있는 유닛을 모두 공격함
				for (int i = 0; i < 5; ++i)
				{
					// Each live target gets its own damage: SubIndex2 percent of its current life,
					// plus its defence, plus 1. For example, life 2000, SubIndex2 30 and defence
					// 50 give 600 + 50 + 1 = 651. The power is set again for each target just
					// before its attack sequence.
					if (m_pScreenManager.m_bMonsterDeath[i])
					{
						continue;
					}

					// 데미지 연산
					int iDamage = (int)(m_pScreenManager.GetMonsterLife(i) * (m_pOwner.m_tSkill.m_iSubIndex2/100f)) + m_pScreenManager.m_pEnemyUnit[i].GetDefance() +1;

					// 함선 공격 데미지 설정
					m_pScreenManager.m_pMyUnit[iUnitIndex].SetBulletPower(iDamage, true);

					// 함선 공격 시퀀스 실행
					m_pScreenManager.SkillMyUnit(iUnitIndex, i, eBulletColor, iDamage);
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
			// Rescans every slot until a full pass finds none still being destroyed. Each
			// destroying unit found adds 0.2 s, and ContainsKey skips empty slots.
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
			// Any slot not flagged dead, empty ones included, keeps the round going.
			for (int i = 0; i < 5; ++i)
			{
				if (m_pScreenManager.m_bMonsterDeath[i] == false)
				{
					bAllDie = false;
					break;
				}
			}

			// 승리
			if (bAllDie)
			{
				// Set before ClearRound starts so the wait below cannot exit early. It ends only
				// when the flag is cleared elsewhere.
				m_pScreenManager.m_bPlayNextScene = true;

				// 라운드 클리어, 다음 씬으로 넘어가는 역할을 수행함
				StartCoroutine(m_pScreenManager.ClearRound());

				// 다음 씬 과정이 끝날 때까지 대기
				while (m_pScreenManager.m_bPlayNextScene == true)
				{
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
			}

			// 뭔가 나중에 정리하기 위하여 넣었음
			m_pBubbleManager.BubbleResetCheck();
			m_pScreenManager.m_bPlayShotScene = false;
		}
		
		m_pScreenManager.ResetBullet();			// 데미지 내림
		m_pHUDManager.ResetAttackerDamage();	// 공격자 동기화

		m_pBubbleManager.HideShadow();

		// In tutorial stage 5 the skill wait is released only after the whole sequence, shadow
		// included, has finished.
		if (InfoMyChar.m_bIsTutorialDungeon)
		{
			if (InfoMyChar.m_iTutorialStage == 5)
			{
				InfoMyChar.m_bIsWaitSkill = false;
			}
		}
	}



	/* A-SKILL 공격 전용 부분 */
	IEnumerator SceneBattleShipSkillShot(EBubble eBulletColor, int skillTypeIndex, int skillSub1, int skillSub2)
	{
		// Stays true for the whole coroutine, even when the movie is skipped, and is cleared only
		// at the end.
		m_pScreenManager.m_bIsShipSkill = true;

		// 같은 그림 뒤집기 그림자 켬
		m_pBubbleManager.MakeShadow();

		if (m_pScreenManager.m_bShowMovie)
		{
			// 전투 시작
			m_pScreenManager.m_bPlayShotScene = true;

			// 본인의 배틀쉽이 등장
			m_pScreenManager.m_bShowMyUnit = true;
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));

			// 본인의 화면이 될때까지 대기
			while (m_pScreenManager.m_vMyScreen != m_pScreenManager.m_pTransform.localPosition)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}

			// 약간 대기
			yield return StartCoroutine(RUtil._WaitForSecound(0.2f));

			m_pScreenManager.m_fWaittingTime = 0;

			// 공격
			StartCoroutine(m_pScreenManager.Shot_UseShip(0, skillTypeIndex, skillSub1, skillSub2));
			Ingame_ScreenManager.m_bWaitForShot = true;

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

			// The bullet uses the same m_iSelectSkill index, here into the owner's upgrade items.
			_TGameBulletStruct tBullet = Info.GetInGameManager().GetBullet(m_pOwner.m_tRobot.m_iUpgradeItem[ASkill_BattleShip.m_iSelectSkill]);

			if (tBullet.m_iType == 118 || tBullet.m_iType == 112) // 레이저나 블레이드
			{
				InGame_Effect_LaserReady.m_eBubble = m_pOwner.m_tRobot.m_eColor;
				m_pScreenManager.m_pLaserReady.PlayAnimation();

				// Polled every frame so the battlefield appears as soon as the laser-ready
				// animation hides.
				while (m_pScreenManager.m_pLaserReady.GetIsShow())
				{
					yield return new WaitForEndOfFrame();
				}

				m_pScreenManager.ShowBattleField();
			}

			// 종료 대기
			while (Ingame_ScreenManager.m_bWaitForBomb)
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}


			m_pScreenManager.HideBattleField();
			m_pScreenManager.Restore_MyRotPos();


			// 리액션 모션 종료 대기
			yield return StartCoroutine(RUtil._WaitForSecound(0.5f));


			// 파괴됨 연출까지 기다림
			bool bRoop = true;
			// This pass and the victory check cover six slots.
			while (bRoop == true)
			{
				bRoop = false;

				for (int i = 0; i < 6; ++i)
				{
					if (m_pScreenManager.m_pEnemyUnit.ContainsKey(i)
						&& m_pScreenManager.m_pEnemyUnit[i].IsDestoying())
					{
						bRoop = true;

						// 파괴 연출이 끝날 때까지 대기
						yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
					}
				}
			}

			m_pScreenManager.m_fWaittingTime = 0;

			// 약간의 여유 시간 부여
			yield return StartCoroutine(RUtil._WaitForSecound(0.5f));


			// 승리확인
			bool bAllDie = true;
			for (int i = 0; i < 6; ++i)
			{
				if (m_pScreenManager.m_bMonsterDeath[i] == false)
				{
					bAllDie = false;
					break;
				}
			}


			// 승리
			if (bAllDie)
			{
				m_pScreenManager.m_bPlayNextScene = true;

				// 라운드 클리어, 다음 씬으로 넘어가는 역할을 수행함
				StartCoroutine(m_pScreenManager.ClearRound());

				// 다음 씬 과정이 끝날 때까지 대기
				while (m_pScreenManager.m_bPlayNextScene == true)
				{
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
			}
			else
			{
				// The shadow is hidden here only when the round is not cleared.
				m_pBubbleManager.HideShadow();
			}

			// 뭔가 나중에 정리하기 위하여 넣었음
			m_pScreenManager.m_bPlayShotScene = false;
		}

		m_pScreenManager.ResetBullet();         // 데미지 내림
		m_pHUDManager.ResetAttackerDamage();    // 공격자 동기화

		m_pScreenManager.m_bIsShipSkill = false;
	}
}

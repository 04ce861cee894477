/*
 * Fires a skill shot whose damage grows as the party loses HP, either from a regular unit or from
 * the battle ship, and plays the shot sequence as a coroutine. UseSkill computes the damage from
 * the skill's m_iSubIndex2 percentage and the party's HP ratio, then starts SceneSkill_Shot or
 * SceneBattleShipShot. Both coroutines pace themselves by setting screen-manager flags
 * (m_bWaitForShot, m_bWaitForBomb, m_bPlayNextScene) and polling until code outside them clears
 * those flags. Both end by resetting bullets and attacker damage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class ASkill_SPECIAL2 : ASkill_Base
{
	public ASkill_SPECIAL2()
	{
	}

	public override void UseSkill()
	{
		UnityEngine.Debug.Log("USE : " + "ASkill_SPECIAL2");
		this.Initialize();
		UnityEngine.Debug.Log(Info.GetIntToBubble(this.m_pOwner.m_tSkill.m_iSubIndex1));
		if (!this.m_pOwner.GetIsShip())
		{
			// The multiplier is s/100 × (2 − hp/maxHP), with s = m_iSubIndex2, so it runs from
			// s/100 at full HP to twice that at zero HP. Example: s = 50 and hp 300 of 1000 give
			// 0.5 × 0.7 + 0.5 = 0.85, and attack 200 becomes 170 after truncation.
			float num = (float)this.m_pOwner.m_tSkill.m_iSubIndex2 / 100f * (1f - (float)this.m_pHUDManager.m_pParty.GetNowHP() / (float)this.m_pHUDManager.m_pParty.m_iMaxHP) + (float)this.m_pOwner.m_tSkill.m_iSubIndex2 / 100f;
			base.StartCoroutine(this.SceneSkill_Shot(this.m_pOwner.m_iIndex, Info.GetIntToBubble(this.m_iBulletColor), (int)((float)this.m_pOwner.m_iAttackBase * num)));
		}
		else
		{
			// The ship branch reads s from the ship skill selected in ASkill_BattleShip, not from
			// the owner's own skill. The resulting power is stored on unit 9 before the scene
			// starts, and the coroutine itself is passed 0.
			_TBattleShip_Unlock battleShipSkillGroup = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship);
			_TSkill skill = Info.GetSkillManager().GetSkill(battleShipSkillGroup.m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);
			float num2 = (float)skill.m_iSubIndex2 / 100f * (1f - (float)this.m_pHUDManager.m_pParty.GetNowHP() / (float)this.m_pHUDManager.m_pParty.m_iMaxHP) + (float)skill.m_iSubIndex2 / 100f;
			this.m_pScreenManager.m_pMyUnit[9].SetBulletPower((int)((float)this.m_pOwner.m_iAttackBase * num2), true);
			base.StartCoroutine(this.SceneBattleShipShot(EBubble.eBubble_None, 0));
		}
	}

	private IEnumerator SceneSkill_Shot(int iUnitIndex, EBubble eBulletColor, int iDamage)
	{
		this.m_pBubbleManager.MakeShadow();
		// With the movie off, none of the scene runs; only the shadow toggle and the resets at the
		// end happen.
		if (this.m_pScreenManager.m_bShowMovie)
		{
			this.m_pScreenManager.m_bPlayShotScene = true;
			if (this.m_pScreenManager.m_pMyUnit.ContainsKey(iUnitIndex))
			{
				this.m_pScreenManager.m_bShowMyUnit = true;
				// Polls until the camera transform reaches the player-side position. Unity's
				// Vector3 inequality is approximate, so a near match ends the wait.
				while (this.m_pScreenManager.m_vMyScreen != this.m_pScreenManager.m_pTransform.localPosition)
				{
					yield return base.StartCoroutine(RUtil._WaitForSecound(0.1f));
				}
				yield return base.StartCoroutine(this._Wait_ZM_Effect());
				this.m_pScreenManager.m_fWaittingTime = 0f;
				this.m_pScreenManager.m_pMyUnit[iUnitIndex].SetBulletPower(iDamage, true);
				this.m_pScreenManager.m_pMyUnit[iUnitIndex].SetMainBullet(4);
				// Each of the five enemy slots still alive gets its own SkillMyUnit shot at the
				// full damage.
				for (int i = 0; i < 5; i++)
				{
					if (!this.m_pScreenManager.m_bMonsterDeath[i])
					{
						this.m_pScreenManager.SkillMyUnit(iUnitIndex, i, eBulletColor, iDamage);
					}
				}
				// This is set only after the shots are launched, and the wait holds until code
				// outside this coroutine clears it.
				Ingame_ScreenManager.m_bWaitForShot = true;
				while (Ingame_ScreenManager.m_bWaitForShot)
				{
					yield return base.StartCoroutine(RUtil._WaitForSecound(0.1f));
				}
				this.m_pScreenManager.m_bShowMyUnit = false;
				while (this.m_pScreenManager.m_vEnemyScreen != this.m_pScreenManager.m_pTransform.localPosition)
				{
					yield return base.StartCoroutine(RUtil._WaitForSecound(0.1f));
				}
				Ingame_ScreenManager.m_bWaitForBomb = true;
				while (Ingame_ScreenManager.m_bWaitForBomb)
				{
					yield return base.StartCoroutine(RUtil._WaitForSecound(0.1f));
				}
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.5f));
			}
			// Rescans every slot after any wait, and leaves only once a full pass finds no enemy
			// still in its destroy animation.
			bool bRoop = true;
			while (bRoop)
			{
				bRoop = false;
				for (int j = 0; j < 5; j++)
				{
					if (this.m_pScreenManager.m_pEnemyUnit.ContainsKey(j) && this.m_pScreenManager.m_pEnemyUnit[j].IsDestoying())
					{
						bRoop = true;
						yield return base.StartCoroutine(RUtil._WaitForSecound(0.2f));
					}
				}
			}
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.5f));
			bool bAllDie = true;
			for (int k = 0; k < 5; k++)
			{
				if (!this.m_pScreenManager.m_bMonsterDeath[k])
				{
					bAllDie = false;
					break;
				}
			}
			// When all five slots are dead, the round-clear coroutine runs and this one blocks
			// until m_bPlayNextScene is cleared again.
			if (bAllDie)
			{
				this.m_pScreenManager.m_bPlayNextScene = true;
				base.StartCoroutine(this.m_pScreenManager.ClearRound());
				while (this.m_pScreenManager.m_bPlayNextScene)
				{
					yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
			}
			this.m_pBubbleManager.BubbleResetCheck();
			this.m_pScreenManager.m_bPlayShotScene = false;
		}
		this.m_pScreenManager.ResetBullet();
		this.m_pHUDManager.ResetAttackerDamage();
		this.m_pBubbleManager.HideShadow();
		// Clears the skill-wait flag only in stage 5 of the tutorial dungeon.
		if (InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iTutorialStage == 5)
		{
			InfoMyChar.m_bIsWaitSkill = false;
		}
		yield break;
	}

	private IEnumerator SceneBattleShipShot(EBubble eBulletColor, int iDamage)
	{
		// m_bIsShipSkill stays true for the whole ship sequence, movie or not, and is cleared only
		// at the very end.
		this.m_pScreenManager.m_bIsShipSkill = true;
		this.m_pBubbleManager.MakeShadow();
		if (this.m_pScreenManager.m_bShowMovie)
		{
			this.m_pScreenManager.m_bPlayShotScene = true;
			this.m_pScreenManager.m_bShowMyUnit = true;
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.1f));
			while (this.m_pScreenManager.m_vMyScreen != this.m_pScreenManager.m_pTransform.localPosition)
			{
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.2f));
			this.m_pScreenManager.m_fWaittingTime = 0f;
			base.StartCoroutine(this.m_pScreenManager.Shot_UseShip(iDamage, 0, 0, 0));
			Ingame_ScreenManager.m_bWaitForShot = true;
			while (Ingame_ScreenManager.m_bWaitForShot)
			{
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			this.m_pScreenManager.m_bShowMyUnit = false;
			while (this.m_pScreenManager.m_vEnemyScreen != this.m_pScreenManager.m_pTransform.localPosition)
			{
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			Ingame_ScreenManager.m_bWaitForBomb = true;
			_TGameBulletStruct tBullet = Info.GetInGameManager().GetBullet(this.m_pOwner.m_tRobot.m_iUpgradeItem[ASkill_BattleShip.m_iSelectSkill]);
			// Bullet types 118 and 112 are looked up from the robot's upgrade item for the
			// selected ship skill. For them, the laser-ready effect is tinted with the robot's
			// color, the coroutine waits frame by frame until it hides, and then the battle field
			// is shown.
			if (tBullet.m_iType == 118 || tBullet.m_iType == 112)
			{
				InGame_Effect_LaserReady.m_eBubble = this.m_pOwner.m_tRobot.m_eColor;
				this.m_pScreenManager.m_pLaserReady.PlayAnimation();
				while (this.m_pScreenManager.m_pLaserReady.GetIsShow())
				{
					yield return new WaitForEndOfFrame();
				}
				this.m_pScreenManager.ShowBattleField();
			}
			while (Ingame_ScreenManager.m_bWaitForBomb)
			{
				yield return base.StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			this.m_pScreenManager.HideBattleField();
			this.m_pScreenManager.Restore_MyRotPos();
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.5f));
			bool bRoop = true;
			while (bRoop)
			{
				bRoop = false;
				for (int i = 0; i < 6; i++)
				{
					if (this.m_pScreenManager.m_pEnemyUnit.ContainsKey(i) && this.m_pScreenManager.m_pEnemyUnit[i].IsDestoying())
					{
						bRoop = true;
						yield return base.StartCoroutine(RUtil._WaitForSecound(0.2f));
					}
				}
			}
			this.m_pScreenManager.m_fWaittingTime = 0f;
			yield return base.StartCoroutine(RUtil._WaitForSecound(0.5f));
			bool bAllDie = true;
			for (int j = 0; j < 6; j++)
			{
				if (!this.m_pScreenManager.m_bMonsterDeath[j])
				{
					bAllDie = false;
					break;
				}
			}
			if (bAllDie)
			{
				this.m_pScreenManager.m_bPlayNextScene = true;
				base.StartCoroutine(this.m_pScreenManager.ClearRound());
				while (this.m_pScreenManager.m_bPlayNextScene)
				{
					yield return base.StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
			}
			else
			{
				// The shadow is hidden here only when an enemy survives; after a round clear this
				// coroutine does not hide it.
				this.m_pBubbleManager.HideShadow();
			}
			this.m_pScreenManager.m_bPlayShotScene = false;
		}
		this.m_pScreenManager.ResetBullet();
		this.m_pHUDManager.ResetAttackerDamage();
		this.m_pScreenManager.m_bIsShipSkill = false;
		yield break;
	}
}

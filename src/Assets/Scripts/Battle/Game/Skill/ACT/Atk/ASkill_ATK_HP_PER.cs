/*
 * Fires one skill shot whose damage is a percentage of the party's maximum HP. UseSkill works out
 * the power and starts one of two coroutines: a battleship path that loads the power onto my-unit
 * slot 9, or a unit path that fires the owner's shot at a single target. Both coroutines darken
 * the board with a shadow. They drive the camera, shot and explosion stages by raising static wait
 * flags on Ingame_ScreenManager and polling until those flags clear. They wait out destroy
 * animations, clear the round if every monster is dead, and end by resetting bullets and attacker
 * damage.
 */
using UnityEngine;
using System.Collections;

public class ASkill_ATK_HP_PER : ASkill_Base {

	public override void UseSkill(){
		Debug.Log ("USE : ASkill_ATK_HP_PER");
		Initialize ();

		Debug.Log (Info.GetIntToBubble (m_pOwner.m_tSkill.m_iSubIndex1));
		
		int iPartyMaxHp = m_pHUDManager.GetPartyMaxHP ();

		if(m_pOwner.GetIsShip()){
			_TBattleShip_Unlock tShip = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship);
			// For a ship, the percentage comes from the skill picked through
			// ASkill_BattleShip.m_iSelectSkill, not from the owner's own skill.
			_TSkill tSkill = Info.GetSkillManager().GetSkill(tShip.m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);

			// The multiplication comes before the integer division: 1234 max HP at 15 percent
			// gives 18510 / 100 = 185. The coroutine then gets 0 because the power is already set
			// on slot 9.
			m_pScreenManager.m_pMyUnit [9].SetBulletPower (iPartyMaxHp * tSkill.m_iSubIndex2/100, true);

			StartCoroutine(SceneBattleShipShot (EBubble.eBubble_None, 0));
		}else{
			// Non-ship owners use their own skill: SubIndex1 picks the bullet color and SubIndex2
			// the percentage.
			StartCoroutine(SceneSkill_Shot (m_pOwner.m_iIndex, Info.GetIntToBubble (m_pOwner.m_tSkill.m_iSubIndex1), iPartyMaxHp * m_pOwner.m_tSkill.m_iSubIndex2/100));
		}
		
	}

	/// <summary>
	/// With m_bShowMovie off, the whole scene is skipped and only the reset and shadow-hiding steps
	/// at the end run.
	/// </summary>
	IEnumerator SceneSkill_Shot(int iUnitIndex, EBubble eBulletColor, int iDamage){
		
		m_pBubbleManager.MakeShadow ();
		
		if(m_pScreenManager.m_bShowMovie){
			m_pScreenManager.m_bPlayShotScene = true;
			
			
			
			// If the owner has no on-screen unit, the shot is skipped, but the destroy wait and
			// the all-dead check below still run.
			if(!m_pScreenManager.m_pMyUnit.ContainsKey(iUnitIndex)){
				
			}else{
				//  우리캐릭터가 날라왔을때
				m_pScreenManager.m_bShowMyUnit = true;
				
				// Polls every 0.1 seconds until the camera reaches the my-unit position.
				while(m_pScreenManager.m_vMyScreen != m_pScreenManager.m_pTransform.localPosition){
					yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
				}

				yield return StartCoroutine(_Wait_ZM_Effect());
				
				m_pScreenManager.m_fWaittingTime = 0;
				
				m_pScreenManager.m_pMyUnit [iUnitIndex].SetBulletPower (iDamage, true);
				m_pScreenManager.m_pMyUnit [iUnitIndex].SetMainBullet (4);
				
				int iTarget = m_pScreenManager.GetSelectTarget ();
				
				// With no selected target, this picks a random slot from 0 to 4 every 0.05 seconds
				// until it finds one whose m_bMonsterDeath is false.
				if(iTarget == -1){
					
					do{
						yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
						iTarget = Random.Range(0, 5);
					}while(m_pScreenManager.m_bMonsterDeath[iTarget]);
				}
				
				// Raised before SkillMyUnit; the poll below continues only after the flag has been
				// cleared elsewhere.
				Ingame_ScreenManager.m_bWaitForShot = true;
				
				m_pScreenManager.SkillMyUnit(iUnitIndex, iTarget, eBulletColor, iDamage);
				
				while(Ingame_ScreenManager.m_bWaitForShot){
					yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
				}
				
				m_pScreenManager.m_bShowMyUnit = false;
				
				while(m_pScreenManager.m_vEnemyScreen != m_pScreenManager.m_pTransform.localPosition){
					yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
				}
				
				Ingame_ScreenManager.m_bWaitForBomb = true;
				
				while(Ingame_ScreenManager.m_bWaitForBomb){
					yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
				}
				
				yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
			}
			
			bool bRoop = true;
			
			// After any pass that finds a unit still being destroyed, the loop rescans slots 0 to
			// 4, pausing 0.2 seconds for each such unit. It exits only when a full pass finds
			// none.
			while(bRoop){
				bRoop = false;
				for (int i = 0; i < 5; ++i){
					if(m_pScreenManager.m_pEnemyUnit.ContainsKey (i)){
						if(m_pScreenManager.m_pEnemyUnit [i].IsDestoying()){
							bRoop = true;
							yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
						}
					}
				}
			}
			
			yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

			var bAllDie = true;
			for (int i = 0; i < 5; ++i){
				if(!m_pScreenManager.m_bMonsterDeath[i]){
					bAllDie = false;
					break;
				}
			}

			
			// When all five slots are dead, ClearRound runs and this polls every 0.01 seconds
			// until m_bPlayNextScene is cleared.
			if(bAllDie){
				m_pScreenManager.m_bPlayNextScene = true;
				StartCoroutine(m_pScreenManager.ClearRound());
				
				while(m_pScreenManager.m_bPlayNextScene){
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
			}
				// Runs whether or not the round was cleared.
				m_pBubbleManager.BubbleResetCheck();
			
			m_pScreenManager.m_bPlayShotScene = false;
		}
		
		m_pScreenManager.ResetBullet ();
		m_pHUDManager.ResetAttackerDamage ();
		
		m_pBubbleManager.HideShadow ();

		// In tutorial stage 5 this clears m_bIsWaitSkill once the shot is over.
		if (InfoMyChar.m_bIsTutorialDungeon) {
			if(InfoMyChar.m_iTutorialStage ==5){
				InfoMyChar.m_bIsWaitSkill = false;
			}
		}
	}

	/// <summary>
	/// m_bIsShipSkill stays true for the whole sequence, and the ship fires through Shot_UseShip.
	/// </summary>
	IEnumerator SceneBattleShipShot(EBubble eBulletColor, int iDamage){
		
		m_pScreenManager.m_bIsShipSkill = true;
		
		m_pBubbleManager.MakeShadow ();
		
		if(m_pScreenManager.m_bShowMovie){
			
			m_pScreenManager.m_bPlayShotScene = true;
			
			//  우리캐릭터가 날라왔을때
			
			m_pScreenManager.m_bShowMyUnit = true;
			
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			while(m_pScreenManager.m_vMyScreen != m_pScreenManager.m_pTransform.localPosition){
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
			
			m_pScreenManager.m_fWaittingTime = 0;
			
			// Started but not awaited; the wait flag below is what holds this coroutine until the
			// shot ends.
			StartCoroutine(m_pScreenManager.Shot_UseShip(iDamage,0,0,0));
			
			Ingame_ScreenManager.m_bWaitForShot = true;
			
			while(Ingame_ScreenManager.m_bWaitForShot){
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			m_pScreenManager.m_bShowMyUnit = false;
			
			while(m_pScreenManager.m_vEnemyScreen != m_pScreenManager.m_pTransform.localPosition){
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}

			_TGameBulletStruct tBullet = Info.GetInGameManager().GetBullet (m_pOwner.m_tRobot.m_iUpgradeItem[ASkill_BattleShip.m_iSelectSkill]);
			// For these two bullet types, the laser-ready animation plays in the robot's color and
			// is polled each frame until hidden. The battle field is then shown.
			if(tBullet.m_iType == 118 || tBullet.m_iType == 112){ // 레이저 타입이면은...

				InGame_Effect_LaserReady.m_eBubble = m_pOwner.m_tRobot.m_eColor;
				
				m_pScreenManager.m_pLaserReady.PlayAnimation();

				while(m_pScreenManager.m_pLaserReady.GetIsShow()){
					yield return new WaitForEndOfFrame();
				}

				m_pScreenManager.ShowBattleField();
			}
			
			Ingame_ScreenManager.m_bWaitForBomb = true;
			
			while(Ingame_ScreenManager.m_bWaitForBomb){
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			
			m_pScreenManager.HideBattleField();
			m_pScreenManager.Restore_MyRotPos();
			
			yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

			bool bRoop = true;
			
			while(bRoop){
				bRoop = false;
				// The ship path scans six enemy slots, 0 to 5.
				for(int i = 0; i < 6; ++i){
					if(m_pScreenManager.m_pEnemyUnit.ContainsKey (i)){
						if(m_pScreenManager.m_pEnemyUnit [i].IsDestoying()){
							bRoop = true;
							yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
						}
					}
				}
			}
			
			m_pScreenManager.m_fWaittingTime = 0;

			yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

			var bAllDie = true;
			for (int i = 0; i < 6; ++i){
				if(!m_pScreenManager.m_bMonsterDeath[i]){
					bAllDie = false;
					break;
				}
			}
			
			// The shadow is hidden here only when some monster survives.
			if(bAllDie){
				m_pScreenManager.m_bPlayNextScene = true;
				StartCoroutine(m_pScreenManager.ClearRound());
				
				while(m_pScreenManager.m_bPlayNextScene){
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
            }else{
                m_pBubbleManager.HideShadow();
            }
			
			m_pScreenManager.m_bPlayShotScene = false;
		}
		
		m_pScreenManager.ResetBullet ();
		m_pHUDManager.ResetAttackerDamage ();
		
		m_pScreenManager.m_bIsShipSkill = false;
	}
}

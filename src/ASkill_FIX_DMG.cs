/*
 * Deals fixed damage to the enemies through one of two scenes. A unit owner fires a bomb bullet at
 * each living enemy in slots 0 to 4, then waits through camera moves, the explosion and
 * destruction before checking for a round clear. A battle ship owner sets slot 9's bullet power to
 * its skill's m_iSubIndex2 and runs a ship shot over six enemy slots, with a laser-ready animation
 * for laser bullet types. Both scenes block on flags that the screen manager lowers when each
 * stage ends.
 */
using UnityEngine;
using System.Collections;

public class ASkill_FIX_DMG : ASkill_Base {
	public ASkill_FIX_DMG(){}
	
	public override void UseSkill(){
		Debug.Log("USE : ASkill_FIX_DMG");
		Initialize();
		Debug.Log(Info.GetIntToBubble(m_pOwner.m_tSkill.m_iSubIndex1));
		if(!m_pOwner.GetIsShip()){
			StartCoroutine(SceneSkill_Shot(m_pOwner.m_iIndex, EBubble.eBubble_None));
		}else{
			_TBattleShip_Unlock tBattleShip = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship) ;
			_TSkill tSkill =  Info.GetSkillManager().GetSkill(tBattleShip.m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);
			// The skill's value is set here as slot 9's bullet power; the ship scene itself is
			// started with a damage argument of 0.
			m_pScreenManager.m_pMyUnit[9].SetBulletPower(tSkill.m_iSubIndex2, true);
			StartCoroutine(SceneBattleShipShot(EBubble.eBubble_None, 0));
		}
	}
	
	
	IEnumerator SceneSkill_Shot(int iUnitIndex, EBubble eBulletColor){
		m_pBubbleManager.MakeShadow();
		if(m_pScreenManager.m_bShowMovie){
			m_pScreenManager.m_bPlayShotScene = true;
			if(m_pScreenManager.m_pMyUnit.ContainsKey(iUnitIndex)){
				m_pScreenManager.m_bShowMyUnit = true;
				// Waits until the camera reaches the player's side before the effect.
				while(m_pScreenManager.m_vMyScreen != m_pScreenManager.m_pTransform.localPosition){
					yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
				}
				yield return StartCoroutine(_Wait_ZM_Effect());
				m_pScreenManager.m_fWaittingTime = 0.0f;
				m_pScreenManager.m_pMyUnit[iUnitIndex].SetMainBullet((int)MAIN_BULLET.BOMB);
				Ingame_ScreenManager.m_bWaitForShot = true;
				for(int i=0; i<5; ++i){
					if(m_pScreenManager.m_bMonsterDeath[i]){continue;}
					// Per-target damage is m_iSubIndex2 plus that enemy's defence value, e.g. 500
					// + 120 = 620. Each living enemy gets its own figure, and the bullet power is
					// set again before each shot.
					int iDamage = m_pOwner.m_tSkill.m_iSubIndex2+m_pScreenManager.m_pEnemyUnit[i].GetDefance();
					m_pScreenManager.m_pMyUnit[iUnitIndex].SetBulletPower(iDamage, true);
					m_pScreenManager.SkillMyUnit(iUnitIndex, i, eBulletColor, iDamage);
				}
				// m_bWaitForShot is raised before the shots and polled here until it is lowered.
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
			bool bRoop=true;
			// Repeats full passes over the five slots, pausing 0.2 s for each unit still
			// destroying, until a pass finds none.
			while(bRoop){
				bRoop = false;
				for(int i=0; i<5; ++i){
					if(m_pScreenManager.m_pEnemyUnit.ContainsKey(i)){
						if(m_pScreenManager.m_pEnemyUnit[i].IsDestoying()){
							bRoop = true;
							yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
						}
					}
				}
			}
			
			yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
			// Win or Continue
			bool bAllDie = true;
			for(int i=0; i<5; i++){
				if(!m_pScreenManager.m_bMonsterDeath[i]){ 
					bAllDie = false;
					break;
				}
			}
			
			// If every slot is cleared, starts ClearRound and waits for it to lower
			// m_bPlayNextScene.
			if(bAllDie){
				m_pScreenManager.m_bPlayNextScene = true;
					StartCoroutine(m_pScreenManager.ClearRound());
					while(m_pScreenManager.m_bPlayNextScene){
						yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
					}	
			}
			m_pBubbleManager.BubbleResetCheck();
			m_pScreenManager.m_bPlayShotScene = false;
		}
		// These resets run whether or not the movie played.
		m_pScreenManager.ResetBullet();
		m_pHUDManager.ResetAttackerDamage();
		m_pBubbleManager.HideShadow();
		
		if(InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iTutorialStage==5){
			InfoMyChar.m_bIsWaitSkill = false;
		}
	}
	
	/// <summary>
	/// Moves the camera to the player side, starts Shot_UseShip, waits for the shot, moves to the
	/// enemy side, then waits for the bomb.
	/// </summary>
	IEnumerator SceneBattleShipShot(EBubble eBulletColor, int iDamage){
		m_pBubbleManager.MakeShadow();
		if(m_pScreenManager.m_bShowMovie){
			m_pScreenManager.m_bPlayShotScene = true;
			m_pScreenManager.m_bShowMyUnit = true;
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			while(m_pScreenManager.m_vMyScreen != m_pScreenManager.m_pTransform.localPosition){
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
			m_pScreenManager.m_fWaittingTime = 0.0f;
			StartCoroutine(m_pScreenManager.Shot_UseShip(iDamage, 0, 0, 0));
			Ingame_ScreenManager.m_bWaitForShot = true;
			while(Ingame_ScreenManager.m_bWaitForShot){
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			m_pScreenManager.m_bShowMyUnit = false;
			
			while(m_pScreenManager.m_vEnemyScreen != m_pScreenManager.m_pTransform.localPosition){
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			Ingame_ScreenManager.m_bWaitForBomb = true;
			
			// The bullet is looked up from the owner's upgrade item at the selected ship skill
			// index. Laser types play the laser-ready animation and show the battlefield while the
			// bomb wait is still open.
			_TGameBulletStruct tBullet = Info.GetInGameManager().GetBullet(m_pOwner.m_tRobot.m_iUpgradeItem[ASkill_BattleShip.m_iSelectSkill]);
			if(tBullet.m_iType == (int)eSkillBullet.MaxChargeLaser || tBullet.m_iType == (int)eSkillBullet.EX_Laser){
				InGame_Effect_LaserReady.m_eBubble = m_pOwner.m_tRobot.m_eColor;
				m_pScreenManager.m_pLaserReady.PlayAnimation();
				while(m_pScreenManager.m_pLaserReady.GetIsShow()){
					yield return new WaitForEndOfFrame();
				}
				m_pScreenManager.ShowBattleField();
			}
			
			while(Ingame_ScreenManager.m_bWaitForBomb){
				yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
			}
			m_pScreenManager.HideBattleField();
			m_pScreenManager.Restore_MyRotPos();
			yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
			bool bRoop=true;
			while(bRoop){
				bRoop = false;
				// Scans six enemy slots here, against five in the unit scene.
				for(int i=0; i<6; ++i){
					if(m_pScreenManager.m_pEnemyUnit.ContainsKey(i)){
						if(m_pScreenManager.m_pEnemyUnit[i].IsDestoying()){
							bRoop = true;
							yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
						}
					}
				}
			}
			m_pScreenManager.m_fWaittingTime = 0.0f;
			yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
			// Win or Continue
			bool bAllDie = true;
			for(int i=0; i<6; i++){
				if(!m_pScreenManager.m_bMonsterDeath[i]){ 
					bAllDie = false;
					break;
				}
			}
			
			// This coroutine hides the shadow only when enemies remain.
			if(bAllDie){
				m_pScreenManager.m_bPlayNextScene = true;
					StartCoroutine(m_pScreenManager.ClearRound());
					while(m_pScreenManager.m_bPlayNextScene){
						yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
					}	
			}else{
				m_pBubbleManager.HideShadow();
			}
			m_pScreenManager.ResetBullet();
			m_pHUDManager.ResetAttackerDamage();
			m_pScreenManager.m_bPlayShotScene = false;
		}
	}
}

/*
 * Fires the owner unit at one random living enemy, then heals the party by a share of the shot's
 * damage. With the movie enabled, the coroutine steps through camera moves, the shot, the
 * explosion, enemy destruction and a possible round clear. Each step is gated by polling a
 * screen-manager flag or position. The heal is applied afterwards whether or not the movie ran.
 */
using UnityEngine;
using System.Collections;

public class ASkill_DRAIN_HP : ASkill_Base {
	public ASkill_DRAIN_HP(){}
	
	public override void UseSkill(){
		Debug.Log("USE : ASkill_DRAIN_HP");
		Initialize();
		// Shot damage is the attack base scaled by m_iSubIndex1 percent and truncated, e.g. 250 *
		// 0.8 = 200.
		StartCoroutine(SceneSkill_Shot(m_pOwner.m_iIndex, m_pOwner.m_tRobot.m_eColor, (int)(m_pOwner.m_iAttackBase * (m_pOwner.m_tSkill.m_iSubIndex1/100.0f))));
	}
	
	IEnumerator SceneSkill_Shot(int iUnitIndex, EBubble eBulletColor, int iDamage){
		m_pBubbleManager.MakeShadow();
		if(m_pScreenManager.m_bShowMovie){
			m_pScreenManager.m_bPlayShotScene = true;
			if(m_pScreenManager.m_pMyUnit.ContainsKey(iUnitIndex)){
				m_pScreenManager.m_bShowMyUnit = true;
				// Polls until the screen has reached the player's side before the effect plays.
				while(m_pScreenManager.m_vMyScreen != m_pScreenManager.m_pTransform.localPosition){
					yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
				}
				yield return StartCoroutine(_Wait_ZM_Effect());
				m_pScreenManager.m_fWaittingTime = 0.0f;
				m_pScreenManager.m_pMyUnit[iUnitIndex].SetBulletPower(iDamage, true);
				m_pScreenManager.m_pMyUnit[iUnitIndex].SetMainBullet(4);
				Ingame_ScreenManager.m_bWaitForShot = true;
				int iTarget=0;
				// Rolls a slot from 0 to 4 and repeats until it lands on a living enemy.
				do{
					yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
					iTarget = Random.Range(0, 5);
				}while(m_pScreenManager.m_bMonsterDeath[iTarget]);
				
				m_pScreenManager.SkillMyUnit(iUnitIndex, iTarget, eBulletColor, iDamage);
				while(Ingame_ScreenManager.m_bWaitForShot){
					yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
				}
				// Returns the unit to a power of 300 and the normal bullet once the skill shot is
				// done.
				m_pScreenManager.m_pMyUnit[iUnitIndex].SetBulletPower(300, true);
				m_pScreenManager.m_pMyUnit[iUnitIndex].SetMainBullet((int)MAIN_BULLET.NORMAL);
				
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
			// Rescans all five slots until one pass finds no enemy still destroying, so the win
			// check sees final deaths.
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
			
			// If every slot is dead, starts ClearRound and waits for it to lower m_bPlayNextScene.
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
		// The heal uses the computed damage, not the damage that landed. For example, 200 damage
		// with m_iSubIndex2 of 50 heals 100.
		int iHeal = (int)(iDamage * (m_pOwner.m_tSkill.m_iSubIndex2 /100.0f));
		
		m_pHUDManager.m_pParty.SetNowHP(m_pHUDManager.m_pParty.GetNowHP() + iHeal);
		m_pHUDManager.SetHeal(iHeal);
		m_pHUDManager.UpdateLife();
		StartCoroutine(WaitForShow());
		
		// In tutorial stage 5, this releases the tutorial's wait on the skill.
		if(InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iTutorialStage==5){
			InfoMyChar.m_bIsWaitSkill = false;
		}
	}
	IEnumerator WaitForShow(){
		m_pHUDManager.EndHealSkill();
		yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
		m_pBubbleManager.HideShadow();	
	}
}

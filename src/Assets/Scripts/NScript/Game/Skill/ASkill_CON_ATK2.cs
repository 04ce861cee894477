/*
 * Runs the same sacrifice shot sequence as CON_ATK with two different inputs: the bullet always
 * uses the owner's robot m_iColor1, and damage scales with the owner's m_iAttackBase by
 * m_iSubIndex2 percent. The skill is usable only while party HP is above 1, and firing sets HP to
 * 1. The coroutine moves to the owner, plays the cut-in and shoots a random living monster. It
 * then waits for the shot, explosion and enemy destroy sequences, clears the round if all five
 * slots are dead, and resets bullets, attacker damage and the shadow.
 */
using UnityEngine;
using System.Collections;

public class ASkill_CON_ATK2 : ASkill_Base
{
	public override void UseSkill()
    {
        Debug.Log("USE : ASkill_CON_ATK2");

        Initialize();


        Debug.Log(Info.GetIntToBubble(m_pOwner.m_tSkill.m_iSubIndex1));
        // m_iSubIndex1 is logged, but the color ignores it and uses the robot's first color.
        StartCoroutine(SceneSkill_Shot(m_pOwner.m_iIndex, Info.GetIntToBubble(m_pOwner.m_tRobot.m_iColor1)));
    }

	public override bool IsSkillUsable()
    {
        // More than 1 HP is required because firing sets HP to 1.
        if(m_pHUDManager.m_pParty.GetNowHP() > 1)
        {
            return true;
        }
        return false;
    }

    IEnumerator SceneSkill_Shot(int iUnitIndex, EBubble eBulletColor)
    {
        m_pBubbleManager.MakeShadow();
        if (m_pScreenManager.m_bShowMovie)
        {
            m_pScreenManager.m_bPlayShotScene = true;
            if (m_pScreenManager.m_pMyUnit.ContainsKey(iUnitIndex))
            {
                m_pScreenManager.m_bShowMyUnit = true;
                while (m_pScreenManager.m_vMyScreen != m_pScreenManager.m_pTransform.localPosition)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                }
                yield return StartCoroutine(_Wait_ZM_Effect());

                m_pScreenManager.m_fWaittingTime = 0;
                m_pScreenManager.m_pMyUnit[iUnitIndex].SetMainBullet(1);

                int iTarget;

                // Draws random slots 0..4 at 0.05 s intervals until it finds a living monster.
                do
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
                    iTarget = Random.Range(0, 5);
                } while (m_pScreenManager.m_bMonsterDeath[iTarget]);

                Ingame_ScreenManager.m_bWaitForShot = true;
                // Integer percentage: attack 480 with m_iSubIndex2 150 gives 480*150/100 = 720.
                // Multiplying first means the fraction is dropped only once, at the end.
                int iDamage = m_pOwner.m_iAttackBase * m_pOwner.m_tSkill.m_iSubIndex2 / 100;
                m_pScreenManager.m_pMyUnit[iUnitIndex].SetBulletPower(iDamage, true);
                m_pScreenManager.SkillMyUnit(iUnitIndex, iTarget, eBulletColor, iDamage);

                // The HP cost is applied when the shot is fired, before it lands.
                m_pHUDManager.m_pParty.SetNowHP(1);
                m_pHUDManager.UpdateLife();

                while (Ingame_ScreenManager.m_bWaitForShot)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                }

                m_pScreenManager.m_bShowMyUnit = false;
                while (m_pScreenManager.m_vEnemyScreen != m_pScreenManager.m_pTransform.localPosition)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                }
                Ingame_ScreenManager.m_bWaitForBomb = true;
                while (Ingame_ScreenManager.m_bWaitForBomb)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                }

                yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
            }
            

            // Rechecks every enemy slot every 0.2 s until none is still being destroyed.
            bool bRoop = true;
            while (bRoop)
            {
                bRoop = false;
                for (int i = 0; i < 5; i++)
                {
                    if (m_pScreenManager.m_pEnemyUnit.ContainsKey(i))
                    {
                        if (m_pScreenManager.m_pEnemyUnit[i].IsDestoying())
                        {
                            bRoop = true;
                            yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
                        }
                    }
                }
            }

            yield return StartCoroutine(RUtil._WaitForSecound(0.50f));

            bool bAllDie = true;

            for (int i = 0; i < 5; i++)
            {
                if (m_pScreenManager.m_bMonsterDeath[i] == false)
                {
                    bAllDie = false;
                    break;
                }
            }

            // When every slot is dead, the round is cleared and the coroutine waits for
            // m_bPlayNextScene to drop.
            if (bAllDie)
            {
                m_pScreenManager.m_bPlayNextScene = true;
                StartCoroutine(m_pScreenManager.ClearRound());

                while (m_pScreenManager.m_bPlayNextScene)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
            }
            m_pBubbleManager.BubbleResetCheck();
            m_pScreenManager.m_bPlayShotScene = false;
        }
        
        // Reached whether or not the movie setting was on.
        m_pScreenManager.ResetBullet();
        m_pHUDManager.ResetAttackerDamage();
        m_pBubbleManager.HideShadow();


        if (InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iTutorialStage == 5)
        {
            InfoMyChar.m_bIsWaitSkill = false;    
        }        
    }
}

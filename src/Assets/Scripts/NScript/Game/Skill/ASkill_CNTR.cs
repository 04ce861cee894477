/*
 * Implements a counter buff. UseSkill arms the duration and, after the cut-in, sets the player CNT
 * flag and marks the owner as the current skill user. While the buff lasts, MiddleKeepSkillUp
 * calls KeepSkillUp, which counts a turn and starts DoBuff. DoBuff shows the owner's unit firing
 * back at each living monster that dealt damage, for a percentage of that damage. It waits for the
 * shot and explosion sequences and clears the round if every monster died. IsSkillUsable blocks
 * reuse while CNT is set.
 */
using UnityEngine;
using System.Collections;

public class ASkill_CNTR : ASkill_Base
{
    public override void UseSkill()
    {
        Initialize();

        // The count is set at once, while the CNT flag and m_bIsSkillOn wait until the cut-in has
        // finished.
        m_iNowTurns = m_iTurns;
        StartCoroutine(_Use_ZM_Skill());
    }

    public override bool IsSkillUsable()
    {
        if (m_pHUDManager.m_listPlayerBuff[(int)EBuff.CNT] == false)
        {
            return true;
        }
        return false;
    }

    public override void MiddleKeepSkillUp()
    {
        KeepSkillUp();
    }

    IEnumerator _Use_ZM_Skill()
    {
        yield return StartCoroutine(_Wait_ZM_Effect());
        m_pHUDManager.m_listPlayerBuff[(int)EBuff.CNT] = true;
        m_bIsSkillOn = true;
        m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
    }

    public override IEnumerator DoBuff()
    {
        m_pBubbleManager.MakeShadow();
        // With the movie setting off, the whole shot sequence is skipped and only the bullet and
        // damage reset at the end runs.
        if (m_pScreenManager.m_bShowMovie)
        {
            m_pScreenManager.m_bPlayShotScene = true;
            if (m_pScreenManager.m_pMyUnit.ContainsKey(m_pOwner.m_iIndex))
            {
                m_pScreenManager.m_bShowMyUnit = true;
                // Waits, checking every 0.1 s, until the screen has moved to the player side
                // position.
                while (m_pScreenManager.m_vMyScreen != m_pScreenManager.m_pTransform.localPosition)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                }
                yield return StartCoroutine(_Wait_ZM_Effect());
                m_pScreenManager.m_fWaittingTime = 0;

                // Bullet power 0 and main bullet 1 set the unit up for the skill shot; both are
                // put back to 300 and 0 afterwards.
                m_pScreenManager.m_pMyUnit[m_pOwner.m_iIndex].SetBulletPower(0, true);

                m_pScreenManager.m_pMyUnit[m_pOwner.m_iIndex].SetMainBullet(1);

                Ingame_ScreenManager.m_bWaitForShot = true;
                int iCount = 0;
                // Fires at each of the five slots that is alive and has a non-negative
                // m_iAttackerDamage. The value sent is that damage times m_iSubIndex2 over 100 in
                // integer math, so 250 damage at 40 gives 100.
                for (int i = 0; i < 5; i++)
                {
                    if (m_pScreenManager.m_bMonsterDeath[i])
                        continue;

                    if (m_pHUDManager.m_iAttackerDamage[i] < 0)
                        continue;

                    iCount++;                    
                    m_pScreenManager.SkillMyUnit(m_pOwner.m_iIndex, i, (EBubble)m_pOwner.m_tRobot.m_iColor1, m_pHUDManager.m_iAttackerDamage[i] * m_pOwner.m_tSkill.m_iSubIndex2 / 100);
                }

                // With no valid target, every flag and bullet setting raised so far is undone and
                // the coroutine ends before the shot wait below.
                if (iCount == 0)
                {
                    Ingame_ScreenManager.m_bWaitForShot = false;
                    m_pScreenManager.m_pMyUnit[m_pOwner.m_iIndex].SetBulletPower(300, true);
                    m_pScreenManager.m_pMyUnit[m_pOwner.m_iIndex].SetMainBullet(0);
                    m_pScreenManager.m_bShowMyUnit = false;
                    m_pBubbleManager.BubbleResetCheck();
                    m_pScreenManager.m_bPlayShotScene = false;
                    m_pScreenManager.ResetBullet();
                    m_pHUDManager.ResetAttackerDamage();
                    m_bDoBuff = false;
                    if (InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iTutorialStage == 5)
                    {
                        InfoMyChar.m_bIsWaitSkill = false;
                    }
                    yield break;
                }

                // Polls the static shot flag raised above every 0.1 s until it is cleared
                // elsewhere.
                while (Ingame_ScreenManager.m_bWaitForShot)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                }
                
                m_pScreenManager.m_pMyUnit[m_pOwner.m_iIndex].SetBulletPower(300, true);
                m_pScreenManager.m_pMyUnit[m_pOwner.m_iIndex].SetMainBullet(0);

                m_pScreenManager.m_bShowMyUnit = false;
                while (m_pScreenManager.m_vEnemyScreen != m_pScreenManager.m_pTransform.localPosition)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                }
                // Raises the static bomb flag and polls until it is cleared, then pauses 0.5 s.
                Ingame_ScreenManager.m_bWaitForBomb = true;
                while (Ingame_ScreenManager.m_bWaitForBomb)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                }

                yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
            }

            // Rechecks all enemy slots every 0.2 s until none still reports IsDestoying, so death
            // animations end before the all-dead check.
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

            // If all five slots are dead, ClearRound starts and this coroutine waits for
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

        // These resets run on every path that reaches the end, whether or not the movie played.
        m_pScreenManager.ResetBullet();
        m_pHUDManager.ResetAttackerDamage();
        m_bDoBuff = false;

        // At tutorial stage 5, finishing the skill clears the tutorial's skill-wait flag.
        if(InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iTutorialStage == 5)
        {
            InfoMyChar.m_bIsWaitSkill = false;    
        }        
    }
}

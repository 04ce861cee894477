/*
 * Adds delay to enemy turns and sets the DELAY debuff flag. For a ship, the skill comes from the
 * ship group slot chosen in ASkill_BattleShip, and the ship buff animation plays first; otherwise
 * the owner's skill is used after the robot cut-in. Both paths arm the turn count and set the
 * manager's current skill user and attribute. The base countdown, StopKeepSkillUp or HitToStop
 * later clear the flag.
 */
using UnityEngine;
using System.Collections;

public class ASkill_DELAY_TURN : ASkill_Base
{
    public override void UseSkill()
    {
        Debug.Log("USE : ASkill_DELAY_TURN");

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
    void _DelayTurn(_TSkill skill)
    {
        m_pHUDManager.m_listEnemyBuff[(int)EDebuff.DELAY] = true;

        // Walks indices 0..Count-1 of the enemy dictionary as slot numbers, skipping dead slots
        // and buff-proof enemies. Each remaining enemy's delay grows by m_iSubIndex2, then
        // RefreshDelay is called.
        for (int i = 0; i < m_pScreenManager.m_pEnemyUnit.Count; i++)
        {
            if (m_pScreenManager.m_bMonsterDeath[i])
                continue;
            if (m_pScreenManager.m_pEnemyUnit[i].m_bBuffProof == false)
            {
                m_pScreenManager.m_pEnemyUnit[i].m_iDelay += skill.m_iSubIndex2;
                m_pScreenManager.m_pEnemyUnit[i].RefreshDelay();
            }
                
        }
    }

    IEnumerator _Use_Ship_Skill()
    {
        m_pBubbleManager.MakeShadow();

        _TBattleShip_Unlock tShip = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship);
        _TSkill tSkill = Info.GetSkillManager().GetSkill(tShip.m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);

        m_iNowTurns = m_iTurns;
        m_bIsSkillOn = true;
        m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
        m_pIngameManager.m_iNowAttribute = tSkill.m_iSubIndex2;
        m_pIngameManager.m_iNowShipSkillNum = ASkill_BattleShip.m_iSelectSkill;

        m_pScreenManager.ShowShipBuffAction(ESkill.DELAY_TURN);
        while (m_pScreenManager.m_bIsShowShipBuffAction)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        _DelayTurn(tSkill);
        yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
        m_pBubbleManager.HideShadow();
    }

    IEnumerator _Use_ZM_Skill()
    {
        // On this path the turn count and manager fields are set only after the cut-in has
        // finished.
        yield return StartCoroutine(_Wait_ZM_Effect());
        m_iNowTurns = m_iTurns;
        m_bIsSkillOn = true;
        m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
        m_pIngameManager.m_iNowAttribute = m_pOwner.m_tSkill.m_iSubIndex2;
        _DelayTurn(m_pOwner.m_tSkill);
    }

    public override bool IsSkillUsable()
    {
        if (m_pHUDManager.m_listEnemyBuff[(int)EDebuff.DELAY] == false)
        {
            return true;
        }
        return false;
    }
}

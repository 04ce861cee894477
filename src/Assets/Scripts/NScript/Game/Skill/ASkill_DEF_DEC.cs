/*
 * Lowers enemy defense for a set number of turns. A ship owner reads the skill from the ship group
 * slot chosen in ASkill_BattleShip and plays the ship buff animation; any other owner uses its own
 * skill and the robot cut-in. Both paths arm m_iNowTurns from m_iTurns, record the owner and
 * m_iSubIndex2 on the game manager, then set DEF_DOWN and write the reduction to each enemy. The
 * base TurnCountWhenEnemyTurn counts it down and clears the flag.
 */
using UnityEngine;
using System.Collections;

public class ASkill_DEF_DEC : ASkill_Base
{
    public override void UseSkill()
    {
        Debug.Log("USE : ASkill_DEF_DEC");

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

    void _DecEnemyDef(_TSkill skill)
    {
        m_pHUDManager.m_listEnemyBuff[(int)EDebuff.DEF_DOWN] = true;

        // m_iSubIndex2 becomes a fraction, so 25 gives 0.25. It is written to every enemy slot
        // 0..5 that exists, whether alive or not.
        float fValue = skill.m_iSubIndex2 / 100f;
        for (int i = 0; i < 6; i++)
        {
            if (m_pScreenManager.m_pEnemyUnit.ContainsKey(i))
            {
                m_pScreenManager.m_pEnemyUnit[i].m_fDefReducePer = fValue;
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

        m_pScreenManager.ShowShipBuffAction(ESkill.DEF_DEC);
        while (m_pScreenManager.m_bIsShowShipBuffAction)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        _DecEnemyDef(tSkill);
        // Keeps the shadow up for one second after the debuff is applied.
        yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
        m_pBubbleManager.HideShadow();
    }

    IEnumerator _Use_ZM_Skill()
    {
        m_iNowTurns = m_iTurns;
        m_bIsSkillOn = true;
        m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
        m_pIngameManager.m_iNowAttribute = m_pOwner.m_tSkill.m_iSubIndex2;

        yield return StartCoroutine(_Wait_ZM_Effect());
        _DecEnemyDef(m_pOwner.m_tSkill);
    }

    public override bool IsSkillUsable()
    {
        if (m_pHUDManager.m_listEnemyBuff[(int)EDebuff.DEF_DOWN] == false)
        {
            return true;
        }
        return false;
    }
}

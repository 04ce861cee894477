/*
 * Acts as the ship's skill container. InitShipSkill builds up to three child skills from the
 * ship's unlocked skill group. UseSkill and IsSkillUsable forward to the child chosen by the
 * static m_iSelectSkill, which every instance shares and which ship-aware skills such as CTW,
 * DEF_DEC and DELAY_TURN also read.
 */
using UnityEngine;

public class ASkill_BattleShip : ASkill_Base
{
    bool m_bIsInitialize = false;
    ASkill_Base[] m_pShip_ASkill = new ASkill_Base[3];

    public static int m_iSelectSkill = 0;

    public void InitShipSkill()
    {
        if (m_bIsInitialize)
            return;

        //전투선 기술3개 초기화..
        for (int i = 0; i < 3; i++)
        {
            _TBattleShip_Unlock tShip = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship);
            if (!tShip.IsEmpty())
            {
                _TSkill tSkill = Info.GetSkillManager().GetSkill(tShip.m_iShipSkill[i]);
                m_pShip_ASkill[i] = Info.GetActiveSkill(m_pOwner, (ESkill)tSkill.m_iSubType, m_pIngameManager, i+1);
            }            
        }
        m_bIsInitialize = true;
    }

    public ASkill_Base GetSkill(int iIndex)
    {
        return m_pShip_ASkill[iIndex];
    }

    public override void UseSkill()
    {
        m_pShip_ASkill[m_iSelectSkill].UseSkill();
    }

    public override bool IsSkillUsable()
    {
        return m_pShip_ASkill[m_iSelectSkill].IsSkillUsable();
    }
}

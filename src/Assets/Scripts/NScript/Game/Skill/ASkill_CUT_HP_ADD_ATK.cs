/*
 * Trades party HP for extra damage: the buff is armed for one turn, the HUD flag and bonus ratio
 * are set, and HP drops by m_iSubIndex1 percent. AfterKeepSkillUp counts that turn off, which
 * clears the flag.
 */
using UnityEngine;
using System.Collections;

public class ASkill_CUT_HP_ADD_ATK : ASkill_Base
{
    public override void UseSkill()
    {
        Debug.Log("USE : ASkill_CUT_HP_ADD_ATK");

        Initialize();
        StartCoroutine(StartBuff());
    }

    IEnumerator StartBuff()
    {
        m_iNowTurns = 1;
        m_bIsSkillOn = true;
        m_pHUDManager.m_listPlayerBuff[(int)EBuff.CUT_HP_ADD_ATK] = true;
        m_pIngameManager.m_pNowSkillUseUnit = m_pOwner;
        yield return StartCoroutine(_Wait_ZM_Effect());
        
        float fCutHp = m_pOwner.m_tSkill.m_iSubIndex1/100f;
        m_pHUDManager.m_fCutHpAddDamage = m_pOwner.m_tSkill.m_iSubIndex2/100f;

        int nowHp = m_pHUDManager.m_pParty.GetNowHP();
        // Remaining HP is rounded and floored at 1: 200 HP with m_iSubIndex1 30 gives round(140) =
        // 140, while 1 HP at 60 gives round(0.4) = 0, which is raised to 1.
        nowHp = Mathf.RoundToInt(nowHp * (1 - fCutHp));
        nowHp = nowHp == 0 ? 1 : nowHp;

        m_pHUDManager.m_pParty.SetNowHP(nowHp);
        m_pHUDManager.UpdateLife();

        yield return null;
    }

    public override void AfterKeepSkillUp()
    {
        KeepSkillUp();
    }

    public override bool IsSkillUsable()
    {
        if (m_pHUDManager.m_listPlayerBuff[(int)EBuff.CUT_HP_ADD_ATK] == false)
        {
            return true;
        }
        return false;
    }
}

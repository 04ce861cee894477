/*
 * Triggers the bubble manager's ChangeTheWorld with a length taken from m_iSubIndex2. For a ship,
 * that value comes from the ship group skill chosen by ASkill_BattleShip.m_iSelectSkill and is
 * used after the ship buff animation ends. Otherwise it comes from the owner's own skill, after
 * the robot cut-in.
 */
using UnityEngine;
using System.Collections;

public class ASkill_CTW : ASkill_Base
{
    public override void UseSkill()
    {
        Debug.Log("USE : ASkill_CTW");

        // Initialize is not called here, so the manager references must already have been set
        // through SetOwner.
        if (m_pOwner.GetIsShip())
        {
            _TBattleShip_Unlock tShip = Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship);
            _TSkill tSkill = Info.GetSkillManager().GetSkill(tShip.m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);

            StartCoroutine(_WaitShipEffect(tSkill.m_iSubIndex2));
        }
        else
        {
            StartCoroutine(_Use_ZM_Skill());
        }
    }

    IEnumerator _Use_ZM_Skill()
    {
        yield return StartCoroutine(_Wait_ZM_Effect());
        m_pBubbleManager.ChangeTheWorld(m_pOwner.m_tSkill.m_iSubIndex2);
    }

    IEnumerator _WaitShipEffect(float fTime)
    {
        m_pScreenManager.ShowShipBuffAction(ESkill.CTW);
        while (m_pScreenManager.m_bIsShowShipBuffAction)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pBubbleManager.ChangeTheWorld(fTime);
    }
}

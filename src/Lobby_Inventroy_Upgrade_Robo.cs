/*
 * Displays one robot card of the promotion screen. SetRobo fills the portrait, the leader-skill
 * and skill icons, and a five-line stats label. It also keeps the robot data so that a 0.6 s long
 * press on the portrait can open its info through the lobby manager. For the preview card, the
 * robot book state decides whether the icon is half transparent, opaque, or replaced by a
 * placeholder robot. The child lookups and the lobby manager search run once, on the first SetRobo
 * call.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class Lobby_Inventroy_Upgrade_Robo : OnClick_Parent
{
    private _TInventoryRobot m_pRobotData;
    private UI_LobbyManager m_pLobbyManager;

    private UISprite m_pSprite;
    private UISprite m_pSprite_LSkill;
    private UISprite m_pSprite_Skill;

    private UILabel m_pData;

    private bool m_bPressed = false;

    private bool m_bInitialize = false;

    private void Initialize()
    {
        m_pSprite = transform.Find("Main").GetComponent<UISprite>();
        m_pData = transform.Find("Label_Data").GetComponent<UILabel>();
        m_pSprite_LSkill = transform.Find("Sprite_LSkill").GetComponent<UISprite>();
        m_pSprite_Skill = transform.Find("Sprite_Skill").GetComponent<UISprite>();

        Transform pParent = transform.parent;

        // Climbs the hierarchy starting at the grandparent and stops at the first UI_LobbyManager
        // or at the root; in the second case m_pLobbyManager stays null.
        while (m_pLobbyManager == null)
        {
            pParent = pParent.parent;

            if (pParent == null)
            {
                break;
            }

            m_pLobbyManager = pParent.GetComponent<UI_LobbyManager>();
        }

        m_bInitialize = true;
    }

    public void SetRobo(_TInventoryRobot tRobotInfo, int iLevel, int iSkillLevel, bool bUpgradeBase)
    {
        if (m_bInitialize == false)
        {
            Initialize();
        }

        m_pRobotData = tRobotInfo;

        // The base card always shows the real icon; each skill sprite uses its _01 variant when
        // the value is below 1 and its _02 variant otherwise.
        if (bUpgradeBase)
        {
            RUtil.SetRobotIcon(tRobotInfo.m_iRobotIndex, m_pSprite);

            if (tRobotInfo.GetRobotInfo().m_iLeaderSkill < 1)
            {
                m_pSprite_LSkill.spriteName = "Icon_lskill_01";
            }
            else
            {
                m_pSprite_LSkill.spriteName = "Icon_lskill_02";
            }

            if (tRobotInfo.GetRobotInfo().m_iSkill < 1)
            {
                m_pSprite_Skill.spriteName = "Icon_skill_01";
            }
            else
            {
                m_pSprite_Skill.spriteName = "Icon_skill_02";
            }
        }
        else
        {
            // Book state 0 hides the robot, 1 shows it half transparent, and any other value shows
            // it fully opaque.
            int iIconOpenState = GameManager.Instance.m_pRobotBookManager.GetRobotBookOpenState(tRobotInfo.GetRobotInfo().m_iOtherIndex);

            if (iIconOpenState != 0)
            {
                RUtil.SetRobotIcon(tRobotInfo.m_iRobotIndex, m_pSprite);

                if (iIconOpenState == 1)
                {
                    //반투명
                    m_pSprite.alpha = 0.5f;
                }
                else
                {
                    //불투명
                    m_pSprite.alpha = 1.0f;
                }

                if (tRobotInfo.GetRobotInfo().m_iLeaderSkill < 1)
                {
                    m_pSprite_LSkill.spriteName = "Icon_lskill_01";
                }
                else
                {
                    m_pSprite_LSkill.spriteName = "Icon_lskill_02";
                }

                if (tRobotInfo.GetRobotInfo().m_iSkill < 1)
                {
                    m_pSprite_Skill.spriteName = "Icon_skill_01";
                }
                else
                {
                    m_pSprite_Skill.spriteName = "Icon_skill_02";
                }
            }
            else
            {
                // The stored data is swapped for a placeholder robot, so a long press shows that
                // placeholder instead of the hidden robot.
                m_pRobotData = new _TInventoryRobot(true, -1);
                m_pRobotData.m_iEXP = 0;
                m_pRobotData.m_iLevel = 1;

                RUtil.SetRobotIcon(9999, m_pSprite);

                m_pSprite_LSkill.spriteName = "Icon_lskill_01";
                m_pSprite_Skill.spriteName = "Icon_skill_01";
            }
        }

        // The label lines are level, skill level, HP, attack and heal, taken from the arguments
        // and tRobotInfo rather than from m_pRobotData.
        StringBuilder sb = new StringBuilder();

        sb.Append(iLevel);
        sb.AppendLine();
        sb.Append(iSkillLevel);
        sb.AppendLine();
        sb.Append(tRobotInfo.GetLevelHP(true));
        sb.AppendLine();
        sb.Append(tRobotInfo.GetLevelAtk(true));
        sb.AppendLine();
        sb.Append(tRobotInfo.GetLevelHeal(true));

        m_pData.text = sb.ToString();
    }

    //
    // 버튼 - 터치여부
    //
    public override void OnChildPress(string ObjectName, bool bPressed)
    {
        m_bPressed = bPressed;

        if (ObjectName == "Main")
        {
            if (m_bPressed == true)
            {
                StartCoroutine(PressCheck());
            }
        }
    }

    /// <summary>
    /// Waits up to 0.6 s and cancels if the press is released; a portrait showing box_k01 never
    /// opens the info view.
    /// </summary>
    private IEnumerator PressCheck()
    {
        float fDt = 0.0f;
        float fEt = 0.6f;

        if (m_bPressed == true)
        {
            while (fDt < fEt)
            {
                yield return new WaitForEndOfFrame();
                fDt += Time.deltaTime;

                if (m_bPressed == false)
                {
                    break;
                }
            }

            if(m_bPressed == true)
            {
                if (m_pSprite.spriteName != "box_k01")
                {
                    m_pLobbyManager.ShowRoboInfo(m_pRobotData, true);
                }
            }
        }
    }
}

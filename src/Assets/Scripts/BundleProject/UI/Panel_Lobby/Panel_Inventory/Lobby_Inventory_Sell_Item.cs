/*
 * Shows one robot icon in the sell window, finding its sprite and label children lazily. SetRobot
 * sets the icon and builds a list of info entries: level text, plus value and parts sprites. If
 * more than the level alone is present, it starts _Switch_Info, which fades each entry out over
 * about a second and then moves to the next in an endless cycle. SwitchLabelInit stops that
 * coroutine by name and clears its flags; SetRobot and Show(false) call it so a reused slot stops
 * the old cycle first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Inventory_Sell_Item : MonoBehaviour
{
    Transform m_pTransform_Base;
    Transform m_pTransform_Parts_Base;

    private UISprite m_pSprite_Monster;
    private UISprite[] m_pSprite_Parts = new UISprite[3];
    private UILabel m_pLabel_Plus;

    private _TInventoryRobot m_tInventoryRobot;
    private bool m_bInit = false;

    #region ICONINFOSWITCH
    /// <summary>
    /// m_bSwitchLabel keeps the cycle loop running; m_bSwitchLabelProceed is true while a cycle is
    /// inside its loop, and a new cycle waits for it to fall back to false.
    /// </summary>
    private bool m_bSwitchLabel = false;
    private bool m_bSwitchLabelProceed = false;
    private List<_TRobotIconInfo> m_listIconInfo = new List<_TRobotIconInfo>();

    /// <summary>
    /// Color code passed to GetLevelText; SetMaxLevelText replaces it, and its default argument
    /// differs from this initial value.
    /// </summary>
    private string m_strMaxLevelTextColor = "[0000FF]";

    #endregion

    private void Initialize()
    {
        if (m_bInit == true)
        {
            return;
        }

        m_bInit = true;

        m_pTransform_Base = transform.Find("Base");
        m_pTransform_Parts_Base = m_pTransform_Base.Find("Parts_Base");

        for( int i = 0; i < 3; ++i)
        {
            // Parts sprites 0, 1 and 2 are used by SetRobot for HP, Atk and Heal parts.
            m_pSprite_Parts[i] = m_pTransform_Parts_Base.Find(string.Format("Sprite_Parts_{0}", i)).GetComponent<UISprite>();
        }

        m_pSprite_Monster = m_pTransform_Base.Find("Sprite_Monster").GetComponent<UISprite>();
        m_pLabel_Plus = m_pTransform_Base.Find("Label_Plus").GetComponent<UILabel>();
    }

    public void Show(bool bShow)
    {
        Initialize();
        m_pTransform_Base.gameObject.SetActive(bShow);
        if (false == bShow)
        {
            SwitchLabelInit();
        }
    }

    public void SwitchLabelInit()
    {
        // Stopping by name works because SetRobot starts _Switch_Info with the string overload of
        // StartCoroutine.
        StopCoroutine("_Switch_Info");
        m_bSwitchLabel = false;
        m_bSwitchLabelProceed = false;
    }

    public void SetCollision(string strObjName)
    {
        Initialize();
        // Each call adds a fresh collider and OnClick_Child to the sprite; renaming the sprite
        // object makes its clicks report strObjName.
        BoxCollider mCollider = m_pSprite_Monster.gameObject.AddComponent<BoxCollider>();
        OnClick_Child mClick = m_pSprite_Monster.gameObject.AddComponent<OnClick_Child>();

        // A 110x110 trigger box centred on the icon.
        mCollider.size = new Vector3(110, 110, 1);
        mCollider.center = Vector3.zero;
        mCollider.isTrigger = true;


        m_pSprite_Monster.name = strObjName;
    }

    public void SetIconAlpha(float fAlpha)
    {
        Initialize();
        m_pSprite_Monster.alpha = fAlpha;
    }

    public void SetMaxLevelText(string strColorCode = "[FFA500]")
    {
        m_strMaxLevelTextColor = strColorCode;
    }

    public void SetRobot(_TInventoryRobot tInvenRobot, bool bShowLevel = true)
    {
        Initialize();
        SwitchLabelInit();
        m_pLabel_Plus.text = string.Empty;
        m_pLabel_Plus.alpha = 1.0f;
        // Parts sprites start invisible and the label opaque; only the cycle changes their alpha
        // after this.
        for (int i = 0; i < 3; i++)
        {
            m_pSprite_Parts[i].alpha = 0.0f;
        }
        m_bSwitchLabel = false;
        m_tInventoryRobot = tInvenRobot;
        GameManager.Instance.m_pABManager.SetRobotIcon(m_tInventoryRobot.GetRobotInfo().m_iIndex, m_pSprite_Monster);

        m_listIconInfo = new List<_TRobotIconInfo>();
        m_bSwitchLabel = false;

        _TRobotIconInfo tInfo;

        // Level 정보 추가.
        tInfo = new _TRobotIconInfo();
        if (bShowLevel)
        {
            // Type 1 entries are text shown on the shared m_pLabel_Plus; type 2 entries are a
            // group of sprites faded together.
            tInfo.m_iType = 1;
            tInfo.m_strInfo = m_tInventoryRobot.GetLevelText(m_strMaxLevelTextColor);
            tInfo.m_listInfoWidget = new List<UIWidget>();
            tInfo.m_listInfoWidget.Add(m_pLabel_Plus);
            m_listIconInfo.Add(tInfo);

            m_pLabel_Plus.text = tInfo.m_strInfo;
        }

        // Plus수치 정보 추가.
        if (m_tInventoryRobot.GetAllPlus() > 0 )
        {
            tInfo = new _TRobotIconInfo();
            tInfo.m_iType = 1;
            // Shows "+N" in orange, then switches back to white.
            tInfo.m_strInfo = "[FFA500]+" + m_tInventoryRobot.GetAllPlus().ToString() + "[FFFFFF]";
            tInfo.m_listInfoWidget = new List<UIWidget>();
            tInfo.m_listInfoWidget.Add(m_pLabel_Plus);
            m_listIconInfo.Add(tInfo);

            // Without a level entry, the plus text is shown on the label right away.
            if (false == bShowLevel)
            {
                m_pLabel_Plus.text = tInfo.m_strInfo;
            }
        }

        if (m_tInventoryRobot.GetAllParts() > 0)
        {
            tInfo = new _TRobotIconInfo();
            tInfo.m_iType = 2;
            tInfo.m_listInfoWidget = new List<UIWidget>();
            // Only parts with a positive value join the sprite group.
            if (m_tInventoryRobot.GetPartsHP() > 0)
            {
                tInfo.m_listInfoWidget.Add(m_pSprite_Parts[0]);
            }
            if (m_tInventoryRobot.GetPartsAtk() > 0)
            {
                tInfo.m_listInfoWidget.Add(m_pSprite_Parts[1]);
            }
            if (m_tInventoryRobot.GetPartsHeal() > 0)
            {
                tInfo.m_listInfoWidget.Add(m_pSprite_Parts[2]);
            }
            m_listIconInfo.Add(tInfo);
        }

        // With the level shown and no plus or parts, the list holds one entry, so the text stays
        // fixed and no cycle starts.
        if (bShowLevel && m_listIconInfo.Count == 1) // 추가 정보가 하나도 없으면
        {
            // 레벨 정보가 있으면 처리..
            if (m_listIconInfo[0].m_iType == 1)
            {
                ((UILabel)m_listIconInfo[0].m_listInfoWidget[0]).text = m_listIconInfo[0].m_strInfo;
            }

            m_listIconInfo[0].m_listInfoWidget[0].alpha = 1.0f;
            return;
        }

        // Otherwise the cycle starts; with zero entries its loop never runs and it ends at once.
        StartCoroutine( "_Switch_Info", m_listIconInfo );
    }

    private IEnumerator _Switch_Info( List<_TRobotIconInfo> listIconInfo  )
    {
        // Waits for a previous cycle still inside its loop to finish before this one takes over.
        while (m_bSwitchLabelProceed)
        {
            yield return new WaitForEndOfFrame();
        }

        m_bSwitchLabel = true;
        float fDt = 0.0f;
        float fEt = 1.0f;
        int iSelectedInfo = 0;

        while( m_bSwitchLabel && listIconInfo.Count > 0 )
        {
            m_bSwitchLabelProceed = true;
            // Alpha is 1 minus an eased value of the elapsed time fDt over the one-second period
            // fEt.
            float fPer = 1.0f - RUtil.CircularEaseIn(fDt, fEt, 0, 1);

            foreach (UIWidget widget in listIconInfo[iSelectedInfo].m_listInfoWidget)
            {
                widget.alpha = fPer;
            }

            // Past fEt the entry is hidden, the timer resets and the index advances with
            // wraparound; with three entries the order is 0, 1, 2, 0, ...
            if( fDt > fEt )
            {
                foreach (UIWidget widget in listIconInfo[iSelectedInfo].m_listInfoWidget)
                {
                    widget.alpha = 0.0f;
                }

                fDt = 0.0f;

                ++iSelectedInfo;
                if (iSelectedInfo >= listIconInfo.Count)
                    iSelectedInfo = 0;

                // Type 1 entries share one label, so its text is swapped before the next entry
                // starts fading.
                if (listIconInfo[iSelectedInfo].m_iType == 1)
                {
                    foreach (UIWidget widget in listIconInfo[iSelectedInfo].m_listInfoWidget)
                    {
                        ((UILabel)widget).text = listIconInfo[iSelectedInfo].m_strInfo;
                    }
                }
            }
            yield return new WaitForEndOfFrame();
            // Time is added after the yield, so each frame's delta counts toward the fade.
            fDt += Time.deltaTime;
        }

        m_bSwitchLabelProceed = false;
    }

}

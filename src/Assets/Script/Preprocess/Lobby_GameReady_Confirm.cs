/*
 * A dialog that slides in to explain why the selected party cannot start, with a button that leads
 * to a fix. OpenConfirm fills the labels for the given EGoCheckError and slides the panel to the
 * origin. Any click slides it back to the position captured in Initialize. When the click is on
 * Sprite_Move, it first sends the player to the operator selection lobby or triggers the lobby
 * manager's 210002 context action. SetWndMove stores the move settings in fields that StartMove
 * then reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lobby_GameReady_Confirm : OnClick_Parent
{

    UISprite m_pSprite_Back;
    UISprite m_pSprite_Move;
    UISprite m_pSprite_Cancel;
    UILabel m_pLabel_Move;
    UILabel m_pLabel_Cancel;
    UILabel m_pLabel_Title;
    UILabel m_pLabel_Context;
    UILabel m_pLabel_Cause;
    /// <summary>
    /// Resting position, captured on the first Initialize; CloseConfirm and HideConfirm return the
    /// panel here.
    /// </summary>
    Vector3 m_vOriginalPos;
    EGoCheckError m_eGoCheckError;

    bool m_bIsInit = false;
    UI_LobbyManager m_pLobbyManager = null;

    void Initialize()
    {
        if (m_bIsInit)
            return;
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
        m_pSprite_Back = transform.Find("Sprite_Back").GetComponent<UISprite>();
        m_pSprite_Move = transform.Find("Sprite_Move").GetComponent<UISprite>();
        m_pSprite_Cancel = transform.Find("Sprite_Cancel").GetComponent<UISprite>();

        m_pLabel_Move= transform.Find("Label_Move").GetComponent<UILabel>();
        m_pLabel_Cancel = transform.Find("Label_Cancel").GetComponent<UILabel>();
        m_pLabel_Title= transform.Find("Label_Title").GetComponent<UILabel>();
        m_pLabel_Context= transform.Find("Label_Context").GetComponent<UILabel>();
        m_pLabel_Cause = transform.Find("Label_Cause").GetComponent<UILabel>();

        m_vOriginalPos = transform.localPosition;

        m_bIsInit = true;
    }

    public void OpenConfirm(EGoCheckError eGoCheckError)
    {
        Initialize();
        m_eGoCheckError = eGoCheckError;
        // Only OVER_COST and LOW_RANK_OPERATOR fill the labels; any other code keeps the previous
        // texts but still slides the panel in.
        switch (eGoCheckError)
        {
            case EGoCheckError.OVER_COST:
                SetTextForOverCost();
                break;
            case EGoCheckError.LOW_RANK_OPERATOR:
                SetTextForLowRankOperator();
                break;
        }        
        SetWndMove(transform, Vector3.zero, 0.1f);
    }
    void CloseConfirm()
    {
        Initialize();
        SetWndMove(transform, m_vOriginalPos, 0.1f);
    }
    /// <summary>
    /// Jumps back immediately, unlike CloseConfirm, which slides.
    /// </summary>
    public void HideConfirm()
    {
        Initialize();
        transform.localPosition = m_vOriginalPos;
    }

    void SetTextForOverCost()
    {
        Initialize();
        m_pLabel_Move.text = StringManager.GetGameString(2010, -1);
        m_pLabel_Title.text = StringManager.GetGameString(2011, -1);
        m_pLabel_Context.text = StringManager.GetGameString(2012, -1);
        // Shows how far the party is over the limit; for example, a total cost of 52 against a
        // maximum of 50 formats 2.
        m_pLabel_Cause.text = String.Format(StringManager.GetGameString(2013, -1), InfoMyChar.GetTotalUsingCost() - InfoMyChar.GetMaxCost());
    }

    void SetTextForLowRankOperator()
    {
        Initialize();
        // Both names are string ids offset from 811505: one from the ship skill group's
        // m_iRequireCaptinLevel and one from the operator rank.
        string currentSkillName = StringManager.GetGameString(811505 + Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship).m_iRequireCaptinLevel, -1);
        string recommandSkillName = StringManager.GetGameString(811505 + InfoMyChar.GetOperatorRank(), -1);
        m_pLabel_Move.text = StringManager.GetGameString(2014, -1);
        m_pLabel_Title.text = StringManager.GetGameString(2015, -1);
        m_pLabel_Context.text = StringManager.GetGameString(2016, -1);
        m_pLabel_Cause.text = String.Format(StringManager.GetGameString(2017, -1), currentSkillName, recommandSkillName);
    }

    /// <summary>
    /// Every click closes the dialog; only Sprite_Move also acts, based on the error stored by
    /// OpenConfirm.
    /// </summary>
    public override void OnChildClick(string ObjectName)
    {
        Initialize();
        if (ObjectName == "Sprite_Move")
        {
            switch (m_eGoCheckError)
            {
                case EGoCheckError.LOW_RANK_OPERATOR:
                    UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Operator_Select);
                    break;
                case EGoCheckError.OVER_COST:
                    m_pLobbyManager.OnContextClick(210002);
                    break;
            }

        }
        CloseConfirm();
    }

    /// <summary>
    /// Stores the move and starts StartMove. By default the z value is copied from the target's
    /// current position, so only x and y change.
    /// </summary>
    void SetWndMove(Transform target, Vector3 vMoveTo, float fElapseTime, bool bIsZValueSyc = true)
    {
        m_bIsDone = true;

        m_vMoveTo = vMoveTo;
        m_fElapseTime = fElapseTime;
        m_transformTarget = target;
        if (bIsZValueSyc)
        {
            Vector3 vMoveToTemp = m_vMoveTo;
            vMoveToTemp.z = m_transformTarget.localPosition.z;
            m_vMoveTo = vMoveToTemp;
        }
        m_bIsStop = false;
        StartCoroutine(StartMove());

    }

    bool m_bIsDone = true;
    bool m_bIsStop = false;
    Vector3 m_vMoveTo;
    Vector3 m_vMoveFrom;
    float m_fElapseTime = 0;
    float m_fDt = 0;
    Transform m_transformTarget;

    /// <summary>
    /// Moves along the line from the start position, scaled by sin(π/2 · t / duration), so motion
    /// starts fast and slows at the end. The target is snapped to m_vMoveTo at the end unless
    /// m_bIsStop was set.
    /// </summary>
    IEnumerator StartMove()
    {
        m_fDt = 0;
        m_vMoveFrom = m_transformTarget.localPosition;
        float fDistance = Vector3.Distance(m_vMoveFrom, m_vMoveTo);
        Vector3 vDir = Vector3.Normalize(m_vMoveTo - m_vMoveFrom);

        m_bIsDone = false;
        while (!m_bIsStop)
        {
            // At half the duration, sin(π/4) ≈ 0.71, so about 71% of the distance is covered.
            float fSin = Mathf.Sin((float)Math.PI / 2 * m_fDt / m_fElapseTime);
            Vector3 vNowMovePosition = m_vMoveFrom + (vDir * fDistance * fSin);
            m_transformTarget.localPosition = vNowMovePosition;
            m_fDt += Time.deltaTime;
            if (m_fDt >= m_fElapseTime)
                break;
            yield return new WaitForEndOfFrame();
        }
        if (!m_bIsStop)
            m_transformTarget.localPosition = m_vMoveTo;
        m_bIsDone = true;
    }
}

/*
 * Plays the power-gather burst: once the Effect_Buff_Power_Gather atlas loads, it steps through
 * effect_pu01 to effect_pu08 for 0.4 s with the inherited alpha fade-in running in parallel. It
 * then sets alpha to zero, waits 0.4 s and clears m_bIsShow.
 */
using UnityEngine;
using System.Collections;

public class Ingame_Effect_Buff_PowerUp : Ingame_Effect_Buff_Base
{
    public Ingame_Effect_Buff_PowerUp()
        : base()
    {
    }

    public override IEnumerator _Show()
    {
        m_iFirstFrameNum = 1;
        m_iLastFrameNum = 8;
        m_iFrameSize = 8;
        m_iRepeat = 1;

        UIAtlas pAtlas = null;

        while (!GameManager.Instance.m_pABManager.GetAtlas("ingame_images", "Effect_Buff_Power_Gather", out pAtlas))
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pSprite_Effect_Buff.atlas = pAtlas;
        m_strFrameSprite = "effect_pu{0:00}";
        // The {0:00} format pads to two digits, so frame 1 becomes effect_pu01.
        m_pSprite_Effect_Buff.spriteName = string.Format(m_strFrameSprite, m_iFirstFrameNum);
        m_pSprite_Effect_Buff.MakePixelPerfect();

        m_pSprite_Effect_Buff.transform.localScale *= 1.0f;

        float fDt = 0.0f;
        float fFrameDt = 0.0f;
        int iFrameCount = m_iFirstFrameNum;

        m_fRotationTime = 0.4f;
        StartCoroutine(_Alpha_In());

        while (fDt < m_fRotationTime * m_iRepeat)
        {
            m_pSprite_Effect_Buff.spriteName = string.Format(m_strFrameSprite, iFrameCount);
            m_pSprite_Effect_Buff.MakePixelPerfect();

            m_pSprite_Effect_Buff.transform.localScale *= 1.0f;

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
            fFrameDt += Time.deltaTime;

            // Each sprite needs more than 0.4/8 = 0.05 s. Only one step happens per frame and
            // leftover time is dropped, so at low frame rates fewer than all eight sprites appear
            // before the 0.4 s loop ends.
            if (fFrameDt > m_fRotationTime / (float)m_iFrameSize)
            {
                iFrameCount++;

                if (iFrameCount > m_iLastFrameNum)
                {
                    iFrameCount = m_iFirstFrameNum;
                }

                fFrameDt = 0.0f;
            }
        }


        m_pSprite_Effect_Buff.alpha = 0f;

        yield return StartCoroutine(RUtil._WaitForSecound(0.4f));
        m_bIsShow = false;
    }
}

/*
 * Plays a one-second shield pop-in once the Effect_Buff_Defence atlas is available. It shows
 * effect_shield03 and grows it from zero to its original scale with a quintic ease-out, while
 * sliding the object from x=40 to x=20. _FadeIn starts on the first frame and _FadeOut once 0.6 s
 * have passed, so alpha rises over 0.3 s and falls over 0.6 s, ending about 1.2 s in. m_bIsShow is
 * cleared only after a further 0.6 s pause.
 */
using UnityEngine;
using System.Collections;

public class Ingame_Effect_Buff_Defence : Ingame_Effect_Buff_Base
{
    public Ingame_Effect_Buff_Defence()
        : base()
    {
    }

    public override IEnumerator _Show()
    {
        UIAtlas pAtlas = null;

        // Polls every 0.01 s until GetAtlas reports success; there is no time limit, so the effect
        // waits for as long as the atlas is unavailable.
        while (!GameManager.Instance.m_pABManager.GetAtlas("ingame_images", "Effect_Buff_Defence", out pAtlas))
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pSprite_Effect_Buff.atlas = pAtlas;
        m_strFrameSprite = "effect_pu{0:00}";
        m_pSprite_Effect_Buff.spriteName = "effect_shield03";
        m_pSprite_Effect_Buff.MakePixelPerfect();

        // The scale read here is the target: the loop multiplies it by the eased factor and
        // restores it exactly afterwards.
        Vector3 vTempScale = m_pSprite_Effect_Buff.transform.localScale;
        float fDt = 0.0f;
        float fEt = 1.0f;

        bool bFadeIn = false;
        bool bFadeOut = false;

        GameManager.Instance.m_pSoundManager.Play("Effect_Shield");

        while (fDt < fEt)
        {
            float fPer = QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);

            m_pSprite_Effect_Buff.transform.localScale = vTempScale * fPer;
            transform.localPosition = new Vector3(20.0f + 20.0f * (1.0f - (fDt / fEt)), 0.0f, 0.0f);

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;

            if (bFadeIn == false)
            {
                bFadeIn = true;
                StartCoroutine(_FadeIn());
            }

            // The 0.3 s fade-in has finished before this point, so the two fades never write alpha
            // in the same frame.
            if (bFadeOut == false && fDt > 0.6f)
            {
                bFadeOut = true;
                StartCoroutine(_FadeOut());
            }
        }

        m_pSprite_Effect_Buff.transform.localScale = vTempScale;
        transform.localPosition = new Vector3(20.0f, 0.0f, 0.0f);

        yield return StartCoroutine(RUtil._WaitForSecound(0.6f));

        m_bIsShow = false;
    }

    IEnumerator _FadeIn()
    {
        float fDt = 0.0f;
        float fEt = 0.3f;

        while (fDt < fEt)
        {
            m_pSprite_Effect_Buff.alpha = fDt / fEt;

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        m_pSprite_Effect_Buff.alpha = 1.0f;
    }

    IEnumerator _FadeOut()
    {
        float fDt = 0.0f;
        float fEt = 0.6f;

        while (fDt < fEt)
        {
            m_pSprite_Effect_Buff.alpha = 1.0f - (fDt / fEt);

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        m_pSprite_Effect_Buff.alpha = 0.0f;
    }

    public float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime/=fEndTime;
        return EndValue* fNowTime * fNowTime * fNowTime * fNowTime * fNowTime+ StartValue;
    }


    /// <summary>
    /// Normalises time to 0..1, shifts it to -1..0 and returns EndValue*(t^5+1)+StartValue, which
    /// rises fast and then flattens; at half time t=-0.5 gives 1-0.03125=0.96875.
    /// </summary>
    public float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime/=fEndTime;
        fNowTime--;
        
        return EndValue * ((fNowTime) * fNowTime * fNowTime * fNowTime * fNowTime + 1) + StartValue;
    }
}

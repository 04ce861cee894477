/*
 * Drives a four-digit countdown display of seconds and hundredths. Each SetTime call rewrites the
 * digit sprites and, depending on the value, starts coroutines: _ShowBox fades the digits and dot
 * in and then starts _BlinkDot, _Bounce pulses the scale once the time is 3 s or less, and _Blink
 * flashes the digits at zero. _Blink then clears m_bIsShow, which also ends _BlinkDot. m_bIsBounce
 * and m_bIsBlink are never reset, so the bounce and the final blink happen once per component.
 */
using UnityEngine;
using System.Collections;

public class Ingame_CTW_Timmer : MonoBehaviour
{
    Transform m_pTransformBase;
    UISprite m_pSprite_Back;
    UISprite[] m_pSprite_DigitalNum = new UISprite[4];
    UISprite m_pSprite_Dot;

    bool m_bIsInit = false;

    bool m_bIsShow = false;

    string m_strFormat = "Digit_{0}/Sprite_Front";
    string m_strFormat2 = "time_font_{0}";

    bool m_bIsBlink=false;
    bool m_bIsBounce=false;
    bool m_bStopBounce = false;

    float m_fTime = 0.0f;
    int m_iSec = 0;
    float m_fMilSec = 0.0f;

    void Initialize()
    {
        if (m_bIsInit)
        {
            return;
        }

        m_bIsInit = true;

        m_pTransformBase = transform.Find("Base");

        for (int i = 0; i < 4; i++)
        {
            m_pSprite_DigitalNum[i] = m_pTransformBase.Find(string.Format(m_strFormat, i + 1)).GetComponent<UISprite>();
            // Digits start invisible until _ShowBox fades them in.
            m_pSprite_DigitalNum[i].alpha = 0f;
        }

        m_pSprite_Dot = m_pTransformBase.Find("Sprite_Dot").GetComponent<UISprite>();
        m_pSprite_Dot.alpha = 0f;
    }

    public bool GetIsShow()
    {
        return m_bIsShow;
    }

    public void SetTime(float fTime)
    {
        Initialize();

        m_fTime = fTime;
        // Example: 12.345 gives m_iSec 12 and m_fMilSec about 0.345, so the sprites become
        // time_font_1, time_font_2, time_font_3 and time_font_4; the fraction is truncated, not
        // rounded. Seconds of 100 or more put a value above 9 into the first digit name.
        m_iSec = Mathf.FloorToInt(m_fTime);
        m_fMilSec = m_fTime - m_iSec;

        m_pSprite_DigitalNum[0].spriteName = string.Format(m_strFormat2,(m_iSec/10).ToString());
        m_pSprite_DigitalNum[1].spriteName = string.Format(m_strFormat2, (m_iSec % 10).ToString());

        int iNum1 = Mathf.FloorToInt(m_fMilSec * 100f);

        m_pSprite_DigitalNum[2].spriteName = string.Format(m_strFormat2, (iNum1 / 10).ToString());
        m_pSprite_DigitalNum[3].spriteName = string.Format(m_strFormat2, (iNum1 % 10).ToString());

        for (int i = 0; i < 4; i++)
        {
            m_pSprite_DigitalNum[i].MakePixelPerfect();
        }

        // m_bIsShow turns true only after _ShowBox's 0.5 s fade and 0.5 s pause, so each SetTime
        // in that window starts another _ShowBox. Once _Blink clears the flag, a later call shows
        // the box again.
        if (!m_bIsShow)
        {
            StartCoroutine(_ShowBox());
        }

        if (fTime <= 3.0f && !m_bIsBounce)
        {
            m_bIsBounce = true;
            StartCoroutine(_Bounce());
        }

        // Blink starts only when the value passed is exactly zero; SetTime(0.001f), for instance,
        // neither triggers it nor stops the bounce.
        if (fTime == 0 && !m_bIsBlink)
        {
            m_bStopBounce = true;
            m_bIsBlink = true;
            StartCoroutine(_Blink());
        }
    }

    IEnumerator _ShowBox()
    {
        float fDt = 0.0f;
        float fEt = 0.5f;

        m_pTransformBase.gameObject.SetActive(true);

        while (fDt < fEt)
        {
            float fPer = RUtil.QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);

            for (int i = 0; i < 4; i++)
            {
                m_pSprite_DigitalNum[i].alpha = fPer;
            }

            m_pSprite_Dot.alpha = fPer;

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        for (int i = 0; i < 4; i++)
        {
            m_pSprite_DigitalNum[i].alpha = 1f;
        }

        m_pSprite_Dot.alpha = 1f;

        yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

        m_bIsShow = true;
        StartCoroutine(_BlinkDot());
    }

    IEnumerator _Blink()
    {
        float fDt = 0.0f;
        float fEt = 2.0f;

        while (fDt < fEt)
        {
            // Alpha is 1 minus |sin|, so the digits vanish at each sine peak and return to full
            // between peaks during the 2 s.
            float fPer = (1.0f - Mathf.Abs(Mathf.Sin(15.707964f * (fDt / fEt))));

            for (int i = 0; i < 4; i++)
            {
                m_pSprite_DigitalNum[i].alpha = fPer;
            }

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        for (int i = 0; i < 4; i++)
        {
            m_pSprite_DigitalNum[i].alpha = 1f;
        }

        yield return StartCoroutine(RUtil._WaitForSecound(0.1f));

        m_bIsShow = false; 
    }

    IEnumerator _BlinkDot()
    {
        float fDt = 0.0f;
        float fEt = 1.0f;

        while (m_bIsShow)
        {
            // The dot dims to 0 in the middle of each 1 s cycle; subtracting fEt keeps the
            // overshoot, so the cycle does not drift.
            float fPer = (1.0f - Mathf.Abs(Mathf.Sin(Mathf.PI * (fDt / fEt))));
            m_pSprite_Dot.alpha = fPer;

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;

            if (fDt > fEt)
            {
                fDt -= fEt;
            }
        }

        m_pSprite_Dot.alpha = 1f;
    }

    IEnumerator _Bounce()
    {
        float fDt = 0.0f;
        float fEt = 1.0f;

        while (!m_bStopBounce)
        {
            // Scale swings between 1.0 and 1.05 as |sin| rises and falls.
            float fPer = Mathf.Abs(Mathf.Sin(18.849556f * (fDt / fEt))*0.05f);

            m_pTransformBase.localScale = Vector3.one * (1.0f+fPer);

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        m_pTransformBase.localScale = Vector3.one;
    }
}

/*
 * Plays the flight of a strong core. The sprite pops in at its start point, spins, then arcs to a
 * fixed target, and on arrival adds its fuel through the HUD order before destroying itself.
 * SetIsEnhanced can be called first to choose the "_E" sprites. SetStrongCore then sets the sprite
 * and start point and launches the sequence. Each phase of _SetStrongCore reuses m_fDt and m_fEt
 * for its timing.
 */
using UnityEngine;
using System.Collections;

//강화 유리관 코어 쏠때 이미지
public class StrongBallScript : MonoBehaviour {

    private UISprite        m_pSprite       = null;

    private int             m_iFuel;

    private Vector3         m_vMoveFrom;
    /// <summary>
    /// Fixed destination in the parent's local space; every core flies here.
    /// </summary>
    private Vector3         m_vMoveTo       = new Vector3(300, 590, -1);
    private float           m_fDt           = 0.0f;
    private float           m_fEt           = 1.0f;

    private bool            m_bIsInit       = false;
    private bool            m_bIsEnhanced   = false;//강화된 버블인가?

    private Ingame_Manager  m_pIngameManager;

    private void Initialize()
    {
        if (m_bIsInit) {
            return;
        }
        m_pSprite   = transform.Find("Background").GetComponent<UISprite>();
        RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
        // Uses a different preloaded atlas from the board balls.
        m_pSprite.atlas = m_pIngameManager.GetPreLoadAtlas("InGame_Image01");
        m_bIsInit   = true;
    }

    public void SetIsEnhanced( bool bIsEnhance)
    {
        Initialize();
        m_bIsEnhanced   = bIsEnhance;
    }

    //강화 코어 쏠때 긁었다 스프라이트 변경
    public void SetStrongCore(EBubble eBubble, Vector3 vMoveFrom, int iFuel)
    {
        Initialize();
        transform.localPosition = vMoveFrom;

        m_vMoveFrom = vMoveFrom;
        m_iFuel     = iFuel;

        // Disturb has no case, so it keeps the sprite name already on the sprite.
        switch (eBubble) {
            case EBubble.eBubble_Blue:      m_pSprite.spriteName = "Ball_Blue6"; break;
            case EBubble.eBubble_Green:     m_pSprite.spriteName = "Ball_Green6"; break;
            case EBubble.eBubble_Heal:      m_pSprite.spriteName = "Ball_Heal6"; break;
            case EBubble.eBubble_Red:       m_pSprite.spriteName = "Ball_Red6"; break;
            case EBubble.eBubble_Violet:    m_pSprite.spriteName = "Ball_Violet6"; break;
            case EBubble.eBubble_Yellow:    m_pSprite.spriteName = "Ball_Yellow6"; break;
            case EBubble.eBubble_Joker:     m_pSprite.spriteName = "Ball_Joker6"; break;
        }

        // Enhanced cores get "_E" once, except Joker.
        if (m_bIsEnhanced && !m_pSprite.spriteName.Contains("_E") && eBubble != EBubble.eBubble_Joker) {
            m_pSprite.spriteName += "_E";
        }
        m_pSprite.MakePixelPerfect();

        StartCoroutine(_SetStrongCore());
    }

    /// <summary>
    /// Runs three phases: a 0.15 s pop from scale 0.01 up to 3 while fading in, a 0.05 s shrink
    /// back to 1, then a 1 s flight. The spin started first turns the object at 720° per second
    /// until it is destroyed.
    /// </summary>
    IEnumerator _SetStrongCore()
    {
        StartCoroutine(_RotateAnimation());//회전시작

        float   fPer    = 0.0f;

        //스케일 커지고
        m_pSprite.alpha         = 0.0f;
        transform.localScale    = Vector3.one * 0.01f;
        m_fDt                   = 0.0f;
        m_fEt                   = 0.15f;
        while (m_fDt < m_fEt) {
            fPer                    = m_fDt / m_fEt;
            // sin(90°·t) rises fast, then slows. At t 0.5 it is about 0.71, giving alpha 0.71 and
            // scale about 2.12.
            float   fAlphaVal       = Mathf.Sin( 90.0f * Mathf.Deg2Rad * fPer);
            m_pSprite.alpha         = fAlphaVal;
            transform.localScale    = Vector3.one * 3.0f * fAlphaVal;

            yield return new WaitForEndOfFrame();
            m_fDt                   += Time.deltaTime;
        }
        m_pSprite.alpha         = 1.0f;
        m_fDt                   = 0.0f;
        m_fEt                   = 0.05f;
        while (m_fDt < m_fEt) {
            fPer                    = m_fDt / m_fEt;
            // Adding 90° turns this into a cosine that runs from 1 to 0, so the scale eases from 3
            // back to 1.
            float   fAlphaVal       = Mathf.Sin(90.0f * Mathf.Deg2Rad * fPer + 90.0f * Mathf.Deg2Rad);
            transform.localScale    = Vector3.one * (1.0f + fAlphaVal * 2.0f);

            yield return new WaitForEndOfFrame();
            m_fDt                   += Time.deltaTime;
        }
        transform.localScale        = Vector3.one;

        //한호흡 멈추고 날라간다.
        m_fDt                   = 0.0f;
        m_fEt                   = 1.0f;

        Vector3 vDirection      = m_vMoveTo - m_vMoveFrom;
        float   fMaxAddScale    = 0.2f;
        // Random sideways bulge; the int overload of Random.Range gives -300 to 299.
        float   fMaxHeight      = Random.Range(-300, 300);
        fPer                    = 0.0f;
        GameManager.Instance.m_pSoundManager.Play("Effect_Core_Shot");
        while (m_fDt < m_fEt) {
            // Quintic ease-out, so the core moves fast at first and slows on arrival.
            fPer                    = QuinticEaseOut(m_fDt, m_fEt, 0.0f, 1.0f);
            // sin(180°·p) is 0 at both ends and peaks mid-flight, so the path bows along x only
            // and still ends exactly at m_vMoveTo.
            float   fXVal           = Mathf.Sin(180.0f * Mathf.Deg2Rad * fPer) * fMaxHeight;

            Vector3 vTemp           = m_vMoveFrom + vDirection * fPer;
            vTemp.x                 += fXVal;
            transform.localPosition = vTemp;

            float   fScalePer       = Mathf.Sin(180.0f * Mathf.Deg2Rad * fPer);
            Vector3 vTempScale      = Vector3.one;
            // In the first half, the scale grows from 1 to 1.2. From p 0.5 on it is 1.2·sin,
            // falling toward 0. Both formulas give 1.2 at the midpoint, so there is no jump.
            if (180.0f * Mathf.Deg2Rad * fPer < 90.0f * Mathf.Deg2Rad) {
                vTempScale          *= 1.0f + fMaxAddScale * fScalePer;
            } else {
                vTempScale          *= (1.0f + fMaxAddScale) * fScalePer;
            }
            transform.localScale    = vTempScale;

            // Ends the flight early by jumping time to its end once the scale drops below 0.05,
            // which happens when sin falls under about 0.042.
            if (transform.localScale.x < 0.05f) {
                m_fDt               = m_fEt;
            }
            yield return new WaitForEndOfFrame();
            m_fDt                   += Time.deltaTime;
        }

        // Fuel is credited only after the flight ends.
        m_pIngameManager.m_pHUDManager.m_pIngame_Order.ChargeFuel(m_iFuel, false);
        DestroyObject(gameObject);
    }

    IEnumerator _RotateAnimation()
    {
        while (true) {
            transform.Rotate(0.0f, 0.0f, 720.0f * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }

    public float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;
        return EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + StartValue;        
    }

    /// <summary>
    /// Returns StartValue + EndValue·((t−1)^5 + 1) with t = fNowTime/fEndTime. For example, t 0.5
    /// gives 1 − 0.03125 = 0.96875, so most of the distance is covered early.
    /// </summary>
    public float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime     /= fEndTime;
        fNowTime     -= 1.0f;
        return EndValue * (fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + 1) + StartValue;
    }
}

/*
 * Shows a floating combo label with its object name and any damage multipliers. Initialize
 * positions the label, writes the text and starts two coroutines: one flashes the text color, and
 * one pops the label in by shrinking it while it bobs. SetDestroy later enlarges the label while
 * counting its alpha down, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class Ingame_Combo : MonoBehaviour {
    
    private UILabel         m_pLabel                = null;
    
    private bool            m_bAnimate              = false;
    private bool            m_bAnimateDestroy       = false;
    private bool            m_bAnimateCreate        = false;

    private Color           m_AnimateColor          = new Color();
    
    private Ingame_Manager  m_pIngameManager;

    private int             iCount  = 0;

    public void Initialize(int iComboCount, Vector3 vPos, int iEnhanceCount = 0)
    {
        RUtil.GetIngameManager(transform.parent, out m_pIngameManager);

        m_pLabel                    = GetComponent<UILabel>();

        m_pLabel.transform.localPosition  = vPos;


        // The total multiplier is the combo-count multiplier times the color multiplier, both
        // taken from the HUD.
        float   fMulti = m_pIngameManager.m_pHUDManager.GetMultiComboDamage(iComboCount) * 
                m_pIngameManager.m_pHUDManager.GetMultiColorDamage();

        // Each enhanced ball adds 10%; for example, 3 gives *1.30.
        float    fMultiStrong = 1.0f + (0.1f * iEnhanceCount);
        // The text gets one line per multiplier above 1, with the strong multiplier first. For
        // example, the output is the name, then "*1.30", then "*1.50".
        if (fMulti > 1) {
            if (fMultiStrong > 1) {
                m_pLabel.text = string.Format("{0}\n*{1:0.00}\n*{2:0.00}", gameObject.name, fMultiStrong, fMulti);
            } else {
                m_pLabel.text = string.Format("{0}\n*{1:0.00}", gameObject.name, fMulti);
            }
        } else if (fMultiStrong > 1) {
            m_pLabel.text = string.Format("{0}\n*{1:0.00}", gameObject.name, fMultiStrong);
        } else {
            m_pLabel.text = gameObject.name;
        }

        StartCoroutine(AnimateColor());

        StartCoroutine(AnimateCreate());
    }

    IEnumerator AnimateColor()
    {
        if (!m_bAnimate) {
            m_bAnimate      = true;

            int             iP, iC;
            iP  = 0;
            iC  = 0;
            m_AnimateColor.a = 1.0f;
            // The flag is never cleared inside the loop, so the flashing only stops when the
            // object is destroyed.
            while (m_bAnimate) {
                yield return StartCoroutine(RUtil._WaitForSecound(0.02f));
                iP++;
                iC++;
                // iP runs from 1 to 14, and its lowest three bits set red, green and blue to 0 or
                // 1. For example, 6 gives (0,1,1), and 8 gives all zeros, so the text briefly
                // flashes black.
                if (iP >= 15) {
                    iP = 1;
                }

                m_AnimateColor.r    = iP % 2;
                m_AnimateColor.g    = (iP / 2) % 2;
                m_AnimateColor.b    = (iP / 4) % 2;

                m_pLabel.color      = m_AnimateColor;
            }
            m_bAnimate = false;
        }
    }

    //삭제
    public void SetDestroy(bool bIsLast = false)
    {
        StartCoroutine(AnimateDestroy(bIsLast));
    }

    /// <summary>
    /// Every 0.02 s the alpha count drops by 0.1, or by 0.05 for the last label, and the scale
    /// grows by 10%. The loop ends below 0.1, after about ten steps or nineteen. The alpha reaches
    /// the label only when AnimateColor next assigns the color.
    /// </summary>
    IEnumerator AnimateDestroy(bool bIsLast )
    {
        float    fSubValue = 0.1f;
        if (bIsLast) {
            fSubValue = 0.05f;
        }

        // The flag keeps a second SetDestroy from running the fade again, but each call still
        // destroys the object.
        if (!m_bAnimateDestroy) {
            m_bAnimateDestroy       = true;
            m_AnimateColor.a        = 1.0f;

            GameManager.Instance.m_pSoundManager.Play("Effect_Score_Jumping");

            while (m_bAnimateDestroy) {
                m_AnimateColor.a -= fSubValue;

                yield return StartCoroutine(RUtil._WaitForSecound(0.02f));

                m_pLabel.transform.localScale = m_pLabel.transform.localScale * 1.1f;

                if (m_AnimateColor.a < 0.1f) {
                    break;
                }
            }
        }
        m_bAnimateDestroy   = false;
        Destroy(gameObject);
    }

    /// <summary>
    /// Starts the label at twice its scale and 10 units low, then every 0.02 s moves it by fAdd and
    /// multiplies its scale by 0.9 until it is below the original. The positions run −5, 0, +5,
    /// +10, +15 (which flips fAdd), +10, +5, and at step seven 2·0.9^7 ≈ 0.96 ends the loop, 5
    /// above the start.
    /// </summary>
    IEnumerator AnimateCreate()
    {
        if (!m_bAnimateCreate) {
            Vector3     vCreate,            vPosBase;
            float       fBase,              fAdd;
            vCreate     = m_pLabel.transform.localScale;
            vPosBase    = m_pLabel.transform.localPosition;
            fBase       = vPosBase.y;
            fAdd        = 5.0f;

            vPosBase.y                    -= fAdd * 2.0f;
            m_pLabel.transform.localScale  = m_pLabel.transform.localScale * 2.0f;

            m_bAnimateCreate                    = true;
            while (m_bAnimateCreate) {
                vPosBase.y                      += fAdd;
                m_pLabel.transform.localPosition  = vPosBase;
                m_pLabel.transform.localScale     = m_pLabel.transform.localScale * 0.9f;
                yield return StartCoroutine(RUtil._WaitForSecound(0.02f));
                iCount++;
                if (m_pLabel.transform.localScale.x < vCreate.x) {
                    m_pLabel.transform.localScale = vCreate;
                    break;
                } else if((fAdd == 5.0f) && (vPosBase.y > fBase + 10)) {
                    fAdd    = -5.0f;
                }
            }
        }
        m_bAnimateCreate = false;
    }
}

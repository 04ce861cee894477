/*
 * Fades a sprite's alpha down and back up in a loop for as long as the blink flag stays set. The
 * sprite is fetched on the first SetBlink call.
 */
using UnityEngine;
using System.Collections;

public class Ingame_Order_Blick : MonoBehaviour
{
    private UISprite    m_pSplite;

    private bool        m_bIsBlink;
    private bool        m_bIsInit;

    private void Initialize()
    {
        if (m_bIsInit)
            return;

        m_pSplite       = GetComponent<UISprite>();
        m_bIsInit       = true;
    }

    public void SetBlink(bool bIsBlink)
    {
        Initialize();

        m_bIsBlink      = bIsBlink;
        StartCoroutine(OrderBlink());
    }

    private IEnumerator OrderBlink()
    {
        float fAlpha    = 1.0f;

        while (m_bIsBlink)
        {
            // Thirteen steps of 0.05 take alpha from 1.0 to about 0.35, and the second loop brings
            // it back to about 1.0. A false flag only ends the blinking after a full cycle.
            for (int i = 0; i < 13; ++i)
            {
                fAlpha  -= 0.05f;
                m_pSplite.alpha = fAlpha;
                yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
            }
            for (int i = 0; i < 13; ++i)
            {
                fAlpha  += 0.05f;
                m_pSplite.alpha = fAlpha;
                yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
            }
        }
    }
}

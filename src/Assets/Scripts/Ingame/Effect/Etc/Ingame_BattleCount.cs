/*
 * Shows the round banner: SetRound writes text such as battle 2/5 into the Round label. It then
 * either slides that label in and out or, on the last round, switches to boss music and pulses the
 * Warning sprite, both as coroutines on this component.
 */
using UnityEngine;
using System.Collections;

public class Ingame_BattleCount : MonoBehaviour
{
    bool m_bInitialize = false;
    public bool m_bShow = false;
    UILabel m_pLabel = null;
    UISprite m_pSprite = null;

    Vector3 vPosStart = new Vector3(200.0f, 0.0f, 0.0f);

    public Ingame_BattleCount() : base() { }


    void Initialize()
    {
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
        m_pLabel = transform.Find("Round").GetComponent<UILabel>();
        m_pSprite = transform.Find("Warning").GetComponent<UISprite>();
    }

    public void SetRound(int iNow, int iMax)
    {
        if (!m_bInitialize)
        {
            Initialize();
        }

        m_pLabel.text = string.Format("battle {0}/{1}", iNow, iMax);

        // A round equal to or beyond iMax counts as the boss round.
        if (iNow < iMax)
        {
            StartCoroutine(ShowAnimationNumber());
        }
        else
        {
            GameManager.Instance.PlayBGM(BGMManager.eBGMList.eBGM_Boss);
            StartCoroutine(ShowAnimationWarning());
        }
    }

    private IEnumerator ShowAnimationNumber()
    {
        float fAlpha = 0f;

        // fAlpha grows 0.033 per 0.03 s step, so about 31 steps slide the banner from x=200 to 0.
        // Alpha is written after each wait, which briefly leaves it near 1.023 before the reset to
        // 1.
        while (fAlpha < 1f)
        {
            transform.localPosition = vPosStart * (1f-fAlpha);
            fAlpha += 0.033f;
            yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
            m_pLabel.alpha = fAlpha;
        }

        fAlpha = 1f;
        transform.localPosition = Vector3.zero;

        yield return StartCoroutine(RUtil._WaitForSecound(1f));

        while (fAlpha > 0f)
        {
            // fAlpha-1 is negative here, so the banner keeps moving left from 0 toward x=-200 as
            // it fades.
            transform.localPosition = vPosStart * (fAlpha-1f);
            fAlpha -= 0.033f;
            yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
            m_pLabel.alpha = fAlpha;
        }
    }

    private IEnumerator ShowAnimationWarning()
    {
        GameManager.Instance.m_pSoundManager.Play("Effect_Signal_Boss");
        transform.localPosition = Vector3.zero;
        float fAlpha = 0.01f;

        // Six pulses: the first climbs from 0.01 past 1.0 in 0.1 steps, each pulse then drops to
        // about 0.41, and later pulses climb back from there. The sprite ends fully transparent.
        for (int i = 0; i < 6; i++)
        {
            while (fAlpha<1.0f)
            {
                fAlpha += 0.1f;
                yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
                m_pSprite.alpha = fAlpha;
            }
            m_pSprite.alpha = 1.0f;

            yield return StartCoroutine(RUtil._WaitForSecound(0.03f));

            while (fAlpha > 0.5f)
            {
                fAlpha -= 0.1f;
                yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
                m_pSprite.alpha = fAlpha;
            }
        }

        m_pSprite.alpha = 0.0f;
    }
}

/*
 * Show fades Panel_Warnning in over 0.5 s and only then allows clicks. It waits up to 5 s or until
 * a click, then fades out over 0.5 s and clears IsShow. Initialize runs once: it zeroes the panel
 * alpha and applies the localized font.
 */
using UnityEngine;
using System.Collections;

public class Logo_Warnning : MonoBehaviour
{
    UIPanel m_pPanel;
    bool m_bIsShow;
    bool m_bIsClickable;
    bool m_bIsClicked;             // 클릭을 함
    bool m_bIsInit;           // 초기화를 했나...
    void Initialize()
    {
        if (m_bIsInit)
            return;
        m_pPanel = transform.Find("Panel_Warnning").GetComponent<UIPanel>();
        m_pPanel.alpha = 0f;

        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);
        m_bIsInit = true;
    }

    public bool IsShow()
    {
        return m_bIsShow;
    }
    public void Show()
    {
        Initialize();

        m_bIsShow = true;
        StartCoroutine(_Show());
    }

    IEnumerator _Show()
    {
        float fDt = 0.0f;
        float fEt = 0.5f;

        while (fDt < fEt)
        {
            // Alpha follows elapsed time. For example, at fDt 0.25 it is 0.5.
            m_pPanel.alpha = fDt / fEt;
            yield return new WaitForEndOfFrame();
            //시간 누적
            fDt += Time.deltaTime;
        }
        // The loop exits on a frame step before reaching 1, so the final alpha is set exactly
        // here.
        m_pPanel.alpha = 1f;
        m_bIsClickable = true;

        StartCoroutine(_AutoSkip());
    }

    IEnumerator _AutoSkip()
    {
        float fDt = 0f;
        float fEt = 5f;

        // A click is checked once per frame and cuts the 5-second wait short.
        while (fDt < fEt && !m_bIsClicked)
        {
            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }
        StartCoroutine(_Hide());
    }

    IEnumerator _Hide()
    {
        float fDt = 0.0f;
        float fEt = 0.5f;

        while (fDt < fEt)
        {
            m_pPanel.alpha = 1f - (fDt / fEt);
            yield return new WaitForEndOfFrame();
            //시간 누적
            fDt += Time.deltaTime;
        }
        m_pPanel.alpha = 0f;
        m_bIsShow = false;
    }

    void OnClick()
    {
        // Clicks during the fade-in are ignored, because m_bIsClickable is only set after the
        // fade-in completes.
        if (m_bIsClickable)
        {
            m_bIsClicked = true;
        }
    }
}

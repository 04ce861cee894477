/*
 * Language picker. Show fades and scales the whole object in or out over ten steps, and the Close
 * child appears only if a "Langauge" preference already exists. A button whose name is a number
 * sets StringManager.m_iLocal, saves it, refreshes the popup labels and shows a confirm popup. Y
 * closes the picker, N resets the language and hides the popup, and Close hides the picker and
 * saves -1.
 */
using UnityEngine;
using System.Collections;

public class SelectLangauge : OnClick_Parent
{
    UIPanel m_pBackgroundPanel;
    UIPanel m_pMainPanel;
    UIPanel m_pQuestionPanel;

    ButtonLabel m_pPopupQuestionText;
    ButtonLabel m_pPopupQuestionOK;
    ButtonLabel m_pPopupQuestionCancel;

    /// <summary>
    /// Initialize has no guard of its own, so each caller checks this flag first.
    /// </summary>
    bool m_bInitialize = false;
    bool m_bShow = false;

    void Initialize()
    {
        m_pMainPanel = transform.Find("Panel_BackGround").GetComponent<UIPanel>();
        m_pBackgroundPanel = transform.Find("Panel_Langauge").GetComponent<UIPanel>();
        m_pQuestionPanel = transform.Find("Panel_Popup").GetComponent<UIPanel>();
        m_pPopupQuestionText = m_pQuestionPanel.transform.Find("Label").GetComponent<ButtonLabel>();
        m_pPopupQuestionOK = m_pQuestionPanel.transform.Find("ButtonY/Label").GetComponent<ButtonLabel>();
        m_pPopupQuestionCancel = m_pQuestionPanel.transform.Find("ButtonN/Label").GetComponent<ButtonLabel>();

        m_bInitialize = true;
    }


    public bool IsShow()
    {
        return m_bShow;
    }

    public void Show(bool bShow = true)
    {
        m_bShow = bShow;
        if (!m_bInitialize)
            Initialize();

        // Y later reads this same active state to decide whether to move to the WarmUp step.
        m_pMainPanel.transform.Find("Close").gameObject.SetActive(PlayerPrefs.HasKey("Langauge"));
        StartCoroutine(ShowAnimation(bShow));
    }

    IEnumerator ShowAnimation(bool bShow)
    {
        if (bShow)
        {
            // Values run from 0.01 to 0.91 in steps of 0.1. After the loop only the scale is
            // snapped to 1.
            float fPer = 0.01f;
            for (int i = 0; i < 10; i++)
            {
                m_pMainPanel.alpha = fPer;
                m_pBackgroundPanel.alpha = fPer;
                transform.localScale = Vector3.one * fPer;
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                fPer += 0.1f;
            }
            transform.localScale = Vector3.one;
        }
        else
        {
            // Values run from 1 down to 0.145 in steps of 0.095. Both alphas are then forced to 0.
            float fPer = 1f;
            for (int i = 0; i < 10; i++)
            {
                m_pMainPanel.alpha = fPer;
                m_pBackgroundPanel.alpha = fPer;
                transform.localScale = Vector3.one * fPer;
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                fPer -= 0.095f;
            }
            m_pMainPanel.alpha = 0f;
            m_pBackgroundPanel.alpha = 0f;
        }
    }

    public override void OnChildClick(string ObjectName)
    {
        if (!m_bInitialize)
            Initialize();
        Debug.Log(ObjectName);

        int iNum;
        // Names that parse as integers are language indices. For example, a button named "2" sets
        // m_iLocal to 2.
        if (int.TryParse(ObjectName, out iNum))
        {
            StringManager.m_iLocal = iNum;
            RUtil.SetLanguageSave(StringManager.m_iLocal);
            // The labels are refreshed after m_iLocal changes and before the popup animates in.
            m_pPopupQuestionText.Refresh();
            m_pPopupQuestionOK.Refresh();
            m_pPopupQuestionCancel.Refresh();
            StartCoroutine(PopupShowAnimation(true));
        }
        else if (ObjectName == "Y")
        {
            // This leads to the WarmUp step only when Close was shown, meaning a language had been
            // saved before.
            if (m_pMainPanel.transform.Find("Close").gameObject.activeSelf)
                GameManager.Instance.ChangeStep(GameManager.eGameStep.WarmUp);

            RUtil.SetLanguageSave(StringManager.m_iLocal);
            Show(false);
            StartCoroutine(PopupShowAnimation(false));
        }
        else if (ObjectName == "Close")
        {
            Show(false);       
            // The -1 is saved after Show(false) has started hiding the picker.
            RUtil.SetLanguageSave(-1);
        }
        else if (ObjectName == "N")
        {
            // N resets the language through RUtil and only hides the popup. The picker stays open.
            RUtil.LanguageInitialize();
            StartCoroutine(PopupShowAnimation(false));
        }
    }

    IEnumerator PopupShowAnimation(bool bShow)
    {
        // Uses the same step values as ShowAnimation but applies them only to the popup panel.
        if (bShow)
        {
            float fPer = 0.01f;
            for (int i = 0; i < 10; i++)
            {
                m_pQuestionPanel.alpha = fPer;
                m_pQuestionPanel.transform.localScale = Vector3.one * fPer;
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                fPer += 0.1f;
            }
            m_pQuestionPanel.transform.localScale = Vector3.one;
        }
        else
        {
            float fPer = 1f;
            for (int i = 0; i < 10; i++)
            {
                m_pQuestionPanel.alpha = fPer;
                m_pQuestionPanel.transform.localScale = Vector3.one * fPer;
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                fPer -= 0.095f;
            }
            m_pQuestionPanel.alpha = 0f;
        }
    }
}

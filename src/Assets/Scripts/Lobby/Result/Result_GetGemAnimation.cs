/*
 * Gem label under the first-clear banner that slides in from the right while fading in.
 * AniInitialize parks it transparent, 300 units right of its rest position. RunAnimation moves it
 * back in ten steps of 30 units while alpha rises 0.1 per step, then notifies the parent
 * Result_FirstTimeClear.
 */
using UnityEngine;
using System.Collections;

public class Result_GetGemAnimation : MonoBehaviour {

    UILabel m_pLabel;
    Vector3 m_vLocalPosition;

    Result_FirstTimeClear m_pResult_FirstClear;

	bool m_bInit = false;

	void Initialize(){
		if (m_bInit)
						return;
		m_bInit = true;			
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
        // The parent object must carry Result_FirstTimeClear, because the slide-in end is reported
        // to it.
        m_pResult_FirstClear = transform.parent.GetComponent<Result_FirstTimeClear>();
        m_pLabel = GetComponent<UILabel>();
        m_pLabel.alpha = 0.0f;
        // The rest position is taken once, so AniInitialize always offsets from it rather than
        // from wherever the label currently sits.
        m_vLocalPosition = transform.localPosition;
		
	}

    void Start()
    {
    }

    void Update()
    {
    }

    public void AniInitialize()
    {
        Initialize();
        m_pLabel.alpha = 0.0f;
        transform.localPosition = new Vector3(m_vLocalPosition.x + 300.0f, m_vLocalPosition.y, m_vLocalPosition.z);
    }

    public void RunAnimation()
    {
        Initialize();
        StartCoroutine(RunBonusAnimation());
    }

    IEnumerator RunBonusAnimation()
    {
        m_pLabel.alpha = 0.0f;
        StartCoroutine(SubAnimationAlpha());
        for (int i = 0; i < 10; ++i)
        {
            Vector3 vTemp = transform.localPosition;
            vTemp.x -= 30.0f;
            transform.localPosition = vTemp;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        // Fires after the ten movement steps; the alpha coroutine runs alongside on the same step
        // timing.
        m_pResult_FirstClear.SetAnimationEnd();
    }

    IEnumerator SubAnimationAlpha()
    {
        int iMaxStep = 10;

        for (int i = 0; i < iMaxStep; ++i)
        {
            m_pLabel.alpha += 1.0f / (float)iMaxStep;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }
}

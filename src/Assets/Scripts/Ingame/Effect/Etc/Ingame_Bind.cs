/*
 * Displays a bind counter over a blinking background. ShowBind with a positive count sets the
 * label and starts two looping blink coroutines that run while m_bIsShow stays true. A later
 * SetNumber with zero or less hides the base, clears m_bIsShow and destroys the whole object at
 * once.
 */
using UnityEngine;
using System.Collections;

public class Ingame_Bind : MonoBehaviour
{
    Transform m_pTransform_Base = null;
    UILabel m_pLabel_Num = null;
    UISprite m_pSprite_Back = null;
    UISprite m_pSprite_Error = null;

    bool m_bIsInit = false;
    bool m_bIsShow = false;

    void Initialize()
    {
        // Guarded so the Find lookups run once, even though SetNumber and ShowBind both call this.
        if (m_bIsInit)
        {
            return;
        }

        m_bIsInit = true;
        m_pTransform_Base = transform.Find("Base");
        m_pLabel_Num = m_pTransform_Base.Find("Label_Num").GetComponent<UILabel>();
        m_pSprite_Back = m_pTransform_Base.Find("Sprite_Back").GetComponent<UISprite>();
        m_pSprite_Error = m_pTransform_Base.Find("Sprite_Error").GetComponent<UISprite>();
    }

    /// <summary>
    /// 바인드에 걸린 수치를 설정한다.
    /// </summary>
    public void SetNumber(int iNum)
    {
        Initialize();
        if (iNum <= 0)
        {
            m_pTransform_Base.gameObject.SetActive(false);
            m_bIsShow = false;
            // The object is detached and destroyed immediately, so callers must drop their
            // reference after passing a non-positive count.
            transform.parent = null;
            DestroyImmediate(gameObject);
        }
        else
        {
            m_pLabel_Num.text = iNum.ToString();
        }
    }

    public void ShowBind(int iNum)
    {
        if (iNum > 0)
        {
            Initialize();
            SetNumber(iNum);
            m_bIsShow = true;
            // Each call starts another pair of blink coroutines without stopping earlier ones.
            ShowBind();
        }
    }

    void ShowBind()
    {
        m_pTransform_Base.gameObject.SetActive(true);
        StartCoroutine(_BlinkBack());
        StartCoroutine(_BlinkError());
    }

    IEnumerator _BlinkError()
    {
        float fDt = 0.0f;
        float fEt = 1.0f;

        while (m_bIsShow)
        {
            // Alpha follows sin(πt) over a 1 s cycle: 0 at the start, 1 at 0.5 s and back to 0 at
            // 1 s, then time restarts at 0.
            float fPer = Mathf.Sin(Mathf.PI * fDt / fEt);

            m_pSprite_Error.alpha = fPer;

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;

            if (fDt > fEt)
            {
                fDt = 0f;
            }
        }
    }

    IEnumerator _BlinkBack()
    {
        float fDt = 0.0f;
        float fEt = 1.0f;
        float fSector = 0.3f;

        while (m_bIsShow)
        {
            // fSector limits the dip, so the back sprite swings between 1 and 0.7, lowest at
            // mid-cycle.
            float fPer = Mathf.Sin(Mathf.PI * fDt / fEt)*fSector;
            m_pSprite_Back.alpha = 1f - fPer;

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;

            if (fDt > fEt)
            {
                fDt = 0f;
            }
        }
    }
}

/*
 * Shows one sprite from an asset-bundle atlas for a set time, optionally growing and fading out.
 * PlayAnimation_SingleFrame stores its arguments, sets the sprite name, marks the animation as
 * showing and starts a coroutine. That coroutine first waits until the bundle manager can supply
 * the atlas, then runs a timed loop. Near the end of the loop a separate fade coroutine is
 * started. GetIsShow reports true from the play call until the timed loop ends.
 */
using UnityEngine;
using System.Collections;

public class FrameAnimation : MonoBehaviour {
    
    #region Member Variables
    UISprite m_pSprite;
    bool m_bIsInit;


    string m_strBundleName;
    string m_strSpriteName;
    string m_strAtlrasName;

    float m_fTime;
    float m_fScale;

    bool m_bScaleUp;
    bool m_bFadeOut;

    bool m_bIsShow;
    
    #endregion
    #region Member Functions
    
    void Initialize()
    {
        // The child "Sprite" is looked up only on the first play call, and later calls reuse it.
        if (m_bIsInit) return;

        m_bIsInit = true;

        m_pSprite = transform.Find("Sprite").GetComponent<UISprite>();
    }
    IEnumerator _LoadResource()
    {
        UIAtlas pAtlas = null;
        // Polls every 0.01 s until GetAtlas succeeds; if it never does, the animation never starts
        // and GetIsShow stays true.
        while (!GameManager.Instance.m_pABManager.GetAtlas(m_strBundleName, m_strAtlrasName, out pAtlas))
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pSprite.atlas = pAtlas;

    }
    public bool GetIsShow()
    {
        return m_bIsShow;
    }
    public void PlayAnimation_SingleFrame(string strBundleName, string strAtlrasName, string strSpriteName, float fScale, float fTime,  bool bScaleUp , bool bFadeOut)
    {
        Initialize();
        m_strBundleName = strBundleName;
        m_strAtlrasName = strAtlrasName;

        m_strSpriteName = strSpriteName;

        m_fTime = fTime;
        m_fScale = fScale;

        m_bScaleUp = bScaleUp;
        m_bFadeOut = bFadeOut;
        m_bIsShow = true;

        m_pSprite.spriteName = m_strSpriteName;
        StartCoroutine(_PlayAnimation_SingleFrame());
    }
    IEnumerator _PlayAnimation_SingleFrame ()
    {
        yield return StartCoroutine(_LoadResource());
        

        float fDt = 0;
        float fEt = m_fTime;
        float fSt = Time.time;
        bool bStartFadeOut = false;

        m_pSprite.alpha = 1;

        m_pSprite.transform.localScale = Vector3.one * m_fScale;

        while (fDt < fEt)
        {
            // The fade starts once, at 70% of the duration, and runs for the time left; with fTime
            // 1 it begins near 0.7 s and lasts about 0.3 s.
            if (m_bFadeOut && fDt / fEt >= 0.7f && bStartFadeOut == false)
            {
                bStartFadeOut = true;
                StartCoroutine(_FadeOut(fEt - fDt));
            }
            if(m_bScaleUp)
            {
                // Scale grows linearly from m_fScale toward twice m_fScale; with scale 1 at half
                // time, fPer is 0.5 and the scale is 1.5.
                float fPer = (m_fScale * fDt / fEt );
                m_pSprite.transform.localScale = Vector3.one * (m_fScale + fPer);
            }
            yield return new WaitForEndOfFrame();
            fDt = Time.time - fSt;
        }
        if(m_bScaleUp)
            m_pSprite.transform.localScale = Vector3.one * (m_fScale * 2f);
        // The sprite is hidden and the flag cleared whether or not fading was requested.
        m_pSprite.alpha = 0;
        m_bIsShow = false;
    }
    IEnumerator _FadeOut(float fEt)
    {
        float fDt = 0;
        float fSt = Time.time;

        while (fDt < fEt)
        {
            m_pSprite.alpha =  1 - (fDt / fEt);
            yield return new WaitForEndOfFrame();
            fDt = Time.time - fSt;
        }
        m_pSprite.alpha = 0;
    }
    #endregion
  
}

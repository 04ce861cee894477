/*
 * One letter sprite of the result banners. It loads its atlas asynchronously. RunAnimation starts
 * three coroutines for scale, position and alpha, and each sets its own flag and waits until all
 * three are set, so they animate together. Over 0.5 s, scale swells to 3× and back while the
 * letter hops 100 units up and back along a half sine. Alpha ramps from 0 to 1 over 0.3 s.
 */
using UnityEngine;
using System.Collections;

public class Result_LetterAnimation : MonoBehaviour {

    UISprite    m_pSprite;
    Vector3 m_vLocalScale;
    Vector3 m_vLocalPosition;

    bool m_bIsInit = false;
	bool m_bResourceLoadComplete = false;

	bool m_bAlpha = false;
	bool m_bScale = false;
	bool m_bPos = false;
	bool m_bDestroying = false;

	IEnumerator LoadResource()
	{
		UIAtlas result;
		// Retries every 0.01 s until the asset-bundle manager returns the atlas; it keeps waiting
		// for as long as none is returned.
		while(true)
		{
			bool bLoaded = GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "UpLetters", out result);
			if(bLoaded) break;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pSprite.atlas = result;
		m_bResourceLoadComplete = true;
	}

	void OnDestroy()
	{
		// The atlas is cleared only if it was assigned, and only once.
		if (m_bDestroying || !m_bResourceLoadComplete)
						return;
        m_bDestroying = true;
		m_pSprite.atlas = null;
		m_bResourceLoadComplete = false;
	}

    void Initialize()
    {
        if (m_bIsInit)
        {
            return;
        }
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
        m_pSprite = GetComponent<UISprite>();
        m_pSprite.alpha = 0.0f;
		StartCoroutine(LoadResource());
        m_vLocalScale = Vector3.one;
        m_vLocalPosition = transform.localPosition;
        m_bIsInit = true;
    }

    void Start()
    {
        Initialize();
    }

    void Update()
    {
    }

    /// <summary>
    /// This relies on Start having run Initialize, since m_pSprite is only found there.
    /// </summary>
    public void AniInitialize()
    {
        m_pSprite.alpha = 0.0f;
    }

    public void RunAnimation()
    {
        StartCoroutine(ScaleAnimation());
        StartCoroutine(PositionAnimation());
        StartCoroutine(AlphaAnimation());
    }

    IEnumerator ScaleAnimation()
    {
        float fDt = 0.0f;
        float fEt = 0.5f;
        // The start time is taken before the sync wait, so elapsed time includes any frame spent
        // waiting for the other two coroutines.
        float fSt = Time.time;
        m_bScale = true;
        // The flags are never reset, so on a later RunAnimation this wait passes at once.
        while (!(m_bAlpha && m_bPos && m_bScale))
        {
            yield return new WaitForEndOfFrame();
        }
        while (fDt < fEt)
        {
            // sin(π·t/0.5) peaks at t = 0.25 s, giving scale 1 + 2·1 = 3, and returns to 1 at 0.5
            // s.
            float fPer = Mathf.Sin(Mathf.PI * fDt / fEt);
            transform.localScale = Vector3.one * (1.0f + (2.0f * fPer));
            yield return new WaitForEndOfFrame();
            fDt = Time.time - fSt;
        }
        // Snaps to the exact end values, since the last frame usually stops before the curve
        // finishes.
        transform.localScale = Vector3.one;
    }

    IEnumerator PositionAnimation()
    {
        float fDt = 0.0f;
        float fEt = 0.5f;
        float fSt = Time.time;
        // The hop returns to whatever position the letter had when this coroutine started.
        Vector3 vBasePos = transform.localPosition;
        m_bPos = true;

        while (!(m_bAlpha && m_bPos && m_bScale))
        {
            yield return new WaitForEndOfFrame();
        }
        while (fDt < fEt)
        {
            float fPer = Mathf.Sin(Mathf.PI * fDt / fEt);
            Vector3 vPos = vBasePos;
            vPos.y += 100.0f * fPer;
            transform.localPosition = vPos;
            yield return new WaitForEndOfFrame();
            fDt = Time.time - fSt;
        }
        transform.localPosition = vBasePos;
    }

    IEnumerator AlphaAnimation()
    {
        float fDt = 0.0f;
        float fEt = 0.3f;
        float fSt = Time.time;
        m_bAlpha = true;
        while (!(m_bAlpha && m_bPos && m_bScale))
        {
            yield return new WaitForEndOfFrame();
        }
        while (fDt < fEt)
        {
            // Linear fade; for example, at 0.15 s alpha is 0.5.
            float fPer = fDt / fEt;
            m_pSprite.alpha = fPer;
            yield return new WaitForEndOfFrame();
            fDt = Time.time - fSt;
        }
        m_pSprite.alpha = 1.0f;
    }
}

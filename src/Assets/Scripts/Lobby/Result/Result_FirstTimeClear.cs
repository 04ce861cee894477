/*
 * Drives the first-clear banner, which is made of six letter sprites and a gem label. RunAnimation
 * toggles between two states. The first call sets m_bIsFirstClear, adds one gem to InfoMyChar,
 * refreshes the lobby info and plays the staggered letter pop-in followed by the label. The next
 * call slides the banner 300 units left while fading it, then clears the flag. The label's
 * Result_GetGemAnimation reports back through SetAnimationEnd when its slide-in is done.
 */
using UnityEngine;
using System.Collections;

public class Result_FirstTimeClear : Result_AnimationClass
{
	Transform	m_pTrans;
    Result_GetGemAnimation m_pLabel;
    Result_LetterAnimation[] m_pSprite = new Result_LetterAnimation[6];
    UISprite[] m_pSprite_Latter = new UISprite[6];

    Vector3 m_pLocalPosition;

    public bool m_bIsFirstClear;
    /// <summary>
    /// This is true at rest and goes false from the start of the pop-in until the gem label calls
    /// SetAnimationEnd.
    /// </summary>
    public bool m_bIsAnimationEnd = true;


    UI_LobbyManager m_pLobbyManager;

    bool m_bIsInit = false;
	// Use this for initialization

	void Start ()
	{
        Initialize();
	}

    void Update ()
	{
		
	}

	void Initialize()
	{
        // The guard lets both Start and RunAnimation call this without searching the children
        // twice.
        if (m_bIsInit)
        {
            return;
        }
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
        m_pTrans = transform;
		for( int a=0; a<6; ++a )
		{
            m_pSprite[a] = transform.Find("Sprite_" + a).GetComponent<Result_LetterAnimation>();
			m_pSprite_Latter[a] = m_pSprite[a].GetComponent<UISprite>();
		}
        m_pLabel = transform.Find("Label_Contents").GetComponent<Result_GetGemAnimation>();

        // The rest position is captured once, so each start can undo the leftward slide of the
        // previous end animation.
        m_pLocalPosition = transform.localPosition;

        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);

        m_bIsInit = true;
	}

    public void SetAnimationEnd()
    {
        m_bIsAnimationEnd = true;
    }

    public void SetFirstClearEnd()
    {
        m_bIsFirstClear = false;
    }

	public void RunAnimation()
	{
        Initialize();
        // The toggle means a second call always runs the exit slide, even if the entry animation
        // is still playing.
        if (!m_bIsFirstClear)
        {
            m_bIsFirstClear = true;
            InfoMyChar.Info_iGem++;
            m_pLobbyManager.RefreshMyInfo(true);
            StartCoroutine(_StartAnimation());
        }
        else
        {
            StartCoroutine(_EndAnimation());
        }
	}

    void SetLetterAlpha(float fVal)
    {
        for (int i = 0; i < 6; ++i)
        {
            m_pSprite_Latter[i].alpha = fVal;
        }
    }

    IEnumerator _StartAnimation()
    {
        m_bIsAnimationEnd = false;

        this.transform.localPosition = m_pLocalPosition;

        SetLetterAlpha(1.0f);
        for (int i = 0; i < 6; ++i)
        {
            m_pSprite[i].AniInitialize();
        }
        m_pLabel.AniInitialize();

        // Letters begin 0.1 s apart, and the label follows after a further 0.3 s pause.
        for (int i = 0; i < 6; ++i)
        {
            m_pSprite[i].RunAnimation();
            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
        }

        yield return StartCoroutine(RUtil._WaitForSecound(0.3f));

        m_pLabel.RunAnimation();
    }

    IEnumerator _EndAnimation()
    {
        StartCoroutine(SubAnimationAlpha());
        // Ten steps of 30 units move the banner 300 units left while SubAnimationAlpha fades it in
        // parallel.
        for (int i = 0; i < 10; ++i)
        {
            Vector3 vTemp = transform.localPosition;
            vTemp.x -= 30.0f;
            transform.localPosition = vTemp;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_bIsFirstClear = false;
    }

    IEnumerator SubAnimationAlpha()
    {
        int iMaxStep = 10;
        float fAlpha = 1.0f;

        // Ten steps of 0.1 bring the letters and label from 1 down to about 0.
        for (int i = 0; i < iMaxStep; ++i)
        {
            fAlpha -= 1.0f / (float)iMaxStep;
            SetLetterAlpha(fAlpha);
            m_pLabel.GetComponent<UILabel>().alpha = fAlpha;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }
}

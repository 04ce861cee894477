/*
 * Plays a one-shot cut-in of a robot image and then destroys its own object. ShowCutIn stores the
 * robot index and runs Initialize, which starts _LoadResource. That coroutine waits for the robot
 * sprite's atlas and a shared cut-in atlas, then starts _StartEffect. The effect runs a looping
 * background pan, opens the panel's clip range, and slides the robot along one of four random
 * directions. Time.timeScale is forced to 1 for the animation and restored afterwards.
 * m_bIsEffectDone stops the pan loop, and GetIsShow stays true until the closing clip animation
 * ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ingame_ZM_Cutin : MonoBehaviour
{
    Transform m_pTransform_Base = null;
    UIPanel m_pPanel = null;

    Transform m_pTransform_Panning_Base = null;
    Transform m_pTransform_ZM_Base = null;

    UISprite m_pSprite_Pan_1 = null;
    UISprite m_pSprite_Pan_2 = null;

    UISprite m_pSprite_ZM = null;
    UISprite m_pSprite_Back = null;

    bool m_bIsInit = false;
    bool m_bIsEffectDone = false;
    bool m_bIsShow = false;
    int m_iZM_Index = 0;

    int m_iDirection = 0;            //0 이면 아래에서 위로 , 1 위에서 아래로, 2 이면 오른쪽에서 왼쪽 3 이면 왼쪽에서 오른쪽

    public int iIndex = 497;
    
    public bool    bStart      = false;
    Vector3 m_vZM_MoveStartPos = Vector3.zero;

    /// <summary>
    /// m_bIsInit makes this run once, so a later ShowCutIn call neither reloads resources nor
    /// replays the effect.
    /// </summary>
    void Initialize()
    {
        if (m_bIsInit)
            return;
        m_bIsInit = true;
        m_pTransform_Base = transform.Find("Base");
        m_pPanel = m_pTransform_Base.Find("Panel").GetComponent<UIPanel>();
        m_pTransform_Panning_Base = m_pPanel.transform.Find("Panning_Base");
        m_pTransform_ZM_Base = m_pPanel.transform.Find("ZM_Base");

        m_pSprite_Back = m_pPanel.transform.Find("Sprite_Back").GetComponent<UISprite>();
        m_pSprite_Pan_1 = m_pTransform_Panning_Base.Find("Sprite_Pan_1").GetComponent<UISprite>();
        m_pSprite_Pan_2 = m_pTransform_Panning_Base.Find("Sprite_Pan_2").GetComponent<UISprite>();

        m_pSprite_ZM = m_pTransform_ZM_Base.Find("Sprite_ZM").GetComponent<UISprite>();

        // The integer Random.Range excludes its upper bound, so the direction is 0 to 3, matching
        // every switch case below.
        m_iDirection = UnityEngine.Random.Range(0, 4);
        StartCoroutine(_LoadResource());
    }
    /// <summary>
    /// The index is stored before Initialize because _LoadResource reads m_iZM_Index as soon as
    /// StartCoroutine begins it, before its first yield.
    /// </summary>
    public void ShowCutIn(int iIndex)
    {
        m_bIsShow = true;
        m_iZM_Index = iIndex;
        Initialize();
    }

    IEnumerator _LoadResource()
    {
        _TSpriteRobot pSprite = Info.GetRobotManager().GetSpriteRobot(m_iZM_Index);

        UIAtlas pAtlas = null;
        // The atlas is cleared so the polling loop below waits for SetRobotImage to assign a new
        // one instead of passing on a leftover atlas.
        m_pSprite_ZM.atlas = null;

        GameManager.Instance.m_pABManager.SetRobotImage(m_iZM_Index, m_pSprite_ZM, 1.0f);

        while (m_pSprite_ZM.atlas == null)
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        while (!GameManager.Instance.m_pABManager.GetAtlas("ingame_images", "Captin_Cutin", out pAtlas))
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        m_pSprite_Back.atlas = pAtlas;
        m_pSprite_Pan_1.atlas = pAtlas;
        m_pSprite_Pan_2.atlas = pAtlas;

        // The clip height (w) starts at 0, so nothing in the panel is visible until
        // _OpenBackground widens it.
        Vector4 vClip = m_pPanel.clipRange;
        vClip.w = 0.0f;
        m_pPanel.clipRange = vClip;

        switch (m_iDirection)
        {
            case 0:
                m_vZM_MoveStartPos = new Vector3(0, -720.0f, 0);
                break;
            case 1:
                m_vZM_MoveStartPos = new Vector3(0, 720.0f, 0);
                break;
            case 2:
                m_vZM_MoveStartPos = new Vector3(720.0f, 0, 0);
                break;
            case 3:
                m_vZM_MoveStartPos = new Vector3(-720.0f, 0, 0);
                break;
        }

        m_pTransform_ZM_Base.localPosition = m_vZM_MoveStartPos;


        // Base stays hidden until _OpenBackground reactivates it after its first frame, when the
        // clip height is still near zero.
        m_pTransform_Base.gameObject.SetActive(false);

        m_pPanel.gameObject.SetActive(true);

        StartCoroutine(_StartEffect());
    }
    IEnumerator _StartEffect()
    {
        // The previous time scale is saved and Time.timeScale is forced to 1, so the
        // Time.deltaTime-driven loops advance even if the game is slowed or paused. The saved
        // value is restored only after the slide finishes.
        float fTimeScale = Time.timeScale;
        Time.timeScale = 1.0f;
        StartCoroutine(_BackgroundEffect());

        GameManager.Instance.m_pSoundManager.Play("Effect_Bship_Cap");

        StartCoroutine(_OpenBackground(true));

        // The 0.15 s pause lets the 0.25 s clip opening get underway before the robot starts
        // moving.
        yield return StartCoroutine(RUtil._WaitForSecound(0.15f));

        yield return StartCoroutine(_ZM_MoveInOut());
        Time.timeScale = fTimeScale;
        m_bIsEffectDone = true;

        // The panel is hidden at once, but the object itself is destroyed only after the 0.5 s
        // delay in _DestroyEffect.
        m_pPanel.gameObject.SetActive(false);
        
        DestroyEffect();
    }

    /// <summary>
    /// Moves the pan base from x 0 to x -720 over 0.2 s, then snaps it back, repeating until
    /// m_bIsEffectDone is set. At 0.1 s into a cycle the offset is -360.
    /// </summary>
    IEnumerator _BackgroundEffect()
    {
        float fDt = 0;
        float fEt = 0.2f;

        while (!m_bIsEffectDone)
        {
            float fPer = fDt / fEt;

            m_pTransform_Panning_Base.localPosition = new Vector3(-720.0f * fPer, 0, 0);
            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
            if (fDt > fEt)
            {
                fDt = 0;
                m_pTransform_Panning_Base.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Animates the clip height between 0 and 300 over 0.25 s: quintic ease-in when opening, and
    /// quintic ease-out after a 0.05 s delay when closing. The loop exits with fDt at or just past
    /// fEt, so the final value is written explicitly below. Closing also clears m_bIsShow.
    /// </summary>
    IEnumerator _OpenBackground(bool bOpen)
    {
        float fDt = 0;
        float fEt = 0.25f;
        bool bBackShow = false;

        if (bOpen == false)
        {
            float s_fDt = 0;
            float s_fEt = 0.05f;

            while (s_fDt < s_fEt)
            {
                yield return new WaitForEndOfFrame();
                s_fDt += Time.deltaTime;
            }
        }

        Vector4 qClip = m_pPanel.clipRange;
        while (fDt < fEt)
        {
            if (bOpen)
            {
                float fPer = RUtil.QuinticEaseIn(fDt, fEt, 0.0f, 1.0f);
                qClip.w = 300.0f * fPer;
                m_pPanel.clipRange = qClip;
            }
            else
            {
                float fPer = RUtil.QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);
                qClip.w = 300.0f - (300.0f * fPer);
                m_pPanel.clipRange = qClip;
            }

            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;

            if (bOpen && !bBackShow)
            {
                bBackShow = true;
                m_pTransform_Base.gameObject.SetActive(true);
            }
        }

        if (bOpen)
        {
            qClip.w = 300.0f;
            m_pPanel.clipRange = qClip;
        }
        else
        {
            qClip.w = 0;
            m_pPanel.clipRange = qClip;
            m_bIsShow = false;
        }
    }
    /// <summary>
    /// Runs three phases. First, a 0.6 s circular ease moves the robot from ±720 toward the centre.
    /// Second, a 0.6 s linear drift carries it 40 units further the same way. Third, a 0.2 s linear
    /// exit moves it 1000 units further. For direction 0, y goes from -720 to about 0, then to
    /// about 40, then to about 1040.
    /// </summary>
    IEnumerator _ZM_MoveInOut()
    {
        float fDt = 0;
        float fEt = 0.6f;

        while (fDt < fEt)
        {
            float fPer = RUtil.CircularEaseOut(fDt, fEt, 0.0f, 1.0f);

            switch (m_iDirection)
            {
                case 0:
                    m_pTransform_ZM_Base.localPosition = new Vector3(0, -720.0f + 720.0f * fPer, 0);
                    break;
                case 1:
                    m_pTransform_ZM_Base.localPosition = new Vector3(0, 720.0f + (-720.0f * fPer), 0);
                    break;
                case 2:
                    m_pTransform_ZM_Base.localPosition = new Vector3(720.0f + (-720.0f * fPer), 0, 0);
                    break;
                case 3:
                    m_pTransform_ZM_Base.localPosition = new Vector3(-720.0f + 720.0f * fPer, 0, 0);
                    break;
            }
            
            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        fDt = 0;
        fEt = 0.6f;

        // Each later phase measures from where the previous one actually stopped, which can fall
        // slightly short of its target because the last frame's fraction is below 1.
        Vector3 vNowPos = m_pTransform_ZM_Base.localPosition;

        while (fDt < fEt)
        {
            float fPer = 40.0f * (fDt / fEt);

            Vector3 vNewPos = vNowPos;

            switch (m_iDirection)
            {
                case 0:
                    vNewPos.y += fPer;
                    break;
                case 1:
                    vNewPos.y -= fPer;
                    break;
                case 2:
                    vNewPos.x -= fPer;
                    break;
                case 3:
                    vNewPos.x += fPer;
                    break;

            }
            m_pTransform_ZM_Base.localPosition = vNewPos;

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        // The closing clip animation is started without being awaited, so its 0.3 s run overlaps
        // the 0.2 s exit slide.
        StartCoroutine(_OpenBackground(false));

        fDt = 0;
        fEt = 0.2f;

        vNowPos = m_pTransform_ZM_Base.localPosition;

        while (fDt < fEt)
        {
            float fPer = 1000.0f * (fDt / fEt);

            Vector3 vNewPos = vNowPos;

            switch (m_iDirection)
            {
                case 0:
                    vNewPos.y += fPer;
                    break;
                case 1:
                    vNewPos.y -= fPer;
                    break;
                case 2:
                    vNewPos.x -= fPer;
                    break;
                case 3:
                    vNewPos.x += fPer;
                    break;
            }
            m_pTransform_ZM_Base.localPosition = vNewPos;

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }
    }

    public bool GetIsShow()
    {
        return m_bIsShow;
    }
    public void  DestroyEffect()
    {
        StartCoroutine(_DestroyEffect());
    }

    IEnumerator _DestroyEffect()
    {
        float fDt = 0;
        float fEt = 0.5f;
        while (fDt < fEt)
        {
            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }
        DestroyThis();
    }
    void DestroyThis()
    {
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Setting the public bStart field starts a cut-in with iIndex. The field is cleared first, so
    /// each set fires once.
    /// </summary>
    private void Update()
    {
        if (bStart)
        {
            bStart = false;
            ShowCutIn(iIndex);
        }
    }
}

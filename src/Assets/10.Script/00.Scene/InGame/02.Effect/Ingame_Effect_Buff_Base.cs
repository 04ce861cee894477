/*
 * Base for buff effects. Show initializes once, marks the effect as showing and runs the virtual
 * _Show coroutine, which here waits one frame and clears the flag. Subclasses override _Show and
 * can use _Alpha_In to fade the buff sprite in over 0.2 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ingame_Effect_Buff_Base : MonoBehaviour {

	public      UISprite                        m_pSprite_Effect_Buff       = null;
	
    /// <summary>
    /// Stays true until _Show clears it, so GetIsShow tells callers whether the effect is still
    /// playing.
    /// </summary>
    public      bool                            m_bIsShow                   = false;
    public      bool                            m_bIsInit                   = false;
    public      int                             m_iFirstFrameNum            = 0;
    public      int                             m_iLastFrameNum             = 0;
    public      int                             m_iRepeat                   = 0;
    public      int                             m_iFrameSize                = 0;
    public      float                           m_fRotationTime             = 0.0f;
    public      string                          m_strFrameSprite            = "";

    public      Ingame_Manager                  m_pIngame_Manager           = null;

    private void Initialize()
    {
        if (m_bIsInit) {
            return;
        }

        m_pSprite_Effect_Buff   = transform.Find("Sprite_Effect_Buff").GetComponent<UISprite>();
        RUtil.GetIngameManager(transform.parent, out m_pIngame_Manager);
        m_bIsInit               = true;
    }

    public bool GetIsShow()
    {
        return m_bIsShow;
    }

    public void Show()
    {
        Initialize();

        m_bIsShow = true;
        StartCoroutine(_Show());
    }

    public void Destroy()
    {
        DestroyImmediate(gameObject);
    }

    public virtual IEnumerator _Show()
    {
        yield return new WaitForEndOfFrame();
        m_bIsShow   = false;
    }

    /// <summary>
    /// Alpha rises linearly with elapsed time; for example, 0.1 s gives 0.5. It is pinned at 1
    /// after the loop because the last frame stops short of the end.
    /// </summary>
    public IEnumerator _Alpha_In()
    {
        float   fDt     = 0.0f;
        float   fEt     = 0.2f;
        while (fDt < fEt) {
            m_pSprite_Effect_Buff.alpha = fDt / fEt;
            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }
        m_pSprite_Effect_Buff.alpha     = 1.0f;
    }
}

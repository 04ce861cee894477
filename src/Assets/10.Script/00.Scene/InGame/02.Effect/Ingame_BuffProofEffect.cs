/*
 * Shows a shield effect on the move panel. ShowShield places and mirrors the base for a player or
 * enemy, then a coroutine waits for the shield atlas to load, grows and fades the sprite in over
 * 0.6 s, holds for 0.3 s, fades out over 0.1 s, waits another 0.1 s and destroys the object.
 * Initialize runs once, applying the localized font and finding the child sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//프루프 버프 이펙트 - 능력치 버프 같은 경우엔 몬스터 이미지에 부착이 되지만 프루프의 경우에는 무브 판넬에 부착이되기때문에 따로 나눔
public class Ingame_BuffProofEffect : MonoBehaviour
{
    private Transform   m_pTransform_Base;
    private UISprite    m_pSprite;

    private bool        m_bIsInit   = false;

	public Ingame_BuffProofEffect() {
	}
	
    void Initialize()
    {
        if (m_bIsInit) {
            return;
        }
        //다국어
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        m_bIsInit               = true;
        m_pTransform_Base       = transform.Find("Base");
        m_pSprite               = m_pTransform_Base.Find("Sprite").GetComponent<UISprite>();
    }

    public void ShowShield(bool bEnemy = false)
    {
        Initialize();
        
        Vector3     vPos    = Vector3.zero;
        Vector3     vScale  = Vector3.one;
        // Enemy shields sit on the left and are flipped vertically by the negative y scale; player
        // shields sit on the right at normal scale.
        if (bEnemy) {
            vPos    = new Vector3( -50, 0, 0);
            vScale  = new Vector3(1, -1, 1);
        } else {
            vPos    = new Vector3(50, 0, 0);
        }
        m_pTransform_Base.localPosition = vPos;
        m_pTransform_Base.localScale    = vScale;
        StartCoroutine(_ShowShield());
    }

    IEnumerator _ShowShield()
    {
        UIAtlas         pAtlas      = null;
        Vector3         vScale      = m_pTransform_Base.localScale;
        // Saves the target scale before zeroing it, so the mirroring set by ShowShield survives
        // the grow-in.
        m_pTransform_Base.localScale    = Vector3.zero;
        // Polls every 0.01 s until the asset bundle manager returns the atlas, keeping the base at
        // zero scale while it waits.
        while (!GameManager.Instance.m_pABManager.GetAtlas("ingame_images", "Effect_Buff_Defence", out pAtlas)) {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pSprite.atlas     = pAtlas;
        m_pSprite.alpha     = 0.0f;
        m_pTransform_Base.gameObject.SetActive(true);

        float       fDt         = 0.0f;
        float       fEt         = 0.6f;
        GameManager.Instance.m_pSoundManager.Play("Effect_Shield");
        while (fDt < fEt) {
            // The ease-in keeps the shield small and faint for most of the 0.6 s, then grows it
            // sharply at the end.
            float   fPer                = RUtil.QuinticEaseIn(fDt, fEt, 0.0f, 1.0f);
            m_pTransform_Base.localScale= vScale * fPer;
            m_pSprite.alpha             = fPer;

            yield return new WaitForEndOfFrame();
            fDt                         += Time.deltaTime;
        }

        m_pTransform_Base.localScale= vScale;
        m_pSprite.alpha             = 1.0f;

        fDt         = 0.0f;
        fEt         = 0.3f;
        while (fDt < fEt) {
            yield return new WaitForEndOfFrame();
            fDt     += Time.deltaTime;
        }

        fDt         = 0.0f;
        fEt         = 0.1f;
        while (fDt < fEt) {
            float   fPer    = 1.0f - fDt / fEt;
            m_pSprite.alpha = fPer;
            yield return new WaitForEndOfFrame();
            fDt     += Time.deltaTime;
        }
        m_pSprite.alpha     = 0.0f;

        fDt         = 0.0f;
        fEt         = 0.1f;
        while (fDt < fEt) {
            yield return new WaitForEndOfFrame();
            fDt     += Time.deltaTime;
        }

        DestroyImmediate(gameObject);
    }
}

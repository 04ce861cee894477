/*
 * Shows a ticket image that keeps flipping horizontally until DestroyTicket removes the whole
 * object. ShowTicket sets m_bIsShow and starts _YScaleAnim, which loops while that flag is true.
 * DestroyTicket clears the flag, hides the base and destroys the game object immediately. Setting
 * bShowAnim from outside triggers ShowTicket once, on the next Update.
 */
using UnityEngine;
using System.Collections;

public class Lobby_GotTicket : MonoBehaviour
{
    Transform m_pTransform_Base;
    UIPanel m_pPanel_SST;
    UISprite m_pSprite_Image;

    Vector3 m_vMoveFrom;
    Vector3 m_vMoveTo;

    bool m_bIsInit = false;
    bool m_bIsShow = false;

    public bool bShowAnim = false;

    void Initialize()
    {
        if (m_bIsInit)
            return;

        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

        m_bIsInit = true;

        m_pPanel_SST = transform.Find("Panel_SST").GetComponent<UIPanel>();
        m_pTransform_Base = m_pPanel_SST.transform.Find("Base");
        m_pSprite_Image = m_pTransform_Base.Find("Sprite_Image").GetComponent<UISprite>();
        
        m_vMoveFrom = m_pPanel_SST.transform.Find("MoveFrom").localPosition;
        m_vMoveTo = m_pPanel_SST.transform.Find("MoveTo").localPosition;
    }

    public void ShowTicket()
    {
        m_bIsShow = true;
        Initialize();
        StartCoroutine(_ShowTicket());
    }

    public void DestroyTicket()
    {
        if (m_pTransform_Base != null && m_pTransform_Base.gameObject != null)
        {
            m_pTransform_Base.gameObject.SetActive(false);
        }

        m_bIsShow = false;

        if (this.gameObject != null)
        {
            GameObject.DestroyImmediate(this.gameObject);
        }
    }

    IEnumerator _ShowTicket()
    {
        StartCoroutine(_YScaleAnim());
        yield return new WaitForEndOfFrame();
    }

    IEnumerator _YScaleAnim()
    {
        float fDt = 0.0f;
        float fEt = 2.0f;
        float fSt = Time.time;

        m_pTransform_Base.gameObject.SetActive(true);

        while (m_bIsShow)
        {
            // The x scale is animated as a sine with a 2 s period: at 0.5 s the scale is 1, at 1 s
            // it is 0, and at 1.5 s it is -1, which mirrors the image.
            float fPer = Mathf.Sin(Mathf.PI * 2.0f * fDt / fEt);
            m_pTransform_Base.localScale = new Vector3(fPer, 1.0f, 1.0f);

            yield return new WaitForEndOfFrame();

            fDt = Time.time - fSt;

            // Once more than 2 s have passed the start time resets, so the cycle repeats.
            if (fDt > fEt)
            {
                fSt = Time.time;
            }
        }

        // Reached only when m_bIsShow is cleared while the object still exists; it restores the
        // normal scale.
        m_pTransform_Base.localScale = Vector3.one;
    }

    void Update()
    {
        if (bShowAnim)
        {
            bShowAnim = false;
            ShowTicket();
        }
    }
}

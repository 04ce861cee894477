/*
 * Shows a planet's title, an energy and stage line, a background bar sized to the title and a
 * clear or new icon; Planet calls SetTitle to fill these and SetAlpha to fade them.
 */
using UnityEngine;
using System.Collections;

public class Planet_Text : MonoBehaviour
{
    UILabel m_pTitle;
    UILabel m_pLabel_Temp;

    UISprite m_pBar;
    UISprite m_pClearSprite;
    bool m_bResourceLoadComplete;

    bool m_bIsInit;

    // Use this for initialization
    IEnumerator LoadAtlas()
    {
        UIAtlas pAtlas;

        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_02", out pAtlas))
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        m_pBar.atlas = pAtlas;

        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_01", out pAtlas))
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        m_pClearSprite.atlas = pAtlas;
        m_bResourceLoadComplete = true;
    }

    bool m_bDestroying = false;
    void OnDestroy()
    {
        // Clears the atlases only once, and only after LoadAtlas has assigned both.
        if (m_bDestroying || m_bResourceLoadComplete == false) return;
        m_bDestroying = true;

        m_pBar.atlas = null;
        m_pClearSprite.atlas = null;
        m_bResourceLoadComplete = false;
    }

    void Initialize()
    {
        if (m_bIsInit)
            return;

        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

        m_pTitle = transform.Find("Label_Title").GetComponent<UILabel>();
        m_pLabel_Temp = transform.Find("Label_Temp").GetComponent<UILabel>();
        m_pBar = transform.Find("Sprite").GetComponent<UISprite>();
        m_pClearSprite = transform.Find("Sprite_Clear").GetComponent<UISprite>();

        StartCoroutine(LoadAtlas());
        m_bIsInit = true;
    }

    public void SetTitle(string strTitle, int iEnergy, int iEnergy2, int iBattle, bool bComplete, bool bNew)
    {
        Initialize();
        m_pClearSprite.alpha = 0;
        m_pTitle.text = strTitle;
        m_pLabel_Temp.text = string.Format(StringManager.GetGameString(200), iEnergy, iBattle);

        // The bar width follows the scaled title width with a floor of 180, so a 150-wide title at
        // scale 1 gets a 180-wide bar.
        int iWidth = (int)(m_pTitle.transform.localScale.x * m_pTitle.width);

        if (iWidth < 180)
            iWidth = 180;

        m_pBar.width = iWidth;

        if (bComplete)
        {
            m_pClearSprite.alpha = 1;
            m_pClearSprite.spriteName = "Icon_Clear";
        }
        // When both flags are set, the new icon replaces the clear icon; with neither, the icon
        // stays at alpha 0 with no sprite name.
        if (bNew)
        {
            m_pClearSprite.alpha = 1;
            m_pClearSprite.spriteName = "Icon_New";
        }

        if (!bComplete && !bNew)
            m_pClearSprite.spriteName = string.Empty;

    }

    /// <summary>
    /// Finds the children itself without SetFont or atlas loading, so it works before Initialize;
    /// it also sets the icon alpha, which SetTitle resets to 0 unless a flag is set.
    /// </summary>
    public void SetAlpha(float fAlpha)
    {
        if (m_pTitle == null)
        {
            m_pTitle = transform.Find("Label_Title").GetComponent<UILabel>();
            m_pLabel_Temp = transform.Find("Label_Temp").GetComponent<UILabel>();
            m_pBar = transform.Find("Sprite").GetComponent<UISprite>();
            m_pClearSprite = transform.Find("Sprite_Clear").GetComponent<UISprite>();
        }


        m_pTitle.alpha = fAlpha;
        m_pBar.alpha = fAlpha;
        m_pClearSprite.alpha = fAlpha;
        m_pLabel_Temp.alpha = fAlpha;
    }
}

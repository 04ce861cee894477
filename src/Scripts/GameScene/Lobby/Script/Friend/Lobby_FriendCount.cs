/*
 * Shows the friend count as now/max. When the count reaches the maximum, it pulses the label
 * between red and white until ShowCount gets a lower count or DestroyNow is called.
 */
using UnityEngine;
using System.Collections;

public class Lobby_FriendCount : MonoBehaviour
{
    UILabel m_pFriendCount;
    UISprite m_pSpriteBox;

    bool m_bAnimation;
    bool m_bResourceLoadComplete;

    bool m_bDestroying = false;

    /// <summary>
    /// Polls every 0.01 seconds until the title-bar atlas is ready, then assigns it to the box
    /// sprite.
    /// </summary>
    IEnumerator LoadResource()
    {
        UIAtlas pAtlas;

        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_TitleBar", out pAtlas))
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        m_pSpriteBox.atlas = pAtlas;
        m_bResourceLoadComplete = true;
    }

    void OnDestroy()
    {
        if (m_bDestroying || m_bResourceLoadComplete == false) return;
        m_bDestroying = true;

        m_pSpriteBox.atlas = null;
        m_bResourceLoadComplete = false;
    }

    IEnumerator ColorAnimation()
    {
        float fColor = 0;
        float fColorAdd = 0.1f;
        Color cColor = new Color(1, 1, 1, 1);

        // Green and blue move together by 0.1 per 0.05-second wait, turning back at 1 and at 0
        // while red stays at 1; clearing m_bAnimation ends the loop at its next check.
        while (m_bAnimation)
        {
            cColor.g = fColor;
            cColor.b = fColor;

            m_pFriendCount.color = cColor;

            yield return StartCoroutine(RUtil._WaitForSecound(0.05f));

            fColor += fColorAdd;
            if (fColor > 1)
            {
                fColorAdd = -0.1f;
                fColor = 1;
            }
            else if (fColor < 0)
            {
                fColorAdd = 0.1f;
                fColor = 0;
            }
        }
    }

    public void ShowCount(int iNowCount, int iMaxCount)
    {
        if (m_pFriendCount == null)
        {
            GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);
            m_pFriendCount = transform.Find("Label").GetComponent<UILabel>();
        }

        // The box atlas load starts only the first time, while the sprite is still unset.
        if (m_pSpriteBox == null)
        {
            m_pSpriteBox = transform.Find("Sprite").GetComponent<UISprite>();

            StartCoroutine(LoadResource());
        }

        m_pFriendCount.text = string.Format("{0}/{1}", iNowCount, iMaxCount);
        gameObject.SetActive(true);

        if (iNowCount >= iMaxCount)
        {
            m_bAnimation = true;
            StartCoroutine(ColorAnimation());
        }
        else
        {
            m_bAnimation = false;
        }
    }

    public void DestroyNow()
    {
        m_bAnimation = false;
        Destroy(this.gameObject);
    }
}

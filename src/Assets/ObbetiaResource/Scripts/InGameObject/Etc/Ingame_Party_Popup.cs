/*
 * Shows a text popup on a background sprite that is resized to fit the label. The first SetText or
 * Show call looks up the child label and sprite, so either method can be called first.
 */
using UnityEngine;

public class Ingame_Party_Popup : MonoBehaviour
{
    private UILabel m_pLabel;
    private UISprite m_pSprite;
    private bool m_bInitialize = false;
    private void Initialize()
    {
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
        m_pLabel = transform.Find("Label").GetComponent<UILabel>();
        m_pSprite = transform.Find("Sprite").GetComponent<UISprite>();
        m_bInitialize = true;
    }
    public void SetText(string strText)
    {
        if (!m_bInitialize)
            Initialize();
        m_pLabel.text = strText;
        // The sprite is padded 50 units past the label on each axis, so a 200x30 label gives a
        // 250x80 sprite.
        m_pSprite.width = (int)(m_pLabel.localSize.x + 50.0f);
        m_pSprite.height = (int)(m_pLabel.localSize.y + 50.0f);
        Vector3 vPos = Vector3.zero;
        // The label is moved left by half its width and raised 24 units, so a 200-wide label sits
        // at x -100.
        vPos.x = m_pLabel.localSize.x / -2.0f;
        vPos.y = 24.0f;
        m_pLabel.transform.localPosition = vPos;
    }
    public void Show(bool bShow)
    {
        if (!m_bInitialize)
            Initialize();
        if (bShow)
        {
            m_pSprite.alpha = 1.0f;
            m_pLabel.alpha = 1.0f;
        }
        else
        {
            m_pSprite.alpha = 0.0f;
            m_pLabel.alpha = 0.0f;
        }
    }
}

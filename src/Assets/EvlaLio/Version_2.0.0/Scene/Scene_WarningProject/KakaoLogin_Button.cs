/*
 * Shows or hides the child named Base, which is found once on the first Show call. A click on
 * Sprite_KakaoLogin hides it. GetIsShow returns the last requested state, and returns true before
 * any Show call.
 */
using UnityEngine;

public class KakaoLogin_Button : OnClick_Parent
{
    Transform m_pTransform_Base;

    bool m_bInit;
    bool m_bIsShow = true;

    void Initialize()
    {
        if (m_bInit)
            return;

        m_bInit = true;
        m_bIsShow = true;

        m_pTransform_Base = transform.Find("Base");
    }

    public void Show(bool bShow = true)
    {
        Initialize();
        m_bIsShow = bShow;
        m_pTransform_Base.gameObject.SetActive(bShow);
    }

    public bool GetIsShow()
    {
        return m_bIsShow;
    }

    public override void OnChildClick(string ObjectName)
    {
        if (ObjectName == "Sprite_KakaoLogin")
        {
            Show(false);
        }
    }
}

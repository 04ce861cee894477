/*
 * Lets the user drag the agreement text. On press, a coroutine follows the mouse's vertical
 * movement every 0.01 s. It clamps the text between 0 and a maximum and moves the scroll bar in
 * proportion. Once a drag strays more than 5 units from its start, m_bMoving blocks the agree
 * click until the next press. The agree click sets m_bIsReadAll and calls
 * RUtil.SetUserAgreement(2).
 */
using UnityEngine;
using System.Collections;

public class ScrollContent : OnClick_Parent
{
    Vector3 m_vPressPos;
    bool m_bPressed;
    bool m_bMoving;             // 드래그 상황인지 구분

    float m_fMaxHeight;         // 최고 높이
    float m_fMinHeight;         // 최저 높이

    float m_fScrollBarMaxHeight;
    float m_fScrollBarMinHeight;

    UILabel m_pAgreementContents;
    UILabel m_pAgreeBtnText;
    UISprite m_pAgreeBtn;
    UISprite m_pScrollBar;
    UISprite m_pScrollBar_Back;

    public bool m_bIsReadAll;

    void Start()
    {
        m_pAgreeBtn = transform.Find("Sprite_Agree").GetComponent<UISprite>();
        m_pAgreeBtn.alpha = 1f;
        m_pAgreeBtnText = transform.Find("Label_AgreeAll").GetComponent<UILabel>();
        m_pAgreeBtnText.alpha = 1f;
        m_pScrollBar = transform.Find("Sprite_ScrollBar").GetComponent<UISprite>();
        m_pScrollBar_Back = transform.Find("Sprite_ScrollBar_Back").GetComponent<UISprite>();

        // Keeps the bar's centre inside its track. For example, a track of 400 and a bar of 100
        // give a range from 150 to -150.
        m_fScrollBarMaxHeight = m_pScrollBar_Back.transform.localScale.y / 2f - m_pScrollBar.transform.localScale.y / 2f;
        m_fScrollBarMinHeight = m_fScrollBarMaxHeight * -1f;

        Vector3 vTemp = m_pScrollBar.transform.localPosition;
        vTemp.y = m_fScrollBarMaxHeight;
        m_pScrollBar.transform.localPosition = vTemp;
    }

    void Update()
    {
    }

    public override void OnChildClick(string ObjectName)
    {
        if (m_bMoving)
            return;
        // The agree button is accepted only while its alpha is above 0.5.
        if (ObjectName.CompareTo("Sprite_Agree") == 0 && m_pAgreeBtn.alpha > 0.5f)
        {
            m_bIsReadAll = true;
            RUtil.SetUserAgreement(2);
        }
    }

    public override void OnChildPress(string ObjectName, bool bPressed)
    {
        m_bPressed = bPressed;
        m_vPressPos = Input.mousePosition;

        if (bPressed)
        {
            m_bMoving = false;
            StartCoroutine(OnPressCheck());
        }
    }
    IEnumerator OnPressCheck()
    {
        m_pAgreementContents = transform.parent.Find("Agreement_Contents/Agreement_Position/Agreement").GetComponent<UILabel>();

        // Worked example: a label relativeSize.y of 60 gives a maximum of 60*23-820 = 560.
        m_fMaxHeight = m_pAgreementContents.relativeSize.y * 23f - 820f;
        
        Vector3 vPos = m_pAgreementContents.transform.localPosition;
        float fBasePos = vPos.y;

        while (m_bPressed)
        {
            // Only the change since the last step is added, and the reference point moves each
            // step, so the scroll follows the pointer smoothly.
            vPos.y += Input.mousePosition.y - m_vPressPos.y;
            m_vPressPos = Input.mousePosition;
            // Clamping to the maximum comes before clamping to 0, so a negative maximum leaves the
            // text at 0.
            if (vPos.y > m_fMaxHeight)
            {
                vPos.y = m_fMaxHeight;
                m_pAgreeBtn.alpha = 1f;
                m_pAgreeBtnText.alpha = 1f;
            }
            if (vPos.y < 0)
            {
                vPos.y = 0;
            }
            m_pAgreementContents.transform.localPosition = vPos;
            float fPos = m_pAgreementContents.transform.localPosition.y / m_fMaxHeight;
            Vector3 vTemp = m_pScrollBar.transform.localPosition;
            // A position of 0 puts the bar at the top and the maximum puts it at the bottom. With
            // the 150 range, halfway is 0.
            vTemp.y = m_fScrollBarMaxHeight + (m_fScrollBarMinHeight - m_fScrollBarMaxHeight)*fPos ;
            m_pScrollBar.transform.localPosition = vTemp;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            // The first press is compared with the start position. Once the drag exceeds 5 units
            // the flag stays true until the next press, so the click ending a drag is ignored.
            if (fBasePos + 5 < vPos.y || fBasePos - 5 > vPos.y)
            {
                m_bMoving = true;
            }
        }
    }
}

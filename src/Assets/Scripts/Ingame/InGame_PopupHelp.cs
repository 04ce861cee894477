/*
 * Shows an in-game help or notice message box and runs a follow-up when it closes. OpenHelpPopup
 * lazily initializes the font, the message box prefab and the game manager, then creates a scroll
 * box under the grandparent. It fills the box with text chosen by message type, sets its style,
 * opens it and starts _WaitClose. _WaitClose polls every 0.01 s until the box closes, then calls
 * Victory for type 0 or the continue popup for type 2. Any child click closes the box.
 */
using UnityEngine;
using System.Collections;

public class InGame_PopupHelp : OnClick_Parent
{

    private int m_iIndex = 0;

    bool m_bIsInit;
    void Initialize()
    {
        if (m_bIsInit) return;
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        m_pGameObjectMessageBox_Scroll = Resources.Load("Prefeb/Public/Prefab_MessageBox_Scroll") as GameObject;
        RUtil.GetIngameManager(transform.parent, out m_pIngameManager);

        m_bIsInit = true;
    }
    public override void OnChildClick(string ObjectName)
    {
        CloseHelpPopup();
    }
    Ingame_Manager m_pIngameManager;
    bool m_bShow;
    public void OpenHelpPopup(int iMessageType)
    {
        Initialize();
        m_bShow = true;

        GameObject objMessageBox_Scroll = (GameObject)Instantiate(m_pGameObjectMessageBox_Scroll);
        objMessageBox_Scroll.transform.parent = transform.parent.parent;
        objMessageBox_Scroll.transform.localPosition = Vector3.zero;
        objMessageBox_Scroll.transform.localScale = Vector3.one;
        m_pMessageBox_Scroll = objMessageBox_Scroll.GetComponent<MessageBox_Scroll>();
        // Moves the box's base panel down and forward inside the new popup.
        m_pMessageBox_Scroll.transform.Find("MessageBox_Base").localPosition = new Vector3(0, -260f, -70f);

        m_iIndex = iMessageType;

        int style = 0;


        switch (iMessageType)
        {
            case 0:
                {
                    // Type 0 picks a random group from 1 to 3, then a random entry from 1 to the
                    // group's count. Group 2 with entry 3 gives 618000 + 200 + 3 = 618203.
                    int iLangind = 618000;
                    int iLangendIndex = Random.Range(1, 4);
                    int iRangeEnd;
                    int iRangeStart = StringManager.GetSubStringCount(iLangind + iLangendIndex, out iRangeEnd);
                    iRangeStart = Random.Range(0, iRangeStart) + 1;

                    iLangind = iLangind + (iLangendIndex * 100) + iRangeStart;

                    m_pMessageBox_Scroll.SetTitle(StringManager.GetGameStringTitle(iLangind));
                    m_pMessageBox_Scroll.SetContext(StringManager.GetGameStringContents(iLangind));
                    style = 3;
                    break;
                }
            case 1:
                m_pMessageBox_Scroll.SetContext(StringManager.GetGameString(2009));
                style = 0;
                break;

            case 2:
                m_pMessageBox_Scroll.SetContext(StringManager.GetGameString(2007));//continue
                style = 2;
                break;
            // Type 3 shows the same text and style as type 2, but only type 2 leads to the
            // continue popup afterwards.
            case 3:
                m_pMessageBox_Scroll.SetContext(StringManager.GetGameString(2007));//continue
                style = 2;
                break;
            default:
                m_pMessageBox_Scroll.SetContext(StringManager.GetGameString(2009));
                style = 0;
                break;
        }

        m_pMessageBox_Scroll.SetStyle(style);
        gameObject.SetActive(true);
        m_pMessageBox_Scroll.OpenBox();

        StartCoroutine(_WaitClose());
    }
    public bool IsShow()
    {
        return m_bShow;
    }
    public void CloseHelpPopup()
    {
        // Only closes the box; _WaitClose notices the close and runs the follow-up.
        m_pMessageBox_Scroll.CloseBox();
    }

    IEnumerator _WaitClose()
    {
        while (m_pMessageBox_Scroll.GetIsOpen())
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        // The type kept in m_iIndex decides the follow-up after closing; other types only reset
        // the shown flag.
        if (m_iIndex == 0)
            m_pIngameManager.Victory();
        else if (m_iIndex == 2)
        {
            m_pIngameManager.m_pPopupManager.ContinuePopup();

        }
        m_bShow = false;
    }
    private MessageBox_Scroll m_pMessageBox_Scroll;
    GameObject m_pGameObjectMessageBox_Scroll;
}

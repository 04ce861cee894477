/*
 * Runs an in-game gem purchase menu as one coroutine, CheckItem. It builds a title and six entries
 * from prefabs, waits for two lobby atlases, slides the entries in, then polls until a click
 * arrives. OnClick records an entry's button index; OnChildClick on "Back1" records 999. Both set
 * m_bClick, which the coroutine waits on. Any index other than 999 starts a purchase through
 * GameManager, and then the title hides and the entries slide out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameGemstoneBuy : OnClick_Parent
{
    Transform m_pTransform_List_Base = null;
        
    UIAtlas m_pAtlas04 = null;
    UIAtlas m_pAtlasTitle = null;
    
    bool    m_bClick = false;
        
    private        List<Select_List_Context> m_pList = new List<Select_List_Context>();
    private        int                       m_iButton = -1;
    
    public int GetButtonIndex()
    {
        return m_iButton;
    }

    public IEnumerator CheckItem()
    {
        GameObject pObjPrefeb = Resources.Load("Prefeb/Prefeb_GemBar") as GameObject;
        GameObject pObjPrefeb_Title = Resources.Load("Prefeb/Game/Menu/GemStoneBuyTitle") as GameObject;
        
        GameObject gmTitleObj = Instantiate(pObjPrefeb_Title) as GameObject;       
        gmTitleObj.transform.parent = transform;
        gmTitleObj.transform.localScale = Vector3.one;
        gmTitleObj.transform.localPosition = new Vector3(-720.0f, 120.0f, 0);
        Char_ButtonMoving pTitle = gmTitleObj.GetComponent<Char_ButtonMoving>();

        // Both atlases are polled every 0.01 s. CreateNewContextGem passes m_pAtlas04 to each
        // entry, so the atlas must be loaded before the entries are created.
        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_04", out m_pAtlas04))
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        
        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_TitleBar", out m_pAtlasTitle))
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        pTitle.transform.Find("Back1").GetComponent<UISprite>().atlas = m_pAtlasTitle;
        pTitle.transform.Find("Sprite").GetComponent<UISprite>().atlas = m_pAtlasTitle;

         pTitle.Show(true);
         
        // List_Base must be found before CreateNewContextGem parents the entries to it.
        m_pTransform_List_Base = transform.Find("List_Base");

        CreateNewContextGem(pObjPrefeb, 0, 1, StringManager.GetGameString(820006, -1));
        CreateNewContextGem(pObjPrefeb, 1, 6, StringManager.GetGameString(820007, -1));
        CreateNewContextGem(pObjPrefeb, 2, 12, StringManager.GetGameString(820008, -1));
        CreateNewContextGem(pObjPrefeb, 3, 30, StringManager.GetGameString(820009, -1));
        CreateNewContextGem(pObjPrefeb, 4, 60, StringManager.GetGameString(820010, -1));
        CreateNewContextGem(pObjPrefeb, 5, 85, StringManager.GetGameString(820011, -1));



        // Each entry starts moving to the centre 0.05 s after the previous one, giving a staggered
        // entrance.
        for (int i = 0; i < m_pList.Count; ++i)
        {
            m_pList[i].MoveToCenter(true);
            yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
        }

        while (!m_bClick)
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));


        // 999 is the value OnChildClick sets for "Back1", so that click skips the purchase and
        // goes straight to hiding.
        if (m_iButton != 999)
        {
            yield return StartCoroutine(_GemStoneBuy());
        }

        pTitle.Show(false);
        yield return StartCoroutine(HideItems());

    }
    /// <summary>
    /// Places entry iButtonIndex at x 720 and y = index × -130, so index 3 sits at y -390. The
    /// reward comes from the count: 6→3, 12→5, 30→10, 60→22, 85→35, and any other count, including
    /// 1, gives 1. The bonus text is appended only while Info_iPayedCount is below 1.
    /// </summary>
    void CreateNewContextGem(GameObject GemBuyPrefep, int iButtonIndex, int iCount, string strValue)
    {
        GameObject pObj = Instantiate(GemBuyPrefep) as GameObject;
        pObj.transform.parent = m_pTransform_List_Base;
        pObj.transform.localScale = Vector3.one;
        pObj.transform.localPosition = new Vector3(720.0f, iButtonIndex * -130.0f, 0);
        
        Select_List_Context pList = pObj.GetComponent("Select_List_Context") as Select_List_Context;

        int Reward = 0;

        switch (iCount)
        {
            case 6:
                Reward = 3;
                break;
            case 12:
                Reward = 5;
                break;
            case 30:
                Reward = 10;
                break;
            case 60:
                Reward = 22;
                break;
            case 85:
                Reward = 35;
                break;
            default:
                Reward = 1;
                break;
        }

        string bonus = string.Empty;
        if (InfoMyChar.Info_iPayedCount < 1 && Reward > 0)
        {
            bonus = string.Format(StringManager.GetGameString(97, -1), Reward);
        }

        string str = string.Format(StringManager.GetGameString(311002, -1), iCount) + bonus;
        pList.SetGemData(str, strValue, m_pAtlas04, 0);
        // SetIndex receives the list count before Add, so each entry's index equals its position
        // in m_pList.
        pList.SetIndex(m_pList.Count);
        pList.SetButtonIndex(iButtonIndex);
        pList.MoveFront(1000);
        
        m_pList.Add(pList);
    }
    /// <summary>
    /// Stores the chosen index and sets m_bClick, which ends the wait loop in CheckItem.
    /// </summary>
    void OnClick(int iIndex)
    {
        m_iButton = iIndex;
        m_bClick = true;
    }

    void OnPress(int iIndex)
    {

    }
    void OnRelease(int iIndex)
    {

    }
    public override void OnChildClick(string ObjectName)
    {
        switch (ObjectName)
        {
            case "Back1":
                m_bClick = true;
                m_iButton = 999;
                break;
        }
    }
    /// <summary>
    /// Starts each entry's slide to the right 0.05 s apart without waiting for it, then waits for
    /// the last entry's slide. This way CheckItem finishes only once that final slide has run. With
    /// an empty list, only the initial wait happens.
    /// </summary>
    IEnumerator HideItems()
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.05f));

        if (m_pList.Count > 0)
        {
            for (int i = 0; i < m_pList.Count - 1; ++i)
            {
                StartCoroutine(m_pList[i]._MoveToRight());
                yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
            }
            yield return StartCoroutine(m_pList[m_pList.Count-1]._MoveToRight());
        }
    }
    IEnumerator _GemStoneBuy()
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        // The button index is shifted by one, so entry 0 requests gem string 1. A string of three
        // characters or fewer skips the purchase.
        string strGem = DevelopInfo.GetGemString(m_iButton + 1);

        if (strGem.Length > 3)
        {
            yield return StartCoroutine(GameManager.Instance._Ingame_GemBuy(strGem));
        }
    }
}

/*
 * Runs the lobby sell popup. It has two windows on one panel that slide in and out: a confirm
 * window showing up to ten robots queued for sale, and a warning window. Initialize finds child
 * labels by path and fills them with localized strings. It also builds ten icon slots from a
 * prefab in a 5x2 grid. The open and close methods share m_bIsOpen and m_bIsMove, so a window
 * opens only while none is open or sliding. OK on the confirm window runs SellItem, which sends
 * the queued server indices and the gold total, waits for the reply, then closes, clears the sell
 * list and refreshes the lobby; OK on the warning window swaps to the confirm window.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Inventory_Sell : OnClick_Parent
{
    /// <summary>
    /// Ten icon slots; slot i shows the robot whose inventory index is InfoMyChar.m_iSellList[i].
    /// </summary>
    private Lobby_Inventory_Sell_Item[] m_pSell_Item = new Lobby_Inventory_Sell_Item[10];

    /// <summary>
    /// Text1 and Btn1 labels live under Confirm_Base; Text2 and Btn2 under Warnning_Base.
    /// </summary>
    private UILabel[] m_pLabel_Text1 = new UILabel[3]; 
    private UILabel[] m_pLabel_Btn1 = new UILabel[2];
    private UILabel[] m_pLabel_Text2 = new UILabel[3];
    private UILabel[] m_pLabel_Btn2 = new UILabel[2];
    private GameObject m_pGameObject_Sell_Item;

    private UIPanel m_pPanel_Confirm;
    private Transform m_pTransform_Confirm_Base;
    private UILabel m_pLabel_Title1;
    private UISprite m_pBackground;

    private Transform m_pTransform_Warnning_Base;
    private UILabel m_pLabel_Title2;

    /// <summary>
    /// Grid positions recorded when the slots are created, so SetSellWnd can restore them after the
    /// single-row layout has moved the icons.
    /// </summary>
    private Vector3[] m_vMonsterIconPos = new Vector3[ 10 ];

    /// <summary>
    /// 115 serves as column spacing, row spacing, and the amount the window shrinks and the title
    /// drops in the single-row layout.
    /// </summary>
    private float m_fMonsterIconOffset = 115;
    private float m_fMonsterIconFirstRowY = 200;
    /// <summary>
    /// Background height and title y are read once in Initialize and serve as the full two-row
    /// baseline that SetSellWnd subtracts from.
    /// </summary>
    private float m_fWndHeight;
    private float m_fTitleHeight;
    /// <summary>
    /// m_bIsMove is true while a slide coroutine runs; m_bIsOpen is true while a window is meant to
    /// be showing.
    /// </summary>
    private bool m_bIsMove;
    private bool m_bIsOpen;
    private int m_iPrice;
    /// <summary>
    /// Set to 1 when the confirm window opens and 2 when the warning opens; closing does not reset
    /// it.
    /// </summary>
    private int m_iWitchWndPopup;

    private UI_LobbyManager m_pLobbyManager;
    private bool m_bInitialize = false;

    public void Initialize()
    {
        GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );

        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);

        if (m_pPanel_Confirm == null)
        {
            m_pPanel_Confirm = transform.Find("Panel_Confirm").GetComponent<UIPanel>();
        }

        if (m_pTransform_Confirm_Base == null)
        {
            m_pTransform_Confirm_Base = m_pPanel_Confirm.transform.Find("Confirm_Base");
            // Both bases start parked at x=720, the off-screen spot OpenPanel slides from and
            // ClosePanel returns to.
            Vector3 temp = m_pTransform_Confirm_Base.localPosition;
            temp.x = 720;
            m_pTransform_Confirm_Base.localPosition = temp;
        }

        if (m_pTransform_Warnning_Base == null)
        {
            m_pTransform_Warnning_Base = m_pPanel_Confirm.transform.Find("Warnning_Base");
            Vector3 temp = m_pTransform_Warnning_Base.localPosition;
            temp.x = 720;
            m_pTransform_Warnning_Base.localPosition = temp;
        }

        if (m_pGameObject_Sell_Item == null)
        {
            m_pGameObject_Sell_Item = Resources.Load("Prefeb/Lobby/Inventory_Sell_Item") as GameObject;
        }
        // Column is i%5 and row is i/5; for example i=0 lands at (-230, 200) and i=7 at (0, 85).
        for (int i = 0; i < 10; i++)
        {
            if (m_pSell_Item[i] == null)
            {
                GameObject pObj = Instantiate(m_pGameObject_Sell_Item) as GameObject;

                pObj.transform.parent = m_pTransform_Confirm_Base;
                pObj.transform.localPosition = Vector3.zero;
                pObj.transform.localScale = Vector3.one;

                m_pSell_Item[i] = pObj.GetComponent<Lobby_Inventory_Sell_Item>();

                Vector3 temp;
                temp.x = (-2 + i % 5) * m_fMonsterIconOffset;
                temp.y = m_fMonsterIconFirstRowY - m_fMonsterIconOffset * (i / 5);
                temp.z = 0;
                pObj.transform.localPosition = temp;
                m_vMonsterIconPos[i] = pObj.transform.localPosition;
            }
        }

        if (m_pLabel_Title1 == null)
        {
            m_pLabel_Title1 = transform.Find("Panel_Confirm/Confirm_Base/Label_Title").GetComponent<UILabel>();
            m_pLabel_Title1.text = StringManager.GetGameString(214001);
            // Baseline y for the title; SetSellWnd moves the title relative to it.
            m_fTitleHeight = m_pLabel_Title1.transform.localPosition.y;
        }

        if (m_pLabel_Title2 == null)
        {
            m_pLabel_Title2 = transform.Find("Panel_Confirm/Warnning_Base/Label_Title").GetComponent<UILabel>();
            m_pLabel_Title2.text = StringManager.GetGameString(214005);
        }

        for (int i = 0; i < 3; i++)
        {
            if (m_pLabel_Text1[i] == null)
            {
                m_pLabel_Text1[i] = transform.Find("Panel_Confirm/Confirm_Base/Label_Text" + (i + 1).ToString()).GetComponent<UILabel>();
                // The three text labels take consecutive string ids starting at 214002 for
                // confirm, and starting at 214006 for warning.
                m_pLabel_Text1[i].text = StringManager.GetGameString(214002 + i);
            }
        }

        for (int i = 0; i < 3; i++)
        {
            if (m_pLabel_Text2[i] == null)
            {
                m_pLabel_Text2[i] = transform.Find("Panel_Confirm/Warnning_Base/Label_Text" + (i + 1).ToString()).GetComponent<UILabel>();
                m_pLabel_Text2[i].text = StringManager.GetGameString(214006 + i);
            }
        }

        if (m_pLabel_Btn1[0] == null)
        {
            m_pLabel_Btn1[0] = transform.Find("Panel_Confirm/Confirm_Base/Label_OK").GetComponent<UILabel>();
            m_pLabel_Btn1[0].text = StringManager.GetGameString(50001);
        }

        if (m_pLabel_Btn1[1] == null)
        {
            m_pLabel_Btn1[1] = transform.Find("Panel_Confirm/Confirm_Base/Label_Cancel").GetComponent<UILabel>();
            m_pLabel_Btn1[1].text = StringManager.GetGameString(50002);
        }

        if (m_pLabel_Btn2[0] == null)
        {
            m_pLabel_Btn2[0] = transform.Find("Panel_Confirm/Warnning_Base/Label_OK").GetComponent<UILabel>();
            m_pLabel_Btn2[0].text = StringManager.GetGameString(50001);
        }

        if (m_pLabel_Btn2[1] == null)
        {
            m_pLabel_Btn2[1] = transform.Find("Panel_Confirm/Warnning_Base/Label_Cancel").GetComponent<UILabel>();
            m_pLabel_Btn2[1].text = StringManager.GetGameString(50002);
        }

        if (m_pBackground == null)
        {
            m_pBackground = transform.Find("Panel_Confirm/Confirm_Base/BackGround").GetComponent<UISprite>();
            // Full two-row window height, captured before SetSellWnd shrinks the background.
            m_fWndHeight = m_pBackground.height;
        }

        m_bInitialize = true;
	}

    void OnDestroy()
    {

    }

    public bool GetIsPopup()
    {
        return m_bIsOpen;
    }

	/// <summary>
	/// Lays out the confirm window for the current sell list and writes the price into the middle
	/// text line.
	/// </summary>
	public void SetSellWnd(int iPrice)
	{
        if (m_bInitialize)
        {
            Initialize();
        }

        // More than five queued robots use the full 5x2 grid, with the title and background at
        // their baseline.
        if (InfoMyChar.GetSellListCount() > 5)
        {
            for (int i = 0; i < 10; i++)
            {
                m_pSell_Item[i].transform.localPosition = m_vMonsterIconPos[ i ];

                // -1 marks an empty sell-list slot, whose icon is hidden.
                if (InfoMyChar.m_iSellList[i] != -1)
                {
                    _TInventoryRobot pRobotData = InfoMyChar.GetRobotData(InfoMyChar.m_iSellList[i]);

                    m_pSell_Item[i].SetRobot(pRobotData, true);
                    m_pSell_Item[i].Show(true);
                }
                else
                {
                    m_pSell_Item[i].Show(false);
                }
            }

            Vector3 temp = m_pLabel_Title1.transform.localPosition;
            temp.y = m_fTitleHeight;
            m_pLabel_Title1.transform.localPosition = temp;

            m_pBackground.height = (int)m_fWndHeight;
        }
        else
        {
            // Five or fewer use one centred row 115 below the first grid row, filled right to left
            // from slot 0.
            for (int i = 0; i < 5; i++)
            {
                m_pSell_Item[i].transform.localPosition = m_vMonsterIconPos[i];

                Vector3 vTemp = m_pSell_Item[i].transform.localPosition;
                vTemp.y -= m_fMonsterIconOffset;

                float m_fOffset = 0.0f;

                if (InfoMyChar.GetSellListCount() % 2 == 0)
                {
                    m_fOffset = -(m_fMonsterIconOffset / 2);
                }

                // Count 4 gives offset -57.5, so x = -57.5 + (2 - i)*115, which puts slots 0..3 at
                // 172.5, 57.5, -57.5, -172.5; count 3 gives x = (1 - i)*115, which puts them at
                // 115, 0, -115.
                vTemp.x = m_fOffset + (InfoMyChar.GetSellListCount() / 2 - i) * m_fMonsterIconOffset;
                m_pSell_Item[i].transform.localPosition = vTemp;

                if (InfoMyChar.m_iSellList[i] != -1)
                {
                    _TInventoryRobot pRobotData = InfoMyChar.GetRobotData(InfoMyChar.m_iSellList[i]);

                    m_pSell_Item[i].SetRobot(pRobotData, true );
                    m_pSell_Item[i].Show(true);
                }
                else
                {
                    m_pSell_Item[i].Show(false);
                }
            }

            // The second row is always hidden in this layout.
            for (int i = 5; i < 10; i++)
            {
                m_pSell_Item[i].Show(false);
            }

            Vector3 temp = m_pLabel_Title1.transform.localPosition;
            // The title drops and the background shrinks by one row so the window hugs the single
            // row.
            temp.y = m_fTitleHeight - m_fMonsterIconOffset;
            m_pLabel_Title1.transform.localPosition = temp;

            m_pBackground.height = (int)(m_fWndHeight - m_fMonsterIconOffset);
        }

        // String 214003 is used as a format with the price inserted, replacing the plain text set
        // in Initialize.
        m_pLabel_Text1[1].text = string.Format(StringManager.GetGameString(214003), iPrice);
	}

    public void OpenConFirm(int iPrice)
    {
        if (m_bInitialize)
        {
            Initialize();
        }

        // The price is stored even when the guard below refuses to open, so Btn_OK2 can pass it on
        // later.
        m_iPrice = iPrice;

        if (!m_bIsMove && !m_bIsOpen)
        {
            m_bIsOpen = true;
            m_bIsMove = true;

            // Contents are filled before the slide starts so they appear already laid out while
            // moving.
            SetSellWnd( iPrice );

            StartCoroutine(OpenPanel(m_pTransform_Confirm_Base));
            m_iWitchWndPopup = 1;
        }
    }

    public void CloseConFirm()
    {
        if (m_bInitialize)
        {
            Initialize();
        }
        // Hides the loading circle that Btn_OK and SellItem show.
        GameManager.Instance.HideLoadingCicle(false);
        // Cleared before the guard, so a close asked for during a slide marks the window closed
        // even though no slide back starts.
        m_bIsOpen = false;

        if (!m_bIsMove)
        {
            m_bIsMove = true;
            StartCoroutine(ClosePanel(m_pTransform_Confirm_Base));
        }
    }

    public void OpenWarnning(int iPrice)
    {
        if (m_bInitialize)
        {
            Initialize();
        }

        // The warning window does not call SetSellWnd; the stored price is used when Btn_OK2 opens
        // the confirm window.
        m_iPrice = iPrice;

        if (!m_bIsMove && !m_bIsOpen)
        {
            m_bIsOpen = true;
            m_bIsMove = true;
            StartCoroutine(OpenPanel(m_pTransform_Warnning_Base));
            m_iWitchWndPopup = 2;
        }
    }

    public void CloseWarnning()
    {
        if (m_bInitialize)
        {
            Initialize();
        }

        m_bIsOpen = false;

        if (!m_bIsMove)
        {
            m_bIsMove = true;
            StartCoroutine(ClosePanel(m_pTransform_Warnning_Base));
        }
    }

    /// <summary>
    /// Slides the base from x=720 to 0 over 0.1 seconds, then releases m_bIsMove.
    /// </summary>
    private IEnumerator OpenPanel(Transform pTrans)
    {
        if (m_bInitialize)
        {
            Initialize();
        }

        Vector3 vTemp = pTrans.localPosition;
        float fStartTime = Time.time;

        while (Time.time - fStartTime < 0.1f)
        {
            // At 7200 units per second for 0.1 s the base covers exactly 720; at t=0.05 it sits at
            // x=360.
            vTemp.x = 720 - 7200 * (Time.time - fStartTime);
            pTrans.localPosition = vTemp;

            yield return new WaitForEndOfFrame();
        }

        // The snap to 0 sets the exact final spot, since the last frame rarely lands on t=0.1.
        vTemp.x = 0;
        pTrans.localPosition = vTemp;

        m_bIsMove = false;
    }

    private IEnumerator ClosePanel(Transform pTrans)
    {
        if (m_bInitialize)
        {
            Initialize();
        }

        Vector3 vTemp = pTrans.localPosition;
        float fStartTime = Time.time;

        while (Time.time - fStartTime < 0.1f)
        {
            // The mirror of OpenPanel: x goes 0 to 720 over 0.1 s, then snaps to 720 off screen.
            vTemp.x = 7200 * (Time.time - fStartTime);
            pTrans.localPosition = vTemp;

            yield return new WaitForEndOfFrame();
        }

        vTemp.x = 720;
        pTrans.localPosition = vTemp;

        m_bIsMove = false;
    }

    /// <summary>
    /// Returns 1 for the confirm window or 2 for the warning window, whichever was opened last.
    /// </summary>
    public int GetWitchWndPopup()
    {
        return m_iWitchWndPopup;
    }

    /// <summary>
    /// Builds the query "slot_index=&lt;server indices,
    /// semicolon-joined&gt;&amp;gold=&lt;total&gt;", sends it, polls for the reply, then finishes
    /// the sale on the client side.
    /// </summary>
    private IEnumerator SellItem()
    {
        System.Text.StringBuilder SB = new System.Text.StringBuilder();

        SB.Append("slot_index=");
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        // Non-negative entries are inventory indices; GetInventory_TrueData turns each into the
        // server's unit index.
        if (InfoMyChar.m_iSellList[0] >= 0)
        {
            SB.Append(InfoMyChar.GetInventory_TrueData(InfoMyChar.m_iSellList[0]).m_lServerIndex);
        }

        // Slots after the first are each written with a leading semicolon.
        for (int i = 1; i < 10; i++)
        {
            if (InfoMyChar.m_iSellList[i] >= 0)
            {
                SB.Append(";");
                SB.Append(InfoMyChar.GetInventory_TrueData(InfoMyChar.m_iSellList[i]).m_lServerIndex);
            }
        }

        SB.Append("&gold=");
        // The gold value is InfoMyChar's total for the whole list, not the iPrice shown in the
        // window.
        SB.Append(InfoMyChar.GetTotalSellPrice());

        GameManager.Instance.ShowLoadingCicle( 0, 0, 0, true );

        GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_UnitSell(SB.ToString()));

        // Polls m_bOK every 0.01 s with no timeout, so the coroutine stays here until the network
        // manager sets it.
        while (!GameManager.Instance.m_pNetworkManager.m_bOK)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        GameManager.Instance.HideLoadingCicle(false);

        GameManager.Instance.m_pSoundManager.Play("Effect_ZM_Sell");

        // The sell list is reset before RefreshBox and RefreshMyInfo run, so the lobby redraws
        // without the sold robots queued.
        CloseConFirm();
        InfoMyChar.ResetSellList();
        m_pLobbyManager.RefreshBox();

        m_pLobbyManager.RefreshMyInfo(true);
    }

    /// <summary>
    /// Routes clicks on child buttons by object name: Btn_OK and Btn_Cancel on the confirm window,
    /// Btn_OK2 and Btn_Cancel2 on the warning.
    /// </summary>
    public override void OnChildClick( string ObjectName )
    {
        if (m_bInitialize)
        {
            Initialize();
        }

        if (ObjectName == "Btn_OK")
        {
            // Shows the loading circle at once; SellItem shows it again before sending, and
            // CloseConFirm hides it.
            GameManager.Instance.ShowLoadingCicle(0,0,0,true);
            StartCoroutine (SellItem());
        }
        else if (ObjectName == "Btn_Cancel")
        {
            CloseConFirm();
        }
        else if (ObjectName == "Btn_OK2")
        {
            CloseWarnning();
            // CloseWarnning has just set m_bIsMove to start its slide out. Clearing it, with
            // m_bIsOpen already false, lets OpenConFirm pass its guard, so the warning slides out
            // while the confirm slides in.
            m_bIsMove = false;
            OpenConFirm(m_iPrice);
        }
        else if (ObjectName == "Btn_Cancel2")
        {
            CloseWarnning();
        }

    }
}

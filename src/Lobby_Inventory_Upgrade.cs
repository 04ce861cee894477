/*
 * Shows the promotion screen for the inventory robot picked by the static m_iUpgradeBase. Show
 * looks up the robot's first upgrade result and fills the two robot cards, the five material slots
 * and the gold price. It also records in m_iMessageType the most important reason the promotion
 * cannot start. Pressing Btn_Start then either opens the animated message box with that reason, or
 * hides the panel and asks the lobby manager to send the upgrade check. Recv_SuccessUpgrade later
 * removes the materials in m_lMatrial and upgrades the base slot from m_lBase and m_iTarget, so
 * Show must run before it. Every public entry point triggers the one-time UI lookups in
 * Initialize.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Inventory_Upgrade : OnClick_Parent
{
    private UI_LobbyManager m_pLobbyManager;
    private Lobby_Inventroy_Upgrade_Robo m_pRobotMain;
    private Lobby_Inventroy_Upgrade_Robo m_pRobotUpgrade;

    private bool m_bPressed = false;
    private int m_iBtnPress = 0;

    private int mClickNumber;

    private UIPanel m_pPanelUpgrade;

    private UISprite m_pStartBtn;

    private UISprite[] m_pSprite = new UISprite[5];
    private UILabel[] m_pCount = new UILabel[5];

    private UISprite m_pBackGround_1;
    private UISprite m_pBackGround_2;
    private UISprite m_pBackGround_3;

    private UILabel m_pPrice;

    //1루트
    public static int m_iUpgradeBase = 0;
    public static int m_iUpgradeBaseSprite = 0;
    public static int m_iUpgradeTarget = 0;
    /// <summary>
    /// Gold cost set by Show as base level × number of required material slots × 100.
    /// </summary>
    public int m_iUpgradePrice = 0;

    //2루트
    public long[] m_lMatrial = new long[5];
    /// <summary>
    /// Server index of the robot being promoted and the robot index it turns into; Show sets both
    /// and Recv_SuccessUpgrade consumes them.
    /// </summary>
    public long m_lBase = 0;
    public int m_iTarget = 0;

    private bool m_bLoadImage = false;
    private bool m_bInitialize = false;

    /// <summary>
    /// A value of 99 means nothing blocks the promotion; otherwise 0, 1 or 2 picks game string 3009
    /// plus this value when Btn_Start is pressed. Show only ever lowers it, so the smallest reason
    /// found wins: 0 for a level below max, 1 for missing materials, 2 for too little gold.
    /// </summary>
    private int m_iMessageType = 99;

    //메시지
    private Transform m_pTransformMessageBox;
    private Transform m_pTransformMessageBoxBase;
    private Transform m_pTransformButton;
    private UILabel m_pLabel_Context;
    private UILabel m_pLabel_Button;

    /// <summary>
    /// m_bIsMessageBoxScale is true while an open or close animation runs, and both box coroutines
    /// wait on it so a new animation starts only after the running one ends.
    /// </summary>
    private bool m_bIsMessageBoxOpen = false;
    private bool m_bIsMessageBoxScale = false;

    private void Initialize()
    {
        // Repeated calls return here, which lets OpenMessageBox call Initialize every time.
        if (m_bInitialize == true)
        {
            return;
        }

        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        m_pPanelUpgrade = transform.Find("Inventory_Upgrade").GetComponent<UIPanel>();

        //Robot
        m_pRobotMain = transform.Find("Inventory_Upgrade/Robo1").GetComponent<Lobby_Inventroy_Upgrade_Robo>();
        m_pRobotUpgrade = transform.Find("Inventory_Upgrade/Robo2").GetComponent<Lobby_Inventroy_Upgrade_Robo>();

        // Slot i uses the children named i and Label_Level{i}; OnChildPress depends on the slot
        // sprites being named by their index.
        for (int i = 0; i < 5; i++)
        {
            m_pSprite[i] = transform.Find(string.Format("Inventory_Upgrade/Resource/{0}", i)).GetComponent<UISprite>();
            m_pCount[i] = transform.Find(string.Format("Inventory_Upgrade/Resource/Label_Level{0}", i)).GetComponent<UILabel>();

        }

        m_pPrice = transform.Find("Inventory_Upgrade/Resource/Label_Price").GetComponent<UILabel>();

        m_pStartBtn = transform.Find("Inventory_Upgrade/Btn_Start").GetComponent<UISprite>();

        m_pBackGround_1 = transform.Find("Inventory_Upgrade/Resource/Sprite").GetComponent<UISprite>();
        m_pBackGround_2 = transform.Find("Inventory_Upgrade/Robo1/BackGround").GetComponent<UISprite>();
        m_pBackGround_3 = transform.Find("Inventory_Upgrade/Robo2/BackGround").GetComponent<UISprite>();

        //메시지
        m_pTransformMessageBox = transform.Find("Inventory_Upgrade/MessageBox");
        m_pTransformMessageBoxBase = m_pTransformMessageBox.Find("Base");
        m_pTransformButton = m_pTransformMessageBoxBase.Find("Button");
        m_pLabel_Context = m_pTransformMessageBoxBase.Find("Label_Context").GetComponent<UILabel>();
        m_pLabel_Button = m_pTransformButton.Find("Label_Button").GetComponent<UILabel>();

        //최초
        StartCoroutine(LoadImage());

        // The lobby manager must be found before the start button atlas can be read from it.
        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
        m_pStartBtn.atlas = m_pLobbyManager.GetAtlas("Lobby_01");

        m_bInitialize = true;
    }

    //
    // 이미지 로드
    //
    private IEnumerator LoadImage()
    {
        UIAtlas pAtlas;

        // Polls the asset bundle manager every 0.01 s until the Lobby_05 atlas from lobby_image is
        // available, with no limit on how long it waits.
        while (GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_05", out pAtlas) != true)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pBackGround_1.atlas = pAtlas;
        m_pBackGround_2.atlas = pAtlas;
        m_pBackGround_3.atlas = pAtlas;

        m_bLoadImage = true;
    }

    private void OnDestroy()
    {
        // The atlas references are cleared only once LoadImage has assigned the backgrounds; the
        // start button atlas is cleared in the same case.
        if (m_bLoadImage == true)
        {
            m_pStartBtn.atlas = null;

            m_pBackGround_1.atlas = null;
            m_pBackGround_2.atlas = null;
            m_pBackGround_3.atlas = null;
        }
    }

    /// <summary>
    /// 로봇 승급
    /// </summary>
    public void Show()
    {
        if (m_bInitialize == false)
        {
            Initialize();
        }

        // Only the first entry of m_iUpgradeAfter is used as the promotion target, and both
        // lookups run before the empty checks below.
        _TInventoryRobot robot = InfoMyChar.GetRobotData(m_iUpgradeBase);

        _TInfoRobot tRobotBase = Info.GetRobotManager().GetRobot(robot.m_iRobotIndex);
        _TInfoRobot tRobotNext = Info.GetRobotManager().GetRobot(tRobotBase.m_iUpgradeAfter[0]);

        _TInventoryRobot robotUpgrade = new _TInventoryRobot(true, tRobotNext.m_iIndex);

        m_iUpgradeBaseSprite = tRobotBase.m_iIndex;

        // Reset so that a reason from an earlier Show does not carry over; the early returns below
        // leave it at 99 and leave the panel as it was.
        m_iMessageType = 99;

        if (robot.IsEmpty() == true)
        {
            return;
        }

        if(tRobotBase.m_iUpgradeAfter[0] <= 0)
        {
            return;
        }

        bool bShow = true;

        // A robot below its max level gets reason 0, the highest priority.
        if(robot.m_iLevel < robot.m_iMaxLevel)
        {
            if(m_iMessageType > 0)
            {
                m_iMessageType = 0;
            }

            //보여주기에러
            bShow = false;
        }

        // The preview card keeps the current skill level only when the next form has the same
        // skill; otherwise it starts at 1.
        int ilSkill = 1;

        if(tRobotNext.m_iSkill == tRobotBase.m_iSkill)
        {
            ilSkill = robot.m_iSkillLevel;
        }

        m_pRobotMain.SetRobo(robot, robot.m_iLevel, robot.m_iSkillLevel, true);
        m_pRobotUpgrade.SetRobo(robotUpgrade, 1, ilSkill, false);
        
        m_lBase = robot.m_lServerIndex;
        m_iTarget = robotUpgrade.m_iRobotIndex;

        int i = 0;
        int iCost = 0;

        // Slots whose item is 0 or less are stored as -1 with a blank icon and no count, so they
        // neither block the promotion nor add to the price.
        for (int m = 0; m < 5; m++)
        {
            if(tRobotNext.m_iUpgradeItem[m] <= 0)
            {
                m_lMatrial[m] = -1;

                GameManager.Instance.m_pABManager.SetRobotIcon(0, m_pSprite[m]);
                m_pCount[m].text = string.Empty;
                m_pSprite[m].color = Color.white;
            }
            else
            {
                iCost = 0;

                // iCost counts the earlier slots that ask for the same robot, so a repeated
                // material needs another copy. For items [A, A, B], slot 1 gets iCost 1, looks up
                // the second matching server slot, and needs iHave of at least 2.
                for (int n = 0; n < m; n++ )
                {
                    if (tRobotNext.m_iUpgradeItem[m] == tRobotNext.m_iUpgradeItem[n])
                    {
                        iCost++;
                    }
                }

                GameManager.Instance.m_pABManager.SetRobotIcon(tRobotNext.m_iUpgradeItem[m], m_pSprite[m]);

                int iHave = InfoMyChar.GetInventoryRobotHave(tRobotNext.m_iUpgradeItem[m]);

                m_pCount[m].text = string.Format(StringManager.GetGameString(10001), iHave);

                m_lMatrial[m] = InfoMyChar.FindRobotServerSlot(tRobotNext.m_iUpgradeItem[m], iCost + 1);

                // Missing copies grey out the icon and give reason 1 unless reason 0 is already
                // set.
                if (iHave > iCost)
                {
                    m_pSprite[m].color = Color.white;
                }
                else
                {
                    m_pSprite[m].color = Color.gray;
                    bShow = false;

                    if (m_iMessageType > 1)
                    {
                        m_iMessageType = 1;
                    }
                }

                // A slot with no matching server entry also blocks the promotion with reason 1,
                // even when the count check passed.
                if (m_lMatrial[m] <= 0)
                {
                    bShow = false;

                    if (m_iMessageType > 1)
                    {
                        m_iMessageType = 1;
                    }
                }

                // i counts only the slots that need a material, and it sets the price below.
                i++;
            }
            
        }

        // Example: a level 30 robot that needs 3 materials costs 30 × 3 × 100 = 9000 gold.
        m_iUpgradePrice = robot.m_iLevel * i * 100;

        m_pPrice.text = m_iUpgradePrice.ToString();

        m_iUpgradeTarget = tRobotBase.m_iUpgradeAfter[0];

        //기본 정보
        InfoMyChar.Info_GachaInventoryItem.Set(
                                        InfoMyChar.GetInventoryRobotCount(),
                                        m_iUpgradeTarget,
                                        0,
                                        tRobotNext.m_iExpType,
                                        ilSkill,
                                        1,
                                        0,
                                        0,
                                        0,
                                        false);

        // The panel opens even when a blocking reason is set; that reason appears only when
        // Btn_Start is pressed.
        m_pLobbyManager.m_pLobbyTitle.SetRightButtonActive(false);
        m_pPanelUpgrade.gameObject.SetActive(true);

        // The gold check runs last, so reason 2 is kept only when neither the level nor the
        // materials blocked.
        if (m_iUpgradePrice > InfoMyChar.Info_iGold)
        {
            bShow = false;

            if (m_iMessageType > 2)
            {
                m_iMessageType = 2;
            }
        }
    }

    public override void OnChildClick(string ObjectName)
    {
        if (m_bInitialize == false)
        {
            Initialize();
        }

        if (ObjectName == "Btn_Start")
        {
            // Reasons 0, 1 and 2 map to game strings 3009, 3010 and 3011.
            if (m_iMessageType != 99)
            {
                OpenMessageBox(StringManager.GetGameString(3009 + m_iMessageType));
            }
            else
            {
                // With nothing blocking, the lobby buttons are disabled and the panel is hidden
                // before the lobby manager sends the request.
                m_pLobbyManager.SetLobbyButtonActive(false);
                Hide();

                m_pLobbyManager.SendUpgradeCheck();
            }
        }
        else if(ObjectName == "Sprite_Button")
        {
            // Sprite_Button is the message box button and plays the closing animation.
            StartCoroutine(_CloseBox());
        }
    }

    public override void OnChildPress(string ObjectName, bool bPressed)
    {
        m_bPressed = bPressed;

        // Only pressed objects whose names parse as integers (the material slots) start the
        // long-press check; slots showing box_non are ignored.
        if(int.TryParse(ObjectName, out m_iBtnPress))
        {
            if (m_pSprite[m_iBtnPress].spriteName != "box_non")
            {
                if (m_bPressed == true)
                {
                    StartCoroutine(PressCheck());
                }
            }
        }
    }

    /// <summary>
    /// A press held for 0.6 s counts as a long press; releasing earlier sets m_bPressed to false,
    /// ends the loop, and does nothing.
    /// </summary>
    private IEnumerator PressCheck()
    {
        float fDt = 0.0f;
        float fEt = 0.6f;

        if (m_bPressed == true)
        {
            while (fDt < fEt)
            {
                yield return new WaitForEndOfFrame();
                fDt += Time.deltaTime;

                if (m_bPressed == false)
                {
                    break;
                }
            }

            if(m_bPressed == true && m_iBtnPress >= 0 && m_iBtnPress <= 4)
            {
                // The material is looked up again from the current base robot and shown as a new
                // inventory robot of that index.
                _TInfoRobot tRobotInfo = InfoMyChar.GetRobotData(m_iUpgradeBase).GetRobotInfo();
                _TInfoRobot tRobotUpgradeInfo = Info.GetRobotManager().GetRobot(tRobotInfo.m_iUpgradeAfter[0]);

                _TInventoryRobot tRobot = new _TInventoryRobot(true, tRobotUpgradeInfo.m_iUpgradeItem[m_iBtnPress]);

                m_pLobbyManager.ShowRoboInfo(tRobot, true);
            }
        }
    }

    public void Hide()
    {
        // An open message box is animated shut while the panel is switched off right away.
        if(m_bIsMessageBoxOpen == true)
        {
            StartCoroutine(_CloseBox());
        }

        m_pPanelUpgrade.gameObject.SetActive(false);
    }

    public bool GetIsShow()
    {
        return m_pPanelUpgrade.gameObject.activeSelf;
    }

    #region 성공
    /// <summary>
    /// 승급 성공
    /// </summary>
    public void Recv_SuccessUpgrade()
    {
        //재료 삭제
        for (int i = 0; i < 5; i++ )
        {
            // Empty slots hold -1 and are skipped, so only the materials chosen in Show are
            // removed.
            if(m_lMatrial[i] >= 0)
            {
                InfoMyChar.RemoveInventoryData(m_lMatrial[i]);
            }
        }

        // The base robot is upgraded only after its materials are removed from the inventory.
        InfoMyChar.UpgradeSlotRobot(m_lBase, m_iTarget);
    }
    #endregion

    #region 메시지 박스
    public void OpenMessageBox(string strMessage)
    {
        Initialize();

        m_pLabel_Context.text = strMessage;

        StartCoroutine(_OpenBox());
    }

    private IEnumerator _OpenBox()
    {
        Transform pTrans = m_pTransformMessageBox;

        // Opening waits until no box is open and no animation is running.
        while(m_bIsMessageBoxOpen == true || m_bIsMessageBoxScale == true)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        pTrans.localScale = Vector3.zero;
        pTrans.gameObject.SetActive(true);

        m_bIsMessageBoxScale = true;

        float fDt = 0.0f;
        float fEt = 0.1f;

        // The scale grows linearly from 0 to 1 over 0.1 s and is then set to exactly 1, because
        // the last frame stops short of it.
        while(fDt < fEt)
        {
            float fPer = fDt / fEt;

            pTrans.localScale = Vector3.one * fPer;

            yield return new WaitForEndOfFrame();
            
            fDt += Time.deltaTime;
        }

        pTrans.localScale = Vector3.one * 1.0f;

        m_bIsMessageBoxOpen = true;
        m_bIsMessageBoxScale = false;
    }

    private IEnumerator _CloseBox()
    {
        Transform pTrans = m_pTransformMessageBox;

        // Unlike _OpenBox, this waits only for a running animation, not for the open flag.
        while (m_bIsMessageBoxScale == true)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        pTrans.localScale = Vector3.one;

        m_bIsMessageBoxScale = true;

        float fDt = 0.0f;
        float fEt = 0.1f;

        while (fDt < fEt)
        {
            // The scale shrinks linearly from 1 to 0 over 0.1 s; then the box is deactivated and
            // both flags are cleared.
            float fPer = 1.0f - (fDt / fEt);

            pTrans.localScale = Vector3.one * fPer;

            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
        }

        pTrans.gameObject.SetActive(false);

        m_bIsMessageBoxScale = false;
        m_bIsMessageBoxOpen = false;
    }
    #endregion
}

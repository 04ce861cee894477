/*
 * Runs a tutorial overlay with several parts: a message box that scales in and out and shows a
 * guide character and an optional voice line, a dimmed background, a blocker sprite that swallows
 * clicks, and a blinking direction arrow with a pulsing highlight. It also runs a click zone that
 * fires one lobby or in-game action, and a drag exercise in which the player links a short chain
 * of bubbles. Other code passes _TTutorialData into the Set methods, which place and activate
 * these parts and start coroutines. The coroutines poll shared flags such as m_bIsMessageBoxOpen,
 * m_bIsDrag and InfoMyChar.m_bIsWaitArrow until a state changes. Clicks and presses arrive through
 * OnChildClick and OnChildPress. Initialize is guarded so any entry point can call it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Info_Tutorial_MessageBox : OnClick_Parent
{
    /// <summary>
    /// One bubble of the drag exercise: the spawned ball's script plus a destroy flag and counter
    /// that Clear and Reset zero out.
    /// </summary>
    struct BubbleStruct
    {
        public BackBallScript m_pScript;
        public bool m_bDestroy;
        public int m_iDestroyCount;

        /// <summary>
        /// Zeroes the destroy state and calls SetSelect(0, 0) on the ball. It needs m_pScript to be
        /// assigned, so call it only after the bubble has been spawned.
        /// </summary>
        public void Clear()
        {
            m_bDestroy = false;
            m_iDestroyCount = 0;
            m_pScript.SetSelect(0, 0);
        }

        /// <summary>
        /// Gives the ball a random image that differs from all three excluded values, then resets
        /// the ball and the destroy state. Only three of the six images can be excluded, so the
        /// reroll loop always has at least three acceptable outcomes.
        /// </summary>
        public void Reset(EBubble eCantuseBubble1, EBubble eCantuseBubble2, EBubble eCantuseBubble3)
        {
            // The integer overload of Random.Range excludes its upper bound, so this picks an
            // image index from 0 to 5.
            m_pScript.SetImage((EBubble)Random.Range(0, 6));
            while (eCantuseBubble1 == m_pScript.m_eBubbleImage ||
                eCantuseBubble2 == m_pScript.m_eBubbleImage ||
                eCantuseBubble3 == m_pScript.m_eBubbleImage)
            {
                m_pScript.SetImage((EBubble)Random.Range(0, 6));
            }
            m_pScript.Reset();
            m_bDestroy = false;
            m_iDestroyCount = 0;
        }
    }

    Info_Tutorial_Manager m_pInfo_Tutorial_Manager;
    UI_LobbyManager m_pLobbyManager;
    Ingame_Manager m_pIngameManager;

    /// <summary>
    /// Remembered by SetBlinkArrow so that StartBlinkArrowAnimation can show the matching indicator
    /// once the arrow stops waiting.
    /// </summary>
    _TTutorialData m_tTutorialData;

    /// <summary>
    /// Five slots, which is the most that any drag stage spawns (stage 3). Stages 1 and 2 fill only
    /// slots 0 and 1.
    /// </summary>
    BubbleStruct[] m_pBubbles = new BubbleStruct[5];
    bool m_bIsInit = false;
    /// <summary>
    /// True from the start of OpenBox until CloseBox finishes. While it is true, a second OpenBox
    /// waits, so boxes open one at a time.
    /// </summary>
    bool m_bIsMessageBoxOpen = false;
    /// <summary>
    /// True only while a scale animation runs. Both OpenBox and CloseBox wait on it so that two
    /// animations never fight over the same transform.
    /// </summary>
    bool m_bIsMessageBoxScale = false;
    bool m_bIsBackgroundChange = false;
    bool m_bIsShowBackground = false;
    /// <summary>
    /// True while DragStart owns the drag exercise. A second SetDragZone waits on it before
    /// starting its own loop.
    /// </summary>
    bool m_bIsDrag = false;
    bool m_bIsClearDungeon = false;
    bool m_bisArrowActive = false;
    bool m_bisIndicatorActive = false;
    bool m_bIsClickZoneActive = false;
    bool m_bIsRoboInfoOpen = false;
    bool m_bIsBattleShipInfoOpen = false;
    bool m_bHasVoice = false;
    Vector3 m_vMessageBoxPos = Vector3.zero;

    /// <summary>
    /// Set by the skip panel's buttons: true for skip, false for proceed. It is public so other
    /// code can read the choice after the panel closes.
    /// </summary>
    public bool m_bIsSkip = false;

    UIPanel m_Panel_MessageBox;

    Transform m_Trans_MessageBox;
    UISprite m_Sprite_Box;
    UISprite m_Sprite_Btn_OK;
    UILabel m_Label_Btn_OK;
    UILabel m_Label_Context;
    UISprite m_Sprite_BackGround;
    UISprite m_Sprite_Cant_Click;
    UISprite m_Sprite_Blink_Arrow;
    UISprite m_Sprite_Indicator;
    UISprite m_Sprite_Click_Zone;
    UISprite m_Sprite_Drag_Zone;

    /// <summary>
    /// The action code of the current click zone, copied from the tutorial data by SetClickZone and
    /// dispatched in OnChildClick.
    /// </summary>
    int m_iChangeMenuTo = 0;
    /// <summary>
    /// The z rotation last applied to the blink arrow. SetBlinkArrow undoes it before applying a
    /// new angle, so the arrow never accumulates rotations.
    /// </summary>
    float m_fArrowBeforeRot = 0f;
    float m_fArrowBasicRot = 90f;

    GameObject m_pDrop = null;
    GameObject m_pDropLink = null;
    Transform m_pBubbleZone = null;
    /// <summary>
    /// Maps a step's order (0, 1, 2, ...) to the local position of that step's bubble. DragStart
    /// walks the keys in order and treats the first missing key as the end of the chain.
    /// </summary>
    Dictionary<int, Vector2> m_pDragList = new Dictionary<int, Vector2>();
    /// <summary>
    /// Grid spacing between bubble cells, and also the side length of the square hit area around
    /// each bubble.
    /// </summary>
    float m_fBubbleOffset = 120f;
    
    /// <summary>
    /// Press state of Sprite_Drag_Zone, fed by OnChildPress. DragStart treats a false value during
    /// a drag as the player letting go.
    /// </summary>
    bool m_bPressed = false;

    List<BubbleLine> m_listBubbleLine = new List<BubbleLine>();

    Transform m_Trans_Drag_Arrow;
    UIAtlas m_atlas_Arrow;
    List<UISprite> m_listArrow = new List<UISprite>();
    GameObject m_ObjArrow;

    Transform m_Trans_Skip;

    Transform m_Trans_TutorialGirl_Base;
    UISprite m_Sprite_TutorialGirl;

    string m_strVoiceBundle;
    /// <summary>
    /// Builds the voice bundle name from the language setting, padded to two digits: language 3
    /// gives "voice03".
    /// </summary>
    string m_strFormat = "voice{0:00}";

    /// <summary>
    /// One-shot triggers polled by Update. Setting one to true starts the matching coroutine once,
    /// and Update then sets it back to false.
    /// </summary>
    public bool bShowBox;
    public bool bShowBack;
    public bool bHideBox;
    public bool bHideBack;

    /// <summary>
    /// Looks up every child widget, hides the parts that start hidden, loads the bubble, link and
    /// arrow prefabs, and checks whether a voice bundle exists. The m_bIsInit guard makes repeated
    /// calls do nothing, which is why Start, SetDragZone and OnChildClick all call it.
    /// </summary>
    void Initialize()
    {
        if (m_bIsInit)
            return;
        m_pInfo_Tutorial_Manager = transform.parent.GetComponent<Info_Tutorial_Manager>();
        m_Panel_MessageBox = transform.GetComponent<UIPanel>();
        m_Trans_MessageBox = transform.Find("Tutorial_MessageBox");
        m_Trans_MessageBox.gameObject.SetActive(false);

        m_Trans_Skip = transform.Find("Tutorial_Skip");
        m_Trans_Skip.gameObject.SetActive(false);

        m_Sprite_Box = m_Trans_MessageBox.Find("Sprite_Box").GetComponent<UISprite>();
        m_Sprite_Btn_OK = m_Trans_MessageBox.Find("Sprite_Btn_OK").GetComponent<UISprite>();
        m_Label_Btn_OK = m_Trans_MessageBox.Find("Label_Btn_OK").GetComponent<UILabel>();
        m_Label_Context = m_Trans_MessageBox.Find("Label_Context").GetComponent<UILabel>();
        m_Sprite_BackGround = transform.Find("BackGround/Sprite_BackGround").GetComponent<UISprite>();
        m_Sprite_BackGround.alpha = 0f;
        m_Sprite_Cant_Click = transform.Find("BackGround/Sprite_Cant_Click").GetComponent<UISprite>();
        
        m_Sprite_Blink_Arrow = transform.Find("Tutorial_Blink_Arrow/Sprite_Blink_Arrow").GetComponent<UISprite>();
        m_Sprite_Blink_Arrow.gameObject.SetActive(false);

        m_Sprite_Indicator = transform.Find("Tutorial_Indicator/Sprite_Indicator").GetComponent<UISprite>();
        m_Sprite_Indicator.gameObject.SetActive(false);

        m_pDrop = Resources.Load("Prefeb/Game/Bubble/Prefeb_Bubble") as GameObject;
        m_pDropLink = Resources.Load("Prefeb/Game/BubbleLink") as GameObject;
        m_pBubbleZone = transform.Find("Tutorial_Bubble_Zone");
        m_pBubbleZone.gameObject.SetActive(false);

        m_Sprite_Click_Zone = transform.Find("Tutorial_Click_Zone/Sprite_Click_Zone").GetComponent<UISprite>();
        m_Sprite_Click_Zone.gameObject.SetActive(false);

        m_Trans_Drag_Arrow = transform.Find("Tutorial_Drag_Arrow");
        m_Trans_TutorialGirl_Base = m_Trans_MessageBox.Find("TutorialGirl_Base");
        m_Sprite_TutorialGirl = m_Trans_TutorialGirl_Base.Find("Sprite_TutorialGirl").GetComponent<UISprite>();

        m_Sprite_Drag_Zone = m_Trans_Drag_Arrow.Find("Sprite_Drag_Zone").GetComponent<UISprite>();


        m_ObjArrow = Resources.Load("Atlas/__Public/Arrow") as GameObject;
        m_atlas_Arrow = m_ObjArrow.GetComponent<UIAtlas>();

        // Fills the lobby and in-game manager references from the parent. Both lookups are skipped
        // if the lobby manager is already set.
        if (m_pLobbyManager == null)
        {
            RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
            RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
        }

        // PlayerPrefs.GetInt returns 0 when the key is missing, which gives "voice00". When that
        // bundle does not exist, m_bHasVoice stays false and ShowMessageBox plays no voice.
        m_strVoiceBundle = string.Format(m_strFormat, PlayerPrefs.GetInt("Langauge"));
        m_bHasVoice = RUtil.GetIsAssetBundleExists(m_strVoiceBundle);

        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
        m_bIsInit = true;
    }
	
    void Start()
    {
        Initialize();
    }

	/// <summary>
	/// Polls the four trigger fields each frame. Clearing each flag right after starting its
	/// coroutine means a trigger fires exactly once per set.
	/// </summary>
	void Update ()
    {
        if (bShowBox)
        {
            StartCoroutine(OpenBox());
            bShowBox = false;
        }
        if (bHideBox)
        {
            StartCoroutine(CloseBox());
            bHideBox = false;
        }
        if (bShowBack)
        {
            StartCoroutine(ShowBackground(true));
            bShowBack = false;
        }
        if (bHideBack)
        {
            StartCoroutine(ShowBackground(false));
            bHideBack = false;
        }
	}

    /// <summary>
    /// Opens the skip panel instead of the message box. It shares the same open and scale flags, so
    /// it waits until any open message box has closed.
    /// </summary>
    public void ShowSkip()
    {
        StartCoroutine(OpenBox(true));
    }

    /// <summary>
    /// Plays the voice clip for the current tutorial step, when a voice bundle exists, then scales
    /// the message box in.
    /// </summary>
    public void ShowMessageBox()
    {
        // Combines stage and depth into one number. Stage 2, depth 3 gives 20003, and adding
        // 1800000 makes the clip name "1820003".
        int iCount = InfoMyChar.m_iTutorialStage * 10000 + InfoMyChar.m_iTutorialDepth;
        if (m_bHasVoice)
            GameManager.Instance.m_pVoiceManager.PlayVoice(m_strVoiceBundle, (iCount + 1800000).ToString(), false);

        StartCoroutine(OpenBox());
    }

    public bool GetIsOpen()
    {
        return m_bIsMessageBoxOpen;
    }

    public bool GetIsDrag()
    {
        return m_bIsDrag;
    }

    public bool GetIsClearDungeon()
    {
        return m_bIsClearDungeon;
    }

    public bool GetIsArrowActive()
    {
        return m_bisArrowActive;
    }

    public bool GetIsIndicatorActive()
    {
        return m_bisIndicatorActive;
    }

    public bool GetIsClickZoneActive()
    {
        return m_bIsClickZoneActive;
    }

    /// <summary>
    /// Shows or hides the blocker sprite and turns this object's collider on or off together, so
    /// blocking and click capture always match.
    /// </summary>
    public void SetCantClick(bool bCantClick)
    {
        m_Sprite_Cant_Click.gameObject.SetActive(bCantClick);
        this.collider.enabled = bCantClick;
    }

    /// <summary>
    /// Fills the message text, moves the box to the position from the data with z fixed at -1, and
    /// picks the guide character sprite.
    /// </summary>
    public void SetMessageBox(_TTutorialData tTutorialData)
    {
        m_Label_Context.text = tTutorialData.GetMessage();
        m_vMessageBoxPos = new Vector3(tTutorialData.m_vBoxPos.x, tTutorialData.m_vBoxPos.y, -1f);
        m_Trans_MessageBox.localPosition = m_vMessageBoxPos;

        SetTutoGirlType(tTutorialData.m_iGirlType);
    }

    /// <summary>
    /// Points and places the blink arrow, decides whether it must wait before showing, and starts
    /// both the blink loop and the wait timeout. The arrow starts at alpha 0, so it stays invisible
    /// while InfoMyChar.m_bIsWaitArrow is true.
    /// </summary>
    public void SetBlinkArrow(_TTutorialData tTutorialData)
    {
        // A direction of 9 leaves the arrow, the stored data and the running animations untouched.
        if(tTutorialData.m_iArrowDirection == 9) return;

        m_tTutorialData = tTutorialData;

        // Undoes the angle applied last time, so the rotation below is absolute rather than added
        // on top.
        m_Sprite_Blink_Arrow.transform.Rotate(0f, 0f, -m_fArrowBeforeRot);
        // Each direction step turns the arrow 45 degrees clockwise from a 90 degree base:
        // direction 1 gives 90, direction 3 gives 0 and direction 5 gives -90.
        float fArrowRot = (tTutorialData.m_iArrowDirection - 1) * -45f + m_fArrowBasicRot;
        m_fArrowBeforeRot = fArrowRot;
        m_Sprite_Blink_Arrow.transform.Rotate(0f, 0f, fArrowRot);
        m_Sprite_Blink_Arrow.transform.localPosition = new Vector3(tTutorialData.m_vArrowPos.x, tTutorialData.m_vArrowPos.y, 0f);
        m_Sprite_Blink_Arrow.alpha = 0f;
        m_Sprite_Blink_Arrow.gameObject.SetActive(true);

        // Outside the Game step the arrow waits, either until other code clears the flag or until
        // CheckWaitArrowTime times out.
        if (GameManager.Instance.GetCurrentStep() != GameManager.eGameStep.Game)
        {
            InfoMyChar.m_bIsWaitArrow = true;
        }
        
        // For these action codes the arrow shows at once. Code 6 does so only when the current
        // lobby type is 0.
        switch (tTutorialData.m_iChangeMenuTo)
        { 
            case 1:
            case 5:
            case 11:
            case 12:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
                InfoMyChar.m_bIsWaitArrow = false;
                break;

            case 6:
                if(UI_LobbyManager.GetNowLobbyType() == 0)
                {
                    InfoMyChar.m_bIsWaitArrow = false;
                }
                break;
        }

        StartCoroutine(StartBlinkArrowAnimation());
        StartCoroutine(CheckWaitArrowTime());
    }

    /// <summary>
    /// Forgets the remembered angle, so the next SetBlinkArrow undoes nothing and applies its angle
    /// on top of the arrow's current rotation.
    /// </summary>
    public void RefreshBlinkArrowRot()
    {
        m_fArrowBeforeRot = 0f;
    }

    /// <summary>
    /// Caps the arrow wait at about 1.5 seconds of frame time, then clears the flag, which releases
    /// StartBlinkArrowAnimation even if no other code does.
    /// </summary>
    IEnumerator CheckWaitArrowTime()
    {
        float fDt = 0f;
        while (InfoMyChar.m_bIsWaitArrow && fDt < 1.5f)
        {
            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }
        InfoMyChar.m_bIsWaitArrow = false;
    }

    /// <summary>
    /// Waits for the arrow wait flag to clear, shows the arrow and its indicator, then nudges the
    /// arrow in small steps and snaps it back, until the arrow object is deactivated. CloseBox and
    /// the click-zone handlers deactivate it. On exit it clears the active flag and hides the
    /// indicator.
    /// </summary>
    IEnumerator StartBlinkArrowAnimation()
    {
        m_bisArrowActive = true;

        // Stores the starting position in the public vArrowPos, which the loop below snaps back
        // to.
        vArrowPos = m_Sprite_Blink_Arrow.transform.localPosition;
        while (InfoMyChar.m_bIsWaitArrow)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_Sprite_Blink_Arrow.alpha = 1f;
        SetIndicator(m_tTutorialData);

        int iMoveCount = 0;
        while (m_Sprite_Blink_Arrow.gameObject.activeSelf)
        {
            // Translate defaults to the arrow's own space, so after rotation the nudge follows the
            // direction the arrow points.
            m_Sprite_Blink_Arrow.transform.Translate(Vector3.left * 0.01f);
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

            iMoveCount++;
            // After 11 nudges of 0.01 units each, it pauses 0.2 seconds and snaps back, which
            // makes the repeating pulse.
            if (iMoveCount > 10)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
                iMoveCount = 0;

                m_Sprite_Blink_Arrow.transform.localPosition = vArrowPos;
            }
        }

        m_bisArrowActive = false;

        m_Sprite_Indicator.gameObject.SetActive(false);
    }
    public Vector3 vArrowPos;

    /// <summary>
    /// Shows a highlight sprite sized and placed from m_qIndicatorData, where x and y are width and
    /// height and z and w are position, then starts the alpha pulse.
    /// </summary>
    public void SetIndicator(_TTutorialData tTutorialData)
    {
        if (tTutorialData.m_iIndicatorType == -1)
            return;
        // A zero width or height means no indicator, and so does type -1.
        if (tTutorialData.m_qIndicatorData.x == 0 || tTutorialData.m_qIndicatorData.y == 0)
            return;
        // The ones digit of the type picks the sprite and the tens digit picks the draw mode. Type
        // 13 gives "Btn_light03" drawn Simple, and type 3 gives "Btn_light03" drawn Sliced.
        m_Sprite_Indicator.spriteName = "Btn_light" + string.Format("{0:00}", tTutorialData.m_iIndicatorType % 10);
        m_Sprite_Indicator.MakePixelPerfect();

        if (tTutorialData.m_iIndicatorType / 10 == 1)
            m_Sprite_Indicator.type = UISprite.Type.Simple;
        else
            m_Sprite_Indicator.type = UISprite.Type.Sliced;

        m_Sprite_Indicator.width = (int)tTutorialData.m_qIndicatorData.x;
        m_Sprite_Indicator.height = (int)tTutorialData.m_qIndicatorData.y;
        m_Sprite_Indicator.transform.localPosition = new Vector3(tTutorialData.m_qIndicatorData.z, tTutorialData.m_qIndicatorData.w, 0f);
        m_Sprite_Indicator.gameObject.SetActive(true);

        StartCoroutine(StartIndicatorAnimation2());

    }

    /// <summary>
    /// Pulses the indicator's scale while it is active, starting large, shrinking toward its base
    /// scale, then resting 0.2 seconds at the base.
    /// </summary>
    IEnumerator StartIndicatorAnimation()
    {
        m_bisIndicatorActive = true;
        Vector3 vIndicatorScale = m_Sprite_Indicator.transform.localScale;
        int iMoveCount = 0;

        while (m_Sprite_Indicator.gameObject.activeSelf)
        {
            // The factor falls from 1.33 at step 0 to 1.03 at step 10. The scale is then reset to
            // the stored base.
            m_Sprite_Indicator.transform.localScale = vIndicatorScale * (1 + (11 - iMoveCount) * 0.03f);
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

            iMoveCount++;
            if (iMoveCount > 10)
            {
                m_Sprite_Indicator.transform.localScale = vIndicatorScale;
                yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
                iMoveCount = 0;
            }
        }

        m_bisIndicatorActive = false;
    }

    /// <summary>
    /// Pulses the indicator's alpha while it is active and clears m_bisIndicatorActive once the
    /// indicator is hidden.
    /// </summary>
    IEnumerator StartIndicatorAnimation2()
    {
        m_bisIndicatorActive = true;
        float fDt = 0f;
        while (m_Sprite_Indicator.gameObject.activeSelf)
        {
            // Over one cycle, fDt runs from 0 to 1 in steps of 0.01. Alpha goes 0.5 at t=0, 1 at
            // t=0.5 and back to 0.5 at t=1, so the highlight never drops below half opacity.
            m_Sprite_Indicator.alpha = 0.5f + Mathf.Sin(Mathf.PI * fDt) * 0.5f;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

            fDt += 0.01f;
            if (fDt > 1f)
            {
                fDt = 0f;
            }
        }

        m_bisIndicatorActive = false;
    }

    /// <summary>
    /// Sizes the click zone through its scale, using x and y, places it at z and w with z fixed at
    /// -10, and stores the action code that OnChildClick will run.
    /// </summary>
    public void SetClickZone(_TTutorialData tTutorialData)
    {
        m_bIsClickZoneActive = true;
        m_Sprite_Click_Zone.transform.localScale = new Vector3(tTutorialData.m_qClickZone.x, tTutorialData.m_qClickZone.y, 0f);
        m_Sprite_Click_Zone.transform.localPosition = new Vector3(tTutorialData.m_qClickZone.z, tTutorialData.m_qClickZone.w, -10f);

        m_iChangeMenuTo = tTutorialData.m_iChangeMenuTo;

        m_Sprite_Click_Zone.gameObject.SetActive(true);
    }

    public void SetDragArrow(_TTutorialData tTutorialData)
    {

    }

    /// <summary>
    /// Sets up and starts the drag exercise for the stage encoded in the data's index. It calls
    /// Initialize first because it can run before Start.
    /// </summary>
    public void SetDragZone(_TTutorialData tTutorialData)
    {
        Initialize();
        m_listBubbleLine.Clear();
        m_listArrow.Clear();
        m_pDragList.Clear();
        transform.collider.enabled = true;
        
        // The stage is the ten-thousands part of the index: 20005 gives stage 2. Only stages 1 to
        // 3 spawn bubbles.
        int iStage = tTutorialData.m_iIndex / 10000;
        switch (iStage)
        {
            case 1:
                SetDragZoneStage1();
                break;
            case 2:
                SetDragZoneStage2();
                break;
            case 3:
                SetDragZoneStage3();
                break;
        }

        StartCoroutine(DragStart());
    }

    /// <summary>
    /// Spawns two balls at grid cells 7 and 8, which GetIndexPos maps to (120,-120) and (240,-120),
    /// and draws one guide arrow between them.
    /// </summary>
    void SetDragZoneStage1()
    {
        GameObject pDrop;
        for (int i = 0; i < 2; i++)
        {
            pDrop = Instantiate(m_pIngameManager.m_pBallPrefeb, Vector3.zero, Quaternion.identity) as GameObject;
            pDrop.name = "BackBall " + i.ToString();
            pDrop.transform.parent = m_pBubbleZone;
            pDrop.transform.localScale = Vector3.one;
            // Assigning through the array index writes into the stored struct. Copying the element
            // to a local first would lose the assignment.
            m_pBubbles[i].m_pScript = pDrop.GetComponent<BackBallScript>();
        }
        m_pBubbles[0].m_pScript.SetPos(7);
        m_pBubbles[0].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);
        m_pBubbles[1].m_pScript.SetPos(8);
        m_pBubbles[1].m_pScript.m_eBubbleImage = Info.GetIntToBubble(0);

        for (int i = 0; i < 2; i++)
        {
            m_pBubbles[i].m_pScript.bSelected = true;
            m_pBubbles[i].m_pScript.Reset();
        }
        // Keys 0 and 1 match the m_pBubbles slots, so DragStart can use one index for both the hit
        // test and the ball to select.
        m_pDragList.Add(0, GetIndexPos(7));
        m_pDragList.Add(1, GetIndexPos(8));

        // Arrow endpoints come from the in-game bubble manager's GetIndexPos, not this class's
        // overload, so they follow that manager's grid.
        Vector3 v1 = m_pIngameManager.m_pBubbleManager.GetIndexPos(7);
        Vector3 v2 = m_pIngameManager.m_pBubbleManager.GetIndexPos(8);
        CreateArrowForDrag(v1, v2);
    }

    /// <summary>
    /// Spawns two balls at cells 0 and 1, which map to (0,0) and (120,0). Both branches below
    /// produce this same setup.
    /// </summary>
    void SetDragZoneStage2()
    {
        GameObject pDrop;
        for (int i = 0; i < 2; i++)
        {
            pDrop = Instantiate(m_pIngameManager.m_pBallPrefeb, Vector3.zero, Quaternion.identity) as GameObject;
            pDrop.name = "BackBall " + i.ToString();
            pDrop.transform.parent = m_pBubbleZone;
            pDrop.transform.localScale = Vector3.one;
            m_pBubbles[i].m_pScript = pDrop.GetComponent<BackBallScript>();
        }

        if (InfoMyChar.m_iDropCount < 2)
        {
            m_pBubbles[0].m_pScript.SetPos(0);
            m_pBubbles[0].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
            m_pBubbles[1].m_pScript.SetPos(1);
            m_pBubbles[1].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
        }
        else
        {
            m_pBubbles[0].m_pScript.SetPos(0);
            m_pBubbles[0].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
            m_pBubbles[1].m_pScript.SetPos(1);
            m_pBubbles[1].m_pScript.m_eBubbleImage = Info.GetIntToBubble(5);
        }

        for (int i = 0; i < 2; i++)
        {
            m_pBubbles[i].m_pScript.bSelected = true;
            m_pBubbles[i].m_pScript.Reset();
        }
        m_pDragList.Add(0, GetIndexPos(0));
        m_pDragList.Add(1, GetIndexPos(1));

        CreateArrowForDrag(m_pIngameManager.m_pBubbleManager.GetIndexPos(0), m_pIngameManager.m_pBubbleManager.GetIndexPos(1));
    }

    /// <summary>
    /// Spawns five balls for a chain through cells 0, 1, 8, 15 and 22 and draws four guide arrows,
    /// one per link.
    /// </summary>
    void SetDragZoneStage3()
    {
        GameObject pDrop;
        for (int i = 0; i < 5; i++)
        {
            pDrop = Instantiate(m_pIngameManager.m_pBallPrefeb, Vector3.zero, Quaternion.identity) as GameObject;
            pDrop.name = "BackBall " + i.ToString();
            pDrop.transform.parent = m_pBubbleZone;
            pDrop.transform.localScale = Vector3.one;
            pDrop.layer = 10;
            m_pBubbles[i].m_pScript = pDrop.GetComponent<BackBallScript>();
        }

        m_pBubbles[0].m_pScript.SetPos(0);
        m_pBubbles[0].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
        m_pBubbles[1].m_pScript.SetPos(1);
        m_pBubbles[1].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
        m_pBubbles[2].m_pScript.SetPos(8);
        m_pBubbles[2].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
        m_pBubbles[3].m_pScript.SetPos(15);
        m_pBubbles[3].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
        m_pBubbles[4].m_pScript.SetPos(22);
        m_pBubbles[4].m_pScript.m_eBubbleImage = Info.GetIntToBubble(3);
        for (int i = 0; i < 5; i++)
        {
            m_pBubbles[i].m_pScript.bSelected = true;
            m_pBubbles[i].m_pScript.Reset();
        }
        // Through GetIndexPos these cells become (0,0), (120,0), (240,-120), (360,-240) and
        // (480,-360): one step right, then three diagonal steps down and right.
        m_pDragList.Add(0, GetIndexPos(0));
        m_pDragList.Add(1, GetIndexPos(1));
        m_pDragList.Add(2, GetIndexPos(8));
        m_pDragList.Add(3, GetIndexPos(15));
        m_pDragList.Add(4, GetIndexPos(22));

        CreateArrowForDrag(m_pIngameManager.m_pBubbleManager.GetIndexPos(0), m_pIngameManager.m_pBubbleManager.GetIndexPos(1));
        CreateArrowForDrag(m_pIngameManager.m_pBubbleManager.GetIndexPos(1), m_pIngameManager.m_pBubbleManager.GetIndexPos(8));
        CreateArrowForDrag(m_pIngameManager.m_pBubbleManager.GetIndexPos(8), m_pIngameManager.m_pBubbleManager.GetIndexPos(15));
        CreateArrowForDrag(m_pIngameManager.m_pBubbleManager.GetIndexPos(15), m_pIngameManager.m_pBubbleManager.GetIndexPos(22));
    }

    /// <summary>
    /// Runs one drag attempt: wait for the player to press on the first bubble, then link each next
    /// bubble the press reaches, in order. Releasing early counts as failure. Either way the
    /// spawned objects are destroyed and the drag flags are cleared.
    /// </summary>
    IEnumerator DragStart()
    {
        int iIndex = 0;
        bool bIsFail = false;
        // Waits for any earlier drag to finish, so only one DragStart works on the shared bubbles
        // and lists at a time.
        while (m_bIsDrag)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
        }
        m_bIsDrag = true;
        m_Sprite_Drag_Zone.gameObject.SetActive(true);
        m_pBubbleZone.gameObject.SetActive(true);

        // The first bubble only counts when the press is down and the pointer is inside its
        // square.
        while (!(GetIsTouchInArea(m_pDragList[iIndex]) && m_bPressed))
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        ShowDragArrow(false);
        m_pBubbles[iIndex].m_pScript.SetSelect(1, iIndex);
        iIndex++;

        // Checks once per frame. Bubbles must be reached in key order, and a press over a later
        // bubble is ignored until the earlier ones are linked.
        while (m_pDragList.ContainsKey(iIndex))
        {
            if (m_bPressed && GetIsTouchInArea(m_pDragList[iIndex]))
            {
                CreateLine(iIndex - 1, iIndex, 0);
                m_pBubbles[iIndex].m_pScript.SetSelect(1, iIndex);
                iIndex++;
            }
            // Letting go before the last bubble steps the tutorial depth back by one and skips
            // handing the line to the bubble manager.
            if (!m_bPressed)
            {
                iIndex = -1;
                InfoMyChar.m_iTutorialDepth--;
                bIsFail = true;
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        ResetBubbleZone();

        // On success the bubble manager receives the chain's positions as a new list.
        if(!bIsFail)
            m_pIngameManager.m_pBubbleManager.SetTutorialLine(new List<Vector2>(m_pDragList.Values));
        m_pBubbleZone.gameObject.SetActive(false);
        m_Sprite_Drag_Zone.gameObject.SetActive(false);
        m_bPressed = false;
        m_bIsDrag = false;
    }

    /// <summary>
    /// Destroys the spawned balls, link lines and guide arrows at once and empties their lists.
    /// </summary>
    void ResetBubbleZone()
    {
        for (int i = 0; i < 5; i++)
        {
            // Stops at the first empty slot. A Unity object destroyed on an earlier run also
            // compares equal to null, so leftover slots from a longer stage are skipped.
            if (m_pBubbles[i].m_pScript == null)
                break;
            m_pBubbles[i].m_pScript.transform.parent = null;
            DestroyImmediate(m_pBubbles[i].m_pScript.gameObject);
        }
        for (int i = 0; i < m_listBubbleLine.Count; i++)
        {
            m_listBubbleLine[i].transform.parent = null;
            DestroyImmediate(m_listBubbleLine[i].gameObject);
        }
        m_listBubbleLine.Clear();

        for (int i = 0; i < m_listArrow.Count; i++)
        {
            m_listArrow[i].transform.parent = null;
            DestroyImmediate(m_listArrow[i].gameObject);
        }
        m_listArrow.Clear();
    }

    /// <summary>
    /// Hit test against a square of side m_fBubbleOffset centred on the bubble, measured in the
    /// bubble zone's local frame. With offset 120 and a bubble at (120,-120), x must lie in 60..180
    /// and y in -180..-60.
    /// </summary>
    bool GetIsTouchInArea(Vector2 vDragZone)
    {
        Vector3 vPosition = UI_LobbyManager.GetMousePositionToLocal() - m_pBubbleZone.transform.localPosition;
        if (vDragZone.x - m_fBubbleOffset / 2 > vPosition.x)
            return false;
        if (vDragZone.x + m_fBubbleOffset / 2 < vPosition.x)
            return false;
        if (vDragZone.y + m_fBubbleOffset / 2 < vPosition.y)
            return false;
        if (vDragZone.y - m_fBubbleOffset / 2 > vPosition.y)
            return false;
        return true;
    }
    
    /// <summary>
    /// Rounds half away from zero: 1.5 gives 2, -1.5 gives -2 and 0.4 gives 0.
    /// </summary>
    int FloatRoundUp(float fNum)
    {
        float fRound = 0.5f;
        if (fNum < 0)
            fRound = -0.5f;

        return (int)(fNum + fRound);
    }

    /// <summary>
    /// Maps a click position to a row of the friend list. Rows are 660 by 130 and step 135 downward
    /// from a first centre at y=193. It returns -1 when the click falls outside every row.
    /// </summary>
    int GetFriendNumber(Vector2 vClick)
    {
        Vector2 vBoxSize = new Vector2(660, 130);
        float fBoxOffsetY = -135f;
        float fBoxStartYFix = -52f;
        float fBoxStartY = vBoxSize.y / 2;

        // 315 - 135 - 52 + 65 = 193, the centre y of row 0.
        float fBoxPosY = 315f + fBoxOffsetY + fBoxStartYFix + fBoxStartY;

        if (vBoxSize.x / 2 < Mathf.Abs(vClick.x))
            return -1;

        // This gives the click's distance below row 0 in row steps: y=58 gives (58-193)/-135 = 1.
        float fValue = (vClick.y - fBoxPosY) / fBoxOffsetY;

        if (fValue < -0.5f)
            return -1;

        // Rounding picks the nearest row. The checks below then reject clicks that land in the
        // 5-unit gaps between 130-tall rows.
        float fIndex = FloatRoundUp(fValue);
        float fY = fBoxPosY + fBoxOffsetY * fIndex;
        
        if (fY + vBoxSize.y / 2 < vClick.y)
            return -1;
        if (fY - vBoxSize.y / 2 > vClick.y)
            return -1;

        return (int)fIndex;
    }

    /// <summary>
    /// Turns a grid cell into a local position: each column moves right and each row moves down by
    /// m_fBubbleOffset.
    /// </summary>
    Vector2 GetIndexPos(int x, int y)
    {
        Vector2 vRet = new Vector2(x * m_fBubbleOffset, -(y * m_fBubbleOffset));
        return vRet;
    }

    /// <summary>
    /// Reads the index as a 6-wide grid: index 8 gives column 2 and row 1, which is (240,-120).
    /// </summary>
    Vector2 GetIndexPos(int iIndex)
    {
        int x = iIndex - iIndex / 6 * 6;
        int y = iIndex / 6;

        return GetIndexPos(x, y);
    }

    /// <summary>
    /// Spawns a link prefab between two spawned balls, colours it by the first ball's image, plays
    /// a sound, and tracks it so ResetBubbleZone can destroy it.
    /// </summary>
    void CreateLine(int iIndex, int iIndex2, int iLineID)
    {
        GameObject pLine = Instantiate(m_pDropLink) as GameObject;
        pLine.transform.parent = m_pBubbleZone;
        pLine.transform.localScale = Vector3.one;
        BubbleLine pBubbleLine = pLine.GetComponent<BubbleLine>();
        pBubbleLine.SetLine(m_pBubbles[iIndex].m_pScript.transform.localPosition, m_pBubbles[iIndex2].m_pScript.transform.localPosition, m_pBubbles[iIndex].m_pScript.m_eBubbleImage, iLineID);
        GameManager.Instance.m_pSoundManager.Play("Effect_Core_Light");

        m_listBubbleLine.Add(pBubbleLine);
    }
    
    /// <summary>
    /// Builds a guide arrow sprite that starts at vPos1 and is rotated and stretched to reach
    /// vPos2. It builds a template object, clones it under the drag arrow parent, then destroys the
    /// template.
    /// </summary>
    void CreateArrowForDrag(Vector3 vPos1, Vector3 vPos2)
    {
        GameObject obj = new GameObject("DragArrow" + m_listArrow.Count.ToString());
        UISprite sprite = obj.AddComponent<UISprite>();
        sprite.atlas = m_atlas_Arrow;
        sprite.spriteName = "arrow_03";
        sprite.pivot = UIWidget.Pivot.Left;
        sprite.MakePixelPerfect();
        sprite.depth = 100;

        // The clone takes the parent's layer so it draws with the rest of the drag arrow widgets.
        GameObject goArray = Instantiate(obj) as GameObject;
        goArray.transform.parent = m_Trans_Drag_Arrow;
        goArray.layer = m_Trans_Drag_Arrow.gameObject.layer;

        UISprite arraySprite = goArray.GetComponent<UISprite>();
        arraySprite.MakePixelPerfect();
        arraySprite.type = UISprite.Type.Simple;
        arraySprite.depth = 101;
        m_listArrow.Add(arraySprite);
        DestroyImmediate(obj);

        goArray.transform.localRotation = Quaternion.identity;
        // The rotation is applied to an identity rotation, so each arrow's angle depends only on
        // its two endpoints.
        goArray.transform.Rotate(0, 0, RUtil.GetRad(vPos1, vPos2));

        vPos1.z = -2f;
        goArray.transform.localPosition = vPos1;
        // The left pivot keeps the arrow anchored at vPos1, and its width is the straight-line
        // distance. Points 120 apart give width 120, and equal points give width 0, which hides
        // the arrow below.
        arraySprite.width = (int)Mathf.Sqrt((vPos1.x - vPos2.x) * (vPos1.x - vPos2.x) + (vPos1.y - vPos2.y) * (vPos1.y - vPos2.y));

        if (arraySprite.width > 0)
            arraySprite.alpha = 1;
        else
            arraySprite.alpha = 0;
    }

    /// <summary>
    /// Hides the guide arrows once the player starts dragging, or shows them again.
    /// </summary>
    void ShowDragArrow(bool bIsShow)
    {
        for (int i = 0; i < m_listArrow.Count; i++)
        {
            m_listArrow[i].gameObject.SetActive(bIsShow);
        }
    }

    /// <summary>
    /// Picks the guide character's sprite: type 1 gives "tutogirl_02", type 2 gives "tutogirl_03",
    /// and any other value gives "tutogirl_01".
    /// </summary>
    void SetTutoGirlType(int iType)
    {
        string fileName = "tutogirl_01";

        switch (iType)
        {
            case 1:
                fileName = "tutogirl_02";
                break;
            case 2:
                fileName = "tutogirl_03";
                break;
        }

        m_Sprite_TutorialGirl.spriteName = fileName;
        m_Sprite_TutorialGirl.MakePixelPerfect();
    }

    /// <summary>
    /// Marks that the tutorial is waiting for a dungeon clear and removes the blocker so play can
    /// go on.
    /// </summary>
    public void WaitForClearDungeon()
    {
        m_bIsClearDungeon = true;
        m_Sprite_Cant_Click.gameObject.SetActive(false);
    }
    public void TutorialStageEnd()
    {
        m_Sprite_Cant_Click.gameObject.SetActive(true);
    }

    /// <summary>
    /// Activates the message box, or the skip panel when bIsSkip is true, and scales it in from
    /// 0.1. It waits first until no box is open or animating.
    /// </summary>
    IEnumerator OpenBox(bool bIsSkip = false)
    {
        Transform pTrans = m_Trans_MessageBox;

        if (bIsSkip)
        {
            pTrans = m_Trans_Skip;
        }

        while (m_bIsMessageBoxOpen || m_bIsMessageBoxScale)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        pTrans.gameObject.SetActive(true);
        float fPer = 0.1f;
        pTrans.localScale = Vector3.one * fPer;
        m_bIsMessageBoxOpen = true;
        m_bIsMessageBoxScale = true;

        // Each step sets the current value and then adds 0.2, so the scale goes roughly 0.1, 0.1,
        // 0.3, 0.5, 0.7, 0.9, 1.1 before being snapped to exactly 1.
        while (pTrans.localScale.x < 1f)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            pTrans.localScale = Vector3.one * fPer;
            fPer += 0.2f;
        }
        pTrans.localScale = Vector3.one * 1f;
        m_bIsMessageBoxScale = false;
    }

    /// <summary>
    /// Scales the message box or skip panel down and hides it. It then tears down the tutorial cues
    /// tied to it: the arrow, the indicator, the arrow wait, this collider, the robot position flag
    /// and the drag press.
    /// </summary>
    IEnumerator CloseBox(bool bIsSkip = false)
    {
        Transform pTrans = m_Trans_MessageBox;
        if (bIsSkip)
        {
            pTrans = m_Trans_Skip;
        }

        // Only an animation in progress blocks a close. An open box that is not animating can be
        // closed at once.
        while (m_bIsMessageBoxScale)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        float fPer = 1f;
        pTrans.localScale = Vector3.one * fPer;
        m_bIsMessageBoxScale = true;

        // The scale steps through 1, 1, 0.8, 0.6, 0.4, 0.2 and then close to zero before being
        // snapped to 0.1.
        while (pTrans.localScale.x > 0.1f)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            pTrans.localScale = Vector3.one * fPer;
            fPer -= 0.2f;
        }
        pTrans.localScale = Vector3.one * 0.1f;

        m_bIsMessageBoxScale = false;
        m_bIsMessageBoxOpen = false;
        
        // Hiding the arrow and indicator objects ends their animation loops, which check
        // activeSelf.
        pTrans.gameObject.SetActive(false);
        m_Sprite_Blink_Arrow.gameObject.SetActive(false);

        InfoMyChar.m_bIsWaitArrow = false;
        m_Sprite_Indicator.gameObject.SetActive(false);

        transform.collider.enabled = false;
        InfoMyChar.m_bIsRobotInPosition = false;
        m_bPressed = false;
    }

    /// <summary>
    /// Fades the background dimmer to 0.2 alpha or back down to 0.01. It waits for any fade in
    /// progress, and a request for the state already shown does nothing.
    /// </summary>
    IEnumerator ShowBackground(bool bIsShow)
    {
        while (m_bIsBackgroundChange)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        
        // A repeated request is logged as an error only when DevelopInfo.m_bTestVersion is true.
        if (bIsShow == m_bIsShowBackground)
        {
            if(DevelopInfo.m_bTestVersion)
                Debug.LogError("bIsShow == m_bIsShowBackground");
            yield break;
        }
        m_bIsBackgroundChange = true;
            
        float fPer;
        if (bIsShow)
        {
            fPer = 0.03f;
            m_Sprite_BackGround.alpha = 0.01f;
        }
        else
        {
            fPer = -0.03f;
            m_Sprite_BackGround.alpha = 0.2f;
        }


        // A show runs alpha 0.01, 0.04, ... 0.19, 0.22, then the snap below sets it to 0.2.
        while (m_Sprite_BackGround.alpha < 0.2f && m_Sprite_BackGround.alpha > 0)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            m_Sprite_BackGround.alpha += fPer;
        }

        if (bIsShow)
            m_Sprite_BackGround.alpha = 0.2f;
        else
            m_Sprite_BackGround.alpha = 0.01f;

        m_bIsShowBackground = bIsShow;
        m_bIsBackgroundChange = false;
    }

    /// <summary>
    /// Dispatches clicks from child widgets. The click zone runs the action stored in
    /// m_iChangeMenuTo, the skip panel buttons record the skip choice, and any other child closes
    /// the message box. It calls Initialize because a click can arrive before Start.
    /// </summary>
    public override void OnChildClick(string ObjectName)
    {
        Initialize();

        if (ObjectName == "Sprite_Click_Zone")
        {
            // Most action codes hide the click zone, arrow and indicator and then fire exactly one
            // lobby or in-game action. Codes without a branch only hide the cues.
            if (m_iChangeMenuTo == 1)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Robot);
            }
            else if (m_iChangeMenuTo == 2)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_TeamSetting);
            }
            else if (m_iChangeMenuTo == 3)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                m_pLobbyManager.SetTeamSettingSetPartyMember(3);
            }
            else if (m_iChangeMenuTo == 4)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                
                Lobby_Inventory_BaseSelectPopup.ResetData();
                Lobby_Inventory_BaseSelectPopup.m_iSelectIndex = 3;
                m_pLobbyManager.CreateRobotSelectPopup();

            }
            else if (m_iChangeMenuTo == 5)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                m_pLobbyManager.SetTeamSettingSlot(3);
                m_pLobbyManager.DestroyInventorySelectPopup();
                UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_TeamSetting);
            }
            else if (m_iChangeMenuTo == 6)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                // The context id grows by 10 per tutorial stage: stage 2 gives 119020.
                m_pLobbyManager.OnContextClick(119000 + InfoMyChar.m_iTutorialStage *10);
            }
            else if (m_iChangeMenuTo == 7)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Friend_Select);
            }
            else if (m_iChangeMenuTo == 8)
            {
                // If the robot info popup is open, the blocker and click zone are lifted until
                // WaitForCloseRobotInfo sees it close. m_bIsRoboInfoOpen prevents a second waiter
                // from starting.
                if (Lobby_RoboInfo_v2.m_bIsOpen && !m_bIsRoboInfoOpen)
                {
                    SetCantClick(false);
                    m_Sprite_Click_Zone.gameObject.SetActive(false);
                    m_bIsRoboInfoOpen = true;
                    StartCoroutine(WaitForCloseRobotInfo());
                }
                else if(!m_bIsRoboInfoOpen)
                {
                    Vector3 vClickPosition = UI_LobbyManager.GetMousePositionToLocal();
                    // A friend row is accepted only if it exists in the friend list. Clicks in
                    // gaps or on missing rows leave the click zone active, and a valid row sends
                    // context id 118000 plus the row.
                    int iOption = GetFriendNumber(new Vector2(vClickPosition.x, vClickPosition.y));
                    if (InfoMyChar.GetFriendListCount() > iOption && iOption > -1)
                    {
                        m_bIsClickZoneActive = false;
                        m_Sprite_Click_Zone.gameObject.SetActive(false);
                        m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                        m_Sprite_Indicator.gameObject.SetActive(false);
                        m_pLobbyManager.OnContextClick(118000 + iOption);
                    }
                }
            }
            else if (m_iChangeMenuTo == 9)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_BattleShip);
            }
            else if (m_iChangeMenuTo == 10)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                m_pLobbyManager.OnContextClick(211001);
            }
            else if (m_iChangeMenuTo == 11)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                m_pLobbyManager.DestroyBattleShipPopup();
            }
            else if (m_iChangeMenuTo == 12)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Colony_Normal);
            }
            else if (m_iChangeMenuTo == 13)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_UnitLevelUp);
            }
            else if (m_iChangeMenuTo == 14)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                Lobby_Inventory_BaseSelectPopup.ResetData();
                Lobby_Inventory_BaseSelectPopup.m_iSelectIndex = 0;
                m_pLobbyManager.CreateRobotSelectPopup();
            }
            else if (m_iChangeMenuTo == 15)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                Lobby_Inventory_PowerUp.SetSelectBase(0);
                m_pLobbyManager.ShowPowerUp();
                m_pLobbyManager.SetTitleText(StringManager.GetGameString(212002));
                m_pLobbyManager.DestroyInventorySelectPopup();
            }
            else if (m_iChangeMenuTo == 16)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                Lobby_Inventory.SetMode(EInventoryMode.eInventoryMode_PowerUpSingleSelect);
                m_pLobbyManager.m_pLobby_Inventory.OpenScene();
                m_pLobbyManager.m_pLobby_Inventory_PowerUp.Hide();
            }
            else if (m_iChangeMenuTo == 17)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                Lobby_Inventory_BaseSelectPopup.ResetData();
                Lobby_Inventory_BaseSelectPopup.m_iSelectIndex = 4;
                m_pLobbyManager.CreateRobotSelectPopup();
            }
            else if (m_iChangeMenuTo == 18)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);

                Lobby_Inventory_PowerUp.SetSelectUnit(-1, 4);
                
                m_pLobbyManager.ShowPowerUp();
                m_pLobbyManager.SetTitleText(StringManager.GetGameString(212002));
                m_pLobbyManager.DestroyInventorySelectPopup();
            }
            else if (m_iChangeMenuTo == 19)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                m_pLobbyManager.m_pLobby_Inventory_PowerUp.Hide();
                m_pLobbyManager.m_pLobby_Inventory_PowerUp.ProcessBeforeShowPowerUpAnimation();
            }
            else if (m_iChangeMenuTo == 20)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Capsule);
            }
            else if (m_iChangeMenuTo == 21)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                m_pLobbyManager.OnContextClick(410002);
                m_pLobbyManager.SetLobbyButtonActive(false);
            }
            else if (m_iChangeMenuTo == 22)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                m_pLobbyManager.m_pLobby_GachaMessageBox_v2.OnChildClick("OK");
            }
            else if (m_iChangeMenuTo == 23)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                m_pIngameManager.m_pPopupManager.OpenUseSkillPopup(m_pIngameManager.m_pHUDManager.GetParty(0));
            }
            else if (m_iChangeMenuTo == 24)
            {
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
                m_pIngameManager.m_pHUDManager.GetParty(0).UseSkill();
                m_pIngameManager.m_pPopupManager.CloseUseSkillPopup();
            }
            else 
            {
                // Any unmatched action code still hides the click zone and its cues, so the
                // tutorial can move on.
                m_bIsClickZoneActive = false;
                m_Sprite_Click_Zone.gameObject.SetActive(false);
                m_Sprite_Blink_Arrow.gameObject.SetActive(false);
                m_Sprite_Indicator.gameObject.SetActive(false);
            }
        }
        else if (ObjectName == "Sprite_Btn_Skip")
        {
            // Skip and Proceed both stop the voice and close the skip panel. They differ only in
            // the m_bIsSkip value left for other code to read.
            GameManager.Instance.m_pVoiceManager.StopVoice();
            m_bIsSkip = true;
            StartCoroutine(CloseBox(true));
        }
        else if (ObjectName == "Sprite_Btn_Proceed")
        {
            GameManager.Instance.m_pVoiceManager.StopVoice();
            m_bIsSkip = false;
            StartCoroutine(CloseBox(true));
        }
        else
        {
            // Any other child, such as the message box's OK button, stops the voice and closes the
            // message box.
            GameManager.Instance.m_pVoiceManager.StopVoice();
            StartCoroutine(CloseBox());
        }
    }
    
    /// <summary>
    /// Polls every 0.01 seconds until the robot info popup closes, then restores the blocker,
    /// collider and click zone that the action code 8 branch lifted.
    /// </summary>
    IEnumerator WaitForCloseRobotInfo()
    {
        while (Lobby_RoboInfo_v2.m_bIsOpen)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_bIsRoboInfoOpen = false;
        SetCantClick(true);
        m_Sprite_Click_Zone.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only the drag zone's press state is kept. DragStart reads it to start a chain and to detect
    /// a release.
    /// </summary>
    public override void OnChildPress(string ObjectName, bool bPressed)
    {
        if (ObjectName == "Sprite_Drag_Zone")
        {
            m_bPressed = bPressed;
        }
    }
}

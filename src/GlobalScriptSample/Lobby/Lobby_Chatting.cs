/*
 * Runs the lobby chat box: the first public call resolves the child UI objects by name, and later
 * calls reuse them. OpenBox and CloseBox scale the box in or out with coroutines, and the open and
 * scale flags keep the two animations from overlapping. A press on the text area drags the context
 * label, and on release it keeps sliding with an eased motion. A touch keyboard fills either the
 * chat input or the channel box, and m_bInputTouchKeyDoing lets only one keyboard session run at a
 * time. After each send a cooldown runs, and _RotateCicle watches the chat manager's connection
 * flag to show or hide the connection-lost overlay.
 */
using System.Collections;
using UnityEngine;

public class Lobby_Chatting : OnClick_Parent
{
    //Initial
    private UIPanel m_pPanel_Back;
    private UIPanel m_pPanel_Text;
    private UIPanel m_pPanel_Input;

    private UILabel m_pLabel_Context;
    private UISprite m_pSprite_Scrollbar_Front;
    private UISprite m_pSprite_Scrollbar_Back;
    private UISprite m_pSprite_BackBox;

    private Transform m_pTransform_CantClick;
    private Transform m_pTransform_Base;
    private Transform m_pTransform_MessageBase;
    private Transform m_pTransform_Scroll_Bar;
    private Transform m_pTransform_ButtonBase;
    private Transform m_pTransform_InputBase;
    private UISprite m_pSprite_Button;
    private UILabel m_pLabel_Input;
    private UILabel m_pLabel_InputDelay;

    private Transform m_pChangeChannelBase;
    private UILabel m_pLabel_InputChannel;
    private UILabel m_pLabel_Channel;

    //Label
    private UILabel m_pLabel_MyChannel;

    //Popup
    private Transform m_pTransform_Pop;
    private UIPanel m_pPanel_Pop;
    private Transform m_pTransform_PopBase;
    private UILabel m_pLabel_Pop;
    private UISprite m_pSprite_Pop;

    private UISprite m_pSprite_Send;
    private UISprite m_pSprite_Close;

    //Connect_Lost
    private Transform m_pTransform_ConnectLost;
    private UIPanel m_pPanel_ConnectLost;
    private UISprite m_pSprite_ConnectLost;
    private UILabel m_pLabel_Connect;
    private UILabel m_pLabel_MoveChannel;
    /// <summary>
    /// Layout metrics written by SetBox and read by the drag and slide coroutines, so SetBox must
    /// run before any scrolling.
    /// </summary>
    private float m_fBoxHeight;
    private float m_fContextHeight;
    private float m_fScrollbarHeight;
    private float m_fScrollbarSize;
    private float m_fScrollbarMove;
    /// <summary>
    /// How far the context label can travel: its height minus the visible clip height, the upper
    /// clamp for its local y.
    /// </summary>
    private float m_fContextMove;
    /// <summary>
    /// Scrollbar thumb y when the label sits at y = 0; at y = m_fContextMove the thumb sits at this
    /// value minus m_fScrollbarMove.
    /// </summary>
    private float m_fScrollbarZeroPos;
    private Vector3 m_vTouchPos_Now;
    private Vector3 m_vTouchPos_Prev;

    private bool m_bIsAnimate = true;
    /// <summary>
    /// While true, SetBox pins the label at y = m_fContextMove on every layout. _SlideScrollbar
    /// clears it and sets it again only when a slide reaches that end.
    /// </summary>
    private bool m_bIsHoldContext = true;

    /// <summary>
    /// Set by SetBox; a press on the box starts dragging only when this is true.
    /// </summary>
    private bool m_bNeedScrollbar;

    //state
    private bool m_bIsInit;
    /// <summary>
    /// True while an open or close scale animation runs; each animation waits for the other to
    /// finish.
    /// </summary>
    private bool m_bIsMessageBoxScale;
    private bool m_bIsMessageBoxOpen;
    private bool m_bIsInputChannel;
    /// <summary>
    /// Send cooldown: while true, Sprite_Send and Sprite_InputBack clicks are ignored; _DelayChat
    /// clears it after m_fChatDelay seconds.
    /// </summary>
    private bool m_bIsChatDelay;
    private float m_fChatDelay = 10.0f;
    private int m_iMyChannel;
    /// <summary>
    /// Resting position of the input label, captured once so overflow shifts start from the same
    /// point each time.
    /// </summary>
    private Vector3 m_vInputTextPos;

    private bool m_bIsPopup;
    /// <summary>
    /// ShowPopup clears this so a running _ShowPopup leaves its wait and fade loops early.
    /// </summary>
    private bool m_bIsPopup_ani;

    //Touch Keyboard
    private TouchScreenKeyboard m_pKey;

    //Connected
    private bool m_bIsConnected;
    /// <summary>
    /// Set while a keyboard session runs, so a second _StartTouchKey waits instead of replacing
    /// m_pKey mid-read.
    /// </summary>
    private bool m_bInputTouchKeyDoing = false;

    /// <summary>
    /// Written by OnChildPress; _MoveContext runs while it stays true, and _SlideScrollbar stops
    /// when it turns true again.
    /// </summary>
    private bool m_bIsPressed;

    /// <summary>
    /// Idempotent lazy setup that every public entry calls first. It depends on the exact child
    /// names, and a missing child makes the GetComponent chain throw.
    /// </summary>
    private void Initialize()
    {
        if (m_bIsInit) return;

        // The flag is set before the lookups, so if a lookup throws, later calls do not retry it.
        m_bIsInit = true;

        m_pTransform_CantClick = transform.Find("CantClick_Base");

        m_pTransform_Base = transform.Find("MessageBox_Base");

        //Message Box Back
        m_pPanel_Back = m_pTransform_Base.Find("Panel_Back").GetComponent<UIPanel>();
        m_pPanel_Text = m_pTransform_Base.Find("Panel_Text").GetComponent<UIPanel>();
        m_pPanel_Input = m_pTransform_Base.Find("Panel_Input").GetComponent<UIPanel>();

        m_pTransform_MessageBase = m_pPanel_Text.transform.Find("MessageBase");

        m_pLabel_Context = m_pTransform_MessageBase.Find("Label_Context").GetComponent<UILabel>();
        m_pLabel_Context.text = string.Empty;

        m_pTransform_Scroll_Bar = m_pPanel_Back.transform.Find("Scroll_Bar");

        m_pSprite_Scrollbar_Front = m_pTransform_Scroll_Bar.Find("Sprite_Scrollbar_Front").GetComponent<UISprite>();
        m_pSprite_Scrollbar_Back = m_pTransform_Scroll_Bar.Find("Sprite_Scrollbar_Back").GetComponent<UISprite>();
        m_pSprite_BackBox = m_pPanel_Back.transform.Find("Sprite_Box").GetComponent<UISprite>();

        m_pTransform_ButtonBase = m_pPanel_Back.transform.Find("ButtonBase");

        m_pSprite_Button = m_pTransform_ButtonBase.Find("Sprite_Button").GetComponent<UISprite>();

        m_pTransform_InputBase = m_pPanel_Input.transform.Find("InputBase");

        m_pLabel_Input = m_pTransform_InputBase.Find("Label_Input").GetComponent<UILabel>();
        m_pLabel_InputDelay = m_pTransform_InputBase.Find("Label_InputDelay").GetComponent<UILabel>();
        m_pLabel_Input.text = string.Empty;
        m_vInputTextPos = m_pLabel_Input.transform.localPosition;

        m_pChangeChannelBase = m_pPanel_Back.transform.Find("ChangeChannelBase");
        m_pLabel_InputChannel = m_pChangeChannelBase.Find("Label_InputChannel").GetComponent<UILabel>();
        m_pLabel_Channel = m_pChangeChannelBase.Find("Label_Channel").GetComponent<UILabel>();

        m_pLabel_MyChannel = m_pPanel_Back.transform.Find("Label_MyChannel").GetComponent<UILabel>();

        //PopupMessage
        m_pTransform_Pop = transform.Find("NewMessage_Pop");
        m_pPanel_Pop = m_pTransform_Pop.Find("Panel_NewMessage").GetComponent<UIPanel>();
        m_pTransform_PopBase = m_pPanel_Pop.transform.Find("Popup_Base");
        m_pLabel_Pop = m_pTransform_PopBase.Find("Label_Popup").GetComponent<UILabel>();
        m_pSprite_Pop = m_pTransform_PopBase.Find("Sprite_Popup").GetComponent<UISprite>();

        m_pSprite_Send = m_pPanel_Back.transform.Find("Sprite_Send").GetComponent<UISprite>();
        // Resolves the same path as m_pSprite_Button.
        m_pSprite_Close = m_pPanel_Back.transform.Find("ButtonBase/Sprite_Button").GetComponent<UISprite>();

        //ConnectLost
        m_pPanel_ConnectLost = m_pTransform_Base.Find("Panel_ConnectLost").GetComponent<UIPanel>();
        m_pTransform_ConnectLost = m_pPanel_ConnectLost.transform.Find("ConnectLost_Message");
        m_pSprite_ConnectLost = m_pTransform_ConnectLost.Find("Sprite_Connect").GetComponent<UISprite>();
        m_pLabel_Connect = m_pTransform_ConnectLost.Find("Label_Connect").GetComponent<UILabel>();
        m_pLabel_MoveChannel = m_pChangeChannelBase.Find("MoveChannel/Label_MoveChannel").GetComponent<UILabel>();

        StartCoroutine(_SpriteRefresh());

        // This coroutine loops for the lifetime of the component, since Initialize starts it only
        // once.
        StartCoroutine(_RotateCicle());
    }

    private IEnumerator _SpriteRefresh()
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
    }

    public void RefreshStaticText()
    {
        Initialize();

        // Game string 525 is a format string whose {0} receives the channel number.
        string strTemp = StringManager.GetGameString(525);
        m_pLabel_MyChannel.text = string.Format(strTemp, m_iMyChannel);

        m_pLabel_MoveChannel.text = StringManager.GetGameString(524);
        m_pLabel_InputChannel.text = StringManager.GetGameString(523);

        m_pLabel_Connect.text = StringManager.GetGameString(526);

        // An open box is closed after the texts change.
        if (m_bIsMessageBoxOpen)
        {
            CloseBox();
        }
    }

    public void SetChannel(int iChannel)
    {
        Initialize();

        m_iMyChannel = iChannel;
        string strTemp = StringManager.GetGameString(525);
        m_pLabel_MyChannel.text = string.Format(strTemp, iChannel);
    }

    public void UpdateString(string pString)
    {
        Initialize();
    }

    /// <summary>
    /// Replaces the whole chat text and recomputes the scroll layout, so a pinned label follows the
    /// new height.
    /// </summary>
    public void SetContext(string strContext)
    {
        Initialize();
        m_pLabel_Context.text = strContext;

        SetBox();
    }

    public void SetBoxPos(Vector3 vPos)
    {
        Initialize();
        m_pTransform_Base.localPosition = vPos;
    }

    public bool GetIsOpen()
    {
        return m_bIsMessageBoxOpen;
    }

    /// <summary>
    /// Acts as a toggle: calling it while the box is open closes it instead. bConnected decides
    /// whether the connection-lost overlay shows on opening.
    /// </summary>
    public void OpenBox(bool bConnected)
    {
        Initialize();
        m_bIsConnected = bConnected;
        if (m_bIsMessageBoxOpen == false)
        {
            SetBox();
            StartCoroutine(_OpenBox());
        }
        else
        {
            CloseBox();
        }
    }

    public void CloseBox()
    {
        Initialize();
        // The close animation runs as a coroutine, but the keyboard is hidden right away.
        StartCoroutine(_CloseBox());

        if (m_pKey != null)
        {
            m_pKey.active = false;
        }
    }

    /// <summary>
    /// Example: clip height 200 and text height 800 give a back bar 200 high and a thumb of
    /// 200*200/800 = 50. m_fContextMove is 600 and m_fScrollbarMove is 150, so the thumb starts at
    /// -75 and m_fScrollbarZeroPos is 75.
    /// </summary>
    private void SetBox()
    {
        Initialize();

        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        m_fBoxHeight = m_pSprite_BackBox.localSize.y;
        m_fContextHeight = m_pLabel_Context.localSize.y;
        // clipRange.w is the clip height of the text panel, the visible part of the label.
        m_fScrollbarHeight = m_pPanel_Text.clipRange.w;
        m_fScrollbarSize = m_fScrollbarHeight;

        Vector3 vTemp = m_pSprite_Scrollbar_Back.localSize;
        vTemp.y = m_fScrollbarHeight;
        m_pSprite_Scrollbar_Back.width = (int)vTemp.x;
        m_pSprite_Scrollbar_Back.height = (int)vTemp.y;

        m_fScrollbarSize *= m_fScrollbarHeight / m_fContextHeight;
        vTemp = m_pSprite_Scrollbar_Front.localSize;
        vTemp.y = m_fScrollbarSize;
        m_pSprite_Scrollbar_Front.width = (int)vTemp.x;
        m_pSprite_Scrollbar_Front.height = (int)vTemp.y;

        m_fContextMove = m_fContextHeight - m_fScrollbarHeight;
        m_fScrollbarMove = m_fScrollbarHeight - m_fScrollbarSize;

        Vector3 vScro = m_pSprite_Scrollbar_Front.transform.localPosition;
        vScro.y = m_fScrollbarMove * -0.5f;

        // A text height of 0 makes the thumb size infinite and this y infinite, so the thumb
        // position is then left unchanged.
        if (m_bIsHoldContext == true &&
            float.IsInfinity(vScro.y) == false)
        {
            m_pSprite_Scrollbar_Front.transform.localPosition = vScro;
        }

        m_fScrollbarZeroPos = m_fScrollbarMove * 0.5f;

        if (m_bIsHoldContext == true)
        {
            Vector3 vHold = m_pLabel_Context.transform.localPosition;
            vHold.y = m_fContextMove;
            m_pLabel_Context.transform.localPosition = vHold;
        }

        // With text no taller than the view, the scrollbar is hidden and dragging is disabled.
        if (m_fContextHeight > m_fScrollbarHeight)
        {
            m_bNeedScrollbar = true;
            m_pTransform_Scroll_Bar.gameObject.SetActive(true);
        }
        else
        {
            m_bNeedScrollbar = false;
            m_pTransform_Scroll_Bar.gameObject.SetActive(false);
        }
    }

    private void ResetBox()
    {
        // _CloseBox leaves the scale at 0.1, so the hidden box is set back to full size here.
        m_pTransform_Base.localScale = Vector3.one;
    }

    private IEnumerator _DelayChat()
    {
        // Starting at 0.1 makes the first shown value (int)9.9 + 1 = 10 with the 10 second delay;
        // the last shown is 1, and the loop ends after about 9.9 seconds.
        float fDt = 0.1f;

        string strLeftText = StringManager.GetGameString(527);

        while (fDt < m_fChatDelay)
        {
            float fLeft = m_fChatDelay - fDt;
            m_pLabel_InputDelay.text = string.Format(strLeftText, ((int)fLeft + 1));

            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
        }

        m_pLabel_InputDelay.text = string.Empty;
        m_bIsChatDelay = false;
    }

    /// <summary>
    /// Each name is tested on its own rather than in an else chain, and only one of them can match
    /// a given click.
    /// </summary>
    public override void OnChildClick(string ObjectName)
    {
        if (ObjectName == "Sprite_Button")
        {
            CloseBox();
        }

        if (ObjectName == "Sprite_Send" && m_bIsChatDelay == false)
        {
            // Empty input sends nothing and starts no cooldown, but the keyboard is still hidden
            // below.
            if (m_pLabel_Input.text != string.Empty)
            {
                string strFilter = string.Empty;

                // The filter manager writes the text to send through strFilter, and that filtered
                // text is what goes to the server.
                GameManager.Instance.m_pFilterManager.CheckMessageString(m_pLabel_Input.text, out strFilter);

                GameManager.Instance.m_pPacketParser.SendChattingMessage(strFilter);
                m_pLabel_Input.text = string.Empty;
                m_bIsChatDelay = true;
                StartCoroutine(_DelayChat());
            }

            if (m_pKey != null &&
                m_pKey.active == true)
            {
                m_pKey.active = false;
            }
        }
        if (ObjectName == "Sprite_InputBack" && m_bIsChatDelay == false)
        {
            StartCoroutine(_StartTouchKey(0));
        }

        if (ObjectName == "Sprite_InputChannel")
        {
            // Hides the placeholder text and clears the channel box before the number keyboard
            // opens.
            m_pLabel_InputChannel.alpha = 0.0f;
            m_pLabel_Channel.text = string.Empty;

            StartCoroutine(_StartTouchKey(1));
        }

        if (ObjectName == "Sprite_MoveChannel")
        {
            if (m_pKey != null &&
                m_pKey.active == true)
            {
                m_pKey.active = false;
            }

            int iChannel = 0;

            // Text that does not parse as an int sends nothing; either way the box is cleared and
            // the placeholder shown again.
            if (m_pLabel_Channel.text != string.Empty &&
                int.TryParse(m_pLabel_Channel.text, out iChannel) == true)
            {
                GameManager.Instance.m_pPacketParser.SendChangeChannel(iChannel);
            }

            m_pLabel_Channel.text = string.Empty;
            m_pLabel_InputChannel.alpha = 1.0f;
        }
    }

    /// <summary>
    /// Type 0 opens the default keyboard for chat, with up to 30 characters and the overflow shift.
    /// Type 1 opens a number pad for up to 3 channel digits. Other values only toggle the busy
    /// flag.
    /// </summary>
    private IEnumerator _StartTouchKey(int iType)
    {
        while (m_bInputTouchKeyDoing)
            yield return new WaitForEndOfFrame();

        m_bInputTouchKeyDoing = true;

        switch (iType)
        {
            case 0:
                m_pKey = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
                yield return StartCoroutine(_InputTouchKey(30, m_pLabel_Input, true));
                break;
            case 1:
                m_pKey = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.NumberPad, false, false, false, false, string.Empty);
                yield return StartCoroutine(_InputTouchKey(3, m_pLabel_Channel, false));
                break;
        }

        m_bInputTouchKeyDoing = false;
    }

    /// <summary>
    /// Polls once per frame until the keyboard is done or canceled, then copies its text to pLabel
    /// even when canceled.
    /// </summary>
    private IEnumerator _InputTouchKey(int iLimit, UILabel pLabel, bool bCheckPos = true)
    {
        while (true)
        {
            yield return null;

            if (m_pKey.done == true || m_pKey.wasCanceled == true)
                break;
        }

        string strTemp = m_pKey.text;

        if (strTemp.Length > iLimit)
        {
            strTemp = strTemp.Substring(0, iLimit);
            // The truncated text is written back to the keyboard so later reads of m_pKey.text see
            // the limit.
            m_pKey.text = strTemp;
        }

        pLabel.text = m_pKey.text;

        if (bCheckPos == true)
        {
            pLabel.transform.localPosition = m_vInputTextPos;
            // A label wider than 360 moves left by the excess; for example, width 400 gives -40,
            // so its x becomes the rest x minus 40.
            float fInputOverLength = 360.0f - pLabel.localSize.x;

            if (fInputOverLength < 0.0f)
            {
                Vector3 vTemp = m_vInputTextPos;
                vTemp.x += fInputOverLength;
                pLabel.transform.localPosition = vTemp;
            }
        }
    }

    public override void OnChildPress(string ObjectName, bool bPressed)
    {
        Initialize();

        // A release sets m_bIsPressed false, which ends _MoveContext and hands the motion to
        // _SlideScrollbar.
        if (ObjectName == "Sprite_Box")
        {
            m_bIsPressed = bPressed;

            if (m_bIsPressed == true)
            {
                if (m_bNeedScrollbar == true)
                {
                    m_vTouchPos_Prev = Input.mousePosition;
                    StartCoroutine(_MoveContext());
                }
            }
        }
    }

    /// <summary>
    /// Each frame the pointer's vertical change moves the label, clamped to 0..m_fContextMove, and
    /// the thumb follows. With the SetBox example, a label at 300 gives fPosPer 0.5 and thumb y =
    /// 75 - 150*0.5 = 0.
    /// </summary>
    private IEnumerator _MoveContext()
    {
        Vector3 vTempPos = m_pLabel_Context.transform.localPosition;

        while (m_bIsPressed)
        {
            m_vTouchPos_Now = Input.mousePosition;

            // Moving the pointer down makes this positive, which lowers the label's y.
            float fMoveValue = m_vTouchPos_Prev.y - m_vTouchPos_Now.y;
            vTempPos = m_pLabel_Context.transform.localPosition;
            vTempPos.y -= fMoveValue;

            if (vTempPos.y < 0)
            {
                vTempPos.y = 0;
            }
            else if (vTempPos.y > m_fContextMove)
            {
                vTempPos.y = m_fContextMove;
            }

            m_pLabel_Context.transform.localPosition = vTempPos;

            float fPosPer = m_pLabel_Context.transform.localPosition.y / m_fContextMove;
            vTempPos = m_pSprite_Scrollbar_Front.transform.localPosition;
            vTempPos.y = m_fScrollbarZeroPos - m_fScrollbarMove * fPosPer;
            m_pSprite_Scrollbar_Front.transform.localPosition = vTempPos;

            m_vTouchPos_Prev = m_vTouchPos_Now;

            yield return new WaitForEndOfFrame();
        }

        m_bIsPressed = false;

        // m_vTouchPos_Prev holds the last frame's position, so Prev minus Now is the final frame's
        // movement, which sets the slide speed.
        m_vTouchPos_Now = Input.mousePosition;
        StartCoroutine(_SlideScrollbar());
    }

    private IEnumerator _SlideScrollbar()
    {
        // The distance is ten times the last frame's movement, and the duration grows with it: a
        // 20 unit move gives fDist 200 and fEt 1.2 seconds.
        float fDist = (m_vTouchPos_Prev.y - m_vTouchPos_Now.y) * 10.0f;
        float fDt = 0.0f;
        float fEt = 1.0f + Mathf.Abs(fDist) * 0.001f;
        Vector3 vTempPos = m_pLabel_Context.transform.localPosition;
        Vector3 vLockedPos = m_pLabel_Context.transform.localPosition;
        bool bBreak = false;

        // Cleared so content set while the user has scrolled does not snap the view back; only
        // reaching m_fContextMove sets it again.
        m_bIsHoldContext = false;

        // The slide stops at either clamp or when a new press begins.
        while (fDt < fEt && bBreak == false && m_bIsPressed == false)
        {
            vTempPos = m_pLabel_Context.transform.localPosition;
            float fPer = RUtil.QuinticEaseOut(fDt, fEt, 0.0f, 1.0f);
            vTempPos.y = vLockedPos.y - (fDist * fPer);

            if (vTempPos.y < 0)
            {
                vTempPos.y = 0;
                bBreak = true;
            }
            else if (vTempPos.y > m_fContextMove)
            {
                vTempPos.y = m_fContextMove;
                bBreak = true;
                m_bIsHoldContext = true;
            }

            m_pLabel_Context.transform.localPosition = vTempPos;

            float fPosPer = m_pLabel_Context.transform.localPosition.y / m_fContextMove;
            vTempPos = m_pSprite_Scrollbar_Front.transform.localPosition;
            vTempPos.y = m_fScrollbarZeroPos - m_fScrollbarMove * fPosPer;
            m_pSprite_Scrollbar_Front.transform.localPosition = vTempPos;

            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
        }

        yield break;
    }

    private IEnumerator _OpenBox()
    {
        float fAlpha = 0.0f;

        if (m_bIsConnected == false)
        {
            fAlpha = 1.0f;
        }

        m_pPanel_ConnectLost.alpha = fAlpha;

        Transform pTrans = m_pTransform_Base;

        // OpenBox starts this only when the box is not open, but a close may still be animating,
        // so this waits for it.
        while (m_bIsMessageBoxOpen || m_bIsMessageBoxScale)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // CantClick_Base is shown for as long as the box is open; _CloseBox hides it.
        m_pTransform_CantClick.gameObject.SetActive(true);
        pTrans.gameObject.SetActive(true);

        float fPer = 0.1f;

        // Scale goes 0.1, 0.1, 0.3, 0.5, 0.7, 0.9 and then overshoots to about 1.1 for one step
        // before being set to 1.
        pTrans.localScale = Vector3.one * fPer;
        m_bIsMessageBoxOpen = true;
        m_bIsMessageBoxScale = true;

        while (pTrans.localScale.x < 1.0f)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

            pTrans.localScale = Vector3.one * fPer;
            fPer += 0.2f;
        }

        pTrans.localScale = Vector3.one * 1.0f;
        m_bIsMessageBoxScale = false;

        m_pLabel_Context.MakePixelPerfect();

        // Escape handling runs only while the box is open.
        StartCoroutine(KeyUpdate());
    }

    private IEnumerator _CloseBox()
    {
        Transform pTrans = m_pTransform_Base;

        while (m_bIsMessageBoxScale)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        float fPer = 1.0f;

        pTrans.localScale = Vector3.one * fPer;
        m_bIsMessageBoxScale = true;

        // Scale drops from 1 in 0.2 steps until it is at or below 0.1, then is set to exactly 0.1
        // before the box is hidden.
        while (pTrans.localScale.x > 0.1f)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

            pTrans.localScale = Vector3.one * fPer;
            fPer -= 0.2f;
        }

        pTrans.localScale = Vector3.one * 0.1f;
        m_bIsMessageBoxScale = false;
        // Clearing the open flag here also ends the KeyUpdate loop.
        m_bIsMessageBoxOpen = false;

        pTrans.gameObject.SetActive(false);
        
        ResetBox();

        m_pPanel_ConnectLost.alpha = 0.0f;
        m_pTransform_CantClick.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing outside the Lobby step. The popup background is 30 wider than the label.
    /// </summary>
    public void ShowPopup(string strMessage, float fShowTime = 3.0f)
    {
        Initialize();
        if (GameManager.Instance.GetCurrentStep() == GameManager.eGameStep.Lobby)
        {
            m_pLabel_Pop.text = strMessage;
            m_pLabel_Pop.MarkAsChanged();

            m_pSprite_Pop.width = m_pLabel_Pop.width + 30;

            // Cuts any running popup short; its coroutine then skips the final alpha reset and
            // clears m_bIsPopup so the new one can start.
            m_bIsPopup_ani = false;
            StartCoroutine(_ShowPopup(fShowTime));
        }
    }

    /// <summary>
    /// The popup stays fully visible for fShowTime seconds, then its alpha fades linearly over 0.5
    /// seconds.
    /// </summary>
    private IEnumerator _ShowPopup(float fShowTime)
    {
        while (m_bIsPopup == true)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        float fDt = 0.0f;
        float fEt = fShowTime;

        m_pPanel_Pop.alpha = 1.0f;
        m_bIsPopup = true;
        m_bIsPopup_ani = true;

        while (fDt < fEt && m_bIsPopup_ani == true)
        {
            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        fDt = 0.0f;
        fEt = 0.5f;

        while (fDt < fEt && m_bIsPopup_ani == true)
        {
            m_pPanel_Pop.alpha = 1.0f - (fDt / fEt);
            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        if (m_bIsPopup_ani == true)
        {
            m_pPanel_Pop.alpha = 0.0f;
        }

        m_bIsPopup = false;
        m_bIsPopup_ani = false;
        yield break;
    }

    /// <summary>
    /// Spins the connection-lost sprite one full turn every 2 seconds. The overlay alpha changes
    /// only when the chat manager's connection flag differs from the last value seen, and the first
    /// value is only recorded, not applied.
    /// </summary>
    private IEnumerator _RotateCicle()
    {
        float fDt = 0.0f;
        float fEt = 2.0f;

        bool bIsConnected = GameManager.Instance.m_pChatManager.m_bIsConnected;

        while (true)
        {
            m_pSprite_ConnectLost.transform.localRotation = Quaternion.identity;
            m_pSprite_ConnectLost.transform.Rotate(new Vector3(0, 0, 360.0f * fDt / fEt));

            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;

            if (fDt > fEt)
            {
                fDt = 0;
            }

            if (bIsConnected != GameManager.Instance.m_pChatManager.m_bIsConnected)
            {
                bIsConnected = GameManager.Instance.m_pChatManager.m_bIsConnected;

                if (bIsConnected == true)
                {
                    m_pPanel_ConnectLost.alpha = 0.0f;
                }
                else
                {
                    m_pPanel_ConnectLost.alpha = 1.0f;
                }
            }
        }
    }
	
	/// <summary>
	/// Checks Escape every 0.01 seconds while open. After a close it waits 1 second, so a held key
	/// does not start many close coroutines.
	/// </summary>
	private IEnumerator KeyUpdate()
    {
        while(m_bIsMessageBoxOpen)
        {
            if(Input.GetKey(KeyCode.Escape))
            {
                CloseBox();
                yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
            }
            
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }
}

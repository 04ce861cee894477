/*
 * Builds and drives a server-selection screen. Server entries are read from a text resource, then
 * overridden or extended by a list in the same format fetched from an asset bundle, and one
 * slide-in item object is created per entry. OpenServerSelect initializes lazily and scales the
 * list background open; once it is open, items slide in one after another and a scroll bar appears
 * if the list is taller than the clipping panel. Clicking an item closes the list and opens a
 * confirmation popup; confirming saves the index and sets the flag that GetIsServerSelected
 * returns. All open and close animations share m_bIsAnimated, so they run one at a time, and input
 * is ignored while any of them runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

#pragma warning disable 168
#pragma warning disable 219

public class SelectServer : OnClick_Parent
{
    /// <summary>
    /// Vertical step between item rows; its absolute value of 90 also feeds the content height
    /// formula in SetServerList.
    /// </summary>
    private float m_fItemOffset         = -90.0f;
    /// <summary>
    /// Content y position when scrolled to the top, and the lower clamp for dragging and sliding;
    /// _MoveContext and _SlideScrollbar repeat it as the literal 60 in their progress ratio.
    /// </summary>
    private float m_fContentsBaseHeight = 60.0f;

    private Transform m_Transform_Base_SelectServer;
    private UIPanel m_Panel_Background;
    private Transform m_Transform_Base_Background;

    private UILabel m_Label_Title;
    private UISprite m_Sprite_Background;
    private Transform m_Transform_Scroll_Bar;
    private UISprite m_Sprite_Back;
    private UISprite m_Sprite_Front;

    private UIPanel m_Panel_Contents;
    private Transform m_Transform_Base_Contents;

    private Transform m_Transform_Base_Popup;
    private UIPanel m_Panel_Popup;
    private UILabel m_Label_ServerName;

    private GameObject m_GameObject_BaseItem;

    /// <summary>
    /// Total list height set by SetServerList: 90 per entry plus 11, for example 461 for five
    /// entries.
    /// </summary>
    private float m_fContentHeight;
    /// <summary>
    /// How far the content can scroll: content height minus clip height, never below 0.
    /// </summary>
    private float m_fContentsMoveDist;

    private float m_fBackHeight;
    /// <summary>
    /// Travel range of the scroll thumb: track height minus thumb height.
    /// </summary>
    private float m_fScrollBarMoveDist;

    private float m_fFrontHeight;
    /// <summary>
    /// Upper y clamp for the content: the scroll distance plus the 60 base.
    /// </summary>
    private float m_fContextMove;

    private Vector3 m_vTouchPos_Prev;
    private Vector3 m_vTouchPos_Now;

    private int m_iSelectedServerIndex;

    private bool m_bIsPressed;
    private bool m_bNeedScrollbar;
    /// <summary>
    /// Set while an open or close animation runs; later animations wait on it, and OnChildClick and
    /// OnChildPress return early while it is set.
    /// </summary>
    private bool m_bIsAnimated;

    private bool m_bIsServerSelected;
    private bool m_bIsOpenDone;
    private bool m_bIsInit;

    private List<_TServerItem> m_listServerList = new List<_TServerItem>();
    private List<ServerItem> m_listServerItem   = new List<ServerItem>();

    /// <summary>
    /// One parsed server entry. SetData reads an int index followed by the login, game and patch
    /// server strings, in that order, from the parser's current position.
    /// </summary>
    public struct _TServerItem
    {
        public int m_iIndex;
        public string m_strLogInServer;
        public string m_strGameServer;
        public string m_strPatchServer;

        public void SetData( TextParser pParser )
        {
            m_iIndex = pParser.ReadBlockInt();
            m_strLogInServer = pParser.ReadBlockString();
            m_strGameServer  = pParser.ReadBlockString();
            m_strPatchServer = pParser.ReadBlockString();
        }
    }

    /// <summary>
    /// Runs only once; OpenServerSelect and both input handlers call it, so whichever comes first
    /// does the lookups and builds the list.
    /// </summary>
    private void Initialize()
    {
        if ( true == m_bIsInit )
            return;

        m_bIsInit = true;

        m_GameObject_BaseItem = Resources.Load("Prefeb/Public/Prefeb_ServerItem") as GameObject;

        m_Transform_Base_SelectServer = transform.Find("Base_SelectServer");
        m_Transform_Base_Popup        = transform.Find("Base_Popup");

        m_Panel_Background  = m_Transform_Base_SelectServer.Find("Panel_Background").GetComponent<UIPanel>();
        m_Panel_Contents    = m_Transform_Base_SelectServer.Find("Panel_Contents").GetComponent<UIPanel>();
        m_Panel_Popup       = m_Transform_Base_Popup.Find("Panel_Popup").GetComponent<UIPanel>();

        m_Transform_Base_Background = m_Panel_Background.transform.Find( "Base_Background" );
        m_Transform_Base_Contents   = m_Panel_Contents.transform.Find( "Base_Content" );

        m_Label_Title       = m_Transform_Base_Background.Find( "Label_Title" ).GetComponent<UILabel>();
        m_Sprite_Background = m_Transform_Base_Background.Find( "Sprite_Background" ).GetComponent<UISprite>();
        m_Transform_Scroll_Bar = m_Transform_Base_Background.Find( "Scroll_Bar" );
        m_Sprite_Back       = m_Transform_Scroll_Bar.Find( "Sprite_Back" ).GetComponent<UISprite>();
        m_Sprite_Front      = m_Transform_Scroll_Bar.Find( "Sprite_Front" ).GetComponent<UISprite>();

        m_Label_ServerName = m_Panel_Popup.transform.Find( "Label_ServerName" ).GetComponent<UILabel>();

        // Both bases start almost collapsed so that _OpenBackground can grow them from near zero
        // to full size.
        m_Transform_Base_SelectServer.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
        m_Transform_Base_Popup.localScale        = new Vector3( 0.01f, 0.01f, 0.01f );

        // Hidden until _ShowServerItem finds the list taller than the clipping panel; OnChildPress
        // starts drags only while it is active.
        m_Transform_Scroll_Bar.gameObject.SetActive( false );

        GameManager.Instance.m_pLocalizeManager.SetFont( this.gameObject );

        // SetScrollBar uses the m_fContentHeight that SetServerList computes, so these two calls
        // must stay in this order.
        SetServerList();
        SetScrollBar();
    }

    public bool GetIsServerSelected()
    {
        return m_bIsServerSelected;
    }

    public void OpenServerSelect()
    {
        Initialize();
        OpenBackground();
    }

    public int GetSelectedServerIndex()
    {
        return m_iSelectedServerIndex;
    }

    private void SetServerData()
    {
        // Both lists are cleared first so that a repeated load does not append duplicates.
        m_listServerList.Clear();
        m_listServerItem.Clear();

        string strPath_FileName = "Text/ServerList";

        if ( DevelopInfo.m_bKakao )
            strPath_FileName = "Text/ServerList_Kakao";

        if (DevelopInfo.m_bTextAssetReadLog)
            Debug.LogError("SelectServer Read Text");

        TextParser pParser = gameObject.AddComponent<TextParser>();
        TextAsset pText = Resources.Load(strPath_FileName) as TextAsset;
        pParser.SetString(pText.text);
        pParser.JumpLine();

        // The struct is a value type, so each Add stores a copy, and SetData can then overwrite
        // the local for the next record.
        _TServerItem tServerItem      = new _TServerItem();
        tServerItem.SetData(pParser);
        while (!pParser.EOF)
        {
            m_listServerList.Add(tServerItem);
            tServerItem.SetData(pParser);
        }

        // Entries from the asset bundle are applied on top of the list read from the text
        // resource.
        CheckPatchData();
    }

    /// <summary>
    /// Reads a list in the same format from the text asset bundle; if the lookup fails, the current
    /// list is left unchanged.
    /// </summary>
    public void CheckPatchData()
    {
        TextAsset pText     = new TextAsset();
        UnityEngine.Object pAsset   = new UnityEngine.Object();

        // A temporary object hosts the parser so that it can be destroyed at the end without
        // touching this object.
        GameObject pGameObject      = new GameObject("TempObj");
        TextParser pParser  = pGameObject.AddComponent("TextParser") as TextParser;

        string strPath_FileName = "ServerList";

        if ( DevelopInfo.m_bKakao )
            strPath_FileName = "ServerList_Kakao";

        if ( true == GameManager.Instance.m_pABManager.GetAssetByType( Info.GetTextBundleName(), strPath_FileName, pText.GetType(), out pAsset ))
        {
            pText = pAsset as TextAsset;
            pParser.SetString( pText.text );
            pParser.JumpLine();
            
            _TServerItem tServerItem      = new _TServerItem();
            tServerItem.SetData(pParser);
            while (!pParser.EOF)
            {
                // An entry whose index is already present replaces the old one: the old one is
                // removed and the new one appended, so it moves to the end. For example, indices
                // 0,1,2 plus a bundle entry with index 1 give the order 0,2,1, and that order sets
                // the item rows.
                if ( true == m_listServerList.Exists( item => item.m_iIndex == tServerItem.m_iIndex ))
                {
                    m_listServerList.RemoveAll( item => item.m_iIndex == tServerItem.m_iIndex );
                }

                m_listServerList.Add(tServerItem);
                tServerItem.SetData(pParser);
            }
        }

        GameObject.Destroy( pGameObject );
    }

    /// <summary>
    /// Fills a three-slot array with the login, game and patch addresses of the entry whose index
    /// matches, loading the list on first use. If no entry matches, the slots stay null unless the
    /// test-version override below fills them.
    /// </summary>
    public void GetServerInfo( int iIndex, out string[] strServer )
    {
        if ( 0 == m_listServerList.Count )
        {
            SetServerData();
        }

        strServer = new string[3];

        foreach ( var info in m_listServerList )
        {
            if ( info.m_iIndex != iIndex )
                continue;

            strServer[0] = info.m_strLogInServer;
            strServer[1] = info.m_strGameServer;
            strServer[2] = info.m_strPatchServer;

            // When the locale value is 2 and the CDN flag is set, the patch address is replaced by
            // a fixed one.
            if ((int)StringManager.m_iLocal == 2)
            {
                if (DevelopInfo.m_bUseGallavelCDN)
                {
                    strServer[2] = "http://download.cdn.example/game/live/";
                }
            }

            break;
        }

        // Test builds switch to the test server and take all three addresses from InfoMyChar,
        // overriding any list entry.
        if ( true == DevelopInfo.m_bTestVersion )
        {
            RUtil.SetUseTestServer();
            strServer[0] = InfoMyChar.Info_LoginServer;
            strServer[1] = InfoMyChar.Info_GameServer;
            strServer[2] = InfoMyChar.Info_PatchServer;
        }
    }

    private void SetServerList()
    {
        SetServerData();

        for ( int i=0; i < m_listServerList.Count; ++i )
        {
            GameObject pGameObject = Instantiate( m_GameObject_BaseItem ) as GameObject;
            pGameObject.transform.parent        = m_Transform_Base_Contents;
            pGameObject.transform.localScale    = Vector3.one;
            // Each item starts at x 530, the same off-screen x that ServerItem slides in from,
            // with one row per entry at y = -90 * i; for example, the third entry sits at -180.
            pGameObject.transform.localPosition = new Vector3( 530.0f, ( m_fItemOffset * i ), 0.0f );

            ServerItem pServerItem = pGameObject.GetComponent<ServerItem>();
            pServerItem.SetIndex( m_listServerList[i].m_iIndex );
            m_listServerItem.Add( pServerItem );
        }

        // Counts 79 per row, an 11-unit gap after each row, and one extra gap, which equals the
        // count times 90 plus 11. Five entries give 395 + 55 + 11 = 461.
        m_fContentHeight = ( m_listServerList.Count * 79.0f ) + ( m_listServerList.Count * ( Mathf.Abs( m_fItemOffset ) - 79.0f )) + ( Mathf.Abs( m_fItemOffset ) - 79.0f );
    }

    private void SetScrollBar()
    {
        // Content that fits in the clip leaves 0 here, which makes m_fContextMove equal the base
        // height of 60.
        m_fContentsMoveDist = m_fContentHeight - m_Panel_Contents.clipRange.w;

        if ( 0 > m_fContentsMoveDist )
            m_fContentsMoveDist = 0.0f;

        m_fBackHeight = m_Sprite_Back.transform.localScale.y;
        // Thumb size is the track height times the visible fraction, track / content height. For
        // example, a track of 300 and content of 461 give a thumb of about 195 and a travel of
        // about 105.
        m_fFrontHeight = (m_fBackHeight * m_fBackHeight) / m_fContentHeight;
        m_fScrollBarMoveDist = m_fBackHeight - m_fFrontHeight;
        m_fContextMove = m_fContentsMoveDist + m_fContentsBaseHeight;

        Vector3 vTemp = m_Sprite_Front.transform.localScale;
        vTemp.y = m_fFrontHeight;
        m_Sprite_Front.transform.localScale = vTemp;

        vTemp = m_Sprite_Front.transform.localPosition;
        // Placing the thumb at plus half its travel puts it at the top of the track, matching
        // content at the base position.
        vTemp.y = m_fScrollBarMoveDist * 0.5f;
        m_Sprite_Front.transform.localPosition = vTemp;
    }

    private void ShowServerItem()
    {
        StartCoroutine( _ShowServerItem() );
    }

    /// <summary>
    /// Staggers the slide-ins: each item starts once the previous one reports it is 30% through its
    /// move, then the routine waits for the last item to land before deciding whether the scroll
    /// bar is needed.
    /// </summary>
    private IEnumerator _ShowServerItem()
    {
        ServerItem pServerItemLast = null;

        foreach ( var item in m_listServerItem )
        {
            pServerItemLast = item;

            item.MoveIn();

            while ( false == item.GetIsNextItemCanMove())
            {
                yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ));
            }
        }

        while ( false == pServerItemLast.GetIsMoveDone())
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ));
        }

        if ( m_fContentHeight > m_Panel_Contents.clipRange.w )
        {
            m_Transform_Scroll_Bar.gameObject.SetActive( true );
            m_bNeedScrollbar = true;
        }
    }

    private void HideServerItem()
    {
        foreach ( var item in m_listServerItem )
        {
            item.Hide();
        }
    }

    private void OpenBackground()
    {
        m_Transform_Base_SelectServer.gameObject.SetActive( true );
        StartCoroutine( _OpenBackground( m_Transform_Base_SelectServer, true ));
    }

    private void CloseBackground()
    {
        m_Transform_Base_SelectServer.gameObject.SetActive( true );
        StartCoroutine( _OpenBackground( m_Transform_Base_SelectServer, false ));
    }

    private void OpenPopup()
    {
        m_Transform_Base_Popup.gameObject.SetActive( true );
        StartCoroutine( _OpenBackground( m_Transform_Base_Popup, true, 1 ));
    }

    private void ClosePopup()
    {
        m_Transform_Base_Popup.gameObject.SetActive( true );
        StartCoroutine( _OpenBackground( m_Transform_Base_Popup, false, 1 ));
    }

    /// <summary>
    /// Scales the given transform from 0 to 1 when opening, or from 1 to 0 when closing, over 0.3 s
    /// with quintic ease-out. iType 0 is the list background, and opening it also starts the item
    /// slide-in. Closing either base also resets every item for the next slide-in and deactivates
    /// the base.
    /// </summary>
    private IEnumerator _OpenBackground( Transform pTransform, bool bOpen, int iType = 0 )
    {
        // Waits its turn. When CloseBackground and OpenPopup start in the same frame, the first
        // one sets the flag before its first yield, so the popup opens only after the list has
        // closed.
        while ( true == m_bIsAnimated )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ));
        }

        m_bIsAnimated = true;

        float fDt = 0.0f;
        float fEt = 0.3f;

        while ( fDt < fEt )
        {
            float fPer;

            if ( true == bOpen )
            {
                fPer = QuinticEaseOut( fDt, fEt, 0.0f, 1.0f );
            }
            else
            {
                fPer = 1.0f - QuinticEaseOut( fDt, fEt, 0.0f, 1.0f );
            }

            pTransform.localScale = new Vector3( fPer, fPer, fPer );
            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
        }

        if ( true == bOpen )
        {
            // Snaps to the exact end scale, because the last eased frame usually stops short of 1.
            pTransform.localScale = Vector3.one;

            if ( 0 == iType )
            {
                StartCoroutine( _ShowServerItem() );
            }
        }
        else
        {
            pTransform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
            HideServerItem();
            pTransform.gameObject.SetActive( false );
        }

        m_bIsAnimated = false;
    }

    public override void OnChildClick( string ObjectName )
    {
        if ( true == m_bIsAnimated )
            return;

        Initialize();

        int iValue;

        // ServerItem.SetIndex names each item sprite with its index, so a name that parses as an
        // integer is a server pick. Adding 9001 matches ServerItem's label offset, so the popup
        // shows that item's name.
        if ( true == int.TryParse( ObjectName, out iValue ))
        {
            m_iSelectedServerIndex = iValue;
            m_Label_ServerName.text = StringManager.GetGameString( m_iSelectedServerIndex + 9001 );
            CloseBackground();
            OpenPopup();
        }
        else if ( ObjectName == "Sprite_Confirm" )
        {
            RUtil.SaveServer( m_iSelectedServerIndex );
            ClosePopup();
            // Callers poll this flag through GetIsServerSelected.
            m_bIsServerSelected = true;
        }
        else if ( ObjectName == "Sprite_Cancel" )
        {
            // Cancel closes the popup and reopens the list; the shared flag makes the two
            // animations run one after the other.
            ClosePopup();
            OpenBackground();
        }
    }

    public override void OnChildPress( string ObjectName, bool bPressed )
    {
        if ( true == m_bIsAnimated )
            return;

        Initialize();

        m_bIsPressed = bPressed;

        // A press starts a drag only while the scroll bar is active; releasing clears
        // m_bIsPressed, which ends the _MoveContext loop.
        if ( true == m_bIsPressed && m_Transform_Scroll_Bar.gameObject.activeSelf )
        {
            m_vTouchPos_Prev = Input.mousePosition;
            StartCoroutine( _MoveContext() );
        }
    }

    /// <summary>
    /// Each frame moves the content by the pointer's vertical change since the previous frame,
    /// clamps it to the range from 60 to m_fContextMove, and moves the thumb to match.
    /// </summary>
    private IEnumerator _MoveContext()
    {
        Vector3 vTempPos = m_Transform_Base_Contents.localPosition;
        while( m_bIsPressed && !m_bIsAnimated )
        {
            m_vTouchPos_Now = Input.mousePosition;

            // Dragging up makes this negative, so subtracting it raises the content y and scrolls
            // the list up.
            float fMoveValue = m_vTouchPos_Prev.y - m_vTouchPos_Now.y;

            vTempPos = m_Transform_Base_Contents.localPosition;
            vTempPos.y -= fMoveValue;

            if ( vTempPos.y < m_fContentsBaseHeight )
            {
                vTempPos.y = m_fContentsBaseHeight;
            }
            else if ( vTempPos.y > m_fContextMove )
            {
                vTempPos.y = m_fContextMove;
            }

            m_Transform_Base_Contents.localPosition = vTempPos;

            // Gives 0 at the top position and 1 at the bottom. The divisor is above zero because
            // dragging needs the active scroll bar, which needs content taller than the clip. For
            // example, base 60, limit 221 and content y 140.5 give 0.5, which puts the thumb at
            // the center of the track.
            float fPosPer = ( m_Transform_Base_Contents.localPosition.y - 60.0f ) / ( m_fContextMove - 60.0f );

            vTempPos = m_Sprite_Front.transform.localPosition;
            vTempPos.y = m_fScrollBarMoveDist * 0.5f - (m_fScrollBarMoveDist * fPosPer);
            m_Sprite_Front.transform.localPosition = vTempPos;

            m_vTouchPos_Prev = m_vTouchPos_Now;
            yield return new WaitForEndOfFrame();
        }

        // On release, control passes to a momentum slide that uses the movement of the last frame.
        m_bIsPressed = false;
        m_vTouchPos_Now = Input.mousePosition;
        StartCoroutine( _SlideScrollbar());
    }

    /// <summary>
    /// Continues the drag using the last frame's pointer change times 10, eased out over 1 s plus
    /// 0.001 s per unit; a 20-unit flick moves 200 units over 1.2 s. It stops early at either clamp
    /// or when a new press begins.
    /// </summary>
    private IEnumerator _SlideScrollbar()
    {
        float fDist = ( m_vTouchPos_Prev.y - m_vTouchPos_Now.y ) * 10.0f;

        float fDt = 0.0f;
        float fEt = 1.0f + ( Mathf.Abs( fDist ) * 0.001f );

        Vector3 vTempPos = m_Transform_Base_Contents.localPosition;
        // vTemp keeps the start position, so each frame sets an absolute offset from it instead of
        // adding to the previous frame's result.
        Vector3 vTemp = m_Transform_Base_Contents.localPosition;
        bool bBreak = false;
        while ( fDt < fEt && false == bBreak && false == m_bIsPressed )
        {
            vTempPos = m_Transform_Base_Contents.localPosition;
            float fPer = QuinticEaseOut( fDt, fEt, 0.0f, 1.0f );

            vTempPos.y = vTemp.y - ( fDist * fPer );

            if ( vTempPos.y < m_fContentsBaseHeight )
            {
                vTempPos.y = m_fContentsBaseHeight;
                bBreak = true;
            }
            else if ( vTempPos.y > m_fContextMove )
            {
                vTempPos.y = m_fContextMove;
                bBreak = true;
            }

            m_Transform_Base_Contents.localPosition = vTempPos;


            float fPosPer = ( m_Transform_Base_Contents.localPosition.y - 60.0f ) / ( m_fContextMove - 60.0f );

            vTempPos = m_Sprite_Front.transform.localPosition;
            vTempPos.y = m_fScrollBarMoveDist * 0.5f - ( m_fScrollBarMoveDist * fPosPer );
            m_Sprite_Front.transform.localPosition = vTempPos;

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }
    }

    public float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;
        return EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + StartValue;
    }

    /// <summary>
    /// Returns StartValue + EndValue * (1 - (1 - t/d)^5): 0 at time 0, 1 at time d, and already
    /// 0.96875 at half time, so motion is fast at first and settles slowly.
    /// </summary>
    public float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;
        fNowTime--;
        return EndValue * (fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + 1) + StartValue;
    }
}

/*
 * Runs the team-setting lobby screen. It slides itself in and out horizontally, switches between a
 * party-distribution view and a robot-selection view, and saves the team to the server when it
 * closes. Every public entry calls Initialize, which wires up the Main window, the arrows, the
 * party-position marker, the inventory and the reset popup. CloseScene closes the inventory and
 * Main, then _SceneClose runs ChangeTeam and the slide-out together and waits on both flags before
 * deactivating. m_bCanAnimation makes SceneAction runs happen one at a time, and m_bSlideUp lets
 * SlideUp and SlideDown cancel each other.
 */
using UnityEngine;
using System.Collections;

public class Lobby_TeamSetting : MonoBehaviour
{
    private UI_LobbyManager     m_pLobbyManager;
    private Lobby_TeamSettingMain m_pTeamMainWnd;
    private bool                m_bSelectMode;          // 분배, 선택 모드 설정
    /// <summary>
    /// True while the screen is slid in. SceneAction uses it so that an open request while open, or
    /// a close request while closed, does nothing.
    /// </summary>
    private bool                m_bSceneOn;

    private bool                m_bCanAnimation     = true;        // 애니매이션 재생 가능 상태인가.
    private bool                m_bMoveRight        = true;       // 이동방향은 우측
    /// <summary>
    /// Progress of the current slide, counting up from 0 in steps of m_fSpeed; SceneAction resets
    /// it to 0 when it ends.
    /// </summary>
    private float               m_fPer;
    private float               m_fSpeed            = 0.15f;

    private Lobby_TeamSettingArrowBlink m_pRightArrow;
    private Lobby_TeamSettingArrowBlink m_pLeftArrow;
    private UISprite                    m_pSprite_Arrow_R;
    private UISprite                    m_pSprite_Arrow_L;
    private Transform                   m_pParty_Position;

    /// <summary>
    /// Set by SetMode; a running SlideUp stops when this turns false, and a running SlideDown stops
    /// when it turns true.
    /// </summary>
    public bool                 m_bSlideUp          = true;     // 슬라이딩 업
    
    private Lobby_Inventory     m_pLobby_Inventory;
    
    private Transform m_pResetPopup;

    /// <summary>
    /// Static, so the chosen party slot is shared by every instance; at -1 SetSelectBoxSlot ignores
    /// box clicks.
    /// </summary>
    static private int    m_iSelectSlot = -1;
    
    private bool m_bIsInit;
    
    private bool m_bDestroying;
    
    /// <summary>
    /// Cleared by ChangeTeam once the server has answered; _SceneClose waits on this and
    /// m_bSceneClosing.
    /// </summary>
    private bool m_bPacketProcessing;
    
    /// <summary>
    /// Cleared by the closing branch of SceneAction when the slide-out lands.
    /// </summary>
    private bool m_bSceneClosing;
    
    /// <summary>
    /// Keeps PopupResetMenu from opening the popup twice; only ClosePopupMenu clears it, at its
    /// end.
    /// </summary>
    private bool m_bIsPopup;

    void OnDestroy()
    {
        // Runs once; drops the atlas references that Initialize took from the lobby manager.
        if( m_bDestroying == true ) return;
        m_bDestroying = true;

        m_pSprite_Arrow_R.atlas = null;
        m_pSprite_Arrow_L.atlas = null;
    }

    public void Initialize()
    {
        // m_bIsInit is set only at the end, so an early return below leaves it false and the next
        // call tries again.
        if (m_bIsInit) return;
        GameManager.Instance.m_pLocalizeManager.SetFont( this.gameObject );
        RUtil.GetLobbyManager( transform.parent, out m_pLobbyManager );
        m_pTeamMainWnd  = transform.Find( "Main" ).GetComponent<Lobby_TeamSettingMain>();
        if( m_pTeamMainWnd == null ) return;

        // Main's Initialize instantiates the Party_Position prefab under this object, so it must
        // run before the Party_Position(Clone) lookup below.
        m_pTeamMainWnd.Initialize();

        m_pLeftArrow    = transform.Find( "LeftArrow" ).GetComponent<Lobby_TeamSettingArrowBlink>();
        m_pRightArrow   = transform.Find( "RightArrow" ).GetComponent<Lobby_TeamSettingArrowBlink>();

        m_pSprite_Arrow_R   = transform.Find( "RightArrow" ).GetComponent<UISprite>();
        m_pSprite_Arrow_L   = transform.Find( "LeftArrow" ).GetComponent<UISprite>();
        m_pParty_Position   = transform.Find( "Party_Position(Clone)" );

        // The inventory is found two levels up, under Panel_Inventory, not under this screen.
        m_pLobby_Inventory  = transform.parent.parent.Find( "Panel_Inventory/Inventory_Center/Inventory_Base" ).GetComponent<Lobby_Inventory>();
        m_pResetPopup       = transform.Find( "ResetPopup" );

        m_pSprite_Arrow_R.atlas = m_pLobbyManager.GetAtlas( "Lobby_01" );
        m_pSprite_Arrow_L.atlas = m_pLobbyManager.GetAtlas( "Lobby_01" );

        m_bIsInit = true;
    }

    public void OpenScene()
    {
        Initialize();
        gameObject.SetActive( true );
        
        StartCoroutine( SceneAction( true ) );
        // 튜토리얼 체크
        if( InfoMyChar.m_iTutorialProcess != -1 ) {
            // During the tutorial, this clears the arrow-wait flag once the slide-in has finished.
            StartCoroutine( WaitOpen() );
        }
        // Puts Main back at y = 0, the distribution-view height, undoing any -810 offset left by
        // SlideDown.
        Vector3 vPosTemp = m_pTeamMainWnd.transform.localPosition;
        vPosTemp.y = 0;
        m_pTeamMainWnd.transform.localPosition = vPosTemp;

        m_pTeamMainWnd.SetMovingWindow( true );
        m_pTeamMainWnd.RefreshInventory();
        m_pTeamMainWnd.RefreshPos();

        m_pLobby_Inventory.RestoreInvenHeight();
        
        m_bIsPopup = false;
        
        m_pResetPopup.gameObject.SetActive( false );
    }

    IEnumerator WaitOpen()
    {
        // Polls each frame until no SceneAction is running.
        while( m_bCanAnimation == false )
        {
            yield return new WaitForEndOfFrame();
        }
        InfoMyChar.m_bIsWaitArrow   = false;
    }

    public void SetIsArrowActive( bool bIsActive )
    {
        Initialize();
        m_pLeftArrow.gameObject.SetActive   ( bIsActive );
        m_pRightArrow.gameObject.SetActive  ( bIsActive );

        m_pParty_Position.gameObject.SetActive( bIsActive );

        if( bIsActive == true )
        {
            m_pLeftArrow.RunBlink();
            m_pRightArrow.RunBlink();
        }
    }

    public void CloseScene()
    {
        Initialize();
        // Closing an already hidden screen does nothing.
        if( gameObject.activeSelf == false ) return;
        m_pLobbyManager.m_pLobby_Inventory.CloseScene();
        m_pTeamMainWnd.CloseScene();
        gameObject.SetActive( true );
        StartCoroutine( _SceneClose() );
    }
    
    IEnumerator _SceneClose()
    {
        // Marks the lobby manager as mid scene change until both the save and the slide-out
        // finish.
        m_pLobbyManager.m_bWaittingSceneChange = true;
        m_bSceneClosing = true;
        m_bPacketProcessing = true;
        
        // 팀 변경.
        StartCoroutine( ChangeTeam() );
        
        // The save and the slide-out run in parallel; the loop below waits on both flags.
        StartCoroutine( SceneAction( false ) );
        
        while( m_bSceneClosing || m_bPacketProcessing )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        
        m_pLobbyManager.m_bWaittingSceneChange = false;

        gameObject.SetActive( false );
    }
    
    IEnumerator ChangeTeam()
    {
        // Snapshot of five parties of five slots each, holding robot box indexes as [party, slot].
        long[,]     lTeam = new long [5, 5];

        for( int i = 0; i < 5; ++i ) {
            for( int j = 0; j < 5; j++ ) {
                lTeam[i, j] = InfoMyChar.GetTeam_RobotBoxIndex( i, j );
            }
        }

        GameManager.Instance.ShowLoadingCicle();
        
        // 튜토리얼을 진행하고 있는 사람은 서버에 저장하지 않고, 튜토리얼의 레벨 * 10000로 해서 서버에 보낸다.
        if( InfoMyChar.m_iTutorialProcess != -1 )
        {
            // The tutorial value packs stage and depth; for example, stage 3 at depth 2 sends
            // 30002.
            GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_SetTeamData( lTeam, ( InfoMyChar.m_iTutorialStage * 10000 ) + InfoMyChar.m_iTutorialDepth ) );
        }
        else
        {
            GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_SetTeamData( lTeam ) );
        }
        // Polls every 0.01 s until the network manager reports the request done.
        while (!GameManager.Instance.m_pNetworkManager.m_bOK) {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        
        GameManager.Instance.HideLoadingCicle();
        
        m_bPacketProcessing = false;
    }
    
    public void RefreshInventory()
    {
        m_pTeamMainWnd.RefreshInventory();
    }

    void SetTitle( int iType )
    {
        if( m_pLobbyManager == null) {
            m_pLobbyManager = GameObject.Find("LobbyManager").GetComponent<UI_LobbyManager>();
        }

        _TLobbyTitle       sTitle;

        // Mode 1 uses the team-setting title; every other value, including 2, uses the
        // team-inventory title.
        switch( iType ) {
        case 1:     // 팀 분배       
            sTitle = Info_GameManager.Instance.m_pTitle_Manager.GetTitleStruct( ELobbyType.eLobbyType_TeamSetting );
                break;
        default:     // 로봇 선택
            sTitle = Info_GameManager.Instance.m_pTitle_Manager.GetTitleStruct( ELobbyType.eLobbyType_TeamSetting_Inven );
            break;
        }

        m_pLobbyManager.SetTitle( sTitle );
    }

    public void SetMode( int iSelect )
    {
        // Only 1 (distribution) and 2 (robot selection) are handled; other values do nothing.
        switch( iSelect ) {
        case 1:     // 팀 분배 윈도우.
            // Distribution view: Main slides back up and can be swiped again, the arrows return
            // when the slide ends, and the inventory closes.
            m_bSelectMode = false;
            m_bSlideUp = true;
            SetTitle( iSelect );
            StartCoroutine( SlideUp() );
            RefreshInventory();
            m_pLobbyManager.m_pLobby_Inventory.CloseScene();
            m_pTeamMainWnd.SetMovingWindow( true );
            break;
        case 2:     // 로봇 선택 윈도우
            // Selection view: swiping is locked and the arrows are hidden, Main slides down, and
            // the inventory opens in team-select mode.
            m_bSelectMode = true;
            m_bSlideUp = false;
            m_pTeamMainWnd.SetMovingWindow( false );
            SetTitle( iSelect );
            StartCoroutine( SlideDown() );
            Lobby_Inventory.SetMode( EInventoryMode.eInventoryMode_TeamSelect );
            m_pLobbyManager.m_pLobby_Inventory.OpenScene();
            break;
        }
    }

    /// <summary>
    /// Moves Main up 50 units per 0.01 s tick until y reaches 0. For example, starting at -810 it
    /// sets -810, -760, ... up to -10 over 17 ticks, then snaps to 0.
    /// </summary>
    IEnumerator SlideUp()
    {
        Vector3 vPos = m_pTeamMainWnd.transform.localPosition;
        while( vPos.y < 0.0f ) {
            // Stops early if SetMode(2) was called meanwhile, leaving Main where it is.
            if( m_bSlideUp == false ) break;
            m_pTeamMainWnd.transform.localPosition = vPos;
            vPos.y += 50f;
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        if( m_bSlideUp == true ) {
            vPos.y = 0;
            m_pTeamMainWnd.transform.localPosition = vPos;
        }

        SetIsArrowActive( true );
    }

    /// <summary>
    /// Hides the arrows, then moves Main down 50 units per tick. For example, starting at 0 it sets
    /// 0, -50, ... down to -800, then snaps to -810.
    /// </summary>
    IEnumerator SlideDown()
    {
        SetIsArrowActive( false );
        Vector3 vPos = m_pTeamMainWnd.transform.localPosition;
        while( vPos.y > -810.0f ) {
            // Stops early if SetMode(1) was called meanwhile.
            if( m_bSlideUp == true ) break;
            m_pTeamMainWnd.transform.localPosition = vPos;
            vPos.y -= 50f;
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        if( m_bSlideUp == false ) {
            vPos.y = -810f;
            m_pTeamMainWnd.transform.localPosition = vPos;
        }
        // Cleared whether the slide finished or was cut short.
        InfoMyChar.m_bIsWaitArrow   = false;
    }

    public void SetSelectPartyMember( int iSlot )
    {
        // Remembers which slot of the selected party the next inventory pick will fill.
        m_iSelectSlot = iSlot;
        SetMode( 2 );
    }

    public int GetSelectPartyMember()
    {
        return m_iSelectSlot;
    }

    public void SetSelectBoxSlot( int iBoxIndex )
    {
        // Ignored until SetSelectPartyMember has picked a slot; the slot is not reset afterwards.
        if( m_iSelectSlot < 0 ) return;

        long iBox = InfoMyChar.GetUseServerIndexToBoxIndex( iBoxIndex );

        InfoMyChar.SetParty( InfoMyChar.GetSelectParty(), m_iSelectSlot, iBox );
        SetMode( 1 );
    }

    /// <summary>
    /// In selection mode this returns to distribution mode and returns false, so the back press is
    /// consumed there; otherwise it returns true.
    /// </summary>
    public bool CheckBackToMain()
    {
        if( m_bSelectMode == true ) {
            SetMode( 1 );
            return false;
        }

        return true;
    }
    
    public void PopupResetMenu()
    {
        if( m_bIsPopup == false )
        {
            m_bIsPopup = true;
            StartCoroutine( OpenPopupMenu() );
        }
    }
    
    /// <summary>
    /// Grows the popup from scale 0.1 by 0.2 per tick (0.1, 0.3, 0.5, 0.7, 0.9), then snaps it to
    /// 1.
    /// </summary>
    IEnumerator OpenPopupMenu()
    {
        float fPer = 0.1f;
        m_pResetPopup.localScale= Vector3.one * fPer;
        m_pResetPopup.gameObject.SetActive( true );
        while( fPer < 1f )
        {
            m_pResetPopup.localScale = Vector3.one * fPer;
            fPer += 0.2f;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pResetPopup.localScale = Vector3.one;
    }
    
    public void PopdownResetMenu()
    {
        StartCoroutine( ClosePopupMenu() );
    }
    
    /// <summary>
    /// Shrinks the popup from 0.9 by 0.2 per tick until the scale passes 0, then hides it at scale
    /// 0.1 and allows it to open again.
    /// </summary>
    IEnumerator ClosePopupMenu()
    {
        float fPer = 0.9f;
        m_pResetPopup.localScale= Vector3.one * fPer;
        m_pResetPopup.gameObject.SetActive( true );
        while( fPer > 0f )
        {
            m_pResetPopup.localScale = Vector3.one * fPer;
            fPer -= 0.2f;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pResetPopup.localScale = Vector3.one * 0.1f;
        m_bIsPopup = false;
        m_pResetPopup.gameObject.SetActive( false );
    }

#region    Animation
    /// <summary>
    /// Slides this screen horizontally. With m_bMoveRight left true, opening moves x from 720 to 0
    /// and closing moves it from 0 to 720. Each 0.01 s tick adds 0.15 to m_fPer, so a slide takes
    /// about seven ticks before snapping to the end position.
    /// </summary>
    public System.Collections.IEnumerator SceneAction(bool bOpen)
    {
        // Waits for any running slide so that two never move the screen at once.
        while (!m_bCanAnimation) {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_bCanAnimation = false;

        float   fPositionRate = -720.0f;

        if( m_bMoveRight == true ) {
            fPositionRate = 720.0f;
        }

        if( bOpen == true  ) {
            // An open while open, or a close while closed, skips the slide but still releases the
            // lock and resets m_fPer.
            if( m_bSceneOn == false ) {
                m_bSceneOn = true;
                Vector3 vPos  = this.transform.localPosition;
                while (m_fPer < 1.0f) {
                    vPos = this.transform.localPosition;
                    vPos.x = fPositionRate - fPositionRate * (m_fPer);
                    this.transform.localPosition = vPos;
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    m_fPer += m_fSpeed;
                }
                vPos.x = 0.0f;
                this.transform.localPosition = vPos;
                // Main's party panels are activated only after the slide-in lands.
                m_pTeamMainWnd.OpenScene();
            }
        } else {
            if( m_bSceneOn == true ) {
                Vector3 vPos  = this.transform.localPosition;
                while( m_fPer < 1.0f ) {
                    vPos = this.transform.localPosition;
                    vPos.x = fPositionRate * (m_fPer);
                    this.transform.localPosition = vPos;
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    m_fPer += m_fSpeed;
                }
                vPos.x = fPositionRate;
                this.transform.localPosition = vPos;
                // Clearing m_bSceneClosing lets _SceneClose deactivate the screen.
                m_bSceneOn      = false;
                m_bSceneClosing = false;
            }
        }

        m_bCanAnimation = true;
        m_fPer = 0;
    }
#endregion
}

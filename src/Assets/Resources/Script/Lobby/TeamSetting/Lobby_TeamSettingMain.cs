/*
 * Holds the five party panels side by side, 730 units apart, and slides this container so that the
 * selected party (InfoMyChar.GetSelectParty, 0 to 4) sits at x = 0. A press on a child starts
 * CheckMouseMove, which turns a horizontal drag of over 50 pixels into the next or previous party
 * and then runs CheckMovingPanel; the arrow buttons run the same coroutine. SetMovingWindow locks
 * or unlocks swiping and the arrows, and SetMode and SetSelectPartyMember forward to the parent
 * Lobby_TeamSetting.
 */
using UnityEngine;
using System.Collections;


public class Lobby_TeamSettingMain : MonoBehaviour
{
    /// <summary>
    /// Filled in Initialize with one panel per party index 0 to 4; each panel's x position is 730
    /// times its index.
    /// </summary>
    public Lobby_TeamSetting_Party[]   m_pParty = new Lobby_TeamSetting_Party[5];
    private bool            m_bPressed;
    private bool            m_bInitialize   = false;
    /// <summary>
    /// When false, presses are ignored and the arrows stay hidden, as in robot-selection mode.
    /// </summary>
    public bool             m_bMoving       = true;

    private enum ARROW      { SHOW_ALL, LEFT_ONLY, RIGHT_ONLY, HIDE_ALL };
    /// <summary>
    /// Pointer position where the current press or the last slide began; drags are measured from
    /// it.
    /// </summary>
    private Vector3         m_vStartPos;

    private Lobby_TeamSetting m_pTeamSetting;
    
    UISprite                m_pLeftArrow;
    UISprite                m_pRightArrow;
    Lobby_GameReady_Party_Position    m_pParty_Position;
    GameObject              m_Obj_Party_Position;

    void ShowHideArrow( ARROW eArrow )
    {
        switch( eArrow ) {
        case ARROW.SHOW_ALL:
            m_pLeftArrow.enabled    = true;
            m_pRightArrow.enabled   = true;
            break;
        case ARROW.LEFT_ONLY:
            m_pLeftArrow.enabled    = true;
            m_pRightArrow.enabled   = false;
            break;
        case ARROW.RIGHT_ONLY:
            m_pLeftArrow.enabled    = false;
            m_pRightArrow.enabled   = true;
            break;
        case ARROW.HIDE_ALL:
            m_pLeftArrow.enabled    = false;
            m_pRightArrow.enabled   = false;
            break;
        }
    }

    void ShowArrowForPartyWnd()
    {
        // At the first party only the right arrow shows, at the last (4) only the left arrow
        // shows, and otherwise both show.
        if( InfoMyChar.GetSelectParty() == 0 ) {
            ShowHideArrow( ARROW.RIGHT_ONLY );
        } else if( InfoMyChar.GetSelectParty() == 4 ) {
            ShowHideArrow( ARROW.LEFT_ONLY );
        } else {
            ShowHideArrow( ARROW.SHOW_ALL );
        }
    }

    public void SetMode( int iMember )
    {
        // Looks up the parent Lobby_TeamSetting on first use.
        if( m_pTeamSetting == null ) {
            m_pTeamSetting = transform.parent.GetComponent<Lobby_TeamSetting>();
        }
        m_pTeamSetting.SetMode( iMember );
    }

    public void SetSelectPartyMember( int iMember )
    {
        if( m_pTeamSetting == null ) {
            m_pTeamSetting = transform.parent.GetComponent<Lobby_TeamSetting>();
        }
        m_pTeamSetting.SetSelectPartyMember( iMember );
    }

    public void OpenScene()
    {
        if( m_bInitialize == false ) Initialize();

        for( int i = 0; i < 5; i++ ) {
            m_pParty[i].gameObject.SetActive( true );
        }
        StartCoroutine( _WaitAllActive() );
    }
    
    /// <summary>
    /// Checks once per frame until all five panels are active in the hierarchy, which also needs
    /// their parents active, then refreshes each one.
    /// </summary>
    IEnumerator _WaitAllActive()
    {
        bool    bWait = true;
        
        while( bWait )
        {
            yield return new WaitForEndOfFrame();
            bool    bAllActive = true;
            for( int i = 0; i < 5; i++ ) {
                if( m_pParty[i].gameObject.activeInHierarchy == false )
                {
                    bAllActive = false;
                    break;
                }
            }
            if( bAllActive )
            {
                bWait = false;
            }
        }
        
        for( int i = 0; i < 5; i++ ) {
            m_pParty[i].RefreshInfo();
        }
    }

    public void CloseScene()
    {
        if( m_bInitialize == false ) Initialize();

        for( int i = 0; i < 5; i++ ) {
            m_pParty[i].CloseScene();

            if( InfoMyChar.GetSelectParty() != i ) // 지우는거 스킵될수 있도록
                m_pParty[i].gameObject.SetActive( false );
        }
    }

    public void Initialize()
    {
        // Runs once; builds the panels and the party-position marker.
        if (m_bInitialize) return;
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);


        // Five copies of this prefab are parented here and given their team index; for example,
        // index 2 sits at x = 1460.
        GameObject objParty = Resources.Load( "Prefeb/Lobby/TeamSetting_Party" ) as GameObject;
        for( int i = 0; i < 5; i++ ) {

            GameObject  objTemppParty = Instantiate( objParty ) as GameObject;
            objTemppParty.transform.parent   = transform;
            m_pParty[i]                      = objTemppParty.GetComponent<Lobby_TeamSetting_Party>();
            m_pParty[i].SetTeamIndex( i );
            m_pParty[i].transform.localScale       = Vector3.one;
            m_pParty[i].transform.localPosition    = new Vector3( 730.0f * i, 0.0f, -2f );

            m_pParty[i].RefreshInfo();
        }

        // 화살표
        m_pLeftArrow    = transform.parent.Find( "LeftArrow" ).GetComponent<UISprite>();
        m_pRightArrow   = transform.parent.Find( "RightArrow" ).GetComponent<UISprite>();

        // The marker is created once, under the parent Lobby_TeamSetting, which later finds it by
        // the name Party_Position(Clone).
        if( m_pParty_Position == null )
        {
            GameObject objTemppParty_Position = Resources.Load( "PreFeb/Lobby/Party_Position" ) as GameObject;
            
            m_Obj_Party_Position  = Instantiate( objTemppParty_Position ) as GameObject;
            m_Obj_Party_Position.transform.parent   = this.transform.parent;
            m_Obj_Party_Position.transform.localPosition    = new Vector3( 0.0f, -6.5f, -1.0f );
            m_Obj_Party_Position.transform.localScale       = new Vector3( 1.0f, 1.0f, 1.0f );
            m_pParty_Position = m_Obj_Party_Position.GetComponent<Lobby_GameReady_Party_Position>();
        }
        
        m_pParty_Position.SetPartyPosition( InfoMyChar.GetSelectParty() );
        
        m_bInitialize   = true;
    }

    public void SetMovingWindow( bool bMoving )
    {
        m_bMoving = bMoving;

        if( m_bMoving == true ) {
            ShowArrowForPartyWnd();
        } else {
            ShowHideArrow( ARROW.HIDE_ALL );
        }
    }

    public void RefreshPos()
    {
        Vector3 vOriPos = this.transform.localPosition;

        // For example, party 2 gives x = -1460, which brings the panel at 1460 to x = 0 in the
        // parent.
        vOriPos.x = (float)InfoMyChar.GetSelectParty() * ( 730.0f * -1.0f );
        transform.localPosition = vOriPos;

        m_pParty_Position.SetPartyPosition( InfoMyChar.GetSelectParty() );

        ShowArrowForPartyWnd();
    }

    public void RefreshInventory()
    {
        for( int i = 0; i < 5; i++ ) {
            if( m_pParty[i] ) {
                m_pParty[i].RefreshInfo();
            }
        }
    }
#region Ui 버튼 윈도우 움직이기
    public void OnChildPress( bool bPressed )
    {
        // Ignored while swiping is locked.
        if( m_bMoving == false ) return;
        m_bPressed = bPressed;
        if( bPressed == true ) {
            // Releasing sets m_bPressed to false, which ends the watching loop.
            StartCoroutine( CheckMouseMove() );
        }
    }

    /// <summary>
    /// Watches the pointer while it is pressed. Dragging more than 50 pixels left selects the next
    /// party and more than 50 right selects the previous one, with at most one step per press.
    /// </summary>
    IEnumerator CheckMouseMove()
    {
        // Target 보다 50pixel 이상 클릭한 곳과 멀어질 경우에 움직인다.
        m_vStartPos = Input.mousePosition;
        while( m_bPressed == true ) {
            if( Input.mousePosition.x < m_vStartPos.x - 50.0f ) {
                InfoMyChar.AddSelectParty();

                StartCoroutine( CheckMovingPanel() );
                break;
            } else if( Input.mousePosition.x > m_vStartPos.x + 50.0f ) {
                InfoMyChar.SubSelectParty();

                StartCoroutine( CheckMovingPanel() );
                break;
            }
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        // Runs after a release or after a step, so the marker is updated either way.
        m_pParty_Position.SetPartyPosition( InfoMyChar.GetSelectParty() );
    }

    /// <summary>
    /// Slides this container toward x = -730 times the selected party at 2000 units per real-time
    /// second, clamping at the target; for example, moving from 0 to party 1 (-730) takes about
    /// 0.37 s. The target is read again every frame, the arrows are hidden during the slide, and
    /// m_vStartPos is reset afterwards.
    /// </summary>
    public IEnumerator CheckMovingPanel()
    {
        ShowHideArrow( ARROW.HIDE_ALL );
        
        m_pParty_Position.SetPartyPosition( InfoMyChar.GetSelectParty() );
        Vector3 vPos = transform.localPosition;
        float   fTime   = RealTime.time;
        // The direction depends on whether the container is left of the target.
        if( transform.localPosition.x < InfoMyChar.GetSelectParty() * ( 730.0f * -1.0f ) ) {
            while( transform.localPosition.x < InfoMyChar.GetSelectParty() * ( 730.0f * -1.0f ) ) {
                vPos.x += 2000 * (RealTime.time - fTime);
                fTime   = RealTime.time;
                if( vPos.x > InfoMyChar.GetSelectParty() * ( 730.0f * -1.0f ) ) {
                    vPos.x = InfoMyChar.GetSelectParty() * ( 730.0f * -1.0f );
                }
                transform.localPosition = vPos;
                
                yield return new WaitForEndOfFrame ();
            }
            vPos.x = InfoMyChar.GetSelectParty() * ( 730.0f * -1.0f );
            transform.localPosition = vPos;
        } else {
            while( transform.localPosition.x > InfoMyChar.GetSelectParty() * ( 730.0f * -1.0f ) ) {
                vPos.x -= 2000 * (RealTime.time - fTime);
                fTime   = RealTime.time;
                if( vPos.x < InfoMyChar.GetSelectParty() * ( 730.0f * -1.0f ) ) {
                    vPos.x = InfoMyChar.GetSelectParty() * ( 730.0f * -1.0f );
                }
                transform.localPosition = vPos;
                yield return new WaitForEndOfFrame ();
            }
            vPos.x = InfoMyChar.GetSelectParty() * ( 730.0f * -1.0f );
            transform.localPosition = vPos;
        }
        
        m_vStartPos = Input.mousePosition;
        
        ShowArrowForPartyWnd();

        yield return new WaitForEndOfFrame ();
    }
    #endregion
}

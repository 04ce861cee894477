/*
 * Runs the popup that opens when a robot is picked in the lobby inventory: it shows that robot's
 * stats, skill icons and bonus markers, and turns a button press into an action that depends on
 * the current inventory mode. The index of the robot to show comes from the static m_iSelectIndex.
 * RefreshInfo fills the popup and starts two coroutines: one watches the Escape key, and one fades
 * between the robot's bonus markers. A button press (OnChildClick) or Escape (KeyUpdate) closes
 * the popup through the lobby manager. Both record the inventory mode at closing in m_eBeforeMode,
 * which the next popup reads to decide whether earlier power-up selections are kept.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class Lobby_Inventory_BaseSelectPopup : OnClick_Parent {
    private UnityEngine.Transform m_pTransform_Base;
    /// <summary>
    /// Holds children Button_0 to Button_3. Button_0 holds the Menu1 label, Button_1 and Button_2
    /// are moved by RefreshInfo, and Button_3 is shown or hidden.
    /// </summary>
    private UnityEngine.Transform[] m_pTransform_Button = new UnityEngine.Transform[4];
    private UISprite m_pMainMonster;
    private UILabel m_pMainMonster_Data;
    private UILabel m_pMainMonster_Data_Title;
    private UILabel m_pMainMonster_Exp;
    private UILabel m_pMainMonster_Name;
    private UILabel m_pMenu1;
    private UISprite[] m_pSprite_Parts = new UISprite[3];
    private UISprite m_pLSkill;
    private UISprite m_pSkill;
    private UISprite m_pSprite_Leader;
    private UnityEngine.Transform m_pTransform_Parts_Base;
    private UILabel m_pLabel_Plus;

    //================================================================
    public static int m_iSelectIndex = -1;
    /// <summary>
    /// Inventory mode when the last popup closed. It is static so it survives the popup being
    /// destroyed and built again.
    /// </summary>
    private static EInventoryMode m_eBeforeMode = EInventoryMode.eInventoryMode_Dummy;

    private bool m_bIsShow;
    private bool m_bInit;
    //================================================================

    private UI_LobbyManager m_pLobbyManager;

    public void Initialize() {
        GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );

        // Every later lookup finds a child by its exact name, so renaming an object in the prefab
        // breaks initialization here.
        m_pTransform_Base = transform.Find("Base");

        for (int i = 0; i < 4; i++) {
            m_pTransform_Button[i] = m_pTransform_Base.Find( string.Format( "Button_{0}", i ) );
        }
        
        m_pMainMonster = m_pTransform_Base.Find("Sprite").GetComponent<UISprite>();
        m_pMainMonster_Data = m_pTransform_Base.Find("Label_Data").GetComponent<UILabel>();
        m_pMainMonster_Data_Title = m_pTransform_Base.Find("Label_Data_Title").GetComponent<UILabel>();
        m_pMainMonster_Name = m_pTransform_Base.Find("Label_Title").GetComponent<UILabel>();
        m_pMenu1 = m_pTransform_Button[0].Find("Menu1").GetComponent<UILabel>();

        m_pLSkill = m_pTransform_Base.Find("Sprite_Skill1").GetComponent<UISprite>();
        m_pSkill = m_pTransform_Base.Find("Sprite_Skill2").GetComponent<UISprite>();

        m_pSprite_Leader = m_pTransform_Base.Find("Sprite_Leader").GetComponent<UISprite>();

        m_pTransform_Parts_Base = m_pTransform_Base.Find("Parts_Base");

        for (int i = 0; i < 3; i++) {
            m_pSprite_Parts[i] = m_pTransform_Parts_Base.Find( string.Format( "Sprite_Parts_{0}", i ) ).GetComponent<UISprite>();
        }

        m_pLabel_Plus = m_pTransform_Base.Find("Label_Plus").GetComponent<UILabel>();
        //===============================================================================
        Transform pParent = transform.parent;
        while(m_pLobbyManager == null) {
            pParent = pParent.parent;
            if(pParent == null) {
                break;
            }
            m_pLobbyManager = pParent.GetComponent<UI_LobbyManager>();
        }
        //===============================================================================
        Lobby_Inventory_PowerUp.ResetData();

        m_bInit = true;
    }

    /// <summary>
    /// Hiding clears both switch flags, which ends a running info cycle at its next check and lets
    /// the next cycle start without waiting.
    /// </summary>
    public void Show( bool bShow ) {
        m_pTransform_Base.gameObject.SetActive( bShow );

        if(false == bShow) {
            m_bSwitchLabel = false;
            m_bSwitchLabelProceed = false;
        }
    }

    public static void ResetData() {
        m_iSelectIndex = -1;
    }

    //================================================================

    private UIPanel m_pPanel;

    /// <summary>
    /// The UIPanel is looked up on first use and then cached.
    /// </summary>
    public void SetAlpha(float fAlpha) {
        if(null == m_pPanel) {
            m_pPanel = this.GetComponent<UIPanel>();
        }
        m_pPanel.alpha = fAlpha;
    }

    //================================================================

    public override void OnChildClick(string ObjectName) {
        // Click handling can arrive before RefreshInfo, so initialization is done lazily here as
        // well.
        if( m_bInit == false ) {
            Initialize();
        }

        bool bSet_BaseSelectPopup_to_LobbyButton = true;
        GameManager.Instance.m_pSoundManager.Play( "Button_Click_Small" );

        // Base_Select_Popup_선택중
        int iIndex;
        
        // Only the last character of the clicked object's name picks the action. A name that does
        // not end in a digit skips the switch but still closes the popup.
        if( int.TryParse( ObjectName.Substring( ObjectName.Length - 1, 1 ), out iIndex ) ) {
            switch( iIndex ) {
            case 1:
                // Menu1 is grayed only in PowerUpSingleSelect mode when the selected robot is the
                // leader. The click is ignored there, and the return keeps the popup open.
                if(m_pMenu1.color == Color.gray) {
                    return;
                }
                if(Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_PowerUp) {
                    // Earlier power-up selection data is kept only if the popup was last closed in
                    // one of the three power-up modes; coming from any other mode starts it fresh.
                    if(m_eBeforeMode != EInventoryMode.eInventoryMode_PowerUp && m_eBeforeMode != EInventoryMode.eInventoryMode_PowerUpMultiSelect && m_eBeforeMode != EInventoryMode.eInventoryMode_PowerUpSingleSelect) {
                        Lobby_Inventory_PowerUp.ResetData();
                    }
                    Lobby_Inventory_PowerUp.SetSelectBase(m_iSelectIndex);
                    m_pLobbyManager.ShowPowerUp();
                    m_pLobbyManager.SetTitleText(StringManager.GetGameString(212002));
                } else if(Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_Upgrade) {
                    Lobby_Inventory_Upgrade.m_iUpgradeBase = m_iSelectIndex;
                    m_pLobbyManager.ShowUpgrade();
                    m_pLobbyManager.SetTitleText(StringManager.GetGameString(213002));
                } else if(Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_Storage) {
                    // In Storage mode this button toggles the favorite flag, and the box is
                    // redrawn so the change shows.
                    bool bFav = InfoMyChar.GetRobotData(m_iSelectIndex).m_bIsFavorite;
                    bFav = !bFav;
                    InfoMyChar.SetRobotFavorite(m_iSelectIndex, bFav);
                    m_pLobbyManager.RefreshBox();
                } else if(Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_None) {
                    m_pLobbyManager.SetTeamSettingSlot(m_iSelectIndex);
                } else if(Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_PowerUpSingleSelect) {
                    Lobby_Inventory_PowerUp.SetSelectUnit(-1, m_iSelectIndex);
                    m_pLobbyManager.ShowPowerUp();
                    m_pLobbyManager.SetTitleText(StringManager.GetGameString(212002));
                }
                break;
            case 2:
                // The robot info screen is opened, so the lobby buttons are left inactive.
                bSet_BaseSelectPopup_to_LobbyButton = false;
                m_pLobbyManager.ShowRoboInfo( m_iSelectIndex );
                break;
            case 4:
                StartCoroutine( _SetRepresentZM(InfoMyChar.GetUseServerIndexToBoxIndex(m_iSelectIndex)) );
                break;
            }
        }

        // Runs for every click that was not ignored, so the next popup knows which mode it came
        // from.
        m_eBeforeMode = Lobby_Inventory.GetMode();

        m_pLobbyManager.DestroyInventorySelectPopup();

        if( bSet_BaseSelectPopup_to_LobbyButton ) {
            m_pLobbyManager.SetLobbyButtonActive(true);
        }

        // Clearing this ends the KeyUpdate loop.
        m_bIsShow = false;
    }

    private List<_TRobotIconInfo> m_listIconInfo = new List<_TRobotIconInfo>();

    private TextParser m_pParser;
    private string m_strData_Title;
    private bool m_bIsData_Title_Saved;

    /// <summary>
    /// Rebuilds the popup contents for m_iSelectIndex. KeyUpdate is started only when the popup
    /// goes from hidden to shown, so repeated refreshes do not stack key watchers. A negative robot
    /// index leaves the contents untouched.
    /// </summary>
    public void RefreshInfo() {
        if( m_bInit == false ) {
            Initialize();
        }

        if(!m_bIsShow) {
            m_bIsShow = true;
            StartCoroutine( KeyUpdate() );
        }

        m_pLobbyManager.SetLobbyButtonActive(false);

        if(InfoMyChar.GetRobotIndex(m_iSelectIndex) < 0) {
        } else {
            _TInventoryRobot pTRobot = InfoMyChar.GetRobotData(m_iSelectIndex);
            _TInfoRobot pRobot = Info.GetRobotManager().GetRobot( pTRobot.m_iRobotIndex );
            RUtil.SetRobotIcon( pRobot.m_iIndex, m_pMainMonster );

            // Builds five lines to match the five title lines: level, skill level, HP, attack and
            // heal. A level at or above its maximum is replaced by a localized string in NGUI
            // color tags.
            StringBuilder pBuilder = new StringBuilder();
            if( pTRobot.m_iLevel >= pTRobot.m_iMaxLevel ) {
                pBuilder.Append( "[0000FF]" + StringManager.GetGameString( 211103 ) + "[FFFFFF]" );
            } else {
                pBuilder.Append( pTRobot.m_iLevel );
            }
            pBuilder.AppendLine();
            // Without a skill the second line stays empty; the title line beside it is emptied
            // further down so the rows stay aligned.
            if(pRobot.m_iSkill > 0) {
                int iLevel = pTRobot.m_iSkillLevel;
                _TSkill pSkill = pTRobot.GetRoboSkill();
                if( iLevel >= pSkill.m_iMaxLevel ) {
                    pBuilder.Append( "[0000FF]" + StringManager.GetGameString( 211103 ) + "[FFFFFF]" );
                } else {
                    pBuilder.Append( pTRobot.m_iSkillLevel );
                }
            }
            pBuilder.AppendLine();
            pBuilder.Append( pTRobot.GetLevelHP( true ) );
            pBuilder.AppendLine();
            pBuilder.Append( pTRobot.GetLevelAtk( true ) );
            pBuilder.AppendLine();
            pBuilder.Append( pTRobot.GetLevelHeal( true ) );

            m_pMainMonster_Data.text = pBuilder.ToString();

            m_pMainMonster_Name.text = pRobot.GetRobotName();

            // Default top position for Button_1, which is -180.
            float fYPos = -80f + -100f;

            // Only Storage mode sets Menu1 to a favorite toggle text and can show Button_3.
            // Button_3 appears only for a robot that is not the leader and for which
            // GetIsException returns false, and it pushes the other buttons down.
            if(Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_Storage) {
                m_pMenu1.text = InfoMyChar.IsFavoriteUnit(m_iSelectIndex) ? ( "[32CD32]" + StringManager.GetGameString( 293 ) ) : ( "[32CD32]" + StringManager.GetGameString( 291 ) );

                long lLeader = InfoMyChar.GetLeaderRobot();
                _TInventoryRobot pLeader = InfoMyChar.GetRobotData(m_iSelectIndex);
                if(lLeader != pLeader.m_lServerIndex) {
                    m_pSprite_Leader.gameObject.SetActive( false );

                    Info_Robot_Manager pRobotManager = Info.GetRobotManager();
                    _TInventoryRobot pBeTransferRobot = InfoMyChar.GetRobotData(m_iSelectIndex);
                    if( false == pRobotManager.GetIsException( pBeTransferRobot.m_iRobotIndex ) ) {
                        m_pTransform_Button[3].gameObject.SetActive( true );
                        fYPos = -280f;
                    } else {
                        m_pTransform_Button[3].gameObject.SetActive( false );
                    }
                } else {
                    m_pSprite_Leader.gameObject.SetActive( true );
                    m_pTransform_Button[3].gameObject.SetActive( false );
                }
            } else {
                long lLeader = InfoMyChar.GetLeaderRobot();
                _TInventoryRobot pLeader = InfoMyChar.GetRobotData(m_iSelectIndex);
                if( lLeader != pLeader.m_lServerIndex ) {
                    m_pSprite_Leader.gameObject.SetActive( false );
                } else {
                    m_pSprite_Leader.gameObject.SetActive( true );
                }

                m_pMenu1.text = StringManager.GetGameString( 254 );

                m_pTransform_Button[3].gameObject.SetActive( false );
            }

            switch(Lobby_Inventory.GetMode()) {
            case EInventoryMode.eInventoryMode_PowerUpSingleSelect:
                if(InfoMyChar.GetLeaderRobot() == InfoMyChar.GetRobotData(m_iSelectIndex).m_lServerIndex) {
                    m_pMenu1.color = Color.gray;
                } else {
                    m_pMenu1.color = Color.white;
                }
                break;
            default:
                m_pMenu1.color = Color.white;
                break;
            }

            // Button_1 and Button_2 are spaced 100 apart. For example, with fYPos -180 they sit at
            // -180 and -280; when Button_3 is shown (fYPos -280) they sit at -280 and -380.
            for (int i = 0; i < 2; i++) {
                m_pTransform_Button[i + 1].localPosition = new Vector3( 0f, fYPos - (i * 100f ) );
            }

            if(pRobot.m_iLeaderSkill > 0) {
                m_pLSkill.spriteName = "Icon_lskill_02";
            } else {
                m_pLSkill.spriteName = "Icon_lskill_01";
            }

            if(pRobot.m_iSkill > 0) {
                m_pSkill.spriteName = "Icon_skill_02";

                // A robot with a skill gets back the original title text, if an earlier no-skill
                // robot had changed it.
                if(m_bIsData_Title_Saved) {
                    m_pMainMonster_Data_Title.text = m_strData_Title;
                }
            } else {
                m_pSkill.spriteName = "Icon_skill_01";

                // The original title is saved only once, so every no-skill robot is edited
                // starting from the original text and never from an earlier edit.
                if(!m_bIsData_Title_Saved) {
                    m_bIsData_Title_Saved = true;
                    m_strData_Title = m_pMainMonster_Data_Title.text;
                }

                if(m_pParser == null) {
                    m_pParser = gameObject.AddComponent<TextParser>();
                }

                m_pParser.SetString( m_strData_Title );
                
                // The title is split into five blocks with TextParser. The skill block (index 1)
                // is blanked and the last block gets a colon, then the blocks are joined again
                // with newlines.
                string [] strBlock = new string[5];
                for (int i = 0; i < 5; i++) {
                    strBlock[ i ] = m_pParser.ReadBlockString();
                }
                strBlock[ 1 ] = string.Empty;
                strBlock[ 4 ] = strBlock[ 4 ] + ":";

                m_pMainMonster_Data_Title.text = string.Format( "{0}\n{1}\n{2}\n{3}\n{4}", strBlock[ 0 ], strBlock[ 1 ], strBlock[ 2 ], strBlock[ 3 ], strBlock[ 4 ] );
            }

            // All bonus markers are reset first: the plus label is emptied and made visible, and
            // the part sprites are hidden. Only the markers that apply are put into the cycle list
            // below.
            m_pLabel_Plus.text = string.Empty;
            m_pLabel_Plus.alpha = 1f;
            for (int i = 0; i < 3; i++) {
                m_pSprite_Parts[i].alpha = 0f;
            }

            m_listIconInfo = new List<_TRobotIconInfo>();
            // Clearing this stops any cycle still running for a robot shown earlier; the new cycle
            // waits for it to end.
            m_bSwitchLabel = false;

            _TRobotIconInfo pIconInfo = new _TRobotIconInfo();

            // Entry type 1 is the plus value label, and its text is put back each time the cycle
            // returns to it.
            if(pTRobot.GetAllPlus() > 0) {

                pIconInfo = new _TRobotIconInfo();

                pIconInfo.m_iType = 1;
                pIconInfo.m_strInfo = "[FFA500]+" + pTRobot.GetAllPlus().ToString() + "[FFFFFF]";
                pIconInfo.m_listInfoWidget = new List<UIWidget>();
                pIconInfo.m_listInfoWidget.Add( m_pLabel_Plus );

                m_listIconInfo.Add( pIconInfo );

                m_pLabel_Plus.text = pIconInfo.m_strInfo;
            } 

            // Entry type 2 holds a part sprite only for each stat whose part value is positive.
            if(pTRobot.GetAllParts() > 0) {
                pIconInfo = new _TRobotIconInfo();
                pIconInfo.m_iType = 2;
                pIconInfo.m_listInfoWidget = new List<UIWidget>();

                if(pTRobot.GetPartsHP() > 0) {
                    pIconInfo.m_listInfoWidget.Add( m_pSprite_Parts[0] );
                }

                if(pTRobot.GetPartsAtk() > 0) {
                    pIconInfo.m_listInfoWidget.Add( m_pSprite_Parts[1] );
                }

                if(pTRobot.GetPartsHeal() > 0) {
                    pIconInfo.m_listInfoWidget.Add( m_pSprite_Parts[2] );
                }

                m_listIconInfo.Add( pIconInfo );
            }

            if(m_listIconInfo.Count > 0) {
                StartCoroutine( _Switch_Info( m_listIconInfo ) );
            }
        }
    }

    bool m_bSwitchLabelProceed = false;
    bool m_bSwitchLabel = false;

    /// <summary>
    /// Fades one marker group at a time and moves on to the next, wrapping around. It first waits
    /// while m_bSwitchLabelProceed is set, so a cycle stopped by clearing m_bSwitchLabel can leave
    /// its loop before this one takes over the flags.
    /// </summary>
    IEnumerator _Switch_Info( List<_TRobotIconInfo> listIconInfo ) {
        while(m_bSwitchLabelProceed) {
            yield return new WaitForEndOfFrame();
        }

        m_bSwitchLabel = true;

        float fDt = 0f;
        float fEt = 1f;

        int iSelectedInfo = 0;

        while(m_bSwitchLabel) {
            m_bSwitchLabelProceed = true;

            // The alpha is one minus RUtil.CircularEaseIn of the elapsed time over a span of fEt,
            // which is one second.
            float fPer = 1f - RUtil.CircularEaseIn( fDt, fEt, 0f, 1f );

            foreach (UIWidget pWidget in listIconInfo[iSelectedInfo].m_listInfoWidget) {
                pWidget.alpha = fPer;
            }

            // When the span has passed, the timer resets and the index moves on. For example, with
            // two entries the order is 0, 1, 0; with one entry the same group simply fades again.
            if(fDt > fEt) {
                fDt = 0f;
                iSelectedInfo++;
                if(iSelectedInfo >= listIconInfo.Count) {
                    iSelectedInfo = 0;
                }

                if(listIconInfo[ iSelectedInfo ].m_iType == 1) {
                    foreach (UIWidget pWidget in listIconInfo[iSelectedInfo].m_listInfoWidget) {
                        ((UILabel)pWidget).text = listIconInfo[iSelectedInfo].m_strInfo;
                    }
                }
            }

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        m_bSwitchLabelProceed = false;
    }

    /// <summary>
    /// Polls every 0.01 seconds while the popup is shown. Escape closes the popup the same way a
    /// button does, but only after the key is released and only when m_iTutorialProcess is -1.
    /// During a tutorial, Escape is only held back for one second.
    /// </summary>
    IEnumerator KeyUpdate() {
        while( m_bIsShow ) {
            if( Input.GetKey( KeyCode.Escape ) ) {
                if( InfoMyChar.m_iTutorialProcess == -1 ) {
                    while(!Input.GetKeyUp( KeyCode.Escape )) {
                        yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
                    }
                    GameManager.Instance.m_pSoundManager.PlayButtonBack();
                    m_pLobbyManager.SetLobbyButtonActive(true);
                    m_eBeforeMode = Lobby_Inventory.GetMode();
                    m_pLobbyManager.DestroyInventorySelectPopup();
                    m_bIsShow = false;
                    break;
                } else {
                    yield return StartCoroutine( RUtil._WaitForSecound( 1f ) );
                }
            }

            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
    }

    /// <summary>
    /// Sends the team leader request, shows the loading circle and polls m_bOK every 0.01 seconds.
    /// Only when the receive succeeds is the value stored locally and the box redrawn.
    /// </summary>
    IEnumerator _SetRepresentZM( long lServerIndex ) {
        GameManager.Instance.ShowLoadingCicle();
        GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_SetTeamLeader( lServerIndex ) );

        while(!GameManager.Instance.m_pNetworkManager.m_bOK) {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        GameManager.Instance.HideLoadingCicle();

        if( !PacketParser.m_bRecvSuccess ) {
            // 서버에 문의.
        } else {
            InfoMyChar.Info_RepresentZM = lServerIndex;
            
            m_pLobbyManager.RefreshBox();
        }

        yield break;
    }
}

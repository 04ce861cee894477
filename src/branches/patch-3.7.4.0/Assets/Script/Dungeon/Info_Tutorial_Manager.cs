/*
 * Runs a scripted tutorial as a chain of steps keyed by 10000 × stage + depth. The steps are
 * loaded from the Resources text asset Text/TutorialPack and overridden by the TutorialPack asset
 * from the text bundle. On the first run, Update decides where to resume, using the server's last
 * stage and a locally saved index, or asks the player whether to skip. It then starts
 * StartTutorial, which runs SelectType for each depth and waits for the step to clear
 * m_bIsProgress, stopping at a StageEnd step. Most steps poll InfoMyChar flags or message box
 * state that other code changes, so progress depends on those handshakes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Step types are stored in each record's m_iType, and SelectType switches on them. StageEnd marks
/// the last depth of a stage.
/// </summary>
public enum ETutorialActionType
{
    eTutorialActionType_ShowMessage     = 1,
    eTutorialActionType_BlinkArrow      = 2,
    eTutorialActionType_Indicator       = 3,
    eTutorialActionType_ClickZone       = 4,
    
    eTutorialActionType_Client          = 8,
    eTutorialActionType_ClearDungeon    = 9,
    eTutorialActionType_StageEnd        = 10,
    
    eTutorialActionType_End             = 99,
    
    eTutorialActionType_MoveScreen      = 101,
    eTutorialActionType_DragZone        = 102,
    eTutorialActionType_DropBubbble     = 103,
    eTutorialActionType_AttackBubble    = 104,
    eTutorialActionType_MonsterAttack   = 105,
    eTutorialActionType_SkillActive     = 107,
    
    eTutorialActionType_OpenFaceBook        = 201,
    eTutorialActionType_PlayTutorialStage   = 202,
    eTutorialActionType_LeaderUp            = 203,
    eTutorialActionType_SpecialGacha        = 204,
    eTutorialActionType_ResultBox           = 205,
}

public class Info_Tutorial_Manager : MonoBehaviour
{
    private Info_Tutorial_MessageBox m_pInfo_Tutorial_MessageBox;
    /// <summary>
    /// Set while StartTutorial is running, so Update starts it only once. It is cleared at a
    /// stage's end so Update can start the next stage.
    /// </summary>
    private bool m_bIsRunTutorial = false;
    private bool m_bIsInit = false;
    private bool m_bIsMessageBoxOpen = false;
    private bool m_bIsMessageBoxScale = false;
    /// <summary>
    /// Handshake with StartTutorial: it is set before a step starts and cleared by SelectType when
    /// the step is finished.
    /// </summary>
    private bool m_bIsProgress = false;
    

    /// <summary>
    /// Records are keyed by m_iIndex, which is 10000 × stage + depth; for example, stage 2 depth 3
    /// is 20003.
    /// </summary>
    private Dictionary<int, _TTutorialData> m_mapTutorial = new Dictionary<int, _TTutorialData>();
    
    private UI_LobbyManager m_pLobbyManager;
    private Ingame_Manager m_pIngameManager;

    private void Initialize()
    {
        // Runs once. Update, AskSkip and GetLastDepthAtStage each call it before they use the map
        // or the message box.
        if ( m_bIsInit )
            return ;

        if ( DevelopInfo.m_bTextAssetReadLog )
            Debug.LogError("Info_Tutorial_Manager Read Text");

        GameObject		pTempObj		= new GameObject("TempObj");
        TextParser		pParser			= pTempObj.AddComponent("TextParser") as TextParser;        
		TextAsset		pAsset			= Resources.Load("Text/TutorialPack", typeof(TextAsset)) as TextAsset;
		pParser.SetString( pAsset.text );
		pParser.JumpLine();

        _TTutorialData pTutorialData = new _TTutorialData();
        pTutorialData.GetFromTextParser(pParser);

        while ( !pParser.EOF )
        {
            // Dictionary.Add throws on a repeated m_iIndex, so the base file has to hold each
            // index only once. The record read when the parser reaches EOF is not added.
            m_mapTutorial.Add(pTutorialData.m_iIndex, pTutorialData);
            pTutorialData.GetFromTextParser(pParser);
        }

        // Patch data is applied after the base file, so bundle records win for the same index.
        CheckPatchData();
        // Expects a child named Panel_Tutorial_MessageBox that carries an Info_Tutorial_MessageBox
        // component. The lobby and ingame managers are looked up from the parent.
        m_pInfo_Tutorial_MessageBox = transform.Find("Panel_Tutorial_MessageBox").GetComponent<Info_Tutorial_MessageBox>();
        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
        RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
        
        m_bIsInit = true;        
    }

    public void CheckPatchData()
    {
        TextAsset pAsset = new TextAsset();
        Object pObject = new Object();
        GameObject pTempObj = new GameObject("TempObj");
        TextParser pParser = pTempObj.AddComponent("TextParser") as TextParser;

        // If the bundle has no TutorialPack, the map is left unchanged. pAsset exists only to
        // supply the TextAsset type for the lookup.
        if( GameManager.Instance.m_pABManager.GetAssetByType( Info.GetTextBundleName(), "TutorialPack", pAsset.GetType(), out pObject ) )
        {
            pAsset = pObject as TextAsset;
            pParser.SetString(pAsset.text);
            pParser.JumpLine();

            _TTutorialData pTutorialData = new _TTutorialData();
            pTutorialData.GetFromTextParser(pParser);

            while ( !pParser.EOF )
            {
                // Replaces by index: an existing entry is removed before the patched record is
                // added, and a new index is simply added.
                if( m_mapTutorial.ContainsKey( pTutorialData.m_iIndex ) )
                    m_mapTutorial.Remove( pTutorialData.m_iIndex );

                m_mapTutorial.Add(pTutorialData.m_iIndex, pTutorialData);
                pTutorialData.GetFromTextParser(pParser);
            }
        }

        Destroy( pTempObj );
    }

	// 진행하던 튜토리얼 스테이지의 마지막 깊이 반환함
	private int GetLastDepthAtStage(int iStage)
	{
		Initialize();

		if ( iStage <= 0 )
			return 1;

		// Walks depths 1, 2, 3 and onward until it finds a StageEnd step. Example: stage 2 with
		// StageEnd at 20005 returns 5. A missing key before any StageEnd logs the key and returns
		// 0, and a stage of 0 or below returns 1.
		int iDepth = 1;
		while ( true )
		{
			int iTutorialIndex = 10000*iStage+iDepth;
			if ( !m_mapTutorial.ContainsKey(iTutorialIndex) )
			{
				Debug.LogError("Tutorial has NO KEY " + iTutorialIndex);	
				break;
			}

			if ( m_mapTutorial[iTutorialIndex].m_iType == (int)ETutorialActionType.eTutorialActionType_StageEnd )
			{
				Debug.Log(iDepth);
				return iDepth;
			}
			++iDepth;
		}
		
		return 0;
	}

    private int GetFirstBoxOrClickDepth(int iTutorial)
    {
        // 10001 is stage 1 depth 1, so it resumes at depth 1 without searching.
        if (iTutorial == 10001)
        {
            return 1;
        }


        // Scans the following indices for the next ShowMessage step and returns its depth as index
        // % 1000. For example, from 30004 with a ShowMessage at 30007 it returns 7. Reaching a
        // missing key returns 0.
        while (true)
        {
            iTutorial++;
            if (!m_mapTutorial.ContainsKey(iTutorial))
                return 0;

            if ((int)ETutorialActionType.eTutorialActionType_ShowMessage == m_mapTutorial[iTutorial].m_iType)
                return iTutorial % 1000;
        }
    }


    private void AskSkip()
    {
        Initialize();

        // The coroutine waits for the player's answer. StartTutorial stays held until the answer
        // sets m_iTutorialStage.
        m_pInfo_Tutorial_MessageBox.ShowSkip();
        StartCoroutine( _AskSkip() );
    }

    private IEnumerator _AskSkip()
    {
        while ( m_pInfo_Tutorial_MessageBox.GetIsOpen() )
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        // On skip, the server is told and polled until m_bOK is set. Gem and energy are then set
        // locally and the tutorial moves to stage 6 depth 1. On no skip, it starts at stage 1
        // depth 1. If the map has no 60001, StartTutorial takes its missing-key path and ends the
        // tutorial.
        if ( m_pInfo_Tutorial_MessageBox.m_bIsSkip )
        {
            GameManager.Instance.ShowLoadingCicle(0, 0, 0, true);
            GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.SendSkipTutorial() );
            while ( !GameManager.Instance.m_pNetworkManager.m_bOK )
                yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
			GameManager.Instance.HideLoadingCicle(false);
            if ( InfoMyChar.Info_iGem == 0 )
            {
                InfoMyChar.Info_iGem = 5;
                Debug.Log("InfoMyChar.Info_iGem\t\t\t=\t5;");
            }
 			InfoMyChar.Info_iEnergy = 20;
            m_pLobbyManager.RefreshMyInfo(true);
            
            InfoMyChar.m_iTutorialStage = 6;
            InfoMyChar.m_iTutorialDepth = 1;
        }
        else
        {
            InfoMyChar.m_iTutorialStage = 1;
            InfoMyChar.m_iTutorialDepth = 1;
        }
    }

    void Update()
    {
        // A process value of -1 means the tutorial is over, so this object removes itself.
        if ( InfoMyChar.m_iTutorialProcess == -1 )
        {
            InfoMyChar.m_iTutorialProcess = -1;
            DestroyImmediate( gameObject );
            return ;
        }
        // Before any run has started, a positive rare capsule count also ends the tutorial.
        if ( !m_bIsRunTutorial && Achieve_Manager.m_iCount_Capsule_Rare > 0)
        {
            InfoMyChar.m_iTutorialProcess = -1;
            DestroyImmediate( gameObject );
            return ;
        }

        Initialize();
		
        // Runs once per start, because the process value moves from 0 to 1 here.
        if ( InfoMyChar.m_iTutorialProcess == 0 ) // 시작
        {
            InfoMyChar.m_iTutorialProcess = 1;
            // Example: the server reports 3, so iServerDepth is 2. A saved index of 30005 belongs
            // to stage 3, which is above 2, so the else branch resumes at stage 3 from the next
            // ShowMessage after 30005. With a saved index of 10001, or one whose stage is not
            // above the server's, the server's value is used instead; a value of 0 or below asks
            // about skipping.
            int iServerDepth = InfoMyChar.GetLastTutorialStage() - 1;
            int iReconnectDepth = RUtil.LoadTutorialIndex();

            if ( iReconnectDepth == 10001 || iServerDepth >= iReconnectDepth/10000 )
            {
                if ( iServerDepth <= 0 )
                {
                    AskSkip();
                }
                else
                {
                    InfoMyChar.m_iTutorialStage = iServerDepth;
                    // The depth is set to the stage's StageEnd depth, so StartTutorial's loop ends
                    // at once and moves on to the next stage.
                    InfoMyChar.m_iTutorialDepth = GetLastDepthAtStage( InfoMyChar.m_iTutorialStage );
                }
            }
            else
            {
                InfoMyChar.m_iTutorialStage = iReconnectDepth/10000;
                InfoMyChar.m_iTutorialDepth = GetFirstBoxOrClickDepth( iReconnectDepth );
                UI_LobbyManager.SetNextLobbyType( ELobbyType.eLobbyType_Colony_Normal );
            }

            InfoMyChar.Info_Friend_Data.Clear();
        }
        
        if ( this != null && !m_bIsRunTutorial )
        {
            m_bIsRunTutorial = true;
            StartCoroutine(StartTutorial());
        }
    }

    private IEnumerator SelectType(int iTutorial)
    {
        // Each case sets up the message box or an InfoMyChar flag and polls every 0.01 through
        // RUtil._WaitForSecound until other code clears the condition. Most cases then clear
        // m_bIsProgress so StartTutorial can advance.
        ETutorialActionType type = (ETutorialActionType)m_mapTutorial[iTutorial].m_iType;
        switch ( type )
        {
            case ETutorialActionType.eTutorialActionType_ShowMessage:
                m_pInfo_Tutorial_MessageBox.SetMessageBox(m_mapTutorial[iTutorial]);
                m_pInfo_Tutorial_MessageBox.ShowMessageBox();
                while (m_pInfo_Tutorial_MessageBox.GetIsOpen())
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    
                InfoMyChar.m_bIsWaitCombo = false;
                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_BlinkArrow:
                m_pInfo_Tutorial_MessageBox.SetMessageBox(m_mapTutorial[iTutorial]);
                m_pInfo_Tutorial_MessageBox.ShowMessageBox();
                m_pInfo_Tutorial_MessageBox.SetBlinkArrow(m_mapTutorial[iTutorial]);
                while (m_pInfo_Tutorial_MessageBox.GetIsOpen() || m_pInfo_Tutorial_MessageBox.GetIsArrowActive())
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

                InfoMyChar.m_bIsWaitCombo = false;
                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_Indicator:
                m_pInfo_Tutorial_MessageBox.SetMessageBox(m_mapTutorial[iTutorial]);
                m_pInfo_Tutorial_MessageBox.ShowMessageBox();
                m_pInfo_Tutorial_MessageBox.SetIndicator(m_mapTutorial[iTutorial]);
                while (m_pInfo_Tutorial_MessageBox.GetIsOpen() || m_pInfo_Tutorial_MessageBox.GetIsIndicatorActive())
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

                InfoMyChar.m_bIsWaitCombo = false;
                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_ClickZone:
                m_pInfo_Tutorial_MessageBox.SetBlinkArrow(m_mapTutorial[iTutorial]);
                m_pInfo_Tutorial_MessageBox.SetClickZone(m_mapTutorial[iTutorial]);

                while (m_pInfo_Tutorial_MessageBox.GetIsClickZoneActive() || m_pInfo_Tutorial_MessageBox.GetIsArrowActive())
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_Client:
                m_pInfo_Tutorial_MessageBox.RefreshBlinkArrowRot();
                while ( !InfoMyChar.m_bIsRobotInPosition )
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    
                m_bIsProgress = false;
                break;
            // This case and PlayTutorialStage advance the depth themselves and leave m_bIsProgress
            // set, so StartTutorial keeps waiting instead of stepping on.
            case ETutorialActionType.eTutorialActionType_ClearDungeon:
                m_pInfo_Tutorial_MessageBox.RefreshBlinkArrowRot();
                InfoMyChar.m_iTutorialDepth += 1;
                m_pInfo_Tutorial_MessageBox.WaitForClearDungeon();
                while ( m_pInfo_Tutorial_MessageBox.GetIsClearDungeon() )
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
                break;
            case ETutorialActionType.eTutorialActionType_MoveScreen:
                m_pInfo_Tutorial_MessageBox.SetMessageBox(m_mapTutorial[iTutorial]);
                m_pInfo_Tutorial_MessageBox.ShowMessageBox();
                m_pInfo_Tutorial_MessageBox.SetDragArrow(m_mapTutorial[iTutorial]);
                while (m_pInfo_Tutorial_MessageBox.GetIsOpen())
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_DragZone:
                m_pInfo_Tutorial_MessageBox.SetDragArrow( m_mapTutorial[iTutorial] );
                m_pInfo_Tutorial_MessageBox.SetDragZone( m_mapTutorial[iTutorial] );
                while ( m_pInfo_Tutorial_MessageBox.GetIsDrag() )
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
                
                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_DropBubbble:
                // Raises the combo wait and counts the drop. If the bubble manager is not in a
                // combo at the first check, the step ends at once.
                InfoMyChar.m_bIsWaitCombo = true;
                ++InfoMyChar.m_iDropCount;
                while ( m_pIngameManager.m_pBubbleManager.m_bIsCombo )
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    
                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_AttackBubble:
                InfoMyChar.m_bIsWaitCombo = false;
                // The flag is set here and cleared elsewhere when the attack finishes. The monster
                // attack, skill, power up, gacha and result cases below use the same handshake.
                InfoMyChar.m_bIsPlayerAttack = true;
                while ( InfoMyChar.m_bIsPlayerAttack )
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    
                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_MonsterAttack:
                InfoMyChar.m_bIsMonsterAttack = true;
                while( InfoMyChar.m_bIsMonsterAttack )
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_SkillActive:
                InfoMyChar.m_bIsWaitSkill = true;
                while( InfoMyChar.m_bIsWaitSkill )
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    
                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_OpenFaceBook: // 201 페이스북 팝업 끌때까지 대기
                // Clicks are enabled with SetCantClick(false) while waiting for the popup and set
                // back to true once it closes; cases 203 to 205 do the same.
                m_pInfo_Tutorial_MessageBox.SetCantClick( false );
                while ( Lobby_Friend_Popup.m_bIsOpen )
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

                m_pInfo_Tutorial_MessageBox.SetCantClick( true );
                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_PlayTutorialStage: // 202 튜토리얼 스테이지 플레이(특수지급)
                // The dungeon index comes from the stage: index 20003 gives 9000 + 2 × 10 + 1 =
                // 9021. An energy entry of 0 is added if none exists, and then the battle starts.
                int dungeonIndex = 9000 + (m_mapTutorial[iTutorial].m_iIndex / 10000) * 10 + 1; //튜토리얼 인덱스 추가될때마다 +10;
                InfoMyChar.m_bIsTutorialDungeon = true;
                InfoMyChar.SetSelectDungeonIndex( dungeonIndex );

                if ( !InfoMyChar.Info_PlayGameEnergy.ContainsKey( dungeonIndex ) )
                    InfoMyChar.Info_PlayGameEnergy.Add( dungeonIndex, 0 );
                
				GameManager.Instance.OnBattleStartButtonClick( m_pLobbyManager, true );
                InfoMyChar.m_iTutorialDepth += 1;
                break;
            case ETutorialActionType.eTutorialActionType_LeaderUp:  // 203 파워업 완료까지 대기
                InfoMyChar.m_bisWaitPowerUp = true;
                m_pInfo_Tutorial_MessageBox.SetCantClick( false );
				while ( InfoMyChar.m_bisWaitPowerUp )
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    
                m_pInfo_Tutorial_MessageBox.SetCantClick(true);
                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_SpecialGacha:  // 204 스페셜뽑기(특수지급) 대기
                InfoMyChar.m_bisWaitGacha = true;
                m_pInfo_Tutorial_MessageBox.SetCantClick( false );
                while ( InfoMyChar.m_bisWaitGacha )
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    
                m_pInfo_Tutorial_MessageBox.SetCantClick( true );
                m_bIsProgress = false;
                break;
            case ETutorialActionType.eTutorialActionType_ResultBox:  // 205 결과 띄울때까지 대기
                InfoMyChar.m_bisWaitResult = true;
                Debug.Log( ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>InfoMyChar.m_bisWaitResult : " + InfoMyChar.m_bisWaitResult );
                m_pInfo_Tutorial_MessageBox.SetCantClick( false );
                while ( InfoMyChar.m_bisWaitResult )
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    
                m_pInfo_Tutorial_MessageBox.SetCantClick(true);
                m_bIsProgress = false;
                Debug.Log( ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>InfoMyChar.m_bisWaitResult : " + InfoMyChar.m_bisWaitResult );
                break;
            case ETutorialActionType.eTutorialActionType_End: // 99 튜토리얼 종료
                // Setting the process to -1 makes Update destroy this object on its next call.
                // m_bIsProgress stays set, so StartTutorial keeps waiting until then.
                InfoMyChar.m_bIsTutorialDungeon = false;
                m_bIsRunTutorial = false;
                InfoMyChar.m_iTutorialProcess = -1;
                InfoMyChar.m_bIsFirstRunApp = true;

                // When StringManager.m_iLocal is 2, a different notice is opened. Otherwise an
                // image notice may be shown, followed by the notice message box.
                if ( StringManager.m_iLocal == 2 )
                {
                    m_pLobbyManager.OpenGallavelNotice(false);
                }
                else
                {
                    if ( RUtil.IsShowImageNotice() )
                        m_pLobbyManager.CreateImageNotice();

                    m_pLobbyManager.m_pLobbyMessageBox.CreateMessageBox( StringManager.GetGameString(1, -1), InfoMyChar.Info_Notice, 1, 0, true);
                }
                break;
        }
    }

    private IEnumerator StartTutorial()
    {
        // Held while the stage is 0, which is the case while AskSkip waits for an answer.
        while( InfoMyChar.m_iTutorialStage == 0 ) // none
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        int iTutorial = 10000 * InfoMyChar.m_iTutorialStage + InfoMyChar.m_iTutorialDepth;
        // If there is no record for the current stage and depth, the tutorial ends and the back
        // button is enabled again.
        if ( !m_mapTutorial.ContainsKey( iTutorial) )
        {
            InfoMyChar.m_bIsTutorialDungeon = false;
            InfoMyChar.m_iTutorialProcess = -1;
            UI_LobbyManager.m_bBackButtonActive = true;
            yield return null;
            yield break;
        }

        // One step per pass: wait a tick, mark progress, start SelectType and wait until it clears
        // m_bIsProgress, with the back button disabled meanwhile, then move to the next depth.
        while( m_mapTutorial[iTutorial].m_iType != (int)ETutorialActionType.eTutorialActionType_StageEnd )
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            m_bIsProgress = true;
            StartCoroutine( SelectType(iTutorial) );

            while ( m_bIsProgress )
            {
                UI_LobbyManager.m_bBackButtonActive = false;
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            
			InfoMyChar.m_iTutorialDepth += 1;
            iTutorial = 10000 * InfoMyChar.m_iTutorialStage + InfoMyChar.m_iTutorialDepth;
        }
        // At StageEnd, the next stage is set up at depth 1 and m_bIsRunTutorial is cleared, so
        // Update restarts StartTutorial on a later frame with the new key.
        m_bIsRunTutorial = false;

        InfoMyChar.m_iTutorialStage += 1;
        InfoMyChar.m_iTutorialDepth = 1;
        UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Colony_Normal);
    }
}

/*
 * Keeps one persistent object that creates and holds the game's manager components and switches
 * between the logo, new-character, lobby and in-game scenes. It also runs the server conversations
 * for account creation, login, dungeon start and end, purchases and settings as coroutines.
 * Callers move the game by setting the next step through ChangeStep or SetNextGame, or a coroutine
 * assigns m_GameStep_Next directly; Update sees that it differs from the current step, and
 * ChangeScene saves the step, closes dialogs and chat, and loads the matching scene. Each server
 * request passes a PacketParser Send result to NetworkManager.SendWork and then polls
 * NetworkManager.m_bOK every 0.01 s, so requests run strictly one after another. Shared flags such
 * as m_bLogin, m_bAssetPreloaded and m_bGemStoneBuy let the coroutines wait on each other.
 */
using System.Collections;
using System.Collections.Generic;
using System;
 
using UnityEngine;

#pragma warning disable 0219

/// <summary>
/// Its base chain must end in a MonoBehaviour, since the class is added as a component and starts
/// coroutines; the player data it reads through InfoMyChar is also reachable here through
/// inheritance.
/// </summary>
public class GameManager : InfoMyChar
{
    /// <summary>
    /// Looks up the scene's GameManager on first use and, when none exists, creates a GameObject
    /// named GameManager and adds one; in both cases an AudioSource is added to it. The lookup runs
    /// only while _instance is null, so later calls return the cached component, and Awake does not
    /// fill that cache itself.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GameManager)) as GameManager;

                if (_instance == null)
                {
                    GameObject pObject = new GameObject("GameManager");
                    _instance = pObject.AddComponent<GameManager>();
                }

                _instance.gameObject.AddComponent<AudioSource>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// None never has a scene of its own: ChangeStep writes it into the current step so that Update
    /// sees a difference, and if None is ever the next step, ChangeScene loads only the empty
    /// scene.
    /// </summary>
    public enum eGameStep
    {
        WarmUp,     //워밍업(로고화면)
        NewChar,    //신규생성
        Lobby,      //메인화면
        Game,       //게임플레이
        None,
    }

    /// <summary>
    /// ////////////////////////////////////////////변수 관리
    /// </summary>
    private bool            m_bServerCheck = false;
    /// <summary>
    /// Works as a lock on OnBattleStartButtonClick: it is cleared when a start begins and set back
    /// on an energy refusal or when ChangeScene enters the Game step.
    /// </summary>
    public bool             m_bCanGameStart = true;

    /// <summary>
    /// Set once _AssetPreload has loaded every bundle; the new-character, login and game-load paths
    /// wait on it before they go on.
    /// </summary>
    private bool            m_bAssetPreloaded = false;
    
    private bool            m_bCanAssetLoad = true;

    public  bool            m_bDataRelocate = false;
    /// <summary>
    /// _GameLoad sets this before calling SaveManager.LoadData and waits until it is false again,
    /// so whatever finishes the load has to clear it.
    /// </summary>
    public  bool            m_bDataLoadingProcess = false;

    /// <summary>
    /// True while _Ingame_GemBuy waits on a purchase; StartBuyFail and _BuyCheck clear it to
    /// release that wait.
    /// </summary>
    private bool            m_bGemStoneBuy = false;

    /// <summary>
    /// Sent with the complete-dungeon request and reset to false on every scene change.
    /// </summary>
    private bool            m_bIsUseHack = false;

    /// <summary>
    /// Dialog prefab loaded in Awake; OpenDialog instantiates it whenever m_pPopup_Dialog is null.
    /// </summary>
    private GameObject      m_objDialogBox = null;  //DilaogBox
    private Popup_Dialog    m_pPopup_Dialog = null;

    /// <summary>
    /// Static, so the values outlive any one instance; UnsetPlayerInfo resets both to false.
    /// </summary>
    public  static  bool            m_bIsServerVersionGet = false;
    public  static  bool            m_bIsClientVersionGet = false;

    public InAppManager     m_pAppManager = null;
    public PacketParser     m_pPacketParser = null;
    public SoundManager     m_pSoundManager = null; //사운드 매니저

    // ============= 매니저 =================
    public VoiceManager     m_pVoiceManager = null; //VOICE 매니저 
    public SaveManager      m_pSaveManager  = null; // Save & Load 용 매니저
    public RobotBookManager m_pRobotBookManager = null; // Robot Book
    /// <summary>
    /// Prefab loaded from Resources in Awake; this class only stores it.
    /// </summary>
    public GameObject                   m_pGameObjectNetwork;   //네트워크 프리펩
    public NetworkManager               m_pNetworkManager;      //네트워크 매니저
    public GallavelManager                m_pGallavelManager = null;
    public BattleMenuManager            m_pBattleMenuManager = null;
    /// <summary>
    /// Created on demand by ShowLoading and released by SetLoadingPer at 100 percent, so each
    /// loading screen gets a fresh instance.
    /// </summary>
    public LoadingManager               m_pLoadingManager = null; //로딩 매니저
    public AssetBundleManager           m_pABManager = null;
    /// <summary>
    /// Loading-circle prefab from Awake; ShowLoadingCicle instantiates it, and m_pLoadingCicle
    /// keeps the latest instance.
    /// </summary>
    public GameObject                   m_goLoadingCircle = null;
    public LoadingCircle                m_pLoadingCicle = null;
    public Chat_Manager                 m_pChatManager = null;
    public LocalizeManager              m_pLocalizeManager = null;
    public Favorite_Manager             m_pFavorite_Manager = null; // 즐겨찾기 관리자
    public Achieve_Manager              m_pAchieve_Manager = null; // Achieve 관리 매니져
    /// <summary>
    /// Built with new in Awake rather than added as a component.
    /// </summary>
    public FilterManager                m_pFilterManager = null;
    public LogManager                   m_pLogManager = null; //플레이로그 관리 매니져
    /// <summary>
    /// Created only when DevelopInfo.m_bKakao is set; otherwise it stays null and _CreateNewChar
    /// skips its UID step.
    /// </summary>
    public Kakao_Manager                m_pKakao_Manager = null;
    public DevelopInfoManager           m_pDevelopInfoManager = null; //개발 Info
    /// ----------------------------로고화면에서 초기설정 및 로그인 정보 받기
    /// 
    public bool m_bLogoShow = false;
    /// <summary>
    /// Set true only at the end of _GameLoad and cleared again by a fresh login in _OnLogin.
    /// </summary>
    private bool m_bGameLoaded = false;

    /// <summary>
    /// Coroutines that need a session poll this; SetLogout and PacketTimeOver clear it.
    /// </summary>
    public bool m_bLogin = false;   //로그인
    /// <summary>
    /// Cleared when _OnLogin starts and set when its existing-account or already-logged-in branch
    /// ends; the new-character branch leaves it false.
    /// </summary>
    public bool m_bLoginProcess = false;

    /// ----------------------------메인화면 
    /// 
    /// <summary>
    /// 게임 흐름 관리 Enum////////////////////////////////////////////////////////////////////////////
    /// 로고 - 메인 - 게임
    /// </summary>
    private eGameStep       m_GameStep_Current;   //현재 게임 흐름 체크

    public eGameStep GetCurrentStep()
    {
        return m_GameStep_Current;
    }

    /// <summary>
    /// Both step fields start at WarmUp, the enum's first value, so Update loads no scene until one
    /// of them changes.
    /// </summary>
    private eGameStep       m_GameStep_Next;      //다음 게임 흐름 체크

    /// <summary>
    /// DrawFrameRate overwrites this once a second with Time.frameCount, the total number of frames
    /// since start.
    /// </summary>
    private int             m_FPS;                

    /// <summary>
    /// While true, Update still sees the pending step on every frame but holds back ChangeScene;
    /// the switch happens on the first frame after it is cleared.
    /// </summary>
    public  bool            m_bDelaySceneChange;

    /// <summary>
    /// 게임 시작 및 초기 셋팅////////////////////////////////////////////////////////////////////////
    /// </summary>
    /// 
    public static List<int>[]      m_listDungeonMonster = new List<int>[10];
    /// <summary>
    /// These arrays are static, sized for ten entries indexed 0 to 9, and shared by every caller;
    /// the monster lists start as null slots until a reset fills them.
    /// </summary>
    public static int[]            m_iDrop = new int[10];
    public static int[]            m_iDropItem = new int[10];
    public static bool[]           m_bDropBox = new bool[10];
    public static int[]            m_iDropPlus = new int[10];
    public static int[]            m_iDropIndex = new int[10];
    public static int[]            m_iDropLevel = new int[10];

    /// <summary>
    /// Counts frames from 0 and wraps back to 0 once it passes 1000; a step change sets it to 990,
    /// so it wraps eleven frames later.
    /// </summary>
    private int             iCheck = 0;
    private bool            m_bGetFriendInfo = false;
    private bool            m_bGetPlayerInfo = false;
    /// <summary>
    /// Guards _OnGameCampainVictory so that a second call does nothing while a result is still
    /// being reported.
    /// </summary>
    private bool            m_bGameEndCheck = false;

    /// <summary>
    /// False while a SetBattleShip request is pending and true once its reply has been handed on.
    /// </summary>
    public bool             m_bBattleShipSetting = false;
 
    /// <summary>
    /// 기타 함수
    /// </summary>

    private static GameManager _instance;

    /// <summary>
    /// Set only when InAppManager reports that its exit dialog opened, and cleared by
    /// CloseExitDialog.
    /// </summary>
    bool m_bIsExitDialogOpen = false;

    /// <summary>
    /// Waits for the end of the current frame and then finishes, so a caller that yields on it
    /// resumes after that frame has rendered.
    /// </summary>
    public System.Collections.IEnumerator CheckDirectLap()
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// The value goes out with the next complete-dungeon request unless a scene change resets it
    /// first.
    /// </summary>
    public void SetUseHack(bool bIsUse)
    {
        m_bIsUseHack = bIsUse;
    }

    /// <summary>
    /// Compares the client version with the server and test versions and sets up which server to
    /// use.
    /// </summary>
    public bool CheckServerVersion()
    {
        // All three version strings go through RUtil.GetVersionToNumber so they can be compared as
        // integers.
        int iTemp = RUtil.GetVersionToNumber(DevelopInfo.Version);
        int iVersion = RUtil.GetVersionToNumber(DevelopInfo.ServerVersion());
        int iVersionT = RUtil.GetVersionToNumber(DevelopInfo.TestVersion());

        // Any locale value other than 2 hides the Gallavel pop button before the version check
        // runs.
        if (StringManager.m_iLocal != 2)
            InfoMyChar.Gallavel_ShowPopButton = false;

        Debug.Log(DevelopInfo.GetStoreString() + " - v." + iTemp + " //// " + iVersion + ", T-" + iVersionT);
        // Example: if the client number equals the server number, m_bServerCheck becomes true and
        // true is returned. If it equals only the test number, the build switches to the test
        // server and returns false with m_bServerCheck still false. Otherwise a
        // download-new-version prefab is shown and true is returned, also with m_bServerCheck left
        // false.
        if (iTemp == iVersion)
        {
            m_bServerCheck = true;
        }
        else
        {
            if (iTemp == iVersionT)
            {
                Debug.Log("검증서버로 변경");
                DevelopInfo.m_bDevVersion = false;
                DevelopInfo.m_bTestVersion = true;
                RUtil.SetUseTestServer();
                InfoMyChar.Gallavel_ShowPopButton = false;
                InfoMyChar.ChangeTestServer = true;
                // The test-server switch is the only path that returns false.
                return false;
            }
            GameObject objBox = Resources.Load("Prefeb/0Logo/Prefeb_DownloadNewVer") as GameObject;
            Instantiate(objBox);
        }
        return true;
    }

    public bool GetIsServerCheck()
    {
        return m_bServerCheck;
    }

    /// <summary>
    /// Setting the current step to None guarantees a difference in Update, so the scene reloads
    /// even when the requested step is the one already running.
    /// </summary>
    public void ChangeStep( eGameStep GameStep )
    {
        Debug.Log("Change - " + GameStep);
        m_GameStep_Next = GameStep;

        m_GameStep_Current = eGameStep.None;
    }

    /// <summary>
    /// Clearing m_bGetPlayerInfo makes the next GetPlayerInfo send the token, login and profile
    /// requests again.
    /// </summary>
    public void SetLogout()
    {
        m_bLogin = false;
        m_bGetPlayerInfo = false;
        m_bLogoShow = false;
    }

    /// <summary>
    /// Only the next step changes; if it equals the current step, Update does nothing, so no reload
    /// happens.
    /// </summary>
    public void SetNextGame(eGameStep GameStep)
    {
        Debug.Log("Change2 - " + GameStep);
        m_GameStep_Next = GameStep;
    }

    private void DestroyScene()
    {


    }

    /// <summary>
    /// DontDestroyOnLoad keeps this object and its Network child across the scene loads in
    /// ChangeScene, so the managers attached below live for the whole run.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 60;
        DontDestroyOnLoad(gameObject);
        StartCoroutine(DrawFrameRate());

        RUtil.SetLockScreen(true);
        Input.multiTouchEnabled = false;
        // 매니저 저장 객체 생성
        GameObject objInfo = new GameObject();
        // Most managers go on a child named Network under this object and share its lifetime;
        // InAppManager alone is added to this object itself.
        objInfo.name = "Network";
        objInfo.transform.parent = transform;
        objInfo.transform.localScale = Vector3.one;
        objInfo.transform.localPosition = Vector3.zero;

        m_pABManager = objInfo.AddComponent<AssetBundleManager>();
        m_pChatManager = objInfo.AddComponent<Chat_Manager>();
        m_pAppManager = gameObject.AddComponent<InAppManager>();
        m_pLocalizeManager = objInfo.AddComponent<LocalizeManager>();
        m_pNetworkManager = objInfo.AddComponent<NetworkManager>();
        m_pPacketParser = objInfo.AddComponent<PacketParser>();
        m_pRobotBookManager = objInfo.AddComponent<RobotBookManager>();
        m_pSoundManager = objInfo.AddComponent<SoundManager>();
        m_pSaveManager = objInfo.AddComponent<SaveManager>();
        m_pVoiceManager = objInfo.AddComponent<VoiceManager>();
        m_pFavorite_Manager = objInfo.AddComponent<Favorite_Manager>();
        m_pAchieve_Manager = objInfo.AddComponent<Achieve_Manager>();
        m_pBattleMenuManager = objInfo.AddComponent<BattleMenuManager>();
        m_pGallavelManager = objInfo.AddComponent<GallavelManager>();
        m_pDevelopInfoManager = objInfo.AddComponent<DevelopInfoManager>();
       

        m_pDevelopInfoManager.ReadDevelopInfo();


        // Prefabs are loaded once here and instantiated later by ShowLoadingCicle and OpenDialog.
        m_pGameObjectNetwork = Resources.Load("Prefeb/Public/NetworkPrefeb") as GameObject;
        m_goLoadingCircle = Resources.Load("Prefeb/Public/Prefeb_LoadingCircle") as GameObject;
        m_objDialogBox = Resources.Load("Prefeb/Public/Prefeb_Dialog") as GameObject;



        // Bundle version info is loaded here, before any ReadAsset call that _AssetPreload makes
        // later.
        m_pABManager.LoadBundleVersionInfo();

        // SaveManager and Achieve_Manager are initialised here, before any login or game-load
        // coroutine can use them.
        m_pSaveManager.Initialize();
        m_pAchieve_Manager.Initialize();
        m_pFilterManager = new FilterManager();
        m_pFilterManager.Initialize();
        
        // The Kakao manager is attached and initialised only when the build flag asks for it; with
        // the flag off, m_pKakao_Manager stays null.
        if (DevelopInfo.m_bKakao)
        {
            m_pKakao_Manager = objInfo.AddComponent<Kakao_Manager>();
            m_pKakao_Manager.Initialize();
        }

        AddOperator(1);

    }

    /// <summary>
    /// Creates any missing list among the ten static slots and empties every one, so afterwards all
    /// ten exist and are empty and CheckInitialize returns true.
    /// </summary>
    public void ResetDungeonData()
    {
        for (int i = 0; i < 10; i++)
        {
            if (m_listDungeonMonster[i] == null)
            {
                m_listDungeonMonster[i] = new List<int>();
            }

            m_listDungeonMonster[i].Clear();
        }
    }

    /// <summary>
    /// A new circle is created only when LoadingCircle.m_iCallCount is zero; otherwise the count is
    /// incremented, the existing circle stays, and the position and background arguments are
    /// ignored. A new circle is parented to this object, so it lives across scene changes.
    /// </summary>
    public void ShowLoadingCicle(float fX = 0, float fY = 0, float fZ = 0, bool bBackground = false )
    {
        if (LoadingCircle.m_iCallCount == 0)
        {
            GameObject objLoadingCircle = Instantiate(m_goLoadingCircle) as GameObject;

            objLoadingCircle.transform.parent = transform;
            objLoadingCircle.transform.localPosition = Vector3.zero;
            objLoadingCircle.transform.localScale = Vector3.one;

            m_pLoadingCicle = objLoadingCircle.GetComponent<LoadingCircle>();
            m_pLoadingCicle.SetCirclePos(fX, fY, fZ);
            m_pLoadingCicle.ShowCicle(bBackground);
        }
        else
        {
            LoadingCircle.m_iCallCount++;
        }
    }

    /// <summary>
    /// Passes bMustStop on to LoadingCircle.Stop, and does nothing when no circle has been created
    /// yet.
    /// </summary>
    public void HideLoadingCicle( bool bMustStop = false )
    {
        if (m_pLoadingCicle != null)
        {
            m_pLoadingCicle.Stop( bMustStop );
        }

    }

    /// <summary>
    /// Expects a circle to exist, so call it only after ShowLoadingCicle.
    /// </summary>
    public void SetLoadingCicleText( string strText = "" )
    {
        m_pLoadingCicle.SetText(strText);
    }

    /// <summary>
    /// Started from Awake and runs for the life of this object; it records the running frame total
    /// at start and then once per second, without turning it into a rate.
    /// </summary>
    private IEnumerator DrawFrameRate()
    {
        m_FPS = Time.frameCount;

        while (true)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(1));
            m_FPS = Time.frameCount;
        }
    }

    // Update is called once per frame
    void Update()
    {
        iCheck++;
        if (iCheck > 1000)
        {
            iCheck = 0;
        }

        // Nothing happens while the two steps match, which is the usual case on every frame.
        if (m_GameStep_Current == m_GameStep_Next)
            return;

        DestroyScene();

        iCheck = 990;

        // When the change is delayed, the mismatch remains, so this branch runs again next frame.
        if (m_bDelaySceneChange == false)
        {
            ChangeScene();
        }


    }

    private void ChangeScene()
    {
        // The current step is updated first so that the save and the switch below use the new step
        // and Update stops firing on later frames.
        m_GameStep_Current = m_GameStep_Next;     


        // During the tutorial dungeon the saved step is always Lobby; otherwise every step except
        // WarmUp is saved.
        if( InfoMyChar.m_bIsTutorialDungeon)
        {
            m_pSaveManager.SaveCurrentStep(eGameStep.Lobby);
        }
        else
        {
            if (m_GameStep_Current != eGameStep.WarmUp)
            {
                m_pSaveManager.SaveCurrentStep(m_GameStep_Current);
            }
        }

        // Dialogs and the lobby chat box are closed before the scene is unloaded.
        CloseDialog();
        DestroyDialogBox();

        if (m_pChatManager != null && m_pChatManager.m_pLobby_Chatting != null && m_pChatManager.m_pLobby_Chatting.GetIsOpen())
        {
            m_pChatManager.m_pLobby_Chatting.CloseBox();
        }

        // Restores normal time scale in case the previous scene slowed or paused time.
        Time.timeScale = 1.0f;

        m_pSoundManager.ForcedStopLoopSound();
        // The empty scene replaces the current one, and the next two calls ask Unity to free
        // unreferenced assets and collect managed memory before the target scene is requested.
        Application.LoadLevel("empty");
        Resources.UnloadUnusedAssets();

        // Any hack flag from the previous scene is cleared here.
        SetUseHack(false);

        GC.Collect();

        // Only the four real steps load a scene of their own; None falls through with just the
        // empty scene loaded.
        switch( m_GameStep_Current)
        {
            // Returning to the logo fades the music, turns chat off if it was running, and
            // refreshes chat's static text if chat was initialised.
            case eGameStep.WarmUp:
                FadeOutBGM();
                if (m_pChatManager.GetIsStart())
                {
                    m_pChatManager.ChattingOff();
                }

                if (m_pChatManager.m_bIsInit)
                {
                    m_pChatManager.RefreshStaticText();
                }

                Application.LoadLevel("1_Logo");
                break;

            // Entering new-character creation turns chat off if it was running.
            case eGameStep.NewChar:
                Application.LoadLevel("1_1NewPlayer");
                if (m_pChatManager.GetIsStart())
                {
                    m_pChatManager.ChattingOff();
                }
                break;

            // Chat is started on the first lobby entry and switched back on for later ones, and
            // both lobby types are set to eLobbyType_Size before the lobby scene loads.
            case eGameStep.Lobby:
                

                if (m_pChatManager.GetIsStart() == false)
                {
                    m_pChatManager.StartChatting();
                    
                   
                }
                else
                {
                    m_pChatManager.ChattingOn();
                }


                UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Size);
                UI_LobbyManager.SetNowLobbyType(ELobbyType.eLobbyType_Size);
                Application.LoadLevel("2_Lobby");

                break;

            // Entering the game turns chat off and sets m_bCanGameStart back to true, releasing
            // the lock taken in OnBattleStartButtonClick.
            case eGameStep.Game:

                if (m_pChatManager.GetIsStart())
                {
                    m_pChatManager.ChattingOff();
                }

                m_bCanGameStart = true;
                Application.LoadLevel("3_InGame");
                break;
        }

        
        
    }

    /// <summary>
    /// Initialize is inherited and runs before login; login starts with bSceneMove true, so a
    /// device with no account moves on to the new-character step.
    /// </summary>
    public void OnStartButtonClick()
    {
        Initialize();
        StartCoroutine(_OnLogin( true ));
    }

    public void CreateNewChar(string strName, int iSelect )
    { 
        StartCoroutine(  _CreateNewChar( strName, iSelect ));
    }

    /// <summary>
    /// Registers and sets up a new account in a fixed order: new account with a generated password,
    /// saved user number, optional Kakao UID link, token, login, name and selection, battleship
    /// 10000, team leader, then full player info. Each request waits for m_bOK before the next is
    /// sent because all of them share that one flag. Only after all of them does it request Lobby,
    /// mark the session logged in and start the packet time counter.
    /// </summary>
    private IEnumerator _CreateNewChar( string strName , int iSelect )
    {
        //주인공 생성
        ShowLoadingCicle( 0.0f,0.0f,0.0f );

        // The circle text depends on whether the bundle cache was deleted; _AssetPreload clears
        // that flag when it finishes.
        if (AssetBundleManager.m_bIsCacheDeleted)
        {
            SetLoadingCicleText(StringManager.GetGameString(9500));
        }
        else
        {
            SetLoadingCicleText(StringManager.GetGameString(9501));
        }

        m_pNetworkManager.SendWork(m_pPacketParser.SendNewAcount(RUtil.CreatePassword()));

        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // The user number is saved once the account reply arrives, so a later _OnLogin finds it
        // through LoadUserNumber and skips the new-character path.
        RUtil.SaveUserNumber();


        if (DevelopInfo.m_bKakao)
        {
            m_pNetworkManager.SendWork(m_pPacketParser.Send_KakaoSetUID(m_pKakao_Manager.m_strKakao_HashedUserID, InfoMyChar.Info_UID));

            while (m_pNetworkManager.m_bOK == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }
        m_pNetworkManager.SendWork(m_pPacketParser.SendGetToken());

        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pNetworkManager.SendWork(m_pPacketParser.SendLogin());
        Debug.Log(".....................로그인......");
        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // 이름, 캐릭터 전송
        m_pNetworkManager.SendWork(m_pPacketParser.Send_InitPlayer( strName, iSelect));

        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // 출격함 전송
        m_pNetworkManager.SendWork(m_pPacketParser.Send_SetBattleShip( 10000 ));

        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // The representative is taken from the first slot of the first party, but only when that
        // key is in the monster list; otherwise the earlier Info_RepresentZM value is sent
        // unchanged.
        if( InfoMyChar.Info_MonsterList.ContainsKey( InfoMyChar.Info_Party[0,0]))
        {
            InfoMyChar.Info_RepresentZM = InfoMyChar.Info_MonsterList[InfoMyChar.Info_Party[0, 0]].m_lServerIndex;
        }

        m_pNetworkManager.SendWork(m_pPacketParser.Send_SetTeamLeader(InfoMyChar.Info_RepresentZM));
        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // GetPlayerInfo sends the token and login requests again when m_bGetPlayerInfo is false,
        // and then loads the profile and event data.
        yield return StartCoroutine(GetPlayerInfo());

        // Lobby is requested without forcing a reload, and the session flag is set only after the
        // whole sequence has finished.
        SetNextGame(eGameStep.Lobby);
        m_bLogin = true;
        m_pPacketParser.StartTimeCounter();

        HideLoadingCicle( );
    }


    /// <summary>
    /// Chooses one of three paths: with no UID in memory and no saved user number, it takes the
    /// new-character path; when not logged in, it fetches the full profile; when already logged in,
    /// it only refreshes friend and mail data. The asset preload is started alongside if it has not
    /// finished, and the first two paths wait for it.
    /// </summary>
    private IEnumerator _OnLogin( bool bSceneMove )
    {
        // Cleared first so that callers polling m_bLoginProcess see this attempt as unfinished.
        m_bLoginProcess = false;
        ShowLoadingCicle( 0.0f,0.0f,0.0f );

        if (AssetBundleManager.m_bIsCacheDeleted)
        {
            SetLoadingCicleText(StringManager.GetGameString(9500));
        }
        else
        {
            SetLoadingCicleText(StringManager.GetGameString(9501));
        }

        bool m_bNewChar = false;

        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        if (m_bAssetPreloaded == false)
        {
            StartCoroutine(_AssetPreload());
        }

        // The local step starts as the current step and changes only on the new-character path.
        eGameStep GameStep_Next = m_GameStep_Current;

        if (m_pPacketParser != null)
        {
            // The saved user number is checked only when no UID is in memory, so a UID already
            // loaded always skips the new-character path.
            if( InfoMyChar.Info_UID == string.Empty )
            {
                if( RUtil.LoadUserNumber() == false )
                {
                    m_bNewChar = true;
                }
            }

            if (m_bNewChar)
            {
                HideLoadingCicle( );
                while (m_bAssetPreloaded == false)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                }

                GameStep_Next = eGameStep.NewChar;

                // With bSceneMove false the NewChar step is worked out but not requested.
                if (bSceneMove)
                {
                    m_GameStep_Next = GameStep_Next;
                }
            }
            else if (m_bLogin == false)
            {
                yield return StartCoroutine(GetPlayerInfo());

                m_bGetFriendInfo = true;

                while (m_bAssetPreloaded == false)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
                }
                
                // A fresh login clears m_bGameLoaded, which only _GameLoad sets true.
                m_bGameLoaded = false;
                m_bLogin = true;
                m_bLoginProcess = true;

                // The packet time counter starts only after the session is marked as logged in.
                m_pPacketParser.StartTimeCounter();

            }
            else
            {
                // When already logged in, only friend points, the friend list and mail are
                // fetched.
                yield return StartCoroutine(GetFriendInfo());
                m_bLoginProcess = true;
            }
        }

        HideLoadingCicle();
    }

    /// <summary>
    /// Sends three requests in sequence, and sets m_bGetFriendInfo after the friend list arrives
    /// and before mail is requested.
    /// </summary>
    private IEnumerator GetFriendInfo()
    {
       

        m_pNetworkManager.SendWork(m_pPacketParser.Send_GetFriendPoint());
        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pNetworkManager.SendWork(m_pPacketParser.Send_GetFriendList());
        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_bGetFriendInfo = true;

        m_pNetworkManager.SendWork(m_pPacketParser.Send_GetMail());
        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }

    /// <summary>
    /// Wipes the local account: the stored UserAgreement key, the player and colony play data, the
    /// version flags, the login flags through SetLogout, and the favourite, robot book and
    /// achievement data. It sends nothing to the server.
    /// </summary>
    public void UnsetPlayerInfo()
    {
        if( PlayerPrefs.HasKey( "UserAgreement") == true )
        {
            PlayerPrefs.DeleteKey("UserAgreement");
        }

        InfoMyChar.ClearMyInfo();
        InfoMyChar.ResetColonyPlayData();

        m_bIsServerVersionGet = false;
        m_bIsClientVersionGet = false;
        SetLogout();
        m_pFavorite_Manager.ClearRobotFavorite();
        m_pRobotBookManager.ResetRobotBook();
        m_pAchieve_Manager.ResetData();
    }

    /// <summary>
    /// Runs CheckPatchData, then sends the token, login, profile and representative requests only
    /// when m_bGetPlayerInfo is false, so a second call in the same session skips them. It then
    /// registers with GallavelManager, waits for market data when the store reports it is ready,
    /// and fetches event times. For each of five event lists it either loads the stored copy or
    /// asks the server, and it finishes with achievements and the notice.
    /// </summary>
    private IEnumerator GetPlayerInfo()
    {
        CheckPatchData();

        if (m_bGetPlayerInfo == false)
        {
            m_pNetworkManager.SendWork(m_pPacketParser.SendGetToken());

            while (m_pNetworkManager.m_bOK == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            m_pNetworkManager.SendWork(m_pPacketParser.SendLogin());
            Debug.Log(".....................로그인......");
            while (m_pNetworkManager.m_bOK == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            m_pNetworkManager.SendWork(m_pPacketParser.Send_GetMyInfo_All());
            while (m_pNetworkManager.m_bOK == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            m_pNetworkManager.SendWork(m_pPacketParser.Send_GetRepresentZM());
            while (m_pNetworkManager.m_bOK == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            m_bGetFriendInfo = true;

            m_bGetPlayerInfo = true;
        }

        // GallavelManager receives the UID and name on every call, even when the login requests
        // were skipped.
        GallavelManager.OnLogin(InfoMyChar.Info_UID, InfoMyChar.Info_Name);

        bool bCheck = true;

        // bCheck is fixed to true, so the market step always runs.
        if (bCheck )
        {
            //마켓정보 받음
            if (m_pAppManager.SetReadyForMarket())
            {
                // The wait flag is raised before polling, and the loop ends only when InAppManager
                // clears m_bWaittingMessage.
                m_pAppManager.m_bWaittingMessage = true;
                while (m_pAppManager.m_bWaittingMessage)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
            }
        }

        m_pNetworkManager.SendWork(m_pPacketParser.Send_GetAllEventTime());
        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        bool bSuccess;
        // Each Compare call picks the source: true loads the stored list through Info's manager,
        // false requests it from the server. Example: if CompareLastColonyGetTime returns false
        // for the special colony time, Send_GetEventDungeonList is sent instead of calling
        // LoadSpecialColonyListData.
        bSuccess = Info_Colony_Manager.CompareLastColonyGetTime(Info_Colony_Manager.m_lSpecialColonyAvailableLastInput);

        if (!bSuccess)
        {
            m_pNetworkManager.SendWork(m_pPacketParser.Send_GetEventDungeonList());
            while (m_pNetworkManager.m_bOK == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }
        else
        {
            Info.GetColonyManager().LoadSpecialColonyListData();
        }

        bSuccess = Info_Colony_Manager.CompareLastEventGetTime(Info_Colony_Manager.m_lSpecialColonyEventLastInput);

        if (!bSuccess)
        {
            m_pNetworkManager.SendWork(m_pPacketParser.Send_GetDungeonEventList());
            while (m_pNetworkManager.m_bOK == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }
        else
        {
            Info.GetColonyManager().LoadSpecialColonyEventListData();
        }

        bSuccess = Info_Event_Manager.CompareLastSkillUpEventGetTime(Info_Event_Manager.m_lSkillUpEventLastInput);

        if (!bSuccess)
        {
            m_pNetworkManager.SendWork(m_pPacketParser.Send_GetSkillUpEventList());
            while (m_pNetworkManager.m_bOK == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }
        else
        {
            Info.GetEventManager().LoadSkillUpEventListData();
        }

        bSuccess = Info_Event_Manager.CompareLastGachaEventGetTime(Info_Event_Manager.m_lGachaEventListLastInput);

        if (!bSuccess)
        {
            m_pNetworkManager.SendWork(m_pPacketParser.Send_GetGachaEventList());
            while (m_pNetworkManager.m_bOK == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }
        else
        {
            Info.GetEventManager().LoadGachaEventListData();
        }

        bSuccess = Info_Event_Manager.CompareLastGemStoneEventGetTime(Info_Event_Manager.m_lGemStoneEventLastInput);

        if (!bSuccess)
        {
            m_pNetworkManager.SendWork(m_pPacketParser.Send_GetGemStoneEventList());
            while (m_pNetworkManager.m_bOK == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }
        else
        {
            Info.GetEventManager().LoadGemStoneEventListData();
        }

        // Achievements and the notice are always requested, however the event lists were filled.
        m_pNetworkManager.SendWork(m_pPacketParser.Send_GetAchievementList());
        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pNetworkManager.SendWork(m_pPacketParser.Send_GetNotice());
        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }

    /// <summary>
    /// Tests only slot 0, which becomes non-null after ResetDungeonData or after any of the dungeon
    /// start, restart or load coroutines.
    /// </summary>
    public bool CheckInitialize()
    { 
        if( m_listDungeonMonster[0] == null )
            return false;
        else
            return true;
    }

    /// <summary>
    /// Plays the click sound even when the start is refused. The m_bCanGameStart lock keeps
    /// repeated clicks from sending a second request until a refusal or the Game scene releases it.
    /// </summary>
    public void OnBattleStartButtonClick( UI_LobbyManager pLobbyManager, bool bMoveGameStep = true )
    {
        m_pSoundManager.Play("Button_Click_Small");

        if (m_bCanGameStart == false)
        {
            return;
        }

        m_bCanGameStart = false;

        _TColony TColony;
        TColony = InfoMyChar.GetSelectDungeonInfo();

        // This only logs; a non-zero m_iIgnoreCore does not stop the start.
        if( TColony.m_iIgnoreCore == 0)
        {
            Debug.Log("OnBattleStartButtonClick!!!" + TColony.m_iIgnoreCore);
        }
        else
        {
            Debug.Log("Worng !!!!!!! OnBattleStartButtonClick!!!:::" + TColony.m_iIgnoreCore);
        }
        

        // Example: a colony index of 12345 gives an event ID of 12340 and a dungeon ID of 12.
        int iEventID = (TColony.m_iColonyIndex / 10 ) * 10;
        int iDungeonID = TColony.m_iColonyIndex / 1000;

        // Refuses when the colony has no energy cost entry or the cost is more than the current
        // energy; the || short-circuits, so the cost is read only when the key exists. For
        // example, 5 energy against a cost of 8 gives -3 and is refused, while a cost of 5 gives 0
        // and passes.
        if( InfoMyChar.Info_PlayGameEnergy.ContainsKey( TColony.m_iColonyIndex ) == false ||
            InfoMyChar.Info_iEnergy - InfoMyChar.Info_PlayGameEnergy[TColony.m_iColonyIndex] < 0 )
        {
            if ( pLobbyManager != null)
            {
                pLobbyManager.Recv_StartClick(false);
            }

            m_bCanGameStart = true;
            return;
        }

        Debug.Log(InfoMyChar.Info_PlayGameEnergy[TColony.m_iColonyIndex].ToString());

        StartCoroutine(_OnBattleStartButtonClick( pLobbyManager, bMoveGameStep ));
    }

    /// <summary>
    /// Waits until the loading screen is visible, then clears result data, resets the monster
    /// lists, works out the friend bonus and sends the play request.
    /// </summary>
    private IEnumerator _OnBattleStartButtonClick( UI_LobbyManager pLobbyManager, bool bMoveGameStep = true )
    {
        // 로딩화면 생성
        ShowLoading();
        while (m_pLoadingManager.IsVisible() == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        Lobby_Result.ClearData();

        _TColony TColony;
        TColony = InfoMyChar.GetSelectDungeonInfo();

        // The cleared state and last colony are recorded before the request, so they are set even
        // if the server refuses.
        InfoMyChar.Info_IsThisColonyCleared = InfoMyChar.IsCompleteColony(TColony.m_iColonyIndex);
        InfoMyChar.Info_LastEntranceColony = TColony.m_iColonyIndex;

        //List들 초기
        for (int i = 0; i < 10; i++ )
        {
            if (m_listDungeonMonster[i] == null)
            {
                m_listDungeonMonster[i] = new List<int>();
            }

            m_listDungeonMonster[i].Clear();
        }

        //친구 체크 (친구 있는지 체크 후 친구가 없으면 false)
        InfoMyChar.Info_UseFriend = IsMyFriend(InfoMyChar.Info_Friend_Data.m_lFriendIndex);

        //친구 체크 AddPoint 계산
        int iTemp_AddPoint = 5;
        // Friend bonus: 5 when the helper is not a friend, 10 for a friend, and 0 for a friend
        // already used today; for example, a friend whose m_TimeUsed is today yields 0.
        if (InfoMyChar.Info_Friend_Data.m_bIsFriend == true)
        {
            iTemp_AddPoint = 10;

            if (RUtil.IsToday(InfoMyChar.Info_Friend_Data.m_TimeUsed) == true)
            {
                iTemp_AddPoint = 0;
            }
        }
        InfoMyChar.Info_Friend_AddPointDungeon = iTemp_AddPoint;

        // GetSelectParty is sent plus one, so party 0 reaches the server as 1; the complete and
        // exit requests use the same offset.
        m_pNetworkManager.SendWork(m_pPacketParser.Send_PlayDungeon(InfoMyChar.GetSelectDungeonIndex(), InfoMyChar.GetSelectParty() +1, InfoMyChar.Info_Friend_Data.m_lFriendIndex));

        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // On refusal the lobby is told and the step is left unchanged.
        if (m_pPacketParser.m_bServerResult == false)
        {
            if (pLobbyManager != null)
            {
                pLobbyManager.Recv_StartClick(false);
            }
        }
        else
        {
            //게임 플레이 가능
            //친구 사용 카운트 (카운트 수자만 증가)
            InfoMyChar.UseFriend(InfoMyChar.Info_Friend_Data.m_lFriendIndex);

            // With bMoveGameStep false the friend use is still counted, but the step is left to
            // the caller.
            if (bMoveGameStep == true)
            {
                m_GameStep_Next = eGameStep.Game;
            }
        }   
    }

    /// <summary>
    /// Repeats the restart request until the server reports no error, then rebuilds the play
    /// settings from the stored playing party and found friend and requests the Game step. It
    /// checks m_iErrorMessage rather than m_bServerResult and performs no energy check.
    /// </summary>
    public IEnumerator _ReStartDungeon()
    {
        bool bServerOK = false;

        Lobby_Result.ClearData();
        //List들 초기
        for (int i = 0; i < 10; i++)
        {
            if (m_listDungeonMonster[i] == null)
            {
                m_listDungeonMonster[i] = new List<int>();
            }

            m_listDungeonMonster[i].Clear();
        }
        do
        {
            // 로딩화면 생성
            ShowLoading();
            while (m_pLoadingManager.IsVisible() == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            m_pNetworkManager.SendWork(m_pPacketParser.Send_RestartDungeon());
            while (m_pNetworkManager.m_bOK == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            //다시 시도하기 2016.02.16
            if (m_pPacketParser.m_iErrorMessage != 0)
            {
                // Setting the bar to 1.0 also releases the loading manager reference, so the next
                // pass through the loop creates a fresh loading screen.
                SetLoadingPer(1.0f);
                OpenDialog("Server connection error!", "Connection error.\n You can try again or quit app.", "Try again", "Quit");

                // Polls once per frame until the player answers the dialog.
                while (GetIsDialogOpen())
                {
                    yield return new WaitForEndOfFrame();
                }

                // Choosing Quit opens the store's exit dialog, but the loop still runs again
                // afterwards; only a reply without error ends it.
                if (GetDialogResult() == false)
                {
                    m_pAppManager.OpenExitDialog();
                }

                DestroyDialogBox();
            }
            else
            {
                bServerOK = true;
            }
        }
        while (bServerOK == false);

        _TColony TColony;
        TColony = InfoMyChar.GetSelectDungeonInfo();

        ///// 환경정보 재설정
        InfoMyChar.SetSelectParty(InfoMyChar.Info_PlayingDungeonParty);
        // The friend record is built again from Info_FindFriend rather than reused from the
        // previous run.
        InfoMyChar.Info_Friend_Data = new _TFriendList(InfoMyChar.Info_FindFriend);
        InfoMyChar.Info_IsThisColonyCleared = InfoMyChar.IsCompleteColony(TColony.m_iColonyIndex);
        InfoMyChar.Info_LastEntranceColony = TColony.m_iColonyIndex;
        InfoMyChar.Info_UseFriend = InfoMyChar.IsMyFriend(InfoMyChar.Info_Friend_Data.m_lFriendIndex);
        InfoMyChar.SetSelectParty(InfoMyChar.Info_PlayingDungeonParty);
        // Same bonus rule as the first start: 5, 10, or 0 for a friend already used today.
        int iTemp_AddPoint = 5;
        if (InfoMyChar.Info_Friend_Data.m_bIsFriend == true)
        {
            iTemp_AddPoint = 10;

            if (RUtil.IsToday(InfoMyChar.Info_Friend_Data.m_TimeUsed) == true)
            {
                iTemp_AddPoint = 0;
            }
        }
        InfoMyChar.Info_Friend_AddPointDungeon = iTemp_AddPoint;

        //친구 카운트
        InfoMyChar.UseFriend(InfoMyChar.Info_Friend_Data.m_lFriendIndex);

        m_GameStep_Next = eGameStep.Game;
    }

    /// <summary>
    /// Restores a saved game. It shows loading, starts the preload if needed, clears results and
    /// monster lists, marks the run as a load, and lets SaveManager fill the data; then it reads
    /// the ship and waits for the preload before requesting the Game step. bIsBackup goes straight
    /// to SaveManager.LoadData.
    /// </summary>
    public IEnumerator _GameLoad(bool bIsBackup)
    {
        //로딩화면 생성
        ShowLoading();
        // Unlike the other loading waits, this one allows the loading manager to be null.
        if (m_pLoadingManager)
        {
            while (m_pLoadingManager.IsVisible() == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }

        if (m_bAssetPreloaded == false)
        {
            StartCoroutine(_AssetPreload());
        }

        Lobby_Result.ClearData();

        //List들 초기
        for (int i = 0; i < 10; i++)
        {
            if (m_listDungeonMonster[i] == null)
            {
                m_listDungeonMonster[i] = new List<int>();
            }

            m_listDungeonMonster[i].Clear();
        }

        InfoMyChar.Info_IsGameLoad = true;

        // 데이터 로드
        m_bDataLoadingProcess = true;
        m_pSaveManager.LoadData(bIsBackup);
        while (m_bDataLoadingProcess == true)
        {
            yield return new WaitForEndOfFrame();
        }

        // Ship info is read only after the data-loading flag has been cleared.
        m_pSaveManager.GetShipInfo(out InfoMyChar.Info_Ship);

        //로딩 끝
        //충분히 로딩이 되었는지 체크한다.
        while (m_bAssetPreloaded == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
        }

        // The Game step is requested only after both the data load and the asset preload have
        // finished.
        m_GameStep_Next = eGameStep.Game;
        m_bGameLoaded = true;
    }

    /// <summary>
    /// Abort and Victory share one coroutine; Abort reports an exit and Victory a completion.
    /// </summary>
    public void Abort()
    {
        StartCoroutine(_OnGameCampainVictory(false));
    }

    public void Victory()
    {
        StartCoroutine(_OnGameCampainVictory(true));
    }

    /// <summary>
    /// Makes sure a session exists, reports the result to the server and returns to the lobby;
    /// calls that arrive while one is running are ignored because of m_bGameEndCheck.
    /// </summary>
    private IEnumerator _OnGameCampainVictory(bool bSuccess )
    {
        if (m_bGameEndCheck == false)
        {
            m_bGameEndCheck = true;

            // Always false here, so the login check below depends on m_bLogin alone.
            bool bMoveToPatch = false;

            if ( m_bLogin == false && bMoveToPatch == false )
            {
                // 로그인 요청
                StartCoroutine(_OnLogin( false )); //없이 진행
                // Login runs without a scene move, and this coroutine polls m_bLogin until the
                // login sets it.
                while (m_bLogin == false)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
                HideLoadingCicle(true);
            }
            // 던전 클리어
            if (bSuccess == true)
            {
                // The completion request carries the dungeon, party, friend, total turn count and
                // the hack flag.
                m_pNetworkManager.SendWork(m_pPacketParser.Send_CompelteDungeon(InfoMyChar.GetSelectDungeonIndex(), InfoMyChar.GetSelectParty() + 1, InfoMyChar.Info_Friend_Data.m_lFriendIndex, InfoMyChar.Info_iIngameTotalTurn, m_bIsUseHack));

                while (m_pNetworkManager.m_bOK == false)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }

                // A refused result opens the maintenance popup after one second and then waits
                // forever, so Lobby is never requested and m_bGameEndCheck stays true, which makes
                // later Victory or Abort calls do nothing.
                if (m_pPacketParser.m_bServerResult == false)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
                    m_pNetworkManager.OpenServer_Maintenance(StringManager.GetGameString(303), StringManager.GetGameString(304));

                    while (true)
                    {
                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    }
                }

                m_pNetworkManager.SendWork(m_pPacketParser.Send_GetFriendPoint());
                
                while (m_pNetworkManager.m_bOK == false)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }

                // Each result slot up to Info.GetMaxResult is marked in the robot book by the
                // robot's other index, and the book is saved once after the loop.
                for( int i = 0; i < Info.GetMaxResult(); ++i)
                {
                    m_pRobotBookManager.SetRobotHave(Info.GetRobotManager().GetRobot(Lobby_Result.m_iAddMonster[i]).m_iOtherIndex);
                }

                m_pRobotBookManager.SaveFile();
            }
            else
            {
                //던전 클리어 실패
                m_pNetworkManager.SendWork(m_pPacketParser.Send_ExitDungeon(InfoMyChar.GetSelectDungeonIndex(), InfoMyChar.GetSelectParty() + 1, InfoMyChar.Info_Friend_Data.m_lFriendIndex));

                while (m_pNetworkManager.m_bOK == false)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }

                if (m_pPacketParser.m_bServerResult == false)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
                    m_pNetworkManager.OpenServer_Maintenance(StringManager.GetGameString(303), StringManager.GetGameString(304));

                    while (true)
                    {
                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    }
                }
            }
            // Both outcomes end the same way: Lobby is requested without forcing a reload, the
            // guard is released, and the circle is stopped with bMustStop set.
            SetNextGame(eGameStep.Lobby);

            m_bGameEndCheck = false;

            HideLoadingCicle(true);
        }
    }

    /// <summary>
    /// Runs on both pause and resume; the mesh refresh happens in both cases, while screen settings
    /// are reapplied only on resume.
    /// </summary>
    private void OnApplicationPause(bool bPause)
    {
        // Fix for UI render Crash / Shader error
        SkinnedMeshRenderer[] skinnedMeshRenderers = FindObjectsOfType(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer[];
        foreach (SkinnedMeshRenderer skinnedMeshRenderer in skinnedMeshRenderers)
        {
            // Each array is read from the shared mesh and assigned back to it unchanged.
            skinnedMeshRenderer.sharedMesh.vertices = skinnedMeshRenderer.sharedMesh.vertices;
            skinnedMeshRenderer.sharedMesh.colors = skinnedMeshRenderer.sharedMesh.colors;
            skinnedMeshRenderer.sharedMesh.colors32 = skinnedMeshRenderer.sharedMesh.colors32;
            skinnedMeshRenderer.sharedMesh.uv = skinnedMeshRenderer.sharedMesh.uv;
        }

        //백그라운드에 있다가 다시 돌아올 때
        if( bPause == false )
        {
            // Tall screens, with height over 1.5 times the width, get width 720 and a height
            // scaled to keep the ratio, so 1080x2340 becomes 720x1560. Other screens get height
            // 1080 and a scaled width, so 1536x2048 becomes 810x1080. The int cast drops any
            // fraction, and the last argument passes fullscreen as false.
            float iTemp = (float)Screen.height / (float)Screen.width;

            if (iTemp > 1.5)
            {
                iTemp = iTemp * 720.0f;
                Screen.SetResolution(720, (int)iTemp, false);
            }
            else
            {
                iTemp = (float)Screen.width / (float)Screen.height * 1080.0f;
                Screen.SetResolution((int)iTemp, 1080, false);
            }
           


            // Portrait orientation and the screen lock are set again on every resume.
            Screen.orientation = ScreenOrientation.Portrait;
            RUtil.SetLockScreen(true);
        }
    }
    /// <summary>
    /// Restores fonts, saves the step using the same rule as ChangeScene (Lobby during the tutorial
    /// dungeon, otherwise any step but WarmUp), unloads all bundles and writes a log line.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (m_pLocalizeManager != null)
        {
            m_pLocalizeManager.RevertFonts();
            m_pLocalizeManager.DestroyBeforeItems();
        }

        if (InfoMyChar.m_bIsTutorialDungeon)
        {
            m_pSaveManager.SaveCurrentStep(eGameStep.Lobby);
            Debug.Log("GameEnd");
        }
        else if ( m_GameStep_Current != eGameStep.WarmUp)
        {
            m_pSaveManager.SaveCurrentStep(m_GameStep_Current);
            Debug.Log("GameEnd");
        }

        if (m_pABManager != null)
        {
            m_pABManager.UnloadAll();
        }

        // AddLog records this only in test or development builds.
        AddLog("Application Quit");
    }

    /// <summary>
    /// In the lobby the failure is reported with the item string 000000; in every step
    /// m_bGemStoneBuy is cleared, which releases _Ingame_GemBuy.
    /// </summary>
    public void StartBuyFail()
    {
        if (m_GameStep_Current == eGameStep.Lobby)
        {
            UI_LobbyManager.EndBuyCheck("000000");
        }

        m_bGemStoneBuy = false;
    }

    public void StartBuyCheck( string strItem, string strPurchaseData, string strDataSignature )
    {
        StartCoroutine(_BuyCheck(strItem, strPurchaseData, strDataSignature));
    }

    /// <summary>
    /// Sends the item with its purchase data and signature, waits for the reply, and hands the item
    /// back to the lobby only if the lobby is the current step; the server result is logged but not
    /// passed on here.
    /// </summary>
    private IEnumerator _BuyCheck( string strItem, string strPurchaseData, string strDataSignature )
    {
        Debug.Log(" **********구매처리************\n" + strItem + "\n" + strPurchaseData + "\n" + strDataSignature);
        m_pNetworkManager.SendWork(m_pPacketParser.Send_GemBuy(strItem, strPurchaseData, strDataSignature));

        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        Debug.Log(" -------------- End Gem Buy  Result:" + m_pPacketParser.m_bServerResult + "///// m_GameStep_Current - " + m_GameStep_Current);

        if (m_GameStep_Current == eGameStep.Lobby)
        {
            UI_LobbyManager.EndBuyCheck(strItem);
        }

        m_bGemStoneBuy = false;
    }


    public void OperatorBuy(int iIndex, Operator_Popup_Confirm pMessageClass)
    {
        StartCoroutine(_OperatorBuy(iIndex, pMessageClass));
    }

    /// <summary>
    /// The server result is passed to the confirm popup unchanged, whether true or false.
    /// </summary>
    private IEnumerator _OperatorBuy(int iIndex, Operator_Popup_Confirm pMessageClass)
    {
        m_pNetworkManager.SendWork(m_pPacketParser.Send_BuyPilot(iIndex));

        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        //버튼 체크 해제 + 재생성 == 대표 파일럿 설정되므로 굳이 하지 않아도됨...
        pMessageClass.BuyCompleted(m_pPacketParser.m_bServerResult);
    }

    /// <summary>
    /// The pilot index comes from InfoMyChar.GetSelectCaptine at call time, not from the caller.
    /// </summary>
    public void SetOperator(Operator_Select pMessageClass)
    {
        StartCoroutine(_SetOperator(InfoMyChar.GetSelectCaptine(), pMessageClass));
    }

    private IEnumerator _SetOperator(int iIndex, Operator_Select pMessageClass)
    { 
        m_pNetworkManager.SendWork(m_pPacketParser.Send_SetPilot(iIndex));

        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        pMessageClass.HideScene(m_pPacketParser.m_bServerResult);
    }

    /// <summary>
    /// m_bBattleShipSetting is cleared before the request starts and set again only after the reply
    /// is handed to pMessageClass, which may be null.
    /// </summary>
    public void SetBattleShip(int iIndex , Lobby_List pMessageClass)
    {
        m_bBattleShipSetting = false;
        StartCoroutine(_SetBattleShip(iIndex, pMessageClass));
    }

    private IEnumerator _SetBattleShip(int iIndex, Lobby_List pMessageClass)
    {
        m_pNetworkManager.SendWork(m_pPacketParser.Send_SetBattleShip(iIndex));

        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        if (pMessageClass != null)
        {
            pMessageClass.RecvSelectBattleShip(iIndex, m_pPacketParser.m_bServerResult);
        }
        m_bBattleShipSetting = true;
    }

    public void Ingame_Continue( Ingame_PopupManager pMessageClass)
    {
        StartCoroutine(_Ingame_Continue( pMessageClass ));
    }

    /// <summary>
    /// Logs in first if needed, sends the continue request, then waits one more second before
    /// passing the server result to the popup.
    /// </summary>
    private IEnumerator _Ingame_Continue(Ingame_PopupManager pMessageClass)
    {
        if (m_bLogin == false)
        {
            // 로그인 요청
            StartCoroutine(_OnLogin( false )); //없이 진행
            while (m_bLogin == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }

        m_pNetworkManager.SendWork(m_pPacketParser.Send_GameContinue());
        while (m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
        pMessageClass.Recv_Continue(m_pPacketParser.m_bServerResult);
    }

    /// <summary>
    /// Clears the session so the next GetPlayerInfo logs in again; outside the Game step it
    /// requests WarmUp, which does nothing when WarmUp is already current because SetNextGame does
    /// not force a reload.
    /// </summary>
    public void PacketTimeOver()
    {
        m_bLogin = false;
        m_bGetPlayerInfo = false;

        if (m_GameStep_Current != eGameStep.Game)
        {
            SetNextGame(eGameStep.WarmUp);
        }
    }

    //과거 저장본 데이터 처리
    public void CheckPatchData()
    {
        // Called at the start of every GetPlayerInfo; the managers are run in this fixed order,
        // with StringManager last.
        Info.GetRobotManager().CheckPatchData();
        Info.GetSkillManager().CheckPatchData();
        Info.GetTitleManager().CheckPatchData();
        Info.GetColonyManager().CheckPatchData();
        Info.GetInGameManager().CheckPatchData();
        m_pBattleMenuManager.CheckPatchData();
        StringManager.CheckPatchData();
    }


    /// <summary>
    /// Loads sounds, voice assets and ten asset bundles one after another, each waiting on the
    /// bundle manager's single m_bLoading flag before the next ReadAsset call. It then marks the
    /// preload as done and clears the cache-deleted flag; with m_bCanAssetLoad false it does
    /// nothing.
    /// </summary>
    private IEnumerator _AssetPreload()
    {
        if (m_bCanAssetLoad)
        {
            ShowLoadingCicle(0.0f, 0.0f, 0.0f);
            
            // Audio clips must finish loading before the voice preload starts.
            yield return StartCoroutine(m_pSoundManager._LoadAudioClip());
            
            m_pVoiceManager.Initialize();
            m_pVoiceManager.AssetPreload();

            while (m_pVoiceManager.m_bAssetPreloaded == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            //ingame_robot_1
            Instance.m_pABManager.ReadAsset("ingame_robot_1");
            while (Instance.m_pABManager.m_bLoading == true)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            //ingame_background
            Instance.m_pABManager.ReadAsset("ingame_background");
            while (Instance.m_pABManager.m_bLoading == true)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            //public_roboticon
            Instance.m_pABManager.ReadAsset("public_roboticon");
            while (Instance.m_pABManager.m_bLoading == true)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            //ingame_images
            Instance.m_pABManager.ReadAsset("ingame_images");
            while (Instance.m_pABManager.m_bLoading == true)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            //lobby_background
            Instance.m_pABManager.ReadAsset("lobby_background");
            while (Instance.m_pABManager.m_bLoading == true)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            //lobby_image
            Instance.m_pABManager.ReadAsset("lobby_image");
            while (Instance.m_pABManager.m_bLoading == true)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            //lobby_missionboss
            Instance.m_pABManager.ReadAsset("lobby_missionboss");
            while (Instance.m_pABManager.m_bLoading == true)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            //lobby_battleship
            Instance.m_pABManager.ReadAsset("lobby_battleship");
            while (Instance.m_pABManager.m_bLoading == true)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            //lobby_operator
            Instance.m_pABManager.ReadAsset("lobby_operator");
            while (Instance.m_pABManager.m_bLoading == true)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            //lobby_gacha
            Instance.m_pABManager.ReadAsset("lobby_gacha");
            while (Instance.m_pABManager.m_bLoading == true)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            HideLoadingCicle( );

            // Set only after every bundle has finished, so the waiters in _OnLogin and _GameLoad
            // resume with all bundles loaded.
            m_bAssetPreloaded = true;

            // Once this flag is cleared, later loading-circle text uses string 9501 instead of
            // 9500.
            AssetBundleManager.m_bIsCacheDeleted = false;
        }
    }



    /// <summary>
    /// Creates the loading screen under this object when none is held, then shows it; after
    /// SetLoadingPer reaches 1.0, the next call creates a new one.
    /// </summary>
    public void ShowLoading()
    {
        if (m_pLoadingManager == null)
        {
            GameObject objPrefeb = Resources.Load("Prefeb/Public/LoadingPrefeb") as GameObject;
            GameObject objBox = Instantiate(objPrefeb) as GameObject;

            objBox.transform.parent = transform;
            objBox.transform.localPosition = Vector3.zero;
            objBox.transform.localScale = Vector3.one;

            m_pLoadingManager = objBox.GetComponent<LoadingManager>();
            objPrefeb = null;
        }
        if (m_pLoadingManager != null)
        {
            m_pLoadingManager.Show(true);
        }
    }

    /// <summary>
    /// Values below 1 only update the bar, while 1 or more also release the reference. For example,
    /// 0.5 keeps it and 1.0 drops it, so later calls do nothing until ShowLoading runs again.
    /// </summary>
    public void SetLoadingPer(float fPer)
    {
        if (m_pLoadingManager != null)
        {
            m_pLoadingManager.SetLoadingPer(fPer);

            if (fPer >= 1.0f)
            {
                m_pLoadingManager = null;
            }
        }
    }

    /// <summary>
    /// Stops the loading circle with bMustStop before the maintenance popup opens, passing the
    /// times and type through unchanged.
    /// </summary>
    public void CreatePopup_ServerCheck(DateTime tStartTime, DateTime tEndTime, int iType)
    {
        HideLoadingCicle(true);
        m_pNetworkManager.OpenServer_Maintenance(tStartTime, tEndTime, iType);
    }

    /// <summary>
    /// Stores the number with DevelopInfo's store string in front of it.
    /// </summary>
    public void GetTelephoneNumber( string strPhoneNumber )
    {
        InfoMyChar.Info_PhoneNumber = DevelopInfo.GetStoreString() + strPhoneNumber;

        Debug.Log("PhoneNumber = " + InfoMyChar.Info_PhoneNumber);
    }

    // GemStone Buy
    public IEnumerator _Ingame_GemBuy(string strGemType)
    {
        // Logs in first if needed; the purchase flag is then raised and is cleared only by
        // StartBuyFail or _BuyCheck, so a caller yielding on this coroutine resumes when the
        // purchase flow ends.
        if (m_bLogin == false)
        {
            // 로그인 요청
            StartCoroutine(_OnLogin(false)); //없이 진행
            while (m_bLogin == false)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }

        m_bGemStoneBuy = true;
        m_pAppManager.SendGemStoneBuy(strGemType);
        while (m_bGemStoneBuy == true)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }

    public bool GetIsExitDialogOpen()
    {
        return m_bIsExitDialogOpen;
    }

    /// <summary>
    /// Opens only during WarmUp or None; in the lobby or in game the call is logged and ignored.
    /// </summary>
    public void OpenExitDialog()
    {
        Debug.Log("OpenExitDialog()");
        if (GetCurrentStep() == eGameStep.WarmUp || GetCurrentStep() == eGameStep.None)
        {
            if (m_pAppManager.OpenExitDialog())
            { 
                m_bIsExitDialogOpen = true;
            }
        }
    }

    public void CloseExitDialog(string strDummy)
    {
        Debug.Log("CloseExitDialog()");
        // Clears the flag whatever string is passed.
        m_bIsExitDialogOpen = false;       
    } 

    /// <summary>
    /// Reuses a single Popup_Dialog; a new one is instantiated from the prefab only on first use or
    /// after DestroyDialogBox has cleared the reference.
    /// </summary>
    public void OpenDialog( string strTitle, string strContext, string strOK, string strCancel = "")
    {
        if (m_pPopup_Dialog == null)
        {
            GameObject objBox = Instantiate(m_objDialogBox) as GameObject;

            objBox.transform.parent = transform;
            objBox.transform.localPosition = Vector3.zero;
            objBox.transform.localScale = Vector3.one;

            m_pPopup_Dialog = objBox.GetComponent<Popup_Dialog>();
        }

        m_pPopup_Dialog.OpenBox(strTitle, strContext, strOK, strCancel );
    }

    /// <summary>
    /// With no dialog this reports closed, so a wait loop on it ends at once.
    /// </summary>
    public bool GetIsDialogOpen()
    {
        if (m_pPopup_Dialog == null)
        {
            return false;
        }

        return m_pPopup_Dialog.GetIsOpen();
    }

    public void CloseDialog()
    {
        if (m_pPopup_Dialog != null)
        {
            m_pPopup_Dialog.CloseBox();
        }
    }

    /// <summary>
    /// With no dialog the result is false, the same as a negative answer.
    /// </summary>
    public bool GetDialogResult()
    {
        if (m_pPopup_Dialog == null)
        {
            return false;
        }

        return m_pPopup_Dialog.GetResult();
    }

    /// <summary>
    /// Destroys the box and clears the reference so the next OpenDialog builds a new one;
    /// CloseDialog only closes the box and keeps it for reuse.
    /// </summary>
    public void DestroyDialogBox()
    {
        if (m_pPopup_Dialog != null)
        {
            m_pPopup_Dialog.DestroyBox();
            m_pPopup_Dialog = null;
        }
    }

    public void CopyPassCodeToClipboard(string strClipData)
    {
        m_pAppManager.CopyToClipBoard(strClipData);
    }
    /// <summary>
    /// 임시 로그 관련 처리
    /// </summary>
    /// <param name="strLog"></param>
    public void AddLog( string strLog)
    {
        // Builds with neither the test flag nor the dev flag set return here without creating a
        // LogManager.
        if( !DevelopInfo.m_bTestVersion && !DevelopInfo.m_bDevVersion )
        {
            return;
        }

        // LogManager is added to this object on first use and reused afterwards.
        if (m_pLogManager == null)
        {
            m_pLogManager = gameObject.AddComponent<LogManager>();
        }

        m_pLogManager.AddLog(strLog);
    }
}

using System;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region UI_WarmProject Class
/// <summary>
/// UI_WarmProject Class
/// </summary>
public class UI_WarmProject : UISceneBase
{
    public bool m_bResetData = false;
    public bool m_bEndTutorial = false;
    UIPanel m_pPanelIDPopup;

    UIPanel m_pPanelTitle = null;
    UIPanel m_pPanelTitleBackGround = null;

    UISprite m_pRoboTitleSprite = null;
    UISprite m_pRoboTitleSprite_Kakao = null;
    UISprite m_pBackGroundSprite = null;

    UISprite m_pLightSprite1 = null;
    UISprite m_pLightSprite2 = null;
    UISprite m_pBackGroundSprite2 = null;

    UISprite m_pSpriteAnimate_Title;
    UISprite m_pSpriteAnimate_Background;

    UISprite m_pAllPlay;
    UISprite m_pPublisher;

    Transform m_TargetContext = null;
    Transform m_pButton;

    UISprite m_pButtonBackGround;
    bool bStart = false;
    DownLoadUpdate m_pDownLoadUpdate = null;

    //AgreeMent
    AgreeMent m_pAgreement;

    JoinMenu m_pJoinMenu = null;

    Register m_pRegister = null;

    Logo_Warnning m_pLogo_Warnning = null;

    Show_CI m_pShow_CI = null;
    BannerClick m_pBannerClick = null;

    public bool bStartLight = false;

    KakaoLogin_Button m_pKakaoLogin_Button = null;

    AskLangaugeChange m_pAskLangauge = null;
    SelectLangauge m_pSelectLangauge = null;

    Lobby_Option m_pOption = null;
    SelectServer m_pSelectServer = null;
    bool m_bShowMessageBox = false;
    bool m_bContinueGame = false;

    Transform m_pContinueMessageBox;

    bool m_bIngameLoad = true;

    bool bRoboLoading = true;
    #region Public
    public UI_WarmProject() { }
    #endregion

    #region OnStart
    /// <summary>
    /// 시작할때
    /// </summary>
    public override void OnStart()
    {
        Caching.maximumAvailableDiskSpace = DevelopInfo.m_lCacheSize;

        bool isDeleteCache = false;
        if (PlayerPrefs.HasKey("Cache_Ver") == false)
        {
            isDeleteCache = true;
        }
        else if (PlayerPrefs.GetInt("Cache_Ver") != DevelopInfo.m_iCacheVer)
        {
            isDeleteCache = true;
        }
        if (isDeleteCache == true)
        {
            Caching.CleanCache();
            PlayerPrefs.SetInt("Cache_Ver", DevelopInfo.m_iCacheVer);
        }

        GameManager.Instance.PlayBGM(BGMManager.eBGMList.eBGM_None);

        GameManager.Instance.AddLog("Application Start");
        if (DevelopInfo.m_bTestVersion)
            Debug.Log("Test Server");

        if (m_bResetData)
        {
            string strVer = PlayerPrefs.GetString("CLIENT_VER");
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("CLIENT_VER", strVer);
            Caching.CleanCache();
            Debug.LogError("Reset Game... Plz StartAgain");
            return;
        }

        GameManager.Instance.m_pAppManager.ShowDirectTap(false);

        if (m_bEndTutorial == true)
            PlayerPrefs.SetInt("Tutorial", 1);

        m_TargetContext = transform.Find("UIMain/Camera/Anchor").transform;

        StartCoroutine(LogoShow(!GameManager.Instance.m_bLogoShow));

        if (!GameManager.Instance.m_bLogoShow)
        {
            GameManager.Instance.m_bLogoShow = true;
        }
    }
    #endregion

    #region Message
    public void CreateErrorUpdateFail()
    {
    }
    /// <summary>
    /// 안사용함
    /// </summary>
    /// <param name="fPer"></param>
    public void SetVersionCheckPer(float fPer)
    {

    }
    #endregion
    #region LogoShow
    /// <summary>
    /// 로고 보여줌
    /// </summary>
    /// <param name="bLogoShow"></param>
    /// <returns></returns>
    IEnumerator LogoShow(bool bLogoShow)
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.02f));

        Debug.Log("Start!!! - " + Screen.width + "  " + Screen.height);
        if (bLogoShow)
        {
            float fRate = (float)Screen.height / (float)Screen.width;
            if (fRate > 1.5f)
            {
                fRate *= 720;
                Debug.Log(" 720 *  " + fRate);
                Screen.SetResolution(720, (int)fRate, false);
            }
            else
            {
                fRate = (float)Screen.width / (float)Screen.height * 1080;
                Debug.Log(fRate + " * 1080  ");
                Screen.SetResolution((int)fRate, 1080, false);
            }
            Screen.orientation = ScreenOrientation.Portrait;

            yield return new WaitForSeconds(1.0f);
        }

        RUtil.SetLockScreen(true);

        Debug.Log("End!!!!");


        if (bLogoShow)
        {
            bool isHasLanguage = PlayerPrefs.HasKey("Langauge");

            bool isToShowSelect = !RUtil.IsCheckChangeLanguage();

            if (DevelopInfo.m_bKakao)
            {
                PlayerPrefs.SetInt("Langauge", 99);
                isHasLanguage = true;
                isToShowSelect = false;
            }

            //AskLanguageChange
            if (isHasLanguage)
            {
                StringManager.m_iLocal = PlayerPrefs.GetInt("Langauge");

                //언어 변경을 물어보는 지 확인한다. 한번 유저가 변경한 국가는 다시 물어보지 않는다.
                if(isToShowSelect)
                {
                    RUtil.LanguageInitialize();
                    ShowAskLangaugeChange();
                    while (m_pAskLangauge.IsShow())
                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    isToShowSelect = m_pAskLangauge.GetResult();

                    GameObject.Destroy(m_pAskLangauge.gameObject);
                    m_pAskLangauge = null;
                }
            }

            if (isToShowSelect)
            {
                ShowLangaugeSelect();
                while (m_pSelectLangauge.IsShow())
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            else
            {
                RUtil.SetLanguageSave(-1);
            }


            yield return StartCoroutine(RUtil._WaitForSecound(0.3f));

            GameManager.Instance.m_pLocalizeManager.RunLocalize();
            while (!GameManager.Instance.m_pLocalizeManager.GetIsDone())
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
        GameObject pObj = Instantiate(Resources.Load("Prefeb/0Logo/Prefeb_Logo")) as GameObject;
        pObj.transform.parent = m_TargetContext.transform;
        pObj.transform.localPosition = Vector3.zero;
        pObj.transform.localScale = Vector3.one;
        m_pShow_CI = pObj.GetComponent<Show_CI>();

        m_pShow_CI.Play_Logo();

        Transform pTemp = m_TargetContext.transform.Find("_Temp");
        m_pPanelIDPopup = pTemp.GetComponent<UIPanel>();

        while (!m_pShow_CI.m_bIsDone)
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        GameManager.Instance.m_pAppManager.GetPhoneNumber();

        if (bLogoShow)
        {
            bool bLoadUserState = RUtil.LoadUserNumber();
            if (bLoadUserState == false)
            {
                InfoMyChar.Info_UID = string.Empty;
            }

            yield return StartCoroutine(RUtil._WaitForSecound(0.25f));
            bool bGameLoad = false;
            if (!bGameLoad)
            {
                StartCoroutine(LoadingRoboImage());
                Info.InitGame();
                while (bRoboLoading)
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            

            yield return StartCoroutine(RUtil._WaitForSecound(0.3f));

            GameObject pObj3 = Instantiate(Resources.Load("Prefeb/0Logo/Prefeb_Warnning")) as GameObject;
            pObj3.transform.parent = m_TargetContext.transform;
            pObj3.transform.localPosition = Vector3.zero;
            pObj3.transform.localScale = Vector3.one;

            m_pLogo_Warnning = pObj3.GetComponent<Logo_Warnning>();
            m_pLogo_Warnning.Show();

            while (m_pLogo_Warnning.IsShow())
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

            if (!bGameLoad)
            {

                if (RUtil.GetUserAgreement() != 2)
                {
                    StartCoroutine(ShowAgreement());
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
                else
                {
                    StartCoroutine(RoboAnimation());
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
            }
        }
        else
		{
            GameManager.Instance.m_pLocalizeManager.RunLocalize();

            while (!GameManager.Instance.m_pLocalizeManager.GetIsDone())
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

            StartCoroutine(LoadingRoboImage());

            //wait
            yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

            while (bRoboLoading)
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

            m_pRoboTitleSprite.alpha = 0.0f;
            m_pRoboTitleSprite_Kakao.alpha = 0.0f;

            m_pPanelTitle.alpha = 0.0f;
            m_pPanelTitleBackGround.alpha = 0.0f;

            while (m_pPanelTitle.alpha < 1.0f)
            {
                m_pPanelTitle.alpha += 0.02f;
                m_pPanelTitleBackGround.alpha += 0.02f;
                yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
            }
            yield return StartCoroutine(RUtil._WaitForSecound(1.2f));

            if (RUtil.GetUserAgreement() != 2)
            {
                StartCoroutine(ShowAgreement());
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            else
            {
                StartCoroutine(RoboAnimation());
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }
        Debug.Log("After!!! - " + Screen.width + "  " + Screen.height);

    }
    #endregion
    #region LoadingRoboImage
    /// <summary>
    /// 타이틀 화면을 로드함
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadingRoboImage()
    {
        StartCoroutine(KeyUpdate());
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        GameObject pObj2 = Instantiate(Resources.Load("Prefeb/0Logo/Prefeb_Title")) as GameObject;
        pObj2.transform.parent = m_TargetContext.transform;
        pObj2.transform.localPosition = Vector3.zero;
        pObj2.transform.localScale = Vector3.one;
        m_pRoboTitleSprite = pObj2.transform.Find("Panel_Main/Title/Title_Text").GetComponent<UISprite>();
        m_pRoboTitleSprite_Kakao = pObj2.transform.Find("Panel_Main/Title/Title_Text_kakao").GetComponent<UISprite>();
        m_pBackGroundSprite = pObj2.transform.Find("Panel_BackGround/Title_BackGround").GetComponent<UISprite>();

        m_pLightSprite1 = pObj2.transform.Find("Panel_BackGround/Title_Robot_Light").GetComponent<UISprite>();
        m_pLightSprite2 = pObj2.transform.Find("Panel_BackGround/Title_Robot_Light2").GetComponent<UISprite>();
        m_pBackGroundSprite2 = pObj2.transform.Find("Panel_BackGround/Title_BackGround2").GetComponent<UISprite>();
        m_pAllPlay = pObj2.transform.Find("Panel_BackGround/Title_AllPlay").GetComponent<UISprite>();
        //새로 반영됨
        m_pPublisher = pObj2.transform.Find("Panel_Main/Title_Publisher").GetComponent<UISprite>();


        m_pPanelTitle = pObj2.transform.Find("Panel_Main").GetComponent<UIPanel>();
        m_pPanelTitleBackGround = pObj2.transform.Find("Panel_BackGround").GetComponent<UIPanel>();

        m_pButton = pObj2.transform.Find("Panel_Main/Button");
        m_pButtonBackGround = m_pButton.transform.Find("Button_BackGround").GetComponent<UISprite>();
        m_pBannerClick = pObj2.transform.Find("Panel_Main/Banner").GetComponent<BannerClick>();

        //New Title 
        if (DevelopInfo.m_bKakao)
        {
            m_pRoboTitleSprite.transform.gameObject.SetActive(false);
            m_pSpriteAnimate_Title = m_pRoboTitleSprite_Kakao;
            m_pSpriteAnimate_Background = m_pBackGroundSprite;

        }
        else
        {
            m_pRoboTitleSprite_Kakao.transform.gameObject.SetActive(false);
            m_pSpriteAnimate_Title = m_pRoboTitleSprite;
            m_pSpriteAnimate_Background = m_pBackGroundSprite;
        }
        bRoboLoading = false;
    }
    #endregion
    #region PopDownloadWindow
    /// <summary>
    /// 다운로드 윈도우 띄우기
    /// </summary>
    /// <returns></returns>
    IEnumerator PopDownloadWindow()
    {
        GameObject pObj = Instantiate(Resources.Load("Prefeb/0Logo/Prefeb_Download")) as GameObject;
        pObj.transform.parent = m_TargetContext.transform;
        pObj.transform.localPosition = new Vector3(0, -40, -20);
        pObj.transform.localScale = Vector3.one;
        m_pDownLoadUpdate = pObj.GetComponent<DownLoadUpdate>();

        m_pDownLoadUpdate.UpdateProcess(GameManager.Instance.m_pABManager);
        yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

        while (!m_pDownLoadUpdate.m_bIsUpdateDone)
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        pObj.SetActive(false);
    }
    #endregion
    #region LoginServer
    IEnumerator LoginServer()
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        bStart = true;
    }
    #endregion
    #region ShowAgreement
    /// <summary>
    /// 약관
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowAgreement()
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        GameObject pObj1 = Instantiate(Resources.Load("Prefeb/0Logo/Prefeb_Agreement")) as GameObject;
        pObj1.transform.parent = m_TargetContext.transform;
        pObj1.transform.localPosition = Vector3.zero;
        pObj1.transform.localScale = Vector3.one;
        m_pAgreement = pObj1.transform.Find("Agreement_Body/Agreement_Base").GetComponent<AgreeMent>();

        yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

        while (!m_pAgreement.m_bIsReadAll)
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        pObj1.SetActive(false);

        StartCoroutine(RoboAnimation());

    }
    #endregion
    #region ShowJoinMenu
    /// <summary>
    /// 가입 메뉴
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowJoinMenu()
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        GameObject pObj1 = Instantiate(Resources.Load("Prefeb/0Logo/Prefeb_JoinMenu")) as GameObject;
        pObj1.transform.parent = m_TargetContext.transform;
        pObj1.transform.localPosition = new Vector3(0.0f, 0.0f, -20.0f);
        pObj1.transform.localScale = Vector3.one;
        m_pJoinMenu = pObj1.transform.Find("Panel_JoinMenu").GetComponent<JoinMenu>();

        yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

        while (m_pJoinMenu.m_iJoinType == -1)
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        pObj1.SetActive(false);

        if (m_pJoinMenu.m_iJoinType == 0)
        {
            StartCoroutine(JoinByNormal());
        }
        else
        {
            StartCoroutine(JoinByGuest());
        }
        GameObject.Destroy(pObj1);

    }
    /// <summary>
    /// 계정만들기
    /// </summary>
    /// <returns></returns>
    IEnumerator JoinByNormal()
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        GameObject pObj1 = Instantiate(Resources.Load("Prefeb/0Logo/Prefeb_Join_Normal")) as GameObject;
        pObj1.transform.parent = m_TargetContext.transform;
        pObj1.transform.localPosition = new Vector3(0.0f, 0.0f, -20.0f);
        pObj1.transform.localScale = Vector3.one;
        m_pRegister = pObj1.GetComponent<Register>();

        yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

        while (!m_pRegister.m_bIsRegisterDone)
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        pObj1.SetActive(false);

        if (m_pRegister.m_bIsRegisterOK)
        {
            bStart = true;
            RUtil.SetUserJoin(true);
        }
        else
        {
            StartCoroutine(ShowJoinMenu());
        }
        GameObject.Destroy(pObj1);

        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
    }
    /// <summary>
    /// 게스트 로그인
    /// </summary>
    /// <returns></returns>
    IEnumerator JoinByGuest()
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        bStart = true;
        RUtil.SetUserJoin(true);
    }
    #endregion
    #region User ID Function
    void ShowUserID()
    {
        long lUID;
        long.TryParse(InfoMyChar.Info_UID, out lUID);
        if (lUID > 1000000)
        {
            Transform pTempTrans = m_TargetContext.transform.Find("_Temp/ID");
            pTempTrans.GetComponent<UILabel>().text = string.Format("ID : {0:0,0}", lUID);
        }
    }
    #endregion
    #region RoboAnimation
    /// <summary>
    /// 로봇 애니메이션이 시작한다.
    /// </summary>
    /// <returns></returns>
    IEnumerator RoboAnimation()
    {
        GameManager.Instance.PlayBGM(BGMManager.eBGMList.eBGM_Openning);
        m_pPanelIDPopup.alpha = 1.0f;

        if (!DevelopInfo.m_bKakao)
        {
            ShowUserID();
        }
            

        UILabel pLabel_Network = m_TargetContext.transform.Find("_Temp/Network").GetComponent<UILabel>();
        pLabel_Network.text = "Ver. " + DevelopInfo.Version;

        if (DevelopInfo.m_bPayedBuild)
        {
            pLabel_Network.text += "\nFRONTIER";

            Vector3 vTemp = pLabel_Network.transform.localPosition;
            vTemp.y = 500.0f;
            pLabel_Network.transform.localPosition = vTemp;
        }

        if (DevelopInfo.m_bTestVersion)
            pLabel_Network.text += "\nTest Server";
        if (DevelopInfo.m_bDevVersion)
            pLabel_Network.text += " / DEV";

        if (!DevelopInfo.m_bKakao)
        {
            if (StringManager.m_iLocal < 5)
            {
                m_pSpriteAnimate_Title.spriteName = string.Format("LZ_mainilogo_{0:00}", StringManager.m_iLocal);
            }
            else
            {
                m_pSpriteAnimate_Title.spriteName = string.Format("LZ_mainilogo_{0:00}", 1);
            }
        }
        m_pSpriteAnimate_Title.MakePixelPerfect();
        m_pSpriteAnimate_Title.transform.localScale = Vector3.one * 16.0f;


        yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

        m_pSpriteAnimate_Title.alpha = 0.0f;
        m_pPanelTitle.alpha = 1.0f;
        m_pPanelTitleBackGround.alpha = 1.0f;
        if(DevelopInfo.m_iStoreSelect == 1)
        {
            m_pAllPlay.gameObject.SetActive(true);
        }
        if (PlayerPrefs.GetInt("Langauge") == 2)
        {
            m_pPublisher.gameObject.SetActive(true);
        }

        float fTimeStart = Time.time;
        while (m_pSpriteAnimate_Title.alpha < 1.0f)
        {
            m_pSpriteAnimate_Title.transform.localScale = Vector3.one * ((5.0f - m_pSpriteAnimate_Title.alpha * 4.0f) * (5.0f - m_pSpriteAnimate_Title.alpha * 4.0f));
            m_pSpriteAnimate_Title.alpha = (Time.time - fTimeStart) * 1.5f;
            m_pSpriteAnimate_Title.alpha *= m_pSpriteAnimate_Title.alpha;
            yield return new WaitForEndOfFrame();
        }

        m_pSpriteAnimate_Title.transform.localScale = Vector3.one * 1.0f;

        yield return StartCoroutine(Robot_Light(0.0f));


        yield return StartCoroutine(_ServerSetting());

        // 고전 이벤트 관련 - 부스팅 바 표시 요구여부 확인
        if( InfoMyChar.Gallavel_ShowPopButton )
        {
            GallavelManager.CheckBoosting( InfoMyChar.Info_UID );
        }
      

        GameManager.Instance.HideLoadingCicle(true);
        if (!GameManager.Instance.m_pABManager.CheckVersion())
        {
            GameManager.Instance.m_pABManager.StartPatch();
            if (!GameManager.Instance.m_pABManager.IsVersionChecked())
            {
                StartCoroutine(PopDownloadWindow());
                while (m_pDownLoadUpdate == null || !m_pDownLoadUpdate.m_bIsUpdateDone)
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
        }

        StartCoroutine(LoginServer());


        while (!bStart)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        yield return StartCoroutine(RUtil._WaitForSecound(0.3f));

        if(DevelopInfo.m_bKakao)
        {
            GameManager.Instance.ShowLoadingCicle(0, 0, 0);

            GameManager.Instance.m_pKakao_Manager.KakaoTalk_Authorize();
            yield return StartCoroutine(GameManager.Instance.m_pKakao_Manager._WaitKakaoWorkDone());

            if (!GameManager.Instance.m_pKakao_Manager.m_bIsKakao_Loggedin)
            {
                GameManager.Instance.HideLoadingCicle(false);

        
                //Prefab_KakaoLogin
                GameObject pKakao_Login = Resources.Load("prefeb/0Logo/Prefab_KakaoLogin") as GameObject;
                GameObject pKakaobutton = Instantiate(pKakao_Login) as GameObject;
                pKakaobutton.transform.parent = m_TargetContext;
                pKakaobutton.transform.localPosition = Vector3.zero;
                pKakaobutton.transform.localScale = Vector3.one;
                m_pKakaoLogin_Button = pKakaobutton.GetComponent<KakaoLogin_Button>();

                //로그인시 까지 이벤트 마스크와 함께 기다려야 함
                while (true)
                {
                    m_pKakaoLogin_Button.Show();
                    while (m_pKakaoLogin_Button.GetIsShow())
                        yield return new WaitForEndOfFrame();

                    GameManager.Instance.m_pKakao_Manager.KakaoTalk_Login();
                    yield return StartCoroutine(GameManager.Instance.m_pKakao_Manager._WaitKakaoWorkDone());

                    if (GameManager.Instance.m_pKakao_Manager.m_bIsKakao_Loggedin)
                        break;
                }
            }

            GameManager.Instance.ShowLoadingCicle(0, 0, 0);

            while (true)
            {
                GameManager.Instance.m_pKakao_Manager.KakaoTalk_LocalUser();
                yield return StartCoroutine(GameManager.Instance.m_pKakao_Manager._WaitKakaoWorkDone());

                if (!string.IsNullOrEmpty(GameManager.Instance.m_pKakao_Manager.m_strKakao_HashedUserID))
                    break;
            }

            while (true)
            {
                if(PlayerPrefs.HasKey("UDID"))
                {
                    PlayerPrefs.DeleteKey("UDID");
                }
                if (PlayerPrefs.HasKey("Player_PrivateKey"))
                {
                    PlayerPrefs.DeleteKey("Player_PrivateKey");
                }
                if (PlayerPrefs.HasKey("PlayerUserID"))
                {
                    PlayerPrefs.DeleteKey("PlayerUserID");
                }
                InfoMyChar.Info_UID = string.Empty;

                GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.
                m_pPacketParser.Send_KakaoCheckUID(GameManager.Instance.m_pKakao_Manager.m_strKakao_HashedUserID));
				
                while (!GameManager.Instance.m_pNetworkManager.m_bOK)
                    yield return new WaitForEndOfFrame();

                if (GameManager.Instance.m_pPacketParser.m_iErrorMessage == (int)ERROR_MSG.ERROR_MSG_PLAYER_NOT_FOUND ||
                    GameManager.Instance.m_pPacketParser.m_iErrorMessage == (int)ERROR_MSG.SUCCESS)
                    break;
            }

            if (GameManager.Instance.m_pPacketParser.m_iErrorMessage == (int)ERROR_MSG.SUCCESS)
            {
                RUtil.SaveUserNumber();
                PlayerPrefs.SetString("Player_PrivateKey", GameManager.Instance.m_pKakao_Manager.m_strKakao_HashedUserID);
            }
            ShowUserID();
            GameManager.Instance.HideLoadingCicle(true);
        }
        m_pButton.gameObject.SetActive(true);
        m_pBannerClick.ShowBanner();
        m_pPanelTitle.clipping = UIDrawCall.Clipping.None;

        float fAdd = 0.04f;

        while (true)
        {
            m_pButtonBackGround.alpha += fAdd;
            if (fAdd > 0.0f && m_pButtonBackGround.alpha > 1.0f)
            {
                m_pButtonBackGround.alpha = 1.0f;
                fAdd = -0.04f;
            }
            else if (fAdd < 0.0f && m_pButtonBackGround.alpha < 0.0f)
            {
                m_pButtonBackGround.alpha = 0.0f;
                fAdd = 0.04f;
            }
            yield return StartCoroutine(RUtil._WaitForSecound(0.02f));
        }
    }
    /// <summary>
    /// 스프라이트 무브
    /// </summary>
    /// <param name="pObj"></param>
    /// <param name="vTargetPos"></param>
    /// <returns></returns>
    IEnumerator SpriteMove(Transform pObj, Vector3 vTargetPos)
    {
        float fPer = 0.0f;
        Vector3 vPosBase = pObj.localPosition;
        Vector3 vPosTotal = vTargetPos - vPosBase;

        while (fPer < 1.0f)
        {
            pObj.localPosition = vPosBase + vPosTotal * fPer;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            fPer += 0.05f;
        }
        pObj.localPosition = vPosBase + vPosTotal * 1.0f;
    }
    /// <summary>
    /// 로봇 붉은색 발광
    /// </summary>
    /// <returns></returns>
    IEnumerator Robot_Light(float fDelay = 0.0f)
    {
        float fStart = Time.time;

        while (Time.time - fStart < fDelay)
            yield return new WaitForEndOfFrame();

        float fAnimationTime = 0.3f;
        AnimationController pCont = new AnimationController();
        yield return StartCoroutine(RUtil._Animation_Alpha(pCont, m_pLightSprite1, fAnimationTime, 0.0f, 1.0f, E_ANIMATION_STYLE.CIRCULAR_EASE_IN));
        fAnimationTime = 1.0f;
        yield return StartCoroutine(RUtil._Animation_Alpha(pCont, m_pLightSprite2, fAnimationTime, 0.0f, 1.0f, E_ANIMATION_STYLE.SIN));

    }

    #endregion

    #region Start Button Clicked
    /// <summary>
    /// 시작 키 누를시
    /// </summary>
    public void StartClick()
    {
        StartCoroutine(OnStartClick());
    }
    IEnumerator OnStartClick()
    {
        GameManager.Instance.m_pAppManager.ShowDirectTap(false);

        if (m_pOption != null)
            m_pOption.Show(false);

        m_pButton.gameObject.SetActive(false);

        GameManager.Instance.m_pSoundManager.Play("Button_Click_Small");

        while (m_pSpriteAnimate_Background.alpha > 0)
        {
            m_pSpriteAnimate_Background.alpha -= 0.02f;
            m_pLightSprite1.alpha -= 0.02f;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        yield return StartCoroutine(RUtil._WaitForSecound(0.02f));

        GameManager.Instance.OnStartButtonClick();

        bool bGameLoad = false;
        bool bIsBackup = false;

        if (GameManager.Instance.m_pSaveManager.LoadCurrentStep() == GameManager.eGameStep.Game)
        {
            bIsBackup = GameManager.Instance.m_pSaveManager.GetLastSaveFile();

            GameManager.Instance.m_bDataLoadingProcess = true;
            GameManager.Instance.m_pSaveManager.LoadData(bIsBackup);

            while (GameManager.Instance.m_bDataLoadingProcess)
                yield return new WaitForEndOfFrame();

            if (GameManager.Instance.m_pSaveManager.CheckTrustData())
            {
                bGameLoad = true;
            }
            else
            {
                bIsBackup = !bIsBackup;
                GameManager.Instance.m_bDataLoadingProcess = true;
                GameManager.Instance.m_pSaveManager.LoadData(bIsBackup);

                while (GameManager.Instance.m_bDataLoadingProcess)
                    yield return new WaitForEndOfFrame();

                if (GameManager.Instance.m_pSaveManager.CheckTrustData())
                {
                    bGameLoad = true;
                }
            }
        }

        //로그인 결과를 받기전까지 기다린다.
        while (!GameManager.Instance.m_bLoginProcess)
            yield return new WaitForEndOfFrame();

        //던전에 들어가 있을 경우
        if (InfoMyChar.Info_IsDungeonPlaying == true)
        {
            //데이터가 정상적으로 로드 되었을 경우
            if (bGameLoad == true)
            {
                //마지막 게임세이브 돌발상황의 정보가 마지막 플레이된 던전과 동일하면(던전 게임이 세이브 되어 있으면) 그대로 로드한다.
                if ((InfoMyChar.GetSelectDungeonIndex() == InfoMyChar.Info_PlayingDungeonIndex) &&
                    (GameManager.Instance.m_pSaveManager.m_lStart_ts == InfoMyChar.Info_PlayingDungeonStartTS))
                {
                    yield return StartCoroutine(GameManager.Instance._GameLoad(bIsBackup));
                }
                //동일하지 않으면 던전에 들어가서 시작한다.
                else
                {
                    InfoMyChar.SetSelectDungeonIndex(InfoMyChar.Info_PlayingDungeonIndex);
                    yield return StartCoroutine(GameManager.Instance._ReStartDungeon());
                }
            }
            //로드된 정보가 없을 경우 던전에 들어가서 새로 시작한다.
            else
            {
                InfoMyChar.SetSelectDungeonIndex(InfoMyChar.Info_PlayingDungeonIndex);
                //신규시나리오 나가기 던전 코드 번호가 사용자로부터 받아온 번호임.
                if(
                    InfoMyChar.Info_PlayingDungeonIndex < (int)DUNGEON_ENUM_VALUE.SPECIAL_DUNGEON_CODE_START ||
                    InfoMyChar.Info_PlayingDungeonIndex > (int)DUNGEON_ENUM_VALUE.SPECIAL_DUNGEON_CODE_END)
                {
                    yield return StartCoroutine(GameManager.Instance._ReStartDungeon());
                }
                else
                {
                    GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_ExitDungeon(
                        InfoMyChar.Info_PlayingDungeonIndex,
                        InfoMyChar.Info_PlayingDungeonParty + 1,
                        InfoMyChar.Info_PlayingDungeonFriend));
                    while (!GameManager.Instance.m_pNetworkManager.m_bOK)
                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    GameManager.Instance.SetNextGame(GameManager.eGameStep.Lobby);
                }
            }
        }
        else
        {
            GameManager.Instance.SetNextGame(GameManager.eGameStep.Lobby);
        }
    }
    #endregion

    IEnumerator _ServerSetting()
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        if (GameManager.m_bIsServerVersionGet == false || GameManager.m_bIsClientVersionGet == false)
        {
            int iDefaultServer = 0;
            if (PlayerPrefs.HasKey("Server"))
            {
                iDefaultServer = PlayerPrefs.GetInt("Server");
            }
            else
            {
                if (RUtil.LoadNickName())
                {
                    RUtil.SaveServer(iDefaultServer);
                }
                else
                {
                    RUtil.SaveServer(iDefaultServer);
                }
            }

            if (m_pSelectServer == null)
            {
                m_pSelectServer = gameObject.AddComponent<SelectServer>();
            }

            string[] strServer;
            m_pSelectServer.GetServerInfo(iDefaultServer, out strServer);

            if (DevelopInfo.m_bTestVersion)
            {
                RUtil.SetUseTestServer();
                Debug.Log(">>>>>>>>> Use Test Server");
            }
            else
            {
                Debug.Log(">>>>>>>>> Use Live Server");

                InfoMyChar.Info_LoginServer = strServer[0];
                InfoMyChar.Info_GameServer = strServer[1];
                InfoMyChar.Info_PatchServer = strServer[2];
            }
            do
            {
                GameManager.Instance.m_pPacketParser.SetAddress();
                yield return StartCoroutine(RUtil._WaitForSecound(0.3f));
                GameManager.m_bIsServerVersionGet = false;
                GameManager.m_bIsClientVersionGet = false;
                GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_GetServerVersion());
                GameManager.Instance.ShowLoadingCicle(0, 0, 0, false);
                while (!GameManager.m_bIsServerVersionGet)
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                while (!GameManager.m_bIsClientVersionGet)
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            while (!GameManager.Instance.CheckServerVersion());

            while (!GameManager.Instance.GetIsServerCheck())
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

            yield return StartCoroutine(GameManager.Instance.CheckDirectLap());
        }

        GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_GetAllEventTime());
        while (!GameManager.Instance.m_pNetworkManager.m_bOK)
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

    }

    #region Language
    public void ShowAskLangaugeChange()
    {
        if (m_pAskLangauge == null)
        {
            GameObject pPrefab = Resources.Load("Prefeb/Public/AskLangaugeChange") as GameObject;
            GameObject pObj = Instantiate(pPrefab) as GameObject;
            m_pAskLangauge = pObj.GetComponent<AskLangaugeChange>();
            m_pAskLangauge.transform.parent = m_TargetContext;
            m_pAskLangauge.transform.localPosition = Vector3.zero;
            m_pAskLangauge.transform.localScale = Vector3.one;
        }
        m_pAskLangauge.Show();
    }
    public void ShowLangaugeSelect()
    {
        if (m_pSelectLangauge == null)
        {
            GameObject pPrefab = Resources.Load("Prefeb/Public/LangaugeOption") as GameObject;
            GameObject pObj = Instantiate(pPrefab) as GameObject;
            m_pSelectLangauge = pObj.GetComponent<SelectLangauge>();
            m_pSelectLangauge.transform.parent = m_TargetContext;
            m_pSelectLangauge.transform.localPosition = Vector3.zero;
            m_pSelectLangauge.transform.localScale = Vector3.one;
        }
        m_pSelectLangauge.Show();
    }
    #endregion
    #region Server Select
    public void ShowServerSelect()
    {
        if (m_pSelectServer == null)
        {
            GameObject pPrefab = Resources.Load("Prefeb/Public/SelectServer") as GameObject;
            GameObject pObj = Instantiate(pPrefab) as GameObject;
            m_pSelectServer = pObj.GetComponent<SelectServer>();
            m_pSelectServer.transform.parent = m_TargetContext;
            m_pSelectServer.transform.localPosition = new Vector3(0, 0, -30.0f);
            m_pSelectServer.transform.localScale = Vector3.one;
        }
        m_pSelectServer.OpenServerSelect();
    }
    #endregion
    #region Option

    /// <summary>
    /// 옵션 화면
    /// </summary>
    public void ShowOptionClick()
    {
        if (m_pButton == null) return;
        if (m_pButton.gameObject.activeSelf == false) return;

        //카카오톡일때는 처리하지 않음
        if (!DevelopInfo.m_bKakao)
        {
            if (m_pOption == null)
            {
                GameObject pPrefab = Resources.Load("Prefeb/Public/Option") as GameObject;
                GameObject pObj = Instantiate(pPrefab) as GameObject;
                pObj.transform.parent = m_TargetContext;
                pObj.transform.localPosition = new Vector3(0, 0, -50);
                pObj.transform.localScale = Vector3.one;
                m_pOption = pObj.transform.Find("Option").GetComponent<Lobby_Option>();
            }
            m_pOption.Show();
        }
    }
    void ShowContinueMessageBox()
    {
        m_pContinueMessageBox = m_TargetContext.transform.Find("_Temp/MessageBox");
        m_pContinueMessageBox.gameObject.SetActive(true);
        StartCoroutine(MessageBoxScale(true));
    }
    public void OnClick_ContinueMessage(bool bContinue)
    {
        m_bContinueGame = bContinue;
        m_pContinueMessageBox = m_TargetContext.transform.Find("_Temp/MessageBox");
        m_pContinueMessageBox.gameObject.SetActive(true);
        StartCoroutine(MessageBoxScale(false));
    }

    IEnumerator MessageBoxScale(bool bShow)
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.1f));

        float fStart = RealTime.time;
        float fSpeed = 0.2f;
        float fRate = 0.0f;
        while (RealTime.time - fStart < fSpeed)
        {
            if (bShow)
            {
                fRate = (RealTime.time - fStart) / fSpeed;
            }
            else
            {
                fRate = (fSpeed - (RealTime.time - fStart)) / fSpeed;
            }
            m_pContinueMessageBox.localScale = Vector3.one * fRate;
            m_pPanelIDPopup.alpha = fRate;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        if (bShow)
        {
            m_pContinueMessageBox.localScale = Vector3.one;
            m_pPanelIDPopup.alpha = 1.0f;
        }
        else
        {
            m_pContinueMessageBox.localScale = Vector3.zero;
            m_pContinueMessageBox.gameObject.SetActive(false);
            m_bShowMessageBox = false;
        }
    }
    #endregion
    void Update()
    {
        if (bStartLight)
        {
            bStartLight = false;
            m_pLightSprite1.alpha = 0.0f;
            StartCoroutine(Robot_Light(0.5f));
        }
    }
    #region Key
    /// <summary>
    /// 뒤로(ESC) 키 처리
    /// </summary>
    /// <returns></returns>
    IEnumerator KeyUpdate()
    {
        while (true)
        {
#if UNITY_EDITOR || UNITY_ANDROID
            if (Input.GetKey(KeyCode.Escape) && !GameManager.Instance.GetIsExitDialogOpen())
            {
                Debug.Log("GameManager.Instance.OpenExitDialog()");

                //종료하시겠습니까?
                GameManager.Instance.OpenDialog(StringManager.GetGameString(2114, -1), StringManager.GetGameString(2115, -1), StringManager.GetGameString(50003, -1), StringManager.GetGameString(50004, -1));

                while (GameManager.Instance.GetIsDialogOpen())
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

                if (GameManager.Instance.GetDialogResult())
                    GameManager.Instance.OpenExitDialog();

                GameManager.Instance.DestroyDialogBox();
            }
#endif
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }
    /// <summary>
    /// 언어 변경을 물어본다.
    /// </summary>
    /// <param name="bAsk"></param>
    /// <returns></returns>
    IEnumerator AskLanguageChange(bool bAsk)
    {
        bool bResult = true;
        if (bAsk)
        {
            RUtil.LanguageInitialize();
            ShowAskLangaugeChange();
            while (m_pAskLangauge.IsShow())
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            bResult = m_pAskLangauge.GetResult();

            GameObject.Destroy(m_pAskLangauge.gameObject);
            m_pAskLangauge = null;
        }
        if (bResult)
        {
            ShowLangaugeSelect();
            while (m_pSelectLangauge.IsShow())
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        else
        {
            RUtil.SetLanguageSave(-1);
        }
    }
    #endregion
}
#endregion

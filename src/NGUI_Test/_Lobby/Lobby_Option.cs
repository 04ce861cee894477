/*
 * Runs an options panel whose toggle buttons write settings to PlayerPrefs and whose paired
 * sprites are recoloured to show the stored value. The panel builds its references lazily: Show
 * and OnChildClick both call Initialize on first use, and Initialize ends by calling CheckOption.
 * OnChildClick sends each button name either to a PlayerPrefs write or to a coroutine. Every click
 * then refreshes the sprites and the sound, voice and BGM playback through CheckOption. When
 * DevelopInfo.m_bKakao is set, a second tab offers message blocking, logout and unregister, each
 * run as a coroutine around dialogs and server or m_pKakao_Manager work. In the lobby, KeyUpdate
 * lets Escape step back out of the panel.
 */
using System.Collections;
using UnityEngine;

public class Lobby_Option : OnClick_Parent
{
    private Transform m_pOption;
    private Transform m_pTransform_Language;
    private Transform m_pTransform_GameOpt;
    private Transform m_pTransform_KakaoOpt;
    private Transform m_pTransform_Opt_Tab;
    private InGame_Menu_TitleMove m_pTitle_Option;

    /// <summary>
    /// Cached on first use by ShowLangaugeSelection and then reused, so the language prefab is
    /// found or created only once per panel.
    /// </summary>
    private SelectLangauge m_pSelectLangauge;
    /// <summary>
    /// Each setting has a Use sprite and a No sprite. CheckOption paints the one matching the
    /// stored value white and dims the other to half grey.
    /// </summary>
    private UISprite m_pOption_BGM_Use;
    private UISprite m_pOption_Sound_Use;
    private UISprite m_pOption_Attr_Use;
    private UISprite m_pOption_Skill_Use;
    private UISprite m_pOption_BGM_No;

    private UISprite m_pOption_Sound_No;
    private UISprite m_pOption_Attr_No;
    private UISprite m_pOption_Skill_No;

    private UISprite m_pOption_Fast_Normal;
    private UISprite m_pOption_Fast_Double;

    private UISprite m_pOption_New_ZM_Use;
    private UISprite m_pOption_New_ZM_No;

    private UISprite m_pOption_message_Use;
    private UISprite m_pOption_message_No;
    private UISprite m_pLangaugeFlag;

    private UILabel m_pLabel_kakaoID;
    private UILabel m_pLabel_linezeta_ID;

    /// <summary>
    /// True from the start of Show(true) until a hide animation finishes, and KeyUpdate loops while
    /// it holds. It stays true through the whole closing animation.
    /// </summary>
    private bool m_bIsShow = false;
    private bool m_bKakaoOpt;
    /// <summary>
    /// Escape depth. It is 1 on the main panel and 2 after the language selector was opened, and
    /// KeyUpdate closes the panel once an Escape takes it below 1.
    /// </summary>
    private int m_iMenuStep = 1;

    /// <summary>
    /// Set only when the panel is initialised during the Lobby step and left null otherwise, so the
    /// lobby button toggling in Show and KeyUpdate is skipped outside the lobby.
    /// </summary>
    private UI_LobbyManager m_pUI_LobbyManager;
    /// <summary>
    /// Guards the lazy setup, because a click can reach OnChildClick before Show has ever run.
    /// </summary>
    private bool m_bInitialize = false;
	
	// Use this for initialization
	void Initialize() 
    {
        // Applies the localised font to this object before any child lookups.
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        m_pTitle_Option = gameObject.GetComponent<InGame_Menu_TitleMove>();

        m_pTransform_Language   = transform.Find("Langauge");
        m_pTransform_GameOpt    = transform.Find("Game_Opt");
        m_pTransform_KakaoOpt   = transform.Find("Kakao_Opt");
        m_pTransform_Opt_Tab    = transform.Find("Opt_Tab");

        // The chained Find calls expect this exact child hierarchy; if a name is absent, Find
        // returns null and the following call throws.
        m_pOption_BGM_Use       = m_pTransform_GameOpt.Find("Group1").Find("btn_BGM_ok").GetComponent<UISprite>();
        m_pOption_Sound_Use     = m_pTransform_GameOpt.Find("Group2").Find("btn_sound_ok").GetComponent<UISprite>();
        m_pOption_Attr_Use      = m_pTransform_GameOpt.Find("Group3").Find("btn_attrib_ok").GetComponent<UISprite>();
        m_pOption_Skill_Use     = m_pTransform_GameOpt.Find("Group4").Find("btn_skill_ok").GetComponent<UISprite>();

        m_pOption_BGM_No        = m_pTransform_GameOpt.Find("Group1").Find("btn_BGM_cancel").GetComponent<UISprite>();
        m_pOption_Sound_No      = m_pTransform_GameOpt.Find("Group2").Find("btn_sound_cancel").GetComponent<UISprite>();
        m_pOption_Attr_No       = m_pTransform_GameOpt.Find("Group3").Find("btn_attrib_cancel").GetComponent<UISprite>();
        m_pOption_Skill_No      = m_pTransform_GameOpt.Find("Group4").Find("btn_skill_cancel").GetComponent<UISprite>();

        m_pOption_Fast_Normal   = m_pTransform_GameOpt.Find("Group5").Find("btn_Fast_off").GetComponent<UISprite>();
        m_pOption_Fast_Double   = m_pTransform_GameOpt.Find("Group5").Find("btn_Fast_on").GetComponent<UISprite>();

        m_pOption_New_ZM_Use    = m_pTransform_GameOpt.Find("Group6").Find("btn_new_zm_ok").GetComponent<UISprite>();
        m_pOption_New_ZM_No     = m_pTransform_GameOpt.Find("Group6").Find("btn_new_zm_cancel").GetComponent<UISprite>();

        m_pOption_message_Use   = m_pTransform_KakaoOpt.Find("Group1").Find("btn_message_ok").GetComponent<UISprite>();
        m_pOption_message_No    = m_pTransform_KakaoOpt.Find("Group1").Find("btn_message_cancel").GetComponent<UISprite>();

        m_pLabel_kakaoID        = m_pTransform_KakaoOpt.Find("Group2").Find("Label_kakaoID").GetComponent<UILabel>();
        m_pLabel_linezeta_ID    = m_pTransform_KakaoOpt.Find("Group3").Find("Label_linezeta_ID").GetComponent<UILabel>();

        // The flag image is optional in the prefab, so it stays null unless Langauge/Image exists,
        // and its later use is null-checked.
        m_pLangaugeFlag         = null;

        if(transform.Find("Langauge/Image"))
        {
            m_pLangaugeFlag     = transform.Find("Langauge/Image").GetComponent<UISprite>();
        }

        // Finding the lobby manager only during the Lobby step ties the lobby button disabling and
        // restoring to that step.
        if(GameManager.Instance.GetCurrentStep() == GameManager.eGameStep.Lobby)
        {
            RUtil.GetLobbyManager(transform.parent, out m_pUI_LobbyManager);
        }
        else
        {
            m_pUI_LobbyManager = null;
        }

        if (DevelopInfo.m_bKakao == true)
        {
            // With the tab bar visible, the game options panel is moved to the local origin.
            m_pTransform_GameOpt.transform.localPosition = Vector3.zero;
            m_pTransform_Opt_Tab.gameObject.SetActive(true);
            m_pLabel_kakaoID.text = GameManager.Instance.m_pKakao_Manager.m_strKakao_UserID;

            // If TryParse fails, testUID stays 0 and the raw Info_UID string is shown unchanged.
            long testUID = 0;
            long.TryParse(InfoMyChar.Info_UID, out testUID);
            // Only values above one million get digit grouping. For example, "12345678" is shown
            // as "12,345,678" (separator by current culture), while "4321" is shown as is.
            if(testUID > 1000000)
            {
                m_pLabel_linezeta_ID.text = string.Format("{0:0,0}", testUID);
            }
            else
            {
                m_pLabel_linezeta_ID.text = InfoMyChar.Info_UID;
            }
        }
        else
        {
            m_pTransform_Language.gameObject.SetActive(true);
            if(m_pLangaugeFlag != null)
            {
                // The flag sprite is named after the numeric locale index, so the atlas must hold
                // a sprite called e.g. "0", "1" and so on.
                m_pLangaugeFlag.spriteName = StringManager.m_iLocal.ToString();
            }
        }
        // The game options tab is active on first open whichever branch ran. CheckOption then
        // paints every toggle from the stored prefs.
        m_pTransform_GameOpt.gameObject.SetActive(true);
        m_bInitialize = true;
        CheckOption();
	}
	
    public void Show(bool bShow = true)
    {
        if(m_bInitialize == false)
        {
            Initialize();
        }

        if (bShow == true)
        {
            m_bIsShow = true;
            // Resetting to 1 means the first Escape after opening closes the panel.
            m_iMenuStep = 1;
            gameObject.transform.gameObject.SetActive(true);
            // The Escape handler runs only in the lobby. Elsewhere the panel closes only through
            // the button named "11".
            if(GameManager.Instance.GetCurrentStep() == GameManager.eGameStep.Lobby)
                StartCoroutine(KeyUpdate());
            StartCoroutine(_ShowAnimation(bShow));
        }
        else
        {
            // The lobby buttons are re-enabled at the start of closing, not when the animation
            // ends.
            if (m_pUI_LobbyManager)
            {
                m_pUI_LobbyManager.SetLobbyButtonActive(true);
            }
            
            // The close animation runs only if the object is active, because Unity cannot start a
            // coroutine on an inactive GameObject.
            if(gameObject.activeSelf)
                StartCoroutine(_ShowAnimation(bShow));
        }

        Debug.Log(StringManager.m_iLocal);
    }

    /// <summary>
    /// Scales the panel over about ten steps of 0.1 each, with a 0.01 s wait per step through
    /// RUtil. Opening goes from 0.01 up to about 0.91 and closing from 0.99 down to about 0.09,
    /// then the final scale is set exactly.
    /// </summary>
    private IEnumerator _ShowAnimation(bool bShow)
    {
        float fSize = 0.01f;

        while (fSize < 1.0f)
        {
            if (bShow == true)
                gameObject.transform.localScale = Vector3.one * fSize;
            else
                gameObject.transform.localScale = Vector3.one * (1.0f - fSize);

            fSize += 0.1f;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }


        // The shown state is only updated after the animation, which is why KeyUpdate keeps
        // looping during a close.
        m_bIsShow = bShow;
        if (bShow == true)
            gameObject.transform.localScale = Vector3.one;
        else
            gameObject.transform.localScale = Vector3.one * 0.01f;

        // Deactivating at the end lets Show(true) reactivate the panel and start again from scale
        // 0.01.
        if (bShow == false)
            gameObject.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Receives child button names and dispatches on exact string matches. Names with no match
    /// still play the click sound and refresh the option display.
    /// </summary>
    public override void  OnChildClick(string ObjectName)
    {
        Debug.Log(ObjectName);
        if (m_bInitialize == false)
        {
            Initialize();
        }
       // Each toggle stores 1 for on and 0 for off. CheckOption at the end of this method repaints
       // the sprites and refreshes playback from these values.
       if (ObjectName == "btn_BGM_ok")
        {
            PlayerPrefs.SetInt("Sound_BGM", 1);
        }
        else if (ObjectName == "btn_BGM_cancel")
        {
            PlayerPrefs.SetInt("Sound_BGM", 0);
        }
        else if (ObjectName == "btn_sound_ok")
        {
            PlayerPrefs.SetInt("Sound_Effect", 1);
        }
        else if (ObjectName == "btn_sound_cancel")
        {
            PlayerPrefs.SetInt("Sound_Effect", 0);
        }
        else if (ObjectName == "btn_skill_ok")
        {
            PlayerPrefs.SetInt("Ingame_Show_Skill_Question", 1);
        }
        else if (ObjectName == "btn_skill_cancel")
        {
            PlayerPrefs.SetInt("Ingame_Show_Skill_Question", 0);
        }
        else if (ObjectName == "btn_attrib_ok")
        {
            PlayerPrefs.SetInt("Ingame_Show_Attrib_Sprite", 1);
        }
        else if (ObjectName == "btn_attrib_cancel")
        {
            PlayerPrefs.SetInt("Ingame_Show_Attrib_Sprite", 0);
        }
        else if (ObjectName == "btn_Fast_on")
        {
            PlayerPrefs.SetInt("Ingame_Speed", 1);
        }
        else if (ObjectName == "btn_Fast_off")
        {
            PlayerPrefs.SetInt("Ingame_Speed", 0);
        }
        else if (ObjectName == "11")
        {
            // "11" is the close button's object name.
            Show(false);
        }
        else if (ObjectName == "Langauge")
        {
            ShowLangaugeSelection();
        }
        else if (ObjectName == "btn_new_zm_ok")
        {
            PlayerPrefs.SetInt("New_ZM_Effect", 1);
        }
        else if (ObjectName == "btn_new_zm_cancel")
        {
            PlayerPrefs.SetInt("New_ZM_Effect", 0);
        }
        else if(ObjectName.Contains("btn_message"))
        {
            if (ObjectName == "btn_message_ok" )
            {
                if(GameManager.Instance.m_pKakao_Manager.m_bIsMessageBlocked == true)
                    StartCoroutine(_KakaoMessageBlock(false));
            }
            else if(ObjectName == "btn_message_cancel")
            {
                if(GameManager.Instance.m_pKakao_Manager.m_bIsMessageBlocked == false)
                    StartCoroutine(_KakaoMessageBlock(true));
            }
        }
        else if(ObjectName == "btn_logout_ok")
        {
            // Logout and unregister run as coroutines because they wait on dialogs and
            // asynchronous work across frames.
            StartCoroutine(_KakaoLogout());
        }
        else if (ObjectName == "btn_unregister_ok")
        {
            StartCoroutine(_KakaoUnregister());
        }
        else if (ObjectName == "btn_opt_1")
        {
            // The two tab buttons show one options panel and hide the other.
            m_pTransform_GameOpt.gameObject.SetActive(true);
            m_pTransform_KakaoOpt.gameObject.SetActive(false);
        }
        else if (ObjectName == "btn_opt_2")
        {
            m_pTransform_GameOpt.gameObject.SetActive(false);
            m_pTransform_KakaoOpt.gameObject.SetActive(true);
        }

        GameManager.Instance.m_pSoundManager.PlayButtonClick();
        // This runs right after any coroutine started above. The message sprites show the old
        // state until _KakaoMessageBlock calls CheckOption again on success.
        CheckOption();
    }

    /// <summary>
    /// When m_bKakaoMessageBlocked is set, the request is not sent; the player only sees a
    /// one-button notice. Otherwise a block or unblock packet goes out with the hashed user ID, and
    /// the coroutine stays in the wait loop until the network manager sets m_bOK.
    /// </summary>
    private IEnumerator _KakaoMessageBlock(bool bIsBlock)
    {
        if (GameManager.Instance.m_pKakao_Manager.m_bKakaoMessageBlocked == true)
        {

            GameManager.Instance.OpenDialog(string.Empty, StringManager.GetGameString(40072), StringManager.GetGameString(50003), string.Empty);

            while(GameManager.Instance.GetIsDialogOpen() == true)
            {
                yield return new WaitForEndOfFrame();
            }

            GameManager.Instance.DestroyDialogBox();
        }
        else
        {
            GameManager.Instance.ShowLoadingCicle(0, 0, 0, true);
            GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_KakaoMessageBlock(GameManager.Instance.m_pKakao_Manager.m_strKakao_HashedUserID, bIsBlock));

            while(GameManager.Instance.m_pNetworkManager.m_bOK == false)
            {
                yield return new WaitForEndOfFrame();
            }

            // An error code of 0 means success. The display is redrawn one second later from the
            // manager's flags; on an error the sprites are left as they were.
            if(GameManager.Instance.m_pPacketParser.m_iErrorMessage == 0)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
                CheckOption();
            }

            GameManager.Instance.HideLoadingCicle();
        }

        // Loading circle and dialog are cleared again on every exit path, including the notice
        // branch.
        GameManager.Instance.HideLoadingCicle();
        GameManager.Instance.DestroyDialogBox();
    }

    /// <summary>
    /// Asks for confirmation with a two-button dialog. Only a true dialog result starts the logout,
    /// and the coroutine then waits on _WaitKakaoWorkDone.
    /// </summary>
    private IEnumerator _KakaoLogout()
    {
        GameManager.Instance.OpenDialog(string.Empty, StringManager.GetGameString(40024), StringManager.GetGameString(50003), StringManager.GetGameString(50004));

        while (GameManager.Instance.GetIsDialogOpen() == true)
        {
            yield return new WaitForEndOfFrame();
        }

        if (GameManager.Instance.GetDialogResult() == true)
        {
            GameManager.Instance.ShowLoadingCicle(0, 0, 0, true);
            GameManager.Instance.m_pKakao_Manager.KakaoTalk_Logout();

            yield return StartCoroutine(GameManager.Instance.m_pKakao_Manager._WaitKakaoWorkDone());

            int iErrorState = 0;
            // GetErrorMessage reports the outcome through iErrorState, and any value of 0 or more
            // is treated as success.
            string strErrorMessage = GameManager.Instance.m_pKakao_Manager.GetErrorMessage(out iErrorState);


            if (iErrorState >= 0)
            {
                // Clearing the stored agreement flag before switching to the WarmUp step makes
                // that flag absent for the next login.
                if (PlayerPrefs.HasKey("UserAgreement") == true)
                {
                    PlayerPrefs.DeleteKey("UserAgreement");
                }

                GameManager.Instance.SetLogout();
                GameManager.Instance.SetNextGame(GameManager.eGameStep.WarmUp);
            }
            else
            {
                GameManager.Instance.DestroyDialogBox();
                GameManager.Instance.HideLoadingCicle();
                // On failure, the loading circle and dialog are cleared first so that the error
                // dialog can open on its own.
                GameManager.Instance.OpenDialog(string.Empty, strErrorMessage, StringManager.GetGameString(50003), string.Empty);

                while (GameManager.Instance.GetIsDialogOpen() == true)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            GameManager.Instance.HideLoadingCicle();
        }

        GameManager.Instance.HideLoadingCicle();
        GameManager.Instance.DestroyDialogBox();
    }

    /// <summary>
    /// Unregisters in a fixed order after confirmation. First the server is told with
    /// Send_KakaoUnSetUID for the hashed user ID and Info_UID, and only if it answers with code 0
    /// is KakaoTalk_Unregister called.
    /// </summary>
    private IEnumerator _KakaoUnregister()
    {
        GameManager.Instance.OpenDialog(string.Empty, StringManager.GetGameString(40025), StringManager.GetGameString(50003), StringManager.GetGameString(50004));

        while (GameManager.Instance.GetIsDialogOpen() == true)
        {
            yield return new WaitForEndOfFrame();
        }

        bool bResult = false;

        if (GameManager.Instance.GetDialogResult() == true)
        {
            GameManager.Instance.ShowLoadingCicle(0, 0, 0, true);
            GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_KakaoUnSetUID(GameManager.Instance.m_pKakao_Manager.m_strKakao_HashedUserID, InfoMyChar.Info_UID));

            while (GameManager.Instance.m_pNetworkManager.m_bOK == false)
            {
                yield return new WaitForEndOfFrame();
            }

            if(GameManager.Instance.m_pPacketParser.m_iErrorMessage != 0)
            {
                GameManager.Instance.DestroyDialogBox();
                GameManager.Instance.HideLoadingCicle();
                // A non-zero server code is shown as "Server Error(n)". In that case the
                // unregister call is skipped and player info is kept.
                GameManager.Instance.OpenDialog(string.Empty, string.Format("Server Error({0})", GameManager.Instance.m_pPacketParser.m_iErrorMessage), StringManager.GetGameString(50003), string.Empty);

                while (GameManager.Instance.GetIsDialogOpen() == true)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                GameManager.Instance.m_pKakao_Manager.KakaoTalk_Unregister();
                yield return StartCoroutine(GameManager.Instance.m_pKakao_Manager._WaitKakaoWorkDone());

                int iErrorState = 0;
                string strErrorMessage = GameManager.Instance.m_pKakao_Manager.GetErrorMessage(out iErrorState);


                if (iErrorState >= 0)
                {
                    // Player info is cleared only after both the server and the unregister call
                    // succeed, and then the game returns to the WarmUp step.
                    GameManager.Instance.UnsetPlayerInfo();
                    GameManager.Instance.SetNextGame(GameManager.eGameStep.WarmUp);
                }
                else
                {
                    GameManager.Instance.DestroyDialogBox();
                    GameManager.Instance.HideLoadingCicle();
                    GameManager.Instance.OpenDialog(string.Empty, strErrorMessage, StringManager.GetGameString(50003), string.Empty);

                    while (GameManager.Instance.GetIsDialogOpen() == true)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
            }

            GameManager.Instance.HideLoadingCicle();
        }

        GameManager.Instance.HideLoadingCicle();
        GameManager.Instance.DestroyDialogBox();
    }

    /// <summary>
    /// Needs Initialize to have run, since it writes to every cached sprite. A key that was never
    /// saved reads as 0 through PlayerPrefs.GetInt, so, for example, a fresh install highlights the
    /// No sprite of every toggle.
    /// </summary>
    private void CheckOption()
    {
        if (PlayerPrefs.GetInt("Sound_BGM") == 1)
        {
            m_pOption_BGM_Use.color     = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_BGM_No.color      = new Color(0.5f, 0.5f, 0.5f);
        }
        else
        {
            m_pOption_BGM_No.color      = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_BGM_Use.color     = new Color(0.5f, 0.5f, 0.5f);
        }
        if (PlayerPrefs.GetInt("Sound_Effect") == 1)
        {
            m_pOption_Sound_Use.color   = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_Sound_No.color    = new Color(0.5f, 0.5f, 0.5f);
        }
        else
        {
            m_pOption_Sound_No.color    = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_Sound_Use.color   = new Color(0.5f, 0.5f, 0.5f);
        }
        if (PlayerPrefs.GetInt("Ingame_Show_Skill_Question") == 1)
        {
            m_pOption_Skill_Use.color   = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_Skill_No.color    = new Color(0.5f, 0.5f, 0.5f);
        }
        else
        {
            m_pOption_Skill_No.color    = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_Skill_Use.color   = new Color(0.5f, 0.5f, 0.5f);
        }
        if (PlayerPrefs.GetInt("Ingame_Show_Attrib_Sprite") == 1)
        {
            m_pOption_Attr_Use.color    = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_Attr_No.color     = new Color(0.5f, 0.5f, 0.5f);
        }
        else
        {
            m_pOption_Attr_No.color     = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_Attr_Use.color    = new Color(0.5f, 0.5f, 0.5f);
        }

        // Ingame_Speed uses the same rule: 1 highlights btn_Fast_on (Double) and anything else
        // highlights btn_Fast_off (Normal).
        if (PlayerPrefs.GetInt("Ingame_Speed") == 1)
        {
            m_pOption_Fast_Double.color = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_Fast_Normal.color = new Color(0.5f, 0.5f, 0.5f);
        }
        else
        {
            m_pOption_Fast_Normal.color = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_Fast_Double.color = new Color(0.5f, 0.5f, 0.5f);
        }

        if (PlayerPrefs.GetInt("New_ZM_Effect") == 1)
        {
            m_pOption_New_ZM_Use.color = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_New_ZM_No.color = new Color(0.5f, 0.5f, 0.5f);
        }
        else
        {
            m_pOption_New_ZM_No.color = new Color(1.0f, 1.0f, 1.0f);
            m_pOption_New_ZM_Use.color = new Color(0.5f, 0.5f, 0.5f);
        }

        // The message sprites are only touched when DevelopInfo.m_bKakao is set, which is also
        // when Initialize shows that tab.
        if(DevelopInfo.m_bKakao == true)
        {
            // When m_bKakaoMessageBlocked is set, the No sprite is shown whatever
            // m_bIsMessageBlocked says. Otherwise Use is highlighted when messages are not
            // blocked.
            if (GameManager.Instance.m_pKakao_Manager.m_bKakaoMessageBlocked == false)
            {
                if (GameManager.Instance.m_pKakao_Manager.m_bIsMessageBlocked == false)
                {
                    m_pOption_message_Use.color = new Color(1.0f, 1.0f, 1.0f);
                    m_pOption_message_No.color = new Color(0.5f, 0.5f, 0.5f);
                }
                else
                {
                    m_pOption_message_No.color = new Color(1.0f, 1.0f, 1.0f);
                    m_pOption_message_Use.color = new Color(0.5f, 0.5f, 0.5f);
                }
            }
            else
            {
                m_pOption_message_No.color = new Color(1.0f, 1.0f, 1.0f);
                m_pOption_message_Use.color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
        

        // The refresh calls apply the just-saved sound, voice and BGM prefs, so a toggle takes
        // effect on the click that set it.
        GameManager.Instance.m_pSoundManager.RefreshSoundPlay();
        GameManager.Instance.m_pVoiceManager.RefreshVoicePlay();
        GameManager.Instance.RefreshBGM();
    }

    private void ShowLangaugeSelection()
    {
        if(m_pSelectLangauge == null)
        {
            // The selector is looked up under this panel's grandparent, and only when that object
            // carries a UIAnchor.
            Transform pNGUIRoot = this.transform.parent.parent;

            if(pNGUIRoot.GetComponent<UIAnchor>() != null)
            {
                Transform pTransform = pNGUIRoot.Find("LangaugeOption");
                if(pTransform == null)
                {
                    // If no existing child is found, the prefab is loaded from Resources and
                    // instantiated. It is renamed to match the lookup above so later panels reuse
                    // it, parented to the root, and placed at z -200 with unit scale.
                    Object pObject = Resources.Load("Prefeb/Public/LangaugeOption");
                    GameObject pNewObject = (GameObject)Instantiate(pObject);
                    pNewObject.name = "LangaugeOption";
                    pTransform = pNewObject.transform;
                    pTransform.parent = pNGUIRoot;
                    pTransform.localPosition = new Vector3(0.0f, 0.0f, -200f);
                    pTransform.localScale = Vector3.one;
                }
                Debug.Log(pTransform);
                m_pSelectLangauge = pTransform.GetComponent<SelectLangauge>();
            }
        }

        // Step 2 makes the next Escape after the selector closes step back to the main panel
        // instead of closing it.
        m_iMenuStep = 2;
        m_pSelectLangauge.Show(true);
    }

    /// <summary>
    /// Disables the lobby buttons for as long as the panel is open, then polls for Escape every
    /// 0.01 s while m_bIsShow is true.
    /// </summary>
    private IEnumerator KeyUpdate()
    {
        if(m_pUI_LobbyManager)
        {
            m_pUI_LobbyManager.SetLobbyButtonActive(false);
        }

        bool bStop = false;

        while (m_bIsShow == true)
        {
            if (Input.GetKey(KeyCode.Escape) == true)
            {
                // The step changes only once the key is released, so one held press counts once.
                // For example, from step 2 the first Escape gives 1 and keeps the panel open, and
                // a second gives 0 and closes it.
                while (Input.GetKeyUp(KeyCode.Escape) == false)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
                m_iMenuStep--;

                if (m_iMenuStep < 1)
                {
                    // bStop makes sure Show(false) is called once, because m_bIsShow stays true
                    // during the closing animation and the loop keeps running.
                    if(bStop == false)
                    {
                        bStop = true;
                        Show(false);
                    }

                }
            }

            if( m_pSelectLangauge != null)
            {
                // While the language selector is showing, this coroutine waits here, so Escape is
                // not counted for this panel.
                while( m_pSelectLangauge.IsShow() == true)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
            }

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }


}

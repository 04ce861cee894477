using UnityEngine;
using System.Collections;

public class Ingame_PopupManager : OnClick_Parent
{
    /// <summary>
    /// Selects which continue dialog is showing and how OnChildClick handles its buttons: 0 offers
    /// to continue for gems, 1 offers to buy gems, 2 confirms ending the run. Only
    /// _ShowContinueGame sets it.
    /// </summary>
    int m_iMessageBoxType;

    InGame_MenuScript m_pMenu;
    InGame_MessageBox m_pPopup;
    InGame_PopupHelp m_pHelp;

    UILabel m_pPopupNotice;
    UILabel m_pPopupTitle;

    // In Game Manager
    Ingame_Manager m_pIngameManager;

    // Game Over Image
    Ingame_GameOver m_pGameOver;

    // Game Clear
    Ingame_GameClear m_pGameClear;
    
    // Game Start
    Ingame_GameStart m_pGameStart;

    // Continue, GameOver
    Transform m_pContinue;
    UILabel m_pContinueText;
    UILabel m_pContinueTitle;
    UILabel m_pContinueOK;
    UILabel m_pContinueCancel;
    /// <summary>
    /// Each public entry point except CloseUseSkillPopup and BackButtonClick runs Initialize on
    /// first use. ContinuePopup and the continue dialog also need Initialize to have run already,
    /// because they use the cached labels without checking this flag.
    /// </summary>
    bool m_bInitialize = false;
    /// <summary>
    /// Blocks repeated clicks while a dialog transition coroutine runs. OnChildClick sets it, and
    /// the coroutine that finishes the transition clears it, or Recv_Continue clears it on success.
    /// </summary>
    bool m_bButtonClicked = false;
    
    /// <summary>
    /// Caches child components by their hierarchy names. If a named child is missing, Find returns
    /// null and the following GetComponent call throws.
    /// </summary>
    public void Initialize()
    {
        RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);
        m_pMenu = this.transform.Find("InGame_Menu").GetComponent<InGame_MenuScript>();
        
        m_pPopup = this.transform.Find("InGame_MessageBox").GetComponent<InGame_MessageBox>();
        m_pHelp = this.transform.Find("InGame_Help").GetComponent<InGame_PopupHelp>();
        m_pPopupNotice = m_pPopup.transform.Find("Notice").GetComponent<UILabel>();
        m_pPopupTitle = m_pPopup.transform.Find("Title").GetComponent<UILabel>();

        m_pGameOver = this.transform.Find("GameOver").GetComponent<Ingame_GameOver>();
        m_pGameClear = this.transform.Find("GameClear").GetComponent<Ingame_GameClear>();
        m_pGameStart = this.transform.Find("GameStart").GetComponent<Ingame_GameStart>();

        m_pContinue = this.transform.Find("Continue");
        m_pContinueText = m_pContinue.transform.Find("Text").GetComponent<UILabel>();
        m_pContinueTitle = m_pContinue.transform.Find("Text_Title").GetComponent<UILabel>();
        m_pContinueOK = m_pContinue.transform.Find("Label_OK").GetComponent<UILabel>();
        m_pContinueCancel = m_pContinue.transform.Find("Label_Cancel").GetComponent<UILabel>();

        m_bInitialize = true;
    }

    public void CreateMenu()
    {
        if (m_bInitialize == false)
            Initialize();
        m_pMenu.Show(true);
    }

    public void OpenUseSkillPopup(Ingame_Party_ChildScript pTargetScript)
    {
        if (m_bInitialize == false)
            Initialize();
        m_pPopupTitle.text = pTargetScript.GetSkillTitle();
        m_pPopupNotice.text = string.Empty;
        m_pPopupNotice.text = pTargetScript.GetSkillText();

        m_pPopup.Show(pTargetScript);
    }

    public void CloseUseSkillPopup()
    {
        m_pPopup.gameObject.SetActive(false);
    }

    public void RefreshOption()
    {
        if (m_bInitialize == false)
            Initialize();
        m_pMenu.Initialize();
    }

    public void OpenHelpPopup()
    {
        if (m_bInitialize == false)
            Initialize();
        m_pHelp.OpenHelpPopup(0);
    }

    public bool IsPopupOpen()
    {
        if (m_bInitialize == false)
            Initialize();
        return m_pHelp.IsShow();
    }

    /// <summary>
    /// iIndex selects the message shown in the help popup: _GameContinue passes 1 and
    /// Recv_Continue's failure path passes 2.
    /// </summary>
    public void OpenServerMessagePopup(int iIndex)
    {
        if (m_bInitialize == false)
            Initialize();
        m_pHelp.OpenHelpPopup(iIndex);
    }

    public void CloseMessagePopup()
    {
        if (m_bInitialize == false)
            Initialize();
        m_pHelp.CloseHelpPopup();
    }

    public void BackButtonClick()
    {
        m_pMenu.BackButtonClick();
    }

    public bool IsGameClearAnimationPlay()
    {
        if (m_bInitialize == false)
            Initialize();
        return m_pGameClear.IsPlay();
    }

    public void GameClearAnimation()
    {
        if (m_bInitialize == false)
            Initialize();
        GameManager.Instance.m_pSoundManager.Play("Effect_Mission_Clear");
        m_pGameClear.ShowGameClear();
    }

    public void GameStartAnimation()
    {
        if (m_bInitialize == false)
            Initialize();
        m_pGameStart.ShowGameStart();
    }

    public void ShowGameOver()
    {
        if (m_bInitialize == false)
            Initialize();
        m_pGameOver.ShowGameOver();
    }

    public void HideGameOver()
    {
        if (m_bInitialize == false)
            Initialize();
        m_pGameOver.HideGameOver();
    }

    public bool IsGameOverAnimationPlay()
    {
        if (m_bInitialize == false)
            Initialize();
        return m_pGameOver.IsPlay();
    }

    /// <summary>
    /// Starts the dialog coroutine without Initialize, so the Continue labels must already be
    /// cached.
    /// </summary>
    void ShowContinueGame(int iType)
    {
        StartCoroutine(_ShowContinueGame(iType));
    }

    /// <summary>
    /// Fills the Continue dialog's labels for the given type, then grows it from near zero to full
    /// size. An iType outside 0 to 2 keeps the previous texts but still records the type.
    /// </summary>
    IEnumerator _ShowContinueGame(int iType)
    {
        m_iMessageBoxType = iType;

        switch (iType)
        {
            case 0:
            {
                // Two game strings are joined by a newline and used as a format string, with the
                // current gem count passed as its argument.
                string strFormat = StringManager.GetGameString(90001, -1) + "\n" + StringManager.GetGameString(90002, -1);
                m_pContinueText.text = string.Format(strFormat, InfoMyChar.Info_iGem);
                m_pContinueTitle.text = StringManager.GetGameString(90000, -1);
                m_pContinueOK.text = StringManager.GetGameString(50001, -1);
                m_pContinueCancel.text = StringManager.GetGameString(50002, -1);
                break;
            }
            case 1:
            {
                m_pContinueTitle.text = StringManager.GetGameString(90015, -1);
                m_pContinueText.text = StringManager.GetGameString(90016, -1);
                m_pContinueOK.text = StringManager.GetGameString(50001, -1);
                m_pContinueCancel.text = StringManager.GetGameString(50002, -1);
                break;
            }
            case 2:
            {
                m_pContinueTitle.text = StringManager.GetGameString(2100, -1);
                m_pContinueText.text = StringManager.GetGameString(2101, -1);
                m_pContinueOK.text = StringManager.GetGameString(50001, -1);
                m_pContinueCancel.text = StringManager.GetGameString(50002, -1);
                break;
            }
        }

        m_pContinue.gameObject.SetActive(true);

        float size = 0.01f;

        // Scale runs 0.21, 0.41, 0.61, 0.81, 1.01, so five steps of 0.03 s each.
        while (size < 1.0f)
        {
            size += 0.2f;
            m_pContinue.localScale = Vector3.one * size;
            yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
        }

        // The last step overshoots to 1.01, so the scale is set to exactly one.
        m_pContinue.localScale = Vector3.one;
    }

    /// <summary>
    /// Closes the dialog before showing message 1 and asking GameManager to continue. That message
    /// stays open until Recv_Continue calls CloseMessagePopup.
    /// </summary>
    IEnumerator _GameContinue()
    {        
        yield return StartCoroutine(_HideContinueGame());
        m_pIngameManager.m_pPopupManager.OpenServerMessagePopup(1);
        GameManager.Instance.Ingame_Continue(this);
        m_bButtonClicked = false;
    }

    /// <summary>
    /// Shrinks the dialog in 0.2 steps every 0.03 s. Callers yield on it so the next dialog opens
    /// only after this one is gone.
    /// </summary>
    IEnumerator _HideContinueGame()
    {
        float size = 1.0f;

        while (size > 0.0f)
        {
            size -= 0.2f;
            m_pContinue.localScale = Vector3.one * size;
            yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
        }

        // Float subtraction may not land exactly on zero, so the scale is forced to zero before
        // the object is deactivated.
        m_pContinue.localScale = Vector3.zero;
        m_pContinue.gameObject.SetActive(false);
    }

    IEnumerator _EndContinueGame()
    {
        yield return StartCoroutine(_HideContinueGame());
        m_pIngameManager.Abort();
    }

    /// <summary>
    /// "101" is the OK button and "102" is the Cancel button. The meaning of each depends on
    /// m_iMessageBoxType.
    /// </summary>
    public override void OnChildClick(string ObjectName)
    {
        if (m_bButtonClicked == true)
            return;

        m_bButtonClicked = true;

        bool bCloseMessage = true;

        if (ObjectName == "101")
        {
            Debug.Log("101 Click - " + m_iMessageBoxType);
            switch (m_iMessageBoxType)
            {
                case 0:
                {
                    // With no gems the player is moved to the gem-buy prompt (type 1) instead of
                    // continuing.
                    if (InfoMyChar.Info_iGem <= 0)
                        CreateGemStoneBuy();
                    else
                        StartCoroutine(_GameContinue());                                           
                    break;
                }
                case 1:
                {
                    StartCoroutine(_CreateGemStoneBuyList());
                    break;
                }
                case 2:
                {
                    StartCoroutine(_EndContinueGame());
                    break;
                }
            }
        }
        else if (ObjectName == "102")
        {
            switch (m_iMessageBoxType)
            {
                // Cancelling the continue offer does not end the run at once: it shows the end
                // confirmation (type 2).
                case 0:
                    bCloseMessage = false;
                    StartCoroutine(_RealGameOver(true));
                    break;

                case 1:
                case 2:
                    // Cancelling the purchase prompt or the end confirmation returns to the
                    // continue offer (type 0).
                    CloseGemStoneBuy();
                    break;
            }
        }
    }

    /// <summary>
    /// Entry point that opens the continue offer.
    /// </summary>
    public void ContinuePopup()
    {
        ShowContinueGame(0);
    }

    /// <summary>
    /// Handles the result of a continue request. On success the party is restored and play resumes.
    /// On failure a message is shown and then the continue offer is shown again.
    /// </summary>
    public void Recv_Continue(bool bSuccess)
    {
        CloseMessagePopup();

        if (bSuccess == true)
        {
            m_pIngameManager.m_pHUDManager.m_pParty.ResetBind();
            m_pIngameManager.m_pHUDManager.m_pParty.RefreshLeaderStatus();
            // Adds a very large amount of HP to the party.
            m_pIngameManager.m_pHUDManager.m_pParty.AddHP(9999999);
            m_pIngameManager.m_pHUDManager.UpdateLife();

            m_pIngameManager.m_pPopupManager.HideGameOver();

            // Covers party slots 0 to 5.
            for (int i = 0; i < 6; i++)
                m_pIngameManager.m_pHUDManager.m_pParty.GetParty(i).m_pASkill.KeepSkillUpOff();

            m_pIngameManager.m_pBubbleManager.ResetBubble();

            // The success path clears the click guard here. The failure path leaves it set until
            // Check_Popup finishes.
            m_bButtonClicked = false;
        }
        else
        {            
            StartCoroutine(Check_Popup(2));
        }        
    }

    /// <summary>
    /// Waits 0.5 s and opens message iType. The 0.2 s pause before polling lets the popup report as
    /// shown. It then polls every 0.01 s until the popup closes, and reopens the continue offer.
    /// </summary>
    IEnumerator Check_Popup(int iType)
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
        m_pIngameManager.m_pPopupManager.OpenServerMessagePopup(iType);
        yield return StartCoroutine(RUtil._WaitForSecound(0.2f));

        while (m_pIngameManager.m_pPopupManager.IsPopupOpen())
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        ShowContinueGame(0);
        m_bButtonClicked = false;
    }

    void CreateGemStoneBuy()
    {
        StartCoroutine(_CreateGemStoneBuy(true));
    }

    void CloseGemStoneBuy()
    {
        StartCoroutine(_CreateGemStoneBuy(false));
    }

    /// <summary>
    /// Hides the current dialog and opens the end confirmation when bShow is true, otherwise the
    /// continue offer. The click guard is cleared only after the new dialog has finished growing.
    /// </summary>
    IEnumerator _RealGameOver(bool bShow)
    {
        yield return StartCoroutine(_HideContinueGame());
        if (bShow == true)
            yield return StartCoroutine(_ShowContinueGame(2));
        else
            yield return StartCoroutine(_ShowContinueGame(0));
        m_bButtonClicked = false;
    }

    /// <summary>
    /// Same sequence as _RealGameOver, but true leads to the gem-buy prompt (type 1) instead of the
    /// end confirmation.
    /// </summary>
    IEnumerator _CreateGemStoneBuy(bool bShow)
    {
        yield return StartCoroutine(_HideContinueGame());
        if (bShow == true)
            yield return StartCoroutine(_ShowContinueGame(1));
        else
            yield return StartCoroutine(_ShowContinueGame(0));
        m_bButtonClicked = false;
    }

    /// <summary>
    /// Builds a "_GemBuy" object under this manager, 320 units up, with an empty "List_Base" child,
    /// and attaches IngameGemstoneBuy to it.
    /// </summary>
    IEnumerator _CreateGemStoneBuyList()
    {
        yield return StartCoroutine(_HideContinueGame());

        GameObject pObj = new GameObject("_GemBuy");
        pObj.transform.parent = transform;
        pObj.transform.localScale = Vector3.one;
        pObj.transform.localPosition = new Vector3(0.0f, 320.0f, 0.0f);
        GameObject pObj_Sub = new GameObject("List_Base");
        pObj_Sub.transform.parent = pObj.transform;
        pObj_Sub.transform.localScale = Vector3.one;
        pObj_Sub.transform.localPosition = Vector3.zero;
        IngameGemstoneBuy pGemBuy = pObj.AddComponent<IngameGemstoneBuy>();
        // Waits for the purchase component's CheckItem coroutine to finish before continuing.
        yield return StartCoroutine(pGemBuy.CheckItem());

        // Reopening the continue offer formats the text again, so it shows the gem count as it
        // stands after the purchase step.
        yield return StartCoroutine(_ShowContinueGame(0));
        m_bButtonClicked = false;
    }
}

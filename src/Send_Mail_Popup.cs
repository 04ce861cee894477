/*
 * Runs a popup for writing a mail to one player. SetSendTo must be called first, because it stores
 * the recipient label, the target id and the lobby manager that OpenScene and CloseScene use.
 * OpenScene shows the popup, disables the lobby buttons, opens the on-screen keyboard and starts
 * watching the back key. Text from the keyboard is cleaned, capped and copied into the context
 * label, and Sprite_Send sends it and waits for the network manager before confirming. Every exit
 * goes through CloseScene, which destroys the popup object.
 */
using UnityEngine;
using System.Collections;

public class Send_Mail_Popup : OnClick_Parent
{
    //문자열 키보드
    private TouchScreenKeyboard m_pKeyboard;
    /// <summary>
    /// Maximum mail length in characters; longer keyboard text is cut down to this.
    /// </summary>
    private int m_iLengthLimit = 256;

    private bool m_bIsShow = false;

    private UI_LobbyManager m_pLobbyManager;
    private Transform m_pTransform_Base;

    private string m_strSendTo = string.Empty;

    private UILabel m_pSendTo;
    private UILabel m_pMailContext;

    private UIPanel m_pPanel;

    private long m_lID = 0;

    private bool m_bInit = false;

    public Send_Mail_Popup()
    {
    }

    private void Initialize()
    {
        // Both SetSendTo and OpenScene call this, so the guard keeps the lookups to a single run.
        if (m_bInit == true)
        {
            return;
        }

        m_bInit = true;

        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        m_pTransform_Base = transform.Find("Base");

        m_pPanel = m_pTransform_Base.Find("Panel").GetComponent<UIPanel>();

        m_pSendTo = m_pPanel.transform.Find("Label_To").GetComponent<UILabel>();
        m_pMailContext = m_pPanel.transform.Find("Label_Context").GetComponent<UILabel>();
    }

    public void OpenScene()
    {
        Initialize();

        m_pTransform_Base.gameObject.SetActive(true);

        m_pSendTo.text = m_strSendTo;
        
        // m_pLobbyManager comes from SetSendTo, so calling this before SetSendTo leaves it unset.
        m_pLobbyManager.SetLobbyButtonActive(false);

        ActiveKeyboard();

        m_bIsShow = true;

        StartCoroutine(KeyUpdate());
    }

    private void CloseScene()
    {
        if (m_pKeyboard != null)
        {
            m_pKeyboard.active = false;
            m_pKeyboard = null;
        }

        m_pTransform_Base.gameObject.SetActive(false);

        m_pLobbyManager.SetLobbyButtonActive(true);

        // DestroyImmediate removes the whole popup, which also stops its running coroutines.
        DestroyImmediate(gameObject);
    }

    //문자열 입력
    private void ActiveKeyboard()
    {
        // The keyboard is prefilled with the current context, so reopening it continues the same
        // text.
        m_pKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, true, false, false, string.Empty);
        m_pKeyboard.text = m_pMailContext.text;
        StartCoroutine(_ActiveKeyboard());
    }

    private IEnumerator _ActiveKeyboard()
    {
        while (true)
        {
            // Polled once per frame; both confirm and cancel end the wait, so cancelled text is
            // still copied into the label.
            yield return null;

            //키보드 완료
            if (m_pKeyboard.done == true || m_pKeyboard.wasCanceled == true)
            {
                break;
            }
        }

        char[] split = { '\n', '\t' };

        // Newlines and tabs are passed to RUtil.CheckIgnoreText together with the split characters
        // before the length cap applies.
        if (m_pKeyboard.text.Contains("\n") ||
            m_pKeyboard.text.Contains("\t"))
        {
            m_pKeyboard.text = RUtil.CheckIgnoreText(m_pKeyboard.text, split);
        }

        // Example: 300 characters are cut to the first 256.
        if (m_pKeyboard.text.Length > m_iLengthLimit)
        {
            m_pKeyboard.text = m_pKeyboard.text.Substring(0, m_iLengthLimit);
        }

        m_pMailContext.text = m_pKeyboard.text;

        m_pKeyboard = null;
    }

    public void SetSendTo(UI_LobbyManager pManager, string strNickName, long lID)
    {
        Initialize();

        m_strSendTo = string.Format(StringManager.GetGameString(514001), strNickName);
        
        m_pSendTo.text = m_strSendTo;

        m_lID = lID;
        
        m_pMailContext.text = string.Empty;

        m_pLobbyManager = pManager;
    }

    public override void OnChildClick(string ObjectName)
    {
        if (ObjectName.CompareTo("Sprite_Context_Back") == 0)
        {
            ActiveKeyboard();
        }
        else if (ObjectName.CompareTo("Sprite_Cancel") == 0)
        {
            m_bIsShow = false;
            CloseScene();
        }
        else if (ObjectName.CompareTo("Sprite_Send") == 0)
        {
            // Empty text is not sent, and the popup stays open.
            if (m_pMailContext.text.Length > 0)
            {
                StartCoroutine(SendMail());
            }
        }
    }

    private IEnumerator SendMail()
    {
        GameManager.Instance.ShowLoadingCicle(0.0f, 0.0f, 0.0f, true);

        // The target id, the fixed string A and the text go into the send-mail packet.
        GameManager.Instance.m_pNetworkManager.SendWork(
            GameManager.Instance.m_pPacketParser.Send_SendMail(m_lID,
                                                                "A",
                                                                m_pMailContext.text));

        // Polls every 0.01 s until the network manager reports m_bOK, with no limit on how long it
        // waits.
        while (GameManager.Instance.m_pNetworkManager.m_bOK == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pLobbyManager.CreateMessageBox(StringManager.GetGameString(510005), StringManager.GetGameString(511011), 1, 1);

        GameManager.Instance.HideLoadingCicle(false);

        m_bIsShow = false;
        CloseScene();
    }

    public bool GetIsShow()
    {
        return m_bIsShow;
    }

    private IEnumerator KeyUpdate()
    {
        while (m_bIsShow)
        {
            //안드로이드 백버튼
            if (Input.GetKey(KeyCode.Escape) == true)
            {
                // Closing waits for the key to be released, so one press closes the popup once.
                while (Input.GetKeyUp(KeyCode.Escape) != true)
                {
                    yield return new WaitForEndOfFrame();
                }

                GameManager.Instance.m_pSoundManager.PlayButtonBack();

                m_bIsShow = false;
                CloseScene();
            }

            yield return new WaitForEndOfFrame();
        }
    }
}

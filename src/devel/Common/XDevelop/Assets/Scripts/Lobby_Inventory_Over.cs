/*
 * Slides a panel in from the right that reports how many robots exceed the inventory limit, with
 * three buttons that pass fixed context codes to the lobby manager. OpenWnd activates the object,
 * fills the labels, sets the next lobby type to eLobbyType_Inventory_Over and runs _OpenWnd from
 * 720 to 0; CloseWnd runs it from 0 to 720. A second slide waits for a running one to finish.
 * Clicks are ignored while a slide runs or after SetIsClickable(false).
 */
using UnityEngine;
using System.Collections;

public class Lobby_Inventory_Over : OnClick_Parent
{
    private UILabel m_labelData;

    private UILabel m_labelTarget;
    private UI_LobbyManager m_pLobbyManager;
    private bool m_bIsMoveing = false;
    private bool m_bIsOpen = false;
    private bool m_bIsInit = false;
    private bool m_bIsClickable = true;

    private void Initialize()
    {
        if (m_bIsInit) return;

		GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

        m_labelTarget = transform.Find("Label_Context_1").GetComponent<UILabel>();
        m_labelData = transform.Find("Label_Data").GetComponent<UILabel>();

        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
        m_bIsInit = true;
    }

    void SetData(int iOption)
    {
        // The number of robots over the limit, inserted into the format string from entry 707. For
        // example, 53 robots with room for 50 gives 3; the value is negative when under the limit.
        int iOverCount = InfoMyChar.GetInventoryRobotCount() - InfoMyChar.GetMaxInventorySize();

        string strDefault = StringManager.GetGameString(707, -1);

        // Only options 1 and 4 have a target text; any other option clears the label.
        switch (iOption)
        {
            case 1:
                m_labelTarget.text = StringManager.GetGameString(708, -1);
                break;

            case 4:
                m_labelTarget.text = StringManager.GetGameString(733, -1);
                break;

            default:
                m_labelTarget.text = string.Empty;
                break;
        }

        m_labelData.text = string.Format(strDefault, iOverCount);
    }

    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Awake and Start both call Initialize, and the m_bIsInit guard makes the later call return at
    /// once.
    /// </summary>
    void Awake()
    {
        Initialize();
    }

    public void SetIsClickable(bool bIsClickable)
    {
        m_bIsClickable = bIsClickable;
    }

    public override void OnChildClick(string ObjectName)
    {
        if (!m_bIsClickable)
        {
            return;
        }

        if (m_bIsMoveing) return;
        if (ObjectName == "Btn_1")
        {
            m_pLobbyManager.OnContextClick(310005);
        }
        else if (ObjectName == "Btn_2")
        {
            m_pLobbyManager.OnContextClick(210003);
        }
        else if (ObjectName == "Btn_3")
        {
            m_pLobbyManager.OnContextClick(210005);
        }
    }

    public void OpenWnd(int iOption)
    {
        m_bIsOpen = true;
        // Activation comes before SetData because activating the object for the first time runs
        // Awake, which fills the label references that SetData uses.
        gameObject.SetActive(true);
        
        SetData(iOption);
        UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Inventory_Over);
        StartCoroutine(_OpenWnd(720.0f, 0.0f));
    }

    public void CloseWnd()
    {
        m_bIsOpen = false;
        StartCoroutine(_OpenWnd(0.0f, 720.0f));
    }

    private IEnumerator _OpenWnd (float _fFrom , float _fTo  ) 
    {
        // The panel is placed at x 720 and y 0 first; the first loop step then sets x to _fFrom,
        // so y always ends at 0.
        Vector3 vTemp = transform.localPosition;
        vTemp.x = 720.0f;
        vTemp.y = 0.0f;
        transform.localPosition = vTemp;

        float fDt = 0.0f;
        float fMoveTo = _fTo;
        float fMoveFrom = _fFrom;
        float fDistance = fMoveFrom - fMoveTo;
        float fElapseTime = 0.3f;

        Transform transformTarget = transform;

        // Waits while another slide holds m_bIsMoveing, so two slides don't drive the position in
        // the same frame.
        while (m_bIsMoveing)
        {
            yield return new WaitForEndOfFrame();
        }

        m_bIsMoveing = true;
        while (m_bIsMoveing)
        {
            // Ease-out over 0.3 s: x = from - (from - to) * sin(π/2 · t / 0.3). Opening from 720
            // to 0, t = 0.15 gives 720 - 720 · 0.707 ≈ 211.
            float fSin = Mathf.Sin( ( Mathf.PI / 2.0f ) * fDt / fElapseTime );
            float fNowMoveAmount = fMoveFrom - fDistance * fSin;

            vTemp.x = fNowMoveAmount;
            transformTarget.localPosition = vTemp;

            fDt += Time.deltaTime;
            if (fDt > fElapseTime)
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        m_bIsMoveing = false;

        // Snaps to the exact target, because the loop breaks after the time passes 0.3 s without
        // placing x at the end value.
        vTemp.x = fMoveTo;
        transformTarget.localPosition = vTemp;

        // Deactivates only if OpenWnd was not called again during the close, so reopening
        // mid-close keeps the panel shown.
        if (!m_bIsOpen && transform.localPosition.x == 720.0f)
        {
            gameObject.SetActive(false);
        }
    }
}

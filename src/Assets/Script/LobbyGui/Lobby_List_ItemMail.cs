/*
 * Fills one mail row of a lobby list and handles its input. AdditionalComponentsInitialize must
 * run first, because it finds the child labels, buttons and sprites by name. SetData then writes
 * the sender name, level, elapsed time, icon and button layout for the mail type. For types 1 and
 * 2 it also builds a list of info entries and, when there is more than one, starts _Switch_Info to
 * fade through them. The two switch flags pass control from an old switcher coroutine to a new
 * one. Button clicks either pick the next lobby screen or are forwarded to the owning list, and a
 * long press on the robot sprite opens robot info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lobby_List_ItemMail : Lobby_List_ItemBase
{
    private UILabel m_pID;
    private UILabel m_pLevel;
    private UILabel m_pTimeSpan;
    private UILabel m_pRank;

    private UILabel m_pLabel_Accept;
    private UILabel m_pLabel_Friend;
    private UILabel m_pLabel_Refuse;
    private UILabel m_pLabel_Reception;
    private GameObject m_pBtn_Accept;
    private GameObject m_pBtn_Refuse;
    private GameObject m_pBtn_Reception;
    private UISprite m_pAttribute;

    private Transform        m_pTransform_Parts_Base;
    private List<_TRobotIconInfo> m_pListIconInfo = new List<_TRobotIconInfo>();
    /// <summary>
    /// The three part sprites: slot 0 is shown for HP parts, 1 for attack parts and 2 for heal
    /// parts, as chosen in SetData.
    /// </summary>
    private UISprite[]       m_pSprite_Parts = new UISprite[3];


    /// <summary>
    /// Keeps the _Switch_Info loop running; SetData clears it so a switcher left over from earlier
    /// data stops.
    /// </summary>
    private bool m_bSwitchLabel;
    /// <summary>
    /// True while a _Switch_Info loop is active; a newly started switcher waits until it drops back
    /// to false.
    /// </summary>
    private bool m_bSwitchLabelProceed;

    public Lobby_List_ItemMail() { }

    public override void AdditionalComponentsInitialize()
    {
        m_pID = m_pTransform_Base.Find("Label_ID").GetComponent<UILabel>();
        m_pLevel = m_pTransform_Base.Find("Label_Lv").GetComponent<UILabel>();
        m_pTimeSpan = m_pTransform_Base.Find("Label_TimeSpan").GetComponent<UILabel>();
        m_pRank = m_pTransform_Base.Find("Label_Context").GetComponent<UILabel>();

        m_pLabel_Accept = m_pTransform_Base.Find("Label_Accept").GetComponent<UILabel>();
        m_pLabel_Friend = m_pTransform_Base.Find("Label_Friend").GetComponent<UILabel>();
        m_pLabel_Refuse = m_pTransform_Base.Find("Label_Refuse").GetComponent<UILabel>();
        m_pLabel_Reception = m_pTransform_Base.Find("Label_Reception").GetComponent<UILabel>();
        m_pBtn_Accept = m_pTransform_Base.Find("Btn_Accept").gameObject;
        m_pBtn_Refuse = m_pTransform_Base.Find("Btn_Refuse").gameObject;
        m_pBtn_Reception = m_pTransform_Base.Find("Btn_Reception").gameObject;
        m_pAttribute = m_pTransform_Base.Find("Sprite_Attribute").GetComponent<UISprite>();

        m_pTransform_Parts_Base = m_pTransform_Base.Find("Parts_Base");
        for (int i = 0; i < 3; i++)
        {
            m_pSprite_Parts[i] = m_pTransform_Parts_Base.Find(string.Format("Sprite_Parts_{0}", i)).GetComponent<UISprite>();
        }
    }

    public override void SetData(Lobby_List_DataBase pData)
    {
        Initialize();
        // A fresh list, so a switcher still running from the previous data keeps walking its own
        // list until it notices m_bSwitchLabel is false.
        m_pListIconInfo = new List<_TRobotIconInfo>();
        Lobby_List_DataMail data = (Lobby_List_DataMail)pData;
        m_iIndex = pData.m_iIndex;
        m_iButtonIndex = pData.m_iButtonIndex;
        bool bWithRoboIcon = false;
        m_pLevel.text = "";
        m_pLevel.alpha = 1.0f;
        // The part sprites start hidden and only become visible when the switcher fades their
        // entry.
        for (int i = 0; i < 3; i++)
	    {
            m_pSprite_Parts[i].alpha = 0.0f;
	    }
        m_bSwitchLabel = false;
        //아이디
        m_pLabel_Friend.text = StringManager.GetGameString(513103);
        m_pLabel_Accept.text = StringManager.GetGameString(513104);
        m_pLabel_Refuse.text = StringManager.GetGameString(513105);
        m_pLabel_Reception.text = StringManager.GetGameString(513106);
        m_pID.text = data.m_tMail.m_pFriend.m_strFriendName;

        // Shortens the name until its rendered width is at most 230. Each pass drops one more
        // trailing character and appends "....", re-reading the width after the text changes. For
        // example, a 12-character name that is too wide becomes its first 11 characters plus
        // "....", then its first 10, and so on.
        float fx_Size = m_pID.relativeSize.x * m_pID.transform.localScale.x;;
        string strSourceText = data.m_tMail.m_pFriend.m_strFriendName;
        int iCount = 0;
        while (fx_Size > 230)
        {
            iCount++;
            m_pID.text = strSourceText.Substring(0, strSourceText.Length - iCount) + "....";
            fx_Size = m_pID.relativeSize.x * m_pID.transform.localScale.x;
        }
        // 레벨

        m_pLevel.text = StringManager.GetGameString(511001) + data.m_tMail.m_pFriend.m_tRobot.m_iLevel.ToString();
        
        //멘트
        System.DateTime TimeNow = RUtil.GetTimeNow();
        // Picks the largest non-zero unit: 1 day 3 hours uses the day format with "1". Under a
        // minute falls through to the minute format with 1, so a mail a few seconds old reads as
        // one minute.
        System.TimeSpan Time = TimeNow.Subtract(data.m_tMail.m_TimeAdd);
        if (Time.Days > 0)
        {
            m_pTimeSpan.text = string.Format(StringManager.GetGameString(511006), Time.Days.ToString());
        }
        else if (Time.Hours > 0)
        {
            m_pTimeSpan.text = string.Format(StringManager.GetGameString(511005), Time.Hours.ToString());
        }
        else if (Time.Minutes > 0)
        {
            m_pTimeSpan.text = string.Format(StringManager.GetGameString(511004), Time.Minutes.ToString());
        }
        else
        {
            m_pTimeSpan.text = string.Format(StringManager.GetGameString(511004), 1);
        }
        //로봇 이미지
        switch (data.m_tMail.m_iType)
        { 
            // Types 1 and 2 show the friend's robot icon and an attribute sprite chosen by
            // m_iStarRobot. Values other than 1, 5 and 9 leave the attribute sprite unchanged.
            case 1:
            case 2:
                bWithRoboIcon = true;
                GameManager.Instance.m_pABManager.SetRobotIcon(data.m_tMail.m_pFriend.m_tRobot.m_iRobotIndex, m_pSprite_RoboSprite);
                switch (data.m_tMail.m_pFriend.m_iStarRobot)
                {
                    case 1:
                        m_pAttribute.spriteName = "icon_skill_01";
                        break;
                    case 5:
                        m_pAttribute.spriteName = "icon_skill_03";
                        break;
                    case 9:
                        m_pAttribute.spriteName = "icon_skill_02";
                        break;
                }
                break;
            // Other types hide the attribute sprite and use a fixed icon index instead of the
            // friend's robot.
            case 4:
                m_pAttribute.gameObject.SetActive(false);
                GameManager.Instance.m_pABManager.SetRobotIcon(9996, m_pSprite_RoboSprite);
                break;
            default:
                m_pAttribute.gameObject.SetActive(false);
                GameManager.Instance.m_pABManager.SetRobotIcon(9997, m_pSprite_RoboSprite);
                break;
        }

        switch (data.m_tMail.m_iType)
        {
            case 1:
                // The context is cut to at most 10 characters, and "..." is always appended, even
                // when the text is short: "abc" becomes "abc...".
                int iStrLen = data.m_tMail.m_strContext.Length;
                if (iStrLen > 10)
                    iStrLen = 10;
                m_pRank.text = data.m_tMail.m_strContext.Substring(0, iStrLen) + "...";
                m_pSprite_BackGround.atlas = data.m_pBackground_Atlas;
                m_pSprite_BackGround.spriteName = "list_manage";

                m_pBtn_Accept.SetActive(false);
                m_pBtn_Refuse.SetActive(false);
                m_pBtn_Reception.SetActive(true);

                m_pLabel_Accept.gameObject.SetActive(false);
                m_pLabel_Refuse.gameObject.SetActive(false);
                m_pLabel_Friend.gameObject.SetActive(false);
                m_pLabel_Reception.gameObject.SetActive(true);
                break;
            // Type 2 shows accept and refuse buttons with their labels; the other branches show
            // only the reception button.
            case 2:
                m_pRank.text = StringManager.GetGameString(511002) + data.m_tMail.m_pFriend.m_iLevel.ToString();
                m_pSprite_BackGround.atlas = data.m_pBackground_Atlas;
                m_pSprite_BackGround.spriteName = "list_friend2";

                m_pBtn_Accept.SetActive(true);
                m_pBtn_Refuse.SetActive(true);
                m_pBtn_Reception.SetActive(false);

                m_pLabel_Accept.gameObject.SetActive(true);
                m_pLabel_Refuse.gameObject.SetActive(true);
                m_pLabel_Friend.gameObject.SetActive(true);
                m_pLabel_Reception.gameObject.SetActive(false);
                break;
            default:
                // The default branch also clears the level text. Because bWithRoboIcon stays false
                // here, the level label is not refilled later.
                m_pLevel.text = "";
                int iStrLen2 = data.m_tMail.m_strContext.Length;
                if (iStrLen2 > 10)
                    iStrLen2 = 10;
                m_pRank.text = data.m_tMail.m_strContext.Substring(0, iStrLen2) + "...";
                m_pSprite_BackGround.atlas = data.m_pBackground_Atlas;
                m_pSprite_BackGround.spriteName = "list_manage";

                m_pBtn_Accept.SetActive(false);
                m_pBtn_Refuse.SetActive(false);
                m_pBtn_Reception.SetActive(true);

                m_pLabel_Accept.gameObject.SetActive(false);
                m_pLabel_Refuse.gameObject.SetActive(false);
                m_pLabel_Friend.gameObject.SetActive(false);
                m_pLabel_Reception.gameObject.SetActive(true);
               break;
        }

        // Builds up to three info entries. The first is the level text and the second the orange
        // plus value when GetAllPlus is above zero; both share the level label, so they take turns
        // in it. The third holds the part sprites whose HP, attack or heal value is above zero.
        if (bWithRoboIcon)
        {
            _TRobotIconInfo pInfo = new _TRobotIconInfo();
            pInfo.m_iType = 1;
            pInfo.m_strInfo = StringManager.GetGameString(511001) + data.m_tMail.m_pFriend.m_tRobot.m_iLevel.ToString();
            pInfo.m_listInfoWidget = new List<UIWidget>();
            pInfo.m_listInfoWidget.Add(m_pLevel);
            m_pListIconInfo.Add(pInfo);

            m_pLevel.text = pInfo.m_strInfo;

            if (data.m_tMail.m_pFriend.m_tRobot.GetAllPlus() > 0)
            {
                pInfo = new _TRobotIconInfo();
                pInfo.m_iType = 1;
                pInfo.m_strInfo = "[FFA500]+" + data.m_tMail.m_pFriend.m_tRobot.GetAllPlus().ToString() + "[FFFFFF]";
                pInfo.m_listInfoWidget = new List<UIWidget>();
                pInfo.m_listInfoWidget.Add(m_pLevel);
                m_pListIconInfo.Add(pInfo);
            }


            if (data.m_tMail.m_pFriend.m_tRobot.GetAllParts() > 0)
            {
                pInfo = new _TRobotIconInfo();
                // Type 2 entries are only faded, while type 1 entries also rewrite their label
                // text when they become current.
                pInfo.m_iType = 2;
                pInfo.m_listInfoWidget = new List<UIWidget>();
                if (data.m_tMail.m_pFriend.m_tRobot.GetPartsHP() > 0)
                {
                    pInfo.m_listInfoWidget.Add(m_pSprite_Parts[0]);
                }
                if (data.m_tMail.m_pFriend.m_tRobot.GetPartsAtk() > 0)
                {
                    pInfo.m_listInfoWidget.Add(m_pSprite_Parts[1]);
                }
                if (data.m_tMail.m_pFriend.m_tRobot.GetPartsHeal() > 0)
                {
                    pInfo.m_listInfoWidget.Add(m_pSprite_Parts[2]);
                }
                m_pListIconInfo.Add(pInfo);
            }

            // With a single entry the level text set above stays static and no switcher runs.
            if (m_pListIconInfo.Count > 1)
            {
                StartCoroutine(_Switch_Info(m_pListIconInfo));
            }
        }
    }

    private IEnumerator _Switch_Info(List<_TRobotIconInfo> listIconInfo)
    {
        // Waits for any earlier switcher to see m_bSwitchLabel false and exit before this one
        // takes over the shared widgets.
        while (m_bSwitchLabelProceed)
        {
            yield return new WaitForEndOfFrame();
        }
        m_bSwitchLabel = true;

        float fDt = 0.0f;
        float fEt = 1.0f;
        int iSelectedInfo = 0;

        while (m_bSwitchLabel)
        {
            m_bSwitchLabelProceed = true;

            // Fades the current entry's widgets, with fPer computed as one minus an eased value of
            // fDt over fEt. With fEt at 1.0, each entry gets about one second.
            float fPer = 1.0f - RUtil.CircularEaseIn(fDt, fEt, 0.0f, 1.0f);
            foreach (UIWidget pWidget in listIconInfo[iSelectedInfo].m_listInfoWidget)
            {
                pWidget.alpha = fPer;
            }

            // Moves to the next entry, wrapping to 0 after the last. The widgets of the entry just
            // left keep the last alpha they were given.
            if (fDt > fEt)
            {
                fDt = 0.0f;
                iSelectedInfo++;
                if (iSelectedInfo >= listIconInfo.Count)
                {
                    iSelectedInfo = 0;
                }

                if (listIconInfo[iSelectedInfo].m_iType == 1)
                {
                    foreach (UIWidget pWidget in listIconInfo[iSelectedInfo].m_listInfoWidget)
                    {
                        ((UILabel)pWidget).text = listIconInfo[iSelectedInfo].m_strInfo;
                    }
                }
            }

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }
        // Lets a waiting switcher start once this loop ends.
        m_bSwitchLabelProceed = false;
    }

    public override void OnChildClick(string ObjectName)
    {
        // Clicks are ignored with no owning list or while it is click-locked.
        if (m_pLobby_List == null || m_pLobby_List.IsClickLocked)
            return;

        // Clearing the pressed flag ends any running OnPressCheck, so a click does not also open
        // robot info.
        m_bPressed = false;

        if (ObjectName.CompareTo("Btn_Accept") == 0)
        {
            // When the friend count has reached the maximum, a message box is shown and accepting
            // is blocked.
            if (InfoMyChar.GetMaxFriend() <= InfoMyChar.GetFriendCount())
            {
                m_pLobby_List.GetLobbyManager().CreateMessageBox("", StringManager.GetGameString(3008), 1, 1);   
                return;
            }
            InfoMyChar.m_bIsAccept = true;
            UI_LobbyManager.m_iContextIndex = m_iButtonIndex;
            UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Show_Friend_Reception);
        }
        else if (ObjectName.CompareTo("Btn_Refuse") == 0)
        {
            InfoMyChar.m_bIsAccept = false;
            UI_LobbyManager.m_iContextIndex = m_iButtonIndex;
            UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Show_Friend_Reception);
        }
        else if (ObjectName.CompareTo("Btn_Reception") == 0)
        {
            UI_LobbyManager.m_iContextIndex = m_iButtonIndex;
            UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Show_Mail);
        }
        else
        {
            // Any other child click is forwarded to the list as "OnClick" with this row's index.
            m_pLobby_List.SendMessage("OnClick", m_iIndex);
        }
    }

    public override void OnChildPress(string ObjectName, bool bPressed)
    {
        if (m_pLobby_List == null)
            return;

        m_bPressed = bPressed;

        // A press on the robot sprite starts the long-press timer instead of forwarding press and
        // release to the list.
        if (ObjectName == "Sprite_RoboSprite")
        {
            if (m_bPressed)
            {
                StartCoroutine(OnPressCheck());
            }
        }
        else
        {
            if (bPressed)
                m_pLobby_List.SendMessage("OnPress", m_iIndex);
            else
                m_pLobby_List.SendMessage("OnRelease", m_iIndex);
        }
    }

    private IEnumerator OnPressCheck()
    {
        float fDt = 0.0f;
        while (m_bPressed)
        {
            // After more than 0.6 seconds held, the flag is cleared so the loop ends after this
            // frame, and robot info opens unless the robot index is 9999. The mail is looked up by
            // m_iButtonIndex modulo 1000, for example 1003 gives 3.
            if (fDt > 0.6f)
            {
                m_bPressed = false;
                _TMail pMail = InfoMyChar.GetMailData(m_iButtonIndex % 1000);
                if (pMail.m_pFriend.m_tRobot.m_iRobotIndex != 9999)
                {
                    UI_LobbyManager pLobbyManager = m_pLobby_List.GetLobbyManager();
                    _TMail tMail = InfoMyChar.GetMailData(m_iButtonIndex % 1000);
                    pLobbyManager.ShowRoboInfo(tMail.m_pFriend.m_tRobot, true);
                }
            }
            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }
    }
}

/*
 * Shows a 30-day login bonus calendar in the lobby and stamps each day the player has logged in.
 * Initialize builds the icon grid once, starts loading the sprite atlases, then runs _FileCheck,
 * which takes the bonus table from a local cache file or asks the server for it. Once the data is
 * ready, SetIcon fills the grid and sets m_bIsIconOK, which _ShowBonus waits for before animating
 * today's stamp. The table itself lives in the shared InfoMyChar.Info_DayBonusList, keyed by day
 * number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using UnityEngine;

/// <summary>
/// One beginner reward entry: a day, a reward type and an amount.
/// </summary>
public struct _TReward_Beginner
{
    public int m_iDay;
    public int m_iRewardType;
    public int m_iRewardNum;

    /// <summary>
    /// Reads three consecutive int blocks in the fixed order day, type, amount, so the source data
    /// must list them in that order.
    /// </summary>
    public void GetFromTextParser(TextParser pParser)
    {
        m_iDay = pParser.ReadBlockInt();
        m_iRewardType = pParser.ReadBlockInt();
        m_iRewardNum = pParser.ReadBlockInt();
    }
}

public struct _TDayBonus_Beginer
{
    // Refereance member.
    public int m_iDay;
    public Transform m_pTransform_DayIcon;
    public UISprite m_pSprite_Back;
    public UISprite m_pSprite_Bonus;
    public UISprite m_pSprite_Mark;
    public UILabel m_pLabel_Day;
    public UILabel m_pLabel_Quality;

    /// <summary>
    /// Finds the five child widgets by exact child name, so a renamed child in the prefab makes
    /// Find return null and the GetComponent call throw.
    /// </summary>
    public void SetData(int iDay, Transform pTransform)
    {
        m_iDay = iDay;
        m_pTransform_DayIcon = pTransform;
        m_pSprite_Back = m_pTransform_DayIcon.Find("Sprite_Back").GetComponent<UISprite>();
        m_pSprite_Bonus = m_pTransform_DayIcon.Find("Sprite_Bonus").GetComponent<UISprite>();
        m_pSprite_Mark = m_pTransform_DayIcon.Find("Sprite_Mark").GetComponent<UISprite>();
        m_pLabel_Day = m_pTransform_DayIcon.Find("Label_Day").GetComponent<UILabel>();
        m_pLabel_Quality = m_pTransform_DayIcon.Find("Label_Quality").GetComponent<UILabel>();

        // A new icon starts blank; only the back sprite and day label are left as the prefab has
        // them.
        m_pSprite_Bonus.gameObject.SetActive(false);
        m_pSprite_Mark.gameObject.SetActive(false);
        m_pLabel_Quality.gameObject.SetActive(false);
    }
}

/// <summary>
/// Any child click closes the popup (see OnChildClick).
/// </summary>
public class Lobby_Login_Bonus : OnClick_Parent
{
    private string m_strFullPath = string.Empty;
    private int m_iLoginDay = 1;
    /// <summary>
    /// Server modification stamp read from the first line of the cache file; LoadFile compares it
    /// with the static m_lLastModify.
    /// </summary>
    private long m_lLastModify_local;
    private int m_iMonth;
    public bool m_bShow = false;

    private UI_LobbyManager m_pLobbyManager;
    
    // Each day 1.
    private bool m_bIsInit = false;
    private bool m_bIsDataOK = false;
    private bool m_bIsIconOK = false;
    /// <summary>
    /// Static so it can be read before this popup exists; a mismatch with the cached stamp forces a
    /// refetch.
    /// </summary>
    public static long m_lLastModify = 0;
    private UIPanel m_pPanel;

    private List<_TDayBonus> m_pListDayBonusIcon = new List<_TDayBonus>();  // 0 : Day1.
    /// <summary>
    /// Grid cell spacing in local units, used as the step between day icons.
    /// </summary>
    private float m_fBack_Width = 86f;
    private float m_fBack_Height = 126f;

    // Each month.
    private UISprite m_pSpriteCI;
    private UISprite m_pSprite_OK;
    private Transform m_pTransform_BonusIcon_base;
    private GameObject m_pGameObject_DayIcon;
    private bool m_bResourceLoadComplete = false;
    private bool m_bDestroying = false;

    /// <summary>
    /// Polls every 0.01 s until the asset bundle manager hands back the atlas, then binds it to
    /// every day icon, so it must run after Initialize has filled m_pListDayBonusIcon.
    /// </summary>
    IEnumerator LoadResource()
    {
        // Load resources.
        UIAtlas pAtlas1 = null;

        while (false == GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_06", out pAtlas1))
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        foreach (_TDayBonus dayBonus in m_pListDayBonusIcon)
        {
            dayBonus.m_pSprite_Back.atlas = pAtlas1;
            dayBonus.m_pSprite_Bonus.atlas = pAtlas1;
            // Mark and OK sprites come from the lobby manager's atlas rather than the bundle.
            dayBonus.m_pSprite_Mark.atlas = m_pLobbyManager.GetAtlas("Lobby_01");
        }

        m_pSprite_OK.atlas = m_pLobbyManager.GetAtlas("Lobby_01");

        m_bResourceLoadComplete = true;
    }

    /// <summary>
    /// Does nothing if LoadResource never finished, because then no atlas was bound and there is
    /// nothing to release.
    /// </summary>
    void OnDestroy()
    {
        // 중복 Destroy가 될경우 리소스 참조 횟수가 꼬일 수 있어 한번 Destroy 후 Destroy를 막는다.
        if (m_bDestroying || false == m_bResourceLoadComplete)
        {
            return;
        }
        m_bDestroying = true;

        foreach (_TDayBonus dayBonus in m_pListDayBonusIcon)
        {
            dayBonus.m_pSprite_Back.atlas = null;
            dayBonus.m_pSprite_Bonus.atlas = null;
            dayBonus.m_pSprite_Mark.atlas = null;
        }

        m_pSprite_OK.atlas = null;

        m_bResourceLoadComplete = false;
    }

    /// <summary>
    /// The guard flag is only set at the end of _FileCheck, after data and icons are both ready.
    /// </summary>
    private void Initialize()
    {
        if (m_bIsInit)
        {
            return;
        }

        m_pGameObject_DayIcon = Resources.Load("Prefeb/Lobby/DayIcon") as GameObject;
        m_pTransform_BonusIcon_base = transform.Find("Panel_LogIn_Bonus/BonusIcon_Base");
        m_pPanel = transform.Find("Panel_LogIn_Bonus").GetComponent<UIPanel>();

        m_pSprite_OK = transform.Find("Panel_LogIn_Bonus/Background_Base/Button_OK/Sprite_OK").GetComponent<UISprite>();

        _TDayBonus pDayBonus;
        pDayBonus = new _TDayBonus();
        // Lays out 30 icons in five rows of six. Row = iCount / 6 uses integer division; for
        // example, iCount 13 gives row 2 and column 1, so fPosY is 0 and fPosX is -1.5, placing
        // the icon at (-129, 0).
        for (int iCount = 0; iCount < 30; iCount++)
        {
            GameObject pObject = Instantiate(m_pGameObject_DayIcon) as GameObject;

            pObject.name = string.Format("DayIcon_{0:00}", iCount + 1);
            pObject.transform.parent = m_pTransform_BonusIcon_base;
            pObject.transform.localScale = Vector3.one;

            float fPosY = 2 - (iCount / 6);
            float fPosX = (iCount % 6) - 2.5f;
            pObject.transform.localPosition = new Vector3(fPosX * m_fBack_Width, fPosY * m_fBack_Height, 0.0f);

            // Day numbers are 1-based while list indices are 0-based, so day d sits at index d -
            // 1.
            pDayBonus.SetData(iCount + 1, pObject.transform);
            m_pListDayBonusIcon.Add(pDayBonus);
        }

        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
        StartCoroutine(LoadResource());
        
        // Cache file format: a modification stamp line, a month line, then one tab-separated line
        // per day holding day, bonus item and quality.
        m_strFullPath = Application.persistentDataPath + "/Login_Bonus";
        m_iMonth = RUtil.GetTimeNow().Month;
        m_iLoginDay = InfoMyChar.Info_iLoginCount;
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        // Runs asynchronously, so Initialize returns before the calendar is filled.
        StartCoroutine(_FileCheck());
    }

    /// <summary>
    /// Sequence: get the data, wait for m_bIsDataOK, draw icons, wait for m_bIsIconOK, then mark
    /// the popup initialized.
    /// </summary>
    private IEnumerator _FileCheck()
    {
        if (false == File.Exists(m_strFullPath))
        {
            RequestLoginBonus();
        }
        else
        {
            LoadFile();
        }

        while (false == m_bIsDataOK)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        SetIcon();

        while (false == m_bIsIconOK)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_bIsInit = true;
    }

    /// <summary>
    /// Shows a blocking loading circle, sends the login event list request and polls the network
    /// manager's m_bOK flag every 0.01 s.
    /// </summary>
    private IEnumerator _RequestLoginBonus()
    {
        GameManager.Instance.ShowLoadingCicle(0.0f, 0.0f, 0.0f, true);
        GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_GetLoginEventList());
        while(false == GameManager.Instance.m_pNetworkManager.m_bOK)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // Saves whatever Info_DayBonusList holds at this point, then releases _FileCheck by
        // setting m_bIsDataOK.
        SaveFile();
        m_bIsDataOK = true;
        GameManager.Instance.HideLoadingCicle(false);
    }

    private void RequestLoginBonus()
    {
        // Cleared first so rows from an earlier load cannot mix with the server reply.
        InfoMyChar.Info_DayBonusList.Clear();
        StartCoroutine(_RequestLoginBonus());
    }

    /// <summary>
    /// Rebuilds Info_DayBonusList from the cache, then decides whether the cache can be used or the
    /// server must be asked again.
    /// </summary>
    private void LoadFile()
    {
        InfoMyChar.Info_DayBonusList.Clear();
        _DailyBonus pDayBonus = new _DailyBonus();
        bool bLoadSuccess = true;
        try
        {
            using (StreamReader sr = new StreamReader(m_strFullPath))
            {
                String line = sr.ReadLine();
                // Unparsable header lines leave the stamp or month at 0, which later forces a
                // refetch.
                long.TryParse(line, out m_lLastModify_local);
                line = sr.ReadLine();
                Int32.TryParse(line, out m_iMonth);

                while ((line = sr.ReadLine()) != null)
                {
                    // A blank line ends the day list.
                    if (String.IsNullOrEmpty(line))
                    {
                        break;
                    }

                    string[] stringArray = line.Split(new char[] { '\t' });
                    // A line with fewer than three tab fields marks the whole cache as bad.
                    if (3 > stringArray.Length)
                    {
                        bLoadSuccess = false;
                        break;
                    }

                    int iData1 = 0;
                    int iData2 = 0;
                    int iData3 = 0;

                    if (Int32.TryParse(stringArray[0], out iData1))
                    {
                        pDayBonus.m_iDay = iData1;
                    }

                    if (Int32.TryParse(stringArray[1], out iData2))
                    {
                        pDayBonus.m_iBonusItem = iData2;
                    }

                    if (Int32.TryParse(stringArray[2], out iData3))
                    {
                        pDayBonus.m_iQuality = iData3;
                    }

                    // Rows whose day is 0 or fails to parse are skipped.
                    if (0 != iData1)
                    {
                        InfoMyChar.Info_DayBonusList.Add(pDayBonus.m_iDay, pDayBonus);
                    } 
                }
            }
        }
        catch (Exception)
        {
        }

        // A stale stamp takes priority; otherwise a new month or a malformed row refetches; only a
        // current, well-formed cache sets m_bIsDataOK directly.
        if(m_lLastModify_local != m_lLastModify)
        {
            RequestLoginBonus();
        }
        else if (m_iMonth != RUtil.GetTimeNow().Month || false == bLoadSuccess)
        {
            // The current month is stored so the next SaveFile writes it to the cache.
            m_iMonth = RUtil.GetTimeNow().Month;
            RequestLoginBonus();
        }
        else
        {
            m_bIsDataOK = true;
        }
    }

    /// <summary>
    /// Writes the same format that LoadFile reads, replacing any existing file.
    /// </summary>
    private void SaveFile()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("{0}", m_lLastModify);
        sb.AppendLine();
        sb.AppendFormat("{0}", m_iMonth);
        sb.AppendLine();

        foreach (int iKey in InfoMyChar.Info_DayBonusList.Keys)
        {
            _DailyBonus pDayBonus = InfoMyChar.Info_DayBonusList[iKey];
            sb.AppendFormat("{0}\t{1}\t{2}", pDayBonus.m_iDay, pDayBonus.m_iBonusItem, pDayBonus.m_iQuality);
            sb.AppendLine();
        }

        StreamWriter sw = File.CreateText(m_strFullPath);
        sw.Write(sb.ToString());
        sw.Close();
    }

    // Should have filled data.
    private void SetIcon()
    {
        // Set Data.
        for (int iCount = 1; iCount <= 30; iCount++)
        {
            // Days with no entry keep type 0, which gives an empty sprite name and leaves the
            // quality label hidden.
            int iType = 0;
            // Bonus has value.
            if(InfoMyChar.Info_DayBonusList.ContainsKey(iCount))
            {
                iType = InfoMyChar.Info_DayBonusList[iCount].m_iBonusItem;
                // The "#,#" format groups thousands, so 1500 shows as "1,500" and 0 shows as an
                // empty string.
                m_pListDayBonusIcon[iCount - 1].m_pLabel_Quality.text = string.Format("{0:#,#}", InfoMyChar.Info_DayBonusList[iCount].m_iQuality);
            }

            m_pListDayBonusIcon[iCount - 1].m_pSprite_Bonus.spriteName = GetBonusSprite(iType);
            m_pListDayBonusIcon[iCount - 1].m_pSprite_Bonus.MakePixelPerfect();
            // Forced to 60 by 60 after MakePixelPerfect so every bonus sprite fills the same box
            // regardless of its native size.
            m_pListDayBonusIcon[iCount - 1].m_pSprite_Bonus.width = 60;
            m_pListDayBonusIcon[iCount - 1].m_pSprite_Bonus.height = 60;

            // The bracketed hex prefix is NGUI colour markup for the day number.
            m_pListDayBonusIcon[iCount - 1].m_pLabel_Day.text = "[FFB700]" + iCount.ToString();

            // Set Active.
            if(0 != iType)
            {
                m_pListDayBonusIcon[iCount - 1].m_pSprite_Bonus.gameObject.SetActive(true);
                m_pListDayBonusIcon[iCount - 1].m_pLabel_Quality.gameObject.SetActive(true);
            }
            else
            {
                m_pListDayBonusIcon[iCount - 1].m_pLabel_Day.gameObject.SetActive(true);
            }
        }

        int iNowDay = m_iLoginDay;

        // Bug. Invalid login count.
        if(iNowDay > 30)
        {
            // Caps the stamp loop at 30 so it cannot index past the last icon.
            iNowDay = 30;
        }

        for (int iCount = 0; iCount < iNowDay; iCount++)
        {
            // Info_Type 1, 5 and 9 map to marks 1 to 3; any other value falls through to 0, which
            // GetMarkSprite treats as its default. For example, Info_Type 5 gives id 2, which is
            // "Stamp_04".
            int iID = 0;
            switch (InfoMyChar.Info_Type)
            {
                case 1:
                    iID = 1;
                    break;

                case 5:
                    iID = 2;
                    break;

                case 9: 
                    iID = 3;
                    break;
            }

            m_pListDayBonusIcon[iCount].m_pSprite_Mark.spriteName = GetMarkSprite(iID);
            m_pListDayBonusIcon[iCount].m_pSprite_Mark.MakePixelPerfect();
            m_pListDayBonusIcon[iCount].m_pSprite_Mark.gameObject.SetActive(true);
        }

        // 패널 투명도.
        m_pPanel.alpha = 1.0f;

        // Releases _FileCheck and _ShowBonus, which both poll this flag.
        m_bIsIconOK = true;
    }

    /// <summary>
    /// Maps a bonus item type to a sprite name; 0 and unknown types return an empty name.
    /// </summary>
    private string GetBonusSprite(int iType)
    {
        switch (iType)
        {
            // 골드
            case 1: return "Stamp_06";
            // 보석
            case 2: return "Stamp_09";
            // 배틀 코인
            case 3: return "Stamp_07";
            // 배틀 포인트
            case 4: return "battle_point";
            // 전투 아이템 1 (전투 회복제)
            case 5: return "Stamp_11";
            // 전투 아이템 2 (에너지 드링크)
            case 6: return "Stamp_12";
            // 전투 아이템 3 (식량)
            case 7: return "Stamp_13";
            // 전투 아이템 4 (배틀 키트)
            case 8: return "Stamp_14";
            // 전투 아이템 5 (전투 시작 포션)
            case 9: return "Stamp_15";
            // 전투 아이템 6 (배틀 포인트 부스터(30분))
            case 10: return "Stamp_16";
        }

        return string.Empty;
    }

    /// <summary>
    /// Groups 0 to 29 into five background ranges; any other value, including negatives, gets
    /// "login_event01".
    /// </summary>
    private string GetBackSprite(int iType)
    {
        switch(iType)
        {
            case 0: case 1: case 2: case 3: case 4: case 5: case 6: return "login_event02";
            case 7: case 8: case 9: case 10: case 11: case 12: case 13: return "login_event03";
            case 14: case 15: case 16: case 17: case 18: case 19: return "login_event04";
            case 20: case 21: case 22: case 23: case 24: case 25: case 26: return "login_event05";
            case 27: case 28: case 29: return "login_event06";
        }
        return "login_event01";
    }

    /// <summary>
    /// Values 1 to 5 each pick a stamp; anything else returns the same sprite as 1.
    /// </summary>
    private string GetMarkSprite(int iAttribute)
    {
        switch (iAttribute)
        {
            case 1:
                return "Stamp_01";

            case 2:
                return "Stamp_04";

            case 3:
                return "Stamp_05";

            case 4:
                return "Stamp_03";

            case 5:
                return "Stamp_02";
        }
        return "Stamp_01";
    }

    /// <summary>
    /// Calls Initialize first so the grid and lobby manager exist before they are used.
    /// </summary>
    public void ShowBonus()
    {
        Initialize();
        m_pLobbyManager.SetLobbyButtonActive(false);
        m_bShow = true;

        // Today's stamp is animated only while the login count is inside the 30-day grid.
        if (m_iLoginDay <= 30)
        {
            StartCoroutine(_ShowBonus(m_pListDayBonusIcon[m_iLoginDay - 1].m_pSprite_Mark));
        }
    }

    /// <summary>
    /// Over one second, scales the stamp from six times its size back to normal and fades its alpha
    /// from 0 to 0.5.
    /// </summary>
    private IEnumerator _ShowBonus(UISprite pSprite)
    {
        while (!m_bIsIconOK)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        float fDt = 0.0f;
        float fEt = 1.0f;
        float fScale = 5.0f;
        float fPer = 0.0f;

        Vector3 vScale = pSprite.transform.localScale;

        pSprite.alpha = 0.0f;
        // Starts at (1 + fScale) = 6 times the original scale.
        pSprite.transform.localScale = vScale * (1 + fScale);

        while (fDt < fEt)
        {
            // Quintic ease-in keeps the stamp large for most of the second and shrinks it late; at
            // half time t^5 is 0.03125, giving a scale factor of about 5.84.
            fPer = QuinticEaseIn(fDt, fEt, 0.0f, 1.0f);

            pSprite.transform.localScale = vScale * (1 + (fScale * (1 - fPer)));

            // Alpha rises linearly, so it reaches only 0.5 at the end.
            fPer = 0.5f * fDt / fEt;
            pSprite.alpha = fPer;

            yield return new WaitForEndOfFrame();
            fDt += Time.deltaTime;
        }

        // Snaps to exact final values because the last frame's elapsed time can overshoot or fall
        // short of one second.
        pSprite.transform.localScale = vScale;
        pSprite.alpha = 0.5f;
    }

    /// <summary>
    /// Every button under this object closes the popup and re-enables the lobby buttons.
    /// </summary>
    public override void OnChildClick(string ObjectName)
    {
		Debug.Log (ObjectName);

        m_pLobbyManager.SetLobbyButtonActive(true);
        m_bShow = false;
        this.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns StartValue + EndValue * (t / d)^5, so EndValue acts as the total change; with 0 and
    /// 1 it is plain t^5.
    /// </summary>
    public float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;
        return EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + StartValue;
    }

    /// <summary>
    /// Mirror of the ease-in: StartValue + EndValue * ((t / d - 1)^5 + 1); at half time this gives
    /// 0.96875 of the change.
    /// </summary>
    public float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;
        fNowTime--;
        return EndValue * (fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + 1) + StartValue;
    }
}

/*
 * Shows the beginner login-bonus popup in the lobby: a row of seven day icons plus a panel
 * describing today's and tomorrow's reward, or only the current reward once seven days have passed
 * since first login. ShowBonus is the entry point. It runs Initialize once to build the icons,
 * read the reward table and start atlas loading, then fills the text, stamps the icons and
 * animates today's stamp. Reward entries are indexed by day number, so m_Reward is read at indices
 * 1 through 7, plus one past the current day. Clicking any child closes the popup and hands
 * control back to the lobby manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Login_Bonus_NewBeginner : OnClick_Parent
{
    long m_lLastModify_local;
    public static long m_lLastModify = 0;
    int m_iMonth;

    /// <summary>
    /// One entry per day icon, in day order; SetIcon and ShowBonus index it with day minus one.
    /// </summary>
    List<_TDayBonus_Beginer> m_pListDayBonusIcon = new List<_TDayBonus_Beginer>();
    /// <summary>
    /// Reward rows from the Newcomer text asset, indexed directly by day number, so index 0 is
    /// never read by the day logic here.
    /// </summary>
    List<_TReward_Beginner> m_Reward = new List<_TReward_Beginner>();

    string m_strFullPath = string.Empty;

    /// <summary>
    /// Number of bonus days granted so far; ShowBonus clamps it to at least 1.
    /// </summary>
    int m_iLoginDay = 1;
    /// <summary>
    /// Days elapsed since first login; ShowBonus raises it to at least m_iLoginDay, and 7 or more
    /// switches to the last-day layout.
    /// </summary>
    int m_iSinceDay = 1;

    /// <summary>
    /// True while the popup is shown; set in ShowBonus and cleared in OnChildClick.
    /// </summary>
    public bool m_bShow;
    private bool m_bIsInit = false;
    private bool m_bIsDataOK = false;
    private bool m_bIsIconOK = false;

    private UI_LobbyManager m_pLobbyManager = null;

    #region UI

    UIPanel m_pPanel;

    // Title
    UISprite m_pSprite_Today;
    UISprite m_pSprite_NextDay;
    UISprite m_pSprite_LastDay;
    UISprite m_pSprite_Arrow;

    UILabel m_pLabel_Today;
    UILabel m_pLabel_Nextday;
    UILabel m_pLabel_Lastday;

    UILabel m_pLabel_Today_Num;
    UILabel m_pLabel_Nextday_Num;
    UILabel m_pLabel_Lastday_Num;

    UILabel m_pLabel_Title;

    UILabel m_pLabel_LoginDay;
    UILabel m_pLabel_Text1;
    UILabel m_pLabel_Text2;
    UILabel m_pLabel_Text3;

    UISprite m_pSpriteCI;

    UISprite m_pSprite_OK;

    Transform m_pTransform_BonusIcon_base;

    GameObject m_pGameObject_DayIcon;

    /// <summary>
    /// Horizontal and vertical spacing used to place the day icons in Initialize.
    /// </summary>
    float m_fBack_Width = 86;
    float m_fBack_Height = 126;

    #endregion

    #region 리소스 코루틴 관련
    /// <summary>
    /// Set once LoadResource has assigned the atlases; OnDestroy clears the sprite atlases only
    /// when this is true.
    /// </summary>
    bool m_bResourceLoadComplete = false;
    /// <summary>
    /// Polls the asset-bundle manager every 0.01 seconds until both lobby atlases are available,
    /// then assigns the first to the backgrounds, bonus sprites and title sprites, and the second
    /// to the stamp marks and the OK sprite.
    /// </summary>
    IEnumerator LoadResource() 
    {        
        UIAtlas pAtlas1;
        while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_06", out pAtlas1))
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        UIAtlas pAtlas2;
        while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_01", out pAtlas2))
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        
        foreach (var pDayBonus in m_pListDayBonusIcon)
        {
            pDayBonus.m_pSprite_Back.atlas = pAtlas1;
            pDayBonus.m_pSprite_Bonus.atlas = pAtlas1;
            pDayBonus.m_pSprite_Mark.atlas = pAtlas2;
        }

        m_pSprite_OK.atlas = pAtlas2;

        m_pSprite_Today.atlas = pAtlas1;
        m_pSprite_NextDay.atlas = pAtlas1;
        m_pSprite_LastDay.atlas = pAtlas1;
        m_bResourceLoadComplete = true;
    }
    #endregion

    /// <summary>
    /// Fills m_Reward from the Newcomer text asset through a TextParser on a temporary GameObject.
    /// One line is skipped first, and an empty remainder returns with no rows. Each record is added
    /// before the next is read, so the loop stops as soon as a read reaches EOF.
    /// </summary>
    private void ReadData()
    {
        if (DevelopInfo.m_bTextAssetReadLog) Debug.LogError("Lobby_Login_Bonus_NewBeginner Read Text");

        TextAsset pTextAsset = Resources.Load("Text/Newcomer", typeof(TextAsset)) as TextAsset;
        GameObject pGameObject = new GameObject("TempObj");
        TextParser pTextParser = pGameObject.AddComponent("TextParser") as TextParser;

        pTextParser.SetString(pTextAsset.text);
        pTextParser.JumpLine();
        if (pTextParser.EOF) return;
        _TReward_Beginner tReward = new _TReward_Beginner();
        tReward.GetFromTextParser(pTextParser);

        while (!pTextParser.EOF)
        { 
            m_Reward.Add(tReward);
            tReward.GetFromTextParser(pTextParser);
            
        }
        Destroy(pGameObject);
    }

    /// <summary>
    /// Writes the title, day count and reward texts for the given day. When iSinceDay is below 7 it
    /// shows day and day+1 side by side, so m_Reward must hold day+1. At 7 or more only the current
    /// day's reward is shown. Example: day 3 with since-day 7 uses the last-day layout for reward
    /// 3.
    /// </summary>
    void ChangeDaySprite(int day, int iSinceDay=0)
    {
        int type, type2, num, num2;
        
        bool bIsLast = false;

        if (iSinceDay >= 7)
            bIsLast = true;

        m_pLabel_Title.text = StringManager.GetGameString(1332);
        m_pLabel_LoginDay.text = string.Format(StringManager.GetGameString(1333), day);
        
        type = m_Reward[day].m_iRewardType;
        num = m_Reward[day].m_iRewardNum;

        if (!bIsLast)
        {
            num2 = m_Reward[day + 1].m_iRewardNum;
            type2 = m_Reward[day + 1].m_iRewardType;

            m_pSprite_Today.spriteName = GetBonusSprite(type);
            m_pSprite_NextDay.spriteName = GetBonusSprite(type2);

            m_pLabel_Text1.text = string.Format(StringManager.GetGameString(1336), GetBonusString(type), num);
            m_pLabel_Text2.text = string.Format(StringManager.GetGameString(1337), GetBonusString(type2), num2);
            m_pLabel_Text3.text = StringManager.GetGameString(1338);

            m_pLabel_Today.text = StringManager.GetGameString(1334);
            m_pLabel_Today_Num.text = string.Format("{0}", num);
            m_pLabel_Nextday.text = StringManager.GetGameString(1335);
            m_pLabel_Nextday_Num.text = string.Format("{0}", num2);

        }
        else
        {
            m_pSprite_LastDay.spriteName = GetBonusSprite(type);

            m_pLabel_Text1.text = string.Format(StringManager.GetGameString(1340), GetBonusString(type), num);
            m_pLabel_Text2.text = StringManager.GetGameString(1341);
            m_pLabel_Text3.text = StringManager.GetGameString(1342);

            m_pLabel_Lastday.text = StringManager.GetGameString(1339);
            m_pLabel_Lastday_Num.text = string.Format("{0}", num);
        }

        // Toggles which sprite and label set is visible so it matches the texts just written.
        ChangeShowDaySprite(bIsLast);
    }

    /// <summary>
    /// Shows the last-day sprite and labels and hides the today/next-day pair and the arrow, or the
    /// reverse, so exactly one layout is visible.
    /// </summary>
    void ChangeShowDaySprite(bool bIsLast)
    {
        m_pSprite_LastDay.gameObject.SetActive(bIsLast);
        m_pLabel_Lastday.gameObject.SetActive(bIsLast);
        m_pLabel_Lastday_Num.gameObject.SetActive(bIsLast);

        m_pSprite_Today.gameObject.SetActive(!bIsLast);
        m_pLabel_Today.gameObject.SetActive(!bIsLast);
        m_pLabel_Today_Num.gameObject.SetActive(!bIsLast);
        m_pSprite_NextDay.gameObject.SetActive(!bIsLast);
        m_pLabel_Nextday.gameObject.SetActive(!bIsLast);
        m_pLabel_Nextday_Num.gameObject.SetActive(!bIsLast);
        m_pSprite_Arrow.gameObject.SetActive(!bIsLast);
    }

    bool m_bDestroying = false;
    /// <summary>
    /// Releases the atlas references taken in LoadResource. The m_bDestroying flag keeps this from
    /// running twice.
    /// </summary>
    void OnDestroy()
    {        
        if ((m_bDestroying == false) && (m_bResourceLoadComplete == true))
        {
            m_bDestroying = true;

            foreach (var pDayBonus in m_pListDayBonusIcon)
            {
                pDayBonus.m_pSprite_Back.atlas = null;
                pDayBonus.m_pSprite_Bonus.atlas = null;
                pDayBonus.m_pSprite_Mark.atlas = null;
            }

            m_pSprite_OK.atlas = null;

            m_pSprite_Today.atlas = null;
            m_pSprite_NextDay.atlas = null;
            m_pSprite_LastDay.atlas = null;
            m_pSprite_Arrow.atlas = null;
            m_bResourceLoadComplete = false;
        }
    }

    /// <summary>
    /// Builds the popup once. A repeat call returns early, so the seven icons are never
    /// instantiated twice. It finds the UI parts by their child paths, instantiates and places the
    /// day icons, reads the reward table, locates the lobby manager and starts atlas loading.
    /// </summary>
    private void Initialize()
    {
        if (m_bIsInit)
            return;

        m_pGameObject_DayIcon = Resources.Load("Prefeb/Lobby/DayIcon") as GameObject;
        m_pTransform_BonusIcon_base = transform.Find("Panel_LogIn_Bonus/BonusIcon_Base");

        m_pPanel = transform.Find("Panel_LogIn_Bonus").GetComponent<UIPanel>();


        m_pSprite_OK = transform.Find("Panel_LogIn_Bonus/BackGround_Base/Button_OK/Sprite_OK").GetComponent<UISprite>() as UISprite;

        m_pSprite_Today =       transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Sprite_Today").GetComponent<UISprite>() as UISprite;
        m_pSprite_NextDay =     transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Sprite_NextDay").GetComponent<UISprite>() as UISprite;
        m_pSprite_LastDay =     transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Sprite_LastDay").GetComponent<UISprite>() as UISprite;
        m_pSprite_Arrow =       transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Sprite_Arrow").GetComponent<UISprite>() as UISprite;

        m_pLabel_Today =        transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Label_Today").GetComponent<UILabel>() as UILabel;
        m_pLabel_Nextday =      transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Label_NextDay").GetComponent<UILabel>() as UILabel;
        m_pLabel_Lastday =      transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Label_LastDay").GetComponent<UILabel>() as UILabel;

        m_pLabel_Today_Num =    transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Label_Today_Num").GetComponent<UILabel>() as UILabel;
        m_pLabel_Nextday_Num =  transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Label_NextDay_Num").GetComponent<UILabel>() as UILabel;
        m_pLabel_Lastday_Num =  transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Label_LastDay_Num").GetComponent<UILabel>() as UILabel;

        m_pLabel_Title =        transform.Find("Panel_LogIn_Bonus/BackGround_Base/Label_Title").GetComponent<UILabel>() as UILabel;

        m_pLabel_LoginDay =     transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Label_LogInDay").GetComponent<UILabel>() as UILabel;
        m_pLabel_Text1 =        transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Labeltext1").GetComponent<UILabel>() as UILabel;
        m_pLabel_Text2 =        transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Labeltext2").GetComponent<UILabel>() as UILabel;
        m_pLabel_Text3 =        transform.Find("Panel_LogIn_Bonus/BackGround_Base/BackGround/Labeltext3").GetComponent<UILabel>() as UILabel;



        _TDayBonus_Beginer pTDayBonus = new _TDayBonus_Beginer();

        for (int i = 0; i < 7; ++i)
        {
            GameObject pObject = Instantiate(m_pGameObject_DayIcon) as GameObject;
            pObject.name = string.Format("DayIcon_{0:00}", i + 1);
            pObject.transform.parent = m_pTransform_BonusIcon_base;
            pObject.transform.localScale = Vector3.one;

            // For i from 0 to 6, integer division i / 7 is 0, so y is 2 and x runs from -0.5 to
            // 5.5. The icons then sit in one row at y 217, from x -258 (i = 0) to 258 (i = 6).
            float y = 2 - (i / 7);
            float x = (i % 7) - 0.5f;

            pObject.transform.localPosition = new Vector3((x * m_fBack_Width) - 215, (y * m_fBack_Height) - 35, 0);

            pTDayBonus.SetData(i + 1, pObject.transform);
            m_pListDayBonusIcon.Add(pTDayBonus);
        }

        ReadData();
        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);

        StartCoroutine(LoadResource());
        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
    	m_bIsInit = true;
    }

    /// <summary>
    /// Fills each of the seven icons with its reward amount and sprite, then stamps earned days and
    /// crosses out missed days. It finally makes the panel visible and sets m_bIsIconOK, which
    /// _ShowBonus waits for.
    /// </summary>
    private void SetIcon()
    {
        for (int i = 1; i <= 7; ++i )
        {
            // Reward type 0 shows only the day number; any other type shows the bonus sprite and
            // amount.
            int iType = 0;
            iType = m_Reward[i].m_iRewardType;
         
            m_pListDayBonusIcon[i - 1].m_pLabel_Quality.text = string.Format("{0}", m_Reward[i].m_iRewardNum);
            m_pListDayBonusIcon[i - 1].m_pSprite_Bonus.spriteName = GetBonusSprite(iType);
            m_pListDayBonusIcon[i - 1].m_pSprite_Bonus.MakePixelPerfect();
            m_pListDayBonusIcon[i - 1].m_pSprite_Bonus.width = 60;
            m_pListDayBonusIcon[i - 1].m_pSprite_Bonus.height = 60;

            m_pListDayBonusIcon[i - 1].m_pLabel_Day.text = "[FFB700]" + i.ToString();
            
            if (iType != 0)
            {
                m_pListDayBonusIcon[i - 1].m_pSprite_Bonus.gameObject.SetActive(true);   
                m_pListDayBonusIcon[i - 1].m_pLabel_Quality.gameObject.SetActive(true);    
            }
            else
            {
                m_pListDayBonusIcon[i - 1].m_pLabel_Day.gameObject.SetActive(true);     
            }
              
            // Resets each mark to a plain hidden state before the two loops below re-stamp earned
            // and missed days.
            m_pListDayBonusIcon[i - 1].m_pSprite_Mark.alpha = 1.0f;
            m_pListDayBonusIcon[i - 1].m_pSprite_Mark.color = Color.white;
            m_pListDayBonusIcon[i - 1].m_pSprite_Mark.gameObject.SetActive(false);
        }

        // Earned days get a stamp chosen by character type: 1, 5 and 9 map to marks 1, 2 and 3,
        // and any other type falls to mark 0, which GetMarkSprite turns into its default stamp.
        for (int i = 0; i < m_iLoginDay; ++i )
        {
            int iType = 0;
            switch (InfoMyChar.Info_Type)
            {
                case 1:
                    iType = 1;
                    break;
                case 5:
                    iType = 2;
                    break;
                case 9:
                    iType = 3;
                    break;
            }
            m_pListDayBonusIcon[i].m_pSprite_Mark.spriteName = GetMarkSprite(iType);
            m_pListDayBonusIcon[i].m_pSprite_Mark.MakePixelPerfect();
            m_pListDayBonusIcon[i].m_pSprite_Mark.gameObject.SetActive(true);
        }

        // Missed days are counted back from the last icon. Example: login day 3 with since-day 5
        // gives a gap of 2, so icons 6 and 5 (days 7 and 6) get a red close mark. Index 6 - i
        // stays in range only while the gap is at most 7.
        for (int i = 0; i < m_iSinceDay - m_iLoginDay; ++i)
        {
            m_pListDayBonusIcon[6 - i].m_pSprite_Mark.spriteName = "icon_close";
            m_pListDayBonusIcon[6 - i].m_pSprite_Mark.width = 50;
            m_pListDayBonusIcon[6 - i].m_pSprite_Mark.height = 50;
            m_pListDayBonusIcon[6 - i].m_pSprite_Mark.color = Color.red;
            m_pListDayBonusIcon[6 - i].m_pSprite_Mark.alpha = 160f/255f;
            m_pListDayBonusIcon[6 - i].m_pSprite_Mark.gameObject.SetActive(true);


        }

        m_pPanel.alpha = 1;
        m_bIsIconOK = true;
    }

    /// <summary>
    /// Maps a reward type to its localized name; type 4 and unknown types yield an empty string.
    /// </summary>
    private string GetBonusString(int iType)
    {
        switch (iType)
        {
            case 1:
                return StringManager.GetGameString(1359);
            case 2:
                return StringManager.GetGameString(1360);
            case 3:
                return StringManager.GetGameString(1361);
            case 4:
                return string.Empty;
            case 5:
                return StringManager.GetGameString(1362);
            case 6:
                return StringManager.GetGameString(1363);
            case 7:
                return StringManager.GetGameString(1364);
            case 8:
                return StringManager.GetGameString(1365);
            case 9:
                return StringManager.GetGameString(1366);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps a reward type to a stamp sprite name; type 4 and unknown types yield an empty name.
    /// </summary>
    private string GetBonusSprite(int iType)
    {
        switch (iType)
        {
            case 1:
                return "Stamp_06";
            case 2:
                return "Stamp_09";
            case 3:
                return "Stamp_07";
            case 4:
                return string.Empty;
            case 5:
                return "Stamp_11";
            case 6:
                return "Stamp_12";
            case 7:
                return "Stamp_13";
            case 8:
                return "Stamp_14";
            case 9:
                return "Stamp_15";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps a mark attribute to a stamp sprite; values outside 1 to 5 fall back to the same sprite
    /// as 1.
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
            default:
                return "Stamp_01";
        }
    }

    /// <summary>
    /// Entry point for showing the popup. The login day is clamped to at least 1 and the since-day
    /// to at least the login day, so ChangeDaySprite and the icon index m_iLoginDay - 1 stay valid.
    /// Example: a stored login day of 0 with since-day 0 becomes 1 and 1.
    /// </summary>
    public void ShowBonus()
    {
        Initialize();

        // 로비 버튼 숨기기
        m_pLobbyManager.SetLobbyButtonActive(false);

        m_iLoginDay = RUtil.GetShowBeginnerLoginBonus();
        m_iSinceDay = RUtil.GetLoginSinceDay();

        if (m_iLoginDay < 1)
            m_iLoginDay = 1;

        if (m_iLoginDay > m_iSinceDay)
            m_iSinceDay = m_iLoginDay;

        ChangeDaySprite(m_iLoginDay, m_iSinceDay);

        SetIcon();

	    m_bShow = true;

        // Records the shown day before the animation starts, so it is stored even if the popup is
        // closed mid-animation.
        RUtil.SetPlayedBeginnerLoginBonus(m_iLoginDay);

        StartCoroutine(_ShowBonus(m_pListDayBonusIcon[m_iLoginDay - 1].m_pSprite_Mark));
    }

    /// <summary>
    /// Stamp-in animation for today's mark. It waits for SetIcon to finish, then shrinks the sprite
    /// from 6x its scale back to 1x over one second with a quintic ease-in. Example: at 0.5 s the
    /// factor is 1 + 5 * (1 - 0.5^5), about 5.84. Alpha rises linearly to only 0.5 during the loop
    /// and is snapped to 1 with the final scale.
    /// </summary>
    IEnumerator _ShowBonus(UISprite pSprite)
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
        pSprite.transform.localScale = vScale * (1.0f + fScale);

        while (fDt < fEt)
        {
            #region SpriteScaling
            fPer = QuinticEaseIn(fDt, fEt, 0.0f, 1.0f);
            pSprite.transform.localScale = vScale * (1.0f + (fScale * (1.0f - fPer)));
            #endregion

            #region SpriteFading
            fPer = 0.5f * fDt / fEt;
            pSprite.alpha = fPer;
            #endregion
            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
        }

        pSprite.transform.localScale = vScale;
        pSprite.alpha = 1.0f;
    }

    #region 버튼 클릭 이닥션
    /// <summary>
    /// Any child click closes the popup; the clicked name is only logged. Lobby buttons are
    /// restored before the object is deactivated, and CheckLoginEvent runs last.
    /// </summary>
    public override void OnChildClick(string ObjectName)
    {
        Debug.Log(ObjectName);

        m_pLobbyManager.SetLobbyButtonActive(true);
        m_bShow = false;

        transform.gameObject.SetActive(false);
        m_pLobbyManager.CheckLoginEvent();
    }
    #endregion
    
    #region 보간 함수
    /// <summary>
    /// Returns EndValue * t^5 + StartValue with t = fNowTime / fEndTime, so EndValue acts as the
    /// change added to StartValue. Example: t = 0.5 with 0 and 1 gives 0.03125.
    /// </summary>
    public float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;
        return EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + StartValue;
    }

    /// <summary>
    /// Same normalisation as QuinticEaseIn but mirrored: EndValue * ((t - 1)^5 + 1) + StartValue,
    /// fast at the start and slow at the end. Example: t = 0.5 with 0 and 1 gives 0.96875.
    /// </summary>
    public float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;
        fNowTime--;
        return EndValue * (fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + 1) + StartValue;
    }
    #endregion
}

/*
 * Static helpers for a Unity game built on NGUI. They load UI atlases from Resources, work with
 * dates against a server-adjusted clock, keep small settings and once-per-day flags in
 * PlayerPrefs, build random strings and hashes, choose patch and test server addresses, and run
 * coroutine tweens. SetServerTimeGap stores one shared offset that GetTimeNow adds to the device
 * clock, so it should be set from a server reply before any date check runs. The PlayerPrefs
 * helpers come in write/read pairs that must use the same key string, and most readers return a
 * fixed default when the key is absent. The three animation coroutines share one loop: reset the
 * controller's state for that property, sample an easing curve each frame, honour its pause and
 * stop flags, then set its done flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inherits MonoBehaviour, but nearly every member is static. GetIsDateTimeAvailable and
/// GetTimeLeft are instance methods, so calling them needs an RUtil component instance.
/// </summary>
public class RUtil : MonoBehaviour
{
    /// <summary>
    /// Server clock minus device clock, added by GetTimeNow to DateTime.Now. It stays zero until
    /// SetServerTimeGap runs, and until then GetTimeNow returns plain device time.
    /// </summary>
    private static System.TimeSpan m_pTimeGap = System.TimeSpan.Zero; 
    /// <summary>
    /// One shared cryptographic generator, used only by GetSecureRange. Every character
    /// CreateRandomString builds therefore comes from it.
    /// </summary>
    private static readonly System.Security.Cryptography.RandomNumberGenerator m_pSecureRandom = new System.Security.Cryptography.RNGCryptoServiceProvider();

    /// <summary>
    /// Loads a prefab from Resources at strFolder + strFileName, so strFolder must end with '/'.
    /// Returns false with pAtlas null when nothing loads. It returns true whenever a GameObject
    /// loads, even one without a UIAtlas; then GetComponent yields null, so callers should check
    /// pAtlas as well as the result.
    /// </summary>
    public static bool GetAtlas(string strFolder, string strFileName, out UIAtlas pAtlas)
    {
        pAtlas = null;

        GameObject pResource;
        pResource = Resources.Load(strFolder + strFileName) as GameObject;
        if (pResource != null)
        {
            pAtlas = pResource.GetComponent<UIAtlas>();
        }
        else
        {
            return false;
        }
        pResource = null;

        return true;
    }


    /// <summary>
    /// The wrappers below differ only in the Resources subfolder they pass, and each folder ends in
    /// '/' as the concatenation needs.
    /// </summary>
    public static bool GetAtlas(string strFileName, out UIAtlas pAtlas)
    {
        return GetAtlas("Atlas/", strFileName, out pAtlas);
    }

    public static bool GetRoboIconAtlas(string strFileName, out UIAtlas pAtlas)
    {
        return GetAtlas("Atlas/RobotIcon/", strFileName, out pAtlas);
    }

    public static bool GetRoboSpriteAtlas(string strFileName, out UIAtlas pAtlas)
    {
        return GetAtlas("Atlas/RobotImages/", strFileName, out pAtlas);
    }

    public static bool GetRoboInGameAtlas(string strFileName, out UIAtlas pAtlas)
    {
        return GetAtlas("Atlas/InGameRobot/", strFileName, out pAtlas);
    }

    public static bool GetAtlas_Explosion(string strFileName, out UIAtlas pAtlas)
    {
        return GetAtlas("Atlas/InGameEffect/", strFileName, out pAtlas);
    }

    public static void SetRobotIcon(int iRobotIndex, UISprite pSprite)
    {
        GameManager.Instance.m_pABManager.SetRobotIcon(iRobotIndex, pSprite);
    }

    /// <summary>
    /// Looks up the robot's atlas name and sprite name through Info.GetRobotManager(). If the atlas
    /// fails to load, the sprite keeps its current atlas but still gets the new sprite name, so
    /// that name is looked up in the old atlas. MakePixelPerfect then resizes the widget to the
    /// sprite's native size.
    /// </summary>
    public static void SetRobotSprite(int iRobotIndex, UISprite pSprite)
    {
        UIAtlas pAtlas;

        _TSpriteRobot pSpriteData = Info.GetRobotManager().GetSpriteRobot(iRobotIndex);
        if (GetRoboSpriteAtlas(pSpriteData.m_strSpriteAtlas, out pAtlas))
        {
            pSprite.atlas = pAtlas;
        }
        else
        {
            Debug.Log("Atlas_Fail   " + iRobotIndex);
        }

        pSprite.spriteName = pSpriteData.m_strSpriteName;
        pSprite.MakePixelPerfect();
    }

    /// <summary>
    /// Treats a day as starting at 04:00 on the server-adjusted date and accepts tTime from that
    /// moment up to 23 hours later. Example: with the day starting at 04:00, 15:00 the same day
    /// gives 11 hours and returns true. 03:30 the next day gives 23.5 hours and returns false, and
    /// 02:00 the same day gives a negative gap and also returns false.
    /// </summary>
    public static bool IsToday(System.DateTime tTime)
    {
        System.DateTime pToday = new System.DateTime(
                    GetTimeNow().Year, GetTimeNow().Month, GetTimeNow().Day, 4, 0, 0, 0);

        System.TimeSpan pTimeGap = tTime.Subtract(pToday);

        if (pTimeGap.TotalHours > 23 || pTimeGap.TotalSeconds < 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Converts a millisecond count into a DateTime by adding it to a fixed base moment at 09:00,
    /// so the result is the plain epoch reading shifted forward nine hours, with Unspecified kind.
    /// Example: 3,600,000 ms becomes 3,600 seconds and lands at 10:00 on the base day.
    /// </summary>
    public static void GetDateTime(long lTimeSpan, out System.DateTime tTime)
    {
        System.DateTime pCompareTime = new System.DateTime(1970, 1, 1, 9, 0, 0, 0);

        double fDateTime = (double)lTimeSpan;
        // Dividing as a double keeps the millisecond fraction, which AddSeconds accepts.
        fDateTime /= 1000;
        tTime = pCompareTime.AddSeconds(fDateTime);
    }

    /// <summary>
    /// Formats how long ago tTimeTarget was, measured by the server-adjusted clock, with one
    /// localized format string from a run of three IDs: base + 2 for days, base + 1 for hours, base
    /// for minutes. Only the largest non-zero unit is shown. Example: a gap of 1 day 5 hours prints
    /// with 1. The text is also written to pLabel when one is given.
    /// </summary>
    public static string SetDateTimeString(System.DateTime tTimeTarget, UILabel pLabel = null, int iType = 0)
    {
        System.TimeSpan tTimeGap = GetTimeNow().Subtract(tTimeTarget);

        int iIndex = 0;
        // iType 0 and 1 choose between two string ID bases. Any other value leaves the base at 0,
        // so IDs 0 to 2 are requested.
        switch (iType)
        {
            case 0: iIndex = 511008; break;
            case 1: iIndex = 511004; break;
        }

        string strData;
        // A target in the future gives a negative gap. Its Days and Hours are then zero or
        // negative, so the minutes branch runs with a zero or negative count.
        if (tTimeGap.Days > 0)
        {
            strData = string.Format(StringManager.GetGameString(iIndex + 2, -1), tTimeGap.Days);
        }
        else if (tTimeGap.Hours > 0)
        {
            strData = string.Format(StringManager.GetGameString(iIndex + 1, -1), tTimeGap.Hours);
        }
        else
        {
            strData = string.Format(StringManager.GetGameString(iIndex + 0, -1), tTimeGap.Minutes);
        }

        if (pLabel != null)
        {
            pLabel.text = strData;
        }

        return strData;
    }

    /// <summary>
    /// Unlike the other date helpers, this reads the device clock rather than GetTimeNow. It builds
    /// 23:59:59 today and adds 7 minus the value Info.GetDayOfWeek returns for today, so the result
    /// always falls at 23:59:59.
    /// </summary>
    public static DateTime GetThisWeekSundayMidnight()
    {
        System.DateTime tDateNow = System.DateTime.Now;
        int iCount = 7 - Info.GetDayOfWeek(tDateNow.DayOfWeek);
        System.DateTime tDateSunday = new System.DateTime(tDateNow.Year, tDateNow.Month, tDateNow.Day, 23 , 59, 59);

        return tDateSunday.AddDays(iCount);
    }

	/// <summary>
	/// Stores server time minus device time so that later GetTimeNow calls follow the server clock.
	/// Example: a server time of 10:05 while the device reads 10:00 stores +5 minutes.
	/// </summary>
	public static void SetServerTimeGap( System.DateTime serverTime )
	{
        m_pTimeGap = serverTime.Subtract(System.DateTime.Now);
	}

	/// <summary>
	/// Device time plus the stored gap. Every method here that needs the current moment goes
	/// through this, except GetThisWeekSundayMidnight.
	/// </summary>
	public static System.DateTime GetTimeNow()
	{
		System.DateTime pTimeRet = System.DateTime.Now.Add(m_pTimeGap);
        return pTimeRet;
	}

    /// <summary>
    /// True when the server-adjusted now lies between start and end, with both ends inclusive. The
    /// end argument comes first.
    /// </summary>
    public  bool GetIsDateTimeAvailable( System.DateTime pDateTime_End, 
                                    System.DateTime pDateTime_Start )
    {
        System.DateTime pDateTime = GetTimeNow();

        System.TimeSpan pTimeSpan_Start     = pDateTime_Start - pDateTime;
        System.TimeSpan pTimeSpan_End       = pDateTime_End - pDateTime;

        if ((pTimeSpan_Start.Ticks <= 0 && pTimeSpan_End.Ticks >= 0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns end minus the server-adjusted now, which turns negative once the end has passed.
    /// </summary>
    public  System.TimeSpan GetTimeLeft( System.DateTime pDateTime_End )
    {
        System.DateTime pDateTime = GetTimeNow();
        System.TimeSpan pTimeSpan_End = pDateTime_End - pDateTime;
        return pTimeSpan_End;
    }

    /// <summary>
    /// Returns the direction from v1 to v2 in the XY plane in degrees, not radians, ranging from
    /// -180 to 180; z is ignored. Example: v1 at the origin and v2 at (0, 1) give Atan2(1, 0) =
    /// π/2, which becomes 90.
    /// </summary>
    public static float GetRad(Vector3 v1, Vector3 v2)
    {
        Vector3 pGap = v2 - v1;
        float fRad = Mathf.Atan2(pGap.y, pGap.x);
        return fRad * 180 / Mathf.PI;
    }

    /// <summary>
    /// The index saved here is also read by LoadUserNumber when it chooses a UID prefix.
    /// </summary>
    public static void SaveServer(int iServerIndex)
    {
        PlayerPrefs.SetInt("Server", iServerIndex);
    }

    /// <summary>
    /// Reports false and sets -1 when no index has been saved yet.
    /// </summary>
    public static bool LoadServer(out int iServerIndex)
    {
        if (PlayerPrefs.HasKey("Server"))
        {
            iServerIndex = PlayerPrefs.GetInt("Server");
            return true;
        }
        iServerIndex = -1;
        return false;
    }

    public static void SaveNickName()
    {
        PlayerPrefs.SetString("NickName", InfoMyChar.Info_Name);
    }

    /// <summary>
    /// Copies the saved name into InfoMyChar.Info_Name. Without a saved value it returns false and
    /// leaves that field untouched.
    /// </summary>
    public static bool LoadNickName()
    {
        if (PlayerPrefs.HasKey("NickName"))
        {
            InfoMyChar.Info_Name = PlayerPrefs.GetString("NickName");
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns 0 when Info_UID is null, empty or not a valid long, because TryParse sets its out
    /// value to 0 on failure. SaveUserNumber relies on that 0 to skip saving.
    /// </summary>
    public static long GetUID()
    {
        long retVal = 0;
        long.TryParse(InfoMyChar.Info_UID, out retVal);

        return retVal;
    }

    /// <summary>
    /// Stores the UID XORed with a fixed constant, as decimal text. LoadUserNumber applies the same
    /// XOR, and XOR with one value twice restores the input, so the pair round-trips.
    /// </summary>
    public static void SaveUserNumber()
    {        
        long uid = GetUID();
        
        if (uid == 0)
        {
            return;
        }

        uid = uid ^ 457835478;
		PlayerPrefs.SetString("PlayerUserID", uid.ToString());
    }

    /// <summary>
    /// Restores Info_UID from the stored value by undoing the XOR. Returns false when the key is
    /// missing, the text is not a number or the stored number is 0. A nine-digit UID is widened to
    /// ten digits with a leading prefix and saved again. Later loads then see ten digits, so the
    /// prefix is added only once.
    /// </summary>
    public static bool LoadUserNumber()
    {
        if (PlayerPrefs.HasKey("PlayerUserID"))
        {
			long uid = 0;
			if(!long.TryParse(PlayerPrefs.GetString("PlayerUserID"), out uid))
				return false;

            if (uid == 0)
                return false;

            uid = uid ^ 457835478;

            InfoMyChar.Info_UID = uid.ToString();

            // Prefix choice: '3' when the first DevelopInfo flag tested here is set, otherwise '2'
            // when the saved server index is 1, otherwise '1'. Example: a nine-digit UID with
            // server index 1 and that flag clear becomes '2' followed by its nine digits.
            if (InfoMyChar.Info_UID.Length == 9)
            {
                string head = "1";

                if (DevelopInfo.m_bKakao)
                    head = "3";
                else
                {
                    if (PlayerPrefs.HasKey("Server"))
                    {
                        if (PlayerPrefs.GetInt("Server") == 1)
                            head = "2";
                    }
                }


                InfoMyChar.Info_UID = string.Format("{0}{1}", head, InfoMyChar.Info_UID);
                // Re-saving writes the ten-digit UID, so the next load does not prefix it again.
                SaveUserNumber();
            }

        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only positive values are stored, so this cannot reset the agreement to 0. GetUserAgreement
    /// returns 0 until a positive value has been written.
    /// </summary>
    public static void SetUserAgreement(int iSet)
    {
        if (iSet > 0)
        {
            PlayerPrefs.SetInt("UserAgreement", iSet);
        }    
    }

    public static int GetUserAgreement()
    {
        if (PlayerPrefs.HasKey("UserAgreement"))
        {
            return PlayerPrefs.GetInt("UserAgreement");
        }
      
        return 0;
    }

    /// <summary>
    /// Only true writes the key, and GetUserJoin checks whether the key exists rather than its
    /// value. Once set, it stays true as far as these methods go.
    /// </summary>
    public static void SetUserJoin(bool bSet)
    {
        if (bSet)
        {
            PlayerPrefs.SetInt("Userjoin", 1);
        }
    }

    public static bool GetUserJoin()
    {
        if (PlayerPrefs.HasKey("Userjoin"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// As with SetUserJoin, false writes nothing.
    /// </summary>
    public static void SetTutorial(bool bSet)
    {
        if (bSet)
        {
            PlayerPrefs.SetInt("Tutorial", 1);
        }
    }

    /// <summary>
    /// The result depends only on Achieve_Manager.m_iCount_Capsule_Rare being above zero.
    /// </summary>
    public static bool GetTutorial()
    {
        if( Achieve_Manager.m_iCount_Capsule_Rare > 0 )
        {
            return true;
        }
        return false;
    }

    public static void SetInventorySort(int iType)
    {
        PlayerPrefs.SetInt("InventorySort", iType);
    }

    /// <summary>
    /// Both sort getters fall back to 1 when nothing is stored.
    /// </summary>
    public static int GetInventorySort()
    {
        if (PlayerPrefs.HasKey("InventorySort"))
        {
            return PlayerPrefs.GetInt("InventorySort");
        }
        return 1;
    }

    public static void SetFriendSort(int iType)
    {
        PlayerPrefs.SetInt("FriendSort", iType);
    }

    public static int GetFriendSort()
    {
        if (PlayerPrefs.HasKey("FriendSort"))
        {
            return PlayerPrefs.GetInt("FriendSort");
        }
        return 1;
    }

    /// <summary>
    /// Stores today's server-adjusted date as year followed by two-digit month and day. Month 3 and
    /// day 5 become '03' and '05', so a four-digit year gives eight characters. The once-per-day
    /// checks below compare against this exact text.
    /// </summary>
    public static void SetLastLoginDay()
    {
        System.DateTime pDateTime = GetTimeNow();
        string pData = string.Format("{0}{1:00}{2:00}", pDateTime.Year, pDateTime.Month, pDateTime.Day);

        PlayerPrefs.SetString("LastLoginDay", pData);
    }

    /// <summary>
    /// Returns true at most once per server-adjusted date. A true result records today, so a second
    /// call on the same date finds a match and returns false. Calling it therefore uses up that
    /// day's check.
    /// </summary>
    public static bool IsShowLoginBonus()
    {
        if(PlayerPrefs.HasKey("LastLoginDay"))
        {
            System.DateTime pDateTime = GetTimeNow();
            string pData = string.Format("{0}{1:00}{2:00}", pDateTime.Year, pDateTime.Month, pDateTime.Day);
            string pLastData = PlayerPrefs.GetString("LastLoginDay");
            if (pLastData != pData)
            {                
                SetLastLoginDay();
                return true;
            }
        }
        else
        {
            SetLastLoginDay();
            return true;
        }
        return false;
    }

    /// <summary>
    /// IsShowBeginnerLoginBonus compares this shown marker with the played marker below; making
    /// them equal hides the beginner bonus.
    /// </summary>
    public static void SetShowBeginnerLoginBonus(int loginBeginner)
    {            
        PlayerPrefs.SetInt("LoginBeginnerBonus", loginBeginner);
    }

    public static void SetPlayedBeginnerLoginBonus(int loginBeginner)
    {            
        PlayerPrefs.SetInt("LoginBeginnerBonusPlayed", loginBeginner);
    }

    /// <summary>
    /// Expected to start with eight digits: year, then two-digit month and day. GetLoginSinceDay
    /// reads only those first eight characters.
    /// </summary>
    public static void SetLoginSince(string strLoginSince)
    {
        PlayerPrefs.SetString("LoginSince", strLoginSince);
    }

    public static int GetShowBeginnerLoginBonus()
    {
        if (PlayerPrefs.HasKey("LoginBeginnerBonus"))
        {            
            return PlayerPrefs.GetInt("LoginBeginnerBonus");
        }
        return 0;
    }

    public static int GetPlayedBeginnerLoginBonus()
    {
        if (PlayerPrefs.HasKey("LoginBeginnerBonusPlayed"))
        {            
            return PlayerPrefs.GetInt("LoginBeginnerBonusPlayed");
        }
        return 0;
    }

    /// <summary>
    /// Returns an empty string when nothing is stored, and GetLoginSinceDay treats that as
    /// unparsable.
    /// </summary>
    public static string GetLoginSince()
    {
        if (PlayerPrefs.HasKey("LoginSince"))
        {            
            return PlayerPrefs.GetString("LoginSince");
        }
        string strLoginSinceDefault = string.Empty;
        return strLoginSinceDefault;  
    }

    /// <summary>
    /// Counts calendar days since the stored start date on the server-adjusted date, with the start
    /// day counted as day 1. Example: a start of today gives 0 + 1 = 1, and one seven days ago
    /// gives 8. A value that is missing, shorter than eight characters or not numeric is replaced
    /// by tomorrow, which gives -1 + 1 = 0.
    /// </summary>
    public static int GetLoginSinceDay()
    {
        int result = 0;

        string strData = GetLoginSince();

        string[] strDateTime = new string[3];
        int[] iDateTime = new int[3];
        bool isParseSuccess = true;

        if (strData == null || strData.Length < 8)
        {
            isParseSuccess = false;
        }
        else
        {
            // Fixed slices: characters 0-3 are the year, 4-5 the month and 6-7 the day. Anything
            // after the eighth character is ignored.
            char[] inChar = strData.ToCharArray(0, 4);
            strDateTime[0] = new string(inChar);

            inChar = strData.ToCharArray(4, 2);
            strDateTime[1] = new string(inChar);

            inChar = strData.ToCharArray(6, 2);
            strDateTime[2] = new string(inChar);

            for (int i = 0; i < 3; i++)
            {
                if (int.TryParse(strDateTime[i], out iDateTime[i]) == false)
                {
                    isParseSuccess = false;
                    break;
                }
            }
        }

        System.DateTime pDateTime = GetTimeNow();

        if (isParseSuccess == false)
        {
            System.DateTime pTomorrow = pDateTime.AddDays(1);
            iDateTime[0] = pTomorrow.Year;
            iDateTime[1] = pTomorrow.Month;
            iDateTime[2] = pTomorrow.Day;
        }

        // Both dates are built at midnight, so the time of day cannot change the day count.
        System.DateTime pNow = new System.DateTime(pDateTime.Year, pDateTime.Month, pDateTime.Day);
        System.DateTime pLoginSince = new System.DateTime(iDateTime[0], iDateTime[1], iDateTime[2]);

        result = (pNow - pLoginSince).Days + 1;        

        return result;
    }

    /// <summary>
    /// Shows the beginner bonus while the shown and played markers differ and GetLoginSinceDay is
    /// below 8. That covers days 1 through 7 and also the fallback value 0.
    /// </summary>
    public static bool IsShowBeginnerLoginBonus()
    {
        int iShow = GetShowBeginnerLoginBonus();
        int iPlayed = GetPlayedBeginnerLoginBonus();

        if (iShow != iPlayed)
            if (GetLoginSinceDay() < 8)
                return true;

        return false;
    }

    /// <summary>
    /// Writes today's date so that IsShowImageNotice returns false for the rest of that
    /// server-adjusted date. On the next date the stored text no longer matches, and the notice
    /// shows again.
    /// </summary>
    public static void SetNoOpenToday()
    {
        System.DateTime pDateTime = GetTimeNow();
        string pData = string.Format("{0}{1:00}{2:00}", pDateTime.Year, pDateTime.Month, pDateTime.Day);

        PlayerPrefs.SetString("NoOpenToday", pData);
    }

    /// <summary>
    /// Unlike IsShowLoginBonus, this only reads and stores nothing.
    /// </summary>
    public static bool IsShowImageNotice()
    {
        if (!PlayerPrefs.HasKey("NoOpenToday"))
        {
            return true;
        }
        System.DateTime pDateTime = GetTimeNow();
        string pData = string.Format("{0}{1:00}{2:00}", pDateTime.Year, pDateTime.Month, pDateTime.Day);
        string pLastData = PlayerPrefs.GetString("NoOpenToday");
        if (pLastData != pData)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The same once-per-day pattern as SetNoOpenToday, under its own key and read by
    /// IsShowVipBuyAgainPopup.
    /// </summary>
    public static void SetVipBuyAgainPopup()
    {
        System.DateTime pDateTime = GetTimeNow();
        string pData = string.Format("{0}{1:00}{2:00}", pDateTime.Year, pDateTime.Month, pDateTime.Day);

        PlayerPrefs.SetString("BuyAgainPopup", pData);
    }

    public static bool IsShowVipBuyAgainPopup()
    {
        if (!PlayerPrefs.HasKey("BuyAgainPopup"))
        {
            return true;
        }
        System.DateTime pDateTime = GetTimeNow();
        string pData = string.Format("{0}{1:00}{2:00}", pDateTime.Year, pDateTime.Month, pDateTime.Day);
        string pLastData = PlayerPrefs.GetString("BuyAgainPopup");
        if (pLastData != pData)
        {
            return true;
        }
        return false;
    }

    public static void SaveTutorialIndex(int iIndex)
    {
    }

    /// <summary>
    /// Uses the index the server sent when it is positive; otherwise returns the fixed starting
    /// index.
    /// </summary>
    public static int LoadTutorialIndex()
    {
        if (InfoMyChar.m_iServerTutorialIndex > 0)
        {
            return InfoMyChar.m_iServerTutorialIndex;
        }
        return 10001;
    }

    /// <summary>
    /// Write-once: the first index saved is kept and later calls do nothing. LoadReview returns -1
    /// until then.
    /// </summary>
    public static void SaveReview(int iIndex)
    {
        if (!PlayerPrefs.HasKey("Review"))
        {
            PlayerPrefs.SetInt("Review", iIndex);
        }
    }

    public static int LoadReview()
    {
        if (PlayerPrefs.HasKey("Review"))
        {
            return PlayerPrefs.GetInt("Review");
        }
        return -1;
    }

    /// <summary>
    /// Encodes the text as ASCII before Base64. Characters outside ASCII become '?' in the bytes,
    /// so only ASCII text survives the round trip through GetString.
    /// </summary>
    public static string Get64BitString(string strBase)
    {
        byte[] pAsciiData = System.Text.Encoding.ASCII.GetBytes(strBase);
        return Convert.ToBase64String(pAsciiData);
    }

    /// <summary>
    /// Inverse of Get64BitString. Convert.FromBase64String throws FormatException for text that is
    /// not valid Base64.
    /// </summary>
    public static string GetString(string str64BitBase)
    {
        byte[] pAsciiData = Convert.FromBase64String(str64BitBase);
        return System.Text.Encoding.ASCII.GetString(pAsciiData);
    }

    /// <summary>
    /// Reads iData as decimal text: the first digit is the bubble count and the remaining digits
    /// form the pool. When the pool is exactly as long as the count, every pool digit is used.
    /// Otherwise that many distinct pool positions are picked at random. Each digit becomes an
    /// EBubble through Info.GetIntToBubble, and the count is returned.
    /// </summary>
    public static int GetIntToBubbleGroup(int iData, out EBubble[] eBubble)
    {
        string strBase = iData.ToString();
        int iBubbleCount;
        // For negative input the leading '-' fails to parse and leaves the count at 0.
        int.TryParse(strBase.Substring(0, 1), out iBubbleCount);
        string strPickBase = strBase.Substring(1, strBase.Length - 1);
        int iPickBaseLength = strPickBase.Length;

        eBubble = new EBubble[iBubbleCount];
        if (iPickBaseLength == iBubbleCount)
        {
            // Digits are taken arithmetically from the lowest one up, so the array is in reverse
            // written order. Example: 3123 has count 3 and pool '123'; iData % 10, then / 10 % 10,
            // then / 100 % 10 give 3, 2, 1. The leading count digit sits above the digits read, so
            // it is never used as a bubble.
            int iPlusNumber = 1;
            for (int i = 0; i < iBubbleCount; i++)
            {
                eBubble[i] = Info.GetIntToBubble((iData / iPlusNumber) % 10);
                iPlusNumber *= 10;
            }
        }
        else
        {
            // pList holds the chosen pool positions so that none repeats, and the loop ends only
            // once iBubbleCount distinct positions exist; the pool must therefore be at least that
            // long. Example: 21234 has count 2 and pool '1234', and two different digits of it are
            // picked.
            List<int> pList = new List<int>();
            while (pList.Count < iBubbleCount)
            {
                int iRand = UnityEngine.Random.Range(0, iPickBaseLength);
                if (pList.Contains(iRand) == false)
                {
                    int iPick;
                    int.TryParse(strPickBase.Substring(iRand, 1), out iPick);
                    eBubble[pList.Count] = Info.GetIntToBubble(iPick);
                    Debug.Log(eBubble[pList.Count]);
                    pList.Add(iRand);
                }
            }
        }

        return iBubbleCount;
    }

    /// <summary>
    /// Returns a fresh string from CreateRandomString. When the DevelopInfo flag is set, it returns
    /// instead the hashed user ID held by a manager on GameManager.Instance.
    /// </summary>
    public static string CreatePassword()
    {
        string pData = string.Empty;

        if (DevelopInfo.m_bKakao == false)
        {
            pData = CreateRandomString();
        }
        else
        {
            pData = GameManager.Instance.m_pKakao_Manager.m_strKakao_HashedUserID;
        }

        string strPassword = pData;

        return strPassword;
    }

    /// <summary>
    /// Returns a value in [iMin, iMax) by reading four random bytes as an unsigned integer and
    /// taking it modulo the range width. Example: GetSecureRange(12, 20) adds a remainder from 0 to
    /// 7 to 12, giving 12 to 19. iMax must exceed iMin; equal bounds make the width 0, and the
    /// modulo throws DivideByZeroException.
    /// </summary>
    private static int GetSecureRange(int iMin, int iMax)
    {
        byte[] pBytes = new byte[4];
        m_pSecureRandom.GetBytes(pBytes);
        uint uValue = System.BitConverter.ToUInt32(pBytes, 0);
        return iMin + (int)(uValue % (uint)(iMax - iMin));
    }

    /// <summary>
    /// Builds 12 to 19 characters. Each one is, with equal odds, a digit from 2 to 9 or an
    /// uppercase letter; code 65 is 'A', so adding 0 to 25 gives A to Z.
    /// </summary>
    public static string CreateRandomString()
    {
        string strData = string.Empty;

        int iRan = GetSecureRange(12, 20);

        for (int i = 0; i < iRan; i++)
        {
            if (GetSecureRange(0, 2) == 0)
            {
                strData += GetSecureRange(2, 10).ToString();
            }
            else
            {
                Char pChar = (Char)(65 + GetSecureRange(0, 26));
                strData += pChar.ToString();
            }
        }

        return strData;
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of val with MD5 and returns the 16-byte digest as 32 lowercase hex
    /// characters, two per byte through the 'x2' format.
    /// </summary>
    public static string MD5HashCrypt(string val)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(val);
        System.Security.Cryptography.MD5 sha = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hash = sha.ComputeHash(bytes);
        System.Text.StringBuilder result = new System.Text.StringBuilder();

        for (int i = 0; i < hash.Length; ++i)
        {
            result.Append(hash[i].ToString("x2"));
        }

        return result.ToString();
    }    

    /// <summary>
    /// Works like CreateRandomString, but the caller sets the length and it uses UnityEngine.Random
    /// rather than the cryptographic generator. Digits span 0 to 9 because the integer Range
    /// excludes its upper bound, and letters span A to Z. Lengths below 1 return an empty string.
    /// </summary>
    public static string CreateData(int iRange)
    {
        if (iRange < 1)
            return string.Empty;

        string strData = string.Empty;        

        for (int i = 0; i < iRange; i++)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                strData += UnityEngine.Random.Range(0, 10).ToString();
            }
            else
            {
                Char pChar = (Char)(65 + UnityEngine.Random.Range(0, 26));
                strData += pChar.ToString();
            }
        }

        return strData;
    }

    /// <summary>
    /// Removes every occurrence of the token characters by splitting on them and joining the pieces
    /// with nothing between. Example: 'a-b_c' with tokens '-' and '_' gives 'abc'.
    /// </summary>
    public static string CheckIgnoreText(string text, char[] token)
    {
        string[] datas = text.Split(token);
        System.Text.StringBuilder buffer = new System.Text.StringBuilder();

        for (int i = 0; i < datas.Length; i++)
        {
            buffer.Append(datas[i]);
        }

        return buffer.ToString();
    }

    /// <summary>
    /// Checks pParent itself first, then each ancestor up to the root, and stops at the first
    /// UI_LobbyManager found. If none is found, the out value stays null.
    /// </summary>
    public static void GetLobbyManager(Transform pParent, out UI_LobbyManager pLobbyManager)
    {
        pLobbyManager = null;
        while (pLobbyManager == null)
        {
            pLobbyManager = pParent.GetComponent<UI_LobbyManager>();
            pParent = pParent.parent;
            if (pParent == null)
                break;
        }
    }

    /// <summary>
    /// The same upward search as GetLobbyManager, here for Ingame_Manager.
    /// </summary>
    public static void GetIngameManager(Transform pParent, out Ingame_Manager pIngameManager)
    {
        pIngameManager = null;
        while (pIngameManager == null)
        {
            pIngameManager = pParent.GetComponent<Ingame_Manager>();
            pParent = pParent.parent;
            if (pParent == null)
                break;
        }
    }

    /// <summary>
    /// XORs each byte of the text's Encoding.Default form with the eight seed characters in turn,
    /// then decodes the bytes with the same encoding. XOR with the same key twice restores a byte,
    /// so running the function again reverses it whenever the encoding maps the mixed bytes back
    /// unchanged.
    /// </summary>
    public static string EncodingString(string strBase)
    {
        char[] seed = new char[8] { 'K', 'E', 'Y', '_', 'H', 'E', 'R', 'E' };
        byte[] array = new byte[strBase.Length + 1];
        array = System.Text.Encoding.Default.GetBytes(strBase);
        int i3 = 0;
        for (int i = 0; i < array.Length; i++)
        {
            
            array[i] = (byte)(array[i] ^ seed[i3]);
            i3++;
            // i3 cycles from 0 to 7, so byte 8 uses seed[0] again.
            if (i3 > 7)
                i3 = 0;
        }
        return System.Text.Encoding.Default.GetString(array);
    }

    /// <summary>
    /// Returns false at once when DevelopInfo.IsCanSpeakVoice() is false. Otherwise it checks for
    /// the bundle name plus '.ld' in the PatchData folder under Application.persistentDataPath.
    /// </summary>
    public static bool GetIsAssetBundleExists(string strBundleName)
    {
        if (!DevelopInfo.IsCanSpeakVoice())
            return false;
        
        // patch data path
        string strFilePath = Application.persistentDataPath + "/PatchData/";
        string strFullFilePath = strFilePath + strBundleName + ".ld";
        System.IO.FileInfo pFileInfo = new System.IO.FileInfo(strFullFilePath);
        return pFileInfo.Exists;
    }

    /// <summary>
    /// Appends the folder name directly, so Info_PatchServer must end with '/'; every address
    /// SetUseTestServer assigns does.
    /// </summary>
    public static string GetPatchServerURL()
    {
        return InfoMyChar.Info_PatchServer + GetPatchFolder();
    }

    /// <summary>
    /// true keeps the screen from dimming; false hands the timeout back to the device setting.
    /// </summary>
    public static void SetLockScreen( bool bON )
    {
        if( bON )
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        else
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// NGUI's UISpriteData.SetBorder takes left, bottom, right, top, so the arguments are reordered
    /// from this method's left, right, top, bottom. A sprite name the atlas lacks is ignored.
    /// </summary>
    public static void SetSpriteBorder(UIAtlas pAtlas, string strSpriteName, int iLeft, int iRight, int iTop, int iBottom)
    {
        UISpriteData pData = pAtlas.GetSprite(strSpriteName);
        if (pData != null)
        {
            pData.SetBorder(iLeft, iBottom, iRight, iTop);
        }
    }

    // Animation
    #region Animation Style 
    public static float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        fNowTime /= fEndTime;

        return (EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime) + StartValue;
    }

    public static float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        // Shifting t to t - 1 gives (t - 1)^5 + 1. With 0 and 1, t = 0.5 gives 0.96875, a fast
        // start that settles at the end.
        fNowTime /= fEndTime;
        fNowTime--;
        return EndValue * (fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + 1) + StartValue;
    }

    public static float CircularEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        // The curve is 1 - sqrt(1 - t²); with 0 and 1, t = 0.5 gives about 0.134. For t above 1
        // the square root gets a negative argument and returns NaN.
        fNowTime /= fEndTime;

        return -EndValue * (Mathf.Sqrt(1 - fNowTime * fNowTime) - 1) + StartValue;
    }

    public static float CircularEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {
        // The curve is sqrt(1 - (t - 1)²); with 0 and 1, t = 0.5 gives about 0.866.
        fNowTime /= fEndTime;
        fNowTime--;
        return EndValue * Mathf.Sqrt(1 - fNowTime * fNowTime) + StartValue;
    }

    #endregion
    /// <summary>
    /// Picks a patch server address from build flags, where each later assignment overrides earlier
    /// ones. In live builds the DevelopInfo flag tested last wins over the Korean-locale CDN
    /// choice, which wins over the default. Test builds choose a different base depending on
    /// m_bDevVersion and then apply the same two overrides.
    /// </summary>
    public static string GetLocalizeFolder()
    {
        string strPatchServer = "http://patch.example/live";

        if (StringManager.m_iLocal == (int)DevelopInfo.eLOCALIZED.KOREAN && DevelopInfo.m_bUseGallavelCDN == true)
        {
            strPatchServer = "http://cdn.example/game/live";
        }

        if (DevelopInfo.m_bKakao)
            strPatchServer = "http://patch.example/live_kakao";

        if (DevelopInfo.m_bTestVersion)
        {
            if (DevelopInfo.m_bDevVersion)
            {
                strPatchServer = "http://203.0.113.10:8111/GAME_DEV";

                if (StringManager.m_iLocal == (int)DevelopInfo.eLOCALIZED.KOREAN && DevelopInfo.m_bUseGallavelCDN == true)
                {
                    strPatchServer = "http://cdn.example/game/test433";
                }

                if (DevelopInfo.m_bKakao)
                    strPatchServer = "http://patch.example/test_kakao";
            }
            else
            {
                strPatchServer = "http://patch.example/test433";

                if (StringManager.m_iLocal == (int)DevelopInfo.eLOCALIZED.KOREAN && DevelopInfo.m_bUseGallavelCDN == true)
                {
                    strPatchServer = "http://cdn.example/game/test433";
                }

                if (DevelopInfo.m_bKakao)
                    strPatchServer = "http://patch.example/test_kakao";
            }
        }

        return strPatchServer;
        
    }

    private static string GetPatchFolder()
    {
        return "patch";
    }

    /// <summary>
    /// Overwrites the InfoMyChar server addresses only in test builds; other builds keep whatever
    /// was there. Development test builds get one set. Non-development test builds get one of two
    /// sets, chosen by the DevelopInfo flag, and the Korean-locale CDN flag can change only the
    /// patch address.
    /// </summary>
    public static void SetUseTestServer()
    {
        if (DevelopInfo.m_bDevVersion)
        {
            if (DevelopInfo.m_bTestVersion)
            {
                InfoMyChar.Info_LoginServer =  "http://203.0.113.20";
                InfoMyChar.Info_GameServer =  "http://203.0.113.20";
                InfoMyChar.Info_PatchServer =  "http://203.0.113.10:8111/GAME_DEV/";

                if (StringManager.m_iLocal == (int)DevelopInfo.eLOCALIZED.KOREAN && DevelopInfo.m_bUseGallavelCDN == true)
                {
                    InfoMyChar.Info_PatchServer = "http://cdn.example/game/test433/";
                }
            }
        }
        else
        {
            if (DevelopInfo.m_bTestVersion)
            {
                if (DevelopInfo.m_bKakao)
                {
                    InfoMyChar.Info_LoginServer = "http://192.168.0.100";
                    InfoMyChar.Info_GameServer = "http://192.168.0.100";
                    InfoMyChar.Info_PatchServer = "http://patch.example/test_kakao/";
                }
                else
                {
                    InfoMyChar.Info_LoginServer = "http://203.0.113.30";
                    InfoMyChar.Info_GameServer = "http://203.0.113.30";
                    InfoMyChar.Info_PatchServer = "http://patch.example/test433/";

                    if (StringManager.m_iLocal == (int)DevelopInfo.eLOCALIZED.KOREAN && DevelopInfo.m_bUseGallavelCDN == true)
                    {
                        InfoMyChar.Info_PatchServer = "http://cdn.example/game/test433/";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops every non-digit character and parses what is left. Example: '1.2.10' becomes '1210'
    /// and returns 1210. It returns 0 when no digits remain or the number overflows an int.
    /// </summary>
    public static int GetVersionToNumber(string strVer)
    {
        string strNumber = System.Text.RegularExpressions.Regex.Replace(strVer, @"\D", string.Empty);

        int iNumber = 0;
        int.TryParse(strNumber, out iNumber);

        return iNumber;
    }

    /// <summary>
    /// Converts both millisecond timestamps with GetDateTime, so they carry its nine-hour base
    /// shift. It then tests them against GetTimeNow with both ends inclusive, as
    /// GetIsDateTimeAvailable does.
    /// </summary>
    public static bool GetIsAvailable(long ts_Start, long ts_End)
    {
        System.DateTime tStart;
        RUtil.GetDateTime(ts_Start, out tStart);

        System.DateTime tEnd;
        RUtil.GetDateTime(ts_End, out tEnd);

        System.TimeSpan pTimeSpan_Start = tStart - RUtil.GetTimeNow();
        System.TimeSpan pTimeSpan_End = tEnd - RUtil.GetTimeNow();

        if ((pTimeSpan_Start.Ticks <= 0 && pTimeSpan_End.Ticks >= 0))
        {
            return true;
        }
        return false;
    }

    #region Animation Function
    /// <summary>
    /// Coroutine that tweens a uniform scale from fStartScale to fEndScale over fTime seconds of
    /// Time.time. It first calls pController.Reset_Scale(), then each frame reads the controller's
    /// pause and stop flags and writes progress to m_fProgress_Scale. On exit it always sets
    /// m_bDoneAnimation_Scale. A zero or negative fTime only waits one frame before marking the
    /// tween done.
    /// </summary>
    public static IEnumerator _Animation_Scale(AnimationController pController, 
                Transform pTransform, float fTime,
                float fStartScale, float fEndScale, 
                E_ANIMATION_STYLE eAnimationStyle = E_ANIMATION_STYLE.NORMAL)
    {
        pController.Reset_Scale();

        // check time
        if (fTime > 0)
        {
            // check is increase or decrease
            bool bIsDecrease = fStartScale > fEndScale;
            bool bIsSinCos = eAnimationStyle == E_ANIMATION_STYLE.SIN;

            // Negative scales are clamped to 0.
            if (fStartScale < 0) fStartScale = 0;
            if (fEndScale < 0) fEndScale = 0;

            pTransform.localScale = Vector3.one * fStartScale;
            float fDt = 0;
            float fEt = fTime;
            float fSt = Time.time;

            // fDt is used before it is updated, so every frame inside the loop applies a value
            // below fEt. The exact end value comes from the snap after the loop.
            while (fDt < fEt && !pController.m_bStopAnimation_Scale)
            {
                if (pController.m_bPauseAnimation_Scale)
                {
                    // While paused, it yields every frame. On resume, fSt moves to now - fDt so
                    // the pause is not counted. Example: paused at fDt = 0.4 for 2 seconds, the
                    // tween resumes from 0.4 rather than jumping to the end.
                    while (pController.m_bPauseAnimation_Scale)
                        yield return new WaitForEndOfFrame();
                    fSt = Time.time - fDt;
                }

                // calc
                float fPer = 0;
                switch (eAnimationStyle)
                {
                    case E_ANIMATION_STYLE.NORMAL: fPer = fDt / fEt; break;
                    // SIN rises from 0 to 1 at the midpoint and falls back to 0, so the scale
                    // peaks at fEndScale halfway and returns toward fStartScale.
                    case E_ANIMATION_STYLE.SIN: fPer = Mathf.Sin(Mathf.PI * fDt / fEt); break;
                    
                    case E_ANIMATION_STYLE.QUINTIC_EASE_IN: fPer = QuinticEaseIn(fDt, fEt, 0, 1); break;
                    case E_ANIMATION_STYLE.QUINTIC_EASE_OUT: fPer = QuinticEaseOut(fDt, fEt, 0, 1); break;
                    case E_ANIMATION_STYLE.CIRCULAR_EASE_IN: fPer = CircularEaseIn(fDt, fEt, 0, 1); break;
                    case E_ANIMATION_STYLE.CIRCULAR_EASE_OUT: fPer = CircularEaseOut(fDt, fEt, 0, 1); break;
                }

                pTransform.localScale = Vector3.one * (fStartScale + fPer * (fEndScale - fStartScale));

                fDt = Time.time - fSt;
                // Progress is elapsed time over total time, so on the last frame it can exceed 1
                // before the loop exits and sets it to 1.
                pController.m_fProgress_Scale = fDt / fEt;
                yield return new WaitForEndOfFrame();
            }
            
            // A stopped tween keeps whatever value it had reached. Otherwise it snaps to the end
            // value, or back to the start for SIN, whose curve ends at 0.
            if (!pController.m_bStopAnimation_Scale)
            {
                pController.m_fProgress_Scale = 1;

                if (!bIsSinCos)
                {
                    pTransform.localScale = Vector3.one * fEndScale;
                }
                else
                {
                    pTransform.localScale = Vector3.one * fStartScale;
                }
            }
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }

        pController.m_bDoneAnimation_Scale = true;
    }

    /// <summary>
    /// The same loop as _Animation_Scale, applied to pWidget.alpha with the controller's Alpha
    /// flags. Despite the names, the tween runs from fMinAlpha to fMaxAlpha whichever is larger,
    /// and negative values are clamped to 0.
    /// </summary>
    public static IEnumerator _Animation_Alpha(AnimationController pController,
                UIWidget pWidget, float fTime,
                float fMinAlpha, float fMaxAlpha, 
                E_ANIMATION_STYLE eAnimationStyle = E_ANIMATION_STYLE.NORMAL)
    {
        pController.Reset_Alpha();

        // check time
        if (fTime > 0)
        {
            // check is increase or decrease
            bool bIsDecrease = fMinAlpha > fMaxAlpha;
            bool bIsSinCos = eAnimationStyle == E_ANIMATION_STYLE.SIN;

            if (fMinAlpha < 0) fMinAlpha = 0;
            if (fMaxAlpha < 0) fMaxAlpha = 0;

            pWidget.alpha = fMinAlpha;
            float fDt = 0;
            float fEt = fTime;
            float fSt = Time.time;

            while (fDt < fEt && !pController.m_bStopAnimation_Alpha)
            {
                if (pController.m_bPauseAnimation_Alpha)
                {
                    while (pController.m_bPauseAnimation_Alpha)
                        yield return new WaitForEndOfFrame();
                    fSt = Time.time - fDt;
                }

                // calc
                float fPer = 0;
                switch (eAnimationStyle)
                {
                    case E_ANIMATION_STYLE.NORMAL: fPer = fDt / fEt; break;
                    case E_ANIMATION_STYLE.SIN: fPer = Mathf.Sin(Mathf.PI * fDt / fEt); break;

                    case E_ANIMATION_STYLE.QUINTIC_EASE_IN: fPer = QuinticEaseIn(fDt, fEt, 0, 1); break;
                    case E_ANIMATION_STYLE.QUINTIC_EASE_OUT: fPer = QuinticEaseOut(fDt, fEt, 0, 1); break;
                    case E_ANIMATION_STYLE.CIRCULAR_EASE_IN: fPer = CircularEaseIn(fDt, fEt, 0, 1); break;
                    case E_ANIMATION_STYLE.CIRCULAR_EASE_OUT: fPer = CircularEaseOut(fDt, fEt, 0, 1); break;
                }

                pWidget.alpha = fMinAlpha + fPer * (fMaxAlpha - fMinAlpha);

                fDt = Time.time - fSt;
                pController.m_fProgress_Alpha = fDt / fEt;
                yield return new WaitForEndOfFrame();
            }

            // SIN ends at fMinAlpha and other styles end at fMaxAlpha; a stopped tween keeps its
            // last alpha.
            if (!pController.m_bStopAnimation_Alpha)
            {
                pController.m_fProgress_Alpha = 1;

                if (!bIsSinCos)
                {
                    pWidget.alpha = fMaxAlpha;
                }
                else
                {
                    pWidget.alpha = fMinAlpha;
                }
            }
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }

        pController.m_bDoneAnimation_Alpha = true;
    }

    /// <summary>
    /// The same loop applied to localPosition with the controller's Pos flags, moving from
    /// vMoveFrom toward vMoveTo by the eased fraction.
    /// </summary>
    public static IEnumerator _Animation_Position(AnimationController pController, 
                Transform pTransform, float fTime,
                Vector3 vMoveFrom, Vector3 vMoveTo, 
                E_ANIMATION_STYLE eAnimationStyle = E_ANIMATION_STYLE.NORMAL, bool bZValueDiff = false)
    {
        pController.Reset_Pos();
        
        // check time
        if (fTime > 0)
        {
            bool bIsSinCos = eAnimationStyle == E_ANIMATION_STYLE.SIN;

            // Unless bZValueDiff is true, both endpoints take the transform's current z, so only x
            // and y move.
            if (!bZValueDiff)
            {
                vMoveFrom.z = pTransform.localPosition.z;
                vMoveTo.z = pTransform.localPosition.z;
            }
            
            pTransform.localPosition = vMoveFrom;
            float fDt = 0;
            float fEt = fTime;
            float fSt = Time.time;

            while (fDt < fEt && !pController.m_bStopAnimation_Pos)
            {
                if (pController.m_bPauseAnimation_Pos)
                {
                    while (pController.m_bPauseAnimation_Pos)
                        yield return new WaitForEndOfFrame();
                    fSt = Time.time - fDt;
                }

                // calc
                float fPer = 0;
                switch (eAnimationStyle)
                {
                    case E_ANIMATION_STYLE.NORMAL: fPer = fDt / fEt; break;
                    case E_ANIMATION_STYLE.SIN: fPer = Mathf.Sin(Mathf.PI * fDt / fEt); break;

                    case E_ANIMATION_STYLE.QUINTIC_EASE_IN: fPer = QuinticEaseIn(fDt, fEt, 0, 1); break;
                    case E_ANIMATION_STYLE.QUINTIC_EASE_OUT: fPer = QuinticEaseOut(fDt, fEt, 0, 1); break;
                    case E_ANIMATION_STYLE.CIRCULAR_EASE_IN: fPer = CircularEaseIn(fDt, fEt, 0, 1); break;
                    case E_ANIMATION_STYLE.CIRCULAR_EASE_OUT: fPer = CircularEaseOut(fDt, fEt, 0, 1); break;
                }

                Vector3 vAddPos = (vMoveTo - vMoveFrom) * fPer;
                pTransform.localPosition = vMoveFrom + vAddPos;

                fDt = Time.time - fSt;
                pController.m_fProgress_Pos = fDt / fEt;
                yield return new WaitForEndOfFrame();
            }

            if (!pController.m_bStopAnimation_Pos)
            {
                pController.m_fProgress_Pos = 1;

                if (!bIsSinCos)
                {
                    pTransform.localPosition = vMoveTo;
                }
                else
                {
                    pTransform.localPosition = vMoveFrom;
                }
            }
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }

        pController.m_bDoneAnimation_Pos = true;
    }

    /// <summary>
    /// Waits until at least fTime seconds of Time.time have passed, checking at each end of frame.
    /// A zero or negative fTime finishes without yielding.
    /// </summary>
    public static IEnumerator _WaitForSecound(float fTime)
    {
        float fSt = Time.time;
        while (Time.time - fSt < fTime)
            yield return new WaitForEndOfFrame();
    }    

    /// <summary>
    /// Zeroes the z of pGo and of its active descendants. GetComponentsInChildren includes pGo's
    /// own Transform and skips inactive children by default, so inactive ones keep their z.
    /// </summary>
    public static void SetGameObjectZValueToZero(GameObject pGo)
    {
        Vector3 pTemp = pGo.transform.localPosition;
        pTemp.z = 0;
        pGo.transform.localPosition = pTemp;

        Transform[] pChild = pGo.GetComponentsInChildren<Transform>();
        for (int i = 0; i < pChild.Length; i++)
        {
            pTemp = pChild[i].localPosition;
            pTemp.z = 0;
            pChild[i].localPosition = pTemp;
        }
    }
    #endregion

    /// <summary>
    /// True only when the version stored by SetLanguageSave equals DevelopInfo.m_iLastLanguageVer;
    /// a missing key or a different version gives false. The key text must match SetLanguageSave
    /// exactly.
    /// </summary>
    public static bool IsCheckChangeLanguage()
    {
        if (PlayerPrefs.HasKey("ClentLanguageChange"))
        {
            int iVersion = PlayerPrefs.GetInt("ClentLanguageChange");

            if (iVersion == DevelopInfo.m_iLastLanguageVer)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Stores the language index unless it is -1, and always stamps the current language version.
    /// Passing -1 therefore marks the check done without changing the language.
    /// </summary>
    public static void SetLanguageSave(int iLocal)
    {
        if (iLocal != -1)
            PlayerPrefs.SetInt("Langauge", iLocal);

        PlayerPrefs.SetInt("ClentLanguageChange", DevelopInfo.m_iLastLanguageVer);
    }

    /// <summary>
    /// Restores StringManager.m_iLocal from the key SetLanguageSave writes, spelled the same way.
    /// With nothing saved, the current value stays.
    /// </summary>
    public static void LanguageInitialize()
    {
        if (PlayerPrefs.HasKey("Langauge"))
        {
            StringManager.m_iLocal = PlayerPrefs.GetInt("Langauge");
        }
    }
}

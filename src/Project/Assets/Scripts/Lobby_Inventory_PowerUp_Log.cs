/*
 * Runs the lobby's power-up result screen. It fills a robot's EXP bar step by step and plays
 * letter banners for each level-up, skill-up and part upgrade. On a level-up it also slides in a
 * second panel that shows the stats after the level. A caller invokes SetTarget with the robot,
 * then SetExpSkill with the earned amounts, then LogStart, which starts the title slide and the
 * StartLog coroutine. StartLog works through the EXP, skill and parts phases in order; the
 * coroutines it spawns coordinate only through the flags and done counters declared near the end
 * of the class. Clicks arrive through OnChildClick, and when every phase ends control returns to
 * the lobby manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Inventory_PowerUp_Log : OnClick_Parent {
    /// <summary>
    /// Root "LevelUp_Log_Base" object; LogStart activates it and StartLog deactivates it once every
    /// phase has finished.
    /// </summary>
    Transform m_pTransformBase;

    Transform m_pTransform_Latter_Animation;

    /// <summary>
    /// Every two-element array below follows the same indexing: index 0 belongs to "LevelUp_Main",
    /// which shows the robot as it is now, and index 1 belongs to "LevelUp_Log", which shows the
    /// projected next level and is slid in and out.
    /// </summary>
    Transform[] m_pTransform_LevelUp_Log = new Transform[2];

    UILabel[] m_Label_Atk = new UILabel[2];
    UILabel[] m_Label_ExpRemain = new UILabel[2];
    UILabel[] m_Label_Heal = new UILabel[2];
    UILabel[] m_Label_Hp = new UILabel[2];
    UILabel[] m_Label_Lv = new UILabel[2];
    UILabel[] m_Label_NowExp = new UILabel[2];
    UILabel[] m_Label_SLv = new UILabel[2];
    UILabel[] m_Label_Title = new UILabel[2];
    UILabel[] m_Label_Title_Atk = new UILabel[2];
    UILabel[] m_Label_Title_ExpRemain = new UILabel[2];
    UILabel[] m_Label_Title_Heal = new UILabel[2];
    UILabel[] m_Label_Title_Hp = new UILabel[2];
    UILabel[] m_Label_Title_Lv = new UILabel[2];
    UILabel[] m_Label_Title_NowExp = new UILabel[2];
    UILabel[] m_Label_Title_SLv = new UILabel[2];

    /// <summary>
    /// EXP bar holders of both panels; SetTargetData hides each one whose robot has reached its max
    /// level.
    /// </summary>
    Transform[] m_pTransformExp_Base = new Transform[2];

    UISprite[] m_Sprite_ExpBar = new UISprite[2];
    UISprite[] m_Sprite_ExpBar_Back = new UISprite[2];
    UISprite[] m_Sprite_Icon = new UISprite[2];
    UISprite[] m_Sprite_LSkill = new UISprite[2];
    UISprite[] m_Sprite_Skill = new UISprite[2];
    UISprite[] m_Sprite_Back = new UISprite[2];

    UISprite m_Sprite_Btn_Back;
    UISprite m_Sprite_TitleBar;
    UISprite m_Sprite_Btn_Skip;
    Transform m_pTransform_LevelUp_Title;

    Transform m_Transform_Title_Left;
    UILabel m_Label_Title_Left_Text;

    Transform m_Transform_Title_Right;
    UILabel m_Label_Title_Right_Text;

    /// <summary>
    /// Set once Initialize has resolved all child objects, so that repeated SetTarget calls skip
    /// the Find lookups.
    /// </summary>
    bool m_bIsInit = false;
    /// <summary>
    /// Robot being animated; StartLog and SkipLog change its EXP and skill level directly, and
    /// every SetTarget call redraws from it.
    /// </summary>
    _TInventoryRobot m_tInvenRobot;
    /// <summary>
    /// Final EXP total computed by SetExpSkill; SkipLog jumps the robot straight to this value and
    /// then zeroes it.
    /// </summary>
    int m_iExpForSkip = 0;

    /// <summary>
    /// These defaults apply only if SetExpSkill is not called before LogStart.
    /// </summary>
    int m_iEarnExp = 10000;
    int m_iEarnSkill = 3;
    /// <summary>
    /// One flag per part upgrade; flag i makes StartLog play letter set 3 + i in the parts phase.
    /// </summary>
    bool[] m_bIsPartsUp = new bool[3];

    UISprite m_Sprite_Click_Zone;

    bool m_bResourceLoadComplete = false;
    /// <summary>
    /// Set by the skip button; it makes any running CharAnimation or CharAnimationOut leave its
    /// loop at once. StartLog clears it again before each skill or parts banner.
    /// </summary>
    bool m_bSkip = false;

    bool m_bDestroying = false;
    /// <summary>
    /// m_iLetterType selects the start offset in SwitchLetter, and m_iLetterCount tells the banner
    /// loops how many of the eight letter sprites the current word uses.
    /// </summary>
    int m_iLetterType = 0;
    int m_iLetterCount = 0;
    /// <summary>
    /// Letters sit 85 units apart, and an extra 30-unit gap is inserted before the last three
    /// letters.
    /// </summary>
    float m_fLetterOffset = 85.0f;
    float m_fLetterSpace = 30.0f;
    UISprite[] m_Sprite_Letter = new UISprite[8];

    UI_LobbyManager m_pLobbyManager;

    /// <summary>
    /// Static flag: true from LogStart until StartLog finishes or the object is destroyed.
    /// </summary>
    public static bool m_bCanClickBack = false;

    /// <summary>
    /// True only after LoadResource has assigned every atlas; OnDestroy sets it back to false.
    /// </summary>
    public bool IsResourceLoad()
    {
        return m_bResourceLoadComplete;
    }

    /// <summary>
    /// Waits for three atlases from the asset bundle manager and then attaches them to the sprites.
    /// It relies on Initialize having filled the sprite arrays and m_pLobbyManager.
    /// </summary>
    IEnumerator LoadResource()
    {
        // 이미지.

        UIAtlas pAtlas_lobby_image_05;
        // GetAtlas returns false until the atlas is available, so each loop polls every 0.01
        // seconds with no time limit.
        while( GameManager.Instance.m_pABManager.GetAtlas( "lobby_image" , "Lobby_05" , out pAtlas_lobby_image_05 ) == false )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        UIAtlas pAtlas_TitleBar;
        while (GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_TitleBar", out pAtlas_TitleBar) == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        UIAtlas pAtlas_upletters_image;
        while (GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "UpLetters", out pAtlas_upletters_image) == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        
        for (int i = 0; i < 2; ++i)
        {            
            m_Sprite_Back[i].atlas = pAtlas_lobby_image_05;

            m_Sprite_LSkill[i].atlas = m_pLobbyManager.GetAtlas("Lobby_01");
            m_Sprite_Skill[i].atlas = m_pLobbyManager.GetAtlas("Lobby_01");
        }

        m_Sprite_Btn_Back.atlas = pAtlas_TitleBar;
        m_Sprite_TitleBar.atlas = pAtlas_TitleBar;
        m_Sprite_Btn_Skip.atlas = pAtlas_TitleBar;

        for (int i = 0; i < 8; i++)
        {
            m_Sprite_Letter[i].atlas = pAtlas_upletters_image;
        }

        m_bResourceLoadComplete = true;
    }

    /// <summary>
    /// Detaches every atlas assigned by LoadResource and closes the back-button window.
    /// </summary>
    void OnDestroy()
    {
        // The flag is static and shared, so it is reset here as well; otherwise it would stay true
        // after the screen is gone.
        m_bCanClickBack = false;

        m_bDestroying = true;

       
        for (int i = 0; i < 2; ++i)
        {          
            m_Sprite_Back[i].atlas = null;

            m_Sprite_LSkill[i].atlas = null;
            m_Sprite_Skill[i].atlas = null;
        }

        m_Sprite_Btn_Back.atlas = null;
        m_Sprite_TitleBar.atlas = null;
        m_Sprite_Btn_Skip.atlas = null;

        for (int i = 0; i < 8; i++)
        {
            m_Sprite_Letter[i].atlas = null;
        }
               
        m_bResourceLoadComplete = false;
    }

    /// <summary>
    /// Resolves all child transforms, labels and sprites by name. It is called from both Start and
    /// SetTarget, because SetTarget may run before Start.
    /// </summary>
    void Initialize()
    {
        // Fonts are reapplied on every call, before the one-time guard.
        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

        if (true == m_bIsInit)
        {
            return;
        }

        m_pTransformBase = transform.Find("LevelUp_Log_Base");
        m_pTransform_Latter_Animation = m_pTransformBase.Find("Latter_Animation");

        m_pTransform_LevelUp_Log[0] = m_pTransformBase.Find("LevelUp_Main");
        m_pTransform_LevelUp_Log[1] = m_pTransformBase.Find("LevelUp_Log");

        // The log panel waits off screen at x = 720 until LogAnimation slides it to x = 0.
        m_pTransform_LevelUp_Log[1].transform.localPosition = new Vector3(720, -200, 0);

        m_pTransformExp_Base[0] = m_pTransform_LevelUp_Log[0].Find("Exp_Base");
        m_pTransformExp_Base[1] = m_pTransform_LevelUp_Log[1].Find("Exp_Base");

        m_pTransform_LevelUp_Title = m_pTransformBase.Find("LevelUp_Title");

        m_Sprite_Click_Zone = m_pTransformBase.Find("LevelUp_Title/Sprite_Click_Zone").GetComponent<UISprite>();

        m_Transform_Title_Left = m_pTransform_LevelUp_Title.transform.Find("Title_Left");

        m_Transform_Title_Right = m_pTransform_LevelUp_Title.transform.Find("Title_Right");

        for (int i = 0; i < 2; ++i)
        {
            m_Label_Atk[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_Atk").GetComponent<UILabel>();
            m_Label_ExpRemain[i] = m_pTransformExp_Base[i].transform.Find("Label_ExpRemain").GetComponent<UILabel>();
            m_Label_Heal[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_Heal").GetComponent<UILabel>();
            m_Label_Hp[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_Hp").GetComponent<UILabel>();
            m_Label_Lv[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_Lv").GetComponent<UILabel>();
            m_Label_NowExp[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_NowExp").GetComponent<UILabel>();
            m_Label_SLv[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_SLv").GetComponent<UILabel>();
            m_Label_Title[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_Title").GetComponent<UILabel>();
            m_Label_Title_Atk[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_Title_Atk").GetComponent<UILabel>();
            m_Label_Title_ExpRemain[i] = m_pTransformExp_Base[i].transform.Find("Label_Title_ExpRemain").GetComponent<UILabel>();
            m_Label_Title_Heal[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_Title_Heal").GetComponent<UILabel>();
            m_Label_Title_Hp[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_Title_Hp").GetComponent<UILabel>();
            m_Label_Title_Lv[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_Title_Lv").GetComponent<UILabel>();
            m_Label_Title_NowExp[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_Title_NowExp").GetComponent<UILabel>();
            m_Label_Title_SLv[i] = m_pTransform_LevelUp_Log[i].transform.Find("Label_Title_SLv").GetComponent<UILabel>();
            m_Sprite_ExpBar[i] = m_pTransformExp_Base[i].transform.Find("Sprite_ExpBar").GetComponent<UISprite>();
            m_Sprite_ExpBar_Back[i] = m_pTransformExp_Base[i].transform.Find("Sprite_ExpBar_Back").GetComponent<UISprite>();
            m_Sprite_Icon[i] = m_pTransform_LevelUp_Log[i].transform.Find("Sprite_Icon").GetComponent<UISprite>();
            m_Sprite_LSkill[i] = m_pTransform_LevelUp_Log[i].transform.Find("Sprite_LSkill").GetComponent<UISprite>();
            m_Sprite_Skill[i] = m_pTransform_LevelUp_Log[i].transform.Find("Sprite_Skill").GetComponent<UISprite>();
            m_Sprite_Back[i] = m_pTransform_LevelUp_Log[i].transform.Find("Sprite_Back").GetComponent<UISprite>();
        }
        
        m_Sprite_Btn_Back = m_Transform_Title_Left.transform.Find("Sprite_Btn_Back").GetComponent<UISprite>();
        m_Sprite_TitleBar = m_Transform_Title_Left.transform.Find("Sprite_TitleBar").GetComponent<UISprite>();
        m_Sprite_Btn_Skip = m_Transform_Title_Right.transform.Find("Sprite_Btn_Skip").GetComponent<UISprite>();

        for (int i = 0; i < 8; i++)
        {
            // Letter sprites are named Sprite_Letter_0 to Sprite_Letter_7 and start fully
            // transparent.
            m_Sprite_Letter[i] = m_pTransform_Latter_Animation.transform.Find(string.Format("Sprite_Letter_{0}", i)).GetComponent<UISprite>();
            m_Sprite_Letter[i].alpha = 0.0f;
        }

        // The lobby manager is found by its object name "LobbyManager".
        m_pLobbyManager = GameObject.Find("LobbyManager").GetComponent<UI_LobbyManager>();

        m_bIsInit = true;
    }

    /// <summary>
    /// Sizes the current-state EXP bar to the fraction of the next level already earned, on a
    /// 330-unit scale, and hides panel 1's bar.
    /// </summary>
    void RefreshExpGauge()
    {
        // Example: if the next level needs 200 EXP and 50 are still missing, the width is (1 -
        // 50/200) * 330 = 247 after truncation.
        m_Sprite_ExpBar[0].width = (int)((1.0f - (float)m_tInvenRobot.GetRemindEXP() / (float)m_tInvenRobot.GetLevelUpRequireEXP()) * 330.0f);

        m_Sprite_ExpBar[1].alpha = 0.0f;
    }

    /// <summary>
    /// Fills panel 0 from the robot as given and panel 1 from a projection that has reached the
    /// next level. The stat lines in panel 1 show the difference between the two.
    /// </summary>
    void SetTargetData(_TInventoryRobot tInvenRobot)
    {
        // tInvenRobot2 receives the EXP still missing for the next level, and RefreshLevel
        // recomputes its level, so its stats describe the robot one level later.
        _TInventoryRobot tInvenRobot2 = tInvenRobot;
        tInvenRobot2.m_iEXP += tInvenRobot.GetRemindEXP();
        tInvenRobot2.RefreshLevel();

        _TInfoRobot tInfoRobot = tInvenRobot.GetRobotInfo();
        _TInfoRobot tInfoRobot2 = tInvenRobot2.GetRobotInfo();

        m_Label_Atk[0].text = tInvenRobot.GetLevelAtk(false).ToString();
        m_Label_ExpRemain[0].text = tInvenRobot.GetRemindEXP().ToString();
        m_Label_Heal[0].text = tInvenRobot.GetLevelHeal(false).ToString();
        m_Label_Hp[0].text = tInvenRobot.GetLevelHP(false).ToString();
        m_Label_Lv[0].text = tInvenRobot.m_iLevel.ToString();
        m_Label_NowExp[0].text = tInvenRobot.m_iEXP.ToString();
        m_Label_SLv[0].text = tInvenRobot.m_iSkillLevel.ToString();

        int[] iAddAmount = new int[3];
        {
            iAddAmount[0] = tInvenRobot2.GetLevelHP(false) - tInvenRobot.GetLevelHP(false);
            iAddAmount[1] = tInvenRobot2.GetLevelAtk(false) - tInvenRobot.GetLevelAtk(false);
            iAddAmount[2] = tInvenRobot2.GetLevelHeal(false) - tInvenRobot.GetLevelHeal(false);

            m_Label_Hp[1].text = string.Empty;
            m_Label_Atk[1].text = string.Empty;
            m_Label_Heal[1].text = string.Empty;

            // A "+" is added for zero or positive gains, so HP going from 120 to 135 shows "+15"
            // and no change shows "+0"; a negative gain keeps only its own minus sign.
            if( 0 <= iAddAmount[0] ) m_Label_Hp[1].text = "+";
            if( 0 <= iAddAmount[1] ) m_Label_Atk[1].text = "+";
            if( 0 <= iAddAmount[2] ) m_Label_Heal[1].text = "+";

            m_Label_Hp[1].text += iAddAmount[0];
            m_Label_Atk[1].text += iAddAmount[1];
            m_Label_Heal[1].text += iAddAmount[2];
        }

        m_Label_ExpRemain[1].text = tInvenRobot2.GetLevelUpRequireEXP().ToString();
        m_Label_Lv[1].text = tInvenRobot2.m_iLevel.ToString();
        m_Label_NowExp[1].text = tInvenRobot2.m_iEXP.ToString();
        m_Label_SLv[1].text = tInvenRobot.m_iSkillLevel.ToString();

        if (tInfoRobot.m_iSkill <= 0)
        {
            m_Sprite_Skill[0].spriteName = "Icon_skill_01";
            m_Sprite_Skill[1].spriteName = "Icon_skill_01";
        }
        else 
        {
            m_Sprite_Skill[0].spriteName = "Icon_skill_02";
            m_Sprite_Skill[1].spriteName = "Icon_skill_02";
        }

        if (tInfoRobot.m_iLeaderSkill <= 0)
        {
            m_Sprite_LSkill[0].spriteName = "Icon_lskill_01";
            m_Sprite_LSkill[1].spriteName = "Icon_lskill_01";
        }
        else
        {
            m_Sprite_LSkill[0].spriteName = "Icon_lskill_02";
            m_Sprite_LSkill[1].spriteName = "Icon_lskill_02";
        }

     
        // At or above max level, the level label is replaced by localized string 211103 in NGUI
        // color tags and the EXP bar is hidden. Panel 1 runs the same check against the
        // projection.
        if (tInfoRobot.m_iMaxLevel <= tInvenRobot.m_iLevel)
        {
            m_Label_Lv[0].text = "[0000FF]" + StringManager.GetGameString(211103) + "[FFFFFF]";
            m_pTransformExp_Base[0].gameObject.SetActive(false);
        }
        else
        {
            m_pTransformExp_Base[0].gameObject.SetActive(true);
        }

        if (tInfoRobot2.m_iMaxLevel <= tInvenRobot2.m_iLevel)
        {
            m_Label_Lv[1].text = "[0000FF]" + StringManager.GetGameString(211103) + "[FFFFFF]";
            m_pTransformExp_Base[1].gameObject.SetActive(false);
        }
        else
        {
            m_pTransformExp_Base[1].gameObject.SetActive(true);
        }

        // The skill's max level comes from the skill manager; if the robot's skill level has
        // reached it, the skill level label gets the same max-level text.
        int iSkillMaxLevel = Info.GetSkillManager().GetSkill(tInfoRobot.m_iSkill).m_iMaxLevel;

        if (tInvenRobot.m_iSkillLevel >= iSkillMaxLevel)
        {
            m_Label_SLv[0].text = "[0000FF]" + StringManager.GetGameString(211103) + "[FFFFFF]";
        }

        iSkillMaxLevel = Info.GetSkillManager().GetSkill(tInfoRobot2.m_iSkill).m_iMaxLevel;

        if (tInvenRobot2.m_iSkillLevel >= iSkillMaxLevel)
        {
            m_Label_SLv[1].text = "[0000FF]" + StringManager.GetGameString(211103) + "[FFFFFF]";
        }


        // 스킬이 없을 경우 보이지 않게.

        float fAlpha = 1.0f;
        if (tInfoRobot.m_iSkill <= 0)  fAlpha = 0.0f;
        else fAlpha = 1.0f;

        m_Label_SLv[0].alpha = fAlpha;
        m_Label_SLv[1].alpha = fAlpha;

        m_Label_Title_SLv[0].alpha = fAlpha;
        m_Label_Title_SLv[1].alpha = fAlpha;

    }

    /// <summary>
    /// Slides the left title in from x = -720 in steps of 75 every 0.01 seconds. After eight steps
    /// x is -120, which ends the loop, and the title then snaps back to -125.
    /// </summary>
    IEnumerator ShowTitle()
    {
        Vector3 vTemp = m_Transform_Title_Left.localPosition;
        Vector3 vMove = vTemp;

        vMove.x = -720;
        m_Transform_Title_Left.localPosition = vMove;

        while (m_Transform_Title_Left.localPosition.x < -125)
        {
            vMove = m_Transform_Title_Left.localPosition;
            vMove.x += 75f;
            m_Transform_Title_Left.localPosition = vMove;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // vMove still holds the last position's y and z, so only x is corrected here.
        vMove.x = -125;
        m_Transform_Title_Left.localPosition = vMove;
    }

    /// <summary>
    /// Mirror of ShowTitle: it moves from -125 down by 75 per step until x reaches -725, then snaps
    /// to -720.
    /// </summary>
    IEnumerator HideTitle()
    {
        Vector3 vTemp = m_Transform_Title_Left.localPosition;
        Vector3 vMove = vTemp;

        vMove.x = -125;
        m_Transform_Title_Left.localPosition = vMove;

        while (m_Transform_Title_Left.localPosition.x > -720)
        {
            vMove = m_Transform_Title_Left.localPosition;
            vMove.x -= 75f;
            m_Transform_Title_Left.localPosition = vMove;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        vMove.x = -720;
        m_Transform_Title_Left.localPosition = vMove;
    }

    /// <summary>
    /// Public entry point that binds a robot and redraws both panels. StartLog, SkipLog and
    /// LogAnimationOut also call it after every change to the robot.
    /// </summary>
    public void SetTarget(_TInventoryRobot tInvenRobot, bool[] bIsPartsUp = null)
    {
        Initialize();

        m_tInvenRobot = tInvenRobot;

        if (bIsPartsUp != null)
        {
            // A null argument keeps the flags from the previous call, which start out as all
            // false.
            m_bIsPartsUp = bIsPartsUp;
        }

        for (int i = 0; i < 2; ++i)
        {
            GameManager.Instance.m_pABManager.SetRobotIcon(tInvenRobot.m_iRobotIndex, m_Sprite_Icon[i]);
        }

        // 인벤토리_로봇 정보
        SetTargetData(tInvenRobot);
        RefreshExpGauge();
    }

    /// <summary>
    /// Stores the EXP and skill points to award; a negative skill amount is treated as zero.
    /// m_tInvenRobot is read here, so SetTarget must already have run.
    /// </summary>
    public void SetExpSkill(int iEarnExp, int iEarnSkill)
    {
        m_iEarnExp = iEarnExp;
        if (0 <= iEarnSkill) m_iEarnSkill = iEarnSkill;
        else m_iEarnSkill = 0;

        // Example: a robot with 900 EXP earning 300 gets a skip target of 1200.
        m_iExpForSkip = m_tInvenRobot.m_iEXP + m_iEarnExp;
    }

    /// <summary>
    /// Resets the banner counters and the skip flag, loads the first letter set, and starts the
    /// title slide and the main sequence.
    /// </summary>
    public void LogStart()
    {
        m_iCharDoneCount = 0;
        m_iCharOutDoneCount = 0;
        m_bSkip = false;
        SwitchLetter(1);
        m_bCanSkip = true;
        
        StartCoroutine(ShowTitle());
        StartCoroutine(StartLog());
        m_pTransformBase.gameObject.SetActive(true);

        m_bCanClickBack = true;
    }

    /// <summary>
    /// Skip handler. It ends the level-up presentation, hides the letters, and moves the robot
    /// straight to its final EXP.
    /// </summary>
    void SkipLog()
    {
        m_pTransform_LevelUp_Log[1].transform.localPosition = new Vector3(720, -200, 0);

        m_bIsRobotLevelUp = false;
        m_bIsPlayLetterAni = false;
        m_bIsPlayCharAni = false;

        m_bIsPlayCharAniOut = false;
        m_bIsLogAni = false;
        m_bIsLogAniout = false;
        m_bIsClicked = false;
        m_bIsWaitClick = false;
        m_bCanSkip = false;
        // Zeroing the earned EXP ends StartLog's EXP loop on its next check. StartLog itself keeps
        // running into the skill and parts phases.
        m_iEarnExp = 0;
        // These coroutines were started by name, which is why they can be stopped by name here.
        StopCoroutine("LogAnimation");
        StopCoroutine("LogAnimationOut");
        StopCoroutine("LetterAnimation");
        StopCoroutine("RobotLevelUp");

        for (int i = 0; i < 8; i++)
        {
            m_Sprite_Letter[i].alpha = 0.0f;
            Vector3 vPos = m_Sprite_Letter[i].transform.localPosition;
            vPos.y = 0.0f;
            m_Sprite_Letter[i].transform.localPosition = vPos;
        }

        // RefreshLevel recomputes the level from the jumped EXP before SetTarget redraws both
        // panels.
        m_tInvenRobot.m_iEXP = m_iExpForSkip;
        m_iExpForSkip = 0;
        m_tInvenRobot.RefreshLevel();

        SetTarget(m_tInvenRobot);
    }


    /// <summary>
    /// Assigns a word's letter sprites and lays them out horizontally. Types 1 and 2 use all eight
    /// letters, type 3 uses five, and types 4 and 5 use six.
    /// </summary>
    void SwitchLetter(int iType)
    {
        m_iLetterType = iType;

        
        switch (iType)
        {
            case 1:
                m_Sprite_Letter[0].spriteName = "Font_l";
                m_Sprite_Letter[1].spriteName = "Font_e";
                m_Sprite_Letter[2].spriteName = "Font_v";
                m_Sprite_Letter[3].spriteName = "Font_e";
                m_Sprite_Letter[4].spriteName = "Font_l";
                m_Sprite_Letter[5].spriteName = "Font_u";
                m_Sprite_Letter[6].spriteName = "Font_p";
                m_Sprite_Letter[7].spriteName = "Font_!";
                m_iLetterCount = 8;
                break;
            case 2:
                m_Sprite_Letter[0].spriteName = "Font_s";
                m_Sprite_Letter[1].spriteName = "Font_k";
                m_Sprite_Letter[2].spriteName = "Font_i";
                m_Sprite_Letter[3].spriteName = "Font_l";
                m_Sprite_Letter[4].spriteName = "Font_l";
                m_Sprite_Letter[5].spriteName = "Font_u";
                m_Sprite_Letter[6].spriteName = "Font_p";
                m_Sprite_Letter[7].spriteName = "Font_!";
                m_iLetterCount = 8;
                break;
            case 3:
                m_Sprite_Letter[0].spriteName = "Font_h";
                m_Sprite_Letter[1].spriteName = "Font_p";
                m_Sprite_Letter[2].spriteName = "Font_u";
                m_Sprite_Letter[3].spriteName = "Font_p";
                m_Sprite_Letter[4].spriteName = "Font_!";
                m_iLetterCount = 5;
                break;
            case 4:
                m_Sprite_Letter[0].spriteName = "Font_a";
                m_Sprite_Letter[1].spriteName = "Font_t";
                m_Sprite_Letter[2].spriteName = "Font_k";
                m_Sprite_Letter[3].spriteName = "Font_u";
                m_Sprite_Letter[4].spriteName = "Font_p";
                m_Sprite_Letter[5].spriteName = "Font_!";
                m_iLetterCount = 6;
                break;
            case 5:
                m_Sprite_Letter[0].spriteName = "Font_r";
                m_Sprite_Letter[1].spriteName = "Font_e";
                m_Sprite_Letter[2].spriteName = "Font_g";
                m_Sprite_Letter[3].spriteName = "Font_u";
                m_Sprite_Letter[4].spriteName = "Font_p";
                m_Sprite_Letter[5].spriteName = "Font_!";
                m_iLetterCount = 6;
                break;
        }
                
        float fStart;
        // Each word length gets its own start offset: -305 for eight letters, -180 for five and
        // -230 for six.
        if (m_iLetterType < 3) {
            fStart = -305.0f;
        }
        else if (m_iLetterType == 3)
        {
            fStart = -180.0f;
        }
        else {
            fStart = -230.0f;
        }
        
        float fAdd = 0.0f;
        for(int i=0; i<m_iLetterCount; ++i)
        {
            m_Sprite_Letter[i].transform.localPosition = new Vector3(fStart + fAdd + i * m_fLetterOffset, 0, 0);
            // The gap is added after letter count - 4. For eight letters the x positions are -305,
            // -220, -135, -50, 35, 150, 235, 320, so the last three, the "u", "p" and "!" sprites,
            // stand apart from the rest.
            if( i == (m_iLetterCount - 4) )
            {
                fAdd = m_fLetterSpace;
            }
        }
    }

    void Start()
    {
        Initialize();
    }

    void Update()
    {
    }

    /// <summary>
    /// Main sequence, in three phases: EXP fill, skill-ups, then part upgrades. Afterwards it
    /// closes the screen and returns control to the lobby.
    /// </summary>
    IEnumerator StartLog()
    {
        // Atlas loading runs alongside this sequence and is not awaited.
        StartCoroutine( LoadResource() );

        m_pLobbyManager.SetLobbyButtonActive(false);

        GameManager.Instance.m_pSoundManager.Play("Effect_EXPbar_UP");
        
        // Each pass adds one step of EXP and waits 0.01 seconds until all earned EXP has been
        // spent.
        while (0 != m_iEarnExp)
        {
            // The step is 1/20 of the EXP needed for the level (at least 1), capped by the EXP
            // still missing and by the EXP left to award. Example: needed 400 gives a step of 20;
            // with 15 missing it becomes 15, and with 10 left to award it becomes 10.
            int iAddExp = m_tInvenRobot.GetLevelUpRequireEXP()/20;
            if (0 == iAddExp) iAddExp = 1;

            if (iAddExp >= m_tInvenRobot.GetRemindEXP())
            {
                iAddExp = m_tInvenRobot.GetRemindEXP();
            }

            if (m_iEarnExp < iAddExp)
            {
                iAddExp = m_iEarnExp;
            }

            m_iEarnExp -= iAddExp;
            m_tInvenRobot.m_iEXP += iAddExp;
            
            if (m_tInvenRobot.m_iLevel != m_tInvenRobot.m_iMaxLevel)
            {
                // While EXP is still missing, only the display is refreshed. When a step lands
                // exactly on the level boundary and skipping is still allowed, RobotLevelUp plays,
                // and LogAnimationOut later applies the new level.
                if (0 < m_tInvenRobot.GetRemindEXP())
                {
                    SetTarget(m_tInvenRobot);
                }
                else if (true == m_bCanSkip)
                {
                    SetTarget(m_tInvenRobot);
                    m_bIsRobotLevelUp = true;
                    StartCoroutine("RobotLevelUp");

                }

                // The fill sound is stopped during the level-up presentation and restarted
                // afterwards.
                bool bIsSoundStop = false;
                if (true == m_bIsRobotLevelUp)
                {
                    bIsSoundStop = true;
                    GameManager.Instance.m_pSoundManager.Stop("Effect_EXPbar_UP");
                }

                // Skipping also clears m_bIsRobotLevelUp, which lets this wait end.
                while (true == m_bIsRobotLevelUp)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }

                if (true == bIsSoundStop)
                {
                    GameManager.Instance.m_pSoundManager.Play("Effect_EXPbar_UP");
                }

                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            else
            {
                // A robot already at max level absorbs no EXP; the rest is discarded.
                m_iEarnExp = 0;
            }
        }

        GameManager.Instance.m_pSoundManager.Stop("Effect_EXPbar_UP");

        yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

        SwitchLetter(2);

        // One banner per skill point. The letters rise in one by one at 0.1-second intervals, hold
        // for 0.5 seconds, and fade out in reverse order.
        while (0 < m_iEarnSkill)
        {
            m_bSkip = false;

            m_iCharDoneCount = 0;
            m_iCharOutDoneCount = 0;
            m_bIsPlayCharAni = true;
            
            for(var i=0; i<8; i++)
            {
                StartCoroutine(CharAnimation(m_Sprite_Letter[i]));
                yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ) );
            }

            // Each CharAnimation increments m_iCharDoneCount when its letter has settled.
            while (m_iCharDoneCount < 8)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
            }

            yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

            m_bIsPlayCharAniOut = true;

            for (var i = 0; i < 8; i++)
            {
                StartCoroutine(CharAnimationOut(m_Sprite_Letter[7 - i]));
                yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
            }

            while (m_iCharOutDoneCount < 8)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
            }

            // Clearing m_bIsPlayCharAni releases the CharAnimation coroutines that are still
            // holding.
            m_bIsPlayCharAni = false;
            m_bIsPlayCharAniOut = false;



            _TInfoRobot tInfoRobot = Info.GetRobotManager().GetRobot(m_tInvenRobot.m_iRobotIndex);
            _TSkill tSkill = Info.GetSkillManager().GetSkill( tInfoRobot.m_iSkill );

            // The banner is played before this check, so a skill already at max still shows it
            // once and then ends the loop.
            if (tSkill.m_iMaxLevel == m_tInvenRobot.m_iSkillLevel)
            {
                m_iEarnSkill = 0;
            }
            else
            {
                m_iEarnSkill--;
                m_tInvenRobot.m_iSkillLevel++;
            }


            SetTarget(m_tInvenRobot);

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

        // 파츠레벨업.
        for (int i = 0; i < 3; ++i)
        {
            if ( false == m_bIsPartsUp[i] )
                continue;

            // Part i uses letter set 3 + i, and the loops run only over that word's letter count.
            SwitchLetter(3 + i);

            m_bSkip = false;

            m_iCharDoneCount = 0;
            m_iCharOutDoneCount = 0;
            m_bIsPlayCharAni = true;

            for (var j = 0; j < m_iLetterCount; j++)
            {
                StartCoroutine(CharAnimation(m_Sprite_Letter[j]));
                yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
            }

            while (m_iCharDoneCount < m_iLetterCount)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
            }

            yield return StartCoroutine(RUtil._WaitForSecound(0.5f));

            m_bIsPlayCharAniOut = true;

            for (var j = 0; j < m_iLetterCount; j++)
            {
                StartCoroutine(CharAnimationOut(m_Sprite_Letter[m_iLetterCount - 1 - j]));
                yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
            }

            while (m_iCharOutDoneCount < m_iLetterCount)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
            }

            m_bIsPlayCharAni = false;
            m_bIsPlayCharAniOut = false;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // After a 2-second hold the screen closes and lobby buttons, the title and the next
        // power-up animation are handed back to the lobby manager.
        yield return StartCoroutine(RUtil._WaitForSecound(2.0f));

        m_pTransformBase.gameObject.SetActive(false);

        m_pLobbyManager.ShowPowerUpAnimationNext();
        UI_LobbyManager.m_bInventoryAnimation = false;


        m_pLobbyManager.SetLobbyButtonActive(true);
        m_bCanClickBack = false;
        m_pLobbyManager.ShowTitle();


        // The power-up wait flag is cleared only when the tutorial process is not -1.
        if( -1 != InfoMyChar.m_iTutorialProcess )
        {
            InfoMyChar.m_bisWaitPowerUp = false;
        }
    }

    /// <summary>
    /// Level-up presentation. It runs LetterAnimation and clears m_bIsRobotLevelUp when that
    /// finishes, which lets StartLog continue.
    /// </summary>
    IEnumerator RobotLevelUp()
    {
        m_bIsPlayLetterAni = true;

        StartCoroutine("LetterAnimation");

        while (true == m_bIsPlayLetterAni)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_bIsRobotLevelUp = false;
    }
    
    /// <summary>
    /// Plays the level-up letters, starts the stat panel slide, plays the letters out, and then
    /// waits for the panel to finish before clearing m_bIsPlayLetterAni.
    /// </summary>
    IEnumerator LetterAnimation()
    {
        m_bIsPlayCharAni = true;
        m_iCharDoneCount = 0;
        m_iCharOutDoneCount = 0;
        GameManager.Instance.m_pSoundManager.Play("Effect_EXPbar_UP");
        for (var i = 0; i < 8; i++)
        {
            // The m_bIsPlayLetterAni checks stop new letters and the log slide from starting once
            // the flag is cleared.
            if (true == m_bIsPlayLetterAni)
            {
                StartCoroutine(CharAnimation(m_Sprite_Letter[i]));
            }
            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
        }

        while (m_iCharDoneCount < 8)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_bIsPlayCharAni = false;

        yield return StartCoroutine(RUtil._WaitForSecound(0.2f));

        // m_bIsLogAni must be true before LogAnimation starts, because its slide loop runs only
        // while this flag is set.
        m_bIsLogAni = true;

        if (true == m_bIsPlayLetterAni)
        {
            StartCoroutine("LogAnimation");
        }

        m_bIsPlayCharAniOut = true;

        for (var i = 0; i < 8; i++)
        {
            if (true == m_bIsPlayLetterAni)
            {
                StartCoroutine(CharAnimationOut(m_Sprite_Letter[7 - i]));
            }

            yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
        }

        while (m_iCharOutDoneCount < 8)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_bIsPlayCharAniOut = false;

        // LogAnimation sets m_bIsLogAniout right away and LogAnimationOut clears it, so this
        // covers the slide in, the click wait and the slide out.
        while (true == m_bIsLogAniout)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_bIsPlayLetterAni = false;
    }

    /// <summary>
    /// Fades one letter in over about ten 0.01-second ticks while it hops along a sine arc. It then
    /// counts itself done and holds until m_bIsPlayCharAni is cleared.
    /// </summary>
    IEnumerator CharAnimation(UISprite pSprite)
    {      
        pSprite.alpha = 0.0f;
        
        Vector3 vTemp = pSprite.transform.localPosition;

        while (true == m_bIsPlayCharAni && pSprite.alpha < 1.0f && false == m_bSkip)
        {
            Vector3 vMove = vTemp;

            // The height peaks at +100 when alpha is 0.5 (sin 90°) and falls back toward 0 as
            // alpha nears 1.
            vMove.y += Mathf.Sin( ( 180.0f * pSprite.alpha ) * Mathf.Deg2Rad ) * 100.0f;

            pSprite.transform.localPosition = vMove;

            pSprite.alpha += 0.1f;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // Restoring the base position makes an interrupted hop end in the right place.
        pSprite.transform.localPosition = vTemp;

        m_iCharDoneCount++;

        while (true == m_bIsPlayCharAni)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        if (true == m_bIsPlayLetterAni)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
        }
    }

    /// <summary>
    /// Fades one letter out over five ticks while it rises 20 units per tick, then restores its
    /// position at alpha 0 and counts itself done.
    /// </summary>
    IEnumerator CharAnimationOut(UISprite pSprite)
    {
        pSprite.alpha = 1.0f;

        Vector3 vTemp = pSprite.transform.localPosition;
        

        while (true == m_bIsPlayCharAniOut && pSprite.alpha > 0.0f && false == m_bSkip)
        {
            Vector3 vMove = pSprite.transform.localPosition;

            vMove.y += 20.0f;

            pSprite.transform.localPosition = vMove;

            pSprite.alpha -= 0.2f;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        pSprite.alpha = 0.0f;
        pSprite.transform.localPosition = vTemp;

        m_iCharOutDoneCount++;
    }

    /// <summary>
    /// Slides the stat panel from x = 720 to 0 over 0.2 seconds, then waits for a click on the
    /// click zone before starting the slide out.
    /// </summary>
    IEnumerator LogAnimation()
    {
        // Set first so that LetterAnimation keeps waiting through the whole in, click and out
        // sequence.
        m_bIsLogAniout = true;

        m_pTransform_LevelUp_Log[1].transform.localPosition = new Vector3(720, -200, 0);

        float fDt = 0.0f;
        float fEt = 0.2f;

        while (true == m_bIsLogAni && fDt < fEt)
        {
            // The position is interpolated by elapsed time; at 0.1 of the 0.2 seconds, x is 720 -
            // 360 = 360.
            m_pTransform_LevelUp_Log[1].transform.localPosition = new Vector3(720 - (720.0f * fDt / fEt), -200, 0);

            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
        }

        // The panel ends at x = 0 only while the level-up is still playing; otherwise it goes back
        // off screen.
        if (m_bIsPlayLetterAni)
        {
            m_pTransform_LevelUp_Log[1].transform.localPosition = new Vector3(0, -200, 0);
            m_bIsLogAni = false;
        }
        else
        {
            m_pTransform_LevelUp_Log[1].transform.localPosition = new Vector3(720, -200, 0);
        }

        m_bIsLogAni = false;

        // OnChildClick accepts a click zone press only while this flag is set.
        m_bIsWaitClick = true;

        while (m_bIsClicked == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_bIsClicked = false;
        m_bIsWaitClick = false;

        if (m_bIsPlayLetterAni)
        {
            StartCoroutine("LogAnimationOut");
        }
    }

    /// <summary>
    /// Moves the stat panel from y = -200 up by 360 over 0.2 seconds, then applies the new level
    /// and parks the panel off screen again.
    /// </summary>
    IEnumerator LogAnimationOut()
    {
        m_pTransform_LevelUp_Log[1].transform.localPosition = new Vector3(0, -200, 0);

        float fDt = 0.0f;
        float fEt = 0.2f;

        while (m_bIsLogAniout && fDt < fEt)
        {
            // At 0.1 seconds elapsed, y is -200 + 180 = -20.
            m_pTransform_LevelUp_Log[1].transform.localPosition = new Vector3(0, -200 + (360.0f * fDt / fEt), 0);

            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
        }

        // This is where the level reached during the EXP phase is applied; the panels are then
        // redrawn.
        m_tInvenRobot.RefreshLevel();
        SetTarget(m_tInvenRobot);

        m_pTransform_LevelUp_Log[1].transform.localPosition = new Vector3(720, -200, 0);
        m_bIsLogAniout = false;
    }

    /// <summary>
    /// Shared state between StartLog and the coroutines it spawns; each waits on the others by
    /// polling these flags and counters.
    /// </summary>
    bool m_bCanSkip;
    bool m_bIsRobotLevelUp;
    bool m_bIsPlayLetterAni;
    bool m_bIsPlayCharAni;
    int m_iCharDoneCount;
    int m_iCharOutDoneCount;
    bool m_bIsPlayCharAniOut;
    bool m_bIsLogAni;
    bool m_bIsWaitClick;
    bool m_bIsLogAniout;
    bool m_bIsClicked;

    public bool m_bSetRobot = false;
    public bool m_bRefreshExpBar = false;
    public bool m_bAddExp = false;

    /// <summary>
    /// Routes child clicks by object name to continue, skip or go back.
    /// </summary>
    public override void OnChildClick(string ObjectName)
    {
        if (ObjectName == "Sprite_Click_Zone")    // 클릭.
        {
            // Clicks outside LogAnimation's wait are ignored.
            if (true == m_bIsWaitClick)
            {
                GameManager.Instance.m_pSoundManager.PlayButtonClick();
                this.m_bIsClicked = true;
            }
        }
        else if (ObjectName == "Sprite_Btn_Skip") // 스킵.
        {
            // m_bCanSkip is cleared at once, so a second skip press has no effect.
            if (false == m_bCanSkip)
                return;

            GameManager.Instance.m_pSoundManager.PlayButtonClick();
            m_bCanSkip = false;
            m_bSkip = true;
            SkipLog();
        }
        else if (ObjectName == "Sprite_Btn_Back") // 백.
        {
            m_pLobbyManager.OnBackButtonClick();
        }
        
    }


}

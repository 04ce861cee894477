/*
 * Shows a detail panel for one selected robot in the lobby: name, types, rarity, skills, stats
 * with bonuses, level and experience bar. The static Info_Select_RobotStruct holds the selection.
 * One of the SetSelectSlot overloads sets it before OpenScene reads it, and Update also replaces
 * it when iRoboIndex changes. OpenScene initializes lazily, fades the panel in through SceneAction
 * and fills every label from the robot, skill and level tables. It starts _LabelChanger when bonus
 * stats exist. CloseScene fades the panel out and deactivates it. CheckSceneAction, while running,
 * slides the info subpanel up or down from flags set by OnPress, OnClick and CloseScene.
 */
using Protocols;
using UnityEngine;
using System.Collections.Generic;

public class Lobby_RoboInfo : MonoBehaviour
{
    /// <summary>
    /// Works as a lock for SceneAction: each fade waits while it is false, clears it for the fade's
    /// duration and sets it back at the end, so an open and a close never animate at once.
    /// </summary>
    public bool m_bCanChangeState = true;
    public float m_fSpeed = 0.05f;
    // 그외 오프젝트

    private UI_LobbyManager m_pLobbyManager;

    private UIPanel m_pRoboPanel;           // 현제 출력판넬
    private UISprite m_pRoboImage;          // 본문 로보 이미지
    private UISprite m_pRoboIcon;           // 본문 로보 아이콘
    private UISprite m_pRoboEXPBar;         // 본문하단 경험치바
    private UISprite m_pRoboEXPBar_Back;    // 본문 경험치바 뒷판
    private UISprite m_pSpriteBG_Explanation;   // 본문 설명 뒷판 이미지
    private UISprite m_pSprite_RoboInfo_TitleBack;  // 본문 상단 로보 정보 타이틀 백판
    private UISprite m_pSprite_BtnBackground; // 수정 및 뭔가 할 수 있는 버튼 아이콘
    private UISprite m_pSpriteRoboInfo_BackGround;  // 본문 로보정보창 뒷 배경
    private RoboInfo_Title m_pObjectMenu;         // 로보북 메뉴 타이틀 객체

    // 라벨 오브젝트
    private UILabel m_pLael_Rare;
    private UILabel m_pObjectRoboName;
    private UILabel m_pObjectRoboSkillLevelRemind;	// 로보 스킬 레벨
    private UILabel m_pObjectRoboSkillTitle;	// 로보 스킬 제목
    private UILabel m_pObjectRoboSkillNotice;		// 로보 스킬 설명
    private UILabel m_pObjectRoboSkillLevel;	// 로보 스킬 레벨
    private UILabel m_pObjectRoboSkillTurn;		// 로보 스킬 횟수 
    private UILabel m_pObjectRoboLeaderSkillTitle;	// 리더 스킬 제목
    private UILabel m_pObjectRoboLeaderSkillNotice;// 리더 스킬 설명
    private UILabel m_pObjectRoboMaxLevel;		// 로보 최대 레벨
    private UILabel m_pObjectRoboNowLevel;		// 로보 현제레벨
    private UILabel m_pObjectRoboCost;			// 로보 코스트
    private UILabel m_pObjectRoboHP;			// 로보 HP
    private UILabel m_pObjectRoboAtk;			// 로보 공격력
    private UILabel m_pObjectRoboHeal;			// 로보 회복력
    private UILabel m_pObjectRobo_Plus_HP;		// 로보 보너스 HP
    private UILabel m_pObjectRobo_Plus_Atk;		// 로보 보너스 공격력
    private UILabel m_pObjectRobo_Plus_Heal;	// 로보 보너스 회복력
    private UILabel m_pObjectRoboType;			// 로보 타입	
    
    private Transform m_pRoboInfoPanel;         // 로보 정보창 객체

    // 로보북에서 선택된 정보
    public static bool m_bIsShow = false;
    /// <summary>
    /// Static, so it is shared by every instance: OpenScene sets it true and CloseScene sets it
    /// false.
    /// </summary>
    public static bool m_bIsOpen = false;
    /// <summary>
    /// The robot shown by OpenScene. It is static, so any SetSelectSlot call replaces the selection
    /// for all instances.
    /// </summary>
    public static _TInventoryRobot Info_Select_RobotStruct = new _TInventoryRobot(true, -1);
    /// <summary>
    /// Last index given to the int overload of SetSelectSlot, negative values included.
    /// </summary>
    private static int m_iRobotBookIndex = 0;

    // 그 외 
    public bool m_bSceneOn = false;
    /// <summary>
    /// Current fade fraction written by SceneAction, from 0 to 1 when opening and from 1 to 0 when
    /// closing.
    /// </summary>
    private float m_fPer = 0;
    /// <summary>
    /// Set by CloseScene and consumed once by the CheckSceneAction loop, which raises the subpanel
    /// and hides the menu title.
    /// </summary>
    private bool m_bClose = false;
    /// <summary>
    /// Mirrors the NGUI press state from OnPress; CheckSceneAction only reads drags while it is
    /// true.
    /// </summary>
    private bool m_bPressed = false;
    /// <summary>
    /// Set when a drag moved the subpanel, so the click that ends that drag is swallowed by
    /// OnClick.
    /// </summary>
    private bool m_bMoving = false;
    /// <summary>
    /// Set by OnClick when the subpanel is lowered; the slide loop then raises it back to -215 and
    /// clears the flag.
    /// </summary>
    private bool m_bInfoShow = false;
    /// <summary>
    /// Mouse position at press start; a drag counts only beyond 15 pixels of vertical travel from
    /// here.
    /// </summary>
    private Vector3 m_vPos;

    /// <summary>
    /// Compared with m_iRoboIndex on every Update; changing it reloads and reopens the panel.
    /// Because both start at 0, setting it to 0 triggers nothing.
    /// </summary>
    public int iRoboIndex = 0;
    private int m_iRoboIndex = 0;

    /// <summary>
    /// Set only when LoadResource has assigned all three atlases; OnDestroy clears sprite atlases
    /// only when it is true.
    /// </summary>
    private bool m_bResourceLoadComplete = false;

    /// <summary>
    /// Polls the bundle manager every 0.01 s until each atlas is available, in a fixed order. A
    /// later atlas is not requested until the earlier one is found, so one that never loads stalls
    /// the coroutine and leaves the completion flag false.
    /// </summary>
    private System.Collections.IEnumerator LoadResource()
    {
        UIAtlas pAtlas;

        while (false == GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_TitleBar", out pAtlas))
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pSprite_BtnBackground.atlas = pAtlas;
        m_pSprite_RoboInfo_TitleBack.atlas = pAtlas;

        while (false == GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_02", out pAtlas))
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pSpriteBG_Explanation.atlas = pAtlas;

        while (false == GameManager.Instance.m_pABManager.GetAtlas("lobby_background", "Lobby_BackGround02", out pAtlas))
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pSpriteRoboInfo_BackGround.atlas = pAtlas;

        m_bResourceLoadComplete = true;
    }

    private bool m_bDestroying = false;

    /// <summary>
    /// Clears the atlas of every cached sprite. m_bDestroying stops a second pass. When loading
    /// never completed it returns at once, and no atlas is cleared, including the EXP bar atlases
    /// assigned in Initialize.
    /// </summary>
    void OnDestroy()
    {
        if (m_bDestroying || false == m_bResourceLoadComplete)
            return;

        m_bDestroying = true;

        if (null != m_pRoboEXPBar)
            m_pRoboEXPBar.atlas = null;

        if (null != m_pRoboEXPBar_Back)
            m_pRoboEXPBar_Back.atlas = null;

        if (null != m_pSpriteBG_Explanation)
            m_pSpriteBG_Explanation.atlas = null;

        if (null != m_pSprite_RoboInfo_TitleBack)
            m_pSprite_RoboInfo_TitleBack.atlas = null;

        if (null != m_pSprite_BtnBackground)
            m_pSprite_BtnBackground.atlas = null;

        if (null != m_pSpriteRoboInfo_BackGround)
            m_pSpriteRoboInfo_BackGround.atlas = null;

        if (null != m_pRoboIcon)
            m_pRoboIcon.atlas = null;

        if (null != m_pRoboImage)
            m_pRoboImage.atlas = null;

        m_bResourceLoadComplete = false;
    }

    /// <summary>
    /// Builds a fresh _TInventoryRobot for iRoboIndex, stores it through the struct overload of
    /// SetSelectSlot and reopens, so the panel follows the public index.
    /// </summary>
    void Update()
    {
        if (m_iRoboIndex != iRoboIndex)
        {
            _TInventoryRobot tRoboIn = new _TInventoryRobot(false, iRoboIndex);
            m_iRoboIndex = iRoboIndex;
            SetSelectSlot(tRoboIn);

            OpenScene();
        }
    }

    private bool m_bInitialize = false;

    /// <summary>
    /// Runs only once, guarded by m_bInitialize. It caches components by child names, so a renamed
    /// or missing child makes the GetComponent calls fail with a null reference.
    /// </summary>
    private void Initialize()
    {
        if (m_bInitialize)
            return;

        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);

        m_pRoboPanel = this.gameObject.GetComponent<UIPanel>();
        // The panel starts invisible; SceneAction fades it in.
        m_pRoboPanel.alpha = 0.0f;

        // Cleared here, and set only once a fade-in completes.
        m_bIsShow = false;

        // 캐릭터 로보 이미지
        Transform pTarget = this.transform.Find("RoboImage");
        m_pRoboImage = pTarget.GetComponent<UISprite>();

        // 로보 정보창
        m_pRoboInfoPanel = this.transform.Find("RoboInfo");

        // 캐릭터 로보 아이콘
        pTarget = m_pRoboInfoPanel.Find("Icon_Robot");
        m_pRoboIcon = pTarget.GetComponent<UISprite>();

        // 타이틀바
        pTarget = this.transform.Find("RoboInfo_TitleLeft");
        m_pObjectMenu = pTarget.GetComponent<RoboInfo_Title>();

        // 타이틀바하위 라벨들.
        UnityEngine.Transform pObjectTran = pTarget.Find("_RoboInfo_Title");
        m_pObjectRoboName = pObjectTran.GetComponent<UILabel>();

        pObjectTran = pTarget.Find("_RoboInfo_Type");
        m_pObjectRoboType = pObjectTran.GetComponent<UILabel>();

        m_pLael_Rare = m_pObjectMenu.transform.Find("Label_Rare").GetComponent<UILabel>();

        // 각종 라벨
        m_pObjectRoboSkillLevelRemind = m_pRoboInfoPanel.Find("Label_Exp").GetComponent<UILabel>();

        m_pObjectRoboSkillTitle = m_pRoboInfoPanel.Find("Label_Skill_Title").GetComponent<UILabel>();
        m_pObjectRoboSkillNotice = m_pRoboInfoPanel.Find("Label_Skill_Text").GetComponent<UILabel>();

        m_pObjectRoboLeaderSkillTitle = m_pRoboInfoPanel.Find("Label_LeaderSkill_Title").GetComponent<UILabel>();
        m_pObjectRoboLeaderSkillNotice = m_pRoboInfoPanel.Find("Label_LeaderSkill_Text").GetComponent<UILabel>();

        m_pObjectRoboMaxLevel = m_pRoboInfoPanel.Find("Label_MaxLv").GetComponent<UILabel>();
        m_pObjectRoboNowLevel = m_pRoboInfoPanel.Find("Label_Lv").GetComponent<UILabel>();
        m_pObjectRoboCost = m_pRoboInfoPanel.Find("Label_Cost").GetComponent<UILabel>();
        m_pObjectRoboSkillLevel = m_pRoboInfoPanel.Find("Label_SkillLv").GetComponent<UILabel>();
        m_pObjectRoboSkillTurn = m_pRoboInfoPanel.Find("Label_SkillTurn").GetComponent<UILabel>();
        m_pObjectRoboHP = m_pRoboInfoPanel.Find("Label_HP").GetComponent<UILabel>();
        m_pObjectRoboAtk = m_pRoboInfoPanel.Find("Label_Atk").GetComponent<UILabel>();
        m_pObjectRoboHeal = m_pRoboInfoPanel.Find("Label_Heal").GetComponent<UILabel>();

        m_pObjectRobo_Plus_HP = m_pRoboInfoPanel.Find("Label_Plus_HP").GetComponent<UILabel>();
        m_pObjectRobo_Plus_Atk = m_pRoboInfoPanel.Find("Label_Plus_Atk").GetComponent<UILabel>();
        m_pObjectRobo_Plus_Heal = m_pRoboInfoPanel.Find("Label_Plus_Heal").GetComponent<UILabel>();

        m_pRoboEXPBar = m_pRoboInfoPanel.Find("Exp_Gauge").GetComponent<UISprite>();
        m_pRoboEXPBar_Back = m_pRoboInfoPanel.Find("Exp_Gauge_Back").GetComponent<UISprite>();

        // 로보 설명 배경.
        m_pSpriteBG_Explanation = m_pRoboInfoPanel.Find("BG_Explanation").GetComponent<UISprite>();

        // 타이틀 바 뒷 타이틀 및 버튼 뒷 이미지.
        m_pSprite_RoboInfo_TitleBack = m_pObjectMenu.transform.Find("_RoboInfo_TitleBack").GetComponent<UISprite>();

        // 버튼 이미지?
        m_pSprite_BtnBackground = m_pObjectMenu.transform.Find("_RoboInfo_BtnBack/_BtnBackground").GetComponent<UISprite>();

        // 로보북백 정보창 뒷배경에
        m_pSpriteRoboInfo_BackGround = this.transform.Find("RoboInfo_BackGround").GetComponent<UISprite>();

        // The atlases arrive over later frames, so the sprites can be briefly drawn without them.
        StartCoroutine(LoadResource());
        
        // The lobby manager must be resolved here: the EXP bar atlases below come from it, and
        // OnClick later calls it.
        RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);

        m_pRoboEXPBar.atlas = m_pLobbyManager.GetAtlas("Lobby_01");
        m_pRoboEXPBar_Back.atlas = m_pLobbyManager.GetAtlas("Lobby_01");

        m_bInitialize = true;
    }

    private void SetAlpha(float fAlpha)
    {
    }

    /// <summary>
    /// Keeps CheckSceneAction to a single running loop; once set, it is never cleared in this
    /// class.
    /// </summary>
    private bool m_bLoop = false;
    /// <summary>
    /// Keeps _LabelChanger looping; OpenScene sets it, and the closing branch of SceneAction clears
    /// it.
    /// </summary>
    private bool m_bIsBlink = false;

    /// <summary>
    /// Loops forever every 0.03 s, choosing a target height from input and flags and then animating
    /// toward it. Dragging more than 15 pixels down from the press point (m_vPos.y greater than the
    /// mouse y plus 15) lowers the subpanel to -625 and hides the menu title. Dragging up by the
    /// same margin raises it to -215 and shows the title.
    /// </summary>
    System.Collections.IEnumerator CheckSceneAction()
    {
        if (m_bLoop == false)
        {
            m_bLoop = true;
            
            Vector3 vPos = new Vector3();
            vPos.x = 0;
            vPos.y = -215;
            vPos.z = -5;

            while (true)
            {
                //move up / down

                if (m_bPressed == true)
                {
                   
                    if (m_vPos.y > Input.mousePosition.y + 15.0f)
                    {
                        m_bMoving = true;
                        vPos.y = -625;
                        m_pObjectMenu.Show(false);
                    }
                    else if (m_vPos.y < Input.mousePosition.y - 15.0f)
                    {
                        m_bMoving = true;
                        vPos.y = -215;
                        m_pObjectMenu.Show(true);
                    }
                }
                
                // Close and show requests are checked after the drag, so either one overrides the
                // drag's target in the same pass.
                if (m_bClose)
                {
                    vPos.y = -215;
                    m_bClose = false;
                    m_pObjectMenu.Show(false);
                }

                if (m_bInfoShow)
                {
                    vPos.y = -215;
                    m_pObjectMenu.Show(true);
                    m_bInfoShow = false;
                }

                if (m_pRoboInfoPanel.localPosition.y > vPos.y)
                {
                    Vector3 vPosTemp = m_pRoboInfoPanel.localPosition;
                    // The step is fixed at one tenth of the starting distance, so the slide takes
                    // about ten steps. For example, from -215 to -625 the step is -41 per 0.01 s.
                    float fSpeed = (vPos.y - m_pRoboInfoPanel.localPosition.y) * 0.1f;
                    while (m_pRoboInfoPanel.localPosition.y > vPos.y)
                    {
                        vPosTemp.y += fSpeed;
                        m_pRoboInfoPanel.localPosition = vPosTemp;

                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    }

                    // Snaps to the exact target, removing any overshoot of the last step, and also
                    // resets x to 0 and z to -5.
                    m_pRoboInfoPanel.localPosition = vPos;
                }
                else if (m_pRoboInfoPanel.localPosition.y < vPos.y)
                {
                    Vector3 vPosTemp = m_pRoboInfoPanel.localPosition;
                    float fSpeed = (vPos.y - m_pRoboInfoPanel.localPosition.y) * 0.1f;
                    while (m_pRoboInfoPanel.localPosition.y < vPos.y)
                    {
                        vPosTemp.y += fSpeed;
                        m_pRoboInfoPanel.localPosition = vPosTemp;

                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    }

                    m_pRoboInfoPanel.localPosition = vPos;
                }

                yield return StartCoroutine(RUtil._WaitForSecound(0.03f));
            }
        }

        yield break;
    }

    /// <summary>
    /// A non-negative index reads slot data: from the friend list in the friend, battle-friend and
    /// mail lobby types, and from the player's own robots otherwise. A negative index takes the
    /// robot of the current friend data.
    /// </summary>
    public static void SetSelectSlot(int iBoxIndex)
    {
#region V24

        // 넘겨 온 인덱스가 -1 이상이면 자신 데이터로 셋팅
        if (0 <= iBoxIndex)
        {
            if (UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Friend ||
                UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Friend_Select ||
                UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Friend_Select ||
                UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Check_Mail ||
                UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Send_Mail || 
                UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Friend_List)
            {
                _TFriendList tTemp;
                Info_Select_RobotStruct = InfoMyChar.GetFriendData(iBoxIndex, out tTemp);
            }
            else
            {
                Info_Select_RobotStruct = InfoMyChar.GetRobotData(iBoxIndex);
            }
        }
        else
        {
            Info_Select_RobotStruct = InfoMyChar.Info_Friend_Data.m_tRobot;
        }

        m_iRobotBookIndex = iBoxIndex;
#endregion
    }

    /// <summary>
    /// Stores the struct unchanged, with no lookup.
    /// </summary>
    public static void SetSelectSlot(_TInventoryRobot tInvenRobo)
    {
#region V25
        // * Caller 에서 어떤 데이터를 원하는지 알고 호출해야함 

        // _T..Data 에서 있는 로봇 정보
        Info_Select_RobotStruct = tInvenRobo;
#endregion
    }

    /// <summary>
    /// Initializes and starts with the menu title hidden.
    /// </summary>
    void OnStart()
    {
        Initialize();

        m_pObjectMenu.Show(false);
    }

    /// <summary>
    /// Fades the whole panel over 0.2 s, with alpha equal to elapsed time times 5. For example,
    /// after 0.1 s the alpha is 0.5 opening or 0.5 closing. Opening an already shown panel or
    /// closing a hidden one only takes and releases the lock.
    /// </summary>
    System.Collections.IEnumerator SceneAction(bool bOpen)
    {
        while(m_bCanChangeState == false)
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        m_bCanChangeState = false;
        m_fPer = 0.0f;

        if (bOpen)
        {
            if (m_bSceneOn == false)
            {
                m_bSceneOn = true;

                float fTimeStart = Time.time;

                m_pObjectMenu.Show(true);

              
                while ((Time.time - fTimeStart) < 0.2f)
                {
                    m_fPer = (Time.time - fTimeStart) * 5.0f;              
                    m_pRoboPanel.alpha = m_fPer;
                    yield return new WaitForEndOfFrame();
                }
                
                m_pRoboPanel.alpha = 1.0f;
                m_bIsShow = true;
            }
        }
        else
        {
            if (m_bSceneOn)
            {
                m_bSceneOn = false;
                m_pObjectMenu.Show(false);

                float fTimeStart = Time.time;
                while ((Time.time - fTimeStart) < 0.2f)
                {
                    m_fPer = 1.0f - ((Time.time - fTimeStart)) * 5.0f;            
                    m_pRoboPanel.alpha = m_fPer;
                    yield return new WaitForEndOfFrame();
                }
                
                m_pRoboPanel.alpha = 0;
                m_bIsShow = false;
                // Deactivation happens only after a completed fade-out, so IsShow and m_bIsShow
                // become false first.
                this.gameObject.SetActive(false);
            }

            // Cleared on every close request, even with the panel already hidden, so any running
            // _LabelChanger ends at its next check.
            m_bIsBlink = false;
        }

        m_bCanChangeState = true;
    }

    /// <summary>
    /// Type names are game strings offset by 1000, so type 3 reads string 1003.
    /// </summary>
    string GetRoboType(int iType)
    {
        string strType = string.Empty;

        strType = StringManager.GetGameString(1000 + iType);
        

        return strType;
    }

    /// <summary>
    /// Reads Info_Select_RobotStruct, so the selection must be set before the call. When the robot
    /// table returns an index of 0 or less, the label contents from the previous display stay. The
    /// robot-book check, the alpha reset and the blink start still run.
    /// </summary>
    public void OpenScene()
    {
        Initialize();

        m_bIsOpen = true;

        this.gameObject.SetActive(true);
        StartCoroutine(SceneAction(true));
        
        _TInfoRobot tInfo = Info.GetRobotManager().GetRobot(Info_Select_RobotStruct.m_iRobotIndex);

        if (tInfo.m_iIndex > 0)
        {
            GameManager.Instance.m_pABManager.SetRobotImage(tInfo.m_iIndex, m_pRoboImage, 1.0f);
            GameManager.Instance.m_pABManager.SetRobotIcon(tInfo.m_iIndex, m_pRoboIcon);

            // Two lines: "No." with the robot's other index, then its name.
            m_pObjectRoboName.text = string.Format("No. {0}\n{1}",tInfo.m_iOtherIndex, tInfo.GetRobotName());

            m_pObjectRoboType.text = GetRoboType(tInfo.m_iType1);

            // A second type is appended after " / " only when it is positive.
            if (tInfo.m_iType2 > 0) m_pObjectRoboType.text += " / " + GetRoboType(tInfo.m_iType2);

            _TLeaderSkill tLeaderSkill = Info.GetSkillManager().GetLeaderSkill(tInfo.m_iLeaderSkill);

            // An index of 0 means no leader skill; the title then gets fixed game string 294 in
            // place of a skill name, and the description is emptied.
            if (0 == tLeaderSkill.m_iIndex)
            {
				m_pObjectRoboLeaderSkillTitle.text = string.Format(StringManager.GetGameString(240), StringManager.GetGameString(294));
				m_pObjectRoboLeaderSkillNotice.text = string.Empty;
            }
            else
            {
				m_pObjectRoboLeaderSkillTitle.text = string.Format(StringManager.GetGameString(240), tLeaderSkill.GetSpellName());
				m_pObjectRoboLeaderSkillNotice.text = tLeaderSkill.GetSpellText();
            }

            _TSkill tSkill = Info.GetSkillManager().GetSkill(tInfo.m_iSkill);

            // With no active skill, the level, turn and description labels are emptied, so old
            // values don't remain.
            if (0 == tSkill.m_iIndex)
            {
                m_pObjectRoboSkillTitle.text = string.Format(StringManager.GetGameString(248), StringManager.GetGameString(294));
                m_pObjectRoboSkillLevel.text = string.Empty;
                m_pObjectRoboSkillTurn.text = string.Empty;
                m_pObjectRoboSkillNotice.text = string.Empty;
            }
            else
            {
                m_pObjectRoboSkillTitle.text = string.Format(StringManager.GetGameString(248), tSkill.GetSpellName());

                string strRoboLevel = string.Format(StringManager.GetGameString(249), Info_Select_RobotStruct.m_iSkillLevel);

                // At or above the skill's maximum level, the number is replaced by game string
                // 211103 in an NGUI blue color tag.
                if (Info_Select_RobotStruct.m_iSkillLevel >= tSkill.m_iMaxLevel)
                    strRoboLevel = string.Format(StringManager.GetGameString(249), "[0000FF]" + StringManager.GetGameString(211103));

                m_pObjectRoboSkillLevel.text = strRoboLevel;
                // Turns are the base turn minus the skill level plus 1. For example, base 10 at
                // level 3 shows 8.
                m_pObjectRoboSkillTurn.text = string.Format(StringManager.GetGameString(250), tSkill.m_iBaseTurn - Info_Select_RobotStruct.m_iSkillLevel + 1);
				m_pObjectRoboSkillNotice.text = tSkill.GetSpellText();
            }

            m_pObjectRoboCost.text = string.Format(StringManager.GetGameString(245) + " {0}", tInfo.m_iCost);

            // Index 0 holds the level value and index 1 the bonus value; _LabelChanger alternates
            // the labels between the two.
            m_iAttack[1] = Info_Select_RobotStruct.GetPlusAtk(true);
            m_iAttack[0] = Info_Select_RobotStruct.GetLevelAtk(true);
            m_iHP[1] = Info_Select_RobotStruct.GetPlusHP(true);
            m_iHP[0] = Info_Select_RobotStruct.GetLevelHP(true);        
            m_iHeal[1] = Info_Select_RobotStruct.GetPlusHeal(true);
            m_iHeal[0] = Info_Select_RobotStruct.GetLevelHeal(true);

            m_pObjectRoboHP.text = m_iHP[0].ToString();
            m_pObjectRoboAtk.text = m_iAttack[0].ToString();
            m_pObjectRoboHeal.text = m_iHeal[0].ToString();

            // A gold "(+n)" suffix appears only when the bonus from the false-argument call is
            // non-zero; otherwise the label is cleared.
            if (0 != Info_Select_RobotStruct.GetPlusHP(false))
            {
                m_pObjectRobo_Plus_HP.text = "[ffd700](+" + Info_Select_RobotStruct.GetPlusHP(false).ToString() + ")";
            }
            else
            {
                m_pObjectRobo_Plus_HP.text = string.Empty;
            }

            if (0 != Info_Select_RobotStruct.GetPlusAtk(false))
            {
                m_pObjectRobo_Plus_Atk.text = "[ffd700](+" + Info_Select_RobotStruct.GetPlusAtk(false).ToString() + ")";
            }
            else
            {
                m_pObjectRobo_Plus_Atk.text = string.Empty;
            }

            if (0 != Info_Select_RobotStruct.GetPlusHeal(false))
            {
                m_pObjectRobo_Plus_Heal.text = "[ffd700](+" + Info_Select_RobotStruct.GetPlusHeal(false).ToString() + ")";
            }
            else
            {
                m_pObjectRobo_Plus_Heal.text = string.Empty;
            }

            m_pObjectRoboMaxLevel.text = string.Format(StringManager.GetGameString(246) + " {0}", tInfo.m_iMaxLevel);
            m_pObjectRoboSkillLevelRemind.text = string.Format(StringManager.GetGameString(247) + " {0}", Info_Select_RobotStruct.GetRemindEXP());

            int iExpGrowIndex         = 0;
            int iExpGrowLevel         = 0;
            float fWidthValue         = 0;

            // iExpGrowIndex is the EXP at the current level and iExpGrowLevel the EXP needed to
            // reach the next one. Width = (span - remaining) / span x back-bar width. For example,
            // span 200, remaining 50 and width 300 give 150/200 x 300 = 225. A level table of 0 or
            // less leaves the width at 0, which hides the bar.
            if (Info_Select_RobotStruct.m_iLevelTable > 0)
            {
                iExpGrowIndex = Info.GetLevelToEXP(Info_Select_RobotStruct.m_iLevel, Info_Select_RobotStruct.m_iLevelTable);
                iExpGrowLevel = Info.GetLevelToEXP(Info_Select_RobotStruct.m_iLevel + 1, Info_Select_RobotStruct.m_iLevelTable) - iExpGrowIndex;
                fWidthValue = ((float)(iExpGrowLevel - Info_Select_RobotStruct.GetRemindEXP()) / (float)iExpGrowLevel) * m_pRoboEXPBar_Back.localSize.x;
            }

            Vector3 localSize = m_pRoboEXPBar.localSize;
            localSize.x = fWidthValue;

            // Widths under 1 are hidden instead of applied, so the bar keeps its earlier width but
            // is invisible.
            if (localSize.x < 1.0f)
            {
                m_pRoboEXPBar.alpha = 0.0f;
            }
            else
            {
                m_pRoboEXPBar.alpha = 1.0f;
                m_pRoboEXPBar.width = (int)fWidthValue;
            }

            // 레어별 라벨표시
            m_pLael_Rare.text = string.Empty;
            // One "@" per rarity point; rarity 3 gives "@@@".
            for(int i=0; i<tInfo.m_iRare; ++i)
            {
                m_pLael_Rare.text = m_pLael_Rare.text + "@";
            }

            // At maximum level outside robot-book mode, the level shows highlighted string 211103,
            // and the EXP label and bars are hidden.
            if (tInfo.m_iMaxLevel == Info_Select_RobotStruct.m_iLevel && Lobby_Inventory.GetMode() != EInventoryMode.eInventoryMode_RobotBook)
            {
                m_pObjectRoboNowLevel.text = string.Format(StringManager.GetGameString(249), "[FFA500]" + StringManager.GetGameString(211103) + "[FFFFFF]");
                m_pObjectRoboSkillLevelRemind.alpha = 0.0f;

                m_pRoboEXPBar.alpha = 0.0f;
                m_pRoboEXPBar_Back.alpha = 0.0f;
            }
            else
            {
                m_pObjectRoboNowLevel.text = string.Format(StringManager.GetGameString(249), Info_Select_RobotStruct.m_iLevel.ToString());
                m_pObjectRoboSkillLevelRemind.alpha = 1.0f;

                if (localSize.x > 1.0f)
                {
                    m_pRoboEXPBar.alpha = 1.0f;
                }
                m_pRoboEXPBar_Back.alpha = 1.0f;
            }
        }

        // 로보북 모드면 다음레벨 경험치라벨은 숨기자.
        if (Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_RobotBook)
        {
            m_pObjectRoboSkillLevelRemind.alpha = 0.0f;

            m_pRoboEXPBar.alpha = 0.0f;
            m_pRoboEXPBar_Back.alpha = 0.0f;
        }

        // Full alpha is restored because a previous _LabelChanger may have left these labels
        // partly faded.
        m_pObjectRoboHP.alpha = 1.0f;
        m_pObjectRoboAtk.alpha = 1.0f;
        m_pObjectRoboHeal.alpha = 1.0f;

        // The blink starts only when some bonus exists; m_bIsBlink is set before the coroutine so
        // its loop runs.
        if (0 != Info_Select_RobotStruct.GetAllPlus())        
        {
            m_bIsBlink = true;
            StartCoroutine(_LabelChanger());
        }
    }

    int[] m_iAttack = new int[2];
    int[] m_iHP = new int[2];
    int[] m_iHeal = new int[2];

    /// <summary>
    /// Reactivates the object first, since Unity can't start a coroutine on an inactive GameObject.
    /// It then flags the slide loop, hides the robot image at once and fades out.
    /// </summary>
    public void CloseScene()
    {
        this.gameObject.SetActive(true);

        GameManager.Instance.m_pSoundManager.PlayButtonBack();

        m_bClose = true;
        m_pRoboImage.alpha = 0.0f;
        StartCoroutine(SceneAction(false));

        m_bIsOpen = false;

        // 튜토리얼 중이면 가챠 대기 상태 해제. 
        if (InfoMyChar.m_iTutorialProcess != -1)
        {
            InfoMyChar.m_bisWaitGacha = false;
        }
    }

    /// <summary>
    /// Based on the live alpha, so it is true throughout both fades.
    /// </summary>
    public bool IsShow()
    {
        return m_pRoboPanel.alpha > 0.0f;
    }

    /// <summary>
    /// The first click after a drag is swallowed. When the subpanel is lowered below -215, a click
    /// asks the slide loop to raise it. Only otherwise is the lobby manager's ShowRoboInfo called.
    /// </summary>
    public void OnClick(int iIndex)
    {
        if (false == m_bInitialize)
            Initialize();

        if (m_bMoving)
        {
            m_bMoving = false;
            return;
        }

        if (m_pRoboInfoPanel.localPosition.y < -215)
        {
            m_bInfoShow = true;
            return;
        }

        m_pLobbyManager.ShowRoboInfo(0, false);
    }

    /// <summary>
    /// Each new press clears the drag flag and records the start point for the 15-pixel threshold
    /// in CheckSceneAction.
    /// </summary>
    public void OnPress(bool bPressed)
    {
        m_bPressed = bPressed;

        if (m_bPressed)
        {
            m_bMoving = false;
            m_vPos = Input.mousePosition;
        }
    }

    /// <summary>
    /// Repeats 1.5-second cycles. The alpha of each bonus-carrying stat label is 1 minus
    /// RUtil.QuinticEaseIn over the cycle. After each cycle iPage goes 1, then 0. Page 1 shows the
    /// gold "+bonus" from index 1, and page 0 shows the plain level value from index 0. When the
    /// loop ends, the plain level values are restored.
    /// </summary>
    System.Collections.IEnumerator _LabelChanger()
    {
        float fDt = 0.0f;
        float fEt = 1.5f;

        int iPage = 0;

        while (m_bIsBlink)
        {
            // Only labels whose bonus is non-zero are faded; the others keep the full alpha set by
            // OpenScene.
            float fPer = 1.0f - RUtil.QuinticEaseIn(fDt, fEt, 0.0f, 1.0f);
            
            if(0 != Info_Select_RobotStruct.GetPlusHP(false))
            {
                m_pObjectRoboHP.alpha = fPer;
            }
            
            if(0 != Info_Select_RobotStruct.GetPlusAtk(false))
            {
                m_pObjectRoboAtk.alpha = fPer;
            }

            if (0 != Info_Select_RobotStruct.GetPlusHeal(false))
            {
                m_pObjectRoboHeal.alpha = fPer;
            }
            

            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
            if (fDt > fEt)
            {
                fDt = 0.0f;
                iPage++;

                string strPlus = "[ffd700]+{0}";

                if (iPage > 1)
                {
                    strPlus = "{0}";
                    iPage = 0;
                }

                if (0 != Info_Select_RobotStruct.GetPlusHP(false))
                {
                    m_pObjectRoboHP.text = string.Format(strPlus, m_iHP[iPage]);
                }

                if (0 != Info_Select_RobotStruct.GetPlusAtk(false))
                {
                    m_pObjectRoboAtk.text = string.Format(strPlus, m_iAttack[iPage]);
                }
            
                if(0 != Info_Select_RobotStruct.GetPlusHeal(false))
                {
                    m_pObjectRoboHeal.text = string.Format(strPlus, m_iHeal[iPage]);
                }
            }          
        }
        
        m_pObjectRoboHP.text = m_iHP[0].ToString();
        m_pObjectRoboAtk.text = m_iAttack[0].ToString();
        m_pObjectRoboHeal.text = m_iHeal[0].ToString();
    }
}

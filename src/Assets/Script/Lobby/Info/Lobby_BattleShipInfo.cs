/*
 * Shows a detail panel for one battleship in the lobby. Awake caches the child widgets and starts
 * loading atlases. Once those atlases are loaded, OpenScene fills in the name, stats, rarity,
 * emblem, rank and the skill entries, then fades the panel in through SceneAction. The skill
 * entries live in m_strSkill under keys counting up from 0, and one entry at a time is shown in
 * the Skill_Data group. StartSwapeAnimation slides that group out and back in to step between
 * entries; it is started by the arrow sprites, by a quick horizontal flick detected in CheckSwape,
 * or about every two seconds by StartAutoSwape, with m_bIsSwape keeping these from overlapping.
 * CloseScene ends the auto timer and fades the panel out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Overrides the OnChildClick and OnChildPress hooks of OnClick_Parent to drive skill swapping from
/// child widgets.
/// </summary>
public class Lobby_BattleShipInfo : OnClick_Parent
{
    //우주선 화면 아이템 클래스
    _TInfoRobot m_tBattleShip;

    //패널
    UIPanel m_pBattleShipPanel;


    //우주선 화면 텍스쳐
    UISprite m_pBattleShipImage;

    //우주선 국가 엠블럼 텍스쳐
    UISprite m_pBattleShipEmblem;

    //우주선 화면 라벨
    UISprite m_pBattleInfo_BtnBack;
    UISprite m_pBattleInfo_TitleBack;
    GameObject m_pArrow; 

    //우주선 화면 오브젝트
    RoboInfo_Title m_pObjectMenu;
    UILabel m_pObjectBattleShipName;

    //우주선 스킬 오브젝트
    Transform m_pObectSkill_Data;
    UILabel m_pObectSkill_Data_Skill_Data;
    UILabel m_pObectSkill_Data_Skill_Level;
    UILabel m_pObectSkill_Data_Skill_Title;
    UILabel m_pObectSkill_Data_Skill_Turn;

    UILabel m_pObjectBattleShipData;
    UILabel m_pObjectBattleShipDataTitle;
    UILabel m_pObjectBattleShipRare;
    UISprite m_pSprite_Rank;

    Transform m_pBattleShipInfoPanel;

    //우주선 화면 보일지 false인지
    public bool m_bSceneOn = false;

    //%
    float m_fPer = 0.0f;

    //닫혔는지
    bool m_bClose = false;


    //누르고 있는지
    bool m_bPressed = false;


    //눌리고 이쓴지
    bool m_bIsPress = false;

    //움직였는지
    bool m_bMoving = false;

    //정보 보여주는지
    bool m_bInfoShow = false;

    //이미 초기화 끝냈는지
    bool m_bIsInit = false;

    //스왑중인지
    bool m_bIsSwape = false;

    //그린 위치값
    Vector3 m_vPos;

    //고정 스트링 스킬 벡터값
    Vector3 vPos;

    //눌린 시간
    int m_iPressTimeCount = 0;


    //자동 스왑 타이머
    int m_iAutoSwapeTimmer = 0;


    //스킬 인덱스
    int m_iSkillIndex = 0;


    //텍스쳐 로드 완료 되었는지 확인
    public bool m_bImageLoad = false;


    //우주선 스킬 정보 배열
    Dictionary<int, _TBattleShip_SkillData> m_strSkill = new Dictionary<int, _TBattleShip_SkillData>();

    /// <summary>
    /// Acts as a lock for SceneAction: a new open or close waits until the running fade sets this
    /// back to true, so two fades do not interleave.
    /// </summary>
    public bool m_bCanChangeState = true;

    bool m_bLoop = false;

    //우주선 창 스피드
    public float m_fSpeed = 0.05f;

    //스킬 이동이 가능한지
    private bool m_bSkillMove = true;

    /// <summary>
    /// Runs its body once, guarded by m_bIsInit, and is called from Awake. The prefab must contain
    /// every child named below, or the chained GetComponent calls fail with a null reference.
    /// </summary>
    private void Initialize()
    {
        if (m_bIsInit == false)
        {
            GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
            //===========================================
            //PARENT
            //===========================================
            m_pBattleShipPanel = this.gameObject.GetComponent<UIPanel>();
            // The panel starts fully transparent and only appears when SceneAction fades it in;
            // IsShow reads this same alpha.
            m_pBattleShipPanel.alpha = 0.0f;

            //===========================================
            //SLOT 1
            //===========================================

            //이미지
            Transform pThisObject = transform.Find("BattleShipImage");
            m_pBattleShipImage = pThisObject.GetComponent<UISprite>();

            //스킬 정보
            m_pBattleShipInfoPanel = transform.Find("BattleShipInfo");

            //보스 정보
            pThisObject = transform.Find("BattleInfo_TitleLeft");

            m_pObjectMenu = pThisObject.GetComponent<RoboInfo_Title>();
            m_pObjectBattleShipRare = pThisObject.Find("_BattleInfo_Rare").GetComponent<UILabel>();
            m_pBattleInfo_BtnBack = pThisObject.Find("_BattleInfo_BtnBack/_BtnBackground").GetComponent<UISprite>();
            m_pBattleInfo_TitleBack = pThisObject.Find("_BattleInfo_TitleBack").GetComponent<UISprite>();


            Transform pTempTranform = pThisObject.Find("_BattleInfo_Title");
            m_pObjectBattleShipName = pTempTranform.GetComponent<UILabel>();

            //SLOT_SKILL DATA
            m_pObectSkill_Data = m_pBattleShipInfoPanel.Find("Skill_Data");
            m_pObectSkill_Data_Skill_Data = m_pObectSkill_Data.Find("Label_Skill_Data").GetComponent<UILabel>();
            m_pObectSkill_Data_Skill_Level = m_pObectSkill_Data.Find("Label_Skill_Level").GetComponent<UILabel>();
            m_pObectSkill_Data_Skill_Title = m_pObectSkill_Data.Find("Label_Skill_Title").GetComponent<UILabel>();
            m_pObectSkill_Data_Skill_Turn = m_pObectSkill_Data.Find("Label_Skill_Turn").GetComponent<UILabel>();

            //SLOT 2
            pThisObject = m_pBattleShipInfoPanel.Find("Label_Data");
            m_pObjectBattleShipData = pThisObject.GetComponent<UILabel>();


            //국가 엠블럼
            pTempTranform = m_pBattleShipInfoPanel.Find("Sprite_Emblem");
            m_pBattleShipEmblem = pTempTranform.GetComponent<UISprite>();

            pTempTranform = m_pBattleShipInfoPanel.Find("Sprite_Rank");
            m_pSprite_Rank = pTempTranform.GetComponent<UISprite>();

            //국가 정보
            pTempTranform = m_pBattleShipInfoPanel.Find("Label_Context");
            m_pObjectBattleShipDataTitle = pTempTranform.GetComponent<UILabel>();


            m_pArrow = m_pBattleShipInfoPanel.Find("Arrow").gameObject;
            // The title menu stays hidden until SceneAction(true) shows it.
            m_pObjectMenu.Show(false);


            // Saves the skill group's resting position. OpenScene and the end of
            // StartSwapeAnimation put the group back here, and its x is the centre the swap
            // mirrors around.
            vPos = m_pObectSkill_Data.localPosition;

            if (m_bIsInit == false)
            {
                // Atlas loading runs as a coroutine; m_bImageLoad turns true when it finishes, and
                // OpenScene waits for that.
                StartCoroutine(InitializeImage());
            }

            m_bIsInit = true;

        }
    }

    //=================================================================================================================
    //[12/24/2011] 초기화
    //=================================================================================================================
    private IEnumerator InitializeImage()
    {

        // Waits one short tick before the first lookup. Each loop below then retries GetAtlas
        // every 10 ms until that atlas is ready, so this coroutine stays pending for as long as a
        // bundle does not provide its atlas.
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        //=======================================
        //BG
        //=======================================
        UIAtlas pAtlas;

        while (GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_TitleBar", out pAtlas) == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pBattleInfo_BtnBack.atlas = pAtlas;

        while (GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_TitleBar", out pAtlas) == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pBattleInfo_TitleBack.atlas = pAtlas;

        //=======================================
        //SHIP
        //=======================================
        while (GameManager.Instance.m_pABManager.GetAtlas("lobby_operator", "Operator_UI", out pAtlas) == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pSprite_Rank.atlas = pAtlas;

        while (GameManager.Instance.m_pABManager.GetAtlas("lobby_battleship", "Lobby_BattleShipInfo", out pAtlas) == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pBattleShipEmblem.atlas = pAtlas;
        m_pBattleShipEmblem.MakePixelPerfect();


        while (GameManager.Instance.m_pABManager.GetAtlas("lobby_battleship", "BattleShip_Sprite_1", out pAtlas) == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        while (GameManager.Instance.m_pABManager.GetAtlas("lobby_battleship", "BattleShip_Sprite_2", out pAtlas) == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // The ship image gets the BattleShip_Sprite_2 atlas as its starting atlas;
        // BattleShipIconLoad later assigns the atlas named by the chosen ship's sprite record.
        m_pBattleShipImage.atlas = pAtlas;

        // Read by OpenScene and WaitForImageLoad; OnDestroy clears it again.
        m_bImageLoad = true;
    }

    /// <summary>
    /// Looks up the sprite record for the id derived from UI_LobbyManager.m_iContextIndex and waits
    /// until its atlas is available in the lobby_battleship bundle. It then picks the sprite by the
    /// index modulo 1000. With index 1005 the id is 9999 + 5 = 10004, because % binds before +, and
    /// the sprite is ship_05.
    /// </summary>
    private IEnumerator BattleShipIconLoad(int iBattleShipIndex)
    {
        //===========================================
        //IMAGE LOAD
        //new way
        //===========================================
        int iSelectedBattleShip = 9999 + UI_LobbyManager.m_iContextIndex % 1000;
        //new way
        _TSpriteRobot tSpriteRobot = Info.GetRobotManager().GetSpriteRobot(iSelectedBattleShip);

		UIAtlas pAtlas;
        while (GameManager.Instance.m_pABManager.GetAtlas("lobby_battleship", tSpriteRobot.m_strSpriteAtlas, out pAtlas) == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pBattleShipImage.atlas = pAtlas;
        m_pBattleShipImage.spriteName = string.Format("ship_{0:00}", UI_LobbyManager.m_iContextIndex % 1000);
    }

    /// <summary>
    /// Drops the atlas references held by the five sprites and clears m_bImageLoad.
    /// </summary>
    private void OnDestroy()
    {
        m_pBattleInfo_BtnBack.atlas = null;
        m_pBattleInfo_TitleBack.atlas = null;
        m_pSprite_Rank.atlas = null;
        m_pBattleShipEmblem.atlas = null;
        m_pBattleShipImage.atlas = null;

        m_bImageLoad = false;
    }

    /// <summary>
    /// The four skill labels always fade together. StartSwapeAnimation tests only the title label's
    /// alpha, so it relies on these helpers keeping all four values equal.
    /// </summary>
    private void SetSkillDataAlpha(float fAlpha)
    {
        m_pObectSkill_Data_Skill_Data.alpha = fAlpha;
        m_pObectSkill_Data_Skill_Level.alpha = fAlpha;
        m_pObectSkill_Data_Skill_Title.alpha = fAlpha;
        m_pObectSkill_Data_Skill_Turn.alpha = fAlpha;
    }

    private void SubSkillDataAlpha(float fAlpha)
    {
        m_pObectSkill_Data_Skill_Data.alpha -= fAlpha;
        m_pObectSkill_Data_Skill_Level.alpha -= fAlpha;
        m_pObectSkill_Data_Skill_Title.alpha -= fAlpha;
        m_pObectSkill_Data_Skill_Turn.alpha -= fAlpha;
    }

    private void AddSkillDataAlpha(float fAlpha)
    {
        m_pObectSkill_Data_Skill_Data.alpha += fAlpha;
        m_pObectSkill_Data_Skill_Level.alpha += fAlpha;
        m_pObectSkill_Data_Skill_Title.alpha += fAlpha;
        m_pObectSkill_Data_Skill_Turn.alpha += fAlpha;
    }

    private void SetSkillDataText(_TBattleShip_SkillData tBSSkillData)
    {
        m_pObectSkill_Data_Skill_Data.text = tBSSkillData.m_strSkill_Data;
        m_pObectSkill_Data_Skill_Level.text = tBSSkillData.m_strSkill_Level;
        m_pObectSkill_Data_Skill_Title.text = tBSSkillData.m_strSkill_Title;
        m_pObectSkill_Data_Skill_Turn.text = tBSSkillData.m_strSkill_Turn;
    }

    private void SetAlpha(float fAlpha)
    {

    }

    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Fades the whole panel in or out in steps of m_fSpeed every 10 ms; at the default 0.05 that
    /// is 20 steps. Opening when already shown, or closing when already hidden, changes nothing but
    /// still takes and releases the lock.
    /// </summary>
    private IEnumerator SceneAction(bool bOpen)
    {
        while (m_bCanChangeState == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        // The lock is claimed before any yield, so a second call waiting above stays blocked until
        // this fade ends.
        m_bCanChangeState = false;
        m_fPer = 0.0f;

        if (bOpen == true)
        {
            if (m_bSceneOn == false)
            {
                //보여준다
                m_bSceneOn = true;
                m_pObjectMenu.Show(true);
                while (m_fPer < 1.0f)
                {
                    m_pBattleShipPanel.alpha = m_fPer;
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    m_fPer += m_fSpeed;
                }

                // The loop's last assigned alpha is below 1, so the final value is set here.
                m_pBattleShipPanel.alpha = 1.0f;
            }
        }
        else if (m_bSceneOn == true)
        {
            m_bSceneOn = false;

            m_pObjectMenu.Show(false);
            //보이지않는다
            while (m_fPer < 1.0f)
            {
                m_pBattleShipPanel.alpha = 1 - m_fPer;
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                m_fPer += m_fSpeed;
            }

            m_pBattleShipPanel.alpha = 0.0f;
        }

        m_bCanChangeState = true;
    }


    /// <summary>
    /// Calls OpenScene again once InitializeImage has finished loading the atlases.
    /// </summary>
    private IEnumerator WaitForImageLoad()
    {
        while (m_bImageLoad == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        OpenScene();
    }

    /// <summary>
    /// Resets the swap state and skill position, starts the auto-swap timer, fills every widget
    /// from the robot record for the current context index, and then fades the panel in. If the
    /// images are not loaded yet, it returns at once and runs again later through WaitForImageLoad.
    /// </summary>
    public void OpenScene()
    {
        if (m_bImageLoad == false)
        {
            StartCoroutine(WaitForImageLoad());
            return;
        }

        m_bClose = false;
        m_bIsSwape = false;
        m_iSkillIndex = 0;

        SetSkillDataAlpha(1.0f);
        m_pObectSkill_Data.localPosition = vPos;

        StartCoroutine(StartAutoSwape());

        //===========================================
        //Battle Ship View
        //===========================================
        int iBattleShipID = 9999 + UI_LobbyManager.m_iContextIndex % 1000;
        // iBattleShipID is 9999 plus the context index modulo 1000; the icon coroutine recomputes
        // the same id by itself.
        StartCoroutine(BattleShipIconLoad(iBattleShipID));

        //우주선 db에서 정보 가져옴
        m_tBattleShip = Info.GetRobotManager().GetRobot(iBattleShipID);

        //레어 텍스트 입력
        m_pObjectBattleShipRare.text = string.Empty;
        // Rarity is drawn as one '@' per level, so an m_iRare of 3 gives "@@@" and 0 leaves the
        // label empty.
        for (int i = 0; i < m_tBattleShip.m_iRare; ++i)
        {
            m_pObjectBattleShipRare.text += '@';
        }

        // When the record is empty, this falls back to robot 10000 and the ship_01 sprite so the
        // panel still has data to show.
        if (m_tBattleShip.IsEmpty() == true)
        {
            //에러 사항
            m_tBattleShip = Info.GetRobotManager().GetRobot(10000);
            m_pBattleShipImage.spriteName = "ship_01";
            Debug.Log("Battle Ship Info Not Found!!");
        }

        m_pBattleShipImage.MakePixelPerfect();

        //병과 정보 가져옴
        _TBattleShip_Unlock tBSU = Info_Ship_Manager.GetBattleShipSkillGroup(m_tBattleShip.m_iIndex);

        m_pObjectBattleShipName.text = m_tBattleShip.GetRobotName();
        // Shows m_iHP, m_iAtk, m_iHeal, m_iDef and m_iCost, one per line in that order.
        m_pObjectBattleShipData.text = string.Format("{0}\n{1}\n{2}\n{3}\n{4}", m_tBattleShip.m_iHP, m_tBattleShip.m_iAtk, m_tBattleShip.m_iHeal, m_tBattleShip.m_iDef, m_tBattleShip.m_iCost);
        // The emblem sprite number is m_iColor1 plus one, so 0 selects emblem_1.
        m_pBattleShipEmblem.spriteName = "emblem_" + (m_tBattleShip.m_iColor1 + 1);
        m_pBattleShipEmblem.MakePixelPerfect();

        // The rank sprite number is m_iRequireCaptinLevel plus 8, padded to two digits; a value of
        // 2 gives icon_class_10.
        m_pSprite_Rank.spriteName = string.Format("icon_class_{0:00}", (tBSU.m_iRequireCaptinLevel + 8));
        m_pSprite_Rank.MakePixelPerfect();
        //===========================================
        //Battle Ship Skill Data
        //===========================================

        _TBattleShip_SkillData[] strTempSkill = new _TBattleShip_SkillData[3];


        //기존 m_strSkill 기록 삭제
        m_strSkill.Clear();

        // iIndex counts only the skills actually found. This keeps the dictionary keys at 0, 1, 2
        // with no gaps even when a slot has no skill, and SetNextIndex depends on that.
        int iIndex = 0;
        //스킬 그룹이 비어있지 않는다면
        if (Info.GetBattleShipSkillGroup(iBattleShipID).m_iIndex != 0)
        {
            for (int i = 0; i < 3; ++i)
            {
                // Each of the three slots looks up its skill id; an m_iIndex of 0 on the result
                // means the slot has no skill.
                _TSkill tSkill = Info.GetSkillManager().GetSkill(Info.GetBattleShipSkillGroup(iBattleShipID).m_iShipSkill[i]);

                if (tSkill.m_iIndex != 0)
                {
                    string strSkillName = string.Empty;
                    // The slot position picks a different localized format string (229, 230 or
                    // 231) to wrap the spell name.
                    switch (i)
                    {
                        case 0: strSkillName = string.Format(StringManager.GetGameString(229), tSkill.GetSpellName()); break;
                        case 1: strSkillName = string.Format(StringManager.GetGameString(230), tSkill.GetSpellName()); break;
                        case 2: strSkillName = string.Format(StringManager.GetGameString(231), tSkill.GetSpellName()); break;
                    }

                    strTempSkill[i].m_strSkill_Title = strSkillName;
                    strTempSkill[i].m_strSkill_Data = tSkill.GetSpellText();
                    strTempSkill[i].m_strSkill_Turn = StringManager.GetGameString(748) + tSkill.m_iBaseTurn;
                    strTempSkill[i].m_strSkill_Level = StringManager.GetGameString(232);

                    m_strSkill.Add(iIndex, strTempSkill[i]);

                    iIndex++;
                }
            }
        }

        //스킬 정보가 하나도 없다면
        if (iIndex == 0)
        {
            //전부 넣어줌
            m_strSkill.Add(0, strTempSkill[0]);
            // Together with key 0 above, the three unset array entries fill keys 0 to 2 when no
            // skill was found, so the m_strSkill[0] lookup below has a key to read.
            m_strSkill.Add(1, strTempSkill[1]);
            m_strSkill.Add(2, strTempSkill[2]);
        }

        //0번째 스킬을 보여준다
        SetSkillDataText(m_strSkill[0]);

        //보여지는 프로씨저
        StartCoroutine(SceneAction(true));
    }

    /// <summary>
    /// Setting m_bClose ends StartAutoSwape's loop on its next tick. The fade-out then runs through
    /// SceneAction, while the skill entries are cleared right away.
    /// </summary>
    public void CloseScene()
    {
        m_bClose = true;

        StopCoroutine("StartSwapeAnimation");

        GameManager.Instance.m_pSoundManager.PlayButtonBack();

        //꺼지는 프로씨저
        StartCoroutine(SceneAction(false));

        //m_strSkill 기록 삭제
        m_strSkill.Clear();
    }

    /// <summary>
    /// The panel counts as shown while any alpha remains, including partway through a fade in or
    /// out.
    /// </summary>
    public bool IsShow()
    {
        return m_pBattleShipPanel.alpha > 0;
    }

    //=================================================================================================================
    // 사용자 터치 처리
    //=================================================================================================================
    public void OnClick(int iIndex)
    {
        // While m_bMoving is set, a click only clears that flag.
        if (m_bMoving == true)
        {
            m_bMoving = false;
            return;
        }

        // Otherwise, m_bInfoShow is set only while the info panel sits below y -215.
        if (m_pBattleShipInfoPanel.localPosition.y < -215)
        {
            m_bInfoShow = true;
            return;
        }
    }

    //=================================================================================================================
    // 사용자 터치 처리
    //=================================================================================================================
    public void OnPress(bool bPressed)
    {
        // Stores the press state. On press-down it also records the pointer position in m_vPos and
        // clears m_bMoving.
        m_bPressed = bPressed;

        if (m_bPressed == true)
        {
            m_bMoving = false;
            Vector3 vPt = Input.mousePosition;
            m_vPos = vPt;
        }
    }

    /// <summary>
    /// Arrow taps: Sprite_Left steps to the previous skill and Sprite_Right to the next. Taps made
    /// while a swap is running are dropped.
    /// </summary>
    public override void OnChildClick(string ObjectName)
    {
        if (m_bIsSwape == false)
        {
            if (ObjectName == "Sprite_Left")
            {
                m_bIsSwape = true;
                StartCoroutine(StartSwapeAnimation(-1));
            }
            else if (ObjectName == "Sprite_Right")
            {
                m_bIsSwape = true;
                StartCoroutine(StartSwapeAnimation(1));
            }
        }
    }

    public override void OnChildPress(string ObjectName, bool bPressed)
    {
        // CheckSwape polls m_bIsPress to know when the finger lifts. A new check starts only on
        // press-down with no swap running.
        m_bIsPress = bPressed;

        if (bPressed == true && m_bIsSwape == false)
        {
            StartCoroutine(CheckSwape());
        }
    }

    /// <summary>
    /// Moves the shown skill index one step with wrap-around. With three entries, forward from 2
    /// goes to 0 and back from 0 goes to 2. Any positive fDir counts as forward.
    /// </summary>
    private void SetNextIndex(float fDir)
    {
        if (fDir > 0)
        {
            m_iSkillIndex++;

            if (m_iSkillIndex > m_strSkill.Count - 1)
            {
                m_iSkillIndex = 0;
            }
        }
        else
        {
            m_iSkillIndex--;

            if (m_iSkillIndex < 0)
            {
                m_iSkillIndex = m_strSkill.Count - 1;
            }
        }
    }
    //=================================================================================================================
    //[12/30/2011] 스킬 창에 손가락을 올려놓은지 얼마나 지났는지 확인 확인후 초기 스킬로 복구
    //=================================================================================================================
    private IEnumerator CheckSwape()
    {
        // Treats a press as a flick only if it lasted fewer than 10 polling ticks of at least 10
        // ms each and moved more than 20 pixels horizontally. fDir is start minus end, so dragging
        // left from x 300 to 250 gives 50 and advances to the next skill, while dragging right
        // goes back.
        Vector3 vStart = Input.mousePosition;

        m_iPressTimeCount = 0;

        while (m_bIsPress == true)
        {
            m_iPressTimeCount++;
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        float fDir = vStart.x - Input.mousePosition.x;

        if (m_iPressTimeCount < 10 && Mathf.Abs(fDir) > 20 && m_bIsSwape == false)
        {
            m_bIsSwape = true;

            StartCoroutine(StartSwapeAnimation(fDir));
        }
    }

    //=================================================================================================================
    //[12/30/2011] 스킬창 스왑 가능 여부 확인후 스왑 작업
    //=================================================================================================================
    private IEnumerator StartSwapeAnimation(float fDir)
    {
        // With one entry or none there is nothing to step to.
        if (m_strSkill.Count <= 1)
        {
            yield break;
        }

        float fPer = 0.1f;

        // fCenterGap is the resting x that the group is mirrored around between the fade-out and
        // the fade-in.
        float fCenterGap = vPos.x;

        // Normalizes the direction to +1 or -1 so a flick's pixel distance does not change the
        // slide speed.
        fDir /= Mathf.Abs(fDir);

        //=================================================================================================================
        //사라지는 효과
        //=================================================================================================================
        while (m_pObectSkill_Data_Skill_Title.alpha > 0)
        {
            // Each 10 ms step lowers all four label alphas by 0.1 and slides the group 50 units
            // against fDir, so a forward swap exits to the left over about ten steps.
            SubSkillDataAlpha(fPer);

            Vector3 vPos1 = m_pObectSkill_Data.localPosition;
            vPos1.x -= (fDir * 50);
            m_pObectSkill_Data.localPosition = vPos1;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        //=================================================================================================================
        //스킬의 정보 전환
        //=================================================================================================================
        SetNextIndex(fDir);

        // Guards the lookup in case m_strSkill no longer holds the key, for example after
        // CloseScene has cleared it.
        if (m_strSkill.ContainsKey(m_iSkillIndex) == true)
        {
            SetSkillDataText(m_strSkill[m_iSkillIndex]);
        }

        // Mirrors the group's x around the resting x (new x = 2 * centre - x) so it reappears on
        // the opposite side. With centre 0 and an exit at -500, it restarts at 500 and then slides
        // back toward the centre.
        Vector3 vPos2 = m_pObectSkill_Data.localPosition;
        vPos2.x *= -1.0f;
        vPos2.x += fCenterGap * 2;
        m_pObectSkill_Data.localPosition = vPos2;

        //=================================================================================================================
        //나타나는 효과
        //=================================================================================================================
        while (m_pObectSkill_Data_Skill_Title.alpha < 1)
        {
            // The fade-in mirrors the fade-out: +0.1 alpha and another 50 units against fDir per
            // step, ending near the resting position.
            AddSkillDataAlpha(fPer);

            Vector3 vPos1 = m_pObectSkill_Data.localPosition;
            vPos1.x -= (fDir * 50);
            m_pObectSkill_Data.localPosition = vPos1;

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        //원래 위치로 복구
        m_pObectSkill_Data.localPosition = vPos;

        //스킬 자동 변경 타이머 초기화
        m_iAutoSwapeTimmer = 0;

        // Clearing the flag lets arrows, flicks and the auto timer start the next swap. The auto
        // counter was reset just above, so a full interval passes before the next automatic swap.
        m_bIsSwape = false;
    }


    //=================================================================================================================
    //[3/12/2012] 스킬창 자동 변경
    //=================================================================================================================
    private IEnumerator StartAutoSwape()
    {
        // Ticks every 0.1 s while the panel is open, counting only while no swap runs. At 20
        // ticks, about two idle seconds, it starts a forward swap. Each finished swap resets the
        // counter.
        m_iAutoSwapeTimmer = 0;
        while (m_bClose == false)
        {
            if (m_iAutoSwapeTimmer == 20)
            {
                m_iAutoSwapeTimmer = 0;

                if (m_bIsSwape == false)
                {
                    m_bIsSwape = true;
                    StartCoroutine(StartSwapeAnimation(1));
                }
            }

            if (m_bIsSwape == false)
            {
                m_iAutoSwapeTimmer++;
            }

            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
        }
    }
}

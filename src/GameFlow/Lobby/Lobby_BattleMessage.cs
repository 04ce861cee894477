/*
 * Shows a lobby popup chosen by an integer type code: a plain notice, a league tier promotion, a
 * scrollable reward image, a set of swipeable reward pages, or a single earned reward.
 * OpenBattleMessage caches child references once, lays out the window for the type with SetWindow,
 * fills the labels with SetText, and then plays the scale-in animation. Promotion types first load
 * the tier atlas, and the tier change plays after the popup opens. Reward types swap in a skin
 * from another atlas and set m_bChangeSkin, which the open animation waits on. The press handlers
 * share m_bPressed with the slide and drag coroutines, and either button plays the close
 * animation, which destroys the object.
 */
using System.Collections;
using UnityEngine;

public class Lobby_BattleMessage : OnClick_Parent
{
    #region Variables

    //Message
    private bool m_bInit;
    /// <summary>
    /// True while the open or close animation runs; OnChildClick ignores every click while it is
    /// set.
    /// </summary>
    private bool m_bIsAnimate;
    /// <summary>
    /// Keeps _ShowArrow blinking; only the reward-page layout sets it.
    /// </summary>
    private bool m_bBlinkArrow;

    //Window
    private UIPanel m_pPanel_Battle_Message_Image;
    private UIPanel m_pPanel_Battle_Message_UI;

    private Transform m_pTransform_Battle_Message_Image_Base;
    private Transform m_pTransform_Image_Base;
    private UISprite m_pSprite_Image;
    private Transform m_pTransform_Reward_Item_Base;

    private Transform m_pTransform_Battle_Message_UI_Base;
    private Transform m_pTransform_Arrow_Base;
    /// <summary>
    /// Index 0 is the left arrow and index 1 the right one; CheckArrow hides the one that points
    /// past the first or last page.
    /// </summary>
    private UISprite[] m_pSprite_Arrow = new UISprite[2];
    /// <summary>
    /// Button 0 only closes the popup, and button 1 claims the reward before closing; SetOneButton
    /// hides button 1.
    /// </summary>
    private Transform[] m_pTransform_Button = new Transform[2];
    private UISprite[] m_pSprite_Button = new UISprite[2];
    private UILabel[] m_pLabel_Button = new UILabel[2];

    private UILabel m_pLabel_Title;
    private Transform m_pTransform_Promote_Base;
    private Transform m_pTransform_Promote_Image_Base;
    private UISprite m_pSprite_TierIcon;
    private UISprite m_pSprite_Effect;
    private UILabel m_pLabel_Promote;
    private UISprite m_pSprite_Background;
    private Transform m_pTransform_Text_Base;
    private UILabel m_pLabel_Context;
    private UISprite m_pSprite_CantClick;

    private Transform m_pTransform_Trophy_Base;
    private UILabel[] m_pLabel_Trophy = new UILabel[2];
    /// <summary>
    /// The current reward page is 1-based, matching the reward indices from 1 that
    /// SetForRewardInfo_Text loads.
    /// </summary>
    private int m_iRewardPage = 1;

    //Type
    private int m_iType;

    //Item
    private int m_iItemCounter;
    /// <summary>
    /// Counts the reward items placed so far, and AddRewardItem uses it to offset each new item by
    /// one clip width.
    /// </summary>
    private bool m_bItemScrollAvailable;
    /// <summary>
    /// Enables dragging of the tall reward image; only SetForRewardInfo_Image sets it.
    /// </summary>
    private bool m_bImageScrollAvailable;

    //Image Pos
    private float m_fImage_Start_Y;
    /// <summary>
    /// The image base's y range for dragging, worked out in SetForRewardInfo_Image; drag and
    /// inertia both clamp to it.
    /// </summary>
    private float m_fImage_End_Y;
    private float m_fImage_Move_Height;

    //Reward
    private _TLeagueReward m_tMyReward;
    /// <summary>
    /// The reward item prefab, loaded on first use and reused for every later item.
    /// </summary>
    private GameObject m_pGameObject_Item_Reward;

    //ResourceLoad
    private bool m_bLoadResource;
    /// <summary>
    /// Set once _LoadResource_Reward has applied the button and background skin, so the open
    /// animation can start.
    /// </summary>
    private bool m_bChangeSkin;

    //Reward Count
    private int m_iRewardCount;
    #endregion

    #region LobbyManager
    /// <summary>
    /// Only found for type 2, and the close path uses it only for that type.
    /// </summary>
    private UI_LobbyManager m_pLobbyManager;

    #endregion

    #region SwapItem
    /// <summary>
    /// Two samples of the pointer: press and release in screen space for paging, or two consecutive
    /// frames in local space for image dragging.
    /// </summary>
    private Vector3 m_vPos1;
    private Vector3 m_vPos2;
    /// <summary>
    /// True while a page slide animation runs, so new presses on the slide item are ignored until
    /// it ends.
    /// </summary>
    private bool m_bIsSlide;
    #endregion

    #region DragItem
    /// <summary>
    /// Set and cleared by OnChildPress, and polled by the slide, drag, timer and inertia coroutines
    /// to detect release or a new press.
    /// </summary>
    private bool m_bPressed;
    private int m_iSwapeTime;
    /// <summary>
    /// m_iSwapeTime counts 0.1 second ticks of the current press, and m_fSwapeRate is the inertia
    /// speed per frame of the image.
    /// </summary>
    private float m_fSwapeRate;
    #endregion

    #region Awake Method

    /// <summary>
    /// Runs its lookups only once, so calling OpenBattleMessage again reuses the cached references.
    /// Every path must exist in the prefab, or Find returns null and the GetComponent call after it
    /// throws.
    /// </summary>
    private void Initialize()
    {
        if (m_bInit) return;
        m_bInit = true;

        GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);

        //Window
        m_pPanel_Battle_Message_Image = transform.Find("Panel_Battle_Message_Image").GetComponent<UIPanel>();
        m_pPanel_Battle_Message_UI = transform.Find("Panel_Battle_Message_UI").GetComponent<UIPanel>();

        m_pTransform_Battle_Message_Image_Base = m_pPanel_Battle_Message_Image.transform.Find("Base");
        m_pTransform_Image_Base = m_pTransform_Battle_Message_Image_Base.Find("Image_Base");
        m_pSprite_Image = m_pTransform_Image_Base.Find("Sprite_Image").GetComponent<UISprite>();
        m_pTransform_Reward_Item_Base = m_pTransform_Battle_Message_Image_Base.Find("Reward_Item_Base");

        m_pTransform_Battle_Message_UI_Base = m_pPanel_Battle_Message_UI.transform.Find("Base");
        m_pTransform_Arrow_Base = m_pTransform_Battle_Message_UI_Base.Find("Arrow_Base");
        m_pSprite_Arrow[0] = m_pTransform_Arrow_Base.Find("Sprite_Arrow_Left").GetComponent<UISprite>();
        m_pSprite_Arrow[1] = m_pTransform_Arrow_Base.Find("Sprite_Arrow_Right").GetComponent<UISprite>();
        for (int i = 0; i < 2; i++)
        {
            m_pTransform_Button[i] = m_pTransform_Battle_Message_UI_Base.Find(string.Format("Button_{0}", i));
            m_pSprite_Button[i] = m_pTransform_Button[i].Find(string.Format("Sprite_Button_{0}", i)).GetComponent<UISprite>();
            m_pLabel_Button[i] = m_pTransform_Button[i].Find(string.Format("Label_Button_{0}", i)).GetComponent<UILabel>();
        }
        m_pLabel_Title = m_pTransform_Battle_Message_UI_Base.Find("Label_Title").GetComponent<UILabel>();
        m_pTransform_Promote_Base = m_pTransform_Battle_Message_UI_Base.Find("Promote_Base");
        m_pTransform_Promote_Image_Base = m_pTransform_Promote_Base.Find("Image_Base");
        // The promote icon is drawn at double scale, and the effect sprite starts invisible until
        // the pulse in _ShowPromote fades it in.
        m_pTransform_Promote_Image_Base.localScale = Vector3.one * 2f;
        m_pSprite_TierIcon = m_pTransform_Promote_Image_Base.Find("Sprite_TierIcon").GetComponent<UISprite>();
        m_pSprite_Effect = m_pTransform_Promote_Image_Base.Find("Sprite_Effect").GetComponent<UISprite>();
        m_pSprite_Effect.alpha = 0f;
        m_pLabel_Promote = m_pTransform_Promote_Base.Find("Label_Promote").GetComponent<UILabel>();
        m_pSprite_Background = m_pTransform_Battle_Message_UI_Base.Find("Sprite_Background").GetComponent<UISprite>();
        m_pTransform_Text_Base = m_pTransform_Battle_Message_UI_Base.Find("Text_Base");
        m_pLabel_Context = m_pTransform_Text_Base.Find("Label_Context").GetComponent<UILabel>();
        m_pSprite_CantClick = m_pPanel_Battle_Message_UI.transform.Find("Sprite_CantClick").GetComponent<UISprite>();
        m_pTransform_Trophy_Base = m_pTransform_Battle_Message_UI_Base.Find("Trophy_Base");
        for (int i = 0; i < 2; i++)
        {
            m_pLabel_Trophy[i] = m_pTransform_Trophy_Base.Find(string.Format("Label_Trophy_{0}", i)).GetComponent<UILabel>();
        }
    }
    #endregion

    #region BattleMessage Method

    /// <summary>
    /// SetWindow runs before SetText because for type 410099 it writes the title itself, and
    /// SetText has no case for that type. Reward-page layouts also start _ShowArrow inside
    /// SetWindow, which runs CheckArrow right away. Types 3 and 4 take the promote path, which
    /// loads the tier atlas before opening.
    /// </summary>
    public void OpenBattleMessage(int iType)
    {
        Initialize();
        m_iType = iType;
        SetWindow();
        SetText();
        DoSomeWork();

        if (iType == 3 || iType == 4)
            StartCoroutine(_OpenPromoteMessage());
        else
            StartCoroutine(_OpenBattleMessage(true));
    }

    /// <summary>
    /// Tiers outside 1 to 5 fall back to 5: tier 3 gives "Tier_03", while 0 and 7 both give
    /// "Tier_05".
    /// </summary>
    private string GetTierSpriteName(int iTier)
    {
        int iNum = iTier;
        if (iNum <= 0 || iNum > 5)
            iNum = 5;
        return string.Format("Tier_0{0}", iNum);
    }

    private IEnumerator _OpenPromoteMessage()
    {
        // The tier sprites must have their atlas before a sprite name is assigned.
        yield return StartCoroutine(_LoadResource_Tier());

        // Reads the tier before storing InfoMyChar.Info_iLeagueTier in the manager, so the icon
        // first shows the earlier tier, and _ShowPromote later reads the tier again after this
        // update.
        int iTier = GameManager.Instance.m_pBattleMenuManager.GetLeagueTier();
        GameManager.Instance.m_pBattleMenuManager.SetLeagueTier(InfoMyChar.Info_iLeagueTier);
        m_pSprite_TierIcon.spriteName = GetTierSpriteName(iTier);
        if (iTier <= 0)
            m_pSprite_TierIcon.color = Color.black;
        else
            m_pSprite_TierIcon.color = Color.white;
        // A tier of 0 or less still draws the tier 5 sprite, but tinted black.
        m_pSprite_TierIcon.MakePixelPerfect();

        StartCoroutine(_OpenBattleMessage(true));
    }

    /// <summary>
    /// Fades the old icon out over 0.5 seconds, swaps both sprites to the tier read now, and fades
    /// the icon back in. For type 3 only, the effect then pulses twice, shrinking from 3 to 1 while
    /// its alpha rises to 0.2, and finally grows back to 3 over 1.2 seconds while fading out. Each
    /// scale coroutine is started without waiting, so it runs alongside the alpha fade that is
    /// awaited.
    /// </summary>
    private IEnumerator _ShowPromote()
    {
        AnimationController pAniCon = new AnimationController();
        AnimationController pAniCon2 = new AnimationController();
        yield return StartCoroutine(RUtil._Animation_Alpha(pAniCon, m_pSprite_TierIcon, 0.5f, 1f, 0f, E_ANIMATION_STYLE.CIRCULAR_EASE_IN));

        int iTier = GameManager.Instance.m_pBattleMenuManager.GetLeagueTier();
        m_pSprite_TierIcon.spriteName = GetTierSpriteName(iTier);
        m_pSprite_Effect.spriteName = GetTierSpriteName(iTier);
        if (iTier <= 0)
        {
            m_pSprite_TierIcon.color = Color.black;
            m_pSprite_TierIcon.alpha = 0f;
            m_pSprite_Effect.color = Color.black;
            m_pSprite_Effect.alpha = 0f;
        }
        else
        {
            m_pSprite_TierIcon.color = Color.white;
            m_pSprite_TierIcon.alpha = 0f;
            m_pSprite_Effect.color = Color.white;
            m_pSprite_Effect.alpha = 0f;
        }
        m_pSprite_TierIcon.MakePixelPerfect();
        m_pSprite_Effect.MakePixelPerfect();
        yield return StartCoroutine(RUtil._Animation_Alpha(pAniCon, m_pSprite_TierIcon, 0.5f, 0f, 1f, E_ANIMATION_STYLE.NORMAL));
        if (m_iType == 3)
        {
            for (int i = 0; i < 2; i++)
            {
                StartCoroutine(RUtil._Animation_Scale(pAniCon2, m_pSprite_Effect.transform, 0.5f, 3f, 1f, E_ANIMATION_STYLE.CIRCULAR_EASE_OUT));
                yield return StartCoroutine(RUtil._Animation_Alpha(pAniCon2, m_pSprite_Effect, 0.5f, 0f, 0.2f, E_ANIMATION_STYLE.SIN));
            }
            StartCoroutine(RUtil._Animation_Scale(pAniCon2, m_pSprite_Effect.transform, 1.2f, 1f, 3f, E_ANIMATION_STYLE.CIRCULAR_EASE_OUT));
            yield return StartCoroutine(RUtil._Animation_Alpha(pAniCon2, m_pSprite_Effect, 1.2f, 0.2f, 0f, E_ANIMATION_STYLE.NORMAL));
        }
    }

    private IEnumerator _LoadResource_Tier()
    {
        UIAtlas pAtlas = null;
        // Polls every 0.01 seconds until the asset bundle manager can return the atlas, so this
        // waits with no time limit.
        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_League_UI", out pAtlas))
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        m_pSprite_TierIcon.atlas = pAtlas;
        m_pSprite_Effect.atlas = pAtlas;
    }

    /// <summary>
    /// Gives both buttons and the background the reward skin, then sets m_bChangeSkin, which
    /// _OpenBattleMessage waits on for the reward types.
    /// </summary>
    private IEnumerator _LoadResource_Reward()
    {
        UIAtlas pAtlas = null;
        while (!GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_BattleMessage_UI", out pAtlas))
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        for (int i = 0; i < 2; i++)
        {
            m_pSprite_Button[i].atlas = pAtlas;
            m_pSprite_Button[i].spriteName = "bm_button";
            m_pSprite_Button[i].MakePixelPerfect();
            // Lets each button collider follow the new sprite size after MakePixelPerfect.
            m_pSprite_Button[i].autoResizeBoxCollider = true;
        }

        m_pSprite_Background.atlas = pAtlas;
        m_pSprite_Background.spriteName = "bm_back";
        m_pSprite_Background.MakePixelPerfect();

        m_bChangeSkin = true;
    }
    #endregion

    #region BattleType
    /// <summary>
    /// Only type 2 does extra work here: it looks up the lobby manager from the parent so that
    /// closing can turn the lobby buttons back on.
    /// </summary>
    private void DoSomeWork()
    {
        switch(m_iType)
        {
            case 2:
                m_pLobbyManager = null; RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
                break;
        }
    }


    #endregion

    #region Set Method

    /// <summary>
    /// Picks the layout for the type. Types 101 to 103 pass their last digit, 1 to 3, as the time
    /// attack index, while type 6 keeps the default of -1 and takes the league path. Unlisted types
    /// keep the prefab layout.
    /// </summary>
    void SetWindow()
    {
        switch (m_iType)
        {
            case 0:
            case 1:
            case 2:
            case 8:
            case 9:
            case 10:
                SetForNotice();
                break;
            case 3:
            case 4:
                SetForPromote();
                break;
            case 5:
                SetForRewardInfo_Image();
                break;
            case 6:
                SetForRewardInfo_Text();
                break;
            case 7:
            case 171:
            case 172:
            case 173:
                SetForReward();
                break;
            case 101:
            case 102:
            case 103:
                // For example, 102 % 10 gives 2.
                SetForRewardInfo_Text(m_iType % 10);
                break;
            case 410099:
                SetForRewardInfo_Image();
                break;
        }
    }

    /// <summary>
    /// Types 6 and 101 to 103 build the title from the reward on the current page, which is page 1
    /// at this point.
    /// </summary>
    void SetText()
    {
        switch (m_iType)
        {
            case 0:
                m_pLabel_Title.text = StringManager.GetGameString(906);
                m_pLabel_Context.text = StringManager.GetGameString(907);
                break;
            case 1:
                m_pLabel_Title.text = StringManager.GetGameString(908);
                m_pLabel_Context.text = StringManager.GetGameString(909);
                break;
            case 2:
                m_pLabel_Title.text = StringManager.GetGameString(900);
                m_pLabel_Context.text = StringManager.GetGameString(901);
                break;
            case 3:
                m_pLabel_Promote.text = StringManager.GetGameString(919);
                break;
            case 4:
                m_pLabel_Promote.text = StringManager.GetGameString(920);
                break;
            case 5:
                m_pLabel_Title.text = StringManager.GetGameString(903);
                break;
            case 6:
            case 101:
            case 102:
            case 103:
                SetRewardPageTitle();
                break;
            case 7:
                m_pLabel_Title.text = string.Format(StringManager.GetGameString(318), InfoMyChar.Info_iBeforeLeagueRanking);
                break;
            case 171:
            case 172:
            case 173:
                // The ranking array is indexed from 0, so 171 reads index 0 and 173 reads index 2.
                m_pLabel_Title.text = string.Format(StringManager.GetGameString(318), InfoMyChar.Info_iBeforeTimeAttackRanking[m_iType % 10 - 1]);
                break;
            case 8:
                m_pLabel_Title.text = StringManager.GetGameString(910);
                m_pLabel_Context.text = StringManager.GetGameString(911);
                break;
            case 9:
                m_pLabel_Title.text = StringManager.GetGameString(910);
                m_pLabel_Context.text = StringManager.GetGameString(913);
                break;
            case 10:
                m_pLabel_Title.text = StringManager.GetGameString(700001);
                m_pLabel_Context.text = StringManager.GetGameString(921);
                break;
        }
    }

    //Window Type
    void SetOneButton()
    {
        // Hides button 1, the claim button, and moves button 0 to the horizontal center.
        m_pTransform_Button[1].gameObject.SetActive(false);
        Vector3 vTemp = m_pTransform_Button[0].localPosition;
        vTemp.x = 0f;
        m_pTransform_Button[0].localPosition = vTemp;
    }

    void SetForNotice()
    {
        m_pPanel_Battle_Message_Image.gameObject.SetActive(false);
        m_pTransform_Arrow_Base.gameObject.SetActive(false);
        m_pTransform_Promote_Base.gameObject.SetActive(false);

        SetOneButton();
    }

    void SetForPromote()
    {
        m_pPanel_Battle_Message_Image.gameObject.SetActive(false);
        m_pTransform_Arrow_Base.gameObject.SetActive(false);
        m_pTransform_Text_Base.gameObject.SetActive(false);
        m_pLabel_Title.gameObject.SetActive(false);

        SetOneButton();
    }

    void SetForRewardInfo_Image()
    {
        m_pTransform_Arrow_Base.gameObject.SetActive(false);
        m_pTransform_Text_Base.gameObject.SetActive(false);
        if(m_iType == 410099)
        {
            m_pLabel_Title.gameObject.SetActive(true);
            m_pLabel_Title.text = string.Format(StringManager.GetGameString(40030), GameManager.Instance.m_pKakao_Manager.m_iKakaoInviteCount);
        }
        else
            m_pLabel_Title.gameObject.SetActive(false);
        m_pTransform_Promote_Base.gameObject.SetActive(false);

        // baseClipRegion holds the clip center in x and y and its size in z and w. With a clip
        // height of 400, an image height of 1000 and a clip y of 0, this gives a start of -300, a
        // move height of 600 and an end of 300, the range dragging keeps the image base within.
        float fMoveHeight = m_pPanel_Battle_Message_Image.baseClipRegion.w / 2f - m_pSprite_Image.height / 2f;
        m_fImage_Start_Y = fMoveHeight + m_pPanel_Battle_Message_Image.baseClipRegion.y;
        m_fImage_Move_Height = m_pSprite_Image.height - m_pPanel_Battle_Message_Image.baseClipRegion.w;
        m_fImage_End_Y = fMoveHeight + m_fImage_Move_Height + m_pPanel_Battle_Message_Image.baseClipRegion.y;
        Vector3 vTemp = m_pTransform_Image_Base.localPosition;
        vTemp.y = m_fImage_Start_Y;
        m_pTransform_Image_Base.localPosition = vTemp;

        m_bImageScrollAvailable = true;

        // The claim button stays only while Info_bLeagueReward is true.
        if (!InfoMyChar.Info_bLeagueReward)
            SetOneButton();
    }
    /// <summary>
    /// Builds one page per reward from index 1 up to count minus 1, so a count of 5 gives pages 1
    /// to 4. It then moves the title, buttons and arrows to fixed reward-page positions, starts the
    /// skin load and starts the arrow blink.
    /// </summary>
    void SetForRewardInfo_Text(int iType = -1)
    {
        m_pSprite_Image.gameObject.SetActive(false);
        m_pTransform_Text_Base.gameObject.SetActive(false);
        m_pTransform_Promote_Base.gameObject.SetActive(false);

        switch(iType)
        {
            case 1:
            case 2:
            case 3:
                //타임어택 보상 조회
                m_iRewardCount = GameManager.Instance.m_pBattleMenuManager.GetTimeAttackRewardCount(iType);
                // Index 0 is skipped; the first page is reward 1.
                for (int i = 1; i < m_iRewardCount; i++)
                    AddRewardItem(GameManager.Instance.m_pBattleMenuManager.GetTimeAttackReward(iType, i));

                //만약 받지 않은 보상이 있다면 버튼 하나만 남겨두자
                if (!InfoMyChar.Info_bTimeAttackReward[iType - 1])
                    SetOneButton();
                break;
            default:
                //리그 보상 조회 시작
                m_iRewardCount = GameManager.Instance.m_pBattleMenuManager.GetLeagueRewardCount();
                for (int i = 1; i < m_iRewardCount; i++)
                    AddRewardItem(GameManager.Instance.m_pBattleMenuManager.GetLeagueReward(i));

                //만약 받지 않은 보상이 있다면 버튼 하나만 남겨두자
                if (!InfoMyChar.Info_bLeagueReward)
                    SetOneButton();
                //리그 보상 조회 마침
                break;
        }

        m_bItemScrollAvailable = true;
        m_bBlinkArrow = true;

        // These literal positions fit the reward-page layout and replace the prefab's positions
        // for the title and buttons.
        m_pLabel_Title.transform.localPosition = new Vector3(0f, 110f, 0f);
        for (int i = 0; i < 2; i++)
        {
            Vector3 vTempPos = m_pTransform_Button[i].localPosition;
            vTempPos.y = -170f;
            m_pTransform_Button[i].localPosition = vTempPos;
        }

        m_pTransform_Arrow_Base.localPosition = new Vector3(0f, -30f, 0f);

        StartCoroutine(_LoadResource_Reward());
        StartCoroutine(_ShowArrow());
    }

    /// <summary>
    /// Shows a single reward: type 7 reads the league reward and types 171 to 173 read the time
    /// attack reward with index 1 to 3. Only the close button is kept.
    /// </summary>
    void SetForReward()
    {
        m_pSprite_Image.gameObject.SetActive(false);
        m_pTransform_Arrow_Base.gameObject.SetActive(false);
        m_pTransform_Text_Base.gameObject.SetActive(false);
        m_pTransform_Promote_Base.gameObject.SetActive(false);

        //League 
        if(m_iType/100 == 0)
            m_tMyReward = GameManager.Instance.m_pBattleMenuManager.GetMyLeagueReward();
        //Time Attack 
        else if(m_iType/100 == 1)
            m_tMyReward = GameManager.Instance.m_pBattleMenuManager.GetMyTimeAttackReward(m_iType%10);

        AddRewardItem(m_tMyReward);

        m_pLabel_Title.transform.localPosition = new Vector3(0f, 110f, 0f);
        for (int i = 0; i < 2; i++)
        {
            Vector3 vTempPos = m_pTransform_Button[i].localPosition;
            vTempPos.y = -170f;
            m_pTransform_Button[i].localPosition = vTempPos;
        }

        StartCoroutine(_LoadResource_Reward());

        SetOneButton();
    }

    void LoadRewardItem()
    {
        m_pGameObject_Item_Reward = Resources.Load("Prefeb/Lobby/Battle_Message_Item_Reward") as GameObject;
    }

    void AddRewardItem(_TLeagueReward tLeagueReward)
    {
        if(m_pGameObject_Item_Reward == null)
            LoadRewardItem();

        // Each item sits one clip width to the right of the one before, so the third item, with a
        // counter of 2 and a width of 500, lands at x = 1000.
        GameObject pItem = Instantiate(m_pGameObject_Item_Reward) as GameObject;
        pItem.transform.parent = m_pTransform_Reward_Item_Base;
        pItem.transform.localPosition = new Vector3(m_pPanel_Battle_Message_Image.baseClipRegion.z * m_iItemCounter, 0f, 0f);
        pItem.transform.localScale = Vector3.one;

        Lobby_BattleMessage_Item_Reward pRewardItem = pItem.GetComponent<Lobby_BattleMessage_Item_Reward>();
        pRewardItem.SetReward(tLeagueReward);
        pRewardItem.SetBasePosition(new Vector3(0f, -40f, 0f));

        m_iItemCounter++;
    }

    #endregion

    #region Open, Show

    /// <summary>
    /// Scales both panels from 0 to 1 on open, or from 1 to 0 on close, over 0.2 seconds with
    /// circular ease-out timed by Time.time. Opening reward types first waits for the skin to load.
    /// Closing destroys the whole popup at the end.
    /// </summary>
    IEnumerator _OpenBattleMessage(bool bIsOpen)
    {
        m_bIsAnimate = true;

        //Open
        if (bIsOpen)
        {
            m_pPanel_Battle_Message_Image.transform.localScale = Vector3.zero;
            m_pTransform_Battle_Message_UI_Base.localScale = Vector3.zero;

            switch (m_iType)
            {
                case 101:
                case 102:
                case 103:
                case 171:
                case 172:
                case 173:
                case 6:
                case 7:
                    // These are the types whose layout starts _LoadResource_Reward; waiting for it
                    // keeps the popup from opening with the old skin.
                    while (!m_bChangeSkin)
                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    break;
            }
        }
        //Close
        else
        {
            m_pPanel_Battle_Message_Image.transform.localScale = Vector3.one;
            m_pTransform_Battle_Message_UI_Base.localScale = Vector3.one;
        }

        m_pPanel_Battle_Message_Image.alpha = 1f;
        m_pPanel_Battle_Message_UI.alpha = 1f;

        float fDt = 0f;
        float fStart = Time.time;
        float fEt = .2f;

        while (fDt < fEt)
        {
            // The eased fraction runs from 0 to 1 over fEt, and closing uses 1 minus it so the
            // scale shrinks back to 0.
            float fPer =  RUtil.CircularEaseOut(fDt, fEt, 0f, 1f);

            if (!bIsOpen)
                fPer = 1f - fPer;

            m_pPanel_Battle_Message_Image.transform.localScale = Vector3.one * fPer;
            m_pTransform_Battle_Message_UI_Base.localScale = Vector3.one * fPer;
            yield return new WaitForEndOfFrame();
            fDt = Time.time - fStart;
        }

        //Open
        if(bIsOpen)
        {
            // Snaps to full scale, since the loop ends on the last frame before 0.2 seconds and
            // may not reach 1.
            m_pPanel_Battle_Message_Image.transform.localScale = Vector3.one;
            m_pTransform_Battle_Message_UI_Base.localScale = Vector3.one;

            if (m_iType == 3 || m_iType == 4)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.2f));
                // The promote animation is started without waiting, so m_bIsAnimate clears and the
                // buttons respond while it plays.
                StartCoroutine(_ShowPromote());
            }
        }
        //Close
        else
        {
            //리그에 대한 정보를 조회하다가 취소했다면?
            if (m_iType == 2)
                m_pLobbyManager.SetLobbyButtonActive(true);

            DestroyImmediate(gameObject);
        }

        m_bIsAnimate = false;
    }

    /// <summary>
    /// Each round starts a one-second SIN alpha animation on both arrows and waits until both
    /// report done, so the arrows blink in step. When m_bBlinkArrow is cleared, it stops both
    /// controllers and makes both arrows invisible.
    /// </summary>
    IEnumerator _ShowArrow()
    {
        CheckArrow();
        AnimationController[] pController = new AnimationController[2];
        for (int i = 0; i < 2; i++)
        {
            pController[i] = new AnimationController();
        }

        while(m_bBlinkArrow)
        {
            for (int i = 0; i < 2; i++)
            {
                StartCoroutine(RUtil._Animation_Alpha(pController[i], m_pSprite_Arrow[i], 1f, 0f, 1f, E_ANIMATION_STYLE.SIN));
            }
            for (int i = 0; i < 2; i++)
            {
                while (!pController[i].m_bDoneAnimation_Alpha && m_bBlinkArrow)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        for (int i = 0; i < 2; i++)
        {
            pController[i].StopAll();
            m_pSprite_Arrow[i].alpha = 0f;
        }
    }
    #endregion

    #region OnClick
    /// <summary>
    /// The claim button picks its request by type family: type / 100 of 0 claims the league reward,
    /// and 1 claims time attack reward 1 to 3 taken from the last digit. Other families only close.
    /// </summary>
    public override void OnChildClick(string ObjectName)
    {
        if(m_bIsAnimate)
            return;

        //Close
        if (ObjectName == "Sprite_Button_0")
        {
            StartCoroutine(_OpenBattleMessage(false));
        }
        //Yes
        else if(ObjectName == "Sprite_Button_1")
        {
            if(m_iType/100 == 0)
                GameManager.Instance.m_pBattleMenuManager.Recv_LeagueReward();
            else if(m_iType/100 == 1)
                GameManager.Instance.m_pBattleMenuManager.Recv_TimeAttackReward(m_iType % 10);
            StartCoroutine(_OpenBattleMessage(false));
        }
    }

    #endregion

    #region OnChildPress
    /// <summary>
    /// The slide item pages reward items and the image sprite drags the tall image; each works only
    /// when its layout enabled it. A release sets m_bPressed to false, which ends the running
    /// _CheckSlide or _CheckDrag loop.
    /// </summary>
    public override void OnChildPress(string ObjectName, bool bPressed)
    {
        //Swap
        if (m_bItemScrollAvailable)
        {
            if (ObjectName == "Sprite_Slide_Item")
            {
                if (m_bIsSlide)
                    return;

                m_bPressed = bPressed;
                if (m_bPressed)
                {
                    StartCoroutine(_CheckSlide());
                }
            }
        }

        //Drag
        if (m_bImageScrollAvailable)
        {
            if (ObjectName == "Sprite_Image")
            {
                m_bPressed = bPressed;
                if (m_bPressed)
                {
                    StartCoroutine(_CheckDrag());
                }
            }
        }
    }
    #endregion

    #region _CheckSlide
    IEnumerator _CheckSlide()
    {
        // Screen coordinates are taken at press and at release; only their horizontal difference
        // is used.
        m_vPos1 = Input.mousePosition;
        while (m_bPressed)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_vPos2 = Input.mousePosition;
        StartCoroutine(_CheckSlideItem());
    }

    /// <summary>
    /// A horizontal move larger than 20 pixels pages the items by one clip width. Pressing at x 300
    /// and releasing at 250 gives fMoveDir 50, so the item base moves left and the page goes up by
    /// one. Moves that would leave the range of pages are ignored.
    /// </summary>
    IEnumerator _CheckSlideItem()
    {
        m_bIsSlide = true;

        float fMoveDir = m_vPos1.x - m_vPos2.x;
        bool bGoNext = false;

        if(Mathf.Abs(fMoveDir) > 20f)
        {
            AnimationController pAniCon = new AnimationController();

            Vector3 vMoveVal = new Vector3(m_pPanel_Battle_Message_Image.baseClipRegion.z, 0f, 0f);
            if(fMoveDir > 0f)
            {
                vMoveVal *= -1f;
                bGoNext = true;
            }
            Vector3 vMoveFrom = m_pTransform_Reward_Item_Base.localPosition;
            Vector3 vMoveTo = vMoveFrom + vMoveVal;
            // The base must stay between x = 0, page 1, and -width × (count - 2), the last page.
            // With a count of 5 that is -3 widths, the offset of page 4.
            if (vMoveTo.x <= 0f)
            {
                if (vMoveTo.x >= m_pPanel_Battle_Message_Image.baseClipRegion.z * (m_iRewardCount - 2) * -1f)
                {
                    yield return StartCoroutine(RUtil._Animation_Position(pAniCon, m_pTransform_Reward_Item_Base, 0.2f, vMoveFrom, vMoveTo));

                    if (bGoNext)
                        m_iRewardPage++;
                    else
                        m_iRewardPage--;

                    // The title and arrows are only refreshed after a slide that actually moved.
                    SetRewardPageTitle();
                    CheckArrow();
                }
            }
        }

        m_bIsSlide = false;
    }

    /// <summary>
    /// Chooses the title format from the page's rank range: equal From and To uses string 916 with
    /// one rank, a To of 0 uses 918 with From, and any other range uses 917 with both. For example,
    /// ranks 4 to 10 give 917 formatted with 4 and 10.
    /// </summary>
    void SetRewardPageTitle()
    {
        _TLeagueReward tLeagueReward;
        if (m_iType / 100 == 0)
            tLeagueReward = GameManager.Instance.m_pBattleMenuManager.GetLeagueReward(m_iRewardPage);
        else if (m_iType / 100 == 1)
            tLeagueReward = GameManager.Instance.m_pBattleMenuManager.GetTimeAttackReward(m_iType % 10, m_iRewardPage);
        else
            tLeagueReward = new _TLeagueReward();

        string strFormat = StringManager.GetGameString(917);
        bool bSetTitle = false;

        if (tLeagueReward.m_iRankFrom == tLeagueReward.m_iRankTo)
        {
            bSetTitle = true;
            strFormat = StringManager.GetGameString(916);
        }
        else if (tLeagueReward.m_iRankTo == 0)
        {
            bSetTitle = true;
            strFormat = StringManager.GetGameString(918);
        }

        if (!bSetTitle)
            m_pLabel_Title.text = string.Format(strFormat, tLeagueReward.m_iRankFrom, tLeagueReward.m_iRankTo);
        else
            m_pLabel_Title.text = string.Format(strFormat, tLeagueReward.m_iRankFrom);
    }
    #endregion

    #region _Image Slide
    /// <summary>
    /// While pressed, it moves the image by the pointer's vertical local delta between two frames
    /// and clamps the result to the start and end range. On release, the last frame's delta becomes
    /// the inertia speed passed to CheckSliding, but only if the image moved at some point during
    /// the press.
    /// </summary>
    IEnumerator _CheckDrag()
    {
        bool bMoving = false;
        m_fSwapeRate = 0f;

        StartCoroutine(_CheckDragTime());

        while (m_bPressed)
        {
            m_vPos1 = UI_LobbyManager.GetMousePositionToLocal();
            yield return new WaitForEndOfFrame();
            m_vPos2 = UI_LobbyManager.GetMousePositionToLocal();
            float fMove = m_vPos2.y - m_vPos1.y;
            Vector3 vTemp = m_pTransform_Image_Base.localPosition;
            vTemp.y += fMove;
            if (Mathf.Abs(fMove) > 0f)
                bMoving = true;
            if (vTemp.y < m_fImage_Start_Y)
            {
                vTemp.y = m_fImage_Start_Y;
            }
            if (vTemp.y > m_fImage_End_Y)
            {
                vTemp.y = m_fImage_End_Y;
            }

            m_pTransform_Image_Base.localPosition = vTemp;
        }

        // A press held more than three 0.1-second ticks discards the carried rate.
        if (m_iSwapeTime > 3)
            m_fSwapeRate = 0f;

        float fRate = m_vPos2.y - m_vPos1.y;
        if (!(fRate > 0 && m_fSwapeRate < 0) || fRate < 0 && m_fSwapeRate > 0)
            fRate = m_fSwapeRate + fRate;

        if (bMoving)
            StartCoroutine(CheckSliding(fRate));
    }

    /// <summary>
    /// Counts how many 0.1-second ticks the current press lasts.
    /// </summary>
    IEnumerator _CheckDragTime()
    {
        m_iSwapeTime = 0;
        while (m_bPressed)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
            m_iSwapeTime++;
        }
    }

    /// <summary>
    /// Adds the speed to y every frame and divides it by 1.12 each time, stopping once the speed
    /// squared is 0.05 or less, when a bound is reached, or when a new press starts. A starting
    /// speed of 10 lasts about 34 frames and covers about 91 units.
    /// </summary>
    IEnumerator CheckSliding(float fRate)
    {
        m_fSwapeRate = fRate;

        Vector3 vTempPos = m_pTransform_Image_Base.localPosition;

        while (m_fSwapeRate * m_fSwapeRate > 0.05f)
        {
            vTempPos.y = m_fSwapeRate + vTempPos.y;

            if (vTempPos.y < m_fImage_Start_Y)
            {
                vTempPos.y = m_fImage_Start_Y;
                break;
            }
            else if (vTempPos.y > m_fImage_End_Y)
            {
                vTempPos.y = m_fImage_End_Y;
                break;
            }
            m_pTransform_Image_Base.localPosition = vTempPos;

            m_fSwapeRate = m_fSwapeRate / 1.12f;

            if (m_bPressed) break;

            yield return new WaitForEndOfFrame();
        }
    }
    #endregion

    #region CheckArrow

    /// <summary>
    /// Page 1 is checked first, so with a single page the right arrow stays visible. Pages 1 to 3
    /// show the trophy labels in place of the title, and later pages show the title built by
    /// SetRewardPageTitle.
    /// </summary>
    private void CheckArrow()
    {
        if (m_iRewardPage == 1)
        {
            m_pSprite_Arrow[0].gameObject.SetActive(false);
            m_pSprite_Arrow[1].gameObject.SetActive(true);
        }
        else if (m_iRewardPage == m_iRewardCount - 1)
        {
            m_pSprite_Arrow[0].gameObject.SetActive(true);
            m_pSprite_Arrow[1].gameObject.SetActive(false);
        }
        else
        {
            m_pSprite_Arrow[0].gameObject.SetActive(true);
            m_pSprite_Arrow[1].gameObject.SetActive(true);
        }

        if (m_iRewardPage == 1)
        {
            SetTrophy("a");
            m_pLabel_Title.gameObject.SetActive(false);
            m_pTransform_Trophy_Base.gameObject.SetActive(true);
        }
        else if (m_iRewardPage == 2)
        {
            SetTrophy("b");
            m_pLabel_Title.gameObject.SetActive(false);
            m_pTransform_Trophy_Base.gameObject.SetActive(true);
        }
        else if (m_iRewardPage == 3)
        {
            SetTrophy("c");
            m_pLabel_Title.gameObject.SetActive(false);
            m_pTransform_Trophy_Base.gameObject.SetActive(true);
        }
        else
        {
            m_pLabel_Title.gameObject.SetActive(true);
            m_pTransform_Trophy_Base.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Both trophy labels get the same text.
    /// </summary>
    private void SetTrophy(string strRank)
    {
        for (int i = 0; i < 2; i++)
            m_pLabel_Trophy[i].text = strRank;
    }

    #endregion
}

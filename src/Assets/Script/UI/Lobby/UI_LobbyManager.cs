/*
 * Runs the game lobby as a state machine over ELobbyType. Click handlers, the back button and
 * coroutines only write the pending type m_eNextLobbyType, and Update starts LobbyChange whenever
 * it differs from m_eNowLobbyType. LobbyChange closes the current screen with DestroySetting,
 * waits for the title, list and robot-info animations to settle, builds the new screen with
 * ChangeSetting, and records the screen it left for back navigation. Sub-panels and popups are
 * instantiated lazily from Resources prefabs into a few anchor transforms and cached in fields for
 * reuse. Startup runs from Awake through LoadImages, which wires the scene objects, waits for
 * resources and atlases, and picks the first screen from tutorial, result and notice state.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_LobbyManager : UISceneBase
{
    /// <summary>
    /// On-screen keyboard opened by OnChangeName and polled each frame by CheckNickname;
    /// OnContextClick deactivates it and clears the field when a list item is clicked.
    /// </summary>
    private TouchScreenKeyboard m_pKey = null;
    /// <summary>
    /// Guards the one-time screen-centre computation in Initialize. The flag belongs to the
    /// instance while m_vScreen is static, so each new lobby instance computes the centre again.
    /// </summary>
    private bool m_bInit = false;

    /// <summary>
    /// While true, OnBackButtonClick returns right after closing any open dialog, so the back key
    /// does nothing else.
    /// </summary>
    public static bool m_bIsCanNotPlay = false;
    /// <summary>
    /// Set by GemBuy while a gem purchase is outstanding, so further purchase taps return at once.
    /// EndBuyCheck clears it, and GemBuy clears it again when the item string is empty.
    /// </summary>
    private static bool m_bCheckBuy = false;
    /// <summary>
    /// Polled by _OnBuyCheckButton; EndBuyCheck sets it to true, which ends that wait and restores
    /// the lobby buttons.
    /// </summary>
    private static bool m_bCheckBuyComplete = false;

    public bool ___Scene_Change___________________________;
    /// <summary>
    /// Found in the scene by ObjectSetting rather than instantiated. It is the parent for every
    /// object made by CreateObjectInBackGround, so it must be set before those helpers run.
    /// </summary>
    private Lobby_BackGround m_pLobbyBackGround = null;
    public Lobby_Title m_pLobbyTitle;
    public Lobby_RoboInfo_v2 m_pInfoRobot = null;
    /// <summary>
    /// This field and m_pLobby_GameReady both come from the same GameReady instance and are filled
    /// together by CreateOnGameReady.
    /// </summary>
    private Lobby_Panel m_pPanelOngameReady = null;
    private Lobby_GameReady m_pLobby_GameReady = null;
    private Lobby_BattleShipInfo m_pInfoBattleShip = null;
    private MainButton m_pMainButton = null;
    private Lobby_LeagueRank m_pLobby_LeagueRank = null;
    private Lobby_TimeAttackRank m_pLobby_TimeAttackRank = null;
    /// <summary>
    /// Record type taken from context indices 712201 to 712203 (their last digit, 1 to 3).
    /// ChangeSetting passes it to the time-attack rank panel and adds it to 712200 to pick the
    /// title string.
    /// </summary>
    private int m_iTimeAttackType;
    public Lobby_MyInfo m_pLobby_MyInfo = null;
    private Lobby_VIP_Info m_pLobby_VIP_Info = null;
    private Lobby_TeamSetting m_pLobby_TeamSetting = null;
    public Lobby_Inventory_PowerUp_Log m_pLobby_PowerUp_Log = null;
    private Lobby_Gacha m_pLobby_Gacha = null;
    public Lobby_GachaMessageBox m_pLobby_GachaMessageBox = null;
    public Lobby_GachaMessageBox_v2 m_pLobby_GachaMessageBox_v2 = null;
    public Lobby_NoticeGacha m_pNoticeGacha = null;
    public Lobby_Egg_Main m_pLobby_GetItem = null;
    public Lobby_MessageBox m_pLobbyMessageBox = null;
    public Lobby_Login_Bonus m_pLobbyLoginBonus = null;
    public Lobby_Login_Bonus_NewBeginner m_pLobbyLoginBonus_Beginner = null;
    /// <summary>
    /// Anchor_Lobby transform. It is the parent for CreateObjectInLobby objects and the base of
    /// every path lookup in ObjectSetting.
    /// </summary>
    private Transform m_pBaseTrans;
    /// <summary>
    /// Panel_MessageBox under Anchor_Lobby. CreateObjectPopup and both login bonus methods parent
    /// their objects here.
    /// </summary>
    private Transform m_pPopupTrans;

    public Lobby_Use_Gem m_pLobby_Using_Gem = null;

    public Lobby_Chatting m_pLobby_Chatting = null;
        
    public int iLobbyIndex = 1;

    public static int m_iColony_ContextIndex = 0;

    /// <summary>
    /// Atlases cached by name by LoadBaseLobbyAtlas. GetAtlas returns null for any name not added
    /// yet, so a caller that runs before the load finishes gets null.
    /// </summary>
    private Dictionary<string, UIAtlas> m_mapAtlas = new Dictionary<string, UIAtlas>();

    public Lobby_Inventory_SelectOption Inven_Opt = null;
    public Lobby_Inventory m_pLobby_Inventory = null;
    public Lobby_Inventory_PowerUp m_pLobby_Inventory_PowerUp = null;
    private Lobby_Inventory_Upgrade m_pLobby_Inventroy_Upgrade = null;

    private Panel_SelectColony m_pSelectColony = null;

    private Lobby_Inventory_BaseSelectPopup m_pInventoryPopup = null;
    private Lobby_Friend_Popup m_pFriendPopup = null;
    private Send_Mail_Popup m_pMailPopup = null;
    private Battle_WaitForAccept m_pBattleWaitPopup = null;
    private Battle_Matching m_pBattleMatchingPopup = null;
    private BattleShip_Popup m_pBattleShipPopup = null;
    private Operator_Select m_pOperatorSelect = null;

    private MessageBox_Scroll m_pMessageBox_Scroll = null;

    public Lobby_Inventory_AnimationManager m_pInventroyAnimation = null;
    public Lobby_Inventory_Over m_pLobby_Inventory_Over = null;

    private Lobby_Friend_AddPopup m_pFindFriend_Add = null;

    public Lobby_Result m_pLobby_Result = null;

    private Lobby_Option m_pLobbyOption = null;
    /// <summary>
    /// Mirrors the last SetLobbyButtonActive call. When false, OnBackButtonClick handles only the
    /// operator-select case, and it goes on to normal routing only if
    /// Lobby_Inventory_PowerUp_Log.m_bCanClickBack is set.
    /// </summary>
    public static bool m_bBackButtonActive = true;

    /////////////////////

    // 친구 관련 러프
    public bool _____________MyInfo_____________________;
    public UILabel Label_Announcement;

    // 리스트 관련
    public bool _____________List_____________________;
    public Lobby_List m_pMainList = null;
    public Lobby_List_v2 m_pSubList = null;
    public Lobby_Panel m_pMainList_Panel = null;
    public Lobby_Panel m_pPanelList = null;

    // 기타
    private static Vector3 m_vScreen;
    /// <summary>
    /// LobbyChange waits on this after the teardown and before ChangeSetting, so any code that sets
    /// it to true holds the transition at that point.
    /// </summary>
    public bool m_bWaittingSceneChange = false;

    private bool m_bIsCheckNotice = false;
    private bool m_bIsCheckLogInInfo = false;

    /////////////////////

    private static ELobbyType m_eBackLobbyType = ELobbyType.eLobbyType_Size;
    private static ELobbyType m_eNowLobbyType = ELobbyType.eLobbyType_Size;
    private static ELobbyType m_eNextLobbyType = ELobbyType.eLobbyType_Size;

    private UILabel m_pLabel_Title = null;

    private GameObject m_pTutorialBase;
    private Transform m_pTutorial_Anchor;

    /// <summary>
    /// The colony list that the colony button opens. ChangeColonyList keeps it equal to the list it
    /// moves to, and ObjectSetting passes it to the background on startup.
    /// </summary>
    public static ELobbyType m_eSelectedColonyList = ELobbyType.eLobbyType_Colony_Normal;

    public Lobby_User_Password m_pLobby_User_Password = null;
    /// <summary>
    /// Last index passed to OnContextClick, kept in a static field. SetTitle, OnHelp and
    /// CreateSendMailPopup decode it again later.
    /// </summary>
    public static int m_iContextIndex = 0;
    private Lobby_Static_Coupon m_pLobby_Static_Coupon = null;
    private Lobby_Recommendation m_pLobby_Recommendation = null;
    private Lobby_Image_Notice pLobby_Image_Notice = null;

    public bool bRefreshEne = false;
    public bool bUseEne = false;
    public bool bLevelUp = false;

    /// <summary>
    /// Gate for LobbyChange. It is false while a transition runs, so the coroutines that Update
    /// starts on the following frames return at once.
    /// </summary>
    private bool m_bCanChangeScene = true;
    /// <summary>
    /// Indexed by (int)Lobby_Gacha.getShowGetItem() in ShowRoboInfo, so that value must stay within
    /// 0 to 10.
    /// </summary>
    public static bool[] m_bisShowEnded = new bool[11];

    private RollingScript m_pPanelRolling = null;

    /// <summary>
    /// Static flag that the level-up back path in OnBackButtonClick sets to false after rebuilding
    /// the power-up screen.
    /// </summary>
    public static bool m_bInventoryAnimation = false;

    public static ELobbyType GetBackLobbyType()
    {
        return m_eBackLobbyType;
    }

    public static ELobbyType GetNowLobbyType()
    {
        return m_eNowLobbyType;
    }

    /// <summary>
    /// Writing Now or Next alone makes Update start a transition on the next frame whenever the two
    /// differ. _OnBuyCheckButton sets both on purpose to force the gem market to load again.
    /// </summary>
    public static void SetNowLobbyType(ELobbyType eLobby)
    {
        m_eNowLobbyType = eLobby;
    }

    public static ELobbyType GetNextLobbyType()
    {
        return m_eNextLobbyType;
    }

    public static void SetNextLobbyType(ELobbyType eLobby)
    {
        m_eNextLobbyType = eLobby;
    }

    /// <summary>
    /// Lazy accessor. The TeamSetting prefab is instantiated under the background and initialised
    /// on first use only.
    /// </summary>
    public Lobby_TeamSetting GetTeamSetting()
    {
        if (m_pLobby_TeamSetting == null)
        {
            CreateTeamSetting();
        }

        return m_pLobby_TeamSetting;
    }

    /// <summary>
    /// Reports false when the get-item panel was never found, so callers need no null check of
    /// their own.
    /// </summary>
    public bool IsGetItemActive()
    {
        if (m_pLobby_GetItem != null)
            return m_pLobby_GetItem.gameObject.activeSelf;
        else
            return false;
    }

    public int GetContextIndex()
    {
        return m_iContextIndex;
    }

    public void SetTitleText(string strTitle)
    {
        if(m_pLabel_Title != null)
        {
            m_pLabel_Title.text = strTitle;
        }
    }

    /// <summary>
    /// Steps the pending colony list one place around a ring whose members depend on progress. The
    /// forward order is Normal, Special, Elite, Normal3, Normal2 and back to Normal. Elite, Normal3
    /// and Normal2 are skipped unless the matching colony is complete and the matching DevelopInfo
    /// switch is open. The backward branch walks the same ring in reverse. Example: with only the
    /// hero list unlocked, going forward from Special skips Elite and Normal3 and lands on Normal2.
    /// Any other pending type matches no case and is left unchanged.
    /// </summary>
    public static void ChangeColonyList(bool bIsPositive)
    {
        if (bIsPositive)
        {
            switch (m_eNextLobbyType)
            {
                case ELobbyType.eLobbyType_Colony_Normal:
                    m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Special;
                    m_eSelectedColonyList = m_eNextLobbyType;
                    break;
                case ELobbyType.eLobbyType_Colony_Special:
                    // The candidates are tested in ring order, so the first unlocked list after
                    // Special wins and Normal is the fallback.
                    if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowOperation) && DevelopInfo.IsTechnicalColonyOpen())
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Elite;
					} 
					else if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowLegend) && DevelopInfo.IsLegendColonyOpen())
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal3;
					}
					else if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowHero) && DevelopInfo.IsHeroColonyOpen())
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal2;
					}
					else
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal;
					}
                    // Keeping the selected list in step means the colony button and the back
                    // button later return to this list.
                    m_eSelectedColonyList = m_eNextLobbyType;
                    break;
                case ELobbyType.eLobbyType_Colony_Elite:
					if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowLegend) && DevelopInfo.IsLegendColonyOpen())
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal3;
					}
					else if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowHero) && DevelopInfo.IsHeroColonyOpen())
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal2;
					}
					else
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal;
					}
					m_eSelectedColonyList = m_eNextLobbyType;
                    break;
                case ELobbyType.eLobbyType_Colony_Normal3:
					if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowHero) && DevelopInfo.IsHeroColonyOpen())
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal2;
					}
					else
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal;
					}
					m_eSelectedColonyList = m_eNextLobbyType;
					break;
				case ELobbyType.eLobbyType_Colony_Normal2:
					m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal;
					m_eSelectedColonyList = m_eNextLobbyType;
					break;
            }
        }
        else
        {
            // Reverse direction: from Normal the tests run Normal2, Normal3 and Elite, with
            // Special as the fallback, which mirrors the forward ring.
            switch (m_eNextLobbyType)
            {
                case ELobbyType.eLobbyType_Colony_Normal:
					if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowHero) && DevelopInfo.IsHeroColonyOpen())
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal2;
					}
					else if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowLegend) && DevelopInfo.IsLegendColonyOpen())
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal3;
					}
					else if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowOperation) && DevelopInfo.IsTechnicalColonyOpen())
					{
					   	m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Elite;
					}
					else
					{
					   	m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Special;
					}
					m_eSelectedColonyList = m_eNextLobbyType;
					break;
                case ELobbyType.eLobbyType_Colony_Elite:
				   	m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Special;
					m_eSelectedColonyList = m_eNextLobbyType;
					break;
                case ELobbyType.eLobbyType_Colony_Special:
                    m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal;
                    m_eSelectedColonyList = m_eNextLobbyType;
                    break;
             	case ELobbyType.eLobbyType_Colony_Normal2:
					if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowLegend) && DevelopInfo.IsLegendColonyOpen())
					{
						m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal3;
					}
					else if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowOperation) && DevelopInfo.IsTechnicalColonyOpen())
					{
					   	m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Elite;
					}
					else
					{
					   	m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Special;
					}
					m_eSelectedColonyList = m_eNextLobbyType;
					break;
				case ELobbyType.eLobbyType_Colony_Normal3:
					if (InfoMyChar.IsCompleteColony(InfoMyChar.Info_ColonyNumberForShowOperation) && DevelopInfo.IsTechnicalColonyOpen())
					{
					   	m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Elite;
					}
					else
					{
					   	m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Special;
					}
					m_eSelectedColonyList = m_eNextLobbyType;
					break;
            }
        }
    }

    /// <summary>
    /// Caches the screen centre once, then resizes sprites and applies the localized font to the
    /// current lobby hierarchy. LoadImages calls it before ObjectSetting, so objects instantiated
    /// later by the lazy Create methods are not covered by this pass.
    /// </summary>
    private void Initialize()
    {
        if (!m_bInit)
        {
            // Example: on a 1280 by 720 screen the centre is (640, 360); GetMousePositionToLocal
            // subtracts this value from the mouse position.
            m_vScreen.x = Screen.width / 2.0f;
            m_vScreen.y = Screen.height / 2.0f;
            m_vScreen.z = 0.0f;

            m_bInit = true;
        }

        // These two steps run on every call, unlike the centre computation above.
        Info.ResizingSprite(this.gameObject);
        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);
    }

    void OnDestroy()
    {

    }

    public Transform GetLobbyBase()
    {
        return m_pBaseTrans;
    }

    public UIAtlas GetAtlas(string strAtlasName)
    {
        if (m_mapAtlas.ContainsKey(strAtlasName))
        {
            return m_mapAtlas[strAtlasName];
        }
        return null;
    }

    /// <summary>
    /// Polls the asset-bundle manager every 0.01 s for each atlas in turn and stores each one under
    /// its atlas name. GetAtlas returns false until that atlas is available, so each loop moves on
    /// only once its atlas is present. Dictionary.Add throws on a repeated key, so this coroutine
    /// must run only once per manager instance. LoadImages yields on it, so no later startup step
    /// runs before every atlas is cached.
    /// </summary>
    IEnumerator LoadBaseLobbyAtlas()
    {
        GameManager.Instance.m_pSoundManager.PurgePreLoadIngameSound();

        UIAtlas pAtlas = null;

        // Lobby_MyInfo_02 : lobby_image
        while (true)
        {
            bool bIsLoad = GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_MyInfo_02", out pAtlas);
            if (bIsLoad)
            {
                break;
            }
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_mapAtlas.Add("Lobby_MyInfo_02", pAtlas);

        // Lobby_04 : lobby_image
        while (true)
        {
            bool bIsLoad = GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_04", out pAtlas);
            if (bIsLoad)
            {
                break;
            }
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_mapAtlas.Add("Lobby_04", pAtlas);
        
        // Lobby_04_2 : lobby_image
        while (true)
        {
            bool bIsLoad = GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_04_2", out pAtlas);
            if (bIsLoad)
            {
                break;
            }
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_mapAtlas.Add("Lobby_04_2", pAtlas);

        // RoboBox01 : public_roboticon
        while (true)
        {
            bool bIsLoad = GameManager.Instance.m_pABManager.GetAtlas("public_roboticon", "RoboBox01", out pAtlas);
            if (bIsLoad)
            {
                break;
            }
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_mapAtlas.Add("RoboBox01", pAtlas);

        // Lobby_01 : Lobby_image
        while (true)
        {
            bool bIsLoad = GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_01", out pAtlas);
            if (bIsLoad)
            {
                break;
            }
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_mapAtlas.Add("Lobby_01", pAtlas);
        
        // Lobby_BattleShipInfo : Lobby_battleShip
        while (true)
        {
            bool bIsLoad = GameManager.Instance.m_pABManager.GetAtlas("lobby_battleship", "Lobby_BattleShipInfo", out pAtlas);
            if (bIsLoad)
            {
                break;
            }
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_mapAtlas.Add("Lobby_BattleShipInfo", pAtlas);

        // BattleShip_Icon : Lobby_battleShip
        while (true)
        {
            bool bIsLoad = GameManager.Instance.m_pABManager.GetAtlas("lobby_battleship", "BattleShip_Icon", out pAtlas);
            if (bIsLoad)
            {
                break;
            }
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_mapAtlas.Add("BattleShip_Icon", pAtlas);

        // For every available gacha event of type 3, the event sub-type is stored globally and its
        // title atlas is loaded; sub-type 4, for example, loads event_title_4. The sub-types of
        // such events must differ, because Add throws on a repeated key.
        foreach (_TGachaEvent pEvent in Info.GetEventManager().m_listGachaEventList)
        {
            if (pEvent.m_iGachaType == 3 && pEvent.IsAvailable())
            {
                // When several events match, the last one wins. ChangeSetting later multiplies
                // this value by 100 and adds 3000000 to pick the special gacha title string.
                InfoMyChar.Info_SpecialGachaEvent = pEvent.m_iEventSubType;

                // event_title_x : event_title
                while (true)
                {
                    bool bIsLoad = GameManager.Instance.m_pABManager.GetAtlas("event_title", string.Format("event_title_{0}", InfoMyChar.Info_SpecialGachaEvent), out pAtlas);
                    if (bIsLoad)
                    {
                        break;
                    }
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
                m_mapAtlas.Add(string.Format("event_title_{0}", InfoMyChar.Info_SpecialGachaEvent), pAtlas);
            }
        }
    }

    /// <summary>
    /// Loads Prefeb/Lobby/&lt;name&gt; from Resources and instantiates it under the background
    /// object. Assigning transform.parent keeps the world placement, so scale and local position
    /// are reset afterwards to put the copy at the parent's origin at unit scale. When the prefab
    /// is missing, it returns false and gmObject is null.
    /// </summary>
    bool CreateObjectInBackGround(string strPrefebName, out GameObject gmObject)
    {
        GameObject Prefab = Resources.Load("Prefeb/Lobby/" + strPrefebName) as GameObject;
        gmObject = null;
        if (Prefab == null)
        {
            return false;
        }

        gmObject = Instantiate(Prefab) as GameObject;

        gmObject.transform.parent = m_pLobbyBackGround.transform;
        gmObject.transform.localScale = Vector3.one;
        gmObject.transform.localPosition = Vector3.zero;

        return true;
    }

    /// <summary>
    /// Same pattern as CreateObjectInBackGround, but the parent is the given transform;
    /// ObjectSetting uses it for panels that must sit under a particular sub-panel.
    /// </summary>
    bool CreateObjectInTarget(string strPrefebName, Transform pTarget, out GameObject gmObject)
    {
        GameObject Prefab = Resources.Load("Prefeb/Lobby/" + strPrefebName) as GameObject;
        gmObject = null;
        if (Prefab == null)
        {
            return false;
        }

        gmObject = Instantiate(Prefab) as GameObject;

        gmObject.transform.parent = pTarget;
        gmObject.transform.localScale = Vector3.one;
        gmObject.transform.localPosition = Vector3.zero;

        return true;
    }

    /// <summary>
    /// Same pattern with Anchor_Lobby as the parent; used for full-screen layers such as robot
    /// info, game ready, the rank panels and the inventory layers.
    /// </summary>
    bool CreateObjectInLobby(string strPrefebName, out GameObject gmObject)
    {
        GameObject Prefab = Resources.Load("Prefeb/Lobby/" + strPrefebName) as GameObject;
        gmObject = null;
        if (Prefab == null)
        {
            return false;
        }

        gmObject = Instantiate(Prefab) as GameObject;

        gmObject.transform.parent = m_pBaseTrans;
        gmObject.transform.localScale = Vector3.one;
        gmObject.transform.localPosition = Vector3.zero;

        return true;
    }

    /// <summary>
    /// Same pattern with Panel_MessageBox as the parent; used for popups, coupons and the shared
    /// lobby message box.
    /// </summary>
    bool CreateObjectPopup(string strPrefebName, out GameObject gmObject)
    {
        GameObject Prefab = Resources.Load("Prefeb/Lobby/" + strPrefebName) as GameObject;
        gmObject = null;
        if (Prefab == null)
        {
            return false;
        }

        gmObject = Instantiate(Prefab) as GameObject;

        gmObject.transform.parent = m_pPopupTrans;
        gmObject.transform.localScale = Vector3.one;
        gmObject.transform.localPosition = Vector3.zero;

        return true;
    }

    /// <summary>
    /// Resolves the fixed scene objects by path and instantiates the panels that every screen
    /// needs: profile and VIP bars, title, level-up log, the second list and the message box. Each
    /// missing-path check shows a message box and returns, which leaves every later field unset, so
    /// the order of the steps decides which references exist after a partial failure. It must run
    /// after Initialize and before LoadImages polls m_pLobby_MyInfo, m_pMainButton and
    /// m_pLobbyBackGround.
    /// </summary>
    void ObjectSetting()
    {
        m_pBaseTrans = transform.Find("Main/Camera/Anchor_Lobby");
        m_pPopupTrans = m_pBaseTrans.Find("Panel_MessageBox");

		m_pMainButton = m_pBaseTrans.Find("Panel_MainButton/MainButton/MainButton").GetComponent<MainButton>();
		m_pMainButton.SpriteRefresh();

        GameObject gmObject;
        Transform trans = m_pBaseTrans.Find("PanelMainBackGround");

        if(trans == null)
        {
            Info.MessageBox("UI_LobbyManager", "PanelMainBackGround is null");
            return;
        }
        m_pLobbyBackGround = trans.GetComponent<Lobby_BackGround>();
        // The background starts on the remembered colony list, so returning to the lobby shows the
        // list last chosen.
        m_pLobbyBackGround.SetLobbyBackGround(m_eSelectedColonyList);
        

        trans = m_pBaseTrans.Find("Panel_AlwaysTop");
        if (trans == null)
        {
            Info.MessageBox("UI_LobbyManager", "Panel_AlwaysTop is null");
            return;
        }
        CreateObjectInTarget("MyInfo", trans, out gmObject);

        // The helper placed it at the origin, so it is moved to y 450 and z -32 under
        // Panel_AlwaysTop here.
        gmObject.transform.localPosition = new Vector3(0, 450, -32);
        m_pLobby_MyInfo = gmObject.GetComponentInChildren<Lobby_MyInfo>();

        CreateObjectInTarget("VIP_Info", trans, out gmObject);
        gmObject.transform.localPosition = new Vector3(0, 0, 0);
        m_pLobby_VIP_Info = gmObject.GetComponentInChildren<Lobby_VIP_Info>();

        trans = m_pBaseTrans.Find("PanelMainBackGround");
        if (trans == null)
        {
            Info.MessageBox("UI_LobbyManager", "PanelMainBackGround is null");
            return;
        }
        CreateObjectInTarget("Title", trans, out gmObject);
        m_pLobbyTitle = gmObject.GetComponentInChildren<Lobby_Title>();
        // The title label is kept separately so SetTitleText can replace its text without going
        // through Lobby_Title.
        m_pLabel_Title = gmObject.transform.Find("Title/_TitleLeft/_TitleText").GetComponent<UILabel>();

        // Created under Anchor_Lobby and then moved under PanelMainBackGround. Position and scale
        // are reset again because reparenting keeps the world placement. The level-up back path in
        // OnBackButtonClick rebuilds this object with the same steps.
        CreateObjectInLobby("LevelUp_Log", out gmObject);
        gmObject.transform.parent = m_pBaseTrans.Find("PanelMainBackGround");
        gmObject.transform.localPosition = Vector3.zero;
        gmObject.transform.localScale = Vector3.one;
        m_pLobby_PowerUp_Log = gmObject.GetComponent<Lobby_Inventory_PowerUp_Log>();

        // GameObject.Find searches the loaded scenes by name and returns only active objects,
        // rather than searching under this hierarchy.
        gmObject = GameObject.Find("Panel_RollingText");
        if (gmObject == null)
        {
            Info.MessageBox("UI_LobbyManager", "m_pPanelRolling is null");
            return;
        }
        m_pPanelRolling = gmObject.GetComponent<RollingScript>();

        // The inventory panel starts hidden. Its Lobby_Inventory component is still found below,
        // because Transform.Find also returns inactive children.
        m_pBaseTrans.Find("Panel_Inventory").gameObject.SetActive(false);
        trans = m_pBaseTrans.Find("Panel_Inventory/Inventory_Center/Inventory_Base");
        if (trans == null)
        {
            Info.MessageBox("UI_LobbyManager", "Inventory_Base is null");
            return;
        }
        m_pLobby_Inventory = trans.GetComponent<Lobby_Inventory>();

        trans = m_pBaseTrans.Find("Panel_MessageBox/InvenOverBase");
        if (trans == null)
        {
            Info.MessageBox("UI_LobbyManager", "InvenOverBase is null");
            return;
        }
        m_pLobby_Inventory_Over = trans.GetComponent<Lobby_Inventory_Over>();

        trans = m_pBaseTrans.Find("Panel_MessageBox/Gacha_MessageBox");
        if (trans == null)
        {
            Info.MessageBox("UI_LobbyManager", "InvenOverBase is null");
            return;
        }
        m_pLobby_GachaMessageBox = trans.GetComponent<Lobby_GachaMessageBox>();

        trans = m_pBaseTrans.Find("Panel_MessageBox/Gacha_MessageBox_v2");
        if (trans == null)
        {
            Info.MessageBox("UI_LobbyManager", "InvenOverBase is null");
            return;
        }
        m_pLobby_GachaMessageBox_v2 = trans.GetComponent<Lobby_GachaMessageBox_v2>();

        trans = m_pBaseTrans.Find("Panel_MessageBox/Gacha_MessageBox_v2/NoticeGacha");
        if (trans == null)
        {
            Info.MessageBox("UI_LobbyManager", "InvenOverBase is null");
            return;
        }
        m_pNoticeGacha = trans.GetComponent<Lobby_NoticeGacha>();

        trans = m_pBaseTrans.Find("Panel_Animation");
        m_pInventroyAnimation = trans.GetComponent<Lobby_Inventory_AnimationManager>();

        trans = m_pBaseTrans.Find("Panel_GetItem");
        m_pLobby_GetItem = trans.GetComponent<Lobby_Egg_Main>();
        gmObject = m_pBaseTrans.Find("Panel_MessageBox/Use_Gem").gameObject;
        m_pLobby_Using_Gem = gmObject.GetComponent<Lobby_Use_Gem>();
        m_pMainList = m_pBaseTrans.Find("Panel_List").GetComponent<Lobby_List>();

        // Created here only if nothing made it earlier. It is hidden at the end of this method and
        // stays out of sight until a CreateMessageBox call shows it.
        if (m_pLobbyMessageBox == null)
        {
            CreateLobbyMessageBox();
        }

        CreateObjectInTarget("Lobby_List_v2", m_pBaseTrans, out gmObject);
        gmObject.transform.localPosition = new Vector3(0, 0, 0);
        m_pSubList = gmObject.GetComponentInChildren<Lobby_List_v2>();
        m_pSubList.Initialize();
       
        
        m_pLobbyMessageBox.gameObject.SetActive(false);
    }

    /// <summary>
    /// Lazily instantiates the robot info layer under Anchor_Lobby at z -300; later calls return at
    /// once and keep the same instance.
    /// </summary>
    private void CreateRoboInfo()
    {
        if (m_pInfoRobot != null)
            return;

        GameObject gmObject;
        CreateObjectInLobby("Prefab_RoboInfo", out gmObject);
        gmObject.transform.localPosition = new Vector3(0, 0, -300);

        m_pInfoRobot = gmObject.GetComponent<Lobby_RoboInfo_v2>();
    }

    private void CreateBattleShipInfo()
    {
        if(m_pInfoBattleShip != null)
            return;

        GameObject gmObject;
        CreateObjectInLobby("BattleShipInfo", out gmObject);
        gmObject.transform.localPosition = new Vector3(0, 0, -8);
        m_pInfoBattleShip = gmObject.GetComponent<Lobby_BattleShipInfo>();
    }

    /// <summary>
    /// Lazily instantiates the gacha controller from Prefeb/Lobby/Gacha/Gacha under Panel_Animation
    /// and caches it. Every gacha branch of ChangeSetting, and RareGachaShow, passes the result to
    /// a gacha message box.
    /// </summary>
    public Lobby_Gacha GetGachaMain()
    {
        if (m_pLobby_Gacha == null)
        {
            GameObject Prefab = Resources.Load("Prefeb/Lobby/Gacha/Gacha") as GameObject;
            GameObject gmObject = Instantiate(Prefab) as GameObject;

            gmObject.transform.parent = m_pBaseTrans.Find("Panel_Animation");
            gmObject.transform.localScale = Vector3.one;
            gmObject.transform.localPosition = Vector3.zero;
            
            m_pLobby_Gacha = gmObject.GetComponent<Lobby_Gacha>();
        }

        return m_pLobby_Gacha;
    }

    /// <summary>
    /// Only forgets the cached reference; the next GetGachaMain call instantiates a new copy.
    /// </summary>
    public void DestroyGacha()
    {
        m_pLobby_Gacha = null;
    }

    public Lobby_GameReady GetGameReady()
    {
        if (m_pLobby_GameReady == null)
        {
            CreateOnGameReady();
        }

        return m_pLobby_GameReady;
    }

    public Lobby_LeagueRank GetLeagueRank()
    {
        if (m_pLobby_LeagueRank == null)
        {
            CreateLeagueRank();
        }

        return m_pLobby_LeagueRank;
    }

    public Lobby_TimeAttackRank GetTimeAttackRank()
    {
        if (m_pLobby_TimeAttackRank == null)
        {
            CreateTimeAttackRank();
        }
        
        return m_pLobby_TimeAttackRank;
    }

    /// <summary>
    /// Both GameReady references come from one instance. The guard tests the panel reference, and
    /// GetGameReady calls this when the Lobby_GameReady field is still null.
    /// </summary>
    private void CreateOnGameReady()
    {
        if (m_pPanelOngameReady != null)
            return;

        GameObject gmObject;
        CreateObjectInLobby("GameReady", out gmObject);
        gmObject.transform.localPosition = new Vector3(0, 0, -2);

        m_pPanelOngameReady = gmObject.GetComponent<Lobby_Panel>();
        m_pLobby_GameReady = gmObject.GetComponent<Lobby_GameReady>();
    }

    /// <summary>
    /// Lazily creates the league rank panel. DestroySetting clears this reference after closing the
    /// panel, so each visit to the rank screen instantiates a new one.
    /// </summary>
    private void CreateLeagueRank()
    {
        if (m_pLobby_LeagueRank != null)
            return;

        GameObject gmObject;
        CreateObjectInLobby("LeagueRank", out gmObject);
        gmObject.transform.localPosition = new Vector3(0, 0, -2);

        m_pLobby_LeagueRank = gmObject.GetComponent<Lobby_LeagueRank>();
    }

    /// <summary>
    /// Same as CreateLeagueRank for the time-attack rank panel. DestroySetting also clears this
    /// reference when leaving eLobbyType_TimeAttackRank_Child.
    /// </summary>
    private void CreateTimeAttackRank()
    {
        if (m_pLobby_TimeAttackRank != null)
            return;

        GameObject gmObject;
        CreateObjectInLobby("TimeAttackRank", out gmObject);
        gmObject.transform.localPosition = new Vector3(0, 0, -2);

        m_pLobby_TimeAttackRank = gmObject.GetComponent<Lobby_TimeAttackRank>();
    }

    /// <summary>
    /// Coupon box in Panel_MessageBox, created once; ChangeSetting opens it and DestroySetting
    /// closes it without destroying it.
    /// </summary>
    private void CreateStaticCoupon()
    {
        if (m_pLobby_Static_Coupon == null)
        {
            GameObject gmObject;
            CreateObjectPopup("Static_Coupon", out gmObject);

            m_pLobby_Static_Coupon = gmObject.GetComponent<Lobby_Static_Coupon>();
        }
    }

    private void CreateRecommendation()
    {
        if (m_pLobby_Recommendation == null)
        {
            GameObject gmObject;
            CreateObjectPopup("Lobby_Recommendation", out gmObject);

            m_pLobby_Recommendation = gmObject.GetComponent<Lobby_Recommendation>();
        }
    }

    /// <summary>
    /// Public entry point. It makes sure the shared message box exists, then forwards the texts and
    /// the style and type codes unchanged.
    /// </summary>
    public void CreateMessageBox(string strTitle, string strText, int iStyle = 1, int iType = 1)
    {
        CreateLobbyMessageBox();
        m_pLobbyMessageBox.CreateMessageBox(strTitle, strText, iStyle, iType);
    }

    private void CreateLobbyMessageBox()
    {
        if (m_pLobbyMessageBox != null)
            return;

        GameObject gmObject;
        CreateObjectPopup("MessageBox", out gmObject);

        m_pLobbyMessageBox = gmObject.GetComponent<Lobby_MessageBox>();
    }

    /// <summary>
    /// Reuses the cached selection popup by showing it and refreshing its data; the first call
    /// instantiates it in Panel_MessageBox. DestroyInventorySelectPopup only hides it, so the
    /// instance lives as long as the lobby.
    /// </summary>
    public void CreateRobotSelectPopup()
    {
        if (m_pInventoryPopup != null)
        {
            m_pInventoryPopup.Show(true);
            m_pInventoryPopup.RefreshInfo();
            return;
        }

        GameObject gmObject;
        CreateObjectPopup("Inventory_Popup", out gmObject);

        m_pInventoryPopup = gmObject.GetComponent<Lobby_Inventory_BaseSelectPopup>();
        m_pInventoryPopup.RefreshInfo();
    }

    /// <summary>
    /// Shows and refreshes the friend popup for the index that OnContextClick already stored in
    /// Lobby_Friend_Popup.m_iSelectIndex. DestroyFriendPopup destroys the object, so a new one is
    /// instantiated after that.
    /// </summary>
    public void CreateFriendPopup()
    {
        if (m_pFriendPopup != null)
        {
            m_pFriendPopup.gameObject.SetActive(true);
            m_pFriendPopup.RefreshInfo();
            return;
        }

        GameObject gmObject;
        CreateObjectPopup("Friend_Popup", out gmObject);

        m_pFriendPopup = gmObject.GetComponent<Lobby_Friend_Popup>();
        m_pFriendPopup.gameObject.SetActive(true);
        m_pFriendPopup.RefreshInfo();
    }

    /// <summary>
    /// Same reuse pattern for the battleship popup. OnContextClick stores
    /// BattleShip_Popup.m_iSelectIndex before calling it, and DestroyBattleShipPopup only
    /// deactivates it.
    /// </summary>
    public void CreateBattleShipPopup()
    {
        if (m_pBattleShipPopup != null)
        {
            m_pBattleShipPopup.gameObject.SetActive(true);
            m_pBattleShipPopup.RefreshInfo();
            return;
        }

        GameObject gmObject;
        CreateObjectPopup("BattleShip_Popup", out gmObject);

        m_pBattleShipPopup = gmObject.GetComponent<BattleShip_Popup>();
        m_pBattleShipPopup.gameObject.SetActive(true);
        m_pBattleShipPopup.RefreshInfo();
    }

    /// <summary>
    /// Built under Anchor_Lobby rather than the popup panel; later calls only reactivate the cached
    /// instance.
    /// </summary>
    public void CreateUserPassword()
    {
        if (m_pLobby_User_Password != null)
        {
            m_pLobby_User_Password.gameObject.SetActive(true);
            return;
        }
	    
        GameObject gmObject;
        CreateObjectInLobby("User_Password", out gmObject);
        m_pLobby_User_Password = gmObject.GetComponent<Lobby_User_Password>();
        m_pLobby_User_Password.gameObject.SetActive(true);
    }

    /// <summary>
    /// Parented under the background. When leaving eLobbyType_AddFriend_Find, DestroySetting hides
    /// it and clears the reference, so each visit instantiates a new copy.
    /// </summary>
    public void CreateFindFriend_Add()
    {
        if (m_pFindFriend_Add != null)
        {
            m_pFindFriend_Add.gameObject.SetActive(true);
            return;
        }

        GameObject gmObject;
        CreateObjectInBackGround("AddFriend_Popup", out gmObject);

        m_pFindFriend_Add = gmObject.GetComponent<Lobby_Friend_AddPopup>();
        m_pFindFriend_Add.gameObject.SetActive(true);
    }

    /// <summary>
    /// Looks up the friend by the last three digits of the stored context index; for context 514007
    /// that is friend 7. The popup is created once and told the recipient's name and index before
    /// it opens.
    /// </summary>
    public void CreateSendMailPopup()
    {
        _TFriendList tFriend = new _TFriendList();
        InfoMyChar.GetFriendData(m_iContextIndex % 1000, out tFriend);
   
        if (m_pMailPopup == null)
        {
            GameObject gmObject;
            CreateObjectPopup("Send_Mail_Popup", out gmObject);

            m_pMailPopup = gmObject.GetComponent<Send_Mail_Popup>();
        }

        m_pMailPopup.SetSendTo(this, tFriend.m_strFriendName, tFriend.m_lFriendIndex);
        m_pMailPopup.OpenScene();
    }

    /// <summary>
    /// Shows the wait-for-accept popup and sets its mode on every call, creating it on first use.
    /// </summary>
    public void CreateBattleWaitPopup(int iMode = 0)
    {
        if (m_pBattleWaitPopup != null)
        {
            m_pBattleWaitPopup.gameObject.SetActive(true);
            m_pBattleWaitPopup.SetMode(iMode);
            return;
        }
        
        GameObject gmObject;
        CreateObjectPopup("Battle_WaitForAccept", out gmObject);

        m_pBattleWaitPopup = gmObject.GetComponent<Battle_WaitForAccept>();
        m_pBattleWaitPopup.gameObject.SetActive(true);
        m_pBattleWaitPopup.SetMode(iMode);
    }

    /// <summary>
    /// Same lazy pattern for the matching popup. It calls Refresh on each show, and iMode is not
    /// used.
    /// </summary>
    public void CreateBattleMatchingPopup(int iMode = 0)
    {
        if (m_pBattleMatchingPopup != null)
        {
            m_pBattleMatchingPopup.gameObject.SetActive(true);
            m_pBattleMatchingPopup.Refresh();
            return;
        }
        
        GameObject gmObject;
        CreateObjectPopup("Battle_Matching", out gmObject);

        m_pBattleMatchingPopup = gmObject.GetComponent<Battle_Matching>();
        m_pBattleMatchingPopup.gameObject.SetActive(true);
        m_pBattleMatchingPopup.Refresh();
    }

    private void CreateSelectColony()
    {
        if (m_pSelectColony != null)
            return;

        GameObject gmObject;
        CreateObjectInLobby("SelectColony", out gmObject);

        m_pSelectColony = gmObject.GetComponent<Panel_SelectColony>();
    }

    private void CreateOperatorSelect()
    {
        if (m_pOperatorSelect != null)
            return;

        GameObject gmObject;
        CreateObjectInLobby("Operator", out gmObject);

        m_pOperatorSelect = gmObject.GetComponent<Operator_Select>();
    }

    /// <summary>
    /// Team setting is built under the background and initialised once. GetTeamSetting,
    /// OnBackButtonClick, ChangeSetting, DestroySetting and OnContextClick all create it on demand
    /// through this method.
    /// </summary>
    private void CreateTeamSetting()
    {
        if (m_pLobby_TeamSetting != null)
            return;

        GameObject gmObject;
        CreateObjectInBackGround("TeamSetting", out gmObject);

        m_pLobby_TeamSetting = gmObject.GetComponent<Lobby_TeamSetting>();
        m_pLobby_TeamSetting.Initialize();
    }

    /// <summary>
    /// The scroll message box comes from Prefeb/Public rather than Prefeb/Lobby, and a missing
    /// prefab leaves the field null. _WaitCloseFirstPayMessage destroys it, so each first-pay
    /// message gets a new instance.
    /// </summary>
    private void CreateMessageBox_Scroll()
    {
        if (m_pMessageBox_Scroll != null)
            return;

        GameObject Prefab = Resources.Load("Prefeb/Public/Prefab_MessageBox_Scroll") as GameObject;
        if (Prefab == null)
        {
            return;
        }

        GameObject gmObject = Instantiate(Prefab) as GameObject;

        gmObject.transform.parent = m_pBaseTrans;
        gmObject.transform.localScale = Vector3.one;
        gmObject.transform.localPosition = Vector3.zero;

        m_pMessageBox_Scroll = gmObject.GetComponent<MessageBox_Scroll>();
    }

    /// <summary>
    /// Shows the power-up layer and creates it under Anchor_Lobby on first use; ShowPowerUp and
    /// ShowPowerUpAnimationNext both come through here.
    /// </summary>
    public void CreatePowerUpLayer()
    {
        if(m_pLobby_Inventory_PowerUp != null)
        {
            m_pLobby_Inventory_PowerUp.Show();
            return;
        }

        GameObject gmObject;
        CreateObjectInLobby("Inventory_LevelUp",out gmObject);

        m_pLobby_Inventory_PowerUp = gmObject.GetComponent<Lobby_Inventory_PowerUp>();
        m_pLobby_Inventory_PowerUp.Show();
    }

    private void CreateUpgradeLayer()
    {
        if (m_pLobby_Inventroy_Upgrade != null)
        {
            m_pLobby_Inventroy_Upgrade.Show();
            return;
        }

        GameObject gmObject;
        CreateObjectInLobby("Inventory_Upgrade", out gmObject);
        m_pLobby_Inventroy_Upgrade = gmObject.GetComponent<Lobby_Inventory_Upgrade>();
        m_pLobby_Inventroy_Upgrade.Show();
    }

    /// <summary>
    /// Result layer at z -100. SetLobbyButtonActive refuses to enable the buttons while this layer
    /// reports active.
    /// </summary>
    private void CreateResultLayer()
    {
        if (m_pLobby_Result != null)
        {
            m_pLobby_Result.Show();
            return;
        }

        GameObject gmObject;
        CreateObjectInLobby("GameResult", out gmObject);
        gmObject.transform.localPosition = new Vector3(0, 0, -100);
        m_pLobby_Result = gmObject.GetComponent<Lobby_Result>();
        m_pLobby_Result.Show();
    }

    /// <summary>
    /// Opens the image notice and creates it the first time. LoadImages and OpenGallavelNotice call
    /// this only when RUtil.IsShowImageNotice() allows it.
    /// </summary>
    public void CreateImageNotice()
    {
        if (pLobby_Image_Notice != null)
        {
            pLobby_Image_Notice.OpenScene();
            return;
        }

        GameObject go;
        CreateObjectInLobby("Lobby_Image_Notice", out go);
        pLobby_Image_Notice = go.GetComponent<Lobby_Image_Notice>();
        go.transform.localPosition = Vector3.zero;
        pLobby_Image_Notice.OpenScene();
    }

    public void ShowChattingWnd()
    {        
        GameManager.Instance.m_pChatManager.OpenChatWnd();
    }

    /// <summary>
    /// Startup sequence run from Awake. It loads friends, registers this manager with the battle
    /// menu manager, wires the scene objects and disables the lobby buttons. It then polls every
    /// 0.1 s until the profile bar, main buttons and background report their resources loaded.
    /// After the atlases load, it starts the key loop, marks owned robots in the robot book and
    /// picks the first screen.
    /// </summary>
    IEnumerator LoadImages()
    {
        InfoMyChar.LoadFriendList();

        GameManager.Instance.m_pBattleMenuManager.SetLobbyManager(this);

        Initialize();
        ObjectSetting();

        // Buttons stay off while loading. Later steps, such as the normal branch below or the
        // banner and login bonus coroutines, turn them back on.
        SetLobbyButtonActive(false);
        
        while (true)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));

            if (!m_pLobby_MyInfo.IsResourceLoad())
                continue;

            if (!m_pMainButton.IsResourceLoad())
                continue;

            if (!m_pLobbyBackGround.IsResourceLoad())
                continue;

            break;
        }
        // Yielding on the nested coroutine makes every following step wait until all atlases are
        // in m_mapAtlas.
        yield return StartCoroutine(LoadBaseLobbyAtlas());
        StartCoroutine(KeyUpdate());
        Inven_Opt = transform.Find("Main/Camera/Anchor_Lobby/Panel_Inventory/SelectOptionWnd").GetComponent<Lobby_Inventory_SelectOption>();

        // Marks every owned robot as seen in the robot book, then saves the book file once after
        // the loop.
        for (int i = 0; i < InfoMyChar.Info_MonsterList.Count; i++)
		{
			GameManager.Instance.m_pRobotBookManager.SetRobotHave(InfoMyChar.Info_MonsterList[i].GetRobotInfo().m_iOtherIndex);
		}

		GameManager.Instance.m_pRobotBookManager.SaveFile();

        RefreshMyInfo(true);

        // Tutorial not finished: a tutorial base prefab is attached under TutorialBase, and the
        // step counter is reset to 0 unless it is already 1.
        if (!RUtil.GetTutorial())
        {
            m_pTutorial_Anchor = transform.Find("TutorialBase/Camera/Tutorial_Anchor");
     
            GameObject goTemp = Resources.Load("Prefeb/Tutorial/Prefeb_Tutorial_Base") as GameObject;
            GameObject go = Instantiate(goTemp) as GameObject;
            go.transform.parent = m_pTutorial_Anchor;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            if (InfoMyChar.m_iTutorialProcess != 1)
            {
                InfoMyChar.m_iTutorialProcess = 0;
            }

            // A pending battle result takes priority in both branches and sends the lobby to the
            // result screen.
            if (InfoMyChar.m_bShowResult)
            {
                m_eNextLobbyType = ELobbyType.eLobbyType_Result;
            }
        }
        else
        {
            // Tutorial finished: the tutorial hierarchy is destroyed and the step counter is set
            // to -1, which ChangeSetting, ResultEnd and RareGachaShow read as tutorial done.
            Transform pTutorial = this.transform.Find("TutorialBase");
            Destroy(pTutorial.gameObject);
            InfoMyChar.m_iTutorialProcess = -1;

            if (InfoMyChar.m_bShowResult)
            {
                m_eNextLobbyType = ELobbyType.eLobbyType_Result;
            }
            else if (InfoMyChar.m_bIsFirstRunApp == false)
            {
                // The flag is set before the notice is shown, so later lobby loads in this run
                // take the last branch instead.
                InfoMyChar.m_bIsFirstRunApp = true;
                // With m_iLocal 2 the notice goes through OpenGallavelNotice; otherwise the image
                // notice (if enabled) and the text notice open directly.
                if (StringManager.m_iLocal == 2)
                {
                    OpenGallavelNotice(false);
                }
                else
                {
                    if (RUtil.IsShowImageNotice())
                        CreateImageNotice();

                    m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(1), InfoMyChar.Info_Notice, 1, 0, true);
                }
            }
            else
            {
                SetLobbyButtonActive(true);

                // Example: a last colony of 8010 gives 8010 / 1000 = 8, so the lobby opens on the
                // battle menu through button 7; any other value opens the colony list through
                // button 1.
                if (InfoMyChar.Info_LastEntranceColony / 1000 == 8)
                {
                    OnButtonClick(7);
                }
                else
                {
                    OnButtonClick(1);
                }
            }
        }
    }

    /// <summary>
    /// When DevelopInfo.m_bGallavelNotice is set, the notice runs as the banner coroutine.
    /// Otherwise it shows the image notice (unless bOnlyText) and the text notice in the lobby
    /// message box.
    /// </summary>
    public void OpenGallavelNotice(bool bOnlyText = false)
    {
        if (DevelopInfo.m_bGallavelNotice)
        {
            StartCoroutine(_WaitGallavelNotice());
        }
        else
        {
            if (RUtil.IsShowImageNotice() && bOnlyText == false)
                CreateImageNotice();

            m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(1), InfoMyChar.Info_Notice, 1, 0, true);
        }
    }

    /**
     *  Banner의 전체 로딩 루틴을 담당
     *  1. 공지사항 Scene open
     *  2. 공지사항 닫힐때까지 대기
     *  3. 정상적으로 닫히면 로그인보상, 일반로비로 복귀
     */ 
    public IEnumerator _WaitGallavelNotice()
    {
        // 1. App Notice 오픈
        GameManager.Instance.ShowLoadingCicle(0, 0, 0, true);
        // The banner scene is loaded additively, so this lobby keeps running. The loop then checks
        // once per frame until an active object named GallavelBanner exists.
        Application.LoadLevelAdditive("GallavelBanner");

        GameObject pGo = null;
        while (pGo == null)
        {
            yield return new WaitForEndOfFrame();
            pGo = GameObject.Find("GallavelBanner");
        }

        if (DevelopInfo.m_bTestVersion)
            Debug.Log("Found GallavelBanner!");

        // 2. 공지사항 Scene 닫힐때까지 대기
        GallavelPopupNews pGallavelPopupNews = pGo.GetComponent<GallavelPopupNews>();
        pGallavelPopupNews.StartBanner(GameManager.Instance.m_pLocalizeManager.GetGameFont());

        // Unity's null comparison is true once the banner object is destroyed, so this loop ends
        // when the banner has closed.
        while (pGo != null)
        {
            yield return new WaitForEndOfFrame();
        }

        // 3. 이후 UIScene 초기화
        SetLobbyButtonActive(true);

        // On the ETC screen nothing more happens. Otherwise the beginner login bonus takes
        // priority over the normal one; with neither, the VIP buff shows and the colony list
        // opens.
        if (GetNowLobbyType() != ELobbyType.eLobbyType_ETC)
        {
            bool bIsShowLoginBonus = RUtil.IsShowLoginBonus();
            if (RUtil.IsShowBeginnerLoginBonus())
            {
                CheckLoginBeginnerEvent();
            }
            else if (bIsShowLoginBonus)
            {
                CheckLoginEvent();
            }
            else
            {
                ShowVipBuff();

                OnButtonClick(1);
            }
        }
        
        GameManager.Instance.HideLoadingCicle(false);
    }

    /// <summary>
    /// Starts the lobby music and the LoadImages startup coroutine; all other setup happens there.
    /// </summary>
    void Awake()
    {
        PlayerPrefs.SetString("TestLocation", "empty");
        GameManager.Instance.PlayBGM(BGMManager.eBGMList.eBGM_Lobby);
        StartCoroutine(LoadImages());
    }

    public override void Recv_ChattingMessage(string strNickName, string strText, int iType)
    {
    }

    public void SetTitle(_TLobbyTitle tTitle)
    {
        m_pLobbyTitle.SetTitle(tTitle);
    }

    public void ShowTitle()
    {
        StartCoroutine(m_pLobbyTitle.Show(true));
    }

    public void HideTitle()
    {
        StartCoroutine(m_pLobbyTitle.Show(false));
    }

    /// <summary>
    /// Fetches the title template for the screen and patches its text for screens whose title
    /// depends on the current selection. It then pushes the title to the title bar and the rolling
    /// notice and starts the show animation.
    /// </summary>
    private void SetTitle(ELobbyType eLobbyType)
    {
        if(m_pLobbyTitle == null)
        {
            Info.MessageBox("UI_LobbyManager", "m_pLobbyTitle is null");
        }

        _TLobbyTitle tTitle = Info_GameManager.Instance.m_pTitle_Manager.GetTitleStruct(eLobbyType);

        switch(tTitle.m_eLobbyType)        
        {
            case ELobbyType.eLobbyType_ColonySelect:
                // Example: selected dungeon 5031 becomes 5031 / 10 * 10 = 5030, and the colony
                // name stored for 5030 becomes the title.
                tTitle.m_strTitle = Info_GameManager.Instance.m_pColony_Manager.GetColonyData_Title(InfoMyChar.GetSelectDungeonIndex()/10*10).GetColonyName();
            break;
            case ELobbyType.eLobbyType_Help_Child:
                tTitle.m_strTitle = StringManager.GetGameString(m_iContextIndex);
                break;
            case ELobbyType.eLobbyType_GameReady:
                HideTitle();
                break;
            case ELobbyType.eLobbyType_Using_Gem:
                // Using-gem titles follow the last context: 310004, 310005 and 310006 leave 4, 5
                // and 6 after % 10000 and pick strings 51, 61 and 71. OnContextClick sets the
                // matching message box modes 1 to 3.
                switch(m_iContextIndex % 10000)
                {
                    case 4:
                        tTitle.m_strTitle = StringManager.GetGameString(51);
                        break;
                    case 5:
                        tTitle.m_strTitle = StringManager.GetGameString(61);
                        break;
                    case 6:
                        tTitle.m_strTitle = StringManager.GetGameString(71);
                        break;
                }
                break;
        }

        m_pLobbyTitle.SetTitle(tTitle);

        if (m_pPanelRolling != null)
        {
            // An empty title clears the rolling text; otherwise the title's notice scrolls there.
            if (tTitle.IsEmpty())
            {
                m_pPanelRolling.SetText(string.Empty);
            }
            else
            {
                m_pPanelRolling.SetText(tTitle.GetNotice());
            }
        }

        StartCoroutine(m_pLobbyTitle.Show(true));
    }

    /// <summary>
    /// Opens or closes robot info for an inventory slot. It first marks the current gacha show slot
    /// as not ended and disables the profile bar buttons. When hiding with no layer yet, it returns
    /// early; otherwise the layer is created on demand. Showing fades the inventory option window
    /// to alpha 0 and clears the gacha rolling flag; hiding restores the alpha and re-enables the
    /// lobby buttons.
    /// </summary>
    public void ShowRoboInfo(int iRobotBoxIndex, bool bShow = true)
    {
        m_bisShowEnded[(int)Lobby_Gacha.getShowGetItem()] = false;
        m_pLobby_MyInfo.ActiveButton(false);
        if (m_pInfoRobot == null && bShow == false)
            return;
        else if (m_pInfoRobot == null)
        {
            CreateRoboInfo();
        }

        if (bShow) // 보여줌
        {
            Lobby_Gacha.m_bIsRolling = false;
            Inven_Opt.GetComponent<UIPanel>().alpha = 0f;
            Lobby_RoboInfo_v2.SetSelectSlot(iRobotBoxIndex);
            m_pInfoRobot.OpenScene();
        }
        else // 감춤!
        {
            Inven_Opt.GetComponent<UIPanel>().alpha = 1f;
            SetLobbyButtonActive(true);
            m_pInfoRobot.CloseScene();
        }
    }

    /// <summary>
    /// Overload for a robot passed directly. Hiding also reopens the background, and the profile
    /// buttons are disabled only when showing.
    /// </summary>
    public void ShowRoboInfo(_TInventoryRobot tInvenRobot, bool bShow)
    {
        if (m_pInfoRobot == null)
        {
            CreateRoboInfo();
        }

        if (bShow) // 보여줌
        {
            Lobby_Gacha.m_bIsRolling = false;
            Lobby_RoboInfo_v2.SetSelectSlot(tInvenRobot);
            m_pLobby_MyInfo.ActiveButton(false);
            m_pInfoRobot.OpenScene();
        }
        else // 감춤!
        {
            m_pLobbyBackGround.OpenScene();
            SetLobbyButtonActive(true);
            m_pInfoRobot.CloseScene();
        }
    }

    /// <summary>
    /// Main button bar handler. It only sets the pending screen, which Update turns into a
    /// transition on the next frame. Colony and gacha first check the inventory limit and open the
    /// over-limit window instead, with codes 1 and 4.
    /// </summary>
    public override void OnButtonClick(int iButtonIndex)
    {
        switch (iButtonIndex)
        {
            case 1:         // 콜로니
                {
                    if(InfoMyChar.GetIsOverInventory())
                    {
                        m_pLobby_Inventory_Over.OpenWnd(1);
                    }
                    else
                    {
                        // The colony button returns to the colony list selected last, not always
                        // the normal list.
                        m_eNextLobbyType = m_eSelectedColonyList;
                    }
                    break;
                }

            case 2:         // 로봇관리
                m_eNextLobbyType = ELobbyType.eLobbyType_Robot;
                break;

            case 3:         // 상점
                m_eNextLobbyType = ELobbyType.eLobbyType_Shop;
                break;

            case 4:         // 가챠
				// While Lobby_Gacha reports a gacha in progress, the button does anything only
				// once getShowGetItem() returns 10.
				if (Lobby_Gacha.getIsGacha())
				{
					if (Lobby_Gacha.getShowGetItem() == 10)
					{
						if(InfoMyChar.GetIsOverInventory())
                        {
                            m_pLobby_Inventory_Over.OpenWnd(4);
                        }
                        else
                        {
                            m_eNextLobbyType = ELobbyType.eLobbyType_Capsule;
                        }
					}
				}
				else
				{
                    if(InfoMyChar.GetIsOverInventory())
                    {
                        m_pLobby_Inventory_Over.OpenWnd(4);
                    }
                    else
                    {
					    m_eNextLobbyType = ELobbyType.eLobbyType_Capsule;
                    }
				}

                break;

            case 5:
                m_eNextLobbyType = ELobbyType.eLobbyType_Friend;
                break;

            case 6:
                m_eNextLobbyType = ELobbyType.eLobbyType_ETC;
                break;

            case 7:
				 // The battle menu opens only when the battle menu manager reports it open;
				 // otherwise the click changes nothing.
				 if (GameManager.Instance.m_pBattleMenuManager.GetIsBattleMenuOpen())
				{
					m_eNextLobbyType = ELobbyType.eLobbyType_BattleMenu;
				}
                break;
        }
    }

    /// <summary>
    /// Code 9999 opens robot info for slot iData, but only on the four inventory screens listed;
    /// other codes are ignored.
    /// </summary>
    public void OnButtonPressed(int iButtonIndex, int iData)
    {
        switch (iButtonIndex)
        {
            case 9999:
                if (m_eNowLobbyType == ELobbyType.eLobbyType_Robo_Box
                    || m_eNowLobbyType == ELobbyType.eLobbyType_UnitLevelUp
                    || m_eNowLobbyType == ELobbyType.eLobbyType_UnitUpgrade
                    || m_eNowLobbyType == ELobbyType.eLobbyType_UnitSell)
                {
                    ShowRoboInfo(iData, true);
                }
                break;
        }
    }

    public override void OnButtonDBLClick(int iButtonIndex)
    {
    }

    static public bool IsClickable = true;
    /// <summary>
    /// Scratch value for decoding the dungeon index in OnBackButtonClick; it is set to 0 before
    /// each routing pass.
    /// </summary>
    static int mCaseValue = 0;

    /// <summary>
    /// Back handling in priority order. An open dialog is closed and destroyed. m_bIsCanNotPlay
    /// blocks everything else. With the back button disabled, only the special cases below run.
    /// Open robot info is hidden. Otherwise the current screen is mapped to its parent by setting
    /// the pending type, or a quit dialog opens from the top-level screens.
    /// </summary>
    public void OnBackButtonClick()
    {
        Debug.Log(m_eNowLobbyType);

        if (GameManager.Instance.GetIsDialogOpen())
        {
            GameManager.Instance.CloseDialog();
            GameManager.Instance.DestroyDialogBox();
            return;
        }

		if (m_bIsCanNotPlay)
        {
            return;
        }
		
        // With the back button disabled, operator select hides its info panel, or falls back to
        // the shop if the panel was never created. For any other screen the handler stops unless
        // the power-up log allows back clicks, in which case routing continues below.
        if (!m_bBackButtonActive)
        {
            if (m_eNowLobbyType == ELobbyType.eLobbyType_Operator_Select)
            {
                if (m_pOperatorSelect != null)
                {
                    m_pOperatorSelect.HideInfo();
                }
                else
                {
                    m_eNextLobbyType = ELobbyType.eLobbyType_Shop;
                }
                return;
            }
            else if (!Lobby_Inventory_PowerUp_Log.m_bCanClickBack)
            {
                return;
            }
        }
        
        // Visible robot info consumes the back press by hiding itself, before any screen routing.
        if (m_pInfoRobot != null && m_pInfoRobot.IsShow())
        {
            ShowRoboInfo(0, false);
            return;
        }
        else
        {
            GameManager.Instance.m_pSoundManager.PlayButtonBack();

            mCaseValue = 0;

            switch (m_eNowLobbyType)
            {
                case ELobbyType.eLobbyType_Colony_Normal:		
                case ELobbyType.eLobbyType_Colony_Special:
                case ELobbyType.eLobbyType_Colony_Elite:
                case ELobbyType.eLobbyType_Robot:
                case ELobbyType.eLobbyType_Shop:
                case ELobbyType.eLobbyType_Capsule:
                case ELobbyType.eLobbyType_Friend:
                case ELobbyType.eLobbyType_ETC:
                case ELobbyType.eLobbyType_BattleMenu:
				case ELobbyType.eLobbyType_Colony_Normal2:
				case ELobbyType.eLobbyType_Colony_Normal3:
                    // From a top-level screen, back asks for confirmation; _DialogOpen waits for
                    // the answer and on yes returns to the WarmUp game step.
                    GameManager.Instance.OpenDialog(StringManager.GetGameString(2117), StringManager.GetGameString(2118), StringManager.GetGameString(50003), StringManager.GetGameString(50004));
                    StartCoroutine(_DialogOpen());
                    break;
                case ELobbyType.eLobbyType_ColonySelect:
                case ELobbyType.eLobbyType_LeagueMission:
                case ELobbyType.eLobbyType_TimeAttack:
                    // Decodes the dungeon index. Below 1000000, the thousands digit of the last
                    // four digits picks the list, matching the LoadColony codes in ChangeSetting:
                    // 5031 gives 5 and returns to Normal2. Digits 3 and 4 leave the pending type
                    // unchanged. Digit 7 looks up the colony type of the extra colony keyed by the
                    // index rounded down to tens, and digit 8 returns to the league menu.
                    mCaseValue = InfoMyChar.GetSelectDungeonIndex();
                    if (mCaseValue < 1000000)
                    {
                        mCaseValue = InfoMyChar.GetSelectDungeonIndex() % 10000;

                        switch (mCaseValue / 1000)
                        {
                            case 0:
                                {
                                    m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal;
                                    break;
                                }

                            case 1:
                                {
                                    m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Special;
                                    break;
                                }

                            case 2:
                                {
                                    m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Elite;
                                    break;
                                }

                            case 3:	break;
                            case 4:	break;

						  	case 5:
                            {
                                m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal2;
                                break;
                            }
							case 6:
							{
								m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal3;
								break;
							}

                            case 7:
                                {
                                    // Example: 7123 becomes 7120, the key into the extra colony
                                    // list; its m_iColonyType uses the same codes as the outer
                                    // switch, so a type of 1 returns to Special.
                                    mCaseValue = InfoMyChar.GetSelectDungeonIndex() / 10 * 10;
                                    mCaseValue = Info.GetColonyManager().GetExtraColonyList()[mCaseValue].m_iColonyType;

                                    switch (mCaseValue)
                                    {
                                        case 0:
                                            {
                                                m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal;
                                                break;
                                            }

                                        case 1:
                                            {
                                                m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Special;
                                                break;
                                            }

                                        case 2:
                                            {
                                                m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Elite;
                                                break;
                                            }
                                    
										case 5:
										{
											m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal2;
											break;
										}

										case 6:
								 		{
								    		m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal3;
											break;
								    	}
                                    }
                                    break;
                                }
                            case 8:
                                {
                                    m_eNextLobbyType = ELobbyType.eLobbyType_BattleMenu_League;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // Time-attack indices: 1002031 gives (2031 % 10000) / 1000 = 2 and leaves
                        // the type unchanged; only a thousands digit of 0, as in 1000031, returns
                        // to the time-attack menu.
                        mCaseValue = (InfoMyChar.GetSelectDungeonIndex() - 1000000) % 10000 / 1000;
                        switch (mCaseValue)
                        {
                            case 0:
                                {
                                    m_eNextLobbyType = ELobbyType.eLobbyType_BattleMenu_TimeAtk;
                                    break;
                                }
                        }
                    }
                    break;
                case ELobbyType.eLobbyType_BattleMenu_League:
                case ELobbyType.eLobbyType_BattleMenu_TimeAtk:
                    m_eNextLobbyType = ELobbyType.eLobbyType_BattleMenu;
                    break;
                case ELobbyType.eLobbyType_TimeAttackRank:
                    m_eNextLobbyType = ELobbyType.eLobbyType_BattleMenu_TimeAtk;
                    break;
				case ELobbyType.eLobbyType_TeamSetting:
					// Back from team setting leaves only when the panel's CheckBackToMain agrees,
					// and then goes to the screen that came before it.
					if (m_pLobby_TeamSetting == null)
					{
                        CreateTeamSetting();
					}

					if (m_pLobby_TeamSetting.CheckBackToMain())
					{
	                    m_eNextLobbyType = m_eBackLobbyType;
					}
                    break;
                case ELobbyType.eLobbyType_UnitLevelUp:
                    // Level-up back has four outcomes. With no power-up layer yet, it goes to the
                    // robot menu. A visible power-up layer is hidden and the inventory reopens in
                    // power-up mode. An inventory already in power-up mode goes to the robot menu.
                    // Any other mode closes the inventory, shows the power-up layer again and
                    // rebuilds the level-up log.
                    if (m_pLobby_Inventory_PowerUp == null)
                    {
                        m_eNextLobbyType = ELobbyType.eLobbyType_Robot;
                    }
                    else if (m_pLobby_Inventory_PowerUp.GetIsPowerupShow())
                    {
                        m_pLobby_Inventory_PowerUp.Hide();
                        Lobby_Inventory.SetMode(EInventoryMode.eInventoryMode_PowerUp);
                        m_pLobby_Inventory.OpenScene();
                        SetTitleText(StringManager.GetGameString(212001));

                    }
                    //강화 가능 로봇이 없을 경우 돌아가도록 수정(강화 레이어에 강화할 로봇이 없으면)
                    else if (Lobby_Inventory.GetMode() == EInventoryMode.eInventoryMode_PowerUp)
                    {
                        m_eNextLobbyType = ELobbyType.eLobbyType_Robot;
                    }
                    else
                    {
                        m_pLobby_Inventory.CloseScene();
                        m_pLobby_Inventory_PowerUp.Show();

                        // The log is detached before DestroyImmediate and then instantiated again,
                        // giving a new log object under PanelMainBackGround built with the same
                        // steps as in ObjectSetting.
                        m_pLobby_PowerUp_Log.transform.parent = null;
                        DestroyImmediate(m_pLobby_PowerUp_Log.gameObject);

                        GameObject gmObject;
                        CreateObjectInLobby("LevelUp_Log", out gmObject);
                        gmObject.transform.parent = m_pBaseTrans.Find("PanelMainBackGround");
                        gmObject.transform.localPosition = Vector3.zero;
                        gmObject.transform.localScale = Vector3.one;
                        m_pLobby_PowerUp_Log = gmObject.GetComponent<Lobby_Inventory_PowerUp_Log>();

                        ShowPowerUpAnimationNext();
                        m_bInventoryAnimation = false;
                        SetLobbyButtonActive(true);

                        SetTitleText(StringManager.GetGameString(212002));
                        ShowTitle();
                    }
                    break;
                case ELobbyType.eLobbyType_UnitUpgrade:
                    // Upgrade back: a visible upgrade layer returns to the inventory on the same
                    // screen with its title; otherwise the robot menu opens.
                    if (m_pLobby_Inventroy_Upgrade == null)
                    {
                        m_eNextLobbyType = ELobbyType.eLobbyType_Robot;
                    }
                    else if (m_pLobby_Inventroy_Upgrade.GetIsShow())
                    {
                        m_pLobby_Inventroy_Upgrade.Hide();
                        m_pLobby_Inventory.OpenScene();
                        SetTitleText(StringManager.GetGameString(213001));
                    }
                    else
                    {
                        m_eNextLobbyType = ELobbyType.eLobbyType_Robot;
                    }
                    break;
                case ELobbyType.eLobbyType_UnitSell:
                    m_eNextLobbyType = ELobbyType.eLobbyType_Robot;
                    break;
                case ELobbyType.eLobbyType_Help_Parent:
                    m_eNextLobbyType = ELobbyType.eLobbyType_ETC;
                    break;
                case ELobbyType.eLobbyType_Operator_Select:
                    m_eNextLobbyType = ELobbyType.eLobbyType_Shop;
                    break;
                case ELobbyType.eLobbyType_RareGacha:
                    m_eNextLobbyType = ELobbyType.eLobbyType_Capsule;
                    break;
                case ELobbyType.eLobbyType_SpecialGacha:
                    m_eNextLobbyType = ELobbyType.eLobbyType_Capsule;
                    break;
                case ELobbyType.eLobbyType_TicketGacha:
                    m_eNextLobbyType = ELobbyType.eLobbyType_Capsule;
                    break;
                case ELobbyType.eLobbyType_ZetaTicket:
                    m_eNextLobbyType = ELobbyType.eLobbyType_Capsule;
                    break;
                case ELobbyType.eLobbyType_Check_Mail:
                    m_eNextLobbyType = ELobbyType.eLobbyType_Friend;
                    break;
                case ELobbyType.eLobbyType_Battle_Friend_Select:
                    m_eNextLobbyType = ELobbyType.eLobbyType_Battle;
                    break;
                case ELobbyType.eLobbyType_BattleShip:
                    m_eNextLobbyType = ELobbyType.eLobbyType_Robot;
                    break;
                case ELobbyType.eLobbyType_BattleShipInfo:
                    m_eNextLobbyType = ELobbyType.eLobbyType_BattleShip;
                    break;
                case ELobbyType.eLobbyType_Inquiry:
                    m_eNextLobbyType = ELobbyType.eLobbyType_ETC;
                    break;
                case ELobbyType.eLobbyType_Achievement:
                    m_eNextLobbyType = ELobbyType.eLobbyType_ETC;
                    break;
				case ELobbyType.eLobbyType_Friend_List:
					m_eNextLobbyType = ELobbyType.eLobbyType_Friend;
					break;
				case ELobbyType.eLobbyType_VipMarket:
					m_eNextLobbyType = ELobbyType.eLobbyType_Shop;	
					break;
                default:
                    // Screens not listed go back only when the title shows a back button, and they
                    // go to the screen LobbyChange recorded as previous.
                    if (m_pLobbyTitle.IsHaveBackButton())
                    {
                        m_eNextLobbyType = m_eBackLobbyType;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Runs every frame. While Now and Next differ, it starts another LobbyChange, and
    /// m_bCanChangeScene makes all but the first of those return at once. Setting both to the same
    /// value, as _DialogOpen does with eLobbyType_Size, stops transitions.
    /// </summary>
    void Update()
    {
        if (m_eNowLobbyType != m_eNextLobbyType)
        {
            StartCoroutine(LobbyChange(m_eNextLobbyType));
        }
    }

    /// <summary>
    /// Pushes badge counts to the main buttons: new robots, helper draws, new mail plus friend
    /// requests, claimable achievements and the gem event mark.
    /// </summary>
    public void RefreshButtonNumber()
    {
        if (m_pMainButton != null)
        {
            m_pMainButton.SetNewUnitCount(InfoMyChar.m_iInventoryNewRobotCount);
            // Integer division: 450 friend points, 1 ticket and 2 zeta tickets give 450 / 200 + 1
            // + 2 = 2 + 1 + 2 = 5.
            m_pMainButton.HelperCount(InfoMyChar.Info_iFriendPoint/200 + InfoMyChar.Info_iTicket + InfoMyChar.Info_iZetaTicket);
            m_pMainButton.SetFriendNewCount(InfoMyChar.GetNewMailCount() + InfoMyChar.GetNewFriendCount());
            m_pMainButton.SetNewAchivementCount(Achieve_Manager.GetRewardNum());
            m_pMainButton.SetGemStoneEvent();

        }
	}

    public void RefreshBox()
    {
        if (m_pLobby_Inventory != null)
        {
            m_pLobby_Inventory.RefreshBox();
        }
    }

    public void RefreshMyInfo(bool bCaptine = true)
    {
        if(m_pLobby_MyInfo != null)
        {
            m_pLobby_MyInfo.RefreshMyInfo(bCaptine);
        }
    }

	private void SetRollingText(string strText)
	{
		Label_Announcement.text = strText;
	}

    /// <summary>
    /// Dispatches a list click by its packed index. The title group is (index / 10000) % 100. For
    /// 211005 the group is 21, the sub index is 1 and the mini index is 0, and button 21 / 10 = 2
    /// is highlighted on the main bar. Most branches only set the pending screen; a few open popups
    /// or start coroutines directly. The index is also stored in m_iContextIndex for later
    /// decoding.
    /// </summary>
    public void OnContextClick(int iContextIndex)
    {
        // Clicks are ignored while the second list is missing or has locked clicks.
        if (m_pSubList == null || m_pSubList.IsClickLocked)
            return;

        m_iContextIndex = iContextIndex;
        int iTitleIndex = (iContextIndex / 10000) % 100;
        int iSubIndex = (iContextIndex / 1000) % 10;
        int iMiniIndex = (iContextIndex / 100) % 10;

        SetLobbyButtonSelect(iTitleIndex / 10);

        if (m_eNowLobbyType != ELobbyType.eLobbyType_ColonySelect)
        {
            GameManager.Instance.m_pSoundManager.PlayButtonClick();
        }

        if (m_pKey != null)
        {
            m_pKey.active = false;
            m_pKey = null;
        }

        // For groups below 20, a click is dropped while the main list's sort window is open; the
        // index has already been stored above.
        if (iTitleIndex < 20 && m_pMainList.GetisSortWndOpen())
        {
            return;
        }

        switch (iTitleIndex)
        {
            case 11:
                switch (iContextIndex / 1000)
                {
					// Index 118xxx acts only when no transition is pending. On the league mission
					// screen it selects dungeon index % 10000 and goes to game ready; otherwise it
					// opens the friend popup for index % 1000.
					case 118:
						{
							Debug.Log("**************   Next : " + m_eNextLobbyType + "   Now : " + m_eNowLobbyType);
							if (m_eNextLobbyType == m_eNowLobbyType)
							{
								if (m_eNowLobbyType == ELobbyType.eLobbyType_LeagueMission)
								{
									InfoMyChar.SetSelectDungeonIndex(iContextIndex % 10000);
									InfoMyChar.Info_Friend_Data.Clear();
									m_eNextLobbyType = ELobbyType.eLobbyType_GameReady;
								}
								else
								{
									Lobby_Friend_Popup.m_iSelectIndex = iContextIndex % 1000;
									CreateFriendPopup();
								}
							}
							break;
						}
                    default:
                        if (iContextIndex > 1000000)	//1000000 이상의 인덱스는 타임어택
                        {
                            // Time-attack indices act only on the time-attack screen; elsewhere
                            // they are ignored.
                            if (m_eNowLobbyType == ELobbyType.eLobbyType_TimeAttack)
                            {
                                // A last digit of 1 or 2 carries a level cap: above level 50 or
                                // 100 respectively, the click is ignored.
                                if (iContextIndex % 10 == 1 && InfoMyChar.Info_iLevel > 50)
                                    return;
                                else if (iContextIndex % 10 == 2 && InfoMyChar.Info_iLevel > 100)
                                    return;

                                // The dungeon is stored as 1000000 plus the last four digits, so
                                // context 1112031 stores 1002031; the back button later decodes
                                // that offset.
                                InfoMyChar.SetSelectDungeonIndex(1000000 + iContextIndex % 10000);
                                InfoMyChar.Info_Friend_Data.Clear();
                                m_eNextLobbyType = ELobbyType.eLobbyType_GameReady;
                            }
                        }
                        else
                        {
                            InfoMyChar.SetSelectDungeonIndex(iContextIndex % 10000);

                            // A last digit of 0 opens the ColonySelect screen. Otherwise, a colony
                            // without condition type 7 goes to friend selection first, and one
                            // with it clears friend data and opens game ready directly. Example:
                            // 115030 selects 5030 and opens ColonySelect; 115031 selects 5031.
                            if (iContextIndex % 10 == 0)
                            {
                                m_eNextLobbyType = ELobbyType.eLobbyType_ColonySelect;
                            }
                            else if (!Info.GetColonyManager().GetColonyConditionHasType(InfoMyChar.GetSelectDungeonIndex(), 7))
                            {
                                m_eNextLobbyType = ELobbyType.eLobbyType_Friend_Select;
                            }
                            else
                            {
                                InfoMyChar.Info_Friend_Data.Clear();
                                m_eNextLobbyType = ELobbyType.eLobbyType_GameReady;
                            }
                        }
                        break;
                }
                break;

            case 12:
                switch (iContextIndex % 10000)
                {
                    case 1: m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Normal;         break;
                    case 2: m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Special;        break;
                    case 3: m_eNextLobbyType = ELobbyType.eLobbyType_Colony_Elite;          break;
                }
                break;

            case 13:
                InfoMyChar.Info_Friend_Data.Clear();
                m_eNextLobbyType = ELobbyType.eLobbyType_GameReady;
                break;

            case 21:
                switch (iContextIndex % 10000)
                {
                    case 1: m_eNextLobbyType = ELobbyType.eLobbyType_BattleShip;            break;
					case 2: m_eNextLobbyType = ELobbyType.eLobbyType_TeamSetting;           break;
                    case 3: m_eNextLobbyType = ELobbyType.eLobbyType_UnitLevelUp;           break;
                    case 4: m_eNextLobbyType = ELobbyType.eLobbyType_UnitUpgrade;           break;
                    case 5: m_eNextLobbyType = ELobbyType.eLobbyType_UnitSell;              break;
                    case 6: m_eNextLobbyType = ELobbyType.eLobbyType_Robo_Box;              break;
                }

                // 211xxx also opens the battleship popup for index % 1000, but only when
                // Info.GetLastBattleShipIndex() is at least 9999 plus that index: index 3 needs
                // 10002 or more.
                if (iContextIndex / 1000 == 211)
                {
                    BattleShip_Popup.m_iSelectIndex = iContextIndex % 1000;

                    if (Info.GetLastBattleShipIndex() >= 9999 + BattleShip_Popup.m_iSelectIndex)
                    {
                        CreateBattleShipPopup();
                    }
                }
                break;

            case 22:
                switch (iContextIndex)
                {
                    case 220001:
                        if (m_pLobby_TeamSetting == null)
                        {
                            CreateTeamSetting();
                        }

                        m_pLobby_TeamSetting.PopupResetMenu();
                        break;

                    case 220002:
                        // The option popup does not open while the inventory sell popup is up.
                        if (m_pLobby_Inventory.GetIsSellPopup())
                            return;

                        m_pLobby_Inventory.OptionPopup();
                        break;
                }
                break;

            case 31:
                switch (iContextIndex % 10000)
                {
                    case 1: m_eNextLobbyType = ELobbyType.eLobbyType_GemMarket;             break;
					case 2: m_eNextLobbyType = ELobbyType.eLobbyType_VipMarket;				break;
                    case 3: m_eNextLobbyType = ELobbyType.eLobbyType_Operator_Select;      break;
                    // Gem uses 4, 5 and 6 set the Lobby_Use_Gem message box to modes 1, 2 and 3;
                    // SetTitle picks a matching title from the same context index.
                    case 4:
                        m_eNextLobbyType = ELobbyType.eLobbyType_Using_Gem;
                        m_pLobby_Using_Gem.SetMessageBox(1);
                        break;
                    case 5:
                        m_eNextLobbyType = ELobbyType.eLobbyType_Using_Gem;
                        m_pLobby_Using_Gem.SetMessageBox(2);
                        break;
                    case 6:
                        m_eNextLobbyType = ELobbyType.eLobbyType_Using_Gem;
                        m_pLobby_Using_Gem.SetMessageBox(3);
                        break;
                    // Social entries set the pending type to eLobbyType_Size and disable the
                    // buttons. Their coroutine waits for that transition to finish, then runs its
                    // dialog and returns to the shop.
                    case 7:
                        m_eNextLobbyType = ELobbyType.eLobbyType_Size;
                        SetLobbyButtonActive(false);
                        StartCoroutine(_FaceBook());
                        break;
                    case 8:
                        m_eNextLobbyType = ELobbyType.eLobbyType_Size;
                        SetLobbyButtonActive(false);
                        StartCoroutine(_Twitter());
                        break;
                    case 9:
                        m_eNextLobbyType = ELobbyType.eLobbyType_Size;
                        SetLobbyButtonActive(false);
                        StartCoroutine(_YouTube());
                        break;
                    case 10:
                        m_eNextLobbyType = ELobbyType.eLobbyType_Static_Coupon;
                        break;
                }
                break;
            case 32:
                // Gem purchase for the product code in the last four digits;
                // DevelopInfo.GetGemString turns it into the store item.
                GemBuy(iContextIndex % 10000);
                break;
            case 33:
                // 33xxxx: 332001 opens the VIP info panel; other values are VIP purchases, with
                // 330001 to 330006 mapped by VipBuy.
                if (iContextIndex % 10000 == 2001)
                {
                    if (m_pLobby_VIP_Info != null)
                    {
                        m_pLobby_VIP_Info.Open_SI(true);
                    }
                }
                else
                    VipBuy(iContextIndex % 10000);
                break;
            case 41:
                // Gacha kind by last digit: 1 friend, 2 rare, 3 ticket, 4 special, 5 zeta. 410099
                // ends in 9, so it changes no screen and only opens battle message 410099.
                switch (iContextIndex % 10)
                {
                    case 1:
                        m_eNextLobbyType = ELobbyType.eLobbyType_FriendGacha;
                        break;
                    case 2:
                        m_eNextLobbyType = ELobbyType.eLobbyType_RareGacha;
                        break;
                    case 4:
                        m_eNextLobbyType = ELobbyType.eLobbyType_SpecialGacha;
                        break;
                    case 3:
                        m_eNextLobbyType = ELobbyType.eLobbyType_TicketGacha;
                        break;
                    case 5:
                        m_eNextLobbyType = ELobbyType.eLobbyType_ZetaTicket;
                        break;
                }

                if (iContextIndex == 410099)
                {
                    GameManager.Instance.m_pBattleMenuManager.OpenBattleMessage(410099);
                }
                break;
            case 51:  // 친구 이름 클릭시
                if (iContextIndex / 1000 == 511)    //친구의 이름을 누를 경우
                {
                    Lobby_Friend_Popup.m_iSelectIndex = iContextIndex % 1000;
                    CreateFriendPopup();
                }
				else if (iContextIndex / 1000 == 514)	//메일쓰기 버튼을 누를 경우
				{
					CreateSendMailPopup();
				}
                else if (iContextIndex / 1000 == 510)	//친구리스트 상단의 + - 버튼을 누를 경우
				{
					switch (iContextIndex % 10000)
					{
						case 1: // + (친구추가)
							// With m_bKakao unset, adding a friend opens an external flow chosen
							// by m_iLocal (0 or 2; other values do nothing). With it set, the
							// eLobbuType_KakaoFriend screen opens.
							if (DevelopInfo.m_bKakao == false)
							{
								if (StringManager.m_iLocal == 0)
								{
									GameManager.Instance.m_pAppManager.OpenKakaoTalk();
								}
								else if (StringManager.m_iLocal == 2)
								{
									GameManager.Instance.m_pGallavelManager.OpenFriendJoin();
								}
							}
							else
							{
								m_eNextLobbyType = ELobbyType.eLobbuType_KakaoFriend;
							}
							break;
						case 2:	//친구리스트
							m_eNextLobbyType = ELobbyType.eLobbyType_Friend_List;
							break;
						case 3:	//add friend
							m_eNextLobbyType = ELobbyType.eLobbyType_Search_ID;
							break;
                        case 4: //친구 도착메세지
                            m_eNextLobbyType = ELobbyType.eLobbyType_Check_Mail;
                            break;
                        case 5: //친구에게 보낼 메시지
                            m_eNextLobbyType = ELobbyType.eLobbyType_Send_Mail;
                            break;
					}
				}
                break;

            case 52:
				switch(iContextIndex)
				{
					case 520001:		//친구 필터
						m_pMainList.OptionPopup();
						break;
				}
				break;
            case 61:
                switch (iContextIndex % 10000)
                {
                    case 1: //공지사항
                        // With m_iLocal 2, the notice goes through OpenGallavelNotice with text
                        // only; otherwise the lobby message box shows it.
                        if (StringManager.m_iLocal == 2)
                        {
                            OpenGallavelNotice(true);
                        }
                        else
                        {
                            m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(1), InfoMyChar.Info_Notice, 1, 0, true);
                        }
                        break;
                    case 2://개발자한테 하고싶은 말
                        if (DevelopInfo.m_bKakao == false)
                        {
                            m_eNextLobbyType = ELobbyType.eLobbyType_Information;
                        }
                        else
                        {
                            Application.OpenURL(StringManager.GetGameString(9202));
                        }
                        break;
                    case 3: //로봇도감
                        m_eNextLobbyType = ELobbyType.eLobbyType_RobotBook;
                        break;
                    case 4: //데이터 이전
                        m_eNextLobbyType = ELobbyType.eLobbyType_Data_Move;
                        break;
                    case 5: //업적
                        m_eNextLobbyType = ELobbyType.eLobbyType_Achievement;
                        break;
                    case 6: //타이틀로
                        GameManager.Instance.FadeOutBGM();
                        GameManager.Instance.SetNextGame(GameManager.eGameStep.WarmUp);
                        break;
                    case 7: //옵션
                        OptionShow();
                        break;
                    case 8: //게임도움말
                        m_eNextLobbyType = ELobbyType.eLobbyType_Help_Parent;
                        break;
                    case 9: //카카오일때만 고객센터 열어주기
						if (DevelopInfo.m_bKakao == false)
					    {
                        	m_eNextLobbyType = ELobbyType.eLobbyType_Inquiry;
					    }
                        else
                        {
                            Application.OpenURL("http://support.example/kakao/cscenter.php?codes=cscenter");
                        }
                        break;
                    case 10://닉네임 변경
                        OnChangeName();
                        break;
                    case 11://아이디 삭제
                        OnClick_DeleteID();
                        break;
                    case 12://저작권
                        OnCopyRight();
                        break;
                    case 13://제작자
                        OnCredits();
                        break;
                    case 14://추천인
                        m_eNextLobbyType = ELobbyType.eLobbyType_Recommend;
                        break;
                    // 1001 to 1003 are accepted and do nothing.
                    case 1001:
                        break;

                    case 1002:
                        break;

                    case 1003:
                        break;
                    // 8001 to 8004 open the help child screen; SetTitle then titles it with the
                    // game string for the full context index.
                    case 8001:
                    case 8002:
                    case 8003:
                    case 8004:
                        m_eNextLobbyType = ELobbyType.eLobbyType_Help_Child;
                        break;
                    // Link entries open URLs read from game strings 9201 to 9205. With m_iLocal 2,
                    // 2001 goes to GallavelManager.OpenEvent instead and 2005 only logs.
                    case 2001:
                        if (StringManager.m_iLocal == 2)
                        {
                            GameManager.Instance.m_pGallavelManager.OpenEvent();
                        }
                        else
                        {
                            Application.OpenURL(StringManager.GetGameString(9201));
                        }
                        break;
                    case 2002:
                        Application.OpenURL(StringManager.GetGameString(9202));
                        break;

                    case 2003:
                        Application.OpenURL(StringManager.GetGameString(9203));
                        break;

                    case 2004:
                        Application.OpenURL(StringManager.GetGameString(9204));
                        break;
                    case 2005:
                        if (StringManager.m_iLocal == 2) //일본의 경우
                        {
                            Debug.Log("for Lobi community japan");
                        }
                        else
                        {
                            Application.OpenURL(StringManager.GetGameString(9205));
                        }
                        break;
                }
                break;
            case 71:
				switch (iContextIndex)
				{
					case 710001: //전투능력대표 메뉴(리그)
						m_eNextLobbyType = ELobbyType.eLobbyType_BattleMenu_League;
						break;
					case 711001: //전투능력대표-리그 출전하기 버튼을 누를 경우
						// League entry requires the league to be available and the inventory under
						// its limit. It then fixes the dungeon index at 8010, whose thousands
						// digit 8 makes back navigation return to the league menu.
						if (GameManager.Instance.m_pBattleMenuManager.GetIsLeagueAvailable())
						{
							if(InfoMyChar.GetIsOverInventory())
							{
								m_pLobby_Inventory_Over.OpenWnd(1);
							}
							else
							{
								InfoMyChar.SetSelectDungeonIndex(8010);
								m_eNextLobbyType = ELobbyType.eLobbyType_LeagueMission;
							}
						}
                        else
                        {
                            GameManager.Instance.m_pBattleMenuManager.OpenBattleMessage(1);
                        }
						break;
					case 711002: //전투능력대표-리그 종합순위 버튼을 누를 경우
						if (GameManager.Instance.m_pBattleMenuManager.GetIsLeagueAvailable())
						{
							m_eNextLobbyType = ELobbyType.eLobbyType_LeagueRank;
						}
                        else
                        {
                            GameManager.Instance.m_pBattleMenuManager.OpenBattleMessage(1);
                        }
						break;
					case 711003: //전투능력대표-리그 도움말 버튼을 누를 경우
						m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(711003), StringManager.GetGameString(923), 1, 0);
						break;
					case 711201://전투능력대표-리그미션 난이도별 선택
						GameManager.Instance.m_pBattleMenuManager.OpenBattleMessage(6);
						break;
					case 710002: //전투능력대표 메뉴(타임어택)
						m_eNextLobbyType = ELobbyType.eLobbyType_BattleMenu_TimeAtk;
						break;
					case 712001: //전투능력대표-타임어택 출전하기 버튼을 누를 경우
						// Time-attack entry makes the same checks, then takes the dungeon index
						// from the colony manager's available time-attack dungeon.
						if (GameManager.Instance.m_pBattleMenuManager.GetIsTimeAttackAvailable())
						{
							if(InfoMyChar.GetIsOverInventory())
							{
								m_pLobby_Inventory_Over.OpenWnd(1);
							}
							else
							{
								InfoMyChar.SetSelectDungeonIndex(Info_GameManager.Instance.m_pColony_Manager.GetAvailableTimeAttackDungeon());
								m_eNextLobbyType = ELobbyType.eLobbyType_TimeAttack;
							}
						}
                        else
                        {
                            GameManager.Instance.m_pBattleMenuManager.OpenBattleMessage(1);
                        }
						break;
					case 712002: //전투능력대표-타임어택 종합순위 버튼을 누를 경우
						if (GameManager.Instance.m_pBattleMenuManager.GetIsTimeAttackAvailable())
						{
							m_eNextLobbyType = ELobbyType.eLobbyType_TimeAttackRank;
						}
                        else
                        {
                            GameManager.Instance.m_pBattleMenuManager.OpenBattleMessage(1);
                        }
						break;
					case 712003: //전투능력대표-타임어택 도움말 버튼을 누를 경우
						m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(712003), StringManager.GetGameString(927), 1, 0);
						break;
					case 712201://전투능력대표-타임어택 기록형태 선택
					case 712202:
					case 712203:
						// 712201 to 712203 leave 1 to 3 in m_iTimeAttackType for the rank child
						// screen.
						m_iTimeAttackType = iContextIndex % 10;
						m_eNextLobbyType = ELobbyType.eLobbyType_TimeAttackRank_Child;
						break;
					case 712211: //전투능력대표-타임어택 선택 후 도움말 버튼 눌렀을때
						// Help for the open rank child uses battle message 100 plus the rank
						// panel's type, read from the cached panel directly.
						GameManager.Instance.m_pBattleMenuManager.OpenBattleMessage(100+m_pLobby_TimeAttackRank.GetType());
						break;
				}
                break;
        }
        // These checks run after the switch for group 61. From 8101 upward, a help box shows the
        // title and contents for the full context index, for example 618101.
        if ((iContextIndex % 10000 >= 8101) && (iTitleIndex == 61))
        {
            OnHelp();
        }

        // 5001 to 5999 in group 61 claim an achievement reward by the last three digits: 615012
        // claims reward 12.
        if ((iContextIndex % 10000 >= 5001 && iContextIndex % 10000 < 6000) && (iTitleIndex == 61))
        {
            GameManager.Instance.m_pAchieve_Manager.ShowAchievementReward(iContextIndex % 1000);
        }
    }

    /// <summary>
    /// Resets the main list selection and closes the second list if it is open; DestroySetting
    /// calls it on every screen change.
    /// </summary>
    void ClearContext()
    {
        m_pMainList.ResetContext();

        if (m_pSubList.GetIsOpen())
        {
            m_pSubList.OpenScene(false);
        }
    }

    /// <summary>
    /// Performs one screen transition. It refreshes badges and tears down the current screen. It
    /// then waits in 0.01 s steps until operator select finishes closing, the title finishes
    /// hiding, the main list finishes destroying, robot info allows a change and
    /// m_bWaittingSceneChange clears. Only then does ChangeSetting build the target. After the new
    /// title appears, it records the back type and makes eLobbyType current. The target is captured
    /// at the start; if Next changed meanwhile, Update starts another transition afterwards.
    /// </summary>
    IEnumerator LobbyChange(ELobbyType eLobbyType)
    {
        if (m_bCanChangeScene)
        {
            m_bCanChangeScene = false;

            RefreshButtonNumber();
             
				
			if (m_eNowLobbyType != eLobbyType)
			{
                DestroySetting(m_eNowLobbyType);

                // Operator select closes asynchronously, so the next screen must not build until
                // its closing flag drops.
                if (m_pOperatorSelect != null)
                {
                    while (m_pOperatorSelect.m_bSceneClosing)
                    {
                        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                    }
                }

                if (m_pInfoRobot != null)
				{
					// Waits while a non-empty title is still shown, while the main list is
					// destroying, or, if robot info exists, while it blocks state changes.
					while ((!m_pLobbyTitle.IsEmpty() && m_pLobbyTitle.m_bShow)
						|| m_pMainList.m_bDestroying || !m_pInfoRobot.m_bCanChangeState)
					{
						yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
					}
				}
				else
				{
					while ((!m_pLobbyTitle.IsEmpty() && m_pLobbyTitle.m_bShow)
						|| m_pMainList.m_bDestroying)
					{
						yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
					}
				}
		
				// External hold point between teardown and build; see m_bWaittingSceneChange.
				while (m_bWaittingSceneChange)
				{
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				}

                ChangeSetting(eLobbyType);
			
				if (m_pInfoRobot != null)
				{
					// && binds tighter than ||, so this waits while a non-empty title is not yet
					// shown, or while robot info blocks state changes.
					while (!m_pLobbyTitle.IsEmpty() && !m_pLobbyTitle.m_bShow || !m_pInfoRobot.m_bCanChangeState)
					{
						yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
					}
				}
				else
				{
					while (!m_pLobbyTitle.IsEmpty() && !m_pLobbyTitle.m_bShow)
					{
						yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
					}
				}


                // Friend selection records ColonySelect as its back screen instead of the screen
                // just left; the default back routing returns there.
                if (m_eNextLobbyType == ELobbyType.eLobbyType_Friend_Select)
                {
                    m_eBackLobbyType = ELobbyType.eLobbyType_ColonySelect;
                }
                else
                {
                    m_eBackLobbyType = m_eNowLobbyType;
                }
				m_eNowLobbyType = eLobbyType;
			}
			
			// Released on every path, including when the target already matched the current
			// screen.
			m_bCanChangeScene = true;
        }
    }

    public void ShowGetItem(int iItemIndex,int iBoxIndex)
    {
        m_pLobby_GetItem.SetItem(iItemIndex,iBoxIndex);
    }

    /// <summary>
    /// Alpha 1 shows the main list panel and 0 hides it; the panel component is looked up from the
    /// main list object on first use.
    /// </summary>
    public void MainListPanelShow(bool bShow)
    {
        if (m_pMainList_Panel == null)
        {
            m_pMainList_Panel = m_pMainList.gameObject.GetComponent<Lobby_Panel>();
        }

        float fAlpha = 1;
        if (!bShow)
        {
            fAlpha = 0;
        }

        m_pMainList_Panel.SetAlpha(fAlpha);
    }

    /// <summary>
    /// Builds the target screen. It sets title and background, runs the achievement and battle menu
    /// checks when they apply, then opens the screen's panel. List screens open the shared main
    /// list panel and start the matching list loader as a coroutine; other screens open, or lazily
    /// create, their own panel.
    /// </summary>
    public void ChangeSetting(ELobbyType eLobbyType)
    {
        if (m_pMainList_Panel == null)
        {
            m_pMainList_Panel = m_pMainList.gameObject.GetComponent<Lobby_Panel>();
        }

        SetTitle(eLobbyType);
        m_pLobbyBackGround.SetLobbyBackGround(eLobbyType);

        // Achievements and the battle menu are checked only when a colony list is entered from a
        // screen that is neither one of Special, Elite, Normal2 or Normal3 nor the enum's zero
        // value.
        if (m_eNowLobbyType != 0 && 
            m_eNowLobbyType != ELobbyType.eLobbyType_Colony_Normal2 && 
            m_eNowLobbyType != ELobbyType.eLobbyType_Colony_Normal3 &&
            m_eNowLobbyType != ELobbyType.eLobbyType_Colony_Special &&
            m_eNowLobbyType != ELobbyType.eLobbyType_Colony_Elite)
        {
            switch (eLobbyType)
            {
                case ELobbyType.eLobbyType_Colony_Normal:
                case ELobbyType.eLobbyType_Colony_Special:
                case ELobbyType.eLobbyType_Colony_Elite:
                case ELobbyType.eLobbyType_Colony_Normal2:
			    case ELobbyType.eLobbyType_Colony_Normal3:
                    GameManager.Instance.m_pAchieve_Manager.CheckAchievement();
                    GameManager.Instance.m_pBattleMenuManager.CheckBattleMenu();
                    break;
            }   
        }

        switch (eLobbyType)
        {
            case ELobbyType.eLobbyType_ColonySelect:
                if (m_pSelectColony == null)
                {
                    CreateSelectColony();
                }

                m_pSelectColony.OpenScene(InfoMyChar.GetSelectDungeonIndex());
                break;
            case ELobbyType.eLobbyType_Colony_Normal:
                m_pMainList_Panel.OpenScene();
                // Colony code 9 is loaded while the tutorial runs (not finished and step not -1);
                // otherwise code 0. The other lists use codes 5, 6, 1 and 2, the same digits the
                // back button reads from dungeon indices.
                if (!RUtil.GetTutorial() && InfoMyChar.m_iTutorialProcess != -1)
                {
                    StartCoroutine(m_pMainList.LoadColony(9));
                }
                else StartCoroutine(m_pMainList.LoadColony(0));

                break;

            case ELobbyType.eLobbyType_Colony_Normal2:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadColony(5));
                break;

			case ELobbyType.eLobbyType_Colony_Normal3:
				m_pMainList_Panel.OpenScene();
				StartCoroutine(m_pMainList.LoadColony(6));
				break;

            case ELobbyType.eLobbyType_Colony_Special:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadColony(1));
                break;

            case ELobbyType.eLobbyType_Colony_Elite:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadColony(2));
                break;

            case ELobbyType.eLobbyType_Robot:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadRobot());
                break;

            case ELobbyType.eLobbyType_Shop:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadShop());
                break;

            case ELobbyType.eLobbyType_Capsule:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadProduct());
                break;

            case ELobbyType.eLobbyType_BattleMenu:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadBattleMenu());
                break;

            case ELobbyType.eLobbyType_BattleMenu_League:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadByLanguagePackIndex(710001));
                break;

            case ELobbyType.eLobbyType_BattleMenu_TimeAtk:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadByLanguagePackIndex(710002));
                break;

            case ELobbyType.eLobbyType_LeagueMission:
            case ELobbyType.eLobbyType_TimeAttack:
                if (m_pSelectColony == null)
                {
                    CreateSelectColony();
                }

                m_pSelectColony.OpenScene(InfoMyChar.GetSelectDungeonIndex());
                break;

            case ELobbyType.eLobbyType_LeagueRank:
                if (m_pLobby_LeagueRank == null)
                {
                    CreateLeagueRank();
                }

                m_pLobby_LeagueRank.OpenScene();
                break;

            case ELobbyType.eLobbyType_TimeAttackRank:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadByLanguagePackIndex(712002));
                break;

            case ELobbyType.eLobbyType_TimeAttackRank_Child:
                if (m_pLobby_TimeAttackRank == null)
                {
                    CreateTimeAttackRank();
                }

                m_pLobby_TimeAttackRank.OpenScene(m_iTimeAttackType);
                // The title string is 712200 plus the record type, so type 2 uses 712202.
                SetTitleText(StringManager.GetGameString(712200 + m_iTimeAttackType));
                break;

            case ELobbyType.eLobbyType_Friend:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadFriends());
                break;

            case ELobbyType.eLobbyType_Friend_Select:
                m_pSubList.Open_FriendList(true, true);
                break;

            case ELobbyType.eLobbyType_Friend_List:
                m_pSubList.Open_FriendList(false, false);
                // The friend list is saved every time this screen opens.
                InfoMyChar.SaveFriendList();
                break;

            case ELobbyType.eLobbyType_Check_Mail:
                StartCoroutine(_MailBoxRefreshCheck());
                break;

            case ELobbyType.eLobbyType_Send_Mail:
                m_pSubList.Open_FriendList(false, false);
                break;

            case ELobbyType.eLobbyType_Show_Mail:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadShowMail());
                break;

            case ELobbyType.eLobbyType_Show_Friend_Reception:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadShowFriendReception());
                break;

            case ELobbyType.eLobbyType_ETC:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadETC());
                break;

            case ELobbyType.eLobbyType_Battle:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadBattle());
                break;

            case ELobbyType.eLobbyType_Battle_Friend_Select:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadFriendList(false, false));
                break;

            case ELobbyType.eLobbyType_Search_ID:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadSearchBox());
                break;

            case ELobbyType.eLobbyType_Battle_Ready:
                if (m_pPanelOngameReady == null)
                {
                    CreateOnGameReady();
                }
                m_pPanelOngameReady.OpenScene();
                break;

            case ELobbyType.eLobbyType_Battle_Friend_Ready:
                if (m_pPanelOngameReady == null)
                {
                    CreateOnGameReady();
                }
                m_pPanelOngameReady.OpenScene();
                break;

            case ELobbyType.eLobbyType_Battle_Friend:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadFriendList(false, false));
                break;

            case ELobbyType.eLobbyType_Help_Parent:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadHelpParent());
                break;

            case ELobbyType.eLobbyType_Help_Child:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadHelpChild());
                break;

            case ELobbyType.eLobbyType_Information:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadInformation());
                break;

            case ELobbyType.eLobbyType_GameReady:
                if (m_pPanelOngameReady == null)
                {
                    CreateOnGameReady();
                }
                m_pPanelOngameReady.OpenScene();
                break;

            case ELobbyType.eLobbyType_RobotInfo:
                m_pLobbyBackGround.CloseScene();
                if (m_pInfoRobot == null)
                {
                    CreateRoboInfo();
                }
                m_pInfoRobot.OpenScene();
                break;

            case ELobbyType.eLobbyType_Robo_Box:
                Lobby_Inventory.SetMode(EInventoryMode.eInventoryMode_Storage);
                m_pLobby_Inventory.OpenScene();
                break;

            case ELobbyType.eLobbyType_RobotBook:
                Lobby_Inventory.SetMode(EInventoryMode.eInventoryMode_RobotBook);
                m_pLobby_Inventory.OpenScene();
                break;

			case ELobbyType.eLobbyType_UnitLevelUp:
                Lobby_Inventory.SetMode(EInventoryMode.eInventoryMode_PowerUp);
                m_pLobby_Inventory.OpenScene();
                SetTitleText(StringManager.GetGameString(212001));
                break;

            case ELobbyType.eLobbyType_UnitUpgrade:
                Lobby_Inventory.SetMode(EInventoryMode.eInventoryMode_Upgrade);
                m_pLobby_Inventory.OpenScene();
                SetTitleText(StringManager.GetGameString(213001));
                break;

            case ELobbyType.eLobbyType_UnitSell:
                Lobby_Inventory.SetMode(EInventoryMode.eInventoryMode_Sell);
                m_pLobby_Inventory.OpenScene();
                break;

            case ELobbyType.eLobbyType_TeamSetting:
                Lobby_Inventory.SetMode(EInventoryMode.eInventoryMode_TeamSelect);
                if (m_pLobby_TeamSetting == null)
                {
                    CreateTeamSetting();
                }
                m_pLobby_TeamSetting.OpenScene();
                break;

            case ELobbyType.eLobbyType_GemMarket:
                m_pMainList_Panel.OpenScene();
                // The first-pay message opens over the gem market only for players with no
                // recorded payments.
                OpenFirstPayMessage();
                StartCoroutine(m_pMainList.LoadGemMarket());
                break;

			case ELobbyType.eLobbyType_VipMarket:
				m_pMainList_Panel.OpenScene();
				StartCoroutine(m_pMainList.LoadVipMarket());
				break;
                
            case ELobbyType.eLobbyType_Using_Gem:
                m_pLobby_Using_Gem.ShowMessageBox();
                break;

            case ELobbyType.eLobbyType_Result:
                CreateResultLayer();
                break;

            case ELobbyType.eLobbyType_Operator_Select:
                if (m_pOperatorSelect == null)
                {
                    CreateOperatorSelect();
                }
                m_pOperatorSelect.OpenScene();
                break;

            case ELobbyType.eLobbyType_BattleShip:
                m_pMainList_Panel.OpenScene();
                StartCoroutine(m_pMainList.LoadBattleShipList());
                break;
            case ELobbyType.eLobbyType_BattleShipInfo:
                if (m_pInfoBattleShip == null)
                {
                    CreateBattleShipInfo();
                }
                m_pInfoBattleShip.OpenScene();
                break;
            case ELobbyType.eLobbyType_FriendGacha:
                m_pLobby_GachaMessageBox_v2.ShowNormal(GetGachaMain());
                break;
            
			case ELobbyType.eLobbyType_RareGacha:
                m_pLobby_GachaMessageBox_v2.ShowRare(GetGachaMain());
                break;

            case ELobbyType.eLobbyType_TicketGacha:
                m_pLobby_GachaMessageBox.ShowTicket(GetGachaMain());
                break;

            case ELobbyType.eLobbyType_ZetaTicket:
                m_pLobby_GachaMessageBox.ShowZetaTicket(GetGachaMain());
                break;

            case ELobbyType.eLobbyType_Inquiry:
                if (m_pLobby_User_Password == null)
                {
                    CreateUserPassword();
                }
                m_pLobby_User_Password.OpenBox();
                break;

            case ELobbyType.eLobbyType_Data_Move:
                string strTitle = StringManager.GetGameString(806);

                // Style 5, type 9 message box whose text depends on InfoMyChar.IsDataTranse().
                if (!InfoMyChar.IsDataTranse())
                {
                    CreateMessageBox(strTitle, StringManager.GetGameString(809), 5, 9);
                }
                else
                {
                    CreateMessageBox(strTitle, StringManager.GetGameString(820), 5, 9);
                }
                break;

            case ELobbyType.eLobbyType_AddFriend_Find:
                CreateFindFriend_Add();
                if(m_pFindFriend_Add != null)
                {
                    m_pFindFriend_Add.Show();
                }
                break;

            case ELobbyType.eLobbyType_SpecialGacha:

                // Example: special gacha sub-type 4 gives string 4 * 100 + 3000000 = 3000400.
                SetTitleText(StringManager.GetGameString(InfoMyChar.Info_SpecialGachaEvent * 100 + 3000000));
                m_pLobby_GachaMessageBox.ShowSpecial(GetGachaMain());
                break;

            case ELobbyType.eLobbyType_Static_Coupon:
                if(m_pLobby_Static_Coupon == null)
                {
                    CreateStaticCoupon();
                }
                m_pLobby_Static_Coupon.OpenBox(StringManager.GetGameString(310010), 1);
                break;

            case ELobbyType.eLobbyType_Recommend:
                if(m_pLobby_Recommendation == null)
                {
                    CreateRecommendation();
                }
                m_pLobby_Recommendation.OpenScene();
                break;
			
			case ELobbyType.eLobbuType_KakaoFriend:
				m_pSubList.Open_KakaoFriendList();
				break;

			case ELobbyType.eLobbyType_Achievement:
				m_pMainList_Panel.OpenScene();
				StartCoroutine(m_pMainList.LoadAchievement());
				break;
			
        }
    }

    /// <summary>
    /// Tears down the screen being left. It starts hiding the title, clears list context and closes
    /// what that screen opened. The default case covers every list screen by closing the sort
    /// window if open and then the main list panel. It reads m_eNextLobbyType to tell whether the
    /// next screen is game ready.
    /// </summary>
    public void DestroySetting(ELobbyType eLobbyType)
    {
        if (m_pMainList_Panel == null)
        {
            m_pMainList_Panel = m_pMainList.gameObject.GetComponent<Lobby_Panel>();
        }

        StartCoroutine(m_pLobbyTitle.Show(false));
        ClearContext();

        switch (eLobbyType)
        {
            default:
                if (m_pMainList.GetisSortWndOpen())
                {
                    m_pMainList.OptionPopup();
                }
                m_pMainList_Panel.CloseScene();
                break;

            case ELobbyType.eLobbyType_ColonySelect:
                if (m_pSelectColony == null)
                {
                    CreateSelectColony();
                }

                // Leaving ColonySelect for game ready passes true to CloseScene; any other target
                // passes false.
                if (m_eNextLobbyType == ELobbyType.eLobbyType_GameReady)
                {
                    m_pSelectColony.CloseScene(true);
                }
                else
                {
                    m_pSelectColony.CloseScene(false);
                }
                break;

            case ELobbyType.eLobbyType_LeagueMission:
                if (m_pSelectColony == null)
                {
                    CreateSelectColony();
                }

                if (m_eNextLobbyType == ELobbyType.eLobbyType_GameReady)
                {
                    m_pSelectColony.CloseScene(false);
                }
                else
                {
                    m_pSelectColony.CloseScene(false);
                }

                break;

            case ELobbyType.eLobbyType_LeagueRank:
                if (m_pLobby_LeagueRank == null)
                {
                    CreateLeagueRank();
                }

                // The reference is dropped after closing, so the next visit creates a new panel.
                m_pLobby_LeagueRank.CloseScene();
                m_pLobby_LeagueRank = null;
                break;

            case ELobbyType.eLobbyType_TimeAttack:
                if (m_pSelectColony == null)
                {
                    CreateSelectColony();
                }

                if (m_eNextLobbyType == ELobbyType.eLobbyType_GameReady)
                {
                    m_pSelectColony.CloseScene(false);
                }
                else
                {
                    m_pSelectColony.CloseScene(false);
                }

                break;

            case ELobbyType.eLobbyType_TimeAttackRank_Child:
                if (m_pLobby_TimeAttackRank == null)
                {
                    CreateTimeAttackRank();
                }

                m_pLobby_TimeAttackRank.CloseScene();
                m_pLobby_TimeAttackRank = null;
                break;

            case ELobbyType.eLobbyType_GameReady:
                if(m_pPanelOngameReady != null)
                {
                    m_pPanelOngameReady.CloseScene();
                }

                break;

            case ELobbyType.eLobbyType_Battle_Ready:
            case ELobbyType.eLobbyType_Battle_Friend_Ready:
                if (m_pPanelOngameReady == null)
                {
                    CreateOnGameReady();
                }
                m_pPanelOngameReady.CloseScene();
                break;

            case ELobbyType.eLobbyType_UnitLevelUp:
            case ELobbyType.eLobbyType_UnitUpgrade:
            case ELobbyType.eLobbyType_UnitSell:
            case ELobbyType.eLobbyType_Robo_Box:
                // The four inventory screens share one teardown: the sell popup closes for the
                // sell screen, any power-up or upgrade layer hides, and the inventory closes last.
                if (eLobbyType == ELobbyType.eLobbyType_UnitSell)
                {
                    m_pLobby_Inventory.ClosePopup();
                }
                if (m_pLobby_Inventory_PowerUp != null)
                {
                    m_pLobby_Inventory_PowerUp.Hide();
                }

                if (m_pLobby_Inventroy_Upgrade != null)
                {
                    m_pLobby_Inventroy_Upgrade.Hide();
                }

                // Leaving the robot box saves the inventory and recounts new robots before the
                // count is pushed to the buttons.
                if (eLobbyType == ELobbyType.eLobbyType_Robo_Box)
                {
                    InfoMyChar.SaveInventoryData();
                    InfoMyChar.RefreshInventoryNewCount();
                    RefreshButtonNumber();
                }

                m_pLobby_Inventory.CloseScene();
                

                break;

			case ELobbyType.eLobbyType_RobotBook:
                if (eLobbyType == ELobbyType.eLobbyType_UnitSell)
                {
                    m_pLobby_Inventory.ClosePopup();
                }
                if (m_pLobby_Inventory_PowerUp != null)
                {
                    m_pLobby_Inventory_PowerUp.Hide();
                }

                if (m_pLobby_Inventroy_Upgrade != null)
                {
                    m_pLobby_Inventroy_Upgrade.Hide();
                }
				m_pLobby_Inventory.CloseScene();
				// The inventory mode is set to the dummy value after the robot book closes.
				Lobby_Inventory.SetMode(EInventoryMode.eInventoryMode_Dummy);
				break;

            case ELobbyType.eLobbyType_TeamSetting:
                if (m_pLobby_TeamSetting == null)
                {
                    CreateTeamSetting();
                }
                m_pLobby_TeamSetting.CloseScene();
                break;

            case ELobbyType.eLobbyType_Result:
                break;

            case ELobbyType.eLobbyType_Operator_Select:
                if (m_pOperatorSelect != null)
                {
                    m_pOperatorSelect.CloseScene();
                }
                break;

            case ELobbyType.eLobbyType_BattleShipInfo:
                if (m_pInfoBattleShip != null)
                {
                    m_pInfoBattleShip.CloseScene();
                }
                break;
            case ELobbyType.eLobbyType_FriendGacha:
                m_pLobby_GachaMessageBox_v2.Hide();
                break;
            case ELobbyType.eLobbyType_SpecialGacha:
            case ELobbyType.eLobbyType_TicketGacha:
            case ELobbyType.eLobbyType_ZetaTicket:
                // These three gacha boxes re-enable the lobby buttons when left; the friend and
                // rare boxes only hide.
                SetLobbyButtonActive(true);
                m_pLobby_GachaMessageBox.Hide();
                break;
            case ELobbyType.eLobbyType_RareGacha:
                m_pLobby_GachaMessageBox_v2.Hide();
                break;

            case ELobbyType.eLobbyType_Inventory_Over:
                m_pLobby_Inventory_Over.CloseWnd();
                break;

            case ELobbyType.eLobbyType_Inquiry:
                if (m_pLobby_User_Password == null)
                {
                    CreateUserPassword();
                }
                m_pLobby_User_Password.CloseBox();
                break;

            case ELobbyType.eLobbyType_Data_Move:
                break;

            case ELobbyType.eLobbyType_AddFriend_Find:
                if(m_pFindFriend_Add != null)
                {
                    m_pFindFriend_Add.Hide();
                    m_pFindFriend_Add = null;
                }
                break;

            case ELobbyType.eLobbyType_Static_Coupon:
                m_pLobby_Static_Coupon.CloseBox();
                break;

            case ELobbyType.eLobbyType_Recommend:
                m_pLobby_Recommendation.CloseScene();
                // The recommendation window is destroyed immediately, and the next visit creates
                // it again.
                DestroyImmediate(m_pLobby_Recommendation.gameObject);
                m_pLobby_Recommendation = null;
                break;
        }
    }

    /// <summary>
    /// Endless input loop, started once by LoadImages. Escape runs the back handler and then waits
    /// 1 s; Input.GetKey is true on every frame a key is held, so the pause keeps one press from
    /// repeating. The loop also disables the lobby buttons while chat or achievements are open, and
    /// waits out the VIP, recommendation and mail popups, each followed by a 1 s pause. Escape is
    /// not read during these waits.
    /// </summary>
    IEnumerator KeyUpdate()
    {
        while (true)
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                OnBackButtonClick();

                yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
            }
            // Holding A logs the power-up base selection, with the same 1 s pause.
            if (Input.GetKey(KeyCode.A))
            {
                Debug.Log(Lobby_Inventory_PowerUp.GetSelectBase());

                yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
            }

            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

            // Buttons come back only after chat has closed, followed by a 1 s pause.
            if (GameManager.Instance.m_pChatManager.GetIsOpen())
            {
                SetLobbyButtonActive(false);
                while (GameManager.Instance.m_pChatManager.GetIsOpen())
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
                SetLobbyButtonActive(true);

                yield return StartCoroutine(RUtil._WaitForSecound(1f));
            }

            if (GameManager.Instance.m_pAchieve_Manager.GetIsOpen())
            {
                SetLobbyButtonActive(false);
                while (GameManager.Instance.m_pAchieve_Manager.GetIsOpen())
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
                SetLobbyButtonActive(true);

                yield return StartCoroutine(RUtil._WaitForSecound(1f));
            }

            if(m_pLobby_VIP_Info != null && m_pLobby_VIP_Info.GetIsVIPInfoPopupOpen())
            {
                while (m_pLobby_VIP_Info.GetIsVIPInfoPopupOpen())
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
                yield return StartCoroutine(RUtil._WaitForSecound(1f));
            }

            if(m_pLobby_Recommendation != null && m_pLobby_Recommendation.GetIsRecommendWndOpen())
            {
                while(m_pLobby_Recommendation.GetIsRecommendWndOpen())
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
                yield return StartCoroutine(RUtil._WaitForSecound(1f));
            }

            if(m_pMailPopup != null && m_pMailPopup.GetIsShow())
            {
                while(m_pMailPopup.GetIsShow())
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }
                yield return StartCoroutine(RUtil._WaitForSecound(1f));
            }
        }
    }

    /// <summary>
    /// Starts a gem store purchase. m_bCheckBuy blocks overlapping requests. The buttons are
    /// disabled, and _OnBuyCheckButton waits until EndBuyCheck reports completion. An empty item
    /// string clears m_bCheckBuy again, and the wait coroutine is still started.
    /// </summary>
    void GemBuy(int iType)
    {
        if (m_bCheckBuy)
        {
            return;
        }
        SetLobbyButtonActive(false);
        m_bCheckBuy = true;
        string strItem = DevelopInfo.GetGemString(iType);
        if (strItem.Length > 0)
        {
            GameManager.Instance.m_pAppManager.SendGemStoneBuy(strItem);

        }
        else
        m_bCheckBuy = false;


        // Completion is reset before the waiter starts, so it waits for the next EndBuyCheck call.
        m_bCheckBuyComplete = false;
        StartCoroutine(_OnBuyCheckButton());
    }

    /// <summary>
    /// Maps purchase codes to VIP type and days. Codes 1 to 3 give type 2 for 7, 30 or 90 days;
    /// codes 4 to 6 give type 1 for the same days; other codes pass 0 and 0. Example: 330005
    /// arrives here as 5, giving type 1 for 30 days. The VIP panel then shows the confirmation.
    /// </summary>
    private void VipBuy(int iType)
    {
        int vipType = 0;
        int vipDay = 0;

        switch(iType)
        {
            case 1: vipType = 2; vipDay = 7; break;
            case 2: vipType = 2; vipDay = 30; break;
            case 3: vipType = 2; vipDay = 90; break;
            case 4: vipType = 1; vipDay = 7; break;
            case 5: vipType = 1; vipDay = 30; break;
            case 6: vipType = 1; vipDay = 90; break;
        }

        if(m_pLobby_VIP_Info != null)
        {
            m_pLobby_VIP_Info.Open_VIP_Buy_Confirm(true, vipType, vipDay);
        }
    }

    /// <summary>
    /// Polls every 0.1 s. When the purchase is done, it sets Now to the shop and Next to the gem
    /// market so Update runs a transition that loads the gem market list again, then re-enables the
    /// buttons.
    /// </summary>
    IEnumerator _OnBuyCheckButton()
    {
        while (!m_bCheckBuyComplete)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
        }
        SetNowLobbyType(ELobbyType.eLobbyType_Shop);
        SetNextLobbyType(ELobbyType.eLobbyType_GemMarket);
        SetLobbyButtonActive(true);
    }

    /// <summary>
    /// Static, so it can be called without a lobby reference; strItem is not read.
    /// </summary>
    public static void EndBuyCheck(string strItem)
    {
        m_bCheckBuy = false;
        m_bCheckBuyComplete = true;
    }

    public void SetLobbyButtonSelect(int iButtonNumber)
    {
        m_pMainButton.SetChildSelect(iButtonNumber);
    }

    /// <summary>
    /// Enabling is skipped while the result layer is active; disabling always applies. The value
    /// also becomes the static back-button flag.
    /// </summary>
    public void SetLobbyButtonActive(bool bIsActive)
    {
        if (bIsActive && m_pLobby_Result != null && m_pLobby_Result.IsActive())
            return;

        m_pLobby_MyInfo.ActiveButton(bIsActive);
        m_pMainButton.SetMainButtonActive(bIsActive);
        m_pLobby_VIP_Info.SetIsActive(bIsActive);

        m_bBackButtonActive = bIsActive;
    }

    /// <summary>
    /// Shows help whose title and contents are looked up by the stored context index, for example
    /// 618101.
    /// </summary>
    private void OnHelp()
    {
        m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameStringTitle(m_iContextIndex), StringManager.GetGameStringContents(m_iContextIndex), 1);
    }

    /// <summary>
    /// Shows the nickname prompt, opens the on-screen keyboard with an empty start text, and starts
    /// CheckNickname to handle the input.
    /// </summary>
    private void OnChangeName()
    {
        StringBuilder pStringContent = new StringBuilder();
        pStringContent.AppendFormat(StringManager.GetGameString(501));

        if (m_pLobbyMessageBox == null)
        {
            CreateLobbyMessageBox();
        }
        m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(502), pStringContent.ToString(), 0, 1);

        m_pKey = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false, false);

        StartCoroutine(CheckNickname());
    }

    /// <summary>
    /// Waits one frame at a time until the keyboard is done or cancelled. The text is cut to
    /// Info.GetMaxNickName() characters and passed through the nickname filter, and an empty result
    /// closes the prompt. Otherwise a confirmation box shows the name. On OK the change is sent to
    /// the server; once the network manager reports m_bOK, the name is stored locally, saved and
    /// passed to GallavelManager.
    /// </summary>
    private IEnumerator CheckNickname()
    {
        while (true)
        {
            yield return null;
            if (m_pKey.done || m_pKey.wasCanceled)
                break;
        }

        string strName = string.Empty;

        if(m_pKey.text.Length > Info.GetMaxNickName())
        {
            m_pKey.text = m_pKey.text.Substring(0, Info.GetMaxNickName());
        }
        GameManager.Instance.m_pFilterManager.CheckNicknameString(m_pKey.text, out strName);
        m_pKey.text = strName;

        // The filter's output replaces the typed text, so a name filtered down to nothing ends
        // here without a request.
        if (m_pKey.text != string.Empty)
        {
            StringBuilder strData = new StringBuilder();
            strData.AppendFormat(StringManager.GetGameString(503), m_pKey.text);

            if (m_pLobbyMessageBox == null)
            {
                CreateLobbyMessageBox();
            }
            m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(502), strData.ToString(), 3, 1);

            // The confirmation runs on the shared message box; its static m_bShow and m_bOK carry
            // the answer.
            while (Lobby_MessageBox.m_bShow)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            if (Lobby_MessageBox.m_bOK)
            {
                GameManager.Instance.ShowLoadingCicle(0, 0, 0, true);

				GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_ChangeNickName(m_pKey.text));
                while (!GameManager.Instance.m_pNetworkManager.m_bOK)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }

                InfoMyChar.Info_Name = m_pKey.text;
                RefreshMyInfo();

                RUtil.SaveNickName();
                GallavelManager.SetNickName(InfoMyChar.Info_Name);

                GameManager.Instance.HideLoadingCicle(false);
            }
        }
        else
        {
            m_pLobbyMessageBox.CloseMessageBox();
        }
    }


    /// <summary>
    /// First of two confirmations: a type 5 box. Delete_IDQuestion opens the second, type 6 box
    /// once the first has closed.
    /// </summary>
    void OnClick_DeleteID()
    {
        if (m_pLobbyMessageBox == null)
        {
            CreateLobbyMessageBox();
        }
        m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(2110), StringManager.GetGameString(2111), 3, 5);
    }

    public void Delete_IDQuestion()
    {
        StartCoroutine(_Delete_IDQuestion());
    }

    private IEnumerator _Delete_IDQuestion()
    {
        while (Lobby_MessageBox.m_bShow)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(2110), StringManager.GetGameString(2112), 3, 6);
    }
    
    public void Send_MoveEvent()
    {
        StartCoroutine(_Send_MoveEvent());
    }

    /// <summary>
    /// Sends the data-move request and waits for the reply and for any open message box. It then
    /// reports success with the UID and the value stored under Player_PrivateKey, success with
    /// string 822, or failure with string 824. After that box closes, the lobby returns to ETC.
    /// </summary>
    private IEnumerator _Send_MoveEvent()
    {
        GameManager.Instance.ShowLoadingCicle(0, 0, 0, true);

        GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_DataMove());
        while (!GameManager.Instance.m_pNetworkManager.m_bOK)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        GameManager.Instance.HideLoadingCicle(false);

        while (Lobby_MessageBox.m_bShow)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        if (GameManager.Instance.m_pPacketParser.m_bServerResult)
        {
            if (InfoMyChar.IsDataTranse())
            {
                string strSuccess = StringManager.GetGameString(821) + "\n\n" + string.Format(StringManager.GetGameString(830), InfoMyChar.Info_UID) + 
                    "\n" + string.Format(StringManager.GetGameString(831), PlayerPrefs.GetString("Player_PrivateKey"));
                m_pLobbyMessageBox.CreateMessageBox(string.Empty, strSuccess);
            }
            else
            {
                m_pLobbyMessageBox.CreateMessageBox(string.Empty, StringManager.GetGameString(822));
            }
        }
        else
        {
            m_pLobbyMessageBox.CreateMessageBox(string.Empty, StringManager.GetGameString(824));
        }

        while (Lobby_MessageBox.m_bShow)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
        m_eNextLobbyType = ELobbyType.eLobbyType_ETC;
    }

    /// <summary>
    /// Resets the account locally. It clears player and colony data, wipes PlayerPrefs except the
    /// listed settings, clears the version flags, switches to the WarmUp step, logs out and resets
    /// favourites, achievements and the robot book.
    /// </summary>
    public void Delete_ID()
    {
        GameManager.Instance.m_bLogoShow = false;
        InfoMyChar.ClearMyInfo();
        InfoMyChar.ResetColonyPlayData();

        // Settings read before DeleteAll and written back after it; the key strings must match the
        // readers exactly, spelling included. Keys that did not exist come back with PlayerPrefs
        // defaults, 0 for integers.
        string strClientVer = PlayerPrefs.GetString("CLIENT_VER");
        int iLanguage = PlayerPrefs.GetInt("Langauge");
        int iSoundBGM = PlayerPrefs.GetInt("Sound_BGM");
        int iSoundEffect = PlayerPrefs.GetInt("Sound_Effect");
        int iShowAttribSprite = PlayerPrefs.GetInt("Ingame_Show_Attrib_Sprite");
        int iShowSkillQuestion = PlayerPrefs.GetInt("Ingame_Show_Skill_Question");
        int iClientLanguageChange = PlayerPrefs.GetInt("ClentLanguageChange");
        int iCacheVer = PlayerPrefs.GetInt("Cache_Ver");

        int[] iLocalize = new int[3];

        // LOCALIZE_00 to LOCALIZE_02 are kept; a key that did not exist is written back as 0.
        for (int i = 0; i < 3; i++)
        {
            iLocalize[i] = 0;
            if (PlayerPrefs.HasKey(string.Format("LOCALIZE_{0:00}", i)))
                iLocalize[i] = PlayerPrefs.GetInt(string.Format("LOCALIZE_{0:00}", i));
        }

        PlayerPrefs.DeleteAll();

        PlayerPrefs.SetString("CLIENT_VER", strClientVer);
        PlayerPrefs.SetInt("Langauge", iLanguage);
        PlayerPrefs.SetInt("Sound_BGM", iSoundBGM);
        PlayerPrefs.SetInt("Sound_Effect", iSoundEffect);
        PlayerPrefs.SetInt("Ingame_Show_Attrib_Sprite", iShowAttribSprite);
        PlayerPrefs.SetInt("Ingame_Show_Skill_Question", iShowSkillQuestion);
        PlayerPrefs.SetInt("ClentLanguageChange", iClientLanguageChange);
        PlayerPrefs.SetInt("Cache_Ver", iCacheVer);

        for(int i = 0; i < 3; i++)
        {
            PlayerPrefs.SetInt(string.Format("LOCALIZE_{0:00}", i), iLocalize[i]);
        }

        GameManager.m_bIsServerVersionGet = false;
        GameManager.m_bIsClientVersionGet = false;

        GameManager.Instance.SetNextGame(GameManager.eGameStep.WarmUp);
        GameManager.Instance.SetLogout();
        GameManager.Instance.m_pFavorite_Manager.ClearRobotFavorite();
        GameManager.Instance.m_pAchieve_Manager.ResetData();
		GameManager.Instance.m_pRobotBookManager.ResetRobotBook();
    }

    void OnCopyRight()
    {
        if (m_pLobbyMessageBox == null)
        {
            CreateLobbyMessageBox();
        }
        m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(511), StringManager.GetGameString(512), 1);
    }

    void OnCredits()
    {
        if (m_pLobbyMessageBox == null)
        {
            CreateLobbyMessageBox();
        }
        m_pLobbyMessageBox.CreateMessageBox(StringManager.GetGameString(521), StringManager.GetGameString(522), 1);
    }

    /// <summary>
    /// Closes the inventory before showing the power-up layer; ShowUpgrade does the same for the
    /// upgrade layer.
    /// </summary>
    public void ShowPowerUp()
    {
        m_pLobby_Inventory.CloseScene();
        CreatePowerUpLayer();
    }

    public void ShowUpgrade()
    {
        m_pLobby_Inventory.CloseScene();
        CreateUpgradeLayer();
    }

    public void ShowPowerUpAnimation()
    {
        if (m_pInventroyAnimation == null)
            return;
        
        m_pInventroyAnimation.Start_InventoryPowerUpAnimation();
    }

    /// <summary>
    /// Starts the server upgrade sequence only when the animation manager was found in
    /// ObjectSetting.
    /// </summary>
    public void SendUpgradeCheck()
    {
        if (m_pInventroyAnimation == null)
            return;
        

        StartCoroutine_Upgrade();
    }

    void ShowUpgradeAnimation()
    {
        if (m_pInventroyAnimation == null)
            return;
        
        m_pInventroyAnimation.Start_InventoryUpgradeAnimation();
    }

    void StartCoroutine_Upgrade()
    {
        StartCoroutine(InventoryUpgradeAnimation());
    }

    /// <summary>
    /// Sends the upgrade of m_lBase with m_lMatrial, the target and the price. After the network
    /// manager reports m_bOK, a failed reply shows the upgrade layer again, while success plays the
    /// animation and tells the layer. The profile is refreshed in both cases.
    /// </summary>
    private IEnumerator InventoryUpgradeAnimation()
    {
        yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

        // The leader flag is 1 when the base robot is the current leader, and 0 otherwise.
        int iLeader = InfoMyChar.GetLeaderRobot() == m_pLobby_Inventroy_Upgrade.m_lBase ? 1 : 0;

        GameManager.Instance.ShowLoadingCicle(0, 0, 0, true);

        GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_UpgradeRobot(
            m_pLobby_Inventroy_Upgrade.m_lBase, 
            m_pLobby_Inventroy_Upgrade.m_lMatrial,
			m_pLobby_Inventroy_Upgrade.m_iTarget,
			m_pLobby_Inventroy_Upgrade.m_iUpgradePrice,
			iLeader
			));

        while (!GameManager.Instance.m_pNetworkManager.m_bOK)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
		GameManager.Instance.HideLoadingCicle(false);

		if (!PacketParser.m_bRecvSuccess)
		{
            // 서버에서 오류가 발생한 경우 돌아가도록 수정
            m_pLobby_Inventroy_Upgrade.Show();
        }
		else
		{
            ShowUpgradeAnimation();
            m_pLobby_Inventroy_Upgrade.Recv_SuccessUpgrade();
        }

        RefreshMyInfo(false);
	}

    public void ShowPowerUpAnimationNext()
    {
        CreatePowerUpLayer();
    }

    public void ShowUpgradeAnimationNext()
    {
        m_pLobby_Inventory.OpenScene();
    }

    public void DestroyInventorySelectPopup()
    {
        if(m_pInventoryPopup != null)
        {
            m_pInventoryPopup.Show(false);
        }
    }

    /// <summary>
    /// Destroys the friend popup so the next CreateFriendPopup builds a new one. With bRefresh on
    /// the friend list screen, the list is rebuilt.
    /// </summary>
    public void DestroyFriendPopup(bool bRefresh)
    {
        if (m_pFriendPopup != null)
        {
            Destroy(m_pFriendPopup.gameObject);
            m_pFriendPopup = null;
        }

        if (bRefresh && m_eNowLobbyType == ELobbyType.eLobbyType_Friend_List)
        {
            m_pSubList.Refresh_FriendList(false, false);
        }
    }

    public void DestroyBattleShipPopup()
    {
        if (m_pBattleShipPopup != null)
        {
            m_pBattleShipPopup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Both team-setting forwards require the panel to exist already; they do not create it.
    /// </summary>
    public void SetTeamSettingSlot(int iIndex)
    {
        m_pLobby_TeamSetting.SetSelectBoxSlot(iIndex);
    }

    public void SetTeamSettingSetPartyMember(int iSlot)
    {
        m_pLobby_TeamSetting.SetSelectPartyMember(iSlot);
    }

    /// <summary>
    /// Called when the result screen ends. During the tutorial it only hides the title. Otherwise
    /// an over-limit inventory opens the over window, a last colony in the 8000s returns to the
    /// league menu, one from 1000000 to 1000999 returns to time attack (1000031 / 1000 = 1000), and
    /// anything else returns to the last colony list. The buttons are then re-enabled.
    /// </summary>
    public void ResultEnd()
    {
        InfoMyChar.m_bisWaitResult = false;

        if (InfoMyChar.m_iTutorialProcess != -1)
        {
            StartCoroutine(m_pLobbyTitle.Show(false));
            return;
        }
        else
        {
            if(InfoMyChar.GetIsOverInventory())
            {
                m_pLobby_Inventory_Over.OpenWnd(1);
            }
            else if (InfoMyChar.Info_LastEntranceColony / 1000 == 8)
            {
                m_eNextLobbyType = ELobbyType.eLobbyType_BattleMenu_League;
            }
            else if (InfoMyChar.Info_LastEntranceColony / 1000 == 1000)
            {
                m_eNextLobbyType = ELobbyType.eLobbyType_BattleMenu_TimeAtk;
            }
            else
            {
                m_eNextLobbyType = m_eSelectedColonyList;
            }
        }

        SetLobbyButtonActive(true);
    }

    /// <summary>
    /// Mouse position relative to the screen centre, divided by Info.fScaleRate. On 1280 by 720, a
    /// mouse at (740, 360) gives (100, 0) before scaling. m_vScreen holds the centre only after
    /// Initialize has run.
    /// </summary>
    public static Vector3 GetMousePositionToLocal()
    {
            Vector3 v = Input.mousePosition - m_vScreen;
            v /= Info.fScaleRate;

            return v;
    }

    public void ShowVipBuff()
    {
        if(m_pLobby_VIP_Info != null)
        {
            m_pLobby_VIP_Info.ShowBuff();
        }
    }

    /// <summary>
    /// Shows the login bonus only while InfoMyChar.m_bIsCheckLogin is unset, and sets that flag
    /// right after the popup appears. WaitForCheckLogInInfo then waits for the popup to close
    /// before showing the VIP buff and the colony list.
    /// </summary>
    public void CheckLoginEvent()
    {
        if (InfoMyChar.m_bIsCheckLogin)
            return;

        GameObject Prefab = Resources.Load("Prefeb/Lobby/LogIn_Bonus") as GameObject;
        GameObject gmObject = Instantiate(Prefab) as GameObject;

        gmObject.transform.parent = m_pPopupTrans;
        gmObject.transform.localScale = Vector3.one;
        gmObject.transform.localPosition = Vector3.zero;

        m_pLobbyLoginBonus = gmObject.GetComponent<Lobby_Login_Bonus>();
        m_pLobbyLoginBonus.ShowBonus();

        InfoMyChar.m_bIsCheckLogin = true;

        StartCoroutine(WaitForCheckLogInInfo());
    }

    /// <summary>
    /// Beginner version with its own flag. Its wait coroutine only waits for the popup to close and
    /// moves to no screen.
    /// </summary>
    public void CheckLoginBeginnerEvent()
    {
        if (InfoMyChar.m_bIsCheckBeginnerLogin)
            return;

        GameObject Prefab = Resources.Load("Prefeb/Lobby/LogIn_Bonus_Beginer") as GameObject;
        GameObject gmObject = Instantiate(Prefab) as GameObject;

        gmObject.transform.parent = m_pPopupTrans;
        gmObject.transform.localScale = Vector3.one;
        gmObject.transform.localPosition = Vector3.zero;

        m_pLobbyLoginBonus_Beginner = gmObject.GetComponent<Lobby_Login_Bonus_NewBeginner>();
        m_pLobbyLoginBonus_Beginner.ShowBonus();

        InfoMyChar.m_bIsCheckBeginnerLogin = true;

        StartCoroutine(WaitForCheckBeginerLogInInfo());
    }

    /// <summary>
    /// Polls the popup every 0.1 s; once it closes, this shows the VIP buff and presses the colony
    /// button.
    /// </summary>
    IEnumerator WaitForCheckLogInInfo()
    {
        while (m_pLobbyLoginBonus.m_bShow)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));

        }

        ShowVipBuff();

        OnButtonClick(1);
    }

    IEnumerator WaitForCheckBeginerLogInInfo()
    {
        while (m_pLobbyLoginBonus_Beginner.m_bShow)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.1f));

        }
    }


    public void OnStartClick()
    {
        GameManager.Instance.OnBattleStartButtonClick(this, true);
    }

    /// <summary>
    /// Shows message 738 and re-enables the game ready button.
    /// </summary>
    public void Recv_LeaderSettingError()
    {
        CreateMessageBox(string.Empty,StringManager.GetGameString(738), 4, 1);

        if (m_pLobby_GameReady != null)
        {
            m_pLobby_GameReady.EnableGameReadyButton();
        }
    }

    /// <summary>
    /// Shows the same message and re-enables the game ready button; when bOK is false, the loading
    /// progress is also set to 1.0.
    /// </summary>
    public void Recv_StartClick(bool bOK)
    {
        CreateMessageBox(string.Empty, StringManager.GetGameString(738), 4, 1);

        if (m_pLobby_GameReady != null)
        {
            m_pLobby_GameReady.EnableGameReadyButton();
        }

        if (bOK == false)
        {
            GameManager.Instance.SetLoadingPer(1.0f);
        }
    }
	
	/// <summary>
	/// Only sets the pending type; ChangeSetting builds the friend search popup during the
	/// transition.
	/// </summary>
	public void CreateFriendAdd()
	{
		m_eNextLobbyType = ELobbyType.eLobbyType_AddFriend_Find;
	}
    
    /// <summary>
    /// The option prefab comes from Prefeb/Public at z -150, and its component sits on the Option
    /// child. It is created once and shown on each call.
    /// </summary>
    private void OptionShow()
    {
        if(m_pLobbyOption == null)
        {
            GameObject Prefab = Resources.Load("Prefeb/Public/Option") as GameObject;
            GameObject gmObject = Instantiate(Prefab) as GameObject;

            gmObject.transform.parent = m_pBaseTrans;
            gmObject.transform.localPosition = new Vector3(0, 0, -150);
            gmObject.transform.localScale = Vector3.one;

            m_pLobbyOption = gmObject.transform.Find("Option").GetComponent<Lobby_Option>();
        }

        m_pLobbyOption.Show(true);
    }

    /// <summary>
    /// Refreshes the new-robot badge. After the tutorial (step -1), it shows the box again for the
    /// gacha screen currently shown; during the tutorial it hides the title.
    /// </summary>
    public void RareGachaShow()
    {
        if (m_pMainButton != null)
        {
            m_pMainButton.SetNewUnitCount(InfoMyChar.m_iInventoryNewRobotCount);
        }

        if(InfoMyChar.m_iTutorialProcess == -1)
        {
            if (m_eNowLobbyType == ELobbyType.eLobbyType_RareGacha)
            {
                m_pLobby_GachaMessageBox_v2.ShowRare(GetGachaMain());
            }
            else if(m_eNowLobbyType == ELobbyType.eLobbyType_FriendGacha)
            {
                m_pLobby_GachaMessageBox_v2.ShowNormal(GetGachaMain());
            }
            else if (m_eNowLobbyType == ELobbyType.eLobbyType_SpecialGacha)
            {
                m_pLobby_GachaMessageBox.ShowSpecial(GetGachaMain());
            }
            else if (m_eNowLobbyType == ELobbyType.eLobbyType_TicketGacha)
            {
                m_pLobby_GachaMessageBox.ShowTicket(GetGachaMain());
            }
            else if (m_eNowLobbyType == ELobbyType.eLobbyType_ZetaTicket)
            {
                m_pLobby_GachaMessageBox.ShowZetaTicket(GetGachaMain());
            }
        }
        else
        {
            HideTitle();
        }
    }

    /// <summary>
    /// Waits for the quit dialog. On yes, it fades the music, moves to WarmUp and sets Now and Next
    /// both to Size, so Update starts no more transitions. The dialog is destroyed in both cases.
    /// </summary>
    private IEnumerator _DialogOpen()
    {
        while(GameManager.Instance.GetIsDialogOpen())
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        if (GameManager.Instance.GetDialogResult())
        {
            GameManager.Instance.FadeOutBGM();
            GameManager.Instance.SetNextGame(GameManager.eGameStep.WarmUp);
            m_eNowLobbyType = ELobbyType.eLobbyType_Size;
            m_eNextLobbyType = ELobbyType.eLobbyType_Size;
        }

        GameManager.Instance.DestroyDialogBox();
    }
    
    /// <summary>
    /// The two waits follow the transition to Size that OnContextClick requested: first until it
    /// starts (the flag goes false), then until it ends, so the title changes below are not
    /// overwritten by it. On yes, the URL from string 9206 opens; after 0.5 s the event is reported
    /// to the server, and once m_bOK is reported the FaceBook pref is set to 1. Both outcomes
    /// re-enable the buttons and return to the shop.
    /// </summary>
    private IEnumerator _FaceBook()
    {
        while (m_bCanChangeScene)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        while (!m_bCanChangeScene)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pLobbyTitle.SetTitleType(ETitleType.eTitleType_Long_Back);
        SetTitleText(StringManager.GetGameString(3012));
        GameManager.Instance.OpenDialog(StringManager.GetGameString(3012), StringManager.GetGameString(3013), StringManager.GetGameString(50003), StringManager.GetGameString(50004));

        while(GameManager.Instance.GetIsDialogOpen())
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        if(GameManager.Instance.GetDialogResult())
        {
            Application.OpenURL(StringManager.GetGameString(9206));
            GameManager.Instance.ShowLoadingCicle(0f, 0f, 0f, false);
            yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
            GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_FacebookLikeEventUse());
            while (!GameManager.Instance.m_pNetworkManager.m_bOK)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            GameManager.Instance.HideLoadingCicle(false);
            PlayerPrefs.SetInt("FaceBook", 1);
            CreateMessageBox(StringManager.GetGameString(3012), StringManager.GetGameString(9507), 1, 1);
        }

        SetLobbyButtonActive(true);
        m_eNextLobbyType = ELobbyType.eLobbyType_Shop;
        GameManager.Instance.DestroyDialogBox();
        RefreshMyInfo();
    }

    /// <summary>
    /// Same flow as _FaceBook with strings 3014, 3015 and 9207, the Twitter request and the Twitter
    /// pref.
    /// </summary>
    private IEnumerator _Twitter()
    {
        while (m_bCanChangeScene)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        while (!m_bCanChangeScene)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pLobbyTitle.SetTitleType(ETitleType.eTitleType_Long_Back);
        SetTitleText(StringManager.GetGameString(3014));
        GameManager.Instance.OpenDialog(StringManager.GetGameString(3014), StringManager.GetGameString(3015), StringManager.GetGameString(50003), StringManager.GetGameString(50004));

        while (GameManager.Instance.GetIsDialogOpen())
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        if (GameManager.Instance.GetDialogResult())
        {
            Application.OpenURL(StringManager.GetGameString(9207));
            GameManager.Instance.ShowLoadingCicle(0f, 0f, 0f, false);
            yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
            GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_TwitterFollowEventUse());
            while (!GameManager.Instance.m_pNetworkManager.m_bOK)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            GameManager.Instance.HideLoadingCicle(false);
            PlayerPrefs.SetInt("Twitter", 1);
            CreateMessageBox(StringManager.GetGameString(3014), StringManager.GetGameString(9507), 1, 1);
        }

        SetLobbyButtonActive(true);
        m_eNextLobbyType = ELobbyType.eLobbyType_Shop;
        GameManager.Instance.DestroyDialogBox();
        RefreshMyInfo();
    }

    /// <summary>
    /// Same flow as _FaceBook with strings 3016, 3017 and 9208, the YouTube request and the YouTube
    /// pref.
    /// </summary>
    private IEnumerator _YouTube()
    {
        while (m_bCanChangeScene)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        while (!m_bCanChangeScene)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        m_pLobbyTitle.SetTitleType(ETitleType.eTitleType_Long_Back);
        SetTitleText(StringManager.GetGameString(3016));
        GameManager.Instance.OpenDialog(StringManager.GetGameString(3016), StringManager.GetGameString(3017), StringManager.GetGameString(50003), StringManager.GetGameString(50004));

        while (GameManager.Instance.GetIsDialogOpen())
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        if (GameManager.Instance.GetDialogResult())
        {
            Application.OpenURL(StringManager.GetGameString(9208));
            GameManager.Instance.ShowLoadingCicle(0f, 0f, 0f, false);
            yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
            GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_YouTubeEventUse());
            while (!GameManager.Instance.m_pNetworkManager.m_bOK)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }
            GameManager.Instance.HideLoadingCicle(false);
            PlayerPrefs.SetInt("YouTube", 1);
            CreateMessageBox(StringManager.GetGameString(3016), StringManager.GetGameString(9507), 1, 1);
        }

        SetLobbyButtonActive(true);
        m_eNextLobbyType = ELobbyType.eLobbyType_Shop;
        GameManager.Instance.DestroyDialogBox();
        RefreshMyInfo();
    }

    public void SetShowRollingScript(bool bShow)
    {
        m_pPanelRolling.SetVisible(bShow);
    }

    public void RefreshVipIcon()
    {
        if (m_pLobby_VIP_Info != null)
        {
            m_pLobby_VIP_Info.SetIcon();
        }
    }

    /// <summary>
    /// Shown only while Info_iPayedCount is 0 or less. The scroll box is created if needed, styled
    /// and opened, and its waiter disables the buttons until it closes.
    /// </summary>
    private void OpenFirstPayMessage()
    {
        if(InfoMyChar.Info_iPayedCount > 0)
        {
            return;
        }
        if(m_pMessageBox_Scroll == null)
        {
            CreateMessageBox_Scroll();
        }
        m_pMessageBox_Scroll.SetBoxPos(Vector3.zero);
        m_pMessageBox_Scroll.SetTitle(StringManager.GetGameString(95));
        m_pMessageBox_Scroll.SetContext(StringManager.GetGameString(96));
        m_pMessageBox_Scroll.SetBoxScaleY(300);
        m_pMessageBox_Scroll.SetStyle(3, true);
        m_pMessageBox_Scroll.OpenBox();
        StartCoroutine(_WaitCloseFirstPayMessage());
    }

    /// <summary>
    /// Waits for the box to report open before waiting for it to close, so the close loop cannot
    /// end before the box has opened. The box is then destroyed and the field cleared, so the next
    /// first-pay message creates a new one.
    /// </summary>
    private IEnumerator _WaitCloseFirstPayMessage()
    {
        SetLobbyButtonActive(false);

        while(!m_pMessageBox_Scroll.GetIsOpen())
        {
            yield return new WaitForEndOfFrame();
        }

        while (m_pMessageBox_Scroll.GetIsOpen())
        {
            yield return new WaitForEndOfFrame();
        }

        SetLobbyButtonActive(true);

        DestroyImmediate(m_pMessageBox_Scroll.gameObject);
        m_pMessageBox_Scroll = null;
    }
	
	/// <summary>
	/// Fetches mail from the server only when InfoMyChar asks for a refresh. A failed receive
	/// counts as error -1; otherwise the server's message code is used, and non-zero codes are
	/// logged. The mail list opens in every case.
	/// </summary>
	private IEnumerator _MailBoxRefreshCheck()
	{
        if (InfoMyChar.GetIsMailBoxRefresh())
        {
            GameManager.Instance.ShowLoadingCicle(0f, 0f, 0f, true);
            GameManager.Instance.m_pNetworkManager.SendWork(GameManager.Instance.m_pPacketParser.Send_GetMail());

            while (!GameManager.Instance.m_pNetworkManager.m_bOK)
            {
                yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
            }

            int m_iErrorCode = 0;
            if (!PacketParser.m_bRecvSuccess)
            {
                m_iErrorCode = -1;
            }
            else
            {
                m_iErrorCode = GameManager.Instance.m_pPacketParser.m_iErrorMessage;
            }
            if (m_iErrorCode != 0)
            {
                Debug.LogError("*** Server return error message : " + m_iErrorCode);
            }
            GameManager.Instance.HideLoadingCicle(false);
        }

        m_pSubList.Open_MailList();
	}
}

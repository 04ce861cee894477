/*
 * Runs a lobby capsule-machine screen that the player cranks by dragging a lever, and then shows
 * the prizes that drop out. Show caches child nodes through Initialize, stores the pull count,
 * machine type and box index, and starts _Show. _Show loads that type's atlases, skins the
 * sprites, resets the lever state and starts the blinking arrow hint. Pressing the lever starts
 * CheckLever, which adds pointer movement into m_fTotalRotate. CheckEnd polls that total and, at
 * -360, starts AnimationGachaDrop, which animates the eggs, shows each result through the lobby
 * manager, and ends by calling Show(false), which destroys this object.
 */
using UnityEngine;
using System.Collections;

public class Lobby_Gacha : OnClick_Parent
{
    /// <summary>
    /// Root "Base" node; Initialize finds every other part relative to it, and Show or _Show
    /// toggles its active state.
    /// </summary>
    private Transform m_pTransform_Base;

    /// <summary>
    /// Sprites whose atlases depend on the machine type; a LoadAtlas variant fills them in, and
    /// OnDestroy clears them.
    /// </summary>
    private UISprite m_pSprite_Arrow;
    private UISprite m_pSprite_Arrow2;
    private UISprite m_pSprite_Body;
    private UISprite m_pSprite_Dummy;
    private UISprite m_pSprite_Glass;
    private UISprite m_pSprite_Gear1;
    private UISprite m_pSprite_Gear2;
    private UISprite m_pSprite_Lever;
    private UISprite m_pSprite_FrontPump;
    private UISprite m_pSprite_FrontDoor;
    private UISprite m_pSprite_Notice;
    private UISprite m_pSprite_BackGround;

    /// <summary>
    /// Gate node holding the front pump and door sprites; it is hidden for machine type 0 and shown
    /// for the other types.
    /// </summary>
    private Transform m_pTransfrom_Door;

    /// <summary>
    /// Request flag for the arrow hint loop. AnimateArrow keeps running while it is set.
    /// </summary>
    private bool m_bAnimationArrow;
    /// <summary>
    /// True while an AnimateArrow coroutine is running; callers check it so that only one loop runs
    /// at a time.
    /// </summary>
    private bool m_bAnimationArrow_Animate;

    /// <summary>
    /// True while the lever is held. CheckLever loops only while it is set.
    /// </summary>
    private bool m_bPressLever;
    /// <summary>
    /// Pointer position in local space at the previous lever sample. It is the reference point for
    /// the next angle delta.
    /// </summary>
    private Vector3 m_pStartPos;
    /// <summary>
    /// Angle of m_pStartPos around the lever pivot. It is recomputed before each sample.
    /// </summary>
    private float m_fBaseRotate;
    /// <summary>
    /// Accumulated lever turn. It only decreases, is clamped at -360, and the pull completes when
    /// it reaches that value.
    /// </summary>
    private float m_fTotalRotate;

    /// <summary>
    /// Set at the end of each LoadAtlas variant and cleared in OnDestroy.
    /// </summary>
    private bool m_bResourceLoadComplete;

    private bool m_bAnimationLever;
    /// <summary>
    /// True while a CheckLever coroutine is running; OnChildPress checks it so a second one is not
    /// started.
    /// </summary>
    private bool m_bAnimationLever_Animate;

    private Transform m_pTransfrom_Lever;
    private Transform m_pTransfrom_Gear;

    /// <summary>
    /// Set by CheckEnd once the full turn is done. After that, presses no longer record a start
    /// point, and releases no longer restart the arrow hint, until DataInitialize clears it.
    /// </summary>
    private bool m_bEndLeverUse;
    /// <summary>
    /// Guards CheckEnd so that repeated DataInitialize calls start only one polling coroutine.
    /// </summary>
    private bool m_bCheckEndStart;

    /// <summary>
    /// Only the exact value 10 selects the multi-egg path in AnimationGachaDrop; any other value
    /// plays the single-egg path.
    /// </summary>
    public int m_iGachaChance = 0; // add quantity

    /// <summary>
    /// One slot per "EggNN" child. Initialize fills all 11 slots. The multi path uses every slot;
    /// the single path uses only slot 0.
    /// </summary>
    private Lobby_Gacha_Item[] m_pItem = new Lobby_Gacha_Item[11];

    // add get quantity
    public static int m_iShowItemNum = 0;		// get item show number
    /// <summary>
    /// These fields are static, so their values outlive any single machine instance and are exposed
    /// through the get/set pairs further down.
    /// </summary>
    public static int m_iShowEggNum = 0;		// get egg number
    public static bool m_bIsRolling = true;		// get item show check
    public static bool m_bIsGacha = false;		// get ten item show check

    // v1.1 gacha quantity
    private int m_iGachaBoxIndex = 0;

    /// <summary>
    /// Makes Initialize run its lookups only once per instance.
    /// </summary>
    private bool m_bIsInit = false;
    /// <summary>
    /// Visibility requested by the latest Show call. _Show reads it again only after its atlas
    /// loads have finished.
    /// </summary>
    private bool m_bShow = false;
    /// <summary>
    /// Selects the switch branch in _Show and the atlas set it loads. Values above 0 also get the
    /// Arrow2 fill animation on drop.
    /// </summary>
    private int m_iMachineType = 0;

    // get MachineType function ( 0 : coin / 1 : pluscoin / 2 : mecha_custom_coupon / 3 : mecha_custom_star_coupon / 4 : mecha_custom_zeta_coupon

    private UI_LobbyManager m_pLobbyManager;

    /// <summary>
    /// True from the start of AnimationGachaDrop, after its first 0.5 s wait, until its last line
    /// runs.
    /// </summary>
    public bool m_bIsAction;

    /// <summary>
    /// Set when OnDestroy runs for an initialized instance.
    /// </summary>
    private bool m_bDestroying = false;

    /// <summary>
    /// Caches every child node and component this class touches. Each public entry point calls it
    /// first, because Show, a click or a press can arrive in any order. If an expected child is
    /// missing, the chained Find/GetComponent calls fail with a null reference.
    /// </summary>
    private void Initialize()
    {
        if (m_bIsInit)
        {
            return;
        }

        GameManager.Instance.m_pLocalizeManager.SetFont( gameObject );

        m_pTransform_Base = transform.Find( "Base" );
        m_pSprite_Arrow = m_pTransform_Base.Find( "Lever" ).Find( "Arrow" ).GetComponent<UISprite>();
        m_pSprite_Arrow2 = m_pTransform_Base.Find( "Main" ).Find( "Arrow2" ).GetComponent<UISprite>();
        m_pTransfrom_Lever = m_pTransform_Base.Find( "Lever" );
        m_pTransfrom_Gear = m_pTransform_Base.Find( "Gear" );
        m_pSprite_Body = m_pTransform_Base.Find( "Main/Sprite_Main" ).GetComponent<UISprite>();
        m_pSprite_Glass = m_pTransform_Base.Find( "Main/Sprite_Glass" ).GetComponent<UISprite>();
        m_pSprite_Dummy = m_pTransform_Base.Find( "Dummy/Sprite" ).GetComponent<UISprite>();
        m_pSprite_Gear1 = m_pTransfrom_Gear.Find( "Gear" ).GetComponent<UISprite>();
        m_pSprite_Gear2 = m_pTransform_Base.Find( "Main/Sprite_Lever" ).GetComponent<UISprite>();
        m_pSprite_Lever = m_pTransfrom_Lever.Find( "Lever" ).GetComponent<UISprite>();

        m_pTransfrom_Door = m_pTransform_Base.Find( "Main/Gate" );
        m_pSprite_FrontPump = m_pTransfrom_Door.Find( "Sprite_Pump" ).GetComponent<UISprite>();
        m_pSprite_FrontDoor = m_pTransfrom_Door.Find( "Sprite_Gate" ).GetComponent<UISprite>();
        m_pSprite_Notice = m_pTransform_Base.Find( "NoticeBackGround" ).GetComponent<UISprite>();
        m_pSprite_BackGround = m_pTransform_Base.Find( "Back/SpriteBackGround" ).GetComponent<UISprite>();

        // The "{0:00}" format zero-pads the index to two digits, so i = 3 looks up "Egg03", and
        // the loop covers Egg00 through Egg10.
        for ( int i = 0; i < MAX_GACHA_ITEM_COUNT; ++i )
        {
            m_pItem[i] = m_pTransform_Base.Find( string.Format( "Egg{0:00}", i ) ).Find( "Egg" ).GetComponent<Lobby_Gacha_Item>();
        }

        // Show and AnimationGachaDrop use this lobby manager, found from the parent, to lock
        // input, show prizes and destroy the machine.
        RUtil.GetLobbyManager( this.transform.parent, out m_pLobbyManager );

        m_pTransform_Base.gameObject.SetActive( true );

        m_bIsInit = true;
    }

    /// <summary>
    /// Egg slot count. It matches the length of m_pItem and the 0..10 loop in AnimationGachaDrop.
    /// </summary>
    const int MAX_GACHA_ITEM_COUNT = 11;

    /// <summary>
    /// Atlas loader for machine types 0 and 1. After one short wait, it polls the asset bundle
    /// manager every 0.01 s for each atlas in turn and assigns each one as soon as it is available.
    /// It sets m_bResourceLoadComplete only after all four have loaded. If an atlas never becomes
    /// available, the coroutine keeps polling, and _Show, which waits on it, never continues.
    /// </summary>
    IEnumerator LoadAtlas()
    {
        yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        UIAtlas pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Lobby_Gacha_Back", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_BackGround.atlas = pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_Glass", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_Glass.atlas = pAtlas;
        m_pSprite_Dummy.atlas = pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_Body", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_Body.atlas = pAtlas;
        m_pSprite_FrontPump.atlas = pAtlas;
        m_pSprite_Notice.atlas = pAtlas;
        
        // In this variant the gear atlas skins the lever, both gears, both arrows and the door.
        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_Gear", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_Lever.atlas = pAtlas;
        m_pSprite_Gear1.atlas = pAtlas;
        m_pSprite_Gear2.atlas = pAtlas;
        m_pSprite_Arrow.atlas = pAtlas;
        m_pSprite_Arrow2.atlas = pAtlas;
        m_pSprite_FrontDoor.atlas = pAtlas;

        m_bResourceLoadComplete = true;
    }

    // add Gacha
    IEnumerator LoadAtlas_MechaGirl()
    {
        yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        UIAtlas pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_Glass", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_Glass.atlas = pAtlas;
        m_pSprite_Dummy.atlas = pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Lobby_Gacha_Back", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_BackGround.atlas = pAtlas;
        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_Mechagirl", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_Body.atlas = pAtlas;
        m_pSprite_FrontPump.atlas = pAtlas;
        m_pSprite_Notice.atlas = pAtlas;
        m_pSprite_Lever.atlas = pAtlas;
        m_pSprite_Gear1.atlas = pAtlas;
        m_pSprite_Gear2.atlas = pAtlas;
        m_pSprite_Arrow.atlas = pAtlas;
        m_pSprite_FrontDoor.atlas = pAtlas;
        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_Gear", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_Arrow2.atlas = pAtlas;
        m_bResourceLoadComplete = true;
    }

    // add Gacha_Ticket
    IEnumerator LoadAtlas_Ticket()
    {
        yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        UIAtlas pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_Glass", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_Glass.atlas = pAtlas;
        m_pSprite_Dummy.atlas = pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Lobby_Gacha_Back", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_BackGround.atlas = pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_ShootingStar", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        m_pSprite_Body.atlas = pAtlas;
        m_pSprite_FrontPump.atlas = pAtlas;
        m_pSprite_Notice.atlas = pAtlas;
        m_pSprite_Lever.atlas = pAtlas;
        m_pSprite_Gear1.atlas = pAtlas;
        m_pSprite_Gear2.atlas = pAtlas;
        m_pSprite_Arrow.atlas = pAtlas;
        m_pSprite_FrontDoor.atlas = pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_Gear", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_Arrow2.atlas = pAtlas;
        m_bResourceLoadComplete = true;
    }

    // add Gacha_Zeta_Ticket
    IEnumerator LoadAtlas_ZetaTicket()
    {
        yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        UIAtlas pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_Glass", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_Glass.atlas = pAtlas;
        m_pSprite_Dummy.atlas = pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Lobby_Gacha_Back", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_BackGround.atlas = pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_Zeta", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }

        m_pSprite_Body.atlas = pAtlas;
        m_pSprite_FrontPump.atlas = pAtlas;
        m_pSprite_Notice.atlas = pAtlas;
        m_pSprite_Lever.atlas = pAtlas;
        m_pSprite_Gear1.atlas = pAtlas;
        m_pSprite_Gear2.atlas = pAtlas;
        m_pSprite_Arrow.atlas = pAtlas;
        m_pSprite_FrontDoor.atlas = pAtlas;

        while ( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_gacha", "Gacha_Gear", out pAtlas ) )
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
        }
        m_pSprite_Arrow2.atlas = pAtlas;
        m_bResourceLoadComplete = true;
    }

    /// <summary>
    /// If Initialize never ran, the sprite fields are still null, so the method returns before
    /// touching them.
    /// </summary>
    void OnDestroy()
    {
        if (m_bIsInit == false)
            return;

        m_bDestroying = true;

        m_pSprite_BackGround.atlas = null;
        m_pSprite_Glass.atlas = null;
        m_pSprite_Dummy.atlas = null;
        m_pSprite_Body.atlas = null;
        m_pSprite_FrontPump.atlas = null;
        m_pSprite_Notice.atlas = null;
        m_pSprite_Lever.atlas = null;
        m_pSprite_Gear1.atlas = null;
        m_pSprite_Gear2.atlas = null;
        m_pSprite_Arrow.atlas = null;
        m_pSprite_Arrow2.atlas = null;
        m_pSprite_FrontDoor.atlas = null;

        // Clears the shared multi-egg flag so that a destroyed machine cannot leave it set for
        // other code that reads getIsGacha.
        setIsGacha( false );
        m_bResourceLoadComplete = false;
    }
    
    /// <summary>
    /// Puts the lever back at its start: zero rotation on lever and gear, zero accumulated turn,
    /// lever unlocked and Arrow2 emptied. It is reached from _Show and from a "Reset" click. It
    /// starts CheckEnd only if none is already polling; an existing CheckEnd keeps running and sees
    /// the reset total.
    /// </summary>
    private void DataInitialize()
    {
        Initialize();

        m_fBaseRotate = 0.0f;
        m_pTransfrom_Lever.localRotation = Quaternion.identity;
        m_pTransfrom_Gear.localRotation = Quaternion.identity;

        m_fTotalRotate = 0.0f;
        m_bEndLeverUse = false;

        m_bPressLever = true;

        m_bAnimationArrow = false;
        m_pSprite_Arrow2.fillAmount = 0.0f;

        // CheckEnd clears this flag when it finishes, so after a completed pull the next
        // DataInitialize starts a fresh poll.
        if (!m_bCheckEndStart)
        {
            m_bCheckEndStart = true;
            StartCoroutine( CheckEnd() );
        }
    }

    // v1.1 gacha quantity
    public void Show(bool bShow , int iBoxIndex , int iMachineType , int iGachaChance )
    {
        // Initialize must run before the branches below, which use m_pTransform_Base and
        // m_pLobbyManager.
        Initialize();

        m_iGachaChance = iGachaChance;

        m_iMachineType = iMachineType;
        m_iGachaBoxIndex = iBoxIndex;
        m_bShow = bShow;

        if ( m_bShow )
        {
            m_pTransform_Base.gameObject.SetActive( true );
            // The inventory overlay and the message box are made unclickable while the machine is
            // open, and clickable again on close.
            m_pLobbyManager.m_pLobby_Inventory_Over.SetIsClickable( false );
            m_pLobbyManager.m_pLobby_GachaMessageBox_v2.SetIsClickable( false );

            StartCoroutine( _Show() );
        }
        else
        {
            m_pLobbyManager.m_pLobby_Inventory_Over.SetIsClickable( true );
            m_pLobbyManager.m_pLobby_GachaMessageBox_v2.SetIsClickable( true );

            // Closing notifies the lobby manager and destroys this object. Unity performs the
            // Destroy at the end of the frame, and OnDestroy then clears the atlases.
            m_pLobbyManager.DestroyGacha();
            Destroy( gameObject );
        }
    }


    /// <summary>
    /// Skins the machine for m_iMachineType once its atlases have loaded, then arms the lever.
    /// Types 0, 1 and 2 also bump an achievement counter; types 3 and 4 do not. Any other type
    /// matches no case, so no atlas is loaded and the sprites keep their current settings.
    /// </summary>
    private IEnumerator _Show()
    {
        switch ( m_iMachineType )
        {
            case 0:
                {
                    Achieve_Manager.m_iCount_Capsule_Helper++;
                    yield return StartCoroutine( LoadAtlas() );
                    m_pSprite_Body.spriteName = "gcha_body01";
                    m_pSprite_Body.MakePixelPerfect();
                    // v1.1 gacha quantity
                    m_pSprite_Glass.spriteName = "gcha_glass";
                    m_pSprite_Glass.width = 397;
                    m_pSprite_Glass.height = 315;
                    m_pSprite_Gear2.gameObject.SetActive( false );
                    m_pSprite_Gear1.gameObject.SetActive( false );
                    m_pSprite_Lever.spriteName = "Dial";
                    // Type 0 hides both gear sprites and the gate, so only the body, glass, dial
                    // and arrows remain.
                    m_pTransfrom_Door.gameObject.SetActive( false );
                }
                break;

            case 1:
                {
                    Achieve_Manager.m_iCount_Capsule_Rare++;
                    yield return StartCoroutine( LoadAtlas() );
                    m_pSprite_Body.spriteName = "gcha_gold_body01";
                    m_pSprite_Body.MakePixelPerfect();
                    // v1.1 gacha quantity
                    m_pSprite_Glass.spriteName = "gcha_gold_glass";
                    m_pSprite_Glass.width = 397;
                    m_pSprite_Glass.height = 364;
                    m_pSprite_Gear2.spriteName = "gcha_gold_body02";
                    m_pSprite_Gear2.gameObject.SetActive( true );
                    m_pSprite_Gear1.spriteName = "Gear_G";
                    m_pSprite_Gear1.gameObject.SetActive( true );
                    m_pSprite_Lever.spriteName = "Dial_G";
                    m_pSprite_FrontDoor.spriteName = "Gate_G";
                    m_pSprite_Dummy.spriteName = "gcha_dummy2";
                    m_pSprite_Dummy.MakePixelPerfect();
                    m_pTransfrom_Door.gameObject.SetActive( true );
                }
                break;

            // add Gacha case 2 : mecha_custom_coupon
            case 2:
                {
                    Achieve_Manager.m_iCount_Capsule_Special++;
                    yield return StartCoroutine( LoadAtlas_MechaGirl() );
                    m_pSprite_Body.spriteName = "gcha_ma_body01";
                    m_pSprite_Body.MakePixelPerfect();
                    // v1.1 gacha quantity
                    m_pSprite_Glass.spriteName = "gcha_ma_glass";
                    // Sliced mode lets the explicit width and height below stretch the glass
                    // sprite instead of scaling it.
                    m_pSprite_Glass.type = UISprite.Type.Sliced ;
                    m_pSprite_Glass.width = 397;
                    m_pSprite_Glass.height = 364;
                    m_pSprite_Gear2.spriteName = "gcha_ma_body02";
                    m_pSprite_Gear2.gameObject.SetActive( true );
                    m_pSprite_Gear1.spriteName = "gcha_ma_gear";
                    m_pSprite_Gear1.gameObject.SetActive( true );
                    m_pSprite_Lever.spriteName = "gcha_ma_lev";
                    m_pSprite_FrontDoor.spriteName = "gcha_ma_body03";
                    m_pTransfrom_Door.gameObject.SetActive( true );
                    m_pSprite_Arrow.spriteName = "gcha_rotation2";
                    m_pSprite_FrontPump.spriteName = "gcha_ma_shokub";

                    m_pSprite_Dummy.spriteName = "gcha_dummy2";
                    m_pSprite_Dummy.MakePixelPerfect();
                }
                break;

            // add Gacha case 3 : mecha_custom_star_coupon
            case 3:
                {
                    yield return StartCoroutine( LoadAtlas_Ticket() );
                    m_pSprite_Body.spriteName = "gcha_st_body01";
                    m_pSprite_Body.MakePixelPerfect();
                    // v1.1 gacha quantity
                    m_pSprite_Glass.spriteName = "gcha_ma_glass";
                    m_pSprite_Glass.type = UISprite.Type.Sliced;
                    m_pSprite_Glass.width = 397;
                    m_pSprite_Glass.height = 364;
                    m_pSprite_Gear2.spriteName = "gcha_st_body02";
                    m_pSprite_Gear2.gameObject.SetActive( true );
                    m_pSprite_Gear1.spriteName = "gcha_st_gear";
                    m_pSprite_Gear1.gameObject.SetActive( true );
                    m_pSprite_Lever.spriteName = "gcha_st_lev";
                    m_pSprite_FrontDoor.spriteName = "gcha_st_body03";
                    m_pTransfrom_Door.gameObject.SetActive( true );
                    m_pSprite_Arrow.spriteName = "gcha_rotation3"; 
                    m_pSprite_FrontPump.spriteName = "gcha_st_shokub";

                    m_pSprite_Dummy.spriteName = "gcha_dummy3";
                    m_pSprite_Dummy.MakePixelPerfect();
                }
                break;

            // add Gacha case 4 : mecha_custom_zeta_coupon
            case 4:
                {
                    yield return StartCoroutine( LoadAtlas_ZetaTicket() );
                    m_pSprite_Body.spriteName = "gcha_zeta_body01";
                    m_pSprite_Body.MakePixelPerfect();
                    // v1.1 gacha quantity
                    m_pSprite_Glass.spriteName = "gcha_ma_glass";
                    m_pSprite_Glass.type = UISprite.Type.Sliced;
                    m_pSprite_Glass.width = 397;
                    m_pSprite_Glass.height = 364;
                    m_pSprite_Gear2.spriteName = "gcha_zeta_body02";
                    m_pSprite_Gear2.gameObject.SetActive(true);
                    m_pSprite_Gear1.spriteName = "gcha_zeta_gear";
                    m_pSprite_Gear1.gameObject.SetActive(true);
                    m_pSprite_Lever.spriteName = "gcha_zeta_lev";
                    m_pSprite_FrontDoor.spriteName = "gcha_zeta_body03";
                    m_pTransfrom_Door.gameObject.SetActive(true);
                    m_pSprite_Arrow.spriteName = "gcha_rotation4";
                    m_pSprite_FrontPump.spriteName = "gcha_zeta_shokub";

                    m_pSprite_Dummy.spriteName = "gcha_dummy4";
                    m_pSprite_Dummy.MakePixelPerfect();
                }
                break;
        }

        // m_bShow is read after the yields above, so a Show call made during loading decides which
        // branch runs here.
        if ( m_bShow )
        {
            DataInitialize();

            // DataInitialize leaves m_bPressLever true. Clearing it here leaves the lever idle
            // until the first press, and lets the arrow hint run.
            m_bPressLever = false;// spin lever check

            m_bAnimationArrow = true;
            if ( !m_bAnimationArrow_Animate )
            {
                StartCoroutine( AnimateArrow() );
            }
        }
        else
        {
            m_bPressLever = false;

            m_bAnimationArrow = false;
            m_pTransform_Base.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Arrow hint loop. The arrow first fills in 0.03 steps every 0.02 s, which takes 34 steps (33
    /// × 0.03 = 0.99 is still below 1). It then blinks 8 times, each on or off state lasting seven
    /// 0.1 s waits, so about 5.6 s. The request flag is checked after every wait. A break only
    /// leaves the blink loop; the outer while then sees the cleared flag and falls through to hide
    /// the arrow.
    /// </summary>
    IEnumerator AnimateArrow()
    {
        float fFull = 0.0f;
        while ( m_bAnimationArrow )
        {
            m_bAnimationArrow_Animate = true;

            m_pSprite_Arrow.fillAmount = 0.0f;
            m_pSprite_Arrow.alpha = 1.0f;
            fFull = 0.0f;
            while(fFull < 1.0f && m_bAnimationArrow)
            {
                fFull += 0.03f;

                yield return StartCoroutine( RUtil._WaitForSecound( 0.02f ) );

                m_pSprite_Arrow.fillAmount = fFull;
            }

            if ( m_bAnimationArrow )
            {
                int i = 0;
                while ( i < 8 )
                {
                    if ( i % 2 == 0 )
                    {
                        m_pSprite_Arrow.alpha = 1;
                    }
                    else
                    {
                        m_pSprite_Arrow.alpha = 0;
                    }

                    yield return StartCoroutine( RUtil._WaitForSecound( 0.100f ) );
                    
                    if ( !m_bAnimationArrow )
                        break;
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.100f ) );

                    if ( !m_bAnimationArrow )
                        break;
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.100f ) );

                    if ( !m_bAnimationArrow )
                        break;
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.100f ) );

                    if ( !m_bAnimationArrow )
                        break;
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.100f ) );

                    if ( !m_bAnimationArrow )
                        break;
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.100f ) );

                    if ( !m_bAnimationArrow )
                        break;
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.100f ) );

                    if ( !m_bAnimationArrow )
                        break;

                    ++i;
                }
            }
        }

        // On exit the arrow is emptied and made transparent, and the running marker is cleared so
        // the next request can start a new loop.
        m_pSprite_Arrow.fillAmount = 0.0f;
        m_pSprite_Arrow.alpha = 0.0f;
        m_bAnimationArrow_Animate = false;
    }

    /// <summary>
    /// The only click handled is the "Reset" child, which restores the lever through
    /// DataInitialize.
    /// </summary>
    public override void OnChildClick(string ObjectName)
    {
        Initialize();

        if ( ObjectName == "Reset" )
        {
            DataInitialize();
        }
    }

    /// <summary>
    /// Lever press: stops the arrow hint, records the start point and angle, and starts CheckLever
    /// if it is not already running. Release clears the press and restarts the hint. Once the pull
    /// has finished, a press still sets m_bPressLever and clears the hint flag, but it records
    /// nothing and starts no CheckLever, and a release is ignored.
    /// </summary>
    public override void OnChildPress(string ObjectName, bool bPressed)
    {
        Initialize();

        if ( ObjectName == "Lever" )
        {
            if ( bPressed )
            {
                m_bPressLever = true;
                m_bAnimationArrow = false;

                if ( !m_bEndLeverUse )
                {
                    m_pStartPos = UI_LobbyManager.GetMousePositionToLocal();
                    m_fBaseRotate = RUtil.GetRad( m_pStartPos, m_pTransfrom_Lever.transform.localPosition );

                    if ( !m_bAnimationLever_Animate )
                    {
                        StartCoroutine( CheckLever() );
                    }
                }
            }
            else
            {
                if ( !m_bEndLeverUse )
                {
                    m_bPressLever = false;
                    m_bAnimationArrow = true;
                    if ( !m_bAnimationArrow_Animate )
                    {
                        StartCoroutine( AnimateArrow() );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Samples the pointer every 0.03 s while the lever is held and the total is above -360. Each
    /// sample measures the angle change since the previous sample around the lever pivot.
    /// </summary>
    IEnumerator CheckLever()
    {
        float fRotate = 0.0f;

        while(m_bPressLever && m_fTotalRotate > -360.0f)
        {
            m_bAnimationLever_Animate = true;
            // The base angle is taken from the position saved at the end of the previous sample,
            // so fRotate is a per-sample delta rather than a delta from the first press.
            m_fBaseRotate = RUtil.GetRad( m_pStartPos, m_pTransfrom_Lever.transform.localPosition );

            yield return StartCoroutine( RUtil._WaitForSecound( 0.03f ) );

            m_pStartPos = UI_LobbyManager.GetMousePositionToLocal();
            fRotate = RUtil.GetRad( UI_LobbyManager.GetMousePositionToLocal(), m_pTransfrom_Lever.transform.localPosition ) - m_fBaseRotate;

            Vector3 vRange = m_pStartPos - m_pTransfrom_Lever.transform.localPosition;
            // A sample counts only if the squared pointer distance lies between 2500 and 14400 (50
            // to 120 units, compared without a square root) and the delta is between -90 and 0.
            // Turns in the other direction and large jumps are dropped. For example, at 80 units a
            // delta of -12 moves the total from -100 to -112.
            if ( vRange.x * vRange.x + vRange.y * vRange.y > 50.0f * 50.0f && vRange.x * vRange.x + vRange.y * vRange.y < 120.0f * 120.0f && fRotate < 0.0f && fRotate > -90.0f )
            {
                m_fTotalRotate += fRotate;
                if ( m_fTotalRotate < -360.0f )
                {
                    m_fTotalRotate = -360.0f;
                }

                // The transforms are reset before Rotate, so their rotation is set absolutely from
                // the total. Transform.Rotate takes degrees. The gear gets the opposite sign, so
                // it turns the other way.
                m_pTransfrom_Lever.localRotation = Quaternion.identity;
                m_pTransfrom_Lever.Rotate( 0.0f, 0.0f, m_fTotalRotate );

                m_pTransfrom_Gear.localRotation = Quaternion.identity;
                m_pTransfrom_Gear.Rotate( 0.0f, 0.0f, -m_fTotalRotate );
            }
        }
        m_bAnimationLever_Animate = false;
    }

    /// <summary>
    /// Polls the accumulated turn every 0.1 s. iRotateTime is the next 90-step threshold: when the
    /// turn passes it, the lever and mix sounds play and the threshold rises by 90. Only one
    /// threshold is handled per poll. For example, a total of -200 seen with threshold 90 plays
    /// once and moves the threshold to 180; the next poll plays again and moves it to 270.
    /// </summary>
    IEnumerator CheckEnd()
    {
        int iRotateTime = 90;

        // The loop ends only when CheckLever's clamp makes the total exactly -360.
        while(m_fTotalRotate > -360.0f)
        {
            if ( iRotateTime < -m_fTotalRotate )
            {
                GameManager.Instance.m_pSoundManager.Play( "Effect_Gacha_laver" );
                GameManager.Instance.m_pSoundManager.Play( "Effect_Gachaball_Mix" );
                iRotateTime += 90;
            }

            yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ) );
        }

        GameManager.Instance.m_pSoundManager.Play( "Effect_Gachaball_Mix" );
        GameManager.Instance.m_pSoundManager.Play( "Effect_Gacha_laver" );
        // Locks the lever and stops the arrow hint before the drop starts. m_bCheckEndStart is
        // cleared so that a later DataInitialize can start a new poll.
        m_bEndLeverUse = true;
        m_bAnimationArrow = false;
        StartCoroutine( AnimationGachaDrop() );
        m_bCheckEndStart = false;
    }

    /// <summary>
    /// Plain accessors for the shared result index. AnimationGachaDrop sets it from its result
    /// loop.
    /// </summary>
    public static void setShowGetItem(int num)
    {
        m_iShowItemNum = num;
    }

    public static int getShowGetItem()
    {
        return m_iShowItemNum;
    }

    // add get quantity
    // set gacha quantity
    public static void setShowEggNum( int num )
    {
        m_iShowEggNum = num;
    }

    // get gacha quantity
    public static int getShowEggNum()
    {
        return m_iShowEggNum;
    }

    /// <summary>
    /// Shared flag for the multi-egg result sequence. It is set at the start of a drop when the
    /// pull count is 10, and cleared after the results and in OnDestroy.
    /// </summary>
    public static void setIsGacha( bool gacha )
    {
        m_bIsGacha = gacha;
    }

    public static bool getIsGacha()
    {
        return m_bIsGacha;
    }

    /// <summary>
    /// Plays the drop, reveals the prizes and closes the machine. It waits 0.5 s after the drop
    /// sound, then takes the multi path only when m_iGachaChance is 10; any other count reveals one
    /// egg.
    /// </summary>
    IEnumerator AnimationGachaDrop()
    {
        GameManager.Instance.m_pSoundManager.Play( "Effect_Gachaball_Drop" );
        yield return StartCoroutine( RUtil._WaitForSecound( 0.5f ) );

        if ( m_iGachaChance == 10 )
            setIsGacha( true );
        else
            setIsGacha( false );

        m_bIsAction = true;

        if ( m_iGachaChance == 10 )
        {
            if ( m_iMachineType > 0 )
            {
                // The Arrow2 fill steps by 0.05 through 0.085 … 0.485 (9 frames), then by 0.2
                // through 0.535, 0.735 and 0.935, then snaps to 1. That is 12 waits of 0.05 s,
                // about 0.6 s.
                float fFill = 0.085f;
                while ( fFill < 0.5f )
                {
                    m_pSprite_Arrow2.fillAmount = fFill;
                    fFill += 0.05f;
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.05f ) );
                }

                while ( fFill < 1.0f )
                {
                    m_pSprite_Arrow2.fillAmount = fFill;
                    fFill += 0.2f;
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.05f ) );
                }
                m_pSprite_Arrow2.fillAmount = 1.0f;
            }

            float fff = 0.25f;
            float fff2 = 0.4f;

            // Starts all 11 eggs with their own index, so each StartMove call can place its egg.
            // The wait between starts shrinks as it goes: the first two waits are 0.33 s and 0.26
            // s, and the next nine drop by 0.015 s each, from 0.235 s down to 0.115 s.
            for ( int i = 0; i <= 10; i++ )
            {
                m_pItem[i].gameObject.SetActive( true );
                m_pItem[i].StartMove( i );

                float a;

                if ( i < 2 )
                {
                    yield return StartCoroutine( RUtil._WaitForSecound( a = fff2 -= 0.07f ) );

                }
                else
                {
                    yield return StartCoroutine( RUtil._WaitForSecound( a = fff -= 0.015f ) );

                }

                // The last egg's m_bAnimation is checked after every start. Once egg 10 is moving,
                // the loop holds in 0.2 s steps until that flag clears.
                while ( m_pItem[ 10 ].m_bAnimation )
                {
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ) );
                }
            }

            // Shows the 11 results one at a time. For each result it publishes the index through
            // the static fields, looks up the egg for that index and hands it to the lobby
            // manager. It waits frame by frame until both the get-item panel and the robot info
            // panel have closed before moving on.
            for ( int i = 0; i <= 10; i++ )
            {
                m_pLobbyManager.SetLobbyButtonActive( false );

                // add get quantity
                setShowEggNum( i );
                setShowGetItem( i );
                m_bIsRolling = true;

                // get egg number
                int nEggNum = InfoMyChar.GetGachaGetItem2( i );
                m_pLobbyManager.ShowGetItem( nEggNum , m_iGachaBoxIndex );

                if ( i == 10 )
                {
                    // Show(false) is called with the last result, so the machine closes and is
                    // queued for destruction while that final prize is still on screen.
                    Show( false , 0 , m_iMachineType , 10 );
                }

                while(m_pLobbyManager.m_pLobby_GetItem.GetIsShow() == true)
                {
                    yield return new WaitForEndOfFrame();
                }

                while(m_pLobbyManager.m_pInfoRobot.GetPanelShow() == true)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            setIsGacha( false );
            // Both the shared flag and the 11-entry result list are cleared once every result has
            // been shown.
            InfoMyChar.Info_GachaInventoryItem11.Clear();
            
        }
        else
        {
            if ( m_iMachineType > 0 )
            {
                float fFill = 0.085f;
                while ( fFill < 0.5f )
                {
                    m_pSprite_Arrow2.fillAmount = fFill;
                    fFill += 0.05f;
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.05f ) );
                }

                while ( fFill < 1.0f )
                {
                    m_pSprite_Arrow2.fillAmount = fFill;
                    fFill += 0.2f;
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.05f ) );
                }
                m_pSprite_Arrow2.fillAmount = 1.0f;
            }

            // Single path: the loop runs once, for slot 0. StartMove(-1) starts the egg with -1
            // instead of a slot index. The loop waits for that egg's animation to end, shows the
            // single result, and closes the machine 0.2 s later.
            for ( int i = 0; i < 1; i++ )
            {
                m_pItem[i].gameObject.SetActive( true );
                m_pItem[i].StartMove( -1 );

                yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ) );

                while ( m_pItem[ 0 ].m_bAnimation )
                {
                    yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ) );
                }

                int nEggNum = InfoMyChar.GetGachaGetItem();
                m_pLobbyManager.ShowGetItem( nEggNum , m_iGachaBoxIndex );

                yield return StartCoroutine( RUtil._WaitForSecound( 0.2f ) );
                Show( false , i , m_iMachineType , 1 );
            }

        }

        // Marks the drop sequence as finished.
        m_bIsAction = false;
    }
}

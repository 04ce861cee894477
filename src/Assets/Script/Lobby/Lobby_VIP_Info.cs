/*
 * Drives a lobby widget that shows the paid-build and VIP/VVIP status icons, four popups (VIP
 * info, purchase confirm, service info, and a buy-again window that doubles as a notice) and a
 * one-shot buff banner. Awake calls SetIcon, which runs Initialize once to look up every child by
 * path, then derives the VIP level from the static end times and starts the blink and refresh
 * coroutines. Clicks arrive in OnChildClick by child name; each Open_* method fills its labels,
 * records the open window in m_iOpenWnd and hands show/hide to _Open_VIP_Info_Popup, which queues
 * scale animations through m_bIsAnimate. Serial counters let a newly started blink or refresher
 * coroutine end the older ones, and purchases go through _BuyVipService, which sends a packet and
 * waits on the network manager's OK flag.
 */
using UnityEngine;
using System.Collections;
using System;

public class Lobby_VIP_Info : OnClick_Parent 
{
	// Base
	Transform m_pTransform_Base;
	Transform m_pTransform_Click_Area;
	Transform m_pTransform_Info_Payed;
	Transform m_pTransform_Info_VIP;
	
	UISprite m_pSprite_Icon_Payed;
	UISprite m_pSprite_Icon_VIP;
	UISprite m_pSprite_Icon_VIP_Blink;
	
	// Popup
	Transform m_pTransform_Popup_Base;
	Transform m_pTransform_Popup_Info_VIP;
	Transform m_pTransform_Button_Buy_App;
	Transform m_pTransform_Button_Buy_VIP;
	Transform m_pTransform_Button_Close;
	Transform m_pTransform_Text_Info_Payed;
	Transform m_pTransform_Text_Info_VIP;
	Transform m_pTransform_Text_Info_VVIP;
	Transform m_pTransform_Text_VIP_Left;
	Transform m_pTransform_Text_VVIP_Left;
	
	UILabel m_pLabel_Buy_App;
	UILabel m_pLabel_Buy_VIP;
	UILabel m_pLabel_Close;
	UILabel m_pLabel_Info_Payed_Title;
	UILabel m_pLabel_Info_VIP_Title;
	UILabel m_pLabel_Info_VVIP_Title;
	UILabel m_pLabel_VIP_Time_Left_Context;
	UILabel m_pLabel_VIP_Time_Left_Title;
	UILabel m_pLabel_VVIP_Time_Left_Context;
	UILabel m_pLabel_VVIP_Time_Left_Title;
	
	// Confirm
	Transform m_pTransform_Confirm_Base;
	Transform m_pTransform_Popup_Confirm;
	Transform m_pTransform_Item_Base;
	
	UILabel m_pLabel_Button_Purchase;
	UILabel m_pLabel_Button_Purchase_Close;
	UILabel m_pLabel_Purchase_Title;
	UILabel m_pLabel_Purchase_Context;
	UILabel m_pLabel_Purchase_Price;
	UISprite m_pSprite_Gem;
	
	/// <summary>
	/// Item icons of the confirm popup, found by Initialize as Sprite_Item_0..3 and set per
	/// purchase type by SetItem.
	/// </summary>
	UISprite[] m_pSprite_Item					= new UISprite[4];
	
	// Service_Info
	Transform m_pTransform_SI_Base;
	Transform m_pTransform_Popup_Service_Info;
	Transform m_pTransform_SI_Item;
	
	/// <summary>
	/// Service-info sprites and labels found as Sprite_SI_n / Label_SI_n for n = 0..3;
	/// SetServiceInfo fills the labels.
	/// </summary>
	UISprite[] m_pSprite_SI						= new UISprite[4];
	UILabel[] m_pLabel_SI						= new UILabel[4];
	UILabel m_pLabel_SI_Close;
	UILabel m_pLabel_SI_Title;
	
	// Show_Use
	Transform m_pTransform_Show_Use_Base;
	Transform m_pTransform_VIP_Bonus;
	
	UISprite m_pSprite_Vip_Text;
	/// <summary>
	/// Buff banner lines; _ShowBuff shows the first two for VIP and all four for VVIP.
	/// </summary>
	UILabel[] m_pLabel_Show_Use_Context			= new UILabel[4];
	
	// Buy Again
	Transform m_pTransform_BuyAgain_Base;
	Transform m_pTransform_Popup_BuyAgain;
	Transform m_pTransform_Button_BuyAgain;	
	Transform m_pTransform_Button_BuyAgain_Close;
	
	UILabel m_pLabel_BuyAgain;
	UILabel m_pLabel_BuyAgain_Close;
	UILabel m_pLabel_BuyAgain_Context;
	UILabel m_pLabel_BuyAgain_Title;
	
	UISprite m_pSprite_Back;
	
	// Bool
	bool m_bIsActive							= true;
	bool m_bInit								= false;
	bool m_bBlink								= false;
	bool m_bIsAnimate							= false;
	/// <summary>
	/// True while a popup is shown; _KeyUpdate and _Time_Running loop only while it stays true.
	/// </summary>
	bool m_bIsPopupOpen							= false;
	
	/// <summary>
	/// Which popup Escape should close: 0 info, 1 purchase confirm, 2 service info, 3 buy-again, 99
	/// buy-again used as a notice message.
	/// </summary>
	int m_iOpenWnd								= 0;
	
	// Left_Time
	UILabel m_pLabel_Run;
	/// <summary>
	/// End times kept as long values and turned into DateTime by RUtil.GetDateTime; SetVIPTime
	/// recomputes m_iVIP_Level from them as 0 none, 1 VIP, 2 VVIP.
	/// </summary>
	public static long m_lEndTime_VIP			= 0;
	public static long m_lEndTime_VVIP			= 0;
	public static int m_iVIP_Level				= 0;
	
	DateTime m_pDateTime_EndTime_VIP;
	DateTime m_pDateTime_EndTime_VVIP;
	
	TimeSpan m_pTimeSpan_TimeLeft_VIP;
	TimeSpan m_pTimeSpan_TimeLeft_VVIP;
	
	// Buy
	
	int m_iPurchase_Type						= 0;
	int m_iPurchase_Days						= 0;
	int m_iPurchase_Gem							= 0;
	
	// Blink
	bool m_bVipIconBlink						= false;
	bool m_bVipIconBlinkOneDayLeft				= false;
	/// <summary>
	/// Incremented by each blink coroutine at start; a running blink whose copy no longer matches
	/// leaves its loop.
	/// </summary>
	int m_iVipIconBlinkSerial					= 0;
	
	/// <summary>
	/// Position of the buy-again close button saved at Initialize, so Set_VIP_Buyagain can restore
	/// it after notice mode centres it.
	/// </summary>
	Vector3 m_vButton_BuyAgain_Close_Pos;
	
	// Lobby Manager
	UI_LobbyManager m_pUI_LobbyManager			= null;
	
	/// <summary>
	/// Set when _LoadResource has both atlases; _ShowBuff waits for it.
	/// </summary>
	bool m_bResourceLoad						= false;
	bool m_bShowBuff							= false;
	bool m_bRefresher							= false;
	/// <summary>
	/// Same serial scheme as the blink counter, used by _Icon_Refresher.
	/// </summary>
	int m_iRefresherSerial						= 0;
	
	/// <summary>
	/// Polled by Update; setting it true plays the buff banner once.
	/// </summary>
	public bool bShow							= false;
	
	void Awake()
	{
		// Runs at Awake so Initialize has resolved every child before any public method is called.
		SetIcon();
	}
	
	/*
	 * Blink 
	 */
	
	IEnumerator _VipIconBlink( ) 
	{
		// Pre-incrementing the serial makes any earlier blink coroutine see a mismatch and exit.
		// Each pass starts a one-second sine fade of the overlay sprite from 1 to 0 and polls
		// every 0.01 s until the controller reports done, then starts the next pass.
		int iSerial					= ++m_iVipIconBlinkSerial;
		m_pSprite_Icon_VIP_Blink.gameObject.SetActive( true );
		m_bVipIconBlink				= true;
		m_bBlink					= true;
		
		AnimationController pController = new AnimationController( );
		while( m_bVipIconBlink && iSerial == m_iVipIconBlinkSerial )
		{
			StartCoroutine( RUtil._Animation_Alpha( pController, m_pSprite_Icon_VIP_Blink, 1f, 0f, 1f, E_ANIMATION_STYLE.SIN ) );
			while( !pController.m_bDoneAnimation_Alpha && m_bVipIconBlink && iSerial == m_iVipIconBlinkSerial ) 
				yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		m_bBlink					= false;
		pController.StopAll( );
		
		// The overlay is hidden only when the flag was cleared; if a newer _VipIconBlink replaced
		// this one it has already set the flag back to true, so the overlay stays visible for it.
		if( !m_bVipIconBlink )
			m_pSprite_Icon_VIP_Blink.gameObject.SetActive( false );
	}
	
	IEnumerator _VipIconBlink_OneDayLeft( )
	{
		// Fades the main VIP icon itself instead of the overlay, and shares the blink serial, so
		// starting either blink ends the other.
		int iSerial					= ++m_iVipIconBlinkSerial;
		m_bVipIconBlinkOneDayLeft	= true;
		m_bBlink					= true;
		
		AnimationController pController = new AnimationController( );
		while( m_bVipIconBlinkOneDayLeft && iSerial == m_iVipIconBlinkSerial )
		{
			StartCoroutine( RUtil._Animation_Alpha( pController, m_pSprite_Icon_VIP, 1f, 0f, 1f, E_ANIMATION_STYLE.SIN ) );
			while( !pController.m_bDoneAnimation_Alpha && m_bVipIconBlinkOneDayLeft && iSerial == m_iVipIconBlinkSerial )
				yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		// Restores full alpha so an interrupted fade does not leave the icon half transparent.
		m_pSprite_Icon_VIP.alpha	= 1f;
		m_bBlink					= false;
		pController.StopAll( );
	}
	/*
	 * Function.
	 */
	
	void Initialize( )
	{
		// Guard so the lookups run once, although SetIcon, the Open_* methods and ShowBuff all
		// call this. Each Find path must match the prefab hierarchy; a missing child makes the
		// following GetComponent call throw.
		if( m_bInit )
			return;
		m_bInit						= true;
		GameManager.Instance.m_pLocalizeManager.SetFont( this.gameObject );
		
		// Base
		m_pTransform_Base			= this.transform.Find( "Base" );
		m_pTransform_Click_Area		= m_pTransform_Base.Find( "Click_Area" );
		m_pTransform_Info_Payed		= m_pTransform_Base.Find( "Info_Payed" );
		m_pTransform_Info_VIP		= m_pTransform_Base.Find( "Info_VIP" );
		
		m_pSprite_Icon_Payed		= m_pTransform_Info_Payed.Find( "Sprite_Icon_Payed" ).GetComponent<UISprite>( );
		m_pSprite_Icon_VIP			= m_pTransform_Info_VIP.Find( "Sprite_Icon_VIP" ).GetComponent<UISprite>( );
		m_pSprite_Icon_VIP_Blink	= m_pTransform_Info_VIP.Find( "Sprite_Icon_VIP_Blink" ).GetComponent<UISprite>( );
		
		// Popup
		
		m_pTransform_Popup_Base		= this.transform.Find( "Popup_Base" );
		m_pTransform_Popup_Info_VIP	= m_pTransform_Popup_Base.Find( "Popup_Info_VIP" );
		
		m_pTransform_Button_Buy_App	= m_pTransform_Popup_Info_VIP.Find( "Button_Buy_App" );
		m_pTransform_Button_Buy_VIP	= m_pTransform_Popup_Info_VIP.Find( "Button_Buy_VIP" );
		m_pTransform_Button_Close	= m_pTransform_Popup_Info_VIP.Find( "Button_Close" );
		m_pTransform_Text_Info_Payed= m_pTransform_Popup_Info_VIP.Find( "Text_Info_Payed" );
		m_pTransform_Text_Info_VIP	= m_pTransform_Popup_Info_VIP.Find( "Text_Info_VIP" );
		m_pTransform_Text_Info_VVIP	= m_pTransform_Popup_Info_VIP.Find( "Text_Info_VVIP" );
		m_pTransform_Text_VIP_Left	= m_pTransform_Popup_Info_VIP.Find( "Text_VIP_Left" );
		m_pTransform_Text_VVIP_Left	= m_pTransform_Popup_Info_VIP.Find( "Text_VVIP_Left" );
		
		m_pLabel_Buy_App			= m_pTransform_Button_Buy_App.Find( "Label_Buy_App" ).GetComponent<UILabel>( );
		m_pLabel_Buy_VIP			= m_pTransform_Button_Buy_VIP.Find( "Label_Buy_VIP" ).GetComponent<UILabel>( );
		m_pLabel_Close				= m_pTransform_Button_Close.Find( "Label_Close" ).GetComponent<UILabel>( );
		m_pLabel_Info_Payed_Title	= m_pTransform_Text_Info_Payed.Find( "Label_Info_Payed_Title" ).GetComponent<UILabel>( );
		m_pLabel_Info_VIP_Title		= m_pTransform_Text_Info_VIP.Find( "Label_Info_VIP_Title" ).GetComponent<UILabel>( );
		m_pLabel_Info_VVIP_Title	= m_pTransform_Text_Info_VVIP.Find( "Label_Info_VVIP_Title" ).GetComponent<UILabel>( );
		m_pLabel_VIP_Time_Left_Context=m_pTransform_Text_VIP_Left.Find( "Label_VIP_Time_Left_Context" ).GetComponent<UILabel>( );
		m_pLabel_VIP_Time_Left_Title= m_pTransform_Text_VIP_Left.Find( "Label_VIP_Time_Left_Title" ).GetComponent<UILabel>( );
		m_pLabel_VVIP_Time_Left_Context= m_pTransform_Text_VVIP_Left.Find( "Label_VVIP_Time_Left_Context" ).GetComponent<UILabel>( );
		m_pLabel_VVIP_Time_Left_Title= m_pTransform_Text_VVIP_Left.Find( "Label_VVIP_Time_Left_Title" ).GetComponent<UILabel>( );
		
		// Confirm
		
		m_pTransform_Confirm_Base	= this.transform.Find( "Confirm_Base" );
		m_pTransform_Popup_Confirm	= m_pTransform_Confirm_Base.Find( "Popup_Confirm" );
		m_pTransform_Item_Base		= m_pTransform_Popup_Confirm.Find( "Item_Base" );
		
		m_pLabel_Button_Purchase	= m_pTransform_Popup_Confirm.Find( "Button_Purchase/Label_Purchase" ).GetComponent<UILabel>( );
		m_pLabel_Button_Purchase_Close= m_pTransform_Popup_Confirm.Find( "Button_Close/Label_Close" ).GetComponent<UILabel>( );
		m_pLabel_Purchase_Title		= m_pTransform_Popup_Confirm.Find( "Label_Purchase_Title" ).GetComponent<UILabel>( );
		m_pLabel_Purchase_Context	= m_pTransform_Popup_Confirm.Find( "Purchase_Context/Label_Purchase_Context" ).GetComponent<UILabel>( );
		m_pLabel_Purchase_Price		= m_pTransform_Popup_Confirm.Find( "Purchase_Context/Label_Purchase_Price" ).GetComponent<UILabel>( );
		m_pSprite_Gem				= m_pTransform_Popup_Confirm.Find( "Purchase_Context/Sprite_Gem" ).GetComponent<UISprite>( );
		
		for( int i = 0; i < 4; i ++ )
			m_pSprite_Item[i]		= m_pTransform_Item_Base.Find( string.Format( "Sprite_Item_{0}", i ) ).GetComponent<UISprite>( );
		
		// Service_Info
		
		m_pTransform_SI_Base		= this.transform.Find( "SI_Base" );
		m_pTransform_Popup_Service_Info = m_pTransform_SI_Base.Find( "Popup_Service_Info" );
		m_pTransform_SI_Item		= m_pTransform_Popup_Service_Info.Find( "SI_Item" );
		
		for( int i = 0; i < 4; i ++ )
		{
			m_pSprite_SI[i]			= m_pTransform_SI_Item.Find( string.Format( "Sprite_SI_{0}", i ) ).GetComponent<UISprite>( );
			m_pLabel_SI[i]			= m_pTransform_SI_Item.Find( string.Format( "Label_SI_{0}", i ) ).GetComponent<UILabel>( );
		}
		m_pLabel_SI_Close			= m_pTransform_Popup_Service_Info.Find( "Button_Close/Label_Close" ).GetComponent<UILabel>( );
		m_pLabel_SI_Title			= m_pTransform_Popup_Service_Info.Find( "Label_SI_Title" ).GetComponent<UILabel>( );
		
		// Show_Use
		m_pTransform_Show_Use_Base	= this.transform.Find( "Show_Use_Base" );
		m_pTransform_VIP_Bonus		= m_pTransform_Show_Use_Base.Find( "VIP_Bonus" );
		
		m_pSprite_Vip_Text			= m_pTransform_VIP_Bonus.Find( "Sprite_Vip_Text" ).GetComponent<UISprite>( );
		for( int i = 0; i < 4; i ++ )
			m_pLabel_Show_Use_Context[i]= m_pTransform_VIP_Bonus.Find( string.Format( "Label_Use_Context_{0}", i ) ).GetComponent<UILabel>( );
		
		// Buy Again
		
		m_pTransform_BuyAgain_Base	= this.transform.Find( "BuyAgain_Base" );
		m_pTransform_Popup_BuyAgain	= m_pTransform_BuyAgain_Base.Find( "Popup_BuyAgain" );
		m_pTransform_Button_BuyAgain= m_pTransform_Popup_BuyAgain.Find( "Button_BuyAgain" );
		m_pTransform_Button_BuyAgain_Close= m_pTransform_Popup_BuyAgain.Find( "Button_Close" );
		
		// Saved before any notice-mode call moves the button.
		m_vButton_BuyAgain_Close_Pos= m_pTransform_Button_BuyAgain_Close.localPosition;
		
		m_pLabel_BuyAgain			= m_pTransform_Button_BuyAgain.Find( "Label_BuyAgain" ).GetComponent<UILabel>( );
		m_pLabel_BuyAgain_Close		= m_pTransform_Button_BuyAgain_Close.Find( "Label_BuyAgain_Close" ).GetComponent<UILabel>( );
		m_pLabel_BuyAgain_Context	= m_pTransform_Popup_BuyAgain.Find( "Label_BuyAgain_Context" ).GetComponent<UILabel>( );
		m_pLabel_BuyAgain_Title		= m_pTransform_Popup_BuyAgain.Find( "Label_BuyAgain_Title" ).GetComponent<UILabel>( );
		
		// Under this build flag the paid-app button and texts are hidden, the popup background is
		// shortened to 450 and the remaining texts, buttons and VIP icon are moved to fixed
		// positions.
		if( DevelopInfo.m_bKakao )
		{
			m_pSprite_Back 				= m_pTransform_Popup_Info_VIP.Find( "Sprite_Back" ).GetComponent< UISprite >( );
			m_pSprite_Back.height 		= 450;
			
			m_pTransform_Button_Buy_App	.gameObject.SetActive( false );
			m_pTransform_Text_Info_Payed.gameObject.SetActive( false );
			m_pTransform_Info_Payed		.gameObject.SetActive( false );

			m_pTransform_Text_VIP_Left.localPosition = new Vector3( 0, -170, 0 );
			m_pTransform_Text_VVIP_Left.localPosition = new Vector3( 0, -120, 0 );
			m_pTransform_Text_Info_VIP.localPosition = new Vector3( 0, 110, 0 );
			m_pTransform_Text_Info_VVIP.localPosition = new Vector3( 0, 110, 0 );

			m_pTransform_Button_Buy_VIP.localPosition = new Vector3( -100, -30, 0 );
			m_pTransform_Button_Close.localPosition = new Vector3( 100, -30, 0 );
			
			m_pTransform_Info_VIP.localPosition = Vector3.zero;
		}
		// Atlas loading is asynchronous; _ShowBuff waits on m_bResourceLoad before using the
		// banner sprite.
		StartCoroutine( _LoadResource( ) );
	}
	
	IEnumerator _LoadResource( )
	{
		// Polls the asset-bundle manager every 0.01 s until the atlas is available, with no
		// timeout; the gem atlas is assigned before the VIP text atlas is requested.
		UIAtlas pAtlras	= null;
		while( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_image", "Lobby_01", out pAtlras ) ) yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		m_pSprite_Gem.atlas = pAtlras;
		
		while( !GameManager.Instance.m_pABManager.GetAtlas( "lobby_image", "Lobby_Vip_Text", out pAtlras ) ) yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		m_pSprite_Vip_Text.atlas = pAtlras;
		
		m_bResourceLoad				= true;
	}
	
	void SetVIPTime( )
	{
		// The level is rebuilt from scratch each call; the VVIP test runs second, so it wins when
		// both periods are still running.
		m_iVIP_Level= 0;
		RUtil.GetDateTime( m_lEndTime_VIP, out m_pDateTime_EndTime_VIP );
		RUtil.GetDateTime( m_lEndTime_VVIP, out m_pDateTime_EndTime_VVIP );
		if( RUtil.GetTimeNow( ).Ticks < m_pDateTime_EndTime_VIP.Ticks )
			m_iVIP_Level= 1;
		if( RUtil.GetTimeNow( ).Ticks < m_pDateTime_EndTime_VVIP.Ticks )
			m_iVIP_Level= 2;
		
		// With VVIP active, the VIP time shown is the part of the VIP period that lies beyond the
		// VVIP end: VIP ending in 40 days and VVIP in 10 gives 30 days. It is negative when VIP
		// ends first, which Set_VIP_Info checks through Ticks > 0.
		if( m_iVIP_Level == 2 )
			m_pTimeSpan_TimeLeft_VIP = m_pDateTime_EndTime_VIP - m_pDateTime_EndTime_VVIP;
		else
			m_pTimeSpan_TimeLeft_VIP = m_pDateTime_EndTime_VIP - RUtil.GetTimeNow( );
		
		m_pTimeSpan_TimeLeft_VVIP	= m_pDateTime_EndTime_VVIP - RUtil.GetTimeNow( );
	}
	
	public void SetIcon( )
	{
		// Initialize must precede any sprite access and SetVIPTime must precede reading
		// m_iVIP_Level.
		Initialize( );
		SetVIPTime( );
		
		// Icon_Payed
		if( DevelopInfo.m_bPayedBuild )
			m_pSprite_Icon_Payed.spriteName	= "buff_icon_f3";
		else
			m_pSprite_Icon_Payed.spriteName	= "buff_icon_f";
		
		// Level 0 only switches the main icon; the blink overlay keeps whatever sprite it had.
		switch( m_iVIP_Level )
		{
		case 1:
			m_pSprite_Icon_VIP.spriteName	= "buff_icon_vip2";
			m_pSprite_Icon_VIP_Blink.spriteName= "buff_icon_vip3";
			break;
		case 2:
			m_pSprite_Icon_VIP.spriteName	= "buff_icon_vvip2";
			m_pSprite_Icon_VIP_Blink.spriteName= "buff_icon_vvip3";
			break;
		default:
			m_pSprite_Icon_VIP.spriteName	= "buff_icon_vip";
			break;
		}
		
		// Each icon is sized to its sprite, then scaled to 70%.
		m_pSprite_Icon_Payed.MakePixelPerfect( );
		m_pSprite_Icon_VIP.MakePixelPerfect( );
		m_pSprite_Icon_VIP_Blink.MakePixelPerfect( );
		
		m_pSprite_Icon_Payed.transform.localScale		= Vector3.one * 0.7f;
		m_pSprite_Icon_VIP.transform.localScale			= Vector3.one * 0.7f;
		m_pSprite_Icon_VIP_Blink.transform.localScale	= Vector3.one * 0.7f;
		
		// Clearing both flags stops the running blink at its next poll; the serial handles the
		// case where the blink started below sets its flag back to true at once.
		m_bVipIconBlink								= false;
		m_bVipIconBlinkOneDayLeft					= false;
		
		switch( m_iVIP_Level )
		{
		case 1:
			// TimeSpan.Days truncates, so anything under 24 hours left (for example 23 h, Days =
			// 0) selects the main-icon blink instead of the overlay blink.
			if( ( m_pDateTime_EndTime_VIP - RUtil.GetTimeNow( ) ).Days < 1 )
				StartCoroutine( _VipIconBlink_OneDayLeft( ) );
			else
				StartCoroutine( _VipIconBlink( ) );
			break;
		case 2:
			if( ( m_pDateTime_EndTime_VVIP - RUtil.GetTimeNow( ) ).Days < 1 )
				StartCoroutine( _VipIconBlink_OneDayLeft( ) );
			else
				StartCoroutine( _VipIconBlink( ) );
			break;
		}
		
		// The refresher started next bumps its serial, which ends any earlier refresher.
		m_bRefresher								= false;
		StartCoroutine( _Icon_Refresher( ) );
	}
	
	public bool GetIsVIPInfoPopupOpen( )
	{
		return m_bIsPopupOpen;
	}
	
	void Set_VIP_Info( )
	{
		// Refreshes the level and end times so the labels below match the current clock.
		SetVIPTime( );
		
		// Labels
		if( DevelopInfo.m_bPayedBuild )
			m_pLabel_Buy_App			.text = StringManager.GetGameString( 358 );			// VIP 연장하기
		else
			m_pLabel_Buy_App			.text = StringManager.GetGameString( 820003 );		// VIP 구매하기
		
		// The buy-VIP button reads "buy" only with no active VIP and "extend" otherwise.
		if( m_iVIP_Level == 0 )
			m_pLabel_Buy_VIP			.text = StringManager.GetGameString( 820003 );		// VIP 구매하기
		else
			m_pLabel_Buy_VIP			.text = StringManager.GetGameString( 358 );			// VIP 연장하기
		
		m_pLabel_Close					.text = StringManager.GetGameString( 50003 );		// 닫기
		m_pLabel_Info_Payed_Title		.text = StringManager.GetGameString( 350 );			// 유료 버전 혜택
		m_pLabel_Info_VIP_Title			.text = StringManager.GetGameString( 1610053 );		// VIP 혜택
		m_pLabel_Info_VVIP_Title		.text = StringManager.GetGameString( 353 );			// VVIP 혜택
		m_pLabel_VIP_Time_Left_Title	.text = StringManager.GetGameString( 367 );			// VIP 남은 시간
		m_pLabel_VVIP_Time_Left_Title	.text = StringManager.GetGameString( 366 );			// VVIP 남은 시간
		
		// VIP shows its own countdown and marks VVIP as needing purchase; VVIP shows the VIP
		// remainder beyond the VVIP end (or "purchase needed" when none) plus the VVIP countdown.
		switch( m_iVIP_Level )
		{
		case 1:
			SetTimeText(m_pLabel_VIP_Time_Left_Context,m_pDateTime_EndTime_VIP );
			m_pLabel_VVIP_Time_Left_Context	.text = StringManager.GetGameString( 359 );		// 구매 필요
			break;
		case 2:
			// Positive only when the VIP period outlasts the VVIP one (see SetVIPTime).
			if( m_pTimeSpan_TimeLeft_VIP.Ticks > 0 )
				SetTimeText(m_pLabel_VIP_Time_Left_Context, m_pTimeSpan_TimeLeft_VIP );
			else
				m_pLabel_VIP_Time_Left_Context.text = StringManager.GetGameString( 359 );	// 구매 필요
			SetTimeText(m_pLabel_VVIP_Time_Left_Context, m_pDateTime_EndTime_VVIP );
			break;
		default:
			m_pLabel_VIP_Time_Left_Context	.text = StringManager.GetGameString( 359 );		// 구매 필요
			m_pLabel_VVIP_Time_Left_Context	.text = StringManager.GetGameString( 359 );		// 구매 필요
			break;

		}
		
		// VIP View
		if( m_iVIP_Level == 1 )
		{
			m_pTransform_Text_Info_VIP	.gameObject.SetActive( true );
			m_pTransform_Text_Info_VVIP	.gameObject.SetActive( false );
		}
		else
		{
			m_pTransform_Text_Info_VIP	.gameObject.SetActive( false );
			m_pTransform_Text_Info_VVIP	.gameObject.SetActive( true );
		}
	}
	
	void Set_VIP_Buyagain( bool bIsMessage )
	{
		TimeSpan pLeftTimeSpan = new TimeSpan( );
		
		// Restores the layout that notice mode changes (centred close button, hidden buy button)
		// before either mode fills it.
		m_pTransform_Button_BuyAgain_Close.localPosition = m_vButton_BuyAgain_Close_Pos;
		m_pTransform_Button_BuyAgain.gameObject.SetActive( true );
		
		if( !bIsMessage )
		{
			// Level 0 returns before any text is set, leaving whatever the labels held.
			if( m_iVIP_Level == 0 )
				return;
			else if( m_iVIP_Level == 1 )
			{
				m_pLabel_BuyAgain_Title.text	= StringManager.GetGameString( 1610053 );	// VIP 혜택
				pLeftTimeSpan = m_pDateTime_EndTime_VIP - RUtil.GetTimeNow( );
			}
			else if( m_iVIP_Level == 2 )
			{
				m_pLabel_BuyAgain_Title.text	= StringManager.GetGameString( 353 );		// VVIP 혜택
				pLeftTimeSpan = m_pDateTime_EndTime_VVIP - RUtil.GetTimeNow( );
			}
			
			m_pLabel_BuyAgain.text			= StringManager.GetGameString( 820003 );		// VIP 구매하기
			m_pLabel_BuyAgain_Close.text	= StringManager.GetGameString( 50004 );			// 다음에
			// Remaining whole days go into the format string 361; 2 days 20 hours shows 2.
			m_pLabel_BuyAgain_Context.text	= string.Format( StringManager.GetGameString( 361 ), pLeftTimeSpan.Days);
		}
		else
		{
			// Notice mode hides the buy button and moves the close button to x = 0, keeping its y
			// and z.
			m_pTransform_Button_BuyAgain.gameObject.SetActive( false );
			Vector3 vLocalPos			= m_pTransform_Button_BuyAgain_Close.localPosition;
			vLocalPos.x					= 0;
			m_pTransform_Button_BuyAgain_Close.localPosition	= vLocalPos;
			
			m_pLabel_BuyAgain_Title.text	= StringManager.GetGameString( 171 );			// 공지사항
			m_pLabel_BuyAgain_Context.text	= StringManager.GetGameString( 317 );
			m_pLabel_BuyAgain_Close.text	= StringManager.GetGameString( 50003 );			// 닫기
		}
	}
	
	void SetItem( )
	{
		int iMessage				= 0;
		// Type 1 uses two icons in slots 1 and 2 and hides slots 0 and 3 by alpha; every other
		// type uses all four. A day count other than 7, 30 or 90 leaves m_iPurchase_Gem at its
		// previous value. Example: type 1 for 30 days costs 25 gems, any other type for 30 days
		// costs 35.
		switch( m_iPurchase_Type )
		{
		case 1:	// SP
			iMessage				= 363;
			m_pSprite_Item[1].spriteName= "icon_exp_15";
			m_pSprite_Item[2].spriteName= "icon_g_15";
			m_pSprite_Item[0].alpha	= 0f;
			m_pSprite_Item[3].alpha	= 0f;
			
			switch( m_iPurchase_Days )
			{
			case 7:
				m_iPurchase_Gem		= 7;
				break;
			case 30:
				m_iPurchase_Gem		= 25;
				break;
			case 90:
				m_iPurchase_Gem		= 55;
				break;
			}
			break;
		default:// VIP
			iMessage				= 362;
			m_pSprite_Item[0].spriteName= "icon_exp_15";
			m_pSprite_Item[1].spriteName= "icon_g_15";
			m_pSprite_Item[2].spriteName= "icon_sk";
			m_pSprite_Item[3].spriteName= "icon_expzd_up";
			m_pSprite_Item[0].alpha	= 1f;
			m_pSprite_Item[3].alpha	= 1f;
			
			switch( m_iPurchase_Days )
			{
			case 7:
				m_iPurchase_Gem		= 10;
				break;
			case 30:
				m_iPurchase_Gem		= 35;
				break;
			case 90:
				m_iPurchase_Gem		= 70;
				break;
			}
			break;
		}
		// The purchase title formats the day count into string 363 or 362 picked above.
		m_pLabel_Purchase_Title			.text = string.Format( StringManager.GetGameString( iMessage ), m_iPurchase_Days );
		m_pLabel_Purchase_Context		.text = StringManager.GetGameString( 820001 );
		m_pLabel_Button_Purchase_Close	.text = StringManager.GetGameString( 50004 );	// 다음에
		m_pLabel_Button_Purchase		.text = StringManager.GetGameString( 820003 );	// VIP 구매하기
		m_pLabel_Purchase_Price			.text = m_iPurchase_Gem.ToString();
	}
	
	void SetServiceInfo( )
	{
		m_pLabel_SI_Close				.text = StringManager.GetGameString( 50003 );			// 닫기
		m_pLabel_SI_Title				.text = StringManager.GetGameString( 1610053 );			// VIP 혜택
		
		// Strings 354 to 357 hold the four benefit lines, the same ids _ShowBuff uses.
		for( int i = 0; i < 4; i ++ )
			m_pLabel_SI[i]				.text = StringManager.GetGameString( 354 + i );
	}
	
	void Open_VIP_Info_Popup( bool bIsOpen )
	{
		// SetIcon runs on both open and close, so the icon and level are refreshed either way.
		SetIcon();
		if( bIsOpen )
		{
			m_iOpenWnd							= 0;
			Set_VIP_Info( );
			// _Time_Running waits until m_bIsPopupOpen is set by the animation coroutine started
			// below.
			StartCoroutine( _Time_Running( ) );
		}
		StartCoroutine( _Open_VIP_Info_Popup( m_pTransform_Popup_Base, m_pTransform_Popup_Info_VIP, bIsOpen ) );
	}
	
	public void Open_VIP_Buy_Confirm( bool bIsOpen, int iType = 0, int iDays = 0 )
	{
		Initialize( );
		if( bIsOpen )
		{
			// Type and days must be stored before SetItem, which reads them to pick icons and
			// price.
			m_iOpenWnd							= 1;
			m_iPurchase_Type					= iType;
			m_iPurchase_Days					= iDays;
			SetItem( );
		}
		StartCoroutine( _Open_VIP_Info_Popup( m_pTransform_Confirm_Base, m_pTransform_Popup_Confirm, bIsOpen ) );
	}
	
	public void Open_SI( bool bIsOpen )
	{
		Initialize( );
		if( bIsOpen )
		{
			m_iOpenWnd							= 2;
			SetServiceInfo( );
		}
		StartCoroutine( _Open_VIP_Info_Popup( m_pTransform_SI_Base, m_pTransform_Popup_Service_Info, bIsOpen ) );
	}
	
	void Open_VIP_BuyAgain_Popup( bool bIsOpen, bool bIsMessage = false )
	{
		if( bIsOpen )
		{
			// 99 marks notice mode so the close path in _Open_VIP_Info_Popup can treat it
			// differently from the buy-again offer.
			m_iOpenWnd							= 3;
			if( bIsMessage )
				m_iOpenWnd						= 99;
			Set_VIP_Buyagain( bIsMessage );
			// Called on every open; _ShowBuff consults RUtil.IsShowVipBuyAgainPopup before
			// offering this popup.
			RUtil.SetVipBuyAgainPopup( );
		}
		StartCoroutine( _Open_VIP_Info_Popup( m_pTransform_BuyAgain_Base, m_pTransform_Popup_BuyAgain, bIsOpen ) );
	}
	
	IEnumerator _Open_VIP_Info_Popup( Transform pTransform_Base, Transform pTransform, bool bIsOpen )
	{
		while( m_bIsAnimate ) yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		
		// Any running open/close finishes first, so calls queue instead of overlapping; while the
		// flag is set, clicks and Escape are also ignored.
		m_bIsAnimate						= true;
		if( bIsOpen )
		{
			pTransform.localScale			= Vector3.zero;
			m_bIsPopupOpen					= true;
			pTransform_Base.gameObject.SetActive( true );
		}
		else
			pTransform.localScale			= Vector3.one;
		float fDt							= 0f;
		float fStart						= Time.time;
		float fEt							= 0.2f;
		// Scales over 0.2 s with a circular ease-out; closing mirrors it as 1 - fPer, shrinking
		// from 1 to 0. Elapsed time comes from Time.time, so frame rate changes the length by at
		// most a frame.
		while( fDt < fEt )
		{
			float fPer						= RUtil.CircularEaseOut( fDt, fEt, 0f, 1f );
			if( !bIsOpen )
				fPer						= 1f - fPer;
			pTransform.localScale			= Vector3.one * fPer;
			
			yield return new WaitForEndOfFrame( );
			
			fDt								= Time.time - fStart;
		}
		if( bIsOpen )
		{
			pTransform.localScale			= Vector3.one;
			// Snaps to full scale, since the last eased frame may fall short, and starts the
			// Escape watcher for this window.
			StartCoroutine( _KeyUpdate( ) );
		}
		else
		{
			// Closing the notice sets the window id back to 0 and keeps m_bIsPopupOpen true, so
			// Escape then targets the info popup it was opened over; any other close clears the
			// flag, which also ends _KeyUpdate and _Time_Running.
			if( m_iOpenWnd == 99 )
				m_iOpenWnd					= 0;
			else
				m_bIsPopupOpen				= false;
			pTransform_Base.gameObject.SetActive( false );
		}
		m_bIsAnimate						= false;
	}
	
	void SetTimeText( UILabel pLabel, DateTime pDateTime )
	{
		// Turns an end time into the time left from now and defers to the TimeSpan overload.
		TimeSpan pTimeSpan					= pDateTime - RUtil.GetTimeNow( );
		SetTimeText( pLabel, pTimeSpan );
	}
	
	void SetTimeText( UILabel pLabel, TimeSpan pTimeSpan )
	{
		// Uses the coarsest non-zero unit: 2 days 5 hours shows the day form; 0 days 3 h 20 min
		// shows hours and minutes; 45 min shows minutes. Under a minute, or negative, no branch
		// matches and the label keeps its previous text.
		if( pTimeSpan.Days > 0 )
			pLabel.text						= string.Format( StringManager.GetGameString( 360 ), pTimeSpan.Days );	// x일
		else if( pTimeSpan.Hours > 0 )
		{
			string strTemp					= string.Format( "{0} {1}", string.Format( StringManager.GetGameString( 368 ), pTimeSpan.Hours ), string.Format( StringManager.GetGameString( 369 ), pTimeSpan.Minutes ) );	// x시간, x분
			pLabel.text						= strTemp;
		}
		else if( pTimeSpan.Minutes > 0 )
			pLabel.text						= string.Format( StringManager.GetGameString( 369 ), pTimeSpan.Minutes );	// x분
	}
	
	public void SetIsActive( bool bIsActive )
	{
		m_bIsActive							= bIsActive;
	}
	
	public override void OnChildClick( string ObjectName )
	{
		// The lobby manager is resolved from the parent on the first click; BuyVipService and
		// _BuyVipService rely on it.
		if( m_pUI_LobbyManager == null )	RUtil.GetLobbyManager( this.transform.parent, out m_pUI_LobbyManager );
		if( m_bIsAnimate ) return;
		
		if( ObjectName == "Sprite_Click" )
		{
			// The info popup opens only when m_iTutorialProcess is -1 and the widget has been
			// enabled through SetIsActive.
			if( InfoMyChar.m_iTutorialProcess != -1 || !m_bIsActive ) return;
			
			Open_VIP_Info_Popup( true );
		}
		
		if( ObjectName == "Sprite_Close" )
			Open_VIP_Info_Popup( false );
		
		// Only in non-paid builds: the two listed stores get the notice message, any other store
		// opens the paid-project URL.
		if( ObjectName == "Sprite_Buy_App" && !DevelopInfo.m_bPayedBuild )
		{
			if( DevelopInfo.m_iStoreSelect == Network_Direct.E_STORE_SELECT.STORE_SELECT_AMAZON || DevelopInfo.m_iStoreSelect == Network_Direct.E_STORE_SELECT.STORE_SELECT_SAMSUNG )
				Open_VIP_BuyAgain_Popup( true, true );
			else
				Application.OpenURL( DevelopInfo.GetPayedProjectURL( ) );
		}
		
		if( ObjectName == "Sprite_Buy_VIP" )
		{
			// Only with no active VIP does this button route to the VIP market and close the
			// popup; otherwise the click does nothing here.
			if( m_iVIP_Level == 0 )
			{
				UI_LobbyManager.SetNextLobbyType( ELobbyType.eLobbyType_VipMarket );
				Open_VIP_Info_Popup( false );
			}
		}
		
		if( ObjectName == "Sprite_Purchase_Close" )
			Open_VIP_Buy_Confirm( false );
		
		if( ObjectName == "Sprite_Purchase" )
		{
			// The purchase is started before the confirm closes; on success _BuyVipService later
			// reopens the info popup, queued behind this close through m_bIsAnimate.
			BuyVipService( );
			
			Open_VIP_Buy_Confirm( false );
		}
		
		if( ObjectName == "Sprite_SI_Close" )
			Open_SI( false );
		
		if( ObjectName == "Sprite_BuyAgain" )
		{
			UI_LobbyManager.SetNextLobbyType( ELobbyType.eLobbyType_VipMarket );
			Open_VIP_BuyAgain_Popup( false );
		}
		
		if( ObjectName == "Sprite_BuyAgain_Close" )
			Open_VIP_BuyAgain_Popup( false );
	}
	
	IEnumerator _KeyUpdate( )
	{
		// Polls every 0.01 s while a popup is open; after handling Escape it waits a full second
		// so a held key does not close several windows in a row.
		while( m_bIsPopupOpen )
		{
			if( Input.GetKey( KeyCode.Escape ) && !m_bIsAnimate )
			{
				if( m_iOpenWnd == 0 )
					Open_VIP_Info_Popup( false );
				else if( m_iOpenWnd == 1 )
					Open_VIP_Buy_Confirm( false );
				else if( m_iOpenWnd == 2 )
					Open_SI( false );
				else if( m_iOpenWnd == 3 )
					Open_VIP_BuyAgain_Popup( false );
				else if( m_iOpenWnd == 99 )
					Open_VIP_BuyAgain_Popup( false );
				
				yield return StartCoroutine( RUtil._WaitForSecound( 1f ) );
			}
			
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
	}
	/*
	 * Buy
	 */
	
	void BuyVipService( )
	{
		// With too few gems no request is sent; the lobby list is reset, the title hidden and the
		// gem-purchase prompt shown.
		if( InfoMyChar.Info_iGem < m_iPurchase_Gem )
		{
			m_pUI_LobbyManager.m_pMainList.ResetContext( );
			m_pUI_LobbyManager.HideTitle( );
			m_pUI_LobbyManager.m_pLobby_Using_Gem.ConfirmPurchase( );
		}
		else
			StartCoroutine( _BuyVipService( ) );
	}
	
	IEnumerator _BuyVipService( )
	{
		// Lobby buttons stay disabled and the loading circle shown for the whole request; the 0.5
		// s pause comes before the send.
		m_pUI_LobbyManager.SetLobbyButtonActive( false );
		GameManager.Instance.ShowLoadingCicle( );
		
		yield return StartCoroutine( RUtil._WaitForSecound( 0.5f ) );
		
		GameManager.Instance.m_pNetworkManager.SendWork( GameManager.Instance.m_pPacketParser.Send_Buy_VIP( m_iPurchase_Type, m_iPurchase_Days ) );
		// Waits on the network manager's OK flag with no timeout.
		while( !GameManager.Instance.m_pNetworkManager.m_bOK ) 
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		
		GameManager.Instance.HideLoadingCicle( );
		
		// A non-zero error code shows string 2006, sets the next lobby type to Shop and waits
		// until the message box closes.
		if( GameManager.Instance.m_pPacketParser.m_iErrorMessage != 0 )
		{
			m_pUI_LobbyManager.CreateMessageBox( string.Empty, StringManager.GetGameString( 2006 ), 1, 1 );
			UI_LobbyManager.SetNextLobbyType( ELobbyType.eLobbyType_Shop );
			
			while( Lobby_MessageBox.m_bShow ) yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		else
		{
			// On success the lobby is moved toward the VIP market and the info popup reopens,
			// recomputing the level through SetIcon.
			UI_LobbyManager.SetNowLobbyType( ELobbyType.eLobbyType_Size );
			UI_LobbyManager.SetNextLobbyType( ELobbyType.eLobbyType_VipMarket );
			Open_VIP_Info_Popup( true );
		}
		// Runs on both outcomes, re-enabling the lobby and refreshing the player's info.
		m_pUI_LobbyManager.SetLobbyButtonActive( true );
		m_pUI_LobbyManager.RefreshMyInfo( true );
	}
	/*
	 * Show Buff
	 */
	
	public void ShowBuff( )
	{
		Initialize( );
		SetIcon( );
		// The banner plays only with an active VIP or VVIP period.
		if( m_iVIP_Level != 0 )
			StartCoroutine( _ShowBuff( ) );
	}
	
	IEnumerator _ShowBuff( )
	{
		// Also keeps _Rotate_Animation spinning until the banner finishes.
		m_bShowBuff							= true;
		
		while( !m_bResourceLoad ) yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		
		// VIP shows two benefit lines, VVIP all four with the VVIP banner sprite.
		int iBuffCount						= 2;
		for( int i = 0; i < 4; i ++ )
		{
			m_pLabel_Show_Use_Context[i].alpha	= 0f;
			m_pLabel_Show_Use_Context[i].text	= StringManager.GetGameString( 354 + i );
		}
		m_pSprite_Vip_Text.alpha				= 0f;
		m_pSprite_Vip_Text.spriteName			= "vip_bonus";
		if( m_iVIP_Level == 2 )
		{
			iBuffCount							= 4;
			m_pSprite_Vip_Text.spriteName		= "vvip_bonus";
		}
		
		m_pTransform_Show_Use_Base.gameObject.SetActive( true );
		
		AnimationController pController		= new AnimationController( );
		// The banner fades in over one second before any line appears.
		yield return StartCoroutine( RUtil._Animation_Alpha( pController, m_pSprite_Vip_Text, 1f, 0f, 1f, E_ANIMATION_STYLE.NORMAL ) );
		
		AnimationController[] pController_Sub= new AnimationController[ iBuffCount ];
		for( int i = 0; i < iBuffCount; i ++ )
		{
			pController_Sub[i]				= new AnimationController( );
			StartCoroutine( RUtil._Animation_Alpha( pController_Sub[i], m_pLabel_Show_Use_Context[i], 0.5f, 0f, 1f, E_ANIMATION_STYLE.NORMAL ) );
			// Each line fades in over 0.5 s, and the next starts once the previous line's alpha
			// progress reaches 0.5, giving a staggered reveal.
			while( pController_Sub[i].m_fProgress_Alpha < 0.5f )
				yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
		}
		yield return StartCoroutine( RUtil._WaitForSecound( 1f ) );
		// Lines fade out together while the banner fades out over one second.
		for( int i = 0; i < iBuffCount; i ++ )
			StartCoroutine( RUtil._Animation_Alpha( pController_Sub[i], m_pLabel_Show_Use_Context[i], 1f, 1f, 0f, E_ANIMATION_STYLE.NORMAL ) );
		
		yield return StartCoroutine( RUtil._Animation_Alpha( pController, m_pSprite_Vip_Text, 1f, 1f, 0f, E_ANIMATION_STYLE.NORMAL ) );
		yield return StartCoroutine( RUtil._WaitForSecound( 0.3f ) );
		
		if( RUtil.IsShowVipBuyAgainPopup( ) )
		{
			TimeSpan pTimeSpan = new TimeSpan( );
			if( m_iVIP_Level == 1 )		pTimeSpan = m_pDateTime_EndTime_VIP - RUtil.GetTimeNow( );
			if( m_iVIP_Level == 2 )		pTimeSpan = m_pDateTime_EndTime_VVIP - RUtil.GetTimeNow( );
			
			// The buy-again offer appears only when the remaining time is in (72, 96] or (24, 48]
			// hours: 80 h or 30 h qualify, 60 h or 10 h do not.
			if( ( pTimeSpan.TotalHours > 72 && pTimeSpan.TotalHours <= 72+24 ) || ( pTimeSpan.TotalHours > 24 && pTimeSpan.TotalHours <= 24+24 ) )
			{
				Open_VIP_BuyAgain_Popup( true, false );
			}
		}
		
		// Hidden after any buy-again popup has been requested, so both can briefly overlap.
		m_pTransform_Show_Use_Base.gameObject.SetActive( false );
		m_bShowBuff							= false;
	}
	
	IEnumerator _Rotate_Animation( UIWidget pWidget )
	{
		// Spins the widget clockwise one full turn every 0.5 s while m_bShowBuff holds; rotation
		// is reset each frame and rebuilt from elapsed time, and the timer restarts once it passes
		// 0.5 s.
		float fSt							= Time.time;
		float fDt							= 0f;
		float fEt							= 0.5f;
		
		while( m_bShowBuff )
		{
			pWidget.transform.localRotation	= Quaternion.identity;
			pWidget.transform.Rotate( new Vector3( 0, 0, -360f * fDt / fEt ) );
			
			yield return new WaitForEndOfFrame( );
			
			fDt								= Time.time - fSt;
			if( fDt > fEt )
			{
				fDt							= 0f;
				fSt							= Time.time;
			}
		}
	}
	/*
	 * Refresher
	 */
	
	IEnumerator _Icon_Refresher( )
	{
		// With no active period there is nothing to watch and the coroutine ends at once.
		if( m_iVIP_Level != 0 )
		{
			DateTime pRunningTime;
			if( m_iVIP_Level == 1 )
				pRunningTime				= m_pDateTime_EndTime_VIP;
			else
				pRunningTime				= m_pDateTime_EndTime_VVIP;

			TimeSpan pLeftTime				= pRunningTime - RUtil.GetTimeNow( );
			// State 1 (under a day left) waits for the period to end; state 0 waits until less
			// than a day remains. Either way the loop ends and SetIcon switches the blink style or
			// drops the level.
			int iNowState					= 0; // 0 : sprite running ... 1 : so close to end...
			if( pLeftTime.Days == 0 )		iNowState	= 1;
			
			m_bRefresher					= true;
			// SetIcon clears m_bRefresher before starting a new refresher, and this serial ends
			// any older one still looping.
			int iSerial						= ++m_iRefresherSerial;
			bool bLoop						= true;
			while( bLoop && m_bRefresher && iSerial == m_iRefresherSerial )
			{
				// Rechecked every 0.5 s against the fixed end time captured above.
				yield return StartCoroutine( RUtil._WaitForSecound( 0.5f ) );
				pLeftTime					= pRunningTime - RUtil.GetTimeNow( );
				
				switch( iNowState )
				{
				case 1:
					if( pLeftTime.Ticks <= 0 )
						bLoop				= false;
					break;
				default:
					if( pLeftTime.Days == 0 )
						bLoop				= false;
					break;
				}
			}
			
			// SetIcon runs only when the time condition ended the loop, not when a newer refresher
			// or a cleared flag did.
			if( !bLoop )
				SetIcon( );
		}
	}
	/*
	 * Text
	 */
	
	IEnumerator _Time_Running( )
	{
		while( !m_bIsPopupOpen ) 	yield return new WaitForEndOfFrame( );
		
		// Level 1 tracks the VIP label and end, level 2 the VVIP ones; level 0 has no label and
		// uses DateTime(0), already past, so each pass ends after one frame.
		DateTime pDateTime;
		switch( m_iVIP_Level )
		{
		case 1:
			m_pLabel_Run				= m_pLabel_VIP_Time_Left_Context;
			pDateTime					= m_pDateTime_EndTime_VIP;
			break;
		case 2:
			m_pLabel_Run				= m_pLabel_VVIP_Time_Left_Context;
			pDateTime					= m_pDateTime_EndTime_VVIP;
			break;
		default:
			m_pLabel_Run				= null;
			pDateTime					= new DateTime( 0 );
			break;
		}
		bool bTimeOver					= false;
		
		// The time left is sampled before the yield, so one more frame of text is drawn before the
		// loop sees the expiry.
		while( m_bIsPopupOpen && !bTimeOver )
		{
			TimeSpan pTimeLeft			= pDateTime - RUtil.GetTimeNow( );
			
			if( m_pLabel_Run != null ) 
				SetTimeText( m_pLabel_Run, pDateTime );
			
			yield return new WaitForEndOfFrame( );
			
			if( pTimeLeft.Ticks <= 0 )
				bTimeOver				= true;
		}
		
		// On expiry with the popup still open the label shows "purchase needed" (string 359) and a
		// fresh pass starts 0.01 s later with the level from the last SetIcon.
		if( m_bIsPopupOpen && bTimeOver )
		{
			if( m_pLabel_Run != null )	m_pLabel_Run.text = StringManager.GetGameString( 359 );
			
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ) );
			StartCoroutine( _Time_Running( ) );
		}
	}
	
	void Update( )
	{
		// The flag is cleared before starting so each set plays the banner once; unlike ShowBuff,
		// this path neither calls SetIcon nor checks the level.
		if( bShow )
		{
			bShow							= false;
			StartCoroutine( _ShowBuff( ) );
		}
	}
}

/*
 * Shows one team's five-robot party panel on the lobby team-setting screen. On first use it builds
 * five item icons, then fills them from GameManager's party data and adds up cost, HP, heal and
 * per-color attack into labels. RefreshInfo and the child-input handlers call Initialize lazily,
 * so no setup order is needed, but SetTeamIndex picks which team row is read and must come before
 * RefreshInfo. A tap on a slot passes the choice to Lobby_TeamSettingMain and the inventory
 * options. A press starts CheckSlide, which either switches the main screen to mode 1 on an upward
 * drag or opens robot info after a long hold.
 */
using UnityEngine;
using System.Collections;

public class Lobby_TeamSetting_Party : OnClick_Parent {

	//-----------------------------------------------------------
	// 변수들
	//-----------------------------------------------------------
	
	// 초기화 실행
	private bool m_bInitialize;
	
	// 캐릭터 아이콘
	private Lobby_Inventory_Sell_Item[]		m_pRobotIcon = new Lobby_Inventory_Sell_Item[5];
	/// <summary>
	/// Prefab template loaded from Resources; each of the five slot icons is an instance of it.
	/// </summary>
	private GameObject						m_pGameObject_RobotIcon;
	
	// 버튼이 눌렸는가?
	public int m_iTeamIndex;
	/// <summary>
	/// Party box index of the last pressed slot, read from InfoMyChar.Info_Party; -1 when the
	/// pressed object's name does not end in a digit, and CheckSlide opens info only when it is 0
	/// or more.
	/// </summary>
	public int m_iBoxIndex;
	/// <summary>
	/// m_bPress stays true while the finger is down, and CheckSlide loops on it; m_bShowInfo is set
	/// once a long hold has opened info, and it makes OnChildClick ignore the release that follows.
	/// </summary>
	private bool m_bPress;
	private bool m_bShowInfo;
	
	// 로비 매니저
	private UI_LobbyManager		m_pLobbyManager;
	/// <summary>
	/// Its m_bMoving flag gates clicks and MainBody presses here, and only when it is false can
	/// CheckSlide take an upward drag.
	/// </summary>
	private Lobby_TeamSettingMain	m_pMain;
	
	// 라벨
	private UILabel[]	m_pLevel = new UILabel[5];
	private UILabel		m_pCost;
	private UILabel		m_pHP;
	private UILabel		m_pHeal;
	private UILabel[]	m_pAtk = new UILabel[5];
	private UILabel		m_pTeamNumber;
	private UISprite	m_pSpriteMainBody;
	private UILabel[]	m_pLeaderSkill = new UILabel[2];
	
	// 리소스 로드
	bool				m_bResourceLoadComplete = false;
	
	// 리소스 삭제
	private bool		m_bDestroying = false;
	
	//-----------------------------------------------------------
	// 아틀라스 로드
	//-----------------------------------------------------------
	
	private IEnumerator LoadAtlas()
	{
		UIAtlas pAtlas;
		while( GameManager.Instance.m_pABManager.GetAtlas("lobby_image", "Lobby_03", out pAtlas) == false ) yield return StartCoroutine( RUtil._WaitForSecound(0.01f) );
		
		m_pSpriteMainBody.atlas = pAtlas;
		
		// Tells OnDestroy that there is an atlas reference to clear.
		m_bResourceLoadComplete = true;
	}
	
	//-----------------------------------------------------------
	// OnDestroy
	//-----------------------------------------------------------
	
	void OnDestroy()
	{
		// The checks stop a second pass and skip cleanup when the atlas never arrived.
		if( m_bDestroying == true ) return;
		if( m_bResourceLoadComplete == false ) return;
		
		m_bDestroying = true;
		
		m_pSpriteMainBody.atlas = null;
		m_bResourceLoadComplete = false;
	}
	
	//-----------------------------------------------------------
	// 초기화
	//-----------------------------------------------------------
	
	private void Initialize()
	{
		// 로컬라이즈 처리
		GameManager.Instance.m_pLocalizeManager.SetFont(gameObject);
		
		
		// 로비 매니저 찾기
		m_pMain = transform.parent.GetComponent<Lobby_TeamSettingMain>();
		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
		
		// 메인 바디 스프라이트
		m_pSpriteMainBody	= transform.Find("MainBody").GetComponent<UISprite>();
		
		// 초기화
		for( int i = 0; i < 5; ++i )
		{
			// Labels are named Level_01 through Level_05 for slots 0 to 4.
			m_pLevel[i]		= transform.Find( string.Format( "Level_0{0}", i + 1 ) ).GetComponent<UILabel>();
		}
		m_pCost				= transform.Find( "Label_Cost" ).GetComponent<UILabel>();
		m_pHP				= transform.Find( "Label_HP" ).GetComponent<UILabel>();
		m_pHeal				= transform.Find( "Label_Heal" ).GetComponent<UILabel>();
		// m_pAtk is indexed by color number, so the label order here maps color 0 to
		// Label_Attack2, color 3 to Label_Attack1, and so on.
		m_pAtk[0]			= transform.Find( "Label_Attack2" ).GetComponent<UILabel>();
		m_pAtk[1]			= transform.Find( "Label_Attack3" ).GetComponent<UILabel>();
		m_pAtk[2]			= transform.Find( "Label_Attack4" ).GetComponent<UILabel>();
		m_pAtk[3]			= transform.Find( "Label_Attack1" ).GetComponent<UILabel>();
		m_pAtk[4]			= transform.Find( "Label_Attack5" ).GetComponent<UILabel>();
		m_pTeamNumber		= transform.Find( "Label_TeamNumber" ).GetComponent<UILabel>();
		
		// 리더 스킬
		m_pLeaderSkill[0]	= transform.Find( "Label_LeaderSkillTitle" ).GetComponent<UILabel>();
		m_pLeaderSkill[1]	= transform.Find( "Label_LeaderSkillText" ).GetComponent<UILabel>();
		
		
		// 다섯개의 파츠 아이콘 생성
		m_pGameObject_RobotIcon	= Resources.Load("Prefeb/Lobby/Inventory_Sell_Item") as GameObject;
		for( int i = 0; i < 5; ++i )
		{
			GameObject pGameIcon	= Instantiate( m_pGameObject_RobotIcon ) as GameObject;
			pGameIcon.transform.parent		= transform;
			pGameIcon.transform.localPosition	= Vector3.zero;
			pGameIcon.transform.localScale	= Vector3.one;
			m_pRobotIcon[i]					= pGameIcon.GetComponent<Lobby_Inventory_Sell_Item>();
			// The collider is named Sprite_Unit0 to Sprite_Unit4; OnChildClick and OnChildPress
			// parse that trailing digit back into the slot index.
			m_pRobotIcon[i].SetCollision( string.Format( "Sprite_Unit{0}", i ) );
		}
		
		// Fixed x offsets spread the five icons across one row at y 174.
		m_pRobotIcon[0].transform.localPosition	= new Vector3( -261f,	174f,	   0f );
		m_pRobotIcon[1].transform.localPosition = new Vector3(  -84f,	174f,	   0f );
		m_pRobotIcon[2].transform.localPosition = new Vector3(   34f,	174f,	   0f );
		m_pRobotIcon[3].transform.localPosition = new Vector3(  152f,	174f,	   0f );
		m_pRobotIcon[4].transform.localPosition = new Vector3(	270f,	174f,	   0f );
		
		
		// 리소스 로드
		StartCoroutine( LoadAtlas() );
		
		// 초기화 실행
		m_bInitialize = true;
	}
	
	//-----------------------------------------------------------
	// 팀 인덱스 저장
	//-----------------------------------------------------------
	
	public void SetTeamIndex( int iTeamIndex )
	{
		m_iTeamIndex		= iTeamIndex;
	}
	
	//-----------------------------------------------------------
	// 정보 갱신
	//-----------------------------------------------------------
	
	public void RefreshInfo()
	{
		// 활성화가 살아있지 않다면 갱신할 필요가 없다!
		if( gameObject.activeInHierarchy == false ) return;
		
		// Initializing here lets RefreshInfo be the first call made.
		if( m_bInitialize == false )	Initialize();
		
		int iTotalCost		= 0;
		int iTotalHP		= 0;
		int iTotalHeal		= 0;
		int[] iTotalAtk		= new int[5];
		
		// Slot i of team m_iTeamIndex; empty slots still get an icon but add nothing to the
		// totals.
		for( int i = 0; i < 5; ++i )
		{
			_TInfoRobot pRobot	= GameManager.Instance.GetPartyRobot( m_iTeamIndex, i );
			_TInventoryRobot pInven	= GameManager.Instance.GetPartyInventoryRobot( m_iTeamIndex, i );
			m_pRobotIcon[i].SetRobot( pInven, false );
			m_pRobotIcon[i].Show(true);
			if( pRobot.IsEmpty() )
			{
				m_pLevel[i].text	= string.Empty;
			}
			else
			{
				iTotalCost		+= pRobot.m_iCost;
				iTotalHP		+= pInven.GetLevelHP(true);
				iTotalHeal		+= pInven.GetLevelHeal(true);
				// m_iColor1 indexes the five attack totals directly, so it must be 0 to 4.
				iTotalAtk[pRobot.m_iColor1]	+= pInven.GetLevelAtk(true);
				
				// A valid second color adds a tenth of the attack, truncated: an attack of 257
				// adds 25 to that color's total.
				if( pRobot.m_iColor2 >= 0 && pRobot.m_iColor2 < 5 )
				{
					float fWeightBasicColor	= 0.1f;
					if( pRobot.m_iColor1 == pRobot.m_iColor2 )	fWeightBasicColor		= 0.1f;
					iTotalAtk[pRobot.m_iColor2]	+= (int)(pInven.GetLevelAtk(true) * fWeightBasicColor);
				}
				
				
				// Two-line label, built from game string 211101 plus the level, a newline, and
				// game string 211102 plus the cost.
				m_pLevel[i].text	= string.Format( "{0}{1}\n{2}{3}", StringManager.GetGameString(211101), pInven.m_iLevel, StringManager.GetGameString(211102), pRobot.m_iCost );
				
				
				// Only slot 0 (the leader) sets the leader-skill labels; if slot 0 is empty they
				// keep their previous text.
				if( i == 0 )
				{
					_TLeaderSkill pSkill = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkill( pRobot.m_iLeaderSkill );
					m_pLeaderSkill[0].text	= string.Format( StringManager.GetGameString(240), pSkill.GetSpellName() );
					m_pLeaderSkill[1].text	= pSkill.GetSpellText();
				}
			}
		}
		
		// The selected ship's cost counts toward the total, and the text turns red when the total
		// is over the limit, for example 48/45.
		iTotalCost	+= InfoMyChar.GetSelectShipCost(-1);
		string strColor			=	"[000000]";
		if			( iTotalCost > InfoMyChar.GetMaxCost() )				strColor	=	"[FF0000]";
		m_pCost.text	= strColor + string.Format( "{0}/{1}", iTotalCost, InfoMyChar.GetMaxCost() );
		m_pHP.text		= string.Format( "{0}", iTotalHP );
		m_pHeal.text	= string.Format( "{0}", iTotalHeal );
		for( int i = 0; i < 5; ++i )		m_pAtk[i].text	= string.Format( "{0}", iTotalAtk[i] );
		// Shown 1-based: team index 2 displays "3/5".
		m_pTeamNumber.text	= string.Format( "{0}/5", m_iTeamIndex + 1 );
	}
	
	public void CloseScene()
	{
		for( int i = 0; i < 5; ++i )
		{
			// Resets each icon's label state as the scene closes.
			m_pRobotIcon[i].SwitchLabelInit();
		}
	}
	
	//-----------------------------------------------------------
	// 자식이 클릭되었을 때 처리함.
	//-----------------------------------------------------------
	
	public override void OnChildClick(string ObjectName)
	{
		if( m_bInitialize == false )	Initialize();
		
		// Clicks count only while the main screen's m_bMoving is true, and not after a long hold
		// has opened info.
		if( m_pMain.m_bMoving == false ) return;
		if( m_bShowInfo == true ) return;
		
		// The last character of the name is the slot: "Sprite_Unit3" gives 3, while names such as
		// "MainBody" fail to parse and are ignored.
		string strTail	= ObjectName.Substring( ObjectName.Length - 1, 1 );
		int iIndex;
		if( int.TryParse( strTail, out iIndex ) == true )
		{
			m_pMain.SetSelectPartyMember(iIndex);
			
			// 현재 선택 로봇 인덱스를 사용하도록 한다.
			int iSelectRobotIndex	= m_iTeamIndex * 10;
			m_pLobbyManager.Inven_Opt.SetSelectPartyMember(iSelectRobotIndex + iIndex);
		}
	}
	
	//-----------------------------------------------------------
	// 자식이 홀드되었을 때 처리함.
	//-----------------------------------------------------------
	public override void OnChildPress(string ObjectName, bool bPressed)
	{
		if( m_bInitialize == false )	Initialize();
		
		string strTail	= ObjectName.Substring( ObjectName.Length - 1, 1 );
		int iIndex;
		if( int.TryParse( strTail, out iIndex ) == true )	m_iBoxIndex	= InfoMyChar.Info_Party[ m_iTeamIndex, iIndex ];
		else												m_iBoxIndex	= -1;
		
		m_bPress	= bPressed;
		
		
		// Started before the m_bMoving check, so slide and hold detection run in every mode.
		if( bPressed == true )		StartCoroutine( CheckSlide() );
		
		if( m_pMain.m_bMoving == false )	return;
		
		// 메인버튼 처리
		if( ObjectName == "MainBody" )
			m_pMain.OnChildPress( bPressed );
	}
	
	//-----------------------------------------------------------
	// 슬라이드 체크 (작동하면 버튼 내용 처리 못 받음)
	//-----------------------------------------------------------
	
	private IEnumerator CheckSlide()
	{
		// 현재 화면
		Vector3 vStartPos	= Input.mousePosition;
		
		// Counts 0.02 s waits; the hold branch is reached after 26 of them, about half a second.
		int iCount			= 0;
		
		m_bShowInfo			= false;
		
		while( m_bPress == true )
		{
			// 이벤트를 처리 중이 아니라면
			if( m_pMain.m_bMoving == false )
			{
				// An upward drag of more than 100 pixels switches the main screen to mode 1 and
				// ends this press.
				if( vStartPos.y + 100f < Input.mousePosition.y )
				{
					m_pMain.SetMode(1);
					m_bPress	= false;
					break;
				}
			}
			
			// If the slot has no box index, the loop keeps polling until release without showing
			// anything.
			yield return StartCoroutine( RUtil._WaitForSecound(0.02f) );
			
			// 이렇게 시간을 지연함으로써, 버튼이 눌렸다가 처리되는 부분을 방지해준다.
			if( iCount > 25 )
			{
				// 캐릭터 버튼이 맞을 때
				if( m_iBoxIndex >= 0 )
				{
					// Clearing m_bPress ends the loop after one display, and m_bShowInfo
					// suppresses the click that follows.
					m_bPress		= false;
					m_bShowInfo		= true;
					
					if( m_pLobbyManager == null )
						RUtil.GetLobbyManager( transform.parent, out m_pLobbyManager );
					
					// 출력하기
					m_pLobbyManager.ShowRoboInfo( m_iBoxIndex, true );
				}
			}
			else
			{
				++iCount;
			}
		}
	}
}

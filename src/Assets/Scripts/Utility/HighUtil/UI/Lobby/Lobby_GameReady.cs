/*
 * Runs the lobby's game-ready panel. It builds five party pages under "Select", loads the button
 * and battleship atlases in a coroutine, and on each OpenScene fills the titles, the ship sprite
 * and the page offset for the selected party. Presses and clicks from the pages arrive through
 * OnChildPress and OnChildClick. A horizontal drag of more than 50 pixels changes the party in
 * InfoMyChar, and CheckMovingPanel then slides the strip to it. The Try button glows while the
 * selected party can enter its colony, and pressing it runs InfoMyChar.GoCheck before anything
 * starts.
 */
using UnityEngine;
using System.Collections;

public class Lobby_GameReady : Lobby_Panel
{
	/// <summary>
	/// Holds six slots, but Initialize fills only indices 0 to 4; the press and click handlers
	/// treat index 5 specially and map it to robot -1.
	/// </summary>
	Lobby_GameReady_Child[] m_pChild = new Lobby_GameReady_Child[6];
	UI_LobbyManager			m_pLobbyManager = null;
	Transform				m_pMain			= null;
	Lobby_GameReady_Drag	m_pClickCheck	= null;
	UILabel					m_pMainTitle;
	UILabel					m_pSubTitle;
	UILabel					m_pDungeonCondition;
	
	UISprite			m_pSpriteBattleShip;
	
	int						m_iChildIndex	= -1;
	
	
	Lobby_GameReady_Party_Position m_pParty_Position;
	
	Vector3 m_vStartPos;
	
	/// <summary>
	/// True while a child is held. CheckMouseMove loops on it, and a release or a long-press clears
	/// it.
	/// </summary>
	bool				m_bPressed		= false;
	/// <summary>
	/// Set once a drag slides the pages. Robot info is skipped while it is set, and the next press
	/// clears it.
	/// </summary>
	bool				m_bMoved		= false;
	/// <summary>
	/// Once this is set, OpenScene does not start another _GlowTryBtn.
	/// </summary>
	bool				m_bIsGlow		= false;
	GameObject				m_Obj_Party_Position;
	Lobby_GameReady_Confirm m_pLobby_GameReady_Confirm = null;
	UISprite m_pSprite_Btn_Try;
	UISprite m_pSprite_Btn_Try_Glow;
	bool m_bInitialize = false;
	
	
	bool[] m_bIsCanStartParty = new bool[6];
	/// <summary>
	/// Loop flag of _GlowTryBtn; clearing it ends that coroutine, which then hides the glow.
	/// </summary>
	bool m_bGlowTryBtn = false;
	
	//리소스로드	
	bool m_bImageLoaded = false;
	
	/// <summary>
	/// Each page is a prefab instance placed under Select at zero position and unit scale and given
	/// its index. Widgets are found by child name, and the atlas load runs on its own after this.
	/// </summary>
	void Initialize()
	{
		GameManager.Instance.m_pLocalizeManager.SetFont( this.gameObject);
		m_pClickCheck	= GetComponent<Lobby_GameReady_Drag>();
		m_pLobby_GameReady_Confirm = transform.Find("ConfirmBox").GetComponent<Lobby_GameReady_Confirm>();
		RUtil.GetLobbyManager(transform.parent, out m_pLobbyManager);
		m_pMain			= transform.Find("Select");
		
		GameObject pPrefeb = Resources.Load("Prefeb/Lobby/GameReadySelect") as GameObject;
		
		for(int i=0;i<5;i++)
		{
			GameObject pObjChild	= Instantiate(pPrefeb) as GameObject;
			pObjChild.transform.parent		= m_pMain;
			pObjChild.transform.localScale = Vector3.one;
			pObjChild.transform.localPosition = Vector3.zero;
			m_pChild[i]				= pObjChild.GetComponent<Lobby_GameReady_Child>();
			m_pChild[i].gameObject.SetActive(true);
			m_pChild[i].GameInitialize(i);

		}
		m_pMainTitle = transform.Find("_Text_MainTitle").GetComponent<UILabel>();
		m_pSubTitle = transform.Find("_Text_SubTitle").GetComponent<UILabel>();
		m_pDungeonCondition = transform.Find("_Text_DungeonCondition").GetComponent<UILabel>();
		m_pSpriteBattleShip = transform.Find("Sprite_BattleShip").GetComponent<UISprite>();
		m_pLobby_GameReady_Confirm = transform.Find("ConfirmBox").GetComponent<Lobby_GameReady_Confirm>();
		m_pSprite_Btn_Try = transform.Find("Btn_Try").GetComponent<UISprite>();
		m_pSprite_Btn_Try_Glow = transform.Find("Btn_Try_Glow").GetComponent<UISprite>();
		m_pSprite_Btn_Try_Glow.alpha = 0;
		
		StartCoroutine("_LoadImage");
		m_bInitialize = true;
	}
	IEnumerator _LoadImage()
	{
		m_pSprite_Btn_Try.atlas = m_pLobbyManager.GetAtlas("Lobby_01");
		m_pSprite_Btn_Try_Glow.atlas = m_pLobbyManager.GetAtlas("Lobby_01");
			
		//로봇
		UIAtlas pAtlas;
		// Polls the asset-bundle manager every 0.01 seconds until the battleship atlas exists,
		// with no timeout.
		while(!GameManager.Instance.m_pABManager.GetAtlas("lobby_battleship", "BattleShip_Ready", out pAtlas))
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			
		m_pSpriteBattleShip.atlas = pAtlas;
		
		m_bImageLoaded = true;
	}
	
	/// <summary>
	/// OpenScene starts this when it runs before _LoadImage has finished; it calls OpenScene again
	/// once the flag is set.
	/// </summary>
	IEnumerator WaitForImageLoad()
	{
		while(!m_bImageLoaded)
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		OpenScene();
	}
	
	void OnDestroy()
	{
		m_pSprite_Btn_Try.atlas = null;
		m_pSprite_Btn_Try_Glow.atlas = null;
		m_pSpriteBattleShip.atlas = null;
		m_bImageLoaded = false;
	}
	
	public void OpenConfirm(EGoCheckError eGoCheck)
	{
		if( !m_bInitialize)
			Initialize();
		m_pLobby_GameReady_Confirm.OpenConfirm(eGoCheck);
	}
	public override void OpenScene()
	{
		// An inactive object cannot run coroutines, so the whole open is skipped while hidden.
		if(!this.gameObject.activeSelf)	return;
		if( !m_bInitialize)
			Initialize();
		
		if(!m_bImageLoaded)
		{
			StartCoroutine("WaitForImageLoad");
			return;
		}
		
		for(int i=0;i<5;i++)
		{
			if(m_pChild[i] != null)
				m_pChild[i].GameInitialize(i);
		}
		
		// The titles come from the selected dungeon only when the lobby is heading to the
		// game-ready screen. Any other entry empties the titles and leaves the condition text as
		// it was.
		if( UI_LobbyManager.GetNextLobbyType() == ELobbyType.eLobbyType_GameReady )
		{
			_TColony pInfo = InfoMyChar.GetSelectDungeonInfo();
			
			m_pMainTitle.text = "- " + pInfo.GetColonyGroupTitle();
			
			m_pSubTitle.text = pInfo.GetColonyName() + " -";

			m_pDungeonCondition.text = Info.GetColonyManager().GetColonyConditionContext(pInfo.m_iColonyIndex);
		}
		else
		{
			m_pMainTitle.text = string.Empty;

			m_pSubTitle.text = string.Empty;
		}
		
		
		
		Vector3 pTempPos	= m_pMain.localPosition;
		// Each party page is 730 units wide, so party p puts the strip at x = -730p; party 2 gives
		// -1460.
		pTempPos.x			= InfoMyChar.GetSelectParty() * -730.0f;
		m_pMain.localPosition = pTempPos;
		
		// The party-position marker is created on the first open and reused afterwards.
		if(m_pParty_Position == null)
		{
			GameObject pPosition			= Resources.Load("PreFeb/Lobby/Party_Position")as GameObject ;
			m_Obj_Party_Position			= (GameObject)Instantiate(pPosition);
			m_Obj_Party_Position.transform.parent			= transform;
			m_Obj_Party_Position.transform.localPosition	= new Vector3(0,- 6.5f,-1);
			m_Obj_Party_Position.transform.localScale		= new Vector3(1,1,1);
			m_pParty_Position = m_Obj_Party_Position.GetComponent<Lobby_GameReady_Party_Position>();
		}
		
		if(m_pLobby_GameReady_Confirm == null)
		{
			m_pLobby_GameReady_Confirm = transform.Find("ConfirmBox").GetComponent<Lobby_GameReady_Confirm>();
		}
		
		//로봇이미지 설정
		switch(InfoMyChar.Info_Ship)
		{
		// A ship id with no case below keeps the sprite name it had before.
		case 10000: //hermes
			m_pSpriteBattleShip.spriteName = "Hermes";
			break;
		case 10001: //seres
			m_pSpriteBattleShip.spriteName = "Seres";
			break;
		case 10002: //ares
			m_pSpriteBattleShip.spriteName = "Ares";
			break;
		case 10003: //venus
			m_pSpriteBattleShip.spriteName = "Venus";
			break;
		case 10004: //hades
			m_pSpriteBattleShip.spriteName = "Hades";
			break;
		case 10005: //ayssneptune
			m_pSpriteBattleShip.spriteName = "AbyssNeptune";
			break;
		case 10006: //darkminerva
			m_pSpriteBattleShip.spriteName = "DarkMinerva";
			break;
		}
		m_pSpriteBattleShip.MakePixelPerfect();
		
		
		this.StartCoroutine("SceneAction", true);
		
		
		// From here the glow is started only once; later party changes start or stop it in
		// CheckMovingPanel.
		if(!m_bIsGlow && m_pChild[InfoMyChar.GetSelectParty()].GetIsCanEnterColony())
		{
			m_bIsGlow = true;
			m_bGlowTryBtn = true;
			StartCoroutine("_GlowTryBtn");
		}

		m_pParty_Position.SetPartyPosition( InfoMyChar.GetSelectParty() );
	}
	
	public void EnableGameReadyButton()
	{
		if( !m_bInitialize)
			Initialize();
		if(m_pSprite_Btn_Try)
			m_pSprite_Btn_Try.collider.enabled = true;
		m_pClickCheck.SetEnable();
		GameManager.Instance.m_bCanGameStart = true;
	}
	public void DisableGameReadyButton()
	{
		if( !m_bInitialize)
			Initialize();
		if(m_pSprite_Btn_Try)
			m_pSprite_Btn_Try.collider.enabled = false;	
		m_pClickCheck.SetDisable();
	}
	
	
	public override void CloseScene()
	{
		if( !m_bInitialize)
			Initialize();
		
		m_pLobby_GameReady_Confirm.HideConfirm();
		if(!this.gameObject.activeSelf)	return;
		this.StartCoroutine("SceneAction", false);
	}
	
	
	/// <summary>
	/// A press starts CheckMouseMove. A release only clears m_bPressed, which ends that coroutine's
	/// loop.
	/// </summary>
	public void OnChildPress(int iIndex,bool bPressed)
	{
		if( !m_bInitialize)
			Initialize();
		
		m_iChildIndex	= iIndex;
		m_bPressed		= bPressed;
		
		if(bPressed)
		{
			StartCoroutine("CheckMouseMove");
			m_bMoved	= false;
		}
	}
	
	/// <summary>
	/// While the press lasts, moving more than 50 pixels left of the start point selects the next
	/// party and moving more than 50 right selects the previous one; either one starts the slide
	/// and exits. Otherwise the timer grows by 0.01 on each pass, and past 0.5 it opens robot info
	/// for the pressed child.
	/// </summary>
	IEnumerator CheckMouseMove()
	{
		float fPushTime = 0.0f;
		m_vStartPos = Input.mousePosition;
		
		while(m_bPressed)
		{
			
			if( Input.mousePosition.x < m_vStartPos.x - 50)
			{
				
				InfoMyChar.AddSelectParty();
				StartCoroutine( CheckMovingPanel() );
				break;
			}
			else if(Input.mousePosition.x > m_vStartPos.x + 50)
			{
				InfoMyChar.SubSelectParty();
				StartCoroutine( CheckMovingPanel() );
				break;
			}
			
			fPushTime	+= 0.01f;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			
			if(!m_bMoved && m_iChildIndex >= 0 && fPushTime > 0.5f)
			{
				m_bPressed = false;
				int iRobot;
				if(m_iChildIndex == 5)
				{
					iRobot = -1;
				}
				else
				{	
					iRobot	= InfoMyChar.GetSelectPartyBoxIndex(m_iChildIndex);
				}
				m_pLobbyManager.ShowRoboInfo(iRobot, true);
			}
		}
		
		// Runs on every exit, so the marker follows a party changed by a swipe.
		m_pParty_Position.SetPartyPosition( InfoMyChar.GetSelectParty() );
	}
	
	
	
	
	/// <summary>
	/// Steps the strip 50 units per tick toward -730 times the party and clamps the last step.
	/// Going from 0 to party 1 takes 15 ticks, and the last one is clamped from -750 to -730.
	/// </summary>
	IEnumerator CheckMovingPanel()
	{
		Vector3 vPos	= m_pMain.localPosition;
		m_bMoved		= true;
		
		if( m_pMain.localPosition.x < InfoMyChar.GetSelectParty() * -730.0f )
		{
			while(m_pMain.localPosition.x < InfoMyChar.GetSelectParty() * -730.0f)
			{
				vPos.x			+= 50;
				if(vPos.x > InfoMyChar.GetSelectParty() * -730.0f)
				{
					vPos.x = InfoMyChar.GetSelectParty() * -730.0f;
				}
				m_pMain.localPosition = vPos;
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			
			vPos.x = InfoMyChar.GetSelectParty() * -730.0f;
			m_pMain.localPosition = vPos;
		}
		else
		{
			while(m_pMain.localPosition.x > InfoMyChar.GetSelectParty() * -730.0f)
			{
				vPos.x			-= 50;
				
				if(vPos.x < InfoMyChar.GetSelectParty() * -730.0f)
				{
					vPos.x = InfoMyChar.GetSelectParty() * -730.0f;
				}
				
				m_pMain.localPosition = vPos;
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			vPos.x = InfoMyChar.GetSelectParty() * -730.0f;
			m_pMain.localPosition = vPos;
			
		}
		
		// The glow follows the new party: it restarts if that party can enter its colony and stops
		// otherwise.
		if(m_pChild[InfoMyChar.GetSelectParty()].GetIsCanEnterColony())
		{
			m_bIsGlow = true;
			m_bGlowTryBtn = true;
			StartCoroutine("_GlowTryBtn");
		}
		else
		{
			m_bGlowTryBtn = false;
		}
		
		m_vStartPos = Input.mousePosition;
	}
	
	
	/// <summary>
	/// Returns StartValue + EndValue * (t/d)^5, so EndValue is the change that has been added by t
	/// = d.
	/// </summary>
	float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
	{
		fNowTime /= fEndTime;
		return EndValue*fNowTime*fNowTime*fNowTime*fNowTime*fNowTime + StartValue;
	}
	
	/// <summary>
	/// Returns StartValue + EndValue * ((t/d - 1)^5 + 1), which rises fast at first and reaches
	/// StartValue + EndValue at t = d.
	/// </summary>
	float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
	{
		fNowTime /= fEndTime;
		fNowTime--;
		return EndValue*(fNowTime*fNowTime*fNowTime*fNowTime*fNowTime + 1) + StartValue;
	}
	
	/// <summary>
	/// Repeats a two-second pulse. The eased value e goes from 0 to 1 and alpha = 1 - sin(pi*e), so
	/// alpha starts at 1, falls to 0 near 0.26 seconds where e = 0.5, and climbs back to 1 at two
	/// seconds.
	/// </summary>
	IEnumerator _GlowTryBtn()
	{
		float fDt = 0;
		float fEt = 2.0f;
		
		float fPer = 0;
		while(m_bGlowTryBtn)
		{
			fPer = 1-Mathf.Sin(Mathf.PI * QuinticEaseOut(fDt,fEt,0,1))*1;
			m_pSprite_Btn_Try_Glow.alpha = fPer;
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
			
			if(fDt > fEt)
			{
				
				fDt = 0;
			}
		}
		m_pSprite_Btn_Try_Glow.alpha = 0;
	}
	
	
	/// <summary>
	/// Only Btn_Try is handled. A GoCheck error opens the confirm box. Otherwise the current lobby
	/// type decides: game-ready disables the button and starts if the selected page allows entry,
	/// battle-ready moves to matching and opens its popup, and friend battle-ready only sets the
	/// next type.
	/// </summary>
	public void OnChildClick( string ObjectName )
	{
		if(m_pLobbyManager == null)	return;
		
		if( ObjectName == "Btn_Try")
		{
			EGoCheckError eGoCheck = InfoMyChar.GoCheck( InfoMyChar.GetSelectParty() );
			
			if(eGoCheck != EGoCheckError.eGoCheckError_None	)
			{
				m_pLobbyManager.GetGameReady().OpenConfirm(eGoCheck);
				return;
			}
			//이전패이지에 따라서 다르게 해줘야 함..

			if(UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_GameReady)
			{
				if(m_pChild[ InfoMyChar.GetSelectParty() ].GetIsCanEnterColony())
				{	
					DisableGameReadyButton();
					m_pLobbyManager.OnStartClick();
				}
				else
				{
					GameManager.Instance.m_pSoundManager.PlayButtonError();
				}
			}
			else if(UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Ready)
			{
				UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Battle_Matching);
				m_pLobbyManager.CreateBattleMatchingPopup(0);
			}
			else if(UI_LobbyManager.GetNowLobbyType() == ELobbyType.eLobbyType_Battle_Friend_Ready)
			{
				UI_LobbyManager.SetNextLobbyType(ELobbyType.eLobbyType_Battle_Friend);
			}
			
			
			
			
		}
	}
	
	//로봇선택
	public void OnChildClick(int iIndex )
	{
		if( !m_bInitialize)
			Initialize();
		// A click that follows a swipe is ignored while m_bMoved stays set. The robot box is
		// looked up through m_iChildIndex, which was recorded at press time, and info opens only
		// when that box holds a robot.
		if(!m_bMoved)
		{
			if(iIndex < 0)		return;
			int iRobot = -1;
			if(iIndex == 5)
			{
				iRobot = -1;
			}
			else
			{
				iRobot	= InfoMyChar.GetSelectPartyBoxIndex(m_iChildIndex);
			}
			
			if(!InfoMyChar.GetRobotData(InfoMyChar.GetSelectPartyBoxIndex(m_iChildIndex)).IsEmpty())
				m_pLobbyManager.ShowRoboInfo(iRobot, true);

		}
	}
	
}

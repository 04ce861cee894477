/*
 * Runs the battle screen of a round-based fight: it places up to six player robots and a ship,
 * spawns each round's enemies into six slots from the dungeon monster table, and plays every
 * intro, attack and round-change scene as a coroutine that fades the panel and slides units.
 * SceneInitialize must run before SceneGameStart, which starts StartRound and the ScreenUpdate
 * loop. The sequences share m_bShowMyUnit: they set it and then wait until ScreenUpdate has moved
 * the MainVision transform to the matching side. A player turn goes CheckShot, RefreshTarget,
 * SceneShot; SceneShot waits on the static flags that SubBulletCount and SubBombCount clear, runs
 * the enemy phase and calls ClearRound once every enemy slot is dead. Enemy lives are stored
 * masked, and they are saved with other per-slot enemy state as semicolon-separated strings that
 * are read back on load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inherits OnClick_Parent, so child UI objects report clicks and presses through OnChildClick and
/// OnChildPress; of these, only presses on objects whose names begin with BackGround are acted on.
/// </summary>
public class Ingame_ScreenManager : OnClick_Parent
{
	//==============================================================================================

	Ingame_BubbleManager                          m_pBubbleManager;
	/// <summary>
	/// m_pBubbleManager, m_pHUDManager and m_pPopupManager are copied from the Ingame_Manager that
	/// Initialize finds from the parent transform, so methods that dereference them need
	/// SceneInitialize to have run first.
	/// </summary>
	Ingame_HUDManager                             m_pHUDManager;
	Ingame_PopupManager                           m_pPopupManager;
	Ingame_Manager                                m_pIngameManager;
	/// <summary>
	/// Found as the _BulletManager child of MainVision; GetBulletParents hands out its transform,
	/// and most shot calls in this class pass it to the units.
	/// </summary>
	Ingame_BulletAnimaitionManager                m_pBulletManager;
	/// <summary>
	/// Load progress written by _Preload, rising from 0 to 1 as each prefab is cached.
	/// </summary>
	public float m_fPer;
	/// <summary>
	/// Parent under which PushSmokeObject places returned smoke objects; Initialize finds it as the
	/// Pool child of this object.
	/// </summary>
	Transform m_pPool;
	
	//==============================================================================================
	
	public bool                                   m_bShowMyUnit;
	/// <summary>
	/// Set in SceneInitialize from the saved BattleStart value when a game is loaded. While it is
	/// true, StartRound skips its opening save and the game-start animation, calls CheckShot at its
	/// end instead, and then clears the flag.
	/// </summary>
	bool m_bPlayStartBattle;
	
	/// <summary>
	/// Starts true, so IsCanInput refuses input and ScreenUpdate idles until the first StartRound
	/// finishes; StartRound sets and clears it again for every round.
	/// </summary>
	private bool m_bPlayStartScene                = true;
	public Transform                              m_pEnemyCenter;
	private Transform                             m_pMyUnitGroup;
	private Transform                             m_pEnemyUnitGroup;
	/// <summary>
	/// Enemy slot the player picked with SelectTarget, or -1 for none. RefreshTarget sends
	/// single-target shots here first, as long as that slot still has predicted life.
	/// </summary>
	private int                                   m_iSelectTarget                     = -1;
	/// <summary>
	/// Set for most of SceneShot and SceneSkill_Shot. Like m_bPlayNextScene below, it blocks input
	/// and lets IsPlayFast speed the game up.
	/// </summary>
	public bool m_bPlayShotScene;
	/// <summary>
	/// The shot sequences set this before starting ClearRound and poll it to wait for the round
	/// change; ClearRound clears it once the next round is queued, and ScreenUpdate pauses while it
	/// is set.
	/// </summary>
	public bool m_bPlayNextScene;
	/// <summary>
	/// Zero-based index of the current round into m_iMonsterGroup. It is restored from the
	/// GameRound save key on load and advanced by ClearRound.
	/// </summary>
	private int                                   m_iGameRound                        = 0;
	/// <summary>
	/// Initialize replaces this with one more than the index of the highest of the ten dungeon
	/// round lists that holds any monsters, so the 5 here applies only until then.
	/// </summary>
	private int                                   m_iGameTotalRound                   = 5;
	/// <summary>
	/// Holds one buff effect component per player slot. SetShipEffect creates them, and
	/// _ShowShipBuffAction shows and then destroys them when m_bZM_Effect is set.
	/// </summary>
	private Ingame_Effect_Buff_Base[]             m_pIngame_Effect_Buff_Base          = new Ingame_Effect_Buff_Base[6];

	//==============================================================================================
	
	_TInfoRobot[]                                 m_tRobotStruct                      = new _TInfoRobot[6];
	/// <summary>
	/// Monster ids by round (first index, up to 10) and enemy slot (second index, 0 to 5), filled
	/// from GameManager.m_listDungeonMonster in Initialize. An id of 0 marks an empty slot, for
	/// which CreateEnemyUnit creates no unit.
	/// </summary>
	public int[,]                                 m_iMonsterGroup                     = new int[10, 6];
	public int[,]                                 m_iMonsterGroupBulletPower          = new int[10, 6];
	public Vector3[,]                             m_vBaseMonsterPos                   = new Vector3[10, 6];
	/// <summary>
	/// One flag per enemy slot. Empty slots are marked dead when the round is created, so
	/// CheckAllDie and IsAllEnemyDead wait only on slots that spawned a unit; UpdateLife sets the
	/// flag when the decoded life drops to zero or below.
	/// </summary>
	public bool[]                                 m_bMonsterDeath                     = new bool[6];

	public InGame_Effect_LaserReady               m_pLaserReady;
	
	//==============================================================================================

	public int[]                                  m_iMonsterLife                      = new int[6];
	
	//==============================================================================================

	int[]                                         m_iTarget                           = new int[6];
	/// <summary>
	/// m_iTarget and this array hold, for each player slot, the enemy slot that RefreshTarget chose
	/// for the main bullet and for the sub bullet; -1 means no single target, as for all-attack
	/// bullets.
	/// </summary>
	int[]                                         m_iTarget2                          = new int[6];
	
	//==============================================================================================
	
	public Dictionary<int, InGame_Unit>           m_pMyUnit                           = new Dictionary<int, InGame_Unit>();
	/// <summary>
	/// m_pMyUnit is keyed by player slot 0 to 5 for robots that exist, plus key 9 for the ship.
	/// This dictionary is keyed by enemy slot 0 to 5, holds only slots that spawned, and is emptied
	/// by ClearRound between rounds.
	/// </summary>
	public Dictionary<int, InGame_Unit>           m_pEnemyUnit                        = new Dictionary<int, InGame_Unit>();
	/// <summary>
	/// Slot anchors found by the child names 0 to 5 under Group_My and Group_Enemy. Units are
	/// parented to them, and the Ingame_UnitMove components on the player anchors move the
	/// formation.
	/// </summary>
	private Transform[]                           m_pMyUnitPos                        = new Transform[6];
	private Transform[]                           m_pEnemyPos                         = new Transform[6];

	//==============================================================================================
	
	public Transform                              m_pTransform;
	/// <summary>
	/// Panel on this object; every fade in this class works by stepping its alpha.
	/// </summary>
	private UIPanel                               m_pPanel;
	/// <summary>
	/// The same unit prefab is instantiated for player robots, the ship and enemies; SetIndex then
	/// sets up which of these it becomes.
	/// </summary>
	private GameObject                            m_pRobotPrefeb;
	private UISprite                              m_pSpriteBackGround_My;
	private UISprite                              m_pSpriteBackGround_Enemy;
	/// <summary>
	/// Static wait flags: a sequence sets m_bWaitForBomb or m_bWaitForShot to true and polls until
	/// SubBombCount or SubBulletCount clears it.
	/// </summary>
	static public bool                            m_bWaitForBomb                      = false;
	
	//==============================================================================================
	
	_TInfoRobot                                   m_tShipStruct;
	/// <summary>
	/// The Ship anchor under Group_My. ClearRound hides it during the round change and shows it
	/// again when a following round starts.
	/// </summary>
	Transform                                     m_pShipPos;
	/// <summary>
	/// Guard that lets the body of ClearRound run once per round. It is set on entry and cleared
	/// only when a following round is started.
	/// </summary>
	public bool                                   m_bDestoryEnemy                     = false;
	/// <summary>
	/// Created on first use by InitBattleField, under the enemy group.
	/// </summary>
	private InGame_Effect_BF                      m_pInGame_Effect_BF;
	
	//==============================================================================================

	public int                                    m_iIsUsingHack                       = 0;
	
	//==============================================================================================
	public bool                                   m_bIsShowShipBuffAction              = false;
	bool                                          m_bIsShow_ZM_Effect                  = false;
	bool                                          m_bIsShow_Ship_Effect                = false;
	/// <summary>
	/// Chosen by SetShipEffect. When true, _ShowShipBuffAction plays the buff effects on the six
	/// slots and restores the formation itself.
	/// </summary>
	bool                                          m_bZM_Effect                         = false;
	UISprite                                      m_pSprite_LaserReady                 = null;

	//==============================================================================================
	public Vector3                                m_vMyScreen                          = new Vector3(650, 0, 0);
	/// <summary>
	/// MainVision local positions for the player side and the enemy side. ScreenUpdate moves
	/// MainVision to one of them according to m_bShowMyUnit, and the sequences compare the position
	/// with these vectors to know when the switch is done.
	/// </summary>
	public Vector3                                m_vEnemyScreen                       = new Vector3(-650, 0, 0);
	/// <summary>
	/// Elapsed and total time of each half of a ScreenUpdate fade; with a total of 0.2, the
	/// fade-out and the fade-in each take 0.2 scaled seconds.
	/// </summary>
	public float                                  m_fSceneChangeDt                     = 0.0f;
	public float                                  m_fSceneChangeEt                     = 0.2f;

	// Load=========================================================================================

	bool                                          bUpdate                             = true;

	//==============================================================================================

	private struct _SmokeStruct
	{
		/// <summary>
		/// bUsed is true while GetSmokeObject has the object handed out; PushSmokeObject sets it
		/// back to false.
		/// </summary>
		public GameObject        pObject;
		public InGame_Effect_Smoke  pScript;
		public bool              bUsed;
	}
	/// <summary>
	/// Smoke pool keyed by the GameObject itself. _SmokeStruct is a struct, so an entry is changed
	/// by copying it, editing the copy and writing the copy back.
	/// </summary>
	private Dictionary<GameObject, _SmokeStruct>  m_pEffectSmokeList                   = new Dictionary<GameObject, _SmokeStruct>();

	//==============================================================================================
	public static bool                            m_bWaitForShot                       = false;

	/// <summary>
	/// When false, SceneShot skips its whole sequence and runs only its closing calls, and
	/// SceneSkill_Shot does nothing but its tutorial check.
	/// </summary>
	public bool                                   m_bShowMovie                         = true;
	/// <summary>
	/// Static counters reset in Initialize. AddBulletCount raises m_iBulletCount and m_iBombCount
	/// and sets m_bBulletCountAdded, which SceneShot reads after the enemy skills to decide whether
	/// to wait for a volley.
	/// </summary>
	public static bool                            m_bBulletCountAdded;
	public static int                             m_iBulletCount;
	public static int                             m_iBombCount;
	/// <summary>
	/// Reference time for GetWaittingTime; setting it to 0 starts a new measurement.
	/// </summary>
	public float                                  m_fWaittingTime;
	/// <summary>
	/// While true, IsPlayFast returns false, so CheckSceneFastPlay keeps normal speed.
	/// </summary>
	public bool                                   m_bIsShipSkill;
	/// <summary>
	/// Loop condition of CheckSceneFastPlay; PlayFastPlay sets it and StopFastPlay clears it.
	/// </summary>
	bool                                          m_bPlayFast;
	/// <summary>
	/// Re-entry guards: OperatorShow and CaptinShow return early while their flag is set, and their
	/// coroutines clear the flag when the HUD panel closes.
	/// </summary>
	public bool                                   m_bIsOperatorShow;
	public bool                                   m_bIsCaptinShow;

	#region [외부 함수]

	public Transform GetEnemyUnitGroup()
	{
		return (m_pEnemyUnitGroup);
	}
	
	/// <summary>
	/// Input is allowed only when no start, shot, next-round or ship buff sequence is running.
	/// ShowUnitCheck polls this to stop reacting to a swipe.
	/// </summary>
	public bool IsCanInput()
	{
		if (m_bPlayShotScene)
		{
			return (false);
		}
		
		if (m_bPlayNextScene)
		{
			return (false);
		}
		
		if (m_bPlayStartScene)
		{
			return (false);
		}
		
		if (m_bIsShowShipBuffAction)
		{
			return (false);
		}

		return (true);
	}
	
	/// <summary>
	/// Tells CheckSceneFastPlay whether time may be sped up. A ship skill forces false. Otherwise,
	/// a running shot, next-round or start sequence, the bubble manager's fast area, a hidden
	/// captain or operator panel, or a bubble time-out each give true. The result is false only
	/// when none of these holds.
	/// </summary>
	public bool IsPlayFast()
	{
		if (m_bIsShipSkill)
		{
			return (false);
		}

		if (m_bPlayShotScene)
		{
			if (m_bIsShipSkill)
			{
				return (false);
			}

			return (true);
		}
		if (m_bPlayNextScene)
		{
			return (true);
		}
		
		if (m_bPlayStartScene)
		{
			return (true);
		}
		
		if (m_pBubbleManager.m_bIsFastPlayArea)
		{
			return (true);
		}

		if (m_pHUDManager.IsCaptinShow() == false)
		{
			return (true);
		}
		
		if (m_pHUDManager.IsOperatorShow() == false)
		{
			return (true);
		}
		
		if (m_pBubbleManager.IsTimeOver())
		{
			return (true);
		}
		
		return (false);
	}
	
	public int GetRound()
	{
		return (m_iGameRound);
	}
	
	public int GetTotalRound()
	{
		return (m_iGameTotalRound);
	}
	
	/// <summary>
	/// Loads the battlefield effect prefab by its Resources path, places it at the origin of the
	/// enemy group at unit scale, and keeps its InGame_Effect_BF component.
	/// </summary>
	void InitBattleField()
	{
		GameObject pPrefeb_Effect_BF = Resources.Load("Prefeb/Game/Prefab_Effect_BF") as GameObject;
		GameObject pObject_Effect_BF = Instantiate(pPrefeb_Effect_BF) as GameObject;
		
		pObject_Effect_BF.transform.parent               = m_pEnemyUnitGroup;
		pObject_Effect_BF.transform.localPosition        = Vector3.zero;
		pObject_Effect_BF.transform.localScale           = Vector3.one;
		
		m_pInGame_Effect_BF                              = pObject_Effect_BF.GetComponent<InGame_Effect_BF>();
	}
	
	/// <summary>
	/// Show and Hide both build the effect on first use, so either one may be called first.
	/// </summary>
	public void ShowBattleField()
	{
		if (m_pInGame_Effect_BF == null)
		{
			InitBattleField();
		}
		
		m_pInGame_Effect_BF.ShowBattleField();
	}
	
	public void HideBattleField()
	{
		if (m_pInGame_Effect_BF == null)
		{
			InitBattleField();
		}
		
		m_pInGame_Effect_BF.HideBattleField();
	}
	
	/// <summary>
	/// Returns null until Initialize has found the bullet manager.
	/// </summary>
	public Transform GetBulletParents()
	{
		if (m_pBulletManager != null)
			return (m_pBulletManager.transform);
		
		return (null);
	}
	
	/// <summary>
	/// Returns 0 for a slot that has no enemy unit.
	/// </summary>
	public int GetEnemyDefance(int iEnemyIndex)
	{
		if (m_pEnemyUnit.ContainsKey(iEnemyIndex))
		{
			return (m_pEnemyUnit[iEnemyIndex].GetDefance());
		}
		
		return (0);
	}

	/// <summary>
	/// SetShipEffect has to run before the coroutine, because it creates the six buff effects that
	/// the coroutine shows. The flag blocks input until the coroutine ends.
	/// </summary>
	public void ShowShipBuffAction(ESkill eSkill)
	{
		SetShipEffect(eSkill);

		m_bIsShowShipBuffAction                         = true;
		StartCoroutine(_ShowShipBuffAction(eSkill));
	}

	/// <summary>
	/// Plays the ship buff cut-scene: it fades to the player side, splits the formation to make
	/// room for the ship, shows the captain panel, optionally plays the buff effects, and then puts
	/// everything back. Each fade steps alpha by 0.1 every 0.02 seconds, which is about ten steps,
	/// or 0.2 seconds plus frame time.
	/// </summary>
	IEnumerator _ShowShipBuffAction(ESkill eSkill)
	{
		// The starting side and MainVision position are kept so that the view can be returned to
		// the enemy side at the end.
		bool bShowMyUnit                                = m_bShowMyUnit;
		Vector3 vBeforePos                              = m_pTransform.localPosition;

		float fAlpha                                    = 0.0f;
		while(fAlpha < 1.0f)
		{
			m_pPanel.alpha                              = 1.0f - fAlpha;
			fAlpha                                      += 0.1f;
			yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
		}

		// The position is set directly instead of waiting for ScreenUpdate, so the switch happens
		// while the panel is transparent.
		m_pTransform.localPosition                      = m_vMyScreen;
		m_bShowMyUnit                                   = true;

		Ingame_UnitMove[] pMove                         = new Ingame_UnitMove[7];
		pMove[6]                                        = m_pShipPos.GetComponent<Ingame_UnitMove>();

		// Indices 0 to 5 of pMove hold the slot movers and index 6 the ship. The loop pairs slot i
		// with slot 5 - i: for i = 2 that is slots 2 and 3, then 1 and 4, then 0 and 5. Slots 0 to
		// 2 therefore move up 400 and slots 3 to 5 move down 400.
		for(int i = 2; i >= 0; --i)
		{
			pMove[i]                                    = m_pMyUnitPos[i].GetComponent<Ingame_UnitMove>();
			pMove[i].MoveInstance(new Vector3(0.0f, 400.0f, 0.0f));

			pMove[(5 - i)]                              = m_pMyUnitPos[(5 - i)].GetComponent<Ingame_UnitMove>();
			pMove[(5 - i)].MoveInstance(new Vector3(0.0f, -400.0f, 0.0f));
		}

		// The ship moves 150 along x into the gap.
		pMove[6].MoveInstance(new Vector3(150.0f, 0.0f, 0.0f));

		// The fade-in starts from whatever alpha the fade-out left. The loop's last write is below
		// 1, so alpha is set to exactly 1 afterwards.
		fAlpha                                          = m_pPanel.alpha;
		while(fAlpha < 1.0f)
		{
			m_pPanel.alpha                              = fAlpha;
			fAlpha                                      += 0.1f;
			yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
		}

		m_pPanel.alpha                                   = 1.0f;

		// Waits until the HUD reports the captain panel closed, checking every 0.05 seconds.
		m_pHUDManager.CaptinShow(ASkill_BattleShip.m_iSelectSkill);
		while(m_pHUDManager.IsCaptinShow())
		{
			yield return (StartCoroutine(RUtil._WaitForSecound(0.05f)));
		}

		// With buff effects, the formation is restored behind a fade before the six effects play.
		if(m_bZM_Effect)
		{
			fAlpha                                      = 0.0f;
			while(fAlpha < 1.0f)
			{
				m_pPanel.alpha                          = 1.0f - fAlpha;
				fAlpha                                  += 0.1f;
				yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
			}

			for(int i = 0; i < 7; ++i)
			{
				pMove[i].RestorePos();
			}

			fAlpha                                      = m_pPanel.alpha;
			while(fAlpha < 1.0f)
			{
				m_pPanel.alpha                          = fAlpha;
				fAlpha                                  += 0.1f;
				yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
			}

			m_pPanel.alpha                              = 1.0f;

			for(int i = 0; i < 6; ++i)
			{
				m_pIngame_Effect_Buff_Base[i].Show();
			}

			// Polls every 0.02 seconds and stops as soon as any one of the six effects reports
			// m_bIsShow as false; all six are then destroyed.
			while(true)
			{
				bool bBreak                             = false;
				for(int i = 0; i < 6; ++i)
				{
					if(m_pIngame_Effect_Buff_Base[i].m_bIsShow == false)
					{
						bBreak                          = true;
						break;
					}
				}

				if(bBreak)
				{
					break;
				}

				yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
			}

			for(int i = 0; i < 6; ++i)
			{
				m_pIngame_Effect_Buff_Base[i].Destroy();
			}
		}

		// If the sequence began on the enemy side, this fades out, restores MainVision, the side
		// flag and the formation, and fades back in. When m_bZM_Effect was also true, the
		// formation was already restored once above.
		if(bShowMyUnit == false)
		{
			fAlpha                                      = 0.0f;
			while(fAlpha < 1.0f)
			{
				m_pPanel.alpha                          = 1.0f - fAlpha;
				fAlpha                                  += 0.1f;
				yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
			}

			m_pTransform.localPosition                  = vBeforePos;
			m_bShowMyUnit                               = bShowMyUnit;

			for(int i = 0; i < 7; ++i)
			{
				pMove[i].RestorePos();
			}

			fAlpha                                      = m_pPanel.alpha;
			while(fAlpha < 1.0f)
			{
				m_pPanel.alpha                          = fAlpha;
				fAlpha                                  += 0.1f;
				yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
			}

			m_pPanel.alpha                              = 1.0f;
		}
		else if(m_bZM_Effect == false)
		{
			// Reached when the sequence began on the player side without buff effects: the
			// formation is restored behind a fade, and the view stays on the player side.
			fAlpha                                      = 0.0f;
			while(fAlpha < 1.0f)
			{
				m_pPanel.alpha                          = 1.0f - fAlpha;
				fAlpha                                  += 0.1f;
				yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
			}

			for(int i = 0; i < 7; ++i)
			{
				pMove[i].RestorePos();
			}

			fAlpha                                      = m_pPanel.alpha;
			while(fAlpha < 1.0f)
			{
				m_pPanel.alpha                          = fAlpha;
				fAlpha                                  += 0.1f;
				yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
			}

			m_pPanel.alpha                              = 1.0f;
		}

		// Input is released only after every fade and restore above has finished.
		m_bIsShowShipBuffAction                         = false;
	}

	/// <summary>
	/// Creates one buff effect under each of the six player slot anchors and records whether the
	/// effects should play. It instantiates m_pPrefeb_Effect_Buff, which only GetPrefeb_Effect_Buff
	/// fills, so that getter or _Preload must have run first. The branches differ only in the
	/// component they add: Defence for DMG_DEC, INC_DEF and DMG_CNCL; Heal for HEAL, SKILL_MINUS
	/// and HEAL2; PowerUp for the three enhance skills; and the base component otherwise.
	/// </summary>
	void SetShipEffect(ESkill eSkill)
	{
		m_bIsShow_ZM_Effect                             = false;
		m_bIsShow_Ship_Effect                           = false;

		switch(eSkill)
		{
			case ESkill.DMG_DEC:
			{
				m_bZM_Effect                            = true;

				for (int i = 0; i < 6; ++i)
				{
					GameObject _pObject_Effect_Buff     = Instantiate(m_pPrefeb_Effect_Buff) as GameObject;
					
					_pObject_Effect_Buff.transform.parent                          = m_pMyUnitPos[i];
					_pObject_Effect_Buff.transform.localScale                      = Vector3.one;
					_pObject_Effect_Buff.transform.localPosition                   = Vector3.zero;
					
					m_pIngame_Effect_Buff_Base[i]       = _pObject_Effect_Buff.AddComponent<Ingame_Effect_Buff_Defence>();
				}
			}
			break;

			case ESkill.INC_DEF:
			{
				m_bZM_Effect                            = true;

				for (int i = 0; i < 6; ++i)
				{
					GameObject _pObject_Effect_Buff     = Instantiate(m_pPrefeb_Effect_Buff) as GameObject;
					
					_pObject_Effect_Buff.transform.parent                          = m_pMyUnitPos[i];
					_pObject_Effect_Buff.transform.localScale                      = Vector3.one;
					_pObject_Effect_Buff.transform.localPosition                   = Vector3.zero;
					
					m_pIngame_Effect_Buff_Base[i]       = _pObject_Effect_Buff.AddComponent<Ingame_Effect_Buff_Defence>();
				}
			}
			break;

			case ESkill.HEAL:
			case ESkill.SKILL_MINUS:
			{
				m_bZM_Effect                            = true;

				for (int i = 0; i < 6; ++i)
				{
					GameObject _pObject_Effect_Buff     = Instantiate(m_pPrefeb_Effect_Buff) as GameObject;
					
					_pObject_Effect_Buff.transform.parent                          = m_pMyUnitPos[i];
					_pObject_Effect_Buff.transform.localScale                      = Vector3.one;
					_pObject_Effect_Buff.transform.localPosition                   = Vector3.zero;
					
					m_pIngame_Effect_Buff_Base[i]       = _pObject_Effect_Buff.AddComponent<Ingame_Effect_Buff_Heal>();
				}
			}
			break;

			case ESkill.HEAL2:
			{
				m_bZM_Effect                            = true;

				for (int i = 0; i < 6; ++i)
				{
					GameObject _pObject_Effect_Buff     = Instantiate(m_pPrefeb_Effect_Buff) as GameObject;
					
					_pObject_Effect_Buff.transform.parent                          = m_pMyUnitPos[i];
					_pObject_Effect_Buff.transform.localScale                      = Vector3.one;
					_pObject_Effect_Buff.transform.localPosition                   = Vector3.zero;
					
					m_pIngame_Effect_Buff_Base[i]       = _pObject_Effect_Buff.AddComponent<Ingame_Effect_Buff_Heal>();
				}
			}
			break;

			case ESkill.DMG_CNCL:
			{
				m_bZM_Effect                            = true;

				for (int i = 0; i < 6; ++i)
				{
					GameObject _pObject_Effect_Buff     = Instantiate(m_pPrefeb_Effect_Buff) as GameObject;
					
					_pObject_Effect_Buff.transform.parent                          = m_pMyUnitPos[i];
					_pObject_Effect_Buff.transform.localScale                      = Vector3.one;
					_pObject_Effect_Buff.transform.localPosition                   = Vector3.zero;
					
					m_pIngame_Effect_Buff_Base[i]       = _pObject_Effect_Buff.AddComponent<Ingame_Effect_Buff_Defence>();
				}
			}
			break;

			case ESkill.SHIP_TYPE_ENH:
			case ESkill.NUM_TYPE_ATK_PER:
			case ESkill.NUM_COMBO_ATK_PER:
			{
				m_bZM_Effect                            = true;

				for (int i = 0; i < 6; ++i)
				{
					GameObject _pObject_Effect_Buff     = Instantiate(m_pPrefeb_Effect_Buff) as GameObject;
					
					_pObject_Effect_Buff.transform.parent                          = m_pMyUnitPos[i];
					_pObject_Effect_Buff.transform.localScale                      = Vector3.one;
					_pObject_Effect_Buff.transform.localPosition                   = Vector3.zero;
					
					m_pIngame_Effect_Buff_Base[i]       = _pObject_Effect_Buff.AddComponent<Ingame_Effect_Buff_PowerUp>();
				}
			}
			break;

			default:
			{
				// For any other skill, the effects play only when the unit using the skill is not
				// the ship.
				m_bZM_Effect                                 = m_pIngameManager.m_pNowSkillUseUnit.GetIsShip() == false;

				for (int i = 0; i < 6; ++i)
				{
					GameObject _pObject_Effect_Buff     = Instantiate(m_pPrefeb_Effect_Buff) as GameObject;
					
					_pObject_Effect_Buff.transform.parent                          = m_pMyUnitPos[i];
					_pObject_Effect_Buff.transform.localScale                      = Vector3.one;
					_pObject_Effect_Buff.transform.localPosition                   = Vector3.zero;
					
					m_pIngame_Effect_Buff_Base[i]       = _pObject_Effect_Buff.AddComponent<Ingame_Effect_Buff_Base>();
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Plays the round intro: the player group flies in on the player side, then the enemy group
	/// flies in on the enemy side, then the operator panel appears if it is usable. Nothing waits
	/// on this coroutine; instead, m_bPlayStartScene blocks input and pauses ScreenUpdate until it
	/// ends.
	/// </summary>
	IEnumerator StartRound()
	{
		// A resumed battle skips this save; otherwise the state is saved with the false flag
		// before the intro.
		if(m_bPlayStartBattle == false)
		{
			m_pIngameManager.Ingame_Save(false);
		}

		m_bPlayStartScene                               = true;
		// The player group starts at x -1600 and moves 20 per 0.02-second tick while x is below
		// -850. That takes 38 ticks and ends at x -840; the z of -2 is kept throughout.
		Vector3 vPosMove                                = new Vector3(-1600.0f, 0.0f, -2.0f);
		float fSpeed                                    = 20.0f;
		
		if (m_pHUDManager != null)
		{
			m_pHUDManager.ShowRound(m_iGameRound + 1, m_iGameTotalRound);
		}

		if (m_pBubbleManager != null)
			m_pBubbleManager.MakeShadow();

		// MainVision is placed on the player side directly while the panel fades in.
		float                                           fAlpha = m_pPanel.alpha;
		m_pTransform.localPosition                      = m_vMyScreen;
		
		m_pMyUnitGroup.localPosition                    = vPosMove;
		
		while (fAlpha < 1.0f)
		{
			m_pPanel.alpha                              = fAlpha;
			fAlpha                                      += 0.1f;
			yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
		}
		m_pPanel.alpha                                  = 1.0f;
		
		// Boosters run only during the fly-in and are turned off afterwards; missing slots are
		// skipped.
		for (int i = 0; i < 6; ++i)
		{
			if (m_pMyUnit.ContainsKey(i))
				m_pMyUnit[i].PlayBooster(true);
		}
		
		while (vPosMove.x < -850)
		{
			vPosMove.x                                  = vPosMove.x + fSpeed;
			m_pMyUnitGroup.localPosition                = vPosMove;
			yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
		}
		
		for (int i = 0; i < 6; ++i)
		{
			if (m_pMyUnit.ContainsKey(i))
				m_pMyUnit[i].PlayBooster(false);
		}
		
		// Fades out before jumping to the enemy side.
		fAlpha                                          = 0.0f;
		while (fAlpha < 1.0f)
		{
			m_pPanel.alpha                              = 1.0f - fAlpha;
			fAlpha                                      += 0.1f;
			yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
		}
		
		for (int i = 0; i < 6; ++i)
		{
			if (m_pEnemyUnit.ContainsKey(i))
				m_pEnemyUnit[i].PlayBooster(true);
		}
		
		// The enemy group starts at x 1200 and moves 20 per tick while x is above 750, which takes
		// 23 ticks and ends at x 740.
		vPosMove                                        = new Vector3(1200.0f, 0.0f, -2.0f);
		fAlpha                                          = m_pPanel.alpha;
		m_pTransform.localPosition                      = m_vEnemyScreen;
		m_pEnemyUnitGroup.localPosition                 = vPosMove;
		while (fAlpha < 1.0f)
		{
			m_pPanel.alpha                              = fAlpha;
			fAlpha                                      += 0.1f;
			yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
		}
		m_pPanel.alpha                                  = 1.0f;
		
		while (vPosMove.x > 750)
		{
			vPosMove.x                                  = vPosMove.x - fSpeed;
			m_pEnemyUnitGroup.localPosition             = vPosMove;
			yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
		}
		
		for (int i = 0; i < 6; ++i)
		{
			if (m_pEnemyUnit.ContainsKey(i))
				m_pEnemyUnit[i].PlayBooster(false);
		}
		
		// The HUD calls here are guarded only by the bubble manager check. The sequence waits in
		// 0.01-second steps until _OperatorShow clears m_bIsOperatorShow.
		if (m_pBubbleManager != null)
		{
			if (m_pHUDManager.GetIsOperatorSkillUsable()) {
				OperatorShow();
				
				while (m_bIsOperatorShow)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));
				}
			}

			// On a resumed battle the bubble shadow is left on for the shot sequence that
			// CheckShot starts below.
			if(m_bPlayStartBattle == false)
			{
				m_pBubbleManager.HideShadow();
			}
		}

		// A resumed battle fires the saved volley at once and clears the flag, so later rounds
		// start normally. A fresh game plays the start animation only on round 0.
		if (m_bPlayStartBattle)
		{
			CheckShot();
			m_bPlayStartBattle                          = false;
		}
		else 
		{
			if(m_iGameRound == 0)
			{
				m_pPopupManager.GameStartAnimation();
			}
		}

		m_bPlayStartScene                               = false;
		// Tutorial flag, set once the intro has finished.
		if(InfoMyChar.m_bIsTutorialDungeon)
		{
			InfoMyChar.m_bIsRobotInPosition             = true; 	
		}
	}
	
	//==============================================================================================
	
	public IEnumerator ClearRound()
	{
		// Ends a round after all enemies are dead: it destroys the enemy objects, advances the
		// round, flies the player group forward, and then either finishes the game or sets up and
		// starts the next round.
		if (m_bDestoryEnemy == false)
		{
			m_bDestoryEnemy = true;
			
			yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
			
			// The enemy objects are destroyed here, but their dictionary entries stay until the
			// Clear below.
			for (int i = 0; i < 6; ++i)
			{
				if (m_pEnemyUnit.ContainsKey(i))
					Destroy(m_pEnemyUnit[i].gameObject);
			}
			
			m_iGameRound++;
			
			// On the last round the clear animation starts right away, while the fly-out below
			// still plays.
			if (m_iGameRound >= m_iGameTotalRound)
			{
				m_pPopupManager.GameClearAnimation();
			}
			
			for (int i = 0; i < 6; ++i)
			{
				if (m_pMyUnit.ContainsKey(i))
					m_pMyUnit[i].PlayBooster(true);
			}
			
			m_pSpriteBackGround_My.gameObject.SetActive(true);
			
			m_pShipPos.gameObject.SetActive(false);			
			
			float                                       fAlpha = 0.0f;
			
			// Fades out only when not already on the player side. Otherwise fAlpha stays 0, and
			// the fade-in below runs from fully transparent.
			if (m_pTransform.localPosition != m_vMyScreen)
			{
				while (fAlpha < 1.0f)
				{
					m_pPanel.alpha                      = 1.0f - fAlpha;
					fAlpha                              += 0.1f;
					yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
				}
			}
			
			Vector3 vPosMove                            = m_pMyUnitGroup.localPosition;
			
			m_pTransform.localPosition                  = m_vMyScreen;
			
			while (fAlpha < 1.0f)
			{
				m_pPanel.alpha                          = fAlpha;
				fAlpha                                  += 0.1f;
				yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
			}
			m_pPanel.alpha                              = 1.0f;
			
			yield return (StartCoroutine(RUtil._WaitForSecound(0.2f)));
			GameManager.Instance.m_pSoundManager.Play("Effect_Booster");
			// Moves the player group 25 per 0.01-second tick until x reaches 0, then snaps it to
			// 0. From the -840 that StartRound leaves, this takes 34 ticks and ends at 10 before
			// the snap.
			while (vPosMove.x < 0)
			{
				vPosMove.x                              = vPosMove.x + 25;
				m_pMyUnitGroup.localPosition            = vPosMove;
				yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));
			}
			
			vPosMove.x                                  = 0;
			m_pMyUnitGroup.localPosition                = vPosMove;
			
			yield return (StartCoroutine(RUtil._WaitForSecound(1.0f)));
			
			// With the enemy dictionary empty, the slot lookups elsewhere skip every enemy until
			// CreateEnemyUnit fills it again.
			m_pEnemyUnit.Clear();
			
			if (m_iGameRound >= m_iGameTotalRound)
			{
				m_pShipPos.gameObject.SetActive(false);
				yield return (StartCoroutine(RUtil._WaitForSecound(0.3f)));
			}
			else 
			{
				// A further round follows: fade out, stop the boosters and kept skills, spawn the
				// next round's enemies and start its intro.
				fAlpha                                  = 0.0f;
				while (fAlpha < 1.0f)
				{
					m_pPanel.alpha                      = 1.0f - fAlpha;
					fAlpha                              += 0.1f;
					yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
				}

				for (int i = 0; i < 6; ++i)
				{
					if (m_pMyUnit.ContainsKey(i))
						m_pMyUnit[i].PlayBooster(false);
				}

				m_pHUDManager.m_pParty.StopKeepSkillUp();

				CreateEnemyUnit(m_iGameRound);

				// StartCoroutine runs StartRound up to its first yield at once. m_bPlayStartScene
				// is therefore already true when m_bPlayNextScene is cleared below, and input
				// stays blocked.
				StartCoroutine(StartRound());

				m_pShipPos.gameObject.SetActive(true);
				
				// Clearing m_bPlayNextScene releases the shot sequence that started ClearRound and
				// is waiting on it.
				m_bDestoryEnemy                         = false;
				m_bPlayNextScene                        = false;
			}
			
		}
		
		yield break;
	}
	
	/// <summary>
	/// 씬을 초기화하고 계산합니다.
	/// </summary>
	public void SceneInitialize()
	{
		// The order matters: Initialize resolves every transform, manager and party record that
		// the creators use, and CreateEnemyUnit needs the monster table and the round that
		// Initialize loads.
		Initialize();
		CreateMyUnit();
		CreateEnemyUnit(m_iGameRound);
		
		CreateBackground();

		// BattleStart is read only on a load. A missing or unparsable value counts as 0, so
		// m_bPlayStartBattle stays false.
		if(InfoMyChar.Info_IsGameLoad)
		{
			string strResult;
			GameManager.Instance.m_pSaveManager.GetData("BattleStart", out strResult);

			int iResult                                 = 0;
			m_bPlayStartBattle                          = false;
			if(int.TryParse(strResult, out iResult))
			{
				if(iResult != 0)
				{
					m_bPlayStartBattle                  = true;
				}
			}
		}
		else 
		{
			m_bPlayStartBattle                          = false;
		}
		
		// Fast-play monitoring starts here, before SceneGameStart.
		PlayFastPlay();
	}

	/// <summary>
	/// Each call starts another CheckSceneFastPlay loop. All running loops end once StopFastPlay
	/// clears the flag, each at its next 0.1-second check, and then reset the time scale to 1.
	/// </summary>
	public void PlayFastPlay()
	{
		m_bPlayFast = true;
		StartCoroutine(CheckSceneFastPlay());
	}

	public void StopFastPlay()
	{
		m_bPlayFast                                     = false;
	}
	
	/// <summary>
	/// 씬을 보여줍니다.
	/// </summary>
	public void SceneGameStart()
	{
		// ScreenUpdate runs its loop only on the first call, guarded by bUpdate, so repeated calls
		// only add another StartRound.
		StartCoroutine(StartRound());
		StartCoroutine(ScreenUpdate());
	}
	
	//==============================================================================================
	
	public Transform GetEnemyCenter()
	{
		return (m_pEnemyCenter);
	}

	#endregion

	//==============================================================================================

	#region [초기화]

	private void Initialize()
	{
		// Resets the static shot counters, then finds the managers, the MainVision children, the
		// party robot records and the ship record. It then loads the round, the monster table and
		// the hack flag, either from the save or from defaults.
		m_bBulletCountAdded                             = false;
		m_iBulletCount                                  = 0;
		m_iBombCount                                    = 0;

		RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
		m_pBubbleManager                                = m_pIngameManager.m_pBubbleManager;
		m_pHUDManager                                   = m_pIngameManager.m_pHUDManager;
		m_pPopupManager                                 = m_pIngameManager.m_pPopupManager;

		// Every child lookup below goes through MainVision, so that object and its named children
		// must exist under this object.
		m_pTransform                                    = transform.Find("MainVision");
		m_pBulletManager                                = m_pTransform.Find("_BulletManager").GetComponent<Ingame_BulletAnimaitionManager>();
		m_pBulletManager.SetIngameManager(m_pIngameManager);
		m_pEnemyCenter                                  = m_pTransform.Find("EnemyCenter");
		m_pRobotPrefeb                                  = Resources.Load("Prefeb/Game/Prefeb_Unit") as GameObject;
		m_pPanel                                        = GetComponent<UIPanel>();
		m_pSpriteBackGround_My                          = m_pTransform.Find("BackGround_My").GetComponent<UISprite>();
		m_pSpriteBackGround_Enemy                       = m_pTransform.Find("BackGround_Enemy").GetComponent<UISprite>();
		m_pPool                                         = transform.Find("Pool");
		m_pLaserReady                                   = m_pTransform.Find("LaserEffect").GetComponent<InGame_Effect_LaserReady>();
		m_pSprite_LaserReady                            = m_pLaserReady.transform.Find("Sprite").GetComponent<UISprite>();
		m_pSprite_LaserReady.atlas                      = m_pIngameManager.GetPreLoadAtlas("effect_laser_Ready");

		// Copies the robot record of each of the six HUD party slots; CreateMyUnit treats a record
		// with m_iIndex 0 as an empty slot.
		for (int i = 0; i < 6; ++i)
		{
			m_tRobotStruct[i]                           = m_pHUDManager.m_pParty.GetParty(i).m_tRobot;
		}

		int iShipIndex                                  = InfoMyChar.Info_Ship;
		m_tShipStruct                                   = Info.GetRobotManager().GetRobot(iShipIndex);

		m_pMyUnitGroup                                  = m_pTransform.Find("Group_My");
		m_pEnemyUnitGroup                               = m_pTransform.Find("Group_Enemy");

		for (int i = 0; i < 6; ++i)
		{
			m_pMyUnitPos[i]                             = m_pMyUnitGroup.Find(i.ToString());
			m_pEnemyPos[i]                              = m_pEnemyUnitGroup.Find(i.ToString());
		}

		m_pShipPos                                      = m_pMyUnitGroup.Find("Ship");

		// On a load the round comes from the GameRound key; otherwise play starts at round 0.
		if (InfoMyChar.Info_IsGameLoad)
		{
			GameManager.Instance.m_pSaveManager.GetDataInt("GameRound", out m_iGameRound);
		}
		else
		{
			m_iGameRound                                = 0;
		}

		// The total becomes one more than the index of the highest non-empty list: lists 0 to 2
		// filled and 3 to 9 empty give 3. Each list is copied into its row, so a list may hold at
		// most six ids, one per slot column; entries past its count keep their earlier values.
		for (int i = 0; i < 10; ++i)
		{
			if (GameManager.m_listDungeonMonster[i].Count > 0)
			{
				m_iGameTotalRound                       = i + 1;
			}

			for (int j = 0; j < GameManager.m_listDungeonMonster[i].Count; ++j)
			{
				m_iMonsterGroup[i, j]                   = GameManager.m_listDungeonMonster[i][j];
			}
		}

		// On a load the saved hack flag, where 1 means true, is also pushed to the GameManager.
		if (InfoMyChar.Info_IsGameLoad)
		{
			GameManager.Instance.m_pSaveManager.GetDataInt("Use_Hack", out m_iIsUsingHack);
			GameManager.Instance.SetUseHack(m_iIsUsingHack == 1);
		}
	}

	/// <summary>
	/// Creates a unit under each player anchor whose robot record is not empty, keyed by slot. It
	/// then creates the ship under the Ship anchor with key 9, slot argument 999, and bullet power
	/// taken from the ship's attack value.
	/// </summary>
	private void CreateMyUnit()
	{
		GameObject                                      pObject;
		InGame_Unit                                     pUnit;

		for (int i = 0; i < 6; ++i)
		{
			if (m_tRobotStruct[i].m_iIndex != 0)
			{
				pObject                                 = Instantiate(m_pRobotPrefeb) as GameObject;
				pObject.transform.parent                = m_pMyUnitPos[i];
				pObject.transform.localScale            = Vector3.one;
				pObject.transform.localPosition         = Vector3.zero;

				pUnit                                   = pObject.GetComponent<InGame_Unit>();
				m_pMyUnit.Add(i, pUnit);
				m_pMyUnit[i].SetIndex(m_tRobotStruct[i].m_iIndex, i, false);
			}
		}

		pObject                                         = Instantiate(m_pRobotPrefeb) as GameObject;
		pObject.transform.parent                        = m_pShipPos;
		pObject.transform.localScale                    = Vector3.one;
		pObject.transform.localPosition                 = Vector3.zero;

		pUnit                                           = pObject.GetComponent<InGame_Unit>();
		m_pMyUnit.Add(9, pUnit);
		m_pMyUnit[9].SetIndex(m_tShipStruct.m_iIndex, 999, false);
		m_pMyUnit[9].SetBulletPower(m_tShipStruct.m_iAtk, true);
	}

	/// <summary>
	/// Spawns the enemy units for iRound and, on a load, restores their saved state. Each saved
	/// value is a semicolon-separated list indexed by slot, in the format SaveScreenInfo writes. An
	/// entry that does not parse becomes 0, and entries for slots without a unit are ignored.
	/// </summary>
	private void CreateEnemyUnit(int iRound)
	{
		if (InfoMyChar.Info_IsGameLoad)
		{
			string strMonsterLife;
			GameManager.Instance.m_pSaveManager.GetData("MonsterLife", out strMonsterLife);

			// Saved lives are applied first, so the slot loop can tell which slots had died before
			// the save. The list is expected to hold at most six entries, one per slot.
			string[] strLifes                           = strMonsterLife.Split(';');
			int iLife                                   = 0;
			for (int i = 0; i < strLifes.Length; ++i)
			{
				int.TryParse(strLifes[i], out iLife);
				SetMonsterLife(i, iLife);
			}
		}

		for (int i = 0; i < 6; ++i)
		{
			// A loaded slot with no life left gets no unit and counts as dead.
			if (InfoMyChar.Info_IsGameLoad && GetMonsterLife(i) <= 0)
			{
				SetMonsterLife(i, 0);
				m_bMonsterDeath[i]                      = true;
			}
			else
			{
				if (m_iMonsterGroup[iRound, i] != 0)
				{
					GameObject pObject                  = Instantiate(m_pRobotPrefeb) as GameObject;
					pObject.transform.parent            = m_pEnemyPos[i];
					pObject.transform.localScale        = Vector3.one;
					pObject.transform.localPosition     = Vector3.zero;

					InGame_Unit pUnit                   = pObject.GetComponent<InGame_Unit>();
					m_pEnemyUnit.Add(i, pUnit);
					m_pEnemyUnit[i].SetIndex(m_iMonsterGroup[iRound, i], i, true);

					// A fresh game starts each enemy at its table HP, while a loaded game keeps
					// the saved life. The maximum always comes from the table, and DamageUpdate
					// uses it to cap healing.
					_TInfo_Dungeon_Monster tMonster     = Info.GetInGameManager().GetDungeon_MonsterInfo(m_iMonsterGroup[iRound, i]);

					if (InfoMyChar.Info_IsGameLoad == false)
					{
						SetMonsterLife(i, tMonster.m_iHP);
					}

					m_pEnemyUnit[i].SetMaxLife(tMonster.m_iHP);

					// Only the slot listed in GameManager.m_iDrop for this round carries the
					// round's drop data.
					if (i == GameManager.m_iDrop[iRound])
					{
						m_pEnemyUnit[i].SetDropMonster(GameManager.m_bDropBox[iRound], GameManager.m_iDropIndex[iRound], GameManager.m_iDropPlus[iRound]);
					}

					m_bMonsterDeath[i]                  = false;
				}
				else
				{
					SetMonsterLife(i, 0);
					m_bMonsterDeath[i]                  = true;
				}

				// Tutorial stage 2 forces the first enemy of round 0 to a delay of 2.
				if (InfoMyChar.m_bIsTutorialDungeon && InfoMyChar.m_iTutorialStage == 2 && m_iGameRound == 0 && i == 0)
				{
					m_pEnemyUnit[i].m_iDelay            = 2;
					m_pEnemyUnit[i].RefreshDelay();
				}
			}
		}

		// The blocks below restore, in turn, the turn delay, damage buff, buff-proof turn count,
		// buff-proof flag (1 means true) and first-skill flag of each spawned slot.
		if (InfoMyChar.Info_IsGameLoad)
		{
			int iTurn                                   = 0;
			string strMonsterTurn;
			GameManager.Instance.m_pSaveManager.GetData("MonsterTurn", out strMonsterTurn);

			string[] strTurns                           = strMonsterTurn.Split(';');
			for (int i = 0; i < strTurns.Length; ++i)
			{
				if (int.TryParse(strTurns[i], out iTurn) == false)
				{
					iTurn                               = 0;
				}

				if (m_pEnemyUnit.ContainsKey(i))
				{
					m_pEnemyUnit[i].m_iDelay            = iTurn;
					m_pEnemyUnit[i].RefreshDelay();
				}
			}
		}

		if (InfoMyChar.Info_IsGameLoad)
		{
			int iDamageBuff                             = 0;
			string strDamageBuff;
			GameManager.Instance.m_pSaveManager.GetData("M_DamageBuff", out strDamageBuff);

			string[] strDamageBuffs                     = strDamageBuff.Split(';');
			for (int i = 0; i < strDamageBuffs.Length; ++i)
			{
				if (int.TryParse(strDamageBuffs[i], out iDamageBuff) == false)
				{
					iDamageBuff                         = 0;
				}

				if (m_pEnemyUnit.ContainsKey(i))
				{
					m_pEnemyUnit[i].m_iDamageBuff       = iDamageBuff;
					m_pEnemyUnit[i].RefreshBuff();
				}
			}
		}

		if (InfoMyChar.Info_IsGameLoad)
		{
			int iBuffProofTurn                          = 0;
			string strBuffProofTurn;
			GameManager.Instance.m_pSaveManager.GetData("M_BuffProofTurn", out strBuffProofTurn);

			string[] strBuffProofTurns                  = strBuffProofTurn.Split(';');
			for (int i = 0; i < strBuffProofTurns.Length; ++i)
			{
				if (int.TryParse(strBuffProofTurns[i], out iBuffProofTurn) == false)
				{
					iBuffProofTurn                      = 0;
				}

				if (m_pEnemyUnit.ContainsKey(i))
				{
					m_pEnemyUnit[i].m_iBuffProofTurn    = iBuffProofTurn;
				}
			}
		}

		if (InfoMyChar.Info_IsGameLoad)
		{
			int iBuffProof                              = 0;
			string strBuffProof;
			GameManager.Instance.m_pSaveManager.GetData("M_BuffProof", out strBuffProof);

			string[] strBuffProofs                      = strBuffProof.Split(';');
			for (int i = 0; i < strBuffProofs.Length; ++i)
			{
				if (int.TryParse(strBuffProofs[i], out iBuffProof) == false)
				{
					iBuffProof                          = 0;
				}

				if (m_pEnemyUnit.ContainsKey(i))
				{
					m_pEnemyUnit[i].m_bBuffProof        = iBuffProof == 1;
					m_pEnemyUnit[i].RefreshBuff();
				}
			}
		}

		if (InfoMyChar.Info_IsGameLoad)
		{
			int iFirstSkillUse                          = 0;
			string strFirstSkillUse;
			GameManager.Instance.m_pSaveManager.GetData("M_FirstSkillUse", out strFirstSkillUse);

			string[] strFirstSkillUses                  = strFirstSkillUse.Split(';');
			for (int i = 0; i < strFirstSkillUses.Length; ++i)
			{
				if (int.TryParse(strFirstSkillUses[i], out iFirstSkillUse) == false)
				{
					iFirstSkillUse                      = 0;
				}

				if (m_pEnemyUnit.ContainsKey(i))
				{
					m_pEnemyUnit[i].m_bIsFirstSkillUse  = iFirstSkillUse == 1;
				}
			}
		}

		GameManager.Instance.m_pRobotBookManager.SaveRobotMeetStack();
		// UpdateLife pushes the decoded lives to the new units.
		UpdateLife();
	}

	/// <summary>
	/// Both backgrounds use the same atlas and sprite, taken from the colony data of the selected
	/// dungeon; ScreenUpdate decides which one is visible.
	/// </summary>
	private void CreateBackground()
	{
		_TColony tColony                                = Info_GameManager.Instance.m_pColony_Manager.GetColonyData_Data(InfoMyChar.GetSelectDungeonIndex());

		m_pSpriteBackGround_My.atlas                    = m_pIngameManager.GetPreLoadAtlas(tColony.m_strBackgroundAtlas);
		m_pSpriteBackGround_Enemy.atlas                 = m_pIngameManager.GetPreLoadAtlas(tColony.m_strBackgroundAtlas);
		m_pSpriteBackGround_My.spriteName               = tColony.m_strBackgroundSprite;
		m_pSpriteBackGround_Enemy.spriteName            = tColony.m_strBackgroundSprite;
	}

	/// <summary>
	/// Subtracts damage from a living slot's decoded life, where negative damage heals up to the
	/// unit's maximum. With life 80, maximum 100 and damage -30 the sum is 110, which is stored as
	/// 100. Death is not marked here; UpdateLife does that.
	/// </summary>
	public void DamageUpdate(int iDamage, int iIndex)
	{
		if (m_bMonsterDeath[iIndex] == false)
		{
			int iLife                                   = GetMonsterLife(iIndex) - iDamage;
			SetMonsterLife(iIndex, iLife);

			if (iDamage < 0 && m_pEnemyUnit.ContainsKey(iIndex) && m_pEnemyUnit[iIndex].m_iMaxLife < GetMonsterLife(iIndex))
			{
				SetMonsterLife(iIndex, m_pEnemyUnit[iIndex].m_iMaxLife);
			}
		}
	}

	/// <summary>
	/// Pushes every spawned slot's life to its unit. The first time a life is zero or below, it
	/// marks the slot dead and calls SetDestroy, so each unit is destroyed only once.
	/// </summary>
	public void UpdateLife()
	{
		for (int i = 0; i < 6; ++i)
		{
			if (m_pEnemyUnit.ContainsKey(i))
			{
				m_pEnemyUnit[i].SetLife(GetMonsterLife(i));

				if (GetMonsterLife(i) <= 0 && m_bMonsterDeath[i] == false)
				{
					m_bMonsterDeath[i]                  = true;
					m_pEnemyUnit[i].SetDestroy();
				}
			}
		}
	}

	/// <summary>
	/// Runs once per frame for the rest of the scene. While no start or next-round sequence runs,
	/// it shows the background of the side m_bShowMyUnit selects and, if MainVision is elsewhere,
	/// fades out, moves it and fades back in. Time.deltaTime is scaled, so at the 1.5 fast-play
	/// scale each 0.2 half takes about 0.13 real seconds.
	/// </summary>
	private IEnumerator ScreenUpdate()
	{
		// bUpdate makes any later call return at once, so only one loop ever runs.
		if (bUpdate)
		{
			bUpdate                                     = false;

			while (true)
			{
				if (m_bPlayStartScene || m_bPlayNextScene)
				{
					yield return new WaitForEndOfFrame();
					continue;
				}

				if (m_bShowMyUnit)
				{
					m_pSpriteBackGround_My.gameObject.SetActive(true);

					if (m_vMyScreen != m_pTransform.localPosition)
					{
						m_fSceneChangeDt                = 0.0f;
						while (m_fSceneChangeDt < m_fSceneChangeEt)
						{
							m_pPanel.alpha              = 1.0f - m_fSceneChangeDt / m_fSceneChangeEt;
							yield return new WaitForEndOfFrame();
							m_fSceneChangeDt            += Time.deltaTime;
						}

						// Sequences polling for m_vMyScreen are released here, at the jump, before
						// the fade-in finishes. The position is written again on each frame of the
						// fade-in.
						m_pTransform.localPosition      = m_vMyScreen;

						m_fSceneChangeDt                = 0.0f;
						while (m_fSceneChangeDt < m_fSceneChangeEt)
						{
							m_pPanel.alpha              = m_fSceneChangeDt / m_fSceneChangeEt;
							yield return new WaitForEndOfFrame();
							m_fSceneChangeDt            += Time.deltaTime;
							m_pTransform.localPosition  = m_vMyScreen;
						}

						m_pPanel.alpha                  = 1.0f;
					}

					m_pSpriteBackGround_Enemy.gameObject.SetActive(false);
				}
				else
				{
					// Mirrors the branch above for the enemy side.
					m_pSpriteBackGround_Enemy.gameObject.SetActive(true);

					if (m_vEnemyScreen != m_pTransform.localPosition)
					{
						m_fSceneChangeDt                = 0.0f;
						while (m_fSceneChangeDt < m_fSceneChangeEt)
						{
							m_pPanel.alpha              = 1.0f - m_fSceneChangeDt / m_fSceneChangeEt;
							yield return new WaitForEndOfFrame();
							m_fSceneChangeDt            += Time.deltaTime;
						}

						m_pTransform.localPosition      = m_vEnemyScreen;

						m_fSceneChangeDt                = 0.0f;
						while (m_fSceneChangeDt < m_fSceneChangeEt)
						{
							m_pPanel.alpha              = m_fSceneChangeDt / m_fSceneChangeEt;
							yield return new WaitForEndOfFrame();
							m_fSceneChangeDt            += Time.deltaTime;
							m_pTransform.localPosition  = m_vEnemyScreen;
						}

						m_pPanel.alpha                  = 1.0f;
					}

					m_pSpriteBackGround_My.gameObject.SetActive(false);
				}

				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Same test as CheckAllDie: true only when all six slots are marked dead.
	/// </summary>
	public bool IsAllEnemyDead()
	{
		for (int i = 0; i < 6; ++i)
		{
			if (m_bMonsterDeath[i] == false)
			{
				return (false);
			}
		}

		return (true);
	}
	
	/// <summary>
	/// A count of 0 adds one to both the bullet and bomb counters; any other value adds that many.
	/// For example, AddBulletCount(3) on counts of 1 and 1 leaves 4 and 4.
	/// </summary>
	public static void AddBulletCount(int iCount = 0)
	{
		m_bBulletCountAdded     = true;
		
		if (iCount == 0)
		{
			m_iBulletCount++;
			m_iBombCount++;
		}
		else
		{
			m_iBulletCount      = iCount + m_iBulletCount;
			m_iBombCount        = iCount + m_iBombCount;
		}
	}
	
	/// <summary>
	/// Sets the bullet counter to 0 and clears m_bWaitForShot, releasing any sequence that is
	/// waiting on it.
	/// </summary>
	public static void SubBulletCount()
	{
		m_iBulletCount          = 0;
		
		if (m_iBulletCount <= 0)
		{
			m_bWaitForShot          = false;
		}
	}
	
	/// <summary>
	/// Each call removes one bomb. m_bWaitForBomb is cleared once the count reaches zero or below,
	/// so with 3 bombs counted, the third call releases the waiters.
	/// </summary>
	public static void SubBombCount()
	{
		m_iBombCount--;
		
		if (m_iBombCount <= 0)
		{
			m_bWaitForBomb      = false;
		}
	}
	
	/// <summary>
	/// 파이어 볼의 이동시간 체크를 위해 시간을 재서 반환해 준다.
	/// </summary>
	/// <returns>The waitting time.</returns>
	public float GetWaittingTime()
	{
		// A zero reference time starts a new measurement: the reference is set half a second in
		// the past and 0.5 is returned. Later calls return the time since that reference, so a
		// call 0.3 seconds later returns 0.8. The sequences set m_fWaittingTime to 0 before each
		// volley.
		if (m_fWaittingTime == 0.0f)
		{
			m_fWaittingTime     = Time.time - 0.5f;
			return (0.5f);
		}
		
		return (Time.time - m_fWaittingTime);
	}
	
	/// <summary>
	/// When iCount is positive, every player robot gets main bullet type 6; targeting and the shot
	/// sequence then run as in CheckShot.
	/// </summary>
	public void TestShot(int iCount)
	{
		if (iCount > 0)
		{
			for (int i = 0; i < 6; ++i)
			{
				if (m_pMyUnit.ContainsKey(i))
				{
					m_pMyUnit[i].SetMainBullet(6);
				}
			}
		}
		
		RefreshTarget();
		
		StartCoroutine(SceneShot());
	}
	
	/// <summary>
	/// Starts a player volley: every slot the HUD reports as loaded gets its main or sub bullet
	/// with the HUD power, then targets are picked and SceneShot runs. The bullets must be set
	/// before RefreshTarget, because it reads them.
	/// </summary>
	public void CheckShot()
	{
		for (int i = 0; i < 6; ++i)
		{
			if (m_pHUDManager.IsLoadBullet(i, true))
			{
				if (m_pMyUnit.ContainsKey(i))
				{
					m_pMyUnit[i].SetMainBullet(4);
					m_pMyUnit[i].SetBulletPower(m_pHUDManager.GetBulletPower(i, true));
				}
			}
			
			if (m_pHUDManager.IsLoadBullet(i, false))
			{
				if (m_pMyUnit.ContainsKey(i))
				{
					m_pMyUnit[i].SetSubBullet(4);
					m_pMyUnit[i].SetBulletPower(m_pHUDManager.GetBulletPower(i, false), false);
				}
			}
		}
		
		RefreshTarget();
		
		StartCoroutine(SceneShot());
	}
	
	/// <summary>
	/// Predicts the volley on local copies of the enemy lives and stores a target per player slot
	/// in m_iTarget and m_iTarget2. Each hit is the colour damage minus the enemy's defence, at
	/// least 1: a colour damage of 60 gives 45 against defence 15 and 1 against defence 70.
	/// All-attack bullets are deducted first, then main bullets slot by slot, then sub bullets, so
	/// later bullets see the damage of earlier ones.
	/// </summary>
	void RefreshTarget()
	{
		bool[]                                      bIsAllAttack            = new bool[6];
		bool[]                                      bIsAllAttack_Dual       = new bool[6];
		int[]                                       iBulletPower            = new int[6];
		int[]                                       iBulletPower_Dual       = new int[6];
		int[]                                       iBulletColor            = new int[6];
		int[]                                       iBulletColor_Dual       = new int[6];
		int[]                                       iMonsterLife            = new int[6];
		int[]                                       iMonsterDef             = new int[6];
		int[]                                       iMonsterColor           = new int[6];
		
		// Empty enemy slots keep defence and colour 0 and have a decoded life of 0, so the life
		// checks below pass over them.
		for (int i = 0; i < 6; ++i)
		{
			bIsAllAttack[i]                         = m_pHUDManager.IsAllAttack(i);
			bIsAllAttack_Dual[i]                    = m_pHUDManager.IsAllAttack_Dual(i);
			iBulletPower[i]                         = 0;
			iBulletPower_Dual[i]                    = 0;
			iMonsterLife[i]                         = 0;
			
			if (m_pMyUnit.ContainsKey(i))
			{
				if (m_pMyUnit[i].IsHaveMainBullet())
				{
					iBulletPower[i]                 = m_pMyUnit[i].m_iBulletPower;
				}
				
				if (m_pMyUnit[i].IsHaveSubBullet())
				{
					iBulletPower_Dual[i]            = m_pMyUnit[i].m_iBulletPower2;
				}
				
				iBulletColor[i]                     = m_pMyUnit[i].m_tRobot.m_iColor1;
				iBulletColor_Dual[i]                = m_pMyUnit[i].m_tRobot.m_iColor2;
			}
			
			if (i < 6)
			{
				iMonsterLife[i]                     = GetMonsterLife(i);
				
				if (m_pEnemyUnit.ContainsKey(i))
				{
					iMonsterDef[i]                  = m_pEnemyUnit[i].m_tMonster.m_iDef;
					iMonsterColor[i]                = Info.GetBubbleToInt(m_pEnemyUnit[i].m_tMonster.m_eColor);
				}
			}
		}
		
		int iDamage                                 = 0;
		for (int i = 0; i < 6; ++i)
		{
			m_iTarget[i]                            = -1;
			m_iTarget2[i]                           = -1;
			
			
			// An all-attack bullet hits all six slots, so its damage is taken from every predicted
			// life and it gets no single target.
			if (bIsAllAttack[i])
			{
				for (int j = 0; j < 6; ++j)
				{
					if (iBulletPower[i] > 0)
					{
						iDamage                     = Info.GetColorDamage(iBulletColor[i], iMonsterColor[j], iBulletPower[i]);
						iDamage                     -= iMonsterDef[j];
						
						if (iDamage < 1)
						{
							iDamage                 = 1;
						}

						iMonsterLife[j]             -= iDamage;
					}
				}
			}
			
			if (bIsAllAttack_Dual[i])
			{
				for (int j = 0; j < 6; ++j)
				{
					if (iBulletPower_Dual[i] > 0)
					{
						iDamage                     = Info.GetColorDamage(iBulletColor_Dual[i], iMonsterColor[j], iBulletPower_Dual[i]);
						iDamage                     -= iMonsterDef[j];
						
						if (iDamage < 1)
						{
							iDamage                 = 1;
						}

						iMonsterLife[j]             -= iDamage;
					}
				}
			}
		}
		
		for (int i = 0; i < 6; ++i)
		{
			int iMaxDamageIndex                     = -1;
			int iMaxDamage                          = 0;
			int iMaxDamageGoodValue                 = 0;
			
			if (bIsAllAttack[i] == false)
			{
				if (iBulletPower[i] > 0)
				{
					bool bCheckCenter               = true;
					
					// A selected target takes the bullet while its predicted life is above zero.
					// Once earlier bullets have used that life up, the bullet falls through to the
					// scan.
					if (m_iSelectTarget != -1)
					{
						if (iMonsterLife[m_iSelectTarget] > 0)
						{
							iDamage                 = Info.GetColorDamage(iBulletColor[i], iMonsterColor[m_iSelectTarget], iBulletPower[i]);
							iDamage                 -= iMonsterDef[m_iSelectTarget];
							
							if (iDamage < 1)
							{
								iDamage             = 1;
							}

							m_iTarget[i]            = m_iSelectTarget;
							iMonsterLife[m_iSelectTarget]  -= iDamage;
							
							bCheckCenter            = false;
						}
					}
					
					// The scan tracks the living slot that would take the most damage. On equal
					// damage the lower slot wins, because the comparison is strict.
					if (bCheckCenter)
					{
						for (int j = 0; j < 6; ++j)
						{
							if (iMonsterLife[j] > 0)
							{
								iDamage             = Info.GetColorDamage(iBulletColor[i], iMonsterColor[j], iBulletPower[i]);
								iDamage             -= iMonsterDef[j];
								
								if (iDamage < 1)
								{
									iDamage         = 1;
								}
								
								if (iDamage > iMaxDamage)
								{
									iMaxDamage      = iDamage;
									iMaxDamageIndex = j;
								}
								
								if (iMonsterLife[j] < iDamage)
								{
									if (m_iTarget[i] >= 0)
									{
										if (iMonsterLife[m_iTarget[i]] < iMonsterLife[j])
										{
											iMaxDamageGoodValue = iDamage;
											m_iTarget[i] = j;
										}
									}
								}
							}
						}
					}

					// Without a target, the slot that would take the most damage is used. If no
					// slot has predicted life left, the last slot with real life above zero is
					// chosen instead, and its predicted life is lowered by the recorded best
					// damage.
					if (m_iTarget[i] == -1)
					{
						if (iMaxDamageIndex == -1)
						{
							for (int j = 0; j < 6; ++j)
							{
								if (GetMonsterLife(j) > 0)
								{
									iMaxDamageIndex     = j;
								}
							}
						}
						
						m_iTarget[i]            = iMaxDamageIndex;
						
						iMonsterLife[m_iTarget[i]]  -= iMaxDamage;
					}
					else
					{
						iMonsterLife[m_iTarget[i]]  -= iMaxDamageGoodValue;
					}
				}
			}
		}

		// Sub bullets follow the main-bullet rules with m_iTarget2, the second colour and the sub
		// power, starting from the lives left after the main bullets.
		for (int i = 0; i < 6; ++i)
		{
			int iMaxDamageIndex                         = -1;
			int iMaxDamage                              = 0;
			int iMaxDamageGoodValue                     = 0;

			if (bIsAllAttack_Dual[i] == false)
			{
				if (iBulletPower_Dual[i] > 0)
				{
					bool bCheckCenter                   = true;

					if (m_iSelectTarget != -1)
					{
						if (iMonsterLife[m_iSelectTarget] > 0)
						{
							iDamage                     = Info.GetColorDamage(iBulletColor_Dual[i], iMonsterColor[m_iSelectTarget], iBulletPower_Dual[i]);
							iDamage                     -= iMonsterDef[m_iSelectTarget];

							if(iDamage < 1)
							{
								iDamage                 = 1;
							}

							m_iTarget2[i]               = m_iSelectTarget;
							iMonsterLife[m_iSelectTarget] -= iDamage;

							bCheckCenter                = false;
						}
					}

					if(bCheckCenter)
					{
						for(int j = 0; j < 6; ++j)
						{
							if(iMonsterLife[j] > 0)
							{
								iDamage                 = Info.GetColorDamage(iBulletColor_Dual[i], iMonsterColor[j], iBulletPower_Dual[i]);
								iDamage                 -= iMonsterDef[j];

								if (iDamage < 1)
								{
									iDamage             = 1;
								}
								
								if (iDamage > iMaxDamage)
								{
									iMaxDamage          = iDamage;
									iMaxDamageIndex     = j;
								}

								// 체력이 확 줄어드는 몬스터가 있다면.
								if (iMonsterLife[j] < iDamage)
								{
									// 타겟이 설정되어있는데.
									if (m_iTarget2[i] >= 0)
									{
										if (iMonsterLife[m_iTarget2[i]] < iMonsterLife[j])
										{
											iMaxDamageGoodValue = iDamage;
											m_iTarget2[i]   = j;
										}
									}
								}
							}
						}
					}

					if (m_iTarget2[i] == -1)
					{
						if (iMaxDamageIndex == -1)
						{
							for (int j = 0; j < 6; ++j)
							{
								if (GetMonsterLife(j) > 0)
								{
									iMaxDamageIndex     = j;
								}
							}
						}

						m_iTarget2[i]                   = iMaxDamageIndex;
						iMonsterLife[m_iTarget2[i]]     -= iMaxDamage;
					}
					else 
					{
						iMonsterLife[m_iTarget2[i]]     -= iMaxDamageGoodValue;
					}
				}
			}
		}
	}
	
	#endregion

	//==============================================================================================

	private IEnumerator SceneShot()
	{
		// Runs one full turn after a player volley: player shots, leader bonus, enemy skills and
		// attacks, counters, game-over and dungeon conditions, and then either a round clear or a
		// hand-back to the player. bOnceDead records a game over during the enemy phase, so the
		// later dungeon-condition damage is skipped.
		bool bOnceDead = false;

		m_pBubbleManager.MakeShadow();
		
		// Saves with the true flag while the turn runs; the end of this coroutine saves again with
		// false.
		m_pIngameManager.Ingame_Save(true);

		if (m_bShowMovie)
		{
			m_bPlayShotScene = true;
			
			// The player phase runs only if some robot can shoot or a leader or friend bonus is
			// pending.
			if (CheckMyUnitCanShot() || m_pHUDManager.GetLeaderBonusAttackPower() > 0 || m_pHUDManager.GetFriendBonusAttackPower() > 0)
			{
				m_bShowMyUnit = true;
				
				// Setting m_bShowMyUnit asks ScreenUpdate to switch sides; the loop waits until
				// MainVision has reached the player position.
				while (m_vMyScreen != m_pTransform.localPosition)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
				}
				
				yield return (StartCoroutine(RUtil._WaitForSecound(0.2f)));
				
				m_fWaittingTime         = 0.0f;
				yield return (StartCoroutine(ShotMyUnit()));
				
				// Switches back to the enemy side to watch the hits land.
				m_bShowMyUnit = false;
				
				while (m_vEnemyScreen != m_pTransform.localPosition)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
				}
				
				// 리더 일격을 해야 한다면.
				if (m_pHUDManager.GetLeaderBonusAttackPower() > 0 || m_pHUDManager.GetFriendBonusAttackPower() > 0)
				{
					// Waits for the melee moves of slot 0, and of slot 5 when present, before the
					// bonus strike.
					if (m_pMyUnit.ContainsKey(5))
					{
						while (m_pMyUnit[0].m_bIsDoMelee || m_pMyUnit[5].m_bIsDoMelee)
						{
							yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));
						}
					}
					else
					{
						while (m_pMyUnit[0].m_bIsDoMelee)
						{
							yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));
						}
					}

					ShotMyLeader();
					
					// SubBulletCount clears this flag; the bonus bullets are then reset to type 0
					// with power 1.
					m_bWaitForShot      = true;
					while (m_bWaitForShot)
					{
						yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));
					}

					m_pMyUnit[0].SetBulletPower(1);
					m_pMyUnit[0].SetMainBullet(0);
					if (m_pMyUnit.ContainsKey(5))
					{
						m_pMyUnit[5].SetBulletPower(1);
						m_pMyUnit[5].SetMainBullet(0);
					}
				}
				
				// Waits until SubBombCount has counted every bomb down.
				m_bWaitForBomb = true;
				while (m_bWaitForBomb)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
				}
				
				yield return (StartCoroutine(RUtil._WaitForSecound(0.2f)));
				
				for (int i = 0; i < 6; ++i)
				{
					if (m_pMyUnit.ContainsKey(i))
					{
						m_pMyUnit[i].SetMainBullet(0);
						m_pMyUnit[i].SetSubBullet(0);
					}
				}

			}
			
			#region [몬스터 죽는 대기 시간]
			
			// Repeats until no enemy reports that it is still being destroyed, waiting 0.2 seconds
			// for each one that is.
			bool bRoop = true;
			while (bRoop)
			{
				bRoop   = false;
				for (int i = 0; i < 6; ++i)
				{
					if (m_pEnemyUnit.ContainsKey(i))
						if (m_pEnemyUnit[i].IsDestoying())
						{
							bRoop   = true;
							yield return (StartCoroutine(RUtil._WaitForSecound(0.2f)));
						}
				}
			}
			
			#endregion

			if (InfoMyChar.m_bIsTutorialDungeon)
			{
				InfoMyChar.m_bIsPlayerAttack    = false;
			}
			
			m_pHUDManager.m_pParty.BeforeKeepSkillUp();

			// wait.
			yield return (StartCoroutine(RUtil._WaitForSecound(0.8f)));

			m_pHUDManager.ResetAttackerDamage();
			
			m_fWaittingTime     = 0.0f;
			
			m_bBulletCountAdded = false;
			
			// Enemy skill phase: the result is true when any living enemy's CheckSkillUse returned
			// true.
			bool bIsEnemyAttack = SkillEnemyUnit();
			
			if (bIsEnemyAttack)
			{
				m_pHUDManager.m_pParty.HitToStop();

				m_bWaitForShot  = true;

				// Waits until no enemy has its speech flag set, checking every 0.01 seconds.
				bool bIsEnemySay = true;

				while (bIsEnemySay)
				{
					bool bEndSay = true;
					foreach (InGame_Unit pUnit in m_pEnemyUnit.Values)
					{
						if (pUnit.m_bMonsterSay)
						{
							bEndSay = false;
						}
					}

					yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));

					if (bEndSay)
					{
						bIsEnemySay = false;
					}
				}

				// Only when a skill added bullets through AddBulletCount does the sequence wait
				// for the shot and for the bombs on the player side.
				if (m_bBulletCountAdded)
				{
					
					while (m_bWaitForShot)
					{
						yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));
					}

					m_bShowMyUnit   = true;
					
					while (m_vMyScreen != m_pTransform.localPosition)
					{
						yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
					}
					
					m_bWaitForBomb  = true;
					while (m_bWaitForBomb)
					{
						yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
					}
					
					m_bShowMyUnit = false;
					
					while (m_vMyScreen != m_pTransform.localPosition)
					{
						yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
					}
					
					yield return (StartCoroutine(RUtil._WaitForSecound(0.6f)));
				}
				
				m_fWaittingTime     = 0.0f;
				
			}

			bool bGameOver                          = false;
			
			// Normal enemy attacks: wait for the shot, switch to the player side, then wait for
			// the bombs.
			bool bIsEnemyNormalAttack = ShotEnemyUnit();
			
			if (bIsEnemyNormalAttack == true)
			{
				bIsEnemyAttack  = true;
				m_bWaitForShot  = true;
				
				while (m_bWaitForShot)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
				}
				
				m_bShowMyUnit = true;
				
				while (m_vMyScreen != m_pTransform.localPosition)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
				}
				
				m_bWaitForBomb = true;
				while (m_bWaitForBomb)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
				}
			}
			
			// After any enemy attack the party may be dead: LoseCheck runs, and the sequence waits
			// out the game-over animation and any bubble reset. Otherwise the leader and friend
			// counters fire.
			if (bIsEnemyAttack)
			{
				bGameOver   = m_pHUDManager.IsGameOver();
				
				if (bGameOver)
				{
					bOnceDead   = true;
					
					m_pIngameManager.LoseCheck();

					yield return (StartCoroutine(RUtil._WaitForSecound(0.5f)));
					
					while (m_pPopupManager.IsGameOverAnimationPlay() || m_pBubbleManager.IsResettingBubble())
					{
						yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
					}
				}
				else 
				{
					#region [카운터 리더]

					m_fWaittingTime = 0;
					if (CounterMyLeader())
					{
						m_bWaitForShot = true;
						
						while (m_bWaitForShot)
						{
							yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
						}
						
						// Counter bullets are reset to type 0 with power 1 before the view
						// switches back to the enemy side for the bombs.
						m_pMyUnit[0].SetBulletPower(1);
						m_pMyUnit[0].SetMainBullet(0);
						if (m_pMyUnit.ContainsKey(5))
						{
							m_pMyUnit[5].SetBulletPower(1);
							m_pMyUnit[5].SetMainBullet(0);
						}
						
						m_bShowMyUnit = false;
						
						while (m_vEnemyScreen != m_pTransform.localPosition)
						{
							yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
						}
						
						m_bWaitForBomb = true;
						
						while (m_bWaitForBomb)
						{
							yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
						}
						
						yield return (StartCoroutine(RUtil._WaitForSecound(0.5f)));
						
						for (int i = 0; i < 6; ++i)
						{
							if (m_pMyUnit.ContainsKey(i))
							{
								m_pMyUnit[i].SetMainBullet(0);
								m_pMyUnit[i].SetSubBullet(0);
							}
						}
					}

					#endregion
				}
			}

			#region [몬스터 턴이 있다면, 넘어온 횟수 리프레쉬]

			// On a surviving turn the party's middle keep-skill step runs. The sequence then waits
			// in 0.1-second steps until none of the six party skills reports m_bDoBuff, always
			// waiting at least one step.
			if (bGameOver == false)
			{
				m_pHUDManager.m_pParty.MiddleKeepSkillUp();

				// 몬스터 턴스킬 연출이 끝나면 넘어간다.
				{
					bool bMiddleKeepSkillUpDone = false;
					while (bMiddleKeepSkillUpDone == false)
					{
						for(int i = 0; i < 6; ++i)
						{
							if(m_pHUDManager.m_pParty.GetParty(i).m_pASkill.m_bDoBuff == true)
							{
								bMiddleKeepSkillUpDone = false;
								break;
							}
							else
							{
								bMiddleKeepSkillUpDone = true;
							}
						}

						yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
					}
				}
			}
			
			#endregion

			// After a normal enemy attack, the view returns to the enemy side.
			if (bIsEnemyNormalAttack)
			{
				m_bShowMyUnit = false;
				while (m_vEnemyScreen != m_pTransform.localPosition)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
				}
				
				m_pHUDManager.m_pParty.HitToStop();
			}

			if (InfoMyChar.m_bIsTutorialDungeon)
			{
				InfoMyChar.m_bIsMonsterAttack   = false;
			}

			yield return (StartCoroutine(RUtil._WaitForSecound(0.5f)));
			
			// When all enemies are dead, ClearRound runs and this sequence waits until it clears
			// m_bPlayNextScene.
			if (CheckAllDie())
			{
				m_bPlayNextScene = true;
				
				StartCoroutine(ClearRound());
				
				while (m_bPlayNextScene)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));
				}
			}
			else
			{
				// Otherwise the party turn count advances and, unless the party already died this
				// turn, the dungeon conditions deal their damage.
				m_pHUDManager.m_pParty.TurnCountWhenEnemyTurn();

				if (bOnceDead == false)
				{
					if (m_pIngameManager.GetDungeonHasConditionType(13) == true)
					{
						m_pHUDManager.ClearDamage();

						_TColonyCondition tData             = m_pIngameManager.GetDungeonConditionByType(13);
						
						// Condition type 13 deals a percentage of the summed before-attack power
						// of the player slots: a total of 400 with a value of 25 gives 100.
						m_pHUDManager.AddDamage( (int)(GetTotalBeforeBulletPower(0) * tData.m_iConditionValue[0] * 0.01f), EBubble.eBubble_None);
						
						yield return (StartCoroutine(RUtil._WaitForSecound(0.5f)));
					}
					
					if (m_pIngameManager.GetDungeonHasConditionType(11) == true)
					{
						m_pHUDManager.ClearDamage();
						
						_TColonyCondition tData             = m_pIngameManager.GetDungeonConditionByType(11);
						
						float fLifePer                      = (float)m_pHUDManager.m_pParty.GetNowHP() / (float)m_pHUDManager.m_pParty.GetMaxHP();
						bool bToDie                         = false;
						
						// Condition type 11: when value 2 is 1, value 3 is a percentage threshold
						// on the HP ratio; otherwise it is an absolute HP threshold. Below the
						// threshold, damage equal to the current HP is dealt. With maximum 1000,
						// current 300, value 2 set to 1 and value 3 of 40, 0.4 exceeds 0.3, so the
						// party takes 300.
						if (tData.m_iConditionValue[2] == 1)
						{
							if ((tData.m_iConditionValue[3] * 0.01f) > fLifePer)
							{
								bToDie                      = true;
							}
						}
						else 
						{
							if (tData.m_iConditionValue[3] > m_pHUDManager.m_pParty.GetNowHP())
							{
								bToDie                      = true;
							}
						}
						
						if (bToDie)
						{
							m_pHUDManager.AddDamage(m_pHUDManager.m_pParty.GetNowHP(), EBubble.eBubble_None);
						}
						else 
						{
							// Above the threshold, a value 0 of 1 makes value 1 a percentage of
							// maximum HP; otherwise it is a flat amount. Maximum 1000 with a value
							// 1 of 10 gives 100.
							if (tData.m_iConditionValue[0] == 1)
							{
								m_pHUDManager.AddDamage((int)((float)m_pHUDManager.m_pParty.GetMaxHP() * (float)tData.m_iConditionValue[1] * 0.01f), EBubble.eBubble_None);
							}
							else 
							{
								m_pHUDManager.AddDamage(tData.m_iConditionValue[1], EBubble.eBubble_None);
							}
						}
						
						yield return (StartCoroutine(RUtil._WaitForSecound(0.5f)));
					}
					
					bGameOver                               = m_pHUDManager.IsGameOver();
					
					if (bGameOver)
					{
						m_pIngameManager.LoseCheck();
						
						yield return (StartCoroutine(RUtil._WaitForSecound(0.5f)));
						
						while (m_pPopupManager.IsGameOverAnimationPlay() || m_pBubbleManager.IsResettingBubble())
						{
							yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
						}
					}
				}

				// 오퍼레이션 사용 씬
				if (m_pHUDManager.GetIsOperatorSkillUsable())
				{
					// The operator panel is offered again when usable, and the shadow is hidden
					// only when enemies remain.
					OperatorShow();
					
					while (m_bIsOperatorShow)
					{
						yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));
					}
				}
				
				m_pBubbleManager.HideShadow();
			}


			m_pHUDManager.ResetAllAttack();

			m_pBubbleManager.BubbleResetCheck();

			// Input is released only here, after the whole turn.
			m_bPlayShotScene = false;
		}

		// These closing calls run even when m_bShowMovie is false: the party's after keep-skill
		// step, the state save with false, and the dark bubble reset.
		m_pHUDManager.m_pParty.AfterKeepSkillUp();
		m_pIngameManager.SetDisableAttributeEnhance();
		m_pIngameManager.Ingame_Save(false);
		m_pIngameManager.OffDarkBubble();
	}
	
	/// <summary>
	/// True only when all six enemy slots are marked dead.
	/// </summary>
	public bool CheckAllDie()
	{
		bool bResult = true;
		
		for (int i = 0; i < 6; ++i)
		{
			if (m_bMonsterDeath[i] == false)
			{
				bResult = false;
				break;
			}
		}
		
		return (bResult);
	}


	#region [발사]
	
	/// <summary>
	/// 사용할 무기를 초기화
	/// </summary>
	public void ResetBullet()
	{
		for (int i = 0; i < 6; ++i)
		{
			if (m_pMyUnit.ContainsKey(i))
			{
				m_pMyUnit[i].SetMainBullet(0);
				m_pMyUnit[i].SetSubBullet(0);
			}
		}
	}
	
	//==============================================================================================
	
	public void UseAllAttackSkill(int iUnitIndex, EBubble eBulletColor, int iDamage)
	{
		// Starts SceneSkill_Shot without waiting for it.
		StartCoroutine(SceneSkill_Shot(iUnitIndex, eBulletColor, iDamage));
	}
	
	/// <summary>
	/// Plays a unit's all-attack skill. The unit gets main bullet type 4 with the skill damage and
	/// fires at each living enemy; the sequence then waits for shots, bombs and dying enemies, and
	/// either clears the round or hides the shadow. A unit that is not in m_pMyUnit skips the
	/// firing part.
	/// </summary>
	private IEnumerator SceneSkill_Shot(int iUnitIndex, EBubble eBulletColor, int iDamage)
	{
		m_pBubbleManager.MakeShadow();
		if (m_bShowMovie)
		{
			m_bPlayShotScene = true;
			
			if (m_pMyUnit.ContainsKey(iUnitIndex))
			{
				m_bShowMyUnit = true;
				
				while (m_vMyScreen != m_pTransform.localPosition)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
				}
				
				yield return (StartCoroutine(RUtil._WaitForSecound(0.2f)));
				
				m_fWaittingTime             = 0.0f;
				
				m_pMyUnit[iUnitIndex].SetBulletPower(iDamage);
				m_pMyUnit[iUnitIndex].SetMainBullet(4);
				
				for (int i = 0; i < 6; ++i)
				{
					if (m_bMonsterDeath[i])
					{
						continue;
					}
					
					SkillMyUnit(iUnitIndex, i, eBulletColor, iDamage);
				}
				
				m_bWaitForShot              = true;
				while (m_bWaitForShot)
					yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
				
				// After the shot, the unit keeps power 300 with its bullet cleared.
				m_pMyUnit[iUnitIndex].SetBulletPower(300);
				m_pMyUnit[iUnitIndex].SetMainBullet(0);
				
				m_bShowMyUnit               = false;
				
				while (m_vEnemyScreen != m_pTransform.localPosition)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
				}
				
				m_bWaitForBomb              = true;
				while (m_bWaitForBomb)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
				}
				
				yield return (StartCoroutine(RUtil._WaitForSecound(0.5f)));
				
			}
			
			#region [몬스터 죽는 대기 시간]
			
			bool bRoop                      = true;
			while (bRoop)
			{
				bRoop                       = false;
				for (int i = 0; i < 6; ++i)
				{
					if (m_pEnemyUnit.ContainsKey(i))
						if (m_pEnemyUnit[i].IsDestoying())
						{
							bRoop           = true;
							yield return (StartCoroutine(RUtil._WaitForSecound(0.2f)));
						}
				}
			}
			
			#endregion
			
			yield return (StartCoroutine(RUtil._WaitForSecound(0.5f)));
			
			bool bAllDie                    = true;
			
			for (int i = 0; i < 6; ++i)
			{
				if (m_bMonsterDeath[i] == false)
				{
					bAllDie                 = false;
					break;
				}
			}
			
			if (bAllDie == true)
			{
				m_bPlayNextScene            = true;
				
				StartCoroutine(ClearRound());
				
				while (m_bPlayNextScene)
				{
					yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));
				}
			}
			else
			{
				m_pBubbleManager.HideShadow();
			}

			m_pBubbleManager.BubbleResetCheck();

			m_bPlayShotScene = false;

		}

		// Tutorial stage 5 has its wait-for-skill flag cleared once the skill sequence ends,
		// whether or not the movie played.
		if(InfoMyChar.m_bIsTutorialDungeon)
		{
			if(InfoMyChar.m_iTutorialStage == 5)
			{
				InfoMyChar.m_bIsWaitSkill               = false;     
			}
		}
	}

	//==============================================================================================
	
	public void ShakeAllUnit(int[] iShakeTime)
	{
		// iShakeTime is indexed by enemy slot and needs six entries; empty slots are skipped.
		for (int i = 0; i < 6; ++i)
		{
			if (m_pEnemyUnit.ContainsKey(i))
				m_pEnemyUnit[i].Shake(iShakeTime[i]);
		}
	}
	
	/// <summary>
	/// Passes each spawned enemy its damage entry by slot; the array needs six entries.
	/// </summary>
	public void DamageAllUnit(EBubble eBubbleColor, int[] iDamage)
	{
		for (int i = 0; i < 6; ++i)
		{
			if (m_pEnemyUnit.ContainsKey(i))
				m_pEnemyUnit[i].AddDamage(eBubbleColor, iDamage[i]);
		}
	}

	/// <summary>
	/// Adds each enemy's GetDefance value to its damage entry before passing it to AddDamage.
	/// </summary>
	public void FixDamageAllUnit(EBubble eBubbleColor, int[] iDamage)
	{
		for (int i = 0; i < 6; ++i)
		{
			int iAddValue                           = 0;
			if (m_pEnemyUnit.ContainsKey(i))
			{
				iAddValue                           = m_pEnemyUnit[i].GetDefance();
				m_pEnemyUnit[i].AddDamage(eBubbleColor, iDamage[i] + iAddValue);
			}
		}
	}

	#endregion
	
	//==============================================================================================
	
	private IEnumerator CheckSceneFastPlay()
	{
		// Every 0.1 seconds this sets Time.timeScale to 1.5 when IsPlayFast holds and the
		// Ingame_Speed preference is above 0, and to 1 otherwise; a missing preference reads as 0.
		// The scale goes back to 1 when the loop ends.
		while (m_bPlayFast)
		{
			if (IsPlayFast())
			{
				if(PlayerPrefs.GetInt("Ingame_Speed") > 0)
				{
					Time.timeScale              = 1.5f;
				}
				else 
				{
					Time.timeScale              = 1.0f;
				}
			}
			else
			{
				Time.timeScale                  = 1.0f;
			}
			
			yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
		}

		Time.timeScale                          = 1.0f;
	}
	
	private bool CheckMyUnitCanShot()
	{
		// Checks player slots 0 to 5 only; the ship at key 9 does not count.
		for (int i = 0; i < 6; ++i)
		{
			if (m_pMyUnit.ContainsKey(i))
				if (m_pMyUnit[i].IsCanShot())
				{
					return (true);
				}
		}
		
		return (false);
	}
	
	//==============================================================================================
	
	public int GetSelectTarget()
	{
		return (m_iSelectTarget);
	}
	
	/// <summary>
	/// Toggles the player's target choice. With five or more enemy slots dead, nothing selected
	/// means the call does nothing, and a live selection is cleared first. Selecting a live slot
	/// again deselects it; selecting any other live slot moves the highlight from the previous one.
	/// With bSelect false, the slot's highlight is removed and, if it was the selection, the
	/// selection is cleared. Slots outside 0 to 5 are ignored. For example, with slot 2 selected,
	/// selecting 4 unhighlights 2 and selects 4.
	/// </summary>
	public void SelectTarget(int iTargetNumber, bool bSelect = true)
	{
		int iCount                      = 0;
		
		for (int i = 0; i < 6; ++i)
		{
			if (true == m_bMonsterDeath[i])
			{
				iCount++;
			}
		}
		
		if (iCount >= 5)
		{
			if (-1 == m_iSelectTarget)
				return;
			
			if (false == m_bMonsterDeath[m_iSelectTarget])
			{
				if (m_pEnemyUnit.ContainsKey(iTargetNumber))
					m_pEnemyUnit[iTargetNumber].OnSelect(false);
				
				m_iSelectTarget         = -1;
			}
		}
		
		if (iTargetNumber < 6 && iTargetNumber >= 0)
		{
			if (bSelect)
			{
				if (false == m_bMonsterDeath[iTargetNumber])
				{
					// 이미 선택된 대상을 또 선택했다.
					if (iTargetNumber == m_iSelectTarget)
					{
						if (m_pEnemyUnit.ContainsKey(iTargetNumber))
							m_pEnemyUnit[iTargetNumber].OnSelect(false);
						
						m_iSelectTarget = -1;
					}
					
					else
					{
						// 전에 다른 녀석을 선택했을때.
						if (0 <= m_iSelectTarget)
							if (m_pEnemyUnit.ContainsKey(m_iSelectTarget))
								m_pEnemyUnit[m_iSelectTarget].OnSelect(false);
						
						if (m_pEnemyUnit.ContainsKey(iTargetNumber))
							m_pEnemyUnit[iTargetNumber].OnSelect(true);
						
						m_iSelectTarget = iTargetNumber;
					}
				}
			}
			
			else
			{
				if (m_pEnemyUnit.ContainsKey(iTargetNumber))
					m_pEnemyUnit[iTargetNumber].OnSelect(false);
				
				if (iTargetNumber == m_iSelectTarget)
				{
					m_iSelectTarget     = -1;
				}
			}
		}
	}

	/// <summary>
	/// Ship attack cut-scene. Slots 0 to 2 move up 400 and slots 3 to 5 down 400 as in
	/// _ShowShipBuffAction, the ship moves forward 400 and the sequence waits for it to stop, the
	/// captain panel shows, and then the ship fires bullet type 10 for iTotalDamage. Skill type
	/// 1003 goes through ShotTarget2 with the two extra values, and any other type uses ShotTarget.
	/// The formation stays moved; Restore_MyRotPos puts it back.
	/// </summary>
	public IEnumerator Shot_UseShip(int iTotalDamage, int skillTypeIndex = 0, int skillSub1 = 0, int skillSub2 = 0)
	{
		Ingame_UnitMove[] pMove         = new Ingame_UnitMove[7];
		pMove[6]                        = m_pShipPos.GetComponent<Ingame_UnitMove>();
		
		for (int i = 2; i >= 0; --i)
		{
			pMove[i]                    = m_pMyUnitPos[i].GetComponent<Ingame_UnitMove>();
			pMove[i].Move(new Vector3(0.0f, 400.0f, 0.0f));
			
			pMove[(5 - i)]              = m_pMyUnitPos[(5 - i)].GetComponent<Ingame_UnitMove>();
			pMove[(5 - i)].Move(new Vector3(0.0f, -400.0f, 0.0f));
		}
		
		yield return (StartCoroutine(RUtil._WaitForSecound(0.1f)));
		
		pMove[6].Move(new Vector3(400.0f, 0.0f, 0.0f));
		
		while (pMove[6].m_bMoving)
		{
			yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));
		}

		m_pHUDManager.CaptinShow(ASkill_BattleShip.m_iSelectSkill);
		
		while (m_pHUDManager.IsCaptinShow())
		{
			yield return (StartCoroutine(RUtil._WaitForSecound(0.05f)));
		}
		
		m_pMyUnit[9].SetMainBullet(10);
		
		if (m_pMyUnit.ContainsKey(9))
		{
			if(skillTypeIndex == 1003)
			{
				m_pMyUnit[9].ShotTarget2(m_pBulletManager, null, true, iTotalDamage, skillTypeIndex, skillSub1, skillSub2);
			}
			else 
			{
				m_pMyUnit[9].ShotTarget(m_pBulletManager, null, true, iTotalDamage);
			}
		}

		m_pHUDManager.OperatorHide();
	}

	/// <summary>
	/// Starts _OperatorShow unless one is already running.
	/// </summary>
	public void OperatorShow()
	{
		if(m_bIsOperatorShow)
			return;

		m_bIsOperatorShow = true;
		StartCoroutine(_OperatorShow());
	}

	/// <summary>
	/// Shows the HUD operator panel, waits in 0.05-second steps until it reports closed, then hides
	/// it and clears the guard.
	/// </summary>
	IEnumerator _OperatorShow()
	{
		m_pHUDManager.OperatorShow();
		
		while (m_pHUDManager.IsOperatorShow())
		{
			yield return (StartCoroutine(RUtil._WaitForSecound(0.05f)));
		}
		
		m_pHUDManager.OperatorHide();
		m_bIsOperatorShow = false;
	}

	public void CaptinShow()
	{
		if(m_bIsCaptinShow)
			return;

		m_bIsCaptinShow = true;
		StartCoroutine(_CaptinShow());
	}
	
	/// <summary>
	/// Shows the captain panel and clears the guard once the HUD reports it closed, checking every
	/// 0.01 seconds.
	/// </summary>
	IEnumerator _CaptinShow()
	{
		m_pHUDManager.CaptinShow(ASkill_BattleShip.m_iSelectSkill);
		
		while (m_pHUDManager.IsCaptinShow())
		{
			yield return (StartCoroutine(RUtil._WaitForSecound(0.01f)));
		}
		m_bIsCaptinShow = false;
	}

	/// <summary>
	/// Restores the six slot anchors and puts the ship anchor back at x -400.
	/// </summary>
	public void Restore_MyRotPos()
	{
		for (int i = 0; i < 6; ++i)
		{
			m_pMyUnitPos[i].GetComponent<Ingame_UnitMove>().RestorePos();
		}
		
		m_pShipPos.localPosition    = new Vector3(-400.0f, 0.0f, 0.0f);
	}
	
	/// <summary>
	/// Fires every player robot at the targets that RefreshTarget chose. Each robot's before-attack
	/// value is first reset to 0; GetTotalBeforeBulletPower later sums these values. Dual robots
	/// fire both main and sub bullets, others only the main. All-attack bullets go to each living
	/// spawned enemy and others to the stored target; a target that was not spawned is logged as an
	/// error and not fired at. The coroutine ends 0.3 seconds after the last shot starts.
	/// </summary>
	private IEnumerator ShotMyUnit()
	{
		for (int i = 0; i < 6; ++i)
		{
			if (m_pMyUnit.ContainsKey(i))
			{
				m_pMyUnit[i].SetBeforeAttack(0);

				m_pMyUnit[i].SetMeleeAttackType();

				if (m_pMyUnit[i].IsUseDual())
				{
					if (m_pMyUnit[i].IsHaveMainBullet())
					{
						if (m_pHUDManager.IsAllAttack(i))
						{
							for (int j = 0; j < 6; ++j)
							{
								if (m_bMonsterDeath[j])
								{
									continue;
								}

								if (m_pEnemyUnit.ContainsKey(j))
								{
									m_pMyUnit[i].Shot_NormalAttack(m_pBulletManager, m_pEnemyUnit[j], false, 0);
								}
							}
						}
						else if (m_pEnemyUnit.ContainsKey(m_iTarget[i]))
						{
							m_pMyUnit[i].Shot_NormalAttack(m_pBulletManager, m_pEnemyUnit[m_iTarget[i]], false, 0);
						}
						else
						{
							Debug.LogError("TargetError " + m_iTarget[i] + " (" + i + ")");
						}
					}

					if (m_pMyUnit[i].IsHaveSubBullet())
					{
						if (m_pHUDManager.IsAllAttack_Dual(i))
						{
							for (int j = 0; j < 6; ++j)
							{
								if (m_bMonsterDeath[j])
								{
									continue;
								}

								if (m_pEnemyUnit.ContainsKey(j))
								{
									m_pMyUnit[i].Shot_NormalAttack(m_pBulletManager, m_pEnemyUnit[j], true, 0);
								}
							}
						}
						else if (m_pEnemyUnit.ContainsKey(m_iTarget2[i]))
						{
							m_pMyUnit[i].Shot_NormalAttack(m_pBulletManager, m_pEnemyUnit[m_iTarget2[i]], true, 0);
						}
						else
						{
							Debug.LogError("TargetError " + m_iTarget2[i] + " (" + i + ")");
						}
					}

				}
				else 
				{
					if (m_pMyUnit[i].IsHaveMainBullet())
					{
						if (m_pHUDManager.IsAllAttack(i))
						{
							for (int j = 0; j < 6; ++j)
							{
								if (m_bMonsterDeath[j])
								{
									continue;
								}

								if (m_pEnemyUnit.ContainsKey(j))
								{
									m_pMyUnit[i].Shot_NormalAttack(m_pBulletManager, m_pEnemyUnit[j], false, 0);
								}
							}
						}
						else if (m_pEnemyUnit.ContainsKey(m_iTarget[i]))
						{
							m_pMyUnit[i].Shot_NormalAttack(m_pBulletManager, m_pEnemyUnit[m_iTarget[i]], false, 0);
						}
						else
						{
							Debug.LogError("TargetError " + m_iTarget[i] + " (" + i + ")");
						}
					}
				}
			}
		}

		yield return (StartCoroutine(RUtil._WaitForSecound(0.3f)));
	}
	
	/// <summary>
	/// Fires the leader bonus from slot 0 and the friend bonus from slot 5, using bullet type 1
	/// with the HUD bonus as power, at each enemy that is alive, not being destroyed and not dead.
	/// </summary>
	private void ShotMyLeader()
	{
		if (m_pMyUnit.ContainsKey(0) && m_pHUDManager.GetLeaderBonusAttackPower() > 0)
		{
			m_pMyUnit[0].SetBulletPower(m_pHUDManager.GetLeaderBonusAttackPower());
			m_pMyUnit[0].SetMainBullet(1);

			for (int i = 0; i < 6; ++i)
			{
				if (m_bMonsterDeath[i])
				{
					continue;
				}
				
				if (m_pEnemyUnit.ContainsKey(i))
				{
					if (m_pEnemyUnit[i].IsDestoying() || m_pEnemyUnit[i].IsDead())
					{
						continue;
					}
					
					m_pMyUnit[0].ShotTarget(m_pBulletManager, m_pEnemyUnit[i], false, 0);
				}

			}
		}
		
		if (m_pMyUnit.ContainsKey(5) && m_pHUDManager.GetFriendBonusAttackPower() > 0)
		{
			m_pMyUnit[5].SetBulletPower(m_pHUDManager.GetFriendBonusAttackPower());
			m_pMyUnit[5].SetMainBullet(1);

			for (int i = 0; i < 6; ++i)
			{
				if (m_bMonsterDeath[i])
				{
					continue;
				}
				
				if (m_pEnemyUnit.ContainsKey(i))
				{
					if (m_pEnemyUnit[i].IsDestoying() || m_pEnemyUnit[i].IsDead())
					{
						continue;
					}
					
					m_pMyUnit[5].ShotTarget(m_pBulletManager, m_pEnemyUnit[i], false, 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Fires counter-attacks from slot 0 (leader) and slot 5 (friend) at each enemy slot for which
	/// the HUD reports a positive counter value, setting that value as the power before each shot.
	/// Returns true if any positive value met a living slot; a positive value against a dead slot
	/// is skipped and does not count.
	/// </summary>
	private bool CounterMyLeader()
	{
		bool                    bResult                     = false;
		int                     iDamage                     = 0;
		
		if (m_pMyUnit.ContainsKey(0))
		{
			for (int i = 0; i < 6; ++i)
			{
				iDamage = m_pHUDManager.GetLeaderCounterAttack(i);
				if (iDamage > 0)
				{
					m_pMyUnit[0].SetBulletPower(iDamage);
					m_pMyUnit[0].SetMainBullet(1);

					if (m_bMonsterDeath[i])
					{
						continue;
					}
					
					if (m_pEnemyUnit.ContainsKey(i))
					{
						m_pMyUnit[0].ShotTarget(m_pBulletManager, m_pEnemyUnit[i], false, 0);
					}
					
					bResult = true;
				}
			}
		}
		
		if (m_pMyUnit.ContainsKey(5))
		{
			for (int i = 0; i < 6; ++i)
			{
				iDamage = m_pHUDManager.GetFriendCounterAttack(i);
				if (iDamage > 0)
				{
					m_pMyUnit[5].SetBulletPower(iDamage);
					m_pMyUnit[5].SetMainBullet(1);

					if (m_bMonsterDeath[i])
					{
						continue;
					}
					
					if (m_pEnemyUnit.ContainsKey(i))
					{
						m_pMyUnit[5].ShotTarget(m_pBulletManager, m_pEnemyUnit[i], false, 0);
					}
					
					bResult = true;
				}
			}
		}
		
		return (bResult);
	}
	
	/// <summary>
	/// Starts the unit's FireBullet2 coroutine at one enemy; dead slots and missing units are
	/// skipped.
	/// </summary>
	public void SkillMyUnit(int iUnitIndex, int iTarget, EBubble eBulletColor, int iDamage)
	{
		if (m_bMonsterDeath[iTarget])
		{
			return;
		}
		
		if (m_pEnemyUnit.ContainsKey(iTarget) && m_pMyUnit.ContainsKey(iUnitIndex))
		{
			StartCoroutine(m_pMyUnit[iUnitIndex].FireBullet2(m_pEnemyUnit[iTarget], eBulletColor, iDamage, false));
		}
	}
	
	/// <summary>
	/// True if any living enemy's CheckSkillUse returns true for the player units. The random draw
	/// repeats until it hits a slot that holds a player robot, so at least one of slots 0 to 5 must
	/// hold one.
	/// </summary>
	private bool SkillEnemyUnit()
	{
		bool bResult = false;
		for (int i = 0; i < 6; ++i)
		{
		    if (m_bMonsterDeath[i] == false)
		    {
		        if (m_pEnemyUnit.ContainsKey(i))
		        {
		            int iNum = UnityEngine.Random.Range(0, 6);
		            while (m_pMyUnit.ContainsKey(iNum) == false)
		            {
		                iNum = UnityEngine.Random.Range(0, 6);
	                }
		            
		            bool bEnemyCanAttack = m_pEnemyUnit[i].CheckSkillUse(m_pMyUnit);
		            bResult = (bResult || bEnemyCanAttack);
		        }
            }
		}
		return (bResult);
	}
	
	/// <summary>
	/// Each living enemy shoots at a random player robot, with the draw repeated until it hits an
	/// occupied slot from 0 to 5. iDamage carries the damage returned so far into each following
	/// call: if the first enemy returns 30, the second is called with 30. The result is true if any
	/// shot returned damage above 0.
	/// </summary>
	private bool ShotEnemyUnit()
	{
		bool bResult = false;
		int iDamage = 0;
		for (int i = 0; i < 6; ++i)
		{
			if (m_bMonsterDeath[i] == false && m_pEnemyUnit.ContainsKey(i))
			{
				int iNum = UnityEngine.Random.Range(0, 6);
				while (m_pMyUnit.ContainsKey(iNum) == false)
				{
					iNum = UnityEngine.Random.Range(0, 6);
				}
				
				if (m_pMyUnit.ContainsKey(iNum))
				{
					int iTemp = m_pEnemyUnit[i].ShotTarget(m_pBulletManager, m_pMyUnit[iNum], true, iDamage);
					iDamage = iTemp + iDamage;
					
					if (iTemp > 0)
					{
						bResult = true;
					}
				}
			}
		}
		
		return (bResult);
	}
	
	/// <summary>
	/// Gives main bullet type 1 to every player robot whose record colour matches eBubbleColor.
	/// </summary>
	public void SetBubble(EBubble eBubbleColor, int iCount)
	{
		for (int i = 0; i < 6; ++i)
		{
			if (m_tRobotStruct[i].m_eColor == eBubbleColor)
			{
				if (m_pMyUnit.ContainsKey(i))
				{
					m_pMyUnit[i].SetMainBullet(1);
				}
			}
		}
	}
	
	public void ClearBubble()
	{
		for (int i = 0; i < 6; ++i)
		{
			
		}
	}
	
	/// <summary>
	/// Hands the win to Ingame_Manager.Victory.
	/// </summary>
	private void EndGame()
	{
		m_pIngameManager.Victory();
	}
	
	public override void OnChildClick(string ObjectName)
	{
	}
	/// <summary>
	/// Held state of the last reported press; ShowUnitCheck loops while it is true.
	/// </summary>
	bool m_bPress;
	/// <summary>
	/// A press on a child whose name starts with the ten characters BackGround starts a swipe
	/// check; releasing clears m_bPress and ends that check.
	/// </summary>
	public override void OnChildPress(string ObjectName, bool bPressed)
	{
		m_bPress = bPressed;
		if (ObjectName.Length >= 10)
		{
			if (ObjectName.Substring(0, 10) == "BackGround")
			{
				StartCoroutine(ShowUnitCheck());
			}
		}
	}
	
	/// <summary>
	/// Swipe handling: a move of more than 100 pixels to the right of the anchor shows the player
	/// side, and more than 100 to the left shows the enemy side. Each switch moves the anchor to
	/// the current pointer. It is checked every 0.02 seconds while the press lasts and input is
	/// allowed.
	/// </summary>
	private IEnumerator ShowUnitCheck()
	{
		Vector3 vPos                                   = Input.mousePosition;

		while (m_bPress && IsCanInput())
		{
			if (vPos.x + 100.0f < Input.mousePosition.x)
			{
				m_bShowMyUnit = true;
				vPos = Input.mousePosition;
			}

			if (vPos.x > Input.mousePosition.x + 100.0f)
			{
				m_bShowMyUnit = false;
				vPos = Input.mousePosition;
			}

			yield return (StartCoroutine(RUtil._WaitForSecound(0.02f)));
		}

		m_bPress                        = false;
		
		yield break;
	}
	
	#region [오브젝트 관리]
	
	/// <summary>
	/// Returns a smoke object to the pool. A known object is marked free, and a new one is
	/// registered with its InGame_Effect_Smoke component; either way, it is reparented under Pool.
	/// </summary>
	public void PushSmokeObject(GameObject pObject)
	{
		if (m_pEffectSmokeList.ContainsKey(pObject))
		{
			_SmokeStruct pStruct     = m_pEffectSmokeList[pObject];
			pStruct.bUsed               = false;
			m_pEffectSmokeList[pObject] = pStruct;
		}
		else
		{
			_SmokeStruct        pStruct;
			pStruct.pObject             = pObject;
			pStruct.pScript             = pObject.GetComponent<InGame_Effect_Smoke>();
			pStruct.bUsed               = false;
			m_pEffectSmokeList.Add(pObject, pStruct);
		}
		
		pObject.transform.parent = m_pPool;
	}

	/// <summary>
	/// Hands out the first free pooled smoke object, marks it used and starts its animation, or
	/// returns null when all are in use. The method returns right after writing to the dictionary,
	/// so the enumeration never continues after the change.
	/// </summary>
	public void GetSmokeObject(out GameObject pObject)
	{
		foreach (_SmokeStruct pStruct in m_pEffectSmokeList.Values)
		{
			if (pStruct.bUsed == false)
			{
				_SmokeStruct pUsedStruct                = pStruct;
				pUsedStruct.bUsed                       = true;
				m_pEffectSmokeList[pStruct.pObject]     = pUsedStruct;
				pUsedStruct.pScript.StartAnimation();
				pObject                                 = pUsedStruct.pObject;
				return;
			}
		}
		
		pObject                                         = null;
	}
	
	#endregion
	
	public void StopLaserReady()
	{
		m_pLaserReady.StopAnimation();
	}
	
	/// <summary>
	/// Writes the state that Initialize and CreateEnemyUnit read back: the round, then six
	/// semicolon-separated entries per key for decoded life, turn delay, first-skill flag, damage
	/// buff and buff-proof turns, and finally the hack flag. For the unit-based keys an empty slot
	/// is written as 0, except that an empty slot 0 in M_DamageBuff is written as 100. A life entry
	/// might read 120;0;0;45;0;0.
	/// </summary>
	public void SaveScreenInfo()
	{
		GameManager.Instance.m_pSaveManager.SetData("GameRound", m_iGameRound.ToString());

		string strTemp                      = GetMonsterLife(0).ToString();

		for (int i = 1; i < 6; ++i)
		{
			strTemp                         = strTemp + ";" + GetMonsterLife(i).ToString();
		}

		GameManager.Instance.m_pSaveManager.SetData("MonsterLife", strTemp);

		if(m_pEnemyUnit.ContainsKey(0))
		{
			strTemp                         = m_pEnemyUnit[0].m_iDelay.ToString();
		}
		else {
			strTemp                         = "0";
		}

		for (int i = 1; i < 6; ++i)
		{
			if(m_pEnemyUnit.ContainsKey(i))
			{
				strTemp                     = strTemp + ";" + m_pEnemyUnit[i].m_iDelay.ToString();
			}
			else 
			{
				strTemp                     += ";0";
			}
		}
		GameManager.Instance.m_pSaveManager.SetData("MonsterTurn", strTemp);

		if(m_pEnemyUnit.ContainsKey(0))
		{
			strTemp                         = m_pEnemyUnit[0].m_bIsFirstSkillUse ? "1" : "0";
		}
		else
		{
			strTemp                         = "0";
		}

		for (int i = 1; i < 6; ++i)
		{
			if(m_pEnemyUnit.ContainsKey(i))
			{
				strTemp                     = strTemp + ";" + (m_pEnemyUnit[i].m_bIsFirstSkillUse ? "1" : "0");
			}
			else 
			{
				strTemp                     += ";0";
			}
		}
		GameManager.Instance.m_pSaveManager.SetData("M_FirstSkillUse", strTemp);

		if(m_pEnemyUnit.ContainsKey(0))
		{
			strTemp                         = m_pEnemyUnit[0].m_iDamageBuff.ToString();
		}
		else
		{
			strTemp                         = "100";
		}

		for (int i = 1; i < 6; ++i)
		{
			if(m_pEnemyUnit.ContainsKey(i))
			{
				strTemp                     = strTemp + ";" + m_pEnemyUnit[i].m_iDamageBuff.ToString();
			}
			else 
			{
				strTemp                     += ";0";
			}
		}
		GameManager.Instance.m_pSaveManager.SetData("M_DamageBuff", strTemp);

		if(m_pEnemyUnit.ContainsKey(0))
		{
			strTemp                         = m_pEnemyUnit[0].m_iBuffProofTurn.ToString();
		}
		else
		{
			strTemp                         = "0";
		}

		for (int i = 1; i < 6; ++i)
		{
			if(m_pEnemyUnit.ContainsKey(i))
			{
				strTemp                     = strTemp + ";" + m_pEnemyUnit[i].m_iBuffProofTurn.ToString();
			}
			else 
			{
				strTemp                     += ";0";
			}
		}
		GameManager.Instance.m_pSaveManager.SetData("M_BuffProofTurn", strTemp);

		m_iIsUsingHack                      = GetIsUseHack();
		GameManager.Instance.m_pSaveManager.SetData("Use_Hack", m_iIsUsingHack.ToString());
	}

	/// <summary>
	/// Returns 1 if any player unit, the ship included, reports IsUseHack, and in that case also
	/// sets the GameManager hack flag; otherwise it returns 0 and leaves the flag alone.
	/// </summary>
	public int GetIsUseHack()
	{
		bool bUseHack                   = false;

		foreach(var v in m_pMyUnit.Values)
		{
			if(v.IsUseHack())
			{
				bUseHack                = true;

				GameManager.Instance.SetUseHack(true);
				break;
			}
		}

		return bUseHack ? 1 : 0;
	}
	#region [Preload]
	
	GameObject                                  m_pPrefeb_Destroy_Lightning;
	/// <summary>
	/// Each prefab getter below loads its prefab by Resources path on the first call and caches it.
	/// GameDestroy drops eleven of the cached references, and a later call loads those again.
	/// </summary>
	public GameObject GetPrefeb_Destroy_Lightning()
	{
		if(m_pPrefeb_Destroy_Lightning == null)
		{
			m_pPrefeb_Destroy_Lightning                 = Resources.Load("Prefeb/Game/Prefeb_Explosion_DestroyElect") as GameObject;
		}

		return m_pPrefeb_Destroy_Lightning;
	}

	GameObject                                  m_pPrefeb_Explosion_Lightning;
	public GameObject GetPrefeb_Explosion_Lightning()
	{
		if(m_pPrefeb_Explosion_Lightning == null)
		{
			m_pPrefeb_Explosion_Lightning               = Resources.Load("Prefeb/Game/Prefeb_Explosion_Lightning") as GameObject;
		}

		return m_pPrefeb_Explosion_Lightning;
	}

	GameObject                                  m_pPrefeb_Destroy;
	public GameObject GetPrefeb_Destroy()
	{
		if(m_pPrefeb_Destroy == null)
		{
			m_pPrefeb_Destroy                           = Resources.Load("Prefeb/Game/Prefeb_Explosion") as GameObject;
		}

		return m_pPrefeb_Destroy;
	}

	GameObject                                  m_pPrefeb_Piece_Small;
	public GameObject GetPrefeb_Piece_Small()
	{
		if(m_pPrefeb_Piece_Small == null)
		{
			m_pPrefeb_Piece_Small                       = Resources.Load("Prefeb/Game/Prefeb_Piece_Small") as GameObject;
		}

		return m_pPrefeb_Piece_Small;
	}

	GameObject                                  m_pPrefeb_Strike_Blue;
	public GameObject GetPrefeb_Strike_Blue()
	{
		if(m_pPrefeb_Strike_Blue == null)
		{
			m_pPrefeb_Strike_Blue                       = Resources.Load("Prefeb/Game/Prefeb_Blue_Strike") as GameObject;
		}

		return m_pPrefeb_Strike_Blue;
	}

	GameObject                                  m_pPrefeb_Strike_Red;
	public GameObject GetPrefeb_Strike_Red()
	{
		if(m_pPrefeb_Strike_Red == null)
		{
			m_pPrefeb_Strike_Red                        = Resources.Load("Prefeb/Game/Prefeb_Red_Strike") as GameObject;
		}

		return m_pPrefeb_Strike_Red;
	}

	GameObject                                  m_pPrefeb_Strike_Violet;
	public GameObject GetPrefeb_Strike_Violet()
	{
		if(m_pPrefeb_Strike_Violet == null)
		{
			m_pPrefeb_Strike_Violet                     = Resources.Load("Prefeb/Game/Prefeb_Violet_Strike") as GameObject;
		}

		return m_pPrefeb_Strike_Violet;
	}

	GameObject                                  m_pPrefeb_DropItem;
	public GameObject GetPrefeb_DropItem()
	{
		if(m_pPrefeb_DropItem == null)
		{
			m_pPrefeb_DropItem                          = Resources.Load("Prefeb/Game/InGame_DropItem") as GameObject;
		}

		return m_pPrefeb_DropItem;
	}

	GameObject                                  m_pPrefeb_Explosion_Bazuka;
	public GameObject GetPrefeb_Explosion_Bazuka()
	{
		if(m_pPrefeb_Explosion_Bazuka == null)
		{
			m_pPrefeb_Explosion_Bazuka                  = Resources.Load("Prefeb/Game/Prefeb_Explosion_Bazuka") as GameObject;
		}

		return m_pPrefeb_Explosion_Bazuka;
	}

	GameObject                                  m_pPrefeb_Smoke;
	public GameObject GetPrefeb_Smoke()
	{
		if(m_pPrefeb_Smoke == null)
		{
			m_pPrefeb_Smoke                             = Resources.Load("Prefeb/Game/Prefeb_Smoke") as GameObject;
		}

		return m_pPrefeb_Smoke;
	}

	GameObject                                  m_pPrefeb_ShipMissile;
	public GameObject GetPrefeb_ShipMissile()
	{
		if(m_pPrefeb_ShipMissile == null)
		{
			m_pPrefeb_ShipMissile                       = Resources.Load("Prefeb/Game/Prefab_Explosion_Ship_Missile") as GameObject;
		}

		return m_pPrefeb_ShipMissile;
	}

	GameObject                                  m_pPrefeb_Eject_ShipMissile;
	public GameObject GetPrefeb_Eject_ShipMissile()
	{
		if(m_pPrefeb_Eject_ShipMissile == null)
		{
			m_pPrefeb_Eject_ShipMissile                 = Resources.Load("Prefeb/Game/Prefeb_Eject_Ship_Missile") as GameObject;
		}

		return m_pPrefeb_Eject_ShipMissile;
	}

	GameObject                                  m_pPrefeb_Effect_Buff;
	public GameObject GetPrefeb_Effect_Buff()
	{
		if(m_pPrefeb_Effect_Buff == null)
		{
			m_pPrefeb_Effect_Buff                 = Resources.Load("Prefeb/Game/Prefeb_Effect_Buff") as GameObject;
		}

		return m_pPrefeb_Effect_Buff;
	}

	/// <summary>
	/// Loads most prefabs one per frame, raising m_fPer step by step from 0 to 1. The Destroy and
	/// Strike_Violet getters are not called here, so those prefabs load on first use.
	/// </summary>
	public IEnumerator _Preload()
	{
		m_fPer = 0.0f;
		
		GetPrefeb_Destroy_Lightning();
		m_fPer = 0.1f;
		yield return new WaitForEndOfFrame();
		GetPrefeb_Explosion_Lightning();
		m_fPer = 0.2f;
		yield return new WaitForEndOfFrame();
		GetPrefeb_Eject_ShipMissile();
		m_fPer = 0.3f;
		yield return new WaitForEndOfFrame();
		GetPrefeb_Piece_Small();
		m_fPer = 0.4f;
		yield return new WaitForEndOfFrame();
		GetPrefeb_Strike_Blue();
		m_fPer = 0.5f;
		yield return new WaitForEndOfFrame();
		GetPrefeb_Strike_Red();
		m_fPer = 0.6f;
		yield return new WaitForEndOfFrame();
		GetPrefeb_DropItem();
		m_fPer = 0.7f;
		yield return new WaitForEndOfFrame();
		GetPrefeb_Explosion_Bazuka();
		m_fPer = 0.8f;
		yield return new WaitForEndOfFrame();
		GetPrefeb_Smoke();
		m_fPer = 0.9f;
		yield return new WaitForEndOfFrame();
		GetPrefeb_ShipMissile();
		m_fPer = 0.95f;
		yield return new WaitForEndOfFrame();
		GetPrefeb_Eject_ShipMissile();
		m_fPer = 0.98f;
		yield return new WaitForEndOfFrame();
		GetPrefeb_Effect_Buff();
		m_fPer = 1.0f;
		
		yield break;
	}
	public void AttackAllEffect(int iIndex)
	{
	}
	
	/// <summary>
	/// Drops the cached prefab references; Strike_Violet and Effect_Buff keep theirs.
	/// </summary>
	public void GameDestroy()
	{
		m_pPrefeb_Destroy_Lightning                 = null;
		m_pPrefeb_Explosion_Lightning               = null;
		m_pPrefeb_Destroy                           = null;
		m_pPrefeb_Strike_Red                        = null;
		m_pPrefeb_Strike_Blue                       = null;
		m_pPrefeb_Piece_Small                       = null;
		m_pPrefeb_DropItem                          = null;
		m_pPrefeb_Explosion_Bazuka                  = null;
		m_pPrefeb_Smoke                             = null;
		m_pPrefeb_ShipMissile                       = null;
		m_pPrefeb_Eject_ShipMissile                 = null;
	}
	
	#endregion
	
	/// <summary>
	/// Recursively sums GetBeforeAttack over player slots iIndex to 5, counting empty slots as 0:
	/// slots 0 and 2 holding 100 and 50 give 150.
	/// </summary>
	private int GetTotalBeforeBulletPower(int iIndex = 0)
	{
		if(iIndex >= 6)
		{
			return (0);
		}
		
		if (m_pMyUnit.ContainsKey(iIndex))
		{
			return (m_pMyUnit[iIndex].GetBeforeAttack() + GetTotalBeforeBulletPower(iIndex + 1));
		}
		else 
		{
			return (0 + GetTotalBeforeBulletPower(iIndex + 1));
		}
	}

	/// <summary>
	/// Fixed mask applied to the stored monster lives.
	/// </summary>
	private int GetXORData()
	{
		return 478934783;
	}

	/// <summary>
	/// Stores the life XORed with the mask, so m_iMonsterLife never holds the plain value and
	/// should be read only through GetMonsterLife. With mask M, a life of 120 is stored as 120 ^ M.
	/// </summary>
	private void SetMonsterLife(int iIndex, int iHp)
	{
		m_iMonsterLife[iIndex] = iHp ^ GetXORData();
	}

	/// <summary>
	/// XOR with the same mask restores the value: (120 ^ M) ^ M is 120. A slot that was never
	/// written decodes to M rather than to 0.
	/// </summary>
	public int GetMonsterLife(int iIndex)
	{
		return m_iMonsterLife[iIndex] ^ GetXORData();
	}
}

/*
 * Runs one battle scene, from loading its assets to saving or ending it. OnStart starts two
 * coroutines: one polls the Escape key, and InitializeGame loads atlases, finds the child managers
 * and waits for GameManager. InitializeGame then preloads monster and party atlases, sets up the
 * managers and finally sets m_bInitialize. During play, other objects call the public methods to
 * forward skill, buff, enhance and dark-bubble requests to the screen, bubble, HUD and buff
 * managers. GameEnd, reached through Abort or Victory, clears the bullet cache, tears down the
 * screen manager and destroys this object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Ingame_Manager : UISceneBase
{
	public Ingame_PopupManager	m_pPopupManager;
	public Ingame_ScreenManager	m_pScreenManager;
	public Ingame_BubbleManager m_pBubbleManager;
	public Ingame_HUDManager	m_pHUDManager;
	public Ingame_BuffManager	m_pBuffManager;

	/// <summary>
	/// Half the screen size, set once in InitializeGame; until then it is zero, so
	/// GetScreenMousePos only scales the raw mouse position.
	/// </summary>
	private static Vector3		vScreen;

	// Fields
	public int GameUse_____________________________;
	private GameObject		m_pBallParent;
	private GameObject		m_pPrefeb_DamageNum;
	public GameObject		m_pBallPrefeb;

	//-------------------------------------------
	// Information
	public bool ___In_Game_Info__________________________________;
	public float										m_fASkill_ReduceDamagePer;
	public int											m_iDamageCancelColor;//무시
	public Ingame_Party_ChildScript						m_pNowSkillUseUnit;
	public int											m_iNowShipSkillNum;
	public int											m_iNowAttribute;
	public int											m_fASkill_ReduceDamageFixed;
	
	/// <summary>
	/// Set true only as the last step of InitializeGame, after every manager has been set up and
	/// the game has started.
	/// </summary>
	public bool											m_bInitialize;
	
	/// <summary>
	/// Cache of bullet prefabs loaded from Resources, keyed by prefab name; GameEnd clears it.
	/// </summary>
	public Dictionary<string, GameObject> m_mapBulletPrefeb			= new Dictionary<string, GameObject>();
	public EBubble	m_eCantuseBubble1	= EBubble.eBubble_None;
	public EBubble	m_eCantuseBubble2	= EBubble.eBubble_None;
	public EBubble	m_eCantuseBubble3	= EBubble.eBubble_None;
	/// <summary>
	/// Records whether SetDarkBubble is in effect, so OffDarkBubble calls the bubble manager only
	/// once per activation.
	/// </summary>
	private	bool	m_bDarkBuff	= false;

	/// <summary>
	/// Colony conditions of the selected dungeon, keyed by condition type and rebuilt at the start
	/// of InitializeGame.
	/// </summary>
	private Dictionary<int, _TColonyCondition> m_pMapColonyCondition = new Dictionary<int, _TColonyCondition>();

	/// <summary>
	/// Loads from Resources/Prefeb/Game only on the first request for a name. A failed load is
	/// logged and stored as null, so later calls for that name return null without loading again.
	/// </summary>
	public GameObject GetBulletPrefeb(string strBulletName)
	{
		GameObject pTemp = null;

		if(m_mapBulletPrefeb.ContainsKey(strBulletName))
		{
			return m_mapBulletPrefeb[strBulletName];
		}

		pTemp = Resources.Load("Prefeb/Game/" + strBulletName) as GameObject;

		if(pTemp == null) Debug.Log(strBulletName + " is NULL "); 
		
		m_mapBulletPrefeb.Add(strBulletName, pTemp);

		return pTemp;
	}
	/// <summary>
	/// Loads the damage-number prefab on first use and returns the same reference afterwards.
	/// </summary>
	public GameObject GetPrefeb_DamageNum()
	{
		if (m_pPrefeb_DamageNum == null)
		{
			m_pPrefeb_DamageNum = Resources.Load("Prefeb/Game/InGame_DamageNumber") as GameObject;
		}
		return m_pPrefeb_DamageNum;
	}

	/// <summary>
	/// Atlases already fetched from asset bundles, keyed by atlas name; it is filled by
	/// _ResourceLoad and GetPreLoadAtlas.
	/// </summary>
	private Dictionary<string, UIAtlas> m_mapIngame_Atlas			= new Dictionary<string, UIAtlas>();

	/// <summary>
	/// Checks the key about every 0.01 s for as long as this object lives. Back is handled only
	/// while the bubble manager accepts mouse input and its time check is off. After a press the
	/// loop waits 0.5 s, so a held Escape key does not fire back several times in a row.
	/// </summary>
	private IEnumerator KeyUpdate()
	{
		while(true)
		{
			if(Input.GetKey(KeyCode.Escape) && m_pBubbleManager.IsCanMouseInput() && !m_pBubbleManager.IsCheckTime())
			{
				m_pPopupManager.BackButtonClick();

				yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
			}

			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
	}
	
	public void LoseCheck()
	{
		m_pPopupManager.ShowGameOver();
	}

	/// <summary>
	/// Ends the scene without a result screen; GameEnd runs before GameManager is told.
	/// </summary>
	public void Abort()
	{
		GameEnd();
		InfoMyChar.m_bShowResult = false;
		GameManager.Instance.Abort();
	}

	/// <summary>
	/// Turns off the loading circle, asks for the result screen and tears the scene down before
	/// GameManager handles the victory.
	/// </summary>
	public void Victory()
	{
		GameManager.Instance.ShowLoadingCicle(0, 0, 0, false);
		InfoMyChar.m_bShowResult = true;
		GameEnd();
		GameManager.Instance.Victory();
	}

	// Enable Event of UIScene
	public override void OnStart()
	{
		// The integer overload of Random.Range excludes its upper bound, so this gives 0 or 1: 0
		// plays Game2 and 1 plays Game1.
		int iBgmIndex = UnityEngine.Random.Range( 0, 2 );
		switch( iBgmIndex )
		{
		case 0:
			GameManager.Instance.PlayBGM(BGMManager.eBGMList.eBGM_Game2);
			break;
		default:
			GameManager.Instance.PlayBGM(BGMManager.eBGMList.eBGM_Game1);
			break;
		}

		GameManager.Instance.m_pLocalizeManager.SetFont( this.gameObject );
		StartCoroutine(KeyUpdate());
		StartCoroutine(InitializeGame());
	}

	/// <summary>
	/// Fetches the atlas at once from the "ingame_images" bundle when it is not cached. The return
	/// value of GetAtlas is not checked, so whatever it sets, null included, is cached under that
	/// name.
	/// </summary>
	public UIAtlas GetPreLoadAtlas(string strAtlasName)
	{
		if(strAtlasName == null) return null;
		if(m_mapIngame_Atlas.ContainsKey(strAtlasName))
		{
			return m_mapIngame_Atlas[strAtlasName];
		}
		else
		{
			UIAtlas atlas = null;
			GameManager.Instance.m_pABManager.GetAtlas("ingame_images",strAtlasName, out atlas);
			m_mapIngame_Atlas.Add(strAtlasName, atlas);

			return atlas;
		}
	}

	/// <summary>
	/// Unlike GetPreLoadAtlas, this retries GetAtlas every 0.01 s until it succeeds and only then
	/// caches the atlas. Names already cached are skipped, but the short wait at the end runs
	/// either way.
	/// </summary>
	public IEnumerator _ResourceLoad(string strBundleName, string strAtlasName)
	{
		if(!m_mapIngame_Atlas.ContainsKey(strAtlasName))
		{
			UIAtlas atlas = null;
			while(!GameManager.Instance.m_pABManager.GetAtlas(strBundleName, strAtlasName, out atlas))
			{
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
			m_mapIngame_Atlas.Add(strAtlasName, atlas);
		}

		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
	}

	// Initialize Ingame
	private IEnumerator InitializeGame()
	{
		m_pMapColonyCondition.Clear();
		List<_TColonyCondition> pListColonyCondition = Info.GetColonyManager().GetColonyCondition(InfoMyChar.GetSelectDungeonIndex());
		// When two conditions share a type, the later one in the list replaces the earlier one.
		foreach (_TColonyCondition tData in pListColonyCondition)
		{
			if (m_pMapColonyCondition.ContainsKey(tData.m_iConditionType))
			{
				m_pMapColonyCondition.Remove(tData.m_iConditionType);
			}
			m_pMapColonyCondition.Add(tData.m_iConditionType, tData);
		}

		// 시간 저장해 둔 것을 false로 초기화 해준다.
		_TLeaderSkill_ZDUse.m_bIsUsable = false;

		GameManager.Instance.m_pSoundManager.PreLoadIngameSound();

		yield return StartCoroutine(_ResourceLoad("ingame_images","InGame_Bullet01"));
		yield return StartCoroutine(_ResourceLoad("ingame_images","InGame_Effect01"));
		yield return StartCoroutine(_ResourceLoad("ingame_images","InGame_Effect02"));
		yield return StartCoroutine(_ResourceLoad("lobby_operator","Pilot_Battle01"));
		yield return StartCoroutine(_ResourceLoad("ingame_robot_1","Battle_Ship01"));

		m_pBallPrefeb = Resources.Load("Prefeb/Game/Bubble/Prefeb_Bubble") as GameObject;

		// The managers are found by path under this object. They must exist before SceneInitialize
		// and KeyUpdate use them.
		m_pScreenManager	= transform.Find("Main/Camera/Anchor/Panel_Screen").GetComponent<Ingame_ScreenManager>();
		m_pBubbleManager	= transform.Find("Main/Camera/Anchor/Panel_Bubble").GetComponent<Ingame_BubbleManager>();
		m_pHUDManager		= transform.Find("Main/Camera/Anchor/Panel_HUD").GetComponent<Ingame_HUDManager>();
		m_pPopupManager		= transform.Find("Main/Camera/Anchor/Panel_Popup").GetComponent<Ingame_PopupManager>();
		m_pBuffManager		= m_pHUDManager.transform.Find("PlayerBuff").GetComponent<Ingame_BuffManager>();
		Info.ResizingSprite(gameObject);
		vScreen.x = Screen.width / 2f;
		vScreen.y = Screen.height / 2f;
		vScreen.z = 0;

		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

		// Starts the battle through GameManager only if it is not ready yet, then polls until
		// CheckInitialize reports true.
		if(!GameManager.Instance.CheckInitialize())
		{
			GameManager.Instance.OnBattleStartButtonClick(null, false);
		}

		while(!GameManager.Instance.CheckInitialize())
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}

		Debug.Log("InfoMyChar.Info_IsGameLoad = " + InfoMyChar.Info_IsGameLoad );

		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

		// Background Resource Load
		_TColony tColoy = Info_GameManager.Instance.m_pColony_Manager.GetColonyData_Data(InfoMyChar.GetSelectDungeonIndex());	// 백그라운드

		yield return StartCoroutine(_ResourceLoad("ingame_background",tColoy.m_strBackgroundAtlas));
		
		// 몬스터 프리로드
		for (int iMonsterGroup = 0; iMonsterGroup < 10; iMonsterGroup++)//정상적인 인덱스가 들어 온 몬스터 그룹 모두
		{
			for (int iMonsterIndex = 0; iMonsterIndex < GameManager.m_listDungeonMonster[iMonsterGroup].Count; iMonsterIndex++)//해당 그룹의 정상들어온 인덱스 몬스터 갯 수
			{
				_TInfo_Dungeon_Monster tMonster = Info.GetInGameManager().GetDungeon_MonsterInfo(GameManager.m_listDungeonMonster[iMonsterGroup][iMonsterIndex]);
				_TSpriteRobot tSpriteRobo = Info.GetRobotManager().GetSpriteRobot(tMonster.m_iSpriteIndex);

				yield return StartCoroutine(_ResourceLoad("ingame_robot_1", tSpriteRobo.m_strIngameAtlas));
			}
		}

		// A new battle takes the robots from the five selected party slots plus the friend's
		// robot. A resumed game reads six saved party entries instead.
		if (!InfoMyChar.Info_IsGameLoad)
		{ 
			// Robot Resource Load
			for(int i=0 ; i<5 ; ++i)
			{
				_TInventoryRobot tRobot = InfoMyChar.GetRobotData(InfoMyChar.GetSelectPartyBoxIndex(i));
				
				if(tRobot.m_iRobotIndex > 0)
				{
					_TSpriteRobot tSpriteRobo = Info.GetRobotManager().GetSpriteRobot(tRobot.m_iRobotIndex);
					yield return StartCoroutine(_ResourceLoad("ingame_robot_1",tSpriteRobo.m_strIngameAtlas));
				}
			}

			// Friend Robot Resource Load
			{
				_TInfoRobot tRobot = InfoMyChar.Info_Friend_Data.m_tRobot.GetRobotInfo();
				
				if(tRobot.m_iIndex > 0)
				{
					_TSpriteRobot tSpriteRobo = Info.GetRobotManager().GetSpriteRobot(tRobot.m_iIndex);
					yield return StartCoroutine(_ResourceLoad("ingame_robot_1",tSpriteRobo.m_strIngameAtlas));
				}
			}
		}
		else
		{
			// Robot Resource Load
			for(int i=0 ; i<6 ; ++i)
			{
				string strLoad = string.Empty;
				int iIndex = 0;
				// A saved entry is skipped if it is missing, if its first character is "X", or if
				// the text before its first ';' is not an integer. For example, "12;..." gives
				// index 12. If there is no ';', the cut gives an empty string and the entry is
				// skipped.
				if(!GameManager.Instance.m_pSaveManager.GetParty(i, out strLoad))
					continue;

				if(strLoad.Substring(0,1) == "X")
					continue;

				int iSubStringIndex = 0;
				for (int k = 0; k < strLoad.Length; ++k)
				{
					if(strLoad[k] == ';')
					{
						iSubStringIndex = k;
						break;
					}
				}

				strLoad = strLoad.Substring(0,iSubStringIndex);
				if(!int.TryParse(strLoad, out iIndex))
					continue;
				
				if(iIndex > 0)
				{
					_TSpriteRobot tSpriteRobo = Info.GetRobotManager().GetSpriteRobot(iIndex);
					yield return StartCoroutine(_ResourceLoad("ingame_robot_1",tSpriteRobo.m_strIngameAtlas));
				}
			}
		}

		GameManager.Instance.m_pABManager.ReadAsset("ingame_images");	// 최종적으로 사용하는 ingame_images만 읽는다.

		// Each manager is set up in turn, with a short wait after each step.
		m_pBubbleManager.SceneInitialize();
		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

		m_pHUDManager.SceneInitialize();
		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

		m_pPopupManager.RefreshOption();
		yield return StartCoroutine(RUtil._WaitForSecound(0.01f));

		yield return StartCoroutine(m_pScreenManager._Preload());

		#region Check if GameLoad, Initialize and SceneGameStart
		// Saved party settings are restored before SceneInitialize, so the screen manager starts
		// from the loaded state. The load flag is cleared afterwards, so a later battle starts
		// fresh.
		if (InfoMyChar.Info_IsGameLoad)
		{
			Ingame_Load();
		}
		
		m_pScreenManager.SceneInitialize();
		m_pScreenManager.SceneGameStart();


		if(InfoMyChar.m_bIsTutorialDungeon == true)
		{
            //=======================================
            Transform m_pTutorial_Anchor = transform.Find("TutorialBase/Camera/Tutorial_Anchor");
			// The tutorial prefab is put under the tutorial anchor with its local position and
			// scale reset. Outside the tutorial, the whole TutorialBase object is destroyed.
			GameObject pBaseObj = Resources.Load("Prefeb/Tutorial/Prefeb_Tutorial_Base") as GameObject;
			GameObject pTutorial = Instantiate(pBaseObj) as GameObject;
			pTutorial.transform.parent		= m_pTutorial_Anchor;
			pTutorial.transform.localPosition 		= Vector3.zero;
			pTutorial.transform.localScale	= Vector3.one;
			pTutorial.SetActive(true);
		}
		else
		{
            //================================================================
            Destroy(transform.Find("TutorialBase").gameObject);
		}

		InfoMyChar.Info_IsGameLoad = false;

		#endregion

		GameManager.Instance.SetLoadingPer(1.0f);
		m_bInitialize = true;
	}

	/// <summary>
	/// Returns the mouse offset from the screen centre divided by Info.fScaleRate. For example, on
	/// a 1280x720 screen with a scale rate of 1, a click at (740, 360) gives (100, 0, 0).
	/// </summary>
	public static Vector3 GetScreenMousePos()
	{
		return (Input.mousePosition - vScreen) / Info.fScaleRate;
	}

	public void SetDarkBubble()
	{
		m_bDarkBuff	= true;
		m_pBubbleManager.SetDarkBubble();
	}
	/// <summary>
	/// Does nothing unless SetDarkBubble was called, so repeated calls are harmless.
	/// </summary>
	public void OffDarkBubble()
	{ 
		if(m_bDarkBuff	== true)
		{
			m_bDarkBuff	= false;
			m_pBubbleManager.OffDarkBubble();
		}
	}
	/// <summary>
	/// In test mode a fixed TestShot(6) stands in for the normal shot check. The HUD check runs in
	/// both cases.
	/// </summary>
	public void EndPuzzleCheck()
	{
		if(Info.GetTestMode())
		{
			m_pScreenManager.TestShot(6);
		}
		else
		{
			m_pScreenManager.CheckShot();
		}
		m_pHUDManager.EndPuzzleCheck();
	}
	
	//=======================================
	public void SkillUse(int iIndex, EBubble eBulletColor, int iDamage)
	{
		m_pScreenManager.UseAllAttackSkill(iIndex, eBulletColor, iDamage);
	}
	


	// Skill Controll
	public int GetEnemyType(int iIndex)
	{
		// Returns -1 for a slot whose monster is dead; otherwise it returns the unit's type.
		if(m_pScreenManager.m_bMonsterDeath[iIndex]) return -1;
		else return m_pScreenManager.m_pEnemyUnit[iIndex].GetUnitType();
	}
	public int GetEnemyAttribute(int iIndex)
	{
		if(m_pScreenManager.m_bMonsterDeath[iIndex]) return -1;
		else return m_pScreenManager.m_pEnemyUnit[iIndex].GetUnitAttribute();
	}
	/// <summary>
	/// Red, Blue and Green form a cycle in which Blue beats Red, Green beats Blue and Red beats
	/// Green. Yellow and Violet map to each other, and every other value gives None.
	/// </summary>
	public int GetStrongerAttributeThanThis(int iAttribute)
	{
		switch((EBubble)iAttribute)
		{
		case EBubble.eBubble_Red:
			return (int)EBubble.eBubble_Blue;
		case EBubble.eBubble_Blue:
			return (int)EBubble.eBubble_Green;
		case EBubble.eBubble_Green:
			return (int)EBubble.eBubble_Red;
		case EBubble.eBubble_Yellow:
			return (int)EBubble.eBubble_Violet;
		case EBubble.eBubble_Violet:
			return (int)EBubble.eBubble_Yellow;
		default:
			return (int)EBubble.eBubble_None;
		}
	}
	/// <summary>
	/// This is the reverse of the three-colour cycle in GetStrongerAttributeThanThis, so Red gives
	/// Green. Yellow and Violet again map to each other, the same as in the stronger lookup.
	/// </summary>
	public int GetWeakerAttributeThanThis(int iAttribute)
	{
		switch((EBubble)iAttribute)
		{
		case EBubble.eBubble_Red:
			return (int)EBubble.eBubble_Green;
		case EBubble.eBubble_Blue:
			return (int)EBubble.eBubble_Red;
		case EBubble.eBubble_Green:
			return (int)EBubble.eBubble_Blue;
		case EBubble.eBubble_Yellow:
			return (int)EBubble.eBubble_Violet;
		case EBubble.eBubble_Violet:
			return (int)EBubble.eBubble_Yellow;
		default:
			return (int)EBubble.eBubble_None;
		}
	}
	/// <summary>
	/// For each of the six party slots with a robot, the enhance percent is set when either colour
	/// or either type field equals iAttribute. Empty slots, with index 0, are skipped.
	/// </summary>
	public void SetEnableAttributeEnhance(int iAttribute, float fPer)
	{
		for(int i = 0 ; i < 6 ; i++)
		{
			if(m_pHUDManager.m_pParty.GetParty(i).m_tRobot.m_iIndex == 0)
                continue;

			if( m_pHUDManager.m_pParty.GetParty(i).m_tRobot.m_iColor1 == iAttribute ||
			    m_pHUDManager.m_pParty.GetParty(i).m_tRobot.m_iColor2 == iAttribute ||
			    m_pHUDManager.m_pParty.GetParty(i).m_tRobot.m_iType1 == iAttribute ||
			    m_pHUDManager.m_pParty.GetParty(i).m_tRobot.m_iType2 == iAttribute)
			{
				m_pHUDManager.m_pParty.GetParty(i).m_bIsEnhanced = true;
				m_pHUDManager.m_pParty.GetParty(i).m_fEnhancePer = fPer;
			}
		}
	}

	//============================================
	public void SetEnableAttributeEnhanceByShip(int iAttribute, float fPer)
	{
		for(int i = 0 ; i < 6 ; i++)
		{
			if(m_pHUDManager.m_pParty.GetParty(i).m_tRobot.m_iIndex == 0)
				continue;
			
			if( m_pHUDManager.m_pParty.GetParty(i).m_tRobot.m_iColor1 == iAttribute ||
			   m_pHUDManager.m_pParty.GetParty(i).m_tRobot.m_iColor2 == iAttribute ||
			   m_pHUDManager.m_pParty.GetParty(i).m_tRobot.m_iType1 == iAttribute ||
			   m_pHUDManager.m_pParty.GetParty(i).m_tRobot.m_iType2 == iAttribute)
			{
				m_pHUDManager.m_pParty.GetParty(i).m_bIsEnhancedByShip = true;
				m_pHUDManager.m_pParty.GetParty(i).m_fEnhancePerByShip = fPer;
			}
		}
	}

	/// <summary>
	/// Cancels the player's buffs first, then those of every enemy unit held by the screen manager.
	/// </summary>
	public void ResetAllBuff()
	{
		print("버프해제 ");
		m_pBuffManager.CancelAllBuff();
		foreach(InGame_Unit Unit in m_pScreenManager.m_pEnemyUnit.Values)
		{
			Unit.CancelAllBuff();
		}
	}

	/// <summary>
	/// Returns true as soon as any player buff entry or enemy buff entry is true, and false if both
	/// lists are empty or all false.
	/// </summary>
	public bool IsUseBuff()
	{
		bool bIsUse=false;
		
		for(int i=0;i<m_pHUDManager.m_listPlayerBuff.Count;i++)
		{
			bIsUse = m_pHUDManager.m_listPlayerBuff[i];
			if(bIsUse) break;
		}

		if(!bIsUse)
		{
			for(int i=0;i<m_pHUDManager.m_listEnemyBuff.Count;i++)
			{
				bIsUse = m_pHUDManager.m_listEnemyBuff[i];
				if(bIsUse) break;
			}
		}
		
		return bIsUse;
	}

	//==================================================
	public void SetMultiComboEnhance(int iNum, float fPer)
	{
		m_pHUDManager.m_iComboEnhanceNum	= iNum;
		m_pHUDManager.m_fComboEnhancePer	= fPer;
	}

	//==================================================
	public void SetMultiColorEnhance(int iNum, float fPer)
	{
		m_pHUDManager.m_iMultiColorEnhanceNum	= iNum;
		m_pHUDManager.m_fMultiColorEnhancePer	= fPer;
	}

	/// <summary>
	/// Clears both enhance flags on all six slots, whether or not a robot is present; the stored
	/// percents are left as they are. It also resets entry 4 of the player buff list and the three
	/// HUD skill flags.
	/// </summary>
	public void SetDisableAttributeEnhance()
	{
		for(int i = 0 ; i < 6 ; i++)
		{
			m_pHUDManager.m_pParty.GetParty(i).m_bIsEnhanced = false;
			m_pHUDManager.m_pParty.GetParty(i).m_bIsEnhancedByShip = false;
		}

		m_pHUDManager.m_listPlayerBuff[4]	= false;
		
		//======================
		m_pHUDManager.m_bSkill_SHIP_TYPE_ENH = false;
		m_pHUDManager.m_bSkill_NUM_COMBO_ATK_PER = false;
		m_pHUDManager.m_bSkill_NUM_TYPE_ATK_PER = false;
	}

	// 버블 강화 공격타입 변경
	public void SetCoreEnhance(int iAttribute)
	{
		// Goes through 24 bubble slots and enhances each bubble whose image value equals
		// iAttribute.
		for(int i=0; i<24; ++i)
		{
			if((int)m_pBubbleManager.GetBubble()[i].m_pScript.m_eBubbleImage == iAttribute)
			{
				m_pBubbleManager.GetBubble()[i].m_bIsEnhanced = true;
				m_pBubbleManager.GetBubble()[i].m_pScript.SetEnhance(true);
			}
		}
	}

	/// <summary>
	/// Returns true if at least one bubble of that image among the 24 slots is not yet enhanced.
	/// </summary>
	public bool GetIsAbleToEnhance(int iAttribute)
	{
		for(int i=0; i<24; ++i)
		{
			if((int)m_pBubbleManager.GetBubble()[i].m_pScript.m_eBubbleImage == iAttribute)
			{
				if(!m_pBubbleManager.GetBubble()[i].m_bIsEnhanced)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The screen manager is torn down and the money-count sound is stopped before this object is
	/// destroyed.
	/// </summary>
	public void GameEnd()
	{
		m_mapBulletPrefeb.Clear();
		m_pScreenManager.GameDestroy();
		
		// MP_ITEM_  이펙트 사운드 정지
		GameManager.Instance.m_pSoundManager.Stop("Effect_MoneyCount");
		
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Tutorial dungeons are never saved. The BattleStart flag and the party, bubble and screen
	/// state are written first, and SaveData is called last.
	/// </summary>
	public void Ingame_Save(bool bBattleStart)
	{
		if(InfoMyChar.m_bIsTutorialDungeon == true)
		{
			return;
		}

		if(bBattleStart)
		{
			GameManager.Instance.m_pSaveManager.SetData("BattleStart","1");
		}
		else
		{
			GameManager.Instance.m_pSaveManager.SetData("BattleStart","0");
		}
		
		m_pHUDManager.SavePartySetting();
		m_pBubbleManager.SaveBubbleSetting();
		m_pScreenManager.SaveScreenInfo();

		GameManager.Instance.m_pSaveManager.SaveData();
	}
	public void Ingame_Load()
	{
		m_pHUDManager.LoadPartySetting();
	}

	/// <summary>
	/// These look up the conditions collected in InitializeGame. GetDungeonConditionByType returns
	/// the default value when the type is absent.
	/// </summary>
	public bool GetDungeonHasConditionType(int iType)
	{
		return m_pMapColonyCondition.ContainsKey(iType);
	}

	public _TColonyCondition GetDungeonConditionByType(int iType)
	{
		if (m_pMapColonyCondition.ContainsKey(iType))
		{
			return m_pMapColonyCondition[iType];
		}
		else
		{
			return default(_TColonyCondition);
		}
	}
}

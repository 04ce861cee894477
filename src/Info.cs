/*
 * Gathers static helpers used across the game: accessors for the managers held by
 * Info_GameManager.Instance, first-run PlayerPrefs defaults, level and experience conversion,
 * bubble-colour damage and naming tables, skill component factories, bonus lookups for the
 * selected operator, and fixed limits. Every member is static, and the only shared state is the
 * InitGame guard, a scale field and three shared "empty" records that the empty getters hand out.
 * The skill factories rely on a scene object named ActiveSkill. For a ship owner, GetActiveSkill
 * parents under ActiveSkill/Member_BattleShip, so GetActiveSkill_Ship must have created that
 * object first. Every operator lookup goes through the currently selected captain's operator data.
 */
using UnityEngine;
using System;

/// <summary>
/// 게임에서 가장 기본이 되는 것들을 모은 공용 정보 모듈이다.
/// </summary>
public class Info : MonoBehaviour {
	/// <summary>
	/// Guard for InitGame, so its defaults are applied at most once per process.
	/// </summary>
	private static bool bInitGame = false;
	public static float fScaleRate = 1.0f;
	/// <summary>
	/// Shared placeholder records. The Get*Empty* methods below return these same static instances
	/// instead of building new ones.
	/// </summary>
	public static _TInventoryRobot tEmptyInventory = new _TInventoryRobot(true);
	public static _TFriendList tEmptyFriend = new _TFriendList(true);
	public static _TInfoRobot tEmptyRobotStruct = new _TInfoRobot();

	/// <summary>
	/// 외부에서 각종 매니저들에 접근하기 위해 만든 Get 함수들이다.
	/// </summary>
	public static Info_InGame_Manager GetInGameManager() {
		// Each manager getter reads a field of Info_GameManager.Instance at call time. Callers get
		// whatever that singleton holds at that moment; nothing here caches or creates a manager.
		return Info_GameManager.Instance.m_pInGame_Manager;
	}

	public static Info_Robot_Manager GetRobotManager() {
		return Info_GameManager.Instance.m_pRobotManager;
	}

	public static Info_Skill_Manager GetSkillManager() {
		return Info_GameManager.Instance.m_pSkillManager;
	}

	public static Info_Colony_Manager GetColonyManager() {
		return Info_GameManager.Instance.m_pColony_Manager;
	}

	public static Info_Event_Manager GetEventManager() {
		return Info_GameManager.Instance.m_pEventManager;
	}

	public static Info_Title_Manager GetTitleManager() {
		return Info_GameManager.Instance.m_pTitle_Manager;
	}

	/// <summary>
	/// 현재는 BGM/Effect 여부, 전투 시 스킬명/속성 아이콘 표시 여부 등을 Init한다.
	/// </summary>
	public static void InitGame() {
		// Later calls return at once, so the PlayerPrefs checks run only on the first call.
		if (bInitGame == true)
			return;

		bInitGame = true;

		// Each setting is written only when its key is missing, so a value the player already
		// changed is kept and only a fresh install gets the default of 1.
		if (!PlayerPrefs.HasKey("Sound_BGM"))
			PlayerPrefs.SetInt("Sound_BGM", 1);

		if (!PlayerPrefs.HasKey("Sound_Effect"))
			PlayerPrefs.SetInt("Sound_Effect", 1);

		if (!PlayerPrefs.HasKey("Ingame_Show_Skill_Question"))
			PlayerPrefs.SetInt("Ingame_Show_Skill_Question", 1);

		if (!PlayerPrefs.HasKey("Ingame_Show_Attrib_Sprite"))
			PlayerPrefs.SetInt("Ingame_Show_Attrib_Sprite", 1);

		if (!PlayerPrefs.HasKey("New_ZM_Effect"))
			PlayerPrefs.SetInt("New_ZM_Effect", 1);
	}

	/// <summary>
	/// 실제로는 단순 로그를 출력한다.
	/// </summary>
	public static void MessageBox(string strMessage) {
		Debug.Log(strMessage);
	}

	/// <summary>
	/// 실제로는 단순 로그를 출력한다.
	/// </summary>
	public static void MessageBox(string strTitle, string strMessage) {
		// The title and message are joined into a single log line with " /// " between them.
		Debug.Log(strTitle + " /// " + strMessage);
	}

	/// <summary>
	/// 게임 속도와 무관하게 로비가 전활될 때의 속도를 알려준다.
	/// 따라서 이 함수의 리턴 값을 변경하면 로비 전환이 빨라지거나 느려진다.
	/// </summary>
	public static float GetLobbyChangeSpeed() {
		return 0.15f;
	}

	/// <summary>
	/// 주어진 레벨에 해당하는 경험치를 구한다.
	/// </summary>
	public static int GetLevelToEXP(float iLevel, float iLevelTable) {
		// Experience grows as the 2.5th power of the level, scaled so that level 100 maps to 100.
		// For example, level 100 with table 1 gives 1 * 100^2.5 + 0.5 = 100000.5, which truncates
		// to 100000. Level 1 gives 0. The added 0.5 makes the int cast round to the nearest value
		// instead of always rounding down.
		float fReturn = (iLevelTable * Mathf.Pow(((iLevel - 1.0f) * 100.0f / 99.0f), 2.5f) + 0.5f);
		return (int)fReturn;
	}

	/// <summary>
	/// 주어진 경험치에 해당하는 레벨을 구한다.
	/// </summary>
	public static int GetEXPToLevel(int iExp, int iLevelTable) {
		// This is the inverse of GetLevelToEXP. The exponent 0.4 is 1/2.5, and 99/100 undoes the
		// 100/99 scaling. For example, 100000 exp with table 1 gives 100000.5^0.4 ≈ 100.0002, then
		// 99.0002 + 1, which truncates to level 100. The 0.5 keeps exact thresholds from falling
		// just below the whole level.
		float iExpWeight = iExp + 0.5f;
		float iLevelTableWeight = iLevelTable;
		float fLevel = Mathf.Pow(iExpWeight / iLevelTableWeight, 400.0f / 1000.0f) *
					99.0f / 100.0f + 1.0f;

		return (int)fLevel;
	}

	/// <summary>
	/// 유니티의 SystemInfo를 활용하여 현재 환경에서 사용 가능한 maxTextureSize를 알려준다.
	/// </summary>
	public static void ShowMaxImageSize() {
		Debug.Log(SystemInfo.maxTextureSize.ToString());
	}

	//---------------------------------------------------------------------
	// 지금은 쓸모가 없는 함수.
	//---------------------------------------------------------------------
	public static void ResizingSprite(GameObject TargetContext) {
	}

	//---------------------------------------------------------------------
	// 자신의 단말기 UDID를 알려준다.
	//---------------------------------------------------------------------
	public static string GetUDID() {
		// The identifier is stored under "UDID" on the first call, and every later call returns
		// that stored string. It then no longer changes even if DevelopInfo.m_bKakao or the device
		// value would give something else.
		string rString = string.Empty;

		if (PlayerPrefs.HasKey("UDID") == true) {
			rString = PlayerPrefs.GetString("UDID");
		}
		else {
			// Without the flag, the device identifier is used. With it, the hashed user ID comes
			// from a manager on GameManager.Instance, which is a different singleton from
			// Info_GameManager.
			if (DevelopInfo.m_bKakao == false)
				rString = SystemInfo.deviceUniqueIdentifier;
			else
				rString = GameManager.Instance.m_pKakao_Manager.m_strKakao_HashedUserID;

			PlayerPrefs.SetString("UDID", rString);
		}

		return rString;
	}

	//---------------------------------------------------------------------
	// 비어진 상태를 의미하는 로봇 구조체를 알려준다.
	//---------------------------------------------------------------------
	public static _TInventoryRobot GetEmptyInventoryBox() { return tEmptyInventory; }
	public static _TFriendList GetEmptyFriend() { return tEmptyFriend; }
	public static _TInfoRobot GetEmptyRobotStruct() {
		// The same static record goes to every caller, so m_iIndex on the shared field is set back
		// to 0 each time before it is returned.
		tEmptyRobotStruct.m_iIndex = 0;
		return tEmptyRobotStruct;
	}

	public static string GetEmptyIconAtras() {
		return "RoboBox01";
	}

	public static string GetEmptyIconImage() {
		return "box_non";
	}

	/// <summary>
	/// 최대 인벤토리(로봇 보유 한계) 사이즈를 알려준다.
	/// </summary>
	public static int GetMaxInventroySize() {
		return 500;
	}

	/// <summary>
	/// 최대 친구 숫자를 알려준다.
	/// </summary>
	public static int GetMaxFriendListSize() {
		return 100;
	}

	//---------------------------------------------------------------------
	// 최대 레벨을 알려준다.
	//---------------------------------------------------------------------
	public static int GetMaxLevel() {
		return 400;
	}

	/// <summary>
	/// 최대 결과 값을 알려준다.
	/// </summary>
	public static int GetMaxResult() {
		return 12;
	}

	/// <summary>
	/// 인게임 화면에 표시되는 버블의 수를 알려준다.
	/// </summary>
	public static int GetIngameBallCount() {
		return 24;
	}

	//---------------------------------------------------------------------
	// 주어진 수치에 맞는 클리어 난이도 보상 이미지 이름을 알려준다.
	//---------------------------------------------------------------------
	public static string GetRareImageName(int iRareRate) {
		// The reward image is chosen by rate. Rates 0 and 1 share icon_clearegg04, and rates 5 to
		// 7 share icon_clearegg01. Negative rates and rates of 8 or more fall through to
		// "clear_01".
		switch (iRareRate) {
			case 0: return "icon_clearegg04";
			case 1: return "icon_clearegg04";
			case 2: return "icon_clearegg03";
			case 3: return "icon_clearegg02";
			case 4: return "icon_clearegg05";
			case 5: case 6: case 7: return "icon_clearegg01";
		}
		return "clear_01";
	}

	//---------------------------------------------------------------------
	// 주어진 버블 속성에 맞는 데미지를 알려준다.
	//---------------------------------------------------------------------
	public static int GetColorDamage(EBubble eAttackColor,
		EBubble eDefColor, int iDamage) {
		// Weight 1 is kept for every pairing not listed below, including same-colour hits and
		// Heal, Disturb, Joker or None on either side.
		float fWeight = 1.0f;

		// Blue, Red and Green form a cycle: Blue beats Red, Red beats Green and Green beats Blue.
		// The winner deals double damage and the reverse hit deals half. Yellow and Violet double
		// against each other and have no half case. For example, Red attacking Green with 150
		// gives 300, and Blue attacking Green with 150 gives 75.
		switch (eAttackColor) {
			case EBubble.eBubble_Blue:
				if (eDefColor == EBubble.eBubble_Red) fWeight = 2.0f;
				else if (eDefColor == EBubble.eBubble_Green) fWeight = 0.5f;
				break;

			case EBubble.eBubble_Red:
				if (eDefColor == EBubble.eBubble_Green) fWeight = 2.0f;
				else if (eDefColor == EBubble.eBubble_Blue) fWeight = 0.5f;
				break;

			case EBubble.eBubble_Green:
				if (eDefColor == EBubble.eBubble_Blue) fWeight = 2.0f;
				else if (eDefColor == EBubble.eBubble_Red) fWeight = 0.5f;
				break;

			case EBubble.eBubble_Yellow:
				if (eDefColor == EBubble.eBubble_Violet) fWeight = 2.0f;
				break;

			case EBubble.eBubble_Violet:
				if (eDefColor == EBubble.eBubble_Yellow) fWeight = 2.0f;
				break;
		}

		// The product is truncated, so halving an odd value rounds down. For example, 5 * 0.5 =
		// 2.5 becomes 2.
		return (int) (iDamage * fWeight);
	}

	/// <summary>
	/// 공격/방어 속성에 대한 대미지를 구한다.
	/// </summary>
	public static int GetColorDamage(int eAttackColor, int eDefColor, int iDamage) {
		// The ints are cast to EBubble without a range check. A value matching no case keeps
		// weight 1 and returns iDamage unchanged.
		return GetColorDamage((EBubble)eAttackColor, (EBubble)eDefColor, iDamage);
	}

	//---------------------------------------------------------------------
	// 주어진 버블 속성에 맞는 속성 이름을 알려준다.
	//---------------------------------------------------------------------
	public static string GetBubbleColorToString(EBubble eBubbleColor) {
		// Names come from the game string table by fixed ID. Disturb, Joker, None and any other
		// value share ID 1006.
		switch (eBubbleColor) {
			case EBubble.eBubble_Blue:
				return StringManager.GetGameString(1001);

			case EBubble.eBubble_Red:
				return StringManager.GetGameString(1000);

			case EBubble.eBubble_Green:
				return StringManager.GetGameString(1002);

			case EBubble.eBubble_Yellow:
				return StringManager.GetGameString(1003);

			case EBubble.eBubble_Violet:
				return StringManager.GetGameString(1004);

			case EBubble.eBubble_Heal:
				return StringManager.GetGameString(1005);
		}
		return StringManager.GetGameString(1006);
	}

	//---------------------------------------------------------------------
	// 주어진 버블 속성에 맞는 속성 색깔을 알려준다.
	//---------------------------------------------------------------------
	public static Color GetBubbleColor(EBubble eBubbleColor) {
		// Each colour keeps 1.0 on its own channels and 0.25 on the others. Heal, Disturb, Joker
		// and unknown values get plain white.
		switch (eBubbleColor) {
			case EBubble.eBubble_Blue:
				return new Color(0.25f, 1.0f, 1.0f);

			case EBubble.eBubble_Green:
				return new Color(0.25f, 1.0f, 0.25f);

			case EBubble.eBubble_Red:
				return new Color(1.0f, 0.25f, 0.25f);

			case EBubble.eBubble_Violet:
				return new Color(1.0f, 0.25f, 1.0f);

			case EBubble.eBubble_Yellow:
				return new Color(1.0f, 1.0f, 0.25f);
		}
		return new Color(1.0f, 1.0f, 1.0f);
	}

	/// <summary>
	/// 주어진 버블 속성을 int로 알려준다.
	/// </summary>
	public static int GetBubbleToInt(EBubble eBubbleColor) {
		// The eight listed values map to their own int. Every other value, including out-of-range
		// casts, collapses to eBubble_None, so the result is always one of nine known values.
		switch (eBubbleColor) {
			case EBubble.eBubble_Red: return ((int)EBubble.eBubble_Red);
			case EBubble.eBubble_Blue: return ((int)EBubble.eBubble_Blue);
			case EBubble.eBubble_Green: return ((int)EBubble.eBubble_Green);
			case EBubble.eBubble_Yellow: return ((int)EBubble.eBubble_Yellow);
			case EBubble.eBubble_Violet: return ((int)EBubble.eBubble_Violet);
			case EBubble.eBubble_Heal: return ((int)EBubble.eBubble_Heal);
			case EBubble.eBubble_Disturb: return ((int)EBubble.eBubble_Disturb);
			case EBubble.eBubble_Joker: return ((int)EBubble.eBubble_Joker);
		}
		return ((int)EBubble.eBubble_None);
	}

	/// <summary>
	/// 주어진 int를 버블 속성으로 알려준다.
	/// </summary>
	public static EBubble GetIntToBubble(int iInt) {
		// This is the reverse of GetBubbleToInt. Any int that matches none of the eight cases
		// becomes eBubble_None. C# requires these case constants to be distinct, so the listed
		// enum members cannot share a value.
		switch (iInt) {
			case ((int)EBubble.eBubble_Red): return (EBubble.eBubble_Red);
			case ((int)EBubble.eBubble_Blue): return (EBubble.eBubble_Blue);
			case ((int)EBubble.eBubble_Green): return (EBubble.eBubble_Green);
			case ((int)EBubble.eBubble_Yellow): return (EBubble.eBubble_Yellow);
			case ((int)EBubble.eBubble_Violet): return (EBubble.eBubble_Violet);
			case ((int)EBubble.eBubble_Heal): return (EBubble.eBubble_Heal);
			case ((int)EBubble.eBubble_Disturb): return (EBubble.eBubble_Disturb);
			case ((int)EBubble.eBubble_Joker): return (EBubble.eBubble_Joker);
		}
		return (EBubble.eBubble_None);
	}

	//---------------------------------------------------------------------
	// 각종 스킬에 대한 정보를 알려준다.
	//---------------------------------------------------------------------
	public static ASkill_Base GetActiveSkill_Ship(Ingame_Party_ChildScript pOwner,
		Ingame_Manager pGameManager) {
		// An existing battleship skill object is reused as is. SetOwner is called only on the path
		// that creates a new one.
		GameObject pGameObject =
			GameObject.Find(string.Format("ActiveSkill/Member_BattleShip"));

		if (pGameObject != null) {
			return pGameObject.GetComponent<ASkill_Base>();
		}

		pGameObject = new GameObject("Member_BattleShip");
		pGameObject.AddComponent<ASkill_BattleShip>();

		// GameObject.Find returns null when no ActiveSkill object exists, and reading .transform
		// on that null throws. The scene must already contain ActiveSkill.
		pGameObject.transform.parent = GameObject.Find("ActiveSkill").transform;

		ASkill_Base pReturn = pGameObject.GetComponent<ASkill_Base>();
		pReturn.SetOwner(pOwner, pGameManager);

		return pReturn;
	}

	public static ASkill_Base GetActiveSkill(Ingame_Party_ChildScript pOwner,
		ESkill eSkill, Ingame_Manager pGameManager, int iIndex = -1) {
		GameObject pGameObject;
		// Ship skills are named from iIndex and members from the owner's m_iIndex, padded to two
		// digits. For example, member 3 gives "Member_03". With the default iIndex of -1, a ship
		// skill would be named "Ship_Skill_-01".
		if (pOwner.GetIsShip() == true) {
			pGameObject = new GameObject(string.Format("Ship_Skill_{0:00}", iIndex));
		}
		else {
			pGameObject = new GameObject(
				string.Format("Member_{0:00}", pOwner.m_iIndex));
		}

		// Exactly one skill component is added for the given ESkill. Any value without a case gets
		// a plain ASkill_Base.
		switch (eSkill) {
			case ESkill.ATK_VAL: pGameObject.AddComponent<ASkill_ATK_VAL>(); break;
			case ESkill.ATK_PER_A: pGameObject.AddComponent<ASkill_ATK_PER_A>();
				break;

			case ESkill.HP_DEC: pGameObject.AddComponent<ASkill_HP_DEC>(); break;
			case ESkill.CNTR: pGameObject.AddComponent<ASkill_CNTR>(); break;
			case ESkill.DOT: pGameObject.AddComponent<ASkill_DOT>(); break;

			case ESkill.SPC_TYPE: pGameObject.AddComponent<ASkill_SPC_TYPE>();
				break;

			case ESkill.TYPE_ENH: pGameObject.AddComponent<ASkill_TYPE_ENH>();
				break;

			case ESkill.SPECIAL: pGameObject.AddComponent<ASkill_SPECIAL>(); break;
			case ESkill.CON_ATK: pGameObject.AddComponent<ASkill_CON_ATK>(); break;
			case ESkill.DROP_CHG: pGameObject.AddComponent<ASkill_DROP_CHG>(); break;
			case ESkill.DEF_DEC: pGameObject.AddComponent<ASkill_DEF_DEC>(); break;
			case ESkill.DMG_DEC: pGameObject.AddComponent<ASkill_DMG_DEC>(); break;
			case ESkill.ATK_ALL: pGameObject.AddComponent<ASkill_ATK_ALL>(); break;
			case ESkill.DROP_ENH: pGameObject.AddComponent<ASkill_DROP_ENH>(); break;
			case ESkill.CTW: pGameObject.AddComponent<ASkill_CTW>(); break;

			case ESkill.DELAY_TURN: pGameObject.AddComponent<ASkill_DELAY_TURN>();
				break;

			case ESkill.HEAL: pGameObject.AddComponent<ASkill_HEAL>(); break;
			case ESkill.DRAIN_HP: pGameObject.AddComponent<ASkill_DRAIN_HP>(); break;

			case ESkill.CON_ATK2: pGameObject.AddComponent<ASkill_CON_ATK2>();
				break;

			case ESkill.HEAL2: pGameObject.AddComponent<ASkill_HEAL2>(); break;
			case ESkill.DMG_CNCL: pGameObject.AddComponent<ASkill_DMG_CNCL>(); break;
			case ESkill.FIX_DMG: pGameObject.AddComponent<ASkill_FIX_DMG>(); break;
			case ESkill.ATK_PER_S: pGameObject.AddComponent<ASkill_ATK_PER_S>();
				break;

			case ESkill.RAND_DROP_CHG:
				pGameObject.AddComponent<ASkill_RAND_DROP_CHG>();
				break;

			case ESkill.NUM_TYPE_ATK_PER:
				pGameObject.AddComponent<ASkill_NUM_TYPE_ATK_PER>();
				break;

			case ESkill.NUM_COMBO_ATK_PER:
				pGameObject.AddComponent<ASkill_NUM_COMBO_ATK_PER>();
				break;

			case ESkill.DEF_RAISE_PER:
				pGameObject.AddComponent<ASkill_DEF_RAISE_PER>();
				break;

			case ESkill.SHIP_TYPE_ENH:
				pGameObject.AddComponent<ASkill_SHIP_TYPE_ENH>();
				break;

			case ESkill.ATK_HP_PER:
				pGameObject.AddComponent<ASkill_ATK_HP_PER>();
				break;

			case ESkill.INC_DEF: pGameObject.AddComponent<ASkill_INC_DEF>(); break;

			case ESkill.SPECIAL2:
				pGameObject.AddComponent<ASkill_SPECIAL2>();
				break;

			case ESkill.TOTAL_ATK_PER:
				pGameObject.AddComponent<ASkill_TOTAL_ATK_PER>();
				break;

			case ESkill.ALL_DROP_CHG:
				pGameObject.AddComponent<ASkill_ALL_DROP_CHG>();
				break;

			case ESkill.DROP_POINT:
				pGameObject.AddComponent<ASkill_DROP_POINT>();
				break;

			case ESkill.DROP_LINE: pGameObject.AddComponent<ASkill_DROP_LINE>();
				break;

			case ESkill.SKILL_MINUS:
				pGameObject.AddComponent<ASkill_SKILL_MINUS>();
				break;

			case ESkill.DROP_RND_POS:
				pGameObject.AddComponent<ASkill_DROP_RND_POS>();
				break;

			case ESkill.DEL_DEBUF: pGameObject.AddComponent<ASkill_DEL_DEBUF>();
				break;

			case ESkill.RECOVER_ZD:
				pGameObject.AddComponent<ASkill_RECOVER_ZD>();
				break;

			case ESkill.CUT_HP_ADD_ATK:
				pGameObject.AddComponent<ASkill_CUT_HP_ADD_ATK>();
				break;

			default: pGameObject.AddComponent<ASkill_Base>(); break;
		}
		if (pOwner.GetIsShip() == true) {
			// Ship skills hang under the battleship object, so GetActiveSkill_Ship must have
			// created ActiveSkill/Member_BattleShip first. Otherwise Find returns null and this
			// line throws.
			pGameObject.transform.parent =
				GameObject.Find("ActiveSkill/Member_BattleShip").transform;
		}
		else {
			// The new object is still at the scene root here. This lookup can therefore only match
			// an older skill with the same member name, which is destroyed at once so that each
			// member keeps one skill object under ActiveSkill.
			GameObject pPrevObject =
				GameObject.Find("ActiveSkill/" + pGameObject.name);

			if (pPrevObject != null)
				GameObject.DestroyImmediate(pPrevObject);

			pGameObject.transform.parent = GameObject.Find("ActiveSkill").transform;
		}

		ASkill_Base pReturn = pGameObject.GetComponent<ASkill_Base>();
		// m_iSkillNumForShip is one less than iIndex. For example, a ship skill index of 1 becomes
		// 0, and a member call left at the default -1 stores -2.
		pReturn.m_iSkillNumForShip = iIndex - 1;
		pReturn.SetOwner(pOwner, pGameManager);

		return pReturn;
	}

	public static ESkillType GetSkillType(ESkill eSkill) {
		// The skill value encodes the type in its thousands and the number in the remainder. For
		// example, a value of 2005 gives type 2 and number 5.
		return (ESkillType)((int)eSkill / 1000);
	}

	public static int GetSkillNumber(ESkill eSkill) {
		return (int)eSkill % 1000;
	}

	public static ESkill GetPartyBuffSkill(int iIndex) {
		// Party buff skills are numbered from 2000, so GetSkillType reports them as type 2.
		return (ESkill)(2000 + iIndex);
	}

	public static string GetPartyBuffIconSpriteName(ESkill eSkill,
		int iAttribute = 0) {
		// The {0:00} format pads to at least two digits, so 9 becomes "icon_skill_09" while 107
		// stays "icon_skill_107".
		string pReturn = "icon_skill_{0:00}";

		switch (eSkill) {
			case ESkill.ATK_VAL: case ESkill.ATK_PER_A: case ESkill.SPC_TYPE:
			case ESkill.CON_ATK: case ESkill.DROP_CHG: case ESkill.SPECIAL:
			case ESkill.HEAL2: case ESkill.FIX_DMG: case ESkill.ATK_PER_S:
			case ESkill.RAND_DROP_CHG:
			case ESkill.ATK_HP_PER: case ESkill.DROP_ENH: case ESkill.ALL_DROP_CHG:
			case ESkill.DROP_POINT: case ESkill.DROP_LINE: case ESkill.SKILL_MINUS:
			case ESkill.DROP_RND_POS: case ESkill.RECOVER_ZD:
				return string.Format(pReturn, 9);

			case ESkill.ATK_ALL: return string.Format(pReturn, 6);
			case ESkill.CNTR: return string.Format(pReturn, 7);
			case ESkill.DMG_DEC: return string.Format(pReturn, 9);
			case ESkill.DMG_CNCL: return string.Format(pReturn, 8);

			case ESkill.TYPE_ENH: {
				// Attributes 0 to 4 map to icons 01 to 05. Attributes of 5 and above jump to 105
				// and beyond, so attribute 6 gives "icon_skill_106".
				if (iAttribute < 5) {
					return string.Format(pReturn, iAttribute + 1);
				}
				else {
					return string.Format(pReturn, iAttribute + 100);
				}
			}
			case ESkill.SHIP_TYPE_ENH: return string.Format(pReturn, 107);
			case ESkill.INC_DEF: return string.Format(pReturn, 9);
			case ESkill.NUM_COMBO_ATK_PER: return string.Format(pReturn, 11);
			case ESkill.NUM_TYPE_ATK_PER: return string.Format(pReturn, 12);
			case ESkill.CUT_HP_ADD_ATK: return string.Format(pReturn, 107);
		}
		return string.Format(pReturn, 9);
	}


	//---------------------------------------------------------------------
	// 각종 적 이펙트에 대한 정보를 알려준다.
	//---------------------------------------------------------------------
	public static ESkill GetEnemyBuffSkill(int iIndex) {
		// Enemy buff skills are numbered from 6000, so GetSkillType reports them as type 6.
		return (ESkill)(6000 + iIndex);
	}

	public static string GetEnemyBuffIconSpriteName(ESkill eSkill) {
		// Only DOT (07), DMG_CNCL (08), DELAY_TURN (06) and DEF_DEC (10) have their own enemy
		// icon. Every other skill uses 09.
		string pReturn = "icon_skill_{0:00}";

		switch (eSkill) {
			case ESkill.DOT:
				return string.Format(pReturn, 7);

			case ESkill.DMG_CNCL: return string.Format(pReturn, 8);
			case ESkill.DELAY_TURN: return string.Format(pReturn, 6);
			case ESkill.DEF_DEC: return string.Format(pReturn, 10);
		}
		return string.Format(pReturn, 9);
	}

	//---------------------------------------------------------------------
	// 선택된 오퍼레이터의 스킬에 대한 정보를 알려준다.
	//---------------------------------------------------------------------
	public static int GetOperatorSkillCost() {
		_TOperatorSkill pOperator =
				Info_Operator_Manager.GetOperatorData(InfoMyChar.GetSelectCaptine()).
				GetSkillByType(1);

		// An operator skill with m_iIndex 0 is treated as "no skill of this type", and the cost
		// becomes 0.
		if (pOperator.m_iIndex == 0)
			return 0;

		return pOperator.m_iValue[0];
	}

	public static int GetOperatorReduceEnergy(int iEnergy) {
		_TOperatorSkill pOperator =
			Info_Operator_Manager.GetOperatorData(InfoMyChar.GetSelectCaptine()).
			GetSkillByType(2);

		if (pOperator.m_iIndex != 0) {
			// The operator's value is subtracted and the result is floored at 1. For example, 5
			// energy with a value of 7 gives 1. Without the skill, the input is returned
			// untouched, with no floor applied.
			iEnergy -= pOperator.m_iValue[0];
			if (iEnergy < 1)
				iEnergy = 1;
		}
		return iEnergy;
	}

	public static int GetOperatorAquireZDCoreNum() {
		_TOperatorSkill pOperator =
				Info_Operator_Manager.GetOperatorData(InfoMyChar.GetSelectCaptine()).
					GetSkillByType(6);
		// Returns the operator's first value for skill type 6, or 0 when the operator has none.
		if (pOperator.m_iIndex != 0)
			return pOperator.m_iValue[0];

		return 0;
	}

	public static int GetOperatorReduceUseZD(int iZD) {
		_TOperatorSkill pOperator =
				Info_Operator_Manager.GetOperatorData(InfoMyChar.GetSelectCaptine()).
				GetSkillByType(7);
		if (pOperator.m_iIndex != 0) {
			// The value is a percentage of the original cost, rounded up. For example, a value of
			// 50 on 7 ZD gives 3.5, which becomes 4. Without the skill, iZD is returned as given.
			float fTemp = pOperator.m_iValue[0] * 0.01f;
			iZD = Mathf.CeilToInt(iZD * fTemp);
		}

		return iZD;
	}

	public static int GetOperatorEnhanceCorePer() {
		int iReturn = 0;

		_TOperatorSkill pOperator =
				Info_Operator_Manager.GetOperatorData(InfoMyChar.GetSelectCaptine()).
				GetSkillByType(8);
		// Returns the operator's first value for skill type 8, or 0 when the operator has none.
		if (pOperator.m_iIndex != 0)
			iReturn = pOperator.m_iValue[0];

		return iReturn;
	}

	//---------------------------------------------------------------------
	// 함선의 그룹에 대한 정보를 알려준다.
	//---------------------------------------------------------------------
	public static _TBattleShip_Unlock GetBattleShipSkillGroup(int iIndex) {
		// Passes straight through to Info_Ship_Manager, with no extra handling here.
		return Info_Ship_Manager.GetBattleShipSkillGroup(iIndex);
	}


	/// <summary>
	/// 함선의 속성에 대한 스프라이트 이름을 알려준다.
	/// </summary>
	public static string GetShipSkillSpriteName(int iIndex) {
		// Ship indices 10000 to 10020 are grouped onto six icons. Any index not listed, inside or
		// outside that range, shows Icon_ship_03.
		switch (iIndex) {
			case 10000: case 10003: case 10011: return "Icon_ship_01";
			case 10005: case 10007: case 10009: case 10018: return "Icon_ship_02";
			case 10001: case 10013: case 10015: case 10019: return "Icon_ship_03";
			case 10004: case 10006: case 10008: case 10012: case 10014: case 10020:
				return "Icon_ship_04";
			case 10010: case 10016: return "Icon_ship_05";
			case 10002: case 10017: return "Icon_ship_06";
		}
		return "Icon_ship_03";
	}

	// 항상 false를 알려준다.
	public static bool GetUseNetwork() {
		return false;
	}

	public static Transform GetCustomScriptParent() {
		// Finds the root object named "CustonScript" and creates it on first use. Later calls find
		// that object by the same name instead of making another.
		GameObject pCustomScriptParent = GameObject.Find("CustonScript");
		Transform pCustomParent;

		if (pCustomScriptParent == null) {
			GameObject pCustomScript_NewObject = new GameObject("CustonScript");
			pCustomParent = pCustomScript_NewObject.transform;
		}
		else {
			pCustomParent = pCustomScriptParent.transform;
		}

		return pCustomParent;
	}

	public static MoveToEaseOut NewMoveToEaseOut() {
		// Repeats the find-or-create step of GetCustomScriptParent. The name must stay identical
		// to the one used there, or the two methods would build separate roots.
		GameObject pCustomScriptParent = GameObject.Find("CustonScript");
		Transform pCustomParent;

		if (pCustomScriptParent == null) {
			GameObject pCustomScript_NewObject = new GameObject("CustonScript");
			pCustomParent = pCustomScript_NewObject.transform;
		}
		else {
			pCustomParent = pCustomScriptParent.transform;
		}

		// A new object and component are created on every call. Nothing here reuses or removes
		// earlier OBJ_MoveToEaseOut objects.
		GameObject pNewObject = new GameObject("OBJ_MoveToEaseOut");
		pNewObject.transform.parent = pCustomParent;

		MoveToEaseOut pReturn = pNewObject.AddComponent<MoveToEaseOut>();
		return pReturn;
	}

	//---------------------------------------------------------------------
	// 1(월요일)부터 7(일요일)까지의 요일 값과 DayOfWeek를 서로 변환한다.
	//---------------------------------------------------------------------
	public static DayOfWeek GetDayOfWeek(int iDayOfWeek) {
		// This uses 1 for Monday through 7 for Sunday, unlike System.DayOfWeek, where Sunday is 0.
		// Any other int, including 0, is mapped to Sunday.
		switch (iDayOfWeek) {
			case 1: return DayOfWeek.Monday;
			case 2: return DayOfWeek.Tuesday;
			case 3: return DayOfWeek.Wednesday;
			case 4: return DayOfWeek.Thursday;
			case 5: return DayOfWeek.Friday;
			case 6: return DayOfWeek.Saturday;
			case 7: return DayOfWeek.Sunday;
		}
		return DayOfWeek.Sunday;
	}

	public static int GetDayOfWeek(DayOfWeek eDayOfWeek) {
		// This is the reverse mapping, so Sunday gives 7. A value outside the enum also returns 7,
		// keeping the result within 1 to 7.
		switch (eDayOfWeek) {
			case DayOfWeek.Monday: return 1;
			case DayOfWeek.Tuesday: return 2;
			case DayOfWeek.Wednesday: return 3;
			case DayOfWeek.Thursday: return 4;
			case DayOfWeek.Friday: return 5;
			case DayOfWeek.Saturday: return 6;
			case DayOfWeek.Sunday: return 7;
		}
		return 7;
	}

	public static string GetTextBundleName() {
		return "TextPatchData";
	}

	public static int GetMaxChattingListCount() {
		return 40;
	}

	/// <summary>
	/// These switches return fixed literals, so changing test, drop or unlock behaviour means
	/// editing the return value itself; nothing can override it at run time.
	/// </summary>
	public static bool GetTestMode() {
		return false;
	}

	public static bool GetTest_AlwaysDropMode() {
		return false;
	}

	public static bool AllBattleShipOpen() {
		return true;
	}

	public static bool AllRobotBookOpen() {
		return false;
	}

	public static int GetMaxNickName() {
		return 11;
	}

	public static int GetLastBattleShipIndex() {
		return 10006;
	}
}

/*
 * Represents one party slot in battle: a robot from the player's party, the friend's robot, or the
 * battle ship. During a turn, AddPower, AddComboPower and MultiPower accumulate attack state,
 * GetPower turns it into damage, and ResetPower clears it. Turn counts decide when the skill is
 * ready, binding blocks both attacking and skills, and each change to these goes through
 * SetAnimateAlpha to dim or light the portrait. A tap uses the skill and a 0.2 second hold shows
 * info. SaveData and LoadData keep the slot as a semicolon string.
 */
using UnityEngine;
using System.Collections;

// 인게임 파티원 하나 (Party/Party01~06 : 0 리더 ~ 4, 5 프렌드) 또는 전투선 (Party 에 붙는다)
public class Ingame_Party_ChildScript : MonoBehaviour
{
	public int					m_iIndex = -1;					// 파티 위치, 전투선은 유닛 번호 9
	public _TInfoRobot			m_tRobot;
	public _TSkill				m_tSkill;
	public ASkill_Base			m_pASkill;

	public int					m_iAttackBase;					// 레벨, 추가치, 세트 옵션이 들어간 공격력
	public int					m_iHealBase;					// 리더 버프까지 들어간 회복력
	public int					m_iBinding;						// 남은 행동불능 턴
	public int[]				m_iShipTurn = new int[3];		// 전투선 스킬별로 쓰고 나서 지난 턴

	public bool					m_bIsEnhanced;					// 속성 강화 (TYPE_ENH)
	public float				m_fEnhancePer = 1.0f;
	public bool					m_bIsEnhancedByShip;			// 전투선 속성 강화 (SHIP_TYPE_ENH)
	public float				m_fEnhancePerByShip = 1.0f;

	private const float			SUB_COLOR_ATTACK = 0.1f;		// 서브 속성은 공격력의 10% (팀 편성 화면과 같은 비율)

	private _TInventoryRobot	m_tInvenRobot;
	private bool				m_bIsShip;
	private int					m_iNowTurn;						// 모인 스킬 턴
	private int					m_iMaxTurn;						// 스킬에 필요한 턴 (스킬 레벨만큼 줄어든다)

	private float				m_fPowerPer;					// 이번 턴 메인 속성 라인 파워 합
	private float				m_fPowerPer_Dual;				// 서브 속성
	private float				m_fComboPer = 1.0f;
	private float				m_fMultiPer = 1.0f;
	private float				m_fMultiPer_Dual = 1.0f;
	private bool				m_bAllAttack;
	private bool				m_bAllAttack_Dual;

	private Ingame_Manager		m_pIngameManager;
	private UISprite			m_pSprite;
	private float				m_fTargetAlpha = 1.0f;
	private bool				m_bAnimateAlpha;
	private bool				m_bPressed;
	private bool				m_bShowInfo;
	private bool				m_bInitialize;

	void Initialize()
	{
		if (m_bInitialize)
			return;

		// SetIndex, SetShip and LoadData call this before anything that uses m_pIngameManager; the
		// flag makes repeated calls return at once.
		RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
		m_bInitialize = true;
	}

	#region 설정

	public void SetIndex(int iIndex)
	{
		Initialize();

		m_iIndex = iIndex;
		// Positions 0–4 read the selected party box, and any index of 5 or more takes the friend's
		// robot.
		if (iIndex < 5)
			SetRobot(InfoMyChar.GetRobotData(InfoMyChar.GetSelectPartyBoxIndex(iIndex)));
		else
			SetRobot(InfoMyChar.Info_Friend_Data.m_tRobot);
	}

	private void SetRobot(_TInventoryRobot tInvenRobot)
	{
		m_tInvenRobot	= tInvenRobot;
		m_tRobot		= tInvenRobot.GetRobotInfo();
		m_tSkill		= Info.GetSkillManager().GetSkill(m_tRobot.m_iSkill);
		// Skill level lowers the turns needed, with levels 0 and 1 both counted as 1. A base of 10
		// at level 4 gives 10 − 4 + 1 = 7.
		m_iMaxTurn		= m_tSkill.m_iBaseTurn - (tInvenRobot.m_iSkillLevel > 1 ? tInvenRobot.m_iSkillLevel : 1) + 1;
		m_iNowTurn		= 0;
		m_iBinding		= 0;
		m_iAttackBase	= 0;
		m_iHealBase		= 0;

		// Empty slots keep attack and heal at 0.
		if (IsActive())
		{
			m_iAttackBase	= tInvenRobot.GetLevelAtk(true);
			m_iHealBase		= tInvenRobot.GetLevelHeal(true);
		}

		// Runs whether or not the slot holds a robot.
		m_pASkill = Info.GetActiveSkill(this, (ESkill)m_tSkill.m_iSubType, m_pIngameManager);

		ResetPower();
		ResetAllAttack();

		// The sprite is looked up once and cached, because SetRobot runs again on each SetIndex or
		// LoadData.
		if (m_pSprite == null)
			m_pSprite = transform.Find("Sprite").GetComponent<UISprite>();

		m_pSprite.gameObject.SetActive(IsActive());
		if (IsActive())
			GameManager.Instance.m_pABManager.SetRobotIcon(m_tRobot.m_iIndex, m_pSprite);

		SetAnimateAlpha();
	}

	public void SetShip(int iShipIndex)
	{
		Initialize();

		m_bIsShip		= true;
		m_iIndex		= 9;
		m_tRobot		= Info.GetRobotManager().GetRobot(iShipIndex);
		// The ship has no regular skill of its own. GetSkill returns one of its three ship skills
		// instead.
		m_tSkill.Clear();
		m_iAttackBase	= m_tRobot.m_iAtk;
		m_iHealBase		= m_tRobot.m_iHeal;

		// Treats the result as ASkill_BattleShip; IsShipSkillUsable casts it the same way.
		m_pASkill = Info.GetActiveSkill_Ship(this, m_pIngameManager);
		((ASkill_BattleShip)m_pASkill).InitShipSkill();
	}

	public bool GetIsShip()
	{
		return m_bIsShip;
	}

	public bool IsActive()
	{
		return !m_tRobot.IsEmpty();
	}

	#endregion

	#region 공격력

	public void ResetPower()
	{
		m_fPowerPer			= 0.0f;
		m_fPowerPer_Dual	= 0.0f;
		m_fComboPer			= 1.0f;
		m_fMultiPer			= 1.0f;
		m_fMultiPer_Dual	= 1.0f;
	}

	// 이어진 라인의 색이 메인이나 서브 속성이면 공격에 참가한다.
	public bool AddPower(EBubble eBubble, float fPer)
	{
		// A bound unit adds nothing and returns false, so it takes no part in this attack.
		if (m_iBinding > 0)
			return false;

		bool bResult = false;
		// Both checks run, so when the main and sub colors are the same, one line feeds both
		// totals.
		if (eBubble == m_tRobot.m_eColor)
		{
			m_fPowerPer += fPer;
			bResult = true;
		}
		if (eBubble == m_tRobot.m_eColor2)
		{
			m_fPowerPer_Dual += fPer;
			bResult = true;
		}
		return bResult;
	}

	// 콤보 하나마다 25%
	public void AddComboPower()
	{
		// Only units that already hold power this turn get the bonus, so AddPower must come first.
		// Three combos give 1 + 3 × 0.25 = 1.75.
		if (IsAttack())
			m_fComboPer += 0.25f;
	}

	public void MultiPower(float fPer, bool bDual)
	{
		// Multipliers stack as a product, so 1.5 then 2.0 gives 3.0. The main multiplier always
		// changes; the sub multiplier changes only when bDual is true.
		m_fMultiPer *= fPer;
		if (bDual)
			m_fMultiPer_Dual *= fPer;
	}

	public int GetPower(bool bMain)
	{
		// Sub-color power is scaled to 10%, so a sub total of 2.0 counts as 0.2.
		float fPer = bMain ? m_fPowerPer : m_fPowerPer_Dual * SUB_COLOR_ATTACK;
		if (fPer <= 0.0f || m_iBinding > 0)
			return 0;

		// Example: base 1000, power 2.0, combo 1.5 and multiplier 1.2 give 3600 before the
		// enhancement factors.
		float fPower = m_iAttackBase * fPer * m_fComboPer * (bMain ? m_fMultiPer : m_fMultiPer_Dual);

		if (m_bIsEnhanced)
			fPower *= m_fEnhancePer;
		if (m_bIsEnhancedByShip)
			fPower *= m_fEnhancePerByShip;

		Ingame_HUDManager pHUDManager = m_pIngameManager.m_pHUDManager;
		// The multi-color factor applies only while its skill flag is on and the party's attacking
		// color count reaches m_iMultiColorEnhanceNum.
		if (pHUDManager.m_bSkill_NUM_TYPE_ATK_PER && pHUDManager.m_iMultiColorEnhanceNum <= pHUDManager.m_pParty.GetAttackColorNum())
			fPower *= pHUDManager.m_fMultiColorEnhancePer;

		// The cast truncates toward zero, so 3600.9 becomes 3600.
		return (int)fPower;
	}

	public int GetBasePower()
	{
		return m_iAttackBase;
	}

	private bool IsAttack()
	{
		// A unit is attacking when it is not bound and holds power in at least one color. This
		// gates both the combo bonus and the leader-buff multipliers.
		return m_iBinding <= 0 && (m_fPowerPer > 0.0f || m_fPowerPer_Dual > 0.0f);
	}

	// 속성별 공격력 합 (ASkill_TOTAL_ATK_PER)
	public void AddColorDamage(ref int[] iColorTotalDamage)
	{
		if (!IsActive())
			return;

		// Main color takes the full base attack. The sub color is added only when it is a valid
		// array index, and it adds 10% of base, so 1000 gives 100.
		iColorTotalDamage[m_tRobot.m_iColor1] += m_iAttackBase;
		if (m_tRobot.m_iColor2 >= 0 && m_tRobot.m_iColor2 < iColorTotalDamage.Length)
			iColorTotalDamage[m_tRobot.m_iColor2] += (int)(m_iAttackBase * SUB_COLOR_ATTACK);
	}

	public void AddAllAttack(EBubble eBubble)
	{
		if (eBubble == m_tRobot.m_eColor)
			m_bAllAttack = true;
		if (eBubble == m_tRobot.m_eColor2)
			m_bAllAttack_Dual = true;
	}

	public void ResetAllAttack()
	{
		m_bAllAttack		= false;
		m_bAllAttack_Dual	= false;
	}

	public bool IsAllAttack()
	{
		return m_bAllAttack;
	}

	public bool IsAllAttack_Dual()
	{
		return m_bAllAttack_Dual;
	}

	#endregion

	#region 리더 스킬

	private bool IsSameType(_TLeaderSkill_BuffType tBuff)
	{
		// Matches when either the color pair or the type pair fits the buff.
		return tBuff.IsSameType(m_tRobot.m_iColor1, m_tRobot.m_iColor2) || tBuff.IsSameType(m_tRobot.m_iType1, m_tRobot.m_iType2);
	}

	private bool IsSameType(_TLeaderSkill_HPBuffType tBuff)
	{
		return tBuff.IsSameType(m_tRobot.m_iColor1, m_tRobot.m_iColor2) || tBuff.IsSameType(m_tRobot.m_iType1, m_tRobot.m_iType2);
	}

	// 최대 체력과 회복력 : 레벨 + 추가치, 세트 옵션, 진영 버프
	public void GetStatus(_TLeaderSkill_BuffType tBuffLeader, _TLeaderSkill_BuffType tBuffFriend, out float fHP, out float fHeal)
	{
		// Ship stats come straight from the robot table, with no set options or buffs, and
		// m_iAttackBase stays as SetShip set it.
		if (m_bIsShip)
		{
			fHP		= m_tRobot.m_iHP;
			fHeal	= m_tRobot.m_iHeal;
			return;
		}

		Ingame_Party pParty = m_pIngameManager.m_pHUDManager.m_pParty;

		// Set options are read as 1 attack, 2 HP and 3 heal. HP 2000 with option 0.1 gives 2200.
		// This call also recomputes m_iAttackBase.
		fHP				= m_tInvenRobot.GetLevelHP(true) * (1.0f + pParty.GetSetItemOptionByType(2));
		fHeal			= m_tInvenRobot.GetLevelHeal(true) * (1.0f + pParty.GetSetItemOptionByType(3));
		m_iAttackBase	= (int)(m_tInvenRobot.GetLevelAtk(true) * (1.0f + pParty.GetSetItemOptionByType(1)));

		// Leader and friend buffs both multiply, so two ×1.5 buffs give ×2.25.
		if (IsSameType(tBuffLeader))
		{
			fHP		*= tBuffLeader.m_fHP;
			fHeal	*= tBuffLeader.m_fReg;
		}
		if (IsSameType(tBuffFriend))
		{
			fHP		*= tBuffFriend.m_fHP;
			fHeal	*= tBuffFriend.m_fReg;
		}

		// Stores the truncated buffed heal so that GetHeal works from it.
		m_iHealBase = (int)fHeal;
	}

	public void CheckLeaderBuffAttack(_TLeaderSkill_BuffType tBuffLeader, _TLeaderSkill_BuffType tBuffFriend, out bool bLeaderBuff, out bool bFriendBuff)
	{
		bLeaderBuff = false;
		bFriendBuff = false;

		if (!IsAttack())
			return;

		// Only factors above 1.0 are applied and reported. MultiPower is called with true, so each
		// one scales both the main and the sub multiplier.
		if (IsSameType(tBuffLeader) && tBuffLeader.m_fAtk > 1.0f)
		{
			MultiPower(tBuffLeader.m_fAtk, true);
			bLeaderBuff = true;
		}
		if (IsSameType(tBuffFriend) && tBuffFriend.m_fAtk > 1.0f)
		{
			MultiPower(tBuffFriend.m_fAtk, true);
			bFriendBuff = true;
		}
	}

	public void CheckLeaderHPBuffAttack(_TLeaderSkill_HPBuffType tHPBuff, out bool bBuff)
	{
		bBuff = false;

		// Same rule as the leader buffs: this needs an attacking unit, a matching type and a
		// factor above 1.0.
		if (IsAttack() && IsSameType(tHPBuff) && tHPBuff.m_fAttack > 1.0f)
		{
			MultiPower(tHPBuff.m_fAttack, true);
			bBuff = true;
		}
	}

	public int GetHeal(float fRate)
	{
		return (int)(m_iHealBase * fRate);
	}

	#endregion

	#region 턴, 행동불능

	public void AddTurn()
	{
		// The ship only counts the turns since each of its skills was last used; binding and skill
		// charge are left alone.
		if (m_bIsShip)
		{
			for (int i = 0; i < m_iShipTurn.Length; ++i)
				++m_iShipTurn[i];
			return;
		}

		// Binding counts down in the same turn that the skill charge rises.
		if (m_iBinding > 0)
			--m_iBinding;

		SetNowTurn(m_iNowTurn + 1);
		SetAnimateAlpha();
	}

	public int GetNowTurn()
	{
		return m_iNowTurn;
	}

	public void SetNowTurn(int iTurn)
	{
		m_iNowTurn = iTurn;
		// Clamped to the range 0..m_iMaxTurn, so GetRemindTurn reaches 0 exactly when the skill is
		// fully charged.
		if (m_iNowTurn > m_iMaxTurn)
			m_iNowTurn = m_iMaxTurn;
		if (m_iNowTurn < 0)
			m_iNowTurn = 0;
	}

	public int GetRemindTurn()
	{
		// Max 7 and now 5 give 2; the result never goes below 0.
		return m_iMaxTurn - m_iNowTurn > 0 ? m_iMaxTurn - m_iNowTurn : 0;
	}

	public void AddBind(int iTime)
	{
		// Empty slots cannot be bound.
		if (!IsActive())
			return;

		m_iBinding += iTime;
		SetAnimateAlpha();
	}

	public void ResetBind()
	{
		m_iBinding = 0;
		SetAnimateAlpha();
	}

	#endregion

	#region 스킬

	private bool IsSkillUsable()
	{
		// m_pASkill.IsSkillUsable is checked last and is reached only when the slot is active, has
		// a skill, is unbound and is fully charged.
		return IsActive() && !m_tSkill.IsEmpty() && m_iBinding <= 0 && GetRemindTurn() == 0 && m_pASkill.IsSkillUsable();
	}

	private _TSkill GetSkill()
	{
		if (m_bIsShip)
			return Info.GetSkillManager().GetSkill(Info.GetBattleShipSkillGroup(m_tRobot.m_iIndex).m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);

		return m_tSkill;
	}

	public string GetSkillTitle()
	{
		return GetSkill().GetSpellName();
	}

	public string GetSkillText()
	{
		return GetSkill().GetSpellText();
	}

	public void UseSkill()
	{
		// The charge resets and this unit is recorded on the ingame manager before the skill runs.
		m_iNowTurn = 0;
		m_pIngameManager.m_pNowSkillUseUnit = this;
		m_pASkill.UseSkill();
		SetAnimateAlpha();
	}

	// 전투선 스킬은 턴 대신 오더 연료를 쓴다.
	public void ShipSkillUse()
	{
		int iSelect = ASkill_BattleShip.m_iSelectSkill;
		Ingame_HUDManager pHUDManager = m_pIngameManager.m_pHUDManager;
		_TSkill tSkill = GetSkill();

		// The fuel cost is the skill's m_iBaseTurn. With too little fuel, or a skill that refuses,
		// the error sound plays and nothing changes.
		if (!pHUDManager.m_pIngame_Order.IsEnoughtFuel(tSkill.m_iBaseTurn) || !m_pASkill.IsSkillUsable())
		{
			GameManager.Instance.m_pSoundManager.PlayButtonError();
			return;
		}

		pHUDManager.m_pIngame_Order.ChargeFuel(-tSkill.m_iBaseTurn);
		m_iShipTurn[iSelect] = 0;

		if (pHUDManager.GetIsShipSkillMenuOpen())
			pHUDManager.ShowShipSkillMenu(false);

		m_pIngameManager.m_pNowSkillUseUnit = this;
		m_pIngameManager.m_iNowShipSkillNum = iSelect;
		m_pASkill.UseSkill();
	}

	public bool IsShipSkillUsable()
	{
		Ingame_Order pOrder = m_pIngameManager.m_pHUDManager.m_pIngame_Order;
		_TBattleShip_Unlock tShip = Info.GetBattleShipSkillGroup(m_tRobot.m_iIndex);

		// Returns true as soon as any of the three ship skills is both affordable and usable.
		for (int i = 0; i < 3; ++i)
		{
			_TSkill tSkill = Info.GetSkillManager().GetSkill(tShip.m_iShipSkill[i]);
			if (pOrder.IsEnoughtFuel(tSkill.m_iBaseTurn) && ((ASkill_BattleShip)m_pASkill).GetSkill(i).IsSkillUsable())
				return true;
		}
		return false;
	}

	// 스킬을 쓸 수 있으면 초상이 밝아진다.
	public void SetAnimateAlpha()
	{
		if (m_pSprite == null)
			return;

		// Full alpha when the skill is usable, half otherwise. An inactive object cannot start
		// coroutines, so its alpha is set directly.
		m_fTargetAlpha = IsSkillUsable() ? 1.0f : 0.5f;
		if (!gameObject.activeInHierarchy)
			m_pSprite.alpha = m_fTargetAlpha;
		else if (!m_bAnimateAlpha)
			StartCoroutine(_AnimateAlpha());
	}

	void OnDisable()
	{
		// Disabling the object stops its coroutines, so clearing the flag lets the next
		// SetAnimateAlpha start a fresh fade.
		m_bAnimateAlpha = false;
	}

	IEnumerator _AnimateAlpha()
	{
		m_bAnimateAlpha = true;
		// Steps 0.05 every 0.01 seconds until within 0.05 of the target, and the line after the
		// loop snaps to the exact value.
		while (Mathf.Abs(m_pSprite.alpha - m_fTargetAlpha) > 0.05f)
		{
			m_pSprite.alpha += (m_pSprite.alpha < m_fTargetAlpha) ? 0.05f : -0.05f;
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		m_pSprite.alpha = m_fTargetAlpha;
		m_bAnimateAlpha = false;
	}

	#endregion

	#region 입력 : 누르면 스킬, 0.2초 누르고 있으면 정보

	private bool IsCanInput()
	{
		return m_pIngameManager.m_pBubbleManager.IsCanMouseInput() && !m_pIngameManager.m_pBubbleManager.IsCheckTime();
	}

	void OnPress(bool bPressed)
	{
		if (m_bIsShip || !IsActive())
			return;

		m_bPressed = bPressed;
		if (bPressed && IsCanInput())
			StartCoroutine(_CheckPress());
	}

	IEnumerator _CheckPress()
	{
		float fDt = 0.0f;
		m_bShowInfo = false;

		// Releasing before 0.2 seconds ends the coroutine with m_bShowInfo false, so OnClick
		// treats the press as a tap.
		while (m_bPressed && fDt < 0.2f)
		{
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}

		if (!m_bPressed)
			yield break;

		// Set before the info opens, so the click that follows a hold is ignored by OnClick.
		m_bShowInfo = true;
		m_pIngameManager.m_pHUDManager.m_pParty.OpenInfo(this);

		while (m_bPressed)
			yield return new WaitForEndOfFrame();

		m_pIngameManager.m_pHUDManager.m_pParty.CloseInfo();
	}

	void OnClick()
	{
		if (m_bIsShip || !IsActive() || m_bShowInfo || !IsCanInput())
			return;

		if (!IsSkillUsable())
		{
			GameManager.Instance.m_pSoundManager.PlayButtonError();
			return;
		}

		// PlayerPrefs.GetInt returns 0 for an absent key, so without the preference the skill is
		// used with no confirmation popup.
		if (PlayerPrefs.GetInt("Ingame_Show_Skill_Question") == 1)
			m_pIngameManager.m_pPopupManager.OpenUseSkillPopup(this);
		else
			UseSkill();
	}

	#endregion

	#region 저장 : "X" 또는 "로봇;레벨;스킬레벨;추가HP;추가공격;추가회복;스킬턴;행동불능"

	public void SaveData()
	{
		// An empty slot saves "X", which splits into one field, so LoadData rebuilds it as an
		// empty robot.
		string strData = "X";
		if (IsActive())
		{
			strData = string.Format("{0};{1};{2};{3};{4};{5};{6};{7}", m_tInvenRobot.m_iRobotIndex, m_tInvenRobot.m_iLevel, m_tInvenRobot.m_iSkillLevel,
				m_tInvenRobot.m_iPlusHP, m_tInvenRobot.m_iPlusAtk, m_tInvenRobot.m_iPlusHeal, m_iNowTurn, m_iBinding);
		}
		GameManager.Instance.m_pSaveManager.SetParty(m_iIndex, strData);
	}

	public void LoadData(int iIndex)
	{
		Initialize();
		m_iIndex = iIndex;

		string strData;
		GameManager.Instance.m_pSaveManager.GetParty(iIndex, out strData);
		string[] arrData = strData.Split(';');

		_TInventoryRobot tInvenRobot = new _TInventoryRobot(true);
		// Any other field count keeps the fresh default robot, and int.Parse throws on a
		// non-numeric field.
		if (arrData.Length == 8)
		{
			tInvenRobot.m_iRobotIndex	= int.Parse(arrData[0]);
			tInvenRobot.m_iLevel		= int.Parse(arrData[1]);
			tInvenRobot.m_iSkillLevel	= int.Parse(arrData[2]);
			tInvenRobot.m_iPlusHP		= int.Parse(arrData[3]);
			tInvenRobot.m_iPlusAtk		= int.Parse(arrData[4]);
			tInvenRobot.m_iPlusHeal		= int.Parse(arrData[5]);
		}
		SetRobot(tInvenRobot);

		// Turn and binding are restored after SetRobot, because SetRobot sets both to 0.
		if (arrData.Length == 8)
		{
			SetNowTurn(int.Parse(arrData[6]));
			m_iBinding = int.Parse(arrData[7]);
			SetAnimateAlpha();
		}
	}

	#endregion
}

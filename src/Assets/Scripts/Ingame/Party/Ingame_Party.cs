/*
 * Runs the in-game party: six member slots plus a ship slot. It turns bubble matches and combos
 * into per-member attack power and a shared heal amount, and keeps the party's current HP against
 * a max HP summed from member and ship status. Slot 0 is the leader and slot 5 the friend.
 * RefreshLeaderBuff loads their leader skills and set-item options, which are then read by
 * AddLeaderSkillDamage, the Get...Damage multipliers and CheckReduceDamage for incoming hits.
 * Several entry points run Initialize lazily; others, such as AddTurn and AddLeaderSkillDamage,
 * expect SceneInitialize or LoadPartySetting to have run. ResetPower clears per-turn state, and
 * SavePartySetting/LoadPartySetting move the party, ship and HP through the save manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

public class Ingame_Party : MonoBehaviour 
{
	/// <summary>
	/// Filled in Initialize from the children Party01 to Party06. Index 0 is treated as the leader
	/// and index 5 as the friend by all leader-skill code below.
	/// </summary>
	private Ingame_Party_ChildScript[]    m_pUIParty = new Ingame_Party_ChildScript[6];       // 파티원 UI
	/// <summary>
	/// Not found as a child: Initialize adds it as a new component on this object. It adds ship HP
	/// and heal power in RefreshLeaderStatus and owns the three ship skills.
	/// </summary>
	private Ingame_Party_ChildScript      m_pUIShip;                                          // 배
	/// <summary>
	/// Recomputed by RefreshLeaderStatus as the truncated sum of member and ship HP. SetNowHP and
	/// GetNowHP cap current HP to it.
	/// </summary>
	public int              m_iMaxHP = 1;                                                     // 최대 체력
	/// <summary>
	/// Scratch copy of the plain HP value used inside SetNowHP, GetNowHP and AddHP. It is
	/// overwritten on every call, so read HP through GetNowHP instead.
	/// </summary>
	private int             mTempLife = 1;

	/// <summary>
	/// Starts at 1 and rises by 0.25 per combo while heal bubbles have been matched this turn.
	/// ResetPower returns it to 1.
	/// </summary>
	private float           m_fComboPer = 1.0f;                                               // 콤보퍼센트
	/// <summary>
	/// Sum of the heal-bubble fractions passed to AddPower this turn. It is reset to 0 by
	/// ResetPower.
	/// </summary>
	private float           m_fHealPer;                                                               // 회복력
	/// <summary>
	/// Party heal power from RefreshLeaderStatus, floored at 0. GetHealPower multiplies it by the
	/// heal and combo percentages.
	/// </summary>
	private int             m_iHealPower;
	/// <summary>
	/// Set at the end of Initialize so the lazy checks in the public methods run Initialize once.
	/// </summary>
	private	bool            m_bInitialize;

	/// <summary>
	/// Filled by RefreshLeaderBuff when the leader's skill type is 1, otherwise left cleared.
	/// Readers work from a local copy that they clear when slot 0 is inactive or bound.
	/// </summary>
	private _TLeaderSkill_BuffType  m_tLeaderBuff;                                              // 리더 버프
	private _TLeaderSkill_BuffType  m_tFriendBuff;                                              // 프렌드 버프
	/// <summary>
	/// Counter-attack damage per enemy index, written by CheckReduceDamage for skill type 6 and
	/// zeroed by ResetPower. With six entries, enemy indices must be 0 to 5.
	/// </summary>
	private int[]                   m_iLeaderCounter = new int[6];
	private int[]                   m_iFriendCounter = new int[6];
	/// <summary>
	/// Written by CheckReduceDamage when a type-4 skill is present. It is true when HP after
	/// earlier damage is at or above the skill's percentage threshold.
	/// </summary>
	private bool            m_bWill;
	/// <summary>
	/// Raised by CheckReduceDamage after GetReduceDamage has already run for that hit. The raised
	/// flags are played and cleared by GetReduceDamage on the next hit.
	/// </summary>
	private bool            m_bShowLeaderSkillUse;
	private bool            m_bShowFriendSkillUse;
	/// <summary>
	/// Once true, SetColorTotalDamage returns at once. Nothing in this class sets it back to false.
	/// </summary>
	private bool            m_bIsSetColorTotalDamage;
	/// <summary>
	/// Entries 0 and 1 are loaded by RefreshLeaderBuff. Entry 2 is read only by
	/// GetMultiColorDamage, which pairs it with party slot 0.
	/// </summary>
	private _TLeaderSkill[] m_tLeaderSkill = new _TLeaderSkill[3];                              // 0번이 리더, 1번이 프렌드

	/// <summary>
	/// Entry 0 is marked with SetIsLeader. Both entries are recomputed against the whole party by
	/// CalcOption whenever the leader or friend state is refreshed.
	/// </summary>
	private _TSetItemOption[]   m_tSetItemOption = new _TSetItemOption[2];                          // 0번이 리더, 1번이 프렌드
	/// <summary>
	/// Reloaded from the skill manager each time a multiplier is computed. An entry whose m_iIndex
	/// is 0 adds no set bonus.
	/// </summary>
	private _TSetLeaderSkill[]  m_tSetLeaderSkill = new _TSetLeaderSkill[2];
	private int[]           m_iColorTotalDamage = new int[5];

	private Ingame_HUDManager m_pHUDManager;
	private Ingame_Manager m_pIngameManager;

	private Ingame_Party_Popup m_pPartyPopup;

	/// <summary>
	/// Colors matched this turn. Only entries 0 to 4 are ever set true (by AddPower) and counted by
	/// GetAttackColorNum; the whole array is handed to the multi-color and core-combo checks.
	/// </summary>
	private bool[]      m_bAttackColor = new bool[7];

	public Ingame_Party_ChildScript GetParty(int iIndex) { return m_pUIParty[iIndex]; }
	/// <summary>
	/// Compares references across the six slots. The ship or any other script returns -1.
	/// </summary>
	public int GetPartyIndex(Ingame_Party_ChildScript pPartyMember) 
	{
		// 본인의 위치를 반환한다.
		for(int i=0;i<m_pUIParty.Length;i++)
		{
			if(pPartyMember == m_pUIParty[i])
			{
				return i;
			}
		}

		return -1;
	}
	public Ingame_Party_ChildScript GetBattleShip() { return m_pUIShip; }
	public _TSetItemOption[] GetSetOption() { return m_tSetItemOption; }
	/// <summary>
	/// Sums the leader's and friend's set-item bonus: 1 attack, 2 HP, 3 heal, 4 defence. For
	/// example, attack 0.1 + 0.05 gives 0.15. Any other type returns 0.
	/// </summary>
	public float GetSetItemOptionByType(int iType)
	{
		float fGetVal = 0;
		
		switch(iType)
		{
		case 1:
			fGetVal = m_tSetItemOption[0].m_fPer_Atk + m_tSetItemOption[1].m_fPer_Atk;
			break;
		case 2:
			fGetVal = m_tSetItemOption[0].m_fPer_HP + m_tSetItemOption[1].m_fPer_HP;
			break;
		case 3:
			fGetVal = m_tSetItemOption[0].m_fPer_Heal + m_tSetItemOption[1].m_fPer_Heal;
			break;
		case 4:
			fGetVal = m_tSetItemOption[0].m_fPer_DEF + m_tSetItemOption[1].m_fPer_DEF;
			break;
		}

		return fGetVal;
	}

	/// <summary>
	/// Runs once, guarded by m_bInitialize. SetNowHP(1) runs while m_iMaxHP still has its old
	/// value, so HP starts at 1 until SceneInitialize or LoadPartySetting sets it. Party01 to
	/// Party06 and Popup must exist as direct children, because the Find results are used without a
	/// null check.
	/// </summary>
	private void Initialize()
	{
		SetNowHP(1);

		Transform trans;
		trans = transform.Find("Party01");
		m_pUIParty[0] = trans.GetComponent<Ingame_Party_ChildScript>();
		trans = transform.Find("Party02");
		m_pUIParty[1] = trans.GetComponent<Ingame_Party_ChildScript>();
		trans = transform.Find("Party03");
		m_pUIParty[2] = trans.GetComponent<Ingame_Party_ChildScript>();
		trans = transform.Find("Party04");
		m_pUIParty[3] = trans.GetComponent<Ingame_Party_ChildScript>();
		trans = transform.Find("Party05");
		m_pUIParty[4] = trans.GetComponent<Ingame_Party_ChildScript>();
		trans = transform.Find("Party06");
		m_pUIParty[5] = trans.GetComponent<Ingame_Party_ChildScript>();

		m_pUIShip = gameObject.AddComponent<Ingame_Party_ChildScript>();

		trans = transform.Find("Popup");
		m_pPartyPopup = trans.GetComponent<Ingame_Party_Popup>();

		// Only the first six of the seven attack-color flags are cleared here and in ResetPower.
		for (int i = 0; i < 6; i++)
		{
			if(m_pUIParty[i].IsActive())
			{
				m_pUIParty[i].ResetPower();
			}

			m_bAttackColor[i] = false;
		}

		// The parent must carry the HUD manager; most HUD updates in this class go through it.
		m_pHUDManager = transform.parent.GetComponent<Ingame_HUDManager>();
		RUtil.GetIngameManager(transform.parent, out m_pIngameManager);
		
		m_bInitialize = true;
	}

	/// <summary>
	/// Sets up the party in a fixed order: slot indices, ship, activation, set-item options from
	/// the leader's and friend's leader-skill ids, then leader skills, status, and HP.
	/// RefreshLeaderStatus must come before SetNowHP(m_iMaxHP), because SetNowHP caps to the max HP
	/// it computes.
	/// </summary>
	public void SceneInitialize()
	{
		if (!m_bInitialize)
		{
			Initialize();
		}

		for(int i=0;i<6;i++)
		{
			m_pUIParty[i].SetIndex(i);
		}

		int iShipIndex = InfoMyChar.Info_Ship;
		m_pUIShip.SetShip(iShipIndex);

		gameObject.SetActive(true);

		// These options are set even for an inactive slot. When the dungeon has condition type 12,
		// RefreshLeaderBuff returns before recomputing them, so these values remain.
		m_tSetItemOption[0] = Info.GetSkillManager().GetSetItemOption(m_pUIParty[0].m_tRobot.m_iLeaderSkill);
		m_tSetItemOption[0].SetIsLeader();
		m_tSetItemOption[0].CalcOption(m_pUIParty);

		m_tSetItemOption[1] = Info.GetSkillManager().GetSetItemOption(m_pUIParty[5].m_tRobot.m_iLeaderSkill);
		m_tSetItemOption[1].CalcOption(m_pUIParty);

		m_tSetLeaderSkill[0] = Info.GetSkillManager().GetSetLeaderSkill(m_pUIParty[0].m_tRobot.m_iLeaderSkill);
		m_tSetLeaderSkill[1] = Info.GetSkillManager().GetSetLeaderSkill(m_pUIParty[5].m_tRobot.m_iLeaderSkill);

		RefreshLeaderBuff();
		RefreshLeaderStatus();

		SetNowHP(m_iMaxHP);
	}

	/// <summary>
    /// 파티원들의 누적데미지를 더함
    /// </summary>
	public void SetColorTotalDamage()
	{
		if (m_bIsSetColorTotalDamage)
			return;

		m_bIsSetColorTotalDamage = true;
		for(int i = 0; i < 6; ++i)
		{
			m_pUIParty[i].AddColorDamage(ref m_iColorTotalDamage);
		}
		
	}

	/// <summary>
	/// 해당 속성의 누적 데미지를 반환
    /// -1일 경우  모든 속성의 누적 데미지
    /// </summary>
    /// <param name="iColorIndex"></param>
    /// <returns></returns>
	public int GetColorTotalDamage(int iColorIndex = -1)
	{
		if(iColorIndex == -1)
		{
			int iGetDamage = 0;
			for(int i = 0; i < m_iColorTotalDamage.Length; ++i)
			{
				iGetDamage += m_iColorTotalDamage[i];
			}

			return iGetDamage;
		}
		else if(iColorIndex >= 0 && iColorIndex < m_iColorTotalDamage.Length)
		{
			return m_iColorTotalDamage[iColorIndex];
		}

		return 0;
	
	}

	/// <summary>
	/// Truncates the product. For example, heal 1.5, combo 1.25 and heal power 200 give 375.
	/// </summary>
	public int GetHealPower() { return (int)(m_fHealPer * m_fComboPer * m_iHealPower); }

	/// <summary>
	/// Heal bubbles only raise the heal fraction and show the heal on the HUD without the combo
	/// factor. Any other bubble goes to each active member, and a color index below 5 is marked as
	/// attacked when at least one member accepts it.
	/// </summary>
	public void AddPower(EBubble eBubble, float fPer)
	{
		if (!m_bInitialize)
		{
			Initialize();
		}

		if(eBubble == EBubble.eBubble_Heal)
		{
			m_fHealPer += fPer;
			m_pHUDManager.SetHeal((int)(m_fHealPer * m_iHealPower));
		}
		else
		{
			for(int i=0;i<6;i++)
			{
				if(m_pUIParty[i].IsActive())
				{
					if(m_pUIParty[i].AddPower(eBubble, fPer))
					{
						if(Info.GetBubbleToInt(eBubble) < 5)
						{
							m_bAttackColor[Info.GetBubbleToInt(eBubble)] = true;
						}
					}					
				}
			}
		}
	}

	/// <summary>
	/// The combo heal bonus grows only after some heal has been matched. For example, three combos
	/// with heal matched give 1 + 3 × 0.25 = 1.75. Every active member then applies its own combo
	/// step.
	/// </summary>
	public void AddComboPower()
	{
		if (!m_bInitialize)
		{
			Initialize();
		}

		if(m_fHealPer > 0.0f)
		{
			m_fComboPer += 0.25f;
			m_pHUDManager.SetHeal((int)(m_fHealPer * m_fComboPer * m_iHealPower));
		}

		for(int i=0;i<6;i++)
		{
			if(m_pUIParty[i].IsActive())
			{
				m_pUIParty[i].AddComboPower();
			}
		}
	}

	/// <summary>
	/// Applies leader and friend skill bonuses to member power after a match. The buffs are taken
	/// into locals and cleared when slot 0 or 5 is inactive or bound (m_iBinding &gt; 0). Each side
	/// picks one multiplier by skill type; types not listed leave 1.0, and type 2 loads an
	/// HP-conditional buff instead. Member buffs are checked, the combined multiplier is applied,
	/// and the skill-use effect plays for each side that contributed.
	/// </summary>
	public void AddLeaderSkillDamage()
	{
		_TLeaderSkill_BuffType tBuffLeader = m_tLeaderBuff;
		_TLeaderSkill_BuffType tBuffFriend = m_tFriendBuff;

		_TLeaderSkill_HPBuffType tHPBuffLeader = new _TLeaderSkill_HPBuffType();
		tHPBuffLeader.Clear();

		_TLeaderSkill_HPBuffType tHPBuffFriend = new _TLeaderSkill_HPBuffType();
		tHPBuffFriend.Clear();

		// These must already be loaded by RefreshLeaderBuff; cleared entries select no case in the
		// switches below.
		_TLeaderSkill tLeaderSkill = m_tLeaderSkill[0];
		_TLeaderSkill tFriendSkill = m_tLeaderSkill[1];

		if(!m_pUIParty[0].IsActive() || m_pUIParty[0].m_iBinding > 0)
		{
			tBuffLeader.Clear();
		}
		if(!m_pUIParty[5].IsActive() || m_pUIParty[5].m_iBinding > 0)
		{
			tBuffFriend.Clear();
		}

		bool bLeaderBuff = false;
		bool bFriendBuff = false;

		bool bLeaderHPBuff = false;
		bool bFriendHPBuff = false;

		bool bLeaderAtkBuff = false;
		bool bFriendAtkBuff = false;

		float fLeaderBuff = 1.0f;
		float fFriendBuff = 1.0f;
		float fComboBuff = 1.0f;

		switch(tLeaderSkill.m_iSkillType)
		{
		case 2:
			tHPBuffLeader = Info.GetSkillManager().GetLeaderSkillBuffHP(tLeaderSkill.m_iSubIndex);
			break;
		case 3:
			fLeaderBuff = GetLeaderComboMultiDamage(m_pIngameManager.m_pBubbleManager.GetComboCount());
			break;
		case 5:
			fLeaderBuff = GetMultiColorDamage(0);
			break;
		case 8:
			fLeaderBuff = GetOneDrawMultiDamage(true);
			break;
		case 9:
			fLeaderBuff = GetZDGuageMultiDamage(true);
			break;
		case 10:
			fLeaderBuff = GetZDUseMultiDamage(true);
			break;
		case 11:
			fLeaderBuff = GetZDAcqireMultiDamage(true);
			break;
		case 12:
			fLeaderBuff = GetZDPerMultiDamage(true);
			break;
		case 13:
			fLeaderBuff = GetOddCoreCountDamage(true);
			break;
		case 14:
			fLeaderBuff = GetCoreComboDamage(true);
			break;
		case 15:
			fLeaderBuff = GetColorComboDamage(true);
			break;
		case 16:
			fLeaderBuff = GetConComboDamage(true);
			break;
		case 17:
			fLeaderBuff = GetConColorDamage(true);
			break;
				
		}
		
		switch(tFriendSkill.m_iSkillType)
		{
		case 2:
			tHPBuffFriend = Info.GetSkillManager().GetLeaderSkillBuffHP(tFriendSkill.m_iSubIndex);
			break;
		case 3:
			fFriendBuff = GetFriendComboMultiDamage(m_pIngameManager.m_pBubbleManager.GetComboCount());
			break;
		case 5:
			fFriendBuff = GetMultiColorDamage(1);
			break;
		case 8:
			fFriendBuff = GetOneDrawMultiDamage(false);
			break;
		case 9:
			fFriendBuff = GetZDGuageMultiDamage(false);
			break;
		case 10:
			fFriendBuff = GetZDUseMultiDamage(false);
			break;
		case 11:
			fFriendBuff = GetZDAcqireMultiDamage(false);
			break;
		case 12:
			fFriendBuff = GetZDPerMultiDamage(false);
			break;
		case 13:
			fFriendBuff = GetOddCoreCountDamage(false);
			break;
		case 14:
			fFriendBuff = GetCoreComboDamage(false);
			break;
		case 15:
			fFriendBuff = GetColorComboDamage(false);
			break;
		case 16:
			fFriendBuff = GetConComboDamage(false);
			break;
		case 17:
			fFriendBuff = GetConColorDamage(false);
			break;
		}

		// When the HUD's combo-enhance skill is on and the combo count reaches m_iComboEnhanceNum,
		// its percentage replaces the neutral 1.0.
		if(m_pHUDManager.m_bSkill_NUM_COMBO_ATK_PER)
	    {
		    if(m_pHUDManager.m_iComboEnhanceNum <= m_pIngameManager.m_pBubbleManager.GetComboCount())
		    {
			    fComboBuff = m_pHUDManager.m_fComboEnhancePer;
		    }
	    }

		// 마지막 일침에 의한 데미지 업 효과
		if(m_pHUDManager.m_listPlayerBuff[6] == true)
		{
			// It is multiplied into the combo factor, so it reaches members only through the
			// shared product below.
			fComboBuff *= m_pHUDManager.m_fCutHpAddDamage;
		}

		Debug.Log("fLeaderBuff - " + fLeaderBuff + "  fFriendBuff - " + fFriendBuff + " tLeaderBuff " + tBuffLeader.m_fAtk + " tFriendBuff " + tBuffFriend.m_fAtk);
		Debug.Log("Combo num - " + m_pIngameManager.m_pBubbleManager.GetComboCount());

		for(int i=0;i<6;i++)
		{
			if(m_pUIParty[i].IsActive())
			{
				// The out flags are reassigned for each active member. The HP-buff flags change
				// only when their buff applies, so they carry over between iterations.
				m_pUIParty[i].CheckLeaderBuffAttack(tBuffLeader,tBuffFriend, out bLeaderBuff, out bFriendBuff);

				// The HP buff is used only when it is not empty and IsCanUse accepts the current
				// and max HP.
				if(!tHPBuffLeader.IsEmpty() && tHPBuffLeader.IsCanUse(GetNowHP(),m_iMaxHP))
				{
					m_pUIParty[i].CheckLeaderHPBuffAttack(tHPBuffLeader, out bLeaderHPBuff);
				}

				if(!tHPBuffFriend.IsEmpty() && tHPBuffFriend.IsCanUse(GetNowHP(),m_iMaxHP))
				{
					m_pUIParty[i].CheckLeaderHPBuffAttack(tHPBuffFriend, out bFriendHPBuff);
				}

				// Only a combined gain above 1 is applied. For example, 1.0 × 1.2 × 1.5 gives 1.8,
				// while a product of exactly 1 or lower changes nothing.
				if(fComboBuff * fLeaderBuff * fFriendBuff > 1.0f)
				{
					m_pUIParty[i].MultiPower(fComboBuff * fLeaderBuff * fFriendBuff, true);
				}
			}

			// Accumulates across the loop, so any member that triggered a buff makes that side's
			// effect play.
			bLeaderAtkBuff = bLeaderAtkBuff || bLeaderBuff || bLeaderHPBuff;
			bFriendAtkBuff = bFriendAtkBuff || bFriendBuff || bFriendHPBuff;
		}

		// A type-10 skill that produced a gain charges fuel by the amount
		// GetOperatorReduceUseZD(-4) returns. This happens once even if both sides have type 10.
		// When fuel drops to 0 or below, the shared usable flag on _TLeaderSkill_ZDUse is switched
		// off.
		if(((tFriendSkill.m_iSkillType == 10 && fFriendBuff > 1.0f) || (tLeaderSkill.m_iSkillType == 10 && fLeaderBuff > 1.0f)) == true)
		{
			int iFuel = Info.GetOperatorReduceUseZD(-4);
			m_pHUDManager.m_pIngame_Order.ChargeFuel(iFuel);

			if(m_pHUDManager.m_pIngame_Order.GetFuel() <= 0)
			{
				_TLeaderSkill_ZDUse.m_bIsUsable = false;
			}
		}

		if(bLeaderAtkBuff || fLeaderBuff > 1.0f)
		{
			StartCoroutine(AnimateLeaderSkillUse()); 
		}

		if(bFriendAtkBuff || fFriendBuff > 1.0f)
		{
			StartCoroutine(AnimateFriendSkillUse());
		}
	}

	/// <summary>
	/// Start-of-turn reset: heal fraction to 0, combo bonus to 1, member powers, the first six
	/// attack colors, and all counter-attack values.
	/// </summary>
	public void ResetPower()
	{
		if (!m_bInitialize)
		{
			Initialize();
		}

		m_fHealPer = 0.0f;
		m_fComboPer = 1.0f;
		
		for(int i=0;i<6;i++)
		{
			if(m_pUIParty[i].IsActive())
			{
				m_pUIParty[i].ResetPower();
			}

			m_bAttackColor[i] = false;
		}
		
		for(int i=0;i<6;i++)
		{
			m_iLeaderCounter[i] = 0;
			m_iFriendCounter[i] = 0;
		}
	}
	public int GetMaxHP() { return m_iMaxHP; }
	// 체력 암호화
	private int             m_iNowLife = 1;
	// 현재 체력

	public int GetXORIntiger()
	{
		return 23129;
	}

	/// <summary>
	/// Caps only from above. For example, with max 1000, SetNowHP(1200) stores 1000, while negative
	/// values are stored as given (AddHP floors at 0 before calling).
	/// </summary>
	public void SetNowHP(int iNowLife)
	{
		mTempLife = iNowLife;
		
		if (mTempLife > m_iMaxHP)
			mTempLife = m_iMaxHP;
		
		m_iNowLife = (mTempLife ^ GetXORIntiger());
	}	
	
	/// <summary>
	/// Decodes the stored HP and, if max HP has since dropped below it, clamps and writes the
	/// clamped value back.
	/// </summary>
	public int GetNowHP()
	{
		mTempLife = (m_iNowLife ^ GetXORIntiger());
		
		if (mTempLife > m_iMaxHP)
		{
			mTempLife = m_iMaxHP;
			m_iNowLife = (mTempLife ^ GetXORIntiger());
		}
			
		return mTempLife;
	}
	
	/// <summary>
	/// Heals by GetHealPower, which already includes the combo factor.
	/// </summary>
	public void CheckHeal()
	{
		AddHP(GetHealPower());
	}

	/// <summary>
	/// Maps 0 to slot 0 and 1 to slot 5; other numbers use slot 0. It heals only when that slot is
	/// active and unbound, the skill is combo type 3, and the combo buff's attack type is 2. The
	/// member's GetHeal result at the buff rate is shown on the HUD and added to HP.
	/// </summary>
	public void CheckAutoLeaderHeal(int iLeaderNumber)
	{
		int iNumber = 0;

		switch(iLeaderNumber)
		{
		case 0:
			iNumber = 0;
			break;
		case 1:
			iNumber = 5;
			break;
		}

		if(m_pUIParty[iNumber].IsActive() && m_pUIParty[iNumber].m_iBinding <= 0 && m_tLeaderSkill[iLeaderNumber].m_iSkillType == 3)
		{
			_TLeaderSkill_ComboBuff tBuff = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillBuffCombo(m_tLeaderSkill[iLeaderNumber].m_iSubIndex);

			if(tBuff.m_iAtkType == 2)
			{
				int iResult = m_pUIParty[iNumber].GetHeal(tBuff.m_fRate);
				m_pHUDManager.SetHeal(iResult);
				AddHP(iResult);
			}
		}
	}

	/// <summary>
	/// Adds a signed amount and floors at 0; SetNowHP applies the cap. For example, HP 300 with
	/// -500 gives 0, and HP 900 with +300 at max 1000 gives 1000.
	/// </summary>
	public void AddHP(int iLife)
	{
		mTempLife = GetNowHP() + iLife;
		if (mTempLife < 0)
		{
			mTempLife = 0;
		}
	
		SetNowHP(mTempLife);
	}

	/// <summary>
	/// Advances each active member and the ship, blinks the order button when a ship skill is
	/// usable, then recomputes max HP and heal power, which can change as binds run out.
	/// </summary>
	public void AddTurn()
	{
		for(int i=0;i<6;i++)
		{
			if (m_pUIParty[i].IsActive())
			{
				m_pUIParty[i].AddTurn();
			}
		}

		m_pUIShip.AddTurn();
		m_pHUDManager.OrderBlink(m_pUIShip.IsShipSkillUsable());

		RefreshLeaderStatus();
	}

	/// <summary>
	/// Same turn advance as AddTurn, but without RefreshLeaderStatus, so max HP and heal power stay
	/// as they were.
	/// </summary>
	public void AddBonusTurn()
	{
		for(int i=0;i<6;i++)
		{
			if (m_pUIParty[i].IsActive())
			{
				m_pUIParty[i].AddTurn();
			}
		}
		
		m_pUIShip.AddTurn();
		m_pHUDManager.OrderBlink(m_pUIShip.IsShipSkillUsable());
	}

	/// <summary>
	/// Passes the bubble to every active member; ResetAllAttack clears it again.
	/// </summary>
	public void AddAllAttack(EBubble eBubble)
	{
		for(int i=0;i<6;i++)
		{
			if (m_pUIParty[i].IsActive())
			{
				m_pUIParty[i].AddAllAttack(eBubble);
			}
		}
	}

	public void ResetAllAttack()
	{
		for(int i=0;i<6;i++)
		{
			if (m_pUIParty[i].IsActive())
			{
				m_pUIParty[i].ResetAllAttack();
			}
		}
	}

	/// <summary>
	/// iIndex is not range-checked and must be 0 to 5; an inactive slot reports false.
	/// </summary>
	public bool IsAllAttack(int iIndex)
	{
		if (m_pUIParty[iIndex].IsActive())
		{
			return m_pUIParty[iIndex].IsAllAttack();
		}

		return false;
	}

	public bool IsAllAttack_Dual(int iIndex)
	{
		if (m_pUIParty[iIndex].IsActive())
		{
			return m_pUIParty[iIndex].IsAllAttack_Dual();
		}
		
		return false;
	}

	# region EVENTS

	/// <summary>
	/// Builds the popup text. A robot shows its name, color and base power, then its skill name and
	/// remaining turns, or string 2001 when it has no skill. The ship shows the selected ship skill
	/// with either string 743 or the fuel it needs, or, with no selection, its name, color, attack
	/// and current/max fuel.
	/// </summary>
	public void OpenInfo(Ingame_Party_ChildScript pScript)
	{
		if(!m_bInitialize)
		{
			Initialize();
		}
		
		StringBuilder strInfo = new StringBuilder();
		
		if(!pScript.GetIsShip())
		{
			strInfo.AppendLine(pScript.m_tRobot.GetRobotName());
			strInfo.AppendFormat(StringManager.GetGameString(2000), 
				Info.GetBubbleColorToString(pScript.m_tRobot.m_eColor), pScript.GetBasePower());

			if(pScript.m_tSkill.IsEmpty())
			{
				strInfo.Append(StringManager.GetGameString(2001));
			}
			else
			{
				strInfo.AppendFormat(StringManager.GetGameString(2002),
					pScript.m_tSkill.GetSpellName(), pScript.GetRemindTurn());
			}
		}
		else
		{
			// 선택된 함선스킬이 있다면
			if(ASkill_BattleShip.m_iSelectSkill != -1)
			{
				// The static selection indexes the ship's skill group; the skill's m_iBaseTurn is
				// used as the fuel requirement.
				_TSkill tSkill = Info.GetSkillManager().GetSkill(
					Info.GetBattleShipSkillGroup(pScript.m_tRobot.m_iIndex).m_iShipSkill[ASkill_BattleShip.m_iSelectSkill]);

				int uNeedOrder = tSkill.m_iBaseTurn;
				int uNowOrder = m_pHUDManager.m_pIngame_Order.GetNowFuel();

				if(m_pHUDManager.m_pIngame_Order.IsEnoughtFuel(uNeedOrder))
				{
					strInfo.AppendFormat(StringManager.GetGameString(742), pScript.GetSkillTitle(), 
						StringManager.GetGameString(743));
				}
				else
				{
					strInfo.AppendFormat(StringManager.GetGameString(741), pScript.GetSkillTitle(), uNeedOrder);
				}
			}
			else
			{
				strInfo.AppendLine(pScript.m_tRobot.GetRobotName());
				strInfo.AppendFormat(StringManager.GetGameString(739), 
					Info.GetBubbleColorToString((EBubble)(pScript.m_tRobot.m_iColor1)), pScript.m_tRobot.m_iAtk);
				strInfo.AppendFormat(StringManager.GetGameString(740), 
					m_pHUDManager.m_pIngame_Order.GetNowFuel(), m_pHUDManager.m_pIngame_Order.m_iMaxFuel);
			}
		}

		m_pPartyPopup.SetText(strInfo.ToString());
		m_pPartyPopup.Show(true);
	}

	public void CloseInfo()
	{
		if(!m_bInitialize)
		{
			Initialize();
		}

		m_pPartyPopup.Show(false);
	}

	#endregion

	/// <summary>
	/// Out-of-range or inactive slots return false. Otherwise the result is true when the member
	/// has power above 0 on the main or sub channel chosen by bMain.
	/// </summary>
	public bool IsLoadBullet(int iIndex, bool bMain)
	{
		if (iIndex > 5 || iIndex < 0)
			return false;

		if (!m_pUIParty[iIndex].IsActive())
			return false;

		if (m_pUIParty[iIndex].GetPower(bMain) > 0)
			return true;

		return false;
	}

	/// <summary>
	/// Same range and active checks as IsLoadBullet, returning 0 instead of false.
	/// </summary>
	public int GetBulletPower(int iIndex, bool bMain)
	{
		if (iIndex > 5 || iIndex < 0)
			return 0;

		if (!m_pUIParty[iIndex].IsActive())
			return 0;
		
		return m_pUIParty[iIndex].GetPower(bMain);
	}
	# region LEADER_SKILL

	/// <summary>
	/// Clears both buffs and both leader skills first. In a dungeon with condition type 12 it
	/// returns there, so no leader or friend skill is loaded. Otherwise each active slot (0 and 5)
	/// loads its leader skill and set-item option, and only skill type 1 fills the persistent buff.
	/// </summary>
	private void RefreshLeaderBuff()
	{
		m_tLeaderBuff.Clear();
		m_tFriendBuff.Clear();
		m_tLeaderSkill[0].Clear();
		m_tLeaderSkill[1].Clear();

		if(m_pIngameManager.GetDungeonHasConditionType(12))
		{
			return;
		}

		if(m_pUIParty[0].IsActive())
		{
			m_tLeaderSkill[0] = Info.GetSkillManager().GetLeaderSkill(m_pUIParty[0].m_tRobot.m_iLeaderSkill);

			m_tSetItemOption[0] = Info.GetSkillManager().GetSetItemOption(m_pUIParty[0].m_tRobot.m_iLeaderSkill);
			m_tSetItemOption[0].SetIsLeader();
			m_tSetItemOption[0].CalcOption(m_pUIParty);

			if(m_tLeaderSkill[0].m_iSkillType == 1)
			{
				m_tLeaderBuff = Info.GetSkillManager().GetLeaderSkillBuff(m_tLeaderSkill[0].m_iSubIndex); 
			}
		}

		if(m_pUIParty[5].IsActive())
		{
			m_tLeaderSkill[1] = Info.GetSkillManager().GetLeaderSkill(m_pUIParty[5].m_tRobot.m_iLeaderSkill);

			m_tSetItemOption[1] = Info.GetSkillManager().GetSetItemOption(m_pUIParty[5].m_tRobot.m_iLeaderSkill);
			m_tSetItemOption[1].CalcOption(m_pUIParty);

			if(m_tLeaderSkill[1].m_iSkillType == 1)
			{
				m_tFriendBuff = Info.GetSkillManager().GetLeaderSkillBuff(m_tLeaderSkill[1].m_iSubIndex);
			}
		}
	}

	/// <summary>
	/// Indices outside 0 to 5 are ignored without any effect.
	/// </summary>
	public void AddBind(int iIndex, int iTime)
	{
		if(iIndex < 6 && iIndex >= 0)
		{
			m_pUIParty[iIndex].AddBind(iTime);
		}
	}

	public void ResetBind()
	{
		for(int i=0;i<6;i++)
		{
			if(m_pUIParty[i].IsActive())
			{
				m_pUIParty[i].ResetBind();
			}
		}
	}

	/// <summary>
	/// Rebuilds max HP and heal power from every active member plus the ship, with buffs cleared
	/// for an inactive or bound leader or friend. For example, members totalling 1200.7 HP plus a
	/// ship with 300 give m_iMaxHP 1500. Heal power below 0 becomes 0, and current HP is lowered if
	/// it now exceeds the new max.
	/// </summary>
	public void RefreshLeaderStatus()
	{

		// Max HP is 0 while member statuses are gathered; the real total is written only after the
		// loops.
		m_iMaxHP = 0;
		_TLeaderSkill_BuffType tBuffLeader = m_tLeaderBuff;
		_TLeaderSkill_BuffType tBuffFriend = m_tFriendBuff;

		if(!m_pUIParty[0].IsActive() || m_pUIParty[0].m_iBinding > 0)
		{
			tBuffLeader.Clear();
			m_tSetItemOption[0].CalcOption(m_pUIParty);
		}
		if(!m_pUIParty[5].IsActive() || m_pUIParty[5].m_iBinding > 0)
		{
			tBuffFriend.Clear();
			m_tSetItemOption[0].CalcOption(m_pUIParty);
			m_tSetItemOption[1].CalcOption(m_pUIParty);
		}	

		float fHP = 0;
		float fPower = 0;
		float fTotalHP = 0;
		float fTotalHealPower = 0;

		for(int i=0;i < 6;i++)
		{
			if(m_pUIParty[i].IsActive())
			{
				m_pUIParty[i].GetStatus(tBuffLeader, tBuffFriend, out fHP, out fPower);

				fTotalHP += fHP;
				fTotalHealPower += fPower;
			}
		}

		m_pUIShip.GetStatus(tBuffLeader, tBuffFriend, out fHP, out fPower);
		fTotalHP += fHP;
		fTotalHealPower += fPower;

		m_iMaxHP = (int)fTotalHP;

		m_iHealPower = (int)fTotalHealPower < 0 ? 0 : (int)fTotalHealPower;
		if(m_iMaxHP < GetNowHP())
		{
			SetNowHP(m_iMaxHP);
		}
	}

	/// <summary>
	/// Counts matched colors among indices 0 to 4; for example, red and blue matched give 2.
	/// </summary>
	public int GetAttackColorNum()
	{
		int iReturn = 0;
		for(int i=0; i< 5; i++)
		{
			if(m_bAttackColor[i])
			{
				iReturn += 1;
			}
		}

		return iReturn;
	}

	/// <summary>
	/// Index 0 uses slot 0, index 1 uses slot 5, and index 2 pairs slot 0 with m_tLeaderSkill[2];
	/// above 2 it returns 1. It applies only for skill type 5 when GetIsActive accepts this turn's
	/// attack colors. The set-leader bonus multiplies in only for indices 0 and 1 and only when the
	/// base rate exceeds 1.
	/// </summary>
	public float GetMultiColorDamage(int iLeaderIndex)
	{
		if(iLeaderIndex > 2)
		{
			return 1.0f;
		}

		int iPartyNum = 0;

		switch(iLeaderIndex)
		{
		case 0:
			iPartyNum = 0;
			break;
		case 1:
			iPartyNum = 5;
			break;
		case 2:
			iPartyNum = 0;
			break;
		}

		float fGetBuff = 1.0f;
		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderIndex].m_iSkillType == 5)
		{
			_TLeaderSkill_MultiColor tMultiColor = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillMultiColor(m_tLeaderSkill[iLeaderIndex].m_iSubIndex);

			if(tMultiColor.GetIsActive(m_bAttackColor))
			{
				fGetBuff = tMultiColor.m_fAtkPer;

				if(iLeaderIndex < 2)
				{
					m_tSetLeaderSkill[iLeaderIndex] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[iLeaderIndex].m_iIndex);
					if(m_tSetLeaderSkill[iLeaderIndex].m_iIndex != 0 && fGetBuff > 1.0f)
					{
						fGetBuff *= m_tSetLeaderSkill[iLeaderIndex].GetPer(m_pUIParty);
					}
				}

				return fGetBuff;
			}
		}

		return fGetBuff;
	}

	/// <summary>
	/// Multiplies the leader's and friend's combo rates (attack type 1, combo count reached) with
	/// every type 8 to 17 multiplier for both sides. For example, a met leader combo of 1.5 with
	/// everything else neutral gives 1.5.
	/// </summary>
	public float GetMultiComboDamage(int iComboCount)
	{
		float fGetBuff = 1.0f;
		if(m_pUIParty[0].IsActive() && 
			m_pUIParty[0].m_iBinding <= 0 && 
			m_tLeaderSkill[0].m_iSkillType == 3)
		{
			_TLeaderSkill_ComboBuff tComboBuff = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillBuffCombo(m_tLeaderSkill[0].m_iSubIndex);

			if(tComboBuff.m_iComboCount <= iComboCount && tComboBuff.m_iAtkType == 1)
			{
				m_tSetLeaderSkill[0] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[0].m_iIndex);
				fGetBuff = tComboBuff.m_fRate;

				if(m_tSetLeaderSkill[0].m_iIndex != 0 && fGetBuff > 1.0f)
				{
					fGetBuff *= m_tSetLeaderSkill[0].GetPer(m_pUIParty);
				}
			}
		}

		if(m_pUIParty[5].IsActive() && 
			m_pUIParty[5].m_iBinding <= 0 && 
			m_tLeaderSkill[1].m_iSkillType == 3)
		{
			_TLeaderSkill_ComboBuff tComboBuff = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillBuffCombo(m_tLeaderSkill[1].m_iSubIndex);

			if(tComboBuff.m_iComboCount <= iComboCount && tComboBuff.m_iAtkType == 1)
			{
				m_tSetLeaderSkill[1] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[1].m_iIndex);
				float fGetbuff = tComboBuff.m_fRate;

				if(m_tSetLeaderSkill[1].m_iIndex != 0 && fGetbuff > 1.0f)
				{
					fGetbuff *= m_tSetLeaderSkill[1].GetPer(m_pUIParty);
				}

				fGetBuff *= fGetbuff;
			}
		}

		fGetBuff *= GetOneDrawMultiDamage(true);
		fGetBuff *= GetOneDrawMultiDamage(false);
		fGetBuff *= GetZDGuageMultiDamage(true);
		fGetBuff *= GetZDGuageMultiDamage(false);
		fGetBuff *= GetZDUseMultiDamage(true);
		fGetBuff *= GetZDUseMultiDamage(false);
		fGetBuff *= GetZDAcqireMultiDamage(true);
		fGetBuff *= GetZDAcqireMultiDamage(false);
		fGetBuff *= GetZDPerMultiDamage(true);
		fGetBuff *= GetZDPerMultiDamage(false);
		fGetBuff *= GetOddCoreCountDamage(true);
		fGetBuff *= GetOddCoreCountDamage(false);
		fGetBuff *= GetCoreComboDamage(true);
		fGetBuff *= GetCoreComboDamage(false);
		fGetBuff *= GetColorComboDamage(true);
		fGetBuff *= GetColorComboDamage(false);
		fGetBuff *= GetConComboDamage(true);
		fGetBuff *= GetConComboDamage(false);
		fGetBuff *= GetConColorDamage(true);
		fGetBuff *= GetConColorDamage(false);

		return fGetBuff;
	}

	/// <summary>
	/// Leader-only part of the combo check; returns 1 when slot 0 is inactive, bound, not type 3,
	/// or the combo count is short.
	/// </summary>
	public float GetLeaderComboMultiDamage(int iComboCount)
	{
		if(m_pUIParty[0].IsActive() && 
			m_pUIParty[0].m_iBinding <= 0 && 
			m_tLeaderSkill[0].m_iSkillType == 3)
		{
			_TLeaderSkill_ComboBuff tComboBuff = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillBuffCombo(m_tLeaderSkill[0].m_iSubIndex);

			if(tComboBuff.m_iComboCount <= iComboCount && tComboBuff.m_iAtkType == 1)
			{
				m_tSetLeaderSkill[0] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[0].m_iIndex);
				float fGetbuff = tComboBuff.m_fRate;

				if(m_tSetLeaderSkill[0].m_iIndex != 0 && fGetbuff > 1.0f)
				{
					fGetbuff *= m_tSetLeaderSkill[0].GetPer(m_pUIParty);
				}

				return fGetbuff;
			}
		}

		return 1.0f;
	}

	/// <summary>
	/// Friend-side twin of GetLeaderComboMultiDamage, using slot 5 and m_tLeaderSkill[1].
	/// </summary>
	public float GetFriendComboMultiDamage(int iComboCount)
	{
		if(m_pUIParty[5].IsActive() && 
			m_pUIParty[5].m_iBinding <= 0 && 
			m_tLeaderSkill[1].m_iSkillType == 3)
		{
			_TLeaderSkill_ComboBuff tComboBuff = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillBuffCombo(m_tLeaderSkill[1].m_iSubIndex);

			if(tComboBuff.m_iComboCount <= iComboCount && tComboBuff.m_iAtkType == 1)
			{
				m_tSetLeaderSkill[1] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[1].m_iIndex);
				float fGetbuff = tComboBuff.m_fRate;

				if(m_tSetLeaderSkill[1].m_iIndex != 0 && fGetbuff > 1.0f)
				{
					fGetbuff *= m_tSetLeaderSkill[1].GetPer(m_pUIParty);
				}

				return fGetbuff;
			}
		}

		return 1.0f;
	}

	/// <summary>
	/// Shared pattern for types 8 to 17: bIsLeader picks slot 0 with skill 0, otherwise slot 5 with
	/// skill 1. The slot must be active and unbound and the type must match. The set-leader bonus
	/// applies only for a nonzero set index and a base rate above 1, and any failed check returns
	/// 1. This type rates the bubble manager's longest single draw (m_iZD_Longest).
	/// </summary>
	public float GetOneDrawMultiDamage(bool bIsLeader = true)
	{
		int iPartyNum = 0;
		int iLeaderNum = 0;
		if(!bIsLeader)
		{
			iPartyNum = 5;
			iLeaderNum = 1;
		}

		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderNum].m_iSkillType == 8)
		{
			_TLeaderSkill_Onedraw tOneDraw = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillOnedraw(m_tLeaderSkill[iLeaderNum].m_iSubIndex);
			m_tSetLeaderSkill[iLeaderNum] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[iLeaderNum].m_iIndex);

			float fGetBuff = tOneDraw.GetAttackPer(m_pIngameManager.m_pBubbleManager.m_iZD_Longest);

			if(m_tSetLeaderSkill[iLeaderNum].m_iIndex != 0 && fGetBuff > 1.0f)
			{
				fGetBuff *= m_tSetLeaderSkill[iLeaderNum].GetPer(m_pUIParty);
			}

			return fGetBuff;
		}

		return 1.0f;
	}

	/// <summary>
	/// Needs the bubble manager's m_bZD_Max. The rate is the sub index as a percentage, so 150
	/// gives 1.5.
	/// </summary>
	public float GetZDGuageMultiDamage(bool bIsLeader = true)
	{
		int iPartyNum = 0;
		int iLeaderNum = 0;
		if(!bIsLeader)
		{
			iPartyNum = 5;
			iLeaderNum = 1;
		}

		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderNum].m_iSkillType == 9 && 
			m_pIngameManager.m_pBubbleManager.m_bZD_Max)
		{
			m_tSetLeaderSkill[iLeaderNum] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[iLeaderNum].m_iIndex);

			float fGetBuff = m_tLeaderSkill[iLeaderNum].m_iSubIndex * 0.01f;

			if(m_tSetLeaderSkill[iLeaderNum].m_iIndex != 0 && fGetBuff > 1.0f)
			{
				fGetBuff *= m_tSetLeaderSkill[iLeaderNum].GetPer(m_pUIParty);
			}

			return fGetBuff;
		}

		return 1.0f;
	}

	/// <summary>
	/// Type 10. The rate comes from the ZD-use table without any bubble-manager input;
	/// AddLeaderSkillDamage charges fuel when it exceeds 1.
	/// </summary>
	public float GetZDUseMultiDamage(bool bIsLeader = true)
	{
		int iPartyNum = 0;
		int iLeaderNum = 0;
		if(!bIsLeader)
		{
			iPartyNum = 5;
			iLeaderNum = 1;
		}

		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderNum].m_iSkillType == 10)
		{
			_TLeaderSkill_ZDUse tZD = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillZDUse(m_tLeaderSkill[iLeaderNum].m_iSubIndex);
			m_tSetLeaderSkill[iLeaderNum] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[iLeaderNum].m_iIndex);

			float fGetBuff = tZD.GetAttackPer();

			if(m_tSetLeaderSkill[iLeaderNum].m_iIndex != 0 && fGetBuff > 1.0f)
			{
				fGetBuff *= m_tSetLeaderSkill[iLeaderNum].GetPer(m_pUIParty);
			}

			return fGetBuff;
		}

		return 1.0f;
	}

	/// <summary>
	/// Type 11, rated by the count m_iZD_NumThisTurn from the bubble manager.
	/// </summary>
	public float GetZDAcqireMultiDamage(bool bIsLeader = true)
	{
		int iPartyNum = 0;
		int iLeaderNum = 0;
		if(!bIsLeader)
		{
			iPartyNum = 5;
			iLeaderNum = 1;
		}

		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderNum].m_iSkillType == 11)
		{
			_TLeaderSkill_ZDAcquire tZD = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillZDAcquire(m_tLeaderSkill[iLeaderNum].m_iSubIndex);
			m_tSetLeaderSkill[iLeaderNum] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[iLeaderNum].m_iIndex);

			float fGetBuff = tZD.GetAttackPer(m_pIngameManager.m_pBubbleManager.m_iZD_NumThisTurn);

			if(m_tSetLeaderSkill[iLeaderNum].m_iIndex != 0 && fGetBuff > 1.0f)
			{
				fGetBuff *= m_tSetLeaderSkill[iLeaderNum].GetPer(m_pUIParty);
			}

			return fGetBuff;
		}

		return 1.0f;
	}

	/// <summary>
	/// Type 12, rated by the bubble manager's m_fZD_Per.
	/// </summary>
	public float GetZDPerMultiDamage(bool bIsLeader = true)
	{
		int iPartyNum = 0;
		int iLeaderNum = 0;
		if(!bIsLeader)
		{
			iPartyNum = 5;
			iLeaderNum = 1;
		}

		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderNum].m_iSkillType == 12)
		{
			_TLeaderSkill_ZDPer tZD = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillZDPer(m_tLeaderSkill[iLeaderNum].m_iSubIndex);
			m_tSetLeaderSkill[iLeaderNum] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[iLeaderNum].m_iIndex);

			float fGetBuff = tZD.GetAttackPer(m_pIngameManager.m_pBubbleManager.m_fZD_Per);

			if(m_tSetLeaderSkill[iLeaderNum].m_iIndex != 0 && fGetBuff > 1.0f)
			{
				fGetBuff *= m_tSetLeaderSkill[iLeaderNum].GetPer(m_pUIParty);
			}

			return fGetBuff;
		}

		return 1.0f;
	}

	/// <summary>
	/// Type 13, rated by the current combo count.
	/// </summary>
	public float GetOddCoreCountDamage(bool bIsLeader = true)
	{
		int iPartyNum = 0;
		int iLeaderNum = 0;
		if(!bIsLeader)
		{
			iPartyNum = 5;
			iLeaderNum = 1;
		}

		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderNum].m_iSkillType == 13)
		{
			_TLeaderSkill_Odd tOdd = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillOdd(m_tLeaderSkill[iLeaderNum].m_iSubIndex);
			m_tSetLeaderSkill[iLeaderNum] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[iLeaderNum].m_iIndex);

			float fGetBuff = tOdd.GetAtkPer(m_pIngameManager.m_pBubbleManager.GetComboCount());

			if(m_tSetLeaderSkill[iLeaderNum].m_iIndex != 0 && fGetBuff > 1.0f)
			{
				fGetBuff *= m_tSetLeaderSkill[iLeaderNum].GetPer(m_pUIParty);
			}

			return fGetBuff;
		}

		return 1.0f;
	}

	/// <summary>
	/// Type 14, rated from this turn's attack colors together with the bubble manager.
	/// </summary>
	public float GetCoreComboDamage(bool bIsLeader = true)
	{
		int iPartyNum = 0;
		int iLeaderNum = 0;
		if(!bIsLeader)
		{
			iPartyNum = 5;
			iLeaderNum = 1;
		}

		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderNum].m_iSkillType == 14)
		{
			_TLeaderSkill_CoreCombo tCore = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillCoreCombo(m_tLeaderSkill[iLeaderNum].m_iSubIndex);
			m_tSetLeaderSkill[iLeaderNum] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[iLeaderNum].m_iIndex);

			float fGetBuff = tCore.GetAtkPer(m_bAttackColor, m_pIngameManager.m_pBubbleManager);

			if(m_tSetLeaderSkill[iLeaderNum].m_iIndex != 0 && fGetBuff > 1.0f)
			{
				fGetBuff *= m_tSetLeaderSkill[iLeaderNum].GetPer(m_pUIParty);
			}

			return fGetBuff;
		}

		return 1.0f;
	}

	/// <summary>
	/// Type 15, rated from the bubble manager alone.
	/// </summary>
	public float GetColorComboDamage(bool bIsLeader = true)
	{
		int iPartyNum = 0;
		int iLeaderNum = 0;
		if(!bIsLeader)
		{
			iPartyNum = 5;
			iLeaderNum = 1;
		}

		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderNum].m_iSkillType == 15)
		{
			_TLeaderSkill_ColorCombo tColor = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillColorCombo(m_tLeaderSkill[iLeaderNum].m_iSubIndex);
			m_tSetLeaderSkill[iLeaderNum] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[iLeaderNum].m_iIndex);

			float fGetBuff = tColor.GetAtkPer(m_pIngameManager.m_pBubbleManager);

			if(m_tSetLeaderSkill[iLeaderNum].m_iIndex != 0 && fGetBuff > 1.0f)
			{
				fGetBuff *= m_tSetLeaderSkill[iLeaderNum].GetPer(m_pUIParty);
			}

			return fGetBuff;
		}

		return 1.0f;
	}

	/// <summary>
	/// Type 16, rated from the bubble manager alone.
	/// </summary>
	public float GetConComboDamage(bool bIsLeader = true)
	{
		int iPartyNum = 0;
		int iLeaderNum = 0;
		if(!bIsLeader)
		{
			iPartyNum = 5;
			iLeaderNum = 1;
		}

		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderNum].m_iSkillType == 16)
		{
			_TLeaderSkill_ConCombo tCon = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillConCombo(m_tLeaderSkill[iLeaderNum].m_iSubIndex);
			m_tSetLeaderSkill[iLeaderNum] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[iLeaderNum].m_iIndex);

			float fGetBuff = tCon.GetAtkPer(m_pIngameManager.m_pBubbleManager);

			if(m_tSetLeaderSkill[iLeaderNum].m_iIndex != 0 && fGetBuff > 1.0f)
			{
				fGetBuff *= m_tSetLeaderSkill[iLeaderNum].GetPer(m_pUIParty);
			}

			return fGetBuff;
		}

		return 1.0f;
	}

	/// <summary>
	/// Type 17, rated from the bubble manager alone.
	/// </summary>
	public float GetConColorDamage(bool bIsLeader = true)
	{
		int iPartyNum = 0;
		int iLeaderNum = 0;
		if(!bIsLeader)
		{
			iPartyNum = 5;
			iLeaderNum = 1;
		}

		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderNum].m_iSkillType == 17)
		{
			_TLeaderSkill_ConColor tCon = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillConColor(m_tLeaderSkill[iLeaderNum].m_iSubIndex);
			m_tSetLeaderSkill[iLeaderNum] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[iLeaderNum].m_iIndex);

			float fGetBuff = tCon.GetAtkPer(m_pIngameManager.m_pBubbleManager);

			if(m_tSetLeaderSkill[iLeaderNum].m_iIndex != 0 && fGetBuff > 1.0f)
			{
				fGetBuff *= m_tSetLeaderSkill[iLeaderNum].GetPer(m_pUIParty);
			}

			return fGetBuff;
		}

		return 1.0f;
	}

	/// <summary>
	/// Flat bonus for a combo-type skill whose attack type is 3: base power times rate, truncated.
	/// For example, 800 × 0.5 gives 400. Numbers other than 1 use slot 0.
	/// </summary>
	public int GetBonusAttackPower(int iLeaderNumber)
	{
		int iPartyNum = 0;

		switch(iLeaderNumber)
		{
		case 1:
			iPartyNum = 5;
			break;
		}

		if(m_pUIParty[iPartyNum].IsActive() && 
			m_pUIParty[iPartyNum].m_iBinding <= 0 && 
			m_tLeaderSkill[iLeaderNumber].m_iSkillType == 3)
		{
			_TLeaderSkill_ComboBuff tComboBuff = Info_GameManager.Instance.m_pSkillManager.GetLeaderSkillBuffCombo(m_tLeaderSkill[iLeaderNumber].m_iSubIndex);

			switch(tComboBuff.m_iAtkType)
			{
			case 3:
				return (int)(m_pUIParty[iPartyNum].GetBasePower() * tComboBuff.m_fRate);
			}
		}

		return 0;
	}

	public int GetLeaderCounterAttack(int iIndex) { return m_iLeaderCounter[iIndex]; }
	public int GetFriendCounterAttack(int iIndex) { return m_iFriendCounter[iIndex]; }

	/// <summary>
	/// Starts at 3.0. Dungeon condition 17 replaces it with its first value divided by 1000, type-7
	/// skills add their sub index, and the Budding puzzle doubles the result. For example, 2000
	/// gives 2.0, a leader sub index of 1 gives 3.0, and Budding gives 6.0.
	/// </summary>
	public float GetDropCheckTime()
	{
		float fResult = 3.0f;

		if(m_pIngameManager.GetDungeonHasConditionType(17))
		{
			fResult = (m_pIngameManager.GetDungeonConditionByType(17).m_iConditionValue[0] * 0.001f);
		}

		if(m_tLeaderSkill[0].m_iSkillType == 7)
		{
			fResult += m_tLeaderSkill[0].m_iSubIndex;
		}
		if(m_tLeaderSkill[1].m_iSkillType == 7)
		{
			fResult += m_tLeaderSkill[1].m_iSubIndex;
		}

		if(Ingame_BubbleManager.m_iPuzzleType == (int)EPuzzle.Budding)
		{
			fResult *= 2.0f;
		}

		return fResult;
	}


	/// <summary>
	/// iDamageBefore is damage already taken, so HP checks use current HP minus it. Color reduction
	/// comes first, then the battle percentage and fixed reductions (fixed floored at 1), then
	/// leader and friend types 2, 4 and 6.
	/// </summary>
	public int CheckReduceDamage(int iDamageBefore, int iDamage, int iEnemy, EBubble eColor)
	{
		float iResult = GetReduceDamage(iDamage, eColor);

		// 몹과 같이 나옴
		if(m_pHUDManager.m_listPlayerBuff[(int)EPlayerBuff.BattleReduceDamagePer] == true)
		{
			iResult *= m_pIngameManager.m_fASkill_ReduceDamagePer;
		}
		// 몹과 같이 나옴
		if(m_pHUDManager.m_listPlayerBuff[(int)EPlayerBuff.BattleReduceDamageFixed] == true)
		{
			iResult -= m_pIngameManager.m_fASkill_ReduceDamageFixed;
			if(iResult < 1.0f)
			{
				iResult = 1.0f;
			}
		}

		// For type 4 the threshold percentage starts at 100 and is lowered to the smaller of the
		// leader's and friend's values.
		bool bCheckWill = false;
		int iWillPer = 100;

		if(m_pUIParty[0].IsActive() && m_pUIParty[0].m_iBinding <= 0)
		{
			switch(m_tLeaderSkill[0].m_iSkillType)
			{
			case 2:
				_TLeaderSkill_HPBuffType tHPBuff = Info.GetSkillManager().GetLeaderSkillBuffHP(m_tLeaderSkill[0].m_iSubIndex);
				if(tHPBuff.IsCanUse(GetNowHP() - iDamageBefore, m_iMaxHP) && 
					tHPBuff.m_fDamageReduce < 1.0f)
				{
					iResult *= tHPBuff.m_fDamageReduce;
					m_bShowLeaderSkillUse = true;
				}
				break;
			case 4:
				bCheckWill = true;
				iWillPer = m_tLeaderSkill[0].m_iSubIndex;
				break;
			case 6:
				// The chance is the sub index as a percentage, and the counter is 250 / sub index
				// times the damage. For example, sub index 25 gives 10 × damage. A sub index of 0
				// never passes the roll, so no division by zero occurs.
				if(UnityEngine.Random.Range(0,100) < m_tLeaderSkill[0].m_iSubIndex)
				{
					float fTempAttack = m_tLeaderSkill[0].m_iSubIndex;
					fTempAttack = 250 / fTempAttack;
					m_iLeaderCounter[iEnemy] = (int)(fTempAttack * iDamage);
				}
				break;
			}
		}

		if(m_pUIParty[5].IsActive() && m_pUIParty[5].m_iBinding <= 0)
		{
			switch(m_tLeaderSkill[1].m_iSkillType)
			{
			case 2:
				_TLeaderSkill_HPBuffType tHPBuff = Info.GetSkillManager().GetLeaderSkillBuffHP(m_tLeaderSkill[1].m_iSubIndex);
				if(tHPBuff.IsCanUse(GetNowHP() - iDamageBefore, m_iMaxHP) && 
					tHPBuff.m_fDamageReduce < 1.0f)
				{
					iResult *= tHPBuff.m_fDamageReduce;
					m_bShowFriendSkillUse = true;
				}
				break;
			case 4:
				bCheckWill = true;
				if(iWillPer > m_tLeaderSkill[1].m_iSubIndex)
				{
					iWillPer = m_tLeaderSkill[1].m_iSubIndex;
				}
				break;
			case 6:
				if(UnityEngine.Random.Range(0,100) < m_tLeaderSkill[1].m_iSubIndex)
				{
					float fTempAttack = m_tLeaderSkill[1].m_iSubIndex;
					fTempAttack = 250 / fTempAttack;
					m_iFriendCounter[iEnemy] = (int)(fTempAttack * iDamage);
				}
				break;
			}

		}

		// When HP after earlier damage is at or above the threshold, a lethal hit is cut to leave
		// 1 HP. For example, with max 1000, HP 600, earlier damage 100 and threshold 50, 500/1000
		// gives 50, which is not below 50, so 800 damage becomes 499.
		if(bCheckWill == true)
		{
			float fDivHp = (float)(GetNowHP() - iDamageBefore) / (float)m_iMaxHP;

			if(fDivHp * 100.0f < iWillPer)
			{
				m_bWill = false;
			}
			else
			{
				m_bWill = true;
				if(GetNowHP() - iDamageBefore - iResult < 0)
				{
					iResult = GetNowHP() - iDamageBefore - 1;
					m_bShowLeaderSkillUse = true;
				}
			}
		}

		Debug.Log ("Main : " + iDamage + "  Last : " + iResult);
		return (int)iResult;
	}

	/// <summary>
	/// For each active, unbound side, scales the buff's reduction by the set-leader percentage as 1
	/// − (1 − r) × p, then clamps it to 0.01–1. For example, r 0.8 and p 1.5 give 0.7. A factor is
	/// used only when the buff type matches the damage color; both matching multiply.
	/// </summary>
	private int GetReduceDamage(int iDamage, EBubble eColor)
	{
		_TLeaderSkill_BuffType tBuffLeader = m_tLeaderBuff;
		_TLeaderSkill_BuffType tBuffFriend = m_tFriendBuff;

		if(!m_pUIParty[0].IsActive() || m_pUIParty[0].m_iBinding > 0)
		{
			tBuffLeader.Clear();
		}
		else
		{
			m_tSetLeaderSkill[0] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[0].m_iIndex);
			tBuffLeader.m_fDamageReduce = 1.0f - ((1.0f - tBuffLeader.m_fDamageReduce) * m_tSetLeaderSkill[0].GetPer(m_pUIParty));

			if(tBuffLeader.m_fDamageReduce > 1.0f)
			{
				tBuffLeader.m_fDamageReduce = 1.0f;
			}
			if(tBuffLeader.m_fDamageReduce < 0.01f)
			{
				tBuffLeader.m_fDamageReduce = 0.01f;
			}
		}
		if(!m_pUIParty[5].IsActive() || m_pUIParty[5].m_iBinding > 0)
		{
			tBuffFriend.Clear();
		}
		else
		{
			m_tSetLeaderSkill[1] = Info_GameManager.Instance.m_pSkillManager.GetSetLeaderSkill(m_tLeaderSkill[1].m_iIndex);
			tBuffFriend.m_fDamageReduce = 1.0f - ((1.0f - tBuffFriend.m_fDamageReduce) * m_tSetLeaderSkill[1].GetPer(m_pUIParty));	

			if(tBuffFriend.m_fDamageReduce > 1.0f)
			{
				tBuffFriend.m_fDamageReduce = 1.0f;
			}
			if(tBuffFriend.m_fDamageReduce < 0.01f)
			{
				tBuffFriend.m_fDamageReduce = 0.01f;
			}
		}

		float iReturnValue = iDamage;
		
		if(tBuffLeader.IsSameType(Info.GetBubbleToInt(eColor)))
		{
			if(tBuffFriend.IsSameType(Info.GetBubbleToInt(eColor)))
			{
				iReturnValue *= tBuffLeader.m_fDamageReduce * tBuffFriend.m_fDamageReduce;
				if(tBuffFriend.m_fDamageReduce < 1.0f)
				{
					StartCoroutine(AnimateFriendSkillUse()); 
				}
			}
			else
			{
				iReturnValue *= tBuffLeader.m_fDamageReduce;
			}
			

			if(tBuffLeader.m_fDamageReduce < 1.0f)
			{
				StartCoroutine(AnimateLeaderSkillUse()); 
			}
		}
		else if(tBuffFriend.IsSameType(Info.GetBubbleToInt(eColor)))
		{
			iReturnValue *= tBuffFriend.m_fDamageReduce;
			if(tBuffFriend.m_fDamageReduce < 1.0f)
			{
				StartCoroutine(AnimateFriendSkillUse()); 
			}
		}

		// Plays effects flagged by the previous CheckReduceDamage call, then clears the flags for
		// the next hit.
		if(m_bShowLeaderSkillUse == true)
		{
			StartCoroutine(AnimateLeaderSkillUse()); 
		}
		if(m_bShowFriendSkillUse == true)
		{
			StartCoroutine(AnimateFriendSkillUse()); 
		}

		m_bShowLeaderSkillUse = false;
		m_bShowFriendSkillUse = false;

		Debug.Log ("base : " + iDamage + "return : " + iReturnValue);

		return (int)iReturnValue;
	}

	/// <summary>
	/// Plays the shared score sound, logs, and waits 0.05 through the utility coroutine; the leader
	/// and friend versions differ only in the log text.
	/// </summary>
	private IEnumerator AnimateLeaderSkillUse()
	{
		GameManager.Instance.m_pSoundManager.Play("Effect_Score_load");
		
		Debug.Log("AnimateLeaderSkillUse");		
		yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
	}	
	private IEnumerator AnimateFriendSkillUse()
	{
		GameManager.Instance.m_pSoundManager.Play("Effect_Score_load");
		
		Debug.Log("AnimateFriendSkillUse");		
		yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
	}

	# endregion LEADER_SKILL

	#region 스킬 관련 처리

	/// <summary>
	/// Broadcast pattern shared by the skill-phase methods below: each active member with a skill,
	/// then the ship's three skills. The ship's m_pASkill must be an ASkill_BattleShip, because the
	/// cast result is used without a check.
	/// </summary>
	public void BeforeKeepSkillUp()
	{
		for(int i = 0; i < 6; ++i)
		{
			if(m_pUIParty[i].IsActive() && m_pUIParty[i].m_pASkill	!= null)
			{
				m_pUIParty[i].m_pASkill.BeforeKeepSkillUp();
			}
		}

		for(int i = 0; i < 3; ++i)
		{
			(m_pUIShip.m_pASkill as ASkill_BattleShip).GetSkill(i).BeforeKeepSkillUp();
		}
	}

	public void AfterKeepSkillUp()
	{
		for(int i = 0; i < 6; ++i)
		{
			if(m_pUIParty[i].IsActive() && m_pUIParty[i].m_pASkill != null)
			{
				m_pUIParty[i].m_pASkill.AfterKeepSkillUp();
			}
		}

		for(int i = 0; i < 3; ++i)
		{
			(m_pUIShip.m_pASkill as ASkill_BattleShip).GetSkill(i).AfterKeepSkillUp();
		}
	}

	public void MiddleKeepSkillUp()
	{
		for(int i = 0; i < 6; ++i)
		{
			if(m_pUIParty[i].IsActive() && m_pUIParty[i].m_pASkill != null)
			{
				m_pUIParty[i].m_pASkill.MiddleKeepSkillUp();
			}
		}

		for(int i = 0; i < 3; ++i)
		{
			(m_pUIShip.m_pASkill as ASkill_BattleShip).GetSkill(i).MiddleKeepSkillUp();
		}
	}

	/// <summary>
	/// Lets every skill count a turn during the enemy's turn, with the same broadcast as above.
	/// </summary>
	public void TurnCountWhenEnemyTurn()
	{
		for(int i = 0; i < 6; ++i)
		{
			if(m_pUIParty[i].IsActive() && m_pUIParty[i].m_pASkill != null)
			{
				m_pUIParty[i].m_pASkill.TurnCountWhenEnemyTurn();
			}
		}

		for(int i = 0; i < 3; ++i)
		{
			(m_pUIShip.m_pASkill as ASkill_BattleShip).GetSkill(i).TurnCountWhenEnemyTurn();
		}
	}

	/// <summary>
	/// Signals every skill that a hit occurred, with the same broadcast as above.
	/// </summary>
	public void HitToStop()
	{
		for(int i = 0; i < 6; ++i)
		{
			if(m_pUIParty[i].IsActive() && m_pUIParty[i].m_pASkill != null)
			{
				m_pUIParty[i].m_pASkill.HitToStop();
			}
		}

		for(int i = 0; i < 3; ++i)
		{
			(m_pUIShip.m_pASkill as ASkill_BattleShip).GetSkill(i).HitToStop();
		}
	}

	/// <summary>
	/// Stops the kept skill effect on every member skill and ship skill.
	/// </summary>
	public void StopKeepSkillUp()
	{
		for(int i = 0; i < 6; ++i)
		{
			if(m_pUIParty[i].IsActive() && m_pUIParty[i].m_pASkill != null)
			{
				m_pUIParty[i].m_pASkill.StopKeepSkillUp();
			}
		}

		for(int i = 0; i < 3; ++i)
		{
			(m_pUIShip.m_pASkill as ASkill_BattleShip).GetSkill(i).StopKeepSkillUp();
		}
	}
	#endregion

	/// <summary>
	/// The keys Ship1 to Ship3 and PartyBuff must match those read back in LoadPartySetting. HP is
	/// saved as the decoded value from GetNowHP.
	/// </summary>
	public void SavePartySetting()
	{
		for(int i = 0; i < 6; i++)
		{
			m_pUIParty[i].SaveData();
		}

		GameManager.Instance.m_pSaveManager.SetShipInfo(InfoMyChar.Info_Ship.ToString());
		GameManager.Instance.m_pSaveManager.SetCaptinInfo(InfoMyChar.GetSelectCaptine().ToString());
		GameManager.Instance.m_pSaveManager.SetData("Ship1", m_pUIShip.m_iShipTurn[0].ToString());
		GameManager.Instance.m_pSaveManager.SetData("Ship2", m_pUIShip.m_iShipTurn[1].ToString());
		GameManager.Instance.m_pSaveManager.SetData("Ship3", m_pUIShip.m_iShipTurn[2].ToString());
		GameManager.Instance.m_pSaveManager.SetHP(GetNowHP());

		GameManager.Instance.m_pSaveManager.SetOrderInfo(m_pIngameManager.m_pHUDManager.m_pIngame_Order.GetFuel().ToString());

		GameManager.Instance.m_pSaveManager.SetData("PartyBuff", m_pIngameManager.m_pBuffManager.GetSaveData());
	}

	/// <summary>
	/// Members load before the Initialize check, so m_pUIParty must already be filled. Restores
	/// ship, captain, ship turns, fuel and party buffs. The saved HP is applied last, after
	/// RefreshLeaderStatus, so the cap uses the restored max HP instead of a stale one.
	/// </summary>
	public void LoadPartySetting()
	{
		for(int i = 0; i < 6; i++)
		{
			m_pUIParty[i].LoadData(i);
		}

		if(!m_bInitialize)
		{
			Initialize();
		}

		int iCharacterSkin = 0;
		GameManager.Instance.m_pSaveManager.GetShipInfo(out InfoMyChar.Info_Ship);
		GameManager.Instance.m_pSaveManager.GetCaptinInfo(out iCharacterSkin);
		InfoMyChar.SetSelectCaptine(iCharacterSkin);
		m_pUIShip.SetShip(InfoMyChar.Info_Ship);

		GameManager.Instance.m_pSaveManager.GetDataInt("Ship1", out m_pUIShip.m_iShipTurn[0]);
		GameManager.Instance.m_pSaveManager.GetDataInt("Ship2", out m_pUIShip.m_iShipTurn[1]);
		GameManager.Instance.m_pSaveManager.GetDataInt("Ship3", out m_pUIShip.m_iShipTurn[2]);

		gameObject.SetActive(true);

		int iLife = 1;
		GameManager.Instance.m_pSaveManager.GetHP(out iLife);

		int iOrder = 0;
		GameManager.Instance.m_pSaveManager.GetOrderInfo(out iOrder);
		m_pIngameManager.m_pHUDManager.m_pIngame_Order.ChargeFuel(iOrder, true);

		string sGetValue;
		GameManager.Instance.m_pSaveManager.GetData("PartyBuff", out sGetValue);
		char[] chars = new char[]{char.Parse(";")};
		// Splits on ';' and passes every piece to the buff manager, including an empty piece from
		// an empty string or a trailing separator.
		string[] strArray = sGetValue.Split(chars);

		for(int i = 0; i < strArray.Length; i++)
		{
			m_pIngameManager.m_pBuffManager.SetLoadData(strArray[i]);
		}

		RefreshLeaderBuff();
		RefreshLeaderStatus();
		SetNowHP(iLife);
	}
}

/*
 * Defines the data rows for leader skills and their variants. Each is filled by GetFromTextParser,
 * which reads integer or float blocks in column order, and each has a Clear that gives neutral
 * defaults. Percent columns are stored scaled by 0.01, so 120 becomes 1.2. Leader skill codes are
 * decoded with arithmetic: code / 1000000 gives the main type, code % 1000000 / 10000 the sub
 * index, and code % 10 the color. _TSetLeaderSkill and _TSetItemOption compute party-wide bonuses
 * from an Ingame_Party_ChildScript array. The buff and Z-D types turn battle values such as HP
 * ratio, core count, Z-D count or gauge into attack multipliers.
 */
using UnityEngine;
using System.Collections.Generic;

// 리더 스킬
public struct _TLeaderSkill
{
    public int m_iIndex;
    public bool m_bPVP;
    public int m_iSkillType;
    public int m_iSubIndex;
	
	public void GetFromTextParser( TextParser pParser)
    {
		m_iIndex      = pParser.ReadBlockInt();
		// A 0 in this column sets m_bPVP true; any other value sets it false.
		m_bPVP        = ( pParser.ReadBlockInt() == 0 );
		m_iSkillType  = pParser.ReadBlockInt();
		m_iSubIndex   = pParser.ReadBlockInt();
    }
	
	public void Clear()
	{
		m_iIndex = 0;
		m_bPVP = false;
		m_iSkillType = 0;
		m_iSubIndex = 0;
	}
	

	public string GetSpellName()
	{
		// The string id is the skill index plus an offset chosen by index / 1000000: 1 gives
		// 1100000, 2 gives 2100000, and anything else gives 1100000. The offset is multiplied by
		// 10 for indices above 1000000. For example, 1020005 gives 1020005 + 11000000 = 12020005,
		// and 500 gives 1100500.
		int iTemp = 1100000;
		switch( m_iIndex / 1000000 )
		{
		case 1:
			iTemp = 1100000;
			break;
		case 2:
			iTemp = 2100000;
			break;
		}
		if(this.m_iIndex > 1000000)
		{
			iTemp *= 10;
		}

		return StringManager.GetGameString(this.m_iIndex + iTemp, -1);	
	}

	public string GetSpellText()
	{
		// Uses the same scheme as GetSpellName with 1200000 and 2200000; for example, 2030001
		// gives 2030001 + 22000000 = 24030001.
		int iTemp = 1200000;
		switch( m_iIndex / 1000000 )
		{
		case 1:
			iTemp = 1200000;
			break;
		case 2:
			iTemp = 2200000;
			break;
		}

		if(this.m_iIndex > 1000000)
		{
			iTemp *= 10;
		}

		return StringManager.GetGameString(this.m_iIndex + iTemp, -1);		
	}
}

// 사이드 리더스킬의 일종인 영액포션 계산용
public struct _TSetLeaderSkill
{
	public int m_iIndex;
	public bool m_bCheckDuplicate;
	/// <summary>
	/// Five multipliers, indexed by the count that GetPer computes, from 0 through 4.
	/// </summary>
	public float[] m_fValuePerTeamCount;

	/// <summary>
	/// Sets every multiplier to 1.0 so that any count yields no change; m_bCheckDuplicate is left
	/// as it is.
	/// </summary>
	public void Clear()
	{
		m_iIndex = 0;
		m_fValuePerTeamCount = new float[5];
		for(int i=0;i<5;i++)
		{
			m_fValuePerTeamCount[i] = 1.0f;
		}
	}
	
	public float[] GetValuePerTeamCount()
	{
		return m_fValuePerTeamCount;
	}
	
	public void GetFromTextParser( TextParser pParser)
    {
		m_fValuePerTeamCount = new float[5];
		m_iIndex = pParser.ReadBlockInt();
		m_bCheckDuplicate = (pParser.ReadBlockInt() == 0) ? false : true;
		for(int i=0;i<5;i++)
		{
			m_fValuePerTeamCount[i] = pParser.ReadBlockInt() * 0.01f;
		}
	}
	
	public float GetPer(Ingame_Party_ChildScript[] pUIParty)
	{		
		int iroopCount =0;
		Dictionary<int, int> colorCount = new Dictionary<int, int>();
		// Only the inner slots from 1 to Length-2 are counted, skipping the first and last. With
		// six slots that is at most four matches, which fits the five-entry table.
		for(int i=1; i<pUIParty.Length-1;i++)
		{
			if(pUIParty[i].IsActive())
			{
				int mainType = pUIParty[i].m_tRobot.m_iLeaderSkill / 1000000;
				// For example, code 2030104 gives main type 2, sub index 3 and color 4.
				int subIdx = (pUIParty[i].m_tRobot.m_iLeaderSkill) % 1000000 / 10000;
				int colorType = (pUIParty[i].m_tRobot.m_iLeaderSkill) % 10;
				
				if(mainType != 2 )
					continue;

				// Counts only main-type-2 members whose sub index matches this skill's own sub
				// index, taken from m_iIndex.
				if( (m_iIndex % 1000000) / 10000 != subIdx )
					continue;
				iroopCount++;
				
				if(colorCount.ContainsKey(colorType))
				{
					colorCount[colorType] = colorCount[colorType] + 1;
				}
				else
				{
					colorCount.Add(colorType,1);
				}
			}
		}
		
		// With the duplicate check on, the multiplier is picked by the number of distinct colors
		// among matching members; otherwise by how many members matched. For example, three
		// matches in colors 1, 1 and 4 pick entry 2 with the check and entry 3 without it.
		if(m_bCheckDuplicate)
		{
			return m_fValuePerTeamCount[colorCount.Count];
		}
		
		return m_fValuePerTeamCount[iroopCount];
	}
}

// 일반 리더스킬의 일종인 국기 색상별 옵션
public struct _TSetItemOption
{
	public int m_iIndex;
	public int[] m_iColorOption;
	public int[] m_iColorOption_Val;
	public int[] m_iSetOption;
	public int[] m_iSetOption_Val;

	/// <summary>
	/// Per-color count of matching members in slots other than 0 and 5, filled by CalcOption.
	/// </summary>
	public int[] m_iColorCount;
	/// <summary>
	/// Number of nonzero buckets in CalcOption's six-bucket color tally.
	/// </summary>
	public int m_iSetCount;

	public bool m_bIsActive;
	public bool m_bIsLeader;
	/// <summary>
	/// Additive bonuses that start at 0 after ResetCalcData and grow through AddValue.
	/// </summary>
	public float m_fPer_Atk;
	public float m_fPer_HP;
	public float m_fPer_Heal;
	public float m_fPer_DEF;
	
	public void Clear()
	{
		m_bIsActive = false;
		m_fPer_Atk = 0.0f;
		m_fPer_HP = 0.0f;
		m_fPer_Heal = 0.0f;
		m_fPer_DEF = 0.0f;
	}

	/// <summary>
	/// GetFromTextParser resets m_bIsLeader, so this must be called after parsing.
	/// </summary>
	public void SetIsLeader()
	{
		m_bIsLeader = true;
	}
	
	public void GetFromTextParser( TextParser pParser)
    {
		m_bIsLeader = false;
		m_iColorCount = new int[5];
		m_iColorOption = new int[5];
		m_iColorOption_Val = new int[5];
		m_iSetOption = new int[5];
		m_iSetOption_Val = new int[5];
		
		m_iIndex = pParser.ReadBlockInt();
		
		// The index is followed by five color option (type, value) pairs, then five set option
		// pairs.
		for(int i=0; i<5;++i)
		{
			m_iColorOption[i] = pParser.ReadBlockInt();
			m_iColorOption_Val[i] = pParser.ReadBlockInt();
		}
		
		for(int i=0; i<5;++i)
		{
			m_iSetOption[i] = pParser.ReadBlockInt();
			m_iSetOption_Val[i] = pParser.ReadBlockInt();
		}
    }
	
	void ResetCalcData()
	{
		m_iColorCount = new int[5];
		m_iSetCount = 0;
		m_fPer_Atk = 0.0f;
		m_fPer_HP = 0.0f;
		m_fPer_Heal = 0.0f;
		m_fPer_DEF = 0.0f;
	}
	
	public void CalcOption( Ingame_Party_ChildScript[] pUIParty )
	{
		
		int[] iColorTypeTeamCount = new int[6];
		// Runs before every early return, so a skipped calculation leaves zero bonuses and counts.
		ResetCalcData();

		if(m_iIndex < 1)
			return;

		// The leader instance is tied to slot 0 and the other instance to slot 5; each stops when
		// its own slot has a positive m_iBinding.
		if(m_bIsLeader && pUIParty[0].m_iBinding > 0 )
			return;

		if(!m_bIsLeader && pUIParty[5].m_iBinding > 0 )
			return;



		// When slots 0 and 5 share a sub index, the non-leader instance stops unless slot 0 is
		// bound, leaving the shared skill to the leader instance. The sixth bucket then gets one
		// extra entry, which counts as an added color for the set bonus.
		if( ((pUIParty[0].m_tRobot.m_iLeaderSkill) % 1000000) / 10000 == ((pUIParty[5].m_tRobot.m_iLeaderSkill) % 1000000) / 10000 )
		{
			Debug.Log("pUIParty[0].m_tRobot.m_iLeaderSkill % 1000000 ) / 10000 == ( pUIParty[5].m_tRobot.m_iLeaderSkill % 1000000 ) / 10000");
			if(!m_bIsLeader && pUIParty[0].m_iBinding <= 0)
			{
				return;
			}

			++iColorTypeTeamCount[5];   // 리더 스킬 대상 몬스터 수를 일반 색상 개수에 추가
		}

		for(int i=0; i<pUIParty.Length; ++i)
		{
			if(pUIParty[i].IsActive() && pUIParty[i].m_iBinding <= 0)
			{
				int mainType = pUIParty[i].m_tRobot.m_iLeaderSkill / 1000000;
				int subIdx = (pUIParty[i].m_tRobot.m_iLeaderSkill) % 1000000 / 10000;
				
				if(mainType != 1 )
					continue;

				// Only main-type-1 members whose sub index equals m_iIndex count. The color tally
				// includes slots 0 and 5, but m_iColorCount does not.
				if(m_iIndex != subIdx )
					continue;
				
				iColorTypeTeamCount[pUIParty[i].m_tRobot.m_iColor1] += 1;  // 색상별 인원 수를 늘린다.

				if(i != 0 && i != 5)
				{
					m_iColorCount[pUIParty[i].m_tRobot.m_iColor1] += 1;
				}
			}
		}
		
		for(int i=0; i<iColorTypeTeamCount.Length; ++i)
		{
			if(iColorTypeTeamCount[i] != 0)
				m_iSetCount++;
		}

		//Add Color Option ....
		Debug.Log("---------------------------------");
		for(int i=0;i<m_iColorCount.Length;++i)
		{
			for(int j=0;j<m_iColorCount[i];++j)
			{
				// Each counted member of a color adds that color's option once; for example, two
				// color-2 members add m_iColorOption_Val[2] twice.
				AddValue(m_iColorOption[i],m_iColorOption_Val[i]);
			}
		}
		
		//Add set Option ...
		Debug.Log("---------------------------------");
		// Set option i applies once there are at least i+2 nonzero buckets; for example, three
		// nonzero buckets apply set options 0 and 1.
		for(int i=0;i<m_iSetCount-1;++i)
		{
			AddValue(m_iSetOption[i],m_iSetOption_Val[i]);
		}

		Debug.Log("---------------------------------");
		Debug.Log(string.Format("{0},{1},{2},{3},{4},{5}",iColorTypeTeamCount[0],iColorTypeTeamCount[1],iColorTypeTeamCount[2],iColorTypeTeamCount[3],iColorTypeTeamCount[4],iColorTypeTeamCount[5]));			
	}
	
	void AddValue(int iType , int iValue)
	{
		// For example, 25 adds 0.25 to the stat picked by type: 1 is attack, 2 HP, 3 heal and 4
		// defense. Any other type adds nothing.
		float fVal = iValue / 100.0f;
		switch(iType)
		{
		case 1:
			m_fPer_Atk += fVal;
			break;
		case 2:
			m_fPer_HP += fVal;
			break;
		case 3:
			m_fPer_Heal += fVal;
			break;
		case 4:
			m_fPer_DEF += fVal;
			break;
		}

		Debug.Log("fVal : " + fVal);
	}

}




// 진영 버프
public struct _TLeaderSkill_BuffType
{
	public int		 m_iIndex;
	public int		 m_iType1;
	public int		 m_iType2;
	public int		 m_iType3;
	public float	m_fAtk;
	public float	m_fReg;
	public float	m_fHP;
	public float	m_fDef;
	public float	m_fDamageReduce;
	public int		m_iType;
	
	public bool IsEmpty()
	{
		if ( m_iIndex == 0 )
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Multipliers of 1.0 and types of -1 leave stats unchanged; m_iType is not reset here.
	/// </summary>
	public void Clear()
	{
		m_iIndex = 0;
		m_iType1 = -1;
		m_iType2 = -1;
		m_iType3 = -1;
		m_fAtk = 1.0f;
		m_fReg = 1.0f;
		m_fHP = 1.0f;
		m_fDef = 1.0f;
		m_fDamageReduce = 1.0f;
	}
	
	public void GetFromTextParser( TextParser pParser )
	{
		m_iIndex	= pParser.ReadBlockInt();
		m_iType1	= pParser.ReadBlockInt();
		m_iType2	= pParser.ReadBlockInt();
		m_iType3	= pParser.ReadBlockInt();
		
		m_fAtk		= pParser.ReadBlockInt() * 0.01f;	
		m_fReg		= pParser.ReadBlockInt() * 0.01f;	
		m_fHP		= pParser.ReadBlockInt() * 0.01f;	
		m_fDef		= pParser.ReadBlockInt() * 0.01f;
		m_fDamageReduce	= pParser.ReadBlockInt() * 0.01f;
		
		// Type 100 sets the mask 0x0FFFFFFF, which matches any type below 28. Otherwise the mask
		// gets one bit per listed type; for example, types 2 and 5 set bits 2 and 5, giving the
		// value 36.
		if ( m_iType1 == 100 )
		{
			m_iType = 0x0FFFFFFF;
		}
		else
		{
			m_iType = 1 << m_iType1;
			
			if ( m_iType2 != -1 )
				m_iType |= (1<<m_iType2);
			
			if ( m_iType3 != -1 )
				m_iType |= (1<<m_iType3);
		}
	}
	
	public bool IsSameType( int iType1, int iType2 = -1 )
	{
		// Returns true when either given type's bit is in the mask; an iType2 of -1 means only
		// iType1 is checked.
		if ( (m_iType & (1<<iType1)) != 0 )
			return true;
		
		if ( iType2 == -1 )
			return false;
		
		if ( (m_iType & (1<<iType2)) != 0 )
			return true;
		
		return false;
	}
}




// HP 버프
public struct _TLeaderSkill_HPBuffType
{
	public int		m_iIndex;
	public float	m_fHPPer;
	public int		m_iType1;
	public int		m_iType2;
	public float	m_fAttack;
	public float	m_fHeal;
	public float	m_fDamageReduce;
	public int		m_iType;
	
	public void Clear()
	{
		m_iIndex = 0;
		m_fAttack = 1.0f;
		m_fHeal = 1.0f;
		m_fDamageReduce = 1.0f;
	}
	
	public bool IsEmpty()
	{
		if ( m_iIndex == 0 )
			return true;
		
		return false;
	}
	
	public void GetFromTextParser( TextParser pParser )
	{
		m_iIndex	= pParser.ReadBlockInt();
		
		// Unlike the other rows, these columns are read as floats, with no 0.01 scaling.
		m_fHPPer	= pParser.ReadBlockFloat();
		
		m_iType1	= pParser.ReadBlockInt();
		m_iType2	= pParser.ReadBlockInt();
		
		m_fAttack	= pParser.ReadBlockFloat();
		m_fHeal		= pParser.ReadBlockFloat();
		m_fDamageReduce	= pParser.ReadBlockFloat();
		
		if ( m_iType1 == 100 )
		{
			m_iType = 0x0FFFFFFF;
		}
		else
		{
			m_iType = 1 << m_iType1;
			
			if ( m_iType2 != -1 )
				m_iType |= (1<<m_iType2);
		}
	}
	
	// 사용가능한가.. 유틸리티이므로 외부로..
	public bool IsCanUse( float fHPNow, float fHPMax )
	{
		// A positive m_fHPPer requires the HP ratio to be above it, and a negative one requires
		// the ratio to be below its magnitude. For example, 0.8 with 90/100 passes, and -0.3 with
		// 20/100 passes. A zero threshold never passes for a ratio of zero or more.
		float fVal = fHPNow / fHPMax;

		Debug.Log(  fHPNow + " / " + fHPMax + " = " + fVal + "(" + m_fHPPer + ")"   );

		if( m_fHPPer > 0.0f )
		{
			if( m_fHPPer < fVal )
			{
				return true;
			}
		}
		else
		{
			if( -m_fHPPer > fVal )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses the same bit test as the faction buff, but iType2 has no default value here.
	/// </summary>
	public bool IsSameType( int iType1, int iType2 )
	{
		if ( (m_iType & (1<<iType1)) != 0 )
			return true;
		
		if ( iType2 == -1 )
			return false;
		
		if ( (m_iType & (1<<iType2)) != 0 )
			return true;
		
		return false;
	}
}





public struct _TLeaderSkill_ComboBuff
{
	public int		m_iIndex;
	public int		m_iComboCount;
	public int		m_iAtkType;		// -1 : 모두, 0 : 키, 1 : 마우스
	public float	m_fRate;
	
	/// <summary>
	/// Leaves m_fRate unchanged.
	/// </summary>
	public void Clear()
	{
		m_iIndex = 0;
		m_iComboCount = 9999;
		m_iAtkType = 0;
	}
	
	public void GetFromTextParser( TextParser pParser )
	{
		m_iIndex		= pParser.ReadBlockInt();
		m_iComboCount	= pParser.ReadBlockInt();
		m_iAtkType		= pParser.ReadBlockInt();
		m_fRate 		= pParser.ReadBlockInt() * 0.01f;
	}
}




/////////////////////////////////////////////// 원드로우 시스템
// 코어 개수에 따른 연화 효과
public struct _TLeaderSkill_Onedraw
{
	public int		m_iIndex;
	
	public int		m_iBaseCoreNum;
	public float	m_fBaseAtkPer;
	public float	m_fAddAtkPer;
	public float	m_fMaxAtkPer;
	
	public void GetFromTextParser( TextParser pParser )
	{
		m_iIndex			= pParser.ReadBlockInt();
		
		m_iBaseCoreNum		= pParser.ReadBlockInt();
		m_fBaseAtkPer		= pParser.ReadBlockInt() * 0.01f;
		m_fAddAtkPer		= pParser.ReadBlockInt() * 0.01f;
		m_fMaxAtkPer		= pParser.ReadBlockInt() * 0.01f;
	}
	
	public float GetAttackPer( int iCoreNum )
	{
		// Below m_iBaseCoreNum cores the result stays 1.0; from the base upward, each extra core
		// adds m_fAddAtkPer, capped at m_fMaxAtkPer. For example, with base 3, 1.2, 0.1 and max
		// 1.5: 5 cores give 1.4, 8 give 1.5, and 2 give 1.0. The cap also applies below the base.
		float fRET = 1.0f;
		if ( m_iBaseCoreNum <= iCoreNum )
		{
			fRET = m_fBaseAtkPer + (iCoreNum - m_iBaseCoreNum) * m_fAddAtkPer;
		}
		
		if ( m_fMaxAtkPer < fRET )
		{
			fRET = m_fMaxAtkPer;
		}
		
		return fRET;
	}
	
	public void Clear()
	{
		m_iIndex = 0;
		
		// With a base of -1 and a cap of 1.0, any core count from -1 up returns 1.0.
		m_iBaseCoreNum = -1;
		m_fBaseAtkPer = 1.0f;
		m_fAddAtkPer = 1.0f;
		m_fMaxAtkPer = 1.0f;
	}
}

// 수퍼 섭타입... 필살기 사용 시 일정량을 소비, 공격력을 오른다.
public struct _TLeaderSkill_ZDUse
{
	public int	 m_iIndex;
	
	public float m_fBaseAtkPer;
	public int	 m_iZDConsume;
	
	/// <summary>
	/// Static, so a single flag shared by every instance decides whether any of them applies its
	/// bonus.
	/// </summary>
	static public bool m_bIsUsable = false;
	
	public void GetFromTextParser( TextParser pParser )
	{
		m_iIndex			= pParser.ReadBlockInt();
		
		m_fBaseAtkPer		= pParser.ReadBlockInt() * 0.01f;
		m_iZDConsume		= pParser.ReadBlockInt();
	}
	
	public float GetAttackPer()
	{
		float fRET = 1.0f;
		if ( m_bIsUsable )
		{
			fRET = m_fBaseAtkPer;
		}
		
		return fRET;
	}
	
	public void Clear()
	{
		m_iIndex = 0;
		
		m_fBaseAtkPer = 1.0f;
		m_iZDConsume = -1;
	}
}


// 슈퍼 섭타입... 얻은 Z-D 의 개수별로 공격력을 오른다...
public struct _TLeaderSkill_ZDAcquire
{
	public int m_iIndex;
	
	public float m_fBaseAtkPer;
	public float m_fAddAtkPer;
	public float m_fMaxAtkPer;
	
	public void GetFromTextParser( TextParser pParser )
	{
		m_iIndex			= pParser.ReadBlockInt();
		
		m_fBaseAtkPer		= pParser.ReadBlockInt() * 0.01f;
		m_fAddAtkPer		= pParser.ReadBlockInt() * 0.01f;
		m_fMaxAtkPer		= pParser.ReadBlockInt() * 0.01f;
	}
	
	public float GetAttackPer( int iGetZDNum )
	{
		float fRET = 1.0f;
		// The first four Z-D give no step. For example, with base 1.1, step 0.05 and max 1.3: 7
		// Z-D give 1.25, 10 give 1.3, and 2 give 1.1.
		iGetZDNum -= 4;
		if ( iGetZDNum < 0 )
			iGetZDNum = 0;
		
		fRET = iGetZDNum * m_fAddAtkPer + m_fBaseAtkPer;
		
		if ( m_fMaxAtkPer < fRET )
		{
			fRET = m_fMaxAtkPer;
		}
		
		return fRET;
	}
	
	/// <summary>
	/// All three values are set to 1.0, so GetAttackPer returns 1.0 for any count.
	/// </summary>
	public void Clear()
	{
		m_iIndex = 0;
		
		m_fBaseAtkPer = 1.0f;		
		m_fAddAtkPer = 1.0f;
		m_fMaxAtkPer = 1.0f;
	}
}


// 슈퍼 섭타입... igGauge 의 Per 별로 공격력이 오름
public struct _TLeaderSkill_ZDPer
{
	public int m_iIndex;
	
	public float m_fBaseAtkPer;
	public float m_fAddAtkPer;
	
	public void GetFromTextParser( TextParser pParser )
	{
		
		m_iIndex			= pParser.ReadBlockInt();
		
		m_fBaseAtkPer		= pParser.ReadBlockInt() * 0.01f;
		m_fAddAtkPer		= pParser.ReadBlockInt() * 0.01f;
	}
	
	public float GetAttackPer( float fGaugePer )
	{
		float fRET = 1.0f;
		// The gauge is split into steps of 0.33, with no cap. For example, 0.5 gives one step and
		// 0.7 gives two, so with base 1.1 and step 0.1 the result at 0.7 is 1.3.
		float fStage = Mathf.Floor(fGaugePer / 0.33f);
		
		fRET = fStage * m_fAddAtkPer + m_fBaseAtkPer;
		
		return fRET;
	}
	
	public void Clear()
	{
		m_iIndex = 0;
		
		m_fBaseAtkPer = 1.0f;		
		m_fAddAtkPer = 1.0f;
	}
}

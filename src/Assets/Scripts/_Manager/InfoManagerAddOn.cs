/*
 * Holds leader-skill and monster-skill records, each filled from a TextParser by reading integer
 * blocks in a fixed order. Most percentages are divided by 100 into multipliers. Each leader-skill
 * GetIsActive or GetAtkPer combines the parsed settings with this turn's input, either the
 * attacked-color flags or Ingame_BubbleManager.GetCoreComboCount totals, and falls back to 1 when
 * the condition fails. GetFromTextParser allocates the color and condition arrays, so it must run
 * before GetAtkPer on those structs. Clear sets neutral multipliers.
 */
using UnityEngine;

#region _TLeaderSkill
public struct _TLeaderSkill_MultiColor
{
	public int m_iIndex;
	public int m_iSubIndex;
	public float m_fAtkPer;

	public int m_iColorCount;
	public int m_iColorNeeded;

	public void GetFromTextParser(TextParser pParser)
	{
		m_iIndex = pParser.ReadBlockInt();
		if (m_iIndex == -1) return;
		
		m_iSubIndex = pParser.ReadBlockInt();
		// Stored as a multiplier: a table value of 150 becomes 1.5.
		m_fAtkPer = pParser.ReadBlockInt() * (float)0.01;

		m_iColorNeeded = 0;
		string szSubIndex = m_iSubIndex.ToString();
		// The first digit of m_iSubIndex is how many colors must be attacked; each later digit is
		// a required color index. For example, 3024 gives a count of 3 and colors 0, 2 and 4, so
		// the mask is 0x01|0x04|0x10 = 0x15. A negative value fails on the leading '-' and only
		// logs.
		if (int.TryParse(szSubIndex.Substring(0,1), out m_iColorCount))
		{
			for (int i = 1 ; i < szSubIndex.Length ; ++i)
			{
				int iColor = -1;
				if (int.TryParse(szSubIndex.Substring(i, 1), out iColor))
				{
					m_iColorNeeded = AddColor(m_iColorNeeded, iColor);
				}
				else
				{
					Debug.LogError(string.Format("({0}) Can not convert this : {1}", m_iIndex, szSubIndex));
					break;
				}
			}
		}
		else
		{
			Debug.LogError(string.Format("({0}) Can not convert this : {1}", m_iIndex, m_iSubIndex));
		}
	}
	public bool GetIsActive(bool[] bAttackColor)
	{
		int iColorCount = 0;
		int iColorAttacked = 0;
		for (int i = 0; i < bAttackColor.Length ; ++i)
		{
			// When fewer than six colors are required, entries from index 5 onward are not
			// counted.
			if (m_iColorCount < 6 && i == 5) break;

			if (bAttackColor[i])
			{
				iColorCount++;
				iColorAttacked = AddColor(iColorAttacked, i);
			}
		}
		if (m_iColorCount > iColorCount)
		{
			return false;
		}
		else
		{
			// OR-ing in the required mask leaves the attacked mask unchanged only when every
			// required bit is already set. With needed 0x15 and attacked 0x07, the result 0x17
			// differs, so the skill is inactive.
			int iRevisedColorAttacked = iColorAttacked | m_iColorNeeded;
			if (iRevisedColorAttacked != iColorAttacked)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Maps color index n (0–5) to bit 1&lt;&lt;n. Any other value returns the mask unchanged.
	/// </summary>
	private int AddColor(int iColorAttacked, int iAddColor)
	{
		switch(iAddColor)
		{
		case 0:
			iColorAttacked |= 0x01;
			break;
			
		case 1:
			iColorAttacked |= 0x02;
			break;
			
		case 2:
			iColorAttacked |= 0x04;
			break;
			
		case 3:
			iColorAttacked |= 0x08;
			break;
			
		case 4:
			iColorAttacked |= 0x10;
			break;
			
		case 5:
			iColorAttacked |= 0x20;
			break;
		}
		return iColorAttacked;
	}
	/// <summary>
	/// A count of 100 makes GetIsActive return false for any bAttackColor array shorter than 100.
	/// </summary>
	public void Clear()
	{
		m_iIndex = 0;
		m_fAtkPer = 1.0f;
		m_iColorCount = 100;
	}
}

public struct _TLeaderSkill_Odd
{
	public int m_iIndex;
	public float m_fAtkPer_Odd;
	public float m_fAtkPer_Even;

	public void GetFromTextParser(TextParser pParser)
	{
		int iPerOdd = 0;
		int iPerEven = 0;

		m_iIndex = pParser.ReadBlockInt();
		iPerOdd = pParser.ReadBlockInt();
		iPerEven = pParser.ReadBlockInt();
		m_fAtkPer_Odd = iPerOdd * (float)0.01;
		m_fAtkPer_Even = iPerEven * (float)0.01;
	}
	/// <summary>
	/// Zero and other even combos use the even rate, and odd combos use the odd rate. A negative
	/// odd value also has a nonzero remainder, so it takes the odd rate.
	/// </summary>
	public float GetAtkPer(int iCombo)
	{
		if (iCombo % 2 == 0)
		{
			return m_fAtkPer_Even;
		}
		return m_fAtkPer_Odd;
	}
	public void Clear()
	{
		m_iIndex = 0;
		m_fAtkPer_Odd = 1.0f;
		m_fAtkPer_Even = 1.0f;
	}
}

public struct _TLeaderSkill_CoreCombo
{
	public int m_iIndex;
	public bool[] m_bColorNeeded;
	public bool m_bNeedAttack;
	public int m_iDelCoreNum;
	public float m_fStartAtkPer;
	public float m_fAddAtkPer;
	public float m_fMaxAtkPer;

	public void GetFromTextParser(TextParser pParser)
	{
		m_bColorNeeded = new bool[6];
		int iNum1 = 0;
		int iNum2 = 0;
		
		m_iIndex = pParser.ReadBlockInt();
		iNum1 = pParser.ReadBlockInt();
		iNum2 = pParser.ReadBlockInt();
		m_iDelCoreNum = pParser.ReadBlockInt();
		m_fStartAtkPer  = pParser.ReadBlockInt() * (float)0.01;
		m_fAddAtkPer	= pParser.ReadBlockInt() * (float)0.01;
		m_fMaxAtkPer    = pParser.ReadBlockInt() * (float)0.01;
		// When this is 1, a listed color counts only if it was attacked this turn.
		m_bNeedAttack = (iNum2 == 1) ? true : false;

		// Digits after the first mark color indices in the six-entry array. For example, 3015
		// marks colors 0, 1 and 5.
		string szNum1 = iNum1.ToString();
		int iNumOfListedColor = 0;
		int.TryParse(szNum1.Substring(0,1), out iNumOfListedColor);
		for (int i = 1; i < szNum1.Length; ++i)
		{
			int iColor = -1;
			if(int.TryParse(szNum1.Substring(i,1), out iColor)) 
			{
				m_bColorNeeded[iColor] = true;
			}
		}
	}

	public float GetAtkPer(bool[] bAttackColor, Ingame_BubbleManager pBubbleManager)
	{
		float fAtkPer = 1;
		int iCount = 0;
		for(int i = 0; i < m_bColorNeeded.Length; ++i)
		{
			if(m_bColorNeeded[i])
			{
				if(m_bNeedAttack == false || bAttackColor[i] == true)
				{
					iCount += pBubbleManager.GetCoreComboCount(Info.GetIntToBubble(i), m_iDelCoreNum); 	
				}
			}
		}
		// Subtracting one makes the first counted combo yield exactly the start rate. With start
		// 1.5, add 0.25, max 2.0 and three combos: iCount becomes 2, giving 1.5 + 0.5 = 2.0. With
		// no combos the result stays 1, then goes through the max clamp.
		iCount --;
		
		if(iCount < 0)
		{
			iCount = 0;
		}
		else
		{
			fAtkPer = m_fStartAtkPer;
		}
		fAtkPer += iCount * m_fAddAtkPer;

		if(fAtkPer > m_fMaxAtkPer)
		{
			fAtkPer = m_fMaxAtkPer;
		}
		return fAtkPer;
	}

	public void Clear()
	{
		m_iIndex = 0;
		m_fStartAtkPer = 1.0f;
		m_fAddAtkPer = 0.0f;
		m_fMaxAtkPer = 1.0f;
	}
}

public struct _TLeaderSkill_ColorCombo
{
	public const int MAX_COLOR = 10;
	public int m_iIndex;
	public bool[] m_bColorNeeded;
	public int m_iMinCount;
	public float m_fMinAtkPer;
	public float m_fAddAtkPer;
	public float m_fMaxAtkPer;
	
	/// <summary>
	/// Scratch values that every GetAtkPer call overwrites. They carry nothing between calls.
	/// </summary>
	private float	m_fAtkPer;
	private int 	m_iCount;
	private int 	m_iBubbleMax;

	public void GetFromTextParser(TextParser pParser)
	{
		m_iIndex = pParser.ReadBlockInt();
		int iNum = 0;
		int	iTemp = pParser.ReadBlockInt();
		m_bColorNeeded = new bool[MAX_COLOR];
		
		if (iTemp > 0)
		{
			do
			{
				// Peels off the lowest decimal digit each pass and stops once the remainder is a
				// single digit, without marking it. For example, 3012 marks 2, 1 and 0 but not 3.
				// A single-digit value such as 5 is marked once because the body runs before the
				// test.
				iNum = iTemp % MAX_COLOR;
				m_bColorNeeded[iNum] = true;
				iTemp = iTemp / MAX_COLOR;
			}while(iTemp > (MAX_COLOR -1) ); 
		}

		m_iMinCount		= pParser.ReadBlockInt(); 
		m_fMinAtkPer	= pParser.ReadBlockInt() * (float)0.01; 
		m_fAddAtkPer	= pParser.ReadBlockInt() * (float)0.01; 
		m_fMaxAtkPer	= pParser.ReadBlockInt() * (float)0.01; 
	}

	public float GetAtkPer(Ingame_BubbleManager pBubbleManager)
	{
		m_fAtkPer = 1;
			
		m_iCount = 0;
		// Loop indices run below the integer for eBubble_None and index m_bColorNeeded, which has
		// MAX_COLOR entries.
		m_iBubbleMax = Info.GetBubbleToInt(EBubble.eBubble_None);
		for(int i = 0; i < m_iBubbleMax; ++i)
		{
			if(m_bColorNeeded[i] == false)
			{
				continue;
			}
			m_iCount += pBubbleManager.GetCoreComboCount(Info.GetIntToBubble(i), 0); 	
		}

		// Totals below m_iMinCount keep the multiplier at 1. With min 3 and a total of 5, the
		// result is m_fMinAtkPer + 2 * m_fAddAtkPer, capped at the max.
		m_iCount -= m_iMinCount;
		if(m_iCount < 0)
		{
			return m_fAtkPer;
		}
		
		m_fAtkPer = m_fMinAtkPer;
		m_fAtkPer += m_iCount * m_fAddAtkPer;

		if(m_fAtkPer > m_fMaxAtkPer)
		{
			m_fAtkPer = m_fMaxAtkPer;
		}
		return m_fAtkPer;
	}

	public void Clear()
	{
		m_iIndex		= 0;
		m_iMinCount		= 0; 
		m_fMinAtkPer	= 1.0f; 
		m_fAddAtkPer	= 0.0f; 
		m_fMaxAtkPer	= 1.0f; 
	}
}

public struct _TLeaderSkill_ConCombo
{
	public int m_iIndex;
	public int m_iMinCount;
	public float m_fMinAtkPer;
	public float m_fAddAtkPer;
	public float m_fMaxAtkPer;
	
	private float	m_fAtkPer;
	private int 	m_iCount;
	private int 	m_iBubbleMax;
	
	public void GetFromTextParser(TextParser pParser)
	{
		m_iIndex		= pParser.ReadBlockInt();
		m_iMinCount		= pParser.ReadBlockInt(); 
		m_fMinAtkPer	= pParser.ReadBlockInt() * (float)0.01; 
		m_fAddAtkPer	= pParser.ReadBlockInt() * (float)0.01; 
		m_fMaxAtkPer	= pParser.ReadBlockInt() * (float)0.01; 
	}
	
	public float GetAtkPer(Ingame_BubbleManager pBubbleManager)
	{
		m_fAtkPer = 1;
		
		m_iCount = 0;
		m_iBubbleMax = Info.GetBubbleToInt(EBubble.eBubble_None);
		for(int i = 0; i < m_iBubbleMax; ++i)
		{
			// Unlike ColorCombo, every color below eBubble_None counts, with no filter.
			m_iCount += pBubbleManager.GetCoreComboCount(Info.GetIntToBubble(i), 0); 	
		}
		
		m_iCount -= m_iMinCount;
		if(m_iCount < 0)
		{
			return m_fAtkPer;
		}
		
		m_fAtkPer = m_fMinAtkPer;
		m_fAtkPer += m_iCount * m_fAddAtkPer;
		
		if(m_fAtkPer > m_fMaxAtkPer)
		{
			m_fAtkPer = m_fMaxAtkPer;
		}
		
		return m_fAtkPer;
	}
	
	public void Clear()
	{
		m_iIndex		= 0;
		m_iMinCount		= 0; 
		m_fMinAtkPer	= 1.0f; 
		m_fAddAtkPer	= 0.0f; 
		m_fMaxAtkPer	= 1.0f; 
	}
}
public struct _TLeaderSkill_ConColor
{
	public const int MAX_COLOR = 10;
	public const int MAX_CONDITION = 4;
	public int m_iIndex;
	public bool[] m_bColorNeeded;
	public int[] m_arColorCount;
	public float[] m_arAtkPer;
	public int m_iMinCount;
	public float m_fMinAtkPer;
	public float m_fAddAtkPer;
	public float m_fMaxAtkPer;
	
	private float	m_fAtkPer;
	private int 	m_iCount;
	private int 	m_iBubbleMax;

	public void GetFromTextParser(TextParser pParser)
	{
		m_iIndex = pParser.ReadBlockInt();
		int iNum = 0;
		int	iTemp = pParser.ReadBlockInt();
		m_bColorNeeded = new bool[MAX_COLOR];
		if (iTemp > 0)
		{
			do
			{
				iNum = iTemp % MAX_COLOR;
				m_bColorNeeded[iNum] = true;
				iTemp = iTemp / MAX_COLOR;
			}while(iTemp > (MAX_COLOR -1) ); 
		}

		m_arColorCount = new int[MAX_CONDITION];
		m_arAtkPer = new float[MAX_CONDITION]; 
		for (int i = 0; i < MAX_CONDITION; ++i)
		{
			m_arColorCount[i]	= pParser.ReadBlockInt();
			// Each condition is a pair: a color-count threshold, then a float percentage.
			m_arAtkPer[i]		= pParser.ReadBlockFloat() * (float)0.01;
		}
	}

	public float GetAtkPer(Ingame_BubbleManager pBubbleManager)
	{
		m_fAtkPer = 1;
			
		m_iCount = 0;
		// Counts how many required colors have at least one core combo, not how many combos they
		// have.
		m_iBubbleMax = Info.GetBubbleToInt(EBubble.eBubble_Heal);
		for(int i = 0; i < m_iBubbleMax; ++i)
		{
			if(m_bColorNeeded[i] == false)
			{
				continue;
			}
			if (pBubbleManager.GetCoreComboCount(Info.GetIntToBubble(i), 0) > 0) 
			{
				m_iCount ++;
			}
		}

		// Each met condition overwrites the previous one, so the last match wins. Thresholds of
		// zero are skipped. With counts {1,2,3,0}, rates {1.2,1.5,2.0,…} and 2 colors, the result
		// is 1.5.
		for (int i = 0; i < MAX_CONDITION; ++i)
		{
			if ((m_arColorCount[i] > 0) && (m_iCount >= m_arColorCount[i]))
			{
				m_fAtkPer = m_arAtkPer[i];
			}
		}

		return m_fAtkPer;
	}

	public void Clear()
	{
		m_iIndex		= 0;
		m_iMinCount		= 0; 
		m_fMinAtkPer	= 1.0f; 
		m_fAddAtkPer	= 0.0f; 
		m_fMaxAtkPer	= 1.0f; 
	}
}
#endregion
public struct _TMonsterSkill
{
	public int m_iIndex;
	public int m_iStartType;
	public float m_fPer;
	public int m_iReplay;
	public int m_iSkillType;
	public int m_iSkillSubIndex;
	public int m_iSkillSubIndex2;

	/// <summary>
	/// An index of 0 marks an empty record, which Clear produces.
	/// </summary>
	public bool IsEmpty()
	{
		return m_iIndex == 0;
	}
	public void Clear()
	{
		m_iIndex			= 0;
		m_iStartType		= 0;
		m_fPer				= 0;
		m_iReplay			= 0;
		m_iSkillType		= 0;
	}

	public string GetText()
	{
		// The text id is 1900000 plus the skill index.
		return StringManager.GetGameString(1900000 + m_iIndex, -1);
	}
	public void GetFromTextParser(TextParser pParser)
	{
		m_iIndex		= pParser.ReadBlockInt();
		m_iStartType	= pParser.ReadBlockInt(); 
		// Read as a float and kept as is, without the division by 100 that the leader-skill
		// percentages get.
		m_fPer			= pParser.ReadBlockFloat(); 
		m_iReplay		= pParser.ReadBlockInt(); 
		m_iSkillType	= pParser.ReadBlockInt(); 
		m_iSkillSubIndex = pParser.ReadBlockInt();
		m_iSkillSubIndex2 = pParser.ReadBlockInt();
	}
}

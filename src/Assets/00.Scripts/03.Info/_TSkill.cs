/*
 * Holds one skill row read from text. GetFromTextParser fills the fields in column order and
 * remaps the sub type through ConvertSubTypeToNew. The name and description strings are looked up
 * by the skill index plus fixed offsets of 1300000 and 1400000.
 */
using UnityEngine;

public struct _TSkill
{
	public int m_iIndex;
	public bool m_bCanUsePVP;
	public int m_iSubType;
	public int m_iSubIndex1;
	public int m_iSubIndex2;
	public int m_iBaseTurn;
	public int m_iMaxLevel;
	public int m_iEffect;
	
	public bool IsEmpty()
	{
		return m_iIndex == 0;
	}
	
	/// <summary>
	/// Only the index and base turn are reset; IsEmpty relies on the zero index.
	/// </summary>
	public void Clear()
	{
		m_iIndex = 0;
		m_iBaseTurn = 9999;
	}
	
	public void GetFromTextParser( TextParser pParser )
	{
		m_iIndex		= pParser.ReadBlockInt();			
		// True only when the column holds exactly 1.
		m_bCanUsePVP	= (0x01==pParser.ReadBlockInt());	
		m_iSubType		= ConvertSubTypeToNew(pParser.ReadBlockInt());		
		m_iSubIndex1	= pParser.ReadBlockInt();			
		m_iSubIndex2	= pParser.ReadBlockInt();			
		m_iBaseTurn		= pParser.ReadBlockInt();			
		m_iMaxLevel		= pParser.ReadBlockInt();			
		m_iEffect		= pParser.ReadBlockInt();			
	}
	
	public string GetSpellName()
	{
		return StringManager.GetGameString(this.m_iIndex + 1300000, -1);	
	}
	
	public string GetSpellText()
	{
		return StringManager.GetGameString(this.m_iIndex + 1400000, -1);		
	}
	
	private int ConvertSubTypeToNew(int iSubType)
	{
		// Codes 1 to 28 map to four-digit codes grouped by thousands; for example, 4 becomes 2001
		// and 25 becomes 4001. Any other value passes through unchanged, including codes that were
		// already converted.
		switch( iSubType )
		{
		case 1:
			return 1001;
		case 2:
			return 1002;
		case 3:
			return 1003;
		case 4:
			return 2001;
		case 5:
			return 6000;
		case 6:
			return 1004;
		case 7:
			return 2004;
		case 8:
			return 1005;
		case 9:
			return 1006;
		case 10:
			return 1007;
		case 11:
			return 6001;
		case 12:
			return 2002;
		case 13:
			return 2000;
		case 14:
			return 1008;
		case 15:
			return 1009;
		case 16:
			return 6002;
		case 17:
			return 1010;
		case 18:
			return 1011;
		case 19:
			return 1012;
		case 20:
			return 1013;
		case 21:
			return 2003;
		case 22:
			return 1014;
		case 23:
			return 1015;
		case 24:
			return 1016;
		case 25:
			return 4001;
		case 26:
			return 4002;
		case 27:
			return 4003;
		case 28:
			return 4000;
		default:
			return iSubType;
		}
	}
}

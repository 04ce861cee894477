/*
 * Loads the gacha table and its bonus table from Resources text assets into a dictionary keyed by
 * index, then sums the rare and normal rates into running totals. GetSomeLareItem and
 * GetSomeNormalItem draw against those base totals for a weighted random pick over the loaded
 * entries, so Initialize has to run before either is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class Info_Gacha_Manager : MonoBehaviour 
{
	private Dictionary<int, _TGacha> m_Info_Gacha = new Dictionary<int, _TGacha>();

	public static bool m_bIsGetTicket = false;

	private float m_fLareBaseTotalRate;
	private float m_fLareRealTotalRate;
	private float m_fNormalBaseTotalRate;
	private float m_fNormalRealTotalRate;

	public void Initialize()
	{
		TextAsset txasset = Resources.Load ( "Text/gacha", typeof(TextAsset) ) as TextAsset;

		GameObject TempObj = new GameObject ("TempObj");
		
		TextParser pTextParser = TempObj.AddComponent("TextParser") as TextParser;
		
		pTextParser.SetString( txasset.text );
		
		pTextParser.JumpLine();
		
		pTextParser.JumpLine();
		
		_TGacha pTemp = new _TGacha();
		
		pTemp.GetFromTextParser( pTextParser );
		
		while( !pTextParser.EOF )
		{		
			// Dictionary.Add throws if the file repeats an index.
			m_Info_Gacha.Add( pTemp.m_iIndex, pTemp );
			
			pTemp.GetFromTextParser( pTextParser );
		}

		txasset = Resources.Load ( "Text/gacha_bonus", typeof(TextAsset) ) as TextAsset;
		
		pTextParser.SetString( txasset.text );
		
		pTextParser.JumpLine();
		
		pTextParser.JumpLine();

		// Bonus rows begin with a gacha index; only indexes already loaded from the main table
		// receive their bonus values.
		int iTemp = pTextParser.ReadBlockInt();
		
		while( !pTextParser.EOF )
		{	
			if( m_Info_Gacha.ContainsKey(iTemp) == true)
			{
				m_Info_Gacha[iTemp].GetFromTextParser_Bonus(iTemp, pTextParser );
			}

			iTemp = pTextParser.ReadBlockInt();		
		}
		
		pTemp.GetFromTextParser( pTextParser );
		
		Destroy ( TempObj );

		// Base totals sum the raw rates; real totals weight each rate by its bonus.
		foreach(_TGacha m_Info in m_Info_Gacha.Values)
		{
			m_fLareBaseTotalRate += m_Info.m_fLareRate;
			m_fLareRealTotalRate += m_Info.m_fLareBonus * m_Info.m_fLareRate;
			
			m_fNormalBaseTotalRate += m_Info.m_fNormalRate;
			m_fNormalRealTotalRate += m_Info.m_fNormalBonus * m_Info.m_fNormalRate;
		}
	}
	public int GetSomeLareItem()
	{
		// Cumulative weighted pick in dictionary enumeration order. With rare rates 2, 0 and 3 the
		// total is 5; a roll of 3.5 passes the first entry (2 is not above 3.5), skips the zero
		// and stops at the third (5 > 3.5). A roll equal to the total never breaks and returns the
		// last nonzero entry, and with no nonzero rate the result is 0.
		float fRandom = Random.Range( 0, m_fLareBaseTotalRate );
		
		float rate = 0;
		
		int iGachaIndex = 0;

		foreach(_TGacha m_Info in m_Info_Gacha.Values)
		{
			if(m_Info.m_fLareRate == 0)
				continue;

			iGachaIndex = m_Info.m_iIndex;

			rate += m_Info.m_fLareRate;
			
			if( rate > fRandom )
			{
				break;
			}
		}

		return iGachaIndex;
	}

	public int GetSomeNormalItem()
	{
		float fRandom = Random.Range( 0, m_fNormalBaseTotalRate );
		
		float rate = 0;
		
		int iGachaIndex = 0;
		
		foreach(_TGacha m_Info in m_Info_Gacha.Values)
		{
			if(m_Info.m_fNormalRate == 0)
				continue;
			
			iGachaIndex = m_Info.m_iIndex;
			
			rate += m_Info.m_fNormalRate;
			
			if( rate > fRandom )
			{
				break;
			}
		}
		
		return iGachaIndex;
	}
}

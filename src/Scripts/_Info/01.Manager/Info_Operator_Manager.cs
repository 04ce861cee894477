/*
 * Holds operator and operator skill tables in static dictionaries shared by every instance, loaded
 * from Resources text assets on the first call to any getter. After the base load, CheckPatchData
 * replaces entries with rows from same-named assets in the text asset bundle. The getters return
 * _TOperator.empty or _TOperatorSkill.empty for unknown indexes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Info_Operator_Manager : MonoBehaviour 
{
	private static Dictionary< int, _TOperator > m_mapOperatorData = new Dictionary< int, _TOperator >();
	private static Dictionary< int, _TOperatorSkill > m_mapOperatorSkillData = new Dictionary< int, _TOperatorSkill >();

	/// <summary>
	/// Set only after both tables load; while it is false, each getter call reruns the whole load.
	/// </summary>
	private static bool m_bIsInit = false;
	
	private static void Initialize()
	{
		if( true == m_bIsInit )
		{
			return;
		}
		
		m_mapOperatorData.Clear();
		m_mapOperatorSkillData.Clear();
			
		TextAsset txasset = Resources.Load ( "Text/OperatorData", typeof(TextAsset) ) as TextAsset;		
		GameObject TempObj = new GameObject ("TempObj");
		
		TextParser pTextParser = TempObj.AddComponent("TextParser") as TextParser;		
		pTextParser.SetString( txasset.text );		
		// Only one header line is skipped for these tables.
		pTextParser.JumpLine();		
		
		_TOperator pTemp = new _TOperator();
		
		pTemp.GetFromTextParser( pTextParser );
		// If the first record read leaves the parser at EOF, the method returns with m_bIsInit
		// still false, so the next getter call starts over from cleared maps.
		if( pTextParser.EOF )
		{
			return;
		}
		
		// Reads one record ahead: the record read last is added on the next pass, and the loop
		// ends once the parser reports EOF.
		while( !pTextParser.EOF )
		{
			// Dictionary.Add throws on a repeated m_iIndex in the base file.
			m_mapOperatorData.Add( pTemp.m_iIndex, pTemp );
			
			pTemp = new _TOperator();
			
			pTemp.GetFromTextParser( pTextParser );
		}
		
		// 스킬 정보 불러오기
		txasset = Resources.Load ( "Text/OperatorSkillData", typeof(TextAsset) ) as TextAsset;		
		pTextParser.SetString( txasset.text );		
		pTextParser.JumpLine();		
		
		_TOperatorSkill pTemp1 = new _TOperatorSkill();
		
		pTemp1.GetFromTextParser( pTextParser );
		if( pTextParser.EOF )
		{
			return;
		}
		
		while( !pTextParser.EOF )
		{
			m_mapOperatorSkillData.Add( pTemp1.m_iIndex, pTemp1 );
			
			pTemp1 = new _TOperatorSkill();
			
			pTemp1.GetFromTextParser( pTextParser );
		}
		
		Destroy ( TempObj );
		
		m_bIsInit = true;

		// Patches apply after the base load; entries patched by an earlier direct call are lost
		// when Initialize clears both maps, but this call applies the patch again.
		CheckPatchData();
	}

	/// <summary>
	/// 패치하는 데이터 검색하여 해당 내용으로 바꿈
	/// </summary>
	public static void CheckPatchData()
	{
		TextAsset txasset = new TextAsset();		
		Object obj = new Object();		
		GameObject TempObj = new GameObject ("TempObj");		
		TextParser pTextParser = TempObj.AddComponent("TextParser") as TextParser;		
		
		if( GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "OperatorData", txasset.GetType(), out obj ) )
		{
			txasset = obj as TextAsset;
			pTextParser.SetString( txasset.text );		
			pTextParser.JumpLine();		
			
			_TOperator pTemp = new _TOperator();
			
			pTemp.GetFromTextParser( pTextParser );
			// A patch table holding a single record returns here, which also skips the skill-table
			// patch below.
			if( pTextParser.EOF )
			{
				return;
			}
			
			while( !pTextParser.EOF )
			{
				// Remove followed by Add lets a patch row replace the base row with the same
				// index.
				if( m_mapOperatorData.ContainsKey( pTemp.m_iIndex ) )
				{
					m_mapOperatorData.Remove( pTemp.m_iIndex );
				}
				
				m_mapOperatorData.Add( pTemp.m_iIndex, pTemp );
				
				pTemp = new _TOperator();
				
				pTemp.GetFromTextParser( pTextParser );
			}
		}
		
		// 스킬 정보 불러오기
		if( GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "OperatorSkillData", txasset.GetType(), out obj ) )
		{
			txasset = obj as TextAsset;
			pTextParser.SetString( txasset.text );		
			pTextParser.JumpLine();		
			
			_TOperatorSkill pTemp1 = new _TOperatorSkill();
			
			pTemp1.GetFromTextParser( pTextParser );
			if( pTextParser.EOF )
			{
				return;
			}
			
			while( !pTextParser.EOF )
			{
				if( m_mapOperatorSkillData.ContainsKey( pTemp1.m_iIndex ) )
				{
					m_mapOperatorSkillData.Remove( pTemp1.m_iIndex );
				}
				
				m_mapOperatorSkillData.Add( pTemp1.m_iIndex, pTemp1 );
				
				pTemp1 = new _TOperatorSkill();
				
				pTemp1.GetFromTextParser( pTextParser );
			}
		}
		
		Destroy ( TempObj );
	}

	/// <summary>
	/// Gets the operator data.
	/// </summary>
	/// <returns>The operator data.</returns>
	public static _TOperator GetOperatorData(int iIndex)
	{
		Initialize();

		if( m_mapOperatorData.ContainsKey( iIndex ) )
		{
			return m_mapOperatorData[iIndex];
		}
		else
		{
			return _TOperator.empty;
		}
	}

	/// <summary>
	/// Gets the operator data count.
	/// </summary>
	/// <returns>The operator data count.</returns>
	public static int GetOperatorDataCount()
	{				
		Initialize();		
		return m_mapOperatorData.Count;
	}

	/// <summary>
	/// Gets the operator dictionary.
	/// </summary>
	/// <returns>The operator dictionary.</returns>
	public static Dictionary< int, _TOperator > GetOperatorDictionary()
	{				
		Initialize();		
		// Returns the live shared dictionary, so any change a caller makes affects every later
		// lookup.
		return m_mapOperatorData;
	}

	/// <summary>
	/// Gets the operator skill data.
	/// </summary>
	/// <returns>The operator skill data.</returns>
	/// <param name="iIndex">I index.</param>
	public static _TOperatorSkill GetOperatorSkillData(int iIndex)
	{
		Initialize();
		
		if( m_mapOperatorSkillData.ContainsKey( iIndex ) )
		{
			return m_mapOperatorSkillData[iIndex];
		}
		else
		{
			return _TOperatorSkill.empty;
		}
	}
}

/*
 * Keeps a static table of battleship unlock records keyed by index, loaded lazily on the first
 * GetBattleShipSkillGroup call. Initialize reads the Resources text, inserts a cleared record as
 * the fallback, and adds every row. It then lets CheckPatchData overwrite rows from the text
 * bundle before marking the table as loaded.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 우주선의 개인기에 대한 정보를 가져와준다.
/// </summary>
public class Info_Ship_Manager : MonoBehaviour
{
	/// <summary>
	/// Static, so the table is shared by all instances and lives for the whole run once loaded.
	/// </summary>
	static Dictionary<int, _TBattleShip_Unlock> tBattleShip_Unlock = new Dictionary<int, _TBattleShip_Unlock>();
	/// <summary>
	/// Set only after both the Resources load and the patch pass have finished.
	/// </summary>
	static bool m_bIsInit = false;

	//------------------------------------------------
	static void Initialize()
	{
		if( m_bIsInit )
		{
			return;
		}

		tBattleShip_Unlock.Clear();

		if( DevelopInfo.m_bTextAssetReadLog )
		{
			Debug.LogError("Info_Ship_Manager Read Text" );
		}

		TextAsset objTAsset =  Resources.Load("Text/BattleShip_Unlock", typeof(TextAsset)) as TextAsset;
		
		GameObject objTemp = new GameObject("TempObj");
		TextParser pParser = objTemp.AddComponent( "TextParser" ) as TextParser;
		
		pParser.SetString( objTAsset.text );
		pParser.JumpLine();
		pParser.JumpLine();
		
		_TBattleShip_Unlock t0 = new _TBattleShip_Unlock();
		t0.Clear();
		// Dictionary.Add throws on a repeated key, so every row index must be unique and must
		// differ from the cleared record's index.
		tBattleShip_Unlock.Add( t0.m_iIndex, t0);
		
		_TBattleShip_Unlock tInfo = new _TBattleShip_Unlock();
		
		tInfo.GetFromTextParser(pParser);
		
		while( !pParser.EOF )
		{
			tBattleShip_Unlock.Add( tInfo.m_iIndex, tInfo );
			tInfo.GetFromTextParser(pParser);
		}
		
		// DestroyImmediate removes the host object at once, unlike the deferred Destroy used in
		// CheckPatchData.
		DestroyImmediate(objTemp);
		
		//자주 바뀌는 놈이라 패치데이타에 있는지 판단해 줘야함.
		CheckPatchData();
		
		m_bIsInit = true;
	}
	
	//-----------------------------------------------
	public static void CheckPatchData()
	{
		TextAsset objTAsset = new TextAsset();
		Object obj = new Object();
		GameObject objTemp = new GameObject("TempObj");
		
		TextParser pParser = objTemp.AddComponent( "TextParser" ) as TextParser;
		
		if( GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "BattleShip_Unlock", objTAsset.GetType(), out obj) )
		{
			objTAsset = obj as TextAsset;
			
			pParser.SetString( objTAsset.text );
			
			//ReadExcelHead
			pParser.JumpLine();
			pParser.JumpLine();
			
			_TBattleShip_Unlock t0 = new _TBattleShip_Unlock();
			if( tBattleShip_Unlock.ContainsKey( t0.m_iIndex ) )
			{
				tBattleShip_Unlock.Remove( t0.m_iIndex );
			}
			// The fallback entry is replaced here by a fresh default record, without a Clear call.
			tBattleShip_Unlock.Add( t0.m_iIndex, t0);
			
			_TBattleShip_Unlock tInfo = new _TBattleShip_Unlock();
			
			tInfo.GetFromTextParser(pParser);
			while( !pParser.EOF )					
			{
				// Patch rows overwrite any loaded row with the same index.
				if( tBattleShip_Unlock.ContainsKey( tInfo.m_iIndex ) )
				{
					tBattleShip_Unlock.Remove( tInfo.m_iIndex );
				}
				tBattleShip_Unlock.Add( tInfo.m_iIndex, tInfo );
				tInfo.GetFromTextParser(pParser);
			}
		}

		Destroy(objTemp);
	}

	//------------------------------------------------
	public static _TBattleShip_Unlock GetBattleShipSkillGroup( int iIndex )
	{
		Initialize();
		if( tBattleShip_Unlock.ContainsKey( iIndex ) )
		{
			return tBattleShip_Unlock[ iIndex ];
		}
		
		// Unknown indices get the entry stored at key 0.
		return tBattleShip_Unlock[0];
	}

	// Use this for initialization
	void Start ()
	{	
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
}

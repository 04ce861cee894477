/*
 * Loads robot sprite rows, robot info rows and a list of exception indices from text files into
 * lookup tables, then serves them by index. Initialize must run first. It fills the tables from
 * Resources, links each robot to the robots that upgrade from it, and collects the rare pool.
 * CheckPatchData then overlays rows from the text asset bundle, replacing entries that share an
 * index. For each load, a temporary GameObject hosts the TextParser component and is destroyed
 * afterwards. When an index is missing, lookups fall back to entry 0 or to a new record.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// robot 전반을 관리한다. 초기화 딱 한번. 상시로 데어터가 변하지 않음.
/// 외부에서는 이것으로 이미지 아이디, id 별 이름.. 이런 것들을 얻어간다.
/// </summary>
/// 


public class Info_Robot_Manager : MonoBehaviour
{
	/// <summary>
	/// Keyed by each sprite row's m_iIndex. GetSpriteRobot falls back to key 0, so the sprite data
	/// needs a row with index 0.
	/// </summary>
	Dictionary<int, _TSpriteRobot> m_mapSpriteRobo = new Dictionary<int, _TSpriteRobot>();
	/// <summary>
	/// The main robot table, keyed by m_iIndex. Initialize makes sure a key 0 entry exists, which
	/// GetRobot uses as its fallback.
	/// </summary>
	Dictionary<int, _TInfoRobot> m_mapInfoRobot = new Dictionary<int, _TInfoRobot>();
	/// <summary>
	/// Holds the same records keyed by m_iOtherIndex; they are added only when the index key was
	/// accepted into m_mapInfoRobot.
	/// </summary>
	Dictionary<int, _TInfoRobot> m_mapInfoRobot_OtherIndex = new Dictionary<int, _TInfoRobot>();
	/// <summary>
	/// Indices of robots with m_iRare above 4 and m_iIndex below 10000. It is rebuilt after each
	/// full robot load and feeds GetRandomRareItem and FileCheck.
	/// </summary>
	List<int> m_listRare5 = new List<int>();

	//특정 결과물에서 그래픽이 제대로 나오지 않는 몬스터
	List<int> m_listException = new List<int>();

	//------------------------------------------------
	public _TInfoRobot GetRobot_UseOtherIndex( int iIndex )
	{
		if( m_mapInfoRobot_OtherIndex.ContainsKey( iIndex) )
		{
			return m_mapInfoRobot_OtherIndex[iIndex];
		}
		// An unknown secondary index returns a new, unfilled record rather than a fallback entry.
		return new _TInfoRobot();
	}
	//------------------------------------------------
	public _TSpriteRobot GetSpriteRobot( int iIndex )
	{
		if( m_mapSpriteRobo.ContainsKey( iIndex) )
		{
			return m_mapSpriteRobo[iIndex];
		}
		return m_mapSpriteRobo[0];
	}

	//------------------------------------------------
	public _TInfoRobot GetRobot( int iIndex )
	{
		if( m_mapInfoRobot.ContainsKey( iIndex) )
		{
			return m_mapInfoRobot[iIndex];
		}
		return m_mapInfoRobot[0];
	}

	//------------------------------------------------
	public bool GetIsException( int iIndex )
	{
		if( m_listException.Contains( iIndex ) )
		{
			return true;
		}

		return false;
	}

	//------------------------------------------------
	public void Initialize()
	{
		// Cleare
		m_mapInfoRobot.Clear();
		m_mapSpriteRobo.Clear();
		m_listRare5.Clear();

		if( DevelopInfo.m_bTextAssetReadLog )
		{
			Debug.LogError("Info_Robot_Manager Read Text" );
		}


		GameObject objTemp = new GameObject("TempObj");
		// TextParser is added as a component, so it needs a host object; objTemp is destroyed at
		// the end of this method.
		TextParser pParser = objTemp.AddComponent( "TextParser" ) as TextParser;

		// 스프라이트 정보를 읽는다.
		TextAsset objTAsset =  Resources.Load("Text/SpriteRobot", typeof(TextAsset)) as TextAsset;
		pParser.SetString( objTAsset.text );
		// The sprite text has one header line to skip, while the monster and exception texts each
		// skip two.
		pParser.JumpLine();

		_TSpriteRobot tSpriteRobot = new _TSpriteRobot();
		tSpriteRobot.GetFromTextParser(pParser);
		// A record is stored only if EOF is still false after it was read; the next record is read
		// at the end of each pass.
		while( !pParser.EOF )
		{
			// When sprite indices repeat, the first row is kept and later ones are dropped.
			if( !m_mapSpriteRobo.ContainsKey( tSpriteRobot.m_iIndex) )
			{
				m_mapSpriteRobo.Add( tSpriteRobot.m_iIndex, tSpriteRobot );
			}
			tSpriteRobot.GetFromTextParser(pParser);
		}

		// 몬스터 정보를 읽는다.
		TextAsset objTAsset2 = Resources.Load("Text/MONSTER_INFO", typeof(TextAsset)) as TextAsset;
		pParser.SetString( objTAsset2.text );
		pParser.JumpLine();
		pParser.JumpLine();
		
		_TInfoRobot tInfoRobot = new _TInfoRobot();
		tInfoRobot.GetFromTextParser(pParser);

		while( !pParser.EOF )
		{
			// Rows with index 0 are skipped here; the 0 entry is added after the loop only if it
			// is missing.
			if( tInfoRobot.m_iIndex != 0 )
			{
				if( m_mapInfoRobot.ContainsKey( tInfoRobot.m_iIndex) )
				{
					// A repeated index keeps the first row and only logs. The repeated row is then
					// not added to the other-index map either.
					Debug.Log( tInfoRobot.GetRobotName() + " is Duplicate..... " + tInfoRobot.m_iIndex );
				}
				else
				{
					m_mapInfoRobot.Add( tInfoRobot.m_iIndex, tInfoRobot );

					if( m_mapInfoRobot_OtherIndex.ContainsKey( tInfoRobot.m_iOtherIndex) )
					{
						Debug.LogError( tInfoRobot.GetRobotName() + " is Duplicate OtherIndex..... " + tInfoRobot.m_iOtherIndex );
					}
					else
					{
						m_mapInfoRobot_OtherIndex.Add( tInfoRobot.m_iOtherIndex, tInfoRobot );
					}
				}
			}
			tInfoRobot.GetFromTextParser(pParser);
		}
		//문서 내에 0번이 없을경우.
		if( !m_mapInfoRobot.ContainsKey( 0) )
		{
			// The cleared record becomes the fallback entry that GetRobot returns for unknown
			// indices.
			tInfoRobot.Clear();
			m_mapInfoRobot.Add( tInfoRobot.m_iIndex, tInfoRobot);
		}
		
		foreach( _TInfoRobot a_tRobotInfo in m_mapInfoRobot.Values  )
		{
			int iIndex = a_tRobotInfo.m_iIndex;
			// Rarity 5 and up with an index below 10000 joins the rare pool; for example, a rarity
			// 5 robot at index 10020 is left out.
			if( a_tRobotInfo.m_iRare > 4
			   && iIndex < 10000)
			{
				m_listRare5.Add( iIndex );
			}
			
			//진화에 영향을 주는 녀석들에게 진화 전/후(1차) 정보를 넣어준다.
			if( a_tRobotInfo.m_iUpgradeBefore != 0 )
			{
				if( m_mapInfoRobot.ContainsKey( a_tRobotInfo.m_iUpgradeBefore) )
				{
					// Links the upgrade chain. A robot 120 whose m_iUpgradeBefore is 110 is
					// appended to robot 110's upgrade-after list. A reference to a missing index
					// is ignored.
					m_mapInfoRobot[ a_tRobotInfo.m_iUpgradeBefore ].AddUpgradeAfter( iIndex );
				}
			}
		}

		TextAsset objTException = Resources.Load("Text/Squad_exception", typeof(TextAsset)) as TextAsset;
		pParser.SetString( objTException.text );
		pParser.JumpLine();
		pParser.JumpLine();
		
		// The exception data is a plain run of integers, one per block, and repeated values are
		// stored once.
		int iIndexEx = pParser.ReadBlockInt();

		while(!pParser.EOF)
		{
			if(m_listException.Contains(iIndexEx) == false)
			{
				m_listException.Add( iIndexEx );
			}
			
			iIndexEx = pParser.ReadBlockInt();
		}

		Destroy( objTemp );
	}

	//------------------------------------------------
	public void CheckPatchData()
	{
		// These instances only supply the TextAsset type and a starting value for the out
		// parameter.
		TextAsset objTAsset = new TextAsset();
		Object obj = new Object();
		GameObject objTemp = new GameObject("TempObj");
		
		TextParser pParser = objTemp.AddComponent( "TextParser" ) as TextParser;

		//스프라이트 정보
		if( GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "SpriteRobot", objTAsset.GetType(), out obj) )
		{
			objTAsset = obj as TextAsset;
			
			pParser.SetString( objTAsset.text );
			pParser.JumpLine();

			_TSpriteRobot tSpriteRobot = new _TSpriteRobot();
			tSpriteRobot.GetFromTextParser(pParser);
			while( !pParser.EOF )
			{
				// Patch rows replace loaded entries with the same index instead of being skipped,
				// so bundle data wins over Resources data.
				if( m_mapSpriteRobo.ContainsKey( tSpriteRobot.m_iIndex) )
				{
					m_mapSpriteRobo.Remove( tSpriteRobot.m_iIndex);
				}
				m_mapSpriteRobo.Add( tSpriteRobot.m_iIndex, tSpriteRobot );
				tSpriteRobot.GetFromTextParser(pParser);
			}
		}
		
		// 몬스터 정보
		if( GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "MONSTER_INFO", objTAsset.GetType(), out obj) )
		{
			objTAsset = obj as TextAsset;
		
			pParser.SetString( objTAsset.text );
			pParser.JumpLine();
			pParser.JumpLine();

			_TInfoRobot tInfoRobot = new _TInfoRobot();
			tInfoRobot.GetFromTextParser(pParser);

			while( !pParser.EOF )
			{
				// Index 0 rows are skipped, so a patch never replaces the fallback entry from
				// Initialize.
				if( tInfoRobot.m_iIndex != 0 )
				{
					if( m_mapInfoRobot.ContainsKey( tInfoRobot.m_iIndex ) )
					{
						m_mapInfoRobot.Remove( tInfoRobot.m_iIndex );
					}
					m_mapInfoRobot.Add( tInfoRobot.m_iIndex, tInfoRobot );

					if( m_mapInfoRobot_OtherIndex.ContainsKey( tInfoRobot.m_iOtherIndex ) )
					{
						m_mapInfoRobot_OtherIndex.Remove( tInfoRobot.m_iOtherIndex );
					}
					m_mapInfoRobot_OtherIndex.Add( tInfoRobot.m_iOtherIndex, tInfoRobot );
				}
			
				tInfoRobot.GetFromTextParser(pParser);
			}

			// The rare pool is rebuilt only when a robot patch was found, since only then can
			// rarities change.
			m_listRare5.Clear();
		
			foreach( _TInfoRobot a_tRobotInfo in m_mapInfoRobot.Values  )
			{
				int iIndex = a_tRobotInfo.m_iIndex;
				if( a_tRobotInfo.m_iRare > 4
				   && iIndex < 10000)
				{
					m_listRare5.Add( iIndex );


				}
			
				//진화에 영향을 주는 녀석들에게 진화 전/후(1차) 정보를 넣어준다.
				if( a_tRobotInfo.m_iUpgradeBefore != 0 )
				{
					if( m_mapInfoRobot.ContainsKey( a_tRobotInfo.m_iUpgradeBefore) )
					{
						m_mapInfoRobot[ a_tRobotInfo.m_iUpgradeBefore ].AddUpgradeAfter( iIndex );
					}
				}
			}
		}

		// Exception indices from the patch are merged into the existing list; no entry is ever
		// removed.
		if( GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "Squad_exception", objTAsset.GetType(), out obj) )
		{
			objTAsset = obj as TextAsset;
			
			pParser.SetString( objTAsset.text );
			pParser.JumpLine();
			pParser.JumpLine();
			
			int iIndexEx = pParser.ReadBlockInt();
			
			while(!pParser.EOF)
			{
				if(m_listException.Contains(iIndexEx) == false)
				{
					m_listException.Add( iIndexEx );
				}
				
				iIndexEx = pParser.ReadBlockInt();
			}
		}

		Destroy( objTemp );
	}

	//------------------------------------------------
	public int GetRandomRareItem()
	{
		// The int overload of Random.Range excludes the upper bound, so with 3 entries iRnd is 0,
		// 1 or 2. The branch is taken only when the list is empty, so the list must hold at least
		// one index.
		int iRnd = Random.Range(0, m_listRare5.Count );
		if( iRnd > m_listRare5.Count -1 )
		{
			return m_listRare5[0];
		}

		return m_listRare5[iRnd];
	}

	//------------------------------------------------
	public void FileCheck()
	{
		for( int i=0; i<m_listRare5.Count; i++ )
		{
			// Builds persistentDataPath/PatchData/<atlas>.ld from each rare robot's sprite atlas
			// name, and only logs an error when the file is absent.
			string strPath = Application.persistentDataPath + "/PatchData/" + GetSpriteRobot( m_listRare5[i] ).m_strSpriteAtlas + ".ld";
			
			if(!System.IO.File.Exists(strPath))
			{
				Debug.LogError( "File not Found! " + strPath + " " + m_listRare5[i] );
			}
		}
	}
}
